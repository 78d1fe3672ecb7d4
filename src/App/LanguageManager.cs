/*
 * Loads localized texts from per-language .txt files and serves them by token name or index.
 * Initialize lists a directory's language files, reads each file's Language= and FlagCountryCode=
 * header lines and picks a current language. RegisterTextDirectory adds more directories whose
 * same-named files are merged in. ActivateCurrentLanguage then loads the full token table. The
 * state field sets the required call order: 0 before setup, 1 while directories may be added, 2
 * once full loads are allowed. Table 0 holds the current language, and table 1 lazily holds
 * language index 0 for fallback lookups.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Hud;

namespace App
{
	public static class LanguageManager
	{
		/// <summary>
		/// Default directories for the shared texts and the card texts, both under the platform
		/// assets folder; they are used by InitializeCommonTexts, LoadCommonTexts and
		/// LoadCardsTexts.
		/// </summary>
		private static readonly string commonTextsPath = string.Concat(PlatformDetector.AssetsFolder, "/Common/CommonTexts");
		private static readonly string cardsTextsPath = string.Concat(PlatformDetector.AssetsFolder, "/Common/CardsTexts");
		/// <summary>
		/// Stripped from the end of header values, so a CRLF ending or trailing whitespace does not
		/// end up in the display name or flag code.
		/// </summary>
		private static readonly char[] lineEndChars = new char[] { '\r', '\n', ' ', '\t' };

		private static LanguageChangedHandler languageChanged = null;
		/// <summary>
		/// Setup phase: 0 before Initialize or after ClearAll, 1 after Initialize (extra text
		/// directories may still be registered), 2 after ActivateCurrentLanguage (full token loads
		/// allowed).
		/// </summary>
		private static sbyte state = 0;
		private static bool onlyEnglish = false;
		/// <summary>
		/// Index into languages. It is -1 during Initialize's scan, and UpdateLanguageType and
		/// ValidateCurrentLanguage reset it to 0 when it is out of range.
		/// </summary>
		private static int currentLanguage = 0;
		/// <summary>
		/// Enum form of the current language. UpdateLanguageType derives it from the id, and the
		/// IsEnglish-style checks and the fallback rule read it.
		/// </summary>
		private static Language currentLanguageType = Language.English;
		private static List<LanguageInfo> languages = new List<LanguageInfo>();
		/// <summary>
		/// Directories searched for each language file, in registration order. Entry 0 is the
		/// Initialize directory and is also the one AddToken writes to.
		/// </summary>
		private static List<LanguagePath> textPaths = new List<LanguagePath>();
		/// <summary>
		/// Index 0 holds the current language's tokens. Index 1 caches language index 0's tokens
		/// for fallback and stays empty until first needed.
		/// </summary>
		private static List<Token>[] tokens = new List<Token>[] { new List<Token>(), new List<Token>() };
		/// <summary>
		/// Selects which table loads and lookups use. LookupTokenIndex sets it to 1 briefly and
		/// restores 0 before returning.
		/// </summary>
		private static sbyte tokenSet = 0;

		/// <summary>
		/// Adds a handler with a compare-and-swap loop. If another thread replaced the delegate
		/// between the read and the swap, CompareExchange returns that newer value and the combine
		/// is retried on it, so a concurrent registration is not lost.
		/// </summary>
		public static void AddLanguageChangedHandler(LanguageChangedHandler handler)
		{
			LanguageChangedHandler current = languageChanged;
			LanguageChangedHandler previous;
			do
			{
				previous = current;
				LanguageChangedHandler combined = (LanguageChangedHandler)Delegate.Combine(previous, handler);
				current = Interlocked.CompareExchange(ref languageChanged, combined, previous);
			}
			while (current != previous);
		}

		/// <summary>
		/// Same compare-and-swap loop with Delegate.Remove; removing a handler that is not
		/// registered leaves the delegate unchanged.
		/// </summary>
		public static void RemoveLanguageChangedHandler(LanguageChangedHandler handler)
		{
			LanguageChangedHandler current = languageChanged;
			LanguageChangedHandler previous;
			do
			{
				previous = current;
				LanguageChangedHandler remaining = (LanguageChangedHandler)Delegate.Remove(previous, handler);
				current = Interlocked.CompareExchange(ref languageChanged, remaining, previous);
			}
			while (current != previous);
		}

		/// <summary>
		/// Returns false after ClearAll when the directory is missing or unreadable, or holds no
		/// language file. Calling it again while set up logs AlreadySetup and rebuilds the lists.
		/// </summary>
		public static bool Initialize(string directory, string defaultLanguage = "English", bool englishOnly = false)
		{
			if (state != 0)
			{
				Log2.ReportCode(Log2.ErrorCode.AlreadySetup);
				state = 0;
			}

			onlyEnglish = englishOnly;
			// -1 means no default found yet, so the check after the scan can fall back to index 0.
			currentLanguage = -1;
			languages.Clear();
			textPaths.Clear();

			if (!DataFile.DirectoryExists(directory, false))
			{
				Log2.Error("Languages directory does not exist: " + directory);
				ClearAll();
				return false;
			}

			DirectoryLister lister = new DirectoryLister();
			if (!lister.OpenDir2(directory, new DirectoryLister.EntryFilter(IsLanguageFile), true))
			{
				Log2.Error("dirList.OpenDir() failed");
				ClearAll();
				return false;
			}

			if (!lister.PrepareToGetFilenames())
			{
				ClearAll();
				return false;
			}

			string fileName = null;
			do
			{
				fileName = lister.GetNextFilename();
				// An empty name ends the listing. With englishOnly set, every file except
				// English.txt is skipped.
				if (StringExtensions.IsNotNullOrEmpty(fileName) && (!englishOnly || StringExtensions.EqualsNullSafe(fileName, "English.txt")))
				{
					LanguageInfo info = new LanguageInfo();
					// The id is the file name minus the four-character ".txt" that IsLanguageFile
					// requires, e.g. "German.txt" gives "German".
					info.SetId(fileName.Substring(0, fileName.Length - 4));
					// languages.Count before Add is the index the new entry will get. With an
					// empty defaultLanguage, the English file becomes current instead.
					if (StringExtensions.IsNotNullOrEmpty(defaultLanguage) && StringExtensions.EqualsNullSafe(info.GetId(), defaultLanguage))
					{
						currentLanguage = languages.Count;
					}
					else if (!StringExtensions.IsNotNullOrEmpty(defaultLanguage) && StringExtensions.EqualsNullSafe(info.GetId(), "English"))
					{
						currentLanguage = languages.Count;
					}

					languages.Add(info);
				}
			}
			while (StringExtensions.IsNotNullOrEmpty(fileName));

			lister.EndGetFilenames();
			lister.CloseDir();

			if (languages.Count == 0)
			{
				Log2.Error("No language files found in directory: " + directory);
				ClearAll();
				return false;
			}

			// Neither the requested default nor, for an empty default, English was found, so the
			// first listed file is used.
			if (currentLanguage < 0)
			{
				if (StringExtensions.IsNotNullOrEmpty(defaultLanguage))
				{
					Log2.Error("Could not find default language <" + defaultLanguage + "> - using language 0 <" + languages[0].GetId() + ">");
				}
				else
				{
					Log2.Error("Could not find default language - using language 0 <" + languages[0].GetId() + ">");
				}

				currentLanguage = 0;
			}

			// The scanned directory becomes text path 0; LoadLanguage needs at least one path even
			// to read headers.
			if (!AddTextPath(directory))
			{
				ClearAll();
				return false;
			}

			// Only headers are read here. A file lacking either header line is logged but keeps
			// its entry, with that field left null. Each call also empties the active token table.
			for (int i = 0; i < languages.Count; i++)
			{
				if (!LoadLanguage(i, true))
				{
					Log2.Error("Failed to get language name <" + languages[i].GetId() + ">");
				}
			}

			// Tokens are not loaded yet; state 1 lets RegisterTextDirectory add paths before
			// ActivateCurrentLanguage.
			UpdateLanguageType();
			state = 1;
			return true;
		}

		/// <summary>
		/// The common texts folder becomes path 0 here, so a later LoadCommonTexts is refused as a
		/// duplicate path.
		/// </summary>
		public static bool InitializeCommonTexts(string defaultLanguage = "English", bool englishOnly = false)
		{
			return Initialize(commonTextsPath, defaultLanguage, englishOnly);
		}

		/// <summary>
		/// Appends a directory only if it exists and is not already registered; returns false
		/// otherwise.
		/// </summary>
		private static bool AddTextPath(string directory)
		{
			if (!DataFile.DirectoryExists(directory, false))
			{
				Log2.Error("Languages directory does not exist: " + directory);
				return false;
			}

			for (int i = 0; i < textPaths.Count; i++)
			{
				if (StringExtensions.EqualsNullSafe(textPaths[i].GetPath(), directory))
				{
					Log2.Error("Path already present:" + directory);
					return false;
				}
			}

			LanguagePath path = new LanguagePath();
			if (!path.SetPath(directory))
			{
				return false;
			}

			textPaths.Add(path);
			return true;
		}

		public static bool LoadCommonTexts()
		{
			return RegisterTextDirectory(commonTextsPath);
		}

		public static bool LoadCardsTexts()
		{
			return RegisterTextDirectory(cardsTextsPath);
		}

		/// <summary>
		/// Accepted only in state 1, after Initialize and before ActivateCurrentLanguage. Files in
		/// this directory are merged into every later load of the same language.
		/// </summary>
		public static bool RegisterTextDirectory(string directory)
		{
			if (state != 1)
			{
				Log2.ReportNotSetup(null);
				return false;
			}

			if (!AddTextPath(directory))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Moves to state 2 and loads every text path for the current language.
		/// ValidateCurrentLanguage returns the index, or 0 on error, so HandleNonDefaultLanguage
		/// runs for any language other than index 0. Subscribers are notified whatever LoadLanguage
		/// returned.
		/// </summary>
		public static void ActivateCurrentLanguage()
		{
			if (state != 1)
			{
				Log2.ReportNotSetup(null);
				return;
			}

			state = 2;
			LoadLanguage(currentLanguage, false);
			if (ValidateCurrentLanguage() > 0)
			{
				HandleNonDefaultLanguage();
			}

			languageChanged?.Invoke(GetCurrentFlagCode());
		}

		/// <summary>
		/// With allowAny set, a non-empty name is returned unchanged. Otherwise every value other
		/// than exactly "English" becomes "English". Null returns null, and an empty string returns
		/// "English", with a warning if report is set.
		/// </summary>
		public static string NormalizeLanguageName(string name, bool allowAny, bool report)
		{
			if (name == null)
			{
				if (report)
				{
					Log2.ReportCode(Log2.ErrorCode.IncorrectParameters);
				}

				return null;
			}

			if (StringExtensions.IsNotNullOrEmpty(name) & allowAny)
			{
				return name;
			}

			if (StringExtensions.IsNullOrEmpty(name) & report)
			{
				Log2.NoteCategory(Log2.LogCategory.Warning, "String is empty.");
			}

			if (name.Equals("English"))
			{
				return name;
			}

			return "English";
		}

		/// <summary>
		/// Accepts names longer than four characters that end in ".txt", so "a.txt" passes and a
		/// bare ".txt" does not. type and path are not consulted.
		/// </summary>
		private static bool IsLanguageFile(int type, string name, string path)
		{
			int length = name.Length;
			if (length <= 4)
			{
				return false;
			}

			if (!StringExtensions.EqualsNullSafe(name.Substring(length - 4), ".txt"))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Maps the current id to the enum by case-insensitive name. With no languages, a bad
		/// index, an empty id or an unknown name, it logs an error and uses English; a bad index is
		/// also reset to 0.
		/// </summary>
		private static void UpdateLanguageType()
		{
			if (languages.Count == 0)
			{
				Log2.Error("No languages");
				currentLanguageType = Language.English;
				return;
			}

			if (currentLanguage < 0 || currentLanguage >= languages.Count)
			{
				Log2.Error("Bad cur lang value " + currentLanguage.ToString() + " (" + languages.Count.ToString() + ")");
				currentLanguage = 0;
				currentLanguageType = Language.English;
				return;
			}

			string name = languages[currentLanguage].GetId();
			if (StringExtensions.IsNullOrEmpty(name))
			{
				Log2.Error("No lang name in english.");
				currentLanguageType = Language.English;
				return;
			}

			if (StringExtensions.EqualsOrdinalIgnoreCase(name, "english"))
			{
				currentLanguageType = Language.English;
				return;
			}

			if (StringExtensions.EqualsOrdinalIgnoreCase(name, "german"))
			{
				currentLanguageType = Language.German;
				return;
			}

			if (StringExtensions.EqualsOrdinalIgnoreCase(name, "spanish"))
			{
				currentLanguageType = Language.Spanish;
				return;
			}

			if (StringExtensions.EqualsOrdinalIgnoreCase(name, "portuguese"))
			{
				currentLanguageType = Language.Portuguese;
				return;
			}

			if (StringExtensions.EqualsOrdinalIgnoreCase(name, "french"))
			{
				currentLanguageType = Language.French;
				return;
			}

			if (StringExtensions.EqualsOrdinalIgnoreCase(name, "italian"))
			{
				currentLanguageType = Language.Italian;
				return;
			}

			if (StringExtensions.EqualsOrdinalIgnoreCase(name, "japanese"))
			{
				currentLanguageType = Language.Japanese;
				return;
			}

			if (StringExtensions.EqualsOrdinalIgnoreCase(name, "korean"))
			{
				currentLanguageType = Language.Korean;
				return;
			}

			Log2.Error("Language not fully supported: " + name);
			currentLanguageType = Language.English;
		}

		public static bool IsEnglish()
		{
			return currentLanguageType == Language.English;
		}

		public static bool IsGerman()
		{
			return currentLanguageType == Language.German;
		}

		public static bool IsSpanish()
		{
			return currentLanguageType == Language.Spanish;
		}

		public static bool IsPortuguese()
		{
			return currentLanguageType == Language.Portuguese;
		}

		public static bool IsFrench()
		{
			return currentLanguageType == Language.French;
		}

		public static bool IsItalian()
		{
			return currentLanguageType == Language.Italian;
		}

		public static bool IsJapanese()
		{
			return currentLanguageType == Language.Japanese;
		}

		public static bool IsKorean()
		{
			return currentLanguageType == Language.Korean;
		}

		/// <summary>
		/// Empties the active table, then parses the language's file in each text path in order and
		/// appends the results. Header mode only fills LanguageInfo and works in any state, while a
		/// full load needs state 2. A name defined in several files keeps every copy, and lookups
		/// find the first. The first failing file stops the loop, and tokens from earlier paths
		/// stay.
		/// </summary>
		private static bool LoadLanguage(int index, bool headerOnly)
		{
			if (!headerOnly && state != 2)
			{
				Log2.ReportNotSetup(null);
				return false;
			}

			if (textPaths.Count < 1)
			{
				Log2.ReportNotSetup(null);
				return false;
			}

			if (index < 0 || index >= languages.Count)
			{
				Log2.ReportCode(Log2.ErrorCode.InternalError);
				return false;
			}

			ClearTokens(null);
			for (int i = 0; i < textPaths.Count; i++)
			{
				string directory = textPaths[i].GetPath();
				string id = languages[index].GetId();
				// A null or empty path or id skips that path instead of failing the load.
				if (StringExtensions.IsNotNullOrEmpty(directory) && StringExtensions.IsNotNullOrEmpty(id) && !ParseLanguageFile(directory + "/" + id + ".txt", index, headerOnly))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns -1 for empty lines, ';' comments, '[' section lines and lines without '=';
		/// otherwise the first '=' position. Callers skip results &lt;= 0, so a line starting with
		/// '=' is ignored too.
		/// </summary>
		private static int FindSeparator(string line)
		{
			if (line.Length == 0 || line[0] == ';' || line[0] == '[')
			{
				return -1;
			}

			return line.IndexOf('=');
		}

		/// <summary>
		/// Header mode stops once both header lines are seen and fails if either is missing. Full
		/// mode turns each "name=value" line into a Token whose value is split into sub-texts on
		/// single '#' characters.
		/// </summary>
		private static bool ParseLanguageFile(string path, int languageIndex, bool headerOnly)
		{
			DataFile file = new DataFile();
			if (!file.OpenForTextRead(path, true))
			{
				Log2.Error("Could not open file: " + path);
				return false;
			}

			string line = null;
			if (headerOnly)
			{
				bool hasName = false;
				bool hasFlag = false;
				while ((line = file.ReadLine2()) != null)
				{
					int separator = FindSeparator(line);
					if (separator <= 0)
					{
						continue;
					}

					// Both tests run on every line; the value is everything after the first '='.
					if (line.StartsWith("Language="))
					{
						languages[languageIndex].SetDisplayName(line.Substring(separator + 1).TrimEnd(lineEndChars));
						hasName = true;
					}

					if (line.StartsWith("FlagCountryCode="))
					{
						languages[languageIndex].SetFlagCountryCode(line.Substring(separator + 1).TrimEnd(lineEndChars));
						hasFlag = true;
					}

					if (hasName && hasFlag)
					{
						file.Close();
						return true;
					}
				}

				if (!hasName)
				{
					Log2.Error("Could not get language name.");
				}

				if (!hasFlag)
				{
					Log2.Error("No FlagCountryCode entry.");
				}

				file.Close();
				return false;
			}

			while ((line = file.ReadLine2()) != null)
			{
				int separator = FindSeparator(line);
				if (separator <= 0)
				{
					continue;
				}

				int length = line.Length;
				Token token = new Token();
				// The name is the text before '=' with spaces trimmed, e.g. "Greeting = Hi" gives
				// "Greeting".
				token.SetName(line.Substring(0, separator).Trim(' '));
				token.subTexts.Clear();

				int start = separator + 1;
				// i runs one past the last character so the final segment is flushed at i ==
				// length. Example: "Greeting = Hi#Bye" splits at the '#' (index 13) into " Hi" and
				// "Bye", which are trimmed to "Hi" and "Bye".
				for (int i = separator + 1; i <= length; i++)
				{
					// A '#' splits only when neither neighbour is '#'. "a##b" therefore stays one
					// segment, which becomes "a#b" below.
					bool isSplit = i == length || (line[i] == '#' && (i == length - 1 || line[i + 1] != '#') && (i == 0 || line[i - 1] != '#'));
					if (!isSplit)
					{
						continue;
					}

					// The characters from start up to, but not including, i.
					string segment = line.Substring(0, i).Substring(start);
					string text = "";
					// The two-character escape backslash-n becomes a real newline; other
					// backslashes are copied unchanged.
					if (segment.Contains("\\n"))
					{
						for (int k = 0; k < segment.Length; k++)
						{
							if (segment[k] == '\\' && k + 1 < segment.Length && segment[k + 1] == 'n')
							{
								text += "\n";
								k++;
							}
							else
							{
								text += segment[k].ToString();
							}
						}
					}
					else
					{
						text = segment;
					}

					start = i + 1;
					// Only the first "##" in a segment is collapsed to one '#'. start stays just
					// past the split, since the segment already held both characters.
					int doubleHash = text.IndexOf("##");
					if (doubleHash >= 0)
					{
						text = text.Substring(0, doubleHash) + text.Substring(doubleHash + 1);
					}

					// A segment whose text SetText rejects still gets a SubText with null text.
					// This keeps each sub-text index in step with the segment's position in the
					// line.
					SubText subText = new SubText();
					subText.SetText(new LocalizedText(text.Trim(' ')));
					token.subTexts.Add(subText);
				}

				// Goes into the table tokenSet selects; this is how the fallback load fills table
				// 1.
				tokens[tokenSet].Add(token);
			}

			file.Close();
			return true;
		}

		public static bool HasLanguages()
		{
			if (languages.Count >= 1)
			{
				return true;
			}

			return false;
		}

		public static int GetLanguageCount()
		{
			return languages.Count;
		}

		public static string GetLanguageId(int index)
		{
			if (index < 0 || index >= languages.Count)
			{
				return null;
			}

			return languages[index].GetId();
		}

		public static string GetLanguageDisplayName(int index)
		{
			if (index < 0 || index >= languages.Count)
			{
				return null;
			}

			return languages[index].GetDisplayName();
		}

		public static string GetLanguageFlagCode(int index)
		{
			if (index < 0 || index >= languages.Count)
			{
				return null;
			}

			return languages[index].GetFlagCountryCode();
		}

		/// <summary>
		/// UK counts as Latin, and JP, KP, KR and CN do not. Any other code counts as Latin,
		/// including the null flag code of an out-of-range index.
		/// </summary>
		public static bool UsesLatinAlphabet(int index)
		{
			string flagCode = GetLanguageFlagCode(index);
			if (StringExtensions.EqualsNullSafe(flagCode, "UK"))
			{
				return true;
			}

			if (StringExtensions.EqualsNullSafe(flagCode, "JP"))
			{
				return false;
			}

			if (StringExtensions.EqualsNullSafe(flagCode, "KP"))
			{
				return false;
			}

			if (StringExtensions.EqualsNullSafe(flagCode, "KR"))
			{
				return false;
			}

			if (StringExtensions.EqualsNullSafe(flagCode, "CN"))
			{
				return false;
			}

			return true;
		}

		public static string GetCurrentLanguageId()
		{
			if (currentLanguage < 0 || currentLanguage >= languages.Count)
			{
				return null;
			}

			return languages[currentLanguage].GetId();
		}

		public static string GetCurrentLanguageDisplayName()
		{
			if (currentLanguage < 0 || currentLanguage >= languages.Count)
			{
				return null;
			}

			return languages[currentLanguage].GetDisplayName();
		}

		/// <summary>
		/// Returns an empty string, not null, when no valid language is selected; this is the value
		/// sent to languageChanged.
		/// </summary>
		public static string GetCurrentFlagCode()
		{
			if (currentLanguage < 0 || currentLanguage >= languages.Count)
			{
				return "";
			}

			return languages[currentLanguage].GetFlagCountryCode();
		}

		public static bool CurrentUsesLatinAlphabet()
		{
			return UsesLatinAlphabet(currentLanguage);
		}

		/// <summary>
		/// Returns the current index. If the index is out of range, it resets it, refreshes the
		/// type and returns 0. With no languages it returns 0 and changes nothing. A result of 0
		/// therefore covers both index 0 and every error case.
		/// </summary>
		public static int ValidateCurrentLanguage()
		{
			if (languages.Count < 1)
			{
				Log2.ReportNotSetup(null);
				return 0;
			}

			if (currentLanguage < 0 || currentLanguage >= languages.Count)
			{
				Log2.Error("Bad cur lang: " + currentLanguage.ToString());
				currentLanguage = 0;
				UpdateLanguageType();
				return 0;
			}

			return currentLanguage;
		}

		/// <summary>
		/// Ids match case-insensitively. Choosing the current language returns true without
		/// reloading or notifying. The index and type change before the load, so if the load fails
		/// (e.g. before state 2), the method returns false, keeps the new selection and raises no
		/// event. Table 1 is kept because it holds language 0.
		/// </summary>
		public static bool SelectLanguageByName(string name)
		{
			if (languages.Count < 1)
			{
				return false;
			}

			for (int i = 0; i < languages.Count; i++)
			{
				if (StringExtensions.EqualsOrdinalIgnoreCase(name, languages[i].GetId()))
				{
					if (currentLanguage == i)
					{
						return true;
					}

					ClearTokens(null);
					currentLanguage = i;
					UpdateLanguageType();
					if (!LoadLanguage(currentLanguage, false))
					{
						return false;
					}

					languageChanged?.Invoke(GetCurrentFlagCode());
					return true;
				}
			}

			Log2.Error("Language does not exist: " + name);
			return false;
		}

		/// <summary>
		/// Same as SelectLanguageByName but by index; an out-of-range index is rejected before
		/// anything changes.
		/// </summary>
		public static bool SelectLanguageByIndex(int index)
		{
			if (index < 0 || index >= languages.Count)
			{
				Log2.Error("Bad lang num: " + index.ToString());
				return false;
			}

			if (currentLanguage == index)
			{
				return true;
			}

			ClearTokens(null);
			currentLanguage = index;
			UpdateLanguageType();
			if (!LoadLanguage(currentLanguage, false))
			{
				return false;
			}

			languageChanged?.Invoke(GetCurrentFlagCode());
			return true;
		}

		/// <summary>
		/// Suggests a language name for a country code from fixed lists. The only check against
		/// loaded languages is that at least one exists. Codes in no list, such as FR, return null
		/// with a warning.
		/// </summary>
		public static string GetLanguageForCountryCode(string countryCode)
		{
			if (StringExtensions.IsNullOrEmpty(countryCode))
			{
				Log2.ReportIncorrectParameters(null);
				return null;
			}

			if (languages.Count < 1)
			{
				return null;
			}

			foreach (string code in new string[] { "US", "GB", "UK", "IE", "CA", "AU", "NZ", "AG", "BS", "BZ", "DM", "GD", "GY", "JM", "KN", "LC", "VC", "TT" })
			{
				if (StringExtensions.EqualsNullSafe(countryCode, code))
				{
					return "English";
				}
			}

			foreach (string code in new string[] { "ES", "AR", "BO", "CL", "CO", "CR", "CU", "EC", "DO", "GT", "GQ", "HN", "MX", "NI", "PA", "PE", "PR", "PY", "SV", "UY", "VE" })
			{
				if (StringExtensions.EqualsNullSafe(countryCode, code))
				{
					return "Spanish";
				}
			}

			// GQ is also in the Spanish list, which is checked first, so GQ gives "Spanish".
			foreach (string code in new string[] { "BR", "MZ", "AO", "PT", "GW", "TL", "GQ", "MO", "CV", "ST" })
			{
				if (StringExtensions.EqualsNullSafe(countryCode, code))
				{
					return "Portuguese";
				}
			}

			foreach (string code in new string[] { "DE", "AT", "LI", "CH" })
			{
				if (StringExtensions.EqualsNullSafe(countryCode, code))
				{
					return "German";
				}
			}

			if (StringExtensions.EqualsNullSafe(countryCode, "JP"))
			{
				return "Japanese";
			}

			Log2.Warn("No language for country code: " + countryCode);
			return null;
		}

		/// <summary>
		/// No fallback: a token found only in language 0 reports false until a fallback lookup has
		/// copied it into table 0.
		/// </summary>
		public static bool HasToken(string token)
		{
			return HasTokenAt(token, 0);
		}

		/// <summary>
		/// Also false when the token exists but has no sub-text at subTextIndex.
		/// </summary>
		public static bool HasTokenAt(string token, int subTextIndex)
		{
			if (languages.Count < 1)
			{
				return false;
			}

			if (LookupTokenIndex(token, subTextIndex, false) >= 0)
			{
				return true;
			}

			return false;
		}

		public static LocalizedText GetText(string token)
		{
			return GetSubText(token, 0);
		}

		public static LocalizedText FetchText(string token)
		{
			return GetText(token);
		}

		/// <summary>
		/// Uses fallback, so a token missing from the current language may be copied in from
		/// language 0. Returns null with an error when neither table has it.
		/// </summary>
		public static LocalizedText GetSubText(string token, int subTextIndex)
		{
			int index = LookupTokenIndex(token, subTextIndex, true);
			if (index < 0)
			{
				Log2.Error("Token not found: " + token + ":" + subTextIndex.ToString());
				return null;
			}

			return tokens[tokenSet][index].subTexts[subTextIndex].GetText();
		}

		public static LocalizedText FetchSubText(string token, int subTextIndex)
		{
			return GetSubText(token, subTextIndex);
		}

		/// <summary>
		/// Returns a new LocalizedText of defaultText when no languages exist or the token is
		/// missing. Fallback is off by default here, unlike GetSubText.
		/// </summary>
		public static LocalizedText GetTextOrDefault(string token, string defaultText, bool fallbackToEnglish = false)
		{
			if (!HasLanguages())
			{
				return new LocalizedText(defaultText);
			}

			int index = LookupTokenIndex(token, 0, fallbackToEnglish);
			if (index < 0)
			{
				return new LocalizedText(defaultText);
			}

			return tokens[tokenSet][index].subTexts[0].GetText();
		}

		/// <summary>
		/// A token with too few sub-texts also yields the default.
		/// </summary>
		public static LocalizedText GetSubTextOrDefault(string token, int subTextIndex, string defaultText, bool fallbackToEnglish = false)
		{
			if (!HasLanguages())
			{
				return new LocalizedText(defaultText);
			}

			int index = LookupTokenIndex(token, subTextIndex, fallbackToEnglish);
			if (index < 0)
			{
				return new LocalizedText(defaultText);
			}

			return tokens[tokenSet][index].subTexts[subTextIndex].GetText();
		}

		public static LocalizedText FetchTextOrDefault(string token, string defaultText, bool fallbackToEnglish = false)
		{
			return GetTextOrDefault(token, defaultText, fallbackToEnglish);
		}

		public static LocalizedText FetchSubTextOrDefault(string token, int subTextIndex, string defaultText, bool fallbackToEnglish = false)
		{
			return GetSubTextOrDefault(token, subTextIndex, defaultText, fallbackToEnglish);
		}

		public static LocalizedText GetTokenText(int tokenIndex)
		{
			return GetTokenSubText(tokenIndex, 0);
		}

		public static LocalizedText FetchTokenText(int tokenIndex)
		{
			return GetTokenText(tokenIndex);
		}

		/// <summary>
		/// Reads by position in the active table, with no name lookup and no fallback; either index
		/// out of range returns null.
		/// </summary>
		public static LocalizedText GetTokenSubText(int tokenIndex, int subTextIndex)
		{
			if (tokenIndex < 0 || tokenIndex >= tokens[tokenSet].Count)
			{
				Log2.Error("Token " + tokenIndex.ToString() + " does not exist");
				return null;
			}

			Token token = tokens[tokenSet][tokenIndex];
			if (subTextIndex < 0 || subTextIndex >= token.subTexts.Count)
			{
				Log2.Error("Sub text num " + subTextIndex.ToString() + " does not exist in token " + token.GetName());
				return null;
			}

			return token.subTexts[subTextIndex].GetText();
		}

		public static LocalizedText FetchTokenSubText(int tokenIndex, int subTextIndex)
		{
			return GetTokenSubText(tokenIndex, subTextIndex);
		}

		public static string FormatToken(string token, string arg1)
		{
			return FormatTokenWithArgs(token, arg1, null, null);
		}

		public static string FormatTokenWithTwoArgs(string token, string arg1, string arg2)
		{
			return FormatTokenWithArgs(token, arg1, arg2, null);
		}

		/// <summary>
		/// Replaces the first "%1", "%2" and "%3" with arg1, arg2 and arg3; the last two only when
		/// non-null. "%%" becomes "%", and repeated markers stay literal. Example: "Hi %1, %2%% and
		/// %1" with "Ann" and "50" gives "Hi Ann, 50% and %1". token and arg1 must be non-empty.
		/// </summary>
		public static string FormatTokenWithArgs(string token, string arg1, string arg2, string arg3)
		{
			if (StringExtensions.IsNullOrEmpty(token) || StringExtensions.IsNullOrEmpty(arg1))
			{
				Log2.ReportCode(Log2.ErrorCode.IncorrectParameters);
				return null;
			}

			LocalizedText text = GetText(token);
			if (LocalizedTextExtensions.IsBlank(text))
			{
				return null;
			}

			string source = text.GetKey();
			int length = source.Length;
			string result = "";
			bool usedFirst = false;
			bool usedSecond = false;
			bool usedThird = false;
			for (int i = 0; i < length; i++)
			{
				// The last character has no successor and is copied as it is, so a trailing lone
				// '%' remains.
				if (i < length - 1)
				{
					char current = source[i];
					char next = source[i + 1];
					if (!usedFirst && current == '%' && next == '1')
					{
						result += arg1;
						usedFirst = true;
						i++;
					}
					else if (arg2 != null && !usedSecond && current == '%' && next == '2')
					{
						result += arg2;
						usedSecond = true;
						i++;
					}
					else if (arg3 != null && !usedThird && current == '%' && next == '3')
					{
						result += arg3;
						usedThird = true;
						i++;
					}
					else if (current == '%' && next == '%')
					{
						result += current.ToString();
						i++;
					}
					else
					{
						result += current.ToString();
					}
				}
				else
				{
					result += source[i].ToString();
				}
			}

			return result;
		}

		public static int GetTokenCount()
		{
			return tokens[tokenSet].Count;
		}

		/// <summary>
		/// Returns "" rather than null when no language is selected or the index is out of range.
		/// </summary>
		public static string GetTokenName(int tokenIndex)
		{
			if (currentLanguage < 0 || currentLanguage >= languages.Count)
			{
				return "";
			}

			if (tokenIndex < 0 || tokenIndex >= tokens[tokenSet].Count)
			{
				return "";
			}

			return tokens[tokenSet][tokenIndex].GetName();
		}

		/// <summary>
		/// Returns the first sub-text's stored string. Returns null for invalid indices or when
		/// that sub-text holds no text.
		/// </summary>
		public static string GetTokenDefaultText(int tokenIndex)
		{
			if (currentLanguage < 0 || currentLanguage >= languages.Count)
			{
				return null;
			}

			if (tokenIndex < 0 || tokenIndex >= tokens[tokenSet].Count)
			{
				return null;
			}

			return tokens[tokenSet][tokenIndex].subTexts[0].GetText()?.GetKey();
		}

		public static int FindTokenIndex(string token, bool fallbackToEnglish = true)
		{
			return LookupTokenIndex(token, 0, fallbackToEnglish);
		}

		/// <summary>
		/// Linear, case-sensitive search of the active table that returns the first name match. A
		/// match with too few sub-texts fails at once, without searching further or falling back.
		/// </summary>
		public static int LookupTokenIndex(string token, int subTextIndex, bool fallbackToEnglish = true)
		{
			if (!HasLanguages())
			{
				Log2.ReportNotSetup(null);
				return -1;
			}

			if (StringExtensions.IsNullOrEmpty(token))
			{
				Log2.Error("Invalid token name");
				return -1;
			}

			List<Token> current = tokens[tokenSet];
			for (int i = 0; i < current.Count; i++)
			{
				if (token.Equals(current[i].GetName()))
				{
					if (subTextIndex < 0 || subTextIndex >= current[i].subTexts.Count)
					{
						Log2.Error("Invalid sub text num " + subTextIndex.ToString() + " for token " + token);
						return -1;
					}

					return i;
				}
			}

			if (!fallbackToEnglish)
			{
				return -1;
			}

			// Runs only from table 0, when the current type is not English and the current index
			// is not 0. Language index 0 serves as the English source.
			if (!IsEnglish() && tokenSet == 0 && currentLanguage > 0)
			{
				// On first use, language 0 is loaded into table 1 by switching tokenSet and
				// currentLanguage and then restoring them. LoadLanguage refuses before state 2, so
				// before activation table 1 stays empty and the next check fails.
				if (tokens[1].Count == 0)
				{
					Log2.Info("Loading english texts");
					tokenSet = 1;
					int selected = currentLanguage;
					currentLanguage = 0;
					LoadLanguage(currentLanguage, false);
					currentLanguage = selected;
					tokenSet = 0;
				}

				if (tokens[1].Count == 0)
				{
					Log2.Error("No english texts.");
					return -1;
				}

				// With tokenSet at 1 the recursive call skips this branch, so the recursion is one
				// level deep.
				tokenSet = 1;
				int englishIndex = LookupTokenIndex(token, subTextIndex, true);
				tokenSet = 0;
				if (englishIndex >= 0)
				{
					Token english = tokens[1][englishIndex];
					// The English token is copied into table 0 with new SubText wrappers around
					// the same LocalizedText objects. The copy's index is returned, and later
					// lookups find it directly.
					Token copy = new Token();
					copy.SetName(english.GetName());
					for (int i = 0; i < english.subTexts.Count; i++)
					{
						SubText subText = new SubText();
						subText.SetText(english.subTexts[i].GetText());
						copy.subTexts.Add(subText);
					}

					tokens[0].Add(copy);
					return tokens[0].Count - 1;
				}
			}

			Log2.Error("Token not found: " + token);
			return -1;
		}

		/// <summary>
		/// Searches the active table only, without fallback. subTextCount gets the token's sub-text
		/// count, or stays 0 on failure. GetTokenName yields "" when no language is valid, so
		/// nothing matches then.
		/// </summary>
		public static int FindTokenIndexWithCount(string token, out int subTextCount)
		{
			subTextCount = 0;
			if (StringExtensions.IsNullOrEmpty(token))
			{
				Log2.Error("Invalid token");
				return -1;
			}

			int count = tokens[tokenSet].Count;
			for (int i = 0; i < count; i++)
			{
				if (token.Equals(GetTokenName(i)))
				{
					subTextCount = tokens[tokenSet][i].subTexts.Count;
					return i;
				}
			}

			Log2.Error("Could not find token: " + token);
			return -1;
		}

		public static int GetTokenIndex(string token)
		{
			int subTextCount;
			return FindTokenIndexWithCount(token, out subTextCount);
		}

		/// <summary>
		/// Finds a token by its text, scanning from startIndex. The first pass uses EqualsText;
		/// unless exactOnly is set, a second pass uses MatchesText. Each candidate's text is
		/// fetched through its name, so with duplicate names the first such token's text is what
		/// gets compared.
		/// </summary>
		public static int FindTextIndex(string text, bool exactOnly, bool report = false, int startIndex = 0)
		{
			if (StringExtensions.IsNullOrEmpty(text))
			{
				Log2.ReportCode(Log2.ErrorCode.IncorrectParameters);
				return -1;
			}

			int count = GetTokenCount();
			for (int i = startIndex; i < count; i++)
			{
				if (LocalizedTextExtensions.EqualsText(FetchText(GetTokenName(i)), text))
				{
					return i;
				}
			}

			if (exactOnly)
			{
				if (report)
				{
					Log2.Error("Text not found: " + text);
				}

				return -1;
			}

			for (int i = startIndex; i < count; i++)
			{
				if (LocalizedTextExtensions.MatchesText(FetchText(GetTokenName(i)), text))
				{
					return i;
				}
			}

			if (report)
			{
				Log2.Error("Text not found: " + text);
			}

			return -1;
		}

		/// <summary>
		/// Returns the index of an existing token with this name. Otherwise it appends the token to
		/// the English file of path 0, clears the table-1 cache so fallback rereads it, reloads the
		/// current language and searches again.
		/// </summary>
		public static int AddToken(string token, string text)
		{
			if (StringExtensions.IsNullOrEmpty(token))
			{
				Log2.ReportIncorrectParameters(null);
				return -1;
			}

			for (int i = 0; i < GetTokenCount(); i++)
			{
				if (StringExtensions.EqualsNullSafe(GetTokenName(i), token))
				{
					return i;
				}
			}

			if (textPaths.Count < 1)
			{
				Log2.ReportNotSetup(null);
				return -1;
			}

			// Only a language whose id equals "english" ignoring case is written; other language
			// files are not changed.
			for (int i = 0; i < languages.Count; i++)
			{
				string id = languages[i].GetId();
				string directory = textPaths[0].GetPath();
				if (StringExtensions.IsNotNullOrEmpty(directory) && StringExtensions.IsNotNullOrEmpty(id) && StringExtensions.EqualsOrdinalIgnoreCase(id, "english"))
				{
					string path = directory + "/" + id + ".txt";
					DataFile file = new DataFile();
					if (file.Append(path) && file.PrepareWriter())
					{
						string line;
						if (StringExtensions.IsNotNullOrEmpty(text))
						{
							line = token + "=" + text;
						}
						else
						{
							line = token;
						}

						if (!file.WriteLine2(line))
						{
							Log2.Error("Could not append to file");
						}

						file.Close();
					}
					else
					{
						file.Close();
						Log2.Error("Could not open file: " + path);
					}
				}
			}

			ClearTokens(tokens[1]);
			if (!LoadLanguage(currentLanguage, false))
			{
				Log2.Error("Failed parsing language: " + languages[currentLanguage].GetId());
			}

			for (int i = 0; i < GetTokenCount(); i++)
			{
				if (StringExtensions.EqualsNullSafe(GetTokenName(i), token))
				{
					return i;
				}
			}

			// The lookup can reload language 0 into table 1 and copy the new token into table 0.
			int fallbackIndex = LookupTokenIndex(token, 0, true);
			if (fallbackIndex >= 0)
			{
				return fallbackIndex;
			}

			Log2.Error("Error adding token");
			return -1;
		}

		/// <summary>
		/// Called by ActivateCurrentLanguage for any index other than 0; it only logs a
		/// not-implemented warning.
		/// </summary>
		private static void HandleNonDefaultLanguage()
		{
			Log2.WarnNotImplemented(null);
		}

		/// <summary>
		/// Empties a token table, the active one by default. Each token's name and sub-text
		/// references are nulled before the list is cleared.
		/// </summary>
		private static void ClearTokens(List<Token> list = null)
		{
			if (list == null)
			{
				list = tokens[tokenSet];
			}

			if (list.Count == 0)
			{
				return;
			}

			for (int i = 0; i < list.Count; i++)
			{
				Token token = list[i];
				token.ClearName();
				if (token.subTexts.Count > 0)
				{
					for (int k = 0; k < token.subTexts.Count; k++)
					{
						token.subTexts[k].ClearText();
					}

					token.subTexts.Clear();
				}
			}

			list.Clear();
		}

		/// <summary>
		/// Returns to state 0 with empty token tables, languages and paths. currentLanguage is not
		/// reset; the accessors' range checks then treat it as no selection.
		/// </summary>
		public static void ClearAll()
		{
			ClearTokens(tokens[1]);
			ClearTokens(tokens[0]);
			languages.Clear();
			if (textPaths.Count > 0)
			{
				for (int i = 0; i < textPaths.Count; i++)
				{
					textPaths[i].ClearPath();
				}

				textPaths.Clear();
			}

			state = 0;
		}

		/// <summary>
		/// One '#'-separated value of a token; its text stays null when SetText is given a blank
		/// value.
		/// </summary>
		internal class SubText
		{
			private LocalizedText text;

			internal SubText()
			{
			}

			~SubText()
			{
				ClearText();
			}

			internal LocalizedText GetText()
			{
				return text;
			}

			internal int GetLength()
			{
				return LocalizedTextExtensions.GetKeyLength(text);
			}

			internal bool SetText(LocalizedText value)
			{
				if (LocalizedTextExtensions.IsBlank(value))
				{
					Log2.ReportCode(Log2.ErrorCode.IncorrectParameters);
					ClearText();
					return false;
				}

				text = value;
				return true;
			}

			internal void ClearText()
			{
				text = null;
			}
		}

		/// <summary>
		/// A named table entry whose sub-texts keep their order from the line. GetNameLength
		/// expects a name to have been set.
		/// </summary>
		internal class Token
		{
			private string name;
			internal List<SubText> subTexts = new List<SubText>();

			internal Token()
			{
			}

			~Token()
			{
				ClearName();
				subTexts.Clear();
			}

			internal string GetName()
			{
				return name;
			}

			internal int GetNameLength()
			{
				return name.Length;
			}

			internal bool SetName(string value)
			{
				if (string.IsNullOrEmpty(value))
				{
					Log2.ReportCode(Log2.ErrorCode.IncorrectParameters);
					ClearName();
					return false;
				}

				name = value;
				return true;
			}

			internal void ClearName()
			{
				name = null;
			}
		}

		/// <summary>
		/// Header data for one language: the id from the file name, plus the display name and flag
		/// code from the header lines. A setter given null or empty input logs an error and nulls
		/// its field.
		/// </summary>
		internal class LanguageInfo
		{
			private string id;
			private string displayName;
			private string flagCountryCode;

			internal LanguageInfo()
			{
			}

			~LanguageInfo()
			{
				Clear();
			}

			internal string GetId()
			{
				return id;
			}

			internal string GetDisplayName()
			{
				return displayName;
			}

			internal string GetFlagCountryCode()
			{
				return flagCountryCode;
			}

			internal bool SetId(string value)
			{
				if (string.IsNullOrEmpty(value))
				{
					Log2.ReportCode(Log2.ErrorCode.IncorrectParameters);
					id = null;
					return false;
				}

				id = value;
				return true;
			}

			internal bool SetDisplayName(string value)
			{
				if (string.IsNullOrEmpty(value))
				{
					Log2.ReportCode(Log2.ErrorCode.IncorrectParameters);
					displayName = null;
					return false;
				}

				displayName = value;
				return true;
			}

			internal bool SetFlagCountryCode(string value)
			{
				if (string.IsNullOrEmpty(value))
				{
					Log2.ReportCode(Log2.ErrorCode.IncorrectParameters);
					flagCountryCode = null;
					return false;
				}

				flagCountryCode = value;
				return true;
			}

			private void Clear()
			{
				id = null;
				displayName = null;
				flagCountryCode = null;
			}
		}

		/// <summary>
		/// One registered text directory; SetPath rejects null or empty input and clears the path.
		/// </summary>
		internal class LanguagePath
		{
			private string path;

			internal LanguagePath()
			{
			}

			~LanguagePath()
			{
				ClearPath();
			}

			internal string GetPath()
			{
				return path;
			}

			internal bool SetPath(string value)
			{
				if (string.IsNullOrEmpty(value))
				{
					Log2.ReportCode(Log2.ErrorCode.IncorrectParameters);
					ClearPath();
					return false;
				}

				path = value;
				return true;
			}

			internal void ClearPath()
			{
				path = null;
			}
		}

		internal enum Language
		{
			English = 0,
			German = 1,
			Spanish = 2,
			Portuguese = 3,
			French = 4,
			Italian = 5,
			Japanese = 6,
			Korean = 7,
		}

		/// <summary>
		/// Receives the new language's flag code, or an empty string when the current selection is
		/// invalid.
		/// </summary>
		public delegate void LanguageChangedHandler(string flagCountryCode);
	}
}
