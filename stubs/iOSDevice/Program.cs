// Stands in for the iPhone: starts the iOS app as iOS does, through its Application.Main, which hands over to
// UIApplication.Main (the stand-in's console device: the screen is printed, commands are read from stdin).
// The app is the WorkOrderiOS assembly this project references, or the .dll given as the first argument.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace iOSDevice;

public static class Program
{
    public static int Main(string[] args)
    {
        Assembly app;
        if (args.Length > 0 && args[0].EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
        {
            app = Assembly.LoadFrom(Path.GetFullPath(args[0]));
            args = args.Skip(1).ToArray();
        }
        else
        {
            app = Assembly.Load("WorkOrderiOS");
        }
        var main = app.GetTypes()
            .Where(type => type.Name == "Application")
            .Select(type => type.GetMethod("Main", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(string[]) }, null))
            .FirstOrDefault(method => method != null);
        if (main == null)
        {
            Console.Error.WriteLine("the app has no Application.Main");
            return 1;
        }
        try
        {
            main.Invoke(null, new object[] { args });
        }
        catch (TargetInvocationException error)
        {
            Console.Error.WriteLine(error.InnerException);
            return 1;
        }
        return 0;
    }
}
