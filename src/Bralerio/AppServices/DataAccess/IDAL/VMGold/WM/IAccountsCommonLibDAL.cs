/*
 * Account queries: whether a portfolio exists, the account count against the allowed total,
 * accounts having CustIdenNumb, and a group's head member.
 */
using System.Data;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.WM
{
    public interface IAccountsCommonLibDAL
    {
        bool IsPortFolioExists(int accoID);
        bool IsReachMaxCount();
        int GetAccountsCount();
        int GetTotalAccountsAllowed();
        DataTable GetAllAccountsHavingCustIdenNumb();
        void UpdateHeadMembID(object headMembID, int groupID);
    }
}
