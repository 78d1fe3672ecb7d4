/*
 * Binds display settings to the fields of game.GetOptions(false).Misc. Each control gets the
 * current value and a setter callback that writes the value back. Dispatch then applies the
 * visible effect of a change: re-laying out the HUD or cards, re-tinting textures, refreshing the
 * time display or moving the battery indicator. ApplyData sets up different controls per platform.
 * Desktop gets a yes/no hide-menu choice, the score/time blend slider and the battery controls.
 * Phone and tablet get menu and status bar choices plus three brightness sliders, and the page
 * compacts when the system bar row is visible. Brightness is stored as a percentage, turned into
 * factors by ApplyBrightness and read back through the getters.
 */
using System.Collections.Generic;
using Engine;
using Hud;
using Core;
using App;
using App.Friends;
using DeckGenerator;

namespace Screens
{
	/** <summary>Display tab values</summary> */
	public class DisplayOptionsScreen : DisplayOptionsPage
	{
		/** <summary>The game session</summary> */
		private GameSession2 game;

		/** <summary>Cached battery show type</summary> */
		private sbyte batteryShowType;

		/** <summary>Overall brightness</summary> */
		private float overallBrightness;

		/** <summary>Cards brightness factor</summary> */
		private float cardsBrightness;

		/** <summary>Background brightness factor</summary> */
		private float backgroundBrightness;

		/** <summary>Set once the hidden menu hint has been shown</summary> */
		private bool menuHintShown;

		/** <summary>Earliest time for the next restart message</summary> */
		private System.DateTime nextRestartMessage=System.DateTime.MinValue;

		/** <summary>Update the screen</summary> */
		public override void Update()
		{
			// Do nothing.
		}

		/** <summary>Set up after view open</summary> */
		public override void HandleEvent(ScreenView view)
		{
			// Do nothing.
		}

		/** <summary>Overall brightness</summary> */
		public float GetOverallBrightness()
		{
			// Stays 1.0 until ApplyBrightness runs, which happens only on phones and tablets.
			return overallBrightness;
		}

		/** <summary>Cards brightness</summary> */
		public float GetCardsBrightness()
		{
			// The cards factor is scaled by the overall one, e.g. overall 0.8 and cards 0.5 give
			// 0.4; the background getter below works the same way.
			return overallBrightness*cardsBrightness;
		}

		/** <summary>Background brightness</summary> */
		public float GetBackgroundBrightness()
		{
			return overallBrightness*backgroundBrightness;
		}

		/** <summary>Display tab values constructor</summary> */
		public DisplayOptionsScreen(GameSession2 session,MessageWindowManager messages,ScreenHost host)
			: base(messages,host)
		{
			game=session;
			// Every later method calls game without a null check, so a missing session is asserted
			// here.
			Log2.Assert(game!=null,"No game.");
			// -1 marks the battery show type as not yet cached; ApplyData fills it from the
			// options once.
			batteryShowType=-1;
			// All factors start at full brightness (1.0) so the getters are neutral before any
			// tinting.
			overallBrightness=1.0f;
			cardsBrightness=1.0f;
			backgroundBrightness=1.0f;
		}

