/*
 * Steps an enum value to the next one in Enum.GetValues order, which follows the underlying
 * values. The last value maps to itself.
 */
namespace WorkOrder.Utils;

public static class EnumUtil
{
    public static T GetNextEnum<T>(this T e) where T : struct
    {
        var values = Enum.GetValues(e.GetType()).Cast<T>();

        if (values.Last().Equals(e))
        {
            return e;
        }
        else
        {
            return values.SkipWhile(l => !e.Equals(l)).Skip(1).First();
        }
    }

    public static T GetNextEnum<T>(this T e, string startWithStr) where T : struct
    {
        // Only names starting with startWithStr take part. If e is not among them, or none match,
        // the call throws.
        var values = Enum.GetValues(e.GetType()).Cast<T>().Where(l => l.ToString().StartsWith(startWithStr));

        if (values.Last().Equals(e))
        {
            return e;
        }
        else
        {
            return values.SkipWhile(l => !e.Equals(l)).Skip(1).First();
        }
    }
}
