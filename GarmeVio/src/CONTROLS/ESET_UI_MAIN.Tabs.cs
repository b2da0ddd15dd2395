/*
 * Builds and drives the tab pages of the main form from shared DataTable fields: each tab's load
 * method replaces its table (Scans, Threats, Endpoints, Groups, Tasks, Templates, Assignment,
 * allServers) and binds it to a grid or tree. Menu handlers act on the selected rows, usually open
 * a modal dialog and then reload. loadOverview builds four charts and several labels from the
 * Endpoints and Threats tables plus one SQL count query, so loadEndpoints and loadThreats must run
 * before it. The template tab keeps group priority order in the in-memory Assignment table:
 * moveTemplate reorders its rows through MoveRow and clears assignmentSaved, and saveAssignment
 * writes each row's position back as sub_priority. Archive handlers set archive=1 in the database
 * and then delete and accept the rows locally instead of reloading their own table.
 */
#region Using Directives
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList.Nodes;
using GarmeVio.CONTROLS.ESETProperties;
using GarmeVio.Forms;
using GarmeVio.Forms.Actions;
using GarmeVio.Forms.Settings;
using MySqlConnector;
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
#endregion
namespace GarmeVio.CONTROLS
{
    public partial class ESET_UI_MAIN : Form
    {
        /// <summary>
        /// Direction codes passed to MoveRow. They are only compared for equality there, so any two
        /// distinct values work.
        /// </summary>
        private const int MoveDown = 0;
        private const int MoveUp = 1;

