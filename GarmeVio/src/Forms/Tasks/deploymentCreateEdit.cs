using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GarmeVio.CONTROLS;
using GarmeVio.SOLVEREN_Plugin;
using MySqlConnector;
using Item = GarmeVio.CONTROLS.DeploymentCreateFromMenu.Item;

namespace GarmeVio.Forms.Tasks
{
    /// <summary>
    /// Creates a group deployment task: a plugin_eset_ra_deployment row (status 0) that
    /// QuasaRa.ProcessDeployment carries out. OK is enabled once every field is filled.
    /// </summary>
    public partial class deploymentCreateEdit : Form
    {
        private IContainer components = null;
        private Label labelName;
        private TextBox textName;
        private Label labelServer;
        private ComboBox comboServer;
        private RadioButton radioInstall;
        private RadioButton radioRemove;
        private Label labelProduct;
        private ComboBox comboProduct;
        private Label labelGroup;
        private ComboBox comboGroup;
        private Label labelOS;
        private CheckedListBox checkedListOS;
        private CheckBox checkPersist;
        private Button buttonOKPrimary;
        private Button buttonCancel;

        public deploymentCreateEdit()
        {
            this.InitializeComponent();
            foreach (DataRow row in ESETLTDB.GetServers().Rows)
                this.comboServer.Items.Add(new Item(row["server_name"].ToString(), (int)row["era_id"], (int)row["g"]));
            foreach (DataRow row in ESETLTDB.LtQuery("SELECT GroupID, Name FROM mastergroups ORDER BY Name").Tables[0].Rows)
            {
                int id = Convert.ToInt32(row["GroupID"]);
                if (Permissions.CheckGroup(id))
                    this.comboGroup.Items.Add(new Item(row["Name"].ToString(), id, 0));
            }
        }

        /// <summary>
        /// Lists the products of the chosen server's generation (1 = V5); removal adds the
        /// product-independent entry 0 first.
        /// </summary>
        private void LoadProducts(object sender, EventArgs e)
        {
            this.comboProduct.Items.Clear();
            Item server = (Item)this.comboServer.SelectedItem;
            if (server != null)
            {
                if (this.radioRemove.Checked)
                    this.comboProduct.Items.Add(new Item(QuasaRa.Products[0], 0, 0));
                for (int i = server.G == 1 ? 1 : 4, last = i + 2; i <= last; i++)
                    this.comboProduct.Items.Add(new Item(QuasaRa.Products[i], i, 0));
            }
            this.UpdateOK(sender, e);
        }

        private void UpdateOK(object sender, EventArgs e)
        {
            this.UpdateOK(this.checkedListOS.CheckedItems.Count);
        }

        private void checkedListOS_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            this.UpdateOK(this.checkedListOS.CheckedItems.Count + (e.NewValue == CheckState.Checked ? 1 : -1));
        }

