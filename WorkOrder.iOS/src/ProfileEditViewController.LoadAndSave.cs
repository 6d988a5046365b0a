/*
 * Loads the signed-in user's profile into the edit form and sends the edited values back.
 * CallGetProfileApiAsync fetches by the stored NameId, keeps the result in ProfileModel, and only
 * then reveals the form; on failure it shows an overlay instead. SaveBtn_TouchedUp checks the time
 * zone flag, splits the name field, sends the update, and on success stores the returned offset
 * before popping back.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Foundation;
using UIKit;
using WorkOrder.iOS.Helpers;

namespace WorkOrder.iOS
{
    public partial class ProfileEditViewController
    {
        [Outlet]
        UIView NavigationView { get; set; }

        [Outlet]
        UIScrollView ScrollView { get; set; }

        /// <summary>
        /// The time zone chosen in the picker, else the profile's own.
        /// </summary>
        string GetPreferredTimezoneId()
        {
            // The picker's selected id wins. Without a picker, model or selection, the profile's
            // own zone is used, and the result is null if neither exists.
            return (timezonePicker?.Model as DropdownPickerViewModel)?.SelectedItem?.Id ?? ProfileModel?.TimeZone;
        }

        /// <summary>
        /// Fetches the signed-in user's profile and fills the form with it.
        /// </summary>
        async Task CallGetProfileApiAsync()
        {
            var result = await AppDelegate.LoginManager.GetProfile(AppDelegate.SharedPreferences.NameId);
            // A successful call that returns no data is handled like a failure.
            if (!result.IsSuccess || result.Data == null)
            {
                // Reachability chooses the overlay: the no-internet view when offline, otherwise
                // the server-error view.
                if (Reachability.IsInternetConnectionAvailable())
                    AddSomethingWentWrongView();
                else
                    AddNoInternetView();
                return;
            }
            ProfileModel = result.Data;
            // Trim drops the stray space when a part is missing: first "Ann" with a null last name
            // gives "Ann".
            NameTextField.Text = $"{ProfileModel.FirstName} {ProfileModel.LastName}".Trim();
            ContactTextField.Text = ProfileModel.Phone;
            SelectEmailNotificationCheckbox(ProfileModel.SendEmailNotification);
            SelectInAppNotificationCheckbox(ProfileModel.SendInAppNotification);
            // The form stays hidden until it holds the fetched values.
            ScrollView.Hidden = false;
            HideProgress();
        }

        partial void BackBtn_TouchedUp(UIButton sender)
        {
            NavigationController.PopViewController(true);
        }

        /// <summary>
        /// Saves name, phone, time zone and notification choices; back to the profile when the server took them.
        /// </summary>
        async partial void SaveBtn_TouchedUp(UIButton sender)
        {
            // When the time zone is not marked valid, the error label shows and nothing is sent.
            if (!isTimezoneValid)
            {
                preferredTimezoneErrorLabel.Hidden = false;
                return;
            }
            // The split is at the first space only. "Mary Ann Lee" gives first "Mary" and last
            // "Ann Lee". An empty field gives one empty part, so both names are sent empty.
            var names = (NameTextField.Text ?? string.Empty).Trim().Split(new[] { ' ' }, 2);
            ShowProgress(string.Empty);
            var result = await AppDelegate.LoginManager.UpdateProfile(new
            {
                FirstName = names[0],
                LastName = names.Length > 1 ? names[1] : string.Empty,
                Phone = ContactTextField.Text,
                TimeZone = GetPreferredTimezoneId(),
                SendEmailNotification = sendEmailNotificationCheckboxButton.Selected,
                SendInAppNotification = sendInAppNotificationCheckboxButton.Selected
            });
            // Progress is hidden before either outcome is handled.
            HideProgress();
            if (result.IsSuccess)
            {
                ProfileModel = result.Data;
                // Keeps the stored offset in step with the zone just saved.
                AppDelegate.SharedPreferences.TimeZoneOffSet = result.Data.TimeZoneOffset;
                NavigationController.PopViewController(true);
            }
            else
            {
                // The server's message is shown and the screen stays open for another try.
                ShowMessage(string.Empty, result.Message, null);
            }
        }
    }
}
