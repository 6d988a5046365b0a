using System;
using System.CodeDom.Compiler;
using Foundation;
using UIKit;

namespace WorkOrder.iOS.TableCell
{
    [Register("WorkOrderNotesTableViewCell")]
    public class WorkOrderNotesTableViewCell : UITableViewCell
    {
        // Public Properties

        public string CreatedBy
        {
            set => CreatedByLabel.Text = value;
        }

        public string Time
        {
            set => TimeLabel.Text = value;
        }

        public string Notes
        {
            set => NotesLabel.Text = value;
        }

        //Events
        public event EventHandler EditButtonTouchedUpInside;

        // Outlets

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel CreatedByLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton EditNote { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel NotesLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel TimeLabel { get; set; }

        //UIControl Events

        [Action("EditNote_TouchUpInside:")]
        [GeneratedCode("iOS Designer", "1.0")]
        void EditNote_TouchUpInside(UIButton sender) => EditButtonTouchedUpInside?.Invoke(this, EventArgs.Empty);

        void ReleaseDesignerOutlets()
        {
            if (CreatedByLabel != null)
            {
                CreatedByLabel.Dispose();
                CreatedByLabel = null;
            }

            if (EditNote != null)
            {
                EditNote.Dispose();
                EditNote = null;
            }

            if (NotesLabel != null)
            {
                NotesLabel.Dispose();
                NotesLabel = null;
            }

            if (TimeLabel != null)
            {
                TimeLabel.Dispose();
                TimeLabel = null;
            }
        }
    }
}
