using Foundation;
using System;
using UIKit;
using System.Threading.Tasks;
using WorkOrder.Services;
using WorkOrder.Models;
using Core.ViewModels;
using CoreGraphics;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.ComponentModel.Design;
using System.Net;
using WorkOrder.iOS.Services;
using SDWebImage;
using System.IO;
using WorkOrder.iOS.ViewControllers;
using Xamarin.Plugins.ImageCropper;
using Core.Helpers;
using WorkOrder.iOS.Helpers;
using WorkOrder.iOS.Controls;
using Microsoft.AppCenter.Crashes;

namespace WorkOrder.iOS
{
    [Register("WorkOrderPreviewViewController")]
    public partial class WorkOrderPreviewViewController : BaseViewController
    {
        private WorkOrderAddApiModel _workOrderDetail;
        private List<UIImage> _addedImagesList;
        private UIView somethingWentWrongView;
        private UIView noInternetView;
        private List<SendAddedPhoto> uploadedImages = new List<SendAddedPhoto>();
        private bool isImageUploadingFailed;
        private NSLayoutConstraint categoryImageHeightConstraint = new NSLayoutConstraint();
        private NSLayoutConstraint CategoryheadingHeightCOnstraint = new NSLayoutConstraint();
        private NSLayoutConstraint imageContainerHeightConstraint = new NSLayoutConstraint();
        private const int MaxCharacterToShowInitially = 30;
        private const int LengthOfViewMoreOrLess = 9;
        private const string ViewMoreString = "... View More";
        private const string ViewLessString = " View Less";

        public WorkOrderAddApiModel WorkOrderDetail
        {
            get => _workOrderDetail;
            set => _workOrderDetail = value;
        }

        public List<UIImage> AddedImagesList
        {
            get => _addedImagesList;
            set => _addedImagesList = value;
        }

