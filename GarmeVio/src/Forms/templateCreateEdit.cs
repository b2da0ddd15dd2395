using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GarmeVio.CONTROLS;
using MySqlConnector;

namespace GarmeVio.Forms
{
    /// <summary>
    /// Creates (templateId -1) or edits a policy: its name, merge flag, V5 policy (edited in the
    /// external configuration editor) and one policy per V6 product (edited in PolicyEditor).
    /// Nothing is written until Save.
    /// </summary>
    public partial class templateCreateEdit : Form
    {
        private int templateId;
        private Policy policy;
        private HashSet<int> changedProducts = new HashSet<int>();
        private IContainer components = null;
        private Label labelName;
        private TextBox textName;
        private CheckBox checkMerge;
        private Button buttonV5;
        private ListView listProducts;
        private ColumnHeader columnProduct;
        private ColumnHeader columnPolicy;
        private Button buttonV6;
        private Button buttonSavePrimary;
        private Button buttonCancel;

        public templateCreateEdit(int templateId, string name)
        {
            this.InitializeComponent();
            this.templateId = templateId;
            this.policy = templateId == -1 ? new Policy() : new Policy(templateId);
            if (name != "")
                this.policy.name = name;
            this.Text = templateId == -1 ? "New Policy" : "Edit Policy - " + this.policy.name;
            this.textName.Text = this.policy.name;
            this.checkMerge.Checked = this.policy.merge;
            this.LoadProducts();
        }

        /// <summary>
        /// Writes the template row (inserting it when templateId is -1) and the V6 policies of the
        /// given products; an empty V6 policy removes that product's row. Returns the template id.
        /// </summary>
        internal static int Store(int templateId, Policy policy, IEnumerable<int> products)
        {
            MySqlParameter[] args = { new MySqlParameter("@id", templateId), new MySqlParameter("@name", policy.name), new MySqlParameter("@merge", policy.merge ? 1 : 0), new MySqlParameter("@policy", policy.v5.GetPolicyText()) };
            if (templateId == -1)
                templateId = Convert.ToInt32(DB.Query("INSERT INTO plugin_eset_ra_template (template_name,`merge`,policy,updated) VALUES (@name,@merge,@policy,UTC_TIMESTAMP()); SELECT LAST_INSERT_ID()", args).Rows[0][0]);
            else
                DB.Query("UPDATE plugin_eset_ra_template SET template_name=@name, `merge`=@merge, policy=@policy, updated=UTC_TIMESTAMP() WHERE template_id=@id", args);

            foreach (int product_id in products)
            {
                string data = policy.v6.GetProductByID(product_id).policy_data.data;
                DB.Query(data == "" ? "DELETE FROM plugin_eset_ra_template_config WHERE template_id=@id AND product_id=@product_id"
                    : "INSERT INTO plugin_eset_ra_template_config (template_id,product_id,policy,updated) VALUES (@id,@product_id,@policy,UTC_TIMESTAMP()) ON DUPLICATE KEY UPDATE policy=@policy, updated=UTC_TIMESTAMP()",
                    new MySqlParameter("@id", templateId), new MySqlParameter("@product_id", product_id), new MySqlParameter("@policy", data));
            }
            return templateId;
        }

        private void LoadProducts()
        {
            this.listProducts.Items.Clear();
            foreach (Policy.V6.V6_Product product in Policy.V6.AllProducts)
            {
                Policy.V6.V6_Product own = this.policy.v6.GetProductByID(product.id);
                ListViewItem item = new ListViewItem(new string[] { product.name, own != null && own.policy_data.data != "" ? "Configured" : "" });
                item.Tag = product.id;
                this.listProducts.Items.Add(item);
            }
        }

        private void buttonV5_Click(object sender, EventArgs e)
        {
            using (PolicyEditorV5 editor = new PolicyEditorV5())
            {
                editor.SetConfig(this.policy.v5.GetPolicyText());
                string before = editor.GetConfig();
                editor.Start();
                string after = editor.GetConfig();
                if (after != before)
                    this.policy.v5.SetPolicy(after);
            }
        }

