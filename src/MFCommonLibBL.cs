/*
 * Handles mutual-fund records: saving transactions, NAV lookups, SIP plans, folios and deletions.
 * Most of this is forwarded to one access-layer object that CreateDALInstance creates lazily and
 * the instance then reuses. Two methods compute locally. GetAverageCost walks the transactions in
 * the order the access layer returns them until their units reach a given balance, then returns
 * the unit-weighted average NettNAV of the units taken. UpdateCBUnitsOfAllTransactionsForFolio
 * rewrites each transaction's running unit total. Exceptions are rethrown unchanged.
 */
using System;
using Bralerio.Shared.VMGold.WM;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.WM;
using System.Data;
using Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM;
using Bralerio.Shared.VMGold;

namespace Bralerio.AppServices.BusinessLogic.VMGold.WM
{
    public class MFCommonLibBL
    {
        /// <summary>
        /// These constants are not used in this class.
        /// </summary>
        private const byte DIVIDEND_REINVESTMENT = 4;
        private const byte BONUS = 5;
        Bralerio.Shared.DataAccess.DataLib dataLibrary = null;
        /// <summary>
        /// Cached access object used by every forwarding method; null until CreateDALInstance first
        /// runs, then reused for the life of this instance.
        /// </summary>
        Bralerio.AppServices.DataAccess.IDAL.VMGold.WM.IMFCommonLibDAL imfCommonLibDAL = null;

