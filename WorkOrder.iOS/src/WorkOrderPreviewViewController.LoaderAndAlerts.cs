using System;
using UIKit;
using WorkOrder.iOS.ViewControllers;
using WorkOrder.iOS.Views;

namespace WorkOrder.iOS
{
    /// <summary>
    /// The preview's loader, its no-internet and something-went-wrong views, its alerts, and the
    /// detail of the work order once it is created.
    /// </summary>
    public partial class WorkOrderPreviewViewController
    {
        LoaderView loaderView;

        public WorkOrderPreviewViewController(IntPtr handle) : base(handle)
        {
        }

        public WorkOrderPreviewViewController()
        {
        }

        SomethingWentWrongView SomethingWentWrongView
        {
            get => somethingWentWrongView as SomethingWentWrongView;
            set => somethingWentWrongView = value;
        }

        NoInternetView NoInternetView
        {
            get => noInternetView as NoInternetView;
            set => noInternetView = value;
        }

        LoaderView LoaderView
        {
            get
            {
                if (loaderView == null)
                {
                    loaderView = new LoaderView();
                    View.AddSubview(loaderView);
                }
                return loaderView;
            }
        }

        void DisplayAlert(string title, string message, UIAlertAction action = null)
        {
            var alert = UIAlertController.Create(title, message, UIAlertControllerStyle.Alert);
            alert.AddAction(action ?? UIAlertAction.Create("OK", UIAlertActionStyle.Default, null));
            PresentViewController(alert, true, null);
        }

        void DisplayLoader()
        {
            LoaderView.Hidden = false;
            View.BringSubviewToFront(LoaderView);
        }

        void DisplayNoInternetView()
        {
            LoaderView.Hidden = true;
            NoInternetView.Hidden = false;
            View.BringSubviewToFront(NoInternetView);
        }

        void DisplaySomethingWentWrong()
        {
            LoaderView.Hidden = true;
            SomethingWentWrongView.Hidden = false;
            View.BringSubviewToFront(SomethingWentWrongView);
        }

        /// <summary>
        /// Opens the new work order's detail in place of the add screen and the preview.
        /// </summary>
        void OpenWorkOrderDetail(string workOrderId)
        {
            WorkOrderAddViewController.OpenCreatedWorkOrder(NavigationController, workOrderId);
        }
    }
}
