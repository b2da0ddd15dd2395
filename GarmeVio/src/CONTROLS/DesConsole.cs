using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GarmeVio.CONTROLS
{
    public class DesConsole : Form
    {
        private IContainer components;

        public DesConsole()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 500);
            this.Name = "DesConsole";
            this.Text = "DesLock+ Dashboard";
            this.ResumeLayout(false);
        }
    }
}
