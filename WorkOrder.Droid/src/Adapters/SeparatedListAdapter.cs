/*
 * Turns a flat list of date header strings and activity log entries into list rows. GetView picks
 * a header or entry layout from each item's runtime type, then fills a header with "Today",
 * "Yesterday" or the stored date, or fills an entry's name, time and description.
 * GetLogDescription picks a sentence from the creator's role, the entity type, the action and the
 * changed field. It then works out character offsets from the same literal pieces that built the
 * sentence, and places coloured and tappable spans at those offsets. Taps open a work order, a
 * user profile or a vendor page, using ids read from the captured model. The adapter holds the
 * caller's list by reference, and both methods write normalised or mapped values back into the
 * models inside it.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using WorkOrder.Constants;
using WorkOrder.Droid.Activities;
using WorkOrder.Droid.Helpers;
using WorkOrder.Helpers;
using WorkOrder.Models.ServerResponses;

namespace WorkOrder.Droid.Adapters
{
    /// <summary>
    /// Adapter for a flat list that mixes date header strings and ActivityLogModel entries. Each
    /// position is classified by its runtime type, so the caller must insert every header string
    /// directly before the entries it groups.
    /// </summary>
    class SeparatedListAdapter : BaseAdapter
    {
        /// <summary>
        /// Used to fetch the LayoutInflater service on every GetView call and to start
        /// DirectoryDetailActivity from the vendor links. It must stay usable for as long as rows
        /// can be bound or their links tapped.
        /// </summary>
        Context context;
        /// <summary>
        /// Starts WorkOrderDescriptionActivity and EditProfileActivity from the work order and
        /// profile links, and one handler clears its IsBusy flag. The click lambdas reach it
        /// through the adapter, so a live span keeps both the adapter and this activity reachable.
        /// </summary>
        WorkOrderActivity activity;
        Dictionary<string, List<ActivityLogModel>> tableItem;
        List<string> headers;
        /// <summary>
        /// ROW is never assigned, so it keeps the int default of 0 and matches the "case 0" labels
        /// in GetView. HEADER is 1. Changing either value breaks the switch, because the cases use
        /// literal numbers instead of these fields.
        /// </summary>
        int headersCount;
        int ROW;
        /// <summary>
        /// Reassigned from the system service at the start of each GetView call rather than cached,
        /// so its value between calls is only the last one fetched.
        /// </summary>
        LayoutInflater inflater;
        /// <summary>
        /// The empty list set here is replaced by whatever the constructor receives, including
        /// null, so code must not assume this initial instance survives construction.
        /// </summary>
        List<object> list = new List<object>();
        List<ActivityLogModel> tempList = new List<ActivityLogModel>();
        int HEADER = 1;
        bool callOnce = true;
        /// <summary>
        /// Header strings in the list must be produced with this same pattern and culture.
        /// Otherwise the "Today" and "Yesterday" comparisons in GetView never match and the raw
        /// string is shown instead.
        /// </summary>
        public string dateFormat = "dd MMM yyyy";

        /// <summary>
        /// The list is used by reference, so changes the caller makes to it show up on the next
        /// GetView or Count. A null list gives a Count of 0.
        /// </summary>
        public SeparatedListAdapter(Context context, WorkOrderActivity activity, List<object> list)
        {
            this.context = context;
            this.activity = activity;
            // No copy is made. Count and GetView both index this same instance, and edits the
            // caller makes reach the screen only once the list view asks again, for example after
            // NotifyDataSetChanged on this adapter.
            this.list = list;
        }

        /// <summary>
        /// Returns the position itself, converted to a Java object, not the list element. Callers
        /// that need the entry must index the list.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            // The list is never read here, so any position, even one past the end, returns without
            // error.
            return position;
        }

        /// <summary>
        /// The id is the position, so ids are not stable. Inserting a header or an entry earlier in
        /// the list changes the id of every row after it.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Builds one row. Anything that is not exactly an ActivityLogModel, including a subclass,
        /// is treated as a header and cast to string, so a non-string non-model item throws
        /// InvalidCastException.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // if the index is at the header display the header row

            var type = list[position].GetType() == typeof(ActivityLogModel) ? ROW : HEADER;
            // A new holder and a new inflated view are created on every call, and the passed
            // convertView is overwritten. Recycled views are never reused, so nothing from an
            // earlier binding can leak into this row.
            SeparatedListAdapterViewHolder holder = null;
            holder = new SeparatedListAdapterViewHolder();

            // ROW is just a number 0 and HEADER is just a number 1 (ROW != HEADER), they are used to match the styling that you have in the layout

            inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            // Both switch statements branch on the same type value. The first inflates and looks
            // up views, and the second fills them. The default sections cannot run, because type
            // only ever takes the value of ROW (0) or HEADER (1), and neither field is reassigned
            // anywhere in this class.
            switch (type)
            {
                case 0: // ROW
                    // Inflating with a null parent means layout params from the root element of
                    // the XML are not applied by the parent.
                    convertView = inflater.Inflate(WorkOrder.Droid.Resource.Layout.activity_log_info_layout, null);
                    // Get a reference to the View holder
                    holder.name = (TextView)convertView.FindViewById(Resource.Id.timeline_name);

                    // The description view is written only by GetLogDescription. If the layout had
                    // no view with this id, the cast would give null and any branch that sets a
                    // sentence would throw when it assigns TextFormatted.
                    holder.description = (TextView)convertView.FindViewById(Resource.Id.timeline_description);

                    // The name and time views are written for every entry row, so
                    // activity_log_info_layout must contain both ids. Otherwise the assignments in
                    // the second switch throw NullReferenceException.
                    holder.time = (TextView)convertView.FindViewById(Resource.Id.timeline_time);
                    holder.woid = (TextView)convertView.FindViewById(Resource.Id.timeline_woid);
                    break;
                case 1: // HEADER
                    // The header layout is inflated without a parent, as for entries, and only its
                    // activityLogHeader view is filled. Any other view in that layout keeps its
                    // XML text.
                    convertView = inflater.Inflate(Resource.Layout.activity_log_header_layout, null);
                    holder.activityLogHeader = (TextView)convertView.FindViewById(Resource.Id.activityLogHeader);
                    break;
                default:
                    break;
            }

            // The holder is stored on the view only for reference. Nothing in this adapter reads
            // it back.
            convertView.Tag = holder;

            // Set the contents of the Views of the layout
            switch (type)
            {
                case 0: // ROW
                    // Cast the list item to ActivityLogModel because it is of type Object
                    ActivityLogModel activityLogModel = (ActivityLogModel)list[position];

                    // Blank or null text fields become empty strings and the rest are trimmed
                    // before any sentence is built. Every span offset below is computed from these
                    // lengths, so padding or null here would shift the coloured ranges or throw on
                    // .Length. This writes back into the model held in the list.
                    activityLogModel.EntityValue = String.IsNullOrWhiteSpace(activityLogModel.EntityValue) == true ? String.Empty : activityLogModel.EntityValue.Trim();
                    // EntityId is left untouched: it is not trimmed and a null is not replaced.
                    // Its raw length is what the id span offsets in GetLogDescription use, so
                    // padding around an id would end up inside the link.
                    activityLogModel.OldValue = String.IsNullOrWhiteSpace(activityLogModel.OldValue) == true ? String.Empty : activityLogModel.OldValue.Trim();
                    activityLogModel.NewValue = String.IsNullOrWhiteSpace(activityLogModel.NewValue) == true ? String.Empty : activityLogModel.NewValue.Trim();
                    // CreatedByName is normalised as well. It is shown in the name view for every
                    // role and, for non-admin roles and admin vendor deletions, placed inside the
                    // sentence, where its length sets the end of the creator span.
                    activityLogModel.CreatedByName = String.IsNullOrWhiteSpace(activityLogModel.CreatedByName) == true ? String.Empty : activityLogModel.CreatedByName.Trim();

                    /*** description ***/
                    GetLogDescription(activityLogModel, holder);

                    /*** name ***/
                    holder.name.Text = activityLogModel.CreatedByName;

                    /*** time ***/
                    holder.time.Text = DateAndTimeHelper.GetDateTime(DateAndTimeHelper.ConvertUTCDateTimeToPreferredTimeZoneDateTime(activityLogModel.CreatedOn, SharedPreferences.Instance.Timezone));

                    break;
                case 1: // HEADER
                    // A null element never reaches this cast, because list[position].GetType()
                    // above already throws NullReferenceException for it.
                    var item = (string)list[position];
                    // DateTime.Now uses the device's local zone, while entry times are shown in
                    // the preferred zone. A header only becomes "Today" when its text equals
                    // today's local date in dateFormat, for example "05 Mar 2024".
                    if (item == DateTime.Now.Date.ToString(dateFormat))
                    {
                        // Only the displayed text changes. The list still holds the date string,
                        // so the next bind compares against the current date again and a header
                        // can change from "Today" to "Yesterday" when the day turns.
                        holder.activityLogHeader.Text = "Today";
                    }
                    else if (item == DateTime.Now.Date.AddDays(-1).ToString(dateFormat))
                    {
                        // Yesterday is one calendar day before the device's local date. A header
                        // for two days ago falls through to its stored text.
                        holder.activityLogHeader.Text = "Yesterday";
                    }
                    else
                    {
                        // Older dates, and any header string that is not a date in this pattern,
                        // are shown exactly as stored.
                        holder.activityLogHeader.Text = item;
                    }

                    break;
                default:
                    break;
            }
            // The returned view is always the freshly inflated one, carrying the holder in Tag,
            // whatever convertView the list view passed in.
            return convertView;
        }

        /// <summary>
        /// Writes a sentence into holder.description with coloured and, where set up, tappable
        /// parts, chosen by role, entity type, action and field. Admin-level roles (SuperAdmin,
        /// Admin, User) get wording ending "by an admin.", and every other role gets the creator's
        /// name with a link to their profile. When no branch matches, the description keeps
        /// whatever text the layout inflated with.
        /// </summary>
        private void GetLogDescription(ActivityLogModel activityLogModel, SeparatedListAdapterViewHolder holder)
        {
            // currentColor is taken from the old value and prevColor from the new value. Both must
            // be strings Color.ParseColor accepts, or ParseColor throws.
            string currentColor;
            // Both locals are assigned and read only inside the Priority and PriorityLevel cases,
            // each time just before use, so they never carry a colour from one entry to the next.
            string prevColor;

            // Role names are matched exactly and case-sensitively. Any other value, including
            // null, falls through to the named-creator branch.
            if (activityLogModel.CreatedByRole == "SuperAdmin"
                || activityLogModel.CreatedByRole == "Admin"
                || activityLogModel.CreatedByRole == "User")
            {
                // Reading EntityId.Length here means a null EntityId throws for every admin-role
                // entry, even for vendor entries that use EntityValue for their spans.
                int fullText1Length = activityLogModel.EntityId.Length;

                // Work Order
                if (activityLogModel.EntityTypeName == AppConstants.ActivityLogEntityType.WorkOrder.ToString())
                {
                    // An empty FieldName means the whole record was affected rather than a single
                    // field. Only the Add action has a sentence, and other actions leave the
                    // description untouched.
                    if (String.IsNullOrEmpty(activityLogModel.FieldName))
                    {
                        // Create a SpannableString
                        if (activityLogModel.ActionTypeName == AppConstants.ActivityLogActionTypeName.Insert.ToString())
                        {
                            // The id is the only variable part of this wording. That lets the span
                            // end be taken from the total length minus a fixed tail instead of
                            // from EntityId.Length, and both give the same result for any id.
                            SpannableString ss = new SpannableString($"Work Order {activityLogModel.EntityId} created by an admin.");
                            // Clicking needs both the span and LinkMovementMethod on the TextView.
                            // Without the movement method the span is coloured but never receives
                            // taps.
                            MyClickableSpan clickableSpan1 = new MyClickableSpan();

                            // The handler closes over activityLogModel. EntityId is therefore read
                            // when the link is tapped, not when the row is bound, and a later
                            // change to that same model object changes which work order the link
                            // opens.
                            clickableSpan1.Click += async (View v) =>
                            {
                                // Utils.IsConcurrentClick is checked first so that a rapid second
                                // tap returns early before another activity is started.
                                if (Utils.IsConcurrentClick())
                                    return; // Concurrent click. Ignore this.

                                // Each tap builds a fresh Intent and Bundle, so extras from an
                                // earlier tap are never carried into the next screen.
                                Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                // The bundle keys are plain string literals repeated in every
                                // handler in this method. A typo in any one copy changes only that
                                // link's extras, and no shared constant catches it.
                                Bundle bundle = new Bundle();
                                // WorkOrderDescriptionActivity reads PageKey and localWorkOrderId
                                // from the extras. The keys must stay exactly as written on both
                                // sides.
                                bundle.PutString("PageKey", "ActivityLog");
                                // EntityId is passed as text without conversion. The vendor links
                                // instead convert it with Convert.ToInt32 and send it as an int
                                // extra.
                                bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                // PutExtras copies the bundle's entries into the intent's extras,
                                // so the bundle is not used again after this line.
                                intent.PutExtras(bundle);
                                activity.StartActivity(intent);
                            };

                            // The span covers just the id. It starts after "Work Order " (11
                            // characters) and stops before " created by an admin." (21
                            // characters). With EntityId "42", the text is 34 characters long and
                            // the span is 11..13.
                            ss.SetSpan(clickableSpan1, 11, ss.Length() - 21, SpanTypes.ExclusiveExclusive);
                            // Flags value 0 is passed for the colour span. It only affects how the
                            // span grows on edits, and this text is never edited.
                            ss.SetSpan(new ForegroundColorSpan(Color.Blue), 11, ss.Length() - 21, 0);

                            // TextFormatted keeps the spans. Assigning the plain Text property
                            // instead would drop both the colour and the click targets.
                            holder.description.TextFormatted = ss;
                            holder.description.MovementMethod = LinkMovementMethod.Instance;
                        }
                    }
                    else if (activityLogModel.ActionTypeName == AppConstants.ActivityLogActionTypeName.Update.ToString() && !String.IsNullOrEmpty(activityLogModel.FieldName))
                    {
                        // Enum.Parse is case-sensitive here and throws ArgumentException for a
                        // FieldName that names no ActivityLogFieldName member, which would fail
                        // the whole GetView call. Numeric strings are also accepted and mapped by
                        // value.
                        switch ((AppConstants.ActivityLogFieldName)Enum.Parse(typeof(AppConstants.ActivityLogFieldName), activityLogModel.FieldName))
                        {
                            // Assignee entries branch on which of OldValue and NewValue are empty
                            // after the normalisation in GetView. An empty old value gives the
                            // assigned wording, an empty new value gives the removed wording, and
                            // two values give the changed wording. When both are empty, the first
                            // wording is used with a blank name.
                            case AppConstants.ActivityLogFieldName.Assignee://0
                                // An empty old assignee after the normalisation above means the
                                // work order was assigned for the first time.
                                if (String.IsNullOrEmpty(activityLogModel.OldValue))
                                {
                                    // The shown name comes from NewValue while its link uses
                                    // NewId. The text and the profile that opens come from two
                                    // separate fields of the model and are not checked against
                                    // each other here.
                                    SpannableString span = new SpannableString($"Work Order {activityLogModel.EntityId} has been assigned to {activityLogModel.NewValue} by an admin.");
                                    MyClickableSpan span1 = new MyClickableSpan();
                                    MyClickableSpan span2 = new MyClickableSpan();

                                    // Every work order link in this method repeats this body: the
                                    // concurrent-click guard, then WorkOrderDescriptionActivity
                                    // with PageKey "ActivityLog" and localWorkOrderId set to
                                    // EntityId. A change to one copy must be made in all of them
                                    // to keep the links consistent.
                                    span1.Click += async (View v) =>
                                    {
                                        if (Utils.IsConcurrentClick())
                                            return; // Concurrent click. Ignore this.

                                        Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                        Bundle bundle = new Bundle();
                                        bundle.PutString("PageKey", "ActivityLog");
                                        bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                        intent.PutExtras(bundle);
                                        activity.StartActivity(intent);
                                    };
                                    // The profile link is only attached when there is a new
                                    // assignee. Otherwise span2 is a span with no handler.
                                    if (!String.IsNullOrEmpty(activityLogModel.NewValue))
                                    {
                                        span2.Click += async (View v) =>
                                        {
                                            // Profile links always send PageKey "ViewProfilePage"
                                            // together with ProfileId. The work order links use
                                            // the same PageKey key with the value "ActivityLog",
                                            // so the key name carries a different value depending
                                            // on the target screen.
                                            Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                            Bundle bundle = new Bundle();
                                            bundle.PutString("PageKey", "ViewProfilePage");
                                            // NewId is sent as text. EditProfileActivity is opened
                                            // with the "ViewProfilePage" key, so it shows the
                                            // profile read-only by that id.
                                            bundle.PutString("ProfileId", activityLogModel.NewId.ToString());
                                            intent.PutExtras(bundle);
                                            activity.StartActivity(intent);
                                        };
                                    }

                                    // The id span end uses EntityId.Length here, while the
                                    // assignee span below uses fullText1Length. Both read the same
                                    // field, so the two always agree.
                                    span.SetSpan(span1, 11, 11 + activityLogModel.EntityId.Length, SpanTypes.ExclusiveExclusive);
                                    // The assignee span starts after "Work Order ", the id and "
                                    // has been assigned to ", and ends 13 characters before the
                                    // end, which drops " by an admin.". Example: id "7" and
                                    // assignee "Sam" give "Work Order 7 has been assigned to Sam
                                    // by an admin.". The span starts at 11 + 1 + 22 = 34 and ends
                                    // at 50 − 13 = 37.
                                    span.SetSpan(span2, "Work Order ".Length + fullText1Length + $" has been assigned to ".Length, span.Length() - 13, SpanTypes.ExclusiveExclusive);
                                    // Each colour span repeats its click span's range exactly. If
                                    // a click range is changed, the matching colour range has to
                                    // change with it, or the blue text and the tappable text drift
                                    // apart.
                                    span.SetSpan(new ForegroundColorSpan(Color.Blue), 11, 11 + activityLogModel.EntityId.Length, 0);
                                    span.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length + fullText1Length + $" has been assigned to ".Length, span.Length() - 13, 0);

                                    holder.description.TextFormatted = span;
                                    holder.description.MovementMethod = LinkMovementMethod.Instance;
                                }
                                else
                                {
                                    // Reached only with a non-empty OldValue, so this test
                                    // separates a cleared assignee from a change between two
                                    // assignees.
                                    if (String.IsNullOrEmpty(activityLogModel.NewValue))
                                    {
                                        // An old value with an empty new value means the assignee
                                        // was cleared. The link points at the person removed,
                                        // through OldId.
                                        SpannableString span = new SpannableString($"Work Order {activityLogModel.EntityId} assignee has been removed from {activityLogModel.OldValue} by an admin.");
                                        MyClickableSpan span1 = new MyClickableSpan();
                                        MyClickableSpan span2 = new MyClickableSpan();

                                        span1.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                            Bundle bundle = new Bundle();
                                            bundle.PutString("PageKey", "ActivityLog");
                                            bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                            intent.PutExtras(bundle);
                                            activity.StartActivity(intent);
                                        };

                                        span2.Click += async (View v) =>
                                        {
                                            Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                            Bundle bundle = new Bundle();
                                            bundle.PutString("PageKey", "ViewProfilePage");
                                            bundle.PutString("ProfileId", activityLogModel.OldId.ToString());
                                            intent.PutExtras(bundle);
                                            activity.StartActivity(intent);
                                        };

                                        // Example: id "7" and old assignee "Ann" give "Work Order
                                        // 7 assignee has been removed from Ann by an admin.",
                                        // which is 11 + 1 + 32 + 3 + 13 = 60 characters. The id
                                        // link covers 11..12 and the name link covers 44..47.
                                        span.SetSpan(span1, "Work Order ".Length, "Work Order ".Length + activityLogModel.EntityId.Length, SpanTypes.ExclusiveExclusive);
                                        // Starts after " assignee has been removed from " (32
                                        // characters) and again stops 13 short of the end to skip
                                        // " by an admin.".
                                        span.SetSpan(span2, "Work Order ".Length + fullText1Length + $" assignee has been removed from ".Length, span.Length() - 13, SpanTypes.ExclusiveExclusive);
                                        span.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length, "Work Order ".Length + activityLogModel.EntityId.Length, 0);
                                        span.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length + fullText1Length + $" assignee has been removed from ".Length, span.Length() - 13, 0);

                                        holder.description.TextFormatted = span;
                                        holder.description.MovementMethod = LinkMovementMethod.Instance;
                                    }
                                    else
                                    {
                                        // Both old and new assignees are present. Three links are
                                        // built: the work order, the previous assignee (OldId) and
                                        // the new assignee (NewId).
                                        SpannableString span = new SpannableString($"Work Order {activityLogModel.EntityId} assignee has been changed from {activityLogModel.OldValue} to {activityLogModel.NewValue} by an admin.");
                                        MyClickableSpan span1 = new MyClickableSpan();
                                        MyClickableSpan span2 = new MyClickableSpan();
                                        MyClickableSpan span3 = new MyClickableSpan();

                                        span1.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                            Bundle bundle = new Bundle();
                                            bundle.PutString("PageKey", "ActivityLog");
                                            bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                            intent.PutExtras(bundle);
                                            activity.StartActivity(intent);
                                        };

                                        span2.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                            Bundle bundle = new Bundle();
                                            bundle.PutString("PageKey", "ViewProfilePage");
                                            bundle.PutString("ProfileId", activityLogModel.OldId.ToString());
                                            intent.PutExtras(bundle);
                                            activity.StartActivity(intent);
                                        };

                                        span3.Click += async (View v) =>
                                        {
                                            // span3 opens the new assignee by NewId, while span2
                                            // opens the previous one by OldId. The two name links
                                            // in this sentence therefore lead to different
                                            // profiles.
                                            Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                            Bundle bundle = new Bundle();
                                            bundle.PutString("PageKey", "ViewProfilePage");
                                            bundle.PutString("ProfileId", activityLogModel.NewId.ToString());
                                            intent.PutExtras(bundle);
                                            activity.StartActivity(intent);
                                        };

                                        span.SetSpan(span1, 11, 11 + activityLogModel.EntityId.Length, SpanTypes.ExclusiveExclusive);
                                        // The old-name span ends exactly where the old value ends.
                                        // The new-name span starts there and runs to 13 short of
                                        // the end, so it covers " to " plus the new name.
                                        span.SetSpan(span2, "Work Order ".Length + fullText1Length + $" assignee has been changed from ".Length, "Work Order ".Length + fullText1Length + $" assignee has been changed from ".Length + activityLogModel.OldValue.Length, SpanTypes.ExclusiveExclusive);
                                        // Example: id "7", old "Ann" and new "Bo" give "Work Order
                                        // 7 assignee has been changed from Ann to Bo by an
                                        // admin.", 66 characters. span1 covers 11..12, span2
                                        // covers 44..47 and span3 covers 47..53, the last being "
                                        // to Bo".
                                        span.SetSpan(span3, "Work Order ".Length + fullText1Length + $" assignee has been changed from ".Length + activityLogModel.OldValue.Length, span.Length() - 13, SpanTypes.ExclusiveExclusive);
                                        span.SetSpan(new ForegroundColorSpan(Color.Blue), 11, 11 + activityLogModel.EntityId.Length, 0);
                                        span.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length + fullText1Length + $" assignee has been changed from ".Length, "Work Order ".Length + fullText1Length + $" assignee has been changed from ".Length + activityLogModel.OldValue.Length, 0);
                                        span.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length + fullText1Length + $" assignee has been changed from ".Length + activityLogModel.OldValue.Length, span.Length() - 13, 0);

                                        holder.description.TextFormatted = span;
                                        holder.description.MovementMethod = LinkMovementMethod.Instance;
                                    }
                                }
                                break;
                            // Title changes show neither the old nor the new title, and only the
                            // work order id is linked, so OldValue and NewValue play no part in
                            // this sentence.
                            case AppConstants.ActivityLogFieldName.Title://1
                                // Example: id "42" gives "Work Order 42 renamed by an admin.", 34
                                // characters, so the link and its colour run from 11 to 34 − 21 =
                                // 13.
                                SpannableString span47 = new SpannableString($"Work Order {activityLogModel.EntityId} renamed by an admin.");
                                MyClickableSpan span48 = new MyClickableSpan();

                                span48.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ActivityLog");
                                    bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                // The end offset drops " renamed by an admin.", which is 21
                                // characters, the same length as the Add wording above.
                                span47.SetSpan(span48, 11, span47.Length() - 21, SpanTypes.ExclusiveExclusive);
                                span47.SetSpan(new ForegroundColorSpan(Color.Blue), 11, span47.Length() - 21, 0);

                                holder.description.TextFormatted = span47;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            // Shares its layout with PriorityLevel below. Both map the raw values,
                            // build the sentence, colour the id blue, and then colour the old and
                            // new values with colours looked up for each value.
                            case AppConstants.ActivityLogFieldName.Priority://2
                                // Raw priority values are mapped to display text before the
                                // sentence is built, so both the text and the offsets below use
                                // the mapped strings.
                                activityLogModel.OldValue = PriorityStatusHelper.GetValue(activityLogModel.OldValue);
                                // Both assignments write back into the model held in the caller's
                                // list. A later GetView for the same row therefore passes the
                                // already mapped text to GetValue again rather than the raw value.
                                activityLogModel.NewValue = PriorityStatusHelper.GetValue(activityLogModel.NewValue);

                                MyClickableSpan span4 = new MyClickableSpan();
                                span4.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ActivityLog");
                                    bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                // This case is labelled Priority but the wording says "status".
                                // The two cases differ only in that word.
                                SpannableString span6 = new SpannableString($"Work Order {activityLogModel.EntityId} status changed from {activityLogModel.OldValue} to {activityLogModel.NewValue} by an admin.");

                                span6.SetSpan(span4, 11, 11 + fullText1Length, SpanTypes.ExclusiveExclusive);
                                span6.SetSpan(new ForegroundColorSpan(Color.Blue), 11, 11 + fullText1Length, 0);

                                // Colours are looked up from the mapped display text, not from the
                                // raw value.
                                currentColor = PriorityStatusHelper.GetTextColor(activityLogModel.OldValue);
                                // Example: id "7" with a 3-character old text and a 4-character
                                // new text gives 11 + 1 + 21 + 3 + 4 + 4 + 13 = 57 characters. The
                                // old colour covers 33..36, the new colour 40..44, and the id link
                                // 11..12.
                                prevColor = PriorityStatusHelper.GetTextColor(activityLogModel.NewValue);
                                // The old value is coloured from just after " status changed from
                                // " to the end of the old value.
                                span6.SetSpan(new ForegroundColorSpan(Color.ParseColor(currentColor)), "Work Order ".Length + fullText1Length + " status changed from ".Length, "Work Order ".Length + fullText1Length + " status changed from ".Length + activityLogModel.OldValue.Length, 0);
                                // The new value's colour runs from after " to " up to 13 before
                                // the end, so it stops right before " by an admin.".
                                span6.SetSpan(new ForegroundColorSpan(Color.ParseColor(prevColor)), "Work Order ".Length + fullText1Length + " status changed from ".Length + activityLogModel.OldValue.Length + " to ".Length, span6.Length() - 13, 0);


                                holder.description.TextFormatted = span6;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            // Mirrors the Priority case above, except that the middle phrase says
                            // "priority".
                            case AppConstants.ActivityLogFieldName.PriorityLevel://3

                                activityLogModel.OldValue = PriorityStatusHelper.GetValue(activityLogModel.OldValue);
                                activityLogModel.NewValue = PriorityStatusHelper.GetValue(activityLogModel.NewValue);

                                // Example: id "7" with a 3-character old text and a 4-character
                                // new text gives 11 + 1 + 23 + 3 + 4 + 4 + 13 = 59 characters. The
                                // old colour covers 35..38 and the new colour 42..46.
                                SpannableString span7 = new SpannableString($"Work Order {activityLogModel.EntityId} priority changed from {activityLogModel.OldValue} to {activityLogModel.NewValue} by an admin.");
                                MyClickableSpan span8 = new MyClickableSpan();

                                span8.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ActivityLog");
                                    bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                span7.SetSpan(span8, 11, 11 + fullText1Length, SpanTypes.ExclusiveExclusive);
                                span7.SetSpan(new ForegroundColorSpan(Color.Blue), 11, 11 + fullText1Length, 0);

                                currentColor = PriorityStatusHelper.GetTextColor(activityLogModel.OldValue);
                                prevColor = PriorityStatusHelper.GetTextColor(activityLogModel.NewValue);
                                // Same layout as the status case, with " priority changed from "
                                // (23 characters) as the middle text.
                                span7.SetSpan(new ForegroundColorSpan(Color.ParseColor(currentColor)), "Work Order ".Length + fullText1Length + " priority changed from ".Length, "Work Order ".Length + fullText1Length + " priority changed from ".Length + activityLogModel.OldValue.Length, 0);
                                span7.SetSpan(new ForegroundColorSpan(Color.ParseColor(prevColor)), "Work Order ".Length + fullText1Length + " priority changed from ".Length + activityLogModel.OldValue.Length + " to ".Length, span7.Length() - 13, 0);

                                holder.description.TextFormatted = span7;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            // Only the fact of a change is logged. OldValue and NewValue are not
                            // shown, so their content never affects the offsets.
                            case AppConstants.ActivityLogFieldName.Description://5
                                var span10 = new SpannableString($"Work Order {activityLogModel.EntityId} description has been changed by an admin.");
                                var span11 = new MyClickableSpan();

                                span11.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ActivityLog");
                                    bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                // Example: id "42" gives "Work Order 42 description has been
                                // changed by an admin."; the link and its colour cover 11..13.
                                span10.SetSpan(span11, 11, 11 + fullText1Length, SpanTypes.ExclusiveExclusive);
                                span10.SetSpan(new ForegroundColorSpan(Color.Blue), 11, 11 + fullText1Length, 0);

                                holder.description.TextFormatted = span10;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            case AppConstants.ActivityLogFieldName.Facility://6
                                // Only the id is linked. Facility names are shown as plain text,
                                // with the new value before the old one.
                                var span12 = new SpannableString($"Work Order {activityLogModel.EntityId} moved to facility: {activityLogModel.NewValue} from {activityLogModel.OldValue} by an admin.");
                                var span13 = new MyClickableSpan();

                                span13.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ActivityLog");
                                    bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                // The id link is the only span. The facility names come after it,
                                // so their lengths, however long, cannot shift it.
                                span12.SetSpan(span13, 11, 11 + activityLogModel.EntityId.Length, SpanTypes.ExclusiveExclusive);
                                span12.SetSpan(new ForegroundColorSpan(Color.Blue), 11, 11 + activityLogModel.EntityId.Length, 0);

                                holder.description.TextFormatted = span12;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            // Same shape as the facility wording, with "unit:" in place of
                            // "facility:". The new unit is again placed before the old one, and
                            // only the id is linked.
                            case AppConstants.ActivityLogFieldName.Unit://7
                                var span14 = new SpannableString($"Work Order {activityLogModel.EntityId} moved to unit: {activityLogModel.NewValue} from {activityLogModel.OldValue} by an admin.");
                                var span15 = new MyClickableSpan();

                                span15.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ActivityLog");
                                    bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                // fullText1Length is used where the facility case uses
                                // EntityId.Length. Both measure the same string, so the link
                                // covers the same range.
                                span14.SetSpan(span15, 11, 11 + fullText1Length, SpanTypes.ExclusiveExclusive);
                                span14.SetSpan(new ForegroundColorSpan(Color.Blue), 11, 11 + fullText1Length, 0);

                                holder.description.TextFormatted = span14;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            case AppConstants.ActivityLogFieldName.AddNote://8
                                // The id comes after "A new note has been added to " (29
                                // characters) instead of after "Work Order ", so offsets start at
                                // 29.
                                var span16 = new SpannableString($"A new note has been added to {activityLogModel.EntityId} by an admin.");
                                var span17 = new MyClickableSpan();

                                span17.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ActivityLog");
                                    bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                // Example: id "42" gives "A new note has been added to 42 by an
                                // admin."; the link covers 29..31.
                                span16.SetSpan(span17, "A new note has been added to ".Length, "A new note has been added to ".Length + fullText1Length, SpanTypes.ExclusiveExclusive);
                                span16.SetSpan(new ForegroundColorSpan(Color.Blue), "A new note has been added to ".Length, "A new note has been added to ".Length + fullText1Length, 0);

                                holder.description.TextFormatted = span16;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            // Field names that parse but have no case in this switch, such as
                            // DirectoryName or Email, end here and leave a work order entry's
                            // description as inflated.
                            default:
                                break;
                        }
                    }
                }

                //Vendor
                if (activityLogModel.EntityTypeName == AppConstants.ActivityLogEntityType.Vendor.ToString())
                {
                    // The vendor name (EntityValue) is linked, not the id. An empty EntityValue
                    // gives a zero-length span that cannot be tapped.
                    if (String.IsNullOrEmpty(activityLogModel.FieldName) && activityLogModel.ActionTypeName == AppConstants.ActivityLogActionTypeName.Insert.ToString())
                    {
                        // Example: vendor "Acme" gives "New vendor Acme was created."; the link
                        // and its colour cover 11..15.
                        var span18 = new SpannableString($"New vendor {activityLogModel.EntityValue} was created.");
                        var span = new MyClickableSpan();

                        // Vendor links start DirectoryDetailActivity through context, with a
                        // single int extra and no Bundle or PageKey. The work order and profile
                        // links go through activity with a Bundle instead.
                        span.Click += async (View v) =>
                        {
                            if (Utils.IsConcurrentClick())
                                return; // Concurrent click. Ignore this.

                            Intent intent = new Intent(context, typeof(DirectoryDetailActivity));
                            // EntityId must be a decimal integer string that fits in an int.
                            // Convert.ToInt32 throws FormatException or OverflowException
                            // otherwise, at tap time rather than at bind time. A null EntityId
                            // gives 0.
                            intent.PutExtra("DirectoryIdKey", Convert.ToInt32(activityLogModel.EntityId));
                            context.StartActivity(intent);
                        };

                        span18.SetSpan(span, $"New vendor ".Length, $"New vendor ".Length + activityLogModel.EntityValue.Length, SpanTypes.ExclusiveExclusive);
                        span18.SetSpan(new ForegroundColorSpan(Color.Blue), $"New vendor ".Length, $"New vendor ".Length + activityLogModel.EntityValue.Length, 0);

                        holder.description.TextFormatted = span18;
                        holder.description.MovementMethod = LinkMovementMethod.Instance;
                    }
                    else if (activityLogModel.ActionTypeName == AppConstants.ActivityLogActionTypeName.Update.ToString() && !String.IsNullOrEmpty(activityLogModel.FieldName))
                    {
                        // A vendor FieldName goes through the same parse. Work order field names
                        // such as Title parse without error but have no case here, so they reach
                        // the default below.
                        switch ((AppConstants.ActivityLogFieldName)Enum.Parse(typeof(AppConstants.ActivityLogFieldName), activityLogModel.FieldName))
                        {
                            case AppConstants.ActivityLogFieldName.DirectoryName://9

                                // For a rename, the new name is put first and linked, and the old
                                // name appears later as plain text.
                                var span18 = new SpannableString($"Vendor {activityLogModel.NewValue} has been changed from {activityLogModel.OldValue} by an admin.");
                                var span = new MyClickableSpan();

                                span.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(context, typeof(DirectoryDetailActivity));
                                    intent.PutExtra("DirectoryIdKey", Convert.ToInt32(activityLogModel.EntityId));
                                    context.StartActivity(intent);
                                };

                                // The link spans the new name, which starts after "Vendor " (7
                                // characters).
                                span18.SetSpan(span, $"Vendor ".Length, $"Vendor ".Length + activityLogModel.NewValue.Length, SpanTypes.ExclusiveExclusive);
                                // Example: new name "Acme" and old name "Ace" give "Vendor Acme
                                // has been changed from Ace by an admin."; the link and its colour
                                // cover 7..11.
                                span18.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length, $"Vendor ".Length + activityLogModel.NewValue.Length, 0);

                                holder.description.TextFormatted = span18;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            case AppConstants.ActivityLogFieldName.DirectoryType://10

                                // span18 and span were declared in the DirectoryName case. C#
                                // switch sections share one scope, so the later cases reuse those
                                // variables by assignment.
                                span18 = new SpannableString($"Vendor {activityLogModel.EntityValue} type has been changed from {activityLogModel.OldValue} to {activityLogModel.NewValue} by an admin.");
                                span = new MyClickableSpan();
                                span.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(context, typeof(DirectoryDetailActivity));
                                    intent.PutExtra("DirectoryIdKey", Convert.ToInt32(activityLogModel.EntityId));
                                    context.StartActivity(intent);
                                };

                                // For type, location, phone, email and account changes, the linked
                                // text is EntityValue. The old and new values that follow it are
                                // plain text, so only EntityValue's length decides the span.
                                span18.SetSpan(span, $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, SpanTypes.ExclusiveExclusive);
                                span18.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, 0);

                                holder.description.TextFormatted = span18;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            // Location text is shown as given. Its length does not affect the only
                            // span, which ends where EntityValue ends.
                            case AppConstants.ActivityLogFieldName.Location://11

                                span18 = new SpannableString($"Vendor {activityLogModel.EntityValue} location changed from {activityLogModel.OldValue} to {activityLogModel.NewValue} by an admin.");
                                span = new MyClickableSpan();

                                span.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(context, typeof(DirectoryDetailActivity));
                                    intent.PutExtra("DirectoryIdKey", Convert.ToInt32(activityLogModel.EntityId));
                                    context.StartActivity(intent);
                                };

                                span18.SetSpan(span, $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, SpanTypes.ExclusiveExclusive);
                                span18.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, 0);

                                holder.description.TextFormatted = span18;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            // Phone numbers are inserted as stored, apart from the trimming done
                            // in GetView, with no formatting applied here.
                            case AppConstants.ActivityLogFieldName.MainPhoneNumber://12

                                span18 = new SpannableString($"Vendor {activityLogModel.EntityValue} contact number changed from {activityLogModel.OldValue} to {activityLogModel.NewValue} by an admin.");
                                span = new MyClickableSpan();

                                span.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(context, typeof(DirectoryDetailActivity));
                                    intent.PutExtra("DirectoryIdKey", Convert.ToInt32(activityLogModel.EntityId));
                                    context.StartActivity(intent);
                                };

                                span18.SetSpan(span, $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, SpanTypes.ExclusiveExclusive);
                                span18.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, 0);

                                holder.description.TextFormatted = span18;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            case AppConstants.ActivityLogFieldName.Email://13

                                // An empty old email means one was added. The wording is "changed
                                // to" without a previous value.
                                if (String.IsNullOrEmpty(activityLogModel.OldValue))
                                {
                                    // This wording is chosen whenever OldValue is empty, even if
                                    // NewValue is empty too, and in that case the sentence ends
                                    // with a blank address before " by an admin.".
                                    span18 = new SpannableString($"Vendor {activityLogModel.EntityValue} email changed to {activityLogModel.NewValue} by an admin.");
                                    span = new MyClickableSpan();

                                    span.Click += async (View v) =>
                                    {
                                        if (Utils.IsConcurrentClick())
                                            return; // Concurrent click. Ignore this.

                                        Intent intent = new Intent(context, typeof(DirectoryDetailActivity));
                                        intent.PutExtra("DirectoryIdKey", Convert.ToInt32(activityLogModel.EntityId));
                                        context.StartActivity(intent);
                                    };

                                    span18.SetSpan(span, $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, SpanTypes.ExclusiveExclusive);
                                    span18.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, 0);

                                    holder.description.TextFormatted = span18;
                                    holder.description.MovementMethod = LinkMovementMethod.Instance;
                                }
                                else
                                {
                                    // An old email with an empty new email means it was cleared,
                                    // and neither value is shown.
                                    if (String.IsNullOrEmpty(activityLogModel.NewValue))
                                    {
                                        span18 = new SpannableString($"Vendor {activityLogModel.EntityValue} email has been removed by an admin.");
                                        span = new MyClickableSpan();

                                        span.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(context, typeof(DirectoryDetailActivity));
                                            intent.PutExtra("DirectoryIdKey", Convert.ToInt32(activityLogModel.EntityId));
                                            context.StartActivity(intent);
                                        };

                                        span18.SetSpan(span, $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, SpanTypes.ExclusiveExclusive);
                                        span18.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, 0);

                                        holder.description.TextFormatted = span18;
                                        holder.description.MovementMethod = LinkMovementMethod.Instance;
                                    }
                                    else
                                    {
                                        // Both addresses are shown with the old one first, the
                                        // reverse of the facility and unit wording for work
                                        // orders.
                                        span18 = new SpannableString($"Vendor {activityLogModel.EntityValue} email changed from {activityLogModel.OldValue} to {activityLogModel.NewValue} by an admin.");
                                        span = new MyClickableSpan();

                                        span.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(context, typeof(DirectoryDetailActivity));
                                            intent.PutExtra("DirectoryIdKey", Convert.ToInt32(activityLogModel.EntityId));
                                            context.StartActivity(intent);
                                        };

                                        span18.SetSpan(span, $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, SpanTypes.ExclusiveExclusive);
                                        span18.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, 0);

                                        holder.description.TextFormatted = span18;
                                        holder.description.MovementMethod = LinkMovementMethod.Instance;
                                    }
                                }

                                break;
                            // Both account numbers appear in full in the sentence; only the vendor
                            // name is linked.
                            case AppConstants.ActivityLogFieldName.AccountNumber://14

                                span18 = new SpannableString($"Vendor {activityLogModel.EntityValue} account number changed from {activityLogModel.OldValue} to {activityLogModel.NewValue} by an admin.");
                                span = new MyClickableSpan();

                                span.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(context, typeof(DirectoryDetailActivity));
                                    intent.PutExtra("DirectoryIdKey", Convert.ToInt32(activityLogModel.EntityId));
                                    context.StartActivity(intent);
                                };

                                span18.SetSpan(span, $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, SpanTypes.ExclusiveExclusive);
                                span18.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, 0);

                                holder.description.TextFormatted = span18;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;

                            // Any other field on a vendor update leaves the description as
                            // inflated.
                            default:
                                break;
                        }
                    }
                    else if (activityLogModel.ActionTypeName == AppConstants.ActivityLogActionTypeName.Delete.ToString())
                    {
                        // Admin-role vendor deletions are plain text, with no link, and the
                        // creator's name is shown even in this admin branch.
                        var span18 = new SpannableString($"{activityLogModel.EntityValue} has been deleted by {activityLogModel.CreatedByName}.");

                        // MovementMethod is not set here because no click span is attached to this
                        // text.
                        holder.description.TextFormatted = span18;
                    }
                }
            }
            else
            {
                // Non-admin entries repeat the same structure, but each sentence ends with the
                // creator's name and a trailing ".", and that name links to their profile through
                // CreatedById.
                if (activityLogModel.EntityTypeName == AppConstants.ActivityLogEntityType.WorkOrder.ToString())
                {
                    // For work orders, a record-level change with an empty FieldName has wording
                    // only for Insert, the same rule the admin branch uses.
                    if (String.IsNullOrEmpty(activityLogModel.FieldName))
                    {
                        // Create a SpannableString
                        if (activityLogModel.ActionTypeName == AppConstants.ActivityLogActionTypeName.Insert.ToString())
                        {
                            // With EntityId "42" and creator "Ana", the text is "Work Order 42
                            // created by Ana.". The id span is 11..13, and the name span runs from
                            // 11 + 2 + 12 = 25 to Length − 1 = 28, which leaves the period
                            // unlinked.
                            var span20 = new SpannableString($"Work Order {activityLogModel.EntityId} created by {activityLogModel.CreatedByName}.");
                            var span21 = new MyClickableSpan();
                            var span22 = new MyClickableSpan();

                            span21.Click += async (View v) =>
                            {
                                if (Utils.IsConcurrentClick())
                                    return; // Concurrent click. Ignore this.

                                Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                Bundle bundle = new Bundle();
                                bundle.PutString("PageKey", "ActivityLog");
                                bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                intent.PutExtras(bundle);
                                activity.StartActivity(intent);
                            };

                            span22.Click += async (View v) =>
                            {
                                if (Utils.IsConcurrentClick())
                                    return; // Concurrent click. Ignore this.

                                Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                Bundle bundle = new Bundle();
                                bundle.PutString("PageKey", "ViewProfilePage");
                                // CreatedById is already a string and is passed without
                                // conversion. The assignee links use the numeric OldId and NewId
                                // converted with ToString.
                                bundle.PutString("ProfileId", activityLogModel.CreatedById);
                                intent.PutExtras(bundle);
                                activity.StartActivity(intent);
                            };

                            span20.SetSpan(span21, "Work Order ".Length, "Work Order ".Length + activityLogModel.EntityId.Length, SpanTypes.ExclusiveExclusive);
                            // Ending at Length − 1 excludes the closing period. An empty
                            // CreatedByName gives a zero-length span that cannot be tapped.
                            span20.SetSpan(span22, "Work Order ".Length + activityLogModel.EntityId.Length + " created by ".Length, span20.Length() - 1, SpanTypes.ExclusiveExclusive);
                            span20.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length, "Work Order ".Length + activityLogModel.EntityId.Length, 0);
                            span20.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length + activityLogModel.EntityId.Length + " created by ".Length, span20.Length() - 1, 0);

                            holder.description.TextFormatted = span20;
                            holder.description.MovementMethod = LinkMovementMethod.Instance;
                        }
                    }
                    else if (activityLogModel.ActionTypeName == AppConstants.ActivityLogActionTypeName.Update.ToString() && !String.IsNullOrEmpty(activityLogModel.FieldName))
                    {
                        // Offsets in this branch are built from EntityId.Length directly, because
                        // fullText1Length is declared only inside the admin branch and is out of
                        // scope here.
                        switch ((AppConstants.ActivityLogFieldName)Enum.Parse(typeof(AppConstants.ActivityLogFieldName), activityLogModel.FieldName))
                        {
                            // Same three-way split on OldValue and NewValue as the admin wording.
                            // Each sentence here ends with the creator's name, which adds one more
                            // link to every variant.
                            case AppConstants.ActivityLogFieldName.Assignee://0
                                if (String.IsNullOrEmpty(activityLogModel.OldValue))
                                {
                                    // Three links are built: the work order, the new assignee and
                                    // the creator.
                                    var span23 = new SpannableString($"Work Order {activityLogModel.EntityId} has been assigned to {activityLogModel.NewValue} by {activityLogModel.CreatedByName}.");
                                    var span24 = new MyClickableSpan();
                                    var span25 = new MyClickableSpan();
                                    var span26 = new MyClickableSpan();

                                    span24.Click += async (View v) =>
                                    {
                                        if (Utils.IsConcurrentClick())
                                            return; // Concurrent click. Ignore this.

                                        Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                        Bundle bundle = new Bundle();
                                        bundle.PutString("PageKey", "ActivityLog");
                                        bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                        intent.PutExtras(bundle);
                                        activity.StartActivity(intent);
                                    };
                                    // span25 gets its handler only when NewValue is non-empty, but
                                    // the SetSpan calls below attach it to the text in either
                                    // case.
                                    if (!String.IsNullOrEmpty(activityLogModel.NewValue))
                                    {
                                        span25.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                            Bundle bundle = new Bundle();
                                            bundle.PutString("PageKey", "ViewProfilePage");
                                            bundle.PutString("ProfileId", activityLogModel.NewId.ToString());
                                            intent.PutExtras(bundle);
                                            activity.StartActivity(intent);
                                        };
                                    }

                                    span26.Click += async (View v) =>
                                    {
                                        if (Utils.IsConcurrentClick())
                                            return; // Concurrent click. Ignore this.

                                        // The creator link sends CreatedById as read at tap time.
                                        // The shown name is CreatedByName, which GetView trimmed,
                                        // while CreatedById is passed exactly as stored.
                                        Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                        Bundle bundle = new Bundle();
                                        bundle.PutString("PageKey", "ViewProfilePage");
                                        bundle.PutString("ProfileId", activityLogModel.CreatedById);
                                        intent.PutExtras(bundle);
                                        activity.StartActivity(intent);
                                    };

                                    // Example: id "7", new assignee "Bo" and creator "Ana" give
                                    // "Work Order 7 has been assigned to Bo by Ana.", 44
                                    // characters. The links cover 11..12, 34..36 and 40..43.
                                    span23.SetSpan(span24, "Work Order ".Length, "Work Order ".Length + activityLogModel.EntityId.Length, SpanTypes.ExclusiveExclusive);
                                    // The new assignee span is bounded by the name's own length,
                                    // since the sentence continues with " by " and the creator.
                                    span23.SetSpan(span25, "Work Order ".Length + activityLogModel.EntityId.Length + $" has been assigned to ".Length, "Work Order ".Length + activityLogModel.EntityId.Length + $" has been assigned to ".Length + activityLogModel.NewValue.Length, SpanTypes.ExclusiveExclusive);
                                    // The creator span starts after " by " following the new
                                    // assignee and ends before the final period.
                                    span23.SetSpan(span26, "Work Order ".Length + activityLogModel.EntityId.Length + $" has been assigned to ".Length + activityLogModel.NewValue.Length + " by ".Length, span23.Length() - 1, SpanTypes.ExclusiveExclusive);
                                    span23.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length, "Work Order ".Length + activityLogModel.EntityId.Length, 0);
                                    span23.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length + activityLogModel.EntityId.Length + $" has been assigned to ".Length, "Work Order ".Length + activityLogModel.EntityId.Length + $" has been assigned to ".Length + activityLogModel.NewValue.Length, 0);
                                    span23.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length + activityLogModel.EntityId.Length + $" has been assigned to ".Length + activityLogModel.NewValue.Length + " by ".Length, span23.Length() - 1, 0);

                                    holder.description.TextFormatted = span23;
                                    holder.description.MovementMethod = LinkMovementMethod.Instance;
                                }
                                else
                                {
                                    // Reached only with a non-empty OldValue. An empty NewValue
                                    // here means the named user cleared the assignee.
                                    if (String.IsNullOrEmpty(activityLogModel.NewValue))
                                    {
                                        // Example: id "7", old assignee "Ann" and creator "Ana"
                                        // give "Work Order 7 assignee has been removed from Ann by
                                        // Ana.", 55 characters. The links cover 11..12, 44..47 and
                                        // 51..54.
                                        var span23 = new SpannableString($"Work Order {activityLogModel.EntityId} assignee has been removed from {activityLogModel.OldValue} by {activityLogModel.CreatedByName}.");
                                        var span24 = new MyClickableSpan();
                                        var span25 = new MyClickableSpan();
                                        var span26 = new MyClickableSpan();

                                        span24.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                            Bundle bundle = new Bundle();
                                            bundle.PutString("PageKey", "ActivityLog");
                                            bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                            intent.PutExtras(bundle);
                                            activity.StartActivity(intent);
                                        };

                                        span25.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                            Bundle bundle = new Bundle();
                                            bundle.PutString("PageKey", "ViewProfilePage");
                                            bundle.PutString("ProfileId", activityLogModel.OldId.ToString());
                                            intent.PutExtras(bundle);
                                            activity.StartActivity(intent);
                                        };

                                        span26.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                            Bundle bundle = new Bundle();
                                            bundle.PutString("PageKey", "ViewProfilePage");
                                            bundle.PutString("ProfileId", activityLogModel.CreatedById);
                                            intent.PutExtras(bundle);
                                            activity.StartActivity(intent);
                                        };

                                        span23.SetSpan(span24, "Work Order ".Length, "Work Order ".Length + activityLogModel.EntityId.Length, SpanTypes.ExclusiveExclusive);
                                        span23.SetSpan(span25, "Work Order ".Length + activityLogModel.EntityId.Length + $" assignee has been removed from ".Length, "Work Order ".Length + activityLogModel.EntityId.Length + $" assignee has been removed from ".Length + activityLogModel.OldValue.Length, SpanTypes.ExclusiveExclusive);
                                        span23.SetSpan(span26, "Work Order ".Length + activityLogModel.EntityId.Length + $" assignee has been removed from ".Length + activityLogModel.OldValue.Length + " by ".Length, span23.Length() - 1, SpanTypes.ExclusiveExclusive);
                                        span23.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length, "Work Order ".Length + activityLogModel.EntityId.Length, 0);
                                        span23.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length + activityLogModel.EntityId.Length + $" assignee has been removed from ".Length, "Work Order ".Length + activityLogModel.EntityId.Length + $" assignee has been removed from ".Length + activityLogModel.OldValue.Length, 0);
                                        span23.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length + activityLogModel.EntityId.Length + $" assignee has been removed from ".Length + activityLogModel.OldValue.Length + " by ".Length, span23.Length() - 1, 0);

                                        holder.description.TextFormatted = span23;
                                        holder.description.MovementMethod = LinkMovementMethod.Instance;
                                    }
                                    else
                                    {
                                        // Four links are built: the work order, the old assignee,
                                        // the new assignee and the creator.
                                        var span23 = new SpannableString($"Work Order {activityLogModel.EntityId} assignee has been changed from {activityLogModel.OldValue} to {activityLogModel.NewValue} by {activityLogModel.CreatedByName}.");
                                        var span24 = new MyClickableSpan();
                                        var span25 = new MyClickableSpan();
                                        var span26 = new MyClickableSpan();
                                        var span27 = new MyClickableSpan();

                                        span24.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                            Bundle bundle = new Bundle();
                                            bundle.PutString("PageKey", "ActivityLog");
                                            bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                            intent.PutExtras(bundle);
                                            activity.StartActivity(intent);
                                        };

                                        span25.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                            Bundle bundle = new Bundle();
                                            bundle.PutString("PageKey", "ViewProfilePage");
                                            bundle.PutString("ProfileId", activityLogModel.OldId.ToString());
                                            intent.PutExtras(bundle);
                                            activity.StartActivity(intent);
                                        };

                                        span26.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                            Bundle bundle = new Bundle();
                                            bundle.PutString("PageKey", "ViewProfilePage");
                                            bundle.PutString("ProfileId", activityLogModel.NewId.ToString());
                                            intent.PutExtras(bundle);
                                            activity.StartActivity(intent);
                                        };

                                        span27.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                            Bundle bundle = new Bundle();
                                            bundle.PutString("PageKey", "ViewProfilePage");
                                            bundle.PutString("ProfileId", activityLogModel.CreatedById);
                                            intent.PutExtras(bundle);
                                            activity.StartActivity(intent);
                                        };

                                        // Example: id "7", old "Ann", new "Bo" and creator "Ana"
                                        // give "Work Order 7 assignee has been changed from Ann to
                                        // Bo by Ana.", 61 characters. The links cover 11..12,
                                        // 44..47, 51..53 and 57..60.
                                        span23.SetSpan(span24, "Work Order ".Length, "Work Order ".Length + activityLogModel.EntityId.Length, SpanTypes.ExclusiveExclusive);
                                        // The old assignee span starts after " assignee has been
                                        // changed from " (32 characters).
                                        span23.SetSpan(span25, "Work Order ".Length + activityLogModel.EntityId.Length + $" assignee has been changed from ".Length, "Work Order ".Length + activityLogModel.EntityId.Length + $" assignee has been changed from ".Length + activityLogModel.OldValue.Length, SpanTypes.ExclusiveExclusive);
                                        // " assignee has been changed from " and " assignee has
                                        // been removed from " are both 32 characters, so the two
                                        // phrases give the same offset.
                                        span23.SetSpan(span26, "Work Order ".Length + activityLogModel.EntityId.Length + $" assignee has been changed from ".Length + activityLogModel.OldValue.Length + " to ".Length, "Work Order ".Length + activityLogModel.EntityId.Length + $" assignee has been removed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length, SpanTypes.ExclusiveExclusive);
                                        span23.SetSpan(span27, "Work Order ".Length + activityLogModel.EntityId.Length + $" assignee has been removed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length + " by ".Length, span23.Length() - 1, SpanTypes.ExclusiveExclusive);
                                        span23.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length, "Work Order ".Length + activityLogModel.EntityId.Length, 0);
                                        span23.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length + activityLogModel.EntityId.Length + $" assignee has been changed from ".Length, "Work Order ".Length + activityLogModel.EntityId.Length + $" assignee has been changed from ".Length + activityLogModel.OldValue.Length, 0);
                                        span23.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length + activityLogModel.EntityId.Length + $" assignee has been changed from ".Length + activityLogModel.OldValue.Length + " to ".Length, "Work Order ".Length + activityLogModel.EntityId.Length + $" assignee has been removed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length, 0);
                                        span23.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length + activityLogModel.EntityId.Length + $" assignee has been removed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length + " by ".Length, span23.Length() - 1, 0);

                                        holder.description.TextFormatted = span23;
                                        holder.description.MovementMethod = LinkMovementMethod.Instance;
                                    }
                                }
                                break;
                            // Category changes exist only in the named-creator branch. The
                            // admin-role switch has no ProductCategory case, so it leaves the
                            // description unchanged.
                            case AppConstants.ActivityLogFieldName.ProductCategory://4
                                // ProductCategory entries link the work order id and the creator.
                                // As with assignees, the wording is chosen by which of OldValue
                                // and NewValue are empty.
                                if (String.IsNullOrEmpty(activityLogModel.OldValue))
                                {
                                    // The id comes after "Category has been added to " (27
                                    // characters).
                                    var span23 = new SpannableString($"Category has been added to {activityLogModel.EntityId} by {activityLogModel.CreatedByName}.");
                                    var span24 = new MyClickableSpan();
                                    var span25 = new MyClickableSpan();

                                    span24.Click += async (View v) =>
                                    {
                                        if (Utils.IsConcurrentClick())
                                            return; // Concurrent click. Ignore this.

                                        Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                        Bundle bundle = new Bundle();
                                        bundle.PutString("PageKey", "ActivityLog");
                                        bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                        intent.PutExtras(bundle);
                                        activity.StartActivity(intent);
                                    };

                                    span25.Click += async (View v) =>
                                    {
                                        if (Utils.IsConcurrentClick())
                                            return; // Concurrent click. Ignore this.

                                        Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                        Bundle bundle = new Bundle();
                                        bundle.PutString("PageKey", "ViewProfilePage");
                                        bundle.PutString("ProfileId", activityLogModel.CreatedById);
                                        intent.PutExtras(bundle);
                                        activity.StartActivity(intent);
                                    };

                                    // Example: id "7" and creator "Ana" give "Category has been
                                    // added to 7 by Ana.", 36 characters. The links cover 27..28
                                    // and 32..35.
                                    span23.SetSpan(span24, $"Category has been added to ".Length, $"Category has been added to ".Length + activityLogModel.EntityId.Length, SpanTypes.ExclusiveExclusive);
                                    span23.SetSpan(span25, $"Category has been added to ".Length + activityLogModel.EntityId.Length + " by ".Length, span23.Length() - 1, SpanTypes.ExclusiveExclusive);
                                    span23.SetSpan(new ForegroundColorSpan(Color.Blue), $"Category has been added to ".Length, $"Category has been added to ".Length + activityLogModel.EntityId.Length, 0);
                                    span23.SetSpan(new ForegroundColorSpan(Color.Blue), $"Category has been added to ".Length + activityLogModel.EntityId.Length + " by ".Length, span23.Length() - 1, 0);

                                    holder.description.TextFormatted = span23;
                                    holder.description.MovementMethod = LinkMovementMethod.Instance;
                                }
                                else
                                {
                                    // The added and removed wordings do not show the category
                                    // names. Only which side is empty decides the phrase.
                                    if (String.IsNullOrEmpty(activityLogModel.NewValue))
                                    {
                                        // The id comes after "Category removed from " (22
                                        // characters).
                                        var span23 = new SpannableString($"Category removed from {activityLogModel.EntityId} by {activityLogModel.CreatedByName}.");
                                        var span24 = new MyClickableSpan();
                                        var span25 = new MyClickableSpan();

                                        span24.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                            Bundle bundle = new Bundle();
                                            bundle.PutString("PageKey", "ActivityLog");
                                            bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                            intent.PutExtras(bundle);
                                            activity.StartActivity(intent);
                                        };

                                        span25.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                            Bundle bundle = new Bundle();
                                            bundle.PutString("PageKey", "ViewProfilePage");
                                            bundle.PutString("ProfileId", activityLogModel.CreatedById);
                                            intent.PutExtras(bundle);
                                            activity.StartActivity(intent);
                                        };

                                        // Example: id "7" and creator "Ana" give "Category removed
                                        // from 7 by Ana.", 31 characters. The links cover 22..23
                                        // and 27..30.
                                        span23.SetSpan(span24, $"Category removed from ".Length, $"Category removed from ".Length + activityLogModel.EntityId.Length, SpanTypes.ExclusiveExclusive);
                                        span23.SetSpan(span25, $"Category removed from ".Length + activityLogModel.EntityId.Length + " by ".Length, span23.Length() - 1, SpanTypes.ExclusiveExclusive);
                                        span23.SetSpan(new ForegroundColorSpan(Color.Blue), $"Category removed from ".Length, $"Category removed from ".Length + activityLogModel.EntityId.Length, 0);
                                        span23.SetSpan(new ForegroundColorSpan(Color.Blue), $"Category removed from ".Length + activityLogModel.EntityId.Length + " by ".Length, span23.Length() - 1, 0);

                                        holder.description.TextFormatted = span23;
                                        holder.description.MovementMethod = LinkMovementMethod.Instance;
                                    }
                                    else
                                    {
                                        // Only the id and the creator are linked. The category
                                        // names are plain text.
                                        var span23 = new SpannableString($"Work Order {activityLogModel.EntityId} category changed from {activityLogModel.OldValue} to {activityLogModel.NewValue} by {activityLogModel.CreatedByName}.");
                                        var span24 = new MyClickableSpan();
                                        var span25 = new MyClickableSpan();

                                        span24.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                            Bundle bundle = new Bundle();
                                            bundle.PutString("PageKey", "ActivityLog");
                                            bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                            intent.PutExtras(bundle);
                                            activity.StartActivity(intent);
                                        };

                                        span25.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                            Bundle bundle = new Bundle();
                                            bundle.PutString("PageKey", "ViewProfilePage");
                                            bundle.PutString("ProfileId", activityLogModel.CreatedById);
                                            intent.PutExtras(bundle);
                                            activity.StartActivity(intent);
                                        };

                                        // Example: id "7", categories "A" and "B" and creator
                                        // "Ana" give "Work Order 7 category changed from A to B by
                                        // Ana.", 49 characters. The prefix is 35 characters, so
                                        // the creator link covers 45..48.
                                        span23.SetSpan(span24, 11, 11 + activityLogModel.EntityId.Length, SpanTypes.ExclusiveExclusive);
                                        // The offset is built from the interpolated prefix, which
                                        // already includes the id, then the old value, " to ", the
                                        // new value and " by ". The result is where the creator
                                        // name starts.
                                        span23.SetSpan(span25, $"Work Order {activityLogModel.EntityId} category changed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length + " by ".Length, span23.Length() - 1, SpanTypes.ExclusiveExclusive);
                                        span23.SetSpan(new ForegroundColorSpan(Color.Blue), 11, 11 + activityLogModel.EntityId.Length, 0);
                                        span23.SetSpan(new ForegroundColorSpan(Color.Blue), $"Work Order {activityLogModel.EntityId} category changed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length + " by ".Length, span23.Length() - 1, 0);

                                        holder.description.TextFormatted = span23;
                                        holder.description.MovementMethod = LinkMovementMethod.Instance;
                                    }
                                }
                                break;
                            case AppConstants.ActivityLogFieldName.Title://1
                                // Example: id "7" and creator "Ana" give "Work Order 7 renamed by
                                // Ana.", 28 characters. The links cover 11..12 and 24..27.
                                var span28 = new SpannableString($"Work Order {activityLogModel.EntityId} renamed by {activityLogModel.CreatedByName}.");
                                var span29 = new MyClickableSpan();
                                var span30 = new MyClickableSpan();

                                span29.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ActivityLog");
                                    bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                span30.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ViewProfilePage");
                                    bundle.PutString("ProfileId", activityLogModel.CreatedById);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                span28.SetSpan(span29, $"Work Order ".Length, $"Work Order ".Length + activityLogModel.EntityId.Length, SpanTypes.ExclusiveExclusive);
                                span28.SetSpan(span30, $"Work Order ".Length + activityLogModel.EntityId.Length + $" renamed by ".Length, span28.Length() - 1, SpanTypes.ExclusiveExclusive);
                                span28.SetSpan(new ForegroundColorSpan(Color.Blue), $"Work Order ".Length, $"Work Order ".Length + activityLogModel.EntityId.Length, 0);
                                span28.SetSpan(new ForegroundColorSpan(Color.Blue), $"Work Order ".Length + activityLogModel.EntityId.Length + $" renamed by ".Length, span28.Length() - 1, 0);

                                holder.description.TextFormatted = span28;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            // The same mapping and colouring as the admin status case, with a
                            // creator link added at the end of the sentence.
                            case AppConstants.ActivityLogFieldName.Priority://2
                                activityLogModel.OldValue = PriorityStatusHelper.GetValue(activityLogModel.OldValue);
                                activityLogModel.NewValue = PriorityStatusHelper.GetValue(activityLogModel.NewValue);

                                // Both colours are looked up before the spans are set, from the
                                // mapped display text.
                                SpannableString span31 = new SpannableString($"Work Order {activityLogModel.EntityId} status changed from {activityLogModel.OldValue} to {activityLogModel.NewValue} by {activityLogModel.CreatedByName}.");
                                currentColor = PriorityStatusHelper.GetTextColor(activityLogModel.OldValue);
                                prevColor = PriorityStatusHelper.GetTextColor(activityLogModel.NewValue);
                                MyClickableSpan span32 = new MyClickableSpan();
                                MyClickableSpan span33 = new MyClickableSpan();

                                span32.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ActivityLog");
                                    bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                span33.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ViewProfilePage");
                                    bundle.PutString("ProfileId", activityLogModel.CreatedById);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                // Example: id "7", a 3-character old text, a 4-character new text
                                // and creator "Ana" give 52 characters. The old colour covers
                                // 33..36, the new colour 40..44, and the creator link 48..51.
                                span31.SetSpan(span32, "Work Order ".Length, "Work Order ".Length + activityLogModel.EntityId.Length, SpanTypes.ExclusiveExclusive);
                                // The creator span begins after every earlier part: "Work Order ",
                                // the id, " status changed from ", the old value, " to ", the new
                                // value and " by ". It ends before the final period.
                                span31.SetSpan(span33, "Work Order ".Length + activityLogModel.EntityId.Length + " status changed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length + " by ".Length, span31.Length() - 1, SpanTypes.ExclusiveExclusive);
                                span31.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length, "Work Order ".Length + activityLogModel.EntityId.Length, 0);
                                // Unlike the admin wording, the new value's colour here ends at
                                // the new value's length, because the sentence continues with " by
                                // " and a name.
                                span31.SetSpan(new ForegroundColorSpan(Color.ParseColor(currentColor)), "Work Order ".Length + activityLogModel.EntityId.Length + " status changed from ".Length, "Work Order ".Length + activityLogModel.EntityId.Length + " status changed from ".Length + activityLogModel.OldValue.Length, 0);
                                span31.SetSpan(new ForegroundColorSpan(Color.ParseColor(prevColor)), "Work Order ".Length + activityLogModel.EntityId.Length + " status changed from ".Length + activityLogModel.OldValue.Length + " to ".Length, "Work Order ".Length + activityLogModel.EntityId.Length + " status changed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length, 0);
                                span31.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length + activityLogModel.EntityId.Length + " status changed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length + " by ".Length, span31.Length() - 1, 0);

                                holder.description.TextFormatted = span31;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            // Mirrors the status case above with " priority changed from " (23
                            // characters) as the middle phrase. This is the only handler here that
                            // clears the activity's IsBusy flag.
                            case AppConstants.ActivityLogFieldName.PriorityLevel://3
                                activityLogModel.OldValue = PriorityStatusHelper.GetValue(activityLogModel.OldValue);
                                activityLogModel.NewValue = PriorityStatusHelper.GetValue(activityLogModel.NewValue);

                                SpannableString span34 = new SpannableString($"Work Order {activityLogModel.EntityId} priority changed from {activityLogModel.OldValue} to {activityLogModel.NewValue} by {activityLogModel.CreatedByName}.");
                                currentColor = PriorityStatusHelper.GetTextColor(activityLogModel.OldValue);
                                prevColor = PriorityStatusHelper.GetTextColor(activityLogModel.NewValue);
                                MyClickableSpan span35 = new MyClickableSpan();
                                MyClickableSpan span36 = new MyClickableSpan();

                                span35.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    // IsBusy is reset on the activity before the work order screen
                                    // is opened from this link.
                                    activity.IsBusy = false;
                                    Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ActivityLog");
                                    bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                span36.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ViewProfilePage");
                                    bundle.PutString("ProfileId", activityLogModel.CreatedById);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                // Example: id "7", a 3-character old text, a 4-character new text
                                // and creator "Ana" give 54 characters. The old colour covers
                                // 35..38, the new colour 42..46, and the creator link 50..53.
                                span34.SetSpan(span35, "Work Order ".Length, "Work Order ".Length + activityLogModel.EntityId.Length, SpanTypes.ExclusiveExclusive);
                                span34.SetSpan(span36, "Work Order ".Length + activityLogModel.EntityId.Length + " priority changed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length + " by ".Length, span34.Length() - 1, SpanTypes.ExclusiveExclusive);
                                span34.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length, "Work Order ".Length + activityLogModel.EntityId.Length, 0);
                                span34.SetSpan(new ForegroundColorSpan(Color.ParseColor(currentColor)), "Work Order ".Length + activityLogModel.EntityId.Length + " priority changed from ".Length, "Work Order ".Length + activityLogModel.EntityId.Length + " priority changed from ".Length + activityLogModel.OldValue.Length, 0);
                                span34.SetSpan(new ForegroundColorSpan(Color.ParseColor(prevColor)), "Work Order ".Length + activityLogModel.EntityId.Length + " priority changed from ".Length + activityLogModel.OldValue.Length + " to ".Length, "Work Order ".Length + activityLogModel.EntityId.Length + " priority changed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length, 0);
                                span34.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length + activityLogModel.EntityId.Length + " priority changed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length + " by ".Length, span34.Length() - 1, 0);

                                holder.description.TextFormatted = span34;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            case AppConstants.ActivityLogFieldName.Description://5
                                var span37 = new SpannableString($"Work Order {activityLogModel.EntityId} description has been changed by {activityLogModel.CreatedByName}.");
                                var span38 = new MyClickableSpan();
                                var span39 = new MyClickableSpan();

                                span38.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ActivityLog");
                                    bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                span39.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ViewProfilePage");
                                    bundle.PutString("ProfileId", activityLogModel.CreatedById);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                // Example: id "7" and creator "Ana" give "Work Order 7 description
                                // has been changed by Ana.", 49 characters. The creator link
                                // starts after the 33-character phrase and covers 45..48.
                                span37.SetSpan(span38, 11, 11 + activityLogModel.EntityId.Length, SpanTypes.ExclusiveExclusive);
                                span37.SetSpan(span39, "Work Order ".Length + activityLogModel.EntityId.Length + " description has been changed by ".Length, span37.Length() - 1, SpanTypes.ExclusiveExclusive);
                                span37.SetSpan(new ForegroundColorSpan(Color.Blue), 11, 11 + activityLogModel.EntityId.Length, 0);
                                span37.SetSpan(new ForegroundColorSpan(Color.Blue), "Work Order ".Length + activityLogModel.EntityId.Length + " description has been changed by ".Length, span37.Length() - 1, 0);

                                holder.description.TextFormatted = span37;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            case AppConstants.ActivityLogFieldName.Facility://6
                                // Facility and unit moves by a named user do not mention the
                                // creator and have no profile link. The sentence ends right after
                                // the old value.
                                var span40 = new SpannableString($"Work Order {activityLogModel.EntityId} moved to facility: {activityLogModel.NewValue} from {activityLogModel.OldValue}.");

                                var span41 = new MyClickableSpan();

                                span41.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ActivityLog");
                                    bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                span40.SetSpan(span41, 11, 11 + activityLogModel.EntityId.Length, SpanTypes.ExclusiveExclusive);
                                span40.SetSpan(new ForegroundColorSpan(Color.Blue), 11, 11 + activityLogModel.EntityId.Length, 0);

                                holder.description.TextFormatted = span40;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            case AppConstants.ActivityLogFieldName.Unit://7
                                // Example: id "7" with units "B" (new) and "A" (old) gives "Work
                                // Order 7 moved to unit: B from A."; only 11..12 is linked.
                                var span42 = new SpannableString($"Work Order {activityLogModel.EntityId} moved to unit: {activityLogModel.NewValue} from {activityLogModel.OldValue}.");
                                var span43 = new MyClickableSpan();

                                span43.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ActivityLog");
                                    bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                span42.SetSpan(span43, 11, 11 + activityLogModel.EntityId.Length, SpanTypes.ExclusiveExclusive);
                                span42.SetSpan(new ForegroundColorSpan(Color.Blue), 11, 11 + activityLogModel.EntityId.Length, 0);

                                holder.description.TextFormatted = span42;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            case AppConstants.ActivityLogFieldName.AddNote://8
                                // The id starts at 29 characters, after "A new note has been added
                                // to ".
                                var span44 = new SpannableString($"A new note has been added to {activityLogModel.EntityId} by {activityLogModel.CreatedByName}.");
                                var span45 = new MyClickableSpan();
                                var span46 = new MyClickableSpan();

                                span45.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(WorkOrderDescriptionActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ActivityLog");
                                    bundle.PutString("localWorkOrderId", activityLogModel.EntityId);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                span46.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ViewProfilePage");
                                    bundle.PutString("ProfileId", activityLogModel.CreatedById);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                // Example: id "7" and creator "Ana" give "A new note has been
                                // added to 7 by Ana.", 38 characters. The links cover 29..30 and
                                // 34..37.
                                span44.SetSpan(span45, $"A new note has been added to ".Length, $"A new note has been added to ".Length + activityLogModel.EntityId.Length, SpanTypes.ExclusiveExclusive);
                                span44.SetSpan(span46, $"A new note has been added to ".Length + activityLogModel.EntityId.Length + " by ".Length, span44.Length() - 1, SpanTypes.ExclusiveExclusive);
                                span44.SetSpan(new ForegroundColorSpan(Color.Blue), $"A new note has been added to ".Length, $"A new note has been added to ".Length + activityLogModel.EntityId.Length, 0);
                                span44.SetSpan(new ForegroundColorSpan(Color.Blue), $"A new note has been added to ".Length + activityLogModel.EntityId.Length + " by ".Length, span44.Length() - 1, 0);

                                holder.description.TextFormatted = span44;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            // The named branch has no cases for the vendor-only fields either, so
                            // a work order entry carrying one of those names keeps the inflated
                            // text.
                            default:
                                break;
                        }
                    }
                }

                //Vendor
                if (activityLogModel.EntityTypeName == AppConstants.ActivityLogEntityType.Vendor.ToString())
                {
                    if (String.IsNullOrEmpty(activityLogModel.FieldName) && activityLogModel.ActionTypeName == AppConstants.ActivityLogActionTypeName.Insert.ToString())
                    {
                        // Vendor creation reads the same for every role and does not name or link
                        // the creator.
                        var span59 = new SpannableString($"New vendor {activityLogModel.EntityValue} was created.");
                        var span60 = new MyClickableSpan();

                        span60.Click += async (View v) =>
                        {
                            if (Utils.IsConcurrentClick())
                                return; // Concurrent click. Ignore this.

                            Intent intent = new Intent(context, typeof(DirectoryDetailActivity));
                            intent.PutExtra("DirectoryIdKey", Convert.ToInt32(activityLogModel.EntityId));
                            context.StartActivity(intent);
                        };

                        span59.SetSpan(span60, $"New vendor ".Length, $"New vendor ".Length + activityLogModel.EntityValue.Length, SpanTypes.ExclusiveExclusive);
                        span59.SetSpan(new ForegroundColorSpan(Color.Blue), $"New vendor ".Length, $"New vendor ".Length + activityLogModel.EntityValue.Length, 0);

                        holder.description.TextFormatted = span59;
                        holder.description.MovementMethod = LinkMovementMethod.Instance;
                    }
                    else if (activityLogModel.ActionTypeName == AppConstants.ActivityLogActionTypeName.Update.ToString() && !String.IsNullOrEmpty(activityLogModel.FieldName))
                    {
                        switch ((AppConstants.ActivityLogFieldName)Enum.Parse(typeof(AppConstants.ActivityLogFieldName), activityLogModel.FieldName))
                        {
                            case AppConstants.ActivityLogFieldName.DirectoryName://9
                                // The new vendor name is linked to the vendor record, and the
                                // creator name at the end is linked to the profile.
                                var span59 = new SpannableString($"Vendor {activityLogModel.NewValue} has been changed from {activityLogModel.OldValue} by {activityLogModel.CreatedByName}.");
                                var span60 = new MyClickableSpan();
                                var span61 = new MyClickableSpan();

                                span60.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    // The vendor link starts its screen through context, while the
                                    // creator link below goes through activity, as in every vendor
                                    // sentence in this method.
                                    Intent intent = new Intent(context, typeof(DirectoryDetailActivity));
                                    intent.PutExtra("DirectoryIdKey", Convert.ToInt32(activityLogModel.EntityId));
                                    context.StartActivity(intent);
                                };

                                span61.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ViewProfilePage");
                                    bundle.PutString("ProfileId", activityLogModel.CreatedById);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                // Example: new name "Acme", old name "Ace" and creator "Ana" give
                                // "Vendor Acme has been changed from Ace by Ana.", 45 characters.
                                // The links cover 7..11 and 41..44.
                                span59.SetSpan(span60, $"Vendor ".Length, $"Vendor ".Length + activityLogModel.NewValue.Length, SpanTypes.ExclusiveExclusive);
                                // The creator span starts after "Vendor ", the new name, " has
                                // been changed from ", the old name and " by ".
                                span59.SetSpan(span61, $"Vendor ".Length + activityLogModel.NewValue.Length + " has been changed from ".Length + activityLogModel.OldValue.Length + " by ".Length, span59.Length() - 1, SpanTypes.ExclusiveExclusive);
                                span59.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length, $"Vendor ".Length + activityLogModel.NewValue.Length, 0);
                                span59.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length + activityLogModel.NewValue.Length + " has been changed from ".Length + activityLogModel.OldValue.Length + " by ".Length, span59.Length() - 1, 0);

                                holder.description.TextFormatted = span59;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            case AppConstants.ActivityLogFieldName.DirectoryType://10

                                // span59, span60 and span61 come from the DirectoryName case
                                // above, because switch sections share one scope.
                                span59 = new SpannableString($"Vendor {activityLogModel.EntityValue} type has been changed from {activityLogModel.OldValue} to {activityLogModel.NewValue} by {activityLogModel.CreatedByName}.");
                                span60 = new MyClickableSpan();
                                span61 = new MyClickableSpan();

                                span60.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(context, typeof(DirectoryDetailActivity));
                                    intent.PutExtra("DirectoryIdKey", Convert.ToInt32(activityLogModel.EntityId));
                                    context.StartActivity(intent);
                                };

                                span61.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ViewProfilePage");
                                    bundle.PutString("ProfileId", activityLogModel.CreatedById);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                // Example: vendor "Acme", types "A" and "B" and creator "Ana" give
                                // a 53-character sentence. The creator offset is 7 + 4 + 28 + 1 +
                                // 4 + 1 + 4 = 49, and the link runs to 52.
                                span59.SetSpan(span60, $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, SpanTypes.ExclusiveExclusive);
                                span59.SetSpan(span61, $"Vendor ".Length + activityLogModel.EntityValue.Length + " type has been changed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length + " by ".Length, span59.Length() - 1, SpanTypes.ExclusiveExclusive);
                                span59.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, 0);
                                span59.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length + activityLogModel.EntityValue.Length + " type has been changed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length + " by ".Length, span59.Length() - 1, 0);

                                holder.description.TextFormatted = span59;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            case AppConstants.ActivityLogFieldName.Location://11

                                span59 = new SpannableString($"Vendor {activityLogModel.EntityValue} location changed from {activityLogModel.OldValue} to {activityLogModel.NewValue} by {activityLogModel.CreatedByName}.");
                                span60 = new MyClickableSpan();
                                span61 = new MyClickableSpan();

                                span60.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(context, typeof(DirectoryDetailActivity));
                                    intent.PutExtra("DirectoryIdKey", Convert.ToInt32(activityLogModel.EntityId));
                                    context.StartActivity(intent);
                                };

                                span61.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ViewProfilePage");
                                    bundle.PutString("ProfileId", activityLogModel.CreatedById);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                // Example: vendor "Acme", locations "X" and "Y" and creator "Ana"
                                // give a 48-character sentence. The creator offset is 7 + 4 + 23 +
                                // 1 + 4 + 1 + 4 = 44, and the link ends at 47.
                                span59.SetSpan(span60, $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, SpanTypes.ExclusiveExclusive);
                                span59.SetSpan(span61, $"Vendor ".Length + activityLogModel.EntityValue.Length + " location changed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length + " by ".Length, span59.Length() - 1, SpanTypes.ExclusiveExclusive);
                                span59.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, 0);
                                span59.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length + activityLogModel.EntityValue.Length + " location changed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length + " by ".Length, span59.Length() - 1, 0);

                                holder.description.TextFormatted = span59;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            case AppConstants.ActivityLogFieldName.MainPhoneNumber://12

                                span59 = new SpannableString($"Vendor {activityLogModel.EntityValue} contact number changed from {activityLogModel.OldValue} to {activityLogModel.NewValue} by {activityLogModel.CreatedByName}.");
                                span60 = new MyClickableSpan();
                                span61 = new MyClickableSpan();

                                span60.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(context, typeof(DirectoryDetailActivity));
                                    intent.PutExtra("DirectoryIdKey", Convert.ToInt32(activityLogModel.EntityId));
                                    context.StartActivity(intent);
                                };

                                span61.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ViewProfilePage");
                                    bundle.PutString("ProfileId", activityLogModel.CreatedById);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                // " contact number changed from " is 29 characters. With vendor
                                // "Acme" the old number starts at 40, and the creator offset adds
                                // the old number, " to ", the new number and " by " to that.
                                span59.SetSpan(span60, $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, SpanTypes.ExclusiveExclusive);
                                span59.SetSpan(span61, $"Vendor ".Length + activityLogModel.EntityValue.Length + " contact number changed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length + " by ".Length, span59.Length() - 1, SpanTypes.ExclusiveExclusive);
                                span59.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, 0);
                                span59.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length + activityLogModel.EntityValue.Length + " contact number changed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length + " by ".Length, span59.Length() - 1, 0);

                                holder.description.TextFormatted = span59;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            case AppConstants.ActivityLogFieldName.Email://13

                                // As in the admin branch, the wording depends on which side is
                                // empty. Every variant here links both the vendor name and the
                                // creator.
                                if (String.IsNullOrEmpty(activityLogModel.OldValue))
                                {
                                    // Example: vendor "Acme", new address "x" and creator "Ana"
                                    // give "Vendor Acme email changed to x by Ana.". The creator
                                    // link starts at 7 + 4 + 18 + 1 + 4 = 34 and ends at 37.
                                    span59 = new SpannableString($"Vendor {activityLogModel.EntityValue} email changed to {activityLogModel.NewValue} by {activityLogModel.CreatedByName}.");
                                    span60 = new MyClickableSpan();
                                    span61 = new MyClickableSpan();

                                    span60.Click += async (View v) =>
                                    {
                                        if (Utils.IsConcurrentClick())
                                            return; // Concurrent click. Ignore this.

                                        Intent intent = new Intent(context, typeof(DirectoryDetailActivity));
                                        intent.PutExtra("DirectoryIdKey", Convert.ToInt32(activityLogModel.EntityId));
                                        context.StartActivity(intent);
                                    };

                                    span61.Click += async (View v) =>
                                    {
                                        if (Utils.IsConcurrentClick())
                                            return; // Concurrent click. Ignore this.

                                        Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                        Bundle bundle = new Bundle();
                                        bundle.PutString("PageKey", "ViewProfilePage");
                                        bundle.PutString("ProfileId", activityLogModel.CreatedById);
                                        intent.PutExtras(bundle);
                                        activity.StartActivity(intent);
                                    };

                                    span59.SetSpan(span60, $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, SpanTypes.ExclusiveExclusive);
                                    // With no previous email, the creator offset skips only "
                                    // email changed to " and the new value.
                                    span59.SetSpan(span61, $"Vendor ".Length + activityLogModel.EntityValue.Length + " email changed to ".Length + activityLogModel.NewValue.Length + " by ".Length, span59.Length() - 1, SpanTypes.ExclusiveExclusive);
                                    span59.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, 0);
                                    span59.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length + activityLogModel.EntityValue.Length + " email changed to ".Length + activityLogModel.NewValue.Length + " by ".Length, span59.Length() - 1, 0);

                                    holder.description.TextFormatted = span59;
                                    holder.description.MovementMethod = LinkMovementMethod.Instance;
                                }
                                else
                                {
                                    if (String.IsNullOrEmpty(activityLogModel.NewValue))
                                    {
                                        // Example: vendor "Acme" and creator "Ana" give "Vendor
                                        // Acme email has been removed by Ana.", 42 characters. The
                                        // creator link covers 38..41.
                                        span59 = new SpannableString($"Vendor {activityLogModel.EntityValue} email has been removed by {activityLogModel.CreatedByName}.");
                                        span60 = new MyClickableSpan();
                                        span61 = new MyClickableSpan();

                                        span60.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(context, typeof(DirectoryDetailActivity));
                                            intent.PutExtra("DirectoryIdKey", Convert.ToInt32(activityLogModel.EntityId));
                                            context.StartActivity(intent);
                                        };

                                        span61.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                            Bundle bundle = new Bundle();
                                            bundle.PutString("PageKey", "ViewProfilePage");
                                            bundle.PutString("ProfileId", activityLogModel.CreatedById);
                                            intent.PutExtras(bundle);
                                            activity.StartActivity(intent);
                                        };

                                        span59.SetSpan(span60, $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, SpanTypes.ExclusiveExclusive);
                                        // When the email is removed, neither value appears, so the
                                        // creator starts right after " email has been removed by
                                        // ".
                                        span59.SetSpan(span61, $"Vendor ".Length + activityLogModel.EntityValue.Length + " email has been removed by ".Length, span59.Length() - 1, SpanTypes.ExclusiveExclusive);
                                        span59.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, 0);
                                        span59.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length + activityLogModel.EntityValue.Length + " email has been removed by ".Length, span59.Length() - 1, 0);

                                        holder.description.TextFormatted = span59;
                                        holder.description.MovementMethod = LinkMovementMethod.Instance;
                                    }
                                    else
                                    {
                                        span59 = new SpannableString($"Vendor {activityLogModel.EntityValue} email changed from {activityLogModel.OldValue} to {activityLogModel.NewValue} by {activityLogModel.CreatedByName}.");
                                        span60 = new MyClickableSpan();
                                        span61 = new MyClickableSpan();

                                        span60.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(context, typeof(DirectoryDetailActivity));
                                            intent.PutExtra("DirectoryIdKey", Convert.ToInt32(activityLogModel.EntityId));
                                            context.StartActivity(intent);
                                        };

                                        span61.Click += async (View v) =>
                                        {
                                            if (Utils.IsConcurrentClick())
                                                return; // Concurrent click. Ignore this.

                                            Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                            Bundle bundle = new Bundle();
                                            bundle.PutString("PageKey", "ViewProfilePage");
                                            bundle.PutString("ProfileId", activityLogModel.CreatedById);
                                            intent.PutExtras(bundle);
                                            activity.StartActivity(intent);
                                        };

                                        span59.SetSpan(span60, $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, SpanTypes.ExclusiveExclusive);
                                        // Example: vendor "Acme", addresses "x" and "y" and
                                        // creator "Ana" give a 45-character sentence. The creator
                                        // offset is 7 + 4 + 20 + 1 + 4 + 1 + 4 = 41, and the link
                                        // ends at 44.
                                        span59.SetSpan(span61, $"Vendor ".Length + activityLogModel.EntityValue.Length + " email changed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length + " by ".Length, span59.Length() - 1, SpanTypes.ExclusiveExclusive);
                                        span59.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, 0);
                                        span59.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length + activityLogModel.EntityValue.Length + " email changed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length + " by ".Length, span59.Length() - 1, 0);

                                        holder.description.TextFormatted = span59;
                                        holder.description.MovementMethod = LinkMovementMethod.Instance;
                                    }
                                }

                                break;
                            case AppConstants.ActivityLogFieldName.AccountNumber://14

                                span59 = new SpannableString($"Vendor {activityLogModel.EntityValue} account number changed from {activityLogModel.OldValue} to {activityLogModel.NewValue} by {activityLogModel.CreatedByName}.");
                                span60 = new MyClickableSpan();
                                span61 = new MyClickableSpan();

                                span60.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(context, typeof(DirectoryDetailActivity));
                                    intent.PutExtra("DirectoryIdKey", Convert.ToInt32(activityLogModel.EntityId));
                                    context.StartActivity(intent);
                                };

                                span61.Click += async (View v) =>
                                {
                                    if (Utils.IsConcurrentClick())
                                        return; // Concurrent click. Ignore this.

                                    Intent intent = new Intent(activity, typeof(EditProfileActivity));
                                    Bundle bundle = new Bundle();
                                    bundle.PutString("PageKey", "ViewProfilePage");
                                    bundle.PutString("ProfileId", activityLogModel.CreatedById);
                                    intent.PutExtras(bundle);
                                    activity.StartActivity(intent);
                                };

                                // " account number changed from " is 29 characters, the same as
                                // the contact number phrase, so the two cases give identical
                                // offsets for values of equal length.
                                span59.SetSpan(span60, $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, SpanTypes.ExclusiveExclusive);
                                span59.SetSpan(span61, $"Vendor ".Length + activityLogModel.EntityValue.Length + " account number changed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length + " by ".Length, span59.Length() - 1, SpanTypes.ExclusiveExclusive);
                                span59.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length, $"Vendor ".Length + activityLogModel.EntityValue.Length, 0);
                                span59.SetSpan(new ForegroundColorSpan(Color.Blue), $"Vendor ".Length + activityLogModel.EntityValue.Length + " account number changed from ".Length + activityLogModel.OldValue.Length + " to ".Length + activityLogModel.NewValue.Length + " by ".Length, span59.Length() - 1, 0);

                                holder.description.TextFormatted = span59;
                                holder.description.MovementMethod = LinkMovementMethod.Instance;
                                break;
                            // Any other field on a named vendor update leaves the description as
                            // inflated.
                            default:
                                break;
                        }
                    }
                    else if (activityLogModel.ActionTypeName == AppConstants.ActivityLogActionTypeName.Delete.ToString())
                    {
                        // For named-creator deletions only the creator is linked. The deleted
                        // vendor name is plain text, since the record no longer exists to open.
                        var span59 = new SpannableString($"{activityLogModel.EntityValue} has been deleted by {activityLogModel.CreatedByName}.");
                        var span60 = new MyClickableSpan();

                        span60.Click += async (View v) =>
                        {
                            if (Utils.IsConcurrentClick())
                                return; // Concurrent click. Ignore this.

                            // The only link in the delete wording opens the creator's profile,
                            // with the same guard and extras as the other creator links.
                            Intent intent = new Intent(activity, typeof(EditProfileActivity));
                            Bundle bundle = new Bundle();
                            bundle.PutString("PageKey", "ViewProfilePage");
                            bundle.PutString("ProfileId", activityLogModel.CreatedById);
                            intent.PutExtras(bundle);
                            activity.StartActivity(intent);
                        };

                        // The prefix length is measured with the deleted name interpolated in, so
                        // it equals the start of the creator name.
                        span59.SetSpan(span60, $"{activityLogModel.EntityValue} has been deleted by ".Length, span59.Length() - 1, SpanTypes.ExclusiveExclusive);
                        // Example: vendor "Acme" and creator "Ana" give "Acme has been deleted by
                        // Ana.", 29 characters. The creator link and its colour cover 25..28.
                        span59.SetSpan(new ForegroundColorSpan(Color.Blue), $"{activityLogModel.EntityValue} has been deleted by ".Length, span59.Length() - 1, 0);

                        holder.description.TextFormatted = span59;
                        holder.description.MovementMethod = LinkMovementMethod.Instance;
                    }
                }
            }
        }

        /// <summary>
        /// Headers count as items, so Count is entries plus headers. A null list reports 0 rows
        /// rather than throwing.
        /// </summary>
        public override int Count
        {
            get
            {
                // GetView has no null check of its own, but the list view only asks for positions
                // below Count, so a null list reporting 0 never reaches it.
                if (list == null)
                    return 0;
                else return list.Count;
            }
        }
    }
}
