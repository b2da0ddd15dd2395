using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using LabTech.Interfaces;

namespace GarmeVio
    {
    /*
     * Manages creation of tasks that will be submitted to LabTech agents
     * The type of task is license, installer, etc.
     * Tasks can be submitted for multiple computers at a time
     */
    public class Tasks
        {
        //TaskTypes will limit the target endpoints displayed and will be sent to the agent to select the course of action
        public string type;
        //The target endpoints of the task are stored as a DataTable
        public DataTable Computers = new DataTable();
        public string opts ="";
        public string description ="";

        /*
         * Initializes Datatable with target endpoints for browser tasks
         */
        public Tasks(string type, int[] computers)
            {
            // The ids are joined unquoted into the IN list, so an empty array produces "IN()" in
            // the query.
            string list = String.Join(",", computers.Select(x => x.ToString()).ToArray());
            this.type = type;
            
            // Only computers that have both an endpoint row and a weight row for the same client
            // and server are returned; image_index is fixed at 0 for the grid icon.
            Computers = DB.Query("SELECT 0 AS image_index, plugin_eset_ra_endpoint.era_id,plugin_eset_ra_endpoint.id, computers.ComputerID,plugin_eset_ra_endpoint.computer_name AS Name FROM plugin_eset_ra_endpoint INNER JOIN plugin_eset_ra_endpoint_weight USING (client_name, era_id) INNER JOIN computers USING(ComputerID) WHERE computers.ComputerID IN({0})", list);
            }

        /*
        * Initializes Datatable with target endpoints from the endpoint console 
        */
        public Tasks(string type, List<SOLVERENEndpoint> endpoints)
            {

            this.type = type;
           
            // These columns mirror the names selected by the other constructor so SubmitTask can
            // read either table the same way.
            Computers.Columns.Add("image_index", typeof(System.Int32));
            Computers.Columns.Add("era_id", typeof(System.Int32));
            Computers.Columns.Add("id", typeof(System.String));
            Computers.Columns.Add("Name", typeof(System.String));

            foreach (var endpoint in endpoints)
                {
                var computerRow = Computers.NewRow();
                computerRow["image_index"] = 0;
                // era_id must be an int here because SubmitTask reads it with Field<int> and a
                // direct int cast.
                computerRow["era_id"] = endpoint.era_id;
                computerRow["id"] = endpoint.id;
                computerRow["Name"] = endpoint.computer_name;
                Computers.Rows.Add(computerRow);
                }
            }

        /*
        * Submits task to database for ERA Plugin Plus to process
        */
        public void SubmitTask()
            {

            //Add entry for each server managing endpoints
            int[] eraIds = Computers.Rows.Cast<DataRow>().Select(myRow => myRow.Field<int>("era_id")).Distinct().ToArray();
            // One queue row is written per managing server, each carrying only the endpoint ids
            // that server manages.
            foreach (int era_id in eraIds)
                {
                //Send list of endpoints which are managed by this server
                string[] endpoints = Computers.Rows.Cast<DataRow>().Where(myRow => (int)myRow["era_id"] == era_id).Select(myRow => myRow.Field<string>("id")).Distinct().ToArray();
                // The ids are stored as one comma separated string, for example "12,15,40", in
                // queue_clients.
                string list = String.Join(",", endpoints.Select(x => x.ToString()).ToArray());

                // The comment column gets a fresh GUID on each insert, so two otherwise identical
                // tasks still produce distinct rows; task_id starts at 0 with state 'Pending Sync'
                // until the server sync fills it in.
                string queueInsert = String.Format(@"INSERT INTO plugin_eset_ra_task (comment, state,task_id, creation_date, queue_clients, queue_opts,era_id,type,description) VALUES('{0}','Pending Sync', 0, UTC_TIMESTAMP(), '{1}', '{2}',{3},'{4}','{5}')", Guid.NewGuid().ToString(), EscapeSqlString(list), EscapeSqlString(opts), era_id, EscapeSqlString(type), EscapeSqlString(description));
                DB.Query(queueInsert);
                }
            //Process any changes to deployment tasks real-time instead of waiting for a schedule sync
            foreach (DataRow ERAserver in SOLVERENState.ERAServers.Rows)
                {
                // Only servers that are marked connected and were just given a queue row are
                // processed now; the rest pick up their rows on the next scheduled sync.
                if (ERAserver["connected"].ToString() == "1" && eraIds.Contains((int)ERAserver["era_id"]))
                    {
                    // ERA is disposed after each server so its connection is not held open while
                    // the loop moves on.
                    using (var era = new ERA(ERAserver))
                        {
                        era.ProcessTaskQueue();
                        }
                    }
                }
            }

        //Escapes a value for use inside a quoted MySQL string literal
        private static string EscapeSqlString(string value)
            {
            // A null becomes an empty literal rather than failing, so an unset type or description
            // is stored as ''.
            if (value == null)
                return "";
            // Backslashes are doubled first; doing it after the quote step would double the
            // backslash that was just added before each quote.
            return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\0", "\\0");
            }
        }
    }
