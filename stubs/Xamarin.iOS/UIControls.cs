// Stands in for Xamarin.iOS's UIKit controls: labels, buttons, text fields and views, switches, image views, scroll
// and stack views, pickers, bars and their items. Each keeps its state; the device raises their events.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using iOSDevice;

namespace UIKit
{
    public class UILabel : UIView
    {
        string text;
        NSAttributedString attributedText;

        public UILabel()
        {
        }

        public UILabel(CGRect frame) : base(frame)
        {
        }

        public UILabel(IntPtr handle) : base(handle)
        {
        }

        public virtual string Text
        {
            get => text;
            set
            {
                text = value;
                attributedText = null;
            }
        }

        public virtual NSAttributedString AttributedText
        {
            get => attributedText ?? (text == null ? null : new NSAttributedString(text));
            set
            {
                attributedText = value;
                text = value?.Value;
            }
        }

        public virtual UIColor TextColor { get; set; } = UIColor.Black;
        public virtual UIFont Font { get; set; } = UIFont.SystemFontOfSize(17);
        public virtual UITextAlignment TextAlignment { get; set; }
        public virtual nint Lines { get; set; } = 1;
        public virtual bool AdjustsFontSizeToFitWidth { get; set; }
        public virtual bool Enabled { get; set; } = true;
    }

    public class UIButton : UIControl
    {
        readonly Dictionary<UIControlState, string> titles = new Dictionary<UIControlState, string>();
        readonly Dictionary<UIControlState, UIColor> titleColors = new Dictionary<UIControlState, UIColor>();
        readonly Dictionary<UIControlState, UIImage> images = new Dictionary<UIControlState, UIImage>();
        readonly Dictionary<UIControlState, UIImage> backgroundImages = new Dictionary<UIControlState, UIImage>();
        UILabel titleLabel;
        UIImageView imageView;

        public UIButton()
        {
        }

        public UIButton(UIButtonType type)
        {
            ButtonType = type;
        }

        public UIButton(CGRect frame) : base(frame)
        {
        }

        public UIButton(IntPtr handle) : base(handle)
        {
        }

        public UIButtonType ButtonType { get; }
        public virtual UILabel TitleLabel => titleLabel ?? (titleLabel = new UILabel());
        public virtual UIImageView ImageView => imageView ?? (imageView = new UIImageView());

        public virtual UIFont Font
        {
            get => TitleLabel.Font;
            set => TitleLabel.Font = value;
        }

        /// <summary>
        /// The button has a single state here, chosen in the order Disabled, Selected, Highlighted,
        /// Normal, while UIKit's state is a mask that can hold Selected and Highlighted at once.
        /// Only the Selected and Enabled setters below refresh TitleLabel.Text, so a change of
        /// Highlighted leaves the shown title as it was.
        /// </summary>
        UIControlState State => !Enabled ? UIControlState.Disabled : Selected ? UIControlState.Selected : Highlighted ? UIControlState.Highlighted : UIControlState.Normal;

        static T ForState<T>(Dictionary<UIControlState, T> values, UIControlState state) where T : class
        {
            return values.TryGetValue(state, out var value) && value != null ? value : values.TryGetValue(UIControlState.Normal, out var normal) ? normal : null;
        }

        public virtual void SetTitle(string title, UIControlState forState)
        {
            titles[forState] = title;
            TitleLabel.Text = CurrentTitle;
        }

        public virtual string Title(UIControlState state) => ForState(titles, state);
        public virtual string CurrentTitle => ForState(titles, State);

        /// <summary>
        /// Title colours are only stored: neither this call nor a change of state sets
        /// TitleLabel.TextColor, whereas UIKit colours the title label for the current state.
        /// </summary>
        public virtual void SetTitleColor(UIColor color, UIControlState forState)
        {
            titleColors[forState] = color;
        }

        public virtual void SetImage(UIImage image, UIControlState forState)
        {
            images[forState] = image;
            ImageView.Image = CurrentImage;
        }
        public virtual UIImage CurrentImage => ForState(images, State);

