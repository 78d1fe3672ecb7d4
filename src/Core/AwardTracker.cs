using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Hud;
using App;
using Engine;
using global::Microsoft.Xna.Framework;

// Used to reward players.
namespace Core
{
    /// <summary>
    /// Used to reward players.
    /// </summary>
    public class AwardTracker
    {
        /// <summary>
        /// This is the data that is saved to associated file.
        /// </summary>
        [Obfuscation]
        private class FileData
        {
            /// <summary>
            /// Version of the file.
            /// </summary>
            public float Version;

            /// <summary>
            /// A list of Task IDs in this awards component.
            /// </summary>
            public UInt32[] TaskIDs;

            /// <summary>
            /// A list of task levels. This list must be the same size as <see cref="TaskIDs"/>.
            /// </summary>
            public SByte[] Levels;
        }

        /// <summary>
        /// Used to describe an award level.
        /// </summary>
        [Obfuscation]
        public enum Level
        {
            /// <summary>
            /// Task is locked.
            /// </summary>
            Locked = 0,

            /// <summary>
            /// Task is unlocked but has not passed the bronze threshold yet.
            /// </summary>
            Unlocked = 1,

            /// <summary>
            /// Task is bronze.
            /// </summary>
            Bronze = 2,

            /// <summary>
            /// Task is silver.
            /// </summary>
            Silver = 3,

            /// <summary>
            /// Task is gold.
            /// </summary>
            Gold = 4
        }

        /// <summary>
        /// Description of screen layout mode.
        /// </summary>
        public enum LayoutMode
        {
            /// <summary>
            /// Panes are stacked downwards from the top of the screen.
            /// </summary>
            Standard = 0,

            /// <summary>
            /// Compact layout.
            /// </summary>
            Compact = 1,

            /// <summary>
            /// Panes are stacked upwards from the bottom of the screen.
            /// </summary>
            Widescreen = 2
        }

        /// <summary>
        /// A delegate called to check if awards are enabled for this instance.
        /// </summary>
        public delegate void RecheckHandler(
            out Boolean enabled);

        /// <summary>
        /// A delegate that can be invoked through <see cref="AwardTracker.NotifyChanged"/>.
        /// </summary>
        public delegate void ChangedHandler();

        /// <summary>
        /// A task for a user to complete.
        /// </summary>
        public class Award
        {
            /// <summary>
            /// A unique task ID.
            /// </summary>
            private ScreenId id;

            /// <summary>
            /// The current level of this task.
            /// </summary>
            private Level level;

            /// <summary>
            /// Progress towards the next level as a percentage in the range 0 to 100.
            /// </summary>
            private Int32 percent;

            /// <summary>
            /// Description of the value reached for the current level.
            /// Can be NULL.
            /// </summary>
            private String progressText;

            /// <summary>
            /// Description of the value needed for the next level.
            /// Can be NULL.
            /// </summary>
            private String thresholdText;

            /// <summary>
            /// Progress percentage as text.
            /// Can be NULL.
            /// </summary>
            private String percentText;

            /// <summary>
            /// Achievements unlock levels.
            /// Array of five elements; the first element (index 0) is -1 and the elements at index 1 to 4 are
            /// the unlocked, bronze, silver and gold thresholds.
            /// </summary>
            private Int64[] thresholds;

            /// <summary>
            /// Set to true if this award is hidden.
            /// </summary>
            private Boolean hidden;

            /// <summary>
            /// Display order.
            /// </summary>
            private Int32 displayOrder;

            /// <summary>
            /// Points for this award.
            /// </summary>
            private Int32 points;

            /// <summary>
            /// An optional group name.
            /// </summary>
            private String groupName;

            /// <summary>
            /// A value that is compared to the levels to deduce the level to apply.
            /// </summary>
            private Int64 progressValue;

            /// <summary>
            /// A reference to the static task title.
            /// </summary>
            private readonly String titleKey;

            /// <summary>
            /// A fixed (but translated) task title.
            /// </summary>
            private readonly String fixedTitle;

            /// <summary>
            /// A reference to the static award text.
            /// </summary>
            private readonly String textKey;

            /// <summary>
            /// Fixed award text.
            /// </summary>
            private readonly String fixedText;

            /// <summary>
            /// ID of the task.
            /// </summary>
            public ScreenId GetId()
            {
                return id;
            }

            /// <summary>
            /// ID of the task.
            /// </summary>
            internal void SetId(ScreenId value)
            {
                id = value;
            }

            /// <summary>
            /// The current level of this task.
            /// </summary>
            public Level GetLevel()
            {
                return level;
            }

            /// <summary>
            /// The current level of this task.
            /// </summary>
            internal void SetLevel(Level value)
            {
                level = value;
            }

            /// <summary>
            /// Progress towards the next level as a percentage.
            /// </summary>
            public Int32 GetPercent()
            {
                return percent;
            }

            /// <summary>
            /// Progress towards the next level as a percentage.
            /// </summary>
            internal void SetPercent(Int32 value)
            {
                percent = value;
            }

            /// <summary>
            /// Description of the value reached for the current level.
            /// </summary>
            public String GetProgressText()
            {
                return progressText;
            }

            /// <summary>
            /// Description of the value reached for the current level.
            /// </summary>
            internal void SetProgressText(string value)
            {
                progressText = value;
            }

            /// <summary>
            /// Description of the value needed for the next level.
            /// </summary>
            public String GetThresholdText()
            {
                return thresholdText;
            }

            /// <summary>
            /// Description of the value needed for the next level.
            /// </summary>
            internal void SetThresholdText(string value)
            {
                thresholdText = value;
            }

            /// <summary>
            /// Progress percentage as text.
            /// </summary>
            public String GetPercentText()
            {
                return percentText;
            }

            /// <summary>
            /// Progress percentage as text.
            /// </summary>
            internal void SetPercentText(String value)
            {
                percentText = value;
            }

            /// <summary>
            /// Awards unlock levels.
            /// </summary>
            public Int64[] GetThresholds()
            {
                return thresholds;
            }

            /// <summary>
            /// Awards unlock levels.
            /// </summary>
            internal void SetThresholds(Int64[] value)
            {
                thresholds = value;
            }

            /// <summary>
            /// Set to true if this award is hidden.
            /// </summary>
            public Boolean IsHidden()
            {
                return hidden;
            }

            /// <summary>
            /// Set to true if this award is hidden.
            /// </summary>
            internal void SetHidden(Boolean value)
            {
                hidden = value;
            }

            /// <summary>
            /// Display order.
            /// </summary>
            public Int32 GetDisplayOrder()
            {
                return displayOrder;
            }

            /// <summary>
            /// Display order.
            /// </summary>
            internal void SetDisplayOrder(int value)
            {
                displayOrder = value;
            }

            /// <summary>
            /// Points for this award.
            /// </summary>
            public Int32 GetPoints()
            {
                return points;
            }

            /// <summary>
            /// Points for this award.
            /// </summary>
            internal void SetPoints(int value)
            {
                points = value;
            }

            /// <summary>
            /// An optional group name.
            /// </summary>
            public String GetGroupName()
            {
                return groupName;
            }

            /// <summary>
            /// An optional group name.
            /// </summary>
            internal void SetGroupName(string value)
            {
                groupName = value;
            }

            /// <summary>
            /// A value that is compared to the levels to deduce the level to apply.
            /// </summary>
            public Int64 GetProgressValue()
            {
                return progressValue;
            }

