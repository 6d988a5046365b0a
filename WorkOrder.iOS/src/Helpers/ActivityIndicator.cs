/*
 * Lays one overlay view across the key window, holding a spinner when busy and always a centred,
 * wrapping status label. Each show first removes the previous overlay through the shared hudView
 * field, so at most one overlay is present. Error and success differ from loading only in having
 * no spinner, and only MaskType.Black darkens the background.
 */
using CoreGraphics;
using UIKit;

namespace WorkOrder.iOS.Helpers
{
    /// <summary>
    /// A hud on the key window: a spinner with a text while work runs, or a success or error
    /// text. One hud shows at a time; it stays until HideHud or the next hud.
    /// </summary>
    public static class ActivityIndicator
    {
        public enum MaskType
        {
            None,
            Clear,
            Black
        }

        /// <summary>
        /// The overlay on show, or null once hidden or when no key window was found.
        /// </summary>
        static UIView hudView;

        public static void ShowHud(string status)
        {
            Show(status, true, MaskType.None);
        }

        public static void ShowErrorWithStatus(string status, MaskType maskType = MaskType.None)
        {
            Show(status, false, maskType);
        }

        public static void ShowSuccessWithStatus(string status, MaskType maskType = MaskType.None)
        {
            Show(status, false, maskType);
        }

        public static void HideHud()
        {
            hudView?.RemoveFromSuperview();
            hudView = null;
        }

        static void Show(string status, bool busy, MaskType maskType)
        {
            // Removing the previous overlay first keeps a single overlay, whichever show is
            // called.
            HideHud();
            var window = UIApplication.SharedApplication.KeyWindow;
            // With no key window nothing is shown, and hudView stays null from the HideHud call
            // above.
            if (window == null)
            {
                return;
            }

            hudView = new UIView(window.Bounds);
            hudView.BackgroundColor = maskType == MaskType.Black ? UIColor.Black.ColorWithAlpha(0.5f) : UIColor.Clear;
            if (busy)
            {
                // The 38-point spinner is centred horizontally and sits 60 points above the
                // middle. On a 414 x 736 window that puts it at x 188, y 308.
                var spinner = new UIActivityIndicatorView(new CGRect(window.Bounds.Width / 2 - 19, window.Bounds.Height / 2 - 60, 38, 38));
                spinner.StartAnimating();
                hudView.AddSubview(spinner);
            }

            // The label spans the width less 20-point margins from the vertical middle down; Lines
            // = 0 lets long text wrap within its 60-point height.
            var statusLabel = new UILabel(new CGRect(20, window.Bounds.Height / 2, window.Bounds.Width - 40, 60));
            statusLabel.Text = status;
            statusLabel.Lines = 0;
            statusLabel.TextAlignment = UITextAlignment.Center;
            hudView.AddSubview(statusLabel);
            window.AddSubview(hudView);
        }
    }
}
