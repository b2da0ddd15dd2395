using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GarmeVio;
using GarmeVio.CONTROLS;
using LabTech.Host;
using LabTech.Interfaces;
using Xunit;

// The host's start: the menus' Initialize and CreateMainMenu
public class StartTests
{
    static System.Reflection.FieldInfo Global(string name)
    {
        return typeof(ESETIMenu).Assembly.GetType("GarmeVio.Global").GetField(name);
    }

    [Fact]
    public void InitializeReadsTheUserAndTheirPermissionsAndCreatesTheWholeSchema()
    {
        ControlCenter host = Lab.Start("INSERT INTO labtech.users (UserID, Name) VALUES (1, 'tech');");
        Global("CurrentUserName").SetValue(null, null);
        Global("CurrentUserGroupPermissions").SetValue(null, new string[0]);
        GarmeVio.Properties.Settings.Default.Seperator = "";
        host.Plugins<IMenu>().Single(m => m.GetType().Name == "ControlCenterMenu").Initialize(host);

        Assert.Equal("tech", Global("CurrentUserName").GetValue(null));
        // the host grants this user full permissions (null)
        Assert.Null(Global("CurrentUserGroupPermissions").GetValue(null));
        Assert.Equal(Environment.NewLine, GarmeVio.Properties.Settings.Default.Seperator);
        Assert.Equal("601", Lab.Value("SELECT value FROM plugin_eset_ra_property WHERE name = 'Version'"));
        Assert.Equal(19L, Lab.Value("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = 'labtech' AND table_name LIKE 'plugin_eset_ra%'"));
        Assert.Equal(1L, Lab.Value("SELECT COUNT(*) FROM information_schema.views WHERE table_schema = 'labtech' AND table_name = 'v_eset_av'"));
        Assert.Equal(3L, Lab.Value("SELECT COUNT(*) FROM information_schema.routines WHERE routine_schema = 'labtech' AND routine_name LIKE 'sp_Plugin_eset_%'"));
        Assert.Equal(2L, Lab.Value("SELECT COUNT(*) FROM information_schema.triggers WHERE trigger_schema = 'labtech' AND event_object_table = 'commands'"));
        Assert.Equal("ESET Installation", Lab.Value("SELECT Name FROM remotecommands WHERE ID = 3538"));
    }

    [Fact]
    public void InitializeUpgradesVersion510To601()
    {
        ControlCenter host = Lab.Start();
        IMenu menu = host.Plugins<IMenu>().OfType<ESETIMenu>().Single();
        menu.Initialize(host);
        // Back to version 510: without what versions 600 and 601 add
        Lab.Sql("USE labtech; ALTER TABLE plugin_eset_ra_template DROP COLUMN LTEDIT_policy; DROP TABLE plugin_eset_ra_endpoint_weight, plugin_eset_ra_network_adapter;"
            + "INSERT INTO plugin_eset_ra_template (template_name, xml_policy) VALUES ('Office', '<policy/>'); UPDATE plugin_eset_ra_property SET value = '510' WHERE name = 'Version';");

        menu.Initialize(host);

        Assert.Equal("601", Lab.Value("SELECT value FROM plugin_eset_ra_property WHERE name = 'Version'"));
        Assert.Equal("<policy/>", Encoding.UTF8.GetString((byte[])Lab.Value("SELECT LTEDIT_policy FROM plugin_eset_ra_template")));
        Assert.Equal(2L, Lab.Value("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = 'labtech' AND table_name IN ('plugin_eset_ra_endpoint_weight', 'plugin_eset_ra_network_adapter')"));
    }

