/*
 * Tests MFCommonLibBL on a fixture of two accounts, two funds with NAVs on two Mondays, and three
 * folios. Saving a transaction fills in its NAV, units and TranID and keeps each folio's running
 * CBUnits. The tests trace these values through purchases, a redemption and rows on the same day.
 */
using System;
using System.Data;
using System.Linq;
using Bralerio.AppServices.BusinessLogic.VMGold.WM;
using Bralerio.Shared;
using Xunit;

namespace WM.Tests
{
    public class MFCommonLibTests : DatabaseTest
    {
        private static readonly DateTime Saturday = new DateTime(2026, 1, 3);
        private static readonly DateTime Monday = new DateTime(2026, 1, 5);
        private static readonly DateTime NextMonday = new DateTime(2026, 1, 12);

        private readonly MFCommonLibBL mf;

        /// <summary>
        /// GetConsiderNAVOf returns 1 and 2, so fund 1 reads the first NAV column and fund 2 the
        /// second. Folio 1 is account 1 with fund 1, folio 2 is account 1 with fund 2, and folio 3
        /// is account 2 with fund 1.
        /// </summary>
        public MFCommonLibTests()
        {
            mf = new MFCommonLibBL(DataLib);
            Sql("INSERT INTO Accounts (AccoName) VALUES ('A'), ('B')");
            Sql("INSERT INTO Funds VALUES (1, 'Equity', 1), (2, 'Debt', 2)");
            Sql("INSERT INTO NAVs VALUES (1, @p0, 10, 9.8), (1, @p1, 20, 19.5), (2, @p0, 11, 10.5)", Monday, NextMonday);
            Sql("INSERT INTO Folios VALUES (1, 1, 1, 'F-1'), (2, 1, 2, 'F-2'), (3, 2, 1, 'F-3')");
        }

        private DataRow NewTransaction(int folioID, int tranTypeID, DateTime tranDate, double amount)
        {
            DataRow transactionRow = mf.GetMFTransactionRow(null);
            transactionRow["FoliID"] = folioID;
            transactionRow["TranTypeID"] = tranTypeID;
            transactionRow["TranDate"] = tranDate;
            transactionRow["Amou"] = amount;
            return transactionRow;
        }

        /// <summary>
        /// Joins the Units of the rows that GetTransactionsUpto returns, newest first, with every
        /// row's CBUnits in date order.
        /// </summary>
        private string Balances(int folioID)
        {
            return string.Join(",", mf.GetTransactionsUpto(folioID, DateTime.MaxValue).Select().Select(row => row["Units"]))
                + " / " + string.Join(",", DataLib.ExecuteTable("SELECT CBUnits FROM MFTransactions WHERE FoliID = @FoliID ORDER BY TranDate",
                new DBParameters().Add("FoliID", folioID)).Select().Select(row => row["CBUnits"]));
        }

        [Fact]
        public void Transactions_TakeNAVAndUnitsWhenSaved()
        {
            // The Saturday purchase of 1000 takes the next NAV, Monday's 10, for 100 units.
            // Redeeming 400 at the following Monday's NAV of 20 uses 20 units, so the balance goes
            // from 100 to 80. Folio 2 buys 1050 at fund 2's 10.5 for 100 units.
            DataRow purchase = NewTransaction(1, 1, Saturday, 1000);
            Assert.True(mf.SaveTransaction(purchase));
            Assert.True(mf.SaveTransaction(NewTransaction(1, 2, NextMonday, 400)));
            Assert.True(mf.SaveTransaction(NewTransaction(2, 1, Monday, 1050)));

            DataRow saved = mf.GetMFTransactionRow(purchase["TranID"]);
            Assert.Equal(10.0, saved["NettNAV"]);
            Assert.Equal(100.0, saved["Units"]);
            Assert.Equal("100 / 100,80", Balances(1));
            Assert.Equal(100.0, mf.GetMFTransactionRow(3L)["Units"]);
            // Uniqueness is checked by folio, transaction type and date. The balance before Monday
            // is the Saturday's 100, and before any row it is 0.
            Assert.False(mf.CheckMFTransactionUnique(1, 1, Saturday));
            Assert.True(mf.CheckMFTransactionUnique(1, 2, Saturday));
            Assert.Equal(100.0, mf.GetPreviousCBUnits(1, Monday));
            Assert.Equal(0.0, mf.GetPreviousCBUnits(1, Saturday.AddDays(-1)));
        }

