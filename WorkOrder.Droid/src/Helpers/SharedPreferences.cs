/*
 * Keeps the session and settings in one private preferences file, reached through a single shared
 * instance. Each property reads and writes straight through to the file and caches nothing: every
 * setter opens its own editor and commits at once, so the value is saved before the setter
 * returns. A string that was never set reads as null, and a boolean reads as false.
 * ResetSharedPreference clears every key in one commit.
 */
using Android.App;
using Android.Content;

namespace WorkOrder.Droid.Helpers
{
    /// <summary>
    /// The signed-in session and the user's settings, kept in the platform's shared preferences
    /// under the keys of AndroidConstants, so they outlive the app's process.
    /// </summary>
    public class SharedPreferences
    {
        const string PreferencesName = "WorkOrder";

        /// <summary>
        /// Created on first use of Instance and kept for the life of the process.
        /// </summary>
        static SharedPreferences instance;

        public static SharedPreferences Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SharedPreferences();
                }
                return instance;
            }
        }

        /// <summary>
        /// Looked up again on every access. FileCreationMode.Private limits the file to this app.
        /// </summary>
        ISharedPreferences Preferences => Application.Context.GetSharedPreferences(PreferencesName, FileCreationMode.Private);

        public string JwtToken
        {
            get { return GetString(AndroidConstants.JwtTokenKey); }
            set { PutString(AndroidConstants.JwtTokenKey, value); }
        }

        public string CompanyId
        {
            get { return GetString(AndroidConstants.CompanyIdKey); }
            set { PutString(AndroidConstants.CompanyIdKey, value); }
        }

        public string CompanyName
        {
            get { return GetString(AndroidConstants.CompanyNameKey); }
            set { PutString(AndroidConstants.CompanyNameKey, value); }
        }

        public string CreatorName
        {
            get { return GetString(AndroidConstants.CreatorNameKey); }
            set { PutString(AndroidConstants.CreatorNameKey, value); }
        }

        public string NameId
        {
            get { return GetString(AndroidConstants.NameIdKey); }
            set { PutString(AndroidConstants.NameIdKey, value); }
        }

        public string Roles
        {
            get { return GetString(AndroidConstants.RolesKey); }
            set { PutString(AndroidConstants.RolesKey, value); }
        }

        /// <summary>
        /// The user's UTC offset from the profile, which the lists use to show local times.
        /// </summary>
        public string Timezone
        {
            get { return GetString(AndroidConstants.TimeZoneKey); }
            set { PutString(AndroidConstants.TimeZoneKey, value); }
        }

        public bool RememberMe
        {
            // With the false default, a fresh install or a reset reads as not remembered and not
            // logged in.
            get { return Preferences.GetBoolean(AndroidConstants.RememberMeKey, false); }
            set { PutBoolean(AndroidConstants.RememberMeKey, value); }
        }

        public bool LoggedIn
        {
            get { return Preferences.GetBoolean(AndroidConstants.LoggedInKey, false); }
            set { PutBoolean(AndroidConstants.LoggedInKey, value); }
        }

        public bool IsExecuted
        {
            get { return Preferences.GetBoolean(AndroidConstants.IsExecutedKey, false); }
            set { PutBoolean(AndroidConstants.IsExecutedKey, value); }
        }

        /// <summary>
        /// Forgets the session and every stored setting.
        /// </summary>
        public void ResetSharedPreference()
        {
            ISharedPreferencesEditor editor = Preferences.Edit();
            editor.Clear();
            // Commit writes at once, so a read right after the reset already finds no keys.
            editor.Commit();
        }

        string GetString(string key)
        {
            // A null default means a missing key, such as JwtToken after a reset, comes back as
            // null, not empty.
            return Preferences.GetString(key, null);
        }

        void PutString(string key, string value)
        {
            ISharedPreferencesEditor editor = Preferences.Edit();
            // Setting a property to null removes its key, which then reads back as null again.
            editor.PutString(key, value);
            // Each setter commits on its own, so setting five properties means five separate
            // writes.
            editor.Commit();
        }

        void PutBoolean(string key, bool value)
        {
            ISharedPreferencesEditor editor = Preferences.Edit();
            editor.PutBoolean(key, value);
            editor.Commit();
        }
    }
}