        #region -: Overview Tab :-
        /// <summary>
        /// Fills the definitions, threats, scanners and issues charts and the summary labels. Each
        /// chart gets a fresh two-column table of label and value, and the series is rebound to
        /// those column names.
        /// </summary>
        public void loadOverview()
        {            
            DataTable data = new DataTable();
            data.Columns.Add("Name", typeof(String));
            data.Columns.Add("DefinitionValue", typeof(int));

            // Reads the Endpoints and Threats fields as they stand, so both must already be
            // loaded; a null table throws here.
            int totalEndpoints = Endpoints.Rows.Count;
            int OutOfDate = 0;
            int UpToDate = 0;
            if (totalEndpoints > 0)
            {
                foreach (DataRow row in Endpoints.Rows)
                {
                    // The alerts text is split into integers. Element 1 equal to 1 counts the
                    // endpoint as out of date, so every alerts value must yield at least two
                    // elements or the index throws.
                    int[] alert_array = Functions.SplitStringIntoInts(row["alerts"].ToString());
                    if (alert_array[1].ToString() == "1")
                    {
                        OutOfDate++;
                    }
                }
                // Up-to-date is the remainder. For example, 10 endpoints with 3 flagged gives
                // Up-To-Date 7 and Out-Of-Date 3.
                UpToDate = totalEndpoints - OutOfDate;
            }

            data.Rows.Add(new Object[] { "Up-To-Date", UpToDate });
            data.Rows.Add(new Object[] { "Out-Of-Date", OutOfDate });

            chartDefinitions.DataSource = data;

            // Specify data members to bind the chart's series template.
            chartDefinitions.Series[0].ArgumentDataMember = "Name";
            chartDefinitions.Series[0].ValueDataMembers.Clear();
            chartDefinitions.Series[0].ValueDataMembers.AddRange(new string[] { "DefinitionValue" });

            DataTable chartThreatsData = new DataTable();
            chartThreatsData.Columns.Add("Date", typeof(String));
            chartThreatsData.Columns.Add("ThreatsValue", typeof(int));

            if (Threats.Rows.Count > 0)
            {

                // Groups threats by calendar day and keeps one row per day. It takes the newest
                // seven days, then sorts them ascending so the chart reads oldest to newest. With
                // threats on 8 distinct days, the oldest day is dropped. CopyToDataTable needs a
                // non-empty sequence, which the Rows.Count check guarantees.
                DataTable result = Threats.AsEnumerable()
                                        .GroupBy(r => r.Field<DateTime>("date_occurred").Date)
                                        .Select(g => g.First()).OrderByDescending(r => r.Field<DateTime>("date_occurred")).Take(7).OrderBy(r => r.Field<DateTime>("date_occurred")).CopyToDataTable();
                int endpointCount = 0;
                foreach (DataRow row in result.Rows)
                {
                    // The date goes through its string form and is parsed back under the current
                    // culture. Only its Date part is used below.
                    DateTime newDate = DateTime.Parse(row["date_occurred"].ToString());
                    // Counts distinct mac_address values among all threats on that day, which is
                    // the number of affected endpoints, not threats. For example, three threats on
                    // one day from two addresses plot as 2.
                    endpointCount = Threats.Rows.Cast<DataRow>().Where(myRow => myRow.Field<DateTime>("date_occurred").Date == newDate.Date).GroupBy(r => r.Field<String>("mac_address")).Count();
                    // The "d" format is the current culture's short date pattern, so the axis
                    // labels follow the user's locale.
                    chartThreatsData.Rows.Add(new Object[] { newDate.ToString("d"), endpointCount });
                }
            }
            else
            {
                // data for no threats.
                chartThreatsData.Rows.Add(new Object[] { "No Threats", 0 });
            }

            if (chartThreatsData.Rows.Count > 0)
            {
                chartThreats.DataSource = chartThreatsData;
                chartThreats.Series[0].ArgumentDataMember = "Date";
                chartThreats.Series[0].ValueDataMembers.Clear();
                chartThreats.Series[0].ValueDataMembers.AddRange(new string[] { "ThreatsValue" });
            }


            #region -:Protection:-

            // The fragment starts with a space because the query text below has "WHERE{0}" with no
            // space of its own.
            string ClientPredicate = "";
            // A currentClient of 0 means all clients the current user can see. Those are the
            // clients linked through usersec rows with computerid=0 for Global.CurrentUserID.
            if (currentClient != 0)
            {
                ClientPredicate = " Computers.ClientID = " + currentClient;
            }
            else
            {
                ClientPredicate = " Computers.ClientID IN (SELECT clients.ClientID FROM clients JOIN usersec ON usersec.clientid = clients.clientid JOIN users ON users.userid = usersec.userid AND usersec.computerid=0 WHERE users.UserID=" + Global.CurrentUserID + ")";
            }
            // Three scalar subqueries return a single row: distinct computers (total), computers
            // with virusscanner > 0 (scanner), and computers whose VirusScanner id points at a
            // virusscanners row whose DefLocation contains the folder segment in the pattern
            // (eset). ESCAPE '|' makes the backslashes in the pattern match literally instead of
            // acting as escapes.
            DataSet protection = ESETLTDB.LtQuery(
    String.Format(
"SELECT (SELECT COUNT(DISTINCT(ComputerID)) FROM computers INNER JOIN clients ON computers.ClientID = clients.ClientID WHERE{0} ) AS total,(SELECT COUNT(ComputerID) FROM computers INNER JOIN clients ON computers.ClientID = clients.ClientID WHERE{0} AND virusscanner > 0 ) AS scanner, (SELECT COUNT(computers.Name) FROM computers WHERE{0} AND VirusScanner IN (SELECT VScanID FROM virusscanners WHERE DefLocation LIKE '%\\ESET\\%' ESCAPE '|')) AS eset", ClientPredicate));
            DataTable protectionData = protection.Tables[0];
            // COUNT always returns a number, so the three columns are never null, and the single
            // row exists for any predicate.
            int total = Convert.ToInt32(protectionData.Rows[0]["total"].ToString());
            int scanners = Convert.ToInt32(protectionData.Rows[0]["scanner"].ToString());
            int esetAntiVirus = Convert.ToInt32(protectionData.Rows[0]["eset"].ToString());
            // The slices are derived by subtraction. For example, total 50, scanner 40 and eset 30
            // give None 10, Other 10 and 30 for the first slice.
            int noScanners = total - scanners;
            int otherScanners = scanners - esetAntiVirus;

            DataTable chartScannerData = new DataTable();

            chartScannerData.Columns.Add("Scanner", typeof(string));
            chartScannerData.Columns.Add("ProtectionValue", typeof(int));

            chartScannerData.Rows.Add(new object[] { "ESET", esetAntiVirus });
            chartScannerData.Rows.Add(new object[] { "Other", otherScanners });
            chartScannerData.Rows.Add(new object[] { "None", noScanners });

            chartScanners.DataSource = chartScannerData;

            chartScanners.Series[0].ArgumentDataMember = "Scanner";
            chartScanners.Series[0].ValueDataMembers.Clear();
            chartScanners.Series[0].ValueDataMembers.AddRange(new string[] { "ProtectionValue" });

            #endregion

            #region -:Status:-
            {
                // The issues chart uses a broader test than the definitions chart: any flag in
                // alerts counts as an issue.
                DataTable chartIssuesData = new DataTable();

                chartIssuesData.Columns.Add("Name", typeof(string));
                chartIssuesData.Columns.Add("IssuesValue", typeof(int));
                int TotalIssues = 0;
                int TotalOK = 0;
                if (totalEndpoints > 0)
                {
                    foreach (DataRow row in Endpoints.Rows)
                    {
                        // Looks for a '1' character anywhere in the raw alerts text. For example,
                        // "0,0,1" counts as an issue here but not as out of date above.
                        if (row["alerts"].ToString().IndexOf('1') > -1)
                        {
                            TotalIssues++;
                        }
                    }
                    TotalOK = totalEndpoints - TotalIssues;
                }


                chartIssuesData.Rows.Add(new Object[] { "None", TotalOK });
                chartIssuesData.Rows.Add(new Object[] { "Issue", TotalIssues });

                chartIssues.DataSource = chartIssuesData;

                // Specify data members to bind the chart's series template.
                chartIssues.Series[0].ArgumentDataMember = "Name";
                chartIssues.Series[0].ValueDataMembers.Clear();
                chartIssues.Series[0].ValueDataMembers.AddRange(new string[] { "IssuesValue" });

                #region -:Today's Threats:-


                // Today's affected endpoints: distinct mac_address values among threats whose date
                // matches the local date from DateTime.Now.
                label10.Text =
                    Threats.Rows.Cast<DataRow>().Where(myRow => myRow.Field<DateTime>("date_occurred").Date == DateTime.Now.Date).GroupBy(r => r.Field<String>("mac_address"))
                   .Count().ToString();

                #endregion
                // label11 counts all loaded threat rows, and label12 counts distinct threat names.
                label11.Text = Threats.Rows.Count.ToString();
                label12.Text = Threats.Rows.Cast<DataRow>().GroupBy(r => r.Field<String>("threat")).Count().ToString();
                label16.Text = esetAntiVirus.ToString();
                label20.Text = Endpoints.Rows.Count.ToString();
                // The difference between the database scanner count and the number of loaded
                // endpoint rows. For example, 30 and 25 shows 5.
                label21.Text = (esetAntiVirus - Endpoints.Rows.Count).ToString();
            }
            #endregion
        }
        #endregion

