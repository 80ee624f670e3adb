/*
 * Checks the account limit on the test database. With three accounts the limit is not reached and
 * the message stays empty; a fourth account makes IsReachMaxCount return true with a message
 * naming 4 accounts.
 */
using Bralerio.AppServices.BusinessLogic.VMGold.WM;
using Xunit;

namespace WM.Tests
{
    public class AccountsTests : DatabaseTest
    {
        [Fact]
        public void AccountLimit_IsReachedAtTheAllowedCount()
        {
            AccountsCommonLibBL accounts = new AccountsCommonLibBL(DataLib);
            string message = "";
            Sql("INSERT INTO Accounts (AccoName) VALUES ('A'), ('B'), ('C')");

            Assert.False(accounts.IsReachMaxCount(ref message));
            Assert.Equal("", message);
            Assert.True(accounts.IsPortFolioExists(3));
            Assert.False(accounts.IsPortFolioExists(4));

            // The fourth row brings the count up to the allowed total of 4, and
            // WMCommonFunctionsBL reports the same count and limit.
            Sql("INSERT INTO Accounts (AccoName) VALUES ('D')");
            Assert.True(accounts.IsReachMaxCount(ref message));
            Assert.Contains("4 accounts", message);
            Assert.Equal(4, accounts.GetAccountsCount());
            Assert.Equal(4, accounts.GetTotalAccountsAllowed());
            Assert.Equal(4, new WMCommonFunctionsBL(DataLib).GetAccountsCount());
            Assert.Equal(4, new WMCommonFunctionsBL(DataLib).GetTotalAccountsAllowed());
        }
    }
}
