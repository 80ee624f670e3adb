using System;
using System.Data;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.WM;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM
{
    /// <summary>
    /// Accounts, the account limit of the edition and group heads.
    /// </summary>
    public class AccountsCommonLibAccessDAL : IAccountsCommonLibDAL
    {
        /// <summary>
        /// ApplSettings row that holds the number of accounts allowed.
        /// </summary>
        private const int SETTING_TOTAL_ACCOUNTS_ALLOWED = 1;

        private DataLib dataLibrary = null;

        public AccountsCommonLibAccessDAL(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        public bool IsPortFolioExists(int accoID)
        {
            return Convert.ToInt32(dataLibrary.ExecuteScalar("SELECT COUNT(*) FROM Accounts WHERE AccoID = @AccoID",
                new DBParameters().Add("AccoID", accoID))) > 0;
        }

        /// <summary>
        /// True when the accounts already number as many as are allowed.
        /// </summary>
        public bool IsReachMaxCount()
        {
            return GetAccountsCount() >= GetTotalAccountsAllowed();
        }

        public int GetAccountsCount()
        {
            return Convert.ToInt32(dataLibrary.ExecuteScalar("SELECT COUNT(*) FROM Accounts"));
        }

        public int GetTotalAccountsAllowed()
        {
            return Convert.ToInt32(dataLibrary.ExecuteScalar("SELECT SettValu FROM ApplSettings WHERE SettID = @SettID",
                new DBParameters().Add("SettID", SETTING_TOTAL_ACCOUNTS_ALLOWED)));
        }

        public DataTable GetAllAccountsHavingCustIdenNumb()
        {
            return dataLibrary.ExecuteTable("SELECT * FROM Accounts WHERE CustIdenNumb <> '' ORDER BY AccoID");
        }

        /// <summary>
        /// Sets the group's head member; null or DBNull clears it.
        /// </summary>
        public void UpdateHeadMembID(object headMembID, int groupID)
        {
            dataLibrary.ExecuteNonQuery("UPDATE Groups SET HeadMembID = @HeadMembID WHERE GrouID = @GrouID",
                new DBParameters().Add("HeadMembID", headMembID).Add("GrouID", groupID));
        }
    }
}
