// Stand-in for Xamarin.Mac's CoreAnimation.CALayer, the type of NSView.Layer (Hud/AlertWindow.cs sets
// its BackgroundColor). It only keeps the colour.
using CoreGraphics;

namespace CoreAnimation
{
	public class CALayer
	{
		public CGColor BackgroundColor { get; set; }
	}
}
