using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using Microsoft.AppCenter.Analytics;
using UIKit;
using WorkOrder.iOS.Custom;
using WorkOrder.iOS.Extensions;
using WorkOrder.iOS.Helpers;
using WorkOrder.iOS.Models;
using WorkOrder.iOS.ViewControllers;
using WorkOrder.iOS.Views;
using WorkOrder.Models;
using WorkOrder.Services.WorkOrder;
using WorkOrder.ViewModel;

namespace WorkOrder.iOS {
    [Register("SendEmailViewController")]
    public class SendEmailViewController : BaseViewController {

        #region private variable

        private ComapanyUserModel comapanyUserModel;
        private FacilityUserModel facilityUserModel;
        UIView noInternetView, somethingWentWrongView, backGroundView;
        private ReportIssueEmailsListView reportIssueEmailsListView;
        private List<AssignedUserModel> assignedUserList = null;
        private List<string> selectedUsersList = null;
        #endregion

        #region public variable
        /// <summary>
        /// Sets the work order identifier.
        /// </summary>
        /// <value>The work order identifier.</value>
        public int WorkOrderId { private get; set; }
        public int  FacilityId { private get; set; }

        /// <summary>
        ///Display the subject textview text.
        /// </summary>
        public string SubjectText { private get; set; }
        public string EmailText { private get; set; }
        public bool CheckGetWorkOrderSummaryCall { private get; set; } = false;

        /// <summary>
        /// The one address an e-mail to a vendor goes to; the work order's recipients are not used then.
        /// </summary>
        public string ReceiverEmail { private get; set; }

        #endregion
        #region Override Methods
        /// <summary>
        /// Views the did load.
        /// </summary>
        public override async void ViewDidLoad()
        {
            base.ViewDidLoad();
            View.BackgroundColor = UIColor.FromRGBA(0, 0, 0, 80);
            reportIssueEmailFieldDropdownImageWidthConstraint.Constant = 0;
            toLabel.Hidden = reportIssueEmailFieldDropdownImageWidthConstraint.Active = emailFieldDropdownImage.Hidden = true;
            EmailLabel.TouchUpInside += EmailLabel_TouchUpInside;
            DescriptionTextField.Font = UIFont.BoldSystemFontOfSize(DescriptionTextField.Font.PointSize);
            if (ReceiverEmail != null)
            {
                WorkOrderTitle.Text = ReceiverEmail;
                return;
            }
            {
                var companyId = string.IsNullOrWhiteSpace(AppDelegate.SharedPreferences.CompanyId) ? "0" : AppDelegate.SharedPreferences.CompanyId;
                var isNetConnected = Reachability.IsInternetConnectionAvailable();
                if (isNetConnected)
                {
                    if (CheckGetWorkOrderSummaryCall)
                    {
                        var workOrderSummaryResult = await AppDelegate.DirectoryManager.GetWorkOrderSummary(WorkOrderId);
                        if (workOrderSummaryResult != null)
                        {
                            if (workOrderSummaryResult.IsSuccess)
                            {
                                WorkOrderTitle.Text = workOrderSummaryResult.Data.Title;
                                SubjectTextField.Text = SubjectText;
                                DescriptionTextField.Text = EmailText;
                            }
                            else
                                AddSomethingWentWrongView();
                        }
                        else
                            AddSomethingWentWrongView();
                    }

                    var AssignedUserResult = await AppDelegate.DirectoryManager.GetAssignedUsersList(FacilityId);
                    if (AssignedUserResult != null)
                    {
                        if (AssignedUserResult.IsSuccess)
                        {
                            assignedUserList = AssignedUserResult.Data;
                        }
                        else
                            AddSomethingWentWrongView();
                    }
                    else
                        AddSomethingWentWrongView();

                    var isTechnicianResult = await AppDelegate.DirectoryManager.GetComapnyUser(companyId);
                    var facilityUserResult = await AppDelegate.DirectoryManager.GetFacilityUser(FacilityId);
                    if (isTechnicianResult != null)
                    {
                        if (isTechnicianResult.IsSuccess)
                        {
                            comapanyUserModel = isTechnicianResult.Data;
                            facilityUserModel = facilityUserResult.Data;
                        }
                        else
                            AddSomethingWentWrongView();

                    }
                    else
                        AddSomethingWentWrongView();

                    if (comapanyUserModel != null)
                    {
                        // The signed-in user is an admin when the company's account owner.
                        var _adminResult = comapanyUserModel.UserId == AppDelegate.SharedPreferences.NameId;
                        {
                            {
                                if (_adminResult || (!(comapanyUserModel.IsTechnician)))
                                {
                                    reportIssueEmailFieldDropdownImageWidthConstraint.Constant = 20;
                                    toLabel.Hidden = reportIssueEmailFieldDropdownImageWidthConstraint.Active = emailFieldDropdownImage.Hidden = false;
                                }
                            }
                        }
                    }
                    else
                        AddSomethingWentWrongView();

                    if (facilityUserModel != null)
                    {
                        // The facility's property manager may choose the recipients.
                        if (facilityUserModel.Id == AppDelegate.SharedPreferences.NameId)
                        {
                            reportIssueEmailFieldDropdownImageWidthConstraint.Constant = 20;
                            toLabel.Hidden = reportIssueEmailFieldDropdownImageWidthConstraint.Active = emailFieldDropdownImage.Hidden = false;
                        }
                    }
                    HideProgress();
                }
                else
                    AddNoInternetView();
            }
        }

