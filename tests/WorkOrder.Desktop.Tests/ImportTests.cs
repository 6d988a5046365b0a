using System;
using System.IO;
using Xunit;

namespace WorkOrder.Desktop.Tests
{
  /// <summary>File > Import Database from the program's start, on a file that is not an Access database.</summary>
  public class ImportTests
  {
    /// <summary>Chooses File > Import Database on that file and answers the error it ends in.</summary>
    private static void ImportNotAccessFile(DesktopApp app)
    {
      string szFile = Path.Combine(DesktopApp.Root, Guid.NewGuid().ToString("N") + ".mdb");
      File.WriteAllText(szFile, "not an Access database");
      app.ExpectFile("Import WorkOrder file", szFile);
      app.Expect("Error Importing Database", "OK");
      app.Click("importDatabaseToolStripMenuItem");
      Assert.StartsWith("Error Importing Database: Error in ImportAccessDB", app.Answered[app.Answered.Count - 1]);
    }

    [Fact]
    public void Import_OfAFileThatIsNotAnAccessDatabase_EndsInTheErrorMessage_AndTheProgramRuns()
    {
      DesktopApp.Run(app =>
      {
        string szDB = Forms.Start(app, Forms.WO(1, "20250201", "New", 1, "Acme Ltd", 5, "Kept item", "1"));
        ImportNotAccessFile(app);
        // Nothing of the failed import stays behind to end the process when it is finalized.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        Assert.Equal(1L, DesktopApp.Query(szDB, "SELECT COUNT(*) FROM tblWOItems").Rows[0][0]);
        app.Click("refreshToolStripMenuItem");
        Assert.Equal(new[] { "20250201" }, DesktopApp.Column(app.WOs, "WONo"));
      });
    }

    [Fact]
    public void Import_WithNoMinimizerDatabaseLinked_FailsBeforeTheTransaction_WithItsOwnError()
    {
      DesktopApp.Run(app =>
      {
        app.StartOnNewDB();
        ImportNotAccessFile(app);
      });
    }
  }
}
