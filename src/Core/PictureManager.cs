using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Newtonsoft.Json;

using App;
using Hud;
using Engine;

namespace Core
{
	//========================================
	// PictureManager
	// Animated picture handler.
	//
	// Notes.
	// - Multiple textures.
	// - Sets and stages.
	// - Rotation and scaling.
	// - Alpha levels.
	// - Fade in/out times.
	// - Throbbing.
	// - Blend types.
	// - Scrolling texture coordinates.
	//========================================
	public class PictureManager
	{
		// Texture information.
		public class TextureEntry
		{
			// Texture path.
			public string Path2;
			// Texture filename.
			public string Filename2;

			// Texture.
			public ManagedTexture Picture;
		}

		// Graphic position.
		public class MoveState
		{
			// Transition progress (0.0 to 1.0) and direction.
			public float Progress;
			public sbyte Direction;

			// Position and size.
			public Dimension CurrentArea;

			// Random position.
			public Vector2 LockPosition;
		}

		// Rotation.
		public class RotateState
		{
			// Amount of rotation.
			public float Angle;
			public float Progress;
			public sbyte Direction;
		}

		// Alpha timing information.
		public class AlphaState
		{
			// Throbbing alpha and its progress.
			public float Alpha;
			public float AlphaProgress;
			// Times for fade in/out.
			public float[] StepTotals = new float[2];
			public float[] Step1Times = new float[2];
			public float[] Step2Times = new float[2];
			public float[] Step3Times = new float[2];
			public float[] Step4Times = new float[2];
		}

		// Texture coordinates for scrolling/tiling.
		public class TexCoordState
		{
			// Current texture coordinates.
			public TexCoords Coords;
		}

		// Dynamic properties of a stage.
		public class StageState
		{
			// Position settings.
			public MoveState Move = new MoveState() { };
			// Rotation settings.
			public RotateState Rotate = new RotateState() { };
			// Timed changes.
			public AlphaState Alpha = new AlphaState() { };
			// Texture coordinates for scrolling/tiling.
			public TexCoordState TexCoords = new TexCoordState() { };
		}

		// Graphic transition type.
		public enum TransitionType
		{
			None = 0,
			Repeat = 1,
			Bounce = 2,
			Sine = 3,
			Random = 4,
		}

		// Graphic move/scale settings.
		public class MoveSettings
		{
			// Main graphic size and position.
			// Values 0.0 to 1.0 (top left corner to bottom right corner).
			// width and height are sizes (0.0 to 1.0).
			public Dimension MainArea2;

			// Move/scale transition type.
			public TransitionType TransType2;
			// Transition speeds.
			public float TransSpeed1;
			public float TransSpeed2;

			// Ending position (if with transition).
			public Dimension TransEndArea2;

			// Random ending position parameters (if with transition).
			// X and Y (0.0 to 1.0).
			// Width and Height (0.0 to 1.0).
			public Dimension TransRandomArea2;
		}

		// Rotation settings.
		public class RotateSettings
		{
			// Rotation on.
			public bool RotateOn;

			// Rotation type.
			// 0: Fixed at the start angle.
			// 1: Rotate from the start angle to the end angle, then restart.
			// 2: Rotate continuously.
			// 3: Bounce between the start and end angles.
			// 4 and up: Sine sweep between the start and end angles.
			//
			public sbyte RotateType;

			// Start and end angles (degrees) and speeds.
			// Rotation is around the Z-axis.
			public float RotateStart;
			public float RotateEnd;
			public float RotateSpeed1;
			public float RotateSpeed2;
		}

		// Alpha level.
		public class AlphaSettings
		{
			// Shown.
			public bool Show2;

			// Fade in/out times (in seconds).
			public float AlphaTime1;
			public float AlphaTime2;
			public float AlphaTime3;
			public float AlphaTime4;

			// Alpha level (0.0 to 1.0).
			public float AlphaLevel2;

			// Alpha blend type.
			public sbyte AlphaBlendType2;

			// Alpha throbbing on.
			public bool AlphaThrobOn2;
			// Minimum alpha throbbing level (0.0 to 1.0: less than the max level).
			public float AlphaThrobMinLevel2;
			// Alpha throbbing speed (0.0 to 1.0).
			public float AlphaThrobSpeed2;
			// Alpha throbbing multiplication amount (0.0 to 1.0).
			public float AlphaThrobMult2;
		}

		// Texture coordinates for scrolling.
		public class TexCoordSettings
		{
			public TexCoords DefaultCoords;

			// Default texture coordinates (0.0, 0.0 to tile size).
			public bool TCDefault2;
			// Texture coordinate area.
			public TexCoords TCCoords;

			// Tile size.
			public Vector2 TileScale;

			// Scroll texture coordinates.
			public bool TCMove2;
			// Scroll speed for x and y (0.0 is none).
			public Vector2 MoveSpeed;
		}

		// Stage information.
		public class PictureStage
		{
			// Check value.
			public sbyte CheckValue;
			// Index of texture to use (or -1 for none).
			public int TexNum2;

			// Flags.
			// Use the first stage's move settings.
			public bool LockMove;
			// Use the first stage's rotation settings.
			public bool LockRotate;
			// Use the first stage's alpha settings.
			public bool LockAlpha;
			// Use the first stage's texture coordinates.
			public bool LockTexCoords;

			// Graphic move/scale settings.
			public MoveSettings Move = new MoveSettings() { };
			// Rotation settings.
			public RotateSettings Rotate = new RotateSettings() { };
			// Alpha level.
			public AlphaSettings Alpha = new AlphaSettings() { };
			// Texture coordinates for scrolling.
			public TexCoordSettings TexCoords = new TexCoordSettings() { };

			// Dynamic properties of a stage.
			public StageState State = new StageState() { };
		}

		public delegate string PathResolver(string _TFilePath, string _TFilename);

		// Current stage time reference.
		public class SetProgress
		{
			// Current stage.
			public int StageIndex = 0;

			// Stage start time.
			public double StageStartTime = 0;

			// Timing slot.
			public sbyte Slot = 0;
		}

		// Set information.
		public class PictureSet
		{
			// Check value.
			public sbyte CheckValue;

			// Name of set.
			public string Name2;

			// Stage list.
			public List<PictureStage> Stages2 = new List<PictureStage>();

			// Current state.
			public SetProgress Progress = new SetProgress() { };
		}

		[Obfuscation]
		private class FileData
		{
			[JsonProperty("Draw Area")]
			public float[] DrawArea;
			public FileDataTexture[] Textures;
			public FilePictureSet[] Sets;
			public FilePictureSetStage[] Layers;
		}

		[Obfuscation]
		private class FileDataTexture
		{
			public int Number;
			public string Path;
			public string Filename;
		}

		[Obfuscation]
		private class FilePictureSet
		{
			public string Name;
			public FilePictureSetStage[] Stages;
		}

		[Obfuscation]
		private class FilePictureSetStage
		{
			public int Number;
			public int TexNum;
			public sbyte[] Locks;
			[JsonProperty("Main Area")]
			public float[] MainArea;
			[JsonProperty("Trans Type")]
			public sbyte TransType;
			[JsonProperty("Trans Speeds")]
			public float[] TransSpeeds;
			[JsonProperty("Trans End Area")]
			public float[] TransEndArea;
			[JsonProperty("Trans Random Area")]
			public float[] TransRandomArea;
			public sbyte[] RotFlags;
			public float[] RotValues;
			public sbyte Show;
			[JsonProperty("Alpha Level")]
			public float AlphaLevel;
			[JsonProperty("Alpha Blend Type")]
			public sbyte AlphaBlendType;
			[JsonProperty("Alpha Times")]
			public float[] AlphaTimes;
			[JsonProperty("Alpha Throb On")]
			public sbyte AlphaThrobOn;
			[JsonProperty("Alpha Throb Min Level")]
			public float AlphaThrobMinLevel;
			[JsonProperty("Alpha Throb Speed")]
			public float AlphaThrobSpeed;
			[JsonProperty("Alpha Throb Mult")]
			public float AlphaThrobMult;
			[JsonProperty("TC Default")]
			public sbyte TCDefault;
			[JsonProperty("TC TC")]
			public float[] TCTC;
			[JsonProperty("TC Tile")]
			public float[] TCTile;
			[JsonProperty("TC Move")]
			public sbyte TCMove;
			[JsonProperty("TC Speed")]
			public float[] TCSpeed;
			public string Name;
		}

		// Application.
		private AppGame mApp;

		// Texture root path.
		private string mRootPath;

		// Graphics created.
		private bool mGraphicsCreated;

		// Texture list to use.
		private List<TextureEntry> mTextures = new List<TextureEntry>();
		// Picture set list.
		private List<PictureSet> mSets = new List<PictureSet>();

		// Draw area (virtual screen position).
		Dimension mDrawArea;

		public PictureManager(AppGame _TApp)
		{
			mApp = _TApp;

			Reset();
		}

		// Set check value.
		private const sbyte SetCheck = 101;

		// Stage check value.
		private const sbyte StageCheck = 102;

		static PathResolver mPathResolver;
		public static void SetPathResolver(PathResolver method)
		{
			mPathResolver = method;
		}
		// Initialize.
		public void Reset()
		{
			// Remove textures.
			ClearAllData();

			mGraphicsCreated = false;

			Dimension vsur = new Dimension(0, 0, 640, 480);
			SetDrawArea(in vsur);
		}

