using System.Data;
using System;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.WM;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM
{
    /// <summary>
    /// Data access for mutual-fund transactions, NAVs, SIP plans and folios.
    /// </summary>
    public class MFCommonLibAccessDAL : IMFCommonLibDAL
    {
        private DataLib dataLibrary = null;

        public MFCommonLibAccessDAL(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        public bool SaveTransaction(DataRow transactionRow)
        {
            throw new NotImplementedException();
        }

        public bool SaveTransaction(DataRow transactionRow, IDbTransaction transaction)
        {
            throw new NotImplementedException();
        }

        public bool SaveTransaction(DataRow transactionRow, bool updateProceedingTransactions)
        {
            throw new NotImplementedException();
        }

        public int GetConsiderNAVOf(int fundID)
        {
            throw new NotImplementedException();
        }

        public int GetConsiderNAVOf(int fundID, IDbTransaction idbTransaction)
        {
            throw new NotImplementedException();
        }

        public double GetNAV(int fundID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public DataTable GetNAVsOfFund(int fundID, DateTime fromDate, DateTime toDate)
        {
            throw new NotImplementedException();
        }

        public DataRow GetNAVDataRow(DateTime equalToOrGreaterThanDate, int fundID)
        {
            throw new NotImplementedException();
        }

        public DateTime CheckDate(DateTime date, int fundID, DataTable holidayDateTable)
        {
            throw new NotImplementedException();
        }

        public DataRow GetMFTransactionRow(object primaryKey)
        {
            throw new NotImplementedException();
        }

        public bool CheckMFTransactionUnique(int folioID, byte tranTypeID, DateTime tranDate)
        {
            throw new NotImplementedException();
        }

        public bool CheckSIPTransactionUnique(DataRow transactionRow)
        {
            throw new NotImplementedException();
        }

        public DataTable GetTransactionsUpto(int folioID, DateTime transactionsUptoDate)
        {
            throw new NotImplementedException();
        }

        public double GetPreviousCBUnits(int folioID, DateTime transactionDate)
        {
            throw new NotImplementedException();
        }

        public DataTable GetAllTransactionsOfFolio(int folioId)
        {
            throw new NotImplementedException();
        }

        public void UpdateCBUnitOfTransaction(int tranID, double cbUnits)
        {
            throw new NotImplementedException();
        }

        public DataRow GetSIPPlan(int sipID)
        {
            throw new NotImplementedException();
        }

        public DataTable GetSIPTransactions(DataView accountsView, DateTime fromDate, DateTime toDate)
        {
            throw new NotImplementedException();
        }

        public bool DeleteSIPPlan(int sipID)
        {
            throw new NotImplementedException();
        }

        public DataTable GetFoliosOfAccount(int accountID)
        {
            throw new NotImplementedException();
        }

        public DataTable GetDistinctFolios(int fundID, DateTime tillDate)
        {
            throw new NotImplementedException();
        }

        public bool DeleteMFFolio(int folioID)
        {
            throw new NotImplementedException();
        }

        public bool DeleteMFAccountFundFolios(int accountID, int fundID, int userID)
        {
            throw new NotImplementedException();
        }
    }
}
