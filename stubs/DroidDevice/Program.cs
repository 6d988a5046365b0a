// The console device of the Android stand-in: loads the app's assembly (with the libraries beside
// it), starts its launcher activity, prints the screen after each command read from stdin.
// Usage: DroidDevice <path to the app's .dll>; `help` lists the commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

namespace DroidDevice
{
    public static class Program
    {
        const string Help = @"commands (ids are the names in the app's Resource.Id; rows count from 0):
  tap <id> [in <list> <row>]        tap a view (in a list's row);  tap <text...>: the shown view
                                    with that text, when no id matches (a day of the month: tap 15)
  type <id> <text...>               replace a field's text
  check <id> on|off [in <list> <row>]
  pick <id> <n>                     choose a spinner's item;  pick <n>: in the open spinner list
  row <list> <n>                    tap a list's row
  scroll <list>                     scroll a list to its end
  link <id> <n> [in <list> <row>]   tap the n-th link of a text
  menu <id>                         tap an options-menu item
  search <text...> | search         search in the shown search view | close it
  dialog <button text|positive|negative|neutral|yyyy-mm-dd>
  file <path>                       answer a camera or gallery request with an image file
  start <activity> [key=value...]   start an activity with those extras, as its caller would
  back | offline | online | show | help | quit";

        public static int Main(string[] args)
        {
            if (args.Length != 1 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: DroidDevice <path to the app's .dll>");
                return 2;
            }
            string appPath = Path.GetFullPath(args[0]);
            var resolver = new AssemblyDependencyResolver(appPath);
            AssemblyLoadContext.Default.Resolving += (context, name) =>
            {
                string path = resolver.ResolveAssemblyToPath(name) ?? Path.Combine(Path.GetDirectoryName(appPath), name.Name + ".dll");
                return File.Exists(path) ? context.LoadFromAssemblyPath(path) : null;
            };
            Assembly app = AssemblyLoadContext.Default.LoadFromAssemblyPath(appPath);
            bool echo = Console.IsInputRedirected;
            Run(() => Device.Start(app));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (echo)
                {
                    Console.WriteLine("> " + line);
                }
                if (line == "quit")
                {
                    break;
                }
                if (line == "help")
                {
                    Console.WriteLine(Help);
                    continue;
                }
                Run(() => Execute(line));
            }
            Device.Stop();
            return 0;
        }

        static void Run(Action action)
        {
            try
            {
                action();
                if (!Device.WaitIdle())
                {
                    Console.WriteLine("(the app is still busy)");
                }
            }
            catch (DeviceException exception)
            {
                Console.WriteLine("! " + exception.Message);
            }
            Console.Write(Device.Screen());
        }

        static void Execute(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            (string listId, int row) = InRow(words);
            switch (words[0])
            {
                case "tap":
                    Device.Tap(Word(words, 1) + (listId == null ? string.Concat(words[2..].Select(word => " " + word)) : ""), listId, row);
                    break;
                case "type":
                    Device.Type(Word(words, 1), line.Substring(line.IndexOf(words[1]) + words[1].Length).Trim());
                    break;
                case "check":
                    Device.Check(Word(words, 1), Word(words, 2) != "off", listId, row);
                    break;
                case "pick":
                    if (words.Length == 2)
                    {
                        Device.Pick(Number(words, 1));
                    }
                    else
                    {
                        Device.Pick(Word(words, 1), Number(words, 2));
                    }
                    break;
                case "row":
                    Device.TapRow(Word(words, 1), Number(words, 2));
                    break;
                case "scroll":
                    Device.Scroll(Word(words, 1));
                    break;
                case "link":
                    Device.TapLink(Word(words, 1), Number(words, 2), listId, row);
                    break;
                case "menu":
                    Device.TapMenu(Word(words, 1));
                    break;
                case "search":
                    Device.Search(line.Substring("search".Length).Trim());
                    break;
                case "dialog":
                    Device.AnswerDialog(line.Substring("dialog".Length).Trim());
                    break;
                case "file":
                    Device.AnswerFile(Path.GetFullPath(line.Substring("file".Length).Trim()));
                    break;
                case "start":
                    Device.StartActivity(Word(words, 1), words[2..]);
                    break;
                case "back":
                    Device.Back();
                    break;
                case "offline":
                    Device.SetOnline(false);
                    break;
                case "online":
                    Device.SetOnline(true);
                    break;
                case "show":
                    break;
                default:
                    throw new DeviceException("Unknown command " + words[0] + " (help lists them)");
            }
        }

        static string Word(string[] words, int index) => index < words.Length ? words[index] : throw new DeviceException(words[0] + ": more words are needed (help lists them)");

        static int Number(string[] words, int index) => int.TryParse(Word(words, index), out int number) ? number : throw new DeviceException(words[index] + " is no number");

        /// <summary>The `in <list> <row>` at the end of a command, if there is one.</summary>
        static (string, int) InRow(string[] words)
        {
            int index = Array.IndexOf(words, "in");
            if (words[0] == "type" || words[0] == "search" || index < 2 || index + 2 != words.Length - 1 || !int.TryParse(words[index + 2], out int row))
            {
                return (null, -1);
            }
            return (words[index + 1], row);
        }
    }
}
