using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using WorkOrder;

namespace System.Runtime.CompilerServices
{
  [AttributeUsage(AttributeTargets.Method, Inherited = false)]
  internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace WorkOrder.Desktop.Tests
{
  /// <summary>
  /// The program as its user runs it: a real frmMain, shown on a UI thread of its own, with the
  /// registry (HKCU) in a folder of the tests' own. The dialogs it opens are answered as a user
  /// would, by their caption; a dialog nobody expected is recorded and closed, and fails the test.
  /// </summary>
  public sealed class DesktopApp : IDisposable
  {
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "workorder-desk-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Mono keeps HKCU under $HOME/.mono/registry and fixes that folder on first use: point it at the
    /// tests' folder before anything reads the registry.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Init()
    {
      // The program finds License.rtf beside itself (Application.StartupPath, from the command
      // line): make the command line say the program, as its own start would.
      mono_runtime_set_main_args(1, new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WorkOrder.Desktop.exe") });

      Directory.CreateDirectory(Root);
      AppDomain.CurrentDomain.DomainUnload += (s, e) => { try { Directory.Delete(Root, true); } catch { } };
      typeof(RegistryKey).Assembly.GetType("Microsoft.Win32.KeyHandler")
                         ?.GetField("user_store", BindingFlags.NonPublic | BindingFlags.Static)
                         ?.SetValue(null, Path.Combine(Root, "registry"));
    }

    [DllImport("__Internal")]
    private static extern int mono_runtime_set_main_args(int argc, string[] argv);

    public frmMain Main;
    public readonly List<string> Answered = new List<string>();   // "caption: message" of each dialog answered
    public readonly List<string> Unexpected = new List<string>();
    public readonly List<string> Shown = new List<string>();      // captions of the other windows seen
    private readonly List<KeyValuePair<string, Action<Form>>> m_colAnswers = new List<KeyValuePair<string, Action<Form>>>();
    private readonly HashSet<Form> m_colSeen = new HashSet<Form>();
    private readonly System.Windows.Forms.Timer m_tmr = new System.Windows.Forms.Timer { Interval = 50 };

    /// <summary>Runs a test on a fresh STA thread, with the program's registry keys cleared.</summary>
    public static void Run(Action<DesktopApp> test)
    {
      Exception error = null;
      Thread t = new Thread(() =>
      {
        try
        {
          Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
          Registry.CurrentUser.DeleteSubKeyTree(@"Software\WorkOrder", false);
          Registry.CurrentUser.DeleteSubKeyTree(@"Software\Minimizer", false);
          DesktopApp app = new DesktopApp();
          try { test(app); }
          catch (Exception e) { error = e; }
          try { app.Dispose(); }
          catch (Exception e) { error = error ?? e; }
        }
        catch (Exception e) { error = error ?? e; }
      });
      t.SetApartmentState(ApartmentState.STA);
      t.Start();
      if (!t.Join(TimeSpan.FromMinutes(2)))
        throw new TimeoutException("The UI thread did not finish.");
      if (error != null)
        ExceptionDispatchInfo.Capture(error).Throw();
    }

    private DesktopApp()
    {
      m_tmr.Tick += Tick;
      m_tmr.Start();
    }

    /// <summary>Starts frmMain and waits until the splash has closed and its dialogs are answered.</summary>
    public void Start(bool bAgreementAsked = true, bool bMinimizerLinked = false)
    {
      if (bAgreementAsked)
        Expect("License Agreement", "bnAccept");
      if (!bMinimizerLinked)
        Expect("Minimizer Database Not Found", "OK");
      Main = new frmMain();
      // Runs after frmMain's own Load, which shows the splash.
      Main.Load += (s, e) => Shown.AddRange(Others().Select(f => f.Text).Except(Shown));
      Main.Show();
      WaitFor(() => m_colAnswers.Count == 0 && Others().Length == 0, "the start to finish");
      Pump(300);
    }

    /// <summary>Starts frmMain on a new database holding these rows, named in the registry as the last one used.</summary>
    public string StartOnNewDB(params string[] aSql)
    {
      string szPath = NewDB(aSql);
      SetReg("Database", szPath);
      Start();
      return szPath;
    }

    /// <summary>Closes frmMain as the user does (its settings are saved then).</summary>
    public void Close()
    {
      Main.Close();
      Pump(100);
      Main.Dispose();
      Main = null;
    }

    public void Dispose()
    {
      if (Main != null)
        Close();
      m_tmr.Dispose();
      if (Unexpected.Count > 0 || m_colAnswers.Count > 0)
        throw new InvalidOperationException("Dialogs not expected: [" + string.Join(" | ", Unexpected) + "]; not shown: [" + string.Join(", ", m_colAnswers.Select(a => a.Key)) + "]");
    }

    public void Expect(string szCaption, Action<Form> act)
    {
      m_colAnswers.Add(new KeyValuePair<string, Action<Form>>(szCaption, act));
    }

    public void Expect(string szCaption, string szButton)
    {
      Expect(szCaption, f => Press(f, szButton));
    }

    /// <summary>Answers a file dialog with this path, as typed into its file name box.</summary>
    public void ExpectFile(string szCaption, string szPath)
    {
      Expect(szCaption, f =>
      {
        ComboBox cb = All(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
        cb.Text = szPath;
        Press(f, f.Text.StartsWith("Save") ? "Save" : "Open");
      });
    }

    private Form[] Others()
    {
      return Application.OpenForms.Cast<Form>().Where(f => f != Main && f.Visible).ToArray();
    }

    private void Tick(object sender, EventArgs e)
    {
      foreach (Form f in Others())
      {
        if (!Shown.Contains(f.Text))
          Shown.Add(f.Text);
        if (!f.Modal || m_colSeen.Contains(f))
          continue;
        m_colSeen.Add(f);
        FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
        string szSeen = f.Text + ": " + (fi != null ? (string)fi.GetValue(f) : "");
        int i = m_colAnswers.FindIndex(a => a.Key == f.Text);
        if (i < 0)
        {
          Unexpected.Add(szSeen);
          f.Close();
          continue;
        }
        Action<Form> act = m_colAnswers[i].Value;
        m_colAnswers.RemoveAt(i);
        Answered.Add(szSeen);
        act(f);
      }
    }

    public static IEnumerable<Control> All(Control c)
    {
      foreach (Control k in c.Controls)
      {
        yield return k;
        foreach (Control kk in All(k))
          yield return kk;
      }
    }

    /// <summary>Presses the button of this name or text.</summary>
    public static void Press(Form f, string szButton)
    {
      All(f).OfType<Button>().First(b => b.Name == szButton || b.Text == szButton).PerformClick();
    }

    public static void Pump(int iMs)
    {
      DateTime dtEnd = DateTime.Now.AddMilliseconds(iMs);
      while (DateTime.Now < dtEnd)
      {
        Application.DoEvents();
        Thread.Sleep(10);
      }
    }

    public static void WaitFor(Func<bool> cond, string szWhat, int iMs = 20000)
    {
      DateTime dtEnd = DateTime.Now.AddMilliseconds(iMs);
      while (!cond())
      {
        if (DateTime.Now > dtEnd)
          throw new TimeoutException("Waited for " + szWhat);
        Application.DoEvents();
        Thread.Sleep(10);
      }
    }

    // ---- frmMain's parts, as the designer names them ----

    public T Get<T>(string szField)
    {
      return (T)typeof(frmMain).GetField(szField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main);
    }

    public DataGridView WOs { get { return Get<DataGridView>("dgvWOs"); } }
    public DataGridView Invoices { get { return Get<DataGridView>("dgvInvoices"); } }
    public clsSQLiteDB DB { get { return Get<clsSQLiteDB>("m_objDB"); } }

    /// <summary>Clicks a menu item, toolbar button or button of frmMain.</summary>
    public void Click(string szItem)
    {
      object o = Get<object>(szItem);
      if (o is ToolStripItem item)
      {
        if (!item.Enabled)
          throw new InvalidOperationException(szItem + " is disabled");
        item.PerformClick();
      }
      else
        ((Button)o).PerformClick();
      Pump(100);
    }

    /// <summary>Raises a protected On... event method of a control, as a key press or mouse click would.</summary>
    public static void Raise(Control c, string szMethod, EventArgs e)
    {
      c.GetType().GetMethod(szMethod, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
      Pump(50);
    }

    /// <summary>Makes the rows whose column holds these values the selection, the first one current.</summary>
    public static void Select(DataGridView dgv, string szColumn, params object[] aValues)
    {
      DataGridViewRow[] aRows = dgv.Rows.Cast<DataGridViewRow>().Where(r => aValues.Contains(r.Cells[szColumn].Value)).ToArray();
      dgv.CurrentCell = aRows[0].Cells.Cast<DataGridViewCell>().First(c => c.Visible);
      dgv.ClearSelection();
      foreach (DataGridViewRow row in aRows)
        row.Selected = true;
    }

    public static List<string> Column(DataGridView dgv, string szColumn)
    {
      return dgv.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[szColumn].Value)).ToList();
    }

    // ---- registry and databases ----

    public static string Reg(string szName, string szKey = @"Software\WorkOrder")
    {
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(szKey))
        return key?.GetValue(szName)?.ToString();
    }

    public static void SetReg(string szName, string szValue, string szKey = @"Software\WorkOrder")
    {
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(szKey))
        key.SetValue(szName, szValue);
    }

    /// <summary>A copy of the template database, as New Database makes it, with these rows added.</summary>
    public static string NewDB(params string[] aSql)
    {
      string szPath = Path.Combine(Root, Guid.NewGuid().ToString("N") + ".wo");
      File.Copy(Path.Combine("Content", "WorkOrder.wo"), szPath);
      foreach (string szSql in aSql)
        Exec(szPath, szSql);
      return szPath;
    }

    /// <summary>A Minimizer clients database made from the schema its queries imply.</summary>
    public static string NewMinDB(string szDescription = "Minimizer")
    {
      string szPath = Path.Combine(Root, Guid.NewGuid().ToString("N") + ".min");
      Exec(szPath, "CREATE TABLE tblDBInfo (Description TEXT); INSERT INTO tblDBInfo VALUES ('" + szDescription + "');" +
        "CREATE TABLE tblClients (ID INTEGER PRIMARY KEY, Client_ID INTEGER, Type TEXT, Name TEXT, Firm TEXT, LastName TEXT, FirstName TEXT, Initial TEXT, AddressLine1 TEXT, AddressLine2 TEXT, City TEXT, StateProvince TEXT, ZipCode TEXT, Country TEXT, Phone_1_Description TEXT, Phone_1_Number TEXT, Phone_1_Extension TEXT);" +
        "INSERT INTO tblClients (ID, Type, Name) VALUES (1, 'Company', 'Acme Ltd');");
      return szPath;
    }

    public static void Exec(string szPath, string szSql)
    {
      using (SQLiteConnection cnn = new SQLiteConnection("Data Source=" + szPath))
      {
        cnn.Open();
        new SQLiteCommand(szSql, cnn).ExecuteNonQuery();
      }
    }

    public static DataTable Query(string szPath, string szSql)
    {
      using (SQLiteConnection cnn = new SQLiteConnection("Data Source=" + szPath))
      {
        DataTable dt = new DataTable();
        new SQLiteDataAdapter(szSql, cnn).Fill(dt);
        return dt;
      }
    }

    /// <summary>The query's rows, each as its values joined by "|" (NULL as "").</summary>
    public static string[] Lines(string szPath, string szSql)
    {
      return Query(szPath, szSql).Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)).ToArray();
    }
  }
}
