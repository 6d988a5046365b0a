// Part of the iOS stand-in: the console device. UIApplication.Main runs it: the app runs on the UI thread of this
// process, the screen on top is printed after every command, and commands are read from stdin (pipe a file for a
// scripted run). "help" lists them.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace iOSDevice
{
    public static class DeviceConsole
    {
        const string Help = @"commands (NAME: an outlet, a dotted path of outlets, or the shown text of a button or label):
  show                      print the screen again
  tap NAME                  tap a button, bar button, switch, field or a view with a tap gesture
  action NAME               run an [Action] of the screen by name, as its storyboard connection would
  type NAME TEXT            type TEXT into a text field or text view (its old text is cleared)
  return [NAME]             the keyboard's return key
  done                      close the keyboard
  pick NAME ROW [COMP]      turn a picker (or a field's picker keyboard) to a row
  date NAME yyyy-MM-dd[THH:mm]  set a date picker (or a field's date keyboard)
  switch NAME on|off        set a switch
  rows [TABLE]              print a table's shown rows
  row [TABLE] N             tap row N of a table (numbered over all sections)
  scroll [TABLE]            scroll a table down a screen of rows
  refresh [TABLE]           pull a table to refresh
  answer BUTTON [| TEXT...] answer the open alert or action sheet (button title or number; texts for its fields)
  image PATH                answer the open image picker with an image file
  cancel                    cancel the open image picker
  back                      the navigation bar's back button (or dismiss a presented screen)
  tab N                     select tab N of the tab bar
  url URL                   open a link in the app (a deep link, through the app delegate's OpenUrl)
  offline | online          switch the network off or on
  wait SECONDS              let the app run for a while
  quit";

        /// <summary>
        /// Starts the app on this thread's UI loop (with the network off when args hold --offline) and reads commands on
        /// another thread until quit or end of input.
        /// </summary>
        public static void Run(Type appDelegate, string[] args, TextReader input, TextWriter output)
        {
            if (appDelegate == null)
            {
                throw new InvalidOperationException("no app delegate class found");
            }
            Phone.Output = output;
            if (args != null && args.Contains("--offline"))
            {
                Phone.Online = false;
            }
            var loop = MainLoop.Create();
            var launched = new ManualResetEventSlim();
            var reader = new Thread(() =>
            {
                launched.Wait();
                Phone.WaitIdle();
                try
                {
                    output.Write(Phone.Screen());
                }
                catch (Exception failure)
                {
                    output.WriteLine("! the screen can't be shown: " + failure.Message);
                }
                output.Flush();
                Read(input, output);
                loop.Stop();
            });
            reader.IsBackground = true;
            reader.Name = "device console";
            reader.Start();
            loop.Run(() =>
            {
                try
                {
                    Phone.Boot(appDelegate);
                }
                finally
                {
                    launched.Set();
                }
            });
        }

        static void Read(TextReader input, TextWriter output)
        {
            var echo = Console.IsInputRedirected;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (echo)
                {
                    output.WriteLine("> " + line);
                }
                if (line == "quit" || line == "exit")
                {
                    break;
                }
                try
                {
                    if (Execute(line, output))
                    {
                        Phone.WaitIdle();
                        output.Write(Phone.Screen());
                    }
                }
                catch (Exception error)
                {
                    output.WriteLine("! " + (error.InnerException != null && error.Message.StartsWith("The app crashed") ? error.Message + " (" + error.InnerException.GetType().Name + ")" : error.Message));
                    try
                    {
                        Phone.WaitIdle();
                        output.Write(Phone.Screen());
                    }
                    catch (Exception failure)
                    {
                        output.WriteLine("! the screen can't be shown: " + failure.Message);
                    }
                }
                output.Flush();
            }
        }

        static string Rest(string[] words, int from) => string.Join(" ", words.Skip(from));

        /// <summary>Runs one command; true when the screen is to be printed after it.</summary>
        static bool Execute(string line, TextWriter output)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var verb = words[0].ToLowerInvariant();
            switch (verb)
            {
                case "show":
                    return true;
                case "help":
                    output.WriteLine(Help);
                    return false;
                case "tap":
                    Phone.Tap(Rest(words, 1));
                    return true;
                case "action":
                    Phone.Action(Rest(words, 1));
                    return true;
                case "type":
                    Phone.Type(words[1], Rest(words, 2));
                    return true;
                case "return":
                    Phone.Return(words.Length > 1 ? Rest(words, 1) : null);
                    return true;
                case "done":
                    Phone.Done();
                    return true;
                case "pick":
                    Phone.Pick(words[1], int.Parse(words[2], CultureInfo.InvariantCulture), words.Length > 3 ? int.Parse(words[3], CultureInfo.InvariantCulture) : 0);
                    return true;
                case "date":
                    Phone.PickDate(words[1], DateTime.Parse(words[2], CultureInfo.InvariantCulture));
                    return true;
                case "switch":
                    Phone.Switch(words[1], words.Length > 2 && (words[2] == "on" || words[2] == "1" || words[2] == "true"));
                    return true;
                case "rows":
                    var rows = Phone.Rows(words.Length > 1 ? words[1] : null);
                    for (int i = 0; i < rows.Count; i++)
                    {
                        output.WriteLine("[" + i + "] " + rows[i]);
                    }
                    return false;
                case "row":
                    if (words.Length > 2)
                    {
                        Phone.TapRow(words[1], int.Parse(words[2], CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        Phone.TapRow(null, int.Parse(words[1], CultureInfo.InvariantCulture));
                    }
                    return true;
                case "scroll":
                    Phone.Scroll(words.Length > 1 ? words[1] : null);
                    return true;
                case "refresh":
                    Phone.Refresh(words.Length > 1 ? words[1] : null);
                    return true;
                case "answer":
                    var parts = Rest(words, 1).Split(" | ");
                    Phone.Answer(parts[0], parts.Skip(1).ToArray());
                    return true;
                case "image":
                    Phone.PickImage(Rest(words, 1));
                    return true;
                case "cancel":
                    Phone.CancelPicker();
                    return true;
                case "back":
                    Phone.Back();
                    return true;
                case "tab":
                    Phone.SelectTab(int.Parse(words[1], CultureInfo.InvariantCulture));
                    return true;
                case "url":
                    if (!Phone.OpenUrl(Rest(words, 1)))
                    {
                        output.WriteLine("(the app did not take the link)");
                    }
                    return true;
                case "offline":
                    Phone.Online = false;
                    return true;
                case "online":
                    Phone.Online = true;
                    return true;
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1], CultureInfo.InvariantCulture)));
                    return true;
                default:
                    output.WriteLine("unknown command; 'help' lists them");
                    return false;
            }
        }
    }
}
