/*
 * Copies invoices, work orders and work-order items from an Access database into a SQLite
 * database. ImportAccessDB opens three sources: the target SQLite file under one transaction, a
 * second SQLite file used only to look up client IDs, and the Access source. It refuses the import
 * if any incoming InvoiceNo or WONo already exists, inserts every source row with its link columns
 * null, fills InvoiceID, WOID and CustomerID through follow-up UPDATEs, deletes items that cannot
 * be linked, and commits. The insert, update and lookup helpers use the connection and transaction
 * fields set by ImportAccessDB, so they work only during that call.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SQLite;
using System.Data.OleDb;
using System.Windows.Forms;

namespace WorkOrder
{
	public class clsImportDB
	{
		/// <summary>
		/// Target database; every INSERT and UPDATE command is built on this connection together
		/// with m_trnSQLiteDB, so all imported rows commit or roll back as one unit.
		/// </summary>
		private SQLiteConnection m_cnnSQLiteDB;
		/// <summary>
		/// Begun in ImportAccessDB after both SQLite connections open; it is null before then,
		/// which the catch block allows for with ?. before rolling back.
		/// </summary>
		private SQLiteTransaction m_trnSQLiteDB;
		private OleDbConnection m_cnnAccessDB;
		/// <summary>
		/// Second SQLite database, read only by GetClientID; its commands carry no transaction, so
		/// nothing on it is rolled back.
		/// </summary>
		private SQLiteConnection m_cnnSQLiteDBMin;
		
		public clsImportDB()
		{
		}

		//***************************************************************
		//**** Routines for DB in SQLite Format *************************
		//***************************************************************

		private SQLiteConnection GetSQLiteConnection(string tDBPath)
		{
			// Returns an unopened connection, so each caller must Open it. The path is wrapped in
			// single quotes, and foreign_keys=on makes SQLite enforce foreign-key constraints on
			// this connection for every insert and update of the import.
			SQLiteConnection oCnn = null;

			try
			{
				string strConn = "Data Source = '" + tDBPath + "';foreign_keys=on";
				oCnn = new SQLiteConnection(strConn);
				return oCnn;
			}
			catch (Exception excep)
			{
				throw (excep);
			}
		}

		private string VerifySQLiteDB(string tDBPath)
		{
			string lResult = null;
			SQLiteConnection oCnn = null;

			try
			{
				string strSQL = "PRAGMA integrity_check";
				oCnn = GetSQLiteConnection(tDBPath);
				oCnn.Open();
				SQLiteCommand oCmd = new SQLiteCommand(strSQL, oCnn);
				lResult = (string)oCmd.ExecuteScalar();
				oCnn.Close();

				return lResult;
			}
			finally
			{
				// Closes the connection when an exception skipped the Close above; the exception
				// itself still reaches the caller, as there is no catch.
				if (oCnn != null)
					if (oCnn.State == ConnectionState.Open) oCnn.Close();
			}
		}
		
		private bool IsSQLiteDB(string tDBPath)
		{
			bool lResult = false;
			SQLiteConnection oCnn = null;
			string strValidationString = "workorder";

			try
			{
				// The LIKE pattern becomes %workorder%, so any Description containing that word
				// matches; SQLite's LIKE ignores case for ASCII letters by default.
				string strSQL = "SELECT Description FROM tblDBInfo WHERE Description LIKE @tValidationString";
				oCnn = GetSQLiteConnection(tDBPath);
				oCnn.Open();
				SQLiteCommand oCmd = new SQLiteCommand(strSQL, oCnn);
				oCmd.Parameters.Add("@tValidationString", DbType.String);
				oCmd.Parameters["@tValidationString"].Value = "%" + strValidationString + "%";
				string strResult = (string)oCmd.ExecuteScalar();
				oCnn.Close();

				// With no matching row ExecuteScalar returns null and this line throws instead of
				// returning false; the finally block still closes the connection.
				if (strResult.Length > 0) lResult = true;

				return lResult;
			}
			finally
			{
				if (oCnn != null)
					if (oCnn.State == ConnectionState.Open) oCnn.Close();
			}
		}

		//***************************************************************
		//**** Routines for DB in Microsoft Access Format ***************
		//***************************************************************
		
		private OleDbConnection GetAccessConnection(string tDBPath)
		{
			OleDbConnection oCnn = null;

			try
			{
				// Returns an unopened connection through the ACE OLE DB 12.0 provider, which must
				// be installed on the machine for Open to succeed.
				string strConn = "Provider = Microsoft.ACE.OLEDB.12.0; Data Source = '" + tDBPath + "';Persist Security Info=True;Jet OLEDB:Database Password=YOUR_DB_PASSWORD";
				// Mono has no OLE DB: its OleDbConnection throws when constructed, and again in its finalizer, which ends the process.
				if (Type.GetType("Mono.Runtime") != null) throw new NotSupportedException("OLE DB, which reads Access databases, is not available under Mono.");
				oCnn = new OleDbConnection(strConn);
				return oCnn;
			}
			catch (Exception excep)
			{
				throw (excep);
			}
		}

		private bool IsAccessDB(string tDBPath)
		{
			bool lResult = false;
			OleDbConnection oCnn = null;

			try
			{
				// Unlike IsSQLiteDB, the pattern is a literal in the SQL text and looks for
				// Minimizer rather than workorder.
				string strSQL = "SELECT Description FROM tblDBInfo WHERE Description LIKE '%Minimizer%'";
				oCnn = GetAccessConnection(tDBPath);
				oCnn.Open();
				OleDbCommand oCmd = new OleDbCommand(strSQL, oCnn);
				string strResult = (string)oCmd.ExecuteScalar();
				oCnn.Close();

				// An exception inside the try, such as no matching row leaving strResult null, is
				// swallowed by the empty catch and leaves the result false.
				if (strResult.Length > 0) lResult = true;

			}
			catch { }
			finally
			{
				if (oCnn.State == ConnectionState.Open) oCnn.Close();
			}
 
			return lResult;
		}


		
		//***************************************************************
		//***************************************************************
		//***************************************************************

		public void ImportAccessDB(string tSQLiteDBPath, string tAccessDBPath, string tSQLiteDBPathMin)
		{
			try
			{
				// Connect to Databases
				m_cnnSQLiteDB = GetSQLiteConnection(tSQLiteDBPath);
				m_cnnSQLiteDB.Open();
				m_cnnSQLiteDBMin = GetSQLiteConnection(tSQLiteDBPathMin);
				m_cnnSQLiteDBMin.Open();
				// Only the target connection gets a transaction; the Min and Access connections
				// are read outside it.
				m_trnSQLiteDB = m_cnnSQLiteDB.BeginTransaction();
				m_cnnAccessDB = GetAccessConnection(tAccessDBPath);
				// Access opens after the transaction begins, so if it fails, the catch block rolls
				// back a transaction that holds no writes yet.
				m_cnnAccessDB.Open();
			
				// Verify whether entries already exist in new DB:
				bool blnSQLiteDBEntriesAlreadyExist = false;
				OleDbCommand cmdAccessDB = new OleDbCommand("", m_cnnAccessDB);
				cmdAccessDB.CommandText = "SELECT InvoiceNo FROM Invoice";
				OleDbDataReader rdrAccessDB = cmdAccessDB.ExecuteReader();
				// Checks each source InvoiceNo against tblInvoices and stops at the first hit.
				// Example: source 1001 and 1002 with 1002 already in the target reads 1001
				// (false), then 1002 (true), and exits the loop.
				while (rdrAccessDB.Read() && blnSQLiteDBEntriesAlreadyExist == false)
				{
					blnSQLiteDBEntriesAlreadyExist = IsExisting_InvoiceNo(rdrAccessDB);
				}
				rdrAccessDB.Close();

				bool blnSQLiteDBEntriesAlreadyExist2 = false;
				// Ledger and VoidsLedger are both checked against tblWOs because both are imported
				// into it. Only rows already in the target count: a WONo present in both Access
				// tables passes these checks.
				cmdAccessDB.CommandText = "SELECT WONo FROM Ledger";
				rdrAccessDB = cmdAccessDB.ExecuteReader();
				while (rdrAccessDB.Read() && blnSQLiteDBEntriesAlreadyExist2 == false)
				{
					blnSQLiteDBEntriesAlreadyExist2 = IsExisting_WONo(rdrAccessDB);
				}
				rdrAccessDB.Close();

				bool blnSQLiteDBEntriesAlreadyExist3 = false;
				cmdAccessDB.CommandText = "SELECT WONo FROM VoidsLedger";
				rdrAccessDB = cmdAccessDB.ExecuteReader();
				while (rdrAccessDB.Read() && blnSQLiteDBEntriesAlreadyExist3 == false)
				{
					blnSQLiteDBEntriesAlreadyExist3 = IsExisting_WONo(rdrAccessDB);
				}
				rdrAccessDB.Close();

				// Throwing here happens before any insert, so the target is left unchanged.
				if (blnSQLiteDBEntriesAlreadyExist || blnSQLiteDBEntriesAlreadyExist2 || blnSQLiteDBEntriesAlreadyExist3)
				{
					throw new Exception("There are Invoice and/or WorkOrder numbers to be imported which already exist.");
				}

				// Insert into Invoices:
				cmdAccessDB = new OleDbCommand("", m_cnnAccessDB);
				// Each source row becomes one INSERT through a new command on the open
				// transaction; all rows are inserted before any linking starts, since the UPDATE
				// steps below join the freshly inserted rows by InvoiceNo and WONo.
				cmdAccessDB.CommandText = "SELECT * FROM Invoice";
				rdrAccessDB = cmdAccessDB.ExecuteReader();
				while (rdrAccessDB.Read()) InsertIntoSQLiteDB_Invoices(rdrAccessDB);
				rdrAccessDB.Close();

				// Insert into WOs from Ledger:
				cmdAccessDB.CommandText = "SELECT * FROM Ledger";
				rdrAccessDB = cmdAccessDB.ExecuteReader();
				while (rdrAccessDB.Read()) InsertIntoSQLiteDB_WOs(rdrAccessDB);
				rdrAccessDB.Close();

				// Insert into WOs from VoidsLedger:
				cmdAccessDB.CommandText = "SELECT * FROM VoidsLedger";
				// VoidsLedger rows go through the same insert as Ledger rows, so that table needs
				// every column InsertIntoSQLiteDB_WOs reads.
				rdrAccessDB = cmdAccessDB.ExecuteReader();
				while (rdrAccessDB.Read()) InsertIntoSQLiteDB_WOs(rdrAccessDB);
				rdrAccessDB.Close();

				// Insert into WOItems from Ledger:
				cmdAccessDB.CommandText = "SELECT * FROM LedgerItems";
				rdrAccessDB = cmdAccessDB.ExecuteReader();
				while (rdrAccessDB.Read()) InsertIntoSQLiteDB_WOItems(rdrAccessDB);
				rdrAccessDB.Close();

				// Insert into WOItems from VoidsLedger:
				cmdAccessDB.CommandText = "SELECT * FROM VoidsLedgerItems";
				rdrAccessDB = cmdAccessDB.ExecuteReader();
				while (rdrAccessDB.Read()) InsertIntoSQLiteDB_WOItems(rdrAccessDB);
				rdrAccessDB.Close();

				// One command, bound to the transaction, is reused for every cleanup and linking
				// step; each step's reader is closed before the next CommandText is set.
				SQLiteCommand cmdSQLiteDB = new SQLiteCommand("", m_cnnSQLiteDB, m_trnSQLiteDB);
				SQLiteDataReader rdrSQLiteDB;

				// Delete eroneous entries in WOItems:
				cmdSQLiteDB.CommandText = "DELETE FROM tblWOItems WHERE ( (WONo IS NULL OR TRIM(WONo) = '') AND (InvoiceNo IS NULL OR TRIM(InvoiceNo) = '') )";
				cmdSQLiteDB.ExecuteNonQuery();

				// Update InvoiceID in WOs:
				cmdSQLiteDB.CommandText = "SELECT tblInvoices.ID, tblWOs.ID AS tblWOs_ID FROM tblInvoices JOIN tblWOs ON tblInvoices.InvoiceNo = tblWOs.InvoiceNo WHERE tblWOs.InvoiceID IS NULL";
				rdrSQLiteDB = cmdSQLiteDB.ExecuteReader();
				while (rdrSQLiteDB.Read()) UpdateSQLiteDB_WOs(rdrSQLiteDB);
				rdrSQLiteDB.Close();

				// Update InvoiceID in WOItems:
				cmdSQLiteDB.CommandText = "SELECT tblInvoices.ID, tblWOItems.ID AS tblWOItems_ID FROM tblInvoices JOIN tblWOItems ON tblInvoices.InvoiceNo = tblWOItems.InvoiceNo WHERE tblWOItems.InvoiceID IS NULL";
				rdrSQLiteDB = cmdSQLiteDB.ExecuteReader();
				while (rdrSQLiteDB.Read()) UpdateSQLiteDB_WOItems(rdrSQLiteDB);
				rdrSQLiteDB.Close();

				// Update WOID and InvoiceID in WOItems based on WONo and InvoiceID in WOs:
				cmdSQLiteDB.CommandText = "SELECT tblWOs.ID, tblWOs.InvoiceID, tblWOItems.ID AS tblWOItems_ID, tblWOItems.InvoiceID AS tblWOItems_InvoiceID FROM tblWOs JOIN tblWOItems ON tblWOs.WONo = tblWOItems.WONo WHERE tblWOItems.WOID IS NULL";
				rdrSQLiteDB = cmdSQLiteDB.ExecuteReader();
				while (rdrSQLiteDB.Read()) UpdateSQLiteDB_WOItems2(rdrSQLiteDB);
				rdrSQLiteDB.Close();
				
				// Delete eroneous entries in WOItems:
				cmdSQLiteDB.CommandText = "DELETE FROM tblWOItems WHERE ( (WOID IS NULL OR TRIM(WOID) = '') AND (InvoiceID IS NULL OR TRIM(InvoiceID) = '') )";
				cmdSQLiteDB.ExecuteNonQuery();

				// Update CustomerID in WOs:
				cmdSQLiteDB.CommandText = "SELECT ID, CustomerID, Customer FROM tblWOs WHERE CustomerID IS NULL";
				rdrSQLiteDB = cmdSQLiteDB.ExecuteReader();
				while (rdrSQLiteDB.Read()) UpdateSQLiteDB_WOs2(rdrSQLiteDB);
				rdrSQLiteDB.Close();

				// Commit comes only after every step succeeded; any exception before it leaves
				// none of the imported rows in the target.
				m_trnSQLiteDB.Commit();
			}
			catch (Exception excep)
			{
				// Rolls back only while the connection is still open and the transaction begun. The
				// original error is kept as InnerException.
				if (m_cnnSQLiteDB != null)
					if (m_cnnSQLiteDB.State == ConnectionState.Open) m_trnSQLiteDB?.Rollback();
				throw new Exception("Error in ImportAccessDB", excep);
			}
			finally
			{
				// Runs on success and failure alike; the connection fields are closed but not
				// reset, so they keep referring to closed connections after the call.
				if (m_cnnSQLiteDB != null)
					if (m_cnnSQLiteDB.State == ConnectionState.Open) m_cnnSQLiteDB.Close();

				if (m_cnnAccessDB != null)
					if (m_cnnAccessDB.State == ConnectionState.Open) m_cnnAccessDB.Close();

				if (m_cnnSQLiteDBMin != null)
					if (m_cnnSQLiteDBMin.State == ConnectionState.Open) m_cnnSQLiteDBMin.Close();

			}
		}

		private void InsertIntoSQLiteDB_Invoices(OleDbDataReader rdr)
		{
			// Parameters are added in a different order than the columns are listed; they bind by
			// name, so the order does not matter. DBNull values read from Access are stored as
			// NULL.
			string strSQL = "INSERT INTO tblInvoices (InvoiceNo, InvoiceDate, InvoiceStatus, Salesman, DateShipped, ShipTo, ShippedVia, ListPriceX, SoldTo, CurrencyType, GSTNo, PSTNo, GST, PST, DeliveryCharge, GSTAmount, PSTAmount, Total) VALUES (@InvoiceNo, @InvoiceDate, @InvoiceStatus, @Salesman, @DateShipped, @ShipTo, @ShippedVia, @ListPriceX, @SoldTo, @CurrencyType, @GSTNo, @PSTNo, @GST, @PST, @DeliveryCharge, @GSTAmount, @PSTAmount, @Total)";
			SQLiteCommand cmdSQLiteDB = new SQLiteCommand(strSQL, m_cnnSQLiteDB, m_trnSQLiteDB);

			cmdSQLiteDB.Parameters.AddWithValue("@InvoiceNo", rdr["InvoiceNo"]);
			cmdSQLiteDB.Parameters.AddWithValue("@InvoiceDate", rdr["InvoiceDate"]);
			cmdSQLiteDB.Parameters.AddWithValue("@InvoiceStatus", rdr["InvoiceStatus"]);
			cmdSQLiteDB.Parameters.AddWithValue("@SoldTo", rdr["SoldTo"]);
			cmdSQLiteDB.Parameters.AddWithValue("@ShipTo", rdr["ShipTo"]);
			cmdSQLiteDB.Parameters.AddWithValue("@ShippedVia", rdr["ShippedVia"]);
			cmdSQLiteDB.Parameters.AddWithValue("@GSTNo", rdr["GSTNo"]);
			cmdSQLiteDB.Parameters.AddWithValue("@PSTNo", rdr["PSTNo"]);
			cmdSQLiteDB.Parameters.AddWithValue("@Salesman", rdr["Salesman"]);
			cmdSQLiteDB.Parameters.AddWithValue("@DateShipped", rdr["DateShipped"]);
			cmdSQLiteDB.Parameters.AddWithValue("@ListPriceX", rdr["ListPriceX"]);
			cmdSQLiteDB.Parameters.AddWithValue("@GST", rdr["GST"]);
			cmdSQLiteDB.Parameters.AddWithValue("@GSTAmount", rdr["GSTAmount"]);
			cmdSQLiteDB.Parameters.AddWithValue("@PST", rdr["PST"]);
			cmdSQLiteDB.Parameters.AddWithValue("@PSTAmount", rdr["PSTAmount"]);
			cmdSQLiteDB.Parameters.AddWithValue("@DeliveryCharge", rdr["DeliveryCharge"]);
			cmdSQLiteDB.Parameters.AddWithValue("@CurrencyType", rdr["CurrencyType"]);
			cmdSQLiteDB.Parameters.AddWithValue("@Total", rdr["Total"]);

			cmdSQLiteDB.ExecuteNonQuery();
		}

		private void InsertIntoSQLiteDB_WOs(OleDbDataReader rdr)
		{
			string strSQL = "INSERT INTO tblWOs (InvoiceID, WONo, EntryDate, InvoiceNo, Status, Desc, PartNo, SerialNo, ConstNo, CellYear, Manufacturer, NetPrice, Inspector, CustomerID, Customer, CustomerRegNo, CustomerOrderNo, Problems, Results, ListPrice, Amount) VALUES (@InvoiceID, @WONo, @EntryDate, @InvoiceNo, @Status, @Desc, @PartNo, @SerialNo, @ConstNo, @CellYear, @Manufacturer, @NetPrice, @Inspector, @CustomerID, @Customer, @CustomerRegNo, @CustomerOrderNo, @Problems, @Results, @ListPrice, @Amount)";
			SQLiteCommand cmdSQLiteDB = new SQLiteCommand(strSQL, m_cnnSQLiteDB, m_trnSQLiteDB);

			// InvoiceID and CustomerID start as NULL; ImportAccessDB fills them later by joining
			// on InvoiceNo and by looking up Customer, and those steps select only rows where the
			// ID is still NULL.
			cmdSQLiteDB.Parameters.AddWithValue("@InvoiceID", null);
			cmdSQLiteDB.Parameters.AddWithValue("@WONo", rdr["WONo"]);
			cmdSQLiteDB.Parameters.AddWithValue("@EntryDate", rdr["EntryDate"]);
			cmdSQLiteDB.Parameters.AddWithValue("@InvoiceNo", rdr["InvoiceNo"]);
			cmdSQLiteDB.Parameters.AddWithValue("@Status", rdr["Status"]);
			cmdSQLiteDB.Parameters.AddWithValue("@Desc", rdr["Desc"]);
			cmdSQLiteDB.Parameters.AddWithValue("@PartNo", rdr["PartNo"]);
			cmdSQLiteDB.Parameters.AddWithValue("@SerialNo", rdr["SerialNo"]);
			cmdSQLiteDB.Parameters.AddWithValue("@ConstNo", rdr["ConstNo"]);
			cmdSQLiteDB.Parameters.AddWithValue("@CellYear", rdr["CellYear"]);
			cmdSQLiteDB.Parameters.AddWithValue("@Manufacturer", rdr["Manufacturer"]);
			cmdSQLiteDB.Parameters.AddWithValue("@NetPrice", rdr["NetPrice"]);
			cmdSQLiteDB.Parameters.AddWithValue("@Inspector", rdr["Inspector"]);
			cmdSQLiteDB.Parameters.AddWithValue("@CustomerID", null);
			cmdSQLiteDB.Parameters.AddWithValue("@Customer", rdr["Customer"]);
			cmdSQLiteDB.Parameters.AddWithValue("@CustomerRegNo", rdr["CustomerRegNo"]);
			cmdSQLiteDB.Parameters.AddWithValue("@CustomerOrderNo", rdr["CustomerOrderNo"]);
			
			cmdSQLiteDB.Parameters.AddWithValue("@Problems", rdr["Problems"]);
			cmdSQLiteDB.Parameters.AddWithValue("@Results", rdr["Results"]);
			cmdSQLiteDB.Parameters.AddWithValue("@ListPrice", rdr["ListPrice"]);
			cmdSQLiteDB.Parameters.AddWithValue("@Amount", rdr["Amount"]);

			cmdSQLiteDB.ExecuteNonQuery();
		}

		private void InsertIntoSQLiteDB_WOItems(OleDbDataReader rdr)
		{
			// WOID and InvoiceID are not written here; ImportAccessDB sets them afterwards from
			// WONo and InvoiceNo. Both LedgerItems and VoidsLedgerItems rows pass through this
			// method.
			string strSQL = "INSERT INTO tblWOItems (WONo, Item, ListPrice, NetPrice, Amount, InvoiceNo) VALUES (@WONo, @Item, @ListPrice, @NetPrice, @Amount, @InvoiceNo)";
			SQLiteCommand cmdSQLiteDB = new SQLiteCommand(strSQL, m_cnnSQLiteDB, m_trnSQLiteDB);

			cmdSQLiteDB.Parameters.AddWithValue("@WONo", rdr["WONo"]);
			cmdSQLiteDB.Parameters.AddWithValue("@Item", rdr["Item"]);
			cmdSQLiteDB.Parameters.AddWithValue("@ListPrice", rdr["ListPrice"]);
			cmdSQLiteDB.Parameters.AddWithValue("@NetPrice", rdr["NetPrice"]);
			cmdSQLiteDB.Parameters.AddWithValue("@Amount", rdr["Amount"]);
			cmdSQLiteDB.Parameters.AddWithValue("@InvoiceNo", rdr["InvoiceNo"]);

			cmdSQLiteDB.ExecuteNonQuery();
		}

		private void UpdateSQLiteDB_WOs(SQLiteDataReader rdr)
		{
			string strSQL = "";
			strSQL = "UPDATE tblWOs SET InvoiceID=@InvoiceID WHERE ID=@ID";
			SQLiteCommand cmdSQLiteDB = new SQLiteCommand(strSQL, m_cnnSQLiteDB, m_trnSQLiteDB);
			// In the joined reader, ID is the invoice's ID and the alias tblWOs_ID is the work
			// order row being updated.
			cmdSQLiteDB.Parameters.AddWithValue("@InvoiceID", rdr["ID"]);
			cmdSQLiteDB.Parameters.AddWithValue("@ID", rdr["tblWOs_ID"]);
			cmdSQLiteDB.ExecuteNonQuery();
		}

		private void UpdateSQLiteDB_WOItems(SQLiteDataReader rdr)
		{
			string strSQL = "";
			strSQL = "UPDATE tblWOItems SET InvoiceID=@InvoiceID WHERE ID=@ID";
			SQLiteCommand cmdSQLiteDB = new SQLiteCommand(strSQL, m_cnnSQLiteDB, m_trnSQLiteDB);
			// As in UpdateSQLiteDB_WOs, ID is the invoice and tblWOItems_ID the item row.
			cmdSQLiteDB.Parameters.AddWithValue("@InvoiceID", rdr["ID"]);
			cmdSQLiteDB.Parameters.AddWithValue("@ID", rdr["tblWOItems_ID"]);
			cmdSQLiteDB.ExecuteNonQuery();
		}

		private void UpdateSQLiteDB_WOItems2(SQLiteDataReader rdr)
		{
			// Convert.ToString turns DBNull into an empty string, so a work order and an item that
			// both lack an InvoiceID compare equal and are linked. Example: work order InvoiceID 7
			// with item InvoiceID 7 gives "7" == "7" and WOID is set; work order 7 with item NULL
			// gives "7" against "" and the item is skipped, then deleted by the second cleanup
			// since it has neither ID.
			string strInvoiceID = Convert.ToString(rdr["InvoiceID"]);
			string strInvoiceID2 = Convert.ToString(rdr["tblWOItems_InvoiceID"]);
			if (strInvoiceID != strInvoiceID2) return;

			string strSQL = "";
			strSQL = "UPDATE tblWOItems SET WOID=@WOID WHERE ID=@ID";
			SQLiteCommand cmdSQLiteDB = new SQLiteCommand(strSQL, m_cnnSQLiteDB, m_trnSQLiteDB);
			// Here ID comes from tblWOs, so it is the work order's ID written into WOID.
			cmdSQLiteDB.Parameters.AddWithValue("@WOID", rdr["ID"]);
			cmdSQLiteDB.Parameters.AddWithValue("@ID", rdr["tblWOItems_ID"]);
			cmdSQLiteDB.ExecuteNonQuery();
		}

		private void UpdateSQLiteDB_WOs2(SQLiteDataReader rdr)
		{
			// GetClientID yields null when no client matches, and then the work order's CustomerID
			// stays NULL.
			object objResult = GetClientID(rdr["Customer"]);
			if (objResult == null) return;

			string strSQL = "";
			strSQL = "UPDATE tblWOs SET CustomerID=@CustomerID WHERE ID=@ID";
			SQLiteCommand cmdSQLiteDB = new SQLiteCommand(strSQL, m_cnnSQLiteDB, m_trnSQLiteDB);
			cmdSQLiteDB.Parameters.AddWithValue("@CustomerID", objResult);
			cmdSQLiteDB.Parameters.AddWithValue("@ID", rdr["ID"]);
			cmdSQLiteDB.ExecuteNonQuery();
		}

		private object GetClientID(object oCustomer)
		{
			object objResult = null;
			// The selected Customer text is the company Name with trailing spaces trimmed, or for
			// other types LastName, a comma only when LastName and FirstName or Initial are
			// non-empty, then FirstName and Initial. Example: LastName Smith, FirstName Ann,
			// Initial empty gives "Smith, Ann". SQLite's lower() folds only ASCII letters by
			// default.
			string strSQL = "SELECT ID AS [CustomerID], CASE [Type] WHEN 'Company' THEN rtrim([Name]) ELSE trim([LastName]) || CASE WHEN trim([LastName])<>'' AND((trim([FirstName])<>'' OR trim([Initial])<>'')) THEN ', ' ELSE '' END || trim(trim([FirstName]) || ' ' || trim([Initial])) END AS [Customer] FROM tblClients WHERE((Type = 'Company' OR Type = 'Individual' OR Type = 'Contact') AND (lower(Customer)=lower(@Customer))) ORDER BY Name ASC";
			// Runs on the Min connection without a transaction; ImportAccessDB has opened that
			// connection before any call reaches here.
			SQLiteCommand cmdSQLiteDBMin = new SQLiteCommand(strSQL, m_cnnSQLiteDBMin);
			cmdSQLiteDBMin.Parameters.AddWithValue("@Customer", oCustomer);
			// ExecuteScalar returns the first row's CustomerID, so with several matches the client
			// whose Name sorts first wins; with none it returns null.
			objResult = cmdSQLiteDBMin.ExecuteScalar();
			return objResult;
		}

		private bool IsExisting_InvoiceNo(OleDbDataReader rdr)
		{
			bool blnResult = false;
			string strSQL = "SELECT InvoiceNo FROM tblInvoices WHERE InvoiceNo=@InvoiceNo";
			SQLiteCommand cmdSQLiteDB = new SQLiteCommand(strSQL, m_cnnSQLiteDB);
			// A DBNull InvoiceNo from Access binds as NULL, and InvoiceNo = NULL never matches in
			// SQL, so such rows never count as existing.
			cmdSQLiteDB.Parameters.AddWithValue("@InvoiceNo", rdr["InvoiceNo"]);
			object objResult = cmdSQLiteDB.ExecuteScalar();
			if (objResult != null) blnResult = true;
			return blnResult;
		}

		private bool IsExisting_WONo(OleDbDataReader rdr)
		{
			bool blnResult = false;
			string strSQL = "SELECT WONo FROM tblWOs WHERE WONo=@WONo";
			SQLiteCommand cmdSQLiteDB = new SQLiteCommand(strSQL, m_cnnSQLiteDB);
			// Same test against tblWOs; it serves both Ledger and VoidsLedger rows.
			cmdSQLiteDB.Parameters.AddWithValue("@WONo", rdr["WONo"]);
			object objResult = cmdSQLiteDB.ExecuteScalar();
			if (objResult != null) blnResult = true;
			return blnResult;
		}
	}
}
