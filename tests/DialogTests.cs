using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraTab;
using GarmeVio;
using GarmeVio.CONTROLS;
using LabTech.Host;
using Xunit;

// The dashboard's dialogs on data that a sync made from a V6 server of the stand-in's data file
public class DialogTests : IDisposable
{
    // No window of a test outlives it (the dashboard's timers would read the next test's database)
    public void Dispose()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            f.Close();
    }

    // Files of these tests, one folder a test database
    static readonly string Dir = "/tmp/dialogtests-" + (Environment.GetEnvironmentVariable("LT_PORT") ?? "3306") + "/", EraFile = Dir + "era.json";
    const string EraData = @"{ 'servers': [ { 'address': '10.0.0.6', 'user': 'Administrator', 'password': 'secret', 'productVersion': '6.5',
  'computers': [ { 'id': '201', 'client_name': 'PC-02', 'computer_name': 'PC-02', 'mac_address': '00-15-5D-00-00-02', 'adapters': [ { 'mac_address': '00-15-5D-00-00-02' } ] } ],
  'scans': [ { 'id': 7, 'client_name': 'PC-02', 'date_occurred': 'NOW', 'scanned': 900, 'infected': 0, 'cleaned': 0, 'scanner': 'On-demand scanner' } ],
  'threats': [ { 'id': 3, 'client_name': 'PC-02', 'date_occurred': 'NOW', 'threat': 'Eicar test file' } ],
  'tasks': [ { 'id': 'task-1', 'name': 'Update - PC-02', 'state': 'Finished', 'creation_date': 'NOW', 'clients': [ { 'id': '201', 'state': 'Finished' } ] } ] } ] }";

    const string Rows = @"USE labtech;
