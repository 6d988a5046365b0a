// Stands in for Xamarin.iOS's view controllers: a controller loads its view (the loader makes its [Outlet]s) and runs
// ViewDidLoad and the appear/disappear calls; a navigation controller keeps its stack, a tab bar controller its tabs;
// presenting and dismissing keep the chain of presented controllers; a segue goes where the app's table says.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using iOSDevice;

namespace UIKit
{
    public class UIViewController : UIResponder
    {
        UIView view;
        UINavigationItem navigationItem;
        UITabBarItem tabBarItem;
        readonly List<UIViewController> children = new List<UIViewController>();
        string title;

        public UIViewController()
        {
        }

        public UIViewController(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// The bundle argument is dropped and no nib is read in this stub; UIKit loads the named
        /// nib from that bundle when the view is first needed.
        /// </summary>
        public UIViewController(string nibName, NSBundle bundle)
        {
            NibName = nibName;
        }

        public string NibName { get; }
        public virtual UIStoryboard Storyboard { get; internal set; }
        internal bool Appeared { get; set; }

        public virtual UIView View
        {
            get
            {
                if (view == null)
                {
                    LoadView();
                    if (view == null)
                    {
                        view = new UIView(UIScreen.MainScreen.Bounds);
                    }
                    Loader.FillOutlets(this, view);
                    ViewDidLoad();
                }
                return view;
            }
            set => view = value;
        }

        public virtual bool IsViewLoaded => view != null;

        /// <summary>Adds a view to this controller's view.</summary>
        public void Add(UIView view)
        {
            View.AddSubview(view);
        }

        public virtual void LoadView()
        {
        }

        public virtual void ViewDidLoad()
        {
        }

        public virtual void ViewWillAppear(bool animated)
        {
        }

        public virtual void ViewDidAppear(bool animated)
        {
        }

        public virtual void ViewWillDisappear(bool animated)
        {
        }

        public virtual void ViewDidDisappear(bool animated)
        {
        }

        public virtual string Title
        {
            get => title;
            set
            {
                title = value;
                if (navigationItem != null)
                {
                    navigationItem.Title = value;
                }
            }
        }

        public virtual UINavigationItem NavigationItem => navigationItem ?? (navigationItem = new UINavigationItem(title));

        public virtual UITabBarItem TabBarItem
        {
            get => tabBarItem ?? (tabBarItem = new UITabBarItem { Title = title });
            set => tabBarItem = value;
        }

        UIViewController presented;
        UIViewController presenting;

        public virtual UIViewController ParentViewController { get; internal set; }

        /// <summary>As in UIKit, a child answers for the container that presents: the presentation context.</summary>
        public virtual UIViewController PresentingViewController => presenting ?? ParentViewController?.PresentingViewController;
        public virtual UIViewController PresentedViewController => presented ?? ParentViewController?.PresentedViewController;

        internal UIViewController Root
        {
            get
            {
                var root = this;
                while (root.ParentViewController != null)
                {
                    root = root.ParentViewController;
                }
                return root;
            }
        }
        public virtual UIViewController[] ChildViewControllers => children.ToArray();

        public virtual UINavigationController NavigationController
        {
            get
            {
                for (var current = ParentViewController; current != null; current = current.ParentViewController)
                {
                    if (current is UINavigationController navigation)
                    {
                        return navigation;
                    }
                }
                return null;
            }
        }

        public virtual UITabBarController TabBarController
        {
            get
            {
                for (var current = ParentViewController; current != null; current = current.ParentViewController)
                {
                    if (current is UITabBarController tabs)
                    {
                        return tabs;
                    }
                }
                return null;
            }
        }
        public virtual string RestorationIdentifier { get; set; }
        /// <summary>
        /// This stub always answers Portrait, whereas UIKit reports the interface's current
        /// orientation.
        /// </summary>
        public virtual UIInterfaceOrientation InterfaceOrientation => UIInterfaceOrientation.Portrait;
        /// <summary>
        /// This stub always gives an instance; UIKit gives null unless the controller is presented
        /// with the popover style.
        /// </summary>
        public virtual UIPopoverPresentationController PopoverPresentationController { get; } = new UIPopoverPresentationController();

        public virtual void AddChildViewController(UIViewController childController)
        {
            childController.RemoveFromParentViewController();
            children.Add(childController);
            childController.ParentViewController = this;
        }

        public virtual void RemoveFromParentViewController()
        {
            ParentViewController?.children.Remove(this);
            ParentViewController = null;
        }

        internal void SetChildren(IEnumerable<UIViewController> list)
        {
            foreach (var child in children.ToList())
            {
                child.RemoveFromParentViewController();
            }
            foreach (var child in list)
            {
                AddChildViewController(child);
            }
        }

        /// <summary>Presented by the outermost container; one that already presents something presents nothing more.</summary>
        public virtual void PresentViewController(UIViewController viewControllerToPresent, bool animated, Action completionHandler)
        {
            UIApplication.EnsureUIThread();
            var presenter = Root;
            if (presenter.presented != null)
            {
                Console.Error.WriteLine("Warning: Attempt to present " + viewControllerToPresent.GetType().Name + " on " + presenter.GetType().Name + " which is already presenting " + presenter.presented.GetType().Name);
                return;
            }
            var covered = Phone.VisibleController(presenter);
            presenter.presented = viewControllerToPresent;
            viewControllerToPresent.presenting = presenter;
            var fullScreen = !(viewControllerToPresent is UIAlertController);
            if (fullScreen && covered != null)
            {
                Phone.Disappear(covered, animated, true);
            }
            Phone.Appear(viewControllerToPresent, animated);
            if (fullScreen && covered != null)
            {
                Phone.Disappear(covered, animated, false);
            }
            Phone.AppearDone(viewControllerToPresent, animated);
            completionHandler?.Invoke();
        }

        /// <summary>Dismisses what this controller (or its container) presented, else the presented controller it is in.</summary>
        public virtual void DismissViewController(bool animated, Action completionHandler)
        {
            var root = Root;
            var dismissed = root.presented ?? (root.presenting != null ? root : null);
            if (dismissed == null)
            {
                completionHandler?.Invoke();
                return;
            }
            var presenter = dismissed.presenting;
            var fullScreen = !(dismissed is UIAlertController);
            Phone.Disappear(Phone.VisibleController(dismissed), animated, true);
            presenter.presented = null;
            dismissed.presenting = null;
            var uncovered = Phone.VisibleController(presenter);
            if (fullScreen && uncovered != null)
            {
                Phone.Appear(uncovered, animated);
            }
            Phone.Disappear(dismissed, animated, false);
            if (fullScreen && uncovered != null)
            {
                Phone.AppearDone(uncovered, animated);
            }
            completionHandler?.Invoke();
        }

        public virtual void DismissModalViewController(bool animated)
        {
            DismissViewController(animated, null);
        }

        public virtual bool ShouldPerformSegue(string segueIdentifier, NSObject sender) => true;

        public virtual void PrepareForSegue(UIStoryboardSegue segue, NSObject sender)
        {
        }

        /// <summary>Goes to the controller that the app's Storyboard.json names for the segue.</summary>
        public virtual void PerformSegue(string identifier, NSObject sender)
        {
            // This stub asks ShouldPerformSegue even for a segue started from code; UIKit calls it
            // only for segues the storyboard triggers, not for PerformSegue.
            if (!ShouldPerformSegue(identifier, sender))
            {
                return;
            }
            var destination = Loader.CreateSegueDestination(identifier, Storyboard);
            var segue = new UIStoryboardSegue(identifier, this, destination);
            PrepareForSegue(segue, sender);
            if (Loader.SegueReplacesRoot(identifier))
            {
                var window = UIApplication.SharedApplication.KeyWindow;
                window.RootViewController = destination;
            }
            else if (NavigationController != null && !(destination is UINavigationController))
            {
                NavigationController.PushViewController(destination, true);
            }
            else
            {
                PresentViewController(destination, true, null);
            }
        }
    }

