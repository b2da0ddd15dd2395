using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using GarmeVio;
using GarmeVio.CONTROLS;
using LabTech.Host;
using Newtonsoft.Json.Linq;
using Xunit;

// The dashboard as the menus open it, on the plug-in tables as a sync run leaves them
public class DashboardTests : IDisposable
{
    const string Hosts = @"
INSERT INTO clients VALUES (1,'Acme'),(2,'Other');
INSERT INTO users (UserID,Name) VALUES (1,'admin');
INSERT INTO usersec VALUES (1,1,0),(1,2,0);
INSERT INTO plugins VALUES ('SOLVEREN Remote Administrator V2 - Deployment',1,1);
INSERT INTO virusscanners VALUES (1,'ESET','C:\\Program Files\\ESET\\ESET Security\\'),(2,'Other AV','C:\\Program Files\\Other\\');
INSERT INTO computers (ComputerID,ClientID,Name,MAC,OS,VirusScanner,LocalAddress,Domain) VALUES
 (1,1,'ERA-SRV','00-15-5D-00-00-01','Windows Server 2016',1,'10.0.0.6','DC:acme.local'),
 (2,1,'PC-02','00-15-5D-00-00-02','Windows 10',1,'10.0.0.22',''),(3,1,'PC-03','00-15-5D-00-00-03','Windows 10',1,'10.0.0.23',''),
 (4,2,'PC-04','00-15-5D-00-00-04','Windows 10',2,'10.0.0.24',''),(5,1,'PC-05','00-15-5D-00-00-05','Windows 10',0,'10.0.0.25','');
INSERT INTO mastergroups (GroupID,ParentID,Name) VALUES (1,0,'Servers'),(2,0,'Workstations'),(3,2,'Sales');
DELETE FROM config; INSERT INTO config VALUES ('{0}','{0}');";

    // What the syncs store: the server's row (connected, password as the plug-in keeps it), its endpoints, logs, tasks, licences
    const string Synced = @"USE labtech;
INSERT INTO computerroledefinitions SELECT 1, RoleDefinitionId FROM roledefinitions WHERE RoleDetectionGuid = 'b221ddde-fcad-0250-9e87-338909261183';
INSERT INTO plugin_eset_ra_era (era_id,address,port,era_user,password,live_check,alive,connected,message,last_connected) VALUES (1,'10.0.0.6',2223,'Administrator','{2}',1,1,1,'Connected Successfully',NOW());
INSERT INTO plugin_eset_ra_endpoint (id,era_id,client_name,computer_name,mac_address,product_name,product_version,virus_signature_db,last_connected,last_scan_date,protection_status_text,multiple_era_check) VALUES
 ('201',1,'PC-02','PC-02','00-15-5D-00-00-02','Endpoint Security','6.5','17500 ({1})','{0}','{0}','','1,2,3'),
 ('202',1,'PC-03','PC-03','00-15-5D-00-00-03','Endpoint Security','6.5','17000 (20200101)','{0}','{0}','','1'),
 ('203',1,'PC-04','PC-04','00-15-5D-00-00-04','Endpoint Antivirus','6.5','17500 ({1})','{0}','{0}','','1');
INSERT INTO plugin_eset_ra_threat (threat_id,era_id,client_name,mac_address,primary_server,date_occurred,level,threat,object,action,scanner) VALUES
 (3,1,'PC-02','00-15-5D-00-00-02','era-srv','{0}','critical_warning','Eicar test file','C:\\eicar.com','cleaned','Real-time protection'),
 (4,1,'PC-03','00-15-5D-00-00-03','era-srv',UTC_TIMESTAMP() - INTERVAL 1 MINUTE,'warning','PUA','C:\\pua.exe','deleted','Real-time protection');
INSERT INTO plugin_eset_ra_scan (scan_id,era_id,client_name,primary_server,date_occurred,status,targets,scanned,infected,cleaned,user,scanner) VALUES
 (7,1,'PC-02','era-srv','{0}','Completed','C:\\',900,1,1,'SYSTEM','On-demand scanner');
INSERT INTO plugin_eset_ra_task (task_id,era_id,name,type,state,creation_date,primary_server) VALUES ('task-1',1,'Update - PC-02','update','Finished','{0}','era-srv');
INSERT INTO plugin_eset_ra_task_detail VALUES ('task-1',1,'201','Finished');
INSERT INTO plugin_eset_ra_license (era_id,license_key,licensed_to,partner_id,product,expires,clients,used) VALUES (1,'AAAA-BBBB','Example Ltd','P-1','Endpoint Security','2030-12-31',50,3);
INSERT INTO plugin_eset_ra_template (template_id,template_name,priority) VALUES (1,'Base',1);
INSERT INTO plugin_eset_ra_group VALUES (3,1,1,0);
INSERT INTO plugin_eset_ra_deployment (id,name,era_id,product_id,group_id,os,status,last_run) VALUES (1,'Roll-out',1,1,2,'Windows 10',3,NOW());
INSERT INTO plugin_eset_ra_property VALUES ('ServerState','READY'),('LastERASync','{3}') ON DUPLICATE KEY UPDATE value=VALUES(value);
";

