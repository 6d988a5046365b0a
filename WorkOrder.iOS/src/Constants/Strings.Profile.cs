/*
 * Holds the profile screen's message asking the user to pick a time zone.
 */
namespace WorkOrder.Resources
{
    public static partial class Strings
    {
        public const string ProfileErrorPreferredTimezoneRequiredLabel = "Please select your time zone.";
    }
}
