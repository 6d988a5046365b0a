/*
 * Multi-select list of possible watchers: each row shows a person's first and last name and a
 * checkbox, checked and coloured blue when the person's Id is in selectedWatchersList. Tapping
 * anywhere on a row toggles the checkbox and adds or removes that Id. The changes go into the same
 * List object the caller passed in, so the caller reads the selection from its own list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Widget;


using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Core.Content;
using WorkOrder.Models;

namespace WorkOrder.Droid.Adapters
{
    class WatchersListAdapter : BaseAdapter
    {
        private Context context;
        private List<AddWorkOrderAssigneesList> watchersList;
        /// <summary>
        /// Replaced by the constructor argument; GetView treats null or empty as nothing selected.
        /// </summary>
        private List<string> selectedWatchersList = new List<string>();

        public WatchersListAdapter(Context context, List<AddWorkOrderAssigneesList> watchersList, List<string> selectedWatchersList)
        {
            this.context = context;
            this.watchersList = watchersList;
            this.selectedWatchersList = selectedWatchersList;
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
        /// Swaps both lists but does not redraw; NotifyDataSetChanged has to be called afterwards
        /// for the rows to show the new data.
        /// </summary>
        public void UpdateWatcherList(List<AddWorkOrderAssigneesList> watchersList, List<string> selectedWatchersList)
        {
            this.watchersList = watchersList;
            this.selectedWatchersList = selectedWatchersList;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            WatcherAdapterViewHolder holder = null;
            if (convertView != null)
                holder = convertView.Tag as WatcherAdapterViewHolder;
            else
            {
                holder = new WatcherAdapterViewHolder();
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.WorkOrderWatchersListItem, parent, false);
                holder.WatcherNameText = convertView.FindViewById<TextView>(Resource.Id.textViewWatchersName);
                holder.WatcherCheckBox = convertView.FindViewById<CheckBox>(Resource.Id.checkBoxWatcherList);
                convertView.Tag = holder;
            }

            // The item is taken by position from watchersList, so Count and GetView must read the
            // same list.
            AddWorkOrderAssigneesList item = watchersList[position];

            // The colour and check state are set for every row, so a recycled row never keeps
            // the look of its previous item.
            if (selectedWatchersList != null && selectedWatchersList.Count > 0) 
            {
                if (selectedWatchersList.Contains(item.Id))
                {
                    holder.WatcherNameText.SetTextColor(ContextCompat.GetColorStateList(context, Resource.Color.blue));
                    holder.WatcherCheckBox.Checked = true;
                }
                else
                {
                    holder.WatcherNameText.SetTextColor(ContextCompat.GetColorStateList(context, Resource.Color.black));
                    holder.WatcherCheckBox.Checked = false;
                }
            }
            else
            {
                holder.WatcherNameText.SetTextColor(ContextCompat.GetColorStateList(context, Resource.Color.black));
                holder.WatcherCheckBox.Checked = false;
            }

            // The checkbox takes no taps itself, so every tap reaches the row handler and the
            // state changes only through ConvertView_Click.
            holder.WatcherCheckBox.Clickable = false;
            // The Id is kept on the holder so the click handler knows the person without a
            // position.
            holder.UserId = item.Id;
            holder.WatcherNameText.Text = item.FirstName + " " + item.LastName;

            // Removing the handler before adding it keeps a single handler on a recycled row.
            convertView.Click -= ConvertView_Click;
            convertView.Click += ConvertView_Click;

            return convertView;
        }

        /// <summary>
        /// Example: with selected ["7"], the row with Id "7" shows blue and checked; a tap unchecks
        /// it, turns the name black and removes "7" from the list.
        /// </summary>
        private void ConvertView_Click(object sender, EventArgs e)
        {
            LinearLayout layout = sender as LinearLayout;

            // The holder is found through the row's Tag set in GetView; the row root must be a
            // LinearLayout for the cast to succeed.
            WatcherAdapterViewHolder holder = layout.Tag as WatcherAdapterViewHolder;
            CheckBox checkboxWatcherList = holder.WatcherCheckBox;
            TextView labelWatcherList = holder.WatcherNameText;

            checkboxWatcherList.Checked = !checkboxWatcherList.Checked;

            if (checkboxWatcherList.Checked)
            {
                labelWatcherList.SetTextColor(ContextCompat.GetColorStateList(context, Resource.Color.blue));
                // The Contains check keeps each Id in the list once, even after repeated taps.
                if (!selectedWatchersList.Contains(holder.UserId))
                {
                    selectedWatchersList.Add(holder.UserId);
                }
            }
            else
            {
                labelWatcherList.SetTextColor(ContextCompat.GetColorStateList(context, Resource.Color.black));
                if (selectedWatchersList.Contains(holder.UserId))
                {
                    selectedWatchersList.Remove(holder.UserId);
                }
            }
        }

        public override int Count
        {
            get
            {
                // Reads watchersList directly, so a null list passed in makes this throw.
                return watchersList.Count;
            }
        }
    }

    class WatcherAdapterViewHolder : Java.Lang.Object
    {
        public string UserId { get; set; }
        public TextView WatcherNameText { get; set; }
        public CheckBox WatcherCheckBox { get; set; }
    }
}
