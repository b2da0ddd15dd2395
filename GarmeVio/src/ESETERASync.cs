/*
 * Splits the server rows from ESETLTDB.GetServers into connected and disconnected tables at
 * construction. CheckDisconnected then retries each disconnected server that has a user set. When
 * one connects, its row is copied into connected and marked connected in the database.
 */
using System.Data;
using System.Linq;

namespace GarmeVio
{
    public class ESETERASync
    {
        public DataTable connected = new DataTable();
        public DataTable disconnected = new DataTable();
        public ESETERASync()
        {
            DataTable eras = ESETLTDB.GetServers("");
            var enumConnected =
                from myRow in eras.Rows.Cast<DataRow>()
                where (int)myRow["connected"] == 1
                select myRow;
            var enumDisconnected =
                    from myRow in eras.Rows.Cast<DataRow>()
                    where (int)myRow["connected"] != 1
                    select myRow;
            // CopyToDataTable throws on an empty sequence, so an empty side falls back to Clone,
            // which has the same columns and no rows.
            connected = enumConnected.Any() ? enumConnected.CopyToDataTable() : eras.Clone();
            disconnected = enumDisconnected.Any() ? enumDisconnected.CopyToDataTable() : eras.Clone();
        }
        public void CheckDisconnected()
        {
            foreach (DataRow r in disconnected.Rows)
            {
                if (r["era_user"].ToString() != "")
                {
                    using (ERA era = new ERA((int)r["era_id"]))
                    {
                        if (era.isConnected)
                        {
                            // The row is imported but not removed from disconnected, so afterwards
                            // both tables hold it.
                            connected.ImportRow(r);
                            ESETLTDB.LtQuery("UPDATE plugin_eset_ra_era SET last_connected=NOW(), connected=1,sync_check=0, message='Connected Successfully' WHERE era_id='{0}'", (int)r["era_id"]);
                        }
                    }
                }
            }
        }
    }
}