		/** <summary>Fill in the controls</summary> */
		public override void ApplyData(object data=null)
		{
			// On desktop the hide-menu control is a two-item no/yes bool; on phone and tablet the
			// same control is set up below as a three-item sbyte list.
			if(!PlatformDetector.IsPhoneOrTablet())
			{
				HideMenuValue.SetLocalizedItems(2,"Common_NoYesList");
				HideMenuValue.SetValueWithCallback<bool>(game.GetOptions(false).Misc.HideMenuButton,SetHideMenuButton,false);
			}

			// Cache it.
			if(batteryShowType==-1)
			{
				// Only the first call caches the value; later calls keep it even if the option has
				// changed since.
				batteryShowType=game.GetOptions(false).Misc.BatteryShowType;
			}

			if(PlatformDetector.IsPhoneOrTablet())
			{
				// A visible system bar row is hidden and the page is compacted around the gap.
				if(HideSystemBarValue!=null && HideSystemBarValue.IsShown())
				{
					HideSystemBarLabel.Hide();
					HideSystemBarValue.Hide();
					if(PlatformDetector.IsTabletActive() && LayoutResources.IsLandscapeNow())
					{
						// In tablet landscape the menu bar row moves into the status bar row's
						// column: it takes that column's X and width and keeps its own Y.
						Dimension bounds=HideMenuBarLabel.GetBounds();
						bounds.X=HideStatusBarLabel.GetBounds().X;
						bounds.W=HideStatusBarLabel.GetBounds().W;
						HideMenuBarLabel.SetBounds(in bounds);
						bounds=HideMenuValue.GetBounds();
						bounds.X=HideStatusBarValue.GetBounds().X;
						bounds.W=HideStatusBarValue.GetBounds().W;
						HideMenuValue.SetBounds(in bounds);
						// Each null-conditional call is skipped when its control is absent;
						// otherwise it receives the top of the paired menu or status bar control.
						HideTypeLabel?.ApplyScissor(HideMenuBarLabel?.GetTop());
						HideTypeValue?.ApplyScissor(HideMenuValue?.GetTop());
						MenuPosLabel?.ApplyScissor(HideStatusBarLabel?.GetTop());
						MenuPosValue?.ApplyScissor(HideStatusBarValue?.GetTop());
					}
					else
					{
						// shift is the gap from the system bar value to the next linked control,
						// e.g. Y 120 and 160 give 40; every later control in the chain moves up by
						// 40 and the background panel loses 40 of height.
						float shift=HideSystemBarValue.GetNextItemLink().GetBounds().Y-HideSystemBarValue.GetBounds().Y;
						for(Control control=HideSystemBarValue.GetNextItemLink();control!=null;control=control.GetNextItemLink())
						{
							Dimension bounds=control.GetBounds();
							bounds.Y-=shift;
							control.SetBounds(in bounds);
						}

						if(BackgroundPanel!=null)
						{
							Dimension panel=BackgroundPanel.GetBounds();
							panel.H-=shift;
							BackgroundPanel.SetBounds(in panel);
						}
					}
				}

				if(HideMenuValue!=null)
				{
					// Three hide-menu choices are used here; OnHideMenuChanged treats any value
					// above 0 as hidden.
					HideMenuValue.SetCycling(true);
					HideMenuValue.SetLocalizedItems(3,"Display_HideMenu");
					HideMenuValue.SetValueWithCallback<sbyte>(game.GetOptions(false).Misc.HideMenuMobile,SetHideMenuMobile,false);
				}

				if(MenuSizeValue!=null)
				{
					MenuSizeValue.SetCycling(true);
					// Tablets never show a menu size choice, and the stored value is forced to 0
					// so the hidden setting stays at its first choice.
					if(PlatformDetector.IsTabletActive())
					{
						if(MenuSizeLabel!=null)
						{
							MenuSizeLabel.Hide();
						}

						if(MenuSizeValue!=null)
						{
							MenuSizeValue.Hide();
						}
						game.GetOptions(false).Misc.MenuSizeMobile=0;
					}
					else
					{
						MenuSizeValue.SetLocalizedItems(2,"Display_MenuSizeList");
						MenuSizeValue.SetValueWithCallback<sbyte>(game.GetOptions(false).Misc.MenuSizeMobile,SetMenuSizeMobile,false);
					}
				}

				if(HideStatusBarValue!=null)
				{
					HideStatusBarValue.SetLocalizedItems(2,"Common_NoYesList");
					HideStatusBarValue.SetValueWithCallback<bool>(game.GetOptions(false).Misc.HideStatsbarMobile,SetHideStatsbarMobile,false);
				}

				if(HideTypeValue!=null)
				{
					HideTypeValue.SetCycling(true);
					HideTypeValue.SetLocalizedItems(2,"Display_HideTypeList");
					HideTypeValue.SetValueWithCallback<sbyte>(game.GetOptions(false).Misc.HideTypeMobile,SetHideTypeMobile,false);
				}

				if(MenuPosValue!=null)
				{
					MenuPosValue.SetCycling(true);
					// The first entry takes sub-item 1 of "Display_BatteryPosList" (default "Top")
					// and the second takes sub-item 0 (default "Bottom"), so the list order is
					// swapped relative to the source.
					MenuPosValue.SetStrings(2,new string[]{LanguageManager.FetchSubTextOrDefault("Display_BatteryPosList",1,"Top",false)?.GetKey(),LanguageManager.FetchSubTextOrDefault("Display_BatteryPosList",0,"Bottom",false)?.GetKey()});
					MenuPosValue.SetValueWithCallback<sbyte>(game.GetOptions(false).Misc.MenuPosMobile,SetMenuPosMobile,false);
				}

				if(BrightnessControl!=null)
				{
					// All three brightness sliders allow 10 to 100 percent, and ApplyBrightness
					// divides the stored values by 100.
					BrightnessControl.SetRange(10,100,0,0);
					if(PlatformDetector.IsPhoneActive())
					{
						BrightnessControl.SetIntegerDisplay(true,false,false);
					}
					BrightnessControl.SetValueWithCallback<int>(game.GetOptions(false).Misc.OverallBrightnessMobile,SetOverallBrightness,false);
				}

				if(CardsBrightnessControl!=null)
				{
					CardsBrightnessControl.SetRange(10,100,0,0);
					CardsBrightnessControl.SetValueWithCallback<int>(game.GetOptions(false).Misc.CardsBrightnessMobile,SetCardsBrightness,false);
				}

				if(BgBrightnessControl!=null)
				{
					BgBrightnessControl.SetRange(10,100,0,0);
					BgBrightnessControl.SetValueWithCallback<int>(game.GetOptions(false).Misc.BgBrightnessMobile,SetBgBrightness,false);
				}

				if(ShowBatteryToggle!=null)
				{
					// The battery toggle is usable only when the promotions object exists and its
					// state is present; otherwise the option is forced off before the value is
					// bound, so the control shows off.
					if(game.GetPromotions()!=null && game.GetPromotions().GetState().IsPresent)
					{
						ShowBatteryToggle.Enable();
						if(ShowBatteryLabel!=null)
						{
							ShowBatteryLabel.Enable();
						}
					}
					else
					{
						game.GetOptions(false).Misc.ShowBatteryMobile=false;
						ShowBatteryToggle.Disable();
						if(ShowBatteryLabel!=null)
						{
							ShowBatteryLabel.Disable();
						}
					}

					ShowBatteryToggle.SetLocalizedItems(2,"Common_NoYesList");
					ShowBatteryToggle.SetValueWithCallback<bool>(game.GetOptions(false).Misc.ShowBatteryMobile,SetShowBatteryMobile,false);
				}
			}

			// Each list control is set up in this order: cycling, then its localized items, then
			// the bound value with its setter; the remaining controls follow the same pattern.
			if(AlignValue!=null)
			{
				AlignValue.SetCycling(true);
			}

			if(AlignValue!=null)
			{
				AlignValue.SetLocalizedItems(4,"Display_CardAlignList");
			}

			if(AlignValue!=null)
			{
				AlignValue.SetValueWithCallback<sbyte>(game.GetOptions(false).Misc.CardAlign,SetCardAlign,false);
			}

			if(SpacingValue!=null)
			{
				SpacingValue.SetCycling(true);
			}

			if(SpacingValue!=null)
			{
				SpacingValue.SetLocalizedItems(4,"Display_CardSpacingList");
			}

			if(SpacingValue!=null)
			{
				SpacingValue.SetValueWithCallback<sbyte>(game.GetOptions(false).Misc.CardSpacing,SetCardSpacing,false);
			}

			if(DeckNumValue!=null)
			{
				DeckNumValue.SetLocalizedItems(2,"Common_OffOnList");
			}

			if(DeckNumValue!=null)
			{
				DeckNumValue.SetValueWithCallback<bool>(game.GetOptions(false).Misc.ShowDeckNumCards,SetShowDeckNumCards,false);
			}

			if(ShowTimeValue!=null)
			{
				ShowTimeValue.SetLocalizedItems(2,"Common_NoYesList");
			}

			if(ShowTimeValue!=null)
			{
				ShowTimeValue.SetValueWithCallback<bool>(game.GetOptions(false).Misc.ShowTime,SetShowTime,false);
			}

			if(TimeFormatValue!=null)
			{
				TimeFormatValue.SetLocalizedItems(2,"Display_TimeFormatList");
			}

			if(TimeFormatValue!=null)
			{
				TimeFormatValue.SetValueWithCallback<sbyte>(game.GetOptions(false).Misc.ShowTimeFormat,SetShowTimeFormat,false);
			}

			if(ShowScoresValue!=null)
			{
				ShowScoresValue.SetLocalizedItems(2,"Common_NoYesList");
			}

			if(ShowScoresValue!=null)
			{
				ShowScoresValue.SetValueWithCallback<bool>(game.GetOptions(false).Misc.ShowScore,SetShowScore,false);
			}

			if(ShowClockValue!=null)
			{
				ShowClockValue.SetLocalizedItems(2,"Common_NoYesList");
			}

			if(ShowClockValue!=null)
			{
				ShowClockValue.SetValueWithCallback<bool>(game.GetOptions(false).Misc.ShowClock,SetShowClock,false);
			}

			if(!PlatformDetector.IsPhoneOrTablet())
			{
				if(ScoresTimeBlendControl!=null)
				{
					// The blend slider ranges from 0.1 to 1.0 and is stored as a float.
					ScoresTimeBlendControl.SetRange(0.1f,1.0f,0.0f,0.0f);
					ScoresTimeBlendControl.SetValueWithCallback<float>(game.GetOptions(false).Misc.ScoreTimeBlend,SetScoreTimeBlend,false);
				}
				// This control uses a six-item list token with SetValue2, and its setter reads
				// GetSelectedSByte rather than GetChoiceSByte.
				ShowBatteryValue.SetListToken(6,"Display_ShowBatteryList");
				ShowBatteryValue.SetValue2<sbyte>(game.GetOptions(false).Misc.BatteryShowType,SetBatteryShowType,false);

				BatteryPosValue.SetLocalizedItems(4,"Display_BatteryPosList");
				BatteryPosValue.SetValueWithCallback<sbyte>(game.GetOptions(false).Misc.BatteryPos,SetBatteryPos,false);

				// The flash threshold runs from 1 to 95 percent, and the label is refreshed right
				// after binding so it shows the stored value.
				FlashBatteryControl.SetRange(1,95,0,0);
				FlashBatteryControl.SetValueWithCallback<int>(game.GetOptions(false).Misc.BatteryThrobPerc,SetBatteryThrobPerc,false);

				UpdateBatteryThrobLabel();

				BatteryTransControl.SetRange(0,100,0,0);
				BatteryTransControl.SetValueWithCallback<int>(game.GetOptions(false).Misc.BatteryTrans,SetBatteryTrans,false);

				// Without a promotions object the battery controls keep their values but are
				// disabled, and the threshold label is refreshed again.
				if(game.GetPromotions()==null)
				{
					ShowBatteryValue.Disable();
					BatteryPosValue.Disable();
					FlashBatteryControl.Disable();
					UpdateBatteryThrobLabel();
					BatteryTransControl.Disable();
				}
			}

			// After binding, the time format and blend controls are enabled or disabled to match
			// the show-time, score and clock options.
			OnShowTimeChanged();
			CheckMobileLayout();

			if(PlatformDetector.IsPhoneOrTablet())
			{
				// ArrangeMobileRows applies its own further checks, so only phone portrait layouts
				// are rearranged.
				this.ArrangeMobileRows();
			}
		}