		// Get texture draw area.
		public Dimension GetDrawArea()
		{
			return mDrawArea;
		}

		// Check if graphics are created.
		public bool IsGraphicsCreated()
		{
			return mGraphicsCreated;
		}

		// Check set.
		public bool ValidateSet(PictureSet _TSetIn, bool _TAllowEmpty = false)
		{
			if (_TSetIn == null)
			{
				Log2.ReportIncorrectParameters(null);
				return false;
			}

			if (_TSetIn.CheckValue != 101)
			{
				Log2.Error("Check value is " + _TSetIn.CheckValue + ".");
				return false;
			}

			if (!_TAllowEmpty && _TSetIn.Stages2.Count < 1)
			{
				Log2.Error("No stages [" + _TSetIn.Stages2.Count + "].");
				return false;
			}

			return true;
		}

		// Add new stage with an empty texture number.
		public bool AddStage(PictureSet _TSetIn)
		{
			// Check variable.
			if (!ValidateSet(_TSetIn, true))
				return false;

			PictureStage NewStage = new PictureStage() { CheckValue = 102, TexNum2 = -1 };

			_TSetIn.Stages2.Add(NewStage);

			// Done.
			return true;
		}

		// Check set and stage.
		public bool ValidateStage(PictureSet _TSetIn, PictureStage _TStageIn)
		{
			if (!ValidateSet(_TSetIn, false))
				return false;

			// Check variable.
			if (_TStageIn == null)
			{
				Log2.ReportIncorrectParameters(null);
				return false;
			}

			if (_TStageIn.CheckValue != 102)
			{
				Log2.Error("Check value is " + _TStageIn.CheckValue + ".");
				return false;
			}

			return true;
		}

		// Clear a set's stages.
		public void ClearSetStagesAt(int _TSet)
		{
			if (_TSet < 0 || _TSet >= mSets.Count)
			{
				Log2.Error("Bad setNum " + _TSet + ".");
				return;
			}

			if (!ValidateSet(mSets[_TSet]))
				return;

			mSets[_TSet].Stages2.Clear();
		}

		public void ClearSetStages(PictureSet _TSetIn)
		{
			if (!ValidateSet(_TSetIn))
				return;

			_TSetIn.Stages2.Clear();
		}

		// Clear all textures and sets.
		public void ClearAllData()
		{
			// Clear texture list.
			mTextures.Clear();

			// Clear sets.
			if (mSets.Count > 0)
			{
				for (int Index = 0; Index < mSets.Count; Index++)
					ClearSetStages(mSets[Index]);
			}
			mSets.Clear();
		}

		// Set texture path.
		public void SetRootPath(string _TFilePath)
		{
			mRootPath = _TFilePath;
		}

		// Save texture parameters to a file.
		public bool SaveToFile(string _TFilePath, string _TFilename, bool _TNoText)
		{
			if (_TFilename == null || StringExtensions.IsNullOrEmpty(_TFilename))
			{
				Log2.Error("No filename");
				return false;
			}

			// Set path.
			if (_TFilePath != null)
				SetRootPath(_TFilePath);

			string FullPath;

			if (_TFilePath != null && _TFilename != null)
				FullPath = _TFilePath + "/" + _TFilename;
			else
				FullPath = _TFilename;

			// The .ttx extension is only added with _TNoText; otherwise the filename is used as
			// given.
			if (_TNoText)
				FullPath += ".ttx";

			// Create instance.
			FileData SaveFile = new FileData();

			// Positions.
			SaveFile.DrawArea = new float[]
			{
				mDrawArea.X, mDrawArea.Y,
				mDrawArea.W, mDrawArea.H,
			};

			// Prepare texture data.
			SaveFile.Textures = new FileDataTexture[mTextures.Count];
			for (int i = 0; i < mTextures.Count; i++)
			{
				TextureEntry Texs = mTextures[i];

				// Store.
				SaveFile.Textures[i] = new FileDataTexture()
				{
					// Texture number.
					Number = i,
					// Path.
					Path = Texs.Path2,
					// Filename.
					Filename = Texs.Filename2,
				};
			}

			SaveFile.Sets = new FilePictureSet[mSets.Count];
			for (int i = 0; i < mSets.Count; i++)
			{
				PictureSet Set = mSets[i];

				SaveFile.Sets[i] = new FilePictureSet()
				{
					Name = Set.Name2,
					Stages = new FilePictureSetStage[Set.Stages2.Count],
				};

				for (int j = 0; j < Set.Stages2.Count; j++)
				{
					PictureStage Stage = Set.Stages2[j];

					SaveFile.Sets[i].Stages[j] = new FilePictureSetStage()
					{
						// Stage number.
						Number = j,

						// Texture number.
						TexNum = Stage.TexNum2,
						// Locks.
						Locks = new sbyte[]
						{
							BoolExtensions.ToSByte(Stage.LockMove), // Lock move
							BoolExtensions.ToSByte(Stage.LockRotate), // Lock rotate
							BoolExtensions.ToSByte(Stage.LockAlpha), // Lock alpha
							BoolExtensions.ToSByte(Stage.LockTexCoords), // Lock TC
						},

						// -> Transform.

						MainArea = Get4PcFloat(
							Stage.Move.MainArea2),

						TransType = (sbyte)Stage.Move.TransType2,
						TransSpeeds = new float[]
						{
							Stage.Move.TransSpeed1,
							Stage.Move.TransSpeed2,
						},
						TransEndArea = Get4PcFloat(
							Stage.Move.TransEndArea2),
						TransRandomArea = Get4PcFloat(
							Stage.Move.TransRandomArea2),

						RotFlags = new sbyte[]
						{
							BoolExtensions.ToSByte(Stage.Rotate.RotateOn),
							Stage.Rotate.RotateType,
						},
						RotValues = new float[]
						{
							Stage.Rotate.RotateStart,
							Stage.Rotate.RotateEnd,
							Stage.Rotate.RotateSpeed1,
							Stage.Rotate.RotateSpeed2,
						},

						// -> Alpha.

						Show = BoolExtensions.ToSByte(Stage.Alpha.Show2),
						AlphaLevel = Stage.Alpha.AlphaLevel2,
						AlphaBlendType = Stage.Alpha.AlphaBlendType2,
						AlphaTimes = new float[]
						{
							Stage.Alpha.AlphaTime1,
							Stage.Alpha.AlphaTime2,
							Stage.Alpha.AlphaTime3,
							Stage.Alpha.AlphaTime4,
						},
						AlphaThrobOn = BoolExtensions.ToSByte(Stage.Alpha.AlphaThrobOn2),
						AlphaThrobMinLevel = Stage.Alpha.AlphaThrobMinLevel2,
						AlphaThrobSpeed = Stage.Alpha.AlphaThrobSpeed2,
						AlphaThrobMult = Stage.Alpha.AlphaThrobMult2,

						// -> TC.
						TCDefault = BoolExtensions.ToSByte(Stage.TexCoords.TCDefault2),
						TCTC = new float[]
						{
							Stage.TexCoords.TCCoords.TU1,
							Stage.TexCoords.TCCoords.TV1,
							Stage.TexCoords.TCCoords.TU2,
							Stage.TexCoords.TCCoords.TV2,
						},
						TCTile = Get4PcFloat(Stage.TexCoords.TileScale),
						TCMove = BoolExtensions.ToSByte(Stage.TexCoords.TCMove2),
						TCSpeed = Get4PcFloat(Stage.TexCoords.MoveSpeed),
					};
				}
			}

			if (!DataFile.WriteJson<FileData>(FullPath, SaveFile))
				return false;

			// Done.
			return true;
		}

