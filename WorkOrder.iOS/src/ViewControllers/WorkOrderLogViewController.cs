using Foundation;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using WorkOrder.iOS.TableSource;
using WorkOrder.Services;
using WorkOrder.ViewControllers;

namespace WorkOrder.iOS.ViewControllers
{
	[Register("WorkOrderLogViewController")]
	public class WorkOrderLogViewController : BaseViewController
	{
		private UIView noInternetView;
		private UIView somethingWentWrongView;
		private List<WorkOrder.Models.CompleteActivityLogItem> ActivityLogList;
		private int process = 0;

		public int WorkOrderId { get; set; }

		public async override void ViewDidLoad()
		{
			base.ViewDidLoad();

			base.RegisterForKeyboardNotifications();

			var backButtonGestureListener = new UITapGestureRecognizer((obj) =>
			{
				NavigationController.PopViewController(true);
			});

			BackButtonContainerView.AddGestureRecognizer(backButtonGestureListener);

			var tableSource = new WorkOrderLogTableSource(LogTableView, this, WorkOrderId);
			LogTableView.Source = tableSource;

			base.ShowProgress("Getting log...");

			ResetView();

			try
			{
				var response = await AppDelegate.WorkOrderManager.GetWorkOrderActivityLog(WorkOrderId);

				base.HideProgress();

				#region GetWorkOrderLog

				if (response.IsLoginRequired())
				{
					var loginSignupStoryboard = UIStoryboard.FromName("LoginSignupStoryboard", null);
					var loginViewController = loginSignupStoryboard.InstantiateViewController("LoginViewController");
					View.Window.RootViewController = loginViewController;
					return;
				}
				else if (response == null)
				{
					base.ShowErrorMessage();
					AddSomethingWentWrongView();
				}
				else
				{
					if (!response.IsSuccess && response.ErrorType == RestErrorTypes.APIError)
					{
						base.ShowMessage("Oops!", response.Message, UIImage.FromFile("sad.png"));
						LogTableView.Hidden = true;
						base.AddEmptyView("No logs found for this work order.", false);
					}
					else if (!response.IsSuccess && (response.ErrorType == RestErrorTypes.Exception || response.ErrorType == RestErrorTypes.None))
						ShowErrorMessage();
					else
					{
						response.Data.Reverse();
						tableSource.WorkOrderActivityLogs = response.Data;
						LogTableView.Source = tableSource;
						LogTableView.ReloadData();

						if (response.Data.Count == 0)
						{
							LogTableView.Hidden = true;
							base.AddEmptyView("No logs found for this work order.", false);
						}
					}
				}
				#endregion
			}
			catch (Exception ex)
			{
				if (process == 0)
				{
					HideProgress();
					ShowErrorMessage();
				}

				Utils.Logger.Log("SearchWorkOrdersViewController / FetchWorkOrderList()", ex.Message, ex.StackTrace);
			}
		}

		private void LoaderCancelButtonClick(object sender, EventArgs e)
		{
			CancellationTokenSource?.Cancel();
		}

		private void AddNoInternetView()
		{
			BackButtonContainerView.Hidden = true;
			TitleDark.Text = "OFF-LINE";

			var noInternet = NSBundle.MainBundle.LoadNib("NoInternetView", null, null).GetItem<NoInternetView>(0);
			noInternetView = noInternet;
			noInternetView.Frame = Utils.GetModifiedFrame(noInternetView, null, null, View.Frame.Width, View.Frame.Height);
			noInternet.TryAgainButton.TouchUpInside += TryAgainButtonClicked;
			LogTableView.Hidden = true;
			View.AddSubview(noInternetView);

			View.SendSubviewToBack(noInternetView);
		}

		private async void TryAgainButtonClicked(object sender, EventArgs e)
		{
			ResetView();
			base.ShowProgress("Getting messages...");

			var response = await AppDelegate.WorkOrderManager.GetWorkOrderActivityLog(WorkOrderId);

			base.HideProgress(() =>
			{
				if (!response.IsLoginRequired())
				{
					noInternetView.RemoveFromSuperview();
					BackButtonContainerView.Hidden = false;
					TitleDark.Text = "WORK ORDER ACTIVITY LOG";
					LogTableView.Hidden = false;
				}
			});
		}

