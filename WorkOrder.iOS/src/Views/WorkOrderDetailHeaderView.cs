/*
 * Fills and sizes the header at the top of a work order's detail screen. After the nib loads,
 * AwakeFromNib records the nib heights of six row labels, builds height constraints for the row
 * labels and headings, and sets the row titles. SetValues then pushes a WorkOrderDetailModel
 * through the write-only properties into the labels. UpdateUIFrame, which StopHigheightConstraint
 * also calls, reads those label texts, collapses each row whose value is empty or None, and
 * shrinks the frame from a base of 410 points by the heights of those rows. Taps on the location
 * and category labels open URLs, and the subtask and notification buttons raise events for the
 * owner to handle.
 */
using CoreAnimation;
using CoreGraphics;
using Foundation;
using SDWebImage;
using System;
using UIKit;
using WorkOrderCloud;
using WorkOrderCloud.Helper;
using WorkOrderCloud.Utilities;
using WorkOrderCloud.Utilities.Extensions;
using WorkOrderCloud.Utilities.Helper;
using WorkOrder.Constants;
using WorkOrder.Models;
using WorkOrder.iOS.ViewControllers;

namespace WorkOrder.iOS.Views
{
    /// <summary>
    /// Registers the class under this name so a nib can create it; native creation goes through the
    /// IntPtr constructor and is followed by AwakeFromNib.
    /// </summary>
    [Register("WorkOrderDetailHeaderView")]
    public class WorkOrderDetailHeaderView : UIView
    {
        /// <summary>
        /// Base header height of 410 points, set in AwakeFromNib; UpdateUIFrame subtracts the
        /// heights of collapsed rows from it.
        /// </summary>
        private int defaultHeightOfHeaderView;
        /// <summary>
        /// Nib heights of the six optional rows' value labels, captured in AwakeFromNib before any
        /// constraint changes them; UpdateUIFrame subtracts each one when its row is hidden, and
        /// the follow-up setters use theirs as the height for a null value.
        /// </summary>
        private int locationNameHeight;
        private int recurringForHeight;
        private int categoryNameHeight;
        private int dueDateHeight;
        private int followUpAssigneeNameHeight;
        private int followUpInstructionHeight;
        /// <summary>
        /// Running total, reset to zero on each UpdateUIFrame call and only ever lowered; hiding a
        /// 21-point location row and a 20-point due date row gives -41.
        /// </summary>
        private int extraHeightNeededForHeaderView;
        /// <summary>
        /// Height constraints made by CreateLabelHeightConstraints, one per row value label and row
        /// heading; setting a Constant to zero is how a row collapses.
        /// </summary>
        private NSLayoutConstraint locationNameLabelHeightConstraint;
        private NSLayoutConstraint locationHeaderLabelHeightConstraint;
        private NSLayoutConstraint recurringForLabelHeightConstraint;
        private NSLayoutConstraint recuttingForHeadingHeightConstraint;
        private NSLayoutConstraint categoryNameLabelHeightConstraint;
        private NSLayoutConstraint categoryNameHeaderHeightConstraint;
        private NSLayoutConstraint dueDateLabelHeightConstraint;
        private NSLayoutConstraint dueDateHeaderHeightConstraint;
        private NSLayoutConstraint followUpAssigneeLabelHeightConstraint;
        private NSLayoutConstraint followUpAssigneeHeaderHeightConstraint;
        private NSLayoutConstraint followUpInstructionLabelHeightConstraint;
        private NSLayoutConstraint followUpAssigneeInstructionHeaderHeightConstraint;
        const int MaxCharacterToShowInitially = 30;
        const int LengthOfViewMoreOrLess = 9;
        const String ViewMoreString = @"... View More";
        const string ViewLessString = @" View Less";


        int woStatus;
        DateTime dueDateValue;
        UITableView detailViewTableView;
        /// <summary>
        /// Read by LocationTapped and UpdateUIFrame: any URL turns the location label blue, but a
        /// tap opens it only when the unit is imported.
        /// </summary>
        bool isUnitImported;
        string storedgeUnitDetailUrl;
        /// <summary>
        /// Set by SubTaskCount along with the text shown in subtaskCountLabel.
        /// </summary>
        int _subtaskCount;

        public int WOStatus { set { woStatus = value; } }

        public DateTime DueDateValue { set { dueDateValue = value; } }

        public UITableView DetailViewTableView { set { detailViewTableView = value; } }

