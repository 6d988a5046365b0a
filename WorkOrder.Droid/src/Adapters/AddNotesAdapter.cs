/*
 * Binds a list of notes to Android list rows and opens an edit screen for a tapped note. GetView
 * inflates a row per position and casts the note to one of two models depending on the page key.
 * It fills in the note text, the author, and a creation time converted to the user's preferred
 * time zone. For non-directory notes, AddViewMoreAndLess then shortens long text behind a
 * CustomSpnable link that toggles between short and full forms. The edit button serializes the
 * row's note to JSON and passes it, with the page key and work order id, to EditNotesActivity.
 */
using System;
using Android.Content;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Android.OS;
using WorkOrder.Droid.Activities;
using WorkOrder.Droid.Helpers;
using WorkOrder.Helpers;
using Newtonsoft.Json;
using AndroidX.CardView.Widget;
using Java.Lang;
using Android.Graphics;

namespace WorkOrder.Droid.Adapters
{
    class AddNotesAdapter : Android.Widget.BaseAdapter<dynamic>
    {
        AddNotesActivity activity;
        Context context;
        /// <summary>
        /// Must support Count and an integer indexer at runtime; elements are cast to
        /// DirectoryGetNotesModel or NoteApiModel depending on pageKey.
        /// </summary>
        dynamic notesList;
        string pageKey;
        int workOrderId;
        /// <summary>
        /// workOrderId defaults to -1 and is forwarded unchanged in the edit intent's bundle.
        /// </summary>
        public AddNotesAdapter(Context context, AddNotesActivity activity, dynamic list, string pageKey, int workOrderId = -1)
        {
            this.context = context;
            this.activity = activity;
            notesList = list;
            this.pageKey = pageKey;
            this.workOrderId = workOrderId;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Returns the position itself, converted to a Java object, rather than the note; the
            // indexer returns the note.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A new holder and a new row are created on every call; convertView is not reused, so
            // the Tag set below is not read back in this adapter.
            var holder = new WorkOrder.Droid.Adapters.WorkOrderDescriptionNotesAdapterViewHolder();

            var view = LayoutInflater.From((parent as ViewGroup).Context).Inflate(Resource.Layout.list_item_workorder_notes, parent, false);
            holder.TextViewNotes = view.FindViewById<TextView>(Resource.Id.textViewNotes);
            holder.TextViewCreatedOnDate = view.FindViewById<TextView>(Resource.Id.textViewCreatedOnDate);
            holder.TextViewTimeInterval = view.FindViewById<TextView>(Resource.Id.textViewTimeInterval);
            holder.ButtonEditNotes = view.FindViewById<Button>(Resource.Id.textViewEdit);
            view.Tag = holder;

            dynamic note = null;
            // Directory notes are shown in full; all other notes go through the view more/less
            // truncation.
            if (pageKey == "DirectoryPage")
            {
                note = notesList[position] as WorkOrder.Models.DirectoryGetNotesModel;
                holder.TextViewNotes.Text = note.Note;
            }
            else
            {
                note = notesList[position] as WorkOrder.Models.NoteApiModel;
                holder.TextViewNotes.Text = note.Note;
                AddViewMoreAndLess(holder.TextViewNotes);
            }
            holder.TextViewCreatedOnDate.Text = "By : " + note.CreatedByName;
            // CreatedOn is converted from UTC into the time zone stored in shared preferences
            // before being formatted.
            holder.TextViewTimeInterval.Text = WorkOrder.Helpers.DateAndTimeHelper.GetDateTime(WorkOrder.Helpers.DateAndTimeHelper.ConvertUTCDateTimeToPreferredTimeZoneDateTime(note.CreatedOn, WorkOrder.Droid.Helpers.SharedPreferences.Instance.Timezone));
            // Guards against adding a second Click handler if the button already carries a
            // listener.
            if (!holder.ButtonEditNotes.HasOnClickListeners)
            {
                holder.ButtonEditNotes.Click += (b, e) =>
                {
                    if (Utils.IsConcurrentClick())
                    {
                        return;
                    }
                    activity.IsBusy = false;
                    // The edit screen receives the note as JSON under NotesData, alongside
                    // WorkOrderId and PageKey.
                    var jsonData = JsonConvert.SerializeObject(note);
                    Intent intent = new Intent(context, typeof(EditNotesActivity));
                    Bundle bun = new Bundle();
                    bun.PutInt("WorkOrderId", workOrderId);
                    bun.PutString("PageKey", pageKey);
                    bun.PutString("NotesData", jsonData);
                    intent.PutExtras(bun);
                    context.StartActivity(intent);
                };
            }

            return view;
        }

