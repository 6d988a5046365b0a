/*
 * Drives a single-section list of vendor types with a tick per row, where each item's IsChecked
 * flag is the only record of what is ticked. RowSelected changes those flags on the items the
 * caller passed in and then reloads the table, so GetCell redraws every row's checkbox image and
 * checkmark from them. GetSelectedFilterIndex later reads the same flags, together with
 * lastSelectedItem, which RowSelected sets, to pick the one type id the filter uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using WorkOrder.Models.ServerResponses;
using UIKit;
using WorkOrder.iOS.TableCell;
using WorkOrder.Models.ServerRequests;
using WorkOrder.Models;

namespace WorkOrder.iOS.TableSource
{
    /// <summary>
    /// Table source for the vendor-type filter. The entry whose Key equals
    /// Settings.SelectAllVendorTypeIds is the select-all row, and the other rows follow it.
    /// </summary>
    public class DirectoryFilterTableSource : UITableViewSource
    {
        #region Private Variable

        private List<VendorTypeListModel> vendorTypeList;

        /// <summary>
        /// The item most recently ticked; it keeps pointing at an item after that item is unticked,
        /// which GetSelectedFilterIndex allows for.
        /// </summary>
        private VendorTypeListModel lastSelectedItem;
        private UIButton lastCheckedButton;

        #endregion

        #region Constructor
        public DirectoryFilterTableSource(List<VendorTypeListModel> vendorTypeList)
        {
            this.vendorTypeList = vendorTypeList;
        }
        #endregion

        #region Public Methods

        public void UpdateData(List<VendorTypeListModel> vendorTypeList)
        {
            // Only the reference changes; the table must be reloaded to show the new list.
            this.vendorTypeList = vendorTypeList;
        }

        /// <summary>
        /// The vendor type to filter by: the last one ticked while it stays ticked, else the first ticked one; 0 (every
        /// type) when none or the select-all row is ticked.
        /// </summary>
        public int GetSelectedFilterIndex()
        {
            var selected = vendorTypeList?.Where(item => item.IsChecked).ToList() ?? new List<VendorTypeListModel>();
            if (selected.Count == 0 || selected.Any(item => Settings.SelectAllVendorTypeIds.Equals(item.Key)))
            {
                return Settings.SelectAllVendorTypeIds;
            }
            // With A and B ticked, then B ticked last and unticked again, lastSelectedItem is
            // still B but not in selected, so A's Key is returned.
            return selected.Contains(lastSelectedItem) ? lastSelectedItem.Key : selected[0].Key;
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            // A null list shows as an empty table rather than throwing.
            return vendorTypeList?.Count ?? 0;
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            var cell = (DirectoryFilterTableCell)tableView.DequeueReusableCell("DirectoryFilterTableCell");
            var vendorType = vendorTypeList[indexPath.Row];
            cell.VendorType = vendorType.Value;
            // Every visual piece is set from IsChecked on each call, since a reused cell still
            // shows the state of the row it last held.
            cell.CheckboxButton.Selected = vendorType.IsChecked;
            cell.CheckboxButton.SetImage(UIImage.FromBundle(vendorType.IsChecked ? "Check_active" : "Check_deactive"), UIControlState.Normal);
            cell.Accessory = vendorType.IsChecked ? UITableViewCellAccessory.Checkmark : UITableViewCellAccessory.None;
            return cell;
        }

        #endregion

        #region Button Action Part

        private void Checkbox_TouchUpInside(object sender, EventArgs e)
        {
            UIButton currentButton = (UIButton)sender;
            int thisTag = (int)currentButton.Tag;
            lastSelectedItem = vendorTypeList[thisTag];
            if (!Settings.SelectAllVendorTypeIds.Equals(lastSelectedItem.Key))
            {
                if (currentButton == lastCheckedButton) return;
                lastCheckedButton = currentButton;
            }
            if (this != null) //Boundry condition applied
                if (((UIButton)sender).Selected == true)
                    ((UIButton)sender).Selected = false;
                else
                    ((UIButton)sender).Selected = true;
        }

        #endregion

        #region Delegate Methods

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            var selectedVendorDetail = vendorTypeList[indexPath.Row];
            if (!Settings.SelectAllVendorTypeIds.Equals(selectedVendorDetail?.Key))
            {
                // Whether the row was ticked or not, the select-all entry is unticked; the list
                // must contain that entry, as Find returns null otherwise and setting IsChecked
                // throws.
                if (!selectedVendorDetail.IsChecked)
                {
                    var vendorType = vendorTypeList.Find(i => Settings.SelectAllVendorTypeIds.Equals(i.Key));
                    vendorType.IsChecked = false;
                }
                else
                {
                    foreach (var item in vendorTypeList)
                    {
                        var vendorType = vendorTypeList.Find(i => Settings.SelectAllVendorTypeIds.Equals(i.Key));
                        vendorType.IsChecked = false;
                    }
                }
                vendorTypeList[indexPath.Row].IsChecked = !vendorTypeList[indexPath.Row].IsChecked;
                // lastSelectedItem follows a row only when the tap ticks it; unticking leaves it
                // as it was.
                lastSelectedItem = vendorTypeList[indexPath.Row].IsChecked == true ? selectedVendorDetail : lastSelectedItem;
            }
            else
            {
                // Select-all sets every other row to the state it is about to take: if it was
                // unticked, all rows end ticked; if it was ticked, all end unticked.
                for (int i = 0; i < vendorTypeList.Count; ++i)
                {
                    var vendorType = vendorTypeList[i];
                    if (!Settings.SelectAllVendorTypeIds.Equals(vendorType.Key))
                    {
                        vendorTypeList[i].IsChecked = !vendorTypeList[indexPath.Row].IsChecked;
                    }
                }
                vendorTypeList[indexPath.Row].IsChecked = !vendorTypeList[indexPath.Row].IsChecked;
                lastSelectedItem = vendorTypeList[indexPath.Row].IsChecked == true ? selectedVendorDetail : lastSelectedItem;
            }
            (tableView.CellAt(indexPath) as DirectoryFilterTableCell)?.CheckboxButton.SetImage(UIImage.FromBundle(vendorTypeList[indexPath.Row].IsChecked ? "Check_active" : "Check_deactive"), UIControlState.Normal);
            // The full reload redraws every row whose IsChecked this tap changed, such as the
            // select-all row or all the others.
            tableView.ReloadData();
        }

        #endregion
    }
}