        #region Lifecycle
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            try
            {
                AddedImagesList = AddedImagesList ?? new List<UIImage>();
                Initialize();
                LoaderView.Initialize();
                if (NoInternetView == null)
                {
                    AddNoInternetView();
                    AddSomethingWentWrongView();
                    LoaderView.LoaderCancelBtn.TouchUpInside += LoaderCancelButtonClick;
                    SomethingWentWrongView.TryAgainButton.TouchUpInside += SomethingWentWrongTryAgainButtonClicked;
                    NoInternetView.TryAgainButton.TouchUpInside += TryAgainButtonClicked;
                }
                PreiveCategoryHeading.Hidden = true;
                PreviewCategoryImage.Hidden = true;
                categoryImageHeightConstraint.Active = false;
                CategoryheadingHeightCOnstraint.Active = false;
                if (Reachability.IsInternetConnectionAvailable())
                {
                    TitleLabel.Text = "PREVIEW";
                    PreiveCategoryHeading.Text = WorkOrderDetail.CategoryName;
                    PreiveCategoryHeading.Hidden = false;
                    PreviewCategoryImage.LoadCategoryImage(WorkOrderDetail.CategoryImageFileName, WorkOrderDetail.CategoryName);
                    recurringForLabel.Text = WorkOrderDetail.RecurringRequirement;
                    descriptionLabel.Text = WorkOrderDetail.Description;
                    workOrderTitle.Text = WorkOrderDetail.Title;
                    if (!string.IsNullOrEmpty(WorkOrderDetail.FacilityName))
                    {
                        if (string.IsNullOrEmpty(WorkOrderDetail.SuiteNumber) || string.IsNullOrWhiteSpace(WorkOrderDetail.SuiteNumber))
                            facilityLabel.Text = WorkOrderDetail.FacilityName;
                        else
                            facilityLabel.Text = WorkOrderDetail.FacilityName + ", Unit: " + WorkOrderDetail.SuiteNumber;
                    }

                    if (_workOrderDetail.Latitude != null && _workOrderDetail.Longitude != null)
                    {
                        locationIconImage.Hidden = false;
                        locationIconHeightConstraint.Active = false;
                        locationIconTopConstraint.Active = false;
                        locationLabel.Text = "Lat: " + WorkOrderDetail.Latitude + "\nLong:" + WorkOrderDetail.Longitude;
                    }

                    if (WorkOrderDetail.FollowUpRequestUser != null)
                    {
                        followUpAssigneeImageHeightConstraint.Active = false;
                        followUpInstructionImageHeightConstraint.Active = false;
                        followUpInstructionToUnderlineConstraint.Active = false;

                        //mannual entry for the follow up assignee style
                        categoryToFollowUpAssigneeConstraint.Constant = 0;
                        dueDateToFollowUpAssigneeConstraint.Constant = 10;
                        followUpAssigneeNameHeaderLabel.Text = "REQUEST TO";

                        //follow up assignee instrtuctions
                        followUpAssigneeNameValueLabel.Text = StringHelper.GetFullName(WorkOrderDetail.FollowUpRequestUser.FirstName, WorkOrderDetail.FollowUpRequestUser.MiddleName, WorkOrderDetail.FollowUpRequestUser.LastName); ;
                        followUpAssigneeInstructionValueLabel.Text = WorkOrderDetail.FollowUpRequestedInstructions;
                    }
                    else
                    {
                        followUpAssigneeToUnderlineConstraint.Active = false;
                        followUpAssigneeInstructionValueLabel.Hidden = true;
                        followUpAssigneeInstructionHeaderLabel.Hidden = true;
                    }

                    if (WorkOrderDetail.AssignedTo != null)
                    {
                        assigneeLabel.Text = $"{WorkOrderDetail.AssignedTo.FirstName} {WorkOrderDetail.AssignedTo.MiddleName} {WorkOrderDetail.AssignedTo.LastName}";
                    }
                    else
                    {
                        assigneeLabel.Text = null;
                    }

                    var dueDate = WorkOrderDetail.DueDate?.Date ?? default(DateTime);
                    var dueDateText = dueDate != default(DateTime) ? dueDate.ToString("MM/dd/yy") : "-";

                    duedateLabel.Text = dueDateText;
                    if (WorkOrderDetail.RecurringRequirement != "")
                    {
                        recurringForHeadingLabel.Hidden = false;
                        recurringForImageHeight.Active = false;
                    }
                    var createdByUserDetail = WorkOrderDetail.VSWorkOrderCreatedBy;
                    var createdByUserText = createdByUserDetail != null ? $"{createdByUserDetail.FirstName} {createdByUserDetail.MiddleName} {createdByUserDetail.LastName}" : "";

                    createdByLabel.Text = createdByUserText;
                    createdByLabel.Hidden = string.IsNullOrEmpty(createdByUserText) || string.IsNullOrWhiteSpace(createdByUserText);
                    priorityLabel.Text = WorkOrderDetail.PriorityDescription.ToUpperFirst() + ", ";
                    var localCreatedDate = TimeZoneInfo.ConvertTimeFromUtc(new DateTime(WorkOrderDetail.CreatedDate.Ticks), TimeZoneInfo.Local);
                    dateLabel.Text = localCreatedDate.ToString() + ", ";
                    NSMutableAttributedString atts = new NSMutableAttributedString(WorkOrderDetail.TrackingStatus);
                    atts.AddAttributes(new UIStringAttributes { ForegroundColor = UIColor.FromRGB(103, 89, 335) }, new NSRange(WorkOrderDetail.TrackingStatus.IndexOf("("), (WorkOrderDetail.TrackingStatus.LastIndexOf(" ")) - (WorkOrderDetail.TrackingStatus.IndexOf("("))));
                    atts.AddAttributes(new UIStringAttributes { ForegroundColor = UIColor.FromRGB(103, 89, 335) }, new NSRange(WorkOrderDetail.TrackingStatus.LastIndexOf(" ") + 1, WorkOrderDetail.TrackingStatus.Length - (WorkOrderDetail.TrackingStatus.LastIndexOf(" ") + 1)));
                    statusLabel.AttributedText = atts;
                    if (PhotoStackView.ArrangedSubviews.Length == 0)
                        foreach (var img in AddedImagesList)
                        {
                            UIImageView categoryImageview = new UIImageView
                            {
                                Image = img,
                                Tag = AddedImagesList.IndexOf(img),
                                ContentMode = UIViewContentMode.ScaleToFill
                            };

                            categoryImageview.TranslatesAutoresizingMaskIntoConstraints = false;
                            categoryImageview.UserInteractionEnabled = true;
                            var imageHeight = categoryImageview.Image.Size.Height;
                            var imagewidth = (int)categoryImageview.Image.Size.Width;
                            var constant = (imageHeight / imagewidth) * 82;
                            categoryImageview.HeightAnchor.ConstraintEqualTo(constant).Active = true;
                            categoryImageview.WidthAnchor.ConstraintEqualTo(82).Active = true;
                            PhotoStackView.AddArrangedSubview(categoryImageview);
                        }

                    photoStackViewHeightConstraint.Constant = 82;
                    if (WorkOrderDetail.Email == null && WorkOrderDetail.Phone == null)
                        categoryToFollowUpAssigneeConstraint.Constant = 10;
                    locationIconImage.Image = new UIImage("icons-location-1.png");
                    if (AddedImagesList.Count >= 4)
                    {
                        imageContainerHeightConstraint.Constant = 180;
                    }
                    else if (AddedImagesList.Count == 0)
                    {
                        imageContainerHeightConstraint.Active = false;
                    }
                    else
                    {
                        imageContainerHeightConstraint.Constant = 88;
                    }
                    var photoExistsText = AddedImagesList.Count > 1 ? "PHOTOS" : "PHOTO";
                    photosLabel.Text = photoExistsText;
                    var photoCountText = (AddedImagesList.Count).ToString();
                    photoCountLabel.Text = photoCountText;
                }
                else
                {
                    LoaderView.Hidden = true;
                    SomethingWentWrongView.Hidden = true;
                    NoInternetView.Hidden = false;
                    return;
                }
            }

