// Stand-in for SQL Server Compact (System.Data.SqlServerCe), which can't be had off Windows: only
// the members that the controllers call, handing the work on to SQLite through Mono.Data.Sqlite.
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection
    {
        internal readonly SqliteConnection connection;
        // the commands and readers made on this connection, let go with it
        internal readonly List<IDisposable> opened = new List<IDisposable>();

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

        // As under SQL Server Compact, closing the connection closes its readers and commands, so
        // that the database file is let go at once.
        public void Close()
        {
            for (int i = opened.Count - 1; i >= 0; i--)
                opened[i].Dispose();
            opened.Clear();
            connection.Close();
        }
    }

    public class SqlCeCommand
    {
        private readonly SqliteCommand command = new SqliteCommand();
        private SqlCeConnection connection;

        public SqlCeConnection Connection
        {
            set
            {
                connection = value;
                command.Connection = value.connection;
                value.opened.Add(command);
            }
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
            var reader = command.ExecuteReader();
            connection.opened.Add(reader);
            return new SqlCeDataReader(reader);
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
