// Stands in for Xamarin.iOS's UIKit enumerations that the app names.
using System;

namespace UIKit
{
    [Flags]
    public enum UIControlState : ulong
    {
        Normal = 0,
        Highlighted = 1,
        Disabled = 2,
        Selected = 4
    }

    [Flags]
    public enum UIControlEvent : ulong
    {
        TouchDown = 1,
        TouchUpInside = 64,
        TouchUpOutside = 128,
        TouchCancel = 256,
        ValueChanged = 4096,
        PrimaryActionTriggered = 8192,
        EditingDidBegin = 65536,
        EditingChanged = 131072,
        EditingDidEnd = 262144,
        EditingDidEndOnExit = 524288,
        AllTouchEvents = 4095,
        AllEditingEvents = 983040
    }

    public enum UIButtonType
    {
        Custom,
        System,
        Close = 7
    }

    [Flags]
    public enum UIViewAutoresizing : ulong
    {
        None = 0,
        FlexibleWidth = 2,
        FlexibleHeight = 16,
        FlexibleMargins = 45,
        FlexibleDimensions = 18,
        All = 63
    }

    public enum UIViewContentMode
    {
        ScaleToFill,
        Center = 4,
        Top,
        Bottom,
        Left,
        Right
    }

    public enum UITextAlignment
    {
        Left,
        Center,
        Right
    }

    public enum UITextBorderStyle
    {
        None
    }

    public enum UITextFieldViewMode
    {
        Always = 3
    }

    public enum UITextAutocorrectionType
    {
        Default,
        No,
        Yes
    }

    public enum UITextAutocapitalizationType
    {
        None
    }

    public enum UIKeyboardType
    {
        Default,
        Url = 3,
        EmailAddress = 7
    }

    public enum UIReturnKeyType
    {
        Default,
        Go,
        Join = 3,
        Next,
        Search = 6,
        Send,
        Done = 9,
        Continue = 11
    }

    public enum UITableViewStyle
    {
        Plain
    }

    public enum UITableViewCellStyle
    {
        Default
    }

    public enum UITableViewCellSeparatorStyle
    {
        None,
        SingleLine
    }

    public enum UITableViewCellAccessory
    {
        None,
        Checkmark = 3
    }

    public enum UITableViewRowAnimation
    {
        Fade,
        Right,
        Left,
        Top,
        Bottom,
        None
    }

    public enum UITableViewScrollPosition
    {
        None,
        Top,
        Bottom = 3
    }

    public enum UIAlertActionStyle
    {
        Default,
        Cancel
    }

    public enum UIAlertControllerStyle
    {
        ActionSheet,
        Alert
    }

    public enum UIActivityIndicatorViewStyle
    {
        WhiteLarge,
        White,
        Gray,
        Medium = 100
    }

    public enum UIDatePickerMode
    {
        Time,
        Date,
        DateAndTime
    }

    public enum UIBarButtonItemStyle
    {
        Plain,
        Done = 2
    }

    public enum UIBarButtonSystemItem
    {
        Done,
        Cancel,
        Edit,
        Save,
        Add,
        FlexibleSpace,
        FixedSpace,
        Action = 9,
        Search = 12,
        Camera = 15
    }

    public enum UIInterfaceOrientation
    {
        Portrait = 1,
        LandscapeLeft = 4,
        LandscapeRight = 3
    }

    public enum UIUserInterfaceIdiom
    {
        Phone,
        Pad
    }

    public enum UIImagePickerControllerSourceType
    {
        PhotoLibrary,
        Camera
    }

    public enum UIViewAnimationCurve
    {
        EaseInOut
    }

    /// <summary>
    /// The enum has no members here, unlike UIKit, which defines many animation options.
    /// </summary>
    [Flags]
    public enum UIViewAnimationOptions : ulong
    {
    }

    public enum UIFontWeight
    {
        Regular = 3,
        Medium,
        Bold = 6,
        Black = 8
    }

    public enum UIGestureRecognizerState
    {
        Possible,
        Changed = 2,
        Ended,
        Cancelled,
        Recognized = 3
    }

    public enum NSLayoutAttribute
    {
        NoAttribute,
        Left,
        Right,
        Top,
        Bottom,
        Width = 7,
        Height,
        CenterX,
        CenterY
    }

    public enum NSLayoutRelation
    {
        Equal = 0
    }
}
