using Foundation;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading.Tasks;
using UIKit;
using WorkOrder.iOS.TableSource;
using WorkOrder.Models;
using WorkOrder.Services;
using WorkOrder.ViewControllers;

namespace WorkOrder.iOS.ViewControllers
{
	[Register("WorkOrderNotesViewController")]
	public class WorkOrderNotesViewController : BaseViewController
	{
		private UIView noInternetView;
		private UIView somethingWentWrongView;
		private object notesList;
		private int process = 0;
		private bool hasNotesList = false;
		private const int noteMaximumLimit = 200;
		private WorkOrderNotesTableSource workOrderNotesTableSource;
		private bool GetNoteListCall;
		private bool loaderCancelButtonClick;

		// USED TO HANDLE SPECIFIC ENTITY {IS LIKE WORKORDER OR DIRECTORY}
		public int EntityId { get; set; }
		// USED TO IDENTIFY WHETHER {EntityId} IS WORKORDER OR DIRECTORY
		public bool IsWorkOrderId { get; set; }

		public async override void ViewDidLoad()
		{
			base.ViewDidLoad();

			base.StartHookKeyboardManager();

			var backButtonGestureListener = new UITapGestureRecognizer((obj) =>
			{
				NoteTextView.SelectedRange = new NSRange(0, 0);
				NavigationController.PopViewController(true);
			});

			BackButtonContainerView.AddGestureRecognizer(backButtonGestureListener);
			workOrderNotesTableSource = new WorkOrderNotesTableSource(NotesTableView, this, EntityId);
			NotesTableView.Source = workOrderNotesTableSource;

			// NOTES COUNT
			if (IsWorkOrderId)
				CountLabel.Text = "0 / " + noteMaximumLimit;
			else
			{
				if (AppDelegate.SharedPreferences.GetIntData(Constants.Preference_DirectorySearchResultType) == SearchResultType.Person.GetHashCode())
				{
					if (AppDelegate.SharedPreferences.GetIntData(Constants.Preference_DirectoryPersonType) == PersonType.Contact.GetHashCode())
						CountLabel.Text = "0 / 200";
					else
						CountLabel.Text = "0 / 64000";
				}
				else if (AppDelegate.SharedPreferences.GetIntData(Constants.Preference_DirectorySearchResultType) == SearchResultType.Organization.GetHashCode())
					CountLabel.Text = "0 / 64000";
				else if (AppDelegate.SharedPreferences.GetIntData(Constants.Preference_DirectorySearchResultType) == SearchResultType.Pin.GetHashCode() || AppDelegate.SharedPreferences.GetIntData(Constants.Preference_DirectorySearchResultType) == SearchResultType.Count.GetHashCode())
					CountLabel.Text = "0 / 255";
			}

			base.ShowProgress("Getting notes...");

			ResetView();

			try
			{
				object response;

				if (IsWorkOrderId)
					response = await AppDelegate.WorkOrderManager.GetWorkOrderNotes(EntityId);
				else
				{
					var notesApiModel = new { Id = EntityId };
					response = await AppDelegate.DirectoryManager.GetNotesAsync(notesApiModel);
				}

				hasNotesList = true;
				base.HideProgress();

				#region GetWorkOrderNotes or GetDirectoryNotes

				if (IsWorkOrderId)
				{
					var workOrderNotesResult = (IRestResult<List<NoteApiModel>>)response;

					if (workOrderNotesResult.IsLoginRequired())
					{
						var loginSignupStoryboard = UIStoryboard.FromName("LoginSignupStoryboard", null);
						var loginViewController = loginSignupStoryboard.InstantiateViewController("LoginViewController");
						View.Window.RootViewController = loginViewController;
						return;
					}
					else if (workOrderNotesResult == null)
					{
						base.ShowOopsModal();
						AddSomethingWentWrongView();
					}
					else
					{
						if (workOrderNotesResult.IsError && workOrderNotesResult.ErrorType == RestErrorTypes.APIError)
						{
							base.ShowMessage("Oops!", workOrderNotesResult.ErrorMessage, UIImage.FromFile("sad.png"));

							NotesTableView.Hidden = true;
							base.AddEmptyView("No notes found for this work order.", false);
						}
						else if (workOrderNotesResult.IsError && workOrderNotesResult.ErrorType == RestErrorTypes.Exception || workOrderNotesResult.ErrorType == RestErrorTypes.None)
							ShowErrorMessage();
						else
						{
							notesList = workOrderNotesResult.Data;
							workOrderNotesTableSource.WorkOrderNotesList = workOrderNotesResult.Data;
							NotesTableView.Source = workOrderNotesTableSource;
							NotesTableView.ReloadData();

							if (workOrderNotesResult.Data.Count == 0)
							{
								NotesTableView.Hidden = true;
								base.AddEmptyView("No notes found for this work order.", false);
							}
						}
					}
				}
				else
				{
					var directoryNotesResult = (IRestResult<List<DirectoryGetNotesModel>>)response;

					if (directoryNotesResult.IsLoginRequired())
					{
						var loginSignupStoryboard = UIStoryboard.FromName("LoginSignupStoryboard", null);
						var loginViewController = loginSignupStoryboard.InstantiateViewController("LoginViewController");
						View.Window.RootViewController = loginViewController;
						return;
					}
					else if (directoryNotesResult == null)
					{
						base.ShowOopsModal();
						AddSomethingWentWrongView();
					}
					else
					{
						if (directoryNotesResult.IsError && directoryNotesResult.ErrorType == RestErrorTypes.APIError)
						{
							base.ShowMessage("Oops!", directoryNotesResult.ErrorMessage, UIImage.FromFile("sad.png"));

							NotesTableView.Hidden = true;
							base.AddEmptyView("No notes found for this directory entity.", false);
						}
						else if (directoryNotesResult.IsError && directoryNotesResult.ErrorType == RestErrorTypes.Exception || directoryNotesResult.ErrorType == RestErrorTypes.None)
							ShowErrorMessage();
						else
						{
							notesList = directoryNotesResult.Data;
							workOrderNotesTableSource.DirectoryNotesList = directoryNotesResult.Data;
							NotesTableView.Source = workOrderNotesTableSource;
							NotesTableView.ReloadData();

							if (directoryNotesResult.Data.Count == 0)
							{
								NotesTableView.Hidden = true;
								base.AddEmptyView("No notes found for this directory entity.", false);
							}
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

				Utils.Logger.Log("SearchWorkOrdersViewController / GetWorkOrderNotes()", ex.Message, ex.StackTrace);
			}
		}

		private void AddNoInternetView()
		{
			BackButtonContainerView.Hidden = true;
			TitleDark.Text = "OFF-LINE";

			var noInternet = NSBundle.MainBundle.LoadNib("NoInternetView", null, null).GetItem<NoInternetView>(0);
			noInternetView = noInternet;
			noInternetView.Frame = Utils.GetModifiedFrame(noInternetView, null, null, View.Frame.Width, View.Frame.Height);
			noInternet.TryAgainButton.TouchUpInside += TryAgainButtonClicked;
			NotesTableView.Hidden = true;
			View.AddSubview(noInternetView);

			View.SendSubviewToBack(noInternetView);
		}

		private async void TryAgainButtonClicked(object sender, EventArgs e)
		{
			ResetView();
			base.ShowProgress("Getting messages...");

			var response = await AppDelegate.WorkOrderManager.GetWorkOrderNotes(EntityId);

			base.HideProgress(() =>
			{
				if (!response.IsLoginRequired())
				{
					noInternetView.RemoveFromSuperview();
					BackButtonContainerView.Hidden = false;
					TitleDark.Text = "NOTES";
					NotesTableView.Hidden = false;
				}
			});
		}

		public override async void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);

			if (hasNotesList && notesList is List<NoteApiModel>)
			{
				var notes = notesList as List<NoteApiModel>;

				NSIndexPath indexPath = NSIndexPath.Create(0, notes.Count - 1);
				UITableViewScrollPosition scrollPos = UITableViewScrollPosition.Top;

				if (notes.Count > 0)
				{
					NotesTableView.ScrollEnabled = true;

					while (!workOrderNotesTableSource.IsLoaded)
						await Task.Delay(500);

					NotesTableView.ScrollToRow(indexPath, scrollPos, true);
				}
			}
		}

		private void TextChangedEvent(NSNotification notifcation)
		{
			var length = NoteTextView.Text.Length;

			if (length == 200)
				NoteTextView.ResignFirstResponder();

			CountLabel.Text = length + " / " + noteMaximumLimit;
		}

		[Action("AddNoteBtn_TouchedUp:")]
		[GeneratedCode("iOS Designer", "1.0")]
		void AddNoteBtn_TouchedUp(UIButton sender)
		{
			NoteTextView.ShouldChangeText = (textView, nsRange, text) =>
			{
				var newLength = (NoteTextView.Text.Length - nsRange.Length) + text.Length;

				if (newLength > noteMaximumLimit)
					CountLabel.Text = "{0}/{1}".FormatWith(noteMaximumLimit, noteMaximumLimit);
				else
					CountLabel.Text = "{0}/{1}".FormatWith(newLength, noteMaximumLimit);

				return !(newLength > noteMaximumLimit);
			};

			NoteTextView.BecomeFirstResponder();

			CustomAlertView newNoteAlert = new CustomAlertView("NEW NOTE", "NOTE", "TRANSLATED", "ADD", "CANCEL", false, NoteTextView, () =>
			   {
				   var newLength = NoteTextView.Text.Length;

				   if (newLength >= noteMaximumLimit)
					   CountLabel.Text = "{0}/{1}".FormatWith(noteMaximumLimit, noteMaximumLimit);
				   else
					   CountLabel.Text = "{0}/{1}".FormatWith(newLength, noteMaximumLimit);

				   NoteTextView.ResignFirstResponder();
				   NoteTextView.ShouldChangeText = null;
			   });

			newNoteAlert.Cancel_Action = new Action(async () =>
			{
				NoteTextView.SelectedRange = new NSRange(0, 0);
				NoteTextView.ShouldChangeText = null;

				// CancelButton ACTION MAY BE CALLED MORE THAN ONCE
				if (loaderCancelButtonClick)
					return;

				// ACTION CALLED ONLY ONCE
				loaderCancelButtonClick = true;

				// OPEN A WORKING LOADER
				ShowProgress("Cancelling request ...");

				// CANCEL TOKEN ASYNC OPERATIONS
				CancellationTokenSource.Cancel(true);

				// CLOSE THE WORKING LOADER
				HideProgress(() =>
				{
					var deviceLocationSettingsMenuModal = new WorkOrder.iOS.Menu.DeviceLocationSettingsMenu(AppMenuPresentationContainerView, Mode.CancelPostNote, "Cancelled", "Your note was successfully cancelled.", null);
					LocationSettingsGestureRecognizer.AddTarget((obj) => WorkOrder.iOS.Utils.PresentationMenu(this, deviceLocationSettingsMenuModal, 0));
					LocationSettingsGestureRecognizer.CancelsTouchesInView = true;
				});
			});

			newNoteAlert.OK_Action = new Action(async () =>
			{
				if (NoteTextView.Text == "")
					return;

				NoteTextView.ShouldChangeText = null;
				NoteTextView.ResignFirstResponder();

				if (GetNoteListCall)
					AppDelegate.WorkOrderManager.cancellationTokenSource.Cancel();

				ShowProgress("Posting Note ...");

				try
				{
					if (IsWorkOrderId)
					{
						// ADD WORKORDER NOTE
						var addNoteApiModel = new
						{
							WorkorderId = EntityId,
							NoteEvent = NoteTextView.Text,
							Note = AppDelegate.SharedPreferences.GetStringData(Constants.Preference_Note)
						};
						var response = await AppDelegate.WorkOrderManager.AddNoteAsync(addNoteApiModel);

						if (response.IsLoginRequired())
						{
							var loginSignupStoryboard = UIStoryboard.FromName("LoginSignupStoryboard", null);
							var loginViewController = loginSignupStoryboard.InstantiateViewController("LoginViewController");
							View.Window.RootViewController = loginViewController;
							NoteTextView.Text = "";

							return;
						}
						else if (response == null)
						{
							HideProgress();
							ShowErrorMessage();

							NoteTextView.Text = "";
						}
						else
						{
							if (response.IsError && response.ErrorType == RestErrorTypes.APIError)
							{
								HideProgress(() =>
								{
									ShowMessage("Oops!", response.ErrorMessage, UIImage.FromFile("sad.png"));
								});

								NoteTextView.Text = "";
								NotesTableView.Hidden = true;
								base.AddEmptyView("No notes found for this work order.", false);
							}
							else if (response.IsError && response.ErrorType == RestErrorTypes.Exception || response.ErrorType == RestErrorTypes.None)
							{
								HideProgress();
								ShowErrorMessage();

								NoteTextView.Text = "";
							}
							else
							{
								GetNoteListCall = true;

								// FETCH UPDATED NOTES LIST
								var NoteListResponse = await AppDelegate.WorkOrderManager.GetWorkOrderNotes(EntityId);
								if (NoteListResponse.IsLoginRequired())
								{
									var loginSignupStoryboard = UIStoryboard.FromName("LoginSignupStoryboard", null);
									var loginViewController = loginSignupStoryboard.InstantiateViewController("LoginViewController");
									View.Window.RootViewController = loginViewController;
									return;
								}
								else if (NoteListResponse == null)
								{
									return;
								}
								else
								{
									if (NoteListResponse.IsError && NoteListResponse.ErrorType == RestErrorTypes.APIError)
									{
										return;
									}
									else if (NoteListResponse.IsError && NoteListResponse.ErrorType == RestErrorTypes.Exception || NoteListResponse.ErrorType == RestErrorTypes.None)
									{
										return;
									}
									else
									{
										// TO REMOVE THE NO-NOTES VIEW
										BackButtonContainerView.Hidden = false;
										TitleDark.Text = "NOTES";
										ResetView();

										notesList = NoteListResponse.Data;
										workOrderNotesTableSource.WorkOrderNotesList = NoteListResponse.Data;
										NotesTableView.Source = workOrderNotesTableSource;
										NotesTableView.ReloadData();
										NotesTableView.Hidden = false;

										HideProgress(() =>
										{
											NoteTextView.Text = "";
											notesList = NoteListResponse.Data;
											workOrderNotesTableSource.WorkOrderNotesList = NoteListResponse.Data;
											NotesTableView.Source = workOrderNotesTableSource;
											NotesTableView.ReloadData();

											var deviceLocationSettingsMenuModal = new WorkOrder.iOS.Menu.DeviceLocationSettingsMenu(AppMenuPresentationContainerView, Mode.WorkOrderPostNote, "Thank you", "Your note was successfully posted.", null);
											LocationSettingsGestureRecognizer.AddTarget((obj) => WorkOrder.iOS.Utils.PresentationMenu(this, deviceLocationSettingsMenuModal, 0));
											LocationSettingsGestureRecognizer.CancelsTouchesInView = true;
											CountLabel.Text = "0/" + noteMaximumLimit;
										});
									}
								}
							}
						}
					}
					else
					{
						// ADD DIRECTORY NOTE
						var addNoteApiModel = new
						{
							Id = EntityId,
							NoteMessage = NoteTextView.Text
						};
						var response = await AppDelegate.DirectoryManager.AddNoteAsync(addNoteApiModel);

						if (response.IsLoginRequired())
						{
							var loginSignupStoryboard = UIStoryboard.FromName("LoginSignupStoryboard", null);
							var loginViewController = loginSignupStoryboard.InstantiateViewController("LoginViewController");
							View.Window.RootViewController = loginViewController;
							NoteTextView.Text = "";

							return;
						}
						else if (response == null)
						{
							HideProgress();
							ShowErrorMessage();

							NoteTextView.Text = "";
						}
						else
						{
							if (response.IsError && response.ErrorType == RestErrorTypes.APIError)
							{
								HideProgress(() =>
								{
									ShowMessage("Oops!", response.ErrorMessage, UIImage.FromFile("sad.png"));
								});

								NoteTextView.Text = "";
								NotesTableView.Hidden = true;
								base.AddEmptyView("No notes found for this work order.", false);
							}
							else if (response.IsError && response.ErrorType == RestErrorTypes.Exception || response.ErrorType == RestErrorTypes.None)
							{
								HideProgress();
								ShowErrorMessage();

								NoteTextView.Text = "";
							}
							else
							{
								GetNoteListCall = true;

								// FETCH UPDATED NOTES LIST
								var NoteListResponse = await AppDelegate.DirectoryManager.GetNotesAsync(addNoteApiModel);
								if (NoteListResponse.IsLoginRequired())
								{
									var loginSignupStoryboard = UIStoryboard.FromName("LoginSignupStoryboard", null);
									var loginViewController = loginSignupStoryboard.InstantiateViewController("LoginViewController");
									View.Window.RootViewController = loginViewController;
									return;
								}
								else if (NoteListResponse == null)
								{
									return;
								}
								else
								{
									if (NoteListResponse.IsError && NoteListResponse.ErrorType == RestErrorTypes.APIError)
									{
										return;
									}
									else if (NoteListResponse.IsError && NoteListResponse.ErrorType == RestErrorTypes.Exception || NoteListResponse.ErrorType == RestErrorTypes.None)
									{
										return;
									}
									else
									{
										// TO REMOVE THE NO-NOTES VIEW
										BackButtonContainerView.Hidden = false;
										TitleDark.Text = "NOTES";
										ResetView();
										NotesTableView.Hidden = false;

										notesList = NoteListResponse.Data;
										workOrderNotesTableSource.DirectoryNotesList = NoteListResponse.Data;
										NotesTableView.Source = workOrderNotesTableSource;
										NotesTableView.ReloadData();

										HideProgress(() =>
										{
											NoteTextView.Text = "";
											notesList = NoteListResponse.Data;
											workOrderNotesTableSource.DirectoryNotesList = NoteListResponse.Data;
											NotesTableView.Source = workOrderNotesTableSource;
											NotesTableView.ReloadData();

											var deviceLocationSettingsMenuModal = new WorkOrder.iOS.Menu.DeviceLocationSettingsMenu(AppMenuPresentationContainerView, Mode.WorkOrderPostNote, "Thank you", "Your note was successfully posted.", null);
											LocationSettingsGestureRecognizer.AddTarget((obj) => WorkOrder.iOS.Utils.PresentationMenu(this, deviceLocationSettingsMenuModal, 0));
											LocationSettingsGestureRecognizer.CancelsTouchesInView = true;
											CountLabel.Text = "0/" + noteMaximumLimit;
										});
									}
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					HideProgress(() =>
					{
						ShowErrorMessage();
						NoteTextView.Text = "";
					});
					Utils.Logger.Log("WorkOrderNotesViewController / newNoteAlert() / OK_Action()", ex.Message, ex.StackTrace);
				}
			});

			newNoteAlert.Show();
		}

		[Action("BackButton_TouchedUp:")]
		[GeneratedCode("iOS Designer", "1.0")]
		void BackButton_TouchedUp(UIButton sender)
		{
			NoteTextView.SelectedRange = new NSRange(0, 0);
			NavigationController.PopViewController(true);
		}

		private void LoaderCancelButtonClick(object sender, EventArgs e)
		{
			CancellationTokenSource.Cancel();
		}

		private void AddSomethingWentWrongView()
		{
			BackButtonContainerView.Hidden = false;
			NotesTableView.Hidden = true;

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
			base.ShowProgress("Getting messages...");

			try
			{
				object response;

				if (IsWorkOrderId)
					response = await AppDelegate.WorkOrderManager.GetWorkOrderNotes(EntityId);
				else
				{
					var notesApiModel = new { Id = EntityId };
					response = await AppDelegate.DirectoryManager.GetNotesAsync(notesApiModel);
				}

				HideProgress();

				#region GetWorkOrderNotes or GetDirectoryNotes

				if (IsWorkOrderId)
				{
					var workOrderNotesResult = (IRestResult<List<NoteApiModel>>)response;

					if (workOrderNotesResult.IsLoginRequired())
					{
						var loginSignupStoryboard = UIStoryboard.FromName("LoginSignupStoryboard", null);
						var loginViewController = loginSignupStoryboard.InstantiateViewController("LoginViewController");
						View.Window.RootViewController = loginViewController;
					}
					else if (workOrderNotesResult == null)
					{
						somethingWentWrongView.RemoveFromSuperview();
						ShowErrorMessage();
					}
					else
					{
						if (workOrderNotesResult.IsError && workOrderNotesResult.ErrorType == RestErrorTypes.APIError)
						{
							ShowMessage("Oops!", workOrderNotesResult.ErrorMessage, UIImage.FromFile("sad.png"));
							somethingWentWrongView.RemoveFromSuperview();
							BackButtonContainerView.Hidden = false;
							NotesTableView.Hidden = true;
							AddEmptyView("No notes found for this work order.", false);
						}
						else if (workOrderNotesResult.IsError && workOrderNotesResult.ErrorType == RestErrorTypes.Exception || workOrderNotesResult.ErrorType == RestErrorTypes.None)
						{
							somethingWentWrongView.RemoveFromSuperview();
							ShowErrorMessage();
						}
						else
						{
							notesList = workOrderNotesResult.Data;
							workOrderNotesTableSource.WorkOrderNotesList = workOrderNotesResult.Data;
							NotesTableView.Source = workOrderNotesTableSource;

							somethingWentWrongView.RemoveFromSuperview();

							BackButtonContainerView.Hidden = false;
							TitleDark.Text = "NOTES";
							NotesTableView.Hidden = false;

							NotesTableView.ReloadData();

							if (workOrderNotesResult.Data.Count == 0)
							{
								NotesTableView.Hidden = true;
								base.AddEmptyView("No notes found for this work order.", false);
							}
						}
					}
				}
				else
				{
					var directoryNotesResult = (IRestResult<List<DirectoryGetNotesModel>>)response;

					if (directoryNotesResult.IsLoginRequired())
					{
						var loginSignupStoryboard = UIStoryboard.FromName("LoginSignupStoryboard", null);
						var loginViewController = loginSignupStoryboard.InstantiateViewController("LoginViewController");
						View.Window.RootViewController = loginViewController;
					}
					else if (directoryNotesResult == null)
					{
						somethingWentWrongView.RemoveFromSuperview();
						ShowErrorMessage();
					}
					else
					{
						if (directoryNotesResult.IsError && directoryNotesResult.ErrorType == RestErrorTypes.APIError)
						{
							ShowMessage("Oops!", directoryNotesResult.ErrorMessage, UIImage.FromFile("sad.png"));
							somethingWentWrongView.RemoveFromSuperview();
							BackButtonContainerView.Hidden = false;
							NotesTableView.Hidden = true;
							AddEmptyView("No notes found for this directory entity.", false);
						}
						else if (directoryNotesResult.IsError && directoryNotesResult.ErrorType == RestErrorTypes.Exception || directoryNotesResult.ErrorType == RestErrorTypes.None)
						{
							somethingWentWrongView.RemoveFromSuperview();
							ShowErrorMessage();
						}
						else
						{
							notesList = directoryNotesResult.Data;
							workOrderNotesTableSource.DirectoryNotesList = directoryNotesResult.Data;
							NotesTableView.Source = workOrderNotesTableSource;

							somethingWentWrongView.RemoveFromSuperview();

							BackButtonContainerView.Hidden = false;
							TitleDark.Text = "NOTES";
							NotesTableView.Hidden = false;

							NotesTableView.ReloadData();

							if (directoryNotesResult.Data.Count == 0)
							{
								NotesTableView.Hidden = true;
								base.AddEmptyView("No notes found for this directory entity.", false);
							}
						}
					}
				}
				#endregion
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
		UILabel CountLabel { get; set; }

		[Outlet]
		[GeneratedCode("iOS Designer", "1.0")]
		UITableView NotesTableView { get; set; }

		[Outlet]
		[GeneratedCode("iOS Designer", "1.0")]
		UITextView NoteTextView { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (CountLabel != null)
			{
				CountLabel.Dispose();
				CountLabel = null;
			}

			if (NotesTableView != null)
			{
				NotesTableView.Dispose();
				NotesTableView = null;
			}

			if (NoteTextView != null)
			{
				NoteTextView.Dispose();
				NoteTextView = null;
			}
		}
	}
}
