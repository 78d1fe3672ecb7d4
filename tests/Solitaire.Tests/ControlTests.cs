using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using App;
using App.Friends;
using Core;
using Engine;
using Xunit;
using HsvColourPicker = DeckGenerator.HsvColourPicker;
using Slider = DeckGenerator.Slider;
using TableView = DeckGenerator.TableView;

namespace Solitaire.Tests
{
	/// <summary>
	/// Controls as the screens use them: the options, lighting and videos screens
	/// built by the program, with clicks, keys and the wheel sent through its own input handlers.
	/// </summary>
	[Collection("Game")]
	public class ControlTests
	{
		readonly GameHost host;

		public ControlTests(GameHost host) { this.host = host; }

		MainMenuScreen2 Menus => (MainMenuScreen2)host.Session.GetScreens(false);
		MessageWindowManager Windows => host.Session.GetWindows(false);
		bool PopupOn() => host.Run(() => Windows.IsPopupOn());

		// The window's mouse handlers (as GameHost.Click uses them), at a point in the coordinates of
		// GetScreenBounds.
		void Mouse(string handler, params object[] args)
		{
			host.Run(() => typeof(AppGame).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host.Launcher, args));
		}

		Microsoft.Xna.Framework.Vector2 Scale() => host.Run(() => host.Launcher.ViewportManager.inverseScale);

		void PointAt(float x, float y)
		{
			Microsoft.Xna.Framework.Vector2 s = Scale();
			Mouse("OnMouseMove", x / s.X, y / s.Y);
			host.Frames(2);
		}

		void ClickAt(float x, float y)
		{
			Microsoft.Xna.Framework.Vector2 s = Scale();
			PointAt(x, y);
			Mouse("OnMouseButton", (byte)0, true, x / s.X, y / s.Y);
			host.Frames(1);
			Mouse("OnMouseButton", (byte)0, false, x / s.X, y / s.Y);
			host.Frames(2);
		}

		// A click in the middle of one entry of a choice control.
		void ClickPart(Control choice, int part)
		{
			float x = 0, w = 0;
			Dimension b = host.Run(() => { choice.GetPartBounds(part, out x, out w); return choice.GetScreenBounds(); });
			ClickAt(x + w / 2, b.Y + b.H / 2);
		}

		// The options page opened as the main menu opens it, on the sub-screen chosen with a click on
		// its type list (GENo, DISo, SNDo, STRo, CAMo, LIGo, ...).
		Screens.OptionsScreen2 OpenOptions(int type)
		{
			host.AtMain();
			host.Run(() => Windows.OpenScreen(OptionsMenu.OptionsKey, null));
			host.Frames(2);
			Assert.Equal(OptionsMenu.OptionsKey, host.CurrentScreen());
			Screens.OptionsScreen2 page = host.Run(() => Menus.GetOptionsMenu().GetOptionsPage(false));
			if (host.Run(() => page.TypeButton.GetSelection()) != type)
				ClickPart(page.TypeButton, type);
			Assert.Equal(type, host.Run(() => page.TypeButton.GetSelection()));
			return page;
		}

		// Back to the main menu by the windows' own back.
		void CloseOptions(Screens.OptionsScreen2 page)
		{
			host.Run(() => Windows.GoBack());
			host.Frames(2);
			Assert.Equal(MainMenuScreen2.MainScreen, host.CurrentScreen());
		}

		// The sub-screen the page keeps in the modules' options (GameSession2.GetModuleOptions is internal).
		ScreenId SubScreen() => host.Run(() => ((SplashScreen2.Options)typeof(Hud.GameSession2).GetMethod("GetModuleOptions", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host.Session, null)).OptionsSubScreenId);

		[Fact]
		public void ClickOnAnEnabledControlReachesItsHandler_ADisabledOrHiddenOneDoesNot()
		{
			Screens.OptionsScreen2 page = OpenOptions(0);
			Control info = host.Run(() => Menus.OptionsPanel.UndoInfo);
			try
			{
				// The undo level's "?" opens its message through OptionsScreen.Dispatch.
				host.Click(info);
				Assert.True(PopupOn());
				host.Click(host.Run(() => Windows.GetFirstPopupButton()));
				host.Frames(2);
				Assert.False(PopupOn());

				host.Run(() => info.SetEnabled(false));
				host.Click(info);
				Assert.False(PopupOn());

				host.Run(() => { info.SetEnabled(true); info.SetVisible(false); });
				host.Click(info);
				Assert.False(PopupOn());

				// A text field being edited lets the next click through: OK on a name prompt (opened
				// with AskText, as the screens open theirs) takes the typed text with no Enter.
				StringHolder name = new StringHolder("");
				MessageWindowManager.PopupResult answer = MessageWindowManager.PopupResult.None;
				host.Run(() => Windows.AskText(null, "Name:", name, r => answer = r, null, null, null, null));
				host.Key(VirtualKey.KeyA);
				host.Key(VirtualKey.KeyB);
				host.Click(host.Run(() => Windows.GetFirstPopupButton()));
				Assert.False(PopupOn());
				Assert.Equal(MessageWindowManager.PopupResult.Confirmed, answer);
				Assert.Equal("ab", host.Run(() => name.GetValue()), ignoreCase: true);
			}
			finally
			{
				host.Run(() => { info.SetEnabled(true); info.SetVisible(true); Windows.EndPopup(); });
			}
			CloseOptions(page);
		}

