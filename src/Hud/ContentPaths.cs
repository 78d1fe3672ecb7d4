/*
 * Gathers the names of localization text files, content files and asset folders as string fields,
 * so other code refers to them by name. Most are compile-time constants; the folder paths at the
 * end are static readonly and built from PlatformDetector.AssetsFolder when the class is first
 * initialized.
 */
namespace Hud
{
    /// <summary>
    /// Consts here are copied into every caller at compile time, so changing one means rebuilding
    /// the code that uses it; the static readonly fields are read at run time.
    /// </summary>
    public static class ContentPaths
    {
        /* LOCALIZATION.
         **********************************************************************/

        public const string CommonTextsFile = "CommonTexts";
        /// <summary>
        /// These three are plain names with no folder or extension.
        /// </summary>
        public const string CardsTextsFile = "CardsTexts";
        public const string TextsFile = "Texts";

        /* ASSET NAMES.
         **********************************************************************/

        public const string BackBlueImage = "Back Blue.jpg";
        /// <summary>
        /// Path styles differ: the first two are bare file names, the images and the effect start
        /// at Content/, and the sounds below start at Solitaire/ or Cards/ without it, so a new
        /// entry should follow the style of its neighbours.
        /// </summary>
        public const string CardShadowImage = "CardShadow.tga";
        public const string NormalEffectAsset = "Content/Solitaire/Misc/NormalEffect.xnb";
        public const string NewFontAsset = "Content/Common/Misc/New.ttx";
        public const string MiscImage = "Content/Common/Misc/Misc.png";
        public const string MiscMobileImage = "Content/Common/Misc/ME_Misc.png";
        public const string WinImage = "Content/Solitaire/Misc/Win.jpg";
        public const string ScoreBackgroundImage = "Content/Solitaire/Misc/ScoreBg.jpg";
        public const string MainTextImage = "Content/Solitaire/MainSolText.png";
        public const string TutorialsImage = "Content/Solitaire/Misc/Tutorials.png";
        public const string MenuBarNormalImage = "Content/Solitaire/Menus/MenuBar2_N.jpg";
        public const string MenuBarTextureOneImage = "Content/Solitaire/Menus/MenuBar2_T1.jpg";
        public const string MenuBarTextureTwoImage = "Content/Solitaire/Menus/MenuBar2_T2.jpg";
        public const string HighlightImage = "Content/Solitaire/Menus/Highlight.png";
        public const string HighlightHdImage = "Content/Solitaire/Menus/Highlight_HD.png";
        public const string GameOverRedSound = "Solitaire/Sounds/GameOverRed.ogg";
        public const string WinningSound = "Solitaire/Sounds/ChalWinning.wav";
        public const string LosingSound = "Solitaire/Sounds/ChalLosing.wav";

        /// <summary>
        /// The deal sounds are numbered 01 to 05, while the drop, pickup and turn sounds use 1 to
        /// 5; each string must match its file name exactly.
        /// </summary>
        public const string DealSound01 = "Cards/Sounds/Deal01.wav";
        public const string DealSound02 = "Cards/Sounds/Deal02.wav";
        public const string DealSound03 = "Cards/Sounds/Deal03.wav";
        public const string DealSound04 = "Cards/Sounds/Deal04.wav";
        public const string DealSound05 = "Cards/Sounds/Deal05.wav";
        public const string CardDropSound1 = "Cards/Sounds/CardDrop1.wav";
        public const string CardDropSound2 = "Cards/Sounds/CardDrop2.wav";
        public const string CardDropSound3 = "Cards/Sounds/CardDrop3.wav";
        public const string CardDropSound4 = "Cards/Sounds/CardDrop4.wav";
        public const string CardDropSound5 = "Cards/Sounds/CardDrop5.wav";
        public const string CardPickupSound1 = "Cards/Sounds/CardPickup1.wav";
        public const string CardPickupSound2 = "Cards/Sounds/CardPickup2.wav";
        public const string CardPickupSound3 = "Cards/Sounds/CardPickup3.wav";
        public const string CardPickupSound4 = "Cards/Sounds/CardPickup4.wav";
        public const string CardPickupSound5 = "Cards/Sounds/CardPickup5.wav";
        public const string CardTurnSound1 = "Cards/Sounds/CardTurn1.wav";
        public const string CardTurnSound2 = "Cards/Sounds/CardTurn2.wav";
        public const string CardTurnSound3 = "Cards/Sounds/CardTurn3.wav";
        public const string CardTurnSound4 = "Cards/Sounds/CardTurn4.wav";
        public const string CardTurnSound5 = "Cards/Sounds/CardTurn5.wav";
        public const string FoundationSound = "Cards/Sounds/Foundation.wav";
        public const string ControllerMoveSound = "Cards/Sounds/ControllerMove.wav";

        /// <summary>
        /// AssetsFolder is read once, during type initialization, so a later change to it does not
        /// alter these paths.
        /// </summary>
        public static readonly string TutorialVideosPath = global::App.PlatformDetector.AssetsFolder + "/Solitaire/Videos/Tutorials";
        public static readonly string SampleVideosPath = global::App.PlatformDetector.AssetsFolder + "/Solitaire/Videos/Samples";
        public static readonly string MobileSampleVideosPath = global::App.PlatformDetector.AssetsFolder + "/Solitaire/Videos/Samples/Mobile";
        public static readonly string LayoutsPath = global::App.PlatformDetector.AssetsFolder + "/Solitaire/Layouts";
        /// <summary>
        /// The layout file names hold no folder, unlike LayoutsPath above.
        /// </summary>
        public static readonly string NormalLayoutsFile = "LayoutsNormal.dat";
        public static readonly string MobilePortraitLayoutsFile = "LayoutsMobilePortrait.dat";
        public static readonly string MobileLandscapeLayoutsFile = "LayoutsMobileLandscape.dat";
        public static readonly string IPadPortraitLayoutsFile = "LayoutsIPadPortraitExtra.dat";
        public static readonly string IPadLandscapeLayoutsFile = "LayoutsIPadLandscapeExtra.dat";
    }
}