        public bool IsUnitImported { set { isUnitImported = value; } }

        public string StoredgeUnitDetailURL { set { storedgeUnitDetailUrl = value; } }

        #region --Outlets--

        /// <summary>
        /// Outlets are connected from the nib before AwakeFromNib runs; the icon height and spacing
        /// constraints among them are the ones UpdateUIFrame zeroes or deactivates to collapse
        /// rows.
        /// </summary>
        [Outlet]
        UIButton addSubtaskButton { get; set; }

        [Outlet]
        UILabel assigneeNameLabel { get; set; }

        [Outlet]
        UILabel categoryHeadingLabel { get; set; }

        [Outlet]
        NSLayoutConstraint categoryIconHeightConstraint { get; set; }

        [Outlet]
        UIImageView categoryIconImage { get; set; }

        [Outlet]
        NSLayoutConstraint categoryIconToLocationNameConstraint { get; set; }

        [Outlet]
        NSLayoutConstraint categoryIconToReccurringForConstraint { get; set; }

        [Outlet]
        UILabel categoryNameLabel { get; set; }

        [Outlet]
        UILabel createdByLabel { get; set; }

        [Outlet]
        UILabel createdOnDateLabel { get; set; }

        [Outlet]
        UILabel currentStatusLabel { get; set; }

        [Outlet]
        UILabel delayLabel { get; set; }

        [Outlet]
        UILabel dueDateHeadingLabel { get; set; }

        [Outlet]
        NSLayoutConstraint dueDateIconHeightConstraint { get; set; }

        [Outlet]
        UIImageView dueDateIconImage { get; set; }

        [Outlet]
        UILabel dueDateLabel { get; set; }

        [Outlet]
        UILabel facilityNameLabel { get; set; }

        [Outlet]
        UILabel followUpAssigneeHeaderLabel { get; set; }

        [Outlet]
        UIImageView followUpAssigneeIconImage { get; set; }

        [Outlet]
        NSLayoutConstraint followUpAssigneeIconToDueDateLabelConstraint { get; set; }

        [Outlet]
        NSLayoutConstraint followUpAssigneeImageHeightConstraint { get; set; }

        [Outlet]
        UILabel followUpAssigneeInstructionHeaderLabel { get; set; }

        [Outlet]
        UILabel followUpAssigneeLabel { get; set; }

        [Outlet]
        NSLayoutConstraint followUpAssigneeToCategoryNameConstraint { get; set; }

        [Outlet]
        NSLayoutConstraint followUpInstructionImageHeightConstraint { get; set; }

        [Outlet]
        UILabel followUpInstructionLabel { get; set; }

        [Outlet]
        UILabel locationHeaderLabel { get; set; }

        [Outlet]
        NSLayoutConstraint locationIconHeightConstraint { get; set; }

        [Outlet]
        UIImageView locationIconImage { get; set; }

        [Outlet]
        UILabel locationNameLabel { get; set; }

        [Outlet]
        UILabel recurringForHeadingLabel { get; set; }

        [Outlet]
        UIImageView recurringForIconImage { get; set; }

        [Outlet]
        NSLayoutConstraint recurringForImageHeightConstraint { get; set; }

        [Outlet]
        UILabel recurringForLabel { get; set; }

        [Outlet]
        UIButton setNotificationSettingButton { get; set; }

        [Outlet]
        UILabel subtaskCountLabel { get; set; }

        [Outlet]
        NSLayoutConstraint underlineToFollowUpAssigneeConstraint { get; set; }

        [Outlet]
        NSLayoutConstraint underlineToFollowUpAssigneeInstructionConstraint { get; set; }

        [Outlet]
        UILabel workOrderDescriptionLabel { get; set; }

        [Outlet]
        UILabel workOrderPriorityLabel { get; set; }

        [Outlet]
        UILabel workOrderTitleLabel { get; set; }

        /// <summary>
        /// Raised from the button actions with null event args; the owner subscribes to act on the
        /// taps.
        /// </summary>
        public event EventHandler NotificationButtonClick;
        public event EventHandler AddSubtaskButtonClick;

        /// <summary>
        /// Assigned in AwakeFromNib, so these public references stay null until the nib has loaded.
        /// </summary>
        public UILabel StatusLabel { get; private set; }
        public UIButton NotificationButton { get; private set; }

        #endregion --Outlets--

