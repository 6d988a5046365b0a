/*
 * Drives the desktop program's Report menu from its start against four work orders, and checks
 * each report window the menu opens. The fourth work order is linked to an invoice with status
 * Void. Open pops the Report drop-down, registers a check for the window with the given caption,
 * then clicks the item. Given reads the WONo values bound to the WOsDS data source, in view order.
 * Blocks splits the shown page text at blank lines. The last test opens two reports in a row and
 * checks that the second window takes the first one's bounds and zoom.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using Xunit;

namespace WorkOrder.Desktop.Tests
{
  /// <summary>
  /// Report > Ledger and Report > WorkOrder, All and Selection, from the program's start: the rows
  /// each report is given, the items its subreport handler fetches, and the report window's
  /// placement and zoom kept across openings.
  /// </summary>
  public class ReportTests
  {
    /// <summary>
    /// Four work orders by ID. The last string also inserts invoice 9 with status Void and links
    /// work order 4 to it, so work order 4 is the voided one the reports must leave out.
    /// </summary>
    private static readonly string[] Data =
    {
      Forms.WO(1, "20250101", "Complete", 1, "Acme Ltd", 10, "A wash", "1", "A caps", "2"),
      Forms.WO(2, "20250102", "InProcess", 3, "Beta Corp", 20, "B wash", "3"),
      Forms.WO(3, "20250103", "Complete", 1, "Acme Ltd", 30),
      "INSERT INTO tblInvoices (ID, InvoiceNo, InvoiceDate, InvoiceStatus, DateShipped, ListPriceX, CurrencyType, GST, PST, DeliveryCharge, GSTAmount, PSTAmount, Total) VALUES (9, '20250009', '2025-02-01 00:00:00', 'Void', '2025-02-01 00:00:00', 0, 0, 0, 0, 0, 0, 0, 0);",
      Forms.WO(4, "20250104", "Complete", 1, "Acme Ltd", 40, "Voided item", "4") + "UPDATE tblWOs SET InvoiceID=9 WHERE ID=4;"
    };

    /// <summary>Opens Report > (item) as the user does, and runs the check on the report window.</summary>
    private static void Open(DesktopApp app, string szItem, string szCaption, Action<frmReporting, ReportViewer> check)
    {
      ToolStripMenuItem miReport = app.Get<ToolStripMenuItem>("reportToolStripMenuItem");
      // The drop-down is opened and closed first, as a user reaches an item only through it, so
      // the item is clicked in the state the opened menu leaves.
      miReport.ShowDropDown();
      miReport.HideDropDown();
      // The check is registered before the click so it is waiting when the window with that
      // caption appears. The finally closes the window even if an assertion fails, so the click
      // can return and the test can end.
      Forms.Answer<frmReporting>(app, szCaption, f =>
      {
        // reportViewer1 is a non-public field, so it is read by reflection.
        try { check(f, (ReportViewer)typeof(frmReporting).GetField("reportViewer1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f)); }
        finally { f.Close(); }
      });
      Forms.Click(app, szItem);
    }

    private static object[] Given(ReportViewer v)
    {
      // The WONo values come back in the DataView's own order, so tests that compare arrays check
      // the sorting as well as which rows are given.
      return ((DataView)v.LocalReport.DataSources.Single(d => d.Name == "WOsDS").Value).Cast<DataRowView>().Select(r => r["WONo"]).ToArray();
    }

    /// <summary>The shown page: the title, then one block per work order with its items below it.</summary>
    private static string[] Blocks(ReportViewer v)
    {
      string szNL = Environment.NewLine;
      // Two newlines make a blank line between blocks. RemoveEmptyEntries drops empty pieces, so
      // index 0 is the report title.
      return v.Controls.OfType<TextBox>().Single().Text.Split(new[] { szNL + szNL }, StringSplitOptions.RemoveEmptyEntries);
    }

    [Fact]
    public void LedgerAll_IsGivenTheGridsRows_AsFilteredAndSorted()
    {
      DesktopApp.Run(app =>
      {
        Forms.Start(app, Data);
        // Work orders 1, 3 and 4 pass this filter, and 4 is voided, so two numbers are expected,
        // highest first.
        app.Get<ComboBox>("cbWOStatus").SelectedItem = "Complete";
        Open(app, "allledgerToolStripMenuItem", "Ledger - All", (f, v) =>
        {
          Assert.Equal(new object[] { "20250103", "20250101" }, Given(v));
          string[] aBlocks = Blocks(v);
          Assert.Equal("Ledger", aBlocks[0]);
          Assert.Contains("20250103", aBlocks[1]);
          Assert.DoesNotContain("20250102", aBlocks[1]);
        });
      });
    }

    [Fact]
    public void LedgerSelection_IsGivenTheSelectedRowsOnly()
    {
      DesktopApp.Run(app =>
      {
        Forms.Start(app, Data);
        // Work order 1 is selected before 2, but the report is given 2 then 1: it follows the
        // grid's order, not the order of selection.
        DesktopApp.Select(app.WOs, "WONo", "20250101", "20250102");
        Open(app, "selectionledgerToolStripMenuItem", "Ledger - Selection", (f, v) =>
          Assert.Equal(new object[] { "20250102", "20250101" }, Given(v)));
      });
    }

    [Fact]
    public void WorkOrderAll_LeavesOutVoidedWorkOrders_AndShowsEachOnesItems()
    {
      DesktopApp.Run(app =>
      {
        Forms.Start(app, Data);
        Open(app, "allworkorderToolStripMenuItem", "WorkOrder - All", (f, v) =>
        {
          // Work order 4 is missing because its invoice is Void.
          Assert.Equal(new object[] { "20250103", "20250102", "20250101" }, Given(v));
          string[] aBlocks = Blocks(v);
          Assert.Equal("Work Order", aBlocks[0]);
          string szA = aBlocks.Single(b => b.StartsWith("WONo: 20250101"));
          Assert.Contains("A wash", szA);
          Assert.Contains("A caps", szA);
          Assert.DoesNotContain("B wash", szA);
          Assert.Contains("B wash", aBlocks.Single(b => b.StartsWith("WONo: 20250102")));
          // Work order 3 has no items, so its block still has the Items heading but no item text.
          string szC = aBlocks.Single(b => b.StartsWith("WONo: 20250103"));
          Assert.Contains("Items", szC);
          Assert.DoesNotContain("wash", szC);
          // No block may show the voided work order's item, or the viewer's text for a subreport
          // that could not be shown.
          Assert.DoesNotContain(aBlocks, b => b.Contains("Voided item") || b.Contains("Subreport could not be shown"));
        });
      });
    }

    [Fact]
    public void WorkOrderSelection_IsGivenTheSelectedWorkOrdersWithTheirItems()
    {
      DesktopApp.Run(app =>
      {
        Forms.Start(app, Data);
        DesktopApp.Select(app.WOs, "WONo", "20250102", "20250103");
        Open(app, "selectionworkorderToolStripMenuItem", "WorkOrder - Selection", (f, v) =>
        {
          Assert.Equal(new object[] { "20250103", "20250102" }, Given(v));
          string[] aBlocks = Blocks(v);
          // The title block plus one block for each selected work order.
          Assert.Equal(3, aBlocks.Length);
          Assert.Contains("B wash", aBlocks.Single(b => b.StartsWith("WONo: 20250102")));
          Assert.DoesNotContain(aBlocks, b => b.Contains("A wash"));
        });
      });
    }

    [Fact]
    public void ReportWindow_KeepsItsPlacementAndZoomAcrossOpenings()
    {
      DesktopApp.Run(app =>
      {
        Forms.Start(app, Data);
        Open(app, "allledgerToolStripMenuItem", "Ledger - All", (f, v) =>
        {
          // Set in the first window. The second window, from a different report, must open with
          // the same values.
          f.SetBounds(40, 30, 700, 500);
          v.ZoomMode = ZoomMode.PageWidth;
          v.ZoomPercent = 150;
        });
        Open(app, "allworkorderToolStripMenuItem", "WorkOrder - All", (f, v) =>
        {
          Assert.Equal(new Rectangle(40, 30, 700, 500), f.Bounds);
          Assert.Equal(ZoomMode.PageWidth, v.ZoomMode);
          Assert.Equal(150, v.ZoomPercent);
        });
      });
    }
  }
}
