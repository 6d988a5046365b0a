using UIKit;
using System;
using System.CodeDom.Compiler;
using Foundation;

namespace WorkOrder.iOS.TableCell
{
    [Register("WorkOrderAssignedToAllTableViewCell")]
    public class WorkOrderAssignedToAllTableViewCell : UITableViewCell
    {
        //Public Properties

        public string ID
        {
            set => IDLabel.Text = value;
        }

        public string Name
        {
            set => NameLabel.Text = value;
        }

        public string AssignedToAllDescription
        {
            set => DescriptionLabel.Text = value;
        }

        public string Facility
        {
            set => FacilityName.Text = value;
        }

        public string Location
        {
            set => LocationLabel.Text = value;
        }

        public string Assignee
        {
            set => AssigneeLabel.Text = value;
        }

        public string CreatedBy
        {
            set => CreatedByLabel.Text = value;
        }

        public string Status
        {
            set => StatusLabel.Text = value;
        }

        public CoreGraphics.CGColor StatusColor
        {
            set { }
        }

        public UIColor TextColor
        {
            set { }
        }

        public string Priority
        {
            set => PriorityLabel.Text = value.ToLower();
        }

        public UIColor PriorityColor
        {
            set => PriorityLabel.BackgroundColor = value;
        }

        public UIColor PriorityTextColor
        {
            set => PriorityLabel.TextColor = value;
        }

        public string ClosedOn
        {
            set => closedOnValueLabel.Text = value;
        }

        public UILabel ClosedOnLabel => closedOnLabel;

        public NSLayoutConstraint ClosedOnLabelHeightConstraint => closedOnLabelHeightConstraint;

        // Outlets

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel AssigneeLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        NSLayoutConstraint closedOnBottomConstraint { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel closedOnLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        NSLayoutConstraint closedOnLabelHeightConstraint { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel closedOnValueLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        NSLayoutConstraint closedOnValueLabelHeightConstraint { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel CreatedByLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel DescriptionLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel FacilityName { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel IDLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel LocationLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel NameLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel PriorityLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel StatusLabel { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (AssigneeLabel != null)
            {
                AssigneeLabel.Dispose();
                AssigneeLabel = null;
            }

            if (closedOnBottomConstraint != null)
            {
                closedOnBottomConstraint.Dispose();
                closedOnBottomConstraint = null;
            }

            if (closedOnLabel != null)
            {
                closedOnLabel.Dispose();
                closedOnLabel = null;
            }

            if (closedOnLabelHeightConstraint != null)
            {
                closedOnLabelHeightConstraint.Dispose();
                closedOnLabelHeightConstraint = null;
            }

            if (closedOnValueLabel != null)
            {
                closedOnValueLabel.Dispose();
                closedOnValueLabel = null;
            }

            if (closedOnValueLabelHeightConstraint != null)
            {
                closedOnValueLabelHeightConstraint.Dispose();
                closedOnValueLabelHeightConstraint = null;
            }

            if (CreatedByLabel != null)
            {
                CreatedByLabel.Dispose();
                CreatedByLabel = null;
            }

            if (DescriptionLabel != null)
            {
                DescriptionLabel.Dispose();
                DescriptionLabel = null;
            }

            if (FacilityName != null)
            {
                FacilityName.Dispose();
                FacilityName = null;
            }

            if (IDLabel != null)
            {
                IDLabel.Dispose();
                IDLabel = null;
            }

            if (LocationLabel != null)
            {
                LocationLabel.Dispose();
                LocationLabel = null;
            }

            if (NameLabel != null)
            {
                NameLabel.Dispose();
                NameLabel = null;
            }

            if (PriorityLabel != null)
            {
                PriorityLabel.Dispose();
                PriorityLabel = null;
            }

            if (StatusLabel != null)
            {
                StatusLabel.Dispose();
                StatusLabel = null;
            }
        }
    }
}
