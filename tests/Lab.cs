using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LabTech.Host;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The host stand-in on an emptied labtech database, with both plug-ins loaded from their build folders.
static class Lab
{
    public static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);
    // LT_PORT: the port of the test database (3306 unless set)
    static readonly string Server = "Server=127.0.0.1;Port=" + (Environment.GetEnvironmentVariable("LT_PORT") ?? "3306")
        + ";User ID=labtech;Password=labtech;AllowUserVariables=true;ConvertZeroDateTime=true;GuidFormat=None";

    static string FindRoot(string dir)
    {
        return File.Exists(Path.Combine(dir, "test.sh")) ? dir + "/" : FindRoot(Path.GetDirectoryName(dir.TrimEnd('/')));
    }

    public static ControlCenter Start(string rows = "")
    {
        Sql("DROP DATABASE IF EXISTS labtech;" + File.ReadAllText(Root + "stubs/LabTech/host.sql") + rows);
        Environment.SetEnvironmentVariable("LT_DB", Server + ";Database=labtech");
        GarmeVio.Properties.Settings.Default.DbConnection = Server + ";Database=labtech";
        ControlCenter host = new ControlCenter();
        host.Load(Root + "GarmeVio/bin/Debug/net48:" + Root + "QuasaRa/bin/Debug/net48");
        return host;
    }

    public static void Sql(string sql)
    {
        using (MySqlConnection c = new MySqlConnection(Server + ";Database=mysql"))
        {
            c.Open();
            new MySqlCommand(sql, c).ExecuteNonQuery();
        }
    }

    public static DataTable Rows(string sql)
    {
        DataTable table = new DataTable();
        using (MySqlConnection c = new MySqlConnection(Server + ";Database=labtech"))
            new MySqlDataAdapter(sql, c).Fill(table);
        return table;
    }

    public static object Value(string sql)
    {
        return Rows(sql).Rows[0][0];
    }

    // A private member of a form or plug-in class, as its own code reaches it
    public static T Get<T>(object o, string name)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null)
                return (T)f.GetValue(o);
        }
        throw new MissingMemberException(o.GetType().Name, name);
    }

    public static object Call(object o, string name, params object[] args)
    {
        return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
    }

    // Runs the action while message boxes it raises are closed, or answered with the given button;
    // returns their messages (Mono's box keeps it in msgbox_text)
    public static string[] Answering(Action action, string button = null)
    {
        var texts = new List<string>();
        Timer timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
            {
                texts.Add(Get<string>(f, "msgbox_text"));
                if (button == null)
                    f.Close();
                else
                    Call(f.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == button), "OnClick", EventArgs.Empty);
            }
        };
        timer.Start();
        try { action(); }
        finally { timer.Stop(); }
        return texts.ToArray();
    }

    // Runs the action while the first new window it shows is handed to drive and then closed; returns that window
    public static Form Showing(Action action, Action<Form> drive = null)
    {
        var before = new HashSet<Form>(Application.OpenForms.Cast<Form>());
        Form shown = null;
        Exception failure = null;
        Timer timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => !before.Contains(x) && x.Visible && !x.GetType().Name.Contains("MessageBox"));
            if (f == null || shown != null) return;
            shown = f;
            try { drive?.Invoke(f); }
            catch (Exception ex) { failure = ex; }
            if (!f.IsDisposed && f.Visible) f.Close();
        };
        timer.Start();
        try { action(); }
        finally { timer.Stop(); }
        if (failure != null) throw failure;
        return shown;
    }
}
