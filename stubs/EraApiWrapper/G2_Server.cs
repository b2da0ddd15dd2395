// Stand-in for the V6 server's client library: one static session that the whole program shares,
// its server information call and response reader, and the policy data encoding and merge.
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EraApiWrapper
{
    public class G2_Server : EraSession
    {
        private static G2_Server session;

        private G2_Server(string address, int port, string user, string password) : base(address, port, user, password) { }

        public static G2_Server Connect(string address, int port, string user, string password)
        {
            session = new G2_Server(address, port, user, password);
            return session;
        }

        public static bool isConnectionAlive()
        {
            return session != null && session.open;
        }

        public static void Disconnect()
        {
            if (session != null)
                session.Dispose();
        }

        public static class Misc
        {
            public static string RpcGetServerInfoRequest()
            {
                if (session == null)
                    throw new ERAException("Not connected.");
                return session.ServerInfo();
            }
        }

        public class ERAResponse
        {
            private readonly JToken response;

            public ERAResponse(JToken response)
            {
                this.response = response;
            }

            //The first property of that name at any depth: its plain value, or the token itself; null if there is none
            public object FindPropertyValue(string name, bool ignoreCase)
            {
                JProperty property = response.SelectTokens("..*").Select(t => t.Parent).OfType<JProperty>()
                    .FirstOrDefault(p => String.Equals(p.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
                if (property == null)
                    return null;
                return property.Value is JValue value ? value.Value : property.Value;
            }
        }

        //Policy data is the policy's JSON settings, base64-encoded (UTF-8)
        public static class Policy
        {
            public static string decodePolicyData(string data)
            {
                return String.IsNullOrEmpty(data) ? "" : Encoding.UTF8.GetString(Convert.FromBase64String(data));
            }

            public static string encodePolicyData(string json)
            {
                return String.IsNullOrEmpty(json) ? "" : Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
            }

            //Merges policies in order: a later policy's settings override an earlier one's, objects merge key by key
            public class Merge
            {
                private readonly JObject merged = new JObject();

                public Merge(string[] policies)
                {
                    foreach (string policy in policies.Where(p => !String.IsNullOrWhiteSpace(p)))
                        merged.Merge(JObject.Parse(policy), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace, MergeNullValueHandling = MergeNullValueHandling.Merge });
                }

                public string PolicyJSON()
                {
                    return merged.ToString(Formatting.None);
                }
            }
        }
    }
}
