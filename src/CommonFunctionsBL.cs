/*
 * Provides shared helpers for date differences, temporary tables, application settings, database
 * versions, holidays, report colours and add-on licence lookups. Most methods call
 * CreateCommonFunctionAccessDAL first, which creates one access-layer object per instance and
 * reuses it afterwards, and then forward the call to it. IsHoliday works only on a holiday table
 * the caller already holds and makes no database call. IsAddonLicenseValid and GetSubDomainName
 * build on GetAddonLicenseInfo. Exceptions are rethrown unchanged.
 */
using System;
using Bralerio.Shared.VMGold.WM;
using System.Data;
using Microsoft.Win32;
using System.Data.OleDb;
using Bralerio.Shared.VMGold;
using Bralerio.Shared;
namespace Bralerio.AppServices.BusinessLogic.VMGold.WM
{
    public class CommonFunctionsBL
    {
        const string DATASOURCE_KEY_FM = "VMGSys";
        const string DATASOURCE_KEY_VMPro = "VMPro";

        //SS Constants
        const string SS_REG_KEY_NAME = @"HKEY_LOCAL_MACHINE\SOFTWARE\BRALERIO\VISUAL MAGIC GOLD\SMALLSAVINGS";
        const string SS_REG_VALUE_NAME = "SQLSERVERNAME";
        const string DATASOURCE_KEY_SS = "VMProSS";
        //MI Constants
        const string DATASOURCE_KEY_MI = "MI";
        const string KEY_MSMQ = "BRIRIDOR";
        Bralerio.Shared.DataAccess.DataLib dataLibrary = null;
        /// <summary>
        /// Cached access object shared by all forwarding methods; it stays null until the first
        /// call that needs it and is then reused for the life of this instance.
        /// </summary>
        Bralerio.AppServices.DataAccess.IDAL.VMGold.WM.ICommonFunctionsDAL icommonLibFunctionsDAL = null;
        public CommonFunctionsBL(Bralerio.Shared.DataAccess.DataLib dataLib)
        {
            dataLibrary = dataLib;
        }
        public int DateDiff(Bralerio.Shared.VMGold.WM.DateDiffType dateDiffType, DateTime firstDate, DateTime secondDate)
        {
            try
            {

                // Must run before the forward call, otherwise the cached field could still be null
                // on the first use.
                CreateCommonFunctionAccessDAL();
                return icommonLibFunctionsDAL.DateDiff(dateDiffType, firstDate, secondDate);

            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// The result is not returned; count is passed by reference to the access layer, which
        /// supplies the difference through it.
        /// </summary>
        public void GetDateDiffrence(string diffrenceType, DateTime startDate, DateTime endDate, ref int count)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                icommonLibFunctionsDAL.GetDateDiffrence(diffrenceType, startDate, endDate,ref count);
            }
            catch
            {
                throw;
            }
        }
        private void CreateCommonFunctionAccessDAL()
        {
            try
            {
                // The null check makes creation happen once per instance, so every method here
                // works through the same access object over the same DataLib.
                if (icommonLibFunctionsDAL == null)
                {
                    icommonLibFunctionsDAL = new Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM.CommonFunctionsAccessDAL(dataLibrary);

                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// The DataTable and DataView overloads differ only in how the ids are supplied; both
        /// return the string the access layer produces for the created table.
        /// </summary>
        public string CreateTempTable(System.Data.IDbConnection conn, string tableName, DataTable tblID, string columnName)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return icommonLibFunctionsDAL.CreateTempTable(conn, tableName, tblID, columnName);
            }
            catch
            {
                throw;
            }
        }

        public string CreateTempTable(System.Data.IDbConnection conn, string tableName, DataView viewID, string columnName)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return icommonLibFunctionsDAL.CreateTempTable(conn, tableName, viewID, columnName);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Columns come as one comma-separated string of names with their types and are passed
        /// through without parsing here.
        /// </summary>
        public void CreateTempTable(System.Data.IDbConnection conn, string tableName, string commaSeperatedColumnsWithItsType)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                icommonLibFunctionsDAL.CreateTempTable(conn, tableName, commaSeperatedColumnsWithItsType);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This overload takes a transaction instead of a connection, so the temporary table is
        /// created inside work the caller already has open.
        /// </summary>
        public void CreateTempTable(IDbTransaction transaction, string tableName, string commaSeperatedColumnsWithItsType)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                icommonLibFunctionsDAL.CreateTempTable(transaction, tableName, commaSeperatedColumnsWithItsType);
            }
            catch
            {
                throw;
            }
        }

