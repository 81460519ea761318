// Stand-in for the Jet OLE DB provider (Microsoft.Jet.OLEDB.4.0) under Mono, whose System.Data.OleDb
// is not implemented. It opens the connection string's Data Source file as an SQLite database through
// Mono.Data.Sqlite and passes the SQL through as written. Only the members that PropertyControl calls.
using System;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal sealed class OleDbConnection : IDisposable
    {
        internal readonly SqliteConnection Sqlite;

        /// <summary>
        /// Only the Data Source keyword is read here; Provider and all other keywords are ignored,
        /// whereas the library class hands the whole string to the provider it names and throws
        /// when none is given.
        /// </summary>
        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            object dataSource;
            builder.TryGetValue("Data Source", out dataSource);
            SqliteConnectionStringBuilder sqliteBuilder = new SqliteConnectionStringBuilder();
            sqliteBuilder.DataSource = Convert.ToString(dataSource);
            // Like Jet, a missing file is an error: no empty database is made.
            sqliteBuilder.FailIfMissing = true;
            Sqlite = new SqliteConnection(sqliteBuilder.ConnectionString);
        }

        public void Open()
        {
            Sqlite.Open();
        }

        public void Dispose()
        {
            Sqlite.Dispose();
        }
    }

    internal sealed class OleDbCommand
    {
        private readonly OleDbConnection connection;
        private string commandText;

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            this.commandText = commandText;
            this.connection = connection;
        }

        public string CommandText
        {
            get { return commandText; }
            set { commandText = value; }
        }

        internal SqliteCommand ToSqlite()
        {
            return new SqliteCommand(CommandText, connection.Sqlite);
        }

        public object ExecuteScalar()
        {
            using (SqliteCommand command = ToSqlite())
                return command.ExecuteScalar();
        }

        public OleDbDataReader ExecuteReader()
        {
            using (SqliteCommand command = ToSqlite())
                return new OleDbDataReader(command.ExecuteReader());
        }
    }

    internal sealed class OleDbDataAdapter : IDisposable
    {
        private readonly OleDbCommand selectCommand;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection connection)
        {
            selectCommand = new OleDbCommand(selectCommandText, connection);
        }

        public OleDbCommand SelectCommand
        {
            get { return selectCommand; }
        }

        public int Fill(DataTable dataTable)
        {
            using (SqliteDataAdapter adapter = new SqliteDataAdapter(SelectCommand.ToSqlite()))
                return adapter.Fill(dataTable);
        }

        /// <summary>
        /// Does nothing in this stub; disposing the adapter releases nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }

    internal sealed class OleDbDataReader : IDisposable
    {
        private readonly SqliteDataReader reader;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public bool Read()
        {
            return reader.Read();
        }

        public object this[string name]
        {
            get { return reader[name]; }
        }

        public void Dispose()
        {
            reader.Dispose();
        }
    }
}
