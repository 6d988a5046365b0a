/*
 * Lists a work order's subtasks as cards with a location, a description, a state toggle, and edit
 * and delete buttons. Each button tap is forwarded to the owning description activity along with
 * the subtask's Id. Buttons carry the Id in their Tag, and their handlers are wired only while the
 * work order is not closed. Closed subtasks are grayed out and lose edit and delete. Descriptions
 * longer than 60 characters are cut to 61 with a clickable View more, which expands to the full
 * text and a View less that shrinks it again.
 */
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System;
using System.Collections.Generic;
using WorkOrder.Droid.Activities;
using WorkOrder.Models.ServerResponses;

namespace WorkOrder.Droid.Adapters
{
    class WorkOrderSubtaskAdapter : BaseAdapter
    {
        /// <summary>
        /// Inflates rows and receives every button callback. Its WorkOrderDetail status decides
        /// whether the buttons are wired.
        /// </summary>
        private WorkOrderDescriptionActivity workorderDescriptionActivity;
        private List<WorkOrderSubTask> workOrderSubTasks;

        public WorkOrderSubtaskAdapter(WorkOrderDescriptionActivity workorderDescriptionActivity, List<WorkOrderSubTask> workOrderSubTasks)
        {
            this.workorderDescriptionActivity = workorderDescriptionActivity;
            this.workOrderSubTasks = workOrderSubTasks;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            // Uses the subtask's server Id rather than the list position.
            return workOrderSubTasks[position].Id;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = convertView;
            WorkOrderSubtaskAdapterViewHolder holder = null;
            if (row != null)
            {
                holder = row.Tag as WorkOrderSubtaskAdapterViewHolder;
            }

            // The Tag may be missing or may not be this holder type. Checking for null after the
            // cast decides whether a fresh row is inflated.
            if (holder == null)
            {
                holder = new WorkOrderSubtaskAdapterViewHolder();
                var layoutInflater = workorderDescriptionActivity.GetSystemService(Android.Content.Context.LayoutInflaterService).JavaCast<LayoutInflater>();
                row = layoutInflater.Inflate(Resource.Layout.work_order_my_subtask_list, parent, false);
                holder.CellCardView = row.FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.cell_card);
                holder.ChangeStateButton = row.FindViewById<Button>(Resource.Id.changeStateBtn);
                holder.Location = row.FindViewById<TextView>(Resource.Id.loactionTextView);
                holder.TaskDescription = row.FindViewById<TextView>(Resource.Id.taskDescriptionTextView);
                holder.EditButton = row.FindViewById<Button>(Resource.Id.editBtn);
                holder.DeleteButton = row.FindViewById<Button>(Resource.Id.deleteBtn);
                row.Tag = holder;
            }

            var taskObj = workOrderSubTasks[position];

            holder.Location.Text = taskObj.UnitName;
            holder.TaskDescription.Text = taskObj.Task;
            // Each button's Tag holds the subtask Id, which its click handler casts back to Int32
            // and passes to the activity.
            holder.ChangeStateButton.Tag = taskObj.Id;
            holder.EditButton.Tag = taskObj.Id;
            holder.DeleteButton.Tag = taskObj.Id;
            // Handlers are always detached first, so a recycled row never keeps a subscription
            // from its previous binding. They are reattached only when the work order is not
            // closed, so on a closed work order the buttons do nothing.
            holder.ChangeStateButton.Click -= ChangeStateButton_Click;
            holder.EditButton.Click -= EditButton_Click;
            holder.DeleteButton.Click -= DeleteButton_Click;
            if (workorderDescriptionActivity.WorkOrderDetail.WorkOrderStatus != (int)Common.WorkOrderStatus.Closed)
            {
                holder.ChangeStateButton.Click += ChangeStateButton_Click;
                holder.EditButton.Click += EditButton_Click;
                holder.DeleteButton.Click += DeleteButton_Click;
            }

            // A closed subtask keeps its state button but hides and disables edit and delete. The
            // else branch restores all of these, which matters because a recycled row may still
            // carry closed styling.
            if (taskObj.State == WorkOrder.Models.ServerResponses.SubTaskState.Closed)
            {
                holder.CellCardView.SetCardBackgroundColor(Android.Graphics.Color.LightGray);
                holder.ChangeStateButton.SetBackgroundResource(Resource.Drawable.red_checkbox_selected);
                holder.EditButton.Enabled = false;
                holder.EditButton.Visibility = ViewStates.Invisible;
                holder.DeleteButton.Enabled = false;
                holder.DeleteButton.Visibility = ViewStates.Invisible;
            }
            else
            {
                holder.CellCardView.SetCardBackgroundColor(Android.Graphics.Color.White);
                holder.ChangeStateButton.SetBackgroundResource(Resource.Drawable.red_checkbox);
                holder.EditButton.Enabled = true;
                holder.EditButton.Visibility = ViewStates.Visible;
                holder.DeleteButton.Enabled = true;
                holder.DeleteButton.Visibility = ViewStates.Visible;
            }

