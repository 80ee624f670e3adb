/*
 * Runs CommonFunctionsBL and VersionBL against a fresh test database, covering version rows, data
 * sources whose file is missing, settings and report colours, date differences, holidays,
 * temporary tables and add-on licences. Integer columns come back as long because the store is
 * SQLite.
 */
using System;
using System.Data;
using System.IO;
using Bralerio.AppServices.BusinessLogic.VMGold.WM;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold;
using Bralerio.Shared.VMGold.WM;
using Xunit;

namespace WM.Tests
{
    public class CommonFunctionsTests : DatabaseTest
    {
        [Fact]
        public void DatabaseVersion_IsTheNewestRow()
        {
            Sql("INSERT INTO DBVersion (MajoVer, MinoVer, BuilVer) VALUES (1, 2, 0)");
            CommonFunctionsBL commonFunctions = new CommonFunctionsBL(DataLib);

            Assert.Equal(2L, new VersionBL(DataLib).GetWMCurrentDBVersion()["MinoVer"]);
            Assert.Equal(2L, commonFunctions.GetCurrentDBVersion().Rows[0]["MinoVer"]);
            // Only version 1.2.0 is stored, so a minimum of 1.0.0 returns that row and a minimum
            // of 9.0.0 returns none. Once the table is emptied, GetWMCurrentDBVersion returns
            // null.
            Assert.Equal(1L, commonFunctions.GetMinDBVersion(1, 0, 0).Rows[0]["MajoVer"]);
            Assert.Equal(0, commonFunctions.GetMinDBVersion(9, 0, 0).Rows.Count);

            Sql("DELETE FROM DBVersion");
            Assert.Null(new VersionBL(DataLib).GetWMCurrentDBVersion());
        }

        [Fact]
        public void MissingDatabaseFile_FailsToOpenAndIsNotCreated()
        {
            // The connection is opened and the DataLib disposed before the delete, so the file is
            // not held open. A new DataLib on the same config then fails to open, and no file is
            // created in its place.
            DataLib.GetConnection();
            DataLib.Dispose();
            File.Delete(Path.Combine(Folder, "WM.db"));
            Assert.ThrowsAny<Exception>(() => new DataLib { DataSourceKey = "VMPro", ConfigFilePath = ConfigFile }.GetConnection());

            // The Type here reads MsAccess2003 yet still maps to DatabaseType.Access, and the
            // failed open leaves no None.db behind.
            File.WriteAllText(ConfigFile, "<DataSources><DataSource Key=\"VMPro\" Type=\"MsAccess2003\" File=\"None.db\" /></DataSources>");
            DataLib missing = new DataLib { DataSourceKey = "VMPro", ConfigFilePath = ConfigFile };

            Assert.Equal(DatabaseType.Access, missing.Database);
            Assert.ThrowsAny<Exception>(() => missing.GetConnection());
            Assert.False(File.Exists(Path.Combine(Folder, "None.db")));
        }

        [Fact]
        public void SettingsAndReportColors_AreRead()
        {
            Sql("INSERT INTO ReportThemeColors VALUES ('Networth', 'Header', '#003366'), ('Other', 'Header', '#FFFFFF')");
            CommonFunctionsBL commonFunctions = new CommonFunctionsBL(DataLib);

            // Setting 1 holds "4" from the schema's own rows, and an unknown setting id gives
            // null. Only the colour row keyed Networth is returned.
            Assert.Equal("4", commonFunctions.GetApplicationSetting(1)["SettValu"]);
            Assert.Null(commonFunctions.GetApplicationSetting(99));
            DataTable colors = commonFunctions.GetReportThemeColors("Networth");
            Assert.Equal("#003366", Assert.Single(colors.Select())["ColoCode"]);
        }

