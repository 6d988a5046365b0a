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
			AppCenter.TrackEvent(TrackConstant.MyProfile, TrackConstant.MyProfile + " " + Settings.CustomerTenant);
		}

		// Add No Internet View
		void AddNoInternetView()
		{
			this.noInternetView = new NoInternetView(this.container.Frame, this.TryAgainButtonClicked);
			this.noInternetView.Hidden = true;
			this.NoInternetConnectionView = this.noInternetView;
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
			if (UploadProfileService.Instance == null || UploadProfileService.Instance.uploadInProcess == false)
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
			if (AppDelegate.IsConnected)
			{
				var profile = await ProfileService.GetProfileDetails();
				ProfileModel = profile.Data;

				if (ProfileModel != null)
				{
					this.container.Hidden = false;
					ActivityIndicatorView.StopAnimating();
                    NameLabel.Text = ProfileModel.data.name;
                    

					EmailLabel.Text = HtmlUtility.ConvertHtmlEntityToUnohiredString( ProfileModel.data.email);
					ContactLabel.Text = HtmlUtility.ConvertHtmlEntityToUnohiredString(ProfileModel.data.phone);
					timeZoneTextField.Text = HtmlUtility.ConvertHtmlEntityToUnohiredString(ProfileModel.data.customer.timezone);
					var profileImage = (ProfileModel.data.profile_image != null || ProfileModel.data.profile_image != "") ? ProfileModel.data.profile_image : null;
					SetProfileImage(profileImage);
				}
				else
				{
					if (uploadImageCall == false)
					{
						AppCenter.TrackEvent(TrackConstant.GetProfileInfo, TrackConstant.GetProfileInfo + " " + Settings.CustomerTenant);
						var getProfileData = await ProfileService.GetProfile();
						if (!getProfileData.IsSuccess)
						{
							this.container.Hidden = true;
							ActivityIndicatorView.StopAnimating();
							ShowSomethingWentWrongView();
						}
						else
						{
							profileId = getProfileData.Data;


							var profile2 = await ProfileService.GetProfileDetails();
							ProfileModel = profile2.Data;

							NameLabel.Text = ProfileModel.data.name;
							EmailLabel.Text = HtmlUtility.ConvertHtmlEntityToUnohiredString(ProfileModel.data.email);
							ContactLabel.Text = HtmlUtility.ConvertHtmlEntityToUnohiredString(ProfileModel.data.phone);
							timeZoneTextField.Text = HtmlUtility.ConvertHtmlEntityToUnohiredString(ProfileModel.data.customer.timezone);
							var profileImage = (ProfileModel.data.profile_image != null || ProfileModel.data.profile_image != "") ? ProfileModel.data.profile_image : null;
							SetProfileImage(profileImage);
						}
						this.container.Hidden = false;
						ActivityIndicatorView.StopAnimating();
					}
				}

				AppCenter.TrackEvent(TrackConstant.GetProfileNotificationPreference, TrackConstant.GetProfileNotificationPreference + " " + Settings.CustomerTenant);
				var notificationPreferences = await ProfileService.GetProfileNotificationPreference(getNotificationCall);
				if (notificationPreferences.IsSuccess)
					notificationPrefrenceTextField.Text = notificationPreferences.Data;
				else
				{
					bool checkFrom = notificationPreferences.ErrorMessage.Contains("403");
					bool a;

					if (checkFrom != false)
						a = true;
					else
						a = false;


					if (a == true)
					{
						notificationPrefrenceTextField.Text = notificationPreferences.ErrorMessage;
						getNotificationCall = true;
					}
					else
					{
						getNotificationCall = true;
					}
				}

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


            AddAccountBalanceBarButtonItem();

			GetProfileDataAndNotificationCount();
		}


		void AddSomethingWentWrongView()
		{
			this.somethingWentWrongView = new SomethingWentWrongView(this.container.Frame, this.SomethingWentWrongTryAgainButtonClicked);
			this.somethingWentWrongView.Hidden = true;
			this.SomethingWentWrongView = this.somethingWentWrongView;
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
            EditProfileViewController controller = this.Storyboard.InstantiateViewController("EditProfileViewController") as EditProfileViewController;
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
				SetProfileImage(ProfileModel.data.profile_image != null ? ProfileModel.data.profile_image : null);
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
            AddMediaView _AddMediaView = new AddMediaView();
            _AddMediaView.AutoresizingMask = (UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleHeight);
			this.addMediaView = _AddMediaView;
			this.mediaDialogView = this.addMediaView;
			this.mediaDialogView.BackgroundColor = UIColor.White;
			this.mediaDialogView.TranslatesAutoresizingMaskIntoConstraints = false;
			this.mediaDialogView.WillMoveToSuperview(backGroundView);
			this.mediaDialogView.MovedToSuperview();
			this.mediaDialogView.CancelButton.TouchUpInside += this.MediaDialogViewCancelButtonTouchUpInside;
			this.mediaDialogView.ImagePicked += this.MediaDialogViewImagePicked;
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

		async void MediaDialogViewImagePicked(object sender, UIImage originalImage)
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

			CropDoneButtonClick(sender, cropVC.Image);

            string path = Settings.DownloadedFilePath ;
            Directory.CreateDirectory(path);
            profileImagePath = path + "/" + Guid.NewGuid().ToString() + ".jpeg";
            await SaveImageAsync(img, profileImagePath);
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


        void CropDoneButtonClick(object sender, UIImage e)
		{
			this.imageCropperView.Hidden = true;
			this.container.BackgroundColor = AppColors.Secondary;
			this.NavigationController.NavigationBar.TintColor = UIColor.White;
			this.NavigationController.SetNavigationBarHidden(false, false);
			this.MyprfileImage.Image = e;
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

                    this.MyprfileImage.SetImage(imageUrl);
				}
				catch (Exception e)
				{
					if (e is System.Net.Http.HttpRequestException)
					{
						this.noInternetView.Hidden = Reachability.IsHostReachable(AppDelegate.NoInternetText);
						this.somethingWentWrongView.Hidden = true;
						this.somethingWentCall = true;
					}
					else
					{
						this.somethingWentWrongView.Hidden = Reachability.IsHostReachable(AppDelegate.SomethingWentWrongText);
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
						this.noInternetView.Hidden = Reachability.IsHostReachable(AppDelegate.NoInternetText);
						this.somethingWentWrongView.Hidden = true;
						this.somethingWentCall = true;
					}
					else
					{
						this.somethingWentWrongView.Hidden = Reachability.IsHostReachable(AppDelegate.SomethingWentWrongText);
						this.noInternetView.Hidden = true;
						this.somethingWentCall = true;
					}
				}
			}

			var fileNametemp = Path.GetFileName(profileImagePath);
            var fileServerPath = string.Format("{0}/{1}/{2}/{3}", Settings.CustomerTenant.Trim(), "profile_image", profileId, fileNametemp);
           var fileLocalPath= AWSHelper.Instance.getDownloadedFilePathAWS(fileServerPath);
			UploadProfileService.Instance = null;
			UploadProfileService.Instance = new UploadProfileService();
            try
            {
                var uploadProfileImage =  await AWSHelper.Instance.UploadFileToS3Async(fileLocalPath, fileServerPath,false,null,true);
                if (uploadProfileImage.IsSuccess)
                {
                    FileInfo fileInfo = new FileInfo(fileLocalPath);
                    fileInfo.Delete();

                    await UploadProfileService.Instance.UpdateProfile(profileId, fileServerPath);
                }
            }
            catch (Exception ea)
            {

            }

            this.isEditingProfileImage = false;
			this.NavigationController.SetNavigationBarHidden(false, false);
			if (this.backGroundView != null)
				this.backGroundView.Hidden = true;
		}

		[Action("LogoutBtn_TouchedUp:")]
		[GeneratedCode("iOS Designer", "1.0")]
		void LogoutBtn_TouchedUp(UIKit.UIButton sender)
		{
			ActivityIndicatorView.StartAnimating();
			AppCenter.TrackEvent(TrackConstant.LogOut, TrackConstant.LogOut + " " + Settings.CustomerTenant);
			ProfileService.Logout();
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
