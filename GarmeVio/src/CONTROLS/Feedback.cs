using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GarmeVio.CONTROLS
{
    public class Feedback : Form
    {
        private IContainer components;
        private Label lblType;
        private ComboBox comboType;
        private Label lblSubject;
        private TextBox textSubject;
        private TextBox textBody;
        private Label lblName;
        private TextBox textName;
        private Label lblNumber;
        private TextBox textNumber;
        private Label lblEmail;
        private TextBox textEmail;
        private Button btnSend;
        private Button btnCancel;

        public Feedback()
        {
            this.InitializeComponent();
            foreach (EStats.Message.Message_Type type in Enum.GetValues(typeof(EStats.Message.Message_Type)))
                this.comboType.Items.Add(type);
            this.comboType.SelectedItem = EStats.Message.Message_Type.Feedback;
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            EStats.Message message = new EStats.Message((EStats.Message.Message_Type)this.comboType.SelectedItem, this.textBody.Text, this.textSubject.Text, this.textName.Text, this.textNumber.Text, this.textEmail.Text);
            try
            {
                new EStats().Send(ESETLTDB.GetProperty("InstallationKey"), new EStats.Message[] { message });
            }
            catch (Exception x)
            {
                MessageBox.Show("Could not send feedback: " + x.Message);
                return;
            }
            MessageBox.Show("Thank you, your feedback has been sent.");
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e) => this.Close();

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblType = new Label();
            this.comboType = new ComboBox();
            this.lblSubject = new Label();
            this.textSubject = new TextBox();
            this.textBody = new TextBox();
            this.lblName = new Label();
            this.textName = new TextBox();
            this.lblNumber = new Label();
            this.textNumber = new TextBox();
            this.lblEmail = new Label();
            this.textEmail = new TextBox();
            this.btnSend = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lblType.Location = new Point(12, 15);
            this.lblType.Name = "lblType";
            this.lblType.Size = new Size(80, 20);
            this.lblType.Text = "Type:";

            this.comboType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboType.Location = new Point(98, 12);
            this.comboType.Name = "comboType";
            this.comboType.Size = new Size(160, 21);
            this.comboType.TabIndex = 0;

            this.lblSubject.Location = new Point(12, 42);
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.Size = new Size(80, 20);
            this.lblSubject.Text = "Subject:";

            this.textSubject.Location = new Point(98, 39);
            this.textSubject.Name = "textSubject";
            this.textSubject.Size = new Size(324, 20);
            this.textSubject.TabIndex = 1;

            this.textBody.Location = new Point(12, 66);
            this.textBody.Multiline = true;
            this.textBody.Name = "textBody";
            this.textBody.ScrollBars = ScrollBars.Vertical;
            this.textBody.Size = new Size(410, 150);
            this.textBody.TabIndex = 2;

            this.lblName.Location = new Point(12, 226);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(80, 20);
            this.lblName.Text = "Contact name:";

            this.textName.Location = new Point(98, 223);
            this.textName.Name = "textName";
            this.textName.Size = new Size(324, 20);
            this.textName.TabIndex = 3;

            this.lblNumber.Location = new Point(12, 252);
            this.lblNumber.Name = "lblNumber";
            this.lblNumber.Size = new Size(80, 20);
            this.lblNumber.Text = "Phone:";

            this.textNumber.Location = new Point(98, 249);
            this.textNumber.Name = "textNumber";
            this.textNumber.Size = new Size(324, 20);
            this.textNumber.TabIndex = 4;

            this.lblEmail.Location = new Point(12, 278);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Size = new Size(80, 20);
            this.lblEmail.Text = "Email:";

            this.textEmail.Location = new Point(98, 275);
            this.textEmail.Name = "textEmail";
            this.textEmail.Size = new Size(324, 20);
            this.textEmail.TabIndex = 5;

            this.btnSend.Location = new Point(266, 305);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new Size(75, 25);
            this.btnSend.TabIndex = 6;
            this.btnSend.Text = "Send";
            this.btnSend.Click += new EventHandler(this.btnSend_Click);

            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(347, 305);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);

            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(434, 342);
            this.Controls.Add(this.lblType);
            this.Controls.Add(this.comboType);
            this.Controls.Add(this.lblSubject);
            this.Controls.Add(this.textSubject);
            this.Controls.Add(this.textBody);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.textName);
            this.Controls.Add(this.lblNumber);
            this.Controls.Add(this.textNumber);
            this.Controls.Add(this.lblEmail);
            this.Controls.Add(this.textEmail);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Feedback";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Feedback";
            this.ResumeLayout(false);
        }
    }
}
