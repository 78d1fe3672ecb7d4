/*
 * Builds the deck list and turns one deck's text settings into render state and element paths.
 * LoadStandardDecks fills Decks from data files under DecksPath, and on some platforms also from a
 * documents folder and from customDecks, which AddCustomDeck and SetCustomDecks maintain. The
 * lookup methods then resolve names to indexes and entries. GenerateDeck chains
 * LoadRenderSettings, WriteElementImages and SetTargetDeck, so Layout and Deck must be filled
 * before element paths are chosen. ProcessDeckFile writes the current style back through
 * SaveStyleConfig, and most entry points refuse to run until IsSorted is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using App;
using Hud;
using Core;
using Engine;

namespace CardsCore
{
	public partial class Cards
	{
		/// <summary>
		/// Rebuilds Decks and returns false when nothing usable was found. The phone or tablet
		/// check returns before Decks is cleared, but every later failure leaves Decks empty.
		/// Standard decks are read first and sorted; documents-folder decks and custom decks are
		/// appended afterwards without sorting.
		/// </summary>
		public bool LoadStandardDecks()
		{
			if (PlatformDetector.IsPhoneOrTablet()) {
				Log2.Error("Should not be called.");
				return false;
			}
			this.Decks.Clear();
			if (!this.IsSorted) {
				Log2.Error("Decks paths not setup");
				return false;
			}
			if (!DataFile.DirectoryExists(this.DecksPath, false)) {
				Log2.Error("Std decks paths does not exist");
				return false;
			}
			// The IsDataFile filter decides which directory entries count as standard decks; every
			// exit after a successful open closes the lister.
			DirectoryLister lister = new DirectoryLister();
			if (!lister.OpenDir2(this.DecksPath, new DirectoryLister.EntryFilter(this.IsDataFile), true))
				return false;
			if (!lister.PrepareToGetFilenames()) {
				lister.CloseDir();
				return false;
			}
			string fileName = null;
			// Inside a do-while, continue jumps to the loop condition, so a null or empty name
			// ends the loop, while skipped names (over the limit or too short) only move on to the
			// next one.
			do {
				fileName = lister.GetNextFilename();
				if (!StringExtensions.IsNotNullOrEmpty(fileName))
					continue;
				// Once HandLimit is reached, the loop still reads the remaining names but discards
				// them.
				if (this.Decks.Count >= Cards.HandLimit)
					continue;
				// Drops the last four characters as the extension, so "Classic.xyz" gives
				// "Classic"; a name of four characters or fewer would leave nothing and is
				// skipped.
				int length = fileName.Length;
				if (length <= 4)
					continue;
				string deckName = fileName.Substring(0, length - 4);
				Cards.DeckKind kind = this.GetDeckKind(deckName);
				bool enabled = true;
				// With no DeckCallback every deck is accepted and enabled stays true; otherwise
				// the callback both accepts the deck and sets its enabled flag.
				bool accepted = (this.DeckCallback == null) || this.DeckCallback(deckName, kind, out enabled);
				if (accepted)
					this.Decks.Add(new Cards.DeckEntry(deckName, true, null, enabled));
			} while (StringExtensions.IsNotNullOrEmpty(fileName));
			lister.EndGetFilenames();
			lister.CloseDir();
			// An empty standard list fails here, before the documents folder or custom decks are
			// tried.
			if (this.Decks.Count() == 0) {
				Log2.Error("No standard decks found");
				return false;
			}
			// Only the standard decks are sorted; entries appended below keep the order they are
			// listed or stored in.
			this.Decks.Sort(Cards.DeckNameComparer.Instance.Compare);
			// The second phase, which adds documents-folder and custom decks, runs only when there
			// is no complete handler and the platform supports networking.
			if (!this.HasCompleteHandler() && PlatformDetector.SupportsNetwork()) {
				// This only logs; loading continues.
				if (!PlatformDetector.HasLocalStorage() && !PlatformDetector.SupportsAudio()) {
					Log2.Error("Docs cannot be accessed.");
				}
				// folderKind is fixed at 1, so GetDecksFolder always receives true as its first
				// argument here.
				sbyte folderKind = 1;
				string docsFolder = this.GetDecksFolder(folderKind > 0, false);
				if (StringExtensions.IsNotNullOrEmpty(docsFolder)) {
					if (DataFile.DirectoryExists(docsFolder, false)) {
						DirectoryLister docsLister = new DirectoryLister();
						if (docsLister.OpenDir2(docsFolder, new DirectoryLister.EntryFilter(this.CanAddDeck), true)) {
							if (docsLister.PrepareToGetFilenames()) {
								string docsName = null;
								do {
									docsName = docsLister.GetNextFilename();
									// HandLimit also caps this phase; names beyond it are read and
									// dropped.
									if (StringExtensions.IsNotNullOrEmpty(docsName) && this.Decks.Count < Cards.HandLimit) {
										// Documents decks are built with the standard flag false
										// and the folder as location, and an entry is kept only
										// when Validate(true, false) passes.
										Cards.DeckEntry entry = new Cards.DeckEntry(docsName, false, this.GetDecksFolder(folderKind > 0, false), true);
										if (entry.Validate(true, false)) {
											this.Decks.Add(entry);
										}
									}
								} while (StringExtensions.IsNotNullOrEmpty(docsName));
								docsLister.EndGetFilenames();
							}
							docsLister.CloseDir();
						}
					}
				} else {
					// An empty documents folder is reported, but custom decks are still appended
					// below.
					Log2.ReportInternalError(null);
				}
				// Custom decks were validated when they were added, and they are appended here
				// with no HandLimit check.
				if (this.customDecks != null) {
					foreach (Cards.DeckEntry current in this.customDecks) {
						this.Decks.Add(current);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// SpecialDeckNames is checked first, so a name in both sets is ReadOnly. A null or empty
		/// name is reported and treated as Default.
		/// </summary>
		public Cards.DeckKind GetDeckKind(string deckName)
		{
			Cards.DeckKind result;
			if (StringExtensions.IsNullOrEmpty(deckName)) {
				Log2.ReportIncorrectParameters(null);
				result = Cards.DeckKind.Default;
			} else {
				if (this.SpecialDeckNames.Contains(deckName)) {
					result = Cards.DeckKind.ReadOnly;
				} else {
					if (this.AlternateDeckNames.Contains(deckName)) {
						result = Cards.DeckKind.ReadWrite;
					} else {
						result = Cards.DeckKind.Default;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Splits path into its last folder name and parent folder, validates the resulting entry,
		/// and stores it in customDecks. The out flags separate an access failure from a duplicate;
		/// both give false, and every other failure leaves both flags false.
		/// </summary>
		public bool AddCustomDeck(string path, bool checkAccess, bool checkExtra, bool checkOnly, out bool accessFailed, out bool alreadyAdded)
		{
			accessFailed = false;
			alreadyAdded = false;
			bool result;
			if (StringExtensions.IsNullOrEmpty(path)) {
				Log2.ReportIncorrectParameters(null);
				result = false;
			} else {
				string deckName = PathUtil.GetLastFolderName(path);
				if (StringExtensions.IsNullOrEmpty(deckName)) {
					Log2.Error("No deck name.");
					result = false;
				} else {
					string location = PathUtil.GetParentDirectory(path);
					if (StringExtensions.IsNullOrEmpty(location)) {
						Log2.Error("No deck location.");
						result = false;
					} else {
						Cards.DeckEntry entry = new Cards.DeckEntry(deckName, false, location, true);
						// Validation runs before the duplicate check, so a stored path that no
						// longer validates reports accessFailed rather than alreadyAdded.
						if (!entry.Validate(checkAccess, checkExtra)) {
							accessFailed = true;
							Log2.Error("Cannot access the folder.");
							result = false;
						} else {
							if (this.customDecks != null) {
								foreach (Cards.DeckEntry current in this.customDecks) {
									// Duplicates are found by comparing the stored entry's
									// GetDeckPath with the path string as given.
									if (StringExtensions.EqualsNullSafe(current.GetDeckPath(), path)) {
										alreadyAdded = true;
										result = false;
										return result;
									}
								}
							}
							// With checkOnly set, every check runs but nothing is stored, so
							// callers can test a path first.
							if (checkOnly) {
								result = true;
							} else {
								if (this.customDecks == null) {
									this.customDecks = new List<Cards.DeckEntry>();
								}
								this.customDecks.Add(entry);
								result = true;
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Replaces customDecks with the given paths. A null or empty array leaves customDecks null
		/// and returns true. Otherwise each path goes through AddCustomDeck with access checking. A
		/// failure, including a repeated path within the array, makes the result false without
		/// stopping the other paths. Decks itself is untouched until LoadStandardDecks runs again.
		/// </summary>
		public bool SetCustomDecks(string[] paths)
		{
			if (this.customDecks != null) {
				this.customDecks.Clear();
			}
			this.customDecks = null;
			bool result;
			if (paths == null || paths.Length == 0) {
				result = true;
			} else {
				this.customDecks = new List<Cards.DeckEntry>();
				bool allAdded = true;
				foreach (string path in paths) {
					bool accessFailed;
					bool alreadyAdded;
					if (!this.AddCustomDeck(path, true, false, false, out accessFailed, out alreadyAdded)) {
						allAdded = false;
					}
				}
				result = allAdded;
			}
			return result;
		}

		/// <summary>
		/// Returns full deck paths rather than bare names. The result is null when no custom list
		/// exists and an empty array when the list is empty.
		/// </summary>
		public string[] GetCustomDeckNames()
		{
			string[] result;
			if (this.customDecks == null) {
				result = null;
			} else {
				string[] array = new string[this.customDecks.Count];
				for (int i = 0; i < array.Length; i++) {
					array[i] = this.customDecks[i].GetDeckPath();
				}
				result = array;
			}
			return result;
		}

		/// <summary>
		/// The count is narrowed to short, the same type the index-based lookups use.
		/// </summary>
		public short GetDeckCount()
		{
			return (short)this.Decks.Count();
		}

		/// <summary>
		/// Does a linear search and returns the first entry whose DeckName matches, so with
		/// duplicate names the earliest wins. A miss is always logged.
		/// </summary>
		public short? FindDeckIndex(string deckName)
		{
			short index = 0;
			while (index < this.Decks.Count) {
				if (StringExtensions.EqualsNullSafe(deckName, this.Decks[index].DeckName)) {
					return new short?(index);
				}
				index += 1;
			}
			Log2.Error("Deck not found: " + deckName);
			return null;
		}

		/// <summary>
		/// Uses the same search as FindDeckIndex, but logs a miss only when reportMissing is set.
		/// </summary>
		public bool HasDeck(string deckName, bool reportMissing = false)
		{
			short index = 0;
			while (index < this.Decks.Count) {
				if (StringExtensions.EqualsNullSafe(deckName, this.Decks[index].DeckName)) {
					return true;
				}
				index += 1;
			}
			if (reportMissing) {
				Log2.Error("Deck not found: " + deckName);
			}
			return false;
		}

		/// <summary>
		/// Goes through FindDeckIndex, so a missing name is logged before null is returned.
		/// </summary>
		public Cards.DeckEntry FindDeck(string deckName)
		{
			short? index = this.FindDeckIndex(deckName);
			Cards.DeckEntry result;
			if (index == null) {
				result = null;
			} else {
				result = this.Decks[index.Value];
			}
			return result;
		}

		/// <summary>
		/// Out-of-range indexes, negative included, are logged and give null instead of throwing.
		/// </summary>
		public Cards.DeckEntry GetDeck(short index)
		{
			Cards.DeckEntry result;
			if (index < 0 || index >= this.Decks.Count) {
				Log2.Error("Bad deck num: " + index);
				result = null;
			} else {
				result = this.Decks[index];
			}
			return result;
		}

		/// <summary>
		/// Maps a print mode or a quality level to SetSize arguments. A positive printMode wins:
		/// printMode 2 gives SetSize(1024, 0, 1). Otherwise quality 3 gives (512, 1, 1), 2 gives
		/// (512, 1, 0), 1 gives (256, 1, 0), and any other value, including 0 or negatives, gives
		/// (128, 1, 0).
		/// </summary>
		public bool ApplyDisplayMode(sbyte quality, sbyte printMode)
		{
			bool result;
			if (printMode > 0) {
				result = this.SetSize(1024, 0, printMode - 1);
			} else {
				int size;
				int level;
				if (quality == 3) {
					size = 512;
					level = 1;
				} else if (quality == 2) {
					size = 512;
					level = 0;
				} else if (quality == 1) {
					size = 256;
					level = 0;
				} else {
					size = 128;
					level = 0;
				}
				result = this.SetSize(size, 1, level);
			}
			return result;
		}

		/// <summary>
		/// Returns whether the flag changed; DeckDirName is rewritten only on a change and only
		/// when it is non-empty.
		/// </summary>
		public bool SetFourColumns(bool fourColumns)
		{
			bool changed = false;
			if (this.FourColumns != fourColumns) {
				changed = true;
			}
			this.FourColumns = fourColumns;
			if (changed && StringExtensions.IsNotNullOrEmpty(this.DeckDirName)) {
				// Both suffixes are six characters long, so "Decks/Classic/2Cols" becomes
				// "Decks/Classic/4Cols", while "Decks/Classic" with no suffix becomes
				// "Decks/Classic/4Cols".
				if (this.DeckDirName.EndsWith("/2Cols") || this.DeckDirName.EndsWith("/4Cols")) {
					this.DeckDirName = this.DeckDirName.Substring(0, this.DeckDirName.Length - 6);
				}
				if (this.FourColumns) {
					this.DeckDirName += "/4Cols";
				} else {
					this.DeckDirName += "/2Cols";
				}
			}
			return changed;
		}

		public bool IsFourColumns()
		{
			return this.FourColumns;
		}

		/// <summary>
		/// DeckIndex is assigned before SetDeckFolder runs, so it keeps the new index even when the
		/// folder cannot be set. The folder is built from DeckDirName, which SetFourColumns
		/// changes.
		/// </summary>
		public bool SetTargetDeck(int index)
		{
			bool result;
			if (index < 0 || index >= this.GetDeckCount()) {
				result = false;
			} else {
				this.DeckIndex = index;
				if (!this.SetDeckFolder(this.DeckDirName, this.GetDeckName(index, null, false), true, true)) {
					Log2.Error("Could not set generate path");
					result = false;
				} else {
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns -1 on failure, 0 when NeedsRegeneration says nothing is needed, and 1 otherwise.
		/// LoadRenderSettings must run before WriteElementImages because the latter reads the
		/// Layout and Deck it fills. With ignoreErrors set, a SetTargetDeck failure still gives 1,
		/// and ValidateDeck is skipped.
		/// </summary>
		public sbyte GenerateDeck(string deckName, sbyte printMode, bool ignoreErrors)
		{
			short? deckIndex = this.FindDeckIndex(deckName);
			sbyte result;
			if (deckIndex == null) {
				result = -1;
			} else {
				short index = deckIndex.Value;
				if (!this.LoadRenderSettings(deckName)) {
					result = -1;
				} else {
					if (!this.WriteElementImages(deckName, printMode)) {
						result = -1;
					} else {
						if (!this.SetTargetDeck(index)) {
							Log2.Error("Could not set generate path");
							if (ignoreErrors) {
								result = 1;
							} else {
								result = -1;
							}
						} else {
							if (!this.NeedsRegeneration()) {
								result = 0;
							} else {
								if (ignoreErrors) {
									result = 1;
								} else {
									if (this.ValidateDeck() < 0) {
										result = -1;
									} else {
										result = 1;
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// All the Read*Setting helpers share one contract. They return false without logging when
		/// the line is empty or does not start with key, so callers can move on to the next key.
		/// They return true and write value only after a full parse, and on any later mismatch they
		/// log, return false and leave value unchanged.
		/// </summary>
		private bool ReadStringSetting(string line, string key, ref string value)
		{
			bool result;
			if (StringExtensions.IsNullOrEmpty(line)) {
				result = false;
			} else {
				if (!line.StartsWith(key)) {
					result = false;
				} else {
					// The regex needs ": " right after the key, so a line that only shares the key
					// as a prefix fails here, is logged, and falls through to later keys.
					Match match = new Regex("^" + key + ": (.+)$").Match(line);
					if (!match.Success) {
						Log2.Error("Could not get string '" + key + "' in line: " + line);
						result = false;
					} else {
						value = match.Groups[1].Value;
						result = true;
					}
				}
			}
			return result;
		}

		private bool ReadFloatSetting(string line, string key, ref float value)
		{
			bool result;
			if (StringExtensions.IsNullOrEmpty(line)) {
				result = false;
			} else {
				if (!line.StartsWith(key)) {
					result = false;
				} else {
					Match match = new Regex("^" + key + ": (.+)$").Match(line);
					if (!match.Success) {
						Log2.Error("Could not get float '" + key + "' in line: " + line);
						result = false;
					} else {
						float parsed;
						// The invariant culture makes "0.5" parse on any system locale, while
						// "0,5" is rejected.
						if (!float.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed)) {
							Log2.Error("Value is not a float in line: " + line);
							result = false;
						} else {
							value = parsed;
							result = true;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Accepts either three floats or four floats whose last one is exactly zero, and only the
		/// first three are stored.
		/// </summary>
		private bool ReadColourSetting(string line, string key, ref ColourRGB colour)
		{
			bool result;
			if (StringExtensions.IsNullOrEmpty(line)) {
				result = false;
			} else {
				if (!line.StartsWith(key)) {
					result = false;
				} else {
					// With greedy groups, "MCG_BASE_COL: 0.5 0.25 1 0" splits into 0.5, 0.25, 1
					// and 0. A three-value line has too few spaces for this pattern and falls to
					// the three-group form below.
					Match match = new Regex("^" + key + ": (.+) (.+) (.+) (.+)$").Match(line);
					if (match.Success) {
						float red;
						if (!float.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out red)) {
							Log2.Error("Value 1 is not a float in line: " + line);
							result = false;
						} else {
							float green;
							if (!float.TryParse(match.Groups[2].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out green)) {
								Log2.Error("Value 2 is not a float in line: " + line);
								result = false;
							} else {
								float blue;
								if (!float.TryParse(match.Groups[3].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out blue)) {
									Log2.Error("Value 3 is not a float in line: " + line);
									result = false;
								} else {
									float fourth;
									if (!float.TryParse(match.Groups[4].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out fourth)) {
										Log2.Error("Value 4 is not a float in line: " + line);
										result = false;
									} else {
										// A fourth value such as 0.3 fails the whole setting and
										// leaves colour unchanged.
										if (fourth != 0f) {
											Log2.Error("Value 4 is not zero in line: " + line);
											result = false;
										} else {
											colour.Set(red, green, blue);
											result = true;
										}
									}
								}
							}
						}
					} else {
						match = new Regex("^" + key + ": (.+) (.+) (.+)$").Match(line);
						if (!match.Success) {
							Log2.Error("Could not get three floats '" + key + "' in line: " + line);
							result = false;
						} else {
							float red;
							if (!float.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out red)) {
								Log2.Error("Value 1 is not a float in line: " + line);
								result = false;
							} else {
								float green;
								if (!float.TryParse(match.Groups[2].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out green)) {
									Log2.Error("Value 2 is not a float in line: " + line);
									result = false;
								} else {
									float blue;
									if (!float.TryParse(match.Groups[3].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out blue)) {
										Log2.Error("Value 3 is not a float in line: " + line);
										result = false;
									} else {
										colour.Set(red, green, blue);
										result = true;
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		private bool ReadIntSetting(string line, string key, ref int value)
		{
			bool result;
			if (StringExtensions.IsNullOrEmpty(line)) {
				result = false;
			} else {
				if (!line.StartsWith(key)) {
					result = false;
				} else {
					Match match = new Regex("^" + key + ": (.+)$").Match(line);
					if (!match.Success) {
						Log2.Error("Could not get int '" + key + "' in line: " + line);
						result = false;
					} else {
						int parsed;
						if (!int.TryParse(match.Groups[1].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed)) {
							Log2.Error("Value is not an int in line: " + line);
							result = false;
						} else {
							value = parsed;
							result = true;
						}
					}
				}
			}
			return result;
		}

		private bool ReadShortSetting(string line, string key, ref short value)
		{
			bool result;
			if (StringExtensions.IsNullOrEmpty(line)) {
				result = false;
			} else {
				if (!line.StartsWith(key)) {
					result = false;
				} else {
					Match match = new Regex("^" + key + ": (.+)$").Match(line);
					if (!match.Success) {
						Log2.Error("Could not get short '" + key + "' in line: " + line);
						result = false;
					} else {
						short parsed;
						// Values outside the short range make TryParse fail, and the failure is
						// logged like any bad value.
						if (!short.TryParse(match.Groups[1].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed)) {
							Log2.Error("Value is not a short in line: " + line);
							result = false;
						} else {
							value = parsed;
							result = true;
						}
					}
				}
			}
			return result;
		}

		private bool ReadSByteSetting(string line, string key, ref sbyte value)
		{
			bool result;
			if (StringExtensions.IsNullOrEmpty(line)) {
				result = false;
			} else {
				if (!line.StartsWith(key)) {
					result = false;
				} else {
					Match match = new Regex("^" + key + ": (.+)$").Match(line);
					if (!match.Success) {
						Log2.Error("Could not get sbyte '" + key + "' in line: " + line);
						result = false;
					} else {
						sbyte parsed;
						// For example, "200" is outside the sbyte range of -128 to 127, so it
						// fails and is logged.
						if (!sbyte.TryParse(match.Groups[1].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed)) {
							Log2.Error("Value is not an sbyte in line: " + line);
							result = false;
						} else {
							value = parsed;
							result = true;
						}
					}
				}
			}
			return result;
		}

		private bool ReadBoolSetting(string line, string key, ref bool value)
		{
			bool result;
			if (StringExtensions.IsNullOrEmpty(line)) {
				result = false;
			} else {
				if (!line.StartsWith(key)) {
					result = false;
				} else {
					Match match = new Regex("^" + key + ": (.+)$").Match(line);
					if (!match.Success) {
						Log2.Error("Could not get bool char '" + key + "' in line: " + line);
						result = false;
					} else {
						int parsed;
						if (!int.TryParse(match.Groups[1].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed)) {
							Log2.Error("Value is not a bool char in line: " + line);
							result = false;
						} else {
							// Only the integers 0 and 1 are accepted; "2" or "-1" is logged and
							// leaves value unchanged.
							if (parsed < 0 || parsed > 1) {
								Log2.Error("Not a correct bool char value in line: " + line);
								result = false;
							} else {
								value = (parsed > 0);
								result = true;
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Resets Layout and Deck and then fills them from the deck's settings file, one "KEY:
		/// value" line at a time. The reset happens before the IsSorted check, so later failures
		/// still leave them cleared. Once the file opens, the result is true even when individual
		/// lines fail to parse.
		/// </summary>
		public bool LoadRenderSettings(string deckName)
		{
			bool result;
			if (PlatformDetector.IsPhoneOrTablet()) {
				Log2.Error("Should not be called.");
				result = false;
			} else {
				this.Layout = new Cards.CardStyle(true);
				this.Deck = default(Cards.DeckInfo);
				if (!this.IsSorted) {
					Log2.Error("Decks paths not setup");
					result = false;
				} else {
					Cards.DeckEntry entry = this.FindDeck(deckName);
					if (entry == null) {
						result = false;
					} else {
						string settingsPath = entry.GetSettingsPath(this.DecksPath, true);
						if (settingsPath == null) {
							result = false;
						} else {
							DataFile file = new DataFile();
							if (!file.OpenForTextRead(settingsPath, true)) {
								Log2.Error("Could not open file: " + settingsPath);
								result = false;
							} else {
								string line;
								sbyte mainPipsOn = 0;
								// Each line sets at most one field, and a line that matches no key
								// is ignored without logging.
								while ((line = file.ReadLine2()) != null) {
									// The && chain stops at the first helper that returns true, so
									// key order decides which helper claims a line.
									if (!this.ReadFloatSetting(line, "MCG_FADE_LEVEL", ref this.Layout.Alpha)
										&& !this.ReadBoolSetting(line, "MCG_USE_BASE_COL", ref this.Layout.IsVisible)
										&& !this.ReadColourSetting(line, "MCG_BASE_COL", ref this.Layout.ColourPrimary)
										&& !this.ReadFloatSetting(line, "MCG_COURT_CARDS_WIDTH", ref this.Layout.Bounds.W)
										&& !this.ReadFloatSetting(line, "MCG_COURT_CARDS_HEIGHT", ref this.Layout.Bounds.H)
										&& !this.ReadFloatSetting(line, "MCG_COURT_CARDS_X", ref this.Layout.Bounds.X)
										&& !this.ReadFloatSetting(line, "MCG_COURT_CARDS_Y", ref this.Layout.Bounds.Y)
										&& !this.ReadFloatSetting(line, "MCG_COURT_CARDS_ALPHA", ref this.Layout.Rotation)
										&& !this.ReadSByteSetting(line, "MCG_COURT_CARDS_MIRRORED", ref this.Layout.Layer)
										&& !this.ReadSByteSetting(line, "MCG_COURT_CARDS_TRANS", ref this.Layout.Index)
										&& !this.ReadSByteSetting(line, "MCG_ADD_PIPS_TO_COURT_CARDS", ref this.Layout.FaceIndex)
										&& !this.ReadFloatSetting(line, "MCG_COURT_PIPS_X", ref this.Layout.HeightDimension.X)
										&& !this.ReadFloatSetting(line, "MCG_COURT_PIPS_Y", ref this.Layout.HeightDimension.Y)
										&& !this.ReadFloatSetting(line, "MCG_COURT_PIPS_W", ref this.Layout.HeightDimension.W)
										&& !this.ReadFloatSetting(line, "MCG_COURT_PIPS_H", ref this.Layout.HeightDimension.H)
										&& !this.ReadIntSetting(line, "MCG_NUM_ACES_PICS", ref this.Layout.Flags)
										&& !this.ReadSByteSetting(line, "MCG_ADD_ACES_CENTER_PIP", ref this.Layout.Priority)
										&& !this.ReadColourSetting(line, "MCG_HEARTS_COL", ref this.Layout.ColourSecondary)
										&& !this.ReadColourSetting(line, "MCG_SPADES_COL", ref this.Layout.ColourHighlight)
										&& !this.ReadColourSetting(line, "MCG_DIAMONDS_COL", ref this.Layout.ColourTertiary)
										&& !this.ReadColourSetting(line, "MCG_CLUBS_COL", ref this.Layout.BlueColour)
										&& !this.ReadSByteSetting(line, "MCG_SUITS_TRANS", ref this.Layout.Count)
										&& !this.ReadBoolSetting(line, "MCG_SUITS_NO_COLOURS", ref this.Layout.IsEnabled)
										&& !this.ReadSByteSetting(line, "MCG_RANKS_ON", ref this.Layout.BorderIndex)
										&& !this.ReadFloatSetting(line, "MCG_RANK_X", ref this.Layout.Inset.X)
										&& !this.ReadFloatSetting(line, "MCG_RANK_Y", ref this.Layout.Inset.Y)
										&& !this.ReadFloatSetting(line, "MCG_RANK_W", ref this.Layout.Inset.W)
										&& !this.ReadFloatSetting(line, "MCG_RANK_H", ref this.Layout.Inset.H)
										&& !this.ReadSByteSetting(line, "MCG_RANK_TRANS", ref this.Layout.BorderPriority)
										&& !this.ReadFloatSetting(line, "MCG_RANK_ALPHA", ref this.Layout.Angle)) {
										// MCG_MAIN_PIPS_ON is read into a local sbyte and then
										// cast to DeckStyle, because BackStyle cannot be passed by
										// ref as an sbyte.
										if (this.ReadSByteSetting(line, "MCG_MAIN_PIPS_ON", ref mainPipsOn)) {
											this.Layout.BackStyle = (Cards.DeckStyle)mainPipsOn;
										} else if (!this.ReadFloatSetting(line, "MCG_MAIN_PIP_W", ref this.Layout.CardSize.W)
											&& !this.ReadFloatSetting(line, "MCG_MAIN_PIP_H", ref this.Layout.CardSize.H)
											&& !this.ReadFloatSetting(line, "MCG_MAIN_PIPS_W", ref this.Layout.FaceBounds.W)
											&& !this.ReadFloatSetting(line, "MCG_MAIN_PIPS_H", ref this.Layout.FaceBounds.H)
											&& !this.ReadFloatSetting(line, "MCG_MAIN_PIPS_X", ref this.Layout.FaceBounds.X)
											&& !this.ReadFloatSetting(line, "MCG_MAIN_PIPS_Y", ref this.Layout.FaceBounds.Y)
											&& !this.ReadSByteSetting(line, "MCG_SIDE_PIPS_ON", ref this.Layout.GlowLayer)
											&& !this.ReadFloatSetting(line, "MCG_SIDE_PIPS_X", ref this.Layout.ExtentDimension.X)
											&& !this.ReadFloatSetting(line, "MCG_SIDE_PIPS_Y", ref this.Layout.ExtentDimension.Y)
											&& !this.ReadFloatSetting(line, "MCG_SIDE_PIPS_W", ref this.Layout.ExtentDimension.W)
											&& !this.ReadFloatSetting(line, "MCG_SIDE_PIPS_H", ref this.Layout.ExtentDimension.H)
											&& !this.ReadShortSetting(line, "DG_BASE_TYPE", ref this.Deck.Top)
											&& !this.ReadShortSetting(line, "DG_SUITS_TYPE", ref this.Deck.Bottom)
											&& !this.ReadShortSetting(line, "DG_RANKS_TYPE", ref this.Deck.Start)
											&& !this.ReadShortSetting(line, "DG_ACES_TYPE", ref this.Deck.End)
											&& !this.ReadShortSetting(line, "DG_KINGS_TYPE", ref this.Deck.OffsetX)
											&& !this.ReadShortSetting(line, "DG_QUEENS_TYPE", ref this.Deck.OffsetY)
											&& !this.ReadShortSetting(line, "DG_JACKS_TYPE", ref this.Deck.PadX)) {
											// These lines are handed to FindPartIndex with a part
											// number, and it receives the full line together with
											// the key prefix.
											if (line.StartsWith("DG_DEFAULT_SHAPE_STR")) {
												this.FindPartIndex(line, "DG_DEFAULT_SHAPE_STR: ", 0, ref this.Deck.PadY);
											} else if (line.StartsWith("DG_DEFAULT_BASE_STR")) {
												this.FindPartIndex(line, "DG_DEFAULT_BASE_STR: ", 1, ref this.Deck.StepX);
											} else if (line.StartsWith("DG_DEFAULT_SUITS_STR")) {
												this.FindPartIndex(line, "DG_DEFAULT_SUITS_STR: ", 2, ref this.Deck.StepY);
											} else if (line.StartsWith("DG_DEFAULT_RANKS_STR")) {
												this.FindPartIndex(line, "DG_DEFAULT_RANKS_STR: ", 3, ref this.Deck.GapX);
											} else if (line.StartsWith("DG_DEFAULT_ACES_STR")) {
												this.FindPartIndex(line, "DG_DEFAULT_ACES_STR: ", 4, ref this.Deck.GapY);
											} else if (line.StartsWith("DG_DEFAULT_JACKS_STR")) {
												// The jacks, queens and kings strings all use part
												// 5.
												this.FindPartIndex(line, "DG_DEFAULT_JACKS_STR: ", 5, ref this.Deck.Spread);
											} else if (line.StartsWith("DG_DEFAULT_QUEENS_STR")) {
												this.FindPartIndex(line, "DG_DEFAULT_QUEENS_STR: ", 5, ref this.Deck.ShiftY);
											} else if (line.StartsWith("DG_DEFAULT_KINGS_STR")) {
												this.FindPartIndex(line, "DG_DEFAULT_KINGS_STR: ", 5, ref this.Deck.ShiftX);
											} else {
												// This is the last key tried, and its result is not
												// checked.
												this.ReadSByteSetting(line, "DG_ACES_HAVE_CENTER_PIP", ref this.Deck.Mode);
											}
										}
									}
								}
								// The file is closed only on this path, after every line has been
								// read.
								file.Close();
								result = true;
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Prepares render state from Layout and Deck, then assigns each element slot a folder
		/// under Caption and a name. Slots follow the folder names: 0 shape, 1 base, 2 suits, 3
		/// ranks, 4 aces, 5 kings, 6 queens, 7 jacks. Slot 0 is always set, while every other slot
		/// is touched only when its matching Deck field is 0.
		/// </summary>
		public bool WriteElementImages(string deckName, sbyte printMode)
		{
			// Defaults are derived from Deck before SetCardStyle, so LoadRenderSettings must have
			// filled Deck first.
			this.ApplyDefaultRenderSettings();
			this.SetCardStyle(this.Layout);
			Cards.DeckEntry entry = this.FindDeck(deckName);
			bool result;
			if (entry == null) {
				result = false;
			} else {
				// Only user decks load parts from their folder here, and a negative result
				// from LoadPartsFromFolder stops the method.
				if (entry.IsUserDeck() && this.LoadPartsFromFolder(entry.GetDeckPath(), false) < 0) {
					result = false;
				} else {
					string elementName;
					// Any positive printMode replaces the shape named by Deck.PadY with "Print
					// Shape".
					if (printMode > 0) {
						elementName = "Print Shape";
					} else {
						elementName = this.GetShapeName(this.Deck.PadY, null) + " Shape";
					}
					string elementFolder = this.Caption + "/Element Shapes";
					this.SetElementPath(0, elementFolder, elementName);
					if (this.Deck.Top == 0) {
						// printMode 2 gives "Print2 Base", 1 gives "Print Base", and 0 or negative
						// uses the base named by Deck.StepX.
						if (printMode == 2) {
							elementName = "Print2 Base";
						} else {
							if (printMode == 1) {
								elementName = "Print Base";
							} else {
								elementName = this.GetBaseName(this.Deck.StepX, null) + " Base";
							}
						}
						elementFolder = this.Caption + "/Element Bases";
						this.SetElementPath(1, elementFolder, elementName);
					}
					if (this.Deck.Bottom == 0) {
						elementName = this.GetSuitName(this.Deck.StepY, null) + " Suits";
						elementFolder = this.Caption + "/Element Suits";
						this.SetElementPath(2, elementFolder, elementName);
					}
					if (this.Deck.Start == 0) {
						elementName = this.GetRankName(this.Deck.GapX, null) + " Ranks";
						elementFolder = this.Caption + "/Element Ranks";
						this.SetElementPath(3, elementFolder, elementName);
					}
					if (this.Deck.End == 0) {
						elementName = this.GetAceName(this.Deck.GapY, null) + " Aces";
						elementFolder = this.Caption + "/Element Aces";
						this.SetElementPath(4, elementFolder, elementName);
					}
					// A name index that is not positive clears the court slot with null folder and
					// name. All three court slots take their names from GetKingName.
					if (this.Deck.PadX == 0) {
						if (this.Deck.Spread > 0) {
							elementName = this.GetKingName(this.Deck.Spread, null) + " Jacks";
							elementFolder = this.Caption + "/Element Courts";
							this.SetElementPath(7, elementFolder, elementName);
						} else {
							this.SetElementPath(7, null, null);
						}
					}
					if (this.Deck.OffsetY == 0) {
						if (this.Deck.ShiftY > 0) {
							elementName = this.GetKingName(this.Deck.ShiftY, null) + " Queens";
							elementFolder = this.Caption + "/Element Courts";
							this.SetElementPath(6, elementFolder, elementName);
						} else {
							this.SetElementPath(6, null, null);
						}
					}
					if (this.Deck.OffsetX == 0) {
						if (this.Deck.ShiftX > 0) {
							elementName = this.GetKingName(this.Deck.ShiftX, null) + " Kings";
							elementFolder = this.Caption + "/Element Courts";
							this.SetElementPath(5, elementFolder, elementName);
						} else {
							this.SetElementPath(5, null, null);
						}
					}
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Copies per-deck values from Deck into Layout and then overrides some of them from the
		/// ace choice. When Deck.End is 0, the ace name chosen by Deck.GapY selects fixed values;
		/// an unlisted name keeps the copied values with Flags 0. When Deck.End is not 0, only
		/// Flags changes: 1 when End is 1, otherwise 4.
		/// </summary>
		public void ApplyDefaultRenderSettings()
		{
			this.Layout.Flags = 0;
			this.Layout.Priority = this.Deck.Mode;
			this.Layout.HeartsValue = this.Deck.Scale;
			this.Layout.OffsetY = this.Deck.Ratio;
			this.Layout.DiamondsValue = this.Deck.Height;
			this.Layout.ClubsValue = this.Deck.Width;
			this.Layout.Bounds2.Set(0f, 0f);
			if (this.Deck.End == 0) {
				string aceName = this.GetAceName(this.Deck.GapY, null);
				if (StringExtensions.EqualsNullSafe(aceName, "Use Suits")) {
					this.Layout.Flags = 0;
					this.Layout.Priority = 1;
				} else if (StringExtensions.EqualsNullSafe(aceName, "Cassandre")) {
					this.Layout.Flags = 4;
					this.Layout.Priority = 2;
					this.Layout.HeartsValue = -0.09f;
					this.Layout.OffsetY = 0.06f;
					this.Layout.ClubsValue = 0.06f;
					this.Layout.Bounds2.Set(0.9224694f, 0.7179867f);
				} else if (StringExtensions.EqualsNullSafe(aceName, "Celtic")) {
					this.Layout.Flags = 1;
					this.Layout.Priority = 0;
					this.Layout.Bounds2.Set(1.098648f, 0.9549324f);
				} else if (StringExtensions.EqualsNullSafe(aceName, "Dondorf 2")) {
					this.Layout.Flags = 4;
					this.Layout.Priority = 2;
					this.Layout.HeartsValue = 0f;
					// The chained assignments give OffsetY, DiamondsValue and ClubsValue the same
					// value as HeartsValue.
					this.Layout.OffsetY = this.Layout.HeartsValue;
					this.Layout.DiamondsValue = this.Layout.HeartsValue;
					this.Layout.ClubsValue = this.Layout.HeartsValue;
					this.Layout.Bounds2.Set(1.03746f, 0.81500405f);
				} else if (StringExtensions.EqualsNullSafe(aceName, "French Wine")) {
					this.Layout.Flags = 4;
					this.Layout.Priority = 0;
					this.Layout.Bounds2.Set(1.1948589f, 1.0385579f);
				} else if (StringExtensions.EqualsNullSafe(aceName, "German")) {
					this.Layout.Flags = 4;
					this.Layout.Priority = 2;
					this.Layout.HeartsValue = -0.15f;
					this.Layout.OffsetY = this.Layout.HeartsValue;
					this.Layout.DiamondsValue = this.Layout.HeartsValue;
					this.Layout.ClubsValue = this.Layout.HeartsValue;
					this.Layout.Bounds2.Set(1.0841532f, 1.0574629f);
				} else if (StringExtensions.EqualsNullSafe(aceName, "Indonesian 1")) {
					this.Layout.Flags = 1;
					this.Layout.Priority = 0;
					this.Layout.Bounds2.Set(1.1217494f, 1.036643f);
				} else if (StringExtensions.EqualsNullSafe(aceName, "Indonesian 2")) {
					this.Layout.Flags = 4;
					this.Layout.Priority = 0;
					this.Layout.Bounds2.Set(1.0926118f, 0.92819977f);
				} else if (StringExtensions.EqualsNullSafe(aceName, "Polish")) {
					this.Layout.Flags = 4;
					this.Layout.Priority = 0;
					this.Layout.Bounds2.Set(0.987513f, 1.024974f);
				} else if (StringExtensions.EqualsNullSafe(aceName, "Traditional")) {
					this.Layout.Flags = 1;
					this.Layout.Priority = 0;
					this.Layout.Bounds2.Set(1f, 1f);
				}
			} else {
				if (this.Deck.End == 1) {
					this.Layout.Flags = 1;
				} else {
					this.Layout.Flags = 4;
				}
			}
		}

		/// <summary>
		/// Writes the current style to the deck's settings path through SaveStyleConfig.
		/// GetSettingsPath receives false here but true in LoadRenderSettings, so the two calls
		/// need not return the same path.
		/// </summary>
		public bool ProcessDeckFile(string deckName)
		{
			bool result;
			if (PlatformDetector.IsPhoneOrTablet()) {
				Log2.Error("Should not be called.");
				result = false;
			} else {
				if (!this.IsSorted) {
					Log2.Error("Decks paths not setup");
					result = false;
				} else {
					Cards.DeckEntry entry = this.FindDeck(deckName);
					if (entry == null) {
						Log2.Error(string.Format("Invalid deck name: {0}", deckName));
						result = false;
					} else {
						string settingsPath = entry.GetSettingsPath(this.DecksPath, false);
						if (settingsPath == null) {
							result = false;
						} else {
							result = this.SaveStyleConfig(settingsPath);
						}
					}
				}
			}
			return result;
		}
	}
}
