/*
 * A translucent view that dims what it covers and shows a centred dark box with a spinning
 * indicator, a message label and a hidden cancel button. The constructors build every subview
 * through SetView, keeping only the size of the given frame. A tap that ends inside the cancel
 * button raises CancelClicked with the overlay as sender. Hide fades the overlay and then removes
 * it from its superview.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;
namespace WorkOrder.iOS.Helpers
{
    
    public class LoadingOverlay : UIView
    {
        /// <summary>
        /// Backing delegate for CancelClicked; the explicit add and remove accessors only combine
        /// handlers into it and remove them, and CancelButton_TouchUpInside is the only place it is
        /// invoked.
        /// </summary>
        EventHandler<object> cancelClicked;

        public event EventHandler<object> CancelClicked
        {
            add
            {
                cancelClicked += value;
            }
            remove
            {
                cancelClicked -= value;
            }
        }

        //Variable declaration
        UIActivityIndicatorView activitySpinner;
        UIView backView, whiteView;
        UILabel loadingLabel;
        UIButton cancelButton;
        UIView middleLine;

        public LoadingOverlay(CGRect frame, string spinnerText) : base(frame)
        {
            SetView(frame, spinnerText);
        }

        /// <summary>
        /// Uses the shared default loading message as the label text.
        /// </summary>
        public LoadingOverlay(CGRect frame) : this(frame, WorkOrder.Constants.Messages.DefaultLoadingMessage)
        {
        }

        /// <summary>
        /// Set when the user cancelled what the overlay waited for.
        /// </summary>
        public bool WasCancelled { get; set; }

        /// <summary>
        /// Load the loading view, and set it up
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="spinnerText"></param>
        public void SetView(CGRect frame, string spinnerText)
        {
            // The origin is reset so the overlay sits at the top-left of its superview and only
            // the passed size is kept; CGRect is a struct, so the caller's rectangle is not
            // changed.
            frame.X = 0;
            frame.Y = 0;

            // Centre of the overlay, used to centre the 120 by 150 box: for a 375 by 667 frame the
            // box's origin is (127.5, 258.5).
            var centerX = frame.Width / 2;
            var centerY = frame.Height / 2;

            Frame = frame;
            BackgroundColor = UIColor.FromRGBA(0, 0, 0, 0.2f);
            // FlexibleDimensions lets width and height stretch with the superview when it resizes.
            AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;

            backView = new UIView(new CGRect(centerX - 60, centerY - 75, 120, 150));
            backView.BackgroundColor = UIColor.FromRGBA(0, 0, 0, 0.9f);
            (backView.Layer).CornerRadius = CGSize.Empty.Height * 2;
            backView.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;

            whiteView = new UIView(new CGRect(0, 0, 120, 105));
            whiteView.BackgroundColor = UIColor.FromRGBA(0, 0, 0, 0.2f);
            (whiteView.Layer).CornerRadius = CGSize.Empty.Height * 2;
            whiteView.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;

            middleLine = new UIView(new CGRect(0, 105, 120, 0.5f));
            middleLine.BackgroundColor = Colors.BlueButtonColor;
            middleLine.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;

            // x 41 with width 38 puts the spinner's centre at x 60, the middle of the 120-wide
            // box; FlexibleMargins keeps it centred as the box resizes.
            activitySpinner = new UIActivityIndicatorView(new CGRect(60 - 19, 15, 38, 38));
            activitySpinner.HidesWhenStopped = true;
            activitySpinner.ActivityIndicatorViewStyle = UIActivityIndicatorViewStyle.WhiteLarge;
            activitySpinner.AutoresizingMask = UIViewAutoresizing.FlexibleMargins;
            activitySpinner.StartAnimating();

            loadingLabel = new UILabel(new CGRect(60 - 100, 85, 200, 35));
            loadingLabel.TextColor = UIColor.White;
            loadingLabel.BackgroundColor = UIColor.Clear;
            loadingLabel.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;
            loadingLabel.Text = spinnerText;
            loadingLabel.Lines = 0; // Dynamic number of lines
            loadingLabel.TextAlignment = UITextAlignment.Center;
            // SizeToFit shrinks the label to its text, then the frame is re-centred on x 60 with a
            // 5-point shift: an 80-wide label lands at x 25, y 85.
            loadingLabel.SizeToFit();
            loadingLabel.Frame = new CGRect(60 - loadingLabel.Frame.Width / 2 + 5, 85, loadingLabel.Frame.Width, loadingLabel.Frame.Height);

            cancelButton = new UIButton(UIButtonType.System);
            // The button lies at y 150, which is the bottom edge of backView, so it sits outside
            // the 150-high box.
            cancelButton.Frame = new CGRect(60 - 100, 150, 200, 37);
            cancelButton.Layer.CornerRadius = 5;
            cancelButton.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;
            cancelButton.SetTitle(Resources.Strings.Cancel, UIControlState.Normal);
            cancelButton.TouchDown += CancelButton_TouchDown;
            cancelButton.TouchUpInside += CancelButton_TouchUpInside;
            cancelButton.TouchUpOutside += CancelButton_TouchUp;
            cancelButton.SetTitleColor(Colors.BlueButtonColor, UIControlState.Normal);
            // The button starts hidden, so CancelClicked can only fire after something sets Hidden
            // to false.
            cancelButton.Hidden = true;

            //Add Views to back view
            backView.AddSubviews(new UIView[] { whiteView, middleLine, activitySpinner, loadingLabel, cancelButton });

            AddSubview(backView);
        }

        /// <summary>
        /// TouchDown greys the button as press feedback; both touch-up handlers set a fully
        /// transparent background to undo it, whether the finger lifts inside or outside.
        /// </summary>
        void CancelButton_TouchDown(object sender, EventArgs e)
        {
            cancelButton.BackgroundColor = UIColor.FromRGB(200, 200, 200);
        }

        void CancelButton_TouchUp(object sender, EventArgs e)
        {
            cancelButton.BackgroundColor = UIColor.FromRGBA(0, 0, 0, 0);
        }

        void CancelButton_TouchUpInside(object sender, System.EventArgs e)
        {
            cancelButton.BackgroundColor = UIColor.FromRGBA(0, 0, 0, 0);
            // Copying the delegate to a local before the null check means the call uses the same
            // handler list that was checked.
            EventHandler<object> handler = cancelClicked;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Hide Loading view
        /// </summary>
        public void Hide()
        {
            // Only acts when the overlay is in a view; the fade to 0.1 alpha takes half a second
            // and RemoveFromSuperview runs in the completion block.
            if (Superview != null)
            {
                UIView.Animate(0.5, () => { Alpha = 0.1f; }, () => { RemoveFromSuperview(); });
            }
        }
    }
}
