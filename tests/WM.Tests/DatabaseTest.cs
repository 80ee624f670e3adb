using System;
using System.IO;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;
using Microsoft.Data.Sqlite;

namespace WM.Tests
{
    /// <summary>
    /// Gives each test a fresh database file made from src/Database/WM.sql, and a DataLib over a
    /// config file that names it as VMPro.
    /// </summary>
    public abstract class DatabaseTest : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "WM.Tests", Guid.NewGuid().ToString("N"));
        protected readonly string ConfigFile;
        protected readonly DataLib DataLib;

        protected DatabaseTest()
        {
            Directory.CreateDirectory(Folder);
            CreateDatabase(Path.Combine(Folder, "WM.db"), "WM.sql");
            ConfigFile = Path.Combine(Folder, "DataSources.xml");
            File.WriteAllText(ConfigFile, "<DataSources><DataSource Key=\"VMPro\" Type=\"Access\" File=\"WM.db\" /></DataSources>");
            DataLib = new DataLib { DataSourceKey = "VMPro", ConfigFilePath = ConfigFile };
        }

        /// <summary>
        /// Makes a database file from one of the schema files that ship with the library, then
        /// runs the SQL given for its rows.
        /// </summary>
        protected static void CreateDatabase(string databaseFile, string schemaFile, string rowsSql = "")
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + databaseFile))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Database", schemaFile)) + rowsSql;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs SQL on the test database with the values bound as @p0, @p1, ...
        /// </summary>
        protected int Sql(string sql, params object[] values)
        {
            DBParameters parameters = new DBParameters();
            for (int index = 0; index < values.Length; index++)
            {
                parameters.Add("p" + index, values[index]);
            }
            return DataLib.ExecuteNonQuery(sql, parameters);
        }

        public void Dispose()
        {
            DataLib.Dispose();
            SqliteConnection.ClearAllPools();
            Directory.Delete(Folder, true);
        }
    }
}