            /// <summary>
            /// A value that is compared to the levels to deduce the level to apply.
            /// </summary>
            public void SetProgressValue(Int64 value)
            {
                progressValue = value;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="AwardTracker.Award"/> class.
            /// </summary>
            /// <param name="titleKey">A reference to the title in the static task data.</param>
            /// <param name="fixedTitle">A fixed (but translated) task title.</param>
            /// <param name="textKey">A reference to the text in the static award data.</param>
            /// <param name="fixedText">A fixed (but translated) award text.</param>
            public Award(String titleKey, String fixedTitle, String textKey, String fixedText)
            {
                this.titleKey = titleKey;
                this.fixedTitle = fixedTitle;
                this.textKey = textKey;
                this.fixedText = fixedText;
            }

            /// <summary>
            /// Gets the translated title of this awards item.
            /// </summary>
            /// <returns>The title.</returns>
            public String GetTitle()
            {
                // A key with no fixed title uses the lookup alone, which can give null. With both
                // set, the fixed title is the fallback.
                return titleKey == null ? fixedTitle : (fixedTitle == null ? LanguageManager.FetchText(titleKey)?.GetKey() : LanguageManager.FetchTextOrDefault(titleKey, fixedTitle, true)?.GetKey());
            }

            /// <summary>
            /// Gets the translated award text associated with this instance.
            /// </summary>
            /// <param name="value">Value to put in the text.</param>
            /// <returns>The description.</returns>
            public String GetDescription(
                long value)
            {
                // The key and fallback choice mirrors GetTitle. A null lookup result reaches
                // FormatDescription and comes back as the bare value.
                return textKey == null ? FormatDescription(fixedText, value) : (fixedText == null ? FormatDescription(LanguageManager.FetchText(textKey)?.GetKey(), value) : FormatDescription(LanguageManager.FetchTextOrDefault(textKey, fixedText, true)?.GetKey(), value));
            }

            /// <summary>
            /// Puts a value into an award text.
            /// </summary>
            /// <param name="text">Description.</param>
            /// <param name="value">Value to put in the text.</param>
            /// <returns>The description.</returns>
            private static String FormatDescription(
                String text,
                Int64 value)
            {
                // With no text available, the bare number is shown so the description is never
                // empty.
                if (StringExtensions.IsNullOrEmpty(text))
                {
                    return value.ToString();
                }

                // "%1" is replaced before the plural groups are chosen, so a group may itself
                // contain the value.
                String result = text.Replace("%1", value.ToString());

                // The pattern is greedy, so each pass replaces the last "[singular|plural]" group
                // in the text. The loop runs until none is left. Example: "Win %1 [game|games]"
                // with 1 gives "Win 1 game".
                Regex regex = new Regex(@"^(.*)\[(.+)\|(.+)\](.*)$");
                Match match = regex.Match(result);

                while (match.Success)
                {
                    result = match.Groups[1].Value;

                    // Only exactly 1 picks the singular form. Zero and negative values take the
                    // plural.
                    if (value == 1)
                        result += match.Groups[2].Value;                    
                    else
                        result += match.Groups[3].Value;
                    
                    result += match.Groups[4].Value;
                    match = regex.Match(result);
                }

                return result;
            }

            /// <summary>
            /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
            /// </summary>
            public override String ToString()
            {
                // This indexes thresholds 1 to 4 directly, so it expects the five-element array
                // that AddAward sets up.
                return String.Format(@"{0}: {1}, {2}%, {3}, [{4},{5},{6},{7}], {8}.",
                    GetId(), GetLevel(), GetPercent(), GetProgressValue(), GetThresholds()[1], GetThresholds()[2], GetThresholds()[3], GetThresholds()[4], GetTitle());
            }
        }

        /// <summary>
        /// A notification pane shown when an award is reached.
        /// </summary>
        private class Toast
        {
            /// <summary>
            /// The ID of the task.
            /// </summary>
            public ScreenId Id;

            /// <summary>
            /// The title text.
            /// </summary>
            public LocalizedText Title;

            /// <summary>
            /// The level name text.
            /// </summary>
            public LocalizedText LevelText;

            /// <summary>
            /// The awarded level.
            /// </summary>
            public Level AwardLevel;

            /// <summary>
            /// The size of the pane.
            /// </summary>
            public Dimension Area;

            /// <summary>
            /// The pane centre (x) co-ordinate.
            /// </summary>
            public float CenterX;

            /// <summary>
            /// The title (y) co-ordinate.
            /// </summary>
            public float TitleY;

            /// <summary>
            /// The badge (y) co-ordinate.
            /// </summary>
            public float BarY;

            /// <summary>
            /// The height of the badge.
            /// </summary>
            public float BarHeight;

            /// <summary>
            /// The text footer (y) co-ordinate.
            /// </summary>
            public float FooterY;

            /// <summary>
            /// The start time; 0 once started.
            /// </summary>
            public double StartTime;

            /// <summary>
            /// The end time; 0 once ended.
            /// </summary>
            public double EndTime;

            /// <summary>
            /// The display progress in the range 0 (hidden) to 1 (fully displayed).
            /// </summary>
            public float Progress;

            /// <summary>
            /// The direction; -1 for hiding; 0 for none; 1 for showing.
            /// </summary>
            public SByte Direction;

            /// <summary>
            /// A string to display this instance.
            /// </summary>
            public override String ToString()
            {
                return String.Format("{0}: {1} ({2})", Id, AwardLevel, Title);
            }
        }

        /// <summary>
        /// A structure for holding user interface settings.
        /// </summary>
        private class AwardLayout
        {
            /// <summary>
            /// Text scale.
            /// </summary>
            public Vector2 TextScale;

            /// <summary>
            /// Height of pane.
            /// </summary>
            public float Height;

            /// <summary>
            /// Top and bottom border size.
            /// </summary>
            public float Padding;

            /// <summary>
            /// Height of a text line.
            /// </summary>
            public float LineHeight;

            /// <summary>
            /// Gap between text and badge.
            /// </summary>
            public float Spacing;

            /// <summary>
            /// Bottom margin.
            /// </summary>
            public float BottomMargin;

            /// <summary>
            /// Width added to the text width.
            /// </summary>
            public float WidthPadding;

            /// <summary>
            /// Initializes a new instance of the <see cref="AwardTracker.AwardLayout"/> class.
            /// </summary>
            /// <param name="textScaleX">The horizontal text scale.</param>
            /// <param name="textScaleY">The vertical text scale.</param>
            /// <param name="height">The pane height.</param>
            /// <param name="padding">The top and bottom border size.</param>
            /// <param name="lineHeight">The text line height.</param>
            /// <param name="spacing">The gap between text and badge.</param>
            /// <param name="bottomMargin">The bottom margin.</param>
            /// <param name="widthPadding">The width added to the text width.</param>
            public AwardLayout(
                float textScaleX, float textScaleY, float height, float padding, float lineHeight, float spacing, float bottomMargin, float widthPadding)
            {
                TextScale = new Vector2(textScaleX, textScaleY);
                Height = height;
                Padding = padding;
                LineHeight = lineHeight;
                Spacing = spacing;
                BottomMargin = bottomMargin;
                WidthPadding = widthPadding;
            }
        }

        /// <summary>
        /// A structure for holding level information.
        /// </summary>
        private class LevelEntry
        {
            /// <summary>
            /// Name.
            /// </summary>
            public String Name;

            /// <summary>
            /// Colour of the inner image.
            /// </summary>
            public ColourRGBA Tint;

            /// <summary>
            /// Texture coordinates.
            /// </summary>
            public TexCoords Coords;

            /// <summary>
            /// Badge size factor.
            /// </summary>
            public float SizeFactor;

