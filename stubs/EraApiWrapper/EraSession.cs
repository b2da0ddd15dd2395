// Stand-in for the remote administration server's client library: the servers, their computers,
// logs, tasks, licences and policies live in one JSON data file on this machine (README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EraApiWrapper
{
    public class ERAException : Exception
    {
        public ERAException(string message) : base(message) { }
    }

    //A logged-in session on one server of the data file
    public class EraSession : IDisposable
    {
        private static string DataFile => Environment.GetEnvironmentVariable("ERA_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "EraApiWrapper", "servers.json");

        private readonly string address;
        private readonly int port;
        internal bool open = true;

        public EraSession(string address, int port, string user, string password)
        {
            this.address = address;
            this.port = port;
            JObject server = Find(Load());
            if (server == null)
                throw new ERAException(String.Format("No server answers at {0}:{1}.", address, port));
            if ((string)server["user"] != user || (string)server["password"] != password)
                throw new ERAException("Login failed: wrong user name or password.");
        }

        public string ServerInfo()
        {
            JObject server = Server();
            return new JObject(new JProperty("serverInfo", new JObject(
                new JProperty("productName", "Remote Administrator Server"),
                new JProperty("productVersion", (string)server["productVersion"] ?? ""),
                new JProperty("address", address), new JProperty("port", port)))).ToString();
        }

        //computers, scans, threats, tasks, licenses or policies
        public JArray List(string name)
        {
            return Server()[name] as JArray ?? new JArray();
        }

        //Records the task and answers with it: id, name, type, description, options, state, creation_date, clients;
        //ids are numbered over the tasks of all servers, so no two servers share one
        public JObject SendTask(string type, string description, string options, string[] clients)
        {
            JObject task = null;
            Change(server =>
            {
                JArray tasks = Items(server, "tasks");
                task = new JObject(
                    new JProperty("id", "task-" + (server.Root.SelectTokens("servers[*].tasks[*]").Count() + 1)),
                    new JProperty("name", type + " - " + description),
                    new JProperty("type", type), new JProperty("description", description), new JProperty("options", options),
                    new JProperty("state", "Sent"),
                    new JProperty("creation_date", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss")),
                    new JProperty("clients", new JArray(clients.Select(c => new JObject(new JProperty("id", c), new JProperty("state", "Pending"))))));
                tasks.Add(task);
            });
            return task;
        }

        //Creates or replaces the policy of one product ("" for a V5 policy)
        public void SetPolicy(string name, string product, string data)
        {
            Change(server =>
            {
                JArray policies = Items(server, "policies");
                JObject policy = policies.OfType<JObject>().FirstOrDefault(p => (string)p["name"] == name && (string)p["product"] == product);
                if (policy == null)
                    policies.Add(policy = new JObject(new JProperty("name", name), new JProperty("product", product), new JProperty("clients", new JArray())));
                policy["data"] = data;
            });
        }

        //The named policy applies to exactly these computers from now on
        public void AssignPolicy(string name, string[] clients)
        {
            Change(server =>
            {
                foreach (JObject policy in Items(server, "policies").OfType<JObject>())
                {
                    IEnumerable<string> kept = Items(policy, "clients").Select(c => (string)c).Where(c => !clients.Contains(c));
                    policy["clients"] = new JArray((string)policy["name"] == name ? clients : kept.ToArray());
                }
            });
        }

        public void DeletePolicy(string name)
        {
            Change(server =>
            {
                foreach (JObject policy in Items(server, "policies").OfType<JObject>().Where(p => (string)p["name"] == name).ToList())
                    policy.Remove();
            });
        }

        //The server's configuration editor page, file name to content
        public Dictionary<string, string> ConfigEditor()
        {
            Server();
            return new Dictionary<string, string> { { "ce.html", ConfigEditorPage } };
        }

        public void Dispose()
        {
            open = false;
        }

        private JObject Server()
        {
            if (!open)
                throw new ERAException("Not connected.");
            JObject server = Find(Load());
            if (server == null)
                throw new ERAException(String.Format("No server answers at {0}:{1}.", address, port));
            return server;
        }

        private void Change(Action<JObject> change)
        {
            JObject root = Load();
            if (!open || Find(root) == null)
                throw new ERAException("Not connected.");
            change(Find(root));
            File.WriteAllText(DataFile, root.ToString(Formatting.Indented));
        }

        private JObject Find(JObject root)
        {
            return Items(root, "servers").OfType<JObject>().FirstOrDefault(s => (string)s["address"] == address && (port == 0 || (int?)s["port"] == port));
        }

        private static JArray Items(JObject parent, string name)
        {
            if (!(parent[name] is JArray))
                parent[name] = new JArray();
            return (JArray)parent[name];
        }

        private static JObject Load()
        {
            if (!File.Exists(DataFile))
                return new JObject();
            using (JsonTextReader reader = new JsonTextReader(new StreamReader(DataFile)) { DateParseHandling = DateParseHandling.None })
                return JObject.Load(reader);
        }

        private const string ConfigEditorPage = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Policy configuration</title></head>"
            + "<body><div id=\"wrapper\">Policy configuration editor</div></body></html>";
    }
}
