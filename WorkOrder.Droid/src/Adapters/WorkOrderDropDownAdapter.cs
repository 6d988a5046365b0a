/*
 * Shows a list of facility entries as a drop-down, using one row layout for both the closed view
 * and the open list. Recycled rows are reused through a view holder kept in each row's Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using WorkOrder.Models;
using Object = Java.Lang.Object;

namespace WorkOrder.Droid.Adapters
{
    class WorkOrderDropDownAdapter : ArrayAdapter<AddWorkOrderFacilitiesList>
    {
        Context context;
        List<AddWorkOrderFacilitiesList> dropDownList = new List<AddWorkOrderFacilitiesList>();
        /// <summary>
        /// The base adapter and this class share the same list and row layout, and Count and each
        /// row's text are read from this class's own reference to that list.
        /// </summary>
        public WorkOrderDropDownAdapter(Context context, List<AddWorkOrderFacilitiesList> dropDownList) : base(context, Resource.Layout.work_order_drop_down_item, dropDownList)
        {
            this.context = context;
            this.dropDownList = dropDownList;
        }

        public override long GetItemId(int position)
        {
            // The id is just the position, so ids change whenever entries are inserted or removed.
            return position;
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent);
        }

        /// <summary>
        /// A recycled row gets its holder back from Tag. A new row is inflated with attachToRoot
        /// false so the parent can attach it itself, and its holder is stored in Tag so later reuse
        /// skips FindViewById.
        /// </summary>
        private View GetCustomView(int position, View convertView, ViewGroup parent)
        {
            WorkOrderDropDownAdapterViewHolder viewHolder = null;

            if (convertView != null)
                viewHolder = convertView.Tag as WorkOrderDropDownAdapterViewHolder;
            else
            {
                viewHolder = new WorkOrderDropDownAdapterViewHolder();
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.work_order_drop_down_item, parent, false);
                viewHolder.dropDownName = convertView.FindViewById<TextView>(Resource.Id.drop_down_name);
                convertView.Tag = viewHolder;
            }

            viewHolder.dropDownName.Text = dropDownList[position].Name;
            // This replaces the label's layout id with the row position, so row 3's label ends up
            // with Id 3.
            viewHolder.dropDownName.Id = position;
            return convertView;

        }

        /// <summary>
        /// The count comes from LINQ Count() on the list field.
        /// </summary>
        public override int Count { get { return dropDownList.Count(); } }
    }

    class WorkOrderDropDownAdapterViewHolder : Object
    {
        public TextView dropDownName { get; set; }
    }
}
