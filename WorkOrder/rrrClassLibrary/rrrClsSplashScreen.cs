using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace rrrClassLibrary
{
  /// <summary>
  /// The splash screen, shown at start for at least the given seconds and until the program says
  /// it is ready, then closed with SplashClosed; and the About box, which shows the same.
  /// </summary>
  public class rrrClsSplashScreen
  {
    public delegate void SplashClosedEventHandler();
    public event SplashClosedEventHandler SplashClosed;

    private Form m_frmSplash;
    private Timer m_tmrSplash;
    private bool m_bReady;
    private bool m_bTimeUp;

    public void ShowSplash(Form frmOwner, string tProduct, string tVersion, string tText, string tImagePath, int iSeconds)
    {
      m_frmSplash = BuildForm(tProduct, tVersion, tText, tImagePath);
      m_frmSplash.FormBorderStyle = FormBorderStyle.FixedSingle;
      m_frmSplash.ControlBox = false;
      m_frmSplash.StartPosition = FormStartPosition.CenterScreen;
      m_frmSplash.TopMost = true;
      m_frmSplash.Show();

      // Zero or negative seconds become one second; 3 seconds gives an Interval of 3000 ms.
      m_tmrSplash = new Timer { Interval = Math.Max(1, iSeconds) * 1000 };
      m_tmrSplash.Tick += (s, e) => { m_bTimeUp = true; CloseWhenDone(); };
      m_tmrSplash.Start();
    }

    public void MainProgramIsReady()
    {
      m_bReady = true;
      CloseWhenDone();
    }

    private void CloseWhenDone()
    {
      // The null check turns any call after closing into a no-op, so SplashClosed is raised once
      // per shown splash.
      if (!m_bReady || !m_bTimeUp || m_frmSplash == null)
        return;

      m_tmrSplash.Stop();
      m_tmrSplash.Dispose();
      m_frmSplash.Close();
      m_frmSplash.Dispose();
      m_frmSplash = null;

      // Raised after the form is disposed and the field cleared, so handlers find no splash left
      // open.
      SplashClosed?.Invoke();
    }

    public void ShowAbout(Form frmOwner, string tProduct, string tVersion, string tText, string tImagePath)
    {
      using (Form frm = BuildForm(tProduct, tVersion, tText, tImagePath))
      {
        frm.Text = "About " + tProduct;
        frm.FormBorderStyle = FormBorderStyle.FixedDialog;
        frm.StartPosition = FormStartPosition.CenterParent;
        frm.MinimizeBox = false;
        frm.MaximizeBox = false;
        frm.ShowInTaskbar = false;
        Button bnOK = new Button { Name = "bnOK", Text = "OK", DialogResult = DialogResult.OK };
        // With the 420 by 240 client area and the default 75 by 23 button, this puts OK at (333,
        // 205).
        bnOK.Location = new Point(frm.ClientSize.Width - bnOK.Width - 12, frm.ClientSize.Height - bnOK.Height - 12);
        frm.Controls.Add(bnOK);
        // OK is both the accept and the cancel button, so Enter and Esc both close the dialog.
        frm.AcceptButton = bnOK;
        frm.CancelButton = bnOK;
        frm.ShowDialog(frmOwner);
      }
    }

    internal static Form BuildForm(string tProduct, string tVersion, string tText, string tImagePath)
    {
      Form frm = new Form { ClientSize = new Size(420, 240), ShowInTaskbar = false, Text = tProduct };
      PictureBox pb = new PictureBox { Location = new Point(12, 12), Size = new Size(128, 128), SizeMode = PictureBoxSizeMode.Zoom };
      // A missing image leaves the picture box empty; a null or empty path counts as missing.
      if (File.Exists(tImagePath))
        pb.Image = Image.FromFile(tImagePath);
      // The text column starts at 152, which is the 12 margin plus the 128 picture plus a 12 gap.
      Label lbProduct = new Label { Name = "lbProduct", Text = tProduct, Location = new Point(152, 12), AutoSize = true, Font = new Font(frm.Font.FontFamily, 14f, FontStyle.Bold) };
      Label lbVersion = new Label { Name = "lbVersion", Text = "Version " + tVersion, Location = new Point(152, 44), AutoSize = true };
      Label lbText = new Label { Name = "lbText", Text = tText, Location = new Point(152, 72), Size = new Size(256, 110) };
      frm.Controls.AddRange(new Control[] { pb, lbProduct, lbVersion, lbText });
      return frm;
    }
  }
}
