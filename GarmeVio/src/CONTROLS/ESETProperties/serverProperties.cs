using System.Data;

namespace GarmeVio.CONTROLS.ESETProperties
{
    /// <summary>
    /// One server as ESETLTDB.GetServers lists it (without its stored password).
    /// </summary>
    public class serverProperties : PropertiesForm
    {
        public serverProperties(int era_id)
        {
            this.Text = "Server Properties";
            DataTable servers = ESETLTDB.GetServers();
            if (servers.Columns.Contains("password"))
                servers.Columns.Remove("password");
            servers.DefaultView.RowFilter = "era_id = " + era_id;
            this.ShowRow(servers.DefaultView);
        }
    }
}
