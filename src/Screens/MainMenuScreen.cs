/*
 * Runs the main menu of a card game. Button clicks in Dispatch either act at once or store a
 * ButtonCommand that the next Update carries out once. ApplyData and GetController rebuild the
 * screen on activation: they lay out the controls for desktop, phone, tablet or console mode, fill
 * the games list and rebuild the tab panel chosen by Menus.McType. The game-start methods
 * (StartGame, LaunchGame, BeginGame, ApplyGameState) drive the rules object through new, resumed,
 * seeded and reset games. Popups cover tips, the more and mobile menus, a share-to-unlock offer
 * and exit confirmation. Banner animation state is static, so every instance shares it.
 */
using System;
using System.Collections.Generic;
using App;
using App.Friends;
using Core;
using Engine;
using Hud;
using Solitaire.Core;
namespace Screens
{
	/// <summary>
	/// Derives from App.Friends.MainMenuScreen, which supplies the control properties used here
	/// (NewGameButton, TabButton, MainWindow and the rest). The members below only read, place and
	/// wire those controls.
	/// </summary>
	public class MainMenuScreen : App.Friends.MainMenuScreen
	{
		/// <summary>
		/// Deferred actions set by Dispatch and run once by Update, which then resets the value to
		/// None. None is the first member, so Update's "&gt; None" test is true for every real
		/// command.
		/// </summary>
		public enum ButtonCommand
		{
			None,
			StartGame,
			ContinueGame,
			ShowProfile,
			ShowOptions,
			ShowMoreMenu,
			GoOnline,
			Exit
		}
		private enum PanelKind
		{
			First,
			Second,
			Third,
			Fourth
		}
		/// <summary>
		/// One row of the table built in UpdateButtonLayout. Scale keeps its default of 0 unless
		/// set, and UpdateButtonLayout only multiplies by Scale when it is above 0.1, so an unset
		/// Scale means one plain row height.
		/// </summary>
		private class ButtonLayout
		{
			public Control Button;
			public TextRenderer.VerticalAlignment Alignment;
			public float Scale;
		}
		/// <summary>
		/// A tip shown by ShowCurrentTip. Both keys are looked up once here, when BuildTips creates
		/// the entry, and the entries stay cached in the tips list.
		/// </summary>
		private class TipEntry
		{
			public LocalizedText Title;
			public LocalizedText Body;
			/// <summary>
			/// Takes the title key and the body key and resolves both through
			/// LanguageManager.FetchText.
			/// </summary>
			public TipEntry (string titleKey, string bodyKey)
			{
				Title = LanguageManager.FetchText (titleKey);
				Body = LanguageManager.FetchText (bodyKey);
			}
		}
		/// <summary>
		/// The four badge tables are indexed by (int)Screen.GetLayout() in PositionPopup and hold
		/// five entries each, so that layout value must lie in 0..4. Width and height are the badge
		/// size. Each divisor sets how far the badge overhangs the button: for layout 1 the badge
		/// is 90 wide with 75 (90/1.2) inside the button's right edge, and 50 tall starting 20
		/// (50/2.5) above its top.
		/// </summary>
		private readonly float[] badgeWidths = new float[] {
			40f,
			90f,
			60f,
			60f,
			50f
		};
		private readonly float[] badgeHeights = new float[] {
			30f,
			50f,
			70f,
			35f,
			50f
		};
		private readonly float[] badgeWidthDivisors = new float[] {
			1.5f,
			1.2f,
			1.2f,
			1.2f,
			1.5f
		};
		private readonly float[] badgeHeightDivisors = new float[] {
			2.5f,
			2.5f,
			3.2f,
			2.5f,
			2.5f
		};
		/// <summary>
		/// Used in three places: as the gap cap in CapGapsToWidth, as the divisor that slows the
		/// banner phase step, and as the multiplier that turns a banner sample into alpha. For
		/// example, a sample of 0.05 gives alpha 0.75, and any sample of 1/15 or more clamps to 1.
		/// </summary>
		private const float StepFactor = 15f;
		private GameSession2 session;
		/// <summary>
		/// Re-fetched from the session in ApplyData, so it may point at a different rules object
		/// than the one the constructor saw.
		/// </summary>
		private GenClass rules;
		/// <summary>
		/// Saved scroll offset of the games list. -1 means nothing is saved, and LayoutGamesList
		/// only restores values of 0 or more.
		/// </summary>
		private int gamesPanelScroll;
		/// <summary>
		/// Non-null only after RefreshNewBadge found a reason to show the "new" badge. HandleEvent
		/// draws it next to one button, and only ClearNewBadge sets it back to null.
		/// </summary>
		private PictureManager newBadge;
		/// <summary>
		/// Created on first use in RefreshCurrentMenu. It drives the New Game tint until the player
		/// has started a game.
		/// </summary>
		private DesktopHelper.SineWave startPulse;
		private bool firstGameNoted;
		private bool dlcEntryShown;
		private bool otherGamesShown;
		private MainMenuScreen.ButtonCommand pendingCommand;
		/// <summary>
		/// Set once the share offer has been shown. It makes ShouldOfferShare false for the rest of
		/// this instance, which drops both the badge condition and the badge placement for the
		/// share button.
		/// </summary>
		private bool shareOfferShown;
		/// <summary>
		/// Set when the recommend screen is opened. The next ApplyData then counts verified
		/// contacts to decide whether to unlock the extra game.
		/// </summary>
		private bool recommendSent;
		private Nullable<Dimension> stripBounds;
		private GameAdCarousel gameAds;
		/// <summary>
		/// When set, Update waits until this moment, applies the games-list selection once and
		/// clears it. Until then Update skips RefreshCurrentMenu on every frame.
		/// </summary>
		private Nullable<DateTime> delayedActionTime;
		/// <summary>
		/// Computed in ApplyData as desktop with the legacy interface off. It gates the console
		/// layout, controller prompts and CanShowTips.
		/// </summary>
		private bool consoleMode;
		private bool promptsShown;
		/// <summary>
		/// Label of the control that had focus before the player moved into a games list.
		/// HandleZoom uses it to send focus back there.
		/// </summary>
		private string lastRightButtonName;
		/// <summary>
		/// Captured once, from the bottom of TextPicture, on the first console-mode
		/// InitializeMainMenu call. 0 means not captured yet.
		/// </summary>
		private float gamesPanelTop;
		/// <summary>
		/// Continue button visibility when prompts were last queued. A change forces
		/// UpdateControllerPrompts to requeue its cues.
		/// </summary>
		private bool continueWasVisible;
		private bool moreMenuOpen;
		private List<MainMenuScreen.TipEntry> tips;
		/// <summary>
		/// Static banner state shared by every instance. bannerSamples[0] is the latest oscillator
		/// sample and [1] the one before. bannerPhase starts at pi. bannerShownSide -1 means no
		/// image has been assigned yet, so AnimateBanner reassigns it on its next call.
		/// </summary>
		private static float[] bannerSamples = new float[2];
		private static float bannerPhase = 3.14159274f;
		private static int bannerSide = 0;
		private static int bannerShownSide = -1;
		private static bool bannerFirstTime = true;
		/// <summary>
		/// Fetches the rules at construction and asserts they exist. Scroll starts at -1 (none
		/// saved) and no command is pending.
		/// </summary>
		public MainMenuScreen (GameSession2 session, MessageWindowManager screens, ScreenHost host) : base (screens, host)
		{
			this.session = session;
			this.rules = this.session.GetGameRules ();
			Log2.Assert (this.rules != null, "No gen.");
			this.pendingCommand = MainMenuScreen.ButtonCommand.None;
			this.gamesPanelScroll = -1;
			this.firstGameNoted = false;
		}
		/// <summary>
		/// Runs on activation. It re-reads the rules and clamps the selected variant, recomputes
		/// console mode, checks for a pending unlock, rebuilds the whole screen through
		/// GetController(true), and only then raises any popups. Showing popups last keeps them
		/// from being covered or reset by the rebuild.
		/// </summary>
		public override void ApplyData (object data)
		{
			this.rules = this.session.GetGameRules ();
			Log2.Assert (this.rules != null, "No genp.");
			// A variant of -1, or one at or beyond GameCount (for example 12 when there are 12
			// games), falls back to the first game.
			if (this.rules.variant < 0 || this.rules.variant >= this.rules.GameCount) {
				this.rules.SelectCode (0);
			}
			this.consoleMode = (PlatformDetector.IsDesktopOrUnset () && !this.session.GetOptions (false).Misc.UseLegacyInterface);
			// The null-conditional call skips this when the session has no input devices object.
			this.session.GetInputDevices ()?.SetSuspended (this.session.GetOptions (false).Misc.HideInterfaceIcons);
			this.UpdateShareButtonDate ();
			bool unlocked = false;
			// The unlock is only checked after this instance sent a recommendation and while the
			// game is still locked. It needs at least two verified contacts. The game list is then
			// rebuilt so the unlocked game appears in it.
			if (this.recommendSent && !(bool)this.session.GetExtraData (false).AlgerianPatienceUnlocked) {
				if (new ContactManager (this.LayoutInfo, this.session.GetGame ().Session).CountVerified () >= 2) {
					unlocked = true;
					this.session.GetExtraData (false).AlgerianPatienceUnlocked = (BoolOneByte)true;
					this.rules.BuildGameList2 ();
				}
			}
			this.OnUpdateLayout ();
			this.OnDeactivate ();
			this.GetController (true);
			if (unlocked) {
				// An open popup is ended first so that the unlock message can be shown.
				if (this.Screen.IsPopupOn ()) {
					this.Screen.EndPopup ();
				}
				this.Screen.ShowMessage ("Algerian patience has been unlocked!");
			}
			// One-time prompt for players not using English. The flag is set before the question
			// is shown, so the prompt never repeats, even if the player closes it without
			// choosing.
			if (!this.session.GetOptions (false).Misc.ShowedGameNamesNativeOrEnglishPopup && !LanguageManager.IsEnglish () && !this.Screen.IsPopupOn ()) {
				this.session.GetOptions (false).Misc.ShowedGameNamesNativeOrEnglishPopup = true;
				string text = LanguageManager.FormatToken ("General_GameNamesMsg", LanguageManager.GetCurrentLanguageDisplayName ());
				if (StringExtensions.IsNotNullOrEmpty (text)) {
					// A trailing full stop becomes a colon, so "Choose." turns into "Choose:"
					// ahead of the two language buttons.
					if (text.EndsWith (".")) {
						text = text.Substring (0, text.Length - 1) + ":";
					}
					// The first caption is the current language and the second is English.
					// OnGameNamesChoice treats Confirmed (the first button) as the choice of
					// native names.
					this.Screen.SetButtonCaptions (LanguageManager.GetCurrentLanguageDisplayName (), LanguageManager.FetchTextOrDefault ("General_EnglishLanguage", "English", false)?.GetKey ());
					this.Screen.ShowQuestion ((string)null, text, new MessageWindowManager.PopupCallback (this.OnGameNamesChoice));
				}
			}
			if (this.DemoTimeLabel != null) {
				this.DemoTimeLabel.Hide ();
			}
			// On a gamepad, focus starts on Continue when it is visible, otherwise on New Game.
			if (this.Screen.IsUsingGamePad ()) {
				if (this.ContinueGameButton.IsShown ()) {
					this.ContinueGameButton.SetDefault ();
					return;
				}
				this.NewGameButton.SetDefault ();
			}
		}
		/// <summary>
		/// Rebuilds the menu from scratch. It clears any pending command, hides optional controls,
		/// refreshes the games list, game names and badge, fits the button strip, evens out button
		/// widths when reload is true, resets the banner and updates the active panel. ApplyData
		/// and OnGameNamesChoice call it with reload true.
		/// </summary>
		public void GetController (bool reload)
		{
			// Drops any click queued before the rebuild, so it cannot run against controls that
			// have just been rebuilt.
			this.pendingCommand = MainMenuScreen.ButtonCommand.None;
			this.session.GetCards ().ResetOutlineMode ();
			// The bonus label, info button and marker are hidden only when all three exist. The
			// background is optional.
			if (this.BonusNoteLabel != null && this.BonusInfoButton != null && this.BonusMarker != null) {
				this.BonusNoteLabel.Hide ();
				this.BonusInfoButton.Hide ();
				this.BonusMarker.Hide ();
				if (this.BonusBackground != null) {
					this.BonusBackground.Hide ();
				}
			}
			if (this.ChallengeButton != null) {
				this.ChallengeButton.Hide ();
			}
			if (this.CompeteButton != null) {
				this.CompeteButton.Hide ();
			}
			if (this.OcmButton != null) {
				this.OcmButton.Hide ();
				this.OtherGamesButton.SetTextKey ("Main_OtherGames");
			}
			this.LayoutInfo.SetWindowTitle (GameInfo.LocalizedTitle ());
			if (this.TabButton != null) {
				if (this.TabButton != null) {
					this.TabButton.Hide ();
				}
				if (this.GamesFavsButton != null) {
					this.GamesFavsButton.Hide ();
				}
				if (this.FavsAddRemoveButton != null) {
					this.FavsAddRemoveButton.Hide ();
				}
			}
			this.DebugButton?.Hide ();
			// RefreshGamesPanel reselects the stored games-list position before the names and
			// title are read from rules.variant.
			this.RefreshGamesPanel ();
			// IsOffline returns false here, so game names are refreshed on every call. With reload
			// true this also rebuilds the menu tree.
			if (!this.IsOffline (true)) {
				this.RefreshGameNames (reload);
			}
			this.RefreshNewBadge ();
			MainMenuScreen.LayoutButtonStrip (this.session, this.TextPicture, reload, ref this.stripBounds);
			// The favourites list takes exactly the bounds of the games list, so switching tabs
			// keeps the same area.
			if (this.GamesFavsButton != null && this.GamesButton != null) {
				Dimension gamesBounds = this.GamesButton.GetBounds ();
				this.GamesFavsButton.SetBounds (in gamesBounds);
				this.GamesFavsButton.UpdateLayout ();
			}
			if (this.TypeButton != null) {
				// Fills four localised entries and selects the stored McType. OnTypeChanged writes
				// the index back when the player changes it.
				this.TypeButton.SetLocalizedItems (4, "Main_TypeList");
				this.TypeButton.SetValueWithCallback<sbyte> (this.session.GetOptions (false).Menus.McType, new Control.IndexChangedCallback (this.OnTypeChanged), false);
			}
			if (this.PlayerChangeButton != null) {
				// Narrow layouts (portrait tablet with a DLC button, portrait phone, or
				// web-hosted) show only the player's name. Other layouts wrap it in the
				// Main_PlayerName phrase.
				if ((PlatformDetector.IsTabletActive () && this.LayoutInfo.IsPortraitNow () && this.DlcButton != null) || (PlatformDetector.IsPhoneActive () && this.LayoutInfo.IsPortraitNow ()) || PlatformDetector.IsWebHosted ()) {
					this.PlayerChangeButton.SetTextNoLookup (this.session.GetUser (false).GetDisplayName (true));
					this.PlayerChangeButton.SetTextSecond ((string)null);
				} else {
					string text = LanguageManager.FormatToken ("Main_PlayerName", this.session.GetUser (false).GetDisplayName (true));
					this.PlayerChangeButton.SetTextNoLookup (text);
					this.PlayerChangeButton.SetTextSecond ((string)null);
				}
			}
			// These two flags decide which entries ShowMoreMenu lists. Web-hosted builds lose the
			// other-games entry.
			this.dlcEntryShown = true;
			if (PlatformDetector.IsWebHosted ()) {
				this.otherGamesShown = false;
				if (this.OtherGamesButton != null) {
					this.OtherGamesButton.Hide ();
				}
				if (!PlatformDetector.IsDesktopOrUnset ()) {
					Log2.Error ("Buttons not updated for hiding other games button.");
				}
			} else {
				this.otherGamesShown = true;
			}
			if (!this.session.CanPlay ()) {
				if (this.ShareButton != null) {
					this.ShareButton.Hide ();
				}
			}
			// Desktop, non-console, on reload only. It walks the link chain from Options up to and
			// including Exit, collecting visible buttons, then equalises their widths, spaces
			// them, caps gaps at StepFactor (15) and arranges them. If Exit is never reached, the
			// walk ends when a link returns null.
			if (reload && !this.consoleMode) {
				if (PlatformDetector.IsDesktopOrUnset ()) {
					Control button = this.OptionsButton;
					List<Control> list = new List<Control> ();
					while (button != null) {
						if (button.IsShown ()) {
							list.Add (button);
						}
						if (button == this.ExitButton) {
							button = null;
						} else {
							button = button.GetNextItemLink ();
						}
					}
					if (list.Count > 0 && this.OptionsButton != null && this.OptionsButton.GetWindow () != null) {
						Control.EqualiseWidths (list);
						this.OptionsButton.GetWindow ().SpaceButtons (list, true, false);
						Control.CapGapsToWidth (list, StepFactor);
						this.OptionsButton.GetWindow ().ArrangeButtons (list, true, false, 0f);
					}
					// The three play buttons get one common width, separate from the row above.
					List<Control> list2 = new List<Control> ();
					list2.Add (this.NewGameButton);
					list2.Add (this.ContinueGameButton);
					list2.Add (this.QuitGameButton);
					Control.EqualiseWidths (list2);
				} else if (!PlatformDetector.IsPhoneActive () && PlatformDetector.IsTabletActive ()) {
					if (!this.session.CanPlay ()) {
						Log2.ReportNeedsUpdating ((Log2.ModuleName)null);
					}
					List<Control> list3 = new List<Control> ();
					list3.Add (this.VideosButton);
					list3.Add (this.AwardsButton);
					list3.Add (this.OptionsButton);
					Control.EqualiseWidths (list3);
					List<Control> list4 = new List<Control> ();
					list4.Add (this.ShareButton);
					list4.Add (this.TipsButton);
					list4.Add (this.DlcButton);
					list4.Add (this.AboutButton);
					Control.EqualiseWidths (list4);
				}
			}
			this.LayoutInfo.SceneRenderer.ResetViewportToDefault ();
			// The first call in the process picks a random starting side with RandomInt(2) and
			// zeroes the sample history. Later calls only set bannerShownSide to -1, so
			// AnimateBanner reassigns the image that LayoutButtonStrip just cleared.
			if (MainMenuScreen.bannerFirstTime) {
				MainMenuScreen.bannerPhase = 3.14159274f;
				MainMenuScreen.bannerSide = ObjectCopier.RandomInt (2);
				MainMenuScreen.bannerSamples [0] = 0f;
				MainMenuScreen.bannerSamples [1] = 0f;
				MainMenuScreen.bannerFirstTime = false;
			} else {
				MainMenuScreen.bannerShownSide = -1;
			}
			this.RefreshCurrentMenu ();
			// When UseByteArrays(true) is false the New Game button is tinted red. A missing
			// button ends the method here.
			if (!ObjectCopier.UseByteArrays (true)) {
				Control newGameButton = this.NewGameButton;
				if (newGameButton == null) {
					return;
				}
				Nullable<ColourRGB> tint = new Nullable<ColourRGB> (Colour.Red);
				newGameButton.SetBackground (in tint);
			}
		}
		/// <summary>
		/// Static so that other screens can lay out their own strip. On phones the width is 380
		/// points in portrait or 320 in landscape, scaled by pointScaleX and kept centred. For
		/// example, landscape at scale 1.5 with centre 400 gives W 480 and X 160. On desktop the
		/// height becomes 35, centred vertically. The image is then cleared and replaced with the
		/// main backdrop when that texture exists.
		/// </summary>
		internal static void LayoutButtonStrip (GameSession2 session, Control strip, bool reload, ref Nullable<Dimension> bounds)
		{
			if (strip == null) {
				return;
			}
			ManagedTexture texture;
			if (PlatformDetector.IsPhoneActive ()) {
				float width;
				if (session.GetGame ().IsPortraitNow ()) {
					width = 380f;
				} else {
					width = 320f;
				}
				Dimension dimension = strip.GetBounds ();
				float centerX = dimension.CenterX;
				dimension.W = width * session.GetGame ().ViewportManager.pointScaleX;
				dimension.X = centerX - dimension.W / 2f;
				strip.SetBounds (in dimension);
			}
			if (PlatformDetector.IsDesktopOrUnset ()) {
				Dimension dimension2 = strip.GetBounds ();
				float centerY = dimension2.CenterY;
				dimension2.H = 35f;
				dimension2.Y = centerY - dimension2.H / 2f;
				strip.SetBounds (in dimension2);
			}
			strip.ClearImage ();
			texture = session.GetScreens (false).GetCountryScores ().GetUserPanel ().GetMainBackdrop ();
			if (texture != null && texture.HasTexture ()) {
				strip.SetImage (texture, (sbyte)0);
			}
		}
		/// <summary>
		/// Called every frame through RefreshCurrentMenu. Each call advances the shared phase by
		/// FixedStepSeconds*2/15, which is about 0.0022 at 60 steps a second. The banner's image
		/// changes only when the side differs from the one last shown, and its alpha follows the
		/// new sample.
		/// </summary>
		internal static void AnimateBanner (GameSession2 session, Control banner)
		{
			if (banner == null) {
				return;
			}
			bool wrapped;
			float sample = DesktopHelper.SineOscillate (ref MainMenuScreen.bannerPhase, session.GetGame ().FixedStepSeconds * 2f / StepFactor, out wrapped);
			// Flips the side when the previous sample was a trough: it went down from the sample
			// before it, and the new sample is higher again. Because alpha is near zero at a
			// trough, the flip happens while the banner is barely visible.
			if (MainMenuScreen.bannerSamples [1] > MainMenuScreen.bannerSamples [0] && sample > MainMenuScreen.bannerSamples [0]) {
				MainMenuScreen.bannerSide = 1 - MainMenuScreen.bannerSide;
			}
			// Samples of 1/15 or more give full opacity. Only samples near the trough fade the
			// banner.
			float alpha = sample * StepFactor;
			if (alpha > 1f) {
				alpha = 1f;
			}
			// Side 0 uses the main backdrop image with no padding. Side 1 uses the secondary
			// backdrop sprite with 10 points of padding on the left and right.
			if (MainMenuScreen.bannerSide != MainMenuScreen.bannerShownSide) {
				if (MainMenuScreen.bannerSide == 0) {
					banner.SetImage (session.GetScreens (false).GetCountryScores ().GetUserPanel ().GetMainBackdrop (), (sbyte)0);
					banner.SetPadding (0f, 0f, 0f, 0f);
				} else {
					banner.SetSprite (session.GetScreens (false).GetCountryScores ().GetUserPanel ().GetSecondaryBackdrop (), true, 0.5f);
					banner.SetPadding (10f, 0f, 10f, 0f);
				}
				MainMenuScreen.bannerShownSide = MainMenuScreen.bannerSide;
			}
			banner.SetTintAlpha2 (alpha);
			// The history moves along one step, so the next call compares against this sample and
			// the one before it.
			MainMenuScreen.bannerSamples [1] = MainMenuScreen.bannerSamples [0];
			MainMenuScreen.bannerSamples [0] = sample;
		}
		/// <summary>
		/// Portrait phone and tablet only. With pointScaleY of 1 or more it only realigns the info
		/// rows. Otherwise each listed control taller than one row is shrunk to the row height
		/// times its Scale, anchored at the top, middle or bottom. Platform-specific stacking and
		/// the row alignment follow.
		/// </summary>
		public void UpdateButtonLayout ()
		{
			if (!PlatformDetector.IsPhoneOrTablet ()) {
				return;
			}
			if (!this.LayoutInfo.IsPortraitNow ()) {
				return;
			}
			if (this.LayoutInfo.ViewportManager.pointScaleY >= 1f) {
				this.AlignGameInfoRows ();
				return;
			}
			// Row height in screen units. For example, a slot ButtonHeight of 50 at pointScaleY
			// 0.8 gives 40.
			float rowHeight = this.Screen.GetSlot ().ButtonHeight * this.LayoutInfo.ViewportManager.pointScaleY;
			GameScreen gameScreen = this.session.GetScreens (false).CurrentState ();
			if (gameScreen == null || gameScreen.scoresButton == null) {
				Log2.ReportInternalError ((Log2.ModuleName)null);
				return;
			}
			if (!this.session.CanPlay ()) {
				Log2.ReportNeedsUpdating ((Log2.ModuleName)null);
			}
			// Each entry names a control, the edge kept fixed while it shrinks, and an optional
			// scale. Null controls in the table are skipped by the loop below.
			MainMenuScreen.ButtonLayout[] array = new MainMenuScreen.ButtonLayout[] {
				new MainMenuScreen.ButtonLayout {
					Button = this.MoreSolitairesButton,
					Alignment = TextRenderer.VerticalAlignment.Middle
				},
				new MainMenuScreen.ButtonLayout {
					Button = this.BonusInfoButton,
					Alignment = TextRenderer.VerticalAlignment.Middle
				},
				new MainMenuScreen.ButtonLayout {
					Button = this.GameTitleLabel,
					Alignment = TextRenderer.VerticalAlignment.Top,
					Scale = 1.25f
				},
				new MainMenuScreen.ButtonLayout {
					Button = this.TabButton,
					Alignment = TextRenderer.VerticalAlignment.Top,
					Scale = 1.25f
				},
				new MainMenuScreen.ButtonLayout {
					Button = this.FavsAddRemoveButton,
					Alignment = TextRenderer.VerticalAlignment.Top,
					Scale = 1.25f
				},
				new MainMenuScreen.ButtonLayout {
					Button = this.CompeteButton,
					Alignment = TextRenderer.VerticalAlignment.Middle
				},
				new MainMenuScreen.ButtonLayout {
					Button = this.NewGameButton,
					Alignment = TextRenderer.VerticalAlignment.Bottom,
					Scale = 1f
				},
				new MainMenuScreen.ButtonLayout {
					Button = this.ContinueGameButton,
					Alignment = TextRenderer.VerticalAlignment.Middle,
					Scale = 1f
				},
				new MainMenuScreen.ButtonLayout {
					Button = this.QuitGameButton,
					Alignment = TextRenderer.VerticalAlignment.Top,
					Scale = 0.7f
				},
				new MainMenuScreen.ButtonLayout {
					Button = this.TextPicture,
					Alignment = TextRenderer.VerticalAlignment.Top,
					Scale = 1.25f
				},
				new MainMenuScreen.ButtonLayout {
					Button = this.MobileMenuButton,
					Alignment = TextRenderer.VerticalAlignment.Top
				},
				new MainMenuScreen.ButtonLayout {
					Button = this.OptionsButton,
					Alignment = TextRenderer.VerticalAlignment.Top
				},
				new MainMenuScreen.ButtonLayout {
					Button = this.VideosButton,
					Alignment = TextRenderer.VerticalAlignment.Top
				},
				new MainMenuScreen.ButtonLayout {
					Button = this.ShareButton,
					Alignment = TextRenderer.VerticalAlignment.Top
				},
				new MainMenuScreen.ButtonLayout {
					Button = this.TipsButton,
					Alignment = TextRenderer.VerticalAlignment.Top
				},
				new MainMenuScreen.ButtonLayout {
					Button = this.DlcButton,
					Alignment = TextRenderer.VerticalAlignment.Top
				},
				new MainMenuScreen.ButtonLayout {
					Button = this.PlayerChangeButton,
					Alignment = TextRenderer.VerticalAlignment.Top
				},
				new MainMenuScreen.ButtonLayout {
					Button = this.OtherGamesButton,
					Alignment = TextRenderer.VerticalAlignment.Middle
				},
				new MainMenuScreen.ButtonLayout {
					Button = this.AboutButton,
					Alignment = TextRenderer.VerticalAlignment.Middle
				},
				new MainMenuScreen.ButtonLayout {
					Button = this.ExitButton,
					Alignment = TextRenderer.VerticalAlignment.Middle
				},
				new MainMenuScreen.ButtonLayout {
					Button = gameScreen.scoresButton,
					Alignment = TextRenderer.VerticalAlignment.Middle
				},
				new MainMenuScreen.ButtonLayout {
					Button = gameScreen.statsButton,
					Alignment = TextRenderer.VerticalAlignment.Middle
				},
				new MainMenuScreen.ButtonLayout {
					Button = gameScreen.rulesButton,
					Alignment = TextRenderer.VerticalAlignment.Middle
				}
			};
			for (int i = 0; i < array.Length; i++) {
				MainMenuScreen.ButtonLayout layout = array [i];
				Control button = layout.Button;
				TextRenderer.VerticalAlignment alignment = layout.Alignment;
				// Tablet overrides: About is anchored at the top, the tab button is left alone,
				// and the player button is centred.
				if (button == this.AboutButton && PlatformDetector.IsTabletActive ()) {
					alignment = TextRenderer.VerticalAlignment.Top;
				}
				if (button == this.TabButton && PlatformDetector.IsTabletActive ()) {
					button = null;
				}
				if (button == this.PlayerChangeButton && PlatformDetector.IsTabletActive ()) {
					alignment = TextRenderer.VerticalAlignment.Middle;
				}
				float height = rowHeight;
				// With a 40 row height, Quit (Scale 0.7) becomes 28, the title (1.25) becomes 50,
				// and unscaled entries stay at 40.
				if (layout.Scale > 0.1f) {
					height *= layout.Scale;
				}
				// Only controls already taller than one unscaled row are resized, so small
				// controls keep their size even when Scale is above 1.
				if (button != null && button.GetHeight () > rowHeight) {
					Dimension dimension = button.GetBounds ();
					// Top keeps Y and changes only the height. Middle keeps the centre. Bottom
					// keeps the bottom edge and moves Y up by the new height.
					if (alignment == TextRenderer.VerticalAlignment.Top) {
						dimension.H = height;
					} else if (alignment == TextRenderer.VerticalAlignment.Middle) {
						float centerY = dimension.CenterY;
						dimension.H = height;
						dimension.Y = centerY - height / 2f;
					} else {
						float bottom = dimension.Bottom;
						dimension.H = height;
						dimension.Y = bottom - height;
					}
					button.SetBounds (in dimension);
				}
			}
			// Phone stacking. Each step reads bounds set by the step before it, so the order
			// matters: the buttons background ends 8 below the menu button, the game background
			// ends 4 below that, and the tab, title and games list start 7 below the game
			// background's top.
			if (PlatformDetector.IsPhoneActive ()) {
				this.ButtonsBackground.SetHeightValue2 (this.MobileMenuButton.GetBounds ().Bottom + 8f);
				this.GameBackground.SetBottomEdge2 (this.ButtonsBackground.GetBounds ().Bottom + 4f);
				float top = this.GameBackground.GetBounds ().Top + 7f;
				this.TabButton.SetTop (top);
				this.FavsAddRemoveButton.SetLeftFromRight (this.TabButton.GetLeft () - 5f);
				this.FavsAddRemoveButton.PlaceAbove (this.TabButton, 0f);
				this.GameTitleLabel.SetTop (top);
				this.TypeBackground.SetBottomEdge2 (this.GameTitleLabel.GetBottom ());
				this.TypeBackground.SetHeightValue2 (this.GameBackground.GetBottom () - 7f);
				this.TextPicture.PlaceAbove (this.ButtonsBackground, 0f);
				this.GamesButton.SetTop (top + 3f);
				gameScreen.scoresButton.SetTop (this.GameTitleLabel.GetBottom () + 5f);
				// The stats and rules buttons share one row 6 below the scores button.
				float rowTop = gameScreen.scoresButton.GetBounds ().Bottom + 6f;
				gameScreen.statsButton.SetTop (rowTop);
				gameScreen.rulesButton.SetTop (rowTop);
				// Continue sits 5 above Quit, then New Game 5 above Continue, so Continue must be
				// placed before New Game.
				this.ContinueGameButton.MoveToBottom (this.QuitGameButton.GetTop () - 5f);
				this.NewGameButton.MoveToBottom (this.ContinueGameButton.GetTop () - 5f);
			} else if (PlatformDetector.IsTabletActive ()) {
				this.NewGameButton.MoveToBottom (this.ContinueGameButton.GetTop () - 7f);
				this.QuitGameButton.SetTop (this.ContinueGameButton.GetBottom () + 7f);
				this.FavsAddRemoveButton.SetLeftFromRight (this.TabButton.GetLeft () - 5f);
				this.FavsAddRemoveButton.PlaceAbove (this.TabButton, 0f);
				this.TextPicture.PlaceAbove (this.OtherGamesButton, 0f);
			}
			this.AlignGameInfoRows ();
		}
		/// <summary>
		/// Evens out the vertical spacing of the info rows under the rules button. Phones use the
		/// row backgrounds and tablets the labels. The spacing is the mean of three gaps: rules to
		/// decks, skill to game number, and game number to New Game. The decks-to-skill block moves
		/// so it starts that far below the rules button, then the game-number row moves the same
		/// way under skill.
		/// </summary>
		private void AlignGameInfoRows ()
		{
			if (!PlatformDetector.IsPhoneOrTablet ()) {
				return;
			}
			if (!this.LayoutInfo.IsPortraitNow ()) {
				return;
			}
			GameScreen gameScreen = this.session.GetScreens (false).CurrentState ();
			if (gameScreen == null || gameScreen.scoresButton == null) {
				Log2.ReportInternalError ((Log2.ModuleName)null);
				return;
			}
			Control decksRow, skillRow, gameNumRow;
			if (PlatformDetector.IsPhoneActive ()) {
				decksRow = gameScreen.decksBackground;
				skillRow = gameScreen.skillBackground;
				gameNumRow = gameScreen.gameNumBackground;
			} else {
				decksRow = gameScreen.decksLabel;
				skillRow = gameScreen.skillLabel;
				gameNumRow = gameScreen.gameNumLabel;
			}
			float gap = gameScreen.rulesButton.GapToButton (decksRow);
			float gap2 = skillRow.GapToButton (gameNumRow);
			float gap3 = gameNumRow.GapToButton (this.NewGameButton);
			// For example, gaps of 10, 4 and 7 give 7. With rules bottom at 300 and decks top at
			// 310, shift is -3, and every row moves up by 3.
			float spacing = (gap + gap2 + gap3) / 3f;
			float shift = gameScreen.rulesButton.GetBottom () + spacing - decksRow.GetTop ();
			if (shift != 0f) {
				// Moves every control in the link chain from the decks row through the skill
				// button. The loop stops at the control that follows skillButton.
				for (Control row = decksRow; row != gameScreen.skillButton.GetNextItemLink (); row = row.GetNextItemLink ()) {
					row.SetTop (row.GetTop () + shift);
				}
			}
			// Read after the move above, so the game-number row lines up with the skill row's new
			// position.
			float shift2 = skillRow.GetBottom () + spacing - gameNumRow.GetTop ();
			if (shift2 != 0f) {
				// The game-number background is optional. Its value and label always move.
				if (gameScreen.gameNumBackground != null) {
					gameScreen.gameNumBackground.SetTop (gameScreen.gameNumBackground.GetTop () + shift2);
				}
				gameScreen.gameNumValue.SetTop (gameScreen.gameNumValue.GetTop () + shift2);
				gameScreen.gameNumLabel.SetTop (gameScreen.gameNumLabel.GetTop () + shift2);
			}
		}
		/// <summary>
		/// Clicks that start games, open the profile, options or mobile menu, go online or exit
		/// only store a pendingCommand, which Update runs on the next frame. The other clicks act
		/// at once. Controls not matched here go to DispatchConsole and then to the panel selected
		/// by McType. McType values outside 0..3 fall through and still report the event as
		/// handled.
		/// </summary>
		public override bool Dispatch (Control control, Control.ControlEvent controlEvent)
		{
			if (control == this.PlayerChangeButton) {
				this.pendingCommand = MainMenuScreen.ButtonCommand.ShowProfile;
			} else if (control == this.TypeButton) {
				// The player changed the panel type (OnTypeChanged has stored it), so the panel
				// controls are rebuilt.
				this.RebuildMenuTree ();
			} else if (control == this.GamesButton) {
				// Applying a games-list selection is deferred: right away when not dragging, or
				// 0.3 s later during a drag.
				this.ScheduleDelayedAction ();
			} else if (control == this.NewGameButton) {
				this.pendingCommand = MainMenuScreen.ButtonCommand.StartGame;
			} else if (control == this.ContinueGameButton) {
				this.pendingCommand = MainMenuScreen.ButtonCommand.ContinueGame;
			} else if (control == this.QuitGameButton) {
				// The Quit button runs StartNewGame, which resets through ResetGame(1).
				this.StartNewGame ();
			} else if (control == this.AboutButton) {
				this.ShowProfileMenu ();
			} else if (control == this.OptionsButton) {
				this.pendingCommand = MainMenuScreen.ButtonCommand.ShowOptions;
			} else if (control == this.MobileMenuButton) {
				this.pendingCommand = MainMenuScreen.ButtonCommand.ShowMoreMenu;
			} else {
				if (this.DispatchConsole (control, controlEvent)) {
					return true;
				}
				if (control == this.VideosButton) {
					this.ShowVideos ();
				} else if (control == this.AwardsButton) {
					this.ShowCredits ();
				} else if (control == this.DlcButton) {
					MainMenuScreen.DismissDlcButton (this.session);
				} else if (control == this.MoreSolitairesButton) {
					MainMenuScreen.OpenSettingsMenu (this.session);
				} else if (control == this.TextPicture) {
					this.pendingCommand = MainMenuScreen.ButtonCommand.GoOnline;
				} else if (control == this.TipsButton) {
					this.ShowNextTip ();
				} else if (control == this.ShareButton) {
					this.ShowAlgerianPatienceOffer ();
				} else if (control == this.OtherGamesButton) {
					this.ShowGameAds ();
				} else if (control == this.ExitButton) {
					this.pendingCommand = MainMenuScreen.ButtonCommand.Exit;
				} else {
					switch (this.session.GetOptions (false).Menus.McType) {
					case 0:
						return this.session.GetScreens (false).CurrentState ().Dispatch (control, controlEvent);
					case 1:
						return this.session.GetScreens (false).ResetFlow ().Dispatch (control, controlEvent);
					case 2:
						return this.session.GetScreens (false).GetScorePanel ().Dispatch (control, controlEvent);
					case 3:
						return this.session.GetScreens (false).GetStatsPanel ().Dispatch (control, controlEvent);
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Refreshes the backdrops, then loads the "new" badge when a user is loaded and any badge
		/// condition holds. The conditions are: the version check reports out of date; the videos,
		/// tips or other-games button has never been clicked (counter below 0); the DLC button is
		/// shown after 30 or more runs and clicked fewer than 2 times; or the share offer is due.
		/// When none holds, an existing badge is left as it is.
		/// </summary>
		public void RefreshNewBadge ()
		{
			this.session.GetScreens (false).GetCountryScores ().GetUserPanel ().RefreshBackdrops ();
			if (this.session.GetUser (true) != null && this.session.GetUser (false).IsLoaded && ((this.session.GetSettings (false).VersionCheck != null && this.session.GetSettings (false).VersionCheck.IsOutOfDate) || this.session.GetOptions (false).ClickedVideoButton < 0 || this.session.GetOptions (false).ClickedTipsButton < 0 || this.session.GetOptions (false).ClickedGamesButton < 0 || (this.DlcButton != null && this.DlcButton.IsShown () && this.session.GetUser (false).RunCounter >= 30u && this.session.GetOptions (false).ClickedDlcButton < 2) || this.ShouldOfferShare ())) {
				this.newBadge = new PictureManager (this.LayoutInfo);
				this.newBadge.LoadFromFile (null, "Content/Common/Misc/New.ttx", false);
				this.newBadge.CreateGraphics ();
			}
		}
		/// <summary>
		/// Drops the badge and resets the backdrops that RefreshNewBadge refreshed.
		/// </summary>
		public void ClearNewBadge ()
		{
			this.newBadge = null;
			this.session.GetScreens (false).GetCountryScores ().GetUserPanel ().ResetBackdrops ();
		}
		/// <summary>
		/// Works only while ClickedShareButton is 1 or less. Under 20 runs the date is cleared. At
		/// 20 or more runs with no date, the date is set 4 days ahead. Once that moment has passed,
		/// ClickedShareButton becomes 2, which ends the offer for good.
		/// </summary>
		private void UpdateShareButtonDate ()
		{
			if (this.session.GetOptions (false).ClickedShareButton <= 1) {
				if (this.session.GetUser (false).RunCounter < 20u) {
					this.session.GetOptions (false).ClickedShareButtonDate = default(Nullable<DateTime>);
					return;
				}
				if (!this.session.GetOptions (false).ClickedShareButtonDate.HasValue) {
					this.session.GetOptions (false).ClickedShareButtonDate = new Nullable<DateTime>(DateTime.Now.AddDays (4.0));
					return;
				}
				if (DateTime.Now >= this.session.GetOptions (false).ClickedShareButtonDate.Value) {
					this.session.GetOptions (false).ClickedShareButton = 2;
				}
			}
		}
		/// <summary>
		/// True while the share timer has not expired, the player has 20 or more runs, the game is
		/// still locked and this instance has not shown the offer yet.
		/// </summary>
		private bool ShouldOfferShare ()
		{
			return this.session.GetOptions (false).ClickedShareButton <= 1 && this.session.GetUser (false).RunCounter >= 20u && !(bool)this.session.GetExtraData (false).AlgerianPatienceUnlocked && !this.shareOfferShown;
		}
		/// <summary>
		/// Selects the game stored for the games list, with the fallbacks in GetGamesPanelPos, then
		/// lays out and fills the list.
		/// </summary>
		public void RefreshGamesPanel ()
		{
			this.rules.SelectCode (this.GetGamesPanelPos ());
			this.LayoutGamesList ();
		}
		/// <summary>
		/// Runs each frame. A pending command is cleared before its action runs, so a re-entrant
		/// Dispatch can queue a new one, and that frame ends there. Next, a scheduled games-list
		/// action blocks the rest of Update until it fires. Only frames with neither reach
		/// RefreshCurrentMenu.
		/// </summary>
		public override void Update ()
		{
			if (this.pendingCommand > MainMenuScreen.ButtonCommand.None) {
				switch (this.pendingCommand) {
				case MainMenuScreen.ButtonCommand.StartGame:
					this.pendingCommand = MainMenuScreen.ButtonCommand.None;
					this.StartGame (true);
					return;
				case MainMenuScreen.ButtonCommand.ContinueGame:
					this.pendingCommand = MainMenuScreen.ButtonCommand.None;
					this.ResumeGame ();
					return;
				case MainMenuScreen.ButtonCommand.ShowProfile:
					this.pendingCommand = MainMenuScreen.ButtonCommand.None;
					this.Initialize ();
					MainMenuScreen.InitializeUserMenus (this.session);
					return;
				case MainMenuScreen.ButtonCommand.ShowOptions:
					this.pendingCommand = MainMenuScreen.ButtonCommand.None;
					this.ShowOptions ();
					return;
				case MainMenuScreen.ButtonCommand.ShowMoreMenu:
					this.pendingCommand = MainMenuScreen.ButtonCommand.None;
					this.ShowMobileMenu ();
					return;
				case MainMenuScreen.ButtonCommand.GoOnline:
					this.pendingCommand = MainMenuScreen.ButtonCommand.None;
					MainMenuScreen.GoOnline (this.session);
					return;
				case MainMenuScreen.ButtonCommand.Exit:
					this.pendingCommand = MainMenuScreen.ButtonCommand.None;
					this.ConfirmExit ();
					return;
				default:
					// Reached only for values with no case above, such as None or a value added to
					// the enum later.
					Log2.Error ("Unknown button command " + this.pendingCommand.ToString ());
					return;
				}
			}
			if (this.delayedActionTime.HasValue) {
				if (DateTime.Now > this.delayedActionTime.Value) {
					this.delayedActionTime = default(Nullable<DateTime>);
					this.ApplyGamesPanelSelection ();
				}
				return;
			}
			this.RefreshCurrentMenu ();
		}
		/// <summary>
		/// Updates the panel selected by McType (0 game, 1 reset flow, 2 scores, 3 stats), then
		/// animates the badge and banner. On desktop the O key opens Options unless the hovered
		/// control is a list or a text field. Until the first game is started, the New Game button
		/// pulses.
		/// </summary>
		public void RefreshCurrentMenu ()
		{
			MainMenuScreen2 dialogs = this.session.GetScreens (false);
			switch (this.session.GetOptions (false).Menus.McType) {
			case 0:
				dialogs.CurrentState ().Update ();
				break;
			case 1:
				dialogs.ResetFlow ().Update ();
				break;
			case 2:
				dialogs.GetScorePanel ().Update ();
				break;
			case 3:
				dialogs.GetStatsPanel ().Update ();
				break;
			}
			if (this.newBadge != null) {
				this.newBadge.UpdateAnimation (1f);
			}
			MainMenuScreen.AnimateBanner (this.session, this.TextPicture);
			if (PlatformDetector.IsDesktopOrUnset () && this.LayoutInfo.IsKeyDown2 (VirtualKey.KeyO)) {
				Control hovered = this.TextPicture.GetWindow ().GetHoveredButton (false);
				if (hovered == null || (hovered.Kind != Control.ControlKind.List && hovered.Kind != Control.ControlKind.Field)) {
					this.ShowOptions ();
				}
			}
			if (!this.session.GetOptions (false).Misc.StartedAGame && this.NewGameButton != null && this.NewGameButton.IsShown () && this.NewGameButton.IsShown ()) {
				if (this.startPulse == null) {
					// Created once and reused, so the pulse keeps its phase across frames.
					this.startPulse = new DesktopHelper.SineWave (this.LayoutInfo, 10f, 0.6f, 0.4f, 0f);
				}
				this.NewGameButton.SetTintAlpha2 (this.startPulse.Sample ());
			}
		}
		/// <summary>
		/// Selects a panel tab from code and rebuilds the panel. It does nothing when there is no
		/// type button.
		/// </summary>
		public void SetTabIndex (int index)
		{
			if (this.TypeButton == null) {
				return;
			}
			this.TypeButton.SelectIndex (index);
			this.RebuildMenuTree ();
		}
		/// <summary>
		/// Replaces the panel controls that follow the fixed menu buttons. It finds the last fixed
		/// button (Exit, else About, else Options), removes every button after it from the window's
		/// first group, then asks the right panel to add its controls. Mobile builds use the
		/// platform and orientation to choose the panel. Desktop builds use McType. If a drag is in
		/// progress, focus goes back to the control that was hovered.
		/// </summary>
		public void RebuildMenuTree ()
		{
			MainMenuScreen2 dialogs = this.session.GetScreens (false);
			Control lastButton;
			if (this.ExitButton != null) {
				lastButton = this.ExitButton;
			} else if (this.AboutButton != null) {
				lastButton = this.AboutButton;
			} else {
				lastButton = this.OptionsButton;
			}
			if (lastButton == null) {
				return;
			}
			Window window = lastButton.GetWindow ();
			if (window == null) {
				return;
			}
			Control focused = null;
			if (this.Screen.IsDragging2 ()) {
				focused = window.GetHoveredButton (false);
			}
			Control button = window.GetFirstGroup ().LastButton ();
			if (button == null) {
				return;
			}
			// Starts at the group's last button and steps backwards, removing each button it steps
			// off, until it reaches lastButton. When the last button is already lastButton,
			// nothing is removed.
			while (button.GetPreviousButton () != null && button != lastButton) {
				button = button.GetPreviousButton ();
				window.GetFirstGroup ().RemoveButton (button.GetNextItemLink ());
			}
			if (PlatformDetector.IsPhoneOrTablet ()) {
				// Phones and tablets always use the game panel, so McType is forced to 0 here.
				this.session.GetOptions (false).Menus.McType = 0;
				if (PlatformDetector.IsTabletActive ()) {
					if (this.LayoutInfo.IsPortraitNow ()) {
						dialogs.CurrentState ().Initialize ();
						dialogs.CurrentState ().AddTabletPortraitButtons (window);
						dialogs.CurrentState ().ApplyData (null);
					} else {
						dialogs.CurrentState ().Initialize ();
						dialogs.CurrentState ().AddTabletLandscapeButtons (window);
						dialogs.CurrentState ().ApplyData (null);
					}
				} else if (this.LayoutInfo.IsPortraitNow ()) {
					dialogs.CurrentState ().Initialize ();
					dialogs.CurrentState ().AddPhonePortraitButtons (window);
					dialogs.CurrentState ().ApplyData (null);
				} else {
					dialogs.CurrentState ().Initialize ();
					dialogs.CurrentState ().AddPhoneLandscapeButtons (window);
					dialogs.CurrentState ().ApplyData (null);
				}
			} else {
				switch (this.session.GetOptions (false).Menus.McType) {
				case 0:
					dialogs.CurrentState ().Initialize ();
					dialogs.CurrentState ().AddDesktopButtons (window);
					dialogs.CurrentState ().ApplyData (null);
					break;
				case 1:
					dialogs.ResetFlow ().Initialize ();
					dialogs.ResetFlow ().AddDesktopWidgets (window);
					dialogs.ResetFlow ().ApplyData (null);
					break;
				case 2:
					dialogs.GetScorePanel ().Initialize ();
					dialogs.GetScorePanel ().AddDesktopControls (window);
					dialogs.GetScorePanel ().ApplyData (null);
					break;
				case 3:
					dialogs.GetStatsPanel ().Initialize ();
					dialogs.GetStatsPanel ().AddDefaultControls (window);
					dialogs.GetStatsPanel ().ApplyData (null);
					break;
				}
			}
			this.RestoreFocus (window, focused, false);
			this.UpdateControllerPrompts (false);
		}
		/// <summary>
		/// Refocuses a control only if the window still holds that same object under its label and
		/// it is visible. A different control with the same label is ignored.
		/// </summary>
		private void RestoreFocus (Window window, Control button, bool autoFocus = false)
		{
			if (window == null || button == null) {
				return;
			}
			Control found = window.FindButton (button.Label, false);
			if (found == button && found.IsShown ()) {
				found.SetDefault ();
				if (autoFocus) {
					this.Screen.AutoFocus ();
				}
				this.Screen.Refresh ();
			}
		}
		/// <summary>
		/// Tips are allowed only while the screen host is visible, the main screen is current and
		/// console mode is on.
		/// </summary>
		public bool CanShowTips ()
		{
			if (!((ScreenHost)this.session.GetScreens (false)).IsVisible ()) {
				return false;
			}
			if (((ScreenHost)this.session.GetScreens (false)).CurrentState () != MainMenuScreen2.MainScreen) {
				return false;
			}
			if (!this.consoleMode) {
				return false;
			}
			return true;
		}
		public float? GetOptionalOffset ()
		{
			return null;
		}
		/// <summary>
		/// Static so menus elsewhere can switch users. It stops auto-loading the last user, saves
		/// the end-of-game state, unloads the user and sets the UserMenus state. Mobile then opens
		/// the user-select screen with an empty string and desktop opens the user screen.
		/// </summary>
		internal static void InitializeUserMenus (GameSession2 session)
		{
			session.GetSettings (false).Resolution.AlwaysLoadLastUser = false;
			session.SaveEndGameState ();
			session.UnloadUser ();
			session.SetGameState (GameSession2.GameState.UserMenus);
			if (PlatformDetector.IsPhoneOrTablet ()) {
				session.GetWindows (false).OpenScreen (UserMenu.UserSelectKey, (object)"");
				return;
			}
			session.GetWindows (false).OpenScreen (UserMenu.UserKey, (object)null);
		}
		/// <summary>
		/// Turns the stored game code into a list index. A code of 0 means unset and skips the
		/// lookup without logging. An unknown code is logged and replaced by the current game's
		/// code, which is saved back. If that still fails, index 0 is returned and an error is
		/// logged.
		/// </summary>
		public int GetGamesPanelPos ()
		{
			UserOptionsManager.MiscOptions misc = this.session.GetOptions (false).Misc;
			int index = -1;
			if (misc.GamesPanelGameCode != 0) {
				index = this.rules.FindGameIndex (misc.GamesPanelGameCode, true);
			}
			if (index < 0 || index >= this.rules.GameCount) {
				if (misc.GamesPanelGameCode != 0) {
					Log2.Error ("Misc games panel pos has a bad value of " + misc.GamesPanelGameCode.ToString () + ".");
				}
				misc.GamesPanelGameCode = this.rules.GetCurrentGameCode ();
				index = this.rules.FindGameIndex (misc.GamesPanelGameCode, true);
			}
			if (index < 0 || index >= this.rules.GameCount) {
				Log2.Error ("Invalid game num " + index.ToString ());
				index = 0;
			}
			return index;
		}
		/// <summary>
		/// Shows the selected game's name in the title and optionally rebuilds the panel. Continue
		/// and Quit are enabled only when rules.SaveGame(false, true) returns true.
		/// </summary>
		public void RefreshGameNames (bool rebuild)
		{
			string text = this.rules.GetDisplayGameName (this.rules.variant, false, true);
			if (this.GameTitleLabel != null) {
				this.GameTitleLabel.SetTextNoLookup (text);
			}
			if (rebuild) {
				this.RebuildMenuTree ();
			}
			bool flag = this.rules.SaveGame (false, true);
			if (this.ContinueGameButton != null) {
				this.ContinueGameButton.SetEnabled (flag);
			}
			if (this.QuitGameButton != null) {
				this.QuitGameButton.SetEnabled (flag);
			}
		}
		public string GetGameTitle (int index, Control control = null)
		{
			return this.rules.GetDisplayGameName (index, true, true);
		}
		/// <summary>
		/// Index is a position in the favourites list. Its code name is looked up in the rules to
		/// get the game index whose title is returned.
		/// </summary>
		public string GetGameTitleFromIndex (int index, Control control = null)
		{
			return this.GetGameTitle (this.rules.FindGameIndexByCodeName (this.session.GetFavourites (false).GameCodes [index], true), null);
		}
		public bool IsOffline (bool check = true)
		{
			return false;
		}
		public void OnDeactivate ()
		{
		}
		public void OnReset ()
		{
		}
		/// <summary>
		/// MainMenuTabPos 0 acts on the games list. Any other value acts on the favourites list.
		/// </summary>
		public void SelectCurrentTab ()
		{
			if (this.session.GetOptions (false).MainMenuTabPos == 0) {
				this.OnGameSelected (this.GamesButton.GetSelectedIndex2 ());
				return;
			}
			this.OnFavouriteSelected (new Nullable<int>(this.GamesFavsButton.GetSelectedIndex2 ()));
		}
		private void OnGameSelected (int index)
		{
		}
		private void OnFavouriteSelected (Nullable<int> index)
		{
		}
		public void OnUpdateLayout ()
		{
		}
		/// <summary>
		/// The 0.3 s delay during a drag leaves time for the drag to finish. Otherwise the next
		/// Update applies the selection.
		/// </summary>
		public void ScheduleDelayedAction ()
		{
			if (this.Screen.IsDragging2 ()) {
				this.delayedActionTime = new Nullable<DateTime>(DateTime.Now.AddSeconds (0.3));
				return;
			}
			this.delayedActionTime = new Nullable<DateTime>(DateTime.Now);
		}
		/// <summary>
		/// Stores the chosen game's code and the list scroll, then reselects through
		/// GetGamesPanelPos, which also validates the code, and refreshes the names and panel.
		/// </summary>
		private void ApplyGamesPanelSelection ()
		{
			if (this.GamesButton == null) {
				return;
			}
			this.session.GetOptions (false).Misc.GamesPanelGameCode = this.session.GetGameRules ().GetGameCode (this.GamesButton.GetSelectedIndex ());
			this.gamesPanelScroll = (int)this.GamesButton.GetScroll ();
			this.rules.SelectCode (this.GetGamesPanelPos ());
			this.RefreshAfterAction ();
		}
		/// <summary>
		/// On desktop, the deck is regenerated and its faces reloaded when the cards are in
		/// four-column mode but the loader cannot lock four columns. That is the only case the
		/// double test allows. An open Help screen is closed and reopened so it shows the newly
		/// selected game.
		/// </summary>
		public void RefreshAfterAction ()
		{
			this.RefreshGameNames (true);
			if (PlatformDetector.IsDesktopOrUnset () && this.session.GetCards ().IsFourColumns () != this.session.GetCardLoader ().CanLockFourColumns () && !this.session.GetCardLoader ().CanLockFourColumns ()) {
				this.session.GetDeckFactory ().GenerateDeck (false, (sbyte)0, true);
				this.session.GetDeckFactory ().LoadCardFaces2 (-1);
			}
			if (this.Screen.GetScreen () == MainMenuScreen2.HelpScreen) {
				this.Screen.OpenScreen (MainMenuScreen2.MainScreen, (object)null);
				this.Screen.OpenScreen (MainMenuScreen2.HelpScreen, (object)null);
			}
			this.UpdateControllerPrompts (false);
		}
		/// <summary>
		/// Sizes the games list to one row per game, then trims it to 10 points above the bonus
		/// background or note when one is shown, or above the more-solitaires button otherwise.
		/// Lists of 10 games or fewer show every row. Longer ones pass visibleRows (-3 on desktop,
		/// -1 on mobile) to SetItems. The current variant is selected and any saved scroll
		/// restored.
		/// </summary>
		public void LayoutGamesList ()
		{
			UserOptionsManager.MiscOptions misc = this.session.GetOptions (false).Misc;
			if (this.GamesButton == null) {
				return;
			}
			int visibleRows = -3;
			if (PlatformDetector.IsPhoneOrTablet ()) {
				visibleRows = -1;
			}
			if (this.GamesButton != null) {
				float rowHeight = 40f;
				if (PlatformDetector.IsPhoneActive ()) {
					if (this.LayoutInfo.IsPortraitNow ()) {
						rowHeight = 40f;
					} else {
						rowHeight = 60f;
					}
				}
				Dimension dimension = this.GamesButton.GetBounds ();
				// For example, 12 games at 40 points give 480. With Y at 100 and the limit at 450
				// (460 minus 10), the height is cut to 350.
				dimension.H = this.rules.GameCount * rowHeight;
				if (this.TabButton != null) {
					dimension.Y = this.TabButton.GetBounds ().Y;
				}
				float limit = this.MoreSolitairesButton.GetBounds ().Y;
				if (this.BonusBackground != null && this.BonusBackground.IsShown ()) {
					limit = this.BonusBackground.GetBounds ().Y;
				} else if (this.BonusNoteLabel != null && this.BonusNoteLabel.IsShown ()) {
					limit = this.BonusNoteLabel.GetBounds ().Y;
				}
				limit -= 10f;
				if (dimension.Y + dimension.H >= limit) {
					dimension.H = limit - dimension.Y;
				}
				this.GamesButton.SetBounds (in dimension);
				// The background wraps the list with 4 points above and 5 below. When a title
				// exists, the background's top moves up to the title and the list starts 4 below
				// the title.
				if (this.GamesBackground != null && this.GamesBackground.IsShown ()) {
					float topMargin = 4f;
					float bottomMargin = 5f;
					Dimension dimension2 = this.GamesBackground.GetBounds ();
					dimension2.Y = dimension.Y - topMargin;
					dimension2.H = dimension.H + topMargin + bottomMargin;
					this.GamesBackground.SetBounds (in dimension2);
					if (this.GameTitleLabel != null) {
						dimension2 = this.GamesBackground.GetBounds ();
						dimension2.Y = this.GameTitleLabel.GetBounds ().Y;
						this.GamesBackground.SetBounds (in dimension2);
						dimension = this.GamesButton.GetBounds ();
						dimension.Y = this.GameTitleLabel.GetBounds ().Y + topMargin;
						this.GamesButton.SetBounds (in dimension);
					}
				}
				if (this.rules.GameCount <= 10) {
					this.GamesButton.SetItems (this.rules.GameCount, this.rules.GameCount, new MessageWindowManager.AutoplayCallback (this.GetGameTitle));
				} else {
					this.GamesButton.SetItems (this.rules.GameCount, visibleRows, new MessageWindowManager.AutoplayCallback (this.GetGameTitle));
				}
				this.GamesButton.Select (this.rules.variant, (sbyte)0, (sbyte)0);
			}
			if (this.gamesPanelScroll >= 0) {
				this.GamesButton.SetScroll ((float)this.gamesPanelScroll);
			}
		}
		/// <summary>
		/// Marks that a game was started, which stops the New Game pulse. When UseByteArrays(false)
		/// is false, starting is blocked unless Shift and Ctrl are both held. A first play of a
		/// game that has no tutorial loaded, while the tutorial kind is nonzero, asks the player
		/// first. Otherwise the game launches.
		/// </summary>
		public void StartGame (bool showScreen = true)
		{
			this.session.GetOptions (false).Misc.StartedAGame = true;
			if (!ObjectCopier.UseByteArrays (false)) {
				if (!this.LayoutInfo.IsShiftHeld () || !this.LayoutInfo.IsCtrlHeld ()) {
					this.Screen.ShowMessage ("This game is not configured for release.\n\nPlease contact the developer.");
					return;
				}
			}
			if (this.session.GetUserOptions (false).GetCurrentGameOptions ().GameOptions.NumPlays == 0u && !this.session.GetHud ().HasTutorial () && this.session.GetInteraction ().GetTutorialKind () != 0) {
				this.Screen.ShowQuestion ((string)null, LanguageManager.FetchText ("Main_LearnGamePrompt")?.GetKey (), new MessageWindowManager.PopupCallback (this.OnStartGameConfirmed));
				return;
			}
			this.LaunchGame ();
		}
		/// <summary>
		/// Setting NumPlays to 1 keeps the prompt from coming back. Confirmed opens
		/// ShowViewOtherPrompt instead of starting. Any other answer launches the game.
		/// </summary>
		public void OnStartGameConfirmed (MessageWindowManager.PopupResult result)
		{
			if (this.session.GetUserOptions (false).GetCurrentGameOptions ().GameOptions.NumPlays == 0u) {
				this.session.GetUserOptions (false).GetCurrentGameOptions ().GameOptions.NumPlays = 1u;
			}
			if (result != MessageWindowManager.PopupResult.Confirmed) {
				this.LaunchGame ();
				return;
			}
			this.session.GetInteraction ().ShowViewOtherPrompt ();
		}
		/// <summary>
		/// Starts a fresh unseeded game. It aborts the user manager, leaves the tutorial and
		/// records the game being left, then begins a new game at the games-list position. The
		/// timer, score and interaction restart afterwards.
		/// </summary>
		public void LaunchGame ()
		{
			this.session.GetScreens (false).GetCountryScores ().userManager.Abort ();
			this.session.GetTutorial ().ExitPlayer (false);
			this.ResetGameState ();
			this.BeginGame (false, 0u, true, -1);
			this.session.GetTimeTracker ().Start ();
			this.session.GetScoreboard ().ResetScore ();
			this.session.GetInteraction ().Resume ();
			this.rules.Board.vars.GameStartedWithSeed = false;
		}
		/// <summary>
		/// Records a play for the game being left only when SaveGame(false, false) and then
		/// ResumeGame(true) both return true and the board is not paused. ResumeGame is not called
		/// when SaveGame returns false. Options are saved either way.
		/// </summary>
		public void ResetGameState ()
		{
			this.session.GetTutorial ().ExitPlayer (false);
			if (this.rules.SaveGame (false, false) && this.rules.ResumeGame (true) && !this.rules.Board.isPaused) {
				this.session.GetStatsConverter ().RecordPlay (false, true, 0);
			}
			this.session.GetUserOptions (false).SaveAll ();
		}
		/// <summary>
		/// A seed of 0 does nothing. An explicit games-list index is passed because BeginGame
		/// zeroes the seed whenever the index is negative.
		/// </summary>
		public void StartGameWithSeed (uint seed)
		{
			if (seed == 0u) {
				return;
			}
			if (this.rules.ShouldAutoPlay () && this.rules.SaveGame (false, true) && this.rules.ResumeGame (true) && !this.rules.Board.isPaused) {
				this.session.GetStatsConverter ().RecordPlay (false, true, 0);
			}
			this.session.GetUserOptions (false).SaveAll ();
			this.BeginGame (false, seed, true, this.GetGamesPanelPos ());
			this.session.GetTimeTracker ().Start ();
			this.session.GetScoreboard ().ResetScore ();
			this.session.GetInteraction ().Resume ();
			this.rules.Board.vars.GameStartedWithSeed = true;
		}
		/// <summary>
		/// Resumes the saved game, restores the timer instead of restarting it, and resets only the
		/// per-game score.
		/// </summary>
		public void ResumeGame ()
		{
			this.session.GetScreens (false).GetCountryScores ().userManager.Abort ();
			this.BeginGame (true, 0u, true, -1);
			this.session.GetTimeTracker ().Restore ();
			this.session.GetScoreboard ().ResetGameScore ();
		}
		public void StartNewGame ()
		{
			this.ResetGame ((sbyte)1);
		}
		/// <summary>
		/// Resumes, records the play unless a tutorial is active, clears the play count, restarts
		/// the timer and score, and reinitialises the games. Mode 1 always refreshes names and the
		/// panel. A negative mode refreshes only when the menu is open on the main screen. Any
		/// other value never refreshes.
		/// </summary>
		public void ResetGame (sbyte mode = -1)
		{
			this.rules.ResumeGame (true);
			this.session.GetTimeTracker ().Restore ();
			this.session.GetScoreboard ().ResetGameScore ();
			if (!this.session.GetInteraction ().IsTutorialActive ()) {
				this.session.GetStatsConverter ().RecordPlay (false, true, 0);
			}
			this.session.GetUserOptions (false).SaveAll ();
			this.rules.Board.vars.NumPlays = 0;
			this.session.GetTimeTracker ().Start ();
			this.session.GetScoreboard ().ResetScore ();
			this.session.GetInteraction ().Resume ();
			this.rules.CommitGameFiles ();
			this.rules.InitializeGames (true);
			// The score panel (McType 2) also reapplies its data after the reset.
			if (mode == 1 || (mode < 0 && this.Screen.IsOpen () && ((ScreenHost)this.session.GetScreens (false)).CurrentState () == MainMenuScreen2.MainScreen)) {
				this.RefreshGameNames (true);
				if (this.session.GetOptions (false).Menus.McType == 2) {
					this.session.GetScreens (false).GetScorePanel ().ApplyData (null);
				}
			}
			this.session.GetScoreboard ().ScoreIndex = -1;
		}
		/// <summary>
		/// A negative gameIndex means the games-list position, and it also forces the seed to 0.
		/// Mobile opens the in-game menu while desktop pops the menu screen. When ShouldAutoPlay is
		/// false the current variant replaces the index. After the state is applied, the method
		/// resets the menus, layout and gesture delay. A resumed tutorial game that is not running
		/// queues trigger 2.
		/// </summary>
		public void BeginGame (bool resume, uint seed, bool showScreen = true, int gameIndex = -1)
		{
			int index;
			if (gameIndex < 0) {
				index = this.GetGamesPanelPos ();
			} else {
				index = gameIndex;
			}
			if (gameIndex < 0) {
				seed = 0u;
			}
			if (showScreen) {
				if (PlatformDetector.IsPhoneOrTablet ()) {
					this.Screen.OpenScreen (MainMenuScreen2.InGameMenuScreen, (object)null);
				} else {
					this.Screen.PopScreen ((sbyte)(-1));
				}
			}
			if (!this.session.GetGameRules ().ShouldAutoPlay ()) {
				index = this.rules.variant;
			}
			this.ApplyGameState (index, resume, seed);
			this.session.GetCursorHandler ().OpenMenu (true);
			// firstGameNoted is set once, on the first auto-play start with no screen open.
			if (this.session.GetGameRules ().ShouldAutoPlay () && !this.Screen.HasScreen () && !this.firstGameNoted) {
				this.firstGameNoted = true;
			}
			this.session.GetPauseMenu ().ExtendHideTimer ((sbyte)0);
			this.session.GetScreens (false).CurrentState ().ComputeAutoplayAvailability ();
			this.session.GetDecksSettings ().HasGeneratedDecks ();
			if (PlatformDetector.IsPhoneOrTablet ()) {
				this.session.GetScreens (false).IsVisible ().RefreshToggles ();
				this.session.GetScreens (false).PeekState ().CheckMobileLayout ();
			}
			this.session.GetGestures ().ResetDelay ();
			if (resume && this.rules.Board.vars.TutorialGame && !this.session.GetInteraction ().IsTutorialActive ()) {
				this.session.GetInteraction ().SetPendingTrigger ((sbyte)2);
			}
			this.session.GetScoreboard ().ScoreIndex = -1;
			this.session.GetScreens (false).CurrentState ().ResetGameState ();
		}
		/// <summary>
		/// Enters the Playing state, then sets up the camera, sound and cursor lock, and selects
		/// the game. On mobile, lighting is turned off and an error logged if it was on. For a
		/// resume it sets up the game and tries ResumeGame(false). If that fails or this is not a
		/// resume, a new game starts, seeded when seed is nonzero. The game is then saved as
		/// ongoing unless a tutorial is involved, and validated.
		/// </summary>
		public void ApplyGameState (int index, bool resume, uint seed)
		{
			this.session.SetGameState (GameSession2.GameState.Playing);
			this.session.GetEffects ()?.ApplyCameraView (-1, default(Nullable<float>));
			this.session.UpdateCamera (false);
			this.session.GetSoundManager ().ClearEffects ();
			if (PlatformDetector.SupportsFullscreen ()) {
				this.session.EnableCursorLock ();
			}
			this.rules.SelectCode (index);
			if (PlatformDetector.IsPhoneOrTablet () && this.LayoutInfo.SceneRenderer != null && this.LayoutInfo.SceneRenderer.IsLightingEnabled ()) {
				Log2.Error ("Lighting was on.");
				this.LayoutInfo.SceneRenderer.DisableLighting ();
			}
			bool resumed = false;
			if (resume) {
				this.rules.NewGame (false, default(Nullable<uint>));
				resumed = this.rules.ResumeGame (false);
			}
			if (!resumed) {
				if (seed == 0u) {
					this.rules.NewGame (true, default(Nullable<uint>));
				} else {
					this.rules.NewGame (true, new Nullable<uint>(seed));
				}
			}
			if (this.rules.ShouldAutoPlay () && !this.session.GetInteraction ().IsTutorialActive () && !this.session.GetTutorial ().IsPlaying ()) {
				this.rules.SaveOngoingGame ();
			}
			if (PlatformDetector.IsPhoneOrTablet ()) {
				this.session.GetScreens (false).PeekState ().CheckMobileLayout ();
			}
			this.rules.ValidateOrQuit ("main menu start game", true);
		}
		public void ShowProfileMenu ()
		{
			this.Screen.OpenScreen (MainMenuScreen2.AboutScreen, (object)null);
		}
		/// <summary>
		/// Back closes the more menu and opens Options. Otherwise it opens the console more menu,
		/// then the mobile menu, then Options, taking the first whose condition holds.
		/// </summary>
		public void HandleBackPressed ()
		{
			if (this.moreMenuOpen) {
				this.CloseMoreMenu ();
				this.ShowOptions ();
				return;
			}
			if (this.ConsoleMenuButton.IsShown ()) {
				this.ShowMoreMenu ();
				return;
			}
			if (this.MobileMenuButton.IsShown ()) {
				this.ShowMobileMenu ();
				return;
			}
			this.ShowOptions ();
		}
		internal void ShowOptions ()
		{
			this.Screen.OpenScreen (OptionsMenu.OptionsKey, (object)null);
		}
		/// <summary>
		/// Builds the mobile menu. Share appears only when the session can play, and Exit is left
		/// out of debug builds. The popup goes at the menu button when it fits within 480: height
		/// 300 with the button at Y 150 gives 450, so it fits. Otherwise it keeps its own Y and
		/// takes only the button's X.
		/// </summary>
		private void ShowMobileMenu ()
		{
			List<MessageWindowManager.ChoiceEntry> list = new List<MessageWindowManager.ChoiceEntry> ();
			string text = LanguageManager.FormatToken ("Main_PlayerName", this.session.GetUser (false).GetDisplayName (true));
			list.Add (new MessageWindowManager.ChoiceEntry (LanguageManager.FetchText ("Awards_Title")?.GetKey (), new Control.SimpleHandler (this.OnMobileAwards), false));
			list.Add (new MessageWindowManager.ChoiceEntry (LanguageManager.FetchText ("Main_Videos")?.GetKey (), new Control.SimpleHandler (this.OnMobileVideos), false));
			list.Add (new MessageWindowManager.ChoiceEntry (LanguageManager.FetchText ("Main_Tips")?.GetKey (), new Control.SimpleHandler (this.OnMobileTips), false));
			list.Add (new MessageWindowManager.ChoiceEntry (LanguageManager.FetchText ("Main_DLC")?.GetKey (), new Control.SimpleHandler (this.OnMobileDlc), false));
			if (this.session.CanPlay ()) {
				list.Add (new MessageWindowManager.ChoiceEntry (LanguageManager.FetchText ("Main_Share")?.GetKey (), new Control.SimpleHandler (this.OnMobileShare), false));
			}
			list.Add (new MessageWindowManager.ChoiceEntry (LanguageManager.FetchText ("Main_OtherGames")?.GetKey (), new Control.SimpleHandler (this.OnMobileOtherGames), false));
			list.Add (new MessageWindowManager.ChoiceEntry (text, new Control.SimpleHandler (this.OnMobilePlayer), false));
			list.Add (new MessageWindowManager.ChoiceEntry (LanguageManager.FetchText ("About_Title")?.GetKey (), new Control.SimpleHandler (this.OnMobileAbout), false));
			if (!PlatformDetector.IsDebugBuild ()) {
				list.Add (new MessageWindowManager.ChoiceEntry (LanguageManager.FetchText ("Main_Exit")?.GetKey (), new Control.SimpleHandler (this.OnMobileExit), false));
			}
			Control[] buttons;
			this.Screen.ShowMenu (list, true, out buttons);
			if (this.Screen.GetPopupWindow () != null) {
				Microsoft.Xna.Framework.Vector2 position = this.MobileMenuButton.GetScreenPosition ();
				if (this.Screen.GetPopupWindow ().GetBounds ().H + position.Y < 480f) {
					this.Screen.GetPopupWindow ().SetPosition (this.MobileMenuButton.GetScreenPosition ());
					return;
				}
				this.Screen.GetPopupWindow ().SetPosition (this.MobileMenuButton.GetScreenPosition ().X, this.Screen.GetPopupWindow ().GetBounds ().Y);
			}
		}
		public void ShowHelp ()
		{
			this.Screen.OpenScreen (DeckScreens.CardsDeckTabId, (object)null);
		}
		/// <summary>
		/// Setting ClickedDlcButton to 2 removes the DLC badge condition (below 2) before the
		/// offers screen opens.
		/// </summary>
		public static void DismissDlcButton (GameSession2 session)
		{
			session.GetOptions (false).ClickedDlcButton = 2;
			session.GetWindows (false).OpenScreen (MainMenuScreen2.DlcOffersScreen, (object)null);
		}
		public void ShowVideos ()
		{
			this.Screen.OpenScreen (MainMenuScreen2.VideosScreen, (object)null);
		}
		public void ShowCredits ()
		{
			((ScreenHost)this.session.GetScreens (false)).Show (MainMenuScreen2.AwardsScreen, (object)null);
		}
		/// <summary>
		/// When the game is already unlocked, this goes straight to the recommend screen as if
		/// confirmed. Otherwise it marks the offer as shown, then asks the player with a text that
		/// depends on whether any contacts exist yet.
		/// </summary>
		public void ShowAlgerianPatienceOffer ()
		{
			if ((bool)this.session.GetExtraData (false).AlgerianPatienceUnlocked) {
				this.OnShareUnlockConfirmed (MessageWindowManager.PopupResult.Confirmed);
				return;
			}
			this.shareOfferShown = true;
			string message;
			string gameName = "'" + LanguageManager.FetchText ("GN_AlgerianPatience")?.GetKey () + "'";
			ContactManager contacts = new ContactManager (this.LayoutInfo, this.session.GetGame ().Session);
			if (contacts.Count () == 0) {
				message = LanguageManager.FormatTokenWithTwoArgs ("Recommend_ShareUnlockRecommend", gameName, GameInfo.LocalizedTitle ());
			} else {
				message = LanguageManager.FormatToken ("Recommend_ShareUnlockVerify", gameName);
			}
			this.Screen.ShowQuestion ((string)null, message, new MessageWindowManager.PopupCallback (this.OnShareUnlockConfirmed));
		}
		/// <summary>
		/// Opens the recommend screen with verification needing 2 contacts. If the game is already
		/// unlocked, the count is 0 and the contact text is cleared. recommendSent makes the next
		/// ApplyData check the verified contacts.
		/// </summary>
		private void OnShareUnlockConfirmed (MessageWindowManager.PopupResult result)
		{
			if (result != MessageWindowManager.PopupResult.Confirmed) {
				return;
			}
			this.EnsureGameAds ();
			RecommendScreen.RecommendArgs args = new RecommendScreen.RecommendArgs {
				ReferrerName = this.gameAds.GetSelectedSlug (),
				SendNow = true,
				VerifyEnabled = true,
				VerifiedCount = new Nullable<int>(2),
				ContactEmail = "unlock Algerian Patience"
			};
			if ((bool)this.session.GetExtraData (false).AlgerianPatienceUnlocked) {
				args.VerifiedCount = new Nullable<int>(0);
				args.ContactEmail = null;
			}
			this.recommendSent = true;
			this.session.GetScreens (false).GetToolbarPanel ().Recommend (args, new RecommendScreen.CloseHandler (this.OnRecommendClosed));
		}
		/// <summary>
		/// Acts only on the foreground view while in the MainMenu state. It forwards the event to
		/// the game panel (McType 0) or the stats panel (3), then draws the badge beside the first
		/// button whose condition holds. The order is About, Share, Videos, Tips, Other games, DLC,
		/// matching the conditions in RefreshNewBadge.
		/// </summary>
		public override void HandleEvent (ScreenView view)
		{
			if (view != ScreenView.Foreground) {
				return;
			}
			if (this.session.GetGameState () != GameSession2.GameState.MainMenu) {
				return;
			}
			MainMenuScreen2 dialogs = this.session.GetScreens (false);
			switch (this.session.GetOptions (false).Menus.McType) {
			case 0:
				dialogs.CurrentState ().HandleEvent (view);
				break;
			case 3:
				dialogs.GetStatsPanel ().HandleEvent (view);
				break;
			}
			if (this.newBadge != null && this.newBadge.IsGraphicsCreated ()) {
				bool placed = false;
				if (this.session.GetSettings (false).VersionCheck != null && this.session.GetSettings (false).VersionCheck.IsOutOfDate) {
					this.PositionPopup (this.AboutButton);
					placed = true;
				}
				if (!placed) {
					if (this.ShouldOfferShare ()) {
						this.PositionPopup (this.ShareButton);
						placed = true;
					}
				}
				if (!placed) {
					if (this.session.GetOptions (false).ClickedVideoButton < 0) {
						this.PositionPopup (this.VideosButton);
						placed = true;
					}
				}
				if (!placed) {
					if (this.session.GetOptions (false).ClickedTipsButton < 0) {
						this.PositionPopup (this.TipsButton);
						placed = true;
					}
				}
				if (!placed) {
					if (this.session.GetOptions (false).ClickedGamesButton < 0) {
						this.PositionPopup (this.OtherGamesButton);
						placed = true;
					}
				}
				if (!placed) {
					if (this.session.GetUser (false).RunCounter >= 30u && this.session.GetOptions (false).ClickedDlcButton < 2) {
						this.PositionPopup (this.DlcButton);
						placed = true;
					}
				}
			}
		}
		/// <summary>
		/// Draws the badge over the button's top-right corner. Desktop wraps the draw in its own
		/// render frame. For layout 0 and a button at X 100 W 120, X becomes 193.3 (220 minus
		/// 40/1.5) and Y moves up 12 (30/2.5). At fitX 1.5, W becomes 60 and the badge is recentred
		/// at 213.3, giving X 183.3.
		/// </summary>
		public void PositionPopup (Control button)
		{
			if (this.newBadge == null) {
				return;
			}
			if (button == null || !button.IsShown ()) {
				return;
			}
			if (!PlatformDetector.IsPhoneOrTablet ()) {
				this.LayoutInfo.SceneRenderer.BeginFrame (true);
			}
			int size = (int)this.Screen.GetLayout ();
			Dimension area = button.GetScreenBounds ();
			area.X += area.W - this.badgeWidths [size] / this.badgeWidthDivisors [size];
			area.W = this.badgeWidths [size];
			area.Y -= this.badgeHeights [size] / this.badgeHeightDivisors [size];
			area.H = this.badgeHeights [size];
			area.W *= this.LayoutInfo.ViewportManager.fitX;
			area.X = area.CenterX - area.W / 2f;
			this.newBadge.SetDrawArea (in area);
			this.newBadge.DrawAllSets ();
			if (!PlatformDetector.IsPhoneOrTablet ()) {
				this.LayoutInfo.SceneRenderer.FinishFrame ();
			}
		}
		/// <summary>
		/// Sets up the ad carousel and ad screen, then opens it. A negative ClickedGamesButton is
		/// raised to 0, which removes that badge condition. The GameAdNum holder is created on
		/// first use so the carousel can bind to it.
		/// </summary>
		public void ShowGameAds ()
		{
			this.EnsureGameAds ();
			this.gameAds.UpdateAvailability ();
			GameAdScreen adScreen = this.session.GetScreens (false).GetGameAdsPanel ();
			Log2.Assert (adScreen != null, "No game ads CC.");
			adScreen.SetGameState (this.gameAds);
			adScreen.EnablePaging ();
			adScreen.SetNoteTextShown (new Nullable<bool>(false));
			this.gameAds.SetLinkInfo ("https://games.example/solitaire/iga/", "Solitaire_Mac", this.session.GetUser (false).GetDisplayName (true));
			if (this.session.GetOptions (false).ClickedGamesButton < 0) {
				this.session.GetOptions (false).ClickedGamesButton = 0;
				Log2.Error ("There is no new ad.");
			}
			if (this.session.GetOptions (false).Misc.GameAdNum == null) {
				this.session.GetOptions (false).Misc.GameAdNum = new IntHolder (0);
			}
			this.gameAds.BindIntHolder (this.session.GetOptions (false).Misc.GameAdNum);
			this.Screen.OpenScreen (MainMenuScreen2.GameAdsScreen, (object)null);
		}
		/// <summary>
		/// Created on first use and reused by ShowGameAds, GetAdsPanel and the share flow.
		/// </summary>
		private void EnsureGameAds ()
		{
			if (this.gameAds != null) {
				return;
			}
			bool useStoreLinks = true;
			this.gameAds = new GameAdCarousel (this.LayoutInfo, GameAdCarousel.Game2.Solitaire3D, useStoreLinks, RecommendController.RecommendScreenId);
		}
		public GameAdCarousel GetAdsPanel ()
		{
			this.EnsureGameAds ();
			return this.gameAds;
		}
		/// <summary>
		/// Saves and closes the session before handing over to the online launcher.
		/// </summary>
		internal static void GoOnline (GameSession2 session)
		{
			session.SaveAndClose (true, false);
			OnlineLauncher.Launch ((AppGame)session.GetGame (), session.GetWindows (false), LanguageManager.FetchText ("Misc_GoOnline")?.GetKey (), null, OnlineLauncher.GoOnlineMode.Always, OnlineLauncher.ExitMode.IfOffline);
		}
		/// <summary>
		/// The first button caption comes from the first part of Main_ExitOrWindowedButtons.
		/// OnExitConfirmed quits only when the result is Confirmed.
		/// </summary>
		public void ConfirmExit ()
		{
			this.Screen.SetButtonCaptions (LanguageManager.FetchSubText ("Main_ExitOrWindowedButtons", 0).ToString (), (string)null);
			this.Screen.ShowQuestion ((string)null, LanguageManager.FetchText ("Main_ExitMsg").ToString (), new MessageWindowManager.PopupCallback (this.OnExitConfirmed));
		}
		private void OnExitConfirmed (MessageWindowManager.PopupResult result)
		{
			if (result != MessageWindowManager.PopupResult.Confirmed) {
				return;
			}
			DesktopHelper.QuitGame (this.LayoutInfo, 0, (DesktopHelper.ExitCallback)null);
		}
		public static void OpenSettingsMenu (GameSession2 session)
		{
			session.GetWindows (false).OpenScreen (MainMenuScreen2.FinishScreen, (object)null);
		}
		/// <summary>
		/// Returns false unless the main screen is current. The console widgets and handlers are
		/// reset before the console-mode test, so a non-console screen ends with them hidden and
		/// unhooked. In console mode it hides every control from BottomDivider through Exit, moves
		/// the tab and games list to gamesPanelTop, installs input filters and prompts, and returns
		/// true.
		/// </summary>
		internal bool InitializeMainMenu ()
		{
			if (((ScreenHost)this.session.GetScreens (false)).CurrentState () != MainMenuScreen2.MainScreen) {
				return false;
			}
			this.ConsoleMenuBackground?.Hide ();
			this.ConsoleMenuButton?.Hide ();
			this.TypeButtonsBackground?.Hide ();
			this.MainWindow.SetMessageHandler ((Window.MessageFilter)null);
			this.Screen.SetSelectionChangedHandler ((MessageWindowManager.SelectionChangedHandler)null);
			if (!this.consoleMode) {
				return false;
			}
			float favsOffset;
			Control button = this.BottomDivider;
			while (button != null) {
				button.Hide ();
				if (button == this.ExitButton) {
					button = null;
				} else {
					button = button.GetNextItemLink ();
				}
			}
			this.TextPicture?.SetHoverable (false);
			if (this.gamesPanelTop == 0f) {
				this.gamesPanelTop = this.TextPicture.GetBottom ();
			}
			// Keeps the favourites button at the same distance from the tab. With favourites at
			// 120 and the tab at 100, the offset of 20 is reapplied after the tab moves.
			favsOffset = this.FavsAddRemoveButton.GetTop () - this.TabButton.GetTop ();
			this.TabButton.SetTop (this.gamesPanelTop + 0f);
			this.FavsAddRemoveButton.SetTop (this.TabButton.GetTop () + favsOffset);
			this.GamesButton.SetTop (this.gamesPanelTop + 0f);
			this.MoreSolitairesButton.MoveToBottom (470f);
			Log2.DebugMessage ("_mainWinGamesPanel.Y: " + this.GamesButton.GetTop ().ToString ());
			this.TabButton.SetFilter (new Control.ClickHandler (this.HandleZoom));
			this.GamesButton.SetFilter (new Control.ClickHandler (this.HandleZoom));
			this.GamesFavsButton.SetFilter (new Control.ClickHandler (this.HandleZoom));
			this.FavsAddRemoveButton.SetFilter (new Control.ClickHandler (this.HandleZoom));
			this.AttachListHandlers ();
			this.TabButton.SetHoverable (false);
			this.FavsAddRemoveButton.SetHoverable (false);
			this.LayoutConsoleButtons ();
			this.UpdateControllerPrompts (true);
			this.Screen.SetSelectionChangedHandler (new MessageWindowManager.SelectionChangedHandler (this.OnSelectionChanged));
			return true;
		}
		/// <summary>
		/// Builds the console bar: the title centred over the divider, a 37-high background
		/// starting 3 above the tab, and the play buttons sized like the menu button and spaced
		/// across the bar. Below it sit a 27-high type bar and the panel area, which the active
		/// McType panel fits with an 8 margin. Edge filters then stop gamepad focus leaving the bar
		/// to the left and the panel to the right.
		/// </summary>
		private void LayoutConsoleButtons ()
		{
			if (this.GameTitleLabel == null || this.GameDivider == null || this.TypeBackground == null) {
				Log2.ReportInternalError ((Log2.ModuleName)null);
				return;
			}
			Dimension dividerBounds = this.GameDivider.GetBounds ();
			this.GameTitleLabel.SetHorizontalFrom (in dividerBounds);
			this.GameTitleLabel.SetAlignment (TextRenderer.HorizontalAlignment.Center);
			this.GameDivider.Hide ();
			this.GameTitleLabel.MoveToBottom (this.TextPicture.GetBottom () - 1f);
			this.ConsoleMenuBackground.Show ();
			this.ConsoleMenuBackground.SetLeft (this.TypeBackground.GetLeft ());
			this.ConsoleMenuBackground.SetWidth (this.TypeBackground.GetWidth ());
			this.ConsoleMenuBackground.SetTop (this.TabButton.GetTop ());
			this.ConsoleMenuBackground.SetTop (this.ConsoleMenuBackground.GetTop () - 3f);
			this.ConsoleMenuBackground.SetHeight (37f);
			// The button strip sits 6 below the background's top and is 11 shorter. A background
			// at 97 with height 37 gives Y 103 and H 26.
			Dimension buttonArea = new Dimension (0f, this.ConsoleMenuBackground.GetTop () + 6f, 0f, this.ConsoleMenuBackground.GetHeight () - 11f);
			this.ConsoleMenuButton.Show ();
			this.NewGameButton.SetVerticalFrom (in buttonArea);
			this.ContinueGameButton.SetVerticalFrom (in buttonArea);
			this.QuitGameButton.SetVerticalFrom (in buttonArea);
			this.ConsoleMenuButton.SetVerticalFrom (in buttonArea);
			Dimension menuBounds = this.ConsoleMenuButton.GetBounds ();
			this.NewGameButton.SetBoundsFrom (in menuBounds);
			menuBounds = this.ConsoleMenuButton.GetBounds ();
			this.ContinueGameButton.SetBoundsFrom (in menuBounds);
			menuBounds = this.ConsoleMenuButton.GetBounds ();
			this.QuitGameButton.SetBoundsFrom (in menuBounds);
			float indent = this.ConsoleMenuBackground.GetRight () - this.ConsoleMenuButton.GetRight ();
			this.NewGameButton.SetLeft (this.ConsoleMenuBackground.GetLeft () + indent);
			this.MainWindow.SpaceButtons (new Control[] {
				this.NewGameButton,
				this.ContinueGameButton,
				this.QuitGameButton,
				this.ConsoleMenuButton
			}, true, false);
			this.TypeButtonsBackground.Show ();
			menuBounds = this.ConsoleMenuBackground.GetBounds ();
			this.TypeButtonsBackground.SetBoundsFrom (in menuBounds);
			this.TypeButtonsBackground.SetTop (this.ConsoleMenuBackground.GetBottom () + 10f);
			this.TypeButtonsBackground.SetHeight (27f);
			buttonArea.Y = this.TypeButtonsBackground.GetTop () + 0f;
			buttonArea.H = this.TypeButtonsBackground.GetHeight () - 0f;
			this.TypeButton.SetVerticalFrom (in buttonArea);
			this.TypeBackground.SetTop (this.TypeButtonsBackground.GetBottom () + 2f);
			this.TypeBackground.SetHeightValue2 (470f);
			switch (this.session.GetOptions (false).Menus.McType) {
			case 0:
				this.session.GetScreens (false).CurrentState ().ResizeWidgets (this.TypeBackground, 8f);
				break;
			case 3:
				this.session.GetScreens (false).GetStatsPanel ().RepositionPanels (this.TypeBackground, 8f);
				break;
			case 2:
				this.session.GetScreens (false).GetScorePanel ().ShiftGraphLayout (this.TypeBackground, 8f);
				break;
			case 1:
				this.session.GetScreens (false).ResetFlow ().LayoutPanels (this.TypeBackground, 8f);
				break;
			}
			this.NewGameButton.SetFilter (new Control.ClickHandler (MessageWindowManager.StopMoveLeft));
			this.ContinueGameButton.SetFilter (new Control.ClickHandler (MessageWindowManager.StopMoveLeft));
			this.QuitGameButton.SetFilter (new Control.ClickHandler (MessageWindowManager.StopMoveLeft));
			this.ConsoleMenuButton.SetFilter (new Control.ClickHandler (MessageWindowManager.StopMoveLeft));
			// The controls on the panel's right edge depend on the selected panel: 0 is the game
			// panel, 3 the stats panel, 2 the score panel.
			if (this.TypeButton.GetSelection () == 0) {
				GameScreen gameScreen = this.session.GetScreens (false).CurrentState ();
				gameScreen.gameNumValue?.SetFilter (new Control.ClickHandler (MessageWindowManager.StopMoveRight));
				gameScreen.autoplayButton?.SetFilter (new Control.ClickHandler (MessageWindowManager.StopMoveRight));
				gameScreen.autoplayInfoButton?.SetFilter (new Control.ClickHandler (MessageWindowManager.StopMoveRight));
				return;
			}
			if (this.TypeButton.GetSelection () == 3) {
				ScoresMenu scores = this.session.GetScreens (false).GetStatsPanel ();
				scores.SubmitButton?.SetFilter (new Control.ClickHandler (MessageWindowManager.StopMoveRight));
				scores.UpdateButton?.SetFilter (new Control.ClickHandler (MessageWindowManager.StopMoveRight));
				scores.SpeedButton?.SetFilter (new Control.ClickHandler (MessageWindowManager.StopMoveRight));
				scores.SystemButton?.SetFilter (new Control.ClickHandler (MessageWindowManager.StopMoveRight));
				scores.ResetButton?.SetFilter (new Control.ClickHandler (MessageWindowManager.StopMoveRight));
				return;
			}
			if (this.TypeButton.GetSelection () == 2) {
				this.session.GetScreens (false).GetScorePanel ().ResetButton?.SetFilter (new Control.ClickHandler (MessageWindowManager.StopMoveRight));
			}
		}
		/// <summary>
		/// Prompts show only in console mode with a legacy device or a gamepad. A change in
		/// Continue's visibility forces a requeue. Otherwise an unchanged state returns early.
		/// Start is cued on Continue when it is shown, else on New Game, and Back on the console
		/// menu button.
		/// </summary>
		private void UpdateControllerPrompts (bool force)
		{
			bool show = false;
			if (PlatformDetector.IsLegacyDevice () || this.Screen.IsUsingGamePad ()) {
				show = true;
			}
			if (!this.consoleMode) {
				show = false;
			}
			if (this.ContinueGameButton == null) {
				return;
			}
			if (show && this.ContinueGameButton.IsShown () != this.continueWasVisible) {
				force = true;
			}
			if (!force && this.promptsShown == show) {
				return;
			}
			this.promptsShown = show;
			if (!show) {
				this.session.GetInputDevices ().ClearActorCue (this.NewGameButton);
				this.session.GetInputDevices ().ClearActorCue (this.ContinueGameButton);
				this.session.GetInputDevices ().ClearActorCue (this.ConsoleMenuButton);
				this.session.GetInputDevices ().ClearActorCue (this.TabButton);
				this.session.GetInputDevices ().ClearActorCue (this.FavsAddRemoveButton);
				return;
			}
			if (this.ContinueGameButton.IsShown ()) {
				this.session.GetInputDevices ().QueueActorCue (this.ContinueGameButton, GamePadController.GamePadAction.StartPressed, ControllerButtonRenderer.ButtonPosition.TopLeft, 0.9f);
				this.session.GetInputDevices ().ClearActorCue (this.NewGameButton);
			} else {
				this.session.GetInputDevices ().QueueActorCue (this.NewGameButton, GamePadController.GamePadAction.StartPressed, ControllerButtonRenderer.ButtonPosition.TopLeft, 0.9f);
				this.session.GetInputDevices ().ClearActorCue (this.ContinueGameButton);
			}
			this.continueWasVisible = this.ContinueGameButton.IsShown ();
			this.session.GetInputDevices ().QueueActorCue (this.ConsoleMenuButton, GamePadController.GamePadAction.BackPressed, ControllerButtonRenderer.ButtonPosition.TopLeft, 0.9f);
			this.UpdateListPrompts ();
		}
		/// <summary>
		/// Only on the main screen. While the games list is highlighted, Y is cued on the tab.
		/// While the favourites list is highlighted, X is cued on the tab. B on the add/remove
		/// button is cued in both cases, and every cue is cleared when neither list is highlighted.
		/// </summary>
		private void UpdateListPrompts ()
		{
			if (!this.Screen.HasScreen () || this.Screen.GetScreen () != MainMenuScreen2.MainScreen) {
				return;
			}
			if (this.GamesButton == null || this.GamesFavsButton == null) {
				Log2.ReportNotSetup ((Log2.ModuleName)null);
				return;
			}
			bool cued = false;
			if (this.GamesButton.IsShown () && this.Screen.GetHighlightedControl () == this.GamesButton) {
				this.session.GetInputDevices ().QueueActorCue (this.TabButton, GamePadController.GamePadAction.ButtonYPressed, ControllerButtonRenderer.ButtonPosition.TopRight, 0.9f);
				this.session.GetInputDevices ().QueueActorCue (this.FavsAddRemoveButton, GamePadController.GamePadAction.ButtonBReleased, ControllerButtonRenderer.ButtonPosition.TopRight, 0.9f);
				cued = true;
			}
			if (this.GamesFavsButton.IsShown () && this.Screen.GetHighlightedControl () == this.GamesFavsButton) {
				this.session.GetInputDevices ().QueueActorCue (this.TabButton, GamePadController.GamePadAction.ButtonXPressed, ControllerButtonRenderer.ButtonPosition.TopLeft, 0.9f);
				this.session.GetInputDevices ().QueueActorCue (this.FavsAddRemoveButton, GamePadController.GamePadAction.ButtonBReleased, ControllerButtonRenderer.ButtonPosition.TopRight, 0.9f);
				cued = true;
			}
			if (!cued) {
				this.session.GetInputDevices ().ClearActorCue (this.TabButton);
				this.session.GetInputDevices ().ClearActorCue (this.FavsAddRemoveButton);
			}
		}
		/// <summary>
		/// Removes itself once the main screen is no longer current. On entering a games list it
		/// remembers the previous control's label, but drops it when a control in the chain from
		/// TextPicture up to Exit carries that label, except the type, New Game and Continue
		/// buttons. Only labels found elsewhere are kept for HandleZoom.
		/// </summary>
		private void OnSelectionChanged (Control selected, Control previous, bool flag)
		{
			if (((ScreenHost)this.session.GetScreens (false)).CurrentState () != MainMenuScreen2.MainScreen || this.TypeButton == null) {
				this.Screen.SetSelectionChangedHandler ((MessageWindowManager.SelectionChangedHandler)null);
				this.lastRightButtonName = null;
				return;
			}
			if (selected == this.GamesButton || selected == this.GamesFavsButton) {
				if (previous != null) {
					this.lastRightButtonName = previous.Label;
					for (Control button = this.TextPicture; button != this.ExitButton; button = button.GetNextItemLink ()) {
						if (button != this.TypeButton && button != this.NewGameButton && button != this.ContinueGameButton && StringExtensions.EqualsNullSafe (button.Label, this.lastRightButtonName)) {
							this.lastRightButtonName = null;
						}
					}
				} else {
					this.lastRightButtonName = null;
				}
				this.UpdateListPrompts ();
			}
			this.session.GetInputDevices ().ApplyUnitCommand (selected, previous, ControllerButtonRenderer.ButtonPosition.HiddenRight);
		}
		/// <summary>
		/// Consumes both the press and the release of a zoom event and acts on the release. Focus
		/// goes back to the remembered control when it still exists after Exit in the link chain,
		/// otherwise to New Game. The remembered label is then cleared.
		/// </summary>
		private bool HandleZoom (Control control, MessageWindowManager.InputEvent input)
		{
			if (input.Kind == MessageWindowManager.InputKind.Zoom) {
				if (!input.Pressed) {
					this.session.GetInputDevices ().ClearActorCue (this.TabButton);
					this.session.GetInputDevices ().ClearActorCue (this.FavsAddRemoveButton);
					Control target = null;
					if (this.lastRightButtonName != null) {
						target = this.MainWindow.FindButton (this.lastRightButtonName, false);
						if (target != null && target != this.TypeButton && target != this.NewGameButton && target != this.ContinueGameButton) {
							bool found = false;
							for (Control button = this.ExitButton.GetNextItemLink (); button != null; button = button.GetNextItemLink ()) {
								if (button == target) {
									found = true;
									break;
								}
							}
							if (!found) {
								Log2.Warn ("Last right button does not exist: " + this.lastRightButtonName);
								target = null;
							}
						}
					}
					this.RestoreFocus (this.MainWindow, target != null ? target : this.NewGameButton, true);
					this.lastRightButtonName = null;
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// Routes all input on both game lists through HandleListInput.
		/// </summary>
		private void AttachListHandlers ()
		{
			if (this.GamesButton != null) {
				this.GamesButton.SetFlags (true, false);
				this.GamesButton.SetFilter (new Control.ClickHandler (this.HandleListInput));
			}
			if (this.GamesFavsButton != null) {
				this.GamesFavsButton.SetFlags (true, false);
				this.GamesFavsButton.SetFilter (new Control.ClickHandler (this.HandleListInput));
			}
		}
		/// <summary>
		/// Wheel selects tab 0 and Hover tab 1, acting on release and consuming the press. A
		/// release on the tab already selected only consumes the event. Scroll is swallowed and
		/// Zoom goes to HandleZoom. A DragStart release picks the highlighted entry of whichever
		/// list is visible.
		/// </summary>
		private bool HandleListInput (Control control, MessageWindowManager.InputEvent input)
		{
			sbyte tab;
			switch (input.Kind) {
			case MessageWindowManager.InputKind.Wheel:
				tab = 0;
				break;
			case MessageWindowManager.InputKind.Hover:
				tab = 1;
				break;
			case MessageWindowManager.InputKind.Scroll:
				return true;
			case MessageWindowManager.InputKind.Zoom:
				return this.HandleZoom (control, input);
			case MessageWindowManager.InputKind.DragStart:
				if (this.GamesButton.IsShown ()) {
					if (!input.Pressed) {
						this.OnGameSelected (this.GamesButton.GetSelectedIndex2 ());
					}
					return true;
				}
				if (this.GamesFavsButton.IsShown ()) {
					if (!input.Pressed) {
						this.OnFavouriteSelected (new Nullable<int>(this.GamesFavsButton.GetSelectedIndex2 ()));
					}
					return true;
				}
				return false;
			default:
				return false;
			}
			if (input.Pressed) {
				return true;
			}
			if (this.TabButton.GetSelection () == tab) {
				return true;
			}
			// Wrapping is turned on for both lists before the tab is switched.
			this.GamesButton.SetWrap (true);
			this.GamesFavsButton.SetWrap (true);
			this.TabButton.SelectEntry ((int)tab, (sbyte)1);
			return true;
		}
		/// <summary>
		/// Returns true only for the console menu button, which opens the more menu. Dispatch then
		/// tries its remaining buttons.
		/// </summary>
		private bool DispatchConsole (Control control, Control.ControlEvent controlEvent)
		{
			if (control == this.ConsoleMenuButton) {
				this.ShowMoreMenu ();
			} else {
				return false;
			}
			return true;
		}
		/// <summary>
		/// Mirrors the hidden desktop buttons using their own first text lines, adds optional
		/// entries by flag or session state, and ends with Go Back. If ShowMenu returns false,
		/// nothing else happens. The popup is centred under the console button and its input is
		/// filtered. On a gamepad, Back is cued on the first entry (Options) and A on the last (Go
		/// Back).
		/// </summary>
		private void ShowMoreMenu ()
		{
			if (this.moreMenuOpen) {
				Log2.ReportAlreadyExists ((Log2.ModuleName)null);
			}
			List<MessageWindowManager.ChoiceEntry> list = new List<MessageWindowManager.ChoiceEntry> ();
			list.Add (new MessageWindowManager.ChoiceEntry (this.OptionsButton?.GetFirstText (), new Control.SimpleHandler (this.OnMoreOptions), true));
			list.Add (new MessageWindowManager.ChoiceEntry (this.VideosButton?.GetFirstText (), new Control.SimpleHandler (this.OnMoreVideos), false));
			list.Add (new MessageWindowManager.ChoiceEntry (this.AwardsButton?.GetFirstText (), new Control.SimpleHandler (this.OnMoreAwards), false));
			if (this.dlcEntryShown) {
				list.Add (new MessageWindowManager.ChoiceEntry (this.DlcButton?.GetFirstText (), new Control.SimpleHandler (this.OnMoreDlc), false));
			}
			list.Add (new MessageWindowManager.ChoiceEntry (this.TipsButton?.GetFirstText (), new Control.SimpleHandler (this.OnMoreTips), false));
			list.Add (new MessageWindowManager.ChoiceEntry (this.AboutButton?.GetFirstText (), new Control.SimpleHandler (this.OnMoreAbout), false));
			if (this.otherGamesShown) {
				list.Add (new MessageWindowManager.ChoiceEntry (this.OtherGamesButton?.GetFirstText (), new Control.SimpleHandler (this.OnMoreOtherGames), false));
			}
			if (this.session.CanPlay ()) {
				list.Add (new MessageWindowManager.ChoiceEntry (this.ShareButton?.GetFirstText (), new Control.SimpleHandler (this.OnMoreShare), false));
			}
			list.Add (new MessageWindowManager.ChoiceEntry (this.PlayerChangeButton?.GetFirstText (), new Control.SimpleHandler (this.OnMorePlayer), false));
			list.Add (new MessageWindowManager.ChoiceEntry (this.ExitButton?.GetFirstText (), new Control.SimpleHandler (this.OnMoreExit), false));
			list.Add (new MessageWindowManager.ChoiceEntry (LanguageManager.FetchText ("Common_ButtonGoBack")?.GetKey (), new Control.SimpleHandler (this.OnMoreBack), false));
			Control[] buttons;
			if (!this.Screen.ShowMenu ((string)null, (string)null, list, default(Nullable<float>), true, false, false, new MessageWindowManager.PopupCallback (this.OnMoreMenuClosed), out buttons)) {
				return;
			}
			this.moreMenuOpen = true;
			if (this.Screen.GetPopupWindow () != null) {
				Window popup = this.Screen.GetPopupWindow ();
				popup.CenterX = this.ConsoleMenuButton.GetScreenCentreX ();
				popup.Top = this.ConsoleMenuButton.GetScreenBottom ();
				this.Screen.Refresh ();
				this.Screen.AutoFocus ();
				popup.SetMessageHandler (new Window.MessageFilter (this.FilterMoreMenuInput));
			}
			if (this.Screen.IsUsingGamePad ()) {
				this.session.GetInputDevices ().QueueActorCue (buttons [0], GamePadController.GamePadAction.BackPressed, ControllerButtonRenderer.ButtonPosition.TopLeft, 0.9f);
				this.session.GetInputDevices ().QueueActorCue (buttons [buttons.Length - 1], GamePadController.GamePadAction.ButtonAReleased, ControllerButtonRenderer.ButtonPosition.TopLeft, 0.9f);
			}
		}
		/// <summary>
		/// Ends the popup and clears the open flag. OnMoreMenuClosed also clears it when the popup
		/// closes some other way.
		/// </summary>
		private void CloseMoreMenu ()
		{
			if (!this.moreMenuOpen) {
				Log2.ReportDoesNotExist ((Log2.ModuleName)null);
			}
			this.Screen.EndPopup ();
			this.moreMenuOpen = false;
		}
		/// <summary>
		/// Built once per instance. The list order fixes what each CurrentTipNum means. The number
		/// of tips depends on platform, restrictions and device, so a stored index may be out of
		/// range, which ShowCurrentTip corrects.
		/// </summary>
		private void BuildTips ()
		{
			if (this.tips != null) {
				return;
			}
			this.tips = new List<MainMenuScreen.TipEntry> ();
			this.tips.Add (new MainMenuScreen.TipEntry ("Tips_Title_GameSpeeds", "Tips_GameSpeeds"));
			this.tips.Add (new MainMenuScreen.TipEntry ("Tips_Title_ColoredDecks", "Tips_ColoredDecks"));
			this.tips.Add (new MainMenuScreen.TipEntry ("Tips_Title_Tutorials", "Tips_Tutorials"));
			if (!PlatformDetector.IsRestricted ()) {
				this.tips.Add (new MainMenuScreen.TipEntry ("Tips_Title_Startup", "Tips_Startup"));
			}
			this.tips.Add (new MainMenuScreen.TipEntry ("Tips_Title_Alignment", "Tips_Alignment"));
			this.tips.Add (new MainMenuScreen.TipEntry ("Tips_Title_WhatsNew", "Tips_WhatsNew"));
			this.tips.Add (new MainMenuScreen.TipEntry ("Tips_Title_Platforms", "Tips_Platforms"));
			if (PlatformDetector.IsDesktopOrUnset ()) {
				this.tips.Add (new MainMenuScreen.TipEntry ("Tips_Title_Backgrounds", "Tips_Backgrounds_Desktop"));
				this.tips.Add (new MainMenuScreen.TipEntry ("Tips_Title_CardBacks", "Tips_CardBacks_Desktop"));
				this.tips.Add (new MainMenuScreen.TipEntry ("Tips_Title_Cameras_Desktop", "Tips_Cameras_Desktop"));
				if (!this.session.GetCards ().IsSupported () && PlatformDetector.SupportsNetwork ()) {
					this.tips.Add (new MainMenuScreen.TipEntry ("Tips_Title_CreateDecks_Desktop", "Tips_CreateDecks_Desktop"));
				}
				if (!PlatformDetector.IsLegacyDevice ()) {
					this.tips.Add (new MainMenuScreen.TipEntry ("Tips_Title_Modes_Desktop", "Tips_Modes_Desktop"));
					this.tips.Add (new MainMenuScreen.TipEntry ("Tips_Title_Keys_Desktop", "Tips_Keys_Desktop"));
				}
			}
			if (PlatformDetector.IsPhoneOrTablet ()) {
				this.tips.Add (new MainMenuScreen.TipEntry ("Tips_Title_Backgrounds", "Tips_Backgrounds_Mobile"));
				this.tips.Add (new MainMenuScreen.TipEntry ("Tips_Title_CardBacks", "Tips_CardBacks_Mobile"));
				this.tips.Add (new MainMenuScreen.TipEntry ("Tips_Title_Rotation_Mobile", "Tips_Rotation_Mobile"));
				this.tips.Add (new MainMenuScreen.TipEntry ("Tips_Title_ScreenSize_Mobile", "Tips_ScreenSize_Mobile"));
				this.tips.Add (new MainMenuScreen.TipEntry ("Tips_Title_Brightness_Mobile", "Tips_Brightness_Mobile"));
			}
		}
		/// <summary>
		/// Ignored while a popup is open. It advances to the next tip and wraps, so with 10 tips
		/// index 9 goes to 0.
		/// </summary>
		public void ShowNextTip ()
		{
			if (this.Screen.IsPopupOn ()) {
				return;
			}
			this.BuildTips ();
			this.session.GetOptions (false).CurrentTipNum++;
			if (this.session.GetOptions (false).CurrentTipNum >= this.tips.Count) {
				this.session.GetOptions (false).CurrentTipNum = 0;
			}
			this.ShowCurrentTip (false);
		}
		/// <summary>
		/// Confirmed (the Previous button) steps back and No (Next) steps forward. Any other
		/// result, such as Done, just closes. ShowCurrentTip clamps the index, so steps past either
		/// end stay at that end.
		/// </summary>
		public void OnTipChanged (MessageWindowManager.PopupResult result)
		{
			if (result == MessageWindowManager.PopupResult.Confirmed) {
				this.session.GetOptions (false).CurrentTipNum--;
				this.ShowCurrentTip (true);
				return;
			}
			if (result == MessageWindowManager.PopupResult.No) {
				this.session.GetOptions (false).CurrentTipNum++;
				this.ShowCurrentTip (false);
			}
		}
		/// <summary>
		/// Clamps the stored index into range, shows the tip in a platform-sized popup, and focuses
		/// Previous or Next according to the last step, so repeated presses keep moving the same
		/// way. Previous is disabled on the first tip and Next on the last.
		/// </summary>
		public void ShowCurrentTip (bool previous = false)
		{
			if (this.tips == null) {
				Log2.ReportNotSetup ((Log2.ModuleName)null);
				return;
			}
			if (this.session.GetOptions (false).CurrentTipNum < 0) {
				this.session.GetOptions (false).CurrentTipNum = 0;
			}
			if (this.session.GetOptions (false).CurrentTipNum >= this.tips.Count) {
				this.session.GetOptions (false).CurrentTipNum = this.tips.Count - 1;
			}
			MainMenuScreen.TipEntry tip = this.tips [this.session.GetOptions (false).CurrentTipNum];
			this.Screen.SetButtonCaptions (LanguageManager.FetchText ("Common_PreviousShort")?.GetKey (), LanguageManager.FetchText ("Common_NextShort")?.GetKey (), LanguageManager.FetchText ("Common_ButtonDone")?.GetKey ());
			if (PlatformDetector.IsPhoneActive ()) {
				this.Screen.SetNextPopupSize (640f, 430f);
			} else if (PlatformDetector.IsTabletActive () && this.LayoutInfo.IsPortraitNow ()) {
				this.Screen.SetNextPopupSize (520f, 220f);
			} else if (PlatformDetector.IsTabletActive () && this.LayoutInfo.IsLandscapeNow ()) {
				this.Screen.SetNextPopupSize (420f, 350f);
			} else {
				this.Screen.SetNextPopupSize (480f, 240f);
			}
			this.Screen.ShowChoice (tip.Title?.GetKey (), tip.Body?.GetKey (), new MessageWindowManager.PopupCallback (this.OnTipChanged));
			if (previous) {
				this.Screen.GetFirstPopupButton ().SetDefault ();
			} else {
				this.Screen.GetSecondPopupButton ().SetDefault ();
			}
			this.Screen.GetFirstPopupButton ().SetEnabled ((this.session.GetOptions (false).CurrentTipNum > 0));
			this.Screen.GetSecondPopupButton ().SetEnabled ((this.session.GetOptions (false).CurrentTipNum < this.tips.Count - 1));
			this.Screen.AutoFocus ();
			this.Screen.Refresh ();
		}
		/// <summary>
		/// Confirmed chooses native-language names and any other answer chooses English. The game
		/// list and screen are rebuilt only when the setting actually changes.
		/// </summary>
		private void OnGameNamesChoice (MessageWindowManager.PopupResult result)
		{
			bool wasEnglish = this.session.GetOptions (false).Misc.ShowGameNamesInEnglish;
			if (result == MessageWindowManager.PopupResult.Confirmed) {
				this.session.GetOptions (false).Misc.ShowGameNamesInEnglish = false;
			} else {
				this.session.GetOptions (false).Misc.ShowGameNamesInEnglish = true;
			}
			if (this.session.GetOptions (false).Misc.ShowGameNamesInEnglish != wasEnglish) {
				this.rules.BuildGameList2 ();
				this.GetController (true);
			}
		}
		private void OnTypeChanged (Control control)
		{
			this.session.GetOptions (false).Menus.McType = (sbyte)control.GetSelection ();
		}
		/// <summary>
		/// Each mobile-menu handler ends the popup before opening its target, so the new screen or
		/// question does not open on top of the menu.
		/// </summary>
		private void OnMobileAwards ()
		{
			this.Screen.EndPopup ();
			this.ShowCredits ();
		}
		private void OnMobileVideos ()
		{
			this.Screen.EndPopup ();
			this.ShowVideos ();
		}
		private void OnMobileTips ()
		{
			this.Screen.EndPopup ();
			this.ShowNextTip ();
		}
		private void OnMobileDlc ()
		{
			this.Screen.EndPopup ();
			MainMenuScreen.DismissDlcButton (this.session);
		}
		private void OnMobileShare ()
		{
			this.Screen.EndPopup ();
			this.ShowAlgerianPatienceOffer ();
		}
		private void OnMobileOtherGames ()
		{
			this.Screen.EndPopup ();
			this.ShowGameAds ();
		}
		private void OnMobilePlayer ()
		{
			this.Screen.EndPopup ();
			this.Initialize ();
			MainMenuScreen.InitializeUserMenus (this.session);
		}
		private void OnMobileAbout ()
		{
			this.Screen.EndPopup ();
			this.ShowProfileMenu ();
		}
		private void OnMobileExit ()
		{
			this.Screen.EndPopup ();
			this.ConfirmExit ();
		}
		private void OnRecommendClosed (bool sent)
		{
			this.session.GetGraphics ().UpdateShares (true);
		}
		/// <summary>
		/// Each more-menu handler closes the menu through CloseMoreMenu, which clears moreMenuOpen,
		/// before acting.
		/// </summary>
		private void OnMoreOptions ()
		{
			this.CloseMoreMenu ();
			this.ShowOptions ();
		}
		private void OnMoreVideos ()
		{
			this.CloseMoreMenu ();
			this.ShowVideos ();
		}
		private void OnMoreAwards ()
		{
			this.CloseMoreMenu ();
			this.ShowCredits ();
		}
		private void OnMoreDlc ()
		{
			this.CloseMoreMenu ();
			MainMenuScreen.DismissDlcButton (this.session);
		}
		private void OnMoreTips ()
		{
			this.CloseMoreMenu ();
			this.ShowNextTip ();
		}
		private void OnMoreAbout ()
		{
			this.CloseMoreMenu ();
			this.ShowProfileMenu ();
		}
		private void OnMoreOtherGames ()
		{
			this.CloseMoreMenu ();
			this.ShowGameAds ();
		}
		private void OnMoreShare ()
		{
			this.CloseMoreMenu ();
			this.ShowAlgerianPatienceOffer ();
		}
		private void OnMorePlayer ()
		{
			this.CloseMoreMenu ();
			MainMenuScreen.InitializeUserMenus (this.session);
		}
		private void OnMoreExit ()
		{
			this.CloseMoreMenu ();
			this.ConfirmExit ();
		}
		private void OnMoreBack ()
		{
			this.CloseMoreMenu ();
		}
		/// <summary>
		/// Called when the popup closes by any route, keeping moreMenuOpen false afterwards.
		/// </summary>
		private void OnMoreMenuClosed (MessageWindowManager.PopupResult result)
		{
			this.moreMenuOpen = false;
		}
		/// <summary>
		/// DragEnd closes the menu on release. Options closes it and opens the options screen on
		/// release. Both consume the press and the release, and every other input passes to the
		/// menu.
		/// </summary>
		private bool FilterMoreMenuInput (Window window, MessageWindowManager.InputEvent input)
		{
			MessageWindowManager.InputKind kind = input.Kind;
			if (kind != MessageWindowManager.InputKind.DragEnd) {
				if (kind == MessageWindowManager.InputKind.Options) {
					if (!input.Pressed) {
						this.CloseMoreMenu ();
						this.ShowOptions ();
					}
					return true;
				}
			} else {
				if (!input.Pressed) {
					this.CloseMoreMenu ();
				}
				return true;
			}
			return false;
		}
	}
}