        [Fact]
        public void Transactions_RewriteLaterBalancesWhenAsked()
        {
            mf.SaveTransaction(NewTransaction(1, 1, Saturday, 1000));
            mf.SaveTransaction(NewTransaction(1, 2, NextMonday, 400));

            // Saving with false leaves later rows alone: the Monday row gets 100 + 50 = 150, while
            // the redemption keeps 80. Saving with true rewrites later rows: a second Monday row
            // reaches 200 and the redemption becomes 180.
            mf.SaveTransaction(NewTransaction(1, 1, Monday, 500), false);
            Assert.Equal("50,100 / 100,150,80", Balances(1));
            mf.SaveTransaction(NewTransaction(1, 1, Monday, 500), true);
            Assert.Equal("50,50,100 / 100,150,200,180", Balances(1));
            // Row 3's edited Units of 100 stand instead of being worked out again from the 500
            // amount, so the balances become 200, 250 and 230. Rebuilding from zeroed CBUnits
            // gives the same list.
            DataRow sameDay = mf.GetMFTransactionRow(3L);
            sameDay["Units"] = 100.0;
            mf.SaveTransaction(sameDay, true);
            Assert.Equal("50,100,100 / 100,200,250,230", Balances(1));

            Sql("UPDATE MFTransactions SET CBUnits = 0");
            mf.UpdateCBUnitsOfAllTransactionsForFolio(1);
            Assert.Equal("50,100,100 / 100,200,250,230", Balances(1));
        }

        [Fact]
        public void Transactions_InTheCallersTransaction_GoWithIt()
        {
            // Saving on the caller's transaction writes Units into the row (100 at NAV 10 gives
            // 10). The rollback then removes the saved row, so that date is free again.
            DataRow purchase = NewTransaction(1, 1, Monday, 100);
            using (IDbTransaction transaction = DataLib.GetConnection().BeginTransaction())
            {
                Assert.True(mf.SaveTransaction(purchase, transaction));
                Assert.Equal(10.0, purchase["Units"]);
                transaction.Rollback();
            }

            Assert.True(mf.CheckMFTransactionUnique(1, 1, Monday));
        }

        [Fact]
        public void NAVs_AreLookedUpByFundAndDate()
        {
            Sql("INSERT INTO Holidays VALUES (@p0, 'Holiday')", Monday);
            DataTable holidays = new CommonFunctionsBL(DataLib).GetHolidays();

            Assert.Equal(1, mf.GetConsiderNAVOf(1));
            Assert.Equal(2, mf.GetConsiderNAVOf(2, null));
            Assert.Equal(10.0, mf.GetNAV(1, Monday));
            Assert.Equal(10.5, mf.GetNAV(2, Monday));
            // GetNAV needs an exact date, so Saturday gives 0. GetNAVDataRow returns the first NAV
            // on or after the date, and null after the last one.
            Assert.Equal(0.0, mf.GetNAV(1, Saturday));
            Assert.Equal(2, mf.GetNAVsOfFund(1, Saturday, NextMonday).Rows.Count);
            Assert.Equal(NextMonday, mf.GetNAVDataRow(Monday.AddDays(1), 1)["NAVDate"]);
            Assert.Null(mf.GetNAVDataRow(NextMonday.AddDays(1), 1));
            // With Monday listed as a holiday, a Saturday moves past the weekend and Monday to
            // Tuesday. Without a holiday table, Monday stays as it is.
            Assert.Equal(Monday.AddDays(1), mf.CheckDate(Saturday, 1, holidays));
            Assert.Equal(Monday, mf.CheckDate(Monday, 1, null));
        }

