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

			base.RegisterForKeyboardNotifications();

			var backButtonGestureListener = new UITapGestureRecognizer((obj) =>
			{
				NoteTextView.SelectedRange = new NSRange(0, 0);
				NavigationController.PopViewController(true);
			});

			BackButtonContainerView.AddGestureRecognizer(backButtonGestureListener);
			workOrderNotesTableSource = new WorkOrderNotesTableSource(null, this);
			NotesTableView.Source = workOrderNotesTableSource;

			// NOTES COUNT
			if (IsWorkOrderId)
				CountLabel.Text = "0 / " + noteMaximumLimit;
			else
				CountLabel.Text = "0 / " + noteMaximumLimit;

			base.ShowProgress("Getting notes...");

			ResetView();

			try
			{
				object response;

				if (IsWorkOrderId)
					response = await AppDelegate.WorkOrderManager.GetWorkOrderNotes(EntityId);
				else
				{
					response = await AppDelegate.DirectoryManager.GetVendorNotesList(EntityId);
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
						base.ShowErrorMessage();
						AddSomethingWentWrongView();
					}
					else
					{
						if (!workOrderNotesResult.IsSuccess && workOrderNotesResult.ErrorType == RestErrorTypes.APIError)
						{
							base.ShowMessage("Oops!", workOrderNotesResult.Message, UIImage.FromFile("sad.png"));

							NotesTableView.Hidden = true;
							base.AddEmptyView("No notes found for this work order.", false);
						}
						else if (!workOrderNotesResult.IsSuccess && (workOrderNotesResult.ErrorType == RestErrorTypes.Exception || workOrderNotesResult.ErrorType == RestErrorTypes.None))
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
						base.ShowErrorMessage();
						AddSomethingWentWrongView();
					}
					else
					{
						if (!directoryNotesResult.IsSuccess && directoryNotesResult.ErrorType == RestErrorTypes.APIError)
						{
							base.ShowMessage("Oops!", directoryNotesResult.Message, UIImage.FromFile("sad.png"));

							NotesTableView.Hidden = true;
							base.AddEmptyView("No notes found for this directory entity.", false);
						}
						else if (!directoryNotesResult.IsSuccess && (directoryNotesResult.ErrorType == RestErrorTypes.Exception || directoryNotesResult.ErrorType == RestErrorTypes.None))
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

			if (isBack)
			{
				isBack = false;
				await ReloadNotesAsync();
			}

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
				CancellationTokenSource?.Cancel(true);

				// CLOSE THE WORKING LOADER
				HideProgress(() =>
				{
					ShowMessage("Cancelled", "Your note was successfully cancelled.", null);
				});
			});

			newNoteAlert.OK_Action = new Action(async () =>
			{
				if (NoteTextView.Text == "")
					return;

				NoteTextView.ShouldChangeText = null;
				NoteTextView.ResignFirstResponder();

				if (GetNoteListCall)
					CancellationTokenSource?.Cancel();

				ShowProgress("Posting Note ...");

				try
				{
					if (IsWorkOrderId)
					{
						// ADD WORKORDER NOTE
						var response = await AppDelegate.WorkOrderManager.AddWorkOrderNote(EntityId, NoteTextView.Text);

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
							if (!response.IsSuccess && response.ErrorType == RestErrorTypes.APIError)
							{
								HideProgress(() =>
								{
									ShowMessage("Oops!", response.Message, UIImage.FromFile("sad.png"));
								});

								NoteTextView.Text = "";
								NotesTableView.Hidden = true;
								base.AddEmptyView("No notes found for this work order.", false);
							}
							else if (!response.IsSuccess && (response.ErrorType == RestErrorTypes.Exception || response.ErrorType == RestErrorTypes.None))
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
									if (!NoteListResponse.IsSuccess && NoteListResponse.ErrorType == RestErrorTypes.APIError)
									{
										return;
									}
									else if (!NoteListResponse.IsSuccess && (NoteListResponse.ErrorType == RestErrorTypes.Exception || NoteListResponse.ErrorType == RestErrorTypes.None))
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

											ShowMessage("Thank you", "Your note was successfully posted.", null);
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
						var response = await AppDelegate.DirectoryManager.AddVendorNote(EntityId, NoteTextView.Text);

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
							if (!response.IsSuccess && response.ErrorType == RestErrorTypes.APIError)
							{
								HideProgress(() =>
								{
									ShowMessage("Oops!", response.Message, UIImage.FromFile("sad.png"));
								});

								NoteTextView.Text = "";
								NotesTableView.Hidden = true;
								base.AddEmptyView("No notes found for this work order.", false);
							}
							else if (!response.IsSuccess && (response.ErrorType == RestErrorTypes.Exception || response.ErrorType == RestErrorTypes.None))
							{
								HideProgress();
								ShowErrorMessage();

								NoteTextView.Text = "";
							}
							else
							{
								GetNoteListCall = true;

								// FETCH UPDATED NOTES LIST
								var NoteListResponse = await AppDelegate.DirectoryManager.GetVendorNotesList(EntityId);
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
									if (!NoteListResponse.IsSuccess && NoteListResponse.ErrorType == RestErrorTypes.APIError)
									{
										return;
									}
									else if (!NoteListResponse.IsSuccess && (NoteListResponse.ErrorType == RestErrorTypes.Exception || NoteListResponse.ErrorType == RestErrorTypes.None))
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

											ShowMessage("Thank you", "Your note was successfully posted.", null);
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

		/// <summary>
		/// Set when the note editor is opened; the notes are fetched again on coming back.
		/// </summary>
		bool isBack;

		/// <summary>
		/// Opens the note in the note editor.
		/// </summary>
		internal void EditNote(int noteId)
		{
			var editNotesViewController = (EditNotesViewController)UIStoryboard.FromName("WorkOrder", null).InstantiateViewController("EditNotesViewController");
			editNotesViewController.EntityId = noteId;
			editNotesViewController.WorkOrderId = IsWorkOrderId ? EntityId : 0;
			editNotesViewController.IsWorkOrderId = IsWorkOrderId;
			isBack = true;
			NavigationController.PushViewController(editNotesViewController, true);
		}

		async Task ReloadNotesAsync()
		{
			if (IsWorkOrderId)
			{
				var notesResult = await AppDelegate.WorkOrderManager.GetWorkOrderNotes(EntityId);
				notesList = notesResult.Data;
				workOrderNotesTableSource.WorkOrderNotesList = notesResult.Data ?? new List<NoteApiModel>();
			}
			else
			{
				var notesResult = await AppDelegate.DirectoryManager.GetVendorNotesList(EntityId);
				notesList = notesResult.Data;
				workOrderNotesTableSource.DirectoryNotesList = notesResult.Data ?? new List<DirectoryGetNotesModel>();
			}
			NotesTableView.ReloadData();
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
			CancellationTokenSource?.Cancel();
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
					response = await AppDelegate.DirectoryManager.GetVendorNotesList(EntityId);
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
						if (!workOrderNotesResult.IsSuccess && workOrderNotesResult.ErrorType == RestErrorTypes.APIError)
						{
							ShowMessage("Oops!", workOrderNotesResult.Message, UIImage.FromFile("sad.png"));
							somethingWentWrongView.RemoveFromSuperview();
							BackButtonContainerView.Hidden = false;
							NotesTableView.Hidden = true;
							AddEmptyView("No notes found for this work order.", false);
						}
						else if (!workOrderNotesResult.IsSuccess && (workOrderNotesResult.ErrorType == RestErrorTypes.Exception || workOrderNotesResult.ErrorType == RestErrorTypes.None))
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
						if (!directoryNotesResult.IsSuccess && directoryNotesResult.ErrorType == RestErrorTypes.APIError)
						{
							ShowMessage("Oops!", directoryNotesResult.Message, UIImage.FromFile("sad.png"));
							somethingWentWrongView.RemoveFromSuperview();
							BackButtonContainerView.Hidden = false;
							NotesTableView.Hidden = true;
							AddEmptyView("No notes found for this directory entity.", false);
						}
						else if (!directoryNotesResult.IsSuccess && (directoryNotesResult.ErrorType == RestErrorTypes.Exception || directoryNotesResult.ErrorType == RestErrorTypes.None))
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
