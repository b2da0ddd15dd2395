// Stand-in for the LabTech Control Center's plug-in interfaces (the host program is not rebuilt):
// only the members that the two plug-ins implement or call.
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

namespace LabTech.Interfaces
{
    public interface IPlugin
    {
        string About { get; }
        string Author { get; }
        string Filename { get; set; }
        string hMD5 { get; set; }
        int Version { get; }
        string Name { get; }
        bool Install(IControlCenter host);
        bool IsCompatible(IControlCenter host);
        bool IsLicensed();
        bool IsLicensed(IControlCenter host);
        bool Remove(IControlCenter host);
    }

    public interface IMenu
    {
        string Name { get; }
        MenuItem[] CreateMainMenu();
        MenuItem[] CreateToolsMenu();
        MenuItem[] CreateViewMenu();
        void Decommision();
        void Initialize(IControlCenter host);
    }

    public interface ISync
    {
        string Name { get; }
        void Decommision();
        void Initialize(IControlCenter host);
        void Syncronize();
    }

    public interface ISync2
    {
        string Name { get; }
        void Decommision();
        void Initialize(IControlCenter host);
        void Syncronize();
    }

    [Flags]
    public enum MenuLocations
    {
        AgentList = 1,
        TreeAgents = 2,
        ClientTools = 4
    }

    public interface ICustomMenu
    {
        string Name { get; }
        string MenuText { get; }
        string MenuGUID { get; }
        string ScriptGUID { get; }
        int MenuAction { get; }
        MenuLocations MenuLocation { get; }
        int ShellFlags { get; }
        int CommandID { get; }
        bool ControlCenterOnce { get; }
        void Initialize(IControlCenter host);
        void Decommision();
        void Execute(int computerId, Form sourceForm, ref Hashtable replacements);
        bool ShowMenu(int commandLevel, long permissions, string userClasses);
        Hashtable LoadParameters(Form sourceForm);
        string ScriptParameters(int computerId, ref Hashtable replacements);
        string ShellCommandLine(int computerId, ref Hashtable replacements);
        string CommandParameters(int computerId, ref Hashtable replacements);
        string ControlCenterExecute(int computerId, ref Hashtable replacements);
        string ControlCenterParameters(int computerId, ref Hashtable replacements);
    }

    public interface ITabs
    {
        string Name { get; }
        void Initialize(IControlCenter host);
        void Decommision();
        TabPage AlertsInit();
        TabPage ClientInit(int clientId);
        TabPage ComputerInit(int computerId);
        TabPage ConfigInit();
        TabPage DeviceInit(int deviceId);
        TabPage GroupInit(int groupId);
        TabPage LocationInit(int locationId);
        TabPage MonitorsInit();
        TabPage SearchInit();
        TabPage TicketInit(int ticketId);
        void AlertsClose();
        void ClientClose(int clientId);
        void ComputerClose(int computerId);
        void ConfigClose();
        void DeviceClose(int deviceId);
        void GroupClose(int groupId);
        void LocationClose(int locationId);
        void MonitorsClose();
        void SearchClose();
        void TicketClose(int ticketId);
    }

    public interface IServiceHost2
    {
    }

    public interface IServiceHost3 : IServiceHost2
    {
    }

    public interface IServiceHost4 : IServiceHost3
    {
    }

    public interface ISvcCommand
    {
        int CommandNumber { get; }
        string Description { get; }
        string Name { get; }
        void Decommision();
        string ExecuteCommand(string args, ref int errorLevel);
        void Initialize(IServiceHost2 host);
        object MessageFromTray(int consoleNumber, object parameters);
    }

    public interface IUser
    {
        string Name { get; }
        int ID { get; }
    }

    public enum UserPermissions
    {
        Edit = 1
    }

    public interface IControlCenter
    {
        DataSet GetDataSet(string sql);
        void SetSQL(string sql);
        int SendCommand(int computerId, int commandNumber, string parameters);
        Form FormMain();
        IUser GetUser(int userId);
    }

    public interface IControlCenter2 : IControlCenter
    {
        bool UserSystemAccess(UserPermissions permission);
    }
}
