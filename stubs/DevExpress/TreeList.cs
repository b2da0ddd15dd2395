// Stand-in for the DevExpress WinForms tree list: a TreeView that shows a DataTable as a tree by KeyFieldName and
// ParentFieldName (or nodes appended in code), one value per visible column on each line. Node Ids follow creation order.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListColumn : ColumnBase { }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode : TreeNode
    {
        readonly TreeList tree;
        readonly object[] data;
        internal TreeListNode(TreeList tree, int id, DataRow row, object[] data) { this.tree = tree; Id = id; Row = row; this.data = data; }
        public int Id { get; }
        public TreeListNode ParentNode => Parent as TreeListNode;
        internal DataRow Row { get; }

        /// <summary>The node's value for a TreeListColumn or a field name.</summary>
        public object GetValue(object column)
        {
            string field = (column as TreeListColumn)?.FieldName ?? column as string;
            if (Row != null) return Row.Table.Columns.Contains(field) ? Row[field] : null;
            int index = column is TreeListColumn c ? tree.Columns.IndexOf(c) : tree.Columns.FindIndex(c2 => c2.FieldName == field);
            return index >= 0 && index < data.Length ? data[index] : null;
        }
    }
}

namespace DevExpress.XtraTreeList
{
    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);
    public class FocusedNodeChangedEventArgs : EventArgs { }

    public delegate void GetStateImageEventHandler(object sender, GetStateImageEventArgs e);
    public class GetStateImageEventArgs : EventArgs
    {
        public int NodeImageIndex { get; set; } = -1;
    }

    public class TreeListOptionsSelection { public bool MultiSelect { get; set; } }
    public class TreeListOptionsBehavior { public bool Editable { get; set; } = true; }

    public class TreeList : TreeView
    {
        object dataSource;
        int nextId;
        TreeListNode focused;

        public TreeList()
        {
            HideSelection = false;
            DrawMode = TreeViewDrawMode.OwnerDrawText;
        }

        public string KeyFieldName { get; set; } = "ID";
        public string ParentFieldName { get; set; } = "ParentID";
        public List<TreeListColumn> Columns { get; } = new List<TreeListColumn>();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public List<TreeListNode> Selection { get; } = new List<TreeListNode>();
        public TreeListNode FocusedNode => focused;
        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public event EventHandler SelectionChanged;
        public event GetStateImageEventHandler GetStateImage;

        public object DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                BeginUpdate();
                Nodes.Clear();
                nextId = 0;
                focused = null;
                Selection.Clear();
                if (value is DataTable table)
                {
                    if (Columns.Count == 0)
                        foreach (DataColumn c in table.Columns) Columns.Add(new TreeListColumn { FieldName = c.ColumnName, VisibleIndex = Columns.Count });
                    var nodes = table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).Select(r => NewNode(r, null)).ToList();
                    bool keyed = table.Columns.Contains(KeyFieldName) && table.Columns.Contains(ParentFieldName);
                    var byKey = new Dictionary<string, TreeListNode>();
                    if (keyed) foreach (TreeListNode n in nodes) byKey[n.Row[KeyFieldName].ToString()] = n;
                    foreach (TreeListNode n in nodes)
                    {
                        if (keyed && byKey.TryGetValue(n.Row[ParentFieldName].ToString(), out TreeListNode parent) && parent != n) parent.Nodes.Add(n);
                        else Nodes.Add(n);
                    }
                }
                EndUpdate();
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Adds a node holding one value per column (nodeData is an object[] or a single value) under the node
        /// with the given Id, or at the root for -1.</summary>
        public TreeListNode AppendNode(object nodeData, int parentNodeId)
        {
            TreeListNode node = NewNode(null, nodeData as object[] ?? new[] { nodeData });
            TreeListNode parent = All(Nodes).FirstOrDefault(n => n.Id == parentNodeId);
            (parent?.Nodes ?? Nodes).Add(node);
            return node;
        }

        TreeListNode NewNode(DataRow row, object[] data)
        {
            var node = new TreeListNode(this, nextId++, row, data);
            var image = new GetStateImageEventArgs();
            GetStateImage?.Invoke(this, image);
            node.ImageIndex = node.SelectedImageIndex = image.NodeImageIndex;
            node.Text = Shown().Select(c => CellText(node, c)).FirstOrDefault() ?? "";
            return node;
        }

        static string CellText(TreeListNode node, TreeListColumn column) => node.GetValue(column)?.ToString() ?? "";
        IEnumerable<TreeListColumn> Shown() => Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex);

        static IEnumerable<TreeListNode> All(TreeNodeCollection nodes, bool expandedOnly = false)
        {
            foreach (TreeListNode n in nodes)
            {
                yield return n;
                if (!expandedOnly || n.IsExpanded)
                    foreach (TreeListNode child in All(n.Nodes, expandedOnly)) yield return child;
            }
        }

        public TreeListNode GetNodeByVisibleIndex(int visibleIndex) => All(Nodes, true).Skip(visibleIndex).FirstOrDefault();

        public void SetFocusedNode(TreeListNode node)
        {
            SelectedNode = node;
            ChangeFocus(node);
        }

        void ChangeFocus(TreeListNode node)
        {
            if (node == null || node == focused) return;
            focused = node;
            FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs());
        }

        // A click on a node's line right of its expand box selects it, as on a row of the tree list: the node's own
        // text (what the TreeView hit-tests) is empty when its column is shown after the node was added.
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            TreeNode node = GetNodeAt(e.X, e.Y);
            if (node != null && e.X >= node.Bounds.Left)
                SelectedNode = node;
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            var node = (TreeListNode)e.Node;
            if (!(OptionsSelection.MultiSelect && ModifierKeys == Keys.Control)) Selection.Clear();
            if (!Selection.Contains(node)) Selection.Add(node);
            Invalidate();
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            ChangeFocus(node);
        }

        /// <summary>Draws the first visible column as the node's text and the others at their column's place.</summary>
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            var node = (TreeListNode)e.Node;
            bool selected = Selection.Contains(node);
            var line = new Rectangle(e.Bounds.X, e.Bounds.Y, ClientSize.Width - e.Bounds.X, e.Bounds.Height);
            e.Graphics.FillRectangle(selected ? SystemBrushes.Highlight : SystemBrushes.Window, line);
            Color color = selected ? SystemColors.HighlightText : ForeColor;
            int x = 0;
            foreach (TreeListColumn c in Shown())
            {
                string text = CellText(node, c);
                int left = Math.Max(x, e.Bounds.X);
                TextRenderer.DrawText(e.Graphics, text, Font, new Rectangle(left, e.Bounds.Y, x + c.Width - left, e.Bounds.Height), color,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                x += c.Width;
            }
        }
    }
}
