namespace WorkOrder.iOS.TableCell
{
    public partial class WatchersTableViewCell
    {
        /// <summary>
        /// Shows the watcher's name, and the check when the watcher is picked.
        /// </summary>
        public void SetWatcher(string name, bool selected)
        {
            watchersNameLabel.Text = name;
            checkboxButton.Hidden = !selected;
        }
    }
}