    public class UIPopoverPresentationController : NSObject
    {
        public UIView SourceView { get; set; }
        public CGRect SourceRect { get; set; }
    }

    public class UIStoryboardSegue : NSObject
    {
        public UIStoryboardSegue(string identifier, UIViewController source, UIViewController destination)
        {
            Identifier = identifier;
            SourceViewController = source;
            DestinationViewController = destination;
        }

        public string Identifier { get; }
        public UIViewController SourceViewController { get; }
        public UIViewController DestinationViewController { get; }
    }

    /// <summary>No storyboard file: a controller is made by its [Register] name (or the name the app's table gives an id).</summary>
    public class UIStoryboard : NSObject
    {
        UIStoryboard(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// No storyboard file is looked up and the bundle is ignored, so any name gives a
        /// storyboard; UIKit throws when the bundle holds no storyboard of that name.
        /// </summary>
        public static UIStoryboard FromName(string name, NSBundle storyboardBundleOrNil) => new UIStoryboard(name);

        public virtual UIViewController InstantiateViewController(string identifier)
        {
            var controller = Loader.CreateController(identifier);
            controller.Storyboard = this;
            return controller;
        }
    }

    /// <summary>No nib file: a nib is the view class with that [Register] name.</summary>
    public class UINib : NSObject
    {
        UINib(string name)
        {
            Name = name;
        }

