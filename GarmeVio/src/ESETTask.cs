/*
 * Records an ESET task for the chosen computers and hands it to the servers that manage them. The
 * constructor joins computer IDs to endpoint rows by matching MAC addresses and stores the result
 * in Computers. Callers then set description and opts before calling SubmitTask. SubmitTask writes
 * one pending task row per server (era_id), then has each connected server in that set process its
 * queue.
 */
namespace GarmeVio
{
    using System;
    using System.Data;
    using System.Linq;

    public class ESETTask
    {
        public DataTable Computers = new DataTable();
        public string description = "";
        public string opts = "";
        public string type;

        public ESETTask(string type, int[] computers)
        {
            string computerList = string.Join(",", (from x in computers select x.ToString()).ToArray<string>());
            this.type = type;
            this.Computers = ESETLTDB.LtQuery("SELECT 0 AS image_index, plugin_eset_ra_endpoint.era_id,plugin_eset_ra_endpoint.id, computers.ComputerID,computers.Name FROM plugin_eset_ra_endpoint INNER JOIN computers ON plugin_eset_ra_endpoint.mac_address = computers.MAC WHERE computers.ComputerID IN({0})", computerList).Tables[0];
        }

        public void SubmitTask()
        {
            // Each distinct era_id gets its own task row, so rows with era_id 1, 1, 2 produce two
            // inserts.
            int[] eraIds = (from myRow in this.Computers.Rows.Cast<DataRow>() select myRow.Field<int>("era_id")).Distinct<int>().ToArray<int>();
            ESETERASync sync = new ESETERASync();
            foreach (int era_id in eraIds)
            {
                string[] endpointIds = (from myRow in this.Computers.Rows.Cast<DataRow>()
                    where ((int) myRow["era_id"]) == era_id
                    select myRow.Field<string>("id")).Distinct<string>().ToArray<string>();
                string endpointList = string.Join(",", (from x in endpointIds select x.ToString()).ToArray<string>());
                // Each insert gets a fresh GUID as its comment, a task_id of 0, and that server's
                // endpoint IDs joined with commas.
                string query = string.Format("INSERT INTO plugin_eset_ra_task (comment, state,task_id, creation_date, queue_clients, queue_opts,era_id,type,description) VALUES('{0}','Pending Sync', 0, NOW(), '{1}', '{2}',{3},'{4}','{5}')", Guid.NewGuid().ToString(), SqlEscape(endpointList), SqlEscape(this.opts), era_id, SqlEscape(this.type), SqlEscape(this.description));
                ESETLTDB.LtQuery(query);
            }
            // Only servers listed in sync.connected whose era_id just received a task are
            // processed, and each ERA is disposed once its queue has run.
            foreach (DataRow row in sync.connected.Rows)
            {
                if (eraIds.Contains<int>((int) row["era_id"]))
                {
                    using (ERA iera = new ERA(row))
                    {
                        iera.ProcessTaskQueue();
                    }
                }
            }
        }

        /// <summary>
        /// Doubles backslashes and single quotes, so it's becomes it''s; null comes back as null,
        /// which string.Format writes as an empty string.
        /// </summary>
        private static string SqlEscape(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
