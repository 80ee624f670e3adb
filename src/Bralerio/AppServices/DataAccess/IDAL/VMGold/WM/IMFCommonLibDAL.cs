/*
 * Mutual-fund data access: saving transactions, NAV lookups for a fund, date checks against a
 * holiday table, CB units of a folio, SIP plans and folio deletion. Several members come as
 * overloads that add an IDbTransaction, so callers can run them inside a transaction they already
 * hold.
 */
using System;
using System.Data;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.WM
{
    public interface IMFCommonLibDAL
    {
        bool SaveTransaction(DataRow transactionRow);
        bool SaveTransaction(DataRow transactionRow, IDbTransaction transaction);
        /// <summary>
        /// The flag says whether the transactions after this one are updated as well.
        /// </summary>
        bool SaveTransaction(DataRow transactionRow, bool updateProceedingTransactions);
        int GetConsiderNAVOf(int fundID);
        int GetConsiderNAVOf(int fundID, IDbTransaction idbTransaction);
        double GetNAV(int fundID, DateTime date);
        DataTable GetNAVsOfFund(int fundID, DateTime fromDate, DateTime toDate);
        /// <summary>
        /// The date comes first here, unlike the other fund lookups, which take the fund ID first.
        /// </summary>
        DataRow GetNAVDataRow(DateTime equalToOrGreaterThanDate, int fundID);
        DateTime CheckDate(DateTime date, int fundID, DataTable holidayDateTable);
        DataRow GetMFTransactionRow(object primaryKey);
        bool CheckMFTransactionUnique(int folioID, byte tranTypeID, DateTime tranDate);
        bool CheckSIPTransactionUnique(DataRow transactionRow);
        DataTable GetTransactionsUpto(int folioID, DateTime transactionsUptoDate);
        double GetPreviousCBUnits(int folioID, DateTime transactionDate);
        DataTable GetAllTransactionsOfFolio(int folioId);
        void UpdateCBUnitOfTransaction(int tranID, double cbUnits);
        DataRow GetSIPPlan(int sipID);
        DataTable GetSIPTransactions(DataView accountsView, DateTime fromDate, DateTime toDate);
        bool DeleteSIPPlan(int sipID);
        DataTable GetFoliosOfAccount(int accountID);
        DataTable GetDistinctFolios(int fundID, DateTime tillDate);
        bool DeleteMFFolio(int folioID);
        bool DeleteMFAccountFundFolios(int accountID, int fundID, int userID);
    }
}
