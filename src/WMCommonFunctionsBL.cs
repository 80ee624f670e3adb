using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using Microsoft.Win32;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold.WM;
using Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.WM;

namespace Bralerio.AppServices.BusinessLogic.VMGold.WM
{
    /// <summary>
    /// WM Common Library
    /// </summary>
    public class WMCommonFunctionsBL
    {
        #region Private Members

        /// <summary>
        /// Data-source keys and registry names; only DATASOURCE_KEY_SS is used in this class.
        /// </summary>
        private const string DATASOURCE_KEY_FM = "VMGSys";
        private const string DATASOURCE_KEY_VMPro = "VMPro";
        private const string SS_REG_KEY_NAME = @"HKEY_LOCAL_MACHINE\SOFTWARE\BRALERIO\VISUAL MAGIC GOLD\SMALLSAVINGS";
        private const string SS_REG_VALUE_NAME = "SQLSERVERNAME";
        private const string DATASOURCE_KEY_SS = "VMProSS";
        private const string DATASOURCE_KEY_MI = "MI";
        private const string KEY_MSMQ = "BRIRIDOR";

        private DataLib dataLibrary = null;

        /// <summary>
        /// Built lazily on first use and then reused for the life of this instance, so every call
        /// shares one DAL.
        /// </summary>
        private IWMCommonFunctionsDAL iWMCommonLibFunctionsDAL = null;
        #endregion
        #region Contructors
        public WMCommonFunctionsBL(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }
        #endregion

        #region Product Category
        /// <summary>
        /// Gets the product category
        /// </summary>
        /// <param name="productId">Product Id</param>
        /// <returns>A datatable which contains the product categories</returns>
        public DataTable GetProductCategory(int productId)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return iWMCommonLibFunctionsDAL.GetProductCategory(productId);
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Creates reference to WMCommonFunctionsAccessDAL Class
        /// </summary>
        private void CreateCommonFunctionAccessDAL()
        {
            try
            {
                // Only a null check, with no locking, so two threads calling at once could each
                // create a DAL.
                if (iWMCommonLibFunctionsDAL == null)
                {
                    iWMCommonLibFunctionsDAL =
                        new WMCommonFunctionsAccessDAL(dataLibrary);
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region Get Group One Data

        /// <summary>
        /// Get Group One Data
        /// </summary>
        /// <returns>returns group one data</returns>
        public DataRow GetGroupOne()
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return iWMCommonLibFunctionsDAL.GetGroupOne();
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region GetGroupAccountsCount
        /// <summary>
        /// Get Group Accounts Count 
        /// </summary>
        /// <param name="groupID">
        /// Group Id 
        /// </param>
        /// <returns>
        /// Returns the total count
        /// </returns>
        public int GetGroupAccountsCount(int groupID)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return iWMCommonLibFunctionsDAL.GetGroupAccountsCount(groupID);
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region GetGroupAccounts

        /// <summary>
        /// Gets the accounts of a group
        /// </summary>
        /// <param name="groupID">Group Id</param>
        /// <returns>A datatable which contains the group accounts</returns>
        public DataTable GetGroupAccounts(int groupID)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return iWMCommonLibFunctionsDAL.GetGroupAccounts(groupID);
            }
            catch 
            {
                throw;
            }
        }

        #endregion

        #region SaveECSPlan
        /// <summary>
        /// Saves ECSPlanData
        /// </summary>
        /// <param name="ecsID"> E C S I D</param>
        /// <param name="ecsDescription"> E C S Description</param>
        /// <param name="bankAccoID"> Bank Acco I D</param>
        /// <param name="ecsType"> E C S Type</param>
        /// <param name="amount"> Amount</param>
        /// <param name="ecsFreq"> E C S Freq</param>
        /// <param name="ecsStartDate"> E C S Start Date</param>
        /// <param name="ecsExpiryDate"> E C S Expiry Date</param>
        /// <param name="ecsCeaseDate"> E C S Cease Date</param>
        /// <param name="planDueDateFirstECS"> Plan Due Date First E C S</param>
        /// <param name="debitDay"> Debit Day</param>
        /// <param name="ecsCategory"> E C S Category</param>
        /// <param name="investmentID"> Investment I D</param>
        /// <param name="autoPost"> Auto Post</param>
        /// <param name="modiBy"> Modi By</param>
        /// <returns>E C S Plan ID</returns>
        public int SaveECSPlan(object ecsID, string ecsDescription, int bankAccoID, 
            char ecsType, double amount, char ecsFreq, DateTime ecsStartDate, DateTime 
            ecsExpiryDate, object ecsCeaseDate, DateTime planDueDateFirstECS, byte debitDay, 
            int ecsCategory, object investmentID, bool autoPost, int modiBy)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return iWMCommonLibFunctionsDAL.SaveECSPlan(ecsID, ecsDescription, bankAccoID, ecsType, 
                    amount, ecsFreq, ecsStartDate, ecsExpiryDate, ecsCeaseDate, planDueDateFirstECS, 
                    debitDay, ecsCategory, investmentID, autoPost, modiBy);
            }
            catch
            {
                throw;
            }
        }

