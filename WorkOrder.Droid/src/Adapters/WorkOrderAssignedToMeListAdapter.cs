/*
 * Binds a list of WorkOrderList items to list rows and keeps the owning fragment's list view and
 * no-records text in step with the data. Items arrive first through the constructor and later
 * through two static events on WorkOrderActivity. One event replaces the items with the Data of
 * the first model in a refresh. The other replaces them with a page of results. Both paths end in
 * NotifyDataSetChanged so the list rebinds. Each row shows id, title, description, facility, unit,
 * a closed-on date for closed orders, and colored priority and status buttons. Tapping a row opens
 * WorkOrderDescriptionActivity for that row's id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Core.View;
using Newtonsoft.Json;
using WorkOrder.Droid.Activities;
using WorkOrder.Droid.Fragments;
using WorkOrder.Droid.Helpers;
using WorkOrder.Helpers;
using WorkOrder.Models;
using static Google.Android.Material.Snackbar.Snackbar;
using static WorkOrder.Constants.AppConstants;

namespace WorkOrder.Droid.Adapters
{
    public class WorkOrderAssignedToMeListAdapter : BaseAdapter
    {
        WorkOrderActivity workOrderActivity;
        private Activity activity;
        private WorkOrderApiModel assignedToMeList;
        private List<WorkOrderList> list = new List<WorkOrderList>();
        private WorkOrderAssignedToMeFragment workOrderFragment;
        private static WorkOrderAssignedToMeListAdapter subscribedAdapter;

        public WorkOrderAssignedToMeListAdapter(WorkOrderActivity workOrderActivity, Activity activity, WorkOrderAssignedToMeFragment fragment, WorkOrderApiModel assignedToMeList)
        {
            this.activity = activity;
            this.workOrderActivity = workOrderActivity;
            this.workOrderFragment = fragment;
            this.list = assignedToMeList.Data;
            // Static events: only the most recently created adapter stays subscribed; the previous
            // one is unsubscribed here.
            if (subscribedAdapter != null)
            {
                WorkOrderActivity.UpdateBothWorkOrderListOnViewHandler -= subscribedAdapter.WorkOrderActivity_UpdateWorkOrderList;
                WorkOrderActivity.UpdateAssignedToMeWorkOrderOnPaginationHandler -= subscribedAdapter.WorkOrderActivity_UpdateAssignedToMeWorkOrderOnPagination;
            }
            subscribedAdapter = this;
            WorkOrderActivity.UpdateBothWorkOrderListOnViewHandler += WorkOrderActivity_UpdateWorkOrderList;
            WorkOrderActivity.UpdateAssignedToMeWorkOrderOnPaginationHandler += WorkOrderActivity_UpdateAssignedToMeWorkOrderOnPagination;
        }

        void WorkOrderActivity_UpdateAssignedToMeWorkOrderOnPagination(object sender, List<WorkOrderList> e)
        {
            UpdateListViewOnPagination(e);
        }

        private void WorkOrderActivity_UpdateWorkOrderList(object sender, List<WorkOrderApiModel> e)
        {
            UpdateListView(e);
        }

        /// <summary>
        /// Reads only the first model in e, and its Data replaces the current items. A null or
        /// empty Data hides the list view and shows the fragment's no-records text. Otherwise the
        /// list view is shown, the text is hidden and the shared IsExecuted flag is cleared. Either
        /// way the adapter is told to rebind.
        /// </summary>
        internal void UpdateListView(List<WorkOrderApiModel> e)
        {
            list = e.ElementAt(0).Data;
            if (list == null || list.Count == 0)
            {
                workOrderFragment.assignedToMeListView.Visibility = ViewStates.Gone;
                workOrderFragment.textViewNoRecordsFound.Visibility = ViewStates.Visible;
            }
            else
            {
                workOrderFragment.assignedToMeListView.Visibility = ViewStates.Visible;
                workOrderFragment.textViewNoRecordsFound.Visibility = ViewStates.Gone;
                Helpers.SharedPreferences.Instance.IsExecuted = false;
            }
            NotifyDataSetChanged();
        }

        /// <summary>
        /// The page passed in replaces the items as a whole list rather than being added to them.
        /// IsExecuted is then cleared and the list rebinds.
        /// </summary>
        private void UpdateListViewOnPagination(List<WorkOrderList> e)
        {
            list = e;
            Helpers.SharedPreferences.Instance.IsExecuted = false;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// A null list counts as zero rows, so the list view asks for no rows before data arrives.
        /// </summary>
        public override int Count
        {
            get
            {
                if (list == null)
                {
                    return 0;
                }

                return list.Count;
            }
        }

        /// <summary>
        /// Returns the position itself, boxed as a Java object, rather than the WorkOrderList item.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Colors come from the status text, not from colorId. Low, Medium and High each get a
        /// fixed, fully opaque text color and a faint (alpha 0x1a) copy of that color as the
        /// background. Any other text changes only the label and keeps the button's current colors.
        /// </summary>
        void SetCurrentStatus(Button btn, string status, int colorId)
        {
            btn.Text = status;
            if (status.Equals("Low"))
            {
                btn.SetTextColor(Color.ParseColor("#ff4caf50"));
                btn.SetBackgroundColor(Color.ParseColor("#1a4caf50"));
            }
            if (status.Equals("Medium"))
            {
                btn.SetTextColor(Color.ParseColor("#fff69328"));
                btn.SetBackgroundColor(Color.ParseColor("#1af69328"));
            }

            if (status.Equals("High"))
            {
                btn.SetTextColor(Color.ParseColor("#ffcf0627"));
                btn.SetBackgroundColor(Color.ParseColor("#1acf0627"));
            }
        }
        /// <summary>
        /// Replaces the button background with a GradientDrawable that has a 2-pixel stroke in the
        /// given color and a 5-pixel corner radius.
        /// </summary>
        void SetStatusBackground(Button btn, Color color)
        {
            var drawable = new GradientDrawable();
            drawable.SetStroke(2, color);
            drawable.SetCornerRadius(5f); // set the corner radius

            btn.Background = drawable;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // view starts as null and convertView is not read, so the Tag lookup below is skipped.
            // Each call therefore inflates and wires a new row.
            View view = null;

            WorkOrderAssignedToMeAdapterViewHolder holder = null;
            if (view != null)
            {
                holder = view.Tag as WorkOrderAssignedToMeAdapterViewHolder;
            }
            if (holder == null)
            {
                holder = new WorkOrderAssignedToMeAdapterViewHolder();
                var inflater = LayoutInflater.From(parent.Context);
                view = inflater.Inflate(Resource.Layout.ItemWorkOrderListView, parent, false);
                holder.workOrderId = view.FindViewById<TextView>(Resource.Id.textViewWorkOrderId);
                holder.workOrderTitle = view.FindViewById<TextView>(Resource.Id.textViewWorkOrderTitle);
                holder.workOrderDescription = view.FindViewById<TextView>(Resource.Id.textViewWorkOrderDescription);
                holder.workOrderFacilityname = view.FindViewById<TextView>(Resource.Id.textViewWorkOrderFacility);
                holder.workOrderUnitName = view.FindViewById<TextView>(Resource.Id.textViewWorkOrderUnitName);
                holder.workOrderClosedOn = view.FindViewById<TextView>(Resource.Id.textViewClosedOnValue);
                holder.workOrderPriority = view.FindViewById<Button>(Resource.Id.textViewWorkOrderPriority);
                holder.workOrderHorizontalLine = view.FindViewById<View>(Resource.Id.workOrderHorizontalLine);
                holder.assigneeAndCreatorContainer = view.FindViewById<LinearLayout>(Resource.Id.assigneeAndCreatorContainer);
                holder.workOrderStatus = view.FindViewById<Button>(Resource.Id.textViewWorkOrderStatus);
                // The creator and assignee sections of the row layout are hidden in this list.
                var createdByContainer = view.FindViewById<LinearLayout>(Resource.Id.createdByContainer);
                var assignedToContainer = view.FindViewById<LinearLayout>(Resource.Id.assignedToContainer);
                createdByContainer.Visibility = ViewStates.Gone;
                assignedToContainer.Visibility = ViewStates.Gone;
                holder.closeOnContainer = view.FindViewById<LinearLayout>(Resource.Id.closedContainer);
                view.Tag = holder;
                holder.viewHolder = view;
            }
            // position indexes the list directly, and Count keeps it within range.
            var listItem = list[position];
            holder.workOrderId.Text = listItem.Id.ToString();
            holder.workOrderTitle.Text = listItem.Title?.ToString();
            holder.workOrderDescription.Text = listItem.Description?.ToString();
            holder.workOrderFacilityname.Text = listItem.FacilityName?.ToString();
            holder.workOrderUnitName.Text = listItem.UnitName?.ToString();


            // The closed-on section appears only for closed orders that carry a ClosedOn value.
            // The UTC timestamp is converted to the time zone saved in shared preferences and
            // shown as day, short month name and two-digit year.
            if (listItem.WorkOrderStatus == (int)WorkOrderStatus.Closed && listItem.ClosedOn != null)
            {
                holder.closeOnContainer.Visibility = ViewStates.Visible;
                var timeZone = WorkOrder.Droid.Helpers.SharedPreferences.Instance.Timezone;
                var closedDateFormat = DateAndTimeHelper.ConvertUTCDateTimeToPreferredTimeZoneDateTime(listItem.ClosedOn.Value, timeZone).ToString("dd MMM yy");
                holder.workOrderClosedOn.Text = closedDateFormat;
                holder.workOrderHorizontalLine.Visibility = ViewStates.Visible;

            }
            else
            {
                // All other rows hide the closed-on section and its divider line.
                holder.closeOnContainer.Visibility = ViewStates.Gone;
                holder.workOrderHorizontalLine.Visibility = ViewStates.Gone;
            }
            // The guard keeps a row that already has a listener from gaining a second one. The
            // handler reads the id from the row's text when the tap happens, so it opens whichever
            // order the row is showing at that moment.
            if (!holder.viewHolder.HasOnClickListeners)
            {
                holder.viewHolder.Click += async (sender, e) =>
                {
                    Intent updateWorkOrderDescriptionIntent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                    // The id is passed as a string extra under the key localWorkOrderId.
                    updateWorkOrderDescriptionIntent.PutExtra("localWorkOrderId", holder.workOrderId.Text.ToString());
                    activity.StartActivity(updateWorkOrderDescriptionIntent);
                };
            }

            // Priority values above zero index PriorityList, and zero or below shows No Priority.
            // For a priority whose entry is "Medium", the button shows Medium and SetCurrentStatus
            // picks its colors from that name.
            if (listItem.WorkOrderPriority > 0)
            {
                holder.workOrderPriority.Text = PriorityList[listItem.WorkOrderPriority];
                switch (PriorityList[listItem.WorkOrderPriority])
                {
                    case "Low":
                        SetCurrentStatus(holder.workOrderPriority, "Low", Resource.Color.green);
                        break;
                    case "Medium":
                        SetCurrentStatus(holder.workOrderPriority, "Medium", Resource.Color.orange);
                        break;
                    case "High":
                        SetCurrentStatus(holder.workOrderPriority, "High", Resource.Color.red);
                        break;

                }


            }
            else
            {
                holder.workOrderPriority.Text = "No Priority";
            }
            // Status values above zero index StatusList, and the resulting text selects one of
            // four text and outline colors. A name outside those four keeps the layout's default
            // colors. Zero or below leaves the status text empty.
            if (listItem.WorkOrderStatus > 0)
            {
                holder.workOrderStatus.Text = WorkOrder.Constants.AppConstants.StatusList[listItem.WorkOrderStatus];
                if (holder.workOrderStatus.Text == "Not Started")
                {
                    holder.workOrderStatus.SetTextColor(Color.ParseColor("#EC4A5E"));
                    SetStatusBackground(holder.workOrderStatus, Color.ParseColor("#EC4A5E"));

                }
                if (holder.workOrderStatus.Text == "In Progress")
                {
                    holder.workOrderStatus.SetTextColor(Color.ParseColor("#ff0f7ff1"));
                    SetStatusBackground(holder.workOrderStatus, Color.ParseColor("#ff0f7ff1"));

                }
                if (holder.workOrderStatus.Text == "On Hold")
                {
                    holder.workOrderStatus.SetTextColor(Color.ParseColor("#F5A354"));
                    SetStatusBackground(holder.workOrderStatus, Color.ParseColor("#F5A354"));

                }
                if (holder.workOrderStatus.Text == "Closed")
                {
                    holder.workOrderStatus.SetTextColor(Color.ParseColor("#57B15C"));
                    SetStatusBackground(holder.workOrderStatus, Color.ParseColor("#57B15C"));

                }
            }
            else
            {
                holder.workOrderStatus.Text = "";
            }

            return view;
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object so an instance can be stored in a view's Tag.
    /// </summary>
    class WorkOrderAssignedToMeAdapterViewHolder : Java.Lang.Object
    {
        public TextView workOrderId { get; set; }
        public TextView workOrderTitle { get; set; }
        public TextView workOrderDescription { get; set; }
        public TextView workOrderUnitName { get; set; }
        public TextView workOrderFacilityname { get; set; }
        public Button workOrderPriority { get; set; }
        public Button workOrderStatus { get; set; }

        /// <summary>
        /// Root view of the row; the click handler is attached to it.
        /// </summary>
        public View viewHolder { get; set; }
        public View workOrderHorizontalLine { get; set; }
        public LinearLayout assigneeAndCreatorContainer { get; set; }
        public LinearLayout closeOnContainer { get; set; }
        public TextView workOrderClosedOn { get; set; }
    }
}
