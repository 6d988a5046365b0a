using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WorkOrder;
using Xunit;

namespace WorkOrder.Desktop.Tests
{
  /// <summary>
  /// The program as it starts: a copy of the template database and a Minimizer database in a
  /// temporary folder, both named in the registry as the last ones used, then frmMain shown.
  /// </summary>
  public sealed class FormsApp : IDisposable
  {
    public readonly string Dir, DBPath, MinPath;
    public readonly frmMain Main;

    public FormsApp()
    {
      Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
      Dir = Path.Combine(Path.GetTempPath(), "forms-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(Dir);
      DBPath = Path.Combine(Dir, "test.wo");
      MinPath = Path.Combine(Dir, "clients.min");
      File.Copy(Path.Combine("Content", "WorkOrder.wo"), DBPath);
      Exec(MinPath, "CREATE TABLE tblDBInfo (Description TEXT); INSERT INTO tblDBInfo VALUES ('Minimizer');" +
        "CREATE TABLE tblClients (ID INTEGER PRIMARY KEY, Client_ID INTEGER, Type TEXT, Name TEXT, Firm TEXT, LastName TEXT, FirstName TEXT, Initial TEXT, AddressLine1 TEXT, AddressLine2 TEXT, City TEXT, StateProvince TEXT, ZipCode TEXT, Country TEXT, Phone_1_Description TEXT, Phone_1_Number TEXT, Phone_1_Extension TEXT);" +
        "INSERT INTO tblClients VALUES (1, NULL, 'Company', 'Acme Ltd', '', '', '', '', '1 Main St', '', 'Victoria', 'BC', 'V8V 1A1', 'Canada', 'Office', '555-1234', '');" +
        "INSERT INTO tblClients VALUES (2, 1, 'Address', 'Warehouse', 'Acme Warehouse', '', '', '', '9 Dock Rd', '', 'Sidney', 'BC', 'V8L 2B2', 'Canada', 'Dock', '555-9999', '');" +
        "INSERT INTO tblClients VALUES (3, NULL, 'Company', 'Beta Corp', '', '', '', '', '2 Oak Ave', '', 'Nanaimo', 'BC', 'V9R 3C3', 'Canada', 'Office', '555-0000', '');");

      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\WorkOrder"))
      {
        key.SetValue("Database", DBPath);
        key.SetValue("Clients", MinPath);
        key.SetValue("AgreementAccepted", "True");
      }

      Main = new frmMain();
      Main.Show();
      Application.DoEvents();
    }

    public void Dispose()
    {
      Main.Close();
      Main.Dispose();
      try { Directory.Delete(Dir, true); } catch { }
    }

    public clsSQLiteDB DB { get { return (clsSQLiteDB)Field("m_objDB"); } }
    public clsSQLiteDBMin DBMin { get { return (clsSQLiteDBMin)Field("m_objDBMin"); } }

    public object Field(string szName)
    {
      return typeof(frmMain).GetField(szName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main);
    }

    /// <summary>Runs one of frmMain's menu handlers, e.g. "cmiAddWO_Click".</summary>
    public void Menu(string szHandler)
    {
      typeof(frmMain).GetMethod(szHandler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Main, new object[] { null, EventArgs.Empty });
    }

    /// <summary>Reloads both grids, as File > Refresh does.</summary>
    public void Refresh()
    {
      typeof(frmMain).GetMethod("RefreshDatabase", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Main, null);
      Application.DoEvents();
    }

    /// <summary>Makes the rows with these IDs the selection, the first one current.</summary>
    public void Select(DataGridView dgv, string szIDColumn, params long[] aIDs)
    {
      dgv.ClearSelection();
      DataGridViewRow[] aRows = dgv.Rows.Cast<DataGridViewRow>().Where(r => aIDs.Contains(Convert.ToInt64(r.Cells[szIDColumn].Value))).ToArray();
      Assert.Equal(aIDs.Length, aRows.Length);
      dgv.CurrentCell = aRows[0].Cells.Cast<DataGridViewCell>().First(c => c.Visible);
      dgv.ClearSelection();
      foreach (DataGridViewRow row in aRows)
        row.Selected = true;
    }

    public long Insert(string szSql, params object[] aValues)
    {
      Exec(DBPath, szSql, aValues);
      return Convert.ToInt64(Scalar("SELECT MAX(ID) FROM " + szSql.Split(' ')[2]));
    }

    public object Scalar(string szSql, params object[] aValues)
    {
      using (SQLiteConnection cnn = new SQLiteConnection("Data Source=" + DBPath))
      {
        cnn.Open();
        return Command(cnn, szSql, aValues).ExecuteScalar();
      }
    }

    public DataTable Query(string szSql, params object[] aValues)
    {
      using (SQLiteConnection cnn = new SQLiteConnection("Data Source=" + DBPath))
      {
        DataTable dt = new DataTable();
        new SQLiteDataAdapter(Command(cnn, szSql, aValues)).Fill(dt);
        return dt;
      }
    }

    public static void Exec(string szPath, string szSql, params object[] aValues)
    {
      using (SQLiteConnection cnn = new SQLiteConnection("Data Source=" + szPath))
      {
        cnn.Open();
        Command(cnn, szSql, aValues).ExecuteNonQuery();
      }
    }

    private static SQLiteCommand Command(SQLiteConnection cnn, string szSql, object[] aValues)
    {
      SQLiteCommand cmd = new SQLiteCommand(szSql, cnn);
      for (int i = 0; i < aValues.Length; i++)
        cmd.Parameters.AddWithValue("@p" + i, aValues[i]);
      return cmd;
    }

    /// <summary>A work order as the program saves it; its items are (Item, NetPrice) pairs.</summary>
    public long AddWO(string szWONo, string szStatus, long lCustomerID, string szCustomer, double xNetPrice, params object[] aItems)
    {
      long lID = Insert("INSERT INTO tblWOs (WONo, EntryDate, InvoiceNo, Status, Desc, PartNo, SerialNo, NetPrice, CustomerID, Customer, Results) VALUES (@p0, '2026-01-05 10:00:00', '', @p1, @p2, 'P-1', 'S-1', @p3, @p4, @p5, @p6)",
                        szWONo, szStatus, "Battery " + szWONo, xNetPrice, lCustomerID, szCustomer, "Rebuilt " + szWONo);
      for (int i = 0; i < aItems.Length; i += 2)
        Exec(DBPath, "INSERT INTO tblWOItems (WOID, WONo, Item, NetPrice) VALUES (@p0, @p1, @p2, @p3)", lID, szWONo, aItems[i], aItems[i + 1]);
      return lID;
    }
  }

