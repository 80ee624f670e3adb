using System;
using System.Data;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.WM;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM
{
    /// <summary>
    /// Data access for policy cash-flow rules, premium records, fund values and the LI fund NAV import.
    /// </summary>
    public class PolicyCommonLibAccessDAL : IPolicyCommonLibDAL
    {
        private DataLib dataLibrary = null;

        public PolicyCommonLibAccessDAL(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        public DataTable GetProductCashFlowRules(DBParameters parameters)
        {
            throw new NotImplementedException();
        }

        public bool IsPremDepoOrRecordUpdated(int PoliKey)
        {
            throw new NotImplementedException();
        }

        public void SaveNextPremiumDate(object fupDate, object dueDate, int policyKey)
        {
            throw new NotImplementedException();
        }

        public bool TransferLIFundNAVToWMagicDB(string mdbFilePath, int fundID, IDbTransaction transaction)
        {
            throw new NotImplementedException();
        }

        public DataTable GetPolicyFundValues(object policyKey)
        {
            throw new NotImplementedException();
        }

        public DataSet LifePolicyMasterDataGet(object parameters)
        {
            throw new NotImplementedException();
        }

        public DataTable GetAllPolicies()
        {
            throw new NotImplementedException();
        }
    }
}
