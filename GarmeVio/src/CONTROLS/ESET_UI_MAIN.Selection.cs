/*
 * Drives the main window: it enables toolbar buttons from grid and tree selections, fills the
 * endpoint-threat grid from the endpoint selection, and checks one selected endpoint for duplicate
 * reporting. It also keeps a shared log filter string that the count, last-7 and date-range menu
 * items write and FilterLogs turns into a caption and a reload, and it maps the navigation tree's
 * node-id path onto tab pages after querying the plugins table. A BackgroundWorker syncs one ERA
 * on a worker thread. DoWork gathers text in the shared msgs list, ProgressChanged shows progress
 * tagged -5, and RunWorkerCompleted shows the gathered messages on the UI thread.
 */
namespace GarmeVio.CONTROLS
{
    using System;
    using System.Data;
    using System.Linq;
    using GarmeVio.Forms.Actions;

    public partial class ESET_UI_MAIN : System.Windows.Forms.Form
    {
        /// <summary>
        /// Rebuilds EndpointThreats as the Threats rows whose mac_address matches any selected
        /// endpoint row, then binds it to the threat grid. It is called from GridSelectionChanged
        /// each time the endpoint selection is not empty, so the threat grid always follows the
        /// current selection.
        /// </summary>
        private void LoadEndpointThreats()
        {
            // GetSelectedRows returns grid row handles, not indexes into the bound table, so each
            // handle must be resolved through GetDataRow before its column can be read.
            int[] selectedRows = this.gridViewEndpoints.GetSelectedRows();
            System.Collections.Generic.List<string> macs = new System.Collections.Generic.List<string>();
            foreach (int rowHandle in selectedRows)
            {
                System.Data.DataRow dataRow = this.gridViewEndpoints.GetDataRow(rowHandle);
                // Every selected row must carry a mac_address column; the value is compared as a
                // string, so it has to match the Threats column text exactly, for example the same
                // case and the same separators.
                macs.Add(dataRow["mac_address"].ToString());
            }
            // Scans every Threats row and keeps those whose mac_address appears in the collected
            // list. Duplicate MACs in the list are harmless because Contains only tests
            // membership.
            System.Collections.Generic.IEnumerable<System.Data.DataRow> matchingRows = this.Threats.Rows.Cast<System.Data.DataRow>().Where(myRow => macs.Contains(myRow["mac_address"].ToString()));
            // CopyToDataTable throws on a sequence with no rows, so an empty match falls back to
            // Clone, which copies only the columns. The grid then shows the threat columns with no
            // rows instead of failing.
            this.EndpointThreats = matchingRows.Any() ? matchingRows.CopyToDataTable() : this.Threats.Clone();
            this.gridEndpointThreats.DataSource = this.EndpointThreats;
        }

