// Stands in for Xamarin.iOS's UIKit views: UIResponder, UIView, UIControl, gesture recognizers and auto-layout.
// Views keep their state and raise their events; nothing is drawn and no layout is computed.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using iOSDevice;

namespace UIKit
{
    public class UIResponder : NSObject
    {
        public UIResponder()
        {
        }

        public UIResponder(IntPtr handle) : base(handle)
        {
        }

        public virtual bool IsFirstResponder => Phone.FirstResponder == this;
        public virtual UIView InputView { get; set; }
        public virtual UIView InputAccessoryView { get; set; }

        /// <summary>
        /// Any responder can become first here, since ShouldBecomeFirstResponder defaults to true;
        /// in UIKit a plain UIResponder or UIView answers no to canBecomeFirstResponder, so
        /// BecomeFirstResponder returns false for it.
        /// </summary>
        public virtual bool BecomeFirstResponder()
        {
            if (Phone.FirstResponder == this)
            {
                return true;
            }
            if (!ShouldBecomeFirstResponder())
            {
                return false;
            }
            Phone.FirstResponder?.ResignFirstResponder();
            Phone.FirstResponder = this;
            DidBecomeFirstResponder();
            return true;
        }

        public virtual bool ResignFirstResponder()
        {
            if (Phone.FirstResponder != this)
            {
                return true;
            }
            if (!ShouldResignFirstResponder())
            {
                return false;
            }
            Phone.FirstResponder = null;
            DidResignFirstResponder();
            return true;
        }

        /// <summary>Asked before the responder becomes the first one (a text input's ShouldBeginEditing).</summary>
        internal virtual bool ShouldBecomeFirstResponder() => true;

        /// <summary>Asked before the first responder resigns (a text input's ShouldEndEditing).</summary>
        internal virtual bool ShouldResignFirstResponder() => true;

        internal virtual void DidBecomeFirstResponder()
        {
        }

        internal virtual void DidResignFirstResponder()
        {
        }

        public virtual void ReloadInputViews()
        {
        }
    }

    public class UIView : UIResponder
    {
        readonly List<UIView> subviews = new List<UIView>();
        readonly List<UIGestureRecognizer> gestureRecognizers = new List<UIGestureRecognizer>();
        readonly List<NSLayoutConstraint> constraints = new List<NSLayoutConstraint>();
        CALayer layer;
        CGRect frame;

        public UIView()
        {
        }

        public UIView(CGRect frame)
        {
            this.frame = frame;
        }

        public UIView(IntPtr handle) : base(handle)
        {
        }

        public virtual CGRect Frame
        {
            get => frame;
            set => frame = value;
        }

        /// <summary>
        /// The origin here is always 0,0 and a set origin is dropped; in UIKit bounds keep the
        /// origin they are given, as a scroll view's do.
        /// </summary>
        public virtual CGRect Bounds
        {
            get => new CGRect(0, 0, frame.Width, frame.Height);
            set => frame = new CGRect(frame.X, frame.Y, value.Width, value.Height);
        }

        public virtual CGPoint Center
        {
            get => new CGPoint(frame.GetMidX(), frame.GetMidY());
            set => frame = new CGRect(value.X - frame.Width / 2, value.Y - frame.Height / 2, frame.Width, frame.Height);
        }

        bool hidden;

