// Stands in for the UI library's BlazorComponent value types: StringNumber, StringBoolean, StringEnum<T>,
// the alignment/alert enums, ActivatorProps, TreeviewItem<T>, CascadingValueNames.
using System;
using System.Collections.Generic;

namespace BlazorComponent
{
    public enum AlignTypes { Center, Baseline }
    public enum JustifyTypes { Center, End }
    public enum AlertTypes { None, Info, Success, Warning, Error }

    /// <summary>A value given as a number or as text, e.g. a width.</summary>
    public class StringNumber
    {
        private readonly string _text;
        public StringNumber(string text) => _text = text;
        public static implicit operator StringNumber(string s) => s == null ? null : new StringNumber(s);
        public static implicit operator StringNumber(int n) => new StringNumber(n.ToString());
        public static implicit operator StringNumber(double n) => new StringNumber(n.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public override string ToString() => _text;
        /// <summary>CSS length: bare numbers in px.</summary>
        public string ToUnit() => double.TryParse(_text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _) ? _text + "px" : _text;
    }

    /// <summary>true/false, or a message text standing for false (a rule's failure).</summary>
    public class StringBoolean
    {
        public bool IsT0 { get; }
        public bool AsT0 { get; }
        public string AsT1 { get; }
        private StringBoolean(bool b, string s) { IsT0 = s == null; AsT0 = b; AsT1 = s; }
        public static implicit operator StringBoolean(bool b) => new StringBoolean(b, null);
        public static implicit operator StringBoolean(string s) => new StringBoolean(false, s ?? "");
        public override string ToString() => IsT0 ? AsT0.ToString() : AsT1;
    }

    public class StringEnum<T> where T : struct, Enum
    {
        public string Value { get; }
        private StringEnum(string v) => Value = v;
        public static implicit operator StringEnum<T>(T e) => new StringEnum<T>(e.ToString());
        public static implicit operator StringEnum<T>(string s) => new StringEnum<T>(s);
        public override string ToString() => Value;
    }

    /// <summary>What a menu hands to its activator: attributes (the click that opens it) to splat.</summary>
    public class ActivatorProps
    {
        public Dictionary<string, object> Attrs { get; } = new();
    }

    public class TreeviewItem<TItem>
    {
        public TItem Item { get; set; }
        public bool Open { get; set; }
        public bool Active { get; set; }
        public bool Leaf { get; set; }
    }

    public static class CascadingValueNames
    {
        public const string CultureName = "CultureName";
    }
}
