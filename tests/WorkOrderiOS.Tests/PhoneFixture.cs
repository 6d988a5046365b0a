/*
 * Shared setup for the iOS tests. Every class in the "phone" collection shares one ServerFixture
 * and runs one at a time. Each test's constructor clears the token, gives the phone a new
 * temporary data folder and launches the app, and Dispose stops it.
 */
global using WorkOrderTests;
using System;
using System.IO;
using iOSDevice;
using WorkOrder.Helpers;
using WorkOrder.iOS;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace iOSTests
{
    /// <summary>
    /// Ties the collection name to the single ServerFixture that its classes share.
    /// </summary>
    [CollectionDefinition("phone")]
    public class PhoneCollection : ICollectionFixture<ServerFixture> { }

    /// <summary>
    /// Each test starts the app on the device from Application.Main's AppDelegate, with fresh
    /// preferences and no token.
    /// </summary>
    [Collection("phone")]
    public abstract class PhoneTest : IDisposable
    {
        protected readonly ServerFixture Server;

        protected PhoneTest(ServerFixture server)
        {
            Server = server;
            AppSecurity.Token = null;
            Phone.DataFolder = Directory.CreateTempSubdirectory("ios-tests").FullName;
            Phone.Online = true;
            Phone.Launch(typeof(AppDelegate));
        }

        public void Dispose()
        {
            Phone.Stop();
            // Puts the phone back online, since a test may end while offline.
            Phone.Online = true;
        }

        protected static void SignIn(string email, string password)
        {
            Phone.Type("emailAddressTextField", email);
            Phone.Type("passwordTextField", password);
            Phone.Action("SignInButton_TouchUpInside");
        }

        protected static string TopName => Phone.Top.GetType().Name;
    }
}
