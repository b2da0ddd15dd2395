using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GarmeVio.CONTROLS;

namespace GarmeVio.Forms.Actions
{
    /// <summary>
    /// Adds a policy from a file: a V5 policy XML file through Policy.UploadPolicy here, a policy
    /// export in policyImport.
    /// </summary>
    public partial class templateUpload : Form
    {
        private IContainer components = null;
        private Label labelFile;
        private TextBox textFile;
        private Button buttonBrowse;
        private Label labelName;
        private TextBox textName;
        protected Button buttonUploadPrimary;
        private Button buttonCancel;
        protected OpenFileDialog openFileDialog1;

        public templateUpload(ESET_UI_MAIN owner)
        {
            this.InitializeComponent();
            this.Owner = owner;
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            if (this.openFileDialog1.ShowDialog() != DialogResult.OK)
                return;
            this.textFile.Text = this.openFileDialog1.FileName;
            if (this.textName.Text == "")
                this.textName.Text = Path.GetFileNameWithoutExtension(this.openFileDialog1.FileName);
        }

        /// <summary>
        /// Returns "Success" or the reason the file was not added.
        /// </summary>
        protected virtual string Upload(string file, string name)
        {
            return Policy.UploadPolicy(file, name);
        }

        private void buttonUpload_Click(object sender, EventArgs e)
        {
            string result = this.Upload(this.textFile.Text, this.textName.Text.Trim());
            if (result == "Success")
                this.DialogResult = DialogResult.OK;
            else
                MessageBox.Show(result, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelFile = new Label();
            this.textFile = new TextBox();
            this.buttonBrowse = new Button();
            this.labelName = new Label();
            this.textName = new TextBox();
            this.buttonUploadPrimary = new Button();
            this.buttonCancel = new Button();
            this.openFileDialog1 = new OpenFileDialog();
            this.SuspendLayout();

            this.labelFile.Location = new Point(12, 15);
            this.labelFile.Name = "labelFile";
            this.labelFile.Size = new Size(80, 20);
            this.labelFile.Text = "Policy file:";

            this.textFile.Location = new Point(98, 12);
            this.textFile.Name = "textFile";
            this.textFile.Size = new Size(270, 20);
            this.textFile.TabIndex = 0;

            this.buttonBrowse.Location = new Point(374, 10);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new Size(75, 24);
            this.buttonBrowse.TabIndex = 1;
            this.buttonBrowse.Text = "Browse...";
            this.buttonBrowse.Click += new EventHandler(this.buttonBrowse_Click);

            this.labelName.Location = new Point(12, 43);
            this.labelName.Name = "labelName";
            this.labelName.Size = new Size(80, 20);
            this.labelName.Text = "Policy name:";

            this.textName.Location = new Point(98, 40);
            this.textName.Name = "textName";
            this.textName.Size = new Size(351, 20);
            this.textName.TabIndex = 2;

            this.buttonUploadPrimary.Location = new Point(253, 72);
            this.buttonUploadPrimary.Name = "buttonUploadPrimary";
            this.buttonUploadPrimary.Size = new Size(95, 28);
            this.buttonUploadPrimary.TabIndex = 3;
            this.buttonUploadPrimary.Text = "Upload";
            this.buttonUploadPrimary.Click += new EventHandler(this.buttonUpload_Click);

            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(354, 72);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(95, 28);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";

            this.openFileDialog1.Filter = "V5 Policy XML|*.xml";

            this.AcceptButton = this.buttonUploadPrimary;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(461, 112);
            this.Controls.Add(this.labelFile);
            this.Controls.Add(this.textFile);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.textName);
            this.Controls.Add(this.buttonUploadPrimary);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "templateUpload";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Upload Policy";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
