/*
 * Shows the progress of the dependency download that SOLVERENState starts. The rows are updated by
 * the download callbacks, so the list is read again on a timer; when no download is in progress the
 * timer stops and the errors, if any, are shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GarmeVio.CONTROLS
{
    public partial class SOLVERENUpdater : Form
    {
        private IContainer components;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn columnFile;
        private DataGridViewTextBoxColumn columnSize;
        private DataGridViewTextBoxColumn columnState;
        private DataGridViewTextBoxColumn columnPercent;
        private Label label1;
        private Button button1;
        private Timer timer1;

        public SOLVERENUpdater()
        {
            this.InitializeComponent();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            this.dataGridView1.DataSource = SOLVERENState.Dependencies.Copy();
            if (!SOLVERENState.DownloadInProgress)
            {
                this.timer1.Stop();
                this.label1.Text = SOLVERENState.Errors.Count > 0 ? string.Join(Environment.NewLine, SOLVERENState.Errors.ToArray()) : "Done.";
            }
        }

        private void button1_Click(object sender, EventArgs e) => this.Close();

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.dataGridView1 = new DataGridView();
            this.columnFile = new DataGridViewTextBoxColumn();
            this.columnSize = new DataGridViewTextBoxColumn();
            this.columnState = new DataGridViewTextBoxColumn();
            this.columnPercent = new DataGridViewTextBoxColumn();
            this.label1 = new Label();
            this.button1 = new Button();
            this.timer1 = new Timer(this.components);
            ((ISupportInitialize)this.dataGridView1).BeginInit();
            this.SuspendLayout();

            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] { this.columnFile, this.columnSize, this.columnState, this.columnPercent });
            this.dataGridView1.Location = new Point(12, 12);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.Size = new Size(520, 200);
            this.dataGridView1.TabIndex = 0;

            this.columnFile.DataPropertyName = "filename";
            this.columnFile.HeaderText = "File";
            this.columnFile.Name = "columnFile";

            this.columnSize.DataPropertyName = "update_size";
            this.columnSize.HeaderText = "Size";
            this.columnSize.Name = "columnSize";

            this.columnState.DataPropertyName = "information";
            this.columnState.HeaderText = "State";
            this.columnState.Name = "columnState";

            this.columnPercent.DataPropertyName = "percent";
            this.columnPercent.HeaderText = "%";
            this.columnPercent.Name = "columnPercent";

            this.label1.Location = new Point(12, 218);
            this.label1.Name = "label1";
            this.label1.Size = new Size(400, 40);
            this.label1.Text = "Downloading...";

            this.button1.Location = new Point(432, 222);
            this.button1.Name = "button1";
            this.button1.Size = new Size(100, 30);
            this.button1.TabIndex = 1;
            this.button1.Text = "Close";
            this.button1.Click += new EventHandler(this.button1_Click);

            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);

            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(544, 264);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "SOLVERENUpdater";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "ESET Dependencies";
            ((ISupportInitialize)this.dataGridView1).EndInit();
            this.ResumeLayout(false);
        }
    }
}
