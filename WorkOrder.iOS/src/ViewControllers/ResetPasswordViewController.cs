using System;
using WorkOrder.iOS.Controls;
using WorkOrder.Resources;
using UIKit;
using Microsoft.AppCenter.Crashes;
using WorkOrder.Services;
using WorkOrder.Models;
using WorkOrder.iOS.Extensions;
using WorkOrder.iOS.Helpers;

namespace WorkOrder.iOS.ViewControllers
{
    [Foundation.Register("ResetPasswordViewController")]
    public class ResetPasswordViewController : BaseViewController
    {
        /// <summary>
        /// The No Internet view
        /// </summary>
        UIView noInternetView;

        /// <summary>
        /// The title of the success button
        /// </summary>
        private const string successButtonText = "Sign In";

        /// <summary>
        /// The _key
        /// </summary>
        string _key;
        /// <summary>
        /// The _secret
        /// </summary>
        string _secret;
        /// <summary>
        /// The is reset by email
        /// </summary>
        bool _isResetByEmail;

        //Label to show success message around reset password
        UILabel _successLabel;

        //Success image
        UIImageView _imageView;

        //Container view
        UIView _nonPasswordChangeContainerView;

        //Change password view's icon
        UIImageView _imageViewPasswordChange;

        //Change password view's icon's label
        UILabel _labelPasswordChange;

        //Change password button
        UIImageView _imageViewChangePassword;

        //Change password button
        UILabel _labelChangePassword;

        //Container view
        UIView _containerView;


        //Button
        UIButton _buttonSuccess;

        /// <summary>
        /// Sets the key.
        /// </summary>
        /// <value>The key.</value>
        public string Key { set { _key = value; } }
        /// <summary>
        /// Sets the secret.
        /// </summary>
        /// <value>The secret.</value>
        public string Secret { set { _secret = value; } }
        /// <summary>
        /// Sets a value indicating whether this instance is reset by email.
        /// </summary>
        /// <value><c>true</c> if this instance is reset by email; otherwise, <c>false</c>.</value>
        public bool IsResetByEmail { set { _isResetByEmail = value; } }

        /// <summary>
        /// The something went wrong view
        /// </summary>
        private UIView somethingWentWrongView;

        /// <summary>
        /// Views the did load.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            newPasswordTextField.NextResponderField = confirmPasswordTextField;

            confirmPasswordTextField.RunOnReturn(() => PerformResetPasswordByEmailAsync());
            passwordUnderlineView.SetGradientLayerWithColors();
            resetPasswordUnderlineView.SetGradientLayerWithColors();
        }

