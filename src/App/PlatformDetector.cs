using Hud;

namespace App
{
	/// <summary>
	/// Global settings.
	/// </summary>
	public static class PlatformDetector
	{
		#region Platform specific

		/// <summary>
		/// Folder prefix for every path built by GetAssetPath; changing it moves where all assets
		/// are looked up.
		/// </summary>
		public static readonly string AssetsFolder = "Assets"; // Used by PathUtil for loading.

		public static bool IsMac()
		{
			return true;
		}

		public static bool IsWindowsDesktop()
		{
			return false;
		}

		public static bool IsLinux()
		{
			return false;
		}

		public static bool IsIPhone()
		{
			return false;
		}

		public static bool IsIPad()
		{
			return false;
		}

		public static bool IsAndroid()
		{
			return false;
		}

		public static bool IsKindle()
		{
			return false;
		}

		public static bool IsWebHosted()
		{
			return false;
		}

		public static bool IsWindowsStore()
		{
			return false;
		}

		public static bool IsXbox()
		{
			return false;
		}

		public static bool IsLegacyDevice()
		{
			return false;
		}

		public static bool IsSimulated()
		{
			return false;
		}

		public static bool IsMacAppStore()
		{
			return false;
		}

		public static bool IsRunningInSandbox()
		{
			return false;
		}

		public static bool SupportsTouch()
		{
			return true;
		}

		public static bool IsDebugBuild()
		{
			return false;
		}

		public static bool IsEmulator()
		{
			return false;
		}

		public static bool IsNotLegacyDevice()
		{
			return !IsLegacyDevice();
		}

		public static bool IsTrialVersion()
		{
			return false;
		}

		public static bool HasLocalStorage()
		{
			return true;
		}

		public static bool SupportsAudio()
		{
			return true;
		}

		public static bool SupportsNetwork()
		{
			return true;
		}

		public static bool SupportsPrinting()
		{
			return true;
		}

		public static bool SupportsClipboard()
		{
			return true;
		}

		public static bool SupportsFullscreen()
		{
			return true;
		}

		public static bool IsRestricted()
		{
			return IsWebHosted() || IsTrialVersion();
		}

		private class PlatformInfo
		{
			public PlatformId PlatformId;

			public string ShortName;

			public string DisplayName;

			public PlatformCode Code;

			public PlatformInfo(PlatformId platformId, string shortName, string displayName, PlatformCode code)
			{
				PlatformId = platformId;
				ShortName = shortName;
				DisplayName = displayName;
				Code = code;
			}
		}

		public static string GetAssetPath(string fileName)
		{
			return AssetsFolder + "/" + fileName;
		}

		public static string GetAssetPath(string folder, string fileName)
		{
			return AssetsFolder + "/" + PathUtil.NormalizeTrailingSlash(folder) + "/" + fileName;
		}

		private enum PlatformId
		{
			WindowsDesktopId = 0,
			WindowsStoreId = 1,
			XboxId = 2,
			MacId = 3,
			MacAppStoreId = 4,
			LinuxId = 5,
			IPadId = 6,
			IPhoneId = 7,
			AndroidId = 8,
			KindleId = 9
		}

		/// <summary>
		/// Each value is the character code of the platform's letter: GetPlatformCodeChar casts it
		/// to char, so Mac (77) becomes "M", and ToPlatformCode maps 'M' back to Mac.
		/// </summary>
		public enum PlatformCode
		{
			/// <summary>
			/// Returned when no platform matches; its letter, '?', is also accepted by
			/// ToPlatformCode.
			/// </summary>
			Unknown = 63,
			WindowsDesktop = 87,
			WindowsStore = 82,
			Xbox = 88,
			Mac = 77,
			MacAppStore = 109,
			Linux = 76,
			IPad = 80,
			IPhone = 73,
			Android = 65,
			Switch = 83,
			Kindle = 70,
			Raspberry = 114,
			BlackBerry = 66,
			BlackBerryOS = 98,
			Tizen = 38,
			Roku = 35,
			WebOS = 42,
			Vizio = 37
		}

