// Stands in for Java.Lang of Xamarin.Android: the Java base object (which also boxes plain values, as
// the binding's conversions do), Java strings, the system clock and Java exceptions.
using System;

namespace Java.Lang
{
    /// <summary>
    /// Declares only Length and ToString here; the Xamarin.Android interface also has CharAt and
    /// SubSequence.
    /// </summary>
    public interface ICharSequence
    {
        int Length();

        string ToString();
    }

    public class Object : Android.Runtime.IJavaObject, IDisposable
    {
        public Object()
        {
        }

        internal Object(object value)
        {
            Value = value;
        }

        internal object Value { get; }

        public static implicit operator Object(int value) => new Object(value);

        public static implicit operator Object(long value) => new Object(value);

        public static implicit operator Object(bool value) => new Object(value);

        public static implicit operator Object(string value) => value == null ? null : new String(value);

        public static explicit operator int(Object value) => Convert.ToInt32(value.Value);

        public static explicit operator long(Object value) => Convert.ToInt64(value.Value);

        public static explicit operator bool(Object value) => Convert.ToBoolean(value.Value);

        public static explicit operator string(Object value) => value?.ToString();

        public override string ToString()
        {
            if (Value != null)
            {
                return Value.ToString();
            }
            return base.ToString();
        }

        public override bool Equals(object other)
        {
            if (Value != null && other is Object otherObject)
            {
                return Equals(Value, otherObject.Value);
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return Value != null ? Value.GetHashCode() : base.GetHashCode();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Does nothing here; in Xamarin.Android, disposing releases the object's Java-side handle.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public sealed class String : Object, ICharSequence
    {
        public String(string value) : base(value)
        {
        }

        public int Length() => ToString().Length;
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    public class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }
    }

    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }
}
