/*
 * First-run setup, opened by ESET_UI when servers are found but none is connected. It lists the
 * servers; the connection of the selected one is set up and tested in serverConnection, and Open
 * Dashboard starts ESET_UI again, which closes this window and opens the dashboard once a server
 * is connected.
 */
using GarmeVio.Forms.Settings;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GarmeVio.CONTROLS
{
    public partial class ServerSetup : Form
    {
        private IContainer components;
        private Label label1;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn columnServer;
        private DataGridViewTextBoxColumn columnAddress;
        private DataGridViewTextBoxColumn columnUser;
        private DataGridViewTextBoxColumn columnStatus;
        private Button button1;
        private Button button2;

        public ServerSetup()
        {
            this.InitializeComponent();
            this.LoadServers();
        }

        private void LoadServers()
        {
            this.dataGridView1.DataSource = ESETLTDB.GetServers();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (this.dataGridView1.CurrentRow == null)
                return;
            serverConnection connection = new serverConnection(Convert.ToInt32(((System.Data.DataRowView)this.dataGridView1.CurrentRow.DataBoundItem)["era_id"]));
            connection.ShowDialog();
            this.LoadServers();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            new ESET_UI();
        }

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
            this.columnServer = new DataGridViewTextBoxColumn();
            this.columnAddress = new DataGridViewTextBoxColumn();
            this.columnUser = new DataGridViewTextBoxColumn();
            this.columnStatus = new DataGridViewTextBoxColumn();
            this.button1 = new Button();
            this.button2 = new Button();
            ((ISupportInitialize)this.dataGridView1).BeginInit();
            this.SuspendLayout();

            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(560, 32);
            this.label1.Text = "ESET Remote Administrator servers were found, but none is connected yet. Set up the connection of each server, then open the dashboard.";

            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] { this.columnServer, this.columnAddress, this.columnUser, this.columnStatus });
            this.dataGridView1.Location = new Point(12, 44);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new Size(560, 180);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.CellDoubleClick += new DataGridViewCellEventHandler(this.button1_Click);

            this.columnServer.DataPropertyName = "server_name";
            this.columnServer.HeaderText = "Server";
            this.columnServer.Name = "columnServer";

            this.columnAddress.DataPropertyName = "address";
            this.columnAddress.HeaderText = "Address";
            this.columnAddress.Name = "columnAddress";

            this.columnUser.DataPropertyName = "era_user";
            this.columnUser.HeaderText = "User";
            this.columnUser.Name = "columnUser";

            this.columnStatus.DataPropertyName = "message";
            this.columnStatus.HeaderText = "Status";
            this.columnStatus.Name = "columnStatus";

            this.button1.Location = new Point(12, 232);
            this.button1.Name = "button1";
            this.button1.Size = new Size(150, 30);
            this.button1.TabIndex = 1;
            this.button1.Text = "Set Up Connection...";
            this.button1.Click += new EventHandler(this.button1_Click);

            this.button2.Location = new Point(422, 232);
            this.button2.Name = "button2";
            this.button2.Size = new Size(150, 30);
            this.button2.TabIndex = 2;
            this.button2.Text = "Open Dashboard";
            this.button2.Click += new EventHandler(this.button2_Click);

            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(584, 274);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "ServerSetup";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "ESET Server Setup";
            ((ISupportInitialize)this.dataGridView1).EndInit();
            this.ResumeLayout(false);
        }
    }
}
