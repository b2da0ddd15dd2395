/*
 * A right-click menu entry for agents in the LabTech control center that gathers selected
 * computers into one deployment window. Execute reuses that window if it is already open, or
 * creates it, then adds the clicked computer's id to the window's list. The remaining interface
 * members return fixed values, so the menu supplies no script or shell command.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections;


using LabTech.Interfaces;
using GarmeVio.CONTROLS;

namespace GarmeVio
{
    public class DeploymentMenu : LabTech.Interfaces.ICustomMenu
    {
        /// <summary>
        /// Deployment window that collects computer ids. Execute replaces it only when no form of
        /// this type is open, and reuses it on later clicks.
        /// </summary>
        public DeploymentCreateFromMenu deploymentUI;
        protected LabTech.Interfaces.IControlCenter controlCenterHost;

        /// <summary>
        /// Keeps the host passed in by the platform in controlCenterHost.
        /// </summary>
        public void Initialize(LabTech.Interfaces.IControlCenter host) {
            this.controlCenterHost = host;
        }

        public void Execute(int computerId, System.Windows.Forms.Form sourceForm,
        ref System.Collections.Hashtable replacements) {

            // Searches every open form, so repeated clicks share one deployment window; when one
            // is found, the form in deploymentUI is reused.
            bool isOpen = Application.OpenForms.OfType<DeploymentCreateFromMenu>().Any();
            if (!isOpen) {
                this.deploymentUI = new DeploymentCreateFromMenu();
                // If ready is false, the window is created but neither shown nor brought to front,
                // and the computer id is still added below.
                if (this.deploymentUI.ready)
                    this.deploymentUI.Show();
            }

            if (this.deploymentUI.ready) {
                this.deploymentUI.BringToFront();
            }

            // Adds each id once: clicking agent 5 twice leaves one 5 in the list. Update runs only
            // when the list changes.
            if (!this.deploymentUI.computers.Contains(computerId)) {
                this.deploymentUI.computers.Add(computerId);
                this.deploymentUI.Update();
            }
        }




        #region Properties defined according to ICustomMenu Interface

        public int MenuAction {
            get { return 16; }
        }

        public string MenuGUID {
            get { return "98F3283B-7129-47B8-835A-9A732DB2CFBA"; }
        }

        public MenuLocations MenuLocation {
            // Both flags are combined, so the entry appears in the agent list and in the agent
            // tree.
            get { return MenuLocations.AgentList | MenuLocations.TreeAgents; }
        }

        public string MenuText {
            get { return "SOLVEREN Deployment"; }
        }

        public string Name {
            get { return "SOLVEREN - Deployment Menu"; }
        }

        public string ScriptGUID {
            get { return ""; }
        }

        public string ScriptParameters(int computerId,
            ref System.Collections.Hashtable replacements) {
            return "";
        }

        public string ShellCommandLine(int computerId,
            ref System.Collections.Hashtable replacements) {
            return "";
        }

        public int ShellFlags {
            get { return 0; }
        }
        #endregion

        #region Stubs not currently being implemented
        public int CommandID {
            get { return 0; }
        }

        public bool ControlCenterOnce {
            get { return true; }
        }

        public void Decommision() { }

        /// <summary>
        /// Shows the menu to every user, whatever their command level, permissions or classes.
        /// </summary>
        public bool ShowMenu(int commandLevel, long permissions, string userClasses) {

            return true;
        }

        /// <summary>
        /// Builds a new empty table on each call, so no earlier options are carried over.
        /// </summary>
        public Hashtable LoadParameters(System.Windows.Forms.Form sourceForm) {
            // Returns last options used for ShellCommands and Scripts.
            // Not Used
            return new System.Collections.Hashtable();

        }

        public string CommandParameters(int computerId,
            ref Hashtable replacements) { return ""; }

        public string ControlCenterExecute(int computerId,
            ref  Hashtable replacements) { return ""; }

        public string ControlCenterParameters(int computerId,
            ref Hashtable replacements) { return ""; }
        #endregion
    }
}
