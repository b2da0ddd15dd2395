using MySqlConnector;

namespace GarmeVio.CONTROLS.ESETProperties
{
    /// <summary>
    /// One plugin_eset_ra_task row and its per-client plugin_eset_ra_task_detail rows.
    /// </summary>
    public class taskProperties : PropertiesForm
    {
        public taskProperties(string task_id, int era_id)
        {
            this.Text = "Task Properties";
            this.ShowRow(DB.Query("SELECT * FROM plugin_eset_ra_task WHERE task_id=@task_id AND era_id=@era_id ORDER BY creation_date DESC", new MySqlParameter("@task_id", task_id), new MySqlParameter("@era_id", era_id)).DefaultView);
            this.AddTab("Clients", DB.Query("SELECT * FROM plugin_eset_ra_task_detail WHERE task_id=@task_id", new MySqlParameter("@task_id", task_id)));
        }
    }
}