		// A click right of the text typed in a name prompt puts the caret after its last letter, so the
		// next letter typed goes at the end.
		[Fact]
		public void ClickRightOfTypedTextPutsTheCaretAtItsEnd()
		{
			host.AtMain();
			StringHolder name = new StringHolder("");
			host.Run(() => Windows.AskText(null, "Name:", name, r => { }, null, null, null, null));
			try
			{
				host.Key(VirtualKey.KeyA);
				host.Key(VirtualKey.KeyB);
				Control field = host.Run(() => Windows.GetPopupWindow().GetFirstGroup().Buttons.First(c => c.Kind == Control.ControlKind.Field));
				Dimension b = host.Run(() => field.GetScreenBounds());
				ClickAt(b.X + b.W - 4, b.Y + b.H / 2);
				host.Key(VirtualKey.KeyC);
				host.Click(host.Run(() => Windows.GetFirstPopupButton()));
				Assert.Equal("abc", host.Run(() => name.GetValue()), ignoreCase: true);
			}
			finally
			{
				host.Run(() => { if (Windows.IsPopupOn()) Windows.EndPopup(); });
				host.Frames(2);
			}
			host.AtMain();
		}

		[Fact]
		public void ChoiceSelectionMovesWithClicksAndKeysAndReportsItsIndex()
		{
			Screens.OptionsScreen2 page = OpenOptions(0);
			Control types = page.TypeButton;

			// A click on entry 2 selects it, and the page opens the sub-screen of that index.
			ClickPart(types, 2);
			Assert.Equal(2, host.Run(() => types.GetSelection()));
			Assert.Equal(MainMenuScreen2.SoundsOptionsScreen, SubScreen());
			Assert.True(host.Run(() => Menus.SoundsPanel.CardSoundsVolume?.IsShown() ?? false));

			// Moving the pointer away leaves the choice as it is.
			Dimension b = host.Run(() => types.GetScreenBounds());
			PointAt(b.X + b.W * 0.8f, b.Y + b.H * 4);
			Assert.Equal(2, host.Run(() => types.GetSelection()));

			// Keys step it while it has the pointer, and stop at the first entry.
			PointAt(b.X + 5, b.Y + b.H / 2);
			host.Key(VirtualKey.ArrowLeft);
			Assert.Equal(1, host.Run(() => types.GetSelection()));
			Assert.Equal(MainMenuScreen2.DisplayOptionsScreen, SubScreen());
			host.Key(VirtualKey.ArrowLeft);
			host.Key(VirtualKey.ArrowLeft);
			Assert.Equal(0, host.Run(() => types.GetSelection()));
			Assert.Equal(MainMenuScreen2.GeneralOptionsScreen, SubScreen());
			CloseOptions(page);
		}

		[Fact]
		public void BoundValueChangesWithItsControl()
		{
			Screens.OptionsScreen2 page = OpenOptions(0);
			Control undo = host.Run(() => Menus.OptionsPanel.UndoValue);
			sbyte before = host.Run(() => host.Session.GetOptions(false).Misc.UndoLevel);
			try
			{
				ClickPart(undo, 0);
				Assert.Equal(0, host.Run(() => undo.GetSelection()));
				Assert.Equal(0, host.Run(() => host.Session.GetOptions(false).Misc.UndoLevel));
				ClickPart(undo, 1);
				Assert.Equal(1, host.Run(() => host.Session.GetOptions(false).Misc.UndoLevel));

				// Built again, the page shows the stored value.
				host.Run(() => { host.Session.GetOptions(false).Misc.UndoLevel = 2; Menus.OptionsPanel.ApplyData(null); });
				Assert.Equal(2, host.Run(() => undo.GetSelection()));
			}
			finally
			{
				host.Run(() => host.Session.GetOptions(false).Misc.UndoLevel = before);
			}
			CloseOptions(page);
		}

