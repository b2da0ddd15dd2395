/*
 * Runs the plugin's daily maintenance through the host's ISync contract. Initialize stores the
 * host in shared Global state, and Syncronize deletes threat, scan and task rows older than a
 * cutoff taken from the DBCleanup property, logs what it did, then calls DB.SendStatistics. Any
 * exception in that pass is logged with its message and not rethrown.
 */
using System;

using LabTech.Interfaces;

namespace GarmeVio {

    public class LTSyncDaily : LabTech.Interfaces.ISync {

        public String Name {
            get { return "SOLVEREN Daily Sync"; }
        }

        public void Decommision(){ }

        public void Initialize(LabTech.Interfaces.IControlCenter Host) {
            Global.ControlCenterHost = Host;
        }

        public void Syncronize() {
            try {
                int cleanup = 0;
                // If the property is not a number, TryParse leaves cleanup at 0, so the cutoff is
                // one month back.
                int.TryParse(DB.GetProperty("DBCleanup").ToString(), out cleanup);

                ELog.Send("Starting 24 hour maintenance...");

                //Purge old entries
                DateTime dt = DateTime.UtcNow;
                // Goes back cleanup+1 whole months, so DBCleanup=2 removes rows older than three
                // months.
                dt = dt.AddMonths((cleanup + 1) * -1);
                string cleanupDate = dt.ToString("yyyy-MM-dd HH:mm:ss");

                DB.Query("DELETE FROM plugin_eset_ra_threat WHERE date_occurred < '{0}'", cleanupDate);
                DB.Query("DELETE FROM plugin_eset_ra_scan WHERE date_occurred < '{0}'", cleanupDate);
                DB.Query("DELETE FROM plugin_eset_ra_task WHERE date_received < '{0}'", cleanupDate);

                // The log gives the span as (cleanup+1)*30 days, so 2 is reported as 90 days even
                // though the cutoff used calendar months.
                ELog.Send("DB_CLEANUP: Cleaned logs older than (" + ((cleanup + 1) *30) + " Days) - (" + cleanupDate + ")");

                ELog.Send("---Running policy cleanup...");
                DB.SendStatistics();


                ELog.Send("Starting 24 hour maintenance...Done");
            }catch(Exception ex){
                ELog.Send("EStat - " + ex.Message);
            }
        }
    }
}
