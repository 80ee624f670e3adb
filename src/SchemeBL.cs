using System.Data;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.WM;
using Bralerio.Shared.VMGold.WM;

namespace Bralerio.AppServices.BusinessLogic.VMGold.WM
{
    /// <summary>
    /// Business-logic wrapper over the scheme data layer; each call builds a fresh SchemeDAL over
    /// the shared data library, so no DAL state carries between calls.
    /// </summary>
    public class SchemeBL
    {
        #region Private Members

        /// <summary>
        /// Supplied by the caller and never created or disposed here; every SchemeDAL this class
        /// builds shares it.
        /// </summary>
        private DataLib dataLibrary = null;

        #endregion

        #region Public Methods

        #region Constructor

        public SchemeBL(DataLib datalib)
        {
            this.dataLibrary = datalib;
        }

        #endregion

        #region GetSchemeData
        /// <summary>
        /// Gets Scheme Code Master Row
        /// </summary>
        /// <param name="schemeId"> 
        /// Scheme Code
        /// </param>
        /// <returns>
        /// Return Value:
        /// Returns Scheme Code Master Row
        /// </returns>
        public DataRow GetSchemeData(int schemeId)
        {
            ISchemeDAL schemDAL = null;

            try
            {
                // A new DAL per call keeps the methods independent of each other; the reference is
                // cleared in finally.
                schemDAL = new SchemeDAL(this.dataLibrary);
                return schemDAL.GetSchemeData(schemeId);
            }
            catch
            {
                // Rethrows with the original stack trace, so callers see the data-layer failure
                // unchanged.
                throw;
            }
            finally
            {
                schemDAL = null;
            }
        }


        /// <summary>
        /// Gets Scheme Code Master Row
        /// </summary>
        /// <param name="otheInfo">
        /// Scheme Code
        /// </param>
        /// <returns>
        /// Return Value:
        /// Returns Scheme Code Master Row
        /// </returns>
        public DataRow GetSchemeData(string otheInfo) 
        {
            ISchemeDAL schemDAL = null;

            try
            {
                schemDAL = new SchemeDAL(this.dataLibrary);
                // Same lookup as the integer overload, but keyed on a string; the chosen DAL
                // overload decides how that string is read.
                return schemDAL.GetSchemeData(otheInfo);
            }
            catch
            {
                throw;
            }
            finally
            {
                schemDAL = null;
            }
        }
        #endregion

        #region Save Scheme Data
        /// <summary>
        /// Saves Scheme data
        /// </summary>
        /// <param name="scheInfo">
        /// Scheme Data
        /// </param>
        /// <param name="otheInfo">
        /// Investment Data
        /// </param>
        public void SaveSchemeData(string scheInfo, string otheInfo)
        {
            ISchemeDAL schemDAL = null;

            try
            {
                schemDAL = new SchemeDAL(this.dataLibrary);
                // Passes both strings through untouched; any parsing or validation happens in the
                // DAL.
                schemDAL.SaveSchemeData(scheInfo, otheInfo);
            }
            catch
            {
                throw;
            }
            finally
            {
                schemDAL = null;
            }
        }
        #endregion

        #region Save Scheme Data
        /// <summary>
        /// Saves Scheme data
        /// </summary>
        /// <param name="scheInfo">
        /// Scheme Data
        /// </param>
        /// <param name="otheInfo">
        /// Investment Data
        /// </param>
        public void SaveSchemeData(string scheInfo, string otheInfo, WMEditionType wmEditionType)
        {
            ISchemeDAL schemDAL = null;

            try
            {
                schemDAL = new SchemeDAL(this.dataLibrary);
                // Edition-aware overload; the edition value is forwarded so the DAL can vary what
                // it saves.
                schemDAL.SaveSchemeData(scheInfo, otheInfo, wmEditionType);
            }
            catch
            {
                throw;
            }
            finally
            {
                schemDAL = null;
            }
        }
        
        /// <summary>
        /// Gets Scheme Code Master Row
        /// </summary>
        /// <param name="primaryKey"> 
        /// Scheme Code
        /// </param>
        /// <returns>
        /// Return Value:
        /// Returns Scheme Code Master Row
        /// </returns>
        public DataRow GetMasterRow(object primaryKey)
        {
            // Typed as the concrete SchemeDAL rather than ISchemeDAL, because GetMasterRow and
            // SaveMaster are called on the class itself.
            SchemeDAL schemeDAL = null;

            try
            {
                schemeDAL = new SchemeDAL(this.dataLibrary);
                return schemeDAL.GetMasterRow(primaryKey);
            }
            catch
            {
                throw;
            }
            finally
            {
                schemeDAL = null;
            }
        }
        #endregion

        #region Save Scheme Master Data
        /// <summary>
        /// Saves Scheme data
        /// </summary>
        /// <param name="masterRow">
        /// Scheme Data
        /// </param>
        public bool SaveMaster(DataRow masterRow)
        {
            SchemeDAL schemeDAL = null;

            try
            {
                schemeDAL = new SchemeDAL(this.dataLibrary);
                // Returns the DAL's success flag as is; a false result is not turned into an
                // exception.
                return schemeDAL.SaveMaster(masterRow);
            }
            catch
            {
                throw;
            }
            finally
            {
                schemeDAL = null;
            }
        }
        #endregion

        #endregion
    }
}
