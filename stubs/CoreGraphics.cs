// Stand-in for Xamarin.Mac's CoreGraphics namespace: CGRect and CGColor, as used by Hud/AlertWindow.cs
// and App/AppGame.cs. Plain values: nothing is drawn.
using System;

namespace CoreGraphics
{
	/// <summary>A rectangle in AppKit's coordinates (Y grows upwards, so Bottom is Y + Height).</summary>
	public struct CGRect
	{
		public nfloat X;
		public nfloat Y;
		public nfloat Width;
		public nfloat Height;

		public CGRect(nfloat x, nfloat y, nfloat width, nfloat height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public nfloat Bottom => Y + Height;
	}

	/// <summary>An RGB colour with full opacity.</summary>
	public class CGColor
	{
		private readonly nfloat[] components;

		public CGColor(nfloat red, nfloat green, nfloat blue)
		{
			components = new nfloat[] { red, green, blue, 1.0 };
		}

		public override string ToString() => "CGColor(" + string.Join(", ", components) + ")";
	}
}
