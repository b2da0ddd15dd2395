// Stand-in for the browser resource handler that serves the V6 configuration editor page's server
// calls inside the policy editor window. The browser stand-in sends it no requests.
using System.Windows.Forms;

namespace ESETAPI
{
    public class RPCResource : EO.WebBrowser.ResourceHandler
    {
        public RPCResource(Form editor)
        {
        }
    }
}
