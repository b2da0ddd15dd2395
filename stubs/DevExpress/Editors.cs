// Stand-in for the DevExpress WinForms editors, skins and layout control: each editor is its WinForms twin
// (SimpleButton a Button, ComboBoxEdit a ComboBox, ...); skins change nothing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
}

namespace DevExpress.Data
{
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
    public class SelectionChangedEventArgs : EventArgs { }

    /// <summary>What grid and tree columns share: a data field shown under a caption.</summary>
    public abstract class ColumnBase
    {
        public string Caption { get; set; }
        public string FieldName { get; set; } = "";
        public string Name { get; set; }
        public int Width { get; set; } = 75;
        public int VisibleIndex { get; set; } = -1;
        public bool Visible { get => VisibleIndex >= 0; set { if (value != Visible) VisibleIndex = value ? int.MaxValue : -1; } }
        internal string Header => Caption ?? FieldName;
    }
}

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        public void SetSkinStyle(string skinName) { }
    }
}

namespace DevExpress.Skins
{
    public class SkinManager
    {
        public static SkinManager Default { get; } = new SkinManager();
        public void RegisterAssembly(Assembly assembly) { }
    }
}

namespace DevExpress.UserSkins
{
    public class G2 { }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default }
    public enum ButtonPredefines { Combo }

    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind) { }
    }

    public class RadioGroupItem
    {
        public RadioGroupItem(object value, string description) { Value = value; Description = description; }
        public object Value { get; }
        public string Description { get; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemCheckEdit : RepositoryItem { }

    public class RepositoryItemComboBox : RepositoryItem
    {
        readonly ComboBox owner;
        internal RepositoryItemComboBox(ComboBox owner) { this.owner = owner; }
        public ComboBox.ObjectCollection Items => owner.Items;
        public List<EditorButton> Buttons { get; } = new List<EditorButton>();
        public bool Enabled { get => owner.Enabled; set => owner.Enabled = value; }
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        public List<RadioGroupItem> Items { get; } = new List<RadioGroupItem>();
    }
}

namespace DevExpress.XtraEditors
{
    /// <summary>A control that lends its look to the editors placed in it.</summary>
    public interface IStyleController { }

    public class SimpleButton : Button
    {
        public BorderStyles ButtonStyle { get; set; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public bool AllowFocus { get => TabStop; set => TabStop = value; }
        public IStyleController StyleController { get; set; }
    }

    public class DropDownButton : Button
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public bool AllowFocus { get => TabStop; set => TabStop = value; }
        /// <summary>A PopupMenu or PopupControlContainer shown under the button.</summary>
        public Component DropDownControl { get; set; }

        public void ShowDropDown()
        {
            Point below = PointToScreen(new Point(0, Height));
            (DropDownControl as XtraBars.PopupMenu)?.ShowPopup(below);
            (DropDownControl as XtraBars.PopupControlContainer)?.ShowPopup(below);
        }
    }

    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            Properties = new RepositoryItemComboBox(this);
        }

        public RepositoryItemComboBox Properties { get; }
        public IStyleController StyleController { get; set; }
    }

    public class RadioGroup : Panel
    {
        object editValue;

        public RadioGroup() { BorderStyle = BorderStyle.FixedSingle; }

        public RepositoryItemRadioGroup Properties { get; } = new RepositoryItemRadioGroup();
        public IStyleController StyleController { get; set; }
        public event EventHandler SelectedIndexChanged;

        public object EditValue
        {
            get => editValue;
            set
            {
                editValue = value;
                foreach (RadioButton b in Controls) b.Checked = Equals(b.Tag, value);
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            int width = (ClientSize.Width - 4) / Math.Max(1, Properties.Items.Count);
            foreach (RadioGroupItem item in Properties.Items)
            {
                var b = new RadioButton { Text = item.Description, Tag = item.Value, Checked = Equals(item.Value, editValue),
                    Bounds = new Rectangle(4 + Controls.Count * width, 0, width, ClientSize.Height) };
                b.CheckedChanged += (s, e) =>
                {
                    if (!b.Checked || Equals(b.Tag, editValue)) return;
                    editValue = b.Tag;
                    SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
                };
                Controls.Add(b);
            }
        }
    }

    public class TextEdit : TextBox
    {
        public event EventHandler EditValueChanged;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            EditValueChanged?.Invoke(this, e);
        }
    }

    // Sizes itself to its text, as the real label does by default
    public class LabelControl : Label
    {
        public LabelControl() { AutoSize = true; }
    }

    public class PanelControl : Panel
    {
        public PanelControl() { BorderStyle = BorderStyle.FixedSingle; }
    }

    public class SplitContainerControl : SplitContainer { }

    public class ListBoxControl : ListBox
    {
        public object GetItemValue(int index) => FilterItemOnProperty(Items[index], ValueMember);
        public string GetItemText(int index) => GetItemText(Items[index]);
    }
}

namespace DevExpress.XtraLayout
{
    using DevExpress.Utils;
    using DevExpress.XtraEditors;

    public class BaseLayoutItem : ISupportInitialize
    {
        public string CustomizationFormText { get; set; }
        public Point Location { get; set; }
        public string Name { get; set; }
        public Size Size { get; set; }
        public string Text { get; set; }
        public bool TextVisible { get; set; } = true;
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class LayoutControlGroup : BaseLayoutItem
    {
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        public bool GroupBordersVisible { get; set; } = true;
        public List<BaseLayoutItem> Items { get; } = new List<BaseLayoutItem>();
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        public Control Control { get; set; }
        public Size TextSize { get; set; }
        public int TextToControlDistance { get; set; } = 3;
        internal int TextPart => TextVisible ? TextSize.Width + TextToControlDistance : 0;
    }

    /// <summary>Places each item's control in the item's cell (inside a 10 pixel margin and 2 pixel padding)
    /// and draws the item's text to the left of it.</summary>
    public class LayoutControl : Panel, IStyleController, ISupportInitialize
    {
        const int Indent = 12;
        public LayoutControlGroup Root { get; set; }
        public void BeginInit() { }
        public void EndInit() { }

        IEnumerable<LayoutControlItem> Placed()
        {
            if (Root == null) yield break;
            foreach (BaseLayoutItem item in Root.Items)
                if (item is LayoutControlItem li && li.Control != null) yield return li;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            foreach (LayoutControlItem item in Placed())
                item.Control.Bounds = new Rectangle(item.Location.X + Indent + item.TextPart, item.Location.Y + Indent,
                    item.Size.Width - 4 - item.TextPart, item.Size.Height - 4);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (LayoutControlItem item in Placed())
                if (item.TextVisible && !string.IsNullOrEmpty(item.Text))
                    TextRenderer.DrawText(e.Graphics, item.Text, Font,
                        new Rectangle(item.Location.X + Indent, item.Control.Top, item.TextPart, item.Control.Height),
                        ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }
}
