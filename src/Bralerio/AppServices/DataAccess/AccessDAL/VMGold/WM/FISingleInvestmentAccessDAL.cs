using System.Data;
using System;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold.WM;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.WM;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM
{
    /// <summary>
    /// Data access for fixed-income rates and transactions.
    /// </summary>
    public class FISingleInvestmentAccessDAL : IFISingleInvestment
    {
        private DataLib dataLibrary = null;

        public FISingleInvestmentAccessDAL(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        public DataRow GetFISingleInvestmentRate(int scheCode, DateTime investmentDate)
        {
            throw new NotImplementedException();
        }

        public DataRow GetFISinglePreMatuWithAmt(int scheCode, DateTime investmentDate, DateTime withdrawalDate)
        {
            throw new NotImplementedException();
        }

        public DataRow GetFixedIncomeTransactionRow(object inveTranID)
        {
            throw new NotImplementedException();
        }

        public bool SaveFixedIncomeTransaction(DataRow fixedIncomeRow, int investmentID, IDbTransaction transaction,
            SITranType siTranType, int modiBy, bool isUpdateECSStatus)
        {
            throw new NotImplementedException();
        }
    }
}
