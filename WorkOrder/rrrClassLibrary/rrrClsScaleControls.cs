using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace rrrClassLibrary
{
  /// <summary>
  /// Scales the font of a group of controls together, between their starting size and a limit,
  /// through a small dialog; the chosen size is kept in the registry when asked to.
  /// </summary>
  public class rrrClsScaleControls
  {
    private string m_tRegKey;
    private string m_tRegValue;
    private float m_fMinSize;
    private float m_fMaxSize;
    private bool m_bSaveSetting;
    private Control[] m_aControls;

    public rrrClsScaleControls(string tRegKey, string tRegValue, float fCurSize, float fMaxSize, bool bSaveSetting, params Control[] aControls)
    {
      m_tRegKey = tRegKey;
      m_tRegValue = tRegValue;
      m_fMinSize = fCurSize;
      m_fMaxSize = fMaxSize;
      m_bSaveSetting = bSaveSetting;
      m_aControls = aControls;

      float fSaved;
      string tSaved = rrrClsMiscellaneous.GetRegistryValue(tRegKey, tRegValue, null);
      if (bSaveSetting && float.TryParse(tSaved, NumberStyles.Float, CultureInfo.InvariantCulture, out fSaved))
        Scale(fSaved);
    }

    private float FontSize
    {
      get { return m_aControls[0].Font.Size; }
    }

    private void Scale(float fSize)
    {
      fSize = Math.Max(m_fMinSize, Math.Min(m_fMaxSize, fSize));
      foreach (Control ctl in m_aControls)
        ctl.Font = new Font(ctl.Font.FontFamily, fSize, ctl.Font.Style);
    }

    public void ShowScaleDialogBox(Form frmOwner)
    {
      using (Form frm = new Form())
      {
        frm.Text = "Scale";
        frm.FormBorderStyle = FormBorderStyle.FixedDialog;
        frm.StartPosition = FormStartPosition.CenterParent;
        frm.MinimizeBox = false;
        frm.MaximizeBox = false;
        frm.ShowInTaskbar = false;
        frm.ClientSize = new Size(240, 90);

        Label lb = new Label { Text = "Font size:", Location = new Point(12, 16), AutoSize = true };
        NumericUpDown nud = new NumericUpDown
        {
          Name = "nudSize",
          Location = new Point(100, 12),
          Width = 80,
          DecimalPlaces = 1,
          Increment = 0.5m,
          Minimum = (decimal)m_fMinSize,
          Maximum = (decimal)m_fMaxSize,
          Value = (decimal)Math.Max(m_fMinSize, Math.Min(m_fMaxSize, FontSize))
        };
        Button bnOK = new Button { Name = "bnOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(70, 52) };
        Button bnCancel = new Button { Name = "bnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(155, 52) };
        frm.Controls.AddRange(new Control[] { lb, nud, bnOK, bnCancel });
        frm.AcceptButton = bnOK;
        frm.CancelButton = bnCancel;

        if (frm.ShowDialog(frmOwner) != DialogResult.OK)
          return;

        Scale((float)nud.Value);
        if (m_bSaveSetting)
          rrrClsMiscellaneous.SetRegistryValue(m_tRegKey, m_tRegValue, FontSize.ToString(CultureInfo.InvariantCulture));
      }
    }
  }
}
