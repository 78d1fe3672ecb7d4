namespace Hud
{
	using System.Collections.Generic;


	//*************************************************
	// Load information about user recordings to display them on game chooser screen.

	public class RecordLoader
	{
		// Main game class.
		private GameSession2 game;

		// The recordings info.
		private List<RecordingPlayer.SetupOptions> records;

		//****************************
		public RecordLoader(GameSession2 session)
		{
			this.game = session;
			App.Log2.Assert(this.game != null, "No game.");

			this.records = new List<RecordingPlayer.SetupOptions>();
		}

		//*************************************************
		// Load the recordings of the specified location.
		public bool LoadRecords(RecordingPlayer.SaveLocation location, bool unknownOnly = false)
		{
			// Erase old one.
			this.ClearRecords();

			// On phones and tablets the tutorial list merges the shared recordings with the
			// tutorial ones. Shared is loaded first so tutorial entries with the same game code
			// are skipped.
			if (location == RecordingPlayer.SaveLocation.Tutorial)
			{
				if (App.PlatformDetector.IsPhoneOrTablet())
				{
					this.LoadLocation(RecordingPlayer.SaveLocation.Shared, unknownOnly, false);
					this.LoadLocation(RecordingPlayer.SaveLocation.Tutorial, unknownOnly, true);
				}
				else
					this.LoadLocation(RecordingPlayer.SaveLocation.Tutorial, unknownOnly, false);
			}
			else
				this.LoadLocation(location, unknownOnly, false);

			// If nothing in there, return false.
			if (this.records.Count < 1)
				return false;

			// Do some sorting.
			this.records.Sort(this.CompareRecords);

			// Return positively.
			return true;
		}

		//*************************************************
		// Load specified catalogue of user recordings.
		private void LoadLocation(RecordingPlayer.SaveLocation location, bool unknownOnly, bool skipDuplicates)
		{
			// Looks up the recordings folder for this location.
			string recDir = this.game.GetTutorial().GetRecordingFolder(location, 0);

			DirectoryLister user = new DirectoryLister();
			if (user.OpenDir2(recDir, this.IsRecordingFile, true))
			{
				if (user.PrepareToGetFilenames())
				{
					string fileName = user.GetNextFilename();

					// A null or empty name ends the listing.
					while (fileName != null && App.StringExtensions.IsNotNullOrEmpty(fileName))
					{
						//*************************************************
						string gameCode = "";
						{
							string fileName_rs = DataFile.GetFileNameWithoutExtension(fileName);

							// Names with an underscore are logged but still processed; the code is
							// later cut at the underscore.
							int posUnderscore = fileName_rs.IndexOf('_');
							if (posUnderscore >= 0)
							{
								App.Log2.Error("Local file found [" + fileName_rs + "]");
							}
							string gameCodeText = "";

							// Keep only the letters.
							{
								// Only letters and digits are kept, so the underscore and any other character are
								// dropped. This shifts characters, so posUnderscore is moved to the matching
								// position in gameCodeText.
								for (int i = 0; i < fileName_rs.Length; i ++)
								{
									if (i == posUnderscore)
										posUnderscore = gameCodeText.Length;
									if (TextTools.IsSafeChar(
										fileName_rs[i],
										false, false, false, false))
									{
										gameCodeText += fileName_rs[i].ToString();
									}
								}
							}

							// Some names in older recording files are mapped to the current
							// file-name codes.
							if (App.StringExtensions.EqualsOrdinalIgnoreCase(gameCodeText, "SpidersCrossingTripleDeck"))
								gameCodeText = "SpidersCrossingTD";
							else if (App.StringExtensions.EqualsOrdinalIgnoreCase(gameCodeText, "KlondikeEasier"))
								gameCodeText = "Klondike2";
							else if (App.StringExtensions.EqualsOrdinalIgnoreCase(gameCodeText, "LasVegasEasier"))
								gameCodeText = "LasVegas2";

							fileName_rs += ".rec";

							bool cont = true;
							if (App.PlatformDetector.IsPhoneActive() && App.StringExtensions.EqualsNullSafe(gameCodeText, "Spiral"))
								cont = false;
							if (!game.CanPlay() && App.StringExtensions.EqualsNullSafe(gameCodeText, "AlgerianPatience"))
								cont = false;
							// Ignore games not valid for this category.
							if (cont)
							{
								if (location == RecordingPlayer.SaveLocation.Default || location == RecordingPlayer.SaveLocation.Tutorial || location == RecordingPlayer.SaveLocation.Shared)
								{
									// Convert the text into the game code via a lookup.
									string gameCodeText2 = null;
									if (posUnderscore >= 0)
									{
										gameCodeText2 = gameCodeText;
										// The lookup uses the part before the underscore, and the
										// full letter text is restored afterwards.
										gameCodeText = gameCodeText.Substring(0, posUnderscore);
									}
									int num = this.game.GetGameRules().FindGameIndexByFileName(gameCodeText);
									if (num >= 0)
									{
										Solitaire.Core.GenClass.GameCode? gameCodeObj = this.game.GetGameRules().TryGetFullGameCode(num);
										if (gameCodeObj.HasValue)
											gameCode = gameCodeObj.ToString();
									}
									else
									{
										// Files whose name matches no known game are skipped.
										cont = false;
									}
									if (posUnderscore >= 0)
										gameCodeText = gameCodeText2;
								}
								else
								{
									// File not expected.
									cont = false;
								}
							}

							//*******************
							if (cont)
							{
								bool add = true;

								if (unknownOnly)
								{
									add = false;

									// With unknownOnly, only recordings whose code the rules do
									// not recognise are kept.
									if (this.game.GetGameRules().FindGameIndexByCodeName(gameCode, false) < 0)
									{
										add = true;
									}
								}

								if (App.PlatformDetector.IsPhoneActive() && App.StringExtensions.EqualsNullSafe(gameCode, "SPIR"))
								{
									add = false;
								}

								// Ignore duplicate games.
								if (add && skipDuplicates && this.RecordCount() > 0)
								{
									for (int num = 0; num < this.RecordCount(); num ++)
									{
										RecordingPlayer.SetupOptions game = this.GetRecord(num);

										// Treats null as a duplicate.
										if (game == null || App.StringExtensions.EqualsNullSafe(game.GameCode, gameCode))
											add = false;
									}
								}

								if (add)
								{
									// Store the name and path of the file.
									RecordingPlayer.SetupOptions user_game = new RecordingPlayer.SetupOptions()
									{
										Location = location,
										FileName = DataFile.GetFileNameWithoutExtension(fileName_rs),
										GameCode = gameCode,
										Description = this.game.GetGameRules().GetGameTitleByCodeName(gameCode),
									};

									// Get the file size in KB.
									user_game.ExpectedSize = null;
									System.Nullable<long> userGameSMemory =
										DataFile.GetFileSize(user.GetFullPath(fileName_rs), false);
									if (userGameSMemory.HasValue)
										user_game.ExpectedSize = userGameSMemory.Value / 1024L;

									this.records.Add(user_game);
								}
							}
						}

						fileName = user.GetNextFilename();
					}

					user.EndGetFilenames();
				}
				user.CloseDir();
			}
		}

		//*************************************************
		// Filter so only recording files are listed.
		private bool IsRecordingFile(int index, string fileName, string path)
		{
			// The test is case-sensitive and culture-aware, so ".REC" is not listed.
			if (fileName.EndsWith(".rec"))
				return true;

			return false;
		}

		private int CompareRecords(RecordingPlayer.SetupOptions first, RecordingPlayer.SetupOptions second)
		{
			// Sorts by title; a null Description on the first record would throw.
			return first.Description.CompareTo(second.Description);
		}

		//*************************************************
		// Return the number of user game recordings.

		public int RecordCount()
		{
			return this.records.Count;
		}

		//*************************************************
		// Return the details for the specified user recording.

		public RecordingPlayer.SetupOptions GetRecord(int num)
		{
			// Out-of-range indexes are logged and give null instead of throwing.
			if (num < 0 || num >= this.records.Count)
			{
				App.Log2.Error("Invalid num: " + num.ToString() + " (" + this.RecordCount().ToString() + ")");
				return null;
			}

			return this.records[num];
		}

		//*************************************************
		// Erase the current catalogue.

		public void ClearRecords()
		{
			this.records.Clear();
		}
	};
}
