using System;
using System.Data;
using System.IO;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.WM;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM
{
    /// <summary>
    /// Data access for policy cash-flow rules, premium records, fund values and the LI fund NAV
    /// import.
    /// </summary>
    public class PolicyCommonLibAccessDAL : IPolicyCommonLibDAL
    {
        /// <summary>
        /// The master tables of a policy, each with its PoliKey.
        /// </summary>
        private static readonly string[] POLICY_MASTER_TABLES = { "Policies", "PremiumPeriods", "PolicyFunds" };

        private DataLib dataLibrary = null;

        public PolicyCommonLibAccessDAL(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        /// <summary>
        /// The cash-flow rules of the product that the parameters name (ProdID).
        /// </summary>
        public DataTable GetProductCashFlowRules(DBParameters parameters)
        {
            return dataLibrary.ExecuteTable("SELECT * FROM CashFlowRules WHERE ProdID = @ProdID ORDER BY RuleID", parameters);
        }

        /// <summary>
        /// True when a premium was deposited for the policy or its fund units were recorded.
        /// </summary>
        public bool IsPremDepoOrRecordUpdated(int PoliKey)
        {
            return Convert.ToInt32(dataLibrary.ExecuteScalar("SELECT EXISTS (SELECT 1 FROM PremiumDeposits WHERE PoliKey = @PoliKey"
                + " UNION ALL SELECT 1 FROM PolicyFunds WHERE PoliKey = @PoliKey)", new DBParameters().Add("PoliKey", PoliKey))) == 1;
        }

        /// <summary>
        /// Stores the policy's next premium (FUP) date and due date; null or DBNull clears one.
        /// </summary>
        public void SaveNextPremiumDate(object fupDate, object dueDate, int policyKey)
        {
            dataLibrary.ExecuteNonQuery("UPDATE Policies SET FUPDate = @FUPDate, DueDate = @DueDate WHERE PoliKey = @PoliKey",
                new DBParameters().Add("FUPDate", fupDate).Add("DueDate", dueDate).Add("PoliKey", policyKey));
        }

        /// <summary>
        /// Copies the fund's NAVs from the price file into the WM database, leaving out the dates
        /// already there; false when the file or its NAVs of the fund are missing.
        /// </summary>
        public bool TransferLIFundNAVToWMagicDB(string mdbFilePath, int fundID, IDbTransaction transaction)
        {
            if (!File.Exists(mdbFilePath))
            {
                return false;
            }
            DataTable navTable = DataLib.ExecuteFileTable(mdbFilePath, "SELECT FundID, NAVDate, NAV FROM FundNAVs WHERE FundID = @FundID",
                new DBParameters().Add("FundID", fundID));
            dataLibrary.ExecuteForEachRow("INSERT OR IGNORE INTO LIFundNAVs (FundID, NAVDate, NAV) VALUES (@FundID, @NAVDate, @NAV)",
                navTable, transaction);
            return navTable.Rows.Count > 0;
        }

        /// <summary>
        /// The policy's fund units with each fund's latest NAV and the value they make.
        /// </summary>
        public DataTable GetPolicyFundValues(object policyKey)
        {
            return dataLibrary.ExecuteTable("SELECT p.PoliKey, p.FundID, p.Units, n.NAVDate, n.NAV, ROUND(p.Units * n.NAV, 2) AS FundValu"
                + " FROM PolicyFunds p LEFT JOIN LIFundNAVs n ON n.FundID = p.FundID AND n.NAVDate = (SELECT MAX(NAVDate) FROM LIFundNAVs"
                + " WHERE FundID = p.FundID) WHERE p.PoliKey = @PoliKey ORDER BY p.FundID", new DBParameters().Add("PoliKey", policyKey));
        }

        /// <summary>
        /// The policy's rows of each master table, one DataTable of that name each.
        /// </summary>
        public DataSet LifePolicyMasterDataGet(object parameters)
        {
            DataSet masterDataSet = new DataSet("LifePolicyMaster");
            foreach (string tableName in POLICY_MASTER_TABLES)
            {
                DataTable masterTable = dataLibrary.ExecuteTable("SELECT * FROM " + tableName + " WHERE PoliKey = @PoliKey",
                    parameters as DBParameters ?? new DBParameters().Add("PoliKey", parameters));
                masterTable.TableName = tableName;
                masterDataSet.Tables.Add(masterTable);
            }
            return masterDataSet;
        }

        public DataTable GetAllPolicies()
        {
            return dataLibrary.ExecuteTable("SELECT * FROM Policies ORDER BY PoliKey");
        }
    }
}