		/// <summary>
		/// Entries must stay in PlatformId order, because GetPlatformInfo picks them by literal
		/// index (7 is iPhone, 3 is Mac, and so on).
		/// </summary>
		private static readonly PlatformInfo[] Platforms = new PlatformInfo[10]
		{
			new PlatformInfo(PlatformId.WindowsDesktopId, "PC", "Windows Desktop", PlatformCode.WindowsDesktop),
			new PlatformInfo(PlatformId.WindowsStoreId, "Windows Store", "Windows (Store Version)", PlatformCode.WindowsStore),
			new PlatformInfo(PlatformId.XboxId, "Xbox", "Xbox", PlatformCode.Xbox),
			new PlatformInfo(PlatformId.MacId, "Mac", "Mac", PlatformCode.Mac),
			new PlatformInfo(PlatformId.MacAppStoreId, "Mac App Store", "Mac (App Store Version)", PlatformCode.MacAppStore),
			new PlatformInfo(PlatformId.LinuxId, "Linux", "Linux", PlatformCode.Linux),
			new PlatformInfo(PlatformId.IPadId, "iPad", "iPad", PlatformCode.IPad),
			new PlatformInfo(PlatformId.IPhoneId, "iPhone", "iPhone", PlatformCode.IPhone),
			new PlatformInfo(PlatformId.AndroidId, "Android", "Android", PlatformCode.Android),
			new PlatformInfo(PlatformId.KindleId, "Kindle", "Kindle", PlatformCode.Kindle)
		};

		/// <summary>
		/// Must equal the length of Platforms; IsKnownPlatform loops up to this count.
		/// </summary>
		public const int PlatformCount = 10;

		#endregion

		#region Hybrid mode

		[System.Reflection.Obfuscation]
		public enum HybridMode
		{
			Detect,
			Desktop,
			Phone,
			TabletLQ,
			TabletHD
		}

		private static HybridMode hybridMode = HybridMode.Detect;

		/// <summary>
		/// Returns true if the mode was stored. Without hybrid support, Detect is still reported as
		/// accepted but nothing is stored, and any other mode is refused with an error. Here
		/// IsHybridModeSupported is always false, so hybridMode stays Detect.
		/// </summary>
		public static bool SetHybridMode(HybridMode mode)
		{
			if (IsHybridModeSupported())
			{
				hybridMode = mode;
				return true;
			}

			if (mode == HybridMode.Detect)
			{
				return true;
			}

			Log2.Error("Hybrid mode is not available.");
			return false;
		}

