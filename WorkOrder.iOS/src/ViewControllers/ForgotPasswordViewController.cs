/*
 * Runs the forgot-password screen: it checks the typed email address and the connection, then asks
 * AppDelegate.LoginManager to send a reset link. On success, the form is swapped for a
 * confirmation view through ShowSuccessView. A 400 response puts the server message on the email
 * field. Any other failure shows a full-screen error overlay, and a missing connection shows a
 * full-screen offline overlay.
 */
using System;
using System.Threading.Tasks;
using Foundation;
using UIKit;
using WorkOrder.Business;
using WorkOrder.iOS.Helpers;
using WorkOrder.Models.ServerResponses;
using WorkOrder.Service;
using WorkOrder.Helpers;

namespace WorkOrder.iOS.ViewControllers
{
    [Register("ForgotPasswordViewController")]
    public partial class ForgotPasswordViewController : BaseViewController
    {
        /// <summary>
        /// Full-screen overlays created in ViewDidLoad and shown by SubmitAsync.
        /// </summary>
        private UIView noInternetView;
        private UIView somethingWentWrongView;

        private const string successButtonText = "Return to Sign In";

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Shows the form and hides the confirmation first. The overlays are added afterwards,
            // so they are the last subviews of View and sit on top of the form when shown.
            ShowSuccessView(false);
            AddNoInternetView();
            AddSomethingWentWrongView();
            // Try again takes the overlays away once the device is online.
            ExecutionBlock = () =>
            {
                noInternetView.Hidden = true;
                somethingWentWrongView.Hidden = true;
            };
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
        }

