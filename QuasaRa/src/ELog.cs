/*
 * Appends timestamped lines to one log file in the configured log directory and rotates that file
 * to a single backup once it grows past a size limit. Static Send calls write at once. An instance
 * collects messages through Queue and writes them as one batch when it is disposed, so it is meant
 * for a using block.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.IO;

namespace QuasaRa
{
	public class ELog : IDisposable
	{
		private List<string> logs = new List<string>();

		public static void WriteLog(string[] msg)
		{
			string path = String.Format("{0}log.txt", Global.LogDirectory);
			string backupPath = String.Format("{0}log.bak.txt", Global.LogDirectory);
			try
			{
				if (!Directory.Exists(Global.LogDirectory))
				{ Directory.CreateDirectory(Global.LogDirectory); }

				if (!File.Exists(path)) { File.Create(path).Close(); }

				// Is Log too large?
				// Max Byte Length: 262144
				// log.txt -> log.bak.txt
				else
				{
					FileInfo fi = new FileInfo(path);
					// The size check runs before the write, so a batch can leave the file above
					// the limit. Only one backup is kept, and it is replaced on each rotation.
					if (fi.Length > 262144)
					{
						if (File.Exists(backupPath))
						{ File.Delete(backupPath); }
						File.Move(path, backupPath);
					}
				}

				using (StreamWriter sw = new StreamWriter(path, true))
				{
					foreach (string m in msg)
					{
						sw.WriteLine(String.Format("[{0}] - {1}", DateTime.Now.ToString(), m));
					}
				}
			}
			catch (Exception)
			{
			}
		}

		public static void Send(string format)
		{
			string message = String.Format("[ERAPL] - {0}", format);

			WriteLog(new string[] { message });
		}

		public static void Send(string format, params object[] args)
		{
			string message = String.Format("[ERAPL] - {0}", format);

			WriteLog(new string[] { String.Format(message, args) });
		}

		public void Queue(string message)
		{
			logs.Add(message);
		}

		public void Queue(string format, params object[] args)
		{
			logs.Add(String.Format(format, args));
		}

		public void Dispose()
		{
			ELog.WriteLog(logs.ToArray());

			// After Dispose, a further Queue call throws NullReferenceException instead of
			// silently losing the message.
			logs = null;
		}
	}
}