        /// <summary>
        /// Parses the text with Convert.ToDateTime and shows it as month/day/year; SetValues passes
        /// the round-trip ("o") form, so the parse reads back the same date and time.
        /// </summary>
        public string CreatedOnDate { set { createdOnDateLabel.Text = Convert.ToDateTime(value).ToString("MM/dd/yyyy"); } }
        public UILabel PriorityLabel { get; private set; }
        public string WorkOrderTitle { set { workOrderTitleLabel.Text = value; } }

        public string WorkOrderDescription
        {
            set
            {
                // A null or empty description shows the untranslated word none instead of leaving
                // the label blank.
                if (!string.IsNullOrEmpty(value))
                {
                    workOrderDescriptionLabel.Text = value;
                }
                else
                {
                    workOrderDescriptionLabel.Text = "none";
                }
            }
        }
        public string WorkOrderFacility { set { facilityNameLabel.Text = value; } }
        public string LocationName { set { locationNameLabel.Text = value; } }

        /// <summary>
        /// Tap handler that UpdateUIFrame attaches to a non-empty location label; it does nothing
        /// unless the unit is imported, and opens the stored URL only if the system reports it can
        /// open it.
        /// </summary>
        private void LocationTapped()
        {
            if (isUnitImported)
            {
                var url = NSUrl.FromString(storedgeUnitDetailUrl);

                if (UIApplication.SharedApplication.CanOpenUrl(url))
                {
                    UIApplication.SharedApplication.OpenUrl(url);
                }
            }
        }

        public string RecurringFor { set { recurringForLabel.Text = value; } }
        public string CategoryName
        {
            set
            {
                // Clears earlier recognizers first, so a label given a new value keeps no tap
                // target from the old one.
                categoryNameLabel.GestureRecognizers = null;

                // Each whitespace-separated word is checked in turn, and a later word without the
                // link markers resets the color to black and clears recognizers, so the label ends
                // blue and tappable only when the last word qualifies; an empty value splits into
                // one empty word and takes the black branch.
                for (int i = 0; i < value.Split().Length; ++i)
                {
                    var label = value.Split()[i];

                    // The url: check ignores case, the HELP- check does not; a word such as
                    // url:HELP-12 qualifies.
                    if (label.ToLower().Contains("url:") && label.Contains("HELP-"))
                    {
                        categoryNameLabel.TextColor = UIColor.Blue;
                        categoryNameLabel.Text = value.ToString();

                        var tap = new UITapGestureRecognizer(() =>
                        {
                            // Drops the word's first four characters, the url: prefix when the
                            // word starts with it, so url:HELP-12 opens IssuesTabUrl/HELP-12; the
                            // label takes taps only once UpdateUIFrame enables its interaction.
                            var url = NSUrl.FromString($"{Constants.IssuesTabUrl}/{label.Substring(4, label.Length - 4)}");

                            if (UIApplication.SharedApplication.CanOpenUrl(url))
                            {
                                UIApplication.SharedApplication.OpenUrl(url);
                            }
                        });

                        categoryNameLabel.AddGestureRecognizer(tap);
                    }
                    else
                    {
                        categoryNameLabel.Text = value.ToString();
                        categoryNameLabel.TextColor = UIColor.Black;
                        categoryNameLabel.GestureRecognizers = null;
                    }
                }

            }
        }
        /// <summary>
        /// A null value, which SetValues passes when there is no due date, leaves the label empty,
        /// and UpdateUIFrame then collapses the due date row as it does for None.
        /// </summary>
        public string DueDate { set { dueDateLabel.Text = value; } }
        public string FollowUpAssigneeName
        {
            set
            {
                switch (value)
                {
                    // A null name shows the translated None and restores the nib height;
                    // UpdateUIFrame later collapses the row because of that text.
                    case null:
                        {
                            followUpAssigneeLabel.Text = "None".Translate();
                            followUpAssigneeLabelHeightConstraint.Constant = followUpAssigneeNameHeight;
                        }
                        break;
                    default:
                        {
                            followUpAssigneeLabel.Text = value;
                            var font = UIFont.PreferredBody;
                            // Measures the wrapped text in the body font at half the screen width
                            // less 10 points, e.g. 185 points on a 390-point screen, and uses the
                            // bounding height as the label height; a later UpdateUIFrame call
                            // replaces it with a fixed 30.
                            var width = (UIScreen.MainScreen.Bounds.Width / 2) - 10;
                            var maxSize = new CGSize(width, nfloat.MaxValue);
                            var size = new NSString(value).GetBoundingRect(maxSize, NSStringDrawingOptions.UsesLineFragmentOrigin, new UIStringAttributes { Font = font }, null);
                            followUpAssigneeLabelHeightConstraint.Constant = size.Height;
                        }
                        break;
                }
            }
        }
        public string FollowUpAssigneeInstruction
        {
            set
            {
                switch (value)
                {
                    case null:
                        {
                            followUpInstructionLabel.Text = "None".Translate();
                            followUpInstructionLabelHeightConstraint.Constant = followUpInstructionHeight;
                        }
                        break;
                    default:
                        {
                            followUpInstructionLabel.Text = value;
                            var font = UIFont.PreferredBody;
                            // Same measurement as the assignee name but 20 points narrower, e.g.
                            // 175 points on a 390-point screen; UpdateUIFrame keeps this height
                            // when an instruction is present.
                            var width = (UIScreen.MainScreen.Bounds.Width / 2) - 20;
                            var maxSize = new CGSize(width, nfloat.MaxValue);
                            var size = new NSString(value).GetBoundingRect(maxSize, NSStringDrawingOptions.UsesLineFragmentOrigin, new UIStringAttributes { Font = font }, null);
                            followUpInstructionLabelHeightConstraint.Constant = size.Height;
                        }
                        break;
                }
            }
        }
        public string WorkOrderAssignee { set { assigneeNameLabel.Text = value; } }
        public string WorkOrderCreatedBy { set { createdByLabel.Text = value; } }

