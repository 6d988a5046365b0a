/*
 * Single-choice list of vendor types: each row shows an item's Value and a radio button whose
 * state comes from the item's IsChecked flag. Tapping a row runs VendorTypeCheckBox_Click, which
 * clears the previously checked item, toggles the tapped one and calls NotifyDataSetChanged, so
 * GetView redraws every row from the flags. lastSelectedItem and lastCheckedCheckBox are shared
 * between GetView and the handlers to find the previous choice. The list items are changed in
 * place, so the caller's list holds the selection.
 */
using System;
using System.Collections.Generic;
using AndroidX.AppCompat.Widget;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.DrawerLayout.Widget;
using WorkOrder.Models.ServerResponses;

namespace WorkOrder.Droid.Adapters
{
    class VendorTypesListAdapter : BaseAdapter
    {
        private Context context;
        private List<VendorTypeListModel> list;
        private VendorTypeListModel lastSelectedItem;
        private VendorTypeListModel selectedVendor;
        /// <summary>
        /// -1 means no position has been recorded yet.
        /// </summary>
        private int lastSelectedPosition = -1;
        private AppCompatRadioButton lastCheckedCheckBox;
        /// <summary>
        /// Cleared once the first remembered selection has been taken over.
        /// </summary>
        private bool callOnce = true;

        public VendorTypesListAdapter(List<VendorTypeListModel> list, Context context) 
        {
            this.list = list;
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

        /// <summary>
        /// Rows are reused through the holder in Tag; every call rewrites the text and both radio
        /// button states, so a recycled row drops its old state.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            VendorTypesListAdapterViewHolder holder = null;
            if (convertView != null)
                holder = convertView.Tag as VendorTypesListAdapterViewHolder;
            else
            {
                holder = new VendorTypesListAdapterViewHolder();
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.VendorTypeListItem, parent, false);
                holder.VendorTypeName = convertView.FindViewById<TextView>(Resource.Id.textViewVendorTypeListItem);
                holder.VendorTypeCheckBox = convertView.FindViewById<AppCompatRadioButton>(Resource.Id.appCompatRadioButton);
                convertView.Tag = holder;
            }

            VendorTypeListModel item = list[position];
            holder.VendorTypeName.Text = item.Value;

            // The row index is stored in the radio button's Tag; the handlers cast it back with
            // (int) to find the list item.
            holder.VendorTypeCheckBox.Tag = position;


            // Drawing a checked row records it as the previous choice, which the next tap clears.
            if (item.IsChecked)
            {
                holder.VendorTypeCheckBox.Checked = true;
                holder.VendorTypeCheckBox.Selected = true;
                lastSelectedItem = item;
                lastCheckedCheckBox = holder.VendorTypeCheckBox;

                
            }
            else
            {
                holder.VendorTypeCheckBox.Checked = false;
                holder.VendorTypeCheckBox.Selected = false;
            }
            // Removing the handler before adding it keeps a single click handler on a recycled
            // row.
            convertView.Click -= VendorTypeCheckBox_Click;
            convertView.Click += VendorTypeCheckBox_Click;

            return convertView;
        }

        /// <summary>
        /// Unchecks the currently checked item, keeps it in lastSelectedItem, drops the stored
        /// radio button and clears callOnce.
        /// </summary>
        private void CheckLastSelectedItemBeforeScrolling(AppCompatRadioButton radioButton)
        {
            var selectedItem = list.Find(x => x.IsChecked == true);
            if (selectedItem != null)
            {
                lastSelectedItem = selectedItem;
                selectedItem.IsChecked = false;
                lastCheckedCheckBox = null;
                callOnce = false;
            }
        }

        /// <summary>
        /// Example: rows 0 to 2 with row 0 checked, tap row 2: item 0 is unchecked, row 0's button
        /// loses Selected, item 2 becomes checked because its button was not Selected, and the
        /// refresh shows only row 2 checked.
        /// </summary>
        private void VendorTypeCheckBox_Click(object sender, EventArgs e)
        {

            var selectedItem = list.Find(x => x.IsChecked == true);
            if (selectedItem != null)
            {
                selectedItem.IsChecked = false;
                lastSelectedItem = selectedItem;
            }

          
            LinearLayout layout = sender as LinearLayout;
            // The radio button must be the third child (index 2) of the row's LinearLayout; with
            // another layout the cast yields null.
            AppCompatRadioButton checkBox = layout.GetChildAt(2) as AppCompatRadioButton;

            // Tapping the row that is already checked restores its flag and returns without a
            // refresh, so the choice cannot be cleared by tapping it again.
            if (selectedItem != null && selectedItem == list[(int)checkBox.Tag])
            {
                selectedItem.IsChecked = true;
                return;
            }


            if (lastSelectedItem == null)
            {
                lastSelectedItem = list[(int)checkBox.Tag];
            }

            if (lastCheckedCheckBox == null)
            {
                lastCheckedCheckBox = checkBox;
            }

            // A different button than before means another row was chosen, so the old button and
            // item are deselected.
            if (lastCheckedCheckBox != checkBox)
            {
                lastCheckedCheckBox.Selected = false;
                lastSelectedItem.IsChecked = false;
            }

            lastSelectedItem = list[(int)checkBox.Tag];
            lastCheckedCheckBox = checkBox;

            // Selected, not Checked, serves as the toggle state here; GetView then sets both from
            // IsChecked.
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

            NotifyDataSetChanged();
        }

       

        /// <summary>
        /// Keeps a single checked item using lastSelectedPosition: the first event after a
        /// remembered selection records this button and its position, and later checks uncheck the
        /// previous button and item before marking the new one.
        /// </summary>
        private void VendorTypeCheckBox_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            AppCompatRadioButton checkBox = sender as AppCompatRadioButton;

            if (callOnce)
            {
                if (lastSelectedItem != null)
                {
                    lastSelectedPosition = (int)checkBox.Tag;
                    lastCheckedCheckBox = checkBox;
                    callOnce = false;
                }
            }


            // Only changes made while the button is pressed continue, so states set from code, as
            // in GetView, stop here.
            if (!checkBox.Pressed) return;

            if (checkBox.Checked)
            {
                if (lastSelectedPosition == -1)
                {
                    lastSelectedPosition = (int)checkBox.Tag;
                }
                if (lastCheckedCheckBox == null)
                {
                    lastCheckedCheckBox = checkBox;
                }

                if (lastCheckedCheckBox != checkBox)
                {
                    lastCheckedCheckBox.Checked = false;
                    list[lastSelectedPosition].IsChecked = false;
                    lastSelectedPosition = (int)checkBox.Tag;
                    lastCheckedCheckBox = checkBox;
                }


                if (checkBox.Checked)
                {
                    list[lastSelectedPosition].IsChecked = true;
                }
                else
                {
                    list[lastSelectedPosition].IsChecked = false;
                }
            }

            else
            {
                list[lastSelectedPosition].IsChecked = false;
            }

            NotifyDataSetChanged();
        }

        public override int Count
        {
            get
            {
                // A null list shows no rows.
                if (list == null)
                    return 0;
                return list.Count;
            }
        }
    }

    class VendorTypesListAdapterViewHolder : Java.Lang.Object
    {
        public TextView VendorTypeName { get; set; }
        public AppCompatRadioButton VendorTypeCheckBox { get; set; }
    }
}
