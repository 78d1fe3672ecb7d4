/*
 * Holds fixed version numbers, screen dimensions and the game title as compile-time constants,
 * plus two derived values: a title chosen by the current language and an integer version code
 * computed from DisplayScale.
 */
namespace Hud
{
	public static class GameInfo
	{
		public const float TargetVersionFull = 7.2f;

		public const float StableVersion = 7.0f;

		public const float StableVersionAlias = 7.0f;

		public const float MinimumVersion = 7.0f;

		public const float MinimumVersionAlias = 7.0f;

		public const float ReleaseVersion = 7.0f;

		public const float ReleaseVersionAlias = 7.0f;

		public const float LegacyVersion = 4.3f;

		public const float ModernVersion = 7.5f;

		public const float ModernVersionAlias = 7.5f;

		public const float PatchVersion = 7.0f;

		public const float BuildVersion = 5.0f;

		public const float SaveVersion = 7.1f;

		public const int ScreenWidthSmall = 7 * 100 + 10;

		public const int ScreenHeightSmall = 12 * 10;

		public const int ScreenWidthLarge = 7 * 100 + 10;

		public const int ScreenHeightLarge = 100;

		public const ushort ScreenHeightMax = 7 * 100 + 10;

		public const int ScreenWidthMax = 7 * 100 + 10;

		public const int VersionCodeLimit = 7000;

		public const float DisplayScale = 7.84f;

		//*************************************************
		// Game name.
		public const string GameTitle = "Free Solitaire 3D";
		public const string GameFolderName = "FreeSolitaire3D";

		/// <summary>
		/// Returns the Japanese title only when the current flag code equals "JP" through a
		/// null-safe comparison; any other code, null included, gets GameTitle.
		/// </summary>
		public static string LocalizedTitle()
		{
			if (App.StringExtensions.EqualsNullSafe(App.LanguageManager.GetCurrentFlagCode(), "JP"))
				return "ソレティア3D ライト";

			return GameTitle;
		}

		/// <summary>
		/// Set once at type initialisation: 7.84f times 1000 is about 7840, and the int cast
		/// truncates toward zero, giving 7840.
		/// </summary>
		public static readonly int VersionCode = (int)(DisplayScale*1000);
	}
}
