/*
 * Shows every work order as a row with its id, title, description, facility, unit, assignee,
 * creator, priority and status, plus a closed-on date for status 4 items that have one. The list
 * is replaced from outside through two static WorkOrderActivity events: a full refresh takes the
 * second model of the event's list, and a pagination update replaces the list outright. Pagination
 * always resets SharedPreferences.Instance.IsExecuted and redraws; a full refresh also toggles the
 * fragment's list view and no-records label and resets IsExecuted only when the new list has rows.
 * Tapping a row opens WorkOrderDescriptionActivity with that row's id.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;


using System.Linq;

using WorkOrder.Models;
using WorkOrder.Constants;
using WorkOrder.Droid.Helpers;

using WorkOrder.Droid.Fragments;
using WorkOrder.Helpers;
using WorkOrder.Droid.Activities;

namespace WorkOrder.Droid.Adapters
{
    /// <summary>
    /// List of all work orders. It subscribes to static events on WorkOrderActivity in the
    /// constructor and removes the previous instance's handlers, so only the latest adapter and
    /// its fragment stay reachable through those events.
    /// </summary>
    public class WorkOrderAssignedToAllListAdapter : BaseAdapter
    {
        
        WorkOrderActivity workOrderActivity;
        Android.App.Activity activity;
        WorkOrderApiModel allWorkOrderList;
        /// <summary>
        /// The fragment whose list view and no-records label UpdateListView shows or hides.
        /// </summary>
        WorkOrderAssignedToAllFragment allWorkOrderFragment;

        /// <summary>
        /// Set from the constructor's model Data and replaced by both update paths; it may be null,
        /// which Count treats as empty.
        /// </summary>
        List<WorkOrderList> list = new List<WorkOrderList>();
        static WorkOrderAssignedToAllListAdapter subscribedAdapter;

        public WorkOrderAssignedToAllListAdapter(WorkOrderActivity workOrderActivity, Android.App.Activity activity, WorkOrderAssignedToAllFragment fragment, WorkOrderApiModel allWorkOrderList)
        {

            this.activity = activity;
            this.workOrderActivity = workOrderActivity;
            this.allWorkOrderFragment = fragment;
            list = allWorkOrderList.Data;

            if (subscribedAdapter != null)
            {
                WorkOrderActivity.UpdateBothWorkOrderListOnViewHandler -= subscribedAdapter.WorkOrderActivity_UpdateWorkOrderList;
                WorkOrderActivity.UpdateAssignedToAllWorkOrderOnPaginationHandler -= subscribedAdapter.WorkOrderActivity_UpdateWorkOrderListOnPagination;
            }
            subscribedAdapter = this;
            WorkOrderActivity.UpdateBothWorkOrderListOnViewHandler += WorkOrderActivity_UpdateWorkOrderList;
            WorkOrderActivity.UpdateAssignedToAllWorkOrderOnPaginationHandler += WorkOrderActivity_UpdateWorkOrderListOnPagination;

        }

        /// <summary>
        /// Forwards the pagination event to UpdateListViewOnPagination.
        /// </summary>
        private void WorkOrderActivity_UpdateWorkOrderListOnPagination(object sender, List<WorkOrderList> e)
        {
            UpdateListViewOnPagination(e);
        }

        /// <summary>
        /// Forwards the full refresh event to UpdateListView.
        /// </summary>
        private void WorkOrderActivity_UpdateWorkOrderList(object sender, List<WorkOrderApiModel> e)
        {
            UpdateListView(e);
        }
        public override int Count
        {
            get
            {
                if (list == null)
                    return 0;
                return list.Count;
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

        /// <summary>
        /// Uses the Data of the second model in the event list (index 1), so the list must hold at
        /// least two models or ElementAt throws.
        /// </summary>
        internal void UpdateListView(List<WorkOrderApiModel> e)
        {
            list = e.ElementAt(1).Data;

            // A null or empty list hides the list view and shows the no-records label; IsExecuted
            // is reset only when rows exist.
            if (list == null || list.Count == 0)
            {
                allWorkOrderFragment.allWorkOrderListView.Visibility = ViewStates.Gone;
                allWorkOrderFragment.textViewNoRecordsFound.Visibility = ViewStates.Visible;
            }
            else
            {
                allWorkOrderFragment.allWorkOrderListView.Visibility = ViewStates.Visible;
                allWorkOrderFragment.textViewNoRecordsFound.Visibility = ViewStates.Gone;
                SharedPreferences.Instance.IsExecuted = false;
            }
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Replaces the rows instead of appending, so the event list must hold every row to be
        /// shown.
        /// </summary>
        private void UpdateListViewOnPagination(List<WorkOrderList> e)
        {
            list = e;
            SharedPreferences.Instance.IsExecuted = false;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Sets the button text and, for "Low", "Medium" and "High" only, a text colour plus the
        /// same colour with low alpha as background; any other status keeps the current colours.
        /// </summary>
        private void SetCurrentStatus(Button btn, string status, int colorId)
        {
            btn.Text = status;

            if (status.Equals("Low"))
            {
                btn.SetTextColor(Android.Graphics.Color.ParseColor("#ff4caf50"));
                btn.SetBackgroundColor(Android.Graphics.Color.ParseColor("#1a4caf50"));
            }
            if (status.Equals("Medium"))
            {
                btn.SetTextColor(Android.Graphics.Color.ParseColor("#fff69328"));
                btn.SetBackgroundColor(Android.Graphics.Color.ParseColor("#1af69328"));
            }
            if (status.Equals("High"))
            {
                btn.SetTextColor(Android.Graphics.Color.ParseColor("#ffcf0627"));
                btn.SetBackgroundColor(Android.Graphics.Color.ParseColor("#1acf0627"));
            }
        }


        /// <summary>
        /// Replaces the button's background with a new drawable outlined by a 2 pixel stroke in the
        /// given colour with corner radius 5, so rows do not share one drawable.
        /// </summary>
        private void SetStatusBackground(Button btn,Android.Graphics.Color color)
        {
            GradientDrawable statusBarckground = new GradientDrawable();
            statusBarckground.SetStroke(2, color);
            statusBarckground.SetCornerRadius(5.0f);
            btn.Background = statusBarckground;
        }   


        /// <summary>
        /// Fills a row from list[position]; every field is written on each call, including the
        /// empty branches, so no value carries over from another item.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = null;
            AllWorkOrderAdapterViewHolder holder = null;
            if (view != null)
            {
                holder = view.Tag as AllWorkOrderAdapterViewHolder;
            }

            if (holder == null)
            {
                holder = new AllWorkOrderAdapterViewHolder();
                view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.AllWorkOrderListItem, parent, false);
                holder.workOrderId = view.FindViewById<TextView>(Resource.Id.textViewId);
                holder.workOrderTitle = view.FindViewById<TextView>(Resource.Id.textViewTitle);
                holder.workOrderDescription = view.FindViewById<TextView>(Resource.Id.textViewDescription);
                holder.workOrderFacilityname = view.FindViewById<TextView>(Resource.Id.textViewFacilityNamess);
                holder.workOrderUnitName = view.FindViewById<TextView>(Resource.Id.textViewUnitNameFirstLineXss);
                // The holder's workOrderPriority is bound to the view with id textViewStatus, and
                // workOrderStatus to textViewPriority.
                holder.workOrderPriority = view.FindViewById<Button>(Resource.Id.textViewStatus);
                holder.assigneeName = view.FindViewById<TextView>(Resource.Id.tvAssignedToName);
                holder.creatorName = view.FindViewById<TextView>(Resource.Id.textViewCreatorName);
                holder.workOrderStatus = view.FindViewById<Button>(Resource.Id.textViewPriority);
                holder.workOrderClosedOn = view.FindViewById<TextView>(Resource.Id.tvClosedOn);
                holder.closeOnContainer = view.FindViewById<LinearLayout>(Resource.Id.closedContainer);
                view.Tag = holder;
                holder.viewHolder = view;
            }
            WorkOrderList item = list[position];
            holder.workOrderId.Text = item.Id.ToString();
            // The null-conditional calls leave the text null when the field is missing, which
            // shows an empty view.
            holder.workOrderTitle.Text = item.Title?.ToString();
            holder.workOrderDescription.Text = item.Description?.ToString();
            holder.workOrderFacilityname.Text = item.FacilityName?.ToString();
            holder.workOrderUnitName.Text = item.UnitName?.ToString();
            holder.assigneeName.Text = item.AssignedToName;
            holder.creatorName.Text = item.CreatedBy;

            // The closed date row is shown only for status 4 items with a ClosedOn value; it is
            // converted from UTC to the user's preferred time zone and shown as day, short month
            // and two-digit year.
            if (item.WorkOrderStatus == 4 && item.ClosedOn.HasValue)
            {
                holder.closeOnContainer.Visibility = ViewStates.Visible;
                holder.workOrderClosedOn.Text = DateAndTimeHelper.ConvertUTCDateTimeToPreferredTimeZoneDateTime(item.ClosedOn.Value, SharedPreferences.Instance.Timezone).ToString("dd MMM yy");
            }
            else
            {
                holder.closeOnContainer.Visibility = ViewStates.Gone;
            }

            // The priority number indexes AppConstants.PriorityList; 0 or less shows empty text.
            // The helper's first value is a string resource holding the background colour, the
            // second a colour state list for the text.
            if (item.WorkOrderPriority > 0)
            {
                holder.workOrderPriority.Text = AppConstants.PriorityList[item.WorkOrderPriority];
                var colors = CommonHelper.GetPriorityColors(holder.workOrderPriority.Text);
                holder.workOrderPriority.SetBackgroundColor(Android.Graphics.Color.ParseColor(activity.Resources.GetString(colors.Item1)));
                holder.workOrderPriority.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(activity, colors.Item2));
            }
            else
            {
                holder.workOrderPriority.Text = "";
            }

            // The status number indexes AppConstants.StatusList; its helper colour string is used
            // both for the text and for the outline drawn by SetStatusBackground.
            if (item.WorkOrderStatus > 0)
            {
                holder.workOrderStatus.Text = AppConstants.StatusList[item.WorkOrderStatus];
                var color = PriorityStatusHelper.GetTextColor(holder.workOrderStatus.Text);
                holder.workOrderStatus.SetTextColor(Android.Graphics.Color.ParseColor(color));
                SetStatusBackground(holder.workOrderStatus, Android.Graphics.Color.ParseColor(color));
            }
            else
            {
                holder.workOrderStatus.Text = "";
            }

            // The listener is attached only when the row has none, so it runs once per tap.
            if (!holder.viewHolder.HasOnClickListeners)
            {
                holder.viewHolder.Click += async (sender, e) =>
                {
                    Intent intent = new Intent(this.activity, typeof(WorkOrderDescriptionActivity));
                    // The id is read from the text view at tap time, so it matches the item the
                    // row shows when tapped.
                    intent.PutExtra("localWorkOrderId", holder.workOrderId.Text.ToString());
                    this.activity.StartActivity(intent);
                };
            }

            return view;
        }

    }

    /// <summary>
    /// Holds one row's views and the row view itself, which GetView uses to attach the click
    /// listener.
    /// </summary>
    class AllWorkOrderAdapterViewHolder : Java.Lang.Object
    {
        public TextView workOrderId { get; set; }
        public TextView workOrderTitle { get; set; }
        public TextView workOrderDescription { get; set; }
        public TextView workOrderUnitName { get; set; }
        public TextView workOrderFacilityname { get; set; }
        public Button workOrderPriority { get; set; }
        public int Position { get; set; }
        public TextView assigneeName { get; set; }
        public TextView creatorName { get; set; }
        public Button workOrderStatus { get; set; }
        public View viewHolder { get; set; }
        public LinearLayout closeOnContainer { get; set; }
        public TextView workOrderClosedOn { get; set; }
    }
}
