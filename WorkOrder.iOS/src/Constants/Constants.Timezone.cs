namespace WorkOrder.iOS
{
    public static partial class Constants
    {
        /// <summary>
        /// The time-zone id that stands for no choice.
        /// </summary>
        public const string TimezoneIdCodeNone = "";
    }
}