        public int SubTaskCount
        {
            set
            {
                _subtaskCount = value;
                // With the word left untranslated, a count of 3 reads Subtasks: (3).
                subtaskCountLabel.Text = $"{"Subtasks".Translate()}:" + $" ({value.ToString()})";
                // The border width of 1 comes from AwakeFromNib; only the color is set here.
                addSubtaskButton.Layer.BorderColor = UIColor.Black.CGColor;
            }
        }
        public UIButton AddSubtaskButton { get; private set; }

        /// <summary>
        /// Used when the view is created from the nib; outlets are not connected yet, so setup
        /// waits for AwakeFromNib.
        /// </summary>
        public WorkOrderDetailHeaderView(IntPtr handle) : base(handle) { }

        /// <summary>
        /// The detail screen that shows this header.
        /// </summary>
        public WorkOrderDetailViewController Delegate { get; set; }

        /// <summary>
        /// Read-only aliases of the status and priority outlets for the detail screen.
        /// </summary>
        public UILabel TicketStatusLabel => currentStatusLabel;

        public UILabel TicketPriorityLabel => workOrderPriorityLabel;

        [Outlet]
        public UIButton TicketStatusButton { get; set; }

        [Outlet]
        public UIButton TicketPriorityButton { get; set; }

        /// <summary>
        /// Shows the work order's fields.
        /// </summary>
        public void SetValues(WorkOrderDetailModel workOrderDetail)
        {
            // Needs AwakeFromNib to have run, because the follow-up setters write to constraints
            // it creates; each assignment goes through the matching property setter.
            WorkOrderTitle = workOrderDetail.Title;
            WorkOrderDescription = workOrderDetail.Description;
            WorkOrderFacility = workOrderDetail.FacilityName;
            LocationName = workOrderDetail.UnitName;
            // CategoryName splits its value, so a missing category becomes an empty string here.
            CategoryName = workOrderDetail.WorkOrderCategoryName ?? string.Empty;
            DueDate = workOrderDetail.DueDate?.ToString(AppConstants.DueDateFormat);
            FollowUpAssigneeName = workOrderDetail.FollowUpAssigneeName;
            FollowUpAssigneeInstruction = workOrderDetail.FollowUpInstruction;
            WorkOrderCreatedBy = workOrderDetail.CreatedBy;
            // Round-trip format, so the CreatedOnDate setter can parse it back without loss.
            CreatedOnDate = workOrderDetail.CreatedOn.ToString("o");
            WOStatus = workOrderDetail.WorkOrderStatus;
            IsUnitImported = workOrderDetail.IsUnitImported;
            StoredgeUnitDetailURL = workOrderDetail.StoredgeUnitDetailURL;
            // With no assignee name, the label keeps the text it had before.
            if (workOrderDetail.AssignedToName != null)
            {
                SetValuesForAssignedTo(workOrderDetail.AssignedToName);
            }
            // WorkOrderStatus and WorkOrderPriority serve as indexes, so they must lie inside
            // StatusList and PriorityList; this priority text replaces the one AwakeFromNib set
            // but keeps that color.
            SetValuesForStatus(AppConstants.StatusList[workOrderDetail.WorkOrderStatus]);
            workOrderPriorityLabel.Text = AppConstants.PriorityList[workOrderDetail.WorkOrderPriority];
            // The status and priority take taps (the detail screen opens their pop-ups).
            currentStatusLabel.UserInteractionEnabled = true;
            workOrderPriorityLabel.UserInteractionEnabled = true;
            // Button titles are set without Translate.
            TicketStatusButton.SetTitle("Change Status", UIControlState.Normal);
            TicketPriorityButton.SetTitle("Change Priority", UIControlState.Normal);
        }