		/** <summary>Arrange the mobile controls in rows</summary> */
		private void ArrangeMobileRows()
		{
			// The rows below are laid out only in phone portrait; a desktop, a landscape
			// orientation or a tablet leaves the layout untouched.
			if(!PlatformDetector.IsPhoneOrTablet())
			{
				return;
			}

			if(!LayoutResources.IsPortraitNow())
			{
				return;
			}

			if(PlatformDetector.IsTabletActive())
			{
				return;
			}

			// None of the controls tested from here on has a row in the list below; each one that
			// is visible only logs an error, and the layout still goes ahead.
			if(ScoresTimeBlendControl?.IsShown() ?? false)
			{
				Log2.Error("This function needs to be updated for ScoresTimeBlendHScrollbar.");
			}

			if(ShowBatteryValue?.IsShown() ?? false)
			{
				Log2.Error("This function needs to be updated for ShowBatteryList.");
			}

			if(BatteryPosValue?.IsShown() ?? false)
			{
				Log2.Error("This function needs to be updated for BatteryPosChoice.");
			}

			if(FlashBatteryControl?.IsShown() ?? false)
			{
				Log2.Error("This function needs to be updated for FlashBatteryHScrollbar.");
			}

			if(BatteryTransControl?.IsShown() ?? false)
			{
				Log2.Error("This function needs to be updated for BatteryTransHScrollbar.");
			}

			if(CardsBrightnessControl?.IsShown() ?? false)
			{
				Log2.Error("This function needs to be updated for CardsBrightnessHScrollbar.");
			}

			if(BgBrightnessControl?.IsShown() ?? false)
			{
				Log2.Error("This function needs to be updated for BgBrightnessHScrollbar.");
			}

			List<Window.ButtonRow> rows=new List<Window.ButtonRow>();
			// Rows with no controls are added between the brightness, menu, display and card
			// groups.
			rows.Add(new Window.ButtonRow(BrightnessLabel,BrightnessControl,BrightnessInfoButton));
			rows.Add(new Window.ButtonRow());
			// The system bar row is included only while that control is shown, since ApplyData
			// hides it on mobile when it was visible.
			if(HideSystemBarValue?.IsShown() ?? false)
			{
				rows.Add(new Window.ButtonRow(HideSystemBarLabel,HideSystemBarValue));
			}
			rows.Add(new Window.ButtonRow(HideMenuBarLabel,HideMenuValue));
			rows.Add(new Window.ButtonRow(HideStatusBarLabel,HideStatusBarValue));
			rows.Add(new Window.ButtonRow(HideTypeLabel,HideTypeValue));
			rows.Add(new Window.ButtonRow(MenuSizeLabel,MenuSizeValue));
			rows.Add(new Window.ButtonRow(MenuPosLabel,MenuPosValue));
			rows.Add(new Window.ButtonRow());
			rows.Add(new Window.ButtonRow(ShowTimeLabel,ShowTimeValue));
			rows.Add(new Window.ButtonRow(TimeFormatLabel,TimeFormatValue));
			rows.Add(new Window.ButtonRow(ShowScoresLabel,ShowScoresValue));
			rows.Add(new Window.ButtonRow(ShowClockLabel,ShowClockValue));
			rows.Add(new Window.ButtonRow(ShowBatteryLabel,ShowBatteryToggle));
			rows.Add(new Window.ButtonRow());
			rows.Add(new Window.ButtonRow(AlignTextLabel,AlignValue));
			rows.Add(new Window.ButtonRow(SpacingLabel,SpacingValue));
			rows.Add(new Window.ButtonRow(DeckNumLabel,DeckNumValue));
			// The window is taken from the brightness label; without one an internal error is
			// reported and nothing is laid out.
			Window window=BrightnessLabel.Controller;
			if(window==null)
			{
				Log2.ReportInternalError(null);
				return;
			}

			// The window is maximised before the rows are laid out, so the rows use its full size.
			window.MaximiseWindow();
			window.LayoutButtonRows(rows);
		}