        [Fact]
        public void AverageCost_TakesTheNewestLotsThatMakeUpTheBalance()
        {
            mf.SaveTransaction(NewTransaction(1, 1, Monday, 1000));
            mf.SaveTransaction(NewTransaction(1, 1, NextMonday, 1000));

            // The purchases are 100 units at 10 and 50 units at 20. A balance of 120 takes the 50
            // newest units at 20 and 70 older units at 10, which gives (1000 + 700) / 120, about
            // 14.17. A balance of 50 costs 20, and a date before any purchase gives 0.
            Assert.Equal((50 * 20 + 70 * 10) / 120.0, mf.GetAverageCost(NextMonday, 1, 120), 6);
            Assert.Equal(20.0, mf.GetAverageCost(NextMonday, 1, 50), 6);
            Assert.Equal(0.0, mf.GetAverageCost(Saturday, 1, 50));
        }

        [Fact]
        public void SIPPlans_AndTheirTransactions()
        {
            Sql("INSERT INTO SIPPlans (SIPID, FoliID, Amou) VALUES (7, 1, 1000), (8, 3, 1000)");
            DataRow sipTransaction = NewTransaction(1, 1, Monday, 1000);
            sipTransaction["SIPID"] = 7;
            Assert.True(mf.CheckSIPTransactionUnique(sipTransaction));
            mf.SaveTransaction(sipTransaction);
            DataRow other = NewTransaction(3, 1, Monday, 1000);
            other["SIPID"] = 8;
            mf.SaveTransaction(other);
            mf.SaveTransaction(NewTransaction(1, 1, NextMonday, 1000));

            // Once saved, the SIP row is no longer unique. Only plan 7's row comes back for
            // account 1, because plan 8 is on folio 3 of account 2 and the later purchase has no
            // SIPID.
            Assert.False(mf.CheckSIPTransactionUnique(sipTransaction));
            Assert.Equal(1000.0, mf.GetSIPPlan(7)["Amou"]);
            DataTable accounts = new DataTable();
            accounts.Columns.Add("AccoID", typeof(int));
            accounts.Rows.Add(1);
            Assert.Equal(7L, Assert.Single(mf.GetSIPTransactions(accounts.DefaultView, Saturday, NextMonday).Select())["SIPID"]);

            Assert.True(mf.DeleteSIPPlan(7));
            Assert.Null(mf.GetSIPPlan(7));
            Assert.False(mf.DeleteSIPPlan(7));
        }

        [Fact]
        public void Folios_AreListedAndDeletedWithTheirTransactions()
        {
            mf.SaveTransaction(NewTransaction(1, 1, NextMonday, 1000));
            mf.SaveTransaction(NewTransaction(3, 1, Monday, 1000));

            Assert.Equal(2, mf.GetFoliosOfAccount(1).Rows.Count);
            // At Monday only folio 3 has a transaction, and by the next Monday folio 1 has one
            // too. Deleting folios also removes their transactions, and deleting a folio that is
            // already gone returns false.
            Assert.Equal(3L, Assert.Single(mf.GetDistinctFolios(1, Monday).Select())["FoliID"]);
            Assert.Equal(2, mf.GetDistinctFolios(1, NextMonday).Rows.Count);

            Assert.True(mf.DeleteMFFolio(3));
            Assert.Equal(0, mf.GetFoliosOfAccount(2).Rows.Count);
            Assert.True(mf.DeleteMFAccountFundFolios(1, 1, 1));
            Assert.Equal(2L, Assert.Single(mf.GetFoliosOfAccount(1).Select())["FoliID"]);
            Assert.Equal(0L, DataLib.ExecuteScalar("SELECT COUNT(*) FROM MFTransactions"));
            Assert.False(mf.DeleteMFFolio(3));
        }
    }
}
