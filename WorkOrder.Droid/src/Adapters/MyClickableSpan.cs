/*
 * Clickable text span that passes each tap to the Click delegate, does nothing when the delegate
 * is unset, and always underlines its text.
 */
using System;

using Android.Views;
using Android.Text.Style;
using Android.Text;

namespace WorkOrder.Droid.Adapters
{
    class MyClickableSpan : ClickableSpan
    {
        public Action<View> Click;

        public override void OnClick(View widget)
        {
            if (Click != null)
            {
                Click(widget);
            }
        }

       
        public override void UpdateDrawState(TextPaint ds)
        {
            ds.UnderlineText = true;
        }
    }
}
