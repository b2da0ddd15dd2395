using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MySqlConnector;

namespace GarmeVio
{
    public class clientTab : UserControl
    {
        private IContainer components;
        private TabControl tabControl1;
        private TabPage tabEndpoint;
        private TabPage tabThreats;
        private TabPage tabScans;
        private DataGridView gridEndpoint;
        private DataGridView gridThreats;
        private DataGridView gridScans;

        public clientTab(string context, int computerId)
        {
            this.InitializeComponent();
            this.Name = context;
            this.gridEndpoint.DataSource = DB.Query("SELECT plugin_eset_ra_endpoint.* FROM plugin_eset_ra_endpoint INNER JOIN computers ON plugin_eset_ra_endpoint.mac_address = computers.MAC WHERE computers.ComputerID = @id AND plugin_eset_ra_endpoint.alive = 1", new MySqlParameter("@id", computerId));
            this.gridThreats.DataSource = DB.Query("SELECT plugin_eset_ra_threat.* FROM plugin_eset_ra_threat INNER JOIN plugin_eset_ra_endpoint ON plugin_eset_ra_threat.client_name = plugin_eset_ra_endpoint.client_name AND plugin_eset_ra_threat.era_id = plugin_eset_ra_endpoint.era_id INNER JOIN computers ON plugin_eset_ra_endpoint.mac_address = computers.MAC WHERE computers.ComputerID = @id AND plugin_eset_ra_endpoint.alive = 1 ORDER BY date_occurred DESC", new MySqlParameter("@id", computerId));
            this.gridScans.DataSource = DB.Query("SELECT plugin_eset_ra_scan.* FROM plugin_eset_ra_scan INNER JOIN plugin_eset_ra_endpoint ON plugin_eset_ra_scan.client_name = plugin_eset_ra_endpoint.client_name AND plugin_eset_ra_scan.era_id = plugin_eset_ra_endpoint.era_id INNER JOIN computers ON plugin_eset_ra_endpoint.mac_address = computers.MAC WHERE computers.ComputerID = @id AND plugin_eset_ra_endpoint.alive = 1 ORDER BY date_occurred DESC", new MySqlParameter("@id", computerId));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tabControl1 = new TabControl();
            this.tabEndpoint = new TabPage();
            this.tabThreats = new TabPage();
            this.tabScans = new TabPage();
            this.gridEndpoint = new DataGridView();
            this.gridThreats = new DataGridView();
            this.gridScans = new DataGridView();
            ((ISupportInitialize)this.gridEndpoint).BeginInit();
            ((ISupportInitialize)this.gridThreats).BeginInit();
            ((ISupportInitialize)this.gridScans).BeginInit();
            this.tabControl1.SuspendLayout();
            this.SuspendLayout();

            this.tabControl1.Controls.Add(this.tabEndpoint);
            this.tabControl1.Controls.Add(this.tabThreats);
            this.tabControl1.Controls.Add(this.tabScans);
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Name = "tabControl1";

            this.tabEndpoint.Controls.Add(this.gridEndpoint);
            this.tabEndpoint.Name = "tabEndpoint";
            this.tabEndpoint.Text = "Endpoint";

            this.tabThreats.Controls.Add(this.gridThreats);
            this.tabThreats.Name = "tabThreats";
            this.tabThreats.Text = "Threats";

            this.tabScans.Controls.Add(this.gridScans);
            this.tabScans.Name = "tabScans";
            this.tabScans.Text = "Scans";

            this.gridEndpoint.AllowUserToAddRows = false;
            this.gridEndpoint.Dock = DockStyle.Fill;
            this.gridEndpoint.Name = "gridEndpoint";
            this.gridEndpoint.ReadOnly = true;

            this.gridThreats.AllowUserToAddRows = false;
            this.gridThreats.Dock = DockStyle.Fill;
            this.gridThreats.Name = "gridThreats";
            this.gridThreats.ReadOnly = true;

            this.gridScans.AllowUserToAddRows = false;
            this.gridScans.Dock = DockStyle.Fill;
            this.gridScans.Name = "gridScans";
            this.gridScans.ReadOnly = true;

            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Size = new Size(800, 400);
            ((ISupportInitialize)this.gridEndpoint).EndInit();
            ((ISupportInitialize)this.gridThreats).EndInit();
            ((ISupportInitialize)this.gridScans).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
