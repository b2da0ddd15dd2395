// Stand-in for the DevExpress WinForms grid: a GridControl is a DataGridView that its GridView fills with the rows
// of a DataTable (in table order, grouped by the columns' GroupIndex). A row handle is a data row's place on screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
    public class GridControl : DataGridView
    {
        DataTable table;
        BaseView mainView;

        public GridControl()
        {
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            RowHeadersVisible = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            BackgroundColor = SystemColors.Window;
        }

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public BaseView MainView { get => mainView; set { mainView = value; if (value != null) value.GridControl = this; } }
        GridView View => mainView as GridView;
        internal DataTable Table => table;

        public new object DataSource
        {
            get => table;
            set
            {
                if (table != null) table.DefaultView.ListChanged -= OnListChanged;
                table = value as DataTable;
                if (table != null) table.DefaultView.ListChanged += OnListChanged;
                RefreshDataSource();
            }
        }

        void OnListChanged(object sender, ListChangedEventArgs e) => RefreshDataSource();
        public void RefreshDataSource() => View?.Bind();
        public void ForceInitialize() => RefreshDataSource();

        protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseClick(e);
            View?.OnRowClick(e, 1);
        }

        protected override void OnCellMouseDoubleClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseDoubleClick(e);
            View?.OnRowClick(e, 2);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right) View?.OnPopupMenu(e.Location);
        }

        /// <summary>The base control moves to the first row here; the view's focus and selection come back once
        /// the handle is made.</summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            GridView view = View;
            if (view == null)
            {
                base.OnHandleCreated(e);
                return;
            }
            var focus = CurrentRow?.Tag as DataRow;
            List<DataRow> selected = view.SelectedDataRows().ToList();
            view.Quietly(() => base.OnHandleCreated(e));
            BeginInvoke((Action)(() => view.Keep(null, focus, selected)));
        }

        protected override void OnBindingContextChanged(EventArgs e)
        {
            if (View == null) base.OnBindingContextChanged(e);
            else View.Keep(() => base.OnBindingContextChanged(e));
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            View?.OnSelectionChanged();
        }

        protected override void OnRowPrePaint(DataGridViewRowPrePaintEventArgs e)
        {
            base.OnRowPrePaint(e);
            View?.OnRowPrePaint(e.RowIndex);
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn : ColumnBase
    {
        public int GroupIndex { get; set; } = -1;
    }

    public class GridColumnCollection : List<GridColumn>
    {
        public GridColumn this[string fieldName] => Find(c => c.FieldName == fieldName);
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public abstract class BaseView
    {
        public string Name { get; set; }
        public GridControl GridControl { get; set; }
        public abstract void SaveLayoutToXml(string xmlFile);
        public abstract void RestoreLayoutFromXml(string xmlFile);
    }

    public delegate void RowAllowEventHandler(object sender, RowAllowEventArgs e);
    public class RowAllowEventArgs : EventArgs
    {
        public bool Allow { get; set; } = true;
    }

    public delegate void RowObjectCustomDrawEventHandler(object sender, RowObjectCustomDrawEventArgs e);
    public class RowObjectCustomDrawEventArgs : EventArgs { }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class GridHitInfo
    {
        internal GridHitInfo(bool inRow) { InRow = inRow; }
        public bool InRow { get; }
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    public class AdvBandedGridView : GridView { }
    public class GridBand { }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum GridMenuType { User, Row }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);
    public class PopupMenuShowingEventArgs : EventArgs
    {
        internal PopupMenuShowingEventArgs(GridMenuType menuType, Point point) { MenuType = menuType; Point = point; }
        public GridMenuType MenuType { get; }
        public Point Point { get; }
    }

    public delegate void RowClickEventHandler(object sender, RowClickEventArgs e);
    public class RowClickEventArgs : MouseEventArgs
    {
        internal RowClickEventArgs(MouseEventArgs e, int clicks, int rowHandle) : base(e.Button, clicks, e.X, e.Y, e.Delta) { RowHandle = rowHandle; }
        public int RowHandle { get; }
    }

    public class GridOptionsSelection { public bool MultiSelect { get; set; } }
    public class GridOptionsBehavior { public bool Editable { get; set; } = true; }
    public class GridOptionsView { public bool ShowGroupPanel { get; set; } = true; }
    public class GridOptionsCustomization { public bool AllowSort { get; set; } = true; }

    public class GridView : BaseView
    {
        static readonly IComparer<object> order = Comparer<object>.Create((a, b) =>
            a is DBNull ? (b is DBNull ? 0 : -1) : b is DBNull ? 1 : Comparer.Default.Compare(a, b));
        int sortLock;
        bool binding;

        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public event SelectionChangedEventHandler SelectionChanged;
        public event RowClickEventHandler RowClick;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event RowAllowEventHandler GroupRowCollapsing;
        public event RowObjectCustomDrawEventHandler CustomDrawGroupRow;

        List<DataGridViewRow> DataRows() =>
            GridControl == null ? new List<DataGridViewRow>() : GridControl.Rows.Cast<DataGridViewRow>().Where(r => r.Tag is DataRow).ToList();

        DataGridViewRow RowAt(Point p)
        {
            int index = GridControl.HitTest(p.X, p.Y).RowIndex;
            return index < 0 ? null : GridControl.Rows[index];
        }

        static object Value(DataRow row, string fieldName) =>
            row != null && row.Table.Columns.Contains(fieldName) ? row[fieldName] : null;

        public int DataRowCount => DataRows().Count;
        public int RowCount => GridControl?.Rows.Cast<DataGridViewRow>().Count(r => r.Visible) ?? 0;
        public int SelectedRowsCount => GetSelectedRows().Length;

        public int[] GetSelectedRows()
        {
            List<DataGridViewRow> rows = DataRows();
            return Enumerable.Range(0, rows.Count).Where(i => rows[i].Selected).ToArray();
        }

        public DataRow GetDataRow(int rowHandle)
        {
            List<DataGridViewRow> rows = DataRows();
            return rowHandle >= 0 && rowHandle < rows.Count ? (DataRow)rows[rowHandle].Tag : null;
        }

        public object GetRowCellValue(int rowHandle, string fieldName) => Value(GetDataRow(rowHandle), fieldName);

        public int FocusedRowHandle
        {
            get => GridControl?.CurrentRow == null ? -1 : DataRows().IndexOf(GridControl.CurrentRow);
            set
            {
                List<DataGridViewRow> rows = DataRows();
                if (rows.Count == 0) return;
                var row = (DataRow)rows[Math.Max(0, Math.Min(value, rows.Count - 1))].Tag;
                Keep(null, row, new[] { row });
            }
        }

        public GridHitInfo CalcHitInfo(Point pt) => new GridHitInfo(RowAt(pt)?.Tag is DataRow);

        public void BeginSort() => sortLock++;

        public void EndSort()
        {
            sortLock--;
            Bind();
        }

        public void ExpandAllGroups()
        {
            foreach (DataGridViewRow row in GridControl.Rows) row.Visible = true;
        }

        public override void SaveLayoutToXml(string xmlFile)
        {
            foreach (DataGridViewColumn shown in GridControl.Columns)
                if (Columns[shown.Name] is GridColumn column) column.Width = shown.Width;
            new XElement("GridLayout", Columns.Select(c => new XElement("Column", new XAttribute("FieldName", c.FieldName),
                new XAttribute("VisibleIndex", c.VisibleIndex), new XAttribute("Width", c.Width), new XAttribute("GroupIndex", c.GroupIndex)))).Save(xmlFile);
        }

        public override void RestoreLayoutFromXml(string xmlFile)
        {
            foreach (XElement saved in XElement.Load(xmlFile).Elements("Column"))
            {
                GridColumn column = Columns[(string)saved.Attribute("FieldName")];
                if (column == null) continue;
                column.VisibleIndex = (int)saved.Attribute("VisibleIndex");
                column.Width = (int)saved.Attribute("Width");
                column.GroupIndex = (int)saved.Attribute("GroupIndex");
            }
            Bind();
        }

        internal IEnumerable<DataRow> SelectedDataRows() => DataRows().Where(r => r.Selected).Select(r => (DataRow)r.Tag);

        /// <summary>Runs a change of the grid without SelectionChanged, then raises it once if the selection differs.</summary>
        internal void Quietly(Action change)
        {
            var before = new HashSet<DataRow>(SelectedDataRows());
            binding = true;
            change();
            binding = false;
            if (!before.SetEquals(SelectedDataRows())) OnSelectionChanged();
        }

        /// <summary>Runs a change of the grid's rows, then focuses and selects the same data rows again (or the ones
        /// given; the first row when none is left).</summary>
        internal void Keep(Action change, DataRow focus = null, IEnumerable<DataRow> select = null)
        {
            var selected = new HashSet<DataRow>(select ?? SelectedDataRows());
            focus = focus ?? GridControl.CurrentRow?.Tag as DataRow;
            Quietly(() =>
            {
                change?.Invoke();
                List<DataGridViewRow> rows = DataRows();
                DataGridViewRow current = rows.FirstOrDefault(r => r.Tag == focus) ?? rows.FirstOrDefault();
                if (current != null) GridControl.CurrentCell = current.Cells[0];
                GridControl.ClearSelection();
                foreach (DataGridViewRow r in rows) r.Selected = selected.Contains((DataRow)r.Tag);
                if (current != null && selected.Count == 0) current.Selected = true;
            });
        }

        /// <summary>Fills the grid again from its DataTable.</summary>
        internal void Bind()
        {
            GridControl grid = GridControl;
            if (grid == null || sortLock > 0) return;
            DataTable table = grid.Table;
            if (Columns.Count == 0 && table != null)
                foreach (DataColumn c in table.Columns) Columns.Add(new GridColumn { FieldName = c.ColumnName, Name = c.ColumnName, VisibleIndex = Columns.Count });
            List<GridColumn> groups = Columns.Where(c => c.GroupIndex >= 0).OrderBy(c => c.GroupIndex).ToList();
            List<GridColumn> shown = Columns.Where(c => c.Visible && c.GroupIndex < 0).OrderBy(c => c.VisibleIndex).ToList();
            string sortedBy = grid.SortedColumn?.Name;
            ListSortDirection direction = grid.SortOrder == SortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            Keep(() =>
            {
                grid.Rows.Clear();
                grid.Columns.Clear();
                grid.MultiSelect = OptionsSelection.MultiSelect;
                foreach (GridColumn c in shown)
                {
                    DataGridViewColumn column = grid.Columns[grid.Columns.Add(c.FieldName, c.Header)];
                    column.Width = c.Width;
                    column.SortMode = groups.Count == 0 && OptionsCustomization.AllowSort ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
                }
                if (table == null || grid.Columns.Count == 0) return;
                IEnumerable<DataRow> rows = table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached);
                for (int g = groups.Count - 1; g >= 0; g--)
                {
                    string field = groups[g].FieldName;
                    rows = rows.OrderBy(r => Value(r, field), order);
                }
                var bold = new Font(grid.Font, FontStyle.Bold);
                object[] last = null;
                foreach (DataRow row in rows)
                {
                    object[] key = groups.Select(g => Value(row, g.FieldName)).ToArray();
                    int level = 0;
                    while (last != null && level < key.Length && Equals(key[level], last[level])) level++;
                    for (; level < key.Length; level++)
                    {
                        DataGridViewRow header = grid.Rows[grid.Rows.Add()];
                        header.Tag = level;
                        header.Cells[0].Value = new string(' ', 4 * level) + groups[level].Header + ": " + key[level];
                        header.DefaultCellStyle.Font = bold;
                        header.DefaultCellStyle.BackColor = SystemColors.Control;
                    }
                    grid.Rows[grid.Rows.Add(shown.Select(c => Value(row, c.FieldName)).ToArray())].Tag = row;
                    last = key;
                }
                if (sortedBy != null && groups.Count == 0 && grid.Columns.Contains(sortedBy)) grid.Sort(grid.Columns[sortedBy], direction);
            });
        }

        internal void OnSelectionChanged()
        {
            if (!binding) SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
        }

        internal void OnRowClick(DataGridViewCellMouseEventArgs e, int clicks)
        {
            if (e.RowIndex < 0) return;
            DataGridViewRow row = GridControl.Rows[e.RowIndex];
            if (row.Tag is DataRow) RowClick?.Invoke(this, new RowClickEventArgs(e, clicks, DataRows().IndexOf(row)));
            else if (clicks == 1) ToggleGroup(row);
        }

        void ToggleGroup(DataGridViewRow header)
        {
            int level = (int)header.Tag, i = header.Index + 1;
            DataGridViewRowCollection rows = GridControl.Rows;
            bool collapse = i < rows.Count && rows[i].Visible;
            if (collapse)
            {
                var allow = new RowAllowEventArgs();
                GroupRowCollapsing?.Invoke(this, allow);
                if (!allow.Allow) return;
            }
            for (; i < rows.Count && !(rows[i].Tag is int l && l <= level); i++) rows[i].Visible = !collapse;
        }

        internal void OnPopupMenu(Point p)
        {
            DataGridViewRow row = RowAt(p);
            if (row?.Tag is DataRow && !row.Selected) FocusedRowHandle = DataRows().IndexOf(row);
            PopupMenuShowing?.Invoke(this, new PopupMenuShowingEventArgs(row != null ? GridMenuType.Row : GridMenuType.User, p));
        }

        internal void OnRowPrePaint(int rowIndex)
        {
            if (rowIndex >= 0 && GridControl.Rows[rowIndex].Tag is int) CustomDrawGroupRow?.Invoke(this, new RowObjectCustomDrawEventArgs());
        }
    }
}