		/** <summary>Update brightness stuff</summary> */
		public void RefreshLayout()
		{
			// No control event exists on this path, so null is passed; ApplyBrightness does not
			// read the event except to pass it into its own retry.
			ApplyBrightness(null);
		}

		/** <summary>Update brightness stuff</summary> */
		private void ApplyBrightness(Control.ControlEvent evt)
		{
			// Only phones and tablets are tinted; on desktop the cached factors stay as they were.
			if(!PlatformDetector.IsPhoneOrTablet())
			{
				return;
			}

			// Update brightness stuff
			if(game.GetUser(false).IsLoaded)
			{
				// Stored percentages become factors, e.g. 80 gives 0.8; until the user is loaded
				// all three are treated as 1.
				overallBrightness=game.GetOptions(false).Misc.OverallBrightnessMobile/100f;
				cardsBrightness=game.GetOptions(false).Misc.CardsBrightnessMobile/100f;
				backgroundBrightness=game.GetOptions(false).Misc.BgBrightnessMobile/100f;
			}
			else
			{
				overallBrightness=1f;
				cardsBrightness=1f;
				backgroundBrightness=1f;
			}

			// Recover from bad settings
			if(overallBrightness<0.1f || cardsBrightness<0.1f || backgroundBrightness<0.1f)
			{
				// Any factor below 0.1 logs the three values, resets all three settings to 100 and
				// runs again; the retry then reads factors of 1.0 and passes this check.
				Log2.Error("Brightnesses: "+overallBrightness+" "+cardsBrightness+" "+backgroundBrightness);
				game.GetOptions(false).Misc.OverallBrightnessMobile=100;
				game.GetOptions(false).Misc.CardsBrightnessMobile=100;
				game.GetOptions(false).Misc.BgBrightnessMobile=100;
				ApplyBrightness(evt);
				return;
			}

			// Grayscale brightness
			float grey=overallBrightness;

			// Background colour brightness
			float background=overallBrightness*backgroundBrightness;

			// Cards brightness
			float cards=overallBrightness*cardsBrightness;

			// Adjust colours
			if(game.GetTrackerPanel()!=null && game.GetTrackerPanel().mobileTexture!=null)
			{
				// With overall 0.8, background 1.0 and cards 0.5, the board tint is 0.8, the card
				// textures are tinted 0.4, and the effects, highlight and frame are tinted 0.8.
				game.GetTrackerPanel().mobileTexture.SetTintRgba(background,background,background,1f);
			}
			// The stock space, card atlas and card back all use the cards tint; the tracker
			// texture and effect renderer are null-checked first, the others are not.
			game.GetCardLoader().StockSpace.SetTintRgba(cards,cards,cards,1f);
			if(game.GetSoundManager().effectRenderer!=null)
			{
				game.GetSoundManager().effectRenderer.SetTintRgba(grey,grey,grey,1f);
			}
			game.GetCards().AtlasTexture.SetTintRgba(cards,cards,cards,1f);
			game.GetCards().Highlight.SetTintRgba(grey,grey,grey,1f);
			game.GetCards().BackCard.SetTintRgba(cards,cards,cards,1f);
			game.GetCards().Frame.SetTintRgba(grey,grey,grey,1f);
		}

