/*
 * Provides the data layer for a work-order and invoicing WinForms program stored in one SQLite
 * file: it checks a file, loads work orders, items, customers and invoices into grids and boxes,
 * and writes edits back. Most methods take the file from m_tDBPath, which must be set first;
 * VerifyDB and IsWODB take a path argument instead, so a file can be vetted before it is adopted.
 * Most methods open their own connection through GetConnection and close it when done. Multi-step
 * writes run in one transaction and pass the connection and transaction to private helpers that
 * wrap any error in a new exception, so the outer method rolls back and shows the message.
 * Invoicing stamps work orders and items with an invoice; voiding copies them back as uninvoiced
 * rows; deleting clears the stamp.
 */
using rrrClassLibrary;
using System;
using System.Collections;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;

namespace WorkOrder
{
    /// <summary>
    /// Holds no open connection between calls; the only state is the owning form and the database
    /// path, so every method can be called on its own once m_tDBPath is set.
    /// </summary>
    public class clsSQLiteDB
    {
        /// <summary>
        /// Owning main form, read for the quick-filter text box, the status combo box and the main
        /// work-order grid, and used as the owner of error message boxes.
        /// </summary>
        private frmMain m_frmMain;
        /// <summary>
        /// Path of the current database file; null until a caller assigns it, and every method that
        /// calls GetConnection(m_tDBPath) depends on it being set first.
        /// </summary>
        public string m_tDBPath = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="frm">frmMain object</param>
        public clsSQLiteDB(frmMain frm)
        {
            // Keeps the form reference only; no database work happens here, so the object is
            // usable before any path is known.
            m_frmMain = frm;

        }   // Constructor

        /// <summary>
        /// Get a SQLite connection object.
        /// </summary>
        /// <param name="tDBPath">File path to database</param>
        /// <returns>SQLiteConnection object</returns>
        public SQLiteConnection GetConnection(string tDBPath)
        {
            // The returned connection is not opened here; each caller opens it, or lets a data
            // adapter open and close it during Fill.
            SQLiteConnection cnn = null;

            try
            {
                // The path is wrapped in single quotes so spaces in it survive, and
                // foreign_keys=on turns on SQLite foreign-key enforcement for this connection,
                // since SQLite leaves it off per connection by default.
                cnn = new SQLiteConnection("Data Source = '" + tDBPath + "';foreign_keys=on");
                return cnn;
            }
            catch (Exception e)
            {
                throw e;
            }

        }   // GetConnection

        /// <summary>
        /// Run Integrity Check on database.
        /// </summary>
        /// <param name="tDBPath">File path to database</param>
        /// <returns>SQlite function call result</returns>
        public string VerifyDB(string tDBPath)
        {
            // Holds the first result row of the check; SQLite's integrity_check yields the single
            // row "ok" when no problem is found, otherwise one or more rows of messages, of which
            // ExecuteScalar keeps only the first.
            string returnValue = null;

            SQLiteConnection cnn = null;

            try
            {
                string cmdText = "PRAGMA integrity_check";

                cnn = GetConnection(tDBPath);
                cnn.Open();

                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn);
                // Any exception from opening or running the check is not caught here; it passes to
                // the caller after the finally block closes the connection.
                returnValue = (string)sqlCmd.ExecuteScalar();

                cnn.Close();

                return returnValue;
            }   // try
            finally
            {
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();

            }   // finally

        }   // VerifyDB

