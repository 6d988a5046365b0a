/*
 * Shows activity log entries in a table, grouped into sections by the day each entry was created,
 * and loads more entries page by page. Entries can be handed in through the workOrderLogs and
 * TotalActivityLogCount setters before the view loads. Otherwise ExecutionBlock fetches the first
 * page and the total count from AppDelegate.ActivityLogManager. The offset field holds how many
 * entries are present and is the start position for every next request. LoadNextPage appends pages
 * of up to 25 entries and rebuilds the table through ReloadTableData. Two overlays, one for no
 * connection and one for a failed request, cover the area below topView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using UIKit;
using WorkOrder.Business;
using WorkOrder.iOS.Helpers;
using WorkOrder.iOS.TableSource;
using WorkOrder.Service;
using WorkOrder.Constants;

namespace WorkOrder.iOS.ViewControllers
{
    [Register("ActivityLogViewController")]
    public partial class ActivityLogViewController : BaseViewController
    {
        private UIView noInternetView;
        /// <summary>
        /// Replaced with a new instance on every ReloadTableData call.
        /// </summary>
        private ActivityLogTableSource activityLogTableSource;


        /// <summary>
        /// Distinct CreatedOn strings formatted with dateFormat, in order of first appearance in
        /// the list; these are the section titles.
        /// </summary>
        private List<string> headers;

        /// <summary>
        /// Maps each header string to the entries whose CreatedOn formats to that string.
        /// </summary>
        private Dictionary<string, List<WorkOrder.Models.ServerResponses.ActivityLogModel>> tableItem;

        /// <summary>
        /// Equals the number of entries held after each successful load, so it is the start index
        /// of the next request. For example, after a first page of 25 it is 25, and the next call
        /// asks for 25 entries starting at 25.
        /// </summary>
        private int offset = 0;
        private const int listPaginationLimit = 25;

        private UIView somethingWentWrongView;

        /// <summary>
        /// Null means nothing has been loaded or handed in yet, and ExecutionBlock uses that to
        /// decide whether to fetch.
        /// </summary>
        private List<WorkOrder.Models.ServerResponses.ActivityLogModel> _localWorkOrderLogs;
        /// <summary>
        /// The total reported by the server; LoadNextPage stops requesting once the list reaches
        /// it.
        /// </summary>
        private int _totalActivityLogCount;

        public readonly string dateFormat = AppConstants.DueDateFormat;
        /// <summary>
        /// Write-only; setting it before the view loads makes ExecutionBlock skip the first fetch.
        /// </summary>
        public List<WorkOrder.Models.ServerResponses.ActivityLogModel> workOrderLogs
{
            set
            {
                _localWorkOrderLogs = value;
            }
        }

        /// <summary>
        /// Set together with workOrderLogs so the record label shows the right total for entries
        /// that were handed in.
        /// </summary>
        public int TotalActivityLogCount
        {
            set
            {
                _totalActivityLogCount = value;
            }
        }

        public override void ViewDidLoad()
        {
            titleText = "Audit History";
            base.ViewDidLoad();

            AddNoInternetView();
            AddSomethingWentWrongView();

            // With nothing loaded, fetches page one and the total count. For example, 25 entries
            // received of 120 sets offset to 25 and shows "Records: 25 of 120".
            ExecutionBlock = async () => {

                if (_localWorkOrderLogs == null)
                {
                    if (_localWorkOrderLogs == null)
                    {
                        var res = await AppDelegate.ActivityLogManager.GetActivityLog(offset, listPaginationLimit);
                        var countResult = await AppDelegate.ActivityLogManager.GetTotalActivityLogCount();
                        // Either failure shows the error overlay and stores nothing, so the list
                        // stays null and a later run fetches again.
                        if (!res.IsSuccess || !countResult.IsSuccess)
                        {
                            somethingWentWrongView.Hidden = false;
                            return;
                        }
                        workOrderLogs = res.Data;
                        TotalActivityLogCount = countResult.Data;
                        offset = _localWorkOrderLogs.Count;
                        ShowRecordCount();
                        ReloadTableData();
                    }
                }
                else
                {
                    // Entries were handed in, so only the record label is refreshed and no request
                    // is made.
                    recordCountLabel.Hidden = false;
                    recordCountLabel.Text = "Records: " + _localWorkOrderLogs.Count + " of " + _totalActivityLogCount;
                    recordCountLabel.SizeToFit();
                }
            }; 

            if (_localWorkOrderLogs != null)
            {
                // Starts paging after the entries that were handed in.
                offset = _localWorkOrderLogs.Count();
                recordCountLabel.Hidden = false;
                recordCountLabel.Text = "Records: " + _localWorkOrderLogs.Count + " of " + _totalActivityLogCount;
                recordCountLabel.SizeToFit();
            }
            // The overlay is hidden when CheckInternetConnection returns true and shown otherwise.
            noInternetView.Hidden = CheckInternetConnection();
        }

        void ShowRecordCount()
        {
            recordCountLabel.Hidden = false;
            recordCountLabel.Text = "Records: " + _localWorkOrderLogs.Count + " of " + _totalActivityLogCount;
            recordCountLabel.SizeToFit();
        }

        /// <summary>
        /// Set before the page request and cleared after it, so a call made while a request is
        /// running returns at once and the same page is not fetched twice.
        /// </summary>
        bool isLoadingNextPage;

        /// <summary>
        /// The next page of the log, once the last row shows and more records are on the server.
        /// </summary>
        internal async void LoadNextPage()
        {
            // Returns when a request is running, nothing is loaded yet, or every entry is already
            // held. For example, with 120 of 120 held, no request is made.
            if (isLoadingNextPage || _localWorkOrderLogs == null || _localWorkOrderLogs.Count >= _totalActivityLogCount)
            {
                return;
            }
            isLoadingNextPage = true;
            var res = await AppDelegate.ActivityLogManager.GetActivityLog(offset, listPaginationLimit);
            // Cleared before the result is checked, so a failed page can be requested again by the
            // next call.
            isLoadingNextPage = false;
            // A failed response or null data leaves the list, offset and table unchanged.
            if (res.IsSuccess && res.Data != null)
            {
                _localWorkOrderLogs.AddRange(res.Data);
                // For example, 25 held plus 25 received gives an offset of 50 for the next page.
                offset = _localWorkOrderLogs.Count;
                ShowRecordCount();
                ReloadTableData();
            }
        }

        /// <summary>
        /// Builds the offline overlay below topView, stacked upward from its bottom. The button
        /// sits 50 points above the bottom, the label starts 170 points above the button, and the
        /// image ends 5 points above the label.
        /// </summary>
        private void AddNoInternetView()
        {
            noInternetView = new UIView();
            noInternetView.Frame = new CoreGraphics.CGRect(0, topView.Frame.Y + topView.Frame.Height, ScreenSize.Width, ScreenSize.Height - (topView.Frame.Y + topView.Frame.Height));
            noInternetView.Hidden = true;

            UIButton tryAgainBtn = new UIButton();
            tryAgainBtn.BackgroundColor = UIColor.FromRGB(0, 192, 213);
            tryAgainBtn.SetTitle("Try Again", UIControlState.Normal);
            tryAgainBtn.SetTitleColor(UIColor.White, UIControlState.Normal);
            tryAgainBtn.Font = UIFont.FromName("Avenir Next Demi Bold", 14f);
            tryAgainBtn.SizeToFit();
            // Centres the 220-wide button. With an overlay height of 600, y = 600 - 52 - 50 = 498.
            tryAgainBtn.Frame = new CoreGraphics.CGRect((ScreenSize.Width / 2) - 110, noInternetView.Frame.Height - 52 - 50, 220, 52);
            tryAgainBtn.TouchUpInside += TryAgainButtonClicked;

            UITextView noInternetLabel = StyleThemes.EnableTextStylesInUILabel("Whoops! Looks like you’re not connected to the internet. Please check your connection and try again.", "Avenir Next", 16, "#3F3F3F", UITextAlignment.Center);
            noInternetLabel.Frame = new CoreGraphics.CGRect((ScreenSize.Width / 2) - 120, tryAgainBtn.Frame.Y - 170, 240, 140);
            noInternetLabel.Editable = false;
            noInternetLabel.ScrollEnabled = false;
            noInternetLabel.UserInteractionEnabled = true;

            UIImageView noInternetImage = new UIImageView();
            noInternetImage.Image = UIImage.FromBundle("NoInternet");
            // Sizes the image from its CGImage pixel width and height and centres it horizontally.
            noInternetImage.Frame = new CoreGraphics.CGRect((ScreenSize.Width / 2) - (noInternetImage.Image.CGImage.Width / 2), noInternetLabel.Frame.Y - noInternetImage.Image.CGImage.Height - 5, noInternetImage.Image.CGImage.Width, noInternetImage.Image.CGImage.Height);

            noInternetView.Add(noInternetImage);
            noInternetView.Add(noInternetLabel);
            noInternetView.Add(tryAgainBtn);

            View.Add(noInternetView);
        }

        /// <summary>
        /// Only rechecks the connection and hides the overlay when online; no data is fetched here.
        /// </summary>
        private async void TryAgainButtonClicked(object sender, EventArgs e)
        {
            noInternetView.Hidden = CheckInternetConnection();
        }

        public async override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
        }

        private void LoaderCancelButtonClick(object sender, EventArgs e)
        {
            GoBack();
        }

        /// <summary>
        /// Same layout as the offline overlay, with a different image and message.
        /// </summary>
        private void AddSomethingWentWrongView()
        {
            somethingWentWrongView = new UIView();
            somethingWentWrongView.Frame = new CoreGraphics.CGRect(0, topView.Frame.Y + topView.Frame.Height, ScreenSize.Width, ScreenSize.Height - (topView.Frame.Y + topView.Frame.Height));
            somethingWentWrongView.Hidden = true;

            UIButton tryAgainBtn = new UIButton();
            tryAgainBtn.BackgroundColor = UIColor.FromRGB(0, 192, 213);
            tryAgainBtn.SetTitle("Try Again", UIControlState.Normal);
            tryAgainBtn.SetTitleColor(UIColor.White, UIControlState.Normal);
            tryAgainBtn.Font = UIFont.FromName("Avenir Next Demi Bold", 14f);
            tryAgainBtn.SizeToFit();
            tryAgainBtn.Frame = new CoreGraphics.CGRect((ScreenSize.Width / 2) - 110, somethingWentWrongView.Frame.Height - 52 - 50, 220, 52);
            tryAgainBtn.TouchUpInside += SomethingWentWrongTryAgainButtonClicked;

            UITextView somethingWentWrongLabel = StyleThemes.EnableTextStylesInUILabel("Whoops! Something went wrong and we’re having difficulty getting the data for this page. Please check your connection and try again.", "Avenir Next", 16, "#3F3F3F", UITextAlignment.Center);
            somethingWentWrongLabel.Frame = new CoreGraphics.CGRect((ScreenSize.Width / 2) - 120, tryAgainBtn.Frame.Y - 170, 240, 140);
            somethingWentWrongLabel.Editable = false;
            somethingWentWrongLabel.ScrollEnabled = false;
            somethingWentWrongLabel.UserInteractionEnabled = true;

            UIImageView somethingWentWrongImage = new UIImageView();
            somethingWentWrongImage.Image = UIImage.FromBundle("ServerError");
            somethingWentWrongImage.Frame = new CoreGraphics.CGRect((ScreenSize.Width / 2) - (somethingWentWrongImage.Image.CGImage.Width / 2), somethingWentWrongLabel.Frame.Y - somethingWentWrongImage.Image.CGImage.Height - 5, somethingWentWrongImage.Image.CGImage.Width, somethingWentWrongImage.Image.CGImage.Height);
            somethingWentWrongView.Add(somethingWentWrongImage);
            somethingWentWrongView.Add(somethingWentWrongLabel);
            somethingWentWrongView.Add(tryAgainBtn);

            View.Add(somethingWentWrongView);
        }

        private async void SomethingWentWrongTryAgainButtonClicked(object sender, EventArgs e)
        {
            // Hides the error overlay first, then shows the offline overlay if there is no
            // connection.
            somethingWentWrongView.Hidden = true;
            noInternetView.Hidden = CheckInternetConnection();
        }

        private void ReloadTableData()
        {
            // Builds a new source from the current list each time rather than updating the old one
            // in place.
            // The rows are grouped by the day they were written, newest first.
            headers = _localWorkOrderLogs.Select(log => log.CreatedOn.ToString(dateFormat)).Distinct().ToList();
            // Each header's list keeps the entries in list order. For example, entries from days
            // A, A, B give headers [A, B], with two entries under A and one under B.
            tableItem = headers.ToDictionary(header => header, header => _localWorkOrderLogs.Where(log => log.CreatedOn.ToString(dateFormat) == header).ToList());
            activityLogTableSource = new ActivityLogTableSource(tableItem, headers, this);
            ActivityLogTableView.Source = activityLogTableSource;
            // Rows size to their content, and 160 is only the estimate used before layout.
            ActivityLogTableView.RowHeight = UITableView.AutomaticDimension;
            ActivityLogTableView.EstimatedRowHeight = 160;
            ActivityLogTableView.ReloadData();
        }
    }
}
