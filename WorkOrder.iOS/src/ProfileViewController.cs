using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Net.Http;
using Foundation;
using UIKit;
using WorkOrder.iOS.Controls;
using WorkOrder.iOS.ViewControllers;
using WorkOrder.Models;
using WorkOrder.Services;
using Xam.Plugins.ImageCropper.iOS;
using System.Linq;
using WorkOrder.iOS.Views;
using WorkOrder.AWSS3;
using WorkOrder.iOS.Controls;
using WorkOrder.iOS.Helpers;
using WorkOrder.Core.Helpers;
using WorkOrder.Helpers;
using Microsoft.AppCenter.Analytics;
using SDWebImage;

namespace WorkOrder.iOS
{
    [Register("ProfileViewController")]
    public class ProfileViewController : BaseViewController
    {
        UIView noInternetView;
        ProfileApiModel ProfileModel;
        UIView somethingWentWrongView;
        AddMediaView addMediaView;
        public AddMediaView mediaDialogView { set; private get; }
        UIView overlayView;
        UIView backGroundView { set; get; }
        string profileId;
        public string NameId { set; private get; }
        public bool IsViewModeOnly { private get; set; }
        bool getNotificationCall;
        TOCropViewController cropVC;
        bool uploadImageCall;

        UIView imageCropperView;
        string profileImagePath;
        bool isEditingProfileImage;
        public static UIImage img;
        bool somethingWentCall;

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			bool a;
			if (string.IsNullOrEmpty(NameId))
				a = true;
			else
				a = false;

            if(a!=true)
            {
                char c = NameId[0];
                NameLabel.Text = string.Empty + c;
            }
            else
            {
                NameLabel.Text = "";
            }
           

			Initialize();
			AddNoInternetView();
			AddSomethingWentWrongView();
			Analytics.TrackEvent("My Profile");
		}

		// Add No Internet View
		void AddNoInternetView()
		{
			this.noInternetView = new NoInternetView(this.container.Frame, this.TryAgainButtonClicked);
			this.noInternetView.Hidden = true;
			ServiceConstants.NoInternetConnectionView = (NoInternetView)this.noInternetView;
			this.Add(this.noInternetView);
		}

