using System.Data;
using GarmeVio.CONTROLS.ESETProperties;
using MySqlConnector;

namespace GarmeVio.Forms
{
    /// <summary>
    /// One deployment task as ESETLTDB.GetDeploymentTasks lists it, and each of its computers'
    /// state and details (plugin_eset_ra_deployment_details).
    /// </summary>
    public class deploymentProperties : PropertiesForm
    {
        public deploymentProperties(int id)
        {
            this.Text = "Deployment Task";
            DataView task = ESETLTDB.GetDeploymentTasks().DefaultView;
            task.RowFilter = "id = " + id;
            this.ShowRow(task);
            this.AddTab("Computers", DB.Query("SELECT d.computer_id, c.Name AS computer, CASE d.state WHEN 0 THEN 'Pending' WHEN 1 THEN 'Sent' WHEN 3 THEN 'Success' WHEN 4 THEN 'Failed' END AS state, d.state_date, d.details FROM plugin_eset_ra_deployment_details d LEFT JOIN computers c ON c.ComputerID = d.computer_id WHERE d.deployment_id=@id ORDER BY c.Name", new MySqlParameter("@id", id)));
        }
    }
}
