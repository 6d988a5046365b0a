using System;

namespace WorkOrder.Droid.Helpers
{
    /// <summary>
    /// Colours of a priority label ("High", "Medium", "Low"), as resource ids: Item1 is the string
    /// resource holding the background colour, Item2 the colour resource of the text. The values
    /// are those of the core's PriorityStatusHelper.
    /// </summary>
    public static class CommonHelper
    {
        public static Tuple<int, int> GetPriorityColors(string priority)
        {
            switch (priority)
            {
                case "High":
                    return new Tuple<int, int>(Resource.String.HighBackgroundColor, Resource.Color.HighTextColor);
                case "Medium":
                    return new Tuple<int, int>(Resource.String.MediumBackgroundColor, Resource.Color.MediumTextColor);
                case "Low":
                    return new Tuple<int, int>(Resource.String.LowBackgroundColor, Resource.Color.LowTextColor);
                default:
                    return new Tuple<int, int>(Resource.String.TransparentColor, Resource.Color.black);
            }
        }
    }
}
