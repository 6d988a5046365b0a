using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace rrrClassLibrary
{
  public enum enMsgType
  {
    Null,   // shown while the grid has no DataSource
    Empty   // shown while the grid has a DataSource but no rows
  }

  /// <summary>
  /// Draws a picture and a line of text over a grid while it has no data source (Null) or no
  /// rows (Empty).
  /// </summary>
  public class rrrClsDataGridViewMessage
  {
    private DataGridView m_dgv;
    private string m_tText;
    private Image m_img;
    private enMsgType m_eType;

    public rrrClsDataGridViewMessage(DataGridView dgv, string tText, Image img, enMsgType eType)
    {
      m_dgv = dgv;
      m_tText = tText;
      m_img = img;
      m_eType = eType;

      dgv.Paint += Dgv_Paint;
      dgv.DataSourceChanged += (s, e) => dgv.Invalidate();
      dgv.DataBindingComplete += (s, e) => dgv.Invalidate();
      dgv.RowsRemoved += (s, e) => dgv.Invalidate();
      dgv.RowsAdded += (s, e) => dgv.Invalidate();
    }

    private bool IsShown
    {
      get
      {
        if (m_eType == enMsgType.Null)
          return m_dgv.DataSource == null;
        return m_dgv.DataSource != null && m_dgv.Rows.Count == 0;
      }
    }

    private void Dgv_Paint(object sender, PaintEventArgs e)
    {
      if (!IsShown)
        return;

      Rectangle rc = m_dgv.ClientRectangle;
      rc.Y += m_dgv.ColumnHeadersHeight;
      rc.Height -= m_dgv.ColumnHeadersHeight;
      SizeF szText = e.Graphics.MeasureString(m_tText, m_dgv.Font);
      int iImg = m_img != null ? 32 : 0;
      int y = rc.Top + (rc.Height - iImg - (int)szText.Height) / 2;
      if (m_img != null)
        e.Graphics.DrawImage(m_img, rc.Left + (rc.Width - iImg) / 2, y, iImg, iImg);
      using (Brush br = new SolidBrush(SystemColors.GrayText))
        e.Graphics.DrawString(m_tText, m_dgv.Font, br, rc.Left + (rc.Width - szText.Width) / 2, y + iImg + 4);
    }
  }

  /// <summary>
  /// Marks, in each text cell, the text that the grid's quick filter looks for (the LIKE '%...%'
  /// of its DataView's RowFilter, or the text of FilterTextBox when the rows were filtered as
  /// they were read).
  /// </summary>
  public class rrrClsDataGridViewTextHighlighter
  {
    private DataGridView m_dgv;
    private bool m_bIgnoreCase;
    private string m_tAppliedText;

    public rrrClsDataGridViewTextHighlighter(DataGridView dgv, bool bIgnoreCase)
    {
      m_dgv = dgv;
      m_bIgnoreCase = bIgnoreCase;
      dgv.CellPainting += Dgv_CellPainting;
      // The rows that come in were filtered by the text the box holds now.
      dgv.DataSourceChanged += (s, e) => m_tAppliedText = FilterTextBox?.Text;
    }

    /// <summary>The text box of a filter that is applied in the query that fills the grid.</summary>
    public TextBox FilterTextBox { get; set; }

    /// <summary>The text the current filter matches with LIKE, or null.</summary>
    public string FilterText
    {
      get
      {
        if (FilterTextBox != null)
          return string.IsNullOrWhiteSpace(m_tAppliedText) ? null : m_tAppliedText;
        DataView dv = m_dgv.DataSource as DataView;
        if (dv == null || string.IsNullOrEmpty(dv.RowFilter))
          return null;
        Match m = Regex.Match(dv.RowFilter, @"Like '%((?:[^']|'')*)%'", RegexOptions.IgnoreCase);
        if (!m.Success || m.Groups[1].Value.Length == 0)
          return null;
        return m.Groups[1].Value.Replace("''", "'").Replace("[%]", "%");
      }
    }

    private void Dgv_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
    {
      if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.Handled || !(e.FormattedValue is string tValue))
        return;
      string tFind = FilterText;
      if (tFind == null)
        return;
      int iPos = tValue.IndexOf(tFind, m_bIgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
      // A cell shows its first line only: a match past its first line break gets no mark.
      if (iPos < 0 || tValue.IndexOfAny(new[] { '\r', '\n' }, 0, iPos) >= 0)
        return;

      e.PaintBackground(e.CellBounds, (e.State & DataGridViewElementStates.Selected) != 0);
      Font font = e.CellStyle.Font ?? m_dgv.Font;
      TextFormatFlags flags = TextFormatFlags.NoPadding;
      int x = e.CellBounds.X + e.CellStyle.Padding.Left + 2 + TextRenderer.MeasureText(e.Graphics, tValue.Substring(0, iPos), font, Size.Empty, flags).Width;
      Size szFind = TextRenderer.MeasureText(e.Graphics, tValue.Substring(iPos, tFind.Length), font, Size.Empty, flags);
      Rectangle rc = new Rectangle(x, e.CellBounds.Y + (e.CellBounds.Height - szFind.Height) / 2, szFind.Width, szFind.Height);
      rc.Intersect(e.CellBounds);
      e.Graphics.FillRectangle(Brushes.Yellow, rc);
      e.PaintContent(e.CellBounds);
      e.Handled = true;
    }
  }

  /// <summary>
  /// A menu on a right click of the column headers that shows or hides the named columns.
  /// </summary>
  public class rrrClsDataGridViewColumnVisibilityMenu
  {
    private DataGridView m_dgv;
    private ContextMenuStrip m_cmsColumns = new ContextMenuStrip();

    public rrrClsDataGridViewColumnVisibilityMenu(DataGridView dgv, string[] aColumnNames)
    {
      m_dgv = dgv;
      foreach (string tName in aColumnNames)
      {
        DataGridViewColumn col = dgv.Columns[tName];
        ToolStripMenuItem item = new ToolStripMenuItem(col.HeaderText) { Name = tName, CheckOnClick = true, Checked = col.Visible };
        item.CheckedChanged += (s, e) => col.Visible = item.Checked;
        m_cmsColumns.Items.Add(item);
      }
      dgv.ColumnHeaderMouseClick += Dgv_ColumnHeaderMouseClick;
      // The grid's own menu stays for its rows; over the headers this menu takes its place.
      if (dgv.ContextMenuStrip != null)
        dgv.ContextMenuStrip.Opening += (s, e) =>
        {
          Point pt = dgv.PointToClient(Cursor.Position);
          if (dgv.HitTest(pt.X, pt.Y).Type == DataGridViewHitTestType.ColumnHeader)
            e.Cancel = true;
        };
    }

    private void Dgv_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
    {
      if (e.Button != MouseButtons.Right)
        return;
      foreach (ToolStripMenuItem item in m_cmsColumns.Items)
        item.Checked = m_dgv.Columns[item.Name].Visible;
      m_cmsColumns.Show(Cursor.Position);
    }
  }

  /// <summary>
  /// Raises the current row, the count of selected rows and the count of displayed rows as the
  /// grid changes.
  /// </summary>
  public class rrrClsDataGridViewStatusEvents
  {
    public delegate void CurrentRowChangedEventHandler(int iRowIndex);
    public delegate void RowCountSelectedChangedEventHandler(int iRowCount);
    public delegate void RowCountDisplayedChangedEventHandler(int iRowCountDisplayed, int iRowCountTotal);

    public event CurrentRowChangedEventHandler CurrentRowChanged;
    public event RowCountSelectedChangedEventHandler RowCountSelectedChanged;
    public event RowCountDisplayedChangedEventHandler RowCountDisplayedChanged;

    private DataGridView m_dgv;

    public rrrClsDataGridViewStatusEvents(DataGridView dgv)
    {
      m_dgv = dgv;
      dgv.CurrentCellChanged += (s, e) => CurrentRowChanged?.Invoke(dgv.CurrentCell != null ? dgv.CurrentCell.RowIndex : -1);
      dgv.SelectionChanged += (s, e) => RowCountSelectedChanged?.Invoke(dgv.SelectedRows.Count);
      dgv.DataSourceChanged += (s, e) =>
      {
        // A new filter on the same list changes the rows too.
        if (m_blWatched != null)
          m_blWatched.ListChanged -= List_ListChanged;
        m_blWatched = dgv.DataSource as IBindingList;
        if (m_blWatched != null)
          m_blWatched.ListChanged += List_ListChanged;
        RaiseRowCount();
      };
      dgv.DataBindingComplete += (s, e) => RaiseRowCount();
      dgv.RowsAdded += (s, e) => RaiseRowCount();
      dgv.RowsRemoved += (s, e) => RaiseRowCount();
      // The starting state is told once the grid is up.
      dgv.HandleCreated += (s, e) =>
      {
        CurrentRowChanged?.Invoke(dgv.CurrentCell != null ? dgv.CurrentCell.RowIndex : -1);
        RowCountSelectedChanged?.Invoke(dgv.SelectedRows.Count);
        RaiseRowCount();
      };
    }

    private IBindingList m_blWatched;

    private void List_ListChanged(object sender, ListChangedEventArgs e)
    {
      // Told once the grid has taken the change in.
      if (m_dgv.IsHandleCreated)
        m_dgv.BeginInvoke((Action)RaiseRowCount);
    }

    private void RaiseRowCount()
    {
      DataView dv = m_dgv.DataSource as DataView;
      int iTotal = dv != null ? dv.Table.Rows.Count : m_dgv.Rows.Count;
      RowCountDisplayedChanged?.Invoke(m_dgv.Rows.Count, iTotal);
    }
  }

  /// <summary>
  /// Column order, width and visibility of a grid as a Hashtable (column name to
  /// "DisplayIndex;Width;Visible;FillWeight"), to keep and put back.
  /// </summary>
  public static class rrrClsDataGridViewColumnSettings
  {
    public static Hashtable GetDataGridViewColumnSettings(DataGridView dgv)
    {
      Hashtable hst = new Hashtable();
      foreach (DataGridViewColumn col in dgv.Columns)
        hst[col.Name] = string.Join(";", col.DisplayIndex, col.Width, col.Visible, col.FillWeight.ToString(System.Globalization.CultureInfo.InvariantCulture));
      return hst;
    }

    public static void SetDataGridViewColumnSettings(DataGridView dgv, Hashtable hst)
    {
      if (hst == null)
        return;

      var settings = hst.Keys.Cast<string>()
                        .Where(k => dgv.Columns.Contains(k))
                        .Select(k => new { Col = dgv.Columns[k], Parts = ((string)hst[k]).Split(';') })
                        .OrderBy(x => int.Parse(x.Parts[0]));
      int iIndex = 0;
      foreach (var s in settings)
      {
        // Placed in display order, each at the next place. Mono renumbers the columns instead of
        // shifting them, so a tie may leave the column one place late: the other one then goes last.
        s.Col.DisplayIndex = iIndex;
        if (s.Col.DisplayIndex != iIndex)
          dgv.Columns.Cast<DataGridViewColumn>().First(c => c.DisplayIndex == iIndex).DisplayIndex = dgv.Columns.Count;
        iIndex++;
        s.Col.Visible = bool.Parse(s.Parts[2]);
        if (s.Col.InheritedAutoSizeMode == DataGridViewAutoSizeColumnMode.Fill)
          s.Col.FillWeight = float.Parse(s.Parts[3], System.Globalization.CultureInfo.InvariantCulture);
        else
          s.Col.Width = int.Parse(s.Parts[1]);
      }
    }
  }
}
