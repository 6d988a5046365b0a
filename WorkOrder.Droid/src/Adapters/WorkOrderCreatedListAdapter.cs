/*
 * Backs a list of people in which a tap selects one row and clears the row chosen before it. Each
 * row shows a first and last name next to a radio button, and the radio's state follows the
 * model's IsChecked flag. GetView binds each row from the shared list and attaches one click
 * handler to each row view. That handler clears the previously checked model, toggles the tapped
 * row, then calls NotifyDataSetChanged so every visible row is rebound from the updated flags.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using WorkOrder.Droid.Activities;
using WorkOrder.Models;
using static Android.Resource;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace WorkOrder.Droid.Adapters
{
    class WorkOrderCreatedListAdapter : BaseAdapter
    {
        /// <summary>
        /// Holds the same list instance the caller passes to the constructor, so IsChecked changes
        /// made here are visible to whoever owns that list.
        /// </summary>
        public List<WorkOrderFilterListModel> workOrderFilterCreatedLists = new List<WorkOrderFilterListModel>();
        WorkOrderActivity activity;
        /// <summary>
        /// Model of the row most recently bound or tapped as checked; the click handler uses it to
        /// turn off the old selection.
        /// </summary>
        WorkOrderFilterListModel lastSelectedItem;
        WorkOrderFilterListModel selectedVendor;

        /// <summary>
        /// Radio button of the last row bound or tapped as checked; the click handler compares it
        /// with the tapped radio to decide whether an old one must be turned off.
        /// </summary>
        AndroidX.AppCompat.Widget.AppCompatRadioButton lastCheckedCheckBox;

        Android.Content.Context context;

        int lastSelectedPosition = -1;
        bool callOnce = true;

        public WorkOrderCreatedListAdapter(List<WorkOrderFilterListModel> workOrderFilterCreatedLists, WorkOrderActivity activity, Context context)
        {
            this.workOrderFilterCreatedLists = workOrderFilterCreatedLists;
            this.activity = activity;
            this.context = context;
        }

        /// <summary>
        /// A null list reads as an empty adapter rather than throwing.
        /// </summary>
        public override int Count => workOrderFilterCreatedLists?.Count ?? 0;

        /// <summary>
        /// Returns the position itself, converted to a Java object, not the model; read
        /// workOrderFilterCreatedLists to get the row's data.
        /// </summary>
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
            WorkOrderCreatedListAdapterViewHolder holder = null;
            // A recycled row already carries its holder in Tag, so the id lookups below run only
            // when a new row is inflated.
            if (convertView != null) 
            {
                holder = convertView.Tag as WorkOrderCreatedListAdapterViewHolder;
            }
            else
            {
                holder = new WorkOrderCreatedListAdapterViewHolder();
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.popup_work_filter_created_row, parent, false);
                holder.CreateName = convertView.FindViewById<TextView>(Resource.Id.tvCreatedName);
                holder.CreatedCheckbox = convertView.FindViewById<AndroidX.AppCompat.Widget.AppCompatRadioButton>(Resource.Id.llCreatedSelectionCircle);
                convertView.Tag = holder;
            }

            
            var category = workOrderFilterCreatedLists[position];
            holder.CreateName.Text = category.Name + " " + category.LastName;
            // The click handler reads this tag to map the tapped radio back to its index in the
            // list.
            holder.CreatedCheckbox.Tag = position;

            // Both Checked and Selected are set because the click handler decides its toggle from
            // Selected, while Checked is what the radio displays.
            if (category.IsChecked)
            {
                holder.CreatedCheckbox.Checked = true;
                holder.CreatedCheckbox.Selected = true;
                lastSelectedItem = category;
                lastCheckedCheckBox = holder.CreatedCheckbox;

            }
            else
            {

                holder.CreatedCheckbox.Checked = false;
                holder.CreatedCheckbox.Selected = false;
            }

            // Removing before adding keeps a recycled view from collecting several handlers, so
            // one tap runs the handler once.
            convertView.Click -= CategoryCheckBox_Click;
            convertView.Click += CategoryCheckBox_Click;
            return convertView;
        }

        void CheckLastSelectedItemBeforeScrolling(AndroidX.AppCompat.Widget.AppCompatRadioButton radioButton)
        {

        }

        /// <summary>
        /// Example: row 1 is checked and row 3 is tapped; row 1's model is cleared, the remembered
        /// radio is deselected, and row 3's unselected radio is set and its model marked checked.
        /// Tapping row 3 again clears its model, and its Selected flag then turns it off, leaving
        /// nothing chosen.
        /// </summary>
        void CategoryCheckBox_Click(object sender, EventArgs e)
        {

            // Clearing the checked model first means the toggle below rests on the radio's
            // Selected flag, not on IsChecked.
            WorkOrderFilterListModel createdByModel = workOrderFilterCreatedLists.Find(x => x.IsChecked);
            if (createdByModel != null)
            {
                createdByModel.IsChecked = false;
                lastSelectedItem = createdByModel;
            }

            

            var currentRadioLinearLayout = sender as LinearLayout;
            // Relies on the row layout's root being a LinearLayout whose third child is the radio;
            // reordering that layout makes this cast yield null.
            var currentSelectedRadio = currentRadioLinearLayout.GetChildAt(2) as AndroidX.AppCompat.Widget.AppCompatRadioButton;

            if (lastCheckedCheckBox != null)
            {
                // Tapping the radio that is already remembered as the last one forgets it, since a
                // recycled view may now show another row; the tap is then handled below.
                if (lastCheckedCheckBox == currentSelectedRadio)
                {
                    lastCheckedCheckBox = null;
                }
            }

            if (lastSelectedItem == null)
            {
                lastSelectedItem = workOrderFilterCreatedLists[(int)currentSelectedRadio.Tag];
            }

            if (lastCheckedCheckBox == null)
            {
                lastCheckedCheckBox = currentSelectedRadio;
            }

            // A different radio was remembered, so it and its model are turned off before the
            // tapped row takes over.
            if (lastCheckedCheckBox != currentSelectedRadio)
            {
                lastCheckedCheckBox.Selected = false;
                lastSelectedItem.IsChecked = false;
            }

            lastSelectedItem = workOrderFilterCreatedLists[(int)currentSelectedRadio.Tag];
            lastCheckedCheckBox = currentSelectedRadio;
            if (currentSelectedRadio.Selected)
            {
                currentSelectedRadio.Selected = false;
                lastSelectedItem.IsChecked = false;
            }
            else
            {
                currentSelectedRadio.Selected = true;
                lastSelectedItem.IsChecked = true;
            }
            

                // Rebinding every visible row makes the radios match the updated IsChecked flags,
                // including recycled views still showing another row's state.
                NotifyDataSetChanged();

        }

        
    }


    class WorkOrderCreatedListAdapterViewHolder : Java.Lang.Object
    {

        public TextView CreateName { get; set; }

        public AndroidX.AppCompat.Widget.AppCompatRadioButton CreatedCheckbox { get; set; }
    }
}
