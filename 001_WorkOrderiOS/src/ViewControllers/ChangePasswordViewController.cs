using System;
using System.Threading.Tasks;
using System.Timers;
using Foundation;
using Microsoft.AppCenter.Analytics;
using UIKit;
using WorkOrder.Helpers;
using WorkOrder.iOS.Helpers;
using WorkOrder.Models;
using WorkOrder.Services;
using WorkOrder.ViewModel.ViewModels;

namespace WorkOrder.iOS.ViewControllers
{
    public partial class ChangePasswordViewController : BaseViewController
    {
        UIView noInternetView;
        UIView somethingWentWrongView;

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            ViewHelper.AdjustStatusBarSetting(ParentViewController);
            Analytics.TrackEvent("Screen ChangePasswordViewController");
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
        }

        void LoaderCancelButtonClick(object sender, EventArgs e)
        {
        }

        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);
        }

        /// <summary>
        /// The overlay is created once and reused. It goes into the parent controller's view at
        /// index 3, not into this controller's own view.
        /// </summary>
        void AddSomethingWentWrongView()
        {
            if (somethingWentWrongView == null)
            {
                somethingWentWrongView = new UIView(UIScreen.MainScreen.Bounds);
                var somethingWentWrongloader = NewLoaderManager.Create();
                var tryAgainButton = new UIButton();
                tryAgainButton.TouchUpInside += SomethingWentWrongTryAgainButtonClicked;
                tryAgainButton.AddBlurLoader(somethingWentWrongView, somethingWentWrongloader);
            }
            ParentViewController.View.InsertSubview(somethingWentWrongView, 3);
            NewLoaderManager.GifAnimation(somethingWentWrongView);
        }

        /// <summary>
        /// When offline, this waits 500 ms, then shows the no-internet overlay instead. When
        /// online, it removes this overlay and waits 2 s before returning.
        /// </summary>
        async void SomethingWentWrongTryAgainButtonClicked(object sender, EventArgs e)
        {
            if (InternetConnection.IsNetConnected() == false)
            {
                await Task.Delay(500);
                InvokeOnMainThread(AddNoInternetView);
            }
            else
            {
                NewLoaderManager.RemoveSubViewwWithLoader(somethingWentWrongView);
                await Task.Delay(2000);
            }
        }

        void AddNoInternetView()
        {
            if (noInternetView == null)
            {
                noInternetView = new UIView(UIScreen.MainScreen.Bounds);
                var nointernetview = NewLoaderManager.Create();
                var tryAgainButton = new UIButton();
                tryAgainButton.TouchUpInside += TryAgainButtonClicked;
                tryAgainButton.AddBlurLoader(noInternetView, nointernetview);
            }
            ParentViewController.View.InsertSubview(noInternetView, 3);
            NewLoaderManager.GifAnimation(noInternetView);
        }

        /// <summary>
        /// Each offline tap shows the overlay again after 500 ms, so it stays up until a tap finds
        /// a connection.
        /// </summary>
        async void TryAgainButtonClicked(object sender, EventArgs e)
        {
            if (InternetConnection.IsNetConnected() == false)
            {
                await Task.Delay(500);
                InvokeOnMainThread(AddNoInternetView);
            }
            else
            {
                NewLoaderManager.RemoveSubViewwWithLoader(noInternetView);
                await Task.Delay(2000);
            }
        }
    }
}