    [Fact]
    public void BothMainMenusAddTheirToolbarButtonAndMenu()
    {
        Form main = Lab.Start().MainWindow();

        ToolStrip tsMain = (ToolStrip)main.Controls["tsMain"];
        Assert.Equal(new[] { "ESET Dashboard", "SOLVEREN Dashboard" }, tsMain.Items.Cast<ToolStripItem>().Select(i => i.Name).OrderBy(n => n));
        Assert.All(tsMain.Items.Cast<ToolStripItem>(), i => Assert.NotNull(i.Image));
        foreach (string name in new[] { "SOLVEREN", "ESET" })
            Assert.Equal(new[] { "Dashboard", "-", "Feedback", "About" },
                main.Menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == name).MenuItems.Cast<MenuItem>().Select(m => m.Text));
    }
}

// The host's entry points on computers: deployment menu, computer tab; About and Feedback
public class MenuTests
{
    const string Rows = "USE labtech; INSERT INTO users (UserID, Name) VALUES (1, 'tech'); INSERT INTO clients VALUES (1, 'Acme');"
        + "INSERT INTO computers (ComputerID, ClientID, Name, MAC, LocalAddress) VALUES (1, 1, 'ERA1', '00-00', 'era.example'), (2, 1, 'PC2', 'AA-02', ''), (3, 1, 'PC3', 'AA-03', '');"
        + "INSERT INTO roledefinitions (RoleDefinitionId, RoleName, RoleDetectionGuid) VALUES (1, 'ERA Server V5', '2e80ce22-3e95-fba1-8ae1-1f5b16691525');"
        + "INSERT INTO computerroledefinitions VALUES (1, 1);";
    const string Deployment = "SOLVEREN Remote Administrator V2 - Deployment";

    ControlCenter host;
    Form main;

