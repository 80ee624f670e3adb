/*
 * Groups and accounts, ECS plans and their debits, usage checks for investments, banks, credit
 * cards and demat accounts, brokers, agent, alerts and premium schedules. GenerateAlerts fills the
 * Alerts table that AlertTableSchemaGet reads and that UpdateAlertStatus and AlertsUpdateToNull
 * change.
 */
using System;
using System.Data;
using Bralerio.Shared.VMGold.WM;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.WM
{
    public interface IWMCommonFunctionsDAL
    {
        DataTable GetProductCategory(int productId);
        DataRow GetGroupOne();
        int GetGroupAccountsCount(int groupID);
        DataTable GetGroupAccounts(int groupID);
        DataTable GetAccountsHavingCustIdenNumbForGroup(int groupID);
        /// <summary>
        /// The values fill an ECSMaster row in column order, so the parameters must follow that
        /// order; a null or DBNull ecsID inserts a plan and returns its new ID.
        /// </summary>
        int SaveECSPlan(object ecsID, string ecsDescription, int bankAccoID, char ecsType, double amount, char ecsFreq,
            DateTime ecsStartDate, DateTime ecsExpiryDate, object ecsCeaseDate, DateTime planDueDateFirstECS, byte debitDay,
            int ecsCategory, object investmentID, bool autoPost, int modiBy);
        int SaveECSPlan(DataRow ecsMasterRow);
        DataRow GetECSMasterRow(object primaryKey);
        DataRow GetPlanDetails(int ecsID, int ecsCategory);
        int GetECSTransactionsCount(int ecsID, DateTime fromDate);
        void UpdateECSTransactionStatus(int ecsDebitTransactionID, char status);
        void UpdateECSTransactionStatus(int ecsID, DateTime proposedDate, char status);
        bool DeleteECS(int ecsID);
        /// <summary>
        /// Category must be FixedIncome, LifeInsurance or MutualFund; any other value throws
        /// KeyNotFoundException.
        /// </summary>
        int GetTransactionCountIn(Category category, int investmentID);
        bool CheckIfTranExistsUnderBank(int bankAccoId);
        bool CheckIfTranExistsUnderCreditCard(int creditCardId);
        bool CheckIfTranExistsUnderDematAccount(int dematAccountId);
        DataTable GetBrokers();
        DataRow GetAgentInfo();
        int AlertPreviousDaysGet(WMAlertTypes alertTypeID);
        int GetAlertSetting(WMAlertTypes alertTypeID, IDbTransaction transaction);
        /// <summary>
        /// Makes alerts only when the type's setting is on; INSERT OR IGNORE skips alerts that
        /// already exist.
        /// </summary>
        bool GenerateAlerts(WMAlertTypes wmAlertType);
        DataTable AlertTableSchemaGet(string fromDate, string toDate);
        void UpdateAlertStatus(WMAlertTypes alertTypeID, int AlertTypeMasterID, DateTime dueDate, WMAlertStatus status,
            IDbTransaction transaction);
        void AlertsUpdateToNull();
        DataTable PremiumScheduleTableGet(int poliKey, IDbTransaction transaction);
    }
}
