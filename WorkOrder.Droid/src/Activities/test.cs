/*
 * Displays a sentence in which two word ranges act as underlined tap targets and most of the text
 * is red. Tapping "Software" opens MainActivity, and tapping the second range does nothing.
 * MyClickableSpan passes each tap to a Click delegate that the activity assigns.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using System;

namespace WorkOrder.Droid.Activities
{
    [Activity(Label = "test", MainLauncher = false, Theme = "@style/AppTheme.NoActionBar")]
    public class test : AppCompatActivity
    {
        TextView tv;
        Spinner spin;
        AppCompatEditText editText;
        string[] country = {"India", "USA", "China", "Japan", "Other" };
        int n = 5, numChecked;
        int previousCheckedIndex = -1, currentCheckedIndex = -2;
        AppCompatCheckBox[] checkBox = new AppCompatCheckBox[5];
        private LinearLayout lnr;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_test);
            tv = FindViewById<TextView>(Resource.Id.idtest);
            SpannableString ss = new SpannableString("Android is a Software stack hhhhh");
            MyClickableSpan clickableSpanHelp = new MyClickableSpan();
            clickableSpanHelp.Click += v => {
                StartActivity(new Intent(this, typeof(MainActivity)));
            };

            MyClickableSpan clickableSpanPrivacy = new MyClickableSpan();
            clickableSpanPrivacy.Click += v => {
                
            };

            // Exclusive ends 13–21 cover exactly "Software". The range 29–31 covers the two "h"
            // characters at indices 29 and 30.
            ss.SetSpan(clickableSpanHelp, 13, 21, SpanTypes.ExclusiveExclusive);
            ss.SetSpan(clickableSpanPrivacy, 29, 31, SpanTypes.ExclusiveExclusive);
            // The range ends at exclusive index 31, so the last two "h" characters stay in the
            // default color.
            ss.SetSpan(new ForegroundColorSpan(Color.Red), 0, 31, 0);
            tv.TextFormatted = ss;
            // Without LinkMovementMethod, taps never reach the spans' OnClick.
            tv.MovementMethod = new LinkMovementMethod();
        }
    }
    class MyClickableSpan : ClickableSpan
    {
        public Action<View> Click;
        public override void OnClick(View widget)
        {
            // If Click was never assigned, the tap is silently ignored.
            Click?.Invoke(widget);
        }

        public override void UpdateDrawState(TextPaint ds)
        {
            // The base method is not called, so the link color is not applied and the red span
            // shows through.
            ds.UnderlineText = true;
        }
    }
}