		/** <summary>Do OnChange processing</summary> */
		public override bool Dispatch(Control op,Control.ControlEvent pp)
		{
			// Hide Menu setting changed
			if(op==HideMenuValue)
			{
				OnHideMenuChanged();
			}

			// Brightness info button
			else if(op==BrightnessInfoButton)
			{
				ShowBrightnessMessage();
			}

			// Hide system bar changed
			else if(op==HideSystemBarValue)
			{
				// The hide-title-bar choice is passed straight through as a bool to be stored.
				GetController(HideSystemBarValue.GetBool());
			}

			// Hide status bar changed
			else if(op==HideStatusBarValue)
			{
				OnStatsbarChanged();
			}

			// Card alignment changed
			else if(op==AlignValue)
			{
				OnCardAlignChanged();
			}

			// Card spacing changed
			else if(op==SpacingValue)
			{
				OnCardSpacingChanged();
			}

			// Show Time changed
			else if(op==ShowTimeValue)
			{
				OnShowTimeChanged();
			}

			// Show Time format changed
			else if(op==TimeFormatValue)
			{
				// A time format change restarts the time tracker so the new format is drawn at
				// once.
				OnBatteryShowTypeChanged();
			}

			// Show Score changed
			else if(op==ShowScoresValue)
			{
				UpdateScoreVisibility();
			}

			// Show Clock changed
			else if(op==ShowClockValue)
			{
				// A clock change only recomputes whether the blend controls are enabled.
				OnShowScoreChanged();
			}

			// Show Battery changed
			else if(op==ShowBatteryValue)
			{
				// The event is passed along, but LayoutBattery does not read it.
				LayoutBattery(pp,false);
			}

			// Battery Position changed
			else if(op==BatteryPosValue)
			{
				OnBatteryPosChanged();
			}

			// Battery Throb Percentage changed
			else if(op==FlashBatteryControl)
			{
				UpdateBatteryThrobLabel();
			}

			// Battery transparency changed
			else if(op==BatteryTransControl)
			{
				OnBatteryTransChanged();
			}

			// Menu button
			else if(op.GetWindow()!=null && op==op.GetWindow().GetHideButton())
			{
				OnOpenMenu();
			}

			// Hide type changed
			else if(op==HideTypeValue)
			{
				// Hide type and hide menu changes both re-lay out the HUD through the pause menu.
				game.GetPauseMenu().LayoutHud();
			}

			// Overall dimming scrollbar changed
			else if(op==BrightnessControl)
			{
				// All three brightness sliders re-run the same full tint, since each tint value
				// depends on the overall factor.
				ApplyBrightness(pp);
			}

			// Cards dimming scrollbar changed
			else if(op==CardsBrightnessControl)
			{
				ApplyBrightness(pp);
			}

			// Background dimming scrollbar changed
			else if(op==BgBrightnessControl)
			{
				ApplyBrightness(pp);
			}

			// Hide Menu Bar size changed
			else if(PlatformDetector.IsPhoneActive() && op==MenuSizeValue)
			{
				// The menu size choice is handled only on phones; on tablets it is hidden and
				// fixed at 0.
				game.GetPauseMenu().ReapplyLayout();
			}

			// Hide Menu Bar position changed
			else if(PlatformDetector.IsPhoneOrTablet() && op==MenuPosValue)
			{
				game.GetPauseMenu().ReapplyLayout();
			}

			// Not processed.
			else
			{
				// Unmatched controls return false so the event is left to other handlers.
				return false;
			}
			return true;
		}

