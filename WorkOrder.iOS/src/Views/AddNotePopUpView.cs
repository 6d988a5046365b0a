using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Foundation;
using UIKit;
using WorkOrder.iOS.Utilities;

namespace WorkOrder.iOS.Views
{
    [Register("AddNotePopUpView")]
    public partial class AddNotePopUpView : UIView
    {
        #region Public Properties
        public event EventHandler CloseAddNotesViewEvent;
        public event EventHandler AddNotesButtonClickedEvent;
        #endregion

        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AddNotePopUpView() : base()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AddNotePopUpView(IntPtr handle) : base(handle)
        {
        }
        #endregion

        #region Constant Variables
        public const string AddNoteFieldPlaceholder = "Type in here…";
        #endregion

        #region Private Properties
        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton addButton
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton closeButton
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UITextView noteTextView
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel noteValidationLabel
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        #endregion

        #region Override Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            Layer.Bounds = new CoreGraphics.CGRect(0, 0, UIScreen.MainScreen.Bounds.Width - 40, UIScreen.MainScreen.Bounds.Height - 72);
            NSNotificationCenter.DefaultCenter.AddObserver(UITextView.TextDidChangeNotification, TextChangedEvent);
        }
        #endregion        

        #region Private Helpers
        [MethodImpl(MethodImplOptions.NoInlining)]
        void TextChangedEvent(NSNotification notifcation)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Action("AddButton_TouchUpInside:")]
        [GeneratedCode("iOS Designer", "1.0")]
        void AddButton_TouchUpInside(UIButton sender)
        {
            AddNotesButtonClickedEvent?.Invoke(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Action("CloseButton_TouchUpInside:")]
        [GeneratedCode("iOS Designer", "1.0")]
        void CloseButton_TouchUpInside(UIButton sender)
        {
            CloseAddNotesViewEvent?.Invoke(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ReleaseDesignerOutlets()
        {
            if (addButton != null)
            {
                addButton.Dispose();
                addButton = null;
            }

            if (closeButton != null)
            {
                closeButton.Dispose();
                closeButton = null;
            }

            if (noteTextView != null)
            {
                noteTextView.Dispose();
                noteTextView = null;
            }

            if (noteValidationLabel != null)
            {
                noteValidationLabel.Dispose();
                noteValidationLabel = null;
            }
        }
        #endregion
    }
}