        #region -: Scans Tab :-
        /// <summary>
        /// Replaces the Scans field with the current client's scans, and rebinding shows them. The
        /// archive handler below relies on this same table instance.
        /// </summary>
        public void loadScans()
        {
            Scans = ESETLTDB.GetScans(currentClient);
            gridScans.DataSource = Scans;
        }

        /// <summary>
        /// Opens the properties dialog for the first selected row, taking the id from the grid's
        /// scan_id column. The dialog is modal, so the reload runs only after it closes and picks
        /// up any edits.
        /// </summary>
        private void dropDownScans_Click(object sender, EventArgs e)
        {
            GridView view = gridViewScans;
            int[] rowHandles = view.GetSelectedRows();
            if (rowHandles != null && rowHandles.Length > 0)
            {
                int rowhandle = rowHandles[0];
                int id = (int)view.GetRowCellValue(rowhandle, "scan_id");
                scanProperties prop = new scanProperties(id);
                prop.ShowDialog();
                loadScans();
            }
        }

        /// <summary>
        /// Collects every selected row's id and DataRow first, so all row handles are read before
        /// any row is removed. The ids are joined with "','" and wrapped in quotes to form one IN
        /// list: ids 4 and 7 become IN ('4','7'), which MySQL compares as numbers. The rows are
        /// then deleted locally and AcceptChanges drops them from the grid without a reload.
        /// </summary>
        private void barButtonItemArchiveScan_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            GridView view = gridViewScans;
            int[] rowHandles = view.GetSelectedRows();
            var dataRows = new System.Collections.Generic.List<DataRow>();
            int[] scanIDs = new int[rowHandles.Count()];
            int i = 0;
            foreach (int rowHandle in rowHandles)
            {
                DataRow data = view.GetDataRow(rowHandle);
                int currentid = (int)data["id"];
                scanIDs[i] = currentid;
                i++;

                dataRows.Add(data);
            }
            var mysqlIN = string.Join("','", scanIDs.Select(p => p.ToString()).ToArray()
);
            ESETLTDB.LtQuery(string.Format("UPDATE plugin_eset_ra_scan SET archive=1 WHERE id IN ('{0}')", mysqlIN));
            foreach (var data in dataRows)
            {
                data.Delete();
            }
            Scans.AcceptChanges();
        }