            #region catch

            catch (WebException webException)
            {
                LoaderView.Hidden = true;
                SomethingWentWrongView.Hidden = true;
                NoInternetView.Hidden = false;
                DisplayAlert("Error", webException.Message);
                Crashes.TrackError(webException);
            }
            catch (Exception ex)
            {
                LoaderView.Hidden = true;
                SomethingWentWrongView.Hidden = true;
                NoInternetView.Hidden = false;
                DisplayAlert("Error", ex.Message);
                Crashes.TrackError(ex);
            }

            #endregion catch
        }

        private void Initialize()
        {
            TitleLabel.Text = "PREVIEW";
            CreateBtn.Layer.CornerRadius = 10;
            PhotoStackView.Layer.CornerRadius = 10;
            CategoryLabelText.Text = "Category".ToUpper();
        }

        #endregion Lifecycle

        #region Methods
        private async Task PostWorkOrderImages(UIImage image)
        {
            try
            {
                if (Reachability.IsInternetConnectionAvailable())
                {
                    var result = await AppDelegate.WorkOrderManager.UploadImage(image.AsJPEG().ToArray());
                    if (result.Data is null)
                    {
                        isImageUploadingFailed = true;
                    }
                    else
                    {
                        uploadedImages.Add(new SendAddedPhoto { Id = result.Data.ID, FileName = result.Data.FileName, OriginalFileName = result.Data.FileName });
                    }
                }
                else
                {
                    InvokeOnMainThread(DisplayNoInternetView);
                }
            }

            #region catch

            catch (WebException webEx)
            {
                InvokeOnMainThread(() =>
                {
                    DisplaySomethingWentWrong();
                    DisplayAlert("Error", "Please try again later.");
                });
                Crashes.TrackError(webEx);
            }
            catch (Exception ex)
            {
                InvokeOnMainThread(() =>
                {
                    LoaderView.Hidden = true;
                    SomethingWentWrongView.Hidden = true;
                    NoInternetView.Hidden = false;
                    DisplayAlert("Error", ex.Message);
                });
                Crashes.TrackError(ex);
            }

            #endregion catch
        }

        private void LoaderCancelButtonClick(object sender, EventArgs e)
        {
            try
            {
                if (isImageUploadingFailed)
                {
                    DisplaySomethingWentWrong();
                }
                else
                {
                    NavigationController.PopViewController(true);
                }
            }

            #region catch

            catch (Exception ex)
            {
                LoaderView.Hidden = true;
                SomethingWentWrongView.Hidden = true;
                NoInternetView.Hidden = false;
                DisplayAlert("Error", ex.Message);
                Crashes.TrackError(ex);
            }

            #endregion catch
        }