  /// <summary>
  /// Answers the modal dialogs a job opens: each step runs once on the first shown form of its
  /// type; message boxes are recorded and closed. A dialog left open past the time limit is
  /// closed, so a test fails instead of hanging.
  /// </summary>
  public sealed class Dialogs : IDisposable
  {
    public readonly List<string> Messages = new List<string>();
    private readonly List<KeyValuePair<Type, Action<Form>>> m_colSteps = new List<KeyValuePair<Type, Action<Form>>>();
    private readonly HashSet<Form> m_colSeen = new HashSet<Form>();
    private readonly Form m_frmMain;
    private readonly Timer m_tmr = new Timer { Interval = 50 };
    private readonly DateTime m_dtStart = DateTime.Now;
    public Exception Error;

    public Dialogs(Form frmMain)
    {
      m_frmMain = frmMain;
      m_tmr.Tick += Tick;
      m_tmr.Start();
    }

    public Dialogs On<T>(Action<T> act) where T : Form
    {
      m_colSteps.Add(new KeyValuePair<Type, Action<Form>>(typeof(T), f => act((T)f)));
      return this;
    }

    private void Tick(object sender, EventArgs e)
    {
      foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
      {
        if (f == m_frmMain || !f.Visible || m_colSeen.Contains(f))
          continue;
        if (f.GetType().Name == "MessageBoxForm")
        {
          m_colSeen.Add(f);
          Messages.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
          f.Close();
          continue;
        }
        int i = m_colSteps.FindIndex(s => s.Key == f.GetType());
        if (i >= 0)
        {
          m_colSeen.Add(f);
          Action<Form> act = m_colSteps[i].Value;
          m_colSteps.RemoveAt(i);
          // Run after this tick returns, so that the timer still ticks in the dialogs it opens.
          f.BeginInvoke((Action)(() =>
          {
            try { act(f); }
            catch (Exception ex) { Error = Error ?? ex; f.Close(); }
          }));
        }
        else if ((DateTime.Now - m_dtStart).TotalSeconds > 30 && f.Modal)
        {
          Error = Error ?? new TimeoutException("Dialog left open: " + f.Text);
          f.Close();
        }
      }
    }

