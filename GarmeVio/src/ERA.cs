/*
 * The plug-in's link to one remote administration server: its row in plugin_eset_ra_era, a session
 * opened with the row's address, port, era_user and password (stored with ESETCrypto, the era_id as
 * pass phrase), and the syncs that copy what the server reports into the plugin_eset_ra_* tables.
 * A V5 server gets a session of its own; a V6 server opens the shared G2_Server session that the
 * policy editor uses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using EraApiWrapper;
using MySqlConnector;
using Newtonsoft.Json.Linq;

namespace GarmeVio
{
    public class ERA : IDisposable
    {
        //Melded policies that this plug-in keeps on a server are named with this prefix and the meld key
        private const string MeldPrefix = "LabTech meld ";

        public int era_id;
        public string server_name = "";
        public bool isG1 = false;
        public bool isConnected = false;
        public string Disconnected = "";
        public event Action<string> OnProgressUpdate;

        private EraSession session;

        public ERA(int era_id) : this(Load(era_id))
        {
        }

        public ERA(DataRow row)
        {
            era_id = Convert.ToInt32(row["era_id"]);
            server_name = Column(row, "server_name");
            isG1 = Column(row, "RoleDetectionGuid") == Roles.Servers.V5.role_guid;
            try
            {
                string user = Column(row, "era_user");
                if (user == "")
                    throw new Exception("No user name is set for this server.");
                int port;
                int.TryParse(Column(row, "port"), out port);
                string password = ESETCrypto.decryptString(Column(row, "password"), era_id.ToString());
                string address = Column(row, "address");
                session = isG1 ? new EraSession(address, port, user, password) : G2_Server.Connect(address, port, user, password);
                isConnected = true;
                Run("UPDATE plugin_eset_ra_era SET connected = 1, last_connected = NOW(), message = 'Connected Successfully' WHERE era_id = @era_id");
            }
            catch (Exception ex)
            {
                Disconnected = ex.Message;
                Run("UPDATE plugin_eset_ra_era SET connected = 0, message = @message WHERE era_id = @era_id", "@message", ex.Message);
            }
        }

        //True when no sync of this server is running
        public bool SyncCheck()
        {
            return Run("SELECT era_id FROM plugin_eset_ra_era WHERE era_id = @era_id AND sync_check = 1").Rows.Count == 0;
        }

        public void SetSyncCheck(bool running)
        {
            Run("UPDATE plugin_eset_ra_era SET sync_check = @running WHERE era_id = @era_id", "@running", running ? 1 : 0);
        }

        public void SyncEndpoints()
        {
            Progress("Downloading endpoints...");
            Run("UPDATE plugin_eset_ra_endpoint SET alive = 0 WHERE era_id = @era_id");
            foreach (JToken computer in session.List("computers"))
                Store("INSERT INTO plugin_eset_ra_endpoint (id, era_id, client_name, computer_name, mac_address, product_name, product_version, virus_signature_db, last_connected, last_scan_date, protection_status_text, alive) "
                    + "VALUES (@id, @era_id, @client_name, @computer_name, @mac_address, @product_name, @product_version, @virus_signature_db, @last_connected, @last_scan_date, @protection_status_text, 1) "
                    + "ON DUPLICATE KEY UPDATE id = @id, client_name = @client_name, computer_name = @computer_name, mac_address = @mac_address, product_name = @product_name, product_version = @product_version, "
                    + "virus_signature_db = @virus_signature_db, last_connected = @last_connected, last_scan_date = @last_scan_date, protection_status_text = @protection_status_text, alive = 1",
                    computer, "id", "client_name", "computer_name", "mac_address", "product_name", "product_version", "virus_signature_db", "last_connected", "last_scan_date", "protection_status_text");
            //Endpoints that several servers report under one MAC address list all those servers
            Run("UPDATE plugin_eset_ra_endpoint e INNER JOIN (SELECT mac_address, GROUP_CONCAT(DISTINCT era_id ORDER BY era_id) AS eras FROM plugin_eset_ra_endpoint WHERE alive = 1 GROUP BY mac_address) m "
                + "ON m.mac_address = e.mac_address SET e.multiple_era_check = m.eras");
        }

        //Scan logs after the given log id; -1 continues after the last one stored
        public void SyncScans(int after)
        {
            Progress("Downloading scan logs...");
            if (after < 0)
                after = Convert.ToInt32(Run("SELECT IFNULL(MAX(scan_id), 0) FROM plugin_eset_ra_scan WHERE era_id = @era_id").Rows[0][0]);
            foreach (JToken scan in session.List("scans").Where(s => (int)s["id"] > after))
                Store("INSERT INTO plugin_eset_ra_scan (scan_id, era_id, client_name, primary_server, date_occurred, date_received, status, targets, scanned, infected, cleaned, `user`, scanner, details) "
                    + "VALUES (@id, @era_id, @client_name, @server, @date_occurred, UTC_TIMESTAMP(), @status, @targets, @scanned, @infected, @cleaned, @user, @scanner, @details)",
                    scan, "id", "client_name", "date_occurred", "status", "targets", "scanned", "infected", "cleaned", "user", "scanner", "details");
            Run("UPDATE plugin_eset_ra_era SET last_scan = UTC_TIMESTAMP() WHERE era_id = @era_id");
        }

        //Threat logs after the given log id; -1 continues after the last one stored
        public void SyncThreats(int after)
        {
            Progress("Downloading threat logs...");
            if (after < 0)
                after = Convert.ToInt32(Run("SELECT IFNULL(MAX(threat_id), 0) FROM plugin_eset_ra_threat WHERE era_id = @era_id").Rows[0][0]);
            foreach (JToken threat in session.List("threats").Where(t => (int)t["id"] > after))
                Store("INSERT INTO plugin_eset_ra_threat (threat_id, era_id, client_name, mac_address, primary_server, date_occurred, date_received, level, threat, object, action, scanner) "
                    + "SELECT @id, @era_id, @client_name, IFNULL(MAX(mac_address), ''), @server, @date_occurred, UTC_TIMESTAMP(), @level, @threat, @object, @action, @scanner "
                    + "FROM plugin_eset_ra_endpoint WHERE era_id = @era_id AND client_name = @client_name",
                    threat, "id", "client_name", "date_occurred", "level", "threat", "object", "action", "scanner");
        }

        //Tasks created in the last given days; 0 takes every task
        public void SyncTasks(int days = 0)
        {
            Progress("Downloading tasks...");
            foreach (JToken task in session.List("tasks"))
                if (days <= 0 || (DateTime)task["creation_date"] >= DateTime.UtcNow.AddDays(-days))
                    StoreTask(task);
            Run("UPDATE plugin_eset_ra_era SET last_task = UTC_TIMESTAMP() WHERE era_id = @era_id");
        }

        public void SyncLicenses()
        {
            Progress("Downloading licenses...");
            Run("DELETE FROM plugin_eset_ra_license WHERE era_id = @era_id");
            foreach (JToken license in session.List("licenses"))
                Store("INSERT INTO plugin_eset_ra_license (era_id, license_key, licensed_to, partner_id, product, expires, clients, used) VALUES (@era_id, @license_key, @licensed_to, @partner_id, @product, @expires, @clients, @used)",
                    license, "license_key", "licensed_to", "partner_id", "product", "expires", "clients", "used");
        }

        //Stores every endpoint's adapters and matches endpoints to computers: an endpoint belongs to the
        //computers whose MAC is one of its adapters' (weight: matching adapters, one more for the same name);
        //only its best matches are kept
        public void SyncNetworkAdapters()
        {
            Progress("Downloading network adapters...");
            Run("DELETE FROM plugin_eset_ra_network_adapter WHERE era_id = @era_id");
            foreach (JToken computer in session.List("computers"))
                foreach (JToken adapter in computer["adapters"] ?? new JArray())
                    Run("INSERT INTO plugin_eset_ra_network_adapter (era_id, client_name, mac_address, ip_address) VALUES (@era_id, @client_name, @mac_address, @ip_address)",
                        "@client_name", (string)computer["client_name"], "@mac_address", (string)adapter["mac_address"], "@ip_address", (string)adapter["ip_address"] ?? "");
            Run("DELETE FROM plugin_eset_ra_endpoint_weight WHERE era_id = @era_id");
            Run("INSERT INTO plugin_eset_ra_endpoint_weight (client_name, era_id, ComputerID, weight) "
                + "SELECT a.client_name, a.era_id, c.ComputerID, COUNT(*) + IF(MAX(c.Name = e.computer_name), 1, 0) FROM plugin_eset_ra_network_adapter a "
                + "INNER JOIN plugin_eset_ra_endpoint e ON e.era_id = a.era_id AND e.client_name = a.client_name AND e.alive = 1 "
                + "INNER JOIN computers c ON REPLACE(REPLACE(UPPER(c.MAC), ':', ''), '-', '') = REPLACE(REPLACE(UPPER(a.mac_address), ':', ''), '-', '') "
                + "WHERE a.era_id = @era_id GROUP BY a.client_name, c.ComputerID");
            Run("DELETE w FROM plugin_eset_ra_endpoint_weight w INNER JOIN (SELECT client_name, MAX(weight) AS best FROM plugin_eset_ra_endpoint_weight WHERE era_id = @era_id GROUP BY client_name) b "
                + "ON b.client_name = w.client_name WHERE w.era_id = @era_id AND w.weight < b.best");
        }

        //Which policy the server applies to each endpoint
        public void SyncPolicies()
        {
            Progress("Downloading policies...");
            Run("UPDATE plugin_eset_ra_endpoint SET actual_policy_name = NULL WHERE era_id = @era_id");
            foreach (JToken policy in session.List("policies"))
                Run("UPDATE plugin_eset_ra_endpoint SET actual_policy_name = @name WHERE era_id = @era_id AND FIND_IN_SET(id, @clients)",
                    "@name", (string)policy["name"], "@clients", String.Join(",", (policy["clients"] ?? new JArray()).Select(c => (string)c)));
        }

        public void syncEndpoints()
        {
            SyncEndpoints();
        }

        public void syncScans(int after)
        {
            SyncScans(after);
        }

        public void syncThreats(int after)
        {
            SyncThreats(after);
        }

        public void syncLicenses()
        {
            SyncLicenses();
        }

        //Sends this server's queued tasks and records the server's answer on the queued row
        public void ProcessTaskQueue()
        {
            foreach (DataRow queued in Run("SELECT id, type, description, queue_opts, queue_clients FROM plugin_eset_ra_task WHERE era_id = @era_id AND task_id = '0' AND state = 'Pending Sync'").Rows)
            {
                Progress("Sending task " + queued["type"] + "...");
                JObject task = session.SendTask(queued["type"].ToString(), queued["description"].ToString(), queued["queue_opts"].ToString(),
                    queued["queue_clients"].ToString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                Run("UPDATE plugin_eset_ra_task SET task_id = @task_id WHERE id = @id", "@task_id", (string)task["id"], "@id", queued["id"]);
                StoreTask(task);
            }
        }

        //Puts the meld on the server and applies it to this server's endpoints in the given LabTech groups
        public void UpdateClientPolicies(Policy meld, string[] groupIds)
        {
            string name = MeldPrefix + meld.meld_key;
            Dictionary<string, string> data = isG1 ? new Dictionary<string, string> { { "", meld.v5.GetPolicyText() } }
                : meld.v6.Products().ToDictionary(product => product.value, product => product.policy_data.data);
            if (!data.Values.Any(d => d != ""))
                return;
            Progress("Updating policy " + name + "...");
            foreach (KeyValuePair<string, string> product in data.Where(d => d.Value != ""))
                session.SetPolicy(name, product.Key, product.Value);
            string clients = String.Join(",", Run("SELECT DISTINCT e.id FROM plugin_eset_ra_endpoint e INNER JOIN plugin_eset_ra_endpoint_weight w ON w.era_id = e.era_id AND w.client_name = e.client_name "
                + "INNER JOIN subgroupwchildren g ON g.ComputerID = w.ComputerID WHERE e.era_id = @era_id AND e.alive = 1 AND FIND_IN_SET(g.GroupID, @groups)", "@groups", String.Join(",", groupIds))
                .Rows.Cast<DataRow>().Select(r => r["id"].ToString()));
            session.AssignPolicy(name, clients.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            Run("UPDATE plugin_eset_ra_endpoint SET requested_policy_name = IF(FIND_IN_SET(id, @clients), @name, NULL) WHERE era_id = @era_id AND (FIND_IN_SET(id, @clients) OR requested_policy_name = @name)",
                "@clients", clients, "@name", name);
        }

        //Removes this plug-in's melded policies that no endpoint of this server requests any more
        public void CleanUpPolicies()
        {
            List<string> requested = Run("SELECT DISTINCT requested_policy_name FROM plugin_eset_ra_endpoint WHERE era_id = @era_id AND alive = 1").Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToList();
            foreach (string name in session.List("policies").Select(p => (string)p["name"]).Distinct().ToList())
            {
                if (name.StartsWith(MeldPrefix) && !requested.Contains(name))
                {
                    Progress("Removing policy " + name + "...");
                    session.DeletePolicy(name);
                }
            }
        }

        //Writes the server's configuration editor into dir\<era_id>_<version>\
        public void SetupConfigEditor(string dir)
        {
            Progress("Setting up the configuration editor...");
            object version = new G2_Server.ERAResponse(JToken.Parse(session.ServerInfo())).FindPropertyValue("productVersion", false);
            string folder = dir + era_id + "_" + version + "\\";
            Directory.CreateDirectory(folder);
            foreach (KeyValuePair<string, string> file in session.ConfigEditor())
                File.WriteAllText(folder + file.Key, file.Value);
        }

        public void Dispose()
        {
            if (session != null)
                session.Dispose();
        }

        private void StoreTask(JToken task)
        {
            string[] fields = { "id", "name", "type", "description", "state", "creation_date" };
            if (Store("SELECT id FROM plugin_eset_ra_task WHERE era_id = @era_id AND task_id = @id", task, fields).Rows.Count == 0)
                Store("INSERT INTO plugin_eset_ra_task (task_id, era_id, name, type, description, state, creation_date, date_received, primary_server) "
                    + "VALUES (@id, @era_id, @name, @type, @description, @state, @creation_date, UTC_TIMESTAMP(), @server)", task, fields);
            else
                Store("UPDATE plugin_eset_ra_task SET name = @name, state = @state, primary_server = @server WHERE era_id = @era_id AND task_id = @id", task, fields);
            Store("DELETE FROM plugin_eset_ra_task_detail WHERE era_id = @era_id AND task_id = @id", task, fields);
            foreach (JToken client in task["clients"] ?? new JArray())
                Run("INSERT INTO plugin_eset_ra_task_detail (task_id, era_id, client_id, client_state_text) VALUES (@task_id, @era_id, @client_id, @state)",
                    "@task_id", (string)task["id"], "@client_id", (string)client["id"], "@state", (string)client["state"]);
        }

        private static DataRow Load(int era_id)
        {
            DataTable rows = DB.Query("SELECT e.*, c.Name AS server_name, (SELECT r.RoleDetectionGuid FROM computerroledefinitions cr INNER JOIN roledefinitions r ON r.RoleDefinitionId = cr.RoleDefinitionId "
                + "WHERE cr.ComputerId = e.era_id AND r.RoleDetectionGuid IN (" + Roles.Servers.sql + ") LIMIT 1) AS RoleDetectionGuid "
                + "FROM plugin_eset_ra_era e LEFT JOIN computers c ON c.ComputerID = e.era_id WHERE e.era_id = @era_id", new MySqlParameter("@era_id", era_id));
            if (rows.Rows.Count == 0)
                throw new Exception(String.Format("Server ID {0} is not in the server list.", era_id));
            return rows.Rows[0];
        }

        private static string Column(DataRow row, string name)
        {
            return row.Table.Columns.Contains(name) ? row[name].ToString() : "";
        }

        //Runs the query with the given names and values bound as parameters; @era_id and @server are always bound
        private DataTable Run(string sql, params object[] namesAndValues)
        {
            List<MySqlParameter> args = new List<MySqlParameter> { new MySqlParameter("@era_id", era_id), new MySqlParameter("@server", server_name) };
            for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
                args.Add(new MySqlParameter((string)namesAndValues[i], namesAndValues[i + 1] ?? DBNull.Value));
            return DB.Query(sql, args.ToArray());
        }

        //Binds the item's fields as @field ("" when the server leaves one out)
        private DataTable Store(string sql, JToken item, params string[] fields)
        {
            return Run(sql, fields.SelectMany(f => new object[] { "@" + f, item[f] is JValue value ? value.Value : "" }).ToArray());
        }

        private void Progress(string text)
        {
            if (OnProgressUpdate != null)
                OnProgressUpdate(text);
        }
    }
}
