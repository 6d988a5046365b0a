/*
 * A FloatLabeledTextField subclass, registered for storyboards, whose autocorrection stays off.
 */
using Foundation;
using UIKit;

namespace WorkOrder.iOS.Controls
{
    [Register("DropDownTextField")]
    public partial class DropDownTextField : FloatLabeledTextField
    {
        public override UITextAutocorrectionType AutocorrectionType
        {
            get => base.AutocorrectionType;
            // Any assigned value is discarded in favour of No.
            set => base.AutocorrectionType = UITextAutocorrectionType.No;
        }
    }
}
