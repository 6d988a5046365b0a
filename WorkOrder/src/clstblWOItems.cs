/*
 * Mirrors the tblWOItems columns clsImportDB writes as get-only properties; nothing backs them, so
 * each returns a constant zero or null.
 */
namespace WorkOrder
{
	class clstblWOItems
	{
		public long ID { get { return 0; } }
		public long WOID { get { return 0; } }
		public string WONo { get { return null; } }
		public string Item { get { return null; } }
		public double ListPrice { get { return 0.0; } }
		public double NetPrice { get { return 0.0; } }
		public double Amount { get { return 0.0; } }
		public string InvoiceNo { get { return null; } }
	}
}
