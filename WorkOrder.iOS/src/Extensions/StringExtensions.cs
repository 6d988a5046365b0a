namespace WorkOrder.iOS
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text in upper case, or an empty text for none.
        /// </summary>
        public static string ToUpperDefault(this string text)
        {
            return (text ?? string.Empty).ToUpperInvariant();
        }
    }
}