        public DataRow GetApplicationSetting(int settID)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return icommonLibFunctionsDAL.GetApplicationSetting(settID);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetCurrentDBVersion()
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return icommonLibFunctionsDAL.GetCurrentDBVersion();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The application version is passed as three separate bytes for major, minor and build.
        /// </summary>
        public DataTable GetMinDBVersion(byte applMajorVer, byte applMinorVer, byte applBuildVersion)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return icommonLibFunctionsDAL.GetMinDBVersion(applMajorVer, applMinorVer, applBuildVersion);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetHolidays()
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return icommonLibFunctionsDAL.GetHolidays();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The two checks are independent and either can return true first: the table lookup runs
        /// only when a table is given and checkInHolidayTable is set, and the weekend test runs
        /// only when checkSaturdaySunday is set. With both flags false the result is always false,
        /// and a Saturday with checkSaturdaySunday false and no table also gives false.
        /// </summary>
        public bool IsHoliday(DateTime date, DataTable holidayDateTable, bool checkSaturdaySunday, bool checkInHolidayTable)
        {
            string queryString = "";
            try
            {
                if (holidayDateTable != null && checkInHolidayTable)
                {
                    // Builds a DataTable.Select filter on HoliDate using the day, the abbreviated
                    // month name and a four-digit year; the month name follows the current
                    // culture.
                    queryString = "HoliDate = '" + date.ToString("dd/MMM/yyyy") + "'";
                    // Any matching row is enough; the number of matches beyond one does not
                    // matter.
                    if (holidayDateTable.Select(queryString).Length > 0)
                    {
                        return true;
                    }
                }
                if (checkSaturdaySunday)
                {
                    // Only Saturday and Sunday count as weekend days here.
                    DayOfWeek dayOfWeek = date.DayOfWeek;
                    if (dayOfWeek == DayOfWeek.Saturday || dayOfWeek == DayOfWeek.Sunday)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetReportThemeColors(string reportName)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return icommonLibFunctionsDAL.GetReportThemeColors(reportName);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the license information of the particular addon
        /// </summary>
        /// <param name="addonType">Addon Type</param>
        /// <returns>The license information of the particular addon</returns>
        public DataRow GetAddonLicenseInfo(AddonLicenseType addonType)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return icommonLibFunctionsDAL.GetAddonLicenseInfo(addonType);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns whether the particular addon license is valid
        /// </summary>
        /// <param name="addonType">Addon Type</param>
        /// <returns>Whether the particular addon license is valid</returns>
        public bool IsAddonLicenseValid(AddonLicenseType addonType)
        {
            // Validity means only that a licence row was found; no column of the row is inspected.
            bool isValid = false;
            DataRow dataRow = null;
            try
            {
                // Any exception from the lookup propagates, so a failed lookup is not reported as
                // an invalid licence.
                dataRow = GetAddonLicenseInfo(addonType);
                if (dataRow != null)
                {
                    isValid = true;
                }
            }
            catch
            {
                throw;
            }
            return isValid;
        }

        /// <summary>
        /// Returns Sub Domain Name for Web
        /// </summary>
        /// <returns>Sub Domain Name For Web</returns>
        public string GetSubDomainName()
        {
            // Stays empty when there is no WebVersion licence row or when the decrypted value has
            // no '~' separator.
            string subDomainName = "";
            DataRow dataRow = null;
            string domainName = "";
            String[] tempStringArray;
            char charTilda = '~';
            Bralerio.Shared.Security objSecurity = new Bralerio.Shared.Security();
            string secretKey="";
            try
            {
                dataRow = GetAddonLicenseInfo(AddonLicenseType.WebVersion);
                if (dataRow != null)
                {
                    // The Extra Info column of the licence row is decrypted before it is split.
                    domainName = objSecurity.Decrypt256(secretKey, dataRow["Extra Info"].ToString());
                    // Splitting on '~' and taking index 1 returns the second segment, so "a~b~c"
                    // yields "b"; a value without '~' gives a single segment and the result stays
                    // empty.
                    tempStringArray = domainName.Split(charTilda);
                    if (tempStringArray.Length > 1)
                    {
                        subDomainName = tempStringArray[1].ToString();
                    }
                }
            }
            catch
            {
                throw;
            }
            return subDomainName;
        }
    }
}
