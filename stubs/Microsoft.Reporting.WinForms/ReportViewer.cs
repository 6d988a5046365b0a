// Stands in for Microsoft's ReportViewer (Microsoft.Reporting.WinForms), which runs only on Windows and is
// not served by the package feed. A plain control: a zoom box and a read-only page that shows the report's
// title and each data source's rows as text. A data set that a subreport repeats in is shown row by row,
// each row followed by its subreport, whose data sources the SubreportProcessing handler supplies.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    public class ReportViewer : UserControl
    {
        private readonly ToolStrip m_tsBar = new ToolStrip();
        private readonly ToolStripComboBox m_cbZoom = new ToolStripComboBox();
        private readonly TextBox m_tbPage = new TextBox();
        private ZoomMode m_enZoomMode = ZoomMode.Percent;
        private int m_iZoomPercent = 100;
        private bool m_bShowingZoom;

        public ReportViewer()
        {
            m_tbPage.Multiline = true;
            m_tbPage.ReadOnly = true;
            m_tbPage.WordWrap = false;
            m_tbPage.ScrollBars = ScrollBars.Both;
            m_tbPage.BackColor = Color.White;
            m_tbPage.Dock = DockStyle.Fill;
            m_tbPage.Name = "tbPage";
            // The page is for reading: entering it leaves nothing selected.
            m_tbPage.Enter += (s, e) => BeginInvoke((Action)(() => m_tbPage.Select(0, 0)));
            m_cbZoom.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cbZoom.Items.AddRange(new object[] { "Page Width", "Whole Page", "500%", "200%", "150%", "100%", "75%", "50%", "25%" });
            m_cbZoom.SelectedIndexChanged += (s, e) =>
            {
                if (m_bShowingZoom) return;
                string t = (string)m_cbZoom.SelectedItem;
                if (t == "Page Width") ZoomMode = ZoomMode.PageWidth;
                else if (t == "Whole Page") ZoomMode = ZoomMode.FullPage;
                else { m_iZoomPercent = int.Parse(t.TrimEnd('%')); ZoomMode = ZoomMode.Percent; }
            };
            m_tsBar.Items.Add(new ToolStripLabel("Zoom"));
            m_tsBar.Items.Add(m_cbZoom);
            Controls.Add(m_tbPage);
            Controls.Add(m_tsBar);
            ShowZoom();
        }

        public LocalReport LocalReport { get; } = new LocalReport();
        public ServerReport ServerReport { get; } = new ServerReport();

        public ZoomMode ZoomMode
        {
            get => m_enZoomMode;
            set { m_enZoomMode = value; ShowZoom(); }
        }

        public int ZoomPercent
        {
            get => m_iZoomPercent;
            set { m_iZoomPercent = value; ShowZoom(); }
        }

        /// <summary>The text page has one layout for every mode.</summary>
        public void SetDisplayMode(DisplayMode mode) { }

        public void RefreshReport()
        {
            // The page is built synchronously on the calling thread, whereas the real viewer
            // processes the report in the background after RefreshReport returns and raises
            // RenderingComplete when it is done.
            m_tbPage.Text = Render().Replace("\n", Environment.NewLine);
        }

        private void ShowZoom()
        {
            string t = m_enZoomMode == ZoomMode.PageWidth ? "Page Width" : m_enZoomMode == ZoomMode.FullPage ? "Whole Page" : m_iZoomPercent + "%";
            m_bShowingZoom = true;
            if (!m_cbZoom.Items.Contains(t)) m_cbZoom.Items.Add(t);
            m_cbZoom.SelectedItem = t;
            m_bShowingZoom = false;
            // Zoom only changes the font size of the text page. Page Width and Whole Page keep the
            // 100% size (9pt), rather than fitting the page to the control as the real viewer
            // does. For example, 200% gives 18pt and 25% gives 2.25pt.
            float fSize = m_enZoomMode == ZoomMode.Percent ? Math.Max(1f, 9f * m_iZoomPercent / 100f) : 9f;
            m_tbPage.Font = new Font(FontFamily.GenericMonospace, fSize);
        }

        private string Render()
        {
            var sb = new StringBuilder();
            try
            {
                ReportDefinition def = LocalReport.LoadDefinition(LocalReport.ReportEmbeddedResource);
                sb.Append(def.Title).Append("\n\n");
                foreach (DataSetDefinition ds in def.DataSets)
                {
                    DataView rows = LocalReport.DataSources[ds.Name]?.Rows;
                    if (rows == null)
                    {
                        sb.Append("A data source instance has not been supplied for the data source '" + ds.Name + "'.\n");
                        continue;
                    }
                    List<SubreportDefinition> subs = def.Subreports.Where(s => s.DataSetName == ds.Name).ToList();
                    if (subs.Count == 0)
                    {
                        WriteTable(sb, ds, rows.Cast<DataRowView>().ToList(), "");
                        continue;
                    }
                    foreach (DataRowView row in rows)
                    {
                        foreach (string f in ds.Fields) sb.Append(f + ": " + Cell(row, f) + "\n");
                        foreach (SubreportDefinition sub in subs) WriteSubreport(sb, sub, row);
                        sb.Append("\n");
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append(ex.Message + "\n");
            }
            return sb.ToString();
        }

        private void WriteSubreport(StringBuilder sb, SubreportDefinition sub, DataRowView row)
        {
            try
            {
                ReportDefinition subDef = LocalReport.LoadDefinition(LocalReport.SubreportResource(sub.ReportName));
                SubreportProcessingEventArgs args = LocalReport.OnSubreportProcessing(sub, row);
                // Every data set the subreport declares must be supplied by the handler.
                if (subDef.DataSets.Any(d => args.DataSources[d.Name]?.Rows == null))
                    throw new InvalidOperationException("a data source was not supplied.");
                if (subDef.Title != "") sb.Append("  " + subDef.Title + "\n");
                foreach (DataSetDefinition ds in subDef.DataSets)
                    WriteTable(sb, ds, args.DataSources[ds.Name].Rows.Cast<DataRowView>().ToList(), "  ");
            }
            catch (Exception ex)
            {
                sb.Append("  Error: Subreport could not be shown: " + ex.Message + "\n");
            }
        }

        /// <summary>One column per field the data set declares; a data set without fields is not shown.</summary>
        private static void WriteTable(StringBuilder sb, DataSetDefinition ds, List<DataRowView> rows, string tIndent)
        {
            if (ds.Fields.Count == 0) return;
            List<string[]> lines = new List<string[]> { ds.Fields.ToArray() };
            lines.AddRange(rows.Select(r => ds.Fields.Select(f => Cell(r, f)).ToArray()));
            int[] widths = ds.Fields.Select((f, i) => Math.Min(40, lines.Max(l => l[i].Length))).ToArray();
            foreach (string[] l in lines)
                sb.Append(tIndent + string.Join("  ", l.Select((c, i) => (c.Length > widths[i] ? c.Substring(0, widths[i]) : c).PadRight(widths[i]))).TrimEnd() + "\n");
        }

        private static string Cell(DataRowView row, string tField)
        {
            if (!row.DataView.Table.Columns.Contains(tField)) return "#Error";
            object v = row[tField];
            if (v is DateTime d && d.TimeOfDay == TimeSpan.Zero) return d.ToShortDateString();
            return Convert.ToString(v).Replace("\r", " ").Replace("\n", " ");
        }
    }
}
