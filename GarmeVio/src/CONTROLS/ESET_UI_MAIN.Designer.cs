using DevExpress.XtraBars;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GarmeVio.CONTROLS
{
    partial class ESET_UI_MAIN
    {
        /// <summary>
        /// Builds the dashboard: the navigation tree on the left (node ids 0-13 in the order treeList2_FocusedNodeChanged maps them),
        /// the LeftNavTabs, TopTabs and PolicyTabs pages in the order the code indexes them, one grid per tab with its view named
        /// as GridSelectionChanged and gridDoubleClick switch on it, the bar items that the buttons click and their popup menus.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.panelControl1 = new PanelControl();
            this.clients_Dropdown_G2Style = new DropDownButton();
            this.filter_Dropdown_G2Style = new DropDownButton();
            this.btnRefresh = new Button();
            this.pictureBox2 = new PictureBox();
            this.ButtonStatus = new Button();
            this.statusStrip1 = new StatusStrip();
            this.toolStripStatusLabel1 = new ToolStripStatusLabel();
            this.lblLastRefresh = new ToolStripStatusLabel();
            this.toolStripStatusLabel6 = new ToolStripStatusLabel();
            this.lblLastSync = new ToolStripStatusLabel();
            this.toolStripStatusLabel8 = new ToolStripStatusLabel();
            this.treeList2 = new TreeList();
            this.treeListColumn1 = new TreeListColumn();
            this.LeftNavTabs = new XtraTabControl();
            this.MainTabDashboard = new XtraTabPage();
            this.MainTabDeployment = new XtraTabPage();
            this.MainTabReports = new XtraTabPage();
            this.MainTabHelp = new XtraTabPage();
            this.MainTabAlerts = new XtraTabPage();
            this.MainTabSettings = new XtraTabPage();
            this.TopTabs = new XtraTabControl();
            this.DashTabOverview = new XtraTabPage();
            this.DashTabEndpoints = new XtraTabPage();
            this.DashTabServers = new XtraTabPage();
            this.DashTabGroups = new XtraTabPage();
            this.DashTabPolicies = new XtraTabPage();
            this.DashTabThreats = new XtraTabPage();
            this.DashTabScans = new XtraTabPage();
            this.DashTabTasks = new XtraTabPage();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.label1 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.label9 = new Label();
            this.label13 = new Label();
            this.label14 = new Label();
            this.label10 = new Label();
            this.label11 = new Label();
            this.label12 = new Label();
            this.label16 = new Label();
            this.label20 = new Label();
            this.label21 = new Label();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.label18 = new Label();
            this.label19 = new Label();
            this.label22 = new Label();
            this.label8 = new Label();
            this.chartDefinitions = new ChartControl();
            this.chartThreats = new ChartControl();
            this.chartScanners = new ChartControl();
            this.chartIssues = new ChartControl();
            this.panelControl2 = new PanelControl();
            this.simpleButton5Primary = new SimpleButton();
            this.simpleButton3 = new SimpleButton();
            this.simpleButton4 = new SimpleButton();
            this.EndpointAlertPanel = new PanelControl();
            this.label17 = new Label();
            this.gridEndpoints = new GridControl();
            this.gridViewEndpoints = new GridView();
            this.columnEndpointName = new GridColumn();
            this.columnEndpointLTID = new GridColumn();
            this.columnEndpointProduct = new GridColumn();
            this.columnEndpointVersion = new GridColumn();
            this.columnEndpointVirusDB = new GridColumn();
            this.columnEndpointLastConnected = new GridColumn();
            this.columnEndpointLastScanned = new GridColumn();
            this.columnEndpointThreats = new GridColumn();
            this.columnEndpointUncleanedThreats = new GridColumn();
            this.columnEndpointLastThreat = new GridColumn();
            this.columnEndpointProtectionStatusText = new GridColumn();
            this.mac_address = new GridColumn();
            this.gridEndpointThreats = new GridControl();
            this.gridViewEndpointThreats = new GridView();
            this.gridColumn35 = new GridColumn();
            this.gridColumn36 = new GridColumn();
            this.gridColumn37 = new GridColumn();
            this.gridColumn38 = new GridColumn();
            this.gridColumn39 = new GridColumn();
            this.gridColumn41 = new GridColumn();
            this.gridColumn40 = new GridColumn();
            this.panelControl3 = new PanelControl();
            this.simpleButton9Primary = new SimpleButton();
            this.simpleButton11 = new SimpleButton();
            this.simpleButton10 = new SimpleButton();
            this.simpleButton12 = new SimpleButton();
            this.gridConnectedServers = new GridControl();
            this.gridViewServers = new GridView();
            this.columnConnectedServerID = new GridColumn();
            this.columnConnectedServerName = new GridColumn();
            this.columnConnectedServerDomain = new GridColumn();
            this.columnConnectedServerIP = new GridColumn();
            this.columnConnectedServerAPIPort = new GridColumn();
            this.columnConnectedServerUser = new GridColumn();
            this.columnConnectedServerVersion = new GridColumn();
            this.columnConnectedServerLastConnected = new GridColumn();
            this.columnConnectedServerStatus = new GridColumn();
            this.panelControl4 = new PanelControl();
            this.simpleButton6Primary = new SimpleButton();
            this.simpleButton8 = new SimpleButton();
            this.simpleButton26 = new SimpleButton();
            this.simpleButton7 = new SimpleButton();
            this.simpleButton13 = new SimpleButton();
            this.checkBox1 = new CheckBox();
            this.treeGroups = new TreeList();
            this.columnTreeGroupsName = new TreeListColumn();
            this.columnTreeTemplateName = new TreeListColumn();
            this.columnTreePriority = new TreeListColumn();
            this.columnTreeGroupsID = new TreeListColumn();
            this.columnTreeTemplateID = new TreeListColumn();
            this.PolicyTabs = new XtraTabControl();
            this.PolicyTabPolicies = new XtraTabPage();
            this.PolicyTabAssignments = new XtraTabPage();
            this.panelControl5 = new PanelControl();
            this.Primary = new SimpleButton();
            this.simpleButton16 = new SimpleButton();
            this.simpleButton14 = new SimpleButton();
            this.simpleButton17 = new SimpleButton();
            this.simpleButton18 = new SimpleButton();
            this.simpleButton19 = new SimpleButton();
            this.simpleButton27 = new SimpleButton();
            this.policyImportButtonPrimary = new SimpleButton();
            this.gridTemplates = new GridControl();
            this.gridViewTemplates = new GridView();
            this.columnTemplatesID = new GridColumn();
            this.columnTemplatesName = new GridColumn();
            this.columnTemplatesGroup = new GridColumn();
            this.panelControl6 = new PanelControl();
            this.moveFirst = new Button();
            this.moveUp = new Button();
            this.moveDown = new Button();
            this.moveLast = new Button();
            this.button1 = new Button();
            this.gridTemplateAssignment = new GridControl();
            this.gridViewTemplateAssignment = new GridView();
            this.gridColumn1 = new GridColumn();
            this.gridColumn2 = new GridColumn();
            this.gridColumn3 = new GridColumn();
            this.gridColumnSubPriority = new GridColumn();
            this.panelControl7 = new PanelControl();
            this.simpleButton20Primary = new SimpleButton();
            this.simpleButton21 = new SimpleButton();
            this.gridThreats = new GridControl();
            this.gridViewThreats = new GridView();
            this.columnThreatID = new GridColumn();
            this.columnThreatOccurred = new GridColumn();
            this.columnThreatClientName = new GridColumn();
            this.columnThreatName = new GridColumn();
            this.columnThreatLevel = new GridColumn();
            this.columnThreatAction = new GridColumn();
            this.columnThreatServer = new GridColumn();
            this.panelControl8 = new PanelControl();
            this.simpleButton22Primary = new SimpleButton();
            this.simpleButton23 = new SimpleButton();
            this.checkBox2 = new CheckBox();
            this.gridScans = new GridControl();
            this.gridViewScans = new GridView();
            this.columnScansID = new GridColumn();
            this.columnScansOccurred = new GridColumn();
            this.columnScansName = new GridColumn();
            this.columnScansStatus = new GridColumn();
            this.columnScanTargets = new GridColumn();
            this.columnScanScanned = new GridColumn();
            this.columnScanInfected = new GridColumn();
            this.columnScanCleaned = new GridColumn();
            this.columnScansUser = new GridColumn();
            this.columnScansScanner = new GridColumn();
            this.columnScansDetails = new GridColumn();
            this.columnScanServer = new GridColumn();
            this.panelControl9 = new PanelControl();
            this.simpleButton24Primary = new SimpleButton();
            this.simpleButton25 = new SimpleButton();
            this.gridTasks = new GridControl();
            this.gridViewTasks = new GridView();
            this.gridColumn6 = new GridColumn();
            this.gridColumn7 = new GridColumn();
            this.gridColumn8 = new GridColumn();
            this.gridColumn9 = new GridColumn();
            this.gridColumn10 = new GridColumn();
            this.gridColumn11 = new GridColumn();
            this.gridColumn33 = new GridColumn();
            this.gridColumn34 = new GridColumn();
            this.panelControl10 = new PanelControl();
            this.simpleButton2Primary = new SimpleButton();
            this.simpleButton30 = new SimpleButton();
            this.simpleButton1 = new SimpleButton();
            this.simpleButton29 = new SimpleButton();
            this.gridDeployment = new GridControl();
            this.gridViewDeployment = new GridView();
            this.columnDeploymentID = new GridColumn();
            this.columnDeploymentName = new GridColumn();
            this.columnDeploymentType = new GridColumn();
            this.columnDeploymentProduct = new GridColumn();
            this.columnDeploymentServer = new GridColumn();
            this.columnDeploymentGroup = new GridColumn();
            this.columnDeploymentOS = new GridColumn();
            this.columnDeploymentRan = new GridColumn();
            this.columnDeploymentTotal = new GridColumn();
            this.labelControl1 = new LabelControl();
            this.lblLTShare = new LabelControl();
            this.labelControl2 = new LabelControl();
            this.lblESETReports = new LabelControl();
            this.btnLicenseReportPrimary = new SimpleButton();
            this.groupBox1 = new GroupBox();
            this.label5 = new Label();
            this.TablesRefreshComboBox = new ComboBox();
            this.groupBox3 = new GroupBox();
            this.label24 = new Label();
            this.ComboEndpointFilter = new ComboBox();
            this.groupBox4 = new GroupBox();
            this.label23 = new Label();
            this.comboBoxDBCleanup = new ComboBox();
            this.ListSeparatorGroup = new GroupBox();
            this.label6 = new Label();
            this.ListSeparatorComboBox = new ComboBox();
            this.label7 = new Label();
            this.OtherSeparator = new TextBox();
            this.groupBox2 = new GroupBox();
            this.checkBox3 = new CheckBox();
            this.Settings_Btn_SavePrimary = new SimpleButton();
            this.Settings_btn_reset_role_detection = new SimpleButton();
            this.Settings_btn_era_sync = new SimpleButton();
            this.popupControlContainer1 = new PopupControlContainer();
            this.label2 = new Label();
            this.textClientFilter = new TextEdit();
            this.clientList = new ListBoxControl();
            this.btnEndpointProperties = new BarButtonItem();
            this.btnEndpointScan = new BarButtonItem();
            this.btnEndpointUpdate = new BarButtonItem();
            this.barButtonItem11 = new BarButtonItem();
            this.barButtonItem12 = new BarButtonItem();
            this.barButtonItem19 = new BarButtonItem();
            this.barButtonItem22 = new BarButtonItem();
            this.barButtonItemGroupsLTScreen = new BarButtonItem();
            this.barButtonItem9 = new BarButtonItem();
            this.barButtonItem10 = new BarButtonItem();
            this.barLargeButtonItem2 = new BarLargeButtonItem();
            this.barButtonItem8 = new BarButtonItem();
            this.barButtonItem7 = new BarButtonItem();
            this.barButtonItem18 = new BarButtonItem();
            this.barButtonItem20 = new BarButtonItem();
            this.barButtonItem17 = new BarButtonItem();
            this.barButtonItem24 = new BarButtonItem();
            this.barButtonItem6 = new BarButtonItem();
            this.barButtonItem13 = new BarButtonItem();
            this.barButtonItem14 = new BarButtonItem();
            this.barButtonItem99 = new BarButtonItem();
            this.barButtonItem23 = new BarButtonItem();
            this.barButtonItem16 = new BarButtonItem();
            this.barButtonItem15 = new BarButtonItem();
            this.barButtonItemDeployDetails = new BarButtonItem();
            this.barButtonItemDeployRR = new BarButtonItem();
            this.barButtonDeploymentDelete = new BarButtonItem();
            this.barButtonLast7 = new BarButtonItem();
            this.barButton50 = new BarButtonItem();
            this.barButton100 = new BarButtonItem();
            this.barButton500 = new BarButtonItem();
            this.barButton1000 = new BarButtonItem();
            this.barButtonDate = new BarButtonItem();
            this.popupEndpoints = new PopupMenu(this.components);
            this.popupServers = new PopupMenu(this.components);
            this.popupTemplates = new PopupMenu(this.components);
            this.popupThreats = new PopupMenu(this.components);
            this.popupScans = new PopupMenu(this.components);
            this.popupTasks = new PopupMenu(this.components);
            this.popupDeployment = new PopupMenu(this.components);
            this.popupLogFilter = new PopupMenu(this.components);
            this.toolTip1 = new ToolTip(this.components);
            this.refreshTimer = new Timer(this.components);
            this.ERASyncTimer = new Timer(this.components);
            this.TimeBringToFront = new Timer(this.components);
            this.asyncRefresh = new BackgroundWorker();
            this.ASyncERASync = new BackgroundWorker();
            this.SuspendLayout();

            this.panelControl1.Controls.Add(this.clients_Dropdown_G2Style);
            this.panelControl1.Controls.Add(this.filter_Dropdown_G2Style);
            this.panelControl1.Controls.Add(this.btnRefresh);
            this.panelControl1.Controls.Add(this.pictureBox2);
            this.panelControl1.Controls.Add(this.ButtonStatus);
            this.panelControl1.Dock = DockStyle.Top;
            this.panelControl1.Size = new Size(1264, 48);

            this.clients_Dropdown_G2Style.DropDownControl = this.popupControlContainer1;
            this.clients_Dropdown_G2Style.Location = new Point(6, 6);
            this.clients_Dropdown_G2Style.Name = "clients_Dropdown_G2Style";
            this.clients_Dropdown_G2Style.Size = new Size(200, 36);
            this.clients_Dropdown_G2Style.Text = "Select Client";
            this.clients_Dropdown_G2Style.Click += this.dropDownButton1_Click;

            this.filter_Dropdown_G2Style.DropDownControl = this.popupLogFilter;
            this.filter_Dropdown_G2Style.Location = new Point(212, 6);
            this.filter_Dropdown_G2Style.Name = "filter_Dropdown_G2Style";
            this.filter_Dropdown_G2Style.Size = new Size(200, 36);
            this.filter_Dropdown_G2Style.Click += this.dropDownButton2_Click;

            this.btnRefresh.Location = new Point(418, 6);
            this.btnRefresh.Size = new Size(100, 36);
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.Click += this.btnRefresh_Click;
            this.btnRefresh.MouseEnter += this.btnRefresh_MouseEnter;
            this.btnRefresh.MouseLeave += this.btnRefresh_MouseLeave;

            this.pictureBox2.Cursor = Cursors.Hand;
            this.pictureBox2.Image = global::GarmeVio.Properties.Resources.egui;
            this.pictureBox2.Location = new Point(524, 6);
            this.pictureBox2.Size = new Size(36, 36);
            this.pictureBox2.SizeMode = PictureBoxSizeMode.Zoom;
            this.toolTip1.SetToolTip(this.pictureBox2, "Synchronize now");
            this.pictureBox2.Click += this.pictureBox2_Click;

            this.ButtonStatus.FlatStyle = FlatStyle.Flat;
            this.ButtonStatus.Location = new Point(566, 6);
            this.ButtonStatus.Size = new Size(480, 36);
            this.ButtonStatus.TextAlign = ContentAlignment.MiddleLeft;

            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripStatusLabel1, this.lblLastRefresh, this.toolStripStatusLabel6, this.lblLastSync, this.toolStripStatusLabel8 });
            this.statusStrip1.ItemClicked += this.statusStrip1_ItemClicked;

            this.toolStripStatusLabel1.Text = "Last refresh:";

            this.toolStripStatusLabel6.Text = "Next ERA sync:";

            this.toolStripStatusLabel8.IsLink = true;
            this.toolStripStatusLabel8.Text = "?";
            this.toolStripStatusLabel8.Click += this.toolStripStatusLabel8_Click;

            this.treeList2.Columns.AddRange(new TreeListColumn[] { this.treeListColumn1 });
            this.treeList2.Dock = DockStyle.Left;
            this.treeList2.OptionsBehavior.Editable = false;
            this.treeList2.Size = new Size(170, 691);
            this.treeList2.AppendNode(new object[] { "Dashboard" }, -1);
            this.treeList2.AppendNode(new object[] { "Overview" }, 0);
            this.treeList2.AppendNode(new object[] { "Endpoints" }, 0);
            this.treeList2.AppendNode(new object[] { "Servers" }, 0);
            this.treeList2.AppendNode(new object[] { "Groups" }, 0);
            this.treeList2.AppendNode(new object[] { "Policies" }, 0);
            this.treeList2.AppendNode(new object[] { "Policies" }, 5);
            this.treeList2.AppendNode(new object[] { "Assignments" }, 5);
            this.treeList2.AppendNode(new object[] { "Scans" }, 0);
            this.treeList2.AppendNode(new object[] { "Threats" }, 0);
            this.treeList2.AppendNode(new object[] { "Tasks" }, 0);
            this.treeList2.AppendNode(new object[] { "Deployment" }, -1);
            this.treeList2.AppendNode(new object[] { "Reports" }, -1);
            this.treeList2.AppendNode(new object[] { "Settings" }, -1);

            this.treeListColumn1.Caption = "Navigation";
            this.treeListColumn1.FieldName = "Navigation";
            this.treeListColumn1.Width = 165;
            this.treeListColumn1.VisibleIndex = 0;

            this.LeftNavTabs.Dock = DockStyle.Fill;
            this.LeftNavTabs.TabPages.AddRange(new XtraTabPage[] { this.MainTabDashboard, this.MainTabDeployment, this.MainTabReports, this.MainTabHelp, this.MainTabAlerts, this.MainTabSettings });

            this.MainTabDashboard.Controls.Add(this.TopTabs);
            this.MainTabDashboard.Text = "Dashboard";

            this.TopTabs.Dock = DockStyle.Fill;
            this.TopTabs.TabPages.AddRange(new XtraTabPage[] { this.DashTabOverview, this.DashTabEndpoints, this.DashTabServers, this.DashTabGroups, this.DashTabPolicies, this.DashTabThreats, this.DashTabScans, this.DashTabTasks });
            this.TopTabs.SelectedPageChanged += this.TopTabs_SelectedIndexChanged;
            this.TopTabs.Selecting += this.TopTabs_Selecting;

            this.DashTabOverview.Controls.Add(this.tableLayoutPanel1);
            this.DashTabOverview.Controls.Add(this.tableLayoutPanel2);
            this.DashTabOverview.Text = "Overview";

            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.ColumnCount = 6;
            this.tableLayoutPanel2.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.label3, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.label4, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.label9, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.label13, 4, 0);
            this.tableLayoutPanel2.Controls.Add(this.label14, 5, 0);
            this.tableLayoutPanel2.Controls.Add(this.label10, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.label11, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.label12, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.label16, 3, 1);
            this.tableLayoutPanel2.Controls.Add(this.label20, 4, 1);
            this.tableLayoutPanel2.Controls.Add(this.label21, 5, 1);
            this.tableLayoutPanel2.Dock = DockStyle.Top;
            this.tableLayoutPanel2.RowCount = 2;

            this.label1.AutoSize = true;
            this.label1.Text = "Endpoints with threats today";

            this.label3.AutoSize = true;
            this.label3.Text = "Threats";

            this.label4.AutoSize = true;
            this.label4.Text = "Different threats";

            this.label9.AutoSize = true;
            this.label9.Text = "Computers with ESET";

            this.label13.AutoSize = true;
            this.label13.Text = "Endpoints reporting";

            this.label14.AutoSize = true;
            this.label14.Text = "Computers not reporting";

            this.label10.AutoSize = true;

            this.label11.AutoSize = true;

            this.label12.AutoSize = true;

            this.label16.AutoSize = true;

            this.label20.AutoSize = true;

            this.label21.AutoSize = true;

            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.label18, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label19, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label22, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.label8, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.chartDefinitions, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.chartThreats, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.chartScanners, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.chartIssues, 1, 3);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));

            this.label18.AutoSize = true;
            this.label18.Text = "Virus signature database";

            this.label19.AutoSize = true;
            this.label19.Text = "Endpoints with threats by day";

            this.label22.AutoSize = true;
            this.label22.Text = "Protection of the LabTech computers";

            this.label8.AutoSize = true;
            this.label8.Text = "Endpoint status";

            this.chartDefinitions.Dock = DockStyle.Fill;
            this.chartDefinitions.Series.Add(new Series("Definitions", ViewType.Pie));

            this.chartThreats.Dock = DockStyle.Fill;
            this.chartThreats.Series.Add(new Series("Threats", ViewType.Bar));

            this.chartScanners.Dock = DockStyle.Fill;
            this.chartScanners.Series.Add(new Series("Protection", ViewType.Pie));

            this.chartIssues.Dock = DockStyle.Fill;
            this.chartIssues.Series.Add(new Series("Issues", ViewType.Pie));

            this.DashTabEndpoints.Controls.Add(this.gridEndpoints);
            this.DashTabEndpoints.Controls.Add(this.gridEndpointThreats);
            this.DashTabEndpoints.Controls.Add(this.EndpointAlertPanel);
            this.DashTabEndpoints.Controls.Add(this.panelControl2);
            this.DashTabEndpoints.Text = "Endpoints";

            this.panelControl2.Controls.Add(this.simpleButton5Primary);
            this.panelControl2.Controls.Add(this.simpleButton3);
            this.panelControl2.Controls.Add(this.simpleButton4);
            this.panelControl2.Dock = DockStyle.Top;
            this.panelControl2.Size = new Size(1086, 44);

            this.simpleButton5Primary.Enabled = false;
            this.simpleButton5Primary.Location = new Point(6, 6);
            this.simpleButton5Primary.Name = "simpleButton5Primary";
            this.simpleButton5Primary.Size = new Size(110, 32);
            this.simpleButton5Primary.Text = "Properties";
            this.simpleButton5Primary.Click += this.simpleButton5_Click;

            this.simpleButton3.Enabled = false;
            this.simpleButton3.Location = new Point(122, 6);
            this.simpleButton3.Name = "simpleButton3";
            this.simpleButton3.Size = new Size(110, 32);
            this.simpleButton3.Text = "Scan";
            this.simpleButton3.Click += this.simpleButton3_Click;

            this.simpleButton4.Enabled = false;
            this.simpleButton4.Location = new Point(238, 6);
            this.simpleButton4.Name = "simpleButton4";
            this.simpleButton4.Size = new Size(110, 32);
            this.simpleButton4.Text = "Update";
            this.simpleButton4.Click += this.simpleButton4_Click;

            this.EndpointAlertPanel.Controls.Add(this.label17);
            this.EndpointAlertPanel.Dock = DockStyle.Top;
            this.EndpointAlertPanel.Size = new Size(1086, 30);
            this.EndpointAlertPanel.Visible = false;

            this.label17.Dock = DockStyle.Fill;
            this.label17.ForeColor = Color.Red;
            this.label17.TextAlign = ContentAlignment.MiddleLeft;

            this.gridEndpoints.Dock = DockStyle.Fill;
            this.gridEndpoints.MainView = this.gridViewEndpoints;

            this.gridViewEndpoints.Columns.AddRange(new GridColumn[] { this.columnEndpointName, this.columnEndpointLTID, this.columnEndpointProduct, this.columnEndpointVersion, this.columnEndpointVirusDB, this.columnEndpointLastConnected, this.columnEndpointLastScanned, this.columnEndpointThreats, this.columnEndpointUncleanedThreats, this.columnEndpointLastThreat, this.columnEndpointProtectionStatusText, this.mac_address });
            this.gridViewEndpoints.Name = "gridViewEndpoints";
            this.gridViewEndpoints.OptionsBehavior.Editable = false;
            this.gridViewEndpoints.OptionsSelection.MultiSelect = true;
            this.gridViewEndpoints.RowClick += this.gridDoubleClick;
            this.gridViewEndpoints.SelectionChanged += this.GridSelectionChanged;
            this.gridViewEndpoints.PopupMenuShowing += this.popupOpen;

            this.columnEndpointName.Caption = "Endpoint";
            this.columnEndpointName.FieldName = "computer_name";
            this.columnEndpointName.Width = 110;
            this.columnEndpointName.VisibleIndex = 0;

            this.columnEndpointLTID.Caption = "LT ID";
            this.columnEndpointLTID.FieldName = "ComputerID";
            this.columnEndpointLTID.VisibleIndex = 1;

            this.columnEndpointProduct.Caption = "Product";
            this.columnEndpointProduct.FieldName = "product_name";
            this.columnEndpointProduct.Width = 140;
            this.columnEndpointProduct.VisibleIndex = 2;

            this.columnEndpointVersion.Caption = "Version";
            this.columnEndpointVersion.FieldName = "product_version";
            this.columnEndpointVersion.VisibleIndex = 3;

            this.columnEndpointVirusDB.Caption = "Virus DB";
            this.columnEndpointVirusDB.FieldName = "virus_signature_db";
            this.columnEndpointVirusDB.Width = 130;
            this.columnEndpointVirusDB.VisibleIndex = 4;

            this.columnEndpointLastConnected.Caption = "Last Connected";
            this.columnEndpointLastConnected.FieldName = "last_connected";
            this.columnEndpointLastConnected.Width = 140;
            this.columnEndpointLastConnected.VisibleIndex = 5;

            this.columnEndpointLastScanned.Caption = "Last Scan";
            this.columnEndpointLastScanned.FieldName = "last_scan_date";
            this.columnEndpointLastScanned.Width = 140;
            this.columnEndpointLastScanned.VisibleIndex = 6;

            this.columnEndpointThreats.Caption = "Threats";
            this.columnEndpointThreats.FieldName = "threat_count";
            this.columnEndpointThreats.VisibleIndex = 7;

            this.columnEndpointUncleanedThreats.Caption = "Uncleaned";
            this.columnEndpointUncleanedThreats.FieldName = "uncleaned_threat_count";
            this.columnEndpointUncleanedThreats.VisibleIndex = 8;

            this.columnEndpointLastThreat.Caption = "Last Threat";
            this.columnEndpointLastThreat.FieldName = "threattt";
            this.columnEndpointLastThreat.Width = 130;
            this.columnEndpointLastThreat.VisibleIndex = 9;

            this.columnEndpointProtectionStatusText.Caption = "Protection Status";
            this.columnEndpointProtectionStatusText.FieldName = "protection_status_text";
            this.columnEndpointProtectionStatusText.Width = 130;
            this.columnEndpointProtectionStatusText.VisibleIndex = 10;

            this.mac_address.Caption = "MAC Address";
            this.mac_address.FieldName = "mac_address";
            this.mac_address.Width = 130;
            this.mac_address.VisibleIndex = 11;

            this.gridEndpointThreats.Dock = DockStyle.Bottom;
            this.gridEndpointThreats.MainView = this.gridViewEndpointThreats;
            this.gridEndpointThreats.Size = new Size(1086, 200);

            this.gridViewEndpointThreats.Columns.AddRange(new GridColumn[] { this.gridColumn35, this.gridColumn36, this.gridColumn37, this.gridColumn38, this.gridColumn39, this.gridColumn41, this.gridColumn40 });
            this.gridViewEndpointThreats.Name = "gridViewEndpointThreats";
            this.gridViewEndpointThreats.OptionsBehavior.Editable = false;
            this.gridViewEndpointThreats.OptionsSelection.MultiSelect = true;
            this.gridViewEndpointThreats.RowClick += this.gridDoubleClick;
            this.gridViewEndpointThreats.PopupMenuShowing += this.popupThreatsOpen;

            this.gridColumn35.Caption = "ID";
            this.gridColumn35.FieldName = "ThreatID";
            this.gridColumn35.VisibleIndex = 0;

            this.gridColumn36.Caption = "Occurred";
            this.gridColumn36.FieldName = "date_occurred";
            this.gridColumn36.Width = 140;
            this.gridColumn36.VisibleIndex = 1;

            this.gridColumn37.Caption = "Endpoint";
            this.gridColumn37.FieldName = "client_name";
            this.gridColumn37.VisibleIndex = 2;

            this.gridColumn38.Caption = "Threat";
            this.gridColumn38.FieldName = "threat";
            this.gridColumn38.Width = 180;
            this.gridColumn38.VisibleIndex = 3;

            this.gridColumn39.Caption = "Level";
            this.gridColumn39.FieldName = "level";
            this.gridColumn39.Width = 120;
            this.gridColumn39.VisibleIndex = 4;

            this.gridColumn41.Caption = "Action";
            this.gridColumn41.FieldName = "action";
            this.gridColumn41.Width = 130;
            this.gridColumn41.VisibleIndex = 5;

            this.gridColumn40.Caption = "Server";
            this.gridColumn40.FieldName = "server_name";
            this.gridColumn40.VisibleIndex = 6;

            this.DashTabServers.Controls.Add(this.gridConnectedServers);
            this.DashTabServers.Controls.Add(this.panelControl3);
            this.DashTabServers.Text = "Servers";

            this.panelControl3.Controls.Add(this.simpleButton9Primary);
            this.panelControl3.Controls.Add(this.simpleButton11);
            this.panelControl3.Controls.Add(this.simpleButton10);
            this.panelControl3.Controls.Add(this.simpleButton12);
            this.panelControl3.Dock = DockStyle.Top;
            this.panelControl3.Size = new Size(1086, 44);

            this.simpleButton9Primary.Enabled = false;
            this.simpleButton9Primary.Location = new Point(6, 6);
            this.simpleButton9Primary.Name = "simpleButton9Primary";
            this.simpleButton9Primary.Size = new Size(110, 32);
            this.simpleButton9Primary.Text = "Sync Now";
            this.simpleButton9Primary.Click += this.simpleButton9_Click;

            this.simpleButton11.Enabled = false;
            this.simpleButton11.Location = new Point(122, 6);
            this.simpleButton11.Name = "simpleButton11";
            this.simpleButton11.Size = new Size(110, 32);
            this.simpleButton11.Text = "Connection";
            this.simpleButton11.Click += this.simpleButton11_Click;

            this.simpleButton10.Enabled = false;
            this.simpleButton10.Location = new Point(238, 6);
            this.simpleButton10.Name = "simpleButton10";
            this.simpleButton10.Size = new Size(110, 32);
            this.simpleButton10.Text = "Properties";
            this.simpleButton10.Click += this.simpleButton10_Click;

            this.simpleButton12.Enabled = false;
            this.simpleButton12.Location = new Point(354, 6);
            this.simpleButton12.Name = "simpleButton12";
            this.simpleButton12.Size = new Size(110, 32);
            this.simpleButton12.Text = "Test Connection";
            this.simpleButton12.Click += this.simpleButton12_Click;

            this.gridConnectedServers.Dock = DockStyle.Fill;
            this.gridConnectedServers.MainView = this.gridViewServers;
            this.gridConnectedServers.Click += this.gridConnectedServers_Click;

            this.gridViewServers.Columns.AddRange(new GridColumn[] { this.columnConnectedServerID, this.columnConnectedServerName, this.columnConnectedServerDomain, this.columnConnectedServerIP, this.columnConnectedServerAPIPort, this.columnConnectedServerUser, this.columnConnectedServerVersion, this.columnConnectedServerLastConnected, this.columnConnectedServerStatus });
            this.gridViewServers.Name = "gridViewServers";
            this.gridViewServers.OptionsBehavior.Editable = false;
            this.gridViewServers.OptionsSelection.MultiSelect = true;
            this.gridViewServers.RowClick += this.gridDoubleClick;
            this.gridViewServers.SelectionChanged += this.GridSelectionChanged;
            this.gridViewServers.PopupMenuShowing += this.popupOpen;

            this.columnConnectedServerID.Caption = "ID";
            this.columnConnectedServerID.FieldName = "era_id";
            this.columnConnectedServerID.VisibleIndex = 0;

            this.columnConnectedServerName.Caption = "Server";
            this.columnConnectedServerName.FieldName = "server_name";
            this.columnConnectedServerName.VisibleIndex = 1;

            this.columnConnectedServerDomain.Caption = "Domain";
            this.columnConnectedServerDomain.FieldName = "Domain_Name";
            this.columnConnectedServerDomain.VisibleIndex = 2;

            this.columnConnectedServerIP.Caption = "Address";
            this.columnConnectedServerIP.FieldName = "address";
            this.columnConnectedServerIP.VisibleIndex = 3;

            this.columnConnectedServerAPIPort.Caption = "Port";
            this.columnConnectedServerAPIPort.FieldName = "port";
            this.columnConnectedServerAPIPort.VisibleIndex = 4;

            this.columnConnectedServerUser.Caption = "User";
            this.columnConnectedServerUser.FieldName = "era_user";
            this.columnConnectedServerUser.Width = 110;
            this.columnConnectedServerUser.VisibleIndex = 5;

            this.columnConnectedServerVersion.Caption = "Version";
            this.columnConnectedServerVersion.FieldName = "version";
            this.columnConnectedServerVersion.Width = 150;
            this.columnConnectedServerVersion.VisibleIndex = 6;

            this.columnConnectedServerLastConnected.Caption = "Last Connected";
            this.columnConnectedServerLastConnected.FieldName = "last_connected";
            this.columnConnectedServerLastConnected.Width = 140;
            this.columnConnectedServerLastConnected.VisibleIndex = 7;

            this.columnConnectedServerStatus.Caption = "Status";
            this.columnConnectedServerStatus.FieldName = "message";
            this.columnConnectedServerStatus.Width = 180;
            this.columnConnectedServerStatus.VisibleIndex = 8;

            this.DashTabGroups.Controls.Add(this.treeGroups);
            this.DashTabGroups.Controls.Add(this.panelControl4);
            this.DashTabGroups.Text = "Groups";

            this.panelControl4.Controls.Add(this.simpleButton6Primary);
            this.panelControl4.Controls.Add(this.simpleButton8);
            this.panelControl4.Controls.Add(this.simpleButton26);
            this.panelControl4.Controls.Add(this.simpleButton7);
            this.panelControl4.Controls.Add(this.simpleButton13);
            this.panelControl4.Controls.Add(this.checkBox1);
            this.panelControl4.Dock = DockStyle.Top;
            this.panelControl4.Size = new Size(1086, 44);

            this.simpleButton6Primary.Enabled = false;
            this.simpleButton6Primary.Location = new Point(6, 6);
            this.simpleButton6Primary.Name = "simpleButton6Primary";
            this.simpleButton6Primary.Size = new Size(110, 32);
            this.simpleButton6Primary.Text = "Edit Policy";
            this.simpleButton6Primary.Click += this.simpleButton6_Click;

            this.simpleButton8.Enabled = false;
            this.simpleButton8.Location = new Point(122, 6);
            this.simpleButton8.Name = "simpleButton8";
            this.simpleButton8.Size = new Size(110, 32);
            this.simpleButton8.Text = "Remove Policy";
            this.simpleButton8.Click += this.simpleButton8_Click;

            this.simpleButton26.Enabled = false;
            this.simpleButton26.Location = new Point(238, 6);
            this.simpleButton26.Name = "simpleButton26";
            this.simpleButton26.Size = new Size(110, 32);
            this.simpleButton26.Text = "Apply Policies";
            this.simpleButton26.Click += this.simpleButton26_Click;

            this.simpleButton7.Location = new Point(354, 6);
            this.simpleButton7.Name = "simpleButton7";
            this.simpleButton7.Size = new Size(110, 32);
            this.simpleButton7.Text = "Expand All";
            this.simpleButton7.Click += this.simpleButton7_Click;

            this.simpleButton13.Location = new Point(470, 6);
            this.simpleButton13.Name = "simpleButton13";
            this.simpleButton13.Size = new Size(110, 32);
            this.simpleButton13.Text = "Collapse All";
            this.simpleButton13.Click += this.simpleButton13_Click;

            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new Point(592, 14);
            this.checkBox1.Text = "Only groups with a policy";
            this.checkBox1.CheckedChanged += this.checkBox1_CheckedChanged;

            this.treeGroups.Columns.AddRange(new TreeListColumn[] { this.columnTreeGroupsName, this.columnTreeTemplateName, this.columnTreePriority, this.columnTreeGroupsID, this.columnTreeTemplateID });
            this.treeGroups.Dock = DockStyle.Fill;
            this.treeGroups.OptionsBehavior.Editable = false;
            this.treeGroups.OptionsSelection.MultiSelect = true;
            this.treeGroups.GetStateImage += this.treeGroups_GetStateImage;
            this.treeGroups.SelectionChanged += this.treeGroups_SelectionChanged;

            this.columnTreeGroupsName.Caption = "Group";
            this.columnTreeGroupsName.FieldName = "Name";
            this.columnTreeGroupsName.Width = 300;
            this.columnTreeGroupsName.VisibleIndex = 0;

            this.columnTreeTemplateName.Caption = "Policy";
            this.columnTreeTemplateName.FieldName = "template_name";
            this.columnTreeTemplateName.Width = 200;
            this.columnTreeTemplateName.VisibleIndex = 1;

            this.columnTreePriority.Caption = "Priority";
            this.columnTreePriority.FieldName = "priority";
            this.columnTreePriority.VisibleIndex = 2;

            this.columnTreeGroupsID.FieldName = "GroupID";

            this.columnTreeTemplateID.FieldName = "template_id";

            this.DashTabPolicies.Controls.Add(this.PolicyTabs);
            this.DashTabPolicies.Text = "Policies";

            this.PolicyTabs.Dock = DockStyle.Fill;
            this.PolicyTabs.TabPages.AddRange(new XtraTabPage[] { this.PolicyTabPolicies, this.PolicyTabAssignments });
            this.PolicyTabs.Selecting += this.xtraTabControl1_Selecting;

            this.PolicyTabPolicies.Controls.Add(this.gridTemplates);
            this.PolicyTabPolicies.Controls.Add(this.panelControl5);
            this.PolicyTabPolicies.Text = "Policies";

            this.panelControl5.Controls.Add(this.Primary);
            this.panelControl5.Controls.Add(this.simpleButton16);
            this.panelControl5.Controls.Add(this.simpleButton14);
            this.panelControl5.Controls.Add(this.simpleButton17);
            this.panelControl5.Controls.Add(this.simpleButton18);
            this.panelControl5.Controls.Add(this.simpleButton19);
            this.panelControl5.Controls.Add(this.simpleButton27);
            this.panelControl5.Controls.Add(this.policyImportButtonPrimary);
            this.panelControl5.Dock = DockStyle.Top;
            this.panelControl5.Size = new Size(1086, 44);

            this.Primary.Location = new Point(6, 6);
            this.Primary.Name = "Primary";
            this.Primary.Size = new Size(100, 32);
            this.Primary.Text = "New";
            this.Primary.Click += this.simpleButton15_Click;

            this.simpleButton16.Location = new Point(112, 6);
            this.simpleButton16.Name = "simpleButton16";
            this.simpleButton16.Size = new Size(100, 32);
            this.simpleButton16.Text = "Upload";
            this.simpleButton16.Click += this.simpleButton16_Click;

            this.simpleButton14.Enabled = false;
            this.simpleButton14.Location = new Point(218, 6);
            this.simpleButton14.Name = "simpleButton14";
            this.simpleButton14.Size = new Size(100, 32);
            this.simpleButton14.Text = "Assign";
            this.simpleButton14.Click += this.simpleButton14_Click;

            this.simpleButton17.Enabled = false;
            this.simpleButton17.Location = new Point(324, 6);
            this.simpleButton17.Name = "simpleButton17";
            this.simpleButton17.Size = new Size(100, 32);
            this.simpleButton17.Text = "Edit";
            this.simpleButton17.Click += this.simpleButton17_Click;

            this.simpleButton18.Enabled = false;
            this.simpleButton18.Location = new Point(430, 6);
            this.simpleButton18.Name = "simpleButton18";
            this.simpleButton18.Size = new Size(100, 32);
            this.simpleButton18.Text = "Delete";
            this.simpleButton18.Click += this.simpleButton18_Click;

            this.simpleButton19.Enabled = false;
            this.simpleButton19.Location = new Point(536, 6);
            this.simpleButton19.Name = "simpleButton19";
            this.simpleButton19.Size = new Size(100, 32);
            this.simpleButton19.Text = "View";
            this.simpleButton19.Click += this.simpleButton19_Click;

            this.simpleButton27.Enabled = false;
            this.simpleButton27.Location = new Point(642, 6);
            this.simpleButton27.Name = "simpleButton27";
            this.simpleButton27.Size = new Size(100, 32);
            this.simpleButton27.Text = "Clone";
            this.simpleButton27.Click += this.simpleButton27_Click;

            this.policyImportButtonPrimary.Location = new Point(748, 6);
            this.policyImportButtonPrimary.Name = "policyImportButtonPrimary";
            this.policyImportButtonPrimary.Size = new Size(100, 32);
            this.policyImportButtonPrimary.Text = "Import";
            this.policyImportButtonPrimary.Click += this.policyImportButton_Click;

            this.gridTemplates.Dock = DockStyle.Fill;
            this.gridTemplates.MainView = this.gridViewTemplates;

            this.gridViewTemplates.Columns.AddRange(new GridColumn[] { this.columnTemplatesID, this.columnTemplatesName, this.columnTemplatesGroup });
            this.gridViewTemplates.Name = "gridViewTemplates";
            this.gridViewTemplates.OptionsBehavior.Editable = false;
            this.gridViewTemplates.OptionsSelection.MultiSelect = true;
            this.gridViewTemplates.RowClick += this.gridDoubleClick;
            this.gridViewTemplates.SelectionChanged += this.GridSelectionChanged;
            this.gridViewTemplates.PopupMenuShowing += this.gridViewTemplates_PopupMenuShowing;

            this.columnTemplatesID.Caption = "ID";
            this.columnTemplatesID.FieldName = "templateID";
            this.columnTemplatesID.VisibleIndex = 0;

            this.columnTemplatesName.Caption = "Name";
            this.columnTemplatesName.FieldName = "template_name";
            this.columnTemplatesName.Width = 200;
            this.columnTemplatesName.VisibleIndex = 1;

            this.columnTemplatesGroup.Caption = "Groups";
            this.columnTemplatesGroup.FieldName = "groups";
            this.columnTemplatesGroup.Width = 300;
            this.columnTemplatesGroup.VisibleIndex = 2;

            this.PolicyTabAssignments.Controls.Add(this.gridTemplateAssignment);
            this.PolicyTabAssignments.Controls.Add(this.panelControl6);
            this.PolicyTabAssignments.Text = "Assignments";

            this.panelControl6.Controls.Add(this.moveFirst);
            this.panelControl6.Controls.Add(this.moveUp);
            this.panelControl6.Controls.Add(this.moveDown);
            this.panelControl6.Controls.Add(this.moveLast);
            this.panelControl6.Controls.Add(this.button1);
            this.panelControl6.Dock = DockStyle.Top;
            this.panelControl6.Size = new Size(1086, 44);

            this.moveFirst.Location = new Point(6, 6);
            this.moveFirst.Name = "moveFirst";
            this.moveFirst.Size = new Size(110, 32);
            this.moveFirst.Text = "First";
            this.moveFirst.Click += this.moveTemplate;

            this.moveUp.Location = new Point(122, 6);
            this.moveUp.Name = "moveUp";
            this.moveUp.Size = new Size(110, 32);
            this.moveUp.Text = "Up";
            this.moveUp.Click += this.moveTemplate;

            this.moveDown.Location = new Point(238, 6);
            this.moveDown.Name = "moveDown";
            this.moveDown.Size = new Size(110, 32);
            this.moveDown.Text = "Down";
            this.moveDown.Click += this.moveTemplate;

            this.moveLast.Location = new Point(354, 6);
            this.moveLast.Name = "moveLast";
            this.moveLast.Size = new Size(110, 32);
            this.moveLast.Text = "Last";
            this.moveLast.Click += this.moveTemplate;

            this.button1.Location = new Point(470, 6);
            this.button1.Name = "button1";
            this.button1.Size = new Size(110, 32);
            this.button1.Text = "Save";
            this.button1.Click += this.button1_Click_1;

            this.gridTemplateAssignment.Dock = DockStyle.Fill;
            this.gridTemplateAssignment.MainView = this.gridViewTemplateAssignment;

            this.gridViewTemplateAssignment.Columns.AddRange(new GridColumn[] { this.gridColumn1, this.gridColumn2, this.gridColumn3, this.gridColumnSubPriority });
            this.gridViewTemplateAssignment.Name = "gridViewTemplateAssignment";
            this.gridViewTemplateAssignment.OptionsBehavior.Editable = false;
            this.gridViewTemplateAssignment.GroupRowCollapsing += this.gridViewTemplateAssignment_GroupRowCollapsing;
            this.gridViewTemplateAssignment.CustomDrawGroupRow += this.gridViewTemplateAssignment_CustomDrawGroupRow;

            this.gridColumn1.Caption = "Group";
            this.gridColumn1.FieldName = "group_name";
            this.gridColumn1.Width = 200;
            this.gridColumn1.VisibleIndex = 0;

            this.gridColumn2.Caption = "Policy";
            this.gridColumn2.FieldName = "template_name";
            this.gridColumn2.Width = 200;
            this.gridColumn2.VisibleIndex = 1;

            this.gridColumn3.Caption = "Priority";
            this.gridColumn3.FieldName = "priority";
            this.gridColumn3.VisibleIndex = 2;

            this.gridColumnSubPriority.Caption = "Order";
            this.gridColumnSubPriority.FieldName = "sub_priority";
            this.gridColumnSubPriority.VisibleIndex = 3;

            this.DashTabThreats.Controls.Add(this.gridThreats);
            this.DashTabThreats.Controls.Add(this.panelControl7);
            this.DashTabThreats.Text = "Threats";

            this.panelControl7.Controls.Add(this.simpleButton20Primary);
            this.panelControl7.Controls.Add(this.simpleButton21);
            this.panelControl7.Dock = DockStyle.Top;
            this.panelControl7.Size = new Size(1086, 44);

            this.simpleButton20Primary.Enabled = false;
            this.simpleButton20Primary.Location = new Point(6, 6);
            this.simpleButton20Primary.Name = "simpleButton20Primary";
            this.simpleButton20Primary.Size = new Size(110, 32);
            this.simpleButton20Primary.Text = "Properties";
            this.simpleButton20Primary.Click += this.simpleButton20_Click;

            this.simpleButton21.Enabled = false;
            this.simpleButton21.Location = new Point(122, 6);
            this.simpleButton21.Name = "simpleButton21";
            this.simpleButton21.Size = new Size(110, 32);
            this.simpleButton21.Text = "Archive";
            this.simpleButton21.Click += this.simpleButton21_Click;

            this.gridThreats.Dock = DockStyle.Fill;
            this.gridThreats.MainView = this.gridViewThreats;

            this.gridViewThreats.Columns.AddRange(new GridColumn[] { this.columnThreatID, this.columnThreatOccurred, this.columnThreatClientName, this.columnThreatName, this.columnThreatLevel, this.columnThreatAction, this.columnThreatServer });
            this.gridViewThreats.Name = "gridViewThreats";
            this.gridViewThreats.OptionsBehavior.Editable = false;
            this.gridViewThreats.OptionsSelection.MultiSelect = true;
            this.gridViewThreats.RowClick += this.gridDoubleClick;
            this.gridViewThreats.SelectionChanged += this.GridSelectionChanged;
            this.gridViewThreats.PopupMenuShowing += this.popupThreatsOpen;

            this.columnThreatID.Caption = "ID";
            this.columnThreatID.FieldName = "ThreatID";
            this.columnThreatID.VisibleIndex = 0;

            this.columnThreatOccurred.Caption = "Occurred";
            this.columnThreatOccurred.FieldName = "date_occurred";
            this.columnThreatOccurred.Width = 140;
            this.columnThreatOccurred.VisibleIndex = 1;

            this.columnThreatClientName.Caption = "Endpoint";
            this.columnThreatClientName.FieldName = "client_name";
            this.columnThreatClientName.VisibleIndex = 2;

            this.columnThreatName.Caption = "Threat";
            this.columnThreatName.FieldName = "threat";
            this.columnThreatName.Width = 180;
            this.columnThreatName.VisibleIndex = 3;

            this.columnThreatLevel.Caption = "Level";
            this.columnThreatLevel.FieldName = "level";
            this.columnThreatLevel.Width = 120;
            this.columnThreatLevel.VisibleIndex = 4;

            this.columnThreatAction.Caption = "Action";
            this.columnThreatAction.FieldName = "action";
            this.columnThreatAction.Width = 130;
            this.columnThreatAction.VisibleIndex = 5;

            this.columnThreatServer.Caption = "Server";
            this.columnThreatServer.FieldName = "server_name";
            this.columnThreatServer.VisibleIndex = 6;

            this.DashTabScans.Controls.Add(this.gridScans);
            this.DashTabScans.Controls.Add(this.panelControl8);
            this.DashTabScans.Text = "Scans";

            this.panelControl8.Controls.Add(this.simpleButton22Primary);
            this.panelControl8.Controls.Add(this.simpleButton23);
            this.panelControl8.Controls.Add(this.checkBox2);
            this.panelControl8.Dock = DockStyle.Top;
            this.panelControl8.Size = new Size(1086, 44);

            this.simpleButton22Primary.Enabled = false;
            this.simpleButton22Primary.Location = new Point(6, 6);
            this.simpleButton22Primary.Name = "simpleButton22Primary";
            this.simpleButton22Primary.Size = new Size(110, 32);
            this.simpleButton22Primary.Text = "Properties";
            this.simpleButton22Primary.Click += this.simpleButton22_Click;

            this.simpleButton23.Enabled = false;
            this.simpleButton23.Location = new Point(122, 6);
            this.simpleButton23.Name = "simpleButton23";
            this.simpleButton23.Size = new Size(110, 32);
            this.simpleButton23.Text = "Archive";
            this.simpleButton23.Click += this.simpleButton23_Click;

            this.checkBox2.AutoSize = true;
            this.checkBox2.Location = new Point(244, 14);
            this.checkBox2.Text = "Only the last scan of each computer";
            this.checkBox2.CheckedChanged += this.checkBox2_CheckedChanged;

            this.gridScans.Dock = DockStyle.Fill;
            this.gridScans.MainView = this.gridViewScans;

            this.gridViewScans.Columns.AddRange(new GridColumn[] { this.columnScansID, this.columnScansOccurred, this.columnScansName, this.columnScansStatus, this.columnScanTargets, this.columnScanScanned, this.columnScanInfected, this.columnScanCleaned, this.columnScansUser, this.columnScansScanner, this.columnScansDetails, this.columnScanServer });
            this.gridViewScans.Name = "gridViewScans";
            this.gridViewScans.OptionsBehavior.Editable = false;
            this.gridViewScans.OptionsSelection.MultiSelect = true;
            this.gridViewScans.RowClick += this.gridDoubleClick;
            this.gridViewScans.SelectionChanged += this.GridSelectionChanged;
            this.gridViewScans.PopupMenuShowing += this.gridViewScans_PopupMenuShowing;

            this.columnScansID.Caption = "ID";
            this.columnScansID.FieldName = "id";
            this.columnScansID.VisibleIndex = 0;

            this.columnScansOccurred.Caption = "Occurred";
            this.columnScansOccurred.FieldName = "date_occurred";
            this.columnScansOccurred.Width = 140;
            this.columnScansOccurred.VisibleIndex = 1;

            this.columnScansName.Caption = "Endpoint";
            this.columnScansName.FieldName = "client_name";
            this.columnScansName.VisibleIndex = 2;

            this.columnScansStatus.Caption = "Status";
            this.columnScansStatus.FieldName = "status";
            this.columnScansStatus.VisibleIndex = 3;

            this.columnScanTargets.Caption = "Targets";
            this.columnScanTargets.FieldName = "targets";
            this.columnScanTargets.VisibleIndex = 4;

            this.columnScanScanned.Caption = "Scanned";
            this.columnScanScanned.FieldName = "scanned";
            this.columnScanScanned.VisibleIndex = 5;

            this.columnScanInfected.Caption = "Infected";
            this.columnScanInfected.FieldName = "infected";
            this.columnScanInfected.VisibleIndex = 6;

            this.columnScanCleaned.Caption = "Cleaned";
            this.columnScanCleaned.FieldName = "cleaned";
            this.columnScanCleaned.VisibleIndex = 7;

            this.columnScansUser.Caption = "User";
            this.columnScansUser.FieldName = "user";
            this.columnScansUser.VisibleIndex = 8;

            this.columnScansScanner.Caption = "Scanner";
            this.columnScansScanner.FieldName = "scanner";
            this.columnScansScanner.Width = 140;
            this.columnScansScanner.VisibleIndex = 9;

            this.columnScansDetails.Caption = "Details";
            this.columnScansDetails.FieldName = "details";
            this.columnScansDetails.Width = 180;
            this.columnScansDetails.VisibleIndex = 10;

            this.columnScanServer.Caption = "Server";
            this.columnScanServer.FieldName = "server_name";
            this.columnScanServer.VisibleIndex = 11;

            this.DashTabTasks.Controls.Add(this.gridTasks);
            this.DashTabTasks.Controls.Add(this.panelControl9);
            this.DashTabTasks.Text = "Tasks";

            this.panelControl9.Controls.Add(this.simpleButton24Primary);
            this.panelControl9.Controls.Add(this.simpleButton25);
            this.panelControl9.Dock = DockStyle.Top;
            this.panelControl9.Size = new Size(1086, 44);

            this.simpleButton24Primary.Enabled = false;
            this.simpleButton24Primary.Location = new Point(6, 6);
            this.simpleButton24Primary.Name = "simpleButton24Primary";
            this.simpleButton24Primary.Size = new Size(110, 32);
            this.simpleButton24Primary.Text = "Properties";
            this.simpleButton24Primary.Click += this.simpleButton24_Click;

            this.simpleButton25.Enabled = false;
            this.simpleButton25.Location = new Point(122, 6);
            this.simpleButton25.Name = "simpleButton25";
            this.simpleButton25.Size = new Size(110, 32);
            this.simpleButton25.Text = "Archive";
            this.simpleButton25.Click += this.simpleButton25_Click;

            this.gridTasks.Dock = DockStyle.Fill;
            this.gridTasks.MainView = this.gridViewTasks;

            this.gridViewTasks.Columns.AddRange(new GridColumn[] { this.gridColumn6, this.gridColumn7, this.gridColumn8, this.gridColumn9, this.gridColumn10, this.gridColumn11, this.gridColumn33, this.gridColumn34 });
            this.gridViewTasks.Name = "gridViewTasks";
            this.gridViewTasks.OptionsBehavior.Editable = false;
            this.gridViewTasks.OptionsSelection.MultiSelect = true;
            this.gridViewTasks.RowClick += this.gridDoubleClick;
            this.gridViewTasks.SelectionChanged += this.GridSelectionChanged;
            this.gridViewTasks.PopupMenuShowing += this.popupOpen;

            this.gridColumn6.Caption = "Name";
            this.gridColumn6.FieldName = "name";
            this.gridColumn6.VisibleIndex = 0;

            this.gridColumn7.Caption = "Type";
            this.gridColumn7.FieldName = "type";
            this.gridColumn7.VisibleIndex = 1;

            this.gridColumn8.Caption = "Description";
            this.gridColumn8.FieldName = "description";
            this.gridColumn8.Width = 180;
            this.gridColumn8.VisibleIndex = 2;

            this.gridColumn9.Caption = "Completed";
            this.gridColumn9.FieldName = "state";
            this.gridColumn9.VisibleIndex = 3;

            this.gridColumn10.Caption = "Created";
            this.gridColumn10.FieldName = "creation_date";
            this.gridColumn10.Width = 140;
            this.gridColumn10.VisibleIndex = 4;

            this.gridColumn11.Caption = "Received";
            this.gridColumn11.FieldName = "date_received";
            this.gridColumn11.Width = 140;
            this.gridColumn11.VisibleIndex = 5;

            this.gridColumn33.Caption = "Server";
            this.gridColumn33.FieldName = "server_name";
            this.gridColumn33.VisibleIndex = 6;

            this.gridColumn34.Caption = "Task ID";
            this.gridColumn34.FieldName = "task_id";
            this.gridColumn34.VisibleIndex = 7;

            this.MainTabDeployment.Controls.Add(this.gridDeployment);
            this.MainTabDeployment.Controls.Add(this.panelControl10);
            this.MainTabDeployment.Text = "Deployment";

            this.panelControl10.Controls.Add(this.simpleButton2Primary);
            this.panelControl10.Controls.Add(this.simpleButton30);
            this.panelControl10.Controls.Add(this.simpleButton1);
            this.panelControl10.Controls.Add(this.simpleButton29);
            this.panelControl10.Dock = DockStyle.Top;
            this.panelControl10.Size = new Size(1086, 44);

            this.simpleButton2Primary.Location = new Point(6, 6);
            this.simpleButton2Primary.Name = "simpleButton2Primary";
            this.simpleButton2Primary.Size = new Size(110, 32);
            this.simpleButton2Primary.Text = "New";
            this.simpleButton2Primary.Click += this.simpleButton2_Click;

            this.simpleButton30.Enabled = false;
            this.simpleButton30.Location = new Point(122, 6);
            this.simpleButton30.Name = "simpleButton30";
            this.simpleButton30.Size = new Size(110, 32);
            this.simpleButton30.Text = "Details";
            this.simpleButton30.Click += this.simpleButton30_Click;

            this.simpleButton1.Enabled = false;
            this.simpleButton1.Location = new Point(238, 6);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new Size(110, 32);
            this.simpleButton1.Text = "Re-run";
            this.simpleButton1.Click += this.simpleButton1_Click;

            this.simpleButton29.Enabled = false;
            this.simpleButton29.Location = new Point(354, 6);
            this.simpleButton29.Name = "simpleButton29";
            this.simpleButton29.Size = new Size(110, 32);
            this.simpleButton29.Text = "Delete";
            this.simpleButton29.Click += this.simpleButton29_Click;

            this.gridDeployment.Dock = DockStyle.Fill;
            this.gridDeployment.MainView = this.gridViewDeployment;

            this.gridViewDeployment.Columns.AddRange(new GridColumn[] { this.columnDeploymentID, this.columnDeploymentName, this.columnDeploymentType, this.columnDeploymentProduct, this.columnDeploymentServer, this.columnDeploymentGroup, this.columnDeploymentOS, this.columnDeploymentRan, this.columnDeploymentTotal });
            this.gridViewDeployment.Name = "gridViewDeployment";
            this.gridViewDeployment.OptionsBehavior.Editable = false;
            this.gridViewDeployment.OptionsSelection.MultiSelect = true;
            this.gridViewDeployment.RowClick += this.gridDoubleClick;
            this.gridViewDeployment.SelectionChanged += this.GridSelectionChanged;
            this.gridViewDeployment.PopupMenuShowing += this.gridViewDeployment_PopupMenuShowing;

            this.columnDeploymentID.Caption = "ID";
            this.columnDeploymentID.FieldName = "id";
            this.columnDeploymentID.VisibleIndex = 0;

            this.columnDeploymentName.Caption = "Name";
            this.columnDeploymentName.FieldName = "name";
            this.columnDeploymentName.Width = 140;
            this.columnDeploymentName.VisibleIndex = 1;

            this.columnDeploymentType.Caption = "Method";
            this.columnDeploymentType.FieldName = "method";
            this.columnDeploymentType.VisibleIndex = 2;

            this.columnDeploymentProduct.Caption = "Product";
            this.columnDeploymentProduct.FieldName = "product";
            this.columnDeploymentProduct.Width = 200;
            this.columnDeploymentProduct.VisibleIndex = 3;

            this.columnDeploymentServer.Caption = "Server";
            this.columnDeploymentServer.FieldName = "server_name";
            this.columnDeploymentServer.VisibleIndex = 4;

            this.columnDeploymentGroup.Caption = "Group";
            this.columnDeploymentGroup.FieldName = "group_name";
            this.columnDeploymentGroup.Width = 120;
            this.columnDeploymentGroup.VisibleIndex = 5;

            this.columnDeploymentOS.Caption = "OS";
            this.columnDeploymentOS.FieldName = "os";
            this.columnDeploymentOS.Width = 140;
            this.columnDeploymentOS.VisibleIndex = 6;

            this.columnDeploymentRan.Caption = "Last Run";
            this.columnDeploymentRan.FieldName = "last_run";
            this.columnDeploymentRan.Width = 140;
            this.columnDeploymentRan.VisibleIndex = 7;

            this.columnDeploymentTotal.Caption = "Completed";
            this.columnDeploymentTotal.FieldName = "count";
            this.columnDeploymentTotal.VisibleIndex = 8;

            this.MainTabReports.Controls.Add(this.labelControl1);
            this.MainTabReports.Controls.Add(this.lblLTShare);
            this.MainTabReports.Controls.Add(this.labelControl2);
            this.MainTabReports.Controls.Add(this.lblESETReports);
            this.MainTabReports.Controls.Add(this.btnLicenseReportPrimary);
            this.MainTabReports.Text = "Reports";

            this.labelControl1.Location = new Point(12, 16);
            this.labelControl1.Text = "LabTech report share:";

            this.lblLTShare.Location = new Point(180, 16);

            this.labelControl2.Location = new Point(12, 44);
            this.labelControl2.Text = "Definitions report:";

            this.lblESETReports.Location = new Point(180, 44);

            this.btnLicenseReportPrimary.Location = new Point(12, 76);
            this.btnLicenseReportPrimary.Name = "btnLicenseReportPrimary";
            this.btnLicenseReportPrimary.Size = new Size(160, 32);
            this.btnLicenseReportPrimary.Text = "License Report";
            this.btnLicenseReportPrimary.Click += this.btnLicenseReport_Click;

            this.MainTabHelp.Text = "Help";

            this.MainTabAlerts.Text = "Alerts";

            this.MainTabSettings.Controls.Add(this.groupBox1);
            this.MainTabSettings.Controls.Add(this.groupBox3);
            this.MainTabSettings.Controls.Add(this.groupBox4);
            this.MainTabSettings.Controls.Add(this.ListSeparatorGroup);
            this.MainTabSettings.Controls.Add(this.groupBox2);
            this.MainTabSettings.Controls.Add(this.Settings_Btn_SavePrimary);
            this.MainTabSettings.Controls.Add(this.Settings_btn_reset_role_detection);
            this.MainTabSettings.Controls.Add(this.Settings_btn_era_sync);
            this.MainTabSettings.Text = "Settings";

            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.TablesRefreshComboBox);
            this.groupBox1.Location = new Point(12, 12);
            this.groupBox1.Size = new Size(440, 56);
            this.groupBox1.Text = "Tables";

            this.label5.AutoSize = true;
            this.label5.Location = new Point(12, 25);
            this.label5.Text = "Refresh every:";

            this.TablesRefreshComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.TablesRefreshComboBox.Items.AddRange(new object[] { "5 minutes", "15 minutes", "30 minutes", "45 minutes", "1 hour", "2 hours", "Never" });
            this.TablesRefreshComboBox.Location = new Point(150, 22);
            this.TablesRefreshComboBox.Size = new Size(270, 21);

            this.groupBox3.Controls.Add(this.label24);
            this.groupBox3.Controls.Add(this.ComboEndpointFilter);
            this.groupBox3.Location = new Point(12, 74);
            this.groupBox3.Size = new Size(440, 56);
            this.groupBox3.Text = "Endpoints";

            this.label24.AutoSize = true;
            this.label24.Location = new Point(12, 25);
            this.label24.Text = "Show:";

            this.ComboEndpointFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboEndpointFilter.Items.AddRange(new object[] { "All endpoints that ERA reports", "Only computers with the endpoint role" });
            this.ComboEndpointFilter.Location = new Point(150, 22);
            this.ComboEndpointFilter.Size = new Size(270, 21);

            this.groupBox4.Controls.Add(this.label23);
            this.groupBox4.Controls.Add(this.comboBoxDBCleanup);
            this.groupBox4.Location = new Point(12, 136);
            this.groupBox4.Size = new Size(440, 56);
            this.groupBox4.Text = "Database";

            this.label23.AutoSize = true;
            this.label23.Location = new Point(12, 25);
            this.label23.Text = "Keep logs for:";

            this.comboBoxDBCleanup.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxDBCleanup.Items.AddRange(new object[] { "1 month", "2 months", "3 months", "4 months", "5 months", "6 months", "7 months", "8 months", "9 months", "10 months", "11 months", "12 months" });
            this.comboBoxDBCleanup.Location = new Point(150, 22);
            this.comboBoxDBCleanup.Size = new Size(270, 21);

            this.ListSeparatorGroup.Controls.Add(this.label6);
            this.ListSeparatorGroup.Controls.Add(this.ListSeparatorComboBox);
            this.ListSeparatorGroup.Controls.Add(this.label7);
            this.ListSeparatorGroup.Controls.Add(this.OtherSeparator);
            this.ListSeparatorGroup.Location = new Point(12, 198);
            this.ListSeparatorGroup.Size = new Size(440, 82);
            this.ListSeparatorGroup.Text = "List separator";

            this.label6.AutoSize = true;
            this.label6.Location = new Point(12, 25);
            this.label6.Text = "Separator:";

            this.ListSeparatorComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ListSeparatorComboBox.Items.AddRange(new object[] { "System default", ",", ";", "<TAB>", "New Line", "Space", "Other" });
            this.ListSeparatorComboBox.Location = new Point(150, 22);
            this.ListSeparatorComboBox.Size = new Size(270, 21);
            this.ListSeparatorComboBox.SelectedIndex = 0;

            this.label7.AutoSize = true;
            this.label7.Location = new Point(12, 53);
            this.label7.Text = "Other:";

            this.OtherSeparator.Location = new Point(150, 50);
            this.OtherSeparator.Size = new Size(60, 20);

            this.groupBox2.Controls.Add(this.checkBox3);
            this.groupBox2.Location = new Point(12, 286);
            this.groupBox2.Size = new Size(440, 52);
            this.groupBox2.Text = "Logs";

            this.checkBox3.AutoSize = true;
            this.checkBox3.Location = new Point(12, 22);
            this.checkBox3.Text = "Show archived logs";
            this.checkBox3.CheckedChanged += this.checkBox3_CheckedChanged;

            this.Settings_Btn_SavePrimary.Location = new Point(12, 346);
            this.Settings_Btn_SavePrimary.Name = "Settings_Btn_SavePrimary";
            this.Settings_Btn_SavePrimary.Size = new Size(140, 32);
            this.Settings_Btn_SavePrimary.Text = "Save";
            this.Settings_Btn_SavePrimary.Click += this.buttonSaveSettings_Click;

            this.Settings_btn_reset_role_detection.Location = new Point(158, 346);
            this.Settings_btn_reset_role_detection.Name = "Settings_btn_reset_role_detection";
            this.Settings_btn_reset_role_detection.Size = new Size(140, 32);
            this.Settings_btn_reset_role_detection.Text = "Reset Role Detection";
            this.Settings_btn_reset_role_detection.Click += this.button3_Click;

            this.Settings_btn_era_sync.Location = new Point(304, 346);
            this.Settings_btn_era_sync.Name = "Settings_btn_era_sync";
            this.Settings_btn_era_sync.Size = new Size(140, 32);
            this.Settings_btn_era_sync.Text = "Sync ERA Servers";
            this.Settings_btn_era_sync.Click += this.button4_Click;

            this.popupControlContainer1.Controls.Add(this.clientList);
            this.popupControlContainer1.Controls.Add(this.textClientFilter);
            this.popupControlContainer1.Controls.Add(this.label2);
            this.popupControlContainer1.Size = new Size(260, 300);
            this.popupControlContainer1.Visible = false;
            this.popupControlContainer1.Popup += this.popupControlContainer1_Popup;

            this.label2.Dock = DockStyle.Top;
            this.label2.Text = "Search:";

            this.textClientFilter.Dock = DockStyle.Top;
            this.textClientFilter.EditValueChanged += this.textClientFilter_EditValueChanged;

            this.clientList.Dock = DockStyle.Fill;
            this.clientList.SelectedIndexChanged += this.clientList_SelectedIndexChanged;

            this.btnEndpointProperties.Caption = "Properties";
            this.btnEndpointProperties.ItemClick += this.btnEndpointProperties_ItemClick;

            this.btnEndpointScan.Caption = "Scan";
            this.btnEndpointScan.ItemClick += this.btnEndpointScan_ItemClick;

            this.btnEndpointUpdate.Caption = "Update";
            this.btnEndpointUpdate.ItemClick += this.btnEndpointUpdate_ItemClick;

            this.barButtonItem11.Caption = "Sync Now";
            this.barButtonItem11.ItemClick += this.barButtonItem11_ItemClick;

            this.barButtonItem12.Caption = "Connection";
            this.barButtonItem12.ItemClick += this.barButtonItem12_ItemClick;

            this.barButtonItem19.Caption = "Properties";
            this.barButtonItem19.ItemClick += this.barButtonItem19_ItemClick;

            this.barButtonItem22.Caption = "Test Connection";
            this.barButtonItem22.ItemClick += this.barButtonItem22_ItemClick;

            this.barButtonItemGroupsLTScreen.Caption = "Edit Policy";
            this.barButtonItemGroupsLTScreen.ItemClick += this.barButtonItemGroupsLTScreen_ItemClick;

            this.barButtonItem9.Caption = "Remove Policy";
            this.barButtonItem9.ItemClick += this.barButtonItem9_ItemClick;

            this.barButtonItem10.Caption = "Apply Policies";
            this.barButtonItem10.ItemClick += this.barButtonItem10_ItemClick;

            this.barLargeButtonItem2.Caption = "New";
            this.barLargeButtonItem2.ItemClick += this.barLargeButtonItem2_ItemClick;

            this.barButtonItem8.Caption = "Upload";
            this.barButtonItem8.ItemClick += this.barButtonItem8_ItemClick;

            this.barButtonItem7.Caption = "Assign";
            this.barButtonItem7.ItemClick += this.barButtonItem7_ItemClick;

            this.barButtonItem18.Caption = "Edit";
            this.barButtonItem18.ItemClick += this.barButtonItem18_ItemClick;

            this.barButtonItem20.Caption = "Edit";
            this.barButtonItem20.ItemClick += this.barButtonItem20_ItemClick;

            this.barButtonItem17.Caption = "View";
            this.barButtonItem17.ItemClick += this.barButtonItem17_ItemClick;

            this.barButtonItem24.Caption = "Clone";
            this.barButtonItem24.ItemClick += this.barButtonItem24_ItemClick;

            this.barButtonItem6.Caption = "Delete";
            this.barButtonItem6.ItemClick += this.barButtonItem6_ItemClick;

            this.barButtonItem13.Caption = "Properties";
            this.barButtonItem13.ItemClick += this.barButtonItem13_ItemClick;

            this.barButtonItem14.Caption = "Archive";
            this.barButtonItem14.ItemClick += this.barButtonItem14_ItemClick;

            this.barButtonItem99.Caption = "Properties";
            this.barButtonItem99.ItemClick += this.barButtonItem99_ItemClick;

            this.barButtonItem23.Caption = "Archive";
            this.barButtonItem23.ItemClick += this.barButtonItemArchiveScan_ItemClick;

            this.barButtonItem16.Caption = "Properties";
            this.barButtonItem16.ItemClick += this.barButtonItem16_ItemClick;

            this.barButtonItem15.Caption = "Archive";
            this.barButtonItem15.ItemClick += this.barButtonItem15_ItemClick;

            this.barButtonItemDeployDetails.Caption = "Details";
            this.barButtonItemDeployDetails.ItemClick += this.barButtonItemDeployDetails_ItemClick;

            this.barButtonItemDeployRR.Caption = "Re-run";
            this.barButtonItemDeployRR.ItemClick += this.barButtonItemDeployRR_ItemClick;

            this.barButtonDeploymentDelete.Caption = "Delete";
            this.barButtonDeploymentDelete.ItemClick += this.barButtonDeploymentDelete_ItemClick;

            this.barButtonLast7.Caption = "Last 7 Days";
            this.barButtonLast7.ItemClick += this.barButtonLast7_ItemClick;

            this.barButton50.Caption = "Last 50";
            this.barButton50.ItemClick += this.barButton50_ItemClick;

            this.barButton100.Caption = "Last 100";
            this.barButton100.ItemClick += this.barButton100_ItemClick;

            this.barButton500.Caption = "Last 500";
            this.barButton500.ItemClick += this.barButton500_ItemClick;

            this.barButton1000.Caption = "Last 1000";
            this.barButton1000.ItemClick += this.barButton1000_ItemClick;

            this.barButtonDate.Caption = "Date Range...";
            this.barButtonDate.ItemClick += this.barButtonDate_ItemClick;

            this.popupEndpoints.ItemLinks.AddRange(new BarItem[] { this.btnEndpointProperties, this.btnEndpointScan, this.btnEndpointUpdate });

            this.popupServers.ItemLinks.AddRange(new BarItem[] { this.barButtonItem11, this.barButtonItem12, this.barButtonItem19, this.barButtonItem22 });
            this.popupServers.BeforePopup += this.popupServers_BeforePopup;

            this.popupTemplates.ItemLinks.AddRange(new BarItem[] { this.barLargeButtonItem2, this.barButtonItem8, this.barButtonItem7, this.barButtonItem20, this.barButtonItem17, this.barButtonItem24, this.barButtonItem6 });
            this.popupTemplates.BeforePopup += this.popupTemplates_BeforePopup;

            this.popupThreats.ItemLinks.AddRange(new BarItem[] { this.barButtonItem13, this.barButtonItem14 });
            this.popupThreats.BeforePopup += this.popupThreats_BeforePopup;

            this.popupScans.ItemLinks.AddRange(new BarItem[] { this.barButtonItem99, this.barButtonItem23 });

            this.popupTasks.ItemLinks.AddRange(new BarItem[] { this.barButtonItem16, this.barButtonItem15 });

            this.popupDeployment.ItemLinks.AddRange(new BarItem[] { this.barButtonItemDeployDetails, this.barButtonItemDeployRR, this.barButtonDeploymentDelete });

            this.popupLogFilter.ItemLinks.AddRange(new BarItem[] { this.barButtonLast7, this.barButton50, this.barButton100, this.barButton500, this.barButton1000, this.barButtonDate });

            this.refreshTimer.Tick += this.refreshTimer_Tick;

            this.ERASyncTimer.Tick += this.ERASyncTimer_Tick;

            this.TimeBringToFront.Tick += this.TimeBringToFront_Tick;

            this.asyncRefresh.DoWork += this.asyncRefresh_DoWork;
            this.asyncRefresh.RunWorkerCompleted += this.asyncRefresh_RunWorkerCompleted;

            this.ASyncERASync.WorkerReportsProgress = true;
            this.ASyncERASync.DoWork += this.BackgroundEraSync_DoWork;
            this.ASyncERASync.ProgressChanged += this.BackgroundEraSync_ProgressChanged;
            this.ASyncERASync.RunWorkerCompleted += this.BackgroundEraSync_RunWorkerCompleted;

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1264, 761);
            this.Controls.Add(this.LeftNavTabs);
            this.Controls.Add(this.treeList2);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.popupControlContainer1);
            this.Name = "ESET_UI_MAIN";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "ESET Dashboard";
            this.FormClosing += this.ESET_UI_MAIN_FormClosing;
            this.Load += this.ESET_UI_MAIN_Load;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
