/*
 * One page of directory rows, with a draw value, total and filtered counts, and an error string.
 */
using System.Collections.Generic;

namespace WorkOrder.Models
{
    public class DirectoryApiModel
    {
        public string Draw { get; set; }
        public int RecordsTotal { get; set; }
        public int recordsFiltered { get; set; }
        public List<DirectoryDataListModel> Data { get; set; }
        public string Error { get; set; }
    }
}
