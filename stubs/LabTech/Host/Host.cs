// Stand-in for the LabTech Control Center host program (not rebuilt): it does the host's part and no more.
// It connects to the labtech database, loads the plug-in DLLs from the folders in LT_PLUGINS (separated by ':'),
// and calls each class that implements a host interface the way the host does:
//   LabTechHost          main window (tool strip tsMain, main menu, computer list, computer window with tabs)
//   LabTechHost sync     Initialize and Syncronize of each ISync2
//   LabTechHost daily    Initialize and Syncronize of each ISync
// SendCommand queues a row in `commands`; the agent plug-in's ISvcCommand with that number runs it once the
// sending call has returned (a timer in the window, the end of a sync run) and its answer is stored as the row's Output.
// LT_DB overrides the connection string; LT_USER is the signed-in user's id (default 1), whose rights come from
// the users and userclasses tables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LabTech.Interfaces;
using MySqlConnector;

namespace LabTech.Host
{
    class User : IUser
    {
        public string Name { get; set; }
        public int ID { get; set; }
    }

    class AgentHost : IServiceHost4 { }

    public class ControlCenter : IControlCenter2
    {
        readonly string connection = Environment.GetEnvironmentVariable("LT_DB")
            ?? "Server=127.0.0.1;Port=3306;Database=labtech;User ID=labtech;Password=labtech;AllowUserVariables=true;ConvertZeroDateTime=true;GuidFormat=None";
        readonly List<object> plugins = new List<object>();
        readonly Queue<int> pending = new Queue<int>();
        Form main;

        public IEnumerable<T> Plugins<T>() { return plugins.OfType<T>(); }

