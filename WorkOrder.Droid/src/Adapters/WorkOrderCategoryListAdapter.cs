/*
 * Shows a single-choice list of work order categories, each row holding a name and a radio button.
 * Each item's IsChecked flag decides what is shown as selected. GetView reuses rows through the
 * holder in Tag, stores the row position in the radio button's Tag and copies IsChecked onto the
 * button. A row tap runs CategoryCheckBox_Click, which clears the previously checked category,
 * marks the tapped one and calls NotifyDataSetChanged so visible rows rebind from the flags.
 * lastSelectedItem and lastCheckedCheckBox carry the previous choice between taps.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Google.Android.Material.TextField;
using Java.Lang;
using WorkOrder.Droid.Activities;
using WorkOrder.Models;

namespace WorkOrder.Droid.Adapters
{
    class WorkOrderCategoryListAdapter : BaseAdapter
    {

        WorkOrderActivity activity;
        private Context context;
        
        private List<AddWorkOrderCategoriesList> categoriesList;
        AddWorkOrderCategoriesList lastSelectedItem;
        AddWorkOrderCategoriesList selectedVendor;
        AndroidX.AppCompat.Widget.AppCompatRadioButton lastCheckedCheckBox;
        
        int lastSelectedPosition = -1;
        bool callOnce = true;

        public WorkOrderCategoryListAdapter(List<AddWorkOrderCategoriesList> categoriesList, WorkOrderActivity activity, Context context)
        {
            this.categoriesList = categoriesList;
            this.activity = activity;
            this.context = context;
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
            WorkOrderCategoryListAdapterViewHolder holder = null;
            if (convertView != null )
            {
                holder = convertView.Tag as WorkOrderCategoryListAdapterViewHolder;
            }
            else
            {
                holder = new WorkOrderCategoryListAdapterViewHolder();
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.CustomCheckBox, parent, false);
                holder.CategoryName = convertView.FindViewById<TextView>(Resource.Id.checkboxText);
                holder.CategoryCheckBox = convertView.FindViewById<AppCompatRadioButton>(Resource.Id.radioBtn);
                convertView.Tag = holder;
            }
          View  view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.LayoutWorkOrderCategory, parent, false);


            var listItem = categoriesList[position];
            holder.CategoryName.Text = listItem.Name;
            // The click handler uses this stored position to find the category a tapped row
            // belongs to.
            holder.CategoryCheckBox.Tag = position;
            // Binding a checked item records it and its button as the last selection for the next
            // tap.
            if (listItem.IsChecked)
            {
                holder.CategoryCheckBox.Checked = true;
                holder.CategoryCheckBox.Selected = true;
                lastSelectedItem = listItem;
                lastCheckedCheckBox = holder.CategoryCheckBox;
            }
            else
            {
                holder.CategoryCheckBox.Checked = false;
                holder.CategoryCheckBox.Selected = false;
            }
         

            // Removing the handler before adding it leaves a recycled row with exactly one click
            // handler.
            convertView.Click -= CategoryCheckBox_Click;
            convertView.Click += CategoryCheckBox_Click;
            return convertView;
        }

       
        /// <summary>
        /// Clears the currently checked category, keeps it as lastSelectedItem, drops the
        /// remembered button and sets callOnce to false.
        /// </summary>
        void CheckLastSelectedItemBeforeScrolling(AppCompatRadioButton radioButton)
        {
            var lastSelected = categoriesList.Find(x => x.IsChecked);
            if (lastSelected != null)
            {
                lastSelectedItem = lastSelected;
                lastSelected.IsChecked = false;
                lastCheckedCheckBox = null;
                callOnce = false;
            }
        }
        /// <summary>
        /// Example: category 0 is checked and row 3 is tapped. Find returns category 0 and clears
        /// it. Row 3's button differs from the remembered one, so the old button is deselected.
        /// lastSelectedItem becomes category 3. Its button was not Selected, so it is selected and
        /// IsChecked set, and the rebind shows only row 3 as checked.
        /// </summary>
        void CategoryCheckBox_Click(object sender, EventArgs e)
        {

            var lastSelected = categoriesList.Find(x => x.IsChecked);

            if (lastSelected != null)
            {
                lastSelected.IsChecked = false;
                lastSelectedItem = lastSelected;
            }



            var linaerLayout = sender as LinearLayout;
            // The row layout is the sender, and the radio button is expected at its child index 2.
            AndroidX.AppCompat.Widget.AppCompatRadioButton radioButton = linaerLayout.GetChildAt(2) as AndroidX.AppCompat.Widget.AppCompatRadioButton;
            // The early return requires both the same button and the same category as the previous
            // selection. The flag cleared above is restored, so a repeat tap keeps the row
            // checked.
            if (lastCheckedCheckBox != null && lastCheckedCheckBox == radioButton && lastSelected != null && lastSelected == categoriesList[(int)radioButton.Tag])
            {
                lastSelected.IsChecked = true;
                return;
            }
            if (lastSelectedItem == null)
            {
                lastSelectedItem = categoriesList[(int)radioButton.Tag];
            }
            if (lastCheckedCheckBox == null)
            {
                lastCheckedCheckBox = radioButton;
            }
            // When a different row is tapped, the old button and its category are cleared before
            // the new row is marked.
            if (lastCheckedCheckBox != radioButton)
            {
                lastCheckedCheckBox.Selected = false;
                lastSelectedItem.IsChecked = false;
            }

            lastSelectedItem = categoriesList[(int)radioButton.Tag];
            lastCheckedCheckBox = radioButton;
            // Flips the tapped button's Selected state and keeps its category's IsChecked in step
            // with it.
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
        public override int Count => categoriesList?.Count ?? 0;

}

    /// <summary>
    /// Derives from Java.Lang.Object so an instance can be stored in a view's Tag.
    /// </summary>
    class WorkOrderCategoryListAdapterViewHolder : Java.Lang.Object
    {
        public TextView CategoryName { get; set; }
        public AppCompatRadioButton CategoryCheckBox { get; set; }
    }
}
