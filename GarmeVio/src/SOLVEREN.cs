/*
 * Adds a Control Center client-tools menu item that collects computer IDs into one deployment
 * window. Initialize stores the host and makes a first window instance. Each Execute call reuses
 * an open window of that type or opens a new one, brings it forward and appends the clicked
 * computer's ID. Most other interface members return fixed defaults or empty values.
 */
using System;
using LabTech;
using LabTech.Interfaces;
using GarmeVio.CONTROLS;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using GarmeVio.Properties;
using DevExpress.XtraGrid.Views.Grid;

namespace GarmeVio
{
    public class SOLVERENObject
    {
        public SOLVERENObject()
        {
        }
    }

    public class ESETLTMENU : LabTech.Interfaces.ICustomMenu
    {
        #region DECLARATIONS
        /// <summary>
        /// Window instance that Execute shows and adds IDs to; it is replaced whenever no window of
        /// its type is open.
        /// </summary>
        public DeploymentCreateFromMenu deploymentUI;
        protected IControlCenter controlCenterHost;

        #endregion


        public void Initialize(LabTech.Interfaces.IControlCenter host)
        {
            // This instance is not shown here, so on the first click Execute finds no open window
            // and creates and shows a new one.
            this.deploymentUI = new DeploymentCreateFromMenu(null);
            controlCenterHost = host;
        }

        public void Execute(int computerId, Form sourceForm, ref System.Collections.Hashtable replacements)
        {

            // Checking the open forms, not the field, means a window the user has closed is
            // replaced by a fresh one rather than reused.
            if (!Application.OpenForms.OfType<DeploymentCreateFromMenu>().Any())
            {
                this.deploymentUI = new DeploymentCreateFromMenu(null);
                this.deploymentUI.Show();
            }

            this.deploymentUI.BringToFront();
            // IndexOf returns -1 only when the ID is absent, so duplicates are skipped; clicks on
            // computers 5, 5 and 7 leave the list as 5, 7, with Update called twice.
            if (deploymentUI.computers.IndexOf(computerId) == -1)
            {
                deploymentUI.computers.Add(computerId);
                deploymentUI.Update();
            }
        }

        #region "  IComponent  "
        public int MenuAction
        {
            get { return 16; }
        }

        public string MenuGUID
        {
            get { return "98F3283B-7129-47B8-835A-9A732DB2CFBD"; }
        }

        public LabTech.Interfaces.MenuLocations MenuLocation
        {
            get { return LabTech.Interfaces.MenuLocations.ClientTools; }
        }

        public string MenuText
        {
            get { return "SOLVEREN Deployment"; }
        }

        public string Name
        {
            get { return "SOLVEREN - Deployment Menu"; }
        }

        public string ScriptGUID
        {
            get { return ""; }
        }

        /// <summary>
        /// The script, shell and command hooks all return empty strings; the menu's work happens
        /// entirely in Execute.
        /// </summary>
        public string ScriptParameters(int computerId, ref System.Collections.Hashtable replacements)
        {
            return "";
        }

        public string ShellCommandLine(int computerId, ref System.Collections.Hashtable replacements)
        {
            return "";
        }

        public int ShellFlags
        {
            get { return 0; }
        }

        public int CommandID
        {
            get { return 0; }
        }

        public bool ControlCenterOnce
        {
            get { return true; }
        }

        public void Decommision()
        {
        }

        /// <summary>
        /// Returns true whatever the command level, permissions or user classes passed in.
        /// </summary>
        public bool ShowMenu(int commandLevel, long permissions, string userClasses)
        {
            return true;
        }
        #endregion
        public System.Collections.Hashtable LoadParameters(System.Windows.Forms.Form sourceForm)
        {
            return new System.Collections.Hashtable();
        }

        public string CommandParameters(int computerId, ref System.Collections.Hashtable replacements)
        {
            return "";
        }

        public string ControlCenterExecute(int computerId, ref System.Collections.Hashtable replacements)
        {
            return "";
        }

        public string ControlCenterParameters(int computerId, ref System.Collections.Hashtable replacements)
        {
            return "";
        }
    }

}
