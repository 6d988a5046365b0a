/*
 * Holds one time zone entry, with every stored field kept as a string.
 */
namespace WorkOrder.Models.ServerResponses
{
    public class TimezonesListResponseModel
    {
        public string StandardName { get; set; }
        public string CurrentUtcOffset { get; set; }
        public string IsCurrentlyDst { get; set; }
        /// <summary>
        /// Recomputed on each read, so offset "+02:00" and name "Zone" give "(+02:00) Zone".
        /// </summary>
        public string DropdownText { get { return "(" + CurrentUtcOffset + ") " + StandardName; } }

    }
}
