/*
 * Tests PolicyCommonLibBL and StocksCommonLibBL. It covers premium date rules by payment mode and
 * the cash-flow table built from CashFlowRules rows. It also covers reading and storing policy
 * records, and copying fund NAVs and stock prices from a separate price file made from
 * PriceFile.sql.
 */
using System;
using System.Data;
using System.IO;
using Bralerio.AppServices.BusinessLogic.VMGold.WM;
using Bralerio.Shared;
using Bralerio.Shared.VMGold.WM;
using Xunit;

namespace WM.Tests
{
    public class PolicyAndStocksTests : DatabaseTest
    {
        private static readonly DateTime CommDate = new DateTime(2020, 3, 15);

        private PolicyCommonLibBL Policy => new PolicyCommonLibBL(DataLib);

        private StocksCommonLibBL Stocks => new StocksCommonLibBL(DataLib);

        private string PriceFile => Path.Combine(Folder, "Prices.db");

        /// <summary>
        /// Describes a policy commencing on CommDate with a 10-year term and 5 years of premiums.
        /// The sum assured is 100000, with a quarterly premium of 2500.
        /// </summary>
        private static DBParameters PolicyParameters(int prodID)
        {
            return new DBParameters().Add("CommDate", CommDate).Add("DOB", new DateTime(1990, 1, 1)).Add("ProdID", prodID)
                .Add("Term", 10).Add("PPT", 5).Add("SumAssured", 100000).Add("Premium", 2500).Add("Mode", "Q");
        }

        /// <summary>
        /// Writes one income rule that runs from one base date plus some years up to another base
        /// date plus some years. It steps by intervals years and takes percent of the chosen
        /// amount, compounded when isComp is set.
        /// </summary>
        private void AddCashFlowRule(int prodID, int fromYearOf, int fromYears, int uptoYearOf, int uptoYears, int intervals,
            PolicyCashFlowRuleAmountExpected amountOf, int percent, bool isComp)
        {
            Sql("INSERT INTO CashFlowRules (ProdID, AmouReceFromYearOf, AmouReceFromYear, AmouReceUptoYearOf, AmouReceUptoYear, Intervals,"
                + " AmtExpePerof, AmtExpePer, IsComp, CashFlowType, CashFlowDesc) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, 'I', 'Benefit')",
                prodID, fromYearOf, fromYears, uptoYearOf, uptoYears, intervals, (int)amountOf, percent, isComp);
        }

        [Fact]
        public void PremiumDateRules_FollowThePaymentMode()
        {
            // Quarterly divides by 3 and monthly multiplies by 12, while S has a divide factor of
            // 0. Ten yearly premiums make the last one fall 9 years after the start, and S pays
            // only on the start date.
            Assert.Equal(3, Policy.GetModeDiviFact("Q"));
            Assert.Equal(12, Policy.GetModeMultFact("M"));
            Assert.Equal(0, Policy.GetModeDiviFact("S"));
            Assert.Equal(new DateTime(2030, 3, 15), Policy.GetPremEndDate(CommDate, 10));
            Assert.Equal(new DateTime(2029, 1, 1), Policy.GetLastPremPayDate(new DateTime(2020, 1, 1), "Y", 10));
            Assert.Equal(CommDate, Policy.GetLastPremPayDate(CommDate, "S", 10));
            // Advancing a quarterly due date by 2 moves it 6 months. The half-yearly month string
            // from January marks January and July among twelve places.
            Assert.Equal(CommDate.AddMonths(6), Policy.FUPDateAdvance(CommDate, CommDate, CommDate, "Q", 2));
            Assert.Equal("*     *     ", Policy.GetPremMonthString(new DateTime(2020, 1, 10), "H"));
        }

        [Fact]
        public void CashFlow_HasAnInflowAtEachIntervalOfARule()
        {
            // A rule stepping every 5 years from commencement to the end of term gives inflows in
            // years 0, 5 and 10, each 10 percent of 100000, or 10000. A product with no rules
            // gives null.
            AddCashFlowRule(1, (int)ExpBenifitIncomeYearOf.CommDate, 0, (int)ExpBenifitIncomeYearOf.PolicyTerm, 0, 5,
                PolicyCashFlowRuleAmountExpected.SumAssured, 10, false);

            DataTable cashFlow = Policy.GetCashFlowTable(PolicyParameters(1));

            Assert.Equal(3, cashFlow.Rows.Count);
            Assert.Equal(CommDate.AddYears(10), cashFlow.Rows[2]["CashFlowDate"]);
            Assert.Equal(10000.0, cashFlow.Rows[2]["CashFlowAmou"]);
            Assert.Equal("Benefit", cashFlow.Rows[0]["CashFlowDesc"]);
            Assert.Null(Policy.GetCashFlowTable(PolicyParameters(2)));
        }

