using System;
using System.Data;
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
            throw new NotImplementedException();
        }

        public DataRow GetSchemeData(string otheInfo)
        {
            throw new NotImplementedException();
        }

        public void SaveSchemeData(string scheInfo, string otheInfo)
        {
            throw new NotImplementedException();
        }

        public void SaveSchemeData(string scheInfo, string otheInfo, WMEditionType wmEditionType)
        {
            throw new NotImplementedException();
        }

        public DataRow GetMasterRow(object primaryKey)
        {
            throw new NotImplementedException();
        }

        public bool SaveMaster(DataRow masterRow)
        {
            throw new NotImplementedException();
        }
    }
}