        /// <summary>
        /// A change of Selected or Enabled refreshes only the title here. ImageView.Image keeps the
        /// image chosen when SetImage last ran, whereas UIKit shows the image for the new state.
        /// </summary>
        public override bool Selected
        {
            get => base.Selected;
            set
            {
                base.Selected = value;
                TitleLabel.Text = CurrentTitle;
            }
        }

        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                TitleLabel.Text = CurrentTitle;
            }
        }
    }

    public delegate bool UITextFieldCondition(UITextField textField);
    public delegate bool UITextFieldChange(UITextField textField, NSRange range, string replacementString);
    public delegate bool UITextViewCondition(UITextView textView);
    public delegate bool UITextViewChange(UITextView textView, NSRange range, string text);

    public class UITextField : UIControl
    {
        string text = string.Empty;

        public UITextField()
        {
        }

        public UITextField(CGRect frame) : base(frame)
        {
        }

        public UITextField(IntPtr handle) : base(handle)
        {
        }

        public static NSString TextFieldTextDidBeginEditingNotification { get; } = new NSString("UITextFieldTextDidBeginEditingNotification");
        public static NSString TextFieldTextDidChangeNotification { get; } = new NSString("UITextFieldTextDidChangeNotification");
        public static NSString TextFieldTextDidEndEditingNotification { get; } = new NSString("UITextFieldTextDidEndEditingNotification");

        public virtual string Text
        {
            get => text;
            set => text = value ?? string.Empty;
        }

        /// <summary>
        /// Attributes are dropped in this stub. The setter keeps only the string, and the getter
        /// builds a plain attributed string from Text, unlike UIKit, which keeps the attributes it
        /// is given; AttributedPlaceholder below does the same.
        /// </summary>
        public virtual NSAttributedString AttributedText
        {
            get => new NSAttributedString(text);
            set => Text = value?.Value;
        }

        public virtual string Placeholder { get; set; }

        public virtual NSAttributedString AttributedPlaceholder
        {
            get => Placeholder == null ? null : new NSAttributedString(Placeholder);
            set => Placeholder = value?.Value;
        }

        public virtual UIColor TextColor { get; set; } = UIColor.Black;
        public virtual UIFont Font { get; set; } = UIFont.SystemFontOfSize(17);
        public virtual UITextAlignment TextAlignment { get; set; }
        public virtual UITextBorderStyle BorderStyle { get; set; }
        public virtual bool SecureTextEntry { get; set; }
        public virtual UIKeyboardType KeyboardType { get; set; }
        public virtual UIReturnKeyType ReturnKeyType { get; set; }
        public virtual UITextAutocapitalizationType AutocapitalizationType { get; set; }
        public virtual UITextAutocorrectionType AutocorrectionType { get; set; }
        public virtual bool AdjustsFontSizeToFitWidth { get; set; }
        public virtual UITextFieldViewMode LeftViewMode { get; set; }

        public UITextFieldCondition ShouldReturn { get; set; }
        public UITextFieldCondition ShouldBeginEditing { get; set; }
        public UITextFieldCondition ShouldEndEditing { get; set; }
        public UITextFieldChange ShouldChangeCharacters { get; set; }

        public event EventHandler Started;
        public event EventHandler Ended;

        internal override bool ShouldBecomeFirstResponder() => ShouldBeginEditing == null || ShouldBeginEditing(this);

        internal override bool ShouldResignFirstResponder() => ShouldEndEditing == null || ShouldEndEditing(this);

        internal override void DidBecomeFirstResponder()
        {
            Started?.Invoke(this, EventArgs.Empty);
            Raise(UIControlEvent.EditingDidBegin);
            NSNotificationCenter.DefaultCenter.PostNotification(new NSNotification(TextFieldTextDidBeginEditingNotification, this, null));
        }

        internal override void DidResignFirstResponder()
        {
            Ended?.Invoke(this, EventArgs.Empty);
            Raise(UIControlEvent.EditingDidEnd);
            NSNotificationCenter.DefaultCenter.PostNotification(new NSNotification(TextFieldTextDidEndEditingNotification, this, null));
        }

        /// <summary>A key typed: asked of ShouldChangeCharacters, then EditingChanged.</summary>
        internal void Replace(NSRange range, string replacement)
        {
            if (ShouldChangeCharacters != null && !ShouldChangeCharacters(this, range, replacement))
            {
                return;
            }
            text = text.Substring(0, (int)range.Location) + replacement + text.Substring((int)(range.Location + range.Length));
            Raise(UIControlEvent.EditingChanged);
            NSNotificationCenter.DefaultCenter.PostNotification(new NSNotification(TextFieldTextDidChangeNotification, this, null));
        }
    }

    public class UIScrollView : UIView
    {
        public UIScrollView()
        {
        }

        public UIScrollView(CGRect frame) : base(frame)
        {
        }

        public UIScrollView(IntPtr handle) : base(handle)
        {
        }

        public virtual CGSize ContentSize { get; set; }
        public virtual CGPoint ContentOffset { get; set; }
        public virtual bool ScrollEnabled { get; set; } = true;
        /// <summary>
        /// The refresh control is only stored here and is not added to the scroll view, unlike
        /// UIKit, which installs it in the scroll view.
        /// </summary>
        public virtual UIRefreshControl RefreshControl { get; set; }

        public event EventHandler Scrolled;
        public event EventHandler DecelerationEnded;
        public event EventHandler<DraggingEventArgs> DraggingEnded;

        public virtual void SetContentOffset(CGPoint contentOffset, bool animated)
        {
            ContentOffset = contentOffset;
            Scrolled?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The body is empty in this stub, so ContentOffset stays put and Scrolled is not raised,
        /// while UIKit moves the content so the rect shows.
        /// </summary>
        public virtual void ScrollRectToVisible(CGRect rect, bool animated)
        {
        }

        internal void RaiseScrolled()
        {
            Scrolled?.Invoke(this, EventArgs.Empty);
            DraggingEnded?.Invoke(this, new DraggingEventArgs(false));
            DecelerationEnded?.Invoke(this, EventArgs.Empty);
        }
    }

    public class DraggingEventArgs : EventArgs
    {
        public DraggingEventArgs(bool decelerate)
        {
            Decelerate = decelerate;
        }

        public bool Decelerate { get; }
    }

    public class UITextView : UIScrollView
    {
        string text = string.Empty;

        public UITextView()
        {
        }

        public UITextView(CGRect frame) : base(frame)
        {
        }

        public UITextView(IntPtr handle) : base(handle)
        {
        }

        public static NSString TextDidBeginEditingNotification { get; } = new NSString("UITextViewTextDidBeginEditingNotification");
        public static NSString TextDidChangeNotification { get; } = new NSString("UITextViewTextDidChangeNotification");
        public static NSString TextDidEndEditingNotification { get; } = new NSString("UITextViewTextDidEndEditingNotification");

        public virtual string Text
        {
            get => text;
            set => text = value ?? string.Empty;
        }

        /// <summary>
        /// As with UITextField, attributes are dropped here: only the plain string is kept, and the
        /// getter gives it back without attributes.
        /// </summary>
        public virtual NSAttributedString AttributedText
        {
            get => new NSAttributedString(text);
            set => Text = value?.Value;
        }

        public virtual UIColor TextColor { get; set; } = UIColor.Black;
        public virtual UIFont Font { get; set; } = UIFont.SystemFontOfSize(12);
        public virtual UITextAlignment TextAlignment { get; set; }
        public virtual bool Editable { get; set; } = true;
        public virtual bool Selectable { get; set; } = true;
        public virtual NSRange SelectedRange { get; set; }
        public virtual UIKeyboardType KeyboardType { get; set; }
        public virtual UIReturnKeyType ReturnKeyType { get; set; }
        public virtual UITextAutocapitalizationType AutocapitalizationType { get; set; }
        public virtual UITextAutocorrectionType AutocorrectionType { get; set; }
        public virtual bool SecureTextEntry { get; set; }

        public UITextViewCondition ShouldBeginEditing { get; set; }
        public UITextViewCondition ShouldEndEditing { get; set; }
        public UITextViewChange ShouldChangeText { get; set; }

        /// <summary>Nothing scrolls on the console device: the whole text is shown.</summary>
        public virtual void ScrollRangeToVisible(NSRange range)
        {
        }

        public event EventHandler Started;
        public event EventHandler Changed;
        public event EventHandler Ended;
        public event EventHandler SelectionChanged;

        internal override bool ShouldBecomeFirstResponder() => ShouldBeginEditing == null || ShouldBeginEditing(this);

        internal override bool ShouldResignFirstResponder() => ShouldEndEditing == null || ShouldEndEditing(this);

        internal override void DidBecomeFirstResponder()
        {
            Started?.Invoke(this, EventArgs.Empty);
            NSNotificationCenter.DefaultCenter.PostNotification(new NSNotification(TextDidBeginEditingNotification, this, null));
        }

        internal override void DidResignFirstResponder()
        {
            Ended?.Invoke(this, EventArgs.Empty);
            NSNotificationCenter.DefaultCenter.PostNotification(new NSNotification(TextDidEndEditingNotification, this, null));
        }

        internal void Replace(NSRange range, string replacement)
        {
            if (ShouldChangeText != null && !ShouldChangeText(this, range, replacement))
            {
                return;
            }
            text = text.Substring(0, (int)range.Location) + replacement + text.Substring((int)(range.Location + range.Length));
            SelectedRange = new NSRange(text.Length, 0);
            Changed?.Invoke(this, EventArgs.Empty);
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            NSNotificationCenter.DefaultCenter.PostNotification(new NSNotification(TextDidChangeNotification, this, null));
        }
    }

    public class UISwitch : UIControl
    {
        public UISwitch()
        {
        }

        public UISwitch(CGRect frame) : base(frame)
        {
        }

        public UISwitch(IntPtr handle) : base(handle)
        {
        }

        public virtual bool On { get; set; }
    }

    public class UISegmentedControl : UIControl
    {
        readonly List<string> titles = new List<string>();

        public UISegmentedControl()
        {
        }

        public UISegmentedControl(IntPtr handle) : base(handle)
        {
        }

        public virtual nint SelectedSegment { get; set; } = -1;

        public virtual void SetTitle(string title, nint segment)
        {
            while (titles.Count <= segment)
            {
                titles.Add(null);
            }
            titles[(int)segment] = title;
        }
    }

    public class UIImageView : UIView
    {
        public UIImageView()
        {
        }

        public UIImageView(UIImage image)
        {
            Image = image;
        }

        public UIImageView(CGRect frame) : base(frame)
        {
        }

        public UIImageView(IntPtr handle) : base(handle)
        {
        }

        public virtual UIImage Image { get; set; }
        public virtual bool IsAnimating { get; private set; }

        public override bool UserInteractionEnabled { get; set; } = false;

        public virtual void StartAnimating()
        {
            IsAnimating = true;
        }

        public virtual void StopAnimating()
        {
            IsAnimating = false;
        }
    }

    public class UIStackView : UIView
    {
        readonly List<UIView> arranged = new List<UIView>();

        public UIStackView()
        {
        }

        public UIStackView(CGRect frame) : base(frame)
        {
        }

        public UIStackView(UIView[] views)
        {
            foreach (var view in views)
            {
                AddArrangedSubview(view);
            }
        }

        public UIStackView(IntPtr handle) : base(handle)
        {
        }

        public virtual UIView[] ArrangedSubviews => arranged.ToArray();

        public virtual void AddArrangedSubview(UIView view)
        {
            arranged.Remove(view);
            arranged.Add(view);
            AddSubview(view);
        }

        public virtual void RemoveArrangedSubview(UIView view)
        {
            arranged.Remove(view);
        }
    }

    public class UIActivityIndicatorView : UIView
    {
        public UIActivityIndicatorView()
        {
        }

        public UIActivityIndicatorView(CGRect frame) : base(frame)
        {
        }

        public UIActivityIndicatorView(UIActivityIndicatorViewStyle style)
        {
            ActivityIndicatorViewStyle = style;
        }

        public UIActivityIndicatorView(IntPtr handle) : base(handle)
        {
        }

        public virtual UIActivityIndicatorViewStyle ActivityIndicatorViewStyle { get; set; }
        public virtual bool HidesWhenStopped { get; set; } = true;
        public virtual UIColor Color { get; set; }
        public virtual bool IsAnimating { get; private set; }

        public virtual void StartAnimating()
        {
            IsAnimating = true;
            if (HidesWhenStopped)
            {
                Hidden = false;
            }
        }

        public virtual void StopAnimating()
        {
            IsAnimating = false;
            if (HidesWhenStopped)
            {
                Hidden = true;
            }
        }
    }

    public class UIProgressView : UIView
    {
        public UIProgressView()
        {
        }

        public UIProgressView(IntPtr handle) : base(handle)
        {
        }
    }

    public class UIPageControl : UIControl
    {
        public UIPageControl()
        {
        }

        public UIPageControl(IntPtr handle) : base(handle)
        {
        }
        public virtual nint CurrentPage { get; set; }
    }

    public class UIDatePicker : UIControl
    {
        public UIDatePicker()
        {
        }

        public UIDatePicker(CGRect frame) : base(frame)
        {
        }

        public UIDatePicker(IntPtr handle) : base(handle)
        {
        }

        public virtual NSDate Date { get; set; } = NSDate.Now;
        public virtual UIDatePickerMode Mode { get; set; } = UIDatePickerMode.DateAndTime;
        public virtual NSDate MinimumDate { get; set; }
        public virtual NSDate MaximumDate { get; set; }
        public virtual NSTimeZone TimeZone { get; set; }

        public virtual void SetDate(NSDate date, bool animated)
        {
            Date = date;
        }
    }

    public class UIPickerView : UIView
    {
        readonly Dictionary<nint, nint> selected = new Dictionary<nint, nint>();

        public UIPickerView()
        {
        }

        public UIPickerView(CGRect frame) : base(frame)
        {
        }

        public UIPickerView(IntPtr handle) : base(handle)
        {
        }

        public virtual UIPickerViewModel Model { get; set; }
        public virtual bool ShowSelectionIndicator { get; set; }

        public virtual nint RowsInComponent(nint component) => Model?.GetRowsInComponent(this, component) ?? 0;

        public virtual void Select(nint row, nint component, bool animated)
        {
            selected[component] = row;
        }

        public virtual nint SelectedRowInComponent(nint component) => selected.TryGetValue(component, out var row) ? row : (RowsInComponent(component) > 0 ? 0 : -1);

        public virtual void ReloadAllComponents()
        {
        }
    }

    public class UIPickerViewModel : NSObject
    {
        public UIPickerViewModel()
        {
        }

        public UIPickerViewModel(IntPtr handle) : base(handle)
        {
        }
        public virtual nint GetRowsInComponent(UIPickerView pickerView, nint component) => 0;
        public virtual string GetTitle(UIPickerView pickerView, nint row, nint component) => null;

        public virtual void Selected(UIPickerView pickerView, nint row, nint component)
        {
        }
    }

    public class UIRefreshControl : UIControl
    {
        public UIRefreshControl()
        {
        }

        public UIRefreshControl(IntPtr handle) : base(handle)
        {
        }

        public virtual bool Refreshing { get; private set; }
        public virtual NSAttributedString AttributedTitle { get; set; }

        public virtual void BeginRefreshing()
        {
            Refreshing = true;
        }

        public virtual void EndRefreshing()
        {
            Refreshing = false;
        }
    }

    public class UIBarItem : NSObject
    {
        public virtual string Title { get; set; }
        public virtual UIImage Image { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public virtual nint Tag { get; set; }
        public virtual string AccessibilityIdentifier { get; set; }
    }

    public class UIBarButtonItem : UIBarItem
    {
        public UIBarButtonItem()
        {
        }

        public UIBarButtonItem(string title, UIBarButtonItemStyle style, EventHandler handler)
        {
            Title = title;
            Style = style;
            Clicked += handler;
        }

        public UIBarButtonItem(UIImage image, UIBarButtonItemStyle style, EventHandler handler)
        {
            Image = image;
            Style = style;
            Clicked += handler;
        }

        public UIBarButtonItem(UIBarButtonSystemItem systemItem, EventHandler handler)
        {
            SystemItem = systemItem;
            // This stub stores the enum name as Title, or null for the two spacer kinds, while
            // UIKit leaves Title null on a system item and draws the item itself.
            Title = systemItem == UIBarButtonSystemItem.FlexibleSpace || systemItem == UIBarButtonSystemItem.FixedSpace ? null : systemItem.ToString();
            Clicked += handler;
        }

        public UIBarButtonItem(UIBarButtonSystemItem systemItem) : this(systemItem, null)
        {
        }

        public UIBarButtonItem(UIView customView)
        {
            CustomView = customView;
        }

        public UIBarButtonSystemItem? SystemItem { get; }
        public virtual UIBarButtonItemStyle Style { get; set; }
        public virtual UIView CustomView { get; set; }
        public virtual UIColor TintColor { get; set; }
        public virtual nfloat Width { get; set; }

        public event EventHandler Clicked;

        internal void Click()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class UITabBarItem : UIBarItem
    {
        public UITabBarItem()
        {
        }

        public UITabBarItem(string title, UIImage image, nint tag)
        {
            Title = title;
            Image = image;
            Tag = tag;
        }

        public UITabBarItem(string title, UIImage image, UIImage selectedImage)
        {
            Title = title;
            Image = image;
            SelectedImage = selectedImage;
        }

        public virtual UIImage SelectedImage { get; set; }
        public virtual string BadgeValue { get; set; }
    }

    public class UIToolbar : UIView
    {
        public UIToolbar()
        {
        }

        public UIToolbar(CGRect frame) : base(frame)
        {
        }

        public UIToolbar(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Items starts as an empty array, and SetItems turns null into an empty array, where
        /// UIKit's toolbar Items stays null until items are set.
        /// </summary>
        public virtual UIBarButtonItem[] Items { get; set; } = new UIBarButtonItem[0];

        public virtual void SetItems(UIBarButtonItem[] items, bool animated)
        {
            Items = items ?? new UIBarButtonItem[0];
        }
    }

    public class UITabBar : UIView
    {
        public UITabBar()
        {
            // The bar gets a fixed frame here, where UIKit's parameterless constructor gives an
            // empty frame. Items below also starts as an empty array, where UIKit's is null.
            Frame = new CGRect(0, 844 - 83, 390, 83);
        }

        public virtual UITabBarItem[] Items { get; set; } = new UITabBarItem[0];
        public virtual UITabBarItem SelectedItem { get; set; }
    }

    public class UINavigationItem : NSObject
    {
        public UINavigationItem()
        {
        }

        public UINavigationItem(string title)
        {
            Title = title;
        }

        public virtual string Title { get; set; }
        public virtual UIBarButtonItem LeftBarButtonItem { get; set; }
        public virtual UIBarButtonItem RightBarButtonItem { get; set; }
        public virtual UIBarButtonItem[] LeftBarButtonItems { get; set; }
        public virtual UIBarButtonItem[] RightBarButtonItems { get; set; }
        public virtual bool HidesBackButton { get; set; }

        internal IEnumerable<UIBarButtonItem> AllItems
        {
            get
            {
                var items = new List<UIBarButtonItem>();
                if (LeftBarButtonItem != null)
                {
                    items.Add(LeftBarButtonItem);
                }
                items.AddRange(LeftBarButtonItems ?? new UIBarButtonItem[0]);
                if (RightBarButtonItem != null)
                {
                    items.Add(RightBarButtonItem);
                }
                items.AddRange(RightBarButtonItems ?? new UIBarButtonItem[0]);
                return items.Distinct();
            }
        }
    }

    public class UINavigationBar : UIView
    {
        internal UINavigationController Owner;

        public UINavigationBar()
        {
            // The bar gets a fixed frame here, unlike UIKit's parameterless constructor, which
            // gives an empty frame.
            Frame = new CGRect(0, 44, 390, 44);
        }
        /// <summary>
        /// TopItem and Items are read from the owning navigation controller's stack, so a bar with
        /// no Owner has a null TopItem and no items. Unlike a standalone UIKit bar, this bar cannot
        /// hold items of its own.
        /// </summary>
        public virtual UINavigationItem TopItem => Owner?.TopViewController?.NavigationItem;
        public virtual UINavigationItem[] Items => Owner?.ViewControllers.Select(controller => controller.NavigationItem).ToArray() ?? new UINavigationItem[0];
    }
}