        private void LoaderCancelButtonClick(object sender, EventArgs e)
        {
            GoBack();
        }

        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);
        }

        /// <summary>
        /// True hides every form element and shows the confirmation elements; false does the
        /// reverse.
        /// </summary>
        private void ShowSuccessView(bool isSuccess)
        {
            /* Hiding/Showing fFor Forget Password */
            forgotPasswordLabel.Hidden = isSuccess;
            resetPasswordDescriptionLabel.Hidden = isSuccess;
            emailAddressImage.Hidden = isSuccess;
            emailAddressTextField.Hidden = isSuccess;
            submitButton.Hidden = isSuccess;
            // The back button stays visible on both views, so the user can always return to sign in.
            backButton.Hidden = false;

            /* Hiding/Showing fFor Forgot Password Confirmation*/
            successImage.Hidden = !isSuccess;
            resetPasswordLabel.Hidden = !isSuccess;
            verificationLinkSentLabel.Hidden = !isSuccess;

        }

        private void AddSomethingWentWrongView()
        {
            somethingWentWrongView = new UIView();
            // Covers the whole screen with a white background, so the form underneath is hidden
            // while the overlay shows.
            somethingWentWrongView.Frame = new CoreGraphics.CGRect(0, 0, ScreenSize.Width, ScreenSize.Height);
            somethingWentWrongView.Hidden = true;
            somethingWentWrongView.BackgroundColor = StyleThemes.WhiteBackgroundColor;

            UIButton tryAgainBtn = new UIButton();
            tryAgainBtn.BackgroundColor = UIColor.FromRGB(0, 192, 213);
            tryAgainBtn.SetTitle("Try Again", UIControlState.Normal);
            tryAgainBtn.SetTitleColor(UIColor.White, UIControlState.Normal);
            tryAgainBtn.Font = UIFont.FromName("Avenir Next Demi Bold", 14f);
            tryAgainBtn.SizeToFit();
            // Places the button 50 points above the bottom. For example, on a screen 812 high, y =
            // 812 - 102 = 710.
            tryAgainBtn.Frame = new CoreGraphics.CGRect((ScreenSize.Width / 2) - 110, somethingWentWrongView.Frame.Height - 52 - 50, 220, 52);
            tryAgainBtn.TouchUpInside += SomethingWentWrongTryAgainButtonClicked;

            UITextView somethingWentWrongLabel = StyleThemes.EnableTextStylesInUILabel("Whoops! Something went wrong and we’re having difficulty with your password reset request. Please check your connection and try again.", "Avenir Next", 16, "#3F3F3F", UITextAlignment.Center);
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
            // The returned value is not used here; both overlays are hidden by ExecutionBlock.
            CheckInternetConnection();
        }

        private void AddNoInternetView()
        {
            noInternetView = new UIView();
            // Full screen, unlike the activity log overlays, which start below topView.
            noInternetView.Frame = new CoreGraphics.CGRect(0, 0, ScreenSize.Width, ScreenSize.Height);
            noInternetView.Hidden = true;
            noInternetView.BackgroundColor = StyleThemes.WhiteBackgroundColor;

            UIButton tryAgainBtn = new UIButton();
            tryAgainBtn.BackgroundColor = UIColor.FromRGB(0, 192, 213);
            tryAgainBtn.SetTitle("Try Again", UIControlState.Normal);
            tryAgainBtn.SetTitleColor(UIColor.White, UIControlState.Normal);
            tryAgainBtn.Font = UIFont.FromName("Avenir Next Demi Bold", 14f);
            tryAgainBtn.SizeToFit();
            tryAgainBtn.Frame = new CoreGraphics.CGRect((ScreenSize.Width / 2) - 110, noInternetView.Frame.Height - 52 - 50, 220, 52);
            tryAgainBtn.TouchUpInside += TryAgainButtonClicked;

            UITextView noInternetLabel = StyleThemes.EnableTextStylesInUILabel("Whoops! Looks like you’re not connected to the internet. Please check your connection and try again.", "Avenir Next", 16, "#3F3F3F", UITextAlignment.Center);
            noInternetLabel.Frame = new CoreGraphics.CGRect((ScreenSize.Width / 2) - 120, tryAgainBtn.Frame.Y - 170, 240, 140);
            noInternetLabel.Editable = false;
            noInternetLabel.ScrollEnabled = false;
            noInternetLabel.UserInteractionEnabled = true;

            UIImageView noInternetImage = new UIImageView();
            noInternetImage.Image = UIImage.FromBundle("NoInternet");
            noInternetImage.Frame = new CoreGraphics.CGRect((ScreenSize.Width / 2) - (noInternetImage.Image.CGImage.Width / 2), noInternetLabel.Frame.Y - noInternetImage.Image.CGImage.Height - 5, noInternetImage.Image.CGImage.Width, noInternetImage.Image.CGImage.Height);

            noInternetView.Add(noInternetImage);
            noInternetView.Add(noInternetLabel);
            noInternetView.Add(tryAgainBtn);

            View.Add(noInternetView);
        }

        private async void TryAgainButtonClicked(object sender, EventArgs e)
        {
            CheckInternetConnection();
        }

        partial void BackButton_TouchUpInside(UIButton sender)
        {
            GoBack();
        }

        partial void SubmitButton_TouchUpInside(UIButton sender)
        {
            // The task is discarded, so the touch handler returns at once while the request runs.
            _ = SubmitAsync();
        }

        /// <summary>
        /// Asks the server to mail a reset link to the address typed, then shows the confirmation.
        /// </summary>
        private async Task SubmitAsync()
        {
            string message;
            // Null text is checked as an empty string. On failure the message is shown on the
            // field and no request is sent.
            if (!Validations.TryValidateEmail(emailAddressTextField.Text ?? string.Empty, out message))
            {
                emailAddressTextField.Display(Status.Error, message);
                return;
            }

            // Offline: shows the overlay and sends nothing.
            if (!CheckInternetConnection())
            {
                noInternetView.Hidden = false;
                return;
            }

            // SaveChanges(false) before the request and SaveChanges(true) after it bracket the
            // call; the second call runs whatever the result.
            SaveChanges(false);
            // The address is trimmed before sending, while validation checked the untrimmed text.
            var result = await AppDelegate.LoginManager.ForgotPassword(emailAddressTextField.Text.Trim(), CancellationTokenSource);
            SaveChanges(true);
            if (result.IsSuccess)
            {
                // The confirmation label shows the text the server returned.
                verificationLinkSentLabel.Text = result.Data;
                ShowSuccessView(true);
            }
            else if (result.StatusCode == 400)
            {
                // Strips bracket-and-quote wrapping from the message. For example, ["Email not
                // found"] becomes Email not found.
                emailAddressTextField.Display(Status.Error, result.Message.Replace("[\"", string.Empty).Replace("\"]", string.Empty));
            }
            else
            {
                // Any failure other than 400 shows the full-screen error overlay.
                somethingWentWrongView.Hidden = false;
            }
        }
    }
}
