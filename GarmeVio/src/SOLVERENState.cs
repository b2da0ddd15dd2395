/*
 * Holds process-wide static readiness state: whether dependency files exist at their expected
 * sizes, whether database servers are known and connected, and any errors. Update rebuilds the
 * dependency table from an embedded XML resource. It then either checks the files and starts async
 * downloads of missing or out-of-date ones, or goes straight to the server check once the files
 * were found. The last finished download triggers DownloadsCompleted, which copies files into
 * place, retries permission failures elevated, re-checks sizes and then checks servers.
 * DownloadInProgress blocks Update while this chain runs.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Diagnostics;

namespace GarmeVio
{
    public static class SOLVERENState
    {
        /// <summary>
        /// Each value indexes StatusDescriptions, so the two must stay in the same order. The
        /// number is stored in the state column and matched by the Select filters below.
        /// </summary>
        private enum Status
        {
            Unknown = 0,
            Checking = 1,
            Missing = 2,
            OutOfDate = 3,
            Downloading = 4,
            DownloadFailed = 5,
            DownloadSuccess = 6,
            Copying = 7,
            Permissions = 8,
            CopyFailed = 9,
            Updated = 10,
            UpToDate = 11
        };

        /// <summary>
        /// ResetState clears the server and readiness flags but not DLLsFound, which stays true
        /// once set so later Update calls skip the file check.
        /// </summary>
        public static bool ServersFound = false;
        public static bool ServersConnected = false;
        public static bool DLLsFound = false;
        public static bool Ready = false;
        public static DataTable Dependencies = new DataTable();
        public static DataTable ERAServers = new DataTable();
        /// <summary>
        /// Maps each running WebClient to its dependency row so the event handlers can find the
        /// row. An entry is removed when its download completes.
        /// </summary>
        private static Dictionary<WebClient, DataRow> Downloads = new Dictionary<WebClient, DataRow>();
        public static List<string> Errors = new List<string>();
        public static List<DataRow> elevate = new List<DataRow>();
        public static bool DownloadInProgress = false;
        private static string[] StatusDescriptions = {
                                                         "",
                                                         "Checking...",
                                                         "Missing...",
                                                         "Out-of-Date...",
                                                         "Download...",
                                                         "Download Failed",
                                                         "Downloaded!",
                                                         "Copying...",
                                                         "File Permissions...",
                                                         "Copy Failed",
                                                         "Updated!",
                                                         "Up-to-Date!"
                                                     };

        /// <summary>
        /// Sets the numeric state and its display text together.
        /// </summary>
        private static void Update(DataRow row, Status status)
        {
            row["state"] = (int)status;
            row["information"] = StatusDescriptions[(int)status];
        }

        /// <summary>
        /// Does nothing while downloads or copying are under way. Every call rebuilds the table.
        /// The file check runs whenever DLLsFound is false or force is true; otherwise only the
        /// servers are checked.
        /// </summary>
        public static void Update(bool force = false)
        {
            if (!DownloadInProgress)
            {
                ResetState();
                if (!DLLsFound || force)
                {
                    CheckDependencies();

                }
                else
                {
                    CheckERA();

                }
            }
        }

        /// <summary>
        /// TableName and the columns are set before ReadXml so the resource loads into this schema,
        /// with state and percent as integers.
        /// </summary>
        private static void ResetState()
        {
            Errors = new List<string>();
            elevate = new List<DataRow>();
            Dependencies = new DataTable();
            Dependencies.TableName = "DEPENDENCY";
            Dependencies.Columns.Add("filename", typeof(string));
            Dependencies.Columns.Add("update_size", typeof(string));
            Dependencies.Columns.Add("client", typeof(string));
            Dependencies.Columns.Add("server", typeof(string));
            Dependencies.Columns.Add("download_v", typeof(string));
            Dependencies.Columns.Add("directory", typeof(string));
            Dependencies.Columns.Add("information", typeof(string));
            Dependencies.Columns.Add("state", typeof(int));
            Dependencies.Columns.Add("percent", typeof(int));
            Dependencies.ReadXml(new StringReader(GarmeVio.Properties.Resources.dependencies));
            Ready = false;
            ServersFound = false;
            ServersConnected = false;
        }
        private static void CheckDependencies()
        {
            ELog.Send("Checking SOLVEREN Dependencies...");
            try
            {
                ProcessTableData();
                ProcessExisting();
                // At this point, rows not UpToDate are the ones ProcessExisting marked Missing or
                // OutOfDate.
                DataRow[] missing = Dependencies.Select("state <> " + (int)Status.UpToDate);
                if (missing.Count() > 0)
                {
                    // Only a non-client install reports its state through the database property.
                    if (!Global.LTClient)
                    {
                        ESETLTDB.SetProperty("ServerState", "Missing Dependencies. Attempting to update.");
                    }
                    //create missing directories. 
                    Directory.CreateDirectory(Global.TempDirectory);
                    Directory.CreateDirectory(Global.BinDirectory);
                    Directory.CreateDirectory(Global.CommonDirectory);
                    Directory.CreateDirectory(Global.DbDirectory);
                    Directory.CreateDirectory(Global.UserDirectory);
                    Directory.CreateDirectory(Global.LayoutDirectory);
                    if (Global.LTClient)
                    {
                        CONTROLS.SOLVERENUpdater esetupdate = new CONTROLS.SOLVERENUpdater();
                        esetupdate.Show();
                    }
                    // Set before any download starts, so an Update call arriving meanwhile cannot
                    // rebuild the table mid-download.
                    DownloadInProgress = true;
                    foreach (DataRow row in missing)
                    {
                        WebClient client = new WebClient();
                        string uri = Global.UpdateServer + row["download_v"].ToString() + "/" + row["filename"].ToString();
                        row["information"] = "Downloading...";

                        client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressChanged);
                        client.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadFileCompleted);
                        // The row is registered before the download starts so the progress and
                        // completion handlers always find it.
                        Downloads.Add(client, row);
                        // The file lands in the temp directory under its own name;
                        // DownloadsCompleted later copies it to directory.
                        client.DownloadFileAsync(new Uri(uri), Global.TempDirectory + row["filename"].ToString());
                    }
                }
                else
                {
                    // Nothing is missing, so the files count as ready and the server check
                    // follows.
                    DLLsFound = true;
                    if (!Global.LTClient)
                    {
                        ESETLTDB.SetProperty("ServerState", "READY");
                    }
                    CheckERA();
                }

            }
            catch (Exception ex)
            {
                //a download that never started will not complete: drop it, and stay in progress only while others run
                foreach (WebClient idle in Downloads.Keys.Where(c => !c.IsBusy).ToList())
                    Downloads.Remove(idle);
                DownloadInProgress = Downloads.Count > 0;
                DependencyError(ex);
            }
        }
        /// <summary>
        /// Records the message for readers of Errors, sets the server state for non-client installs
        /// and logs the full exception.
        /// </summary>
        private static void DependencyError(Exception ex)
        {
            Errors.Add(String.Format("Error setting up dependencies: {0}", ex.Message));
            if (!Global.LTClient)
            {
                ESETLTDB.SetProperty("ServerState", "An error occurred setting up dependencies.\\nCheck SOLVEREN log.");
            }
            ELog.Send("Error setting up dependencies: {0}", ex);
        }
        /// <summary>
        /// Runs only once the files are confirmed. ServersFound becomes true when at least one ERA
        /// row is joined to a computer role. Ready and ServersConnected are true only if one of
        /// those rows has connected equal to 1, compared as text so it works whatever the column
        /// type.
        /// </summary>
        private static void CheckERA()
        {
            if (DLLsFound)
            {
                ESETLTDB.SyncServers();
                ELog.Send("Checking ERA Servers...");
                try
                {
                    ERAServers = ESETLTDB.GetServers();
                    using (DataTable servers = ESETLTDB.LtQuery("SELECT DISTINCT plugin_eset_ra_era.era_id,plugin_eset_ra_era.connected FROM plugin_eset_ra_era JOIN computerroledefinitions ON plugin_eset_ra_era.era_id = computerroledefinitions.ComputerId").Tables[0])
                    {
                        ELog.Send("Found {0} SOLVEREN Servers", servers.Rows.Count);
                        if (servers.Rows.Count > 0)
                        {
                            ServersFound = true;
                            ServersConnected = servers.Rows.Cast<DataRow>().Where(myRow => myRow["connected"].ToString() == "1").Any();
                            ELog.Send(String.Format("Found Connected Servers: {0}", ServersConnected.ToString()));
                            Ready = ServersConnected;
                        }
                    }
                    ELog.Send("Checking for ERA Servers...Done");
                }
                catch (Exception ex)
                {
                    ELog.Send("Checking for ERA Servers...Failed - {0}", ex.Message);
                    Errors.Add(String.Format("Checking for ERA Servers...Failed - {0}", ex.Message));
                }
            }

        }
        /// <summary>
        /// Marks the row failed or downloaded, then drops and disposes the client. Post-processing
        /// runs only when this was the last entry, so every download finishes, failed or not,
        /// before copying starts.
        /// </summary>
        private static void DownloadFileCompleted(Object sender, AsyncCompletedEventArgs e)
        {
            //get the sender object.
            WebClient download = (WebClient)sender;
            if (e.Error != null)
            {
                Update(Downloads[download], Status.DownloadFailed);
                ELog.Send("Download Error: " + e.Error.Message);
            }
            else
            {
                Update(Downloads[download], Status.DownloadSuccess);
                ELog.Send(Downloads[download]["filename"] + " downloaded sucessfully.");
            }
            //remove from downloads
            Downloads.Remove(download);
            download.Dispose();
            //run downloaded when we finish with all the downloads.
            if (Downloads.Count == 0)
            {
                DownloadsCompleted();
            }

        }
        /// <summary>
        /// Stores the percentage on the row for display, and logs at 0, 25, 50, 75 and 100 percent.
        /// </summary>
        private static void DownloadProgressChanged(Object sender, DownloadProgressChangedEventArgs e)
        {
            //Update the Progress Field
            Downloads[(WebClient)sender]["percent"] = e.ProgressPercentage;
            if (e.ProgressPercentage % 25 == 0)
            {
                ELog.Send("Downloading {0} - {1}%", Downloads[(WebClient)sender]["filename"], e.ProgressPercentage);
            }
        }
        /// <summary>
        /// Works in four phases over rows selected by state. First it copies each size-checked
        /// download into place, then it retries permission failures with one elevated copy. Next it
        /// marks the remaining copies Updated or CopyFailed by destination size. Last it declares
        /// readiness only if every row is Updated or UpToDate. Rows copied in the first phase keep
        /// DownloadSuccess until the third phase checks them.
        /// </summary>
        private static void DownloadsCompleted()
        {
            try
            {
                string localPath;
                string tempPath;

                //handle non-admin copies
                foreach (DataRow row in Dependencies.Select("state = " + (int)Status.DownloadSuccess))
                {
                    localPath = row["directory"].ToString() + row["filename"].ToString();
                    tempPath = Global.TempDirectory + row["filename"].ToString();
                    if (File.Exists(tempPath))
                    {
                        FileInfo temp_file = new FileInfo(tempPath);
                        long tempSize = temp_file.Length;
                        // A temp file whose size differs from update_size is not copied. For
                        // example, a 40,000-byte file against an expected 52,000 becomes
                        // DownloadFailed.
                        long updateSize = Convert.ToInt64(row["update_size"].ToString());
                        if (tempSize != updateSize)
                        {
                            Update(row, Status.DownloadFailed);
                            ELog.Send(row["filename"] + " - download failed. - Downloaded file isn't the expected size.");

                        }
                        else
                        {
                            //handle permission exception
                            try
                            {
                                Directory.CreateDirectory(row["directory"].ToString());
                                if (!File.Exists(localPath))
                                {
                                    System.IO.File.Copy(tempPath, localPath);
                                }
                                else
                                {
                                    // An existing destination is swapped for the temp file, and no
                                    // backup is kept.
                                    System.IO.File.Replace(tempPath, localPath, null);
                                }
                            }
                            catch (UnauthorizedAccessException)
                            {
                                // Rows marked here go to the elevated copy below and are skipped
                                // by the third phase, which selects only DownloadSuccess.
                                Update(row, Status.Permissions);
                            }
                        }
                    }
                }


                //handle cases where the file is hung up and is elevated.
                if (Dependencies.Select("state = " + (int)Status.Permissions).Any())
                {
                    using Process proc = new Process();
                    ProcessStartInfo procinfo = new ProcessStartInfo();
                    //elevate the permissions.
                    procinfo.UseShellExecute = true;
                    procinfo.WindowStyle = ProcessWindowStyle.Hidden;
                    procinfo.RedirectStandardInput = false;
                    // Verb runas needs UseShellExecute set to true; it asks for cmd to start
                    // elevated. All files go in one command so elevation is requested once. /C
                    // runs the chained commands, /y overwrites and /b copies in binary mode.
                    procinfo.FileName = "cmd.exe";
                    procinfo.Verb = "runas";
                    string copycmd = "/C ";
                    foreach (DataRow row in Dependencies.Select("state = " + (int)Status.Permissions))
                    {
                        // Commands are joined with &, so cmd runs each copy even when an earlier
                        // one fails.
                        copycmd += "copy /y /b \"" + Global.TempDirectory + row["filename"] + "\" \"" + row["directory"] + row["filename"] + "\" & ";
                    }
                    procinfo.Arguments = copycmd;
                    proc.StartInfo = procinfo;
                    proc.Start();
                    // Waits so the destination sizes can be checked right after.
                    proc.WaitForExit();
                    //at this point it is a gamble wether or not the dlls are in their proper place.
                    foreach (DataRow row in Dependencies.Select("state = " + (int)Status.Permissions))
                    {
                        // Only destinations that now match update_size become Updated; the rest
                        // stay Permissions and so block readiness.
                        if (File.Exists(row["directory"].ToString() + row["filename"]))
                        {
                            FileInfo local_file = new FileInfo(row["directory"].ToString() + row["filename"]);
                            long localSize = local_file.Length;
                            long updateSize = Convert.ToInt64(row["update_size"].ToString());
                            if (localSize == updateSize)
                            {
                                Update(row, Status.Updated);
                            }
                        }
                    }

                }
                //in either case that we had already copied the files or have tried to elevate, check if the update was a sucess.
                foreach (DataRow row in Dependencies.Select("state = " + (int)Status.DownloadSuccess))
                {
                    localPath = row["directory"].ToString() + row["filename"].ToString();
                    // A destination that does not exist leaves the row as DownloadSuccess, which
                    // also blocks readiness.
                    if (File.Exists(localPath))
                    {
                        FileInfo local_file = new FileInfo(localPath);
                        long localSize = local_file.Length;
                        long updateSize = Convert.ToInt64(row["update_size"].ToString());
                        if (localSize != updateSize)
                        {
                            Update(row, Status.CopyFailed);
                        }
                        else
                        {
                            Update(row, Status.Updated);
                        }
                    }
                }


                // Ready only when no row is left in any other state, such as Missing,
                // DownloadFailed, Permissions or CopyFailed.
                if (Dependencies.Select("state <> " + (int)Status.Updated + " AND state <> " + (int)Status.UpToDate).Count() == 0)
                {
                    if (!Global.LTClient)
                    {
                        ESETLTDB.SetProperty("ServerState", "READY");
                    }
                    DLLsFound = true;
                    CheckERA();
                }
                else
                {
                    if (!Global.LTClient)
                    {
                        ESETLTDB.SetProperty("ServerState", "An error occurred setting up dependencies.\\nCheck SOLVEREN log.");
                    }
                }
            }
            catch (Exception ex)
            {
                //a copy that failed otherwise than on permissions (a locked file, a declined elevation)
                DependencyError(ex);
            }
            finally
            {
                // Cleared on success or failure so the next Update call can run.
                DownloadInProgress = false;
            }
        }
        private static void ProcessTableData()
        {
            foreach (DataRow row in Dependencies.Rows)
            {
                row["directory"] = row["directory"].ToString().Replace("@LT@", Global.DLLDirectory);
                row["directory"] = row["directory"].ToString().Replace("@COMMONBIN@", Global.BinDirectory);
                row["directory"] = row["directory"].ToString().Replace("@REPORTS@", Global.ReportDirectory);
                row["state"] = (int)Status.Unknown;
                row["information"] = "Checking...";
            }
            // Removes rows marked 'false' in the client or server column, chosen by install type,
            // since this install does not need them. AcceptChanges removes them for good, so later
            // loops never touch deleted rows, which would throw.
            DataRow[] invalid_table = Dependencies.Select((Global.LTClient ? "client" : "server") + " = 'false'");
            foreach (DataRow r in invalid_table)
            {
                r.Delete();
            }
            Dependencies.AcceptChanges();
        }
        /// <summary>
        /// Judges each file only by existence and byte size. A present file of exactly update_size
        /// is UpToDate, any other size is OutOfDate, and an absent file is Missing. A non-numeric
        /// update_size throws and reaches the catch in CheckDependencies.
        /// </summary>
        private static void ProcessExisting()
        {
            foreach (DataRow row in Dependencies.Rows)
            {
                Update(row, Status.Checking);
                string path = row["directory"].ToString() + row["filename"].ToString();
                if (File.Exists(path))
                {
                    FileInfo local_file = new FileInfo(path);
                    long localSize = local_file.Length;
                    long updateSize = Convert.ToInt64(row["update_size"].ToString());
                    if (localSize != updateSize)
                    {
                        Update(row, Status.OutOfDate);
                    }
                    else
                    {
                        Update(row, Status.UpToDate);
                    }
                }
                else
                {
                    Update(row, Status.Missing);
                }
            }

        }


    }
}
