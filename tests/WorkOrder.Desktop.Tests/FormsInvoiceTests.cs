using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using WorkOrder;
using Xunit;

namespace WorkOrder.Desktop.Tests
{
  [Collection("Desktop")]
  public class FormsInvoiceTests : IDisposable
  {
    private readonly FormsApp m_app = new FormsApp();
    private readonly long m_lWO1, m_lWO2, m_lWO3, m_lWO4;

    public FormsInvoiceTests()
    {
      // Acme has a complete and a pending work order to invoice, and a new one that is not
      // offered; Beta has a complete one.
      m_lWO1 = m_app.AddWO("20250040", "Complete", 1, "Acme Ltd", 100.0, "Cell wash", 40.0, "Inspection", DBNull.Value);
      m_lWO2 = m_app.AddWO("20250041", "Pending", 1, "Acme Ltd", 60.0);
      m_lWO3 = m_app.AddWO("20250042", "Complete", 3, "Beta Corp", 70.0);
      m_lWO4 = m_app.AddWO("20250043", "New", 1, "Acme Ltd", 80.0);
      m_app.Refresh();
    }

    public void Dispose() { m_app.Dispose(); }

    private long AddInvoice(string szInvoiceNo, double xTotal, params long[] aWOIDs)
    {
      long lInv = m_app.Insert("INSERT INTO tblInvoices (InvoiceNo, InvoiceDate, DateShipped, ShipTo, ShippedVia, ListPriceX, SoldTo, CurrencyType, OurOrderNo, GSTNo, PSTNo, Salesman, GST, PST, DeliveryCharge, GSTAmount, PSTAmount, Total)" +
                               " VALUES (@p0, '2025-02-01 00:00:00', '2025-02-02 00:00:00', 'Dock', 'Post', 0.1, 'Acme Ltd', 0, 'PO-1', 'G0', 'P0', 'Al', 1, 1, 10, 5, 7, @p1)", szInvoiceNo, xTotal);
      foreach (long lWO in aWOIDs)
      {
        FormsApp.Exec(m_app.DBPath, "UPDATE tblWOs SET InvoiceID=@p0, InvoiceNo=@p1, ListPrice=NetPrice*1.1, Amount=NetPrice WHERE ID=@p2", lInv, szInvoiceNo, lWO);
        FormsApp.Exec(m_app.DBPath, "UPDATE tblWOItems SET InvoiceID=@p0, InvoiceNo=@p1, ListPrice=NetPrice*1.1, Amount=NetPrice WHERE WOID=@p2", lInv, szInvoiceNo, lWO);
      }
      FormsApp.Exec(m_app.DBPath, "INSERT INTO tblWOItems (InvoiceID, InvoiceNo, Item, ListPrice, NetPrice, Amount) VALUES (@p0, @p1, 'Freight box', 33, 30, 30)", lInv, szInvoiceNo);
      m_app.Refresh();
      return lInv;
    }

    private static void Check(frmAddInvoice f, string szWONo)
    {
      DataGridViewRow row = f.dgvOurOrderNos.Rows.Cast<DataGridViewRow>().Single(r => szWONo.Equals(r.Cells["OurOrderNo"].Value));
      row.Cells["Selected"].Value = true;
    }

    [Fact]
    public void AddInvoice_ForACustomersWorkOrdersAndMiscItems_StoresAmountsTaxesAndLinks()
    {
      string szInvoiceNo = DateTime.Today.Year + "0000";
      using (new Dialogs(m_app.Main).On<frmAddInvoice>(f =>
      {
        Assert.Equal(szInvoiceNo, f.tbInvoiceNo.Text);
        Assert.Equal(new[] { "Acme Ltd", "Beta Corp" }, f.cbCustomers.Items.Cast<DataRowView>().Select(r => (string)r["Customer"]));
        f.cbCustomers.SelectedIndex = f.cbCustomers.FindStringExact("Acme Ltd");
        Assert.Equal(new[] { "20250040", "20250041" }, f.dgvOurOrderNos.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["OurOrderNo"].Value));
        Assert.Contains("1 Main St", f.tbSoldTo.Text);
        f.cbAddresses.SelectedIndex = f.cbAddresses.FindStringExact("Warehouse");
        Assert.Contains("9 Dock Rd", f.tbShipTo.Text);
        Check(f, "20250040");
        Check(f, "20250041");
        f.tbListPriceX.Text = "10";
        f.tbDelCharge.Text = "20";
        f.tbGSTPercent.Text = "5";
        f.tbPSTPercent.Text = "7";
        f.ckUS.Checked = true;
        f.tbShippedVia.Text = "Courier";
        f.dgvMiscItems.Rows.Add("Freight box", null, 30.0, null);
        f.bnOK.PerformClick();
      }))
        m_app.Menu("cmiAddInvoice_Click");

