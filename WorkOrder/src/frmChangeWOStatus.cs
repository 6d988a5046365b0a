/*
 * A fixed-size dialog that closes with OK or Cancel from its buttons, Enter or Esc, and offers the
 * frmAddEditWO.WOStatuses list with the first entry preselected.
 */
using System;
using System.Windows.Forms;

namespace WorkOrder
{
  /// <summary>
  /// Picks the status to give the selected work orders (frmMain.cmiChangeWOStatus_Click).
  /// frmMain sets m_bIsSelWOsInvd when the selection holds invoiced work orders, and the dialog
  /// says so before the change is made.
  /// </summary>
  public partial class frmChangeWOStatus : Form
  {
    /// <summary>
    /// Read only once, when the form loads, to decide whether the red warning shows.
    /// </summary>
    public bool m_bIsSelWOsInvd = false;
    public ComboBox cbWOStatus;
    private Label lbStatus;
    private Label lbInvoiced;
    private Button bnOK;
    private Button bnCancel;

    public frmChangeWOStatus()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      lbStatus = new Label { Text = "Status:", AutoSize = true, Left = 12, Top = 16 };
      cbWOStatus = new ComboBox { Name = "cbWOStatus", Left = 70, Top = 12, Width = 160, DropDownStyle = ComboBoxStyle.DropDownList };
      cbWOStatus.Items.AddRange(frmAddEditWO.WOStatuses);
      cbWOStatus.SelectedIndex = 0;
      lbInvoiced = new Label { Text = "Some selected work orders are invoiced.", AutoSize = true, Left = 12, Top = 44, ForeColor = System.Drawing.Color.Red, Visible = false };
      bnOK = new Button { Name = "bnOK", Text = "OK", Left = 74, Top = 70, DialogResult = DialogResult.OK };
      bnCancel = new Button { Name = "bnCancel", Text = "Cancel", Left = 155, Top = 70, DialogResult = DialogResult.Cancel };

      Controls.AddRange(new Control[] { lbStatus, cbWOStatus, lbInvoiced, bnOK, bnCancel });
      AcceptButton = bnOK;
      CancelButton = bnCancel;
      ClientSize = new System.Drawing.Size(250, 105);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Text = "Change Work Order Status";
      Load += (s, e) => lbInvoiced.Visible = m_bIsSelWOsInvd;
    }
  }
}
