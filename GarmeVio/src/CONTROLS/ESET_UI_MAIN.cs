using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraBars;
using System.Data;
using DevExpress.XtraGrid.Columns;
using System.Threading;
using System.Drawing;
using System.ComponentModel;
using DevExpress.XtraEditors;
using GarmeVio.CONTROLS;
using GarmeVio;
using GarmeVio.Forms.Settings;
using System.Security.Cryptography;
using GarmeVio.Forms.Actions;
using GarmeVio.Forms;
using System.Resources;
using System.Linq;
using GarmeVio.Forms.Tasks;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using System.Dynamic;
using DevExpress.Data;
using DevExpress.XtraCharts;

namespace GarmeVio.CONTROLS
{
    /// <summary>
    /// The main Eset UI for the module
    /// This has all tabs to navigate from the module
    /// </summary>
    public partial class ESET_UI_MAIN : Form
    {
        #region Constants and private variables

        /// <summary>
        /// Const sub priority value used to sort assigned policies for a client
        /// </summary>
        private const String OrderFieldName = "sub_priority";

        private int serverTimeOffset = 0;
        int currentClient = -1;

        #endregion

        #region Controls

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit EndpointIconDefault;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit EndpointIconError;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit EndpointIconWindows;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit EndpointIconApple;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit EndpointIconLinux;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox5;
        private System.Windows.Forms.PictureBox pictureBox7;
        private System.Windows.Forms.ToolTip toolTip1;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem btnDisconnectedServers;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;
        private DevExpress.XtraBars.PopupMenu notificationMenu;   
        private DevExpress.XtraTab.XtraTabControl TopTabs;
        private DevExpress.XtraTab.XtraTabPage DashTabOverview;
        private DevExpress.XtraTab.XtraTabPage DashTabEndpoints;
        private DevExpress.XtraGrid.GridControl gridEndpoints;
        private DevExpress.XtraTab.XtraTabPage DashTabServers;
        private DevExpress.XtraTab.XtraTabPage DashTabGroups;
        private DevExpress.XtraTab.XtraTabPage DashTabPolicies;
        private DevExpress.XtraTab.XtraTabPage DashTabThreats;
        private DevExpress.XtraTab.XtraTabPage DashTabScans;
        private DevExpress.XtraGrid.GridControl gridConnectedServers;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewServers;
        private DevExpress.XtraGrid.Columns.GridColumn columnConnectedServerID;
        private DevExpress.XtraGrid.Columns.GridColumn columnConnectedServerName;
        private DevExpress.XtraGrid.Columns.GridColumn columnConnectedServerDomain;
        private DevExpress.XtraGrid.Columns.GridColumn columnConnectedServerIP;
        private DevExpress.XtraGrid.Columns.GridColumn columnConnectedServerUser;
        private DevExpress.XtraGrid.Columns.GridColumn columnConnectedServerAPIPort;
        private DevExpress.XtraGrid.Columns.GridColumn columnConnectedServerLastConnected;
        private DevExpress.XtraGrid.Columns.GridColumn columnConnectedServerVersion;
        private DevExpress.XtraGrid.Columns.GridColumn columnEndpointName;
        private DevExpress.XtraGrid.Columns.GridColumn columnEndpointProduct;
        private DevExpress.XtraGrid.Columns.GridColumn columnEndpointVersion;
        private DevExpress.XtraGrid.Columns.GridColumn columnEndpointDomain;
        private DevExpress.XtraGrid.Columns.GridColumn columnEndpointVirusDB;
        private DevExpress.XtraGrid.Columns.GridColumn columnEndpointLastScanned;
        private DevExpress.XtraGrid.Columns.GridColumn columnEndpointLTID;
        private DevExpress.XtraGrid.Columns.GridColumn mac_address;
        private DevExpress.XtraGrid.GridControl gridThreats;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewThreats;
        private DevExpress.XtraGrid.Columns.GridColumn columnThreatID;
        private DevExpress.XtraGrid.Columns.GridColumn columnThreatClientName;
        private DevExpress.XtraGrid.Columns.GridColumn columnThreatOccurred;
        private DevExpress.XtraGrid.Columns.GridColumn columnThreatLevel;
        private DevExpress.XtraGrid.Columns.GridColumn columnThreatName;
        private DevExpress.XtraGrid.Columns.GridColumn columnThreatAction;
        private DevExpress.XtraGrid.GridControl gridScans;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewScans;
        private DevExpress.XtraGrid.Columns.GridColumn columnScansID;
        private DevExpress.XtraGrid.Columns.GridColumn columnScansName;
        private DevExpress.XtraGrid.Columns.GridColumn columnScansOccurred;
        private DevExpress.XtraGrid.Columns.GridColumn columnScansStatus;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarStaticItem barStaticItem1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        private DevExpress.XtraBars.BarButtonItem barButtonItem4;
        private DevExpress.XtraBars.BarButtonItem barButtonItem5;
        private DevExpress.XtraBars.BarStaticItem barStaticItem2;
        private DevExpress.XtraGrid.GridControl gridTemplates;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewTemplates;
        private DevExpress.XtraGrid.Columns.GridColumn columnTemplatesID;
        private DevExpress.XtraGrid.Columns.GridColumn columnTemplatesName;
        private DevExpress.XtraGrid.Columns.GridColumn columnTemplatesGroup;
        private DevExpress.XtraBars.BarLargeButtonItem barLargeButtonItem1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem6;
        private DevExpress.XtraBars.BarLargeButtonItem barLargeButtonItem2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem7;
        private DevExpress.XtraBars.PopupMenu popupTemplates;
        private DevExpress.XtraBars.BarButtonItem barButtonItem8;
        private DevExpress.XtraBars.BarButtonItem barButtonItem9;
        private DevExpress.XtraBars.BarButtonItem barButtonItem10;
        private DevExpress.XtraBars.PopupMenu popupGroups;
        private DevExpress.XtraBars.BarButtonItem barButtonItem11;
        private DevExpress.XtraBars.BarButtonItem barButtonItem12;
        private DevExpress.XtraBars.PopupMenu popupServers;
        private DevExpress.XtraBars.BarButtonItem barButtonItem13;
        private DevExpress.XtraBars.BarButtonItem barButtonItem14;
        private DevExpress.XtraBars.PopupMenu popupThreats;               
        private DevExpress.XtraBars.BarButtonItem btnEndpointProperties;
        private DevExpress.XtraBars.PopupMenu popupEndpoints;
        private DevExpress.XtraGrid.Columns.GridColumn columnEndpointERA;
        private DevExpress.XtraBars.BarButtonItem barButtonItem99;
        private DevExpress.XtraBars.PopupMenu popupScans;
        private DevExpress.XtraGrid.Views.BandedGrid.AdvBandedGridView advBandedGridView1;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand1;
        private DevExpress.XtraTab.XtraTabControl PolicyTabs;
        private DevExpress.XtraTab.XtraTabPage PolicyTabPolicies;
        private DevExpress.XtraTab.XtraTabPage PolicyTabAssignments;
        private DevExpress.XtraGrid.GridControl gridTemplateAssignment;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewTemplateAssignment;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn3;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn4;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn5;
        private DevExpress.XtraBars.BarButtonItem barButtonItem17;
        private DevExpress.XtraBars.BarButtonItem barButtonItem18;
        private PictureBox pictureBox8;
        private DropDownButton clients_Dropdown_G2Style;
        private PictureBox pictureBox9;
        private PictureBox pictureBox10;
        private DevExpress.XtraGrid.GridControl gridDeployment;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewDeployment;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem19;
        private DevExpress.XtraBars.BarButtonItem barButtonItem20;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnSubPriority;
        private DevExpress.XtraBars.PopupControlContainer popupControlContainer1;
        private System.Windows.Forms.Label label2;
        private DevExpress.XtraEditors.TextEdit textClientFilter;
        private DevExpress.XtraBars.BarButtonItem btnEndpointPolicy;
        private DevExpress.XtraGrid.Columns.GridColumn columnScanTargets;
        private DevExpress.XtraGrid.Columns.GridColumn columnScanScanned;
        private DevExpress.XtraGrid.Columns.GridColumn columnScanInfected;
        private DevExpress.XtraGrid.Columns.GridColumn columnScanCleaned;
        private DevExpress.XtraGrid.Columns.GridColumn columnScansUser;
        private DevExpress.XtraGrid.Columns.GridColumn columnScansScanner;
        private DevExpress.XtraGrid.Columns.GridColumn columnScansDetails;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripStatusLabel toolStripStatusLabel4;
        private BackgroundWorker asyncRefresh;
        private System.Windows.Forms.Timer refreshTimer;
        private System.Windows.Forms.Timer ERASyncTimer;
        private ListBoxControl clientList;
        private GridColumn columnConnectedServerStatus;
        private DevExpress.XtraTab.XtraTabPage DashTabTasks;
        private PopupMenu popupTasks;
        private BarButtonItem btnEndpointScan;
        private BarButtonItem btnEndpointUpdate;
        private BarButtonItem barButtonItem15;
        private BarButtonItem barButtonItem16;
        private GridColumn columnDeploymentID;
        private GridColumn columnDeploymentType;
        private DevExpress.XtraGrid.Columns.GridColumn columnDeploymentName;
        private DevExpress.XtraGrid.Columns.GridColumn columnDeploymentServer;
        private DevExpress.XtraGrid.Columns.GridColumn columnDeploymentProduct;
        private DevExpress.XtraGrid.Columns.GridColumn columnDeploymentGroup;
        private DevExpress.XtraGrid.Columns.GridColumn columnDeploymentOS;
        private DevExpress.XtraGrid.Columns.GridColumn columnDeploymentRan;
        private DevExpress.XtraGrid.Columns.GridColumn columnDeploymentIcon;
        private DevExpress.XtraGrid.Columns.GridColumn columnDeploymentTotal;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox TablesRefreshComboBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox ListSeparatorGroup;
        private System.Windows.Forms.TextBox OtherSeparator;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox ListSeparatorComboBox;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private DevExpress.XtraGrid.Columns.GridColumn columnEndpointIcon;
        private DevExpress.XtraGrid.Columns.GridColumn columnServersIcon;
        private System.Windows.Forms.ImageList imageList1;
        private DevExpress.XtraGrid.Columns.GridColumn columnTemplatesIcon;
        private DevExpress.XtraGrid.Columns.GridColumn columnThreatIcon;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn32;
        private DevExpress.XtraGrid.Columns.GridColumn columnScanIcon;
        private DevExpress.XtraBars.BarButtonItem barButtonItem21;
        private DevExpress.XtraBars.BarButtonItem barButtonItem22;
        private System.Windows.Forms.GroupBox groupBox2;
        private DevExpress.XtraBars.BarButtonItem barButtonItemGroupsLTScreen;
        private DevExpress.XtraEditors.SimpleButton simpleButton5Primary;
        private DevExpress.XtraEditors.SimpleButton simpleButton4;
        private DevExpress.XtraEditors.SimpleButton simpleButton3;
        private DevExpress.XtraEditors.SimpleButton simpleButton12;
        private DevExpress.XtraEditors.SimpleButton simpleButton9Primary;
        private DevExpress.XtraEditors.SimpleButton simpleButton10;
        private DevExpress.XtraEditors.SimpleButton simpleButton11;
        private System.Windows.Forms.CheckBox checkBox1;
        private DevExpress.XtraEditors.SimpleButton simpleButton13;
        private DevExpress.XtraEditors.SimpleButton simpleButton7;
        private DevExpress.XtraEditors.SimpleButton simpleButton6Primary;
        private DevExpress.XtraEditors.SimpleButton simpleButton8;
        private DevExpress.XtraEditors.SimpleButton simpleButton19;
        private DevExpress.XtraEditors.SimpleButton simpleButton18;
        private DevExpress.XtraEditors.SimpleButton simpleButton17;
        private DevExpress.XtraEditors.SimpleButton simpleButton14;
        private DevExpress.XtraEditors.SimpleButton Primary;
        private DevExpress.XtraEditors.SimpleButton simpleButton16;
        private DevExpress.XtraEditors.SimpleButton simpleButton20Primary;
        private DevExpress.XtraEditors.SimpleButton simpleButton21;
        private DevExpress.XtraEditors.SimpleButton simpleButton22Primary;
        private DevExpress.XtraEditors.SimpleButton simpleButton23;
        private DevExpress.XtraEditors.SimpleButton simpleButton24Primary;
        private DevExpress.XtraEditors.SimpleButton simpleButton25;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit6;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit7;
        private DevExpress.XtraEditors.SimpleButton simpleButton26;
        private DevExpress.XtraBars.BarButtonItem barButtonItem23;
        private DevExpress.XtraBars.BarButtonItem barButtonItem24;
        private DevExpress.XtraBars.BarButtonItem barButtonItem25;
        private DevExpress.XtraEditors.SimpleButton simpleButton27;
        private DevExpress.XtraBars.BarButtonItem barButtonItem26;
        private DevExpress.XtraGrid.Columns.GridColumn columnEndpointIP;
        private DevExpress.XtraGrid.Columns.GridColumn columnEndpointLastConnected;
        private DevExpress.XtraGrid.Columns.GridColumn columnEndpointLastThreat;
        private DevExpress.XtraGrid.Columns.GridColumn columnEndpointProtectionStatusText;
        private DevExpress.XtraGrid.Columns.GridColumn columnEndpointProtectionFeatures;
        private DevExpress.XtraGrid.Columns.GridColumn columnEndpointSystemInformation;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.PanelControl panelControl3;
        private DevExpress.XtraEditors.PanelControl panelControl4;
        private DevExpress.XtraEditors.PanelControl panelControl6;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button moveLast;
        private System.Windows.Forms.Button moveDown;
        private System.Windows.Forms.Button moveUp;
        private System.Windows.Forms.Button moveFirst;
        private DevExpress.XtraEditors.PanelControl panelControl5;
        private DevExpress.XtraEditors.PanelControl panelControl7;
        private DevExpress.XtraEditors.PanelControl panelControl8;
        private DevExpress.XtraGrid.GridControl gridEndpointThreats;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewEndpointThreats;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn35;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn36;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn37;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn38;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn39;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn40;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn41;
        private DevExpress.XtraEditors.DropDownButton filter_Dropdown_G2Style;
        private DevExpress.XtraBars.BarStaticItem barStaticItem3;
        private DevExpress.XtraBars.BarButtonItem barButtonItem27;
        private DevExpress.XtraBars.PopupMenu popupLogFilter;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit8;
        private DevExpress.XtraBars.BarButtonItem barButtonLast7;
        private DevExpress.XtraBars.BarButtonItem barButton50;
        private DevExpress.XtraBars.BarButtonItem barButton100;
        private DevExpress.XtraBars.BarButtonItem barButton500;
        private DevExpress.XtraBars.BarButtonItem barButton1000;
        private DevExpress.XtraBars.BarButtonItem barButtonDate;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewEndpoints;
        private DevExpress.XtraGrid.Columns.GridColumn columnEndpointUncleanedThreats;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel5;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.Label ShowArchive;
        private DevExpress.XtraGrid.Columns.GridColumn columnScanServer;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraCharts.ChartControl chartIssues;
        private DevExpress.XtraCharts.ChartControl chartThreats;
        private DevExpress.XtraCharts.ChartControl chartScanners;
        private DevExpress.XtraCharts.ChartControl chartDefinitions;
        private DevExpress.XtraEditors.PanelControl panelControl10;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.PanelControl EndpointAlertPanel;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.PictureBox pictureBox13;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label22;
        private DevExpress.XtraGrid.Columns.GridColumn columnThreatServer;
        private DevExpress.XtraEditors.SimpleButton simpleButton2Primary;
        private DevExpress.XtraEditors.SimpleButton simpleButton29;
        private DevExpress.XtraEditors.SimpleButton simpleButton30;
        private DevExpress.XtraBars.BarButtonItem barButtonItemDeployRR;
        private DevExpress.XtraBars.BarButtonItem barButtonItemDeployDetails;
        private DevExpress.XtraBars.PopupMenu popupDeployment;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraBars.BarButtonItem barButtonDeploymentDelete;
        private DevExpress.XtraBars.BarButtonItem barButtonItem28;
        private DevExpress.XtraEditors.SimpleButton Settings_Btn_SavePrimary;
        private DevExpress.XtraEditors.SimpleButton Settings_btn_reset_role_detection;
        private DevExpress.XtraEditors.SimpleButton Settings_btn_era_sync;
        private DevExpress.XtraGrid.Columns.GridColumn columnEndpointThreats;
        private System.Windows.Forms.Timer TimeBringToFront;
        private DevExpress.XtraEditors.SimpleButton btnLicenseReportPrimary;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel lblLastRefresh;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel6;
        private System.Windows.Forms.ToolStripStatusLabel lblLastSync;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel8;
        private DevExpress.XtraTreeList.TreeList treeList2;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraEditors.LabelControl labelControl10;
        private DevExpress.XtraEditors.PanelControl panelControl9;
        private DevExpress.XtraGrid.GridControl gridTasks;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewTasks;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn6;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn7;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn10;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn8;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn9;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn11;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn33;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn34;
        private DevExpress.XtraGrid.Views.BandedGrid.AdvBandedGridView advBandedGridView2;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand2;
        private DevExpress.XtraTab.XtraTabControl LeftNavTabs;
        private DevExpress.XtraTab.XtraTabPage MainTabDashboard;
        private DevExpress.XtraTab.XtraTabPage MainTabDeployment;
        private DevExpress.XtraTab.XtraTabPage MainTabReports;
        private DevExpress.XtraTab.XtraTabPage MainTabHelp;
        private DevExpress.XtraTab.XtraTabPage MainTabAlerts;
        private DevExpress.XtraTab.XtraTabPage MainTabSettings;
        private DevExpress.XtraTab.XtraTabPage MainTabNoShow;
        private DevExpress.XtraEditors.SplitContainerControl MainSplit;
        private System.Windows.Forms.CheckBox checkBox2;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit2;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit3;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit5;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit4;
        private DevExpress.XtraTreeList.TreeList treeGroups;
        private DevExpress.XtraTreeList.Columns.TreeListColumn columnTreeGroupsName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn columnTreeGroupsID;
        private DevExpress.XtraTreeList.Columns.TreeListColumn columnTreeTemplateID;
        private DevExpress.XtraTreeList.Columns.TreeListColumn columnTreeTemplateName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn columnTreePriority;
        private System.Windows.Forms.Button ButtonStatus;
        private System.ComponentModel.BackgroundWorker ASyncERASync;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.ComboBox comboBoxDBCleanup;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ComboBox ComboEndpointFilter;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.LinkLabel linkLabel2;
        private DevExpress.XtraEditors.SimpleButton policyImportButtonPrimary;
        private DevExpress.XtraEditors.LabelControl lblESETReports;
        private DevExpress.XtraEditors.LabelControl lblLTShare;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;

