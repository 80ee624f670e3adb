using System;
using System.Data;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold.WM;
using Bralerio.AppServices.BusinessLogic.VMGold.WM;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.WM;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM
{
    /// <summary>
    /// Data access for mutual-fund transactions, NAVs, SIP plans and folios.
    /// </summary>
    public class MFCommonLibAccessDAL : IMFCommonLibDAL
    {
        #region Private Members
        /// <summary>
        /// The NAV of a NAVs row (alias n) that the transactions of its fund (alias f) take.
        /// </summary>
        private const string CONSIDERED_NAV = "CASE f.ConsNAVOf WHEN 2 THEN n.ExitNAV ELSE n.EntrNAV END";

        private DataLib dataLibrary = null;
        #endregion

        public MFCommonLibAccessDAL(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        #region Transactions
        public bool SaveTransaction(DataRow transactionRow)
        {
            return SaveTransaction(transactionRow, null, false);
        }

        public bool SaveTransaction(DataRow transactionRow, IDbTransaction transaction)
        {
            return SaveTransaction(transactionRow, transaction, false);
        }

        public bool SaveTransaction(DataRow transactionRow, bool updateProceedingTransactions)
        {
            return SaveTransaction(transactionRow, null, updateProceedingTransactions);
        }

        /// <summary>
        /// A row without a NAV takes the fund's NAV of the first NAV date on or after its date, and
        /// a row without units takes amount / NAV, with the sign of its type. The row is inserted
        /// or updated, its TranID and balance units are set, and with updateProceedingTransactions
        /// the balance units of all the folio's transactions are rewritten.
        /// </summary>
        private bool SaveTransaction(DataRow transactionRow, IDbTransaction transaction, bool updateProceedingTransactions)
        {
            DBParameters parameters = new DBParameters(transactionRow);
            if (transactionRow["NettNAV"] == DBNull.Value)
            {
                transactionRow["NettNAV"] = dataLibrary.ExecuteScalar("SELECT " + CONSIDERED_NAV + " FROM Folios o JOIN Funds f"
                    + " ON f.FundID = o.FundID JOIN NAVs n ON n.FundID = o.FundID WHERE o.FoliID = @FoliID"
                    + " AND date(n.NAVDate) >= date(@TranDate) ORDER BY n.NAVDate LIMIT 1", parameters, transaction) ?? DBNull.Value;
            }
            if (transactionRow["Units"] == DBNull.Value && transactionRow["NettNAV"] != DBNull.Value)
            {
                transactionRow["Units"] = CommonLibrary.ScaleUpto3(Convert.ToDouble(transactionRow["Amou"]) / Convert.ToDouble(transactionRow["NettNAV"]))
                    * Convert.ToInt32(dataLibrary.ExecuteScalar("SELECT UnitSign FROM MFTranTypes WHERE TranTypeID = @TranTypeID", parameters, transaction));
            }
            transactionRow["TranID"] = dataLibrary.SaveRow("MFTransactions", "TranID", transactionRow, transaction);
            dataLibrary.ExecuteNonQuery("UPDATE MFTransactions SET CBUnits = (SELECT ROUND(SUM(t.Units), 3) FROM MFTransactions t"
                + " WHERE t.FoliID = MFTransactions.FoliID AND (t.TranDate < MFTransactions.TranDate"
                + " OR t.TranDate = MFTransactions.TranDate AND t.TranID <= MFTransactions.TranID))"
                + " WHERE TranID = @TranID OR @Proceeding AND FoliID = @FoliID",
                new DBParameters(transactionRow).Add("Proceeding", updateProceedingTransactions), transaction);
            return true;
        }

        /// <summary>
        /// The transaction's row; a null key gives a new blank row to fill.
        /// </summary>
        public DataRow GetMFTransactionRow(object primaryKey)
        {
            return dataLibrary.GetMasterRow("SELECT * FROM MFTransactions WHERE TranID = @TranID", "TranID", primaryKey);
        }

        /// <summary>
        /// True when the folio has no transaction of that type on that date.
        /// </summary>
        public bool CheckMFTransactionUnique(int folioID, byte tranTypeID, DateTime tranDate)
        {
            return IsTrue("SELECT NOT EXISTS (SELECT 1 FROM MFTransactions WHERE FoliID = @FoliID AND TranTypeID = @TranTypeID"
                + " AND date(TranDate) = date(@TranDate))",
                new DBParameters().Add("FoliID", folioID).Add("TranTypeID", tranTypeID).Add("TranDate", tranDate));
        }

        /// <summary>
        /// True when the row's SIP plan has no transaction on the row's date.
        /// </summary>
        public bool CheckSIPTransactionUnique(DataRow transactionRow)
        {
            return IsTrue("SELECT NOT EXISTS (SELECT 1 FROM MFTransactions WHERE SIPID = @SIPID AND date(TranDate) = date(@TranDate))",
                new DBParameters(transactionRow));
        }

        /// <summary>
        /// The folio's purchase lots up to the date, newest first: the order in which they make up
        /// the units still held.
        /// </summary>
        public DataTable GetTransactionsUpto(int folioID, DateTime transactionsUptoDate)
        {
            return dataLibrary.ExecuteTable("SELECT * FROM MFTransactions WHERE FoliID = @FoliID AND Units > 0"
                + " AND date(TranDate) <= date(@TranDate) ORDER BY TranDate DESC, TranID DESC",
                new DBParameters().Add("FoliID", folioID).Add("TranDate", transactionsUptoDate));
        }

        /// <summary>
        /// The folio's balance units after its last transaction on or before the date; 0 when none.
        /// </summary>
        public double GetPreviousCBUnits(int folioID, DateTime transactionDate)
        {
            return Convert.ToDouble(dataLibrary.ExecuteScalar("SELECT CBUnits FROM MFTransactions WHERE FoliID = @FoliID"
                + " AND date(TranDate) <= date(@TranDate) ORDER BY TranDate DESC, TranID DESC LIMIT 1",
                new DBParameters().Add("FoliID", folioID).Add("TranDate", transactionDate)));
        }

        /// <summary>
        /// The folio's transactions in the order of their balances.
        /// </summary>
        public DataTable GetAllTransactionsOfFolio(int folioId)
        {
            return dataLibrary.ExecuteTable("SELECT * FROM MFTransactions WHERE FoliID = @FoliID ORDER BY TranDate, TranID",
                new DBParameters().Add("FoliID", folioId));
        }

        public void UpdateCBUnitOfTransaction(int tranID, double cbUnits)
        {
            dataLibrary.ExecuteNonQuery("UPDATE MFTransactions SET CBUnits = @CBUnits WHERE TranID = @TranID",
                new DBParameters().Add("CBUnits", cbUnits).Add("TranID", tranID));
        }

        private bool IsTrue(string sql, DBParameters parameters)
        {
            return Convert.ToInt32(dataLibrary.ExecuteScalar(sql, parameters)) == 1;
        }
        #endregion

        #region NAVs
        public int GetConsiderNAVOf(int fundID)
        {
            return GetConsiderNAVOf(fundID, null);
        }

        /// <summary>
        /// The fund's ConsNAVOf: 1 when its transactions take the entry NAV, 2 the exit NAV.
        /// </summary>
        public int GetConsiderNAVOf(int fundID, IDbTransaction idbTransaction)
        {
            return Convert.ToInt32(dataLibrary.ExecuteScalar("SELECT ConsNAVOf FROM Funds WHERE FundID = @FundID",
                new DBParameters().Add("FundID", fundID), idbTransaction));
        }

        /// <summary>
        /// The fund's entry or exit NAV, as the fund says, on the date; 0 when there is none.
        /// </summary>
        public double GetNAV(int fundID, DateTime date)
        {
            return Convert.ToDouble(dataLibrary.ExecuteScalar("SELECT " + CONSIDERED_NAV + " FROM NAVs n JOIN Funds f ON f.FundID = n.FundID"
                + " WHERE n.FundID = @FundID AND date(n.NAVDate) = date(@NAVDate)", new DBParameters().Add("FundID", fundID).Add("NAVDate", date)));
        }

        public DataTable GetNAVsOfFund(int fundID, DateTime fromDate, DateTime toDate)
        {
            return dataLibrary.ExecuteTable("SELECT * FROM NAVs WHERE FundID = @FundID AND date(NAVDate) BETWEEN date(@FromDate)"
                + " AND date(@ToDate) ORDER BY NAVDate", new DBParameters().Add("FundID", fundID).Add("FromDate", fromDate).Add("ToDate", toDate));
        }

        /// <summary>
        /// The fund's first NAV row on or after the date, or null when there is none.
        /// </summary>
        public DataRow GetNAVDataRow(DateTime equalToOrGreaterThanDate, int fundID)
        {
            return dataLibrary.ExecuteRow("SELECT * FROM NAVs WHERE FundID = @FundID AND date(NAVDate) >= date(@NAVDate) ORDER BY NAVDate LIMIT 1",
                new DBParameters().Add("FundID", fundID).Add("NAVDate", equalToOrGreaterThanDate));
        }

        /// <summary>
        /// The date moved forward past weekends and the dates of the holiday table.
        /// </summary>
        public DateTime CheckDate(DateTime date, int fundID, DataTable holidayDateTable)
        {
            CommonFunctionsBL commonFunctionsBL = new CommonFunctionsBL(dataLibrary);
            while (commonFunctionsBL.IsHoliday(date, holidayDateTable, true, true))
            {
                date = date.AddDays(1);
            }
            return date;
        }
        #endregion

        #region SIP Plans
        public DataRow GetSIPPlan(int sipID)
        {
            return dataLibrary.ExecuteRow("SELECT * FROM SIPPlans WHERE SIPID = @SIPID", new DBParameters().Add("SIPID", sipID));
        }

        /// <summary>
        /// The SIP transactions between the dates in the folios of the accounts (AccoID) of the
        /// view's rows.
        /// </summary>
        public DataTable GetSIPTransactions(DataView accountsView, DateTime fromDate, DateTime toDate)
        {
            string accountsTable = new CommonFunctionsAccessDAL(dataLibrary).CreateTempTable(dataLibrary.GetConnection(),
                "TempSIPAccounts", accountsView, "AccoID");
            return dataLibrary.ExecuteTable("SELECT t.* FROM MFTransactions t JOIN Folios f ON f.FoliID = t.FoliID JOIN " + accountsTable
                + " a ON a.AccoID = f.AccoID WHERE t.SIPID IS NOT NULL AND date(t.TranDate) BETWEEN date(@FromDate) AND date(@ToDate)"
                + " ORDER BY t.TranDate, t.TranID", new DBParameters().Add("FromDate", fromDate).Add("ToDate", toDate));
        }

        public bool DeleteSIPPlan(int sipID)
        {
            return dataLibrary.ExecuteNonQuery("DELETE FROM SIPPlans WHERE SIPID = @SIPID", new DBParameters().Add("SIPID", sipID)) > 0;
        }
        #endregion

        #region Folios
        public DataTable GetFoliosOfAccount(int accountID)
        {
            return dataLibrary.ExecuteTable("SELECT * FROM Folios WHERE AccoID = @AccoID ORDER BY FoliID",
                new DBParameters().Add("AccoID", accountID));
        }

        /// <summary>
        /// The fund's folios that have a transaction on or before the date.
        /// </summary>
        public DataTable GetDistinctFolios(int fundID, DateTime tillDate)
        {
            return dataLibrary.ExecuteTable("SELECT * FROM Folios WHERE FundID = @FundID AND FoliID IN (SELECT FoliID FROM MFTransactions"
                + " WHERE date(TranDate) <= date(@TillDate)) ORDER BY FoliID", new DBParameters().Add("FundID", fundID).Add("TillDate", tillDate));
        }

        /// <summary>
        /// Deletes the folio and its transactions; true when anything was deleted.
        /// </summary>
        public bool DeleteMFFolio(int folioID)
        {
            return dataLibrary.ExecuteNonQuery("DELETE FROM MFTransactions WHERE FoliID = @FoliID; DELETE FROM Folios WHERE FoliID = @FoliID",
                new DBParameters().Add("FoliID", folioID)) > 0;
        }

        /// <summary>
        /// Deletes the account's folios in the fund and their transactions; true when anything was
        /// deleted. userID is not stored.
        /// </summary>
        public bool DeleteMFAccountFundFolios(int accountID, int fundID, int userID)
        {
            return dataLibrary.ExecuteNonQuery("DELETE FROM MFTransactions WHERE FoliID IN (SELECT FoliID FROM Folios WHERE AccoID = @AccoID"
                + " AND FundID = @FundID); DELETE FROM Folios WHERE AccoID = @AccoID AND FundID = @FundID",
                new DBParameters().Add("AccoID", accountID).Add("FundID", fundID)) > 0;
        }
        #endregion
    }
}