		[Fact]
		public void SliderMovesWithInputWithinItsBoundsAndReachesItsSource()
		{
			Screens.OptionsScreen2 page = OpenOptions(2);
			Slider slider = host.Run(() => Menus.SoundsPanel.CardSoundsVolume);
			float before = host.Run(() => host.Session.GetOptions(false).Sounds.CardSoundsVol);
			float Value() => host.Run(() => slider.GetFloatValue());
			float Source() => host.Run(() => host.Session.GetOptions(false).Sounds.CardSoundsVol);
			try
			{
				host.Run(() => slider.SetValue(0.5f, true));
				Assert.Equal(0.5f, Source(), 3);

				// A click on the track left of the thumb moves it a page (a tenth of 0..1) down.
				Dimension b = host.Run(() => slider.GetScreenBounds());
				ClickAt(b.X + b.W * 0.2f, b.Y + b.H / 2);
				Assert.Equal(0.4f, Value(), 3);
				Assert.Equal(0.4f, Source(), 3);

				// A press on the thumb drags it with the pointer until the release.
				float thumb = host.Run(() => (float)typeof(Slider).GetMethod("GetThumbLeft", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(slider, null)) + 2;
				PointAt(thumb, b.Y + b.H / 2);
				Assert.True(host.Run(() => slider.IsMouseOverThumb()));
				Microsoft.Xna.Framework.Vector2 s = Scale();
				Mouse("OnMouseButton", (byte)0, true, thumb / s.X, (b.Y + b.H / 2) / s.Y);
				host.Frames(1);
				PointAt(thumb + b.W * 0.3f, b.Y + b.H / 2);
				Mouse("OnMouseButton", (byte)0, false, (thumb + b.W * 0.3f) / s.X, (b.Y + b.H / 2) / s.Y);
				host.Frames(2);
				Assert.True(Value() > 0.55f, "value " + Value());
				Assert.Equal(Value(), Source(), 3);

				// The page keys stop at the ends of the range.
				for (int i = 0; i < 12; i++)
					host.Key(VirtualKey.ArrowLeft);
				Assert.Equal(0f, Value(), 3);
				Assert.Equal(0f, Source(), 3);
				for (int i = 0; i < 12; i++)
					host.Key(VirtualKey.ArrowRight);
				Assert.Equal(1f, Value(), 3);
				Assert.Equal(1f, Source(), 3);
			}
			finally
			{
				host.Run(() => slider.SetValue(before, true));
			}
			CloseOptions(page);
		}

		// A whole number bound with a scale shows as the number times the scale; what a slider or a
		// scroll bar stores back is its value divided by the scale, so the number stays put.
		[Fact]
		public void SliderAndScrollBarBoundToAScaledIntegerStoreItUnscaled()
		{
			IntHolder sliderHolder = new IntHolder(3), barHolder = new IntHolder(3);
			Slider slider = host.Run(() => new Slider(Windows, "ScaledInt", null, "MWIN_TEXBUT_NONE", null, 0, 0, 100, 20));
			DeckGenerator.ScrollBar bar = host.Run(() => new DeckGenerator.ScrollBar(Windows, "ScaledInt", null, "MWIN_TEXBUT_NONE", null, 0, 0, 100, 20));
			host.Run(() => { slider.SetRange(0, 100); slider.Bind(sliderHolder, 10, false); bar.SetRange(0, 100); bar.SetValueFromHolder(barHolder, 10, false); });
			Assert.Equal((30, 30), host.Run(() => (slider.GetIntValue(), bar.GetIntValue())));
			Assert.Equal((3, 3), (sliderHolder.GetValue(), barHolder.GetValue()));
			host.Run(() => { slider.SetValue(50, false); bar.SetValue(50, false); });
			Assert.Equal((5, 5), (sliderHolder.GetValue(), barHolder.GetValue()));
		}

		// A graph reset after it was scaled takes a new series as a new graph does.
		[Fact]
		public void GraphResetAfterAScaleTakesANewSeries()
		{
			Assert.Equal(0, host.Run(() =>
			{
				var graph = new DeckGenerator.GraphControl(Windows, "Graph", null, "", 0, 0, 200, 100);
				graph.SetScale(0, 100, 5, 0, 100);
				graph.Reset();
				graph.AddSeries();
				return graph.GetMarkCount();
			}));
		}

		// A point series with uneven x gaps keeps the value of each point.
		[Fact]
		public void GraphKeepsEveryPointOfAnUnevenSeries()
		{
			Assert.Equal(new decimal[] { 10, 20, 30 }, GraphValues(0, 2, 3));
			Assert.Equal(new decimal[] { 10, 20, 30, 40, 50 }, GraphValues(0, 1, 2, 3, 5));
		}

		// The vertical labels of a graph start at or below its lowest value and reach its highest.
		[Fact]
		public void GraphLabelsSpanANegativeRange()
		{
			string[] labels = GraphLabels(-13, 47);
			Assert.Equal("-20", labels[0]);
			Assert.Contains("40", labels);
			Assert.Contains("5", GraphLabels(-5, 5));
		}

		string[] GraphLabels(decimal min, decimal max) => host.Run(() =>
		{
			var graph = new DeckGenerator.GraphControl(Windows, "Graph", null, "", 0, 0, 200, 100);
			graph.SetVertAxis(new DeckGenerator.GraphControl.AxisOptions { showLabels = true });
			graph.SetScale(0, 10, 5, min, max);
			var labels = (Array)typeof(DeckGenerator.GraphControl).GetField("vertLabels", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(graph);
			return labels.Cast<object>().Select(l => l.ToString().Split(':')[0]).ToArray();
		});

		// The values a new graph holds after one point per x (y = 10, 20, ...) is added.
		decimal[] GraphValues(params int[] xs) => host.Run(() =>
		{
			var graph = new DeckGenerator.GraphControl(Windows, "Graph", null, "", 0, 0, 200, 100);
			graph.AddSeries();
			for (int i = 0; i < xs.Length; i++)
				graph.AddPoint(0, xs[i], 10 * (i + 1), i == xs.Length - 1);
			return graph.AllSeries[0].PointValues.Where(v => v.Value.HasValue).Select(v => v.Value.Value).ToArray();
		});

		// Ctrl+A in a text box with selection on selects every line.
		[Fact]
		public void CtrlAInATextBoxSelectsEveryLine()
		{
			var box = host.Run(() => new DeckGenerator.MultiLineTextBox(Windows, "Lines", null, "MWIN_TEXBUT_NONE", 0, 0, 200, 100));
			// Set and hovered, as the window asks of a control it sends a key to.
			host.Run(() => { box.SetText("one\ntwo\nthree"); typeof(Control).GetMethod("Press", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, null); });
			Mouse("OnKey", Microsoft.Xna.Framework.Input.Keys.LeftControl, true, false);
			try { host.Run(() => typeof(DeckGenerator.MultiLineTextBox).GetMethod("HandleCommand", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { VirtualKey.KeyA })); }
			finally { Mouse("OnKey", Microsoft.Xna.Framework.Input.Keys.LeftControl, false, false); }
			Assert.Equal(new[] { "one", "two", "three" }, host.Run(() => box.GetSelectedLines()));
		}

		// A text box scrolled across keeps that place when it is scrolled down.
		[Fact]
		public void TextBoxKeepsItsHorizontalScrollWhenScrolledDown()
		{
			var F = BindingFlags.NonPublic | BindingFlags.Instance;
			Assert.Equal(5f, host.Run(() =>
			{
				var box = new DeckGenerator.MultiLineTextBox(Windows, "Lines", null, "MWIN_TEXBUT_NONE", 0, 0, 200, 100);
				box.SetText(string.Join("\n", Enumerable.Range(0, 20).Select(i => new string('x', 80))));
				((Slider)typeof(DeckGenerator.MultiLineTextBox).GetField("horizontalBar", F).GetValue(box)).SetValue(5, false);
				box.ScrollToLine(3);
				return ((FloatHolder)typeof(DeckGenerator.MultiLineTextBox).GetField("horizontalScroll", F).GetValue(box)).GetValue();
			}));
		}

		[Fact]
		public void TableScrollsAndSelectsARow()
		{
			host.AtMain();
			host.Run(() => Windows.OpenScreen(MainMenuScreen2.VideosScreen, null));
			host.Frames(2);
			TableView table = host.Run(() => Menus.VideoPanel.VideosButton);
			try
			{
				// Rows filled the way the videos screen fills its list.
				host.Run(() =>
				{
					table.SetColumnCount(1);
					for (int i = 0; i < 40; i++)
					{
						table.AddRow();
						table.SetCellText(i, 0, "Video " + i);
					}
					table.UpdateLayout();
				});
				host.Frames(1);
				Assert.Equal(40, host.Run(() => table.GetRowCount()));
				Assert.Equal(0, host.Run(() => table.GetFirstVisibleRow()));
				Assert.True(host.Run(() => table.GetVisibleRowCount()) < 40);

				// The wheel over the table scrolls it down.
				Dimension b = host.Run(() => table.GetScreenBounds());
				PointAt(b.X + b.W / 2, b.Y + b.H / 2);
				Mouse("OnMouseWheel", 0f, -360f);
				host.Frames(2);
				int first = host.Run(() => table.GetFirstVisibleRow());
				Assert.True(first > 0, "first visible row " + first);

				// A click on the third row shown selects that row.
				Dimension row = host.Run(() => { table.GetCellBounds(2, 0, out Dimension d); return d; });
				ClickAt(row.X + row.W / 2, row.Y + row.H / 2);
				Assert.Equal(first + 2, host.Run(() => table.GetFirstSelectedRow()));

				// Scrolled to the end, a click on the thumb with no move ends its drag: a later move of the
				// pointer over the rows with no button held leaves them where they were.
				DeckGenerator.ScrollBar bar = host.Run(() => (DeckGenerator.ScrollBar)typeof(TableView).GetField("scrollBar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(table));
				Dimension sb = host.Run(() => bar.GetScreenBounds());
				PointAt(sb.X + sb.W / 2, sb.Y + sb.H / 2);
				Mouse("OnMouseWheel", 0f, -120f * 40);
				host.Frames(2);
				int last = host.Run(() => table.GetFirstVisibleRow());
				Assert.Equal(40 - host.Run(() => table.GetVisibleRowCount()), last);
				float thumb = host.Run(() => (float)typeof(DeckGenerator.ScrollBar).GetMethod("GetThumbPosition", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bar, null)) + 2;
				ClickAt(sb.X + sb.W / 2, thumb);
				PointAt(b.X + b.W / 2, b.Y + b.H * 0.3f);
				Assert.Equal(last, host.Run(() => table.GetFirstVisibleRow()));
			}
			finally
			{
				host.Run(() => table.ClearRows());
			}
			host.Run(() => Menus.VideoPanel.CloseVideos());
			host.Frames(2);
			Assert.Equal(MainMenuScreen2.MainScreen, host.CurrentScreen());
		}

		[Fact]
		public void TableWithoutAHeadingKeepsNoStripForIt()
		{
			host.AtMain();
			host.Run(() => Windows.OpenScreen(MainMenuScreen2.VideosScreen, null));
			host.Frames(2);
			TableView table = host.Run(() => Menus.VideoPanel.VideosButton);
			// A table as it is built, heading off, with a few rows: the rows area has the same
			// padding above it as below it.
			float[] gaps = host.Run(() =>
			{
				table.ResetState();
				table.SetColumnCount(1);
				for (int i = 0; i < 3; i++)
				{
					table.AddRow();
					table.SetCellText(i, 0, "Video " + i);
				}
				table.UpdateLayout();
				Dimension rows = table.GetContentBounds();
				return new[] { rows.Y - table.Bounds2.Y, table.Bounds2.Y + table.Bounds2.H - (rows.Y + rows.H) };
			});
			Assert.Equal(gaps[1], gaps[0], 3);
			host.Run(() => Menus.VideoPanel.CloseVideos());
			host.Frames(2);
			Assert.Equal(MainMenuScreen2.MainScreen, host.CurrentScreen());
		}

		// HSV to RGB as the standard formula gives it (H in degrees).
		static ColourRGB Rgb(float h, float s, float v)
		{
			float c = v * s, x = c * (1 - Math.Abs(h / 60f % 2 - 1)), m = v - c;
			float r, g, b;
			if (h < 60) { r = c; g = x; b = 0; }
			else if (h < 120) { r = x; g = c; b = 0; }
			else if (h < 180) { r = 0; g = c; b = x; }
			else if (h < 240) { r = 0; g = x; b = c; }
			else if (h < 300) { r = x; g = 0; b = c; }
			else { r = c; g = 0; b = x; }
			return new ColourRGB(r + m, g + m, b + m);
		}

		[Fact]
		public void ColourPickerHsvAndRgbValuesAgree()
		{
			Screens.OptionsScreen2 page = OpenOptions(5);
			Assert.Equal(OptionsMenu.LightsOptionKey, SubScreen());
			HsvColourPicker picker = host.Run(() => Menus.GetOptionsMenu().GetLightsPanel(false).CustomColourPicker);
			Slider[] bars = host.Run(() => (Slider[])typeof(HsvColourPicker).GetField("sliders", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(picker));
			LightingPresets.Options lights = host.Run(() => host.Session.GetOptions(false).LightOptions);
			ColourRGB colour = lights.MainColour;
			LightingPresets.ColourSet set = lights.ColourSet;
			void AssertAgree(float h, float s, float v)
			{
				Assert.Equal(h, host.Run(() => bars[0].GetFloatValue()), 1);
				Assert.Equal(s, host.Run(() => bars[1].GetFloatValue()), 3);
				Assert.Equal(v, host.Run(() => bars[2].GetFloatValue()), 3);
				ColourRGB expected = Rgb(h, s, v), shown = host.Run(() => picker.GetColour());
				Assert.Equal(expected.R, shown.R, 3);
				Assert.Equal(expected.G, shown.G, 3);
				Assert.Equal(expected.B, shown.B, 3);
			}
			try
			{
				// An RGB colour set on the picker shows as its hue, saturation and brightness.
				host.Run(() => picker.SetColour(new ColourRGB(0.2f, 0.4f, 0.8f), false));
				AssertAgree(220f, 0.75f, 0.8f);

				// A click on the hue bar right of the thumb moves the hue a page (359/10) up; the RGB
				// colour follows and reaches the light options as a custom colour.
				Dimension hue = host.Run(() => bars[0].GetScreenBounds());
				ClickAt(hue.X + hue.W * 0.95f, hue.Y + hue.H / 2);
				AssertAgree(220f + 35.9f, 0.75f, 0.8f);
				ColourRGB stored = host.Run(() => lights.MainColour), shown = host.Run(() => picker.GetColour());
				Assert.Equal(shown.R, stored.R, 3);
				Assert.Equal(shown.G, stored.G, 3);
				Assert.Equal(shown.B, stored.B, 3);
				Assert.Equal(LightingPresets.ColourSet.Custom, host.Run(() => lights.ColourSet));
			}
			finally
			{
				host.Run(() => { lights.MainColour = colour; lights.ColourSet = set; });
			}
			CloseOptions(page);
		}

		// Reset puts the picker back to hue 180, saturation and brightness 0.5, on its bars as well.
		[Fact]
		public void ColourPickerResetShowsTheResetColour()
		{
			HsvColourPicker picker = host.Run(() => new HsvColourPicker(Windows, "ResetColour", null, "MWIN_TEXBUT_NONE", " ", 0, 0, 270, 53));
			Slider[] bars = host.Run(() => (Slider[])typeof(HsvColourPicker).GetField("sliders", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(picker));
			host.Run(() => picker.SetColour(new ColourRGB(0.2f, 0.4f, 0.8f), false));
			host.Run(() => picker.Reset());
			Assert.Equal(180f, host.Run(() => bars[0].GetFloatValue()), 1);
			Assert.Equal(0.5f, host.Run(() => bars[1].GetFloatValue()), 3);
			Assert.Equal(0.5f, host.Run(() => bars[2].GetFloatValue()), 3);
			ColourRGB expected = Rgb(180f, 0.5f, 0.5f), shown = host.Run(() => picker.GetColour());
			Assert.Equal(expected.R, shown.R, 3);
			Assert.Equal(expected.G, shown.G, 3);
			Assert.Equal(expected.B, shown.B, 3);
		}

		// The options window's Back (its hide button) sits in the title bar, above the client
		// area its controls are clipped to; the window draws it all the same.
		[Fact]
		public void OptionsBackButtonIsDrawnInTheTitleBar()
		{
			Screens.OptionsScreen2 page = OpenOptions(0);
			Control back = host.Run(() => (Control)typeof(Window).GetMethod("GetHideButton", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page.MainWindow, null));
			Dimension b = host.Run(() => back.GetScreenBounds());
			// The button and twice its width of the bar left of it: the bar's grey is the ground, the button a lighter grey.
			// The pixels of that area that `counted` picks, given the ground and the pixel.
			int Count(Func<Microsoft.Xna.Framework.Color, Microsoft.Xna.Framework.Color, bool> counted) => host.Shot(px =>
			{
				var ground = px.GroupBy(c => c.PackedValue).OrderByDescending(g => g.Count()).First().First();
				return px.Count(c => counted(ground, c));
			}, new Dimension(b.X - b.W * 2, b.Y + b.H / 4, b.W * 3, b.H / 2))[0];
			int lit = Count((ground, c) => Math.Abs(c.R - ground.R) + Math.Abs(c.G - ground.G) + Math.Abs(c.B - ground.B) > 24);
			Assert.True(lit > b.W * b.H / 4, "The Back button is not drawn.");
			// A custom skin (a blank image, drawn black) given to it is dropped when the window sets its named texture
			// again: the button is not drawn dark.
			Func<Microsoft.Xna.Framework.Color, Microsoft.Xna.Framework.Color, bool> darker = (ground, c) => c.R + c.G + c.B + 24 < ground.R + ground.G + ground.B;
			int dark = Count(darker);
			Assert.True(host.Run(() => (bool)typeof(Control).GetMethod("SetTextureNamed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(back, new object[] { "Assets/Cards/Letters/Blank.png" })));
			host.Run(() => typeof(Window).GetMethod("SetHideTexture", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page.MainWindow, new object[] { page.MainWindow.Options.HideTexture }));
			Assert.Equal(dark, Count(darker));
			CloseOptions(page);
		}

		// A window dragged (the contact window, set to drag by its whole area) keeps its new place when the
		// windows are laid out again, as a change of language lays them out.
		[Fact]
		public void DraggedWindowKeepsItsPlaceWhenLaidOutAgain()
		{
			host.AtMain();
			host.Run(() => Windows.OpenScreen(ContactsNavigator.ContactsEditRequest, null));
			host.Frames(2);
			Window window = host.Run(() => ((Screens.ContactEditScreen)typeof(ContactsNavigator).GetField("m_editScreen", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Menus.GetMessagePanel())).MainWindow);
			MethodInfo dragMode = typeof(Window).GetMethod("SetDragMode", BindingFlags.NonPublic | BindingFlags.Instance);
			try
			{
				host.Run(() => dragMode.Invoke(window, new object[] { Window.DragMode.WholeWindow }));
				Dimension b = host.Run(() => window.ScreenBounds);
				Microsoft.Xna.Framework.Vector2 s = Scale();
				float x = b.X + 20, y = b.Y + b.H * 0.6f;
				PointAt(x, y);
				Mouse("OnMouseButton", (byte)0, true, x / s.X, y / s.Y);
				host.Frames(1);
				PointAt(x + 40, y + 30);
				Mouse("OnMouseButton", (byte)0, false, (x + 40) / s.X, (y + 30) / s.Y);
				host.Frames(2);
				host.Run(() => Windows.RefreshLayout());
				Dimension moved = host.Run(() => window.ScreenBounds);
				Assert.Equal(b.X + 40, moved.X, 1);
				Assert.Equal(b.Y + 30, moved.Y, 1);
			}
			finally
			{
				host.Run(() => dragMode.Invoke(window, new object[] { Window.DragMode.TitleBar }));
				host.Run(() => Windows.GoBack());
				host.Frames(2);
			}
			Assert.Equal(MainMenuScreen2.MainScreen, host.CurrentScreen());
		}

		// A choice in arrow mode whose entries come from a text key shows the chosen entry alone,
		// not a second entry under it.
		[Fact]
		public void ArrowChoiceShowsOnlyTheChosenEntry()
		{
			Screens.OptionsScreen2 page = OpenOptions(0);
			Control choice = host.Run(() => Menus.OptionsPanel.InterfaceValue);
			Assert.Equal(host.Run(() => App.LocalizedTextExtensions.GetKeyOrNull(LanguageManager.FetchTokenSubText(LanguageManager.GetTokenIndex("General_InterfaceList"), choice.GetSelection()))), host.Run(() => choice.GetFirstText()));
			Assert.False(host.Run(() => choice.HasSecondText()), "A second entry is drawn: " + host.Run(() => choice.GetSecondText()));
			CloseOptions(page);
		}

		// Boards, Create: the name asked, the board editor takes the tab's place (the Boards list
		// is no longer shown), and Close brings the tab back.
		[Fact]
		public void CreatedBoardOpensTheEditorAloneAndTheTabComesBack()
		{
			Screens.OptionsScreen2 page = OpenOptions(0);
			Screens.BoardsScreen boards = host.Run(() => Menus.GetOptionsMenu().GetBoardsPanel(false));
			Screens.TableEditScreen editor = host.Run(() => Menus.GetOptionsMenu().GetEditPanel(false));
			Assert.True(host.Run(() => page.ShowSubScreen(OptionsMenu.SettingsOptionKey)));
			host.Frames(2);
			BoardManager manager = host.Run(() => (BoardManager)typeof(Screens.BoardsScreen).GetMethod("GetBoardManager", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(boards, null));
			short board = host.Run(() => manager.setOptions.CurSetDesktop);
			Control list = host.Run(() => boards.SetButton), create = host.Run(() => boards.CreateButton);
			Assert.True(host.Run(() => list.IsShown()));
			try
			{
				host.Click(create);
				Assert.True(PopupOn());
				foreach (char c in "MEADOW") host.Key((VirtualKey)c);
				host.Click(host.Run(() => Windows.GetFirstPopupButton()));
				host.Frames(2);
				Assert.True(host.Run(() => editor.CloseButton != null && editor.CloseButton.IsShown()));
				Assert.False(host.Run(() => list.IsShown() || create.IsShown()), "The Boards list is still shown under the editor.");

				host.Click(host.Run(() => editor.CloseButton));
				host.Frames(2);
				Assert.True(host.Run(() => boards.SetButton.IsShown() && boards.CreateButton.IsShown() && page.MainWindow.GetFirstGroup().Buttons.Contains(boards.SetButton)));
				Assert.Null(host.Run(() => editor.CloseButton));
			}
			finally
			{
				// The tab rebuilt as Close does, and the new board (the current one) deleted as a confirmed Delete does.
				host.Run(() =>
				{
					if (Windows.IsPopupOn()) Windows.EndPopup(MessageWindowManager.PopupResult.None);
					page.ApplySelectedType(null);
					if (manager.setOptions.CurSetDesktop >= 9) boards.OnDeleteConfirmed(MessageWindowManager.PopupResult.Confirmed);
					manager.setOptions.CurSetDesktop = board;
					page.ShowSubScreen(MainMenuScreen2.GeneralOptionsScreen);
				});
			}
			CloseOptions(page);
		}

		// The Lights tab's preview (GameSession2.DrawMenuCards) is lit, also with lighting off as the
		// program's start leaves it (GameSession2.ResetView): with the point light, Blue draws it bluer than
		// Red, and a lower ambient level darker.
		[Fact]
		public void LightsPreviewFollowsTheColourSetAndTheAmbientLevel()
		{
			host.Run(() => host.Launcher.SceneRenderer.DisableLighting());
			Screens.OptionsScreen2 page = OpenOptions(5);
			Screens.LightingScreen tab = host.Run(() => Menus.GetOptionsMenu().GetLightsPanel(false));
			LightingPresets.Options lights = host.Run(() => host.Session.GetOptions(false).LightOptions);
			LightingPresets.System system = lights.System;
			LightingPresets.ColourSet set = lights.ColourSet;
			ColourRGB colour = lights.MainColour;
			float ambient = lights.PointAmbientLevel;
			Dimension preview = host.Run(() => tab.RenderBackPanel.GetScreenBounds());
			int Measure(Func<Microsoft.Xna.Framework.Color, int> value) => host.Shot(px => (int)px.Average(value), preview)[0];
			void ClickEnd(Control control, bool right)
			{
				Dimension b = host.Run(() => control.GetScreenBounds());
				ClickAt(right ? b.X + b.W - b.H / 2 : b.X + 2, b.Y + b.H / 2);
			}
			try
			{
				ClickPart(host.Run(() => tab.SystemValue), 1);
				for (int i = 0; i < 5 && host.Run(() => tab.ColourSetValue.GetSelection()) != (int)LightingPresets.ColourSet.Blue; i++) ClickEnd(tab.ColourSetValue, true);
				int blue = Measure(c => c.B - c.R);
				ClickEnd(tab.ColourSetValue, true);
				Assert.Equal(LightingPresets.ColourSet.Red, host.Run(() => lights.ColourSet));
				int red = Measure(c => c.B - c.R);
				Assert.True(blue > red + 5, "Blue " + blue + ", Red " + red);

				int bright = Measure(c => c.R + c.G + c.B);
				ClickEnd(tab.AmbientLevelValue, false);
				Assert.True(host.Run(() => lights.PointAmbientLevel) < ambient);
				int dim = Measure(c => c.R + c.G + c.B);
				Assert.True(dim < bright - 10, "Ambient lowered " + dim + ", before " + bright);
			}
			finally
			{
				host.Run(() => { lights.System = system; lights.ColourSet = set; lights.MainColour = colour; lights.PointAmbientLevel = ambient; host.Session.ApplyLighting(true); });
			}
			CloseOptions(page);
		}

		// In a game with the point light, the light's colour set tints the table (Blue bluer than
		// Red), as the Lights tab's change applies it (GameSession2.ApplyLighting).
		[Fact]
		public void PointLightColourTintsTheTableInAGame()
		{
			host.AtMain();
			LightingPresets.Options lights = host.Run(() => host.Session.GetOptions(false).LightOptions);
			LightingPresets.System system = lights.System;
			LightingPresets.ColourSet set = lights.ColourSet;
			ColourRGB colour = lights.MainColour;
			void Hold(Microsoft.Xna.Framework.Input.Keys key, bool down) => Mouse("OnKey", key, down, false);
			// New Game with Shift+Ctrl held (the build's release check), the lesson it offers left.
			Hold(Microsoft.Xna.Framework.Input.Keys.LeftShift, true);
			Hold(Microsoft.Xna.Framework.Input.Keys.LeftControl, true);
			host.Click(host.Run(() => Menus.GamePanel.NewGameButton));
			Hold(Microsoft.Xna.Framework.Input.Keys.LeftControl, false);
			Hold(Microsoft.Xna.Framework.Input.Keys.LeftShift, false);
			try
			{
				host.Frames(20);
				host.Run(() => ((Hud.TutorialManager)typeof(Hud.GameSession2).GetField("tutorial", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host.Session)).Stop());
				Assert.Equal(Hud.GameSession2.GameState.Playing, host.Run(() => host.Session.GetGameState()));
				int BlueOverRed(LightingPresets.ColourSet chosen)
				{
					host.Run(() => { lights.System = LightingPresets.System.Point; lights.ColourSet = chosen; LightingPresets.ApplyColourSet(chosen, ref lights.MainColour); host.Session.ApplyLighting(true); });
					host.Frames(2);
					return host.Shot(px => (int)px.Average(c => c.B - c.R), new Dimension(20, 300, 600, 150))[0];
				}
				int blue = BlueOverRed(LightingPresets.ColourSet.Blue), red = BlueOverRed(LightingPresets.ColourSet.Red);
				Assert.True(blue > red + 5, "Blue " + blue + ", Red " + red);
			}
			finally
			{
				host.Run(() =>
				{
					lights.System = system; lights.ColourSet = set; lights.MainColour = colour;
					if (host.Session.GetGameState() == Hud.GameSession2.GameState.Playing) host.Session.GetDialogs().ReturnToMenu(Hud.MenuController.ReturnReason.Quit);
					if (Windows.IsPopupOn()) Windows.EndPopup(MessageWindowManager.PopupResult.None);
					if (!Windows.IsOpen() || Windows.GetScreen() != MainMenuScreen2.MainScreen) Windows.OpenScreen(MainMenuScreen2.MainScreen, null);
				});
				host.Frames(2);
			}
		}
	}
}
