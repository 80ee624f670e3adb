using System;
using System.Data;
using Bralerio.Shared;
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
        /// <summary>
        /// Status of an ECS debit that a fixed-income transaction has posted.
        /// </summary>
        private const string ECS_STATUS_POSTED = "P";

        private DataLib dataLibrary = null;

        public FISingleInvestmentAccessDAL(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        #region Rates
        /// <summary>
        /// The scheme's rate row in force on the investment date, or null when there is none.
        /// </summary>
        public DataRow GetFISingleInvestmentRate(int scheCode, DateTime investmentDate)
        {
            return dataLibrary.ExecuteRow("SELECT * FROM SchemeRates WHERE ScheCode = @ScheCode AND date(EffeDate) <= date(@InveDate)"
                + " ORDER BY EffeDate DESC LIMIT 1", new DBParameters().Add("ScheCode", scheCode).Add("InveDate", investmentDate));
        }

        /// <summary>
        /// The scheme's premature-withdrawal rate row for the whole months from investment to
        /// withdrawal, or null when there is none.
        /// </summary>
        public DataRow GetFISinglePreMatuWithAmt(int scheCode, DateTime investmentDate, DateTime withdrawalDate)
        {
            int months = new CommonFunctionsAccessDAL(dataLibrary).DateDiff(DateDiffType.Month, investmentDate, withdrawalDate);
            return dataLibrary.ExecuteRow("SELECT * FROM PreMatuRates WHERE ScheCode = @ScheCode AND @Months BETWEEN FromMont AND UptoMont",
                new DBParameters().Add("ScheCode", scheCode).Add("Months", months));
        }
        #endregion

        #region Transactions
        /// <summary>
        /// The transaction's row, with its scheme code, maturity cheque number and date and
        /// maturity instructions; a null key gives a new blank row to fill.
        /// </summary>
        public DataRow GetFixedIncomeTransactionRow(object inveTranID)
        {
            return dataLibrary.GetMasterRow("SELECT * FROM FITransactions WHERE InveTranID = @InveTranID", "InveTranID", inveTranID);
        }

        /// <summary>
        /// Archives the investment's current rows and inserts the row as its new current one, with
        /// the transaction type and ModiBy; the row takes the new InveTranID. With
        /// isUpdateECSStatus the ECS debit that the row names (ECSTranID) is marked posted.
        /// </summary>
        public bool SaveFixedIncomeTransaction(DataRow fixedIncomeRow, int investmentID, IDbTransaction transaction,
            SITranType siTranType, int modiBy, bool isUpdateECSStatus)
        {
            dataLibrary.ExecuteNonQuery("UPDATE FITransactions SET IsArch = 1 WHERE InveID = @InveID AND IsArch = 0",
                new DBParameters().Add("InveID", investmentID), transaction);
            fixedIncomeRow["InveTranID"] = DBNull.Value;
            fixedIncomeRow["InveID"] = investmentID;
            fixedIncomeRow["SITranType"] = (int)siTranType;
            fixedIncomeRow["ModiBy"] = modiBy;
            fixedIncomeRow["IsArch"] = 0;
            fixedIncomeRow["InveTranID"] = dataLibrary.SaveRow("FITransactions", "InveTranID", fixedIncomeRow, transaction);
            if (isUpdateECSStatus)
            {
                dataLibrary.ExecuteNonQuery("UPDATE ECSTransactions SET Stat = @Stat WHERE ECSTranID = @ECSTranID",
                    new DBParameters(fixedIncomeRow).Add("Stat", ECS_STATUS_POSTED), transaction);
            }
            return true;
        }
        #endregion
    }
}