      // Items 100 + 40 + 60 + misc 30 = 230; taxes on 230 + delivery 20.
      DataRow inv = m_app.Query("SELECT * FROM tblInvoices").Rows.Cast<DataRow>().Single();
      Assert.Equal(new object[] { szInvoiceNo, 0.1, 20.0, 12.5, 17.5, 280.0, true, true, true, "Courier" },
                   new[] { inv["InvoiceNo"], inv["ListPriceX"], inv["DeliveryCharge"], inv["GSTAmount"], inv["PSTAmount"], inv["Total"], inv["GST"], inv["PST"], inv["CurrencyType"], inv["ShippedVia"] });
      Assert.StartsWith("Acme Ltd", (string)inv["SoldTo"]);
      Assert.StartsWith("Acme Warehouse", (string)inv["ShipTo"]);
      object lInv = inv["ID"];

      DataTable wos = m_app.Query("SELECT ID, InvoiceID, InvoiceNo, ListPrice, Amount FROM tblWOs ORDER BY ID");
      Assert.Equal(new object[] { m_lWO1, lInv, szInvoiceNo, 110.0, 100.0 }, wos.Rows[0].ItemArray);
      Assert.Equal(new object[] { m_lWO2, lInv, szInvoiceNo, 66.0, 60.0 }, wos.Rows[1].ItemArray);
      Assert.Equal(DBNull.Value, wos.Rows[2]["InvoiceID"]);
      Assert.Equal(DBNull.Value, wos.Rows[3]["InvoiceID"]);

      DataTable items = m_app.Query("SELECT WOID, Item, InvoiceID, ListPrice, NetPrice, Amount FROM tblWOItems ORDER BY ID");
      Assert.Equal(new object[] { m_lWO1, "Cell wash", lInv, 44.0, 40.0, 40.0 }, items.Rows[0].ItemArray);
      Assert.Equal(new object[] { m_lWO1, "Inspection", lInv, DBNull.Value, DBNull.Value, DBNull.Value }, items.Rows[1].ItemArray);
      Assert.Equal(new object[] { DBNull.Value, "Freight box", lInv, 33.0, 30.0, 30.0 }, items.Rows[2].ItemArray);
      Assert.Contains(m_app.Main.dgvInvoices.Rows.Cast<DataGridViewRow>(), r => szInvoiceNo.Equals(r.Cells["InvoiceNumber"].Value));
    }

    [Fact]
    public void CalculateInvoice_MarksUpListPricesAndTaxesItemsPlusDelivery()
    {
      using (frmAddInvoice f = new frmAddInvoice(m_app.DB, m_app.DBMin, "Add Invoice", 0))
      {
        f.Show();
        f.cbCustomers.SelectedIndex = f.cbCustomers.FindStringExact("Acme Ltd");
        f.tbListPriceX.Text = "12.5%";
        f.tbDelCharge.Text = "$1,000.00";
        f.tbGSTPercent.Text = "5";
        Check(f, "20250040");

        // The work order, its results line, a priced and an unpriced item.
        object[][] aRows = f.dgvWOs.Rows.Cast<DataGridViewRow>().Select(r => new[] { r.Cells["Description"].Value, r.Cells["ListPrice"].Value, r.Cells["Amount"].Value }).ToArray();
        Assert.Equal(new object[] { "Battery 20250040", 112.5, 100.0 }, aRows[0]);
        Assert.Equal(new object[] { "Rebuilt 20250040", DBNull.Value, DBNull.Value }, aRows[1]);
        Assert.Equal(new object[] { "Cell wash", 45.0, 40.0 }, aRows[2]);
        Assert.Equal(new object[] { "Inspection", DBNull.Value, DBNull.Value }, aRows[3]);
        Assert.Equal(140.0, double.Parse(f.tbSubTotal.Text));
        Assert.Equal(57.0, f.m_objGST.CurrencyDoubleValue);
        Assert.Equal(0.0, f.m_objPST.CurrencyDoubleValue);
        Assert.Equal(1197.0, f.m_objTotal.CurrencyDoubleValue);

        // PST is on the same base as GST, not on the GST-inclusive amount; a second work order
        // adds to both.
        f.tbPSTPercent.Text = "7";
        Check(f, "20250041");
        Assert.Equal(200.0, double.Parse(f.tbSubTotal.Text));
        Assert.Equal(60.0, f.m_objGST.CurrencyDoubleValue);
        Assert.Equal(84.0, f.m_objPST.CurrencyDoubleValue);
        Assert.Equal(1344.0, f.m_objTotal.CurrencyDoubleValue);
      }
    }

