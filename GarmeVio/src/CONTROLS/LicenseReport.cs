/*
 * The licence report: the licences that the last sync stored for each server, and the endpoints
 * that use them, counted per client (of the clients the user may see) and product.
 */
using MySqlConnector;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GarmeVio.CONTROLS
{
    public partial class LicenseReport : Form
    {
        private IContainer components;
        private Label label1;
        private DataGridView dataGridView1;
        private Label label2;
        private DataGridView dataGridView2;
        private Panel panel1;
        private Button button2;

        public LicenseReport()
        {
            this.InitializeComponent();
            this.dataGridView1.DataSource = DB.Query("SELECT computers.Name AS Server, licensed_to AS `Licensed To`, product AS Product, expires AS Expires, clients AS Clients, used AS Used FROM plugin_eset_ra_license LEFT JOIN computers ON computers.ComputerID = plugin_eset_ra_license.era_id ORDER BY Server");
            this.dataGridView2.DataSource = DB.Query("SELECT clients.Name AS Client, plugin_eset_ra_endpoint.product_name AS Product, COUNT(DISTINCT computers.ComputerID) AS Endpoints FROM plugin_eset_ra_endpoint INNER JOIN computers ON plugin_eset_ra_endpoint.mac_address = computers.MAC INNER JOIN clients ON computers.ClientID = clients.ClientID WHERE plugin_eset_ra_endpoint.alive = 1 AND clients.ClientID IN (SELECT ClientID FROM usersec WHERE UserID = @user AND ComputerID = 0) GROUP BY clients.ClientID, clients.Name, plugin_eset_ra_endpoint.product_name ORDER BY clients.Name, Product", new MySqlParameter("@user", Global.CurrentUserID));
        }

        private void button2_Click(object sender, EventArgs e) => this.Close();

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.dataGridView1 = new DataGridView();
            this.label2 = new Label();
            this.dataGridView2 = new DataGridView();
            this.panel1 = new Panel();
            this.button2 = new Button();
            ((ISupportInitialize)this.dataGridView1).BeginInit();
            ((ISupportInitialize)this.dataGridView2).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();

            this.label1.Dock = DockStyle.Top;
            this.label1.Name = "label1";
            this.label1.Text = "Licenses reported by the servers:";
            this.label1.TextAlign = ContentAlignment.BottomLeft;

            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.Dock = DockStyle.Top;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.Size = new Size(600, 130);
            this.dataGridView1.TabIndex = 0;

            this.label2.Dock = DockStyle.Top;
            this.label2.Name = "label2";
            this.label2.Text = "Endpoints per client:";
            this.label2.TextAlign = ContentAlignment.BottomLeft;

            this.dataGridView2.AllowUserToAddRows = false;
            this.dataGridView2.AllowUserToDeleteRows = false;
            this.dataGridView2.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView2.Dock = DockStyle.Fill;
            this.dataGridView2.Name = "dataGridView2";
            this.dataGridView2.ReadOnly = true;
            this.dataGridView2.RowHeadersVisible = false;
            this.dataGridView2.TabIndex = 1;

            this.panel1.Controls.Add(this.button2);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(600, 44);

            this.button2.Location = new Point(6, 6);
            this.button2.Name = "button2";
            this.button2.Size = new Size(100, 30);
            this.button2.TabIndex = 3;
            this.button2.Text = "Close";
            this.button2.Click += new EventHandler(this.button2_Click);

            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(600, 420);
            this.Controls.Add(this.dataGridView2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel1);
            this.Name = "LicenseReport";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "License Report";
            ((ISupportInitialize)this.dataGridView1).EndInit();
            ((ISupportInitialize)this.dataGridView2).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
