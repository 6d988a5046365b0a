/*
 * Screen for viewing and editing one note, which belongs either to a work order or to a vendor, as
 * IsWorkOrderId selects. ViewDidLoad shows placeholder dates, hides Save and loads the note by
 * EntityId. Any text edit reveals Save, and saving posts the text to the matching manager. A
 * failed load puts a full-screen retry overlay over the visible screen. Its retry button shows the
 * no-internet overlay while offline, or loads again when connected. Callers set EntityId,
 * WorkOrderId and IsWorkOrderId before the view loads, because the first load reads them.
 */
using System;
using System.Threading.Tasks;
using Foundation;
using Microsoft.AppCenter.Analytics;
using UIKit;
using WorkOrder.Helpers;
using WorkOrder.iOS.Controls;
using WorkOrder.iOS.Helpers;
using WorkOrder.iOS.Extensions;
using WorkOrder.iOS.Services;
using WorkOrder.Models;
using WorkOrder.Models.SyncModel;
using WorkOrder.Service;
using WorkOrder.Service.Managers;
using WorkOrder.Services;
using WorkOrder.ViewModel.ViewModels;
using Xamarin.iOS.Views;

namespace WorkOrder.iOS.ViewControllers
{
    public partial class EditNotesViewController : BaseViewController
    {
        UIView noInternetView;
        UIView somethingWentWrongView;
        /// <summary>
        /// Set by any text change and cleared after a successful save.
        /// </summary>
        bool chekSaveButtonClick;
        /// <summary>
        /// True while a load is in flight; GetWorkOrderNotesToEditAsync returns at once without
        /// loading while it is set.
        /// </summary>
        bool GetNoteToEditAsyncCall;
        /// <summary>
        /// Id of the note to load and edit; retries reload only when it is above zero.
        /// </summary>
        public int EntityId
        {
            get; internal set;
        }
        public int WorkOrderId
        {
            get; internal set;
        }

        /// <summary>
        /// True for a work-order note, false for a vendor note; chooses the manager for both
        /// loading and saving.
        /// </summary>
        public bool IsWorkOrderId
        {
            get; internal set;

        }
        bool loaderCancelButtonClick;
        /// <summary>
        /// Token for the text-change subscription; null means not subscribed.
        /// </summary>
        NSObject textChangedObserver;

        public override async void ViewDidLoad()
        {
            base.ViewDidLoad();
            ViewHelpers.AdjustStatusBarSetting(ParentViewController);
            Analytics.TrackEvent("Screen EnitNotesViewController");
            SaveButton.Hidden = true;
            NoteTextView.BackgroundColor = UIColor.White;
            // Subscribing here covers the first appearance; ViewWillAppear then skips
            // resubscribing because the token is already set.
            textChangedObserver = NSNotificationCenter.DefaultCenter.AddObserver(UITextView.TextDidChangeNotification, TextChangedEvent);
            CreatedOnLabel.Text = "Created On: --";
            LastModifiedLabel.Text = "Modified On: --";
            await GetWorkOrderNotesToEditAsync(WorkOrderId, EntityId);
        }

        partial void BackButton_TouchUpInside(UIButton sender)
        {
            GoBack();
        }

        /// <summary>
        /// Sends the note as edited, then goes back to the notes, which are fetched again.
        /// </summary>
        async partial void SaveButton_TouchUpInside(UIButton sender)
        {
            // Empty or whitespace-only text is rejected before any network call.
            if (string.IsNullOrWhiteSpace(NoteTextView.Text))
            {
                ShowMessage("Oops!", "The note is required.", null);
                return;
            }
            SaveChanges(false);
            // Work-order notes are saved with both ids, vendor notes with EntityId alone.
            var result = IsWorkOrderId
                ? await AppDelegate.WorkOrderManager.EditNote(WorkOrderId, EntityId, NoteTextView.Text)
                : await AppDelegate.DirectoryManager.EditVendorNote(EntityId, NoteTextView.Text);
            SaveChanges(true);
            if (!result.IsSuccess)
            {
                // The server's message is shown when given, otherwise the shared generic message;
                // the screen stays open with the text still in place.
                ShowMessage("Oops!", result.Message ?? WorkOrder.Constants.Messages.SomethingWentWrong, null);
                return;
            }
            chekSaveButtonClick = false;
            GoBack();
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
            // Resubscribes only after ViewDidDisappear cleared the token, so returning to the
            // screen never registers a second observer.
            if (textChangedObserver == null)
                textChangedObserver = NSNotificationCenter.DefaultCenter.AddObserver(UITextView.TextDidChangeNotification, TextChangedEvent);
        }

        public override void ViewDidDisappear(bool animated)
        {
            base.ViewDidDisappear(animated);
            if (textChangedObserver != null)
            {
                NSNotificationCenter.DefaultCenter.RemoveObserver(textChangedObserver);
                textChangedObserver = null;
            }
        }

        /// <summary>
        /// Called for any UITextView's change notification, since the observer has no sender
        /// filter.
        /// </summary>
        void TextChangedEvent(NSNotification notification)
        {
            chekSaveButtonClick = true;
            SaveButton.Hidden = false;
        }

