using System;
using System.Collections.Generic;
using System.Data;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold.WM;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.WM;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM
{
    /// <summary>
    /// Data access for groups, usage checks, brokers and agent, product categories, ECS plans,
    /// alerts and premium schedules.
    /// </summary>
    public class WMCommonFunctionsAccessDAL : IWMCommonFunctionsDAL
    {
        #region Private Members
        /// <summary>
        /// For each category, its transaction table and the column of the investment.
        /// </summary>
        private static readonly Dictionary<Category, string> TRANSACTION_TABLES = new Dictionary<Category, string>
        {
            { Category.FixedIncome, "FITransactions WHERE InveID" },
            { Category.LifeInsurance, "PremiumDeposits WHERE PoliKey" },
            { Category.MutualFund, "MFTransactions WHERE FoliID" }
        };

        /// <summary>
        /// For each category, the investment (alias i) that an ECS plan (alias e) pays into.
        /// </summary>
        private static readonly Dictionary<Category, string> INVESTMENT_JOINS = new Dictionary<Category, string>
        {
            { Category.FixedIncome, "FITransactions i ON i.InveID = e.InveID AND i.IsArch = 0" },
            { Category.LifeInsurance, "Policies i ON i.PoliKey = e.InveID" },
            { Category.MutualFund, "SIPPlans i ON i.SIPID = e.InveID" }
        };

        /// <summary>
        /// For each alert type, the items that can fall due: the master ID, the due date and the
        /// text of the alert.
        /// </summary>
        private static readonly Dictionary<WMAlertTypes, string> ALERT_ITEMS = new Dictionary<WMAlertTypes, string>
        {
            { WMAlertTypes.ECSDebit, "SELECT t.ECSID AS MastID, t.PropDate AS DueDate, 'ECS debit: ' || m.ECSDesc AS AlerDesc"
                + " FROM ECSTransactions t JOIN ECSMaster m ON m.ECSID = t.ECSID WHERE t.Stat IS NULL" },
            { WMAlertTypes.PremiumDue, "SELECT PoliKey AS MastID, FUPDate AS DueDate, 'Premium due: policy ' || PoliNumb AS AlerDesc"
                + " FROM Policies" },
            { WMAlertTypes.FIMaturity, "SELECT InveID AS MastID, MatuDate AS DueDate, 'Maturity: investment ' || InveID AS AlerDesc"
                + " FROM FITransactions WHERE IsArch = 0" }
        };

        private DataLib dataLibrary = null;
        #endregion

        public WMCommonFunctionsAccessDAL(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        #region Product Category
        public DataTable GetProductCategory(int productId)
        {
            return dataLibrary.ExecuteTable("SELECT * FROM ProductCategories WHERE ProdID = @ProdID",
                new DBParameters().Add("ProdID", productId));
        }
        #endregion

        #region Groups
        public DataRow GetGroupOne()
        {
            return dataLibrary.ExecuteRow("SELECT * FROM Groups WHERE GrouID = 1");
        }

        public int GetGroupAccountsCount(int groupID)
        {
            return Convert.ToInt32(dataLibrary.ExecuteScalar("SELECT COUNT(*) FROM Accounts WHERE GrouID = @GrouID",
                new DBParameters().Add("GrouID", groupID)));
        }

        public DataTable GetGroupAccounts(int groupID)
        {
            return dataLibrary.ExecuteTable("SELECT * FROM Accounts WHERE GrouID = @GrouID ORDER BY AccoID",
                new DBParameters().Add("GrouID", groupID));
        }

        public DataTable GetAccountsHavingCustIdenNumbForGroup(int groupID)
        {
            return dataLibrary.ExecuteTable("SELECT * FROM Accounts WHERE GrouID = @GrouID AND CustIdenNumb <> '' ORDER BY AccoID",
                new DBParameters().Add("GrouID", groupID));
        }
        #endregion

        #region ECS Plans
        /// <summary>
        /// Inserts the plan when ecsID is null or DBNull, else updates it; returns its ID.
        /// </summary>
        public int SaveECSPlan(object ecsID, string ecsDescription, int bankAccoID, char ecsType, double amount, char ecsFreq,
            DateTime ecsStartDate, DateTime ecsExpiryDate, object ecsCeaseDate, DateTime planDueDateFirstECS, byte debitDay,
            int ecsCategory, object investmentID, bool autoPost, int modiBy)
        {
            DataRow ecsMasterRow = GetECSMasterRow(null);
            // In the order of the ECSMaster columns; a null value is stored as DBNull.
            ecsMasterRow.ItemArray = new object[] { ecsID, ecsDescription, bankAccoID, ecsType.ToString(), amount,
                ecsFreq.ToString(), ecsStartDate, ecsExpiryDate, ecsCeaseDate, planDueDateFirstECS, debitDay, ecsCategory,
                investmentID, autoPost, modiBy };
            return SaveECSPlan(ecsMasterRow);
        }

        public int SaveECSPlan(DataRow ecsMasterRow)
        {
            return Convert.ToInt32(dataLibrary.SaveRow("ECSMaster", "ECSID", ecsMasterRow));
        }

        /// <summary>
        /// The plan's row; a null key gives a new blank row to fill.
        /// </summary>
        public DataRow GetECSMasterRow(object primaryKey)
        {
            return dataLibrary.GetMasterRow("SELECT * FROM ECSMaster WHERE ECSID = @ECSID", "ECSID", primaryKey);
        }

        /// <summary>
        /// The plan with the columns of the investment it pays into.
        /// </summary>
        public DataRow GetPlanDetails(int ecsID, int ecsCategory)
        {
            return dataLibrary.ExecuteRow("SELECT e.*, i.* FROM ECSMaster e LEFT JOIN " + INVESTMENT_JOINS[(Category)ecsCategory]
                + " WHERE e.ECSID = @ECSID", new DBParameters().Add("ECSID", ecsID));
        }

        /// <summary>
        /// The plan's debits proposed on or after the date.
        /// </summary>
        public int GetECSTransactionsCount(int ecsID, DateTime fromDate)
        {
            return Convert.ToInt32(dataLibrary.ExecuteScalar("SELECT COUNT(*) FROM ECSTransactions WHERE ECSID = @ECSID"
                + " AND date(PropDate) >= date(@FromDate)", new DBParameters().Add("ECSID", ecsID).Add("FromDate", fromDate)));
        }

        public void UpdateECSTransactionStatus(int ecsDebitTransactionID, char status)
        {
            dataLibrary.ExecuteNonQuery("UPDATE ECSTransactions SET Stat = @Stat WHERE ECSTranID = @ECSTranID",
                new DBParameters().Add("Stat", status.ToString()).Add("ECSTranID", ecsDebitTransactionID));
        }

        public void UpdateECSTransactionStatus(int ecsID, DateTime proposedDate, char status)
        {
            dataLibrary.ExecuteNonQuery("UPDATE ECSTransactions SET Stat = @Stat WHERE ECSID = @ECSID AND date(PropDate) = date(@PropDate)",
                new DBParameters().Add("Stat", status.ToString()).Add("ECSID", ecsID).Add("PropDate", proposedDate));
        }

        /// <summary>
        /// Deletes the plan and its debits; true when anything was deleted.
        /// </summary>
        public bool DeleteECS(int ecsID)
        {
            return dataLibrary.ExecuteNonQuery("DELETE FROM ECSTransactions WHERE ECSID = @ECSID; DELETE FROM ECSMaster WHERE ECSID = @ECSID",
                new DBParameters().Add("ECSID", ecsID)) > 0;
        }
        #endregion

        #region Usage Checks
        public int GetTransactionCountIn(Category category, int investmentID)
        {
            return Convert.ToInt32(dataLibrary.ExecuteScalar("SELECT COUNT(*) FROM " + TRANSACTION_TABLES[category] + " = @ID",
                new DBParameters().Add("ID", investmentID)));
        }

        public bool CheckIfTranExistsUnderBank(int bankAccoId)
        {
            return Exists("SELECT 1 FROM FITransactions WHERE BankAccoID = @ID UNION ALL SELECT 1 FROM MFTransactions WHERE BankAccoID = @ID"
                + " UNION ALL SELECT 1 FROM PremiumDeposits WHERE BankAccoID = @ID UNION ALL SELECT 1 FROM StockTransactions WHERE BankAccoID = @ID"
                + " UNION ALL SELECT 1 FROM ECSTransactions t JOIN ECSMaster m ON m.ECSID = t.ECSID WHERE m.BankAccoID = @ID", bankAccoId);
        }

        public bool CheckIfTranExistsUnderCreditCard(int creditCardId)
        {
            return Exists("SELECT 1 FROM PremiumDeposits WHERE CredCardID = @ID", creditCardId);
        }

        public bool CheckIfTranExistsUnderDematAccount(int dematAccountId)
        {
            return Exists("SELECT 1 FROM StockTransactions WHERE DemaAccoID = @ID", dematAccountId);
        }

        private bool Exists(string sql, int id)
        {
            return Convert.ToInt32(dataLibrary.ExecuteScalar("SELECT EXISTS (" + sql + ")", new DBParameters().Add("ID", id))) == 1;
        }
        #endregion

        #region Brokers and Agent
        public DataTable GetBrokers()
        {
            return dataLibrary.ExecuteTable("SELECT * FROM Brokers ORDER BY BrokName");
        }

        /// <summary>
        /// The agent row, or null when there is none.
        /// </summary>
        public DataRow GetAgentInfo()
        {
            return dataLibrary.ExecuteRow("SELECT * FROM AgentInfo ORDER BY AgenID LIMIT 1");
        }
        #endregion

        #region Alerts
        public int AlertPreviousDaysGet(WMAlertTypes alertTypeID)
        {
            return Convert.ToInt32(dataLibrary.ExecuteScalar("SELECT PrevDays FROM AlertSettings WHERE AlerTypeID = @AlerTypeID",
                new DBParameters().Add("AlerTypeID", (int)alertTypeID)));
        }

        /// <summary>
        /// 1 when alerts of the type are on, else 0.
        /// </summary>
        public int GetAlertSetting(WMAlertTypes alertTypeID, IDbTransaction transaction)
        {
            return Convert.ToInt32(dataLibrary.ExecuteScalar("SELECT IsOn FROM AlertSettings WHERE AlerTypeID = @AlerTypeID",
                new DBParameters().Add("AlerTypeID", (int)alertTypeID), transaction));
        }

        /// <summary>
        /// When the type is on, makes an alert for each of its items that falls due from today to
        /// its days ahead and has none yet; true when it made any.
        /// </summary>
        public bool GenerateAlerts(WMAlertTypes wmAlertType)
        {
            return dataLibrary.ExecuteNonQuery("INSERT OR IGNORE INTO Alerts (AlerTypeID, AlerMastID, DueDate, AlerDesc)"
                + " SELECT s.AlerTypeID, i.MastID, i.DueDate, i.AlerDesc FROM (" + ALERT_ITEMS[wmAlertType] + ") i"
                + " JOIN AlertSettings s ON s.AlerTypeID = @AlerTypeID AND s.IsOn = 1 WHERE date(i.DueDate)"
                + " BETWEEN date('now', 'localtime') AND date('now', 'localtime', '+' || s.PrevDays || ' days')",
                new DBParameters().Add("AlerTypeID", (int)wmAlertType)) > 0;
        }

        /// <summary>
        /// The alerts due between the two dates, given as text.
        /// </summary>
        public DataTable AlertTableSchemaGet(string fromDate, string toDate)
        {
            return dataLibrary.ExecuteTable("SELECT * FROM Alerts WHERE date(DueDate) BETWEEN date(@FromDate) AND date(@ToDate)"
                + " ORDER BY DueDate, AlerTypeID", new DBParameters().Add("FromDate", Convert.ToDateTime(fromDate))
                .Add("ToDate", Convert.ToDateTime(toDate)));
        }

        public void UpdateAlertStatus(WMAlertTypes alertTypeID, int AlertTypeMasterID, DateTime dueDate, WMAlertStatus status,
            IDbTransaction transaction)
        {
            dataLibrary.ExecuteNonQuery("UPDATE Alerts SET AlerStat = @AlerStat WHERE AlerTypeID = @AlerTypeID"
                + " AND AlerMastID = @AlerMastID AND date(DueDate) = date(@DueDate)", new DBParameters().Add("AlerStat", (int)status)
                .Add("AlerTypeID", (int)alertTypeID).Add("AlerMastID", AlertTypeMasterID).Add("DueDate", dueDate), transaction);
        }

        public void AlertsUpdateToNull()
        {
            dataLibrary.ExecuteNonQuery("UPDATE Alerts SET AlerStat = NULL");
        }
        #endregion

        #region Premium Schedule
        /// <summary>
        /// The premium periods of the policy, earliest first.
        /// </summary>
        public DataTable PremiumScheduleTableGet(int poliKey, IDbTransaction transaction)
        {
            return dataLibrary.ExecuteTable("SELECT PoliKey, StarDate, EndDate, PaymMode, InstPrem, AnnuPrem FROM PremiumPeriods"
                + " WHERE PoliKey = @PoliKey ORDER BY StarDate", new DBParameters().Add("PoliKey", poliKey), transaction);
        }
        #endregion
    }
}
