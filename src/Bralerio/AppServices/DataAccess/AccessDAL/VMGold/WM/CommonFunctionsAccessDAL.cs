using System;
using System.Data;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold;
using Bralerio.Shared.VMGold.WM;
using Bralerio.AppServices.BusinessLogic.VMGold.WM;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.WM;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM
{
    /// <summary>
    /// General helpers on the WM database: date differences, temporary tables, settings,
    /// database versions, holidays and add-on licences.
    /// </summary>
    public class CommonFunctionsAccessDAL : ICommonFunctionsDAL
    {
        private DataLib dataLibrary = null;

        public CommonFunctionsAccessDAL(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        #region Date Differences
        /// <summary>
        /// Whole years or whole months from the first date to the second.
        /// </summary>
        public int DateDiff(DateDiffType dateDiffType, DateTime firstDate, DateTime secondDate)
        {
            int months = (secondDate.Year - firstDate.Year) * 12 + secondDate.Month - firstDate.Month;
            if (secondDate.Day < firstDate.Day)
            {
                months--;
            }
            return dateDiffType == DateDiffType.Year ? months / 12 : months;
        }

        /// <summary>
        /// Sets count to the number of whole deposit periods between the dates for the frequency
        /// "M", "Q", "H" or "Y"; any other frequency leaves count as it is.
        /// </summary>
        public void GetDateDiffrence(string diffrenceType, DateTime startDate, DateTime endDate, ref int count)
        {
            // The months of one period are those between two premiums of that mode.
            int periodMonths = new PolicyCommonLibBL(dataLibrary).GetModeDiviFact(diffrenceType);
            if (periodMonths > 0)
            {
                count = DateDiff(DateDiffType.Month, startDate, endDate) / periodMonths;
            }
        }
        #endregion

        #region Temporary Tables
        /// <summary>
        /// Makes the temporary table anew on the connection, with one row for each value of the
        /// column, and returns its name.
        /// </summary>
        public string CreateTempTable(IDbConnection conn, string tableName, DataTable tblID, string columnName)
        {
            return CreateTempTable(conn, tableName, new DataView(tblID), columnName);
        }

        public string CreateTempTable(IDbConnection conn, string tableName, DataView viewID, string columnName)
        {
            CreateTempTable(conn, null, tableName, "[" + columnName + "]");
            foreach (DataRowView rowView in viewID)
            {
                DataLib.CreateCommand(conn, "INSERT INTO temp.[" + tableName + "] VALUES (@ID)",
                    new DBParameters().Add("ID", rowView[columnName]), null).ExecuteNonQuery();
            }
            return tableName;
        }

        /// <summary>
        /// Makes the temporary table anew with the given "name type, ..." columns.
        /// </summary>
        public void CreateTempTable(IDbConnection conn, string tableName, string commaSeperatedColumnsWithItsType)
        {
            CreateTempTable(conn, null, tableName, commaSeperatedColumnsWithItsType);
        }

        public void CreateTempTable(IDbTransaction transaction, string tableName, string commaSeperatedColumnsWithItsType)
        {
            CreateTempTable(transaction.Connection, transaction, tableName, commaSeperatedColumnsWithItsType);
        }

        private void CreateTempTable(IDbConnection conn, IDbTransaction transaction, string tableName, string columns)
        {
            DataLib.CreateCommand(conn, "DROP TABLE IF EXISTS temp.[" + tableName + "]; CREATE TEMP TABLE [" + tableName
                + "] (" + columns + ")", null, transaction).ExecuteNonQuery();
        }
        #endregion

        #region Settings and Versions
        public DataRow GetApplicationSetting(int settID)
        {
            return dataLibrary.ExecuteRow("SELECT * FROM ApplSettings WHERE SettID = @SettID",
                new DBParameters().Add("SettID", settID));
        }

        public DataTable GetReportThemeColors(string reportName)
        {
            return dataLibrary.ExecuteTable("SELECT * FROM ReportThemeColors WHERE RepoName = @RepoName ORDER BY ItemName",
                new DBParameters().Add("RepoName", reportName));
        }

        /// <summary>
        /// The newest version row, as a table.
        /// </summary>
        public DataTable GetCurrentDBVersion()
        {
            return dataLibrary.ExecuteTable("SELECT * FROM DBVersion ORDER BY MajoVer DESC, MinoVer DESC, BuilVer DESC LIMIT 1");
        }

        /// <summary>
        /// The lowest database version that this application version needs.
        /// </summary>
        public DataTable GetMinDBVersion(byte applMajorVer, byte applMinorVer, byte applBuildVersion)
        {
            return dataLibrary.ExecuteTable("SELECT MajoVer, MinoVer, BuilVer FROM MinDBVersion WHERE ApplMajoVer = @Major"
                + " AND ApplMinoVer = @Minor AND ApplBuilVer = @Build",
                new DBParameters().Add("Major", applMajorVer).Add("Minor", applMinorVer).Add("Build", applBuildVersion));
        }
        #endregion

        #region Holidays
        /// <summary>
        /// The holiday rows, with HoliDate as text in the dd/MMM/yyyy form that
        /// CommonFunctionsBL.IsHoliday looks for.
        /// </summary>
        public DataTable GetHolidays()
        {
            DataTable holidayTable = dataLibrary.ExecuteTable("SELECT * FROM Holidays ORDER BY HoliDate");
            foreach (DataRow holidayRow in holidayTable.Rows)
            {
                holidayRow["HoliDate"] = Convert.ToDateTime(holidayRow["HoliDate"]).ToString("dd/MMM/yyyy");
            }
            holidayTable.AcceptChanges();
            return holidayTable;
        }
        #endregion

        #region Add-on Licences
        /// <summary>
        /// The licence row of the add-on, or null when it has none.
        /// </summary>
        public DataRow GetAddonLicenseInfo(AddonLicenseType addonType)
        {
            return dataLibrary.ExecuteRow("SELECT * FROM AddonLicenses WHERE AddoType = @AddoType",
                new DBParameters().Add("AddoType", (int)addonType));
        }
        #endregion
    }
}
