/*
 * Registers the plugin with the LabTech Control Center and supplies its fixed metadata.
 * ControlCenterMenu adds a toolbar button and a SOLVEREN main menu whose items open the dashboard,
 * feedback and about windows. Its Initialize caches the host, the current user and their group
 * permissions, and the log filter settings in Global, then clears stale portal layouts once and
 * sets up the database. CreateMainMenu reads Global.ControlCenterHost, so it depends on Initialize
 * having stored the host first. LTPluginInfo answers every install, compatibility and licence
 * check with true.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using LabTech.Interfaces;
using GarmeVio.SOLVEREN_Plugin;
using GarmeVio;
using GarmeVio.Properties;

namespace GarmeVio
    {
    public class ControlCenterMenu : LabTech.Interfaces.IMenu

        {
        protected LabTech.Interfaces.IControlCenter controlCenterHost;

        #region IMenu Members

        public MenuItem[] CreateMainMenu()
            {
            // The string indexer of a WinForms control collection returns null when no child is
            // named "tsMain", so a missing toolbar fails here with a NullReferenceException.
            ToolStrip tsMain = (ToolStrip)Global.ControlCenterHost.FormMain().Controls["tsMain"];
            tsMain.Items.Add("SOLVEREN Dashboard", Properties.Resources.egui, ESETmenu);
            // Items.Add appends, so the new button is the last item; it is looked up again by
            // index to set the Name used for keyed lookups.
            tsMain.Items[tsMain.Items.Count - 1].Name = "SOLVEREN Dashboard";
            // None draws the resource image at its own size instead of scaling it to the toolbar's
            // image size.
            tsMain.Items[tsMain.Items.Count - 1].ImageScaling = ToolStripItemImageScaling.None;
            // Only the local reference is cleared; the button stays on the toolbar.
            tsMain = null;
            // A single top-level "SOLVEREN" entry carries every submenu item.
            MenuItem[] main = new MenuItem[1];

            // Label to display version number instead of typical plugin description (hack)
            MenuItem version = new System.Windows.Forms.MenuItem();
            // Shows the version of the assembly that defines ERA, which can differ from the
            // integer Version reported by LTPluginInfo.
            version.Text = Assembly.GetAssembly(typeof(ERA)).GetName().Version.ToString();
            version.Enabled = false;

            MenuItem dashboard = new MenuItem { Text = "Dashboard" };
            // Uses the same handler as the toolbar button, so both open the same dashboard.
            dashboard.Click += ESETmenu;

            MenuItem des_dashboard = new MenuItem { Text = "DesLock+ Dashboard" };
            des_dashboard.Click += DESmenu;

            MenuItem about = new MenuItem { Text = "About" };
            about.Click += ESETabout;

            MenuItem feedback = new MenuItem { Text = "Feedback" };
            feedback.Click += ESETfeedback;

            main[0] = new MenuItem { Text = "SOLVEREN" };
            main[0].MenuItems.Add(dashboard);
            // A WinForms MenuItem whose text is "-" is drawn as a separator line between Dashboard
            // and Feedback.
            main[0].MenuItems.Add("-");
            main[0].MenuItems.Add(feedback);
            main[0].MenuItems.Add(about);
            return main;
            }

        public MenuItem[] CreateToolsMenu()
            {
            return null;
            }

        public MenuItem[] CreateViewMenu()
            {
            return null;
            }

        /// <summary>
        /// Nothing is torn down, so values cached in Global stay set after the plugin is
        /// decommissioned.
        /// </summary>
        public void Decommision()
            {
            }

        public void Initialize(LabTech.Interfaces.IControlCenter Host)
            {
            ELog.Send("Loading settings...");
            // The host must be stored before the permission lookup, because Permissions reads
            // Global.ControlCenterHost and Global.CurrentUserID.
            Global.ControlCenterHost = Host;
            Global.CurrentUserName = Host.GetUser(0).Name;
            Global.CurrentUserID = Host.GetUser(0).ID;
            // A null result means the user has edit access; Permissions.CheckGroup tests full
            // permissions before touching this list.
            Global.CurrentUserGroupPermissions = Permissions.GetUserGroupPermissions(Global.CurrentUserID);
            // These settings are copied once at startup; later changes to Settings are not seen
            // through Global unless reassigned.
            Global.LogFilterEnd = Properties.Settings.Default.LogFilterEnd;
            Global.LogFilterStart = Properties.Settings.Default.LogFilterStart;
            Global.LogLimit = Properties.Settings.Default.LogLimit;

            //Clear old portal layouts only once
            if (Directory.Exists(Global.LayoutDirectory) && !File.Exists(Global.LayoutDirectory + "version.txt"))
                {
                // GetFiles lists only top-level files, so subfolders of the layout directory are
                // kept.
                foreach (string deleteFile in Directory.GetFiles(Global.LayoutDirectory))
                    {
                    File.Delete(deleteFile);
                    }
                // The empty version.txt marker makes the check above false on every later start.
                // The path is joined by plain concatenation, so LayoutDirectory must end with a
                // separator.
                File.WriteAllText(Global.LayoutDirectory + "version.txt","");
                }

            ELog.Send("Loading settings...OK");
            ELog.Send("Checking databases...");
            
            DB.SetupDB();
            
            ELog.Send("LabTech DB...OK");
            
            // Only the in-memory setting is changed here; an empty separator becomes a newline.
            if (Properties.Settings.Default.Seperator == "")
                Properties.Settings.Default.Seperator = Environment.NewLine;

            ELog.Send("LabTech Control Center Started");
            }

        public string Name
            {
            get { return "SOLVEREN Remote Administrator Plugin for LabTech"; }
            }

        #endregion

        //displays SOLVEREN Dashboard when "SOLVEREN" clicked from LT
        private void ESETmenu(object sender, EventArgs e)  
            {
            ELog.Send("SOLVEREN Dashboard button clicked");
            // The instance is not kept; anything it displays comes from its constructor.
            new ESET_UI();
            }

        //displays DesLock+ Dashboard
        private void DESmenu(object sender, EventArgs e)
            {
            ELog.Send("DES Dashboard button clicked");
            CONTROLS.DesConsole dashboard = new CONTROLS.DesConsole();
            // Show is modeless, so several DesLock+ consoles can be open at once.
            dashboard.Show();
            }

        private void ESETabout(object sender, EventArgs e)
            {
            CONTROLS.AboutSplash about = new CONTROLS.AboutSplash();
            // ShowDialog is modal and blocks the Control Center until the about window closes.
            about.ShowDialog();
            }

        private void ESETfeedback(object sender, EventArgs e)
            {
            CONTROLS.Feedback feedback = new CONTROLS.Feedback();
            feedback.Show();
            }

        }

    public class LTPluginInfo : LabTech.Interfaces.IPlugin
        {
        public static int CustomCommandNumber = 3538;

        #region IPlugin Members

        public string About
            {
            get
                {
                return "This plugin is used to manage SOLVEREN computers. (Remote Agent option should NOT be enabled for this DLL)";
                }
            }

        public string Author
            {
            get
                {
                return "SOLVEREN NA";
                }
            }

        public string Filename
            {
            get
                {
                return "SOLVEREN Remote Administrator V2.dll";
                }

            // The setter discards its value, so Filename always reads back the fixed name.
            set
                {
                }
            }

        public string hMD5 { get; set; }

        public bool Install(LabTech.Interfaces.IControlCenter host)
            {
            return true;
            }

        public bool IsCompatible(LabTech.Interfaces.IControlCenter host)
            {
            return true;
            }

        public bool IsLicensed()
            {
            return true;
            }

        public bool IsLicensed(LabTech.Interfaces.IControlCenter host)
            {
            return true;
            }

        public string Name
            {
            get
                {
                return "SOLVEREN Remote Administrator V2";
                }
            }

        public bool Remove(LabTech.Interfaces.IControlCenter host)
            {
            return true;
            }

        public int Version
            {
            get
                {
                return 1;
                }
            }

        #endregion
        }

    }