        [Fact]
        public void CashFlow_SumAssuredIncrease_IsSimpleOrCompounded()
        {
            // The simple increase is 5 percent a year for 4 years on 100000, or 20000. The
            // compounded one is 100000 times (1.05 squared minus 1), or 10250 after 2 years.
            AddCashFlowRule(1, (int)ExpBenifitIncomeYearOf.CommDate, 4, (int)ExpBenifitIncomeYearOf.CommDate, 4, 1,
                PolicyCashFlowRuleAmountExpected.SumAssuredIncrease, 5, false);
            AddCashFlowRule(2, (int)ExpBenifitIncomeYearOf.CommDate, 2, (int)ExpBenifitIncomeYearOf.CommDate, 2, 1,
                PolicyCashFlowRuleAmountExpected.SumAssuredIncrease, 5, true);

            Assert.Equal(20000.0, Assert.Single(Policy.GetCashFlowTable(PolicyParameters(1)).Select())["CashFlowAmou"]);
            Assert.Equal(10250.0, Assert.Single(Policy.GetCashFlowTable(PolicyParameters(2)).Select())["CashFlowAmou"]);
        }

        [Fact]
        public void CashFlow_PremiumRule_CountsPremiumsPaidByTheInflow()
        {
            AddCashFlowRule(1, (int)ExpBenifitIncomeYearOf.CommDate, 2, (int)ExpBenifitIncomeYearOf.CommDate, 2, 1,
                PolicyCashFlowRuleAmountExpected.Premium, 100, false);
            DBParameters parameters = PolicyParameters(1);

            // 100 percent of the premiums paid by year 2 is 2500 times 4 a year times 2, or 20000.
            // In mode S a single 2500 is paid.
            Assert.Equal(20000.0, Assert.Single(Policy.GetCashFlowTable(parameters).Select())["CashFlowAmou"]);
            parameters.Item("Mode").Value = "S";
            // The S case runs on a task that must finish within ten seconds, so a calculation that
            // never ends fails the test instead of stalling the run.
            Assert.True(System.Threading.Tasks.Task.Run(() =>
                Assert.Equal(2500.0, Assert.Single(Policy.GetCashFlowTable(parameters).Select())["CashFlowAmou"])).Wait(10000));
        }

        [Fact]
        public void PolicyRecords_AreReadAndStored()
        {
            Sql("INSERT INTO Policies (PoliKey, AccoID, PoliNumb) VALUES (1, 1, 'LIC-1'), (2, 1, 'LIC-2')");
            Sql("INSERT INTO PremiumPeriods VALUES (1, @p0, @p0, 'S', 5000, 5000)", CommDate);
            Sql("INSERT INTO PolicyFunds VALUES (1, 7, 100), (1, 8, 10)");
            Sql("INSERT INTO LIFundNAVs VALUES (7, @p0, 12), (7, @p1, 12.5)", CommDate, CommDate.AddDays(1));

            // Policy 1 has a PremiumPeriods row and answers true. Policy 2 answers false until a
            // PremiumDeposits row is added.
            Assert.True(Policy.IsPremDepoOrRecordUpdated(1));
            Assert.False(Policy.IsPremDepoOrRecordUpdated(2));
            Sql("INSERT INTO PremiumDeposits (PoliKey, DepoDate) VALUES (2, @p0)", CommDate);
            Assert.True(Policy.IsPremDepoOrRecordUpdated(2));

            Policy.SaveNextPremiumDate(CommDate.AddYears(1), DBNull.Value, 1);
            Assert.Equal(CommDate.AddYears(1), Policy.GetAllPolicies().Rows[0]["FUPDate"]);
            Assert.Equal(2, Policy.GetAllPolicies().Rows.Count);

            DataTable fundValues = Policy.GetPolicyFundValues(1);
            // Fund 7 holds 100 units at its newest NAV of 12.5, which is worth 1250. Fund 8 has no
            // NAV, so its value is DBNull.
            Assert.Equal(1250.0, fundValues.Rows[0]["FundValu"]);
            Assert.Equal(DBNull.Value, fundValues.Rows[1]["FundValu"]);

            // The master DataSet holds tables named Policies, PremiumPeriods and PolicyFunds. It
            // can be fetched by a key or by DBParameters carrying PoliKey.
            DataSet master = Policy.LifePolicyMasterDataGet(1);
            Assert.Equal("LIC-1", master.Tables["Policies"].Rows[0]["PoliNumb"]);
            Assert.Single(master.Tables["PremiumPeriods"].Select());
            Assert.Equal(2, master.Tables["PolicyFunds"].Rows.Count);
            master = Policy.LifePolicyMasterDataGet(new DBParameters().Add("PoliKey", 2));
            Assert.Equal("LIC-2", master.Tables["Policies"].Rows[0]["PoliNumb"]);
        }

