// Stands in for AndroidX.Fragment.App and AndroidX.ViewPager of Xamarin.Android: fragments with their
// lifecycle, the fragment manager and its transactions (Replace into a container id, run at the next
// turn of the UI loop as on a phone), the state pager adapter and the ViewPager that shows its pages.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Activity
    {
        FragmentManager supportFragmentManager;

        public FragmentManager SupportFragmentManager => supportFragmentManager ?? (supportFragmentManager = new FragmentManager(this, null));

        /// <summary>Back undoes the last fragment transaction put on the back stack, else finishes the activity.</summary>
        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate())
            {
                base.OnBackPressed();
            }
        }
    }

    public class Fragment : Java.Lang.Object
    {
        FragmentManager childFragmentManager;

        bool hasOptionsMenu;

        public FragmentActivity Activity { get; internal set; }

        public Context Context => Activity;

        public View View { get; internal set; }

        public Bundle Arguments { get; set; }

        public string Tag { get; internal set; }

        public int Id { get; internal set; }

        public bool IsAdded => Activity != null;

        public bool IsVisible => IsAdded && View != null && View.IsShown;

        public bool IsResumed { get; internal set; }

        public bool IsHidden { get; internal set; }

        public bool HasOptionsMenu
        {
            get => hasOptionsMenu;
            set => SetHasOptionsMenu(value);
        }

        public bool UserVisibleHint { get; set; } = true;

        public Android.Content.Res.Resources Resources => Android.Content.Res.Resources.Instance;

        public FragmentManager FragmentManager { get; internal set; }

        public FragmentManager ParentFragmentManager => FragmentManager;

        public FragmentManager ChildFragmentManager => childFragmentManager ?? (childFragmentManager = new FragmentManager(Activity, this));

        internal FragmentManager ChildManagerIfAny => childFragmentManager;

        public LayoutInflater LayoutInflater => LayoutInflater.From(Activity);

        public FragmentActivity RequireActivity() => Activity ?? throw new InvalidOperationException("Fragment " + GetType().Name + " not attached to an activity.");

        public Context RequireContext() => RequireActivity();

        public string GetString(int resId) => Resources.GetString(resId);

        public void SetHasOptionsMenu(bool hasMenu)
        {
            hasOptionsMenu = hasMenu;
            if (Activity != null)
            {
                DroidDevice.ActivityStack.RequestOptionsMenu(Activity);
            }
        }

        public virtual void OnAttach(Context context)
        {
            if (context is Activity activity)
            {
                OnAttach(activity);
            }
        }

        public virtual void OnAttach(Activity activity)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnDetach()
        {
        }

        public virtual void OnHiddenChanged(bool hidden)
        {
        }

        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }

        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public void StartActivity(Intent intent) => RequireActivity().StartActivity(intent);

        public void StartActivity(Type type) => RequireActivity().StartActivity(type);

        public void StartActivityForResult(Intent intent, int requestCode) => RequireActivity().StartActivityForResult(intent, requestCode);
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity activity;

        readonly Fragment parentFragment;

        readonly List<Fragment> fragments = new List<Fragment>();

        readonly Stack<List<(Fragment Added, Fragment Removed, int ContainerId)>> backStack = new Stack<List<(Fragment, Fragment, int)>>();

        internal FragmentManager(FragmentActivity activity, Fragment parentFragment)
        {
            this.activity = activity;
            this.parentFragment = parentFragment;
        }

        public IList<Fragment> Fragments => fragments.ToList();

        public int BackStackEntryCount => backStack.Count;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentById(int id) => fragments.LastOrDefault(fragment => fragment.Id == id);

        public Fragment FindFragmentByTag(string tag) => fragments.LastOrDefault(fragment => fragment.Tag == tag);

        public bool ExecutePendingTransactions()
        {
            DroidDevice.MainLoop.RunPending();
            return true;
        }

        public void PopBackStack() => DroidDevice.MainLoop.Post(() => PopBackStackImmediate());

        public bool PopBackStackImmediate()
        {
            if (backStack.Count == 0)
            {
                return false;
            }
            foreach (var (added, removed, containerId) in backStack.Pop().AsEnumerable().Reverse())
            {
                if (added != null)
                {
                    Detach(added);
                }
                if (removed != null)
                {
                    Attach(removed, containerId, removed.Tag);
                }
            }
            return true;
        }

        ViewGroup Container(int containerId)
        {
            View host = parentFragment != null ? parentFragment.View : activity.ContentView;
            var container = host?.FindViewById(containerId) as ViewGroup;
            if (container == null)
            {
                throw new InvalidOperationException("No view found for id " + DroidDevice.AppResources.NameOf("id", containerId) + " for fragment");
            }
            return container;
        }

        internal void Run(List<(string Op, int ContainerId, Fragment Fragment, string Tag)> operations, bool addToBackStack)
        {
            var record = new List<(Fragment, Fragment, int)>();
            foreach (var (op, containerId, fragment, tag) in operations)
            {
                switch (op)
                {
                    case "replace":
                        foreach (var old in fragments.Where(existing => existing.Id == containerId && existing != fragment).ToList())
                        {
                            Detach(old);
                            record.Add((null, old, containerId));
                        }
                        if (!fragments.Contains(fragment))
                        {
                            Attach(fragment, containerId, tag);
                            record.Add((fragment, null, containerId));
                        }
                        break;
                    case "add":
                        Attach(fragment, containerId, tag);
                        record.Add((fragment, null, containerId));
                        break;
                    case "remove":
                        Detach(fragment);
                        record.Add((null, fragment, fragment.Id));
                        break;
                    case "hide":
                    case "show":
                        fragment.IsHidden = op == "hide";
                        if (fragment.View != null)
                        {
                            fragment.View.Visibility = fragment.IsHidden ? ViewStates.Gone : ViewStates.Visible;
                        }
                        fragment.OnHiddenChanged(fragment.IsHidden);
                        break;
                }
            }
            if (addToBackStack)
            {
                backStack.Push(record);
            }
        }

        internal void Attach(Fragment fragment, int containerId, string tag) => AttachInto(fragment, containerId == 0 ? null : Container(containerId), containerId, tag);

        /// <summary>Takes the fragment through attach, create, its view (added to the container) and on to the activity's state.</summary>
        internal void AttachInto(Fragment fragment, ViewGroup container, int containerId, string tag)
        {
            fragments.Add(fragment);
            fragment.Id = containerId;
            fragment.Tag = tag;
            fragment.FragmentManager = this;
            fragment.Activity = activity;
            fragment.OnAttach((Context)activity);
            fragment.OnCreate(null);
            View view = fragment.OnCreateView(LayoutInflater.From(activity), container, null);
            fragment.View = view;
            if (view != null)
            {
                container?.AddView(view);
                fragment.OnViewCreated(view, null);
            }
            fragment.OnActivityCreated(null);
            fragment.OnStart();
            if (activity.IsResumed)
            {
                fragment.IsResumed = true;
                fragment.OnResume();
            }
            if (fragment.HasOptionsMenu)
            {
                DroidDevice.ActivityStack.RequestOptionsMenu(activity);
            }
        }

        internal void Detach(Fragment fragment)
        {
            if (!fragments.Remove(fragment))
            {
                return;
            }
            if (fragment.IsResumed)
            {
                fragment.IsResumed = false;
                fragment.OnPause();
            }
            fragment.OnStop();
            fragment.ChildManagerIfAny?.DetachAll();
            if (fragment.View != null)
            {
                fragment.OnDestroyView();
                (fragment.View.Parent as ViewGroup)?.RemoveView(fragment.View);
                fragment.View = null;
            }
            fragment.OnDestroy();
            fragment.OnDetach();
            fragment.Activity = null;
            if (fragment.HasOptionsMenu)
            {
                DroidDevice.ActivityStack.RequestOptionsMenu(activity);
            }
        }

        internal void DetachAll()
        {
            foreach (var fragment in fragments.ToList())
            {
                Detach(fragment);
            }
        }

        /// <summary>The activity's resume and pause reach every attached fragment, and their children.</summary>
        internal void Dispatch(bool resumed)
        {
            foreach (var fragment in fragments.ToList())
            {
                if (fragment.IsResumed == resumed)
                {
                    continue;
                }
                fragment.IsResumed = resumed;
                if (resumed)
                {
                    fragment.OnResume();
                }
                else
                {
                    fragment.OnPause();
                }
                fragment.ChildManagerIfAny?.Dispatch(resumed);
            }
        }

        /// <summary>The fragments that are shown, children included, for the device's screen and menu.</summary>
        internal IEnumerable<Fragment> Shown()
        {
            foreach (var fragment in fragments.ToList())
            {
                if (fragment.IsHidden)
                {
                    continue;
                }
                yield return fragment;
                if (fragment.ChildManagerIfAny != null)
                {
                    foreach (var child in fragment.ChildManagerIfAny.Shown())
                    {
                        yield return child;
                    }
                }
            }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;

        readonly List<(string, int, Fragment, string)> operations = new List<(string, int, Fragment, string)>();

        bool addToBackStack;

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            operations.Add(("replace", containerViewId, fragment, tag));
            return this;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            operations.Add(("add", containerViewId, fragment, tag));
            return this;
        }

        public FragmentTransaction Add(Fragment fragment, string tag) => Add(0, fragment, tag);

        public FragmentTransaction Remove(Fragment fragment)
        {
            operations.Add(("remove", 0, fragment, null));
            return this;
        }

        public FragmentTransaction Hide(Fragment fragment)
        {
            operations.Add(("hide", 0, fragment, null));
            return this;
        }

        public FragmentTransaction Show(Fragment fragment)
        {
            operations.Add(("show", 0, fragment, null));
            return this;
        }

        public FragmentTransaction AddToBackStack(string name)
        {
            addToBackStack = true;
            return this;
        }

        public FragmentTransaction SetTransition(int transit) => this;

        /// <summary>Runs at the next turn of the UI loop, after the handler that commits has returned.</summary>
        public int Commit()
        {
            var committed = operations.ToList();
            DroidDevice.MainLoop.Post(() => manager.Run(committed, addToBackStack));
            return 0;
        }

        public int CommitAllowingStateLoss() => Commit();

        public void CommitNow() => manager.Run(operations.ToList(), false);

        public void CommitNowAllowingStateLoss() => CommitNow();
    }

    public abstract class FragmentStatePagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
    {
        public const int BehaviorSetUserVisibleHint = 0;

        public const int BehaviorResumeOnlyCurrentFragment = 1;

        protected FragmentStatePagerAdapter(FragmentManager fm)
        {
            Manager = fm;
        }

        protected FragmentStatePagerAdapter(FragmentManager fm, int behavior) : this(fm)
        {
        }

        internal FragmentManager Manager { get; }

        public abstract Fragment GetItem(int position);
    }

    public abstract class FragmentPagerAdapter : FragmentStatePagerAdapter
    {
        protected FragmentPagerAdapter(FragmentManager fm) : base(fm)
        {
        }

        protected FragmentPagerAdapter(FragmentManager fm, int behavior) : base(fm)
        {
        }
    }
}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;

        public const int PositionNone = -2;

        internal event EventHandler Changed;

        public abstract int Count { get; }

        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;

        public void NotifyDataSetChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Shows one page at a time. A fragment pager's pages are its adapter's fragments, made for the
    /// current page and the pages beside it (as a phone keeps them); only the current one is shown.
    /// </summary>
    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;

        int currentItem;

        readonly Dictionary<int, AndroidX.Fragment.App.Fragment> pages = new Dictionary<int, AndroidX.Fragment.App.Fragment>();

        IOnPageChangeListener pageChangeListener;

        public ViewPager(Context context) : base(context)
        {
        }

        public interface IOnPageChangeListener
        {
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);

            void OnPageScrollStateChanged(int state);

            void OnPageSelected(int position);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public int OffscreenPageLimit { get; set; } = 1;

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null)
                {
                    adapter.Changed -= OnAdapterChanged;
                }
                RemovePages();
                adapter = value;
                currentItem = 0;
                if (adapter != null)
                {
                    adapter.Changed += OnAdapterChanged;
                }
                DroidDevice.MainLoop.Post(ShowPages);
            }
        }

        public int CurrentItem
        {
            get => currentItem;
            set => SetCurrentItem(value, true);
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || item < 0 || item >= adapter.Count || item == currentItem)
            {
                return;
            }
            currentItem = item;
            ShowPages();
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            pageChangeListener?.OnPageSelected(item);
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => pageChangeListener = listener;

        /// <summary>The fragment of a page, for the device's screen.</summary>
        internal View CurrentPageView => pages.TryGetValue(currentItem, out var fragment) ? fragment.View : null;

        internal string PageTitle(int position) => adapter?.GetPageTitleFormatted(position)?.ToString() ?? ("page " + position);

        void OnAdapterChanged(object sender, EventArgs e)
        {
            RemovePages();
            ShowPages();
        }

        void RemovePages()
        {
            foreach (var fragment in pages.Values)
            {
                fragment.FragmentManager?.Detach(fragment);
            }
            pages.Clear();
        }

        void ShowPages()
        {
            if (!(adapter is AndroidX.Fragment.App.FragmentStatePagerAdapter fragmentAdapter))
            {
                return;
            }
            int first = Math.Max(0, currentItem - OffscreenPageLimit);
            int last = Math.Min(adapter.Count - 1, currentItem + OffscreenPageLimit);
            foreach (int position in pages.Keys.Where(position => position < first || position > last).ToList())
            {
                fragmentAdapter.Manager.Detach(pages[position]);
                pages.Remove(position);
            }
            for (int position = first; position <= last; position++)
            {
                if (!pages.ContainsKey(position))
                {
                    var fragment = fragmentAdapter.GetItem(position);
                    pages[position] = fragment;
                    fragmentAdapter.Manager.AttachInto(fragment, this, Id, null);
                }
            }
        }
    }
}
