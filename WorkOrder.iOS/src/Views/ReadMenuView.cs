using System;
using CoreGraphics;
using UIKit;

namespace WorkOrder.iOS
{
    /// <summary>
    /// The menu of a notification: mark it read, delete it, or close the menu.
    /// </summary>
    public class ReadMenuView : UIView
    {
        public UIButton ReadButton { get; }

        public UIButton DeleteButton { get; }

        public UIButton CloseButton { get; }

        public ReadMenuView(nfloat x, nfloat y, nfloat width, nfloat height) : base(new CGRect(x, y, width, height))
        {
            BackgroundColor = UIColor.White;
            ReadButton = MenuButton("Mark as read", 0, width, height / 3);
            DeleteButton = MenuButton("Delete", height / 3, width, height / 3);
            CloseButton = MenuButton("Close", height * 2 / 3, width, height / 3);
            AddSubviews(new UIView[] { ReadButton, DeleteButton, CloseButton });
        }

        static UIButton MenuButton(string title, nfloat y, nfloat width, nfloat height)
        {
            var button = new UIButton(new CGRect(0, y, width, height));
            button.SetTitle(title, UIControlState.Normal);
            button.SetTitleColor(UIColor.Black, UIControlState.Normal);
            return button;
        }
    }
}
