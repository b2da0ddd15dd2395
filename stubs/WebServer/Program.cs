// Stand-in for the plug-in's outside web servers (the *.example hosts in GarmeVio/src): the
// dependency download server and the statistics server, on one HTTP listener of this machine.
// README.md says how the host names reach it.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WebServer
{
    static class Program
    {
        const string DependencyPath = "/RMM/Resources/LT_DEPENDENCY/";
        const string StatisticsPath = "/plugin_statistics/";

        static string files, statistics;

        //WebServer.exe [port] [dependencies.xml] [data folder]
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 80;
            string dependencies = args.Length > 1 ? args[1] : Path.Combine("GarmeVio", "src", "Properties", "Resources", "dependencies.xml");
            string data = args.Length > 2 ? args[2] : Path.Combine(Path.GetTempPath(), "webserver");
            files = Path.GetFullPath(Path.Combine(data, "files"));
            statistics = Path.Combine(data, "statistics.log");

            //Every listed dependency is served under its download_v folder with its listed byte size: a stand-in's
            //build beside this program (stubs/CfgEdit for CfgEdit.exe) padded with zeros, else zeros alone
            foreach (XElement dependency in XDocument.Load(dependencies).Descendants("DEPENDENCY"))
            {
                string file = Path.Combine(files, (string)dependency.Element("download_v"), (string)dependency.Element("filename"));
                string build = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, (string)dependency.Element("filename"));
                byte[] content = File.Exists(build) ? File.ReadAllBytes(build) : new byte[0];
                Array.Resize(ref content, Math.Max(int.Parse((string)dependency.Element("update_size")), content.Length));
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, content);
            }

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            Console.WriteLine("Listening on port {0}; files in {1}", port, files);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Reply(context, 500, ex.Message);
                }
            }
        }

        static void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            Console.WriteLine("{0} {1}{2}", context.Request.HttpMethod, context.Request.Url.Host, path);
            if (path.StartsWith(DependencyPath))
            {
                string file = Path.GetFullPath(Path.Combine(files, Uri.UnescapeDataString(path.Substring(DependencyPath.Length))));
                if (!file.StartsWith(files) || !File.Exists(file))
                {
                    Reply(context, 404, "Not found");
                    return;
                }
                byte[] content = File.ReadAllBytes(file);
                context.Response.ContentType = "application/octet-stream";
                context.Response.ContentLength64 = content.Length;
                context.Response.OutputStream.Write(content, 0, content.Length);
                context.Response.Close();
            }
            else if (path.StartsWith(StatisticsPath) && context.Request.HttpMethod == "POST")
            {
                JObject sent = new JObject(new JProperty("received", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss")),
                    new JProperty("host", context.Request.Url.Host), new JProperty("key", path.Substring(StatisticsPath.Length)));
                var values = HttpUtility.ParseQueryString(Body(context));
                foreach (string name in values.AllKeys)
                    sent[name] = values[name];
                File.AppendAllText(statistics, sent.ToString(Formatting.None) + Environment.NewLine);
                Reply(context, 200, "OK");
            }
            else
                Reply(context, 404, "Not found");
        }

        static string Body(HttpListenerContext context)
        {
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        static void Reply(HttpListenerContext context, int status, string text)
        {
            byte[] content = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = content.Length;
            context.Response.OutputStream.Write(content, 0, content.Length);
            context.Response.Close();
        }
    }
}
