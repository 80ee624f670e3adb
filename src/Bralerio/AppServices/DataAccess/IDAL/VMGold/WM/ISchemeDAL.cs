/*
 * Scheme rows, looked up by ScheCode or OtheInfo, and saved against OtheInfo as an insert or
 * update.
 */
using System.Data;
using Bralerio.Shared.VMGold.WM;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.WM
{
    public interface ISchemeDAL
    {
        DataRow GetSchemeData(int schemeId);
        DataRow GetSchemeData(string otheInfo);
        void SaveSchemeData(string scheInfo, string otheInfo);
        void SaveSchemeData(string scheInfo, string otheInfo, WMEditionType wmEditionType);
    }
}
