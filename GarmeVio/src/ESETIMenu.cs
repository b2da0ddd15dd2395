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

        public MenuItem[] CreateMainMenu()
        {
            ToolStrip tsMain = (ToolStrip) Global.ControlCenterHost.FormMain().Controls["tsMain"];
            tsMain.Items.Add("ESET Dashboard", Properties.Resources.egui, new EventHandler(this.ESETmenu)).Name = "ESET Dashboard";
            tsMain.Items[tsMain.Items.Count - 1].ImageScaling = ToolStripItemImageScaling.None;
            tsMain = null;
            MenuItem[] itemArray = new MenuItem[1];
            itemArray[0] = new MenuItem {
                Text = "ESET"
            };
            MenuItem miESET = itemArray[0];
            MenuItem temp = new MenuItem {
                Text = Assembly.GetAssembly(typeof(ERA)).GetName().Version.ToString(),
                Enabled = false
            };
            MenuItem temp2 = new MenuItem {
                Text = "Dashboard"
            };
            temp2.Click += new EventHandler(this.ESETmenu);
            MenuItem temp3 = new MenuItem {
                Text = "About"
            };
            temp3.Click += new EventHandler(this.ESETabout);
            MenuItem temp4 = new MenuItem {
                Text = "Feedback"
            };
            temp4.Click += new EventHandler(this.ESETfeedback);
            miESET.MenuItems.Add(temp2);
            miESET.MenuItems.Add("-");
            miESET.MenuItems.Add(temp4);
            miESET.MenuItems.Add(temp3);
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
            new ESET_UI();
        }

        private void ESETabout(object sender, EventArgs e)
        {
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
