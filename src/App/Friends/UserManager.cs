/*
 * Stores each local user as one file in the app-data "Users" folder and converts between those
 * files and User objects. CreateUser and LoadUser both build a User and then call SaveUser, so
 * every successful create or load rewrites the file with the manager's file version.
 * encryptionMode picks the Encryptor or plain JSON for reading and writing, and the constructor
 * demands a password-ready Encryptor when it is above zero. UserFileData is the stored record.
 * IsValidUserName holds the name rules checked before any save, and DeleteUser removes a user's
 * files and raises the removal callback.
 */
using System;
using System.Reflection;
using Hud;
using App;

namespace App.Friends
{
	/// <summary>
	/// This class stores the users of a game that runs either online or offline.
	/// </summary>
	public class UserManager
	{
		public delegate bool UserCreateHandler(AppGame game, SplashScreen2 splash, UserManager manager, Encryptor encryptor, string name, string displayName);

		public delegate void StateChangedHandler();

		public delegate void UserRemovedHandler(string name, bool reset);

		private AppGame game;
		private SplashScreen2 splash;
		private float fileVersion;
		/// <summary>
		/// Zero or below means plain JSON files. Above zero, files go through the Encryptor, and a
		/// value of 2 also lets LoadUser fall back to plain JSON when the encrypted read fails.
		/// </summary>
		private sbyte encryptionMode;
		internal Encryptor encryptor;
		internal UserManager.StateChangedHandler stateChanged;
		private Type extraDataType;
		/// <summary>
		/// False until SetCreateMissingFiles is called. When true, LoadUser replaces an unreadable,
		/// mismatched or bad-id file with fresh data instead of failing.
		/// </summary>
		private bool createMissingFiles;
		private UserManager.UserRemovedHandler userRemoved;
		public UserManager.UserCreateHandler userCreate;
		public string rootPath;
		public string backupPath;
		public const string UserFileExtension = ".usn";
		public const string EncryptedFileMarker = "_ST_";
		public const string UserSettingsExtension = ".usr";
		public const string DefaultFileSuffix = null;
		
		public UserManager(AppGame game, SplashScreen2 splash, float fileVersion, sbyte encryptionMode, Encryptor encryptor, StateChangedHandler stateChanged, Type extraDataType, UserRemovedHandler userRemoved, UserCreateHandler userCreate, string rootPath, string backupPath)
		{
			this.game = game;
			this.splash = splash;
			this.fileVersion = fileVersion;
			this.encryptionMode = encryptionMode;
			this.encryptor = encryptor;
			this.stateChanged = stateChanged;
			this.extraDataType = extraDataType;
			this.userRemoved = userRemoved;
			this.userCreate = userCreate;
			this.rootPath = rootPath;
			this.backupPath = backupPath;
			// The check runs after every field is assigned; throwing here means no manager is
			// returned at all.
			if (this.encryptionMode > 0 && (this.encryptor == null || !this.encryptor.IsPasswordSet()))
			{
				throw new Exception("Encryption not setup.");
			}
		}

		public User CreateUser(string name, string displayName, string countryCode)
		{
			// The name may have up to 20 characters and the country code up to 3. SaveUser then
			// applies IsValidUserName with a limit of 20, which accepts at most 19 characters, so
			// the name must satisfy both checks.
			if (name == null || name.Length > 20 || countryCode == null || countryCode.Length > 3)
			{
				Log2.Error("Invalid name or country");
				return null;
			}
			
			// The new user starts with a random id and a RunCounter of 0. Saving with
			// updateGameVersion true stamps the current game version into it.
			User user = new User(this.game, this.splash, this, name, displayName, countryCode, 0, null);
			
			if (user == null)
			{
				return null;
			}

			// If the write fails, SaveUser has already deleted the file at the user's path, and no
			// User is returned.
			if (!this.SaveUser(user, true, true))
			{
				Log2.Error("Could not save user to file.");
				return null;
			}
			
			return user;
		}


