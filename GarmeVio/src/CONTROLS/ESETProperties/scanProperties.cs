using MySqlConnector;

namespace GarmeVio.CONTROLS.ESETProperties
{
    /// <summary>
    /// One plugin_eset_ra_scan row by id.
    /// </summary>
    public class scanProperties : PropertiesForm
    {
        public scanProperties(int id)
        {
            this.Text = "Scan Properties";
            this.ShowRow(DB.Query("SELECT * FROM plugin_eset_ra_scan WHERE id=@id", new MySqlParameter("@id", id)).DefaultView);
        }
    }
}
