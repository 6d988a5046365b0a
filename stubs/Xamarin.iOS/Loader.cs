// Part of the iOS stand-in: what storyboards and nibs do on a phone. No storyboard or xib is written: a controller, view
// or cell is made by its [Register] name found in the app's assembly, its [Outlet]s are made as new views of their
// declared types, and AwakeFromNib runs. The one part of a storyboard that code can't show, where a segue goes, is
// the app's embedded resource Storyboard.json:
//   { "segues": { "id": "RegisterName" }, "roots": [ "segue id that replaces the window's root" ],
//     "controllers": { "storyboard id": "RegisterName" }, "tabs": { "RegisterName of a tab bar": [ "RegisterName", ... ] } }
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using CoreGraphics;
using Foundation;
using UIKit;

namespace iOSDevice
{
    public static class Loader
    {
        const int OutletDepth = 4;
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly ConditionalWeakTable<NSObject, Connection> connections = new ConditionalWeakTable<NSObject, Connection>();
        static Dictionary<string, Type> types;
        static Table table;

        sealed class Connection
        {
            public object Owner;
            public string Name;
        }

        sealed class Table
        {
            public Dictionary<string, string> Segues = new Dictionary<string, string>();
            public Dictionary<string, string> Controllers = new Dictionary<string, string>();
            public Dictionary<string, List<string>> Tabs = new Dictionary<string, List<string>>();
            public HashSet<string> Roots = new HashSet<string>();
        }

        /// <summary>The app's assembly: where [Register] classes and Storyboard.json are looked for first.</summary>
        public static Assembly AppAssembly { get; private set; }

        internal static void Reset(Assembly app)
        {
            AppAssembly = app;
            types = null;
            table = null;
        }

        static IEnumerable<Assembly> Assemblies()
        {
            var stub = typeof(UIView).Assembly;
            var list = new List<Assembly>();
            if (AppAssembly != null)
            {
                list.Add(AppAssembly);
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly == stub || assembly.IsDynamic || list.Contains(assembly))
                {
                    continue;
                }
                var name = assembly.GetName().Name ?? string.Empty;
                if (name.StartsWith("System") || name.StartsWith("Microsoft") || name.StartsWith("xunit") || name == "mscorlib" || name == "netstandard")
                {
                    continue;
                }
                list.Add(assembly);
            }
            return list;
        }