        public string Name { get; }
        internal Type ViewType => Loader.FindType(Name);

        /// <summary>
        /// The bundle is ignored and no nib file is checked here; UIKit builds the nib from the
        /// file of that name in the bundle.
        /// </summary>
        public static UINib FromName(string name, NSBundle bundle) => new UINib(name);
    }

    public class UINavigationController : UIViewController
    {
        readonly UINavigationBar navigationBar = new UINavigationBar();
        readonly UIToolbar toolbar = new UIToolbar();

        public UINavigationController()
        {
            navigationBar.Owner = this;
        }

        public UINavigationController(IntPtr handle) : base(handle)
        {
            navigationBar.Owner = this;
        }

        public UINavigationController(UIViewController rootViewController) : this()
        {
            AddChildViewController(rootViewController);
        }

        public virtual UINavigationBar NavigationBar => navigationBar;
        public virtual UIToolbar Toolbar => toolbar;
        public virtual bool NavigationBarHidden { get; set; }
        public virtual UIViewController TopViewController => ChildViewControllers.LastOrDefault();
        public virtual UIViewController VisibleViewController => TopViewController?.PresentedViewController ?? TopViewController;

        public virtual UIViewController[] ViewControllers
        {
            get => ChildViewControllers;
            set => SetViewControllers(value, false);
        }

        public virtual void SetNavigationBarHidden(bool hidden, bool animated)
        {
            NavigationBarHidden = hidden;
        }

        public virtual void SetViewControllers(UIViewController[] controllers, bool animated)
        {
            var old = TopViewController;
            var onScreen = Appeared;
            if (onScreen && old != null && old != controllers.LastOrDefault())
            {
                Phone.Disappear(old, animated, true);
            }
            SetChildren(controllers);
            var top = TopViewController;
            if (onScreen && top != null && top != old)
            {
                Phone.Appear(top, animated);
                Phone.Disappear(old, animated, false);
                Phone.AppearDone(top, animated);
            }
        }

        public virtual void PushViewController(UIViewController viewController, bool animated)
        {
            var old = TopViewController;
            if (Appeared && old != null)
            {
                Phone.Disappear(old, animated, true);
            }
            // A controller already on this stack is moved to the top here, because
            // AddChildViewController first takes it out of its parent; UIKit throws when the same
            // instance is pushed twice.
            AddChildViewController(viewController);
            if (Appeared)
            {
                Phone.Appear(viewController, animated);
                if (old != null)
                {
                    Phone.Disappear(old, animated, false);
                }
                Phone.AppearDone(viewController, animated);
            }
        }

        public virtual UIViewController PopViewController(bool animated)
        {
            var stack = ChildViewControllers;
            if (stack.Length < 2)
            {
                return null;
            }
            PopTo(stack[stack.Length - 2], animated);
            return stack[stack.Length - 1];
        }

        public virtual UIViewController[] PopToRootViewController(bool animated)
        {
            var stack = ChildViewControllers;
            if (stack.Length < 2)
            {
                return new UIViewController[0];
            }
            PopTo(stack[0], animated);
            return stack.Skip(1).ToArray();
        }

        void PopTo(UIViewController target, bool animated)
        {
            var old = TopViewController;
            if (Appeared)
            {
                Phone.Disappear(old, animated, true);
            }
            foreach (var controller in ChildViewControllers.Reverse())
            {
                if (controller == target)
                {
                    break;
                }
                controller.RemoveFromParentViewController();
            }
            if (Appeared)
            {
                Phone.Appear(target, animated);
                Phone.Disappear(old, animated, false);
                Phone.AppearDone(target, animated);
            }
        }
    }

    public class UITabBarController : UIViewController
    {
        readonly UITabBar tabBar = new UITabBar();
        nint selectedIndex;

        public UITabBarController()
        {
        }

        public UITabBarController(IntPtr handle) : base(handle)
        {
        }

        public virtual UITabBar TabBar => tabBar;

        public virtual UIViewController[] ViewControllers
        {
            get => ChildViewControllers;
            set => SetViewControllers(value, false);
        }

