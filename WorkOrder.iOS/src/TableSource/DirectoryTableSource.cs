using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using MessageUI;
using WorkOrder.Models;
using WorkOrder.iOS.TableCell;
using WorkOrder.iOS.ViewControllers;
using CoreGraphics;
using System.Threading.Tasks;
using WorkOrder.iOS.Cells;
using SDWebImage;
using WorkOrder.Models.ServerResponses;

namespace WorkOrder.iOS.TableSource
{
    /// <summary>
    /// Table source for the vendor directory, with paging driven from WillDisplay.
    /// </summary>
    public class DirectoryTableSource : UITableViewSource
    {
        #region Private Variable
        private List<DirectoryDataListModel> directoryList;
        private readonly DirectoryViewController directoryViewController;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of DirectoryTableSource
        /// </summary>
        /// <param name="directoryList">Directory list.</param>
        /// <param name="directoryViewController">Directory view controller.</param>
        public DirectoryTableSource(List<DirectoryDataListModel> directoryList, DirectoryViewController directoryViewController) : base()
        {
            this.directoryViewController = directoryViewController;
            this.directoryList = directoryList;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Method to update table data source
        /// </summary>
        /// <param name="directoryList">Directory list.</param>
        public void UpdateDataSource(List<DirectoryDataListModel> directoryList)
        {
            this.directoryList = directoryList;
        }
        #endregion

        #region Delegate Methods

        /// <summary>
        /// Called when a row is selected.
        /// </summary>
        /// <param name="tableView">Table view.</param>
        /// <param name="indexPath">Index path.</param>
        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            var selectedVendorDetail = directoryList[indexPath.Row];
            DirectoryDetailPageViewController directoryDetailPageViewController = (DirectoryDetailPageViewController)UIStoryboard.FromName("Main", null).InstantiateViewController("DirectoryDetailPageViewController");
            directoryDetailPageViewController.VendorId = $"{selectedVendorDetail.VendorId}";
            // IsVendorAddressAvailable is set only when an address string exists. An address made
            // only of commas and spaces, such as ", ,", counts as unavailable.
            if(directoryViewController.fomateAdress != null)
            directoryDetailPageViewController.IsVendorAddressAvailable = !string.IsNullOrWhiteSpace(directoryViewController.fomateAdress?.Replace(",", "").Trim());
            directoryViewController.NavigationController.PushViewController(directoryDetailPageViewController, true);
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            return directoryList?.Count ?? 0;
        }

        /// <summary>
        /// A vendor's row: name, type and phone, with its call and e-mail buttons.
        /// </summary>
        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            var cell = (DirectoryTableViewCell)tableView.DequeueReusableCell("DirectoryTableViewCell");
            var vendor = directoryList[indexPath.Row];
            cell.Title = vendor.Name;
            cell.DirectoryDescription = string.Join(" | ", new[] { vendor.Type, vendor.Email, vendor.CellPhone }.Where(text => !string.IsNullOrEmpty(text)));
            cell.ProfileImageView = null;
            cell.Tag = indexPath.Row;
            cell.CallBtnTouchedUp = (sender, e) => CallButtonTouchUpInside(cell, e);
            cell.EmailBtnTouchedUp = (sender, e) => EmailButtonTouchUpInside(cell, e);
            return cell;
        }

        #endregion
        #region TableviewEvents

        /// <summary>
        /// The sender (the row's cell) has the row index into directoryList as its Tag, so tags
        /// must be reset whenever the list changes.
        /// </summary>
        private void EmailButtonTouchUpInside(object sender, EventArgs e)
        {
            var buttonTag = ((UIView)sender).Tag;
            var vendorDetailModel = directoryList[(int)buttonTag];
            GeneralUtility.ComposeMailPresentingViewController(new MFMailComposeViewController(), directoryViewController, vendorDetailModel.Email);
        }

        private void CallButtonTouchUpInside(object sender, EventArgs e)
        {
            var buttonTag = ((UIView)sender).Tag;
            var vendorDetailModel = directoryList[(int)buttonTag];
            vendorDetailModel.CellPhone.SanitizeNumber().CallNumber();
        }

        /// <summary>
        /// Called just before UITableViewCell will be displayed.
        /// </summary>
        /// <param name="tableView">UITableView.</param>
        /// <param name="cell">UITableViewCell.</param>
        /// <param name="indexPath">IndexPath.</param>
        public async override void WillDisplay(UITableView tableView, UITableViewCell cell, NSIndexPath indexPath)
        {
            if (UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad)
            {
                cell.SeparatorInset = new UIEdgeInsets(0, 0, 0, (float)(UIScreen.MainScreen.Bounds.Width));
            }
            // Paging runs only when no load is already in progress and the search field is empty,
            // so filtered results never fetch more pages. The last row fetches the next page while
            // the server holds more vendors than the list.
            if (!directoryViewController.IsLoadingPage)
            {
                await Task.Delay(10);
                if (directoryList != null && directoryList.Count > 0 && String.IsNullOrEmpty(directoryViewController.SearchTextField.Text))
                {
                    if (indexPath.Row + 1 == directoryList.Count && directoryList.Count < directoryViewController.FilteredRecord)
                    {
                       await directoryViewController.GetAllDirectories(FilterModel.DirectoryFilterModel, directoryList.Count);
                    }
                }
            }
        }
        #endregion
    }
}
