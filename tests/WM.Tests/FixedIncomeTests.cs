/*
 * Tests FISingleInvestmentBL and SchemeBL. It covers the rates in force on a date, pre-maturity
 * bands, maturity values traced from fixed numbers, a saved transaction that archives the row it
 * replaces, and how scheme data and master rows are stored.
 */
using System;
using System.Data;
using Bralerio.AppServices.BusinessLogic.VMGold.WM;
using Bralerio.Shared.VMGold.WM;
using Xunit;

namespace WM.Tests
{
    public class FixedIncomeTests : DatabaseTest
    {
        /// <summary>
        /// Each use builds a new BL, and every instance works through the test's DataLib.
        /// </summary>
        private FISingleInvestmentBL FixedIncome => new FISingleInvestmentBL(DataLib);

        [Fact]
        public void Rates_AreTheOnesInForceOnTheDate()
        {
            Sql("INSERT INTO SchemeRates VALUES (1, @p0, 7.0, 'Q'), (1, @p1, 7.5, 'Q')", new DateTime(2025, 1, 1), new DateTime(2026, 1, 1));
            Sql("INSERT INTO PreMatuRates VALUES (1, 0, 11, 4.0), (1, 12, 999, 5.5)");

            // The rate in force comes from the newest row starting on or before the date. That
            // gives 7.0 up to the day before the second row, 7.5 from that day on, and null before
            // the first row.
            Assert.Equal(7.0, FixedIncome.GetFISingleInvestmentRate(1, new DateTime(2025, 12, 31))["Rate"]);
            Assert.Equal(7.5, FixedIncome.GetFISingleInvestmentRate(1, new DateTime(2026, 1, 1))["Rate"]);
            Assert.Null(FixedIncome.GetFISingleInvestmentRate(1, new DateTime(2024, 12, 31)));
            // A holding one day short of a year counts 11 months and falls in the 0 to 11 band at
            // 4.0. A full year counts 12 months and gets 5.5.
            Assert.Equal(4.0, FixedIncome.GetFISinglePreMatuWithAmt(1, new DateTime(2025, 1, 10), new DateTime(2026, 1, 9))["Rate"]);
            Assert.Equal(5.5, FixedIncome.GetFISinglePreMatuWithAmt(1, new DateTime(2025, 1, 10), new DateTime(2026, 1, 10))["Rate"]);
        }

        [Fact]
        public void MaturityValues_FollowTheWorkedExamples()
        {
            DateTime start = new DateTime(2026, 1, 1);

            // Three monthly deposits of 1000 at 12 percent compounded quarterly end at 3090. The
            // current value three months after the start gives the same figure.
            Assert.Equal(3090, FixedIncome.GetRDMaturityValue(1000, "M", 12, 3, "M", "Q"), 6);
            Assert.Equal(3090, FixedIncome.GetCurrentRDMaturityValue(start, start.AddMonths(3), 1000, "M", 12, "M", "Q"), 6);
            // 10000 at 8 percent for one year compounded quarterly is 10000 times 1.02 to the
            // fourth power, or 10824.32. Four quarterly deposits of 500 over a year put in 2000.
            Assert.Equal(10824.32, FixedIncome.GetMaturityValue(10000, 8, 1, "Y", "Q"), 2);
            Assert.Equal(2000, FixedIncome.GetRDInvestmentValue(start, start.AddYears(1), 500, "Q"));
        }

        [Fact]
        public void UnknownCompoundingMode_GivesNoInterest()
        {
            // The unknown compounding code X adds no interest, so one deposit stays at 10000 and
            // three deposits of 1000 stay at 3000.
            Assert.Equal(10000, FixedIncome.GetMaturityValue(10000, 8, 1, "Y", "X"));
            Assert.Equal(3000, FixedIncome.GetRDMaturityValue(1000, "M", 12, 3, "M", "X"));
        }

