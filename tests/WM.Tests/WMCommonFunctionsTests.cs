/*
 * Runs WMCommonFunctionsBL and AccountsCommonLibBL against the database that DatabaseTest
 * supplies. Each test seeds rows with Sql, binding values to @p0, @p1 and so on in order, then
 * calls business methods and checks the results, sometimes by reading tables straight through
 * DataLib. The tests cover groups and their head member, whether transactions reference a bank
 * account, credit card or demat account, ECS plans and their debits, alert generation and status,
 * and premium schedules. They rely on rows the fixture already holds, such as group 1 and the
 * alert settings.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Bralerio.AppServices.BusinessLogic.VMGold.WM;
using Bralerio.Shared.VMGold.WM;
using Xunit;

namespace WM.Tests
{
    public class WMCommonFunctionsTests : DatabaseTest
    {
        /// <summary>
        /// A new business object is built on each access, so calls share state only through the
        /// database.
        /// </summary>
        private WMCommonFunctionsBL WMCommon => new WMCommonFunctionsBL(DataLib);

        [Fact]
        public void Groups_ListTheirAccountsAndHeadMember()
        {
            Sql("INSERT INTO Groups VALUES (2, 'Other', NULL)");
            // B in group 1 has no CustIdenNumb and C is in group 2. Group 1 therefore has two
            // accounts but only A with a number, while the all-groups query finds A and C.
            Sql("INSERT INTO Accounts (AccoName, GrouID, CustIdenNumb) VALUES ('A', 1, 'P1'), ('B', 1, NULL), ('C', 2, 'P3')");

            Assert.Equal("Family", WMCommon.GetGroupOne()["GrouName"]);
            Assert.Equal(2, WMCommon.GetGroupAccounts(1).Rows.Count);
            Assert.Equal(2, WMCommon.GetGroupAccountsCount(1));
            Assert.Equal("A", Assert.Single(WMCommon.GetAccountsHavingCustIdenNumbForGroup(1).Select())["AccoName"]);
            Assert.Equal(2, new AccountsCommonLibBL(DataLib).GetAllAccountsHavingCustIdenNumb().Rows.Count);

            // Sets account 2 as head member of group 1. The value reads back as a long, and
            // passing DBNull clears it again.
            new AccountsCommonLibBL(DataLib).UpdateHeadMembID(2, 1);
            Assert.Equal(2L, WMCommon.GetGroupOne()["HeadMembID"]);
            new AccountsCommonLibBL(DataLib).UpdateHeadMembID(DBNull.Value, 1);
            Assert.Equal(DBNull.Value, WMCommon.GetGroupOne()["HeadMembID"]);
        }

        [Fact]
        public void UsageChecks_SeeTheTransactionsThatUseIt()
        {
            Assert.False(WMCommon.CheckIfTranExistsUnderBank(7));
            // Each row references its id through a different table: bank 7 through MFTransactions,
            // card 8 through PremiumDeposits and demat 9 through StockTransactions.
            Sql("INSERT INTO MFTransactions (FoliID, TranTypeID, TranDate, BankAccoID) VALUES (4, 1, @p0, 7)", DateTime.Today);
            Sql("INSERT INTO PremiumDeposits (PoliKey, DepoDate, CredCardID) VALUES (1, @p0, 8)", DateTime.Today);
            Sql("INSERT INTO StockTransactions (AccoID, ScriID, DemaAccoID) VALUES (1, 1, 9)");

            Assert.True(WMCommon.CheckIfTranExistsUnderBank(7));
            Assert.True(WMCommon.CheckIfTranExistsUnderCreditCard(8));
            // The card check looks only at the card column, so id 7, used as a bank id, does not
            // count.
            Assert.False(WMCommon.CheckIfTranExistsUnderCreditCard(7));
            Assert.True(WMCommon.CheckIfTranExistsUnderDematAccount(9));
            // Counting goes by category: folio 4 finds the mutual fund row, key 1 finds the
            // premium deposit on PoliKey 1, and fixed income has no rows for 4.
            Assert.Equal(1, WMCommon.GetTransactionCountIn(Category.MutualFund, 4));
            Assert.Equal(1, WMCommon.GetTransactionCountIn(Category.LifeInsurance, 1));
            Assert.Equal(0, WMCommon.GetTransactionCountIn(Category.FixedIncome, 4));
        }

        [Fact]
        public void BrokersAndAgent_AreRead()
        {
            // With no AgentInfo row the method returns null, not an empty row.
            Assert.Null(WMCommon.GetAgentInfo());
            Sql("INSERT INTO Brokers (BrokName) VALUES ('Zed'), ('Abe')");
            Sql("INSERT INTO AgentInfo (AgenName) VALUES ('Agent')");

            // Zed was inserted first, yet Abe comes back at row 0, so the brokers come back
            // ordered by name.
            Assert.Equal("Abe", WMCommon.GetBrokersTable().Rows[0]["BrokName"]);
            Assert.Equal("Agent", WMCommon.GetAgentInfo()["AgenName"]);
        }

        [Fact]
        public void ApplicationPath_IsCheckedByTypeAndFolder()
        {
            DataTable applications = new DataTable();
            applications.Columns.Add("ApplPath");
            applications.Columns.Add("ApplType", typeof(byte));
            // Writes a data-source file beside the test binaries whose VMProSS entry points at
            // WM.db in the fixture folder.
            string smallSavingsConfig = Path.Combine(AppContext.BaseDirectory, "WM.Tests.DataSources.xml");
            File.WriteAllText(smallSavingsConfig, "<DataSources><DataSource Key=\"VMProSS\" Type=\"Access\" File=\""
                + Path.Combine(Folder, "WM.db") + "\" /></DataSources>");

            // A type 3 row ignores its ApplPath and is judged by the file named in that config.
            // Type 1 rows need ApplPath to be an existing folder, and a null path fails.
            Assert.True(WMCommon.IsValidApplicationMappedPath(applications.Rows.Add("unused", 3)));
            Assert.True(WMCommon.IsValidApplicationMappedPath(applications.Rows.Add(Folder, 1)));
            Assert.False(WMCommon.IsValidApplicationMappedPath(applications.Rows.Add(Path.Combine(Folder, "none"), 1)));
            Assert.False(WMCommon.IsValidApplicationMappedPath(applications.Rows.Add(DBNull.Value, 1)));

            File.WriteAllText(smallSavingsConfig, "<DataSources><DataSource Key=\"VMProSS\" Type=\"Access\" File=\""
                + Path.Combine(Folder, "none.db") + "\" /></DataSources>");
            // The same type 3 row fails once the config names a missing database file.
            Assert.False(WMCommon.IsValidApplicationMappedPath(applications.Rows.Add("unused", 3)));
        }

        [Fact]
        public void PensionPlan_IsAProductOfAPensionGroup()
        {
            // Product 5 has two categories, one of them PensionWithdraw. Product 6 has only
            // category 9, so only 5 counts as a pension plan.
            Sql("INSERT INTO ProductCategories VALUES (5, 9), (5, @p0), (6, 9)", (byte)ProductCategory.PensionWithdraw);

            Assert.Equal(2, WMCommon.GetProductCategory(5).Rows.Count);
            Assert.True(WMCommon.IsPensionPlan(5));
            Assert.False(WMCommon.IsPensionPlan(6));
        }

        [Fact]
        public void ECSPlan_IsSavedWithItsDebits()
        {
            DateTime start = new DateTime(2026, 1, 5);
            Sql("INSERT INTO Accounts (AccoName) VALUES ('A')");
            Sql("INSERT INTO Policies (AccoID, PoliNumb) VALUES (1, 'LIC-1')");
            // A null id inserts a new plan and returns its id. The plan is for life insurance, and
            // GetPlanDetails joins it to policy 1, whose number LIC-1 comes back.
            int ecsID = WMCommon.SaveECSPlan(null, "Premium", 3, 'D', 500, 'M', start, start.AddYears(1), DBNull.Value,
                start, 5, (int)Category.LifeInsurance, 1, true, 1);
            Sql("INSERT INTO ECSTransactions (ECSID, PropDate) VALUES (@p0, @p1), (@p0, @p2)", ecsID, start, start.AddMonths(1));

            DataRow plan = WMCommon.GetPlanDetails(ecsID, (int)Category.LifeInsurance);
            Assert.Equal("LIC-1", plan["PoliNumb"]);
            Assert.Equal(start, plan["StarDate"]);
            // One day after the start falls between the two debits, so exactly one of them is
            // counted.
            Assert.Equal(1, WMCommon.GetECSTransactionsCount(ecsID, start.AddDays(1)));

            // One overload sets the status by ECSTranID and the other by plan and proposed date.
            // Read in id order, the two debits give P then B.
            WMCommon.UpdateECSTransactionStatus(1, 'P');
            WMCommon.UpdateECSTransactionStatus(ecsID, start.AddMonths(1), 'B');
            Assert.Equal("P,B", string.Join(",", DataLib.ExecuteTable("SELECT Stat FROM ECSTransactions ORDER BY ECSTranID")
                .Select().Select(row => row["Stat"])));

            // Deleting removes the master row and every one of its debits. A second delete finds
            // nothing and returns false.
            Assert.True(WMCommon.DeleteECS(ecsID));
            Assert.Null(WMCommon.GetECSMasterRow(ecsID));
            Assert.Equal(0L, DataLib.ExecuteScalar("SELECT COUNT(*) FROM ECSTransactions"));
            Assert.False(WMCommon.DeleteECS(ecsID));
        }

        [Fact]
        public void ECSPlan_IsInsertedWithoutAnIDAndUpdatedWithOne()
        {
            DateTime start = new DateTime(2026, 1, 5);
            // DBNull as the id inserts, the same as null.
            int first = WMCommon.SaveECSPlan(DBNull.Value, "SIP", 3, 'D', 500, 'M', start, start.AddYears(1), null, start, 5,
                (int)Category.MutualFund, null, false, 1);
            // Passing an existing id updates that row and returns the same id, storing the new
            // amount, 700, and cease date.
            Assert.Equal(first, WMCommon.SaveECSPlan(first, "SIP 2", 3, 'D', 700, 'M', start, start.AddYears(1), start.AddMonths(6),
                start, 5, (int)Category.MutualFund, null, false, 1));
            Assert.Equal(700.0, WMCommon.GetECSMasterRow(first)["Amou"]);
            Assert.Equal(start.AddMonths(6), WMCommon.GetECSMasterRow(first)["CeasDate"]);

            // A null id yields an unsaved row with a null ECSID. Filling it and passing it to the
            // row overload inserts a second plan.
            DataRow blank = WMCommon.GetECSMasterRow(null);
            Assert.Equal(DBNull.Value, blank["ECSID"]);
            blank["ECSDesc"] = "RD";
            blank["BankAccoID"] = 4;
            int second = WMCommon.SaveECSPlan(blank);
            Assert.NotEqual(first, second);
            Assert.Equal("RD", WMCommon.GetECSMasterRow(second)["ECSDesc"]);
            Assert.Equal(2L, DataLib.ExecuteScalar("SELECT COUNT(*) FROM ECSMaster"));
        }

        [Fact]
        public void Alerts_AreMadeOnceForItemsDueWithinTheirDays()
        {
            DateTime today = DateTime.Today;
            Sql("INSERT INTO ECSMaster (ECSID, ECSDesc, BankAccoID) VALUES (1, 'SIP', 3)");
            Sql("INSERT INTO ECSTransactions (ECSID, PropDate) VALUES (1, @p0), (1, @p1)", today.AddDays(2), today.AddDays(10));
            Sql("INSERT INTO Accounts (AccoName) VALUES ('A')");
            Sql("INSERT INTO Policies (AccoID, PoliNumb, FUPDate) VALUES (1, 'LIC-1', @p0)", today.AddDays(5));

            // ECS debits are looked for three days ahead, so the debit at +2 days qualifies and
            // the one at +10 does not. A setting of 1 means this alert type is on.
            Assert.Equal(3, WMCommon.AlertPreviousDaysGet(WMAlertTypes.ECSDebit));
            Assert.Equal(1, WMCommon.AlertSettingGet(WMAlertTypes.ECSDebit, null));
            Assert.True(WMCommon.GenerateAlerts(WMAlertTypes.ECSDebit));
            // The alert already exists, so a second run creates nothing and returns false.
            Assert.False(WMCommon.GenerateAlerts(WMAlertTypes.ECSDebit));
            Assert.True(WMCommon.GenerateAlerts(WMAlertTypes.PremiumDue));
            // There are no fixed-income maturities, so nothing is made.
            Assert.False(WMCommon.GenerateAlerts(WMAlertTypes.FIMaturity));

            DataTable alerts = WMCommon.AlertTableSchemaGet(today.ToString(), today.AddDays(30).ToString());
            // The range from today to 30 days out holds the ECS alert and the premium alert for
            // the FUP date five days out. The ECS text is its plan description with a prefix.
            Assert.Equal(2, alerts.Rows.Count);
            Assert.Equal("ECS debit: SIP", alerts.Rows[0]["AlerDesc"]);

            WMCommon.UpdateAlertStatus(WMAlertTypes.ECSDebit, 1, today.AddDays(2), WMAlertStatus.Dismissed, null);
            Assert.Equal(1L, DataLib.ExecuteScalar("SELECT AlerStat FROM Alerts WHERE AlerTypeID = 1"));
            // COUNT(AlerStat) counts only non-null values, so 0 means every status was cleared.
            WMCommon.AlertsUpdateToNull();
            Assert.Equal(0L, DataLib.ExecuteScalar("SELECT COUNT(AlerStat) FROM Alerts"));
        }

        [Fact]
        public void Alerts_OfATypeThatIsOff_AreNotMade()
        {
            // Type 3 is fixed-income maturity. With it off, the maturity due tomorrow makes no
            // alert.
            Sql("UPDATE AlertSettings SET IsOn = 0 WHERE AlerTypeID = 3");
            Sql("INSERT INTO FITransactions (InveID, MatuDate) VALUES (1, @p0)", DateTime.Today.AddDays(1));

            Assert.Equal(0, WMCommon.AlertSettingGet(WMAlertTypes.FIMaturity, null));
            Assert.False(WMCommon.GenerateAlerts(WMAlertTypes.FIMaturity));
        }

        [Fact]
        public void PremiumSchedule_HasADueDateForEachPremium()
        {
            // The quarterly period from 2020-01-10 to 2020-12-31 gives dues on Jan 10, Apr 10, Jul
            // 10 and Oct 10, and the single 'S' period gives one more. That makes five rows, with
            // row 3 on Oct 10 and row 4 in mode S.
            Sql("INSERT INTO PremiumPeriods VALUES (1, @p0, @p1, 'Q', 250, 1000), (1, @p2, @p2, 'S', 5000, 5000)",
                new DateTime(2020, 1, 10), new DateTime(2020, 12, 31), new DateTime(2021, 3, 1));

            DataTable schedule = WMCommon.PremiumScheduleTableGet(1, null);

            Assert.Equal(5, schedule.Rows.Count);
            Assert.Equal(new DateTime(2020, 10, 10), schedule.Rows[3]["DueDate"]);
            Assert.Equal('S', schedule.Rows[4]["PaymMode"]);
        }
    }
}
