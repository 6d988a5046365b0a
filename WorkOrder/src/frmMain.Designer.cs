namespace WorkOrder
{
  partial class frmMain
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
      this.menuStrip1 = new System.Windows.Forms.MenuStrip();
      this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.newDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.existingDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.closeDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
      this.importDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.linkToMinimizerDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
      this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.reportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.ledgerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.allledgerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.selectionledgerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.workorderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.allworkorderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.selectionworkorderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.updateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.releaseNotesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.licensekeyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.agreementToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStrip1 = new System.Windows.Forms.ToolStrip();
      this.NewDatabaseToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.existingdatabaseToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.closedbToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
      this.RefreshToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
      this.helpToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripAddWorkOrder = new System.Windows.Forms.ToolStripButton();
      this.toolStripEditWorkOrder = new System.Windows.Forms.ToolStripButton();
      this.toolStripDeleteWorkOrder = new System.Windows.Forms.ToolStripButton();
      this.toolStripCopyWorkOrder = new System.Windows.Forms.ToolStripButton();
      this.toolStripChangeWorkOrderStatus = new System.Windows.Forms.ToolStripButton();
      this.toolStripAddInvoice = new System.Windows.Forms.ToolStripButton();
      this.toolStripEditInvoice = new System.Windows.Forms.ToolStripButton();
      this.toolStripViewInvoice = new System.Windows.Forms.ToolStripButton();
      this.toolStripViewPerforma = new System.Windows.Forms.ToolStripButton();
      this.toolStripVoidInvoice = new System.Windows.Forms.ToolStripButton();
      this.toolStripDeleteInvoice = new System.Windows.Forms.ToolStripButton();
      this.statusStrip1 = new System.Windows.Forms.StatusStrip();
      this.toolStripStatusWOsRowCount = new System.Windows.Forms.ToolStripStatusLabel();
      this.toolStripStatusInvoicesRowCount = new System.Windows.Forms.ToolStripStatusLabel();
      this.trialmsgToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
      this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tpWorkOrders = new System.Windows.Forms.TabPage();
      this.bnScaleScreenWOs = new System.Windows.Forms.Button();
      this.cbWOStatus = new System.Windows.Forms.ComboBox();
      this.lbWOStatus = new System.Windows.Forms.Label();
      this.tbQuickFilterWOs = new System.Windows.Forms.TextBox();
      this.lbQuickFilterWO = new System.Windows.Forms.Label();
      this.dgvWOs = new System.Windows.Forms.DataGridView();
      this.IconType = new System.Windows.Forms.DataGridViewImageColumn();
      this.ID = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.fkInvoiceID = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.WONo = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.EntryDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Status = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Customer = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Description = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.PartNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.SerialNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.CustomerOrderNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.CustomerRegNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.InvoiceNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.cmsWOs = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.cmiAddWO = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
      this.cmiEditWO = new System.Windows.Forms.ToolStripMenuItem();
      this.cmiDeleteWO = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
      this.cmiCopyWO = new System.Windows.Forms.ToolStripMenuItem();
      this.cmiChangeWOStatus = new System.Windows.Forms.ToolStripMenuItem();
      this.tpInvoices = new System.Windows.Forms.TabPage();
      this.bnScaleScreenInvoices = new System.Windows.Forms.Button();
      this.tbQuickFilterInvoices = new System.Windows.Forms.TextBox();
      this.lbQuickFilterInvoices = new System.Windows.Forms.Label();
      this.dgvInvoices = new System.Windows.Forms.DataGridView();
      this.InvoiceIconType = new System.Windows.Forms.DataGridViewImageColumn();
      this.InvoiceID = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.InvoiceNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.InvoiceDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.InvoiceStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.DateShipped = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ShippedVia = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ShippedTo = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.SoldTo = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.cmsInvoices = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.cmiAddInvoice = new System.Windows.Forms.ToolStripMenuItem();
      this.cmiEditInvoice = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
      this.cmiViewInvoice = new System.Windows.Forms.ToolStripMenuItem();
      this.cmiViewPerforma = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
      this.cmiVoidInvoice = new System.Windows.Forms.ToolStripMenuItem();
      this.cmiDeleteInvoice = new System.Windows.Forms.ToolStripMenuItem();
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.menuStrip1.SuspendLayout();
      this.toolStrip1.SuspendLayout();
      this.statusStrip1.SuspendLayout();
      this.toolStripContainer1.ContentPanel.SuspendLayout();
      this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
      this.toolStripContainer1.SuspendLayout();
      this.tabControl1.SuspendLayout();
      this.tpWorkOrders.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgvWOs)).BeginInit();
      this.cmsWOs.SuspendLayout();
      this.tpInvoices.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgvInvoices)).BeginInit();
      this.cmsInvoices.SuspendLayout();
      this.SuspendLayout();
      // 
      // menuStrip1
      // 
      this.menuStrip1.Dock = System.Windows.Forms.DockStyle.None;
      this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.reportToolStripMenuItem,
            this.helpToolStripMenuItem});
      this.menuStrip1.Location = new System.Drawing.Point(0, 0);
      this.menuStrip1.Name = "menuStrip1";
      this.menuStrip1.Size = new System.Drawing.Size(1370, 24);
      this.menuStrip1.TabIndex = 1;
      this.menuStrip1.Text = "menuStrip1";
      // 
      // fileToolStripMenuItem
      // 
      this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newDatabaseToolStripMenuItem,
            this.existingDatabaseToolStripMenuItem,
            this.closeDatabaseToolStripMenuItem,
            this.toolStripSeparator4,
            this.importDatabaseToolStripMenuItem,
            this.linkToMinimizerDatabaseToolStripMenuItem,
            this.toolStripSeparator3,
            this.settingsToolStripMenuItem,
            this.toolStripSeparator9,
            this.exitToolStripMenuItem});
      this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
      this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
      this.fileToolStripMenuItem.Text = "File";
      // 
      // newDatabaseToolStripMenuItem
      // 
      this.newDatabaseToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("newDatabaseToolStripMenuItem.Image")));
      this.newDatabaseToolStripMenuItem.Name = "newDatabaseToolStripMenuItem";
      this.newDatabaseToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
      this.newDatabaseToolStripMenuItem.Text = "New Database...";
      this.newDatabaseToolStripMenuItem.ToolTipText = "Create a New Database.";
      this.newDatabaseToolStripMenuItem.Click += new System.EventHandler(this.newDatabaseToolStripMenuItem_Click);
      // 
      // existingDatabaseToolStripMenuItem
      // 
      this.existingDatabaseToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("existingDatabaseToolStripMenuItem.Image")));
      this.existingDatabaseToolStripMenuItem.Name = "existingDatabaseToolStripMenuItem";
      this.existingDatabaseToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
      this.existingDatabaseToolStripMenuItem.Text = "Connect Database...";
      this.existingDatabaseToolStripMenuItem.ToolTipText = "Connect to an existing database.";
      this.existingDatabaseToolStripMenuItem.Click += new System.EventHandler(this.existingDatabaseToolStripMenuItem_Click);
      // 
      // closeDatabaseToolStripMenuItem
      // 
      this.closeDatabaseToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("closeDatabaseToolStripMenuItem.Image")));
      this.closeDatabaseToolStripMenuItem.Name = "closeDatabaseToolStripMenuItem";
      this.closeDatabaseToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
      this.closeDatabaseToolStripMenuItem.Text = "Close Database";
      this.closeDatabaseToolStripMenuItem.ToolTipText = "Close the current database.";
      this.closeDatabaseToolStripMenuItem.Click += new System.EventHandler(this.closeDatabaseToolStripMenuItem_Click);
      // 
      // toolStripSeparator4
      // 
      this.toolStripSeparator4.Name = "toolStripSeparator4";
      this.toolStripSeparator4.Size = new System.Drawing.Size(176, 6);
      // 
      // importDatabaseToolStripMenuItem
      // 
      this.importDatabaseToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("importDatabaseToolStripMenuItem.Image")));
      this.importDatabaseToolStripMenuItem.Name = "importDatabaseToolStripMenuItem";
      this.importDatabaseToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
      this.importDatabaseToolStripMenuItem.Text = "Import Database...";
      this.importDatabaseToolStripMenuItem.ToolTipText = "Import an MSAccess WorkOrder database.";
      this.importDatabaseToolStripMenuItem.Click += new System.EventHandler(this.importDatabaseToolStripMenuItem_Click);
      // 
      // linkToMinimizerDatabaseToolStripMenuItem
      // 
      this.linkToMinimizerDatabaseToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("linkToMinimizerDatabaseToolStripMenuItem.Image")));
      this.linkToMinimizerDatabaseToolStripMenuItem.Name = "linkToMinimizerDatabaseToolStripMenuItem";
      this.linkToMinimizerDatabaseToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
      this.linkToMinimizerDatabaseToolStripMenuItem.Text = "Link Minimizer...";
      this.linkToMinimizerDatabaseToolStripMenuItem.ToolTipText = "Link to an existing Minimizer database.";
      this.linkToMinimizerDatabaseToolStripMenuItem.Click += new System.EventHandler(this.linkToMinimizerDatabaseToolStripMenuItem_Click);
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      this.toolStripSeparator3.Size = new System.Drawing.Size(176, 6);
      this.toolStripSeparator3.Visible = false;
      // 
      // settingsToolStripMenuItem
      // 
      this.settingsToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("settingsToolStripMenuItem.Image")));
      this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
      this.settingsToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
      this.settingsToolStripMenuItem.Text = "Settings";
      this.settingsToolStripMenuItem.Visible = false;
      this.settingsToolStripMenuItem.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
      // 
      // toolStripSeparator9
      // 
      this.toolStripSeparator9.Name = "toolStripSeparator9";
      this.toolStripSeparator9.Size = new System.Drawing.Size(176, 6);
      // 
      // exitToolStripMenuItem
      // 
      this.exitToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("exitToolStripMenuItem.Image")));
      this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
      this.exitToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
      this.exitToolStripMenuItem.Text = "Exit";
      this.exitToolStripMenuItem.ToolTipText = "Exit";
      this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
      // 
      // editToolStripMenuItem
      // 
      this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshToolStripMenuItem});
      this.editToolStripMenuItem.Name = "editToolStripMenuItem";
      this.editToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
      this.editToolStripMenuItem.Text = "Edit";
      // 
      // refreshToolStripMenuItem
      // 
      this.refreshToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("refreshToolStripMenuItem.Image")));
      this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
      this.refreshToolStripMenuItem.Size = new System.Drawing.Size(113, 22);
      this.refreshToolStripMenuItem.Text = "Refresh";
      this.refreshToolStripMenuItem.ToolTipText = "Refresh the data view.";
      this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
      // 
      // reportToolStripMenuItem
      // 
      this.reportToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ledgerToolStripMenuItem,
            this.workorderToolStripMenuItem});
      this.reportToolStripMenuItem.Name = "reportToolStripMenuItem";
      this.reportToolStripMenuItem.Size = new System.Drawing.Size(54, 20);
      this.reportToolStripMenuItem.Text = "Report";
      this.reportToolStripMenuItem.DropDownOpening += new System.EventHandler(this.reportToolStripMenuItem_DropDownOpening);
      // 
      // ledgerToolStripMenuItem
      // 
      this.ledgerToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.allledgerToolStripMenuItem,
            this.selectionledgerToolStripMenuItem});
      this.ledgerToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("ledgerToolStripMenuItem.Image")));
      this.ledgerToolStripMenuItem.Name = "ledgerToolStripMenuItem";
      this.ledgerToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
      this.ledgerToolStripMenuItem.Text = "Ledger";
      // 
      // allledgerToolStripMenuItem
      // 
      this.allledgerToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("allledgerToolStripMenuItem.Image")));
      this.allledgerToolStripMenuItem.Name = "allledgerToolStripMenuItem";
      this.allledgerToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
      this.allledgerToolStripMenuItem.Text = "All...";
      this.allledgerToolStripMenuItem.ToolTipText = "Select to report All currently displayed records.";
      this.allledgerToolStripMenuItem.Click += new System.EventHandler(this.allLedgerToolStripMenuItem_Click);
      // 
      // selectionledgerToolStripMenuItem
      // 
      this.selectionledgerToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("selectionledgerToolStripMenuItem.Image")));
      this.selectionledgerToolStripMenuItem.Name = "selectionledgerToolStripMenuItem";
      this.selectionledgerToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
      this.selectionledgerToolStripMenuItem.Text = "Selection...";
      this.selectionledgerToolStripMenuItem.ToolTipText = "Select to report only the currently selected records.";
      this.selectionledgerToolStripMenuItem.Click += new System.EventHandler(this.selectionLedgerToolStripMenuItem_Click);
      // 
      // workorderToolStripMenuItem
      // 
      this.workorderToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.allworkorderToolStripMenuItem,
            this.selectionworkorderToolStripMenuItem});
      this.workorderToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("workorderToolStripMenuItem.Image")));
      this.workorderToolStripMenuItem.Name = "workorderToolStripMenuItem";
      this.workorderToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
      this.workorderToolStripMenuItem.Text = "WorkOrder";
      // 
      // allworkorderToolStripMenuItem
      // 
      this.allworkorderToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("allworkorderToolStripMenuItem.Image")));
      this.allworkorderToolStripMenuItem.Name = "allworkorderToolStripMenuItem";
      this.allworkorderToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
      this.allworkorderToolStripMenuItem.Text = "All...";
      this.allworkorderToolStripMenuItem.ToolTipText = "Select to report All currently displayed records.";
      this.allworkorderToolStripMenuItem.Click += new System.EventHandler(this.allWorkOrderToolStripMenuItem_Click);
      // 
      // selectionworkorderToolStripMenuItem
      // 
      this.selectionworkorderToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("selectionworkorderToolStripMenuItem.Image")));
      this.selectionworkorderToolStripMenuItem.Name = "selectionworkorderToolStripMenuItem";
      this.selectionworkorderToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
      this.selectionworkorderToolStripMenuItem.Text = "Selection...";
      this.selectionworkorderToolStripMenuItem.ToolTipText = "Select to report only the currently selected records.";
      this.selectionworkorderToolStripMenuItem.Click += new System.EventHandler(this.selectionWorkOrderToolStripMenuItem_Click);
      // 
      // helpToolStripMenuItem
      // 
      this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.updateToolStripMenuItem,
            this.releaseNotesToolStripMenuItem,
            this.toolStripSeparator2,
            this.aboutToolStripMenuItem,
            this.licensekeyToolStripMenuItem,
            this.agreementToolStripMenuItem});
      this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
      this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
      this.helpToolStripMenuItem.Text = "Help";
      // 
      // updateToolStripMenuItem
      // 
      this.updateToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("updateToolStripMenuItem.Image")));
      this.updateToolStripMenuItem.Name = "updateToolStripMenuItem";
      this.updateToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.updateToolStripMenuItem.Text = "Update";
      this.updateToolStripMenuItem.ToolTipText = "Select to check for latest release.";
      this.updateToolStripMenuItem.Click += new System.EventHandler(this.updateToolStripMenuItem_Click);
      // 
      // releaseNotesToolStripMenuItem
      // 
      this.releaseNotesToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("releaseNotesToolStripMenuItem.Image")));
      this.releaseNotesToolStripMenuItem.Name = "releaseNotesToolStripMenuItem";
      this.releaseNotesToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.releaseNotesToolStripMenuItem.Text = "Release Notes...";
      this.releaseNotesToolStripMenuItem.ToolTipText = "Select to view Release Notes.";
      this.releaseNotesToolStripMenuItem.Click += new System.EventHandler(this.releaseNotesToolStripMenuItem_Click);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Size = new System.Drawing.Size(153, 6);
      // 
      // aboutToolStripMenuItem
      // 
      this.aboutToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("aboutToolStripMenuItem.Image")));
      this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
      this.aboutToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.aboutToolStripMenuItem.Text = "About...";
      this.aboutToolStripMenuItem.ToolTipText = "Select to view About.";
      this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
      // 
      // licensekeyToolStripMenuItem
      // 
      this.licensekeyToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("licensekeyToolStripMenuItem.Image")));
      this.licensekeyToolStripMenuItem.Name = "licensekeyToolStripMenuItem";
      this.licensekeyToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.licensekeyToolStripMenuItem.Text = "License Key...";
      this.licensekeyToolStripMenuItem.ToolTipText = "Select to enter or view commercial license key.";
      this.licensekeyToolStripMenuItem.Visible = false;
      // 
      // agreementToolStripMenuItem
      // 
      this.agreementToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("agreementToolStripMenuItem.Image")));
      this.agreementToolStripMenuItem.Name = "agreementToolStripMenuItem";
      this.agreementToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.agreementToolStripMenuItem.Text = "Agreement...";
      this.agreementToolStripMenuItem.Click += new System.EventHandler(this.agreementToolStripMenuItem_Click);
      // 
      // toolStrip1
      // 
      this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
      this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.NewDatabaseToolStripButton,
            this.existingdatabaseToolStripButton,
            this.closedbToolStripButton,
            this.toolStripSeparator5,
            this.RefreshToolStripButton,
            this.toolStripSeparator8,
            this.helpToolStripButton,
            this.toolStripSeparator1,
            this.toolStripAddWorkOrder,
            this.toolStripEditWorkOrder,
            this.toolStripDeleteWorkOrder,
            this.toolStripCopyWorkOrder,
            this.toolStripChangeWorkOrderStatus,
            this.toolStripAddInvoice,
            this.toolStripEditInvoice,
            this.toolStripViewInvoice,
            this.toolStripViewPerforma,
            this.toolStripVoidInvoice,
            this.toolStripDeleteInvoice});
      this.toolStrip1.Location = new System.Drawing.Point(3, 24);
      this.toolStrip1.Name = "toolStrip1";
      this.toolStrip1.Size = new System.Drawing.Size(1367, 25);
      this.toolStrip1.TabIndex = 2;
      // 
      // NewDatabaseToolStripButton
      // 
      this.NewDatabaseToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("NewDatabaseToolStripButton.Image")));
      this.NewDatabaseToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.NewDatabaseToolStripButton.Name = "NewDatabaseToolStripButton";
      this.NewDatabaseToolStripButton.Size = new System.Drawing.Size(102, 22);
      this.NewDatabaseToolStripButton.Text = "New Database";
      this.NewDatabaseToolStripButton.ToolTipText = "Create a new database.";
      this.NewDatabaseToolStripButton.Click += new System.EventHandler(this.newDatabaseToolStripMenuItem_Click);
      // 
      // existingdatabaseToolStripButton
      // 
      this.existingdatabaseToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("existingdatabaseToolStripButton.Image")));
      this.existingdatabaseToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.existingdatabaseToolStripButton.Name = "existingdatabaseToolStripButton";
      this.existingdatabaseToolStripButton.Size = new System.Drawing.Size(123, 22);
      this.existingdatabaseToolStripButton.Text = "Connect Database";
      this.existingdatabaseToolStripButton.ToolTipText = "Connect to an existing database.";
      this.existingdatabaseToolStripButton.Click += new System.EventHandler(this.existingDatabaseToolStripMenuItem_Click);
      // 
      // closedbToolStripButton
      // 
      this.closedbToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("closedbToolStripButton.Image")));
      this.closedbToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.closedbToolStripButton.Name = "closedbToolStripButton";
      this.closedbToolStripButton.Size = new System.Drawing.Size(107, 22);
      this.closedbToolStripButton.Text = "Close Database";
      this.closedbToolStripButton.ToolTipText = "Close the current database.";
      this.closedbToolStripButton.Click += new System.EventHandler(this.closeDatabaseToolStripMenuItem_Click);
      // 
      // toolStripSeparator5
      // 
      this.toolStripSeparator5.Name = "toolStripSeparator5";
      this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
      // 
      // RefreshToolStripButton
      // 
      this.RefreshToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("RefreshToolStripButton.Image")));
      this.RefreshToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.RefreshToolStripButton.Name = "RefreshToolStripButton";
      this.RefreshToolStripButton.Size = new System.Drawing.Size(66, 22);
      this.RefreshToolStripButton.Text = "Refresh";
      this.RefreshToolStripButton.ToolTipText = "Refresh the data view.";
      this.RefreshToolStripButton.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
      // 
      // toolStripSeparator8
      // 
      this.toolStripSeparator8.Name = "toolStripSeparator8";
      this.toolStripSeparator8.Size = new System.Drawing.Size(6, 25);
      // 
      // helpToolStripButton
      // 
      this.helpToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.helpToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("helpToolStripButton.Image")));
      this.helpToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.helpToolStripButton.Name = "helpToolStripButton";
      this.helpToolStripButton.Size = new System.Drawing.Size(23, 22);
      this.helpToolStripButton.Text = "He&lp";
      this.helpToolStripButton.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
      // 
      // toolStripAddWorkOrder
      // 
      this.toolStripAddWorkOrder.Image = ((System.Drawing.Image)(resources.GetObject("toolStripAddWorkOrder.Image")));
      this.toolStripAddWorkOrder.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripAddWorkOrder.Name = "toolStripAddWorkOrder";
      this.toolStripAddWorkOrder.Size = new System.Drawing.Size(110, 22);
      this.toolStripAddWorkOrder.Text = "Add WorkOrder";
      this.toolStripAddWorkOrder.ToolTipText = "Add WorkOrder";
      this.toolStripAddWorkOrder.Click += new System.EventHandler(this.cmiAddWO_Click);
      // 
      // toolStripEditWorkOrder
      // 
      this.toolStripEditWorkOrder.Image = ((System.Drawing.Image)(resources.GetObject("toolStripEditWorkOrder.Image")));
      this.toolStripEditWorkOrder.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripEditWorkOrder.Name = "toolStripEditWorkOrder";
      this.toolStripEditWorkOrder.Size = new System.Drawing.Size(108, 22);
      this.toolStripEditWorkOrder.Text = "Edit WorkOrder";
      this.toolStripEditWorkOrder.ToolTipText = "Edit WorkOrder";
      this.toolStripEditWorkOrder.Click += new System.EventHandler(this.cmiEditWO_Click);
      // 
      // toolStripDeleteWorkOrder
      // 
      this.toolStripDeleteWorkOrder.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDeleteWorkOrder.Image")));
      this.toolStripDeleteWorkOrder.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripDeleteWorkOrder.Name = "toolStripDeleteWorkOrder";
      this.toolStripDeleteWorkOrder.Size = new System.Drawing.Size(121, 22);
      this.toolStripDeleteWorkOrder.Text = "Delete WorkOrder";
      this.toolStripDeleteWorkOrder.Click += new System.EventHandler(this.cmiDeleteWO_Click);
      // 
      // toolStripCopyWorkOrder
      // 
      this.toolStripCopyWorkOrder.Image = ((System.Drawing.Image)(resources.GetObject("toolStripCopyWorkOrder.Image")));
      this.toolStripCopyWorkOrder.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripCopyWorkOrder.Name = "toolStripCopyWorkOrder";
      this.toolStripCopyWorkOrder.Size = new System.Drawing.Size(116, 22);
      this.toolStripCopyWorkOrder.Text = "Copy WorkOrder";
      this.toolStripCopyWorkOrder.Click += new System.EventHandler(this.cmiCopyWO_Click);
      // 
      // toolStripChangeWorkOrderStatus
      // 
      this.toolStripChangeWorkOrderStatus.Image = ((System.Drawing.Image)(resources.GetObject("toolStripChangeWorkOrderStatus.Image")));
      this.toolStripChangeWorkOrderStatus.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripChangeWorkOrderStatus.Name = "toolStripChangeWorkOrderStatus";
      this.toolStripChangeWorkOrderStatus.Size = new System.Drawing.Size(164, 22);
      this.toolStripChangeWorkOrderStatus.Text = "Change WorkOrder Status";
      this.toolStripChangeWorkOrderStatus.Click += new System.EventHandler(this.cmiChangeWOStatus_Click);
      // 
      // toolStripAddInvoice
      // 
      this.toolStripAddInvoice.Image = ((System.Drawing.Image)(resources.GetObject("toolStripAddInvoice.Image")));
      this.toolStripAddInvoice.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripAddInvoice.Name = "toolStripAddInvoice";
      this.toolStripAddInvoice.Size = new System.Drawing.Size(90, 22);
      this.toolStripAddInvoice.Text = "Add Invoice";
      this.toolStripAddInvoice.Click += new System.EventHandler(this.cmiAddInvoice_Click);
      // 
      // toolStripEditInvoice
      // 
      this.toolStripEditInvoice.Image = ((System.Drawing.Image)(resources.GetObject("toolStripEditInvoice.Image")));
      this.toolStripEditInvoice.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripEditInvoice.Name = "toolStripEditInvoice";
      this.toolStripEditInvoice.Size = new System.Drawing.Size(88, 22);
      this.toolStripEditInvoice.Text = "Edit Invoice";
      this.toolStripEditInvoice.ToolTipText = "Edit Invoice";
      this.toolStripEditInvoice.Click += new System.EventHandler(this.cmiEditInvoice_Click);
      // 
      // toolStripViewInvoice
      // 
      this.toolStripViewInvoice.Image = ((System.Drawing.Image)(resources.GetObject("toolStripViewInvoice.Image")));
      this.toolStripViewInvoice.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripViewInvoice.Name = "toolStripViewInvoice";
      this.toolStripViewInvoice.Size = new System.Drawing.Size(93, 22);
      this.toolStripViewInvoice.Text = "View Invoice";
      this.toolStripViewInvoice.Click += new System.EventHandler(this.cmiViewInvoice_Click);
      // 
      // toolStripViewPerforma
      // 
      this.toolStripViewPerforma.Image = ((System.Drawing.Image)(resources.GetObject("toolStripViewPerforma.Image")));
      this.toolStripViewPerforma.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripViewPerforma.Name = "toolStripViewPerforma";
      this.toolStripViewPerforma.Size = new System.Drawing.Size(104, 20);
      this.toolStripViewPerforma.Text = "View Performa";
      this.toolStripViewPerforma.Click += new System.EventHandler(this.cmiViewPerforma_Click);
      // 
      // toolStripVoidInvoice
      // 
      this.toolStripVoidInvoice.Image = ((System.Drawing.Image)(resources.GetObject("toolStripVoidInvoice.Image")));
      this.toolStripVoidInvoice.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripVoidInvoice.Name = "toolStripVoidInvoice";
      this.toolStripVoidInvoice.Size = new System.Drawing.Size(92, 20);
      this.toolStripVoidInvoice.Text = "Void Invoice";
      this.toolStripVoidInvoice.Click += new System.EventHandler(this.cmiVoidInvoice_Click);
      // 
      // toolStripDeleteInvoice
      // 
      this.toolStripDeleteInvoice.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDeleteInvoice.Image")));
      this.toolStripDeleteInvoice.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripDeleteInvoice.Name = "toolStripDeleteInvoice";
      this.toolStripDeleteInvoice.Size = new System.Drawing.Size(101, 20);
      this.toolStripDeleteInvoice.Text = "Delete Invoice";
      this.toolStripDeleteInvoice.Click += new System.EventHandler(this.cmiDeleteInvoice_Click);
      // 
      // statusStrip1
      // 
      this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusWOsRowCount,
            this.toolStripStatusInvoicesRowCount,
            this.trialmsgToolStripStatusLabel});
      this.statusStrip1.Location = new System.Drawing.Point(0, 663);
      this.statusStrip1.Name = "statusStrip1";
      this.statusStrip1.Size = new System.Drawing.Size(1370, 24);
      this.statusStrip1.TabIndex = 7;
      this.statusStrip1.Text = "statusStrip1";
      // 
      // toolStripStatusWOsRowCount
      // 
      this.toolStripStatusWOsRowCount.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
      this.toolStripStatusWOsRowCount.Name = "toolStripStatusWOsRowCount";
      this.toolStripStatusWOsRowCount.Size = new System.Drawing.Size(45, 19);
      this.toolStripStatusWOsRowCount.Text = "0 WOs";
      // 
      // toolStripStatusInvoicesRowCount
      // 
      this.toolStripStatusInvoicesRowCount.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
      this.toolStripStatusInvoicesRowCount.Name = "toolStripStatusInvoicesRowCount";
      this.toolStripStatusInvoicesRowCount.Size = new System.Drawing.Size(63, 19);
      this.toolStripStatusInvoicesRowCount.Text = "0 Invoices";
      // 
      // trialmsgToolStripStatusLabel
      // 
      this.trialmsgToolStripStatusLabel.ForeColor = System.Drawing.Color.Red;
      this.trialmsgToolStripStatusLabel.Name = "trialmsgToolStripStatusLabel";
      this.trialmsgToolStripStatusLabel.Size = new System.Drawing.Size(1247, 19);
      this.trialmsgToolStripStatusLabel.Spring = true;
      this.trialmsgToolStripStatusLabel.Text = "Licensed to Example Customer Inc.";
      // 
      // toolStripContainer1
      // 
      // 
      // toolStripContainer1.ContentPanel
      // 
      this.toolStripContainer1.ContentPanel.Controls.Add(this.tabControl1);
      this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(1370, 614);
      this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
      this.toolStripContainer1.Name = "toolStripContainer1";
      this.toolStripContainer1.Size = new System.Drawing.Size(1370, 663);
      this.toolStripContainer1.TabIndex = 8;
      this.toolStripContainer1.Text = "toolStripContainer1";
      // 
      // toolStripContainer1.TopToolStripPanel
      // 
      this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.menuStrip1);
      this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
      // 
      // tabControl1
      // 
      this.tabControl1.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
      this.tabControl1.Controls.Add(this.tpWorkOrders);
      this.tabControl1.Controls.Add(this.tpInvoices);
      this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tabControl1.ImageList = this.imageList1;
      this.tabControl1.Location = new System.Drawing.Point(0, 0);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new System.Drawing.Size(1370, 614);
      this.tabControl1.TabIndex = 0;
      this.tabControl1.TabStop = false;
      this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected);
      // 
      // tpWorkOrders
      // 
      this.tpWorkOrders.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
      this.tpWorkOrders.Controls.Add(this.bnScaleScreenWOs);
      this.tpWorkOrders.Controls.Add(this.cbWOStatus);
      this.tpWorkOrders.Controls.Add(this.lbWOStatus);
      this.tpWorkOrders.Controls.Add(this.tbQuickFilterWOs);
      this.tpWorkOrders.Controls.Add(this.lbQuickFilterWO);
      this.tpWorkOrders.Controls.Add(this.dgvWOs);
      this.tpWorkOrders.ImageKey = "WorkOrder.ico";
      this.tpWorkOrders.Location = new System.Drawing.Point(4, 26);
      this.tpWorkOrders.Name = "tpWorkOrders";
      this.tpWorkOrders.Padding = new System.Windows.Forms.Padding(3);
      this.tpWorkOrders.Size = new System.Drawing.Size(1362, 584);
      this.tpWorkOrders.TabIndex = 0;
      this.tpWorkOrders.Text = "Work Orders";
      // 
      // bnScaleScreenWOs
      // 
      this.bnScaleScreenWOs.BackColor = System.Drawing.Color.Transparent;
      this.bnScaleScreenWOs.Image = ((System.Drawing.Image)(resources.GetObject("bnScaleScreenWOs.Image")));
      this.bnScaleScreenWOs.Location = new System.Drawing.Point(6, 4);
      this.bnScaleScreenWOs.Name = "bnScaleScreenWOs";
      this.bnScaleScreenWOs.Size = new System.Drawing.Size(22, 19);
      this.bnScaleScreenWOs.TabIndex = 29;
      this.bnScaleScreenWOs.UseVisualStyleBackColor = false;
      this.bnScaleScreenWOs.Click += new System.EventHandler(this.bnScaleScreenWOs_Click);
      // 
      // cbWOStatus
      // 
      this.cbWOStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbWOStatus.FormattingEnabled = true;
      this.cbWOStatus.Location = new System.Drawing.Point(219, 4);
      this.cbWOStatus.Name = "cbWOStatus";
      this.cbWOStatus.Size = new System.Drawing.Size(89, 21);
      this.cbWOStatus.TabIndex = 0;
      this.toolTip1.SetToolTip(this.cbWOStatus, "Select a Status to view.\r\n* InProcess includes Proceed.\r\n* New includes Pending.");
      this.cbWOStatus.SelectedIndexChanged += new System.EventHandler(this.cbWOStatus_SelectedIndexChanged);
      this.cbWOStatus.Leave += new System.EventHandler(this.cbWOStatus_Leave);
      this.cbWOStatus.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.cbWOStatus_PreviewKeyDown);
      // 
      // lbWOStatus
      // 
      this.lbWOStatus.Location = new System.Drawing.Point(88, 9);
      this.lbWOStatus.Name = "lbWOStatus";
      this.lbWOStatus.Size = new System.Drawing.Size(125, 24);
      this.lbWOStatus.TabIndex = 4;
      this.lbWOStatus.Text = "Status:";
      this.lbWOStatus.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // tbQuickFilterWOs
      // 
      this.tbQuickFilterWOs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.tbQuickFilterWOs.Location = new System.Drawing.Point(1110, 6);
      this.tbQuickFilterWOs.Name = "tbQuickFilterWOs";
      this.tbQuickFilterWOs.Size = new System.Drawing.Size(246, 20);
      this.tbQuickFilterWOs.TabIndex = 1;
      this.toolTip1.SetToolTip(this.tbQuickFilterWOs, "Enter text to filter the table on\r\nall fields with the exception of\r\n'Date' and 'Invoice'.");
      this.tbQuickFilterWOs.Leave += new System.EventHandler(this.tbQuickFilterWOs_Leave);
      this.tbQuickFilterWOs.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.tbQuickFilterWOs_PreviewKeyDown);
      // 
      // lbQuickFilterWO
      // 
      this.lbQuickFilterWO.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.lbQuickFilterWO.Location = new System.Drawing.Point(841, 9);
      this.lbQuickFilterWO.Name = "lbQuickFilterWO";
      this.lbQuickFilterWO.Size = new System.Drawing.Size(263, 24);
      this.lbQuickFilterWO.TabIndex = 3;
      this.lbQuickFilterWO.Text = "Quick Work Orders Filter:";
      this.lbQuickFilterWO.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // dgvWOs
      // 
      this.dgvWOs.AllowUserToAddRows = false;
      this.dgvWOs.AllowUserToDeleteRows = false;
      this.dgvWOs.AllowUserToOrderColumns = true;
      this.dgvWOs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.dgvWOs.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
      this.dgvWOs.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
      this.dgvWOs.ColumnHeadersHeight = 25;
      this.dgvWOs.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IconType,
            this.ID,
            this.fkInvoiceID,
            this.WONo,
            this.EntryDate,
            this.Status,
            this.Customer,
            this.Description,
            this.PartNo,
            this.SerialNo,
            this.CustomerOrderNo,
            this.CustomerRegNo,
            this.InvoiceNo});
      this.dgvWOs.ContextMenuStrip = this.cmsWOs;
      dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
      dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
      dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
      dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
      this.dgvWOs.DefaultCellStyle = dataGridViewCellStyle1;
      this.dgvWOs.Location = new System.Drawing.Point(6, 36);
      this.dgvWOs.Name = "dgvWOs";
      this.dgvWOs.RowHeadersWidth = 25;
      this.dgvWOs.RowTemplate.ReadOnly = true;
      this.dgvWOs.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dgvWOs.ShowCellToolTips = false;
      this.dgvWOs.Size = new System.Drawing.Size(1350, 547);
      this.dgvWOs.StandardTab = true;
      this.dgvWOs.TabIndex = 2;
      this.dgvWOs.DataSourceChanged += new System.EventHandler(this.dgvWOs_DataSourceChanged);
      this.dgvWOs.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvWOs_CellDoubleClick);
      this.dgvWOs.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellMouseEnter);
      this.dgvWOs.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellMouseLeave);
      this.dgvWOs.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvWOs_CellPainting);
      this.dgvWOs.SelectionChanged += new System.EventHandler(this.dgvWOs_SelectionChanged);
      this.dgvWOs.Enter += new System.EventHandler(this.dgvWOs_Enter);
      this.dgvWOs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvWOs_KeyDown);
      this.dgvWOs.Leave += new System.EventHandler(this.dgvWOs_Leave);
      this.dgvWOs.MouseEnter += new System.EventHandler(this.dgv_MouseEnter);
      this.dgvWOs.MouseLeave += new System.EventHandler(this.dgv_MouseLeave);
      // 
      // IconType
      // 
      this.IconType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
      dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
      dataGridViewCellStyle2.NullValue = "System.Drawing.Bitmap";
      this.IconType.DefaultCellStyle = dataGridViewCellStyle2;
      this.IconType.HeaderText = "";
      this.IconType.Image = ((System.Drawing.Image)(resources.GetObject("IconType.Image")));
      this.IconType.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Zoom;
      this.IconType.MinimumWidth = 20;
      this.IconType.Name = "IconType";
      this.IconType.ReadOnly = true;
      this.IconType.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      this.IconType.Width = 20;
      // 
      // ID
      // 
      this.ID.DataPropertyName = "ID";
      this.ID.HeaderText = "ID";
      this.ID.Name = "ID";
      this.ID.ReadOnly = true;
      this.ID.Visible = false;
      // 
      // fkInvoiceID
      // 
      this.fkInvoiceID.DataPropertyName = "InvoiceID";
      this.fkInvoiceID.HeaderText = "Invoice ID";
      this.fkInvoiceID.MinimumWidth = 100;
      this.fkInvoiceID.Name = "fkInvoiceID";
      this.fkInvoiceID.Visible = false;
      // 
      // WONo
      // 
      this.WONo.DataPropertyName = "WONo";
      this.WONo.FillWeight = 75F;
      this.WONo.HeaderText = "WO#";
      this.WONo.Name = "WONo";
      this.WONo.ReadOnly = true;
      // 
      // EntryDate
      // 
      this.EntryDate.DataPropertyName = "EntryDate";
      dataGridViewCellStyle3.Format = "d";
      dataGridViewCellStyle3.NullValue = null;
      this.EntryDate.DefaultCellStyle = dataGridViewCellStyle3;
      this.EntryDate.HeaderText = "Date";
      this.EntryDate.Name = "EntryDate";
      this.EntryDate.ReadOnly = true;
      // 
      // Status
      // 
      this.Status.DataPropertyName = "Status";
      this.Status.HeaderText = "Status";
      this.Status.Name = "Status";
      this.Status.ReadOnly = true;
      // 
      // Customer
      // 
      this.Customer.DataPropertyName = "Customer";
      dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.Customer.DefaultCellStyle = dataGridViewCellStyle4;
      this.Customer.FillWeight = 200F;
      this.Customer.HeaderText = "Customer";
      this.Customer.MinimumWidth = 100;
      this.Customer.Name = "Customer";
      this.Customer.ReadOnly = true;
      // 
      // Description
      // 
      this.Description.DataPropertyName = "Desc";
      dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.Description.DefaultCellStyle = dataGridViewCellStyle5;
      this.Description.FillWeight = 300F;
      this.Description.HeaderText = "Description";
      this.Description.MinimumWidth = 100;
      this.Description.Name = "Description";
      this.Description.ReadOnly = true;
      // 
      // PartNo
      // 
      this.PartNo.DataPropertyName = "PartNo";
      this.PartNo.HeaderText = "Part No.";
      this.PartNo.Name = "PartNo";
      this.PartNo.ReadOnly = true;
      // 
      // SerialNo
      // 
      this.SerialNo.DataPropertyName = "SerialNo";
      this.SerialNo.HeaderText = "Serial No.";
      this.SerialNo.Name = "SerialNo";
      this.SerialNo.ReadOnly = true;
      // 
      // CustomerOrderNo
      // 
      this.CustomerOrderNo.DataPropertyName = "CustomerOrderNo";
      this.CustomerOrderNo.FillWeight = 150F;
      this.CustomerOrderNo.HeaderText = "Customer Order No.";
      this.CustomerOrderNo.Name = "CustomerOrderNo";
      this.CustomerOrderNo.ReadOnly = true;
      // 
      // CustomerRegNo
      // 
      this.CustomerRegNo.DataPropertyName = "CustomerRegNo";
      this.CustomerRegNo.FillWeight = 150F;
      this.CustomerRegNo.HeaderText = "Customer Reg. No.";
      this.CustomerRegNo.Name = "CustomerRegNo";
      this.CustomerRegNo.ReadOnly = true;
      // 
      // InvoiceNo
      // 
      this.InvoiceNo.DataPropertyName = "InvoiceNo";
      this.InvoiceNo.HeaderText = "Invoice No.";
      this.InvoiceNo.Name = "InvoiceNo";
      this.InvoiceNo.ReadOnly = true;
      // 
      // cmsWOs
      // 
      this.cmsWOs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiAddWO,
            this.toolStripSeparator6,
            this.cmiEditWO,
            this.cmiDeleteWO,
            this.toolStripSeparator10,
            this.cmiCopyWO,
            this.cmiChangeWOStatus});
      this.cmsWOs.Name = "cmsWOs";
      this.cmsWOs.Size = new System.Drawing.Size(212, 126);
      this.cmsWOs.Opening += new System.ComponentModel.CancelEventHandler(this.cmsWOs_Opening);
      // 
      // cmiAddWO
      // 
      this.cmiAddWO.Image = ((System.Drawing.Image)(resources.GetObject("cmiAddWO.Image")));
      this.cmiAddWO.Name = "cmiAddWO";
      this.cmiAddWO.Size = new System.Drawing.Size(211, 22);
      this.cmiAddWO.Text = "Add WorkOrder";
      this.cmiAddWO.Click += new System.EventHandler(this.cmiAddWO_Click);
      // 
      // toolStripSeparator6
      // 
      this.toolStripSeparator6.Name = "toolStripSeparator6";
      this.toolStripSeparator6.Size = new System.Drawing.Size(208, 6);
      // 
      // cmiEditWO
      // 
      this.cmiEditWO.Image = ((System.Drawing.Image)(resources.GetObject("cmiEditWO.Image")));
      this.cmiEditWO.Name = "cmiEditWO";
      this.cmiEditWO.Size = new System.Drawing.Size(211, 22);
      this.cmiEditWO.Text = "Edit WorkOrder";
      this.cmiEditWO.Click += new System.EventHandler(this.cmiEditWO_Click);
      // 
      // cmiDeleteWO
      // 
      this.cmiDeleteWO.Image = ((System.Drawing.Image)(resources.GetObject("cmiDeleteWO.Image")));
      this.cmiDeleteWO.Name = "cmiDeleteWO";
      this.cmiDeleteWO.Size = new System.Drawing.Size(211, 22);
      this.cmiDeleteWO.Text = "Delete WorkOrder";
      this.cmiDeleteWO.Click += new System.EventHandler(this.cmiDeleteWO_Click);
      // 
      // toolStripSeparator10
      // 
      this.toolStripSeparator10.Name = "toolStripSeparator10";
      this.toolStripSeparator10.Size = new System.Drawing.Size(208, 6);
      // 
      // cmiCopyWO
      // 
      this.cmiCopyWO.Image = ((System.Drawing.Image)(resources.GetObject("cmiCopyWO.Image")));
      this.cmiCopyWO.Name = "cmiCopyWO";
      this.cmiCopyWO.Size = new System.Drawing.Size(211, 22);
      this.cmiCopyWO.Text = "Copy WorkOrder";
      this.cmiCopyWO.Click += new System.EventHandler(this.cmiCopyWO_Click);
      // 
      // cmiChangeWOStatus
      // 
      this.cmiChangeWOStatus.Image = ((System.Drawing.Image)(resources.GetObject("cmiChangeWOStatus.Image")));
      this.cmiChangeWOStatus.Name = "cmiChangeWOStatus";
      this.cmiChangeWOStatus.Size = new System.Drawing.Size(211, 22);
      this.cmiChangeWOStatus.Text = "Change WorkOrder Status";
      this.cmiChangeWOStatus.Click += new System.EventHandler(this.cmiChangeWOStatus_Click);
      // 
      // tpInvoices
      // 
      this.tpInvoices.BackColor = System.Drawing.SystemColors.ActiveCaption;
      this.tpInvoices.Controls.Add(this.bnScaleScreenInvoices);
      this.tpInvoices.Controls.Add(this.tbQuickFilterInvoices);
      this.tpInvoices.Controls.Add(this.lbQuickFilterInvoices);
      this.tpInvoices.Controls.Add(this.dgvInvoices);
      this.tpInvoices.ImageKey = "Invoice.ico";
      this.tpInvoices.Location = new System.Drawing.Point(4, 26);
      this.tpInvoices.Name = "tpInvoices";
      this.tpInvoices.Padding = new System.Windows.Forms.Padding(3);
      this.tpInvoices.Size = new System.Drawing.Size(1362, 584);
      this.tpInvoices.TabIndex = 1;
      this.tpInvoices.Text = "Invoices";
      // 
      // bnScaleScreenInvoices
      // 
      this.bnScaleScreenInvoices.BackColor = System.Drawing.Color.Transparent;
      this.bnScaleScreenInvoices.Image = ((System.Drawing.Image)(resources.GetObject("bnScaleScreenInvoices.Image")));
      this.bnScaleScreenInvoices.Location = new System.Drawing.Point(6, 4);
      this.bnScaleScreenInvoices.Name = "bnScaleScreenInvoices";
      this.bnScaleScreenInvoices.Size = new System.Drawing.Size(22, 19);
      this.bnScaleScreenInvoices.TabIndex = 29;
      this.bnScaleScreenInvoices.UseVisualStyleBackColor = false;
      this.bnScaleScreenInvoices.Click += new System.EventHandler(this.bnScaleScreenWOs_Click);
      // 
      // tbQuickFilterInvoices
      // 
      this.tbQuickFilterInvoices.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.tbQuickFilterInvoices.Location = new System.Drawing.Point(1110, 6);
      this.tbQuickFilterInvoices.Name = "tbQuickFilterInvoices";
      this.tbQuickFilterInvoices.Size = new System.Drawing.Size(246, 20);
      this.tbQuickFilterInvoices.TabIndex = 0;
      this.toolTip1.SetToolTip(this.tbQuickFilterInvoices, "Enter text to filter the table.");
      this.tbQuickFilterInvoices.Leave += new System.EventHandler(this.tbQuickFilterInvoices_Leave);
      this.tbQuickFilterInvoices.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.tbQuickFilterInvoices_PreviewKeyDown);
      // 
      // lbQuickFilterInvoices
      // 
      this.lbQuickFilterInvoices.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.lbQuickFilterInvoices.Location = new System.Drawing.Point(841, 9);
      this.lbQuickFilterInvoices.Name = "lbQuickFilterInvoices";
      this.lbQuickFilterInvoices.Size = new System.Drawing.Size(263, 24);
      this.lbQuickFilterInvoices.TabIndex = 5;
      this.lbQuickFilterInvoices.Text = "Quick Invoices Filter:";
      this.lbQuickFilterInvoices.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // dgvInvoices
      // 
      this.dgvInvoices.AllowUserToAddRows = false;
      this.dgvInvoices.AllowUserToDeleteRows = false;
      this.dgvInvoices.AllowUserToOrderColumns = true;
      this.dgvInvoices.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.dgvInvoices.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
      this.dgvInvoices.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
      this.dgvInvoices.ColumnHeadersHeight = 25;
      this.dgvInvoices.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.InvoiceIconType,
            this.InvoiceID,
            this.InvoiceNumber,
            this.InvoiceDate,
            this.InvoiceStatus,
            this.DateShipped,
            this.ShippedVia,
            this.ShippedTo,
            this.SoldTo});
      this.dgvInvoices.ContextMenuStrip = this.cmsInvoices;
      dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
      dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.ControlText;
      dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
      dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
      this.dgvInvoices.DefaultCellStyle = dataGridViewCellStyle6;
      this.dgvInvoices.Location = new System.Drawing.Point(6, 36);
      this.dgvInvoices.Name = "dgvInvoices";
      this.dgvInvoices.RowHeadersWidth = 25;
      this.dgvInvoices.RowTemplate.ReadOnly = true;
      this.dgvInvoices.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dgvInvoices.ShowCellToolTips = false;
      this.dgvInvoices.Size = new System.Drawing.Size(1350, 547);
      this.dgvInvoices.StandardTab = true;
      this.dgvInvoices.TabIndex = 1;
      this.dgvInvoices.DataSourceChanged += new System.EventHandler(this.dgvInvoices_DataSourceChanged);
      this.dgvInvoices.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvInvoices_CellMouseDoubleClick);
      this.dgvInvoices.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellMouseEnter);
      this.dgvInvoices.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellMouseLeave);
      this.dgvInvoices.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvInvoices_CellPainting);
      this.dgvInvoices.SelectionChanged += new System.EventHandler(this.dgvInvoices_SelectionChanged);
      this.dgvInvoices.Enter += new System.EventHandler(this.dgvInvoices_Enter);
      this.dgvInvoices.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvInvoices_KeyDown);
      this.dgvInvoices.Leave += new System.EventHandler(this.dgvInvoices_Leave);
      // 
      // InvoiceIconType
      // 
      this.InvoiceIconType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
      dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
      dataGridViewCellStyle7.NullValue = "System.Drawing.Bitmap";
      this.InvoiceIconType.DefaultCellStyle = dataGridViewCellStyle7;
      this.InvoiceIconType.HeaderText = "";
      this.InvoiceIconType.Image = ((System.Drawing.Image)(resources.GetObject("InvoiceIconType.Image")));
      this.InvoiceIconType.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Zoom;
      this.InvoiceIconType.MinimumWidth = 20;
      this.InvoiceIconType.Name = "InvoiceIconType";
      this.InvoiceIconType.ReadOnly = true;
      this.InvoiceIconType.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      this.InvoiceIconType.Width = 20;
      // 
      // InvoiceID
      // 
      this.InvoiceID.DataPropertyName = "ID";
      this.InvoiceID.HeaderText = "ID";
      this.InvoiceID.Name = "InvoiceID";
      this.InvoiceID.ReadOnly = true;
      this.InvoiceID.Visible = false;
      // 
      // InvoiceNumber
      // 
      this.InvoiceNumber.DataPropertyName = "InvoiceNo";
      this.InvoiceNumber.HeaderText = "Invoice#";
      this.InvoiceNumber.MinimumWidth = 50;
      this.InvoiceNumber.Name = "InvoiceNumber";
      this.InvoiceNumber.ReadOnly = true;
      // 
      // InvoiceDate
      // 
      this.InvoiceDate.DataPropertyName = "InvoiceDate";
      dataGridViewCellStyle8.Format = "d";
      dataGridViewCellStyle8.NullValue = null;
      this.InvoiceDate.DefaultCellStyle = dataGridViewCellStyle8;
      this.InvoiceDate.HeaderText = "Invoice Date";
      this.InvoiceDate.MinimumWidth = 50;
      this.InvoiceDate.Name = "InvoiceDate";
      this.InvoiceDate.ReadOnly = true;
      // 
      // InvoiceStatus
      // 
      this.InvoiceStatus.DataPropertyName = "InvoiceStatus";
      this.InvoiceStatus.HeaderText = "Invoice Status";
      this.InvoiceStatus.MinimumWidth = 50;
      this.InvoiceStatus.Name = "InvoiceStatus";
      this.InvoiceStatus.ReadOnly = true;
      // 
      // DateShipped
      // 
      this.DateShipped.DataPropertyName = "DateShipped";
      dataGridViewCellStyle9.Format = "d";
      dataGridViewCellStyle9.NullValue = null;
      this.DateShipped.DefaultCellStyle = dataGridViewCellStyle9;
      this.DateShipped.FillWeight = 75F;
      this.DateShipped.HeaderText = "Ship Date";
      this.DateShipped.MinimumWidth = 50;
      this.DateShipped.Name = "DateShipped";
      this.DateShipped.ReadOnly = true;
      // 
      // ShippedVia
      // 
      this.ShippedVia.DataPropertyName = "ShippedVia";
      this.ShippedVia.FillWeight = 300F;
      this.ShippedVia.HeaderText = "Ship Via";
      this.ShippedVia.MinimumWidth = 50;
      this.ShippedVia.Name = "ShippedVia";
      this.ShippedVia.ReadOnly = true;
      // 
      // ShippedTo
      // 
      this.ShippedTo.DataPropertyName = "ShipTo";
      dataGridViewCellStyle10.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.ShippedTo.DefaultCellStyle = dataGridViewCellStyle10;
      this.ShippedTo.FillWeight = 300F;
      this.ShippedTo.HeaderText = "Ship To";
      this.ShippedTo.MinimumWidth = 50;
      this.ShippedTo.Name = "ShippedTo";
      this.ShippedTo.ReadOnly = true;
      // 
      // SoldTo
      // 
      this.SoldTo.DataPropertyName = "SoldTo";
      dataGridViewCellStyle11.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.SoldTo.DefaultCellStyle = dataGridViewCellStyle11;
      this.SoldTo.FillWeight = 300F;
      this.SoldTo.HeaderText = "SoldTo";
      this.SoldTo.MinimumWidth = 50;
      this.SoldTo.Name = "SoldTo";
      this.SoldTo.ReadOnly = true;
      // 
      // cmsInvoices
      // 
      this.cmsInvoices.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiAddInvoice,
            this.cmiEditInvoice,
            this.toolStripSeparator7,
            this.cmiViewInvoice,
            this.cmiViewPerforma,
            this.toolStripSeparator11,
            this.cmiVoidInvoice,
            this.cmiDeleteInvoice});
      this.cmsInvoices.Name = "cmsInvoices";
      this.cmsInvoices.Size = new System.Drawing.Size(152, 148);
      this.cmsInvoices.Opening += new System.ComponentModel.CancelEventHandler(this.cmsInvoices_Opening);
      // 
      // cmiAddInvoice
      // 
      this.cmiAddInvoice.Image = ((System.Drawing.Image)(resources.GetObject("cmiAddInvoice.Image")));
      this.cmiAddInvoice.Name = "cmiAddInvoice";
      this.cmiAddInvoice.Size = new System.Drawing.Size(151, 22);
      this.cmiAddInvoice.Text = "Add Invoice";
      this.cmiAddInvoice.Click += new System.EventHandler(this.cmiAddInvoice_Click);
      // 
      // cmiEditInvoice
      // 
      this.cmiEditInvoice.Image = ((System.Drawing.Image)(resources.GetObject("cmiEditInvoice.Image")));
      this.cmiEditInvoice.Name = "cmiEditInvoice";
      this.cmiEditInvoice.Size = new System.Drawing.Size(151, 22);
      this.cmiEditInvoice.Text = "Edit Invoice";
      this.cmiEditInvoice.Click += new System.EventHandler(this.cmiEditInvoice_Click);
      // 
      // toolStripSeparator7
      // 
      this.toolStripSeparator7.Name = "toolStripSeparator7";
      this.toolStripSeparator7.Size = new System.Drawing.Size(148, 6);
      // 
      // cmiViewInvoice
      // 
      this.cmiViewInvoice.Image = ((System.Drawing.Image)(resources.GetObject("cmiViewInvoice.Image")));
      this.cmiViewInvoice.Name = "cmiViewInvoice";
      this.cmiViewInvoice.Size = new System.Drawing.Size(151, 22);
      this.cmiViewInvoice.Text = "View Invoice";
      this.cmiViewInvoice.Click += new System.EventHandler(this.cmiViewInvoice_Click);
      // 
      // cmiViewPerforma
      // 
      this.cmiViewPerforma.Image = ((System.Drawing.Image)(resources.GetObject("cmiViewPerforma.Image")));
      this.cmiViewPerforma.Name = "cmiViewPerforma";
      this.cmiViewPerforma.Size = new System.Drawing.Size(151, 22);
      this.cmiViewPerforma.Text = "View Performa";
      this.cmiViewPerforma.Click += new System.EventHandler(this.cmiViewPerforma_Click);
      // 
      // toolStripSeparator11
      // 
      this.toolStripSeparator11.Name = "toolStripSeparator11";
      this.toolStripSeparator11.Size = new System.Drawing.Size(148, 6);
      // 
      // cmiVoidInvoice
      // 
      this.cmiVoidInvoice.Image = ((System.Drawing.Image)(resources.GetObject("cmiVoidInvoice.Image")));
      this.cmiVoidInvoice.Name = "cmiVoidInvoice";
      this.cmiVoidInvoice.Size = new System.Drawing.Size(151, 22);
      this.cmiVoidInvoice.Text = "Void Invoice";
      this.cmiVoidInvoice.Click += new System.EventHandler(this.cmiVoidInvoice_Click);
      // 
      // cmiDeleteInvoice
      // 
      this.cmiDeleteInvoice.Image = ((System.Drawing.Image)(resources.GetObject("cmiDeleteInvoice.Image")));
      this.cmiDeleteInvoice.Name = "cmiDeleteInvoice";
      this.cmiDeleteInvoice.Size = new System.Drawing.Size(151, 22);
      this.cmiDeleteInvoice.Text = "Delete Invoice";
      this.cmiDeleteInvoice.Click += new System.EventHandler(this.cmiDeleteInvoice_Click);
      // 
      // imageList1
      // 
      this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
      this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
      this.imageList1.Images.SetKeyName(0, "WorkOrder.ico");
      this.imageList1.Images.SetKeyName(1, "Invoice.ico");
      // 
      // toolTip1
      // 
      this.toolTip1.IsBalloon = true;
      // 
      // frmMain
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(1370, 687);
      this.Controls.Add(this.toolStripContainer1);
      this.Controls.Add(this.statusStrip1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "frmMain";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Work Order";
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmMain_FormClosed);
      this.Load += new System.EventHandler(this.frmMain_Load);
      this.menuStrip1.ResumeLayout(false);
      this.menuStrip1.PerformLayout();
      this.toolStrip1.ResumeLayout(false);
      this.toolStrip1.PerformLayout();
      this.statusStrip1.ResumeLayout(false);
      this.statusStrip1.PerformLayout();
      this.toolStripContainer1.ContentPanel.ResumeLayout(false);
      this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
      this.toolStripContainer1.TopToolStripPanel.PerformLayout();
      this.toolStripContainer1.ResumeLayout(false);
      this.toolStripContainer1.PerformLayout();
      this.tabControl1.ResumeLayout(false);
      this.tpWorkOrders.ResumeLayout(false);
      this.tpWorkOrders.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgvWOs)).EndInit();
      this.cmsWOs.ResumeLayout(false);
      this.tpInvoices.ResumeLayout(false);
      this.tpInvoices.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgvInvoices)).EndInit();
      this.cmsInvoices.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    private System.Windows.Forms.MenuStrip menuStrip1;
    private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem newDatabaseToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem existingDatabaseToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem closeDatabaseToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
    private System.Windows.Forms.ToolStripMenuItem importDatabaseToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem updateToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem releaseNotesToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem licensekeyToolStripMenuItem;
    private System.Windows.Forms.ToolStrip toolStrip1;
    private System.Windows.Forms.ToolStripButton NewDatabaseToolStripButton;
    private System.Windows.Forms.ToolStripButton existingdatabaseToolStripButton;
    private System.Windows.Forms.ToolStripButton closedbToolStripButton;
    private System.Windows.Forms.ToolStripButton RefreshToolStripButton;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
    private System.Windows.Forms.ToolStripButton helpToolStripButton;
    private System.Windows.Forms.StatusStrip statusStrip1;
    private System.Windows.Forms.ToolStripStatusLabel toolStripStatusWOsRowCount;
    private System.Windows.Forms.ToolStripStatusLabel trialmsgToolStripStatusLabel;
    private System.Windows.Forms.ToolStripContainer toolStripContainer1;
    internal System.Windows.Forms.TextBox tbQuickFilterWOs;
    private System.Windows.Forms.Label lbQuickFilterWO;
    private System.Windows.Forms.TabControl tabControl1;
    private System.Windows.Forms.TabPage tpWorkOrders;
    internal System.Windows.Forms.DataGridView dgvWOs;
    private System.Windows.Forms.TabPage tpInvoices;
    internal System.Windows.Forms.TextBox tbQuickFilterInvoices;
    private System.Windows.Forms.Label lbQuickFilterInvoices;
    internal System.Windows.Forms.DataGridView dgvInvoices;
    private System.Windows.Forms.ImageList imageList1;
    private System.Windows.Forms.ToolStripStatusLabel toolStripStatusInvoicesRowCount;
    private System.Windows.Forms.ContextMenuStrip cmsWOs;
    private System.Windows.Forms.ToolStripMenuItem cmiAddWO;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
    private System.Windows.Forms.ToolStripMenuItem cmiEditWO;
    private System.Windows.Forms.ToolStripMenuItem cmiDeleteWO;
    private System.Windows.Forms.ContextMenuStrip cmsInvoices;
    private System.Windows.Forms.ToolStripMenuItem cmiAddInvoice;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
    private System.Windows.Forms.ToolStripMenuItem cmiDeleteInvoice;
    private System.Windows.Forms.ToolStripMenuItem cmiViewInvoice;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
    private System.Windows.Forms.ToolStripMenuItem linkToMinimizerDatabaseToolStripMenuItem;
    private System.Windows.Forms.Label lbWOStatus;
    internal System.Windows.Forms.ComboBox cbWOStatus;
    private System.Windows.Forms.ToolStripMenuItem cmiVoidInvoice;
    private System.Windows.Forms.ToolStripMenuItem reportToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem ledgerToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem allledgerToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem selectionledgerToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem workorderToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem allworkorderToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem selectionworkorderToolStripMenuItem;
    private System.Windows.Forms.DataGridViewImageColumn IconType;
    private System.Windows.Forms.DataGridViewTextBoxColumn ID;
    private System.Windows.Forms.DataGridViewTextBoxColumn fkInvoiceID;
    private System.Windows.Forms.DataGridViewTextBoxColumn WONo;
    private System.Windows.Forms.DataGridViewTextBoxColumn EntryDate;
    private System.Windows.Forms.DataGridViewTextBoxColumn Status;
    private System.Windows.Forms.DataGridViewTextBoxColumn Customer;
    private System.Windows.Forms.DataGridViewTextBoxColumn Description;
    private System.Windows.Forms.DataGridViewTextBoxColumn PartNo;
    private System.Windows.Forms.DataGridViewTextBoxColumn SerialNo;
    private System.Windows.Forms.DataGridViewTextBoxColumn CustomerOrderNo;
    private System.Windows.Forms.DataGridViewTextBoxColumn CustomerRegNo;
    private System.Windows.Forms.DataGridViewTextBoxColumn InvoiceNo;
    private System.Windows.Forms.ToolStripButton toolStripDeleteWorkOrder;
    private System.Windows.Forms.ToolStripButton toolStripAddWorkOrder;
    private System.Windows.Forms.ToolStripButton toolStripEditWorkOrder;
    private System.Windows.Forms.ToolStripButton toolStripAddInvoice;
    private System.Windows.Forms.ToolStripButton toolStripViewInvoice;
    private System.Windows.Forms.ToolStripButton toolStripVoidInvoice;
    private System.Windows.Forms.ToolStripButton toolStripDeleteInvoice;
    private System.Windows.Forms.DataGridViewImageColumn InvoiceIconType;
    private System.Windows.Forms.DataGridViewTextBoxColumn InvoiceID;
    private System.Windows.Forms.DataGridViewTextBoxColumn InvoiceNumber;
    private System.Windows.Forms.DataGridViewTextBoxColumn InvoiceDate;
    private System.Windows.Forms.DataGridViewTextBoxColumn InvoiceStatus;
    private System.Windows.Forms.DataGridViewTextBoxColumn DateShipped;
    private System.Windows.Forms.DataGridViewTextBoxColumn ShippedVia;
    private System.Windows.Forms.DataGridViewTextBoxColumn ShippedTo;
    private System.Windows.Forms.DataGridViewTextBoxColumn SoldTo;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
    private System.Windows.Forms.ToolStripMenuItem cmiCopyWO;
    private System.Windows.Forms.ToolStripMenuItem cmiChangeWOStatus;
    private System.Windows.Forms.ToolStripButton toolStripCopyWorkOrder;
    private System.Windows.Forms.ToolStripButton toolStripChangeWorkOrderStatus;
    private System.Windows.Forms.ToolStripMenuItem cmiEditInvoice;
    private System.Windows.Forms.ToolStripButton toolStripEditInvoice;
    private System.Windows.Forms.Button bnScaleScreenWOs;
    private System.Windows.Forms.Button bnScaleScreenInvoices;
    private System.Windows.Forms.ToolStripMenuItem agreementToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem cmiViewPerforma;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
    private System.Windows.Forms.ToolStripButton toolStripViewPerforma;
  }
}
