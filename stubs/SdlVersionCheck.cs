// Stand-in for GraphicsDevice.SDL_CheckUsingCorrectVersion(ref string), which a patched MonoGame had and
// MonoGame 3.8.3 lacks (App/AppGame.cs calls it once the game has started and logs the version when the
// answer is false). It asks the SDL library MonoGame has loaded for its version (SDL_GetVersion).
// MonoGame DesktopGL 3.8.3 is built on SDL 2, so the version is the correct one when its major number is 2.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
	public static class SdlVersionCheck
	{
		[StructLayout(LayoutKind.Sequential)]
		private struct SdlVersion
		{
			public byte Major;
			public byte Minor;
			public byte Patch;
		}

		// The same library name MonoGame loads on Linux; the loader hands back the library already loaded.
		[DllImport("libSDL2-2.0.so.0", EntryPoint = "SDL_GetVersion", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SDL_GetVersion(out SdlVersion version);

		/// <summary>
		/// Sets version to the loaded SDL's version ("major.minor.patch") and answers whether it is SDL 2.
		/// If SDL cannot be asked, version tells why and the answer is false.
		/// </summary>
		public static bool SDL_CheckUsingCorrectVersion(this GraphicsDevice device, ref string version)
		{
			SdlVersion v;
			try
			{
				SDL_GetVersion(out v);
			}
			catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
			{
				version = "unknown (" + e.Message + ")";
				return false;
			}
			version = v.Major + "." + v.Minor + "." + v.Patch;
			return v.Major == 2;
		}
	}
}