		public bool UserFileExists(string name)
		{
			if (StringExtensions.IsNullOrEmpty(name))
			{
				Log2.Error("No name");
				return false;
			}

			string path = this.GetUserFilePath(name, null, false, false);
			
			if (StringExtensions.IsNullOrEmpty(path))
			{
				return false;
			}

			return DataFile.FileExists(DefaultFileSuffix, path, false);
		}

		public bool LoadUser(string name, string displayName, bool checkOnly, out string countryCode, out bool loadFailed, out bool created, out User user)
		{
			countryCode = null;
			loadFailed = false;
			created = false;
			user = null;
			if (name == null || StringExtensions.IsNullOrEmpty(name))
			{
				Log2.Error("No name");
				return false;
			}
			
			if (!this.UserFileExists(name))
			{
				// In checkOnly mode a missing file is an expected answer, so no error is logged.
				if (!checkOnly)
				{
					Log2.Error("User file does not exist <" + name + ">");
				}

				return false;
			}

			string path = this.GetUserFilePath(name, null, false, false);
			
			if (StringExtensions.IsNullOrEmpty(path))
			{
				return false;
			}

			bool createNew = false;
			UserFileData fileData = null;
			bool failed = false;
			
			if (this.encryptionMode > 0)
			{
				bool readOk;
				// Either a null result or a false readOk counts as a failed read.
				fileData = this.encryptor.TryReadObjectFromNamedFile<UserFileData>(null, path, out readOk);
				if (fileData == null || !readOk)
				{
					// Only mode 2 retries the same path as plain JSON; every other encrypted mode
					// fails at once.
					if (this.encryptionMode == 2)
					{
						fileData = DataFile.ReadJson<UserFileData>(path, out readOk);
						if (fileData == null || !readOk)
						{
							failed = true;
						}
					}
					else
					{
						failed = true;
					}
				}
			}
			else
			{
				bool plainReadOk;
				fileData = DataFile.ReadJson<UserFileData>(null, path, out plainReadOk);
				if (fileData == null || !plainReadOk)
				{
					failed = true;
				}
			}
			
			// Versions are compared with exact float equality, so a file written with 1.1 fails
			// under a manager built with 1.2.
			if (!failed && fileData.FileVersion != this.fileVersion)
			{
				Log2.NoteWarning("Version problem in file (version " + fileData.FileVersion + " not " + this.fileVersion + ") (" + name + ").");
				failed = true;
			}
			
			// A stored id outside 1..30000 makes the whole file count as failed, not just the id.
			if (!failed && !User.IsValidUserId((uint)fileData.UserIdLarge, true))
			{
				Log2.NoteWarning("Invalid user id in file (" + fileData.UserIdLarge + ") (" + name + ").");
				failed = true;
			}
			
			if (failed)
			{
				// loadFailed is set only on this path. When missing files may be created, the call
				// reports created instead.
				if (!this.createMissingFiles)
				{
					Log2.Error("Could not load data for user " + name + ".");
					loadFailed = true;
					return false;
				}
				
				Log2.NoteWarning("Could not load user data for user " + name + ". Creating new file.");
				createNew = true;
				created = true;
			}
			
			if (createNew)
			{
				// The fresh record gets a new random id and a counter of 0. Its names come from
				// the arguments and its country from the local country code, while GameVersion
				// keeps its default of 0.
				fileData = new UserFileData
				{
					FileVersion = this.fileVersion,
					UserIdLarge = (uint)User.NewUserId(),
					RunCounter = 0u,
					ExtraData = null
				};
				
				fileData.SetName(name);
				fileData.SetDisplayName(displayName);
				fileData.SetCountryCode(this.splash.LoadingScreen.GetLocalCountryCode());
				Log2.Warn("Setting default options not implemented yet.");
			}
			else if (fileData.ExtraData != null)
			{
				// JSON reading leaves ExtraData as a Newtonsoft JObject, which is converted here
				// to extraDataType. A failed conversion or cast is logged, and the raw object is
				// kept.
				try
				{
					fileData.ExtraData = ((Newtonsoft.Json.Linq.JObject)fileData.ExtraData).ToObject(this.extraDataType);
				}
				catch (Exception ex)
				{
					Log2.LogException(ex, null);
				}
			}
			
			countryCode = fileData.GetCountryCode();
			// A check returns only the country code: no User is built and nothing is written, even
			// when a fresh record was just created.
			if (checkOnly)
			{
				return true;
			}

			user = new User(this.game, this.splash, this, fileData.GetName(), fileData.GetDisplayName(), fileData.GetCountryCode(), fileData.RunCounter, fileData.ExtraData);
			// The constructor drew a random id; LoadFrom with includeNames false then copies the
			// file's versions, counter, extra data and id over it.
			user.LoadFrom(fileData, false);

			// The immediate write-back is what puts a newly created record on disk.
			// updateGameVersion false keeps the game version read from the file.
			if (!this.SaveUser(user, false, false))
			{
				user = null;
				return false;
			}

			return true;
		}

