/*
 * Binds a list of notification models to list rows and wires each row to its actions. GetView
 * inflates a row and fills in the title, a hidden date and a time converted to the preferred time
 * zone, drawing read items in gray. Tapping a row marks the notification read through the
 * activity's NotificationManager and, for work order or vendor types, opens the matching detail
 * screen. The three-dot icon shows a menu in the activity's alert dialog with delete and
 * mark-as-read actions. After either action succeeds, the static UpdateNotificationList event is
 * raised so a subscriber can reload the list.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using WorkOrder.Models;
using WorkOrder.Helpers;
using Android.Content;
using Android.OS;
using WorkOrder.Constants;
using AndroidX.Fragment.App;
using WorkOrder.Droid.Helpers;
using WorkOrder.Droid.Fragments;
using Android.App;
using Android.Graphics;
using static Android.Graphics.PorterDuff;
using WorkOrder.Droid.Activities;
using Com.Google.Android.Flexbox;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using Android.Util;

using AndroidX.AppCompat.App;
using WorkOrder.Services;

namespace WorkOrder.Droid.Adapters
{
    /// <summary>
    /// Row data comes from the caller's list, held by reference, so Count and the indexer reflect
    /// later changes the caller makes to that same list.
    /// </summary>
    class NotificationListAdapter : BaseAdapter<NotificationApiModel>
    {
        AndroidX.Fragment.App.FragmentTransaction fragmentTransaction;

        /// <summary>
        /// Holds the most recently inflated menu view and is shared by every row; each three-dot
        /// click replaces it.
        /// </summary>
        View dialogViewNotificationMenu;
        /// <summary>
        /// The owning activity supplies the network check, busy flag, NotificationManager and
        /// shared alert dialog builder used by the click handlers.
        /// </summary>
        WorkOrderActivity activity;

        Context context;
        List<NotificationApiModel> list;
        /// <summary>
        /// Static, so it is shared by every adapter instance; it is raised after a successful
        /// delete or mark-as-read so the list can be refreshed.
        /// </summary>
        public static event EventHandler UpdateNotificationList;
        public NotificationListAdapter(List<NotificationApiModel> list, Context context, WorkOrderActivity activity)
        {
            this.list = list;
            this.context = context;
            this.activity = activity;
        }

        /// <summary>
        /// Typed access to items goes through the indexer below, not through this method.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return base.GetItem(position);
        }

        public override long GetItemId(int position)
        {
            // The row id is simply its position, so ids shift when items are inserted or removed.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this.list[position];
            NotificationListAdapterViewHolder holder = null;
            View view = null;
            // view starts as null and convertView is not read, so this check never finds a holder.
            if (view != null)
                holder = view.Tag as NotificationListAdapterViewHolder;

            // Because holder is always null here, every call inflates a fresh row layout and
            // attaches new click handlers to it.
            if (holder == null)
            {
                //creating a new instance of the class
                holder = new NotificationListAdapterViewHolder();
                //inflating the view from XML
                view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_item_notification, parent, false);
                holder.NotificationTitle = view.FindViewById<TextView>(Resource.Id.txtNotificationTitle);
                holder.NotificationDate = view.FindViewById<TextView>(Resource.Id.txtNotificationDate);
                holder.NotificationTime = view.FindViewById<TextView>(Resource.Id.txtNotificationTime);
                holder.NotificationThreeDotMenu = view.FindViewById<ImageView>(Resource.Id.imgNotificationthreeDot);

                // Storing the holder in Tag works because it derives from Java.Lang.Object, which
                // is the type that View.Tag accepts.
                view.Tag = holder;
                holder.ViewHolder = view;
            }

            ////fill in your items

            NotificationListAdapterViewHolder viewHolder = (NotificationListAdapterViewHolder)view.Tag;
            viewHolder = (NotificationListAdapterViewHolder)view.Tag;
            viewHolder.NotificationTitle.Text = item.Content;

            ////The date in time is sent to the method that calculates date.
            viewHolder.NotificationDate.Text = DateAndTimeHelper.GetDate(item.CreatedOn);
            // Invisible hides the date but keeps its space in the layout, unlike Gone.
            viewHolder.NotificationDate.Visibility = ViewStates.Invisible;

            ////The UTC time is converted to the preferred time zone.And then passes that time to the method that calculates time.
            viewHolder.NotificationTime.Text = DateAndTimeHelper.GetDateTime(DateAndTimeHelper.ConvertUTCDateTimeToPreferredTimeZoneDateTime(item.CreatedOn, SharedPreferences.Instance.Timezone));
            // Read items are drawn gray and unread ones black; both branches set a color so the
            // text color does not depend on the layout default.
            if (item.IsRead)
            {
                viewHolder.NotificationTitle.SetTextColor(Color.Gray);
            }
            else
            {
                viewHolder.NotificationTitle.SetTextColor(Color.Black);
            }

            // On a freshly inflated view this is always false, so the handler is attached once per
            // row view; it captures the item for this position.
            if (!holder.ViewHolder.HasOnClickListeners)
            holder.ViewHolder.Click += async delegate
            {
                // Returns early when Utils.IsConcurrentClick reports true, which keeps a rapid
                // second tap from running the handler again.
                if (Utils.IsConcurrentClick())
                    return;

                var isConnected = await activity.CheckInternetConnectionAndSwitchScreen();

                // The handler stops whenever CheckInternetConnectionAndSwitchScreen returns true;
                // it continues only on false.
                if (isConnected)
                    return;

                activity.IsBusy = false;

               // Any of these work order types marks the notification read and then opens the work
               // order description screen; types matching neither this list nor the vendor list do
               // nothing after the busy flag is cleared.
               if(item.NotificationType.Equals(AppConstants.NotificationTypeValues.WoCategoryUpdated.ToString()) || item.NotificationType.Equals(AppConstants.NotificationTypeValues.WoCategoryAdded.ToString()) || item.NotificationType.Equals(AppConstants.NotificationTypeValues.WoCategoryRemoved.ToString()) ||
                    item.NotificationType.Equals(AppConstants.NotificationTypeValues.WoNotesAdded.ToString()) ||
                    item.NotificationType.Equals(AppConstants.NotificationTypeValues.WoIssueReported.ToString()) ||
                    item.NotificationType.Equals(AppConstants.NotificationTypeValues.WoSubTaskAdded.ToString()) ||
                    item.NotificationType.Equals(AppConstants.NotificationTypeValues.WoSubTaskEdited.ToString()) ||
                    item.NotificationType.Equals(AppConstants.NotificationTypeValues.WoSubTaskClosed.ToString()) ||
                    item.NotificationType.Equals(AppConstants.NotificationTypeValues.WoSubTaskDeleted.ToString()) ||
                   item.NotificationType.Equals(AppConstants.NotificationTypeValues.WoTitleUpdated.ToString()) ||
                    item.NotificationType.Equals(AppConstants.NotificationTypeValues.WoDescriptionUpdated.ToString()) ||
                    item.NotificationType.Equals(AppConstants.NotificationTypeValues.WoFacilityUpdated.ToString()) || item.NotificationType.Equals(AppConstants.NotificationTypeValues.WoUnitUpdated.ToString()) ||
                    item.NotificationType.Equals(AppConstants.NotificationTypeValues.WoAssigned.ToString()) ||
                    item.NotificationType.Equals(AppConstants.NotificationTypeValues.WoStatusUpdated.ToString()) ||
                    item.NotificationType.Equals(AppConstants.NotificationTypeValues.WoAssigneeUpdated.ToString()) ||
                    item.NotificationType.Equals(AppConstants.NotificationTypeValues.WoAdded.ToString()) ||
                    item.NotificationType.Equals(AppConstants.NotificationTypeValues.Backorder.ToString()) ||
                    item.NotificationType.Equals(AppConstants.NotificationTypeValues.WoPriorityUpdated.ToString()) ||
                    item.NotificationType.Equals(AppConstants.NotificationTypeValues.WorkOrderDueDate.ToString()))
                {
                    var result = await this.activity.NotificationManager.MarkNotificationAsReaded(item.Id);
                    this.activity.IsBusy = false;

                    // On failure the status code is read but only the generic error screen is
                    // shown, and no navigation happens.
                    if (!result.IsSuccess)
                    {
                        var err = result.StatusCode;
                        this.activity.ShowSomethingWentWrongScreen();
                        return;
                    }
                    else
                    {
                        // EntityId is converted with Convert.ToInt32, so a numeric string such as
                        // "42" gives 42, a null value gives 0, and a non-numeric string throws
                        // FormatException.
                        int workOrderId = Convert.ToInt32(item.EntityId);
                        Intent intent = new Intent(this.activity, typeof(WorkOrderDescriptionActivity));
                        var workOrderBundle = new Bundle();
                        workOrderBundle.PutString("PageKey", "Notification");
                        workOrderBundle.PutString("NotificationId", item.Id);
                        // The work order id is passed as a string here, while the vendor branch
                        // below passes its id with PutInt, so each receiving screen reads a
                        // different extra type.
                        workOrderBundle.PutString("localWorkOrderId", workOrderId.ToString());
                        intent.PutExtras(workOrderBundle);
                        this.activity.StartActivity(intent);
                         
                    }
                    
                }
               // Vendor notifications follow the same mark-read-then-navigate steps, but open the
               // directory detail screen keyed by DirectoryIdKey.
               if (item.NotificationType.Equals(AppConstants.NotificationTypeValues.VendorAdded.ToString()) || item.NotificationType.Equals(AppConstants.NotificationTypeValues.VendorUpdated.ToString()))
                {
                    var result = await this.activity.NotificationManager.MarkNotificationAsReaded(item.Id);
                    this.activity.IsBusy = false;

                    if (!result.IsSuccess)
                    {
                        var err = result.StatusCode;
                        this.activity.ShowSomethingWentWrongScreen();
                        return;
                    }
                    else
                    {
                        int directoryId = Convert.ToInt32(item.EntityId);
                        Intent intent = new Intent(this.activity, typeof(DirectoryDetailActivity));
                        var directoryBundle = new Bundle();
                        directoryBundle.PutString("PageKey", "Notification");
                        directoryBundle.PutInt("DirectoryIdKey", directoryId);
                        intent.PutExtras(directoryBundle);
                        this.activity.StartActivity(intent);

                    }

                }

            };

            if (!holder.NotificationThreeDotMenu.HasOnClickListeners)
            holder.NotificationThreeDotMenu.Click += delegate
            {
                if (Utils.IsConcurrentClick())
                    return;

                string notificationId = item.Id;

                // A view can have only one parent, so the previous menu view is detached from
                // whatever dialog still holds it before a new one is inflated.
                if (dialogViewNotificationMenu != null && dialogViewNotificationMenu.Parent != null)
                    ((ViewGroup)dialogViewNotificationMenu.Parent).RemoveView(dialogViewNotificationMenu);

                dialogViewNotificationMenu = activity.LayoutInflater.Inflate(Resource.Layout.dialog_menu_notification, null);
                var btnCloseMenu = dialogViewNotificationMenu.FindViewById<ImageButton>(Resource.Id.btnCloseBottomMenu);
                var btnDeleteNotification = dialogViewNotificationMenu.FindViewById<LinearLayout>(Resource.Id.btnDeleteNotication);
                var btnMarkAsReaded = dialogViewNotificationMenu.FindViewById<LinearLayout>(Resource.Id.btnMarkAsRead);

                var txtMarkAsRead = dialogViewNotificationMenu.FindViewById<TextView>(Resource.Id.txtMarkAsRead);
                var img_readFlag = dialogViewNotificationMenu.FindViewById<ImageView>(Resource.Id.img_readFlag);

                // For read items the mark-as-read option is dimmed to half opacity, and no click
                // handler is attached to it further down.
                if (item.IsRead)
                {
                    txtMarkAsRead.Alpha = 0.5f;
                    img_readFlag.Alpha = 0.5f;
                }

                if (!btnCloseMenu.HasOnClickListeners)
                btnCloseMenu.Click += delegate
                {
                    this.activity.DismissAlertDialog();
                };

                if (!btnDeleteNotification.HasOnClickListeners)
                btnDeleteNotification.Click += async delegate (object sender, EventArgs e)
                {
                    // The shared builder is reused for the confirmation, so the message is reset
                    // and SetView(null) clears any custom view left from an earlier dialog.
                    this.activity.CreateAlertDialog();
                    this.activity.DismissAlertDialog();

                    this.activity.builder.SetMessage($"Are you sure you want to delete?");
                    this.activity.builder.SetView(null);
                    this.activity.builder.SetPositiveButton("Delete", async delegate
                    {
                        var isConnected = await activity.CheckInternetConnectionAndSwitchScreen();
                        if (isConnected)
                        {
                            // After this early return the negative button on the shared builder is
                            // replaced by an unlabeled no-op handler, so a later dialog built from
                            // it shows no Cancel button.
                            this.activity.builder.SetNegativeButton("", delegate
                            {
                                return;
                            });
                            return;
                        }
                        this.activity.IsBusy = true;


                        // The delete goes through NotificationRemoveAssignee with the id captured
                        // when the menu was opened, not with any value read at confirm time.
                        var result = await this.activity.NotificationManager.NotificationRemoveAssignee(notificationId);

                        if (!result.IsSuccess)
                        {
                            this.activity.IsBusy = false;
                            var err = result.StatusCode;

                            this.activity.ShowSomethingWentWrongScreen();
                            return;
                        }
                        this.activity.builder.SetNegativeButton("", delegate
                        {

                            return;
                        });

                        // The sender and event args of the Delete menu button are forwarded to the
                        // static event, not those of the dialog's positive button.
                        UpdateNotificationList(sender, e);

                    });
                    // Cancel dismisses the dialog and then resets the negative button to an
                    // unlabeled no-op, in the same way the Delete path does.
                    this.activity.builder.SetNegativeButton("Cancel", delegate
                    {
                        this.activity.alertDialog.Dismiss();
                        this.activity.builder.SetNegativeButton("", delegate
                        {
                            return;
                        });

                    });

                    // Building and showing happen after both buttons are set, since the builder
                    // only applies settings made before Create is called.
                    this.activity.alertDialog = this.activity.builder.Create();
                    // With SetCancelable(false), back presses and outside taps do not close the
                    // confirmation; only the two buttons close it.
                    this.activity.alertDialog.SetCancelable(false);
                    this.activity.alertDialog.Show();

                };

                // The handler is attached only for unread items, so tapping the dimmed option on a
                // read item does nothing.
                if (!item.IsRead && !btnMarkAsReaded.HasOnClickListeners)
                btnMarkAsReaded.Click += async delegate (object sender, EventArgs e)
                {
                    
                    // The menu is dismissed before the network check, so it closes even when the
                    // request below never runs.
                    this.activity.DismissAlertDialog();

                    var isConnected = await activity.CheckInternetConnectionAndSwitchScreen();
                    if (isConnected)
                        return;
                    this.activity.IsBusy = true;

                    var id = notificationId;

                    var result = await this.activity.NotificationManager.MarkNotificationAsReaded(id);

                    if (!result.IsSuccess)
                    {
                        this.activity.IsBusy = false;
                        var err = result.StatusCode;
                        this.activity.ShowSomethingWentWrongScreen();
                        return;
                    }

                    UpdateNotificationList(sender, e);
                };

                // The menu is shown with default, that is null, title and message, so only the
                // inflated menu view appears in the dialog.
                this.activity.ShowAlertDialog(default(string), default(string), dialogViewNotificationMenu);
            };
            

            return view;
        }

        /// <summary>
        /// Count and the indexer both read the stored list directly, so an index outside 0 to Count
        /// - 1 throws ArgumentOutOfRangeException.
        /// </summary>
        public override int Count
        {
            get { return list.Count; }
        }

        public override NotificationApiModel this[int position]
        {
            get { return list[position]; }
        }
    }

    /// <summary>
    /// Caches the row's child views so handlers and binding code can reach them without repeated
    /// FindViewById calls.
    /// </summary>
    class NotificationListAdapterViewHolder : Java.Lang.Object
    {
        public int Position { get; set; }

        public TextView NotificationTitle { get; set; }

        public TextView NotificationDate { get; set; }

        public TextView NotificationTime { get; set; }

        public ImageView NotificationThreeDotMenu { get; set; }

        /// <summary>
        /// Holds the root row view itself; the row tap handler is attached to it.
        /// </summary>
        public View ViewHolder { get; set; }
    }
}
