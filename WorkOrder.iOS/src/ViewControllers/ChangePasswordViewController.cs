/*
 * Validates a password change from three text fields and submits it, then routes the user or shows
 * an error. The save button starts SaveChangesAsync, which checks the fields locally and then
 * checks connectivity. It then asks the login manager whether a reset is required, and that answer
 * picks both the server call and where the user goes afterwards. Errors appear inline on a field,
 * as an alert for a 400 response, or as a full-screen overlay in the parent controller's view.
 * Each overlay has a try-again handler that checks connectivity again.
 */
using System;
using System.Threading.Tasks;
using System.Timers;
using Foundation;
using Microsoft.AppCenter.Analytics;
using UIKit;
using WorkOrder.Helpers;
using WorkOrder.iOS.Helpers;
using WorkOrder.iOS.Extensions;
using WorkOrder.Models;
using WorkOrder.Services;
using WorkOrder.Constants;
using WorkOrder.Resources;
using WorkOrder.ViewModel.ViewModels;

namespace WorkOrder.iOS.ViewControllers
{
    public partial class ChangePasswordViewController : BaseViewController
    {
        /// <summary>
        /// Both overlays stay null until first needed and are then reused, so each try-again
        /// handler is attached to its button only once.
        /// </summary>
        UIView noInternetView;
        UIView somethingWentWrongView;

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            ViewHelpers.AdjustStatusBarSetting(ParentViewController);
            Analytics.TrackEvent("Screen ChangePasswordViewController");
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
        }

        void LoaderCancelButtonClick(object sender, EventArgs e)
        {
        }

        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);
        }

        /// <summary>
        /// The overlay is created once and reused. It goes into the parent controller's view at
        /// index 3, not into this controller's own view.
        /// </summary>
        void AddSomethingWentWrongView()
        {
            if (somethingWentWrongView == null)
            {
                somethingWentWrongView = new UIView(UIScreen.MainScreen.Bounds);
                var somethingWentWrongloader = NewLoaderManager.Create();
                var tryAgainButton = new UIButton();
                tryAgainButton.TouchUpInside += SomethingWentWrongTryAgainButtonClicked;
                tryAgainButton.AddBlurLoader(somethingWentWrongView, somethingWentWrongloader);
            }
            // Each call puts the overlay at position 3 among the parent's subviews. Reinserting an
            // overlay that is already shown moves it rather than adding a second copy.
            ParentViewController.View.InsertSubview(somethingWentWrongView, 3);
            NewLoaderManager.GifAnimation(somethingWentWrongView);
        }

        /// <summary>
        /// When offline, this waits 500 ms, then shows the no-internet overlay instead. When
        /// online, it removes this overlay and waits 2 s before returning.
        /// </summary>
        async void SomethingWentWrongTryAgainButtonClicked(object sender, EventArgs e)
        {
            if (Reachability.IsInternetConnectionAvailable() == false)
            {
                await Task.Delay(500);
                // The overlay is added through InvokeOnMainThread because UIKit views must be
                // changed on the main thread.
                InvokeOnMainThread(AddNoInternetView);
            }
            else
            {
                // On success only the overlay is removed. Nothing is reloaded, and the later delay
                // has no visible effect.
                NewLoaderManager.RemoveSubViewwWithLoader(somethingWentWrongView);
                await Task.Delay(2000);
            }
        }

        void AddNoInternetView()
        {
            if (noInternetView == null)
            {
                noInternetView = new UIView(UIScreen.MainScreen.Bounds);
                var nointernetview = NewLoaderManager.Create();
                var tryAgainButton = new UIButton();
                tryAgainButton.TouchUpInside += TryAgainButtonClicked;
                tryAgainButton.AddBlurLoader(noInternetView, nointernetview);
            }
            ParentViewController.View.InsertSubview(noInternetView, 3);
            NewLoaderManager.GifAnimation(noInternetView);
        }

        /// <summary>
        /// Each offline tap shows the overlay again after 500 ms, so it stays up until a tap finds
        /// a connection.
        /// </summary>
        async void TryAgainButtonClicked(object sender, EventArgs e)
        {
            if (Reachability.IsInternetConnectionAvailable() == false)
            {
                await Task.Delay(500);
                InvokeOnMainThread(AddNoInternetView);
            }
            else
            {
                NewLoaderManager.RemoveSubViewwWithLoader(noInternetView);
                await Task.Delay(2000);
            }
        }

        partial void BackButton_TouchUpInside(UIButton sender)
        {
            GoBack();
        }

        partial void SaveChangesButton_TouchUpInside(UIButton sender)
        {
            // The task is discarded, so the button handler returns at once while the save runs on.
            _ = SaveChangesAsync();
        }

        /// <summary>
        /// Sends the new password: a user whom the server asks to set one (after signing in with a
        /// given password) sets it without the current one and goes on to Home; the others give
        /// the current one and go back.
        /// </summary>
        async Task SaveChangesAsync()
        {
            string message;
            // The checks stop at the first failure and mark only that field. For example, an empty
            // current password is reported even when the new password is also invalid.
            if (string.IsNullOrEmpty(CurrentPasswordTextField.Text))
            {
                CurrentPasswordTextField.Display(Status.Error, Messages.ValidationAlert.EmptyPasswordMessage);
                return;
            }
            if (!Validations.TryValidateResetPassword(NewPasswordTextField.Text, out message))
            {
                NewPasswordTextField.Display(Status.Error, message);
                return;
            }
            // This is an exact, case-sensitive string comparison, so "Abc1" and "abc1" count as
            // different.
            if (NewPasswordTextField.Text != ConfirmPasswordTextField.Text)
            {
                ConfirmPasswordTextField.Display(Status.Error, Messages.ValidationAlert.PasswordNotSameMessage);
                return;
            }
            // Connectivity is checked only after the local checks pass, so field errors still show
            // while offline.
            if (!Reachability.IsInternetConnectionAvailable())
            {
                AddNoInternetView();
                return;
            }

            SaveChanges(false);
            // The Data flag from this call is used twice: here to choose the server call, and
            // later to choose the route.
            var needsPasswordReset = await AppDelegate.LoginManager.CheckUserNeedPasswordReset(CancellationTokenSource);
            var result = needsPasswordReset.Data
                ? await AppDelegate.LoginManager.ChangeResetPassword(NewPasswordTextField.Text, CancellationTokenSource)
                : await AppDelegate.LoginManager.ChangePassword(CurrentPasswordTextField.Text, NewPasswordTextField.Text, CancellationTokenSource);
            SaveChanges(true);
            // A 400 response shows its message with the surrounding bracket-and-quote markers
            // removed. For example, ["Too short"] is shown as Too short.
            if (result.StatusCode == 400)
            {
                UIAlertHelpers.ShowAlertWithOk(this, ValidationMessagesiOS.WarningMessage, result.Message.Replace("[\"", string.Empty).Replace("\"]", string.Empty));
                return;
            }
            // Any other failure shows the something-went-wrong overlay instead of an alert.
            if (!result.IsSuccess)
            {
                AddSomethingWentWrongView();
                return;
            }
            if (needsPasswordReset.Data)
            {
                PerformSegue("Home", this);
                return;
            }
            // The navigation controller is captured before GoBack, so the confirmation shows on
            // whichever controller is on top afterwards. If there is none, it falls back to this
            // controller.
            var navigationController = NavigationController;
            GoBack();
            UIAlertHelpers.ShowAlertWithOk(navigationController?.TopViewController ?? this, Strings.PasswordChangedLabel, null);
        }
    }
}
