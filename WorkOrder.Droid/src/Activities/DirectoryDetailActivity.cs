/*
 * Fetches one vendor's detail by the id from the intent, fills the labels from it, and opens the
 * notes or mail screen from its buttons. The fetch runs from OnCreate and keeps its result in
 * directoryDetail, which the mail button reads later. Click handlers are attached in OnResume and
 * removed in OnPause. When offline or when the response fails, the ErrorViews states are shown and
 * the labels are left unfilled.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using WorkOrder.Droid.Helpers;
using WorkOrder.Managers;
using WorkOrder.Models;

namespace WorkOrder.Droid.Activities
{
    /// <summary>
    /// A vendor's detail (extra DirectoryIdKey), with the ways on to its notes and to an e-mail to
    /// its address.
    /// </summary>
    [Activity(Label = "DirectoryDetailActivity", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class DirectoryDetailActivity : BaseActivity
    {
        /// <summary>
        /// Defaults to -1 when the extra is missing; the value is sent as is to the detail call and
        /// passed on to the notes screen.
        /// </summary>
        private int directoryId;
        /// <summary>
        /// Null until a load succeeds; the mail handler checks it, so a tap before then does
        /// nothing.
        /// </summary>
        private DirectoryDetailModel directoryDetail;
        private DirectoryManager directoryManager = new DirectoryManager();

        private AndroidX.AppCompat.Widget.Toolbar toolbar;
        private ScrollView scrollViewDirectoryDetail;
        private TextView textViewName, textViewType, textViewEmail, textViewPhone, textViewFacilities, textViewProvider, textViewInsurance, textViewExpiration;
        private Button buttonNotes, buttonEmail;
        private ErrorViews errorViews;

        /// <summary>
        /// async void: binding the views finishes synchronously, but the awaited load can complete
        /// after Android's OnCreate call has returned, so OnResume may run before the detail
        /// arrives.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_directory_detail);
            directoryId = Intent.GetIntExtra(AndroidConstants.DirectoryIdKey, -1);

            toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarDirectoryDetail);
            scrollViewDirectoryDetail = FindViewById<ScrollView>(Resource.Id.scrollViewDirectoryDetail);
            textViewName = FindViewById<TextView>(Resource.Id.textViewVendorName);
            textViewType = FindViewById<TextView>(Resource.Id.textViewVendorType);
            textViewEmail = FindViewById<TextView>(Resource.Id.textViewVendorEmail);
            textViewPhone = FindViewById<TextView>(Resource.Id.textViewVendorPhone);
            textViewFacilities = FindViewById<TextView>(Resource.Id.textViewVendorFacilities);
            textViewProvider = FindViewById<TextView>(Resource.Id.textViewVendorProvider);
            textViewInsurance = FindViewById<TextView>(Resource.Id.textViewVendorInsurance);
            textViewExpiration = FindViewById<TextView>(Resource.Id.textViewVendorExpiration);
            buttonNotes = FindViewById<Button>(Resource.Id.buttonVendorNotes);
            buttonEmail = FindViewById<Button>(Resource.Id.buttonVendorEmail);
            // ErrorViews is handed LoadDirectoryDetailAsync, the same loader that OnCreate awaits.
            errorViews = new ErrorViews(this, scrollViewDirectoryDetail, LoadDirectoryDetailAsync);
            SetSupportActionBar(toolbar);
            await LoadDirectoryDetailAsync();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Hooked here and unhooked in OnPause, so each button has exactly one handler while
            // the screen is shown.
            buttonNotes.Click += ButtonNotes_Click;
            buttonEmail.Click += ButtonEmail_Click;
            toolbar.NavigationClick += Toolbar_NavigationClick;
            errorViews.Attach();
        }

        protected override void OnPause()
        {
            base.OnPause();
            buttonNotes.Click -= ButtonNotes_Click;
            buttonEmail.Click -= ButtonEmail_Click;
            toolbar.NavigationClick -= Toolbar_NavigationClick;
            errorViews.Detach();
        }

        private async Task LoadDirectoryDetailAsync()
        {
            if (!CheckInternetConnection())
            {
                errorViews.ShowNoInternetConnection();
                return;
            }
            // The loading dialog closes before the outcome is checked, so it comes down on success
            // and on failure alike.
            IsBusy = true;
            var response = await directoryManager.GetDirectoryDetail(directoryId);
            IsBusy = false;
            if (!response.IsSuccess)
            {
                errorViews.ShowSomethingWentWrong();
                return;
            }
            // Kept in a field because ButtonEmail_Click needs the address after loading.
            directoryDetail = response.Data;
            errorViews.ShowContent();
            toolbar.Title = directoryDetail.Name;
            textViewName.Text = directoryDetail.Name;
            textViewType.Text = "Type: " + directoryDetail.Type;
            textViewEmail.Text = "Email: " + directoryDetail.Email;
            textViewPhone.Text = "Phone: " + directoryDetail.Phone;
            textViewFacilities.Text = "Facilities: " + directoryDetail.FacilityName;
            // C# string concatenation turns a null part into an empty string, so a missing first
            // or last name still yields the label, with just the separating space.
            textViewProvider.Text = "Provider: " + directoryDetail.ProviderFirstName + " " + directoryDetail.ProviderLastName;
            textViewInsurance.Text = "Insurance: " + directoryDetail.InsurancePolicyName + " " + directoryDetail.InsurancePolicyNumber;
            // The value is parsed with the device's current culture; a parseable one is
            // reformatted as two-digit month, two-digit day and four-digit year, and an
            // unparseable one is shown exactly as received.
            textViewExpiration.Text = "Expires: " + (DateTime.TryParse(directoryDetail.ExpirationDate, out DateTime expiration) ? expiration.ToString("MM/dd/yyyy") : directoryDetail.ExpirationDate);
            // With no address the button is disabled, so mail is offered only for a vendor that
            // has one.
            buttonEmail.Enabled = !string.IsNullOrEmpty(directoryDetail.Email);
        }

        private void ButtonNotes_Click(object sender, EventArgs e)
        {
            if (WorkOrder.Helpers.Utils.IsConcurrentClick())
            {
                return;
            }
            // The notes screen gets DirectoryPageKey, which makes it use the vendor note calls
            // with this directory id.
            Intent intent = new Intent(this, typeof(AddNotesActivity));
            Bundle bundle = new Bundle();
            bundle.PutString(AndroidConstants.PageKey, AndroidConstants.DirectoryPageKey);
            bundle.PutInt(AndroidConstants.DirectoryIdKey, directoryId);
            intent.PutExtras(bundle);
            StartActivity(intent);
        }

        private void ButtonEmail_Click(object sender, EventArgs e)
        {
            if (WorkOrder.Helpers.Utils.IsConcurrentClick() || directoryDetail == null)
            {
                return;
            }
            Intent intent = new Intent(this, typeof(SendMailActivity));
            // The flag and the address travel under literal key names rather than AndroidConstants
            // entries, so renaming them means changing the receiving screen as well.
            intent.PutExtra("IsSendEmailFromDirectory", true);
            intent.PutExtra("email", directoryDetail.Email);
            StartActivity(intent);
        }

        private void Toolbar_NavigationClick(object sender, AndroidX.AppCompat.Widget.Toolbar.NavigationClickEventArgs e)
        {
            // Back and the toolbar arrow behave the same way.
            OnBackPressed();
        }
    }
}
