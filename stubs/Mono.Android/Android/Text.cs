// Stands in for Android.Text, Android.Text.Style and Android.Text.Method of Xamarin.Android: spannable
// text keeps its spans (the device can tap a ClickableSpan), Html.FromHtml keeps the text without its
// tags, and the text-changed event arguments.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Android.Text
{
    public enum SpanTypes
    {
        ExclusiveExclusive = 33,
        ExclusiveInclusive = 34,
        InclusiveExclusive = 17,
        InclusiveInclusive = 18
    }

    public enum FromHtmlOptions
    {
        ModeLegacy = 0,
        ModeCompact = 63
    }

    public interface ISpanned : Java.Lang.ICharSequence
    {
    }

    public class SpannableString : Java.Lang.Object, ISpanned
    {
        readonly string text;

        readonly List<(Java.Lang.Object What, int Start, int End)> spans = new List<(Java.Lang.Object, int, int)>();

        public SpannableString(string source)
        {
            text = source ?? "";
        }

        public SpannableString(Java.Lang.ICharSequence source) : this(source?.ToString())
        {
        }

        public int Length() => text.Length;

        /// <summary>
        /// The flags are ignored and start and end are not checked. Android throws for a span that
        /// falls outside the text.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) => spans.Add((what, start, end));

        /// <summary>The clickable parts, in the order they were set: their text and span.</summary>
        internal List<(string Text, Style.ClickableSpan Span)> ClickableSpans => spans
            .Where(span => span.What is Style.ClickableSpan)
            .Select(span => (text.Substring(span.Start, Math.Min(span.End, text.Length) - span.Start), (Style.ClickableSpan)span.What))
            .ToList();

        public override string ToString() => text;
    }

    public class TextPaint : Android.Graphics.Paint
    {
        public bool UnderlineText { get; set; }
    }

    public static class Html
    {
        public static ISpanned FromHtml(string source) => FromHtml(source, FromHtmlOptions.ModeLegacy);

        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            // Only <br> becomes a line break here. Other tags, <p> included, are dropped with no
            // break or styling, unlike Android.
            string text = Regex.Replace(source ?? "", "<br\\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]+>", "");
            return new SpannableString(System.Net.WebUtility.HtmlDecode(text));
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text)
        {
            Text = text;
        }

        public IEnumerable<char> Text { get; }
    }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object
    {
        public virtual void UpdateDrawState(TextPaint tp)
        {
        }
    }

    public class ForegroundColorSpan : CharacterStyle
    {
        /// <summary>The device prints plain text: the colour changes nothing it shows.</summary>
        public ForegroundColorSpan(Android.Graphics.Color color)
        {
        }
    }

    public abstract class ClickableSpan : CharacterStyle
    {
        public abstract void OnClick(Android.Views.View widget);
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod
    {
    }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static LinkMovementMethod Instance { get; } = new LinkMovementMethod();
    }
}
