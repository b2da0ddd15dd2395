// Stand-in for the EO.WebBrowser embedded browser. It renders no pages: a WebControl shows its WebView's address,
// the WebView keeps its Url; no page calls the program, so JSExtInvoke is never raised.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EO.WebBrowser
{
    public delegate void JSExtInvokeHandler(object sender, JSExtInvokeArgs e);

    public class JSExtInvokeArgs : EventArgs
    {
        public string FunctionName { get; }
        public object[] Arguments { get; }
        public object ReturnValue { get; set; }
    }

    /// <summary>Answers a page's requests for some addresses.</summary>
    public abstract class ResourceHandler { }

    public class BrowserOptions
    {
        public bool TransparencyEnabled { get; set; }
    }

    public static class Runtime
    {
        public static void AddLicense(string license) { }
        public static void SetDefaultOptions(BrowserOptions options) { }
    }

    public class WebView : Component
    {
        string url;
        internal Control Host;

        public event EventHandler Closed;
        public event JSExtInvokeHandler JSExtInvoke { add { } remove { } }

        public string Url { get => url; set { url = value; Host?.Invalidate(); } }
        public void RegisterResourceHandler(ResourceHandler handler) { }
        public object EvalScript(string script) => null;

        public void ShowDevTools(IntPtr parentWindow) { }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Closed?.Invoke(this, EventArgs.Empty);
            base.Dispose(disposing);
        }
    }
}

namespace EO.WebBrowser.WinForm
{
    public class WebControl : Control
    {
        WebView webView;

        public WebView WebView
        {
            get => webView;
            set { webView = value; if (value != null) value.Host = this; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, webView?.Url ?? "", Font, ClientRectangle, Color.Gray, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