        private void EmailLabel_TouchUpInside(object sender, EventArgs e)
        {
            backGroundView = new UIView()
            {
                BackgroundColor = UIColor.Black,
                Alpha = 0.6f
            };
            if (reportIssueEmailsListView == null)
            {
                selectedUsersList = new List<string>();
                reportIssueEmailsListView = NSBundle.MainBundle.LoadNib("ReportIssueEmailsListView", this, null).GetItem<ReportIssueEmailsListView>(0);
                reportIssueEmailsListView.CloseButtonTouchUpInside += EmailListView_CloseButtonTouchUpInside;
                reportIssueEmailsListView.UpdateWatchersList(assignedUserList ?? new List<AssignedUserModel>(), selectedUsersList);
                View.AddSubview(backGroundView);
                View.AddSubview(reportIssueEmailsListView);
            }
            backGroundView.Hidden = reportIssueEmailsListView.Hidden = toLabel.Hidden;
        }

        /// <summary>
        /// Handles the close button touch up inside.event
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">The e.</param>
        private void EmailListView_CloseButtonTouchUpInside(object sender, EventArgs e)
        {
            backGroundView.Hidden = reportIssueEmailsListView.Hidden = true;
        }
        private void LoaderCancelButtonClick(object sender, EventArgs e)
        {
            HideProgress();
        }
        private void AddNoInternetView()
        {
            noInternetView = new NoInternetView(View.Frame, TryAgainButtonClicked);
            View.AddSubview(noInternetView);
        }
        private async void TryAgainButtonClicked(object sender, EventArgs e)
        {
            RemoveNoInternetView();
            ShowProgress(string.Empty);
            ViewDidLoad();
        }
        private void AddSomethingWentWrongView()
        {
            somethingWentWrongView = new SomethingWentWrongView(View.Frame, SomethingWentWrongTryAgainButtonClicked);
            View.AddSubview(somethingWentWrongView);
        }
        private async void SomethingWentWrongTryAgainButtonClicked(object sender, EventArgs e)
        {
            RemoveSomethingWentWrongView();
            ShowProgress(string.Empty);
            ViewDidLoad();
        }


        /// <summary>
        /// Views the did appear.
        /// </summary>
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            SubjectTextField.BecomeFirstResponder();
            Analytics.TrackEvent("Send Email View Appeared");
        }

        /// <summary>
        /// Views the will disappear.
        /// </summary>
        public override void ViewWillDisappear(bool animated)
        {
            if (emailFieldDropdownImage != null)
                EmailLabel.TouchUpInside -= EmailLabel_TouchUpInside;
            base.ViewWillDisappear(animated);
        }

        private void ReleaseDesignerOutlets()
        {
            CancelBtn?.Dispose();
            CancelBtn = null;

            DescriptionTextField?.Dispose();
            DescriptionTextField = null;

            emailFieldDropdownImage?.Dispose();
            emailFieldDropdownImage = null;

            reportIssueEmailFieldDropdownImageWidthConstraint?.Dispose();
            reportIssueEmailFieldDropdownImageWidthConstraint = null;

            SubjectTextField?.Dispose();
            SubjectTextField = null;

            toLabel?.Dispose();
            toLabel = null;

            WorkOrderTitle?.Dispose();
            WorkOrderTitle = null;

        }
        #endregion
        [Outlet]
        [GeneratedCode ("iOS Designer", "1.0")]
        UIButton CancelBtn { get; set; }

        [Outlet]
        UIButton EmailLabel { get; set; }

        [Outlet]
        [GeneratedCode ("iOS Designer", "1.0")]
        UIKit.UITextView DescriptionTextField { get; set; }

        [Outlet]
        [GeneratedCode ("iOS Designer", "1.0")]
        UIKit.UIImageView emailFieldDropdownImage { get; set; }

