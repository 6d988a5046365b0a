// Stands in for Xamarin.iOS's Foundation: NSObject and the attributes that bind classes and outlets, strings, URLs,
// dates, index paths, notifications, the main bundle (nibs come from iOSDevice.Loader) and NSUserDefaults (a file).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using iOSDevice;
using ObjCRuntime;

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public sealed class RegisterAttribute : Attribute
    {
        public string Name { get; set; }

        public RegisterAttribute()
        {
        }

        public RegisterAttribute(string name)
        {
            Name = name;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class OutletAttribute : Attribute
    {
        public string Name { get; set; }

        public OutletAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ActionAttribute : Attribute
    {
        public string Selector { get; set; }

        public ActionAttribute()
        {
        }

        public ActionAttribute(string selector)
        {
            Selector = selector;
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor)]
    public sealed class ExportAttribute : Attribute
    {
        public string Selector { get; set; }

        public ExportAttribute()
        {
        }
    }

    public class NSObject : IDisposable, IEquatable<NSObject>
    {
        public IntPtr Handle { get; protected set; }

        public NSObject()
        {
        }

        public NSObject(IntPtr handle)
        {
            Handle = handle;
        }

        public virtual string Description => GetType().Name;

        public virtual void AwakeFromNib()
        {
        }

        public void InvokeOnMainThread(Action action)
        {
            MainLoop.Current.Send(action);
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            MainLoop.Current.Post(action);
        }

        public virtual bool RespondsToSelector(Selector selector)
        {
            // A public method whose C# name equals the selector counts here even without [Export],
            // unlike Xamarin.iOS, which asks the Objective-C runtime.
            return selector != null && GetType().GetMethods().Any(method => method.Name == selector.Name || method.GetCustomAttributes(typeof(ExportAttribute), true).Cast<ExportAttribute>().Any(export => export.Selector == selector.Name));
        }

        public virtual void SetValueForKey(NSObject value, NSString key)
        {
            // The key is matched against C# property names, and an unknown key is skipped
            // silently, unlike Foundation, which raises an undefined-key exception; a read-only
            // property or a value of the wrong type is skipped too.
            var property = GetType().GetProperty(key.ToString());
            if (property != null && property.CanWrite && property.PropertyType.IsInstanceOfType(value))
            {
                property.SetValue(this, value);
            }
        }

        /// <summary>As isEqual: does, the object's own equality (identity unless the class says otherwise).</summary>
        public bool Equals(NSObject other) => Equals((object)other);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public override string ToString() => Description;
    }

    public class NSString : NSObject
    {
        readonly string value;

        public NSString(string value)
        {
            this.value = value ?? string.Empty;
        }

        public static readonly NSString Empty = new NSString(string.Empty);

        public nint Length => value.Length;

        public static implicit operator string(NSString text) => text?.value;
        public static explicit operator NSString(string text) => text == null ? null : new NSString(text);

        public CoreGraphics.CGRect GetBoundingRect(CoreGraphics.CGSize size, NSStringDrawingOptions options, UIKit.UIStringAttributes attributes, NSStringDrawingContext context)
        {
            // Options and context are ignored, so text is wrapped to the width even without
            // UsesLineFragmentOrigin, which UIKit would measure as one line; with no font, the
            // 17-point system font is used.
            var font = attributes?.Font ?? UIKit.UIFont.SystemFontOfSize(17);
            return UIKit.TextMeasure.Bounds(value, font, size.Width);
        }

        public override bool Equals(object other) => other is NSString text && text.value == value;
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value;
    }

    public class NSStringDrawingContext : NSObject
    {
    }

    [Flags]
    public enum NSStringDrawingOptions
    {
        UsesLineFragmentOrigin = 1
    }

    public class NSUrl : NSObject
    {
        readonly Uri uri;

        public NSUrl(string url)
        {
            AbsoluteString = url;
            Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out uri);
        }

        /// <summary>
        /// Any non-empty string gives a URL here, even one Uri can't parse, whereas Foundation
        /// gives null for a malformed string.
        /// </summary>
        public static NSUrl FromString(string url) => string.IsNullOrEmpty(url) ? null : new NSUrl(url);
        /// <summary>
        /// The path is appended as it stands, with no percent-escaping of spaces, unlike
        /// Foundation's file URLs.
        /// </summary>
        public static NSUrl FromFilename(string path) => new NSUrl("file://" + path);

        public string AbsoluteString { get; }
        public string Scheme => uri != null && uri.IsAbsoluteUri ? uri.Scheme : null;
        public string Host => uri != null && uri.IsAbsoluteUri ? uri.Host : null;
        /// <summary>
        /// For an absolute URL this is Uri.AbsolutePath, which stays percent-escaped (a space reads
        /// %20), whereas Foundation's path is unescaped.
        /// </summary>
        public string Path => uri != null && uri.IsAbsoluteUri ? uri.AbsolutePath : AbsoluteString;

        public override string Description => AbsoluteString;
        public override string ToString() => AbsoluteString;
    }

    public class NSIndexPath : NSObject
    {
        public int Section { get; }
        public int Row { get; }

        NSIndexPath(nint row, nint section)
        {
            Row = (int)row;
            Section = (int)section;
        }

        public static NSIndexPath FromRowSection(nint row, nint section) => new NSIndexPath(row, section);
        public static NSIndexPath Create(params int[] indexes) => new NSIndexPath(indexes.Length > 1 ? indexes[1] : 0, indexes.Length > 0 ? indexes[0] : 0);
        public static NSIndexPath Create(params nint[] indexes) => new NSIndexPath(indexes.Length > 1 ? indexes[1] : 0, indexes.Length > 0 ? indexes[0] : 0);

        public override bool Equals(object other) => other is NSIndexPath path && path.Row == Row && path.Section == Section;
        public override int GetHashCode() => (int)(Row * 397 + Section);
        public override string Description => "[" + Section + ", " + Row + "]";
    }

    public class NSIndexSet : NSObject
    {
        public nuint[] Indexes { get; }

        public NSIndexSet(nuint index)
        {
            Indexes = new[] { index };
        }

        public NSIndexSet(nint index)
        {
            Indexes = new[] { (nuint)index };
        }

        public NSIndexSet(int index)
        {
            Indexes = new[] { (nuint)index };
        }
        public nuint Count => (nuint)Indexes.Length;
    }

    public struct NSRange
    {
        public nint Location;
        public nint Length;

        public NSRange(nint location, nint length)
        {
            Location = location;
            Length = length;
        }

        public NSRange(int location, int length)
        {
            Location = location;
            Length = length;
        }
    }

    public class NSDate : NSObject
    {
        static readonly DateTime ReferenceDate = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public double SecondsSinceReferenceDate { get; }

        public NSDate()
        {
            SecondsSinceReferenceDate = (DateTime.UtcNow - ReferenceDate).TotalSeconds;
        }

        NSDate(double seconds)
        {
            SecondsSinceReferenceDate = seconds;
        }

        public static NSDate Now => new NSDate();

        public static explicit operator DateTime(NSDate date) => ReferenceDate.AddSeconds(date.SecondsSinceReferenceDate);

        public static explicit operator NSDate(DateTime date)
        {
            var universal = date.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(date, DateTimeKind.Local).ToUniversalTime() : date.ToUniversalTime();
            return new NSDate((universal - ReferenceDate).TotalSeconds);
        }

        public NSComparisonResult Compare(NSDate other) => SecondsSinceReferenceDate < other.SecondsSinceReferenceDate ? NSComparisonResult.Ascending : SecondsSinceReferenceDate > other.SecondsSinceReferenceDate ? NSComparisonResult.Descending : NSComparisonResult.Same;

        public override string Description => ((DateTime)this).ToString("yyyy-MM-dd HH:mm:ss +0000", CultureInfo.InvariantCulture);
    }

    public enum NSComparisonResult : long
    {
        Ascending = -1,
        Same = 0,
        Descending = 1
    }

    public class NSTimeZone : NSObject
    {
        public TimeZoneInfo TimeZoneInfo { get; }

        public NSTimeZone(string name)
        {
            TimeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(name);
        }

        NSTimeZone(TimeZoneInfo zone)
        {
            TimeZoneInfo = zone;
        }

        static NSTimeZone defaultTimeZone;

        public static NSTimeZone DefaultTimeZone
        {
            get => defaultTimeZone ?? new NSTimeZone(TimeZoneInfo.Local);
            set => defaultTimeZone = value;
        }
        public static NSTimeZone FromName(string name) => new NSTimeZone(name);

        public string Name => TimeZoneInfo.Id;
    }

    public class NSAttributedString : NSObject
    {
        public string Value { get; protected set; }
        public nint Length => Value.Length;

        public NSAttributedString(string text)
        {
            Value = text ?? string.Empty;
        }

        /// <summary>
        /// Attributes are dropped: only the text is kept, here and in each constructor below, and
        /// AddAttributes does nothing.
        /// </summary>
        public NSAttributedString(string text, UIKit.UIStringAttributes attributes) : this(text)
        {
        }

        public NSAttributedString(string text, UIKit.UIFont font, UIKit.UIColor foregroundColor = null) : this(text)
        {
        }

        /// <summary>
        /// An attachment becomes the seven characters [image], so Length is 7, where Foundation
        /// puts in one attachment character (U+FFFC).
        /// </summary>
        public static NSAttributedString FromAttachment(NSTextAttachment attachment) => new NSAttributedString(attachment?.Text ?? "[image]");

        public override string Description => Value;
        public override string ToString() => Value;
    }

    public class NSMutableAttributedString : NSAttributedString
    {
        public NSMutableAttributedString() : base(string.Empty)
        {
        }

        public NSMutableAttributedString(string text) : base(text)
        {
        }

        public NSMutableAttributedString(NSAttributedString text) : base(text?.Value)
        {
        }

        public NSMutableAttributedString(string text, UIKit.UIStringAttributes attributes) : base(text)
        {
        }

        public void Append(NSAttributedString text)
        {
            Value = Value + text?.Value;
        }

        public void AddAttributes(UIKit.UIStringAttributes attributes, NSRange range)
        {
        }
    }

    public class NSTextAttachment : NSObject
    {
        public UIKit.UIImage Image { get; set; }
        public CoreGraphics.CGRect Bounds { get; set; }
        internal string Text => "[image]";
    }

    public class NSError : NSObject
    {
        /// <summary>
        /// Nothing sets a code here, so it is always 0.
        /// </summary>
        public nint Code { get; }
    }

    public class NSData : NSObject
    {
        readonly byte[] bytes;

        NSData(byte[] bytes)
        {
            this.bytes = bytes ?? new byte[0];
        }

        public static NSData FromArray(byte[] bytes) => new NSData(bytes);
        public static NSData FromFile(string path) => File.Exists(path) ? new NSData(File.ReadAllBytes(path)) : null;

        public nuint Length => (nuint)bytes.Length;
        public byte[] ToArray() => (byte[])bytes.Clone();
        public Stream AsStream() => new MemoryStream(bytes, false);

        /// <summary>
        /// The atomically flag is ignored and true is always returned; a failed write throws from
        /// File.WriteAllBytes instead of returning false as in Foundation.
        /// </summary>
        public bool Save(string path, bool atomically)
        {
            File.WriteAllBytes(path, bytes);
            return true;
        }

        public bool Save(string path, bool atomically, out NSError error)
        {
            error = null;
            return Save(path, atomically);
        }
    }

    public class NSDictionary : NSObject
    {
    }

    public class NSArray : NSObject
    {
        readonly List<NSObject> items;

        public NSArray(IEnumerable<NSObject> items)
        {
            this.items = items.ToList();
        }

        public nuint Count => (nuint)items.Count;

        public T GetItem<T>(nuint index) where T : class
        {
            return items[(int)index] as T;
        }
    }

    public class NSNotification : NSObject
    {
        public NSNotification(NSString name, NSObject obj, NSDictionary userInfo)
        {
            Name = name;
            Object = obj;
            UserInfo = userInfo;
        }

        public NSString Name { get; }
        public NSObject Object { get; }
        public NSDictionary UserInfo { get; }
    }

    public class NSNotificationCenter : NSObject
    {
        class Observer : NSObject
        {
            public NSString Name;
            public Action<NSNotification> Handler;
            public NSObject Object;
        }

        readonly List<Observer> observers = new List<Observer>();

        public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter();

        public NSObject AddObserver(NSString name, Action<NSNotification> handler, NSObject obj = null)
        {
            // The sender is stored but PostNotification never compares it, so the handler gets
            // notifications from every sender, unlike Foundation, which delivers only that
            // object's.
            var observer = new Observer { Name = name, Handler = handler, Object = obj };
            lock (observers)
            {
                observers.Add(observer);
            }
            return observer;
        }

        public NSObject AddObserver(NSString name, Action<NSNotification> handler)
        {
            return AddObserver(name, handler, null);
        }

        public void RemoveObserver(NSObject observer)
        {
            lock (observers)
            {
                observers.Remove(observer as Observer);
            }
        }

        public void PostNotification(NSNotification notification)
        {
            List<Observer> matching;
            lock (observers)
            {
                matching = observers.Where(observer => observer.Name == null || observer.Name.Equals(notification.Name)).ToList();
            }
            foreach (var observer in matching)
            {
                observer.Handler(notification);
            }
        }
    }

    public class NSBundle : NSObject
    {
        public static NSBundle MainBundle { get; } = new NSBundle();

        /// <summary>A nib is the view class with that [Register] name, made by the loader with its outlets.</summary>
        public NSArray LoadNib(string nibName, NSObject owner, NSDictionary options)
        {
            return new NSArray(new NSObject[] { Loader.CreateView(nibName, owner) });
        }

        /// <summary>No .strings files ship: the value given, else the key.</summary>
        public string LocalizedString(string key, string value, string table)
        {
            return string.IsNullOrEmpty(value) ? key : value;
        }

        public string LocalizedString(string key, string comment)
        {
            return key;
        }
    }

    /// <summary>Kept as a JSON file in Phone.DataFolder.</summary>
    public class NSUserDefaults : NSObject
    {
        static NSUserDefaults standard;
        readonly Dictionary<string, string> values;
        readonly string path;

        NSUserDefaults(string path)
        {
            this.path = path;
            values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        public static NSUserDefaults StandardUserDefaults
        {
            get
            {
                var file = Path.Combine(Phone.DataFolder, "NSUserDefaults.json");
                if (standard == null || standard.path != file)
                {
                    standard = new NSUserDefaults(file);
                }
                return standard;
            }
        }

        internal static void Forget()
        {
            standard = null;
        }

        void Set(string key, string value)
        {
            lock (values)
            {
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }
            }
            Synchronize();
        }

        string Get(string key)
        {
            lock (values)
            {
                return values.TryGetValue(key, out var value) ? value : null;
            }
        }

        public void SetString(string value, string defaultName) => Set(defaultName, value);
        public void SetBool(bool value, string defaultName) => Set(defaultName, value ? "1" : "0");
        public void SetValueForKey(NSString value, NSString key) => Set(key, value);

        public string StringForKey(string defaultName) => Get(defaultName);
        /// <summary>
        /// Only the stored text 1 reads as true, so YES or true saved by SetString reads false,
        /// where Foundation reads such strings as true.
        /// </summary>
        public bool BoolForKey(string defaultName) => Get(defaultName) == "1";

        public bool Synchronize()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            lock (values)
            {
                File.WriteAllText(path, JsonSerializer.Serialize(values));
            }
            return true;
        }
    }

    public class NSTimer : NSObject
    {
        bool valid = true;

        void Schedule(double seconds, bool repeats, Action<NSTimer> block)
        {
            MainLoop.Current.PostAfter(TimeSpan.FromSeconds(seconds), () =>
            {
                if (!valid)
                {
                    return;
                }
                block(this);
                if (repeats)
                {
                    Schedule(seconds, repeats, block);
                }
            });
        }
    }
}
