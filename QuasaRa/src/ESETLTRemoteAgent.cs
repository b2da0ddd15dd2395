namespace QuasaRa
{
	using LabTech.Interfaces;
	using System;
	using System.Security.Cryptography;

	/// <summary>
	/// Plugin command whose ExecuteCommand builds a Deployment from the raw argument string and
	/// reports its outcome as one pipe-delimited line.
	/// </summary>
	public class ESETLTRemoteAgent : ISvcCommand
	{
		private IServiceHost4 serviceHost;

		public int CommandNumber
		{
			get	{ return PluginInfo.CustomCommandNumber; }
		}

		public string Description
		{
			get	{ return "Installs SOLVEREN Software"; }
		}

		public string Name
		{
			get { return "SOLVEREN Installation"; }
		}

		public void Decommision()
		{
			serviceHost = null;
		}

		public string ExecuteCommand(string args, ref int errorLevel)
		{
 			try
			{
				Deployment deploy = new Deployment(args);

				ELog.Send("Deployment Result Code: " + deploy.state);
				ELog.Send("Deployment Result Details: " + deploy.details);

				// Only state 3 counts as success; any other state, such as 2 or 5, is reported as
				// status 4 with a "Failed" prefix.
				int status = (deploy.state == 3) ? 3 : 4;
				string result = (deploy.state == 3) ? "Success: " + deploy.details : "Failed: " + deploy.details;

				// Example: task 7, computer 12, state 3 and details "ok" give
				// "SOLVEREN|7|12|3|Success: ok".
				string msg = String.Format("SOLVEREN|{0}|{1}|{2}|{3}",
					deploy.task_id,
					deploy.computer_id,
					status,
					result
					);

				ELog.Send(msg);

				return msg;
			}
			catch (Exception er)
			{
				// Any exception, including one from the Deployment constructor, is returned as
				// text instead of propagating, and errorLevel is left as passed in.
				return "Unknown Error: " + er.Message;
			}
		}

		public void Initialize(IServiceHost2 host)
		{
			// Rejects any host that is not an IServiceHost4, so the field holds either that type
			// or null.
			if (!(host is IServiceHost4))
			{ throw new ArgumentException("This plugin requires IServiceHost4 host.", "host"); }
			this.serviceHost = (IServiceHost4)host;
		}

		public object MessageFromTray(int consoleNumber, object parameters)
		{
			return null;
		}
	}

}