		void TryAgainButtonClicked(object sender, EventArgs e)
		{
			HideNoIntenetView();
			GetProfileDataAndNotificationCount();
		}


		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			// Back from the edit screen: the profile is shown as saved.
			if (ProfileModel != null && !isEditingProfileImage)
				GetProfileDataAndNotificationCount();
			if (!isEditingProfileImage)
			{
				HideCustomNavigationBarContainerView();
				if (backGroundView != null)
					this.NavigationController.SetNavigationBarHidden(false, false);
			}
		}


		void LoaderCancelButtonClick(object sender, EventArgs e)
		{
			ShowCustomNavigationBar();
			HideCustomNavigationBarContainerView();
			this.NavigationController.SetNavigationBarHidden(false, false);
		}


		public override void ViewWillDisappear(bool animated)
		{
			base.ViewWillDisappear(animated);
		}


		async void GetProfileDataAndNotificationCount()
		{
			if (Reachability.IsInternetConnectionAvailable())
			{
				profileId = AppDelegate.SharedPreferences.NameId;
				var profile = await AppDelegate.LoginManager.GetProfile(profileId);
				ProfileModel = profile.Data;

				if (ProfileModel != null)
				{
					this.container.Hidden = false;
					ActivityIndicatorView.StopAnimating();
                    NameLabel.Text = ProfileModel.Name;
                    

					EmailLabel.Text = System.Net.WebUtility.HtmlDecode( ProfileModel.Email);
					ContactLabel.Text = System.Net.WebUtility.HtmlDecode(ProfileModel.Phone);
					timeZoneTextField.Text = System.Net.WebUtility.HtmlDecode(ProfileModel.TimeZone);
					var profileImage = (ProfileModel.ProfileImage != null || ProfileModel.ProfileImage != "") ? ProfileModel.ProfileImage : null;
					SetProfileImage(profileImage);
				}
				else
				{
					if (uploadImageCall == false)
					{
						Analytics.TrackEvent("Get Profile Info");
						var getProfileData = await AppDelegate.LoginManager.GetProfile(profileId);
						if (!getProfileData.IsSuccess)
						{
							this.container.Hidden = true;
							ActivityIndicatorView.StopAnimating();
							ShowSomethingWentWrongView();
						}
						else
						{
							ProfileModel = getProfileData.Data;

							NameLabel.Text = ProfileModel.Name;
							EmailLabel.Text = System.Net.WebUtility.HtmlDecode(ProfileModel.Email);
							ContactLabel.Text = System.Net.WebUtility.HtmlDecode(ProfileModel.Phone);
							timeZoneTextField.Text = System.Net.WebUtility.HtmlDecode(ProfileModel.TimeZone);
							var profileImage = (ProfileModel.ProfileImage != null || ProfileModel.ProfileImage != "") ? ProfileModel.ProfileImage : null;
							SetProfileImage(profileImage);
						}
						this.container.Hidden = false;
						ActivityIndicatorView.StopAnimating();
					}
				}

				Analytics.TrackEvent("Get Profile Notification Preference");
				var notificationPreferences = ProfileModel;
				if (notificationPreferences != null)
					notificationPrefrenceTextField.Text = string.Join(", ", new[] { notificationPreferences.SendEmailNotification ? "Email" : null, notificationPreferences.SendInAppNotification ? "In-app" : null }.Where(text => text != null).DefaultIfEmpty("None"));
				else
				{
					getNotificationCall = true;
				}

			}
			else
			{
				this.noInternetView.Hidden = false;
			}
		}


		void Initialize()
		{
			this.MyprfileImage.Layer.MasksToBounds = true;
			this.ChangePasswordButton.Layer.BorderWidth = 2.0f;
			this.ChangePasswordButton.Layer.BorderColor = AppColors.NavigationBar.CGColor;
			this.MyCardView.UnderlayColor = AppColors.Secondary;
			this.EditProfileButton.Hidden = false;

			EmailLabel.Enabled = false;
			EmailLabel.UserInteractionEnabled = false;
			ContactLabel.Enabled = false;
			ContactLabel.UserInteractionEnabled = false;
			timeZoneTextField.Enabled = false;
			timeZoneTextField.UserInteractionEnabled = false;
            NameLabel.Enabled = false;
            NameLabel.UserInteractionEnabled = false;

            notificationPrefrenceTextField.Enabled = false;
			notificationPrefrenceTextField.UserInteractionEnabled = false;

            if (IsViewModeOnly)
            {
                this.ProfileEditButton.Hidden = true;
                this.EditProfileButton.Hidden = true;
                this.BackButton.Hidden = true;

            }
            else
            {
                this.ProfileEditButton.Hidden = false;
                this.EditProfileButton.Hidden = false;
                this.BackButton.Hidden = false;
            }



			GetProfileDataAndNotificationCount();
		}


		void AddSomethingWentWrongView()
		{
			this.somethingWentWrongView = new SomethingWentWrongView(this.container.Frame, this.SomethingWentWrongTryAgainButtonClicked);
			this.somethingWentWrongView.Hidden = true;
			ServiceConstants.SomethingWentWrongView = (SomethingWentWrongView)this.somethingWentWrongView;
			this.Add(this.somethingWentWrongView);
		}


		void SomethingWentWrongTryAgainButtonClicked(object sender, EventArgs e)
		{
			HideSomethingWentWrongView();
			GetProfileDataAndNotificationCount();
		}

		[Action("BackButton_TouchUpInside:")]
		[GeneratedCode("iOS Designer", "1.0")]
		void BackButton_TouchUpInside(UIKit.UIButton sender)
		{
			this.NavigationController.PopViewController(true);
		}


		[Outlet]
		[GeneratedCode("iOS Designer", "1.0")]
		UIKit.NSLayoutConstraint BackButtonWidthConstraint { set; get; }

		[Action("ChangePasswordButton_TouchUpInside:")]
		[GeneratedCode("iOS Designer", "1.0")]
		void ChangePasswordButton_TouchUpInside(UIKit.UIButton sender)
		{
            ChangePasswordViewController controller = this.Storyboard.InstantiateViewController("ChangePasswordViewController") as ChangePasswordViewController;
			if (controller != null)
			{
				this.NavigationController.PushViewController(controller, true);
				ActivityIndicatorView.StopAnimating();
			}
		}

		[Outlet]
		[GeneratedCode("iOS Designer", "1.0")]
		UIKit.UIButton ChangePasswordButton { set; get; }


		[Outlet]
		[GeneratedCode("iOS Designer", "1.0")]
		FloatLabeledTextField ContactLabel { set; get; }

		[Outlet]
		[GeneratedCode("iOS Designer", "1.0")]
		ToolBar container { set; get; }



		[Outlet]
		[GeneratedCode("iOS Designer", "1.0")]
		UIKit.UILabel DateLabel { set; get; }

		[Outlet]
		[GeneratedCode("iOS Designer", "1.0")]
		UIKit.UIButton EditProfileButton { set; get; }

		[Outlet]
		[GeneratedCode("iOS Designer", "1.0")]
		FloatLabeledTextField EmailLabel { set; get; }

		[Action("EditProfileBtn_TouchedUp:")]
		[GeneratedCode("iOS Designer", "1.0")]
		void EditProfileBtn_TouchedUp(UIKit.UIButton sender)
		{
            ProfileEditViewController controller = this.Storyboard.InstantiateViewController("EditProfileViewController") as ProfileEditViewController;
            controller.ProfileModel = ProfileModel;
			if (controller != null)
			{
				this.NavigationController.PushViewController(controller, true);
				ActivityIndicatorView.StopAnimating();
			}
		}


		[Action("EditProfileImageBtnClick:")]
		[GeneratedCode("iOS Designer", "1.0")]
		void EditProfileImageBtnClick(UIKit.UIButton sender)
		{
            NameLabel.EnableDoneOnKeyBoard();

            EmailLabel.EnableDoneOnKeyBoard();

            ContactLabel.EnableDoneOnKeyBoard();

            timeZoneTextField.EnableDoneOnKeyBoard();
			if (this.somethingWentCall)
			{
				SetProfileImage(ProfileModel.ProfileImage != null ? ProfileModel.ProfileImage : null);
				this.somethingWentCall = false;
			}

			if (this.mediaDialogView != null)
			{
				this.mediaDialogView.Hidden = false;
				return;
			}

			this.NavigationController.SetNavigationBarHidden(true, false);
            isEditingProfileImage = true;
            ToolBar _backGroundView = new ToolBar();
                _backGroundView.AutoresizingMask = (UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleHeight);
			_backGroundView.TranslatesAutoresizingMaskIntoConstraints = false;
			this.backGroundView = _backGroundView;
			this.View.AddSubview(this.backGroundView);
            AddMediaView _AddMediaView = NSBundle.MainBundle.LoadNib("AddMediaView", this, null).GetItem<AddMediaView>(0);
            _AddMediaView.AutoresizingMask = (UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleHeight);
			this.addMediaView = _AddMediaView;
			this.mediaDialogView = this.addMediaView;
			this.mediaDialogView.BackgroundColor = UIColor.White;
			this.mediaDialogView.TranslatesAutoresizingMaskIntoConstraints = false;
			this.mediaDialogView.WillMoveToSuperview(backGroundView);
			this.mediaDialogView.MovedToSuperview();
			this.mediaDialogView.CancelButtonTouchUpInside = this.MediaDialogViewCancelButtonTouchUpInside;
			this.mediaDialogView.ImagePicked = this.MediaDialogViewImagePicked;
			this.backGroundView.Add(this.mediaDialogView);
			this.backGroundView.See();
			this.ThreeDots_bg.Hidden = true;
		}


		void MediaDialogViewCancelButtonTouchUpInside(object sender, EventArgs e)
		{
			this.mediaDialogView.Hidden = true;
            isEditingProfileImage = false;
            this.NavigationController.NavigationBar.TintColor = UIColor.White;
            this.NavigationController.SetNavigationBarHidden(false, false);
            this.backGroundView.Hidden = true;
		}

		void MediaDialogViewImagePicked(object sender, UIImage originalImage)
		{
			img = originalImage;
			this.mediaDialogView.Hidden = true;
			this.isEditingProfileImage = true;
			this.NavigationController.NavigationBar.TintColor = UIColor.White;

			imageCropperView = new UIView();
			imageCropperView.Frame = new CoreGraphics.CGRect(0, 0, container.Frame.Width, container.Frame.Height - 50);
			imageCropperView.BackgroundColor = UIColor.White;
			container.Add(imageCropperView);

			cropVC = new TOCropViewController(img)
			{
				Frame = new CoreGraphics.CGRect(0, 0, container.Frame.Width, container.Frame.Height)
			};
			cropVC.View.BackgroundColor = UIColor.White;

			this.imageCropperView.Add(cropVC.View);

			var cropVCDelegate = new CropVCDelegate();
			cropVCDelegate.CroppedToImage += CropDoneButtonClick;
			cropVC.Delegate = cropVCDelegate;
		}

        #region SaveImageFromPhotosToAppTemporaryLocation

        async System.Threading.Tasks.Task<bool> SaveImageAsync(UIImage image, string path)
        {
            var jpgFilename = path;

            byte[] bytes;
            using (var s = image.AsJPEG().AsStream())
            {
                bytes = new byte[s.Length];
                s.Read(bytes, 0, (int)s.Length);
            }
            File.WriteAllBytes(jpgFilename, bytes);

     
            return true;
        }
        #endregion


        async void CropDoneButtonClick(object sender, UIImage e)
		{
			this.imageCropperView.Hidden = true;
			this.container.BackgroundColor = AppColors.Secondary;
			this.NavigationController.NavigationBar.TintColor = UIColor.White;
			this.NavigationController.SetNavigationBarHidden(false, false);
			this.MyprfileImage.Image = e;

            string path = Settings.DownloadedFilePath ;
            Directory.CreateDirectory(path);
            profileImagePath = path + "/" + Guid.NewGuid().ToString() + ".jpeg";
            await SaveImageAsync(e, profileImagePath);
            await UploadProfileImageAsync();
		}


		async void SetProfileImage(string imageUrl)
		{
			this.uploadImageCall = true;
			if (!string.IsNullOrEmpty(imageUrl))
			{
				try
				{
					this.MyprfileImage.Hidden = false;
					this.ProfileEditButton.Hidden = true;

                    this.MyprfileImage.SetImage(new NSUrl(imageUrl));
				}
				catch (Exception e)
				{
					if (e is System.Net.Http.HttpRequestException)
					{
						this.noInternetView.Hidden = Reachability.IsInternetConnectionAvailable();
						this.somethingWentWrongView.Hidden = true;
						this.somethingWentCall = true;
					}
					else
					{
						this.somethingWentWrongView.Hidden = Reachability.IsInternetConnectionAvailable();
						this.noInternetView.Hidden = true;
						this.somethingWentCall = true;
					}
				}
			}
			else
			{
				try
				{
                    MyprfileImage.Image = null;
                    this.MyprfileImage.Hidden = true;
                    this.ProfileEditButton.Hidden = false;
				}
				catch (Exception e)
				{
					if (e is HttpRequestException)
					{
						this.noInternetView.Hidden = Reachability.IsInternetConnectionAvailable();
						this.somethingWentWrongView.Hidden = true;
						this.somethingWentCall = true;
					}
					else
					{
						this.somethingWentWrongView.Hidden = Reachability.IsInternetConnectionAvailable();
						this.noInternetView.Hidden = true;
						this.somethingWentCall = true;
					}
				}
			}

			await UploadProfileImageAsync();

            this.isEditingProfileImage = false;
			this.NavigationController.SetNavigationBarHidden(false, false);
			if (this.backGroundView != null)
				this.backGroundView.Hidden = true;
		}

		/// <summary>
		/// Sends the picked image (saved at profileImagePath) as the user's new avatar, then shows the profile again.
		/// </summary>
		async System.Threading.Tasks.Task UploadProfileImageAsync()
		{
			if (string.IsNullOrEmpty(profileImagePath) || !File.Exists(profileImagePath))
			{
				return;
			}
			var uploadProfileImage = await AppDelegate.WorkOrderManager.UploadImageProfile(profileId, File.ReadAllBytes(profileImagePath));
			if (uploadProfileImage.IsSuccess)
			{
				File.Delete(profileImagePath);
				profileImagePath = null;
				GetProfileDataAndNotificationCount();
			}
			else
			{
				ShowErrorMessage();
			}
		}

		/// <summary>
		/// Forgets the signed-in user (token and preferences) and goes back to the login screen.
		/// </summary>
		void Logout()
		{
			var preferences = AppDelegate.SharedPreferences;
			preferences.JwtToken = null;
			preferences.RememberMe = false;
			preferences.CompanyId = null;
			preferences.CreatorName = null;
			preferences.CreatorEmail = null;
			preferences.NameId = null;
			preferences.Role = null;
			preferences.TimeZoneOffSet = null;
			AppSecurity.Token = null;
			var loginViewController = UIStoryboard.FromName("LoginSignupStoryboard", null).InstantiateViewController("LoginViewController");
			UIApplication.SharedApplication.KeyWindow.RootViewController = new UINavigationController(loginViewController);
		}

		void HideNoIntenetView() => this.noInternetView.Hidden = true;

		void ShowSomethingWentWrongView() => this.somethingWentWrongView.Hidden = false;

		void HideSomethingWentWrongView() => this.somethingWentWrongView.Hidden = true;

		void ShowCustomNavigationBar() => this.NavigationController.SetNavigationBarHidden(false, false);

		void HideCustomNavigationBarContainerView()
		{
			if (this.backGroundView != null)
				this.backGroundView.Hidden = true;
		}

		[Outlet]
		UIActivityIndicatorView ActivityIndicatorView { set; get; }

		[Outlet]
		UIButton BackButton { set; get; }

		[Outlet]
		UIView ThreeDots_bg { set; get; }

		[Action("LogoutBtn_TouchedUp:")]
		[GeneratedCode("iOS Designer", "1.0")]
		void LogoutBtn_TouchedUp(UIKit.UIButton sender)
		{
			ActivityIndicatorView.StartAnimating();
			Analytics.TrackEvent("Log Out");
			Logout();
		}

		[Outlet]
		[GeneratedCode("iOS Designer", "1.0")]
		UIKit.UIButton LogoutButton { set; get; }


		[Outlet]
		[GeneratedCode("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.CardView MyCardView { set; get; }

		[Outlet]
		[GeneratedCode("iOS Designer", "1.0")]
		UIImageView MyprfileImage { set; get; }


		[Outlet]
		[GeneratedCode("iOS Designer", "1.0")]
		WorkOrder.iOS.Controls.FloatLabeledTextField NameLabel { set; get; }


		[Outlet]
		[GeneratedCode("iOS Designer", "1.0")]
		FloatLabeledTextField notificationPrefrenceTextField { set; get; }

		[Outlet]
		[GeneratedCode("iOS Designer", "1.0")]
		UIKit.UIButton ProfileEditButton { set; get; }


		[Outlet]
		[GeneratedCode("iOS Designer", "1.0")]
		UIKit.UILabel profileLabel { set; get; }

		[Outlet]
		[GeneratedCode("iOS Designer", "1.0")]
		FloatLabeledTextField timeZoneTextField { set; get; }


		[Outlet]
		[GeneratedCode("iOS Designer", "1.0")]
		UIKit.UILabel TitleLabel { set; get; }

		[Outlet]
		[GeneratedCode("iOS Designer", "1.0")]
		UIKit.NSLayoutConstraint TitleLabelLeadingConstraint { set; get; }
	}
}
