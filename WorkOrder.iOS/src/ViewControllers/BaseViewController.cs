using System;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using UIKit;
using WorkOrder.iOS.Helpers;
using WorkOrder.Constants;
using System.Threading;

namespace WorkOrder.iOS.ViewControllers
{
    public partial class BaseViewController : UIViewController
    {
        LoadingOverlay loadPop;
        protected UIView ViewToCenterOnKeyboardShown;

        protected UIViewController RootViewController
        {
            set
            {
                View.BackgroundColor = UIColor.White;
                // Sizing the child view outside any animation keeps it from sliding into place
                // when set inside an animation block.
                UIView.PerformWithoutAnimation(() => value.View.Frame = View.Frame);
                View.AddSubview(value.View);
            }
        }

        NSObject hideKeyboard;
        NSObject showKeyboard;
        bool ShowingKeyboard = false;
        string keyBoardNotifText;
        bool shouldKeyBoardShift;
        UITabBarItem _notificationTabItem;

        /// <summary>
        /// Keyboard notifications are ignored until this is set true.
        /// </summary>
        public bool ShiftKeyBoard
        {
            set => shouldKeyBoardShift = value;
        }
        /// <summary>
        /// Non-empty text is shown in a hud while the keyboard is up.
        /// </summary>
        public string SpinnerText
        {
            set => keyBoardNotifText = value;
        }
        public bool WasCancelled
        {
            // Requires ViewDidLoad to have run, since loadPop is created there.
            set => loadPop.WasCancelled = value;
        }

        public event EventHandler<object> CancelClicked;

        public CancellationTokenSource CancellationTokenSource { get; set; }

        /// <summary>
        /// Used in Page/Derived class. Raised when user pressed cancel button
        /// </summary>
        public event EventHandler CancelButtonTap;


        bool _isBusy { get; set; }
        internal bool IsBusy
        {
            set => _isBusy = value;
        }
        /// <summary>
        /// Vertical offset RestoreScrollPosition returns to when the keyboard hides; defaults to 0.
        /// </summary>
        public nfloat slideScrollBack
        {
            set => _slideBackScroll = value;
        }

        public UITabBarItem NotificationTabItem => _notificationTabItem;

        #region KeyBoard Handling