            /// <summary>
            /// Badge opacity.
            /// </summary>
            public float Opacity;

            /// <summary>
            /// ID of the sound for this level.
            /// </summary>
            public int? SoundId;

            /// <summary>
            /// Initializes a new instance of the <see cref="AwardTracker.LevelEntry"/> class.
            /// </summary>
            /// <param name="name">Name.</param>
            /// <param name="tint">Colour of the inner image.</param>
            /// <param name="coords">Texture coordinates.</param>
            /// <param name="sizeFactor">Badge size factor.</param>
            /// <param name="opacity">Badge opacity.</param>
            public LevelEntry(
                LocalizedText name, ColourRGBA tint, TexCoords coords, float sizeFactor, float opacity)
            {
                Name = name?.GetKey();
                Tint = tint;
                Coords = coords;
                SizeFactor = sizeFactor;
                Opacity = opacity;
                SoundId = null;
            }
        }

        /// <summary>
        /// Number of levels.
        /// </summary>
        public const int LevelCount = 5;

        /// <summary>
        /// Texture co-ordinates of the gold badge.
        /// </summary>
        private const float GoldLeft = 0.013671875f;
        private const float GoldRight = 0.3046875f;

        /// <summary>
        /// Texture co-ordinates of the silver badge.
        /// </summary>
        private const float SilverLeft = 0.34960938f;
        private const float SilverRight = 0.6425781f;

        /// <summary>
        /// Texture co-ordinates of the bronze badge.
        /// </summary>
        private const float BronzeLeft = 0.6953125f;
        private const float BronzeRight = 0.98828125f;

        /// <summary>
        /// Vertical texture co-ordinates of the medal badges.
        /// </summary>
        private const float MedalTop = 0.0078125f;
        private const float MedalBottom = 0.29492188f;

        /// <summary>
        /// Texture co-ordinates of the unlocked badge.
        /// </summary>
        private const float UnlockedLeft = 0.28125f;
        private const float UnlockedRight = 0.5390625f;

        /// <summary>
        /// Texture co-ordinates of the locked badge.
        /// </summary>
        private const float LockedLeft = 0.046875f;
        private const float LockedRight = 0.265625f;

        /// <summary>
        /// Vertical texture co-ordinates of the locked and unlocked badges.
        /// </summary>
        private const float PadlockTop = 0.30859375f;
        private const float PadlockBottom = 0.6035156f;

        /// <summary>
        /// The awards file.
        /// </summary>
        private static readonly String AwardsImageFile = PlatformDetector.AssetsFolder + "/Common/Awards/Awards.png";

        /// <summary>
        /// Unlock sound.
        /// </summary>
        private static readonly String UnlockSoundFile = PlatformDetector.AssetsFolder + "/Common/Awards/Unlock.wav";

        /// <summary>
        /// Bronze sound.
        /// </summary>
        private static readonly String BronzeSoundFile = PlatformDetector.AssetsFolder + "/Common/Awards/Bronze.wav";

        /// <summary>
        /// Silver sound.
        /// </summary>
        private static readonly String SilverSoundFile = PlatformDetector.AssetsFolder + "/Common/Awards/Silver.wav";

        /// <summary>
        /// Gold sound.
        /// </summary>
        private static readonly String GoldSoundFile = PlatformDetector.AssetsFolder + "/Common/Awards/Gold.wav";

        /// <summary>
        /// An instance of a parent class.
        /// </summary>
        private readonly AppGame game;

        /// <summary>
        /// We may have an optional alternative file storage instance.
        /// Can be NULL.
        /// </summary>
        private readonly Encryptor storage;

        /// <summary>
        /// Set to true if the user is allowed to use unlocked level, set to false to disallow use of unlocked level.
        /// </summary>
        private readonly Boolean allowUnlocked;

        /// <summary>
        /// Gets or sets the sound volume; 1 for full, 0 for off or NULL for game volume.
        /// </summary>
        private Single? soundVolume;

        /// <summary>
        /// A reference to the method to use to check if awards are enabled for this instance.
        /// </summary>
        private RecheckHandler recheckHandler;

        /// <summary>
        /// A reference to the method invoked by <see cref="NotifyChanged"/>.
        /// </summary>
        private ChangedHandler changedHandler;

        /// <summary>
        /// Texture holding the award images or NULL.
        /// </summary>
        private ManagedTexture awardsTexture;

        /// <summary>
        /// Texture holding the inner image or NULL.
        /// </summary>
        private ManagedTexture innerTexture;

        /// <summary>
        /// Colour of the glow behind a pane.
        /// </summary>
        private readonly ColourRGBA glowColour = new ColourRGBA(1.0f, 1.0f, 1.0f, 1.0f);

        /// <summary>
        /// Texture co-ordinates of the glow.
        /// </summary>
        private readonly TexCoords glowTexCoords = new TexCoords(0.5f, 0.75f, 1.0f, 1.0f);

        /// <summary>
        /// Texture co-ordinates of the frame.
        /// </summary>
        private readonly TexCoords frameTexCoords = new TexCoords(0.0f, 0.75f, 0.5f, 1.0f);

        /// <summary>
        /// Colour of the unlocked level.
        /// </summary>
        public static readonly Engine.ColourRGB LockedColour = new ColourRGB(90.0f / 255.0f, 100.0f / 255.0f, 112.0f / 255.0f)
                .Darken(0.2f);

        /// <summary>
        /// Colour of the bronze level.
        /// </summary>
        public static readonly Engine.ColourRGB BronzeColour = new ColourRGB(226.0f / 255.0f, 125.0f / 255.0f, 73.0f / 255.0f)
            .Darken(0.1f);

        /// <summary>
        /// Colour of the silver level.
        /// </summary>
        public static readonly Engine.ColourRGB SilverColour = new ColourRGB(223.0f / 255.0f, 223.0f / 255.0f, 223.0f / 255.0f);

        /// <summary>
        /// Colour of the gold level.
        /// </summary>
        public static readonly Engine.ColourRGB GoldColour = new ColourRGB(225.0f / 255.0f, 189.0f / 255.0f, 130.0f / 255.0f);

        /// <summary>
        /// Highlight colour.
        /// </summary>
        public static readonly Engine.ColourRGB HighlightColour = new ColourRGB(225.0f / 255.0f, 165.0f / 255.0f, 83.0f / 255.0f);

        /// <summary>
        /// A reference to the image file.
        /// </summary>
        private String innerImageFile;

        /// <summary>
        /// The scale of the inner image.
        /// </summary>
        private float innerImageScale;

        /// <summary>
        /// Gets or sets the point at which to scale from.
        /// </summary>
        private float innerImageOffset;

        /// <summary>
        /// Gets or sets the opacity of the inner image.
        /// </summary>
        private float innerImageOpacity;

        /// <summary>
        /// List of awards.
        /// </summary>
        private readonly List<Award> awards;

        /// <summary>
        /// List of panes to show.
        /// </summary>
        private readonly List<Toast> toasts;

        /// <summary>
        /// Gets a value indicating whether we are drawing.
        /// </summary>
        private Boolean isShowingToasts;

        /// <summary>
        /// Set to true when something was awarded since the last save.
        /// </summary>
        private Boolean isDirty;

        /// <summary>
        /// Sound collection.
        /// </summary>
        private SoundCollection sounds;

        /// <summary>
        /// An array of UI element representation data.
        /// </summary>
        private readonly AwardLayout[] layouts;

        /// <summary>
        /// An array of structures holding information about levels.
        /// </summary>
        private readonly LevelEntry[] levels;

