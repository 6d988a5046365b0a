using System;
using System.IO;
using System.Security.Cryptography;

namespace SoltevoCM.Services
{
    /// <summary>
    /// Where the app's databases live (%LOCALAPPDATA%/MyApp, beside the key files) and how the
    /// database password is made.
    /// </summary>
    public static class DatabaseHelper
    {
        private static string AppDir()
        {
            var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MyApp");
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// The app's encrypted LiteDB file.
        /// </summary>
        public static string GetDatabasePath()
        {
            return Path.Combine(AppDir(), "C3.db");
        }

        /// <summary>
        /// The file that keeps the database password.
        /// </summary>
        public static string GetDatabasePath2()
        {
            return Path.Combine(AppDir(), "SystemPwd.db");
        }

        /// <summary>
        /// A random password of letters and digits, so it fits a connection string as it is.
        /// </summary>
        public static string GenerateSecurePassword(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            var result = new char[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = chars[RandomNumberGenerator.GetInt32(chars.Length)];
            }
            return new string(result);
        }
    }
}
