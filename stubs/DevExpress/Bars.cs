// Stand-in for the DevExpress WinForms bars and tabs: bar items raise ItemClick, a PopupMenu shows its items in a
// ContextMenuStrip, a PopupControlContainer drops down its controls, and XtraTabControl is a TabControl.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);
    public class ItemClickEventArgs : EventArgs { }

    public class BarManager : Component
    {
        public BarManager() { }
        public BarManager(IContainer container) { container.Add(this); }
        public Control Form { get; set; }
        public List<BarItem> Items { get; } = new List<BarItem>();
        public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
    }

    public class BarDockControl : Control
    {
        public BarManager Manager { get; set; }
    }

    public class BarItem : Component
    {
        public string Caption { get; set; }
        public string Name { get; set; }
        public bool Enabled { get; set; } = true;
        public event ItemClickEventHandler ItemClick;
        public void PerformClick() => ItemClick?.Invoke(this, new ItemClickEventArgs());
    }

    public class BarButtonItem : BarItem { }
    public class BarLargeButtonItem : BarButtonItem { }
    public class BarStaticItem : BarItem { }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item, bool beginGroup = false) { Item = item; BeginGroup = beginGroup; }
        public BarItem Item { get; }
        public bool BeginGroup { get; }
    }

    public class PopupMenu : Component
    {
        ContextMenuStrip menu;

        public PopupMenu() { }
        public PopupMenu(IContainer container) { container.Add(this); }
        public BarManager Manager { get; set; }
        public string Name { get; set; }
        public List<BarItem> ItemLinks { get; } = new List<BarItem>();
        public List<LinkPersistInfo> LinksPersistInfo { get; } = new List<LinkPersistInfo>();
        public event CancelEventHandler BeforePopup;

        public void ShowPopup(Point screenPoint)
        {
            var before = new CancelEventArgs();
            BeforePopup?.Invoke(this, before);
            if (before.Cancel) return;
            menu?.Dispose();
            menu = new ContextMenuStrip();
            foreach (LinkPersistInfo link in LinksPersistInfo.Concat(ItemLinks.Select(i => new LinkPersistInfo(i))))
            {
                BarItem item = link.Item;
                if (link.BeginGroup && menu.Items.Count > 0) menu.Items.Add(new ToolStripSeparator());
                if (item is BarStaticItem) menu.Items.Add(new ToolStripLabel(item.Caption));
                else menu.Items.Add(new ToolStripMenuItem(item.Caption, null, (s, e) => item.PerformClick()) { Enabled = item.Enabled });
            }
            menu.Show(screenPoint);
        }
    }

    public class PopupControlContainer : Panel
    {
        ToolStripDropDown dropDown;

        public BarManager Manager { get; set; }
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
        DefaultBoolean showTabHeader = DefaultBoolean.Default;
        Size headerSize;

        public int SelectedTabPageIndex { get => SelectedIndex; set => SelectedIndex = value; }
        public XtraTabPage SelectedTabPage { get => SelectedTab as XtraTabPage; set => SelectedTab = value; }
        public new event TabPageCancelEventHandler Selecting;
        public event TabPageChangedEventHandler SelectedPageChanged;

        /// <summary>False hides the tab headers, so only code switches pages.</summary>
        public DefaultBoolean ShowTabHeader
        {
            get => showTabHeader;
            set
            {
                bool hide = value == DefaultBoolean.False;
                if (hide != (showTabHeader == DefaultBoolean.False))
                {
                    if (hide) headerSize = ItemSize;
                    Appearance = hide ? TabAppearance.FlatButtons : TabAppearance.Normal;
                    SizeMode = hide ? TabSizeMode.Fixed : TabSizeMode.Normal;
                    ItemSize = hide ? new Size(0, 1) : headerSize;
                }
                showTabHeader = value;
            }
        }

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
