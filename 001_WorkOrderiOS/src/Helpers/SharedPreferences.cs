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
        private static SharedPreferences _instance;
        /// <summary>
        /// The property is setter-only, so _instance can only be assigned, never read, through it.
        /// </summary>
        public static SharedPreferences Instance
        {
            set { _instance = value; }
        }
        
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
            set
            {
                NSUserDefaults.StandardUserDefaults.SetBool(value, RememberMeConst);

                NSUserDefaults.StandardUserDefaults.Synchronize();
            }
        }

        public string CompanyId
        {
            set
            {
                NSUserDefaults.StandardUserDefaults.SetString(value, CompanyIdConst);

                NSUserDefaults.StandardUserDefaults.Synchronize();
            }
        }

        public string CreatorName
        {
            set
            {
                NSUserDefaults.StandardUserDefaults.SetString(value, CreatorNameConst);

                NSUserDefaults.StandardUserDefaults.Synchronize();
            }
        }

        public string CreatorEmail
        {
            set
            {
                NSUserDefaults.StandardUserDefaults.SetString(value, CreatorEmailConst);

                NSUserDefaults.StandardUserDefaults.Synchronize();
            }
        }

        public string NameId
        {
            set
            {
                NSUserDefaults.StandardUserDefaults.SetString(value, NameIdConst);

                NSUserDefaults.StandardUserDefaults.Synchronize();
            }
        }

        public string Role
        {
            set
            {
                NSUserDefaults.StandardUserDefaults.SetString(value, RoleConst);

                NSUserDefaults.StandardUserDefaults.Synchronize();
            }
        }
        
        public string TimeZoneOffSet
        {
            set
            {
                NSUserDefaults.StandardUserDefaults.SetString(value, TimeZoneOffSetConst);

                NSUserDefaults.StandardUserDefaults.Synchronize();
            }
        }
    }
}
