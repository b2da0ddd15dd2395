using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using EraApiWrapper;
using GarmeVio;
using LabTech.Host;
using Newtonsoft.Json.Linq;
using Xunit;

// The background (`sync`) and daily runs as the host starts them, on the example data
// (stubs/LabTech/example.sql and a copy of stubs/EraApiWrapper/example.json)
public class SyncTests
{
    const string Share = "/var/tmp/LTShare";
    static readonly string EraData = Path.GetTempPath() + "era-example.json";

    // A first sync on the host's tables (with its config row: the share, where the dependencies are in place)
    // sets up the plug-in's tables and role definitions
    static ControlCenter Setup()
    {
        ControlCenter host = Lab.Start("DELETE FROM config; INSERT INTO config VALUES ('" + Share + "','" + Share + "');");
        Directory.CreateDirectory(Share + "/Reports");
        Directory.CreateDirectory(Global.BinDirectory);
        File.WriteAllBytes(Share + "/Reports/SOLVEREN_Definitions.rpt", new byte[512]);
        File.WriteAllBytes(Global.BinDirectory + "vcredist_x86.exe", new byte[1024]);
        host.Sync(false);
        return host;
    }

    // Then the example rows; change edits the ERA stand-in's data
    static ControlCenter Example(Action<JObject> change = null)
    {
        JObject data = JObject.Parse(File.ReadAllText(Lab.Root + "stubs/EraApiWrapper/example.json"));
        if (change != null)
            change(data);
        File.WriteAllText(EraData, data.ToString());
        Environment.SetEnvironmentVariable("ERA_DATA", EraData);
        ControlCenter host = Setup();
        Lab.Sql(File.ReadAllText(Lab.Root + "stubs/LabTech/example.sql"));
        Directory.CreateDirectory(QuasaRa.Global.BinDirectory);
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SOLVERENInstaller.exe"), QuasaRa.Global.BinDirectory + "SOLVERENInstaller.exe", true);
        return host;
    }

