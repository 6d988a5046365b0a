using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using WorkOrder.Droid.Activities;
using WorkOrder.Droid.Adapters;
using WorkOrder.Helpers;
using WorkOrder.Models;
using AppX = AndroidX.AppCompat.App;

namespace WorkOrder.Droid.Fragments
{
    /// <summary>
    /// The work-order tab: the assigned-to-me and all pages under their tabs, built from the two
    /// lists the activity loaded last, and the action that adds a work order.
    /// </summary>
    public class WorkOrderActivityFragment : AndroidX.Fragment.App.Fragment
    {
        WorkOrderActivity activity;
        WorkOrderApiModel assignedToMeList;
        WorkOrderApiModel assignedToAllList;
        AndroidX.AppCompat.Widget.Toolbar toolbar;
        TabLayout tabLayout;
        ViewPager viewPager;
        Button addWorkOrderButton;
        WorkOrderViewPagerAdapter viewPagerAdapter;

        public WorkOrderActivityFragment(WorkOrderActivity activity, WorkOrderApiModel assignedToMeList, WorkOrderApiModel assignedToAllList)
        {
            this.activity = activity;
            this.assignedToMeList = assignedToMeList;
            this.assignedToAllList = assignedToAllList;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_work_order, null);
            toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar_workOrder);

            ((AppX.AppCompatActivity)activity).SetSupportActionBar(toolbar);

            ((AppX.AppCompatActivity)activity).SupportActionBar.SetDisplayShowTitleEnabled(false);

            tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabLayout_workOrder);
            viewPager = view.FindViewById<ViewPager>(Resource.Id.viewPager_workOrder);
            addWorkOrderButton = view.FindViewById<Button>(Resource.Id.button_addWorkOrder);

            // The pages live inside this tab, so their fragments belong to its own manager.
            viewPagerAdapter = new WorkOrderViewPagerAdapter(ChildFragmentManager);
            viewPagerAdapter.addFragment(new WorkOrderAssignedToMeFragment(activity, assignedToMeList, assignedToAllList), "Assigned to me");
            viewPagerAdapter.addFragment(new WorkOrderAssignedToAllFragment(activity, assignedToMeList, assignedToAllList), "All");
            viewPager.Adapter = viewPagerAdapter;
            tabLayout.SetupWithViewPager(viewPager);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            activity.Title = "Work Order";

            addWorkOrderButton.Click += AddWorkOrderButton_Click;
        }

        public override void OnPause()
        {
            base.OnPause();

            addWorkOrderButton.Click -= AddWorkOrderButton_Click;
        }

        /// <summary>
        /// Opens the screen that adds a work order.
        /// </summary>
        void AddWorkOrderButton_Click(object sender, EventArgs e)
        {
            // Taps arriving within 1000 ms of the previous one are ignored, so one screen opens.
            if (Utils.IsConcurrentClick(1000))
                return;

            activity.StartActivity(typeof(AddWorkOrderActivity));
        }
    }
}