    // Host started on the rows; the plug-in's tables filled once SetupDB has made them
    void Start(string rows = "", string pluginRows = "")
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            f.Close();
        host = Lab.Start(Rows + rows);
        main = host.MainWindow();
        Lab.Sql("USE labtech; INSERT INTO plugin_eset_ra_era (era_id, address, alive) VALUES (1, 'era.example', 1);" + pluginRows);
    }

    DeploymentCreateFromMenu Deploy(ICustomMenu menu, params int[] computers)
    {
        Hashtable replacements = new Hashtable();
        foreach (int computer in computers)
            menu.Execute(computer, main, ref replacements);
        return Application.OpenForms.OfType<DeploymentCreateFromMenu>().Single();
    }

    MenuItem Item(string menu, string item)
    {
        return main.Menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == menu).MenuItems.Cast<MenuItem>().Single(m => m.Text == item);
    }

    [Fact]
    public void DeploymentMenuOnTwoComputersOpensOneWindow()
    {
        Start();
        foreach (ICustomMenu menu in host.Plugins<ICustomMenu>())
        {
            DeploymentCreateFromMenu window = Deploy(menu, 2, 3);
            Assert.Equal("SOLVEREN Deployment - (2) agents", window.Text);
            Assert.Equal(new[] { 2, 3 }, window.computers);
            window.Close();
        }
    }

    [Theory]
    [InlineData("", "please add the")]
    [InlineData("INSERT INTO labtech.plugins VALUES ('" + Deployment + "', 0, 1);", "please enable the")]
    [InlineData("INSERT INTO labtech.plugins VALUES ('" + Deployment + "', 1, 0);", "\"Remote Agent\" option")]
    public void SubmitStopsWithoutAnEnabledRemoteAgentPlugin(string plugin, string message)
    {
        Start(plugin);
        DeploymentCreateFromMenu window = Deploy(host.Plugins<ICustomMenu>().First(), 2);

        Assert.Contains(message, Assert.Single(Lab.Answering(Lab.Get<Button>(window, "simpleButton1Primary").PerformClick)));
        Assert.Equal(0, Lab.Rows("SELECT * FROM commands").Rows.Count);
        window.Close();
    }

    [Fact]
    public void SubmitSendsTheInstallCommandAndTheAgentsAnswerIsStored()
    {
        Start("INSERT INTO labtech.plugins VALUES ('" + Deployment + "', 1, 1);");
        DeploymentCreateFromMenu window = Deploy(host.Plugins<ICustomMenu>().First(), 2, 3);
        Lab.Get<ComboBox>(window, "comboBoxEdit2").SelectedIndex = 0;

        Assert.Equal(new[] { "Deployment command has been sent." }, Lab.Answering(Lab.Get<Button>(window, "simpleButton1Primary").PerformClick));
        host.ProcessCommands();

        var commands = Lab.Rows("SELECT ComputerID, Command, Parameters, Output FROM commands ORDER BY CmdID").Rows.Cast<System.Data.DataRow>();
        Assert.Equal(new[] { "2 3538 SOLVEREN|0|0|1|2|era.example", "3 3538 SOLVEREN|0|0|1|3|era.example" }, commands.Select(r => r[0] + " " + r[1] + " " + r[2]));
        Assert.All(commands, r => Assert.StartsWith("SOLVEREN|0|" + r[0] + "|", r[3].ToString()));
    }

    [Fact]
    public void ComputerTabShowsTheEndpointItsThreatsAndScans()
    {
        // an endpoint with a threat and a scan on PC2 and on PC3: PC2's tab shows PC2's only
        Start("", "INSERT INTO plugin_eset_ra_endpoint (id, era_id, client_name, mac_address) VALUES ('7', 1, 'pc2', 'AA-02'), ('8', 1, 'pc3', 'AA-03');"
            + "INSERT INTO plugin_eset_ra_threat (era_id, client_name, threat, date_occurred) VALUES (1, 'pc2', 'Eicar', NOW()), (1, 'pc3', 'PUA', NOW());"
            + "INSERT INTO plugin_eset_ra_scan (era_id, client_name, status, date_occurred) VALUES (1, 'pc2', 'Done', NOW()), (1, 'pc3', 'Done', NOW());");

        Form window = host.ComputerWindow(2);
        TabPage page = ((TabControl)window.Controls["tabs"]).TabPages.Cast<TabPage>().Single();
        Assert.Equal("SOLVEREN Antivirus", page.Text);
        clientTab tab = page.Controls.OfType<clientTab>().Single();
        foreach (string grid in new[] { "gridEndpoint", "gridThreats", "gridScans" })
            Assert.Equal(1, ((System.Data.DataTable)Lab.Get<DataGridView>(tab, grid).DataSource).Rows.Count);
        window.Dispose();
    }

    [Fact]
    public void AboutShowsTheDatabaseVersion()
    {
        Start();
        foreach (string menu in new[] { "SOLVEREN", "ESET" })
            Assert.Equal("Database version: 601", Lab.Showing(Item(menu, "About").PerformClick).Controls["lblDatabase"].Text);
    }

    [Fact]
    public void FeedbackIsSentToTheStatisticsServer()
    {
        const string log = "/var/tmp/webserver/statistics.log";
        Start();
        int before = File.Exists(log) ? File.ReadAllLines(log).Length : 0;
        Item("SOLVEREN", "Feedback").PerformClick();
        Feedback form = Application.OpenForms.OfType<Feedback>().Single();
        Lab.Get<TextBox>(form, "textSubject").Text = "Deployment";
        Lab.Get<TextBox>(form, "textBody").Text = "Works well";
        Lab.Get<TextBox>(form, "textEmail").Text = "tech@example.com";

        Assert.Equal(new[] { "Thank you, your feedback has been sent." }, Lab.Answering(() => Lab.Get<Button>(form, "btnSend").PerformClick()));

        string[] lines = File.ReadAllLines(log);
        Assert.Equal(before + 1, lines.Length);
        string messages = Newtonsoft.Json.Linq.JObject.Parse(lines.Last())["Messages"].ToString();
        Assert.Equal("[{\"Type\":2,\"Subject\":\"Deployment\",\"Body\":\"Works well\",\"Contact_Name\":\"\",\"Contact_Number\":\"\",\"Contact_Email\":\"tech@example.com\"}]",
            Encoding.UTF8.GetString(Convert.FromBase64String(messages)));
    }
}
