// Stands in for Android.Runtime of Xamarin.Android: the Java object interface, JavaCast and the
// attributes the binding puts on members.
using System;

namespace Android.Runtime
{
    public interface IJavaObject
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class Extensions
    {
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class
        {
            return (TResult)instance;
        }
    }
}
