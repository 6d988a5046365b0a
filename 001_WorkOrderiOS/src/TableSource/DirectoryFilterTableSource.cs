using System;
using System.Collections.Generic;
using Foundation;
using WorkOrder.Models.ServerResponses;
using UIKit;
using WorkOrder.iOS.TableCell;
using WorkOrder.Models.ServerRequests;
using WorkOrder.Models;

namespace WorkOrder.iOS.TableSource
{
    /// <summary>
    /// Table source for the vendor-type filter. The entry whose Id equals
    /// Settings.SelectAllVendorTypeIds is the select-all row, and the other rows follow it.
    /// </summary>
    public class DirectoryFilterTableSource : UITableViewSource
    {
        #region Private Variable

        private List<VendorTypeListModel> vendorTypeList;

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
            this.vendorTypeList = vendorTypeList;
        }

        #endregion

        #region Button Action Part

        private void Checkbox_TouchUpInside(object sender, EventArgs e)
        {
            UIButton currentButton = (UIButton)sender;
            int thisTag = (int)currentButton.Tag;
            lastSelectedItem = vendorTypeList[thisTag];
            if (!Settings.SelectAllVendorTypeIds.Equals(lastSelectedItem.Id))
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

        /// <summary>
        /// Tapping an ordinary row always clears select-all. Tapping select-all sets every other
        /// row to the opposite of its own current state and then flips it, so all rows end up
        /// matching it.
        /// </summary>
        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            var selectedVendorDetail = vendorTypeList[indexPath.Row];
            if (!Settings.SelectAllVendorTypeIds.Equals(selectedVendorDetail?.Id))
            {
                if (!selectedVendorDetail.IsSelected)
                {
                    // Find returns null when the list has no select-all entry, and the next line
                    // then throws.
                    var vendorType = vendorTypeList.Find(i => Settings.SelectAllVendorTypeIds.Equals(i.Id));
                    vendorType.IsSelected = false;
                }
                else
                {
                    foreach (var item in vendorTypeList)
                    {
                        var vendorType = vendorTypeList.Find(i => Settings.SelectAllVendorTypeIds.Equals(i.Id));
                        vendorType.IsSelected = false;
                    }
                }
                vendorTypeList[indexPath.Row].IsSelected = !vendorTypeList[indexPath.Row].IsSelected;
                lastSelectedItem = vendorTypeList[indexPath.Row].IsSelected == true ? selectedVendorDetail : lastSelectedItem;
            }
            else
            {
                for (int i = 0; i < vendorTypeList.Count; ++i)
                {
                    var vendorType = vendorTypeList[i];
                    if (!Settings.SelectAllVendorTypeIds.Equals(vendorType.Id))
                    {
                        // This reads the select-all row's state before it is flipped below, so the
                        // order of these two steps matters.
                        vendorTypeList[i].IsSelected = !vendorTypeList[indexPath.Row].IsSelected;
                    }
                }
                vendorTypeList[indexPath.Row].IsSelected = !vendorTypeList[indexPath.Row].IsSelected;
                lastSelectedItem = vendorTypeList[indexPath.Row].IsSelected == true ? selectedVendorDetail : lastSelectedItem;
            }
            (tableView.CellAt(indexPath) as DirectoryFilterTableViewCell)?.CheckboxButton.SetImage(UIImage.FromBundle(vendorTypeList[indexPath.Row].IsSelected ? "Check_active" : "Check_deactive"), UIControlState.Normal);
        }

        #endregion
    }
}