        #endregion

        #region Button Handlers   
   
           
        #region Deployment      

        #region Buttons

        private void gridViewDeployment_PopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
        {
            //since we know our menu, we may intercept it and draw it on our own
            if (e.MenuType == DevExpress.XtraGrid.Views.Grid.GridMenuType.Row)
            {
                GridView gridView = sender as GridView;               
                DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hitInfo = gridView.CalcHitInfo(e.Point);
                //do not show for group rows
                if (hitInfo.InRow)
                {
                    popupDeployment.ShowPopup(Cursor.Position); //intercept
                }
            }
           
        }
     
        private void simpleButton2_Click(object sender, EventArgs e)
        {
            deploymentCreateEdit frmCreate = new deploymentCreateEdit();
            frmCreate.ShowDialog();
            if (frmCreate.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                LoadDeploymentTasks();
            }
        }

        private void simpleButton30_Click(object sender, EventArgs e)
        {
            barButtonItemDeployDetails.PerformClick();
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            barButtonItemDeployRR.PerformClick();
        }

        private void simpleButton29_Click(object sender, EventArgs e)
        {
            barButtonDeploymentDelete.PerformClick();
        }

        #endregion

        #region Menu

        private void barButtonItemDeployRR_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            int[] selected = this.gridViewDeployment.GetSelectedRows();
            int[] ids = new int[selected.Count()];
            int i = 0;
            foreach (int index in selected)
            {
                System.Data.DataRow tempRow = this.gridViewDeployment.GetDataRow(index);
                int tempid = (int)tempRow["id"];
                ids[i] = tempid;
                i++;
            }


