/*
 * Shows one of two embedded RDLC reports in a ReportViewer, picking the report, its data and the
 * window icon from the caption passed to the constructor. On load it restores window bounds and
 * zoom from the registry. It then builds a DataView, either from the main form's work-order grid
 * or from database queries, and binds it as "WOsDS". While rendering, the viewer raises
 * SubreportProcessing for each subreport instance, and the handler supplies that work order's item
 * rows. On closing, bounds and zoom are written back under the same registry keys.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using System.IO;

using static rrrClassLibrary.rrrClsMiscellaneous;
using static rrrClassLibrary.rrrClsDataGridViewMethods;

namespace WorkOrder
{
    public partial class frmReporting : Form
    {
        private clsSQLiteDB m_objDB;
        private frmMain m_frmMain;

        /// <summary>
        /// The caption becomes Text, which frmReporting_Load switches on, so it must match one of
        /// the four case labels exactly.
        /// </summary>
        public frmReporting(frmMain frmMain, clsSQLiteDB objDB, string tCaption)
        {
            InitializeComponent();
            m_frmMain = frmMain;
            m_objDB = objDB;
            this.Text = tCaption;
        }

        private void frmReporting_Load(object sender, EventArgs e)
        {
            try
            {
                // Set registry keys
                LoadScreenSettings();

                // Initialize local variables
                DataView objView = null;
                string strReportFilename = null;
                object[] arrSelRows;
                string tFilter;

                switch (Text)
                {
                    case "Ledger - All":
                        Icon = Icon.ExtractAssociatedIcon(Path.Combine("Content", "table-select-all-icon.ico"));
                        // Uses the grid's current view as it stands, so the grid's filter and sort
                        // are what the ledger prints.
                        objView = (DataView)m_frmMain.dgvWOs.DataSource;
                        strReportFilename = "WorkOrder.Ledger.rdlc";
                        break;

                    case "Ledger - Selection":
                        Icon = Icon.ExtractAssociatedIcon(Path.Combine("Content", "table-select-row-icon.ico"));
                        arrSelRows = GetSelectedCellValues(m_frmMain.dgvWOs, "ID", enSelRowOrder.Ascending);
                        // Example: selected IDs 3, 7 and 9 give "3 OR ID=7 OR ID=9", which the
                        // next line prefixes to form the RowFilter "ID=3 OR ID=7 OR ID=9".
                        tFilter = string.Join(" OR ID=", arrSelRows);
                        tFilter = "ID=" + tFilter;
                        DataTable tblWOs = ((DataView)m_frmMain.dgvWOs.DataSource).Table;
                        // A new view over the same table applies the selection filter with the
                        // grid's current sort, leaving the grid's own view unchanged.
                        objView = new DataView(tblWOs, tFilter, m_objDB.GetDataViewWOSort(m_frmMain.dgvWOs), DataViewRowState.CurrentRows);
                        strReportFilename = "WorkOrder.Ledger.rdlc";
                        break;

                    case "WorkOrder - All":
                        Icon = Icon.ExtractAssociatedIcon(Path.Combine("Content", "Doc-single-icon.ico"));
                        objView = m_objDB.GetSQLiteReportWorkOrderAllDS();
                        strReportFilename = "WorkOrder.WorkOrder.rdlc";
                        break;

                    case "WorkOrder - Selection":
                        Icon = Icon.ExtractAssociatedIcon(Path.Combine("Content", "Documents-icon.ico"));
                        arrSelRows = GetSelectedCellValues(m_frmMain.dgvWOs, "ID", enSelRowOrder.Ascending);
                        objView = m_objDB.GetSQLiteReportWorkOrderSelectionDS(arrSelRows);
                        strReportFilename = "WorkOrder.WorkOrder.rdlc";
                        break;
                }

                // Subscribed before RefreshReport so subreport data can be supplied once rendering
                // starts.
                reportViewer1.LocalReport.SubreportProcessing += LocalReport_SubreportProcessing;
                // The name "WOsDS" must match the dataset name declared in the RDLC.
                ReportDataSource rds = new ReportDataSource("WOsDS", objView);
                reportViewer1.LocalReport.ReportEmbeddedResource = strReportFilename;
                // Clearing first leaves exactly one data source bound to the main report.
                reportViewer1.LocalReport.DataSources.Clear();
                reportViewer1.LocalReport.DataSources.Add(rds);
                reportViewer1.RefreshReport();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Error in frmReporting", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void LocalReport_SubreportProcessing(object sender, SubreportProcessingEventArgs e)
        {
            // Get sub-report parameters
            long lngWOID = long.Parse(e.Parameters["WOID"].Values[0]);

            // Add subreport data source
            DataView objView = m_objDB.GetSQLiteReportWorkOrderItems(lngWOID);
            // "WOItemsDS" and "EmptyDS" must match the dataset names declared in the subreport
            // definition.
            ReportDataSource rdsItems = new ReportDataSource("WOItemsDS", objView);
            e.DataSources.Add(rdsItems);

            // Add connector data source (blank table)
            DataTable objTable = new DataTable();
            // One string column holding a single null row gives the subreport a one-row dataset
            // with no real data.
            objTable.Columns.Add("Empty", typeof(string));
            objTable.Rows.Add(DBNull.Value);
            ReportDataSource rdsEmpty = new ReportDataSource("EmptyDS", objTable);
            e.DataSources.Add(rdsEmpty);
        }

        private void frmReporting_FormClosing(object sender, FormClosingEventArgs e)
        {
            SaveScreenSettings();
        }

        #region "Helper methods"

        private void LoadScreenSettings()
        {
            string tLeft = GetRegistryValue("Software\\WorkOrder", "Report_Left", (string)null);
            string tTop = GetRegistryValue("Software\\WorkOrder", "Report_Top", (string)null);
            string tWidth = GetRegistryValue("Software\\WorkOrder", "Report_Width", (string)null);
            string tHeight = GetRegistryValue("Software\\WorkOrder", "Report_Height", (string)null);

            // Bounds are applied only when all four values are stored, so on a first run the
            // designer size is kept. A stored value that is not an integer makes int.Parse throw,
            // and Load's catch reports it.
            if (tLeft != null &&
                tTop != null &&
                tWidth != null &&
                tHeight != null)
            {
                Left = int.Parse(tLeft);
                Top = int.Parse(tTop);
                Width = int.Parse(tWidth);
                Height = int.Parse(tHeight);
            }

            reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);

            // Defaults of 0 and 100 are used when nothing has been stored yet.
            reportViewer1.ZoomMode = (ZoomMode)GetRegistryValue("Software\\WorkOrder", "Report_ZoomMode", (object)0);
            reportViewer1.ZoomPercent = Convert.ToInt32(GetRegistryValue("Software\\WorkOrder", "Report_ZoomPercent", (object)100));
        }

        private void SaveScreenSettings()
        {
            // Writes the same six keys that LoadScreenSettings reads, so the next report window
            // opens where this one closed.
            SetRegistryValue("Software\\WorkOrder", "Report_Left", Left);
            SetRegistryValue("Software\\WorkOrder", "Report_Top", Top);
            SetRegistryValue("Software\\WorkOrder", "Report_Width", Width);
            SetRegistryValue("Software\\WorkOrder", "Report_Height", Height);

            SetRegistryValue("Software\\WorkOrder", "Report_ZoomMode", reportViewer1.ZoomMode);
            SetRegistryValue("Software\\WorkOrder", "Report_ZoomPercent", reportViewer1.ZoomPercent);
        }


        #endregion
    }
}