INSERT INTO clients VALUES (1,'Acme');
INSERT INTO users (UserID,Name,ClientID) VALUES (1,'admin','1');
INSERT INTO usersec VALUES (1,1,0);
INSERT INTO computers (ComputerID,ClientID,Name,MAC,OS,LocalAddress) VALUES (1,1,'ERA-01','00-15-5D-00-00-01','Microsoft Windows Server 2012 R2','192.168.0.6'),(2,1,'PC-02','00-15-5D-00-00-02','Microsoft Windows 10 Pro','10.0.0.22');
INSERT INTO mastergroups (GroupID,ParentID,Name) VALUES (1,0,'Workstations'),(2,0,'Servers');
INSERT INTO subgroupwchildren VALUES (1,2),(2,1);
INSERT INTO roledefinitions (RoleDefinitionId,RoleName,RoleDetectionGuid) VALUES (50,'SOLVEREN Server V6','b221ddde-fcad-0250-9e87-338909261183');
INSERT INTO computerroledefinitions VALUES (1,50);
";

    // The host with both plug-ins after a sync of the server (its connection stored as the connection dialog stores it,
    // at another address than the host's; it was missing at the sync before)
    static ControlCenter Synced()
    {
        Directory.CreateDirectory(Dir);
        File.WriteAllText(EraFile, EraData.Replace('\'', '"').Replace("NOW", DateTime.UtcNow.AddMinutes(-30).ToString("yyyy-MM-dd HH:mm:ss")));
        Environment.SetEnvironmentVariable("ERA_DATA", EraFile);
        ControlCenter host = Lab.Start(Rows + "INSERT INTO config VALUES ('" + Dir + "','" + Dir + "');");
        SOLVERENState.DLLsFound = false; // a fresh start of the plug-in
        host.MainWindow().Show();
        // the server's dependencies as their download leaves them
        Directory.CreateDirectory(Global.BinDirectory);
        Directory.CreateDirectory(Global.ReportDirectory);
        File.WriteAllBytes(Global.BinDirectory + "vcredist_x86.exe", new byte[1024]);
        File.WriteAllBytes(Global.ReportDirectory + "SOLVEREN_Definitions.rpt", new byte[512]);
        Lab.Sql("INSERT INTO labtech.plugin_eset_ra_era (era_id,address,alive,era_user,password) VALUES (1,'10.0.0.6',0,'Administrator','" + ESETCrypto.encryptString("secret", "1") + "')");
        host.Sync(false);
        return host;
    }

    static ESET_UI_MAIN Dashboard(ControlCenter host)
    {
        ((ToolStrip)host.FormMain().Controls["tsMain"]).Items["ESET Dashboard"].PerformClick();
        ESET_UI_MAIN dash = Application.OpenForms.OfType<ESET_UI_MAIN>().Single();
        Field<ListBox>(dash, "clientList").SelectedIndex = 1;
        return dash;
    }

    static T Field<T>(object o, string name) { return Lab.Get<T>(o, name); }

    static void Type(Form f, string box, string text) { Field<TextBox>(f, box).Text = text; }

    // A user's click on the button (none when it is disabled or hidden)
    static void Press(Form f, string button) { Field<Button>(f, button).PerformClick(); }

    // Brings the dashboard's page (and the pages it lies on) to the front
    static void Open(ESET_UI_MAIN dash, string page)
    {
        for (Control c = Field<XtraTabPage>(dash, page); c != dash; c = c.Parent)
            if (c is TabPage tab)
                ((TabControl)tab.Parent).SelectedTab = tab;
    }

    // Clicks the dashboard's button on its page; the dialog it opens is handed to drive
    static void Clicking(ESET_UI_MAIN dash, string page, string button, Action<Form> drive)
    {
        Open(dash, page);
        Assert.NotNull(Lab.Showing(() => Press(dash, button), drive));
    }

    // The first row's value in a grid of the dashboard
    static object Cell(ESET_UI_MAIN dash, string view, string column)
    {
        return Field<DevExpress.XtraGrid.Views.Grid.GridView>(dash, view).GetRowCellValue(0, column);
    }

    static void DoubleClick(GridControl grid)
    {
        int row = grid.Rows.Cast<DataGridViewRow>().First(r => r.Tag is DataRow).Index;
        Lab.Call(grid, "OnCellMouseDoubleClick", new DataGridViewCellMouseEventArgs(0, row, 1, 1, new MouseEventArgs(MouseButtons.Left, 2, 1, 1, 0)));
    }

    [Fact]
    public void DoubleClicksAndTheRemainingButtonsOpenTheirDialogs()
    {
        ControlCenter host = Synced();
        Lab.Sql(Base + Assigned + "INSERT INTO labtech.plugin_eset_ra_deployment (id,name,era_id,product_id,group_id,os) VALUES (1,'Roll-out',1,4,1,'Windows 10')");
        ESET_UI_MAIN dash = Dashboard(host);
        TreeView groups = Field<TreeView>(dash, "treeGroups");
        groups.SelectedNode = groups.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>().First(n => n.GetValue("template_id") != DBNull.Value);
        // page, grid, button or menu item (one with a handler of its own), dialog
        string[] lines = {
            "DashTabEndpoints gridEndpoints endpointProperties", "DashTabServers simpleButton10 serverProperties",
            "DashTabServers gridConnectedServers serverProperties", "DashTabPolicies barButtonItem20 templateCreateEdit",
            "DashTabPolicies gridTemplates templateCreateEdit",
            "DashTabGroups simpleButton6Primary templateCreateEdit", "DashTabThreats gridThreats threatProperties",
            "DashTabScans gridScans scanProperties", "DashTabTasks gridTasks taskProperties", "MainTabDeployment gridDeployment deploymentProperties" };
        Assert.Equal(lines, lines.Select(line =>
        {
            string[] c = line.Split(' ');
            Open(dash, c[0]);
            object control = Field<object>(dash, c[1]);
            return c[0] + " " + c[1] + " " + Lab.Showing(() =>
            {
                (control as Button)?.PerformClick();
                (control as BarItem)?.PerformClick();
                if (control is GridControl grid)
                    DoubleClick(grid);
            })?.GetType().Name;
        }));
    }

    static T Show<T>(T dialog) where T : Form
    {
        dialog.Show();
        return dialog;
    }

    static DataView Grid(Form dialog, int tab)
    {
        return ((DataTable)((DataGridView)Field<TabControl>(dialog, "tabControl1").TabPages[tab].Controls[0]).DataSource).DefaultView;
    }

    static object Shown(Form dialog, string column)
    {
        return ((DataRowView)Field<PropertyGrid>(dialog, "propertyGrid1").SelectedObject)[column];
    }

    // The V5 configuration editor: a program that runs the given shell lines on the policy file ($1)
    static void Editor(string lines)
    {
        Global.CfgEditor = Dir + "editor.sh";
        File.WriteAllText(Global.CfgEditor, "#!/bin/sh\n" + lines + "\n");
        System.Diagnostics.Process.Start("chmod", "+x " + Global.CfgEditor).WaitForExit();
    }

    const string Base = "INSERT INTO labtech.plugin_eset_ra_template (template_id,template_name,policy) VALUES (1,'Base','<ESET/>');", Assigned = "INSERT INTO labtech.plugin_eset_ra_group VALUES (1,1,1,1);";

    const string V5Policy = "<?xml version=\"1.0\" encoding=\"utf-8\"?><ESET><SECTION ID=\"1\" /></ESET>";

    static string V6(string json) { return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(json)); }

    static string Blob(string sql) { return System.Text.Encoding.UTF8.GetString((byte[])Lab.Value(sql)); }

    [Fact]
    public void ServerConnectsWithGoodCredentialsAndIsRefusedWithBadOnes()
    {
        ControlCenter host = Synced();
        Lab.Sql("UPDATE labtech.plugin_eset_ra_era SET era_user='', password=''");
        ESET_UI_MAIN dash = Dashboard(host);
        Clicking(dash, "DashTabServers", "simpleButton11", dialog =>
        {
            Type(dialog, "textUser", "Administrator");
            Type(dialog, "textPassword", "guess");
            Assert.Equal(new[] { "Login failed: wrong user name or password." }, Lab.Answering(() => Press(dialog, "buttonConnectPrimary")));
            Assert.Equal("0 Login failed: wrong user name or password.", Lab.Value("SELECT CONCAT(connected,' ',message) FROM plugin_eset_ra_era"));
            Type(dialog, "textPassword", "secret");
            Press(dialog, "buttonConnectPrimary");
        });
        // The login that ERA made with the stored row; the password is not stored as typed
        Assert.Equal("Administrator 1 Connected Successfully", Lab.Value("SELECT CONCAT(era_user,' ',connected,' ',message) FROM plugin_eset_ra_era WHERE last_connected IS NOT NULL AND password<>'secret'"));
        Assert.Equal("Administrator", Cell(dash, "gridViewServers", "era_user"));
    }

    [Fact]
    public void NewPolicyIsStoredWithItsNameAndMergeFlag()
    {
        ESET_UI_MAIN dash = Dashboard(Synced());
        Clicking(dash, "DashTabPolicies", "Primary", dialog =>
        {
            Type(dialog, "textName", "Workstations");
            Field<CheckBox>(dialog, "checkMerge").Checked = true;
            Press(dialog, "buttonSavePrimary");
        });
        Assert.Equal("Workstations 1", Lab.Value("SELECT CONCAT(template_name,' ',`merge`) FROM plugin_eset_ra_template"));
        Assert.Equal("Workstations", Cell(dash, "gridViewTemplates", "template_name"));
    }

    [Fact]
    public void PolicyIsEditedInTheV5AndV6Editors()
    {
        ControlCenter host = Synced();
        Lab.Sql(Base.Replace("<ESET/>", V5Policy));
        Global.CfgEditor = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CfgEdit.exe");
        ESET_UI_MAIN dash = Dashboard(host);
        Clicking(dash, "DashTabPolicies", "simpleButton17", dialog =>
        {
            // the user turns the shown ID="1" into ID="2" in the editor's window and saves (Alt+S)
            System.Diagnostics.Process.Start("xdotool", "search --sync --onlyvisible --name \"^CfgEdit - \" sleep 1 windowfocus --sync key ctrl+End key --repeat 11 Left key BackSpace 2 alt+s");
            Press(dialog, "buttonV5");
            Field<ListView>(dialog, "listProducts").Items[0].Selected = true;
            Form editor = Lab.Showing(() => Press(dialog, "buttonV6"), f => ((PolicyEditor)f).UpdatePolicy(V6("{\"x\":1}")));
            Assert.IsType<PolicyEditor>(editor);
            Type(dialog, "textName", "Edited");
            Press(dialog, "buttonSavePrimary");
        });
        Assert.Equal("Edited", Cell(dash, "gridViewTemplates", "template_name"));
        Assert.Equal(V5Policy.Replace("ID=\"1\"", "ID=\"2\""), Blob("SELECT policy FROM plugin_eset_ra_template WHERE template_id=1"));
        Assert.Equal(V6("{\"x\":1}"), Blob("SELECT policy FROM plugin_eset_ra_template_config WHERE template_id=1 AND product_id=1"));
    }

    [Fact]
    public void V6EditorWithoutAConnectedServerIsReportedAndNotOpened()
    {
        Synced();
        Lab.Sql("UPDATE labtech.plugin_eset_ra_era SET connected=0");
        var dialog = Show(new GarmeVio.Forms.templateCreateEdit(-1, ""));
        Field<ListView>(dialog, "listProducts").Items[0].Selected = true;
        Form editor = null;
        Assert.Contains("No V6 ERA servers are currently connected.", Lab.Answering(() => editor = Lab.Showing(() => Press(dialog, "buttonV6"))).Single());
        Assert.Null(editor);
    }

    [Fact]
    public void MissingV5EditorIsReportedAndThePolicyKept()
    {
        Synced();
        Lab.Sql(Base);
        Global.CfgEditor = Dir + "CfgEdit.exe";
        File.Delete(Global.CfgEditor);
        var dialog = Show(new GarmeVio.Forms.templateCreateEdit(1, ""));
        Assert.Contains("Configuration Editor", Lab.Answering(() => Press(dialog, "buttonV5")).Single());
        Press(dialog, "buttonSavePrimary");
        Assert.Equal("<ESET/>", Blob("SELECT policy FROM plugin_eset_ra_template"));
    }

    [Fact]
    public void V5PolicyFileIsUploaded()
    {
        ESET_UI_MAIN dash = Dashboard(Synced());
        File.WriteAllText(Dir + "policy.xml", V5Policy);
        Clicking(dash, "DashTabPolicies", "simpleButton16", dialog =>
        {
            Type(dialog, "textFile", Dir + "policy.xml");
            Type(dialog, "textName", "Uploaded");
            Press(dialog, "buttonUploadPrimary");
        });
        Assert.Equal("Uploaded", Cell(dash, "gridViewTemplates", "template_name"));
        Assert.Equal(V5Policy, Blob("SELECT policy FROM plugin_eset_ra_template WHERE template_name='Uploaded'"));
    }

    [Fact]
    public void UploadOfAnotherXmlFileIsRefused()
    {
        Synced();
        File.WriteAllText(Dir + "other.xml", "<other/>");
        var dialog = Show(new GarmeVio.Forms.Actions.templateUpload(null));
        Type(dialog, "textFile", Dir + "other.xml");
        Type(dialog, "textName", "Other");
        Assert.Equal(new[] { "File does not appear to be a valid ESET XML File." }, Lab.Answering(() => Press(dialog, "buttonUploadPrimary")));
        Assert.Equal(0L, Lab.Value("SELECT COUNT(*) FROM plugin_eset_ra_template"));
    }

    [Fact]
    public void PolicyExportIsImported()
    {
        ESET_UI_MAIN dash = Dashboard(Synced());
        // A .pol file as the policy editor's export writes it
        File.WriteAllText(Dir + "export.pol", "{\"name\":\"\",\"merge\":false,\"v5\":{\"data\":\"\"},\"v6\":{\"products\":[{\"id\":1,\"name\":\"Security Product - Windows\","
            + "\"value\":\"eset.local.products.endpoint\",\"policy_data\":{\"data\":\"" + V6("{\"x\":1}") + "\"}}]},\"template_id\":0}");
        Clicking(dash, "DashTabPolicies", "policyImportButtonPrimary", dialog =>
        {
            Type(dialog, "textFile", Dir + "export.pol");
            Type(dialog, "textName", "Imported");
            Press(dialog, "buttonUploadPrimary");
        });
        // the dashboard's refresh reloads the grids
        for (int i = 0; i < 200 && Field<Button>(dash, "btnRefresh").Text != "Refresh"; i++)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(50);
        }
        Assert.Equal("Imported", Cell(dash, "gridViewTemplates", "template_name"));
        Assert.Equal(V6("{\"x\":1}"), Blob("SELECT c.policy FROM plugin_eset_ra_template t JOIN plugin_eset_ra_template_config c USING (template_id) WHERE t.template_name='Imported' AND c.product_id=1"));
    }

    [Fact]
    public void PolicyIsClonedAndOpenedForEditing()
    {
        ControlCenter host = Synced();
        Lab.Sql(Base + "INSERT INTO labtech.plugin_eset_ra_template_config (template_id,product_id,policy) VALUES (1,1,'" + V6("{\"x\":1}") + "')");
        ESET_UI_MAIN dash = Dashboard(host);
        Open(dash, "DashTabPolicies");
        Form edit = Lab.Showing(() => Press(dash, "simpleButton27"), f => Press(f, "buttonSavePrimary"));
        Assert.Equal("Edit Policy - Base", edit.Text);
        Assert.Equal("Base <ESET/> " + V6("{\"x\":1}"), Blob("SELECT CONCAT(t.template_name,' ',t.policy,' ',c.policy) FROM plugin_eset_ra_template t JOIN plugin_eset_ra_template_config c USING (template_id) WHERE template_id=2"));
    }

    [Fact]
    public void V5PolicyIsViewedReadOnlyInTheEditor()
    {
        ControlCenter host = Synced();
        Lab.Sql(Base.Replace("<ESET/>", V5Policy));
        Editor("cp \"$1\" " + Dir + "viewed.xml; echo \"$2 $3 $4\" > " + Dir + "args");
        ESET_UI_MAIN dash = Dashboard(host);
        Open(dash, "DashTabPolicies");
        Press(dash, "simpleButton19");
        Assert.Equal(V5Policy, File.ReadAllText(Dir + "viewed.xml"));
        Assert.Equal("-readonly -console -disablefilechange", File.ReadAllText(Dir + "args").Trim());
    }

    [Fact]
    public void PolicyIsDeletedWithItsGroupAssignments()
    {
        ControlCenter host = Synced();
        Lab.Sql(Base + Assigned);
        ESET_UI_MAIN dash = Dashboard(host);
        Open(dash, "DashTabPolicies");
        Assert.Single(Lab.Answering(() => Press(dash, "simpleButton18"), "Yes"));
        Assert.Equal("0 0", Lab.Value("SELECT CONCAT((SELECT COUNT(*) FROM plugin_eset_ra_template),' ',(SELECT COUNT(*) FROM plugin_eset_ra_group))"));
        Assert.Equal(0, Field<GridControl>(dash, "gridTemplates").Rows.Count);
    }

    [Fact]
    public void PolicyIsAssignedToTwoGroups()
    {
        ControlCenter host = Synced();
        Lab.Sql(Base);
        ESET_UI_MAIN dash = Dashboard(host);
        Clicking(dash, "DashTabPolicies", "simpleButton14", dialog =>
        {
            foreach (TreeNode group in Field<TreeView>(dialog, "treeGroups").Nodes)
                group.Checked = true;
            Field<NumericUpDown>(dialog, "numericPriority").Value = 3;
            Press(dialog, "buttonSavePrimary");
        });
        Assert.Equal("Workstations,Servers 3", Cell(dash, "gridViewTemplates", "groups") + " " + Cell(dash, "gridViewTemplateAssignment", "priority"));
        Assert.Equal("1:3,2:3", Lab.Value("SELECT GROUP_CONCAT(group_id,':',priority ORDER BY group_id) FROM plugin_eset_ra_group WHERE template_id=1"));
    }

    [Fact]
    public void UserWithoutTheEditRightAssignsThePolicyToTheirGroupOnly()
    {
        ControlCenter host = Synced();
        // The host started anew for a user whose class lacks the Edit right and who may change Workstations only
        Lab.Sql(Base + "INSERT INTO labtech.users (UserID,Name,ClientID,Secondary) VALUES (2,'tech','2','1'); INSERT INTO labtech.userclasses VALUES (2,0);");
        Environment.SetEnvironmentVariable("LT_USER", "2");
        string[] boxes = null;
        try
        {
            host.MainWindow();
            Clicking(Dashboard(host), "DashTabPolicies", "simpleButton14", f =>
            {
                boxes = Lab.Answering(() => { foreach (TreeNode group in Field<TreeView>(f, "treeGroups").Nodes) group.Checked = true; });
                Press(f, "buttonSavePrimary");
            });
        }
        finally { Environment.SetEnvironmentVariable("LT_USER", null); }
        Assert.Equal(new[] { "You do not have permissions to modify this group" }, boxes);
        Assert.Equal("1", Lab.Value("SELECT GROUP_CONCAT(group_id) FROM plugin_eset_ra_group WHERE template_id=1"));
    }

    [Fact]
    public void AssignmentOrderIsSavedAndTheMeldSentToTheServer()
    {
        ControlCenter host = Synced();
        // A, B (Workstations) and C (Servers) at priority 1, D at priority 2
        Lab.Sql("INSERT INTO labtech.plugin_eset_ra_template (template_id,template_name) VALUES (1,'A'),(2,'B'),(3,'C'),(4,'D');"
            + "INSERT INTO labtech.plugin_eset_ra_template_config (template_id,product_id,policy) VALUES (1,1,'" + V6("{\"x\":1}") + "'),(2,1,'" + V6("{\"x\":2}") + "');"
            + "INSERT INTO labtech.plugin_eset_ra_group VALUES (1,1,1,1),(1,2,1,2),(2,3,1,3),(2,4,2,4)");
        ESET_UI_MAIN dash = Dashboard(host);
        Open(dash, "PolicyTabAssignments");
        // A row moves within its priority only: ABC|D, BCA|D, (D stays), (A stays), ABC|D, BAC|D, BCA|D
        foreach (string move in new[] { "0 moveLast", "3 moveUp", "2 moveDown", "2 moveFirst", "0 moveDown", "2 moveUp" })
        {
            Field<DevExpress.XtraGrid.Views.Grid.GridView>(dash, "gridViewTemplateAssignment").FocusedRowHandle = move[0] - '0';
            Press(dash, move.Substring(2));
        }
        Press(dash, "button1");
        Assert.Equal("2,3,1,4", Lab.Value("SELECT GROUP_CONCAT(template_id ORDER BY sub_priority) FROM plugin_eset_ra_group"));
        // B comes before A now, so A's setting wins in the meld the endpoint gets
        var meld = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(EraFile))["servers"][0]["policies"].Single();
        Assert.Equal(V6("{\"x\":1}") + " 201", meld["data"] + " " + string.Join(",", meld["clients"]));
    }

    [Theory]
    [InlineData("DashTabThreats", "simpleButton20Primary", "threat", "Eicar test file")]
    [InlineData("DashTabScans", "simpleButton22Primary", "scanner", "On-demand scanner")]
    public void LogIsViewed(string page, string button, string column, string value)
    {
        Clicking(Dashboard(Synced()), page, button, f => Assert.Equal(value, Shown(f, column)));
    }

    [Fact]
    public void TaskIsViewedWithItsClients()
    {
        Clicking(Dashboard(Synced()), "DashTabTasks", "simpleButton24Primary", dialog =>
        {
            Assert.Equal("Update - PC-02", Shown(dialog, "name"));
            Assert.Equal("201 Finished", Grid(dialog, 1)[0]["client_id"] + " " + Grid(dialog, 1)[0]["client_state_text"]);
        });
    }

    [Fact]
    public void EndpointIsViewedWithItsComputerThreatsAndScans()
    {
        Clicking(Dashboard(Synced()), "DashTabEndpoints", "simpleButton5Primary", dialog =>
        {
            Assert.Equal("PC-02 201", Shown(dialog, "computer") + " " + Shown(dialog, "id"));
            Assert.Equal("Eicar test file", Grid(dialog, 1)[0]["threat"]);
            Assert.Equal("On-demand scanner", Grid(dialog, 2)[0]["scanner"]);
        });
    }

    [Fact]
    public void DeploymentTaskIsCreatedOnceEveryFieldIsFilled()
    {
        ESET_UI_MAIN dash = Dashboard(Synced());
        Clicking(dash, "MainTabDeployment", "simpleButton2Primary", dialog =>
        {
            Type(dialog, "textName", "Roll-out");
            Field<ComboBox>(dialog, "comboServer").SelectedIndex = 0;
            Field<ComboBox>(dialog, "comboProduct").SelectedIndex = 0;
            Field<ComboBox>(dialog, "comboGroup").SelectedItem = Field<ComboBox>(dialog, "comboGroup").Items.Cast<object>().Single(i => i.ToString() == "Workstations");
            Assert.False(Field<Button>(dialog, "buttonOKPrimary").Enabled);
            CheckedListBox systems = Field<CheckedListBox>(dialog, "checkedListOS");
            systems.SetItemChecked(systems.Items.IndexOf("Windows 10"), true);
            Press(dialog, "buttonOKPrimary");
        });
        Assert.Equal("Roll-out", Cell(dash, "gridViewDeployment", "name"));
        Assert.Equal("Roll-out 1 4 1 Windows 10 0 0 0", Lab.Value("SELECT CONCAT_WS(' ',name,era_id,product_id,group_id,os,install,persist,status) FROM plugin_eset_ra_deployment"));
    }

    const string Deployment = "INSERT INTO labtech.plugin_eset_ra_deployment (id,name,era_id,product_id,group_id,os,status) VALUES (1,'Roll-out',1,4,1,'Windows 10',1)";

    [Fact]
    public void DeploymentTaskIsRerunAndShownWithItsComputersStates()
    {
        ControlCenter host = Synced();
        Lab.Sql(Deployment);
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SOLVERENInstaller.exe"), QuasaRa.Global.BinDirectory + "SOLVERENInstaller.exe", true);
        ESET_UI_MAIN dash = Dashboard(host);
        Open(dash, "MainTabDeployment");
        Press(dash, "simpleButton1");
        Assert.Equal("1 Task sent to agent...", Lab.Value("SELECT CONCAT(state,' ',details) FROM plugin_eset_ra_deployment_details WHERE computer_id=2"));
        host.ProcessCommands();
        Field<DevExpress.XtraGrid.Views.Grid.GridView>(dash, "gridViewDeployment").FocusedRowHandle = 0;
        Clicking(dash, "MainTabDeployment", "simpleButton30", f =>
        {
            DataRowView computer = Grid(f, 1).Cast<DataRowView>().Single();
            Assert.Equal("PC-02 Success / Success: Product 4 installed (server 10.0.0.6)", computer["computer"] + " " + computer["state"] + " / " + computer["details"]);
        });
    }

    [Fact]
    public void DeploymentTaskIsDeleted()
    {
        ControlCenter host = Synced();
        Lab.Sql(Deployment + "; INSERT INTO labtech.plugin_eset_ra_deployment_details (deployment_id,computer_id,state) VALUES (1,2,3)");
        ESET_UI_MAIN dash = Dashboard(host);
        Open(dash, "MainTabDeployment");
        Assert.Single(Lab.Answering(() => Press(dash, "simpleButton29"), "Yes"));
        Assert.Equal(0L, Lab.Value("SELECT (SELECT COUNT(*) FROM plugin_eset_ra_deployment) + (SELECT COUNT(*) FROM plugin_eset_ra_deployment_details)"));
    }
}
