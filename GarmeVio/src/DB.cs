using System.Data;
using MySqlConnector;

namespace GarmeVio
{
    //The plugin's database calls: a query string goes through the host (ESETLTDB); a query that
    //takes MySqlParameters binds them on the connection in the DbConnection setting
    static class DB
    {
        public static DataTable Query(string sql)
        {
            return FirstTable(ESETLTDB.LtQuery(sql));
        }

        public static DataTable Query(string format, params object[] args)
        {
            return FirstTable(ESETLTDB.LtQuery(format, args));
        }

        //First cell of the first row, "" when there is none
        public static string QueryValue(string sql)
        {
            DataTable table = Query(sql);
            return table.Rows.Count > 0 ? table.Rows[0][0].ToString() : "";
        }

        //e.g. DB.Query("UPDATE plugin_eset_ra_era SET message=@message WHERE era_id=@id", new MySqlParameter("@message", text), new MySqlParameter("@id", id))
        public static DataTable Query(string sql, params MySqlParameter[] parameters)
        {
            using (var connection = new MySqlConnection(Properties.Settings.Default.DbConnection))
            using (var command = new MySqlCommand(sql, connection))
            using (var adapter = new MySqlDataAdapter(command))
            {
                command.Parameters.AddRange(parameters);
                var table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }

        public static void SetupDB()
        {
            ESETLTDB.SetupDB();
        }

        //Brings the tables in line with a fresh start: no sync is running yet, so the sync locks are released
        public static void AlignDatabase(bool keepSyncChecks)
        {
            if (!keepSyncChecks)
                Query("UPDATE plugin_eset_ra_era SET sync_check = 0");
        }

        public static void SendStatistics()
        {
            ESETLTDB.SendStatistics();
        }

        public static string GetProperty(string name)
        {
            return ESETLTDB.GetProperty(name);
        }

        public static void SetProperty(string name, string value)
        {
            ESETLTDB.SetProperty(name, value);
        }

        static DataTable FirstTable(DataSet data)
        {
            return data != null && data.Tables.Count > 0 ? data.Tables[0] : new DataTable();
        }
    }
}
