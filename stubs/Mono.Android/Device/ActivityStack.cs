// Part of the Android stand-in's device: the back stack of activities. Intents start activities (by
// their class) at the next turn of the UI loop, as on a phone; each goes through OnCreate, OnStart and
// OnResume, the one below it is paused and stopped; Finish takes an activity off and resumes the one
// below, which first gets OnActivityResult when it asked for a result. Intents for the system (camera,
// gallery) wait for the device's answer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using AndroidX.Fragment.App;

namespace DroidDevice
{
    internal static class ActivityStack
    {
        static readonly List<Activity> stack = new List<Activity>();

        static readonly HashSet<Activity> menusWanted = new HashSet<Activity>();

        internal static Activity Top => stack.LastOrDefault();

        internal static IReadOnlyList<Activity> Activities => stack;

        /// <summary>A request that the system answers (a photo, a picked file): the device answers it with a file or cancels it.</summary>
        internal static (Intent Intent, Activity Caller, int RequestCode)? SystemRequest { get; private set; }

        internal static void Clear()
        {
            stack.Clear();
            menusWanted.Clear();
            SystemRequest = null;
        }

        internal static void Start(Intent intent, Activity caller, int requestCode)
        {
            // An intent with no activity class and no request code is dropped without a word,
            // where Android would start whatever app handles it or throw
            // ActivityNotFoundException.
            if (intent.ComponentType == null)
            {
                if (requestCode >= 0)
                {
                    MainLoop.Post(() =>
                    {
                        SystemRequest = (intent, caller, requestCode);
                        Pause(caller);
                    });
                }
                return;
            }
            MainLoop.Post(() => Launch(intent, caller, requestCode));
        }

        static void Launch(Intent intent, Activity caller, int requestCode)
        {
            Activity previous = Top;
            if (previous != null && previous.IsResumed)
            {
                Pause(previous);
            }
            var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
            activity.Intent = intent;
            activity.Caller = caller;
            activity.RequestCode = requestCode;
            activity.Title = intent.ComponentType.GetCustomAttribute<ActivityAttribute>()?.Label ?? intent.ComponentType.Name;
            stack.Add(activity);
            activity.PerformCreate(null);
            if (activity.IsFinishing)
            {
                return;
            }
            activity.PerformStart();
            Resume(activity);
            RequestOptionsMenu(activity);
            if (previous != null && stack.Contains(previous) && !previous.IsStopped)
            {
                Stop(previous);
            }
        }

        internal static void Finish(Activity activity)
        {
            activity.IsFinishing = true;
            MainLoop.Post(() => Remove(activity));
        }

        internal static void FinishAffinity(Activity activity)
        {
            int index = stack.IndexOf(activity);
            // Every activity at or below this one is finished, whatever its task affinity, unlike
            // Android's finishAffinity, which keeps those of another affinity.
            foreach (var below in stack.Take(index + 1).Reverse().ToList())
            {
                Finish(below);
            }
        }

        static void Remove(Activity activity)
        {
            if (!stack.Contains(activity))
            {
                return;
            }
            bool wasTop = activity == Top;
            if (activity.IsResumed)
            {
                Pause(activity);
            }
            stack.Remove(activity);
            if (wasTop && Top != null)
            {
                Activity next = Top;
                // The caller always gets Result.Canceled with no data, whatever result the
                // finished activity set. It also gets it before OnRestart and OnStart, where
                // Android delivers the set result just before onResume.
                if (activity.Caller == next && activity.RequestCode >= 0)
                {
                    next.PerformActivityResult(activity.RequestCode, Result.Canceled, null);
                }
                if (next.IsStopped)
                {
                    next.IsStopped = false;
                    next.PerformRestart();
                    next.PerformStart();
                }
                Resume(next);
            }
            Destroy(activity);
        }

        static void Destroy(Activity activity)
        {
            stack.Remove(activity);
            if (activity.IsResumed)
            {
                Pause(activity);
            }
            if (!activity.IsStopped)
            {
                Stop(activity);
            }
            (activity as FragmentActivity)?.SupportFragmentManager.DetachAll();
            activity.PerformDestroy();
            Device.CloseDialogsOf(activity);
        }

        static void Pause(Activity activity)
        {
            if (activity == null || !activity.IsResumed)
            {
                return;
            }
            activity.IsResumed = false;
            (activity as FragmentActivity)?.SupportFragmentManager.Dispatch(false);
            activity.PerformPause();
        }

        static void Resume(Activity activity)
        {
            activity.PerformResume();
            activity.IsResumed = true;
            (activity as FragmentActivity)?.SupportFragmentManager.Dispatch(true);
        }

        static void Stop(Activity activity)
        {
            activity.PerformStop();
            activity.IsStopped = true;
        }

        /// <summary>The options menu is made again at the next turn of the loop (InvalidateOptionsMenu, a fragment with a menu).</summary>
        internal static void RequestOptionsMenu(Activity activity)
        {
            if (!menusWanted.Add(activity))
            {
                return;
            }
            MainLoop.Post(() =>
            {
                menusWanted.Remove(activity);
                if (stack.Contains(activity))
                {
                    MakeOptionsMenu(activity);
                }
            });
        }

        internal static void MakeOptionsMenu(Activity activity)
        {
            if (!MainLoop.IsOnUiThread)
            {
                RequestOptionsMenu(activity);
                return;
            }
            var menu = new Menu(activity);
            activity.OnCreateOptionsMenu(menu);
            if (activity is FragmentActivity fragmentActivity)
            {
                foreach (var fragment in fragmentActivity.SupportFragmentManager.Shown.Where(fragment => fragment.HasOptionsMenu))
                {
                    fragment.OnCreateOptionsMenu(menu, activity.MenuInflater);
                }
            }
            activity.OptionsMenu = menu;
        }

        /// <summary>A tapped menu item goes to the activity, then to its fragments, until one takes it.</summary>
        internal static void SelectMenuItem(Activity activity, Android.Views.IMenuItem item)
        {
            if (activity.OnOptionsItemSelected(item))
            {
                return;
            }
            if (activity is FragmentActivity fragmentActivity)
            {
                foreach (var fragment in fragmentActivity.SupportFragmentManager.Shown.Where(fragment => fragment.HasOptionsMenu))
                {
                    if (fragment.OnOptionsItemSelected(item))
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>The device grants every permission asked for.</summary>
        internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var granted = permissions.Select(permission => Permission.Granted).ToArray();
            MainLoop.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, granted));
        }

        /// <summary>The device's answer to a system request: a file (copied to where the camera was told to write), or none.</summary>
        internal static void AnswerSystemRequest(string file)
        {
            var (intent, caller, requestCode) = SystemRequest ?? throw new DeviceException("No camera or gallery request is open.");
            SystemRequest = null;
            Intent data = null;
            Result result = Result.Canceled;
            if (file != null)
            {
                result = Result.Ok;
                string output = intent.Extras?.GetString(Android.Provider.MediaStore.ExtraOutput);
                if (output != null)
                {
                    System.IO.File.Copy(file, Android.Net.Uri.Parse(output).Path, true);
                }
                else
                {
                    data = new Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(file)));
                }
            }
            if (stack.Contains(caller))
            {
                caller.PerformActivityResult(requestCode, result, data);
                if (caller == Top)
                {
                    Resume(caller);
                }
            }
        }
    }
}
