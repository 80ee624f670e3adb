using System.Data;
using Bralerio.Shared.DataAccess;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM
{
    /// <summary>
    /// Reads the version of the WM database.
    /// </summary>
    public class VersionAccessDAL
    {
        private DataLib dataLibrary = null;

        public VersionAccessDAL(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        /// <summary>
        /// The newest row of the version table, or null when it has none.
        /// </summary>
        public DataRow GetWMCurrentDBVersion()
        {
            DataTable versionTable = new CommonFunctionsAccessDAL(dataLibrary).GetCurrentDBVersion();
            return versionTable.Rows.Count > 0 ? versionTable.Rows[0] : null;
        }
    }
}