        [Fact]
        public void FundNAVImport_CopiesTheFundsNAVsOnce()
        {
            CreateDatabase(PriceFile, "PriceFile.sql", "INSERT INTO FundNAVs VALUES (7, '2026-01-05 00:00:00', 12),"
                + " (7, '2026-01-06 00:00:00', 12.5), (8, '2026-01-05 00:00:00', 30);");

            using (IDbTransaction transaction = DataLib.GetConnection().BeginTransaction())
            {
                // Copying fund 7 twice still leaves its two rows only once each, as the count
                // after the commit shows. Fund 9 has no rows and returns false.
                Assert.True(Policy.TransferLIFundNAVToWMagicDB(PriceFile, 7, transaction));
                Assert.True(Policy.TransferLIFundNAVToWMagicDB(PriceFile, 7, transaction));
                Assert.False(Policy.TransferLIFundNAVToWMagicDB(PriceFile, 9, transaction));
                transaction.Commit();
            }

            Assert.Equal(2L, DataLib.ExecuteScalar("SELECT COUNT(*) FROM LIFundNAVs WHERE FundID = 7"));
            Assert.Equal(12.5, DataLib.ExecuteScalar("SELECT NAV FROM LIFundNAVs WHERE date(NAVDate) = '2026-01-06'"));
            // A missing price file returns false, even with a null transaction, and the attempt
            // does not create the file.
            Assert.False(Policy.TransferLIFundNAVToWMagicDB(Path.Combine(Folder, "None.db"), 7, null));
            Assert.False(File.Exists(Path.Combine(Folder, "None.db")));
        }

        [Fact]
        public void StockPriceImport_CopiesTheScripsAndExchangesAsked()
        {
            CreateDatabase(PriceFile, "PriceFile.sql", "INSERT INTO ScripPrices VALUES (1, 1, '2026-01-05 00:00:00', 10, 12, 9, 11),"
                + " (1, 2, '2026-01-05 00:00:00', 10, 12, 9, 11.2), (2, 1, '2026-01-05 00:00:00', 50, 52, 49, 51);");

            // Asking for scrip 1 on exchange 2 copies that one row, with a close of 11.2. Copying
            // with no filters, twice, brings in the other two rows once each, for 3 in all.
            Assert.True(Stocks.TransferStockPricesToWMagicDB(PriceFile, 1, 2));
            Assert.Equal(11.2, DataLib.ExecuteScalar("SELECT ClosPric FROM StockPrices"));
            Assert.True(Stocks.TransferStockPricesToWMagicDB(PriceFile));
            Assert.True(Stocks.TransferStockPricesToWMagicDB(PriceFile));
            Assert.Equal(3L, DataLib.ExecuteScalar("SELECT COUNT(*) FROM StockPrices"));
            Assert.False(Stocks.TransferStockPricesToWMagicDB(Path.Combine(Folder, "None.db")));
            Assert.False(File.Exists(Path.Combine(Folder, "None.db")));
        }

        [Fact]
        public void StockPrices_AreReadByScripAndDate()
        {
            Sql("INSERT INTO StockPrices (ScriID, ExchID, PricDate, ClosPric) VALUES (1, 1, @p0, 11), (1, 1, @p1, 12), (1, 2, @p1, 12.1)",
                new DateTime(2026, 1, 5), new DateTime(2026, 1, 7));
            Sql("INSERT INTO StockTransactions (AccoID, ScriID) VALUES (1, 1), (1, 2), (2, 1)");

            // GetBhavOfScrip lists the scrip's rows on every exchange within the date range.
            // GetScripPrice gives the newest close on or before the date for that exchange, and 0
            // before the first.
            Assert.Equal(3, Stocks.GetBhavOfScrip(1, new DateTime(2026, 1, 1), new DateTime(2026, 1, 31)).Rows.Count);
            Assert.Single(Stocks.GetBhavOfScrip(1, new DateTime(2026, 1, 1), new DateTime(2026, 1, 6)).Select());
            Assert.Equal(11.0, Stocks.GetScripPrice(1, 1, new DateTime(2026, 1, 6)));
            Assert.Equal(12.1, Stocks.GetScripPrice(1, 2, new DateTime(2026, 2, 1)));
            Assert.Equal(0.0, Stocks.GetScripPrice(1, 1, new DateTime(2026, 1, 4)));

            // Deleting account 1's scrip 1 transactions removes one of the three rows. A second
            // delete finds nothing and returns false.
            Assert.True(Stocks.DeleteStocksAccountScripTransactions(1, 1));
            Assert.False(Stocks.DeleteStocksAccountScripTransactions(1, 1));
            Assert.Equal(2L, DataLib.ExecuteScalar("SELECT COUNT(*) FROM StockTransactions"));
        }
    }
}