        /// <summary>
        /// One handler is shared by several grid views and tells them apart by view Name, so
        /// renaming a view in the designer silently drops it out of this switch. Each case applies
        /// the same pattern: no selection disables that grid's actions, while some actions are
        /// allowed only for a single row.
        /// </summary>
        private void GridSelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            DevExpress.XtraGrid.Views.Grid.GridView gridView = (DevExpress.XtraGrid.Views.Grid.GridView)sender;
            int selectedCount = gridView.SelectedRowsCount;
            // These two flags drive every case below: zero rows disables, one row enables
            // everything, and more than one row enables only the actions that accept several rows.
            bool hasSelection = selectedCount > 0;
            bool multipleSelected = selectedCount > 1;
            string viewName = gridView.Name;
            switch (viewName)
            {
                case "gridViewEndpoints":
                    if (hasSelection)
                    {
                        this.simpleButton3.Enabled = true;
                        this.simpleButton4.Enabled = true;
                        // The threats are reloaded before the single-row checks, so the threat
                        // grid is updated for multi-row selections as well.
                        this.LoadEndpointThreats();
                        // With several endpoints selected, the alert panel is left exactly as the
                        // last single selection set it.
                        if (multipleSelected)
                        {
                            this.simpleButton5Primary.Enabled = false;
                        }
                        else
                        {
                            this.simpleButton5Primary.Enabled = true;
                            // Reads the multiple_era_check text of the one selected endpoint; it
                            // is taken from GetSelectedRows()[0], which is safe here only because
                            // this branch runs when exactly one row is selected.
                            string eraCheck = this.gridViewEndpoints.GetDataRow(this.gridViewEndpoints.GetSelectedRows()[0])["multiple_era_check"].ToString();
                            int[] eraIds = Functions.SplitStringIntoInts(eraCheck);
                            System.Collections.Generic.List<int> seenIds = new System.Collections.Generic.List<int>();
                            System.Collections.Generic.List<int> distinctIds = new System.Collections.Generic.List<int>();
                            bool duplicateId = false;
                            // The duplicate check runs only when more than two ids come back; with
                            // two or fewer the alert panel is hidden. Trace [3,3,0]: the count is
                            // 3, the zero is skipped, the second 3 sets duplicateId, and
                            // distinctIds is [3], so the MAC message is shown. With [1,2,5],
                            // distinctIds has three entries, so the server message wins.
                            if (eraIds.Length > 2)
                            {
                                foreach (int id in eraIds)
                                {
                                    // Zero ids are skipped entirely, so they neither count as
                                    // duplicates nor as extra servers.
                                    if (id != 0)
                                    {
                                        if (seenIds.Contains(id))
                                        {
                                            duplicateId = true;
                                        }
                                        else
                                        {
                                            distinctIds.Add(id);
                                        }
                                        // seenIds keeps every non-zero id, including repeats,
                                        // while distinctIds keeps each id once; only distinctIds'
                                        // size decides the multiple-servers case.
                                        seenIds.Add(id);
                                    }
                                }
                                // More than one distinct id takes priority over a repeated id, so
                                // a list with both shows only the server message.
                                bool multipleServers = distinctIds.Count > 1;
                                if (multipleServers)
                                {
                                    this.label17.Text = "Multiple servers are reporting the same endpoint.";
                                }
                                else
                                {
                                    if (duplicateId)
                                    {
                                        this.label17.Text = "Multiple endpoints are reporting the same MAC address.";
                                    }
                                }
                                // The panel becomes visible whenever the more-than-two test
                                // passed, even if neither message branch changed label17 this
                                // time.
                                this.EndpointAlertPanel.Visible = true;
                            }
                            else
                            {
                                this.EndpointAlertPanel.Visible = false;
                            }
                        }
                    }
                    else
                    {
                        // With no endpoint selected, the threat grid is rebound to an empty copy
                        // of the Threats columns, so no threats from an earlier selection stay on
                        // screen.
                        this.EndpointThreats = this.Threats.Clone();
                        this.gridEndpointThreats.DataSource = this.EndpointThreats;
                        this.simpleButton3.Enabled = false;
                        this.simpleButton4.Enabled = false;
                        this.simpleButton5Primary.Enabled = false;
                    }
                    break;
                // Server actions all need exactly one server row; any other count disables all
                // four buttons.
                case "gridViewServers":
                    if (hasSelection)
                    {
                        if (multipleSelected)
                        {
                            this.simpleButton9Primary.Enabled = false;
                            this.simpleButton10.Enabled = false;
                            this.simpleButton11.Enabled = false;
                            this.simpleButton12.Enabled = false;
                        }
                        else
                        {
                            this.simpleButton9Primary.Enabled = true;
                            this.simpleButton10.Enabled = true;
                            this.simpleButton11.Enabled = true;
                            this.simpleButton12.Enabled = true;
                        }
                    }
                    else
                    {
                        this.simpleButton9Primary.Enabled = false;
                        this.simpleButton10.Enabled = false;
                        this.simpleButton11.Enabled = false;
                        this.simpleButton12.Enabled = false;
                    }
                    break;
                // In the templates grid, simpleButton18 is the only action that stays enabled for
                // several rows; the other four need exactly one.
                case "gridViewTemplates":
                    if (hasSelection)
                    {
                        if (multipleSelected)
                        {
                            this.simpleButton18.Enabled = true;
                            this.simpleButton14.Enabled = false;
                            this.simpleButton19.Enabled = false;
                            this.simpleButton27.Enabled = false;
                            this.simpleButton17.Enabled = false;
                        }
                        else
                        {
                            this.simpleButton14.Enabled = true;
                            this.simpleButton18.Enabled = true;
                            this.simpleButton19.Enabled = true;
                            this.simpleButton27.Enabled = true;
                            this.simpleButton17.Enabled = true;
                        }
                    }
                    else
                    {
                        this.simpleButton14.Enabled = false;
                        this.simpleButton18.Enabled = false;
                        this.simpleButton19.Enabled = false;
                        this.simpleButton27.Enabled = false;
                        this.simpleButton17.Enabled = false;
                    }
                    break;
                // The threats, scans and tasks grids follow one rule: the Primary button needs
                // exactly one row, while the second button accepts one or more.
                case "gridViewThreats":
                    if (hasSelection)
                    {
                        if (multipleSelected)
                        {
                            this.simpleButton20Primary.Enabled = false;
                            this.simpleButton21.Enabled = true;
                        }
                        else
                        {
                            this.simpleButton20Primary.Enabled = true;
                            this.simpleButton21.Enabled = true;
                        }
                    }
                    else
                    {
                        this.simpleButton20Primary.Enabled = false;
                        this.simpleButton21.Enabled = false;
                    }
                    break;
                case "gridViewScans":
                    if (hasSelection)
                    {
                        if (multipleSelected)
                        {
                            this.simpleButton22Primary.Enabled = false;
                            this.simpleButton23.Enabled = true;
                        }
                        else
                        {
                            this.simpleButton22Primary.Enabled = true;
                            this.simpleButton23.Enabled = true;
                        }
                    }
                    else
                    {
                        this.simpleButton22Primary.Enabled = false;
                        this.simpleButton23.Enabled = false;
                    }
                    break;
                case "gridViewTasks":
                    if (hasSelection)
                    {
                        if (multipleSelected)
                        {
                            this.simpleButton24Primary.Enabled = false;
                            this.simpleButton25.Enabled = true;
                        }
                        else
                        {
                            this.simpleButton24Primary.Enabled = true;
                            this.simpleButton25.Enabled = true;
                        }
                    }
                    else
                    {
                        this.simpleButton24Primary.Enabled = false;
                        this.simpleButton25.Enabled = false;
                    }
                    break;
                // In the deployment grid, simpleButton29 and simpleButton1 accept any non-empty
                // selection; simpleButton30 needs exactly one row.
                case "gridViewDeployment":
                    if (hasSelection)
                    {
                        if (multipleSelected)
                        {
                            this.simpleButton29.Enabled = true;
                            this.simpleButton30.Enabled = false;
                            this.simpleButton1.Enabled = true;
                        }
                        else
                        {
                            this.simpleButton29.Enabled = true;
                            this.simpleButton30.Enabled = true;
                            this.simpleButton1.Enabled = true;
                        }
                    }
                    else
                    {
                        this.simpleButton29.Enabled = false;
                        this.simpleButton30.Enabled = false;
                        this.simpleButton1.Enabled = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Opens the date dialog modally and, only on OK with a valid range, stores the range as a
        /// start|end string in Global.LogFilter for FilterLogs to split.
        /// </summary>
        private void barButtonDate_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DateFilter dateFilter = new DateFilter();
            System.Windows.Forms.DialogResult result = dateFilter.ShowDialog();
            System.DateTime startDate = dateFilter.date1;
            System.DateTime endDate = dateFilter.date2;
            // Both dates must have been set above DateTime.MinValue, and the end must be strictly
            // later than the start. A cancelled dialog, an unset date, or equal start and end
            // dates leave the current filter unchanged.
            bool validRange = result == System.Windows.Forms.DialogResult.OK && startDate > System.DateTime.MinValue && endDate > System.DateTime.MinValue && endDate > startDate;
            if (validRange)
            {
                // The "d" short-date format uses the current culture, and FilterLogs parses it
                // back with DateTime.TryParse under the same culture. A pipe between the dates
                // marks this value as a range rather than a count.
                Global.LogFilter = string.Format("{0}|{1}", startDate.ToString("d"), endDate.ToString("d"));
                this.FilterLogs(true);
            }
        }

        /// <summary>
        /// Opens the drop-down that holds the count, last-7 and date-range filter items.
        /// </summary>
        private void dropDownButton2_Click(object sender, EventArgs e)
        {
            this.filter_Dropdown_G2Style.ShowDropDown();
        }

        /// <summary>
        /// Turns Global.LogFilter into the drop-down caption, copies it into the user settings when
        /// it changed, and reloads all data when refresh is true. The filter is either "start|end"
        /// for a date range or a single token such as "50", "100", "500", "1000" or "7".
        /// </summary>
        private void FilterLogs(bool refresh = true)
        {
            string[] parts = Global.LogFilter.Split('|');
            // Only a changed value is written to the settings property; whether it is saved to
            // disk is not decided here.
            bool changed = Global.LogFilter != GarmeVio.Properties.Settings.Default.FilterLogs;
            if (changed)
            {
                GarmeVio.Properties.Settings.Default.FilterLogs = Global.LogFilter;
            }
            // Any value containing a pipe splits into two or more parts and is treated as a date
            // range. A count such as "500" gives one part.
            bool isDateRange = parts.Length > 1;
            if (isDateRange)
            {
                System.DateTime startDate = default(System.DateTime);
                // TryParse results are not checked; a part that fails to parse leaves
                // default(DateTime) in the caption.
                System.DateTime.TryParse(parts[0], out startDate);
                System.DateTime endDate = default(System.DateTime);
                System.DateTime.TryParse(parts[1], out endDate);
                this.filter_Dropdown_G2Style.Text = $"Filter Logs:\r\n{startDate.ToString("d")} - {endDate.ToString("d")}";
            }
            else
            {
                // "7" is the one token shown as days; every other single value is shown as "Last
                // N", for example "Last 500".
                bool isLastSevenDays = Global.LogFilter == "7";
                if (isLastSevenDays)
                {
                    this.filter_Dropdown_G2Style.Text = "Filter Logs:\r\nLast 7 Days";
                }
                else
                {
                    this.filter_Dropdown_G2Style.Text = $"Filter Logs:\r\nLast {Global.LogFilter}";
                }
            }
            if (refresh)
            {
                // loadAllData runs after the caption and setting are updated, so the reload sees
                // the new filter.
                this.loadAllData();
            }
        }

        /// <summary>
        /// Each preset item stores its token in the shared filter and reloads at once; only "7" is
        /// treated as days by FilterLogs.
        /// </summary>
        private void barButton50_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Global.LogFilter = "50";
            this.FilterLogs(true);
        }

