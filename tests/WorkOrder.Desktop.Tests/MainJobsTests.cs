/*
 * Drives frmMain through its menus, toolbar buttons, grids and filter boxes, starting from the
 * program's start, and checks three things: what the grids show, what the work-order file holds,
 * and what DesktopApp.Reg reads back for the next start. Each test runs inside DesktopApp.Run and
 * seeds a database with SQL inserts. Before the click that raises each dialog, it arms that
 * dialog's answer with Expect or ExpectFile. It then asserts on grid columns, database lines and
 * stored values. Several tests close the program and start it again to prove that a setting
 * outlives the restart.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WorkOrder.Desktop.Tests
{
  /// <summary>
  /// The jobs of frmMain, each from the program's start, through its menus and controls.
  /// </summary>
  public class MainJobsTests
  {
    private static readonly string Year = DateTime.Today.Year.ToString();

    /// <summary>
    /// Seed shared by most tests. Invoice 1 (number 20260007) holds work orders 1 and 2. Item 10
    /// belongs to work order 1 and to the invoice. Item 11 has a NULL WOID, so it is tied to the
    /// invoice alone. Work order 3 is New, for Beta Corp, and uninvoiced. Later asserts rely on
    /// these exact IDs: copies made by voiding get IDs above 3, and items 10 and 11 are checked by
    /// ID.
    /// </summary>
    private const string Invoiced =
      "INSERT INTO tblInvoices (ID, InvoiceNo, InvoiceDate, SoldTo, ShipTo, ShippedVia, DateShipped, ListPriceX, CurrencyType, GST, PST, DeliveryCharge, GSTAmount, PSTAmount, Total) VALUES (1, '20260007', '2026-02-01 00:00:00', 'Acme Ltd', 'Dock 9', 'Truck', '2026-02-02 00:00:00', 0.1, 0, 1, 0, 10, 5, 0, 115);" +
      "INSERT INTO tblWOs (ID, InvoiceID, WONo, EntryDate, InvoiceNo, Status, Desc, Customer, NetPrice, ListPrice, Amount) VALUES (1, 1, '20260001', '2026-01-05 10:00:00', '20260007', 'Complete', 'Battery A', 'Acme Ltd', 50, 55, 50);" +
      "INSERT INTO tblWOs (ID, InvoiceID, WONo, EntryDate, InvoiceNo, Status, Desc, Customer, NetPrice, ListPrice, Amount) VALUES (2, 1, '20260002', '2026-01-06 10:00:00', '20260007', 'Complete', 'Battery B', 'Acme Ltd', 40, 44, 40);" +
      "INSERT INTO tblWOItems (ID, WOID, WONo, Item, NetPrice, ListPrice, Amount, InvoiceID, InvoiceNo) VALUES (10, 1, '20260001', 'Cell wash', 10, 11, 10, 1, '20260007');" +
      "INSERT INTO tblWOItems (ID, WOID, Item, NetPrice, ListPrice, Amount, InvoiceID, InvoiceNo) VALUES (11, NULL, 'Freight', 5, 5.5, 5, 1, '20260007');" +
      "INSERT INTO tblWOs (ID, WONo, EntryDate, Status, Desc, Customer) VALUES (3, '20260003', '2026-01-07 10:00:00', 'New', 'Battery C', 'Beta Corp');";

    [Fact]
    public void NewDatabase_CopiesTheTemplateAndOpensIt()
    {
      DesktopApp.Run(app =>
      {
        app.Start();
        // A start with no database leaves the grid unbound, so the NotNull checks after the click
        // show that the new file was bound.
        Assert.Null(app.WOs.DataSource);
        string szPath = Path.Combine(DesktopApp.Root, Guid.NewGuid().ToString("N") + ".wo");
        // The Save As answer must be armed before the click, because the dialog opens during the
        // click itself.
        app.ExpectFile("Save As", szPath);

        app.Click("newDatabaseToolStripMenuItem");

        Assert.True(File.Exists(szPath));
        // IsWODB shows the copied file is a work-order database, not just any file at the chosen
        // path.
        Assert.True(app.DB.IsWODB(szPath));
        Assert.Equal(0, app.WOs.Rows.Count);
        Assert.NotNull(app.WOs.DataSource);
        Assert.NotNull(app.Invoices.DataSource);
        Assert.Equal("Work Order - " + szPath, app.Main.Text);
        // The stored Database value is what a later start reopens.
        Assert.Equal(szPath, DesktopApp.Reg("Database"));
        Assert.True(app.Get<ToolStripButton>("closedbToolStripButton").Enabled);
      });
    }

    [Fact]
    public void ConnectDatabase_OpensAWorkOrderFileAndRefusesAnyOther()
    {
      DesktopApp.Run(app =>
      {
        string szPath = DesktopApp.NewDB(Invoiced);
        app.Start();
        // A Minimizer database is offered first. It is not a work-order file, so the open ends in
        // the attach error and the grid stays unbound.
        app.ExpectFile("Open", DesktopApp.NewMinDB());
        app.Expect("Error Attaching to Database", "OK");
        app.Click("existingDatabaseToolStripMenuItem");
        Assert.Null(app.WOs.DataSource);

        app.ExpectFile("Open", szPath);
        app.Click("existingDatabaseToolStripMenuItem");

        // All three work orders come back in descending order, with the uninvoiced 20260003 first.
        Assert.Equal(new[] { "20260003", "20260002", "20260001" }, DesktopApp.Column(app.WOs, "WONo"));
        // The invoices grid names its number column InvoiceNumber, while the table column is
        // InvoiceNo.
        Assert.Equal(new[] { "20260007" }, DesktopApp.Column(app.Invoices, "InvoiceNumber"));
        Assert.Equal(szPath, DesktopApp.Reg("Database"));
        Assert.Equal("3 WOs", app.Get<ToolStripStatusLabel>("toolStripStatusWOsRowCount").Text);
      });
    }

    [Fact]
    public void CloseDatabase_EmptiesTheGridsAndIsNotReopenedAtTheNextStart()
    {
      DesktopApp.Run(app =>
      {
        app.StartOnNewDB(Invoiced);
        Assert.Equal(3, app.WOs.Rows.Count);

        app.Click("closeDatabaseToolStripMenuItem");

        Assert.Null(app.WOs.DataSource);
        Assert.Null(app.Invoices.DataSource);
        Assert.Equal("Work Order", app.Main.Text);
        // Closing stores an empty Database value, which is why the restart below opens nothing.
        Assert.Equal("", DesktopApp.Reg("Database"));
        Assert.False(app.Get<ToolStripMenuItem>("closeDatabaseToolStripMenuItem").Enabled);
        app.Close();
        app.Start(false);
        Assert.Null(app.WOs.DataSource);
      });
    }

    [Fact]
    public void Refresh_ShowsWhatTheDatabaseHoldsNow()
    {
      DesktopApp.Run(app =>
      {
        string szPath = app.StartOnNewDB(Invoiced);
        // Exec writes straight to the file behind the program, so 20260004 appears in the grid
        // only after Refresh re-reads it.
        DesktopApp.Exec(szPath, "INSERT INTO tblWOs (WONo, EntryDate, Status, Desc) VALUES ('20260004', '2026-01-08 10:00:00', 'New', 'Battery D')");

        app.Click("refreshToolStripMenuItem");

        Assert.Equal(new[] { "20260004", "20260003", "20260002", "20260001" }, DesktopApp.Column(app.WOs, "WONo"));
      });
    }

    [Fact]
    public void StatusFilter_InProcessShowsProceedAndNewShowsPending()
    {
      DesktopApp.Run(app =>
      {
        string[] aStatus = { "InProcess", "Proceed", "New", "Pending", "Complete" };
        // Row i gets WONo 2026000i, so the five statuses land on 20260000 through 20260004.
        app.StartOnNewDB(string.Concat(aStatus.Select((st, i) =>
          "INSERT INTO tblWOs (WONo, EntryDate, Status, Desc) VALUES ('2026000" + i + "', '2026-01-05 10:00:00', '" + st + "', 'x');")));
        ComboBox cb = app.Get<ComboBox>("cbWOStatus");
        // Sets the combo, pumps messages so the filter takes effect, and returns the shown
        // statuses sorted, so the check ignores grid order.
        Func<string, string[]> shown = st => { cb.SelectedItem = st; DesktopApp.Pump(50); return DesktopApp.Column(app.WOs, "Status").OrderBy(x => x).ToArray(); };

        // InProcess also brings Proceed, and New also brings Pending. Proceed and Complete show
        // only themselves, and All shows all five.
        Assert.Equal(new[] { "InProcess", "Proceed" }, shown("InProcess"));
        Assert.Equal(new[] { "New", "Pending" }, shown("New"));
        Assert.Equal(new[] { "Proceed" }, shown("Proceed"));
        Assert.Equal(new[] { "Complete" }, shown("Complete"));
        Assert.Equal(aStatus.OrderBy(x => x).ToArray(), shown("All"));
      });
    }

    [Fact]
    public void QuickFilters_KeepTheWorkOrdersAndInvoicesThatHoldTheText()
    {
      DesktopApp.Run(app =>
      {
        // Adds invoice 2 (20260008) for Beta Corp, so each invoice filter below has a row to drop.
        app.StartOnNewDB(Invoiced,
          "INSERT INTO tblInvoices (ID, InvoiceNo, InvoiceDate, SoldTo, DateShipped, Total) VALUES (2, '20260008', '2026-03-01 00:00:00', 'Beta Corp', '2026-03-01 00:00:00', 0)");
        TextBox tbWOs = app.Get<TextBox>("tbQuickFilterWOs");
        // Lowercase "beta" still keeps the Beta Corp work order, so the match ignores case.
        tbWOs.Text = "beta";
        // Enter reaches the filter through the protected OnPreviewKeyDown, raised directly on the
        // box.
        DesktopApp.Raise(tbWOs, "OnPreviewKeyDown", new PreviewKeyDownEventArgs(Keys.Enter));
        Assert.Equal(new[] { "20260003" }, DesktopApp.Column(app.WOs, "WONo"));
        Assert.Equal("1 WOs", app.Get<ToolStripStatusLabel>("toolStripStatusWOsRowCount").Text);

        // Status and text together: no New work order holds "Battery A".
        tbWOs.Text = "Battery A";
        DesktopApp.Raise(tbWOs, "OnPreviewKeyDown", new PreviewKeyDownEventArgs(Keys.Enter));
        Assert.Equal(new[] { "20260001" }, DesktopApp.Column(app.WOs, "WONo"));

        TextBox tbInv = app.Get<TextBox>("tbQuickFilterInvoices");
        // "freight" appears only as the name of item 11, tied to invoice 1, yet invoice 20260007
        // is kept, so the invoice filter reaches the invoice's item text.
        tbInv.Text = "freight";
        DesktopApp.Raise(tbInv, "OnPreviewKeyDown", new PreviewKeyDownEventArgs(Keys.Enter));
        Assert.Equal(new[] { "20260007" }, DesktopApp.Column(app.Invoices, "InvoiceNumber"));
        tbInv.Text = "Beta";
        // Leaving the box applies the filter as well, without Enter.
        DesktopApp.Raise(tbInv, "OnLeave", EventArgs.Empty);
        Assert.Equal(new[] { "20260008" }, DesktopApp.Column(app.Invoices, "InvoiceNumber"));
      });
    }

    [Fact]
    public void InvoiceQuickFilter_HighlightsTheTextItFilteredBy()
    {
      DesktopApp.Run(app =>
      {
        app.StartOnNewDB(Invoiced);
        // The invoices tab is brought up so its grid can be drawn by Marked.
        app.Get<TabControl>("tabControl1").SelectedTab = app.Get<TabPage>("tpInvoices");
        DataGridView dgv = app.Invoices;
        Func<string, bool> marked = szColumn => Marked(dgv, szColumn);
        TextBox tbInv = app.Get<TextBox>("tbQuickFilterInvoices");
        // Lowercase "truck" matches the ShippedVia value "Truck", and only that cell gets the
        // highlight.
        tbInv.Text = "truck";
        DesktopApp.Raise(tbInv, "OnPreviewKeyDown", new PreviewKeyDownEventArgs(Keys.Enter));

        Assert.Equal(new[] { "Truck" }, DesktopApp.Column(dgv, "ShippedVia"));
        Assert.True(marked("ShippedVia"));
        Assert.False(marked("SoldTo"));

        // A new database clears the filter, and with it the marks.
        app.ExpectFile("Save As", Path.Combine(DesktopApp.Root, Guid.NewGuid().ToString("N") + ".wo"));
        app.Click("newDatabaseToolStripMenuItem");
        // The new, empty database gets an invoice that would match "truck" again. A mark appearing
        // after Refresh would therefore show that the old filter had survived.
        DesktopApp.Exec(app.DB.m_tDBPath, "INSERT INTO tblInvoices (InvoiceNo, InvoiceDate, ShippedVia) VALUES ('20260009', '2026-04-01 00:00:00', 'Truck')");
        app.Click("refreshToolStripMenuItem");
        Assert.False(marked("ShippedVia"));
      });
    }

    /// <summary>True if the first row's cell is drawn with the highlighter's yellow in it.</summary>
    private static bool Marked(DataGridView dgv, string szColumn)
    {
      // Draws the whole grid into a bitmap of its own size, then scans only the first row's cell
      // in the named column for exact Color.Yellow pixels.
      using (Bitmap bmp = new Bitmap(dgv.Width, dgv.Height))
      {
        dgv.DrawToBitmap(bmp, new Rectangle(Point.Empty, dgv.Size));
        // With cutOverflow false the full cell bounds are returned. A cell not on screen yields an
        // empty rectangle, so the loops never run and the result is false.
        Rectangle rc = dgv.GetCellDisplayRectangle(dgv.Columns[szColumn].Index, 0, false);
        for (int x = rc.Left; x < rc.Right; x++)
          for (int y = rc.Top; y < rc.Bottom; y++)
            if (bmp.GetPixel(x, y).ToArgb() == Color.Yellow.ToArgb())
              return true;
        return false;
      }
    }

    [Fact]
    public void InvoiceQuickFilter_MarksNoMatchPastTheFirstLineOfACell()
    {
      DesktopApp.Run(app =>
      {
        // SQLite's || and char(13, 10) build a two-line SoldTo, "Acme Ltd" then "Timmins ON".
        app.StartOnNewDB("INSERT INTO tblInvoices (InvoiceNo, InvoiceDate, SoldTo) VALUES ('20260007', '2026-02-01 00:00:00', 'Acme Ltd' || char(13, 10) || 'Timmins ON')");
        app.Get<TabControl>("tabControl1").SelectedTab = app.Get<TabPage>("tpInvoices");
        TextBox tbInv = app.Get<TextBox>("tbQuickFilterInvoices");
        tbInv.Text = "Timmins";
        DesktopApp.Raise(tbInv, "OnPreviewKeyDown", new PreviewKeyDownEventArgs(Keys.Enter));

        // The cell shows only its first line: the match on the second gets no mark beside it.
        Assert.Equal(new[] { "20260007" }, DesktopApp.Column(app.Invoices, "InvoiceNumber"));
        // The row is kept because the text matches, but the cell draws no yellow, since the match
        // is on the hidden second line.
        Assert.False(Marked(app.Invoices, "SoldTo"));

        tbInv.Text = "Acme";
        DesktopApp.Raise(tbInv, "OnPreviewKeyDown", new PreviewKeyDownEventArgs(Keys.Enter));
        // A match on the first line, "Acme", is marked.
        Assert.True(Marked(app.Invoices, "SoldTo"));
      });
    }

    [Fact]
    public void LinkMinimizer_KeepsTheClientsDatabaseForTheNextStart()
    {
      DesktopApp.Run(app =>
      {
        string szMin = DesktopApp.NewMinDB();
        app.Start();
        // With no Minimizer link stored, the start shows this notice, and it is recorded in
        // Answered.
        Assert.Contains("Minimizer Database Not Found: WorkOrder is not linked to a Minimizer database.\r\nSelect 'Link' under the 'File' menu to locate and select a Minimizer database file.", app.Answered);
        // A work-order file offered as a Minimizer database ends in the attach error and stores
        // nothing: Clients stays null, not empty.
        app.ExpectFile("Link to Minimizer Database", DesktopApp.NewDB());
        app.Expect("Error Attaching to Database", "OK");
        app.Click("linkToMinimizerDatabaseToolStripMenuItem");
        Assert.Null(DesktopApp.Reg("Clients"));

        app.ExpectFile("Link to Minimizer Database", szMin);
        app.Click("linkToMinimizerDatabaseToolStripMenuItem");

        Assert.Equal(szMin, DesktopApp.Reg("Clients"));
        // Get reads the private m_objDBMin field, whose path is the file just linked.
        Assert.Equal(szMin, app.Get<clsSQLiteDBMin>("m_objDBMin").m_tDBPath);
        app.Close();
        app.Start(false, true);
        // After the restart the link is loaded again from the stored Clients value.
        Assert.Equal(szMin, app.Get<clsSQLiteDBMin>("m_objDBMin").m_tDBPath);
      });
    }

    [Fact]
    public void DeleteWorkOrders_DeletesTheUninvoicedOnesWithTheirItems()
    {
      DesktopApp.Run(app =>
      {
        // Adds uninvoiced work order 4, with item 12, so a deletion can be seen to take items
        // along.
        string szPath = app.StartOnNewDB(Invoiced,
          "INSERT INTO tblWOs (ID, WONo, EntryDate, Status, Desc) VALUES (4, '20260004', '2026-01-08 10:00:00', 'New', 'Battery D');" +
          "INSERT INTO tblWOItems (ID, WOID, WONo, Item, NetPrice) VALUES (12, 4, '20260004', 'Vent caps', 3)");
        // Selects two uninvoiced work orders (4 and 3) and one on invoice 1 (1).
        DesktopApp.Select(app.WOs, "WONo", "20260004", "20260003", "20260001");
        app.Expect("Notice", "OK");
        // The Notice about invoiced work orders comes first, then the Delete confirmation. Both
        // are answered in turn.
        app.Expect("Delete", "Yes");

        app.Click("cmiDeleteWO");

        // Exactly one of the selected work orders is on an invoice.
        Assert.Contains(app.Answered, a => a.StartsWith("Notice: There are 1 WorkOrders that are associated with invoices"));
        // Work orders 3 and 4 are gone. Work order 1 is kept because it is invoiced, and 2 was
        // never selected.
        Assert.Equal(new[] { "20260002", "20260001" }, DesktopApp.Column(app.WOs, "WONo"));
        // Item 12 left with work order 4. Items 10 and 11, both invoiced, stay.
        Assert.Equal(new[] { "10", "11" }, DesktopApp.Lines(szPath, "SELECT ID FROM tblWOItems ORDER BY ID"));
      });
    }

    [Fact]
    public void DeleteWorkOrders_NothingIsDeletedWhenTheUserSaysNo()
    {
      DesktopApp.Run(app =>
      {
        string szPath = app.StartOnNewDB(Invoiced);
        DesktopApp.Select(app.WOs, "WONo", "20260003");
        // Answering No leaves both the grid and the table unchanged. This path goes through the
        // toolbar button rather than the context menu.
        app.Expect("Delete", "No");

        app.Click("toolStripDeleteWorkOrder");

        Assert.Equal(3, app.WOs.Rows.Count);
        Assert.Equal(3L, DesktopApp.Query(szPath, "SELECT COUNT(*) FROM tblWOs").Rows[0][0]);
      });
    }

    /// <summary>Starts on a new database with the invoice, and selects it on the invoices tab.</summary>
    private static string StartOnTheInvoice(DesktopApp app)
    {
      string szPath = app.StartOnNewDB(Invoiced);
      TabControl tc = app.Get<TabControl>("tabControl1");
      tc.SelectedTab = app.Get<TabPage>("tpInvoices");
      // Pumps between the tab switch and the selection, so the invoices grid is laid out before a
      // row is selected in it.
      DesktopApp.Pump(100);
      DesktopApp.Select(app.Invoices, "InvoiceNumber", "20260007");
      DesktopApp.Pump(50);
      return szPath;
    }

    [Fact]
    public void VoidInvoice_MarksItVoidAndItsWorkOrdersComeBackUninvoiced()
    {
      DesktopApp.Run(app =>
      {
        string szPath = StartOnTheInvoice(app);
        app.Expect("Void Invoice", "OK");

        app.Click("toolStripVoidInvoice");

        // The voided invoice shows Void, and the Void button turns off for it.
        Assert.Equal("Void", app.Invoices.CurrentRow.Cells["InvoiceStatus"].Value);
        Assert.False(app.Get<ToolStripButton>("toolStripVoidInvoice").Enabled);
        // The grid still lists three work orders, all uninvoiced, while the originals 1 and 2 stay
        // on invoice 1 in the table.
        Assert.Equal(new[] { "20260003", "20260002", "20260001" }, DesktopApp.Column(app.WOs, "WONo"));
        Assert.Equal(new[] { "", "", "" }, DesktopApp.Column(app.WOs, "InvoiceNo"));
        Assert.Equal(new[] { "", "", "" }, DesktopApp.Column(app.WOs, "fkInvoiceID"));
        // The originals stay on the void invoice; the copies carry the items, uninvoiced.
        Assert.Equal(new[] { "20260001||Cell wash|", "20260002|||" }, DesktopApp.Lines(szPath, "SELECT tblWOs.WONo, tblWOs.InvoiceID, tblWOItems.Item, tblWOItems.InvoiceID AS ItemInvoiceID FROM tblWOs LEFT JOIN tblWOItems ON tblWOItems.WOID = tblWOs.ID WHERE tblWOs.ID > 3 ORDER BY tblWOs.WONo"));
        // Both originals keep InvoiceID 1. The copies (IDs above 3) carry no invoice, and only the
        // copy of 20260001 has an item, Cell wash. Freight, which has no work order, is not
        // copied.
        Assert.Equal(2L, DesktopApp.Query(szPath, "SELECT COUNT(*) FROM tblWOs WHERE InvoiceID = 1").Rows[0][0]);
      });
    }

    [Fact]
    public void DeleteInvoice_ItsWorkOrdersComeBackUninvoicedAndItsMiscItemsGo()
    {
      DesktopApp.Run(app =>
      {
        string szPath = StartOnTheInvoice(app);
        app.Expect("Delete Invoice", "OK");

        app.Click("cmiDeleteInvoice");

        // Deleting clears each work order's InvoiceID, InvoiceNo, ListPrice and Amount.
        Assert.Equal(0, app.Invoices.Rows.Count);
        Assert.Equal(new[] { "", "", "" }, DesktopApp.Column(app.WOs, "InvoiceNo"));
        Assert.Equal(new[] { "1|||||", "2|||||", "3|||||" }, DesktopApp.Lines(szPath, "SELECT ID, InvoiceID, InvoiceNo, ListPrice, Amount, NULL FROM tblWOs ORDER BY ID"));
        // Item 10 stays with work order 1 but loses its invoice link and amount. Item 11, which
        // had no work order, is deleted.
        Assert.Equal(new[] { "10|1|||" }, DesktopApp.Lines(szPath, "SELECT ID, WOID, InvoiceID, InvoiceNo, Amount FROM tblWOItems"));
      });
    }

    [Fact]
    public void DeleteVoidInvoice_TakesTheVoidedOriginalsAndLeavesTheirCopies()
    {
      DesktopApp.Run(app =>
      {
        string szPath = StartOnTheInvoice(app);
        app.Expect("Void Invoice", "OK");
        // Voids first, through the context menu, so that the delete below acts on a void invoice.
        app.Click("cmiVoidInvoice");
        app.Expect("Delete Invoice", "OK");

        app.Click("cmiDeleteInvoice");

        Assert.Equal(0, app.Invoices.Rows.Count);
        // The originals 1 and 2 are deleted. The uninvoiced copies keep their WONo, and work order
        // 3 is untouched.
        Assert.Equal(new[] { "20260001|", "20260002|", "20260003|" }, DesktopApp.Lines(szPath, "SELECT WONo, InvoiceID FROM tblWOs ORDER BY WONo"));
        // Only the copy's Cell wash item remains. The original item 10 and the freight item 11
        // went with the invoice.
        Assert.Equal(new[] { "Cell wash|" }, DesktopApp.Lines(szPath, "SELECT Item, InvoiceID FROM tblWOItems"));
        Assert.Equal(3, app.WOs.Rows.Count);
      });
    }

    [Fact]
    public void Toolbar_EachTabShowsItsOwnButtons_EachInItsOwnPlace()
    {
      DesktopApp.Run(app =>
      {
        app.StartOnNewDB(Invoiced);
        TabControl tc = app.Get<TabControl>("tabControl1");
        ToolStrip ts = app.Get<ToolStrip>("toolStrip1");
        ToolStripPanel tp = app.Get<ToolStripContainer>("toolStripContainer1").TopToolStripPanel;
        // The shared buttons come first in this exact order, followed by the selected tab's own
        // buttons.
        string[] aShared = { "NewDatabaseToolStripButton", "existingdatabaseToolStripButton", "closedbToolStripButton", "toolStripSeparator5", "RefreshToolStripButton", "toolStripSeparator8", "helpToolStripButton", "toolStripSeparator1" };
        string[] aWOs = { "toolStripAddWorkOrder", "toolStripEditWorkOrder", "toolStripDeleteWorkOrder", "toolStripCopyWorkOrder", "toolStripChangeWorkOrderStatus" };
        string[] aInvoices = { "toolStripAddInvoice", "toolStripEditInvoice", "toolStripViewInvoice", "toolStripViewPerforma", "toolStripVoidInvoice", "toolStripDeleteInvoice" };

        // Checked at the window's starting width and again at 1500 pixels.
        foreach (int iWidth in new[] { app.Main.Width, 1500 })
        {
          app.Main.Width = iWidth;
          // Switching tabs three times over catches a layout that drifts on repeated switches.
          for (int i = 0; i < 3; i++)
            foreach (string szTab in new[] { "tpInvoices", "tpWorkOrders" })
            {
              tc.SelectedTab = app.Get<TabPage>(szTab);
              DesktopApp.Pump(100);

              // Only visible items are compared, in toolbar order, against the shared list plus
              // the selected tab's list.
              ToolStripItem[] aShown = ts.Items.Cast<ToolStripItem>().Where(b => b.Visible).ToArray();
              Assert.Equal(aShared.Concat(szTab == "tpWorkOrders" ? aWOs : aInvoices), aShown.Select(b => b.Name));
              // The toolbar row stays inside its panel, and each button has a place of its own on it.
              Assert.True(ts.Bottom <= tp.Height, "toolbar hidden at " + iWidth + " px");
              // Neighbouring buttons must not overlap, and the last one must end inside the
              // toolbar's width.
              for (int k = 1; k < aShown.Length; k++)
                Assert.True(aShown[k - 1].Bounds.Right <= aShown[k].Bounds.Left, aShown[k].Name + " overlaps " + aShown[k - 1].Name + " at " + iWidth + " px");
              Assert.True(aShown.Last().Bounds.Right <= ts.Width);
            }
        }
      });
    }

    [Fact]
    public void Toolbar_WidenedOnTheInvoicesTab_ShowsEachWorkOrderButtonAfterTheSwitchBack()
    {
      DesktopApp.Run(app =>
      {
        app.StartOnNewDB(Invoiced);
        TabControl tc = app.Get<TabControl>("tabControl1");
        ToolStrip ts = app.Get<ToolStrip>("toolStrip1");
        ToolStripPanel tp = app.Get<ToolStripContainer>("toolStripContainer1").TopToolStripPanel;
        tc.SelectedTab = app.Get<TabPage>("tpInvoices");
        DesktopApp.Pump(100);
        // The client width from before the resize lets the wait below detect that the resize has
        // really landed.
        int iWidth = app.Main.ClientSize.Width;
        app.Main.Width = 1690;
        // The panel must follow the new client width before the tab switch, or the switch would
        // lay out against the old width.
        DesktopApp.WaitFor(() => app.Main.ClientSize.Width != iWidth && tp.Width == app.Main.ClientSize.Width, "the toolbar's panel to take the new width");
        tc.SelectedTab = app.Get<TabPage>("tpWorkOrders");
        DesktopApp.Pump(100);

        // None is left in the overflow, and the toolbar row stays inside the window.
        foreach (string szButton in new[] { "toolStripAddWorkOrder", "toolStripEditWorkOrder", "toolStripDeleteWorkOrder", "toolStripCopyWorkOrder", "toolStripChangeWorkOrderStatus" })
          Assert.True(app.Get<ToolStripItem>(szButton).Placement == ToolStripItemPlacement.Main, szButton + " is in the overflow");
        // Every work-order button sits on the main strip rather than in the overflow, and the
        // strip ends inside the window.
        Assert.True(ts.Right <= app.Main.ClientSize.Width);
      });
    }

    [Fact]
    public void ColumnVisibilityMenu_HidesAndShowsANamedColumn()
    {
      DesktopApp.Run(app =>
      {
        app.Start();
        DataGridView dgv = app.WOs;
        int iCol = dgv.Columns["Status"].Index;
        // Row index -1 marks a header cell. A right click there opens the column-visibility menu.
        DesktopApp.Raise(dgv, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(iCol, -1, 5, 5, new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0)));
        object objMenu = app.Get<object>("cmDGVWOsVisibility");
        // Reflection reads the private m_cmsColumns menu off the visibility helper.
        ContextMenuStrip cms = (ContextMenuStrip)objMenu.GetType().GetField("m_cmsColumns", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(objMenu);
        Assert.True(cms.Visible);
        // Items carry the columns' header texts, while each item is keyed by its column name, as
        // Items["Status"] below shows.
        Assert.Equal(new[] { "WO#", "Date", "Status", "Customer", "Description", "Part No.", "Serial No.", "Customer Order No.", "Customer Reg. No.", "Invoice No." }, cms.Items.Cast<ToolStripItem>().Select(i => i.Text));

        cms.Items["Status"].PerformClick();
        Assert.False(dgv.Columns["Status"].Visible);
        cms.Close();
        DesktopApp.Raise(dgv, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(iCol, -1, 5, 5, new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0)));
        // On reopening, the item for the hidden column shows unchecked.
        Assert.False(((ToolStripMenuItem)cms.Items["Status"]).Checked);
        cms.Items["Status"].PerformClick();
        Assert.True(dgv.Columns["Status"].Visible);
        cms.Close();
      });
    }

    [Fact]
    public void WindowPlacementAndColumnLayout_AreKeptAcrossStarts()
    {
      DesktopApp.Run(app =>
      {
        app.Start();
        app.Main.SetBounds(40, 30, 1000, 600);
        app.WOs.Columns["Customer"].DisplayIndex = 3;
        app.WOs.Columns["PartNo"].Visible = false;
        app.Invoices.Columns["SoldTo"].DisplayIndex = 2;
        app.WOs.AlternatingRowsDefaultCellStyle.BackColor = Color.LightYellow;
        // Column names in display order, with "-" appended after each hidden one, so one string
        // captures both order and visibility.
        Func<DataGridView, string> layout = dgv => string.Join(",", dgv.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).Select(c => c.Name + (c.Visible ? "" : "-")));
        string szWOs = layout(app.WOs), szInvoices = layout(app.Invoices);
        // A frmMain built straight from its designer gives the default layout. Differing from it
        // shows the changes were real, which makes the restart check meaningful.
        using (frmMain frmDesigned = new frmMain())
          Assert.NotEqual(szWOs, layout(frmDesigned.dgvWOs));
        app.Close();

        app.Start(false);

        // The restart restores the bounds, the column order and visibility in both grids, and the
        // alternating row colour.
        Assert.Equal(new Rectangle(40, 30, 1000, 600), app.Main.Bounds);
        Assert.Equal(szWOs, layout(app.WOs));
        Assert.Equal(szInvoices, layout(app.Invoices));
        Assert.Equal(Color.LightYellow, app.WOs.AlternatingRowsDefaultCellStyle.BackColor);
      });
    }

    [Fact]
    public void ScaleDialog_ScalesTheFilterControlsAndKeepsTheSize()
    {
      DesktopApp.Run(app =>
      {
        app.Start();
        float fStart = app.Get<TextBox>("tbQuickFilterWOs").Font.Size;
        app.Expect("Scale", f =>
        {
          // The dialog's minimum is the current font size and its maximum is 14, and 12 is chosen
          // between them.
          NumericUpDown nud = DesktopApp.All(f).OfType<NumericUpDown>().Single();
          Assert.Equal((decimal)fStart, nud.Minimum);
          Assert.Equal(14m, nud.Maximum);
          nud.Value = 12m;
          DesktopApp.Press(f, "OK");
        });

        app.Click("bnScaleScreenWOs");

        // Scaling from the work-orders tab also resizes the invoices tab's filter label and box.
        foreach (string szControl in new[] { "lbWOStatus", "cbWOStatus", "lbQuickFilterWO", "tbQuickFilterWOs", "lbQuickFilterInvoices", "tbQuickFilterInvoices" })
          Assert.Equal(12f, app.Get<Control>(szControl).Font.Size);
        app.Close();
        app.Start(false);
        // The chosen size is back after a restart.
        Assert.Equal(12f, app.Get<Control>("tbQuickFilterInvoices").Font.Size);
      });
    }

    [Fact]
    public void SplashAgreementAboutAndReleaseNotes()
    {
      DesktopApp.Run(app =>
      {
        app.Start();
        // The first form shown is the splash, titled WorkOrder. The first answered dialog is the
        // License Agreement.
        Assert.Equal("WorkOrder", app.Shown[0]);   // the splash, before the agreement
        Assert.StartsWith("License Agreement", app.Answered[0]);

        app.Expect("About WorkOrder", f =>
        {
          // The About box shows its version on a control whose text is exactly "Version 1.0.0".
          Assert.Contains(DesktopApp.All(f), c => c.Text == "Version 1.0.0");
          DesktopApp.Press(f, "OK");
        });
        app.Click("aboutToolStripMenuItem");
        app.Expect("WorkOrder Release Notes", f =>
        {
          Assert.Contains("Version 1.0.0", DesktopApp.All(f).OfType<RichTextBox>().Single().Text);
          DesktopApp.Press(f, "OK");
        });
        app.Click("releaseNotesToolStripMenuItem");
        app.Expect("License Agreement", f =>
        {
          Assert.Contains("WorkOrder License Agreement", DesktopApp.All(f).OfType<RichTextBox>().Single().Text);
          // Opened from the menu, the agreement offers no I Decline choice.
          Assert.DoesNotContain(DesktopApp.All(f), c => c.Text == "I Decline");
          DesktopApp.Press(f, "OK");
        });
        app.Click("agreementToolStripMenuItem");
        app.Close();

        app.Start(false);   // accepted once, it is not asked again
      });
    }
  }
}
