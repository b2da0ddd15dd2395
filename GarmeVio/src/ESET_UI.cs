/*
 * Opens the ESET plugin UI and picks which window to show from the server state. All the work runs
 * in the ESET_UI constructor. It first closes any open dashboard, setup dialog or splash, then
 * reads the ServerState property. When that property is ready and SOLVERENState reports DLLs, it
 * shows the dashboard if servers are connected. If servers are found but not connected, it opens
 * the ServerSetup dialog; if none are found, it runs a role-detection check and shows a message.
 * bringToFront and its two USER32 imports raise an existing top-level window by its title.
 */
namespace GarmeVio
{
    using GarmeVio.CONTROLS;
    using System;
    using System.Data;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    internal class ESET_UI
    {
        public ESET_UI()
        {
                try
                {
                    ELog.Send("ESET UI... Starting");
                    // OfType on Application.OpenForms matches only this process's open forms, and
                    // only the first match of each type is closed.
                    if (Application.OpenForms.OfType<ESET_UI_MAIN>().Any())
                    {
                        Application.OpenForms.OfType<ESET_UI_MAIN>().First().Close();
                    }
                    if (Application.OpenForms.OfType<ServerSetup>().Any())
                    {
                        Application.OpenForms.OfType<ServerSetup>().First().Close();
                    }
                    if (Application.OpenForms.OfType<SplashForm>().Any())
                    {
                        SplashForm.CloseSplash(SplashTypeOfMessage.Success, string.Empty, false);
                    }
                    // Any value other than exactly "READY" counts as not ready, and the value
                    // itself is shown to the user as the details text.
                    string serverState = ESETLTDB.GetProperty("ServerState");
                    if (serverState != "READY")
                    {
                        MessageBox.Show(string.Format("The LabTech server is missing ESET dependencies{0}Details:{0}{0}{1}{0}{0}*If you recently updated the plug-in this could be temporary while the server downloads new dependencies.", Environment.NewLine, serverState));
                    }
                    else
                    {
                        // Refreshes the flags read below; when DLLsFound is false, the constructor
                        // ends without showing any message.
                        SOLVERENState.Update(false);
                        if (SOLVERENState.DLLsFound)
                        {
                            if (!SOLVERENState.ServersConnected)
                            {
                                ELog.Send("ESET State: Not Ready");
                                if (!SOLVERENState.ServersFound)
                                {
                                    ELog.Send("No Servers Found");
                                    ELog.Send("Verifying Role Detection is set up...");
                                    // The check expects exactly two matching role definitions; any
                                    // other count, including zero, is treated as not set up.
                                    string query = string.Format("SELECT RoleDetectionGuid FROM roledefinitions WHERE RoleDetectionGuid IN ({0})", SOLVERENRoles.Servers.sql);
                                    DataTable table = ESETLTDB.LtQuery(query).Tables[0];
                                    if (table.Rows.Count == 2)
                                    {
                                        ELog.Send("Verifying Role Detection is set up...Verified");
                                        MessageBox.Show("No ESET Servers have been found.\nPlease check detected roles in LabTech.\n\nTo check roles for a PC:\n1.) Open the PC Details in LabTech\n2.)Click the \"Detected Roles\" Tab.\n\n*Requires ESET Server Version 5.2 or later.");
                                    }
                                    else
                                    {
                                        ELog.Send("Verifying Role Detection is set up...Not set up");
                                        ELog.Send("Attempting to setup Role Detection...");
                                        SOLVERENRoles.CheckRoleDefinitions();
                                        // Runs the same query again after CheckRoleDefinitions, so
                                        // success is judged by the rows now present rather than by
                                        // the call itself.
                                        table = ESETLTDB.LtQuery(query).Tables[0];
                                        if (table.Rows.Count == 2)
                                        {
                                            ELog.Send("Attempting to setup Role Detection...Success");
                                            MessageBox.Show("No ESET Servers have been found.\n\nLabTech might take a few minutes to detect ESET Servers");
                                        }
                                        else
                                        {
                                            MessageBox.Show("No ESET Servers have been found.\n\nAttempted to set up Role Detection but an unknown error has occurred.");
                                            ELog.Send("Attempting to setup Role Detection...Failed");
                                        }
                                    }
                                }
                                else
                                {
                                    ELog.Send("Servers Found");
                                    ELog.Send("Starting Server Setup Dialog...");
                                    // Shown non-modally, so the constructor returns without
                                    // waiting for the dialog to close.
                                    new ServerSetup().Show();
                                }
                            }
                            else
                            {
                                ELog.Send("ESET State: Ready");
                                try
                                {
                                    ELog.Send("Starting Splash Screen");
                                    // The splash stays up while ESET_UI_MAIN is constructed and
                                    // closes before the dashboard is shown, so slow work in that
                                    // constructor happens behind the splash.
                                    SplashForm.ShowSplashScreen();
                                    ELog.Send("Starting ESET Dashboard");
                                    ESET_UI_MAIN eset_ui_main = new ESET_UI_MAIN();
                                    SplashForm.CloseSplash(SplashTypeOfMessage.Success, string.Empty, false);
                                    eset_ui_main.Show();
                                    eset_ui_main.BringToFront();
                                }
                                catch (Exception exception)
                                {
                                    // After this log, the exception reaches the outer catch, which
                                    // logs the same message a second time before it propagates.
                                    ELog.Send("Error:" + exception.Message);
                                    throw;
                                }
                            }
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logs the error, then rethrows with the stack intact, so whoever calls new
                    // ESET_UI() still sees the failure.
                    ELog.Send("Error:" + ex.Message);
                    throw;
                }
        }

        /// <summary>
        /// Looks for a top-level window whose title matches exactly, with any window class; returns
        /// false if there is none, and otherwise true even if SetForegroundWindow did not bring the
        /// window forward.
        /// </summary>
        public static bool bringToFront(string title)
        {
            IntPtr hWnd = FindWindow(null, title);
            if (hWnd == IntPtr.Zero)
            {
                return false;
            }
            SetForegroundWindow(hWnd);
            return true;
        }

        /// <summary>
        /// With CharSet.Unicode, strings are marshalled as UTF-16 and the wide FindWindowW export
        /// is bound.
        /// </summary>
        [DllImport("USER32.DLL", EntryPoint = "FindWindow", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("USER32.DLL", EntryPoint = "SetForegroundWindow")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