    [Fact]
    public void TakenInvoiceNumber_IsRefusedAndNothingIsInvoiced()
    {
      AddInvoice("20250099", 0);
      bool bStillOpen = false;

      Dialogs dlg = new Dialogs(m_app.Main);
      using (dlg.On<frmAddInvoice>(f =>
      {
        f.cbCustomers.SelectedIndex = f.cbCustomers.FindStringExact("Acme Ltd");
        Check(f, "20250040");
        f.tbInvoiceNo.Text = "20250099";
        f.bnOK.PerformClick();
        bStillOpen = f.Visible && f.DialogResult != DialogResult.OK;
        f.bnCancel.PerformClick();
      }))
        m_app.Menu("cmiAddInvoice_Click");

      Assert.True(bStillOpen);
      Assert.Contains(dlg.Messages, m => m.Contains("'20250099' already exists"));
      Assert.Equal(1L, m_app.Scalar("SELECT COUNT(*) FROM tblInvoices"));
      Assert.Equal(DBNull.Value, m_app.Scalar("SELECT InvoiceID FROM tblWOs WHERE ID=@p0", m_lWO1));
    }

    [Fact]
    public void EditInvoice_ChangesOnlyItsShippingFields()
    {
      long lInv = AddInvoice("20250050", 110.0, m_lWO3);
      m_app.Select(m_app.Main.dgvInvoices, "InvoiceID", lInv);

      using (new Dialogs(m_app.Main).On<frmAddInvoice>(f =>
      {
        Assert.True(f.m_bEdit && f.tbSoldTo.ReadOnly && f.tbDelCharge.ReadOnly && !f.cbCustomers.Enabled);
        Assert.Equal("110.00", f.tbTotal.Text);
        Assert.Equal("88.00", f.tbSubTotal.Text);
        Assert.Equal(new[] { "Battery 20250042", "Rebuilt 20250042" }, f.dgvWOs.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["Description"].Value));
        Assert.Equal("Freight box", f.dgvMiscItems.Rows[0].Cells["Misc_Description"].Value);
        f.tbShippedVia.Text = "Truck";
        f.tbSalesman.Text = "Kim";
        f.tbOurOrderNo.Text = "PO-9";
        f.tbGSTNo.Text = "G1";
        f.tbPSTNo.Text = "P1";
        f.dtDateShipped.Value = new DateTime(2025, 3, 4);
        f.tbSoldTo.Text = "Someone else";
        f.bnOK.PerformClick();
      }))
        m_app.Menu("cmiEditInvoice_Click");

      DataRow inv = m_app.Query("SELECT * FROM tblInvoices WHERE ID=@p0", lInv).Rows[0];
      Assert.Equal(new object[] { "Truck", "Kim", "PO-9", "G1", "P1", new DateTime(2025, 3, 4), "Acme Ltd", 110.0, "20250050" },
                   new[] { inv["ShippedVia"], inv["Salesman"], inv["OurOrderNo"], inv["GSTNo"], inv["PSTNo"], inv["DateShipped"], inv["SoldTo"], inv["Total"], inv["InvoiceNo"] });
    }

    [Fact]
    public void ViewInvoiceAndProforma_ShowTheInvoiceThroughTheReport()
    {
      long lInv = AddInvoice("20250060", 110.0, m_lWO1);
      m_app.Select(m_app.Main.dgvInvoices, "InvoiceID", lInv);
      string szInvoice = null, szProforma = null, szCaption = null;

      using (new Dialogs(m_app.Main).On<frmInvoice>(f =>
      {
        szCaption = f.Text;
        szInvoice = f.rvInvoice.Controls.Find("tbPage", true)[0].Text;
        f.Close();
      }))
        m_app.Menu("cmiViewInvoice_Click");
      using (new Dialogs(m_app.Main).On<frmInvoice>(f =>
      {
        szProforma = f.rvInvoice.Controls.Find("tbPage", true)[0].Text;
        f.Close();
      }))
        m_app.Menu("cmiViewPerforma_Click");

      Assert.Equal("View Invoice - 20250060", szCaption);
      Assert.Contains("INVOICE", szInvoice);
      Assert.DoesNotContain("PROFORMA", szInvoice);
      Assert.Contains("PROFORMA INVOICE", szProforma);
      foreach (string szText in new[] { szInvoice, szProforma })
      {
        string[] aLines = szText.Split('\n').Select(l => string.Join(" ", l.Split(new[] { ' ', '\r' }, StringSplitOptions.RemoveEmptyEntries))).ToArray();
        Assert.Contains("Invoice No 20250060", aLines);
        Assert.Contains("20250040 Battery 20250040 P-1 S-1 110.00 100.00", aLines);
        Assert.Contains("Cell wash 44.00 40.00", aLines);
        Assert.Contains("Freight box 33.00 30.00", aLines);
        Assert.Contains("Sub Total 88.00", aLines);
        Assert.Contains("Total 110.00", aLines);
        Assert.Contains("Currency CDN Funds", aLines);
      }
    }
  }
}
