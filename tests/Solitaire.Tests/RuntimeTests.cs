/*
 * Checks that a user's saved data reads back as written. An encrypted scores file made with a
 * local key loads through HighScores, and another key cannot read it. A plain scores cache written
 * field by field through DataFile loads, but a foreign serialized type is refused. Recording
 * structs marshalled to bytes read back equal through their ReadFrom delegates, and old player
 * files of a wrong version or size are refused. Language text tables load and fill their
 * placeholders, and tests touching static LanguageManager or Log2 undo their setup in finally
 * blocks.
 */
using System;
using System.IO;
using App;
using App.Friends;
using Hud;
using Xunit;

namespace Solitaire.Tests
{
	/// <summary>
	/// Saves and reads of a user's data (scores, old player files, recordings) through
	/// DataFile, Serializer and Encryptor. Every file lives in a temp folder; the Encryptor gets a
	/// local test key, never the product's.
	/// </summary>
	public class RuntimeTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each fact, so every test gets its own GUID-named folder
		/// and no file is shared between tests.
		/// </summary>
		readonly string dir = Path.Combine(Path.GetTempPath(), "rt-" + Guid.NewGuid().ToString("N"));

		public RuntimeTests() { Directory.CreateDirectory(dir); }

		/// <summary>
		/// The folder is deleted recursively; an IOException, such as from a file still held open,
		/// is swallowed so cleanup cannot fail a test that passed.
		/// </summary>
		public void Dispose() { try { Directory.Delete(dir, true); } catch (IOException) { } }

		string P(string name) { return Path.Combine(dir, name); }

		/// <summary>
		/// Each call builds a new Encryptor from the same arguments, so a file saved by one
		/// instance must be readable by another, as HighScores does with its own instance.
		/// </summary>
		static Encryptor LocalKey() { return new Encryptor("LocalKey-0123", true); }

		/// <summary>
		/// Only Value1 and UserName vary between entries; the other fields are fixed so the asserts
		/// can pick entries apart by these two.
		/// </summary>
		static HighScores.ScoreForScoreFile Score(int value, string name)
		{
			return new HighScores.ScoreForScoreFile { Value1 = value, Value2 = 95, UserId = 7, UserName = name,
				Date = CalendarDate.Today(), Rating = 'L' };
		}

		[Fact]
		public void ScoresFileSavedEncryptedIsReadBackByHighScores_AndNotUnderAnotherKey()
		{
			var scores = new HighScores(dir, LocalKey(), false);
			Assert.True(scores.Setup(HighScores.ScoreType2.Beginner, 3, 1, 1, 50, 12, HighScores.Range.Month, null, false, 60));
			// This name must be the one HighScores looks for after the Setup above, since
			// LoadSavedFile(12, true) is expected to find it.
			string path = P("Scores_1_12_M.sco");
			var file = new HighScores.ScoreFile { FileVersion = 3, FileDate = DateAndTime.Now(),
				ScoresInFile = new[] { Score(1500, "Ann"), Score(900, "Bob") } };
			Assert.True(LocalKey().SaveEncryptedObject(path, file));
			// The player's name must not appear as plain text, which shows the content was
			// encrypted rather than written as is.
			Assert.DoesNotContain("Ann", File.ReadAllText(path));

			Assert.Equal(2, scores.LoadSavedFile(12, true));
			Assert.Equal(2, scores.ScoreCount());
			Assert.Equal("Ann", scores.GetScore(0).UserName);
			Assert.Equal(900, scores.GetScore(1).Value1);

			// A wrong key reports failure through ok rather than returning garbage entries.
			new Encryptor("OtherKey-4567", true).TryReadObjectFromFile<HighScores.ScoreFile>(path, out bool ok);
			Assert.False(ok);
		}

