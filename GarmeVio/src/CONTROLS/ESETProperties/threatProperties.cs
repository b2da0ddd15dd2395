using MySqlConnector;

namespace GarmeVio.CONTROLS.ESETProperties
{
    /// <summary>
    /// One plugin_eset_ra_threat row by id.
    /// </summary>
    public class threatProperties : PropertiesForm
    {
        public threatProperties(int id)
        {
            this.Text = "Threat Properties";
            this.ShowRow(DB.Query("SELECT * FROM plugin_eset_ra_threat WHERE id=@id", new MySqlParameter("@id", id)).DefaultView);
        }
    }
}
