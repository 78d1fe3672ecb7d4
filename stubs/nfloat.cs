// Stand-in for Xamarin.Mac's System.nfloat (the native-width float of Xamarin's Apple bindings).
// Here it wraps a double. It has the conversions and arithmetic the program's code uses:
// casts from float and double, (float) casts back, and + - * / between values.
using System.Globalization;

#pragma warning disable CS8981 // the name is Xamarin's
namespace System
{
	public readonly struct nfloat
	{
		private readonly double value;

		public nfloat(double value)
		{
			this.value = value;
		}

		public static implicit operator nfloat(float v) => new nfloat(v);
		public static implicit operator nfloat(double v) => new nfloat(v);
		public static implicit operator double(nfloat v) => v.value;
		public static explicit operator float(nfloat v) => (float)v.value;

		public static nfloat operator +(nfloat a, nfloat b) => new nfloat(a.value + b.value);
		public static nfloat operator -(nfloat a, nfloat b) => new nfloat(a.value - b.value);
		public static nfloat operator *(nfloat a, nfloat b) => new nfloat(a.value * b.value);
		public static nfloat operator /(nfloat a, nfloat b) => new nfloat(a.value / b.value);

		public override string ToString() => value.ToString(CultureInfo.InvariantCulture);
	}
}
