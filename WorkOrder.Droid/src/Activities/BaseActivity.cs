using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using WorkOrder.Droid.Helpers;
using WorkOrder.Interface;
using WorkOrder.Managers;

namespace WorkOrder.Droid.Activities
{
    /// <summary>
    /// Base of the app's screens: the busy indicator, the connectivity check, alerts and toasts,
    /// the stored settings, the core's managers, and taking or picking a photo.
    /// </summary>
    public class BaseActivity : AppCompatActivity, ICheckInternetConnectivity
    {
        public AndroidX.AppCompat.App.AlertDialog.Builder builder;
        public AndroidX.AppCompat.App.AlertDialog alertDialog;
        public Android.Util.DisplayMetrics displayMetrics;
        public WindowManagerLayoutParams windowManagerLayoutParams;

        /// <summary>
        /// Set once the camera and storage permissions are granted; until then ClickImage and
        /// PickImage ask for them, with reqPermissionCode as the request code.
        /// </summary>
        public bool permissionsProvided;
        public int reqPermissionCode;

        /// <summary>
        /// The file the camera writes the photo taken by ClickImage to.
        /// </summary>
        public Java.IO.File file;

        ProgressDialog progressDialog;
        bool isBusy;

        public LoginManager LoginManager { get; } = new LoginManager();

        public WorkOrderManager WorkOrderManager { get; } = new WorkOrderManager();

        public WorkOrder.Managers.NotificationManager NotificationManager { get; } = new WorkOrder.Managers.NotificationManager();

        public SharedPreferences SharedPreferences => SharedPreferences.Instance;

        /// <summary>
        /// While true, a loading dialog covers the screen.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                if (value)
                {
                    if (progressDialog == null)
                    {
                        progressDialog = new ProgressDialog(this);
                        progressDialog.SetMessage(AndroidConstants.DialogLoading);
                        progressDialog.SetCancelable(false);
                        progressDialog.Show();
                    }
                }
                else if (progressDialog != null)
                {
                    progressDialog.Dismiss();
                    progressDialog = null;
                }
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            displayMetrics = new Android.Util.DisplayMetrics();
            windowManagerLayoutParams = new WindowManagerLayoutParams();
        }

        protected override void OnDestroy()
        {
            IsBusy = false;
            base.OnDestroy();
        }

        /// <summary>
        /// True when the platform reports a connected network.
        /// </summary>
        public bool CheckInternetConnection()
        {
            ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService(ConnectivityService);
            NetworkInfo networkInfo = connectivityManager.ActiveNetworkInfo;
            return networkInfo != null && networkInfo.IsConnected;
        }

        public void HideKeyboard()
        {
            KeyboardHelper.HideKeyboard(this);
        }

        public void ShowToast(string message, ToastLength length)
        {
            Toast.MakeText(this, message, length).Show();
        }

        /// <summary>
        /// A fresh builder for the next dialog; screens and adapters set it up and create the
        /// dialog themselves, or through ShowAlertDialog.
        /// </summary>
        public void CreateAlertDialog()
        {
            builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this, Resource.Style.AppCompatAlertDialog);
        }

        /// <summary>
        /// Shows a message with one button that closes it, or a popup view; a popup with no
        /// button closes through its own views calling DismissAlertDialog.
        /// </summary>
        public void ShowAlertDialog(string positiveButtonText, string message, View view = null, string title = null, bool cancelable = false, bool transparentBackground = false)
        {
            CreateAlertDialog();
            builder.SetTitle(title);
            builder.SetMessage(message);
            builder.SetView(view);
            if (positiveButtonText != null)
            {
                builder.SetPositiveButton(positiveButtonText, delegate
                {
                    DismissAlertDialog();
                });
            }
            alertDialog = builder.Create();
            alertDialog.SetCancelable(cancelable);
            if (transparentBackground)
            {
                alertDialog.Window.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Transparent));
            }
            alertDialog.Show();
        }

        public void DismissAlertDialog()
        {
            alertDialog?.Dismiss();
        }

        /// <summary>
        /// Takes a photo with the camera into a new file; the result comes back to
        /// OnActivityResult with request code 102, which the add-work-order screen reads as the
        /// camera's.
        /// </summary>
        public void ClickImage()
        {
            if (!permissionsProvided)
            {
                RequestPermissions(new string[] { Android.Manifest.Permission.Camera, Android.Manifest.Permission.WriteExternalStorage }, reqPermissionCode);
                return;
            }
            Java.IO.File directory = GetExternalFilesDir(Android.OS.Environment.DirectoryPictures);
            file = new Java.IO.File(directory, "WorkOrder_" + Guid.NewGuid() + ".jpg");
            Intent intent = new Intent(Android.Provider.MediaStore.ActionImageCapture);
            intent.PutExtra(Android.Provider.MediaStore.ExtraOutput, Android.Net.Uri.FromFile(file));
            StartActivityForResult(intent, 102);
        }

        /// <summary>
        /// Picks an image from the gallery; the result comes back to OnActivityResult with request
        /// code 101 and the image's Uri as the data.
        /// </summary>
        public void PickImage()
        {
            if (!permissionsProvided)
            {
                RequestPermissions(new string[] { Android.Manifest.Permission.ReadExternalStorage }, reqPermissionCode);
                return;
            }
            Intent intent = new Intent(Intent.ActionPick);
            intent.SetType("image/*");
            StartActivityForResult(intent, 101);
        }
    }
}
