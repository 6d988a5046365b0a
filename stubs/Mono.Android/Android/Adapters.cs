// Stands in for the adapter views and adapters of Android.Widget in Xamarin.Android: ListView,
// ExpandableListView and Spinner build their rows from the adapter's GetView (again after
// NotifyDataSetChanged), raise ItemClick, ItemSelected, group and child clicks, and report scrolling.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter : Android.Runtime.IJavaObject, IDisposable
    {
        int Count { get; }

        Java.Lang.Object GetItem(int position);

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public interface IExpandableListAdapter : Android.Runtime.IJavaObject, IDisposable
    {
        int GroupCount { get; }

        int GetChildrenCount(int groupPosition);

        View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);

        View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        /// <summary>Raised by NotifyDataSetChanged; the adapter views listening build their rows again.</summary>
        internal event EventHandler Changed;

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);

        public virtual void NotifyDataSetChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position)
        {
            object item = this[position];
            return item as Java.Lang.Object ?? new Java.Lang.Object(item);
        }
    }

    public class ArrayAdapter : BaseAdapter
    {
        readonly Context context;

        readonly int resource;

        readonly int textViewResourceId;

        int dropDownResource;

        protected readonly IList items;

        public ArrayAdapter(Context context, int resource, IList objects) : this(context, resource, 0, objects)
        {
        }

        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList objects)
        {
            this.context = context;
            this.resource = resource;
            this.textViewResourceId = textViewResourceId;
            dropDownResource = resource;
            items = objects ?? new List<object>();
        }

        public override int Count => items.Count;

        public override Java.Lang.Object GetItem(int position)
        {
            object item = items[position];
            return item as Java.Lang.Object ?? new Java.Lang.Object(item);
        }

        public override long GetItemId(int position) => position;

        public void SetDropDownViewResource(int resource) => dropDownResource = resource;

        /// <summary>
        /// convertView is ignored, so every call inflates a new row; the Android ArrayAdapter
        /// reuses convertView when one is passed and inflates only when it is null.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent) => MakeRow(resource, position, parent);

        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => MakeRow(dropDownResource, position, parent);

        View MakeRow(int layout, int position, ViewGroup parent)
        {
            View row = LayoutInflater.From(context).Inflate(layout, parent, false);
            // Here, when the layout's root is not a TextView and no text view id was given, the
            // row is returned with no text set. The Android ArrayAdapter throws an
            // IllegalStateException in that case.
            TextView text = textViewResourceId != 0 ? row.FindViewById<TextView>(textViewResourceId) : row as TextView;
            if (text != null)
            {
                text.Text = items[position]?.ToString();
            }
            return row;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, 0, (IList)objects)
        {
        }
    }

    public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
    {
        internal event EventHandler Changed;

        public abstract int GroupCount { get; }

        public abstract int GetChildrenCount(int groupPosition);

        public abstract Java.Lang.Object GetGroup(int groupPosition);

        public abstract long GetGroupId(int groupPosition);

        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);

        public abstract long GetChildId(int groupPosition, int childPosition);

        public abstract bool HasStableIds { get; }

        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);

        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);

        public abstract bool IsChildSelectable(int groupPosition, int childPosition);

        public virtual void NotifyDataSetChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }

    public abstract class AdapterView : ViewGroup
    {
        bool rowsWanted;

        protected AdapterView(Context context) : base(context)
        {
        }

        public interface IOnItemSelectedListener
        {
            void OnItemSelected(AdapterView parent, View view, int position, long id);

            void OnNothingSelected(AdapterView parent);
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }

        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
            {
            }
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public IOnItemSelectedListener OnItemSelectedListener { get; set; }

        internal abstract IAdapter RawAdapter { get; }

        public int Count => RawAdapter?.Count ?? 0;

        public Java.Lang.Object GetItemAtPosition(int position) => RawAdapter?.GetItem(position);

        /// <summary>
        /// With no adapter this gives -1. Android's AdapterView gives INVALID_ROW_ID
        /// (Long.MIN_VALUE) when there is no adapter or the position is negative.
        /// </summary>
        internal long GetItemIdAtPosition(int position) => RawAdapter?.GetItemId(position) ?? -1;

        internal bool PerformItemClick(View view, int position, long id)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return ItemClick != null;
        }

        internal void RaiseItemSelected(View view, int position)
        {
            long id = GetItemIdAtPosition(position);
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, id));
            OnItemSelectedListener?.OnItemSelected(this, view, position, id);
        }

        internal void RaiseNothingSelected()
        {
            OnItemSelectedListener?.OnNothingSelected(this);
        }

        /// <summary>
        /// Rows are built at the next layout, as on a phone: after the handler that set the adapter
        /// or called NotifyDataSetChanged has returned, or when the device looks at the view.
        /// </summary>
        internal void WantRows()
        {
            if (rowsWanted)
            {
                return;
            }
            rowsWanted = true;
            DroidDevice.MainLoop.Post(Layout);
        }

        internal void Layout()
        {
            if (!rowsWanted)
            {
                return;
            }
            rowsWanted = false;
            BuildRows();
        }

        protected abstract void BuildRows();

        protected void OnAdapterChanged(object sender, EventArgs e) => WantRows();

        /// <summary>The rows are built again when the new adapter reports a change, and no longer for the old one.</summary>
        protected void FollowChanges(BaseAdapter oldAdapter, BaseAdapter newAdapter)
        {
            if (oldAdapter != null)
            {
                oldAdapter.Changed -= OnAdapterChanged;
            }
            if (newAdapter != null)
            {
                newAdapter.Changed += OnAdapterChanged;
            }
        }
    }

    public abstract class AbsListView : AdapterView
    {
        /// <summary>How many rows the device's screen shows at once, for the scroll callbacks.</summary>
        internal const int VisibleRows = 10;

        IOnScrollListener scrollListener;

        protected AbsListView(Context context) : base(context)
        {
        }

        public interface IOnScrollListener
        {
            void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount);

            void OnScrollStateChanged(AbsListView view, ScrollState scrollState);
        }

        internal int FirstVisiblePosition { get; set; }

        public void SetOnScrollListener(IOnScrollListener listener) => scrollListener = listener;

        /// <summary>
        /// Jumps at once, with no animation and no scroll-state callbacks, and makes the position
        /// the first visible row; Android animates and scrolls only until the position is in view.
        /// </summary>
        public void SmoothScrollToPosition(int position) => FirstVisiblePosition = Math.Max(0, position);

        /// <summary>Rows built, the visible window reported as a phone's list reports it after layout.</summary>
        protected void ReportScroll()
        {
            int total = ChildCount;
            if (FirstVisiblePosition > Math.Max(0, total - VisibleRows))
            {
                FirstVisiblePosition = Math.Max(0, total - VisibleRows);
            }
            int visible = Math.Min(VisibleRows, total - FirstVisiblePosition);
            scrollListener?.OnScroll(this, FirstVisiblePosition, visible, total);
        }

        /// <summary>The device's scroll: a fling to the last rows.</summary>
        internal void ScrollToEnd()
        {
            Layout();
            scrollListener?.OnScrollStateChanged(this, ScrollState.TouchScroll);
            FirstVisiblePosition = Math.Max(0, ChildCount - VisibleRows);
            ReportScroll();
            scrollListener?.OnScrollStateChanged(this, ScrollState.Idle);
        }
    }

    public class ListView : AbsListView
    {
        IListAdapter adapter;

        public ListView(Context context) : base(context)
        {
        }

        public IListAdapter Adapter
        {
            get => adapter;
            set
            {
                FollowChanges(adapter as BaseAdapter, value as BaseAdapter);
                adapter = value;
                FirstVisiblePosition = 0;
                WantRows();
            }
        }

        /// <summary>Builds the rows again at the next layout.</summary>
        public void InvalidateViews() => WantRows();

        internal override IAdapter RawAdapter => adapter;

        protected override void BuildRows()
        {
            RemoveAllViews();
            int count = adapter?.Count ?? 0;
            // Every row of the adapter gets a view, each built with a null convertView; an Android
            // ListView builds views only for the rows on screen and hands recycled views back as
            // convertView.
            for (int position = 0; position < count; position++)
            {
                AddView(adapter.GetView(position, null, this));
            }
            ReportScroll();
        }

        internal void TapRow(int position)
        {
            Layout();
            View row = GetChildAt(position);
            PerformItemClick(row, position, adapter.GetItemId(position));
        }
    }

    public class ExpandableListView : ListView
    {
        IExpandableListAdapter expandableAdapter;

        readonly HashSet<int> expandedGroups = new HashSet<int>();

        IOnGroupClickListener groupClickListener;

        IOnChildClickListener childClickListener;

        IOnGroupExpandListener groupExpandListener;

        public ExpandableListView(Context context) : base(context)
        {
        }

        public interface IOnGroupClickListener
        {
            bool OnGroupClick(ExpandableListView parent, View clickedView, int groupPosition, long id);
        }

        public interface IOnChildClickListener
        {
            bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id);
        }

        public interface IOnGroupExpandListener
        {
            void OnGroupExpand(int groupPosition);
        }

        /// <summary>Each shown row: its group, and its child (-1 for the group's own row).</summary>
        internal List<(int Group, int Child)> RowPositions { get; } = new List<(int, int)>();

        public void SetAdapter(IExpandableListAdapter adapter)
        {
            if (expandableAdapter is BaseExpandableListAdapter oldAdapter)
            {
                oldAdapter.Changed -= OnAdapterChanged;
            }
            expandableAdapter = adapter;
            if (expandableAdapter is BaseExpandableListAdapter newAdapter)
            {
                newAdapter.Changed += OnAdapterChanged;
            }
            expandedGroups.Clear();
            WantRows();
        }

        public void SetOnGroupClickListener(IOnGroupClickListener listener) => groupClickListener = listener;

        public void SetOnChildClickListener(IOnChildClickListener listener) => childClickListener = listener;

        public void SetOnGroupExpandListener(IOnGroupExpandListener listener) => groupExpandListener = listener;

        public bool IsGroupExpanded(int groupPosition) => expandedGroups.Contains(groupPosition);

        internal bool ExpandGroup(int groupPosition)
        {
            if (!expandedGroups.Add(groupPosition))
            {
                return false;
            }
            groupExpandListener?.OnGroupExpand(groupPosition);
            WantRows();
            return true;
        }

        public bool CollapseGroup(int groupPosition)
        {
            if (!expandedGroups.Remove(groupPosition))
            {
                return false;
            }
            WantRows();
            return true;
        }

        protected override void BuildRows()
        {
            RemoveAllViews();
            RowPositions.Clear();
            int groups = expandableAdapter?.GroupCount ?? 0;
            for (int group = 0; group < groups; group++)
            {
                bool expanded = expandedGroups.Contains(group);
                AddView(expandableAdapter.GetGroupView(group, expanded, null, this));
                RowPositions.Add((group, -1));
                if (!expanded)
                {
                    continue;
                }
                int children = expandableAdapter.GetChildrenCount(group);
                for (int child = 0; child < children; child++)
                {
                    AddView(expandableAdapter.GetChildView(group, child, child == children - 1, null, this));
                    RowPositions.Add((group, child));
                }
            }
            ReportScroll();
        }

        /// <summary>A tap on a shown row: the group's click (which expands or collapses it unless a handler takes it), or the child's.</summary>
        internal void TapExpandableRow(int row)
        {
            Layout();
            View view = GetChildAt(row);
            var (group, child) = RowPositions[row];
            if (child < 0)
            {
                bool handled = groupClickListener != null && groupClickListener.OnGroupClick(this, view, group, group);
                if (!handled)
                {
                    if (IsGroupExpanded(group))
                    {
                        CollapseGroup(group);
                    }
                    else
                    {
                        ExpandGroup(group);
                    }
                }
                return;
            }
            childClickListener?.OnChildClick(this, view, group, child, child);
        }
    }

    public class Spinner : AdapterView
    {
        ISpinnerAdapter adapter;

        int selectedPosition = -1;

        int reportedPosition = -1;

        public Spinner(Context context) : base(context)
        {
        }

        public ISpinnerAdapter Adapter
        {
            get => adapter;
            set
            {
                FollowChanges(adapter as BaseAdapter, value as BaseAdapter);
                adapter = value;
                reportedPosition = -1;
                selectedPosition = (adapter?.Count ?? 0) > 0 ? 0 : -1;
                WantRows();
            }
        }

        internal override IAdapter RawAdapter => adapter;

        public int SelectedItemPosition => selectedPosition;

        internal View SelectedView => GetChildAt(0);

        /// <summary>True while the device shows the spinner's drop-down list (after a tap).</summary>
        internal bool IsOpen { get; set; }

        public void SetSelection(int position)
        {
            selectedPosition = position;
            WantRows();
        }

        public override bool PerformClick()
        {
            if (!Enabled)
            {
                return false;
            }
            base.PerformClick();
            Layout();
            IsOpen = Count > 0;
            if (IsOpen)
            {
                DroidDevice.Device.OpenSpinner = this;
            }
            return true;
        }

        /// <summary>The shown view is the selected item's; a new selection is reported once it is laid out.</summary>
        protected override void BuildRows()
        {
            RemoveAllViews();
            int count = adapter?.Count ?? 0;
            if (selectedPosition >= count)
            {
                selectedPosition = count - 1;
            }
            if (selectedPosition < 0 && count > 0)
            {
                selectedPosition = 0;
            }
            if (selectedPosition < 0)
            {
                if (reportedPosition >= 0)
                {
                    reportedPosition = -1;
                    RaiseNothingSelected();
                }
                return;
            }
            View shown = adapter.GetView(selectedPosition, null, this);
            AddView(shown);
            if (reportedPosition != selectedPosition)
            {
                reportedPosition = selectedPosition;
                RaiseItemSelected(shown, selectedPosition);
            }
        }

        /// <summary>The drop-down rows, as the open spinner lists them.</summary>
        internal List<View> DropDownRows()
        {
            var rows = new List<View>();
            int count = adapter?.Count ?? 0;
            for (int position = 0; position < count; position++)
            {
                rows.Add(adapter.GetDropDownView(position, null, this));
            }
            return rows;
        }

        internal void Pick(int position)
        {
            IsOpen = false;
            SetSelection(position);
            Layout();
        }
    }
}
