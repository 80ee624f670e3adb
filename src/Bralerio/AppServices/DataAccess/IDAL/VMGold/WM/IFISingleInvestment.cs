/*
 * Fixed-income single-investment data: the scheme's rate on an investment date, withdrawal data
 * between an investment and a withdrawal date, and reading and saving transaction rows.
 */
using System;
using System.Data;
using Bralerio.Shared.VMGold.WM;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.WM
{
    public interface IFISingleInvestment
    {
        DataRow GetFISingleInvestmentRate(int scheCode, DateTime investmentDate);
        DataRow GetFISinglePreMatuWithAmt(int scheCode, DateTime investmentDate, DateTime withdrawalDate);
        DataRow GetFixedIncomeTransactionRow(object inveTranID);
        bool SaveFixedIncomeTransaction(DataRow fixedIncomeRow, int investmentID, IDbTransaction transaction,
            SITranType siTranType, int modiBy, bool isUpdateECSStatus);
    }
}
