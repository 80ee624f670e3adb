/*
 * Passes stock-data requests through to the Access-based data layer. Each public method builds a
 * fresh StocksCommonLibAccessDAL over the DataLib given to the constructor, calls the matching
 * method with its own arguments and returns the result unchanged. The class keeps no state besides
 * that DataLib, so calls are independent and may come in any order. Exceptions from the data layer
 * are rethrown as they are.
 */
using System;
using System.Data;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.WM;
using Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM;

namespace Bralerio.AppServices.BusinessLogic.VMGold.WM
{
    public class StocksCommonLibBL
    {
        /// <summary>
        /// Every DAL instance the methods create shares this object; it is stored as passed, with
        /// no null check.
        /// </summary>
        private Shared.DataAccess.DataLib 
            dataLibrary = null;

        public StocksCommonLibBL(Shared.DataAccess.DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        /// <summary>
        /// Passes the file path, scrip ID and exchange straight to the DAL's transfer and returns
        /// its success flag.
        /// </summary>
        public bool TransferStockPricesToWMagicDB(string mdbFilePath, 
            int scriID, int exchange)
        {
            IStocksCommonLibDAL stockDAL = null;
            try
            {
                stockDAL = 
                    new StocksCommonLibAccessDAL(dataLibrary);
                return stockDAL.TransferStockPricesToWMagicDB(
                    mdbFilePath, scriID, exchange);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Passes 0 for both scrip and exchange; StocksCommonLibAccessDAL decides what those zeros
        /// select.
        /// </summary>
        public bool TransferStockPricesToWMagicDB(
            string mdbFilePath)
        {
            IStocksCommonLibDAL stockDAL = null;
            try
            {
                stockDAL =
                    new StocksCommonLibAccessDAL(dataLibrary);
                return stockDAL.TransferStockPricesToWMagicDB(
                    mdbFilePath, 0, 0);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The date range goes through unchecked, so nothing here ensures that fromDate comes
        /// before toDate.
        /// </summary>
        public DataTable GetBhavOfScrip(int scripID,
            DateTime fromDate, DateTime toDate)
        {
            IStocksCommonLibDAL stocksCommonDAL = null;
            try
            {
                stocksCommonDAL =
                    new StocksCommonLibAccessDAL(dataLibrary);
                return stocksCommonDAL.GetBhavOfScrip(scripID,
                    fromDate, toDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                stocksCommonDAL = null;
            }
        }

        /// <summary>
        /// Forwards the account and scrip IDs unchanged to the DAL's delete and returns its flag.
        /// </summary>
        public bool DeleteStocksAccountScripTransactions(int accountID, int scripID)
        {
            IStocksCommonLibDAL stocksCommonDAL = null;
            try
            {
                stocksCommonDAL =
                    new StocksCommonLibAccessDAL(dataLibrary);
                return stocksCommonDAL.
                    DeleteStocksAccountScripTransactions(accountID, scripID);
            }
            catch
            {
                throw;
            }
            finally
            {
                stocksCommonDAL = null;
            }
        }

        /// <summary>
        /// Unlike the int exchange of TransferStockPricesToWMagicDB, exchangeID here is a byte, so
        /// callers holding an int must cast it and values are limited to 0–255.
        /// </summary>
        public double GetScripPrice(int scripID, byte exchangeID, DateTime date)
        {
            IStocksCommonLibDAL stocksCommonDAL = null;
            try
            {
                stocksCommonDAL =
                    new StocksCommonLibAccessDAL(dataLibrary);
                return stocksCommonDAL.
                    GetScripPrice(scripID, exchangeID, date);
            }
            catch
            {
                throw;
            }
            finally
            {
                stocksCommonDAL = null;
            }
        }
    }
}
