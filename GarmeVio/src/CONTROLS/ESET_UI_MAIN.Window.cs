/*
 * The dashboard window starts by applying saved settings, loading every grid through loadAllData,
 * building the client list and starting two timers. refreshTimer calls checkRefresh every 30
 * seconds; checkRefresh updates the "last refresh" label and reloads everything once the data is
 * older than TableRefresh minutes. ERASyncTimer counts down to the next server sync, using a clock
 * offset measured against the database's NOW(). The Refresh button instead fetches nine tables on
 * the asyncRefresh background worker and rebinds them in RunWorkerCompleted. Grid layouts and
 * window bounds are saved when the form closes and restored on load; the other Properties.Settings
 * values changed here are also written to disk only then.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList.Nodes;
using GarmeVio.CONTROLS.ESETProperties;
using GarmeVio.Forms;
using GarmeVio.Forms.Settings;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraBars;
using System.Globalization;
using DevExpress.XtraGrid;
using System.Collections.Generic;
using DevExpress.XtraTreeList;
namespace GarmeVio.CONTROLS
{
    public partial class ESET_UI_MAIN : Form
    {
        
        /// <summary>
        /// Lets the group tree be collapsed only the first time tab index 3 is selected; later
        /// visits keep whatever expansion the user left.
        /// </summary>
        private bool firstLoad = true;
        /// <summary>
        /// Set after every full load and after every background refresh; checkRefresh measures the
        /// data's age from this value.
        /// </summary>
        private DateTime lastRefresh = new DateTime();
        /// <summary>
        /// Sync time read from the "LastERASync" property, on the server's clock; ERASyncTimer_Tick
        /// counts down from it.
        /// </summary>
        private DateTime lastERASync = new DateTime();
        private DateTime serverTime = new DateTime();
        /// <summary>
        /// Auto-reload threshold in minutes, where 0 turns auto-reload off; the constructor
        /// replaces the initial 45 with the saved RefreshInterval entry.
        /// </summary>
        private int TableRefresh = 45;
        /// <summary>
        /// Each table backs one grid or tree; asyncRefresh_RunWorkerCompleted swaps in new
        /// DataTable instances and rebinds the controls rather than refilling these objects.
        /// </summary>
        DataTable Endpoints = new DataTable();
        DataTable allServers = new DataTable();
        DataTable Groups = new DataTable();
        DataTable Threats = new DataTable();
        DataTable EndpointThreats = new DataTable();
        DataTable Scans = new DataTable();
        /// <summary>
        /// Built once by LoadClientList with two fixed rows ahead of the queried clients;
        /// textClientFilter filters its DefaultView.
        /// </summary>
        DataTable Clients = new DataTable();
        DataTable Templates = new DataTable();
        DataTable Assignment = new DataTable();
        DataTable Tasks = new DataTable();
        DataTable DeploymentTasks = new DataTable();
        DataTable Overview = new DataTable();
        List<string> msgs = new List<string>();
        /// <summary>
        /// Maps sync and connection status codes to display text; the constructor fills it, and
        /// Dictionary.Add would throw if a code were added twice.
        /// </summary>
        Dictionary<int, string> statusMessages = new Dictionary<int, string>();
        /// <summary>
        /// While false, switching TopTabs or xtraTabControl1 pages prompts to save or discard the
        /// policy assignment.
        /// </summary>
        bool assignmentSaved = true;
        /// <summary>
        /// Indexed by the RefreshInterval setting and TablesRefreshComboBox.SelectedIndex, so the
        /// entries must stay in the combo's item order: index 2 gives 30 minutes, and the last
        /// index gives 0, meaning never.
        /// </summary>
        int[] RefreshInts = { 5, 15, 30, 45, 60, 120, 0 };
        /// <summary>
        /// Order matters here: skins and controls come first, saved settings are applied to
        /// controls before some handlers are attached, data loads before the timers start, and the
        /// window bounds are restored last.
        /// </summary>
        public ESET_UI_MAIN()
        {
            // Any exception in setup shows a message, logs it and closes the form; the splash
            // screen is closed below only when setup succeeds.
            try
            {
                // Font size is 792 divided by the horizontal DPI: 96 DPI gives 8.25 and 144 DPI
                // gives 5.5, so the size shrinks as DPI rises. Name, style, unit and charset are
                // kept.
                using (Graphics graphics = CreateGraphics())
                    Font = new Font(Font.Name, 792 / graphics.DpiX, Font.Style, Font.Unit, Font.GdiCharSet, Font.GdiVerticalFont);
                // Registers the extra skin assembly before the controls are created and before
                // Global.SetSkins applies a skin.
                DevExpress.Skins.SkinManager.Default.RegisterAssembly(
                                           typeof(DevExpress.UserSkins.G2).Assembly);
                InitializeComponent();

                Global.SetSkins(this);
                LeftNavTabs.ShowTabHeader = DevExpress.Utils.DefaultBoolean.True;
                TopTabs.ShowTabHeader = DevExpress.Utils.DefaultBoolean.True;              
                
              
                treeList2.ExpandAll();
                
                checkBox1.Checked = Properties.Settings.Default.HideGroups;
                checkBox2.Checked = Properties.Settings.Default.HideScans;
                // The archive flag is mirrored into Global.ShowArchive, so code outside this form
                // sees the same setting.
                checkBox3.Checked = Properties.Settings.Default.ShowArchived; Global.ShowArchive = Properties.Settings.Default.ShowArchived;
                // An out-of-range saved index throws here and ends up in the catch block, which
                // closes the form.
                TableRefresh = RefreshInts[Properties.Settings.Default.RefreshInterval];
                TablesRefreshComboBox.SelectedIndex = Properties.Settings.Default.RefreshInterval;
                ComboEndpointFilter.SelectedIndex = Properties.Settings.Default.EndpointFilter;
                // Turns the stored separator back into the combo's display text: tab becomes
                // "<TAB>", Environment.NewLine becomes "New Line", a space becomes "Space", and
                // anything else is looked up literally. This is the inverse of the mapping in
                // buttonSaveSettings_Click.
                string seperator = Properties.Settings.Default.Seperator;
                int seperatorIndex = ListSeparatorComboBox.Items.IndexOf(seperator == "\t" ? "<TAB>" : seperator == Environment.NewLine ? "New Line" : seperator == " " ? "Space" : seperator);
                // A non-empty separator that is not in the list, such as "|", selects "Other" and
                // goes into OtherSeparator. An empty stored value leaves the index at -1, so
                // nothing is selected.
                if (seperatorIndex < 0 && seperator != "")
                {
                    seperatorIndex = ListSeparatorComboBox.Items.IndexOf("Other");
                    OtherSeparator.Text = seperator;
                }
                if (seperatorIndex > -1)
                    ListSeparatorComboBox.SelectedIndex = seperatorIndex;
                FilterLogs(false);


                // These two subscriptions are made after SelectedIndex has been set above, so they
                // do not receive that first programmatic change.
                treeList2.FocusedNodeChanged += new FocusedNodeChangedEventHandler(treeList2_FocusedNodeChanged);
                ComboEndpointFilter.SelectedIndexChanged += ComboEndpointFilter_SelectedIndexChanged;
                int dbCleanupIndex = 0;
                // If the stored property does not parse, TryParse sets dbCleanupIndex to 0 and the
                // first cleanup option is selected.
                int.TryParse(ESETLTDB.GetProperty("DBCleanup").ToString(), out dbCleanupIndex);
                comboBoxDBCleanup.SelectedIndex = dbCleanupIndex;
                // Focuses the node at visible index 1, which is the second visible node of the
                // expanded tree.
                treeList2.SetFocusedNode(treeList2.GetNodeByVisibleIndex(1));
                // Loads the grids synchronously on the UI thread before the client list exists;
                // currentClient is whatever value it holds at this point.
                loadAllData();
 
               // Must run only once, because it adds the "Name" and "ClientID" columns to Clients,
               // and adding an existing column name throws.
               LoadClientList();
                lastRefresh = DateTime.Now;
                refreshTimer.Enabled = true;
                refreshTimer.Start();
                ERASyncTimer.Enabled = true;
                // Measures the server clock offset and starts ERASyncTimer at a one-second
                // interval.
                checkLastSync();

                statusMessages.Add(-1, "Connection Failed");

                statusMessages.Add(0, "Testing Connection:");

                statusMessages.Add(2, "Connection Successful!");

                statusMessages.Add(4, "Synchronizing ERA Server...");

               
                    statusMessages.Add(10, "Endpoints...");
               

                    statusMessages.Add(11, "Endpoints...Done");
                
               
                    statusMessages.Add(12, "Scans...");
                

                    statusMessages.Add(13, "Scans...Done");
               

                    statusMessages.Add(14, "Theats...");
                

                    statusMessages.Add(15, "Theats...Done");
               


                statusMessages.Add(100, "Sync Successful!");
                // The saved location is used only when its top-left corner lies in some screen's
                // working area. Size and the maximized state are restored either way.
                if (IsOnScreen(Properties.Settings.Default.Location))
                {
                    Location = Properties.Settings.Default.Location;
                }
                Size = Properties.Settings.Default.Size;
                if (Properties.Settings.Default.Maximized)
                    WindowState = FormWindowState.Maximized;
            }
            catch(Exception exc)
            {
                MessageBox.Show("Error loading ESET Dashboard. Please restart Control Center or contact support.");
                ELog.Send("Error loading ESET Dash: {0}", exc.Message);
                Close();
                return;
            }

            
            // Reached only on the success path, because the catch block returns before this point.
            SplashForm.CloseSplash(SplashTypeOfMessage.Success, string.Empty);
            this.BringToFront();
        }
        /// <summary>
        /// Only the top-left point is tested, so a window whose corner is off every screen's
        /// working area returns false even if the rest of it would be visible.
        /// </summary>
        public bool IsOnScreen(Point formTopLeft)
        {
            Screen[] screens = Screen.AllScreens;
            foreach (Screen screen in screens)
            {
                var touchingLeftPosition = screen.WorkingArea.Contains(formTopLeft);
                if (touchingLeftPosition)
                {
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Starts with two fixed rows: a blank row with ClientID -1, which the text filter always
        /// keeps, and "All Clients" with ID 0. The user's permitted clients are appended after
        /// them. The string IDs are converted to Int32 by the column type.
        /// </summary>
        public void LoadClientList()
        {
       
            DataColumn nameValue = new DataColumn("Name");
            nameValue.DataType = System.Type.GetType("System.String");

            DataColumn clientValue = new DataColumn("ClientID");
            clientValue.DataType = System.Type.GetType("System.Int32");

            Clients.Columns.Add(nameValue);
            Clients.Columns.Add(clientValue);

            DataRow reset = Clients.NewRow();
            reset["Name"] = "";
            reset["ClientID"] = "-1";

            DataRow allRow = Clients.NewRow();
            allRow["Name"] = "All Clients";
            allRow["ClientID"] = "0";

            Clients.Rows.Add(reset);
            Clients.Rows.Add(allRow);



            // Keeps only clients the current user has rows for in usersec with computerid 0.
            // Clients has no primary key, so Merge appends the rows after the two fixed ones.
            Clients.Merge(ESETLTDB.LtQuery(string.Format("SELECT clients.Name,clients.ClientID FROM clients JOIN usersec ON usersec.clientid = clients.clientid JOIN users ON users.userid = usersec.userid AND usersec.computerid=0 WHERE users.UserID={0}", Global.CurrentUserID)).Tables[0]);
            
            // The list shows the Name column and returns ClientID as the item value, which
            // clientList_SelectedIndexChanged converts to int.
            clientList.DisplayMember = "Name";

            clientList.ValueMember = "Value";
            clientList.ValueMember = "ClientID";
            clientList.DataSource = Clients;
        }

        /// <summary>
        /// Index 0 is ignored. Picking the client already in use also does nothing, so the full
        /// reload runs only when the client actually changes.
        /// </summary>
        private void clientList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (clientList.SelectedIndex != 0)
            {
                int clientId = Convert.ToInt32(clientList.GetItemValue(clientList.SelectedIndex).ToString());
                if (currentClient != clientId)
                {
                    string disp = clientList.GetItemText(clientList.SelectedIndex);
                    // Long names are cut for the dropdown caption: a 25-character name shows its
                    // first 19 characters followed by "...".
                    if (disp.Length > 19)
                    {
                        disp = String.Format("{0}...", clientList.GetItemText(clientList.SelectedIndex).Substring(0, 19));
                    }

                    clients_Dropdown_G2Style.Text = disp;
                    currentClient = clientId;
                    // The choice is published to Global.ClientFilter before loadAllData, so
                    // loaders and dialogs that read it see the new client.
                    Global.ClientFilter = clientId;
                    loadAllData();
                    ELog.Send(clientList.SelectedIndex.ToString());
                }
            }
        }
        /// <summary>
        /// Offset is the server time minus local time in whole seconds, so a server at 12:00:30
        /// against a local 12:00:00 gives +30. DateTime.Parse throws if either value is not a valid
        /// date.
        /// </summary>
        private void checkLastSync()
        {
            serverTime = DateTime.Parse(ESETLTDB.LtQuery("SELECT NOW() AS serverTime FROM plugin_eset_ra_property LIMIT 1").Tables[0].Rows[0]["serverTime"].ToString());
             

            lastERASync = DateTime.Parse(ESETLTDB.GetProperty("LastERASync"));
            serverTimeOffset = Convert.ToInt32(serverTime.Subtract(DateTime.Now).TotalSeconds);
            ERASyncTimer.Interval = 1000;
            ERASyncTimer.Start();

        }
        /// <summary>
        /// The countdown runs from 6 min 10 s after lastERASync, with the local clock moved onto
        /// the server's. For example, 2 min 5 s elapsed leaves 4:05, which shows as "4.05".
        /// </summary>
        private void ERASyncTimer_Tick(object sender, EventArgs e)
        {
            DateTime now = DateTime.Now;
            TimeSpan diff = now.Add(new TimeSpan(0, 0, serverTimeOffset)).Subtract(lastERASync);
            TimeSpan timer = new TimeSpan(0,6,10);
            TimeSpan timeLeft = timer.Subtract(diff);
            int minuteLeft = timeLeft.Minutes;
            int secondLeft = timeLeft.Seconds;
            
            // Fires once the remaining time is zero or negative, for example -0:30 or -2:00. The
            // label is left unchanged, and checkLastSync re-reads the sync time on every tick
            // until a newer one is stored.
            if (minuteLeft < 1 && secondLeft < 1)
            {
                checkLastSync();
                return;
            }
             
            // Seconds are padded to two digits, so 3 min 7 s shows as "3.07".
            lblLastSync.Text = string.Format("{0}.{1}", minuteLeft, secondLeft.ToString().PadLeft(2, '0'));
            ERASyncTimer.Interval = 1000;

        }

        /// <summary>
        /// Runs every loader in sequence on the UI thread. It then resets lastRefresh, so the
        /// checkRefresh call shows "0 min ago" and cannot start another reload.
        /// </summary>
        private void loadAllData()
        {
            loadThreats();
            loadEndpoints();
            loadServers();
            loadGroups();
            loadScans();
            loadTemplates();
            loadTemplateAssignment();
            loadTasks();
            LoadDeploymentTasks();
            loadOverview();
            lastRefresh = DateTime.Now;
            checkRefresh();
        }

        /// <summary>
        /// Formats the data age by the largest fitting unit: 90 minutes gives "1 hr ago" and 30
        /// hours gives "1 day ago". Whole minutes must strictly exceed TableRefresh, so with 45 the
        /// reload happens on the first 30-second tick at 46 minutes or more.
        /// </summary>
        private void checkRefresh()
        {
            DateTime now = DateTime.Now;
            TimeSpan diff = now.Subtract(lastRefresh);

            if ((int)diff.TotalMinutes < 60)
            {
                lblLastRefresh.Text = string.Format("{0} min ago", (int)diff.TotalMinutes);
            }
            else if ((int)diff.TotalHours < 24)
            {
                lblLastRefresh.Text = string.Format("{0} hr ago", (int)diff.TotalHours);
            }
            else
            {
                lblLastRefresh.Text = string.Format("{0} day ago", diff.Days);
            }

            if ((int)diff.TotalMinutes > TableRefresh && TableRefresh != 0)
            {
                loadAllData();
            }

            // The interval is reset to 30 seconds on every call, including calls made from
            // loadAllData and the background refresh.
            refreshTimer.Interval = 30000;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Builds a policy editor and shows its generated configuration text in a message box.
            PolicyEditorV5 ed = new PolicyEditorV5();
            ed.Start();
            MessageBox.Show(ed.GetConfig());
        }



        /// <summary>
        /// Only tab index 3 has behaviour: its group tree is collapsed on the first visit. Every
        /// other index falls through to break.
        /// </summary>
        private void TopTabs_SelectedIndexChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {

            int item = TopTabs.SelectedTabPageIndex;
            switch (item)
            {
                case 3:
                    if (firstLoad)
                    {
                        firstLoad = false;
                        treeGroups.CollapseAll();
                    }
                    break;
   
              
                case 0:
                case 1:
                case 2:
                case 4:
                case 5:
                case 6:
                default:
                    break;
            }
            
   
        }

        /// <summary>
        /// ForceInitialize creates the grid views so their saved layouts can be applied. Each file
        /// name is appended directly to Global.LayoutDirectory, so that path must end with a
        /// separator, and the names must match the ones FormClosing writes.
        /// </summary>
        private void ESET_UI_MAIN_Load(object sender, EventArgs e)
        {
            gridConnectedServers.ForceInitialize();
            gridEndpoints.ForceInitialize();
            gridScans.ForceInitialize();
            gridThreats.ForceInitialize();
            if (File.Exists(String.Format("{0}gridConnectedServers.xml", Global.LayoutDirectory)))
            {
                gridConnectedServers.MainView.RestoreLayoutFromXml(String.Format("{0}gridConnectedServers.xml", Global.LayoutDirectory));
            }
            if (File.Exists(String.Format("{0}gridEndpoints.xml", Global.LayoutDirectory)))
            {
                gridEndpoints.MainView.RestoreLayoutFromXml(String.Format("{0}gridEndpoints.xml", Global.LayoutDirectory));

            }
            if (File.Exists(String.Format("{0}gridScans.xml", Global.LayoutDirectory)))
            {
                gridScans.MainView.RestoreLayoutFromXml(String.Format("{0}gridScans.xml", Global.LayoutDirectory));

            }
            if (File.Exists(String.Format("{0}gridThreats.xml", Global.LayoutDirectory)))
            {
                gridThreats.MainView.RestoreLayoutFromXml(String.Format("{0}gridThreats.xml", Global.LayoutDirectory));

            }
            TimeBringToFront.Enabled = true;
        }

        /// <summary>
        /// Creates the layout folder if needed and writes the four grid layouts under the same
        /// names Load reads.
        /// </summary>
        private void ESET_UI_MAIN_FormClosing(object sender, FormClosingEventArgs e)
        {

            if (!Directory.Exists(Global.LayoutDirectory))
                Directory.CreateDirectory(Global.LayoutDirectory);

            gridConnectedServers.MainView.SaveLayoutToXml(String.Format("{0}gridConnectedServers.xml", Global.LayoutDirectory));

            gridEndpoints.MainView.SaveLayoutToXml(String.Format("{0}gridEndpoints.xml", Global.LayoutDirectory));

            gridScans.MainView.SaveLayoutToXml(String.Format("{0}gridScans.xml", Global.LayoutDirectory));

            gridThreats.MainView.SaveLayoutToXml(String.Format("{0}gridThreats.xml", Global.LayoutDirectory));

            // When maximized or minimized, RestoreBounds holds the normal-state bounds, so
            // reopening restores a usable size instead of the maximized or minimized one.
            if (WindowState == FormWindowState.Maximized)
            {
                Properties.Settings.Default.Location = RestoreBounds.Location;
                Properties.Settings.Default.Size = RestoreBounds.Size;
                Properties.Settings.Default.Maximized = true;
                Properties.Settings.Default.Minimized = false;
            }
            else if (WindowState == FormWindowState.Normal)
            {
                Properties.Settings.Default.Location = Location;
                Properties.Settings.Default.Size = Size;
                Properties.Settings.Default.Maximized = false;
                Properties.Settings.Default.Minimized = false;
            }
            else
            {
                Properties.Settings.Default.Location = RestoreBounds.Location;
                Properties.Settings.Default.Size = RestoreBounds.Size;
                Properties.Settings.Default.Maximized = false;
                Properties.Settings.Default.Minimized = true;
            }
            // This is the only Save call in this code, so HideGroups, HideScans, RefreshInterval,
            // Seperator and ShowArchived changes persist only if the form closes through this
            // handler.
            Properties.Settings.Default.Save();
        }

        private void barButtonItem1_ItemClick(object sender, ItemClickEventArgs e)
        {
        }

        /// <summary>
        /// The IsBusy check keeps a second click from starting an overlapping run; the button text
        /// is restored when the worker completes.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            if (!asyncRefresh.IsBusy)
            {
                btnRefresh.Text = "Loading...";
                asyncRefresh.RunWorkerAsync();
            }
        }

        /// <summary>
        /// The threat menu opens only for a right-click on a data row, not on headers, group rows
        /// or empty space.
        /// </summary>
        private void popupThreatsOpen(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
        {
            if (e.MenuType == GridMenuType.Row)
            {
                GridView view = sender as GridView;
                DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo info = view.CalcHitInfo(e.Point);
                if (info.InRow)
                {
                    popupThreats.ShowPopup(Cursor.Position);
                }
            }
        }

        /// <summary>
        /// The view decides the menu: endpoints and servers have their own, and any other view gets
        /// popupTasks.
        /// </summary>
        private void popupOpen(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
        {
            GridView view = (GridView)sender;
            if (e.MenuType == GridMenuType.Row && view.CalcHitInfo(e.Point).InRow)
            {
                (view == gridViewEndpoints ? popupEndpoints : view == gridViewServers ? popupServers : popupTasks).ShowPopup(Cursor.Position);
            }
        }

        /// <summary>
        /// Tab index 1 holds the per-endpoint threat grid; every other tab uses the main threat
        /// grid.
        /// </summary>
        private DevExpress.XtraGrid.Views.Grid.GridView ThreatGrid()
        {
            if (TopTabs.SelectedTabPageIndex == 1)
            {
                return gridViewEndpointThreats;
            }
            return gridViewThreats;
        }

        /// <summary>
        /// Uses the first selected row of whichever threat grid ThreatGrid returns. With no row
        /// selected, indexing [0] throws.
        /// </summary>
        private void barButtonItem13_ItemClick(object sender, ItemClickEventArgs e)
        {

            int selectedRow = ThreatGrid().GetSelectedRows()[0];
            int id = (int)ThreatGrid().GetDataRow(selectedRow)["ThreatID"];
            threatProperties thP = new threatProperties(id);
            thP.ShowDialog();
        }

        private void dropDownThreats_Click(object sender, EventArgs e)
        {
            int selectedRow = ThreatGrid().GetSelectedRows()[0];
            int threatId = (int)ThreatGrid().GetDataRow(selectedRow)["ThreatID"];
            threatProperties threatDialog = new threatProperties(threatId);
            threatDialog.ShowDialog();
        }

        /// <summary>
        /// Runs only on a double-click. It dispatches on the view's Name, and most branches reload
        /// their table after the dialog closes so edits show up. The task and deployment dialogs do
        /// not reload anything.
        /// </summary>
        private void gridDoubleClick(object sender, DevExpress.XtraGrid.Views.Grid.RowClickEventArgs e)
        {
            if (e.Clicks > 1)
            {

                DevExpress.XtraGrid.Views.Grid.GridView grid = (DevExpress.XtraGrid.Views.Grid.GridView)sender;
                DataRow row = grid.GetDataRow(e.RowHandle);
                string gridName = grid.Name;

                // Endpoint-threat rows open the same threat dialog as the main threat grid.
                if (gridName == "gridViewEndpointThreats")
                {
                    gridName = "gridViewThreats";
                }

                switch (gridName)
                {
                    case "gridViewEndpoints":
                        endpointProperties ep = new endpointProperties((int)row["ComputerID"]);
                        ep.ShowDialog();
                        break;
                    case "gridViewServers":
                        int hasConnection = (int)grid.GetDataRow(e.RowHandle)["connected"];
                        // A server not flagged as connected (connected != 1) gets the connection
                        // dialog; a connected one gets its properties dialog.
                        if (hasConnection != 1)
                        {
                            serverConnection sc = new serverConnection((int)row["era_id"]);
                            sc.ShowDialog();
                            loadServers();
                            break;
                        }
                        serverProperties sp = new serverProperties((int)row["era_id"]);
                        sp.ShowDialog();
                        loadServers();
                        break;
                    case "gridViewTemplates":
                        templateCreateEdit tmpEdit = new templateCreateEdit((int)row["templateID"],"");
                        tmpEdit.ShowDialog();
                        loadTemplates();
                        loadTemplateAssignment();
                        break;
                    case "gridViewThreats":
                        threatProperties thP = new threatProperties((int)row["id"]);
                        thP.ShowDialog();
                        loadThreats();
                        break;
                    case "gridViewScans":
                        scanProperties scanP = new scanProperties((int)row["id"]);
                        scanP.ShowDialog();
                        loadScans();
                        break;
                    case "gridViewTasks":
                        taskProperties tP = new taskProperties(row["task_id"].ToString(), (int)row["era_id"]);
                        tP.ShowDialog();
                        break;
                    case "gridViewDeployment":
                        deploymentProperties depP = new deploymentProperties((int)row["id"]);
                        depP.ShowDialog();
                        break;
                    default:
                        break;
                }
            }
        }

        private void popupControlContainer1_Popup(object sender, EventArgs e)
        {
            textClientFilter.Focus();
        }

        /// <summary>
        /// Builds a case-insensitive DataView LIKE filter that always keeps the blank row (ClientID
        /// -1). "[" is escaped before "*" and "%", so brackets added by the later replacements are
        /// not escaped again; for example, "a%b" becomes "a[%]b".
        /// </summary>
        private void textClientFilter_EditValueChanged(object sender, EventArgs e)
        {
            DevExpress.XtraEditors.TextEdit tEdit = (DevExpress.XtraEditors.TextEdit)sender;
            string tLow = tEdit.Text.ToLower();
            Clients.DefaultView.RowFilter = String.Format("ClientID = -1 OR Name LIKE '%{0}%'", tLow.Replace("'", "''").Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]"));
        }

        private void dropDownButton1_Click(object sender, EventArgs e)
        {
            clients_Dropdown_G2Style.ShowDropDown();
        }

        /// <summary>
        /// Looks at the first selected server row. If last_connected is more than an hour old, or
        /// does not parse and so stays DateTime.MinValue, barButtonItem11 is disabled.
        /// </summary>
        private void popupServers_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
        {
            DataRow connectionRow = gridViewServers.GetDataRow(gridViewServers.GetSelectedRows()[0]);
            string lastConnected = connectionRow["last_connected"].ToString();
            DateTime lastConnectedDate = new DateTime();
            DateTime.TryParse(lastConnected, out lastConnectedDate);
            
            DateTime hourAgo = DateTime.Now.Add(new TimeSpan(-1, 0, 0));
            if (lastConnectedDate < hourAgo)
            {
                barButtonItem11.Enabled = false;
            }
            else
            {
                barButtonItem11.Enabled = true;
            }

        }

        /// <summary>
        /// DBCleanup is written to the database at once. Refresh interval, archive flag and
        /// separator only go into Properties.Settings, which are saved when the form closes. A new
        /// refresh interval takes effect on the next checkRefresh.
        /// </summary>
        private void buttonSaveSettings_Click(object sender, EventArgs e)
        {
            ESETLTDB.SetProperty("DBCleanup", comboBoxDBCleanup.SelectedIndex.ToString());
            if (TablesRefreshComboBox.SelectedIndex > -1)
            {
                Properties.Settings.Default.RefreshInterval = TablesRefreshComboBox.SelectedIndex;
                TableRefresh = RefreshInts[TablesRefreshComboBox.SelectedIndex];
            }
            Properties.Settings.Default.ShowArchived = checkBox3.Checked; 
            Global.ShowArchive = checkBox3.Checked;

            String seperatorValue = "\r\n";
            // ListSeparatorComboBox must have a selected item, or ToString is called on null.
            // Items outside the named cases fall back to the current culture's list separator,
            // such as "," in en-US.
            switch (ListSeparatorComboBox.SelectedItem.ToString())
            {
                case ",":
                    seperatorValue = ",";
                    break;
                case ";":
                    seperatorValue = ";";
                    break;
                case "<TAB>":
                    seperatorValue = "\t";
                    break;
                case "New Line":
                    seperatorValue = Environment.NewLine;
                    break;
                case "Space":
                    seperatorValue = " ";
                    break;
                case "Other":
                    seperatorValue = OtherSeparator.Text;
                    break;
                default:
                    seperatorValue = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                    break;
            }

            Properties.Settings.Default.Seperator = seperatorValue;
        }

        /// <summary>
        /// Runs on a worker thread, so it only fetches data and touches no controls. The array
        /// slots must match the order asyncRefresh_RunWorkerCompleted reads them in: 6 is templates
        /// and 7 is assignment, even though 8 is filled first.
        /// </summary>
        private void asyncRefresh_DoWork(object sender, DoWorkEventArgs e)
        {


            DataTable[] dataTables = new DataTable[9];

            dataTables[0] = ESETLTDB.GetClients(currentClient);
            dataTables[1] = ESETLTDB.GetServers();
            dataTables[2] = ESETLTDB.GetGroups();
            dataTables[3] = ESETLTDB.GetThreats(currentClient);
            dataTables[4] = ESETLTDB.GetScans(currentClient);
            dataTables[5] = ESETLTDB.GetTasks(currentClient);
            dataTables[8] = ESETLTDB.GetDeploymentTasks();
            // One row per template, with its name and the comma-joined names of the groups it is
            // assigned to, ordered by sub_priority, priority and template ID.
            dataTables[6] = ESETLTDB.LtQuery("SELECT template_id AS templateID, priority, (SELECT template_name FROM plugin_eset_ra_template WHERE template_id = templateID) AS template_name, ( SELECT GROUP_CONCAT(mastergroups.Name) FROM mastergroups WHERE mastergroups.GroupID IN (SELECT plugin_eset_ra_group.group_id FROM plugin_eset_ra_group WHERE template_id= templateID)) AS groups FROM plugin_eset_ra_template GROUP BY templateID  ORDER BY sub_priority,priority, templateID").Tables[0];
            // Left joins each group assignment to its group and template, so an assignment whose
            // group or template row is missing still appears, with nulls.
            dataTables[7] = ESETLTDB.LtQuery("SELECT plugin_eset_ra_template.template_name, plugin_eset_ra_template.template_id, plugin_eset_ra_group_1.priority, plugin_eset_ra_group_1.sub_priority, mastergroups.GroupID AS group_id, mastergroups.ParentID, mastergroups.Name AS group_name FROM labtech.plugin_eset_ra_group plugin_eset_ra_group_1 LEFT OUTER JOIN labtech.mastergroups ON plugin_eset_ra_group_1.group_id = mastergroups.GroupID LEFT OUTER JOIN labtech.plugin_eset_ra_template ON plugin_eset_ra_group_1.template_id = plugin_eset_ra_template.template_id ORDER BY plugin_eset_ra_group_1.priority,plugin_eset_ra_group_1.sub_priority").Tables[0];

            e.Result = dataTables;
           
        }

        /// <summary>
        /// Runs back on the UI thread. On error it logs and resets the button, leaving the previous
        /// tables bound. EndpointThreats and Clients are not refreshed here, while the overview is
        /// reloaded through loadOverview.
        /// </summary>
        private void asyncRefresh_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                ELog.Send("Error refreshing ESET Dashboard: {0}", e.Error.Message);
                btnRefresh.Text = "Refresh";
                return;
            }
            DataTable[] dataTables = (DataTable[])e.Result;
            Endpoints = dataTables[0];
            allServers = dataTables[1];
            Groups = dataTables[2];
            Threats = dataTables[3];
            Scans = dataTables[4];
            Tasks = dataTables[5];
            Templates = dataTables[6];
            Assignment = dataTables[7];
            DeploymentTasks = dataTables[8];
            gridEndpoints.DataSource = Endpoints;
            gridConnectedServers.DataSource = allServers;
            treeGroups.DataSource = Groups;
            gridThreats.DataSource = Threats;
            gridScans.DataSource = Scans;
            gridTasks.DataSource = Tasks;
            gridTemplates.DataSource = Templates;
            gridTemplateAssignment.DataSource = Assignment;
            gridDeployment.DataSource = DeploymentTasks;
            lastRefresh = DateTime.Now;
            checkRefresh();
            loadOverview();
            btnRefresh.Text = "Refresh";
        }

        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            checkRefresh();
        }

        /// <summary>
        /// Starts a sync immediately through ESETLTSync.Syncronize; the countdown label only
        /// updates once checkLastSync reads a newer LastERASync.
        /// </summary>
        private void pictureBox2_Click(object sender, EventArgs e)
        {
            ESETLTSync syncItem = new ESETLTSync();
            syncItem.Syncronize();
        }

        private void statusStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        /// <summary>
        /// Builds a new bold Font from the current one each time the mouse enters; MouseLeave swaps
        /// it back to regular.
        /// </summary>
        private void btnRefresh_MouseEnter(object sender, EventArgs e)
        {
            Button btnSender = (Button)sender;
             btnSender.Font = new Font(btnSender.Font, FontStyle.Bold);  
        }

        private void btnRefresh_MouseLeave(object sender, EventArgs e)
        {
            Button btnSender = (Button)sender;
            btnSender.Font = new Font(btnSender.Font, FontStyle.Regular);  
        }

        private void xtraTabPage3_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Gives every group tree node the same image, index 0.
        /// </summary>
        private void treeGroups_GetStateImage(object sender, DevExpress.XtraTreeList.GetStateImageEventArgs e)
        {
            e.NodeImageIndex = 0;
        }

        private void gridConnectedServers_Click(object sender, EventArgs e)
        {

        }

        private void button3_Click(object sender, EventArgs e)
        {
            // The two .sql values are placed into the IN list as they are, so they must already be
            // valid SQL literals.
            ESETLTDB.LtQuery(String.Format("DELETE FROM roledefinitions WHERE RoleDetectionGuid IN ({0},{1})", SOLVERENRoles.Endpoints.sql, SOLVERENRoles.Servers.sql));
            SOLVERENRoles.CheckRoleDefinitions();

        }

        private void button4_Click(object sender, EventArgs e)
        {
            ESETLTSync lt = new ESETLTSync();
            lt.Syncronize(); 
        }

        //Button Proxies

        #region Button Proxies
        private void simpleButton5_Click(object sender, EventArgs e)
        {
            // Each handler in this region just performs a click on a bar or menu item, so the
            // action itself lives only in that item's handler.
            btnEndpointProperties.PerformClick();
        }

        private void simpleButton3_Click(object sender, EventArgs e)
        {
            btnEndpointScan.PerformClick();
        }

        private void simpleButton4_Click(object sender, EventArgs e)
        {
            btnEndpointUpdate.PerformClick();
        }

        private void simpleButton9_Click(object sender, EventArgs e)
        {
            barButtonItem11.PerformClick();
        }

        private void simpleButton11_Click(object sender, EventArgs e)
        {
            barButtonItem12.PerformClick();
        }

        private void simpleButton10_Click(object sender, EventArgs e)
        {
            barButtonItem19.PerformClick();
        }

        private void simpleButton12_Click(object sender, EventArgs e)
        {
            barButtonItem22.PerformClick();
        }


        private void simpleButton6_Click(object sender, EventArgs e)
        {
            barButtonItemGroupsLTScreen.PerformClick();
        }

        private void simpleButton8_Click(object sender, EventArgs e)
        {
            barButtonItem9.PerformClick();
        }

        private void simpleButton26_Click(object sender, EventArgs e)
        {
            barButtonItem10.PerformClick();
        }

        private void simpleButton7_Click(object sender, EventArgs e)
        {
            // Expand All and Collapse All for the group tree.
            treeGroups.ExpandAll();
        }

        private void simpleButton13_Click(object sender, EventArgs e)
        {
            treeGroups.CollapseAll();
        }

     
        private void simpleButton15_Click(object sender, EventArgs e)
        {
            barLargeButtonItem2.PerformClick();
        }

        private void simpleButton16_Click(object sender, EventArgs e)
        {
            barButtonItem8.PerformClick();
        }

        private void simpleButton14_Click(object sender, EventArgs e)
        {
            barButtonItem7.PerformClick();
        }

        private void simpleButton17_Click(object sender, EventArgs e)
        {
            barButtonItem18.PerformClick();
        }

        private void simpleButton18_Click(object sender, EventArgs e)
        {
            barButtonItem6.PerformClick();
        }

        private void simpleButton19_Click(object sender, EventArgs e)
        {
            barButtonItem17.PerformClick();
        }

        private void simpleButton27_Click(object sender, EventArgs e)
        {
            barButtonItem24.PerformClick();
        }

        private void simpleButton28_Click(object sender, EventArgs e)
        {
            barButtonItem25.PerformClick();
        }

        private void simpleButton20_Click(object sender, EventArgs e)
        {
            barButtonItem13.PerformClick();
        }

        private void simpleButton21_Click(object sender, EventArgs e)
        {
            barButtonItem14.PerformClick();
        }

        private void simpleButton22_Click(object sender, EventArgs e)
        {
            barButtonItem99.PerformClick();
        }
        private void simpleButton23_Click(object sender, EventArgs e)
        {
            barButtonItem23.PerformClick();
        }

        private void simpleButton24_Click(object sender, EventArgs e)
        {
            barButtonItem16.PerformClick();
        }

        private void simpleButton25_Click(object sender, EventArgs e)
        {
            barButtonItem15.PerformClick();
        }
        #endregion


        /// <summary>
        /// The new value is kept in Settings, written when the form closes; the groups are reloaded
        /// and the tree is expanded again afterwards.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            Properties.Settings.Default.HideGroups = checkBox1.Checked;

            loadGroups();
            treeGroups.ExpandAll();
        }

        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            // The scan grid is reloaded and then redrawn with RefreshDataSource so the HideScans
            // change shows at once.
            Properties.Settings.Default.HideScans = checkBox2.Checked;
            loadScans();
            gridScans.RefreshDataSource();
        }

        /// <summary>
        /// Group rows in the assignment grid can never be collapsed.
        /// </summary>
        private void gridViewTemplateAssignment_GroupRowCollapsing(object sender, DevExpress.XtraGrid.Views.Base.RowAllowEventArgs e)
        {
            e.Allow = false;
        }

        private void gridViewTemplateAssignment_CustomDrawGroupRow(object sender, DevExpress.XtraGrid.Views.Base.RowObjectCustomDrawEventArgs e)
        {
        }

        /// <summary>
        /// Yes saves the pending assignment and No reloads it from the database, throwing away the
        /// edits. Either way the flag is reset and, since e.Cancel is never set, the tab switch
        /// goes ahead.
        /// </summary>
        private void xtraTabControl1_Selecting(object sender, DevExpress.XtraTab.TabPageCancelEventArgs e)
        {
            if (!assignmentSaved)
            {
                DialogResult answer = MessageBox.Show("Do you want to save the updated policy assignment?", "Confirm", MessageBoxButtons.YesNo);
                if (answer == DialogResult.Yes)
                {
                    saveAssignment();
                }
                else
                {
                    loadTemplateAssignment();
                }
                assignmentSaved = true;
            }
            

        }

        /// <summary>
        /// Same prompt as xtraTabControl1_Selecting, for the top-level tabs; the switch is never
        /// cancelled.
        /// </summary>
        private void TopTabs_Selecting(object sender, DevExpress.XtraTab.TabPageCancelEventArgs e)
        {
            if (!assignmentSaved)
            {
                DialogResult answer = MessageBox.Show("Do you want to save the updated policy assignment?", "Confirm", MessageBoxButtons.YesNo);
                if (answer == DialogResult.Yes)
                {
                    saveAssignment();
                }
                else
                {
                    loadTemplateAssignment();
                }
                assignmentSaved = true;
            }
            
        }
    }
}
