global using WorkOrderTests;
using System;
using System.IO;
using Android.Views;
using DroidDevice;
using WorkOrder.Droid.Activities;
using WorkOrder.Helpers;
using Xunit;

namespace DroidTests
{
    [CollectionDefinition("droid")]
    public class DroidCollection : ICollectionFixture<ServerFixture> { }

    /// <summary>
    /// Each test starts the app from its launcher on the device, with empty preferences of its
    /// own, online, and stops it at the end.
    /// </summary>
    [Collection("droid")]
    public abstract class DroidTest : IDisposable
    {
        protected readonly ServerFixture Server;
        readonly string dataFolder = Path.Combine(Path.GetTempPath(), "droid-tests-" + Guid.NewGuid().ToString("N"));

        protected DroidTest(ServerFixture server)
        {
            Server = server;
            AppSecurity.Token = null;
            Directory.CreateDirectory(dataFolder);
            Device.DataFolder = dataFolder;
            Device.Online = true;
        }

        protected static void Start() => Device.Start(typeof(MainActivity).Assembly);

        protected static void SignIn(string email, string password, bool rememberMe = false)
        {
            Device.Type("editTextEmailLoginScreen", email);
            Device.Type("editTextPasswordLoginScreen", password);
            if (rememberMe)
            {
                Device.Check("checkboxRememberMe", true);
            }
            Device.Tap("loginButton");
        }

        /// <summary>True when the view is on the screen (itself and its parents visible).</summary>
        protected static bool Shown(string id)
        {
            try
            {
                return Device.Find<View>(id) != null;
            }
            catch (DeviceException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            Device.Stop();
            Directory.Delete(dataFolder, true);
        }
    }
}
