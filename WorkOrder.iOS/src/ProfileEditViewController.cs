/*
 * Lets the user edit a profile, chiefly the preferred timezone and two notification checkboxes.
 * ViewDidLoad wires the loader's cancel event and starts the profile fetch. Each ViewDidAppear
 * fetches the timezone list and rebuilds a picker from it; if that fetch fails, the field falls
 * back to the profile's stored timezone text. The isTimezoneValid flag and the error label are
 * updated when the picker is dismissed or editing ends. The no-internet and something-went-wrong
 * overlays are full-screen, each hides the other, and their retry buttons check reachability
 * before fetching the profile again.
 */
using System;
using System.CodeDom.Compiler;
using CoreGraphics;
using Foundation;
using SDWebImage;
using UIKit;
using WorkOrder.Helpers;
using WorkOrder.iOS.Controls;
using WorkOrder.Models;
using WorkOrder.Services.Authentication;
using WorkOrder.Services.FileAccess;
using WorkOrder.Services.Manager;
using WorkOrder.Services.Profile;
using WorkOrder.Services.Timezone;
using WorkOrder.Views;
using WorkOrder.iOS.ViewControllers;
using WorkOrder.iOS.Models;
using WorkOrder.Services;
using System.Collections.Generic;
using WorkOrder.Models.ServerResponses;
using Xam.Plugins.ImageCropper;
using System.Linq;
using WorkOrder.iOS.Helpers;
using WorkOrder.Resources;

namespace WorkOrder.iOS
{
    [Register("ProfileEditViewController")]
    public partial class ProfileEditViewController : BaseViewController
    {
        UIView noInternetView;
        UIView somethingWentWrongView;
        UIPickerView timezonePicker;
        /// <summary>
        /// Set false when a list loads and true on the fallback path. A dismiss recomputes it, and
        /// an empty field clears it at editing end.
        /// </summary>
        bool isTimezoneValid;
        /// <summary>
        /// Server timezones mapped with Id = StandardName and Name = DropdownText. It stays null
        /// until SetTimezoneDropdown runs.
        /// </summary>
        List<DropdownModel> preferredTimezonesList;
        /// <summary>
        /// Must be assigned before the view appears, because both the fallback path and
        /// SetTimezoneDropdown read ProfileModel.TimeZone.
        /// </summary>
        public ProfileApiModel ProfileModel { set; private get; }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // Removing before adding keeps a single subscription of the handler even if this runs
            // again.
            CancelButtonTap -= LoaderCancelButtonClick;
            CancelButtonTap += LoaderCancelButtonClick;
            // Not awaited, so ViewDidLoad returns while the profile fetch is still running.
            _ = CallGetProfileApiAsync();
        }

        public override async void ViewDidAppear(bool animated)
        {
            // Picks up the picker built on a previous appearance. The result is null if the input
            // view is not a UIPickerView.
            timezonePicker = timezoneTextField.InputView as UIPickerView;
            ShowProgress(string.Empty);
            base.ViewDidAppear(animated);

            // Each appearance gets a new token source, and LoaderCancelButtonClick cancels
            // whichever one is current.
            CancellationTokenSource = new System.Threading.CancellationTokenSource();
            IRestResult<List<TimezonesListResponseModel>> apiResult = await AppDelegate.ProfileManager.GetTimezonesListAsync(CancellationTokenSource);
            HideProgress();

            if (apiResult.IsSuccess)
            {
                this.SetTimezoneDropdown(apiResult.Data);
            }
            else
            {
                isTimezoneValid = true;
                timezoneTextField.Text = ProfileModel.TimeZone;
                // Null sender and args are passed; the handler reads timezonePicker.Model, and
                // leaves the label as it is when the text field has no picker yet (the list never
                // came).
                this.OnTimezoneTextDissmissedEventHandler(null, null);
            }
        }

        void LoaderCancelButtonClick(object sender, EventArgs e)
        {
            // Does nothing before the first ViewDidAppear has created a token source.
            CancellationTokenSource?.Cancel();
        }

        public override void ViewWillDisappear(bool animated)
        {

            UIPickerView picker = this.timezoneTextField.InputView as UIPickerView;
            var selectedTimezone = this.timezoneTextField.Text;

            // Only a null text triggers the default. An empty string does not, and in that case
            // the first picker item's name is written back.
            if (selectedTimezone == null)
            {
                DropdownModel curitem = picker.Model.GetItem(picker, 0) as DropdownModel;
                timezoneTextField.Text = curitem.Name;
            }
            base.ViewWillDisappear(animated);
        }