        public void Load(string folders)
        {
            List<string> scanned = new List<string>();
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                string name = new AssemblyName(e.Name).Name + ".dll";
                string file = folders.Split(':').Select(f => Path.Combine(f, name)).FirstOrDefault(File.Exists);
                return file == null ? null : Assembly.LoadFrom(file);
            };
            foreach (string folder in folders.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries))
                foreach (string file in Directory.GetFiles(folder, "*.dll"))
                {
                    string name = AssemblyName.GetAssemblyName(file).Name;
                    if (scanned.Contains(name))
                        continue;
                    scanned.Add(name);
                    Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name) ?? Assembly.LoadFrom(file);
                    Type[] types;
                    try { types = assembly.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (Type t in types)
                        if (t.IsClass && !t.IsAbstract && t.IsPublic && t.GetInterfaces().Any(i => i.Namespace == "LabTech.Interfaces"))
                        {
                            plugins.Add(Activator.CreateInstance(t));
                            Console.WriteLine("Loaded {0} from {1}", t.FullName, Path.GetFileName(file));
                        }
                }
            foreach (IPlugin p in Plugins<IPlugin>())
                Console.WriteLine("Plug-in: {0}, version {1}, {2}", p.Name, p.Version, p.Filename);
            foreach (ISvcCommand c in Plugins<ISvcCommand>())
                c.Initialize(new AgentHost());
        }

        public DataSet GetDataSet(string sql)
        {
            DataSet set = new DataSet();
            using (MySqlConnection c = new MySqlConnection(connection))
                new MySqlDataAdapter(sql, c).Fill(set);
            return set;
        }

        public void SetSQL(string sql)
        {
            using (MySqlConnection c = new MySqlConnection(connection))
            {
                c.Open();
                new MySqlCommand(sql, c).ExecuteNonQuery();
            }
        }

        long Execute(string sql, params object[] values)
        {
            using (MySqlConnection c = new MySqlConnection(connection))
            {
                c.Open();
                MySqlCommand command = new MySqlCommand(sql, c);
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                command.ExecuteNonQuery();
                return command.LastInsertedId;
            }
        }

        // The agent picks a command up after the call that sent it has returned, as a real agent does.
        public int SendCommand(int computerId, int commandNumber, string parameters)
        {
            if (!Plugins<ISvcCommand>().Any(c => c.CommandNumber == commandNumber))
                throw new ArgumentException("Unknown command number " + commandNumber, "commandNumber");
            int id = (int)Execute("INSERT INTO commands (ComputerID, Command, Parameters, Status) VALUES (@p0, @p1, @p2, 0)", computerId, commandNumber, parameters);
            pending.Enqueue(id);
            return id;
        }

        public void ProcessCommands()
        {
            while (pending.Count > 0)
            {
                int id = pending.Dequeue();
                DataRow command = GetDataSet("SELECT Command, Parameters FROM commands WHERE CmdID = " + id).Tables[0].Rows[0];
                ISvcCommand agent = Plugins<ISvcCommand>().First(c => c.CommandNumber == (int)command["Command"]);
                int level = 0;
                string answer = agent.ExecuteCommand(command["Parameters"].ToString(), ref level);
                Execute("UPDATE commands SET Output = @p0, Status = 3, DateUpdated = NOW() WHERE CmdID = @p1", answer, id);
            }
        }

        public Form FormMain() { return main; }

        public IUser GetUser(int userId)
        {
            int id = userId != 0 ? userId : int.Parse(Environment.GetEnvironmentVariable("LT_USER") ?? "1");
            DataTable t = GetDataSet("SELECT Name FROM users WHERE UserID = " + id).Tables[0];
            return new User { ID = id, Name = t.Rows.Count > 0 ? t.Rows[0][0].ToString() : "admin" };
        }

        // The signed-in user has a right when one of their classes (users.ClientID, a list of userclasses.ClassID)
        // has its bit in Permissions
        public bool UserSystemAccess(UserPermissions permission)
        {
            string sql = "SELECT COUNT(*) FROM users JOIN userclasses ON FIND_IN_SET(userclasses.ClassID, users.ClientID) "
                + "WHERE users.UserID = {0} AND userclasses.Permissions & {1}";
            return Convert.ToInt32(GetDataSet(string.Format(sql, GetUser(0).ID, (int)permission)).Tables[0].Rows[0][0]) > 0;
        }

        public void Sync(bool daily)
        {
            foreach (object o in plugins)
            {
                if (!daily && o is ISync2 s2) { s2.Initialize(this); s2.Syncronize(); Console.WriteLine("Synchronized " + s2.Name); }
                if (daily && o is ISync s) { s.Initialize(this); s.Syncronize(); Console.WriteLine("Synchronized " + s.Name); }
            }
            ProcessCommands();
        }

        public Form MainWindow()
        {
            main = new Form { Text = "LabTech Control Center", Width = 900, Height = 600 };
            ToolStrip ts = new ToolStrip { Name = "tsMain" };
            main.Controls.Add(ts);
            main.Menu = new MainMenu();
            MenuItem tools = new MenuItem("Tools"), view = new MenuItem("View");
            foreach (IMenu m in Plugins<IMenu>())
            {
                m.Initialize(this);
                main.Menu.MenuItems.AddRange(m.CreateMainMenu() ?? new MenuItem[0]);
                tools.MenuItems.AddRange(m.CreateToolsMenu() ?? new MenuItem[0]);
                view.MenuItems.AddRange(m.CreateViewMenu() ?? new MenuItem[0]);
            }
            main.Menu.MenuItems.Add(tools);
            main.Menu.MenuItems.Add(view);
            foreach (ICustomMenu c in Plugins<ICustomMenu>()) c.Initialize(this);
            foreach (ITabs t in Plugins<ITabs>()) t.Initialize(this);

            ListView computers = new ListView { Name = "computers", View = View.Details, FullRowSelect = true, Dock = DockStyle.Fill };
            computers.Columns.Add("ComputerID", 90);
            computers.Columns.Add("Name", 250);
            computers.Columns.Add("OS", 300);
            foreach (DataRow r in GetDataSet("SELECT ComputerID, Name, OS FROM computers ORDER BY ComputerID").Tables[0].Rows)
                computers.Items.Add(new ListViewItem(new[] { r[0].ToString(), r[1].ToString(), r[2].ToString() }));
            computers.ContextMenu = new ContextMenu();
            foreach (ICustomMenu c in Plugins<ICustomMenu>())
            {
                ICustomMenu menu = c;
                computers.ContextMenu.MenuItems.Add(menu.MenuText, (s, e) =>
                {
                    Hashtable replacements = new Hashtable();
                    foreach (ListViewItem item in computers.SelectedItems)
                        menu.Execute(int.Parse(item.Text), main, ref replacements);
                });
            }
            computers.DoubleClick += (s, e) => { if (computers.SelectedItems.Count > 0) ComputerWindow(int.Parse(computers.SelectedItems[0].Text)).Show(); };
            main.Controls.Add(computers);
            computers.BringToFront();
            Timer agents = new Timer { Interval = 2000, Enabled = true };
            agents.Tick += (s, e) => ProcessCommands();
            return main;
        }

        public Form ComputerWindow(int computerId)
        {
            Form f = new Form { Text = "Computer " + computerId, Width = 800, Height = 550 };
            TabControl tabs = new TabControl { Name = "tabs", Dock = DockStyle.Fill, ImageList = new ImageList() };
            foreach (ITabs t in Plugins<ITabs>())
            {
                TabPage page = t.ComputerInit(computerId);
                if (page != null)
                    tabs.TabPages.Add(page);
            }
            f.Controls.Add(tabs);
            f.FormClosed += (s, e) => { foreach (ITabs t in Plugins<ITabs>()) t.ComputerClose(computerId); };
            return f;
        }

        [STAThread]
        static void Main(string[] args)
        {
            ControlCenter host = new ControlCenter();
            host.Load(Environment.GetEnvironmentVariable("LT_PLUGINS") ?? AppDomain.CurrentDomain.BaseDirectory);
            string mode = args.Length > 0 ? args[0] : "";
            if (mode == "sync" || mode == "daily")
                host.Sync(mode == "daily");
            else
                Application.Run(host.MainWindow());
        }
    }
}
