using LabTech.Interfaces;
using System;
using System.Windows.Forms;
using GarmeVio;

namespace GarmeVio
{
#region Mysql Plugin
    #region Sync Plugin
    public class ESETLTSyncDaily : ISync
    {
        public string Name
        {
            get { return "SOLVEREN Daily Sync"; }
        }

        public void Decommision()
        {
        }

        public void Initialize(IControlCenter Host)
        {
            Global.ControlCenterHost = Host;
        }
        public void Syncronize()
        {
            // ## This is Called each cycle over the plugin executes the sync code.  ATM It's not called threaded but if you have a semi long executing syncronize them remember Current will stall.
            // ## We advise each plugin to called your own thread if you need to sit there for while.
            try
            {
                int cleanuppref = 0;
                int.TryParse(ESETLTDB.GetProperty("DBCleanup").ToString(),out cleanuppref);

                DateTime targetdate = DateTime.UtcNow.AddMonths((cleanuppref+1) * -1);

                ESETLTDB.LtQuery("DELETE FROM plugin_eset_ra_threat WHERE date_occurred < '{0}'",targetdate.ToString("yyyy-MM-dd HH:mm:ss"));
                ESETLTDB.LtQuery("DELETE FROM plugin_eset_ra_scan WHERE date_occurred < '{0}'",targetdate.ToString("yyyy-MM-dd HH:mm:ss"));
                ESETLTDB.LtQuery("DELETE FROM plugin_eset_ra_task WHERE date_received < '{0}'",targetdate.ToString("yyyy-MM-dd HH:mm:ss"));

                //send stats?
                ESETLTDB.SendStatistics();
            
            }
            catch (Exception x)
            {
                ELog.Send("EStat - " + x.Message);
                throw;
            }
        }
    }
    #endregion
#endregion
}
