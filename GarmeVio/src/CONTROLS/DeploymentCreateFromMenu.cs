/*
 * Lets a technician send a security-product install command to a list of managed computers. The
 * constructor loads the servers from the database into the server combo and records each server's
 * address by era_id. Picking a server fills the product combo, and picking a product stores its
 * value in product. On Submit the plugins table is checked first, then one pipe-separated command
 * is sent for each id in computers, which the caller fills before showing the form. The fields
 * era_id, product and install carry the selections from the handlers to the submit step.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GarmeVio.CONTROLS
{
    public partial class DeploymentCreateFromMenu : Form
    {
        private int group_id;
        /// <summary>
        /// Holds the server chosen in the server combo. Submit sends nothing while it is 0. Submit
        /// and the server handler both use it as the key into ServerAddress.
        /// </summary>
        private int era_id;
        private int g;
        /// <summary>
        /// Set from the product combo's selected entry and sent as the third number of each
        /// command. Submit sends nothing while it is 0.
        /// </summary>
        private int product;
        /// <summary>
        /// Set from the radio group's value and placed second in each command. The server handler
        /// also reads it to decide whether to list the removal entry. It starts at 0, matching the
        /// radio group's initial value.
        /// </summary>
        private int install;
        private Form sender;
        /// <summary>
        /// Released in Dispose when it is not null.
        /// </summary>
        private IContainer components;
        private LayoutControlGroup layoutControlGroup1;
        private LayoutControlGroup layoutControlGroup2;
        private LayoutControl layoutControl1;
        private RadioGroup radioGroup1;
        private LayoutControlGroup layoutControlGroup3;
        private LayoutControlItem layoutControlItem6;
        private SimpleButton simpleButton1Primary;
        private LayoutControlItem layoutControlItem3;
        private SimpleButton simpleButton2;
        private LayoutControlItem layoutControlItem11;
        private ComboBoxEdit comboBoxEdit1;
        private LayoutControlItem layoutControlItem4;
        private ComboBoxEdit comboBoxEdit2;
        private LayoutControlItem layoutControlItem12;
        private LayoutControlItem layoutControlItem8;
        private Label label1;
        private LayoutControlItem layoutControlItem7;
        private Label lblConnectionAddress;
        private LayoutControlItem layoutControlItem13;
        /// <summary>
        /// Each id here gets one command on Submit. The list is emptied when the form closes.
        /// </summary>
        public List<int> computers = new List<int>();
        /// <summary>
        /// Set when a server was loaded; Submit checks the deployment plugin row itself.
        /// </summary>
        public bool ready;
        /// <summary>
        /// Maps era_id to server address. The server combo handler and Submit both look addresses
        /// up here, so every listed server needs an entry.
        /// </summary>
        private Dictionary<int, string> ServerAddress = new Dictionary<int, string>();

        /// <summary>
        /// InitializeComponent has to run before the loop below, because the loop adds items to a
        /// combo that InitializeComponent creates. The optional form argument is only stored.
        /// </summary>
        public DeploymentCreateFromMenu(Form sender = null)
        {
            this.InitializeComponent();
            Global.SetSkins(this);
            this.sender = sender;
            // Each returned row must carry server_name, era_id, g and address columns, since the
            // loop reads them by name.
            System.Data.DataTable servers = ESETLTDB.GetServers(SOLVERENRoles.Servers.V5.sql);
            foreach (System.Data.DataRow row in servers.Rows)
            {
                // The Item receives the row's name, era_id and g. The server handler later reads
                // Value and G back from whichever Item is selected.
                this.comboBoxEdit2.Properties.Items.Add(new DeploymentCreateFromMenu.Item(row["server_name"].ToString(), (int)row["era_id"], (int)row["g"]));
                // Dictionary.Add throws on a repeated era_id, so the query must return each server
                // once. The casts need integer era_id and g columns.
                this.ServerAddress.Add((int)row["era_id"], row["address"].ToString());
            }
            // With no rows the server combo stays empty, so the product combo is never enabled and
            // Submit finds era_id still at 0.
            this.ready = servers.Rows.Count > 0;
        }

        private void radioGroup1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The cast assumes this handler is attached only to a RadioGroup, as
            // InitializeComponent does.
            RadioGroup radioGroup = (RadioGroup)sender;
            // The only radio item has value 0, so choosing it sets install to 0.
            this.install = Convert.ToInt32(radioGroup.EditValue.ToString());
            // The server handler reads comboBoxEdit2.SelectedItem directly, so this rebuild of the
            // product list relies on a server already being chosen.
            if (this.comboBoxEdit1.Properties.Enabled)
                this.comboBoxEdit2_SelectedIndexChanged(null, null);
        }

        /// <summary>
        /// Marks every key press handled, which discards typed characters for the control it
        /// handles.
        /// </summary>
        private void comboBox2_KeyPress(object sender, KeyPressEventArgs e) => e.Handled = true;

        /// <summary>
        /// Reads the plugin flags through ESETLTDB.LtQuery, then sends one command per id in
        /// computers.
        /// </summary>
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            // Checks run in order: no plugin row, Enable not "1", then RemoteAgent not "1". Each
            // shows its own message and stops before anything is sent.
            System.Data.DataTable table = ESETLTDB.LtQuery("SELECT Enable,RemoteAgent FROM plugins WHERE Name='SOLVEREN Remote Administrator V2 - Deployment'").Tables[0];
            // Zero rows means no plugin row exists. Column 0 is Enable and column 1 is
            // RemoteAgent, and both are compared as text against the string 1.
            if (table.Rows.Count < 1)
            {
                MessageBox.Show("To enable deployment,\nplease add the 'SOLVEREN Remote Administrator V2 - Deployment' plugin to LabTech");
                return;
            }
            else if (table.Rows[0][0].ToString() != "1")
            {
                MessageBox.Show("To enable deployment,\nplease enable the 'SOLVEREN Remote Administrator V2 - Deployment' plugin from the LabTech Plugin Manager");
                return;
            }
            else if (table.Rows[0][1].ToString() != "1")
            {
                MessageBox.Show("It looks like the SOLVEREN Deployment plugin is installed and enabled\nbut it was not installed with the \"Remote Agent\" option selected.\nPlease enable the plugin for Remote Agents and try again");
                return;
            }
            else if (this.product == 0 || this.era_id == 0 || this.radioGroup1.EditValue == null)
                return;
            // An empty computers list sends nothing, yet the success message is still shown and
            // the form still closes.
            foreach (int computer in this.computers)
            {
                // Example: install 0, product 4 and computer 17 give the fixed prefix followed by
                // 0, 0, 4, 17 and the server's address, separated by pipes.
                string data = string.Format("SOLVEREN|{0}|{1}|{2}|{3}|{4}", 0, this.install, this.product, computer, this.ServerAddress[this.era_id]);
                try
                {
                    // Each command is addressed to the computer id itself, under the custom
                    // command number taken from LTPluginInfo, with the pipe-separated string as
                    // its payload.
                    Global.ControlCenterHost.SendCommand(computer, LTPluginInfo.CustomCommandNumber, data);
                }
                catch (Exception)
                {
                    // A failure for one agent only shows its id. The loop continues, and the
                    // success message below still appears afterwards.
                    MessageBox.Show("Could not send command to agent. (" + computer.ToString() + ")");
                }
            }
            MessageBox.Show("Deployment command has been sent.");
            // Closing raises FormClosed, which empties computers.
            this.Close();
        }

        private void button3_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Attached to the Load event but does nothing, so all loading happens in the constructor.
        /// </summary>
        private void DeploymentCreateFromMenu_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The count is read when this runs, so call it after computers is filled; changes made
        /// later leave the title stale.
        /// </summary>
        public void Update()
        {
            // Puts the agent count in the title; three ids give "... - (3) agents".
            this.Text = "SOLVEREN Deployment - (" + this.computers.Count + ") agents";
        }

        /// <summary>
        /// Runs when a server is picked, and again from the radio handler with null arguments,
        /// which it never reads.
        /// </summary>
        private void comboBoxEdit2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selecting a server enables the product combo and rebuilds its list from scratch, so
            // entries never pile up across changes.
            this.comboBoxEdit1.Properties.Enabled = true;
            DeploymentCreateFromMenu.Item selectedItem = (DeploymentCreateFromMenu.Item)this.comboBoxEdit2.SelectedItem;
            this.era_id = selectedItem.Value;
            // The label shows the address stored for this era_id by the constructor.
            this.lblConnectionAddress.Text = this.ServerAddress[this.era_id];
            // Both the editor and its Properties are enabled here. The radio handler checks
            // Properties.Enabled to know that a server was picked.
            this.comboBoxEdit1.Enabled = true;
            this.comboBoxEdit1.Properties.Items.Clear();
            // When install is 1, a removal entry with value 0 is listed first.
            if (this.install == 1)
                this.comboBoxEdit1.Properties.Items.Add(new DeploymentCreateFromMenu.Item("Remove any SOLVEREN AV Software", 0, 0));
            // The selected item's G picks the product set: 1 gives values 1 to 3, and anything
            // else gives 4 to 6.
            if (selectedItem.G == 1)
            {
                this.comboBoxEdit1.Properties.Items.Add(new DeploymentCreateFromMenu.Item("SOLVEREN Endpoint Security V5", 1, 0));
                this.comboBoxEdit1.Properties.Items.Add(new DeploymentCreateFromMenu.Item("SOLVEREN Endpoint Antivirus V5", 2, 0));
                this.comboBoxEdit1.Properties.Items.Add(new DeploymentCreateFromMenu.Item("SOLVEREN File Security V4.5", 3, 0));
            }
            else
            {
                this.comboBoxEdit1.Properties.Items.Add(new DeploymentCreateFromMenu.Item("SOLVEREN Endpoint Security V6", 4, 0));
                this.comboBoxEdit1.Properties.Items.Add(new DeploymentCreateFromMenu.Item("SOLVEREN Endpoint Antivirus V6", 5, 0));
                this.comboBoxEdit1.Properties.Items.Add(new DeploymentCreateFromMenu.Item("SOLVEREN File Security V6", 6, 0));
            }
            // The first entry is preselected, so a product shows as chosen as soon as a server is.
            this.comboBoxEdit1.SelectedIndex = 0;
        }

        private void checkButton1_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Cancel only closes the form. The FormClosed handler then clears computers, and no
        /// command is sent.
        /// </summary>
        private void simpleButton2_Click(object sender, EventArgs e) => this.Close();

        /// <summary>
        /// Because the list is cleared on close, a caller must fill computers again before reusing
        /// this form.
        /// </summary>
        private void DeploymentCreateFromMenu_FormClosed(object sender, FormClosedEventArgs e) => this.computers.Clear();

        private void comboBoxEdit1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The cast matches the Item objects that the server handler adds to this combo.
            DeploymentCreateFromMenu.Item selectedItem = (DeploymentCreateFromMenu.Item)this.comboBoxEdit1.SelectedItem;
            // The chosen entry's Value becomes product, which is sent as the third number in the
            // command.
            this.product = selectedItem.Value;
        }

        /// <summary>
        /// Disposes the designer components container before the base form releases its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // When disposing is false, the components container is left alone and only the base
            // class runs.
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: the radio group, server combo, address labels, product combo
        /// (disabled at start) and Submit and Cancel buttons, all wired to the handlers above. The
        /// BeginInit and EndInit calls bracket the setup so each control applies its settings
        /// together.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DeploymentCreateFromMenu));
            this.layoutControlGroup1 = new LayoutControlGroup();
            this.layoutControlGroup2 = new LayoutControlGroup();
            this.layoutControl1 = new LayoutControl();
            this.lblConnectionAddress = new Label();
            this.label1 = new Label();
            this.comboBoxEdit2 = new ComboBoxEdit();
            this.comboBoxEdit1 = new ComboBoxEdit();
            this.simpleButton2 = new SimpleButton();
            this.simpleButton1Primary = new SimpleButton();
            this.radioGroup1 = new RadioGroup();
            this.layoutControlGroup3 = new LayoutControlGroup();
            this.layoutControlItem6 = new LayoutControlItem();
            this.layoutControlItem3 = new LayoutControlItem();
            this.layoutControlItem11 = new LayoutControlItem();
            this.layoutControlItem4 = new LayoutControlItem();
            this.layoutControlItem12 = new LayoutControlItem();
            this.layoutControlItem7 = new LayoutControlItem();
            this.layoutControlItem13 = new LayoutControlItem();
            this.layoutControlItem8 = new LayoutControlItem();
            ((ISupportInitialize)this.layoutControlGroup1).BeginInit();
            ((ISupportInitialize)this.layoutControlGroup2).BeginInit();
            ((ISupportInitialize)this.layoutControl1).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((ISupportInitialize)this.comboBoxEdit2.Properties).BeginInit();
            ((ISupportInitialize)this.comboBoxEdit1.Properties).BeginInit();
            ((ISupportInitialize)this.radioGroup1.Properties).BeginInit();
            ((ISupportInitialize)this.layoutControlGroup3).BeginInit();
            ((ISupportInitialize)this.layoutControlItem6).BeginInit();
            ((ISupportInitialize)this.layoutControlItem3).BeginInit();
            ((ISupportInitialize)this.layoutControlItem11).BeginInit();
            ((ISupportInitialize)this.layoutControlItem4).BeginInit();
            ((ISupportInitialize)this.layoutControlItem12).BeginInit();
            ((ISupportInitialize)this.layoutControlItem7).BeginInit();
            ((ISupportInitialize)this.layoutControlItem13).BeginInit();
            ((ISupportInitialize)this.layoutControlItem8).BeginInit();
            this.SuspendLayout();

            this.layoutControlGroup1.CustomizationFormText = "layoutControlGroup1";
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Location = new Point(0, 0);
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.Size = new Size(278, 170);
            this.layoutControlGroup1.Text = "layoutControlGroup1";
            this.layoutControlGroup1.TextVisible = false;

            this.layoutControlGroup2.CustomizationFormText = "layoutControlGroup1";
            this.layoutControlGroup2.EnableIndentsWithoutBorders = DefaultBoolean.True;
            this.layoutControlGroup2.GroupBordersVisible = false;
            this.layoutControlGroup2.Location = new Point(0, 0);
            this.layoutControlGroup2.Name = "layoutControlGroup1";
            this.layoutControlGroup2.Size = new Size(278, 170);
            this.layoutControlGroup2.Text = "layoutControlGroup1";
            this.layoutControlGroup2.TextVisible = false;

            this.layoutControl1.Controls.Add(this.lblConnectionAddress);
            this.layoutControl1.Controls.Add(this.label1);
            this.layoutControl1.Controls.Add(this.comboBoxEdit2);
            this.layoutControl1.Controls.Add(this.comboBoxEdit1);
            this.layoutControl1.Controls.Add(this.simpleButton2);
            this.layoutControl1.Controls.Add(this.simpleButton1Primary);
            this.layoutControl1.Controls.Add(this.radioGroup1);
            this.layoutControl1.Dock = DockStyle.Fill;
            this.layoutControl1.Location = new Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this.layoutControlGroup3;
            this.layoutControl1.Size = new Size(394, 161);
            this.layoutControl1.TabIndex = 4;
            this.layoutControl1.Text = "layoutControl1";

            this.lblConnectionAddress.Location = new Point(127, 66);
            this.lblConnectionAddress.Name = "lblConnectionAddress";
            this.lblConnectionAddress.Size = new Size(255, 23);
            this.lblConnectionAddress.TabIndex = 21;
            this.lblConnectionAddress.TextAlign = ContentAlignment.MiddleLeft;

            this.label1.Location = new Point(12, 66);
            this.label1.Name = "label1";
            this.label1.Size = new Size(111, 23);
            this.label1.TabIndex = 20;
            this.label1.Text = "Connection Address:";
            this.label1.TextAlign = ContentAlignment.MiddleLeft;

            this.comboBoxEdit2.Location = new Point(131, 42);
            this.comboBoxEdit2.Name = "comboBoxEdit2";
            this.comboBoxEdit2.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.comboBoxEdit2.Size = new Size(251, 20);
            this.comboBoxEdit2.StyleController = this.layoutControl1;
            this.comboBoxEdit2.TabIndex = 18;
            this.comboBoxEdit2.SelectedIndexChanged += new EventHandler(this.comboBoxEdit2_SelectedIndexChanged);
            this.comboBoxEdit2.KeyPress += new KeyPressEventHandler(this.comboBox2_KeyPress);

            this.comboBoxEdit1.Enabled = false;
            this.comboBoxEdit1.Location = new Point(131, 93);
            this.comboBoxEdit1.Name = "comboBoxEdit1";
            this.comboBoxEdit1.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.comboBoxEdit1.Size = new Size(251, 20);
            this.comboBoxEdit1.StyleController = this.layoutControl1;
            this.comboBoxEdit1.TabIndex = 17;
            this.comboBoxEdit1.SelectedIndexChanged += new EventHandler(this.comboBoxEdit1_SelectedIndexChanged);
            this.comboBoxEdit1.KeyPress += new KeyPressEventHandler(this.comboBox2_KeyPress);

            this.simpleButton2.DialogResult = DialogResult.Cancel;
            this.simpleButton2.Location = new Point(204, 117);
            this.simpleButton2.MinimumSize = new Size(0, 32);
            this.simpleButton2.Name = "simpleButton2";
            this.simpleButton2.Size = new Size(178, 32);
            this.simpleButton2.StyleController = this.layoutControl1;
            this.simpleButton2.TabIndex = 16;
            this.simpleButton2.Text = "Cancel";
            this.simpleButton2.Click += new EventHandler(this.simpleButton2_Click);

            this.simpleButton1Primary.Location = new Point(12, 117);
            this.simpleButton1Primary.MinimumSize = new Size(0, 32);
            this.simpleButton1Primary.Name = "simpleButton1Primary";
            this.simpleButton1Primary.Size = new Size(188, 32);
            this.simpleButton1Primary.StyleController = this.layoutControl1;
            this.simpleButton1Primary.TabIndex = 14;
            this.simpleButton1Primary.Text = "Submit";
            this.simpleButton1Primary.Click += new EventHandler(this.simpleButton1_Click);

            this.radioGroup1.EditValue = (object)0;
            this.radioGroup1.Location = new Point(12, 12);
            this.radioGroup1.Name = "radioGroup1";
            this.radioGroup1.Properties.Items.AddRange(new RadioGroupItem[] { new RadioGroupItem((object)0, "Deploy") });
            this.radioGroup1.Size = new Size(370, 26);
            this.radioGroup1.StyleController = this.layoutControl1;
            this.radioGroup1.TabIndex = 8;
            this.radioGroup1.SelectedIndexChanged += new EventHandler(this.radioGroup1_SelectedIndexChanged);

            this.layoutControlGroup3.CustomizationFormText = "layoutControlGroup1";
            this.layoutControlGroup3.EnableIndentsWithoutBorders = DefaultBoolean.True;
            this.layoutControlGroup3.GroupBordersVisible = false;
            this.layoutControlGroup3.Items.AddRange(new BaseLayoutItem[] { this.layoutControlItem6, this.layoutControlItem3, this.layoutControlItem11, this.layoutControlItem4, this.layoutControlItem12, this.layoutControlItem7, this.layoutControlItem13 });
            this.layoutControlGroup3.Location = new Point(0, 0);
            this.layoutControlGroup3.Name = "layoutControlGroup1";
            this.layoutControlGroup3.Size = new Size(394, 161);
            this.layoutControlGroup3.Text = "layoutControlGroup1";
            this.layoutControlGroup3.TextVisible = false;

            this.layoutControlItem6.Control = this.radioGroup1;
            this.layoutControlItem6.CustomizationFormText = "layoutControlItem6";
            this.layoutControlItem6.Location = new Point(0, 0);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Size = new Size(374, 30);
            this.layoutControlItem6.Text = "layoutControlItem6";
            this.layoutControlItem6.TextSize = new Size(0, 0);
            this.layoutControlItem6.TextToControlDistance = 0;
            this.layoutControlItem6.TextVisible = false;

            this.layoutControlItem3.Control = this.simpleButton1Primary;
            this.layoutControlItem3.CustomizationFormText = "layoutControlItem3";
            this.layoutControlItem3.Location = new Point(0, 105);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new Size(192, 36);
            this.layoutControlItem3.Text = "layoutControlItem3";
            this.layoutControlItem3.TextSize = new Size(0, 0);
            this.layoutControlItem3.TextToControlDistance = 0;
            this.layoutControlItem3.TextVisible = false;

            this.layoutControlItem11.Control = this.simpleButton2;
            this.layoutControlItem11.CustomizationFormText = "layoutControlItem11";
            this.layoutControlItem11.Location = new Point(192, 105);
            this.layoutControlItem11.Name = "layoutControlItem11";
            this.layoutControlItem11.Size = new Size(182, 36);
            this.layoutControlItem11.Text = "layoutControlItem11";
            this.layoutControlItem11.TextSize = new Size(0, 0);
            this.layoutControlItem11.TextToControlDistance = 0;
            this.layoutControlItem11.TextVisible = false;

            this.layoutControlItem4.Control = this.comboBoxEdit1;
            this.layoutControlItem4.CustomizationFormText = "layoutControlItem4";
            this.layoutControlItem4.Location = new Point(0, 81);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Size = new Size(374, 24);
            this.layoutControlItem4.Text = "SOLVEREN Product to Target:";
            this.layoutControlItem4.TextSize = new Size(116, 13);

            this.layoutControlItem12.Control = this.comboBoxEdit2;
            this.layoutControlItem12.CustomizationFormText = "layoutControlItem12";
            this.layoutControlItem12.Location = new Point(0, 30);
            this.layoutControlItem12.Name = "layoutControlItem12";
            this.layoutControlItem12.Size = new Size(374, 24);
            this.layoutControlItem12.Text = "Primary ERA server:";
            this.layoutControlItem12.TextSize = new Size(116, 13);

            this.layoutControlItem7.Control = this.label1;
            this.layoutControlItem7.CustomizationFormText = "layoutControlItem7";
            this.layoutControlItem7.Location = new Point(0, 54);
            this.layoutControlItem7.Name = "layoutControlItem7";
            this.layoutControlItem7.Size = new Size(115, 27);
            this.layoutControlItem7.Text = "layoutControlItem7";
            this.layoutControlItem7.TextSize = new Size(0, 0);
            this.layoutControlItem7.TextToControlDistance = 0;
            this.layoutControlItem7.TextVisible = false;

            this.layoutControlItem13.Control = this.lblConnectionAddress;
            this.layoutControlItem13.CustomizationFormText = "layoutControlItem13";
            this.layoutControlItem13.Location = new Point(115, 54);
            this.layoutControlItem13.Name = "layoutControlItem13";
            this.layoutControlItem13.Size = new Size(259, 27);
            this.layoutControlItem13.Text = "layoutControlItem13";
            this.layoutControlItem13.TextSize = new Size(0, 0);
            this.layoutControlItem13.TextToControlDistance = 0;
            this.layoutControlItem13.TextVisible = false;

            this.layoutControlItem8.Control = this.comboBoxEdit1;
            this.layoutControlItem8.CustomizationFormText = "layoutControlItem4";
            this.layoutControlItem8.Location = new Point(0, 85);
            this.layoutControlItem8.Name = "layoutControlItem4";
            this.layoutControlItem8.Size = new Size(378, 24);
            this.layoutControlItem8.Text = "SOLVEREN Product to Target:";
            this.layoutControlItem8.TextSize = new Size(124, 13);
            this.layoutControlItem8.TextToControlDistance = 5;

            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(240, 240, 240);
            this.ClientSize = new Size(394, 161);
            this.Controls.Add(this.layoutControl1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.Name = "DeploymentCreateFromMenu";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "SOLVEREN Deployment";
            this.FormClosed += new FormClosedEventHandler(this.DeploymentCreateFromMenu_FormClosed);
            this.Load += new EventHandler(this.DeploymentCreateFromMenu_Load);
            ((ISupportInitialize)this.layoutControlGroup1).EndInit();
            ((ISupportInitialize)this.layoutControlGroup2).EndInit();
            ((ISupportInitialize)this.layoutControl1).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((ISupportInitialize)this.comboBoxEdit2.Properties).EndInit();
            ((ISupportInitialize)this.comboBoxEdit1.Properties).EndInit();
            ((ISupportInitialize)this.radioGroup1.Properties).EndInit();
            ((ISupportInitialize)this.layoutControlGroup3).EndInit();
            ((ISupportInitialize)this.layoutControlItem6).EndInit();
            ((ISupportInitialize)this.layoutControlItem3).EndInit();
            ((ISupportInitialize)this.layoutControlItem11).EndInit();
            ((ISupportInitialize)this.layoutControlItem4).EndInit();
            ((ISupportInitialize)this.layoutControlItem12).EndInit();
            ((ISupportInitialize)this.layoutControlItem7).EndInit();
            ((ISupportInitialize)this.layoutControlItem13).EndInit();
            ((ISupportInitialize)this.layoutControlItem8).EndInit();
            this.ResumeLayout(false);
        }
    }
}
