// Stand-in for the DevExpress WinForms bars and tabs: bar items raise ItemClick, a PopupMenu shows its items in a
// ContextMenuStrip, a PopupControlContainer drops down its controls, and XtraTabControl is a TabControl.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);
    public class ItemClickEventArgs : EventArgs { }

    public class BarManager : Component { }

    public class BarDockControl : Control { }

    public class BarItem : Component
    {
        public string Caption { get; set; }
        public bool Enabled { get; set; } = true;
        public event ItemClickEventHandler ItemClick;
        public void PerformClick() => ItemClick?.Invoke(this, new ItemClickEventArgs());
    }

    public class BarButtonItem : BarItem { }
    public class BarLargeButtonItem : BarButtonItem { }
    public class BarStaticItem : BarItem { }

    public class PopupMenu : Component
    {
        ContextMenuStrip menu;

        public PopupMenu(IContainer container) { container.Add(this); }
        public List<BarItem> ItemLinks { get; } = new List<BarItem>();
        public event CancelEventHandler BeforePopup;

        public void ShowPopup(Point screenPoint)
        {
            var before = new CancelEventArgs();
            BeforePopup?.Invoke(this, before);
            if (before.Cancel) return;
            menu?.Dispose();
            menu = new ContextMenuStrip();
            foreach (BarItem item in ItemLinks)
                menu.Items.Add(new ToolStripMenuItem(item.Caption, null, (s, e) => item.PerformClick()) { Enabled = item.Enabled });
            menu.Show(screenPoint);
        }
    }

    public class PopupControlContainer : Panel
    {
        ToolStripDropDown dropDown;

        public event EventHandler Popup;

        public void ShowPopup(Point screenPoint)
        {
            if (dropDown == null)
            {
                Visible = true;
                dropDown = new ToolStripDropDown { Padding = Padding.Empty };
                dropDown.Items.Add(new ToolStripControlHost(this) { AutoSize = false, Size = Size, Margin = Padding.Empty });
                dropDown.Opened += (s, e) => Popup?.Invoke(this, EventArgs.Empty);
            }
            dropDown.Show(screenPoint);
        }
    }
}

namespace DevExpress.XtraTab
{
    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);
    public class TabPageChangedEventArgs : EventArgs { }

    public delegate void TabPageCancelEventHandler(object sender, TabPageCancelEventArgs e);
    public class TabPageCancelEventArgs : CancelEventArgs { }

    public class XtraTabPage : TabPage { }

    public class XtraTabControl : TabControl
    {
        public int SelectedTabPageIndex { get => SelectedIndex; set => SelectedIndex = value; }
        public new event TabPageCancelEventHandler Selecting;
        public event TabPageChangedEventHandler SelectedPageChanged;

        public DefaultBoolean ShowTabHeader { get; set; }

        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            base.OnSelecting(e);
            var selecting = new TabPageCancelEventArgs();
            Selecting?.Invoke(this, selecting);
            e.Cancel |= selecting.Cancel;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs());
        }
    }
}