        private void buttonV6_Click(object sender, EventArgs e)
        {
            if (this.listProducts.SelectedItems.Count == 0)
                return;
            int product_id = (int)this.listProducts.SelectedItems[0].Tag;
            this.policy.name = this.textName.Text.Trim();
            if (this.policy.v6.GetProductByID(product_id) == null)
                this.policy.v6.Products().Add(new Policy.V6.V6_Product(product_id));
            PolicyEditor editor = new PolicyEditor(this.policy, product_id);
            if (editor.IsDisposed)
                return;
            editor.ShowDialog(this);
            if (editor.updated)
                this.changedProducts.Add(product_id);
            this.LoadProducts();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (this.textName.Text.Trim() == "")
            {
                MessageBox.Show("Please enter a policy name.");
                return;
            }
            this.policy.name = this.textName.Text.Trim();
            this.policy.merge = this.checkMerge.Checked;
            Store(this.templateId, this.policy, this.changedProducts);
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
            this.checkMerge = new CheckBox();
            this.buttonV5 = new Button();
            this.listProducts = new ListView();
            this.columnProduct = new ColumnHeader();
            this.columnPolicy = new ColumnHeader();
            this.buttonV6 = new Button();
            this.buttonSavePrimary = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();

            this.labelName.Location = new Point(12, 15);
            this.labelName.Name = "labelName";
            this.labelName.Size = new Size(80, 20);
            this.labelName.Text = "Policy name:";

            this.textName.Location = new Point(98, 12);
            this.textName.Name = "textName";
            this.textName.Size = new Size(370, 20);
            this.textName.TabIndex = 0;

            this.checkMerge.Location = new Point(98, 38);
            this.checkMerge.Name = "checkMerge";
            this.checkMerge.Size = new Size(370, 20);
            this.checkMerge.TabIndex = 1;
            this.checkMerge.Text = "Merge exclusions and scheduler with other policies";

            this.buttonV5.Location = new Point(12, 64);
            this.buttonV5.Name = "buttonV5";
            this.buttonV5.Size = new Size(160, 28);
            this.buttonV5.TabIndex = 2;
            this.buttonV5.Text = "Edit V5 Policy...";
            this.buttonV5.Click += new EventHandler(this.buttonV5_Click);

            this.listProducts.Columns.AddRange(new ColumnHeader[] { this.columnProduct, this.columnPolicy });
            this.listProducts.FullRowSelect = true;
            this.listProducts.HideSelection = false;
            this.listProducts.Location = new Point(12, 100);
            this.listProducts.MultiSelect = false;
            this.listProducts.Name = "listProducts";
            this.listProducts.Size = new Size(456, 260);
            this.listProducts.TabIndex = 3;
            this.listProducts.View = View.Details;
            this.listProducts.DoubleClick += new EventHandler(this.buttonV6_Click);

            this.columnProduct.Text = "V6 Product";
            this.columnProduct.Width = 330;

            this.columnPolicy.Text = "Policy";
            this.columnPolicy.Width = 100;

            this.buttonV6.Location = new Point(12, 368);
            this.buttonV6.Name = "buttonV6";
            this.buttonV6.Size = new Size(160, 28);
            this.buttonV6.TabIndex = 4;
            this.buttonV6.Text = "Edit V6 Policy...";
            this.buttonV6.Click += new EventHandler(this.buttonV6_Click);

            this.buttonSavePrimary.Location = new Point(272, 368);
            this.buttonSavePrimary.Name = "buttonSavePrimary";
            this.buttonSavePrimary.Size = new Size(95, 28);
            this.buttonSavePrimary.TabIndex = 5;
            this.buttonSavePrimary.Text = "Save";
            this.buttonSavePrimary.Click += new EventHandler(this.buttonSave_Click);

            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(373, 368);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(95, 28);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "Cancel";

            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(480, 408);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.textName);
            this.Controls.Add(this.checkMerge);
            this.Controls.Add(this.buttonV5);
            this.Controls.Add(this.listProducts);
            this.Controls.Add(this.buttonV6);
            this.Controls.Add(this.buttonSavePrimary);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "templateCreateEdit";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Policy";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
