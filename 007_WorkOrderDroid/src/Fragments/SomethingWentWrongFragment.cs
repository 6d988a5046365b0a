using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using WorkOrder.Droid.Activities;

namespace WorkOrder.Droid.Fragments
{
    /// <summary>
    /// Shown in a tab when the server fails; Try again reloads the tab.
    /// </summary>
    public class SomethingWentWrongFragment : AndroidX.Fragment.App.Fragment
    {
        WorkOrderActivity activity;
        Button tryAgainButton;

        public SomethingWentWrongFragment(WorkOrderActivity activity)
        {
            this.activity = activity;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.SomethingWentWrong, null);
            tryAgainButton = view.FindViewById<Button>(Resource.Id.SomethingWentWrongActivityTryAgainButton);
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            tryAgainButton.Click += TryAgainButton_Click;
        }

        public override void OnPause()
        {
            base.OnPause();

            tryAgainButton.Click -= TryAgainButton_Click;
        }

        async void TryAgainButton_Click(object sender, EventArgs e)
        {
            await NoInternetConnectionFragment.ReloadSelectedTab(activity);
        }
    }
}
