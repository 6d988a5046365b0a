/*
 * Builds comma-separated display strings: full names for selected ids looked up in a user list, or
 * plain numbers from an int list. Each method appends "item, " per entry, then trims the final
 * separator, relying on a caught exception to turn the no-entries case into an empty string.
 */
using System.Collections.Generic;
using WorkOrder.Models;

namespace WorkOrder.Helpers
{
    /// <summary>
    /// Entry helper.
    /// </summary>
    public class EntryHelper
    {
        /// <summary>
        /// Ids with no matching entry are skipped; if several entries share an id, Find takes the
        /// first. Selected ids [a, b] that both match give "First Last, First Last".
        /// </summary>
        public static string WatchersHelper(List<AddWorkOrderAssigneesList> workOrderWatchersLists, List<string> selectedWatchersList)
        {
            string selectedWatchers = string.Empty;
            foreach (string item in selectedWatchersList)
            {
                AddWorkOrderAssigneesList curntWatcher = workOrderWatchersLists.Find(x => x.Id == item);
                if (curntWatcher != null)
                {
                    selectedWatchers += $"{curntWatcher.FirstName} {curntWatcher.LastName}, ";
                }
            }
            try
            {
                // On an empty string Substring gets -2 and throws ArgumentOutOfRangeException,
                // which the catch below turns into an empty result.
                if (selectedWatchers.Substring(selectedWatchers.Length - 2) == ", ")
                {
                    selectedWatchers = selectedWatchers.Remove(selectedWatchers.Length - 2);
                }
            }
            catch (System.Exception)
            {
                selectedWatchers = string.Empty;
            }
            return selectedWatchers;
        }

        /// <summary>
        /// Same lookup-and-join as WatchersHelper, over AssignedUserModel entries.
        /// </summary>
        public static string ReportIssueEmailHelper(List<AssignedUserModel> assignedUsersList, List<string> selectedUsersList)
        {
            string selectedWatchers = string.Empty;
            foreach (string item in selectedUsersList)
            {
                AssignedUserModel curntWatcher = assignedUsersList.Find(x => x.Id == item);
                if (curntWatcher != null)
                {
                    selectedWatchers += $"{curntWatcher.FirstName} {curntWatcher.LastName}, ";
                }
            }
            try
            {
                if (selectedWatchers.Substring(selectedWatchers.Length - 2) == ", ")
                {
                    selectedWatchers = selectedWatchers.Remove(selectedWatchers.Length - 2);
                }
            }
            catch (System.Exception)
            {
                selectedWatchers = string.Empty;
            }
            return selectedWatchers;
        }

        /// <summary>
        /// Example: [3, 7] builds "3, 7, " then trims to "3, 7"; an empty list returns empty
        /// through the catch.
        /// </summary>
        public static string CommaSeperatedEntryHelper(List<int> integerList)
        {
            string commaSeperatedString = string.Empty;
            foreach (int item in integerList) 
            {
                commaSeperatedString += $"{item}, ";
            }
            try
            {
                if (commaSeperatedString.Substring(commaSeperatedString.Length - 2) == ", ")
                {
                    commaSeperatedString = commaSeperatedString.Remove(commaSeperatedString.Length - 2);
                }
            }
            catch (System.Exception)
            {
                commaSeperatedString = string.Empty;
            }
            return commaSeperatedString;
        }
    }
}
