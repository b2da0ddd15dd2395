/*
 * Finds ESET-style remote-administration deployment tasks in the plugin tables and resolves each
 * one to its target computers. It screens each target for an existing virus scanner, sends a
 * custom agent command to those that pass, and records each computer's result. ProcessDeployment
 * does all of this and calls CheckOSMatch for a second OS filter in code. Products maps a task's
 * product_id to the scanner name compared during screening. Every selected task is marked status 1
 * once its targets are handled, and each computer's outcome is upserted into
 * plugin_eset_ra_deployment_details.
 */
using System;
using System.Data;
using System.Linq;

namespace GarmeVio
{
    class QuasaRa
    {
        /// <summary>
        /// NEW true picks every task whose status is not 1. NEW false picks tasks with status 0 or
        /// persist 1, so persisting tasks run again on every pass even after they are set to status
        /// 1.
        /// </summary>
        public static void ProcessDeployment(bool NEW = false)
        {
            DataTable deployments = new DataTable();

            if (NEW)
            {
                //select new or waiting for install tasks

                deployments = ESETLTDB.LtQuery(@"SELECT plugin_eset_ra_deployment.*,computers.Name AS server_name,plugin_eset_ra_era.address FROM plugin_eset_ra_deployment INNER JOIN computers ON computers.ComputerID = plugin_eset_ra_deployment.era_id INNER JOIN plugin_eset_ra_era ON plugin_eset_ra_deployment.era_id = plugin_eset_ra_era.era_id WHERE plugin_eset_ra_deployment.status != 1").Tables[0];

            }
            else
            {
                //select pending status or persisting tasks
                deployments = ESETLTDB.LtQuery(@"SELECT plugin_eset_ra_deployment.*,computers.Name AS server_name,plugin_eset_ra_era.address FROM plugin_eset_ra_era INNER JOIN plugin_eset_ra_deployment ON plugin_eset_ra_era.era_id = plugin_eset_ra_deployment.era_id INNER JOIN computers ON computers.ComputerID = plugin_eset_ra_deployment.era_id WHERE plugin_eset_ra_deployment.status = 0 OR plugin_eset_ra_deployment.persist = 1").Tables[0];
            }


            // An empty result does nothing. Each row is handled on its own, and a failed send for
            // one computer does not stop the loop.
            if (deployments.Rows.Count > 0)
            {
                foreach (DataRow deployment in deployments.Rows)
                {
                    //task id
                    int depid = (int)deployment["id"];
                    string name = deployment["name"].ToString();

                    //server id
                    int serverid = (int)deployment["era_id"]; //server computerid
                    string serveraddress = deployment["address"].ToString();
                    int product_id = (int)deployment["product_id"]; //productid

                    //group to deploy on
                    int groupid = (int)deployment["group_id"];

                    // The os column is a comma-separated list. For example, "Windows 7,Server
                    // 2012" becomes two targets, joined below as "Windows 7|Server 2012" for the
                    // REGEXP alternation.
                    string[] OS = deployment["os"].ToString().Split(',');
                    //need to loop through these

                    int status = (int)deployment["status"];

                    int Persist = Convert.ToInt32(deployment["persist"].ToString());

                    int install = (int)deployment["install"];

                    string OStargets = string.Join("|",OS);

                    string targetQuery = "";

                    // A non-persisting task in status 2 targets only computers already recorded
                    // for it with state 0. All other tasks take every computer in the group and
                    // its subgroups whose OS matches and that has no detail row for this task or
                    // one still at state 0. The GROUP BY keeps one row per computer.
                    if (status == 2 && Persist != 1)
                    {
                        //mark relevant records as pending in this one use same as normal but with pending state rather than group                
                         targetQuery = string.Format(@"SELECT computers.ComputerID,computers.ComputerID,OS,VirusScanner,virusscanners.Name AS scanner_name,(SELECT era_id FROM plugin_eset_ra_deployment WHERE id = {0}) AS era_id,computers.Name FROM plugin_eset_ra_deployment_details INNER JOIN computers ON plugin_eset_ra_deployment_details.computer_id = computers.ComputerID LEFT OUTER JOIN virusscanners ON computers.VirusScanner = virusscanners.VScanID WHERE deployment_id={0} AND state = 0", depid);
                    }
                    else
                    {
                        targetQuery = string.Format(@"SELECT subgroupwchildren.ComputerID,Computers.Name,Computers.OS,Computers.VirusScanner,VirusScanners.Name AS scanner_name,plugin_eset_ra_endpoint.era_id FROM subgroupwchildren INNER JOIN Computers ON subgroupwchildren.ComputerID = Computers.ComputerID LEFT OUTER JOIN VirusScanners ON VirusScanners.VScanID = Computers.VirusScanner LEFT OUTER JOIN plugin_eset_ra_endpoint ON plugin_eset_ra_endpoint.mac_address = computers.MAC LEFT OUTER JOIN plugin_eset_ra_deployment_details ON Computers.ComputerID = plugin_eset_ra_deployment_details.computer_id AND plugin_eset_ra_deployment_details.deployment_id = {0} WHERE subgroupwchildren.groupid = {1} AND Computers.OS REGEXP '{2}' AND (STATE IS NULL OR STATE = 0) GROUP BY Computers.ComputerID", depid, groupid, OStargets.Replace("'", "''"));
                    }

                    // LtQuery is called here with only a prebuilt string. The calls further down
                    // pass format arguments instead.
                    DataTable dt = ESETLTDB.LtQuery(targetQuery).Tables[0];
                    //select appropriate installers from computers per filters

                    foreach (DataRow dr in dt.Rows)
                    {
                        string osname = dr["os"].ToString();
                        // The SQL REGEXP match is narrowed further: an R2 edition only passes if
                        // some target also names R2.
                        bool osmatch = CheckOSMatch(OS, osname);

                        if (osmatch)
                        {
                            string status_details = "";
                            int targetstatus = 0;

                            int computerid = (int)dr["ComputerID"];
                            int virusscanner = 0; 
                            // A null or non-numeric scanner id leaves 0, which counts as no
                            // scanner installed.
                            int.TryParse(dr["VirusScanner"].ToString(), out virusscanner);

                            int current_serverid = 0;
                            // The value is 0 when no endpoint row matched the computer's MAC, so
                            // the "same server" test below fails.
                            int.TryParse(dr["era_id"].ToString(), out current_serverid);

                            string computername = dr["Name"].ToString();
                            string virusscanner_name = dr["scanner_name"].ToString(); //str of name

                            //virusscanners
                            #region Preliminary Checks

                            if (install == 0)
                            {
                                //check for antivirus before sending?
                                if (virusscanner == 0)
                                {
                                    targetstatus = 1; //queued
                                    status_details = "Task sent to agent...";
                                }
                                else
                                {
                                    targetstatus = 4; //failed

                                    //existing this could be a ping back try again or a existing install of same product or diff existing install.
                                    //if theres an existing install

                                    if (virusscanner_name.ToLower() == Products[product_id].ToLower() && serverid == current_serverid)
                                    {
                                        //its the other status and persist
                                        status_details = "Failed: SOLVEREN Product already installed.";
                                    }
                                    else if (virusscanner_name.ToLower().IndexOf("solveren ") > -1)
                                    {
                                        //same product but on another era.
                                        status_details = "Failed: Other SOLVEREN Product already installed.";
                                    }
                                    else
                                    {
                                        status_details = string.Format("Failed: Conflicting scanner installed ({0})",virusscanner_name);
                                    }
                                }
                            }
                            else
                            {
                                // A nonzero install value goes straight to queued, without the
                                // scanner screening.
                                targetstatus = 1; //queued: a removal needs no checks
                                status_details = "Task sent to agent...";
                            }
                            #endregion

                            // Only queued targets get a command. Failed ones skip straight to the
                            // status write.
                            if (targetstatus == 1)
                            {
                                //send the command.

                                string command = string.Format("SOLVEREN|{0}|{1}|{2}|{3}|{4}", depid, install, product_id, computerid, serveraddress);

                                //send custom commands.
                                try
                                {
                                    Global.ControlCenterHost.SendCommand(computerid, LTPluginInfo.CustomCommandNumber, command);
                                }
                                catch (Exception e)
                                {
                                    //ping fail
                                    targetstatus = 4;
                                    // A send exception turns this computer's result into failed
                                    // (4), and the message is stored in place of the queued text.
                                    status_details = string.Format("Failed: Task could not be sent to LabTech agent. Error: {0}", e.Message);

                                }
                            }

                            //status and details in plugin_eset_ra_deployment_details
                            ESETLTDB.LtQuery("INSERT INTO plugin_eset_ra_deployment_details (deployment_id,computer_id,details,state) VALUES({0},{1},'{2}',{3}) ON DUPLICATE KEY UPDATE details='{2}', state={3}, state_date=NOW()", depid, computerid, status_details, targetstatus);
                        }
                    }


                    //set last run, set
                    ESETLTDB.LtQuery("UPDATE plugin_eset_ra_deployment SET last_run=NOW(), status = 1 WHERE id={0}", depid);
                }
            }
        }

        /// <summary>
        /// A non-R2 OS always matches. An R2 OS matches only if a target contains "R2". For
        /// example, "Server 2008 R2" fails against {"2008"}, passes against {"2008 R2"}, and fails
        /// against an empty array.
        /// </summary>
        private static bool CheckOSMatch(string[] targets,string os)
        {
            if (os.IndexOf("R2") == -1)
                return true;
            else
            {
                foreach (string s in targets)
                {
                    if (s.IndexOf("R2") > -1 && os.IndexOf("R2") > -1)
                        return true;
                }

                return false;
            }
        }
        #region Enums
        /// <summary>
        /// The position in this array is the product_id stored on a task. Index 0 is the removal
        /// entry.
        /// </summary>
        public static string[] Products = new string[] { "Remove any SOLVEREN AV Software", "SOLVEREN Endpoint Security V5", "SOLVEREN Endpoint AntiVirus V5", "SOLVEREN File Security V5", "SOLVEREN Endpoint Security V6", "SOLVEREN Endpoint AntiVirus V6", "SOLVEREN File Security V6" };
        #endregion
    }
}