        /// <summary>
        /// Opacity multiplier applied to the panes.
        /// </summary>
        public float Opacity = 1.0f;

        /// <summary>
        /// The delay in seconds before a pane is shown.
        /// </summary>
        private const double ToastDelay = 2.0;

        /// <summary>
        /// The length of time in seconds a pane is displayed.
        /// </summary>
        private const double ToastDuration = 4.0;

        /// <summary>
        /// The length of time in seconds it takes to show an awards block.
        /// </summary>
        private const double ShowDuration = 2.0f;

        /// <summary>
        /// The factor to up the initial size of notifications.
        /// </summary>
        private const float GrowFactor = 1.0f;

        /// <summary>
        /// Gap between panes.
        /// </summary>
        private const float PaneGap = 1.0f;

        /// <summary>
        /// Layout mode of the panes.
        /// </summary>
        private LayoutMode layoutMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="AwardTracker"/> class.
        /// </summary>
        /// <param name="game">Parent class.</param>
        /// <param name="storage">A file storage instance to use or NULL.</param>
        /// <param name="musicPlayer">Music player to use or NULL.</param>
        /// <param name="allowUnlocked">
        /// Set to true if the user is allowed to use unlocked level, set to false to disallow use of unlocked
        /// level.
        /// </param>
        /// <param name="soundVolume">Sound volume or null for game volume.</param>
        public AwardTracker(
            AppGame game,
            Encryptor storage,
            MusicPlayer musicPlayer,
            Boolean allowUnlocked,
            Single? soundVolume = null)
        {
            this.game = game;
            this.storage = storage;
            this.allowUnlocked = allowUnlocked;
            this.soundVolume = soundVolume;
            recheckHandler = null;
            changedHandler = null;
            awardsTexture = null;
            innerTexture = null;

            levels = new LevelEntry[]
            {
                new LevelEntry(LanguageManager.FetchTextOrDefault("Awards_LevelLocked", "Locked", false), new ColourRGBA(Engine.Colour.Black, 0.1f),
                    new TexCoords(LockedLeft, PadlockTop, LockedRight, PadlockBottom), 0.5f, 0.3f),
                new LevelEntry(LanguageManager.FetchTextOrDefault("Awards_LevelUnlocked", "Unlocked", false), new ColourRGBA(Engine.Colour.Black, 0.1f),
                    new TexCoords(UnlockedLeft, PadlockTop, UnlockedRight, PadlockBottom), 0.5f, 0.7f),
                new LevelEntry(LanguageManager.FetchTextOrDefault("Awards_LevelBronze", "Bronze", false), new ColourRGBA(Engine.Colour.BrownB, 1.0f),
                    new TexCoords(BronzeLeft, MedalTop, BronzeRight, MedalBottom), 0.8f, 1.0f),
                new LevelEntry(LanguageManager.FetchTextOrDefault("Awards_LevelSilver", "Silver", false), new ColourRGBA(Engine.Colour.White, 1.0f),
                    new TexCoords(SilverLeft, MedalTop, SilverRight, MedalBottom), 0.9f, 1.0f),
                new LevelEntry(LanguageManager.FetchTextOrDefault("Awards_LevelGold", "Gold", false), new ColourRGBA(Engine.Colour.YellowB, 1.0f),
                    new TexCoords(GoldLeft, MedalTop, GoldRight, MedalBottom), 1.0f, 1.0f)
            };

            layouts = new[]
            {
                new AwardLayout(1.2f, 1.0f, 121.0f, 16.0f, 16.0f, 5.0f, 16.0f, 32.0f),
                new AwardLayout(2.249f, 1.296f, 106.668f, 0.0f, 31.667f, 0.0f, 0.0f, 55.0f),
                new AwardLayout(1.852f, 1.806f, 150.001f, 0.0f, 44.333f, 0.0f, 0.0f, 55.667f),
                new AwardLayout(2.0f, 1.0f, 85.666f, 13.333f, 1.0f, 9.333f, 13.0f, 32.0f),
                new AwardLayout(1.288f, 1.366f, 121.0f, 10.0f, 13.667f, 12.0f, 7.334f, 32.0f)
            };

            innerImageFile = null;
            innerImageScale = 1.0f;
            innerImageOffset = 0.0f;
            innerImageOpacity = 1.0f;

            awards = new List<Award>();
            toasts = new List<Toast>();
            isShowingToasts = false;
            isDirty = false;

            if (musicPlayer != null)
                sounds = new SoundCollection(this.game, musicPlayer);
        }

        /// <summary>
        /// Gets a value indicating whether a changed handler is set.
        /// </summary>
        public Boolean HasChangedHandler() => changedHandler != null;

        /// <summary>
        /// Invokes the changed handler, if any.
        /// </summary>
        public void NotifyChanged() => changedHandler?.Invoke();

        /// <summary>
        /// Sets the music player to create the sound collection from.
        /// </summary>
        public void SetSounds(MusicPlayer musicPlayer)
        {
            if (musicPlayer != null)
                sounds = new SoundCollection(game, musicPlayer);
        }

        /// <summary>
        /// Sets the sound volume; 1 for full, 0 for off.
        /// </summary>
        public void SetSoundVolume(Single volume)
        {
            soundVolume = volume;

            // A zero volume is not pushed to the sounds. PlaySound skips playback itself when the
            // stored volume is 0 or less.
            if (sounds != null && volume > 0.0f)
            {
                // Index 0 (Locked) never has a sound, so only levels 1 to 4 are set.
                for (int i = 1; i <= 4; i++)
                    if (levels[i]?.SoundId != null)
                        sounds.SetVolume(levels[i].SoundId.Value, volume);
            }
        }

        /// <summary>
        /// Sets a delegate called to check if awards are enabled for this instance.
        /// </summary>
        public void SetRecheckCallback(RecheckHandler handler)
        {
            recheckHandler = handler;
        }

        /// <summary>
        /// Re-evaluates the levels and reloads the level sounds.
        /// </summary>
        public void Refresh()
        {
            Boolean enabled;
            // The enabled flag is not used here. The handler only runs so progress values are
            // current before the levels are recomputed.
            recheckHandler?.Invoke(out enabled);
            UpdateLevels();

            // Sound IDs are cleared first so that with no sound collection, PlaySound reports no
            // sound instead of using IDs from an older collection.
            for (int i = 0; i < LevelCount; i++)
                levels[i].SoundId = null;

            if (sounds != null)
            {
                levels[1].SoundId = sounds.LoadFile(UnlockSoundFile, 1);
                levels[2].SoundId = sounds.LoadFile(BronzeSoundFile, 1);
                levels[3].SoundId = sounds.LoadFile(SilverSoundFile, 1);
                levels[4].SoundId = sounds.LoadFile(GoldSoundFile, 1);

                // The stored volume is applied again because the sounds were just loaded fresh.
                if (soundVolume.HasValue)
                    SetSoundVolume(soundVolume.Value);
            }
        }

        /// <summary>
        /// Gets the list of registered awards.
        /// </summary>
        public List<Award> GetAwards() => awards;

        /// <summary>
        /// Sets a delegate invoked by <see cref="NotifyChanged"/>.
        /// </summary>
        public void SetChangedHandler(ChangedHandler handler)
        {
            changedHandler = handler;
        }

