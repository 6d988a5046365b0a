namespace WorkOrder.iOS.TableCell
{
    public partial class WatchersTableViewCell
    {
        /// <summary>
        /// The name shown on the row.
        /// </summary>
        public string WatchersName
        {
            set => watchersNameLabel.Text = value;
        }
    }
}
