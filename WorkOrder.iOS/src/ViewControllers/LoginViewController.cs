using System;
using System.CodeDom.Compiler;
using CoreGraphics;
using Foundation;
using UIKit;
using WorkOrder.iOS.Extensions;
using WorkOrder.iOS.Helpers;
using Thread = System.Threading.Thread;
using System.Threading;
using System.Net;
using System.Security.Claims;
using System.Linq;
using WorkOrder.Services;
using WorkOrder.Helpers;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;

namespace WorkOrder.iOS.ViewControllers
{
    [Register("LoginViewController")]
    public partial class LoginViewController : BaseViewController
    {
        public LoginViewController(IntPtr handle) : base(handle)
        {
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            SetTextFieldProperties();

            // Remove no internet view if there is internet
            if (noInternetView != null && Reachability.IsHostReachable(ConstantVariables.Url))
            {
                noInternetView.RemoveFromSuperview();
            }

            // If there's no internet and no view has been toggled then add the view
            if (Reachability.IsHostReachable(ConstantVariables.Url) == false && noInternetView == null)
            {
                AddNoInternetView();
            }
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            Analytics.TrackEvent("LoginVC");
        }

        private void LoaderCancelButtonClick(object sender, EventArgs e)
        {
            SetUpViewForUserInput();
        }

        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);
            CancellationTokenSource?.Cancel();
        }

        private void SetTextFieldProperties()
        {
            emailAddressTextField.AutocapitalizationType = UITextAutocapitalizationType.None;
            emailAddressTextField.AutocorrectionType = UITextAutocorrectionType.No;
            emailAddressTextField.KeyboardType = UIKeyboardType.EmailAddress;
            emailAddressTextField.AccessibilityIdentifier = "emailAddress";

            passwordTextField.AutocapitalizationType = UITextAutocapitalizationType.None;
            passwordTextField.AutocorrectionType = UITextAutocorrectionType.No;
            passwordTextField.SecureTextEntry = true;
            passwordTextField.AccessibilityIdentifier = "password";
            passwordTextField.ShouldReturn += textField =>
            {
                if (textField == passwordTextField)
                {
                    textField.ResignFirstResponder();
                    SignInButton_TouchUpInside(signInButton);
                }

                return true;
            };
        }

        //
        // Displayed when the a Http 500 arises - signifies a server issue. 
        //
        // Centres the view in the current area - aware of keyboard.

        private void AddSomethingWentWrongView()
        {
            // Get the NIB
            somethingWentWrongView = NSBundle.MainBundle.LoadNib("SomethingWentWrongView", this, null).GetItem<UIView>(0);

            // Set the background colour
            somethingWentWrongView.BackgroundColor = WorkOrderColors.White;

            // Apply the localization for the error label text
            somethingWentWrongView.ViewWithTag(ViewTags.Error).As<UILabel>().Text = I18N.SomethingWentWrong;

            // Attach a button event
            somethingWentWrongView.ViewWithTag(ViewTags.TryAgain).As<UIButton>().TouchUpInside += SomethingWentWrongTryAgainButtonClicked;

            // Need to calculate the position of the view again when the keyboard is up
            // http://stackoverflow.com/questions/20381736/the-frame-of-uiview-incorrect-when-app-is-in-landsacpe-mode
            var mainSize = UIScreen.MainScreen.Bounds.Size;
            var vwSize = somethingWentWrongView.Frame.Size;
            var point = new CGPoint((mainSize.Width - vwSize.Width) / 2, 50);

            somethingWentWrongView.Frame = new CGRect(point, somethingWentWrongView.Frame.Size);
            somethingWentWrongView.AccessibilityIdentifier = "somethingWentWrong";

            // Add the sub view. 
            View.Add(somethingWentWrongView);

            // Re-do layout. Animate this. 
            View.SetNeedsLayout();
            UIView.Animate(0.2f, () =>
            {
                View.LayoutIfNeeded();
            });
        }

        private async void SomethingWentWrongTryAgainButtonClicked(object sender, EventArgs e)
        {
            await Task.Run(() => Thread.Sleep(TimeSpan.FromMilliseconds(GlobalSettings.SimulateLongRunningDeviceOperationInMilliseconds)));
            SetUpViewForUserInput();
            ServerErrorSomethingWentWrong = false;
        }

        // Adds the no internet view
        // Centres the view in the current area - aware of keyboard  
        private void AddNoInternetView()
        {
            // Hides the sign in components 
            emailAddressTextField.Alpha = 0f;
            passwordTextField.Alpha = 0f;
            signInButton.Alpha = 0f;
            rememberMeButton.Alpha = 0f;
            rememberMeLabel.Alpha = 0f;
            forgotPasswordButton.Alpha = 0f;

            // Get the NIB
            noInternetView = NSBundle.MainBundle.LoadNib("NoInternetView", this, null).GetItem<UIView>(0);


            this.noInternetView.ViewWithTag(ViewTags.TryAgain).As<UIButton>().TouchUpInside += TryAgainButtonClicked;

            // Set the background colour
            noInternetView.BackgroundColor = WorkOrderColors.White;
            noInternetView.ViewWithTag(ViewTags.Error).As<UILabel>().Text = I18N.NoInternetError;
            // Need to calculate the position of the view again when the keyboard is up
            // http://stackoverflow.com/questions/20381736/the-frame-of-uiview-incorrect-when-app-is-in-landsacpe-mode
            var mainSize = UIScreen.MainScreen.Bounds.Size;
            var vwSize = noInternetView.Frame.Size;
            var point = new CGPoint((mainSize.Width - vwSize.Width) / 2, 50);

            noInternetView.Frame = new CGRect(point, noInternetView.Frame.Size);

            bool iphone5 = false;
            if (noInternetView.Frame.Width <= 320)
            {
                iphone5 = true;
            }

            // dont want to change the S after the 5 so set a bool
            // any resolution larger than 5 it will be false
            if (iphone5)
            {
                noInternetView.Frame = new CGRect(new CGPoint(((mainSize.Width - vwSize.Width) / 2), 100),
                    noInternetView.Frame.Size);
            }

            // Add the sub view. 
            View.Add(noInternetView);

            // Re-do layout. Animate this. 
            View.SetNeedsLayout();
            UIView.Animate(0.2f, () =>
            {
                View.LayoutIfNeeded();
            });
        }

        async void TryAgainButtonClicked(object sender, EventArgs e)
        {
            await Task.Run(() => Thread.Sleep(TimeSpan.FromMilliseconds(GlobalSettings.SimulateLongRunningDeviceOperationInMilliseconds)));
            if (Reachability.IsHostReachable(ConstantVariables.Url))
            {
                // Reset the view
                SetUpViewForUserInput();
            }
        }

        partial void SignInButton_TouchUpInside(UIButton sender)
        {
            _ = SignInAsync();
        }

        private async Task SignInAsync()
        {
            WasCancelled = false;

            var hasError = false;
            if (string.IsNullOrEmpty(emailAddressTextField.Text))
            {
                hasError = true;
                emailAddressTextField.BecomeFirstResponder();
                emailAddressTextField.Display(Status.Error, I18N.ConfimEmailAddress);
            }

            if (string.IsNullOrEmpty(passwordTextField.Text))
            {
                hasError = true;
                passwordTextField.BecomeFirstResponder();
                passwordTextField.Display(Status.Error, I18N.ConfirmPasswordError);
            }

            if (hasError)
                return;

            bool okToParse = Reachability.IsHostReachable(ConstantVariables.Url);
            String Token;

            if (okToParse)
            {
                CancellationTokenSource?.Cancel();
                CancellationTokenSource = new CancellationTokenSource();

                // Get token:

                IRestResult<String> restResult = await AppDelegate.LoginManager.CreateLogin(emailAddressTextField.Text, passwordTextField.Text, CancellationTokenSource);
                // get the response message from the api
                Token = restResult.Data;

                var statusCode = (HttpStatusCode)restResult.StatusCode;

                switch (statusCode)
                {
                    case HttpStatusCode.OK:
                        var userClaims = JwtCracker.DecodeJwt(Token);

                        var userProfileId = userClaims.First(claim => claim.Type == "nameid");
                        AppDelegate.SharedPreferences.NameId = userProfileId.Value;

                        // Store the token where the core's calls read it
                        AppSecurity.Token = Token;
                        AppDelegate.SharedPreferences.JwtToken = Token;
                        AppDelegate.SharedPreferences.CompanyId = userClaims.First(claim => claim.Type == "company_id").Value;
                        AppDelegate.SharedPreferences.CreatorName = userClaims.First(claim => claim.Type == "given_name").Value;
                        AppDelegate.SharedPreferences.CreatorEmail = userClaims.First(claim => claim.Type == "email").Value;
                        AppDelegate.SharedPreferences.Role = userClaims.First(claim => claim.Type == "role").Value;
                        var profile = await AppDelegate.LoginManager.GetProfile(userProfileId.Value, CancellationTokenSource);
                        AppDelegate.SharedPreferences.TimeZoneOffSet = profile.Data?.TimeZoneOffset;
                        var needsPasswordReset = await AppDelegate.LoginManager.CheckUserNeedPasswordReset(CancellationTokenSource);
                        AppDelegate.SharedPreferences.RememberMe = rememberMeButton.Selected && !needsPasswordReset.Data;

                        // Perform the segue
                        this.SafelyDispatchOnUIThread(() =>
                        {
                            PerformSegue(needsPasswordReset.Data ? "ChangePassword" : "Home", this);
                            ActivityIndicator.HideHud();
                        });
                        break;
                    case HttpStatusCode.Unauthorized:
                    case HttpStatusCode.BadRequest:
                        SetUpViewForUserInput();
                        // Show the user an error :-)
                        this.SafelyDispatchOnUIThread(() => ActivityIndicator.ShowSuccessWithStatus(I18N.LoginUnauthorizedError, maskType: ActivityIndicator.MaskType.Black));
                        break;
                    default:
                        ServerErrorSomethingWentWrong = true;
                        AddSomethingWentWrongView();
                        break;
                }
                return;

            }

            ActivityIndicator.ShowErrorWithStatus(I18N.CheckNetworkConnection);
            SetUpViewForUserInput();
        }

        /// <summary>
        /// A user wants their password
        /// </summary>
        /// <param name="sender"></param>
        partial void ForgotPasswordButton_TouchUpInside(UIButton sender)
        {
            Analytics.TrackEvent("ForgotPasswordBtn");
            // Do not setup
            if (emailAddressTextField.Text == null)
            {
                ActivityIndicator.ShowErrorWithStatus(I18N.ConfimEmailAddress);
                return;
            }

            if (emailAddressTextField.Text == string.Empty)
            {
                ActivityIndicator.ShowErrorWithStatus(I18N.ConfimEmailAddress);
                return;
            }

            PerformSegue("ForgotPassword", this);
        }

        partial void RememberMeButton_TouchUpInside(UIButton sender)
        {
            sender.Selected = !sender.Selected;
        }

        #region [Properties]
        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        WorkOrder.iOS.Controls.FloatLabeledTextField emailAddressTextField { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIButton forgotPasswordButton { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        WorkOrder.iOS.Controls.FloatLabeledTextField passwordTextField { get; set; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIButton rememberMeButton { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UILabel rememberMeLabel { get; set; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIButton signInButton { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UILabel workOrderLabel { get; set; }


        UIView noInternetView;
        UIView somethingWentWrongView;
        bool ServerErrorSomethingWentWrong;
        #endregion

        /// <summary>
        /// Shows the sign-in fields again and takes away the no-internet and something-went-wrong
        /// views.
        /// </summary>
        void SetUpViewForUserInput()
        {
            InvokeOnMainThread(() =>
            {
                emailAddressTextField.Alpha = 1f;
                passwordTextField.Alpha = 1f;
                signInButton.Alpha = 1f;
                rememberMeButton.Alpha = 1f;
                rememberMeLabel.Alpha = 1f;
                forgotPasswordButton.Alpha = 1f;
                noInternetView?.RemoveFromSuperview();
                noInternetView = null;
                somethingWentWrongView?.RemoveFromSuperview();
                somethingWentWrongView = null;
            });
        }

        [Action("ForgotPasswordButton_TouchUpInside:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void ForgotPasswordButton_TouchUpInside(UIKit.UIButton sender);

        [Action("RememberMeButton_TouchUpInside:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void RememberMeButton_TouchUpInside(UIKit.UIButton sender);

        [Action("SignInButton_TouchUpInside:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void SignInButton_TouchUpInside(UIKit.UIButton sender);

        void ReleaseDesignerOutlets()
        {
            if (emailAddressTextField != null)
            {
                emailAddressTextField.Dispose();
                emailAddressTextField = null;
            }

            if (forgotPasswordButton != null)
            {
                forgotPasswordButton.Dispose();
                forgotPasswordButton = null;
            }

            if (passwordTextField != null)
            {
                passwordTextField.Dispose();
                passwordTextField = null;
            }

            if (rememberMeButton != null)
            {
                rememberMeButton.Dispose();
                rememberMeButton = null;
            }

            if (rememberMeLabel != null)
            {
                rememberMeLabel.Dispose();
                rememberMeLabel = null;
            }

            if (rememberMeButton != null)
            {
                rememberMeButton.Dispose();
                rememberMeButton = null;
            }

            if (signInButton != null)
            {
                signInButton.Dispose();
                signInButton = null;
            }

            if (workOrderLabel != null)
            {
                workOrderLabel.Dispose();
                workOrderLabel = null;
            }
        }
    }
}