        /// <summary>
        /// Initializes this instance with inner image information.
        /// </summary>
        /// <param name="file">A reference to the image file, can be NULL.</param>
        /// <param name="scale">The scale of the inner image compared to the badge.</param>
        /// <param name="offset">The point at which to scale from.</param>
        /// <param name="opacity">The opacity of the inner image.</param>
        /// <returns>True for OK, false for a problem.</returns>
        public Boolean SetCustomImage(
            String file,
            Single scale,
            Single offset,
            Single opacity)
        {
            Boolean result = true;

            // A missing file is logged and treated as no image, so the method still clears the
            // inner image but returns false.
            if (file != null && !DataFile.FileExists(file, false))
            {
                Log2.Error("File does not exist [" + file + "].");
                file = null;
                result = false;
            }

            if (file != null && StringExtensions.IsNotNullOrEmpty(file))
            {
                innerImageFile = file;
                innerImageScale = scale;
                innerImageOffset = offset;
                innerImageOpacity = opacity;
            }
            else
                innerImageFile = null;

            // Textures are only reloaded once a renderer exists. Otherwise the new image is picked
            // up by a later LoadSprites call.
            if (game.SceneRenderer != null)
                LoadSprites();

            return result;
        }

        /// <summary>
        /// Adds a task to monitor.
        /// </summary>
        /// <param name="id">A unique task ID among all tasks that have been added.</param>
        /// <param name="unlockThreshold">The value needed to unlock the task.</param>
        /// <param name="bronzeThreshold">The value needed for bronze.</param>
        /// <param name="silverThreshold">The value needed for silver.</param>
        /// <param name="goldThreshold">The value needed for gold.</param>
        /// <param name="hidden">Set to true if this award is hidden.</param>
        /// <param name="displayOrder">The display order.</param>
        /// <param name="points">The points for this award.</param>
        /// <param name="groupName">An optional group name.</param>
        /// <param name="titleKey">A reference to the static title data. Can be NULL.</param>
        /// <param name="fixedTitle">A readable title. Can be NULL.</param>
        /// <param name="textKey">A reference to the static award text. Can be NULL.</param>
        /// <param name="fixedText">A readable award text; %1 is replaced by the value. Can be NULL.</param>
        /// <returns>Returns false on problem.</returns>
        public Boolean AddAward(
            ScreenId id,
            Int64 unlockThreshold,
            Int64 bronzeThreshold,
            Int64 silverThreshold,
            Int64 goldThreshold,
            Boolean hidden,
            Int32 displayOrder,
            Int32 points,
            String groupName,
            String titleKey,
            String fixedTitle,
            String textKey,
            String fixedText = null)
        {
            // An award needs some way to get both a title and a text, either a key or a fixed
            // string for each.
            if (StringExtensions.IsNullOrEmpty(fixedTitle) && StringExtensions.IsNullOrEmpty(titleKey) ||
                StringExtensions.IsNullOrEmpty(fixedText) && StringExtensions.IsNullOrEmpty(textKey))
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            // IDs must be unique, because FindAward and Load both match on the first award with a
            // given ID.
            if (FindAward(id, false) != null)
            {
                Log2.Error($"Task '{id}' already exists.");
                return false;
            }

            Award award = new Award(titleKey, fixedTitle, textKey, fixedText);
            award.SetId(id);
            award.SetLevel(Level.Locked);
            // Index 0 holds -1 so that the slots 1 to 4 match the Level values Unlocked to Gold.
            // UpdateLevels indexes by casting the level.
            award.SetThresholds(new long[] { -1, unlockThreshold, bronzeThreshold, silverThreshold, goldThreshold });
            award.SetHidden(hidden);
            award.SetDisplayOrder(displayOrder);
            award.SetPoints(points);
            award.SetGroupName(groupName);
            awards.Add(award);

            return true;
        }

        /// <summary>
        /// Gets the number of registered awards.
        /// </summary>
        public int GetAwardCount() => awards.Count;

        /// <summary>
        /// Gets an award by slot in range 0 to <see cref="GetAwardCount"/> - 1 or NULL if not found.
        /// </summary>
        /// <param name="index">The 0-base index of the required award item.</param>
        /// <param name="report">Set to true to report errors or false to not.</param>
        /// <returns>Award information.</returns>
        public Award GetAward(int index, bool report = true)
        {
            if (index < 0 || index >= GetAwardCount())
            {
                if (report)
                    Log2.ReportDoesNotExist(null);
                
                return null;
            }
            
            return awards[index];
        }

        /// <summary>
        /// Gets an award by ID or NULL if not found.
        /// </summary>
        /// <param name="id">The ID of the required award item.</param>
        /// <param name="report">Set to true to report errors or false to not.</param>
        /// <returns>Award information.</returns>
        public Award FindAward(ScreenId id, bool report = true)
        {
            for (int i = 0; i < awards.Count; i++)
            {
                Award award = awards[i];
                
                if (award != null && award.GetId() == id)
                    return awards[i];
            }

            if (report)
                Log2.ReportDoesNotExist(null);

            return null;
        }

        /// <summary>
        /// Gets the awards in order of highest level first then most progress.
        /// </summary>
        /// <returns>List of awards.</returns>
        public List<Award> GetSortedAwards() => awards == null || awards.Count == 0
            ? new List<Award>()
            : awards.OrderByDescending(award => award.GetPercent()).OrderByDescending(award => award.GetLevel()).ToList();

        /// <summary>
        /// Evaluates the awards to see if any were applied.
        /// A delegate set with <see cref="SetRecheckCallback"/> must exist to determine if awards are enabled.
        /// When finished with awards (e.g. on exit to main menu) it is important to call <see cref="Clear"/> to clear
        /// out everything in this instance.
        /// </summary>
        /// <returns>True if a level was raised, otherwise false.</returns>
        public Boolean CheckAwards()
        {
            if (recheckHandler == null)
            {
                Log2.ReportNotSetup(null);
                return false;
            }

            int count;

            if ((count = GetAwardCount()) <= 0)
                return false;

            // Levels are copied before the recheck so that only a rise during this call brings up
            // a pane, and not a level set earlier by Load.
            Level[] previousLevels = new Level[count];
            int[] previousPercents = new Int32[count];
            bool enabled, raised;

            for (int k = 0; k < count; k++)
            {
                previousLevels[k] = awards[k].GetLevel();
                previousPercents[k] = awards[k].GetPercent();
            }

            // The handler runs before UpdateLevels, so it can set progress values first. Its flag
            // decides whether panes are shown, but isDirty is set either way.
            recheckHandler(out enabled);
            raised = UpdateLevels();

            for (int k = 0; k < count; k++)
            {
                Award award = awards[k];

                if (award == null)
                    continue;

                if (award.GetLevel() > previousLevels[k])
                {
                    // Every rise marks the data for saving, even when panes are turned off.
                    isDirty = true;
                    if (enabled)
                        ShowToast(award);
                }
            }

            return raised;
        }

