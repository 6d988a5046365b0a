/*
 * Fetches a profile by the id in the intent and shows it. When that id equals the signed-in user's
 * NameId, it also loads the time-zone list and reveals an edit form. Loading sets the profile
 * field through ShowProfile and fills the timezones list; Save then reads both, using the
 * spinner's position as an index into timezones to pick the StandardName it sends. A successful
 * save shows the returned profile and writes its offset and name to the stored settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using WorkOrder.Droid.Adapters;
using WorkOrder.Droid.Helpers;
using WorkOrder.Droid.Models;
using WorkOrder.Managers;
using WorkOrder.Models;
using WorkOrder.Models.ServerResponses;

namespace WorkOrder.Droid.Activities
{
    /// <summary>
    /// A user's profile (extra ProfileId). The signed-in user's own can be edited: name, phone and
    /// time zone; the time zone saved becomes SharedPreferences.Timezone, which every list uses to
    /// show its times, and the name SharedPreferences.CreatorName, which the menu tab shows.
    /// </summary>
    [Activity(Label = "EditProfileActivity", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class EditProfileActivity : BaseActivity
    {
        /// <summary>
        /// Null if the extra is missing; it is compared with SharedPreferences.NameId to decide
        /// whether the profile is the user's own.
        /// </summary>
        private string profileId;
        /// <summary>
        /// Set by ShowProfile after each successful load or save; Save reads its Email, which the
        /// form does not edit.
        /// </summary>
        private ProfileApiModel profile;
        /// <summary>
        /// Starts empty and is replaced only when the user's own time zones load; its order matches
        /// the spinner's items, so a spinner position indexes it directly.
        /// </summary>
        private List<TimezonesListResponseModel> timezones = new List<TimezonesListResponseModel>();
        private ProfileManager profileManager = new ProfileManager();

        private AndroidX.AppCompat.Widget.Toolbar toolbar;
        private ScrollView scrollViewProfile;
        private TextView textViewName, textViewEmail, textViewPhone, textViewRole, textViewTimezone;
        private View editProfileLayout;
        private EditText editTextFirstName, editTextLastName, editTextPhone;
        private Spinner spinnerTimezone;
        private Button buttonSaveProfile;
        private ErrorViews errorViews;

        /// <summary>
        /// Decides both the toolbar title and whether the time zones and the edit form load.
        /// </summary>
        private bool IsOwnProfile => profileId == SharedPreferences.NameId;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_edit_profile);
            profileId = Intent.GetStringExtra("ProfileId");

            toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarProfile);
            scrollViewProfile = FindViewById<ScrollView>(Resource.Id.scrollViewProfile);
            textViewName = FindViewById<TextView>(Resource.Id.textViewProfileName);
            textViewEmail = FindViewById<TextView>(Resource.Id.textViewProfileEmail);
            textViewPhone = FindViewById<TextView>(Resource.Id.textViewProfilePhone);
            textViewRole = FindViewById<TextView>(Resource.Id.textViewProfileRole);
            textViewTimezone = FindViewById<TextView>(Resource.Id.textViewProfileTimezone);
            editProfileLayout = FindViewById<View>(Resource.Id.editProfileLayout);
            editTextFirstName = FindViewById<EditText>(Resource.Id.editTextProfileFirstName);
            editTextLastName = FindViewById<EditText>(Resource.Id.editTextProfileLastName);
            editTextPhone = FindViewById<EditText>(Resource.Id.editTextProfilePhone);
            spinnerTimezone = FindViewById<Spinner>(Resource.Id.spinnerTimezone);
            buttonSaveProfile = FindViewById<Button>(Resource.Id.buttonSaveProfile);
            errorViews = new ErrorViews(this, scrollViewProfile, LoadProfileAsync);
            toolbar.Title = IsOwnProfile ? "Edit Profile" : "Profile";
            SetSupportActionBar(toolbar);
            await LoadProfileAsync();
        }

        protected override void OnResume()
        {
            base.OnResume();
            buttonSaveProfile.Click += ButtonSaveProfile_Click;
            toolbar.NavigationClick += Toolbar_NavigationClick;
            errorViews.Attach();
        }

        protected override void OnPause()
        {
            base.OnPause();
            buttonSaveProfile.Click -= ButtonSaveProfile_Click;
            toolbar.NavigationClick -= Toolbar_NavigationClick;
            errorViews.Detach();
        }

        /// <summary>
        /// The time zones are loaded only for the user's own profile, which is the one that can
        /// change its time zone.
        /// </summary>
        private async Task LoadProfileAsync()
        {
            if (!CheckInternetConnection())
            {
                errorViews.ShowNoInternetConnection();
                return;
            }
            IsBusy = true;
            var response = await LoginManager.GetProfile(profileId);
            // The time zones are fetched only after a successful fetch of the user's own profile;
            // otherwise timezonesResponse stays null, which the check below treats as nothing that
            // can fail.
            var timezonesResponse = response.IsSuccess && IsOwnProfile ? await profileManager.GetTimezonesListAsync() : null;
            IsBusy = false;
            // Either failure shows the error state, so a failed time-zone list also hides a
            // profile that was fetched.
            if (!response.IsSuccess || (timezonesResponse != null && !timezonesResponse.IsSuccess))
            {
                errorViews.ShowSomethingWentWrong();
                return;
            }
            errorViews.ShowContent();
            // ShowProfile has to run before the spinner is set up, because the selection below
            // reads profile.TimeZone.
            ShowProfile(response.Data);
            if (timezonesResponse != null)
            {
                timezones = timezonesResponse.Data;
                List<DropdownModel> timezoneNames = timezones.Select(x => new DropdownModel { Name = x.DropdownText }).ToList();
                spinnerTimezone.Adapter = new TimezoneAdapter(this, timezoneNames);
                // FindIndex gives -1 when the stored zone is not in the list, and Math.Max turns
                // that into 0, the first zone: with zones A, B, C, a profile zone of B selects 1,
                // while Z selects 0.
                spinnerTimezone.SetSelection(Math.Max(0, timezones.FindIndex(x => x.StandardName == profile.TimeZone)));
                editTextFirstName.Text = profile.FirstName;
                editTextLastName.Text = profile.LastName;
                editTextPhone.Text = profile.Phone;
                // The form is shown only on this path, that is, for the user's own profile with
                // its time zones loaded.
                editProfileLayout.Visibility = ViewStates.Visible;
            }
        }

        private void ShowProfile(ProfileApiModel profileApiModel)
        {
            profile = profileApiModel;
            textViewName.Text = profile.FirstName + " " + profile.LastName;
            textViewEmail.Text = "Email: " + profile.Email;
            textViewPhone.Text = "Phone: " + profile.Phone;
            textViewRole.Text = "Role: " + profile.Role;
            textViewTimezone.Text = "Time zone: (" + profile.TimeZoneOffset + ") " + profile.TimeZone;
        }

        private async void ButtonSaveProfile_Click(object sender, EventArgs e)
        {
            if (WorkOrder.Helpers.Utils.IsConcurrentClick())
            {
                return;
            }
            // Both names are required; the phone may be left empty.
            if (string.IsNullOrWhiteSpace(editTextFirstName.Text) || string.IsNullOrWhiteSpace(editTextLastName.Text))
            {
                ShowAlertDialog("Ok", "Please enter your first and last name.");
                return;
            }
            if (!CheckInternetConnection())
            {
                errorViews.ShowNoInternetConnection();
                return;
            }
            HideKeyboard();
            // The request body is an anonymous object: Email is copied unchanged from the loaded
            // profile, and the time zone is the StandardName at the spinner's selected position.
            var request = new
            {
                FirstName = editTextFirstName.Text.Trim(),
                LastName = editTextLastName.Text.Trim(),
                Email = profile.Email,
                Phone = editTextPhone.Text.Trim(),
                TimeZone = timezones[spinnerTimezone.SelectedItemPosition].StandardName
            };
            IsBusy = true;
            var response = await LoginManager.UpdateProfile(request);
            IsBusy = false;
            if (!response.IsSuccess)
            {
                ShowAlertDialog("Ok", string.IsNullOrEmpty(response.Message) ? "Something went wrong, please try again." : response.Message);
                return;
            }
            // The profile the server returns, not the form's text, becomes what is displayed and
            // stored.
            ShowProfile(response.Data);
            // The stored Timezone is the offset, not the StandardName that was sent.
            SharedPreferences.Timezone = response.Data.TimeZoneOffset;
            // Joined with one space, the same way ShowProfile builds the displayed name.
            SharedPreferences.CreatorName = response.Data.FirstName + " " + response.Data.LastName;
            ShowToast("Profile updated", ToastLength.Short);
        }

        private void Toolbar_NavigationClick(object sender, AndroidX.AppCompat.Widget.Toolbar.NavigationClickEventArgs e)
        {
            OnBackPressed();
        }
    }
}
