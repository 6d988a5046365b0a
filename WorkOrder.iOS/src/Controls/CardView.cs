using System;
using Foundation;
using UIKit;

namespace WorkOrder.iOS.Controls
{
    /// <summary>
    /// A rounded panel with a shadow, laid over an underlay colour.
    /// </summary>
    [Register("CardView")]
    public class CardView : UIView
    {
        public CardView(IntPtr handle) : base(handle)
        {
            Layer.CornerRadius = 5;
            Layer.ShadowOpacity = 0.2f;
        }

        public CardView() : this(IntPtr.Zero)
        {
        }

        /// <summary>
        /// The sub-task a card of the sub-task list shows.
        /// </summary>
        public int SubtaskId { get; set; }

        public UIColor UnderlayColor
        {
            get { return BackgroundColor; }
            set { BackgroundColor = value; }
        }
    }
}
