// Stands in for Android.OS of Xamarin.Android: reading an int extra.
namespace Android.OS
{
    public partial class Bundle
    {
        public int GetInt(string key, int defaultValue = 0) => Get(key) is int value ? value : defaultValue;
    }
}
