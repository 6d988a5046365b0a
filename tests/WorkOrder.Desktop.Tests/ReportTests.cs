using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using Microsoft.Win32;
using Xunit;

namespace WorkOrder.Desktop.Tests
{
  /// <summary>
  /// Report > Ledger and Report > WorkOrder, All and Selection, through frmMain's menu handlers:
  /// the rows each report is given, the items its subreport handler fetches, and the report
  /// window's placement and zoom kept across openings.
  /// </summary>
  [Collection("Desktop")]
  public class ReportTests : IDisposable
  {
    private readonly FormsApp m_app = new FormsApp();
    private long m_lA, m_lB, m_lC, m_lVoided;

    public ReportTests()
    {
      m_lA = m_app.AddWO("20250101", "Complete", 1, "Acme Ltd", 10.0, "A wash", 1.0, "A caps", 2.0);
      m_lB = m_app.AddWO("20250102", "InProcess", 3, "Beta Corp", 20.0, "B wash", 3.0);
      m_lC = m_app.AddWO("20250103", "Complete", 1, "Acme Ltd", 30.0);
      long lInv = m_app.Insert("INSERT INTO tblInvoices (InvoiceNo, InvoiceDate, InvoiceStatus, DateShipped, ListPriceX, CurrencyType, GST, PST, DeliveryCharge, GSTAmount, PSTAmount, Total) VALUES ('20250009', '2025-02-01 00:00:00', 'Void', '2025-02-01 00:00:00', 0, 0, 0, 0, 0, 0, 0, 0)");
      m_lVoided = m_app.AddWO("20250104", "Complete", 1, "Acme Ltd", 40.0, "Voided item", 4.0);
      FormsApp.Exec(m_app.DBPath, "UPDATE tblWOs SET InvoiceID=@p0 WHERE ID=@p1", lInv, m_lVoided);
      m_app.Refresh();
    }

    public void Dispose() { m_app.Dispose(); }

    private void Open(string szHandler, Action<frmReporting, ReportViewer> check)
    {
      Dialogs dlg = new Dialogs(m_app.Main);
      using (dlg.On<frmReporting>(f =>
      {
        try { check(f, (ReportViewer)typeof(frmReporting).GetField("reportViewer1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f)); }
        finally { f.Close(); }
      }))
        m_app.Menu(szHandler);
      Assert.Empty(dlg.Messages);
    }

    private static object[] Given(ReportViewer v)
    {
      return ((DataView)v.LocalReport.DataSources.Single(d => d.Name == "WOsDS").Value).Cast<DataRowView>().Select(r => r["WONo"]).ToArray();
    }

    /// <summary>The shown page: the title, then one block per work order with its items below it.</summary>
    private static string[] Blocks(ReportViewer v)
    {
      string szNL = Environment.NewLine;
      return v.Controls.OfType<TextBox>().Single().Text.Split(new[] { szNL + szNL }, StringSplitOptions.RemoveEmptyEntries);
    }

    [Fact]
    public void LedgerAll_IsGivenTheGridsRows_AsFilteredAndSorted()
    {
      m_app.Main.cbWOStatus.SelectedItem = "Complete";
      Open("allLedgerToolStripMenuItem_Click", (f, v) =>
      {
        Assert.Equal("Ledger - All", f.Text);
        Assert.Equal(new object[] { "20250103", "20250101" }, Given(v));
        string[] aBlocks = Blocks(v);
        Assert.Equal("Ledger", aBlocks[0]);
        Assert.Contains("20250103", aBlocks[1]);
        Assert.DoesNotContain("20250102", aBlocks[1]);
      });
    }

    [Fact]
    public void LedgerSelection_IsGivenTheSelectedRowsOnly()
    {
      m_app.Select(m_app.Main.dgvWOs, "ID", m_lA, m_lB);
      Open("selectionLedgerToolStripMenuItem_Click", (f, v) =>
        Assert.Equal(new object[] { "20250102", "20250101" }, Given(v)));
    }

    [Fact]
    public void WorkOrderAll_LeavesOutVoidedWorkOrders_AndShowsEachOnesItems()
    {
      Open("allWorkOrderToolStripMenuItem_Click", (f, v) =>
      {
        Assert.Equal(new object[] { "20250103", "20250102", "20250101" }, Given(v));
        string[] aBlocks = Blocks(v);
        Assert.Equal("Work Order", aBlocks[0]);
        string szA = aBlocks.Single(b => b.StartsWith("WONo: 20250101"));
        Assert.Contains("A wash", szA);
        Assert.Contains("A caps", szA);
        Assert.DoesNotContain("B wash", szA);
        Assert.Contains("B wash", aBlocks.Single(b => b.StartsWith("WONo: 20250102")));
        string szC = aBlocks.Single(b => b.StartsWith("WONo: 20250103"));
        Assert.Contains("Items", szC);
        Assert.DoesNotContain("wash", szC);
        Assert.DoesNotContain(aBlocks, b => b.Contains("Voided item") || b.Contains("Subreport could not be shown"));
      });
    }

    [Fact]
    public void WorkOrderSelection_IsGivenTheSelectedWorkOrdersWithTheirItems()
    {
      m_app.Select(m_app.Main.dgvWOs, "ID", m_lB, m_lC);
      Open("selectionWorkOrderToolStripMenuItem_Click", (f, v) =>
      {
        Assert.Equal(new object[] { "20250103", "20250102" }, Given(v));
        string[] aBlocks = Blocks(v);
        Assert.Equal(3, aBlocks.Length);
        Assert.Contains("B wash", aBlocks.Single(b => b.StartsWith("WONo: 20250102")));
        Assert.DoesNotContain(aBlocks, b => b.Contains("A wash"));
      });
    }

    [Fact]
    public void ReportWindow_KeepsItsPlacementAndZoomAcrossOpenings()
    {
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\WorkOrder"))
        foreach (string szName in new[] { "Left", "Top", "Width", "Height", "ZoomMode", "ZoomPercent" })
          key.DeleteValue("Report_" + szName, false);
      Open("allLedgerToolStripMenuItem_Click", (f, v) =>
      {
        f.SetBounds(40, 30, 700, 500);
        v.ZoomMode = ZoomMode.PageWidth;
        v.ZoomPercent = 150;
      });
      Open("allWorkOrderToolStripMenuItem_Click", (f, v) =>
      {
        Assert.Equal(new System.Drawing.Rectangle(40, 30, 700, 500), f.Bounds);
        Assert.Equal(ZoomMode.PageWidth, v.ZoomMode);
        Assert.Equal(150, v.ZoomPercent);
      });
    }
  }
}
