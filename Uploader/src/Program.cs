/*
 * Runs one upload job from two command-line arguments, a conversion type and a file path, once the
 * user is signed in. Each step of the job is recorded through ConversionsController under one key.
 * That key starts as a temporary GUID and becomes the server file id after a successful upload.
 * Failures inside the try block end with the job marked as retrieved, carrying an error message.
 */
using Controllers;
using System;

namespace Uploader
{
    class Program
    {
        static void Main(string[] args)
        {
            // With any other number of arguments the program exits without doing anything.
            if (args.Length == 2)
            {
                // SignIn runs only when the user is not already authenticated; if it also fails,
                // nothing is recorded.
                if (AuthenticationController.IsAuthenticated() || AuthenticationController.SignIn())
                {
                    string conversionType = args[0];
                    string filepath = args[1];

                    // The job's key: a temporary one, needed because the server file id exists
                    // only after upload, and the server file id once it has replaced it.
                    string ticketId = Guid.NewGuid().ToString();

                    try
                    {
                        try
                        {
                            // A failure to start this executable is swallowed so the upload still
                            // proceeds.
                            System.Diagnostics.Process.Start(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Zentatro.exe"));
                        }
                        catch (Exception) { }

                        // The job is created before the upload so a failed or throwing upload
                        // still has a record to mark.
                        ConversionsController.CreateJob(ticketId, filepath, conversionType, Messages.OK, ConversionsController.StageUploading);
                        Response<string> fileIdResponse = ApiController.UploadFile(filepath);

                        if (fileIdResponse.message == Messages.OK)
                        {
                            ConversionsController.ReplaceTempoaryId(ticketId, fileIdResponse.value);
                            // From here on the outer catch marks the job under the server id,
                            // matching the renamed record.
                            ticketId = fileIdResponse.value;
                            Response<string> conversionResponse = ApiController.ConvertFile(fileIdResponse.value, conversionType);

                            if (conversionResponse.message == Messages.OK && conversionType == "2UPLOAD")
                            {
                                // An upload-only job is done once the service has accepted it.
                                ConversionsController.MarkConversionAsRetrieved(fileIdResponse.value, Messages.OK);
                            }
                            else if (conversionResponse.message == Messages.OK)
                            {
                                ConversionsController.MarkConversionAsProcessing(fileIdResponse.value);
                            }
                            else
                            {
                                ConversionsController.MarkConversionAsRetrieved(fileIdResponse.value, conversionResponse.message);
                                // When conversion is refused, the uploaded file is removed from
                                // the server.
                                ApiController.DeleteFile(AuthenticationController.GetUserToken(), fileIdResponse.value);
                            }
                        }
                        else
                        {
                            // The upload failed, so no server id exists and the temporary key is
                            // still used.
                            ConversionsController.MarkConversionAsRetrieved(ticketId, fileIdResponse.message);
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception marks the job with a local error under whichever key is
                        // current at that point.
                        ConversionsController.MarkConversionAsRetrieved(ticketId, Messages.LocalApplicationError);
                    }
                }
            }
        }
    }
}
