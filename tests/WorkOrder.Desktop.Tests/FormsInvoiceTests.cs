/*
 * Drives frmMain's invoice menu items against a fresh work-order database and checks what
 * frmAddInvoice and frmInvoice compute, save and print. Each test runs inside DesktopApp.Run on
 * its own UI thread and seeds the database through Forms.Start with the WOs rows, adding an
 * invoice from Invoiced where the test needs one. A dialog opened by a menu item has its answer
 * registered with Forms.Answer or Forms.Refused before Forms.Click, because the modal dialog is
 * only answered by a step already waiting for its caption. Saved results are read back from the
 * database file with Forms.Row and Forms.Rows.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using WorkOrder;
using Xunit;

namespace WorkOrder.Desktop.Tests
{
  /// <summary>The invoice jobs of frmMain through frmAddInvoice and frmInvoice.</summary>
  public class FormsInvoiceTests
  {
    /// <summary>
    /// Taken from the clock at run time, so the expected default number, this year followed by
    /// "0000", follows the year the tests run in.
    /// </summary>
    private static readonly string Year = DateTime.Today.Year.ToString();

    // Acme has a complete and a pending work order to invoice and a new one that is not offered;
    // Beta has a complete one. The first item's ID equals its work order's ID, as in a new database.
    private static readonly string[] WOs =
    {
      Forms.WO(1, "20250040", "Complete", 1, "Acme Ltd", 100, "Cell wash", "40", "Inspection", "NULL"),
      Forms.WO(2, "20250041", "Pending", 1, "Acme Ltd", 60),
      Forms.WO(3, "20250042", "Complete", 3, "Beta Corp", 70),
      Forms.WO(4, "20250043", "New", 1, "Acme Ltd", 80)
    };

    /// <summary>An invoice of these work orders, with a misc item, as InsertInvoice leaves it.</summary>
    private static string Invoiced(string szInvoiceNo, double xTotal, string szWOIDs)
    {
      // The invoice gets ID 1 and ListPriceX 0.1, so its work orders and their items are marked up
      // by the same 10% (NetPrice*1.1) and billed at net. szWOIDs goes into an SQL IN list, so
      // several IDs are given comma-separated, e.g. "1,2". DeliveryCharge 10, GSTAmount 5 and
      // PSTAmount 7 are fixed whatever xTotal is, and the misc item's WOID is left NULL.
      return "INSERT INTO tblInvoices (ID, InvoiceNo, InvoiceDate, DateShipped, ShipTo, ShippedVia, ListPriceX, SoldTo, CurrencyType, OurOrderNo, GSTNo, PSTNo, Salesman, GST, PST, DeliveryCharge, GSTAmount, PSTAmount, Total)" +
             " VALUES (1, '" + szInvoiceNo + "', '2025-02-01 00:00:00', '2025-02-02 00:00:00', 'Dock', 'Post', 0.1, 'Acme Ltd', 0, 'PO-1', 'G0', 'P0', 'Al', 1, 1, 10, 5, 7, " + xTotal + ");" +
             "UPDATE tblWOs SET InvoiceID=1, InvoiceNo='" + szInvoiceNo + "', ListPrice=NetPrice*1.1, Amount=NetPrice WHERE ID IN (" + szWOIDs + ");" +
             "UPDATE tblWOItems SET InvoiceID=1, InvoiceNo='" + szInvoiceNo + "', ListPrice=NetPrice*1.1, Amount=NetPrice WHERE WOID IN (" + szWOIDs + ");" +
             "INSERT INTO tblWOItems (InvoiceID, InvoiceNo, Item, ListPrice, NetPrice, Amount) VALUES (1, '" + szInvoiceNo + "', 'Freight box', 33, 30, 30);";
    }

    private static void Check(frmAddInvoice f, string szWONo)
    {
      // Single throws unless exactly one offered row has this number, so a work order the form did
      // not offer fails the test here; szWONo.Equals gives false rather than an exception on a
      // null cell.
      f.dgvOurOrderNos.Rows.Cast<DataGridViewRow>().Single(r => szWONo.Equals(r.Cells["OurOrderNo"].Value)).Cells["Selected"].Value = true;
    }

    [Fact]
    public void AddInvoice_ForACustomersWorkOrdersAndMiscItems_StoresAmountsTaxesAndLinks()
    {
      DesktopApp.Run(app =>
      {
        string szDB = Forms.Start(app, WOs);
        // Registered before the click, because the modal dialog keeps the click from returning
        // until the step has pressed OK.
        Forms.Answer<frmAddInvoice>(app, "Add Invoice", f =>
        {
          Assert.Equal(Year + "0000", f.tbInvoiceNo.Text);
          // Each customer appears once, Acme although it has three work orders; Acme's New
          // 20250043 is left out of the offered rows below.
          Assert.Equal(new[] { "Acme Ltd", "Beta Corp" }, f.cbCustomers.Items.Cast<DataRowView>().Select(r => (string)r["Customer"]));
          f.cbCustomers.SelectedIndex = f.cbCustomers.FindStringExact("Acme Ltd");
          Assert.Equal(new[] { "20250040", "20250041" }, DesktopApp.Column(f.dgvOurOrderNos, "OurOrderNo"));
          // Client 1's address, which Forms.Start sets; the Warehouse entry is client 2, linked to
          // it by Client_ID 1.
          Assert.Contains("1 Main St", f.tbSoldTo.Text);
          f.cbAddresses.SelectedIndex = f.cbAddresses.FindStringExact("Warehouse");
          Assert.Contains("9 Dock Rd", f.tbShipTo.Text);
          Check(f, "20250040");
          Check(f, "20250041");
          // A plain "10" is taken as a 10% markup and stored as 0.1, as the ListPriceX assertion
          // below shows.
          f.tbListPriceX.Text = "10";
          f.tbDelCharge.Text = "20";
          f.tbGSTPercent.Text = "5";
          f.tbPSTPercent.Text = "7";
          f.ckUS.Checked = true;
          f.tbShippedVia.Text = "Courier";
          Forms.TypeInto(f.dgvMiscItems, 0, "Misc_Description", "Freight box");
          Forms.TypeInto(f.dgvMiscItems, 0, "Misc_NetPrice", "30");
          f.bnOK.PerformClick();
        });
        Forms.Click(app, "cmiAddInvoice");

        // Items 100 + 40 + 60 + misc 30 = 230; the taxes are on 230 + delivery 20.
        DataRow inv = Forms.Row(szDB, "SELECT * FROM tblInvoices");
        // Taxed base 230 + 20 = 250: GST 5% gives 12.5, PST 7% gives 17.5, total 250 + 12.5 + 17.5
        // = 280; the checked ckUS is saved as a true CurrencyType.
        Assert.Equal(new object[] { Year + "0000", 0.1, 20.0, 12.5, 17.5, 280.0, true, true, true, "Courier" },
                     new[] { inv["InvoiceNo"], inv["ListPriceX"], inv["DeliveryCharge"], inv["GSTAmount"], inv["PSTAmount"], inv["Total"], inv["GST"], inv["PST"], inv["CurrencyType"], inv["ShippedVia"] });
        Assert.StartsWith("Acme Ltd", (string)inv["SoldTo"]);
        Assert.StartsWith("Acme Warehouse", (string)inv["ShipTo"]);
        object lInv = inv["ID"];
        // Work orders 1 and 2 get ListPrice = NetPrice × 1.1 (100 → 110, 60 → 66) and Amount =
        // NetPrice; 3 and 4 keep the empty InvoiceNo that Forms.WO writes.
        Assert.Equal(new[] { new object[] { lInv, Year + "0000", 110.0, 100.0 }, new object[] { lInv, Year + "0000", 66.0, 60.0 },
                             new object[] { DBNull.Value, "", DBNull.Value, DBNull.Value }, new object[] { DBNull.Value, "", DBNull.Value, DBNull.Value } },
                     Forms.Rows(szDB, "SELECT InvoiceID, InvoiceNo, ListPrice, Amount FROM tblWOs ORDER BY ID"));
        // The priced item is marked up like its work order (40 → 44), the unpriced Inspection
        // stays NULL throughout, and the misc item has no WOID (30 → 33).
        Assert.Equal(new[] { new object[] { 1L, "Cell wash", lInv, 44.0, 40.0, 40.0 }, new object[] { 1L, "Inspection", lInv, DBNull.Value, DBNull.Value, DBNull.Value },
                             new object[] { DBNull.Value, "Freight box", lInv, 33.0, 30.0, 30.0 } },
                     Forms.Rows(szDB, "SELECT WOID, Item, InvoiceID, ListPrice, NetPrice, Amount FROM tblWOItems ORDER BY ID"));
        Assert.Equal(new[] { Year + "0000" }, DesktopApp.Column(app.Invoices, "InvoiceNumber"));
      });
    }

    [Fact]
    public void CalculateInvoice_MarksUpListPricesAndTaxesItemsPlusDelivery()
    {
      DesktopApp.Run(app =>
      {
        Forms.Start(app, WOs);
        // Built and shown directly, so it is modeless: DesktopApp answers only modal forms, and
        // the test reads the totals after each edit.
        using (frmAddInvoice f = new frmAddInvoice(app.DB, app.Get<clsSQLiteDBMin>("m_objDBMin"), "Add Invoice", 0))
        {
          f.Show();
          f.cbCustomers.SelectedIndex = f.cbCustomers.FindStringExact("Acme Ltd");
          // Percent and currency text are accepted: "12.5%" gives a factor of 1.125 and
          // "$1,000.00" a delivery charge of 1000.
          f.tbListPriceX.Text = "12.5%";
          f.tbDelCharge.Text = "$1,000.00";
          f.tbGSTPercent.Text = "5";
          Check(f, "20250040");

          // The work order, its results line, a priced and an unpriced item.
          Assert.Equal(new[] { new object[] { "Battery 20250040", 112.5, 100.0 }, new object[] { "Rebuilt 20250040", DBNull.Value, DBNull.Value },
                               new object[] { "Cell wash", 45.0, 40.0 }, new object[] { "Inspection", DBNull.Value, DBNull.Value } },
                       f.dgvWOs.Rows.Cast<DataGridViewRow>().Select(r => new[] { r.Cells["Description"].Value, r.Cells["ListPrice"].Value, r.Cells["Amount"].Value }));
          // Sub total is the net of the checked rows, 100 + 40 = 140; GST is 5% of 140 + 1000 =
          // 57; total 1140 + 57 = 1197 with PST still 0%.
          Assert.Equal(new[] { 140.0, 57.0, 0.0, 1197.0 }, new[] { double.Parse(f.tbSubTotal.Text), f.m_objGST.CurrencyDoubleValue, f.m_objPST.CurrencyDoubleValue, f.m_objTotal.CurrencyDoubleValue });

          // PST is on the same base as GST, not on the amount with GST; a second work order adds
          // to both.
          f.tbPSTPercent.Text = "7";
          Check(f, "20250041");
          // Adding 20250041 (60) makes the sub total 200 and the base 1200: GST 60, PST 84, total
          // 1200 + 60 + 84 = 1344.
          Assert.Equal(new[] { 200.0, 60.0, 84.0, 1344.0 }, new[] { double.Parse(f.tbSubTotal.Text), f.m_objGST.CurrencyDoubleValue, f.m_objPST.CurrencyDoubleValue, f.m_objTotal.CurrencyDoubleValue });
        }
      });
    }

    [Fact]
    public void TakenInvoiceNumber_IsRefusedAndNothingIsInvoiced()
    {
      DesktopApp.Run(app =>
      {
        // The taken number belongs to an invoice of Beta's 20250042, so Acme's work orders are
        // still free to invoice.
        string szDB = Forms.Start(app, WOs.Concat(new[] { Invoiced("20250099", 0, "3") }).ToArray());
        Assert.True(Forms.Refused<frmAddInvoice>(app, "cmiAddInvoice", "Add Invoice", "Invoice", f =>
        {
          f.cbCustomers.SelectedIndex = f.cbCustomers.FindStringExact("Acme Ltd");
          Check(f, "20250040");
          f.tbInvoiceNo.Text = "20250099";
        }));
        Assert.Contains("Invoice: Invoice '20250099' already exists.", app.Answered);
        // Only the seeded invoice remains and work order 1 stays unlinked, so the refused OK wrote
        // nothing.
        Assert.Equal(1L, Forms.Row(szDB, "SELECT COUNT(*) FROM tblInvoices")[0]);
        Assert.Equal(DBNull.Value, Forms.Row(szDB, "SELECT InvoiceID FROM tblWOs WHERE ID=1")[0]);
      });
    }

    [Fact]
    public void EditInvoice_ChangesOnlyItsShippingFields()
    {
      DesktopApp.Run(app =>
      {
        string szDB = Forms.Start(app, WOs.Concat(new[] { Invoiced("20250050", 110, "3") }).ToArray());
        DesktopApp.Select(app.Invoices, "InvoiceID", 1L);
        Forms.Answer<frmAddInvoice>(app, "Edit Invoice", f =>
        {
          // An edited invoice locks its customer, sold-to address and delivery charge.
          Assert.True(f.m_bEdit && f.tbSoldTo.ReadOnly && f.tbDelCharge.ReadOnly && !f.cbCustomers.Enabled);
          // 88.00 equals the stored total 110 less delivery 10, GST 5 and PST 7, not the rows' 70
          // + 30; ListPriceX 0.1 is shown as 10%.
          Assert.Equal(new[] { "110.00", "88.00", "10%" }, new[] { f.tbTotal.Text, f.tbSubTotal.Text, f.tbListPriceX.Text });
          Assert.Equal(new[] { "Battery 20250042", "Rebuilt 20250042" }, DesktopApp.Column(f.dgvWOs, "Description"));
          Assert.Equal(new[] { "Freight box" }, DesktopApp.Column(f.dgvMiscItems, "Misc_Description"));
          f.tbShippedVia.Text = "Truck";
          f.tbSalesman.Text = "Kim";
          f.tbOurOrderNo.Text = "PO-9";
          f.tbGSTNo.Text = "G1";
          f.tbPSTNo.Text = "P1";
          f.dtDateShipped.Value = new DateTime(2025, 3, 4);
          f.tbSoldTo.Text = "Someone else";
          f.bnOK.PerformClick();
        });
        Forms.Click(app, "cmiEditInvoice");

        // The five shipping text fields and the ship date are saved, while SoldTo, Total and
        // InvoiceNo keep their stored values.
        Assert.Equal(new object[] { "Truck", "Kim", "PO-9", "G1", "P1", new DateTime(2025, 3, 4), "Acme Ltd", 110.0, "20250050" },
                     Forms.Row(szDB, "SELECT ShippedVia, Salesman, OurOrderNo, GSTNo, PSTNo, DateShipped, SoldTo, Total, InvoiceNo FROM tblInvoices").ItemArray);
      });
    }

    [Fact]
    public void ViewInvoiceAndProforma_ShowTheInvoiceThroughTheReport()
    {
      DesktopApp.Run(app =>
      {
        Forms.Start(app, WOs.Concat(new[] { Invoiced("20250060", 110, "1") }).ToArray());
        DesktopApp.Select(app.Invoices, "InvoiceID", 1L);
        string szInvoice = null, szProforma = null;
        // The step reads the report viewer's page text through its tbPage control and closes the
        // viewer, which ends the modal call in Forms.Click.
        Forms.Answer<frmInvoice>(app, "View Invoice - 20250060", f =>
        {
          szInvoice = f.rvInvoice.Controls.Find("tbPage", true)[0].Text;
          f.Close();
        });
        Forms.Click(app, "cmiViewInvoice");
        // Registered after the first view has closed, since each expectation is matched by caption
        // once.
        Forms.Answer<frmInvoice>(app, "View Performa - 20250060", f =>
        {
          szProforma = f.rvInvoice.Controls.Find("tbPage", true)[0].Text;
          f.Close();
        });
        Forms.Click(app, "cmiViewPerforma");

        Assert.Contains("INVOICE", szInvoice);
        Assert.DoesNotContain("PROFORMA", szInvoice);
        Assert.Contains("PROFORMA INVOICE", szProforma);
        foreach (string szText in new[] { szInvoice, szProforma })
        {
          // Runs of spaces and carriage returns are collapsed so each report line compares as
          // single-spaced words.
          string[] aLines = szText.Split('\n').Select(l => string.Join(" ", l.Split(new[] { ' ', '\r' }, StringSplitOptions.RemoveEmptyEntries))).ToArray();
          Assert.Contains("Invoice No 20250060", aLines);
          // List price 110.00 and amount 100.00 come from the markup Invoiced applied to work
          // order 1.
          Assert.Contains("20250040 Battery 20250040 P-1 S-1 110.00 100.00", aLines);
          Assert.Contains("Cell wash 44.00 40.00", aLines);
          Assert.Contains("Freight box 33.00 30.00", aLines);
          Assert.Contains("Sub Total 88.00", aLines);
          Assert.Contains("Total 110.00", aLines);
          // CurrencyType 0, as Invoiced stores it, is printed as CDN Funds.
          Assert.Contains("Currency CDN Funds", aLines);
        }
      });
    }
  }
}
