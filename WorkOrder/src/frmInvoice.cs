using Microsoft.Reporting.WinForms;
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace WorkOrder
{
  /// <summary>
  /// Shows an invoice, or the same invoice as a proforma when the caption says "Performa"
  /// (frmMain.ViewInvoice), in a ReportViewer with the embedded report WorkOrder.Invoice.rdlc.
  /// The data comes from clsSQLiteDB.GetSQLiteReportDS (the invoice, its work orders and their
  /// items) and GetSQLiteReportDS2 (its misc items), laid out as the report's three data sets:
  /// HeaderDS and TotalsDS (label and value lines) and LinesDS (work orders, results, items).
  /// </summary>
  public partial class frmInvoice : Form
  {
    public ReportViewer rvInvoice;

    private clsSQLiteDB m_objDB;
    private long m_lInvoiceID;

    public frmInvoice(clsSQLiteDB objDB, string szTitle, long lInvoiceID)
    {
      m_objDB = objDB;
      m_lInvoiceID = lInvoiceID;

      InitializeComponent();
      Text = szTitle;
    }

    private void frmInvoice_Load(object sender, EventArgs e)
    {
      bool bPerforma = Text.IndexOf("Performa", StringComparison.OrdinalIgnoreCase) >= 0;
      DataTable dt = m_objDB.GetSQLiteReportDS(m_lInvoiceID);
      DataTable dtMisc = m_objDB.GetSQLiteReportDS2(m_lInvoiceID);

      DataTable dtHeader = NewTable("Label", "Value");
      DataTable dtLines = NewTable("WONo", "Description", "PartNo", "SerialNo", "ListPrice", "Amount");
      DataTable dtTotals = NewTable("Label", "Value");

      if (dt.Rows.Count > 0)
      {
        DataRow inv = dt.Rows[0];
        dtHeader.Rows.Add("", bPerforma ? "PROFORMA INVOICE" : "INVOICE");
        dtHeader.Rows.Add("Invoice No", inv["tblInvoices_No"]);
        dtHeader.Rows.Add("Invoice Date", DateText(inv["InvoiceDate"]));
        if (inv["InvoiceStatus"].ToString().Length > 0)
          dtHeader.Rows.Add("Status", inv["InvoiceStatus"]);
        AddLines(dtHeader, "Sold To", inv["SoldTo"].ToString());
        AddLines(dtHeader, "Ship To", inv["ShipTo"].ToString());
        dtHeader.Rows.Add("Shipped Via", inv["ShippedVia"]);
        dtHeader.Rows.Add("Date Shipped", DateText(inv["DateShipped"]));
        dtHeader.Rows.Add("Our Order No", inv["OurOrderNo"]);
        dtHeader.Rows.Add("Salesman", inv["Salesman"]);
        dtHeader.Rows.Add("GST No", inv["GSTNo"]);
        dtHeader.Rows.Add("PST No", inv["PSTNo"]);

        // The query gives one row per item of each work order (one row for a work order
        // without items): a work order is listed at its first row, then its results, then its items.
        object oLastWOID = null;
        foreach (DataRow dr in dt.Rows)
        {
          if (dr["tblWOs_ID"] == DBNull.Value)
            continue;
          if (!dr["tblWOs_ID"].Equals(oLastWOID))
          {
            oLastWOID = dr["tblWOs_ID"];
            dtLines.Rows.Add(dr["WONo"], dr["Desc"], dr["PartNo"], dr["SerialNo"], MoneyText(dr["tblWOs_ListPrice"]), MoneyText(dr["tblWOs_Amount"]));
            if (dr["Results"].ToString().Length > 0)
              dtLines.Rows.Add("", dr["Results"], "", "", "", "");
          }
          if (dr["ID"] != DBNull.Value)
            dtLines.Rows.Add("", dr["Item"], "", "", MoneyText(dr["ListPrice"]), MoneyText(dr["Amount"]));
        }
        foreach (DataRow dr in dtMisc.Rows)
          dtLines.Rows.Add("", dr["Item"], "", "", MoneyText(dr["ListPrice"]), MoneyText(dr["Amount"]));

        // The sub total is backed out of the stored total, as PopulateInvoice does.
        double xTotal = Money(inv["Total"]), xGST = Money(inv["GSTAmount"]), xPST = Money(inv["PSTAmount"]), xDel = Money(inv["DeliveryCharge"]);
        dtTotals.Rows.Add("Sub Total", (xTotal - xGST - xPST - xDel).ToString("N2"));
        dtTotals.Rows.Add("Delivery Charge", xDel.ToString("N2"));
        dtTotals.Rows.Add("GST", xGST.ToString("N2"));
        dtTotals.Rows.Add("PST", xPST.ToString("N2"));
        dtTotals.Rows.Add("Total", xTotal.ToString("N2"));
        dtTotals.Rows.Add("Currency", inv["CurrencyType"] != DBNull.Value && Convert.ToBoolean(inv["CurrencyType"]) ? "US Funds" : "CDN Funds");
      }

      rvInvoice.LocalReport.ReportEmbeddedResource = "WorkOrder.Invoice.rdlc";
      rvInvoice.LocalReport.DataSources.Clear();
      rvInvoice.LocalReport.DataSources.Add(new ReportDataSource("HeaderDS", dtHeader));
      rvInvoice.LocalReport.DataSources.Add(new ReportDataSource("LinesDS", dtLines));
      rvInvoice.LocalReport.DataSources.Add(new ReportDataSource("TotalsDS", dtTotals));
      rvInvoice.SetDisplayMode(DisplayMode.PrintLayout);
      rvInvoice.RefreshReport();
    }

    private static DataTable NewTable(params string[] aColumns)
    {
      DataTable dt = new DataTable();
      foreach (string szCol in aColumns)
        dt.Columns.Add(szCol, typeof(string));
      return dt;
    }

    private static void AddLines(DataTable dt, string szLabel, string szText)
    {
      foreach (string szLine in szText.Replace("\r", "").Split('\n'))
      {
        dt.Rows.Add(szLabel, szLine);
        szLabel = "";
      }
    }

    private static double Money(object o)
    {
      return o == DBNull.Value ? 0 : Math.Round(Convert.ToDouble(o), 2);
    }

    private static string MoneyText(object o)
    {
      return o == DBNull.Value ? "" : Money(o).ToString("N2");
    }

    private static string DateText(object o)
    {
      return o is DateTime ? ((DateTime)o).ToShortDateString() : o.ToString();
    }

    private void InitializeComponent()
    {
      rvInvoice = new ReportViewer { Name = "rvInvoice", Dock = DockStyle.Fill };
      Button bnClose = new Button { Name = "bnClose", Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
      Controls.Add(rvInvoice);
      Controls.Add(bnClose);
      CancelButton = bnClose;
      Shown += (s, e) => ActiveControl = bnClose;
      ClientSize = new Size(760, 600);
      MinimizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Load += frmInvoice_Load;
    }
  }
}
