// Stands in for Android.App of Xamarin.Android: Activity (its lifecycle is run by the device's back
// stack), the Application context, the [Activity] attribute, dialogs (alert, progress, date picker)
// that the device shows and answers, and Android.Manifest's permission names.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }

        public SoftInput WindowSoftInputMode { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        View contentView;

        public Intent Intent { get; set; }

        public Window Window { get; } = new Window();

        public IWindowManager WindowManager => new WindowManagerImplementation();

        public LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public virtual MenuInflater MenuInflater => new MenuInflater(this);

        public string Title { get; set; }

        public View CurrentFocus { get; internal set; }

        public bool IsFinishing { get; internal set; }


        /// <summary>The root of the view tree set by SetContentView.</summary>
        internal View ContentView => contentView;

        /// <summary>The options menu, made by OnCreateOptionsMenu when the activity is first shown.</summary>
        internal IMenu OptionsMenu { get; set; }

        internal int RequestCode { get; set; } = -1;

        internal Activity Caller { get; set; }

        internal bool IsResumed { get; set; }

        internal bool IsStopped { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPostResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        internal void PerformStart() => OnStart();

        internal void PerformRestart() => OnRestart();

        internal void PerformResume()
        {
            OnResume();
            OnPostResume();
        }

        internal void PerformPause() => OnPause();

        internal void PerformStop() => OnStop();

        internal void PerformDestroy() => OnDestroy();

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public virtual void SetContentView(int layoutResID) => SetContentView(LayoutInflater.Inflate(layoutResID, null));

        public virtual void SetContentView(View view)
        {
            contentView = view;
        }

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public View FindViewById(int id) => contentView?.FindViewById(id);

        public override void StartActivity(Intent intent) => DroidDevice.ActivityStack.Start(intent, this, -1);

        public void StartActivityForResult(Intent intent, int requestCode) => DroidDevice.ActivityStack.Start(intent, this, requestCode);

        public void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);

        public virtual void Finish() => DroidDevice.ActivityStack.Finish(this);

        /// <summary>Finishes this activity and every one below it in the task.</summary>
        public void FinishAffinity() => DroidDevice.ActivityStack.FinishAffinity(this);

        public void RunOnUiThread(Action action)
        {
            if (DroidDevice.MainLoop.IsOnUiThread)
            {
                action();
            }
            else
            {
                DroidDevice.MainLoop.Post(action);
            }
        }

        public void RequestPermissions(string[] permissions, int requestCode) => DroidDevice.ActivityStack.RequestPermissions(this, permissions, requestCode);

        /// <summary>The app's own folder for files of a kind, under the device's data folder.</summary>
        public Java.IO.File GetExternalFilesDir(string type)
        {
            var directory = new Java.IO.File(System.IO.Path.Combine(DroidDevice.Device.DataFolder, "files", type ?? ""));
            directory.Mkdirs();
            return directory;
        }
    }

    /// <summary>The framework's own (pre-AndroidX) fragment; nothing in the app attaches one.</summary>
    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
    }

    public class Dialog : Java.Lang.Object
    {
        View contentView;

        public Dialog(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// The theme id is ignored; the Android Dialog applies it to its window.
        /// </summary>
        public Dialog(Context context, int themeResId) : this(context)
        {
        }

        public Context Context { get; }

        public Window Window { get; } = new Window();

        public bool IsShowing { get; private set; }

        internal bool Cancelable { get; private set; } = true;

        internal string TitleText { get; set; }

        internal string MessageText { get; set; }

        internal View ContentView => contentView;

        /// <summary>The dialog's buttons: which (positive -1, negative -2, neutral -3), text, handler.</summary>
        internal List<(int Which, string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons { get; } = new List<(int, string, EventHandler<DialogClickEventArgs>)>();

        public void SetTitle(string title) => TitleText = title;

        public void SetContentView(View view) => contentView = view;

        public void SetContentView(int layoutResID) => contentView = LayoutInflater.From(Context).Inflate(layoutResID, null);

        public void SetCancelable(bool flag) => Cancelable = flag;

        public virtual void Show()
        {
            if (IsShowing)
            {
                return;
            }
            IsShowing = true;
            DroidDevice.Device.ShowDialog(this);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }
            IsShowing = false;
            DroidDevice.Device.CloseDialog(this);
        }

        public void Cancel()
        {
            // Only dismisses. Android's Dialog.Cancel calls the cancel listener before dismissing,
            // and this stub has no cancel listener to call.
            Dismiss();
        }

        /// <summary>A tap on one of the dialog's buttons: its handler runs, then the dialog closes.</summary>
        internal virtual void Answer(int which)
        {
            foreach (var button in Buttons)
            {
                if (button.Which == which)
                {
                    button.Handler?.Invoke(this, new DialogClickEventArgs(which));
                }
            }
            Dismiss();
        }

        internal void SetView(View view) => contentView = view;
    }

    /// <summary>What the two AlertDialog.Builder classes (framework and AppCompat) collect, and the dialog each makes of it.</summary>
    public abstract class AlertDialogBuilder<TDialog, TBuilder> : Java.Lang.Object where TDialog : Dialog where TBuilder : AlertDialogBuilder<TDialog, TBuilder>
    {
        readonly Context context;

        string title;

        string message;

        View view;

        bool cancelable = true;

        readonly List<(int, string, EventHandler<DialogClickEventArgs>)> buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();

        protected AlertDialogBuilder(Context context)
        {
            this.context = context;
        }

        protected abstract TDialog NewDialog(Context context);

        public TBuilder SetTitle(string title)
        {
            this.title = title;
            return (TBuilder)this;
        }

        public TBuilder SetMessage(string message)
        {
            this.message = message;
            return (TBuilder)this;
        }

        public TBuilder SetView(View view)
        {
            this.view = view;
            return (TBuilder)this;
        }

        public TBuilder SetCancelable(bool cancelable)
        {
            this.cancelable = cancelable;
            return (TBuilder)this;
        }

        public TBuilder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)DialogButtonType.Positive, text, handler);

        public TBuilder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)DialogButtonType.Negative, text, handler);

        TBuilder SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            buttons.RemoveAll(button => button.Item1 == which);
            buttons.Add((which, text, handler));
            return (TBuilder)this;
        }

        public TDialog Create()
        {
            TDialog dialog = NewDialog(context);
            dialog.TitleText = title;
            dialog.MessageText = message;
            dialog.SetView(view);
            dialog.SetCancelable(cancelable);
            dialog.Buttons.AddRange(buttons);
            return dialog;
        }

        public TDialog Show()
        {
            TDialog dialog = Create();
            dialog.Show();
            return dialog;
        }
    }

    public class AlertDialog : Dialog
    {
        protected internal AlertDialog(Context context) : base(context)
        {
        }

        public void SetMessage(string message) => MessageText = message;

        public void SetView(View view) => SetContentView(view);

        public class Builder : AlertDialogBuilder<AlertDialog, Builder>
        {
            public Builder(Context context) : base(context)
            {
            }

            /// <summary>
            /// themeResId is ignored here, while the Android builder creates its dialog with that
            /// theme.
            /// </summary>
            public Builder(Context context, int themeResId) : base(context)
            {
            }

            protected override AlertDialog NewDialog(Context context) => new AlertDialog(context);
        }
    }

    public class ProgressDialog : AlertDialog
    {
        /// <summary>
        /// Behaves only as an alert with title and message. Android's ProgressDialog draws a
        /// progress indicator and has progress setters, which this stub does not offer.
        /// </summary>
        public ProgressDialog(Context context) : base(context)
        {
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        readonly EventHandler<DateSetEventArgs> callBack;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            this.callBack = callBack;
            // The picker gets only the context and is never set to the given date. In Android's
            // dialog the picker starts on year, monthOfYear and dayOfMonth.
            DatePicker = new Android.Widget.DatePicker(context);
            Year = year;
            Month = monthOfYear;
            DayOfMonth = dayOfMonth;
            MessageText = "date " + year + "-" + (monthOfYear + 1).ToString("00") + "-" + dayOfMonth.ToString("00") + " (answer with a date yyyy-mm-dd)";
        }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(Android.Widget.DatePicker view, int year, int monthOfYear, int dayOfMonth)
            {
                View = view;
                Year = year;
                MonthOfYear = monthOfYear;
                DayOfMonth = dayOfMonth;
            }

            public Android.Widget.DatePicker View { get; }

            public int Year { get; }

            public int MonthOfYear { get; }

            public int DayOfMonth { get; }

            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }

        public Android.Widget.DatePicker DatePicker { get; }

        internal int Year { get; }

        internal int Month { get; }

        internal int DayOfMonth { get; }

        /// <summary>The device's answer: the date chosen (month counted from 0, as on a phone).</summary>
        internal void SetDate(DateTime date)
        {
            callBack?.Invoke(this, new DateSetEventArgs(DatePicker, date.Year, date.Month - 1, date.Day));
            Dismiss();
        }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";

            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";

            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}
