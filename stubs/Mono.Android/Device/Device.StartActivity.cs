// Part of the Android stand-in's device: starts one of the app's activities with
// an Intent, as the screen that names it would (the console's `start` command and the app's tests).
using System;
using Android.App;
using Android.Content;

namespace DroidDevice
{
    public static partial class Device
    {
        /// <summary>Starts an activity from the one on top, with the intent's extras.</summary>
        public static void StartActivity(Intent intent) => Act(() => Top().StartActivity(intent));

        /// <summary>Starts the app's activity of that class name (or full name), each extra "key=value" (a whole number goes as an int).</summary>
        public static void StartActivity(string activityName, params string[] extras)
        {
            Type type = AppResources.AppAssembly.GetType(activityName) ?? Array.Find(AppResources.AppAssembly.GetTypes(), candidate => candidate.Name == activityName && typeof(Activity).IsAssignableFrom(candidate)) ?? throw new DeviceException("No activity " + activityName);
            var intent = new Intent(Application.Context, type);
            foreach (string extra in extras)
            {
                string[] parts = extra.Split('=', 2);
                if (parts.Length != 2)
                {
                    throw new DeviceException(extra + " is no key=value");
                }
                if (int.TryParse(parts[1], out int number))
                {
                    intent.PutExtra(parts[0], number);
                }
                else
                {
                    intent.PutExtra(parts[0], parts[1]);
                }
            }
            StartActivity(intent);
        }
    }
}
