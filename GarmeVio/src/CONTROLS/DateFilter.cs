/*
 * Asks for the two dates of a log filter range. date1 and date2 are set (to the picked days) only
 * when OK is clicked; the caller checks the range.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GarmeVio.CONTROLS
{
    public partial class DateFilter : Form
    {
        public DateTime date1;
        public DateTime date2;
        private IContainer components;
        private Label label1;
        private Label label2;
        private DateTimePicker dateTimePicker1;
        private DateTimePicker dateTimePicker2;
        private Button button1;
        private Button button2;

        public DateFilter()
        {
            this.InitializeComponent();
            this.dateTimePicker1.Value = DateTime.Today.AddDays(-7);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.date1 = this.dateTimePicker1.Value.Date;
            this.date2 = this.dateTimePicker2.Value.Date;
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
            this.label2 = new Label();
            this.dateTimePicker1 = new DateTimePicker();
            this.dateTimePicker2 = new DateTimePicker();
            this.button1 = new Button();
            this.button2 = new Button();
            this.SuspendLayout();

            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 18);
            this.label1.Name = "label1";
            this.label1.Text = "From:";

            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 46);
            this.label2.Name = "label2";
            this.label2.Text = "To:";

            this.dateTimePicker1.Format = DateTimePickerFormat.Short;
            this.dateTimePicker1.Location = new Point(60, 14);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new Size(180, 20);
            this.dateTimePicker1.TabIndex = 0;

            this.dateTimePicker2.Format = DateTimePickerFormat.Short;
            this.dateTimePicker2.Location = new Point(60, 42);
            this.dateTimePicker2.Name = "dateTimePicker2";
            this.dateTimePicker2.Size = new Size(180, 20);
            this.dateTimePicker2.TabIndex = 1;

            this.button1.DialogResult = DialogResult.OK;
            this.button1.Location = new Point(60, 76);
            this.button1.Name = "button1";
            this.button1.Size = new Size(87, 28);
            this.button1.TabIndex = 2;
            this.button1.Text = "OK";
            this.button1.Click += new EventHandler(this.button1_Click);

            this.button2.DialogResult = DialogResult.Cancel;
            this.button2.Location = new Point(153, 76);
            this.button2.Name = "button2";
            this.button2.Size = new Size(87, 28);
            this.button2.TabIndex = 3;
            this.button2.Text = "Cancel";

            this.AcceptButton = this.button1;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.button2;
            this.ClientSize = new Size(254, 116);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.dateTimePicker1);
            this.Controls.Add(this.dateTimePicker2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DateFilter";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Filter Logs by Date";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
