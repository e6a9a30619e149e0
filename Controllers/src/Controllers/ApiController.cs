/*
 * Wraps a remote HTTP API as static calls. Each call posts form fields to
 * SettingsController.GetApiUrl() plus an endpoint path, parses the JSON reply with LitJson and
 * turns it into a Response<T>. A "status" of 0 is treated as success, and any other value goes
 * through Messages.ParseStatus. Every public method catches any exception and returns
 * Messages.LocalApplicationError instead. Authenticate yields a User carrying a token; later calls
 * take a token either as a parameter or from AuthenticationController.GetUserToken(). Uploads go
 * through a hand-built multipart request in HttpUploadFile, while downloads write the raw reply
 * bytes to disk.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Specialized;

using LitJson;

namespace Controllers
{
    /// <summary>
    /// Holds no fields; each method creates its own WebClient or HttpWebRequest, so calls share
    /// only the settings and the stored token they read.
    /// </summary>
    public class ApiController
    {
        /// <summary>
        /// Sends username, password and the client key from settings to /authenticate. On status 0
        /// it builds a User from token, user.email and user.name, with User.Subscribed when
        /// user.subscribed is true and User.Registered otherwise.
        /// </summary>
        public static Response<User> Authenticate(string username, string password)
        {
            try
            {
                var data = new NameValueCollection();
                data.Add("username", username);
                data.Add("password", password);
                data.Add("clientKey", SettingsController.GetClientKey());

                WebClient apiClient = new WebClient();
                byte[] response = apiClient.UploadValues(SettingsController.GetApiUrl() + @"/authenticate", "POST", data);

                // The reply is decoded as UTF-8 here, while the other JSON calls decode with
                // Encoding.Default; this choice decides how non-ASCII text in the reply is read.
                var responseJson = JsonMapper.ToObject(Encoding.UTF8.GetString(response));

                // If the status value cannot be cast to int, the cast throws and the catch reports
                // LocalApplicationError rather than a server status.
                int responseStatus = (int)responseJson["status"];
                
                if (responseStatus == 0)
                {
                    return new Response<User>(new User((string)responseJson["token"], (string)responseJson["user"]["email"], (string)responseJson["user"]["name"], ((bool)responseJson["user"]["subscribed"] == true ? User.Subscribed : User.Registered)), Messages.OK);
                }
                else
                {
                    return new Response<User>(Messages.ParseStatus(responseStatus));
                }
            }
            catch (Exception)
            {
                // A network error and a reply that fails to parse or cast both end here, so
                // callers get the same message for either.
                return new Response<User>(Messages.LocalApplicationError);
            }
        }

        /// <summary>
        /// Returns only the mapped status with no data, so even status 0 goes through
        /// Messages.ParseStatus rather than straight to Messages.OK.
        /// </summary>
        public static Response<string> InvalidateToken(string token)
        {
            try
            {
                var data = new NameValueCollection();
                data.Add("token", token);

                WebClient apiClient = new WebClient();
                byte[] response = apiClient.UploadValues(SettingsController.GetApiUrl() + @"/invalidateToken", "POST", data);

                var responseJson = JsonMapper.ToObject(Encoding.Default.GetString(response));

                int responseStatus = (int)responseJson["status"];

                return new Response<string>(Messages.ParseStatus(responseStatus));
            }
            catch (Exception)
            {
                return new Response<string>(Messages.LocalApplicationError);
            }
        }
        
        /// <summary>
        /// The token comes from AuthenticationController.GetUserToken() rather than a parameter.
        /// The result carries only the mapped status of the request, not the converted file.
        /// </summary>
        public static Response<string> ConvertFile(string fileID, string conversionType)
        {
            try
            {
                var data = new NameValueCollection();
                data.Add("token", AuthenticationController.GetUserToken());
                data.Add("id", fileID);
                data.Add("conversionType", conversionType);

                WebClient apiClient = new WebClient();
                byte[] response = apiClient.UploadValues(SettingsController.GetApiUrl() + @"/convertFile", "POST", data);

                var responseJson = JsonMapper.ToObject(Encoding.Default.GetString(response));

                int responseStatus = (int)responseJson["status"];

                return new Response<string>(Messages.ParseStatus(responseStatus));
            }
            catch (Exception)
            {
                return new Response<string>(Messages.LocalApplicationError);
            }
        }

        /// <summary>
        /// Posts the file with the stored token to /uploadFile, always labelled application/pdf
        /// under the form field "file". useGuid passes through to HttpUploadFile and decides the
        /// file name the server sees.
        /// </summary>
        public static Response<string> UploadFile(string filePath, bool useGuid = true)
        {
            try
            {
                var nameValues = new NameValueCollection();
                nameValues.Add("token", AuthenticationController.GetUserToken());

                string response = HttpUploadFile(SettingsController.GetApiUrl() + @"/uploadFile", filePath, "file", "application/pdf", nameValues, useGuid);

                var responseJson = JsonMapper.ToObject(response);

                int responseStatus = (int)responseJson["status"];
                
                if (responseStatus == 0)
                {
                    // ToString on the JsonData yields the id's text whether the reply holds it as
                    // a number or a string.
                    return new Response<string>(responseJson["file"]["id"].ToString(), Messages.OK);
                }
                else
                {
                    return new Response<string>(Messages.ParseStatus(responseStatus));
                }
            }
            catch (Exception)
            {
                return new Response<string>(Messages.LocalApplicationError);
            }
        }

        /// <summary>
        /// Takes the token as a parameter, unlike ConvertFile and UploadFile, and returns only the
        /// mapped status.
        /// </summary>
        public static Response<string> DeleteFile(string userToken, string fileID)
        {
            try
            {
                var data = new NameValueCollection();
                data.Add("token", userToken);
                data.Add("id", fileID);

                WebClient apiClient = new WebClient();
                byte[] response = apiClient.UploadValues(SettingsController.GetApiUrl() + @"/deleteFile", "POST", data);

                var responseJson = JsonMapper.ToObject(Encoding.Default.GetString(response));

                int responseStatus = (int)responseJson["status"];

                return new Response<string>(Messages.ParseStatus(responseStatus));
            }
            catch (Exception)
            {
                return new Response<string>(Messages.LocalApplicationError);
            }
        }

        /// <summary>
        /// The file is sent under "fileId" here, where the other file calls use "id".
        /// </summary>
        public static Response<ConversionStatus> GetConversionStatus(string token, string fileId, string conversionType)
        {
            try
            {
                var data = new NameValueCollection();
                data.Add("token", token);
                data.Add("fileId", fileId);
                data.Add("conversionType", conversionType);

                WebClient apiClient = new WebClient();
                byte[] response = apiClient.UploadValues(SettingsController.GetApiUrl() + @"/getConversionStatus", "POST", data);

                var responseJson = JsonMapper.ToObject(Encoding.Default.GetString(response));

                int responseStatus = (int)responseJson["status"];

                if (responseStatus == 0)
                {
                    // The conversion state is a separate integer from the request status and has
                    // its own mapping in Messages.ParseConversionStatus.
                    string conversionStatus = Messages.ParseConversionStatus((int)responseJson["conversionStatus"]);

                    // The conversion's id, parentId and extension are read only on success, so
                    // replies for other states need no conversion object.
                    if (conversionStatus == Messages.ConversionSucceeded)
                    {
                        return new Response<ConversionStatus>(new ConversionStatus
                        (
                            conversionStatus,
                            responseJson["conversion"]["id"].ToString(),
                            responseJson["conversion"]["parentId"].ToString(),
                            responseJson["conversion"]["extension"].ToString()
                        ), Messages.OK);
                    }

                    return new Response<ConversionStatus>(new ConversionStatus(conversionStatus), Messages.OK);
                }
                else
                {
                    return new Response<ConversionStatus>(Messages.ParseStatus(responseStatus));
                }
            }
            catch (Exception)
            {
                return new Response<ConversionStatus>(Messages.LocalApplicationError);
            }
        }

        /// <summary>
        /// No JSON or status check happens here: the reply body is written to destinationPath as
        /// raw bytes, replacing any existing file. Messages.OK is returned whenever neither the
        /// request nor the write throws.
        /// </summary>
        public static Response<string> DownloadFile(string token, string id, string destinationPath)
        {
            try
            {
                var data = new NameValueCollection();
                data.Add("token", token);
                data.Add("id", id);

                WebClient apiClient = new WebClient();
                byte[] response = apiClient.UploadValues(SettingsController.GetApiUrl() + @"/downloadFile", "POST", data);

                File.WriteAllBytes(destinationPath, response);

                return new Response<string>(Messages.OK);    
            }
            catch (Exception)
            {
                return new Response<string>(Messages.LocalApplicationError);
            }
        }

        /// <summary>
        /// Reads userInfo.conversionsLeft from /getUserInfo.
        /// </summary>
        public static Response<int> GetRemainingConversionsCount(string token)
        {
            try
            {
                var data = new NameValueCollection();
                data.Add("token", token);

                WebClient apiClient = new WebClient();
                byte[] response = apiClient.UploadValues(SettingsController.GetApiUrl() + @"/getUserInfo", "POST", data);

                var responseJson = JsonMapper.ToObject(Encoding.Default.GetString(response));

                int responseStatus = (int)responseJson["status"];

                if (responseStatus == 0)
                {
                    // When conversionsLeft is null, the method returns 99999 with Messages.OK
                    // instead of an error.
                    if (responseJson["userInfo"]["conversionsLeft"] != null)
                    {
                        return new Response<int>((int)responseJson["userInfo"]["conversionsLeft"], Messages.OK);
                    }
                    else
                    {
                        return new Response<int>(99999, Messages.OK);
                    }
                }
                else
                {
                    return new Response<int>(Messages.ParseStatus(responseStatus));
                }
            }
            catch (Exception)
            {
                return new Response<int>(Messages.LocalApplicationError);
            }
        }

        /// <summary>
        /// Builds a multipart/form-data body by hand. Each entry of nvc becomes a text part,
        /// followed by one file part named paramName with the given contentType, then the closing
        /// delimiter. It returns the reply body as a string and leaves every exception to the
        /// caller.
        /// </summary>
        private static string HttpUploadFile(string url, string file, string paramName, string contentType, NameValueCollection nvc, bool useGuid = true)
        {
            // ToString("x") gives lowercase hex, so a tick count of 255 would end the boundary in
            // "ff". The boundary only has to not occur inside the body.
            string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
            // Each delimiter is CRLF, two dashes, the boundary and CRLF. Its leading CRLF also
            // ends the previous part's content, so no value is followed by its own newline.
            byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");

            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            webRequest.ContentType = "multipart/form-data; boundary=" + boundary;
            webRequest.Method = "POST";
            webRequest.KeepAlive = true;
            webRequest.Credentials = System.Net.CredentialCache.DefaultCredentials;

            Stream requestStream = webRequest.GetRequestStream();

            string formdataTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";

            // Each text part is delimiter, header line, blank line, then the value; the next
            // delimiter marks where the value ends.
            foreach (string key in nvc.Keys)
            {
                requestStream.Write(boundarybytes, 0, boundarybytes.Length);
                string formitem = string.Format(formdataTemplate, key, nvc[key]);
                byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);
                requestStream.Write(formitembytes, 0, formitembytes.Length);
            }

            // This delimiter opens the file part. With an empty nvc it is the first bytes of the
            // body.
            requestStream.Write(boundarybytes, 0, boundarybytes.Length);

            string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
            // With useGuid the server sees a fresh GUID plus the original extension, e.g.
            // "C:\docs\a.pdf" becomes "<guid>.pdf". Otherwise the path string is sent exactly as
            // given.
            string header = string.Format(headerTemplate, paramName, useGuid ? Guid.NewGuid().ToString() + Path.GetExtension(file) : file, contentType);
            byte[] headerbytes = System.Text.Encoding.UTF8.GetBytes(header);
            requestStream.Write(headerbytes, 0, headerbytes.Length);

            // The file is copied in 4096-byte chunks rather than read whole. A missing file throws
            // here after the headers are already written, and UploadFile reports
            // LocalApplicationError.
            FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read);
            byte[] buffer = new byte[4096];
            int bytesRead = 0;
            while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
            {
                requestStream.Write(buffer, 0, bytesRead);
            }
            fileStream.Close();

            // The two trailing dashes after the boundary mark that no further parts follow.
            byte[] trailer = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
            requestStream.Write(trailer, 0, trailer.Length);
            // The request stream must be closed before GetResponse, which completes and sends the
            // request.
            requestStream.Close();

            // HttpWebRequest throws WebException for HTTP error statuses, so such replies never
            // reach the JSON parse in UploadFile.
            WebResponse webResponse = webRequest.GetResponse();

            Stream stream = webResponse.GetResponseStream();
            StreamReader reader = new StreamReader(stream);
            string body = reader.ReadToEnd();
            reader.Close();
            webResponse.Close();
            return body;
        }
    }
}
