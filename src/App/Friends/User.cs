/*
 * Holds one local user's identity and saved state: name, display name, country, run counter, extra
 * data, versions and a 16-bit id kept within 1..30000. The constructor draws a random id and
 * creates a profile. UserManager then uses LoadFrom to copy a file record over these values, and
 * reads the fields back when saving. Every id change goes through IsValidUserId, which rejects
 * out-of-range values without changing the stored id.
 */
using Hud;
using App;

namespace App.Friends
{
	/// <summary>
	/// This is a user of the game. There can be many local users. A user refers to one user only, there can be multiple
	/// users for the same game engine at one facility.
	/// </summary>
	public class User
	{
		/// <summary>
		/// Inclusive bounds that IsValidUserId enforces on every id set through the TrySet methods.
		/// </summary>
		public const ushort MinUserId = 1;
		public const ushort MaxUserId = 30000;
		
		private AppGame game;

		private SplashScreen2 splash;
		private string name;
		private string displayName;
		
		public UserManager manager;
		public float gameVersion;
		public float fileVersion;
		private ushort userId;
		public string CountryCode;
		public uint RunCounter;
		public UserProfile profile;
		public object ExtraData;
		public bool IsLoaded;

		public ushort GetUserIdSmall()
		{
			return userId;
		}

		private void SetUserId(ushort id)
		{
			this.userId = id;
		}

		public User(AppGame game, SplashScreen2 splash, UserManager manager, string name, string displayName, string countryCode, uint runCounter, object extraData)
		{
			this.game = game;
			this.splash = splash;
			this.manager = manager;
			this.profile = null;
			this.name = name;
			this.displayName = displayName;
			
			// Every new User gets a random id here; for a loaded user, LoadFrom later replaces it
			// with the id from the file.
			this.SetUserId(User.NewUserId());
			this.CountryCode = countryCode;
			this.RunCounter = runCounter;
			this.ExtraData = extraData;
			this.profile = new UserProfile(this.game, this.splash.ProgramName);
			this.IsLoaded = true;
		}

		/// <summary>
		/// With includeNames false, the names and country given to the constructor are kept. An
		/// out-of-range id in the record is logged and ignored, so the current id stays in place.
		/// </summary>
		internal void LoadFrom(UserManager.UserFileData data, bool includeNames)
		{
			this.gameVersion = data.GameVersion;
			this.fileVersion = data.FileVersion;
			if (includeNames)
			{
				this.name = data.GetName();
				this.displayName = data.GetDisplayName();
				this.CountryCode = data.GetCountryCode();
			}
			
			this.RunCounter = data.RunCounter;
			this.ExtraData = data.ExtraData;
			this.TrySetUserIdLarge(data.UserIdLarge);
		}

		public static ushort NewUserId()
		{
			// Draws a fresh id in the MinUserId..MaxUserId range; whether the upper bound can be
			// returned depends on RandomBetween, and ids are not checked for uniqueness against
			// other users.
			return (ushort)ObjectCopier.RandomBetween(1, 30000);
		}

		public bool TrySetUserIdSmall(ushort id)
		{
			if (!User.IsValidUserId((uint)id, true))
			{
				return false;
			}
			this.SetUserId(id);
			return true;
		}

		/// <summary>
		/// The range check runs on the full 32-bit value before the narrowing cast, so 70000 is
		/// rejected instead of wrapping to 4464.
		/// </summary>
		public bool TrySetUserIdLarge(uint id)
		{
			if (!User.IsValidUserId(id, true))
			{
				return false;
			}
			this.SetUserId((ushort)id);
			return true;
		}

		/// <summary>
		/// Both bounds are inclusive: 0 and 30001 fail, while 1 and 30000 pass. Passing report as
		/// false suppresses the error log.
		/// </summary>
		public static bool IsValidUserId(uint id, bool report = true)
		{
			if (id < (uint)1)
			{
				if (report)
				{
					Log2.Error(string.Format("User id {0} is < {1}.", (object)id, (object)(ushort)1));
				}
				return false;
			}
			if (id > (uint)30000)
			{
				if (report)
				{
					Log2.Error(string.Format("User id {0} is > {1}.", (object)id, (object)(ushort)30000));
				}
				return false;
			}
			return true;
		}

		public void SetNameValue(string value)
		{
			this.name = value;
		}

		public void SetDisplayNameValue(string value)
		{
			this.displayName = value;
		}

		/// <summary>
		/// With fallbackToName, a null or empty display name yields the name instead. SaveUser
		/// passes false, so an empty display name is stored as empty.
		/// </summary>
		public string GetDisplayName(bool fallbackToName = true)
		{
			if (fallbackToName && !StringExtensions.IsNotNullOrEmpty(this.displayName))
			{
				return this.name;
			}
			return this.displayName;
		}

		public string GetName()
		{
			return this.name;
		}

		public AppGame GetContext(bool allowNull = false)
		{
			// Asserts that a game is set unless allowNull is true; the field is returned either
			// way.
			Log2.Assert((allowNull || this.game != null ? true : false), "");
			return this.game;
		}

		public UserProfile GetProfile(bool allowNull = false)
		{
			Log2.Assert((allowNull || this.profile != null ? true : false), "");
			return this.profile;
		}
	}
}
