using System.Windows.Forms;
using LabTech.Interfaces;
using GarmeVio;

namespace GarmeVio
{
    // ## Do not change the name space.

    public class PlugInTabs : ITabs
    {
        // ## This will return the host.  Simlilar to the CurrentClient If you used the script instance. and it's already initilized with you so you don't need ot worry about setting any controlcenter refrences. 
        protected IControlCenter controlCenterHost;

        #region Framework Stuff
        public void AlertsClose()
        {
            // My plugin has no refrences to anything outside itself.  This is called and is where you can ## (Destroy) any refrences to elements of controlcenter so the GC can clear them off the stack.
        }

        public void ClientClose(int clientId)
        {
            // My plugin has no refrences to anything outside itself.  This is called and is where you can ## (Destroy) any refrences to elements of controlcenter so the GC can clear them off the stack.
        }

        public void ComputerClose(int computerId)
        {
            // My plugin has no refrences to anything outside itself.  This is called and is where you can ## (Destroy) any refrences to elements of controlcenter so the GC can clear them off the stack.
        }

        public void ConfigClose()
        {
            // My plugin has no refrences to anything outside itself.  This is called and is where you can ## (Destroy) any refrences to elements of controlcenter so the GC can clear them off the stack.
        }

        public void Decommision()
        {
            // Only called if a Shutdown is initiated.  Use this sparingly.  Dispose your stuff nicely.  ## And Forget the decomission line in current code the sub and overload are not there.
        }

        public void DeviceClose(int deviceId)
        {
            // My plugin has no refrences to anything outside itself.  This is called and is where you can ## (Destroy) any refrences to elements of controlcenter so the GC can clear them off the stack.
        }

        public void GroupClose(int groupId)
        {
            // My plugin has no refrences to anything outside itself.  This is called and is where you can ## (Destroy) any refrences to elements of controlcenter so the GC can clear them off the stack.
        }

        public void Initialize(IControlCenter host)
        {
            // ## This is how your provided with some background objects and methods from current.  This will be used a lot so I keep it handy.           
            this.controlCenterHost = host;
        }

        public void LocationClose(int locationId)
        {
            // My plugin has no refrences to anything outside itself.  This is called and is where you can ## (Destroy) any refrences to elements of controlcenter so the GC can clear them off the stack.
        }

        public void MonitorsClose()
        {
            // My plugin has no refrences to anything outside itself.  This is called and is where you can ## (Destroy) any refrences to elements of controlcenter so the GC can clear them off the stack.
        }

        public string Name
        {
            // ## This is the display Name You will want foo for currnet that keeps your code away from others.
            get { return "SOLVEREN Antivirus"; }
        }

        public void SearchClose()
        {
            // My plugin has no refrences to anything outside itself.  This is called and is where you can ## (Destroy) any refrences to elements of controlcenter so the GC can clear them off the stack.
        }

        public void TicketClose(int ticketId)
        {
            // My plugin has no refrences to anything outside itself.  This is called and is where you can ## (Destroy) any refrences to elements of controlcenter so the GC can clear them off the stack.
        }

        #endregion

        #region Computer Tab Stuff!
        public System.Windows.Forms.TabPage ComputerInit(int computerId)
        {
            System.Windows.Forms.TabPage page = new TabPage(Name); // ## Needed for plugins. Provides and example of che ControlCenter object definition for a plugin
            page.ImageIndex = 57; //Now this may be buggy fyi!
            page.Controls.Add(new clientTab("Computer", computerId) { Dock = DockStyle.Fill });
            
            page.ParentChanged += new System.EventHandler(AddSolverenIcon); //lets use an event handler to set the icon index

            return page;
        }

        private void AddSolverenIcon(object sender, System.EventArgs e)
        {
            try
            {
                TabPage page = (TabPage)sender;
                TabControl tabcontrol = (TabControl)page.Parent;

                //add the image to the tabcontrol imagelist
                tabcontrol.ImageList.Images.Add(GarmeVio.Properties.Resources.egui_20001);

                //set the imageindex to the tab using the plugin as the last image added.
                page.ImageIndex = tabcontrol.ImageList.Images.Count - 1;
            }
            catch (System.Exception x)
            {
                ELog.Send("Error setting tab icon: {0}", x.Message);
            }
        }
        #endregion

        #region Unneeded Other stuff!
        public System.Windows.Forms.TabPage AlertsInit()
        {
            // Do not set if not needed return ## None!
            return null;
        }

        public System.Windows.Forms.TabPage ClientInit(int clientId)
        {
            // Do not set if not needed
            return null;
        }

        public System.Windows.Forms.TabPage ConfigInit()
        {
            // Do not set if not needed
            // My plugin does not use but is intialized automatically when the config tab is loaded.
            return null;
        }

        public System.Windows.Forms.TabPage DeviceInit(int deviceId)
        {
            // Do not set if not needed
            return null;
        }

        public System.Windows.Forms.TabPage GroupInit(int groupId)
        {
            // Do not set if not needed
            return null;
        }

        public System.Windows.Forms.TabPage LocationInit(int locationId)
        {
            // Do not set if not needed
            return null;
        }

        public System.Windows.Forms.TabPage MonitorsInit()
        {
            // Do not set if not needed
            return null;
        }

        public TabPage SearchInit()
        {
            // Do not set if not needed
            return null;
        }

        public System.Windows.Forms.TabPage TicketInit(int ticketId)
        {
            // Do not set if not needed
            return null;
        }

        #endregion
    }
}