        private void UpdateOK(int systems)
        {
            this.buttonOKPrimary.Enabled = this.textName.Text.Trim() != "" && this.comboServer.SelectedItem != null && this.comboProduct.SelectedItem != null && this.comboGroup.SelectedItem != null && systems > 0;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            DB.Query("INSERT INTO plugin_eset_ra_deployment (name,era_id,product_id,group_id,os,install,persist,status) VALUES (@name,@era_id,@product_id,@group_id,@os,@install,@persist,0)",
                new MySqlParameter("@name", this.textName.Text.Trim()),
                new MySqlParameter("@era_id", ((Item)this.comboServer.SelectedItem).Value),
                new MySqlParameter("@product_id", ((Item)this.comboProduct.SelectedItem).Value),
                new MySqlParameter("@group_id", ((Item)this.comboGroup.SelectedItem).Value),
                new MySqlParameter("@os", string.Join(",", this.checkedListOS.CheckedItems.Cast<string>())),
                new MySqlParameter("@install", this.radioRemove.Checked ? 1 : 0),
                new MySqlParameter("@persist", this.checkPersist.Checked ? 1 : 0));
            this.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelName = new Label();
            this.textName = new TextBox();
            this.labelServer = new Label();
            this.comboServer = new ComboBox();
            this.radioInstall = new RadioButton();
            this.radioRemove = new RadioButton();
            this.labelProduct = new Label();
            this.comboProduct = new ComboBox();
            this.labelGroup = new Label();
            this.comboGroup = new ComboBox();
            this.labelOS = new Label();
            this.checkedListOS = new CheckedListBox();
            this.checkPersist = new CheckBox();
            this.buttonOKPrimary = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();

            this.labelName.Location = new Point(12, 15);
            this.labelName.Name = "labelName";
            this.labelName.Size = new Size(110, 20);
            this.labelName.Text = "Task name:";

            this.textName.Location = new Point(128, 12);
            this.textName.Name = "textName";
            this.textName.Size = new Size(260, 20);
            this.textName.TabIndex = 0;
            this.textName.TextChanged += new EventHandler(this.UpdateOK);

            this.labelServer.Location = new Point(12, 42);
            this.labelServer.Name = "labelServer";
            this.labelServer.Size = new Size(110, 20);
            this.labelServer.Text = "Primary ERA server:";

            this.comboServer.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboServer.Location = new Point(128, 39);
            this.comboServer.Name = "comboServer";
            this.comboServer.Size = new Size(260, 21);
            this.comboServer.TabIndex = 1;
            this.comboServer.SelectedIndexChanged += new EventHandler(this.LoadProducts);

            this.radioInstall.Checked = true;
            this.radioInstall.Location = new Point(128, 66);
            this.radioInstall.Name = "radioInstall";
            this.radioInstall.Size = new Size(80, 20);
            this.radioInstall.TabIndex = 2;
            this.radioInstall.Text = "Install";

            this.radioRemove.Location = new Point(214, 66);
            this.radioRemove.Name = "radioRemove";
            this.radioRemove.Size = new Size(80, 20);
            this.radioRemove.TabIndex = 3;
            this.radioRemove.Text = "Remove";
            this.radioRemove.CheckedChanged += new EventHandler(this.LoadProducts);

            this.labelProduct.Location = new Point(12, 95);
            this.labelProduct.Name = "labelProduct";
            this.labelProduct.Size = new Size(110, 20);
            this.labelProduct.Text = "Product:";

            this.comboProduct.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboProduct.Location = new Point(128, 92);
            this.comboProduct.Name = "comboProduct";
            this.comboProduct.Size = new Size(260, 21);
            this.comboProduct.TabIndex = 4;
            this.comboProduct.SelectedIndexChanged += new EventHandler(this.UpdateOK);

            this.labelGroup.Location = new Point(12, 122);
            this.labelGroup.Name = "labelGroup";
            this.labelGroup.Size = new Size(110, 20);
            this.labelGroup.Text = "Group:";

            this.comboGroup.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboGroup.Location = new Point(128, 119);
            this.comboGroup.Name = "comboGroup";
            this.comboGroup.Size = new Size(260, 21);
            this.comboGroup.TabIndex = 5;
            this.comboGroup.SelectedIndexChanged += new EventHandler(this.UpdateOK);

            this.labelOS.Location = new Point(12, 148);
            this.labelOS.Name = "labelOS";
            this.labelOS.Size = new Size(110, 20);
            this.labelOS.Text = "Operating systems:";

            this.checkedListOS.CheckOnClick = true;
            this.checkedListOS.Items.AddRange(new object[] { "Windows XP", "Windows Vista", "Windows 7", "Windows 8", "Windows 10", "Server 2003", "Server 2008", "Server 2008 R2", "Server 2012", "Server 2012 R2", "Server 2016" });
            this.checkedListOS.Location = new Point(128, 146);
            this.checkedListOS.Name = "checkedListOS";
            this.checkedListOS.Size = new Size(260, 124);
            this.checkedListOS.TabIndex = 6;
            this.checkedListOS.ItemCheck += new ItemCheckEventHandler(this.checkedListOS_ItemCheck);

            this.checkPersist.Location = new Point(128, 276);
            this.checkPersist.Name = "checkPersist";
            this.checkPersist.Size = new Size(260, 20);
            this.checkPersist.TabIndex = 7;
            this.checkPersist.Text = "Persist (also deploy to computers added later)";

            this.buttonOKPrimary.Enabled = false;
            this.buttonOKPrimary.Location = new Point(192, 306);
            this.buttonOKPrimary.Name = "buttonOKPrimary";
            this.buttonOKPrimary.Size = new Size(95, 28);
            this.buttonOKPrimary.TabIndex = 8;
            this.buttonOKPrimary.Text = "OK";
            this.buttonOKPrimary.Click += new EventHandler(this.buttonOK_Click);

            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(293, 306);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(95, 28);
            this.buttonCancel.TabIndex = 9;
            this.buttonCancel.Text = "Cancel";

            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(400, 346);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.textName);
            this.Controls.Add(this.labelServer);
            this.Controls.Add(this.comboServer);
            this.Controls.Add(this.radioInstall);
            this.Controls.Add(this.radioRemove);
            this.Controls.Add(this.labelProduct);
            this.Controls.Add(this.comboProduct);
            this.Controls.Add(this.labelGroup);
            this.Controls.Add(this.comboGroup);
            this.Controls.Add(this.labelOS);
            this.Controls.Add(this.checkedListOS);
            this.Controls.Add(this.checkPersist);
            this.Controls.Add(this.buttonOKPrimary);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "deploymentCreateEdit";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "New Deployment Task";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
