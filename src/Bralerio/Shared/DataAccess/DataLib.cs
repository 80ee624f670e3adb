using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Data.Sqlite;

namespace Bralerio.Shared.DataAccess
{
    /// <summary>
    /// Types of database that a data source can name. SQLite takes the place of the Access file
    /// engine, so both Access names are one value and open a SQLite file.
    /// </summary>
    public enum DatabaseType
    {
        SqlServer = 1,
        Oracle = 2,
        Access = 3,
        MsAccess2003 = Access
    }

    /// <summary>
    /// The caller's data source: DataSourceKey names one entry of the XML file at ConfigFilePath,
    /// such as &lt;DataSources&gt;&lt;DataSource Key="VMPro" Type="Access" File="WM.db" /&gt;&lt;/DataSources&gt;,
    /// where a relative File is taken from the config file's folder. The one connection is opened
    /// on first use and shared by every DAL call until Dispose.
    /// </summary>
    public class DataLib : IDisposable
    {
        #region Private Members
        private SqliteConnection connection = null;
        #endregion

        #region Properties
        public string DataSourceKey { get; set; }

        public string ConfigFilePath { get; set; }

        /// <summary>
        /// The type that the config file gives the data source.
        /// </summary>
        public DatabaseType Database
        {
            get { return (DatabaseType)Enum.Parse(typeof(DatabaseType), GetDataSource().Attribute("Type").Value); }
        }
        #endregion

