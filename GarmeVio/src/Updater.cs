/*
 * Asks an update server about an app version and downloads the release it names. CheckUpdates
 * posts app, version and format as form values and deserializes the JSON reply into a Release.
 * DownloadUpdate on that Release saves download_url into a directory. When extraction is on, it
 * fetches 7za.exe from extract_url if it is missing and runs it hidden to unpack the download
 * there. Both URLs must pass HttpsUri first.
 */
using System;
using System.IO;
using System.Net;

using System.Web.Script.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Collections.Specialized;
using System.Xml.Serialization;

namespace GarmeVio {
    public static class Updater {
        private static string server_url = "https://updater.example/UPDATER/";
        
        [DataContract] // Serializable object for downloaded JSON updates
        public class Release {
            /// <summary>
            /// These are status messages indexed by a numeric code that the server sends in place
            /// of a version string.
            /// </summary>
            static String[] ErrorCodes = new String[]{
"Current version is up-to-date.",
"Error: Could not load data for requested app.",
"Error: No update data found.",
"Error: Current version is not supported by updater.",
"Error: Current version is not supported by updater.",
"Error: Current version is not supported by updater."

            };

            string Version = "";
            [DataMember] public string version{
                get
                {
                    // A value of one character or less is read as a status code, so "0" returns
                    // "Current version is up-to-date." and a real version like "1.4" is returned
                    // as is.
                    if(Version.Length > 1)
                    {
                        return Version;
                    }else{
                        return ErrorCodes[Convert.ToInt32(Version)];
                    }
                }
                set{
                    // Trimming runs before the length check, so a code padded with whitespace,
                    // such as " 2 ", still counts as a one-character status code.
                    Version = value.Trim();
                }
            }
            [DataMember] public string description = "";
            [DataMember] public string changelog = "";
            [DataMember] public string custom_1 = "";
            [DataMember] public string custom_2 = "";
            [DataMember] public string custom_3 = "";
            [DataMember] public string custom_4 = "";
            [DataMember] public string download_url = "";
            [DataMember] public string extract_url = "";
            public string downloaded_filename = "";
            public string downloaded_path = "";            

            public void DownloadUpdate(string directory, bool extract_zip = true){
                using System.Net.WebClient fileTransfer = new System.Net.WebClient();
                Uri uri_download = HttpsUri(download_url);
                directory = Path.GetFullPath(directory);
                string extension = Path.GetExtension(uri_download.LocalPath);

                // This uses the raw field, so version 1.2.3 with a .zip URL becomes
                // "update_1-2-3.zip".
                downloaded_filename = "update_" + Version.Replace('.','-') + extension;
                downloaded_path = directory + "\\" + downloaded_filename;
                string sevenzip_filename = directory + "\\7za.exe";

                System.IO.Directory.CreateDirectory(directory);
                fileTransfer.DownloadFile(uri_download.AbsoluteUri, downloaded_path);

                if(extract_zip){
                    Uri uri_7za = HttpsUri(extract_url);
                    // An existing 7za.exe in the directory is reused and not downloaded again.
                    if(!File.Exists(sevenzip_filename)){
                        fileTransfer.DownloadFile(uri_7za.AbsoluteUri, sevenzip_filename);
                    }
                    System.Diagnostics.ProcessStartInfo procStartInfo = new System.Diagnostics.ProcessStartInfo();
                    procStartInfo.FileName = sevenzip_filename;
                    procStartInfo.WorkingDirectory = directory;
                    // "x" extracts with stored paths and "-y" answers every prompt, so the hidden
                    // process never waits for input. The bare filename resolves because
                    // WorkingDirectory is the target directory.
                    procStartInfo.Arguments = "x \"" + downloaded_filename + "\" -y";
                    procStartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                    using System.Diagnostics.Process process = System.Diagnostics.Process.Start(procStartInfo);
                    // The method waits for the extractor to exit, so the files are already
                    // unpacked when it returns.
                    process.WaitForExit();
                }
            }

            //the update and its extractor are run once downloaded, so they come only over a verified TLS connection
            private static Uri HttpsUri(string url){
                Uri uri = new Uri(url);
                if(uri.Scheme != Uri.UriSchemeHttps)
                    throw new WebException("Updates are downloaded over https only: " + url);
                return uri;
            }
        }
        
        public static Release CheckUpdates(string app, string version, bool html = false){
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("app", app);
            parameters.Add("version", version);
            // The html flag only changes the format value that the server receives.
            parameters.Add("format", html ? "html" : "plain");
            string response = "";
            
            ELog.Send("Updater - app: {0} version: {1}", app, version);

            using (System.Net.WebClient fileTransfer = new System.Net.WebClient())
            {
                // WebClient.UploadValues sends the collection as a form-encoded POST and returns
                // the raw response bytes.
                byte[] responsebytes = fileTransfer.UploadValues(server_url, parameters);
                response = System.Text.Encoding.UTF8.GetString(responsebytes);
            }
            
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Release));
            MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(response));
            // The version property's setter runs during deserialization, so the server's version
            // or status code is trimmed as it is read.
            return (Release)serializer.ReadObject(stream);
        }
    }
}