        public void UpdateECSTransactionStatus(int ecsDebitTransactionID, char status)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                iWMCommonLibFunctionsDAL.UpdateECSTransactionStatus(ecsDebitTransactionID, status);
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region GetPlanDetails

        public DataRow GetPlanDetails(int ecsID, int ecsCategory)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return iWMCommonLibFunctionsDAL.GetPlanDetails(ecsID, ecsCategory);
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region GetTransactionCountIn
        public int GetTransactionCountIn(Category category, int investmentID)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return iWMCommonLibFunctionsDAL.GetTransactionCountIn(category, investmentID);
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region UpdateECSTransactionStatus

        public void UpdateECSTransactionStatus(int ecsID, DateTime proposedDate, char status)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                iWMCommonLibFunctionsDAL.UpdateECSTransactionStatus(ecsID, proposedDate, status);
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region GetECSTransactionsCount
        public int GetECSTransactionsCount(int ecsID, DateTime fromDate)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return iWMCommonLibFunctionsDAL.GetECSTransactionsCount(ecsID, fromDate);
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region IsPensionPlan
        /// <summary>
        /// This function check for pension plans
        /// </summary>
        /// <param name="productId">Product Id</param>
        /// <returns>true if the product is a pension plan, else false</returns>
        public bool IsPensionPlan(int productId)
        {
            bool isPensionPlan = false;
            DataTable parentCategoryDetailsTable = null;
            try
            {
                //Get details of the categories to which the product belongs.
                parentCategoryDetailsTable = GetProductCategory(productId);

                //Do a lookup in the parentCategoryDetailsTable, using product group Id to determine
                //if the product falls under the category of "PENSION"
                DataRow[] rows = parentCategoryDetailsTable.Select("ProdGrouID = " + Convert.ToByte(ProductCategory.PensionContri)
                    + " OR ProdGrouID = " + Convert.ToByte(ProductCategory.PensionWithdraw));


                // Any single match in either pension group, contribution or withdrawal, marks the
                // product as a pension plan.
                if (rows.Length > 0)
                {
                    isPensionPlan = true;
                }


            }
            finally
            {
                parentCategoryDetailsTable = null;
            }
            return isPensionPlan;
        }

        #endregion

        #region AlertsPreviousDaysGet

        /// <summary>
        /// AlertsPreviousDaysGet
        /// </summary>
        /// <param name="alertTypeID">
        /// Alert Type ID
        /// </param>
        /// <returns>
        /// Returns AlertPreviousDays for the given AlertType
        /// </returns>
        public int AlertPreviousDaysGet(WMAlertTypes alertTypeID)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return iWMCommonLibFunctionsDAL.AlertPreviousDaysGet(alertTypeID);
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region Update Alert Status

        /// <summary>
        /// Update Alert Status
        /// </summary>
        /// <param name="alertTypeID">
        /// Alert Type ID
        /// </param>
        /// <param name="AlertTypeMasterID">
        /// Alert Master ID
        /// </param>
        /// <param name="dueDate">
        /// Due Date
        /// </param>
        /// <param name="status">
        /// Alert Status
        /// </param>
        /// <param name="transaction">
        /// Transaction Object
        /// </param>
        public void UpdateAlertStatus(WMAlertTypes alertTypeID, int AlertTypeMasterID, DateTime dueDate,
            WMAlertStatus status, IDbTransaction transaction) 
        {
            try 
            {
                    CreateCommonFunctionAccessDAL();
                    iWMCommonLibFunctionsDAL.UpdateAlertStatus(alertTypeID, AlertTypeMasterID, 
                    dueDate, status, transaction);
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region DeleteECS
        /// <summary>
        /// Deletes ECS by ECS Id
        /// </summary>
        /// <param name="ecsID">ECS ID</param>
        public bool DeleteECS(int ecsID)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return iWMCommonLibFunctionsDAL.DeleteECS(ecsID);
            }
            catch
            {
                throw;
            }
        }
        #endregion
       
