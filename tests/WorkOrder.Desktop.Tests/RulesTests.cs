/*
 * Checks the numbers a fresh database hands out next: the current year plus 0000 when that year
 * has none yet, otherwise that year's highest plus one.
 */
using System;
using Xunit;

namespace WorkOrder.Desktop.Tests
{
  /// <summary>
  /// The numbering rules that adding a work order or an invoice rests on.
  /// </summary>
  public class RulesTests
  {
    [Fact]
    public void NextNumbers_AreThisYearsHighestPlusOneOrTheYearsFirst()
    {
      int iYear = DateTime.Today.Year;
      clsSQLiteDB objDB = new clsSQLiteDB(null) { m_tDBPath = DesktopApp.NewDB() };
      Assert.Equal(iYear + "0000", objDB.GetNextWONo());
      Assert.Equal(iYear + "0000", objDB.GetNextInvNo());

      // Other years' numbers are ignored. Year plus 0041 is this year's highest, so the next
      // number is year plus 0042.
      DesktopApp.Exec(objDB.m_tDBPath,
        "INSERT INTO tblWOs (WONo) VALUES ('" + iYear + "0041'), ('" + iYear + "0009'), ('" + (iYear - 1) + "9999'), ('" + (iYear + 1) + "0001');" +
        "INSERT INTO tblInvoices (InvoiceNo) VALUES ('" + iYear + "0107'), ('" + (iYear - 1) + "0500')");

      Assert.Equal(iYear + "0042", objDB.GetNextWONo());
      Assert.Equal(iYear + "0108", objDB.GetNextInvNo());
    }
  }
}
