/*
 * Shows assignable users as checkbox rows and keeps a shared selection list of their Ids. GetView
 * paints each row from whether its Id is in that list. A row click flips the checkbox, recolors
 * the name, and adds or removes the Id in the same list. The adapter holds the caller's list
 * object and edits it in place, so the caller reads the final selection through its own reference.
 */
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using System;
using System.Collections.Generic;
using WorkOrder.Models;

namespace WorkOrder.Droid.Adapters
{
    public class ReportIssueUserNameListAdapter : BaseAdapter
    {
        private Android.Content.Context context;
        private List<AssignedUserModel> reportIssueEmailsList;
        /// <summary>
        /// Holds user Ids, not email strings, and ConvertView_Click changes it directly.
        /// </summary>
        private List<string> selectedEmailsList;

        public ReportIssueUserNameListAdapter(Android.Content.Context context, List<AssignedUserModel> reportIssueEmailsList, List<string> selectedEmailsList)
        {
            this.context = context;
            this.reportIssueEmailsList = reportIssueEmailsList;
            this.selectedEmailsList = selectedEmailsList;
        }

        /// <summary>
        /// Only swaps the two references, so rows show the new data the next time GetView runs for
        /// them.
        /// </summary>
        public void UpdateWatcherList(List<AssignedUserModel> reportIssueEmailsList, List<string> selectedEmailsList)
        {
            this.reportIssueEmailsList = reportIssueEmailsList;
            this.selectedEmailsList = selectedEmailsList;
        }

        public override int Count
        {
            get
            {
                return this.reportIssueEmailsList.Count;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ReportIssueUserNameViewHolder holder = null;
            if (convertView != null)
            {
                holder = convertView.Tag as ReportIssueUserNameViewHolder;
            }
            else
            {
                holder = new ReportIssueUserNameViewHolder();
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.report_issue_user_name_row, parent, false);
                holder.UserNameText = convertView.FindViewById<TextView>(Resource.Id.emailTextView);
                holder.UserCheckBox = convertView.FindViewById<CheckBox>(Resource.Id.emailCheckBox);
                convertView.Tag = holder;
            }

            var item = this.reportIssueEmailsList[position];
            // Check state and text color follow whether this user's Id is in the selected list.
            if (selectedEmailsList != null && selectedEmailsList.Count > 0)
            {
                if (selectedEmailsList.Contains(item.Id))
                {
                    holder.UserNameText.SetTextColor(ContextCompat.GetColorStateList(context, Resource.Color.black));
                    holder.UserCheckBox.Checked = true;
                }
                else
                {
                    holder.UserNameText.SetTextColor(ContextCompat.GetColorStateList(context, Resource.Color.gray));
                    holder.UserCheckBox.Checked = false;
                }
            }
            else
            {
                // Reached when the selection is null or empty, so every row is drawn gray and
                // unchecked.
                holder.UserNameText.SetTextColor(ContextCompat.GetColorStateList(context, Resource.Color.gray));
                holder.UserCheckBox.Checked = false;
            }

            // The checkbox ignores its own taps so touches reach the row. The row's Click handler
            // is the only place the check state and the selection list change.
            holder.UserCheckBox.Clickable = false;
            // Stored on the holder so ConvertView_Click, which only receives the row view, knows
            // which Id to add or remove.
            holder.UserId = item.Id;
            holder.UserNameText.Text = item.FirstName + " " + item.LastName;
            // Removing before adding leaves one subscription when a recycled row is bound again.
            // Without the removal, each rebind would add another handler and a single tap would
            // toggle several times.
            convertView.Click -= ConvertView_Click;
            convertView.Click += ConvertView_Click;
            return convertView;
        }

        void ConvertView_Click(object sender, EventArgs e)
        {
            // Expects the row root to be a LinearLayout whose Tag is the holder set in GetView,
            // and expects selectedEmailsList to be non-null.
            var viewTagObj = (sender as LinearLayout).Tag as ReportIssueUserNameViewHolder;
            var checkBox = viewTagObj.UserCheckBox;
            var textView = viewTagObj.UserNameText;
            // The checkbox is flipped first, and its new state decides the color and the list
            // change. For example, an unchecked row becomes checked, turns black and appends its
            // Id.
            checkBox.Checked = !checkBox.Checked;
            if (checkBox.Checked)
            {
                textView.SetTextColor(ContextCompat.GetColorStateList(context, Resource.Color.black));
                // The Contains guard keeps an Id from being added twice.
                if (!selectedEmailsList.Contains(viewTagObj.UserId))
                {
                    selectedEmailsList.Add(viewTagObj.UserId);
                }
            }
            else
            {
                textView.SetTextColor(ContextCompat.GetColorStateList(context, Resource.Color.gray));
                if (selectedEmailsList.Contains(viewTagObj.UserId))
                {
                    selectedEmailsList.Remove(viewTagObj.UserId);
                }
            }
        }
    }

    class ReportIssueUserNameViewHolder : Java.Lang.Object
    {
        public string UserId { get; set; }
        public TextView UserNameText { get; set; }
        public CheckBox UserCheckBox { get; set; }
    }
}
