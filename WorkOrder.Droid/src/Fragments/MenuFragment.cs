/*
 * Keeps the WorkOrderActivity it is built with, and uses it to set the title, start screens and
 * close the task. The user's name is read from SharedPreferences.Instance when the view is
 * created. The profile and logout handlers are attached in OnResume and removed in OnPause.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using WorkOrder.Droid.Activities;
using WorkOrder.Droid.Helpers;
using WorkOrder.Helpers;

namespace WorkOrder.Droid.Fragments
{
    /// <summary>
    /// The menu tab: the signed-in user's profile and logging out.
    /// </summary>
    public class MenuFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// The host activity, passed in the constructor and used for every title change and screen
        /// start.
        /// </summary>
        WorkOrderActivity activity;
        TextView textViewMenuUserName;
        LinearLayout linearLayoutProfile;
        LinearLayout linearLayoutLogout;

        public MenuFragment(WorkOrderActivity activity)
        {
            this.activity = activity;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated with a null parent, so the layout's root layout parameters are not applied.
            var view = inflater.Inflate(Resource.Layout.fragment_menu, null);
            textViewMenuUserName = view.FindViewById<TextView>(Resource.Id.textViewMenuUserName);
            linearLayoutProfile = view.FindViewById<LinearLayout>(Resource.Id.linearLayout_profile);
            linearLayoutLogout = view.FindViewById<LinearLayout>(Resource.Id.linearLayout_logout);

            // Read only when the view is created, so a name stored later shows once the view is
            // created again.
            textViewMenuUserName.Text = SharedPreferences.Instance.CreatorName;

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Set on every resume, so the host's title reads Menu each time this tab is shown
            // again.
            activity.Title = "Menu";

            linearLayoutProfile.Click += LinearLayoutProfile_Click;
            linearLayoutLogout.Click += LinearLayoutLogout_Click;
        }

        public override void OnPause()
        {
            base.OnPause();

            linearLayoutProfile.Click -= LinearLayoutProfile_Click;
            linearLayoutLogout.Click -= LinearLayoutLogout_Click;
        }

        /// <summary>
        /// Opens the signed-in user's own profile.
        /// </summary>
        void LinearLayoutProfile_Click(object sender, EventArgs e)
        {
            // A tap too close to the previous one, by the 1000 passed here, is ignored.
            if (Utils.IsConcurrentClick(1000))
                return;

            Intent intent = new Intent(activity, typeof(EditProfileActivity));
            Bundle bundle = new Bundle();
            // The stored NameId is passed as ProfileId, so the profile opened is the signed-in
            // user's.
            bundle.PutString("ProfileId", SharedPreferences.Instance.NameId);
            intent.PutExtras(bundle);
            activity.StartActivity(intent);
        }

        /// <summary>
        /// Forgets the sign-in, so the next start asks for it again, and goes back to the sign-in
        /// screen.
        /// </summary>
        void LinearLayoutLogout_Click(object sender, EventArgs e)
        {
            if (Utils.IsConcurrentClick(1000))
                return;

            SharedPreferences.Instance.ResetSharedPreference();
            // The in-memory token is cleared as well as the stored values, since MainActivity
            // copies the stored token into AppSecurity.Token at launch.
            AppSecurity.Token = null;

            // FinishAffinity closes every screen of the task, so back from the sign-in screen
            // cannot return to signed-in screens.
            activity.FinishAffinity();
            activity.StartActivity(typeof(LoginActivity));
        }
    }
}
