/*
 * A UITextField registered for storyboard use that keeps autocorrection switched off.
 */
using Foundation;
using UIKit;

namespace WorkOrder.iOS.Controls
{
    [Register("DefaultDropDownTextField")]
    public partial class DefaultDropDownTextField : UITextField
    {
        public override UITextAutocorrectionType AutocorrectionType
        {
            get => base.AutocorrectionType;
            // Whatever value a caller assigns, No is stored instead.
            set => base.AutocorrectionType = UITextAutocorrectionType.No;
        }
    }
}