        /// <summary>
        /// The height constraints of the rows' labels, which UpdateUIFrame and the follow-up values
        /// change; each starts at the label's height in the nib.
        /// </summary>
        void CreateLabelHeightConstraints()
        {
            locationNameLabelHeightConstraint = HeightConstraint(locationNameLabel);
            locationHeaderLabelHeightConstraint = HeightConstraint(locationHeaderLabel);
            recurringForLabelHeightConstraint = HeightConstraint(recurringForLabel);
            recuttingForHeadingHeightConstraint = HeightConstraint(recurringForHeadingLabel);
            categoryNameLabelHeightConstraint = HeightConstraint(categoryNameLabel);
            categoryNameHeaderHeightConstraint = HeightConstraint(categoryHeadingLabel);
            dueDateLabelHeightConstraint = HeightConstraint(dueDateLabel);
            dueDateHeaderHeightConstraint = HeightConstraint(dueDateHeadingLabel);
            followUpAssigneeLabelHeightConstraint = HeightConstraint(followUpAssigneeLabel);
            followUpAssigneeHeaderHeightConstraint = HeightConstraint(followUpAssigneeHeaderLabel);
            followUpInstructionLabelHeightConstraint = HeightConstraint(followUpInstructionLabel);
            followUpAssigneeInstructionHeaderHeightConstraint = HeightConstraint(followUpAssigneeInstructionHeaderLabel);
        }

        /// <summary>
        /// Builds a fixed-height constraint with no second item, equal to the label's current frame
        /// height, which keeps its nib height only while AwakeFromNib calls it before layout
        /// changes.
        /// </summary>
        static NSLayoutConstraint HeightConstraint(UILabel label)
        {
            return NSLayoutConstraint.Create(label, NSLayoutAttribute.Height, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1, label.Frame.Height);
        }

        /// <summary>
        /// Also callable on its own to change only the status text, as SetValues does with the
        /// entry from StatusList.
        /// </summary>
        public void SetValuesForStatus(string status)
        {
            currentStatusLabel.Text = status;
        }

        public void SetValuesForAssignedTo(string assignedTo)
        {
            WorkOrderAssignee = assignedTo;
        }

        /// <summary>
        /// The header is laid out by its frame from now on (UpdateUIFrame sets its height).
        /// </summary>
        public void StopHigheightConstraint()
        {
            // Lets the frame drive the view's size, so the height that UpdateUIFrame writes to
            // Frame takes effect.
            TranslatesAutoresizingMaskIntoConstraints = true;
            UpdateUIFrame();
        }

        public WorkOrderDetailHeaderView() { }