        private void AddViewMoreAndLess(TextView TextViewNotes)
        {
            // Posting defers the work to the view's message queue, after the text set in GetView
            // is in place, and defaultNotes keeps that full text for both toggle states.
            TextViewNotes.Post(() =>
            {
                var defaultNotes = TextViewNotes.Text;
                if (TextViewNotes.Text.Length > 60)
                {
                    TextViewNotes.SetMaxLines(int.MaxValue);
                    // create the clickable text (View more / View less)
                    var moreString = "View more";
                    var suffix = "  " + moreString;
                    // With the 11-character suffix this keeps the first 47 characters, so the
                    // shown text is 47 + 3 + 11 = 61 characters, and View more starts at index 50.
                    var actionDisplayText = defaultNotes.Substring(0, 61 - suffix.Length - 3) + "..." + suffix;
                    var truncatedSpannableString = new SpannableString(actionDisplayText);
                    var startIndex = actionDisplayText.IndexOf(moreString);
                    CustomSpnable clickSpnable = new CustomSpnable();
                    clickSpnable.Click += x =>
                    {
                        // The current length is the toggle state: the truncated form is 61
                        // characters, while the full form is a note of more than 60 characters
                        // plus the 11-character suffix, so it is always longer.
                        if (TextViewNotes.Text.Length == truncatedSpannableString.Length())
                        {
                            moreString = "View less";
                            suffix = "  " + moreString;
                            actionDisplayText = defaultNotes.Substring(0) + suffix;
                            var SpannableWholenote = new SpannableString(actionDisplayText);
                            startIndex = actionDisplayText.IndexOf(moreString);
                            SpannableWholenote.SetSpan(clickSpnable, startIndex, startIndex + moreString.Length, SpanTypes.ExclusiveExclusive);
                            TextViewNotes.TextFormatted = SpannableWholenote;
                        }
                        else
                        {
                            moreString = "View more";
                            suffix = "  " + moreString;
                            actionDisplayText = defaultNotes.Substring(0, 61 - suffix.Length - 3) + "..." + suffix;
                            truncatedSpannableString = new SpannableString(actionDisplayText);
                            startIndex = actionDisplayText.IndexOf(moreString);
                            truncatedSpannableString.SetSpan(clickSpnable, startIndex, startIndex + moreString.Length, SpanTypes.ExclusiveExclusive);
                            TextViewNotes.TextFormatted = truncatedSpannableString;
                        }
                        // LinkMovementMethod is what lets the ClickableSpan receive taps; it is
                        // set again after each swap of the formatted text.
                        TextViewNotes.MovementMethod = new LinkMovementMethod();
                    };
                    // moreString is still View more here because the Click lambda, which reassigns
                    // these captured variables, has not run yet.
                    truncatedSpannableString.SetSpan(clickSpnable, startIndex, startIndex + moreString.Length, SpanTypes.ExclusiveExclusive);
                    TextViewNotes.TextFormatted = truncatedSpannableString;
                    TextViewNotes.MovementMethod = new LinkMovementMethod();
                }
            });
        }

        public override int Count
        {
            // A null list yields zero rows.
            get { return notesList?.Count ?? 0; }
        }

        public override dynamic this[int position]
        {
            get { return notesList[position]; }
        }
    }

    internal class WorkOrderDescriptionNotesAdapterViewHolder : Java.Lang.Object
    {
        public TextView TextViewNotes { get; set; }
        public TextView TextViewCreatedOnDate { get; set; }
        public TextView TextViewTimeInterval { get; set; }
        /// <summary>
        /// Typed as TextView so it can hold the Button found in GetView, since Button derives from
        /// TextView.
        /// </summary>
        public TextView ButtonEditNotes { get; set; }
    }

    public class CustomSpnable : ClickableSpan
    {
        bool isUnderline = false;
        public Action<View> Click;

        /// <summary>
        /// The base call applies the default link styling, then underlining is switched off.
        /// </summary>
        public override void UpdateDrawState(TextPaint ds)
        {
            base.UpdateDrawState(ds);
            ds.UnderlineText = isUnderline;
        }

        /// <summary>
        /// Does nothing when no Click handler is set.
        /// </summary>
        public override void OnClick(View widget)
        {
            if (this.Click != null)
            {
                this.Click(widget);
            }
        }
    }
}
