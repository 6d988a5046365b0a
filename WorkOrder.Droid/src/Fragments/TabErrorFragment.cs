/*
 * A tab's error view is built from the layout and button ids a subclass passes in. OnCreateView
 * inflates that layout and finds the button, and the button's Click handler is attached only while
 * the fragment is resumed. A tap runs ReloadSelectedTab. While offline it only flashes the busy
 * indicator. Otherwise it asks the activity to reload the work-order tab, or creates a new
 * fragment for the tab named by LastSelectedTabID, stores it on the activity and puts it in the
 * container in place of this error view.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using WorkOrder.Droid.Activities;

namespace WorkOrder.Droid.Fragments
{
    /// <summary>
    /// A tab's error view (no internet, something went wrong) from its layout; its Try again
    /// button reloads the tab.
    /// </summary>
    public abstract class TabErrorFragment : AndroidX.Fragment.App.Fragment
    {
        readonly WorkOrderActivity activity;
        /// <summary>
        /// The button id must belong to the inflated layout: FindViewById returns null otherwise,
        /// and subscribing to Click in OnResume would then throw.
        /// </summary>
        readonly int layoutId;
        readonly int tryAgainButtonId;
        Button tryAgainButton;

        protected TabErrorFragment(WorkOrderActivity activity, int layoutId, int tryAgainButtonId)
        {
            this.activity = activity;
            this.layoutId = layoutId;
            this.tryAgainButtonId = tryAgainButtonId;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(layoutId, null);
            tryAgainButton = view.FindViewById<Button>(tryAgainButtonId);
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // OnCreateView runs before OnResume, so the button is set by now. Subscribing here and
            // unsubscribing in OnPause keeps one handler on the button across pause and resume.
            tryAgainButton.Click += TryAgainButton_Click;
        }

        public override void OnPause()
        {
            base.OnPause();

            tryAgainButton.Click -= TryAgainButton_Click;
        }

        async void TryAgainButton_Click(object sender, EventArgs e)
        {
            await ReloadSelectedTab(activity);
        }

        /// <summary>
        /// While offline the busy indicator flashes for half a second as feedback and the view
        /// stays; otherwise the selected tab loads again in the container.
        /// </summary>
        static async Task ReloadSelectedTab(WorkOrderActivity activity)
        {
            if (!activity.CheckInternetConnection())
            {
                activity.IsBusy = true;

                await Task.Delay(500);

                activity.IsBusy = false;
                return;
            }

            AndroidX.Fragment.App.Fragment fragment = null;
            // Each case stores the new instance on the activity's matching property, so the
            // activity refers to the fragment that is actually shown.
            switch (activity.LastSelectedTabID)
            {
                case Resource.Id.linearLayout_workorder:
                    // The work-order tab brings its own fragment once its lists are loaded.
                    await activity.GetProfileDetailWorkOrdersAndNotificationCount();
                    return;
                case Resource.Id.linearLayout_activityLog:
                    activity.ActivityLogFragment = new ActivityLogFragment(activity);
                    fragment = activity.ActivityLogFragment;
                    break;
                case Resource.Id.linearLayout_directory:
                    activity.DirectoryFragment = new DirectoryFragment(activity);
                    fragment = activity.DirectoryFragment;
                    break;
                case Resource.Id.linearLayout_notification:
                    activity.NotificationFragment = new NotificationFragment(activity);
                    fragment = activity.NotificationFragment;
                    break;
                case Resource.Id.linearLayout_menu:
                    activity.MenuFragment = new MenuFragment(activity);
                    fragment = activity.MenuFragment;
                    break;
            }

            // Replace removes whatever the container holds, this error fragment included, and adds
            // the new tab fragment.
            var fragmentTransaction = activity.SupportFragmentManager.BeginTransaction();
            fragmentTransaction.Replace(Resource.Id.frameLayout_Container, fragment);
            fragmentTransaction.Commit();
        }
    }
}