        void BaseViewController_CancelClicked(object sender, object e)
        {
            WasCancelled = true;
            View.UserInteractionEnabled = true;
            CancelButtonTap?.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Runs only after the view is loaded and ShiftKeyBoard is true; otherwise the keyboard is
        /// left to cover content.
        /// </summary>
        void OnKeyboardNotification(NSNotification notification)
        {
            if (!IsViewLoaded || !shouldKeyBoardShift)
            {
                return;
            }

            //Check if the keyboard is becoming visible
            var visible = notification.Name == UIKeyboard.WillShowNotification;

            //Start an animation, using values from the keyboard
            UIView.BeginAnimations("AnimateForKeyboard");
            UIView.SetAnimationBeginsFromCurrentState(true);
            UIView.SetAnimationDuration((double)UIKeyboard.AnimationDurationFromNotification(notification));
            UIView.SetAnimationCurve((UIViewAnimationCurve)UIKeyboard.AnimationCurveFromNotification(notification));

            //Pass the notification, calculating keyboard height, etc.
            bool landscape = InterfaceOrientation == UIInterfaceOrientation.LandscapeLeft || InterfaceOrientation == UIInterfaceOrientation.LandscapeRight;
            // The leaving keyboard's begin frame is used on hide so its size is reported, as on
            // show.
            var keyboardFrame = visible
                ? UIKeyboard.FrameEndFromNotification(notification)
                : UIKeyboard.FrameBeginFromNotification(notification);
            OnKeyboardChanged(visible, landscape ? keyboardFrame.Width : keyboardFrame.Height);

            //Commit the animation
            UIView.CommitAnimations();
            // CenterViewInScroll gets no scroll view here, so its offset calls are skipped and
            // only the hud state changes.
            if (ViewToCenterOnKeyboardShown != null)
                CenterViewInScroll(ViewToCenterOnKeyboardShown as UIView, null, visible ? (float)keyboardFrame.Height : 0f);
        }

        /// <summary>
        /// Override this method to apply custom logic when the keyboard is shown/hidden
        /// </summary>
        /// <param name="visible">If set to <c>true</c> visible.</param>
        /// <param name="keyboardHeight">Calculated height of the keyboard (width not generally needed here)</param>
        protected virtual void OnKeyboardChanged(bool visible, nfloat keyboardHeight)
        {

        }


        nfloat _slideBackScroll = 0;
        /// <summary>
        /// Restore UIScrollView to original position after keyboard shown
        /// </summary>   
        /// <param name="scrollView">Scroll view to restore</param>
        protected virtual void RestoreScrollPosition(UIScrollView scrollView)
        {
            // reset back each time any member field is focussed, and not only when current visible field is focussed. This is important, because many member fields may exist in the same scrollable regin, but keyboards may be less than the field being focussed.
            scrollView?.SetContentOffset(new CGPoint(0f, _slideBackScroll), false);
        }

        /// <summary>
        /// Center the selected control in scrollview by altering contentinset of UIScrollview.
        /// </summary>
        /// <param name="viewToCenter">Control to center</param>
        /// <param name="scrollView">Scroll view</param>
        /// <param name="keyboardHeight">Keyboard height</param>
        protected virtual void CenterViewInScroll(UIView viewToCenter, UIScrollView scrollView, nfloat keyboardHeight)
        {
            if (!IsViewLoaded || ViewToCenterOnKeyboardShown == null)
            {
                return;
            }

            //only do this, when this page was actually the one shown, and not any of the pages to the left/right.   
            UIView visibleField = View;
            while (visibleField != null)
            {
                if (visibleField is UITextField txt)
                {
                    if (txt.Frame.Location.X > 0)
                        break;
                }
                else if (visibleField is UITextView tView)
                {
                    if (tView.Frame.Location.X > 0)
                        break;
                }

                // Every UIView matches here, so the walk stops at the first view it reaches.
                if (visibleField is UIViewController || visibleField is UIView)
                    break;

                visibleField = visibleField.Superview;
            }



            // get keyboard size using keyboardHeight, if not, do nothing
            if (keyboardHeight == 0.0f)
            {
                // Height 0 means the keyboard is gone: restore the offset and hide the hud once.
                RestoreScrollPosition(scrollView);
                if (ShowingKeyboard)
                {
                    ShowingKeyboard = false;
                    if (!string.IsNullOrEmpty(keyBoardNotifText))
                        ActivityIndicator.HideHud();
                }
                return;
            }
            else
            {
                // Only these exact heights return early, leaving hud and scroll untouched; any
                // other non-zero height continues.
                if (keyboardHeight == 91 || keyboardHeight == 89 || keyboardHeight == 96 || keyboardHeight == 53)
                    //91 for normal keyboard, 96 when being called by Customer search bar. 
                    //i checked, there is no time when they will be different
                    return;
                // The flag makes the hud show once per keyboard appearance, not on every
                // notification.
                if (!ShowingKeyboard)
                {
                    ShowingKeyboard = true;
                    // show Hud "Showing Keyboard..." only if text is set. 
                    // This way only one VC will show the hud, instead of 1 for every TextView in the wizard
                    if (!string.IsNullOrEmpty(keyBoardNotifText))
                        ActivityIndicator.ShowHud(keyBoardNotifText);
                }
            }


            // point at which control should be
            nfloat centerPointInvisibleRect = View.Frame.Y + View.Frame.Height - keyboardHeight;
            nfloat centerX = viewToCenter.Bounds.Width / 2 + visibleField.Frame.Location.X;
            nfloat centerY = viewToCenter.Bounds.Height / 2 + viewToCenter.Frame.Location.Y;
            // A null target converts to window coordinates; viewToCenter must have a superview.
            CGPoint centerPointView = viewToCenter.Superview.ConvertPointToView(new CGPoint(centerX, centerY), null);

            // Example: View Y 0, height 800, keyboard 300 leaves bottom 500; a center at 620
            // scrolls 120, at 400 clamps to 0.
            nfloat moveY = centerPointView.Y - centerPointInvisibleRect;

            if (moveY < 0)
            {
                moveY = 0;
            }

            // scroll to moveY
            scrollView?.SetContentOffset(new CGPoint(0f, moveY), false);
        }

        #endregion

        #region BaseVC

        #region BaseVCMethods

        public BaseViewController(IntPtr handle) : base(handle)
        {
        }

        public BaseViewController()
        {
        }

        /// <summary>
        /// The screen's size, which the code-built overlays are laid out in.
        /// </summary>
        protected CGSize ScreenSize => UIScreen.MainScreen.Bounds.Size;

        /// <summary>
        /// What CheckInternetConnection runs once the device is online again.
        /// </summary>
        protected Action ExecutionBlock { get; set; }

        /// <summary>
        /// Whether the last CheckInternetConnection found the device online.
        /// </summary>
        protected bool IsNetConnected { get; private set; }

        /// <summary>
        /// True while a change is being sent (between SaveChanges(false) and SaveChanges(true)).
        /// </summary>
        protected bool IsLoading { get; private set; }

        /// <summary>
        /// Runs ExecutionBlock when the device is online, and answers whether it is.
        /// </summary>
        protected bool CheckInternetConnection()
        {
            IsNetConnected = Reachability.IsInternetConnectionAvailable();
            if (IsNetConnected)
            {
                ExecutionBlock?.Invoke();
            }
            return IsNetConnected;
        }

        /// <summary>
        /// Leaves the screen: back on the navigation stack, or dismissed when it was presented.
        /// </summary>
        protected void GoBack()
        {
            if (NavigationController != null && NavigationController.ViewControllers.Length > 1)
            {
                NavigationController.PopViewController(true);
                return;
            }
            DismissViewController(true, null);
        }

        /// <summary>
        /// SaveChanges(false) shows the loading overlay while a change is sent; SaveChanges(true)
        /// hides it again.
        /// </summary>
        protected void SaveChanges(bool isSaved)
        {
            IsLoading = !isSaved;
            loadPop.Hidden = isSaved;
            if (!isSaved)
            {
                View.BringSubviewToFront(loadPop);
            }
        }

        UILabel titleDark;
        UIView backButtonContainerView;
        UILabel emptyView;

        /// <summary>
        /// The screen's title at the top, made when first used.
        /// </summary>
        protected UILabel TitleDark
        {
            get
            {
                if (titleDark == null)
                {
                    titleDark = new UILabel(new CGRect(60, 20, ScreenSize.Width - 120, 44)) { TextAlignment = UITextAlignment.Center };
                    View.AddSubview(titleDark);
                }
                return titleDark;
            }
        }

        /// <summary>
        /// The area of the back button at the top left, made when first used.
        /// </summary>
        protected UIView BackButtonContainerView
        {
            get
            {
                if (backButtonContainerView == null)
                {
                    backButtonContainerView = new UIView(new CGRect(0, 20, 60, 44));
                    View.AddSubview(backButtonContainerView);
                }
                return backButtonContainerView;
            }
        }

        /// <summary>
        /// Shows a spinner with the text over the screen while the work runs.
        /// </summary>
        protected void ShowProgress(string text)
        {
            ActivityIndicator.ShowHud(text);
        }

        /// <summary>
        /// Takes the spinner away, then runs what follows.
        /// </summary>
        protected void HideProgress(Action then = null)
        {
            ActivityIndicator.HideHud();
            then?.Invoke();
        }

        protected void ShowMessage(string title, string message, UIImage image)
        {
            UIAlertHelpers.ShowAlertWithOk(this, title, message);
        }

        protected void ShowErrorMessage()
        {
            ShowMessage("Oops!", Messages.SomethingWentWrong, null);
        }

        /// <summary>
        /// Shows the text in the middle of the screen, where a list has nothing to show.
        /// </summary>
        protected void AddEmptyView(string text, bool showOnTop)
        {
            ResetView();
            emptyView = new UILabel(new CGRect(20, ScreenSize.Height / 2 - 30, ScreenSize.Width - 40, 60))
            {
                Text = text,
                Lines = 0,
                TextAlignment = UITextAlignment.Center
            };
            View.AddSubview(emptyView);
            if (showOnTop)
            {
                View.BringSubviewToFront(emptyView);
            }
        }

        /// <summary>
        /// Takes the empty-list text away.
        /// </summary>
        protected void ResetView()
        {
            emptyView?.RemoveFromSuperview();
            emptyView = null;
        }

        /// <summary>
        /// Covers the screen with a message, its title above it, and a button that runs tryAgain.
        /// </summary>
        protected UIView AlertViewWithMsgAndImage(string title, string message, string buttonText, EventHandler tryAgain)
        {
            var alertView = new TryAgainMessageView(View.Bounds, "ServerError", title + "\n" + message);
            alertView.TryAgainButton.SetTitle(buttonText, UIControlState.Normal);
            alertView.TryAgainButtonTouchUp += tryAgain;
            View.AddSubview(alertView);
            return alertView;
        }
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // The overlay covers the whole screen and stays hidden until shown; WasCancelled
            // depends on it existing.
            loadPop = new LoadingOverlay(UIScreen.MainScreen.Bounds);
            View.Add(loadPop);
            loadPop.Hidden = true;
            loadPop.CancelClicked += BaseViewController_CancelClicked;
        }

