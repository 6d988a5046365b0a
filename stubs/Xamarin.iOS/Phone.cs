// Part of the iOS stand-in: the device. The in-process API that the console (DeviceConsole) and the app's tests use:
// it starts the app, shows the screen on top as text, and taps, types, picks and answers as a user would. Every call
// runs on the UI thread and returns when the app is idle again.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Foundation;
using UIKit;

namespace iOSDevice
{
    public static class Phone
    {
        /// <summary>
        /// A phone's table shows as many rows as its height holds, but here every table shows a
        /// fixed window of ten rows from FirstShownRow, for the layout pass, Rows, TapRow, Scroll
        /// and the screen text alike.
        /// </summary>
        const int ShownRows = 10;
        static bool online = true;
        static string dataFolder;
        static IWebProxy directProxy;

        /// <summary>Where NSUserDefaults is kept: IOSDEVICE_DATA, else ~/.local/share/iOSDevice.</summary>
        public static string DataFolder
        {
            get => dataFolder ?? Environment.GetEnvironmentVariable("IOSDEVICE_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "iOSDevice");
            set
            {
                dataFolder = value;
                NSUserDefaults.Forget();
            }
        }

        /// <summary>The network switch: off, reachability answers "not reachable" and HTTP requests fail.</summary>
        public static bool Online
        {
            get => online;
            set
            {
                if (directProxy == null)
                {
                    directProxy = HttpClient.DefaultProxy;
                }
                online = value;
                // Going offline does not take a network down: HttpClient.DefaultProxy and
                // WebRequest.DefaultWebProxy are set for the whole process to a proxy at a local
                // address. Going back online restores the HttpClient default captured on the first
                // switch, while WebRequest.DefaultWebProxy becomes null rather than its earlier
                // value.
                var dead = new WebProxy("http://127.0.0.1:9") { BypassProxyOnLocal = false };
                HttpClient.DefaultProxy = value ? directProxy : dead;
                WebRequest.DefaultWebProxy = value ? null : dead;
            }
        }

        /// <summary>URLs handed to other apps through UIApplication.OpenUrl (tel:, mailto:, ...).</summary>
        public static List<string> OpenedUrls { get; } = new List<string>();

        /// <summary>Where the device prints what it hands over; the console sets it.</summary>
        public static TextWriter Output { get; set; }

        public static TimeSpan IdleTimeout { get; set; } = TimeSpan.FromSeconds(30);

        internal static UIResponder FirstResponder { get; set; }
        internal static List<UIAlertView> AlertViews { get; } = new List<UIAlertView>();

        /// <summary>Starts the app: makes the delegate and calls FinishedLaunching on a new UI thread.</summary>
        public static void Launch(Type appDelegate)
        {
            Stop();
            var loop = MainLoop.Create();
            loop.Start(() => Boot(appDelegate));
            WaitIdle();
            if (Get(Layout))
            {
                WaitIdle();
            }
            ThrowNewErrors(0);
        }

        internal static void Boot(Type appDelegate)
        {
            Loader.Reset(appDelegate.Assembly);
            FirstResponder = null;
            AlertViews.Clear();
            OpenedUrls.Clear();
            var application = new UIApplication();
            UIApplication.SharedApplication = application;
            var del = (UIApplicationDelegate)Loader.Create(appDelegate);
            application.Delegate = del;
            var options = new NSDictionary();
            del.WillFinishLaunching(application, options);
            del.FinishedLaunching(application, options);
        }

        /// <summary>Ends the UI thread; the next Launch starts from nothing (NSUserDefaults stays in its file).</summary>
        public static void Stop()
        {
            MainLoop.Current.Stop();
            FirstResponder = null;
            AlertViews.Clear();
            UIApplication.SharedApplication = new UIApplication();
            NSUserDefaults.Forget();
        }

        public static bool WaitIdle() => MainLoop.Current.WaitIdle(IdleTimeout);

        static void ThrowNewErrors(int before)
        {
            var errors = MainLoop.Current.Errors;
            lock (errors)
            {
                if (errors.Count > before)
                {
                    throw new InvalidOperationException("The app crashed: " + errors[before].Message, errors[before]);
                }
            }
        }

        /// <summary>Runs code on the UI thread, then waits until the app is idle; an error the app lets through is thrown.</summary>
        public static void Run(Action action)
        {
            var before = MainLoop.Current.Errors.Count;
            MainLoop.Current.Send(action);
            WaitIdle();
            if (Get(Layout))
            {
                WaitIdle();
            }
            ThrowNewErrors(before);
        }

        /// <summary>
        /// What a phone's layout pass does for the screen on top: each table shows its rows (GetCell, WillDisplay).
        /// True when a row was new, so that the app may have more to do.
        /// </summary>
        static bool Layout()
        {
            var top = Visible(Window?.RootViewController, true);
            var made = false;
            if (top == null)
            {
                return made;
            }
            foreach (var table in Roots(top).SelectMany(Tree).OfType<UITableView>().Where(IsShown).ToList())
            {
                try
                {
                    var before = table.CellsMade;
                    table.ShowRows(ShownRows);
                    made = made || table.CellsMade != before;
                }
                catch (Exception error)
                {
                    Console.Error.WriteLine("a table's source failed: " + error.Message);
                }
            }
            return made;
        }

        public static T Get<T>(Func<T> read)
        {
            T value = default;
            MainLoop.Current.Send(() => value = read());
            return value;
        }

        // ---- what is on screen ----

        public static UIWindow Window => UIApplication.SharedApplication.KeyWindow ?? UIApplication.SharedApplication.Delegate?.Window;

        /// <summary>The controller on top: the last presented, the top of a navigation stack, the selected tab.</summary>
        public static UIViewController Top => Get(() => VisibleController(Window?.RootViewController));

        public static UIViewController VisibleController(UIViewController controller) => Visible(controller, false);

        static UIViewController Visible(UIViewController controller, bool stopAtAlerts)
        {
            while (controller != null)
            {
                if (controller.PresentedViewController != null && !(stopAtAlerts && controller.PresentedViewController is UIAlertController))
                {
                    controller = controller.PresentedViewController;
                }
                else if (controller is UINavigationController navigation && !(controller is UIImagePickerController) && navigation.TopViewController != null)
                {
                    controller = navigation.TopViewController;
                }
                else if (controller is UITabBarController tabs && tabs.SelectedViewController != null)
                {
                    controller = tabs.SelectedViewController;
                }
                else
                {
                    return controller;
                }
            }
            return null;
        }

        /// <summary>The open alert (an alert controller or an old UIAlertView), or null.</summary>
        public static AlertInfo Alert => Get(() =>
        {
            if (AlertViews.Count > 0)
            {
                var view = AlertViews.Last();
                return new AlertInfo(view.Title, view.Message, view.Buttons);
            }
            return VisibleController(Window?.RootViewController) is UIAlertController alert ? new AlertInfo(alert.Title, alert.Message, alert.Actions.Select(action => action.Title).ToArray()) : null;
        });

        // ---- lifecycle, as containers forward it ----

        internal static void Appear(UIViewController controller, bool animated)
        {
            var view = controller.View;
            controller.ViewWillAppear(animated);
            foreach (var child in Shown(controller))
            {
                Appear(child, animated);
            }
        }

        internal static void AppearDone(UIViewController controller, bool animated)
        {
            controller.Appeared = true;
            controller.ViewDidAppear(animated);
            foreach (var child in Shown(controller))
            {
                AppearDone(child, animated);
            }
        }

        internal static void Disappear(UIViewController controller, bool animated, bool will)
        {
            if (controller == null)
            {
                return;
            }
            if (will)
            {
                if (FirstResponder is UIView editing && controller.IsViewLoaded && editing.IsDescendantOfView(controller.View))
                {
                    editing.ResignFirstResponder();
                }
                controller.ViewWillDisappear(animated);
            }
            else
            {
                controller.Appeared = false;
                controller.ViewDidDisappear(animated);
            }
            foreach (var child in Shown(controller))
            {
                Disappear(child, animated, will);
            }
        }

        static IEnumerable<UIViewController> Shown(UIViewController controller)
        {
            if (controller is UINavigationController navigation && navigation.TopViewController != null)
            {
                yield return navigation.TopViewController;
            }
            else if (controller is UITabBarController tabs && tabs.SelectedViewController != null)
            {
                yield return tabs.SelectedViewController;
            }
        }

        internal static void HandOver(string url)
        {
            OpenedUrls.Add(url);
            Output?.WriteLine("OPEN URL " + url);
        }

        // ---- finding a view by name ----

        static bool IsShown(UIView view)
        {
            for (var current = view; current != null; current = current.Superview)
            {
                if (current.Hidden || current.Alpha <= 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>The views the user can reach, the uppermost first: the window's other views, the top controller's view, the keyboard's bars.</summary>
        static List<UIView> Roots(UIViewController top)
        {
            var roots = new List<UIView>();
            var window = Window;
            if (window != null)
            {
                roots.AddRange(window.Subviews.Where(view => window.RootViewController == null || view != window.RootViewController.View).Reverse());
            }
            if (top != null && !(top is UIAlertController))
            {
                roots.Add(top.View);
            }
            if (FirstResponder != null)
            {
                if (FirstResponder.InputAccessoryView != null)
                {
                    roots.Add(FirstResponder.InputAccessoryView);
                }
                if (FirstResponder.InputView != null)
                {
                    roots.Add(FirstResponder.InputView);
                }
            }
            return roots;
        }

        static IEnumerable<UIView> Tree(UIView view)
        {
            yield return view;
            foreach (var child in view.Subviews)
            {
                foreach (var item in Tree(child))
                {
                    yield return item;
                }
            }
            if (view is UITableView table)
            {
                foreach (var cell in table.VisibleCells)
                {
                    foreach (var item in Tree(cell))
                    {
                        yield return item;
                    }
                }
            }
        }

        static string ShownText(object item)
        {
            switch (item)
            {
                case UIButton button:
                    return button.CurrentTitle;
                case UILabel label:
                    return label.Text;
                case UIBarButtonItem barItem:
                    return barItem.Title;
                default:
                    return null;
            }
        }

        /// <summary>
        /// An outlet of the top controller ("signInButton"), a dotted path through outlets ("filterView.applyButton"),
        /// an accessibility identifier, or the shown text of a button, label or bar button ("Try Again").
        /// </summary>
        public static object Find(string name)
        {
            return Get(() => FindOnScreen(name));
        }

        static object FindOnScreen(string name)
        {
            var top = Visible(Window?.RootViewController, true);
            if (top == null)
            {
                return null;
            }
            if (name.Contains('.'))
            {
                object current = top;
                foreach (var part in name.Split('.'))
                {
                    var outlet = current == null ? default : Loader.Outlets(current).FirstOrDefault(item => string.Equals(item.name, part, StringComparison.OrdinalIgnoreCase));
                    current = outlet.get?.Invoke();
                }
                if (current != null)
                {
                    return current;
                }
            }
            var views = Roots(top).SelectMany(Tree).ToList();
            var barItems = BarItems(top).ToList();
            var direct = Loader.Outlets(top).FirstOrDefault(item => item.name == name).get?.Invoke();
            // As on a phone, a view taken out of the screen's views (RemoveFromSuperview) is not on screen.
            if (direct != null && (!(direct is UIView outletView) || views.Contains(outletView)))
            {
                return direct;
            }
            var named = views.Where(view => string.Equals(Loader.ConnectionOf(view).name, name, StringComparison.OrdinalIgnoreCase)).ToList();
            var match = named.FirstOrDefault(IsShown) ?? named.FirstOrDefault();
            if (match != null)
            {
                return match;
            }
            match = views.FirstOrDefault(view => view.AccessibilityIdentifier == name && IsShown(view));
            if (match != null)
            {
                return match;
            }
            var wanted = name.Trim();
            var byText = views.Where(view => IsShown(view) && (view is UIButton || view is UILabel) && string.Equals(ShownText(view)?.Trim(), wanted, StringComparison.OrdinalIgnoreCase)).ToList();
            var textMatch = byText.OfType<UIButton>().Cast<UIView>().FirstOrDefault() ?? byText.FirstOrDefault();
            if (textMatch != null)
            {
                return textMatch;
            }
            return barItems.FirstOrDefault(item => string.Equals(item.Title?.Trim(), wanted, StringComparison.OrdinalIgnoreCase) || item.AccessibilityIdentifier == name);
        }

        static IEnumerable<UIBarButtonItem> BarItems(UIViewController top)
        {
            var items = new List<UIBarButtonItem>();
            for (var controller = top; controller != null; controller = controller.ParentViewController)
            {
                items.AddRange(controller.NavigationItem.AllItems);
            }
            if (FirstResponder?.InputAccessoryView is UIToolbar toolbar)
            {
                items.AddRange(toolbar.Items);
            }
            var window = Window;
            if (window != null)
            {
                items.AddRange(window.Subviews.SelectMany(Tree).OfType<UIToolbar>().Where(IsShown).SelectMany(bar => bar.Items));
            }
            if (top != null)
            {
                items.AddRange(Tree(top.View).OfType<UIToolbar>().Where(IsShown).SelectMany(bar => bar.Items));
            }
            return items;
        }

        public static T Outlet<T>(string name) where T : class => Find(name) as T;

        static T Require<T>(string name) where T : class
        {
            var found = FindOnScreen(name);
            if (found is T match)
            {
                return match;
            }
            throw new InvalidOperationException(found == null ? "nothing named '" + name + "' on screen" : "'" + name + "' is a " + found.GetType().Name + ", not a " + typeof(T).Name);
        }

        // ---- what the user does ----

        /// <summary>A tap: a button's touch events, a bar button's click, a switch's toggle, a field's focus, a view's tap gestures.</summary>
        public static void Tap(string name)
        {
            Run(() =>
            {
                var found = FindOnScreen(name) ?? throw new InvalidOperationException("nothing named '" + name + "' on screen");
                if (found is UIBarButtonItem barItem)
                {
                    if (!barItem.Enabled)
                    {
                        throw new InvalidOperationException("'" + name + "' is disabled");
                    }
                    barItem.Click();
                    return;
                }
                var view = found as UIView ?? throw new InvalidOperationException("'" + name + "' is no view");
                if (!IsShown(view))
                {
                    throw new InvalidOperationException("'" + name + "' is hidden");
                }
                TapView(view, name);
            });
        }

        static void TapView(UIView view, string name)
        {
            // UIKit turns user interaction off for labels and image views by default, and a tap on
            // one reaches the views above it. The same happens here: such views pass this check,
            // and the walk up the superviews below skips any view whose interaction is off.
            if (!view.UserInteractionEnabled && !(view is UIImageView || view is UILabel))
            {
                throw new InvalidOperationException("'" + name + "' takes no touches");
            }
            if (view is UIControl control && !control.Enabled)
            {
                throw new InvalidOperationException("'" + name + "' is disabled");
            }
            switch (view)
            {
                case UITextField field:
                    field.BecomeFirstResponder();
                    return;
                case UITextView textView when textView.Editable:
                    textView.BecomeFirstResponder();
                    return;
                case UISwitch toggle:
                    toggle.On = !toggle.On;
                    toggle.Raise(UIControlEvent.ValueChanged);
                    return;
                case UIControl touched:
                    if (FirstResponder is UIView editing && editing != touched)
                    {
                        editing.ResignFirstResponder();
                    }
                    touched.Raise(UIControlEvent.TouchDown);
                    touched.Raise(UIControlEvent.TouchUpInside);
                    touched.Raise(UIControlEvent.PrimaryActionTriggered);
                    return;
            }
            for (var current = view; current != null; current = current.Superview)
            {
                var recognizers = current.GestureRecognizers.Where(recognizer => recognizer.Enabled && (recognizer is UITapGestureRecognizer || recognizer.GetType() == typeof(UIGestureRecognizer))).ToList();
                if (recognizers.Count > 0 && current.UserInteractionEnabled)
                {
                    foreach (var recognizer in recognizers)
                    {
                        recognizer.Recognize();
                    }
                    return;
                }
            }
            throw new InvalidOperationException("'" + name + "' does nothing when tapped");
        }

        /// <summary>Runs an [Action] of the top controller (or of a view on screen) by its name, as its storyboard connection would.</summary>
        public static void Action(string name)
        {
            Run(() =>
            {
                var top = Visible(Window?.RootViewController, true) ?? throw new InvalidOperationException("no screen");
                var owners = new List<object> { top };
                owners.AddRange(Roots(top).SelectMany(Tree).Where(view => view.GetType().Assembly != typeof(UIView).Assembly));
                var wanted = name.TrimEnd(':');
                foreach (var owner in owners)
                {
                    var method = Loader.ActionMethods(owner).FirstOrDefault(item => string.Equals(item.Name, wanted, StringComparison.OrdinalIgnoreCase) || string.Equals(SelectorOf(item), wanted, StringComparison.OrdinalIgnoreCase));
                    if (method == null)
                    {
                        continue;
                    }
                    var separator = method.Name.LastIndexOf('_');
                    var outletName = separator > 0 ? method.Name.Substring(0, separator) : method.Name;
                    var sender = Loader.Outlets(owner).FirstOrDefault(item => string.Equals(item.name, outletName, StringComparison.OrdinalIgnoreCase)).get?.Invoke();
                    Loader.InvokeAction(owner, method, sender);
                    return;
                }
                throw new InvalidOperationException("no [Action] '" + name + "' on screen (an action declared but never written is not in the build)");
            });
        }

        static string SelectorOf(System.Reflection.MethodInfo method)
        {
            var action = (ActionAttribute)Attribute.GetCustomAttribute(method, typeof(ActionAttribute));
            var export = (ExportAttribute)Attribute.GetCustomAttribute(method, typeof(ExportAttribute));
            return (action?.Selector ?? export?.Selector)?.TrimEnd(':');
        }

        /// <summary>Types into a field or text view: it takes focus, its text is cleared, then each key is typed.</summary>
        public static void Type(string name, string text)
        {
            Run(() =>
            {
                var found = FindOnScreen(name);
                switch (found)
                {
                    case UITextField field:
                        if (!field.Enabled || !IsShown(field))
                        {
                            throw new InvalidOperationException("'" + name + "' can't be edited");
                        }
                        field.BecomeFirstResponder();
                        if (field.Text.Length > 0)
                        {
                            // Keys typed on a phone go in at the cursor and keep the text already
                            // there, but here the whole text is replaced first. The new text then
                            // goes in at the end one text element at a time, so an emoji or an
                            // accented letter made of several chars counts as one key.
                            field.Replace(new NSRange(0, field.Text.Length), string.Empty);
                        }
                        foreach (var key in StringInfoElements(text))
                        {
                            field.Replace(new NSRange(field.Text.Length, 0), key);
                        }
                        break;
                    case UITextView textView:
                        if (!textView.Editable || !IsShown(textView))
                        {
                            throw new InvalidOperationException("'" + name + "' can't be edited");
                        }
                        textView.BecomeFirstResponder();
                        if (textView.Text.Length > 0)
                        {
                            textView.Replace(new NSRange(0, textView.Text.Length), string.Empty);
                        }
                        foreach (var key in StringInfoElements(text))
                        {
                            textView.Replace(new NSRange(textView.Text.Length, 0), key);
                        }
                        break;
                    default:
                        throw new InvalidOperationException(found == null ? "nothing named '" + name + "' on screen" : "'" + name + "' is no text field");
                }
            });
        }

        static IEnumerable<string> StringInfoElements(string text)
        {
            var elements = StringInfo.GetTextElementEnumerator(text ?? string.Empty);
            while (elements.MoveNext())
            {
                yield return elements.GetTextElement();
            }
        }

        /// <summary>The keyboard's return key on a field (the one named, else the one being edited).</summary>
        public static void Return(string name = null)
        {
            Run(() =>
            {
                var field = (name == null ? FirstResponder : FindOnScreen(name)) as UITextField ?? throw new InvalidOperationException("no text field to return on");
                field.BecomeFirstResponder();
                field.ShouldReturn?.Invoke(field);
                field.Raise(UIControlEvent.EditingDidEndOnExit);
            });
        }

        /// <summary>Closes the keyboard (the field being edited ends its editing).</summary>
        public static void Done()
        {
            Run(() => FirstResponder?.ResignFirstResponder());
        }

        static object Chooser(string name)
        {
            var found = FindOnScreen(name);
            if (found is UIResponder responder && !(found is UIPickerView) && !(found is UIDatePicker) && responder.InputView != null)
            {
                responder.BecomeFirstResponder();
                return responder.InputView;
            }
            return found;
        }

        /// <summary>Turns a picker (or the picker a field shows as its keyboard) to a row; the model's Selected runs.</summary>
        public static void Pick(string name, int row, int component = 0)
        {
            Run(() =>
            {
                var picker = Chooser(name) as UIPickerView ?? throw new InvalidOperationException("'" + name + "' is no picker");
                if (row < 0 || row >= picker.RowsInComponent(component))
                {
                    throw new InvalidOperationException("the picker has no row " + row);
                }
                // On a phone, selecting a picker row from code does not call the model's Selected,
                // while a user's turn of the wheel does, so Selected is called by hand after the
                // row is set.
                picker.Select(row, component, true);
                picker.Model?.Selected(picker, row, component);
            });
        }

        public static void PickDate(string name, DateTime date)
        {
            Run(() =>
            {
                var picker = Chooser(name) as UIDatePicker ?? throw new InvalidOperationException("'" + name + "' is no date picker");
                picker.Date = (NSDate)date;
                // Setting a date picker's Date from code sends no ValueChanged on a phone, while a
                // user's change does, so the event is raised here by hand.
                picker.Raise(UIControlEvent.ValueChanged);
            });
        }

        public static void Switch(string name, bool on)
        {
            Run(() =>
            {
                var toggle = FindOnScreen(name) as UISwitch ?? throw new InvalidOperationException("'" + name + "' is no switch");
                if (toggle.On != on)
                {
                    toggle.On = on;
                    // Setting On from code sends no ValueChanged on a phone, so the event is
                    // raised by hand, and only when the state actually changes, as a user's flip
                    // would.
                    toggle.Raise(UIControlEvent.ValueChanged);
                }
            });
        }

        static UITableView Table(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                return FindOnScreen(name) as UITableView ?? throw new InvalidOperationException("'" + name + "' is no table");
            }
            var top = Visible(Window?.RootViewController, true);
            return Roots(top).SelectMany(Tree).OfType<UITableView>().FirstOrDefault(IsShown) ?? throw new InvalidOperationException("no table on screen");
        }

        /// <summary>The texts of the rows shown (the first ten from the scroll position), numbered from the first row.</summary>
        public static List<string> Rows(string table = null)
        {
            var rows = new List<string>();
            Run(() =>
            {
                var view = Table(table);
                rows.AddRange(view.ShowRows(ShownRows).Select(row => CellText(row.cell)));
            });
            return rows;
        }

        /// <summary>A tap on a row (numbered over all sections from 0): RowSelected runs.</summary>
        public static void TapRow(string table, int row)
        {
            Run(() =>
            {
                var view = Table(table);
                var path = view.PathOfRow(row) ?? throw new InvalidOperationException("the table has no row " + row);
                // A row can only be tapped on a phone once it is scrolled into view. When the row
                // lies outside the ten shown, the window jumps to start at that row, and those
                // rows get their cells before RowSelected runs. For example, with rows 0 to 9
                // shown, a tap on row 25 shows rows 25 to 34.
                if (row < view.FirstShownRow || row >= view.FirstShownRow + ShownRows)
                {
                    view.FirstShownRow = row;
                }
                view.ShowRows(ShownRows);
                view.TapRow(path);
            });
        }

        /// <summary>Scrolls a table down by a screen of rows: the newly shown rows get WillDisplay (paging loads there).</summary>
        public static void Scroll(string table = null)
        {
            Run(() =>
            {
                var view = Table(table);
                view.ShowRows(ShownRows);
                view.Scroll(ShownRows);
                view.ShowRows(ShownRows);
            });
        }

        /// <summary>Pull to refresh: the table's refresh control raises ValueChanged.</summary>
        public static void Refresh(string table = null)
        {
            Run(() =>
            {
                var view = Table(table);
                var control = view.RefreshControl ?? throw new InvalidOperationException("the table has no refresh control");
                view.FirstShownRow = 0;
                // A pull to refresh on a phone starts at the top of the table and raises
                // ValueChanged, while BeginRefreshing from code raises nothing. So the window is
                // reset to row 0, the spinner is started, and the event is then raised by hand.
                control.BeginRefreshing();
                control.Raise(UIControlEvent.ValueChanged);
            });
        }

        /// <summary>Answers the open alert or action sheet with a button (its title or number); texts go into its fields first.</summary>
        public static void Answer(string button, params string[] texts)
        {
            Run(() =>
            {
                if (AlertViews.Count > 0)
                {
                    var view = AlertViews.Last();
                    var titles = view.Buttons;
                    var index = Array.FindIndex(titles, title => string.Equals(title, button, StringComparison.OrdinalIgnoreCase));
                    if (index < 0 && !(int.TryParse(button, out index) && index >= 0 && index < titles.Length))
                    {
                        throw new InvalidOperationException("the alert has no button '" + button + "'");
                    }
                    view.Choose(index);
                    return;
                }
                var alert = VisibleController(Window?.RootViewController) as UIAlertController ?? throw new InvalidOperationException("no alert is open");
                for (int i = 0; i < texts.Length && i < alert.TextFields.Length; i++)
                {
                    alert.TextFields[i].Text = texts[i];
                }
                var actions = alert.Actions;
                var action = actions.FirstOrDefault(item => string.Equals(item.Title, button, StringComparison.OrdinalIgnoreCase));
                if (action == null && int.TryParse(button, out var number) && number >= 0 && number < actions.Length)
                {
                    action = actions[number];
                }
                if (action == null || !action.Enabled)
                {
                    throw new InvalidOperationException("the alert has no button '" + button + "'");
                }
                alert.Choose(action);
            });
        }

        /// <summary>Answers the open image picker with an image file of this machine.</summary>
        public static void PickImage(string path)
        {
            Run(() =>
            {
                var picker = VisibleController(Window?.RootViewController) as UIImagePickerController ?? throw new InvalidOperationException("no image picker is open");
                if (!File.Exists(path))
                {
                    throw new InvalidOperationException("no file " + path);
                }
                picker.Pick(Path.GetFullPath(path));
            });
        }

        public static void CancelPicker()
        {
            Run(() =>
            {
                var picker = VisibleController(Window?.RootViewController) as UIImagePickerController ?? throw new InvalidOperationException("no image picker is open");
                picker.Cancel();
            });
        }

        /// <summary>The navigation bar's back button (or the swipe back); a presented screen is dismissed.</summary>
        public static void Back()
        {
            Run(() =>
            {
                var top = Visible(Window?.RootViewController, true) ?? throw new InvalidOperationException("no screen");
                var navigation = top.NavigationController;
                if (navigation != null && navigation.ViewControllers.Length > 1 && navigation.PresentedViewController == null)
                {
                    if (top.NavigationItem.HidesBackButton)
                    {
                        throw new InvalidOperationException("this screen hides the back button");
                    }
                    navigation.PopViewController(true);
                    return;
                }
                for (var current = top; current != null; current = current.ParentViewController)
                {
                    if (current.PresentingViewController != null)
                    {
                        current.DismissViewController(true, null);
                        return;
                    }
                }
                throw new InvalidOperationException("nothing to go back to");
            });
        }

        /// <summary>A tap on a tab of the tab bar that holds the top screen.</summary>
        public static void SelectTab(int index)
        {
            Run(() =>
            {
                for (var current = Visible(Window?.RootViewController, true); current != null; current = current.ParentViewController)
                {
                    if (current is UITabBarController tabs)
                    {
                        tabs.TapTab(index);
                        return;
                    }
                }
                throw new InvalidOperationException("no tab bar on screen");
            });
        }

        /// <summary>A link opened from another app (a mail's reset link): the app delegate's OpenUrl.</summary>
        public static bool OpenUrl(string url)
        {
            var handled = false;
            Run(() =>
            {
                var application = UIApplication.SharedApplication;
                var del = application.Delegate;
                var link = new NSUrl(url);
                handled = del.OpenUrl(application, link, new NSDictionary()) || del.OpenUrl(application, link, "com.apple.mobilemail", null) || del.HandleOpenURL(application, link);
            });
            return handled;
        }

        // ---- the screen as text ----

        public static string Screen() => Get(Render);

        static string Render()
        {
            var text = new StringBuilder();
            var window = Window;
            if (window?.RootViewController == null)
            {
                return "(no screen)\n";
            }
            var top = Visible(window.RootViewController, true);
            var names = new Dictionary<UIView, string>();
            text.AppendLine("== " + top.GetType().Name + (string.IsNullOrEmpty(top.Title ?? top.NavigationItem.Title) ? string.Empty : " \"" + (top.Title ?? top.NavigationItem.Title) + "\"") + " ==");
            var navigation = top.NavigationController;
            if (navigation != null)
            {
                text.AppendLine("stack: " + string.Join(" > ", navigation.ViewControllers.Select(controller => controller.GetType().Name)) + (navigation.ViewControllers.Length > 1 && !top.NavigationItem.HidesBackButton ? "   (back)" : string.Empty));
            }
            var bar = BarItems(top).Where(item => item.Title != null).Select(item => "[" + item.Title + "]").ToList();
            if (bar.Count > 0)
            {
                text.AppendLine("bar: " + string.Join(" ", bar.Distinct()));
            }
            var tabs = top.TabBarController;
            if (tabs != null)
            {
                var controllers = tabs.ViewControllers;
                text.AppendLine("tabs: " + string.Join("  ", controllers.Select((controller, index) => index + " " + TabTitle(controller) + (index == tabs.SelectedIndex ? "*" : string.Empty) + (controller.TabBarItem.BadgeValue != null ? " (" + controller.TabBarItem.BadgeValue + ")" : string.Empty))));
            }
            Name(top, names, string.Empty);
            foreach (var view in top.View.Subviews)
            {
                Describe(view, names, text, 1);
            }
            foreach (var view in window.Subviews.Where(view => view != window.RootViewController.View))
            {
                if (IsShown(view))
                {
                    text.AppendLine("popup:");
                    Name(view, names, string.Empty);
                    Describe(view, names, text, 1);
                }
            }
            var presented = VisibleController(window.RootViewController);
            if (presented is UIAlertController alert)
            {
                text.AppendLine((alert.PreferredStyle == UIAlertControllerStyle.ActionSheet ? "ACTION SHEET " : "ALERT ") + Quote(alert.Title) + (string.IsNullOrEmpty(alert.Message) ? string.Empty : ": " + Quote(alert.Message)));
                foreach (var field in alert.TextFields)
                {
                    text.AppendLine("  field " + Quote(field.Text) + (field.Placeholder != null ? " (" + field.Placeholder + ")" : string.Empty));
                }
                text.AppendLine("  answer: " + string.Join("  ", alert.Actions.Select((action, index) => index + " [" + action.Title + "]")));
            }
            foreach (var view in AlertViews)
            {
                text.AppendLine("ALERT " + Quote(view.Title) + (string.IsNullOrEmpty(view.Message) ? string.Empty : ": " + Quote(view.Message)));
                text.AppendLine("  answer: " + string.Join("  ", view.Buttons.Select((title, index) => index + " [" + title + "]")));
            }
            if (top is UIImagePickerController)
            {
                text.AppendLine("IMAGE PICKER: answer with 'image PATH' or 'cancel'");
            }
            if (FirstResponder is UIView editing)
            {
                names.TryGetValue(editing, out var editingName);
                text.AppendLine("editing: " + (editingName ?? editing.GetType().Name));
                if (editing.InputView != null)
                {
                    Describe(editing.InputView, names, text, 1);
                }
                if (editing.InputAccessoryView != null)
                {
                    Describe(editing.InputAccessoryView, names, text, 1);
                }
            }
            if (!online)
            {
                text.AppendLine("(offline)");
            }
            return text.ToString();
        }

        static string TabTitle(UIViewController controller)
        {
            return controller.TabBarItem.Title ?? controller.Title ?? (controller is UINavigationController navigation && navigation.ViewControllers.Length > 0 ? navigation.ViewControllers[0].GetType().Name : controller.GetType().Name);
        }

        static void Name(object owner, Dictionary<UIView, string> names, string prefix)
        {
            foreach (var outlet in Loader.Outlets(owner))
            {
                if (outlet.get() is UIView view && !names.ContainsKey(view))
                {
                    names[view] = prefix + outlet.name;
                    if (view.GetType().Assembly != typeof(UIView).Assembly)
                    {
                        Name(view, names, prefix + outlet.name + ".");
                    }
                }
            }
        }

        static string Quote(string value) => value == null ? "\"\"" : "\"" + value.Replace("\n", "\\n") + "\"";

        static void Describe(UIView view, Dictionary<UIView, string> names, StringBuilder text, int indent)
        {
            names.TryGetValue(view, out var name);
            var shown = !view.Hidden && view.Alpha > 0;
            if (!shown)
            {
                if (name != null)
                {
                    text.Append(' ', indent * 2).AppendLine(name + " " + view.GetType().Name + " (hidden)");
                }
                return;
            }
            string state;
            try
            {
                state = State(view);
            }
            catch (Exception error)
            {
                state = "(failed: " + error.GetType().Name + ")";
            }
            if (name == null && (state == "\"\"" || state == "0 rows"))
            {
                state = null;
            }
            var printed = name != null || state != null || view.GetType().Assembly != typeof(UIView).Assembly;
            if (printed)
            {
                text.Append(' ', indent * 2).AppendLine(((name ?? "-") + " " + view.GetType().Name + (state == null ? string.Empty : " " + state)).TrimEnd());
            }
            if (view.GetType().Assembly != typeof(UIView).Assembly && name == null)
            {
                Name(view, names, string.Empty);
            }
            if (view is UITableView table)
            {
                int total;
                List<(NSIndexPath path, UITableViewCell cell)> rows;
                try
                {
                    total = table.RowCount;
                    rows = table.ShowRows(ShownRows);
                }
                catch (Exception error)
                {
                    text.Append(' ', (indent + 1) * 2).AppendLine("(the table's source failed: " + error.GetType().Name + ": " + error.Message + ")");
                    return;
                }
                var first = table.FirstShownRow;
                for (int i = 0; i < rows.Count; i++)
                {
                    text.Append(' ', (indent + 1) * 2).AppendLine("[" + (first + i) + "] " + CellText(rows[i].cell));
                }
                if (first + rows.Count < total)
                {
                    text.Append(' ', (indent + 1) * 2).AppendLine("... " + (total - first - rows.Count) + " more (scroll)");
                }
                return;
            }
            if ((view is UIPickerView || view is UIButton || view is UILabel || view is UITextField || view is UITextView) && view.GetType().Assembly == typeof(UIView).Assembly)
            {
                return;
            }
            foreach (var child in view.Subviews)
            {
                Describe(child, names, text, printed ? indent + 1 : indent);
            }
        }

        static string State(UIView view)
        {
            var flags = new List<string>();
            string value = null;
            switch (view)
            {
                case UIButton button:
                    value = Quote(button.CurrentTitle ?? string.Empty);
                    if (button.CurrentTitle == null && button.CurrentImage != null)
                    {
                        value = "[" + button.CurrentImage.Name + "]";
                    }
                    if (button.Selected)
                    {
                        flags.Add("selected");
                    }
                    if (!button.Enabled)
                    {
                        flags.Add("disabled");
                    }
                    break;
                case UILabel label:
                    value = Quote(label.Text);
                    break;
                case UITextField field:
                    value = field.SecureTextEntry ? Quote(new string('*', field.Text.Length)) : Quote(field.Text);
                    if (!string.IsNullOrEmpty(field.Placeholder) && field.Text.Length == 0)
                    {
                        value += " (" + field.Placeholder + ")";
                    }
                    if (field.InputView is UIPickerView)
                    {
                        flags.Add("picker");
                    }
                    if (field.InputView is UIDatePicker)
                    {
                        flags.Add("date picker");
                    }
                    if (!field.Enabled)
                    {
                        flags.Add("disabled");
                    }
                    break;
                case UITextView textView:
                    value = Quote(textView.Text);
                    if (!textView.Editable)
                    {
                        flags.Add("read-only");
                    }
                    break;
                case UISwitch toggle:
                    value = toggle.On ? "on" : "off";
                    if (!toggle.Enabled)
                    {
                        flags.Add("disabled");
                    }
                    break;
                case UISegmentedControl segments:
                    value = "segment " + segments.SelectedSegment;
                    break;
                case UIDatePicker date:
                    value = ((DateTime)date.Date).ToLocalTime().ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                    break;
                case UIPickerView picker:
                    var count = (int)picker.RowsInComponent(0);
                    var selected = (int)picker.SelectedRowInComponent(0);
                    value = string.Join("  ", Enumerable.Range(0, Math.Min(count, 30)).Select(row => row + " " + (picker.Model?.GetTitle(picker, row, 0) ?? string.Empty) + (row == selected ? "*" : string.Empty)));
                    break;
                case UIActivityIndicatorView spinner:
                    value = spinner.IsAnimating ? "(busy)" : null;
                    break;
                case UITableView table:
                    value = table.RowCount + " rows";
                    break;
                case UIImageView image:
                    value = image.Image == null ? null : "[" + image.Image.Name + "]";
                    break;
                case UIToolbar toolbar:
                    value = string.Join(" ", toolbar.Items.Where(item => item.Title != null).Select(item => "[" + item.Title + "]"));
                    break;
            }
            if (view is UIControl control && control.Selected && !(view is UIButton))
            {
                flags.Add("selected");
            }
            if (value == null && flags.Count == 0)
            {
                return null;
            }
            return ((value ?? string.Empty) + (flags.Count > 0 ? " (" + string.Join(", ", flags) + ")" : string.Empty)).Trim();
        }

        static string CellText(UITableViewCell cell)
        {
            if (cell == null)
            {
                return "(no cell)";
            }
            var texts = Tree(cell).Where(IsShown).Select(view => view switch
            {
                UILabel label => label.Text,
                UIButton button => button.CurrentTitle == null ? null : "[" + button.CurrentTitle + "]",
                UITextField field => field.Text,
                UITextView textView => textView.Text,
                UISwitch toggle => toggle.On ? "(on)" : "(off)",
                _ => null
            }).Where(value => !string.IsNullOrWhiteSpace(value)).Select(value => value.Replace("\n", " "));
            var line = string.Join(" | ", texts);
            if (cell.Accessory == UITableViewCellAccessory.Checkmark)
            {
                line += " (checked)";
            }
            if (cell.Selected)
            {
                line += " (selected)";
            }
            return line;
        }
    }

    public class AlertInfo
    {
        public AlertInfo(string title, string message, string[] buttons)
        {
            Title = title;
            Message = message;
            Buttons = buttons;
        }

        public string Title { get; }
        public string Message { get; }
        public string[] Buttons { get; }

        public override string ToString() => Title + ": " + Message + " [" + string.Join("] [", Buttons) + "]";
    }
}