        /// <summary>A field that is hidden while it is being edited stops being edited, as in UIKit.</summary>
        public virtual bool Hidden
        {
            get => hidden;
            set
            {
                UIApplication.EnsureUIThread();
                hidden = value;
                if (value && Phone.FirstResponder is UIView editing && editing.IsDescendantOfView(this))
                {
                    editing.ResignFirstResponder();
                }
            }
        }
        public virtual nfloat Alpha { get; set; } = 1;
        public virtual UIColor BackgroundColor { get; set; }
        public virtual UIColor TintColor { get; set; }
        public virtual nint Tag { get; set; }
        public virtual bool UserInteractionEnabled { get; set; } = true;
        public virtual bool ClipsToBounds { get; set; }
        public virtual UIViewAutoresizing AutoresizingMask { get; set; }
        public virtual UIViewContentMode ContentMode { get; set; }
        public virtual bool TranslatesAutoresizingMaskIntoConstraints { get; set; } = true;
        public virtual string AccessibilityIdentifier { get; set; }
        public virtual bool IsAccessibilityElement { get; set; }
        public virtual string RestorationIdentifier { get; set; }
        public virtual CALayer Layer => layer ?? (layer = new CALayer());
        public virtual UIView Superview { get; private set; }
        public virtual UIView[] Subviews => subviews.ToArray();
        public virtual UIGestureRecognizer[] GestureRecognizers
        {
            get => gestureRecognizers.ToArray();
            set
            {
                gestureRecognizers.Clear();
                foreach (var recognizer in value ?? new UIGestureRecognizer[0])
                {
                    AddGestureRecognizer(recognizer);
                }
            }
        }
        public virtual UIWindow Window => this as UIWindow ?? Superview?.Window;

        public virtual void AddSubview(UIView view)
        {
            if (view == null || view == this)
            {
                return;
            }
            view.RemoveFromSuperview();
            view.WillMoveToSuperview(this);
            subviews.Add(view);
            view.Superview = this;
            view.MovedToSuperview();
        }

        public void Add(UIView view) => AddSubview(view);

        public void AddSubviews(params UIView[] views)
        {
            foreach (var view in views)
            {
                AddSubview(view);
            }
        }

        public virtual void InsertSubview(UIView view, nint index)
        {
            if (view == null)
            {
                return;
            }
            view.RemoveFromSuperview();
            view.WillMoveToSuperview(this);
            subviews.Insert((int)Math.Min(Math.Max(0, (long)index), subviews.Count), view);
            view.Superview = this;
            view.MovedToSuperview();
        }

        public virtual void InsertSubviewBelow(UIView view, UIView sibling)
        {
            var index = subviews.IndexOf(sibling);
            InsertSubview(view, index < 0 ? 0 : index);
        }

        public virtual void BringSubviewToFront(UIView view)
        {
            if (subviews.Remove(view))
            {
                subviews.Add(view);
            }
        }

        public virtual void SendSubviewToBack(UIView view)
        {
            if (subviews.Remove(view))
            {
                subviews.Insert(0, view);
            }
        }

        public virtual void RemoveFromSuperview()
        {
            if (Superview == null)
            {
                return;
            }
            WillMoveToSuperview(null);
            Superview.subviews.Remove(this);
            Superview = null;
            MovedToSuperview();
        }

        public virtual void WillMoveToSuperview(UIView newSuperview)
        {
        }

        public virtual void MovedToSuperview()
        {
        }