    readonly string eraData = Environment.GetEnvironmentVariable("ERA_DATA"), servers = AppDomain.CurrentDomain.BaseDirectory + "dashboard-era.json";
    ControlCenter host;
    ESET_UI_MAIN dash;

    // The host started with the plug-in loaded (its menus initialized), the synced rows, and the dependencies in place
    void Start(string extra = "", int syncedMinutesAgo = 0)
    {
        GarmeVio.Properties.Settings.Default.Reset();
        host = Lab.Start(Hosts.Replace("{0}", AppDomain.CurrentDomain.BaseDirectory + "LTShare"));
        host.MainWindow();
        SOLVERENRoles.CheckRoleDefinitions();
        Lab.Sql(string.Format(Synced, DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"), DateTime.UtcNow.ToString("yyyyMMdd"),
            ESETCrypto.encryptString("secret", "1"), DateTime.Now.AddMinutes(-syncedMinutesAgo).ToString("G")) + extra);
        Directory.CreateDirectory(Global.BinDirectory);
        Directory.CreateDirectory(Global.ReportDirectory);
        File.WriteAllBytes(Global.BinDirectory + "vcredist_x86.exe", new byte[1024]);
        File.WriteAllBytes(Global.ReportDirectory + "SOLVEREN_Definitions.rpt", new byte[512]);
    }

    // Dashboard clicked on the toolbar, then "All Clients" picked in the client list; returns the message boxes raised
    string[] Open(string button = "ESET Dashboard", bool allClients = true)
    {
        string[] boxes = Lab.Answering(() => ((ToolStrip)host.FormMain().Controls["tsMain"]).Items[button].PerformClick());
        dash = Application.OpenForms.OfType<ESET_UI_MAIN>().SingleOrDefault();
        if (dash != null && allClients)
            Get<ListBox>("clientList").SelectedIndex = 1;
        return boxes;
    }

