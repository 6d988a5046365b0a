using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace WorkOrder.Desktop.Tests
{
  /// <summary>File > Import Database, through frmMain's menu handler and its file dialog.</summary>
  [Collection("Desktop")]
  public class ImportTests : IDisposable
  {
    private readonly FormsApp m_app = new FormsApp();

    public void Dispose() { m_app.Dispose(); }

    /// <summary>Picks the file in the open file dialog (Mono's own dialog form) and presses Open.</summary>
    private static void AnswerFileDialog(Timer tmr, string szFile)
    {
      tmr.Tick += (s, e) =>
      {
        Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && x.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm");
        if (f == null)
          return;
        tmr.Stop();
        BindingFlags bf = BindingFlags.NonPublic | BindingFlags.Instance;
        object dlg = f.GetType().GetField("owner", bf).GetValue(f);
        ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", bf).GetValue(dlg)).Text = szFile;
        ((Button)typeof(FileDialog).GetField("openSaveButton", bf).GetValue(dlg)).PerformClick();
      };
      tmr.Start();
    }

    [Fact]
    public void Import_OfAFileThatIsNotAnAccessDatabase_EndsInTheErrorMessage_AndTheProgramRuns()
    {
      m_app.AddWO("20250201", "New", 1, "Acme Ltd", 5.0, "Kept item", 1.0);
      m_app.Refresh();
      string szFile = Path.Combine(m_app.Dir, "old.mdb");
      File.WriteAllText(szFile, "not an Access database");

      Dialogs dlg = new Dialogs(m_app.Main);
      using (Timer tmr = new Timer { Interval = 50 })
      using (dlg)
      {
        AnswerFileDialog(tmr, szFile);
        m_app.Menu("importDatabaseToolStripMenuItem_Click");
      }

      Assert.StartsWith("Error in ImportAccessDB", Assert.Single(dlg.Messages));
      // Nothing of the failed import stays behind to end the process when it is finalized.
      GC.Collect();
      GC.WaitForPendingFinalizers();
      Assert.Equal(1L, m_app.Scalar("SELECT COUNT(*) FROM tblWOs"));
      m_app.Refresh();
      Assert.Equal("20250201", m_app.Main.dgvWOs.Rows[0].Cells["WONo"].Value);
    }
  }
}