        /// <summary>
        /// Set ViewToCenterOnKeyboardShown first, or no observers are registered. hideKeyboard
        /// holds the will-show token and showKeyboard the will-hide one.
        /// </summary>
        public virtual void RegisterForKeyboardNotifications()
        {
            //Register for notifications when the body of the keyboard appears (the part that raises the body view)
            hideKeyboard = ViewToCenterOnKeyboardShown != null
                ? UIKeyboard.Notifications.ObserveWillShow((sender, args) => OnKeyboardNotification(args.Notification))
                : null;
            //Register for notifications when the body of the keyboard disappears (the part that lowers the body view)
            showKeyboard = ViewToCenterOnKeyboardShown != null
                ? UIKeyboard.Notifications.ObserveWillHide((sender, args) => OnKeyboardNotification(args.Notification))
                : null;
        }
        /// <summary>
        /// Disposing the tokens removes the observers; null tokens are skipped.
        /// </summary>
        public virtual void DeregisterForKeyboardNotifications()
        {
            //Unregister for notifications. We don't want to do any resizing when we are shown modally
            hideKeyboard?.Dispose();
            showKeyboard?.Dispose();
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// CancelsTouchesInView is false so taps still reach controls underneath; each call adds
        /// another recognizer.
        /// </summary>
        public void DismissKeyboardOnBackgroundTap(Action OnTap = null)
        {
            //Add gesture recognizer to resign keyboard if we tap on space other than the keyboard
            var tap = new UITapGestureRecognizer(() =>
            {
                View.EndEditing(true);
                OnTap?.Invoke();
            })
            {
                Enabled = true,
                CancelsTouchesInView = false
            };
            View.AddGestureRecognizer(tap);
        }


        #endregion

        #endregion
    }
}
