/*
 * Exposes the work-order columns of tblWOs (InvoiceID, WONo, Customer, prices and so on) as
 * get-only properties. No field backs any of them: each getter returns a constant zero, null or
 * 0.0, so every instance reads the same.
 */
using System;

namespace WorkOrder
{
	class clsDSWO
	{
		public long ID { get { return 0; } }
		public long InvoiceID { get { return 0; } }
		public string WONo { get { return null; } }
		/// <summary>
		/// EntryDate alone varies, since DateTime.Now is read again on each access.
		/// </summary>
		public DateTime EntryDate { get { return DateTime.Now; } }
		public string InvoiceNo { get { return null; } }
		public string Status { get { return null; } }
		public string Desc { get { return null; } }
		public string PartNo { get { return null; } }
		public string SerialNo { get { return null; } }
		public string ConstNo { get { return null; } }
		public string CellYear { get { return null; } }
		public string Manufacturer { get { return null; } }
		public double NetPrice { get { return 0.0; } }
		public string Inspector { get { return null; } }
		public long CustomerID { get { return 0; } }
		public string Customer { get { return null; } }
		public string CustomerRegNo { get { return null; } }
		public string CustomerOrderNo { get { return null; } }
		public string Problems { get { return null; } }
		public string Results { get { return null; } }
		public double ListPrice { get { return 0.0; } }
		public double Amount { get { return 0.0; } }
	}
}
