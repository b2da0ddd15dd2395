/*
 * Describes the plugin to the LabTech host through IPlugin. It reports a fixed name, author, file
 * name and version. Its install, removal, compatibility and licensing checks all report success
 * without doing anything.
 */
namespace GarmeVio
{
    using System;

    public class PluginInfo : LabTech.Interfaces.IPlugin
    {
        /// <summary>
        /// Static and writable, so any code in the process can change this shared value.
        /// </summary>
        public static int CustomCommandNumber = 3537;

        public string About
        {
            get
            {
                return "This plugin is used to manage ESET computers. (Remote Agent option should NOT be enabled for this DLL)";
            }
        }

        public string Author
        {
            get
            {
                return "Example Vendor";
            }
        }

        public string Filename
        {
            get
            {
                return "ESET Remote Administrator V2.dll";
            }
            // Assignments are discarded; the getter always returns the fixed file name.
            set
            {
            }
        }

        /// <summary>
        /// Only stored and returned here; nothing in this class reads it.
        /// </summary>
        public string hMD5 { get; set; }

        public bool Install(LabTech.Interfaces.IControlCenter host)
        {
            return true;
        }

        public bool IsCompatible(LabTech.Interfaces.IControlCenter host)
        {
            return true;
        }

        public bool IsLicensed()
        {
            return true;
        }

        /// <summary>
        /// Both IsLicensed overloads return true without inspecting the host.
        /// </summary>
        public bool IsLicensed(LabTech.Interfaces.IControlCenter host)
        {
            return true;
        }

        public string Name
        {
            get
            {
                return "ESET Remote Administrator V2";
            }
        }

        public bool Remove(LabTech.Interfaces.IControlCenter host)
        {
            return true;
        }

        public int Version
        {
            get
            {
                return 1;
            }
        }
    }
}
