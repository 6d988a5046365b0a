/*
 * Binds a list of work order categories to spinner rows. Each row shows the category's name, and
 * shows a second label only for categories flagged as unrentable. Rows are inflated once and then
 * reused through a view holder kept in the row's Tag.
 */
using Android.App;
using Android.Content;
using Android.Provider;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using WorkOrder.Models;

namespace WorkOrder.Droid.Adapters
{
    public class CategorySpinnerAdapter : BaseAdapter
    {
        /// <summary>
        /// Backing list held by reference. Count and GetView read it directly, so a spinner
        /// position indexes straight into it.
        /// </summary>
        List<AddWorkOrderCategoriesList> workOrderCategories;
        Activity activity;

        public CategorySpinnerAdapter(Activity context, List<AddWorkOrderCategoriesList> workOrderCategories)
        {
            activity = context;
            this.workOrderCategories = workOrderCategories;
        }

        public override int Count
        {
            get
            {
                return this.workOrderCategories.Count;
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
            CategorySpinnerAdapterViewHolder holder = null;

            if (convertView != null)
            {
                holder = convertView.Tag as CategorySpinnerAdapterViewHolder;
            }
            else
            {
                holder = new CategorySpinnerAdapterViewHolder();
                // Inflated with a null parent, so the spinner's layout parameters are not applied
                // to the row root. The holder then caches both text views so reused rows skip
                // FindViewById.
                convertView = LayoutInflater.FromContext(activity).Inflate(Resource.Layout.category_spinner_item_layout, null);
                holder.CategoryNameTextView = convertView.FindViewById<TextView>(Resource.Id.categoryNameTextView);
                holder.CategoryTypeTextView = convertView.FindViewById<TextView>(Resource.Id.categoryTypeTextView);
                convertView.Tag = holder;
            }

            var item = workOrderCategories[position];
            holder.CategoryNameTextView.Text = item.Name;
            // Gone rather than Invisible, so rows for rentable categories reserve no space for the
            // type label.
            holder.CategoryTypeTextView.Visibility = item.IsUnrentable ? ViewStates.Visible : ViewStates.Gone;
            return convertView;
        }
    }

    class CategorySpinnerAdapterViewHolder : Java.Lang.Object
    {
        public TextView CategoryNameTextView { get; set; }
        public TextView CategoryTypeTextView { get; set; }
    }
}
