// Stands in for Android.Widget of Xamarin.Android: text views and fields, buttons, check boxes,
// images, layouts, and the adapter views (ListView, ExpandableListView, Spinner) that take their rows
// from the adapter's GetView; adapters; Toast, which the device prints and records.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public enum ScrollState
    {
        Idle = 0,
        TouchScroll = 1,
        Fling = 2
    }

    public class TextView : View
    {
        Java.Lang.ICharSequence textFormatted = new Java.Lang.String("");

        public TextView(Context context) : base(context)
        {
        }

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2
        }

        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;

        public event EventHandler<EditorActionEventArgs> EditorAction;

        public class EditorActionEventArgs : EventArgs
        {
            public bool Handled { get; set; } = true;
        }

        public string Text
        {
            get => textFormatted.ToString();
            set => TextFormatted = new Java.Lang.String(value ?? "");
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => textFormatted;
            set
            {
                string before = textFormatted.ToString();
                textFormatted = value ?? new Java.Lang.String("");
                string after = textFormatted.ToString();
                if (before != after)
                {
                    TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(after));
                }
            }
        }

        public string Hint { get; set; }

        public string Error { get; set; }

        public Color CurrentTextColor { get; private set; } = Color.Black;

        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }

        public bool ShowSoftInputOnFocus { get; set; } = true;

        /// <summary>
        /// The buffer type is ignored here; on Android it decides whether the stored text is plain,
        /// spannable or editable.
        /// </summary>
        public void SetText(Java.Lang.ICharSequence text, BufferType type) => TextFormatted = text;

        public void SetTextColor(Color color) => CurrentTextColor = color;

        /// <summary>
        /// Only the list's default colour is kept; on Android the list supplies a colour for each
        /// view state.
        /// </summary>
        public void SetTextColor(Android.Content.Res.ColorStateList colors) => CurrentTextColor = colors.DefaultColor;

        public void SetHintTextColor(Color color)
        {
        }

        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom)
        {
        }

        /// <summary>
        /// Ignored here; on Android it caps the view's height at that many lines.
        /// </summary>
        public void SetMaxLines(int maxLines)
        {
        }

        internal bool OnEditorAction()
        {
            var args = new EditorActionEventArgs();
            EditorAction?.Invoke(this, args);
            return EditorAction != null && args.Handled;
        }

        internal override string Describe()
        {
            string description = "\"" + Text.Replace("\n", "\\n") + "\"";
            if (Text.Length == 0 && !string.IsNullOrEmpty(Hint))
            {
                description += " hint \"" + Hint + "\"";
            }
            if (!string.IsNullOrEmpty(Error))
            {
                description += " error \"" + Error + "\"";
            }
            if (TextFormatted is Android.Text.SpannableString spannable && spannable.ClickableSpans.Count > 0)
            {
                description += " (" + spannable.ClickableSpans.Count + " links)";
            }
            return description;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            Focusable = true;
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            Clickable = true;
        }
    }

    public abstract class CompoundButton : Button
    {
        bool isChecked;

        protected CompoundButton(Context context) : base(context)
        {
        }

        public interface IOnCheckedChangeListener
        {
            void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                {
                    return;
                }
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        internal virtual void Toggle() => Checked = !Checked;

        internal override void OnClicking() => Toggle();

        internal override string Describe() => (Checked ? "[x] " : "[ ] ") + base.Describe();
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

        /// <summary>A radio button is checked by a tap and never unchecked by one.</summary>
        internal override void Toggle()
        {
            if (!Checked)
            {
                Checked = true;
            }
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public enum ScaleType
        {
            CenterCrop,
            CenterInside,
            FitCenter,
            FitXy
        }

        /// <summary>The drawable resource id last given (0 when a bitmap or nothing is shown).</summary>
        internal int ImageResource { get; private set; }

        public Android.Graphics.Drawables.Drawable Drawable { get; private set; }

        public void SetImageResource(int resId)
        {
            // The Drawable property is left as it was, whereas on Android it then returns the
            // resource's drawable.
            ImageResource = resId;
        }

        public void SetImageDrawable(Android.Graphics.Drawables.Drawable drawable)
        {
            Drawable = drawable;
            ImageResource = drawable?.ResourceId ?? 0;
        }

        /// <summary>
        /// Ignored in this stub; on Android it sets how the image is scaled into the view.
        /// </summary>
        public void SetScaleType(ScaleType scaleType)
        {
        }

        internal override string Describe()
        {
            return ImageResource != 0 ? "@drawable/" + DroidDevice.AppResources.NameOf("drawable", ImageResource) : null;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
            Clickable = true;
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context)
        {
        }

        public long MinDate { get; set; }
    }

    public class Toast : Java.Lang.Object
    {
        Toast(string text)
        {
            Text = text;
        }

        public string Text { get; }

        /// <summary>
        /// The context and duration are ignored; on Android the duration sets how long the toast
        /// stays on screen.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        /// <summary>Printed by the device and kept in Device.Toasts.</summary>
        public void Show() => DroidDevice.Device.AddToast(Text);
    }
}
