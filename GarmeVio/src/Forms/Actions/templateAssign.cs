using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using GarmeVio.SOLVEREN_Plugin;
using MySqlConnector;

namespace GarmeVio.Forms.Actions
{
    /// <summary>
    /// Assigns a policy to LabTech groups: the checked groups get a plugin_eset_ra_group row with the
    /// chosen priority, unchecked ones lose theirs. Groups the user may not modify cannot be toggled.
    /// </summary>
    public partial class templateAssign : Form
    {
        private int templateId;
        private HashSet<int> assigned = new HashSet<int>();
        private Dictionary<int, TreeNode> groups = new Dictionary<int, TreeNode>();
        private IContainer components = null;
        private TreeView treeGroups;
        private Label labelPriority;
        private NumericUpDown numericPriority;
        private Button buttonSavePrimary;
        private Button buttonCancel;

        public templateAssign(int templateId, string templateName)
        {
            this.InitializeComponent();
            this.templateId = templateId;
            this.Text = "Assign Policy - " + templateName;
            foreach (DataRow row in DB.Query("SELECT group_id, priority FROM plugin_eset_ra_group WHERE template_id=@template_id", new MySqlParameter("@template_id", templateId)).Rows)
            {
                this.assigned.Add(Convert.ToInt32(row["group_id"]));
                this.numericPriority.Value = Convert.ToInt32(row["priority"]);
            }

            DataTable table = ESETLTDB.LtQuery("SELECT GroupID, ParentID, Name FROM mastergroups ORDER BY Name").Tables[0];
            foreach (DataRow row in table.Rows)
            {
                int id = Convert.ToInt32(row["GroupID"]);
                TreeNode node = new TreeNode(row["Name"].ToString());
                node.Tag = id;
                node.Checked = this.assigned.Contains(id);
                this.groups[id] = node;
            }
            foreach (DataRow row in table.Rows)
            {
                TreeNode parent;
                TreeNode node = this.groups[Convert.ToInt32(row["GroupID"])];
                if (this.groups.TryGetValue(Convert.ToInt32(row["ParentID"]), out parent))
                    parent.Nodes.Add(node);
                else
                    this.treeGroups.Nodes.Add(node);
            }
        }

        private void treeGroups_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            if (!Permissions.CheckGroup((int)e.Node.Tag))
            {
                e.Cancel = true;
                Permissions.Denied();
            }
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            foreach (TreeNode node in this.groups.Values)
            {
                int id = (int)node.Tag;
                string sql = !node.Checked ? (this.assigned.Contains(id) ? "DELETE FROM plugin_eset_ra_group WHERE group_id=@group_id AND template_id=@template_id" : null)
                    : this.assigned.Contains(id) ? "UPDATE plugin_eset_ra_group SET priority=@priority WHERE group_id=@group_id AND template_id=@template_id"
                    : "INSERT INTO plugin_eset_ra_group (group_id,template_id,priority,sub_priority) SELECT @group_id,@template_id,@priority,IFNULL(MAX(sub_priority),0)+1 FROM plugin_eset_ra_group";
                if (sql != null)
                    DB.Query(sql, new MySqlParameter("@group_id", id), new MySqlParameter("@template_id", this.templateId), new MySqlParameter("@priority", (int)this.numericPriority.Value));
            }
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
            this.treeGroups = new TreeView();
            this.labelPriority = new Label();
            this.numericPriority = new NumericUpDown();
            this.buttonSavePrimary = new Button();
            this.buttonCancel = new Button();
            ((ISupportInitialize)this.numericPriority).BeginInit();
            this.SuspendLayout();

            this.treeGroups.CheckBoxes = true;
            this.treeGroups.Location = new Point(12, 12);
            this.treeGroups.Name = "treeGroups";
            this.treeGroups.Size = new Size(336, 320);
            this.treeGroups.TabIndex = 0;
            this.treeGroups.BeforeCheck += new TreeViewCancelEventHandler(this.treeGroups_BeforeCheck);

            this.labelPriority.Location = new Point(12, 343);
            this.labelPriority.Name = "labelPriority";
            this.labelPriority.Size = new Size(60, 20);
            this.labelPriority.Text = "Priority:";

            this.numericPriority.Location = new Point(78, 340);
            this.numericPriority.Maximum = 1000;
            this.numericPriority.Name = "numericPriority";
            this.numericPriority.Size = new Size(60, 20);
            this.numericPriority.TabIndex = 1;
            this.numericPriority.Value = 1;

            this.buttonSavePrimary.Location = new Point(152, 370);
            this.buttonSavePrimary.Name = "buttonSavePrimary";
            this.buttonSavePrimary.Size = new Size(95, 28);
            this.buttonSavePrimary.TabIndex = 2;
            this.buttonSavePrimary.Text = "Save";
            this.buttonSavePrimary.Click += new EventHandler(this.buttonSave_Click);

            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(253, 370);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(95, 28);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";

            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(360, 410);
            this.Controls.Add(this.treeGroups);
            this.Controls.Add(this.labelPriority);
            this.Controls.Add(this.numericPriority);
            this.Controls.Add(this.buttonSavePrimary);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "templateAssign";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Assign Policy";
            ((ISupportInitialize)this.numericPriority).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