    public void Dispose()
    {
      m_tmr.Stop();
      m_tmr.Dispose();
      // frmMain does not dispose its dialogs; their finalizers would lay out frmMain after the run.
      foreach (Form f in m_colSeen)
        f.Dispose();
      if (Error != null)
        throw new Exception("A dialog step failed: " + Error.Message, Error);
      Assert.Empty(m_colSteps);
    }
  }

  [Collection("Desktop")]
  public class FormsWorkOrderTests : IDisposable
  {
    private readonly FormsApp m_app = new FormsApp();

    public void Dispose() { m_app.Dispose(); }

    [Fact]
    public void AddWorkOrder_WithItems_IsSavedForTheMinimizerCustomerAndShown()
    {
      string szNextWONo = DateTime.Today.Year + "0000";
      using (new Dialogs(m_app.Main).On<frmAddEditWO>(f =>
      {
        Assert.Equal(szNextWONo, f.tbWONo.Text);
        f.cbCustomers.SelectedIndex = f.cbCustomers.FindStringExact("Acme Ltd");
        f.cbWOStatus.Text = "Complete";
        f.tbDesc.Text = "Battery 24V";
        f.tbNetPrice.Text = "100";
        f.bnAddItem.PerformClick();
        TypeInto(f.dgvWOItems, "Item", "Cell wash");
        TypeInto(f.dgvWOItems, "NetPrice", "25");
        f.bnAddItem.PerformClick();
        TypeInto(f.dgvWOItems, "Item", "Vent caps");
        f.bnAddItem.PerformClick();
        f.bnOK.PerformClick();
      }))
        m_app.Menu("cmiAddWO_Click");

      DataRow wo = m_app.Query("SELECT * FROM tblWOs").Rows.Cast<DataRow>().Single();
      Assert.Equal(szNextWONo, wo["WONo"]);
      Assert.Equal(1L, wo["CustomerID"]);
      Assert.Equal("Acme Ltd", wo["Customer"]);
      Assert.Equal("Complete", wo["Status"]);
      Assert.Equal(100.0, wo["NetPrice"]);
      Assert.Equal(DBNull.Value, wo["InvoiceID"]);
      DataTable items = m_app.Query("SELECT WOID, WONo, Item, NetPrice FROM tblWOItems ORDER BY Item");
      Assert.Equal(2, items.Rows.Count);
      Assert.Equal(new object[] { wo["ID"], szNextWONo, "Cell wash", 25.0 }, items.Rows[0].ItemArray);
      Assert.Equal(new object[] { wo["ID"], szNextWONo, "Vent caps", DBNull.Value }, items.Rows[1].ItemArray);
      Assert.Contains(m_app.Main.dgvWOs.Rows.Cast<DataGridViewRow>(), r => szNextWONo.Equals(r.Cells["WONo"].Value));
    }

    /// <summary>Types into a cell of the current row, as the user does.</summary>
    private static void TypeInto(DataGridView dgv, string szColumn, string szText)
    {
      dgv.CurrentCell = dgv.CurrentRow.Cells[szColumn];
      dgv.BeginEdit(true);
      dgv.EditingControl.Text = szText;
      dgv.EndEdit();
    }

