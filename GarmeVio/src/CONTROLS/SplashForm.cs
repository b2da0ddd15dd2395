/*
 * The small window shown while the dashboard builds its tabs. ShowSplashScreen opens one splash;
 * CloseSplash closes it and may be called again when none is open (the dashboard and ESET_UI both
 * call it). A message given to CloseSplash is shown once the splash is gone.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GarmeVio.CONTROLS
{
    public enum SplashTypeOfMessage
    {
        Success
    }

    public partial class SplashForm : Form
    {
        private static SplashForm splash;
        private IContainer components;
        private Label label1;

        public SplashForm()
        {
            this.InitializeComponent();
        }

        public static void ShowSplashScreen()
        {
            if (splash != null)
                return;
            splash = new SplashForm();
            splash.Show();
            splash.Refresh();
        }

        public static void CloseSplash(SplashTypeOfMessage typeOfMessage, string message, bool showMessage = true)
        {
            if (splash != null)
            {
                splash.Close();
                splash = null;
            }
            if (showMessage && message != "")
                MessageBox.Show(message, "ESET Dashboard", MessageBoxButtons.OK, MessageBoxIcon.Information);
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
            this.SuspendLayout();

            this.label1.Dock = DockStyle.Fill;
            this.label1.Name = "label1";
            this.label1.Text = "Loading ESET Dashboard...";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;

            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(320, 90);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "SplashForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