		private void AddSomethingWentWrongView()
		{
			BackButtonContainerView.Hidden = false;
			LogTableView.Hidden = true;

			var somethingWentWrong = NSBundle.MainBundle.LoadNib("NoInternetView", null, null).GetItem<NoInternetView>(0);
			somethingWentWrongView = somethingWentWrong;
			somethingWentWrongView.Frame = Utils.GetModifiedFrame(somethingWentWrongView, null, null, View.Frame.Width, View.Frame.Height);
			somethingWentWrong.Image.Image = UIImage.FromFile("something.png");
			somethingWentWrong.Label.Text = "Something went wrong ..";
			somethingWentWrong.TryAgainButton.TouchUpInside += SomethingWentWrongTryAgainButtonClicked;

			View.AddSubview(somethingWentWrongView);
			View.SendSubviewToBack(somethingWentWrongView);
		}

		private async void SomethingWentWrongTryAgainButtonClicked(object sender, EventArgs e)
		{
			ResetView();
			ShowProgress("Getting messages...");

			try
			{
				var response = await AppDelegate.WorkOrderManager.GetWorkOrderActivityLog(WorkOrderId);
				HideProgress();

				if (response.IsLoginRequired())
				{
					var loginSignupStoryboard = UIStoryboard.FromName("LoginSignupStoryboard", null);
					var loginViewController = loginSignupStoryboard.InstantiateViewController("LoginViewController");
					View.Window.RootViewController = loginViewController;
				}
				else if (response == null)
				{
					somethingWentWrongView.RemoveFromSuperview();
					ShowErrorMessage();
				}
				else
				{
					if (!response.IsSuccess && response.ErrorType == RestErrorTypes.APIError)
					{
						ShowMessage("Oops!", response.Message, UIImage.FromFile("sad.png"));
						somethingWentWrongView.RemoveFromSuperview();
						BackButtonContainerView.Hidden = false;
						LogTableView.Hidden = true;
						AddEmptyView("No logs found for this work order.", false);
					}
					else if (!response.IsSuccess && (response.ErrorType == RestErrorTypes.Exception || response.ErrorType == RestErrorTypes.None))
					{
						somethingWentWrongView.RemoveFromSuperview();
						ShowErrorMessage();
					}
					else
					{
						var tableSource = new WorkOrderLogTableSource(LogTableView, this, WorkOrderId);
						LogTableView.Source = tableSource;

						somethingWentWrongView.RemoveFromSuperview();

						BackButtonContainerView.Hidden = false;
						TitleDark.Text = "WORK ORDER ACTIVITY LOG";
						LogTableView.Hidden = false;

						tableSource.WorkOrderActivityLogs = response.Data;
						LogTableView.Source = tableSource;
						LogTableView.ReloadData();

						if (response.Data.Count == 0)
						{
							LogTableView.Hidden = true;
							base.AddEmptyView("No logs found for this work order.", false);
						}
					}
				}
			}
			catch (Exception ex)
			{
				HideProgress();
				ShowErrorMessage();
				Utils.Logger.Log("SearchWorkOrdersViewController / SomethingWentWrongTryAgainButtonClicked()", ex.Message, ex.StackTrace);
			}
		}

		[Outlet]
		[GeneratedCode("iOS Designer", "1.0")]
		UITableView LogTableView { get; set; }

		[Action("BackButton_TouchedUp:")]
		[GeneratedCode("iOS Designer", "1.0")]
		void BackButton_TouchedUp(UIButton sender)
		{
			NavigationController.PopViewController(true);
		}

		void ReleaseDesignerOutlets()
		{
			if (LogTableView != null)
			{
				LogTableView.Dispose();
				LogTableView = null;
			}
		}
	}
}
