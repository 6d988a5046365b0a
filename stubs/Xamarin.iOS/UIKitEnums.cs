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
        Selected = 4,
        Focused = 8
    }

    [Flags]
    public enum UIControlEvent : ulong
    {
        TouchDown = 1,
        TouchDownRepeat = 2,
        TouchDragInside = 4,
        TouchDragOutside = 8,
        TouchDragEnter = 16,
        TouchDragExit = 32,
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
        AllEditingEvents = 983040,
        AllEvents = 4294967295
    }

    public enum UIButtonType
    {
        Custom,
        System,
        DetailDisclosure,
        InfoLight,
        InfoDark,
        ContactAdd,
        Close = 7,
        RoundedRect = 1
    }

    [Flags]
    public enum UIViewAutoresizing : ulong
    {
        None = 0,
        FlexibleLeftMargin = 1,
        FlexibleWidth = 2,
        FlexibleRightMargin = 4,
        FlexibleTopMargin = 8,
        FlexibleHeight = 16,
        FlexibleBottomMargin = 32,
        FlexibleMargins = 45,
        FlexibleDimensions = 18,
        All = 63
    }

    public enum UIViewContentMode
    {
        ScaleToFill,
        ScaleAspectFit,
        ScaleAspectFill,
        Redraw,
        Center,
        Top,
        Bottom,
        Left,
        Right,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }

    public enum UITextAlignment
    {
        Left,
        Center,
        Right,
        Justified,
        Natural
    }

    public enum UILineBreakMode
    {
        WordWrap,
        CharacterWrap,
        Clip,
        HeadTruncation,
        TailTruncation,
        MiddleTruncation
    }

    public enum UITextBorderStyle
    {
        None,
        Line,
        Bezel,
        RoundedRect
    }

    public enum UITextFieldViewMode
    {
        Never,
        WhileEditing,
        UnlessEditing,
        Always
    }

    public enum UITextAutocorrectionType
    {
        Default,
        No,
        Yes
    }

    public enum UITextAutocapitalizationType
    {
        None,
        Words,
        Sentences,
        AllCharacters
    }

    public enum UIKeyboardType
    {
        Default,
        ASCIICapable,
        NumbersAndPunctuation,
        Url,
        NumberPad,
        PhonePad,
        NamePhonePad,
        EmailAddress,
        DecimalPad,
        Twitter,
        WebSearch
    }

    public enum UIKeyboardAppearance
    {
        Default,
        Dark,
        Light
    }

    public enum UIReturnKeyType
    {
        Default,
        Go,
        Google,
        Join,
        Next,
        Route,
        Search,
        Send,
        Yahoo,
        Done,
        EmergencyCall,
        Continue
    }

    public enum UITableViewStyle
    {
        Plain,
        Grouped
    }

    public enum UITableViewCellStyle
    {
        Default,
        Value1,
        Value2,
        Subtitle
    }

    public enum UITableViewCellSeparatorStyle
    {
        None,
        SingleLine,
        SingleLineEtched
    }

    public enum UITableViewCellSelectionStyle
    {
        None,
        Blue,
        Gray,
        Default
    }

    public enum UITableViewCellAccessory
    {
        None,
        DisclosureIndicator,
        DetailDisclosureButton,
        Checkmark,
        DetailButton
    }

    public enum UITableViewCellEditingStyle
    {
        None,
        Delete,
        Insert
    }

    public enum UITableViewRowAnimation
    {
        Fade,
        Right,
        Left,
        Top,
        Bottom,
        None,
        Middle,
        Automatic = 100
    }

    public enum UITableViewScrollPosition
    {
        None,
        Top,
        Middle,
        Bottom
    }

    public enum UIAlertActionStyle
    {
        Default,
        Cancel,
        Destructive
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
        Medium = 100,
        Large = 101
    }

    public enum UIDatePickerMode
    {
        Time,
        Date,
        DateAndTime,
        CountDownTimer
    }

    public enum UIDatePickerStyle
    {
        Automatic,
        Wheels,
        Compact,
        Inline
    }

    public enum UIBarButtonItemStyle
    {
        Plain,
        Bordered,
        Done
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
        Compose,
        Reply,
        Action,
        Organize,
        Bookmarks,
        Search,
        Refresh,
        Stop,
        Camera,
        Trash,
        Play,
        Pause,
        Rewind,
        FastForward,
        Undo,
        Redo
    }

    public enum UIBarStyle
    {
        Default,
        Black,
        BlackTranslucent = 2
    }

    public enum UIInterfaceOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft = 4,
        LandscapeRight = 3
    }

    [Flags]
    public enum UIInterfaceOrientationMask : ulong
    {
        Portrait = 2,
        LandscapeLeft = 16,
        LandscapeRight = 8,
        PortraitUpsideDown = 4,
        Landscape = 24,
        All = 30,
        AllButUpsideDown = 26
    }

    public enum UIDeviceOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        FaceUp,
        FaceDown
    }

    public enum UIUserInterfaceIdiom
    {
        Unspecified = -1,
        Phone,
        Pad,
        TV,
        CarPlay
    }

    public enum UIImagePickerControllerSourceType
    {
        PhotoLibrary,
        Camera,
        SavedPhotosAlbum
    }

    public enum UIImageRenderingMode
    {
        Automatic,
        AlwaysOriginal,
        AlwaysTemplate
    }

    public enum UIImageOrientation
    {
        Up,
        Down,
        Left,
        Right,
        UpMirrored,
        DownMirrored,
        LeftMirrored,
        RightMirrored
    }

    public enum UIModalPresentationStyle
    {
        FullScreen,
        PageSheet,
        FormSheet,
        CurrentContext,
        Custom,
        OverFullScreen,
        OverCurrentContext,
        Popover,
        BlurOverFullScreen,
        None = -1,
        Automatic = -2
    }

    public enum UIModalTransitionStyle
    {
        CoverVertical,
        FlipHorizontal,
        CrossDissolve,
        PartialCurl
    }

    public enum UIStatusBarStyle
    {
        Default,
        LightContent,
        BlackOpaque = 2,
        DarkContent = 3
    }

    public enum UIViewAnimationCurve
    {
        EaseInOut,
        EaseIn,
        EaseOut,
        Linear
    }

    [Flags]
    public enum UIViewAnimationOptions : ulong
    {
        LayoutSubviews = 1,
        AllowUserInteraction = 2,
        BeginFromCurrentState = 4,
        Repeat = 8,
        Autoreverse = 16,
        CurveEaseInOut = 0,
        CurveEaseIn = 65536,
        CurveEaseOut = 131072,
        CurveLinear = 196608,
        TransitionNone = 0,
        TransitionFlipFromLeft = 1048576,
        TransitionFlipFromRight = 2097152,
        TransitionCurlUp = 3145728,
        TransitionCurlDown = 4194304,
        TransitionCrossDissolve = 5242880,
        TransitionFlipFromTop = 6291456,
        TransitionFlipFromBottom = 7340032
    }

    public enum UILayoutConstraintAxis
    {
        Horizontal,
        Vertical
    }

    public enum UIStackViewDistribution
    {
        Fill,
        FillEqually,
        FillProportionally,
        EqualSpacing,
        EqualCentering
    }

    public enum UIStackViewAlignment
    {
        Fill,
        Leading,
        Top = 1,
        FirstBaseline,
        Center,
        Trailing,
        Bottom = 5,
        LastBaseline
    }

    public enum UIScrollViewKeyboardDismissMode
    {
        None,
        OnDrag,
        Interactive
    }

    [Flags]
    public enum UIRectEdge : ulong
    {
        None = 0,
        Top = 1,
        Left = 2,
        Bottom = 4,
        Right = 8,
        All = 15
    }

    [Flags]
    public enum UIPopoverArrowDirection : ulong
    {
        Up = 1,
        Down = 2,
        Left = 4,
        Right = 8,
        Any = 15,
        Unknown = ulong.MaxValue
    }

    public enum UIFontWeight
    {
        UltraLight,
        Thin,
        Light,
        Regular,
        Medium,
        Semibold,
        Bold,
        Heavy,
        Black
    }

    public enum UIControlContentHorizontalAlignment
    {
        Center,
        Left,
        Right,
        Fill,
        Leading,
        Trailing
    }

    public enum UIControlContentVerticalAlignment
    {
        Center,
        Top,
        Bottom,
        Fill
    }

    public enum UIGestureRecognizerState
    {
        Possible,
        Began,
        Changed,
        Ended,
        Cancelled,
        Failed,
        Recognized = 3
    }

    [Flags]
    public enum UISwipeGestureRecognizerDirection : ulong
    {
        Right = 1,
        Left = 2,
        Up = 4,
        Down = 8
    }

    public enum NSLayoutAttribute
    {
        NoAttribute,
        Left,
        Right,
        Top,
        Bottom,
        Leading,
        Trailing,
        Width,
        Height,
        CenterX,
        CenterY,
        Baseline,
        LastBaseline = 11,
        FirstBaseline
    }

    public enum NSLayoutRelation
    {
        LessThanOrEqual = -1,
        Equal = 0,
        GreaterThanOrEqual = 1
    }

    public enum NSTextAlignment
    {
        Left,
        Center,
        Right,
        Justified,
        Natural
    }
}
