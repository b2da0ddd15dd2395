using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace GarmeVio.CONTROLS.ESETProperties
{
    /// <summary>
    /// Read-only view of one row (first tab) and of the rows that belong to it (one tab each),
    /// with a Close button along the bottom.
    /// </summary>
    public class PropertiesForm : Form
    {
        private IContainer components = null;
        private TabControl tabControl1;
        private TabPage tabPageGeneral;
        private PropertyGrid propertyGrid1;
        private FlowLayoutPanel panelButtons;
        private Button buttonClose;

        public PropertiesForm()
        {
            this.InitializeComponent();
        }

        protected void ShowRow(DataView view)
        {
            foreach (DataColumn column in view.Table.Columns)
                column.ReadOnly = true;
            if (view.Count > 0)
                this.propertyGrid1.SelectedObject = view[0];
        }

        protected void AddTab(string title, DataTable table)
        {
            DataGridView grid = new DataGridView();
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.RowHeadersVisible = false;
            grid.DataSource = table;
            TabPage page = new TabPage(title);
            page.Controls.Add(grid);
            this.tabControl1.TabPages.Add(page);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tabControl1 = new TabControl();
            this.tabPageGeneral = new TabPage();
            this.propertyGrid1 = new PropertyGrid();
            this.panelButtons = new FlowLayoutPanel();
            this.buttonClose = new Button();
            this.tabControl1.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();

            this.tabControl1.Controls.Add(this.tabPageGeneral);
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.TabIndex = 0;

            this.tabPageGeneral.Controls.Add(this.propertyGrid1);
            this.tabPageGeneral.Name = "tabPageGeneral";
            this.tabPageGeneral.Text = "General";

            this.propertyGrid1.Dock = DockStyle.Fill;
            this.propertyGrid1.HelpVisible = false;
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.PropertySort = PropertySort.Alphabetical;
            this.propertyGrid1.ToolbarVisible = false;

            this.panelButtons.AutoSize = true;
            this.panelButtons.Controls.Add(this.buttonClose);
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.FlowDirection = FlowDirection.RightToLeft;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Padding = new Padding(6);

            this.buttonClose.AutoSize = true;
            this.buttonClose.DialogResult = DialogResult.Cancel;
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Text = "Close";

            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new Size(640, 480);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.panelButtons);
            this.MinimizeBox = false;
            this.Name = "PropertiesForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Properties";
            this.tabControl1.ResumeLayout(false);
            this.tabPageGeneral.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            this.panelButtons.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