        void SetTimezoneDropdown(List<TimezonesListResponseModel> timezonesList)
        {
            // The picker shows DropdownText, while matching and selection work on StandardName.
            preferredTimezonesList = timezonesList.Select(t => new DropdownModel { Id = t.StandardName, Name = t.DropdownText }).ToList();
            var id = GetPreferredTimezoneId();
            // Left empty if no item in the server list has the profile's TimezoneValue, so one
            // must be picked; the picker's initial selection below uses GetPreferredTimezoneId
            // instead, so the two can point at different items.
            timezoneTextField.Text = preferredTimezonesList.FirstOrDefault(t => t.Id == ProfileModel.TimeZone)?.Name;
            TypedValueModel<List<DropdownModel>> pickerModels = new TypedValueModel<List<DropdownModel>>(preferredTimezonesList);

            // A fresh picker replaces any earlier one each time the list loads.
            this.timezonePicker = new UIPickerView(new CGRect(0, 0, 0, 0));
            // The initial selection is the item whose Id equals GetPreferredTimezoneId(), or null
            // if none matches.
            this.timezonePicker.Model = new DropdownPickerViewModel(pickerModels, preferredTimezonesList.FirstOrDefault(x => x.Id == id));
            this.timezonePicker.ShowSelectionIndicator = true;
            this.timezonePicker.BackgroundColor = CommonHelper.GetUIColorFromHexString("#F8F8F8");
            this.timezoneTextField.InputView = this.timezonePicker;
            // After a load the field counts as invalid until a dismiss recomputes validity. The
            // error text is set here, but its visibility is left unchanged.
            this.isTimezoneValid = false;
            this.preferredTimezoneErrorLabel.Text = Strings.ProfileErrorPreferredTimezoneRequiredLabel;

            ((DropdownPickerViewModel)this.timezonePicker.Model).DismissClicked += OnTimezoneTextDissmissedEventHandler;
        }

        void OnTimezoneTextDissmissedEventHandler(object sender, EventArgs e)
        {
            // If there is no picker, the model is another type, or nothing is selected, the chain
            // yields null and nothing changes.
            var selection = (timezonePicker?.Model as DropdownPickerViewModel)?.SelectedItem;

            if (selection != null)
            {
                // Matched by Id, so only an Id present in the loaded list updates the field.
                var preferredTimezoneItem = this.preferredTimezonesList.FirstOrDefault(x => x.Id == selection.Id);

                if (preferredTimezoneItem != null)
                {
                    this.timezoneTextField.Text = preferredTimezoneItem.Name;

                    var id = GetPreferredTimezoneId();
                    // Validity comes from GetPreferredTimezoneId(), not from the chosen item
                    // itself. When that id equals TimezoneIdCodeNone, the error label shows and
                    // the picker selection is left as it is.
                    this.isTimezoneValid = !id.Equals(Constants.TimezoneIdCodeNone);

                    if (!isTimezoneValid)
                    {
                        this.preferredTimezoneErrorLabel.Hidden = false;
                    }
                    else
                    {
                        this.preferredTimezoneErrorLabel.Hidden = true;
                        // Re-syncs the picker's model and its visible row to the id just computed.
                        this.SetPreferredTimezonePickerSelection(id);
                    }
                }
            }
        }

        void SetPreferredTimezonePickerSelection(string id)
        {
            var preferredTimezoneId = preferredTimezonesList.FirstOrDefault(x => x.Id == id);

            if (preferredTimezoneId != null)
            {
                ((DropdownPickerViewModel)timezonePicker.Model).SelectedItem = preferredTimezoneId;
                // The item came from the same list, so IndexOf finds it. For example, the third
                // item gives Select(2, 0, true): row 2, component 0, animated.
                timezonePicker.Select(preferredTimezonesList.ToList().IndexOf(preferredTimezoneId), 0, true);
            }
        }

        void PreferredTimezoneTextField_EditingDidEnd(object sender, EventArgs e)
        {
            // Only marks the field invalid. A non-empty text does not set the flag back to true
            // here; that happens on dismiss.
            if (string.IsNullOrEmpty(this.timezoneTextField.Text))
            {
                isTimezoneValid = false;
                this.preferredTimezoneErrorLabel.Hidden = false;
            }
        }