        private void barButton100_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Global.LogFilter = "100";
            this.FilterLogs(true);
        }

        private void barButton500_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Global.LogFilter = "500";
            this.FilterLogs(true);
        }

        private void barButton1000_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Global.LogFilter = "1000";
            this.FilterLogs(true);
        }

        private void barButtonLast7_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Global.LogFilter = "7";
            this.FilterLogs(true);
        }

        private void checkBox3_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The group action buttons need at least one selected tree node, and they accept several.
        /// </summary>
        private void treeGroups_SelectionChanged(object sender, EventArgs e)
        {
            bool hasSelection = this.treeGroups.Selection.Count > 0;
            if (hasSelection)
            {
                this.simpleButton6Primary.Enabled = true;
                this.simpleButton8.Enabled = true;
                this.simpleButton26.Enabled = true;
            }
            else
            {
                this.simpleButton6Primary.Enabled = false;
                this.simpleButton8.Enabled = false;
                this.simpleButton26.Enabled = false;
            }
        }

        /// <summary>
        /// One-shot timer: the form is raised once and the timer disables itself, so later ticks do
        /// nothing until it is enabled again.
        /// </summary>
        private void TimeBringToFront_Tick(object sender, EventArgs e)
        {
            this.BringToFront();
            this.TimeBringToFront.Enabled = false;
        }

        /// <summary>
        /// Shows the license report modally; this window waits until it closes.
        /// </summary>
        private void btnLicenseReport_Click(object sender, EventArgs e)
        {
            LicenseReport licenseReport = new LicenseReport();
            licenseReport.ShowDialog();
        }

        /// <summary>
        /// Walks from the focused node up to the root, collecting node Ids, then reverses them so
        /// path[0] is the top-level node and later entries go deeper. Example: focusing Id 6 under
        /// 5 under 0 gives [0,5,6]. That path selects left tab 0, top tab 4 and then policy tab 0
        /// if the older plugin check passes.
        /// </summary>
        private void treeList2_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            bool walking = true;
            System.Collections.Generic.List<int> path = new System.Collections.Generic.List<int>();
            DevExpress.XtraTreeList.Nodes.TreeListNode node = this.treeList2.FocusedNode;
            // The handler assumes a focused node exists; node.Id is read before any null check.
            int focusedId = node.Id;
            ELog.Send(focusedId.ToString());
            while (walking)
            {
                // The root's own Id is added before the loop ends, so the path always has at least
                // one entry and path[0] below can always be read.
                bool isRoot = node.ParentNode == null;
                if (isRoot)
                {
                    path.Add(node.Id);
                    walking = false;
                    break;
                }
                path.Add(node.Id);
                node = node.ParentNode;
            }
            path.Reverse();
            // The Ids are joined without a separator, so [0,5,6] is logged as "056".
            ELog.Send(string.Join("", path.ConvertAll((int i) => i.ToString()).ToArray()));
            // The switch relies on fixed node Ids from the tree's design: 0 is the main section,
            // 11 deployment, 12 reports and 13 another left tab. Ids not listed leave the tabs
            // unchanged.
            switch (path[0])
            {
                case 0:
                    {
                        this.LeftNavTabs.SelectedTabPageIndex = 0;
                        // Focusing the section node itself, with no child, opens the first top
                        // tab.
                        bool noChildSelected = path.Count < 2;
                        if (noChildSelected)
                        {
                            this.TopTabs.SelectedTabPageIndex = 0;
                        }
                        else
                        {
                            // Child node Ids map to top tab indexes that are not in order: 8 opens
                            // tab 6 and 9 opens tab 5.
                            switch (path[1])
                            {
                                case 1:
                                    this.TopTabs.SelectedTabPageIndex = 0;
                                    break;
                                case 2:
                                    this.TopTabs.SelectedTabPageIndex = 1;
                                    break;
                                case 3:
                                    this.TopTabs.SelectedTabPageIndex = 2;
                                    break;
                                case 4:
                                    this.TopTabs.SelectedTabPageIndex = 3;
                                    break;
                                case 5:
                                    {
                                        // Any enabled row for the older plugin named in the query
                                        // blocks the policy tabs and only shows a message, leaving
                                        // the current tab selected.
                                        System.Data.DataTable oldPlugin = ESETLTDB.LtQuery("SELECT Enable FROM plugins WHERE Name='SOLVEREN Remote Plugin' AND Enable=1").Tables[0];
                                        bool oldPluginEnabled = oldPlugin.Rows.Count > 0;
                                        if (oldPluginEnabled)
                                        {
                                            System.Windows.Forms.MessageBox.Show("An older, incompatible SOLVEREN Plugin was detected and is currently enabled. Please disable the old plugin before attempting updates to SOLVEREN Policies");
                                        }
                                        else
                                        {
                                            this.TopTabs.SelectedTabPageIndex = 4;
                                            // Node 5 with no deeper child opens the first policy
                                            // tab; children 6 and 7 choose policy tab 0 or 1.
                                            bool noPolicySelected = path.Count < 3;
                                            if (noPolicySelected)
                                            {
                                                this.PolicyTabs.SelectedTabPageIndex = 0;
                                            }
                                            else
                                            {
                                                switch (path[2])
                                                {
                                                    case 6:
                                                        this.PolicyTabs.SelectedTabPageIndex = 0;
                                                        break;
                                                    case 7:
                                                        this.PolicyTabs.SelectedTabPageIndex = 1;
                                                        break;
                                                }
                                            }
                                        }
                                        break;
                                    }
                                case 8:
                                    this.TopTabs.SelectedTabPageIndex = 6;
                                    break;
                                case 9:
                                    this.TopTabs.SelectedTabPageIndex = 5;
                                    break;
                                case 10:
                                    this.TopTabs.SelectedTabPageIndex = 7;
                                    break;
                            }
                        }
                        break;
                    }
                case 11:
                    {
                        // Deployment opens only when the plugin row exists, its first column is
                        // "1" and its second column is "1"; each failed check shows its own
                        // message and leaves the tabs unchanged. The checks compare column text,
                        // so a value such as "True" also counts as not enabled.
                        System.Data.DataTable deploymentPlugin = ESETLTDB.LtQuery("SELECT Enable,RemoteAgent FROM plugins WHERE Name='SOLVEREN Remote Administrator V2 - Deployment'").Tables[0];
                        bool pluginMissing = deploymentPlugin.Rows.Count < 1;
                        if (pluginMissing)
                        {
                            System.Windows.Forms.MessageBox.Show("To enable deployment,\nplease add the 'SOLVEREN Remote Administrator V2 - Deployment' plugin to LabTech");
                        }
                        else
                        {
                            // Rows[0] is read only after the row-count check, so the index cannot
                            // be out of range here.
                            bool pluginDisabled = deploymentPlugin.Rows[0][0].ToString() != "1";
                            if (pluginDisabled)
                            {
                                System.Windows.Forms.MessageBox.Show("To enable deployment,\nplease enable the 'SOLVEREN Remote Administrator V2 - Deployment' plugin from the LabTech Plugin Manager");
                            }
                            else
                            {
                                bool noRemoteAgent = deploymentPlugin.Rows[0][1].ToString() != "1";
                                if (noRemoteAgent)
                                {
                                    System.Windows.Forms.MessageBox.Show("It looks like the SOLVEREN Deployment plugin is installed and enabled\nbut it was not installed with the \"Remote Agent\" option selected.\nPlease enable the plugin for Remote Agents and try again");
                                }
                                else
                                {
                                    this.LeftNavTabs.SelectedTabPageIndex = 1;
                                }
                            }
                        }
                        break;
                    }
                // Opens the reports tab and shows green OK or red Missing for the report directory
                // and for the definitions report file.
                case 12:
                    this.LeftNavTabs.SelectedTabPageIndex = 2;
                    this.lblLTShare.Text = System.IO.Directory.Exists(Global.ReportDirectory) ? "OK" : "Missing";
                    this.lblLTShare.ForeColor = System.IO.Directory.Exists(Global.ReportDirectory) ? System.Drawing.Color.Green : System.Drawing.Color.Red;
                    this.lblESETReports.Text = System.IO.File.Exists(Global.ReportDirectory + "SOLVEREN_Definitions.rpt") ? "OK" : "Missing";
                    this.lblESETReports.ForeColor = System.IO.File.Exists(Global.ReportDirectory + "SOLVEREN_Definitions.rpt") ? System.Drawing.Color.Green : System.Drawing.Color.Red;
                    break;
                case 13:
                    this.LeftNavTabs.SelectedTabPageIndex = 5;
                    break;
            }
        }

        /// <summary>
        /// Runs on a worker thread, so it touches no controls directly: progress goes through
        /// ReportProgress, and results go into msgs, which RunWorkerCompleted reads on the UI
        /// thread. The argument must be an object[] holding the ERA id as an int and its display
        /// name as a string.
        /// </summary>
        private void BackgroundEraSync_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                // msgs is cleared at the start of each run, so RunWorkerCompleted shows only this
                // run's messages. Any failure below, including a bad argument cast, is caught at
                // the end and added as text.
                this.msgs.Clear();
                System.ComponentModel.BackgroundWorker backgroundWorker = (System.ComponentModel.BackgroundWorker)sender;
                object[] args = e.Argument as object[];
                int eraId = (int)args[0];
                string eraName = (string)args[1];
                SOLVERENMeld meld = new SOLVERENMeld();
                using (ERA era = new ERA(eraId))
                {
                    // Both progress events use -5 as the percentage, a tag that ProgressChanged
                    // checks for, and prefix the ERA name. ReportProgress needs
                    // WorkerReportsProgress set on this worker, or it throws.
                    era.OnProgressUpdate += delegate (string progress)
                    {
                        backgroundWorker.ReportProgress(-5, "Sync Progress: " + eraName + Environment.NewLine + progress);
                    };
                    meld.OnProgressUpdate += delegate (string progress)
                    {
                        backgroundWorker.ReportProgress(-5, "Sync Progress: " + eraName + Environment.NewLine + progress);
                    };
                    // A false SyncCheck means another sync is running, so this run does nothing
                    // except add the already-synchronizing message.
                    bool syncAvailable = era.SyncCheck();
                    if (syncAvailable)
                    {
                        try
                        {
                            // The flag is set before connecting and cleared in finally, so it is
                            // released even when a sync step throws. The exception still reaches
                            // the outer catch and becomes a message.
                            era.SetSyncCheck(true);
                            bool connected = era.isConnected;
                            if (connected)
                            {
                                // The sync steps run in a fixed order: endpoints, then scans,
                                // threats, tasks and licenses. meld.UpdateEra runs last, after the
                                // ERA data is in. "Sync Successful" is added only if every step
                                // returns without throwing.
                                era.syncEndpoints();
                                era.syncScans(-1);
                                era.syncThreats(-1);
                                era.SyncTasks(0);
                                era.syncLicenses();
                                meld.UpdateEra(era);
                                this.msgs.Add("Sync Successful");
                            }
                            else
                            {
                                this.msgs.Add("Connection Failed.");
                            }
                        }
                        finally
                        {
                            era.SetSyncCheck(false);
                        }
                    }
                    else
                    {
                        this.msgs.Add("This ERA is already synchronizing from the LT Server or another Control Center instance. (Restart the LT DB agent to force)");
                    }
                }
            }
            catch (Exception ex)
            {
                this.msgs.Add(ex.Message);
            }
        }

        /// <summary>
        /// Only progress tagged -5 is shown in the status button; reports with any other percentage
        /// are ignored.
        /// </summary>
        private void BackgroundEraSync_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            bool isSyncProgress = e.ProgressPercentage == -5;
            if (isSyncProgress)
            {
                this.ButtonStatus.Text = e.UserState.ToString();
            }
        }

        /// <summary>
        /// Shows all collected messages in one box, one per line, then clears the status text. An
        /// empty list only clears the status.
        /// </summary>
        private void BackgroundEraSync_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            bool hasMessages = this.msgs.Count > 0;
            if (hasMessages)
            {
                System.Windows.Forms.MessageBox.Show(string.Join(Environment.NewLine, this.msgs.ToArray()));
            }
            this.ButtonStatus.Text = "";
        }

        /// <summary>
        /// Stores the chosen filter index in the settings before refreshing. If a refresh is
        /// already running no new one starts, because RunWorkerAsync throws on a busy worker; that
        /// running refresh may not pick up the new index.
        /// </summary>
        private void ComboEndpointFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            GarmeVio.Properties.Settings.Default.EndpointFilter = this.ComboEndpointFilter.SelectedIndex;
            bool idle = !this.asyncRefresh.IsBusy;
            if (idle)
            {
                this.asyncRefresh.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Triggers the refresh button only after the modal import dialog closes, so the grids
        /// reload any imported policies.
        /// </summary>
        private void policyImportButton_Click(object sender, EventArgs e)
        {
            new policyImport().ShowDialog();
            this.btnRefresh.PerformClick();
        }

        /// <summary>
        /// Shows an information box that explains the status label's countdown.
        /// </summary>
        private void toolStripStatusLabel8_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("\r\nAmount of time until the next SOLVEREN sync is called from the LabTech server.\r\nThis sync handles events such as new computers joining groups, keeping policies up to date, and other background tasks.", "Next ERA Sync", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Question);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on an explicit Dispose, not during
            // finalization, and only if the container was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