        //This function adds NoInternetView initially.
        private void AddNoInternetView()
        {
            NoInternetView = new NoInternetView
            {
                Hidden = true
            };
            View.Add(NoInternetView);
            View.BringSubviewToFront(NoInternetView);

            NoInternetView.LeftAnchor.ConstraintEqualTo(View.LeftAnchor).Active = true;
            NoInternetView.TopAnchor.ConstraintEqualTo(View.TopAnchor).Active = true;
            NoInternetView.RightAnchor.ConstraintEqualTo(View.RightAnchor).Active = true;
            NoInternetView.BottomAnchor.ConstraintEqualTo(View.BottomAnchor).Active = true;
        }

        //This function reloads the preview when the no internet view's try again button is tapped.
        private async void TryAgainButtonClicked(object sender, EventArgs e)
        {
            DisplayLoader();
            await Task.Delay(1000);
            if (Reachability.IsInternetConnectionAvailable())
            {
                NoInternetView.Hidden = true;
                SomethingWentWrongView.Hidden = true;
                LoaderView.Hidden = true;
                WorkOrderDetail = _workOrderDetail;
                AddedImagesList = _addedImagesList;
                ViewDidLoad();
            }
            else
            {
                DisplayNoInternetView();
            }
        }

        //This function adds SOmething went wrong view initially.
        private void AddSomethingWentWrongView()
        {
            SomethingWentWrongView = new SomethingWentWrongView
            {
                Hidden = true
            };
            View.Add(SomethingWentWrongView);
            View.BringSubviewToFront(SomethingWentWrongView);

            SomethingWentWrongView.LeftAnchor.ConstraintEqualTo(View.LeftAnchor).Active = true;
            SomethingWentWrongView.TopAnchor.ConstraintEqualTo(View.TopAnchor, TabBarController.TabBar.Frame.Height).Active = true;
            SomethingWentWrongView.RightAnchor.ConstraintEqualTo(View.RightAnchor).Active = true;
            SomethingWentWrongView.BottomAnchor.ConstraintEqualTo(View.BottomAnchor).Active = true;
        }

        //This function retries creating the work order when the something went wrong view's try again button is tapped.
        private async void SomethingWentWrongTryAgainButtonClicked(object sender, EventArgs e)
        {
            DisplayLoader();
            await Task.Delay(1000);
            if (Reachability.IsInternetConnectionAvailable())
            {
                NoInternetView.Hidden = true;
                SomethingWentWrongView.Hidden = true;
                LoaderView.Hidden = false;
                CreateButton_TouchedUp(null);
            }
            else
            {
                DisplayNoInternetView();
            }
        }

        #endregion Methods

        #region Actions
        [Action("BackButton_TouchedUp:")]
        private void BackButton_TouchedUp(UIButton sender)
        {
            this.NavigationController.PopViewController(true);
        }

        [Action("CreateButton_TouchedUp:")]
        private void CreateButton_TouchedUp(UIButton sender)
        {
            try
            {
                DisplayLoader();
                Task.Run(async () =>
                {
                    uploadedImages.Clear();
                    foreach (var image in _addedImagesList)
                    {
                        await PostWorkOrderImages(image);
                    }
                    WorkOrderDetail.AttachedImages = uploadedImages;
                    var result = await AppDelegate.WorkOrderManager.AddWorkOrder(WorkOrderDetail);

                    BeginInvokeOnMainThread(async () =>
                    {
                        if (result.Data != null)
                        {
                            var checkStatus = result.IsSuccess ? 0 : 1;
                            switch (checkStatus)
                            {
                                case 0:
                                    System.Threading.Thread.Sleep(2000);
                                    LoaderView.LoaderLine.Hidden = false;
                                    LoaderView.LoaderIcon = "icons_success";
                                    LoaderView.RunAnimation();
                                    await Task.Delay(2000);
                                    LoaderView.Hidden = true;
                                    OpenWorkOrderDetail(result.Data);
                                    break;

                                case 1:
                                    DisplayAlert("Error", result.Message);
                                    DisplaySomethingWentWrong();
                                    break;

                                default:
                                    var defaultAction = UIAlertAction.Create("Default", UIAlertActionStyle.Default, async alert =>
                                    {
                                        LoaderView.LoaderIcon = "icons_success";
                                        LoaderView.RunAnimation();
                                        await Task.Delay(2000);
                                        LoaderView.Hidden = true;
                                        OpenWorkOrderDetail(result.Data);
                                    });
                                    DisplayAlert("Success", "Work Order Added Successfully.", defaultAction);
                                    break;
                            }
                        }
                        else
                        {
                            DisplayAlert("Error", result.Message);
                            DisplaySomethingWentWrong();
                        }
                    });
                });
            }

            #region catch

            catch (Exception exception)
            {
                DisplaySomethingWentWrong();
                DisplayAlert("Error", exception.Message);
                Crashes.TrackError(exception);
            }

            #endregion catch
        }