        #region Premium Schedule Table Get
        /// <summary>
        /// Expands each enquiry row into one schedule row per due date, from StarDate up to and
        /// including EndDate. Rows are accepted as they are added, so the result has no pending
        /// changes.
        /// </summary>
        public DataTable PremiumScheduleTableGet(int poliKey, IDbTransaction transaction)
        {
            DataTable enquiryTable = null;
            DataRow insertRow = null;
            DataTable premiumScheduleTable = null;
            DateTime premiumStartDate;
            PolicyCommonLibBL policyCommonLibBL = null;


            try
            {
                CreateCommonFunctionAccessDAL();
                enquiryTable = iWMCommonLibFunctionsDAL.PremiumScheduleTableGet(poliKey, transaction);

                premiumScheduleTable = new DataTable("PremiumScheduleTable");

                premiumScheduleTable.Columns.Add("PoliKey", typeof(System.Int32));
                premiumScheduleTable.Columns.Add("DueDate", typeof(DateTime));
                premiumScheduleTable.Columns.Add("PaymMode", typeof(char));
                premiumScheduleTable.Columns.Add("InstPrem", typeof(double));
                premiumScheduleTable.Columns.Add("AnnuPrem", typeof(double));
                premiumScheduleTable.AcceptChanges();

                policyCommonLibBL = new PolicyCommonLibBL(dataLibrary);
                foreach (DataRow row in enquiryTable.Rows)
                {

                    // Dates are read with Convert, so a DBNull StarDate or EndDate throws
                    // InvalidCastException.
                    premiumStartDate = Convert.ToDateTime(row["StarDate"]);

                    while (premiumStartDate <= Convert.ToDateTime(row["EndDate"]))
                    {
                        // A blank payment mode is written back into the enquiry row as "Y" so that
                        // every schedule row, the step lookup and the single-premium check below
                        // see a value.
                        if (row["PaymMode"] == System.DBNull.Value || row["PaymMode"] == null || row["PaymMode"].ToString().Trim() == "")
                        {
                            row["PaymMode"] = "Y";
                        }

                        insertRow = premiumScheduleTable.NewRow();
                        insertRow["PoliKey"] = row["PoliKey"];
                        insertRow["DueDate"] = premiumStartDate;
                        insertRow["PaymMode"] = row["PaymMode"];
                        insertRow["InstPrem"] = row["InstPrem"];
                        insertRow["AnnuPrem"] = row["AnnuPrem"];

                        premiumScheduleTable.Rows.Add(insertRow);
                        premiumScheduleTable.AcceptChanges();

                        // The month step comes from GetModeDiviFact. If it returns 0 or a negative
                        // number, the date never passes EndDate and the loop never ends, unless
                        // the mode is "S".
                        premiumStartDate = premiumStartDate.AddMonths(policyCommonLibBL.GetModeDiviFact(row["PaymMode"].ToString()));

                        // Mode "S" produces exactly one due date, whatever the date range.
                        if (row["PaymMode"].ToString() == "S") break;
                    }
                }

            }
            catch 
            {
                throw;
            }
            finally
            {
                policyCommonLibBL = null;
            }
            return premiumScheduleTable;

        }
            #endregion

        #region AlertTableSchemaGet
        /// <summary>
        /// AlertTableSchemaGet
        /// </summary>
        /// <param name="fromDate">
        /// From Date string
        /// </param>
        /// <param name="toDate">
        /// To Dtae String
        /// </param>
        /// <returns>
        /// Returns AlertGrid DataTable
        /// </returns>
        public DataTable AlertTableSchemaGet(string fromDate, string toDate)
        {
            // Unlike its neighbours, this and the next two methods have no try/catch, but
            // exceptions still reach the caller in the same way.
            CreateCommonFunctionAccessDAL();
            return iWMCommonLibFunctionsDAL.AlertTableSchemaGet(fromDate, toDate);
        }

