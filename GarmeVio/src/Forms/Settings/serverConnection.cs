using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using MySqlConnector;

namespace GarmeVio.Forms.Settings
{
    /// <summary>
    /// Connection settings of one plugin_eset_ra_era row. Connect stores address, port, user and (when
    /// one is typed) the password encrypted with ESETCrypto under the era_id, then tests the
    /// connection through ERA and records connected, last_connected and message.
    /// </summary>
    public partial class serverConnection : Form
    {
        private int era_id;
        private IContainer components = null;
        private Label labelAddress;
        private TextBox textAddress;
        private Label labelPort;
        private TextBox textPort;
        private Label labelUser;
        private TextBox textUser;
        private Label labelPassword;
        private TextBox textPassword;
        private Label labelMessage;
        private Button buttonConnectPrimary;
        private Button buttonCancel;

        public serverConnection(int era_id)
        {
            this.InitializeComponent();
            this.era_id = era_id;
            DataTable table = DB.Query("SELECT e.*, c.Name AS server_name FROM plugin_eset_ra_era e LEFT JOIN computers c ON c.ComputerID = e.era_id WHERE e.era_id=@era_id", new MySqlParameter("@era_id", era_id));
            if (table.Rows.Count > 0)
            {
                DataRow row = table.Rows[0];
                this.Text = "Server Connection - " + row["server_name"];
                this.textAddress.Text = row["address"].ToString();
                this.textPort.Text = row["port"].ToString();
                this.textUser.Text = row["era_user"].ToString();
                this.labelMessage.Text = row["message"].ToString();
            }
        }

        private void buttonConnect_Click(object sender, EventArgs e)
        {
            int port;
            if (!int.TryParse(this.textPort.Text, out port))
            {
                MessageBox.Show("The port must be a number.");
                return;
            }
            object password = this.textPassword.Text == "" ? (object)DBNull.Value : ESETCrypto.encryptString(this.textPassword.Text, this.era_id.ToString());
            DB.Query("UPDATE plugin_eset_ra_era SET address=@address, port=@port, era_user=@user, password=IFNULL(@password, password) WHERE era_id=@era_id",
                new MySqlParameter("@address", this.textAddress.Text.Trim()), new MySqlParameter("@port", port), new MySqlParameter("@user", this.textUser.Text.Trim()),
                new MySqlParameter("@password", password), new MySqlParameter("@era_id", this.era_id));

            bool connected;
            string message;
            using (ERA era = new ERA(this.era_id))
            {
                connected = era.isConnected;
                message = connected ? "Connected Successfully" : era.Disconnected;
            }
            DB.Query("UPDATE plugin_eset_ra_era SET connected=@connected, last_connected=IF(@connected=1, NOW(), last_connected), sync_check=IF(@connected=1, 0, sync_check), message=@message WHERE era_id=@era_id",
                new MySqlParameter("@connected", connected ? 1 : 0), new MySqlParameter("@message", message), new MySqlParameter("@era_id", this.era_id));

            this.labelMessage.Text = message;
            if (connected)
                this.DialogResult = DialogResult.OK;
            else
                MessageBox.Show(message, "Server Connection", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelAddress = new Label();
            this.textAddress = new TextBox();
            this.labelPort = new Label();
            this.textPort = new TextBox();
            this.labelUser = new Label();
            this.textUser = new TextBox();
            this.labelPassword = new Label();
            this.textPassword = new TextBox();
            this.labelMessage = new Label();
            this.buttonConnectPrimary = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();

            this.labelAddress.Location = new Point(12, 15);
            this.labelAddress.Name = "labelAddress";
            this.labelAddress.Size = new Size(80, 20);
            this.labelAddress.Text = "Address:";

            this.textAddress.Location = new Point(98, 12);
            this.textAddress.Name = "textAddress";
            this.textAddress.Size = new Size(250, 20);
            this.textAddress.TabIndex = 0;

            this.labelPort.Location = new Point(12, 41);
            this.labelPort.Name = "labelPort";
            this.labelPort.Size = new Size(80, 20);
            this.labelPort.Text = "Port:";

            this.textPort.Location = new Point(98, 38);
            this.textPort.Name = "textPort";
            this.textPort.Size = new Size(80, 20);
            this.textPort.TabIndex = 1;

            this.labelUser.Location = new Point(12, 67);
            this.labelUser.Name = "labelUser";
            this.labelUser.Size = new Size(80, 20);
            this.labelUser.Text = "User:";

            this.textUser.Location = new Point(98, 64);
            this.textUser.Name = "textUser";
            this.textUser.Size = new Size(250, 20);
            this.textUser.TabIndex = 2;

            this.labelPassword.Location = new Point(12, 93);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new Size(80, 20);
            this.labelPassword.Text = "Password:";

            this.textPassword.Location = new Point(98, 90);
            this.textPassword.Name = "textPassword";
            this.textPassword.Size = new Size(250, 20);
            this.textPassword.TabIndex = 3;
            this.textPassword.UseSystemPasswordChar = true;

            this.labelMessage.Location = new Point(12, 118);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(336, 32);

            this.buttonConnectPrimary.Location = new Point(152, 155);
            this.buttonConnectPrimary.Name = "buttonConnectPrimary";
            this.buttonConnectPrimary.Size = new Size(95, 28);
            this.buttonConnectPrimary.TabIndex = 4;
            this.buttonConnectPrimary.Text = "Connect";
            this.buttonConnectPrimary.Click += new EventHandler(this.buttonConnect_Click);

            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(253, 155);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(95, 28);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Cancel";

            this.AcceptButton = this.buttonConnectPrimary;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(360, 195);
            this.Controls.Add(this.labelAddress);
            this.Controls.Add(this.textAddress);
            this.Controls.Add(this.labelPort);
            this.Controls.Add(this.textPort);
            this.Controls.Add(this.labelUser);
            this.Controls.Add(this.textUser);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textPassword);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.buttonConnectPrimary);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "serverConnection";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Server Connection";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
