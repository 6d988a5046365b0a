/*
 * Lists facility filter entries, each a name with a radio button, and marks the chosen entry
 * through the IsChecked flags on the model list. GetView binds each row from its model, stores the
 * row position in the radio button's Tag, and wires the row click to CategoryCheckBox_Click. That
 * handler clears the current check, records the tapped entry, raises facilityIdChange with its Id,
 * toggles that entry and then rebinds every row. The lastSelectedItem and lastCheckedCheckBox
 * fields carry state between GetView and the handler.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using WorkOrder.Droid.Activities;
using WorkOrder.Droid.Common;
using WorkOrder.Models;
using Object = Java.Lang.Object;

namespace WorkOrder.Droid.Adapters
{
    class WorkOrderFacilityAdapter : BaseAdapter
    {
        WorkOrderActivity activity;
        Context context;
        List<AddWorkOrderFacilitiesList> facilityList;
        private int lastSelectedPosition = -1;
        WorkOrderFilterListModel lastSelectedItem;
        WorkOrderFilterListModel selectedVendor;
        private bool callOnce = true;
        /// <summary>
        /// This holds a view that may be recycled for another row. It is compared by identity with
        /// the tapped radio button.
        /// </summary>
        AppCompatRadioButton lastCheckedCheckBox;
        public List<WorkOrderFilterListModel> workOrderFilterFacilitiesLists = new List<WorkOrderFilterListModel>();
        /// <summary>
        /// Subscribers receive the chosen facility's Id as the sender argument. The handler invokes
        /// it directly, so a subscriber must be attached before any row is clicked.
        /// </summary>
        public EventHandler facilityIdChange;
        public WorkOrderFacilityAdapter(List<WorkOrderFilterListModel> facilityList, WorkOrderActivity activity, Context context)
        {
            workOrderFilterFacilitiesLists = facilityList;
            this.activity = activity;
            this.context = context;
        }
        public override Object GetItem(int position)
        {
            // This returns the boxed position, not the model entry.
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            WorkOrderFacilityAdapterViewHolder viewHolder = null;
            if (convertView != null)
                viewHolder = convertView.Tag as WorkOrderFacilityAdapterViewHolder;
            else
            {
                viewHolder = new WorkOrderFacilityAdapterViewHolder();
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.work_order_facility_adapter_item, parent, false);
                viewHolder.FacilityName = convertView.FindViewById<TextView>(Resource.Id.txt_facility_name_wo);
                viewHolder.FacilityCheckBox = convertView.FindViewById<AppCompatRadioButton>(Resource.Id.cbx_facility_name_wo);
                convertView.Tag = viewHolder;

            }

            var item = workOrderFilterFacilitiesLists[position];
            viewHolder.FacilityName.Text = item.Name;
            // The click handler reads this position to map the tapped radio button back to its
            // model entry.
            viewHolder.FacilityCheckBox.Tag = position;
            // Whichever checked row is bound last becomes the last selected item and button, so
            // scrolling can reassign them.
            if (item.IsChecked)
            {
                viewHolder.FacilityCheckBox.Checked = true;
                viewHolder.FacilityCheckBox.Selected = true;
                lastSelectedItem = item;
                lastCheckedCheckBox = viewHolder.FacilityCheckBox;
            }
            else
            {
                viewHolder.FacilityCheckBox.Checked = false;
                viewHolder.FacilityCheckBox.Selected = false;

            }


            // Unsubscribing before subscribing keeps exactly one handler when a recycled row is
            // bound again.
            convertView.Click -= CategoryCheckBox_Click;
            convertView.Click += CategoryCheckBox_Click;


            return convertView;


        }


        private void CheckLastSelectedItemBeforeScrolling(AppCompatRadioButton radioButton)
        {
        }

        private void CategoryCheckBox_Click(object sender, EventArgs e)
        {
            // The first checked entry is unchecked up front, so the branches below start from a
            // state with no checked entry.
            var workOrderFilterFacilities = workOrderFilterFacilitiesLists.Find(item => item.IsChecked);
            if (workOrderFilterFacilities != null)
            {
                workOrderFilterFacilities.IsChecked = false;
                this.lastSelectedItem = workOrderFilterFacilities;
            }

            LinearLayout ll = sender as LinearLayout;
            // This relies on the radio button being the third child of the row's LinearLayout.
            AppCompatRadioButton rb = ll.GetChildAt(2) as AppCompatRadioButton;
            
            if (lastCheckedCheckBox != null)
            {
                // Tapping the entry that is already checked restores its flag and returns, so no
                // event fires and the entry stays checked.
                if (workOrderFilterFacilities != null && workOrderFilterFacilitiesLists[(int)rb.Tag] == workOrderFilterFacilities)
                {
                    workOrderFilterFacilities.IsChecked = true;
                    return;
                }
            }
            
            if (lastSelectedItem == null)
            {
                lastSelectedItem = workOrderFilterFacilitiesLists[(int)rb.Tag];
            }


            if (lastCheckedCheckBox == null)
            {
                lastCheckedCheckBox = rb;
            }

            // When a different row is tapped, the previously chosen button and entry are cleared,
            // for example A is deselected when B is tapped.
            if (lastCheckedCheckBox != rb)
            {
                lastCheckedCheckBox.Selected = false;
                lastSelectedItem.IsChecked = false;
            }
            lastSelectedItem = workOrderFilterFacilitiesLists[(int)rb.Tag];
            lastCheckedCheckBox = rb;
            // The event fires before the toggle below, so it reports the tapped entry whatever its
            // resulting state.
            this.facilityIdChange.Invoke(lastSelectedItem.Id, e);


            // The check state follows the button's Selected flag. A button that was not selected
            // becomes selected, and its entry is marked checked.
            if (rb.Selected == true)
            {
                rb.Selected = false;
                lastSelectedItem.IsChecked = false;
            }
            else
            {
                rb.Selected = true;
                lastSelectedItem.IsChecked = true;
            }


            // Rebinding redraws every visible row from the IsChecked flags, so the radio buttons
            // match the model.
            NotifyDataSetChanged();
        }

        public override int Count
        {
            get
            {
                // A null list counts as zero rows.
                return workOrderFilterFacilitiesLists?.Count ?? 0;
            }
        }
    }
    class WorkOrderFacilityAdapterViewHolder : Object
    {
        public TextView FacilityName { get; set; }
        public AppCompatRadioButton FacilityCheckBox { get; set; }
    }
}
