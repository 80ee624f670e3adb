using System.Data;
using System;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold.WM;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.WM;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM
{
    /// <summary>
    /// Data access for groups, usage checks, brokers and agent, product categories, ECS plans, alerts and premium schedules.
    /// </summary>
    public class WMCommonFunctionsAccessDAL : IWMCommonFunctionsDAL
    {
        private DataLib dataLibrary = null;

        public WMCommonFunctionsAccessDAL(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        public DataTable GetProductCategory(int productId)
        {
            throw new NotImplementedException();
        }

        public DataRow GetGroupOne()
        {
            throw new NotImplementedException();
        }

        public int GetGroupAccountsCount(int groupID)
        {
            throw new NotImplementedException();
        }

        public DataTable GetGroupAccounts(int groupID)
        {
            throw new NotImplementedException();
        }

        public DataTable GetAccountsHavingCustIdenNumbForGroup(int groupID)
        {
            throw new NotImplementedException();
        }

        public int SaveECSPlan(object ecsID, string ecsDescription, int bankAccoID, char ecsType, double amount, char ecsFreq,
            DateTime ecsStartDate, DateTime ecsExpiryDate, object ecsCeaseDate, DateTime planDueDateFirstECS, byte debitDay,
            int ecsCategory, object investmentID, bool autoPost, int modiBy)
        {
            throw new NotImplementedException();
        }

        public int SaveECSPlan(DataRow ecsMasterRow)
        {
            throw new NotImplementedException();
        }

        public DataRow GetECSMasterRow(object primaryKey)
        {
            throw new NotImplementedException();
        }

        public DataRow GetPlanDetails(int ecsID, int ecsCategory)
        {
            throw new NotImplementedException();
        }

        public int GetECSTransactionsCount(int ecsID, DateTime fromDate)
        {
            throw new NotImplementedException();
        }

        public void UpdateECSTransactionStatus(int ecsDebitTransactionID, char status)
        {
            throw new NotImplementedException();
        }

        public void UpdateECSTransactionStatus(int ecsID, DateTime proposedDate, char status)
        {
            throw new NotImplementedException();
        }

        public bool DeleteECS(int ecsID)
        {
            throw new NotImplementedException();
        }

        public int GetTransactionCountIn(Category category, int investmentID)
        {
            throw new NotImplementedException();
        }

        public bool CheckIfTranExistsUnderBank(int bankAccoId)
        {
            throw new NotImplementedException();
        }

        public bool CheckIfTranExistsUnderCreditCard(int creditCardId)
        {
            throw new NotImplementedException();
        }

        public bool CheckIfTranExistsUnderDematAccount(int dematAccountId)
        {
            throw new NotImplementedException();
        }

        public DataTable GetBrokers()
        {
            throw new NotImplementedException();
        }

        public DataRow GetAgentInfo()
        {
            throw new NotImplementedException();
        }

        public int AlertPreviousDaysGet(WMAlertTypes alertTypeID)
        {
            throw new NotImplementedException();
        }

        public int GetAlertSetting(WMAlertTypes alertTypeID, IDbTransaction transaction)
        {
            throw new NotImplementedException();
        }

        public bool GenerateAlerts(WMAlertTypes wmAlertType)
        {
            throw new NotImplementedException();
        }

        public DataTable AlertTableSchemaGet(string fromDate, string toDate)
        {
            throw new NotImplementedException();
        }

        public void UpdateAlertStatus(WMAlertTypes alertTypeID, int AlertTypeMasterID, DateTime dueDate, WMAlertStatus status,
            IDbTransaction transaction)
        {
            throw new NotImplementedException();
        }

        public void AlertsUpdateToNull()
        {
            throw new NotImplementedException();
        }

        public DataTable PremiumScheduleTableGet(int poliKey, IDbTransaction transaction)
        {
            throw new NotImplementedException();
        }
    }
}
