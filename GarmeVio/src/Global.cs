/*
 * Holds process-wide static state for a LabTech Control Center plugin: version and setup flags,
 * paths derived from the executing assembly's location, share and data directories, the current
 * user and host, and filter settings shared between forms. SetSkins restyles DevExpress controls,
 * relying on GetAll to collect matching controls recursively. The classes after Global are plain
 * data holders for roles, each with detection fields that have defaults. They nest into endpoint
 * and server variants by generation, each with a 32-bit sub-role.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using System.Drawing;

using System.Security;
using System.Security.Cryptography;

using System.IO;
using System.Reflection;

using System.Data;
using System.Data.SqlClient;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

using LabTech;
using LabTech.Interfaces;


namespace GarmeVio {
    static class Global {

        #region Enviroment Variables
        public static int Version = 601;
        public static int SetupState = 0;
        public static String UpdateServer = "http://updates.example/RMM/Resources/LT_DEPENDENCY/";
        
        //LabTech Plugin Common Enviroment Variables
        public static string ExecutingPath = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
        /// <summary>
        /// CodeBase is a URI, so the directory name still carries a "file:" prefix, which the two
        /// Replace calls strip. The trailing backslash lets file names be appended directly.
        /// </summary>
        public static string ExecutingDirectory = String.Format("{0}\\",Path.GetDirectoryName(ExecutingPath).Replace("file:\\", "").Replace("file:", ""));
        /// <summary>
        /// Removes every "\Plugins" occurrence, so a plugin folder such as "C:\App\Plugins\" yields
        /// its parent "C:\App\".
        /// </summary>
        public static string DLLDirectory = ExecutingDirectory.Replace("\\Plugins", "");

        //Control Center Variables
        public static Boolean LTClient = ExecutingPath.ToLower().Contains("ltclient");
        public static string LocalLTShare = "C:\\LTShare\\";
        public static string RemoteLTShare = "L:\\";
        /// <summary>
        /// Inside the client (assembly path containing "ltclient", in any case) reports resolve
        /// under the remote share, for example "L:\Reports\". Otherwise they resolve under
        /// "C:\LTShare\Reports\".
        /// </summary>
        public static string ReportDirectory
        {
            get
            {
                if (LTClient) { return Global.RemoteLTShare + @"Reports\"; }
                return Global.LocalLTShare + @"Reports\";
            }
        }
        public static string CurrentUserName;
        public static Int32 CurrentUserID;
        public static string[] CurrentUserGroupPermissions;
        public static string LTServerAddress = "localhost";
        public static bool enableSSLv6Config = false;

        //Directories
        public static string UserDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\ESET";
        public static string CommonDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\ESET";
        /// <summary>
        /// Logs, the database and binaries sit under the machine-wide data folder, while temp files
        /// and layouts sit under the per-user folder. Each path ends in a backslash so names like
        /// CfgEdit.exe append directly.
        /// </summary>
        public static string LogDirectory = Global.CommonDirectory + @"\ESET Remote Administrator Plugin for LabTech\logs\";
        public static string TempDirectory = Global.UserDirectory + @"\ESET Remote Administrator Plugin for LabTech\TEMP\";
        public static string DbDirectory = Global.CommonDirectory + @"\ESET Remote Administrator Plugin for LabTech\";
        public static string LayoutDirectory = Global.UserDirectory + @"\ESET Remote Administrator Plugin for LabTech\layout\";
        public static string BinDirectory = Global.CommonDirectory + @"\ESET Remote Administrator Plugin for LabTech\bin\";

        public static string CfgEditor = BinDirectory + @"CfgEdit.exe";
        public static string CfgEditorDLL = BinDirectory + @"eguiEpfw.dll";
        public static string UpdaterEXE = "SOLVEREN Plugin Updater.exe";

        public static IControlCenter ControlCenterHost;

        //Global Filters
        public static Int32 ClientFilter = -1;
        public static String LogFilter = "7";
        public static Boolean ShowArchive = false;
        public static DateTime LogFilterStart;
        public static DateTime LogFilterEnd;
        public static int LogLimit;
        public static Boolean ReCheck = false;

        #endregion

        #region General Support Functions
        /// <summary>
        /// Walks the whole control tree below the given control. A SimpleButton whose name contains
        /// "Primary" gets the primary skin, and every other one gets the secondary skin. Only
        /// DropDownButtons whose names contain "G2Style" are restyled, and all GridControls are.
        /// </summary>
        public static void SetSkins(Control control)
        {
            // The cast in the foreach holds because GetAll matches the exact type, so subclasses
            // of SimpleButton are neither returned nor restyled.
            IEnumerable<Control> simplebuttons = GetAll(control, typeof(SimpleButton));
            foreach (SimpleButton s in simplebuttons)
            {
                s.ButtonStyle = BorderStyles.Default;

                if (s.Name.IndexOf("Primary") > -1)
                {
                    s.LookAndFeel.SetSkinStyle("G2 Primary");
                }
                else
                {
                    s.LookAndFeel.SetSkinStyle("G2 Secondary");
                }
                s.AllowFocus = false;
                s.MinimumSize = new Size(15, 32);
            }

            IEnumerable<Control> dropdown = GetAll(control, typeof(DropDownButton), "G2Style");
            foreach (DropDownButton s in dropdown)
            {
                s.LookAndFeel.SetSkinStyle("G2 Style");
                s.AllowFocus = false;
            }

            IEnumerable<Control> grids = GetAll(control, typeof(GridControl));
            foreach (GridControl s in grids)
            {
                s.LookAndFeel.SetSkinStyle("G2 Style");
            }
        }

        /// <summary>
        /// Recurses into every child, collecting descendants first and then the direct children,
        /// and filters the combined sequence by exact runtime type. A non-empty name adds a
        /// substring test on Name to that whole sequence, including nested controls. Recursive
        /// calls pass "" so they filter only by type. The result is lazy and is built when it is
        /// enumerated.
        /// </summary>
        public static IEnumerable<Control> GetAll(Control control, Type type, String name = "")
        {
            var controls = control.Controls.Cast<Control>();

            if (name != "")
            {
                return controls.SelectMany(ctrl => GetAll(ctrl, type, ""))
                                      .Concat(controls)
                                      .Where(c => c.GetType() == type && c.Name.IndexOf(name) > -1);
            }

            return controls.SelectMany(ctrl => GetAll(ctrl, type, ""))
                                      .Concat(controls)
                                      .Where(c => c.GetType() == type);
        }
        private static string ProgramFilesx86()
        {
            // A pointer size of 8 means a 64-bit process. PROCESSOR_ARCHITEW6432 is set for a
            // 32-bit process on 64-bit Windows. In both cases the x86 folder is the separate
            // "ProgramFiles(x86)" variable.
            if (8 == IntPtr.Size || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }

            return Environment.GetEnvironmentVariable("ProgramFiles");
        }
        #endregion
    }

    /// <summary>
    /// Roles lets a role carry child roles. The string fields default to empty or "NA" rather than
    /// null, and is_remote and osType default to 1.
    /// </summary>
    public class SOLVERENRole
    {
        public string role_guid;
        public string sql;
        public SOLVERENRole[] Roles;

        /// <summary>
        /// Backing field for role_name, starting as "" so the property is never null unless null is
        /// assigned.
        /// </summary>
        string name = ""; 
        public string role_name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        
        public string type = "AV";
        public string sub_type = "";
        public string comparison = "rl";
        public string result = "";
        public string detection_string = "";
        
        public string serial_key = "NA";
        public string product_key = "NA";

        public int is_remote = 1;
        public int osType = 1;
    }

    /// <summary>
    /// Groups per-generation endpoint variants. Each variant is itself a role with its own 32-bit
    /// sub-role in X32.
    /// </summary>
    public class Endpoint : SOLVERENRole
    {
        public Endpoint_V4 V4;
        public Endpoint_V5 V5;
        public Endpoint_V6 V6;
    }
    public class Endpoint_V4 : SOLVERENRole
    {
        public SOLVERENRole X32;
    }

    public class Endpoint_V5 : SOLVERENRole
    {
        public SOLVERENRole X32;
    }

    public class Endpoint_V6 : SOLVERENRole
    {
        public SOLVERENRole X32;
    }

    /// <summary>
    /// Groups server variants by generation, with V6_Linux held separately from V6.
    /// </summary>
    public class Server : SOLVERENRole
    {
        public Server_V5 V5;
        public Server_V6 V6;
        public Server_V6_Linux V6_Linux;
    }
    public class Server_V5 : SOLVERENRole
    {
        public SOLVERENRole X32;
    }
    public class Server_V6 : SOLVERENRole
    {
        public SOLVERENRole X32;
    }

}
