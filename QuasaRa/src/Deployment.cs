using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace QuasaRa
{
	// Carries out one install command from the Control Center:
	// SOLVEREN|<deployment id>|<install 0 = install, 1 = remove>|<product id>|<computer id>|<server address>
	public class Deployment
	{
		public int task_id;
		public int computer_id;
		public int state = 4;
		public string details = "";

		// The installers in Global.BinDirectory, by product id (as the Control Center's product list numbers them)
		private static string[] installers = { "", "endpoint_security_v5.msi", "endpoint_antivirus_v5.msi", "file_security_v5.msi", "endpoint_security_v6.msi", "endpoint_antivirus_v6.msi", "file_security_v6.msi" };
		private const string agentInstaller = "agent_v6.msi";
		private const int serverPort = 2222;
		private const int consolePort = 2223;

		public Deployment(string args)
		{
			string[] parts = (args ?? "").Split('|');
			int install, product_id;
			if (parts.Length != 6 || parts[0] != "SOLVEREN" || !int.TryParse(parts[1], out task_id) || !int.TryParse(parts[2], out install)
				|| !int.TryParse(parts[3], out product_id) || !int.TryParse(parts[4], out computer_id) || product_id < 0 || product_id >= installers.Length)
			{
				details = "Malformed command: " + args;
				return;
			}

			try
			{
				string server = parts[5];
				bool v6 = product_id > 3;
				Language language = Languages.GetFromString(CultureInfo.InstalledUICulture.ThreeLetterWindowsLanguageName) ?? Languages.English;
				string config = Properties.Resources.config_template.Replace("\n", Environment.NewLine);
				config = String.Format(config, product_id, server, serverPort, consolePort, Environment.MachineName, language.ntCode,
					server, serverPort, v6 ? agentInstaller : "", installers[product_id]);

				Directory.CreateDirectory(Global.TempDirectory);
				string configPath = Global.TempDirectory + "install_config.ini";
				File.WriteAllText(configPath, config);

				string installer = Global.BinDirectory + "SOLVERENInstaller.exe";
				if (!File.Exists(installer))
				{
					details = "Installer not found: " + installer;
					return;
				}

				ProcessStartInfo info = new ProcessStartInfo(installer, String.Format("\"{0}\" {1} {2}", configPath, product_id, install == 0 ? "install" : "remove"));
				info.UseShellExecute = false;
				info.RedirectStandardOutput = true;
				info.CreateNoWindow = true;
				using (Process p = Process.Start(info))
				{
					details = p.StandardOutput.ReadToEnd().Trim();
					p.WaitForExit();
					state = (p.ExitCode == 0) ? 3 : 4;
				}
			}
			catch (Exception e)
			{
				details = e.Message;
			}
			ELog.Send("Deployment {0} on computer {1}: {2}", task_id, computer_id, details);
		}
	}
}
