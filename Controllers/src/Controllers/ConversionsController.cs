/*
 * Keeps conversion jobs as rows of a Conversions table in a SQL Server Compact database, whose
 * data source comes from SettingsController.GetDataSource, and keeps a demo request counter in an
 * Account table. Each method opens its own connection and runs one parameterized statement. Any
 * exception is caught and turned into false or null, or for the demo count into a value one above
 * the configured maximum. A job moves between the stage strings below: CreateJob inserts it, the
 * Mark methods rewrite its stage, GetConversions and GetActiveConversions list ids by stage, and
 * LoadConversion copies one row into thread-static fields that callers read after it returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlServerCe;

namespace Controllers
{
    public class ConversionsController
    {
        /// <summary>
        /// These strings are stored as-is in the stage column and matched exactly by the queries,
        /// so a stage passed in with other casing or spacing matches none of the rows the Mark
        /// methods wrote. The fields are static but not readonly, so assigning one changes what
        /// every later write and query uses.
        /// </summary>
        public static string StageToProcess = "ToProcess";
        public static string StageInProcess = "InProcess";
        public static string StageRetrieved = "Retrieved";
        public static string StageProcessed = "Processed";
        public static string StageUploading = "Uploading";

        /// <summary>
        /// LoadConversion, GetConversions and GetActiveConversions take this lock, so those reads
        /// run one at a time across threads. The insert, update and delete methods don't take it,
        /// so a write can run at the same time as a locked read.
        /// </summary>
        private static object thisLock = new Object();

        /// <summary>
        /// LoadConversion returns its result through these fields, so read them only after it
        /// returns true. A later call overwrites all five together. Each thread has its own, so a
        /// load on another thread never changes what this one reads.
        /// </summary>
        [ThreadStatic]
        public static string LoadedOriginalPath = null;
        [ThreadStatic]
        public static string LoadedConversionType = null;
        [ThreadStatic]
        public static string LoadedConvertedPath = null;
        [ThreadStatic]
        public static string LoadedMessage = null;
        [ThreadStatic]
        public static string LoadedStage = null;

        /// <summary>
        /// Inserts one job with convertedPath set to NULL; it stays NULL until the three-argument
        /// MarkConversionAsRetrieved writes it. Any exception in opening, preparing or executing
        /// returns false, so a caller can't tell a failed connection from a rejected insert.
        /// </summary>
        public static bool CreateJob(string id, string originalPath, string conversionType, string message, string stage)
        {
            try
            {
                SqlCeConnection connection = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                connection.Open();

                SqlCeCommand command = new SqlCeCommand();
                command.Connection = connection;

                command.CommandText = "insert into Conversions (id, message, originalPath, conversionType, convertedPath, stage) values (@id, @message, @originalPath, @conversionType, NULL, @stage)";
                command.Prepare();

                command.Parameters.AddWithValue("@id", id);
                command.Parameters.AddWithValue("@message", message);
                command.Parameters.AddWithValue("@originalPath", originalPath);
                command.Parameters.AddWithValue("@conversionType", conversionType);
                command.Parameters.AddWithValue("@stage", stage);

                command.ExecuteNonQuery();

                connection.Close();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the row whose id matches and copies its five columns into the thread-static Loaded
        /// fields. Only the first row the reader returns is used. Returns false both when no row
        /// matches and when an exception occurs, so false alone doesn't tell the caller which case
        /// happened.
        /// </summary>
        public static bool LoadConversion(string id)
        {
            lock (thisLock)
            {
                try
                {
                    SqlCeConnection connection = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                    connection.Open();

                    SqlCeCommand command = new SqlCeCommand();
                    command.Connection = connection;

                    command.CommandText = "select message, originalPath, conversionType, convertedPath, stage from Conversions where id = @id";
                    command.Prepare();

                    command.Parameters.AddWithValue("@id", id);

                    SqlCeDataReader reader = command.ExecuteReader();

                    // If no row has this id, the method returns false, and the Loaded fields keep
                    // their earlier values.
                    if (!reader.Read())
                    {
                        reader.Close();
                        connection.Close();
                        return false;
                    }
                    
                    // Column indexes follow the order of the select list: 0 message, 1
                    // originalPath, 2 conversionType, 3 convertedPath, 4 stage. Reordering the
                    // select means changing these indexes too. Each column is checked with
                    // IsDBNull, so a NULL becomes a null field instead of making GetString throw.
                    if (!reader.IsDBNull(0))
                    {
                        LoadedMessage = reader.GetString(0);
                    } 
                    else
                    {
                        LoadedMessage = null;
                    }

                    if (!reader.IsDBNull(1))
                    {
                        LoadedOriginalPath = reader.GetString(1);
                    }
                    else
                    {
                        LoadedOriginalPath = null;
                    }

                    if (!reader.IsDBNull(2))
                    {
                        LoadedConversionType = reader.GetString(2);
                    }
                    else
                    {
                        LoadedConversionType = null;
                    }

                    if (!reader.IsDBNull(3))
                    {
                        LoadedConvertedPath = reader.GetString(3);
                    }
                    else
                    {
                        LoadedConvertedPath = null;
                    }

                    if (!reader.IsDBNull(4))
                    {
                        LoadedStage = reader.GetString(4);
                    }
                    else
                    {
                        LoadedStage = null;
                    }

                    reader.Close();
                    connection.Close();

                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns the ids of all rows whose stage equals the given string. When no row matches it
        /// returns an empty list, and on any exception it returns null, so callers must handle both
        /// cases.
        /// </summary>
        public static List<String> GetConversions(string stage)
        {
            lock (thisLock)
            {
                try
                {
                    SqlCeConnection connection = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                    connection.Open();

                    SqlCeCommand command = new SqlCeCommand();
                    command.Connection = connection;

                    command.CommandText = "select id from Conversions where stage = @stage";
                    command.Prepare();

                    command.Parameters.AddWithValue("@stage", stage);

                    SqlCeDataReader reader = command.ExecuteReader();
                    List<String> result = new List<String>();

                    while (reader.Read())
                    {
                        // GetString reads the id column as a string, so an id stored as another
                        // type throws here and the whole call returns null.
                        result.Add(reader.GetString(0));
                    }

                    reader.Close();
                    connection.Close();

                    return result;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Lists jobs that still have work pending: rows in InProcess, Uploading or ToProcess. Rows
        /// in Retrieved or Processed are left out; for example, a row just passed to
        /// MarkConversionAsRetrieved no longer appears. As with GetConversions, it returns an empty
        /// list when nothing matches and null on failure.
        /// </summary>
        public static List<String> GetActiveConversions()
        {
            lock (thisLock)
            {
                try
                {
                    SqlCeConnection connection = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                    connection.Open();

                    SqlCeCommand command = new SqlCeCommand();
                    command.Connection = connection;

                    // Each value in the IN list is bound as its own parameter, so adding another
                    // active stage needs both a new placeholder here and a matching AddWithValue
                    // below.
                    command.CommandText = "select id from Conversions where stage in (@stage1, @stage2, @stage3)";
                    command.Prepare();
                    
                    command.Parameters.AddWithValue("@stage1", StageInProcess);
                    command.Parameters.AddWithValue("@stage2", StageUploading);
                    command.Parameters.AddWithValue("@stage3", StageToProcess);

                    SqlCeDataReader reader = command.ExecuteReader();
                    List<String> result = new List<String>();

                    while (reader.Read())
                    {
                        result.Add(reader.GetString(0));
                    }

                    reader.Close();
                    connection.Close();

                    return result;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Sets the message and moves the row to Retrieved, leaving convertedPath as it was, which
        /// is still NULL for a row made by CreateJob. The affected row count isn't checked, so an
        /// unknown id changes nothing and still returns true. The same holds for every update
        /// method below.
        /// </summary>
        public static bool MarkConversionAsRetrieved(string id, string message)
        {
            try
            {
                SqlCeConnection connection = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                connection.Open();

                SqlCeCommand command = new SqlCeCommand();
                command.Connection = connection;

                command.CommandText = "update Conversions set message = @message, stage = @stage where id = @id";
                command.Prepare();

                command.Parameters.AddWithValue("@id", id);
                command.Parameters.AddWithValue("@message", message);
                command.Parameters.AddWithValue("@stage", StageRetrieved);

                command.ExecuteNonQuery();

                connection.Close();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Same as the two-argument overload, but also stores convertedPath, which LoadConversion
        /// later returns in LoadedConvertedPath.
        /// </summary>
        public static bool MarkConversionAsRetrieved(string id, string message, string convertedPath)
        {
            try
            {
                SqlCeConnection connection = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                connection.Open();

                SqlCeCommand command = new SqlCeCommand();
                command.Connection = connection;

                command.CommandText = "update Conversions set message = @message, convertedPath = @convertedPath, stage = @stage where id = @id";
                command.Prepare();

                command.Parameters.AddWithValue("@id", id);
                command.Parameters.AddWithValue("@message", message);
                command.Parameters.AddWithValue("@convertedPath", convertedPath);
                command.Parameters.AddWithValue("@stage", StageRetrieved);

                command.ExecuteNonQuery();

                connection.Close();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Moves the row to Processed, a stage GetActiveConversions doesn't list. Message and paths
        /// are left untouched.
        /// </summary>
        public static bool MarkConversionAsProcessed(string id)
        {
            try
            {
                SqlCeConnection connection = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                connection.Open();

                SqlCeCommand command = new SqlCeCommand();
                command.Connection = connection;

                command.CommandText = "update Conversions set stage = @stage where id = @id";
                command.Prepare();

                command.Parameters.AddWithValue("@id", id);
                command.Parameters.AddWithValue("@stage", StageProcessed);

                command.ExecuteNonQuery();

                connection.Close();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes StageInProcess, the same value MarkConversionAsInProcess writes, so the two
        /// methods have the same effect on the row.
        /// </summary>
        public static bool MarkConversionAsProcessing(string id)
        {
            try
            {
                SqlCeConnection connection = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                connection.Open();

                SqlCeCommand command = new SqlCeCommand();
                command.Connection = connection;

                command.CommandText = "update Conversions set stage = @stage where id = @id";
                command.Prepare();

                command.Parameters.AddWithValue("@id", id);
                command.Parameters.AddWithValue("@stage", StageInProcess);

                command.ExecuteNonQuery();

                connection.Close();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Moves the row back to ToProcess, which GetActiveConversions still counts as active.
        /// </summary>
        public static bool MarkConversionAsToProcess(string id)
        {
            try
            {
                SqlCeConnection connection = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                connection.Open();

                SqlCeCommand command = new SqlCeCommand();
                command.Connection = connection;

                command.CommandText = "update Conversions set stage = @stage where id = @id";
                command.Prepare();

                command.Parameters.AddWithValue("@id", id);
                command.Parameters.AddWithValue("@stage", StageToProcess);

                command.ExecuteNonQuery();

                connection.Close();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes StageInProcess, like MarkConversionAsProcessing.
        /// </summary>
        public static bool MarkConversionAsInProcess(string id)
        {
            try
            {
                SqlCeConnection connection = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                connection.Open();

                SqlCeCommand command = new SqlCeCommand();
                command.Connection = connection;

                command.CommandText = "update Conversions set stage = @stage where id = @id";
                command.Prepare();

                command.Parameters.AddWithValue("@id", id);
                command.Parameters.AddWithValue("@stage", StageInProcess);

                command.ExecuteNonQuery();

                connection.Close();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// With no stage, or a null one, every row in Conversions is deleted. Otherwise only rows
        /// whose stage matches exactly are deleted. Returns true even when no row was removed.
        /// </summary>
        public static bool ClearConversions(string stage = null)
        {
            try
            {
                SqlCeConnection connection = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                connection.Open();

                SqlCeCommand command = new SqlCeCommand();
                command.Connection = connection;

                // The SQL text and the parameter are chosen by the same null test, so the @stage
                // parameter is bound only when the statement uses it.
                if (stage == null)
                {
                    command.CommandText = "delete from Conversions";
                }
                else
                {
                    command.CommandText = "delete from Conversions where stage = @stage";
                }

                command.Prepare();

                if (stage != null)
                {
                    command.Parameters.AddWithValue("@stage", stage);
                }

                command.ExecuteNonQuery();

                connection.Close();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Rewrites a row's id from tmpId to newId. After this, LoadConversion and the Mark methods
        /// find the job only under newId. If no row has tmpId, nothing changes and the method still
        /// returns true.
        /// </summary>
        public static bool ReplaceTempoaryId(string tmpId, string newId)
        {
            try
            {
                SqlCeConnection connection = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                connection.Open();

                SqlCeCommand command = new SqlCeCommand();
                command.Connection = connection;

                command.CommandText = "update Conversions set id = @newId where id = @tmpId";
                command.Prepare();

                command.Parameters.AddWithValue("@newId", newId);
                command.Parameters.AddWithValue("@tmpId", tmpId);

                command.ExecuteNonQuery();

                connection.Close();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        /// <summary>
        /// Reads demoConversionCount from the Account table. ExecuteScalar returns the first column
        /// of the first row, and the value is cast to string, so the column must hold text. An
        /// empty table yields null, which Convert.ToInt32 turns into 0. A non-numeric or non-string
        /// value throws, and the method then returns one more than the configured maximum: for
        /// example, a maximum of 5 gives 6, so any comparison against the maximum sees the limit as
        /// passed.
        /// </summary>
        public static int DemoConversionRequestsCount()
        {
            try
            {
                SqlCeConnection connection = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                connection.Open();

                SqlCeCommand command = new SqlCeCommand();
                command.Connection = connection;

                command.CommandText = "select  demoConversionCount from Account";
                command.Prepare();

                string demoConversionCount = (string)command.ExecuteScalar();

                connection.Close();

                return Convert.ToInt32(demoConversionCount);
            }
            catch (Exception)
            {
                return SettingsController.GetMaxDemoConversionRequestsCount() + 1;
            }
        }

        /// <summary>
        /// Adds one to the stored demo count: it reads the current value through
        /// DemoConversionRequestsCount on a separate connection, then writes that value plus one.
        /// For example, a stored "2" becomes 3. If the read fails, the fallback of maximum plus one
        /// is what gets incremented, so a maximum of 5 writes 7.
        /// </summary>
        public static bool DemoConversionRequested()
        {
            try
            {
                SqlCeConnection connection = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
                connection.Open();

                SqlCeCommand command = new SqlCeCommand();
                command.Connection = connection;

                // The update has no where clause, so every row in Account receives the same new
                // count.
                command.CommandText = "update Account set demoConversionCount = @demoConversionCount";
                command.Prepare();

                command.Parameters.AddWithValue("@demoConversionCount", DemoConversionRequestsCount() + 1);

                command.ExecuteNonQuery();

                connection.Close();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
