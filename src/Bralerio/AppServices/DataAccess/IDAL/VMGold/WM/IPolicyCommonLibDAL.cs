/*
 * Policy data: product cash-flow rules from caller-built DBParameters, premium dates, and copying
 * a fund's NAVs from a file into the WM database.
 */
using System.Data;
using Bralerio.Shared;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.WM
{
    public interface IPolicyCommonLibDAL
    {
        DataTable GetProductCashFlowRules(DBParameters parameters);
        bool IsPremDepoOrRecordUpdated(int PoliKey);
        void SaveNextPremiumDate(object fupDate, object dueDate, int policyKey);
        bool TransferLIFundNAVToWMagicDB(string mdbFilePath, int fundID, IDbTransaction transaction);
    }
}
