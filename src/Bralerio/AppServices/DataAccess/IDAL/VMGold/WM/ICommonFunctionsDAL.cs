/*
 * Shared database helpers: date differences, temporary tables built on a connection or inside a
 * transaction, application settings, version rows, holidays, report theme colors and add-on
 * license data.
 */
using System;
using System.Data;
using Bralerio.Shared.VMGold;
using Bralerio.Shared.VMGold.WM;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.WM
{
    public interface ICommonFunctionsDAL
    {
        int DateDiff(DateDiffType dateDiffType, DateTime firstDate, DateTime secondDate);
        /// <summary>
        /// The count comes back through the ref argument, not as a return value.
        /// </summary>
        void GetDateDiffrence(string diffrenceType, DateTime startDate, DateTime endDate, ref int count);
        string CreateTempTable(IDbConnection conn, string tableName, DataTable tblID, string columnName);
        string CreateTempTable(IDbConnection conn, string tableName, DataView viewID, string columnName);
        void CreateTempTable(IDbConnection conn, string tableName, string commaSeperatedColumnsWithItsType);
        void CreateTempTable(IDbTransaction transaction, string tableName, string commaSeperatedColumnsWithItsType);
        DataRow GetApplicationSetting(int settID);
        /// <summary>
        /// VersionAccessDAL.GetWMCurrentDBVersion takes this table's first row as the current
        /// version and returns null when the table is empty.
        /// </summary>
        DataTable GetCurrentDBVersion();
        DataTable GetMinDBVersion(byte applMajorVer, byte applMinorVer, byte applBuildVersion);
        DataTable GetHolidays();
        DataTable GetReportThemeColors(string reportName);
        DataRow GetAddonLicenseInfo(AddonLicenseType addonType);
    }
}
