// Stands in for AndroidX.Fragment.App of Xamarin.Android: fragments with their lifecycle, the
// fragment manager and its transactions (Replace into a container id, run at the next turn of the UI
// loop as on a phone), and the state pager adapter.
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

        public FragmentManager SupportFragmentManager => supportFragmentManager ?? (supportFragmentManager = new FragmentManager(this));
    }

    public partial class Fragment : Java.Lang.Object
    {
        bool hasOptionsMenu;

        public FragmentActivity Activity { get; internal set; }

        public Context Context => Activity;

        public View View { get; internal set; }

        internal int ContainerId { get; set; }

        internal bool IsResumed { get; set; }

        /// <summary>A fragment with a menu adds its items to the activity's options menu.</summary>
        public bool HasOptionsMenu
        {
            get => hasOptionsMenu;
            set
            {
                hasOptionsMenu = value;
                if (Activity != null)
                {
                    DroidDevice.ActivityStack.RequestOptionsMenu(Activity);
                }
            }
        }

        public Android.Content.Res.Resources Resources => Android.Content.Res.Resources.Instance;

        public LayoutInflater LayoutInflater => LayoutInflater.From(Activity);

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

        public virtual void OnDestroy()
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

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity activity;

        readonly List<Fragment> fragments = new List<Fragment>();

        internal FragmentManager(FragmentActivity activity)
        {
            this.activity = activity;
        }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentById(int id) => fragments.LastOrDefault(fragment => fragment.ContainerId == id);

        /// <summary>The fragments that are attached, for the device's screen and menu.</summary>
        internal IReadOnlyList<Fragment> Shown => fragments.ToList();

        /// <summary>Replace: the fragments in the container leave it, then the new one comes in.</summary>
        internal void Replace(int containerId, Fragment fragment)
        {
            foreach (var old in fragments.Where(existing => existing.ContainerId == containerId && existing != fragment).ToList())
            {
                Detach(old);
            }
            if (!fragments.Contains(fragment))
            {
                Attach(fragment, containerId);
            }
        }

        /// <summary>Takes the fragment through attach, create, its view (added to the container) and on to the activity's state.</summary>
        void Attach(Fragment fragment, int containerId)
        {
            // Android throws IllegalArgumentException for a missing container; this stub throws
            // InvalidOperationException.
            var container = activity.ContentView?.FindViewById(containerId) as ViewGroup ?? throw new InvalidOperationException("No view found for id " + DroidDevice.AppResources.NameOf("id", containerId) + " for fragment " + fragment.GetType().Name);
            fragments.Add(fragment);
            fragment.ContainerId = containerId;
            fragment.Activity = activity;
            fragment.OnAttach((Context)activity);
            // The saved state is always null here, also where Android would pass the state saved
            // before the activity was recreated.
            fragment.OnCreate(null);
            // OnViewCreated, which Android calls after OnCreateView, is not called by this stub.
            fragment.View = fragment.OnCreateView(LayoutInflater.From(activity), container, null);
            if (fragment.View != null)
            {
                container.AddView(fragment.View);
            }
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

        void Detach(Fragment fragment)
        {
            fragments.Remove(fragment);
            if (fragment.IsResumed)
            {
                fragment.IsResumed = false;
                fragment.OnPause();
            }
            // Android also calls OnDestroyView and OnDetach on the way out; this stub calls only
            // OnStop and OnDestroy.
            fragment.OnStop();
            if (fragment.View != null)
            {
                (fragment.View.Parent as ViewGroup)?.RemoveView(fragment.View);
                fragment.View = null;
            }
            fragment.OnDestroy();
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

        /// <summary>The activity's resume and pause reach every attached fragment.</summary>
        internal void Dispatch(bool resumed)
        {
            foreach (var fragment in fragments.Where(fragment => fragment.IsResumed != resumed).ToList())
            {
                fragment.IsResumed = resumed;
                if (resumed)
                {
                    fragment.OnResume();
                }
                else
                {
                    fragment.OnPause();
                }
            }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;

        readonly List<(int ContainerId, Fragment Fragment)> replacements = new List<(int, Fragment)>();

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            replacements.Add((containerViewId, fragment));
            return this;
        }

        /// <summary>Runs at the next turn of the UI loop, after the handler that commits has returned.</summary>
        public int Commit()
        {
            var committed = replacements.ToList();
            DroidDevice.MainLoop.Post(() =>
            {
                foreach (var (containerId, fragment) in committed)
                {
                    manager.Replace(containerId, fragment);
                }
            });
            // Always 0 here; Android returns the back stack entry id, or a negative number when
            // the transaction was not added to the back stack.
            return 0;
        }
    }

    /// <summary>
    /// The pages of a pager as fragments, made by GetItem and titled by GetPageTitleFormatted; the
    /// ViewPager shows them.
    /// </summary>
    public abstract partial class FragmentStatePagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;

        protected FragmentStatePagerAdapter(FragmentManager fm)
        {
            Manager = fm;
        }

        public abstract int Count { get; }

        public abstract Fragment GetItem(int position);

        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
    }
}