        /// <summary>
        /// Checks the progress of set awards to see if a new level (including un-locked/up-until-bronze) should be set.
        /// Used internally.
        /// </summary>
        /// <returns>True if set, false for not.</returns>
        private Boolean UpdateLevels()
        {
            if (awards == null || awards.Count == 0)
                return false;

            Boolean raised = false;

            foreach (Award award in awards)
            {
                Level previous = award.GetLevel();

                // Levels are tested from gold downwards, so a value at or above a higher threshold
                // wins even if the thresholds are not ascending. Example: with thresholds [-1, 0,
                // 10, 50, 100] a value of 60 becomes silver.
                if (award.GetProgressValue() >= award.GetThresholds()[4])
                    award.SetLevel(Level.Gold);
                else if (award.GetProgressValue() >= award.GetThresholds()[3])
                    award.SetLevel(Level.Silver);
                else if (award.GetProgressValue() >= award.GetThresholds()[2])
                    award.SetLevel(Level.Bronze);
                else if (allowUnlocked && award.GetProgressValue() >= award.GetThresholds()[1])
                    award.SetLevel(Level.Unlocked);
                else if (allowUnlocked)
                    award.SetLevel(Level.Locked);
                else
                    award.SetLevel(Level.Unlocked);

                // A drop in level is only logged, never blocked, so a value that falls below a
                // threshold lowers the level. Only a rise sets the returned flag.
                if (award.GetLevel() > previous)
                    raised = true;
                else if (previous != award.GetLevel())
                    Log2.Error($"Level was {previous} but is now {award.GetLevel()}.");

                long? next;
                
                if (award.GetLevel() == Level.Gold)
                    next = null;
                else if (award.GetLevel() == Level.Silver)
                    next = award.GetThresholds()[4];
                else if (award.GetLevel() == Level.Bronze)
                    next = award.GetThresholds()[3];
                else if (allowUnlocked)
                {
                    if (award.GetLevel() == Level.Unlocked)
                        next = award.GetThresholds()[2];
                    else
                        next = award.GetThresholds()[1];
                }
                else
                    next = award.GetThresholds()[2];

                // Current is the threshold of the reached level, used as the base of the
                // percentage. It stays 0 below the first level that has its own threshold.
                long current = 0;

                if (allowUnlocked)
                {
                    if (award.GetLevel() >= Level.Unlocked)
                        current = award.GetThresholds()[(int)award.GetLevel()];
                }
                else if (award.GetLevel() >= Level.Bronze)
                    current = award.GetThresholds()[(int)award.GetLevel()];

                if (next != null)
                {
                    award.SetPercent(0);
                    // A zero or negative span, from equal or reversed thresholds, leaves the
                    // percent at 0 instead of dividing by zero.
                    if (next.Value - current > 0)
                        award.SetPercent((int) ((award.GetProgressValue() - current) * 100 / (next.Value - current)));
                    // The value can sit outside the span, for example after a loaded level differs
                    // from the recomputed one, so the result is clamped to 0..100.
                    if (award.GetPercent() < 0)
                        award.SetPercent(0);
                    if (award.GetPercent() > 100)
                        award.SetPercent(100);
                }
                else
                    award.SetPercent(0);

                award.SetThresholdText(null);
                award.SetProgressText(null);
                award.SetPercentText(null);

                // Pass 0 builds the threshold text from next, or from 0 at gold. Pass 1 builds the
                // progress text from current.
                for (int l = 0; l < 2; l++)
                {
                    long value = l == 0 ? next == null ? 0 : next.Value : current;
                    String text = award.GetDescription(value);
                    if (l == 0)
                        award.SetThresholdText(text);
                    else
                        award.SetProgressText(text);
                }
                // Locked has no reached value to describe, and gold has no next level, so those
                // texts are cleared after the loop sets them.
                if (award.GetLevel() == Level.Locked)
                    award.SetProgressText(null);
                if (award.GetLevel() == Level.Gold)
                    award.SetThresholdText(null);

                // The leading space is part of the text, so callers can append it straight after
                // other text.
                award.SetPercentText($" {award.GetPercent()}%");
            }
            
            return raised;
        }

        /// <summary>
        /// Called when something is unlocked to award the user.
        /// </summary>
        /// <param name="award">The award reached.</param>
        private Boolean ShowToast(Award award)
        {
            if (award == null || StringExtensions.IsNullOrEmpty(award.GetTitle()))
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            // The canvas is also the text renderer, so without it the pane cannot be measured.
            if (game == null || toasts == null || game.Canvas == null)
            {
                Log2.ReportInternalError(null);
                return false;
            }

            if (award.GetLevel() == Level.Locked)
            {
                Log2.Error("Task not completed.");
                return false;
            }

            TextRenderer font;
            if ((font = game.Canvas) == null)
            {
                Log2.Error("No font.");
                return false;
            }

            // The level indexes levels[] directly. Locked was rejected above, so the entry is one
            // of Unlocked to Gold.
            LevelEntry entry = levels[(int) award.GetLevel()];
            // The layout index comes from the game's layout, so it must stay within the five
            // entries built in the constructor.
            AwardLayout layout = layouts[(int) game.GetLayout(AppGame.Layout.Unset)];

            Toast toast = new Toast
            {
                Id = award.GetId(),
                Title = new LocalizedText(award.GetTitle().ToUpper()),
                LevelText = new LocalizedText(entry.Name.ToUpper()),
                AwardLevel = award.GetLevel()
            };

            // The mode is set each time a pane is made, and DrawToasts and DrawToast use whatever
            // was set last.
            if (PlatformDetector.IsPhoneOrTablet())
                layoutMode = LayoutMode.Widescreen;
            else
                layoutMode = LayoutMode.Standard;

            // The font is scaled before measuring so the widths match the scale used when drawing.
            // DrawToasts applies the same scale again.
            font.ScaleRelative(layout.TextScale);
            font.SetTint(1.0f, 1.0f, 1.0f, 1.0f);

            float titleWidth = font.MeasureTextWidth(toast.Title.GetKey(), true);

            if (titleWidth <= 0)
                Log2.Error("No title text width.");

            float baseWidth = font.MeasureTextWidth(toast.LevelText.GetKey(), true);

            if (baseWidth <= 0)
                Log2.Error("No base text width.");

            float width = Math.Max(titleWidth, baseWidth);

            toast.Area = new Dimension
            {
                W = width + layout.WidthPadding,
                H = layout.Height
            };

            toast.Area.Y = 0;

            switch (layoutMode)
            {
                case LayoutMode.Widescreen:
                case LayoutMode.Standard:
                    // The pane is right-aligned against a 640-unit wide screen. The default branch
                    // centres it on 320.
                    toast.Area.X = 640.0f - toast.Area.W;
                    break;

                default:
                    toast.Area.X = 320.0f - toast.Area.W / 2;
                    break;
            }

            float top = toast.Area.Y + layout.Padding;
            toast.TitleY = top + layout.LineHeight / 2;

            float barTop = top + layout.LineHeight + layout.Spacing;
            // The badge fills what is left between the title line and the footer line. Example
            // with the first layout: top 16, barTop 16 + 16 + 5 = 37, barBottom 121 - 16 - 5 - 16
            // = 84, height 47.
            float barBottom = toast.Area.Bottom - layout.BottomMargin - layout.Spacing - layout.LineHeight;

            toast.BarHeight = barBottom - barTop;
            toast.BarY = barTop + toast.BarHeight / 2;
            toast.FooterY = toast.Area.Bottom - layout.Padding - layout.LineHeight / 2;
            toast.CenterX = toast.Area.CenterX;
            // Each pane waits ToastDelay seconds before it starts. When an earlier pane is still
            // queued, the new one starts ToastDelay after that pane ends, so panes show one after
            // another.
            toast.StartTime = game.GameTime + ToastDelay;

            if (toasts.Count > 0)
            {
                Toast last = toasts[toasts.Count - 1];

                // An EndTime of 0 means the last pane has already begun hiding, so the normal
                // delay from now applies.
                if (last != null && last.EndTime > 0)
                    toast.StartTime = last.EndTime + ToastDelay;
            }

            toast.EndTime = toast.StartTime + ToastDuration;
            toast.Progress = 0;
            toast.Direction = 1;

            toasts.Add(toast);
            isShowingToasts = true;
            return true;
        }

