/*
 * Stock prices, their import from a price file, and deletion of an account's transactions in one
 * scrip.
 */
using System;
using System.Data;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.WM
{
    public interface IStocksCommonLibDAL
    {
        bool TransferStockPricesToWMagicDB(string mdbFilePath, int scriID, int exchange);
        DataTable GetBhavOfScrip(int scripID, DateTime fromDate, DateTime toDate);
        double GetScripPrice(int scripID, byte exchangeID, DateTime date);
        bool DeleteStocksAccountScripTransactions(int accountID, int scripID);
    }
}