        public virtual UIView ViewWithTag(nint tag)
        {
            if (Tag == tag)
            {
                return this;
            }
            foreach (var view in subviews)
            {
                var found = view.ViewWithTag(tag);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public virtual bool IsDescendantOfView(UIView view)
        {
            for (var current = this; current != null; current = current.Superview)
            {
                if (current == view)
                {
                    return true;
                }
            }
            return false;
        }

        public virtual void AddGestureRecognizer(UIGestureRecognizer recognizer)
        {
            recognizer.View = this;
            gestureRecognizers.Add(recognizer);
        }

        /// <summary>
        /// The constraint is only stored and its Active keeps its value; in UIKit adding a
        /// constraint to a view makes Active read true.
        /// </summary>
        public virtual void AddConstraint(NSLayoutConstraint constraint)
        {
            constraints.Add(constraint);
        }

        public virtual void SetNeedsLayout()
        {
        }

        public virtual void LayoutIfNeeded()
        {
        }

        public virtual void UpdateConstraints()
        {
        }

        public virtual void Draw(CGRect rect)
        {
        }

        public virtual void SizeToFit()
        {
            var size = SizeThatFits(frame.Size);
            frame = new CGRect(frame.Location, size);
        }

        public virtual CGSize SizeThatFits(CGSize size) => frame.Size;

        /// <summary>
        /// force is ignored, and true comes back even when the first responder refuses to resign;
        /// in UIKit force makes it resign regardless, and the result says whether it did.
        /// </summary>
        public virtual bool EndEditing(bool force)
        {
            if (Phone.FirstResponder is UIView view && view.IsDescendantOfView(this))
            {
                view.ResignFirstResponder();
            }
            return true;
        }

        /// <summary>
        /// The point comes back unchanged; UIKit converts it into the other view's coordinate
        /// system.
        /// </summary>
        public virtual CGPoint ConvertPointToView(CGPoint point, UIView view) => point;

        public NSLayoutXAxisAnchor LeftAnchor => new NSLayoutXAxisAnchor(this, NSLayoutAttribute.Left);
        public NSLayoutXAxisAnchor RightAnchor => new NSLayoutXAxisAnchor(this, NSLayoutAttribute.Right);
        public NSLayoutYAxisAnchor TopAnchor => new NSLayoutYAxisAnchor(this, NSLayoutAttribute.Top);
        public NSLayoutYAxisAnchor BottomAnchor => new NSLayoutYAxisAnchor(this, NSLayoutAttribute.Bottom);
        public NSLayoutDimension WidthAnchor => new NSLayoutDimension(this, NSLayoutAttribute.Width);
        public NSLayoutDimension HeightAnchor => new NSLayoutDimension(this, NSLayoutAttribute.Height);

        /// <summary>
        /// The block runs at once on the caller's thread and nothing animates; UIKit animates the
        /// changes over the duration.
        /// </summary>
        public static void Animate(double duration, Action animation)
        {
            animation?.Invoke();
        }

        /// <summary>
        /// Completion runs right after the block, before Animate returns; in UIKit it is called
        /// when the animation ends, after Animate has returned.
        /// </summary>
        public static void Animate(double duration, Action animation, Action completion)
        {
            animation?.Invoke();
            completion?.Invoke();
        }

        /// <summary>
        /// The delay and options are ignored as well, so the block runs at once instead of after
        /// the delay, as UIKit would run it.
        /// </summary>
        public static void Animate(double duration, double delay, UIViewAnimationOptions options, Action animation, Action completion)
        {
            animation?.Invoke();
            completion?.Invoke();
        }

        public static void PerformWithoutAnimation(Action actionsWithoutAnimation)
        {
            actionsWithoutAnimation?.Invoke();
        }

        public static void BeginAnimations(string animationID)
        {
        }

        public static void CommitAnimations()
        {
        }

        public static void SetAnimationDuration(double duration)
        {
        }

        public static void SetAnimationCurve(UIViewAnimationCurve curve)
        {
        }

        public static void SetAnimationBeginsFromCurrentState(bool fromCurrentState)
        {
        }
    }

    public class UILayoutGuide : NSObject
    {
        readonly UIView owner;

        public NSLayoutXAxisAnchor LeftAnchor => owner.LeftAnchor;
        public NSLayoutXAxisAnchor RightAnchor => owner.RightAnchor;
        public NSLayoutYAxisAnchor TopAnchor => owner.TopAnchor;
        public NSLayoutYAxisAnchor BottomAnchor => owner.BottomAnchor;
        public NSLayoutDimension WidthAnchor => owner.WidthAnchor;
        public NSLayoutDimension HeightAnchor => owner.HeightAnchor;
    }

    public class UIControl : UIView
    {
        readonly List<(EventHandler handler, UIControlEvent events)> targets = new List<(EventHandler, UIControlEvent)>();

        public UIControl()
        {
        }

        public UIControl(CGRect frame) : base(frame)
        {
        }

        public UIControl(IntPtr handle) : base(handle)
        {
        }

        public virtual bool Enabled { get; set; } = true;
        public virtual bool Selected { get; set; }
        public virtual bool Highlighted { get; set; }

        public event EventHandler TouchDown;
        public event EventHandler TouchUpInside;
        public event EventHandler TouchUpOutside;
        public event EventHandler TouchCancel;
        public event EventHandler ValueChanged;
        public event EventHandler PrimaryActionTriggered;
        public event EventHandler EditingDidBegin;
        public event EventHandler EditingChanged;
        public event EventHandler EditingDidEnd;
        public event EventHandler EditingDidEndOnExit;
        public event EventHandler AllEvents;
        public event EventHandler AllEditingEvents;
        public event EventHandler AllTouchEvents;

        public void AddTarget(EventHandler notification, UIControlEvent events)
        {
            targets.Add((notification, events));
        }

        /// <summary>Raises the events of one kind, as a touch or an edit would.</summary>
        public void SendActionForControlEvents(UIControlEvent events)
        {
            Raise(events);
        }

        internal void Raise(UIControlEvent kind)
        {
            // A mask of several events matches no case here, so none of the single events fires,
            // only AllEvents, the group events and the matching targets; UIKit sends the actions
            // for each event in the mask.
            var handler = kind switch
            {
                UIControlEvent.TouchDown => TouchDown,
                UIControlEvent.TouchUpInside => TouchUpInside,
                UIControlEvent.TouchUpOutside => TouchUpOutside,
                UIControlEvent.TouchCancel => TouchCancel,
                UIControlEvent.ValueChanged => ValueChanged,
                UIControlEvent.PrimaryActionTriggered => PrimaryActionTriggered,
                UIControlEvent.EditingDidBegin => EditingDidBegin,
                UIControlEvent.EditingChanged => EditingChanged,
                UIControlEvent.EditingDidEnd => EditingDidEnd,
                UIControlEvent.EditingDidEndOnExit => EditingDidEndOnExit,
                _ => null
            };
            handler?.Invoke(this, EventArgs.Empty);
            AllEvents?.Invoke(this, EventArgs.Empty);
            if ((kind & UIControlEvent.AllEditingEvents) != 0)
            {
                AllEditingEvents?.Invoke(this, EventArgs.Empty);
            }
            if ((kind & UIControlEvent.AllTouchEvents) != 0)
            {
                AllTouchEvents?.Invoke(this, EventArgs.Empty);
            }
            foreach (var target in targets.Where(target => (target.events & kind) != 0).ToList())
            {
                target.handler(this, EventArgs.Empty);
            }
            Loader.RunConnectedActions(this, kind);
        }
    }

    public class UIGestureRecognizer : NSObject
    {
        readonly List<Action> actions = new List<Action>();

        public UIGestureRecognizer()
        {
        }

        public UIGestureRecognizer(Action action)
        {
            AddTarget(action);
        }

        public UIView View { get; internal set; }
        public bool Enabled { get; set; } = true;
        public bool CancelsTouchesInView { get; set; } = true;
        public UIGestureRecognizerState State { get; internal set; }

        public void AddTarget(Action action)
        {
            actions.Add(action);
        }

        /// <summary>What a recognised gesture does: runs its targets.</summary>
        internal void Recognize()
        {
            State = UIGestureRecognizerState.Recognized;
            foreach (var action in actions.ToList())
            {
                action();
            }
            State = UIGestureRecognizerState.Possible;
        }
    }

    public class UITapGestureRecognizer : UIGestureRecognizer
    {
        public UITapGestureRecognizer()
        {
        }

        public UITapGestureRecognizer(Action action) : base(action)
        {
        }

        public UITapGestureRecognizer(Action<UITapGestureRecognizer> action)
        {
            AddTarget(() => action(this));
        }

        public nuint NumberOfTapsRequired { get; set; } = 1;
        public nuint NumberOfTouchesRequired { get; set; } = 1;
    }

    public class NSLayoutConstraint : NSObject
    {
        public NSLayoutConstraint()
        {
        }

        public NSLayoutConstraint(IntPtr handle) : base(handle)
        {
        }

        public static NSLayoutConstraint Create(NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, NSObject view2, NSLayoutAttribute attribute2, nfloat multiplier, nfloat constant)
        {
            return new NSLayoutConstraint { FirstItem = view1, FirstAttribute = attribute1, Relation = relation, SecondItem = view2, SecondAttribute = attribute2, Multiplier = multiplier, Constant = constant };
        }

        public static NSLayoutConstraint Create(NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, nfloat multiplier, nfloat constant)
        {
            return Create(view1, attribute1, relation, null, NSLayoutAttribute.NoAttribute, multiplier, constant);
        }

        public NSObject FirstItem { get; private set; }
        public NSObject SecondItem { get; private set; }
        public NSLayoutAttribute FirstAttribute { get; private set; }
        public NSLayoutAttribute SecondAttribute { get; private set; }
        public NSLayoutRelation Relation { get; private set; }
        public nfloat Multiplier { get; private set; } = 1;
        public virtual nfloat Constant { get; set; }
        public virtual bool Active { get; set; }
        public virtual float Priority { get; set; } = 1000;
    }

    public abstract class NSLayoutAnchor<AnchorType> : NSObject where AnchorType : NSObject
    {
        internal readonly UIView Owner;
        internal readonly NSLayoutAttribute Attribute;

        internal NSLayoutAnchor(UIView owner, NSLayoutAttribute attribute)
        {
            Owner = owner;
            Attribute = attribute;
        }

        NSLayoutConstraint To(NSLayoutAnchor<AnchorType> anchor, NSLayoutRelation relation, nfloat constant)
        {
            return NSLayoutConstraint.Create(Owner, Attribute, relation, anchor?.Owner, anchor?.Attribute ?? NSLayoutAttribute.NoAttribute, 1, constant);
        }

        public NSLayoutConstraint ConstraintEqualTo(NSLayoutAnchor<AnchorType> anchor) => To(anchor, NSLayoutRelation.Equal, 0);
        public NSLayoutConstraint ConstraintEqualTo(NSLayoutAnchor<AnchorType> anchor, nfloat constant) => To(anchor, NSLayoutRelation.Equal, constant);
    }

    public class NSLayoutXAxisAnchor : NSLayoutAnchor<NSLayoutXAxisAnchor>
    {
        internal NSLayoutXAxisAnchor(UIView owner, NSLayoutAttribute attribute) : base(owner, attribute)
        {
        }
    }

    public class NSLayoutYAxisAnchor : NSLayoutAnchor<NSLayoutYAxisAnchor>
    {
        internal NSLayoutYAxisAnchor(UIView owner, NSLayoutAttribute attribute) : base(owner, attribute)
        {
        }
    }

    public class NSLayoutDimension : NSLayoutAnchor<NSLayoutDimension>
    {
        internal NSLayoutDimension(UIView owner, NSLayoutAttribute attribute) : base(owner, attribute)
        {
        }

        public NSLayoutConstraint ConstraintEqualTo(nfloat constant) => NSLayoutConstraint.Create(Owner, Attribute, NSLayoutRelation.Equal, 1, constant);
        public NSLayoutConstraint ConstraintEqualTo(NSLayoutDimension anchor, nfloat multiplier, nfloat constant) => NSLayoutConstraint.Create(Owner, Attribute, NSLayoutRelation.Equal, anchor.Owner, anchor.Attribute, multiplier, constant);
        public NSLayoutConstraint ConstraintEqualTo(NSLayoutDimension anchor, nfloat multiplier) => NSLayoutConstraint.Create(Owner, Attribute, NSLayoutRelation.Equal, anchor.Owner, anchor.Attribute, multiplier, 0);
    }
}