        /// <summary>
        /// Saves the award information data.
        /// </summary>
        /// <param name="version">Version of the data.</param>
        /// <param name="path">The name and path to file to save the award information to.</param>
        /// <returns>Returns false on problem.</returns>
        public async Task<Boolean> SaveAsync(float version, string path)
        {
            if (path == null || StringExtensions.IsNullOrEmpty(path) || version <= 0)
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            if (awards == null || awards.Count == 0)
            {
                Log2.ReportNotSetup(null);
                return false;
            }

            // Nothing has changed since the last save, so the file is left as it is and success is
            // returned.
            if (!isDirty)
                return true;

            FileData data = new FileData
            {
                Version = version,
                TaskIDs = new uint[awards.Count],
                Levels = new sbyte[awards.Count]
            };

            for (int i = 0; i < awards.Count; i++)
            {
                if (awards[i] == null)
                {
                    Log2.Error("No task " + i + ".");
                    return false;
                }

                // IDs and levels are written at the same index, keeping the two arrays the same
                // length as Load requires.
                data.TaskIDs[i] = (uint) awards[i].GetId();
                data.Levels[i] = (sbyte) awards[i].GetLevel();
            }

            // The old file is deleted before writing. A failed write then leaves no file, and Load
            // returns false.
            if (DataFile.FileExists(path, false))
                DataFile.DeleteFile(path, true);

            if (storage != null)
            {
                if (!await storage.SaveEncryptedObjectAsync(path, data))
                    return false;
            }
            else
            {
                Log2.Error("There is no async version of File.WriteJsonToFile yet.");
                if (!DataFile.WriteJson(path, data))
                    return false;
            }

            // The dirty flag is cleared only after a successful write, so a failed save is tried
            // again next time.
            isDirty = false;
            return true;
        }

        /// <summary>
        /// Loads the award information data.
        /// </summary>
        /// <param name="version">Required version of the file.</param>
        /// <param name="path">The name and path to file to load the award information from.</param>
        /// <returns>Returns false on problem.</returns>
        public Boolean Load(float version, String path)
        {
            if (path == null || StringExtensions.IsNullOrEmpty(path) || version <= 0)
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            // Loading is refused while unsaved awards exist, so levels reached in play are not
            // overwritten by older saved ones.
            if (isDirty)
            {
                Log2.Error("Something awarded since save.");
                return false;
            }

            if (!DataFile.FileExists(path, true))
                return false;

            Boolean ok;
            FileData data;

            if (storage != null)
                data = storage.TryReadObjectFromFile<FileData>(path, out ok);
            else
                data = DataFile.ReadJson<FileData>(path, out ok);

            if (data == null || !ok)
                return false;

            // Versions are floats, so they are compared with a tolerance rather than exact
            // equality.
            if (!DesktopHelper.NearlyEqual(data.Version, version))
            {
                Log2.Error("Bad version (" + data.Version + " not " + version + ") in file.");
                return false;
            }

            if (data.TaskIDs == null || data.Levels == null || data.TaskIDs.Length == 0 ||
                data.Levels.Length != data.TaskIDs.Length)
            {
                Log2.Error("Bad data in file.");
                return false;
            }

            for (int i = 0; i < data.TaskIDs.Length; i++)
            {
                int found = -1;

                for (int k = 0; k < GetAwardCount(); k++)
                {
                    Award award = GetAward(k, true);

                    if (award != null && award.GetId() == (ScreenId) data.TaskIDs[i])
                    {
                        // Saved levels are applied as they are, with no range check. The percent
                        // and texts are not recalculated until the next UpdateLevels.
                        award.SetLevel((Level) data.Levels[i]);
                        found = k;
                        // Setting k to the count ends the inner loop at the first match.
                        k = GetAwardCount();
                    }
                }

                // Saved IDs with no matching award are logged and skipped. Awards missing from the
                // file keep their current level.
                if (found < 0)
                    Log2.Error("Could not find task '" + new ScreenId(data.TaskIDs[i]) + "'.");
            }

            return true;
        }

        /// <summary>
        /// Removes all awards so you can start again. This can be important to call on exit to main menu
        /// so that subsequent awards calls don't save over top of the state that the user left the game in
        /// if you've loaded a save game file.
        /// </summary>
        public void Clear()
        {
            // Clear also resets isDirty, since no awards are left to save, so a later Load is
            // accepted.
            if (awards != null)
                awards.Clear();

            if (toasts != null)
                toasts.Clear();

            isShowingToasts = false;
            isDirty = false;
        }

