/*
 * Reads client data from a SQLite database into Windows Forms controls, and checks whether a
 * database file is the expected kind. IsMinDB takes its path as an argument, while the Populate
 * methods read m_tDBPath, so that field must be set before they run. PopulateCustomers binds
 * company IDs as combo values, and PopulateAddresses binds the address rows whose Client_ID
 * matches a given customer ID. Each query uses its own connection and closes it in a finally
 * block.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SQLite;

namespace WorkOrder
{
    public class clsSQLiteDBMin
	{
		public string m_tDBPath = null;

		public clsSQLiteDBMin()
		{

		}

		public SQLiteConnection GetConnection(String tDBPath)
		{
			SQLiteConnection cn = null;

			try
			{
				// The path is quoted into the connection string and foreign key enforcement is
				// switched on. The connection comes back unopened, so callers open it themselves
				// or let a data adapter do it.
				cn = new SQLiteConnection(@"Data Source = '" + tDBPath + "';foreign_keys=on");
				return cn;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public bool IsMinDB(string tDBPath)
		{
			bool fcs = false;
			SQLiteConnection cn = null;
			string tValidationString = "minimizer";

			try
			{
				string t = "SELECT Description FROM tblDBInfo WHERE Description LIKE @tValidationString";
				cn = GetConnection(tDBPath);
				cn.Open();
				SQLiteCommand cmd = new SQLiteCommand(t, cn);
				cmd.Parameters.Add("@tValidationString", DbType.String);
				// The % wildcards on both sides make any Description containing the word match,
				// not only an exact value.
				cmd.Parameters["@tValidationString"].Value = "%" + tValidationString + "%";
				// ExecuteScalar returns the first column of the first row. The "as string" cast
				// turns both "no row" and a non-string value into null, which IsMinDB reports as
				// false.
				string tModuleToValidate = cmd.ExecuteScalar() as string;
				cn.Close();
				if (tModuleToValidate != null && tModuleToValidate.Length > 0)
					fcs = true;
				return fcs;
			}
			finally
			{
				if (cn != null) if (cn.State == ConnectionState.Open) cn.Close();
			}
		}

		public void PopulateCustomers(ComboBox cb)
		{
			SQLiteConnection cn = null;
			try
			{
				// The WHERE clause keeps only Company rows, so only the first CASE branch is used.
				// For example, a Name of "Acme  " is shown as "Acme".
				string t = "SELECT ID AS [CustomerID], CASE [Type] WHEN 'Company' THEN rtrim([Name]) ELSE trim([LastName]) || CASE WHEN trim([LastName])<>'' AND((trim([FirstName])<>'' OR trim([Initial])<>'')) THEN ', ' ELSE '' END || trim(trim([FirstName]) || ' ' || trim([Initial])) END AS [Customer] FROM tblClients WHERE(Type = 'Company') ORDER BY Name ASC";
				DataTable dtCustomers = new DataTable();
				cn = GetConnection(m_tDBPath);
				// Fill opens and closes the connection itself, so no Open call is needed here.
				SQLiteDataAdapter da = new SQLiteDataAdapter(t, cn);
				da.Fill(dtCustomers);
				cb.DisplayMember = "Customer";
				cb.ValueMember = "CustomerID";
				cb.DataSource = dtCustomers;
			}
			catch (Exception ex)
			{
				throw new Exception("Unable to load Customers.", ex);
			}
			finally
			{
				cb.SelectedIndex = -1;
				if (cn != null) if (cn.State == ConnectionState.Open) cn.Close();
			}
		}

		public void PopulateAddresses(ComboBox cb, object oCustomerID)
		{
			SQLiteConnection cn = null;
			try
			{
				string t = "SELECT ID, [Name] FROM tblClients WHERE(Type = 'Address' AND Client_ID=@CustomerID) ORDER BY [Name] ASC";
				cn = GetConnection(m_tDBPath);
				SQLiteCommand cmd = new SQLiteCommand(t, cn);
				cmd.Parameters.Add("@CustomerID", DbType.Int64);
				cmd.Parameters["@CustomerID"].Value = oCustomerID;

				SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
				DataTable dtAddresses = new DataTable();
				da.Fill(dtAddresses);
				if (!(dtAddresses.Rows.Count < 0))
				{
					// A row with a null ID and an empty name goes at the top so the user can pick
					// "no address".
					DataRow drNew = dtAddresses.NewRow();
					drNew["ID"] = DBNull.Value;
					drNew["Name"] = "";
					dtAddresses.Rows.InsertAt(drNew, 0);
				}
				cb.DisplayMember = "Name";
				cb.ValueMember = "ID";
				cb.DataSource = dtAddresses;
			}
			catch (Exception ex)
			{
				throw new Exception("Unable to load Addresses.", ex);
			}
			finally
			{
				// The list always holds the blank row, so a count above one means at least one
				// real address exists. Index 0 then selects the blank row.
				if (cb.Items.Count > 1)
					cb.SelectedIndex = 0;
				if (cn != null) if (cn.State == ConnectionState.Open) cn.Close();
			}
		}

		public bool PopulateBillingAddress(TextBox tb, object oCustomerID)
		{
			bool fcsExists = false;
			string t = null;

			// DBNull returns false and null returns true, and neither queries the database.
			// Otherwise the result is true only when the ID matches a row.
			tb.Text = "";
			if (oCustomerID == DBNull.Value)
				return false;
			if (oCustomerID == null)
				return true;

			SQLiteConnection cn = null;
			try
			{
				// Builds a multi-line block joined with CRLF. If any joined column is NULL,
				// SQLite's || makes the whole value NULL. The reader then yields DBNull, and
				// ToString turns that into an empty string.
				string tSQL = "SELECT [ID], CASE [Type] WHEN 'Company' THEN trim([Name]) ELSE trim([LastName]) || CASE WHEN trim([LastName])<>'' AND((trim([FirstName])<>'' OR trim([Initial])<>'')) THEN ', ' ELSE '' END || trim(trim([FirstName]) || ' ' || trim([Initial])) END || Char(13) || Char(10) || trim([AddressLine1]) || Char(13) || Char(10) || trim([AddressLine2]) || Char(13) || Char(10) || trim([City]) || CASE WHEN trim([City])<>'' AND trim([StateProvince])<>'' THEN ', ' ELSE '' END || trim([StateProvince]) || Char(13) || Char(10) || trim([ZipCode]) || Char(13) || Char(10) || trim([Country]) || Char(13) || Char(10) || [Phone_1_Description] || ' ' || [Phone_1_Number] || ' ' || [Phone_1_Extension] AS BillingAddress FROM tblClients WHERE (ID=@CustomerID)";
				cn = GetConnection(m_tDBPath);
				cn.Open();
				SQLiteCommand cmd = new SQLiteCommand(tSQL, cn);
				// The cast only succeeds for a boxed Int64. Any other type throws, and the error
				// is wrapped by the catch below.
				cmd.Parameters.AddWithValue("@CustomerID", (Int64)oCustomerID);

				SQLiteDataReader dr = cmd.ExecuteReader();
				if (dr.HasRows)
					fcsExists = true;
				if (dr.Read())
					t = dr["BillingAddress"].ToString();
				dr.Close();
			}
			catch (Exception ex)
			{
				throw new Exception("Error in Populating Billing Address", ex);
			}
			finally
			{
				if (cn != null) if (cn.State == ConnectionState.Open) cn.Close();
			}
			tb.Text = TrimBlankLines(t);
			return fcsExists;
		}

		public void PopulateShippingAddress(TextBox tb, object oID)
		{
			string t = "";

			if (oID == null)
			{
				tb.Text = "";
				return;
			}
			if (oID == DBNull.Value)
			{
				tb.Text = "";
				return;
			}

			SQLiteConnection cn = null;
			try
			{
				// Address rows start with Firm instead of a company Name. Person rows still use
				// the "Last, First Initial" form.
				string tSQL = "SELECT [ID], CASE [Type] WHEN 'Address' THEN trim([Firm]) ELSE trim([LastName]) || CASE WHEN trim([LastName])<>'' AND((trim([FirstName])<>'' OR trim([Initial])<>'')) THEN ', ' ELSE '' END || trim(trim([FirstName]) || ' ' || trim([Initial])) END || Char(13) || Char(10) || trim([AddressLine1]) || Char(13) || Char(10) || trim([AddressLine2]) || Char(13) || Char(10) || trim([City]) || CASE WHEN trim([City])<>'' AND trim([StateProvince])<>'' THEN ', ' ELSE '' END || trim([StateProvince]) || Char(13) || Char(10) || trim([ZipCode]) || Char(13) || Char(10) || trim([Country]) || Char(13) || Char(10) || [Phone_1_Description] || ' ' || [Phone_1_Number] || ' ' || [Phone_1_Extension] AS ShippingAddress FROM tblClients WHERE"
					+ " (ID=@ID)";
				cn = GetConnection(m_tDBPath);
				cn.Open();
				SQLiteCommand cmd = new SQLiteCommand(tSQL, cn);
				cmd.Parameters.AddWithValue("@ID", (Int64)oID);

				SQLiteDataReader dr = cmd.ExecuteReader();
				if (dr.Read())
					t = dr["ShippingAddress"].ToString();
				dr.Close();
			}
			catch (Exception ex)
			{
				throw new Exception("Error in Populating Shipping Address", ex);
			}
			finally
			{
				if (cn != null) if (cn.State == ConnectionState.Open) cn.Close();
			}
			tb.Text = TrimBlankLines(t);
		}

		string TrimBlankLines(string t)
		{
			var ret = t;
			if (ret != null)
			{
				// Each pass removes one space before a line break, so the loop repeats. For
				// example, "A  \r\n" becomes "A \r\n" and then "A\r\n".
				while (ret.IndexOf(" \r\n") >= 0)
				{
					ret = ret.Replace(" \r\n", "\r\n");
				}
				// Looping collapses runs of blank lines. For example, "A\r\n\r\n\r\nB" becomes
				// "A\r\n\r\nB" and then "A\r\nB". Trim then removes any leading or trailing
				// breaks.
				while (ret.IndexOf("\r\n\r\n") >= 0)
				{
					ret = ret.Replace("\r\n\r\n", "\r\n");
				}
				ret = ret.Trim();
			}
			return ret;
		}
	}
}