            // Runs after the description text is set, because it reads that text as the full
            // version to truncate.
            AddViewMoreAndLess(holder.TaskDescription);
            return row;
        }

        void ChangeStateButton_Click(object sender, EventArgs e)
        {
            var PostID = (Int32)((Button)sender).Tag;
            workorderDescriptionActivity.ChangeSubTaskState(PostID);
        }

        void EditButton_Click(object sender, EventArgs e)
        {
            var PostID = (Int32)((Button)sender).Tag;
            workorderDescriptionActivity.EditSubTask(PostID);
        }

        void DeleteButton_Click(object sender, EventArgs e)
        {
            var PostID = (Int32)((Button)sender).Tag;
            workorderDescriptionActivity.DeleteSubTask(PostID);
        }

        public override int Count
        {
            get
            {
                return workOrderSubTasks.Count;
            }
        }

        /// <summary>
        /// Needs the full text already in the view. Text of 60 characters or fewer is left plain.
        /// Longer text is replaced by a spannable with a clickable label, and clicking that label
        /// toggles between the truncated and full forms.
        /// </summary>
        private void AddViewMoreAndLess(TextView TextViewNotes)
        {
            //Show few lines and view more by default
            string defaultNotes = TextViewNotes.Text;
            if (TextViewNotes.Text.Length > 60)
            {
                // Lifts any line cap so the expanded text can show completely.
                TextViewNotes.SetMaxLines(int.MaxValue);
                string moreString = "View more";
                string suffix = "  " + moreString;
                // The suffix is two spaces plus View more, 11 characters. So 61 - 11 - 3 = 47
                // characters of the text are kept, followed by three dots and the suffix, giving a
                // 61-character string.
                string actionDisplayText = defaultNotes.Substring(0, 61 - suffix.Length - 3) + "..." + suffix;

                //Creating Spannable String
                SpannableString truncatedSpannableString = new SpannableString(actionDisplayText);
                // Start index of the clickable span, where the label sits in the display string.
                int startIndex = actionDisplayText.IndexOf(moreString);
                //initializing clickableSpans for View And View More
                CustomSpnable clickSpnable = new CustomSpnable();
                clickSpnable.Click += ((x) =>
                {
                    // Tells the two states apart by length. The truncated text is 61 characters,
                    // while the expanded text is the full text (at least 61) plus the 11-character
                    // suffix, so at least 72 and never equal.
                    if (TextViewNotes.Text.Length == truncatedSpannableString.Length())
                    {
                        //Show full text and view less
                        moreString = "View less";
                        suffix = "  " + moreString;
                        actionDisplayText = defaultNotes.Substring(0) + suffix;
                        SpannableString SpannableString = new SpannableString(actionDisplayText);
                        startIndex = actionDisplayText.IndexOf(moreString);
                        // The same span object is used for both forms, so its one Click handler
                        // drives every toggle.
                        SpannableString.SetSpan(clickSpnable, startIndex, startIndex + moreString.Length, SpanTypes.ExclusiveExclusive);
                        TextViewNotes.TextFormatted = SpannableString;
                    }
                    else
                    {
                        moreString = "View more";
                        suffix = "  " + moreString;
                        actionDisplayText = defaultNotes.Substring(0, 61 - suffix.Length - 3) + "..." + suffix;
                        truncatedSpannableString = new SpannableString(actionDisplayText);
                        startIndex = actionDisplayText.IndexOf(moreString);
                        truncatedSpannableString.SetSpan(clickSpnable, startIndex, startIndex + moreString.Length, SpanTypes.ExclusiveExclusive);
                        TextViewNotes.TextFormatted = truncatedSpannableString;
                    }
                    // LinkMovementMethod routes touches on the text to clickable spans, and it is
                    // set again after each text swap.
                    TextViewNotes.MovementMethod = new LinkMovementMethod();
                });

                //Inital state. Strings are 61 length and has added View more String. lenght is determined according to screen width.
                truncatedSpannableString.SetSpan(clickSpnable, startIndex, startIndex + moreString.Length, SpanTypes.ExclusiveExclusive);
                TextViewNotes.TextFormatted = truncatedSpannableString;
                TextViewNotes.MovementMethod = new LinkMovementMethod();
            }
        }
    }

    class WorkOrderSubtaskAdapterViewHolder : Java.Lang.Object
    {
        public AndroidX.CardView.Widget.CardView CellCardView { get; set; }
        public Button ChangeStateButton { get; set; }
        public TextView Location { get; set; }
        public TextView TaskDescription { get; set; }
        public Button EditButton { get; set; }
        public Button DeleteButton { get; set; }
    }
}