        public override void AwakeFromNib()
        {
            // Runs once the nib's outlets are connected; the label height constraints must exist
            // before SetValues or the follow-up setters run.
            RestorationIdentifier = "WorkOrderDetailHeaderView";
            CreateLabelHeightConstraints();
            // The notification settings button's connection to its action.
            setNotificationSettingButton.TouchUpInside += (sender, e) => NotificationButton_TouchUpInside(setNotificationSettingButton);

            // Shown until WorkOrderCreatedBy sets the creator.
            createdByLabel.Text = "none";

            // The priority comes from the shared WorkOrderHelper, not from a model: VeryHigh,
            // ASAP, High and Medium show in red, Low and VeryLow in light gray, and any other
            // value leaves the label as the nib set it.
            switch (WorkOrderHelper.Priority)
            {
                case WorkOrderHelper.PriorityLevel.VeryHigh:
                    {
                        workOrderPriorityLabel.Text = WorkOrderHelper.Priority.ToString().NormalCasePriorityValue().Translate();
                        workOrderPriorityLabel.TextColor = UIColorHelper.Red;
                    }
                    break;
                case WorkOrderHelper.PriorityLevel.ASAP:
                    {
                        workOrderPriorityLabel.Text = WorkOrderHelper.Priority.ToString().NormalCasePriorityValue().Translate();
                        workOrderPriorityLabel.TextColor = UIColorHelper.Red;
                    }
                    break;
                case WorkOrderHelper.PriorityLevel.High:
                    {
                        workOrderPriorityLabel.Text = WorkOrderHelper.Priority.ToString().NormalCasePriorityValue().Translate();
                        workOrderPriorityLabel.TextColor = UIColorHelper.Red;
                    }
                    break;
                case WorkOrderHelper.PriorityLevel.Medium:
                    {
                        workOrderPriorityLabel.Text = WorkOrderHelper.Priority.ToString().NormalCasePriorityValue().Translate();
                        workOrderPriorityLabel.TextColor = UIColorHelper.Red;
                    }
                    break;
                case WorkOrderHelper.PriorityLevel.Low:
                    {
                        workOrderPriorityLabel.Text = WorkOrderHelper.Priority.ToString().NormalCasePriorityValue().Translate();
                        workOrderPriorityLabel.TextColor = UIColor.LightGray;
                    }
                    break;
                case WorkOrderHelper.PriorityLevel.VeryLow:
                    {
                        workOrderPriorityLabel.Text = WorkOrderHelper.Priority.ToString().NormalCasePriorityValue().Translate();
                        workOrderPriorityLabel.TextColor = UIColor.LightGray;
                    }
                    break;
            }
            // These public properties point to the same objects as the outlets, so they are null
            // until this runs.
            AddSubtaskButton = addSubtaskButton;
            addSubtaskButton.Layer.BorderWidth = 1f;
            StatusLabel = currentStatusLabel;
            NotificationButton = setNotificationSettingButton;

            currentStatusLabel.Layer.MasksToBounds = true;
            currentStatusLabel.Layer.CornerRadius = 5;
            PriorityLabel = workOrderPriorityLabel;

            // The six heights are read now, while the labels still have their nib sizes, because
            // the setters and UpdateUIFrame later change the constraints.
            defaultHeightOfHeaderView = 410;
            locationNameHeight = (int)locationNameLabel.Frame.Height;
            recurringForHeight = (int)recurringForLabel.Frame.Height;
            categoryNameHeight = (int)categoryNameLabel.Frame.Height;
            dueDateHeight = (int)dueDateLabel.Frame.Height;
            followUpAssigneeNameHeight = (int)followUpAssigneeLabel.Frame.Height;
            followUpInstructionHeight = (int)followUpInstructionLabel.Frame.Height;

            // Row headings are translated once here; UpdateUIFrame compares the two follow-up
            // headings as set here.
            locationHeaderLabel.Text = "Location".Translate();
            categoryHeadingLabel.Text = "Category".Translate();
            recurringForHeadingLabel.Text = "Recurring for".Translate();
            dueDateHeadingLabel.Text = "Due Date".Translate();
            followUpAssigneeHeaderLabel.Text = "Follow-up Assignee".Translate();
            followUpAssigneeInstructionHeaderLabel.Text = "Follow-up Assignee Instruction".Translate();

        }

