// Stand-in for SQL Server Compact (System.Data.SqlServerCe), which can't be had off Windows: only
// the members that the controllers call, handing the work on to SQLite through Mono.Data.Sqlite.
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection
    {
        internal readonly SqliteConnection connection;

        public SqlCeConnection(string connectionString)
        {
            // Write-ahead logging lets a write go on while a reader of another connection is still
            // open, as SQL Server Compact does.
            connection = new SqliteConnection(connectionString + ";Journal Mode=Wal");
        }

        public void Open()
        {
            connection.Open();
        }

        public void Close()
        {
            connection.Close();
        }
    }

    public class SqlCeCommand
    {
        private readonly SqliteCommand command = new SqliteCommand();

        public SqlCeConnection Connection
        {
            set { command.Connection = value.connection; }
        }

        public string CommandText
        {
            set { command.CommandText = value; }
        }

        public SqlCeParameterCollection Parameters
        {
            get { return new SqlCeParameterCollection(command.Parameters); }
        }

        public void Prepare()
        {
            command.Prepare();
        }

        public int ExecuteNonQuery()
        {
            return command.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            return command.ExecuteScalar();
        }

        public SqlCeDataReader ExecuteReader()
        {
            return new SqlCeDataReader(command.ExecuteReader());
        }
    }

    public class SqlCeParameterCollection
    {
        private readonly SqliteParameterCollection parameters;

        internal SqlCeParameterCollection(SqliteParameterCollection parameters)
        {
            this.parameters = parameters;
        }

        public void AddWithValue(string parameterName, object value)
        {
            parameters.AddWithValue(parameterName, value);
        }
    }

    public class SqlCeDataReader
    {
        private readonly SqliteDataReader reader;
        private bool onRow;

        internal SqlCeDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public bool Read()
        {
            return onRow = reader.Read();
        }

        // As under SQL Server Compact, a column can't be read once Read has found no row.
        public bool IsDBNull(int i)
        {
            if (!onRow)
                throw new InvalidOperationException("No data exists for the row or column.");
            return reader.IsDBNull(i);
        }

        public string GetString(int i)
        {
            return reader.GetString(i);
        }

        public void Close()
        {
            reader.Close();
        }
    }
}
