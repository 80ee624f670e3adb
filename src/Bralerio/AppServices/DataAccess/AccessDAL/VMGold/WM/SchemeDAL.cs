using System.Data;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold.WM;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.WM;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM
{
    /// <summary>
    /// Data access for schemes.
    /// </summary>
    public class SchemeDAL : ISchemeDAL
    {
        private DataLib dataLibrary = null;

        public SchemeDAL(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        public DataRow GetSchemeData(int schemeId)
        {
            return dataLibrary.ExecuteRow("SELECT * FROM Schemes WHERE ScheCode = @ScheCode", new DBParameters().Add("ScheCode", schemeId));
        }

        /// <summary>
        /// The scheme that the scheme data was stored against this other-info text.
        /// </summary>
        public DataRow GetSchemeData(string otheInfo)
        {
            return dataLibrary.ExecuteRow("SELECT * FROM Schemes WHERE OtheInfo = @OtheInfo", new DBParameters().Add("OtheInfo", otheInfo));
        }

        public void SaveSchemeData(string scheInfo, string otheInfo)
        {
            SaveSchemeData(scheInfo, otheInfo, null);
        }

        public void SaveSchemeData(string scheInfo, string otheInfo, WMEditionType wmEditionType)
        {
            SaveSchemeData(scheInfo, otheInfo, (int)wmEditionType);
        }

        /// <summary>
        /// Stores the scheme data against the other info, as a new scheme or over the one stored
        /// there; a null edition leaves the recorded one.
        /// </summary>
        private void SaveSchemeData(string scheInfo, string otheInfo, object editType)
        {
            dataLibrary.ExecuteNonQuery("INSERT INTO Schemes (ScheInfo, OtheInfo, EditType) VALUES (@ScheInfo, @OtheInfo, @EditType)"
                + " ON CONFLICT (OtheInfo) DO UPDATE SET ScheInfo = excluded.ScheInfo, EditType = COALESCE(excluded.EditType, EditType)",
                new DBParameters().Add("ScheInfo", scheInfo).Add("OtheInfo", otheInfo).Add("EditType", editType));
        }

        /// <summary>
        /// The scheme's row; a null key gives a new blank row to fill.
        /// </summary>
        public DataRow GetMasterRow(object primaryKey)
        {
            return dataLibrary.GetMasterRow("SELECT * FROM Schemes WHERE ScheCode = @ScheCode", "ScheCode", primaryKey);
        }

        /// <summary>
        /// Inserts the row when its ScheCode is DBNull, else updates that scheme; true when saved.
        /// </summary>
        public bool SaveMaster(DataRow masterRow)
        {
            return dataLibrary.SaveRow("Schemes", "ScheCode", masterRow) != null;
        }
    }
}
