// Stands in for Android.Content of Xamarin.Android: reading an int or bool extra.
namespace Android.Content
{
    public partial class Intent
    {
        public int GetIntExtra(string name, int defaultValue) => Extras?.GetInt(name, defaultValue) ?? defaultValue;

        public bool GetBooleanExtra(string name, bool defaultValue) => Extras?.GetBoolean(name, defaultValue) ?? defaultValue;
    }
}
