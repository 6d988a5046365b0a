/*
 * Runs the main window of a work order and invoice program backed by SQLite files. Two grids, one
 * per tab, are filled from m_objDB; the File menu commands create, attach, close or import a
 * database, and each repopulates both grids. A second database held in m_objDBMin is located at
 * startup or through LinkToMinimizerDB and is passed to the add, edit and import dialogs. After
 * any change of row, selection or row count, the helper events rerun UpdateMenuItems, which
 * enables or hides the toolbar and context-menu commands for the visible tab. Window placement,
 * grid columns and grid colours go to the registry on close and are read back at load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SQLite;
using System.IO;
using System.Deployment.Application;
using rrrClassLibrary;
using System.Linq;
using System.Data;
using Hashtable = System.Collections.Hashtable;

namespace WorkOrder
{
  public partial class frmMain : Form
  {
    /// <summary>
    /// Icons keyed by name, loaded in frmMain_Load from the Content\TypeIcons folder. The
    /// cell-painting handlers read the keys "Proceed", "WorkOrder", "Invoice" and "Void" from it,
    /// so it must be filled before either grid paints a row.
    /// </summary>
    private Hashtable m_colIcons;
    /// <summary>
    /// One text highlighter per grid, built in the constructor around that grid.
    /// </summary>
    rrrClassLibrary.rrrClsDataGridViewTextHighlighter dgvWOsHighlight;
    rrrClassLibrary.rrrClsDataGridViewTextHighlighter dgvInvoicesHighlight;
    /// <summary>
    /// Right-click column menus; each is built from a list of the columns a user may show or hide.
    /// </summary>
    rrrClassLibrary.rrrClsDataGridViewColumnVisibilityMenu cmDGVWOsVisibility;
    rrrClassLibrary.rrrClsDataGridViewColumnVisibilityMenu cmDGVInvoicesVisibility;
    /// <summary>
    /// Messages drawn over a grid: the Null pair asks for a database, and the Empty pair asks the
    /// user to add a first record.
    /// </summary>
    rrrClassLibrary.rrrClsDataGridViewMessage dgvWONull;
    rrrClassLibrary.rrrClsDataGridViewMessage dgvWOEmpty;
    rrrClassLibrary.rrrClsDataGridViewMessage dgvInvoiceNull;
    rrrClassLibrary.rrrClsDataGridViewMessage dgvInvoiceEmpty;
    /// <summary>
    /// Helpers that raise current-row, selected-count and displayed-count events for one grid; all
    /// of their handlers end in UpdateMenuItems.
    /// </summary>
    rrrClassLibrary.rrrClsDataGridViewStatusEvents dgvWOStatus;
    rrrClassLibrary.rrrClsDataGridViewStatusEvents dgvInvoiceStatus;
    /// <summary>
    /// Scales the status and quick-filter controls on both tabs; the two scale buttons both open
    /// its dialog.
    /// </summary>
    rrrClassLibrary.rrrClsScaleControls objScaleControls;

    /// <summary>
    /// Hover hints on each grid; their text and pop-up delay are set in frmMain_Load.
    /// </summary>
    private ToolTip m_ttdgvWOs = new ToolTip();
    private ToolTip m_ttdgvInvoices = new ToolTip();

    /// <summary>
    /// The open work order database. Its m_tDBPath is null when no usable startup file was found
    /// and "" after CloseDatabase; both count as no database.
    /// </summary>
    private clsSQLiteDB m_objDB;
    /// <summary>
    /// The linked second database. Its m_tDBPath stays null until a valid file is found at startup
    /// or chosen by LinkToMinimizerDB.
    /// </summary>
    private clsSQLiteDBMin m_objDBMin;

    /// <summary>
    /// True once a key has been pressed in cbWOStatus and until it loses focus, so selection
    /// changes made with the keyboard leave focus in the combo box.
    /// </summary>
    private bool m_bcbWOStatus_PreviewKeyDown = false;

    public frmMain()
    {
      InitializeComponent();
      // Mono sizes an AutoSize ToolStripPanel as if its strips stood in one row, so the toolbar
      // row vanished whenever it fitted beside the menu: the panel's own rows give its height.
      toolStripContainer1.TopToolStripPanel.AutoSize = false;

      // The invoice highlighter is given the invoice filter box below; the work order highlighter
      // gets no filter box.
      dgvWOsHighlight = new rrrClsDataGridViewTextHighlighter(dgvWOs, true);
      dgvInvoicesHighlight = new rrrClsDataGridViewTextHighlighter(dgvInvoices, true);
      // The invoice filter is applied in the query that fills the grid, from this text box.
      dgvInvoicesHighlight.FilterTextBox = tbQuickFilterInvoices;
      // The list leaves out IconType, ID and fkInvoiceID, so the icon column and the hidden key
      // columns cannot be switched on from this menu.
      cmDGVWOsVisibility = new rrrClsDataGridViewColumnVisibilityMenu(
                                dgvWOs,
                                new string[] {"WONo", "EntryDate", "Status", "Customer", "Description", "PartNo", "SerialNo", "CustomerOrderNo", "CustomerRegNo", "InvoiceNo"});
      cmDGVInvoicesVisibility = new rrrClsDataGridViewColumnVisibilityMenu(
                                dgvInvoices,
                                new string[] { "InvoiceNumber", "InvoiceDate", "InvoiceStatus", "DateShipped", "ShippedVia", "ShippedTo", "SoldTo" });

      // The images load from a relative Content path, which resolves against the current working
      // directory; Image.FromFile throws if the file is missing, and nothing in the constructor
      // catches it.
      dgvWONull = new rrrClsDataGridViewMessage(dgvWOs, "Select 'New' or 'Connect' Database.", Image.FromFile(Path.Combine("Content", "Database_add.ico")), enMsgType.Null);
      dgvWOEmpty = new rrrClsDataGridViewMessage(dgvWOs, "Right Mouse Click to 'Add' a Work Order.", Image.FromFile(Path.Combine("Content", "mouse-select-right-icon (1).png")), enMsgType.Empty);
      dgvInvoiceNull = new rrrClsDataGridViewMessage(dgvInvoices, "Select 'New' or 'Connect' Database.", Image.FromFile(Path.Combine("Content", "Database_add.ico")), enMsgType.Null);
      dgvInvoiceEmpty = new rrrClsDataGridViewMessage(dgvInvoices, "Right Mouse Click to 'Add' an Invoice.", Image.FromFile(Path.Combine("Content", "mouse-select-right-icon (1).png")), enMsgType.Empty);

      // Each grid's three events drive the same menu refresh; the displayed-count handlers also
      // write the row count into the status strip.
      dgvWOStatus = new rrrClsDataGridViewStatusEvents(dgvWOs);
      dgvWOStatus.CurrentRowChanged += DgvWOStatus_CurrentRowChanged;
      dgvWOStatus.RowCountSelectedChanged += DgvWOStatus_RowCountSelectedChanged;
      dgvWOStatus.RowCountDisplayedChanged += DgvWOStatus_RowCountDisplayedChanged;
      dgvInvoiceStatus = new rrrClsDataGridViewStatusEvents(dgvInvoices);
      dgvInvoiceStatus.CurrentRowChanged += DgvInvoiceStatus_CurrentRowChanged;
      dgvInvoiceStatus.RowCountSelectedChanged += DgvInvoiceStatus_RowCountSelectedChanged;
      dgvInvoiceStatus.RowCountDisplayedChanged += DgvInvoiceStatus_RowCountDisplayedChanged;

      // The items are added here in code, so their order is the order the drop-down shows; index
      // 0, "All", is the default chosen below.
      this.cbWOStatus.Items.AddRange(new object[] {
            "All",
            "InProcess",
            "Proceed",
            "Pending",
            "Complete",
            "New",
            "Rebuilt",
            "Cores",
            "Unrepairable",
            "8 Hole",
            "7 Hole",
            "Oval",
            "SRound",
            "STD Prim",
            "LR Prim",
            "Auxiliary",
            "Bladder Cap",
            "Wet Cap",
            "Destroyed"});

      // Raises SelectedIndexChanged. ApplyWOFilter returns at once because no DataSource is set
      // yet, and the handler then moves focus to dgvWOs.
      cbWOStatus.SelectedIndex = 0;

      // The scale is saved under Software\WorkOrder as QuickFiltersScale, taking the current
      // filter box font size as its base; the controls listed after the flag are the ones it
      // resizes.
      this.objScaleControls = new rrrClsScaleControls("Software\\WorkOrder",
                                                      "QuickFiltersScale",
                                                      tbQuickFilterWOs.Font.Size,
                                                      14.0f,
                                                      true,
                                                      lbWOStatus,
                                                      cbWOStatus,
                                                      lbQuickFilterWO,
                                                      tbQuickFilterWOs,
                                                      lbQuickFilterInvoices,
                                                      tbQuickFilterInvoices);

    }

    /// <summary>
    /// Load order matters: screen settings are restored first, the splash is shown, icons and
    /// tooltips are set up, and then m_objDB must exist before GetStartupDB, which calls
    /// m_objDB.IsWODB.
    /// </summary>
    private void frmMain_Load(object sender, EventArgs e)
    {
      rrrClsSplashScreen objSplash = null;

      try
      {
        // Restores window placement, column layout and colours before any grid is filled.
        GetScreenSettings();

        objSplash = new rrrClsSplashScreen();
        // The agreement, the release notes and the missing-database warning are shown only from
        // SplashClosed, after the splash has gone.
        objSplash.SplashClosed += m_ObjSplash_SplashClosed;

        objSplash.ShowSplash(this,
                                Application.ProductName,
                                Application.ProductVersion,
                                "Website:\n" + "https://workorder.vendor.example" +
                                    "\n\n" + "Contact:" + "\n" + "mailto:contact@vendor.example",
                                Path.Combine("Content", "zalvivel.png"),
                                3);
        // Must be loaded before the grids are populated below, because painting their icon cells
        // reads this table.
        m_colIcons = rrrClsMiscellaneous.GetTypeIcons(Path.Combine("Content", "TypeIcons"));

        m_ttdgvWOs.AutoPopDelay = 2000;
        m_ttdgvWOs.SetToolTip(dgvWOs, "Right Mouse Click to Add, Edit or Delete.");
        m_ttdgvInvoices.AutoPopDelay = 2000;
        m_ttdgvInvoices.SetToolTip(dgvInvoices, "Right Mouse Click to Add, View, Void or Delete.");

        // The form is passed in here. The path is set only if the registry entry points to an
        // existing file that IsWODB accepts, so with no valid startup file both grids stay without
        // a DataSource.
        m_objDB = new clsSQLiteDB(this);
        m_objDB.m_tDBPath = GetStartupDB();
        if (m_objDB.m_tDBPath != null)
        {
          // The title shows the full path of the open database; CloseDatabase resets it.
          this.Text = "Work Order - " + m_objDB.m_tDBPath;
          m_objDB.PopulateWorkOrders(dgvWOs);
          m_objDB.PopulateInvoices(dgvInvoices);
        }

        // Created after the work order grids are filled. GetStartupClientsDB uses this object to
        // validate candidate files, so the order of these two lines must hold.
        m_objDBMin = new clsSQLiteDBMin();
        m_objDBMin.m_tDBPath = GetStartupClientsDB();
      }
      catch (Exception ex)
      {
        // Any startup failure is reported, and the form still opens with whatever was set up
        // before the error.
        MessageBox.Show(this, ex.Message, "Error Loading Application");
      }
      finally
      {
        // Runs on both success and failure, so the splash is always told the main window is ready.
        objSplash.MainProgramIsReady();
      }
    }

    /// <summary>
    /// Runs after the splash closes. The agreement comes first, then the release notes, then a
    /// warning if no second database was found.
    /// </summary>
    private void m_ObjSplash_SplashClosed()
    {
      bool bReleaseNotes = false;
      // Outside a network deployment the flag stays false, which is passed on to the release notes
      // screen as its last argument.
      if (ApplicationDeployment.IsNetworkDeployed)
        bReleaseNotes = ApplicationDeployment.CurrentDeployment.IsFirstRun;

      // This call passes the registry key as a third argument; the Agreement menu item calls the
      // same method without it.
      rrrClsAgreement.ShowAgreement(this, Path.Combine(Application.StartupPath, "Content", "License.rtf"), @"Software\WorkOrder");

      rrrClsReleaseNotesScreen objReleaseNote = new rrrClsReleaseNotesScreen();
      objReleaseNote.ShowReleaseNotes(this,
                                        Path.Combine("Content", "zalvivel.png"),
                                        Application.ProductName,
                                        Path.Combine("Content", "Work Order Release Notes.rtf"),
                                        bReleaseNotes);

      // m_objDBMin.m_tDBPath is null when neither registry location gave a valid file; the message
      // points the user at the Link menu item.
      if (m_objDBMin.m_tDBPath == null)
        MessageBox.Show(this, "WorkOrder is not linked to a Minimizer database.\r\nSelect 'Link' under the 'File' menu to locate and select a Minimizer database file.",
                        "Minimizer Database Not Found", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
    }

    private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
    {
      // Runs after the form has closed, so placement and grid settings are read from its final
      // state.
      SaveScreenSettings();
    }

    private void tabControl1_Selected(object sender, TabControlEventArgs e)
    {
      // Each call shows its own tab's toolbar buttons only when that tab is selected, so the
      // toolbar switches between the work order and invoice command sets.
      UpdateWOMenuItems();
      UpdateInvoiceMenuItems();
      // Mono gives the toolbar a new width only when the window is resized, and places the buttons
      // shown and hidden above only on a new layout: it takes the width its buttons need here.
      toolStrip1.Size = toolStrip1.PreferredSize;
      toolStrip1.PerformLayout();
    }

    /// <summary>
    /// Both scale buttons use this handler; the dialog resizes the controls of both tabs.
    /// </summary>
    private void bnScaleScreenWOs_Click(object sender, EventArgs e)
    {
      objScaleControls.ShowScaleDialogBox(this);
    }

    private void dgv_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
    {
    }

    private void dgv_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
    {
    }

    private void dgv_MouseEnter(object sender, EventArgs e)
    {
    }

    private void dgv_MouseLeave(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Writes placement, column settings and three colours per grid under Software\WorkOrder;
    /// GetScreenSettings reads the same value names back.
    /// </summary>
    private void SaveScreenSettings()
    {
      // A minimized form's bounds are not its restored placement, so the previously saved values
      // are kept instead.
      if (this.WindowState != FormWindowState.Minimized)
      {
        // Save positions to registry
        rrrClsMiscellaneous.SetRegistryValue(@"Software\WorkOrder", "Left", this.Left.ToString());
        rrrClsMiscellaneous.SetRegistryValue(@"Software\WorkOrder", "Top", this.Top.ToString());
        rrrClsMiscellaneous.SetRegistryValue(@"Software\WorkOrder", "Width", this.Width.ToString());
        rrrClsMiscellaneous.SetRegistryValue(@"Software\WorkOrder", "Height", this.Height.ToString());
      }

      // Column settings are stored as a Hashtable object, not as a string, and GetScreenSettings
      // casts the value back to Hashtable.
      Hashtable hstColSettings = rrrClsDataGridViewColumnSettings.GetDataGridViewColumnSettings(dgvWOs);
      rrrClsMiscellaneous.SetRegistryValue(@"Software\WorkOrder", "dgvWOsColumnSettings", hstColSettings);

      // Colours are stored as Color objects and cast back to Color on load.
      rrrClsMiscellaneous.SetRegistryValue(@"Software\WorkOrder", "dgvWOs_AltBkColor", dgvWOs.AlternatingRowsDefaultCellStyle.BackColor);
      rrrClsMiscellaneous.SetRegistryValue(@"Software\WorkOrder", "dgvWOs_SelBkColor", dgvWOs.RowsDefaultCellStyle.SelectionBackColor);
      rrrClsMiscellaneous.SetRegistryValue(@"Software\WorkOrder", "dgvWOs_SelFrColor", dgvWOs.RowsDefaultCellStyle.SelectionForeColor);

      hstColSettings = rrrClsDataGridViewColumnSettings.GetDataGridViewColumnSettings(dgvInvoices);
      rrrClsMiscellaneous.SetRegistryValue(@"Software\WorkOrder", "dgvInvoicesColumnSettings", hstColSettings);

      rrrClsMiscellaneous.SetRegistryValue(@"Software\WorkOrder", "dgvInvoices_AltBkColor", dgvInvoices.AlternatingRowsDefaultCellStyle.BackColor);
      rrrClsMiscellaneous.SetRegistryValue(@"Software\WorkOrder", "dgvInvoices_SelBkColor", dgvInvoices.RowsDefaultCellStyle.SelectionBackColor);
      rrrClsMiscellaneous.SetRegistryValue(@"Software\WorkOrder", "dgvInvoices_SelFrColor", dgvInvoices.RowsDefaultCellStyle.SelectionForeColor);
    }

    /// <summary>
    /// Placement is applied only when all four values exist. int.Parse throws on a stored value
    /// that is not an integer, and frmMain_Load's catch reports it.
    /// </summary>
    private void GetScreenSettings()
    {
      // Get settings from registry
      string szLeft = rrrClsMiscellaneous.GetRegistryValue(@"Software\WorkOrder", "Left", null);
      string szTop = rrrClsMiscellaneous.GetRegistryValue(@"Software\WorkOrder", "Top", null);
      string szWidth = rrrClsMiscellaneous.GetRegistryValue(@"Software\WorkOrder", "Width", null);
      string szHeight = rrrClsMiscellaneous.GetRegistryValue(@"Software\WorkOrder", "Height", null);

      // Any one missing value leaves the designer's CenterScreen start and default size in place.
      if (szLeft != null && szTop != null && szWidth != null && szHeight != null)
      {
        // Mono centres a CenterScreen form after Load, so the saved place is asked for explicitly.
        this.StartPosition = FormStartPosition.Manual;
        this.Left = int.Parse(szLeft);
        this.Top = int.Parse(szTop);
        this.Width = int.Parse(szWidth);
        this.Height = int.Parse(szHeight);
      }

      // With no saved entry the default is null, which is what gets passed to
      // SetDataGridViewColumnSettings.
      Hashtable hstColSettings = (Hashtable)rrrClsMiscellaneous.GetRegistryValue(@"Software\WorkOrder", "dgvWOsColumnSettings", (object)null);
      rrrClsDataGridViewColumnSettings.SetDataGridViewColumnSettings(dgvWOs, hstColSettings);

      // Each colour lookup uses the grid's current colour as its default, so a missing registry
      // value leaves that colour as it is.
      Color colSetting = (Color)rrrClsMiscellaneous.GetRegistryValue(@"Software\WorkOrder", "dgvWOs_AltBkColor", dgvWOs.AlternatingRowsDefaultCellStyle.BackColor);
      dgvWOs.AlternatingRowsDefaultCellStyle.BackColor = colSetting;
      colSetting = (Color)rrrClsMiscellaneous.GetRegistryValue(@"Software\WorkOrder", "dgvWOs_SelBkColor", dgvWOs.DefaultCellStyle.SelectionBackColor);
      dgvWOs.RowsDefaultCellStyle.SelectionBackColor = colSetting;
      colSetting = (Color)rrrClsMiscellaneous.GetRegistryValue(@"Software\WorkOrder", "dgvWOs_SelFrColor", dgvWOs.DefaultCellStyle.SelectionForeColor);
      dgvWOs.RowsDefaultCellStyle.SelectionForeColor = colSetting;

      hstColSettings = (Hashtable)rrrClsMiscellaneous.GetRegistryValue(@"Software\WorkOrder", "dgvInvoicesColumnSettings", (object)null);
      rrrClsDataGridViewColumnSettings.SetDataGridViewColumnSettings(dgvInvoices, hstColSettings);

      colSetting = (Color)rrrClsMiscellaneous.GetRegistryValue(@"Software\WorkOrder", "dgvInvoices_AltBkColor", dgvInvoices.AlternatingRowsDefaultCellStyle.BackColor);
      dgvInvoices.AlternatingRowsDefaultCellStyle.BackColor = colSetting;
      colSetting = (Color)rrrClsMiscellaneous.GetRegistryValue(@"Software\WorkOrder", "dgvInvoices_SelBkColor", dgvInvoices.DefaultCellStyle.SelectionBackColor);
      dgvInvoices.RowsDefaultCellStyle.SelectionBackColor = colSetting;
      colSetting = (Color)rrrClsMiscellaneous.GetRegistryValue(@"Software\WorkOrder", "dgvInvoices_SelFrColor", dgvInvoices.DefaultCellStyle.SelectionForeColor);
      dgvInvoices.RowsDefaultCellStyle.SelectionForeColor = colSetting;
    }

    /// <summary>
    /// File.Exists returns false for null or "", so a missing registry entry and the "" written by
    /// CloseDatabase both give null here.
    /// </summary>
    private string GetStartupDB()
    {
      string szDBPath = rrrClsMiscellaneous.GetRegistryValue(@"Software\WorkOrder", "Database", null);
      if (File.Exists(szDBPath))
      {
        if (m_objDB.IsWODB(szDBPath))
        {
          return szDBPath;
        }
      }
      return null;
    }

    /// <summary>
    /// Looks in two places in order: this program's Clients value, then the Database value under
    /// the other registry key; the first existing file that IsMinDB accepts is used.
    /// </summary>
    private string GetStartupClientsDB()
    {
      // Get from registry
      string szDBPath = rrrClsMiscellaneous.GetRegistryValue(@"Software\WorkOrder", "Clients", null);
      if (File.Exists(szDBPath))
        if (m_objDBMin.IsMinDB(szDBPath))
          return szDBPath;
      // Get from Minimizer
      szDBPath = rrrClsMiscellaneous.GetRegistryValue(@"Software\Minimizer", "Database", null);
      // Used only when the program's own Clients entry is missing or invalid; a file found here is
      // not written back to Clients.
      if (File.Exists(szDBPath))
        if (m_objDBMin.IsMinDB(szDBPath))
          return szDBPath;

      return null;
    }

    private void DgvWOStatus_CurrentRowChanged(int iRowIndex)
    {
      UpdateMenuItems();
    }

    private void DgvWOStatus_RowCountSelectedChanged(int iRowCount)
    {
      UpdateMenuItems();
    }

    /// <summary>
    /// Shows the displayed count, so a filtered grid shows how many rows pass the filter, not the
    /// total.
    /// </summary>
    private void DgvWOStatus_RowCountDisplayedChanged(int iRowCountDisplayed, int iRowCountTotal)
    {
      UpdateMenuItems();

      toolStripStatusWOsRowCount.Text = iRowCountDisplayed.ToString() + " WOs";
    }

    private void DgvInvoiceStatus_CurrentRowChanged(int iRowIndex)
    {
      UpdateMenuItems();
    }

    private void DgvInvoiceStatus_RowCountSelectedChanged(int iRowCount)
    {
      UpdateMenuItems();
    }

    private void DgvInvoiceStatus_RowCountDisplayedChanged(int iRowCountDisplayed, int iRowCountTotal)
    {
      UpdateMenuItems();

      toolStripStatusInvoicesRowCount.Text = iRowCountDisplayed.ToString() + " Invoices";
    }

    /// <summary>
    /// Returns the new file path, or null on cancel or error. The bundled Content\WorkOrder.wo
    /// template is copied to the chosen name, and that copy becomes the open database.
    /// </summary>
    private string CreateNewDatabase()
    {
      try
      {
        SaveFileDialog saveFileDialog1 = new SaveFileDialog();
        saveFileDialog1.Filter = "WorkOrder (*.wo)|*.wo" + "|All files (*.*)|*.*";
        saveFileDialog1.DefaultExt = "WorkOrder (*.wo)|*.wo";
        saveFileDialog1.FilterIndex = 0;

        if (!string.IsNullOrEmpty(m_objDB.m_tDBPath))
          saveFileDialog1.InitialDirectory = Path.GetDirectoryName(m_objDB.m_tDBPath);
        else
          saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        if (saveFileDialog1.ShowDialog(this) == DialogResult.OK)
        {
          // The copy happens before CloseDatabase, so a failed copy throws to the catch and leaves
          // the current database open. The true argument overwrites an existing file of the same
          // name.
          File.Copy(Path.Combine("Content", "WorkOrder.wo"), saveFileDialog1.FileName, true);

          // Clears the grids and writes "" to the registry; the new path is written back at the
          // end.
          CloseDatabase();

          m_objDB.m_tDBPath = saveFileDialog1.FileName;
          this.Text = "Work Order - " + m_objDB.m_tDBPath;

          // Setting Text to "All" on the drop-down list selects that item, so a status filter left
          // from the old database does not apply to the new one.
          this.cbWOStatus.Text = "All";
          this.tbQuickFilterWOs.Text = "";
          this.tbQuickFilterInvoices.Text = "";

          m_objDB.PopulateWorkOrders(dgvWOs);
          m_objDB.PopulateInvoices(dgvInvoices);

          // Stored only after both grids have loaded, so a failure during populate leaves the
          // registry at the "" written by CloseDatabase.
          rrrClsMiscellaneous.SetRegistryValue(@"Software\WorkOrder", "Database", saveFileDialog1.FileName);

          return saveFileDialog1.FileName;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, ex.Message, "Error in CreateNewDatabase", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      return null;
    }

    /// <summary>
    /// Same flow as CreateNewDatabase, except the chosen file must pass IsWODB and nothing is
    /// copied. Returns the path, or null on cancel, rejection or error.
    /// </summary>
    private string AttachToDatabase()
    {
      try
      {
        OpenFileDialog openFileDialog1 = new OpenFileDialog();
        openFileDialog1.Filter = "WorkOrder (*.wo)|*.wo" + "|All files (*.*)|*.*";
        openFileDialog1.DefaultExt = "WorkOrder (*.wo)|*.wo";
        openFileDialog1.FilterIndex = 0;

        if (!string.IsNullOrEmpty(m_objDB.m_tDBPath))
          openFileDialog1.InitialDirectory = Path.GetDirectoryName(m_objDB.m_tDBPath);
        else
          openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
        {
          // Checked before CloseDatabase, so a rejected file leaves the current database and grids
          // untouched.
          if (!m_objDB.IsWODB(openFileDialog1.FileName))
          {
            MessageBox.Show(this, "'" + openFileDialog1.FileName + "' is NOT a WorkOrder database.", "Error Attaching to Database", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return null;
          }

          CloseDatabase();

          m_objDB.m_tDBPath = openFileDialog1.FileName;
          this.Text = "Work Order - " + m_objDB.m_tDBPath;

          this.cbWOStatus.Text = "All";
          this.tbQuickFilterWOs.Text = "";
          this.tbQuickFilterInvoices.Text = "";

          m_objDB.PopulateWorkOrders(dgvWOs);
          m_objDB.PopulateInvoices(dgvInvoices);

          rrrClsMiscellaneous.SetRegistryValue(@"Software\WorkOrder", "Database", openFileDialog1.FileName);

          return openFileDialog1.FileName;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, ex.Message, "Error in AttachToDatabase", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      return null;
    }

    /// <summary>
    /// Dropping both DataSources makes UpdateMenuItems disable the database commands, and lets the
    /// grids' Null messages ask for a database.
    /// </summary>
    private void CloseDatabase()
    {
      m_objDB.m_tDBPath = "";
      this.Text = "Work Order";

      dgvWOs.DataSource = null;
      dgvInvoices.DataSource = null;

      // Writes "" as the Database value, so the next start finds no file and opens with no
      // database.
      rrrClsMiscellaneous.SetRegistryValue(@"Software\WorkOrder", "Database", m_objDB.m_tDBPath);

      this.cbWOStatus.Text = "All";
      this.tbQuickFilterWOs.Text = "";
      this.tbQuickFilterInvoices.Text = "";
    }

    private void RefreshDatabase()
    {
      m_objDB.PopulateWorkOrders(dgvWOs);
      m_objDB.PopulateInvoices(dgvInvoices);
    }

    /// <summary>
    /// Only stores a new path for m_objDBMin; neither grid is reloaded. The file must pass IsMinDB.
    /// </summary>
    private string LinkToMinimizerDB()
    {
      try
      {
        OpenFileDialog openFileDialog1 = new OpenFileDialog();
        openFileDialog1.Title = "Link to Minimizer Database";
        openFileDialog1.Filter = "Minimizer (*.min)|*.min";
        openFileDialog1.DefaultExt = "min";
        openFileDialog1.AddExtension = true;

        DialogResult result = openFileDialog1.ShowDialog(this);
        if (result == DialogResult.OK)
        {
          if (!m_objDBMin.IsMinDB(openFileDialog1.FileName))
          {
            MessageBox.Show(this, "'" + openFileDialog1.FileName + "' is NOT a Minimizer database.", "Error Attaching to Database", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return null;
          }

          m_objDBMin.m_tDBPath = openFileDialog1.FileName;

          // Saved as Clients, which GetStartupClientsDB checks before its fallback key.
          rrrClsMiscellaneous.SetRegistryValue(@"Software\WorkOrder", "Clients", openFileDialog1.FileName);

          return openFileDialog1.FileName;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, ex.Message, "Error in LinkToMinimizerDB", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      return null;
    }

    /// <summary>
    /// Imports Access .mdb or .accdb data into the open work order database. The second database's
    /// path is passed along as the third argument.
    /// </summary>
    private void ImportDatabase()
    {
      try
      {
        FileDialog objFileDialog = new OpenFileDialog();
        objFileDialog.Title = "Import WorkOrder file";
        objFileDialog.Filter = "WorkOrder Type Files (*.mdb;*.accdb)|*.mdb;*.accdb|" +
                                  "mdb files (*.mdb)" + "|*.mdb|accdb files (*.accdb)" + "|*.accdb|" +
                                  "All files (*.*)" + "|*.*";
        objFileDialog.FilterIndex = 1;

        if (objFileDialog.ShowDialog(this) == DialogResult.OK)
        {
          // The arguments are the target database path, the chosen source file and the second
          // database path, in that order.
          clsImportDB objImportDB = new clsImportDB();

          // Import WorkOrders/Invoices into this database
          objImportDB.ImportAccessDB(m_objDB.m_tDBPath, objFileDialog.FileName, m_objDBMin.m_tDBPath);

          objImportDB = null;
        }

        // These lines sit outside the dialog check, so filters are reset and both grids reloaded
        // even when the dialog is cancelled.
        this.cbWOStatus.Text = "All";
        this.tbQuickFilterWOs.Text = "";
        this.tbQuickFilterInvoices.Text = "";

        m_objDB.PopulateWorkOrders(dgvWOs);
        m_objDB.PopulateInvoices(dgvInvoices);
      }
      catch (Exception ex)
      {
        // When there is no inner exception, the ?. yields null and the concatenation adds nothing
        // after the line break.
        MessageBox.Show(this, ex.Message + "\r\n" + ex.InnerException?.Message, "Error Importing Database", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Keys the database-level commands on dgvWOs alone, since every open, close and refresh path
    /// fills or clears both grids together. The per-tab commands are then updated.
    /// </summary>
    private void UpdateMenuItems()
    {
      if (dgvWOs.DataSource != null)
      {
        this.closedbToolStripButton.Enabled = true;

        this.closeDatabaseToolStripMenuItem.Enabled = true;
        this.RefreshToolStripButton.Enabled = true;
        this.refreshToolStripMenuItem.Enabled = true;
        this.importDatabaseToolStripMenuItem.Enabled = true;
      }
      else
      {
        this.closedbToolStripButton.Enabled = false;

        this.closeDatabaseToolStripMenuItem.Enabled = false;
        this.RefreshToolStripButton.Enabled = false;
        this.refreshToolStripMenuItem.Enabled = false;
        this.importDatabaseToolStripMenuItem.Enabled = false;
      }

      UpdateWOMenuItems();
      UpdateInvoiceMenuItems();
    }

    /// <summary>
    /// Recomputed each time the menu opens: everything is disabled first, then the submenus need a
    /// database, "All" needs at least one row, and "Selection" needs at least one selected row.
    /// </summary>
    private void reportToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
    {
      this.ledgerToolStripMenuItem.Enabled = false;
      this.workorderToolStripMenuItem.Enabled = false;
      this.allledgerToolStripMenuItem.Enabled = false;
      this.allworkorderToolStripMenuItem.Enabled = false;
      this.selectionledgerToolStripMenuItem.Enabled = false;
      this.selectionworkorderToolStripMenuItem.Enabled = false;

      if (dgvWOs.DataSource != null)
      {
        this.ledgerToolStripMenuItem.Enabled = true;
        this.workorderToolStripMenuItem.Enabled = true;

        // Check for 'All' records
        if (dgvWOs.RowCount > 0)
        {
          this.allledgerToolStripMenuItem.Enabled = true;
          this.allworkorderToolStripMenuItem.Enabled = true;
        }

        // Check for selected
        object[] colSelCells = dgvWOs.GetSelectedCellValues("ID", rrrClsDataGridViewMethods.enSelRowOrder.Ascending);
        // colSelCells holds the ID values of the selected rows, so with rows shown but none
        // selected only the "All" items are enabled.
        if (colSelCells.Count() > 0)
        {
          this.selectionledgerToolStripMenuItem.Enabled = true;
          this.selectionworkorderToolStripMenuItem.Enabled = true;
        }
      }
    }

    /// <summary>
    /// Both counts stay 0 unless dgvWOs has a DataSource, even if the invoice grid has rows.
    /// </summary>
    private void UpdateStatusStrip()
    {
      int iWORowCount = 0;
      int iInvoiceRowCount = 0;
      if (dgvWOs.DataSource != null)
      {
        iWORowCount =dgvWOs.Rows.Count;
        iInvoiceRowCount =dgvInvoices.Rows.Count;
      }

      toolStripStatusWOsRowCount.Text = iWORowCount.ToString() + " WOs";
      toolStripStatusInvoicesRowCount.Text = iInvoiceRowCount.ToString() + " Invoices";
    }

    private void newDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
    {
      CreateNewDatabase();
    }

    private void existingDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
    {
      AttachToDatabase();
    }

    private void closeDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
    {
      CloseDatabase();
    }

    private void importDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
    {
      ImportDatabase();
    }

    private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
    {

    }

    private void linkToMinimizerDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
    {
      LinkToMinimizerDB();
    }

    private void exitToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Close();
    }

    private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
    {
      RefreshDatabase();
    }

    /// <summary>
    /// The four report handlers differ only in the title string passed to frmReporting; each dialog
    /// is disposed when its handler ends.
    /// </summary>
    private void allLedgerToolStripMenuItem_Click(object sender, EventArgs e)
    {
      using frmReporting objfrmReporting = new frmReporting(this, m_objDB, "Ledger - All");
      objfrmReporting.ShowDialog(this);
    }

    private void selectionLedgerToolStripMenuItem_Click(object sender, EventArgs e)
    {
      using frmReporting objfrmReporting = new frmReporting(this, m_objDB, "Ledger - Selection");
      objfrmReporting.ShowDialog(this);
    }

    private void allWorkOrderToolStripMenuItem_Click(object sender, EventArgs e)
    {
      using frmReporting objfrmReporting = new frmReporting(this, m_objDB, "WorkOrder - All");
      objfrmReporting.ShowDialog(this);
    }

    private void selectionWorkOrderToolStripMenuItem_Click(object sender, EventArgs e)
    {
      using frmReporting objfrmReporting = new frmReporting(this, m_objDB, "WorkOrder - Selection");
      objfrmReporting.ShowDialog(this);
    }

    private void updateToolStripMenuItem_Click(object sender, EventArgs e)
    {
      rrrClsMiscellaneous.InstallUpdateSyncWithInfo();
    }

    private void releaseNotesToolStripMenuItem_Click(object sender, EventArgs e)
    {
      rrrClassLibrary.rrrClsReleaseNotesScreen objReleaseNote = new rrrClassLibrary.rrrClsReleaseNotesScreen();
      objReleaseNote.ShowReleaseNotes(this,
                                      Path.Combine("Content", "zalvivel.png"),
                                      Application.ProductName,
                                      Path.Combine("Content", "Work Order Release Notes.rtf"),
                                      true);
    }

    private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
    {
      rrrClsSplashScreen objSplash = new rrrClsSplashScreen();

      objSplash.ShowAbout(this,
                          Application.ProductName,
                          Application.ProductVersion,
                          "Website:\n" + "https://workorder.vendor.example" +
                              "\n\n" + "Contact:" + "\n" + "mailto:contact@vendor.example",
                          Path.Combine("Content", "zalvivel.png"));
    }

    private void agreementToolStripMenuItem_Click(object sender, EventArgs e)
    {
      rrrClsAgreement.ShowAgreement(this, Path.Combine(Application.StartupPath, "Content", "License.rtf"));
    }

    /// <summary>
    /// Any key pressed while the combo box has focus, including arrow keys, sets the flag; the
    /// Leave handler clears it.
    /// </summary>
    private void cbWOStatus_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
      m_bcbWOStatus_PreviewKeyDown = true;
    }

    private void cbWOStatus_Leave(object sender, EventArgs e)
    {
      m_bcbWOStatus_PreviewKeyDown = false;
    }

    /// <summary>
    /// Clearing the quick filter first means a new status choice is never combined with leftover
    /// filter text. Focus moves to the grid only when the change came from the mouse.
    /// </summary>
    private void cbWOStatus_SelectedIndexChanged(object sender, EventArgs e)
    {
      tbQuickFilterWOs.Text = null;

      ApplyWOFilter();

      if (!m_bcbWOStatus_PreviewKeyDown)
        dgvWOs.Focus();
    }

    /// <summary>
    /// Key value 13 is Enter, so the filter applies on Enter as well as when the box loses focus.
    /// </summary>
    private void tbQuickFilterWOs_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
      if (e.KeyValue == 13)
        ApplyWOFilter();
    }

    private void tbQuickFilterWOs_Leave(object sender, EventArgs e)
    {
      ApplyWOFilter();
    }

    /// <summary>
    /// Filters on the client side by setting RowFilter on the grid's existing DataView; the work
    /// order rows are not queried again.
    /// </summary>
    private void ApplyWOFilter()
    {
      if (dgvWOs.DataSource == null)
        return;

      // The cast requires PopulateWorkOrders to bind a DataView; any other DataSource type would
      // throw here.
      DataView dvWOs = (DataView)dgvWOs.DataSource;
      dvWOs.RowFilter = m_objDB.GetDataViewWORowFilter(dgvWOs);

      dgvWOs.ClearSelection();
    }

    /// <summary>
    /// Picks each row's icon while its icon cell paints. The checks skip header cells (index -1)
    /// and row indexes past the end of the grid.
    /// </summary>
    private void dgvWOs_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
    {
      try
      {
        if (e.ColumnIndex >= 0 && e.RowIndex >=0)
          if (e.RowIndex < dgvWOs.Rows.Count)
            if (dgvWOs.Columns[e.ColumnIndex].Name == "IconType")
            {
              // A DBNull invoice number turns into "" through ToString, so rows with no invoice
              // take the first case. For example, InvoiceNo empty and Status "Proceed" gives the
              // Proceed icon, and InvoiceNo "1042" gives the Invoice icon.
              string szInvoiceNo = dgvWOs["InvoiceNo", e.RowIndex].Value.ToString();
              switch (szInvoiceNo)
              {
                case "":
                  if (dgvWOs["Status", e.RowIndex].Value.ToString() == "Proceed")
                    dgvWOs["IconType", e.RowIndex].Value = m_colIcons["Proceed"];
                  else
                    dgvWOs["IconType", e.RowIndex].Value = m_colIcons["WorkOrder"];
                  break;
                default:
                  dgvWOs["IconType", e.RowIndex].Value = m_colIcons["Invoice"];
                  break;
              }
            }
      }
      catch (Exception ex)
      {
        // Because this handler runs on every paint of an icon cell, an error here can show the
        // message box once per cell painted.
        MessageBox.Show(this, ex.Message, "Error in dgvWOs CellPainting", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Same action as Edit WorkOrder; AddEditWO returns without opening the dialog when there is no
    /// current row.
    /// </summary>
    private void dgvWOs_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
    {
      AddEditWO(eWOAction.eEditWO);
    }

    private void dgvWOs_SelectionChanged(object sender, EventArgs e)
    {
      
    }

    private void dgvWOs_DataSourceChanged(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Together with the Leave handler, rows show as selected only while the grid has focus; on
    /// entry the current row is selected again.
    /// </summary>
    private void dgvWOs_Enter(object sender, EventArgs e)
    {
      if (dgvWOs.CurrentRow != null)
        dgvWOs.CurrentRow.Selected = true;
    }

    private void dgvWOs_Leave(object sender, EventArgs e)
    {
      dgvWOs.ClearSelection();
    }

    /// <summary>
    /// Marking the key handled stops the grid's default Enter behaviour of moving down a row, so
    /// Enter opens the current work order instead.
    /// </summary>
    private void dgvWOs_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return)
      {
        e.Handled = true;
        AddEditWO(eWOAction.eEditWO);
      }
    }

    private void tbQuickFilterInvoices_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
      if (e.KeyValue == 13)
        ApplyInvoiceFilter();
    }

    private void tbQuickFilterInvoices_Leave(object sender, EventArgs e)
    {
      ApplyInvoiceFilter();
    }

    /// <summary>
    /// Unlike ApplyWOFilter, this reloads the invoice grid from the database; PopulateInvoices
    /// takes the filter text through the highlighter.
    /// </summary>
    private void ApplyInvoiceFilter()
    {
      m_objDB.PopulateInvoices(dgvInvoices);

      dgvInvoices.ClearSelection();
    }

    /// <summary>
    /// Chooses the invoice icon from the status: only a status exactly "Void" gets the Void icon,
    /// and any other value, including a DBNull that turns into "", gets the Invoice icon.
    /// </summary>
    private void dgvInvoices_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
    {
      try
      {
        if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
          if (e.RowIndex < dgvInvoices.Rows.Count)
            if (dgvInvoices.Columns[e.ColumnIndex].Name == "InvoiceIconType")
            {
              string szInvoiceNo = dgvInvoices["InvoiceStatus", e.RowIndex].Value.ToString();
              switch (szInvoiceNo)
              {
                case "Void":
                  dgvInvoices["InvoiceIconType", e.RowIndex].Value = m_colIcons["Void"];
                  break;
                default:
                  dgvInvoices["InvoiceIconType", e.RowIndex].Value = m_colIcons["Invoice"];
                  break;
              }
            }
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, ex.Message, "Error in dgvInvoices CellPainting", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// The CellMouse event also fires for header cells; ViewInvoice uses the grid's current row,
    /// whichever cell was clicked.
    /// </summary>
    private void dgvInvoices_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
    {
      ViewInvoice();
    }

    private void dgvInvoices_SelectionChanged(object sender, EventArgs e)
    {

    }

    private void dgvInvoices_DataSourceChanged(object sender, EventArgs e)
    {

    }

    private void dgvInvoices_Enter(object sender, EventArgs e)
    {
      if (dgvInvoices.CurrentRow != null)
        dgvInvoices.CurrentRow.Selected = true;
    }

    private void dgvInvoices_Leave(object sender, EventArgs e)
    {
      dgvInvoices.ClearSelection();
    }

    private void dgvInvoices_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return)
      {
        e.Handled = true;
        ViewInvoice();
      }
    }

    /// <summary>
    /// Recomputed just before the menu shows, so it reflects the row under the cursor after any
    /// change of current row.
    /// </summary>
    private void cmsWOs_Opening(object sender, CancelEventArgs e)
    {
      UpdateWOMenuItems();
    }

    /// <summary>
    /// Off the work order tab, only toolbar visibility changes and the method returns, leaving the
    /// enabled state of the context-menu items as it was.
    /// </summary>
    private void UpdateWOMenuItems()
    {
      if (tabControl1.SelectedTab.Name == "tpWorkOrders")
      {
        toolStripAddWorkOrder.Visible = true;
        toolStripEditWorkOrder.Visible = true;
        toolStripDeleteWorkOrder.Visible = true;
        toolStripCopyWorkOrder.Visible = true;
        toolStripChangeWorkOrderStatus.Visible = true;
      }
      else
      {
        toolStripAddWorkOrder.Visible = false;
        toolStripEditWorkOrder.Visible = false;
        toolStripDeleteWorkOrder.Visible = false;
        toolStripCopyWorkOrder.Visible = false;
        toolStripChangeWorkOrderStatus.Visible = false;

        return;
      }


      // Everything is disabled first, so each command is enabled only by the checks below. Add
      // needs a database, Edit, Copy and Change Status need a current row, and Delete also needs
      // that row to have no invoice.
      this.cmiAddWO.Enabled = false;
      this.toolStripAddWorkOrder.Enabled = false;
      this.cmiEditWO.Enabled = false;
      this.toolStripEditWorkOrder.Enabled = false;
      this.cmiDeleteWO.Enabled = false;
      this.toolStripDeleteWorkOrder.Enabled = false;
      this.cmiCopyWO.Enabled = false;
      this.toolStripCopyWorkOrder.Enabled = false;
      this.cmiChangeWOStatus.Enabled = false;
      this.toolStripChangeWorkOrderStatus.Enabled = false;

      if (dgvWOs.DataSource != null)
      {
        this.cmiAddWO.Enabled = true;
        this.toolStripAddWorkOrder.Enabled = true;

        DataGridViewRow row = dgvWOs.CurrentRow;
        if (row != null)
        {
          this.cmiEditWO.Enabled = true;
          this.toolStripEditWorkOrder.Enabled = true;
          this.cmiCopyWO.Enabled = true;
          this.toolStripCopyWorkOrder.Enabled = true;
          this.cmiChangeWOStatus.Enabled = true;
          this.toolStripChangeWorkOrderStatus.Enabled = true;

          // A DBNull fkInvoiceID gives "" through ToString, so only work orders without an invoice
          // can be deleted from here.
          string szInvoiceID = row.Cells["fkInvoiceID"].Value.ToString();
          if (string.IsNullOrEmpty(szInvoiceID))
          {
            this.cmiDeleteWO.Enabled = true;
            this.toolStripDeleteWorkOrder.Enabled = true;
          }
        }
      }
    }

    private void cmiAddWO_Click(object sender, EventArgs e)
    {
      AddEditWO(eWOAction.eAddWO);
    }

    private void cmiEditWO_Click(object sender, EventArgs e)
    {
      AddEditWO(eWOAction.eEditWO);
    }

    private void cmiDeleteWO_Click(object sender, EventArgs e)
    {
      DeleteWOs();
    }

    /// <summary>
    /// Copies every selected row (or the current row if none is selected) the number of times
    /// chosen, then reloads, reselects the new rows and reports how many were made.
    /// </summary>
    private void cmiCopyWO_Click(object sender, EventArgs e)
    {
      ArrayList colNewIDs = new ArrayList();
      string szMessage = null;

      try
      {
        using frmCopyWO objfrmCopyWO = new frmCopyWO();
        // Cancel or a count of 0 returns before anything is copied, so no summary message is
        // shown.
        if (objfrmCopyWO.ShowDialog(this) != DialogResult.OK || objfrmCopyWO.nudCopies.Value == 0)
          return;

        // Ceiling turns the decimal count into a whole number of copies; for example, 2.5 would
        // give 3.
        int iCopies = (int)Math.Ceiling(objfrmCopyWO.nudCopies.Value);
        // Rows come in top-down order, so the first new ID belongs to the topmost selected row.
        DataGridViewRow[] aRows = dgvWOs.GetRowsBySelection(rrrClsDataGridViewMethods.enSelRowOrder.TopDown);

        if (aRows.Count() == 0)
          aRows = new DataGridViewRow[] { dgvWOs.CurrentRow };

        // The outer loop is the copy pass. With 3 rows and 2 copies, all three are copied once and
        // then all three again, making 6 CopyWorkOrder calls.
        for (int i = 0; i < iCopies; i++)
        {
          foreach (DataGridViewRow row in aRows)
          {
            object oNewID = m_objDB.CopyWorkOrder(this, (long)row.Cells["ID"].Value);
            if (oNewID != null)
              colNewIDs.Add(oNewID);
            else
            {
              // Answering No throws, and the empty catch below turns that into a jump to the
              // summary, which counts only the copies made so far.
              DialogResult result1 = MessageBox.Show(this, "Unable to copy WorkOrder '" + row.Cells["WONo"].Value?.ToString() + "'.\r\n" + "Continue(y/n)?", "Error copying WorkOrder", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
              if (result1 != DialogResult.Yes)
                throw new Exception("Exit CopyWOs");
            }
          }
        }

        // The grid is reloaded once after all copies, not after each one.
        dgvWOs.RefreshDataGridView(RefreshWorkOrders);

        // Passed the first displayed row and column, the current row index, and the ID column with
        // the first new ID. When nothing was copied, colNewIDs[0] throws and control goes straight
        // to the summary.
        dgvWOs.SetCurrentCell(dgvWOs.FirstDisplayedScrollingRowIndex,
                                dgvWOs.FirstDisplayedScrollingColumnIndex,
                                dgvWOs.CurrentRow.Index,
                                "ID",
                                colNewIDs[0]);
        // The range uses the smallest and largest WONo of the new rows; for example, new numbers
        // 101 to 106 give "{101 - 106}" in the summary.
        DataGridViewRow[] aNewRows = dgvWOs.SelectRowsByValue("ID", colNewIDs.ToArray());
        if (aNewRows.Count() > 0)
          szMessage = "\r\n" + "{" + aNewRows.Min(x => x.Cells["WONo"].Value)?.ToString() + " - " +
                                     aNewRows.Max(x => x.Cells["WONo"].Value)?.ToString() + "}";
      }
      catch
      {

      }

      // Shown after every run past the dialog, including a stopped one, with the count of IDs
      // actually collected.
      MessageBox.Show(this, "'" + colNewIDs.Count.ToString() + "' WorkOrder(s) successfully Copied." + szMessage, "Copy Status", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
    }

    /// <summary>
    /// Sets one chosen status on the selected rows (or the current row), reloads, reselects the
    /// updated rows and reports the count.
    /// </summary>
    private void cmiChangeWOStatus_Click(object sender, EventArgs e)
    {
      ArrayList colWONos = new ArrayList();
      string szMessage = null;

      try
      {
        DataGridViewRow[] aRows = dgvWOs.GetRowsBySelection(rrrClsDataGridViewMethods.enSelRowOrder.Ascending);
        if (aRows.Count() == 0)
          aRows = new DataGridViewRow[] { dgvWOs.CurrentRow };

        // Counts rows linked to an invoice; any such row sets the dialog's m_bIsSelWOsInvd flag
        // before it opens.
        int iInvCt = aRows.Count(x => x.Cells["fkInvoiceID"].Value != DBNull.Value);

        using frmChangeWOStatus objfrmChangeWOStatus = new frmChangeWOStatus();
        if (iInvCt > 0)
          objfrmChangeWOStatus.m_bIsSelWOsInvd = true;

        if (objfrmChangeWOStatus.ShowDialog(this) != DialogResult.OK)
          return;

        // The chosen status text is used both for the update and in the final message.
        szMessage = objfrmChangeWOStatus.cbWOStatus.Text;

        foreach (DataGridViewRow row in aRows)
        {
          // A return value above 0 counts as success. Despite its name, colWONos collects row IDs,
          // which the reselection below needs.
          int iRet = m_objDB.UpdateWorkOrderStatus(this, szMessage, (long)row.Cells["ID"].Value);
          if (iRet > 0)
            colWONos.Add((long)row.Cells["ID"].Value);
          else
          {
            DialogResult result1 = MessageBox.Show(this, "Unable to update Status of WorkOrder '" + row.Cells["WONo"].Value?.ToString() + "'.\r\n" + "Continue(y/n)?", "Error Updated WorkOrder", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if (result1 != DialogResult.Yes)
              throw new Exception("Exit ChangeWOStatus");
          }
        }

        dgvWOs.RefreshDataGridView(RefreshWorkOrders);

        dgvWOs.SetCurrentCell(dgvWOs.FirstDisplayedScrollingRowIndex,
                                dgvWOs.FirstDisplayedScrollingColumnIndex,
                                dgvWOs.CurrentRow.Index,
                                "ID",
                                colWONos[0]);
        DataGridViewRow[] aNewRows = dgvWOs.SelectRowsByValue("ID", colWONos.ToArray());
      }
      catch
      {

      }

      // Also shown after a stopped run; szMessage is null if the dialog was never confirmed, but
      // Cancel returns before reaching this line.
      MessageBox.Show(this, "'" + colWONos.Count.ToString() + "' WorkOrder(s) status successfully updated to '" + szMessage + "'.", "Change Status", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
    }

    /// <summary>
    /// Deletes the selected work orders that have no invoice; invoiced ones are counted and left in
    /// place.
    /// </summary>
    private void DeleteWOs()
    {
      ArrayList arrIDs = new System.Collections.ArrayList();
      int iHasInvoice = 0;

      // Only SelectedRows is read, not the current row, so nothing is deleted when no row is
      // selected.
      foreach (DataGridViewRow row in dgvWOs.SelectedRows)
      {
        if (string.IsNullOrEmpty(row.Cells["fkInvoiceID"].Value.ToString()))
          arrIDs.Add(row.Cells["ID"].Value);
        else
          iHasInvoice++;
      }

      DialogResult result = DialogResult.OK;
      // With 5 rows selected and 2 invoiced, the prompt names 2 and OK deletes the other 3. With
      // none invoiced there is no prompt, and result stays OK.
      if (iHasInvoice > 0)
      {
        result = MessageBox.Show(this, "There are " + iHasInvoice.ToString() + " WorkOrders that are associated with invoices which will not be deleted.\nContinue?", "Notice", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
      }

      // If every selected row is invoiced, arrIDs is empty and nothing is deleted whatever the
      // answer.
      if (arrIDs.Count > 0 && result == DialogResult.OK)
      {
        // Deletion goes through this helper against the tblWOs table by ID, not through m_objDB.
        rrrClassLibrary.rrrClsDeleteSQLiteRecords objDelRecords = new rrrClassLibrary.rrrClsDeleteSQLiteRecords();
        objDelRecords.DeleteRecords(this, arrIDs, m_objDB.m_tDBPath, "tblWOs");

        dgvWOs.RefreshDataGridView(RefreshWorkOrders);
      }
    }

    private void RefreshWorkOrders()
    {
      m_objDB.PopulateWorkOrders(dgvWOs);
    }

    /// <summary>
    /// Add passes ID 0 to the dialog; Edit passes the current row's ID and returns early if there
    /// is none. After OK the grid reloads with the ID column and the form's m_lID.
    /// </summary>
    private void AddEditWO(eWOAction eAction)
    {
      long lID = 0;
      string szTitle = "Add Work Order";

      if (eAction != eWOAction.eAddWO)
      {
        if (dgvWOs.CurrentRow == null)
          return;
        szTitle = "Edit Work Order";
        DataGridViewRow row = dgvWOs.CurrentRow;
        lID = (long)row.Cells["ID"].Value;
      }

      using frmAddEditWO objfrmAddEditWO = new frmAddEditWO(m_objDB, m_objDBMin, szTitle, lID);
      DialogResult result = objfrmAddEditWO.ShowDialog(this);

      if (result == DialogResult.OK)
      {
        // Both branches do the same refresh; the action only changes the dialog title and the ID
        // given to it.
        if (eAction == eWOAction.eAddWO)
        {
          dgvWOs.RefreshDataGridView(RefreshWorkOrders, "ID", objfrmAddEditWO.m_lID);
        }
        else if (eAction == eWOAction.eEditWO)
        {
          dgvWOs.RefreshDataGridView(RefreshWorkOrders, "ID", objfrmAddEditWO.m_lID);
        }
      }
    }

    private void cmsInvoices_Opening(object sender, CancelEventArgs e)
    {
      UpdateInvoiceMenuItems();
    }

    /// <summary>
    /// Mirrors UpdateWOMenuItems for the invoice tab. Add needs a database; View, Performa and
    /// Delete need a current row; Edit and Void also need a status without "void".
    /// </summary>
    private void UpdateInvoiceMenuItems()
    {
      if (tabControl1.SelectedTab.Name == "tpInvoices")
      {
        toolStripAddInvoice.Visible = true;
        toolStripEditInvoice.Visible = true;
        toolStripViewInvoice.Visible = true;
        toolStripViewPerforma.Visible = true;
        toolStripVoidInvoice.Visible = true;
        toolStripDeleteInvoice.Visible = true;
      }
      else
      {
        toolStripAddInvoice.Visible = false;
        toolStripEditInvoice.Visible = false;
        toolStripViewInvoice.Visible = false;
        toolStripViewPerforma.Visible = false;
        toolStripVoidInvoice.Visible = false;
        toolStripDeleteInvoice.Visible = false;

        return;
      }


      this.cmiAddInvoice.Enabled = false;
      this.toolStripAddInvoice.Enabled = false;
      this.cmiEditInvoice.Enabled = false;
      this.toolStripEditInvoice.Enabled = false;
      this.cmiViewInvoice.Enabled = false;
      this.toolStripViewInvoice.Enabled = false;
      this.cmiViewPerforma.Enabled = false;
      this.toolStripViewPerforma.Enabled = false;
      this.cmiVoidInvoice.Enabled = false;
      this.toolStripVoidInvoice.Enabled = false;
      this.cmiDeleteInvoice.Enabled = false;
      this.toolStripDeleteInvoice.Enabled = false;

      if (dgvInvoices.DataSource != null)
      {
        this.cmiAddInvoice.Enabled = true;
        this.toolStripAddInvoice.Enabled = true;

        DataGridViewRow row = dgvInvoices.CurrentRow;
        if (row != null)
        {
          this.cmiViewInvoice.Enabled = true;
          this.toolStripViewInvoice.Enabled = true;
          this.cmiViewPerforma.Enabled = true;
          this.toolStripViewPerforma.Enabled = true;
          this.cmiDeleteInvoice.Enabled = true;
          this.toolStripDeleteInvoice.Enabled = true;

          // The test ignores case and matches anywhere in the text, so any status containing
          // "void", in any case, keeps Edit and Void disabled.
          string szStatus = row.Cells["InvoiceStatus"].Value.ToString();
          if (szStatus.IndexOf("void", StringComparison.OrdinalIgnoreCase) == -1)
          {
            this.cmiEditInvoice.Enabled = true;
            this.toolStripEditInvoice.Enabled = true;
            this.cmiVoidInvoice.Enabled = true;
            this.toolStripVoidInvoice.Enabled = true;
          }
        }
      }
    }

    private void cmiAddInvoice_Click(object sender, EventArgs e)
    {
      AddInvoice(eInvoiceAction.eAddInvoice);
    }

    private void cmiEditInvoice_Click(object sender, EventArgs e)
    {
      AddInvoice(eInvoiceAction.eEditInvoice);
    }

    private void cmiViewInvoice_Click(object sender, EventArgs e)
    {
      ViewInvoice();
    }

    private void cmiViewPerforma_Click(object sender, EventArgs e)
    {
      ViewInvoice(true);
    }

    /// <summary>
    /// Read from the current row, so a current row must exist. Performa and ordinary view open the
    /// same invoice ID, and only the title differs.
    /// </summary>
    private void ViewInvoice(bool bPerforma = false)
    {
      DataGridViewRow row = dgvInvoices.CurrentRow;
      long lInvoiceID = (long)row.Cells["InvoiceID"].Value;
      string szInvoiceNo = (string)row.Cells["InvoiceNumber"].Value;

      string szTitle = "View Invoice - ";
      if (bPerforma)
        szTitle = "View Performa - ";

      using frmInvoice objfrmInvoice = new frmInvoice(m_objDB, szTitle + szInvoiceNo, lInvoiceID);
      objfrmInvoice.ShowDialog(this);
    }

    private void RefreshInvoices()
    {
      m_objDB.PopulateInvoices(dgvInvoices);
    }

    /// <summary>
    /// Voiding can change work order data as well, so both grids are reloaded.
    /// </summary>
    private void cmiVoidInvoice_Click(object sender, EventArgs e)
    {
      string szInvoiceNo = (string)dgvInvoices["InvoiceNumber", dgvInvoices.CurrentRow.Index].Value;

      // Nothing is refreshed unless VoidInvoice reports more than 0.
      DialogResult dResult = MessageBox.Show(this, "Void Invoice '" + szInvoiceNo + "'?", "Void Invoice", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
      if (dResult == DialogResult.OK)
        if (m_objDB.VoidInvoice(this, dgvInvoices.CurrentRow) > 0)
        {
          dgvWOs.RefreshDataGridView(RefreshWorkOrders);
          // The invoice is reselected by its ID. The current row is read after VoidInvoice runs.
          dgvInvoices.RefreshDataGridView(RefreshInvoices, "InvoiceID", dgvInvoices.CurrentRow.Cells["InvoiceID"].Value);
        }
    }

    /// <summary>
    /// The work order grid is reloaded too. The deleted invoice cannot be reselected, so the
    /// invoice grid reloads without a key.
    /// </summary>
    private void cmiDeleteInvoice_Click(object sender, EventArgs e)
    {
      string szInvoiceNo = (string)dgvInvoices["InvoiceNumber", dgvInvoices.CurrentRow.Index].Value;

      DialogResult dResult = MessageBox.Show(this, "Delete Invoice '" + szInvoiceNo + "'?", "Delete Invoice", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
      if (dResult == DialogResult.OK)
        if (m_objDB.DeleteInvoice(this, dgvInvoices.CurrentRow) > 0)
        {
          dgvWOs.RefreshDataGridView(RefreshWorkOrders);
          dgvInvoices.RefreshDataGridView(RefreshInvoices);
        }
    }

    /// <summary>
    /// Add passes ID 0 and Edit passes the current invoice's ID; Edit with no current row returns
    /// without opening the dialog.
    /// </summary>
    private void AddInvoice(eInvoiceAction eAction)
    {
      long lID = 0;
      string szTitle = "Add Invoice";

      if (eAction == eInvoiceAction.eEditInvoice)
      {
        if (dgvInvoices.CurrentRow == null)
          return;
        szTitle = "Edit Invoice";
        DataGridViewRow row = dgvInvoices.CurrentRow;
        lID = (long)row.Cells["InvoiceID"].Value;
      }

      using frmAddInvoice objfrmAddInvoice = new frmAddInvoice(m_objDB, m_objDBMin, szTitle, lID);
      DialogResult result = objfrmAddInvoice.ShowDialog(this);

      if (result == DialogResult.OK)
      {
        // Saving an invoice can change work order rows, so that grid reloads as well. The invoice
        // grid reselects the ID the form returns in m_lID.
        dgvWOs.RefreshDataGridView(RefreshWorkOrders);
        dgvInvoices.RefreshDataGridView(RefreshInvoices, "InvoiceID", objfrmAddInvoice.m_lID);
      }
    }


    /// <summary>
    /// Add or edit, passed to AddEditWO; any other value than eAddWO takes the edit path.
    /// </summary>
    enum eWOAction
    {
      eAddWO,
      eEditWO,
    }

    enum eInvoiceAction
    {
      eAddInvoice,
      eEditInvoice
    }
  }
}
