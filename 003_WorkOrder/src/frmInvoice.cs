using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace WorkOrder
{
  /// <summary>
  /// Shows an invoice, or the same invoice as a proforma when the caption says "Performa"
  /// (frmMain.ViewInvoice). The data comes from clsSQLiteDB.GetSQLiteReportDS (the invoice, its
  /// work orders and their items) and GetSQLiteReportDS2 (its misc items).
  /// </summary>
  public partial class frmInvoice : Form
  {
    public TextBox tbHeader, tbTotals;
    public DataGridView dgvLines;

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
      ShowInvoice(m_objDB.GetSQLiteReportDS(m_lInvoiceID), m_objDB.GetSQLiteReportDS2(m_lInvoiceID));
    }

    private void ShowInvoice(DataTable dt, DataTable dtMisc)
    {
      DataTable dtLines = new DataTable();
      dtLines.Columns.Add("WONo", typeof(string));
      dtLines.Columns.Add("Description", typeof(string));
      dtLines.Columns.Add("PartNo", typeof(string));
      dtLines.Columns.Add("SerialNo", typeof(string));
      dtLines.Columns.Add("ListPrice", typeof(object));
      dtLines.Columns.Add("Amount", typeof(object));

      if (dt.Rows.Count == 0)
      {
        tbHeader.Text = "Invoice not found.";
        dgvLines.DataSource = dtLines;
        return;
      }

      // One row per work order item (or per work order without items), so a work order is
      // listed at its first row, then its results, then its items.
      DataRow inv = dt.Rows[0];
      object oLastWOID = null;
      foreach (DataRow dr in dt.Rows)
      {
        if (dr["tblWOs_ID"] == DBNull.Value)
          continue;
        if (!dr["tblWOs_ID"].Equals(oLastWOID))
        {
          oLastWOID = dr["tblWOs_ID"];
          dtLines.Rows.Add(dr["WONo"], dr["Desc"], dr["PartNo"], dr["SerialNo"], dr["tblWOs_ListPrice"], dr["tblWOs_Amount"]);
          if (dr["Results"].ToString().Length > 0)
            dtLines.Rows.Add(null, dr["Results"], null, null, null, null);
        }
        if (dr["ID"] != DBNull.Value)
          dtLines.Rows.Add(null, dr["Item"], null, null, dr["ListPrice"], dr["Amount"]);
      }
      foreach (DataRow dr in dtMisc.Rows)
        dtLines.Rows.Add(null, dr["Item"], null, null, dr["ListPrice"], dr["Amount"]);
      dgvLines.DataSource = dtLines;

      bool bPerforma = Text.IndexOf("Performa", StringComparison.OrdinalIgnoreCase) >= 0;
      StringBuilder sb = new StringBuilder();
      sb.AppendLine(bPerforma ? "PROFORMA INVOICE" : "INVOICE");
      sb.AppendLine("Invoice No: " + inv["tblInvoices_No"] + "    Date: " + DateText(inv["InvoiceDate"]) +
                    (inv["InvoiceStatus"].ToString().Length > 0 ? "    Status: " + inv["InvoiceStatus"] : ""));
      sb.AppendLine("Sold To:");
      sb.AppendLine(inv["SoldTo"].ToString());
      sb.AppendLine("Ship To:");
      sb.AppendLine(inv["ShipTo"].ToString());
      sb.AppendLine("Shipped Via: " + inv["ShippedVia"] + "    Date Shipped: " + DateText(inv["DateShipped"]));
      sb.AppendLine("Our Order No: " + inv["OurOrderNo"] + "    Salesman: " + inv["Salesman"]);
      sb.AppendLine("GST No: " + inv["GSTNo"] + "    PST No: " + inv["PSTNo"]);
      tbHeader.Text = sb.ToString();

      double xTotal = Money(inv["Total"]), xGST = Money(inv["GSTAmount"]), xPST = Money(inv["PSTAmount"]), xDel = Money(inv["DeliveryCharge"]);
      sb.Clear();
      sb.AppendLine("Sub Total: " + (xTotal - xGST - xPST - xDel).ToString("N2"));
      sb.AppendLine("Delivery Charge: " + xDel.ToString("N2"));
      sb.AppendLine("GST: " + xGST.ToString("N2"));
      sb.AppendLine("PST: " + xPST.ToString("N2"));
      sb.AppendLine("Total: " + xTotal.ToString("N2") + " " + (inv["CurrencyType"] != DBNull.Value && Convert.ToBoolean(inv["CurrencyType"]) ? "US Funds" : "CDN Funds"));
      tbTotals.Text = sb.ToString();
    }

    private static double Money(object o)
    {
      return o == DBNull.Value ? 0 : Math.Round(Convert.ToDouble(o), 2);
    }

    private static string DateText(object o)
    {
      return o is DateTime ? ((DateTime)o).ToShortDateString() : o.ToString();
    }

    private void InitializeComponent()
    {
      tbHeader = new TextBox { Name = "tbHeader", Multiline = true, ReadOnly = true, Dock = DockStyle.Top, Height = 200, ScrollBars = ScrollBars.Vertical, BackColor = Color.White };
      tbTotals = new TextBox { Name = "tbTotals", Multiline = true, ReadOnly = true, Dock = DockStyle.Bottom, Height = 100, BackColor = Color.White };
      dgvLines = new DataGridView
      {
        Name = "dgvLines",
        Dock = DockStyle.Fill,
        ReadOnly = true,
        AllowUserToAddRows = false,
        AllowUserToDeleteRows = false,
        AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
        RowHeadersVisible = false
      };
      dgvLines.DataBindingComplete += (s, e) =>
      {
        foreach (string szCol in new[] { "ListPrice", "Amount" })
          if (dgvLines.Columns.Contains(szCol))
          {
            dgvLines.Columns[szCol].DefaultCellStyle.Format = "N2";
            dgvLines.Columns[szCol].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
          }
      };
      Button bnClose = new Button { Name = "bnClose", Text = "Close", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };

      Controls.Add(dgvLines);
      Controls.Add(tbHeader);
      Controls.Add(tbTotals);
      Controls.Add(bnClose);
      CancelButton = bnClose;
      ClientSize = new Size(760, 600);
      MinimizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Load += frmInvoice_Load;
    }
  }
}