    [Fact]
    public void EditWorkOrder_SavesItemsByRowState()
    {
      long lID = m_app.AddWO("20250007", "InProcess", 1, "Acme Ltd", 80.0, "Keep", 1.0, "Change", 2.0, "Remove", 3.0);
      long lOther = m_app.AddWO("20250008", "InProcess", 1, "Acme Ltd", 10.0, "Other", 4.0);
      m_app.Refresh();
      m_app.Select(m_app.Main.dgvWOs, "ID", lID);

      using (new Dialogs(m_app.Main).On<frmAddEditWO>(f =>
      {
        Assert.Equal("20250007", f.tbWONo.Text);
        Assert.Equal("Acme Ltd", f.cbCustomers.Text);
        Assert.Equal(new DateTime(2026, 1, 5, 10, 0, 0), f.dtEntryDate.Value);
        f.tbDesc.Text = "Battery edited";
        DataTable dt = (DataTable)f.dgvWOItems.DataSource;
        dt.Select("Item = 'Change'")[0]["NetPrice"] = 20.0;
        dt.Select("Item = 'Remove'")[0].Delete();
        DataRow dr = dt.NewRow();
        dr["Item"] = "Added";
        dr["NetPrice"] = 5.0;
        dt.Rows.Add(dr);
        f.bnOK.PerformClick();
      }))
        m_app.Menu("cmiEditWO_Click");

      Assert.Equal("Battery edited", m_app.Scalar("SELECT Desc FROM tblWOs WHERE ID=@p0", lID));
      Assert.Equal(1L, m_app.Scalar("SELECT CustomerID FROM tblWOs WHERE ID=@p0", lID));
      DataTable items = m_app.Query("SELECT WOID, WONo, Item, NetPrice FROM tblWOItems ORDER BY ID");
      Assert.Equal(new[] { "Keep", "Change", "Other", "Added" }, items.Rows.Cast<DataRow>().Select(r => (string)r["Item"]));
      Assert.Equal(new object[] { lID, "20250007", "Change", 20.0 }, items.Rows[1].ItemArray);
      Assert.Equal(new object[] { lOther, "20250008", "Other", 4.0 }, items.Rows[2].ItemArray);
      Assert.Equal(new object[] { lID, "20250007", "Added", 5.0 }, items.Rows[3].ItemArray);
    }

    [Fact]
    public void EditInvoicedWorkOrder_KeepsItsInvoiceFieldsAndItems()
    {
      long lInv = m_app.Insert("INSERT INTO tblInvoices (InvoiceNo, InvoiceDate, DateShipped, ListPriceX, CurrencyType, GST, PST, DeliveryCharge, GSTAmount, PSTAmount, Total) VALUES ('20250001', '2025-02-01 00:00:00', '2025-02-01 00:00:00', 0.1, 0, 0, 0, 0, 0, 0, 110)");
      long lID = m_app.AddWO("20250009", "Complete", 1, "Acme Ltd", 100.0, "Item", 10.0);
      FormsApp.Exec(m_app.DBPath, "UPDATE tblWOs SET InvoiceID=@p0, InvoiceNo='20250001', ListPrice=110, Amount=100 WHERE ID=@p1", lInv, lID);
      m_app.Refresh();
      m_app.Select(m_app.Main.dgvWOs, "ID", lID);

      using (new Dialogs(m_app.Main).On<frmAddEditWO>(f =>
      {
        Assert.Equal("20250001", f.tbInvoiceNo.Text);
        Assert.True(f.tbWONo.ReadOnly && f.tbNetPrice.ReadOnly && f.dgvWOItems.ReadOnly && !f.cbCustomers.Enabled);
        f.tbDesc.Text = "Described later";
        f.cbWOStatus.Text = "Rebuilt";
        f.tbNetPrice.Text = "999";
        f.bnOK.PerformClick();
      }))
        m_app.Menu("cmiEditWO_Click");

      DataRow wo = m_app.Query("SELECT * FROM tblWOs WHERE ID=@p0", lID).Rows[0];
      Assert.Equal("Described later", wo["Desc"]);
      Assert.Equal("Rebuilt", wo["Status"]);
      Assert.Equal(new object[] { lInv, "20250001", 100.0, 110.0, 100.0, "20250009" }, new[] { wo["InvoiceID"], wo["InvoiceNo"], wo["NetPrice"], wo["ListPrice"], wo["Amount"], wo["WONo"] });
      Assert.Equal(10.0, m_app.Scalar("SELECT NetPrice FROM tblWOItems WHERE WOID=@p0", lID));
    }

