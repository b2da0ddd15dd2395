// Stand-in for the product installer that runs on a managed computer (a device's program, not rebuilt):
// it reads the configuration the agent plug-in wrote and records the product as installed or removed
// in installed.txt beside itself. Usage: SOLVERENInstaller <config> <product id> install|remove
using System;
using System.IO;
using System.Linq;

class Installer
{
    static int Main(string[] args)
    {
        if (args.Length != 3 || !File.Exists(args[0]))
        {
            Console.WriteLine("Configuration not found");
            return 2;
        }
        string server = File.ReadAllLines(args[0]).Where(l => l.StartsWith("server=")).Select(l => l.Substring(7)).FirstOrDefault();
        if (String.IsNullOrEmpty(server))
        {
            Console.WriteLine("No server in configuration");
            return 3;
        }
        // the agent starts it by a Windows path: its folder is found by either separator
        string record = Path.Combine(Path.GetDirectoryName(typeof(Installer).Assembly.Location.Replace('\\', '/')), "installed.txt");
        var installed = File.Exists(record) ? File.ReadAllLines(record).ToList() : new System.Collections.Generic.List<string>();
        installed.RemoveAll(l => l.Split(' ')[0] == args[1]);
        if (args[2] == "install")
            installed.Add(args[1] + " " + server);
        File.WriteAllLines(record, installed);
        Console.WriteLine("Product {0} {1} (server {2})", args[1], args[2] == "install" ? "installed" : "removed", server);
        return 0;
    }
}
