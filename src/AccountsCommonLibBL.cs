/*
 * Forwards account-level queries and updates to the access layer. Each public method builds a new
 * access-layer object over the DataLib given to the constructor, forwards one call, and returns
 * its result. No state is kept between calls except that shared DataLib, so the methods can be
 * called in any order. Exceptions from the access layer are rethrown unchanged, and the finally
 * blocks only drop the local reference. IsReachMaxCount adds one rule on top of the forwarded
 * call: it fills a user message when the limit is reached.
 */
using System;
using System.Data;

namespace Bralerio.AppServices.BusinessLogic.VMGold.WM
{
    public class AccountsCommonLibBL
    {
        /// <summary>
        /// Shared by every access-layer object this class creates; set once in the constructor and
        /// never replaced afterwards.
        /// </summary>
        Bralerio.Shared.DataAccess.DataLib dataLibrary = null;

        public AccountsCommonLibBL(Bralerio.Shared.DataAccess.DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        /// <summary>
        /// This function checks whether there is a PortFolio account of given Type
        /// </summary>
        /// <returns>true or false </returns>
        public bool IsPortFolioExists(int accoID)
        {
            Bralerio.AppServices.DataAccess.IDAL.VMGold.WM.IAccountsCommonLibDAL iAccountsCommonLibDAL = null;
            try
            {
                // A fresh access object is built for every call, so nothing cached by an earlier
                // call's access object carries over into this one.
                iAccountsCommonLibDAL = new Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM.AccountsCommonLibAccessDAL(dataLibrary);
                return iAccountsCommonLibDAL.IsPortFolioExists(accoID);
            }
            catch
            {
                throw;
            }
            finally
            {
                iAccountsCommonLibDAL = null;
            }
        }

        /// <summary>
        /// This function check  if max accounts in standard edition
        /// </summary>
        /// <returns>true or false </returns>
        public bool IsReachMaxCount(ref string message)
        {
            Bralerio.AppServices.DataAccess.IDAL.VMGold.WM.IAccountsCommonLibDAL iAccountsCommonLibDAL = null;
            // Starts false so that, if the access call throws, nothing is returned and the ref
            // message stays as the caller passed it.
            bool isreachMax = false;
            try
            {
                iAccountsCommonLibDAL = new Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM.AccountsCommonLibAccessDAL(dataLibrary);
                isreachMax = iAccountsCommonLibDAL.IsReachMaxCount();
                if (isreachMax)
                {
                    // The message is written only on a true result; on false the caller's string
                    // keeps whatever value it held before the call.
                    message = "You can not create more than 4 accounts in standard edition.";
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                iAccountsCommonLibDAL = null;
            }
            // Returned after the finally block runs, so the message assignment above has already
            // happened when the caller sees true.
            return isreachMax;
        }

        /// <summary>
        /// Returns the number of accounts in this installation
        /// </summary>
        public int GetAccountsCount()
        {
            Bralerio.AppServices.DataAccess.IDAL.VMGold.WM.IAccountsCommonLibDAL iAccountsCommonLibDAL = null;
            try
            {
                iAccountsCommonLibDAL = new Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM.AccountsCommonLibAccessDAL(dataLibrary);
                // The count comes straight from the access layer; this method adds no filtering or
                // adjustment of its own.
                return iAccountsCommonLibDAL.GetAccountsCount();
            }
            catch
            {
                throw;
            }
            finally
            {
                iAccountsCommonLibDAL = null;
            }
        }

        /// <summary>
        /// Returns the total number of accounts that are permitted in this installation
        /// </summary>
        public int GetTotalAccountsAllowed()
        {
            Bralerio.AppServices.DataAccess.IDAL.VMGold.WM.IAccountsCommonLibDAL iAccountsCommonLibDAL = null;
            try
            {
                iAccountsCommonLibDAL = new Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM.AccountsCommonLibAccessDAL(dataLibrary);
                // The limit is read from the access layer on each call rather than held in this
                // class, so a changed limit shows up on the next call.
                return iAccountsCommonLibDAL.GetTotalAccountsAllowed();
            }
            catch
            {
                throw;
            }
            finally
            {
                iAccountsCommonLibDAL = null;
            }
        }

        /// <summary>
        /// This function gets all accounts having customers or their identification number.
        /// </summary>
        public DataTable GetAllAccountsHavingCustIdenNumb()
        {
            Bralerio.AppServices.DataAccess.IDAL.VMGold.WM.IAccountsCommonLibDAL iAccountsCommonLibDAL = null;
            try
            {
                iAccountsCommonLibDAL = new Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM.AccountsCommonLibAccessDAL(dataLibrary);
                // The returned table is passed to the caller as is; an empty table or null is
                // whatever the access layer produces.
                return iAccountsCommonLibDAL.GetAllAccountsHavingCustIdenNumb();
            }
            catch
            {
                throw;
            }
            finally
            {
                iAccountsCommonLibDAL = null;
            }
        }

        /// <summary>
        /// headMembID is typed object and is handed to the access layer unconverted, so the caller
        /// decides what value type is stored for the group.
        /// </summary>
        public void UpdateHeadMembID(object headMembID, int groupID)
        {
            Bralerio.AppServices.DataAccess.IDAL.VMGold.WM.IAccountsCommonLibDAL iAccountsCommonLibDAL = null;
            try
            {
                iAccountsCommonLibDAL = new Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM.AccountsCommonLibAccessDAL(dataLibrary);
                iAccountsCommonLibDAL.UpdateHeadMembID(headMembID,groupID);
            }
            catch
            {
                throw;
            }
            finally
            {
                iAccountsCommonLibDAL = null;
            }
        }

    }
}
