/*
 * A fixed-size dialog that closes with OK or Cancel from its buttons, Enter or Esc; the caller
 * reads nudCopies, which starts at 1 and ranges from 0 to 1000.
 */
using System;
using System.Windows.Forms;

namespace WorkOrder
{
  /// <summary>
  /// Asks how many copies to make of the selected work orders (frmMain.cmiCopyWO_Click).
  /// </summary>
  public partial class frmCopyWO : Form
  {
    public NumericUpDown nudCopies;
    private Label lbCopies;
    private Button bnOK;
    private Button bnCancel;

    public frmCopyWO()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      lbCopies = new Label { Text = "Number of copies:", AutoSize = true, Left = 12, Top = 16 };
      nudCopies = new NumericUpDown { Name = "nudCopies", Left = 130, Top = 12, Width = 80, Minimum = 0, Maximum = 1000, Value = 1 };
      bnOK = new Button { Name = "bnOK", Text = "OK", Left = 54, Top = 50, DialogResult = DialogResult.OK };
      bnCancel = new Button { Name = "bnCancel", Text = "Cancel", Left = 135, Top = 50, DialogResult = DialogResult.Cancel };

      Controls.AddRange(new Control[] { lbCopies, nudCopies, bnOK, bnCancel });
      AcceptButton = bnOK;
      CancelButton = bnCancel;
      ClientSize = new System.Drawing.Size(230, 85);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Text = "Copy Work Order";
    }
  }
}
