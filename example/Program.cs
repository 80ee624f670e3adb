/*
 * Creates the WM SQLite database from the shipped schema script when the file is absent, then
 * opens data through DataLib with the data-sources file that App.config names. It prints the
 * database version, a month and quarter count between two dates, a holiday check and the account
 * count against its limit. The schema step runs first because every later query reads its tables.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using Bralerio.AppServices.BusinessLogic.VMGold.WM;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold.WM;
using Microsoft.Data.Sqlite;

namespace WM.Example
{
    /// <summary>
    /// The caller's part: makes the WM database from the shipped schema when it is missing, opens
    /// it through the data-sources file that App.config names, and prints a few results.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            string configFile = Path.Combine(AppContext.BaseDirectory, ConfigurationManager.AppSettings["ConfigFilePath"]);
            string databaseFile = Path.Combine(AppContext.BaseDirectory, "WM.db");
            // An existing file is used as it is; the script never runs against it again.
            if (!File.Exists(databaseFile))
            {
                using (SqliteConnection connection = new SqliteConnection("Data Source=" + databaseFile))
                {
                    connection.Open();
                    SqliteCommand command = connection.CreateCommand();
                    command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Database", "WM.sql"));
                    command.ExecuteNonQuery();
                }
            }

            using (DataLib dataLib = new DataLib { DataSourceKey = "VMPro", ConfigFilePath = configFile })
            {
                DataRow version = new VersionBL(dataLib).GetWMCurrentDBVersion();
                Console.WriteLine("Database version: {0}.{1}.{2}", version["MajoVer"], version["MinoVer"], version["BuilVer"]);

                CommonFunctionsBL commonFunctions = new CommonFunctionsBL(dataLib);
                DateTime start = new DateTime(2024, 1, 15);
                DateTime end = new DateTime(2026, 7, 14);
                // Starts at 0 so an unrecognised frequency, which leaves the count untouched,
                // still prints a number.
                int quarters = 0;
                // Under CommonFunctionsAccessDAL.DateDiff these dates give 30 calendar months,
                // less one because day 14 falls before day 15, so 29 whole months.
                commonFunctions.GetDateDiffrence("Q", start, end, ref quarters);
                Console.WriteLine("From {0:d} to {1:d}: {2} whole months, {3} quarterly deposits", start, end,
                    commonFunctions.DateDiff(DateDiffType.Month, start, end), quarters);

                // This date falls on a Saturday.
                DateTime saturday = new DateTime(2026, 12, 26);
                Console.WriteLine("{0:d} is a holiday: {1}", saturday, commonFunctions.IsHoliday(saturday, commonFunctions.GetHolidays(), true, true));

                AccountsCommonLibBL accounts = new AccountsCommonLibBL(dataLib);
                // Starts empty so the line below still prints when no message is set.
                string message = "";
                bool isReachMax = accounts.IsReachMaxCount(ref message);
                Console.WriteLine("Accounts: {0} of {1} allowed; limit reached: {2} {3}", accounts.GetAccountsCount(),
                    accounts.GetTotalAccountsAllowed(), isReachMax, message);
            }
        }
    }
}
