using System;
using System.Data;
using System.IO;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.WM;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM
{
    /// <summary>
    /// Data access for stock prices, their import and stock transactions.
    /// </summary>
    public class StocksCommonLibAccessDAL : IStocksCommonLibDAL
    {
        private DataLib dataLibrary = null;

        public StocksCommonLibAccessDAL(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        /// <summary>
        /// Copies the prices of the scrip on the exchange (0 for either: all) from the price file
        /// into the WM database, leaving out those already there; false when the file is missing.
        /// </summary>
        public bool TransferStockPricesToWMagicDB(string mdbFilePath, int scriID, int exchange)
        {
            if (!File.Exists(mdbFilePath))
            {
                return false;
            }
            dataLibrary.ExecuteForEachRow("INSERT OR IGNORE INTO StockPrices (ScriID, ExchID, PricDate, OpenPric, HighPric, LowPric, ClosPric)"
                + " VALUES (@ScriID, @ExchID, @PricDate, @OpenPric, @HighPric, @LowPric, @ClosPric)",
                DataLib.ExecuteFileTable(mdbFilePath, "SELECT * FROM ScripPrices WHERE (@ScriID = 0 OR ScriID = @ScriID)"
                + " AND (@ExchID = 0 OR ExchID = @ExchID)", new DBParameters().Add("ScriID", scriID).Add("ExchID", exchange)));
            return true;
        }

        /// <summary>
        /// The scrip's price rows between the dates, of every exchange.
        /// </summary>
        public DataTable GetBhavOfScrip(int scripID, DateTime fromDate, DateTime toDate)
        {
            return dataLibrary.ExecuteTable("SELECT * FROM StockPrices WHERE ScriID = @ScriID AND date(PricDate) BETWEEN date(@FromDate)"
                + " AND date(@ToDate) ORDER BY PricDate, ExchID", new DBParameters().Add("ScriID", scripID).Add("FromDate", fromDate).Add("ToDate", toDate));
        }

        /// <summary>
        /// The scrip's closing price on the exchange on the date, or on its last date before; 0
        /// when there is none.
        /// </summary>
        public double GetScripPrice(int scripID, byte exchangeID, DateTime date)
        {
            return Convert.ToDouble(dataLibrary.ExecuteScalar("SELECT ClosPric FROM StockPrices WHERE ScriID = @ScriID AND ExchID = @ExchID"
                + " AND date(PricDate) <= date(@PricDate) ORDER BY PricDate DESC LIMIT 1",
                new DBParameters().Add("ScriID", scripID).Add("ExchID", exchangeID).Add("PricDate", date)));
        }

        /// <summary>
        /// Deletes the account's transactions in the scrip; true when there were any.
        /// </summary>
        public bool DeleteStocksAccountScripTransactions(int accountID, int scripID)
        {
            return dataLibrary.ExecuteNonQuery("DELETE FROM StockTransactions WHERE AccoID = @AccoID AND ScriID = @ScriID",
                new DBParameters().Add("AccoID", accountID).Add("ScriID", scripID)) > 0;
        }
    }
}
