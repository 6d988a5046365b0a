using rrrClassLibrary;
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace WorkOrder
{
  /// <summary>
  /// Adds or edits a work order and its items (frmMain.AddEditWO). An ID of 0 adds one. The
  /// controls are read and written by clsSQLiteDB (GetWorkOrder, InsertWorkOrder,
  /// UpdateWorkOrder, UpdateInvoicedWorkOrder), which saves the items of dgvWOItems by row state.
  /// An invoiced work order keeps its number, customer, price and items.
  /// </summary>
  public partial class frmAddEditWO : Form
  {
    // The work order statuses, as in frmMain's status filter (without "All").
    internal static readonly object[] WOStatuses = {
      "InProcess", "Proceed", "Pending", "Complete", "New", "Rebuilt", "Cores", "Unrepairable",
      "8 Hole", "7 Hole", "Oval", "SRound", "STD Prim", "LR Prim", "Auxiliary", "Bladder Cap",
      "Wet Cap", "Destroyed" };

    public long m_lID;
    public rrrClsCurrencyPercentTextBox m_objNetPrice;

    public TextBox tbWONo, tbDesc, tbInvoiceNo, tbCustomerOrderNo, tbInspector, tbPartNo, tbSerialNo,
                   tbCellYear, tbConstNo, tbManufacturer, tbNetPrice, tbProblems, tbResults, tbCustomerRegNo;
    public DateTimePicker dtEntryDate;
    public ComboBox cbCustomers, cbWOStatus;
    public DataGridView dgvWOItems;
    public Button bnOK, bnCancel, bnAddItem, bnDeleteItem;

    private clsSQLiteDB m_objDB;
    private clsSQLiteDBMin m_objDBMin;
    private string m_tOrigWONo = null;
    private bool m_bInvoiced = false;

    public frmAddEditWO(clsSQLiteDB objDB, clsSQLiteDBMin objDBMin, string szTitle, long lID)
    {
      m_objDB = objDB;
      m_objDBMin = objDBMin;
      m_lID = lID;

      InitializeComponent();
      Text = szTitle;
      m_objNetPrice = new rrrClsCurrencyPercentTextBox(tbNetPrice, rrrClsCurrencyPercentTextBox.enFormat.Currency);
    }

    private void frmAddEditWO_Load(object sender, EventArgs e)
    {
      // Customers come from the linked Minimizer database; without it the name is typed.
      if (m_objDBMin != null && !string.IsNullOrEmpty(m_objDBMin.m_tDBPath))
      {
        try { m_objDBMin.PopulateCustomers(cbCustomers); }
        catch (Exception ex) { MessageBox.Show(this, ex.Message, "Customers", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
      }

      // With ID 0 no work order is read, but the empty items table is bound to the grid.
      m_objDB.GetWorkOrder(this);

      if (m_lID == 0)
      {
        tbWONo.Text = m_objDB.GetNextWONo();
        dtEntryDate.Value = DateTime.Now;
        cbWOStatus.Text = "New";
      }
      else
      {
        m_tOrigWONo = tbWONo.Text.Trim();
        m_objNetPrice.FormatText();
        m_bInvoiced = tbInvoiceNo.Text.Trim().Length > 0;
      }

      if (m_bInvoiced)
      {
        // UpdateInvoicedWorkOrder leaves these as they were billed.
        tbWONo.ReadOnly = true;
        cbCustomers.Enabled = false;
        tbNetPrice.ReadOnly = true;
        dgvWOItems.ReadOnly = true;
        dgvWOItems.AllowUserToDeleteRows = false;
        bnAddItem.Enabled = false;
        bnDeleteItem.Enabled = false;
      }
    }

    // Items are added by button rather than through the grid's new row, which Mono's grid
    // splits over several table rows when it is bound.
    private void bnAddItem_Click(object sender, EventArgs e)
    {
      DataTable dtItems = (DataTable)dgvWOItems.DataSource;
      dtItems.Rows.Add(dtItems.NewRow());
      dgvWOItems.CurrentCell = dgvWOItems.Rows[dgvWOItems.Rows.Count - 1].Cells["Item"];
      dgvWOItems.Focus();
      dgvWOItems.BeginEdit(true);
    }

    private void bnDeleteItem_Click(object sender, EventArgs e)
    {
      if (dgvWOItems.CurrentRow != null)
        ((DataRowView)dgvWOItems.CurrentRow.DataBoundItem).Row.Delete();
    }

    private void bnOK_Click(object sender, EventArgs e)
    {
      if (SaveWorkOrder())
      {
        DialogResult = DialogResult.OK;
        Close();
      }
    }

    /// <summary>Checks the number and saves; false leaves the dialog open.</summary>
    public bool SaveWorkOrder()
    {
      string tWONo = tbWONo.Text.Trim();
      if (tWONo.Length == 0)
      {
        MessageBox.Show(this, "Enter a Work Order number.", "Work Order", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return false;
      }
      if (tWONo != m_tOrigWONo && m_objDB.IsExistingWONo(tWONo))
      {
        MessageBox.Show(this, "Work Order '" + tWONo + "' already exists.", "Work Order", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return false;
      }

      // A customer typed as it is listed is that customer.
      int iCustomer = cbCustomers.FindStringExact(cbCustomers.Text);
      if (cbCustomers.SelectedIndex < 0 && iCustomer >= 0)
        cbCustomers.SelectedIndex = iCustomer;

      // Commit a cell or new row still being edited into the items table.
      dgvWOItems.EndEdit();
      DataTable dtItems = dgvWOItems.DataSource as DataTable;
      if (dtItems != null)
      {
        BindingContext[dtItems].EndCurrentEdit();
        // An item added and left empty is not saved.
        foreach (DataRow dr in dtItems.Select("", "", DataViewRowState.Added))
          if (dr["Item"].ToString().Trim().Length == 0 && dr["NetPrice"] == DBNull.Value)
            dtItems.Rows.Remove(dr);
      }

      int nRows;
      if (m_lID == 0)
        nRows = m_objDB.InsertWorkOrder(this);
      else if (m_bInvoiced)
        nRows = m_objDB.UpdateInvoicedWorkOrder(this);
      else
        nRows = m_objDB.UpdateWorkOrder(this);

      return nRows > 0;
    }

    private void InitializeComponent()
    {
      tbWONo = NewTextBox("tbWONo");
      // GetWorkOrder sets Text from DateTime.ToString(), which Mono parses with the picker's own
      // format only, so the picker shows that same general date/time pattern.
      System.Globalization.DateTimeFormatInfo dtfi = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
      dtEntryDate = new DateTimePicker { Name = "dtEntryDate", Format = DateTimePickerFormat.Custom, CustomFormat = dtfi.ShortDatePattern + " " + dtfi.LongTimePattern };
      cbCustomers = new ComboBox { Name = "cbCustomers", DropDownStyle = ComboBoxStyle.DropDown };
      cbWOStatus = new ComboBox { Name = "cbWOStatus", DropDownStyle = ComboBoxStyle.DropDown };
      cbWOStatus.Items.AddRange(WOStatuses);
      tbInvoiceNo = NewTextBox("tbInvoiceNo");
      tbInvoiceNo.ReadOnly = true;
      tbCustomerOrderNo = NewTextBox("tbCustomerOrderNo");
      tbCustomerRegNo = NewTextBox("tbCustomerRegNo");
      tbInspector = NewTextBox("tbInspector");
      tbDesc = NewTextBox("tbDesc");
      tbPartNo = NewTextBox("tbPartNo");
      tbSerialNo = NewTextBox("tbSerialNo");
      tbCellYear = NewTextBox("tbCellYear");
      tbConstNo = NewTextBox("tbConstNo");
      tbManufacturer = NewTextBox("tbManufacturer");
      tbNetPrice = NewTextBox("tbNetPrice");
      tbNetPrice.TextAlign = HorizontalAlignment.Right;
      tbProblems = NewTextBox("tbProblems");
      tbProblems.Multiline = true;
      tbProblems.Height = 60;
      tbResults = NewTextBox("tbResults");
      tbResults.Multiline = true;
      tbResults.Height = 60;

      TableLayoutPanel tlp = NewFieldTable(DockStyle.Top);
      AddRow(tlp, "WO No:", tbWONo, "Entry Date:", dtEntryDate);
      AddRow(tlp, "Customer:", cbCustomers, "Status:", cbWOStatus);
      AddRow(tlp, "Customer Order No:", tbCustomerOrderNo, "Customer Reg No:", tbCustomerRegNo);
      AddRow(tlp, "Description:", tbDesc, "Invoice No:", tbInvoiceNo);
      AddRow(tlp, "Part No:", tbPartNo, "Serial No:", tbSerialNo);
      AddRow(tlp, "Cell Year:", tbCellYear, "Const No:", tbConstNo);
      AddRow(tlp, "Manufacturer:", tbManufacturer, "Net Price:", tbNetPrice);
      AddRow(tlp, "Inspector:", tbInspector, null, null);
      AddRow(tlp, "Problems:", tbProblems, "Results:", tbResults);

      dgvWOItems = new DataGridView
      {
        Name = "dgvWOItems",
        Dock = DockStyle.Fill,
        AutoGenerateColumns = false,
        AllowUserToAddRows = false,
        AllowUserToDeleteRows = true,
        AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
      };
      dgvWOItems.Columns.Add(new DataGridViewTextBoxColumn { Name = "Item", DataPropertyName = "Item", HeaderText = "Item", FillWeight = 300 });
      DataGridViewTextBoxColumn colNetPrice = new DataGridViewTextBoxColumn { Name = "NetPrice", DataPropertyName = "NetPrice", HeaderText = "Net Price", ValueType = typeof(double) };
      colNetPrice.DefaultCellStyle.Format = "N2";
      colNetPrice.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
      dgvWOItems.Columns.Add(colNetPrice);
      // A price that is no number is refused in the cell instead of raising a dialog.
      dgvWOItems.DataError += (s, e) => { e.ThrowException = false; };

      FlowLayoutPanel flp = NewOKCancelBar(bnOK_Click, out bnOK, out bnCancel);
      bnDeleteItem = new Button { Name = "bnDeleteItem", Text = "Delete Item", Width = 90 };
      bnDeleteItem.Click += bnDeleteItem_Click;
      bnAddItem = new Button { Name = "bnAddItem", Text = "Add Item", Width = 90 };
      bnAddItem.Click += bnAddItem_Click;
      flp.Controls.Add(bnDeleteItem);
      flp.Controls.Add(bnAddItem);

      Label lbItems = new Label { Text = "Items:", Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(6, 0, 0, 0) };
      Controls.Add(dgvWOItems);
      Controls.Add(lbItems);
      Controls.Add(tlp);
      Controls.Add(flp);

      CancelButton = bnCancel;
      ClientSize = new Size(760, 560);
      MinimizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Load += frmAddEditWO_Load;
    }

    private static TextBox NewTextBox(string szName)
    {
      return new TextBox { Name = szName };
    }

    /// <summary>A table of two label and field pairs a row, filled by AddRow.</summary>
    internal static TableLayoutPanel NewFieldTable(DockStyle dock)
    {
      TableLayoutPanel tlp = new TableLayoutPanel { Dock = dock, AutoSize = true, ColumnCount = 4, Padding = new Padding(6) };
      tlp.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
      tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
      tlp.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
      tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
      return tlp;
    }

    /// <summary>A dialog's OK button, which runs the handler, and Cancel, right-aligned in a bar docked at the bottom.</summary>
    internal static FlowLayoutPanel NewOKCancelBar(EventHandler bnOK_Click, out Button bnOK, out Button bnCancel)
    {
      bnOK = new Button { Name = "bnOK", Text = "OK" };
      bnOK.Click += bnOK_Click;
      bnCancel = new Button { Name = "bnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
      FlowLayoutPanel flp = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
      flp.Controls.Add(bnCancel);
      flp.Controls.Add(bnOK);
      return flp;
    }

    internal static void AddRow(TableLayoutPanel tlp, string szLabel1, Control ctl1, string szLabel2, Control ctl2)
    {
      int r = tlp.RowCount++;
      tlp.Controls.Add(new Label { Text = szLabel1, AutoSize = true, Anchor = AnchorStyles.Left }, 0, r);
      ctl1.Dock = DockStyle.Fill;
      tlp.Controls.Add(ctl1, 1, r);
      if (ctl2 != null)
      {
        tlp.Controls.Add(new Label { Text = szLabel2, AutoSize = true, Anchor = AnchorStyles.Left }, 2, r);
        ctl2.Dock = DockStyle.Fill;
        tlp.Controls.Add(ctl2, 3, r);
      }
    }
  }
}
