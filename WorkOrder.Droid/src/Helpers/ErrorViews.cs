/*
 * A screen shows either its content or one of two included error layouts by switching their
 * visibility. The constructor finds both layouts and their Try again buttons through the activity.
 * Attach and Detach add and remove one shared click handler on both buttons. That handler awaits
 * the load delegate and leaves all visibility to it, so load decides whether ShowContent or an
 * error view comes next.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;

namespace WorkOrder.Droid.Helpers
{
    /// <summary>
    /// A screen's included no-internet and something-went-wrong views: either one stands in place
    /// of the screen's content, and its Try again button loads the screen again.
    /// </summary>
    public class ErrorViews
    {
        private readonly View content;
        private readonly Func<Task> load;
        private readonly View NoInternetConnectionIncludedLayout;
        private readonly Button NoInternetTryAgainButton;
        private readonly View SomethingWentWrongIncludedLayout;
        private readonly Button SomethingWentWrongTryAgainButton;

        /// <summary>
        /// The activity's layout must already be set and hold both included layouts, because their
        /// buttons are looked up through them here.
        /// </summary>
        public ErrorViews(Activity activity, View content, Func<Task> load)
        {
            this.content = content;
            this.load = load;
            NoInternetConnectionIncludedLayout = activity.FindViewById<View>(Resource.Id.NoInternetConnectionIncludedLayout);
            NoInternetTryAgainButton = NoInternetConnectionIncludedLayout.FindViewById<Button>(Resource.Id.NoInternetTryAgainButton);
            SomethingWentWrongIncludedLayout = activity.FindViewById<View>(Resource.Id.SomethingWentWrongIncludedLayout);
            SomethingWentWrongTryAgainButton = SomethingWentWrongIncludedLayout.FindViewById<Button>(Resource.Id.SomethingWentWrongTryAgainButton);
        }

        /// <summary>
        /// Attach and Detach are meant to be called in pairs. Calling Attach twice adds the handler
        /// twice, and one tap would then run load twice.
        /// </summary>
        public void Attach()
        {
            NoInternetTryAgainButton.Click += TryAgainButton_Click;
            SomethingWentWrongTryAgainButton.Click += TryAgainButton_Click;
        }

        public void Detach()
        {
            NoInternetTryAgainButton.Click -= TryAgainButton_Click;
            SomethingWentWrongTryAgainButton.Click -= TryAgainButton_Click;
        }

        public void ShowNoInternetConnection()
        {
            ShowErrorView(NoInternetConnectionIncludedLayout);
        }

        public void ShowSomethingWentWrong()
        {
            ShowErrorView(SomethingWentWrongIncludedLayout);
        }

        public void ShowContent()
        {
            NoInternetConnectionIncludedLayout.Visibility = ViewStates.Gone;
            SomethingWentWrongIncludedLayout.Visibility = ViewStates.Gone;
            content.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// The other error view keeps its visibility. ShowContent is the only method that hides
        /// both.
        /// </summary>
        private void ShowErrorView(View errorView)
        {
            errorView.Visibility = ViewStates.Visible;
            content.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Nothing is hidden before load runs, so the error view stays on screen until load changes
        /// it.
        /// </summary>
        private async void TryAgainButton_Click(object sender, EventArgs e)
        {
            await load();
        }
    }
}
