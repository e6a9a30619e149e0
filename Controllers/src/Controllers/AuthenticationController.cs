using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Data.SqlServerCe;

namespace Controllers
{
    public class AuthenticationController
    {
        // check if a user is authenticated, i.e. is a user account stored
        public static bool IsAuthenticated()
        {
            // Signed in means the Account table returns a token; an empty table or any failure to
            // read it counts as signed out.
            return GetUserToken() != null ? true : false;
        }

        // authenticate the user locally
        public static string Authenticate(string username, string password)
        {
            // authenticate the user through the API
            var response = ApiController.Authenticate(username, password);

            // Only the local handling is guarded here; an exception thrown by the API call itself
            // is not turned into an error message.
            try
            {
                // if the API request was successful, store the data to the local database
                if (response.message == Messages.OK)
                {
                    // A successful API sign-in whose account cannot be stored reports a database
                    // error instead of OK, so the caller does not treat the user as signed in.
                    if(!StoreUser(response.value))
                        return Messages.LocalDatabaseAccessError;
                }

                // return the response from the API
                return response.message;
            }
            catch (Exception)
            {
                return Messages.LocalApplicationError;
            }
        }

        // store the user information in the local database
        private static bool StoreUser(User user)
        {
            try
            {
                // create a connection to the database and open it
                var conn = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                conn.Open();

                // create a command to add the user in the Account table
                var command = new SqlCeCommand();
                command.Connection = conn;
                // Rows are only added here; the readers below use the first row returned, and
                // DeleteUser removes them all. Name starts as NULL and the demo count at zero.
                command.CommandText = "insert into Account (token, email, name, type, demoConversionCount) values (@token, @email, NULL, @type, '0')";
                command.Prepare();
                command.Parameters.AddWithValue("@token", user.token);
                command.Parameters.AddWithValue("@email", user.email);
                command.Parameters.AddWithValue("@type", user.type);

                // execute the command
                command.ExecuteNonQuery();

                // close the connection
                conn.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Blocks until the separate sign-in program exits. Success depends on whether it left a
        /// token in the Account table, not on its exit code. A missing program gives false.
        /// </summary>
        public static bool SignIn()
        {
            try
            {
                Process authProcess = new Process();
                authProcess.StartInfo.FileName = Path.Combine(SettingsController.GetCurrentPath(), "Authenticator.exe");
                authProcess.Start();
                authProcess.WaitForExit();
                authProcess.Close();

                return IsAuthenticated();
            }
            catch (Exception)
            {
                return false;
            }
        }

        // log out the user
        public static bool SignOut()
        {
            // invalidate the access token
            ApiController.InvalidateToken(GetUserToken());

            // delete the conversions.sdf
            ConversionsController.ClearConversions(null);

            // Runs last because the two calls above need the stored token, which GetUserToken can
            // no longer return once the Account table is emptied. Only this step decides the
            // result.
            return DeleteUser();
        }

        // delete all user data
        private static bool DeleteUser()
        {
            try
            {
                // create a connection to the database and open it
                var conn = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                conn.Open();

                // create a command to clear the Account table
                var command = new SqlCeCommand();
                command.Connection = conn;
                // Clears every row, not only the current user's.
                command.CommandText = "delete from Account";
                command.Prepare();

                // execute the command
                command.ExecuteNonQuery();

                // close the connection
                conn.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // get the user token
        public static string GetUserToken()
        {
            try
            {
                // create a connection to the database and open it
                var conn = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                conn.Open();

                // create a command to select the user token
                var command = new SqlCeCommand();
                command.Connection = conn;
                command.CommandText = "select token from Account";
                command.Prepare();

                // execute the command and read the token
                var response = command.ExecuteReader();
                // Only the first row is read; with no row the result is null.
                string token;
                if (response.Read())
                    token = response.GetString(0);
                else token = null;

                // close the reader and the connection
                response.Close();
                conn.Close();
                return token;
            }
            catch (Exception)
            {
                return null;
            }
        }

        // get the user name
        public static string GetUserName()
        {
            try
            {
                // create a connection to the database and open it
                var conn = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                conn.Open();

                // create a command to select the user name attribute
                var command = new SqlCeCommand();
                command.Connection = conn;
                command.CommandText = "select name from Account";
                command.Prepare();

                // execute the command and read the name
                var response = command.ExecuteReader();
                // Name is stored as NULL at sign-in, so it reads as null until a value is set.
                string name;
                if(response.Read() && !response.IsDBNull(0))
                    name = response.GetString(0);
                else name = null;

                // close the reader and the connection
                response.Close();
                conn.Close();
                return name;
            }
            catch (Exception)
            {
                return null;
            }
        }

        // get the user email
        public static string GetUserEmail()
        {
            try
            {
                // create a connection to the database and open it
                var conn = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                conn.Open();

                // create a command to select the user email attribute
                var command = new SqlCeCommand();
                command.Connection = conn;
                command.CommandText = "select email from Account";
                command.Prepare();

                // execute the command and read the email
                var response = command.ExecuteReader();
                string email;
                if (response.Read())
                    email = response.GetString(0);
                else email = null;

                // close the reader and the connection
                response.Close();
                conn.Close();
                return email;
            }
            catch (Exception)
            {
                return null;
            }
        }

        // check if the user has subscribed
        public static bool IsSubscribed()
        {
            try
            {
                // create a connection to the database and open it
                var conn = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                conn.Open();

                // create a command to select the user type attribute
                var command = new SqlCeCommand();
                command.Connection = conn;
                command.CommandText = "select type from Account";
                command.Prepare();

                // execute the command and read the user's type
                var response = command.ExecuteReader();
                // Only an exact match with User.Subscribed counts; no row or a failed read means
                // not subscribed.
                bool subscribed;
                if (response.Read())
                    subscribed = response.GetString(0) == User.Subscribed;
                else subscribed = false;

                // close the reader and the connection
                response.Close();
                conn.Close();
                return subscribed;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // retrieve cached usernames
        public static List<string> LoadAutoCompleteCollection()
        {
            try
            {
                // create a connection to the database and open it
                var conn = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                conn.Open();

                // create a command to get the previous usernames
                var command = new SqlCeCommand();
                command.Connection = conn;
                command.CommandText = "select username from AutoCompleteCollection";
                command.Prepare();

                // execute the command and store the usernames to a collection
                var reader = command.ExecuteReader();
                // No stored usernames gives an empty list, while a failure gives null, so callers
                // must handle both.
                var collection = new List<string>();
                while(reader.Read())
                {
                    collection.Add(reader.GetString(0));
                }

                // close the connection
                conn.Close();
                return collection;
            }
            catch (Exception)
            {
                return null;
            }
        }

        // store usernames to autocomplete collection
        public static bool StoreToAutoCompleteCollection(string username)
        {
            try
            {
                // create a connection to the database and open
                var conn = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                conn.Open();

                // create a command to store the username
                var command = new SqlCeCommand();
                command.Connection = conn;
                // Nothing here checks for an existing entry, so the same username may be added
                // again, or be rejected by the table and return false.
                command.CommandText = "insert into AutoCompleteCollection (username) values (@username)";
                command.Prepare();
                command.Parameters.AddWithValue("@username", username);

                // execute the command
                command.ExecuteNonQuery();

                // close the connection
                conn.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns -1 when the API gives no response or anything other than OK. When nobody is
        /// signed in, the token passed is null.
        /// </summary>
        public static int GetRemainingConversionsCount()
        {
            // ask the API for the remaining conversions count
            var response = ApiController.GetRemainingConversionsCount(GetUserToken());

            // if the request was successful, return the number of remaining conversions
            if (response != null)
                if (response.message == Messages.OK)
                    return response.value;
            
            // otherwise, return -1
            return -1;
        }
    }
}