        [Outlet]
        [GeneratedCode ("iOS Designer", "1.0")]
        UIKit.NSLayoutConstraint reportIssueEmailFieldDropdownImageWidthConstraint { get; set; }

        [Outlet]
        [GeneratedCode ("iOS Designer", "1.0")]
        WorkOrder.iOS.Controls.FloatLabeledTextField SubjectTextField { get; set; }

        [Outlet]
        [GeneratedCode ("iOS Designer", "1.0")]
        UIKit.UILabel toLabel { get; set; }

        [Outlet]
        [GeneratedCode ("iOS Designer", "1.0")]
        UIKit.UILabel WorkOrderTitle { get; set; }

        [Action ("CancelBtn_TouchedUp:")]
        [GeneratedCode ("iOS Designer", "1.0")]
        void CancelBtn_TouchedUp (UIButton sender)
        {

            Close();
        }

        [Action ("SendEmailBtn_TouchedUp:")]
        [GeneratedCode ("iOS Designer", "1.0")]
        async void SendEmailBtn_TouchedUp (UIButton sender)
        {
            if (Reachability.IsInternetConnectionAvailable())
            {
                if (ReceiverEmail != null)
                {
                    await SendSingleEmail();
                    return;
                }

                ShowProgress(string.Empty);

                var selectedReceiver = new List<RecieverModel>();
                if (assignedUserList.Count == 1)
                {
                    selectedReceiver.Add(assignedUserList.Select(x => new RecieverModel()
                    {
                        Id = Convert.ToString(x.Id),
                        Email = x.Email
                    }).FirstOrDefault());
                }
                else
                {
                    if (!toLabel.Hidden)
                    {
                        if (selectedUsersList != null)
                        {
                            selectedReceiver = assignedUserList.Where(x => selectedUsersList.Contains(x.Id.ToString()))
                                                        .Select(x => new RecieverModel() { Id = Convert.ToString(x.Id), Email = x.Email }).ToList();
                        }
                    }
                    else
                    {
                        selectedReceiver = assignedUserList.Select(x => new RecieverModel()
                        {
                            Id = Convert.ToString(x.Id),
                            Email = x.Email
                        })?.ToList();
                    }
                }
                string reportIssueResult;
                try
                {
                    reportIssueResult = (await AppDelegate.DirectoryManager.SendEmail(new SendEmailModel()
                    {
                        Receivers = selectedReceiver,

                        Subject = SubjectTextField.Text,

                        Body = DescriptionTextField.Text,

                        WorkOrderId = ((WorkOrderId == 0) ? null : WorkOrderId.ToString())

                    })).Data;
                }
                catch (Exception ex)
                {
                    #region catch
                    reportIssueResult = null;
                    #endregion
                }

                HideProgress();
                if (!string.IsNullOrEmpty(reportIssueResult))
                {
                    string emailTime;

                    if (selectedReceiver.Count > 1)
                    {
                        emailTime = "Emails sent";
                    }
                    else
                    {
                        emailTime = "Email sent";
                    }

                    SettingsChange(string.Empty, emailTime);
                }
                else
                {
                    SettingsChange(string.Empty, "Send Email failed");
                }
                Close();
            }
        }

        /// <summary>
        /// Sends the one e-mail to ReceiverEmail from the signed-in user, then closes.
        /// </summary>
        async System.Threading.Tasks.Task SendSingleEmail()
        {
            ShowProgress(string.Empty);
            var result = await AppDelegate.DirectoryManager.SendSingleEmail(new SendSingleEmailModel()
            {
                SenderName = AppDelegate.SharedPreferences.CreatorName,
                SenderEmail = AppDelegate.SharedPreferences.CreatorEmail,
                Receiver = ReceiverEmail,
                Subject = SubjectTextField.Text,
                Body = DescriptionTextField.Text
            });
            HideProgress();
            SettingsChange(string.Empty, result.IsSuccess ? "Email sent" : "Send Email failed");
            Close();
        }

        /// <summary>
        /// Goes back to the screen that opened this one: presented, it is dismissed; pushed, it is popped.
        /// </summary>
        void Close()
        {
            if (PresentingViewController != null)
                DismissViewController(true, null);
            else
                NavigationController?.PopViewController(true);
        }

        /// <summary>
        /// Tells the user how the sending went, on the screen that stays once this one closes.
        /// </summary>
        void SettingsChange(string title, string message)
        {
            ActivityIndicator.ShowSuccessWithStatus(message);
        }

        private void RemoveNoInternetView()
        {
            if (noInternetView != null)
                noInternetView.RemoveFromSuperview();
        }

        private void RemoveSomethingWentWrongView()
        {
            if (somethingWentWrongView != null)
                somethingWentWrongView.RemoveFromSuperview();
        }

    }
}