        public MFCommonLibBL(Bralerio.Shared.DataAccess.DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        /// <summary>
        /// Creates the access object only when the field is null, so repeated calls are cheap and
        /// all methods share one instance over the same DataLib.
        /// </summary>
        private void CreateDALInstance()
        {
            try
            {
                if (imfCommonLibDAL == null)
                {
                        imfCommonLibDAL = new MFCommonLibAccessDAL(dataLibrary);
                }
            }
            catch
            {
                throw;
            }
        }

        #region SaveTransaction Method
        /// <summary>
        /// Gets the NAV and saves the transaction into the database.
        /// </summary>
        /// <param name="transactionRow">TransactionRow to be saved into the database</param>
        public bool SaveTransaction(DataRow transactionRow)
        {
            try
            {
                // Must precede the forward call so the cached field is populated on the first use.
                CreateDALInstance();
                return imfCommonLibDAL.SaveTransaction(transactionRow);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the NAV and saves the transaction into the database.
        /// </summary>
        /// <param name="transactionRow">TransactionRow to be saved into the database</param>
        public bool SaveTransaction(DataRow transactionRow, IDbTransaction transaction)
        {
            // Use this overload when the save must take part in a transaction the caller already
            // holds; the transaction is passed through untouched.
            try
            {
                CreateDALInstance();
                return imfCommonLibDAL.SaveTransaction(transactionRow, transaction);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the NAV and saves the transaction into the database.
        /// </summary>
        /// <param name="transactionRow">TransactionRow to be saved into the database</param>
        /// <param name="updateProceedingTransactions">Specifies whether to update the transactions proceeding to this one.
        /// </param>
        public bool SaveTransaction(DataRow transactionRow, bool updateProceedingTransactions)
        {
            // The flag is forwarded as is; what updating the later transactions involves is
            // decided by the access layer.
            try
            {
                CreateDALInstance();
                return imfCommonLibDAL.SaveTransaction(transactionRow, updateProceedingTransactions);
            }
            catch
            {
                throw;
            }
        }
        #endregion SaveTransaction Method

        #region GetConsiderNAVOf Method
        /// <summary>
        /// Gets whether to use Entry/Exit NAV for the given Fund
        /// </summary>
        /// <param name="fundID">ID of the Fund for which Entry/Exit NAV is required</param>
        /// <returns>ConsiderNAVOf value for the fund</returns>
        public int GetConsiderNAVOf(int fundID)
        {
            try
            {
                CreateDALInstance();
                return imfCommonLibDAL.GetConsiderNAVOf(fundID);
            }
            catch
            {
                throw;
            }
        }
        #endregion GetConsiderNAVOf Method

        #region GetConsiderNAVOf Method
        /// <summary>
        /// Gets whether to use Entry/Exit NAV for the given Fund
        /// </summary>
        /// <param name="fundID">ID of the Fund for which Entry/Exit NAV is required</param>
        /// <returns>ConsiderNAVOf value for the fund</returns>
        public int GetConsiderNAVOf(int fundID,IDbTransaction idbTransaction)
        {
            try
            {
                CreateDALInstance();
                // Same lookup as the overload above, but run inside the caller's transaction.
                return imfCommonLibDAL.GetConsiderNAVOf(fundID,idbTransaction);
            }
            catch
            {
                throw;
            }
        }
        #endregion GetConsiderNAVOf Method

        #region GetNAV Method
        /// <summary>
        /// Returns the NAV of the given fund for the given date.
        /// </summary>
        public double GetNAV(int fundID, DateTime date)
        {
            try
            {
                CreateDALInstance();
                return imfCommonLibDAL.GetNAV(fundID, date);
            }
            catch
            {
                throw;
            }
        }
        #endregion GetNAV Method

        /// <summary>
        /// Checks whether or not the transaction is unique before saving it
        /// </summary>
        /// <param name="transactionRow">The row to be checked for uniqueness</param>
        /// <returns>True or False depending on uniqueness of the transaction</returns>
        public bool CheckSIPTransactionUnique(DataRow transactionRow)
        {
            try
            {
                CreateDALInstance();
                // The uniqueness decision is made entirely by the access layer from the row's
                // contents.
                return imfCommonLibDAL.CheckSIPTransactionUnique(transactionRow);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the CB Unit Details for the folio
        /// </summary>
        /// <param name="folioID">ID of the Folio </param>
        /// <param name="transactionDate">Date on or before which CB unit is required</param>
        public double GetPreviousCBUnits(int folioID, DateTime transactionDate)
        {
            try
            {
                CreateDALInstance();
                return imfCommonLibDAL.GetPreviousCBUnits(folioID, transactionDate);
            }
            catch
            {
                throw;
            }
        }

        public DataRow GetSIPPlan(int sipID)
        {
            try
            {
                CreateDALInstance();
                return imfCommonLibDAL.GetSIPPlan(sipID);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetNAVsOfFund(int fundID, DateTime fromDate, DateTime toDate)
        {
            try
            {
                CreateDALInstance();
                return imfCommonLibDAL.GetNAVsOfFund(fundID, fromDate, toDate);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetTransactionsUpto(int folioID, DateTime transactionsUptoDate)
        {
            try
            {
                CreateDALInstance();
                return imfCommonLibDAL.GetTransactionsUpto(folioID, transactionsUptoDate);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Example with balanceUnits 15 and transactions of 10 units at 20 and 8 units at 25: the
        /// first row is taken whole (sum 10), the second would reach 18, so only the remaining 5
        /// units at 25 are taken and the loop stops. The average is (200 + 125) / 15 = 21.67. The
        /// result depends on the row order returned by GetTransactionsUpto.
        /// </summary>
        public double GetAverageCost(DateTime transactionUptoDate, int folioID, double balanceUnits)
        {
            DataTable transactionsUpto = null;
            DataTable newTransactionTable = null;
            DataRowCollection transactionRows = null;
            double sumOfUnits = 0;
            double units = 0;
            double tmpUnits = 0;
            double averageCost = 0;
            try
            {
                transactionsUpto = GetTransactionsUpto(folioID, transactionUptoDate);
                // When there are no transactions, 0 is returned without building the working
                // table.
                if (transactionsUpto.Rows.Count > 0)
                {
                    newTransactionTable = GetNewTransactionTable();
                    transactionRows = transactionsUpto.Rows;
                    foreach (DataRow transactionRow in transactionRows)
                    {
                        units = Convert.ToDouble(transactionRow["Units"]);
                        // The test is strict, so a row that brings the sum exactly to balanceUnits
                        // is taken whole and the loop goes on; the next row then leaves 0
                        // remaining, adds nothing and stops the loop.
                        if (sumOfUnits + units > balanceUnits)
                        {
                            tmpUnits = balanceUnits - sumOfUnits;
                            // Remaining units are zero or less once the balance is already
                            // covered, or when balanceUnits is zero or negative; nothing is added
                            // in that case.
                            if (tmpUnits > 0)
                            {
                                //Should not add the row if the difference is 0. Else it might throw errors.
                                AddToNewTransactionTable(newTransactionTable, tmpUnits, Convert.ToDouble(transactionRow["NettNAV"]));
                            }
                            break;
                        }
                        else
                        {
                            // Rows whose units keep the running sum at or below the balance are
                            // added in full, including rows with negative units.
                            AddToNewTransactionTable(newTransactionTable, units, Convert.ToDouble(transactionRow["NettNAV"]));
                        }
                        sumOfUnits += units;
                    }
                    // If no units were taken, for example with balanceUnits of 0, the table is
                    // empty and the average stays 0.
                    if (newTransactionTable.Rows.Count > 0)
                    {
                        // Both sums are computed over all rows with an empty filter, giving total
                        // cost over total units, which is the unit-weighted NettNAV.
                        averageCost = Convert.ToDouble(newTransactionTable.Compute("SUM(NettAmount)", "")) /
                            Convert.ToDouble(newTransactionTable.Compute("SUM(Units)", ""));
                    }
                    return averageCost;
                }
                else
                    return 0;
            }
            catch
            {
                throw;
            }
            finally
            {
                transactionsUpto = null;
                newTransactionTable = null;
            }
        }

        /// <summary>
        /// Only Units and NettNAV are set; the NettAmount value of the row comes from the
        /// expression column defined in GetNewTransactionTable.
        /// </summary>
        private void AddToNewTransactionTable(DataTable newTransactionTable, double units, double nettNAV)
        {
            DataRow newTransactionRow = null;
            try
            {
                newTransactionRow = newTransactionTable.NewRow();
                newTransactionRow["Units"] = units;
                newTransactionRow["NettNAV"] = nettNAV;
                newTransactionTable.Rows.Add(newTransactionRow);
            }
            catch
            {
                throw;
            }
        }

        private DataTable GetNewTransactionTable()
        {
            DataTable newTransactionTable = null;
            try
            {
                newTransactionTable = new DataTable();
                newTransactionTable.Columns.Add("Units", typeof(double));
                newTransactionTable.Columns.Add("NettNAV", typeof(double));
                // Expression column: each row's NettAmount is computed as Units times NettNAV, so
                // 5 units at 25 give 125 without any code setting it.
                newTransactionTable.Columns.Add("NettAmount", typeof(double), "Units * NettNAV");
                return newTransactionTable;
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetSIPTransactions(DataView accountsView, DateTime fromDate, DateTime toDate)
        {
            try
            {
                CreateDALInstance();
                // The accounts to include are given as a DataView and passed through, so any
                // filter on the view reaches the access layer with it.
                return imfCommonLibDAL.GetSIPTransactions(accountsView, fromDate, toDate);
            }
            catch
            {
                throw;
            }
        }

        public DateTime CheckDate(DateTime date, int fundID, DataTable holidayDateTable)
        {
            try
            {
                CreateDALInstance();
                // The date adjustment, which may use the caller's holiday table, is decided by the
                // access layer.
                return imfCommonLibDAL.CheckDate(date, fundID, holidayDateTable);
            }
            catch
            {
                throw;
            }
        }

        public DataRow GetNAVDataRow(DateTime equalToOrGreaterThanDate, int fundID)
        {
            try
            {
                CreateDALInstance();
                // The parameter name says the lookup is for a NAV row dated on or after the given
                // date; the choice of row is made by the access layer.
                return imfCommonLibDAL.GetNAVDataRow(equalToOrGreaterThanDate, fundID);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetDistinctFolios(int fundID, DateTime tillDate)
        {
            try
            {
                CreateDALInstance();
                return imfCommonLibDAL.GetDistinctFolios(fundID, tillDate);
            }
            catch
            {
                throw;
            }
        }

        public DataRow GetMFTransactionRow(object primaryKey)
        {
            try
            {
                CreateDALInstance();
                return imfCommonLibDAL.GetMFTransactionRow(primaryKey);
            }
            catch
            {
                throw;
            }
        }

        public bool CheckMFTransactionUnique(int folioID, byte tranTypeID, DateTime tranDate)
        {
            try
            {
                CreateDALInstance();
                return imfCommonLibDAL.CheckMFTransactionUnique(folioID, tranTypeID, tranDate);
            }
            catch
            {
                throw;
            }
        }

        public bool DeleteMFFolio(int folioID)
        {
            try
            {
                CreateDALInstance();
                return imfCommonLibDAL.DeleteMFFolio(folioID);
            }
            catch
            {
                throw;
            }
        }
        public bool DeleteMFAccountFundFolios(int accountID, int fundID, int userID)
        {
            try
            {
                CreateDALInstance();
                return imfCommonLibDAL.DeleteMFAccountFundFolios(accountID, fundID, userID);
            }
            catch
            {
                throw;
            }
        }

        public bool DeleteSIPPlan(int sipID)
        {
            try
            {
                CreateDALInstance();
                return imfCommonLibDAL.DeleteSIPPlan(sipID);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetFoliosOfAccount(int accountID)
        {
            try
            {
                CreateDALInstance();
                return imfCommonLibDAL.GetFoliosOfAccount(accountID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Keeps one running total across the rows in the order GetAllTransactionsOfFolio returns
        /// them and writes the total after each row. Example with units 10, null and -4: the rows
        /// receive 10, 10 and 6.
        /// </summary>
        public void UpdateCBUnitsOfAllTransactionsForFolio(int folioId)
        {
            DataTable tranTable = null;
            double cumUnits = 0.0;
            try
            {
                CreateDALInstance();
                tranTable = imfCommonLibDAL.GetAllTransactionsOfFolio(folioId);
                foreach (DataRow iRow in tranTable.Rows)
                {
                    // A null Units value adds nothing, but the row is still updated below with the
                    // current running total.
                    if(iRow["Units"] != DBNull.Value )
                    cumUnits += Bralerio.Shared.VMGold.WM.CommonLibrary.ScaleUpto3(iRow["Units"]);
                    // One update call per transaction row, identified by its TranID.
                    imfCommonLibDAL.UpdateCBUnitOfTransaction(Convert.ToInt32(iRow["TranID"]), cumUnits);
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