		// Load texture parameters from a file.
		public bool LoadFromFile(string _TFilePath, string _TFilename, bool _TNoText)
		{
			// Current figures.
			DisposeGraphics();
			// Reset clears everything, so a failed load leaves the manager empty instead of partly
			// filled.
			Reset();

			// Check variables.
			if (StringExtensions.IsNullOrEmpty(_TFilename))
			{
				Log2.Error("No filename");
				return false;
			}

			// Set path.
			if (_TFilePath != null)
				SetRootPath(_TFilePath);

			string FullPath;

			if (_TFilePath != null && _TFilename != null)
				FullPath = _TFilePath + "/" + _TFilename;
			else
				FullPath = _TFilename;

			if (_TNoText)
				FullPath += ".ttx";

			// Exist?
			if (!DataFile.FileExists(FullPath, true))
			{
				ClearAllData();
				return false;
			}

			// Default area in case DrawArea is missing; a missing or short array throws in the try
			// block below and clears the load.
			mDrawArea = new Dimension(0, 0, 640, 480);

			FileData LoadFile = DataFile.ReadJson<FileData>(FullPath, true);
			if (LoadFile == null)
			{
				ClearAllData();
				return false;
			}
			try
			{
				// Set draw area.
				mDrawArea = new Dimension(
					LoadFile.DrawArea[0], LoadFile.DrawArea[1],
					LoadFile.DrawArea[2], LoadFile.DrawArea[3]);

				// Textures.
				if (LoadFile.Textures != null)
				{
					foreach (FileDataTexture Tex in LoadFile.Textures)
					{
						// Prepare.
						TextureEntry Texs = new TextureEntry()
						{
							// Path.
							Path2 = Tex.Path,
							// File.
							Filename2 = Tex.Filename,
						};

						// Store.
						mTextures.Add(Texs);
					}
				}

				// Sets.
				if (LoadFile.Sets != null)
				{
					foreach (FilePictureSet Set in LoadFile.Sets)
					{
						// Prepare.
						PictureSet SetStuff = new PictureSet()
						{
							Name2 = Set.Name,
						};

						if (StringExtensions.IsNullOrEmpty(SetStuff.Name2))
							SetStuff.Name2 = "Set " + mSets.Count;

						// Stages2 is never null here, so Set.Stages is always read; a set with no
						// Stages array throws.
						if (SetStuff.Stages2 != null)
						{
							// Create new list.
							SetStuff.Stages2 = new List<PictureStage>();

							// Stages.
							foreach (FilePictureSetStage Stage in Set.Stages)
							{
								PictureStage StageStuff = ImportStage(Stage);
								// No nulls.
								if (StageStuff != null)
									SetStuff.Stages2.Add(StageStuff);
							}
						}

						// Sets that end up without stages are dropped, so every loaded set passes
						// ValidateSet.
						if (SetStuff.Stages2 != null && SetStuff.Stages2.Count > 0)
						{
							SetStuff.CheckValue = 101;
							// Add set.
							mSets.Add(SetStuff);
						}
					}
				}

				// Layers.
				if (LoadFile.Layers != null)
				{
					// Each Layers entry becomes a set holding that one stage.
					foreach (FilePictureSetStage Layer in LoadFile.Layers)
					{
						PictureSet LayerStuff = new PictureSet()
						{
							// Prepare information.
							Name2 = Layer.Name,
						};

						if (StringExtensions.IsNullOrEmpty(LayerStuff.Name2))
							LayerStuff.Name2 = "Layer " + mSets.Count;

						// Add stage.
						PictureStage LayerStageStuff = ImportStage(Layer);
						if (LayerStageStuff != null)
						{
							LayerStuff.Stages2.Add(LayerStageStuff);
							LayerStuff.CheckValue = 101;
							// Add.
							mSets.Add(LayerStuff);
						}
					}
				}
			}
			catch (Exception Something)
			{// Report.
				Log2.LogException(Something, null);

				// Remove textures.
				ClearAllData();
				return false;
			}

			// Update positions.
			UpdateAnimation();

			// Done.
			return true;
		} // LoadFromFile

		// Create stage from loaded data.
		private PictureStage ImportStage(FilePictureSetStage Stage)
		{
			PictureStage StageStuff = new PictureStage()
			{
				// Texture number.
				TexNum2 = Stage.TexNum,

				// Flags.
				LockMove = Stage.Locks == null ? false : SByteExtensions.ToBool(Stage.Locks[0]), // Lock move
				LockRotate = Stage.Locks == null ? false : SByteExtensions.ToBool(Stage.Locks[1]), // Lock rotate
				LockAlpha = Stage.Locks == null ? false : SByteExtensions.ToBool(Stage.Locks[2]), // Lock alpha
				LockTexCoords = Stage.Locks == null ? false : SByteExtensions.ToBool(Stage.Locks[3]), // Lock TC

				// -> Transform.
				Move = new MoveSettings()
				{
					MainArea2 = GetDimension4PcFloat(Stage.MainArea),

					TransType2 = (TransitionType)Stage.TransType,
					TransSpeed1 = Stage.TransSpeeds[0],
					TransSpeed2 = Stage.TransSpeeds[1],
					TransEndArea2 = GetDimension4PcFloat(Stage.TransEndArea),
					TransRandomArea2 = GetDimension4PcFloat(Stage.TransRandomArea),
				},

				Rotate = new RotateSettings()
				{
					RotateOn = SByteExtensions.ToBool(Stage.RotFlags[0]),
					RotateType = Stage.RotFlags[1],
					RotateStart = Stage.RotValues[0],
					RotateEnd = Stage.RotValues[1],
					RotateSpeed1 = Stage.RotValues[2],
					RotateSpeed2 = Stage.RotValues[3],
				},

				// -> Alpha.
				Alpha = new AlphaSettings()
				{
					Show2 = SByteExtensions.ToBool(Stage.Show),
					AlphaLevel2 = Stage.AlphaLevel,
					AlphaBlendType2 = Stage.AlphaBlendType,
					AlphaTime1 = Stage.AlphaTimes == null ? 0 : Stage.AlphaTimes[0],
					AlphaTime2 = Stage.AlphaTimes == null ? 0 : Stage.AlphaTimes[1],
					AlphaTime3 = Stage.AlphaTimes == null ? 0 : Stage.AlphaTimes[2],
					AlphaTime4 = Stage.AlphaTimes == null ? 0 : Stage.AlphaTimes[3],
					AlphaThrobOn2 = SByteExtensions.ToBool(Stage.AlphaThrobOn),
					AlphaThrobMinLevel2 = Stage.AlphaThrobMinLevel,
					AlphaThrobSpeed2 = Stage.AlphaThrobSpeed,
					AlphaThrobMult2 = Stage.AlphaThrobMult,
				},

				// -> TC.
				TexCoords = new TexCoordSettings()
				{
					DefaultCoords = new TexCoords(0, 0, 1, 1),

					TCDefault2 = SByteExtensions.ToBool(Stage.TCDefault),
					TCCoords = new TexCoords(
						Stage.TCTC[0],
						Stage.TCTC[1],
						Stage.TCTC[2],
						Stage.TCTC[3]),
					TileScale = Get2PcFloat(Stage.TCTile),
					TCMove2 = SByteExtensions.ToBool(Stage.TCMove),
					MoveSpeed = Get2PcFloat(Stage.TCSpeed),
				},
				State = new StageState(),
			};

			// Make sure no miscount errors.
			if (StageStuff.TexNum2 < -1 || StageStuff.TexNum2 >= mTextures.Count)
				StageStuff.TexNum2 = -1;

			// Update.
			ApplyStageSettings(StageStuff);

			// The check value is set last, so ValidateStage rejects a stage until it is fully
			// built.
			StageStuff.CheckValue = 102;

			return StageStuff;
		}

		private float[] Get4PcFloat(Dimension _TDim)
		{
			return new float[]
			{
				_TDim.X, _TDim.Y,
				_TDim.W, _TDim.H,
			};
		}
		/// <summary>
		/// Two-element array for Vector2 values despite the name.
		/// </summary>
		private float[] Get4PcFloat(Vector2 _TDim)
		{
			return new float[]
			{
				_TDim.X, _TDim.Y,
			};
		}

		private Dimension GetDimension4PcFloat(float[] _TDim)
		{
			return new Dimension(
				_TDim[0], _TDim[1],
				_TDim[2], _TDim[3]);
		}
		private Vector2 Get2PcFloat(float[] _TVec)
		{
			Vector2 Result = new Vector2(
				_TVec[0],
				_TVec[1]);
			return Result;
		}

		// Create set.
		// SetName string (optional).
		public bool AddSet(string _TSetName)
		{
			PictureSet NewSet = new PictureSet() { CheckValue = SetCheck };

			// Name given?
			if (_TSetName != null && StringExtensions.IsNotNullOrEmpty(_TSetName))
				NewSet.Name2 = _TSetName;
			// Create name.
			else
				NewSet.Name2 = "Set " + mSets.Count;

			// Start timer.
			UpdateGuiStartTimer(NewSet.Progress);

			// Add new set.
			mSets.Add(NewSet);

			// Call.
			return ResetLastStage(mSets[mSets.Count - 1]);
		}

		// Restart a set's progress.
		public void ResetSetProgress(int _TSet)
		{
			if (_TSet < 0 || _TSet >= mSets.Count)
			{
				Log2.Error("Invalid set num " + _TSet + ".");
				return;
			}
			UpdateGuiStartTimer(mSets[_TSet].Progress);
		}


		// Restart the progress timer.
		void UpdateGuiStartTimer(SetProgress _TProgress)
		{
			// Reset time.
			_TProgress.StageIndex = 0;
			_TProgress.Slot = 0;
			_TProgress.StageStartTime = mApp.GameTime;
		}

