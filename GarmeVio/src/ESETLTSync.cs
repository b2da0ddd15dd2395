/*
 * Runs the plugin's background work through LabTech's ISync2 hooks. Initialize stores the host,
 * prepares the database, clears the sync_check flag on every ERA row, checks role definitions,
 * refreshes SOLVERENState and sends statistics. Syncronize refreshes that state and stops if DLLs
 * or servers are missing. Otherwise, after CheckDisconnected, it runs CheckEndpointMelds and calls
 * SyncServer for each row in sync.connected. SyncServer guards each ERA with SyncCheck and
 * SetSyncCheck, pulls its data in a fixed order, and reports the outcome as a text message.
 */
namespace GarmeVio
{
    using LabTech.Interfaces;
    using System;

    public class ESETLTSync : ISync2
    {
        public string Name
        {
            get
            {
                return "ESET Background Sync";
            }
        }

        public void Decommision()
        {
        }

        /// <summary>
        /// The finally block only writes the closing log line; there is no catch, so any failure
        /// here reaches the host.
        /// </summary>
        public void Initialize(LabTech.Interfaces.IControlCenter Host)
        {
            Global.ControlCenterHost = Host;
            ELog.Send("-----------------LTAgent Initialize Started-----------------");
            try
            {
                ELog.Send("Ran the ISync2 Initialize");
                ESETLTDB.SetupDB();
                // Clearing sync_check on all rows at startup means a flag left set by an earlier
                // run cannot make SyncServer skip a server.
                ESETLTDB.LtQuery("UPDATE plugin_eset_ra_era SET sync_check = 0");
                SOLVERENRoles.CheckRoleDefinitions();
                ELog.Send("Role Definitions Set up.");
                SOLVERENState.Update(false);
                ESETLTDB.SendStatistics();
            }
            finally
            {
                ELog.Send("-----------------LTAgent Initialize Done-----------------");
            }
        }

        public void Syncronize()
        {
            ELog.Send("-----------------ISync2 Sync Started-----------------");
            SOLVERENMeld meld;
            try
            {
                meld = new SOLVERENMeld();
                SOLVERENState.Update(false);
                // Returning inside try still runs the finally, so LastERASync is written even when
                // nothing was synced.
                if (!(SOLVERENState.DLLsFound && SOLVERENState.ServersFound))
                {
                    return;
                }
                ESETERASync sync = new ESETERASync();
                sync.CheckDisconnected();
                if (sync.connected.Rows.Count > 0)
                {
                    ELog.Send("Updating endpoint policies...");
                    meld.CheckEndpointMelds();
                    foreach (System.Data.DataRow row in sync.connected.Rows)
                    {
                        // The unboxing cast needs era_id to be stored as an int; any other type
                        // throws, is caught below, and skips the remaining servers.
                        this.SyncServer((int) row["era_id"]);
                    }
                }
            }
            catch (Exception ex)
            {
                ELog.Send(ex.ToString());
            }
            finally
            {
                ELog.Send("-----------------ISync2 Sync Done-----------------");
                // "G" formats the time in the current culture's short date plus long time pattern,
                // and it is stored whether the sync succeeded, failed or returned early.
                GarmeVio.ESETLTDB.SetProperty("LastERASync", System.DateTime.Now.ToString("G"));
            }
        }

        /// <summary>
        /// Returns a status text instead of throwing; Syncronize ignores this value. The ERA object
        /// is disposed on every path by the using block.
        /// </summary>
        public string SyncServer(int era_id)
        {
            SOLVERENMeld meld = new SOLVERENMeld();
            using (ERA iera = new ERA(era_id))
            {
                if (iera.SyncCheck())
                {
                    try
                    {
                        // The flag is set before any work, and the finally below clears it on each
                        // path through this try, including both returns and a caught exception.
                        iera.SetSyncCheck(true);
                        if (iera.isConnected)
                        {
                            ELog.Send("{0}:Sync started...", iera.server_name);
                            iera.syncEndpoints();
                            iera.syncScans(-1);
                            iera.syncThreats(-1);
                            iera.SyncTasks(0);
                            iera.syncLicenses();
                            // The melding step runs only after endpoints, scans, threats, tasks
                            // and licenses have all synced without an exception.
                            meld.UpdateEra(iera);
                            ELog.Send("{0}:Sync successful.", iera.server_name);
                            return "Sync Successful";
                        }
                        ELog.Send(string.Format("Server ID: {0} *DISCONNECTED*", era_id));
                        return "Server Disconnected";
                    }
                    catch (Exception ex)
                    {
                        ELog.Send(string.Format("Error syncing server:{0}", ex.ToString()));
                        return "Error Syncing Server - Check ESET logs";
                    }
                    finally
                    {
                        iera.SetSyncCheck(false);
                    }
                }
                // Reached when SyncCheck returns false; the flag is left as it was, because the
                // finally that clears it belongs only to the branch above.
                ELog.Send(string.Format("Server ID: {0} synchronizing from another location.", era_id));
                return "This ERA is already synchronizing from the LT Server or another Control Center instance.";
            }
        }
    }
}