        public virtual void SetViewControllers(UIViewController[] viewControllers, bool animated)
        {
            var old = SelectedViewController;
            if (Appeared && old != null)
            {
                Phone.Disappear(old, animated, true);
                Phone.Disappear(old, animated, false);
            }
            SetChildren(viewControllers ?? new UIViewController[0]);
            tabBar.Items = ChildViewControllers.Select(controller => controller.TabBarItem).ToArray();
            selectedIndex = 0;
            tabBar.SelectedItem = tabBar.Items.FirstOrDefault();
            if (Appeared && SelectedViewController != null)
            {
                Phone.Appear(SelectedViewController, animated);
                Phone.AppearDone(SelectedViewController, animated);
            }
        }

        public virtual UIViewController SelectedViewController
        {
            get => selectedIndex >= 0 && selectedIndex < ChildViewControllers.Length ? ChildViewControllers[(int)selectedIndex] : null;
            set => SelectedIndex = Array.IndexOf(ChildViewControllers, value);
        }

        public virtual nint SelectedIndex
        {
            get => selectedIndex;
            set
            {
                if (value < 0 || value >= ChildViewControllers.Length || value == selectedIndex)
                {
                    return;
                }
                var old = SelectedViewController;
                if (Appeared && old != null)
                {
                    Phone.Disappear(old, false, true);
                }
                selectedIndex = value;
                tabBar.SelectedItem = tabBar.Items.ElementAtOrDefault((int)value);
                if (Appeared)
                {
                    Phone.Appear(SelectedViewController, false);
                    if (old != null)
                    {
                        Phone.Disappear(old, false, false);
                    }
                    Phone.AppearDone(SelectedViewController, false);
                }
            }
        }

        public Func<UITabBarController, UIViewController, bool> ShouldSelectViewController { get; set; }

        public event EventHandler<UITabBarSelectionEventArgs> ViewControllerSelected;

        /// <summary>A tap on a tab.</summary>
        internal void TapTab(int index)
        {
            var controller = ChildViewControllers.ElementAtOrDefault(index);
            if (controller == null || (ShouldSelectViewController != null && !ShouldSelectViewController(this, controller)))
            {
                return;
            }
            SelectedIndex = index;
            ViewControllerSelected?.Invoke(this, new UITabBarSelectionEventArgs(controller));
        }
    }

    public class UITabBarSelectionEventArgs : EventArgs
    {
        public UITabBarSelectionEventArgs(UIViewController viewController)
        {
            ViewController = viewController;
        }

        public UIViewController ViewController { get; }
    }

    public class UIAlertAction : NSObject
    {
        internal Action<UIAlertAction> Handler;

        public static UIAlertAction Create(string title, UIAlertActionStyle style, Action<UIAlertAction> handler)
        {
            return new UIAlertAction { Title = title, Style = style, Handler = handler };
        }

        public string Title { get; private set; }
        public UIAlertActionStyle Style { get; private set; }
        public bool Enabled { get; set; } = true;
    }

    public class UIAlertController : UIViewController
    {
        readonly List<UIAlertAction> actions = new List<UIAlertAction>();
        readonly List<UITextField> textFields = new List<UITextField>();

        public static UIAlertController Create(string title, string message, UIAlertControllerStyle preferredStyle)
        {
            return new UIAlertController { Title = title, Message = message, PreferredStyle = preferredStyle };
        }

        public string Message { get; set; }
        public UIAlertControllerStyle PreferredStyle { get; private set; }
        public UIAlertAction[] Actions => actions.ToArray();
        public UITextField[] TextFields => textFields.ToArray();

        public void AddAction(UIAlertAction action)
        {
            actions.Add(action);
        }

        /// <summary>A button tapped: the alert goes, then the action's handler runs.</summary>
        internal void Choose(UIAlertAction action)
        {
            DismissViewController(true, null);
            action.Handler?.Invoke(action);
        }
    }

    public class UIButtonEventArgs : EventArgs
    {
        public UIButtonEventArgs(nint buttonIndex)
        {
            ButtonIndex = buttonIndex;
        }

        public nint ButtonIndex { get; }
    }

    /// <summary>The old alert: shown over every screen until a button is chosen.</summary>
    public class UIAlertView : UIView
    {
        readonly List<string> buttons = new List<string>();

        public UIAlertView()
        {
        }

        public UIAlertView(string title, string message, NSObject del, string cancelButtonTitle, params string[] otherButtons)
        {
            Title = title;
            Message = message;
            if (cancelButtonTitle != null)
            {
                CancelButtonIndex = AddButton(cancelButtonTitle);
            }
            foreach (var button in otherButtons ?? new string[0])
            {
                AddButton(button);
            }
        }