        /// <summary>
        /// Same dialog flow as dropDownScans_Click, except the id comes from the underlying
        /// DataRow's id field rather than the grid's scan_id column.
        /// </summary>
        private void barButtonItem99_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            GridView view = gridViewScans;
            int[] rowHandles = view.GetSelectedRows();
            if (rowHandles != null && rowHandles.Length > 0)
            {
                DataRow data = view.GetDataRow(rowHandles[0]);
                int id = (int)data["id"];
                scanProperties prop = new scanProperties(id);
                prop.ShowDialog();
                loadScans();
            }
        }


        /// <summary>
        /// The scan menu shows only for a right-click on an actual row, not on headers or empty
        /// space, so its items always have a row to act on.
        /// </summary>
        private void gridViewScans_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            if (e.MenuType == GridMenuType.Row)
            {
                GridView view = sender as GridView;
                DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo info = view.CalcHitInfo(e.Point);
                if (info.InRow)
                    popupScans.ShowPopup(Cursor.Position);
            }
        }

        #endregion

        #region -: Template Tab :-

        /// <summary>
        /// Loads each group-to-template link with its group and template names, ordered by priority
        /// and then sub_priority. That order becomes Assignment's row order, which MoveRow and
        /// saveAssignment treat as the ranking.
        /// </summary>
        public void loadTemplateAssignment()
        {
            DataSet data = ESETLTDB.LtQuery(@"SELECT plugin_eset_ra_template.template_name, plugin_eset_ra_template.template_id, plugin_eset_ra_group_1.priority, plugin_eset_ra_group_1.sub_priority, mastergroups.GroupID AS group_id, mastergroups.ParentID, mastergroups.Name AS group_name FROM labtech.plugin_eset_ra_group plugin_eset_ra_group_1 LEFT OUTER JOIN labtech.mastergroups ON plugin_eset_ra_group_1.group_id = mastergroups.GroupID LEFT OUTER JOIN labtech.plugin_eset_ra_template ON plugin_eset_ra_group_1.template_id = plugin_eset_ra_template.template_id ORDER BY plugin_eset_ra_group_1.priority,plugin_eset_ra_group_1.sub_priority");

            Assignment = data.Tables[0];

            gridTemplateAssignment.DataSource = Assignment;
            // BeginSort and EndSort batch the grouping change so the view re-sorts once.
            gridViewTemplateAssignment.BeginSort();
            gridViewTemplateAssignment.Columns["priority"].GroupIndex = 0;
            gridViewTemplateAssignment.EndSort();
            gridViewTemplateAssignment.ExpandAllGroups();
            // With user sorting off, the visible order inside each priority group stays equal to
            // Assignment's row order. The positions that saveAssignment writes therefore match
            // what the user sees.
            gridViewTemplateAssignment.OptionsCustomization.AllowSort = false;
            gridViewTemplateAssignment.OptionsView.ShowGroupPanel = false;

        }

        /// <summary>
        /// Returns one row per template: its name from a correlated subquery, and a comma-joined
        /// list of assigned group names from GROUP_CONCAT, which is NULL when the template has no
        /// groups.
        /// </summary>
        public void loadTemplates()
        {            
            DataSet data = ESETLTDB.LtQuery(@"SELECT template_id AS templateID, priority, (SELECT template_name FROM plugin_eset_ra_template WHERE template_id = templateID) AS template_name, ( SELECT GROUP_CONCAT(mastergroups.Name) FROM mastergroups WHERE mastergroups.GroupID IN (SELECT plugin_eset_ra_group.group_id FROM plugin_eset_ra_group WHERE template_id= templateID)) AS groups FROM plugin_eset_ra_template GROUP BY templateID  ORDER BY sub_priority,priority, templateID");
            Templates = data.Tables[0];
            gridTemplates.DataSource = Templates;
        }

        /// <summary>
        /// The upload dialog receives this form. The template list is reloaded after the modal
        /// dialog closes.
        /// </summary>
        private void barButtonItem8_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            templateUpload utmp = new templateUpload(this);

            utmp.ShowDialog();
            loadTemplates();
        }

        /// <summary>
        /// Opens the editor for the first selected template, passing an empty string as the second
        /// argument as every caller here does.
        /// </summary>
        private void dropDownTemplates_Click(object sender, EventArgs e)
        {
            if (Templates.Rows.Count > 0)
            {
                int[] rowHandles = gridViewTemplates.GetSelectedRows();
                int rowhandle = rowHandles[0];
                int id = (int)gridViewTemplates.GetRowCellValue(rowhandle, "templateID");
                templateCreateEdit temp = new templateCreateEdit(id, "");

                temp.ShowDialog();
                loadTemplates();
            }
        }

        /// <summary>
        /// Passes -1 where the other callers pass an existing template id.
        /// </summary>
        private void barLargeButtonItem2_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            templateCreateEdit temp = new templateCreateEdit(-1, "");
            temp.ShowDialog();
            loadTemplates();
        }

        /// <summary>
        /// One handler serves four buttons and switches on the sender's Name. The grid is focused
        /// first so FocusedRowHandle reflects the current row. assignmentSaved is cleared before
        /// any move, so even an attempted move marks the order as unsaved.
        /// </summary>
        private void moveTemplate(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            var gridView = gridViewTemplateAssignment;
            gridView.GridControl.Focus();
            int rowHandle = gridView.FocusedRowHandle;
            DataRow moveDataRow = gridView.GetDataRow(rowHandle);
            int moveResult;
            assignmentSaved = false;

            switch (button.Name)
            {
                case "moveUp":
                    // Handle 0 is already the top row. MoveRow returns 0 when the row above has a
                    // different priority, and focus follows the row only on success.
                    if (rowHandle > 0)
                    {
                        moveResult = MoveRow(moveDataRow, MoveUp);
                        if (moveResult != 0)
                        {
                            gridView.FocusedRowHandle = rowHandle - 1;
                        }
                    }
                    else
                    {
                        return;
                    }
                    break;
                case "moveDown":
                    // DataRowCount - 1 is the last data row; a row there has nothing below it to
                    // swap with.
                    int lastRow = gridView.DataRowCount - 1;
                    if (rowHandle != lastRow)
                    {
                        moveResult = MoveRow(moveDataRow, MoveDown);
                        if (moveResult != 0)
                        {
                            gridView.FocusedRowHandle = rowHandle + 1;
                        }
                    }
                    else
                    {
                        return;
                    }

                    break;
                // Moves the row up one step at a time. After each step, focus goes to the handle
                // above and the row there (the moved row) is re-read for the next step. The loop
                // ends when MoveRow returns 0 at a priority boundary, or returns early, before the
                // final refresh, once focus reaches the top.
                case "moveFirst":
                    if (rowHandle > 0)
                    {
                        int result = -1;
                        while (result != 0)
                        {

                            result = MoveRow(moveDataRow, MoveUp);
                            gridView.FocusedRowHandle = rowHandle - 1;
                            rowHandle = gridView.FocusedRowHandle;
                            if (rowHandle <= 0)
                            {
                                return;
                            }
                            moveDataRow = gridView.GetDataRow(rowHandle);
                        }
                    }
                    else
                    {
                        return;
                    }
                    break;
                // The downward counterpart of moveFirst, bounded by RowCount. Any exception in the
                // loop, such as MoveRow reading past the last row, is caught and ignored, and
                // control falls through to the refresh.
                case "moveLast":
                    try
                    {
                        if (rowHandle != gridView.RowCount)
                        {
                            int result = -1;
                            while (result != 0 && rowHandle != gridView.RowCount)
                            {
                                result = MoveRow(moveDataRow, MoveDown);
                                gridView.FocusedRowHandle = rowHandle + 1;
                                rowHandle = gridView.FocusedRowHandle;
                                if (rowHandle <= 0)
                                {
                                    return;
                                }
                                moveDataRow = gridView.GetDataRow(rowHandle);
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    catch (Exception)
                    {
                    }


                    break;
                default:
                    break;
            }

            // Assignment's rows were removed and reinserted in memory, so the grid re-reads the
            // table to show the new order.
            gridTemplateAssignment.RefreshDataSource();
        }


        private void gridViewTemplates_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            if (e.MenuType == GridMenuType.Row)
            {
                GridView view = sender as GridView;
                DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo info = view.CalcHitInfo(e.Point);
                if (info.InRow)
                    popupTemplates.ShowPopup(Cursor.Position);
            }
        }

        /// <summary>
        /// Opens the assign dialog for the first selected template with its id and name.
        /// Assignments change the template group lists, the assignment grid and the group tree, so
        /// all three are reloaded.
        /// </summary>
        private void barButtonItem7_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            GridView view = gridViewTemplates;
            int[] rowHandles = view.GetSelectedRows();
            int rowhandle = rowHandles[0];
            int id = (int)view.GetRowCellValue(rowhandle, "templateID");
            String template_name = view.GetRowCellValue(rowhandle, "template_name").ToString();
            templateAssign utmp = new templateAssign(id, template_name);

            utmp.ShowDialog();
            loadTemplates();
            loadTemplateAssignment();
            loadGroups();
        }

        /// <summary>
        /// Opens the editor for the first selected template and reloads the template list after it
        /// closes.
        /// </summary>
        private void barButtonItem20_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            GridView view = gridViewTemplates;
            int[] rowHandles = view.GetSelectedRows();
            int rowhandle = rowHandles[0];
            int id = (int)view.GetRowCellValue(rowhandle, "templateID");
            templateCreateEdit temp = new templateCreateEdit(id, "");

            temp.ShowDialog();
            loadTemplates();
        }

        /// <summary>
        /// Same editor flow as barButtonItem20_ItemClick.
        /// </summary>
        private void barButtonItem18_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            GridView view = gridViewTemplates;
            int[] rowHandles = view.GetSelectedRows();
            int rowhandle = rowHandles[0];
            int id = (int)view.GetRowCellValue(rowhandle, "templateID");
            templateCreateEdit temp = new templateCreateEdit(id, "");

            temp.ShowDialog();
            loadTemplates();

        }

        /// <summary>
        /// Checks for the external configuration editor before anything else, and shows a message
        /// and stops if it is not found. Otherwise it loads the template's policy blob, converts it
        /// to text with Policy.V5.SQLToString, and shows it in the editor.
        /// </summary>
        private void barButtonItem17_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            GridView view = gridViewTemplates;
            int[] rowHandles = view.GetSelectedRows();
            int rowhandle = rowHandles[0];
            int id = (int)view.GetRowCellValue(rowhandle, "templateID");

            if (!PolicyEditorV5.EditorFound())
            {
                MessageBox.Show("Configuration Editor or it's dependencies not found, please run the update tool\n\n LabTech Control Center -> ESET -> Updates");
                return;
            }

            PolicyEditorV5 editor = new PolicyEditorV5();

            // LtQuery takes the id as the format argument for {0}. The Rows[0] read below expects
            // the template row to exist.
            DataSet xData = ESETLTDB.LtQuery(@"SELECT policy FROM plugin_eset_ra_template WHERE template_id={0}", id);

            string config = Policy.V5.SQLToString((byte[])xData.Tables[0].Rows[0]["policy"]);
            editor.SetConfig(config);
            editor.ShowResult();
        }

        /// <summary>
        /// Policy.Clone creates a copy of the template and returns the new id, and the editor opens
        /// on that copy. The assignment grid is reloaded as well as the template list.
        /// </summary>
        private void barButtonItem24_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            GridView view = gridViewTemplates;
            int[] rowHandles = view.GetSelectedRows();
            int rowhandle = rowHandles[0];
            int id = (int)view.GetRowCellValue(rowhandle, "templateID");
            int newTemplateID = new Policy(id).Clone();


            templateCreateEdit temp = new templateCreateEdit(newTemplateID, "");
            temp.ShowDialog();
            loadTemplates();
            loadTemplateAssignment();
        }

        private void barButtonItem25_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {

        }

        /// <summary>
        /// Asks for confirmation and logs the prompt text before checking the answer, so the prompt
        /// is logged whatever the user chooses. On Yes it deletes the group links first and then
        /// the template row, as the prompt warns, reloads the three dependent views, and logs the
        /// deleted name and id.
        /// </summary>
        private void barButtonItem6_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            GridView view = gridViewTemplates;
            int[] rowHandles = view.GetSelectedRows();
            int rowhandle = rowHandles[0];
            int id = (int)view.GetRowCellValue(rowhandle, "templateID");
            string template_name = view.GetRowCellValue(rowhandle, "template_name").ToString();

            DialogResult dialogResult = MessageBox.Show("Are you sure to remove the template: " + template_name + System.Environment.NewLine + System.Environment.NewLine + "*All group association will also be deleted.", "Confirm", MessageBoxButtons.YesNo);
            ELog.Send("Are you sure to remove the template: " + template_name);
            if (dialogResult == DialogResult.Yes)
            {
                ESETLTDB.LtQuery(@"DELETE FROM plugin_eset_ra_group WHERE template_id={0}", id);
                ESETLTDB.LtQuery(@"DELETE FROM plugin_eset_ra_template WHERE template_id={0}", id);
                loadTemplates();
                loadTemplateAssignment();
                loadGroups();
                ELog.Send("Template {0}({1}) Deleted", new object[] { template_name, id });
            }
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
            saveAssignment();
        }

        /// <summary>
        /// Walks Assignment in its current row order and writes a running counter as sub_priority
        /// for each group and template pair. The counter does not restart per priority: rows [p1
        /// g5, p1 g3, p2 g8] get 0, 1 and 2. Because loadTemplateAssignment orders by priority and
        /// then sub_priority, the reload afterwards reproduces the saved order. CheckEndpointMelds
        /// runs before that reload, and assignmentSaved is set last.
        /// </summary>
        private void saveAssignment()
        {
            int count = 0; // first row

            foreach (DataRow row in Assignment.Rows)
            {
                int group_id = Convert.ToInt32(row["group_id"].ToString());
                ESETLTDB.LtQuery("UPDATE plugin_eset_ra_group SET sub_priority={1} WHERE group_id={0} AND template_id={2}", group_id, count, row["template_id"]);
                count++;
            }
            {
                SOLVERENMeld ems = new SOLVERENMeld();
                ems.CheckEndpointMelds();
                ems = null;
                loadTemplateAssignment();
                assignmentSaved = true;
            }
        }

        /// <summary>
        /// Swaps a row with its neighbour inside the same priority group. The values are copied
        /// into a new row, the original is removed, and the copy is inserted at the neighbour's
        /// index; the method returns the copy's new index, or 0 when the neighbour's priority
        /// differs. For example, with rows 2 and 3 both at priority 1, moving row 2 down removes it
        /// (row 3 shifts to 2) and inserts the copy at 3, returning 3. The neighbour is read before
        /// the bound checks, so moving the last row down or row 0 up throws.
        /// </summary>
        public int MoveRow(DataRow row, int direction)
        {
            DataRow newRow = Assignment.NewRow();
            newRow.ItemArray = row.ItemArray;
            int DataRowIndex = Assignment.Rows.IndexOf(row);
            if (direction == MoveDown)
            {

                int nextRowIndex = DataRowIndex + 1;

                int priority = Convert.ToInt32(row["priority"].ToString());
                int nextpriority = Convert.ToInt32(Assignment.Rows[nextRowIndex]["priority"].ToString());
                if (priority != nextpriority)
                {
                    return 0;
                }
                if (DataRowIndex < Assignment.Rows.Count)
                {
                    Assignment.Rows.Remove(row);
                    Assignment.Rows.InsertAt(newRow, nextRowIndex);
                    return Assignment.Rows.IndexOf(newRow);
                }
            }
            if (direction == MoveUp)
            {
                int nextRowIndex = DataRowIndex - 1;
                int priority = Convert.ToInt32(row["priority"].ToString());
                int nextpriority = Convert.ToInt32(Assignment.Rows[nextRowIndex]["priority"].ToString());
                if (priority != nextpriority)
                {
                    return 0;
                }
                if (DataRowIndex > 0)
                {
                    Assignment.Rows.Remove(row);
                    Assignment.Rows.InsertAt(newRow, nextRowIndex);
                    return Assignment.Rows.IndexOf(newRow);
                }
            }

            // Reached only when the bound checks fail. The order is still marked as unsaved.
            assignmentSaved = false;
            return 0;
        }

        /// <summary>
        /// The five template actions are enabled only while at least one template row is selected,
        /// since each of them reads GetSelectedRows()[0].
        /// </summary>
        private void popupTemplates_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (gridViewTemplates.GetSelectedRows().Count() > 0)
            {
                barButtonItem6.Enabled = true;
                barButtonItem7.Enabled = true;
                barButtonItem17.Enabled = true;
                barButtonItem18.Enabled = true;
                barButtonItem20.Enabled = true;
            }
            else
            {
                barButtonItem6.Enabled = false;
                barButtonItem7.Enabled = false;
                barButtonItem17.Enabled = false;
                barButtonItem18.Enabled = false;
                barButtonItem20.Enabled = false;
            }
        }
        #endregion

        #region -: Threats Tab :-

        /// <summary>
        /// Replaces the Threats field, which the overview charts and the threat archive handler
        /// both read.
        /// </summary>
        public void loadThreats()
        {
            Threats = ESETLTDB.GetThreats(currentClient);
            gridThreats.DataSource = Threats;
        }

        /// <summary>
        /// barButtonItem13 is enabled only for exactly one selected row. barButtonItem14 is enabled
        /// for one or more, and both are disabled when nothing is selected.
        /// </summary>
        private void popupThreats_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var view = ThreatGrid();
            Int32[] selectedRowsHandles = view.SelectedRowsCount > 0 ? view.GetSelectedRows() : null;
            bool selectionExists = selectedRowsHandles != null;
            bool multipleSelected = selectedRowsHandles != null && selectedRowsHandles.Length > 1;
            if (selectionExists)
            {
                if (!multipleSelected)
                {
                    barButtonItem13.Enabled = true;
                    barButtonItem14.Enabled = true;
                }
                else
                {
                    barButtonItem13.Enabled = false;
                    barButtonItem14.Enabled = true;
                }
            }
            else
            {
                barButtonItem13.Enabled = false;
                barButtonItem14.Enabled = false;
            }
        }

        /// <summary>
        /// For each selected threat, every Endpoints row with the same mac_address has its
        /// threat_count lowered by one and stored back as text ("5" becomes "4"). All ids are then
        /// archived with one quoted IN list, as in the scan archive handler.
        /// </summary>
        private void barButtonItem14_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            GridView view = ThreatGrid();
            int[] rowHandles = view.GetSelectedRows();
            var dataRows = new System.Collections.Generic.List<DataRow>();
            int[] threatIDs = new int[rowHandles.Count()];
            int i = 0;
            foreach (int rowHandle in rowHandles)
            {
                DataRow data = view.GetDataRow(rowHandle);
                int currentid = (int)data["id"];
                threatIDs[i] = currentid;
                i++;
                var result = Endpoints.Rows.Cast<DataRow>().Where(myRow => myRow["mac_address"].ToString() == data["mac_address"].ToString());
                foreach (var r in result)
                {
                    r["threat_count"] = (Convert.ToInt32(r["threat_count"]) - 1).ToString();
                }

                dataRows.Add(data);
            }
            var mysqlIN = string.Join("','", threatIDs.Select(p => p.ToString()).ToArray()
);
            ESETLTDB.LtQuery("UPDATE plugin_eset_ra_threat SET archive=1 WHERE id IN ('" + mysqlIN + "')");
            {
                // Matches the threat rows by id rather than reusing the collected rows, deletes
                // them, and accepts the changes. LoadEndpointThreats then refreshes the
                // endpoint-side view.
                var result = Threats.Rows.Cast<DataRow>().Where(myRow => threatIDs.Contains((int)myRow["id"]));
                foreach (var data in result)
                {
                    data.Delete();
                }
                Threats.AcceptChanges();
                LoadEndpointThreats();
            }
        }
        #endregion

        #region -: Endpoints Tab :-

        /// <summary>
        /// Replaces the Endpoints field, which loadOverview and the threat archive handler also
        /// use.
        /// </summary>
        public void loadEndpoints()
        {
            Endpoints = ESETLTDB.GetClients(currentClient);
            gridEndpoints.DataSource = Endpoints;
        }

        /// <summary>
        /// Uses the first selected endpoint's ComputerID, so the action expects a selection.
        /// </summary>
        private void btnEndpointProperties_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DataRow row = gridViewEndpoints.GetDataRow(gridViewEndpoints.GetSelectedRows()[0]);
            endpointProperties ep = new endpointProperties((int)row["ComputerID"]);
            ep.ShowDialog();
        }

        private void btnEndpointScan_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SubmitEndpointTask("Scan", "On-demand scan");
        }

        private void btnEndpointUpdate_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SubmitEndpointTask("Update", "Virus signature database update");
        }

        /// <summary>
        /// Sends one task for all selected endpoints. Their ComputerID values are gathered, and the
        /// description is set before SubmitTask. The task list is reloaded so the new task appears.
        /// Two selected rows with "On-demand scan" report "On-demand scan task sent for 2
        /// endpoint(s)."
        /// </summary>
        private void SubmitEndpointTask(string type, string description)
        {
            int[] computers = gridViewEndpoints.GetSelectedRows().Select(r => (int)gridViewEndpoints.GetDataRow(r)["ComputerID"]).ToArray();
            ESETTask task = new ESETTask(type, computers);
            task.description = description;
            task.SubmitTask();
            loadTasks();
            MessageBox.Show(String.Format("{0} task sent for {1} endpoint(s).", description, computers.Length));
        }
        #endregion

        #region -: Servers Tab :-

        /// <summary>
        /// Servers are not filtered by currentClient, unlike the other tabs.
        /// </summary>
        public void loadServers()
        {
            allServers = ESETLTDB.GetServers();
            gridConnectedServers.DataSource = allServers;
        }

        /// <summary>
        /// Returns the first selected server row. Every caller below depends on a row being
        /// selected.
        /// </summary>
        private DataRow SelectedServer()
        {
            return gridViewServers.GetDataRow(gridViewServers.GetSelectedRows()[0]);
        }

        /// <summary>
        /// Starts a sync on the background worker, passing era_id and server_name as an object
        /// array. The IsBusy check matters because RunWorkerAsync throws while a previous run is
        /// still active.
        /// </summary>
        private void barButtonItem11_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DataRow row = SelectedServer();
            if (!ASyncERASync.IsBusy)
            {
                ASyncERASync.RunWorkerAsync(new object[] { (int)row["era_id"], row["server_name"].ToString() });
            }
        }

        private void barButtonItem12_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            serverConnection sc = new serverConnection((int)SelectedServer()["era_id"]);
            sc.ShowDialog();
            loadServers();
        }

        private void barButtonItem19_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            serverProperties sp = new serverProperties((int)SelectedServer()["era_id"]);
            sp.ShowDialog();
            loadServers();
        }

        /// <summary>
        /// Opens an ERA object for the server and disposes it after the check. The message is
        /// statusMessages entry 2 when connected and entry -1 otherwise, titled with the server
        /// name.
        /// </summary>
        private void barButtonItem22_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DataRow row = SelectedServer();
            using (ERA era = new ERA((int)row["era_id"]))
            {
                MessageBox.Show(era.isConnected ? statusMessages[2] : statusMessages[-1], row["server_name"].ToString());
            }
        }
        #endregion

        #region -: Groups Tab :-

        /// <summary>
        /// Reloads the group tree, whose nodes carry GroupID and template_id values used by the
        /// handlers below.
        /// </summary>
        public void loadGroups()
        {
            Groups = ESETLTDB.GetGroups();
            treeGroups.DataSource = Groups;
        }

        /// <summary>
        /// A null or DBNull template_id on the focused node means no policy is linked to that
        /// group, so the handler shows a message and stops. Otherwise it opens the editor for that
        /// template.
        /// </summary>
        private void barButtonItemGroupsLTScreen_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            object templateID = treeGroups.FocusedNode.GetValue("template_id");
            if (templateID == null || templateID == DBNull.Value)
            {
                MessageBox.Show("No policy is assigned to this group.");
                return;
            }
            templateCreateEdit temp = new templateCreateEdit(Convert.ToInt32(templateID), "");
            temp.ShowDialog();
            loadTemplates();
            loadGroups();
        }

        /// <summary>
        /// Removes the template links of every selected group node with one parameterized DELETE.
        /// It then re-melds endpoint policies and reloads the three dependent views.
        /// </summary>
        private void barButtonItem9_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            object[] groupIDs = treeGroups.Selection.Cast<TreeListNode>().Select(n => n.GetValue("GroupID")).ToArray();
            DialogResult dialogResult = MessageBox.Show("Are you sure to remove the policies of the selected groups?", "Confirm", MessageBoxButtons.YesNo);
            if (dialogResult == DialogResult.Yes)
            {
                QueryForIds("DELETE FROM plugin_eset_ra_group WHERE group_id IN ({0})", groupIDs);
                new SOLVERENMeld().CheckEndpointMelds();
                loadTemplates();
                loadTemplateAssignment();
                loadGroups();
            }
        }

        /// <summary>
        /// Only re-melds the group policies locally. The message says they go to the servers on the
        /// next sync.
        /// </summary>
        private void barButtonItem10_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            new SOLVERENMeld().CheckEndpointMelds();
            MessageBox.Show("The group policies are melded; the next sync sends them to the servers.");
        }
        #endregion

        #region -: Tasks Tab :-

        /// <summary>
        /// Replaces the Tasks field. SubmitEndpointTask calls this so new tasks show at once.
        /// </summary>
        public void loadTasks()
        {
            Tasks = ESETLTDB.GetTasks(currentClient);
            gridTasks.DataSource = Tasks;
        }

        /// <summary>
        /// Opens the first selected task's properties using its task_id as text together with its
        /// era_id.
        /// </summary>
        private void barButtonItem16_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DataRow row = gridViewTasks.GetDataRow(gridViewTasks.GetSelectedRows()[0]);
            taskProperties tP = new taskProperties(row["task_id"].ToString(), (int)row["era_id"]);
            tP.ShowDialog();
        }

        /// <summary>
        /// Archives all selected tasks with one parameterized UPDATE, then deletes the rows locally
        /// and accepts the changes so they leave the grid without a reload.
        /// </summary>
        private void barButtonItem15_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DataRow[] rows = gridViewTasks.GetSelectedRows().Select(r => gridViewTasks.GetDataRow(r)).ToArray();
            QueryForIds("UPDATE plugin_eset_ra_task SET archive=1 WHERE id IN ({0})", rows.Select(r => r["id"]).ToArray());
            foreach (DataRow row in rows)
            {
                row.Delete();
            }
            Tasks.AcceptChanges();
        }
        #endregion

        private static void QueryForIds(string sql, object[] ids)
        {
            MySqlParameter[] parameters = ids.Select((id, i) => new MySqlParameter("@id" + i, id)).ToArray();
            DB.Query(String.Format(sql, String.Join(",", parameters.Select(p => p.ParameterName))), parameters);
        }
    }
};
