/*
 * Wraps an external configuration editor around a temporary XML file. The constructor seeds the
 * file with an empty root element, SetConfig and GetConfig write and read that file, and the Start
 * variants launch the editor on it and block until it exits. A caller typically sets the config,
 * starts the editor, reads the edited text back, and then disposes the object to delete the file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace GarmeVio
{
    internal class PolicyEditorV5 : IDisposable
    {
        private readonly string tmpFile;
        private readonly Process editor = new Process();
        private string level = "";
        private readonly string LTEDITBasic = "";

        public PolicyEditorV5()
        {
            if (!Directory.Exists(Global.BinDirectory))
            {
                Directory.CreateDirectory(Global.BinDirectory);
            }
            LTEDITBasic = Path.Combine(Global.BinDirectory, "LTEDITBasic.xml");
            // Sets a global application setting as a side effect of constructing an editor, so the
            // change reaches beyond this instance.
            Properties.Settings.Default.Advanced = true;
            // GetTempFileName creates an empty file. It is deleted and rewritten so the editor
            // opens a valid XML document with a single empty root element.
            tmpFile = Path.GetTempFileName();
            if (File.Exists(tmpFile))
            {
                File.Delete(tmpFile);
            }
            using (var writer = new StreamWriter(tmpFile))
            {
                writer.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                writer.WriteLine("<SOLVEREN>");
                writer.WriteLine("</SOLVEREN>");
            }
            editor.StartInfo.FileName = Global.CfgEditor;


        }

        public string GetTempFile()
        {
            return tmpFile;
        }

        public static bool EditorFound()
        {
            if (!File.Exists(Global.CfgEditor))
                return false;
            else
                return true;
        }

        public string GetConfig()
        {
            using (var reader = File.OpenText(tmpFile))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Null or empty input is ignored, which leaves the previous file contents (initially the
        /// skeleton) in place.
        /// </summary>
        public void SetConfig(string config)
        {
            if (string.IsNullOrEmpty(config))
                return;
            File.WriteAllText(tmpFile, config);
        }

        public void Start()
        {
            // level is never reassigned in this class, so the leading argument is empty and only
            // the quoted temp path and switches reach the editor.
            Start(string.Format("{0}  \"{1}\" -console", level, tmpFile));
        }

        public void StartReadOnly()
        {
            Start(string.Format("{0}  \"{1}\" -readonly -console -disablefilechange", level, tmpFile));
        }

        /// <summary>
        /// Same switches as StartReadOnly but without the level prefix.
        /// </summary>
        public void ShowResult()
        {
            Start(string.Format("\"{0}\" -readonly -console -disablefilechange", tmpFile));
        }

        /// <summary>
        /// Reuses the one Process instance for every launch. WaitForExit blocks the calling thread
        /// until the editor closes, so GetConfig afterwards sees the saved changes. If the editor
        /// executable is missing, a message box is shown and nothing is launched.
        /// </summary>
        private void Start(string arguments)
        {
            if (!EditorFound())
            {
                MessageBox.Show("Configuration Editor or it's dependencies not found, please run the update tool\n\n LabTech Control Center -> SOLVEREN -> Updates");
                return;
            }


            editor.StartInfo.Arguments = arguments;
            editor.Start();
            editor.WaitForExit();
        }

        public void Dispose()
        {
            editor.Dispose();
            // The temp file is deleted here, so GetConfig, SetConfig and Start must not be called
            // after Dispose.
            File.Delete(tmpFile);
        }
    }
}
