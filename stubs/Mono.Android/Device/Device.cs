// Part of the Android stand-in: the device. It starts the app's launcher activity (from the app's
// AndroidManifest.xml) on one UI thread, carries out a user's actions (tap, type, check, pick, rows,
// menu, search, back, dialog answers, network off and on) and prints the current screen. The console
// program stubs/DroidDevice reads these actions from stdin; the app's tests call them in-process.
// Each action runs on the UI thread, then waits until the app is idle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;

namespace DroidDevice
{
    public static partial class Device
    {
        static readonly List<string> toasts = new List<string>();

        static readonly List<Dialog> dialogs = new List<Dialog>();

        static int toastsPrinted;

        static string dataFolder;

        /// <summary>Where shared preferences and the app's files are kept: env WORKORDER_DROID_DATA, else ~/.workorder-droid.</summary>
        public static string DataFolder
        {
            get => dataFolder ?? Environment.GetEnvironmentVariable("WORKORDER_DROID_DATA") ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".workorder-droid");
            set
            {
                dataFolder = value;
                SharedPreferencesFile.Forget();
            }
        }

        /// <summary>The network state the app reads through ConnectivityManager.</summary>
        public static bool Online { get; set; } = true;

        /// <summary>How long an action waits for the app to become idle.</summary>
        public static TimeSpan IdleTimeout { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>The exception that stopped the app, if one did (as a phone's "app has stopped").</summary>
        public static Exception Crash { get; private set; }

        /// <summary>True once the last activity has finished and no other has been started.</summary>
        public static bool IsClosed => MainLoop.IsStarted && Crash == null && MainLoop.Invoke(() => ActivityStack.Top) == null;

        public static IReadOnlyList<string> Toasts
        {
            get
            {
                lock (toasts)
                {
                    return toasts.ToList();
                }
            }
        }

        public static Activity CurrentActivity => MainLoop.IsStarted ? MainLoop.Invoke(() => ActivityStack.Top) : null;

        /// <summary>The dialog on top (a loading dialog aside), or null.</summary>
        public static Dialog Dialog => MainLoop.IsStarted ? MainLoop.Invoke(() => TopDialog) : null;

        /// <summary>True while a loading (progress) dialog is shown.</summary>
        public static bool IsBusy => MainLoop.IsStarted && MainLoop.Invoke(() => dialogs.Any(dialog => dialog is ProgressDialog));

        internal static Spinner OpenSpinner { get; set; }

        static Dialog TopDialog => dialogs.LastOrDefault(dialog => !(dialog is ProgressDialog));

        /// <summary>Starts the app of the assembly: its launcher activity, with a fresh back stack.</summary>
        public static void Start(Assembly app)
        {
            Stop();
            AppResources.Load(app);
            SharedPreferencesFile.Forget();
            lock (toasts)
            {
                toasts.Clear();
            }
            toastsPrinted = 0;
            dialogs.Clear();
            OpenSpinner = null;
            Crash = null;
            ActivityStack.Clear();
            MainLoop.Start();
            Type launcher = AppResources.LauncherActivity();
            MainLoop.Invoke(() => ActivityStack.Start(new Intent(Application.Context, launcher), null, -1));
            WaitIdle();
        }

        /// <summary>Ends the app's UI thread, as a phone ends the app's process: no more lifecycle calls.</summary>
        public static void Stop()
        {
            if (!MainLoop.IsStarted)
            {
                return;
            }
            WaitIdle();
            MainLoop.Stop();
            ActivityStack.Clear();
            dialogs.Clear();
        }

        public static bool WaitIdle() => MainLoop.WaitIdle(IdleTimeout, null);

        /// <summary>Carries out a user's action on the UI thread, then waits until the app is idle and the timers the action started have run out.</summary>
        static void Act(Action action)
        {
            if (Crash != null || IsClosed)
            {
                throw new DeviceException(Crash != null ? "The app has stopped." : "The app is closed.");
            }
            HashSet<object> timers = MainLoop.SetTimers();
            MainLoop.Invoke(action);
            MainLoop.WaitIdle(IdleTimeout, timers);
        }

        /// <summary>Taps a shown view by its id name, or by its text when no id matches; with a list and a row, the view inside that row.</summary>
        public static void Tap(string id, string listId = null, int row = -1) => Act(() => FindShown(id, listId, row, true).Tap());

        public static void Type(string id, string text, string listId = null, int row = -1) => Act(() =>
        {
            if (!(FindShown(id, listId, row) is TextView field) || !(field is EditText))
            {
                throw new DeviceException(id + " is no text field");
            }
            field.RequestFocus();
            field.Text = text ?? "";
        });

        /// <summary>Sets a check box, radio button or switch by tapping it when it isn't in the state wanted.</summary>
        public static void Check(string id, bool isChecked, string listId = null, int row = -1) => Act(() =>
        {
            if (!(FindShown(id, listId, row) is CompoundButton button))
            {
                throw new DeviceException(id + " is no check box");
            }
            if (button.Checked != isChecked)
            {
                button.Tap();
            }
        });

        /// <summary>Picks a spinner's item by its position.</summary>
        public static void Pick(string id, int position) => Act(() =>
        {
            View view = FindShown(id, null, -1);
            if (view is Spinner spinner)
            {
                spinner.Layout();
                if (position < 0 || position >= spinner.Count)
                {
                    throw new DeviceException(id + " has no item " + position);
                }
                OpenSpinner = null;
                spinner.Pick(position);
            }
            else
            {
                throw new DeviceException(id + " is no spinner");
            }
        });

        /// <summary>Picks an item of the spinner list that is open.</summary>
        public static void Pick(int position) => Act(() =>
        {
            Spinner spinner = OpenSpinner ?? throw new DeviceException("No spinner list is open.");
            if (position < 0 || position >= spinner.Count)
            {
                throw new DeviceException("The open list has no item " + position);
            }
            OpenSpinner = null;
            spinner.Pick(position);
        });

        /// <summary>Taps a row of a list (rows numbered as the screen shows them): the row's own click handler if it has one, else the list's item click.</summary>
        public static void TapRow(string listId, int row) => Act(() =>
        {
            var list = FindShown(listId, null, -1) as ListView ?? throw new DeviceException(listId + " is no list");
            list.Layout();
            if (row < 0 || row >= list.ChildCount)
            {
                throw new DeviceException(listId + " has no row " + row);
            }
            View rowView = list.GetChildAt(row);
            if (rowView.HasOnClickListeners || rowView.HasTouchHandlers)
            {
                rowView.Tap();
            }
            else if (list is ExpandableListView expandable)
            {
                expandable.TapExpandableRow(row);
            }
            else
            {
                list.TapRow(row);
            }
        });

        /// <summary>Scrolls a list to its last rows (the list reports the scroll, which may load more).</summary>
        public static void Scroll(string listId) => Act(() => (FindShown(listId, null, -1) as AbsListView ?? throw new DeviceException(listId + " is no list")).ScrollToEnd());

        /// <summary>Taps the link (clickable span) of that index in a text.</summary>
        public static void TapLink(string id, int index, string listId = null, int row = -1) => Act(() =>
        {
            var text = FindShown(id, listId, row) as TextView;
            var links = (text?.TextFormatted as Android.Text.SpannableString)?.ClickableSpans;
            if (links == null || index < 0 || index >= links.Count)
            {
                throw new DeviceException(id + " has no link " + index);
            }
            links[index].Span.OnClick(text);
        });

        /// <summary>Taps an item of the options menu by its id name.</summary>
        public static void TapMenu(string id) => Act(() =>
        {
            Activity activity = Top();
            if (TopDialog != null)
            {
                throw new DeviceException("A dialog is open over the menu.");
            }
            int itemId = AppResources.IdOf("id", id);
            var item = activity.OptionsMenu?.FindItem(itemId);
            if (item == null || !item.IsVisible)
            {
                throw new DeviceException("No menu item " + id + " is shown.");
            }
            ActivityStack.SelectMenuItem(activity, item);
            if (item.ActionView is SearchView searchView)
            {
                searchView.Expand();
            }
        });

        /// <summary>Types a search into the shown search view and submits it; no text closes the search.</summary>
        public static void Search(string text) => Act(() =>
        {
            SearchView searchView = SearchViews().FirstOrDefault() ?? throw new DeviceException("No search view is shown.");
            if (string.IsNullOrEmpty(text))
            {
                searchView.CloseSearch();
            }
            else
            {
                searchView.Search(text);
            }
        });

        /// <summary>The back button: closes an open list or dialog (when it can be cancelled), else goes to the activity.</summary>
        public static void Back() => Act(() =>
        {
            if (OpenSpinner != null)
            {
                OpenSpinner.IsOpen = false;
                OpenSpinner = null;
                return;
            }
            if (ActivityStack.SystemRequest != null)
            {
                ActivityStack.AnswerSystemRequest(null);
                return;
            }
            Dialog dialog = TopDialog;
            if (dialog != null)
            {
                if (dialog.Cancelable)
                {
                    dialog.Cancel();
                }
                return;
            }
            Top().OnBackPressed();
        });

        /// <summary>Taps a button of the open dialog: its text, or positive / negative / neutral; a date picker takes a date (yyyy-mm-dd).</summary>
        public static void AnswerDialog(string button) => Act(() =>
        {
            Dialog dialog = TopDialog ?? throw new DeviceException("No dialog is open.");
            if (dialog is DatePickerDialog datePicker && DateTime.TryParse(button, out DateTime date))
            {
                datePicker.SetDate(date);
                return;
            }
            int which = button.ToLowerInvariant() switch
            {
                "positive" => (int)DialogButtonType.Positive,
                "negative" => (int)DialogButtonType.Negative,
                "neutral" => (int)DialogButtonType.Neutral,
                _ => dialog.Buttons.Where(candidate => string.Equals(candidate.Text, button, StringComparison.OrdinalIgnoreCase)).Select(candidate => candidate.Which).DefaultIfEmpty(0).First()
            };
            if (which == 0 || !dialog.Buttons.Any(candidate => candidate.Which == which))
            {
                throw new DeviceException("The dialog has no button " + button);
            }
            dialog.Answer(which);
        });

        /// <summary>Answers the open camera or gallery request with an image file of this machine (null cancels it).</summary>
        public static void AnswerFile(string path) => Act(() => ActivityStack.AnswerSystemRequest(path));

        public static void SetOnline(bool online)
        {
            Online = online;
        }

        /// <summary>A shown view by its id name (for tests that read a view's state).</summary>
        public static T Find<T>(string id, string listId = null, int row = -1) where T : View => (T)MainLoop.Invoke(() => FindShown(id, listId, row));

        /// <summary>The current screen as the console device prints it.</summary>
        public static string Screen()
        {
            if (!MainLoop.IsStarted)
            {
                return "(the device is off)";
            }
            return MainLoop.Invoke(() => ScreenPrinter.Print(ActivityStack.Top, dialogs.ToList(), NewToasts()));
        }

        static List<string> NewToasts()
        {
            lock (toasts)
            {
                var fresh = toasts.Skip(toastsPrinted).ToList();
                toastsPrinted = toasts.Count;
                return fresh;
            }
        }

        internal static void AddToast(string text)
        {
            lock (toasts)
            {
                toasts.Add(text);
            }
        }

        internal static void ShowDialog(Dialog dialog) => dialogs.Add(dialog);

        internal static void CloseDialog(Dialog dialog) => dialogs.Remove(dialog);

        internal static void CloseDialogsOf(Activity activity) => dialogs.RemoveAll(dialog => dialog.Context == activity);

        internal static void AppCrashed(Exception exception)
        {
            Crash = exception;
            Console.Error.WriteLine("The app has stopped: " + exception);
            ActivityStack.Clear();
            dialogs.Clear();
        }

        static Activity Top() => ActivityStack.Top ?? throw new DeviceException("No activity is shown.");

        static IEnumerable<SearchView> SearchViews()
        {
            Dialog dialog = TopDialog;
            if (dialog != null)
            {
                return ScreenPrinter.ShownViews(dialog.ContentView).OfType<SearchView>();
            }
            Activity activity = Top();
            var inMenus = (activity.OptionsMenu as Menu)?.Items.Where(item => item.IsVisible).Select(item => item.ActionView).OfType<SearchView>() ?? Enumerable.Empty<SearchView>();
            return inMenus.Concat(ScreenPrinter.ShownViews(activity.ContentView).OfType<SearchView>());
        }

        /// <summary>The first shown view with that id name (or, byText, with that text when no id matches): in the open dialog if there is one, else on the activity's screen; or inside a list's row.</summary>
        static View FindShown(string id, string listId, int row, bool byText = false)
        {
            View root = TopDialog != null ? TopDialog.ContentView : Top().ContentView;
            if (listId != null)
            {
                var list = ScreenPrinter.ShownViews(root).FirstOrDefault(view => AppResources.NameOf("id", view.Id) == listId) as AdapterView ?? throw new DeviceException("No list " + listId + " is shown.");
                list.Layout();
                root = list.GetChildAt(row) ?? throw new DeviceException(listId + " has no row " + row);
            }
            return ScreenPrinter.ShownViews(root).FirstOrDefault(view => AppResources.NameOf("id", view.Id) == id)
                ?? (byText ? ScreenPrinter.ShownViews(root).FirstOrDefault(view => view is TextView text && text.Text == id) : null)
                ?? throw new DeviceException("No view " + id + " is shown.");
        }
    }
}
