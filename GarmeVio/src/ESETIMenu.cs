/*
 * Plugs the ESET integration into the LabTech Control Center's menus and sets up shared state when
 * the host loads it. Initialize stores the host and current user in Global, applies the log-filter
 * setting, prepares the database and defaults the separator setting. CreateMainMenu then adds an
 * "ESET Dashboard" button to the host's main toolstrip and returns an "ESET" menu. The button and
 * the Dashboard item share one handler, and About and Feedback each open a modal form.
 */
namespace GarmeVio
{
    using System;
    using System.Reflection;
    using System.Windows.Forms;
    using GarmeVio.CONTROLS;
    using LabTech.Interfaces;

    public class ESETIMenu : IMenu
    {
        protected IControlCenter controlCenterHost;

        /// <summary>
        /// Reads the host through Global.ControlCenterHost rather than the controlCenterHost field,
        /// so Initialize must already have stored the host there.
        /// </summary>
        public MenuItem[] CreateMainMenu()
        {
            // The cast assumes the host's main form has a control keyed "tsMain" that is a
            // ToolStrip; a missing key gives null and the next call throws.
            ToolStrip tsMain = (ToolStrip) Global.ControlCenterHost.FormMain().Controls["tsMain"];
            tsMain.Items.Add("ESET Dashboard", Properties.Resources.egui, new EventHandler(this.ESETmenu)).Name = "ESET Dashboard";
            // Items.Add appends, so the last index is the button just added; scaling None keeps
            // the icon at its resource size.
            tsMain.Items[tsMain.Items.Count - 1].ImageScaling = ToolStripItemImageScaling.None;
            tsMain = null;
            MenuItem miESET = new MenuItem {
                Text = "ESET"
            };
            MenuItem version = new MenuItem {
                Text = Assembly.GetAssembly(typeof(ERA)).GetName().Version.ToString(),
                Enabled = false
            };
            MenuItem dashboard = new MenuItem {
                Text = "Dashboard"
            };
            dashboard.Click += new EventHandler(this.ESETmenu);
            MenuItem about = new MenuItem {
                Text = "About"
            };
            about.Click += new EventHandler(this.ESETabout);
            MenuItem feedback = new MenuItem {
                Text = "Feedback"
            };
            feedback.Click += new EventHandler(this.ESETfeedback);
            miESET.MenuItems.Add(dashboard);
            // WinForms turns a "-" caption into a separator line between Dashboard and the other
            // items.
            miESET.MenuItems.Add("-");
            miESET.MenuItems.Add(feedback);
            miESET.MenuItems.Add(about);
            return new MenuItem[] { miESET };
        }

        public MenuItem[] CreateToolsMenu()
        {
            return null;
        }

        public MenuItem[] CreateViewMenu()
        {
            return null;
        }

        public void Decommision()
        {
        }

        /// <summary>
        /// Both the host and the user come from the Host argument, and the user name and ID are
        /// read by two separate GetUser(0) calls.
        /// </summary>
        public void Initialize(IControlCenter Host)
        {
            ELog.Send("Loading settings...");
            Global.ControlCenterHost = Host;
            Global.CurrentUserName = Host.GetUser(0).Name;
            Global.CurrentUserID = Host.GetUser(0).ID;
            Global.LogFilter = Properties.Settings.Default.FilterLogs;
            ELog.Send("Loading settings...OK");
            ELog.Send("Checking databases...");
            ESETLTDB.SetupDB();
            ELog.Send("LabTech DB...OK");
            // Only an empty string is replaced; a null setting does not equal "" and stays null.
            if (Properties.Settings.Default.Seperator == "")
            {
                Properties.Settings.Default.Seperator = Environment.NewLine;
            }
            ELog.Send("LabTech Control Center Started");
        }

        public string Name
        {
            get
            {
                return "ESET Remote Administrator Plugin for LabTech";
            }
        }

        private void ESETmenu(object sender, EventArgs e)
        {
            ELog.Send("ESET Dashboard button clicked");
            // Construction alone is all this handler does; no reference to the new object is kept.
            new ESET_UI();
        }

        private void ESETabout(object sender, EventArgs e)
        {
            // ShowDialog blocks the handler until the splash is closed.
            AboutSplash about = new AboutSplash();
            about.ShowDialog();
        }

        private void ESETfeedback(object sender, EventArgs e)
        {
            Feedback feedback = new Feedback();
            feedback.ShowDialog();
        }
    }
}