		// Add new stage with default values.
		public bool ResetLastStage(PictureSet _TSetIn)
		{
			// Check variable.
			if (_TSetIn == null || _TSetIn.CheckValue != 101)
			{
				Log2.ReportInternalError(null);
				return false;
			}

			// New Stage.
			if (!AddStage(_TSetIn))
				return false;

			PictureStage Stage = _TSetIn.Stages2[_TSetIn.Stages2.Count - 1];
			Stage.TexNum2 = -1;
			// Main area.
			Stage.Move.MainArea2 = new Dimension(0, 0, 1, 1);

			// Texture area.
			Stage.TexCoords.DefaultCoords = new TexCoords(0, 0, 1, 1);


			// Rotation.
			Stage.Rotate.RotateOn = false;
			Stage.Rotate.RotateType = 0;
			Stage.Rotate.RotateStart = 0;
			Stage.Rotate.RotateEnd = 0;
			Stage.Rotate.RotateSpeed1 = 0;
			Stage.Rotate.RotateSpeed2 = 1;

			// Alpha.
			Stage.Alpha.Show2 = true;
			Stage.Alpha.AlphaTime1 = 0;
			Stage.Alpha.AlphaTime2 = 0;
			Stage.Alpha.AlphaTime3 = 1;
			Stage.Alpha.AlphaTime4 = 0;
			Stage.Alpha.AlphaLevel2 = 1;
			Stage.Alpha.AlphaBlendType2 = (sbyte)0;
			Stage.Alpha.AlphaThrobOn2 = false;
			Stage.Alpha.AlphaThrobMinLevel2 = 0;
			Stage.Alpha.AlphaThrobSpeed2 = 0.5f;
			Stage.Alpha.AlphaThrobMult2 = 1;

			// Default texture coordinates.
			Stage.TexCoords.TCDefault2 = true;
			Stage.TexCoords.TCCoords = new TexCoords(0, 0, 1, 1);
			Stage.TexCoords.TileScale = new Vector2(1, 1);
			// No change.
			Stage.TexCoords.TCMove2 = false;
			Stage.TexCoords.MoveSpeed = Vector2.Zero;

			// Apply start values.
			ApplyStageSettings(Stage);

			return true;
		}

		// Applies start values.
		public void ApplyStageSettings(PictureStage _TSt)
		{
			if (_TSt == null)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}

			StageState StageData = _TSt.State;

			// Transformation.
			StageData.Move.Progress = 0;
			// Direction 1 means moving towards the end area first.
			StageData.Move.Direction = 1;
			StageData.Move.CurrentArea = new Dimension(in _TSt.Move.MainArea2);

			// Rotation.
			StageData.Rotate.Angle = _TSt.Rotate.RotateStart;
			StageData.Rotate.Direction = 1;

			// Timed changes.
			StageData.Alpha.Alpha = 0;
			StageData.Alpha.AlphaProgress = 0;
			// Throb alpha and progress restart at 0 before the times are copied.
			ApplyAlphaSettings(in _TSt.Alpha, ref StageData.Alpha);
			ApplyStageUv(ref _TSt);
			ApplyMoveLimits(in _TSt.Move, ref StageData.Move);
		}

		// Times.
		public void ApplyAlphaSettings(in AlphaSettings _TAlphaSet, ref AlphaState _TTimes)
		{
			if (_TAlphaSet == null || _TTimes == null)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}

			// Fade times for both slots.
			for (int i = 0; i < 2; i++)
			{
				_TTimes.Step1Times[i] = _TAlphaSet.AlphaTime1;
				_TTimes.Step2Times[i] = _TAlphaSet.AlphaTime2;
				_TTimes.Step3Times[i] = _TAlphaSet.AlphaTime3;
				_TTimes.Step4Times[i] = _TAlphaSet.AlphaTime4;
			}

			// Second slot: limited to 5.
			if (_TAlphaSet.AlphaTime1 > 5)
				_TTimes.Step1Times[1] = 5;
			if (_TAlphaSet.AlphaTime2 > 5)
				_TTimes.Step2Times[1] = 5;
			if (_TAlphaSet.AlphaTime3 > 5)
				_TTimes.Step3Times[1] = 5;
			if (_TAlphaSet.AlphaTime4 > 5)
				_TTimes.Step4Times[1] = 5;

			// Second slot: long times shortened further.
			if (_TAlphaSet.AlphaTime1 > 10)
				_TTimes.Step1Times[1] /= 10f;
			if (_TAlphaSet.AlphaTime2 > 10)
				_TTimes.Step2Times[1] /= 10f;
			if (_TAlphaSet.AlphaTime3 > 10)
				_TTimes.Step3Times[1] /= 10f;
			if (_TAlphaSet.AlphaTime4 > 10)
				_TTimes.Step4Times[1] /= 10f;