        #endregion

        #region AlertSettingGet
        /// <summary>
        /// AlertSettingGet
        /// </summary>
        /// <param name="alertTypeID">
        /// Alert TypeID
        /// </param>
        /// <param name="transaction">
        /// IDbTransaction Object
        /// </param>
        /// <returns>
        /// Returns Alert Setting for the give AlertTypeID
        /// </returns>
        public int AlertSettingGet(WMAlertTypes alertTypeID, IDbTransaction transaction)
        {
            CreateCommonFunctionAccessDAL();
            return iWMCommonLibFunctionsDAL.GetAlertSetting(alertTypeID, transaction);
        }

        #endregion

        #region GenerateAlerts
        /// <summary>
        /// GenerateAlerts
        /// </summary>
        /// <param name="wmAlertType">
        /// WM AlertType
        /// </param>
        public bool GenerateAlerts(WMAlertTypes wmAlertType)
        {
            CreateCommonFunctionAccessDAL();
            return iWMCommonLibFunctionsDAL.GenerateAlerts(wmAlertType);
            
        }

        #endregion

        #region GetBrokers
        /// <summary>
        /// Get Brokers
        /// </summary>
        /// <returns>Returns Broker Data Table</returns>
        public DataTable GetBrokersTable()
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return iWMCommonLibFunctionsDAL.GetBrokers();
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region SaveECSPlan
        /// <summary>
        /// Saves ECSPlanData
        /// </summary>
        /// <param name="ecsMasterRow"> E C S Master Row</param>
        /// <returns>Returns an integer</returns>
        public int SaveECSPlan(DataRow ecsMasterRow)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return iWMCommonLibFunctionsDAL.SaveECSPlan(ecsMasterRow);
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region GetECSMasterRow
        /// <summary>
        /// Gets the ECS Master(Application) data from the database
        /// </summary>
        /// <param name="primaryKey">ECS ID</param>
        /// <returns>A DataRow that contains ECS Master(Application) data</returns>
        public DataRow GetECSMasterRow(Object primaryKey)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return iWMCommonLibFunctionsDAL.GetECSMasterRow(primaryKey);
            }
            catch 
            {
                throw;
            }
        }
        #endregion

        #region AlertsUpdateToNull
        /// <summary>
        /// AlertsUpdateToNull
        /// </summary>
        public void AlertsUpdateToNull()
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                iWMCommonLibFunctionsDAL.AlertsUpdateToNull();
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region CheckIfTranExistsUnderBank
        /// <summary>
        /// Checks if bank transaction exists.
        /// </summary>
        /// <param name="bankAccoId">Bank account id</param>
        /// <returns>true if transaction exists, else returns false.</returns>
        public bool CheckIfTranExistsUnderBank(int bankAccoId)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return iWMCommonLibFunctionsDAL.CheckIfTranExistsUnderBank(bankAccoId);
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region CheckIfTranExistsUnderCreditCard
        /// <summary>
        ///  Checks if credit card transaction exists.
        /// </summary>
        /// <param name="creditCardId">Credit card id</param>
        /// <returns>true if transaction exists, else returns false</returns>
        public bool CheckIfTranExistsUnderCreditCard(int creditCardId)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return iWMCommonLibFunctionsDAL.CheckIfTranExistsUnderCreditCard(creditCardId);
            }
            catch
            {
                throw;
            }
        }
        #endregion
        #region CheckIfTranExistsUnderDematAccount
        public bool CheckIfTranExistsUnderDematAccount(int dematAccountId)
        {
            try
            {
                CreateCommonFunctionAccessDAL();
                return iWMCommonLibFunctionsDAL.CheckIfTranExistsUnderDematAccount(dematAccountId);
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region IsValidApplicationMappedPath
        /// <summary>
        /// Checks for proper path configuration for the application whether the folder or DBName is configured properly
        /// </summary>
        /// <param name="selectedRow">datarow of the selected application</param>
        /// <returns>true if the database or the folder exists else false</returns>
        public bool IsValidApplicationMappedPath(DataRow selectedRow)
        {
            bool isFolderPathExists = true;
            DataLib tempDataLibrary = null;
            String ConfigFilePath = "";

            try
            {
                ConfigFilePath = ConfigurationSettings.AppSettings["ConfigFilePath"];
                // A missing ApplPath is always invalid; both ApplType branches return false.
                if (selectedRow["ApplPath"] == null || selectedRow["ApplPath"] == DBNull.Value)
                {
                    if (Convert.ToByte(selectedRow["ApplType"]) == 3)
                    {
                        return false;                       
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // Type 3 applications are checked by opening a connection through the SS
                    // data-source key rather than by looking for a folder. ApplPath itself is not
                    // used in that check.
                    if (Convert.ToByte(selectedRow["ApplType"]) == 3)
                    {
                        try
                        {
                            tempDataLibrary = new DataLib();
                            tempDataLibrary.DataSourceKey = DATASOURCE_KEY_SS;
                            tempDataLibrary.ConfigFilePath = ConfigFilePath;
                            tempDataLibrary.GetConnection();
                        }
                        catch
                        {
                            // Any connection failure means not configured; the exception is
                            // swallowed. finally still disposes the temporary library.
                            return false;                            
                        }
                        finally
                        {
                            if (tempDataLibrary != null)
                            {
                                tempDataLibrary.Dispose();
                                tempDataLibrary = null;
                            }
                        }
                    }
                    else
                    {
                        // Other types need ApplPath to be an existing directory; a file path or
                        // relative path is resolved by Directory.Exists against the process
                        // working directory.
                        if (!System.IO.Directory.Exists(selectedRow["ApplPath"].ToString()))
                        {
                            return false;
                        }
                    }
                }

            }
            catch
            {
                throw;
            }

            // Reached only when the check passed; it is never set to false.
            return isFolderPathExists;
        }

        #endregion

        #region Get Accounts Count
        /// <summary>
        /// Gets the total number of accounts 
        /// </summary>
        /// <returns>Returns an Integer value for accounts count</returns>
        public int GetAccountsCount()
        {
            IAccountsCommonLibDAL accCommLibDAL = null;
            try
            {
                // Account counts come from a separate accounts DAL built per call, not from the
                // cached common-functions DAL.
                accCommLibDAL = new AccountsCommonLibAccessDAL(dataLibrary);
                return accCommLibDAL.GetAccountsCount();
            }
            catch
            {
                throw;
            }
            finally
            {
                accCommLibDAL = null;
            }
        }
        #endregion

        #region Get TotalAccounts Allowed
        /// <summary>
        /// Get the total accounts allowed
        /// </summary>
        /// <returns>Returns an Integer value for total accounts allowed</returns>
        public int GetTotalAccountsAllowed()
        {
            IAccountsCommonLibDAL accCommLibDAL = null;
            try
            {
                accCommLibDAL = new AccountsCommonLibAccessDAL(dataLibrary);
                return accCommLibDAL.GetTotalAccountsAllowed();
            }
            catch
            {
                throw;
            }
            finally
            {
                accCommLibDAL = null;
            }
        }
        #endregion

        #region Get Agent Info
        /// <summary>
        /// This method returns the agent information.
        /// If there is an entry in the table, This method will return a full row of data in the table, 
        /// which contains info about the agent.
        /// If there is no entry, It would return null
        /// </summary>
        /// <returns>A datarow with agent information</returns>
        public DataRow GetAgentInfo()
        {
            DataRow agentRow = null;
            try
            {
                
                CreateCommonFunctionAccessDAL();
                agentRow = iWMCommonLibFunctionsDAL.GetAgentInfo();
            }
            catch
            {
                throw;
            }

            return agentRow;
        }
        #endregion
        #region GetAccountsHavingCustIdenNumbForGroup
        public DataTable GetAccountsHavingCustIdenNumbForGroup(int groupID)
        {
            DataTable resultDT = null;

            try
            {
                CreateCommonFunctionAccessDAL();
                resultDT = iWMCommonLibFunctionsDAL.GetAccountsHavingCustIdenNumbForGroup(groupID);
                
            }
            catch
            {
                throw;
            }
            return resultDT;
        }

        #endregion
    }
}
