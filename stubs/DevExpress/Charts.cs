// Stand-in for the DevExpress WinForms chart: a ChartControl draws the first series of its DataTable as simple bars
// or a pie with a legend, taking arguments from ArgumentDataMember and values from the first ValueDataMembers entry.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraCharts
{
    public enum ViewType { Bar, Pie }

    public class Series
    {
        public Series(string name, ViewType viewType) { Name = name; View = viewType; }
        public string Name { get; set; }
        public ViewType View { get; set; }
        public string ArgumentDataMember { get; set; }
        public List<string> ValueDataMembers { get; } = new List<string>();
    }

    public class ChartControl : Control
    {
        static readonly Color[] palette = { Color.SteelBlue, Color.IndianRed, Color.SeaGreen, Color.Goldenrod, Color.MediumPurple, Color.Gray };
        object dataSource;

        public ChartControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
        }

        public List<Series> Series { get; } = new List<Series>();
        public object DataSource { get => dataSource; set { dataSource = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Series series = Series.FirstOrDefault();
            if (!(dataSource is DataTable table) || series == null || series.ValueDataMembers.Count == 0
                || !table.Columns.Contains(series.ArgumentDataMember) || !table.Columns.Contains(series.ValueDataMembers[0])) return;
            var points = table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted)
                .Select(r => (Argument: r[series.ArgumentDataMember].ToString(), Value: r.IsNull(series.ValueDataMembers[0]) ? 0 : Convert.ToDouble(r[series.ValueDataMembers[0]])))
                .ToList();
            Graphics g = e.Graphics;
            Rectangle area = Rectangle.Inflate(ClientRectangle, -8, -8);
            if (series.View == ViewType.Pie)
            {
                int legendWidth = points.Select(p => TextRenderer.MeasureText($"{p.Argument}: {p.Value}", Font).Width + 16).DefaultIfEmpty(0).Max();
                int diameter = Math.Max(1, Math.Min(area.Width - legendWidth - 8, area.Height));
                var pie = new Rectangle(area.X, area.Y + (area.Height - diameter) / 2, diameter, diameter);
                double total = points.Sum(p => p.Value);
                float start = -90;
                for (int i = 0; i < points.Count; i++)
                {
                    float sweep = total > 0 ? (float)(points[i].Value / total * 360) : 0;
                    using (var brush = new SolidBrush(palette[i % palette.Length])) g.FillPie(brush, pie, start, sweep);
                    start += sweep;
                    var key = new Rectangle(pie.Right + 8, area.Y + i * (Font.Height + 4), 10, 10);
                    using (var brush = new SolidBrush(palette[i % palette.Length])) g.FillRectangle(brush, key);
                    TextRenderer.DrawText(g, $"{points[i].Argument}: {points[i].Value}", Font, new Point(key.Right + 4, key.Y - 2), ForeColor);
                }
                g.DrawEllipse(Pens.Gray, pie);
                return;
            }
            int labelHeight = Font.Height + 2;
            double max = points.Select(p => p.Value).DefaultIfEmpty(0).Max();
            int slot = points.Count == 0 ? 0 : area.Width / points.Count;
            int baseLine = area.Bottom - labelHeight;
            for (int i = 0; i < points.Count; i++)
            {
                int height = max > 0 ? (int)((baseLine - area.Y - labelHeight) * points[i].Value / max) : 0;
                var bar = new Rectangle(area.X + i * slot + slot / 6, baseLine - height, Math.Max(1, slot * 2 / 3), height);
                using (var brush = new SolidBrush(palette[i % palette.Length])) g.FillRectangle(brush, bar);
                var flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis;
                TextRenderer.DrawText(g, points[i].Value.ToString(), Font, new Rectangle(area.X + i * slot, bar.Y - labelHeight, slot, labelHeight), ForeColor, flags);
                TextRenderer.DrawText(g, points[i].Argument, Font, new Rectangle(area.X + i * slot, baseLine + 2, slot, labelHeight), ForeColor, flags);
            }
            g.DrawLine(Pens.Gray, area.X, baseLine, area.Right, baseLine);
        }
    }
}