		// Without an Encryptor the scores cache is kept in plain form through DataFile's formatter, which
		// reads back only the types the program writes.
		[Fact]
		public void ScoresFileSavedPlainIsReadBackByHighScores_AndAForeignTypeIsRefused()
		{
			// The program's build enables the formatter; the test host's does not.
			AppContext.SetSwitch("System.Runtime.Serialization.EnableUnsafeBinaryFormatterSerialization", true);
			// A null Encryptor makes HighScores use the plain DataFile path.
			var scores = new HighScores(dir, null, false);
			Assert.True(scores.Setup(HighScores.ScoreType2.Beginner, 3, 1, 1, 50, 12, HighScores.Range.Month, null, false, 60));
			var file = new DataFile();
			Assert.True(file.Create(P("Scores_1_12_M.sco"), false));
			// Fields are written as version (ushort 3), date, entry count 1, then the entry; the
			// && chain stops at the first failed write, so the assert catches any one of them.
			Assert.True(file.WriteObject<ushort>(3) && file.WriteObject(DateAndTime.Now()) && file.WriteObject(1)
				&& file.WriteObject(new HighScores.ScoreEntry(12, Score(1500, "Ann"))));
			file.Close();
			Assert.Equal(2, scores.LoadSavedFile(12, true));
			Assert.Equal("Ann", scores.GetScore(0).UserName);

			// The binder is cleared only on this writer so a Version can be serialized; the
			// DataFile reading it back below uses its own formatter, which must refuse the type.
			var formatter = DataFile.CreateFormatter();
			formatter.Binder = null;
			using (var stream = File.Create(P("v.bin")))
				formatter.Serialize(stream, new Version(1, 2));
			file = new DataFile();
			Assert.True(file.Open(P("v.bin"), true));
			// A refused type is reported through the failed flag, not by an exception.
			file.ReadObject<Version>(out bool failed);
			file.Close();
			Assert.True(failed);
		}

		[Fact]
		public void RecordingRecordReadersMatchTheMarshalledLayout_AndShortDataFails()
		{
			// Negative CardSpacing and a multi-byte RecordingId check that the reader keeps sign
			// and byte order.
			var header = new RecordingPlayer.RecordingHeader { Version = 7f, RecordingId = 0x01020304, VariantCode = 3,
				ShuffleSeed = 123456789, StateCount = 2, CardAlign = 1, CardSpacing = -1, LockFourCols = true };
			header.SetGameCode("Klondike"); header.SetLanguageCode("EN"); header.SetPlayerName("Ann");
			header.SetDescription("Demo"); header.SetShortCode("KLON"); header.SetNotes("n");
			// The raw marshalled image is written, so TryRead below must decode exactly that
			// layout.
			File.WriteAllBytes(P("h.rec"), ObjectCopier.StructToBytes(header));
			var file = new DataFile();
			Assert.True(file.OpenForTextRead(P("h.rec")));
			var read = new RecordingPlayer.RecordingHeader();
			Assert.True(Serializer.TryRead(file, ref read, RecordingPlayer.RecordingHeader.ReadFrom));
			file.Close();
			Assert.True(ObjectCopier.AreStructsEqual(header, read));
			Assert.Equal("KLON", read.GetShortCode());
			// The marshalled size must equal the size constant the player reads by.
			Assert.Equal(RecordingPlayer.RecordingHeaderSize, ObjectCopier.StructToBytes(read).Length);

			// Values such as Time 65000 and negative X, DragX and Kind would come out wrong if a
			// reader used the wrong field width or sign.
			AssertReadsBack(new RecordingPlayer.StateHeader { StateType = 4, Reserved = 0, Time = 65000 }, RecordingPlayer.StateHeader.ReadFrom);
			AssertReadsBack(new RecordingPlayer.MouseMoveEvent { Position = new RecordingPlayer.CardPosition { GroupId = 41, CardIndex = 2, X = -5, Y = 300 } }, RecordingPlayer.MouseMoveEvent.ReadFrom);
			AssertReadsBack(new RecordingPlayer.MousePressEvent { Kind = -1, HasCardMove = true, IsAlt = true, Mode = 2,
				Position = new RecordingPlayer.CardPosition { GroupId = 12, CardIndex = 5, X = 10, Y = -20 }, DragX = 1, DragY = -2, PointerX = 640, PointerY = 480 },
				RecordingPlayer.MousePressEvent.ReadFrom);
			AssertReadsBack(new RecordingPlayer.SelectEvent { Kind = 1, IsToggle = true, Count = 9, DragX = -300, DragY = 7 }, RecordingPlayer.SelectEvent.ReadFrom);
			var text = new RecordingPlayer.TextEvent(); text.SetText("Move the king");
			Assert.Equal("Move the king", AssertReadsBack(text, RecordingPlayer.TextEvent.ReadFrom).GetText());

			// One byte short of the struct: ReadData must set fail instead of reading past the
			// end.
			byte[] shortData = new byte[ObjectCopier.GetStructSize(default(RecordingPlayer.MousePressEvent)) - 1];
			Serializer.ReadData<RecordingPlayer.MousePressEvent>(shortData, RecordingPlayer.MousePressEvent.ReadFrom, out bool fail);
			Assert.True(fail);
		}