		/** <summary>Check the mobile layout</summary> */
		public void CheckMobileLayout()
		{
			PlatformDetector.IsPhoneOrTablet();
		}

		/** <summary>Mobile brightness message</summary> */
		public void ShowBrightnessMessage()
		{
			Screen.ShowMessage(LanguageManager.FetchText("Display_BrightnessMsgMobile"));
		}

		/** <summary>Store the hide title bar setting and tell about the restart</summary> */
		public void GetController(bool wo)
		{
			// Without modules or their settings, the problem is reported and nothing is stored.
			if(game.GetModules()==null || game.GetModules().Settings==null)
			{
				Log2.ReportNotSetup(null);
				return;
			}

			// The value is stored before the throttle check, so every change is kept even when no
			// message is shown.
			game.GetModules().Settings.Resolution.HideTitleBarMobile=wo;

			// The restart message appears at most once every 10 seconds; the MinValue start lets
			// the first one through.
			if(System.DateTime.Now<nextRestartMessage)
			{
				return;
			}

			nextRestartMessage=System.DateTime.Now.AddSeconds(10);
			Screen.ShowMessage(LanguageManager.FetchText("Display_SettingsAfterRestartMsgMobile"));
		}

		/** <summary>Update stuff after hide menu changed</summary> */
		public void OnHideMenuChanged()
		{
			game.GetPauseMenu().LayoutHud();
			// The double-tap hint appears once per instance, and only on phone or tablet when the
			// hide-menu value is above 0.
			if(PlatformDetector.IsPhoneOrTablet() && game.GetOptions(false).Misc.HideMenuMobile>0 && !menuHintShown)
			{
				Screen.ShowMessage("During play if the menu is hidden, double tap an empty area to show it.");
				menuHintShown=true;
			}
			CheckMobileLayout();
		}