		public bool SaveUser(User user, bool updateGameVersion, bool isNew)
		{
			if (user == null)
			{
				Log2.Error("No user.");
				return false;
			}
			
			if (!user.IsLoaded)
			{
				Log2.Error("User is not loaded.");
				return false;
			}
			
			bool tooLong;
			// With maxLength 20, names of up to 19 characters pass. The canvas is used to check
			// that the font has every letter.
			bool nameOk = UserManager.IsValidUserName(user.GetName(), 20, this.game.Canvas, out tooLong, false);
			if (!nameOk)
			{
				Log2.Error("User name is not ok (tl: " + tooLong + ").");
				return false;
			}
			
			// create is true, so the Users folder is created if it is missing.
			string path = this.GetUserFilePath(user.GetName(), null, true, false);
			if (path == null)
			{
				Log2.Error("Could not get file name for user " + user.GetName() + ".");
				return false;
			}

			if (updateGameVersion)
			{
				user.gameVersion = this.splash.Scale;
			}

			user.fileVersion = this.fileVersion;
			// The 16-bit id is widened into the record's 32-bit field.
			UserFileData fileData = new UserFileData
			{
				FileVersion = user.fileVersion,
				GameVersion = user.gameVersion,
				UserIdLarge = user.GetUserIdSmall(),
				RunCounter = user.RunCounter
			};
			
			fileData.SetName(user.GetName());
			fileData.SetDisplayName(user.GetDisplayName(false));
			fileData.SetCountryCode(user.CountryCode);
			fileData.ExtraData = user.ExtraData;
			

			bool saved = true;
			if (this.encryptionMode > 0)
			{
				if (!this.encryptor.SaveObjectWithName<UserFileData>(null, path, fileData))
				{
					saved = false;
				}
			}
			else if (!DataFile.WriteJson<UserFileData>(null, path, fileData))
			{
				saved = false;
			}
			
			if (!saved)
			{
				// A failed write removes the file at this path, including any earlier save of the
				// same user.
				DataFile.DeleteFile(path, true);
				
				return false;
			}
			
			return true;
		}

		public string GetUserFilePath(string name, string extension = null, bool create = false, bool unused = false)
		{
			if (name == null || StringExtensions.IsNullOrEmpty(name))
			{
				Log2.Error("No name");
				return null;
			}

			// Names over 20 characters get no path, so every caller fails for them.
			if (StringExtensions.IsNullOrEmpty(name) || name.Length > 20)
			{
				Log2.Error("Invlalid name parameter");
				return null;
			}

			// An extension without a dot gets one: "usr" becomes ".usr".
			if (StringExtensions.IsNotNullOrEmpty(extension) && !extension.StartsWith("."))
			{
				extension = "." + extension;
			}
			
			if (StringExtensions.IsNotNullOrEmpty(extension))
			{
				// For example, "Ann" with "usr" gives "<Users folder>/Ann.usr", and with no
				// extension gives "<Users folder>/Ann.usn".
				return this.GetUsersFolder(create, unused) + "/" + name + extension;
			}
			
			return this.GetUsersFolder(create, unused) + "/" + name + UserManager.UserFileExtension;
		}