        public void UpdateUIFrame()
        {
            // Reads the label texts, so it needs SetValues to have run first; each empty row has
            // its label, heading and icon heights zeroed, its spacing constraint deactivated, and
            // its nib height subtracted from the running total.
            extraHeightNeededForHeaderView = 0;

            if (string.IsNullOrEmpty(locationNameLabel.Text))
            {
                extraHeightNeededForHeaderView -= locationNameHeight;
                locationNameLabelHeightConstraint.Constant = 0;
                locationHeaderLabelHeightConstraint.Constant = 0;
                locationIconHeightConstraint.Constant = 0;
                categoryIconToLocationNameConstraint.Active = false;
            }
            else
            {
                // A non-empty location gets a tap recognizer that calls LocationTapped.
                var locationTap = new UITapGestureRecognizer(LocationTapped);
                locationNameLabel.AddGestureRecognizer(locationTap);
            }

            if (string.IsNullOrEmpty(recurringForLabel.Text))
            {
                extraHeightNeededForHeaderView -= recurringForHeight;
                recurringForLabelHeightConstraint.Constant = 0;
                recurringForImageHeightConstraint.Constant = 0;
                categoryIconToReccurringForConstraint.Active = false;
                recuttingForHeadingHeightConstraint.Constant = 0;
            }

            // With no category, the follow-up assignee row is no longer tied to the category row
            // and is tied to the underline instead, whether or not a location is shown.
            if (string.IsNullOrEmpty(categoryNameLabel.Text))
            {
                extraHeightNeededForHeaderView -= categoryNameHeight;

                if (string.IsNullOrEmpty(locationNameLabel.Text))
                {
                    followUpAssigneeToCategoryNameConstraint.Active = false;
                    underlineToFollowUpAssigneeConstraint.Active = true;
                }
                else
                {
                    followUpAssigneeToCategoryNameConstraint.Active = false;
                    underlineToFollowUpAssigneeConstraint.Active = true;
                }

                categoryNameLabelHeightConstraint.Constant = 0;
                categoryIconHeightConstraint.Constant = 0;
                categoryNameHeaderHeightConstraint.Constant = 0;
            }
            // None is compared here without translation, unlike the follow-up checks below, which
            // compare with the translated word.
            if (string.IsNullOrEmpty(dueDateLabel.Text) || dueDateLabel.Text == "None")
            {
                extraHeightNeededForHeaderView -= dueDateHeight;
                dueDateLabelHeightConstraint.Constant = 0;
                dueDateIconHeightConstraint.Constant = 0;
                followUpAssigneeIconToDueDateLabelConstraint.Active = false;
                dueDateHeaderHeightConstraint.Constant = 0;
            }
            if (string.IsNullOrEmpty(followUpAssigneeLabel.Text) || followUpAssigneeLabel.Text == "None".Translate())
            {
                extraHeightNeededForHeaderView -= followUpAssigneeNameHeight;
                followUpAssigneeLabelHeightConstraint.Constant = 0;
                followUpAssigneeImageHeightConstraint.Constant = 0;
                followUpAssigneeHeaderHeightConstraint.Constant = 0;
            }
            else
            {
                // When a follow-up assignee is shown, its heading, label and icon get fixed
                // heights of 25, 30 and 40, replacing the measured height from
                // FollowUpAssigneeName; the frame height still counts the nib height for this row.
                followUpAssigneeHeaderHeightConstraint.Constant = 25;
                followUpAssigneeLabelHeightConstraint.Constant = 30;
                followUpAssigneeImageHeightConstraint.Constant = 40;
            }

            if (string.IsNullOrEmpty(followUpInstructionLabel.Text) || followUpInstructionLabel.Text == "None".Translate())
            {
                // An empty or None instruction collapses the instruction row and also zeroes the
                // follow-up assignee heading, even when an assignee is shown.
                extraHeightNeededForHeaderView -= followUpInstructionHeight;
                followUpAssigneeHeaderHeightConstraint.Constant = 0;
                followUpInstructionLabelHeightConstraint.Constant = 0;
                followUpInstructionImageHeightConstraint.Constant = 0;
                followUpAssigneeHeaderHeightConstraint.Constant = 0;
                followUpAssigneeInstructionHeaderHeightConstraint.Constant = 0;
                underlineToFollowUpAssigneeInstructionConstraint.Active = false;
            }

            // When both follow-up headings read alike and both values read alike, the instruction
            // row's icon, label and headings collapse and its underline constraint is dropped, so
            // the same text is not shown twice; the running total is not changed, so the frame
            // keeps that row's height.
            if (string.Compare(followUpAssigneeInstructionHeaderLabel.Text, followUpAssigneeHeaderLabel.Text) == 0)
            {
                if (string.Compare(followUpInstructionLabel.Text, followUpAssigneeLabel.Text) == 0)
                {
                    if (followUpInstructionLabel.Text.Length >= followUpInstructionLabel.Text.Length)
                    {
                        followUpInstructionImageHeightConstraint.Constant = 0;
                        followUpInstructionLabelHeightConstraint.Constant = 0;
                        followUpAssigneeHeaderHeightConstraint.Constant = 0;
                        followUpAssigneeInstructionHeaderHeightConstraint.Constant = 0;
                        underlineToFollowUpAssigneeInstructionConstraint.Active = false;
                    }
                    else
                    {
                        followUpAssigneeImageHeightConstraint.Constant = 0;
                        followUpAssigneeLabelHeightConstraint.Constant = 0;
                        followUpAssigneeHeaderHeightConstraint.Constant = 0;
                        followUpAssigneeInstructionHeaderHeightConstraint.Constant = 0;
                        underlineToFollowUpAssigneeInstructionConstraint.Active = false;
                    }
                }
            }

            // With a 21-point recurring row and a 20-point category row both empty, the header
            // becomes 410 - 41 = 369 points tall; the width is kept.
            var updatedHeightOfHeader = defaultHeightOfHeaderView + extraHeightNeededForHeaderView;
            var frameToUpdate = Frame;
            frameToUpdate.Size = new CGSize(Frame.Size.Width, updatedHeightOfHeader);
            Frame = frameToUpdate;

            var workOrderTitleImage = new UIImageView();
            var workOrderIconImage = new UIImage();

            // Picks the title icon from two shared flags: a recurring task id selects a recurring
            // icon, and a parent id selects the secondary variant of either icon.
            if (string.IsNullOrEmpty(WorkOrderHelper.RecurringWOTaskId))
            {
                workOrderIconImage = string.IsNullOrEmpty(WorkOrderHelper.ParentId) ? UIImage.FromBundle("SW_Home") : UIImage.FromBundle("workOrder_Secondary");
            }
            else
            {
                workOrderIconImage = string.IsNullOrEmpty(WorkOrderHelper.ParentId) ? UIImage.FromBundle("RecurringWO") : UIImage.FromBundle("recurringWO_Secondary");
            }

            workOrderTitleImage.Image = workOrderIconImage;
            // The icon goes in front of the title as a 24 by 24 text attachment, and the four
            // leading spaces keep it apart from the title text.
            var workOrderTitleString = $"    {workOrderTitleLabel.Text}";

            var iconAttachment = new NSTextAttachment
            {
                Image = workOrderTitleImage.Image,
                Bounds = new CGRect(0, 0, 24, 24)
            };

            var iconString = NSMutableAttributedString.FromAttachment(iconAttachment);
            var composition = new NSMutableAttributedString(string.Empty);
            composition.Append(iconString);
            composition.Append(new NSAttributedString(workOrderTitleString));
            workOrderTitleLabel.AttributedText = composition;

            // For users who are not super admins, the notification button is shown and exposed to
            // accessibility; for super admins it stays as the nib left it.
            if (UserHelper.IsSuperAdmin == false)
            {
                setNotificationSettingButton.IsAccessibilityElement = true;
                setNotificationSettingButton.Hidden = false;
            }

            addSubtaskButton.SetTitle("+ Add Subtask".Translate(), UIControlState.Normal);

            // Any URL turns the location blue, though LocationTapped also needs isUnitImported to
            // open it.
            if (storedgeUnitDetailUrl != null)
            {
                locationNameLabel.TextColor = UIColorHelper.BlueColor;
            }

            // Turning on interaction here lets any tap recognizer that CategoryName attached
            // fire after the frame update.
            categoryNameLabel.UserInteractionEnabled = true;
        }