    [Fact]
    public void TakenWorkOrderNumber_IsRefusedAndTheDialogStaysOpen()
    {
      m_app.AddWO("20250010", "New", 1, "Acme Ltd", 1.0);
      m_app.Refresh();
      bool bStillOpen = false;

      Dialogs dlg = new Dialogs(m_app.Main);
      using (dlg.On<frmAddEditWO>(f =>
      {
        f.tbWONo.Text = "20250010";
        f.bnOK.PerformClick();
        bStillOpen = f.Visible && f.DialogResult != DialogResult.OK;
        f.bnCancel.PerformClick();
      }))
        m_app.Menu("cmiAddWO_Click");

      Assert.True(bStillOpen);
      Assert.Contains(dlg.Messages, m => m.Contains("'20250010' already exists"));
      Assert.Equal(1L, m_app.Scalar("SELECT COUNT(*) FROM tblWOs"));
    }

    [Fact]
    public void CopyWorkOrders_CopiesTheSelectionNTimesWithItems()
    {
      long lA = m_app.AddWO("20250020", "Complete", 1, "Acme Ltd", 50.0, "A item", 5.0);
      long lB = m_app.AddWO("20250021", "Pending", 3, "Beta Corp", 60.0);
      m_app.Refresh();
      m_app.Select(m_app.Main.dgvWOs, "ID", lA, lB);

      Dialogs dlg = new Dialogs(m_app.Main);
      using (dlg.On<frmCopyWO>(f =>
      {
        f.nudCopies.Value = 2;
        f.AcceptButton.PerformClick();
      }))
        m_app.Menu("cmiCopyWO_Click");

      Assert.Contains(dlg.Messages, m => m.StartsWith("'4' WorkOrder(s) successfully Copied."));
      DataTable copies = m_app.Query("SELECT ID, WONo, Customer, InvoiceID FROM tblWOs WHERE ID NOT IN (@p0, @p1) ORDER BY ID", lA, lB);
      Assert.Equal(new[] { "Acme Ltd", "Acme Ltd", "Beta Corp", "Beta Corp" }, copies.Rows.Cast<DataRow>().Select(r => (string)r["Customer"]).OrderBy(c => c));
      Assert.Equal(4, copies.Rows.Cast<DataRow>().Select(r => r["WONo"]).Distinct().Count(n => ((string)n).StartsWith(DateTime.Today.Year.ToString())));
      Assert.Equal(2L, m_app.Scalar("SELECT COUNT(*) FROM tblWOItems WHERE Item='A item' AND WOID NOT IN (@p0)", lA));
    }

    [Fact]
    public void ChangeStatus_OfSelectedWorkOrders_TellsOfInvoicedOnes()
    {
      long lInv = m_app.Insert("INSERT INTO tblInvoices (InvoiceNo, InvoiceDate, DateShipped, ListPriceX, CurrencyType, GST, PST, DeliveryCharge, GSTAmount, PSTAmount, Total) VALUES ('20250002', '2025-02-01 00:00:00', '2025-02-01 00:00:00', 0, 0, 0, 0, 0, 0, 0, 0)");
      long lA = m_app.AddWO("20250030", "InProcess", 1, "Acme Ltd", 1.0);
      long lB = m_app.AddWO("20250031", "InProcess", 1, "Acme Ltd", 1.0);
      long lC = m_app.AddWO("20250032", "InProcess", 1, "Acme Ltd", 1.0);
      FormsApp.Exec(m_app.DBPath, "UPDATE tblWOs SET InvoiceID=@p0 WHERE ID=@p1", lInv, lB);
      m_app.Refresh();
      m_app.Select(m_app.Main.dgvWOs, "ID", lA, lB);
      bool bTold = false;

      Dialogs dlg = new Dialogs(m_app.Main);
      using (dlg.On<frmChangeWOStatus>(f =>
      {
        bTold = f.m_bIsSelWOsInvd && f.Controls.Cast<Control>().Any(c => c.Visible && c.Text.Contains("invoiced"));
        f.cbWOStatus.Text = "Complete";
        f.AcceptButton.PerformClick();
      }))
        m_app.Menu("cmiChangeWOStatus_Click");

      Assert.True(bTold);
      Assert.Contains(dlg.Messages, m => m.StartsWith("'2' WorkOrder(s) status successfully updated to 'Complete'"));
      Assert.Equal(new object[] { "Complete", "Complete", "InProcess" },
                   m_app.Query("SELECT Status FROM tblWOs WHERE ID IN (@p0, @p1, @p2) ORDER BY ID", lA, lB, lC).Rows.Cast<DataRow>().Select(r => r[0]));
    }
  }
}
