using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace rrrClassLibrary
{
  /// <summary>
  /// DataGridView helpers: selected values, rows by selection, reloading while keeping the place,
  /// and reselecting rows by a key column. The same methods are extension methods in
  /// rrrClsDataGridViewExtensions.
  /// </summary>
  public static class rrrClsDataGridViewMethods
  {
    /// <summary>Ascending: in the order the rows were selected. TopDown: in grid order.</summary>
    public enum enSelRowOrder
    {
      Ascending,
      TopDown
    }

    public static DataGridViewRow[] GetRowsBySelection(DataGridView dgv, enSelRowOrder eOrder)
    {
      // SelectedRows lists the most recently selected row first.
      IEnumerable<DataGridViewRow> rows = dgv.SelectedRows.Cast<DataGridViewRow>().Reverse();
      if (eOrder == enSelRowOrder.TopDown)
        rows = rows.OrderBy(x => x.Index);
      return rows.ToArray();
    }

    public static object[] GetSelectedCellValues(DataGridView dgv, string tColumn, enSelRowOrder eOrder)
    {
      return GetRowsBySelection(dgv, eOrder).Select(x => x.Cells[tColumn].Value).ToArray();
    }

    /// <summary>
    /// Reloads the grid, then puts back the scroll position and the current cell by index.
    /// </summary>
    public static void RefreshDataGridView(DataGridView dgv, Action actRefresh)
    {
      int iFirstRow = dgv.FirstDisplayedScrollingRowIndex;
      int iFirstCol = dgv.FirstDisplayedScrollingColumnIndex;
      int iCurRow = dgv.CurrentCell != null ? dgv.CurrentCell.RowIndex : -1;

      actRefresh();

      SetCurrentCell(dgv, iFirstRow, iFirstCol, iCurRow, null, null);
    }

    /// <summary>
    /// Reloads the grid and makes the row whose column holds the value current and selected; if
    /// none does, the place is kept as in the plain refresh.
    /// </summary>
    public static void RefreshDataGridView(DataGridView dgv, Action actRefresh, string tColumn, object objValue)
    {
      int iFirstRow = dgv.FirstDisplayedScrollingRowIndex;
      int iFirstCol = dgv.FirstDisplayedScrollingColumnIndex;
      int iCurRow = dgv.CurrentCell != null ? dgv.CurrentCell.RowIndex : -1;

      actRefresh();

      SetCurrentCell(dgv, iFirstRow, iFirstCol, iCurRow, tColumn, objValue);
      SelectRowsByValue(dgv, tColumn, new object[] { objValue });
    }

    /// <summary>
    /// Scrolls to the given first row and column, then makes current the row whose column holds
    /// the value, or else the row at iCurRow (kept within the rows there are).
    /// </summary>
    public static void SetCurrentCell(DataGridView dgv, int iFirstRow, int iFirstCol, int iCurRow, string tColumn, object objValue)
    {
      if (dgv.Rows.Count == 0)
        return;

      DataGridViewRow row = tColumn == null ? null : FindRows(dgv, tColumn, new object[] { objValue }).FirstOrDefault();
      int iRow = row != null ? row.Index : Math.Min(Math.Max(iCurRow, 0), dgv.Rows.Count - 1);

      DataGridViewColumn col = dgv.CurrentCell != null && dgv.CurrentCell.Visible
                                  ? dgv.Columns[dgv.CurrentCell.ColumnIndex]
                                  : dgv.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
      if (col == null)
        return;

      try
      {
        if (iFirstRow >= 0)
          dgv.FirstDisplayedScrollingRowIndex = Math.Min(iFirstRow, dgv.Rows.Count - 1);
        if (iFirstCol >= 0 && dgv.Columns[iFirstCol].Visible)
          dgv.FirstDisplayedScrollingColumnIndex = iFirstCol;
      }
      catch (InvalidOperationException) { }

      dgv.CurrentCell = dgv[col.Index, iRow];
    }

    /// <summary>
    /// Selects only the rows whose column holds one of the values, and returns them.
    /// </summary>
    public static DataGridViewRow[] SelectRowsByValue(DataGridView dgv, string tColumn, object[] aValues)
    {
      DataGridViewRow[] aRows = FindRows(dgv, tColumn, aValues).ToArray();
      dgv.ClearSelection();
      foreach (DataGridViewRow row in aRows)
        row.Selected = true;
      return aRows;
    }

    private static IEnumerable<DataGridViewRow> FindRows(DataGridView dgv, string tColumn, object[] aValues)
    {
      return dgv.Rows.Cast<DataGridViewRow>()
                .Where(r => aValues.Any(v => v != null && Equals(Convert.ToString(r.Cells[tColumn].Value), Convert.ToString(v))));
    }
  }

  public static class rrrClsDataGridViewExtensions
  {
    public static DataGridViewRow[] GetRowsBySelection(this DataGridView dgv, rrrClsDataGridViewMethods.enSelRowOrder eOrder)
      => rrrClsDataGridViewMethods.GetRowsBySelection(dgv, eOrder);

    public static object[] GetSelectedCellValues(this DataGridView dgv, string tColumn, rrrClsDataGridViewMethods.enSelRowOrder eOrder)
      => rrrClsDataGridViewMethods.GetSelectedCellValues(dgv, tColumn, eOrder);

    public static void RefreshDataGridView(this DataGridView dgv, Action actRefresh)
      => rrrClsDataGridViewMethods.RefreshDataGridView(dgv, actRefresh);

    public static void RefreshDataGridView(this DataGridView dgv, Action actRefresh, string tColumn, object objValue)
      => rrrClsDataGridViewMethods.RefreshDataGridView(dgv, actRefresh, tColumn, objValue);

    public static void SetCurrentCell(this DataGridView dgv, int iFirstRow, int iFirstCol, int iCurRow, string tColumn, object objValue)
      => rrrClsDataGridViewMethods.SetCurrentCell(dgv, iFirstRow, iFirstCol, iCurRow, tColumn, objValue);

    public static DataGridViewRow[] SelectRowsByValue(this DataGridView dgv, string tColumn, object[] aValues)
      => rrrClsDataGridViewMethods.SelectRowsByValue(dgv, tColumn, aValues);
  }
}
