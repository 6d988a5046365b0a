using System;
using System.CodeDom.Compiler;
using CoreGraphics;
using Foundation;
using UIKit;

namespace WorkOrder.iOS.TableCell
{
    [Register("WorkOrderAssignedToMeTableViewCell")]
    public class WorkOrderAssignedToMeTableViewCell : UITableViewCell
    {
        // Public Properties

        public string ID
        {
            set => IDLabel.Text = value;
        }

        public string Name
        {
            set => NameLabel.Text = value;
        }

        public string AssingedToMeDescription
        {
            set => DescriptionLabel.Text = value;
        }

        public string Facility
        {
            set => FacilityLabel.Text = value;
        }

        public string Location
        {
            set => LocationLabel.Text = value;
        }

        public string Status
        {
            set => StatusLabel.Text = value;
        }

        public CGColor StatusColor
        {
            set { }
        }

        public UIColor TextColor
        {
            set
            {
                IDLabel.TextColor = value;
                NameLabel.TextColor = value;
                FacilityLabel.TextColor = value;
                LocationLabel.TextColor = value;
                PriorityLabel.TextColor = value;
            }
        }

        public string Priority
        {
            set => PriorityLabel.Text = value.ToLower();
        }

        public UIColor PriorityColor
        {
            get => PriorityLabel.BackgroundColor;
            set => PriorityLabel.BackgroundColor = value;
        }

        public UIColor PriorityTextColor
        {
            get => PriorityLabel.TextColor;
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
        UILabel closedOnLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        NSLayoutConstraint closedOnLabelHeightConstraint { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        NSLayoutConstraint closedOnTopConstraint { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel closedOnValueLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        NSLayoutConstraint closedOnValueLabelHeightConstraint { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel DescriptionLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel FacilityLabel { get; set; }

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

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIView underlineView { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        NSLayoutConstraint underlineViewHeightConstraint { get; set; }

        void ReleaseDesignerOutlets()
        {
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

            if (closedOnTopConstraint != null)
            {
                closedOnTopConstraint.Dispose();
                closedOnTopConstraint = null;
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

            if (DescriptionLabel != null)
            {
                DescriptionLabel.Dispose();
                DescriptionLabel = null;
            }

            if (FacilityLabel != null)
            {
                FacilityLabel.Dispose();
                FacilityLabel = null;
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

            if (underlineView != null)
            {
                underlineView.Dispose();
                underlineView = null;
            }

            if (underlineViewHeightConstraint != null)
            {
                underlineViewHeightConstraint.Dispose();
                underlineViewHeightConstraint = null;
            }
        }
    }
}
