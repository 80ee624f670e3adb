using System;
using System.Data;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.WM;
using Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM;

namespace Bralerio.AppServices.BusinessLogic.VMGold.WM
{
    /// <summary>
    /// Class which contains method to get the current database version
    /// </summary>
    public class VersionBL
    {
        #region Private Members
        /// <summary>
        /// Caller-owned data library; this class never disposes it.
        /// </summary>
        private DataLib dataLibrary = null;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor that initailze the dataLIb with the incoming DataLIb object
        /// </summary>
        /// <param name="dataLib">Data library object</param>
        public VersionBL(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }
        #endregion

        #region Get WM Current DB Version 
        /// <summary>
        /// Gets the current DB version of WM Database version
        /// </summary>
        /// <returns>Version Row which Contains Current Version details of WM Database</returns>
        public DataRow GetWMCurrentDBVersion()
        {
            VersionAccessDAL versionDAL = null;
            DataRow versionRow = null;

            try
            {
                // Uses the Access DAL directly, whatever the configured database type. Returns
                // null only if the DAL does.
                versionDAL = new VersionAccessDAL(dataLibrary);
                versionRow = versionDAL.GetWMCurrentDBVersion();
            }
            catch
            {
                throw;
            }
            finally
            {
                versionDAL = null;
            }

            return versionRow;
        }
        #endregion

    }
}
