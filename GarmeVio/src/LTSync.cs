using System;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.Data;
using System.IO;
using LabTech.Interfaces;
using GarmeVio.SOLVEREN_Plugin;
using GarmeVio;
using GarmeVio.Properties;

namespace GarmeVio
    {
    public class LTSync : LabTech.Interfaces.ISync2
        {
        #region ISync2 Members

        public string Name
            {
            get { return "SOLVEREN Background Synchronization"; }
            }

        public void Decommision()
            {
            }

        public void Initialize(LabTech.Interfaces.IControlCenter Host)
            {
            Global.ControlCenterHost = Host;
            ELog.Send("-----------------LTAgent Initialize Started-----------------");
            ELog.Send("Assembly Folder: {0}",Global.DLLDirectory);
            try
                {
                ELog.Send("Ran the ISync2 Initialize");
                DB.SetupDB();
                // The schema has to be set up and aligned before the roles and state code reads
                // any plugin table.
                DB.AlignDatabase(false);
                Roles.CheckRoleDefinitions();
                ELog.Send("Role Definitions Set up.");

                //Create any folders or database entries that are missing
                SOLVERENState.Update(false);

                //Install missing prereqs
                try
                    {
                    // The VC++ 2010 x86 runtime is installed silently if the registry flag is
                    // missing or not 1.
                    string path = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\VisualStudio\10.0\VC\VCRedist\x86";
                    string key = "installed";
                    object installed = Microsoft.Win32.Registry.GetValue(path, key, null);
                    if (installed == null || installed.ToString() != "1") System.Diagnostics.Process.Start(Global.BinDirectory + "vcredist_x86.exe", "/q /norestart");
                    }
                catch (Exception)
                    {
                    }
                DB.SendStatistics();
                }
            catch (Exception ex)
                {
                ELog.Send(ex.ToString());
                }
            finally
                {
                ELog.Send("-----------------LTAgent Initialize Done-----------------");
                }
            }

        public void Syncronize()
            {
            //Main Sync for Labtech
            ELog.Send("-----------------ISync2 Sync Started-----------------");
            try
                {
                //Get Error Debugging Level I.E. Is Debugging on
                ELog.DebugLogging = ELog.GetDebugLogging();
                //Get list of ERA servers managing LT endpoints and their status 
                SOLVERENState.Update(false);
                // Only check for new data if the registry keys were found above
                //The goal here is to not throw errors over and over if a vital component is missing. Entire sync will fail if the registry keys are not found
                if (SOLVERENState.DLLsFound && SOLVERENState.ServersFound)
                    {
                    //Downloads new data from managed ERA servers like endpoints, threats, network adapters, etc providing data and state needed for following tasks
                    foreach (DataRow ERAserver in SOLVERENState.ERAServers.Rows)
                        {
                        SyncServer(ERAserver);
                        }

                    //Required to update policy on agents. The Agents will either try to assign a specific policy or they will try to assign a melded version of every policy that exists (from all ERA servers)
                    ELog.Send("Updating endpoint policies...");
                    // Policies are melded only after every server has synced, so data from all
                    // servers is included.
                    Policy.SyncMeldedPolicies();
                    ELog.Send("Updating endpoint policies...Done");

                    //Download the state of any tasks and processes new tasks in database: Install, license, rapid response, etc
                    ELog.Send("Processing Deployment Tasks...");
                    // Deployments run last because they depend on the endpoint and task data
                    // downloaded above.
                    QuasaRa.ProcessDeployment();
                    ELog.Send("Processing Deployment Tasks...Done");
                    }
                }
            catch (Exception ex)
                {
                ELog.Send(ex.ToString());
                }
            finally
                {
                try
                    {
                    ELog.Send("-----------------ISync2 Sync Done-----------------");
                    // The sync time is recorded even when the sync failed, as local time in the
                    // "G" form the dashboard parses.
                    DB.SetProperty("LastERASync", DateTime.Now.ToString("G"));
                    }
                catch (Exception)
                    {
                    }
                }
            }

        public static string SyncServer(DataRow era_row, bool fullSync = true)
            {
            using (var era = new ERA(era_row))
                {
                //If Sync check is false a sync is already running elsewhere, so we return
                if (era.SyncCheck() == false)
                    {
                    ELog.Send(String.Format("Server ID: {0} synchronizing from another location.", era.era_id));
                    return "This ERA is already synchronizing from the LT Server or another Control Center instance.";
                    }
                try
                    {
                    // The flag is cleared in finally, so a failed sync does not leave this server
                    // locked.
                    era.SetSyncCheck(true);
                    if (era.isConnected)
                        {
                        ELog.Send("{0}:Sync started...", era.server_name);
                        //Download endpoint computers from ERA 
                        era.SyncEndpoints();
                        //Download scan times
                        era.SyncScans(-1);
                        //Download threat logs
                        era.SyncThreats(-1);
                        //Send queued tasks
                        era.ProcessTaskQueue();
                        //Download deployment tasks 
                        era.SyncTasks();
                        //Download license keys
                        era.SyncLicenses();
                        //Download network adapters and IP addresses from all endpoints
                        era.SyncNetworkAdapters();
                        //Download policies
                        era.SyncPolicies();

                        //Setup Config Editor Download Folder
                        if (!era.isG1 && (fullSync || !Directory.Exists(Global.LocalLTShare + "\\Transfer\\Software\\SOLVEREN\\V6CfgEdit\\")))
                            era.SetupConfigEditor(Global.LocalLTShare + "\\Transfer\\Software\\SOLVEREN\\V6CfgEdit\\");

                        ELog.Send("{0}:Sync successful.", era.server_name);
                        return "Sync Successful";
                        }
                    else
                        {
                        ELog.Send(String.Format("Server ID: {0} *DISCONNECTED* - {1}", era.era_id, era.Disconnected));
                        return "Server Disconnected";
                        }
                    }
                catch (Exception ex)
                    {
                    ELog.Send(String.Format("Error syncing server:{0}", ex.ToString()));
                    return "Error Syncing Server - Check SOLVEREN logs";
                    }
                finally
                    {
                    era.SetSyncCheck(false);
                    }
                }
            }
        #endregion
        }
    }