    public void Dispose()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            f.Close();
        GarmeVio.Properties.Settings.Default.Reset();
        Environment.SetEnvironmentVariable("ERA_DATA", eraData);
        Global.LogFilter = "7";
        Global.ShowArchive = false;
    }

    T Get<T>(string name) => Lab.Get<T>(dash, name);
    void Click(string button) => Get<Button>(button).PerformClick();
    void Item(string item) => Get<DevExpress.XtraBars.BarItem>(item).PerformClick();
    int Rows(string view) => Get<GridView>(view).DataRowCount;
    string Cells(string view, string field) => string.Join(",", Enumerable.Range(0, Rows(view)).Select(r => Get<GridView>(view).GetRowCellValue(r, field)));

    static void Pump(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++)
        {
            Application.DoEvents();
            Thread.Sleep(50);
        }
    }

    static TreeListNode Node(TreeNodeCollection nodes, int id) =>
        nodes.Cast<TreeListNode>().Select(n => n.Id == id ? n : Node(n.Nodes, id)).FirstOrDefault(n => n != null);

    // Focuses a node of the navigation tree; returns the message boxes raised
    string[] Navigate(int id)
    {
        TreeList tree = Get<TreeList>("treeList2");
        return Lab.Answering(() => tree.SetFocusedNode(Node(tree.Nodes, id)));
    }

    static string Chart(DevExpress.XtraCharts.ChartControl chart) =>
        string.Join(",", ((DataTable)chart.DataSource).Rows.Cast<DataRow>().Select(r => r[0] + "=" + r[1]));

    // Each plug-in's toolbar button and its menu item call one handler; Open clicks ESET's button
    [Fact]
    public void DashboardOpensFromTheSOLVERENToolbarButton()
    {
        Start();
        Assert.Empty(Open("SOLVEREN Dashboard"));
        Assert.True(dash.Visible);
    }

    [Fact]
    public void NotReadyNoServersAndNoConnectedServerAreToldOrSetUp()
    {
        Start("UPDATE plugin_eset_ra_property SET value='Missing Dependencies. Attempting to update.' WHERE name='ServerState';");
        Assert.Contains("missing ESET dependencies", Open().Single());
        Assert.Null(dash);

        Lab.Sql("UPDATE labtech.plugin_eset_ra_property SET value='READY' WHERE name='ServerState'; DELETE FROM labtech.computerroledefinitions;");
        Assert.Contains("No ESET Servers have been found.", Open().Single());
        Assert.Null(dash);

        Lab.Sql("INSERT INTO labtech.computerroledefinitions SELECT 1, RoleDefinitionId FROM labtech.roledefinitions WHERE RoleDetectionGuid = 'b221ddde-fcad-0250-9e87-338909261183'; UPDATE labtech.plugin_eset_ra_era SET connected = 0;");
        Assert.Empty(Open());
        Assert.Null(dash);
        ServerSetup setup = Application.OpenForms.OfType<ServerSetup>().Single();
        Assert.Equal(1, Lab.Get<DataGridView>(setup, "dataGridView1").Rows.Count);
        Lab.Sql("UPDATE labtech.plugin_eset_ra_era SET connected = 1;");
        Lab.Answering(() => Lab.Get<Button>(setup, "button2").PerformClick());
        Assert.Empty(Application.OpenForms.OfType<ServerSetup>());
        Assert.Single(Application.OpenForms.OfType<ESET_UI_MAIN>());
    }

    [Fact]
    public void OverviewShowsTheCountsAndCharts()
    {
        Start();
        Open();
        Assert.Equal("2 2 2 3 3 0", string.Join(" ", new[] { "label10", "label11", "label12", "label16", "label20", "label21" }.Select(l => Get<Label>(l).Text)));
        Assert.Equal("Up-To-Date=2,Out-Of-Date=1", Chart(Get<DevExpress.XtraCharts.ChartControl>("chartDefinitions")));
        Assert.Equal(DateTime.Now.ToString("d") + "=2", Chart(Get<DevExpress.XtraCharts.ChartControl>("chartThreats")));
        Assert.Equal("ESET=3,Other=1,None=1", Chart(Get<DevExpress.XtraCharts.ChartControl>("chartScanners")));
        Assert.Equal("None=1,Issue=2", Chart(Get<DevExpress.XtraCharts.ChartControl>("chartIssues")));
    }

    [Fact]
    public void EachTabIsFilled()
    {
        Start();
        Open();
        Assert.Equal("PC-02,PC-03,PC-04", Cells("gridViewEndpoints", "computer_name"));
        Assert.Equal("ERA-SRV", Cells("gridViewServers", "server_name"));
        Assert.Equal("Base", Cells("gridViewTemplates", "template_name"));
        Assert.Equal("Sales", Cells("gridViewTemplateAssignment", "group_name"));
        Assert.Equal("Eicar test file,PUA", Cells("gridViewThreats", "threat"));
        Assert.Equal("PC-02", Cells("gridViewScans", "client_name"));
        Assert.Equal("Update 1/1", Cells("gridViewTasks", "name") + " " + Cells("gridViewTasks", "state"));
        Assert.Equal("Roll-out ERA-SRV Workstations", Cells("gridViewDeployment", "name") + " " + Cells("gridViewDeployment", "server_name") + " " + Cells("gridViewDeployment", "group_name"));
        TreeList groups = Get<TreeList>("treeGroups");
        Assert.Equal("Servers,Workstations", string.Join(",", groups.Nodes.Cast<TreeListNode>().Select(n => n.GetValue("Name"))));
        TreeListNode sales = (TreeListNode)groups.Nodes[1].Nodes[0];
        Assert.Equal("Sales Base", sales.Text + " " + sales.GetValue("template_name"));
    }

    [Fact]
    public void AnEndpointShowsItsThreatsAndTheDuplicateEndpointAlert()
    {
        Start();
        Open();
        Navigate(2);
        GridView endpoints = Get<GridView>("gridViewEndpoints");
        endpoints.FocusedRowHandle = 0;
        Assert.Equal("Eicar test file", Cells("gridViewEndpointThreats", "threat"));
        Assert.True(Get<Panel>("EndpointAlertPanel").Visible);
        Assert.Equal("Multiple servers are reporting the same endpoint.", Get<Label>("label17").Text);
        endpoints.FocusedRowHandle = 1;
        Assert.Equal("PUA", Cells("gridViewEndpointThreats", "threat"));
        Assert.False(Get<Panel>("EndpointAlertPanel").Visible);
    }

    // Scan and Update on the endpoints' menu: each server gets one task for the selected endpoints it manages
    [Fact]
    public void ScanAndUpdateSendEachServerATaskForItsSelectedEndpoints()
    {
        File.WriteAllText(servers, "{servers:[{address:'10.0.0.6',port:2223,user:'Administrator',password:'secret'},{address:'10.0.0.25',port:2223,user:'Administrator',password:'secret'}]}");
        Environment.SetEnvironmentVariable("ERA_DATA", servers);
        Start("DELETE FROM plugin_eset_ra_task; UPDATE plugin_eset_ra_endpoint SET era_id = 5 WHERE id = '203';"
            + "INSERT INTO computerroledefinitions SELECT 5, RoleDefinitionId FROM roledefinitions WHERE RoleDetectionGuid = 'b221ddde-fcad-0250-9e87-338909261183';"
            + "INSERT INTO plugin_eset_ra_era (era_id,address,port,era_user,password,alive,connected) VALUES (5,'10.0.0.25',2223,'Administrator','" + ESETCrypto.encryptString("secret", "5") + "',1,1);");
        Open();
        Navigate(2);
        Get<GridControl>("gridEndpoints").SelectAll();
        Assert.Equal(new[] { "On-demand scan task sent for 3 endpoint(s)." }, Lab.Answering(() => Item("btnEndpointScan")));
        Get<GridView>("gridViewEndpoints").FocusedRowHandle = 0;
        Assert.Equal(new[] { "Virus signature database update task sent for 1 endpoint(s)." }, Lab.Answering(() => Item("btnEndpointUpdate")));

        Assert.Equal("Scan 201 202,Update 201;Scan 203", string.Join(";", JObject.Parse(File.ReadAllText(servers))["servers"]
            .Select(s => string.Join(",", s["tasks"].Select(t => t["type"] + " " + string.Join(" ", t["clients"].Select(c => c["id"])))))));
        Assert.Equal("1 task-1 Sent,5 task-2 Sent,1 task-3 Sent", Lab.Value("SELECT GROUP_CONCAT(era_id, ' ', task_id, ' ', state ORDER BY id) FROM plugin_eset_ra_task"));
    }

    // Archive on the threat, scan and task menus: the selected rows are archived and leave their grids;
    // an archived threat no longer counts for its endpoint
    [Fact]
    public void ArchiveTakesTheSelectedThreatsScansAndTasksOutOfTheirGrids()
    {
        Start();
        Open();
        Navigate(9);
        Get<GridView>("gridViewThreats").FocusedRowHandle = 0;
        Item("barButtonItem14");
        Navigate(8);
        Item("barButtonItem23");
        Navigate(10);
        Item("barButtonItem15");

        Assert.Equal("PUA", Cells("gridViewThreats", "threat"));
        Assert.Equal("0,1,0", Cells("gridViewEndpoints", "threat_count"));
        Assert.Equal(0, Rows("gridViewScans") + Rows("gridViewTasks"));
        Assert.Equal("1,0 1 1", Lab.Value("SELECT CONCAT_WS(' ', (SELECT GROUP_CONCAT(archive ORDER BY id) FROM plugin_eset_ra_threat), (SELECT archive FROM plugin_eset_ra_scan), (SELECT archive FROM plugin_eset_ra_task))"));
    }

    [Fact]
    public void TheNavigationTreeSwitchesTabs()
    {
        Start();
        Open();
        string[] expected = { "", "0 0", "0 1", "0 2", "0 3", "0 4 0", "0 4 0", "0 4 1", "0 6", "0 5", "0 7", "1", "2", "5" };
        for (int id = 13; id > 0; id--)
        {
            Assert.Empty(Navigate(id));
            int left = Get<TabControl>("LeftNavTabs").SelectedIndex;
            string tabs = left != 0 ? left.ToString() : "0 " + Get<TabControl>("TopTabs").SelectedIndex + (id >= 5 && id <= 7 ? " " + Get<TabControl>("PolicyTabs").SelectedIndex : "");
            Assert.Equal(expected[id], tabs);
        }
    }

    [Fact]
    public void TheClientFilterPicksAClientAndSearchesTheList()
    {
        Start();
        Open(allClients: false);
        Assert.Equal(0, Rows("gridViewEndpoints"));
        ListBox clients = Get<ListBox>("clientList");
        clients.SelectedIndex = 3;
        Assert.Equal("Other", Get<Button>("clients_Dropdown_G2Style").Text);
        Assert.Equal("PC-04", Cells("gridViewEndpoints", "computer_name"));
        Assert.Equal(0, Rows("gridViewThreats"));
        Assert.Equal("ESET=0,Other=1,None=0", Chart(Get<DevExpress.XtraCharts.ChartControl>("chartScanners")));
        Get<TextBox>("textClientFilter").Text = "acm";
        Assert.Equal(",Acme", string.Join(",", clients.Items.Cast<DataRowView>().Select(r => r["Name"])));
    }

    [Fact]
    public void TheLogFilterLimitsTheLogsByCountDaysAndRange()
    {
        Start("INSERT INTO plugin_eset_ra_threat (threat_id,era_id,client_name,mac_address,date_occurred,level,threat) SELECT 100 + seq, 1, 'PC-03', '00-15-5D-00-00-03', UTC_TIMESTAMP() - INTERVAL (seq * 24 + 6) HOUR, 'warning', CONCAT('Old ', seq) FROM seq_1_to_60;");
        Open();
        var counts = new[] { "barButton50", "barButtonLast7" }
            .Select(item => { Item(item); return Rows("gridViewThreats") + " " + Get<Button>("filter_Dropdown_G2Style").Text.Split('\n')[1]; });
        Assert.Equal("50 Last 50,8 Last 7 Days", string.Join(",", counts));

        Action<DateTime, DateTime> range = (from, to) => Lab.Showing(() => Item("barButtonDate"), f =>
        {
            Lab.Get<DateTimePicker>(f, "dateTimePicker1").Value = from;
            Lab.Get<DateTimePicker>(f, "dateTimePicker2").Value = to;
            Lab.Get<Button>(f, "button1").PerformClick();
        });
        range(DateTime.Today.AddDays(-30), DateTime.Today.AddDays(-20));
        string shown = Get<Button>("filter_Dropdown_G2Style").Text;
        Assert.Equal(11, Rows("gridViewThreats"));
        Assert.EndsWith(DateTime.Today.AddDays(-30).ToString("d") + " - " + DateTime.Today.AddDays(-20).ToString("d"), shown);
        range(DateTime.Today.AddDays(-5), DateTime.Today.AddDays(-10));
        Assert.Equal(11, Rows("gridViewThreats"));
        Assert.Equal(shown, Get<Button>("filter_Dropdown_G2Style").Text);
    }

    [Fact]
    public void RefreshByButtonAndByTimerReloadsTheTables()
    {
        Start();
        Open();
        Lab.Sql("INSERT INTO labtech.plugin_eset_ra_threat (threat_id,era_id,client_name,mac_address,date_occurred,level,threat) VALUES (5,1,'PC-02','00-15-5D-00-00-02',UTC_TIMESTAMP(),'warning','New one');");
        Button refresh = Get<Button>("btnRefresh");
        refresh.PerformClick();
        Assert.Equal("Loading...", refresh.Text);
        Pump(() => refresh.Text == "Refresh");
        Assert.Equal(3, Rows("gridViewThreats"));

        Lab.Sql("INSERT INTO labtech.plugin_eset_ra_threat (threat_id,era_id,client_name,mac_address,date_occurred,level,threat) VALUES (6,1,'PC-02','00-15-5D-00-00-02',UTC_TIMESTAMP(),'warning','Newer one');");
        typeof(ESET_UI_MAIN).GetField("lastRefresh", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dash, DateTime.Now.AddHours(-1));
        Get<System.Windows.Forms.Timer>("refreshTimer").Interval = 100;
        Pump(() => Rows("gridViewThreats") == 4);
        Assert.Equal(4, Rows("gridViewThreats"));
        Assert.Equal("0 min ago", Get<ToolStripStatusLabel>("lblLastRefresh").Text);

        // a query that fails leaves the tables as they were and the button ready again
        Lab.Sql("RENAME TABLE labtech.plugin_eset_ra_scan TO labtech.scan_away;");
        refresh.PerformClick();
        Pump(() => refresh.Text == "Refresh");
        Lab.Sql("RENAME TABLE labtech.scan_away TO labtech.plugin_eset_ra_scan;");
        Assert.Equal("Refresh", refresh.Text);
        Assert.Equal(4, Rows("gridViewThreats"));
    }

    [Fact]
    public void TheNextSyncCountdownRunsFromTheLastSync()
    {
        Start(syncedMinutesAgo: 2);
        Open();
        ToolStripStatusLabel countdown = Get<ToolStripStatusLabel>("lblLastSync");
        Pump(() => countdown.Text != "");
        Assert.Matches(@"^(4\.[01]\d|3\.5\d)$", countdown.Text);
    }

    [Fact]
    public void SettingsAreSavedAndRestored()
    {
        Start();
        Open();
        Navigate(13);
        Get<ComboBox>("TablesRefreshComboBox").SelectedIndex = 0;
        Get<ComboBox>("ComboEndpointFilter").SelectedIndex = 1;
        Get<ComboBox>("comboBoxDBCleanup").SelectedIndex = 5;
        Get<ComboBox>("ListSeparatorComboBox").SelectedItem = "Other";
        Get<TextBox>("OtherSeparator").Text = "|";
        Get<CheckBox>("checkBox3").Checked = true;
        Pump(() => !Get<System.ComponentModel.BackgroundWorker>("asyncRefresh").IsBusy);
        Click("Settings_Btn_SavePrimary");
        Assert.Equal("5", Lab.Value("SELECT value FROM plugin_eset_ra_property WHERE name='DBCleanup'"));
        dash.Close();

        Open();
        Assert.Equal("0 1 5 Other |", string.Join(" ", Get<ComboBox>("TablesRefreshComboBox").SelectedIndex, Get<ComboBox>("ComboEndpointFilter").SelectedIndex,
            Get<ComboBox>("comboBoxDBCleanup").SelectedIndex, Get<ComboBox>("ListSeparatorComboBox").SelectedItem, Get<TextBox>("OtherSeparator").Text));
        Assert.True(Get<CheckBox>("checkBox3").Checked && Global.ShowArchive);
    }

    [Fact]
    public void TheReportsTabChecksTheShareAndTheReport()
    {
        Start();
        Open();
        Navigate(12);
        Assert.Equal("OK OK", Get<Label>("lblLTShare").Text + " " + Get<Label>("lblESETReports").Text);
        File.Delete(Global.ReportDirectory + "SOLVEREN_Definitions.rpt");
        Navigate(13);
        Navigate(12);
        Assert.Equal("OK Missing", Get<Label>("lblLTShare").Text + " " + Get<Label>("lblESETReports").Text);
    }

    [Fact]
    public void TheLicenceReportListsTheLicencesAndTheEndpointsPerClient()
    {
        Start();
        Open();
        Navigate(12);
        string licences = null, perClient = null;
        Lab.Showing(() => Click("btnLicenseReportPrimary"), f =>
        {
            licences = string.Join(" ", ((DataTable)Lab.Get<DataGridView>(f, "dataGridView1").DataSource).Rows[0].ItemArray);
            perClient = string.Join(";", ((DataTable)Lab.Get<DataGridView>(f, "dataGridView2").DataSource).Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray)));
        });
        Assert.Equal("ERA-SRV Example Ltd Endpoint Security 2030-12-31 50 3", licences);
        Assert.Equal("Acme Endpoint Security 2;Other Endpoint Antivirus 1", perClient);
    }

    [Fact]
    public void ResetRoleDetectionRecreatesTheRoleDefinitions()
    {
        Start();
        Open();
        const string roles = "SELECT GROUP_CONCAT(RoleDefinitionId ORDER BY RoleDefinitionId) FROM roledefinitions WHERE RoleDetectionGuid IN ('b221ddde-fcad-0250-9e87-338909261183','0485f556-22cc-7dd1-3dc4-d1c9c42fca35')";
        string before = Lab.Value(roles).ToString();
        Navigate(13);
        Click("Settings_btn_reset_role_detection");
        string after = Lab.Value(roles).ToString();
        Assert.Equal(2, after.Split(',').Length);
        Assert.True(int.Parse(after.Split(',')[0]) > int.Parse(before.Split(',')[1]), before + " -> " + after);
    }

    [Fact]
    public void TheManualSyncButtonsSyncTheServers()
    {
        Func<int, string> server = threat => "{servers:[{address:'10.0.0.6',port:2223,user:'Administrator',password:'secret',threats:[{id:" + threat
            + ",client_name:'PC-02',date_occurred:'2024-06-01 09:31:00',threat:'Threat " + threat + "'}]}]}";
        Environment.SetEnvironmentVariable("ERA_DATA", servers);
        Start();
        Open();
        const string synced = "SELECT GROUP_CONCAT(threat ORDER BY threat_id) FROM plugin_eset_ra_threat WHERE threat_id > 4";

        File.WriteAllText(servers, server(10));
        Navigate(3);
        Get<GridView>("gridViewServers").FocusedRowHandle = 0;
        string[] boxes = Lab.Answering(() =>
        {
            Click("simpleButton9Primary");
            Pump(() => !Get<System.ComponentModel.BackgroundWorker>("ASyncERASync").IsBusy);
            Pump(() => Get<Button>("ButtonStatus").Text == "");
        });
        Assert.Contains("Sync Successful", boxes.Single());
        Assert.Equal("Threat 10", Lab.Value(synced));

        File.WriteAllText(servers, server(11));
        Navigate(13);
        Lab.Answering(() => Click("Settings_btn_era_sync"));
        Assert.Equal("Threat 10,Threat 11", Lab.Value(synced));
    }

    [Fact]
    public void TheWindowKeepsItsSizeAndPlaceBetweenOpenings()
    {
        Start();
        Open();
        dash.Location = new Point(40, 30);
        dash.Size = new Size(520, 400);
        dash.Close();
        Open();
        Assert.Equal(new Rectangle(40, 30, 520, 400), dash.Bounds);
    }
}
