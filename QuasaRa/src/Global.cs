/*
 * Holds process-wide values: version and setup-state numbers, plus directory paths built from the
 * per-user and machine-wide application-data folders at type initialization. The subfolder paths
 * end in a backslash, so callers append file names directly.
 */
using System;

namespace QuasaRa
{
	static class Global
	{
		//assembly info
		public static int Version = 510;
		public static int SetupState = 0;

		//filesystem
		public static string UserDirectory = $@"{System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)}\ESET";
		public static string CommonDirectory = $@"{System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\ESET";
			
		public static string LogDirectory = $@"{CommonDirectory}\ESET Remote Administrator Plugin for LabTech\logs\";
		public static string TempDirectory = $@"{UserDirectory}\ESET Remote Administrator Plugin for LabTech\TEMP\";
		public static string DbDirectory = $@"{CommonDirectory}\ESET Remote Administrator Plugin for LabTech\";
		public static string LayoutDirectory = Global.UserDirectory + @"\ESET Remote Administrator Plugin for LabTech\layout\";
		public static string BinDirectory = $@"{CommonDirectory}\ESET Remote Administrator Plugin for LabTech\bin\";

		static string ProgramFilesx86()
		{
			// A 64-bit process, or a 32-bit process whose PROCESSOR_ARCHITEW6432 variable is set,
			// reads the x86 Program Files variable. Any other process reads the plain one.
			if (8 == IntPtr.Size || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
			{ return Environment.GetEnvironmentVariable("ProgramFiles(x86)"); }
			return Environment.GetEnvironmentVariable("ProgramFiles");
		}
	}
}
