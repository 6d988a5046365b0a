/*
 * A popup that lists vendor types in a table and reports the chosen filter. Apply sends the table
 * source's selected index to ApplyFilterButtonTouchedUp. Reset raises its own event and then
 * applies -1. Close raises the cancel event. The table source is created in AwakeFromNib and later
 * fed data through UpdateVendorsTypeList.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using UIKit;
using WorkOrder.Helpers;
using WorkOrder.iOS.Cells.Directories;
using WorkOrder.iOS.TableSource;
using WorkOrder.Models.ServerResponses;
namespace WorkOrder.iOS.Views
{
    [Register("DirectoryFilterView")]
    public class DirectoryFilterView : UIView
    {
        /// <summary>
        /// The apply filter button touched up.
        /// </summary>
        public EventHandler<int> ApplyFilterButtonTouchedUp { private get; set; }

        public EventHandler CancelButtonTouchUpInside { private get; set; }

        public EventHandler ResetButtonTouchUpInside { private get; set; }

        UIButton PreviousBtn;

        int FilterValue = 0;

        List<VendorTypeListModel> vendorTypesList;

        DirectoryFilterTableSource directoryFilterTableSource;

        [Outlet]
        UIButton ApplyFilterButton { get; set; }

        [Outlet]
        UIButton CloseButton { get; set; }

        [Outlet]
        UITableView FilterTypeTableView { get; set; }

        [Outlet]
        UIButton ResetButton { get; set; }

        public DirectoryFilterView()
        {

        }

        public DirectoryFilterView(IntPtr handle) : base(handle)
        {

        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // At this point vendorTypesList holds whatever was assigned before the nib loaded.
            // Real data arrives later through UpdateVendorsTypeList.
            directoryFilterTableSource = new DirectoryFilterTableSource(vendorTypesList);
            FilterTypeTableView.RowHeight = 53;
            // Scrolling is off, so every row must fit in the table's laid-out height at 53 points
            // each.
            FilterTypeTableView.ScrollEnabled = false;
            FilterTypeTableView.Source = directoryFilterTableSource;
            FilterTypeTableView.ReloadData();
        }

        public void UpdateVendorsTypeList(List<VendorTypeListModel> vendorTypesList)
        {
            // This needs AwakeFromNib to have run first, because that is where
            // directoryFilterTableSource is created.
            this.vendorTypesList = vendorTypesList;
			this.directoryFilterTableSource.UpdateData(vendorTypesList);
			FilterTypeTableView.ReloadData();
            
        }

        public UIButton FilterResetButton => ResetButton;

        /// <summary>
        /// Closes the popup.
        /// </summary>
        public void HidePopUp(int duration, bool animated)
        {
            // Both the duration and the animated flag are ignored, and the popup is hidden at
            // once.
            Hidden = true;
        }

        [Action("ApplyFilterButton_TouchUpInside:")]
        void ApplyFilterButton_TouchUpInside(UIButton sender)
        {
            ApplyFilterButtonTouchedUp(this, directoryFilterTableSource.GetSelectedFilterIndex());
        }

        [Action("CloseButton_TouchUpInside:")]
        void CloseButton_TouchUpInside(UIButton sender)
        {
            CancelButtonTouchUpInside(this, null);
        }

        [Action("ResetButton_TouchUpInside:")]
        void ResetButton_TouchUpInside(UIButton sender)
        {
            // After the reset event fires, an apply with index -1 follows, so listeners receive a
            // cleared filter without a separate apply tap.
            ResetButtonTouchUpInside(this, null);
            ApplyFilterButtonTouchedUp(this, -1);
        }
    }
}
