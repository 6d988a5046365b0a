/*
 * Supplies a list adapter whose Count is always zero, so a list bound to it asks for no rows. The
 * context given to the constructor is kept for inflating rows and resolving color resources.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Com.Google.Android.Flexbox;

namespace WorkOrder.Droid.Adapters
{
    class WorkOrderActivityListAdapter : BaseAdapter
    {
        private Context context;

        public WorkOrderActivityListAdapter(Context context)
        {
            this.context = context;
           
        }
        
        /// <summary>
        /// Returns the position itself, boxed as a Java object, rather than a data item.
        /// </summary>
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
            View view = convertView;

            WorkOrderActivityListAdapterViewHolder holder = null;
            if (view != null)
            {
                // A recycled row carries its holder in Tag; a row without one falls through to get
                // a new holder.
                holder = view.Tag as WorkOrderActivityListAdapterViewHolder;
            }
            if (holder == null)
            {
                holder = new WorkOrderActivityListAdapterViewHolder();
                var inflater = context.GetSystemService(Context.LayoutInflaterService).JavaCast<LayoutInflater>();
              
              
                view.Tag = holder;
            }
            return view;
        }
        /// <summary>
        /// Sets the button text and tints its background with the color resource colorId, resolved
        /// against the stored context.
        /// </summary>
        void SetCurrentStatus(Button btn, string status, int colorId)
        {
            btn.Text = status;
            btn.BackgroundTintList = AndroidX.Core.Content.ContextCompat.GetColorStateList(context, colorId);
        }
        public override int Count
        {
            get { return 0; }
        }
    }
    class WorkOrderActivityListAdapterViewHolder : Java.Lang.Object
    {

    }
}