        public string Title { get; set; }
        public string Message { get; set; }
        public nint CancelButtonIndex { get; set; } = -1;

        public event EventHandler<UIButtonEventArgs> Clicked;
        public event EventHandler<UIButtonEventArgs> Dismissed;
        public event EventHandler Presented;

        public nint AddButton(string title)
        {
            buttons.Add(title);
            return buttons.Count - 1;
        }
        internal string[] Buttons => buttons.ToArray();

        public void Show()
        {
            Phone.AlertViews.Add(this);
            Presented?.Invoke(this, EventArgs.Empty);
        }

        public void DismissWithClickedButtonIndex(nint index, bool animated)
        {
            Phone.AlertViews.Remove(this);
            Dismissed?.Invoke(this, new UIButtonEventArgs(index));
        }

        internal void Choose(nint index)
        {
            Clicked?.Invoke(this, new UIButtonEventArgs(index));
            DismissWithClickedButtonIndex(index, true);
        }
    }

    public class UIImagePickerMediaPickedEventArgs : EventArgs
    {
        public UIImagePickerMediaPickedEventArgs(UIImage image, string path)
        {
            OriginalImage = image;
            MediaType = "public.image";
            ImageUrl = path == null ? null : NSUrl.FromFilename(path);
        }

        public UIImage OriginalImage { get; }
        public UIImage EditedImage { get; internal set; }
        public string MediaType { get; }
        public NSUrl ImageUrl { get; }
    }

    /// <summary>The device answers it with an image file of this machine (Phone.PickImage), or cancels it.</summary>
    public class UIImagePickerController : UINavigationController
    {
        /// <summary>
        /// This stub always gives the image type, whatever the source; UIKit answers by what the
        /// device offers for that source and gives null when the source is not available.
        /// </summary>
        public static string[] AvailableMediaTypes(UIImagePickerControllerSourceType sourceType) => new[] { "public.image" };

        public UIImagePickerControllerSourceType SourceType { get; set; }
        public string[] MediaTypes { get; set; } = new[] { "public.image" };
        public bool AllowsEditing { get; set; }
        public NSObject Delegate { get; set; }

        public event EventHandler<UIImagePickerMediaPickedEventArgs> FinishedPickingMedia;
        public event EventHandler Canceled;

        internal void Pick(string path)
        {
            var image = UIImage.FromFile(path);
            var arguments = new UIImagePickerMediaPickedEventArgs(image, path);
            if (AllowsEditing)
            {
                // The edited image is the original itself in this stub; in UIKit it is the picture
                // as the user cropped it.
                arguments.EditedImage = image;
            }
            FinishedPickingMedia?.Invoke(this, arguments);
        }

        internal void Cancel()
        {
            Canceled?.Invoke(this, EventArgs.Empty);
        }
    }

    public class UIWindow : UIView
    {
        UIViewController rootViewController;

        public UIWindow()
        {
            Frame = UIScreen.MainScreen.Bounds;
        }

        public UIWindow(CGRect frame) : base(frame)
        {
        }

        public UIWindow(IntPtr handle) : base(handle)
        {
        }

        public virtual bool IsKeyWindow => UIApplication.SharedApplication.KeyWindow == this;

        /// <summary>The new root appears (its view loads) when the window is on screen.</summary>
        public virtual UIViewController RootViewController
        {
            get => rootViewController;
            set
            {
                var old = rootViewController;
                if (old == value)
                {
                    return;
                }
                var visible = IsKeyWindow;
                var oldTop = old == null ? null : Phone.VisibleController(old);
                if (visible && oldTop != null)
                {
                    Phone.Disappear(oldTop, false, true);
                }
                old?.View.RemoveFromSuperview();
                rootViewController = value;
                if (value != null)
                {
                    AddSubview(value.View);
                }
                if (visible && value != null)
                {
                    Phone.Appear(value, false);
                }
                if (visible && oldTop != null)
                {
                    Phone.Disappear(oldTop, false, false);
                }
                if (visible && value != null)
                {
                    Phone.AppearDone(value, false);
                }
            }
        }

        public virtual void MakeKeyAndVisible()
        {
            var wasKey = IsKeyWindow;
            UIApplication.SharedApplication.KeyWindow = this;
            Hidden = false;
            if (!wasKey && rootViewController != null)
            {
                Phone.Appear(rootViewController, false);
                Phone.AppearDone(rootViewController, false);
            }
        }
    }
}
