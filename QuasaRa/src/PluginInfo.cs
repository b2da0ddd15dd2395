/*
 * Implements the host's plugin interface with a fixed name, author, description, file name and
 * version, and answers every install, compatibility, licence and removal check with true.
 */
namespace QuasaRa
{
	using System;
	using LabTech.Interfaces;

	public class PluginInfo : IPlugin
	{
		public static int CustomCommandNumber = 3538;

		public string About
		{
			 get	{ return "This plugin enables deployment in the SOLVEREN Plugin for LabTech (Remote Agent option should be ENABLED for this DLL)"; }
		}

		public string Author
		{
			get { return "SOLVEREN NA"; }
		}

		public string Filename
		{
			get { return "SOLVEREN Remote Administrator V2_Deployment.dll"; }
			// Assigned values are discarded, so Filename always returns the fixed name.
			set {}
		}

		public string hMD5
		{
			get;
			set;
		}

		public bool Install(IControlCenter host) { return true; }

		public bool IsCompatible(IControlCenter host) { return true; }

		public bool IsLicensed(){ return true; }

		public bool IsLicensed(IControlCenter host) { return true; }

		public string Name
		{
			get { return "SOLVEREN Remote Administrator V2 - Deployment"; }
		}

		public bool Remove(IControlCenter host) { return true; }

		public int Version
		{
			get { return 1; }
		}
	}
}