		private string GetUsersFolder(bool create, bool unused = false)
		{
			return this.game.GetAppDataSubFolder("Users", create);
		}

		public bool DeleteUser(string name, bool reset)
		{
			if (StringExtensions.IsNullOrEmpty(name))
			{
				Log2.Error("No name");
				return false;
			}

			string path = this.GetUserFilePath(name, null, false, false);
			
			if (StringExtensions.IsNullOrEmpty(path))
			{
				return false;
			}

			// A missing file returns false before anything is deleted, and the removal callback is
			// not raised.
			if (!DataFile.FileExists(DefaultFileSuffix, path, false))
			{
				Log2.Error("User <" + name + "> does not exist.");
				return false;
			}

			// On a simulated platform, a reset deletes the file through the suffix overload, and a
			// full delete calls ReplaceFile instead.
			if (PlatformDetector.IsSimulated())
			{
				if (reset)
				{
					Log2.Info("Reseting clould user: " + name);
					DataFile.DeleteFile(DefaultFileSuffix, path, true);
				}
				else
				{
					Log2.Info("Deleting cloud user: " + name);
					DataFile.ReplaceFile(DefaultFileSuffix, path, true);
				}
			}
			else if (reset)
			{
				Log2.Info("Reseting user: " + name);
				DataFile.DeleteFile(path, true);
			}
			else
			{
				Log2.Info("Deleting user: " + name);
				string folder = this.GetUsersFolder(false, false);

				if (StringExtensions.IsNullOrEmpty(folder))
				{
					return false;
				}
				
				DirectoryLister lister = new DirectoryLister();
				bool opened = lister.OpenDir2(folder, null, true);
				if (!opened)
				{
					return false;
				}
				if (!lister.PrepareToGetFilenames())
				{
					lister.CloseDir();
					return false;
				}
				
				int length = name.Length;
				// The scan stops at the first null or empty file name.
				for (string fileName = lister.GetNextFilename(); fileName != null && StringExtensions.IsNotNullOrEmpty(fileName); fileName = lister.GetNextFilename())
				{
					// For "Ann", both "Ann.usn" and "Ann.usr" are deleted. "Anna.usn" is kept
					// because its fourth character is 'a', not '.', and a file named exactly "Ann"
					// fails the length test.
					if (fileName.Length > length)
					{
						if (StringExtensions.EqualsNullSafe(fileName.Substring(0, length), name.Substring(0, length)))
						{
							if (fileName[length] == '.')
							{
								DataFile.DeleteFile(folder + "/" + fileName, true);
							}
						}
					}
				}
				
				lister.EndGetFilenames();
				lister.CloseDir();
			}

			// The callback runs after any of the three deletion paths, but never after an early
			// failure.
			if (this.userRemoved != null)
			{
				this.userRemoved(name, reset);
			}

			return true;
		}

		public void SetCreateMissingFiles(bool create = true)
		{
			this.createMissingFiles = create;
		}
		
