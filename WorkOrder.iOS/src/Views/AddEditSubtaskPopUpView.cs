/*
 * Drives a pop-up for adding or editing a subtask, where the user picks a unit from a dropdown and
 * types a task description into a text view that also shows its own placeholder. UpdateDataInView
 * fills the dropdown and any existing description, and IsEditing locks the unit field. Text colour
 * is the shared state that separates user text (51,51,51) from placeholder or error text
 * (153,153,153). On the add/edit button the view copies the unit id and description into
 * selectedUnitId and taskDescription and validates both. Only when both pass does it raise
 * AddEditSubtaskButtonClickedEvent with the editing flag, and the close button raises
 * CloseAddEditSubtaskViewEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using SDWebImage;
using UIKit;
using WorkOrder.iOS.Controls;
using WorkOrder.iOS.Enums;
using WorkOrder.iOS.Helpers;
using WorkOrder.iOS.Models;
using WorkOrder.iOS.Services.ImageLoader;
using WorkOrder.iOS.Services.PopUpView;
using WorkOrder.Models;
using WorkOrder.Resources;
using WorkOrder.Service;
using WorkOrder.Services.Subworkorder;
using WorkOrder.ViewModels;

namespace WorkOrder.iOS.Views
{
    public partial class AddEditSubtaskPopUpView : UIView
    {
        /// <summary>
        /// Backing delegate for AddEditSubtaskButtonClickedEvent; it is raised with a null sender
        /// and the editing flag as its argument.
        /// </summary>
        private EventHandler<bool> AddEditSubtaskButtonClickedEventHandler;
        /// <summary>
        /// Units from the last UpdateDataInView call; a dismissed dropdown choice keeps its id only
        /// if that id is in this list.
        /// </summary>
        private List<AddWorkOrderUnitsList> UnitsInFacility;
        private int? workOrderUnitId;

        /// <summary>
        /// The unit picker
        /// </summary>
        private UIPickerView unitPicker;

        /// <summary>
        /// The is unit valid
        /// </summary>
        internal bool isUnitValid;
        /// <summary>
        /// Unit id read by the host after a valid submit; it is 0 when the dropdown's choice is not
        /// in UnitsInFacility.
        /// </summary>
        internal int selectedUnitId;
        /// <summary>
        /// Description copied from the text view on submit, or null when the field holds
        /// placeholder or error text.
        /// </summary>
        internal string taskDescription;
        private List<DropdownModel> unitsList;

        public const string AddEditSubtaskFieldPlaceholder = "Type in task here…";

        public AddEditSubtaskPopUpView() : base()
        {

        }

        public AddEditSubtaskPopUpView(IntPtr handle) : base(handle)
        {

        }

        /// <summary>
        /// Raised after editing ends when the close button is tapped.
        /// </summary>
        public event EventHandler CloseAddEditSubtaskViewEvent;
        public event EventHandler<bool> AddEditSubtaskButtonClickedEvent
        {
            add { AddEditSubtaskButtonClickedEventHandler += value; }
            remove { AddEditSubtaskButtonClickedEventHandler -= value; }
        }

        /// <summary>
        /// Hooks the end of editing in the description view to restore the placeholder, and the
        /// dropdown's dismissal to record and validate the unit.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            subtaskDescriptionTextView.Ended += UnitDropdownTextView_EditingDidEnd;
            unitDropdownTextView.OnDismissed += OnUnitTextDissmissedEventHandler;
        }

        private bool isTaskFieldTextColorIsBlack;
        private bool _isEditing;


        /// <summary>
        /// Units the dropdown text view editing did end.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e</param>
        private void UnitDropdownTextView_EditingDidEnd(object sender, EventArgs e)
        {
            // Blank text gets the placeholder in grey, and anything else turns dark so the submit
            // check treats it as user text.
            if (string.IsNullOrWhiteSpace(subtaskDescriptionTextView.Text))
            {
                UpdateTextFieldWithPlaceHolder(subtaskDescriptionTextView, AddEditSubtaskFieldPlaceholder, false);
            }
            else
            {
                UpdateTextFieldWithPlaceHolder(subtaskDescriptionTextView, AddEditSubtaskFieldPlaceholder, true);
            }
        }

        /// <summary>
        /// Texts the changed event.
        /// </summary>
        /// <param name="notifcation">The notifcation.</param>
        private void TextChangedEvent(NSNotification notifcation)
        {
            // Only clears errors and never marks a field invalid, so red borders stay until the
            // field gets text.
            if (!string.IsNullOrWhiteSpace(unitDropdownTextView.Text))
            {
                isUnitValid = true;
                unitValidationErrorLabel.Hidden = true;
                unitDropdownTextView.BorderColor = UIColor.FromRGB(125, 125, 125);
                unitFieldDropdownImage.Image = UIImage.FromBundle("dropdown_arrow_upward");
            }
            if (!string.IsNullOrWhiteSpace(subtaskDescriptionTextView.Text))
            {
                subtaskValidationLabel.Hidden = true;
                subtaskDescriptionTextView.Layer.BorderColor = UIColor.FromRGB(125, 125, 125).CGColor;
            }
        }

        /// <summary>
        /// Updates the data in view.
        /// </summary>
        public void UpdateDataInView(List<AddWorkOrderUnitsList> UnitsInFacility, int? workOrderUnitId, int? selectedUnitIdForEdit = 0, string taskDescriptionForEdit = default(string))
        {
            // No workOrderUnitId means a new subtask and shows the add title; any value picks the
            // edit title.
            var title = Convert.ToString(!workOrderUnitId.HasValue ? WorkOrderResources.AddEditSubtaskAddSubtaskTitleText : WorkOrderResources.AddEditSubtaskEditSubtaskTitleText);
            addEditSubtaskTitleLabel.Text = title;
            // Ids become strings because the dropdown keeps its selection as a string value.
            var unitsList = UnitsInFacility.Select(x => new DropdownModel { Name = x.Name, Id = x.Id.ToString() });

            unitDropdownTextView.Items = unitsList.ToList();
            if (!string.IsNullOrEmpty(taskDescriptionForEdit))
            {
                subtaskDescriptionTextView.Text = taskDescriptionForEdit;
                subtaskDescriptionTextView.TextColor = UIColor.FromRGB(51, 51, 51);
            }
            // A null id selects "0", the same as the default argument.
            SetUnitPickerSelection(selectedUnitIdForEdit);

            this.UnitsInFacility = UnitsInFacility;
            // Read back from the dropdown's SelectedValue just set above, rather than from the
            // argument.
            this.selectedUnitId = Convert.ToInt32(unitDropdownTextView.SelectedValue);
            this.workOrderUnitId = workOrderUnitId;

            unitFieldDropdownImage.Image = UIImage.FromBundle("dropdown_arrow_upward");

            // True when the description's colour is the dark user-text colour after the optional
            // edit text is applied.
            isTaskFieldTextColorIsBlack = subtaskDescriptionTextView.TextColor.Equals(UIColor.FromRGB(51, 51, 51));

            // Reapplies the lock from IsEditing, so the unit field matches the flag whether
            // IsEditing is set before or after this call.
            DisableUnitField(_isEditing);
        }
        private void SetUnitPickerSelection(int? unitId)
        {
            // A null id becomes "0"; unit 12, for example, is stored as "12".
            unitDropdownTextView.SelectedValue = unitId.HasValue ? unitId.Value.ToString() : "0";
        }

        /// <summary>
        /// Called when [unit text dissmissed event handler].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnUnitTextDissmissedEventHandler(object sender, EventArgs e)
        {
            // Blank dropdown text leaves the selection and the error state unchanged.
            if (!string.IsNullOrWhiteSpace(unitDropdownTextView.Text))
            {
                // Checks the chosen id against UnitsInFacility; an id not in that list gives
                // selectedUnitId 0, though isUnitValid still turns true below.
                UpdateSelectedUnit(UnitsInFacility, Convert.ToInt32(unitDropdownTextView.SelectedValue));
                unitDropdownTextView.BorderColor = UIColor.FromRGB(125, 125, 125);
                unitFieldDropdownImage.Image = UIImage.FromBundle("dropdown_arrow_upward");
                isUnitValid = true;
                unitValidationErrorLabel.Hidden = true;
            }
        }

        /// <summary>
        /// While disabled, the icon and arrow drop to half alpha and the border goes neutral grey;
        /// enabling restores full alpha but leaves the border as it is.
        /// </summary>
        private void DisableUnitField(bool disable)
        {
            if (disable)
            {
                unitDropdownTextView.Disable();
                unitFieldIconImage.Alpha = 0.5f;
                unitFieldDropdownImage.Alpha = 0.5f;
                unitDropdownTextView.BorderColor = UIColor.FromRGB(125, 125, 125);
            }
            else
            {
                unitDropdownTextView.Enable();
                unitFieldIconImage.Alpha = 1f;
                unitFieldDropdownImage.Alpha = 1f;
            }
        }

        /// <summary>
        /// Write-only; stores the flag sent with the button event and locks or unlocks the unit
        /// field at once.
        /// </summary>
        public bool IsEditing
        {
            set
            {
                _isEditing = value;
                DisableUnitField(value);
            }
        }
        partial void AddEditSubtaskButton_TouchUpInside(NSObject sender)
        {
            // Ends editing first, so that if the description was being edited its end handler has
            // set the placeholder or dark colour before the colour is checked.
            EndEditing(true);
            // Copies the unit and description into the fields before validation.
            SetupUnitAndTask();
            bool isValid = true;
            // isUnitValid is set only by the dropdown text and dismissal handlers, so an untouched
            // dropdown fails here with a red border and downward arrow.
            if (!isUnitValid)
            {
                unitValidationErrorLabel.Text = ValidationMessages.subtaskUnitRequiredMessage;
                unitValidationErrorLabel.Hidden = false;
                unitDropdownTextView.BorderColor = UIColor.FromRGB(220, 38, 38);
                unitFieldDropdownImage.Image = UIImage.FromBundle("dropdown_arrow_downward");
                isValid = false;

            }

            //Make sure that the user is not able to save a subtask with no task description. This could be because the placeholder text is accepted as a valid subtask description.
            if (!subtaskDescriptionTextView.TextColor.Equals(UIColor.FromRGB(51, 51, 51)) || string.IsNullOrWhiteSpace(subtaskDescriptionTextView.Text) || subtaskDescriptionTextView.Text == ValidationMessages.subtaskTaskDescriptionRequiredMessage)
            {
                // The error message is written into the field itself in grey, which is why the
                // check above also rejects text equal to that message.
                UpdateTextFieldWithPlaceHolder(subtaskDescriptionTextView, Convert.ToString(ValidationMessages.subtaskTaskDescriptionRequiredMessage), false);
                subtaskValidationLabel.Text = ValidationMessages.subtaskTaskDescriptionRequiredMessage;
                subtaskValidationLabel.Hidden = false;
                subtaskDescriptionTextView.Layer.BorderColor = UIColor.FromRGB(220, 38, 38).CGColor;
                isValid = false;
            }
            // Both checks have already run, so both errors can show at once.
            if (isValid)
            {
                // The sender is null; the bool tells the host whether this is an edit.
                AddEditSubtaskButtonClickedEventHandler?.Invoke(null, _isEditing);
                // Locks the dropdown after a successful submit.
                unitDropdownTextView.Disable();
            }

        }
        private void SetupUnitAndTask()
        {
            // A blank SelectedValue keeps the previous id, such as the one from UpdateDataInView
            // or the last dismissal.
            selectedUnitId = !(string.IsNullOrWhiteSpace(unitDropdownTextView.SelectedValue)) ? Convert.ToInt32(unitDropdownTextView.SelectedValue) : selectedUnitId;
            // Grey text is placeholder or error text and is never taken as a description.
            if (!subtaskDescriptionTextView.TextColor.Equals(UIColor.FromRGB(51, 51, 51)) || string.IsNullOrEmpty(subtaskDescriptionTextView.Text))
            {
                taskDescription = null;
            }
            else
            {
                taskDescription = subtaskDescriptionTextView.Text;
            }
        }
        partial void CloseAddEditSubtaskButton_TouchUpInside(NSObject sender)
        {
            UpdateBackgroundViewCloseEvent();
        }

        /// <summary>
        /// Lets the host read or set the description; after setting it, TextChanged applies the
        /// colour rules.
        /// </summary>
        public UITextView DescriptionText => subtaskDescriptionTextView;

        public UILabel HeaderLabel => addEditSubtaskTitleLabel;

        public int SelectedUnitId => selectedUnitId;

        /// <summary>
        /// The button's title (ADD SUBTASK or UPDATE SUBTASK).
        /// </summary>
        public string BottomButtonTitle
        {
            // Write-only; sets the title for the normal control state.
            set => addEditSubtaskButton.SetTitle(value, UIControlState.Normal);
        }

        /// <summary>
        /// The description set from outside shows as the user's text, or the placeholder when empty.
        /// </summary>
        public void TextChanged()
        {
            // Non-blank text turns dark, and blank text is replaced by the placeholder.
            UpdateTextFieldWithPlaceHolder(subtaskDescriptionTextView, AddEditSubtaskFieldPlaceholder, !string.IsNullOrWhiteSpace(subtaskDescriptionTextView.Text));
            // Clears any unit or description error that the new values satisfy.
            TextChangedEvent(null);
        }

        /// <summary>
        /// The user's text shows dark; a placeholder or an error takes the field's text in grey.
        /// </summary>
        void UpdateTextFieldWithPlaceHolder(UITextView textView, string placeHolder, bool isUserText)
        {
            // User text keeps its content and only takes the dark colour.
            if (isUserText)
            {
                textView.TextColor = UIColor.FromRGB(51, 51, 51);
                return;
            }
            // Overwrites the content, so any whitespace that was typed is replaced.
            textView.Text = placeHolder;
            textView.TextColor = UIColor.FromRGB(153, 153, 153);
        }

        void UpdateSelectedUnit(List<AddWorkOrderUnitsList> units, int unitId)
        {
            // For a null list the null-conditional yields null, which is not true, so the id falls
            // to 0; with ids {3, 7}, unitId 7 gives 7 and unitId 5 gives 0.
            selectedUnitId = units?.Any(unit => unit.Id == unitId) == true ? unitId : 0;
        }

        void UpdateBackgroundViewCloseEvent()
        {
            // Ends editing before raising close, so any end-of-editing handler runs before the
            // host reacts.
            EndEditing(true);
            CloseAddEditSubtaskViewEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