		/** <summary>Update stuff after hide status bar changed</summary> */
		public void OnStatsbarChanged()
		{
			// Do nothing.
		}

		/** <summary>Update stuff after card alignment changes</summary> */
		public void OnCardAlignChanged()
		{
			game.GetGameRules().ApplyCardAlignment();
		}

		/** <summary>Update stuff after card spacing changes</summary> */
		public void OnCardSpacingChanged()
		{
			game.GetGameRules().ReapplyLayout(false);
		}

		/** <summary>Update time controls after setting changed</summary> */
		public void OnShowTimeChanged()
		{
			UpdateScoreVisibility();
			if(TimeFormatLabel!=null)
			{
				// The time format label and control follow the show-time option, which the setter
				// has already stored.
				TimeFormatLabel.SetEnabled(game.GetOptions(false).Misc.ShowTime);
			}
			if(TimeFormatValue!=null)
			{
				TimeFormatValue.SetEnabled(game.GetOptions(false).Misc.ShowTime);
			}
		}

		/** <summary>Update time display after format changed</summary> */
		public void OnBatteryShowTypeChanged()
		{
			// The tracker is resumed, its time is refreshed with true, and it is paused again with
			// true, so it ends paused.
			game.GetTimeTracker().Resume();
			game.GetTimeTracker().RefreshTime(true);
			game.GetTimeTracker().Pause(true);
		}

		/** <summary>Enable the blend controls when anything is shown</summary> */
		public void UpdateScoreVisibility()
		{
			bool wo=false;
			// The blend controls are enabled when any of time, score or clock is shown, and
			// disabled only when all three are off.
			if(game.GetOptions(false).Misc.ShowTime || game.GetOptions(false).Misc.ShowScore || game.GetOptions(false).Misc.ShowClock)
			{
				wo=true;
			}

			if(ScoresTimeBlendLabel!=null)
			{
				ScoresTimeBlendLabel.SetEnabled(wo);
			}
			if(ScoresTimeBlendControl!=null)
			{
				ScoresTimeBlendControl.SetEnabled(wo);
			}
		}

		/** <summary>Update stuff after clock setting changed</summary> */
		public void OnShowScoreChanged()
		{
			UpdateScoreVisibility();
		}

		/** <summary>Show battery after setting changed</summary> */
		public void LayoutBattery(Control.ControlEvent op,bool pp)
		{
			BatteryIndicator battery=game.GetPromotions();
			if(battery!=null)
			{
				// Position 0 draws horizontally at (300,463), 1 horizontally at (300,2), 2
				// vertically at x=4, and any other value vertically at x=622.
				if(game.GetOptions(false).Misc.BatteryPos==0)
				{
					battery.ConfigureArea(true,new Dimension(300,463,40,14));
				}
				else if(game.GetOptions(false).Misc.BatteryPos==1)
				{
					battery.ConfigureArea(true,new Dimension(300,2,40,14));
				}
				else if(game.GetOptions(false).Misc.BatteryPos==2)
				{
					battery.ConfigureArea(false,new Dimension(4,220,14,40));
				}
				else
				{
					battery.ConfigureArea(false,new Dimension(622,220,14,40));
				}
				// Transparency is stored as a percentage, e.g. 75 gives an alpha of 0.75; the
				// cursor handler's battery timer is reset afterwards even when no battery
				// indicator exists.
				battery.SetAlpha(game.GetOptions(false).Misc.BatteryTrans/100f);
			}

			// Inform
			game.GetCursorHandler().ResetBatteryTimer();
		}

		/** <summary>Update stuff after Battery Position setting changed</summary> */
		public void OnBatteryPosChanged()
		{
			LayoutBattery(null,false);
		}

		/** <summary>Update after flash battery percentage change</summary> */
		public void UpdateBatteryThrobLabel()
		{
			if(FlashBatteryControl!=null)
			{
				// The slider label shows the stored percentage followed by " %", e.g. 20 becomes
				// "20 %".
				FlashBatteryControl.SetTextNoLookup(game.GetOptions(false).Misc.BatteryThrobPerc+" %");
			}
		}

		/** <summary>Update stuff after battery transparency setting changed</summary> */
		public void OnBatteryTransChanged()
		{
			LayoutBattery(null,false);
		}

		/** <summary>Default flag</summary> */
		public void GetDefaultFlag(bool wo,out bool xo)
		{
			// The output is always true, and the bool argument is not read.
			xo=true;
		}

		/** <summary>Open the menu</summary> */
		public void OnOpenMenu()
		{
			// Same effect as the main screen's hide button while a game is in play: the flow is
			// reset and help is closed.
			game.GetScreens(false).ResetFlow().CloseHelp();
		}