        void AddNoInternetView()
        {
            // Built only once; later calls just switch visibility.
            if (this.noInternetView == null)
            {
                noInternetView = new NoInternetView();

                // Sized from the main screen bounds rather than from View's bounds.
                var viewWidth = UIScreen.MainScreen.Bounds.Width;
                var viewHeight = UIScreen.MainScreen.Bounds.Height;

                noInternetView.Frame = new CGRect(x: 0, y: 0, width: viewWidth, height: viewHeight);


                UIView noInternetDetailView = ((NoInternetView)noInternetView).Label;

                // Centres a label 130 points narrower than the screen. On a 375×667 screen it is
                // 245 wide, x = 187.5 − 122.5 = 65 and y = 333.5 − 65 = 268.5.
                var detailViewWidth = UIScreen.MainScreen.Bounds.Width - 130;
                var detailViewHeight = 130;

                var xPos = (viewWidth / 2) - (detailViewWidth / 2);
                var yPos = (viewHeight / 2) - (detailViewHeight / 2);

                noInternetDetailView.Frame = new CGRect(x: xPos, y: yPos, width: detailViewWidth, height: detailViewHeight);

                UIButton tryAgainButton = ((NoInternetView)noInternetView).TryAgainButton;
                // Unsubscribing first keeps exactly one handler on the button.
                tryAgainButton.TouchUpInside -= TryAgainButtonClicked;
                tryAgainButton.TouchUpInside += TryAgainButtonClicked;

                View.AddSubview(noInternetView);
            }

            NavigationView.Hidden = false;
            // The scroll view is hidden and the navigation view stays visible, so the overlay
            // replaces only the form.
            ScrollView.Hidden = true;
            noInternetView.Hidden = false;
            HideProgress();
            if (somethingWentWrongView != null)
                somethingWentWrongView.Hidden = true;
        }

        async void TryAgainButtonClicked(object sender, EventArgs e)
        {
            // Blocks further taps while the retry runs, so repeated taps cannot start parallel
            // fetches.
            View.UserInteractionEnabled = false;
            ShowProgress(string.Empty);
            noInternetView.Hidden = true;

            // If the connection is still down, the no-internet overlay is shown again instead of
            // attempting the fetch.
            if (Reachability.IsInternetConnectionAvailable())
            {
                await this.CallGetProfileApiAsync();
            }
            else
            {
                this.AddNoInternetView();
            }
            // Re-enabled in both branches once the awaited fetch or the overlay call has returned.
            View.UserInteractionEnabled = true;
        }

        void AddSomethingWentWrongView()
        {
            if (this.somethingWentWrongView == null)
            {
                // Same one-time build as the no-internet screen; afterwards only the visibility
                // flags below switch between the two.
                somethingWentWrongView = new SomethingWentWrongView();

                var viewWidth = UIScreen.MainScreen.Bounds.Width;
                var viewHeight = UIScreen.MainScreen.Bounds.Height;

                somethingWentWrongView.Frame = new CGRect(x: 0, y: 0, width: viewWidth, height: viewHeight);


                UIView somethingWentWrongDetailView = ((SomethingWentWrongView)somethingWentWrongView).Label;

                var detailViewWidth = UIScreen.MainScreen.Bounds.Width - 130;
                var detailViewHeight = 130;

                var xPos = (viewWidth / 2) - (detailViewWidth / 2);
                var yPos = (viewHeight / 2) - (detailViewHeight / 2);

                somethingWentWrongDetailView.Frame = new CGRect(x: xPos, y: yPos, width: detailViewWidth, height: detailViewHeight);

                UIButton tryAgainButton = ((SomethingWentWrongView)somethingWentWrongView).TryAgainButton;
                tryAgainButton.TouchUpInside -= SomethingWentWrongTryAgainButtonClicked;
                tryAgainButton.TouchUpInside += SomethingWentWrongTryAgainButtonClicked;

                View.AddSubview(somethingWentWrongView);
            }

            NavigationView.Hidden = false;
            // Mirrors AddNoInternetView with the roles of the two overlays swapped.
            ScrollView.Hidden = true;
            if (noInternetView != null)
                noInternetView.Hidden = true;
            HideProgress();
            somethingWentWrongView.Hidden = false;
        }

        /// <summary>
        /// Same retry flow as TryAgainButtonClicked, except that this overlay is hidden first.
        /// </summary>
        async void SomethingWentWrongTryAgainButtonClicked(object sender, EventArgs e)
        {
            View.UserInteractionEnabled = false;
            ShowProgress(string.Empty);
            somethingWentWrongView.Hidden = true;

            if (Reachability.IsInternetConnectionAvailable())
            {
                await this.CallGetProfileApiAsync();
            }
            else
            {
                this.AddNoInternetView();
            }
            View.UserInteractionEnabled = true;
        }

        void SelectEmailNotificationCheckbox(bool select)
        {
            // The button's Selected flag is the only checkbox state kept in the code shown.
            sendEmailNotificationCheckboxButton.Selected = select;
        }

        void SelectInAppNotificationCheckbox(bool select)
        {
            sendInAppNotificationCheckboxButton.Selected = select;
        }

        partial void SendEmailNotificationButton_TouchUpInside(UIButton sender)
        {
            // Each tap inverts the current state: a selected box becomes unselected, and the
            // reverse.
            SelectEmailNotificationCheckbox(!sendEmailNotificationCheckboxButton.Selected);
        }

        partial void SendInAppNotificationButton_TouchUpInside(UIButton sender)
        {
            // Same toggle as the email checkbox, applied to the in-app notification button.
            SelectInAppNotificationCheckbox(!sendInAppNotificationCheckboxButton.Selected);
        }
    }
}
