/*
 * Loads one directory entry by its id and fills a read-only detail screen with it. Callers set the
 * id through VendorId or DirectoryId before the screen appears. ViewDidAppear then runs
 * Initialize, which fetches the entry and then its client's facilities, and writes both into the
 * designer outlets, the attachment strip and the avatar. Network failures add full-screen
 * overlays, which are kept both in fields and in shared ServiceConstants slots, and their retry
 * buttons run Initialize again. A flag set when opening notes decides whether leaving the screen
 * clears the shared OnlineOfflineHelper list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using Microsoft.AppCenter.Analytics;
using SDWebImage;
using UIKit;
using WorkOrder.Core.Helpers;
using WorkOrder.iOS.Controls;
using WorkOrder.Models;
using WorkOrder.Resx;
using WorkOrder.Services;
using WorkOrder.iOS.Helpers;
using WorkOrder.ViewModels;
using static WorkOrder.Core.Helpers.ServiceConstants;

namespace WorkOrder.iOS.ViewControllers
{
	public partial class DirectoryDetailPageViewController : BaseViewController
	{
		/// <summary>
		/// Both id setters write this value, and it keys both the detail fetch and the notes
		/// screen. It stays 0 if neither setter ran.
		/// </summary>
		private int directoryId;
		private UIView noInternetView;
		/// <summary>
		/// Holds the last successful detail result. facilitiesList holds the facilities of that
		/// entry's client and is used only to turn assigned facility ids into names.
		/// </summary>
		private DirectoryDetailModel directoryDetailModel;
		private List<AddWorkOrderFacilitiesList> facilitiesList;
		private UIView somethingWentWrongView;

		/// <summary>
		/// Set to true when the notes screen is pushed, so ViewWillDisappear keeps the shared
		/// details list. Nothing here sets it back to false.
		/// </summary>
		bool notesButtonClick = false;

		public DirectoryDetailPageViewController() : base()
		{
		}

		public bool IsVendorAddressAvailable { get; set; }

		/// <summary>
		/// The vendor's id as the lists hand it on; the same as DirectoryId.
		/// </summary>
		public string VendorId {
			// Convert.ToInt32 turns a null string into 0 and throws FormatException for text that
			// is not a whole number; for example, "12" gives 12.
			set {directoryId = Convert.ToInt32(value);}
		}

		public int DirectoryId {
			set {directoryId = value;}
		}
		
		public override void ViewDidLoad()
		{
			Analytics.TrackEvent(nameof(DirectoryDetailPageViewController));
			base.ViewDidLoad();
		}

		private void AddNoInternetView()
		{
			// The shared ServiceConstants slot points at the most recently created overlay, and
			// the field keeps this screen's own reference for removal. The frame is copied once,
			// so later size changes of View do not resize the overlay.
			ServiceConstants.NoInternetConnectionView = new NoInternetView();
			ServiceConstants.NoInternetConnectionView.TryAgainButton.TouchUpInside += TryAgainButtonClicked;
			ServiceConstants.NoInternetConnectionView.Frame = View.Frame;
			ServiceConstants.NoInternetConnectionView.BackgroundColor = UIColor.White;
			noInternetView = ServiceConstants.NoInternetConnectionView;
			View.AddSubview(noInternetView);
		}

		/// <summary>
		/// Waits one second before checking connectivity. On success it removes the overlay and
		/// reruns the whole load, leaving the spinner up until Initialize hides it.
		/// </summary>
		private async void TryAgainButtonClicked(object sender, EventArgs e)
		{
			ShowProgress(string.Empty);
			await Task.Delay(1000);
			if (IsNetConnected)
			{
				noInternetView.RemoveFromSuperview();
				Initialize();
			}
			else
			{
				HideProgress();
				ShowMessage(string.Empty, I18N.NoInternetError, null);
			}
		}

		public override async void ViewDidAppear(bool animated)
		{
			ShowProgress(string.Empty);
			// The spinner is shown before the two-second wait and again after base.ViewDidAppear,
			// so it is up when Initialize starts. Every appearance reloads the data, including a
			// return from the notes screen.
			await Task.Delay(2000);
			base.ViewDidAppear(animated);
			ShowProgress(string.Empty);
			Initialize();
		}

		private void LoaderCancelButtonClick(object sender, EventArgs e)
		{
			ShowProgress(string.Empty);
			CancellationTokenSource?.Cancel();
		}

		/// <summary>
		/// Release the Resources when PageView Disappears
		/// </summary>
		/// <param name="animated"></param>
		public override void ViewWillDisappear(bool animated)
		{
			// Skipped after a notes push, so the list survives the round trip to the notes screen.
			if(!notesButtonClick)
			OnlineOfflineHelper.CurrentDirectoryDetailsList = null;
			base.ViewWillDisappear(animated);
		}

		private void AddSomethingWentWrongView()
		{
			ServiceConstants.SomethingWentWrongView = new SomethingWentWrongView();
			ServiceConstants.SomethingWentWrongView.TryAgainButton.TouchUpInside += SomethingWentWrongTryAgainButtonClicked;
			ServiceConstants.SomethingWentWrongView.Frame = View.Frame;
			ServiceConstants.SomethingWentWrongView.BackgroundColor = UIColor.White;
			somethingWentWrongView = ServiceConstants.SomethingWentWrongView;
			View.AddSubview(somethingWentWrongView);
		}

		private async void SomethingWentWrongTryAgainButtonClicked(object sender, EventArgs e)
		{
			ShowProgress(string.Empty);
			await Task.Delay(1000);
			if (IsNetConnected)
			{
				somethingWentWrongView.RemoveFromSuperview();
				Initialize();
			}
			else
			{
				HideProgress();
				ShowMessage(string.Empty, I18N.NoInternetError, null);
			}
		}

		/// <summary>
		/// Results are checked in a fixed order. A timeout only shows a message, no internet adds
		/// the overlay plus a message, success fills the screen, and any other failure shows the
		/// retry overlay. The facility fetch repeats the timeout and no-internet handling.
		/// </summary>
		private async void Initialize()
		{
			var result = await AppDelegate.DirectoryManager.GetDirectoryDetail(directoryId);

			if (result.ServiceError == RestResultErrorTypes.TimeOutResult)
			{
				HideProgress();
				ShowMessage(string.Empty, I18N.SomethingWentWrong, null);
				return;
			}
			if (result.ServiceError == RestResultErrorTypes.NoInternet)
			{
				AddNoInternetView();
				HideProgress();
				ShowMessage(string.Empty, I18N.NoInternetError, null);
				return;
			}
			if (result.IsSuccess == true)
			{
				HideProgress();

				directoryDetailModel = result.Data;
				if (directoryDetailModel == null)
					return;
				if (directoryDetailModel != null)
				{
					// Facilities are looked up by the entry's client id, not by the entry id. Any
					// error other than a timeout or no internet falls through and stores whatever
					// Data came back.
					var facilityResult = await AppDelegate.WorkOrderManager.GetWorkOrderFacilities(directoryDetailModel.ClientId.ToString());
					if (facilityResult.ServiceError == RestResultErrorTypes.TimeOutResult)
					{
						HideProgress();
						ShowMessage(string.Empty, I18N.SomethingWentWrong, null);
						return;
					}
					if (facilityResult.ServiceError == RestResultErrorTypes.NoInternet)
					{
						AddNoInternetView();
						HideProgress();
						ShowMessage(string.Empty, I18N.NoInternetError, null);
						return;
					}
					facilitiesList = facilityResult.Data;
				}
				NameTextField.Text = directoryDetailModel.Name;
				// Only the exact uppercase "PERSON" shows the email icon; any other Type hides it.
				if(directoryDetailModel.Type == "PERSON")
					EmailIcon.Hidden = false;
				else
					EmailIcon.Hidden = true;
				EmailTextField.Text = directoryDetailModel.Email;
				PhoneNumberTextField.Text = directoryDetailModel.Phone;
				TypeTextField.Text = directoryDetailModel.Type;

				DateLabel.Text = DateHelper.ConvertDateString(directoryDetailModel.CreatedTimestamp);

				// For non-company entries, the location falls back to the provider's first and
				// last name joined with a space, so "Ann" and "Lee" give "Ann Lee". If both names
				// are null, the field shows a single space.
				if (directoryDetailModel.Type != GeneralMessages.Company)
				{
					if(!String.IsNullOrEmpty(directoryDetailModel.FacilityName))
					{
						LocationTextField.Text = directoryDetailModel.FacilityName;
					}
					else
					{
						LocationTextField.Text = directoryDetailModel.ProviderFirstName + " " + directoryDetailModel.ProviderLastName;
					}
					LocationTextField.Hidden = false;
				}
				else
				{
					LocationTextField.Hidden = true;
				}
				if (String.IsNullOrEmpty(directoryDetailModel.InsurancePolicyName))
				{
					insurancePolicyNameTextView.Text = "Insurance Policy Name";
					insurancePolicyNameTextView.TextColor = Colors.Placeholder;
				}
				else
				{
					insurancePolicyNameTextView.Text = directoryDetailModel.InsurancePolicyName;
					insurancePolicyNameTextView.TextColor = Colors.TextFieldText;
				}
				if (String.IsNullOrEmpty(directoryDetailModel.InsurancePolicyNumber))
				{
					insurancePolicyNumberTextView.Text = "Insurance Policy Number";
					insurancePolicyNumberTextView.TextColor = Colors.Placeholder;
				}
				else
				{
					insurancePolicyNumberTextView.Text = directoryDetailModel.InsurancePolicyNumber;
					insurancePolicyNumberTextView.TextColor = Colors.TextFieldText;
				}
				if (String.IsNullOrEmpty(directoryDetailModel.ExpirationDate))
				{
					expirationDateTextField.Placeholder = "Policy Expiration Date";
				}
				else
				{
					expirationDateTextField.Text = DateHelper.ConvertDateString(directoryDetailModel.ExpirationDate);
				}

				// The placeholder shows when the contact has no assigned facilities or the
				// facility list never loaded. For example, a failed facility fetch leaves
				// facilitiesList null.
				if ((directoryDetailModel.AssignedFacilityIds.Length == 0) || (facilitiesList == null))
				{
					facilityAssociatedTextView.Text = "Select Facility";
					facilityAssociatedTextView.TextColor = Colors.Placeholder;
				}
				else if (directoryDetailModel.AssignedFacilityIds.Length == 1)
				{
					// FirstOrDefault yields null when the single assigned id is not among the
					// loaded facilities, which leaves the text view empty.
					facilityAssociatedTextView.Text = facilitiesList.Where(f => { return f.Id == directoryDetailModel.AssignedFacilityIds[0]; }).Select(fl => { return fl.Name; }).FirstOrDefault();
					facilityAssociatedTextView.TextColor = Colors.TextFieldText;
				}
				else if (directoryDetailModel.AssignedFacilityIds.Length > 1)
				{
					// Each id maps to its facility name in assigned order, and an id with no match
					// adds an empty entry. For ids 3 and 7 where only 3 is loaded, as "Main", the
					// text is "Main, ".
					facilityAssociatedTextView.Text = string.Join(", ", directoryDetailModel.AssignedFacilityIds.ToList().Select(assignedFacilityId => facilitiesList.Where(f => f.Id == assignedFacilityId).Select(fl => fl.Name).FirstOrDefault()).ToArray());
					facilityAssociatedTextView.TextColor = Colors.TextFieldText;
				}

				//add Attachments
				AddAttachments(directoryDetailModel.Attachments);

				//Set ProfilePic
				if (string.IsNullOrEmpty(result.Data.AvatarUrl))
				{
					// The round grey border is applied only when there is no full-size avatar URL.
					// A CornerRadius of half the current frame height gives a circle when the view
					// is square.
					MyProfileImage.Hidden = false;
					MyProfileImage.Layer.MasksToBounds = true;
					MyProfileImage.Layer.BorderColor = UIColor.LightGray.CGColor;
					MyProfileImage.Layer.BorderWidth = 1;
					MyProfileImage.Layer.CornerRadius = MyProfileImage.Frame.Height / 2;
				}
				// The thumbnail is preferred over the full-size image. SDWebImage's SetImage shows
				// the bundled placeholder while it loads the URL. When neither URL is set, the
				// image view keeps its prior contents.
				var urlString = result.Data.AvatarThumbnailUrl ?? result.Data.AvatarUrl;
				NSUrl imageUrl = urlString == null ? null : new NSUrl(urlString);
				if (imageUrl != null)
				{
					UIImage profileIcon = null;
					var image = UIImage.FromBundle("placeholder").CGImage;
					if (image != null)
					{
						profileIcon = new UIImage(image);
					}
					MyProfileImage.SetImage(imageUrl, profileIcon);
					MyProfileImage.Hidden = false;
				}
			}
			else
			{
				HideProgress();
				AddSomethingWentWrongView();
			}
		}

		/// <summary>
		/// Used to display attachements of directory in a horizontol scroll view
		/// </summary>
		private void AddAttachments(List<DirectoryDetailAttachment> attachments)
		{
			// The strip is hidden and given zero height when the list is null or empty, or when
			// the first item's URL is blank; later items are not checked.
			if (attachments == null || attachments.Count == 0 || string.IsNullOrWhiteSpace(attachments.First().AttachmentUrl))
			{
				attachmentScrollViewHeightConstraint.Constant = 0 ;
				attachmentScrollView.Hidden = true;
				return;
			}
			attachmentScrollView.Hidden = false;
			var totalAttachmentCount = attachments.Count;
			// Old views are removed first, so a retry that runs Initialize again does not stack
			// duplicates.
			foreach (var oldView in attachmentsStackView.ArrangedSubviews)
			{
				attachmentsStackView.RemoveArrangedSubview(oldView);
				oldView.RemoveFromSuperview();
			}
			for (var index = 0; index < attachments.Count; index++)
			{
				var attachment = attachments[index];
				// Each view receives the total count. Its tap hands the attachment's URL string to
				// Attachment_TouchUpInside.
				var attachmentsView = new AttachmentView(totalAttachmentCount, UIColor.White);
				var urlString = attachment.AttachmentThumbnailUrl ?? attachment.AttachmentUrl;
				var attachmentUrl = urlString == null ? null : new NSUrl(urlString);
				if (attachmentUrl != null)
				{
					UIImage previewImage = null;
					var image = UIImage.FromBundle("placeholder").CGImage;
					if (image != null)
					{
						previewImage = new UIImage(image);
					}
					attachmentsView.AttachmentImageView.SetImage(attachmentUrl, previewImage);
				}
				attachmentsView.TouchUpInside += Attachment_TouchUpInside;
				attachmentsStackView.AddArrangedSubview(attachmentsView);
			}
			// Only a single attachment sets the height from ApplicationConstants. With two or
			// more, the constraint keeps whatever value it already had.
			if (attachments.Count == 1)
			{
				attachmentScrollViewHeightConstraint.Constant = ApplicationConstants.AttachmentAddViewsMultipleHeight;
				attachmentScrollView.UpdateConstraints();
			}
		}

		/// <summary>
		/// Used to preview thr attachment
		/// </summary>
		/// <param name="sender"></param>
		private void Attachment_TouchUpInside(object sender, string e)
		{
			if (!String.IsNullOrEmpty(e))
			{
				// The same URL string is passed as both arguments to the preview. A null or empty
				// string opens nothing.
				WatermarkHelper.DisplayPreviewAttachment(this, e, e);
			}
		}

		/// <summary>
		/// used to show notes
		/// </summary>
		private void NavigateToAddNotesViewController()
		{
			var viewController = new WorkOrderNotesViewController();
			// The notes screen is keyed by the same directory id. The flag is set before the push,
			// so ViewWillDisappear, which runs during the push, sees it.
			viewController.EntityId = directoryId;
			notesButtonClick = true;
			this.NavigationController.PushViewController(viewController, true);
		}
		partial void BackButton_TouchUpInside(UIButton sender) => NavigationController.PopViewController(true);
		partial void NotesButton_TouchUpInside(UIButton sender) => NavigateToAddNotesViewController();
	}
}