			// Total times.
			for (int i = 0; i < 2; i++)
			{
				// StepTotals is the full stage length for each slot; UpdateAnimation moves to the
				// next stage once this time has passed since the stage start.
				_TTimes.StepTotals[i] =
					_TTimes.Step3Times[i] +
					_TTimes.Step1Times[i] +
					_TTimes.Step2Times[i] +
					_TTimes.Step4Times[i];
			}
		}

		// Set current texture coordinates of a stage.
		public void SetStageUv(int _TSet, int _TStage)
		{
			// Check variable.
			if (_TSet < 0 || _TSet >= mSets.Count)
			{
				Log2.Error("Bad set num: " + _TSet);
				return;
			}

			if (_TStage < 0 || _TStage >= mSets[_TSet].Stages2.Count)
			{
				Log2.Error("Bad stage num: " + _TStage);
				return;
			}

			PictureStage Stage = mSets[_TSet].Stages2[_TStage];

			// Default?
			if (Stage.TexCoords.TCDefault2)
			{
				Stage.State.TexCoords.Coords = new TexCoords(0, 0, Stage.TexCoords.TileScale.X, Stage.TexCoords.TileScale.Y);
			}
			// Not default.
			else
			{
				Stage.State.TexCoords.Coords = new TexCoords(Stage.TexCoords.TCCoords);
			}

		} // SetStageUv

		public void ApplyStageUv(ref PictureStage Stage)
		{
			// Check variable.
			if (Stage == null)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}

			// Default?
			if (Stage.TexCoords.TCDefault2)
			{
				Stage.State.TexCoords.Coords = new TexCoords(0, 0, Stage.TexCoords.TileScale.X, Stage.TexCoords.TileScale.Y);
			}
			// Not default.
			else
			{
				Stage.State.TexCoords.Coords = new TexCoords(Stage.TexCoords.TCCoords);
			}

		} // ApplyStageUv

		// Pick a random position for random transitions.
		public void ApplyMoveLimits(in MoveSettings _TMoveSet, ref MoveState _TMoveData)
		{
			if (_TMoveSet == null || _TMoveData == null)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}

			// Check values.
			if (_TMoveSet.TransType2 != TransitionType.Random)
				return;

			// Bounds.
			_TMoveData.LockPosition.X = DesktopHelper.RandomRangeFloat(_TMoveSet.TransRandomArea2.X, (_TMoveSet.TransRandomArea2.X + _TMoveSet.TransRandomArea2.W) - _TMoveSet.MainArea2.W, false);
			_TMoveData.LockPosition.Y = DesktopHelper.RandomRangeFloat(_TMoveSet.TransRandomArea2.Y, (_TMoveSet.TransRandomArea2.Y + _TMoveSet.TransRandomArea2.H) - _TMoveSet.MainArea2.H, false);
		}

		// Remove stage (or all if 1 left).
		// Recreates graphics if active.
		public bool RemoveStage(PictureSet _TSetIn, int _TStage)
		{
			if (!ValidateSet(_TSetIn))
				return false;

			if (_TStage < 0 || _TStage >= _TSetIn.Stages2.Count)
			{
				Log2.Error("Invalid stage num " + _TStage + ".");
				return false;
			}

			// Must recreate later.
			bool HadGraphics = IsGraphicsCreated();

			// Remove all of the graphics.
			DisposeGraphics();

			// Remove stage.
			if (_TSetIn.Stages2.Count == 1)
				_TSetIn.Stages2.Clear();
			else
				_TSetIn.Stages2.RemoveAt(_TStage);

			// Restart progress if the current stage is gone.
			if (_TSetIn.Progress.StageIndex >= _TSetIn.Stages2.Count)
				UpdateGuiStartTimer(_TSetIn.Progress);

			// Recreate old.
			if (HadGraphics)
				CreateGraphics();

			return true;
		}

		// Remove set.
		public bool RemoveSet(int _TSet)
		{
			if (_TSet < 0 || _TSet >= mSets.Count)
			{
				Log2.Error("Invalid set num " + _TSet + ".");
				return false;
			}

			// Recreate graphics?
			bool HadGraphics = IsGraphicsCreated();

			// Remove all of the graphics.
			DisposeGraphics();

			if (mSets.Count == 1)
			{
				ClearSetStagesAt(0);
				// Remove set.
				mSets.Clear();
			}
			else
			{
				// Reset.
				ClearSetStagesAt(_TSet);
				// Remove set.
				mSets.RemoveAt(_TSet);
			}

			// Recreate old textures.
			if (HadGraphics)
				CreateGraphics();

			// Done.
			return true;
		}


		// Add new texture (filename and path) to the list.
		public bool AddTexture(string _TFilePath, string _TFilename)
		{
			if (_TFilename == null || StringExtensions.IsNullOrEmpty(_TFilename))
			{
				Log2.Error("No filename");
				return false;
			}

			// Complete path.
			string FullPath;

			if (StringExtensions.IsNotNullOrEmpty(_TFilePath))
				FullPath = _TFilePath + "/" + _TFilename;
			else if (StringExtensions.IsNotNullOrEmpty(mRootPath))
				FullPath = mRootPath + "/" + _TFilename;
			else
				FullPath = _TFilename;

			// Exist?
			if (!DataFile.FileExists(FullPath, true))
				return false;

			// Create new instance.
			TextureEntry Texs = new TextureEntry()
			{
				// Path.
				Path2 = _TFilePath,
				// File.
				Filename2 = _TFilename,
			};

			// Add.
			mTextures.Add(Texs);

			// Restart.
			if (mGraphicsCreated)
			{
				// Rebuilding lets the new texture load if a visible stage already points at its
				// index.
				DisposeGraphics();
				CreateGraphics();
			}

			// Done.
			return true;
		}

		// Remove texture.
		public bool RemoveTexture(int _TTex)
		{
			if (mTextures == null)
			{
				Log2.Error("No textures");
				return false;
			}

			if (_TTex < 0 || _TTex >= mTextures.Count)
			{
				Log2.Error("Invalid tex num " + _TTex + ".");
				return false;
			}

			// Must recreate later.
			bool HadGraphics = mGraphicsCreated;

			// Remove all of the graphics.
			DisposeGraphics();

			// Take out texture, move any others, invalidate stage texture.
			for (int i = 0; i < GetSetCount(); i++)
			{
				for (int j = 0; j < GetStageCount(mSets[i]); j++)
				{
					PictureStage Stage = GetStage(mSets[i], j);
					if (Stage != null)
					{
						// Later texture indices shift down by one to follow the list removal;
						// stages that used the removed texture get -1.
						if (Stage.TexNum2 > _TTex)
							Stage.TexNum2--;
						else if (Stage.TexNum2 == _TTex)
							Stage.TexNum2 = -1; // Invalid
					}
				}
			}

			// Removal happens after the indices are renumbered, so the comparison above uses the
			// old positions.
			mTextures.RemoveAt(_TTex);

			// Recreate textures.
			if (HadGraphics)
				CreateGraphics();

			// Done.
			return true;
		}

		// Get number of textures.
		public int GetTextureCount()
		{
			return mTextures.Count;
		}

		// Get texture.
		public TextureEntry GetTexture(int _TTex)
		{
			if (_TTex < 0 || _TTex >= mTextures.Count)
			{
				Log2.Error("Invalid tex num " + _TTex + ".");
				return null;
			}
			return mTextures[_TTex];
		}

		// Get set count.
		public int GetSetCount()
		{
			return mSets.Count;
		}

		// Get set.
		public PictureSet GetSet(int _TSet)
		{
			if (_TSet < 0 || _TSet >= mSets.Count)
			{
				Log2.Error("Invalid set num " + _TSet + ".");
				return null;
			}

			if (mSets[_TSet].Stages2.Count < 1)
			{
				Log2.Error("Set num " + _TSet + " has no stages.");
				return null;
			}

			return mSets[_TSet];
		}

		// Get set state.
		public SetProgress GetSetRuntime(int _TSet)
		{
			if (_TSet < 0 || _TSet >= mSets.Count)
			{
				Log2.Error("Invalid set num " + _TSet + ".");
				return null;
			}

			return mSets[_TSet].Progress;
		}

		// Get number of stages in a set.
		public int GetStageCount(PictureSet _TSetIn)
		{
			if (_TSetIn == null)
			{
				Log2.ReportIncorrectParameters(null);
				return 0;
			}
			return _TSetIn.Stages2.Count;
		}

		// Get stage.
		public PictureStage GetStage(PictureSet _TSetIn, int _TStage)
		{
			if (_TSetIn == null)
			{
				Log2.ReportIncorrectParameters(null);
				return null;
			}
			if (_TStage < 0 || _TStage >= _TSetIn.Stages2.Count)
			{
				Log2.Error("Invalid stage num " + _TStage + ".");
				return null;
			}
			return _TSetIn.Stages2[_TStage];
		}
		public StageState GetStageState(PictureSet _TSetIn, int _TStage)
		{
			if (_TSetIn == null)
			{
				Log2.ReportIncorrectParameters(null);
				return null;
			}
			if (_TStage < 0 || _TStage >= _TSetIn.Stages2.Count)
			{
				Log2.Error("Invalid stage num " + _TStage + ".");
				return null;
			}
			return _TSetIn.Stages2[_TStage].State;
		}

		// Load the textures that are used by visible stages.
		public bool CreateGraphics()
		{
			// Success?
			bool Success = true;

			// No textures?
			if (mTextures.Count < 1)
			{
				mGraphicsCreated = true;
				return true;
			}

			// Already created?
			if (mGraphicsCreated)
				Log2.Error("Graphics already created (continuing...)");

			for (int i = 0; i < mTextures.Count; i++)
			{
				TextureEntry SaveTexture = mTextures[i];

				// Texture defined?
				if (StringExtensions.IsNotNullOrEmpty(SaveTexture.Filename2))
				{
					// Used?
					bool UsesTex = false;
					for (int j = 0; j < mSets.Count; j++)
					{
						// GetSet returns null for sets without stages and logs an error for each.
						PictureSet Set = GetSet(j);
						if (Set != null)
						{
							for (int k = 0; k < Set.Stages2.Count; k++)
							{
								PictureStage Stage = Set.Stages2[k];
								if (Stage.TexNum2 == i)
								{
									bool Shown;

									// A locked later stage uses stage 0's Show2. A texture is only
									// loaded when some visible stage uses it.
									if (k == 0 || !Stage.LockAlpha)
									{
										// Use this stage alpha.
										Shown = Stage.Alpha.Show2;
									}
									else
									{
										// Use first stage alpha.
										Shown = Set.Stages2[0].Alpha.Show2;
									}

									if (Shown)
									{
										UsesTex = true;
										// Setting both loop counters to their limits, together
										// with the break, leaves all the loops once a user is
										// found.
										k = Set.Stages2.Count;
										j = mSets.Count;
										break;
									}
								}
							}
						}
					}

					// Texture used?
					if (UsesTex)
					{
						// Load mode.
						bool GifSource = false;
						int TxSize1 = SaveTexture.Filename2.Length;
						// PNG and TGA files are loaded with RequireAlpha; all others use Auto.
						if (TxSize1 > 4 && (SaveTexture.Filename2.Substring(TxSize1 - 4).Equals(".png", StringComparison.OrdinalIgnoreCase) ||
							 SaveTexture.Filename2.Substring(TxSize1 - 4).Equals(".tga", StringComparison.OrdinalIgnoreCase)))
							GifSource = true;

						string SaveFile = null;

						// Location provided by program.
						if (mPathResolver != null)
						{
							// Try to get tex path.
							if (StringExtensions.IsNotNullOrEmpty(SaveTexture.Path2))
								SaveFile = mPathResolver(SaveTexture.Path2, SaveTexture.Filename2);
							else if (mRootPath != null)
								SaveFile = mPathResolver(mRootPath, SaveTexture.Filename2);
							else
								SaveFile = mPathResolver(null, SaveTexture.Filename2);

							// No file returned?
							if (StringExtensions.IsNullOrEmpty(SaveFile))
							{
								// Error.
								Log2.Error("No file returned for <" + SaveTexture.Filename2 + ">");
								Success = false;
							}
						}
						// Texture path.
						else if (StringExtensions.IsNotNullOrEmpty(SaveTexture.Path2))
							SaveFile = SaveTexture.Path2 + "/" + SaveTexture.Filename2;
						// Main texture path.
						else if (StringExtensions.IsNotNullOrEmpty(mRootPath))
							SaveFile = mRootPath + "/" + SaveTexture.Filename2;
						// Texture name only.
						else
							SaveFile = SaveTexture.Filename2;

						if (StringExtensions.IsNotNullOrEmpty(SaveFile))
						{
							// Verify file.
							if (DataFile.FileExists(SaveFile, true))
							{
								// Create texture.
								if (SaveTexture.Picture == null)
									SaveTexture.Picture = new ManagedTexture(mApp, "Picture", false);

								// Alpha source?
								if (GifSource)
									SaveTexture.Picture.LoadImage(SaveFile, true, ManagedTexture.TextureAlphaMode.RequireAlpha);
								// Other source.
								else
									SaveTexture.Picture.LoadImage(SaveFile, false, ManagedTexture.TextureAlphaMode.Auto);


								// Success?
								if (!SaveTexture.Picture.HasTexture())
									Success = false;
							}
							// Not found.
							else
								Success = false;
						}
					}
				} // Texture filename defined.
				else
				{
					Log2.Error("No texture filename");

					// Failure.
					Success = false;
				}
			}

			// Done.
			mGraphicsCreated = true;
			return Success;
		}

		// Release all textures.
		public void DisposeGraphics()
		{
			// Nothing is released unless CreateGraphics ran, so textures loaded some other way are
			// left alone.
			if (!mGraphicsCreated)
				return;

			for (int i = 0; i < mTextures.Count; i++)
			{
				TextureEntry SaveTexture = mTextures[i];
				if (SaveTexture.Picture != null)
				{
					SaveTexture.Picture.ReleaseTexture();
					SaveTexture.Picture = null;
				}
			}

			mGraphicsCreated = false;
		}

		// Advance transforms, rotation, throbbing and texture scrolling.
		// _TScale multiplies the fixed step.
		public void UpdateAnimation(float _TScale = 1)
		{
			float Step = mApp.FixedStepSeconds * _TScale;

			for (int i = mSets.Count, SetIndex = 0; SetIndex < i; SetIndex++)
			{
				// Get current set.
				PictureSet Set = mSets[SetIndex];

				// Get state.
				SetProgress Progress = Set.Progress;
				if (Progress.StageIndex >= 0 && Progress.StageIndex < Set.Stages2.Count)
				{
					// Prepare variables.
					MoveSettings MoveSet;
					MoveState MoveData;
					RotateSettings RotSet;
					RotateState RotData;
					AlphaSettings AlphaSet;
					AlphaState AlphaData;
					TexCoordSettings TcSet;
					TexCoordState TcData;
					// Data of the current.
					PictureStage Stage = Set.Stages2[Progress.StageIndex];
					StageState StageData = Set.Stages2[Progress.StageIndex].State;

					if (Set.Stages2.Count > 1) // Multiple stages.
					{
						// Time flags.
						if (Progress.StageIndex > 0 && Stage.LockAlpha)
						{
							AlphaData = Set.Stages2[0].State.Alpha;
						}
						else // Use current stage timer.
						{
							AlphaData = StageData.Alpha;
						}


						// End of time?
						if (mApp.GameTime >= Progress.StageStartTime +
								 AlphaData.StepTotals[(int)Progress.Slot]
							 )
						{
							// The start time is set to the current time, not start plus total, so
							// any overshoot within the update is dropped rather than carried into
							// the next stage.
							Progress.StageStartTime = mApp.GameTime;
							Progress.StageIndex++;

							// Too much.
							if (Progress.StageIndex >= Set.Stages2.Count)
								Progress.StageIndex = 0;

							// Update.
							Stage = Set.Stages2[Progress.StageIndex];
							StageData = Set.Stages2[Progress.StageIndex].State;
						}

						// Later stage.
						if (Progress.StageIndex > 0)
						{
							if (Stage.LockMove)
							{
								MoveSet = Set.Stages2[0].Move;
								MoveData = Set.Stages2[0].State.Move;
							}
							else
							{
								MoveSet = Stage.Move;
								MoveData = StageData.Move;
							}

							if (Stage.LockRotate)
							{
								RotSet = Set.Stages2[0].Rotate;
								RotData = Set.Stages2[0].State.Rotate;
							}
							else
							{
								RotSet = Stage.Rotate;
								RotData = StageData.Rotate;
							}

							if (Stage.LockAlpha)
							{
								AlphaSet = Set.Stages2[0].Alpha;
								AlphaData = Set.Stages2[0].State.Alpha;
							}
							else
							{
								AlphaSet = Stage.Alpha;
								AlphaData = StageData.Alpha;
							}

							if (Stage.LockTexCoords)
							{
								TcSet = Set.Stages2[0].TexCoords;
								TcData = Set.Stages2[0].State.TexCoords;
							}
							else
							{
								TcSet = Stage.TexCoords;
								TcData = StageData.TexCoords;
							}
						}
						// First.
						else
						{
							MoveSet = Stage.Move;
							MoveData = StageData.Move;
							RotSet = Stage.Rotate;
							RotData = StageData.Rotate;
							AlphaSet = Stage.Alpha;
							AlphaData = StageData.Alpha;
							TcSet = Stage.TexCoords;
							TcData = StageData.TexCoords;
						}

					}
					else // One stage only.
					{
						MoveSet = Stage.Move;
						MoveData = StageData.Move;
						RotSet = Stage.Rotate;
						RotData = StageData.Rotate;
						AlphaSet = Stage.Alpha;
						AlphaData = StageData.Alpha;
						TcSet = Stage.TexCoords;
						TcData = StageData.TexCoords;
					}

					// Change.
					if (MoveSet.TransType2 > TransitionType.None)
					{
						if (MoveSet.TransType2 == TransitionType.Repeat)
						{ // Repeat
							// Repeat wraps back by one so any overshoot is kept. Example: 0.95 +
							// 0.1 gives 0.05.
							MoveData.Progress += MoveSet.TransSpeed1 * MoveSet.TransSpeed2 * Step;
							if (MoveData.Progress >= 1)
							{
								MoveData.Progress--;
							}
						}
						else if (MoveSet.TransType2 != TransitionType.Random)
						{ // Bounce or Sine.
							// Go towards end.
							if (MoveData.Direction >= 0)
							{
								// Bounce and Sine clamp at 0 and 1 and reverse direction there;
								// ComputeMove applies the easing for Sine.
								MoveData.Progress += MoveSet.TransSpeed1 * MoveSet.TransSpeed2 * Step;
								if (MoveData.Progress >= 1)
								{
									MoveData.Progress = 1;
									MoveData.Direction = -1;
								}
							}
							// Return to start.
							else
							{
								MoveData.Progress -= MoveSet.TransSpeed1 * MoveSet.TransSpeed2 * Step;
								if (MoveData.Progress <= 0)
								{
									MoveData.Progress = 0;
									MoveData.Direction = 1;
								}
							}
						}

						// Transform.
						ComputeMove(MoveSet, MoveData, AlphaData);
					}

					if (RotSet.RotateOn) // Rotation.
					{
						if (RotSet.RotateType > 0)
						{
							if (RotSet.RotateType <= 2)
							{
								// Type 1 goes back to the start once it reaches the end angle,
								// which needs the end above the start and a positive speed. Type 2
								// wraps at 360.
								RotData.Angle += RotSet.RotateSpeed1 * RotSet.RotateSpeed2 * Step;
								if (RotSet.RotateType == 1)
								{
									// Restart.
									if (RotData.Angle >= RotSet.RotateEnd)
										RotData.Angle = RotSet.RotateStart;
								}
								else if (RotData.Angle >= 360)
								{
									RotData.Angle -= 360;
								}
							}
							else if (RotSet.RotateType == 3) // Bounce.
							{
								if (RotData.Direction >= 0)
								{
									RotData.Angle += RotSet.RotateSpeed1 * RotSet.RotateSpeed2 * Step;
									// Bounce works whichever of start and end is larger, turning
									// back at the larger one going up and at the smaller one
									// coming down.
									if (RotSet.RotateEnd > RotSet.RotateStart && RotData.Angle >= RotSet.RotateEnd)
									{
										RotData.Angle = RotSet.RotateEnd;
										RotData.Direction = -1;
									}
									else if (RotSet.RotateStart > RotSet.RotateEnd && RotData.Angle >= RotSet.RotateStart)
									{
										RotData.Angle = RotSet.RotateStart;
										RotData.Direction = -1;
									}
								}
								else
								{
									RotData.Angle -= RotSet.RotateSpeed1 * RotSet.RotateSpeed2 * Step;
									if (RotSet.RotateStart < RotSet.RotateEnd && RotData.Angle <= RotSet.RotateStart)
									{
										RotData.Angle = RotSet.RotateStart;
										RotData.Direction = 1;
									}
									else if (RotSet.RotateEnd < RotSet.RotateStart && RotData.Angle <= RotSet.RotateEnd)
									{
										RotData.Angle = RotSet.RotateEnd;
										RotData.Direction = 1;
									}
								}
							}
							else if (RotSet.RotateEnd != RotSet.RotateStart)
							{ // Sine.
								float Range = MathUtil.Abs(RotSet.RotateEnd - RotSet.RotateStart);
								if (RotData.Direction >= 0)
								{
									// Dividing by the range makes the speed behave like degrees
									// per second whatever the size of the sweep. Example: range 90
									// at speed 45 takes 2 s per half sweep.
									RotData.Progress += RotSet.RotateSpeed1 * RotSet.RotateSpeed2 * Step / Range;
									if (RotData.Progress >= 1)
									{
										RotData.Direction = -1;
									}
								}
								else
								{
									RotData.Progress -= RotSet.RotateSpeed1 * RotSet.RotateSpeed2 * Step / Range;
									if (RotData.Progress <= 0)
									{
										RotData.Direction = 1;
									}
								}

								// Change rotation angle.
								float Sweep;
								// Both halves give 0.5 at Progress 0, 0.5 and 1, so the angle does
								// a full sine wave each half, centred on the midpoint of the
								// range.
								if (RotData.Progress < 0.5f)
									Sweep = 0.5f - (float)Math.Sin((1 - (RotData.Progress * 2)) * MathHelper.TwoPi) * 0.5f;
								else
									Sweep = ((float)Math.Sin(((RotData.Progress - 0.5f) * 2) * MathHelper.TwoPi) * 0.5f) + 0.5f;

								if (RotSet.RotateEnd > RotSet.RotateStart)
									RotData.Angle = ((RotSet.RotateEnd - RotSet.RotateStart) * Sweep) + RotSet.RotateStart;
								else
									RotData.Angle = ((RotSet.RotateStart - RotSet.RotateEnd) * Sweep) + RotSet.RotateEnd;
							}
							else // Absolute angle.
							{
								RotData.Angle = RotSet.RotateStart;
							}
						}
						else // No extra effects.
						{
							// Rotation type 0 and negative types keep the angle fixed at the start
							// angle.
							if (RotData.Angle != RotSet.RotateStart)
								RotData.Angle = RotSet.RotateStart;
						}
					}

					// Alpha throbbing.
					if (AlphaSet.AlphaThrobOn2)
					{
						bool Wrapped;
						// Throb alpha runs from the min level up to AlphaLevel2 as the oscillator
						// goes 0 to 1. Example: min 0.2 and level 1.0 give alpha from 0.2 to 1.0.
						// A wrap picks a new random lock position, so Random moves jump once per
						// throb cycle.
						AlphaData.Alpha = DesktopHelper.SineOscillate(ref AlphaData.AlphaProgress, Step * AlphaSet.AlphaThrobSpeed2 * AlphaSet.AlphaThrobMult2, out Wrapped) * (AlphaSet.AlphaLevel2 - AlphaSet.AlphaThrobMinLevel2) + AlphaSet.AlphaThrobMinLevel2;

						// Check end values.
						if (Wrapped)
						{
							// Update.
							ApplyMoveLimits(in MoveSet, ref MoveData);
						}
					}

					// Texture coordinates.
					if (TcSet.TCMove2)
					{
						// Scroll X.
						if (TcSet.MoveSpeed.X != 0)
						{
							// Start position.
							TcData.Coords.TU1 += TcSet.MoveSpeed.X * Step * TcSet.TileScale.X;

							if (TcSet.TCDefault2) // Default.
							{
								// Default coordinates wrap the start into 0 to 1 and keep the
								// width at one tile scale.
								if (TcData.Coords.TU1 >= 1)
									TcData.Coords.TU1--;
								else if (TcData.Coords.TU1 < 0)
									TcData.Coords.TU1++;

								// End position.
								TcData.Coords.TU2 = TcData.Coords.TU1 + TcSet.TileScale.X;
							}
							else // Not default.
							{
								// End position.
								TcData.Coords.TU2 = TcData.Coords.TU1 + (TcSet.TCCoords.TU2 - TcSet.TCCoords.TU1) * TcSet.TileScale.X;

								// Custom coordinates restart at the set area once the start passes
								// the set end. There is no wrap for negative scrolling.
								if (TcData.Coords.TU1 > TcSet.TCCoords.TU2)
								{
									TcData.Coords.TU1 = TcSet.TCCoords.TU1;
									TcData.Coords.TU2 = TcSet.TCCoords.TU2;
								}
							}
						} // Scroll X.

						// Scroll Y.
						if (TcSet.MoveSpeed.Y != 0)
						{
							// Start position.
							TcData.Coords.TV1 += TcSet.MoveSpeed.Y * Step * TcSet.TileScale.Y;
							if (TcSet.TCDefault2) // Default.
							{
								if (TcData.Coords.TV1 >= 1)
									TcData.Coords.TV1--;
								else if (TcData.Coords.TV1 < 0)
									TcData.Coords.TV1++;

								// End position.
								TcData.Coords.TV2 = TcData.Coords.TV1 + TcSet.TileScale.Y;
							}
							else // Not default.
							{
								// End position.
								TcData.Coords.TV2 = TcData.Coords.TV1 + (TcSet.TCCoords.TV2 - TcSet.TCCoords.TV1) * TcSet.TileScale.Y;

								if (TcData.Coords.TV1 > TcSet.TCCoords.TV2)
								{
									TcData.Coords.TV1 = TcSet.TCCoords.TV1;
									TcData.Coords.TV2 = TcSet.TCCoords.TV2;
								}
							}
						} // Scroll Y.
					}
				}
			} // Set loop.
		} // UpdateAnimation

		// Compute the current area from the transition progress.
		public void ComputeMove(MoveSettings _TMoveSet, MoveState _TMoveData, AlphaState _TAlphaData)
		{
			if (_TMoveSet == null || _TMoveData == null)
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}

			// Sine eased.
			if (_TMoveSet.TransType2 == TransitionType.Sine)
			{
				float Ease;
				// Same easing curve as the rotation sine sweep, so Ease is 0.5 at Progress 0, 0.5
				// and 1.
				if (_TMoveData.Progress < 0.5f)
					Ease = 0.5f - (float)Math.Sin((1 - (_TMoveData.Progress * 2)) * MathHelper.TwoPi) * 0.5f;
				else
					Ease = ((float)Math.Sin(((_TMoveData.Progress - 0.5f) * 2) * MathHelper.TwoPi) * 0.5f) + 0.5f;

				_TMoveData.CurrentArea = MathUtil.Lerp(in _TMoveSet.MainArea2, in _TMoveSet.TransEndArea2, Ease);
				return;
			}
			// Random position.
			if (_TMoveSet.TransType2 == TransitionType.Random)
			{
				// The Random transition uses the throb alpha as its interpolation amount, so the
				// size only changes while throbbing is on; with throbbing off Alpha stays 0 and
				// the size stays at MainArea2.
				float Amount = _TAlphaData.Alpha;

				_TMoveData.CurrentArea = MathUtil.Lerp(in _TMoveSet.MainArea2, in _TMoveSet.TransEndArea2, Amount);
				// Set the position after computing the interpolation.
				_TMoveData.CurrentArea.X = _TMoveData.LockPosition.X;
				_TMoveData.CurrentArea.Y = _TMoveData.LockPosition.Y;
				return;
			}
			// Simple.
			_TMoveData.CurrentArea = MathUtil.Lerp(in _TMoveSet.MainArea2, in _TMoveSet.TransEndArea2, _TMoveData.Progress);
		}

		// Set set to a different stage.
		public void SetCurrentStage(int _TSet, int _TStage)
		{
			if (_TSet < 0 || _TSet >= mSets.Count)
			{
				Log2.Error("Bad set num: " + _TSet);
				return;
			}

			// The stage index is not range checked; out-of-range values make UpdateAnimation and
			// drawing skip the set.
			mSets[_TSet].Progress.StageIndex = _TStage;
			mSets[_TSet].Progress.StageStartTime = mApp.GameTime;
		}

		// Draw textures at a different location.
		public void SetDrawArea(in Dimension _TDim)
		{
			mDrawArea = _TDim;
		}

		public void SetDrawAreaValues(float _TX, float _TY, float _TW, float _TH)
		{
			mDrawArea = new Dimension(_TX, _TY, _TW, _TH);
		}

		// Draw all sets.
		public void DrawAllSets()
		{
			for (int i = mSets.Count, SetIndex = 0; SetIndex < i; SetIndex++)
				UpdateShow(SetIndex);
		}
		// Draw all sets with an alpha multiplier.
		public void DrawAllSetsScaled(float _TDrawDisabler)
		{
			for (int i = mSets.Count, SetIndex = 0; SetIndex < i; SetIndex++)
				UpdateShow(SetIndex, _TDrawDisabler);
		}
		// Draw the current stage of a set.
		private void UpdateShow(int _TSet, float _TDrawDisabler = 1)
		{
			PictureSet Set = GetSet(_TSet);
			if (Set == null)
				return;
			// A set whose stage index is out of range is not drawn.
			if (mSets[_TSet].Progress.StageIndex < 0 || mSets[_TSet].Progress.StageIndex >= Set.Stages2.Count)
				return;


			SetProgress Progress = Set.Progress;
			// Prepare variables.
			TextureEntry SaveTexture;
			MoveSettings MoveSet;
			MoveState MoveData;
			RotateSettings RotSet;
			RotateState RotData;
			AlphaSettings AlphaSet;
			AlphaState AlphaData;
			TexCoordState TcData;
			// Data of the current.
			PictureStage Stage = Set.Stages2[Progress.StageIndex];
			StageState StageData = Set.Stages2[Progress.StageIndex].State;


			// Valid texture?
			if (Stage.TexNum2 < 0)
				return;

			// Alpha settings.
			if (Set.Stages2.Count > 1 && Progress.StageIndex > 0)
			{
				if (Stage.LockAlpha)
				{
					AlphaSet = Set.Stages2[0].Alpha;
				}
				else
				{
					AlphaSet = Stage.Alpha;
				}
			}
			else
			{
				AlphaSet = Stage.Alpha;
			}

			// Visible value.
			if (!AlphaSet.Show2)
				return;

			// More prep.
			if (Set.Stages2.Count > 1 && Progress.StageIndex > 0)
			{
				if (Stage.LockMove)
				{
					MoveSet = Set.Stages2[0].Move;
					MoveData = Set.Stages2[0].State.Move;
				}
				else
				{
					MoveSet = Stage.Move;
					MoveData = StageData.Move;
				}
				if (Stage.LockRotate)
				{
					RotSet = Set.Stages2[0].Rotate;
					RotData = Set.Stages2[0].State.Rotate;
				}
				else
				{
					RotSet = Stage.Rotate;
					RotData = StageData.Rotate;
				}
				if (Stage.LockAlpha)
				{
					AlphaData = Set.Stages2[0].State.Alpha;
				}
				else
				{
					AlphaData = StageData.Alpha;
				}
				if (Stage.LockTexCoords)
				{
					TcData = Set.Stages2[0].State.TexCoords;
				}
				else
				{
					TcData = StageData.TexCoords;
				}
			}
			else
			{
				MoveSet = Stage.Move;
				MoveData = StageData.Move;
				RotSet = Stage.Rotate;
				RotData = StageData.Rotate;
				AlphaSet = Stage.Alpha;
				AlphaData = StageData.Alpha;
				TcData = StageData.TexCoords;
			}



			// Load texture.
			SaveTexture = GetTexture(Stage.TexNum2);

			// Valid?
			if (SaveTexture == null || SaveTexture.Picture == null)
				return;

			// Get current graphics.
			ManagedTexture SaveGraphics = SaveTexture.Picture;

			// Prepare display area.
			Dimension? DimN = null;

			// Currently in move mode?
			if (MoveSet.TransType2 > TransitionType.None)
			{
				// Zero or negative sizes leave DimN empty and the draw stops below with an error.
				if (MoveData.CurrentArea.W > 0 && MoveData.CurrentArea.H > 0)
					DimN = new Dimension(MoveData.CurrentArea);
			}
			else
			{
				if (MoveSet.MainArea2.W > 0 && MoveSet.MainArea2.H > 0)
					DimN = new Dimension(MoveSet.MainArea2);
			}


			// Fades only apply to sets with more than one stage; a single stage never times out.
			if (Set.Stages2.Count > 1)
			{
				// Step 1 fades in from the stage start. Example: step 1 of 2 s, 0.5 s in, gives a
				// multiplier of 1 - 1.5/2 = 0.25.
				if (AlphaData.Step1Times[(int)Progress.Slot] > 0) // Fade in time.
				{
					double FadeTime = Progress.StageStartTime + AlphaData.Step1Times[(int)Progress.Slot];
					if (mApp.GameTime < FadeTime)
					{
						_TDrawDisabler *= 1 - (float)((FadeTime - mApp.GameTime) / AlphaData.Step1Times[(int)Progress.Slot]);
					}
				}

				// Fade out time.
				if (AlphaData.Step2Times[(int)Progress.Slot] > 0)
				{
					// Fade-out ends where the hidden tail (step 4) begins. Example: total 5, step
					// 4 of 1, step 2 of 2 starts the fade at 2 s into the stage.
					double FadeTime = Progress.StageStartTime + AlphaData.StepTotals[(int)Progress.Slot] - AlphaData.Step4Times[(int)Progress.Slot] - AlphaData.Step2Times[(int)Progress.Slot];

					if (mApp.GameTime >= FadeTime)
					{
						_TDrawDisabler *= 1 - (float)((mApp.GameTime - FadeTime) / AlphaData.Step2Times[(int)Progress.Slot]);
					}
				}

				// Hidden end time.
				if (AlphaData.Step4Times[(int)Progress.Slot] > 0)
				{
					// During the last step-4 seconds of a stage the picture is fully transparent.
					double FadeTime = Progress.StageStartTime + AlphaData.StepTotals[(int)Progress.Slot] - AlphaData.Step4Times[(int)Progress.Slot];


					if (mApp.GameTime >= FadeTime)
					{
						_TDrawDisabler = 0;
					}
				}
			}

			// Set alpha level.
			if (_TDrawDisabler == 1)
			{
				if (AlphaSet.AlphaThrobOn2)
				{
					SaveGraphics.SetAlpha(AlphaData.Alpha);
				}
				else
				{
					SaveGraphics.SetAlpha(AlphaSet.AlphaLevel2);
				}
			}
			else
			{
				if (AlphaSet.AlphaThrobOn2)
				{
					SaveGraphics.SetAlpha(AlphaData.Alpha * _TDrawDisabler);
				}
				else
				{
					SaveGraphics.SetAlpha(AlphaSet.AlphaLevel2 * _TDrawDisabler);
				}
			}

			SaveGraphics.SetTexCoords(in TcData.Coords); // Main TC


			// Blend type 0 keeps the renderer's current mode; 20 only logs, and values above 20
			// use DestinationOneInverse.
			if (AlphaSet.AlphaBlendType2 > 0)
				switch (AlphaSet.AlphaBlendType2)
				{
					case 1:
						mApp.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.AlphaBlend);
						break;
					case 2:
						mApp.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.AlphaOpaqueSource);
						break;
					case 3:
						mApp.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.DestinationAlphaBlend);
						break;
					case 4:
						mApp.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.AlphaDestinationAdd);
						break;
					case 5:
						mApp.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.SourceAlphaInvert);
						break;
					case 6:
						mApp.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.AlphaSourceFade);
						break;
					case 7:
						mApp.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.AlphaDestinationFade);
						break;
					case 8:
						mApp.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.AlphaInverseFade);
						break;
					case 9:
						mApp.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.AlphaSaturate);
						break;
					case 10:
						mApp.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.AlphaFactorBlend);
						break;
					case 11:
						mApp.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.InverseDestinationColor);
						break;
					case 12:
						mApp.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.InverseDestinationSource);
						break;
					case 13:
						mApp.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.DestinationZero);
						break;
					case 14:
						mApp.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.DestinationSourceAlpha);
						break;
					case 15:
						mApp.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.DestinationSourceInvert);
						break;
					case 16:
						mApp.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.DestinationSourceMultiply);
						break;
					case 17:
						mApp.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.DestinationSourceFade);
						break;
					case 18:
						mApp.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.DestinationSourceInverseFade);
						break;
					case 19:
						mApp.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.DestinationAdditive);
						break;
					case 20:
						Log2.Error("Invalid blend num");
						break;
					default:
						mApp.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.DestinationOneInverse);
						break;
				}
			if (!DimN.HasValue)
			{
				Log2.Error("No pos.");
				return;
			}

			// Convert area to -1 to 1 coordinates.
			DimN = new Dimension(
				DimN.Value.X * 2f - 1, DimN.Value.Y * 2f - 1,
				DimN.Value.W * 2f, DimN.Value.H * 2f);

			// Viewport handling.
			bool DefaultViewport = mApp.SceneRenderer.IsViewportDefault();
			Viewport? OldViewport = null;
			// Save old viewport.
			if (!DefaultViewport)
			{
				OldViewport = mApp.SceneRenderer.GetCurrentViewport();
			}

			// With the default viewport the draw area is scaled directly; otherwise it is mapped
			// into the current viewport and that viewport is restored afterwards.
			if (DefaultViewport)
			{
				mApp.SceneRenderer.SetViewportScaledDimension(in mDrawArea);
			}
			else
			{
				// Transform the draw area into the current viewport.
				float AreaX = mDrawArea.X * mApp.ViewportManager.scaleRatio.X;
				float AreaY = mDrawArea.Y * mApp.ViewportManager.scaleRatio.Y;
				float AreaW = mDrawArea.W * mApp.ViewportManager.scaleRatio.X;
				float AreaH = mDrawArea.H * mApp.ViewportManager.scaleRatio.Y;

				Viewport PortTemp = OldViewport.Value;

				// Maps units of the viewport manager's area into pixels of the current viewport.
				float ScaleX = (float)PortTemp.Width / mApp.ViewportManager.BaseSize().W;
				float ScaleY = (float)PortTemp.Height / mApp.ViewportManager.BaseSize().H;

				Dimension DimTemp;
				DimTemp.X = PortTemp.X + AreaX * ScaleX;
				DimTemp.Y = PortTemp.Y + AreaY * ScaleY;
				DimTemp.W = AreaW * ScaleX;
				DimTemp.H = AreaH * ScaleY;

				// Using the calculated sizes.
				mApp.SceneRenderer.SetViewportFromDimension(in DimTemp);
			}

			// Half sizes.
			float HWDim;
			float HWDimV;

			HWDim = DimN.Value.W / 2;
			HWDimV = DimN.Value.H / 2;

			// Y is negated because the area runs top to bottom while Y in world space points up.
			Matrix DimT = Matrix.CreateTranslation(DimN.Value.X + HWDim, -(DimN.Value.Y + HWDimV), 0);
			Matrix DimS = Matrix.CreateScale(DimN.Value.W, DimN.Value.H, 1);

			//== Rotation.
			if (RotSet.RotateOn)
			{
				// Negative is clockwise.
				Matrix Co = Matrix.CreateRotationZ((-RotData.Angle) * 0.017453292f);

				DimS = Matrix.Multiply(DimS, Co);
			}

			// Scale and rotation before translation.
			DimT = Matrix.Multiply(DimS, DimT);

			mApp.SceneRenderer.PushTransform();

			// Transform model to position.
			mApp.SceneRenderer.SetWorld(ref DimT);

			mApp.SceneRenderer.BeginSpriteBatch(false);

			// Quad from -0.5 to +0.5 on X and Y axis.
			// The transformation makes it the draw area size.
			SaveGraphics.SetNormalizedRect(-0.5f, -0.5f, 1f, 1f);

			// Draw.
			SaveGraphics.Flush();

			mApp.SceneRenderer.EndSpriteBatch();

			mApp.SceneRenderer.PopTransform();

			if (DefaultViewport)
			{
				// Restore viewport.
				mApp.SceneRenderer.ResetViewportToDefault();
			}
			else
			{
				// Restore area.
				mApp.SceneRenderer.SetViewport(OldViewport.Value);
			}

			// Blending is only turned off when this stage changed the blend mode.
			if (AlphaSet.AlphaBlendType2 > 0)
				mApp.SceneRenderer.DisableBlend();


		} // UpdateShow


		// Negative: no change.
		public void ReportStatus(int _TRt = -1, sbyte _TRq = -1)
		{
			Log2.WarnNotImplemented(null);
		}

		// Make sure this object is cleared up.
		public void Release()
		{
			// Remove textures.
			DisposeGraphics();

			// Remove all data.
			ClearAllData();

			// Reset root path.
			mRootPath = null;
		}

		/// <summary>
		/// The finalizer also calls Release, so textures that were not released explicitly get
		/// freed during garbage collection.
		/// </summary>
		~PictureManager()
		{
			Release();
		}
	}
}