        #endregion Actions

        #region UIDesigner Outlet/Actions

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel assigneeLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private CardView cardvie { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel CategoryLabelText { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private NSLayoutConstraint categoryToFollowUpAssigneeConstraint { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UIButton CreateBtn { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel createdByLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel dateLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel descriptionLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel dueDateHeaderLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private NSLayoutConstraint dueDateImageHeightConstraint { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel duedateLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private NSLayoutConstraint dueDateToFollowUpAssigneeConstraint { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel facilityLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private NSLayoutConstraint followUpAssigneeImageHeightConstraint { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel followUpAssigneeInstructionHeaderLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel followUpAssigneeInstructionValueLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel followUpAssigneeNameHeaderLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel followUpAssigneeNameValueLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private NSLayoutConstraint followUpAssigneeToUnderlineConstraint { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private NSLayoutConstraint followUpInstructionImageHeightConstraint { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private NSLayoutConstraint followUpInstructionToUnderlineConstraint { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UIScrollView imageContainer { get; set; }

        [Outlet]
        private UILabel locationHeaderLabel { get; set; }

        [Outlet]
        private NSLayoutConstraint locationIconHeightConstraint { get; set; }

        [Outlet]
        private UIImageView locationIconImage { get; set; }

        [Outlet]
        private NSLayoutConstraint locationIconTopConstraint { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel locationLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel photoCountLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel photosLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UIStackView PhotoStackView { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private NSLayoutConstraint photoStackViewHeightConstraint { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel PreiveCategoryHeading { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UIImageView PreviewCategoryImage { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel priorityLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel recurringForHeadingLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private NSLayoutConstraint recurringForImageHeight { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel recurringForLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel statusLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel TitleLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UIView UnderLine { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel workOrderTitle { get; set; }

        private void ReleaseDesignerOutlets()
        {
            if (assigneeLabel != null)
            {
                assigneeLabel.Dispose();
                assigneeLabel = null;
            }

            if (cardvie != null)
            {
                cardvie.Dispose();
                cardvie = null;
            }

            if (CategoryLabelText != null)
            {
                CategoryLabelText.Dispose();
                CategoryLabelText = null;
            }

            if (categoryToFollowUpAssigneeConstraint != null)
            {
                categoryToFollowUpAssigneeConstraint.Dispose();
                categoryToFollowUpAssigneeConstraint = null;
            }

            if (CreateBtn != null)
            {
                CreateBtn.Dispose();
                CreateBtn = null;
            }

            if (createdByLabel != null)
            {
                createdByLabel.Dispose();
                createdByLabel = null;
            }
            if (dateLabel != null)
            {
                dateLabel.Dispose();
                dateLabel = null;
            }

            if (descriptionLabel != null)
            {
                descriptionLabel.Dispose();
                descriptionLabel = null;
            }

            if (dueDateHeaderLabel != null)
            {
                dueDateHeaderLabel.Dispose();
                dueDateHeaderLabel = null;
            }

            if (dueDateImageHeightConstraint != null)
            {
                dueDateImageHeightConstraint.Dispose();
                dueDateImageHeightConstraint = null;
            }

            if (duedateLabel != null)
            {
                duedateLabel.Dispose();
                duedateLabel = null;
            }

            if (dueDateToFollowUpAssigneeConstraint != null)
            {
                dueDateToFollowUpAssigneeConstraint.Dispose();
                dueDateToFollowUpAssigneeConstraint = null;
            }

            if (facilityLabel != null)
            {
                facilityLabel.Dispose();
                facilityLabel = null;
            }

            if (followUpAssigneeImageHeightConstraint != null)
            {
                followUpAssigneeImageHeightConstraint.Dispose();
                followUpAssigneeImageHeightConstraint = null;
            }

            if (followUpAssigneeInstructionHeaderLabel != null)
            {
                followUpAssigneeInstructionHeaderLabel.Dispose();
                followUpAssigneeInstructionHeaderLabel = null;
            }

            if (followUpAssigneeInstructionValueLabel != null)
            {
                followUpAssigneeInstructionValueLabel.Dispose();
                followUpAssigneeInstructionValueLabel = null;
            }

            if (followUpAssigneeNameHeaderLabel != null)
            {
                followUpAssigneeNameHeaderLabel.Dispose();
                followUpAssigneeNameHeaderLabel = null;
            }

            if (followUpAssigneeNameValueLabel != null)
            {
                followUpAssigneeNameValueLabel.Dispose();
                followUpAssigneeNameValueLabel = null;
            }

            if (followUpAssigneeToUnderlineConstraint != null)
            {
                followUpAssigneeToUnderlineConstraint.Dispose();
                followUpAssigneeToUnderlineConstraint = null;
            }

            if (followUpInstructionImageHeightConstraint != null)
            {
                followUpInstructionImageHeightConstraint.Dispose();
                followUpInstructionImageHeightConstraint = null;
            }

            if (followUpInstructionToUnderlineConstraint != null)
            {
                followUpInstructionToUnderlineConstraint.Dispose();
                followUpInstructionToUnderlineConstraint = null;
            }

            if (imageContainer != null)
            {
                imageContainer.Dispose();
                imageContainer = null;
            }

            if (locationHeaderLabel != null)
            {
                locationHeaderLabel.Dispose();
                locationHeaderLabel = null;
            }

            if (locationIconImage != null)
            {
                locationIconImage.Dispose();
                locationIconImage = null;
            }

            if (locationIconHeightConstraint != null)
            {
                locationIconHeightConstraint.Dispose();
                locationIconHeightConstraint = null;
            }

            if (locationIconTopConstraint != null)
            {
                locationIconTopConstraint.Dispose();
                locationIconTopConstraint = null;
            }

            if (locationLabel != null)
            {
                locationLabel.Dispose();
                locationLabel = null;
            }

            if (photoCountLabel != null)
            {
                photoCountLabel.Dispose();
                photoCountLabel = null;
            }

            if (photosLabel != null)
            {
                photosLabel.Dispose();
                photosLabel = null;
            }

            if (PhotoStackView != null)
            {
                PhotoStackView.Dispose();
                PhotoStackView = null;
            }

            if (photoStackViewHeightConstraint != null)
            {
                photoStackViewHeightConstraint.Dispose();
                photoStackViewHeightConstraint = null;
            }

            if (PreiveCategoryHeading != null)
            {
                PreiveCategoryHeading.Dispose();
                PreiveCategoryHeading = null;
            }

            if (PreviewCategoryImage != null)
            {
                PreviewCategoryImage.Dispose();
                PreviewCategoryImage = null;
            }

            if (priorityLabel != null)
            {
                priorityLabel.Dispose();
                priorityLabel = null;
            }

            if (recurringForHeadingLabel != null)
            {
                recurringForHeadingLabel.Dispose();
                recurringForHeadingLabel = null;
            }

            if (recurringForImageHeight != null)
            {
                recurringForImageHeight.Dispose();
                recurringForImageHeight = null;
            }

            if (recurringForLabel != null)
            {
                recurringForLabel.Dispose();
                recurringForLabel = null;
            }
            if (statusLabel != null)
            {
                statusLabel.Dispose();
                statusLabel = null;
            }

            if (TitleLabel != null)
            {
                TitleLabel.Dispose();
                TitleLabel = null;
            }

            if (UnderLine != null)
            {
                UnderLine.Dispose();
                UnderLine = null;
            }

            if (workOrderTitle != null)
            {
                workOrderTitle.Dispose();
                workOrderTitle = null;
            }
        }

        #endregion UIDesigner Outlet/Actions
    }
}
