using System;
using System.IO;
using System.Windows.Forms;

namespace WorkOrder
{
  static class Program
  {
    [STAThread]
    static void Main()
    {
      // frmMain opens its Content files by paths relative to the program folder.
      Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new frmMain());
    }
  }
}