		/// <summary>
		/// Marshals value to bytes, reads it back with reader, and returns the copy so a caller can
		/// check more, as the TextEvent text is.
		/// </summary>
		static T AssertReadsBack<T>(T value, Serializer.ReadDelegate<T> reader) where T : struct
		{
			T read = Serializer.ReadData(ObjectCopier.StructToBytes(value), reader, out bool fail);
			Assert.False(fail);
			Assert.True(ObjectCopier.AreStructsEqual(value, read), typeof(T).Name);
			return read;
		}

		// An old player file (.usr) is converted only from the version UserFileConverter reads (4.3): a file of
		// another version, or of another size, is refused before anything is written, and kept; a new-style file
		// of the player is never overwritten.
		[Fact]
		public void OldPlayerFileOfAnotherVersionIsNotConverted_AndIsKept()
		{
			// The record size is taken by reflection from the converter's private struct, so the
			// test files always match what Convert expects.
			int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(UserFileConverter).GetNestedType("UserFileRecord", System.Reflection.BindingFlags.NonPublic));
			// Builds a record with the version float at offset 0, the id at offset 4, zeros
			// elsewhere, then encrypts it with the local key.
			byte[] Record(float version, uint id)
			{
				var bytes = new byte[size];
				BitConverter.GetBytes(version).CopyTo(bytes, 0);
				BitConverter.GetBytes(id).CopyTo(bytes, 4);
				return LocalKey().Encrypt(bytes);
			}
			string old = P("Ann.usr"), made = P("Ann.usn");
			var logged = new System.Collections.Generic.List<string>();
			// The list is locked because log messages may arrive from another thread.
			Log2.LogHandler onLog = a => { lock (logged) logged.Add(a.Message); };
			Log2.Subscribe(onLog);
			try
			{
				File.WriteAllBytes(old, Record(5f, 1234));
				Assert.False(UserFileConverter.Convert(null, null, null, LocalKey(), old, made));
				Assert.Contains(logged, m => m.Contains("Cannot convert user file with version of 5"));
				Assert.True(File.Exists(old));
				Assert.False(File.Exists(made));

				// Version 4.3 passes the version check (its empty record then fails the next one).
				logged.Clear();
				File.WriteAllBytes(old, Record(4.3f, 0));
				Assert.False(UserFileConverter.Convert(null, null, null, LocalKey(), old, made));
				Assert.Contains(logged, m => m.Contains("Problem in old user file"));

				// A file one byte short of a record must be refused before any output file is
				// made.
				File.WriteAllBytes(old, LocalKey().Encrypt(new byte[size - 1]));
				Assert.False(UserFileConverter.Convert(null, null, null, LocalKey(), old, made));
				Assert.False(File.Exists(made));

				File.WriteAllBytes(old, Record(4.3f, 1234));
				// An existing new-style file is created first; Convert must fail and leave its
				// "new" content untouched.
				File.WriteAllText(made, "new");
				Assert.False(UserFileConverter.Convert(null, null, null, LocalKey(), old, made));
				Assert.Equal("new", File.ReadAllText(made));
			}
			finally { Log2.Unsubscribe(onLog); }
		}

		[Fact]
		public void TextTableLoadsAndFillsPlaceholders()
		{
			// The English table covers spaces around '=', a ';' comment line, "%%" for a literal
			// percent, "##" for a literal hash inside sub-texts split on '#', and a "\n" escape
			// turned into a newline.
			File.WriteAllLines(P("English.txt"), new[] { "Language=English", "FlagCountryCode=GB", "; comment",
				"Scores_YouScoredX = You scored %1", "Scores_Best=Your best %1 score for %2 (100%%, %1 again)",
				"Main_Buttons=Exit#Cancel#Windowed##Mode", "General_Lines=One\\nTwo" });
			File.WriteAllLines(P("German.txt"), new[] { "Language=Deutsch", "FlagCountryCode=DE", "Scores_YouScoredX=Du hast %1 Punkte" });
			try
			{
				Assert.True(LanguageManager.Initialize(dir, "English"));
				// Both files in the folder count as languages.
				Assert.Equal(2, LanguageManager.GetLanguageCount());
				LanguageManager.ActivateCurrentLanguage();

				Assert.Equal("You scored 1500", LanguageManager.FormatToken("Scores_YouScoredX", "1500"));
				// The expected text shows that after "%%" the second "%1" stays literal rather
				// than being filled again.
				Assert.Equal("Your best monthly score for Klondike (100%, %1 again)",
					LanguageManager.FormatTokenWithTwoArgs("Scores_Best", "monthly", "Klondike"));
				Assert.Equal("Exit", LanguageManager.FetchSubText("Main_Buttons", 0).GetKey());
				Assert.Equal("Cancel", LanguageManager.FetchSubText("Main_Buttons", 1).GetKey());
				Assert.Equal("Windowed#Mode", LanguageManager.FetchSubText("Main_Buttons", 2).GetKey());
				Assert.Equal("One\nTwo", LanguageManager.FetchText("General_Lines").GetKey());
				// A missing key gives null from FetchText; FetchTextOrDefault substitutes the
				// given text instead.
				Assert.Null(LanguageManager.FetchText("Missing_Token"));
				Assert.Equal("Fallback", LanguageManager.FetchTextOrDefault("Missing_Token", "Fallback").GetKey());

				// Another language: its own text first, English for a key it lacks.
				Assert.True(LanguageManager.Initialize(dir, "German"));
				LanguageManager.ActivateCurrentLanguage();
				Assert.Equal("Deutsch", LanguageManager.GetCurrentLanguageDisplayName());
				Assert.Equal("Du hast 1500 Punkte", LanguageManager.FormatToken("Scores_YouScoredX", "1500"));
				// German has no Main_Buttons, so the English sub-text is returned.
				Assert.Equal("Exit", LanguageManager.FetchSubText("Main_Buttons", 0).GetKey());
			}
			finally
			{
				// LanguageManager is static; clearing it keeps these tables from leaking into
				// other tests.
				LanguageManager.ClearAll();
			}
		}

		// A "##" in one sub-text does not cost the next sub-text its first character.
		[Fact]
		public void EscapedHashBeforeASplitKeepsTheNextSubTextWhole()
		{
			// "Ctrl##Alt#Shift" must split into "Ctrl#Alt" and "Shift": the escaped hash is not a
			// split point, and the split does not eat the 'S'.
			File.WriteAllLines(P("English.txt"), new[] { "Language=English", "FlagCountryCode=GB", "Main_Keys=Ctrl##Alt#Shift" });
			try
			{
				Assert.True(LanguageManager.Initialize(dir, "English"));
				LanguageManager.ActivateCurrentLanguage();
				Assert.Equal("Ctrl#Alt", LanguageManager.FetchSubText("Main_Keys", 0).GetKey());
				Assert.Equal("Shift", LanguageManager.FetchSubText("Main_Keys", 1).GetKey());
			}
			finally
			{
				LanguageManager.ClearAll();
			}
		}
	}
}