		public static bool IsValidUserName(string name, int maxLength, TextRenderer renderer, out bool tooLong, bool allowTrailing = false)
		{
			tooLong = false;

			if (name == null)
			{
				return false;
			}

			int length = name.Length;

			// An empty name is accepted only when allowTrailing is true.
			if (length == 0)
			{
				if (allowTrailing)
				{
					return true;
				}
				return false;
			}

			// tooLong is set only here, and only when the length reaches maxLength.
			if (length >= maxLength)
			{
				tooLong = true;
				return false;
			}

			// char.IsLetterOrDigit also accepts non-Latin letters; whether the font can draw them
			// is checked at the end.
			for (int i = 0; i < length; i++)
			{
				if (!char.IsLetterOrDigit(name[i])
				    && name[i] != ' '
				    && name[i] != '-')
				{
					return false;
				}
			}

			if (name[0] == ' '
			    || name[0] == '-')
			{
				return false;
			}

			// allowTrailing lets a name end in a space or hyphen, but it may still not start with
			// one.
			if (!allowTrailing)
			{
				if (name[length - 1] == ' '
				    || name[length - 1] == '-')
				{
					return false;
				}
			}

			if (length >= 2)
			{
				// Two separators in a row fail, so both "Jo--Ann" and "Jo -Ann" are rejected.
				for (int j = 0; j < length - 1; j++)
				{
					if (name[j] == ' ' || name[j] == '-')
					{
						if (name[j + 1] == ' ' || name[j + 1] == '-')
						{
							return false;
						}
					}
				}
			}

			string[] blockedWords = new string[]
			{
				"northwind",
				"north wind",
				"nwwatch",
				"nw watch",
				"unset",
				"unselected",
				"not selected",
				"fuck",
				"shit",
				"cunt",
				"whore",
				"bastard",
				"fart"
			};

			for (int k = 0; k < 13; k++)
			{
				// The match is a case-insensitive substring test, so a listed word also rejects
				// any longer word or name that contains it.
				if (name.IndexOf(blockedWords[k], StringComparison.OrdinalIgnoreCase) >= 0)
				{
					return false;
				}
			}

			int spaces = 0;
			for (int l = 0; l < length; l++)
			{
				if (name[l] == ' ')
				{
					spaces++;
				}
			}

			// At most two spaces and two hyphens are allowed, so "Jo-Ann Mc-Lee Bo" passes with 2
			// of each.
			if (spaces > 2)
			{
				return false;
			}

			int dashes = 0;
			for (int m = 0; m < length; m++)
			{
				if (name[m] == '-')
				{
					dashes++;
				}
			}

			if (dashes > 2)
			{
				return false;
			}
			
			// The glyph check runs only when a renderer and its font both exist; otherwise it is
			// skipped.
			if (renderer != null && renderer.GetSpriteFont(true) != null && renderer.HasMissingCharacters(name))
			{
				Log2.DebugMessage("Letter not supported in name: " + name);
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// The record written to and read from each user file; its public fields are the stored
		/// values.
		/// </summary>
		[ObfuscationAttribute(ApplyToMembers = false)]
		internal class UserFileData
		{
			[Obfuscation]
			public float FileVersion;
			[Obfuscation]
			public float GameVersion;
			[Obfuscation]
			public uint UserIdLarge;
			[Obfuscation]
			public uint RunCounter;
			[Obfuscation]
			public string Name;
			[Obfuscation]
			public string DisplayName;
			[Obfuscation]
			public string CountryCode;
			[Obfuscation]
			public object ExtraData;

			public string GetName()
			{
				return this.Name;
			}

			public void SetName(string value)
			{
				// A null or empty name is reported but still stored.
				if (StringExtensions.IsNullOrEmpty(value))
				{
					Log2.ReportIncorrectParameters(null);
					this.Name = value;
					return;
				}

				// Names longer than 20 characters are logged and cut, so a 25-character name keeps
				// its first 20.
				if (value.Length > 20)
				{
					Log2.Error("Name too long");
					this.Name = value.Substring(0, 20);
					return;
				}

				this.Name = value;
			}

			public string GetDisplayName()
			{
				return this.DisplayName;
			}

			public void SetDisplayName(string value)
			{
				// An empty display name is stored without any report, unlike an empty name or
				// country code.
				if (StringExtensions.IsNullOrEmpty(value))
				{
					this.DisplayName = value;
					return;
				}

				if (value.Length > 20)
				{
					Log2.Error("DisplayName too long");
					this.DisplayName = value.Substring(0, 20);
					return;
				}

				this.DisplayName = value;
			}

			public string GetCountryCode()
			{
				return this.CountryCode;
			}

			public void SetCountryCode(string value)
			{
				if (StringExtensions.IsNullOrEmpty(value))
				{
					Log2.ReportIncorrectParameters(null);
					this.CountryCode = value;
					return;
				}

				// Codes longer than 3 characters are logged and cut, so "ABCD" becomes "ABC".
				if (value.Length > 3)
				{
					Log2.Error("CountryCode too long");
					this.CountryCode = value.Substring(0, 3);
					return;
				}

				this.CountryCode = value;
			}
		}
	}
}