        /// <summary>
        /// Loads textures for the awards.
        /// </summary>
        public Boolean LoadSprites()
        {
            Boolean result = true;

            // Existing textures are released first so that reloading does not keep the old ones.
            UnloadSprites();

            awardsTexture = new ManagedTexture(game, null, false);

            if (!awardsTexture.LoadImage(AwardsImageFile, true, ManagedTexture.TextureAlphaMode.RequireAlpha))
            {
                awardsTexture = null;
                result = false;
            }

            if (StringExtensions.IsNotNullOrEmpty(innerImageFile))
            {
                innerTexture = new ManagedTexture(game, null, false);

                if (!innerTexture.LoadImage(innerImageFile, true, ManagedTexture.TextureAlphaMode.RequireAlpha))
                {
                    innerTexture = null;
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Removes textures.
        /// </summary>
        public void UnloadSprites()
        {
            if (innerTexture != null)
            {
                innerTexture.ReleaseTexture();
                innerTexture = null;
            }

            if (awardsTexture != null)
            {
                awardsTexture.ReleaseTexture();
                awardsTexture = null;
            }
        }

        /// <summary>
        /// Should be called as frequently as possible to step the panes.
        /// </summary>
        public void UpdateToasts()
        {
            if (!isShowingToasts)
                return;

            for (int i = 0; i < toasts.Count; i++)
            {
                Toast toast = toasts[i];
                if (toast == null)
                    continue;

                // Once the display time passes, EndTime becomes 0 as a marker and the pane starts
                // hiding. ShowToast reads that 0 to tell that the pane has started hiding.
                if (toast.EndTime > 0 && game.GameTime >= toast.EndTime)
                {
                    toast.EndTime = 0;
                    toast.Direction = -1;
                }

                switch (toast.Direction)
                {
                    case 1:
                        // StartTime becomes 0 on the first shown frame, so the sound plays once
                        // and later frames skip the wait.
                        if (toast.StartTime == 0 || game.GameTime >= toast.StartTime)
                        {
                            if (toast.StartTime != 0)
                            {
                                toast.StartTime = 0;
                                PlaySound(toast.AwardLevel, false);
                            }

                            // Progress moves by one unit per second of fixed step, so showing or
                            // hiding takes about one second.
                            toast.Progress += 1 * game.FixedStepSeconds;
                            if (toast.Progress >= 1)
                            {
                                toast.Progress = 1;
                                toast.Direction = 0;
                            }
                        }

                        break;

                    case -1:
                        toast.Progress -= 1 * game.FixedStepSeconds;
                        if (toast.Progress <= 0)
                        {
                            // After a removal the method returns at once, because the indices have
                            // shifted. Other panes are updated on the next call.
                            toasts.RemoveAt(i);

                            if (toasts.Count == 0)
                                isShowingToasts = false;

                            return;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Gets the colour associated with the level.
        /// </summary>
        public static ColourRGB GetLevelColour(Level level)
        {
            switch (level)
            {
                case Level.Unlocked:
                    return LockedColour;

                case Level.Bronze:
                    return BronzeColour;

                case Level.Silver:
                    return SilverColour;

                case Level.Gold:
                    return GoldColour;

                default:
                    Log2.Error("Unsupported level: " + level);
                    break;
            }

            // Locked and unknown levels fall back to gray. Locked also logs an error, because it
            // has no colour of its own here.
            return Colour.Gray;
        }

        /// <summary>
        /// Draws the panes.
        /// </summary>
        public void DrawToasts()
        {
            if (awardsTexture == null)
                return;

            if (!isShowingToasts)
                return;

            TextRenderer font;
            if ((font = game.Canvas) == null)
                return;

            using (new SpriteRenderer.RenderScope(game.SceneRenderer, true, true, true))
            {
                AwardLayout layout = layouts[(int) game.GetLayout(AppGame.Layout.Unset)];
                font.ScaleRelative(layout.TextScale);

                // Standard stacks downwards from the top. Other modes start at the first pane's
                // height above the bottom of a 480-high screen and stack upwards.
                float y = layoutMode == LayoutMode.Standard ? 0.0f : 480.0f - toasts[0].Area.H;

                foreach (Toast toast in toasts)
                    DrawToast(toast, font, ref y);
            }
        }

        /// <summary>
        /// Draws a pane on the screen.
        /// </summary>
        /// <param name="toast">The pane to draw.</param>
        /// <param name="font">Fonts.</param>
        /// <param name="y">Our adjusted y co-ordinate from the top on the screen.</param>
        private void DrawToast(Toast toast, TextRenderer font, ref float y)
        {
            if (font == null || toast == null)
                return;

            if (toast.Progress <= 0)
                return;

            // Progress fades the pane in and out, and the public Opacity scales every pane.
            float opacity = toast.Progress * Opacity;

            Dimension area = new Dimension(toast.Area.X, toast.Area.Y + y, toast.Area.W, toast.Area.H);

            DrawGlow(area, opacity);

            // The title and footer positions are stored relative to the pane, so the stacking
            // offset y is added when drawing.
            DrawBadge(toast.AwardLevel, toast.CenterX, toast.BarY + y, toast.BarHeight, true, 1.0f, opacity);

            font.BeginDrawing(1);
            font.SetTint(1.0f, 1.0f, 1.0f, opacity);

            font.DrawTextAligned(toast.CenterX, toast.TitleY + y, TextRenderer.HorizontalAlignment.Center, TextRenderer.VerticalAlignment.Middle, toast.Title, false);
            font.DrawTextAligned(toast.CenterX, toast.FooterY + y, TextRenderer.HorizontalAlignment.Center, TextRenderer.VerticalAlignment.Middle, toast.LevelText, false);
            font.EndDrawing();

            // The offset moves even for a pane that is not drawn yet, so drawn panes do not shift
            // when a later one appears.
            switch (layoutMode)
            {
                case LayoutMode.Standard:
                    y += toast.Area.H;
                    break;

                default:
                    y -= toast.Area.H;
                    break;
            }
        }

        /// <summary>
        /// Draws a frame.
        /// </summary>
        /// <param name="area">The dimension of the frame to draw.</param>
        /// <param name="colour">The colour of the frame.</param>
        public void DrawFrame(in Dimension area, ColourRGBA colour)
        {
            if (awardsTexture == null)
                return;

            awardsTexture.SetTint(in colour);
            awardsTexture.SetTexCoords(in frameTexCoords);
            awardsTexture.DrawThreeSlice(in area, 10.00f, 0.04f, true, false);
        }

        /// <summary>
        /// Draws a glow behind a pane.
        /// </summary>
        /// <param name="area">The dimension of the glow to draw.</param>
        /// <param name="opacity">The opacity.</param>
        public void DrawGlow(in Dimension area, float opacity)
        {
            if (awardsTexture == null)
                return;

            awardsTexture.SetTintRgba(glowColour.R, glowColour.G, glowColour.G, glowColour.A * opacity);
            awardsTexture.SetTexCoords(in glowTexCoords);
            awardsTexture.DrawNineSlice(in area, 10.00f, 10.00f, 0.04f, 0.04f, true, false);
        }

        /// <summary>
        /// Draws the badge of a level.
        /// </summary>
        /// <param name="level">The level to display.</param>
        /// <param name="x">The x co-ordinate.</param>
        /// <param name="y">The y co-ordinate.</param>
        /// <param name="size">The badge size.</param>
        /// <param name="applySizeFactor">True to apply the <see cref="LevelEntry.SizeFactor"/> multiple.</param>
        /// <param name="scale">The size multiple; 1.0 for none.</param>
        /// <param name="opacity">The opacity in the range 0.0 to 1.0.</param>
        public void DrawBadge(
            Level level,
            float x,
            float y,
            float size,
            bool applySizeFactor,
            float scale,
            float opacity)
        {
            if (game.SceneRenderer == null)
                return;

            if (awardsTexture == null)
                return;

            LevelEntry entry = levels[(int) level];

            float badgeSize = applySizeFactor ? size * entry.SizeFactor : size;
            // The width is scaled by the viewport's horizontal factor so the badge keeps its
            // shape.
            Vector2 dimensions = new Vector2(badgeSize * game.ViewportManager.fitX, badgeSize);

            // On phones and tablets the height is recomputed from the width using a 640 by 480
            // base. The pair is then rescaled so the height (portrait) or the width (landscape)
            // equals the badge size.
            if (PlatformDetector.IsPhoneOrTablet() && game.ViewportManager.scaleRatio.X > 0.0f)
            {
                if (game.IsPortraitNow())
                {
                    dimensions.Y = dimensions.X * game.ViewportManager.aspectRatio * 480 / 640;
                    dimensions *= badgeSize / dimensions.Y;
                }
                else
                {
                    dimensions.Y = dimensions.X * game.ViewportManager.aspectRatio * 480 / 640;
                    dimensions *= badgeSize / dimensions.X;
                }
            }
            
            if (scale != 1.0f)
            {
                dimensions.X *= scale;
                dimensions.Y *= scale;
            }

            // The level's own opacity is multiplied by the caller's, so locked badges stay faint.
            awardsTexture.SetTintRgba(1.0f, 1.0f, 1.0f, entry.Opacity * opacity);
            awardsTexture.SetTexCoords(entry.Coords);
            awardsTexture.SetRect(x - dimensions.X / 2, y - dimensions.Y / 2, dimensions.X, dimensions.Y);
            awardsTexture.Flush();

            if (innerTexture == null)
                return;

            Vector2 innerSize = dimensions * innerImageScale;
            // The inner image is moved up by a fraction of the badge height. An offset of 0 keeps
            // it centred.
            float innerY = y - dimensions.Y * innerImageOffset;

            innerTexture.SetTintRgba(entry.Tint.R, entry.Tint.G, entry.Tint.B, entry.Tint.A * innerImageOpacity * opacity);
            innerTexture.SetRect(x - innerSize.X / 2, innerY - innerSize.Y / 2, innerSize.X, innerSize.Y);
            innerTexture.Flush();
        }

        /// <summary>
        /// Plays a sound.
        /// </summary>
        /// <param name="level">The type of level sound.</param>
        /// <param name="report">Reports error if True otherwise ignores quietly.</param>
        /// <returns>True for playing, false if not.</returns>
        public Boolean PlaySound(Level level, bool report = true)
        {
            if (sounds == null || levels[(int) level].SoundId == null)
            {
                if (report)
                    Log2.Error("Cannot play sound for level: " + level);

                return false;
            }

            // A stored volume of 0 or less counts as success without playing, so a muted volume
            // logs nothing.
            if (soundVolume != null && soundVolume.Value <= 0)
                return true;
            return sounds.Play(levels[(int) level].SoundId.Value, false);
        }
    }
}
