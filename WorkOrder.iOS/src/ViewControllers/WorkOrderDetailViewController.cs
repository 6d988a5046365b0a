/*
 * Shows one work order's detail screen: a header with status, priority and assignee, a subtask
 * table, a footer with photo, note and log counts, and popups for subtasks, status, priority,
 * photos and notifications. Loading is done by awaiting ProcessLoaderDialog from ViewDidLoad, from
 * both try-again handlers, from ViewDidAppear after a return, and after a successful photo upload.
 * The subtask actions find a subtask by Id in WorkOrderSubTasks, call
 * AppDelegate.WorkOrderManager, await ReloadSubTasks, and then show a toast. In-progress flags
 * drop repeated taps while a call is pending. The isBack flag is set before pushing the log or
 * notes screen, and it chooses between reloading in ViewDidAppear and hiding views in
 * ViewDidDisappear. Most handlers catch every exception and record a numbered "ios_crashed" entry
 * through UpdateAppLog, so no exception leaves the handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using UIKit;
using WorkOrder.Models;
using WorkOrder.Models.ServerResponses;
using WorkOrder.Services;
using WorkOrder.Services.Helper;
using WorkOrder.Services.WorkOrder;
using WorkOrder.Services.WorkOrderSubTask;
using WorkOrder.Views;
using WorkOrder.iOS.TableSource;
using WorkOrder.iOS.Views;
using CoreGraphics;
using SDWebImage;
using MobileCoreServices;
using Xam.Plugins.ImageCropper.iOS;
using ObjCRuntime;
using System.Threading.Tasks;
using WorkOrder.Models.ServerResponses.WorkOrderTech;
using WorkOrder.iOS.Helpers;
using WorkOrder.Constants;

namespace WorkOrder.iOS.ViewControllers
{
    public partial class WorkOrderDetailViewController : BaseViewController
    {
        /// <summary>
        /// Set by the code that opens this screen; the getter is private, so only this class can
        /// read it.
        /// </summary>
        public int WorkOrderId { set; private get; }
        /// <summary>
        /// Both retry popups are built once in ViewDidLoad and attached to the key window rather
        /// than to this controller's View.
        /// </summary>
        UIView somethingWentWrongView;
        UIView noInternetView;
        /// <summary>
        /// Initialize replaces this with an empty list. The subtask methods search it by Id, and
        /// its Count enforces the 20-subtask limit in ShowAddSubTaskPopup.
        /// </summary>
        List<WorkOrderSubTask> WorkOrderSubTasks;
        /// <summary>
        /// Fetched by WorkOrderId (ProcessLoaderDialog) before Initialize reads its status and
        /// assignee. If it is null, Initialize throws and only the crash log entry 1016 records it.
        /// </summary>
        public WorkOrderDetailModel WorkOrderDetail;
        /// <summary>
        /// ShowAddSubTaskPopup assigns this. It is taken off screen on close, on submit, and in
        /// both ViewDidAppear and ViewDidDisappear.
        /// </summary>
        AddEditSubtaskPopUpView addEditSubtaskPopUpView;
        /// <summary>
        /// Passed to the subtask popup as its unit choices, and searched by unit Id to find the
        /// name of the chosen unit.
        /// </summary>
        List<AddWorkOrderUnitsList> UnitsInFacility;
        UIView backGroundView;
        /// <summary>
        /// Shared loop index for the subtask methods. After a loop stops at a match, it holds the
        /// position of the matched subtask.
        /// </summary>
        int i;
        bool isNewPhotoAdded;
        /// <summary>
        /// Set to true only in UploadImage, when the server reports a failed upload.
        /// </summary>
        bool checkUploadImage;
        /// <summary>
        /// Loaded from the AddMediaView nib in Initialize and kept hidden until the Add Photos
        /// button starts its animation.
        /// </summary>
        public AddMediaView mediaDialogView { set; private get; }
        /// <summary>
        /// Becomes true after a subtask add or edit, or after a photo upload, and stays true. Each
        /// notification view opened after that point shows its read receipt.
        /// </summary>
        bool showReadReceiptNotification;
        /// <summary>
        /// Non-null only while the notification view is open. Handlers write to it through ?., so
        /// their flags are set only while it is showing.
        /// </summary>
        WorkOrderDetailNotificationsView workOrderNotificationsView;
        /// <summary>
        /// Draft values for the subtask popup. A unit Id of 0 means no unit is chosen.
        /// </summary>
        int subtaskSelectedUnitId;
        string subtaskDescription;
        /// <summary>
        /// Null puts the popup in add mode. A value puts it in edit mode for the subtask with that
        /// Id.
        /// </summary>
        int? changingSubtaskId;

        /// <summary>
        /// The edit, state-change and delete methods return at once while their own flag is true. A
        /// second tap during a pending await therefore does nothing.
        /// </summary>
        bool addWorkorderSubTaskInProgress;
        bool editWorkorderSubTaskInProgress;
        bool changeWorkorderSubTaskStateInProgress;
        bool deleteWorkorderSubTaskInProgress;
        bool isReopeningWo;
        bool isChangingWoStatus;
        bool isChangingWoPriority;
        bool isAddingNoteToHoldWorkorder;

        /// <summary>
        /// Rebuilt from WorkOrderSubTasks after every state change or delete, then assigned to the
        /// table before ReloadData.
        /// </summary>
        SubTaskTableSource subTaskTableSource;
        WorkOrderDetailHeaderView workOrderDetailHeaderView;
        WorkOrderDetailFooterView workOrderDetailFooterView;
        /// <summary>
        /// Dim layer behind the status popup. Each status tap replaces the reference with a new
        /// view, and the priority popup is handed whatever is stored here.
        /// </summary>
        UIView transparentView;
        //BASE-354
        AddNotePopUpView addNotePopUpView;
        int statusSelectedFromChangeStatusPopup;
        int prioritySelectedFromChangePriorityPopup;
        string noteToAddForOnHold;

        /// <summary>
        /// async void, so the catch below also receives exceptions thrown after the await,
        /// including those from the load itself, and logs them as 1014.
        /// </summary>
        public override async void ViewDidLoad()
        {
            try
            {
                base.ViewDidLoad();
                // A corner radius of 15 rounds the buttons. MasksToBounds and ClipsToBounds keep
                // their content inside the rounded edge.
                SendEmailBtn.Layer.CornerRadius = 15;
                SendEmailBtn.Layer.MasksToBounds = true;
                SendEmailBtn.ClipsToBounds = true;
                EditButton.Layer.CornerRadius = 15;
                noInternetView = ReusableMethods.AddNoInternetPopupView(this);
                noInternetView.AddCoverView(UIApplication.SharedApplication.KeyWindow);
                ((TryAgainMessageView)noInternetView).TryAgainButtonTouchUp += TryAgainButtonClicked;
                somethingWentWrongView = ReusableMethods.AddSomethingWentWrongPopupView(this);
                somethingWentWrongView.AddCoverView(UIApplication.SharedApplication.KeyWindow);
                ((TryAgainMessageView)somethingWentWrongView).TryAgainButtonTouchUp += SomethingWentWrongTryAgainButtonClicked;
                TitleLabel.Font = ChecklistFonts.GetFontForString("medium", TitleLabel.Font.PointSize);
                WorkOrderLabel.Font = ChecklistFonts.GetFontForString("regular", WorkOrderLabel.Font.PointSize);

                // The two lines below run only once the load has finished. They give the reopen
                // button zero width and stop it from taking touches.
                await ProcessLoaderDialog();
                reopenButtonWidthConstraint.Constant = 0;
                reopenButton.UserInteractionEnabled = false;
            }
            catch
            {
                UpdateAppLog(1014, "ios_crashed", "WorkOrderDetailViewController > ViewDidLoad", "");
            }
        }

        void AddNoInternetView()
        { noInternetView.IsInternetOn(); }

        /// <summary>
        /// Checks whether a fixed public host can be reached. If it can, the popup is hidden and
        /// the load runs again. If not, the app delegate records that try again was pressed and the
        /// no-internet popup stays up.
        /// </summary>
        async void TryAgainButtonClicked(object sender, EventArgs e)
        {
            var appDelegate = (AppDelegate)UIApplication.SharedApplication.Delegate;
            if (Reachability.IsHostReachable("microsoft.com") == true)
            {
                noInternetView.HideView();
                await ProcessLoaderDialog();
            }
            else
            {
                appDelegate.IsTryAgainClicked = true;
                noInternetView.IsInternetOn();
            }
        }

        /// <summary>
        /// Differs from the no-internet retry in two ways: it sets IsTryAgainClicked and FromScreen
        /// before reloading, and it falls back to the no-internet popup when the host cannot be
        /// reached.
        /// </summary>
        async void SomethingWentWrongTryAgainButtonClicked(object sender, EventArgs e)
        {
            var appDelegate = (AppDelegate)UIApplication.SharedApplication.Delegate;
            if (Reachability.IsHostReachable("microsoft.com") == true)
            {
                appDelegate.IsTryAgainClicked = true;
                appDelegate.FromScreen = "SomethingWentWrongView";
                somethingWentWrongView.HideView();
                await ProcessLoaderDialog();
            }
            else
            {
                appDelegate.IsTryAgainClicked = true;
                noInternetView.IsInternetOn();
            }
        }

        public override async void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            // isBack marks a return from a pushed screen. It is cleared first so
            // this block runs once per return.
            if (isBack == true)
            {
                isBack = false;
                if (noInternetView != null)
                {
                    noInternetView.HideView();
                }
                if (somethingWentWrongView != null)
                {
                    somethingWentWrongView.HideView();
                }
                // Restores the title, underline and background that ViewDidDisappear hides, and
                // drops any subtask popup still attached.
                if (addEditSubtaskPopUpView != null)
                {
                    addEditSubtaskPopUpView.RemoveFromSuperview();
                }
                if (UnderLine != null)
                {
                    UnderLine.Hidden = false;
                }
                if (backGroundView != null)
                {
                    backGroundView.Hidden = false;
                }
                if (TitleLabel != null)
                {
                    TitleLabel.Hidden = false;
                }
                if (TitleLabel != null)
                {
                    WorkOrderLabel.Hidden = false;
                }
                // The work order is loaded again on every return from the log or notes screen.
                await ProcessLoaderDialog();
            }
        }

        public override void ViewDidDisappear(bool animated)
        {
            base.ViewDidDisappear(animated);
            // Runs only when the screen was not left through the log or notes buttons, because
            // those set isBack before pushing. It hides the popups and the title chrome.
            if (isBack == false)
            {
                if (noInternetView != null)
                {
                    noInternetView.HideView();
                }
                if (somethingWentWrongView != null)
                {
                    somethingWentWrongView.HideView();
                }
                if (addEditSubtaskPopUpView != null)
                {
                    addEditSubtaskPopUpView.RemoveFromSuperview();
                }
                if (UnderLine != null)
                {
                    UnderLine.Hidden = true;
                }
                if (backGroundView != null)
                {
                    backGroundView.Hidden = true;
                }
                if (TitleLabel != null)
                {
                    TitleLabel.Hidden = true;
                }
                if (TitleLabel != null)
                {
                    WorkOrderLabel.Hidden = true;
                }
            }
        }

        void LoaderCancelButtonClick(object sender, EventArgs e)
        {
            try
            {
            }
            catch
            {
                UpdateAppLog(1015, "ios_crashed", "WorkOrderDetailViewController > LoaderCancelButtonClick", "");
            }
        }

        void Initialize()
        {
            try
            {
                // Starts each set-up with an empty subtask list, so subtasks are counted from
                // scratch.
                WorkOrderSubTasks = new List<WorkOrderSubTask>();
                workOrderDetailHeaderView = Xibs.WorkOrderDetailHeaderView;
                workOrderDetailHeaderView.Delegate = this;
                // "On Hold" shows both Edit and Reopen, and "Closed" shows Reopen but hides Edit.
                // Any other status shows Edit, hides Reopen, and skips SetValuesForStatus.
                if (WorkOrderStatusText == "On Hold")
                {
                    EditButton.Hidden = false;
                    reopenButton.Hidden = false;
                    workOrderDetailHeaderView.SetValuesForStatus(WorkOrderStatusText);
                }
                else if (WorkOrderStatusText == "Closed")
                {
                    EditButton.Hidden = true;
                    reopenButton.Hidden = false;
                    workOrderDetailHeaderView.SetValuesForStatus(WorkOrderStatusText);
                }
                else
                {
                    EditButton.Hidden = false;
                    reopenButton.Hidden = true;
                }
                // A missing assignee is first written as an empty string, before SetValues
                // receives the whole model.
                if (WorkOrderDetail.AssignedToName == null)
                {
                    workOrderDetailHeaderView.SetValuesForAssignedTo("");
                }
                workOrderDetailHeaderView.SetValues(WorkOrderDetail);
                workOrderDetailHeaderView.AddSubtaskButtonClick += WorkOrderDetailHeaderView_AddSubtaskButtonClick;
                workOrderDetailHeaderView.NotificationButtonClick += WorkOrderDetailHeaderView_NotificationButtonClick;

                workOrderDetailFooterView = Xibs.WorkOrderDetailFooterView;
                workOrderDetailFooterView.Delegate = this;
                // A null Photos list counts as 0 photos.
                workOrderDetailFooterView.NumberOfPhotosAdded = WorkOrderDetail.Photos?.Count ?? 0;
                workOrderDetailFooterView.NumberOfNotes = numberOfNotes;
                workOrderDetailFooterView.NumberOfLogs = numberOfLogs;
                workOrderDetailFooterView.LogButtonClicked += WorkOrderDetailFooterView_LogButtonClicked;
                workOrderDetailFooterView.AddPhotosButtonClicked += WorkOrderDetailFooterView_AddPhotosButtonClicked;
                workOrderDetailFooterView.NoteButtonClicked += WorkOrderDetailFooterView_NoteButtonClicked;

                workOrderDetailHeaderView.StopHigheightConstraint();
                workOrderDetailFooterView.StopHigheightConstraint();

                //BASE-354

                var statusLabelGesture = new UITapGestureRecognizer(StatusLabelTapped);
                workOrderDetailHeaderView.TicketStatusLabel.AddGestureRecognizer(statusLabelGesture);
                var statusButtonGesture = new UITapGestureRecognizer(StatusLabelTapped);
                workOrderDetailHeaderView.TicketStatusButton.AddGestureRecognizer(statusButtonGesture);

                var priorityLabelGesture = new UITapGestureRecognizer(PriorityLabelTapped);
                workOrderDetailHeaderView.TicketPriorityLabel.AddGestureRecognizer(priorityLabelGesture);
                var priorityButtonGesture = new UITapGestureRecognizer(PriorityLabelTapped);
                workOrderDetailHeaderView.TicketPriorityButton.AddGestureRecognizer(priorityButtonGesture);

                View.AddSubview(workOrderDetailHeaderView);
                View.AddSubview(workOrderDetailFooterView);
                // Takes the first item of the AddMediaView nib, wires its pick and cancel
                // callbacks, and adds it last, so it lies above the header and footer in the
                // subview order.
                mediaDialogView = NSBundle.MainBundle.LoadNib("AddMediaView", this, null).GetItem<AddMediaView>(0);
                mediaDialogView.ImagePicked = MediaDialogViewImagePicked;
                mediaDialogView.CancelButtonTouchUpInside = MediaDialogViewCancelButtonTouchUpInside;
                mediaDialogView.Hidden = true;
                View.AddSubview(mediaDialogView);
            }
            catch
            {
                UpdateAppLog(1016, "ios_crashed", "WorkOrderDetailViewController > Initialize", "");
            }
        }

        /// <summary>
        /// Gesture entry point. It forwards to the button handler with null sender and args, which
        /// that handler never reads.
        /// </summary>
        void StatusLabelTapped()
        {
            StatusButton_TouchUpInside(null, null);
        }

        void StatusButton_TouchUpInside(object sender, EventArgs e)
        {
            try
            {
                if (transparentView != null)
                    transparentView.Hidden = false;
                transparentView = ReusableMethods.AddTransparentView(this);
                //BASE-354
                ReusableMethods.AddChangeWorkOrderStatusPopUpView(this, transparentView, WorkOrderStatusText == "On Hold" ? 0 : WorkOrderStatusText == "Pending" ? 1 : 2);
                // Dims the screen with black at 25 percent opacity.
                transparentView.BackgroundColor = UIColor.Black.ColorWithAlpha((nfloat)(0.25));
            }
            catch
            {
                UpdateAppLog(1017, "ios_crashed", "WorkOrderDetailViewController > StatusButton_TouchUpInside", "");
            }
        }
        void AddNotePopUpView_CloseAddNotesViewEvent(object sender, EventArgs e)
        {
            try{
                UIStoryboard storyboard = UIStoryboard.FromName("Manintenance", null);
                // Builds a new detail controller from the "Manintenance" storyboard and pushes it.
                // The add-note handler below does the same.
                WorkOrderDetailViewController controller = (WorkOrderDetailViewController)storyboard.InstantiateViewController("WorkOrderDetail");
                NavigationController.PushViewController(controller, true);
            }
            catch
            {
                UpdateAppLog(1018, "ios_crashed", "WorkOrderDetailViewController > AddNotePopUpView_CloseAddNotesViewEvent", "");
            }
        }

        void AddNotePopUpView_AddNotesButtonClickedEvent(object sender, EventArgs e)
        {
            try{
                UIStoryboard storyboard = UIStoryboard.FromName("Manintenance", null);
                WorkOrderDetailViewController controller = (WorkOrderDetailViewController)storyboard.InstantiateViewController("WorkOrderDetail");
                NavigationController.PushViewController(controller, true);
            }
            catch
            {
                UpdateAppLog(1019, "ios_crashed", "WorkOrderDetailViewController > AddNotePopUpView_AddNotesButtonClickedEvent", "");
            }
        }

        void PriorityLabelTapped()
        {
            PriorityButton_TouchUpInside(null, null);
        }

        void PriorityButton_TouchUpInside(object sender, EventArgs e)
        {
            try
            {
                // No priority popup opens while the header shows "Complete" or "On Hold".
                if ((workOrderDetailHeaderView.TicketStatusLabel.Text == "Complete") || (workOrderDetailHeaderView.TicketStatusLabel.Text == "On Hold"))
                {
                    return;
                }
                // Maps priority to an index: "Low" gives 0, "Medium" gives 1, and "High" or any
                // other text gives 2.
                ReusableMethods.AddChangeWorkOrderPriorityPopUpView(this, transparentView, WorkOrderPriorityText == "Low" ? 0 : WorkOrderPriorityText == "Medium" ? 1 : 2);
            }
            catch{
                UpdateAppLog(1020, "ios_crashed", "WorkOrderDetailViewController > PriorityButton_TouchUpInside", "");
            }
        }

        void CloseButton_TouchUpInside(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// async void. The guard flag blocks overlapping calls. When offline, the flag is cleared
        /// and the method returns with no message.
        /// </summary>
        internal async void ChangeSubTaskState(int subtaskId)
        {
            #pragma warning disable CS4014, CS0618
            try
            {
                WorkOrderSubTask workOrderSubTask;
                if (changeWorkorderSubTaskStateInProgress)
                    return;
                changeWorkorderSubTaskStateInProgress = true;
                if (!AppDelegate.hasInternet)
                {
                    changeWorkorderSubTaskStateInProgress = false;
                    return;
                }                
                ReusableMethods.ShowProgressBar();
                for (i = 0; i < WorkOrderSubTasks.Count(); i++)
                {
                    if (WorkOrderSubTasks[i].Id == subtaskId)
                    {
                        UpdateAppLog(0, "normal_flow", "Change_SubTask_IOS", "");
                        workOrderSubTask = WorkOrderSubTasks[i];
                        UpdateAppLog(0, "normal_flow", "Change_SubTask_Before_Get_API", "");
                        // Toggles the state. Closed becomes Open, and any other state becomes
                        // Closed. For example, an open subtask with Id 7 is sent as Closed, and on
                        // success the toast reads "Subtask marked complete".
                        SubTaskState subTaskState = WorkOrderSubTasks[i].State == SubTaskState.Closed ? SubTaskState.Open : SubTaskState.Closed;
                        workOrderSubTask.State = subTaskState;
                        UpdateAppLog(0, "normal_flow", "Change_SubTask_Before_UpdateWorkorderSubTask", "");
                        var changeStateResult = await AppDelegate.WorkOrderManager.ChangeWorkOrderSubTaskState(workOrderSubTask.Id, subTaskState);
                        UpdateAppLog(0, "normal_flow", "Change_SubTask_Before_GetWorkOrderSubtaskDetailService", "");
                        // After the server round trip, the subtask list is reloaded from the
                        // server. The table then shows the stored state, not the object edited
                        // above.
                        await ReloadSubTasks();
                        // A failed result shows the something-went-wrong popup, and the toast
                        // falls back to Messages.SomethingWentWrong.
                        if (!changeStateResult.IsSuccess)
                        {
                            AddSomethingWentWrongView();
                        }
                        UpdateAppLog(0, "normal_flow", "Change_SubTask_Before_showtoast", "");
                        ReusableMethods.ShowToastMessage(changeStateResult.IsSuccess ? (subTaskState == SubTaskState.Closed ? "Subtask marked complete" : "Subtask marked incomplete") : Messages.SomethingWentWrong, View);
                        // Rebuilt from WorkOrderSubTasks as the list stands after the reload.
                        subTaskTableSource = new SubTaskTableSource(WorkOrderSubTasks, this);
                        workOrderSubtaskTableView.Source = subTaskTableSource;
                        workOrderSubtaskTableView.ReloadData();
                        UpdateAppLog(0, "normal_flow", "Change_SubTask_Before_Complete", "");
                        break;
                    }
                }
                changeWorkorderSubTaskStateInProgress = false;
            }
            catch
            {
                UpdateAppLog(1021, "ios_crashed", "WorkOrderDetailViewController > ChangeSubTaskState", "");
            }
        }

        /// <summary>
        /// Nothing is sent to the server here. It copies the matched subtask's text and unit into
        /// the draft fields and sets changingSubtaskId, so the popup opens as "Update Subtask".
        /// </summary>
        internal void EditSubTask(int subtaskId)
        {
            #pragma warning disable CS4014, CS0618
            try
            {
                UpdateAppLog(0, "normal_flow", "Edit_SubTask_IOS", "");
                if (editWorkorderSubTaskInProgress)
                    return;
                editWorkorderSubTaskInProgress = true;
                if (!AppDelegate.hasInternet)
                {
                    editWorkorderSubTaskInProgress = false;
                    return;
                }
                for (i = 0; i < WorkOrderSubTasks.Count(); i++)
                {
                    if (WorkOrderSubTasks[i].Id == subtaskId)
                    {
                        changingSubtaskId = subtaskId;
                        subtaskDescription = WorkOrderSubTasks[i].Task;
                        subtaskSelectedUnitId = WorkOrderSubTasks[i].UnitId;
                        ShowAddSubTaskPopup();
                        // The flag is cleared right after the popup opens, so it guards only this
                        // synchronous call and not the later submit.
                        editWorkorderSubTaskInProgress = false;
                        UpdateAppLog(0, "normal_flow", "Edit_SubTask_Complete", "");
                        break;
                    }
                }
            }
            catch{
                UpdateAppLog(1022, "ios_crashed", "WorkOrderDetailViewController > EditSubTask", "");
            }
        }

        /// <summary>
        /// The optional overlay is hidden in two cases: when the method leaves early because there
        /// is no internet, and after the list has been reloaded.
        /// </summary>
        internal async void DeleteSubTask(int subtaskId, LoadingOverlay loadingOverlay = null)
        {
#pragma warning disable CS4014, CS0618
            try
            {
                if (deleteWorkorderSubTaskInProgress)
                    return;
                UpdateAppLog(0, "normal_flow", "Delete_SubTask_IOS", "");
                deleteWorkorderSubTaskInProgress = true;
                if (!AppDelegate.hasInternet)
                {
                    deleteWorkorderSubTaskInProgress = false;
                    loadingOverlay?.Hide();
                    return;
                }
                // Reset to 0 before the search and set to 1 once the Id is found. Afterwards it
                // tells whether a matching subtask was sent for deletion.
                AppDelegate.subTaskDeletedIndex = 0;
                for (i = 0; i < WorkOrderSubTasks.Count(); i++)
                {
                    if (WorkOrderSubTasks[i].Id == subtaskId)
                    {
                        AppDelegate.subTaskDeletedIndex = 1;
                        var deleteResult = await AppDelegate.WorkOrderManager.DeleteWorkOrderSubTask(WorkOrderSubTasks[i].Id);
                        // The list comes again from the server, without the deleted sub-task.
                        await ReloadSubTasks();
                        loadingOverlay?.Hide();
                        if (!deleteResult.IsSuccess)
                        {
                            AddSomethingWentWrongView();
                        }
                        subTaskTableSource = new SubTaskTableSource(WorkOrderSubTasks, this);
                        workOrderSubtaskTableView.Source = subTaskTableSource;
                        workOrderSubtaskTableView.ReloadData();
                        ReusableMethods.ShowProgressBar();
                        // On failure, the toast shows Messages.SomethingWentWrong instead of
                        // "Subtask deleted".
                        ReusableMethods.ShowToastMessage(deleteResult.IsSuccess ? "Subtask deleted" : Messages.SomethingWentWrong, View);
                        UpdateAppLog(0, "normal_flow", "Delete_SubTask_IOS_Complete", "");
                        break;
                    }
                }
                deleteWorkorderSubTaskInProgress = false;
            }
            catch{
                UpdateAppLog(1023, "ios_crashed", "WorkOrderDetailViewController > DeleteSubTask", "");
            }
        }

        void ShowImageToScrollView()
        {
            try
            {
                var imageView = new UIImageView();
                var image1 = new UIImageView();
                // SDWebImage's SetImage shows the bundled "placeholder" image at once and replaces
                // it with the downloaded image when that arrives.
                image1.SetImage(
                  url: new NSUrl("https://images.example/photos/photo1.jpg"),
                   placeholder: UIImage.FromBundle("placeholder"));

                var image2 = new UIImageView();
                image2.SetImage(
                    url: new NSUrl("https://images.example/photos/photo2.jpg"),
                    placeholder: UIImage.FromBundle("placeholder"));

                var image3 = new UIImageView();
                image3.SetImage(
                   url: new NSUrl("https://images.example/photos/photo3.jpg"),
                   placeholder: UIImage.FromBundle("placeholder"));
            }
            catch{
                UpdateAppLog(1024, "ios_crashed", "WorkOrderDetailViewController > ShowImageToScrollView", "");
            }
        }

        void ImageLoadedEvent(object sender, EventArgs e)
        {
            try
            {
                var storyBoard = UIStoryboard.FromName("ImageGallery", null);
                var imageGalleryViewController = storyBoard.InstantiateViewController("ImageGallery");
                // The navigation bar is turned back on so the gallery shows it. isBack is not set
                // here, so ViewDidDisappear hides this screen's chrome.
                NavigationController.NavigationBarHidden = false;
                NavigationController.PushViewController(imageGalleryViewController, true);
            }
            catch{
                UpdateAppLog(1025, "ios_crashed", "WorkOrderDetailViewController > ImageLoadedEvent", "");
            }
        }

        void WorkOrderDetailHeaderView_AddSubtaskButtonClick(object sender, EventArgs e)
        {
            try
            {
                // Clears the draft so the popup opens in add mode, with no unit and empty text.
                changingSubtaskId = null;
                subtaskDescription = "";
                subtaskSelectedUnitId = 0;
                ShowAddSubTaskPopup();
            }
            catch
            {
                UpdateAppLog(1026, "ios_crashed", "WorkOrderDetailViewController > WorkOrderDetailHeaderView_AddSubtaskButtonClick", "");
            }
        }

        void ShowAddSubTaskPopup()
        {
#pragma warning disable CS4014
            //BASE-243 - If sub tasks count >= 20, Show Toast message.
            try
            {
                // At most 20 subtasks are allowed. With 19 the popup opens; with 20 only the toast
                // appears.
                if (WorkOrderSubTasks.Count < 20)
                {
                    if (View != null)
                    {
                        View.BackgroundColor = UIColor.White;
                        addEditSubtaskPopUpView = (AddEditSubtaskPopUpView)Xibs.AddEditSubtaskPopUpView;
                        // The popup gets the unit list and the draft first. Setting
                        // DescriptionText and then calling TextChanged brings the view's
                        // text-dependent state up to date.
                        addEditSubtaskPopUpView.UpdateDataInView(UnitsInFacility, changingSubtaskId, subtaskSelectedUnitId, subtaskDescription);
                        addEditSubtaskPopUpView.DescriptionText.Text = subtaskDescription;
                        addEditSubtaskPopUpView.TextChanged();
                        // A null changingSubtaskId shows "Add Subtask" and "ADD SUBTASK";
                        // otherwise the popup shows the update wording.
                        addEditSubtaskPopUpView.HeaderLabel.Text = changingSubtaskId == null ? "Add Subtask" : "Update Subtask";
                        addEditSubtaskPopUpView.BottomButtonTitle = changingSubtaskId == null ? "ADD SUBTASK" : "UPDATE SUBTASK";
                        addEditSubtaskPopUpView.CloseAddEditSubtaskViewEvent += AddEditSubtaskPopUpView_CloseAddEditSubtaskViewEvent;
                        addEditSubtaskPopUpView.AddEditSubtaskButtonClickedEvent += AddEditSubtaskPopUpView_AddEditSubtaskButtonClickedEvent;
                        var Frame = UIApplication.SharedApplication.KeyWindow.Frame;
                        // The popup is sized to the whole key window, so it covers the full
                        // screen.
                        addEditSubtaskPopUpView.Frame = UIApplication.SharedApplication.KeyWindow.Frame;
                        View.Add(addEditSubtaskPopUpView);
                    }
                }
                else
                {
                    ReusableMethods.ShowToastMessage("20 subTask limit per work order", View);
                }
            }
            catch
            {
                UpdateAppLog(1027, "ios_crashed", "WorkOrderDetailViewController > ShowAddSubTaskPopup", "");
            }
        }

        void AddEditSubtaskPopUpView_CloseAddEditSubtaskViewEvent(object sender, EventArgs e)
        {
            try
            {
                addEditSubtaskPopUpView.RemoveFromSuperview();
            }
            catch{
                UpdateAppLog(1028, "ios_crashed", "WorkOrderDetailViewController > AddEditSubtaskPopUpView_CloseAddEditSubtaskViewEvent", "");
            }
        }

        async void AddEditSubtaskPopUpView_AddEditSubtaskButtonClickedEvent(object sender, bool isEditing)
        {
            #pragma warning disable CS4014
            //BASE-162 Start - Unit Id is used to add subtask and Unit Name is added to the UI.
            try
            {
                // The popup closes before any check, so empty text or a lack of internet just
                // dismisses it, with no request and no message.
                addEditSubtaskPopUpView.RemoveFromSuperview();
                if (addEditSubtaskPopUpView.DescriptionText.Text == "")
                {
                    return;
                }
                var appDelegate = (AppDelegate)UIApplication.SharedApplication.Delegate;
                if (!AppDelegate.hasInternet)
                {
                    return;
                }

                #pragma warning disable CS4014, CS0618
                UIStoryboard storyboard = UIStoryboard.FromName("Manintenance", null);
                subtaskDescription = addEditSubtaskPopUpView.DescriptionText.Text;
                subtaskSelectedUnitId = addEditSubtaskPopUpView.SelectedUnitId;
                string subtaskSelectedUnitName = "";
                UpdateAppLog(0, "normal_flow", changingSubtaskId == null ? "Add_SubTask_IOS" : "Update_SubTask_IOS", "");
                // Unit Id 0 means no unit, so the unit name lookup is skipped.
                if (subtaskSelectedUnitId != 0)
                {
                    UpdateAppLog(0, "normal_flow", changingSubtaskId == null ? "Add_SubTask_Before_GetUnitsInFacility" : "Update_SubTask_Before_GetUnitsInFacility", "");
                    if (UnitsInFacility.Count != 0)
                    {
                        UpdateAppLog(0, "normal_flow", changingSubtaskId == null ? "Add_SubTask_Before_Find_Unit_Name" : "Update_SubTask_Before_Find_Unit_Name", "");
                        // Find returns null when no unit has this Id. Reading Name then throws,
                        // and the catch below logs the exception as 1029.
                        subtaskSelectedUnitName = UnitsInFacility.Find(item => item.Id == subtaskSelectedUnitId).Name;

                        // These assignments take effect only while the notification view is open,
                        // because the field is null once it closes.
                        workOrderNotificationsView?.WentToSpecificUnitSectionBool = true;
                        workOrderNotificationsView?.UnitName = subtaskSelectedUnitName;
                        workOrderNotificationsView?.WasTextAddedBool = true;
                        showReadReceiptNotification = true;

                    }
                    UpdateAppLog(0, "normal_flow", changingSubtaskId == null ? "Add_SubTask_Before_Complete" : "Update_SubTask_Before_Complete", "");
                }

                // The cast gives both branches the IRestResult type. Add uses the work order's Id,
                // and edit uses the stored subtask Id.
                var subTaskResult = changingSubtaskId == null
                    ? (IRestResult)await AppDelegate.WorkOrderManager.AddWorkOrderSubTask(WorkOrderDetail.Id, subtaskSelectedUnitId, subtaskDescription)
                    : await AppDelegate.WorkOrderManager.EditWorkOrderSubTask(changingSubtaskId.Value, subtaskSelectedUnitId, subtaskDescription);
                await ReloadSubTasks();
                // On success the toast reads "Subtask added" or "Subtask updated". On failure it
                // shows the server's Message, or Messages.SomethingWentWrong when that is null.
                ReusableMethods.ShowToastMessage(subTaskResult.IsSuccess ? (changingSubtaskId == null ? "Subtask added" : "Subtask updated") : subTaskResult.Message ?? Messages.SomethingWentWrong, View);

                // An add sets WasTextAddedBool. An edit sets MarkedOrderAsBool and
                // UpdateWorkOrderStatus 0. Both set the read-receipt flag whether or not the
                // request succeeded.
                if ((changingSubtaskId == null))
                {
                    workOrderNotificationsView?.WentWithoutSpecificSectionBool = true;
                    workOrderNotificationsView?.WasTextAddedBool = true;
                    showReadReceiptNotification = true;
                }
                else
                {
                    workOrderNotificationsView?.WentWithoutSpecificSectionBool = true;
                    workOrderNotificationsView?.MarkedOrderAsBool = true;
                    workOrderNotificationsView?.UpdateWorkOrderStatus = 0;
                    showReadReceiptNotification = true;
                }
            }
            catch{
                UpdateAppLog(1029, "ios_crashed", "WorkOrderDetailViewController > AddEditSubtaskPopUpView_AddEditSubtaskButtonClickedEvent", "");
            }
            //BASE-162 End
        }

        void WorkOrderDetailFooterView_LogButtonClicked(object sender, EventArgs e)
        {
            try
            {
                UIStoryboard storyboard = UIStoryboard.FromName("WorkOrder", null);
                WorkOrderLogViewController activityLogViewController = (WorkOrderLogViewController)storyboard.InstantiateViewController("ActivityLog");
                activityLogViewController.WorkOrderId = WorkOrderDetail.Id;
                // isBack is set before the push, so ViewDidDisappear leaves the chrome alone and
                // ViewDidAppear reloads when the user comes back.
                isBack = true;
                NavigationController.PushViewController(activityLogViewController, true);
            }
            catch{
                UpdateAppLog(1030, "ios_crashed", "WorkOrderDetailViewController > WorkOrderDetailFooterView_LogButtonClicked", "");
            }
        }

        void WorkOrderDetailFooterView_NoteButtonClicked(object sender, EventArgs e)
        {
            try
            {
                UIStoryboard storyboard = UIStoryboard.FromName("WorkOrder", null);
                WorkOrderNotesViewController orderNotesViewControler = (WorkOrderNotesViewController)storyboard.InstantiateViewController("OrderNote");
                orderNotesViewControler.EntityId = WorkOrderDetail.Id;
                // IsWorkOrderId tells the notes screen that EntityId holds a work order Id.
                orderNotesViewControler.IsWorkOrderId = true;
                isBack = true;
                NavigationController.PushViewController(orderNotesViewControler, true);
            }
            catch{
                UpdateAppLog(1031, "ios_crashed", "WorkOrderDetailViewController > WorkOrderDetailFooterView_NoteButtonClicked", "");
            }
        }

        private void AddSomethingWentWrongView()
        {
            // When offline, this popup is hidden instead of shown.
            if (!AppDelegate.hasInternet)
            {
                somethingWentWrongView.HideView();
                return;
            }
            somethingWentWrongView.IsSomethingWentWrongPopUp();
        }

        /// <summary>
        /// Hides the titles and fades the underline to half opacity over 0.1 seconds. Only when
        /// that fade finishes does the media dialog fill its scroll view.
        /// </summary>
        void WorkOrderDetailFooterView_AddPhotosButtonClicked(object sender, EventArgs e)
        {
            TitleLabel.Hidden = true;
            WorkOrderLabel.Hidden = true;
            UIView.Animate(0.1, () =>
            {
                UnderLine.Alpha = 0.5f;
            }, () =>
            {
                UIView.Animate(0.1, () =>
                {
                    mediaDialogView.AddImagesToScrollView();
                });
            });
        }

        async void MediaDialogViewImagePicked(object sender, UIImage originalImage)
        {
            await CropImageAndUpload(originalImage);
        }

        /// <summary>
        /// Reverses the Add Photos set-up. The underline is restored and the titles are shown
        /// again, then the dialog and its added images are hidden inside a 0.1 second animation.
        /// </summary>
        void MediaDialogViewCancelButtonTouchUpInside(object sender, EventArgs e)
        {
            UnderLine.Alpha = 1;
            TitleLabel.Hidden = false;
            WorkOrderLabel.Hidden = false;
            UIView.Animate(0.1f, () =>
            {
                mediaDialogView.AddedImages.Hidden = true;
                mediaDialogView.HideView();
            }, () =>
            {
            });
        }

        /// <summary>
        /// Nothing is awaited here. The method returns once the crop view is on screen, and the
        /// upload starts later from the Continue handler.
        /// </summary>
        private async Task CropImageAndUpload(UIImage originalImage)
        {
            #pragma warning disable CS4014
            var imageCropView = new ImageCropView();
            imageCropView.Image = originalImage;
            imageCropView.AddCoverView();
            // Cancel shows the titles again and removes the crop view. The underline keeps the
            // half opacity set by Add Photos.
            imageCropView.CancelBtn.TouchUpInside += (s, e) =>
            {
                TitleLabel.Hidden = false;
                WorkOrderLabel.Hidden = false;
                imageCropView.RemoveCoverView();
            };
            imageCropView.ContinueBtn.TouchUpInside += async (s, e) =>
            {
                UnderLine.Alpha = 1;
                TitleLabel.Hidden = false;
                WorkOrderLabel.Hidden = false;
                // The preview is scaled to 45 percent of each side, cut down to whole pixels. For
                // example, 4000 by 3000 becomes 1800 by 1350. UploadImage still receives the
                // cropped image at full size.
                SharedViewController.resizeImage(imageCropView.Image, (int)(imageCropView.Image.Size.Width * 0.45), (int)(imageCropView.Image.Size.Height * 0.45), (resizedImage) =>
                {
                    mediaDialogView.HideView();
                    mediaDialogView.AddImagesToScrollView(resizedImage);
                });
                await UploadImage(imageCropView.Image);
                // The crop view stays on screen until the upload call returns.
                imageCropView.RemoveCoverView();
            };
        }

        async Task UploadImage(UIImage image)
        {
            try
            {
                // When offline, the method returns with no message, and the picked photo stays
                // only in the preview.
                if (!AppDelegate.hasInternet)
                {
                    return;
                }
                #pragma warning disable CS4014, CS0618
                UpdateAppLog(0, "normal_flow", "Image_Upload_IOS", "");
                UpdateAppLog(0, "normal_flow", "Before_API_Call", "");
                // The image is sent as JPEG bytes from UIImage.AsJPEG, with its default quality.
                var response = await AppDelegate.WorkOrderManager.UploadImageWithWorkOrderID(WorkOrderDetail.Id, image.AsJPEG().ToArray());
                UpdateAppLog(0, "normal_flow", "After_API_Call", "");
                if (response.IsSuccess)
                {
                    // This call is not awaited, so the upload handler finishes while the reload
                    // below is still running.
                    SendNotificationStatus();
                }
                else
                {
                    // A failed upload restores the chrome, closes any open notification view,
                    // marks checkUploadImage, and shows the something-went-wrong popup.
                    UnderLine.Alpha = 1;
                    TitleLabel.Hidden = false;
                    WorkOrderLabel.Hidden = false;
                    workOrderNotificationsView?.RemoveFromSuperview();
                    checkUploadImage = true;
                    AddSomethingWentWrongView();
                    UpdateAppLog(0, "data", "Photo_Upload_Failed", "");
                }

                // Logged after both success and failure.
                UpdateAppLog(0, "normal_flow", "Image_Upload_Complete", "");
            }
            catch{
                UpdateAppLog(1032, "ios_crashed", "WorkOrderDetailViewController > UploadImage", "");
            }
        }

        //On Click of Add Photo
        async Task SendNotificationStatus()
        {
            try
            {
                    UpdateAppLog(0, "normal_flow", "Notification_Add_Photo_ContinueBtn_ImagePicked", "");
                    UnderLine.Alpha = 1;
                    TitleLabel.Hidden = false;
                    WorkOrderLabel.Hidden = false;
                    // Photo flags apply only to an open notification view.
                    // showReadReceiptNotification makes later notification views show the read
                    // receipt.
                    workOrderNotificationsView?.WentWithoutSpecificSectionBool = true;
                    workOrderNotificationsView?.SelectedPhotoAddedBool = true;
                    showReadReceiptNotification = true;
                    UpdateAppLog(0, "normal_flow", "After_UpdateSyncStateAsync", "");

                    // The work order is fetched again, with the photo just added.
                    await ProcessLoaderDialog();
            }
            catch{
                UpdateAppLog(1033, "ios_crashed", "WorkOrderDetailViewController > SendNotificationStatus", "");
            }
        }

        private void AddedImageClicked(object sender, UIImage e)
        {
            // Sending resignFirstResponder with a null target delivers it to the current first
            // responder, which dismisses the keyboard before the image opens.
            UIApplication.SharedApplication.SendAction(new ObjCRuntime.Selector("resignFirstResponder"), null, null, null);
            var imageVC = (ImageViewController)Xibs.ImageView;
            imageVC.Initialize(e);
            imageVC.AddCoverView();
        }

        /// <summary>
        /// Only restores the underline and the titles.
        /// </summary>
        private void RemoveAddedImageClicked(object sender, UIView e)
        {
            UnderLine.Alpha = 1;
            TitleLabel.Hidden = false;
            WorkOrderLabel.Hidden = false;
        }

        void WorkOrderDetailHeaderView_NotificationButtonClick(object sender, EventArgs e)
        {
            try
            {
                // When offline, an alert with a single OK button explains that an internet
                // connection is needed, and the view is not opened.
                if (!AppDelegate.hasInternet)
                {
                    UIAlertView alert = new UIAlertView()
                    {
                        Title = "Offline",
                        Message = "This action requires internet connection. Please try again later.",
                    };
                    alert.AddButton("OK");
                    alert.Show();
                    return;
                }
                // A new view is loaded from the nib on each open, and it shows the read receipt
                // only if an earlier action set the flag.
                workOrderNotificationsView = NSBundle.MainBundle.LoadNib("WorkOrderDetailNotificationsView", this, null).GetItem<WorkOrderDetailNotificationsView>(0);
                if (showReadReceiptNotification)
                {
                    workOrderNotificationsView.ShowReadReceiptNotification();
                }
                workOrderNotificationsView.WillMoveToChild(this);
                View.Add(workOrderNotificationsView);
                workOrderNotificationsView.DidMoveToParent(this);
                workOrderNotificationsView.CloseView += WorkOrderNotificationsView_CloseNotificationView;
            }
            catch{
                UpdateAppLog(1034, "ios_crashed", "WorkOrderDetailViewController > WorkOrderDetailHeaderView_NotificationButtonClick", "");
            }
        }

        void WorkOrderNotificationsView_CloseNotificationView(object sender, EventArgs e)
        {
            try
            {
                workOrderNotificationsView.RemoveFromSuperview();
                // Setting the field to null stops the ?. updates in the subtask and photo handlers
                // until the view is opened again.
                workOrderNotificationsView = null;
            }
            catch{
                UpdateAppLog(1035, "ios_crashed", "WorkOrderDetailViewController > WorkOrderNotificationsView_CloseNotificationView", "");
            }
        }
    }
}
