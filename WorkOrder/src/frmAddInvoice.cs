/*
 * Builds a new invoice from a customer's work orders and typed misc items, or reopens a saved one
 * so only its shipping fields can change. The constructor wraps the amount boxes in currency or
 * percent formatters and binds a typed table to the work orders grid. Load takes one of two paths
 * by m_bEdit: editing fills everything from the database and locks the billed fields, adding
 * fetches the next number and the customer list. After Load, choosing a customer, ticking an order
 * number or leaving an amount reloads work orders and recalculates. Saving updates shipping fields
 * when editing, or checks the number, commits pending edits, recalculates and inserts.
 */
using rrrClassLibrary;
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace WorkOrder
{
  /// <summary>
  /// Adds an invoice for a customer from that customer's complete or pending work orders and
  /// misc items, or edits an invoice's shipping fields (frmMain.AddInvoice; an ID of 0 adds).
  /// clsSQLiteDB fills and reads its controls: PopulateCustomers, PopulateOurOrderNo,
  /// PopulateInvoiceWorkOrders, CalculateInvoice, InsertInvoice, PopulateInvoice,
  /// PopulateInvoiceMiscItems, UpdateInvoice; clsSQLiteDBMin gives the addresses.
  /// </summary>
  public partial class frmAddInvoice : Form
  {
    public long m_lID;
    /// <summary>
    /// True for any nonzero ID; it makes CalculateInvoice and the customer and address handlers do
    /// nothing, and sends SaveInvoice to UpdateInvoice.
    /// </summary>
    public bool m_bEdit;

    /// <summary>
    /// ListPriceX and both tax rates use the Percent format; delivery charge, taxes and total use
    /// Currency.
    /// </summary>
    public rrrClsCurrencyPercentTextBox m_objListPriceX, m_objGSTPercent, m_objPSTPercent,
                                        m_objGST, m_objPST, m_objDelCharge, m_objTotal;

    public DataGridView dgvWOs, dgvOurOrderNos, dgvMiscItems;
    public TextBox tbInvoiceNo, tbSoldTo, tbShipTo, tbShippedVia, tbListPriceX, tbOurOrderNo, tbPSTNo,
                   tbGSTNo, tbSalesman, tbDelCharge, tbGSTPercent, tbGST, tbPSTPercent, tbPST, tbTotal, tbSubTotal;
    public DateTimePicker dtInvoiceDate, dtDateShipped;
    public ComboBox cbCustomers, cbAddresses;
    public CheckBox ckUS;
    public Button bnOK, bnCancel;

    private clsSQLiteDB m_objDB;
    private clsSQLiteDBMin m_objDBMin;
    /// <summary>
    /// Starts true so the change events fired while Load fills combos and grids run no queries or
    /// recalculation; Load clears it as its last step.
    /// </summary>
    private bool m_bLoading = true;

    public frmAddInvoice(clsSQLiteDB objDB, clsSQLiteDBMin objDBMin, string szTitle, long lID)
    {
      m_objDB = objDB;
      m_objDBMin = objDBMin;
      m_lID = lID;
      m_bEdit = lID != 0;

      InitializeComponent();
      Text = szTitle;

      m_objListPriceX = new rrrClsCurrencyPercentTextBox(tbListPriceX, rrrClsCurrencyPercentTextBox.enFormat.Percent);
      m_objGSTPercent = new rrrClsCurrencyPercentTextBox(tbGSTPercent, rrrClsCurrencyPercentTextBox.enFormat.Percent);
      m_objPSTPercent = new rrrClsCurrencyPercentTextBox(tbPSTPercent, rrrClsCurrencyPercentTextBox.enFormat.Percent);
      m_objDelCharge = new rrrClsCurrencyPercentTextBox(tbDelCharge, rrrClsCurrencyPercentTextBox.enFormat.Currency);
      m_objGST = new rrrClsCurrencyPercentTextBox(tbGST, rrrClsCurrencyPercentTextBox.enFormat.Currency);
      m_objPST = new rrrClsCurrencyPercentTextBox(tbPST, rrrClsCurrencyPercentTextBox.enFormat.Currency);
      m_objTotal = new rrrClsCurrencyPercentTextBox(tbTotal, rrrClsCurrencyPercentTextBox.enFormat.Currency);

      // The work orders grid is filled cell by cell by PopulateInvoiceWorkOrders.
      DataTable dtWOs = new DataTable();
      // Column names match the DataPropertyName of each dgvWOs column, so the grid shows whatever
      // PopulateInvoiceWorkOrders writes into them; ID and WOID stay hidden.
      dtWOs.Columns.Add("ID", typeof(long));
      dtWOs.Columns.Add("WOID", typeof(long));
      foreach (string szCol in new[] { "Description", "WONo", "PartNo", "SerialNo", "CellYear", "Manufacturer" })
        dtWOs.Columns.Add(szCol, typeof(string));
      foreach (string szCol in new[] { "ListPrice", "NetPrice", "Amount" })
        dtWOs.Columns.Add(szCol, typeof(double));
      dgvWOs.DataSource = dtWOs;
    }

    private void frmAddInvoice_Load(object sender, EventArgs e)
    {
      if (m_bEdit)
      {
        m_objDB.PopulateInvoice(this, m_lID);
        m_objDB.PopulateInvoiceWorkOrders(this);
        m_objDB.PopulateInvoiceMiscItems(this, m_lID);

        // The multiplier is stored as a fraction.
        double xListPriceX;
        // Text that does not parse as a number leaves the wrapper's value unset and the box as
        // loaded.
        if (double.TryParse(tbListPriceX.Text, out xListPriceX))
          m_objListPriceX.PercentDoubleValue = xListPriceX;
        foreach (rrrClsCurrencyPercentTextBox obj in new[] { m_objDelCharge, m_objGST, m_objPST, m_objTotal })
          obj.FormatText();
        FormatSubTotal();

        // UpdateInvoice saves only the shipping fields; the rest is shown as it was invoiced.
        foreach (Control ctl in new Control[] { tbInvoiceNo, tbSoldTo, tbShipTo, tbListPriceX, tbDelCharge, tbGSTPercent, tbPSTPercent })
          ((TextBox)ctl).ReadOnly = true;
        dtInvoiceDate.Enabled = false;
        cbCustomers.Enabled = false;
        cbAddresses.Enabled = false;
        ckUS.Enabled = false;
        dgvOurOrderNos.Enabled = false;
        dgvMiscItems.ReadOnly = true;
        dgvMiscItems.AllowUserToAddRows = false;
      }
      else
      {
        // Misc items are typed into the unbound grid; its price columns hold doubles, as
        // CalculateInvoice reads them, and its last row is the new row InvoiceWorkOrders skips.
        tbInvoiceNo.Text = m_objDB.GetNextInvNo();
        dtInvoiceDate.Value = DateTime.Today;
        dtDateShipped.Value = DateTime.Today;
        m_objDB.PopulateCustomers(cbCustomers);
        CalculateInvoice();
      }
      m_bLoading = false;
    }

    /// <summary>
    /// True only when a Minimizer object exists and its path is non-empty; billing and shipping
    /// addresses are looked up only then.
    /// </summary>
    private bool IsMinDBLinked()
    {
      return m_objDBMin != null && !string.IsNullOrEmpty(m_objDBMin.m_tDBPath);
    }

    private void cbCustomers_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Also returns when the selection is cleared, when SelectedIndex becomes -1.
      if (m_bLoading || m_bEdit || cbCustomers.SelectedIndex < 0)
        return;

      object oCustomerID = cbCustomers.SelectedValue;
      m_objDB.PopulateOurOrderNo(dgvOurOrderNos, oCustomerID);
      if (IsMinDBLinked())
      {
        m_objDBMin.PopulateBillingAddress(tbSoldTo, oCustomerID);
        // The billing address is asked for any value, but the ship-to list is filled only for a
        // customer ID that is not DBNull.
        if (oCustomerID != DBNull.Value)
          m_objDBMin.PopulateAddresses(cbAddresses, oCustomerID);
      }
      else
        tbSoldTo.Text = cbCustomers.Text;
      RefreshWorkOrders();
    }

    private void cbAddresses_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (m_bLoading || m_bEdit || !IsMinDBLinked() || cbAddresses.SelectedIndex < 0)
        return;
      m_objDBMin.PopulateShippingAddress(tbShipTo, cbAddresses.SelectedValue);
    }

    private void dgvOurOrderNos_CurrentCellDirtyStateChanged(object sender, EventArgs e)
    {
      // A check box change is committed at once, so the work orders follow the click.
      if (dgvOurOrderNos.IsCurrentCellDirty)
        dgvOurOrderNos.CommitEdit(DataGridViewDataErrorContexts.Commit);
    }

    private void dgvOurOrderNos_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
      // RowIndex is -1 for header changes, which do not reload.
      if (!m_bLoading && e.RowIndex >= 0)
        RefreshWorkOrders();
    }

    /// <summary>Reloads the work orders of the checked order numbers and recalculates.</summary>
    public void RefreshWorkOrders()
    {
      // Pushes a pending check box value into the bound source before PopulateInvoiceWorkOrders
      // reads which order numbers are checked.
      if (dgvOurOrderNos.DataSource != null)
        BindingContext[dgvOurOrderNos.DataSource].EndCurrentEdit();
      m_objDB.PopulateInvoiceWorkOrders(this);
      CalculateInvoice();
    }

    public void CalculateInvoice()
    {
      // A saved invoice keeps the totals it was stored with.
      if (m_bEdit)
        return;
      // Mono's unbound grid keeps a typed price as text; CalculateInvoice needs a double.
      double xPrice;
      // For example "$1,234.50" loses its "$" and parses with NumberStyles.Number, which allows
      // grouping, to 1234.5 in a culture that uses those separators; text that fails, such as
      // "abc", becomes null.
      foreach (DataGridViewRow row in dgvMiscItems.Rows)
        if (row.Cells["Misc_NetPrice"].Value is string)
          row.Cells["Misc_NetPrice"].Value = double.TryParse(((string)row.Cells["Misc_NetPrice"].Value).Replace("$", ""), System.Globalization.NumberStyles.Number, null, out xPrice) ? (object)xPrice : null;
      m_objDB.CalculateInvoice(this);
      foreach (rrrClsCurrencyPercentTextBox obj in new[] { m_objGST, m_objPST, m_objTotal })
        obj.FormatText();
      FormatSubTotal();
    }

    private void FormatSubTotal()
    {
      double xSubTotal;
      // For example "1234.567" becomes 1234.57 and shows as "1,234.57" where comma grouping is
      // used; text that is not a number is left as it is.
      if (double.TryParse(tbSubTotal.Text, out xSubTotal))
        tbSubTotal.Text = Math.Round(xSubTotal, 2).ToString("N2");
    }

    private void Amounts_Leave(object sender, EventArgs e)
    {
      if (!m_bLoading)
        CalculateInvoice();
    }

    private void dgvMiscItems_CellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
      if (!m_bLoading)
        BeginInvoke((Action)CalculateInvoice);
    }

    private void bnOK_Click(object sender, EventArgs e)
    {
      if (SaveInvoice())
      {
        DialogResult = DialogResult.OK;
        Close();
      }
    }

    /// <summary>Checks the invoice number and saves; false leaves the dialog open.</summary>
    public bool SaveInvoice()
    {
      // The invoice number is read-only when editing, so no number check is done.
      if (m_bEdit)
        return m_objDB.UpdateInvoice(this) > 0;

      string tInvoiceNo = tbInvoiceNo.Text.Trim();
      // An empty and a duplicate number share one warning, whose text is chosen by the length.
      if (tInvoiceNo.Length == 0 || m_objDB.IsExistingInvoiceNo(tInvoiceNo))
      {
        MessageBox.Show(this, tInvoiceNo.Length == 0 ? "Enter an Invoice number." : "Invoice '" + tInvoiceNo + "' already exists.", "Invoice", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return false;
      }

      // Commits a misc cell still being typed; the misc grid has no DataSource when unbound, so
      // EndCurrentEdit is skipped then, and CalculateInvoice converts any text prices before
      // InsertInvoice reads them.
      dgvMiscItems.EndEdit();
      if (dgvMiscItems.DataSource != null)
        BindingContext[dgvMiscItems.DataSource].EndCurrentEdit();
      CalculateInvoice();

      // Any row count above zero counts as saved and closes the dialog.
      return m_objDB.InsertInvoice(this) > 0;
    }

    private void InitializeComponent()
    {
      tbInvoiceNo = new TextBox { Name = "tbInvoiceNo" };
      dtInvoiceDate = new DateTimePicker { Name = "dtInvoiceDate", Format = DateTimePickerFormat.Short };
      cbCustomers = new ComboBox { Name = "cbCustomers", DropDownStyle = ComboBoxStyle.DropDownList };
      cbCustomers.SelectedIndexChanged += cbCustomers_SelectedIndexChanged;
      cbAddresses = new ComboBox { Name = "cbAddresses", DropDownStyle = ComboBoxStyle.DropDownList };
      cbAddresses.SelectedIndexChanged += cbAddresses_SelectedIndexChanged;
      tbSoldTo = new TextBox { Name = "tbSoldTo", Multiline = true, Height = 70 };
      tbShipTo = new TextBox { Name = "tbShipTo", Multiline = true, Height = 70 };
      tbShippedVia = new TextBox { Name = "tbShippedVia" };
      dtDateShipped = new DateTimePicker { Name = "dtDateShipped", Format = DateTimePickerFormat.Short };
      tbOurOrderNo = new TextBox { Name = "tbOurOrderNo" };
      tbSalesman = new TextBox { Name = "tbSalesman" };
      tbGSTNo = new TextBox { Name = "tbGSTNo" };
      tbPSTNo = new TextBox { Name = "tbPSTNo" };
      tbListPriceX = new TextBox { Name = "tbListPriceX" };
      ckUS = new CheckBox { Name = "ckUS", Text = "US Funds", AutoSize = true };
      tbDelCharge = new TextBox { Name = "tbDelCharge", TextAlign = HorizontalAlignment.Right };
      tbGSTPercent = new TextBox { Name = "tbGSTPercent" };
      tbPSTPercent = new TextBox { Name = "tbPSTPercent" };
      tbGST = new TextBox { Name = "tbGST", ReadOnly = true, TextAlign = HorizontalAlignment.Right };
      tbPST = new TextBox { Name = "tbPST", ReadOnly = true, TextAlign = HorizontalAlignment.Right };
      tbSubTotal = new TextBox { Name = "tbSubTotal", ReadOnly = true, TextAlign = HorizontalAlignment.Right };
      tbTotal = new TextBox { Name = "tbTotal", ReadOnly = true, TextAlign = HorizontalAlignment.Right };
      foreach (TextBox tb in new[] { tbListPriceX, tbDelCharge, tbGSTPercent, tbPSTPercent })
        tb.Leave += Amounts_Leave;

      TableLayoutPanel tlp = frmAddEditWO.NewFieldTable(DockStyle.Top);
      frmAddEditWO.AddRow(tlp, "Invoice No:", tbInvoiceNo, "Invoice Date:", dtInvoiceDate);
      frmAddEditWO.AddRow(tlp, "Customer:", cbCustomers, "Ship To Address:", cbAddresses);
      frmAddEditWO.AddRow(tlp, "Sold To:", tbSoldTo, "Ship To:", tbShipTo);
      frmAddEditWO.AddRow(tlp, "Shipped Via:", tbShippedVia, "Date Shipped:", dtDateShipped);
      frmAddEditWO.AddRow(tlp, "Our Order No:", tbOurOrderNo, "Salesman:", tbSalesman);
      frmAddEditWO.AddRow(tlp, "GST No:", tbGSTNo, "PST No:", tbPSTNo);
      frmAddEditWO.AddRow(tlp, "List Price X (%):", tbListPriceX, "", ckUS);

      dgvOurOrderNos = NewGrid("dgvOurOrderNos");
      dgvOurOrderNos.Dock = DockStyle.Left;
      dgvOurOrderNos.Width = 380;
      dgvOurOrderNos.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Selected", DataPropertyName = "Selected", HeaderText = "", Width = 30 });
      AddColumn(dgvOurOrderNos, "OurOrderNo", "WONo", "WO No", false);
      AddColumn(dgvOurOrderNos, "CustomerOrderNo", "CustomerOrderNo", "Customer Order", false);
      AddColumn(dgvOurOrderNos, "Desc", "Desc", "Description", false);
      AddColumn(dgvOurOrderNos, "Status", "Status", "Status", false);
      foreach (DataGridViewColumn col in dgvOurOrderNos.Columns)
        col.ReadOnly = col.Name != "Selected";
      dgvOurOrderNos.CurrentCellDirtyStateChanged += dgvOurOrderNos_CurrentCellDirtyStateChanged;
      dgvOurOrderNos.CellValueChanged += dgvOurOrderNos_CellValueChanged;

      dgvWOs = NewGrid("dgvWOs");
      dgvWOs.Dock = DockStyle.Fill;
      dgvWOs.ReadOnly = true;
      dgvWOs.Columns.Add(new DataGridViewTextBoxColumn { Name = "ID", DataPropertyName = "ID", Visible = false });
      dgvWOs.Columns.Add(new DataGridViewTextBoxColumn { Name = "WOID", DataPropertyName = "WOID", Visible = false });
      AddColumn(dgvWOs, "WONo", "WONo", "WO No", false);
      AddColumn(dgvWOs, "Description", "Description", "Description", false).FillWeight = 250;
      AddColumn(dgvWOs, "PartNo", "PartNo", "Part No", false);
      AddColumn(dgvWOs, "SerialNo", "SerialNo", "Serial No", false);
      AddColumn(dgvWOs, "CellYear", "CellYear", "Cell Year", false);
      AddColumn(dgvWOs, "Manufacturer", "Manufacturer", "Manufacturer", false);
      AddColumn(dgvWOs, "ListPrice", "ListPrice", "List Price", true);
      AddColumn(dgvWOs, "NetPrice", "NetPrice", "Net Price", true);
      AddColumn(dgvWOs, "Amount", "Amount", "Amount", true);

      dgvMiscItems = NewGrid("dgvMiscItems");
      dgvMiscItems.Dock = DockStyle.Bottom;
      dgvMiscItems.Height = 110;
      dgvMiscItems.AllowUserToAddRows = true;
      dgvMiscItems.AllowUserToDeleteRows = true;
      AddColumn(dgvMiscItems, "Misc_Description", "Desc", "Misc Item", false).FillWeight = 300;
      AddColumn(dgvMiscItems, "Misc_ListPrice", "ListPrice", "List Price", true).ReadOnly = true;
      AddColumn(dgvMiscItems, "Misc_NetPrice", "NetPrice", "Net Price", true);
      AddColumn(dgvMiscItems, "Misc_Amount", "Amount", "Amount", true).ReadOnly = true;
      dgvMiscItems.CellEndEdit += dgvMiscItems_CellEndEdit;
      dgvMiscItems.DataError += (s, e) => { e.ThrowException = false; };

      Panel pnGrids = new Panel { Dock = DockStyle.Fill };
      pnGrids.Controls.Add(dgvWOs);
      pnGrids.Controls.Add(new Splitter { Dock = DockStyle.Left });
      pnGrids.Controls.Add(dgvOurOrderNos);
      pnGrids.Controls.Add(dgvMiscItems);

      TableLayoutPanel tlpTotals = frmAddEditWO.NewFieldTable(DockStyle.Bottom);
      frmAddEditWO.AddRow(tlpTotals, "Delivery Charge:", tbDelCharge, "Sub Total:", tbSubTotal);
      frmAddEditWO.AddRow(tlpTotals, "GST (%):", tbGSTPercent, "GST:", tbGST);
      frmAddEditWO.AddRow(tlpTotals, "PST (%):", tbPSTPercent, "PST:", tbPST);
      frmAddEditWO.AddRow(tlpTotals, "", new Label(), "Total:", tbTotal);

      FlowLayoutPanel flp = frmAddEditWO.NewOKCancelBar(bnOK_Click, out bnOK, out bnCancel);

      Controls.Add(pnGrids);
      Controls.Add(tlp);
      Controls.Add(tlpTotals);
      Controls.Add(flp);

      CancelButton = bnCancel;
      ClientSize = new Size(900, 720);
      MinimizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Load += frmAddInvoice_Load;
    }

    /// <summary>
    /// Grids start with no user add or delete and fill-width columns; callers turn on adding or
    /// deleting where wanted.
    /// </summary>
    private static DataGridView NewGrid(string szName)
    {
      return new DataGridView
      {
        Name = szName,
        AutoGenerateColumns = false,
        AllowUserToAddRows = false,
        AllowUserToDeleteRows = false,
        RowHeadersWidth = 24,
        AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
      };
    }

    /// <summary>
    /// Money columns hold doubles shown with two decimals and right-aligned; the column is returned
    /// so callers can set FillWeight or ReadOnly.
    /// </summary>
    private static DataGridViewColumn AddColumn(DataGridView dgv, string szName, string szProperty, string szHeader, bool bMoney)
    {
      DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn { Name = szName, DataPropertyName = szProperty, HeaderText = szHeader };
      if (bMoney)
      {
        col.ValueType = typeof(double);
        col.DefaultCellStyle.Format = "N2";
        col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
      }
      dgv.Columns.Add(col);
      return col;
    }
  }
}
