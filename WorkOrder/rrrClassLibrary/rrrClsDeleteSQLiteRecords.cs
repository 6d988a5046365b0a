using System;
using System.Collections;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Forms;

namespace rrrClassLibrary
{
  /// <summary>
  /// Deletes rows of a SQLite table by ID after the user confirms, in one transaction.
  /// </summary>
  public class rrrClsDeleteSQLiteRecords
  {
    public int DeleteRecords(Form frmOwner, ArrayList colIDs, string tDBPath, string tTable)
    {
      if (colIDs == null || colIDs.Count == 0)
        return 0;

      if (MessageBox.Show(frmOwner, "Delete " + colIDs.Count.ToString() + " record(s)?", "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
        return 0;

      try
      {
        using (SQLiteConnection cnn = new SQLiteConnection("Data Source = '" + tDBPath + "'"))
        {
          cnn.Open();
          using (SQLiteTransaction trn = cnn.BeginTransaction())
          using (SQLiteCommand cmd = new SQLiteCommand(cnn))
          {
            cmd.Transaction = trn;
            string[] aNames = Enumerable.Range(0, colIDs.Count).Select(i => "@ID" + i).ToArray();
            cmd.CommandText = "DELETE FROM [" + tTable + "] WHERE ID IN (" + string.Join(",", aNames) + ")";
            for (int i = 0; i < colIDs.Count; i++)
              cmd.Parameters.AddWithValue(aNames[i], colIDs[i]);
            int nRows = cmd.ExecuteNonQuery();
            trn.Commit();
            return nRows;
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(frmOwner, ex.Message, "Error Deleting Records", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return -1;
      }
    }
  }
}