        [Fact]
        public void Transaction_IsSavedAsTheNewCurrentRowAndTheOldOneArchived()
        {
            Sql("INSERT INTO ECSTransactions (ECSTranID, ECSID, PropDate) VALUES (4, 1, @p0)", DateTime.Today);
            Sql("INSERT INTO FITransactions (InveID, ScheCode, Amou, MatuChqNo, MatuChqDate, ECSTranID) VALUES (9, 1, 5000, '123', @p0, 4)",
                new DateTime(2026, 3, 1));

            DataRow fixedIncomeRow = FixedIncome.GetFixedIncomeTransactionRow(1);
            Assert.Equal("123", fixedIncomeRow["MatuChqNo"]);
            Assert.Equal(new DateTime(2026, 3, 1), fixedIncomeRow["MatuChqDate"]);
            fixedIncomeRow["MatuInst"] = "Renew";
            using (IDbTransaction transaction = DataLib.GetConnection().BeginTransaction())
            {
                Assert.True(FixedIncome.SaveFixedIncomeTransaction(fixedIncomeRow, 9, transaction, SITranType.Renewal, 2, true));
                transaction.Commit();
            }

            // The old row 1 is now archived. A new current row 2 holds the edit, the SITranType
            // and the ModiBy passed in, and the caller's DataRow now carries the new InveTranID.
            // The linked ECS transaction 4 gets Stat P, and investment 9 counts both rows.
            Assert.Equal(1L, FixedIncome.GetFixedIncomeTransactionRow(1)["IsArch"]);
            DataRow current = FixedIncome.GetFixedIncomeTransactionRow(fixedIncomeRow["InveTranID"]);
            Assert.Equal(2L, current["InveTranID"]);
            Assert.Equal(0L, current["IsArch"]);
            Assert.Equal("Renew", current["MatuInst"]);
            Assert.Equal((long)SITranType.Renewal, current["SITranType"]);
            Assert.Equal(2L, current["ModiBy"]);
            Assert.Equal("P", DataLib.ExecuteScalar("SELECT Stat FROM ECSTransactions WHERE ECSTranID = 4"));
            Assert.Equal(2, new WMCommonFunctionsBL(DataLib).GetTransactionCountIn(Category.FixedIncome, 9));
        }

        [Fact]
        public void Schemes_AreStoredAgainstTheirOtherInfo()
        {
            SchemeBL schemes = new SchemeBL(DataLib);
            // The second call sets the Standard edition and the third passes none. The stored row
            // keeps Standard, while ScheInfo takes the newest text.
            schemes.SaveSchemeData("rates v1", "NSC");
            schemes.SaveSchemeData("rates v2", "NSC", WMEditionType.Standard);
            schemes.SaveSchemeData("rates v3", "NSC");

            DataRow scheme = schemes.GetSchemeData("NSC");
            Assert.Equal("rates v3", scheme["ScheInfo"]);
            Assert.Equal((long)WMEditionType.Standard, scheme["EditType"]);
            Assert.Equal("NSC", schemes.GetSchemeData(Convert.ToInt32(scheme["ScheCode"]))["OtheInfo"]);
            Assert.Null(schemes.GetSchemeData("KVP"));

            // GetMasterRow(null) gives a blank row that saves as ScheCode 2, and that row can be
            // read by either a long or an int code. Saving with a code that no row has returns
            // false.
            DataRow master = schemes.GetMasterRow(null);
            master["ScheName"] = "Post Office MIS";
            Assert.True(schemes.SaveMaster(master));
            DataRow saved = schemes.GetMasterRow(2L);
            Assert.Equal("Post Office MIS", saved["ScheName"]);
            saved["ScheName"] = "POMIS";
            Assert.True(schemes.SaveMaster(saved));
            Assert.Equal("POMIS", schemes.GetMasterRow(2)["ScheName"]);
            saved["ScheCode"] = 99;
            Assert.False(schemes.SaveMaster(saved));
        }
    }
}
