namespace GarmeVio.CONTROLS {
	partial class PolicyEditor {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PolicyEditor));
			this.webControl1 = new EO.WebBrowser.WinForm.WebControl();
			this.webView1 = new EO.WebBrowser.WebView();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			//
			// webControl1
			//
			this.webControl1.BackColor = System.Drawing.Color.White;
			this.webControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webControl1.Location = new System.Drawing.Point(0, 0);
			this.webControl1.Name = "webControl1";
			this.webControl1.Size = new System.Drawing.Size(924, 650);
			this.webControl1.TabIndex = 0;
			this.webControl1.Text = "webControl1";
			this.webControl1.WebView = this.webView1;
			this.webControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PolicyEditor_KeyDown);
			//
			// openFileDialog1
			//
			this.openFileDialog1.FileName = "openFileDialog1";
			//
			// timer1
			//
			this.timer1.Enabled = true;
			this.timer1.Interval = 1000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			//
			// PolicyEditor
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(924, 650);
			this.Controls.Add(this.webControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "PolicyEditor";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "SOLVEREN Policy Editor";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PolicyEditor_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PolicyEditor_FormClosed);
			this.Load += new System.EventHandler(this.HTMLHelp_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PolicyEditor_KeyDown);
			this.ResumeLayout(false);

		}

		#endregion

		private EO.WebBrowser.WinForm.WebControl webControl1;
		private EO.WebBrowser.WebView webView1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Timer timer1;
	}
}
