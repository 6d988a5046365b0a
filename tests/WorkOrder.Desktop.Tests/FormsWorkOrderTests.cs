/*
 * Holds the helpers the form tests share and the tests of frmMain's work-order dialogs.
 * Forms.Start builds a Minimizer database with three clients and a work-order database from the
 * given SQL, names both in the registry and starts frmMain, which opens them at its start;
 * Forms.WO writes the SQL for a work order and its items. Forms.Answer queues a step for a modal
 * dialog once the DesktopApp timer matches its caption, and Forms.Click opens the dialog and
 * rethrows anything the step threw. Row and Rows read the saved result back from the database
 * file.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using WorkOrder;
using Xunit;

namespace WorkOrder.Desktop.Tests
{
  /// <summary>
  /// What the tests of the five forms share: a work-order database and a Minimizer database
  /// named in the registry as the last ones used, so that frmMain opens both at its start, and
  /// the answering of the forms' dialogs.
  /// </summary>
  public static class Forms
  {
    /// <summary>
    /// The first exception an Answer step threw; the step runs by BeginInvoke outside the test's
    /// call stack, so Click rethrows it after the menu click returns. Thread-static because each
    /// test runs on its own UI thread.
    /// </summary>
    [ThreadStatic] private static Exception s_error;

    /// <summary>Starts the program on a new database holding these rows.</summary>
    public static string Start(DesktopApp app, params string[] aSql)
    {
      string szMin = DesktopApp.NewMinDB();
      // Client 1, Acme Ltd, comes from NewMinDB; these add an Address row named Warehouse whose
      // Client_ID is 1, a second company, Beta Corp, with ID 3, and fill Acme's address.
      DesktopApp.Exec(szMin, "INSERT INTO tblClients VALUES (2, 1, 'Address', 'Warehouse', 'Acme Warehouse', '', '', '', '9 Dock Rd', '', 'Sidney', 'BC', 'V8L 2B2', 'Canada', 'Dock', '555-9999', '');" +
                             "INSERT INTO tblClients VALUES (3, NULL, 'Company', 'Beta Corp', '', '', '', '', '2 Oak Ave', '', 'Nanaimo', 'BC', 'V9R 3C3', 'Canada', 'Office', '555-0000', '');" +
                             "UPDATE tblClients SET Firm='', LastName='', FirstName='', Initial='', AddressLine1='1 Main St', AddressLine2='', ZipCode='V8V 1A1', City='Victoria', StateProvince='BC', Country='Canada', Phone_1_Description='Office', Phone_1_Number='555-1234', Phone_1_Extension='' WHERE ID=1;");
      string szDB = DesktopApp.NewDB(aSql);
      DesktopApp.SetReg("Database", szDB);
      DesktopApp.SetReg("Clients", szMin);
      // With Clients set, no "Minimizer Database Not Found" message is expected; the license
      // agreement still is.
      app.Start(true, true);
      return szDB;
    }

    /// <summary>A work order as the program saves it, with its items ("Item", net price or NULL).</summary>
    public static string WO(long lID, string szWONo, string szStatus, long lCustomerID, string szCustomer, double xNetPrice, params string[] aItems)
    {
      // Desc and Results are built from the number, e.g. "Battery 20250040" and "Rebuilt
      // 20250040", which the invoice forms list as the work order's two lines.
      string szSql = "INSERT INTO tblWOs (ID, WONo, EntryDate, InvoiceNo, Status, Desc, PartNo, SerialNo, NetPrice, CustomerID, Customer, Results) VALUES (" +
                     lID + ", '" + szWONo + "', '2026-01-05 10:00:00', '', '" + szStatus + "', 'Battery " + szWONo + "', 'P-1', 'S-1', " + xNetPrice + ", " + lCustomerID + ", '" + szCustomer + "', 'Rebuilt " + szWONo + "');";
      // aItems holds pairs of item name and net price, so its length must be even; the price goes
      // into the SQL as written, so "NULL" stores no price.
      for (int i = 0; i < aItems.Length; i += 2)
        szSql += "INSERT INTO tblWOItems (WOID, WONo, Item, NetPrice) VALUES (" + lID + ", '" + szWONo + "', '" + aItems[i] + "', " + aItems[i + 1] + ");";
      return szSql;
    }

    /// <summary>
    /// Answers the dialog of this caption with the step. The step runs after the tick that
    /// found the dialog, so that the message boxes it raises are answered too.
    /// </summary>
    public static void Answer<T>(DesktopApp app, string szCaption, Action<T> step) where T : Form
    {
      app.Expect(szCaption, f =>
      {
        f.BeginInvoke((Action)(() =>
        {
          // On failure the first exception is kept and the dialog closed, so its modal loop ends
          // and Forms.Click can return and rethrow it.
          try { step((T)f); }
          catch (Exception e) { s_error = s_error ?? e; f.Close(); }
        }));
      });
    }

    /// <summary>
    /// Opens the dialog by the menu item, fills it and presses OK, which the message box of this
    /// caption refuses; then cancels it. True if the dialog stayed open after the refusal.
    /// </summary>
    public static bool Refused<T>(DesktopApp app, string szItem, string szCaption, string szMessage, Action<T> fill) where T : Form
    {
      // Set inside the step and read only after Click returns, once the step has run.
      bool bStillOpen = false;
      // Both expectations are matched by caption, so the message box's may be registered first.
      app.Expect(szMessage, "OK");
      Answer<T>(app, szCaption, f =>
      {
        fill(f);
        DesktopApp.Press(f, "bnOK");
        // Checked before Cancel, after the refusing message box has been answered during Press.
        bStillOpen = f.Visible && f.DialogResult != DialogResult.OK;
        DesktopApp.Press(f, "bnCancel");
      });
      Click(app, szItem);
      return bStillOpen;
    }

    /// <summary>Clicks a menu item of frmMain; a failed step fails the test.</summary>
    public static void Click(DesktopApp app, string szItem)
    {
      // Cleared first so an earlier click's error is not reported again.
      s_error = null;
      app.Click(szItem);
      if (s_error != null)
        ExceptionDispatchInfo.Capture(s_error).Throw();
    }

    /// <summary>Types into a cell, as the user does; a row of -1 is the last one.</summary>
    public static void TypeInto(DataGridView dgv, int iRow, string szColumn, string szText)
    {
      // After bnAddItem the new row is the last one, hence -1.
      dgv.CurrentCell = dgv.Rows[iRow < 0 ? dgv.Rows.Count - 1 : iRow].Cells[szColumn];
      dgv.BeginEdit(true);
      dgv.EditingControl.Text = szText;
      dgv.EndEdit();
    }

    public static DataRow Row(string szDB, string szSql)
    {
      // Single throws unless the query returns exactly one row, so each lookup also asserts
      // uniqueness.
      return DesktopApp.Query(szDB, szSql).Rows.Cast<DataRow>().Single();
    }

    public static object[][] Rows(string szDB, string szSql)
    {
      // SQLite integers come back as long and reals as double, hence 1L and 100.0 in the expected
      // arrays.
      return DesktopApp.Query(szDB, szSql).Rows.Cast<DataRow>().Select(r => r.ItemArray).ToArray();
    }
  }

  /// <summary>The work-order jobs of frmMain through frmAddEditWO, frmCopyWO and frmChangeWOStatus.</summary>
  public class FormsWorkOrderTests
  {
    private static readonly string Year = DateTime.Today.Year.ToString();

    /// <summary>
    /// Invoice 1, numbered 20250001 with total 110, which tests link work orders to through
    /// InvoiceID.
    /// </summary>
    private const string Invoice =
      "INSERT INTO tblInvoices (ID, InvoiceNo, InvoiceDate, DateShipped, ListPriceX, CurrencyType, GST, PST, DeliveryCharge, GSTAmount, PSTAmount, Total) VALUES (1, '20250001', '2025-02-01 00:00:00', '2025-02-01 00:00:00', 0.1, 0, 0, 0, 0, 0, 0, 110);";

    [Fact]
    public void AddWorkOrder_WithItems_IsSavedForTheMinimizerCustomerAndShown()
    {
      DesktopApp.Run(app =>
      {
        string szDB = Forms.Start(app);
        Forms.Answer<frmAddEditWO>(app, "Add Work Order", f =>
        {
          Assert.Equal(Year + "0000", f.tbWONo.Text);
          // Typed by name; the saved work order gets the Minimizer client's ID 1 as CustomerID.
          f.cbCustomers.Text = "Acme Ltd";
          f.cbWOStatus.Text = "Complete";
          f.tbDesc.Text = "Battery 24V";
          f.tbNetPrice.Text = "100";
          f.bnAddItem.PerformClick();
          Forms.TypeInto(f.dgvWOItems, -1, "Item", "Cell wash");
          Forms.TypeInto(f.dgvWOItems, -1, "NetPrice", "25");
          f.bnAddItem.PerformClick();
          Forms.TypeInto(f.dgvWOItems, -1, "Item", "Vent caps");
          // A third row is added but left empty; only the two filled rows are saved.
          f.bnAddItem.PerformClick();
          f.bnOK.PerformClick();
        });
        Forms.Click(app, "cmiAddWO");

        DataRow wo = Forms.Row(szDB, "SELECT * FROM tblWOs");
        Assert.Equal(new object[] { Year + "0000", 1L, "Acme Ltd", "Complete", 100.0, DBNull.Value },
                     new[] { wo["WONo"], wo["CustomerID"], wo["Customer"], wo["Status"], wo["NetPrice"], wo["InvoiceID"] });
        // Vent caps, typed without a price, is saved with a NULL NetPrice.
        Assert.Equal(new[] { new object[] { wo["ID"], Year + "0000", "Cell wash", 25.0 }, new object[] { wo["ID"], Year + "0000", "Vent caps", DBNull.Value } },
                     Forms.Rows(szDB, "SELECT WOID, WONo, Item, NetPrice FROM tblWOItems ORDER BY ID"));
        Assert.Equal(new[] { Year + "0000" }, DesktopApp.Column(app.WOs, "WONo"));
      });
    }

    [Fact]
    public void EditWorkOrder_SavesItemsByRowState()
    {
      DesktopApp.Run(app =>
      {
        // Items get IDs 1 to 4 in insert order: Keep, Change and Remove on work order 1, Other on
        // work order 2.
        string szDB = Forms.Start(app, Forms.WO(1, "20250007", "InProcess", 1, "Acme Ltd", 80, "Keep", "1", "Change", "2", "Remove", "3"),
                                       Forms.WO(2, "20250008", "InProcess", 1, "Acme Ltd", 10, "Other", "4"));
        // Matched as long, as SQLite returns IDs; a boxed int 1 would not equal the cell's value.
        DesktopApp.Select(app.WOs, "ID", 1L);
        Forms.Answer<frmAddEditWO>(app, "Edit Work Order", f =>
        {
          Assert.Equal("20250007", f.tbWONo.Text);
          Assert.Equal("Acme Ltd", f.cbCustomers.Text);
          Assert.Equal(new DateTime(2026, 1, 5, 10, 0, 0), f.dtEntryDate.Value);
          f.tbDesc.Text = "Battery edited";
          DataTable dt = (DataTable)f.dgvWOItems.DataSource;
          // Changed through the bound table, which marks the row Modified without typing into the
          // grid.
          dt.Select("Item = 'Change'")[0]["NetPrice"] = 20.0;
          // Row 2 is Remove, deleted as the current row.
          f.dgvWOItems.CurrentCell = f.dgvWOItems.Rows[2].Cells["Item"];
          f.bnDeleteItem.PerformClick();
          f.bnAddItem.PerformClick();
          Forms.TypeInto(f.dgvWOItems, -1, "Item", "Added");
          Forms.TypeInto(f.dgvWOItems, -1, "NetPrice", "5");
          f.bnOK.PerformClick();
        });
        Forms.Click(app, "cmiEditWO");

        Assert.Equal(new object[] { "Battery edited", 1L }, Forms.Row(szDB, "SELECT Desc, CustomerID FROM tblWOs WHERE ID=1").ItemArray);
        // Keep stays, Change is updated, Remove is gone, work order 2's Other is untouched, and
        // Added takes the next ID with work order 1's ID and number.
        Assert.Equal(new[] { new object[] { 1L, "20250007", "Keep", 1.0 }, new object[] { 1L, "20250007", "Change", 20.0 },
                             new object[] { 2L, "20250008", "Other", 4.0 }, new object[] { 1L, "20250007", "Added", 5.0 } },
                     Forms.Rows(szDB, "SELECT WOID, WONo, Item, NetPrice FROM tblWOItems ORDER BY ID"));
      });
    }

    [Fact]
    public void EditInvoicedWorkOrder_KeepsItsInvoiceFieldsAndItems()
    {
      DesktopApp.Run(app =>
      {
        // No WHERE clause: the only work order is linked to invoice 1 with ListPrice 110 and
        // Amount 100.
        string szDB = Forms.Start(app, Invoice, Forms.WO(1, "20250009", "Complete", 1, "Acme Ltd", 100, "Item", "10"),
                                  "UPDATE tblWOs SET InvoiceID=1, InvoiceNo='20250001', ListPrice=110, Amount=100;");
        DesktopApp.Select(app.WOs, "ID", 1L);
        Forms.Answer<frmAddEditWO>(app, "Edit Work Order", f =>
        {
          Assert.Equal("20250001", f.tbInvoiceNo.Text);
          Assert.True(f.tbWONo.ReadOnly && f.tbNetPrice.ReadOnly && f.dgvWOItems.ReadOnly && !f.cbCustomers.Enabled);
          f.tbDesc.Text = "Described later";
          f.cbWOStatus.Text = "Rebuilt";
          // Code can still set a read-only box's text; the save ignores it, as the 100.0 below
          // shows.
          f.tbNetPrice.Text = "999";
          f.bnOK.PerformClick();
        });
        Forms.Click(app, "cmiEditWO");

        // Desc and Status are saved; the invoice link, prices and number are kept.
        Assert.Equal(new object[] { "Described later", "Rebuilt", 1L, "20250001", 100.0, 110.0, 100.0, "20250009" },
                     Forms.Row(szDB, "SELECT Desc, Status, InvoiceID, InvoiceNo, NetPrice, ListPrice, Amount, WONo FROM tblWOs").ItemArray);
        Assert.Equal(10.0, Forms.Row(szDB, "SELECT NetPrice FROM tblWOItems")[0]);
      });
    }

    [Fact]
    public void TakenWorkOrderNumber_IsRefusedAndTheDialogStaysOpen()
    {
      DesktopApp.Run(app =>
      {
        string szDB = Forms.Start(app, Forms.WO(1, "20250010", "New", 1, "Acme Ltd", 1));
        // The seeded work order's number is typed in and refused by the message box captioned Work
        // Order.
        Assert.True(Forms.Refused<frmAddEditWO>(app, "cmiAddWO", "Add Work Order", "Work Order", f => f.tbWONo.Text = "20250010"));
        Assert.Contains("Work Order: Work Order '20250010' already exists.", app.Answered);
        Assert.Equal(1L, Forms.Row(szDB, "SELECT COUNT(*) FROM tblWOs")[0]);
      });
    }

    [Fact]
    public void AddWorkOrder_SavedAfterARefusal_LeavesNothingForTheFinalizerToLayOut()
    {
      DesktopApp.Run(app =>
      {
        string szDB = Forms.Start(app);
        Form frmMessage = null;
        frmAddEditWO frmDialog = null;
        // Kept so its Owner can be checked after it closes; only one message is expected, so the
        // second OK must save without another.
        app.Expect("Work Order", f => { frmMessage = f; DesktopApp.Press(f, "OK"); });
        Forms.Answer<frmAddEditWO>(app, "Add Work Order", f =>
        {
          frmDialog = f;
          // An empty number is refused first; the same dialog then saves a valid number.
          f.tbWONo.Text = "";
          f.bnOK.PerformClick();
          f.tbWONo.Text = Year + "0001";
          f.bnOK.PerformClick();
        });
        Forms.Click(app, "toolStripAddWorkOrder");

        Assert.Contains("Work Order: Enter a Work Order number.", app.Answered);
        Assert.Equal(Year + "0001", Forms.Row(szDB, "SELECT WONo FROM tblWOs")[0]);
        // Mono's finalizer would take an undisposed dialog, or the message box it owns, out of
        // its owner and lay that out on the finalizer thread, which ends the program.
        Assert.True(frmDialog.IsDisposed);
        Assert.Null(frmMessage.Owner);
        Assert.DoesNotContain(frmDialog, app.Main.OwnedForms);
      });
    }

    [Fact]
    public void CopyWorkOrders_CopiesTheSelectionNTimesWithItems()
    {
      DesktopApp.Run(app =>
      {
        string szDB = Forms.Start(app, Forms.WO(1, "20250020", "Complete", 1, "Acme Ltd", 50, "A item", "5"),
                                       Forms.WO(2, "20250021", "Pending", 3, "Beta Corp", 60));
        // Two work orders selected with two copies each add four work orders.
        DesktopApp.Select(app.WOs, "ID", 1L, 2L);
        app.Expect("Copy Status", "OK");
        Forms.Answer<frmCopyWO>(app, "Copy Work Order", f =>
        {
          f.nudCopies.Value = 2;
          f.AcceptButton.PerformClick();
        });
        Forms.Click(app, "cmiCopyWO");

        Assert.Contains(app.Answered, m => m.StartsWith("Copy Status: '4' WorkOrder(s) successfully Copied."));
        // Copies are the rows after the two seeded ones, sorted so each customer's pair comes
        // together.
        object[][] copies = Forms.Rows(szDB, "SELECT Customer, WONo, InvoiceID FROM tblWOs WHERE ID > 2 ORDER BY Customer, WONo");
        Assert.Equal(new[] { "Acme Ltd", "Acme Ltd", "Beta Corp", "Beta Corp" }, copies.Select(r => r[0]));
        // Each copy gets its own number starting with this year.
        Assert.Equal(4, copies.Select(r => r[1]).Distinct().Count(n => ((string)n).StartsWith(Year)));
        Assert.All(copies, r => Assert.Equal(DBNull.Value, r[2]));
        // Work order 1's item is copied with each of its two copies.
        Assert.Equal(2L, Forms.Row(szDB, "SELECT COUNT(*) FROM tblWOItems WHERE Item='A item' AND WOID > 2")[0]);
        // 2 originals plus 4 copies.
        Assert.Equal(6, app.WOs.Rows.Count);
      });
    }

    [Fact]
    public void ChangeStatus_OfSelectedWorkOrders_TellsOfInvoicedOnes()
    {
      DesktopApp.Run(app =>
      {
        // Only work order 2 is linked to the invoice.
        string szDB = Forms.Start(app, Invoice, Forms.WO(1, "20250030", "InProcess", 1, "Acme Ltd", 1), Forms.WO(2, "20250031", "InProcess", 1, "Acme Ltd", 1),
                                  Forms.WO(3, "20250032", "InProcess", 1, "Acme Ltd", 1), "UPDATE tblWOs SET InvoiceID=1 WHERE ID=2;");
        DesktopApp.Select(app.WOs, "ID", 1L, 2L);
        bool bTold = false;
        app.Expect("Change Status", "OK");
        Forms.Answer<frmChangeWOStatus>(app, "Change Work Order Status", f =>
        {
          // Read while the form is open: it flags an invoiced work order in the selection and
          // shows a visible control saying so.
          bTold = f.m_bIsSelWOsInvd && f.Controls.Cast<Control>().Any(c => c.Visible && c.Text.Contains("invoiced"));
          f.cbWOStatus.Text = "Complete";
          f.AcceptButton.PerformClick();
        });
        Forms.Click(app, "cmiChangeWOStatus");

        Assert.True(bTold);
        Assert.Contains(app.Answered, m => m.StartsWith("Change Status: '2' WorkOrder(s) status successfully updated to 'Complete'"));
        // The invoiced work order's status changes too; the unselected third stays InProcess.
        Assert.Equal(new object[] { "Complete", "Complete", "InProcess" }, Forms.Rows(szDB, "SELECT Status FROM tblWOs ORDER BY ID").Select(r => r[0]));
      });
    }
  }
}