        #region Connection
        /// <summary>
        /// Returns the open connection. A database file that does not exist fails to open; it is
        /// never created.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection == null)
            {
                if (Database != DatabaseType.Access)
                {
                    throw new NotSupportedException("Only the Access (SQLite file) database type can be opened.");
                }
                string databaseFile = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(ConfigFilePath)),
                    GetDataSource().Attribute("File").Value);
                SqliteConnection newConnection = new SqliteConnection(new SqliteConnectionStringBuilder
                    { DataSource = databaseFile, Mode = SqliteOpenMode.ReadWrite, Pooling = false }.ToString());
                newConnection.Open();
                connection = newConnection;
            }
            return connection;
        }

        public void Dispose()
        {
            if (connection != null)
            {
                connection.Dispose();
                connection = null;
            }
        }

        private XElement GetDataSource()
        {
            return XDocument.Load(ConfigFilePath).Root.Elements("DataSource")
                .First(dataSource => (string)dataSource.Attribute("Key") == DataSourceKey);
        }
        #endregion

        #region Execute Helpers
        /// <summary>
        /// A command on the connection, inside the transaction when one is given, with each
        /// parameter bound as @Name (null as DBNull).
        /// </summary>
        public static IDbCommand CreateCommand(IDbConnection connection, string sql, DBParameters parameters, IDbTransaction transaction)
        {
            SqliteCommand command = (SqliteCommand)connection.CreateCommand();
            command.CommandText = sql;
            command.Transaction = (SqliteTransaction)transaction;
            foreach (DBParameter parameter in parameters ?? new DBParameters())
            {
                command.Parameters.AddWithValue("@" + parameter.Name, parameter.Value ?? DBNull.Value);
            }
            return command;
        }

        /// <summary>
        /// Reads a table from another database file, such as an outside price file, opened
        /// read-only.
        /// </summary>
        public static DataTable ExecuteFileTable(string databaseFile, string sql, DBParameters parameters)
        {
            using (SqliteConnection fileConnection = new SqliteConnection(new SqliteConnectionStringBuilder
                { DataSource = databaseFile, Mode = SqliteOpenMode.ReadOnly }.ToString()))
            {
                fileConnection.Open();
                return Load(CreateCommand(fileConnection, sql, parameters, null));
            }
        }

        public DataTable ExecuteTable(string sql, DBParameters parameters = null, IDbTransaction transaction = null)
        {
            return Load(CreateCommand(sql, parameters, transaction));
        }

        /// <summary>
        /// The first row that the query returns, or null when there is none.
        /// </summary>
        public DataRow ExecuteRow(string sql, DBParameters parameters = null, IDbTransaction transaction = null)
        {
            DataTable table = ExecuteTable(sql, parameters, transaction);
            return table.Rows.Count > 0 ? table.Rows[0] : null;
        }

        /// <summary>
        /// The row of the key that the query takes as @keyName: a new blank row of the table
        /// when the key is null or DBNull, null when no row has that key.
        /// </summary>
        public DataRow GetMasterRow(string sql, string keyName, object primaryKey)
        {
            DataTable table = ExecuteTable(sql, new DBParameters().Add(keyName, primaryKey));
            if (primaryKey == null || primaryKey == DBNull.Value)
            {
                return table.NewRow();
            }
            return table.Rows.Count > 0 ? table.Rows[0] : null;
        }

        /// <summary>
        /// The first column of the first row, or null when there is no row or its value is DBNull.
        /// </summary>
        public object ExecuteScalar(string sql, DBParameters parameters = null, IDbTransaction transaction = null)
        {
            using (IDbCommand command = CreateCommand(sql, parameters, transaction))
            {
                object value = command.ExecuteScalar();
                return value == DBNull.Value ? null : value;
            }
        }

        public int ExecuteNonQuery(string sql, DBParameters parameters = null, IDbTransaction transaction = null)
        {
            using (IDbCommand command = CreateCommand(sql, parameters, transaction))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs the SQL once for each row of the table, with the row's columns as parameters;
        /// returns the number of rows affected in all.
        /// </summary>
        public int ExecuteForEachRow(string sql, DataTable rows, IDbTransaction transaction = null)
        {
            int rowsAffected = 0;
            foreach (DataRow row in rows.Rows)
            {
                rowsAffected += ExecuteNonQuery(sql, new DBParameters(row), transaction);
            }
            return rowsAffected;
        }

        /// <summary>
        /// Stores every column of the row in the table of that name: inserts it when its key is
        /// null or DBNull, else updates the row of that key. Returns the key, or null when no row
        /// has it.
        /// </summary>
        public object SaveRow(string tableName, string keyColumn, DataRow row, IDbTransaction transaction = null)
        {
            DBParameters parameters = new DBParameters(row);
            string[] columns = parameters.Select(parameter => parameter.Name).Where(name => name != keyColumn).ToArray();
            if (row[keyColumn] == DBNull.Value)
            {
                return ExecuteScalar("INSERT INTO [" + tableName + "] ([" + string.Join("], [", columns) + "]) VALUES (@"
                    + string.Join(", @", columns) + "); SELECT last_insert_rowid()", parameters, transaction);
            }
            return ExecuteNonQuery("UPDATE [" + tableName + "] SET " + string.Join(", ", columns.Select(name => "[" + name + "] = @" + name))
                + " WHERE [" + keyColumn + "] = @" + keyColumn, parameters, transaction) > 0 ? row[keyColumn] : null;
        }

        private IDbCommand CreateCommand(string sql, DBParameters parameters, IDbTransaction transaction)
        {
            return CreateCommand(transaction != null ? transaction.Connection : GetConnection(), sql, parameters, transaction);
        }

        /// <summary>
        /// Reads the rows into a table whose columns take the type of the stored values; a column
        /// declared DATETIME holds DateTime values, so that they are bound back as dates, and one
        /// without a type of its own (SQLite's BLOB) holds any value. A name
        /// that the query repeats gets a number (ModiBy, ModiBy1).
        /// </summary>
        private static DataTable Load(IDbCommand command)
        {
            DataTable table = new DataTable();
            using (command)
            using (SqliteDataReader reader = (SqliteDataReader)command.ExecuteReader())
            {
                for (int ordinal = 0; ordinal < reader.FieldCount; ordinal++)
                {
                    string name = reader.GetName(ordinal);
                    for (int number = 1; table.Columns.Contains(name); number++)
                    {
                        name = reader.GetName(ordinal) + number;
                    }
                    Type columnType = reader.GetFieldType(ordinal);
                    if (string.Equals(reader.GetDataTypeName(ordinal), "DATETIME", StringComparison.OrdinalIgnoreCase))
                    {
                        columnType = typeof(DateTime);
                    }
                    else if (columnType == typeof(byte[]))
                    {
                        // SQLite reports BLOB for an expression that the first row leaves NULL.
                        columnType = typeof(object);
                    }
                    table.Columns.Add(name, columnType);
                }
                object[] values = new object[reader.FieldCount];
                while (reader.Read())
                {
                    for (int ordinal = 0; ordinal < reader.FieldCount; ordinal++)
                    {
                        values[ordinal] = table.Columns[ordinal].DataType == typeof(DateTime) && !reader.IsDBNull(ordinal)
                            ? reader.GetDateTime(ordinal) : reader.GetValue(ordinal);
                    }
                    table.Rows.Add(values);
                }
            }
            table.AcceptChanges();
            return table;
        }
        #endregion
    }
}