        /// <summary>
        /// Views the will appear.
        /// </summary>
        /// <param name="animated">if set to <c>true</c> [animated].</param>
        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
        }

        //Navigation button method
        private void LoaderCancelButtonClick(object sender, EventArgs e)
        {
                NavigationController?.PopViewController(true);

        }

        /// <summary>
        /// Views the will disappear.
        /// </summary>
        /// <param name="animated">if set to <c>true</c> [animated].</param>
        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);
        }

        /// <summary>
        /// Shows the reset password success view.
        /// </summary>
        /// <param name="isSuccess">If set to <c>true</c> is success.</param>
        private void ShowSuccessView(bool isSuccess)
        {
            _imageView = new UIImageView();
            _imageView.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddSubview(_imageView);
            _imageView.AddConstraint(NSLayoutConstraint.Create(_imageView, NSLayoutAttribute.Width, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1.0f, 100));
            _imageView.AddConstraint(NSLayoutConstraint.Create(_imageView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1.0f, 100));
            View.AddConstraint(NSLayoutConstraint.Create(_imageView, NSLayoutAttribute.CenterX, NSLayoutRelation.Equal, View, NSLayoutAttribute.CenterX, 1.0f, 0));
            View.AddConstraint(NSLayoutConstraint.Create(_imageView, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, View, NSLayoutAttribute.CenterY, 1.0f, -40));

            if (isSuccess)
            {
                _imageView.Image = UIImage.FromBundle("ic_success");
            }
            else
            {
                _imageView.Image  = UIImage.FromBundle("ic_error");
            }

            _nonPasswordChangeContainerView = new UIView()
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                BackgroundColor = UIColor.White,
                UserInteractionEnabled = true,
                Layer = {
                    ShadowRadius = 5,
                    ShadowColor = UIColor.FromRGB(76, 85, 109).CGColor,
                    CornerRadius = 5,
                    ShadowOffset = new CoreGraphics.CGSize(0, 3),
                    ShadowOpacity = 0.2f
                }
            };

            _labelPasswordChange = new UILabel()
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                Font = UIFont.FromName(AppFonts.RobotoRegular, 18f),
                TextColor = UIColor.Black
            };

            _labelChangePassword = new UILabel()
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                Font = UIFont.FromName(AppFonts.RobotoRegular, 18f),
                TextColor = UIColor.White
            };

            this._nonPasswordChangeContainerView.AddSubview(_labelPasswordChange);

            if (isSuccess)
            {
                _nonPasswordChangeContainerView.AddSubview(_labelChangePassword);
            }

            _imageViewPasswordChange = new UIImageView()
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                Image = UIImage.FromBundle("TypeImage")
            };

            _imageViewChangePassword = new UIImageView()
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                Image = UIImage.FromBundle("ic_link")
            };

            _containerView = new UIView()
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                BackgroundColor = UIColor.FromRGB(0, 153, 255)
            };

           

            this._nonPasswordChangeContainerView.AddSubview(_imageViewChangePassword);
            this._nonPasswordChangeContainerView.AddSubview(_imageViewPasswordChange);
            this._nonPasswordChangeContainerView.AddSubview(_containerView);

            View.AddSubview(_nonPasswordChangeContainerView);

            // constraint for _imageViewPasswordChange

            _nonPasswordChangeContainerView.AddConstraint(NSLayoutConstraint.Create(_imageViewPasswordChange, NSLayoutAttribute.Height, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1.0f, 24));
            _nonPasswordChangeContainerView.AddConstraint(NSLayoutConstraint.Create(_imageViewPasswordChange, NSLayoutAttribute.Left, NSLayoutRelation.Equal, _nonPasswordChangeContainerView, NSLayoutAttribute.Left, 1.0f, 15));
            _nonPasswordChangeContainerView.AddConstraint(NSLayoutConstraint.Create(_imageViewPasswordChange, NSLayoutAttribute.Width, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1.0f, 24));
            _nonPasswordChangeContainerView.AddConstraint(NSLayoutConstraint.Create(_imageViewPasswordChange, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, _nonPasswordChangeContainerView, NSLayoutAttribute.CenterY, 1.0f, 0));

            // constraint for  _imageViewChangePassword

            _nonPasswordChangeContainerView.AddConstraint(NSLayoutConstraint.Create(_imageViewChangePassword, NSLayoutAttribute.Height, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1.0f, 24));
            _nonPasswordChangeContainerView.AddConstraint(NSLayoutConstraint.Create(_imageViewChangePassword, NSLayoutAttribute.Width, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1.0f, 24));
            _nonPasswordChangeContainerView.AddConstraint(NSLayoutConstraint.Create(_imageViewChangePassword, NSLayoutAttribute.Right, NSLayoutRelation.Equal, _nonPasswordChangeContainerView, NSLayoutAttribute.Right, 1.0f, -15));
            _nonPasswordChangeContainerView.AddConstraint(NSLayoutConstraint.Create(_imageViewChangePassword, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, _nonPasswordChangeContainerView, NSLayoutAttribute.CenterY, 1.0f, 0));

            // constraint for password change label

            _nonPasswordChangeContainerView.AddConstraint(NSLayoutConstraint.Create(_labelPasswordChange, NSLayoutAttribute.Height, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1.0f, 24));
            _nonPasswordChangeContainerView.AddConstraint(NSLayoutConstraint.Create(_labelPasswordChange, NSLayoutAttribute.Left, NSLayoutRelation.Equal, _imageViewPasswordChange, NSLayoutAttribute.Right, 1.0f, 10));
            _nonPasswordChangeContainerView.AddConstraint(NSLayoutConstraint.Create(_labelPasswordChange, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, _nonPasswordChangeContainerView, NSLayoutAttribute.CenterY, 1.0f, 0));

            // constraint for change password label

            _nonPasswordChangeContainerView.AddConstraint(NSLayoutConstraint.Create(_labelChangePassword, NSLayoutAttribute.Height, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1.0f, 24));
            _nonPasswordChangeContainerView.AddConstraint(NSLayoutConstraint.Create(_labelChangePassword, NSLayoutAttribute.Right, NSLayoutRelation.Equal, _imageViewChangePassword, NSLayoutAttribute.Left, 1.0f, -10));

            _nonPasswordChangeContainerView.AddConstraint(NSLayoutConstraint.Create(_labelChangePassword, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, _nonPasswordChangeContainerView, NSLayoutAttribute.CenterY, 1.0f, 0));

            // constraint for nonPasswordChangeview

            View.AddConstraint(NSLayoutConstraint.Create(_nonPasswordChangeContainerView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _imageView, NSLayoutAttribute.Bottom, 1.0f, 50));
            View.AddConstraint(NSLayoutConstraint.Create(_nonPasswordChangeContainerView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, View, NSLayoutAttribute.Right, 1.0f, -20));
            View.AddConstraint(NSLayoutConstraint.Create(_nonPasswordChangeContainerView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, View, NSLayoutAttribute.Left, 1.0f, 20));
            View.AddConstraint(NSLayoutConstraint.Create(_nonPasswordChangeContainerView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1.0f, 60));


            _labelPasswordChange.Text = isSuccess ? Strings.PasswordChangedLabel : Strings.PasswordNotChangedLabel;

            //Button
            if (!isSuccess)
            {
                return;
            }

            _buttonSuccess = new UIButton();
            _buttonSuccess.TranslatesAutoresizingMaskIntoConstraints = false;
            _buttonSuccess.SetTitle(successButtonText, UIControlState.Normal);
            _buttonSuccess.SetTitleColor(UIColor.White, UIControlState.Normal);
            _buttonSuccess.Font = UIFont.FromName(AppFonts.RobotoBold, 16f);

            _buttonSuccess.TouchUpInside += delegate
            {
               

                NavigationController.PopViewController(true);
            };

            View.AddSubview(_buttonSuccess);

            //View constraints
            View.AddConstraint(NSLayoutConstraint.Create(_buttonSuccess, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, View, NSLayoutAttribute.Bottom, 1.0f, -32));
            View.AddConstraint(NSLayoutConstraint.Create(_buttonSuccess, NSLayoutAttribute.Right, NSLayoutRelation.Equal, View, NSLayoutAttribute.Right, 1.0f, -32));
            View.AddConstraint(NSLayoutConstraint.Create(_buttonSuccess, NSLayoutAttribute.Height, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1.0f, 50));
        }

        /// <summary>
        /// Performs the reset password by email asynchronous.
        /// </summary>
        private async void PerformResetPasswordByEmailAsync()
        {
            if (IsLoading)
            {
                return;
            }
            string newPassword = newPasswordTextField.Text.Trim();
            string confirmPassword = confirmPasswordTextField.Text.Trim();
            if (string.IsNullOrEmpty(newPassword))
            {
                UIAlertHelpers.ShowAlertWithOk(this, ValidationMessagesiOS.WarningMessage, ValidationMessagesiOS.EnterValidNewPassword);
                return;
            }
            if (string.IsNullOrEmpty(confirmPassword))
            {
                UIAlertHelpers.ShowAlertWithOk(this, ValidationMessagesiOS.WarningMessage, ValidationMessagesiOS.EnterValidConfirmPassword);
                return;
            }
            if (newPassword.Length < PasswordConstraints.MinimumCharactersForPassword ||
                newPassword.Length > PasswordConstraints.MaximumCharactersForPassword ||
                !RegExpression.ValidatePassworddWithUpperCase(newPassword))
            {
                string strErrorMessage = ValidationMessagesiOS.InValidPasswordMessage;
                UIAlertHelpers.ShowAlertWithOk(this, ValidationMessagesiOS.WarningMessage, strErrorMessage);
                return;
            }
            if (confirmPassword.Length < PasswordConstraints.MinimumCharactersForConfirmPassword ||
                confirmPassword.Length > PasswordConstraints.MaximumCharactersForPassword ||
               !RegExpression.ValidatePassworddWithUpperCase(confirmPassword))
            {
                string strErrorMessage = ValidationMessagesiOS.InValidConfirmPasswordMessage;
                UIAlertHelpers.ShowAlertWithOk(this, ValidationMessagesiOS.WarningMessage, strErrorMessage);
                return;
            }
            if (newPassword != confirmPassword)
            {
                UIAlertHelpers.ShowAlertWithOk(this, ValidationMessagesiOS.WarningMessage, ValidationMessagesiOS.PasswordMismatch);
                return;
            }
            bool canCallApi = Reachability.IsInternetConnectionAvailable();
            if (!canCallApi)
            {
                AddNoInternetView();
                return;
            }
            ProfileApiModel request = new ProfileApiModel
            {
                Key = _isResetByEmail ? null : _key,
                Password = newPassword,
                Secret = _isResetByEmail ? _key : _secret,
                AddPassword = _isResetByEmail,
                ConfirmPassword = confirmPassword
            };
            SaveChanges(false);
            IRestResult<string> response = await AppDelegate.LoginManager.ResetPassword(request.Key, request.Secret, request.Password);
            SaveChanges(true);
            if (response.IsSuccess)
            {
                if (!_isResetByEmail)
                {
                    ShowSuccessView(true);
                    return;
                }

                NavigationController.PopViewController(true);
                return;
            }
            ShowSuccessView(false);
        }

        /// <summary>
        /// Adds the something went wrong view.
        /// </summary>
        private void AddSomethingWentWrongView()
        {
            somethingWentWrongView = AlertViewWithMsgAndImage(Strings.NetworkErrorTitle, Strings.GeneralAlertMessage,
                Strings.TryAgainLabelText, SomethingWentWrongTryAgainButtonClicked);
        }

        async void SomethingWentWrongTryAgainButtonClicked(object sender, EventArgs e)
        {
            somethingWentWrongView.RemoveFromSuperview();
            var canCallApi = Reachability.IsInternetConnectionAvailable();
            if (canCallApi)
            {
                PerformResetPasswordByEmailAsync();
            }
            else
            {
                bool noInternet = !Reachability.IsInternetConnectionAvailable();
                if (noInternet)
                {
                    AddNoInternetView();
                }
                else
                {
                    AddSomethingWentWrongView();
                }
            }
        }

        /// <summary>
        /// Adds the No Internet view.
        /// </summary>
        private void AddNoInternetView()
        {
            noInternetView = AlertViewWithMsgAndImage(Strings.NoInternetTitle, Strings.NoInternetMessage, Strings.InternetErrorText,
                TryAgainButtonClicked);
        }

        async void TryAgainButtonClicked(object sender, EventArgs e)
        {
            noInternetView.RemoveFromSuperview();
            var canCallApi = Reachability.IsInternetConnectionAvailable();
            if (canCallApi)
            {
                PerformResetPasswordByEmailAsync();
            }
            else
            {
                bool validAnswer = !Reachability.IsInternetConnectionAvailable();
                if (validAnswer)
                {
                    AddNoInternetView();
                }
                else
                {
                    AddSomethingWentWrongView();
                }
            }
        }

        [Foundation.Outlet]
        [System.CodeDom.Compiler.GeneratedCode("iOS Designer", "1.0")]
        FloatLabeledTextField confirmPasswordTextField { get; set; }

        [Foundation.Outlet]
        [System.CodeDom.Compiler.GeneratedCode("iOS Designer", "1.0")]
        FloatLabeledTextField newPasswordTextField { get; set; }

        [Foundation.Outlet]
        [System.CodeDom.Compiler.GeneratedCode("iOS Designer", "1.0")]
        UILabel passwordChangedLabel { get; set; }

        [Foundation.Outlet]
        [System.CodeDom.Compiler.GeneratedCode("iOS Designer", "1.0")]
        UIImageView passwordIconImage { get; set; }

        [Foundation.Outlet]
        [System.CodeDom.Compiler.GeneratedCode("iOS Designer", "1.0")]
        UIView passwordUnderlineView { get; set; }

        [Foundation.Outlet]
        [System.CodeDom.Compiler.GeneratedCode("iOS Designer", "1.0")]
        UIImageView resetPasswordIconImage { get; set; }

        [Foundation.Outlet]
        [System.CodeDom.Compiler.GeneratedCode("iOS Designer", "1.0")]
        UILabel resetPasswordLabel { get; set; }

        [Foundation.Outlet]
        [System.CodeDom.Compiler.GeneratedCode("iOS Designer", "1.0")]
        UIImageView resetPasswordSuccessImage { get; set; }

        [Foundation.Outlet]
        [System.CodeDom.Compiler.GeneratedCode("iOS Designer", "1.0")]
        UILabel resetPasswordSuccessLabel { get; set; }

        [Foundation.Outlet]
        [System.CodeDom.Compiler.GeneratedCode("iOS Designer", "1.0")]
        UIView resetPasswordUnderlineView { get; set; }

        [Foundation.Outlet]
        [System.CodeDom.Compiler.GeneratedCode("iOS Designer", "1.0")]
        UIButton submitButton { get; set; }

        [Foundation.Action("SubmitButton_TouchUpInside:")]
        [System.CodeDom.Compiler.GeneratedCode("iOS Designer", "1.0")]
        void SubmitButton_TouchUpInside(UIButton sender)
        {
            PerformResetPasswordByEmailAsync();
        }

        void ReleaseDesignerOutlets()
        {
            if (confirmPasswordTextField != null)
            {
                confirmPasswordTextField.Dispose();
                confirmPasswordTextField = null;
            }

            if (newPasswordTextField != null)
            {
                newPasswordTextField.Dispose();
                newPasswordTextField = null;
            }

            if (passwordChangedLabel != null)
            {
                passwordChangedLabel.Dispose();
                passwordChangedLabel = null;
            }

            if (passwordIconImage != null)
            {
                passwordIconImage.Dispose();
                passwordIconImage = null;
            }

            if (passwordUnderlineView != null)
            {
                passwordUnderlineView.Dispose();
                passwordUnderlineView = null;
            }

            if (resetPasswordIconImage != null)
            {
                resetPasswordIconImage.Dispose();
                resetPasswordIconImage = null;
            }

            if (resetPasswordLabel != null)
            {
                resetPasswordLabel.Dispose();
                resetPasswordLabel = null;
            }

            if (resetPasswordSuccessImage != null)
            {
                resetPasswordSuccessImage.Dispose();
                resetPasswordSuccessImage = null;
            }

            if (resetPasswordSuccessLabel != null)
            {
                resetPasswordSuccessLabel.Dispose();
                resetPasswordSuccessLabel = null;
            }

            if (resetPasswordUnderlineView != null)
            {
                resetPasswordUnderlineView.Dispose();
                resetPasswordUnderlineView = null;
            }

            if (submitButton != null)
            {
                submitButton.Dispose();
                submitButton = null;
            }
        }
    }
}
