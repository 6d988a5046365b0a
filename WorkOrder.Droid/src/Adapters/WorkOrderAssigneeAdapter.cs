/*
 * Shows a single-choice list of assignees, each row holding first and last name and a radio
 * button. Each item's IsChecked flag decides what is shown as selected. GetView reuses rows
 * through the holder in Tag, stores the row position in the radio button's Tag and copies
 * IsChecked onto the button. A row tap runs CategoryCheckBox_Click, which clears the previously
 * checked item, marks the tapped one and calls NotifyDataSetChanged so visible rows rebind from
 * the flags. lastSelectedItem and lastCheckedCheckBox carry the previous choice between taps.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Android.Content;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using WorkOrder.Droid.Activities;
using WorkOrder.Models;

namespace WorkOrder.Droid.Adapters
{
    class WorkOrderAssigneeAdapter : BaseAdapter
    {
        WorkOrderActivity activity;
        private Context context;
        private List<AddWorkOrderFacilitiesList> facilityList;
        WorkOrderFilterListModel lastSelectedItem;
        WorkOrderFilterListModel selectedVendor;
        AndroidX.AppCompat.Widget.AppCompatRadioButton lastCheckedCheckBox;

        int lastSelectedPosition = -1;
        bool callOnce = true;
        public List<WorkOrderFilterListModel> workOrderFilterAssigneeLists = new List<WorkOrderFilterListModel>();

        public WorkOrderAssigneeAdapter(List<WorkOrderFilterListModel> assigneeList, WorkOrderActivity activity, Context context)
        {
            this.activity = activity;
            this.context = context;
           
            this.workOrderFilterAssigneeLists = assigneeList;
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

            WorkOrderAssigneeAdapterViewHolder holder = null;
            if (convertView != null)
            {
                holder = convertView.Tag as WorkOrderAssigneeAdapterViewHolder;
            }
            else
            {

                holder = new WorkOrderAssigneeAdapterViewHolder();
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.CustomCheckBox, parent, false);

                holder.AssignneeyName = convertView.FindViewById<TextView>(Resource.Id.checkboxText);
                holder.AssigneeCheckBox = convertView.FindViewById<AndroidX.AppCompat.Widget.AppCompatRadioButton>(Resource.Id.radioBtn);
                convertView.Tag = holder;
            }
           
            var listItem = workOrderFilterAssigneeLists[position];
            holder.AssignneeyName.Text = listItem.Name +" "+ listItem.LastName;
            // The click handler uses this stored position to map a tapped row back to its list
            // item.
            holder.AssigneeCheckBox.Tag = position;
            // Binding a checked item records it and its button as the last selection, so the next
            // tap knows which button to clear.
            if (listItem.IsChecked)
            {
                holder.AssigneeCheckBox.Checked = true;
                holder.AssigneeCheckBox.Selected = true;
                lastSelectedItem = listItem;
                lastCheckedCheckBox = holder.AssigneeCheckBox;
            }
            else
            {
                holder.AssigneeCheckBox.Checked = false;
                holder.AssigneeCheckBox.Selected = false;
            }

            // Removing the handler before adding it leaves a recycled row with exactly one click
            // handler.
            convertView.Click -= CategoryCheckBox_Click;
            convertView.Click += CategoryCheckBox_Click;
            return convertView;
        }

        void CheckLastSelectedItemBeforeScrolling(AndroidX.AppCompat.Widget.AppCompatRadioButton radioButton)
        {
        }
        /// <summary>
        /// Example: A is checked and B (position 1) is tapped. Find returns A and clears it. B is
        /// not A, so B's button is compared with A's button, which is deselected. lastSelectedItem
        /// becomes B. B's button was not Selected, so it is selected and B.IsChecked set. The
        /// rebind then shows only B as checked.
        /// </summary>
        void CategoryCheckBox_Click(object sender, EventArgs e)
        {

            var lastSelected = workOrderFilterAssigneeLists.Find(x => x.IsChecked);

            if (lastSelected != null)
            {
                lastSelected.IsChecked = false;
                lastSelectedItem = lastSelected;
            }



            var linaerLayout = sender as LinearLayout;
            // The row layout is the sender, and the radio button is expected at its child index 2.
            AndroidX.AppCompat.Widget.AppCompatRadioButton radioButton = linaerLayout.GetChildAt(2) as AndroidX.AppCompat.Widget.AppCompatRadioButton;
            // Clicking the row that is already selected returns early. Its IsChecked was
            // cleared above, so it is set again to keep the selection.
            if (lastSelected != null && lastSelected == workOrderFilterAssigneeLists[(int)radioButton.Tag])
            {
                lastSelected.IsChecked = true;
                return;
            }
            if (lastSelectedItem == null)
            {
                lastSelectedItem = workOrderFilterAssigneeLists[(int)radioButton.Tag];
            }
            if (lastCheckedCheckBox == null)
            {
                lastCheckedCheckBox = radioButton;
            }
            // When a different row is tapped, the old button and its item are cleared before the
            // new row is marked.
            if (lastCheckedCheckBox != radioButton)
            {
                lastCheckedCheckBox.Selected = false;
                lastSelectedItem.IsChecked = false;
            }

            lastSelectedItem = workOrderFilterAssigneeLists[(int)radioButton.Tag];
            lastCheckedCheckBox = radioButton;
            // Flips the tapped button's Selected state and keeps its item's IsChecked in step with
            // it.
            if (radioButton.Selected)
            {
                radioButton.Selected = false;
                lastSelectedItem.IsChecked = false;
            }
            else
            {
                radioButton.Selected = true;
                lastSelectedItem.IsChecked = true;
           
            }
            NotifyDataSetChanged();
        }

        /// <summary>
        /// A null list counts as zero rows.
        /// </summary>
        public override int Count => workOrderFilterAssigneeLists?.Count ?? 0;

    }
    /// <summary>
    /// Derives from Java.Lang.Object so an instance can be stored in a view's Tag.
    /// </summary>
    class WorkOrderAssigneeAdapterViewHolder : Java.Lang.Object
    {
        public TextView AssignneeyName { get; set; }
        public AndroidX.AppCompat.Widget.AppCompatRadioButton AssigneeCheckBox { get; set; }
    }
}