            string joined = string.Join("','", ids.Select(p => p.ToString()).ToArray());

            ESETLTDB.LtQuery(String.Format("UPDATE plugin_eset_ra_deployment SET status = 0  WHERE id IN ('{0}')", joined));
            QuasaRa.ProcessDeployment(true);
            LoadDeploymentTasks();

        }

        private void barButtonItemDeployDetails_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {                    
            int[] selected = this.gridViewDeployment.GetSelectedRows();
            if (selected.Length == 0)
            {
                return;
            }
            System.Data.DataRow row = gridViewDeployment.GetDataRow(selected[0]);
            deploymentProperties frmProperties = new deploymentProperties((int)row["id"]);
            frmProperties.ShowDialog();
        }

        private void barButtonDeploymentDelete_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            object[] ids = this.gridViewDeployment.GetSelectedRows().Select(r => this.gridViewDeployment.GetDataRow(r)["id"]).ToArray();
            DialogResult dialogResult = MessageBox.Show(String.Format("Are you sure to delete {0} deployment task(s)?", ids.Length), "Confirm", MessageBoxButtons.YesNo);
            if (dialogResult == DialogResult.Yes)
            {
                QueryForIds("DELETE FROM plugin_eset_ra_deployment_details WHERE deployment_id IN ({0})", ids);
                QueryForIds("DELETE FROM plugin_eset_ra_deployment WHERE id IN ({0})", ids);
                LoadDeploymentTasks();
            }
        }
        #endregion

        private void LoadDeploymentTasks()
        {
            DeploymentTasks = ESETLTDB.GetDeploymentTasks();
            gridDeployment.DataSource = DeploymentTasks;
        }

        #endregion
        #endregion        
    }
}