        [Action("AddSubtaskButton_TouchUpInside:")]
        void AddSubtaskButton_TouchUpInside(NSObject sender)
        {
            // Forwards the nib's button action to AddSubtaskButtonClick, passing null rather than
            // EventArgs.Empty.
            AddSubtaskButtonClick?.Invoke(this, null);
        }

        [Action("NotificationButton_TouchUpInside:")]
        void NotificationButton_TouchUpInside(NSObject sender)
        {
            // Raises NotificationButtonClick for the owner; AwakeFromNib also wires the button's
            // TouchUpInside to this method.
            NotificationButtonClick?.Invoke(this, null);
        }

        /// <summary>
        /// Disposes the managed wrappers of the header's labels and buttons; the null-conditional
        /// calls skip any reference that was never set.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            PriorityLabel?.Dispose();
            StatusLabel?.Dispose();
            NotificationButton?.Dispose();
            assigneeNameLabel?.Dispose();
            createdByLabel?.Dispose();
            createdOnDateLabel?.Dispose();
            AddSubtaskButton?.Dispose();
            currentStatusLabel?.Dispose();
            facilityNameLabel?.Dispose();
            locationNameLabel?.Dispose();
            recurringForLabel?.Dispose();
            categoryNameLabel?.Dispose();
            dueDateLabel?.Dispose();
            followUpAssigneeLabel?.Dispose();
            subtaskCountLabel?.Dispose();
            workOrderDescriptionLabel?.Dispose();
            workOrderTitleLabel?.Dispose();
            followUpInstructionLabel?.Dispose();
        }

    }
}