    static string Cells(string sql)
    {
        return string.Join(",", Lab.Rows(sql).Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray)));
    }

    // The ERA stand-in's record of one server
    static JObject Server(string address)
    {
        return (JObject)JObject.Parse(File.ReadAllText(EraData))["servers"].First(s => (string)s["address"] == address);
    }

    static string MeldOf(string client)
    {
        return Cells("SELECT requested_policy_name FROM plugin_eset_ra_endpoint WHERE client_name = '" + client + "'");
    }

    [Fact]
    public void SyncRunCopiesBothServersMeldsPoliciesSendsTasksAndDeploys()
    {
        ControlCenter host = Example();
        Lab.Sql("UPDATE labtech.plugin_eset_ra_property SET value = '2000-01-01' WHERE name = 'LastERASync'");
        host.Sync(false);

        Assert.Equal("1 1 Connected Successfully,2 1 Connected Successfully", Cells("SELECT era_id, connected, message FROM plugin_eset_ra_era"));
        Assert.Equal("101 1 00-15-5D-00-00-11,201 2 00-15-5D-00-00-12", Cells("SELECT id, era_id, mac_address FROM plugin_eset_ra_endpoint WHERE alive = 1 ORDER BY id"));
        Assert.Equal("1 WS-01,2 WS-02", Cells("SELECT era_id, client_name FROM plugin_eset_ra_scan ORDER BY era_id"));
        Assert.Equal("1 00-15-5D-00-00-11 ERA-V5,2 00-15-5D-00-00-12 ERA-V6", Cells("SELECT era_id, mac_address, primary_server FROM plugin_eset_ra_threat ORDER BY era_id"));
        Assert.Equal("EXAMPLE-V5,EXAMPLE-V6", Cells("SELECT license_key FROM plugin_eset_ra_license ORDER BY era_id"));
        Assert.Equal("WS-01 3,WS-02 4", Cells("SELECT client_name, ComputerID FROM plugin_eset_ra_endpoint_weight ORDER BY era_id"));
        Assert.Equal("Default", Cells("SELECT actual_policy_name FROM plugin_eset_ra_endpoint WHERE id = '201'"));
        // the queued task went to the V6 server and became its task-2; task-1 was downloaded
        Assert.Equal("task-1 Finished,task-2 Sent", Cells("SELECT task_id, state FROM plugin_eset_ra_task ORDER BY task_id"));
        Assert.Equal("Scan WS-02", (string)Server("era6.example")["tasks"][1]["description"]);
        // one meld for the group's template, on both servers, requested for both endpoints
        string meld = Cells("SELECT CONCAT('LabTech meld ', serial_id) FROM plugin_eset_ra_template_meld");
        Assert.Equal(meld + "," + meld, MeldOf("WS-01") + "," + MeldOf("WS-02"));
        Assert.Contains("101", Server("era5.example")["policies"].First(p => (string)p["name"] == meld)["clients"].Values<string>());
        Assert.Contains("201", Server("era6.example")["policies"].First(p => (string)p["name"] == meld)["clients"].Values<string>());
        Assert.True(File.Exists(Share + "/Transfer/Software/SOLVEREN/V6CfgEdit/2_6.5.522.0/ce.html"));
        // the deployment reached the agent on WS-03 only; its answer came back through the trigger
        Assert.Equal("3 4,4 4,5 3", Cells("SELECT computer_id, state FROM plugin_eset_ra_deployment_details ORDER BY computer_id"));
        Assert.StartsWith("Success", Cells("SELECT details FROM plugin_eset_ra_deployment_details WHERE computer_id = 5"));
        Assert.InRange(DateTime.Parse(Cells("SELECT value FROM plugin_eset_ra_property WHERE name = 'LastERASync'")), DateTime.Now.AddMinutes(-2), DateTime.Now);
    }

    [Fact]
    public void SyncRunMarksAServerWithWrongCredentialsDisconnected()
    {
        ControlCenter host = Example();
        Lab.Sql("UPDATE labtech.plugin_eset_ra_era SET era_user = 'nobody' WHERE era_id = 1");
        host.Sync(false);

        Assert.Equal("1 0 Login failed: wrong user name or password.,2 1 Connected Successfully", Cells("SELECT era_id, connected, message FROM plugin_eset_ra_era"));
        Assert.Equal("2", Cells("SELECT era_id FROM plugin_eset_ra_endpoint"));
    }

    // A missing dependency is copied in place, an out-of-date one replaced
    [Fact]
    public void SyncRunDownloadsAMissingDependency()
    {
        ControlCenter host = Setup();
        Directory.Delete(Share + "/Reports", true);
        File.WriteAllBytes(Global.BinDirectory + "vcredist_x86.exe", new byte[10]);
        SyncDependencies(host);

        Assert.Equal(512, new FileInfo(Share + "/Reports/SOLVEREN_Definitions.rpt").Length);
        Assert.Equal(1024, new FileInfo(Global.BinDirectory + "vcredist_x86.exe").Length);
        Assert.True(SOLVERENState.DLLsFound);
        Assert.Equal("READY", Cells("SELECT value FROM plugin_eset_ra_property WHERE name = 'ServerState'"));
    }

    // A copy that fails (here a file stands where the report folder goes) is reported as the server's state
    [Fact]
    public void SyncRunReportsADependencyThatCannotBeCopied()
    {
        ControlCenter host = Setup();
        Directory.Delete(Share + "/Reports", true);
        File.WriteAllText(Share + "/Reports", "");
        try { SyncDependencies(host); }
        finally { File.Delete(Share + "/Reports"); }
        Assert.StartsWith("An error occurred setting up dependencies.", Cells("SELECT value FROM plugin_eset_ra_property WHERE name = 'ServerState'"));
    }

    static void SyncDependencies(ControlCenter host)
    {
        SOLVERENState.DLLsFound = false;
        // The download's events run in order on this thread, as in the Control Center's window
        SynchronizationContext.SetSynchronizationContext(new System.Windows.Forms.WindowsFormsSynchronizationContext());
        host.Sync(false);
        while (SOLVERENState.DownloadInProgress)
            System.Windows.Forms.Application.DoEvents();
    }

    // DBCleanup n keeps n + 1 months of logs: threats and scans by when they occurred, tasks by when they arrived
    [Fact]
    public void DailyRunDeletesLogsOlderThanDBCleanupPlusOneMonthsAndSendsTheStatistics()
    {
        const string log = "/var/tmp/webserver/statistics.log";
        ControlCenter host = Setup();
        Lab.Sql(@"INSERT INTO labtech.plugin_eset_ra_threat (era_id, client_name, date_occurred) VALUES
          (2, 'new', UTC_TIMESTAMP() - INTERVAL 50 DAY), (2, 'old', UTC_TIMESTAMP() - INTERVAL 70 DAY);
          INSERT INTO labtech.plugin_eset_ra_scan (era_id, client_name, date_occurred) VALUES (2, 'new', UTC_TIMESTAMP() - INTERVAL 50 DAY), (2, 'old', UTC_TIMESTAMP() - INTERVAL 70 DAY);
          INSERT INTO labtech.plugin_eset_ra_task (era_id, name, creation_date, date_received) VALUES
          (2, 'new', UTC_TIMESTAMP() - INTERVAL 90 DAY, UTC_TIMESTAMP() - INTERVAL 50 DAY), (2, 'old', UTC_TIMESTAMP(), UTC_TIMESTAMP() - INTERVAL 70 DAY);
          UPDATE labtech.plugin_eset_ra_property SET value = '1' WHERE name = 'DBCleanup';");
        string key = Cells("SELECT value FROM plugin_eset_ra_property WHERE name = 'InstallationKey'");
        int sent = File.ReadLines(log).Count(l => l.Contains(key));
        host.Sync(true);

        Assert.Equal("new,new,new", Cells("SELECT client_name FROM plugin_eset_ra_threat UNION ALL SELECT client_name FROM plugin_eset_ra_scan UNION ALL SELECT name FROM plugin_eset_ra_task"));
        Assert.Equal(sent + 2, File.ReadLines(log).Count(l => l.Contains(key)));
    }

    static string V5(string settings)
    {
        return "<ESET><SECTION ID=\"1000103\"><SETTINGS><PLUGINS><PLUGIN ID=\"1000200\"><PROFILES><NODE NAME=\"@My profile\" TYPE=\"SUBNODE\">"
            + settings + "</NODE></PROFILES></PLUGIN></PLUGINS></SETTINGS></SECTION></ESET>";
    }

    // The meld of a group's templates: later priority wins, a merging template adds its exclusions to the
    // earlier ones; a changed template gives a new meld key, whose policy replaces the old one on the servers
    [Fact]
    public void MeldKeyFollowsTheTemplatesAndMergesThemInPriorityOrder()
    {
        ControlCenter host = Example();
        Lab.Sql("UPDATE labtech.plugin_eset_ra_template SET policy = '" + V5("<NODE NAME=\"Level\" TYPE=\"DWORD\" VALUE=\"2\"/><NODE NAME=\"Exclusions\" TYPE=\"SUBNODE\"><NODE NAME=\"A\"/></NODE>") + @"';
          INSERT INTO labtech.plugin_eset_ra_template (template_id, template_name, `merge`, policy) VALUES (2, 'Strict', 1, '" + V5("<NODE NAME=\"Heuristics\" TYPE=\"DWORD\" VALUE=\"1\"/>"
            + "<NODE NAME=\"Exclusions\" TYPE=\"SUBNODE\"><NODE NAME=\"B\"/></NODE><NODE NAME=\"Scheduler\" TYPE=\"SUBNODE\"><TASK NAME=\"C\"/></NODE>") + @"');
          INSERT INTO labtech.plugin_eset_ra_template_config (template_id, product_id, policy) VALUES (2, 1, '" + G2_Server.Policy.encodePolicyData("{\"scan\":{\"level\":\"low\"}}") + @"');
          INSERT INTO labtech.plugin_eset_ra_group (group_id, template_id, priority) VALUES (1, 2, 2);");
        host.Sync(false);
        string meld = MeldOf("WS-02");

        JObject v6 = (JObject)Server("era6.example")["policies"].First(p => (string)p["name"] == meld);
        Assert.Equal("low", (string)JObject.Parse(G2_Server.Policy.decodePolicyData((string)v6["data"]))["scan"]["level"]);
        XElement v5 = XElement.Parse((string)Server("era5.example")["policies"].First(p => (string)p["name"] == meld)["data"]);
        Assert.Equal("Level Exclusions(A B) Heuristics Scheduler(C)", string.Join(" ", v5.Descendants("PROFILES").Elements().Elements()
            .Select(n => (string)n.Attribute("NAME") + (n.HasElements ? "(" + string.Join(" ", n.Elements().Select(e => (string)e.Attribute("NAME"))) + ")" : ""))));

        host.Sync(false);
        Assert.Equal(meld, MeldOf("WS-02"));
        Lab.Sql("UPDATE labtech.plugin_eset_ra_template SET updated = updated + INTERVAL 1 MINUTE WHERE template_id = 2");
        host.Sync(false);
        Assert.NotEqual(meld, MeldOf("WS-02"));
        Assert.Equal(new[] { "Default", MeldOf("WS-02") }, Server("era6.example")["policies"].Select(p => (string)p["name"]));
    }

    // An endpoint belongs to the computers whose MAC (in any notation) is one of its adapters';
    // the same name counts one more, and only the best match is kept
    [Fact]
    public void EndpointsMatchComputersByAdapterMacAndName()
    {
        ControlCenter host = Example(data =>
        {
            JArray computers = (JArray)data["servers"][1]["computers"];
            ((JArray)computers[0]["adapters"]).Add(JObject.Parse("{'mac_address':'00:15:5d:00:00:13'}"));
            computers.Add(JObject.Parse("{'id':'202','client_name':'NB-07','computer_name':'NB-07','mac_address':'00-15-5D-00-00-99','adapters':[{'mac_address':'00:15:5d:00:00:13'}]}"));
        });
        host.Sync(false);

        Assert.Equal("NB-07 5 1,WS-02 4 2", Cells("SELECT client_name, ComputerID, weight FROM plugin_eset_ra_endpoint_weight WHERE era_id = 2 ORDER BY client_name"));
    }

    [Fact]
    public void RemovalTaskIsSentWithoutTheInstallChecks()
    {
        ControlCenter host = Example();
        Lab.Sql("UPDATE labtech.plugin_eset_ra_deployment SET install = 1");
        host.Sync(false);
        Assert.Equal("3 3,4 3,5 3", Cells("SELECT computer_id, state FROM plugin_eset_ra_deployment_details ORDER BY computer_id"));
        Assert.Equal("Success: Product 4 removed (server era6.example)", Cells("SELECT DISTINCT details FROM plugin_eset_ra_deployment_details"));
    }
}
