/*
 * Keeps the signed-in user's session values in the standard NSUserDefaults. Each property reads or
 * writes its own key directly and holds no copy, so every instance sees the same values. Other
 * code reaches them through AppDelegate.SharedPreferences. The profile screen fetches the profile
 * by NameId and stores TimeZoneOffSet after a save, and UserHelper compares Role with
 * "SuperAdmin".
 */
using Foundation;
using WorkOrder.Models.ServerResponses;

namespace WorkOrder.iOS.Helpers
{
    /// <summary>
    /// Stores login values in NSUserDefaults under fixed keys. Changing a key string makes
    /// previously stored values unreadable.
    /// </summary>
    public class SharedPreferences
    {
        /// <summary>
        /// Backing field for Instance; it stays null until something assigns Instance, because
        /// nothing in this class creates an instance.
        /// </summary>
        private static SharedPreferences _instance;
        /// <summary>
        /// The instance that was assigned, if any.
        /// </summary>
        public static SharedPreferences Instance
        {
            get { return _instance; }
            set { _instance = value; }
        }
        
        /// <summary>
        /// These are the key strings in NSUserDefaults. Each must stay distinct, because two
        /// properties sharing a key would read and overwrite one value.
        /// </summary>
        const string JWTTokenConst = "JwtToken";
        const string RememberMeConst = "RememberMe";
        const string CompanyIdConst = "CompanyId";
        const string CreatorNameConst = "CreatorName";
        const string CreatorEmailConst = "CreatorEmail";
        const string NameIdConst = "NameId";
        const string RoleConst = "Role";
        const string TimeZoneOffSetConst = "TimeZoneOffSet";

        public string JwtToken
        {
            // StringForKey returns null when nothing was ever stored under the key, so every
            // string property here reads null before its first write.
            get { return NSUserDefaults.StandardUserDefaults.StringForKey(JWTTokenConst); }
            set
            {
                // Synchronize is called after every write, forcing the defaults to be written out
                // immediately.
                NSUserDefaults.StandardUserDefaults.SetString(value, JWTTokenConst);

                NSUserDefaults.StandardUserDefaults.Synchronize();
            }
        }

        public bool RememberMe
        {
            // BoolForKey returns false for a key never written, so RememberMe reads false until it
            // is first set.
            get { return NSUserDefaults.StandardUserDefaults.BoolForKey(RememberMeConst); }
            set
            {
                NSUserDefaults.StandardUserDefaults.SetBool(value, RememberMeConst);

                NSUserDefaults.StandardUserDefaults.Synchronize();
            }
        }

        public string CompanyId
        {
            get { return NSUserDefaults.StandardUserDefaults.StringForKey(CompanyIdConst); }
            set
            {
                NSUserDefaults.StandardUserDefaults.SetString(value, CompanyIdConst);

                NSUserDefaults.StandardUserDefaults.Synchronize();
            }
        }

        public string CreatorName
        {
            get { return NSUserDefaults.StandardUserDefaults.StringForKey(CreatorNameConst); }
            set
            {
                NSUserDefaults.StandardUserDefaults.SetString(value, CreatorNameConst);

                NSUserDefaults.StandardUserDefaults.Synchronize();
            }
        }

        public string CreatorEmail
        {
            get { return NSUserDefaults.StandardUserDefaults.StringForKey(CreatorEmailConst); }
            set
            {
                NSUserDefaults.StandardUserDefaults.SetString(value, CreatorEmailConst);

                NSUserDefaults.StandardUserDefaults.Synchronize();
            }
        }

        /// <summary>
        /// The profile edit screen passes this id to GetProfile to load the signed-in user's
        /// profile.
        /// </summary>
        public string NameId
        {
            get { return NSUserDefaults.StandardUserDefaults.StringForKey(NameIdConst); }
            set
            {
                NSUserDefaults.StandardUserDefaults.SetString(value, NameIdConst);

                NSUserDefaults.StandardUserDefaults.Synchronize();
            }
        }

        public string Role
        {
            // UserHelper.IsSuperAdmin compares this value exactly with "SuperAdmin", so the stored
            // spelling and case decide that check.
            get { return NSUserDefaults.StandardUserDefaults.StringForKey(RoleConst); }
            set
            {
                NSUserDefaults.StandardUserDefaults.SetString(value, RoleConst);

                NSUserDefaults.StandardUserDefaults.Synchronize();
            }
        }
        
        /// <summary>
        /// Holds the offset string returned by the profile update; the profile edit screen
        /// overwrites it after each successful save.
        /// </summary>
        public string TimeZoneOffSet
        {
            get { return NSUserDefaults.StandardUserDefaults.StringForKey(TimeZoneOffSetConst); }
            set
            {
                NSUserDefaults.StandardUserDefaults.SetString(value, TimeZoneOffSetConst);

                NSUserDefaults.StandardUserDefaults.Synchronize();
            }
        }
    }
}