        void LoaderCancelButtonClick(object sender, EventArgs e)
        {
            loaderCancelButtonClick = true;
        }

        void AddNoInternetView()
        {
            // Built once: a later call only reinserts the same view and restarts its animation.
            if (noInternetView == null)
            {
                noInternetView = new UIView(UIScreen.MainScreen.Bounds);
                var nointernetview = NewLoaderManager.Create();
                var tryAgainButton = new UIButton();
                tryAgainButton.TouchUpInside += TryAgainButtonClicked;
                tryAgainButton.AddBlurLoader(noInternetView, nointernetview);
            }
            // Inserted at subview index 3 of whichever controller is currently visible, which may
            // not be this one.
            NavigationController.VisibleViewController.View.InsertSubview(noInternetView, 3);
            NewLoaderManager.GifAnimation(noInternetView);
        }

        async void TryAgainButtonClicked(object sender, EventArgs e)
        {
            // Still offline: after half a second the no-internet overlay is shown again on the
            // main thread.
            if (Reachability.IsInternetConnectionAvailable() == false)
            {
                await Task.Delay(500);
                InvokeOnMainThread(AddNoInternetView);
            }
            else
            {
                // Online: the overlay is removed and, after a two-second pause, the note is loaded
                // again.
                NewLoaderManager.RemoveSubViewwWithLoader(noInternetView);
                loaderCancelButtonClick = true;
                await Task.Delay(2000);
                loaderCancelButtonClick = false;
                if (EntityId > 0)
                {
                    await GetWorkOrderNotesToEditAsync(WorkOrderId, EntityId);
                }
            }
        }

        void AddSomethingWentWrongView()
        {
            if (somethingWentWrongView == null)
            {
                somethingWentWrongView = new UIView(UIScreen.MainScreen.Bounds);
                var somethingWentWrongLoader = NewLoaderManager.Create();
                var tryAgainButton2 = new UIButton();
                tryAgainButton2.TouchUpInside += SomethingWentWrongTryAgainButtonClicked;
                tryAgainButton2.AddBlurLoader(somethingWentWrongView, somethingWentWrongLoader);
            }
            NavigationController.VisibleViewController.View.InsertSubview(somethingWentWrongView, 3);
            NewLoaderManager.GifAnimation(somethingWentWrongView);
        }

        /// <summary>
        /// Same retry flow as TryAgainButtonClicked, but it dismisses the something-went-wrong
        /// overlay; when offline it switches to the no-internet overlay.
        /// </summary>
        async void SomethingWentWrongTryAgainButtonClicked(object sender, EventArgs e)
        {
            if (Reachability.IsInternetConnectionAvailable() == false)
            {
                await Task.Delay(500);
                InvokeOnMainThread(AddNoInternetView);
            }
            else
            {
                NewLoaderManager.RemoveSubViewwWithLoader(somethingWentWrongView);
                loaderCancelButtonClick = true;
                await Task.Delay(2000);
                loaderCancelButtonClick = false;
                if (EntityId > 0)
                {
                    await GetWorkOrderNotesToEditAsync(WorkOrderId, EntityId);
                }
            }
        }

        /// <summary>
        /// Loads the note by entityId and fills the text and date labels; a null entityId throws at
        /// .Value and ends in the error overlay.
        /// </summary>
        async Task GetWorkOrderNotesToEditAsync(int? workorderId, int? entityId)
        {
            // Overlapping calls, such as a retry while the first load is pending, are dropped
            // rather than queued.
            if (!GetNoteToEditAsyncCall)
            {
                try
                {
                    // Cleared in finally, so a failed load does not block later retries.
                    GetNoteToEditAsyncCall = true;
                    // A vendor's note (IsWorkOrderId false) comes from the directory.
                    var resultData = IsWorkOrderId ? await AppDelegate.WorkOrderManager.GetWorkOrderNotesToEdit(entityId.Value) : null;
                    var vendorResultData = IsWorkOrderId ? null : await AppDelegate.DirectoryManager.GetVendorNotesToEdit(entityId.Value);
                    // Only one of the two requests is made; the ?? chains fall through to the
                    // vendor result when the work-order result is null.
                    if (resultData?.IsSuccess ?? vendorResultData.IsSuccess)
                    {
                        NoteTextView.Text = resultData?.Data.Note ?? vendorResultData.Data.Note;
                        CreatedOnLabel.Text = "Created On: " + (resultData?.Data.CreatedOn ?? vendorResultData.Data.CreatedOn).Date.ToShortDateString();
                        var updatedOn = resultData != null ? resultData.Data.UpdatedOn : vendorResultData.Data.UpdatedOn;
                        // A null UpdatedOn resets the label to the '--' placeholder.
                        if (updatedOn != null)
                        {
                            LastModifiedLabel.Text = "Modified On: " + updatedOn.Value.Date.ToShortDateString();
                        }
                        else
                            LastModifiedLabel.Text = "Modified On: --";
                    }
                    else
                        AddSomethingWentWrongView();
                }
                catch(Exception ex)
                {
                    // Any exception in the request or in reading its data shows the same overlay
                    // as an unsuccessful result.
                    AddSomethingWentWrongView();
                }
                finally { GetNoteToEditAsyncCall = false; }
            }
        }
    }
}
