/*
 * Shows work order filter units as rows with a radio button. The items' IsChecked flags are the
 * source of truth. GetView paints each radio button from its flag and remembers the checked item
 * and its button. A row tap clears the first checked unit, toggles the tapped one and redraws
 * every row. Callers read the choice from the IsChecked flags in the public list.
 */
using Android.Content;
using Android.Graphics;
using Android.Provider;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using System;
using System.Collections.Generic;
using WorkOrder.Common;
using WorkOrder.Dependencies.MessageBox;
using WorkOrder.Droid.Activities;
using WorkOrder.Models;
using WorkOrder.ViewModels;

namespace WorkOrder.Droid.Adapters
{
    class WorkOrderUnitAdapter : BaseAdapter
    {
        WorkOrderActivity activity;
        Context context;
        /// <summary>
        /// Public so callers can read the IsChecked flags after a pick. Count treats a null list as
        /// empty.
        /// </summary>
        public List<WorkOrderFilterListModel> workOrderFilterUnitLists = new List<WorkOrderFilterListModel>();
        /// <summary>
        /// Item most recently checked, set both in GetView and in the click handler. It is used to
        /// clear the old choice when another row is tapped.
        /// </summary>
        WorkOrderFilterListModel lastSelectedItem;
        int lastSelectedPosition = -1;
        bool callOnce = true;
        private WorkOrderFilterListModel selectedVendor;
        /// <summary>
        /// Radio button last seen for the checked item, compared by reference with the tapped row's
        /// button.
        /// </summary>
        AppCompatRadioButton lastCheckedCheckBox;

        public WorkOrderUnitAdapter(List<WorkOrderFilterListModel> AddWorkOrderUnitLisst, WorkOrderActivity activity, Context context)
        {
            this.activity = activity;
            this.context = context;
            workOrderFilterUnitLists = AddWorkOrderUnitLisst;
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
            WorkOrderUnitAdapterViewHolder holder = null;

            if (convertView != null)
            {
                holder = convertView.Tag as WorkOrderUnitAdapterViewHolder;
            }
            else
            {
                holder = new WorkOrderUnitAdapterViewHolder();
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.unit_recycler_item, parent, false);
                holder.UnitName = convertView.FindViewById<TextView>(Resource.Id.unitTextView);
                holder.UnitCheckbox = convertView.FindViewById<AppCompatRadioButton>(Resource.Id.unitCheckbox);
                convertView.Tag = holder;
            }

            var item = workOrderFilterUnitLists[position];
            holder.UnitName.Text = item.Name;
            // The position stored on the radio button lets the click handler map a tapped row back
            // to its list item.
            holder.UnitCheckbox.Tag = position;

            // Checked and Selected are both set from IsChecked, so rebinding after
            // NotifyDataSetChanged makes each row match the model.
            if (item.IsChecked)
            {
                holder.UnitCheckbox.Checked = true;
                holder.UnitCheckbox.Selected = true;
                lastSelectedItem = item;
                lastCheckedCheckBox = holder.UnitCheckbox;
            }
            else
            {
                holder.UnitCheckbox.Checked = false;
                holder.UnitCheckbox.Selected = false;
            }

            // Detach, then attach, so a recycled row keeps a single subscription.
            convertView.Click -= CategoryCheckBox_Click;
            convertView.Click += CategoryCheckBox_Click;
            return convertView;
        }

        private void CheckLastSelectedItemBeforeScrolling(AppCompatRadioButton radioButton)
        {
        }

        private void CategoryCheckBox_Click(object sender, EventArgs e)
        {
            // Clears the first checked unit up front and remembers it as the previous choice.
            var tappedItem = workOrderFilterUnitLists.Find(x => x.IsChecked);
            if (tappedItem != null)
            {
                tappedItem.IsChecked = false;
                lastSelectedItem = tappedItem;
            }

            var itemView = sender as LinearLayout;
            // Relies on the radio button being the third child of the row's root LinearLayout.
            AppCompatRadioButton checkBox = itemView.GetChildAt(2) as AppCompatRadioButton;
            // Tapping the unit that is already checked restores its flag and returns without a
            // redraw, so a choice can't be cleared by tapping it again.
            if (tappedItem != null && tappedItem == workOrderFilterUnitLists[(int)checkBox.Tag])
            {
                tappedItem.IsChecked = true;
                return;
            }

            if (lastSelectedItem == null)
            {
                lastSelectedItem = workOrderFilterUnitLists[(int)checkBox.Tag];
            }

            if (lastCheckedCheckBox == null)
            {
                lastCheckedCheckBox = checkBox;
            }

            // Example: A is checked and B is tapped. A's flag was already cleared above, and here
            // A's button is unselected. B then becomes the last item, and because its button is
            // not selected, it gets Selected and IsChecked set before the redraw.
            if (lastCheckedCheckBox != checkBox)
            {
                lastCheckedCheckBox.Selected = false;
                lastSelectedItem.IsChecked = false;
            }

            lastSelectedItem = workOrderFilterUnitLists[(int)checkBox.Tag];
            lastCheckedCheckBox = checkBox;

            if (checkBox.Selected)
            {
                checkBox.Selected = false;
                lastSelectedItem.IsChecked = false;
            }
            else
            {
                checkBox.Selected = true;
                lastSelectedItem.IsChecked = true;
            }

            // Redraws so every row's radio button follows the updated IsChecked flags.
            NotifyDataSetChanged();
        }

        public override int Count
        {
            get
            {
                return workOrderFilterUnitLists?.Count ?? 0;
            }
        }
    }

    class WorkOrderUnitAdapterViewHolder : Java.Lang.Object
    {
        public TextView UnitName { get; set; }
        public AppCompatRadioButton UnitCheckbox { get; set; }
    }
}