        [Fact]
        public void DateDifferences_CountWholePeriods()
        {
            CommonFunctionsBL commonFunctions = new CommonFunctionsBL(DataLib);
            DateTime start = new DateTime(2020, 1, 15);

            // One day short of three years counts 2 whole years and 35 months. On the third
            // anniversary the month count reaches 36.
            Assert.Equal(2, commonFunctions.DateDiff(DateDiffType.Year, start, new DateTime(2023, 1, 14)));
            Assert.Equal(35, commonFunctions.DateDiff(DateDiffType.Month, start, new DateTime(2023, 1, 14)));
            Assert.Equal(36, commonFunctions.DateDiff(DateDiffType.Month, start, new DateTime(2023, 1, 15)));

            int count = 0;
            // Over exactly three years the codes M, Q, H and Y give 36, 12, 6 and 3, which is the
            // months divided by 1, 3, 6 and 12.
            foreach (var (frequency, expected) in new[] { ("M", 36), ("Q", 12), ("H", 6), ("Y", 3) })
            {
                commonFunctions.GetDateDiffrence(frequency, start, new DateTime(2023, 1, 15), ref count);
                Assert.Equal(expected, count);
            }
            // count still holds 3 from the Y pass going into this call, and 3 is also the value
            // expected after the unknown code X.
            commonFunctions.GetDateDiffrence("X", start, new DateTime(2023, 1, 15), ref count);
            Assert.Equal(3, count);
        }

        [Fact]
        public void Holidays_AreMatchedByIsHoliday()
        {
            Sql("INSERT INTO Holidays VALUES (@p0, 'Christmas')", new DateTime(2026, 12, 25));
            CommonFunctionsBL commonFunctions = new CommonFunctionsBL(DataLib);
            DataTable holidays = commonFunctions.GetHolidays();

            // HoliDate comes back as text in dd/MMM/yyyy form, so the expected value is formatted
            // the same way under the current culture.
            Assert.Equal(new DateTime(2026, 12, 25).ToString("dd/MMM/yyyy"), holidays.Rows[0]["HoliDate"]);
            Assert.True(commonFunctions.IsHoliday(new DateTime(2026, 12, 25), holidays, false, true));
            Assert.False(commonFunctions.IsHoliday(new DateTime(2026, 12, 24), holidays, false, true));
        }

        [Fact]
        public void TempTables_AreMadeOnTheCallersConnectionAndTransaction()
        {
            CommonFunctionsBL commonFunctions = new CommonFunctionsBL(DataLib);
            DataTable ids = new DataTable();
            ids.Columns.Add("AccoID", typeof(int));
            ids.Rows.Add(3);
            ids.Rows.Add(5);

            // CreateTempTable fills a table from the AccoID column and returns its name, and 3 + 5
            // sums to 8. A second call with the same name over a view filtered to AccoID > 4
            // leaves only 5.
            string name = commonFunctions.CreateTempTable(DataLib.GetConnection(), "TempIDs", ids, "AccoID");
            Assert.Equal(8L, DataLib.ExecuteScalar("SELECT SUM(AccoID) FROM " + name));
            commonFunctions.CreateTempTable(DataLib.GetConnection(), "TempIDs", new DataView(ids, "AccoID > 4", "", DataViewRowState.CurrentRows), "AccoID");
            Assert.Equal(5L, DataLib.ExecuteScalar("SELECT SUM(AccoID) FROM TempIDs"));

            // The overload that takes a transaction builds the table from a column list inside
            // that transaction. The insert and the read use the same transaction, which is then
            // disposed without a commit.
            using (IDbTransaction transaction = DataLib.GetConnection().BeginTransaction())
            {
                commonFunctions.CreateTempTable(transaction, "TempAmounts", "AccoID INTEGER, Amou REAL");
                DataLib.ExecuteNonQuery("INSERT INTO TempAmounts VALUES (1, 2.5)", null, transaction);
                Assert.Equal(2.5, DataLib.ExecuteScalar("SELECT Amou FROM TempAmounts", null, transaction));
            }
        }

        [Fact]
        public void AddonLicense_WithoutItsRow_IsNotValid()
        {
            CommonFunctionsBL commonFunctions = new CommonFunctionsBL(DataLib);

            // There is no licence row for WebVersion, so its info is null and the add-on is not
            // valid.
            Assert.Null(commonFunctions.GetAddonLicenseInfo(AddonLicenseType.WebVersion));
            Assert.False(commonFunctions.IsAddonLicenseValid(AddonLicenseType.WebVersion));
            Assert.Equal("", commonFunctions.GetSubDomainName());
        }
    }
}
