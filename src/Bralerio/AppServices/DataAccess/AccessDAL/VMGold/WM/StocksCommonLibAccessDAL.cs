using System.Data;
using System;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.WM;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM
{
    /// <summary>
    /// Data access for stock prices and their import.
    /// </summary>
    public class StocksCommonLibAccessDAL : IStocksCommonLibDAL
    {
        private DataLib dataLibrary = null;

        public StocksCommonLibAccessDAL(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        public bool TransferStockPricesToWMagicDB(string mdbFilePath, int scriID, int exchange)
        {
            throw new NotImplementedException();
        }

        public DataTable GetBhavOfScrip(int scripID, DateTime fromDate, DateTime toDate)
        {
            throw new NotImplementedException();
        }

        public double GetScripPrice(int scripID, byte exchangeID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public bool DeleteStocksAccountScripTransactions(int accountID, int scripID)
        {
            throw new NotImplementedException();
        }
    }
}
