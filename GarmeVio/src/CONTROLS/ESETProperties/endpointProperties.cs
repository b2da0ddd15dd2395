using MySqlConnector;

namespace GarmeVio.CONTROLS.ESETProperties
{
    /// <summary>
    /// The endpoint rows of one LabTech computer (joined on its MAC), with that endpoint's threats and scans.
    /// </summary>
    public class endpointProperties : PropertiesForm
    {
        private const string LogJoin = " INNER JOIN plugin_eset_ra_endpoint e ON l.client_name = e.client_name AND l.era_id = e.era_id INNER JOIN computers c ON e.mac_address = c.MAC WHERE c.ComputerID=@id AND e.alive = 1 ORDER BY l.date_occurred DESC";

        public endpointProperties(int computerId)
        {
            this.Text = "Endpoint Properties";
            this.ShowRow(DB.Query("SELECT c.ComputerID, c.Name AS computer, c.OS, e.* FROM plugin_eset_ra_endpoint e INNER JOIN computers c ON e.mac_address = c.MAC WHERE c.ComputerID=@id AND e.alive = 1", new MySqlParameter("@id", computerId)).DefaultView);
            this.AddTab("Threats", DB.Query("SELECT l.* FROM plugin_eset_ra_threat l" + LogJoin, new MySqlParameter("@id", computerId)));
            this.AddTab("Scans", DB.Query("SELECT l.* FROM plugin_eset_ra_scan l" + LogJoin, new MySqlParameter("@id", computerId)));
        }
    }
}