		/** <summary>Play settings change</summary> */
		private void SetHideMenuButton(Control op)
		{
			// Each setter only copies the control's value into its Misc field: toggles through
			// GetBool, lists through GetChoiceSByte, sliders through GetIntValue or GetFloatValue.
			// The visible effect comes from the matching Dispatch branch.
			game.GetOptions(false).Misc.HideMenuButton=op.GetBool();
		}

		/** <summary>Play settings change</summary> */
		private void SetHideMenuMobile(Control op)
		{
			game.GetOptions(false).Misc.HideMenuMobile=op.GetChoiceSByte();
		}

		/** <summary>Play settings change</summary> */
		private void SetMenuSizeMobile(Control op)
		{
			game.GetOptions(false).Misc.MenuSizeMobile=op.GetChoiceSByte();
		}

		/** <summary>Play settings change</summary> */
		private void SetHideStatsbarMobile(Control op)
		{
			game.GetOptions(false).Misc.HideStatsbarMobile=op.GetBool();
		}

		/** <summary>Play settings change</summary> */
		private void SetHideTypeMobile(Control op)
		{
			game.GetOptions(false).Misc.HideTypeMobile=op.GetChoiceSByte();
		}

		/** <summary>Play settings change</summary> */
		private void SetMenuPosMobile(Control op)
		{
			game.GetOptions(false).Misc.MenuPosMobile=op.GetChoiceSByte();
		}

		/** <summary>Play settings change</summary> */
		private void SetOverallBrightness(Slider vo)
		{
			game.GetOptions(false).Misc.OverallBrightnessMobile=vo.GetIntValue();
		}

		/** <summary>Play settings change</summary> */
		private void SetCardsBrightness(Slider vo)
		{
			game.GetOptions(false).Misc.CardsBrightnessMobile=vo.GetIntValue();
		}

		/** <summary>Play settings change</summary> */
		private void SetBgBrightness(Slider vo)
		{
			game.GetOptions(false).Misc.BgBrightnessMobile=vo.GetIntValue();
		}

		/** <summary>Play settings change</summary> */
		private void SetShowBatteryMobile(Control op)
		{
			game.GetOptions(false).Misc.ShowBatteryMobile=op.GetBool();
		}

		/** <summary>Play settings change</summary> */
		private void SetCardAlign(Control op)
		{
			game.GetOptions(false).Misc.CardAlign=op.GetChoiceSByte();
		}

		/** <summary>Play settings change</summary> */
		private void SetCardSpacing(Control op)
		{
			game.GetOptions(false).Misc.CardSpacing=op.GetChoiceSByte();
		}

		/** <summary>Play settings change</summary> */
		private void SetShowDeckNumCards(Control op)
		{
			game.GetOptions(false).Misc.ShowDeckNumCards=op.GetBool();
		}

		/** <summary>Play settings change</summary> */
		private void SetShowTime(Control op)
		{
			game.GetOptions(false).Misc.ShowTime=op.GetBool();
		}

		/** <summary>Play settings change</summary> */
		private void SetShowTimeFormat(Control op)
		{
			game.GetOptions(false).Misc.ShowTimeFormat=op.GetChoiceSByte();
		}

		/** <summary>Play settings change</summary> */
		private void SetShowScore(Control op)
		{
			game.GetOptions(false).Misc.ShowScore=op.GetBool();
		}

		/** <summary>Play settings change</summary> */
		private void SetShowClock(Control op)
		{
			game.GetOptions(false).Misc.ShowClock=op.GetBool();
		}

		/** <summary>Play settings change</summary> */
		private void SetScoreTimeBlend(Slider vo)
		{
			game.GetOptions(false).Misc.ScoreTimeBlend=vo.GetFloatValue();
		}

		/** <summary>Play settings change</summary> */
		private void SetBatteryShowType(Control op)
		{
			// This setter reads GetSelectedSByte because its control was bound with SetListToken
			// and SetValue2.
			game.GetOptions(false).Misc.BatteryShowType=op.GetSelectedSByte();
		}

		/** <summary>Play settings change</summary> */
		private void SetBatteryPos(Control op)
		{
			game.GetOptions(false).Misc.BatteryPos=op.GetChoiceSByte();
		}

		/** <summary>Play settings change</summary> */
		private void SetBatteryThrobPerc(Slider vo)
		{
			game.GetOptions(false).Misc.BatteryThrobPerc=vo.GetIntValue();
		}

		/** <summary>Play settings change</summary> */
		private void SetBatteryTrans(Slider vo)
		{
			game.GetOptions(false).Misc.BatteryTrans=vo.GetIntValue();
		}
	}
}