        /// <summary>The class with that [Register] name, else the class of that name.</summary>
        public static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (types == null)
            {
                var found = new Dictionary<string, Type>();
                var byName = new Dictionary<string, Type>();
                foreach (var assembly in Assemblies())
                {
                    Type[] all;
                    try
                    {
                        all = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException error)
                    {
                        all = error.Types.Where(type => type != null).ToArray();
                    }
                    foreach (var type in all)
                    {
                        if (!typeof(NSObject).IsAssignableFrom(type) || type.IsAbstract)
                        {
                            continue;
                        }
                        var register = type.GetCustomAttribute<RegisterAttribute>(false);
                        if (register?.Name != null && !found.ContainsKey(register.Name))
                        {
                            found[register.Name] = type;
                        }
                        if (!byName.ContainsKey(type.Name))
                        {
                            byName[type.Name] = type;
                        }
                    }
                }
                foreach (var pair in byName)
                {
                    if (!found.ContainsKey(pair.Key))
                    {
                        found[pair.Key] = pair.Value;
                    }
                }
                types = found;
            }
            if (types.TryGetValue(name, out var match))
            {
                return match;
            }
            // A storyboard scene may be of a UIKit class itself (a plain UITabBarController or UINavigationController).
            var platform = typeof(UIView).Assembly.GetType("UIKit." + name);
            return platform != null && typeof(NSObject).IsAssignableFrom(platform) && !platform.IsAbstract ? platform : null;
        }

        static Table Storyboard
        {
            get
            {
                if (table != null)
                {
                    return table;
                }
                table = new Table();
                foreach (var assembly in Assemblies())
                {
                    using (var stream = assembly.GetManifestResourceStream("Storyboard.json"))
                    {
                        if (stream == null)
                        {
                            continue;
                        }
                        using (var document = JsonDocument.Parse(stream, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                        {
                            var root = document.RootElement;
                            if (root.TryGetProperty("segues", out var segues))
                            {
                                foreach (var segue in segues.EnumerateObject())
                                {
                                    table.Segues[segue.Name] = segue.Value.GetString();
                                }
                            }
                            if (root.TryGetProperty("controllers", out var controllers))
                            {
                                foreach (var controller in controllers.EnumerateObject())
                                {
                                    table.Controllers[controller.Name] = controller.Value.GetString();
                                }
                            }
                            if (root.TryGetProperty("tabs", out var tabs))
                            {
                                foreach (var tab in tabs.EnumerateObject())
                                {
                                    table.Tabs[tab.Name] = tab.Value.EnumerateArray().Select(item => item.GetString()).ToList();
                                }
                            }
                            if (root.TryGetProperty("roots", out var roots))
                            {
                                foreach (var item in roots.EnumerateArray())
                                {
                                    table.Roots.Add(item.GetString());
                                }
                            }
                        }
                    }
                    break;
                }
                return table;
            }
        }

        /// <summary>Made as the Objective-C runtime makes it: the (IntPtr) constructor, else the one without arguments.</summary>
        public static object Create(Type type)
        {
            var handle = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr) }, null);
            if (handle != null)
            {
                // A real device passes the native object's handle to this constructor, whereas
                // this stub always passes IntPtr.Zero, so no native object stands behind the
                // result.
                return handle.Invoke(new object[] { IntPtr.Zero });
            }
            var plain = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (plain != null)
            {
                return plain.Invoke(null);
            }
            var framed = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(CGRect) }, null);
            return framed?.Invoke(new object[] { CGRect.Empty });
        }

        /// <summary>A storyboard's InstantiateViewController: the id through the table's "controllers", then by [Register] name.</summary>
        public static UIViewController CreateController(string identifier)
        {
            var name = Storyboard.Controllers.TryGetValue(identifier ?? string.Empty, out var mapped) ? mapped : identifier;
            var type = FindType(name);
            if (type == null || !typeof(UIViewController).IsAssignableFrom(type))
            {
                // Real UIKit raises an Objective-C NSInvalidArgumentException for an unknown
                // identifier; this stub throws a managed InvalidOperationException instead.
                throw new InvalidOperationException("Storyboard doesn't contain a view controller with identifier '" + identifier + "' (no [Register(\"" + name + "\")] controller in the app)");
            }
            var controller = (UIViewController)Create(type);
            // A real controller's Storyboard is the storyboard that instantiated it, but this stub
            // always gives it one named "Main", whichever storyboard asked.
            controller.Storyboard = UIStoryboard.FromName("Main", null);
            if (controller is UITabBarController tabs && Storyboard.Tabs.TryGetValue(name, out var children))
            {
                tabs.ViewControllers = children.Select(child => (UIViewController)new UINavigationController(CreateController(child))).ToArray();
            }
            controller.AwakeFromNib();
            return controller;
        }

        internal static UIViewController CreateSegueDestination(string identifier, UIStoryboard storyboard)
        {
            if (!Storyboard.Segues.TryGetValue(identifier ?? string.Empty, out var name))
            {
                throw new InvalidOperationException("Receiver has no segue with identifier '" + identifier + "' (not in the app's Storyboard.json)");
            }
            var controller = CreateController(name);
            controller.Storyboard = storyboard ?? UIStoryboard.FromName("Main", null);
            return controller;
        }

        internal static bool SegueReplacesRoot(string identifier) => Storyboard.Roots.Contains(identifier ?? string.Empty);

        /// <summary>A nib: the view class of that [Register] name, with its outlets, after AwakeFromNib.</summary>
        public static UIView CreateView(string nibName, NSObject owner)
        {
            var type = FindType(nibName);
            if (type == null || !typeof(UIView).IsAssignableFrom(type))
            {
                // A nib missing from the bundle raises an Objective-C exception in real UIKit;
                // here it is a managed InvalidOperationException, and the name is matched to a
                // [Register] class rather than to a nib file.
                throw new InvalidOperationException("Could not load NIB in bundle with name '" + nibName + "' (no [Register(\"" + nibName + "\")] view in the app)");
            }
            return CreateOutletView(type, 0);
        }

        internal static UITableViewCell CreateCell(Type type, string identifier)
        {
            if (type == null)
            {
                var named = FindType(identifier);
                type = named != null && typeof(UITableViewCell).IsAssignableFrom(named) ? named : null;
            }
            if (type == null)
            {
                return null;
            }
            // UIKit builds a cell registered by class through its style and reuse-identifier
            // initializer and runs awakeFromNib only for cells loaded from a nib, whereas this
            // stub builds every cell through Create and always runs AwakeFromNib.
            var cell = (UITableViewCell)Create(type);
            if (cell == null)
            {
                return null;
            }
            cell.ReuseIdentifier = identifier;
            FillOutlets(cell, cell.ContentView, 1);
            cell.AwakeFromNib();
            return cell;
        }

        static UIView CreateOutletView(Type type, int depth)
        {
            var view = Create(type) as UIView;
            if (view == null)
            {
                return null;
            }
            if (depth < OutletDepth && type.Assembly != typeof(UIView).Assembly)
            {
                FillOutlets(view, view is UITableViewCell cell ? cell.ContentView : view, depth + 1);
            }
            view.AwakeFromNib();
            return view;
        }

        /// <summary>The [Outlet] members of an object, from its first base class in the app to the class itself.</summary>
        public static List<(string name, Type type, Func<object> get, Action<object> set)> Outlets(object owner)
        {
            var list = new List<(string, Type, Func<object>, Action<object>)>();
            var chain = new List<Type>();
            for (var type = owner.GetType(); type != null && type.Assembly != typeof(UIView).Assembly; type = type.BaseType)
            {
                chain.Insert(0, type);
            }
            foreach (var type in chain)
            {
                foreach (var member in type.GetMembers(Members).OrderBy(member => member.MetadataToken))
                {
                    if (member.GetCustomAttribute<OutletAttribute>() == null)
                    {
                        continue;
                    }
                    if (member is PropertyInfo property && property.GetMethod != null)
                    {
                        list.Add((property.Name, property.PropertyType, () => property.GetValue(owner), property.SetMethod == null ? null : value => property.SetValue(owner, value)));
                    }
                    else if (member is FieldInfo field)
                    {
                        list.Add((field.Name, field.FieldType, () => field.GetValue(owner), value => field.SetValue(owner, value)));
                    }
                }
            }
            return list;
        }

        /// <summary>Makes each empty [Outlet] of owner as a new object of its declared type; views go into container.</summary>
        public static void FillOutlets(object owner, UIView container, int depth = 0)
        {
            foreach (var outlet in Outlets(owner))
            {
                if (outlet.set == null || outlet.get() != null || outlet.type.IsAbstract || outlet.type.IsInterface)
                {
                    continue;
                }
                object made;
                // A real nib unarchives each outlet with the frame, constraints and properties set
                // in the designer, while this stub gives every outlet a newly constructed object
                // in its default state.
                if (typeof(UIView).IsAssignableFrom(outlet.type))
                {
                    made = CreateOutletView(outlet.type, depth);
                }
                else if (typeof(NSObject).IsAssignableFrom(outlet.type))
                {
                    made = Create(outlet.type);
                }
                else
                {
                    continue;
                }
                if (made == null)
                {
                    continue;
                }
                outlet.set(made);
                connections.AddOrUpdate((NSObject)made, new Connection { Owner = owner, Name = outlet.name });
                if (made is UIView view && view.Superview == null && container != null && view != container)
                {
                    container.AddSubview(view);
                }
            }
        }

        /// <summary>The outlet name a view was made for, and the object that holds it.</summary>
        public static (object owner, string name) ConnectionOf(NSObject item)
        {
            return item != null && connections.TryGetValue(item, out var connection) ? (connection.Owner, connection.Name) : (null, null);
        }

        /// <summary>
        /// A storyboard connects a control's event to an [Action] of the outlet's owner; the designer names it
        /// Outlet_Event (signInButton's TouchUpInside: SignInButton_TouchUpInside). Runs those connected to this event.
        /// </summary>
        internal static void RunConnectedActions(UIControl control, UIControlEvent kind)
        {
            var (owner, name) = ConnectionOf(control);
            if (owner == null)
            {
                return;
            }
            foreach (var method in ActionMethods(owner))
            {
                var actionName = method.Name;
                var separator = actionName.LastIndexOf('_');
                if (separator < 0)
                {
                    continue;
                }
                if (string.Equals(actionName.Substring(0, separator), name, StringComparison.OrdinalIgnoreCase) && actionName.Substring(separator + 1) == kind.ToString())
                {
                    InvokeAction(owner, method, control);
                }
            }
        }

        internal static IEnumerable<MethodInfo> ActionMethods(object owner)
        {
            for (var type = owner.GetType(); type != null && type.Assembly != typeof(UIView).Assembly; type = type.BaseType)
            {
                foreach (var method in type.GetMethods(Members))
                {
                    if (method.GetCustomAttribute<ActionAttribute>() != null || method.GetCustomAttribute<ExportAttribute>() != null)
                    {
                        yield return method;
                    }
                }
            }
        }

        internal static void InvokeAction(object owner, MethodInfo method, object sender)
        {
            var parameters = method.GetParameters();
            var arguments = new object[parameters.Length];
            if (parameters.Length > 0 && (sender == null || parameters[0].ParameterType.IsInstanceOfType(sender)))
            {
                arguments[0] = sender;
            }
            try
            {
                method.Invoke(owner, arguments);
            }
            catch (TargetInvocationException error)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error.InnerException).Throw();
            }
        }
    }
}
