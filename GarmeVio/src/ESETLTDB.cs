/*
 * Provides database access to the LabTech control-center host for the ESET plugin: plain and
 * escaped-argument queries, install and version upgrade of the plugin tables, a name/value
 * property store, usage statistics, and data tables for the UI. The escaped overloads run each
 * argument through Functions.sqlEscape before String.Format. SetupDB creates the plugin_eset_ra_*
 * tables and loads the share paths into Global, so the readers depend on it having run. The
 * getters build SQL restricted to one client or to the current user's permitted clients, then
 * rewrite date columns from stored UTC values to local-time text.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using Microsoft.Win32;

namespace GarmeVio
{
    internal class ESETLTDB
    {
        //Simply runs DB queries on lt server
        public static DataSet LtQuery(string argQuery)
        {
            // Sends the text unchanged; callers using this overload must quote and escape any
            // values themselves.
            return Global.ControlCenterHost.GetDataSet(argQuery);
        }

        //Is simply extends LtQuery to use a string. replace {0} {1}, etc then send to use LtQuery()
        public static DataSet LtQuery(string argQuery, params object[] args)
        {
            try
            {
                // Writes the escaped strings back into args in place, so an array passed
                // explicitly by the caller is modified; a null element throws here and is logged
                // below.
                for (var i = 0; i != args.Count(); i++)
                    args[i] = Functions.sqlEscape(args[i].ToString());
                // Placeholders are replaced positionally; quotes around string values must be
                // written into the format string itself, as GetProperty and SetProperty do.
                var query = String.Format(argQuery, args);
                return Global.ControlCenterHost.GetDataSet(query);
            }
            catch (Exception e)
            {
                ELog.Send("Error: {0} - {1} - {2}", e.Message, argQuery, String.Join(",", args.Select(w => w.ToString()).ToArray()));
                // Only the message is carried on, so the original exception type and stack trace
                // are lost to callers.
                throw new Exception(e.Message);
            }

        }

        //Runs a statement on the lt server without returning data
        public static void LtQuerySet(string argQuery)
        {
            Global.ControlCenterHost.SetSQL(argQuery);
        }

        /// <summary>
        /// Uses the same escaping and formatting as the escaped LtQuery overload but returns the
        /// SQL text instead of running it; SyncServers builds its upsert this way.
        /// </summary>
        public static string stringReplace(string argQuery, params object[] args)
        {
            try
            {
                for (var i = 0; i != args.Count(); i++)
                    args[i] = Functions.sqlEscape(args[i].ToString());
                return String.Format(argQuery, args);
            }
            catch (Exception e)
            {
                ELog.Send("Error: {0} - {1} - {2}", e.Message, argQuery, String.Join(",", args.Select(w => w.ToString()).ToArray()));
                throw new Exception(e.Message);
            }
        }

        //Should only need runing once. this will install datatabase and tables if they are not available
        public static void SetupDB()
        {
            try
            {
                //Test for existing database. if exists then upgrade if needed else install
                DataTable dt;
                // The share lookup has its own try, so a missing config row only logs and does not
                // push SetupDB into the install branch.
                try
                {
                    dt = LtQuery("SELECT LTShare,LocalLTShare FROM config LIMIT 1").Tables[0];
                    // A trailing backslash is appended so file names can be concatenated directly
                    // onto the share paths.
                    Global.RemoteLTShare = dt.Rows[0]["LTShare"] + "\\";
                    Global.LocalLTShare = dt.Rows[0]["LocalLTShare"] + "\\";
                }
                catch (Exception e)
                {
                    ELog.Send("Could not load LT Share config - " + e.ToString());
                }

                // This line also detects whether the database exists: a missing property table, a
                // missing Version row or a non-numeric value throws, and the outer catch runs the
                // full install.
                var existingVersion = Convert.ToInt32(LtQuery("SELECT * FROM plugin_eset_ra_property WHERE name='Version'").Tables[0].Rows[0]["value"].ToString());
                // Each block below is gated on existingVersion < N, so a database several versions
                // behind runs every later step in sequence; for example, version 506 runs the 507,
                // 508, 509, 510, 600 and 601 blocks.
                if (existingVersion != Global.Version)
                {
                    // Only stored versions 500 and 501 get the license tables, the policy columns
                    // and the rebuilt endpoint procedure here.
                    if (existingVersion > 499 && existingVersion < 502)
                    {
                        LtQuery(Properties.Resources.LTCreateLicenseTableSQL);
                        LtQuery(Properties.Resources.LTCreateLicenseCalcTableSQL);
                        LtQuery("ALTER TABLE plugin_eset_ra_endpoint ADD COLUMN `actual_policy_name` VARCHAR(255) AFTER `multiple_era_check`, ADD COLUMN `requested_policy_name` VARCHAR(255) AFTER `actual_policy_name`, ADD COLUMN `requested_policy_id` INT(11) AFTER `requested_policy_name`");
                        // The procedure is dropped first so the CREATE script from resources does
                        // not fail on an existing name.
                        LtQuery("DROP PROCEDURE IF EXISTS `sp_Plugin_eset_endpoint`");
                        LtQuery(Properties.Resources.sp_Plugin_eset_endpoint);
                        SetProperty("ForceUpdateClient", "True");
                        SetProperty("ForceUpdateServer", "True");
                    }

                    // For a version 502 database this 504 step runs before the 503 step below; the
                    // two alter different tables.
                    if (existingVersion < 504)
                    {
                        LtQuery("ALTER TABLE plugin_eset_ra_era ADD `last_task` datetime DEFAULT NULL AFTER `last_scan`");
                    }

                    if (existingVersion < 503)
                    {
                        LtQuery("ALTER TABLE plugin_eset_ra_license_calc MODIFY rate decimal(8,2)");
                    }

                    if (existingVersion < 505)
                    {
                        SOLVERENRoles.CreateRoleDefinition(SOLVERENRoles.Endpoints.V4.X32, "");
                    }

                    if (existingVersion < 507)
                    {
                        // The trigger is replaced with the same drop-then-create pattern as the
                        // procedures.
                        LtQuery("DROP TRIGGER IF EXISTS `PluginEsetCommandUpdate`");
                        LtQuery(Properties.Resources.PluginEsetCommandUpdate);
                        LtQuery("INSERT INTO remotecommands (ID,Name,Description,Level)VALUES(3538,'ESET Installation','Install ESET Software',2)");
                    }

                    if (existingVersion < 508)
                    {
                        SetProperty("DBCleanup", "0");
                    }

                    if (existingVersion < 509)
                    {
                        LtQuery("ALTER TABLE plugin_eset_ra_template ADD `merge` INT(1) DEFAULT 0");
                    }

                    if (existingVersion < 510)
                    {
                        LtQuery(Properties.Resources.LTCreatePolicyData);
                    }

                    if (existingVersion < 600)
                    {
                        LtQuery("DROP PROCEDURE IF EXISTS `sp_Plugin_eset_endpoint`");
                        LtQuery(Properties.Resources.sp_Plugin_eset_endpoint);
                        LtQuery(Properties.Resources._600);
                        // Seeds the editable policy column from the stored XML policy for
                        // templates that already exist.
                        LtQuery("UPDATE plugin_eset_ra_template SET LTEDIT_policy = xml_policy");
                        SetProperty("ServerState", "Please wait for the server to check for dependencies.");
                    }

                    if (existingVersion < 601)
                    {
                        LtQuery(Properties.Resources._601);
                    }

                    // The new version is written only after every step succeeds; a failing step
                    // jumps to the outer catch, leaving the old version in place and running the
                    // install scripts.
                    SetProperty("Version", Global.Version.ToString());
                }

                ELog.Send("Database is set up.");
            }
            catch (Exception)
            {
                ELog.Send("Database is not set up... installing");
                try
                {
                    // The scripts run in this order; the first failure stops the remaining ones
                    // and is only logged.
                    LtQuery(Properties.Resources.LTCreateDeploymentTableSQL);
                    LtQuery(Properties.Resources.LTCreateDeploymentDetailTableSQL);
                    LtQuery(Properties.Resources.LTCreateEndpointsTableSQL);
                    LtQuery(Properties.Resources.LTCreateServerTableSQL);
                    LtQuery(Properties.Resources.LTCreateGroupsTableSQL);
                    LtQuery(Properties.Resources.LTCreatePropertiesTableSQL);
                    LtQuery(Properties.Resources.LTCreateTaskTableSQL);
                    LtQuery(Properties.Resources.LTCreateTaskDetailTableSQL);
                    LtQuery(Properties.Resources.LTCreateLicenseTableSQL);
                    LtQuery(Properties.Resources.LTCreateLicenseCalcTableSQL);
                    LtQuery(Properties.Resources.LTCreateQueueTableSQL);
                    LtQuery(Properties.Resources.LTCreateScanLogTableSQL);
                    LtQuery(Properties.Resources.LTCreateTemplatesTableSQL);
                    LtQuery(Properties.Resources.LTCreateTemplatesMeldTableSQL);
                    LtQuery(Properties.Resources.LTCreateThreatLogTableSQL);
                    LtQuery(Properties.Resources.LTCreatePolicyData);
                    LtQuery(Properties.Resources.LTCreateEndpointWeightSQL);
                    LtQuery(Properties.Resources.v_eset_av);
                    LtQuery(Properties.Resources.sp_Plugin_eset_endpoint);
                    LtQuery(Properties.Resources.sp_Plugin_eset_threat);
                    LtQuery(Properties.Resources.sp_Plugin_eset_scan);
                    LtQuery(Properties.Resources.PluginEsetCommandUpdate);
                    LtQuery(Properties.Resources.PluginEsetCommandDelete);

                    // CreateProperty uses INSERT IGNORE and keeps existing rows, so Version is
                    // also set explicitly on the next lines to overwrite a stale value.
                    CreateProperty("LastERASync", DateTime.Now.ToString("G"));
                    CreateProperty("Version", Global.Version.ToString());
                    SetProperty("Version", Global.Version.ToString());
                    SetProperty("ForceUpdateClient", "False");
                    SetProperty("ForceUpdateServer", "False");
                    SetProperty("ServerState", "Please wait for the server to check for dependencies.");
                    SetProperty("DBCleanup", "0");

                    LtQuery("INSERT INTO remotecommands (ID,Name,Description,Level)VALUES(3538,'ESET Installation','Install ESET Software',2)");
                    ELog.Send("Database setup complete");
                    LtQuery("INSERT INTO reports (NAME,FolderID,SearchID,GUID) VALUES('ESET_Definitions',7,0,'7736ba50-d388-4d95-a6d8-0d4b5c324865')");
                }
                catch (Exception e)
                {
                    // Install errors are swallowed, so SetupDB does not throw from this branch.
                    ELog.Send(String.Format("Error setting up database:{0}", e.Message));
                }
            }
        }

        /// <summary>
        /// Gathers computer, endpoint and server totals plus per-product counts, and hands them to
        /// EStats under the stored installation key.
        /// </summary>
        public static void SendStatistics()
        {
            try
            {
                //Get Products from ESET Servers
                var productTable = LtQuery(String.Format(@"SELECT CONCAT(plugin_eset_ra_endpoint.product_name,' | ',plugin_eset_ra_endpoint.product_version) AS product,COUNT(computers.ComputerID) AS managed,COUNT(plugin_eset_ra_endpoint.product_name) AS total FROM computers RIGHT OUTER JOIN plugin_eset_ra_endpoint ON computers.MAC = plugin_eset_ra_endpoint.mac_address GROUP BY plugin_eset_ra_endpoint.product_name,plugin_eset_ra_endpoint.product_version UNION SELECT RoleName AS product, 0 AS managed,COUNT(ComputerId) AS total FROM computerroledefinitions INNER JOIN roledefinitions ON computerroledefinitions.RoleDefinitionId = roledefinitions.RoleDefinitionId WHERE roledefinitions.RoleDetectionGuid IN ({0}) GROUP BY product", SOLVERENRoles.Servers.sql)).Tables[0];
                // Returns a single row of four scalar subqueries, which are read from Rows[0]
                // below.
                var totals = LtQuery("SELECT (SELECT COUNT(ComputerID) FROM computers INNER JOIN plugin_eset_ra_endpoint ON computers.MAC = plugin_eset_ra_endpoint.mac_address) AS eset, (SELECT COUNT(ComputerID) FROM computers) AS total, (SELECT COUNT(era_id) FROM plugin_eset_ra_era) AS era, (SELECT Title FROM controlcenterconfig LIMIT 1) AS title").Tables[0];
                var computers_total = Convert.ToInt32(totals.Rows[0]["total"].ToString());
                var endpoints_total = Convert.ToInt32(totals.Rows[0]["eset"].ToString());
                var servers_total = Convert.ToInt32(totals.Rows[0]["era"].ToString());
                var installation = totals.Rows[0]["title"].ToString();

                var eStats = new EStats(computers_total, endpoints_total, servers_total);
                eStats.Installation_name = "LabTech - " + installation;
                var products = new System.Collections.Generic.List<EStats.Product>();
                foreach (DataRow row in productTable.Rows)
                    products.Add(new EStats.Product(row["product"].ToString(), Convert.ToInt32(row["total"].ToString()), Convert.ToInt32(row["managed"].ToString())));

                var key = GetProperty("InstallationKey");
                // Any key shorter than 10 characters, including "" from GetProperty when the row
                // is missing, causes a new key to be generated and stored.
                if (key.Length < 10)
                {
                    key = eStats.GetKey("labtech");
                    SetProperty("InstallationKey", key);
                }
                eStats.Send(key, products.ToArray());
            }
            catch (Exception eex)
            {
                ELog.Send("EStat - " + eex.Message);
                // Unlike SetupDB, this rethrows after logging, so callers see the failure.
                throw;
            }
        }

        public static string GetProperty(string argName)
        {
            try
            {
                // Any failure, including no matching row making Rows[0] throw, yields "" instead
                // of an exception.
                return LtQuery("SELECT * FROM `plugin_eset_ra_property` WHERE name='{0}'", argName).Tables[0].Rows[0]["value"].ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static void SetProperty(string argName, string value)
        {
            // The value is {0} and the name is {1}; under MySQL semantics the row is updated only
            // when the name collides with a unique or primary key, and otherwise a new row is
            // inserted.
            LtQuery("INSERT INTO `plugin_eset_ra_property` (value,name) VALUES('{0}','{1}') ON DUPLICATE KEY UPDATE value='{0}'", value, argName);
        }

        //Get clients to populate LTEDIT_tbl_endpoint. is filtered by client id
        public static DataTable GetClients(int client)
        {
            var query = "";

            // Holds the keyword for the next condition: WHERE at first, then AND once the role
            // join has used WHERE.
            string filter = "WHERE ";
            if (Properties.Settings.Default.EndpointFilter == 1)
            {
                // With EndpointFilter set to 1, only computers carrying one of the endpoint role
                // detection GUIDs are kept.
                query += String.Format("INNER JOIN computerroledefinitions ON computers.ComputerID = computerroledefinitions.ComputerId INNER JOIN roledefinitions ON computerroledefinitions.RoleDefinitionId = roledefinitions.RoleDefinitionId {0} roledefinitions.RoleDetectionGuid IN ({1}) ", filter, SOLVERENRoles.Endpoints.sql);
                filter = "AND ";
            }

            // A client value of 0 means every client on which the current user has client-level
            // rights (usersec.computerid=0).
            if (client != 0)
                query += String.Format("{0} Computers.ClientID = {1} AND plugin_eset_ra_endpoint.alive = 1", filter, client);
            else
                query += String.Format("{0} Computers.ClientID IN (SELECT clients.ClientID FROM clients JOIN usersec ON usersec.clientid = clients.clientid JOIN users ON users.userid = usersec.userid AND usersec.computerid=0 WHERE users.UserID={1} AND plugin_eset_ra_endpoint.alive = 1)", filter, Global.CurrentUserID);

            // The alerts column holds four comma-separated 0/1 flags: an unarchived critical
            // threat exists, the signature date in the parentheses of virus_signature_db is over a
            // day old, last_connected is over an hour old in UTC, and protection_status_text is
            // non-empty; for example, "0,1,0,0" means only stale signatures.
            var sql = String.Format("SELECT CONCAT(IF(EXISTS((SELECT LEVEL FROM plugin_eset_ra_threat WHERE client_name = plugin_eset_ra_endpoint.client_name AND era_id = plugin_eset_ra_endpoint.era_id AND LEVEL = 'critical_warning' AND (ARCHIVE != 1 OR ARCHIVE IS NULL) ORDER BY date_occurred DESC LIMIT 1)),1,0),',',IF((STR_TO_DATE(REPLACE(SUBSTRING(virus_signature_db,LOCATE('(',virus_signature_db) +1 ),')',''),'%Y%m%d') >= NOW() - INTERVAL 1 DAY),0,1),',',IF((STR_TO_DATE(plugin_eset_ra_endpoint.last_connected,'%Y-%m-%d %T') >= UTC_TIMESTAMP() - INTERVAL 1 HOUR),0,1),',',IF(protection_status_text != '',1,0))AS alerts,(SELECT threat FROM plugin_eset_ra_threat WHERE client_name = plugin_eset_ra_endpoint.client_name AND era_id = plugin_eset_ra_endpoint.era_id AND (ARCHIVE != 1 OR ARCHIVE IS NULL) ORDER BY date_occurred LIMIT 1) AS threattt,(SELECT COUNT(threat) FROM plugin_eset_ra_threat WHERE mac_address = plugin_eset_ra_endpoint.mac_address AND era_id = plugin_eset_ra_endpoint.era_id AND (ARCHIVE != 1 OR ARCHIVE IS NULL)) AS threat_count, (SELECT COUNT(threat) FROM plugin_eset_ra_threat WHERE client_name = plugin_eset_ra_endpoint.client_name AND era_id = plugin_eset_ra_endpoint.era_id AND LEVEL = 'critical_warning' AND (ARCHIVE != 1 OR ARCHIVE IS NULL)) AS uncleaned_threat_count,  computers.ComputerID,computers.OS,clients.Name,plugin_eset_ra_endpoint.*,computers.Name AS server_name FROM plugin_eset_ra_endpoint INNER JOIN computers ON plugin_eset_ra_endpoint.mac_address = computers.MAC INNER JOIN clients ON computers.ClientID = clients.ClientID {0}  GROUP BY ComputerID", query);
            var table = LtQuery(sql).Tables[0];
            foreach (DataRow row in table.Rows)
            {
                {
                    var date = new DateTime();
                    // A failed parse leaves DateTime.MinValue, shown as "Never"; otherwise the
                    // stored value is treated as UTC and converted to local time.
                    DateTime.TryParse(row["last_connected"].ToString(), out date);
                    if (date == DateTime.MinValue)
                    {
                        row["last_connected"] = "Never";
                    }
                    else
                    {
                        row["last_connected"] = DateTime.SpecifyKind(date, DateTimeKind.Utc).ToLocalTime().ToString();
                    }
                }
                {
                    var date = new DateTime();
                    // Same conversion for the scan date, with "NA" shown when there is no
                    // parseable value.
                    DateTime.TryParse(row["last_scan_date"].ToString(), out date);
                    if (date == DateTime.MinValue)
                    {
                        row["last_scan_date"] = "NA";
                    }
                    else
                    {
                        row["last_scan_date"] = DateTime.SpecifyKind(date, DateTimeKind.Utc).ToLocalTime().ToString();
                    }
                }
            }
            return table;
        }

        //Get threats, filtered by client id
        public static DataTable GetThreats(int client)
        {

            var query = "";
            // Element 0 is placed among the WHERE conditions and element 1 after ORDER BY in the
            // query below.
            string[] filterquery = Functions.GetFilterLogStrings("date_occurred");

            if (client != 0)
                query = String.Format(" AND Computers.ClientID = {0}", client);
            else
                query = String.Format(" AND Computers.ClientID IN (SELECT clients.ClientID FROM clients JOIN usersec ON usersec.clientid = clients.clientid JOIN users ON users.userid = usersec.userid AND usersec.computerid=0 WHERE users.UserID={0})", Global.CurrentUserID);

            string archiveString = "plugin_eset_ra_threat.archive <> 1 OR ISNULL(plugin_eset_ra_threat.archive)";
            // Showing the archive replaces the archive condition with an always-true expression,
            // so the surrounding parentheses stay valid.
            if (Global.ShowArchive) archiveString = "'a'='a'";

            // The placeholders are used out of order: {3} is the archive condition, {0} the client
            // filter, {1} the date condition and {2} the trailing clause.
            var sql = String.Format("SELECT plugin_eset_ra_threat.*, plugin_eset_ra_threat.id AS ThreatID, plugin_eset_ra_endpoint.id,UPPER(plugin_eset_ra_threat.primary_server) AS server_name FROM plugin_eset_ra_threat INNER JOIN plugin_eset_ra_endpoint ON plugin_eset_ra_threat.client_name = plugin_eset_ra_endpoint.client_name AND plugin_eset_ra_threat.era_id = plugin_eset_ra_endpoint.era_id INNER JOIN Computers ON plugin_eset_ra_endpoint.mac_address = computers.MAC WHERE plugin_eset_ra_endpoint.alive = 1 AND ({3}){0}{1} ORDER BY date_occurred DESC{2}", query, filterquery[0], filterquery[1], archiveString);

            var table = LtQuery(sql).Tables[0];
            foreach (DataRow row in table.Rows)
            {
                {
                    var date = new DateTime();
                    // Same UTC-to-local handling as in GetClients, with "Never" and "NA" for
                    // missing values.
                    DateTime.TryParse(row["date_occurred"].ToString(), out date);
                    if (date == DateTime.MinValue)
                    {
                        row["date_occurred"] = "Never";
                    }
                    else
                    {
                        row["date_occurred"] = DateTime.SpecifyKind(date, DateTimeKind.Utc).ToLocalTime().ToString();
                    }
                }
                {
                    var date = new DateTime();
                    DateTime.TryParse(row["date_received"].ToString(), out date);
                    if (date == DateTime.MinValue)
                    {
                        row["date_received"] = "NA";
                    }
                    else
                    {
                        row["date_received"] = DateTime.SpecifyKind(date, DateTimeKind.Utc).ToLocalTime().ToString();
                    }
                }
            }
            return table;

        }

        //Get scans, filtered by client id
        public static DataTable GetScans(int client)
        {
            var query = "";

            if (client != 0)
                query = String.Format(" AND Computers.ClientID = {0}", client);
            else
                query = String.Format(" AND Computers.ClientID IN (SELECT clients.ClientID FROM clients JOIN usersec ON usersec.clientid = clients.clientid JOIN users ON users.userid = usersec.userid AND usersec.computerid=0 WHERE users.UserID={0})", Global.CurrentUserID);

            var groupby = "";
            var filterquery = new string[] { "", "" };

            // HideScans groups the outer query by ComputerID and leaves the date filter strings
            // empty; otherwise every scan within the log filter is returned.
            if (Properties.Settings.Default.HideScans)
                groupby = " GROUP BY ComputerID";
            else
                filterquery = Functions.GetFilterLogStrings("date_occurred");

            string archiveString = "plugin_eset_ra_scan.archive <> 1 OR ISNULL(plugin_eset_ra_scan.archive)";
            if (Global.ShowArchive) archiveString = "'a'='a'";

            var sql = String.Format(@"SELECT * FROM (SELECT plugin_eset_ra_endpoint.id AS ComputerID ,plugin_eset_ra_scan.*,UPPER(plugin_eset_ra_scan.primary_server) AS server_name FROM plugin_eset_ra_endpoint INNER JOIN plugin_eset_ra_scan ON plugin_eset_ra_endpoint.client_name = plugin_eset_ra_scan.client_name AND plugin_eset_ra_endpoint.era_id = plugin_eset_ra_scan.era_id INNER JOIN computers ON plugin_eset_ra_endpoint.mac_address = computers.MAC WHERE plugin_eset_ra_endpoint.alive = 1 AND ({0}){1}{2} ORDER BY date_occurred DESC{3}) AS tmpTbl{4}", archiveString, query, filterquery[0], filterquery[1], groupby);

            var table = LtQuery(sql).Tables[0];
            foreach (DataRow row in table.Rows)
            {
                {
                    var date = new DateTime();
                    DateTime.TryParse(row["date_occurred"].ToString(), out date);
                    if (date == DateTime.MinValue)
                    {
                        row["date_occurred"] = "Never";
                    }
                    else
                    {
                        // The "G" format gives the short date with long time in the current
                        // culture.
                        row["date_occurred"] = DateTime.SpecifyKind(date, DateTimeKind.Utc).ToLocalTime().ToString("G");
                    }
                }
                {
                    var date = new DateTime();
                    DateTime.TryParse(row["date_received"].ToString(), out date);
                    if (date == DateTime.MinValue)
                    {
                        row["date_received"] = "NA";
                    }
                    else
                    {
                        row["date_received"] = DateTime.SpecifyKind(date, DateTimeKind.Utc).ToLocalTime().ToString("G");
                    }
                }
            }
            return table;
        }

        //Get tasks with their completion state
        public static DataTable GetTasks(int client)
        {
            var filterquery = Functions.GetFilterLogStrings("date_received");

            string archiveString = "plugin_eset_ra_task.archive <> 1 OR ISNULL(plugin_eset_ra_task.archive)";
            if (Global.ShowArchive) archiveString = "'a'='a'";

            var query = String.Format("SELECT plugin_eset_ra_task.*,(SELECT COUNT(plugin_eset_ra_task_detail.task_id) FROM plugin_eset_ra_task_detail WHERE plugin_eset_ra_task_detail.task_id=plugin_eset_ra_task.task_id AND client_state_text='Finished') AS complete,(SELECT COUNT(plugin_eset_ra_task_detail.task_id) FROM plugin_eset_ra_task_detail WHERE plugin_eset_ra_task_detail.task_id=plugin_eset_ra_task.task_id) AS total,UPPER(plugin_eset_ra_task.primary_server) AS server_name FROM plugin_eset_ra_task WHERE ({2}){0} ORDER BY creation_date DESC{1}", filterquery[0], filterquery[1], archiveString);

            var table = LtQuery(query).Tables[0];
            foreach (DataRow row in table.Rows)
            {
                string complete = row["complete"].ToString();
                string total = row["total"].ToString();

                // Shows finished details out of all details, for example "3/5".
                row["state"] = complete + "/" + total;

                DateTime date;
                DateTime.TryParse(row["date_received"].ToString(), out date);
                // There is no fallback text here: whatever TryParse left, including
                // DateTime.MinValue, is converted and written.
                row["date_received"] = DateTime.SpecifyKind(date, DateTimeKind.Utc).ToLocalTime().ToString();
                DateTime.TryParse(row["creation_date"].ToString(), out date);
                row["creation_date"] = DateTime.SpecifyKind(date, DateTimeKind.Utc).ToLocalTime().ToString();

                // Keeps only the text before the first '-', trimmed, so "Scan - Weekly" becomes
                // "Scan".
                row["name"] = row["name"].ToString().Split('-')[0].Trim();
            }
            return table;
        }

        //Get list of Groups set up as ESET templates
        public static DataTable GetGroups()
        {
            var between = "RIGHT OUTER JOIN";
            // INNER JOIN lists only groups that have a template; RIGHT OUTER JOIN lists every
            // master group, with null template columns where none is assigned.
            if (Properties.Settings.Default.HideGroups) between = "INNER JOIN";

            const string sql = "SELECT plugin_eset_ra_template.template_name, plugin_eset_ra_template.template_id, mastergroups.Name, mastergroups.GroupID, mastergroups.GroupID AS ID, mastergroups.ParentID, plugin_eset_ra_group.priority FROM labtech.plugin_eset_ra_template INNER JOIN labtech.plugin_eset_ra_group ON plugin_eset_ra_template.template_id = plugin_eset_ra_group.template_id {0} labtech.mastergroups ON plugin_eset_ra_group.group_id = mastergroups.GroupID ORDER BY mastergroups.Name";
            var query = String.Format(sql, between);

            var table = LtQuery(query).Tables[0];
            return table;
        }

        public static DataTable GetDeploymentTasks()
        {
            // The quoted literals 'product', 'method' and 'clients' only create columns that the
            // loop below overwrites; completed counts details whose state is above 2.
            const string sqlStr = @"SELECT 'product' AS product,'method' AS method, (SELECT COUNT(*) FROM plugin_eset_ra_deployment_details WHERE deployment_id=id AND state > 2) AS completed,(SELECT COUNT(*) FROM plugin_eset_ra_deployment_details WHERE deployment_id=id) AS total,'clients' AS count, plugin_eset_ra_deployment.*,computers.Name AS server_name,mastergroups.Name AS group_name FROM plugin_eset_ra_deployment INNER JOIN computers ON computers.ComputerID = plugin_eset_ra_deployment.era_id INNER JOIN plugin_eset_ra_era ON plugin_eset_ra_deployment.era_id = plugin_eset_ra_era.era_id INNER JOIN mastergroups ON plugin_eset_ra_deployment.group_id = mastergroups.GroupID";

            var table = LtQuery(sqlStr).Tables[0];
            if (table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
                    // An install value of "0" is shown as "Install", and any other value as
                    // "Remove".
                    row["method"] = (row["install"].ToString() == "0") ? "Install" : "Remove";
                    // product_id indexes QuasaRa.Products, and the (int) cast requires the column
                    // to hold a boxed int.
                    row["product"] = QuasaRa.Products[(int)row["product_id"]];
                    row["count"] = row["completed"].ToString() + '/' + row["total"].ToString();
                }
            }
            return table;
        }

        public static DataTable GetServers(string RoleFilter = "")
        {
            // An empty filter defaults to the GUID list of every server role.
            if (RoleFilter == "")
                RoleFilter = SOLVERENRoles.Servers.sql;
            const string sql = "SELECT plugin_eset_ra_era.*, REPLACE(computers.Domain,'DC:','') AS Domain_Name,computers.Name AS server_name, roledefinitions.RoleName AS version, roledefinitions.RoleDetectionGuid FROM plugin_eset_ra_era INNER JOIN computerroledefinitions ON plugin_eset_ra_era.era_id = computerroledefinitions.ComputerId INNER JOIN roledefinitions ON computerroledefinitions.RoleDefinitionId = roledefinitions.RoleDefinitionId INNER JOIN computers ON computers.ComputerID = plugin_eset_ra_era.era_id WHERE roledefinitions.RoleDetectionGuid IN ({0}) AND plugin_eset_ra_era.alive = 1";
            var query = String.Format(sql, RoleFilter);
            var table = LtQuery(query).Tables[0];
            if (table.Rows.Count > 0)
            {
                // The added column g is 1 for the V5 server role GUID and 2 for any other role.
                table.Columns.Add("g", typeof(int));
                foreach (DataRow row in table.Rows)
                {
                    row["g"] = (row["RoleDetectionGuid"].ToString() == SOLVERENRoles.Servers.V5.role_guid) ? 1 : 2;


                    DateTime date;
                    DateTime.TryParse(row["last_connected"].ToString(), out date);
                    // The value is only reformatted, with no UTC-to-local conversion, unlike the
                    // endpoint getters.
                    row["last_connected"] = date.ToString();
                }
            }
            return table;
        }

        //Sync ESET ERA machines that are in the Computers table
        public static void SyncServers()
        {
            ELog.Send("Synchronizing Servers...");
            //Download All found ESET endpoints
            var table = LtQuery(String.Format("SELECT computers.LocalAddress,computers.ComputerID FROM computerroledefinitions INNER JOIN computers ON computerroledefinitions.ComputerId = computers.ComputerID INNER JOIN roledefinitions ON computerroledefinitions.RoleDefinitionId = roledefinitions.RoleDefinitionId WHERE roledefinitions.RoleDetectionGuid IN ({0}) GROUP BY ComputerID", SOLVERENRoles.Servers.sql)).Tables[0];
            ELog.Send("Found [{0}] ESET Servers", table.Rows.Count);


            int id;
            string name;

            //reset live_check on all ERA's
            LtQuery("UPDATE plugin_eset_ra_era SET live_check = 0");

            foreach (DataRow row in table.Rows)
            {
                id = Convert.ToInt32(row["ComputerID"].ToString());
                name = row["LocalAddress"].ToString();

                // An existing row is marked and set alive; a new row takes the table default for
                // alive.
                var query = stringReplace("INSERT INTO plugin_eset_ra_era (era_id,address,live_check) VALUES({0},'{1}',1) ON DUPLICATE KEY UPDATE live_check=1, alive=1", id, name);
                LtQuery(query);
            }

            //set alive to 0 for where live_check Is not set to 1
            LtQuery("UPDATE plugin_eset_ra_era SET alive = 0 WHERE live_check != 1");
        }

        //Common db command to create a property table
        static void CreateProperty(string argName, string argInitialValue)
        {
            // INSERT IGNORE leaves an existing property's value untouched, so this only seeds
            // names that are missing.
            LtQuery("INSERT IGNORE INTO `plugin_eset_ra_property`(`Name`,`Value`) VALUES('{0}','{1}')", argName, argInitialValue);
        }
    }
}