        /// <summary>
        /// Verify this is a Work Order database.
        /// </summary>
        /// <param name="tDBPath">File path to database</param>
        /// <returns>Valid file indicator: True=Valid, False=Invalid</returns>
        public bool IsWODB(string tDBPath)
        {
            // Stays false unless the marker row is found, so a readable SQLite file without the
            // expected row yields false, while a file without tblDBInfo raises an exception from
            // the query instead.
            bool bValidFile = false;

            SQLiteConnection cnn = null;

            // Marker text searched for in tblDBInfo.Description; it is wrapped in % wildcards
            // below, so it may appear anywhere in the description.
            string tValidationString = "workorder";

            try
            {
                // SQLite LIKE ignores case for ASCII letters by default, so a description holding
                // the marker in any letter case matches.
                string cmdText = "SELECT Description FROM tblDBInfo WHERE Description LIKE @tValidationString";

                cnn = GetConnection(tDBPath);    // Make connection
                cnn.Open();    // Open connection

                // Create command object for SELECT statement using connection.
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn);

                // Assign command object parameters
                sqlCmd.Parameters.Add("@tValidationString", DbType.String);
                // The value becomes %workorder%, matching any Description containing the marker.
                sqlCmd.Parameters["@tValidationString"].Value = "%" + tValidationString + "%";

                // Execute the query
                string tQueryResult = (string)sqlCmd.ExecuteScalar();

                cnn.Close();

                // ExecuteScalar returns null when no row matches, and an empty Description also
                // counts as not found.
                if (tQueryResult != null && tQueryResult.Length > 0)
                    bValidFile = true;

                return bValidFile;
            }
            finally
            {
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();
            }

        }   // IsWODB

        #region Populate Anything

        /// <summary>
        /// Loads every work order with its invoice number for the main grid; the caller applies
        /// filtering and sorting through a DataView, so this query returns all rows that pass the
        /// void test.
        /// </summary>
        public DataTable GetWorkOrders()
        {
            SQLiteConnection cnn = null;

            DataTable dtWorkOrders = null;

            try
            {
                // The LEFT JOIN keeps uninvoiced work orders; the WHERE clause drops only work
                // orders whose invoice status is "void" in any letter case, and the IS NULL branch
                // keeps uninvoiced rows and rows whose invoice has no status.
                string tSelect = "SELECT tblWOs.ID, tblWOs.WONo, tblWOs.EntryDate, tblWOs.Status, tblWOs.Customer, tblWOs.Desc, tblWOs.PartNo, tblWOs.SerialNo, tblWOs.CustomerOrderNo, tblWOs.CustomerRegNo, tblWOs.InvoiceID, tblInvoices.InvoiceNo FROM tblWOs LEFT JOIN tblInvoices ON tblWOs.InvoiceID = tblInvoices.ID WHERE (lower(tblInvoices.InvoiceStatus) <> 'void' OR tblInvoices.InvoiceStatus IS NULL)";

                dtWorkOrders = new DataTable();

                cnn = GetConnection(m_tDBPath);
                SQLiteDataAdapter da = new SQLiteDataAdapter(tSelect, cnn);

                // Fill opens the closed connection itself and closes it again afterwards, which is
                // why no explicit Open call appears; the finally check only matters if the
                // connection is left open.
                da.Fill(dtWorkOrders);
            }
            finally
            {
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();

            }   // finally

            // Returns an empty table only if the query finds no rows; on an exception the finally
            // runs and the exception passes to the caller.
            return dtWorkOrders;

        }   // GetWorkOrders

        /// <summary>
        /// Populate Work Orders DataGridView
        /// </summary>
        /// <param name="dgv"></param>
        public void PopulateWorkOrders(DataGridView dgv)
        {
            // Turn off Auto Generated Columns feature so columns are same order
            // as tab index.
            dgv.AutoGenerateColumns = false;

            // Any error while loading is shown in a message box owned by the main form and the
            // grid keeps its previous data source.
            try
            {
                DataTable dtWorkOrders = GetWorkOrders();

                // Row filter and sort are rebuilt from the current quick-filter text, status combo
                // box and grid sort state on every call, so calling this again after any of these
                // change refreshes the view.
                DataView view = new DataView(dtWorkOrders,
                    GetDataViewWORowFilter(dgv),
                    GetDataViewWOSort(dgv),
                    DataViewRowState.CurrentRows);

                // Binding a DataView rather than the table lets the grid show the filtered and
                // sorted subset while the underlying table keeps all rows.
                dgv.DataSource = view;

                // Binding selects the first row by default; clearing it leaves the grid with
                // nothing selected after each refresh.
                dgv.ClearSelection();

            }   // try
            catch (Exception e)
            {
                MessageBox.Show(m_frmMain, e.Message, "Error in PopulateWorkOrders", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }   // PopulateWorkOrders

        /// <summary>
        /// Build dataview Work Order row filter.
        /// </summary>
        /// <param name="dgv"></param>
        /// <returns></returns>
        public string GetDataViewWORowFilter(DataGridView dgv)
        {
            // Stays null when neither filter applies, and a null row filter makes the DataView
            // show every row.
            string rowFilter = null;

            // Quick filter
            string quickFilterText = m_frmMain.tbQuickFilterWOs.Text;

            if (!string.IsNullOrWhiteSpace(quickFilterText))
            {
                // Quote doubling keeps a single quote in the search text inside the filter's
                // string literal, so O'Brien becomes O''Brien.
                quickFilterText = quickFilterText.Replace("'", "''");
                // DataView LIKE treats % as a wildcard; wrapping it in brackets makes a typed %
                // match a literal percent sign, so 5% becomes 5[%].
                quickFilterText = quickFilterText.Replace("%", "[%]");

                // Surrounding wildcards turn the text into a contains test, for example O'Brien 5%
                // yields Like '%O''Brien 5[%]%'.
                quickFilterText = "Like '%" + quickFilterText + "%'";

                // The same contains test is OR-ed across eight text columns and the whole group is
                // parenthesised so a status condition appended later with AND applies to all of
                // it.
                rowFilter = "([WONo] " + quickFilterText +
                    " Or [Status] " + quickFilterText +
                    " Or [Customer] " + quickFilterText +
                    " Or [Desc] " + quickFilterText +
                    " Or [PartNo] " + quickFilterText +
                    " Or [SerialNo] " + quickFilterText +
                    " Or [CustomerOrderNo] " + quickFilterText +
                    " Or [CustomerRegNo] " + quickFilterText + ")";
            }

            // Status filter
            if (m_frmMain.cbWOStatus.Text != "All")
            {
                // AND is added only when a quick-filter group already exists, so a status-only
                // filter starts without a leading connector.
                if (!string.IsNullOrWhiteSpace(rowFilter))
                    rowFilter += " AND ";
                // Combo text "All" skips status filtering entirely; any other value is compared
                // for equality with the Status column.
                rowFilter += "([Status] = '" + m_frmMain.cbWOStatus.Text + "'";
                // Some combo values also admit a second stored status: choosing InProcess yields
                // ([Status] = 'InProcess' OR [Status] = 'Proceed'), and choosing New also admits
                // Pending.
                if (m_frmMain.cbWOStatus.Text == "InProcess")
                    rowFilter += " OR [Status] = 'Proceed'";
                if (m_frmMain.cbWOStatus.Text == "New")
                    rowFilter += " OR [Status] = 'Pending'";

                // Closes the parenthesis opened with the first status comparison, so the OR
                // alternatives stay grouped under the AND.
                rowFilter += ")";
            }

            // Also used by GetSQLiteReportWorkOrderAllDS, so the all-work-orders report shows the
            // same subset as the main grid.
            return rowFilter;
        }   // GetDataViewWORowFilter

        /// <summary>
        /// Build dataview Work Order sort.
        /// </summary>
        /// <param name="dgv"></param>
        /// <returns></returns>
        public string GetDataViewWOSort(DataGridView dgv)
        {
            // With no sorted column the view falls back to WONo; DataPropertyName is used
            // otherwise so the sort names the table column rather than the grid column.
            string sortColumn = "WONo";
            if (dgv.SortedColumn != null)
                sortColumn = dgv.SortedColumn.DataPropertyName;

            string strSortOrder = "DESC";
            // Every order other than Ascending, including None, maps to DESC, so an unsorted grid
            // shows the highest work order number first.
            if (dgv.SortOrder == SortOrder.Ascending)
                strSortOrder = "ASC";

            // Brackets keep column names such as Desc valid in the DataView sort expression; the
            // default result is "[WONo] DESC".
            return "[" + sortColumn + "] " + strSortOrder;

        }   // GetDataViewWOSort

        /// <summary>
        /// Get Work Order and Item database data.
        /// </summary>
        /// <param name="frm"></param>
        /// <returns></returns>
        public bool GetWorkOrder(frmAddEditWO frm)
        {
            // Reader and connection are closed in the finally block, so both are released whether
            // the load succeeds or throws.
            SQLiteConnection cnn = null;
            SQLiteDataReader sqlReader = null;

            try
            {
                // Selects all work-order columns plus the invoice number from the joined invoice,
                // looked up by frm.m_lID, which the caller sets before calling.
                string cmdText = "SELECT tblWOs.*, tblInvoices.InvoiceNo FROM tblWOs LEFT JOIN tblInvoices ON tblWOs.InvoiceID = tblInvoices.ID WHERE (tblWOs.ID=@ID)";

                cnn = GetConnection(m_tDBPath);
                cnn.Open();

                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn);
                sqlCmd.Parameters.Add("@ID", DbType.Int64);
                sqlCmd.Parameters["@ID"].Value = frm.m_lID;

                sqlReader = sqlCmd.ExecuteReader();

                // When no row matches, the form's fields are left as they were, yet the method
                // still loads items and returns true.
                if (sqlReader.Read())
                {
                    frm.tbWONo.Text = sqlReader["WONo"].ToString();
                    frm.dtEntryDate.Text = sqlReader["EntryDate"].ToString();
                    frm.cbCustomers.Text = sqlReader["Customer"].ToString();
                    frm.tbDesc.Text = sqlReader["Desc"].ToString();
                    frm.cbWOStatus.Text = sqlReader["Status"].ToString();
                    frm.tbInvoiceNo.Text = sqlReader["InvoiceNo"].ToString();
                    frm.tbCustomerOrderNo.Text = sqlReader["CustomerOrderNo"].ToString();
                    frm.tbInspector.Text = sqlReader["Inspector"].ToString();
                    frm.tbPartNo.Text = sqlReader["PartNo"].ToString();
                    frm.tbSerialNo.Text = sqlReader["SerialNo"].ToString();
                    frm.tbCellYear.Text = sqlReader["CellYear"].ToString();
                    frm.tbConstNo.Text = sqlReader["ConstNo"].ToString();
                    frm.tbManufacturer.Text = sqlReader["Manufacturer"].ToString();
                    frm.tbNetPrice.Text = sqlReader["NetPrice"].ToString();
                    frm.tbProblems.Text = sqlReader["Problems"].ToString();
                    frm.tbResults.Text = sqlReader["Results"].ToString();
                    frm.tbCustomerRegNo.Text = sqlReader["CustomerRegNo"].ToString();
                }

                // Loads the item grid over the same open connection, so this must run before the
                // finally block closes it.
                GetWorkOrderItems(frm, frm.m_lID, cnn);

                // Returns true after any run that does not throw; exceptions from the query
                // propagate to the caller.
                return true;

            }   // try
            finally
            {
                if (sqlReader != null && !sqlReader.IsClosed)
                    sqlReader.Close();

                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();

            }   // finally

        }   // GetWorkOrder

        /// <summary>
        /// Get additional Work Order items.
        /// </summary>
        /// <param name="frm"></param>
        /// <param name="lWOID"></param>
        /// <param name="cnn"></param>
        /// <returns></returns>
        public bool GetWorkOrderItems(frmAddEditWO frm, long lWOID, SQLiteConnection cnn)
        {
            // Stays false if anything fails, because the catch below swallows every exception and
            // leaves the item grid unchanged.
            bool bReturn = false;

            frm.dgvWOItems.AutoGenerateColumns = false;

            try
            {
                string cmdText = "SELECT * FROM tblWOItems WHERE (WOID=@WOID)";

                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn);
                sqlCmd.Parameters.Add("@WOID", DbType.Int64);
                // The filter value is taken from frm.m_lID.
                sqlCmd.Parameters["@WOID"].Value = frm.m_lID; 
                
                SQLiteDataAdapter da = new SQLiteDataAdapter(sqlCmd);
                DataTable dtWOItems = new DataTable();

                // Rows filled here start in the Unchanged state; UpdateWorkOrderItems later relies
                // on each row's Added, Modified or Deleted state to decide which SQL to run, so
                // the table must stay the grid's data source while editing.
                da.Fill(dtWOItems);

                frm.dgvWOItems.DataSource = dtWOItems;

                // Set only after the grid is bound, so true means the items were loaded.
                bReturn = true;
            }
            catch { }
            finally { }

            return bReturn;

        }   // GetWorkOrderItems

        /// <summary>
        /// Copy WO to a new WO.
        /// </summary>
        /// <param name="frm"></param>
        /// <param name="lID"></param>
        /// <returns></returns>
        public Object CopyWorkOrder(Form frm, long lID)
        {
            // INSERT ... SELECT copies most columns from the source row in the database, while the
            // parameters supply a fresh number and entry date and clear the invoice link and the
            // invoice prices.
            string cmdText = "INSERT INTO tblWOs (InvoiceID, WONo, EntryDate, InvoiceNo, Status, Desc, PartNo, SerialNo, ConstNo, CellYear, Manufacturer, NetPrice, Inspector, CustomerID, Customer, CustomerRegNo, CustomerOrderNo, Problems, Results, ListPrice, Amount) SELECT @InvoiceID, @WONo, @EntryDate, @InvoiceNo, Status, Desc, PartNo, SerialNo, ConstNo, CellYear, Manufacturer, NetPrice, Inspector, CustomerID, Customer, CustomerRegNo, CustomerOrderNo, Problems, Results, @ListPrice, @Amount FROM tblWOs WHERE ID=@ID";

            Object objReturn = null;

            SQLiteConnection cnn = null;
            SQLiteTransaction trn = null;

            // Open connection
            try
            {
                cnn = GetConnection(m_tDBPath);
                cnn.Open();

                // Start a database transaction
                trn = cnn.BeginTransaction();

                // Create command object for the copy statement.
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn, trn);

                // A null value leaves InvoiceID empty, so the copy counts as uninvoiced and passes
                // the void filter in GetWorkOrders.
                sqlCmd.Parameters.AddWithValue("@InvoiceID", null);
                // GetNextWONo opens its own short-lived connection; the new number is kept so the
                // copied items receive the same number below.
                string tNewWONo = GetNextWONo();
                sqlCmd.Parameters.AddWithValue("@WONo", tNewWONo);
                // Sortable format "s" gives 2-digit fields such as yyyy-MM-ddTHH:mm:ss; replacing
                // T with a space stores it as yyyy-MM-dd HH:mm:ss.
                sqlCmd.Parameters.AddWithValue("@EntryDate", DateTime.Now.ToString("s").Replace("T", " "));
                sqlCmd.Parameters.AddWithValue("@InvoiceNo", null);
                sqlCmd.Parameters.AddWithValue("@ListPrice", null);
                sqlCmd.Parameters.AddWithValue("@Amount", null);
                sqlCmd.Parameters.AddWithValue("@ID", lID);

                int nRows = sqlCmd.ExecuteNonQuery();

                // A source ID that matches no row inserts nothing, so the transaction is rolled
                // back and the method returns null.
                if (nRows > 0)
                {
                    //--------------------------------------------------------
                    //  Commit transaction if successful return new work order
                    //  ID, else rollback transaction.
                    //--------------------------------------------------------
                    sqlCmd.CommandText = "SELECT last_insert_rowid() FROM tblWOs";
                    // last_insert_rowid() reports the rowid of this connection's latest insert;
                    // selecting it FROM tblWOs yields one row per table row, and ExecuteScalar
                    // keeps the first, so the value is the new work order's ID as a boxed long.
                    objReturn = sqlCmd.ExecuteScalar();

                    // Items must be copied before Commit so the work order and its items are saved
                    // together or not at all; a failure here throws and is caught below.
                    CopyWorkOrderItems(lID, (long)objReturn, tNewWONo, cnn);

                    // Commit happens only after both inserts succeed, making the copy
                    // all-or-nothing.
                    trn.Commit();
                }
                else
                {
                    // Zero rows means the source work order was not found; rollback leaves the
                    // database unchanged.
                    trn.Rollback();
                }
            }   // try
            catch (Exception e)
            {
                // Resetting the result tells the caller the copy failed even if the new ID had
                // already been read.
                objReturn = null;
                // Roll back transaction.
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        trn.Rollback();

                // The error is reported to the user here rather than thrown, so callers only see a
                // null return.
                MessageBox.Show(frm, e.Message, "Error in CopyWO", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            finally
            {
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();
            }

            // Returns the new ID as an object holding a long, or null when nothing was copied.
            return objReturn;

        }   // CopyWorkOrder

        /// <summary>
        /// Copies every item of work order lID to work order lWOID in one INSERT ... SELECT,
        /// stamping each copy with the new work order number; returns the number of items copied,
        /// zero when the source has none.
        /// </summary>
        private int CopyWorkOrderItems(long lID, long lWOID, string tWONo, SQLiteConnection cnn)
        {
            int nRows = 0;

            // The item's Item text and NetPrice are copied from the source rows; invoice and
            // pricing columns are not listed, so the copies are not tied to any invoice.
            string cmdText = "INSERT INTO tblWOItems (WOID, WONo, Item, NetPrice) SELECT @WOID, @WONo, Item, NetPrice FROM tblWOItems WHERE WOID=@lID";

            try
            {
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn);

                // Assign Work Order Items command parameters
                sqlCmd.Parameters.AddWithValue("@WOID", lWOID);
                sqlCmd.Parameters.AddWithValue("@WONo", tWONo);
                sqlCmd.Parameters.AddWithValue("@lID", lID);
                // Runs on the caller's open connection, inside whatever transaction the caller
                // started.
                nRows = sqlCmd.ExecuteNonQuery();
            }   // try
            catch (Exception e)
            {
                // Wrapping the error lets the calling method's catch block roll back the whole
                // copy and report the failure.
                throw new Exception("Error in CopyWOItems", e);
            }

            return nRows;

        }   // CopyWorkOrderItems

        /// <summary>
        /// Update Work Order Status.
        /// </summary>
        /// <param name="frm"></param>
        /// <param name="tWOStatus"></param>
        /// <param name="lID"></param>
        /// <returns></returns>
        public int UpdateWorkOrderStatus(Form frm, string tWOStatus, long lID)
        {
            // Changes only the Status column, leaving all other work-order fields untouched.
            string cmdText = "UPDATE tblWOs SET Status=@Status WHERE ( ID=@ID )";

            int nRows = 0;

            SQLiteConnection cnn = null;
            SQLiteTransaction trn = null;

            // Open connection
            try
            {
                cnn = GetConnection(m_tDBPath);
                cnn.Open();

                // Start a database transaction
                trn = cnn.BeginTransaction();

                // Create command object for Update statement using connection.
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn, trn);

                // Assign Items command parameters
                sqlCmd.Parameters.AddWithValue("@ID", lID);
                sqlCmd.Parameters.AddWithValue("@Status", tWOStatus);

                // Execute sqlComm query
                nRows = sqlCmd.ExecuteNonQuery();

                //-------------------------------------------------------
                //  Commit transaction if successful return 
                //  Number of Item Rows updated or inserted, else 
                //  rollback transaction.
                //-------------------------------------------------------
                if (nRows > 0)
                    trn.Commit();
                else
                    trn.Rollback();

            }   // try
            catch (Exception e)
            {
                // Roll back transaction.
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        trn.Rollback();

                // Errors are reported to the user and rolled back; the caller sees only the row
                // count returned below.
                MessageBox.Show(frm, e.Message, "Error in UpdateWOStatus", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            finally
            {
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();
            }

            // Returns 1 when the work order existed and was updated, 0 when no row matched or the
            // update failed.
            return nRows;

        }   // UpdateWorkOrderStatus

        /// <summary>
        /// Insert Work Order and Item database data.
        /// </summary>
        /// <param name="frm"></param>
        /// <returns></returns>
        public int InsertWorkOrder(frmAddEditWO frm)
        {
            // Inserts a new work order from the add/edit form; InvoiceID, ListPrice and Amount are
            // stored as null, so the new row starts uninvoiced.
            string cmdText = "INSERT INTO tblWOs (InvoiceID, WONo, EntryDate, InvoiceNo, Status, Desc, PartNo, SerialNo, ConstNo, CellYear, Manufacturer, NetPrice, Inspector, CustomerID, Customer, CustomerRegNo, CustomerOrderNo, Problems, Results, ListPrice, Amount) VALUES (@InvoiceID, @WONo, @EntryDate, @InvoiceNo, @Status, @Desc, @PartNo, @SerialNo, @ConstNo, @CellYear, @Manufacturer, @NetPrice, @Inspector, @CustomerID, @Customer, @CustomerRegNo, @CustomerOrderNo, @Problems, @Results, @ListPrice, @Amount)";

            int nRows = 0;

            SQLiteConnection cnn = null;
            SQLiteTransaction trn = null;

            // Open connection
            try
            {
                cnn = GetConnection(m_tDBPath);
                cnn.Open();

                // Start a database transaction
                trn = cnn.BeginTransaction();

                // Create command object for Insert statement using connection.
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn, trn);

                // Assign Items command parameters
                sqlCmd.Parameters.AddWithValue("@InvoiceID", null);
                // Text fields are trimmed on both ends before saving, so stray spaces do not
                // affect later number lookups such as IsExistingWONo.
                sqlCmd.Parameters.AddWithValue("@WONo", frm.tbWONo.Text.Trim());
                // Date is stored as yyyy-MM-dd HH:mm:ss text, the same format the other writers
                // use, so rows compare and sort consistently.
                sqlCmd.Parameters.AddWithValue("@EntryDate", frm.dtEntryDate.Value.ToString("s").Replace("T", " "));
                sqlCmd.Parameters.AddWithValue("@InvoiceNo", frm.tbInvoiceNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@Status", frm.cbWOStatus.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@Desc", frm.tbDesc.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@PartNo", frm.tbPartNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@SerialNo", frm.tbSerialNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@ConstNo", frm.tbConstNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@CellYear", frm.tbCellYear.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@Manufacturer", frm.tbManufacturer.Text.Trim());
                // The price is taken from the form's currency object rather than the text box, so
                // it is saved as a number.
                sqlCmd.Parameters.AddWithValue("@NetPrice", frm.m_objNetPrice.CurrencyDoubleValue);
                sqlCmd.Parameters.AddWithValue("@Inspector", frm.tbInspector.Text.Trim());
                // CustomerID comes from the combo box's selected value, while the Customer name
                // below is its displayed text, so both must refer to the same entry.
                sqlCmd.Parameters.AddWithValue("@CustomerID", frm.cbCustomers.SelectedValue);
                // Only trailing spaces are trimmed from the customer name.
                sqlCmd.Parameters.AddWithValue("@Customer", frm.cbCustomers.Text.TrimEnd());
                sqlCmd.Parameters.AddWithValue("@CustomerRegNo", frm.tbCustomerRegNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@CustomerOrderNo", frm.tbCustomerOrderNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@Problems", frm.tbProblems.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@Results", frm.tbResults.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@ListPrice", null);
                sqlCmd.Parameters.AddWithValue("@Amount", null);

                // Execute sqlComm query
                nRows = sqlCmd.ExecuteNonQuery();

                //------------------------------------------------------------------
                //  Update Work Order Items table.  Get Work Order id first.
                //------------------------------------------------------------------
                sqlCmd.CommandText = "SELECT last_insert_rowid() FROM tblWOs";
                // The new ID is written into the form immediately so the item insert below can
                // link to it; it is set before Commit, so it holds the new ID even if the
                // transaction is later rolled back.
                frm.m_lID = (long)sqlCmd.ExecuteScalar();

                // Writes the item grid's pending changes in the same transaction; any failure
                // throws, so the work order insert is rolled back too.
                UpdateWorkOrderItems(frm, frm.m_lID, frm.tbWONo.Text.Trim(), cnn);

                //-------------------------------------------------------
                //  Commit transaction if successful return 
                //  Number of Work Order Rows updated or inserted, else 
                //  rollback transaction.
                //-------------------------------------------------------
                trn.Commit();
                // Returns the number of work-order rows inserted, which is 1 on success; item row
                // counts are not added.
                return nRows;
            }   // try
            catch (Exception e)
            {
                // Roll back transaction.
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        trn.Rollback();

                // Errors roll back the work order and its items together and are shown to the user
                // rather than thrown.
                MessageBox.Show(frm, e.Message, "Error in InsertWOs", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            finally
            {
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();
            }

            // Reached only after an error, returning whatever count had been recorded before the
            // failure.
            return nRows;

        }   // InsertWorkOrder

        /// <summary>
        /// Update Work Order and Item database data.
        /// </summary>
        /// <param name="frm"></param>
        /// <returns></returns>
        public int UpdateWorkOrder(frmAddEditWO frm)
        {
            // Rewrites every editable work-order column from the form, keyed by frm.m_lID, and
            // also writes the invoice fields and prices from the parameters below.
            string cmdText = "UPDATE tblWOs SET InvoiceID=@InvoiceID, WONo=@WONo, EntryDate=@EntryDate, InvoiceNo=@InvoiceNo, Status=@Status, Desc=@Desc, PartNo=@PartNo, SerialNo=@SerialNo, ConstNo=@ConstNo, CellYear=@CellYear, Manufacturer=@Manufacturer, NetPrice=@NetPrice, Inspector=@Inspector, CustomerID=@CustomerID, Customer=@Customer, CustomerRegNo=@CustomerRegNo, CustomerOrderNo=@CustomerOrderNo, Problems=@Problems, Results=@Results, ListPrice=@ListPrice, Amount=@Amount WHERE (ID=@ID)";

            int nRows = 0;

            SQLiteConnection cnn = null;
            SQLiteTransaction trn = null;

            // Open connection
            try
            {
                cnn = GetConnection(m_tDBPath);
                cnn.Open();

                // Start a database transaction
                trn = cnn.BeginTransaction();

                // Create command object for Update statement using connection.
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn, trn);

                // Assign Items command parameters
                sqlCmd.Parameters.AddWithValue("@ID", frm.m_lID);
                // InvoiceID, InvoiceNo, ListPrice and Amount are all set to null here, so saving
                // through this method removes any invoice link; invoiced work orders go through
                // UpdateInvoicedWorkOrder instead.
                sqlCmd.Parameters.AddWithValue("@InvoiceID", null);
                sqlCmd.Parameters.AddWithValue("@WONo", frm.tbWONo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@EntryDate", frm.dtEntryDate.Value.ToString("s").Replace("T", " "));
                // InvoiceNo is cleared even though the form shows the joined invoice number loaded
                // by GetWorkOrder.
                sqlCmd.Parameters.AddWithValue("@InvoiceNo", null);
                sqlCmd.Parameters.AddWithValue("@Status", frm.cbWOStatus.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@Desc", frm.tbDesc.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@PartNo", frm.tbPartNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@SerialNo", frm.tbSerialNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@ConstNo", frm.tbConstNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@CellYear", frm.tbCellYear.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@Manufacturer", frm.tbManufacturer.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@NetPrice", frm.m_objNetPrice.CurrencyDoubleValue);
                sqlCmd.Parameters.AddWithValue("@Inspector", frm.tbInspector.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@CustomerID", frm.cbCustomers.SelectedValue);
                sqlCmd.Parameters.AddWithValue("@Customer", frm.cbCustomers.Text.TrimEnd());
                sqlCmd.Parameters.AddWithValue("@CustomerRegNo", frm.tbCustomerRegNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@CustomerOrderNo", frm.tbCustomerOrderNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@Problems", frm.tbProblems.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@Results", frm.tbResults.Text.Trim());
                // Prices set at invoicing time are cleared along with the invoice link.
                sqlCmd.Parameters.AddWithValue("@ListPrice", null);
                sqlCmd.Parameters.AddWithValue("@Amount", null);

                // Execute sqlComm query
                nRows = sqlCmd.ExecuteNonQuery();

                //------------------------------------------------------------------
                //  Update Work Order Items table
                //------------------------------------------------------------------
                UpdateWorkOrderItems(frm, frm.m_lID, frm.tbWONo.Text.Trim(), cnn);

                //-------------------------------------------------------
                //  Commit transaction if successful return 
                //  Number of Work Order Rows updated or inserted, else 
                //  rollback transaction.
                //-------------------------------------------------------
                trn.Commit();
                // Returns the count of updated work-order rows, 1 when the ID exists and 0 when it
                // does not; the items are written regardless.
                return nRows;
            }   // try
            catch (Exception e)
            {
                // Roll back transaction.
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        trn.Rollback();

                MessageBox.Show(frm, e.Message, "Error in UpdateWOs", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            finally
            {
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();
            }

            // Reached only after an error, returning whatever count had been recorded before the
            // failure.
            return nRows;

        }   // UpdateWorkOrder

        /// <summary>
        /// Saves an invoiced work order while keeping its invoice link, number, customer and prices
        /// intact; items are not written by this method.
        /// </summary>
        public int UpdateInvoicedWorkOrder(frmAddEditWO frm)
        {
            string cmdText;

            // Only descriptive fields are updated; WONo, NetPrice, CustomerID, Customer,
            // InvoiceID, InvoiceNo, ListPrice and Amount are absent from the SET list, so invoiced
            // totals cannot be changed through this path.
            cmdText = cmdText = "UPDATE tblWOs SET EntryDate=@EntryDate, Status=@Status, Desc=@Desc, PartNo=@PartNo, SerialNo=@SerialNo, ConstNo=@ConstNo, CellYear=@CellYear, Manufacturer=@Manufacturer, Inspector=@Inspector, CustomerRegNo=@CustomerRegNo, CustomerOrderNo=@CustomerOrderNo, Problems=@Problems, Results=@Results WHERE (ID=@ID)";

            int nRows = 0;

            SQLiteConnection cnn = null;
            SQLiteTransaction trn = null;

            // Open connection
            try
            {
                cnn = GetConnection(m_tDBPath);
                cnn.Open();

                // Start a database transaction
                trn = cnn.BeginTransaction();

                // Create command object for Update statement using connection.
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn, trn);

                // Assign Items command parameters
                sqlCmd.Parameters.AddWithValue("@ID", frm.m_lID);
                // The date uses the same yyyy-MM-dd HH:mm:ss text format as the other writers.
                sqlCmd.Parameters.AddWithValue("@EntryDate", frm.dtEntryDate.Value.ToString("s").Replace("T", " "));
                sqlCmd.Parameters.AddWithValue("@Status", frm.cbWOStatus.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@Desc", frm.tbDesc.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@PartNo", frm.tbPartNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@SerialNo", frm.tbSerialNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@ConstNo", frm.tbConstNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@CellYear", frm.tbCellYear.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@Manufacturer", frm.tbManufacturer.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@Inspector", frm.tbInspector.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@CustomerRegNo", frm.tbCustomerRegNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@CustomerOrderNo", frm.tbCustomerOrderNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@Problems", frm.tbProblems.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@Results", frm.tbResults.Text.Trim());

                // Execute sqlComm query
                nRows = sqlCmd.ExecuteNonQuery();

                //-------------------------------------------------------
                //  Commit transaction if successful return 
                //  Number of Work Order Rows updated or inserted, else 
                //  rollback transaction.
                //-------------------------------------------------------
                trn.Commit();
                // Returns the number of updated rows, 1 when the work order exists and 0 when it
                // does not.
                return nRows;
            }   // try
            catch (Exception e)
            {
                // Roll back transaction.
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        trn.Rollback();

                MessageBox.Show(frm, e.Message, "Error in UpdateInvoicedWOs", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            finally
            {
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();
            }

            return nRows;

        }   // UpdateInvoicedWorkOrder
         
        /// <summary>
        /// Writes pending changes in the item grid's DataTable to tblWOItems using each row's
        /// RowState; it must run inside the caller's transaction and before the table's changes are
        /// accepted, or the states it relies on are lost.
        /// </summary>
        private int UpdateWorkOrderItems(frmAddEditWO frm, long lWOID, string tWONo, SQLiteConnection cnn)
        {
            int nRows = 0;

            // The grid's data source must be the DataTable bound by GetWorkOrderItems; the cast
            // throws otherwise, for example if it were a DataView.
            DataTable dtWorkOrderItems = (DataTable)frm.dgvWOItems.DataSource;

            // Unchanged rows fall through the switch below and cost no SQL, except that a
            // work-order number change turns them into Modified rows first.
            foreach (DataRow dr in dtWorkOrderItems.Rows)
            {
                // If WO No changed update dataset (Copy work order).
                // A deleted record has no current row version.
                if (dr.RowState != DataRowState.Deleted)
                    if (dr["WONo"].ToString() != tWONo)
                        dr["WONo"] = tWONo;

                // Example: after renumbering a work order that has 3 loaded items, 1 deleted and 1
                // added, the two remaining unchanged rows become Modified through the WONo
                // rewrite, giving 2 updates, 1 delete and 1 insert, and the sum of the counts is
                // returned.
                switch (dr.RowState)
                {
                    // New rows are inserted under lWOID, which is why InsertWorkOrder sets the new
                    // ID before calling this method.
                    case DataRowState.Added:
                        nRows = nRows + InsertWorkOrderItem(lWOID, dr, cnn);
                        break;
                    // Modified rows are updated by their own ID.
                    case DataRowState.Modified:
                        nRows = nRows + UpdateWorkOrderItem(dr, cnn);
                        break;
                    // Deleted rows can only be read through their original version, which
                    // DeleteWorkOrderItem uses to find the row ID.
                    case DataRowState.Deleted:
                        nRows = nRows + DeleteWorkOrderItem(dr, cnn);
                        break;
                }
            }

            // Returns the total row count across inserts, updates and deletes; InsertWorkOrder and
            // UpdateWorkOrder do not use it.
            return nRows;

        }   // UpdateWorkOrderItems

        /// <summary>
        /// Inserts one new item row for work order lWOID; returns 1 when inserted and wraps any
        /// error so the caller's transaction rolls back.
        /// </summary>
        private int InsertWorkOrderItem(long lWOID, DataRow dr, SQLiteConnection cnn)
        {
            int nRows = 0;

            // ID is not listed, so SQLite assigns the item's rowid.
            string cmdText = "INSERT INTO tblWOItems (WOID, WONo, Item, NetPrice) VALUES (@WOID, @WONo, @Item, @NetPrice)";

            try
            {
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn);

                // Assign Work Order Item command parameters
                sqlCmd.Parameters.AddWithValue("@WOID", lWOID);
                // Both text values are trimmed; an empty or null cell becomes an empty string
                // through ToString.
                sqlCmd.Parameters.AddWithValue("@WONo", dr["WONo"].ToString().Trim());
                sqlCmd.Parameters.AddWithValue("@Item", dr["Item"].ToString().Trim());

                // Only a value already boxed as double is saved as a price; an empty cell or
                // another numeric type stores NULL.
                if (IsDouble(dr["NetPrice"]))
                    sqlCmd.Parameters.AddWithValue("@NetPrice", (double)dr["NetPrice"]);
                else
                    sqlCmd.Parameters.AddWithValue("@NetPrice", null);

                // Runs on the caller's open connection within its transaction.
                nRows = sqlCmd.ExecuteNonQuery();

            }   // try
            catch (Exception e)
            {
                throw new Exception("Error in InsertWOItem", e);
            }

            return nRows;

        }   // InsertWorkOrderItem

        /// <summary>
        /// Reports whether obj is a boxed double; an unboxing cast succeeds only for exactly that
        /// type, so a boxed 12.5 gives true, while a boxed int 12, a decimal, a string or DBNull
        /// gives false.
        /// </summary>
        private static bool IsDouble(object obj)
        {
            bool bReturnValue = false;

            try
            {
                // The cast throws InvalidCastException for any other type, or
                // NullReferenceException for null, and the empty catch turns either into false.
                double xValue = (double)obj;

                bReturnValue = true;
            }
            catch { }

            // No numeric conversion is attempted, so callers get a plain yes or no for the stored
            // type.
            return bReturnValue;

        }   // IsDouble

        /// <summary>
        /// Rewrites one item's text, work order number and price by its ID; returns 1 when the row
        /// exists and 0 when it does not.
        /// </summary>
        private int UpdateWorkOrderItem(DataRow dr, SQLiteConnection cnn)
        {
            int nRows = 0;

            // WOID is not changed, so an item stays with the work order it was loaded for.
            string cmdText = "UPDATE tblWOItems SET Item=@Item, WONo=@WONo, NetPrice=@NetPrice WHERE (ID=@ID)";

            try
            {
                // Create command object for Update statement using connection.
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn);

                // Assign Items command parameters
                sqlCmd.Parameters.AddWithValue("@ID", (long)dr["ID"]);
                // Reads current values; for a renumbered work order this carries the new number
                // set in UpdateWorkOrderItems.
                sqlCmd.Parameters.AddWithValue("@WONo", dr["WONo"].ToString().Trim());
                sqlCmd.Parameters.AddWithValue("@Item", dr["Item"].ToString().Trim());

                // Same rule as the insert: only a boxed double is saved, anything else stores
                // NULL.
                if (IsDouble(dr["NetPrice"]))
                    sqlCmd.Parameters.AddWithValue("@NetPrice", (double)dr["NetPrice"]);
                else
                    sqlCmd.Parameters.AddWithValue("@NetPrice", null);

                nRows = sqlCmd.ExecuteNonQuery();

            }   // try
            catch (Exception e)
            {
                throw new Exception("Error in UpdateWorkOrderItem", e);
            }

            return nRows;

        }   // UpdateWorkOrderItem

        /// <summary>
        /// Deletes one item row by the ID it had when loaded; returns 1 when the row existed.
        /// </summary>
        private int DeleteWorkOrderItem(DataRow dr, SQLiteConnection cnn)
        {
            int nRows = 0;

            // Only this item's row is removed; its work order is untouched.
            string cmdText = "DELETE FROM tblWOItems WHERE (ID=@ID)";

            try
            {
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn);

                // Assign Work Order Item command parameters
                sqlCmd.Parameters.AddWithValue("@ID", (long)dr["ID", DataRowVersion.Original]);
                // Runs in the caller's transaction, so the delete is undone if a later step fails.
                nRows = sqlCmd.ExecuteNonQuery();

            }   // try
            catch (Exception e)
            {
                throw new Exception("Error in DeleteWorkOrderItem", e);
            }

            return nRows;

        }   // DeleteWorkOrderItem

        /// <summary>
        /// Check if this WO No already exists.
        /// </summary>
        /// <param name="tWONo"></param>
        /// <returns></returns>
        public bool IsExistingWONo(string tWONo)
        {
            // Stays false when no work order has the given number.
            bool bReturnValue = false;

            SQLiteConnection cnn = null;

            try
            {
                cnn = GetConnection(m_tDBPath);

                // Open connection
                cnn.Open();

                // The number is matched exactly after trimming, so "0005" and "5" count as
                // different numbers.
                string cmdText = "SELECT WONo FROM tblWOs WHERE (WONo = @WONo)";

                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn);

                // Assign item command parameters
                sqlCmd.Parameters.Add("@WONo", DbType.String);
                // Trimming mirrors InsertWorkOrder, which saves the trimmed text, so the
                // comparison uses the same form.
                sqlCmd.Parameters["@WONo"].Value = tWONo.Trim();

                // ExecuteScalar returns null when no row matches, which is what the test below
                // relies on.
                object objReturn = sqlCmd.ExecuteScalar();

                // Any matching row, including the work order currently being edited, counts as
                // existing.
                if (objReturn != null)
                    bReturnValue = true;
            }   // try
            catch (Exception e)
            {
                throw new Exception("Error in IsExistingWONo", e);
            }

            finally
            {
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();
            }

            return bReturnValue;

        }   // IsExistingWONo

        /// <summary>
        /// Return next Work Order Number assuming YYYYXXXX YYYY year, XXXX 0 to 9999
        /// </summary>
        /// <returns></returns>
        public string GetNextWONo()
        {
            // Builds numbers of the form year followed by a 4-digit sequence, as in the summary.
            string tWONo = null;

            SQLiteConnection cnn = null;

            try
            {
                cnn = GetConnection(m_tDBPath);

                // Open connection
                cnn.Open();

                // MAX over text compares strings, which matches numeric order only while all
                // sequence parts have the same length; the 4-digit padding below keeps them equal
                // up to 9999.
                string cmdText = "SELECT MAX(WONo) FROM tblWOs WHERE (WONo Like @WONo)";

                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn);

                // Assign item command parameters
                sqlCmd.Parameters.Add("@WONo", DbType.String);
                // Limits the search to numbers starting with the current 4-digit year, so each
                // year's sequence restarts.
                sqlCmd.Parameters["@WONo"].Value = DateTime.Today.Year.ToString() + "%";

                // An aggregate always returns one row, so the result is DBNull rather than null
                // when no number matches.
                object objReturn = sqlCmd.ExecuteScalar();

                int nNext = 0;

                // With no number yet this year, nNext stays 0 and the result is the year followed
                // by 0000.
                if (!objReturn.Equals(System.DBNull.Value))
                {
                    tWONo = (string)objReturn;

                    // Guards against a match that does not start with the year.
                    if (tWONo.IndexOf(DateTime.Today.Year.ToString()) == 0)
                    {
                        // Drops the 4 year digits and parses the rest, so a maximum ending in 0017
                        // gives 17, then 18.
                        string tNumeric = tWONo.Remove(0, 4);
                        // int.Parse throws if the remainder is not a plain integer, and the catch
                        // below wraps that error.
                        nNext = int.Parse(tNumeric);
                        nNext++;
                    }
                }
                // Pads both parts to at least 4 digits, so year plus sequence 18 becomes the year
                // followed by 0018.
                tWONo = string.Format("{0:0000}{1:0000}", DateTime.Today.Year, nNext);
            }   // try
            catch (Exception e)
            {
                // Errors are wrapped rather than shown, so CopyWorkOrder's catch reports them and
                // rolls back its copy.
                throw new Exception("Error in GetNextWONo", e);
            }

            finally
            {
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();
            }

            return tWONo;

        }   // GetNextWONo

        #endregion Populate Anything

        /// <summary>
        /// Loads the invoice list into the grid; unlike the work-order grid, the quick filter is
        /// applied in SQL and only sorting is done by the DataView.
        /// </summary>
        public void PopulateInvoices(DataGridView dgv)
        {
            // Turn off Auto Generated Columns feature so columns are same order
            // as tab index.
            dgv.AutoGenerateColumns = false;

            try
            {
                // The join to tblWOItems exists only so the quick filter can search item
                // descriptions; DISTINCT removes the duplicate rows the join creates, since an
                // invoice with several matching items would otherwise appear once per item.
                string cmdText = "SELECT DISTINCT(tblInvoices.ID), tblInvoices.InvoiceNo, InvoiceDate, InvoiceStatus, DateShipped, ShippedVia, ShipTo, SoldTo FROM tblInvoices LEFT JOIN tblWOItems ON tblWOItems.InvoiceID=tblInvoices.ID ";

                // A null filter appends nothing, because concatenating a null string adds an empty
                // string, so all invoices are listed.
                cmdText += GetDataViewInvoiceRowFilter(dgv);

                DataTable dt = new DataTable();

                SQLiteConnection cnn = GetConnection(m_tDBPath);
                SQLiteDataAdapter da = new SQLiteDataAdapter(cmdText, cnn);
                // Fill opens and closes the connection itself, leaving it closed once the table is
                // filled.
                da.Fill(dt);

                // The row filter is null here because filtering already happened in the WHERE
                // clause built above.
                DataView view = new DataView(dt,
                    null,
                    GetDataViewInvoiceSort(dgv),
                    DataViewRowState.CurrentRows);

                dgv.DataSource = view;

                dgv.ClearSelection();

            }   // try
            finally { }

        }   // PopulateInvoices

        /// <summary>
        /// Returns a complete WHERE clause for the invoice query, or null when the quick-filter box
        /// is empty.
        /// </summary>
        internal string GetDataViewInvoiceRowFilter(DataGridView dgv)
        {
            // Stays null when the quick filter is blank or whitespace.
            string rowFilter = null;

            // Quick filter
            string quickFilterText = m_frmMain.tbQuickFilterInvoices.Text;

            // Whitespace-only text counts as no filter.
            if (!string.IsNullOrWhiteSpace(quickFilterText))
            {
                // Doubling single quotes keeps the text inside the SQL string literal, so O'Brien
                // becomes O''Brien.
                quickFilterText = quickFilterText.Replace("'", "''");
                // SQLite LIKE does not give brackets any special meaning, so a typed % still acts
                // as a wildcard here and the brackets are matched as literal text.
                quickFilterText = quickFilterText.Replace("%", "[%]");

                // Surrounding % signs make each comparison a contains test.
                quickFilterText = "Like '%" + quickFilterText + "%'";

                // AND binds tighter than OR, so the last term reads ([Item] Like ...) And (WOID Is
                // Null): item text matches only count for items with no work order, while the
                // invoice number, status, shipping and sold-to matches apply to every invoice.
                rowFilter = "tblInvoices.[InvoiceNo] " + quickFilterText +
                    " Or [InvoiceStatus] " + quickFilterText +
                    " Or [ShippedVia] " + quickFilterText +
                    " Or [ShipTo] " + quickFilterText +
                    " Or [SoldTo] " + quickFilterText +
                    " Or ([Item] " + quickFilterText + ") And (tblWOItems.[WOID] IS Null)";

                // Wraps the whole condition in parentheses after WHERE so it forms one clause
                // appended to the base query.
                rowFilter = "WHERE (" + rowFilter + ")";
            }

            // Result is appended directly to the query in PopulateInvoices.
            return rowFilter;
        }   // GetDataViewInvoiceRowFilter

        /// <summary>
        /// Same rule as GetDataViewWOSort, falling back to InvoiceNo in descending order when no
        /// column is sorted.
        /// </summary>
        private string GetDataViewInvoiceSort(DataGridView dgv)
        {
            // DataPropertyName of the sorted grid column must match a column of the loaded table
            // for the sort to work.
            string sortColumn = "InvoiceNo";
            if (dgv.SortedColumn != null)
                sortColumn = dgv.SortedColumn.DataPropertyName;

            string strSortOrder = "DESC";
            if (dgv.SortOrder == SortOrder.Ascending)
                strSortOrder = "ASC";

            return "[" + sortColumn + "] " + strSortOrder;

        }   // GetDataViewInvoiceSort

        /// <summary>
        /// Lists customers that have completed, uninvoiced work orders, which are the customers an
        /// invoice can be raised for.
        /// </summary>
        public void PopulateCustomers(ComboBox cb)
        {
            //-------------------------------------------------
            //  Populate Customers combo box
            //-------------------------------------------------
            SQLiteConnection cnn = null;

            try
            {
                // Get all Customers that have completed, non-invoiced work orders
                string cmdText = "SELECT DISTINCT CustomerID, Customer FROM tblWOs WHERE(InvoiceID Is NULL AND Status = 'Complete') ORDER BY Customer ASC";

                // DISTINCT over CustomerID and Customer gives one entry per ID and name pair; the
                // same ID stored with two spellings of the name appears twice.
                DataTable dtCustomers = new DataTable();

                cnn = GetConnection(m_tDBPath);
                SQLiteDataAdapter da = new SQLiteDataAdapter(cmdText, cnn);
                da.Fill(dtCustomers);

                // Display and value members are set before the data source, so the combo box binds
                // with both names already known.
                cb.DisplayMember = "Customer";
                cb.ValueMember = "CustomerID";
                // SelectedValue then returns the CustomerID of the chosen entry, which
                // PopulateOurOrderNo takes as its filter.
                cb.DataSource = dtCustomers;
            }   // try
            catch (Exception e)
            {
                // Errors are wrapped and thrown to the form that asked for the list.
                throw new Exception("Unable to load Customers.", e);
            }

            finally
            {
                // Runs even on failure, leaving nothing selected so the user must pick a customer
                // explicitly.
                cb.SelectedIndex = -1;

                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();
            }

        }   // PopulateCustomers

        /// <summary>
        /// Lists one customer's uninvoiced work orders that are Complete or Pending, with a
        /// check-box column for choosing which to invoice.
        /// </summary>
        public void PopulateOurOrderNo(DataGridView dgv, object CustomerID)
        {
            dgv.AutoGenerateColumns = false;

            //-------------------------------------------------
            //  Populate OurOrderNo's datagridview
            //-------------------------------------------------
            SQLiteConnection cnn = null;

            try
            {
                // Get all Our Order Numbers for that have completed, non-invoiced, work orders
                string cmdText = "SELECT ID, WONo, CustomerOrderNo, Desc, Status FROM tblWOs WHERE(InvoiceID Is NULL AND (Status = 'Complete' OR Status = 'Pending' ) AND CustomerID = @CustomerID) ORDER BY WONo ASC";

                // Includes Pending as well as Complete, while PopulateCustomers lists only
                // customers with Complete work orders.
                DataTable dtWOs = new DataTable();

                cnn = GetConnection(m_tDBPath);

                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn);

                // Assign item command parameters
                sqlCmd.Parameters.AddWithValue("@CustomerID", CustomerID);

                // Fill opens and closes the connection around the query.
                SQLiteDataAdapter da = new SQLiteDataAdapter(sqlCmd);
                da.Fill(dtWOs);

                // Create check box column
                dtWOs.Columns.Add("Selected", typeof(System.Boolean));

                // Every new Selected cell starts as DBNull until the user ticks it;
                // GetSelectedOurOrderNos treats DBNull as unticked.
                dgv.DataSource = dtWOs;
            }   // try
            catch (Exception e)
            {
                // Errors are wrapped and passed to the caller.
                throw new Exception("Unable to load OurOrderNos.", e);
            }

            finally
            {
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();
            }

        }   // PopulateOurOrderNo

        /// <summary>
        /// Returns the IDs of ticked work orders joined with comma and space, for example "12, 15",
        /// or an empty string when none is ticked.
        /// </summary>
        public string GetSelectedOurOrderNos(DataGridView dgv)
        {
            // Unlike GetInvoicedOurOrderNos, the result here is never null, because joining an
            // empty array gives an empty string.
            string tIDs = null;

            // Iterate through each row: collect the IDs of the selected work orders
            ArrayList arrIDs = new ArrayList();

            // The grid must still be bound to the DataTable built by PopulateOurOrderNo, which
            // holds the Selected column.
            DataTable dtWOs = (DataTable)dgv.DataSource;

            // Reads the table rather than the grid rows, so it covers every row even if the grid
            // shows a subset.
            foreach (DataRow dr in dtWOs.Rows)
            {
                // DBNull means the box was never ticked; only true values add the ID.
                if (!dr["Selected"].Equals(System.DBNull.Value))
                    if ((bool)dr["Selected"])
                        arrIDs.Add((long)dr["ID"]);
            }

            // The IDs are longs, so the list holds only digits, commas and spaces and can be
            // placed directly in an IN list.
            tIDs = string.Join<long>(", ", (long[])arrIDs.ToArray(typeof(long)));

            return tIDs;

        }   // GetSelectedOurOrderNos

        /// <summary>
        /// Fills the invoice's work-order grid with one header row per chosen work order, an
        /// optional results row and one row per item, in that order.
        /// </summary>
        public void PopulateInvoiceWorkOrders(frmAddInvoice frm)
        {
            // The grid must be bound to a DataTable; clearing it first means a call with no chosen
            // work orders leaves the grid empty.
            DataTable dtWOs = (DataTable)frm.dgvWOs.DataSource;
            // Clear removes all rows while keeping the columns the grid is bound to.
            dtWOs.Clear();

            // Get list of selected Order Numbers.
            string tIDs = null;
            // A new invoice lists the ticked work orders; an existing invoice being edited lists
            // the work orders already stamped with its ID.
            if (!frm.m_bEdit)
            tIDs = GetSelectedOurOrderNos(frm.dgvOurOrderNos);
            else
                tIDs = GetInvoicedOurOrderNos(frm.m_lID);

            // Catches both the empty string from GetSelectedOurOrderNos and the null from
            // GetInvoicedOurOrderNos.
            if (string.IsNullOrWhiteSpace(tIDs))
                return;

            SQLiteConnection cnn = null;

            try
            {
                // Open connection
                cnn = GetConnection(m_tDBPath);
                cnn.Open();

                // Get all selected WO and WO items
                string cmdText = "SELECT tblWOs.*, tblWOItems.ID AS ID1, tblWOItems.WOID AS WOID1, tblWOItems.Item AS Item1, tblWOItems.ListPrice AS ListPrice1, tblWOItems.NetPrice AS NetPrice1, tblWOItems.Amount AS Amount1 FROM tblWOs LEFT JOIN tblWOItems on tblWOs.ID = tblWOItems.WOID WHERE tblWOs.ID IN(" + tIDs + ") ORDER BY tblWOs.WONo ASC";
                // The IN list is built only from numeric IDs by the two helpers above; the item
                // columns get 1-suffixed aliases so they do not collide with work-order columns of
                // the same name.
                SQLiteCommand cmd = new SQLiteCommand( cmdText, cnn);
                // Each work order appears once per item, or once with null item columns when it
                // has no items; sorting by WONo keeps a work order's rows together as long as
                // numbers are unique.
                SQLiteDataReader rd = cmd.ExecuteReader();

                // Add all the Work Orders and Work Order Items to WO data grid view.
                int nRow = 0;
                // Holds the ID of the work order whose rows are being read, so a header row is
                // written only when the ID changes.
                long lID = -1;

                // Example: work order 7 with results text and 2 items yields 2 joined rows and 4
                // grid rows: a header, a results row and 2 item rows.
                while (rd.Read())
                {
                    // The nRow == 0 test forces a header for the very first row whatever lID
                    // holds.
                    if (lID != (long)rd["ID"]
                        || nRow == 0)
                    {
                        // Read a work order
                        // Add a row to the data table
                        dtWOs.Rows.Add();

                        // Work Order
                        frm.dgvWOs["ID", nRow].Value = rd["ID"];
                        // Header rows carry both ID and WOID equal to the work order's ID, and
                        // they are the only rows given a WONo, which InvoiceWorkOrders uses to
                        // tell headers from items.
                        frm.dgvWOs["WOID", nRow].Value = rd["ID"];
                        frm.dgvWOs["Description", nRow].Value = rd["Desc"];
                        frm.dgvWOs["WONo", nRow].Value = rd["WONo"];
                        frm.dgvWOs["PartNo", nRow].Value = rd["PartNo"];
                        frm.dgvWOs["SerialNo", nRow].Value = rd["SerialNo"];
                        frm.dgvWOs["CellYear", nRow].Value = rd["CellYear"];
                        frm.dgvWOs["Manufacturer", nRow].Value = rd["Manufacturer"];
                        frm.dgvWOs["ListPrice", nRow].Value = rd["ListPrice"];
                        frm.dgvWOs["NetPrice", nRow].Value = rd["NetPrice"];
                        frm.dgvWOs["Amount", nRow].Value = rd["Amount"];


                        // nRow is the index of the next grid row; it advances with every added
                        // table row, on the basis that grid row order follows the table's row
                        // order.
                        nRow++;

                        // Add Results row.

                        if (!rd["Results"].Equals(System.DBNull.Value))
                        {
                            // An empty results text adds no row; otherwise the extra row carries
                            // only WOID and the description, so its ID stays DBNull and
                            // InvoiceWorkOrders skips it.
                            if (rd["Results"].ToString().Length > 0)
                            {
                                // New row
                                dtWOs.Rows.Add();
                                // WO id fields
                                frm.dgvWOs["WOID", nRow].Value = rd["ID"];

                                // Description
                                frm.dgvWOs["Description", nRow].Value = rd["Results"];
                                // The results row takes a grid index, so the following item rows
                                // land after it.
                                nRow++;
                            }
                        }

                        // Recorded after the header so later joined rows of the same work order
                        // add only their items.
                        lID = (long)rd["ID"];
                    }

                    // Read a work order item
                    if (!rd["WOID1"].Equals(System.DBNull.Value))
                    {
                        // Add a row to the data table
                        dtWOs.Rows.Add();

                        // Work Order id fields
                        frm.dgvWOs["ID", nRow].Value = rd["ID1"];     // row id
                        // Item rows carry the item's own ID and its work order's ID but no WONo,
                        // so InvoiceWorkOrders writes them to tblWOItems.
                        frm.dgvWOs["WOID", nRow].Value = rd["WOID1"]; // WO id

                        // Description
                        frm.dgvWOs["Description", nRow].Value = rd["Item1"];

                        // Pricing
                        frm.dgvWOs["NetPrice", nRow].Value = rd["NetPrice1"];
                        // Previous invoice prices are shown only for items that have a net price;
                        // for the rest they are cleared to DBNull.
                        if (!rd["NetPrice1"].Equals(System.DBNull.Value))
                        {
                            frm.dgvWOs["ListPrice", nRow].Value = rd["ListPrice1"];
                            frm.dgvWOs["Amount", nRow].Value = rd["Amount1"];
                        }
                        else
                        {
                            // DBNull here also makes CalculateInvoice's price test skip the row.
                            frm.dgvWOs["ListPrice", nRow].Value = System.DBNull.Value;
                            frm.dgvWOs["Amount", nRow].Value = System.DBNull.Value;
                        }

                        // Each item adds one grid row, so an item-less work order contributes only
                        // its header and, if present, its results row.
                        nRow++;
                    }
                }

                // The reader is closed before the connection is closed in the finally block.
                if (!rd.IsClosed)
                    rd.Close();

            }   // try
            catch (Exception e)
            {
                // Errors are wrapped and passed to the form.
                throw new Exception("Error in PopulateInvoiceWorkOrders", e);
            }

            finally
            {
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();
            }

        }   // PopulateInvoiceWorkOrders

        /// <summary>
        /// Prices every work-order and miscellaneous row from its net price and the list-price
        /// factor, then fills GST, PST, total and subtotal; it leaves an edited invoice's saved
        /// amounts alone.
        /// </summary>
        public void CalculateInvoice(frmAddInvoice frm)
        {
            // Editing an existing invoice keeps the amounts loaded by PopulateInvoice and skips
            // every calculation.
            if (frm.m_bEdit)
                return;
            // Treated as a fraction added to 1: a factor of 0.25 turns a net price of 100 into a
            // list price of 125.
            double xListPriceX = frm.m_objListPriceX.PercentDoubleValue;
            // Sum of all row amounts, later the base for delivery charge and taxes.
            double runningTotal = 0;
            double xAmount = 0;

            // Calculate item prices
            foreach (DataGridViewRow wo in frm.dgvWOs.Rows)
            {
                // Rows without a usable net price, such as results rows, get cleared prices and
                // add nothing to the total.
                if (rrrClsMiscellaneous.IsDouble(wo.Cells["NetPrice"].Value, ref xAmount))
                {
                    // List price is the net price marked up by the factor and rounded to cents:
                    // 100 × 1.25 = 125.00.
                    wo.Cells["ListPrice"].Value = Math.Round(xAmount * (1 + xListPriceX), 2);
                    // The amount billed is the net price rounded to cents, not the list price, so
                    // with a net price of 100 the amount is 100.00.
                    wo.Cells["Amount"].Value = Math.Round((double)wo.Cells["NetPrice"].Value, 2);
                    // Adds the rounded amount, so the total matches the sum of the displayed
                    // amounts.
                    runningTotal += (double)wo.Cells["Amount"].Value;
                }
                else
                {
                    // DBNull clears stale prices from a previous calculation for rows that no
                    // longer have a net price.
                    wo.Cells["ListPrice"].Value = System.DBNull.Value;
                    wo.Cells["Amount"].Value = System.DBNull.Value;
                }
            } // foreach - Work Order pricing

            // Calculate misc item prices
            double xMiscAmount = 0;
            // Miscellaneous rows follow the same rule with their Misc_ columns and add to the same
            // running total.
            foreach (DataGridViewRow wo in frm.dgvMiscItems.Rows)
            {
                // The two loops must run before the charges below, which take the combined total
                // as their base.
                if (rrrClsMiscellaneous.IsDouble(wo.Cells["Misc_NetPrice"].Value, ref xMiscAmount))
                {
                    wo.Cells["Misc_ListPrice"].Value = Math.Round(xMiscAmount * (1 + xListPriceX), 2);
                    wo.Cells["Misc_Amount"].Value = Math.Round((double)wo.Cells["Misc_NetPrice"].Value, 2);
                    runningTotal += (double)wo.Cells["Misc_Amount"].Value;
                }
                else
                {
                    wo.Cells["Misc_ListPrice"].Value = System.DBNull.Value;
                    wo.Cells["Misc_Amount"].Value = System.DBNull.Value;
                }
            } // foreach - Miscellaneous pricing

            // Calculate DelCharge
            double xAmnt = runningTotal;
            // Stays 0 when no delivery charge applies, so the subtotal line subtracts nothing for
            // it.
            double xDelCharge = 0;
            // The delivery charge is added before taxes, so GST and PST are charged on it as well.
            if (rrrClsMiscellaneous.IsDouble(frm.m_objDelCharge.CurrencyDoubleValue, ref xDelCharge))
            {
                xDelCharge = frm.m_objDelCharge.CurrencyDoubleValue;
                // Example: items totalling 100 with a delivery charge of 10 give a taxable amount
                // of 110.
                xAmnt += xDelCharge;
            }

            // Calculate GST
            double xGSTPercent = 0;
            // Stays 0 unless a GST rate is available, so the total then includes no GST.
            double xGST = 0;
            if (rrrClsMiscellaneous.IsDouble(frm.m_objGSTPercent.PercentDoubleValue, ref xGSTPercent))
            {
                // With a rate of 0.05 on 110, GST is 5.5.
                xGST = xAmnt * xGSTPercent;
                // The text box receives the unrounded value's default string.
                frm.tbGST.Text = xGST.ToString();    // format
            }

            // Calculate PST
            double xPSTPrecent = 0;
            // Stays 0 unless a PST rate is available.
            double xPST = 0;

            if (rrrClsMiscellaneous.IsDouble(frm.m_objPSTPercent.PercentDoubleValue, ref xPSTPrecent))
            {
                // With a rate of 0.07 on 110, PST is 7.7; both taxes use the same pre-tax base, so
                // neither is charged on the other.
                xPST = xAmnt * frm.m_objPSTPercent.PercentDoubleValue;
                frm.tbPST.Text = xPST.ToString();    // Format
            }
            
            // Continuing the example: 110 + 5.5 + 7.7 = 123.2.
            xAmnt = xAmnt + xGST + xPST;

            // Total includes items, delivery charge, GST and PST.
            frm.tbTotal.Text = xAmnt.ToString();    // Format

            // Subtracting the charges back out leaves the item total: 123.2 − 10 − 7.7 − 5.5 = 100
            // in the example.
            frm.tbSubTotal.Text = ( xAmnt - xDelCharge - xPST - xGST ).ToString();
        }   // CalculateInvoice

        #region Invoice functions

        /// <summary>
        /// Builds the next invoice number as the current year followed by a 4-digit sequence, by
        /// the same rule as GetNextWONo.
        /// </summary>
        public string GetNextInvNo()
        {
            string tInvNo = null;

            SQLiteConnection cnn = null;

            try
            {
                cnn = GetConnection(m_tDBPath);

                // Open connection
                cnn.Open();

                // MAX compares text, which stays in numeric order while all sequence parts are 4
                // digits.
                string cmdText = "SELECT MAX(InvoiceNo) FROM tblInvoices WHERE (InvoiceNo Like @InvoiceNo)";

                // Create command object for sequence number using connection.
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn);

                // Assign item command parameters
                sqlCmd.Parameters.Add("@InvoiceNo", DbType.String);
                // Only numbers starting with the current year count, so each year starts again at
                // 0000.
                sqlCmd.Parameters["@InvoiceNo"].Value = DateTime.Today.Year.ToString() + "%";

                // Execute the query
                object objReturn = sqlCmd.ExecuteScalar();

                // Stays 0 when this year has no invoice yet, giving the year followed by 0000.
                int nNext = 0;

                // An aggregate always returns one row; DBNull signals that no number matched.
                if (!objReturn.Equals(System.DBNull.Value))
                {
                    // Determine next number
                    tInvNo = (string)objReturn;

                    if (tInvNo.IndexOf(DateTime.Today.Year.ToString()) == 0)
                    {
                        // Drops the year digits and parses the rest, so a maximum ending in 0041
                        // gives 41 and then 42.
                        string tNumeric = tInvNo.Remove(0, 4);
                        nNext = int.Parse(tNumeric);
                        nNext++;
                    }
                }

                // Format for the year and sequence number.
                tInvNo = string.Format("{0:0000}{1:0000}", DateTime.Today.Year, nNext);
            }   // try
            catch (Exception e)
            {
                throw new Exception("Error in GetNextInvoiceNo", e);
            }

            finally
            {
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();
            }

            return tInvNo;

        }   // GetNextInvNo

        /// <summary>
        /// Returns true when any invoice already uses the trimmed number.
        /// </summary>
        public bool IsExistingInvoiceNo(string tInvoiceNo)
        {
            bool bReturnValue = false;

            SQLiteConnection cnn = null;

            try
            {
                cnn = GetConnection(m_tDBPath);

                // Open connection
                cnn.Open();

                // Exact match after trimming, the same form InsertInvoice saves.
                string cmdText = "SELECT InvoiceNo FROM tblInvoices WHERE (InvoiceNo = @InvoiceNo)";

                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn);

                // Assign item command parameters
                sqlCmd.Parameters.Add("@InvoiceNo", DbType.String);
                // Trimming here matches InsertInvoice, which also trims the number before saving.
                sqlCmd.Parameters["@InvoiceNo"].Value = tInvoiceNo.Trim();

                object objReturn = sqlCmd.ExecuteScalar();

                // ExecuteScalar returns null only when no row matches.
                if (objReturn != null)
                    bReturnValue = true;
            }   // try
            catch (Exception e)
            {
                throw new Exception("Error in IsExistingInvoiceNo", e);
            }

            finally
            {
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();
            }

            return bReturnValue;

        }   // IsExistingInvoiceNo

        /// <summary>
        /// Loads a saved invoice's header and amounts into the invoice form for viewing or editing;
        /// its work orders and miscellaneous items are loaded separately.
        /// </summary>
        public void PopulateInvoice(frmAddInvoice frm, long lInvoiceID)
        {
            SQLiteConnection cnn = null;
            SQLiteDataReader sqlReader = null;

            try
            {
                // Lists invoice columns explicitly, so column names read below must be among them.
                string cmdText = "SELECT ID, InvoiceNo, InvoiceDate, InvoiceStatus, Salesman, DateShipped, ShipTo, ShippedVia, ListPriceX, SoldTo, CurrencyType, OurOrderNo, GSTNo, PSTNo, GST, PST, DeliveryCharge, GSTAmount, PSTAmount, Total FROM tblInvoices WHERE(ID = @lInvoiceID)";

                // Open connection
                cnn = GetConnection(m_tDBPath);
                cnn.Open();

                SQLiteCommand cmd = new SQLiteCommand(cmdText, cnn);

                // A missing ID reads no row and leaves the form unchanged without an error.
                cmd.Parameters.AddWithValue("@lInvoiceID", lInvoiceID);

                // Reader and connection are both closed in the finally block.
                sqlReader = cmd.ExecuteReader();

                // Only the first row is read, since the query selects by primary key.
                if (sqlReader.Read())
                {
                    frm.tbInvoiceNo.Text = sqlReader["InvoiceNo"].ToString();
                    // Direct casts require the provider to return DateTime for both date columns;
                    // a NULL or unparsed value throws and is wrapped below.
                    frm.dtInvoiceDate.Value = (DateTime)sqlReader["InvoiceDate"];
                    // Customer and address pickers are emptied because the saved invoice keeps
                    // only the resulting Sold To and Ship To text.
                    frm.cbCustomers.Text = "";
                    frm.tbSoldTo.Text = sqlReader["SoldTo"].ToString();
                    frm.cbAddresses.Text = "";
                    frm.tbShipTo.Text = sqlReader["ShipTo"].ToString();
                    frm.tbShippedVia.Text = sqlReader["ShippedVia"].ToString();
                    frm.tbListPriceX.Text = sqlReader["ListPriceX"].ToString();
                    frm.tbOurOrderNo.Text = sqlReader["OurOrderNo"].ToString();
                    frm.tbPSTNo.Text = sqlReader["PSTNo"].ToString();
                    frm.tbGSTNo.Text = sqlReader["GSTNo"].ToString();
                    frm.tbSalesman.Text = sqlReader["Salesman"].ToString();
                    // DateShipped must also hold a value, since DBNull cannot be cast to DateTime.
                    frm.dtDateShipped.Value = (DateTime)sqlReader["DateShipped"];
                    frm.tbListPriceX.Text = sqlReader["ListPriceX"].ToString();
                    frm.tbDelCharge.Text = sqlReader["DeliveryCharge"].ToString();
                    // Tax rates are not stored, so the percent boxes are blanked while the stored
                    // GST and PST amounts are shown.
                    frm.tbGSTPercent.Text = "";
                    frm.tbGST.Text = Convert.ToDouble(sqlReader["GSTAmount"]).ToString();
                    frm.tbPSTPercent.Text = "";
                    frm.tbPST.Text = Convert.ToDouble(sqlReader["PSTAmount"]).ToString();
                    // CurrencyType holds the US-currency check box state saved by InsertInvoice.
                    frm.ckUS.Checked = Convert.ToBoolean(sqlReader["CurrencyType"]);
                    frm.tbTotal.Text = Convert.ToDouble(sqlReader["Total"]).ToString();
                    // Runs after the total, GST, PST and delivery boxes are filled and reads the
                    // form's currency objects, giving total minus taxes minus delivery charge, the
                    // same subtotal CalculateInvoice shows.
                    frm.tbSubTotal.Text = ( frm.m_objTotal.CurrencyDoubleValue - frm.m_objGST.CurrencyDoubleValue - frm.m_objPST.CurrencyDoubleValue - frm.m_objDelCharge.CurrencyDoubleValue).ToString();
                }
            }   // try
            catch (Exception e)
            {
                // The message names the invoice ID so the user knows which invoice failed.
                throw new Exception("Unable to load Invoice '" + lInvoiceID.ToString() + "'.", e);
            }

            finally
            {
                if (sqlReader != null && !sqlReader.IsClosed)
                    sqlReader.Close();

                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();
            }

        }   // PopulateInvoice

        /// <summary>
        /// Returns the IDs of work orders stamped with invoice lID as a comma-and-space list such
        /// as "3, 8, 11", or null when there are none.
        /// </summary>
        public string GetInvoicedOurOrderNos(long lID)
        {
            // Stays null when no work order belongs to the invoice, which
            // PopulateInvoiceWorkOrders treats as nothing to load.
            String returnValue = null;

            // Get list of invoiced Order Numbers.
            String cmdText = "SELECT ID FROM tblWOs WHERE (InvoiceID=@lInvoiceID)";

            SQLiteConnection cnn = null;
            SQLiteCommand sqlCmd = null;
            SQLiteDataReader reader = null;

            try
            {
                cnn = GetConnection(m_tDBPath);
                cnn.Open();

                sqlCmd = new SQLiteCommand(cmdText, cnn);
                sqlCmd.Parameters.AddWithValue("@lInvoiceID", lID);

                reader = sqlCmd.ExecuteReader();

                // Rows come back in the order SQLite returns them; PopulateInvoiceWorkOrders
                // re-sorts by WONo in its own query.
                while (reader.Read())
                {
                    // A separator is added before every ID except the first.
                    if (!String.IsNullOrEmpty(returnValue))
                        returnValue += ", ";

                    // IDs are read from an integer key column, so the list holds only numeric
                    // text.
                    returnValue += reader["ID"]?.ToString();
                }
            }   // try
            catch (Exception e)
            {
                throw new Exception("Error in GetInvoicedOurOrderNos", e);
            }

            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();

                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();
            }

            // Used as an IN list when editing an invoice.
            return returnValue;

        }   // GetInvoicedOurOrderNos

        /// <summary>
        /// Loads an invoice's miscellaneous lines, which are item rows linked to the invoice but to
        /// no work order.
        /// </summary>
        public void PopulateInvoiceMiscItems(frmAddInvoice frm, long lInvoiceID)
        {
            SQLiteConnection cnn = null;

            try
            {
                // WOID IS NULL selects exactly the rows InvoiceMiscWorkOrderItem inserts; Item is
                // aliased to Desc for the grid's column binding.
                string cmdText = "SELECT ID, WOID, WONo, Item AS Desc, ListPrice, NetPrice, Amount, InvoiceNo FROM tblWOItems WHERE(InvoiceID = @lInvoiceID AND WOID IS NULL)";

                // Open connection
                cnn = GetConnection(m_tDBPath);
                cnn.Open();

                SQLiteCommand cmd = new SQLiteCommand(cmdText, cnn);

                cmd.Parameters.AddWithValue("@lInvoiceID", lInvoiceID);

                DataTable dt = new DataTable();

                SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
                da.Fill(dt);

                // Binding the table directly lets the grid show the rows as loaded.
                frm.dgvMiscItems.DataSource = dt;

            }   // try
            catch (Exception e)
            {
                throw new Exception("Error in PopulateInvoiceMiscItems.", e);
            }

            finally
            {
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();
            }

        }   // PopulateInvoiceMiscItems

        /// <summary>
        /// Updates only shipping, tax-number, order-number and salesman fields of an existing
        /// invoice; amounts, dates other than shipping, and linked work orders are left alone.
        /// </summary>
        public int UpdateInvoice(frmAddInvoice frm)
        {
            // The WHERE key is frm.m_lID, set when the invoice was loaded.
            string cmdText = "UPDATE tblInvoices SET ShippedVia=@ShippedVia, GSTNo=@GSTNo, PSTNo=@PSTNo, OurOrderNo=@OurOrderNo, Salesman=@Salesman, DateShipped=@DateShipped WHERE ID=@lInvoiceID";

            int nRows = 0;

            SQLiteConnection cnn = null;

            // Open connection
            try
            {
                cnn = GetConnection(m_tDBPath);
                cnn.Open();

                // A single statement needs no transaction.
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn);

                //  Invoice table row
                sqlCmd.Parameters.AddWithValue("@ShippedVia", frm.tbShippedVia.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@GSTNo", frm.tbGSTNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@PSTNo", frm.tbPSTNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@OurOrderNo", frm.tbOurOrderNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@Salesman", frm.tbSalesman.Text.Trim());
                // Stored in the same yyyy-MM-dd HH:mm:ss text format used elsewhere.
                sqlCmd.Parameters.AddWithValue("@DateShipped", frm.dtDateShipped.Value.ToString("s").Replace("T", " "));
                sqlCmd.Parameters.AddWithValue("@lInvoiceID", frm.m_lID);

                // Execute query
                nRows = sqlCmd.ExecuteNonQuery();

            }   // try
            catch (Exception e)
            {
                // Errors are shown to the user and the method returns 0.
                MessageBox.Show(frm, e.Message, "Error in UpdateInvoice", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();
            }

            // Returns 1 when the invoice row exists and was updated.
            return nRows;

        }   // UpdateInvoice

        /// <summary>
        /// Creates an invoice and stamps its work orders, items and miscellaneous lines in one
        /// transaction, so either all are saved or none.
        /// </summary>
        public int InsertInvoice(frmAddInvoice frm)
        {
            // Header columns only; the line rows are written by InvoiceWorkOrders afterwards.
            string cmdText = "INSERT INTO tblInvoices (InvoiceNo, InvoiceDate, InvoiceStatus, Salesman, DateShipped, ShipTo, ShippedVia, ListPriceX, SoldTo, CurrencyType, OurOrderNo, GSTNo, PSTNo, GST, PST, DeliveryCharge, GSTAmount, PSTAmount, Total) VALUES (@InvoiceNo, @InvoiceDate, @InvoiceStatus, @Salesman, @DateShipped, @ShipTo, @ShippedVia, @ListPriceX, @SoldTo, @CurrencyType, @OurOrderNo, @GSTNo, @PSTNo, @GST, @PST, @DeliveryCharge, @GSTAmount, @PSTAmount, @Total)";

            int nRows = 0;

            SQLiteConnection cnn = null;
            SQLiteTransaction trn = null;

            // Open connection
            try
            {
                cnn = GetConnection(m_tDBPath);
                cnn.Open();

                // Start a database transaction
                trn = cnn.BeginTransaction();

                // Create command object for Invoice Insert statement using connection.
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn, trn);

                //  Invoice table row
                sqlCmd.Parameters.AddWithValue("@InvoiceNo", frm.tbInvoiceNo.Text.Trim());
                // Both dates are stored in the yyyy-MM-dd HH:mm:ss text format.
                sqlCmd.Parameters.AddWithValue("@InvoiceDate", frm.dtInvoiceDate.Value.ToString("s").Replace("T", " "));
                // A null status marks a live invoice, which the IS NULL test in the work-order
                // query keeps visible.
                sqlCmd.Parameters.AddWithValue("@InvoiceStatus", null);
                sqlCmd.Parameters.AddWithValue("@SoldTo", frm.tbSoldTo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@ShipTo", frm.tbShipTo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@ShippedVia", frm.tbShippedVia.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@GSTNo", frm.tbGSTNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@PSTNo", frm.tbPSTNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@OurOrderNo", frm.tbOurOrderNo.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@Salesman", frm.tbSalesman.Text.Trim());
                sqlCmd.Parameters.AddWithValue("@DateShipped", frm.dtDateShipped.Value.ToString("s").Replace("T", " "));
                // The list-price factor used by CalculateInvoice is saved with the invoice.
                sqlCmd.Parameters.AddWithValue("@ListPriceX", frm.m_objListPriceX.PercentDoubleValue);
                // Stores whether GST applies rather than the rate: Convert.ToBoolean gives true
                // for any non-zero rate such as 0.05 and false for 0.
                sqlCmd.Parameters.AddWithValue("@GST", Convert.ToBoolean(frm.m_objGSTPercent.PercentDoubleValue));
                sqlCmd.Parameters.AddWithValue("@GSTAmount", frm.m_objGST.CurrencyDoubleValue);
                // PST flag follows the same rule as GST.
                sqlCmd.Parameters.AddWithValue("@PST", Convert.ToBoolean(frm.m_objPSTPercent.PercentDoubleValue));
                sqlCmd.Parameters.AddWithValue("@PSTAmount", frm.m_objPST.CurrencyDoubleValue);
                sqlCmd.Parameters.AddWithValue("@DeliveryCharge", frm.m_objDelCharge.CurrencyDoubleValue);
                // Saves the US-currency check box as a boolean.
                sqlCmd.Parameters.AddWithValue("@CurrencyType", Convert.ToBoolean(frm.ckUS.Checked));
                sqlCmd.Parameters.AddWithValue("@Total", frm.m_objTotal.CurrencyDoubleValue);

                // Execute sqlComm query
                nRows = sqlCmd.ExecuteNonQuery();

                //------------------------------------------------------------------
                //  Get the current Invoice id
                //------------------------------------------------------------------
                sqlCmd.CommandText = "SELECT last_insert_rowid() FROM tblInvoices";
                // The new invoice ID goes into the form before the line rows are written, because
                // InvoiceWorkOrders reads frm.m_lID.
                frm.m_lID = (long)sqlCmd.ExecuteScalar();

                //------------------------------------------------------------------
                //  Update Work Order tables
                //------------------------------------------------------------------
                nRows = nRows + InvoiceWorkOrders(frm, cnn, trn);

                //-------------------------------------------------------
                //  Commit transaction if successful return 
                //  Number of Invoice Rows updated or inserted, else 
                //  rollback transaction.
                //-------------------------------------------------------
                trn.Commit();
                // Returns the invoice row plus every work-order, item and miscellaneous row
                // written.
                return nRows;
            }   // try
            catch (Exception e)
            {
                // -1 tells the caller that the whole invoice was rolled back.
                nRows = -1;

                // Roll back transaction.
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        trn.Rollback();

                // Errors are reported to the user; the rollback above undoes the header and every
                // stamped line together.
                MessageBox.Show(frm, e.Message, "Error in InsertInvoice", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            finally
            {
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();
            }

            // Reached only after an error, returning -1.
            return nRows;

        }   // InsertInvoice

        /// <summary>
        /// Writes the invoice's lines in three passes: work-order headers, then their items, then
        /// miscellaneous lines; returns the total row count, and any helper's exception aborts the
        /// caller's transaction.
        /// </summary>
        private int InvoiceWorkOrders(frmAddInvoice frm, SQLiteConnection cnn, SQLiteTransaction trn)
        {
            // Summed over all three passes.
            int nRows = 0;

            // Iterate the work orders and determine which ones are premoved
            foreach (DataGridViewRow dr in frm.dgvWOs.Rows)
            {
                //--------------------------------------------------------------
                // Invoice pre-moved Work Order and Work Order Item rows
                //--------------------------------------------------------------

                if (dr.Cells["ID"].Value == System.DBNull.Value)
                    continue;

                // Only work-order rows carry a WONo; an item's ID may equal its work order's ID,
                // since the two tables number their rows apart.
                if (dr.Cells["WONo"].Value != System.DBNull.Value)
                    nRows = nRows + InvoiceWorkOrder(frm, dr, cnn, trn);  // Work order pre-move table
            }

            //--------------------------------------------------------------
            // Invoice remaining Work Order Item rows
            //--------------------------------------------------------------
            foreach (DataGridViewRow dr in frm.dgvWOs.Rows)
            {
                // Results rows carry no ID, so they are skipped in this pass too.
                if (dr.Cells["ID"].Value == System.DBNull.Value)
                    continue;

                // Rows without a WONo are item rows, updated in tblWOItems by their own ID.
                if (dr.Cells["WONo"].Value == System.DBNull.Value)
                    nRows = nRows + InvoiceWorkOrderItem(frm, dr, cnn, trn); // Work order item table
            }

            //--------------------------------------------------------------
            // Invoice Misc. Work Order Item rows
            //--------------------------------------------------------------
            for (int i = 0; i < frm.dgvMiscItems.Rows.Count - 1; i++)
                nRows = nRows + InvoiceMiscWorkOrderItem(frm, frm.dgvMiscItems.Rows[i], cnn, trn);

            // The three passes share the caller's connection and transaction.
            return nRows;

        }   // InvoiceWorkOrders

        /// <summary>
        /// Stamps one work order with the invoice's ID and number and saves the prices calculated
        /// for its grid row.
        /// </summary>
        private int InvoiceWorkOrder(frmAddInvoice frm, DataGridViewRow dgvRow, SQLiteConnection cnn, SQLiteTransaction trn)
        {
            // Keyed by the work-order ID held in the grid row's ID cell.
            string cmdText = "UPDATE tblWOs SET InvoiceID=@InvoiceID, InvoiceNo=@InvoiceNo, ListPrice=@ListPrice, Amount=@Amount WHERE (ID=@ID)";

            int nRows = 0;

            try
            {
                // Create command object for Update statement using connection.
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn, trn);

                // frm.m_lID holds the new invoice ID set by InsertInvoice.
                sqlCmd.Parameters.AddWithValue("@InvoiceID", frm.m_lID);
                sqlCmd.Parameters.AddWithValue("@InvoiceNo", frm.tbInvoiceNo.Text);
                // Prices are taken as-is from the grid; a DBNull cell stores NULL.
                sqlCmd.Parameters.AddWithValue("@ListPrice", dgvRow.Cells["ListPrice"].Value);
                sqlCmd.Parameters.AddWithValue("@Amount", dgvRow.Cells["Amount"].Value);
                // A row ID that matches no work order updates nothing and adds 0 to the count.
                sqlCmd.Parameters.AddWithValue("@ID", dgvRow.Cells["ID"].Value);

                nRows = sqlCmd.ExecuteNonQuery();

            }   // try
            catch (Exception e)
            {
                throw new Exception("Error in InvoiceWorkOrder", e);
            }

            return nRows;

        }   // InvoiceWorkOrder

        /// <summary>
        /// Stamps one work-order item with the invoice and its calculated prices, the same way
        /// InvoiceWorkOrder does for headers.
        /// </summary>
        private int InvoiceWorkOrderItem(frmAddInvoice frm, DataGridViewRow dgvRow, SQLiteConnection cnn, SQLiteTransaction trn)
        {
            // Keyed by the item's own ID from the grid row, not by its work order.
            string cmdText = "UPDATE tblWOItems SET InvoiceID=@InvoiceID, InvoiceNo=@InvoiceNo, ListPrice=@ListPrice, Amount=@Amount WHERE (ID=@ID)";

            int nRows = 0;

            try
            {
                // Create command object for Update statement using connection.
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn, trn);

                sqlCmd.Parameters.AddWithValue("@InvoiceID", frm.m_lID);
                sqlCmd.Parameters.AddWithValue("@InvoiceNo", frm.tbInvoiceNo.Text);
                sqlCmd.Parameters.AddWithValue("@ListPrice", dgvRow.Cells["ListPrice"].Value);
                sqlCmd.Parameters.AddWithValue("@Amount", dgvRow.Cells["Amount"].Value);
                sqlCmd.Parameters.AddWithValue("@ID", dgvRow.Cells["ID"].Value);

                nRows = sqlCmd.ExecuteNonQuery();

            }   // try
            catch (Exception e)
            {
                throw new Exception("Error in InvoiceWorkOrderItem", e);
            }

            return nRows;

        }   // InvoiceWorkOrderItem

        /// <summary>
        /// Inserts one miscellaneous line from the misc grid as an item row tied to the invoice and
        /// to no work order.
        /// </summary>
        private int InvoiceMiscWorkOrderItem(frmAddInvoice frm, DataGridViewRow dgvRow, SQLiteConnection cnn, SQLiteTransaction trn)
        {
            // WOID is stored as NULL, which is how PopulateInvoiceMiscItems and GetSQLiteReportDS2
            // find these rows again.
            string cmdText = "INSERT INTO tblWOItems (WOID, InvoiceID, InvoiceNo, Item, ListPrice, NetPrice, Amount) VALUES (@WOID, @InvoiceID, @InvoiceNo, @Item, @ListPrice, @NetPrice, @Amount)";

            int nRows = 0;

            try
            {
                // Create command object for Insert statement using connection.
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn, trn);

                // A null WOID keeps the line off every work order, so restoring or copying work
                // orders does not touch it.
                sqlCmd.Parameters.AddWithValue("@WOID", null);
                sqlCmd.Parameters.AddWithValue("@InvoiceID", frm.m_lID);
                sqlCmd.Parameters.AddWithValue("@InvoiceNo", frm.tbInvoiceNo.Text);
                // Cell values are passed unchanged, so empty cells store NULL.
                sqlCmd.Parameters.AddWithValue("@Item", dgvRow.Cells["Misc_Description"].Value);
                sqlCmd.Parameters.AddWithValue("@ListPrice", dgvRow.Cells["Misc_ListPrice"].Value);
                sqlCmd.Parameters.AddWithValue("@NetPrice", dgvRow.Cells["Misc_NetPrice"].Value);
                sqlCmd.Parameters.AddWithValue("@Amount", dgvRow.Cells["Misc_Amount"].Value);

                nRows = sqlCmd.ExecuteNonQuery();

            }   // try
            catch (Exception e)
            {
                throw new Exception("Error in InvoiceMiscWorkOrderItem", e);
            }

            return nRows;

        }   // InvoiceMiscWorkOrderItem

        /// <summary>
        /// Marks an invoice Void and creates uninvoiced copies of its work orders and items so the
        /// work can be invoiced again, all in one transaction.
        /// </summary>
        public int VoidInvoice(frmMain frm, DataGridViewRow dgvRow)
        {
            // Void Process:
            //  1) Update tblInvoices set status to Void.
            //  2) Update pre-moved WORKORDER by creating a new work order and
            //      work order items.

            long lID = (long)dgvRow.Cells["InvoiceID"].Value;

            // Sums the invoice update and every copied work-order and item row.
            int nRows = 0;

            SQLiteConnection cnn = null;
            SQLiteTransaction trn = null;

            // Open connection
            try
            {
                cnn = GetConnection(m_tDBPath);
                cnn.Open();

                // Start a database transaction
                trn = cnn.BeginTransaction();

                // Create command object for Invoice Update statement using connection.
                string cmdText = "UPDATE tblInvoices SET InvoiceStatus=@InvoiceStatus WHERE ID=@ID";

                // The command is bound to the transaction so the status change is undone if
                // copying fails.
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn, trn);

                // UPDATE Invoice table row
                sqlCmd.Parameters.AddWithValue("@InvoiceStatus", "Void");
                // The invoice ID comes from the grid row's InvoiceID cell; the original work
                // orders keep pointing at the now-void invoice and so drop out of the main list.
                sqlCmd.Parameters.AddWithValue("@ID", lID);
                // Sets the status text to Void, which matches GetWorkOrders' lower-case 'void'
                // test and DeleteInvoice's case-insensitive check.
                nRows = sqlCmd.ExecuteNonQuery();

                // SELECT Work Orders with InvoiceID
                cmdText = "SELECT ID FROM tblWOs WHERE InvoiceID=@InvoiceID";

                // A new command is used because the previous one holds different parameters.
                sqlCmd = new SQLiteCommand(cmdText, cnn, trn);

                // Assign item command parameters
                sqlCmd.Parameters.AddWithValue("@InvoiceID", lID);

                // The copies made while this reader is open have no InvoiceID, so they never match
                // this query and are not copied again.
                SQLiteDataReader rd = sqlCmd.ExecuteReader();

                // Each work order on the invoice is copied with its items.
                while (rd.Read())
                {
                    // Move work order and work order items to a new WorkOrder ID
                    nRows = nRows + CopyWorkOrder((long)rd["ID"], cnn, trn);
                }

                // Closed before Commit so the transaction can complete without an open reader.
                rd.Close();

                //-------------------------------------------------------
                //  Commit transaction if successful return 
                //  Number of Invoice Rows updated or inserted, else 
                //  rollback transaction.
                //-------------------------------------------------------
                trn.Commit();
                // Returns 1 for the invoice plus every copied row.
                return nRows;
            }   // try
            catch (Exception e)
            {
                // -1 tells the caller the void was rolled back.
                nRows = -1;

                // Roll back transaction.
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        trn.Rollback();

                MessageBox.Show(frm, e.Message, "Error in VoidInvoice", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            finally
            {
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();
            }

            return nRows;

        }   // VoidInvoice

        /// <summary>
        /// Copies one work order and its items to new rows without any invoice link or invoice
        /// prices; returns the number of rows inserted.
        /// </summary>
        private int CopyWorkOrder(long lID, SQLiteConnection cnn, SQLiteTransaction trn)
        {
            // Sums the work-order insert and every item insert.
            int nRows = 0;

            try
            {
                // INSERT Work Orders - move a copy a work order

                string cmdText = "INSERT INTO tblWOs (WONo, EntryDate, Status, Desc, PartNo, SerialNo, ConstNo, CellYear, Manufacturer, NetPrice, Inspector, CustomerID, Customer, CustomerRegNo, CustomerOrderNo, Problems, Results) SELECT WONo, EntryDate, Status, Desc, PartNo, SerialNo, ConstNo, CellYear, Manufacturer, NetPrice, Inspector, CustomerID, Customer, CustomerRegNo, CustomerOrderNo, Problems, Results FROM tblWOs WHERE ID=@ID";

                // Omits InvoiceID, InvoiceNo, ListPrice and Amount, so the copy is uninvoiced;
                // WONo is copied unchanged, unlike the public CopyWorkOrder, which assigns a new
                // number.
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn, trn);

                sqlCmd.Parameters.AddWithValue("@ID", lID);

                // One row is inserted when lID exists, none otherwise.
                nRows = sqlCmd.ExecuteNonQuery();

                // Get new ID
                sqlCmd.CommandText = "SELECT last_insert_rowid() FROM tblWOs";
                // Reads the new rowid from this connection; the items below are attached to it.
                long lNewWOID = (long)sqlCmd.ExecuteScalar();

                // Item IDs are read first and copied one at a time so each copy keeps its item's
                // text and net price.
                cmdText = "SELECT ID FROM tblWOItems WHERE WOID=@WOID";

                sqlCmd = new SQLiteCommand(cmdText, cnn, trn);

                // Assign item command parameters
                sqlCmd.Parameters.AddWithValue("@WOID", lID);

                // Copies inserted during the loop have the new work order's ID as WOID, so this
                // reader does not pick them up.
                SQLiteDataReader rd = sqlCmd.ExecuteReader();

                // Each copy adds its row count to the total.
                while (rd.Read())
                    nRows = nRows + CopyWorkOrderItem((long)rd["ID"], lNewWOID, cnn, trn);

                rd.Close();
            }   // try
            catch (Exception e)
            {
                throw new Exception("Error in CopyWorkOrder", e);
            }

            return nRows;

        }   // CopyWorkOrder

        /// <summary>
        /// Copies one item to work order lNewWOID, keeping its work order number, text and net
        /// price and leaving invoice and pricing columns empty.
        /// </summary>
        private int CopyWorkOrderItem(long lID, long lNewWOID, SQLiteConnection cnn, SQLiteTransaction trn)
        {
            // Returns 1 when the source item exists.
            int nRows = 0;

            try
            {
                // INSERT Work Order Items - copy a work order item

                string cmdText = "INSERT INTO tblWOItems (WOID, WONo, Item, NetPrice) SELECT @WOID, WONo, Item, NetPrice FROM tblWOItems WHERE ID=@ID";

                // Bound to the caller's transaction so the copy can be rolled back with the rest.
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn, trn);

                // Assign copied WO ID
                sqlCmd.Parameters.AddWithValue("@WOID", lNewWOID);
                // Source row is matched by its own ID, and the new row takes lNewWOID as its work
                // order.
                sqlCmd.Parameters.AddWithValue("@ID", lID);

                nRows = sqlCmd.ExecuteNonQuery();
            }   // try
            catch (Exception e)
            {
                throw new Exception("Error in CopyWorkOrderItem", e);
            }

            return nRows;

        }   // CopyWorkOrderItem

        /// <summary>
        /// Deletes an invoice; for an invoice that is not void it first returns its work orders and
        /// their items to the uninvoiced state, all in one transaction.
        /// </summary>
        public int DeleteInvoice(frmMain frm, DataGridViewRow dgvRow)
        {
            // The invoice grid row must carry InvoiceID and InvoiceStatus cells.
            long lID = (long)dgvRow.Cells["InvoiceID"].Value;

            string tInvoiceStatus;
            // A missing status becomes an empty string so the Void test below works for live
            // invoices.
            object objStatus = dgvRow.Cells["InvoiceStatus"].Value;
            // Both DBNull and null are handled, since a grid cell can hold either.
            if ((objStatus == System.DBNull.Value) || (objStatus == null))
                tInvoiceStatus = "";
            else
                tInvoiceStatus = (string)objStatus;

            int nRows = 0;

            SQLiteConnection cnn = null;
            SQLiteTransaction trn = null;
            SQLiteCommand sqlCmd = null;

            string cmdText = null;

            try
            {
                // Restores and delete share one transaction, so a failed restore keeps the
                // invoice.
                cnn = GetConnection(m_tDBPath);
                cnn.Open();

                // Start a database transaction
                trn = cnn.BeginTransaction();

                // Restore Work orders and items if not void
                if (tInvoiceStatus.IndexOf("Void", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    // SELECT Work Orders with InvoiceID
                    cmdText = "SELECT ID FROM tblWOs WHERE InvoiceID=@InvoiceID";

                    // Finds the work orders still stamped with this invoice.
                    sqlCmd = new SQLiteCommand(cmdText, cnn, trn);
                    sqlCmd.Parameters.AddWithValue("@InvoiceID", lID);

                    // Restoring rewrites the same rows the reader walks, but only their invoice
                    // and price columns change.
                    SQLiteDataReader rd = sqlCmd.ExecuteReader();

                    // A void invoice skips this loop because its work orders were already copied
                    // out when it was voided; example statuses "Void" or "VOID" skip it, while an
                    // empty status restores.
                    while (rd.Read())
                    {
                        // Reset work order data values
                        nRows = nRows + RestoreWorkOrder((long)rd["ID"], cnn, trn);
                    }

                    // Closed before the delete so the next command runs without an open reader.
                    rd.Close();
                }

                // DELETE Invoice
                cmdText = "DELETE FROM tblInvoices WHERE ID=@ID";

                // Bound to the same transaction as the restores.
                sqlCmd = new SQLiteCommand(cmdText, cnn, trn);

                // DELETE Invoice table row
                sqlCmd.Parameters.AddWithValue("@ID", lID);
                // The count is replaced rather than added to, so the return is the number of
                // invoice rows deleted, 1 when the ID exists.
                nRows = sqlCmd.ExecuteNonQuery();

                //-------------------------------------------------------
                //  Commit transaction if successful return 
                //  Number of Invoice Rows deleted, else 
                //  rollback transaction.
                //-------------------------------------------------------
                trn.Commit();
                // Returns after Commit with the deletion count.
                return nRows;
            }   // try
            catch (Exception e)
            {
                // -1 tells the caller the delete and any restores were rolled back.
                nRows = -1;

                // Roll back transaction.
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        trn.Rollback();

                MessageBox.Show(frm, e.Message, "Error in DeleteInvoice", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            finally
            {
                if (cnn != null)
                    if (cnn.State == ConnectionState.Open)
                        cnn.Close();
            }

            return nRows;

        }   // DeleteInvoice

        /// <summary>
        /// Clears the invoice link and invoice prices from one work order and its items; returns
        /// the total rows updated.
        /// </summary>
        private int RestoreWorkOrder(long lID, SQLiteConnection cnn, SQLiteTransaction trn)
        {
            // Counts the work-order update plus every item update.
            int nRows = 0;

            try
            {
                // UPDATE Work Orders - set WO prices to null, remove invoice data
                string cmdText = "UPDATE tblWOs SET InvoiceID = NULL, InvoiceNo = NULL, ListPrice = NULL, Amount = NULL WHERE ID=@ID";

                // Bound to the caller's transaction.
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn, trn);

                sqlCmd.Parameters.AddWithValue("@ID", lID);

                // Clears only invoice data; descriptive fields and NetPrice stay.
                nRows = sqlCmd.ExecuteNonQuery();

                // SELECT Work Order Items of the Work Order
                cmdText = "SELECT ID FROM tblWOItems WHERE WOID=@WOID";

                sqlCmd = new SQLiteCommand(cmdText, cnn, trn);

                // Assign item command parameters
                sqlCmd.Parameters.AddWithValue("@WOID", lID);

                // Item IDs are walked one at a time and each is cleared individually.
                SQLiteDataReader rd = sqlCmd.ExecuteReader();

                while (rd.Read())
                {
                    // Reset work order item data values
                    nRows = nRows + RestoreWorkOrderItem((long)rd["ID"], cnn, trn);
                }

                rd.Close();
            }   // try
            catch (Exception e)
            {
                throw new Exception("Error in RestoreWorkOrder", e);
            }

            return nRows;

        }   // RestoreWorkOrder

        /// <summary>
        /// Clears the invoice link and invoice prices from one item, keeping its text and net
        /// price.
        /// </summary>
        private int RestoreWorkOrderItem(long lID, SQLiteConnection cnn, SQLiteTransaction trn)
        {
            // Returns 1 when the item exists.
            int nRows = 0;

            try
            {
                // UPDATE Work Order Items - set prices to null, remove invoice data
                string cmdText = "UPDATE tblWOItems SET ListPrice = NULL, Amount = NULL, InvoiceNo = NULL, InvoiceID = NULL WHERE ID=@ID";

                // Bound to the caller's transaction.
                SQLiteCommand sqlCmd = new SQLiteCommand(cmdText, cnn, trn);

                sqlCmd.Parameters.AddWithValue("@ID", lID);

                // Leaves WOID alone so the item stays with its work order.
                nRows = sqlCmd.ExecuteNonQuery();
            }   // try
            catch (Exception e)
            {
                throw new Exception("Error in RestoreWorkOrderItem", e);
            }

            return nRows;

        }   // RestoreWorkOrderItem

        /// <summary>
        /// Returns one flat table for an invoice report: each row combines the invoice, one of its
        /// work orders and one of that work order's items.
        /// </summary>
        public DataTable GetSQLiteReportDS(long lID)
        {
            // Required By Object Data Source
            string cmdText = "SELECT tblWOItems.ID, tblWOItems.WOID, tblWOItems.Item, tblWOItems.ListPrice, tblWOItems.NetPrice, tblWOItems.Amount, tblWOItems.InvoiceNo, tblWOItems.InvoiceID, tblWOs.ID AS tblWOs_ID, tblWOs.InvoiceID AS tblWOs_InvoiceID, tblWOs.WONo, tblWOs.EntryDate, tblWOs.InvoiceNo AS tblWOs_InvoiceNo, tblWOs.Status, tblWOs.[Desc], tblWOs.PartNo, tblWOs.SerialNo, tblWOs.ConstNo, tblWOs.CellYear, tblWOs.Manufacturer, tblWOs.NetPrice AS tblWOs_NetPrice, tblWOs.Inspector, tblWOs.CustomerID, tblWOs.Customer, tblWOs.CustomerRegNo, tblWOs.CustomerOrderNo, tblWOs.Problems, tblWOs.Results, tblWOs.ListPrice AS tblWOs_ListPrice, tblWOs.Amount AS tblWOs_Amount, tblInvoices.ID AS tblInvoices_ID, tblInvoices.InvoiceNo AS tblInvoices_No, tblInvoices.InvoiceDate, tblInvoices.InvoiceStatus, tblInvoices.Salesman, tblInvoices.DateShipped, tblInvoices.ShipTo, tblInvoices.ShippedVia, tblInvoices.ListPriceX, tblInvoices.SoldTo, tblInvoices.CurrencyType, tblInvoices.OurOrderNo, tblInvoices.GSTNo, tblInvoices.PSTNo, tblInvoices.GST, tblInvoices.PST, tblInvoices.DeliveryCharge, tblInvoices.GSTAmount, tblInvoices.PSTAmount, tblInvoices.Total FROM((tblInvoices LEFT OUTER JOIN tblWOs ON tblInvoices.ID = tblWOs.InvoiceID) LEFT OUTER JOIN tblWOItems ON tblWOs.ID = tblWOItems.WOID) WHERE(tblInvoices.ID = @lID)";

            // Open connection
            SQLiteConnection cnn = GetConnection(m_tDBPath);

            // Opened explicitly, so Fill leaves it open and the Close call below is needed.
            cnn.Open();

            // Columns sharing a name across tables get table-prefixed aliases, such as
            // tblWOs_NetPrice, so each survives in the flat table; Desc is bracketed because DESC
            // is an SQL keyword.
            SQLiteCommand cmd = new SQLiteCommand(cmdText, cnn);
            cmd.Parameters.AddWithValue("@lID", lID);
            // The left joins keep an invoice without work orders as one row and a work order
            // without items as one row with null item columns.
            SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);

            DataTable dt = new DataTable();

            // Rows come back unsorted; ordering is left to the report.
            da.Fill(dt);
            
            // Closed only on success; an exception in Fill propagates to the caller.
            cnn.Close();

            // Returned as a table for the report's data source.
            return dt;

        }   // GetSQLiteReportDS

        /// <summary>
        /// Returns the invoice's miscellaneous lines for the report, selected by the same WOID IS
        /// NULL rule as PopulateInvoiceMiscItems.
        /// </summary>
        public DataTable GetSQLiteReportDS2(long lID)
        {
            // Required By Object Data Source
            string cmdText = "SELECT ID, WOID, Item, ListPrice, NetPrice, Amount, InvoiceNo, InvoiceID FROM tblWOItems WHERE(InvoiceID = @lID AND WOID IS NULL)";

            // Open connection
            SQLiteConnection cnn = GetConnection(m_tDBPath);

            // Opened explicitly, so it must be closed after Fill.
            cnn.Open();

            SQLiteCommand cmd = new SQLiteCommand(cmdText, cnn);

            cmd.Parameters.AddWithValue("@lID", lID);

            SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
            DataTable dt = new DataTable();

            // Fill uses the already open connection and leaves it open until the Close below.
            da.Fill(dt);

            cnn.Close();

            return dt;

        }   // GetSQLiteReportDS2

        // Build dataview WO column info
        public DataView GetSQLiteReportLedgerDS(object[] lIDs)
        {
            // Each entry is converted to a long before joining, so the IN list holds only
            // integers: an input of 3 and "7" gives "3,7", and a non-numeric entry throws a
            // FormatException before any SQL runs.
            String tWOIDs = string.Join(",", Array.ConvertAll(lIDs, id => Convert.ToInt64(id)));

            string cmdText = null;

            // Loads every column of the chosen work orders for the ledger report.
            cmdText = "SELECT * FROM tblWOs WHERE ID IN(" + tWOIDs + ")";

            // Open connection
            SQLiteConnection cnn = GetConnection(m_tDBPath);

            cnn.Open();

            SQLiteCommand cmd = new SQLiteCommand(cmdText, cnn);

            SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
            DataTable dt = new DataTable();

            da.Fill(dt);

            cnn.Close();

            // Sorted like the main work-order grid so the report matches its order; no row filter
            // is applied because the IDs already choose the rows.
            DataView view = new DataView(dt,
                null,
                GetDataViewWOSort(m_frmMain.dgvWOs),
                DataViewRowState.CurrentRows);

            return view;

        }   // GetSQLiteReportLedgerDS

        // Build dataview WO column info
        public DataView GetSQLiteReportWorkOrderAllDS()
        {
            // Returns all work orders with invoice numbers, filtered and sorted like the main
            // grid.
            string cmdText = null;

            // Same void-invoice rule as GetWorkOrders, but with every work-order column.
            cmdText = "SELECT tblWOs.*, tblInvoices.InvoiceNo FROM tblWOs LEFT JOIN tblInvoices ON tblWOs.InvoiceID = tblInvoices.ID WHERE (lower(tblInvoices.InvoiceStatus) <> 'void' OR tblInvoices.InvoiceStatus IS NULL)";

            // Open connection
            SQLiteConnection cnn = GetConnection(m_tDBPath);

            cnn.Open();

            SQLiteCommand cmd = new SQLiteCommand(cmdText, cnn);

            SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
            DataTable dt = new DataTable();

            da.Fill(dt);

            cnn.Close();

            // Applies the main form's current quick filter, status filter and sort, so the report
            // shows the same rows in the same order as the grid.
            DataView view = new DataView(dt,
                GetDataViewWORowFilter(m_frmMain.dgvWOs),
                GetDataViewWOSort(m_frmMain.dgvWOs),
                DataViewRowState.CurrentRows);

            return view;

        }   // GetSQLiteReportWorkOrderAllDS

        // Build dataview WO column info
        public DataView GetSQLiteReportWorkOrderSelectionDS(object[] lIDs)
        {
            // Same integer conversion as the ledger: the IN list is built only from converted
            // longs.
            String tWOIDs = string.Join(",", Array.ConvertAll(lIDs, id => Convert.ToInt64(id)));

            string cmdText = null;

            // Loads every column of the chosen work orders.
            cmdText = "SELECT * FROM tblWOs WHERE ID IN(" + tWOIDs + ")";

            // Open connection
            SQLiteConnection cnn = GetConnection(m_tDBPath);

            cnn.Open();

            SQLiteCommand cmd = new SQLiteCommand(cmdText, cnn);

            SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
            DataTable dt = new DataTable();

            da.Fill(dt);

            cnn.Close();

            // Sorted like the main grid; the ID list alone decides which rows appear.
            DataView view = new DataView(dt,
                null,
                GetDataViewWOSort(m_frmMain.dgvWOs),
                DataViewRowState.CurrentRows);

            return view;

        }   // GetSQLiteReportWorkOrderSelectionDS

        /// <summary>
        /// Returns the items of one work order for a report, in the order SQLite returns them.
        /// </summary>
        public DataView GetSQLiteReportWorkOrderItems(long lWOID)
        {
            string cmdText = null;

            // Selects every item column of the given work order.
            cmdText = "SELECT * FROM tblWOItems WHERE WOID = @WOID";

            // Open connection
            SQLiteConnection cnn = GetConnection(m_tDBPath);

            cnn.Open();

            SQLiteCommand cmd = new SQLiteCommand(cmdText, cnn);
            // The parameter is added without the @ prefix used in the query text.
            cmd.Parameters.AddWithValue("WOID", lWOID);

            SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
            DataTable dt = new DataTable();

            da.Fill(dt);

            cnn.Close();

            // No filter or sort is applied; the view only wraps the table for the report's data
            // source.
            DataView view = new DataView(dt,
                null,
                null,
                DataViewRowState.CurrentRows);

            return view;

        }   // GetSQLiteReportWorkOrderItems

        #endregion Invoice functions

    }   // clsSQLiteDB
}
