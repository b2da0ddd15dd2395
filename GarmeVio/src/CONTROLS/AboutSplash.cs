using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace GarmeVio.CONTROLS
{
    public class AboutSplash : Form
    {
        private IContainer components;
        private Label lblName;
        private Label lblVersion;
        private Label lblDatabase;
        private Button btnOK;

        public AboutSplash()
        {
            this.InitializeComponent();
            this.lblVersion.Text = "Version: " + Assembly.GetAssembly(typeof(ERA)).GetName().Version.ToString();
            this.lblDatabase.Text = "Database version: " + ESETLTDB.GetProperty("Version");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblName = new Label();
            this.lblVersion = new Label();
            this.lblDatabase = new Label();
            this.btnOK = new Button();
            this.SuspendLayout();

            this.lblName.Location = new Point(12, 12);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(310, 20);
            this.lblName.Text = "SOLVEREN Remote Administrator Plugin for LabTech";

            this.lblVersion.Location = new Point(12, 36);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new Size(310, 20);

            this.lblDatabase.Location = new Point(12, 60);
            this.lblDatabase.Name = "lblDatabase";
            this.lblDatabase.Size = new Size(310, 20);

            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(247, 88);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 25);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";

            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(334, 125);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblDatabase);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutSplash";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About";
            this.ResumeLayout(false);
        }
    }
}
