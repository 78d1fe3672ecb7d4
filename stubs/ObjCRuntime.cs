// Stand-in for Xamarin.Mac's ObjCRuntime.Runtime, as App/Friends/BatteryIndicator.cs calls it. There is no
// Objective-C runtime here, so no native handle can be wrapped: GetNSObject always answers null.
using System;
using Foundation;

namespace ObjCRuntime
{
	public static class Runtime
	{
		public static T GetNSObject<T>(IntPtr ptr) where T : NSObject
		{
			return null;
		}
	}
}
