// Stands in for Xamarin.iOS's System.nfloat: the native-width floating point number of the Apple APIs, here a double.
using System.Globalization;

namespace System
{
    public struct nfloat : IComparable, IComparable<nfloat>, IEquatable<nfloat>, IFormattable
    {
        public readonly double Value;

        public nfloat(double value)
        {
            Value = value;
        }

        public static readonly nfloat MaxValue = new nfloat(double.MaxValue);
        public static readonly nfloat MinValue = new nfloat(double.MinValue);

        public static implicit operator nfloat(float value) => new nfloat(value);
        public static implicit operator nfloat(int value) => new nfloat(value);
        public static implicit operator nfloat(long value) => new nfloat(value);
        public static implicit operator nfloat(nint value) => new nfloat(value);
        public static explicit operator nfloat(double value) => new nfloat(value);
        public static explicit operator nfloat(decimal value) => new nfloat((double)value);
        public static implicit operator double(nfloat value) => value.Value;
        public static explicit operator float(nfloat value) => (float)value.Value;
        public static explicit operator int(nfloat value) => (int)value.Value;
        public static nfloat operator -(nfloat value) => new nfloat(-value.Value);
        public static nfloat operator +(nfloat left, nfloat right) => new nfloat(left.Value + right.Value);
        public static nfloat operator -(nfloat left, nfloat right) => new nfloat(left.Value - right.Value);
        public static nfloat operator *(nfloat left, nfloat right) => new nfloat(left.Value * right.Value);
        public static nfloat operator /(nfloat left, nfloat right) => new nfloat(left.Value / right.Value);
        public static nfloat operator %(nfloat left, nfloat right) => new nfloat(left.Value % right.Value);
        public static bool operator ==(nfloat left, nfloat right) => left.Value == right.Value;
        public static bool operator !=(nfloat left, nfloat right) => left.Value != right.Value;
        public static bool operator <(nfloat left, nfloat right) => left.Value < right.Value;
        public static bool operator >(nfloat left, nfloat right) => left.Value > right.Value;
        public static bool operator <=(nfloat left, nfloat right) => left.Value <= right.Value;
        public static bool operator >=(nfloat left, nfloat right) => left.Value >= right.Value;

        /// <summary>
        /// Given an object that is neither null nor an nfloat, Xamarin's nfloat throws an
        /// ArgumentException, but this stub returns 1.
        /// </summary>
        public int CompareTo(object value) => value is nfloat other ? CompareTo(other) : 1;
        public int CompareTo(nfloat value) => Value.CompareTo(value.Value);
        public bool Equals(nfloat value) => Value.Equals(value.Value);
        public override bool Equals(object value) => value is nfloat other && Equals(other);
        public override int GetHashCode() => Value.GetHashCode();
        /// <summary>
        /// Xamarin's nfloat formats with the current culture, like double, whereas this stub
        /// formats with the invariant culture.
        /// </summary>
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
        public string ToString(string format) => Value.ToString(format, CultureInfo.InvariantCulture);
        public string ToString(string format, IFormatProvider provider) => Value.ToString(format, provider);
    }
}