		/// <summary>
		/// A mode set explicitly wins and is returned as is. In Detect mode the checks below run in
		/// order from most to least specific.
		/// </summary>
		public static HybridMode DetectHybridMode()
		{
			if (!IsDetectMode())
			{
				Log2.Error("Hybrid mode is set to: " + hybridMode.ToString());

				return hybridMode;
			}

			// Must come before IsTabletActive, which is also true for TabletHD and would report it
			// as TabletLQ.
			if (IsTabletHDActive())
			{
				return HybridMode.TabletHD;
			}

			if (IsTabletActive())
			{
				return HybridMode.TabletLQ;
			}

			if (IsPhoneActive())
			{
				return HybridMode.Phone;
			}

			// Reaching this point means a phone or tablet mode is set but none of the checks above
			// matched; it is reported as an internal error and treated as Phone.
			if (IsPhoneOrTablet())
			{
				Log2.ReportInternalError(null);
				return HybridMode.Phone;
			}

			return HybridMode.Desktop;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is in hybrid mode.
		/// </summary>
		/// <value><c>true</c> if this instance is in hybrid mode; otherwise, <c>false</c>.</value>
		public static bool IsHybridModeSet()
		{
			return hybridMode != HybridMode.Detect;
		}

		/// <summary>
		/// Gets the hybrid mode.
		/// </summary>
		/// <returns>The hybrid mode.</returns>
		public static HybridMode GetHybridMode()
		{
			return hybridMode;
		}

		/// <summary>
		/// Set to auto detect mode.
		/// </summary>
		public static void SetHybridModeDetect()
		{
			SetHybridMode(HybridMode.Detect);
		}

		/// <summary>
		/// Set to desktop mode.
		/// </summary>
		public static void SetHybridModeDesktop()
		{
			SetHybridMode(HybridMode.Desktop);
		}

		/// <summary>
		/// Set to phone mode.
		/// </summary>
		public static void SetHybridModePhone()
		{
			SetHybridMode(HybridMode.Phone);
		}

		/// <summary>
		/// Set to tablet low quality mode.
		/// </summary>
		public static void SetHybridModeTabletLQ()
		{
			SetHybridMode(HybridMode.TabletLQ);
		}

		/// <summary>
		/// Set to tablet high quality mode.
		/// </summary>
		public static void SetHybridModeTabletHD()
		{
			SetHybridMode(HybridMode.TabletHD);
		}

		/// <summary>
		/// Gets a value indicating whether this instance is in hybrid mode and set to automatic detection.
		/// </summary>
		/// <value><c>true</c> if this instance is in hybrid automatic mode; otherwise, <c>false</c>.</value>
		public static bool IsDetectMode()
		{
			return hybridMode == HybridMode.Detect;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is in hybrid mode set to desktop mode.
		/// </summary>
		/// <value><c>true</c> if this instance is in hybrid desktop mode; otherwise, <c>false</c>.</value>
		public static bool IsDesktopMode()
		{
			return hybridMode == HybridMode.Desktop;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is in hybrid mode set to phone mode.
		/// </summary>
		/// <value><c>true</c> if this instance is in hybrid phone mode; otherwise, <c>false</c>.</value>
		public static bool IsPhoneMode()
		{
			return hybridMode == HybridMode.Phone;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is in hybrid mode set to tablet mode.
		/// </summary>
		/// <value><c>true</c> if this instance is in hybrid tablet mode; otherwise, <c>false</c>.</value>
		public static bool IsTabletMode()
		{
			return hybridMode == HybridMode.TabletLQ || hybridMode == HybridMode.TabletHD;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is in hybrid mode set to tablet low quality mode.
		/// </summary>
		/// <value><c>true</c> if this instance is in hybrid mode set to tablet low quality; otherwise, <c>false</c>.</value>
		public static bool IsTabletLQMode()
		{
			return hybridMode == HybridMode.TabletLQ;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is in hybrid mode set to tablet high quality mode.
		/// </summary>
		/// <value><c>true</c> if this instance is in hybrid mode set to tablet high quality; otherwise, <c>false</c>.</value>
		public static bool IsTabletHDMode()
		{
			return hybridMode == HybridMode.TabletHD;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is in desktop mode.
		/// </summary>
		/// <value><c>true</c> if this instance is in desktop mode; otherwise, <c>false</c>.</value>
		public static bool IsDesktopOrUnset()
		{
			// True both when no mode is chosen (Detect) and when Desktop is chosen explicitly.
			return !IsHybridModeSet() || IsDesktopMode();
		}

		/// <summary>
		/// Gets a value indicating whether this instance is in small device mode.
		/// </summary>
		/// <value><c>true</c> if this instance is in small device mode; otherwise, <c>false</c>.</value>
		public static bool IsPhoneOrTablet()
		{
			return IsHybridModeSet() && (IsPhoneMode() || IsTabletMode());
		}

		/// <summary>
		/// Gets a value indicating whether this instance is in tablet high quality mode.
		/// </summary>
		/// <value><c>true</c> if this instance is in tablet high quality mode; otherwise, <c>false</c>.</value>
		public static bool IsTabletHDActive()
		{
			return IsHybridModeSet() && IsTabletHDMode();
		}

		/// <summary>
		/// Gets a value indicating whether this instance is in tablet low quality mode.
		/// </summary>
		/// <value><c>true</c> if this instance is in tablet low quality mode; otherwise, <c>false</c>.</value>
		public static bool IsTabletLQActive()
		{
			return IsHybridModeSet() && IsTabletLQMode();
		}

		/// <summary>
		/// Gets a value indicating whether this instance is in tablet mode.
		/// </summary>
		/// <value><c>true</c> if this instance is in tablet mode; otherwise, <c>false</c>.</value>
		public static bool IsTabletActive()
		{
			return IsHybridModeSet() && IsTabletMode();
		}

		/// <summary>
		/// Gets a value indicating whether this instance is in phone mode.
		/// </summary>
		/// <value><c>true</c> if this instance is in phone mode; otherwise, <c>false</c>.</value>
		public static bool IsPhoneActive()
		{
			return IsHybridModeSet() && IsPhoneMode();
		}

		#endregion

		#region Platform information

		/// <summary>
		/// Checks run from most to least specific, so a Kindle is matched before the general
		/// Android check and the store versions before their desktop versions. The ignore flags
		/// skip a variant so it falls through to its base platform: with ignoreMacAppStore, a Mac
		/// App Store build reports Mac. Returns null, after logging, when nothing matches.
		/// </summary>
		private static PlatformInfo GetPlatformInfo(bool ignoreWindowsStore = false, bool ignoreXbox = false, bool ignoreMacAppStore = false, bool ignoreKindle = false)
		{
			if (IsIPhone())
			{
				return Platforms[7];
			}

			if (IsIPad())
			{
				return Platforms[6];
			}

			if (IsKindle() && !ignoreKindle)
			{
				return Platforms[9];
			}

			if (IsAndroid())
			{
				return Platforms[8];
			}

			if (IsWindowsStore() && !ignoreWindowsStore)
			{
				return Platforms[1];
			}

			if (IsXbox() && !ignoreXbox)
			{
				return Platforms[2];
			}

			if (IsWindowsDesktop())
			{
				return Platforms[0];
			}

			if (IsMacAppStore() && !ignoreMacAppStore)
			{
				return Platforms[4];
			}

			if (IsMac())
			{
				return Platforms[3];
			}

			if (IsLinux())
			{
				return Platforms[5];
			}

			Log2.Error("Unknown device.");
			return null;
		}

		public static PlatformCode GetPlatformCode(bool ignoreWindowsStore = false, bool ignoreXbox = false, bool ignoreMacAppStore = false, bool ignoreKindle = false)
		{
			PlatformInfo info = GetPlatformInfo(ignoreWindowsStore, ignoreXbox, ignoreMacAppStore, ignoreKindle);

			if (info == null)
			{
				return PlatformCode.Unknown;
			}
		
			return info.Code;
		}

		public static string GetPlatformCodeChar(bool ignoreWindowsStore = false, bool ignoreXbox = false, bool ignoreMacAppStore = false, bool ignoreKindle = false)
		{
			// Yields a one-letter string, for example "M" for Mac, or "?" when the platform is
			// unknown.
			return ((char)GetPlatformCode(ignoreWindowsStore, ignoreXbox, ignoreMacAppStore, ignoreKindle)).ToString();
		}

		public static string GetPlatformName(bool ignoreWindowsStore = false, bool ignoreXbox = false, bool ignoreMacAppStore = false, bool ignoreKindle = false)
		{
			PlatformInfo info = GetPlatformInfo(ignoreWindowsStore, ignoreXbox, ignoreMacAppStore, ignoreKindle);

			if (info == null)
			{
				return "Unknown";
			}

			return info.DisplayName;
		}

		/// <summary>
		/// Converts a letter from GetPlatformCodeChar back to a code. Letters are case-sensitive:
		/// 'M' is Mac while 'm' is Mac App Store. Any unlisted letter returns Unknown, with a log
		/// entry only when logUnknown is set.
		/// </summary>
		public static PlatformCode ToPlatformCode(char codeChar, bool logUnknown = true)
		{
			switch (codeChar)
			{
				case '?':
					return PlatformCode.Unknown;
				case 'W':
					return PlatformCode.WindowsDesktop;
				case 'R':
					return PlatformCode.WindowsStore;
				case 'X':
					return PlatformCode.Xbox;
				case 'M':
					return PlatformCode.Mac;
				case 'm':
					return PlatformCode.MacAppStore;
				case 'L':
					return PlatformCode.Linux;
				case 'P':
					return PlatformCode.IPad;
				case 'I':
					return PlatformCode.IPhone;
				case 'A':
					return PlatformCode.Android;
				case 'S':
					return PlatformCode.Switch;
				case 'F':
					return PlatformCode.Kindle;
				case 'r':
					return PlatformCode.Raspberry;
				case 'B':
					return PlatformCode.BlackBerry;
				case 'b':
					return PlatformCode.BlackBerryOS;
				default:
					if (logUnknown)
					{
						Log2.Error("Unknown char: " + codeChar.ToString());
					}

					return PlatformCode.Unknown;
			}
		}

		/// <summary>
		/// Xbox, phones, tablets and Unknown all count as non-desktop.
		/// </summary>
		public static bool IsDesktopPlatformCode(PlatformCode code)
		{
			switch (code)
			{
				case PlatformCode.WindowsDesktop:
				case PlatformCode.WindowsStore:
				case PlatformCode.Mac:
				case PlatformCode.MacAppStore:
				case PlatformCode.Linux:
					return true;
				default:
					return false;
			}
		}

		public static bool IsXboxCode(PlatformCode code)
		{
			if (code == PlatformCode.Xbox)
			{
				return true;
			}

			return false;
		}

		public static bool IsWindowsCode(PlatformCode code)
		{
			if (code == PlatformCode.WindowsStore || code == PlatformCode.WindowsDesktop)
			{
				return true;
			}

			return false;
		}

		public static bool IsMacCode(PlatformCode code)
		{
			switch (code)
			{
				case PlatformCode.Mac:
				case PlatformCode.MacAppStore:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is a hybrid application.
		/// </summary>
		/// <value><c>true</c> if this instance is a hybrid application; otherwise, <c>false</c>.</value>
		public static bool IsHybridModeSupported()
		{
			return false;
		}

		/// <summary>
		/// Only codes listed in Platforms count as known, so valid enum values such as Switch or
		/// Raspberry return false. The byte is compared with each enum value, for example 77 for
		/// Mac.
		/// </summary>
		public static bool IsKnownPlatform(byte code, bool logInvalid = false)
		{
			for (int i = 0; i < PlatformCount; i++)
			{
				if (code == (ushort)Platforms[i].Code)
				{
					return true;
				}
			}

			if (logInvalid)
			{
				// Shows the code as its letter, for example 'L' rather than 76.
				Log2.Error("Invalid platform: " + ((char)code).ToString());
			}

			return false;
		}

		/// <summary>
		/// If available, return the version number in the format XX_YY_ZZ
		/// Falls back to parsing a "Version major.minor.revision" string
		/// when no version number is available.
		/// </summary>
		public static string GetVersionString()
		{
			try
			{
				Plugin.DeviceInfo.Abstractions.IDeviceInfo deviceInfo = Plugin.DeviceInfo.CrossDeviceInfo.Current;

				if (deviceInfo == null)
				{
					Log2.Error("No device info.");
					return null;
				}

				// A Major of 0 is taken to mean no real version number is present, so the text
				// form is parsed instead.
				if (deviceInfo.VersionNumber.Major == 0)
				{
					int maj = 0;
					int min = 0;
					int rev = 0;

					try
                    {
						// Expects at least three space-separated parts. "Version 2.5.1 x" gives
						// "2_5_1" and "Version 2.5 x" gives "2_5_0". "Version 2.5.1" on its own
						// has only two parts and is not parsed.
						if (deviceInfo.Version != null && deviceInfo.Version.StartsWith("Version "))
						{
							string[] parts = deviceInfo.Version.Split(' ');

							if (parts.Length >= 3)
							{
								string[] vi = parts[1].Split('.');

								if (vi != null && vi.Length >= 3)
								{
									if (!int.TryParse(vi[0], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out maj)) maj = 0;
									if (!int.TryParse(vi[1], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out min)) min = 0;
									if (!int.TryParse(vi[2], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out rev)) rev = 0;
								}
								else if (vi != null && vi.Length == 2)
								{
									if (!int.TryParse(vi[0], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out maj)) maj = 0;
									if (!int.TryParse(vi[1], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out min)) min = 0;
								}
							}
						}
					}
					catch (System.Exception parseEx)
					{
						Log2.LogException(parseEx, null);
					}

					// If the parsed major number is still 0, the text is ignored and the code
					// falls through to the numeric version below.
					if (maj > 0 && min >= 0 && rev >= 0)
					{
						return maj.ToString() + "_" + min.ToString() + "_" + rev.ToString();
					}

					Log2.Error("No version information.");
				}

				// If Build was never set, System.Version reports -1, which gives strings like
				// "1_2_-1".
				System.Version versionNumber = Plugin.DeviceInfo.CrossDeviceInfo.Current.VersionNumber;

				return versionNumber.Major.ToString() + "_" + versionNumber.Minor.ToString() + "_" + versionNumber.Build.ToString();
			}
			catch (System.Exception ex)
			{
				Log2.LogException(ex, null);
			}

			// Null means the version could not be read, either because device info is missing or
			// because an exception was thrown and logged.
			return null;
		}
		
		#endregion
	}
}
