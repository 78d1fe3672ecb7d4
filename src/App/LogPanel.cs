/*
 * Shows log messages in an on-screen panel drawn over the game. Log events arrive in OnLogMessage,
 * are split on newlines and word-wrapped by AddMessage into LogLine rows fitted to the text area;
 * until a font and a layout exist they wait in mPending for FlushPending. ComputeLayout and
 * ApplyLayout derive the panel, border and scroll-bar quads and the lines-per-page count from the
 * viewport scaler. A resize unwraps every row back into pending messages so they re-wrap at the
 * new width. Draw renders the quads and visible rows, following new output until the user scrolls,
 * and HandleInput and HandleAnalogInput turn keys, clicks and wheel input into showing, clearing
 * and scrolling.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Engine;
using Core;

namespace App
{

	public static class LayoutNames
	{
		/// <summary>
		/// Maps each Layout value to a readable label; any value outside the five cases yields
		/// "Unknown".
		/// </summary>
		public static string GetDisplayName(this AppGame.Layout d)
		{
			switch (d)
			{
			case AppGame.Layout.Desktop:
				return "Desktop";
			case AppGame.Layout.PhonePortrait:
				return "Phone Portrait";
			case AppGame.Layout.PhoneLandscape:
				return "Phone Landscape";
			case AppGame.Layout.TabletPortrait:
				return "Tablet Portrait";
			case AppGame.Layout.TabletLandscape:
				return "Tablet Landscape";
			default:
				return "Unknown";
			}
		}
	}

	public class LogPanel
	{
		/// <summary>
		/// Caps both stored rows and queued pending messages; OnLogMessage drops the oldest beyond
		/// it. Wrapping turns one message into several rows, so for mLines the cap counts rows, not
		/// messages.
		/// </summary>
		private const int MaxLines = 1000;

		private readonly AppGame mGame;

		private ScreenScaler mScaler;

		private SpriteRenderer mRenderer;

		private TextRenderer mCustomFont;

		private bool mUseDefaultFont;

		/// <summary>
		/// True only for a font built by SetFont(FontSettings); only such a font is loaded in
		/// OnContentLoad and unloaded in OnUnload.
		/// </summary>
		private bool mOwnsFont;

		private SpriteBatch mSpriteBatch;

		/// <summary>
		/// Per-platform text scale times mUiScale; mTextScale is this value, further multiplied by
		/// the scaler factors unless mUnscaledText is set.
		/// </summary>
		private Vector2 mBaseTextScale;

		private Vector2 mTextScale;

		/// <summary>
		/// One colour per log level, read in Draw by (int)line.Level, so every level value must
		/// fall in 0 to 6.
		/// </summary>
		private readonly Color[] mLevelColours;

		/// <summary>
		/// Six quads: 0 is the background, 1 to 4 are the top, left, bottom and right borders, and
		/// 5 is the scroll thumb. Null until content loads, and ApplyLayout, SetUiScale and
		/// UpdateScrollBar treat null as "layout not ready".
		/// </summary>
		private QuadBatch mQuads;

		private Dimension mScrollTrack;

		private float mPanelWidth;

		private float mPanelHeight;

		private bool mAlignRight;

		private bool mAlignBottom;

		private float mOffsetX;

		private float mOffsetY;

		private Dimension mTextArea;

		/// <summary>
		/// mTextArea in layout units multiplied by mouseScale; its width limits wrapping, its
		/// height gives the page size and it is the hit area for mouse input.
		/// </summary>
		private Dimension mScreenTextArea;

		/// <summary>
		/// Screen y at or below which a row may not start: the text area's bottom minus one line
		/// height, so only rows that fit completely are drawn.
		/// </summary>
		private float mTextBottom;

		private readonly float mAlpha;

		private float mUiScale;

		/// <summary>
		/// Set on desktop or an unset platform; the scaler factors are then left out of the text
		/// scale.
		/// </summary>
		private readonly bool mUnscaledText;

		private bool mShown;

		/// <summary>
		/// Set by any scroll. While false, Draw keeps the newest rows in view; ScrollBy clears it
		/// when the view reaches the end.
		/// </summary>
		private bool mUserScrolled;

		private float mLineHeight;

		private int mLinesPerPage;

		private int mFirstLine;

		private readonly List<LogLine> mLines;

		private List<Log2.LogEventArgs> mPending;

		/// <summary>
		/// Last wheel-notch value that caused a jump; HandleAnalogInput compares against it.
		/// </summary>
		private float mLastWheelNotches;

		private readonly float mScrollBarWidth = 3f;

		private readonly VirtualKey mToggleKey = VirtualKey.OemTilde;

		private readonly VirtualKey mScrollDownKey = VirtualKey.OemCloseBrackets;

		private readonly VirtualKey mScrollUpKey = VirtualKey.OemOpenBrackets;

		private readonly VirtualKey mMarkerKey = VirtualKey.OemQuotes;

		private readonly VirtualKey mClearKey = VirtualKey.OemPipe;

		public bool MouseEnabled;

		public bool ShowSourcePrefix = true;

		public bool AllowHotkeys = true;

		public bool AutoPauseOnError = true;

		private bool mKeysEnabled = true;

		public LogPanel(AppGame n)
		{
			mGame = n;
			mScaler = mGame.ViewportManager;
			mRenderer = mGame.SceneRenderer;
			mLines = new List<LogLine>();
			mPending = new List<Log2.LogEventArgs>();
			// Subscribes at once, but layout needs content to be loaded; messages that arrive
			// before then go to mPending.
			Log2.Subscribe(OnLogMessage);
			if (PlatformDetector.IsDesktopOrUnset())
			{
				mUnscaledText = true;
			}
			else
			{
				mUnscaledText = false;
			}
			mUiScale = 1f;
			mAlpha = 0.75f;
			mBaseTextScale = new Vector2(0.5f, 0.5f);

			if (PlatformDetector.IsDesktopOrUnset())
			{
				mPanelWidth = 250f;
				mPanelHeight = 475f;
				mAlignRight = false;
				mAlignBottom = false;
			}
			else if (PlatformDetector.IsTabletActive())
			{
				mPanelWidth = 500f;
				mPanelHeight = 400f;
				mAlignRight = false;
				mAlignBottom = false;
			}
			else
			{
				mPanelWidth = 640f;
				mPanelHeight = 400f;
				mAlignRight = false;
				mAlignBottom = false;
			}

			mLevelColours = new Color[7];
			mLevelColours[0] = ColourRGBExtensions.ToXnaColor(GetBeigeLine());
			mLevelColours[1] = ColourRGBExtensions.ToXnaColor(GetBlizzardLine());
			mLevelColours[2] = ColourRGBExtensions.ToXnaColor(GetYellowLine());
			mLevelColours[3] = ColourRGBExtensions.ToXnaColor(GetGrayLine());
			mLevelColours[4] = ColourRGBExtensions.ToXnaColor(GetSelectiveLine());
			mLevelColours[5] = ColourRGBExtensions.ToXnaColor(GetDarkRedLine());
			mLevelColours[6] = ColourRGBExtensions.ToXnaColor(GetRedLine());

			// Every level colour is scaled by mAlpha + 0.2 = 0.95 (capped at 1). Multiplying an
			// XNA Color by a float scales all four channels, alpha included.
			for (int i = 0; i < 7; i++)
			{
				float num = mAlpha + 0.2f;
				if (num > 1f)
				{
					num = 1f;
				}
				mLevelColours[i] *= num;
			}
			// These handlers drive ComputeLayout, re-wrapping on resize and the release of
			// graphics objects.
			mGame.AddResizeHandler(OnResize);
			mGame.AddContentLoadHandler(OnContentLoad);
			mGame.AddUnloadHandler(OnUnload);
			UseDefaultFont();
		}

		~LogPanel()
		{
			if (mGame != null)
			{
				mGame.RemoveResizeHandler(OnResize);
				mGame.RemoveContentLoadHandler(OnContentLoad);
				mGame.RemoveUnloadHandler(OnUnload);
			}
			Log2.Unsubscribe(OnLogMessage);
		}

		public void ReloadFromHost()
		{
			// Picks up the game's current scaler and renderer; values already derived from the old
			// scaler remain until the next ComputeLayout or ApplyLayout.
			mScaler = mGame.GetGameData();
			mRenderer = mGame.GetSceneRenderer();
		}

		public void UseDefaultFont()
		{
			// The default font is the game's Canvas, which GetActiveFont looks up on each use; it
			// is not owned, so this panel never unloads it.
			mUseDefaultFont = true;
			mCustomFont = null;
			mOwnsFont = false;
			ApplyLayout();
		}

		public void UseFixedFont()
		{
			// Creates an owned font from settings, then shrinks the UI scale to 0.6, which
			// recomputes the layout if the quads exist.
			SetFont(new TextRenderer.FontSettings("Graphics/Fixed")
			{
				Scale = new Vector2(0.1f, 0.1f),
				Offset = new Vector2(0f, 0f),
				Spacing = 0f,
				LineHeightScale = 1f
			});
			SetUiScale(0.6f);
			ApplyLayout();
		}

		public void SetFont(TextRenderer n)
		{
			// The caller keeps ownership of this font; the panel never loads or unloads it.
			mCustomFont = n;
			mOwnsFont = false;
			mUseDefaultFont = false;
			ApplyLayout();
		}

		public void SetFont(TextRenderer.FontSettings n)
		{
			mCustomFont = new TextRenderer(mGame, n);
			// If the device is not ready, loading is left to OnContentLoad, which loads owned
			// fonts.
			if (mRenderer.IsDeviceReady())
			{
				mCustomFont.EnsureLoaded();
			}
			mOwnsFont = true;
			mUseDefaultFont = false;
			ApplyLayout();
		}

		public void SetUiScale(float n)
		{
			mUiScale = n;
			// Before content loads, the new scale is picked up by the ComputeLayout call that
			// OnContentLoad makes.
			if (mQuads != null)
			{
				ComputeLayout();
			}
		}

		public void Show()
		{
			mShown = true;
			// UpdateScrollBar does nothing while hidden, so the thumb is brought up to date on
			// showing.
			UpdateScrollBar();
		}

		public void Hide()
		{
			mShown = false;
		}

		public bool IsShown()
		{
			return mShown;
		}

		public void ToggleOpen()
		{
			if (mShown)
			{
				Hide();
				return;
			}
			Show();
		}

		public void SetLine(int n, string o)
		{
			// Pads the list with empty Info rows up to index n; for example, n = 3 on an empty
			// list adds four rows and then sets the text of row 3. The padded rows keep WrapKind
			// 0.
			while (mLines.Count <= n)
			{
				mLines.Add(new LogLine
				{
					Level = Log2.LogLevel2.Info
				});
			}
			mLines[n].Text = o;
		}

		public int GetLineCount()
		{
			if (mLines == null)
			{
				return 0;
			}
			return mLines.Count;
		}

		public LogLine GetLine(int n)
		{
			// An out-of-range index returns null instead of throwing.
			if (n < 0 || n >= mLines.Count)
			{
				return null;
			}
			return mLines[n];
		}

		public void Clear()
		{
			mLines.Clear();
			mFirstLine = 0;
			UpdateScrollBar();
		}

		public void ClearScreen()
		{
			// Sends ten single-space debug messages through Log2, then removes every row and
			// returns to the top.
			for (int i = 0; i < 10; i++)
			{
				Log2.DebugRaw(" ");
			}
			mLines.Clear();
			mFirstLine = 0;
			UpdateScrollBar();
		}

		public void SetKeysEnabled(bool n)
		{
			mKeysEnabled = n;
		}

		private void OnResize()
		{
			// Quads and text metrics are rebuilt only once content has loaded.
			if (mQuads != null)
			{
				mQuads = null;
				ComputeLayout();
			}
			// Every row goes back into mPending as a whole message, and FlushPending wraps them
			// again at the new width; otherwise rows would keep the old width's breaks.
			UnwrapLines();
			FlushPending();
			// When following, the view restarts at the top, and Draw then moves it to the last
			// page.
			if (!mUserScrolled)
			{
				mFirstLine = 0;
			}
			UpdateScrollBar();
		}

		private bool OnContentLoad()
		{
			if (mCustomFont != null && mOwnsFont)
			{
				mCustomFont.EnsureLoaded();
			}
			try
			{
				// If this fails, the error is logged, false is returned and no layout is computed.
				mSpriteBatch = new SpriteBatch(mGame.GraphicsDevice);
			}
			catch (Exception o)
			{
				Log2.LogException(o, null);
				return false;
			}
			ComputeLayout();
			// Re-wraps everything, including messages queued before content loaded.
			OnResize();
			return true;
		}

		public void ComputeLayout()
		{
			// Phones use different scales for each axis by orientation: portrait 0.4 × 0.25,
			// landscape 0.3 × 0.4. For example, with UseFixedFont's 0.6 on desktop the scale is
			// 0.3 × 0.6 = 0.18.
			if (PlatformDetector.IsDesktopOrUnset())
			{
				mBaseTextScale = new Vector2(0.3f * mUiScale, 0.3f * mUiScale);
			}
			else if (PlatformDetector.IsTabletActive())
			{
				mBaseTextScale = new Vector2(0.25f * mUiScale, 0.25f * mUiScale);
			}
			else if (mGame.IsPortraitNow())
			{
				mBaseTextScale = new Vector2(0.4f * mUiScale, 0.25f * mUiScale);
			}
			else
			{
				mBaseTextScale = new Vector2(0.3f * mUiScale, 0.4f * mUiScale);
			}
			mTextScale = mBaseTextScale;
			if (!mUnscaledText)
			{
				mTextScale *= mScaler.mouseScale;
				mTextScale.X *= mScaler.pointScaleX;
				mTextScale.Y *= mScaler.pointScaleY;
			}
			// ApplyLayout must follow the creation of the quads, because it returns early while
			// mQuads is null.
			mQuads = new QuadBatch(mGame, QuadBatch.VertexKind.PositionColor, 6, null);
			ApplyLayout();
			// Quad 0 is a black background at alpha 0.75, quads 1 to 4 are gray borders and quad 5
			// is the brown thumb.
			ColourRGB colour = Colour.Black;
			ColourRGBA colourRGBA = new ColourRGBA(in colour, mAlpha);
			mQuads.SetQuadColourRgba(0, in colourRGBA);
			for (int i = 1; i < 5; i++)
			{
				colour = Colour.JudgeGray;
				colourRGBA = new ColourRGBA(in colour, mAlpha);
				mQuads.SetQuadColourRgba(i, in colourRGBA);
			}
			colour = Colour.DonkeyBrown;
			colour = colour.Lighten(0f);
			colourRGBA = new ColourRGBA(in colour, mAlpha);
			mQuads.SetQuadColourRgba(5, in colourRGBA);
		}

		private void OnUnload()
		{
			if (mCustomFont != null && mOwnsFont)
			{
				mCustomFont.Unload();
			}
			// Dropping the quads and batch stops Draw and layout until the next content load.
			mQuads = null;
			mSpriteBatch = null;
		}

		/// <summary>
		/// Each argument that is given overwrites its stored setting and omitted ones keep their
		/// values, so ApplyLayout() with no arguments simply recomputes geometry. Settings are
		/// stored even before the quads exist.
		/// </summary>
		public void ApplyLayout(float? width = default(float?), float? height = default(float?), bool? alignRight = default(bool?), bool? alignBottom = default(bool?), float? offsetX = default(float?), float? offsetY = default(float?))
		{
			if (width.HasValue)
			{
				mPanelWidth = width.Value;
			}
			if (height.HasValue)
			{
				mPanelHeight = height.Value;
			}
			if (alignRight.HasValue)
			{
				mAlignRight = alignRight.Value;
			}
			if (alignBottom.HasValue)
			{
				mAlignBottom = alignBottom.Value;
			}
			if (offsetX.HasValue)
			{
				mOffsetX = offsetX.Value;
			}
			if (offsetY.HasValue)
			{
				mOffsetY = offsetY.Value;
			}
			if (mQuads == null)
			{
				return;
			}
			float panelWidth = mScaler.ScaleWidth(mPanelWidth);
			float panelHeight = mScaler.ScaleHeight(mPanelHeight);
			// Margin (6, 8), border 3, padding 4 and scroll-bar width are fixed amounts turned
			// into layout units by inverseScale.
			float marginX = 6f * mScaler.inverseScale.X;
			float marginY = 8f * mScaler.inverseScale.Y;
			float x = marginX;
			float y = marginY;
			float borderX = 3f * mScaler.inverseScale.X;
			float borderY = 3f * mScaler.inverseScale.Y;
			float paddingX = 4f * mScaler.inverseScale.X;
			float paddingY = 4f * mScaler.inverseScale.Y;
			float scrollBarWidth = mScrollBarWidth * mScaler.inverseScale.X;
			panelWidth -= borderX + paddingX + marginX;
			panelHeight -= borderY + paddingY + marginY;
			// Right or bottom alignment puts the panel one margin from the far edge; the offsets
			// are added afterwards either way.
			if (mAlignRight)
			{
				x = mScaler.CurrentSize().W - marginX - panelWidth;
			}
			if (mAlignBottom)
			{
				y = mScaler.CurrentSize().H - marginY - panelHeight;
			}
			x += mOffsetX;
			y += mOffsetY;
			// The text area is inset by both borders and both paddings, with the scroll bar on the
			// left. For example, at an inverse scale of 1 a panel width of 240 gives 240 - 6 - 8 -
			// 3 = 223.
			mTextArea = new Dimension(x + borderX + paddingX + scrollBarWidth, y + borderY + paddingY, panelWidth - borderX - borderX - paddingX - paddingX - scrollBarWidth, panelHeight - borderY - borderY - paddingY - paddingY);
			mScreenTextArea = new Dimension(mTextArea.X * mScaler.mouseScale.X, mTextArea.Y * mScaler.mouseScale.Y, mTextArea.W * mScaler.mouseScale.X, mTextArea.H * mScaler.mouseScale.Y);
			mTextBottom = mScreenTextArea.Bottom;

			Dimension area = new Dimension(x, y, panelWidth, panelHeight);
			mQuads.SetQuadBounds(0, in area);

			area = new Dimension(x, y, panelWidth, borderY);
			mQuads.SetQuadBounds(1, in area);

			area = new Dimension(x, y + borderY, borderX, panelHeight - borderY - borderY);
			mQuads.SetQuadBounds(2, in area);

			area = new Dimension(x, y + panelHeight - borderY, panelWidth, borderY);
			mQuads.SetQuadBounds(3, in area);

			area = new Dimension(x + panelWidth - borderX, y + borderY, borderX, panelHeight - borderY - borderY);
			mQuads.SetQuadBounds(4, in area);

			// The track spans the full panel height at the left edge; UpdateScrollBar later
			// reshapes quad 5 into the thumb.
			mScrollTrack = new Dimension(x, y, scrollBarWidth, panelHeight);
			mQuads.SetQuadBounds(5, in mScrollTrack);
			TextRenderer font = GetActiveFont();
			if (font != null)
			{
				float maxLineHeight = font.GetMaxLineHeight(false, false);
				if (mTextScale.Y > 0.0)
				{
					mLineHeight = maxLineHeight * mTextScale.Y;
					// For example, a screen text height of 300 with a line height of 14 gives
					// (int)21.4 = 21 rows. A non-positive Y scale leaves the previous metrics in
					// place.
					mLinesPerPage = (int)(mScreenTextArea.H / mLineHeight);
					mTextBottom -= mLineHeight;
				}
			}
		}

		private void OnLogMessage(Log2.LogEventArgs n)
		{
			// When AutoPauseOnError is set, a message of Error level or higher opens a hidden
			// panel.
			if (!mShown && AutoPauseOnError && n.Level >= Log2.LogLevel2.Error)
			{
				mShown = true;
			}
			int firstLine = mFirstLine;
			int removed = 0;
			// Each part copies the caller, level, timestamp and category, so each part gets its
			// own prefix. A trailing \r is removed so that CRLF text splits cleanly.
			if (n.Message != null && n.Message.Contains("\n"))
			{
				foreach (string part in n.Message.Split('\n'))
				{
					Log2.LogEventArgs partMessage = new Log2.LogEventArgs
					{
						Caller = n.Caller,
						Level = n.Level,
						Timestamp = n.Timestamp,
						Category = n.Category
					};
					if (part.EndsWith("\r"))
					{
						partMessage.Message = part.TrimEnd('\r');
					}
					else
					{
						partMessage.Message = part;
					}
					AddMessage(partMessage, false);
				}
			}
			else
			{
				AddMessage(n, false);
			}
			// Rows dropped from the front are counted so that a scrolled view stays on the same
			// text.
			while (mLines.Count > MaxLines)
			{
				mLines.RemoveAt(0);
				removed++;
			}
			while (mPending.Count > MaxLines)
			{
				mPending.RemoveAt(0);
			}
			if (mUserScrolled)
			{
				// For example, a view at row 500 with 3 rows dropped moves to row 497, clamped to
				// [0, Count - 1].
				mFirstLine = firstLine - removed;
				if (mFirstLine >= mLines.Count)
				{
					mFirstLine = mLines.Count - 1;
				}
				if (mFirstLine < 0)
				{
					mFirstLine = 0;
				}
			}
			UpdateScrollBar();
		}

		/// <summary>
		/// Returns false only when retrying while no font or layout exists, which tells
		/// FlushPending to stop; in every other case it returns true. Empty messages are skipped.
		/// </summary>
		private bool AddMessage(Log2.LogEventArgs n, bool retrying = false)
		{
			if (StringExtensions.IsNullOrEmpty(n.Message))
			{
				return true;
			}
			TextRenderer font = GetActiveFont();
			if (font == null || mScreenTextArea.W <= 0f)
			{
				if (retrying)
				{
					return false;
				}
				mPending.Add(n);
				return true;
			}
			if (!retrying)
			{
				// Older queued messages are placed first so rows stay in arrival order.
				FlushPending();
			}
			string text;
			if (ShowSourcePrefix && StringExtensions.IsNotNullOrEmpty(n.Caller))
			{
				text = n.Caller + " > " + n.Message;
			}
			else
			{
				text = n.Message;
			}
			if (font.HasSubstitutions(text))
			{
				text = font.ReplaceMissingCharacters(text);
			}
			// WrapKind coding: 0 marks a message that fit on one row; a wrapped message gets 1 on
			// its first row, 2 on middle rows and 3 on its last row. UnwrapLines relies on this
			// coding to rejoin messages.
			byte wrapKind = 1;
			while (text != null)
			{
				float textWidth;
				try
				{
					textWidth = font.MeasureTextWidth(text, false) * mTextScale.X;
				}
				catch (Exception)
				{
					// A failed measurement counts as width 0, which means the text is taken as
					// fitting.
					textWidth = 0f;
				}
				if (textWidth <= 0f || textWidth < mScreenTextArea.W)
				{
					if (wrapKind == 1)
					{
						wrapKind = 0;
					}
					else
					{
						wrapKind = 3;
					}
					mLines.Add(new LogLine
					{
						Level = n.Level,
						Text = text,
						WrapKind = wrapKind
					});
					return true;
				}
				// Estimates the cut from the width ratio: an area of 200 and a text width of 500
				// with 60 characters give a ratio of 0.4 and a cut of 24, and the search for a
				// space starts at index 23.
				float fitRatio = mScreenTextArea.W / textWidth;
				int cut = (int)(text.Length * fitRatio);
				if (cut > 0)
				{
					int lastSpace = -1;
					if (cut > 1)
					{
						for (int i = cut - 1; i >= 0; i--)
						{
							if (text[i] == ' ')
							{
								lastSpace = i;
								break;
							}
						}
					}
					int hardCut = cut;
					if (lastSpace > 0)
					{
						cut = lastSpace;
					}
					string head = text.Substring(0, cut).TrimEnd(' ');
					// If only spaces precede the chosen space, the hard cut is tried instead; if
					// that is no longer or is also empty, the rest of the message is dropped.
					if (StringExtensions.IsNullOrEmpty(head))
					{
						if (hardCut <= cut)
						{
							return true;
						}
						cut = hardCut;
						head = text.Substring(0, cut).TrimEnd(' ');
						if (StringExtensions.IsNullOrEmpty(head))
						{
							return true;
						}
					}
					mLines.Add(new LogLine
					{
						Level = n.Level,
						Text = head,
						WrapKind = wrapKind
					});
					if (wrapKind == 1)
					{
						wrapKind = 2;
					}
					if (text.Length == 0 || text.Length == 1 && text[0] == ' ')
					{
						return true;
					}
					// Continuation rows begin with three spaces, and the leading spaces of the
					// remainder are removed.
					text = "   " + text.Substring(cut).TrimStart(' ');
				}
				else
				{
					// A cut of 0 means not even one character fits, and the loop ends without
					// adding anything.
					text = null;
				}
			}
			return true;
		}

		/// <summary>
		/// Re-adds queued messages in order with retrying set, so AddMessage neither queues nor
		/// flushes them again; at the first failure it returns without clearing the queue.
		/// </summary>
		private void FlushPending()
		{
			if (mPending.Count == 0)
			{
				return;
			}
			for (int i = 0; i < mPending.Count; i++)
			{
				if (!AddMessage(mPending[i], true))
				{
					return;
				}
			}
			mPending.Clear();
		}

		private void UnwrapLines()
		{
			if (mLines.Count == 0)
			{
				return;
			}
			// Messages already pending are set aside and placed after the rebuilt ones.
			List<Log2.LogEventArgs> waiting = new List<Log2.LogEventArgs>();
			if (mPending.Count > 0)
			{
				foreach (Log2.LogEventArgs pending in mPending)
				{
					waiting.Add(pending);
				}
				mPending.Clear();
			}
			string joined = null;
			for (int i = 0; i < mLines.Count; i++)
			{
				LogLine line = mLines[i];
				if (line.WrapKind == 0)
				{
					// Caller is not copied; the stored text already carries any prefix.
					mPending.Add(new Log2.LogEventArgs
					{
						Level = line.Level,
						Message = line.Text
					});
					joined = null;
				}
				else if (i == mLines.Count - 1 || mLines[i + 1].WrapKind <= 1 || mLines[i].WrapKind == 3)
				{
					joined += line.Text;
					mPending.Add(new Log2.LogEventArgs
					{
						Level = line.Level,
						Message = joined
					});
					joined = null;
				}
				else
				{
					joined += line.Text;
				}
			}
			if (waiting.Count > 0)
			{
				foreach (Log2.LogEventArgs pending in waiting)
				{
					mPending.Add(pending);
				}
				waiting.Clear();
			}
			mLines.Clear();
		}

		public TextRenderer GetActiveFont()
		{
			if (mUseDefaultFont)
			{
				// Null until the game's Canvas exists; callers treat null as "not ready".
				if (mGame.Canvas == null)
				{
					return null;
				}
				return mGame.Canvas;
			}
			return mCustomFont;
		}

		public TextRenderer GetCustomFont()
		{
			if (mUseDefaultFont)
			{
				return null;
			}
			// Logs an error when a custom font is selected but none is set.
			if (mCustomFont == null)
			{
				Log2.Error("Font does not exist.");
			}
			return mCustomFont;
		}

		public void Draw()
		{
			if (!mShown)
			{
				return;
			}
			if (mLinesPerPage <= 0)
			{
				return;
			}
			if (mSpriteBatch == null || mSpriteBatch.IsDisposed)
			{
				return;
			}
			TextRenderer font = GetActiveFont();
			if (font == null)
			{
				return;
			}
			Viewport? savedViewport;
			savedViewport = default(Viewport?);
			// A non-default viewport is saved and reset so the panel draws in full-screen
			// coordinates; it is restored at the end.
			if (!mGame.SceneRenderer.IsViewportDefault())
			{
				savedViewport = mRenderer.GetCurrentViewport();
				mGame.SceneRenderer.ResetViewportToDefault();
			}
			if (mQuads != null)
			{
				// Only the renderer state that this call changed is restored afterwards.
				bool wasPrepared = mRenderer.TryPrepare(false);
				bool hadLighting = mRenderer.TryDisableLighting();
				mRenderer.BeginSpriteBatch(false);
				mQuads.Draw();
				mRenderer.EndSpriteBatch();
				if (wasPrepared)
				{
					mRenderer.FinishFrame();
				}
				if (hadLighting)
				{
					mRenderer.EnableLighting();
				}
			}
			mSpriteBatch.Begin();
			float offsetY = 0f;
			if (!mUserScrolled)
			{
				// While following, shows the last page: with 50 rows and a page of 20 the view
				// starts at row 30. It never moves back above the current mFirstLine, and any
				// change updates the thumb.
				int firstLine = mFirstLine;
				mFirstLine = 0;
				if (mLines.Count > mLinesPerPage)
				{
					mFirstLine = mLines.Count - mLinesPerPage;
				}
				if (mFirstLine < firstLine)
				{
					mFirstLine = firstLine;
				}
				else if (mFirstLine != firstLine)
				{
					UpdateScrollBar();
				}
			}
			float lineHeight = font.GetMaxLineHeight(false, false) * mTextScale.Y;
			for (int i = mFirstLine; i < mLines.Count; i++)
			{
				LogLine line = mLines[i];
				if (line == null)
				{
					break;
				}
				// Rows stack by line height from the top of the text area; setting i to Count ends
				// the loop at the first row that would start at or below mTextBottom.
				Vector2 position = new Vector2(mTextArea.X * mScaler.mouseScale.X, mTextArea.Y * mScaler.mouseScale.Y + offsetY);
				if (position.Y < mTextBottom)
				{
					font.DrawText(mSpriteBatch, line.Text, position, mLevelColours[(int)line.Level], mTextScale);
					offsetY += lineHeight;
					continue;
				}
				i = mLines.Count;
			}
			mSpriteBatch.End();
			if (savedViewport.HasValue)
			{
				SpriteRenderer renderer = mGame.SceneRenderer;
				Viewport viewport = savedViewport.Value;
				renderer.SetViewport(in viewport);
			}
		}

		/// <summary>
		/// Returns true when the event is consumed.
		/// </summary>
		public bool HandleInput(in UnitStatus.UnitState e)
		{
			switch (e.Mode)
			{
			case UnitStatus.UnitStateKind.Recorded:
				// The toggle key works even while hotkeys are disabled.
				if (e.Keyring == mToggleKey)
				{
					mShown = !mShown;
					if (mShown)
					{
						UpdateScrollBar();
					}
					return true;
				}
				if (!AllowHotkeys || !mKeysEnabled)
				{
					return false;
				}
				if (e.Keyring == mMarkerKey)
				{
					// Logs a timestamped separator line as a visible marker.
					Log2.DebugRaw(" " + DateTime.Now.ToString("HH:mm:ss.f") + "  ####################");
					return true;
				}
				if (e.Keyring == mClearKey)
				{
					ClearScreen();
					Show();
					return true;
				}
				if (!mShown)
				{
					return false;
				}
				// Scroll keys move one page and act only while the panel is shown.
				if (e.Keyring == mScrollDownKey)
				{
					ScrollBy(mLinesPerPage);
					return true;
				}
				if (e.Keyring == mScrollUpKey)
				{
					ScrollBy(-mLinesPerPage);
					return true;
				}
				return false;
			// Claims the same keys under the same conditions as the Recorded case but takes no
			// action, so both kinds of event for a hotkey are consumed together.
			case UnitStatus.UnitStateKind.Keyed:
				if (e.Keyring == mToggleKey)
				{
					return true;
				}
				if (!AllowHotkeys || !mKeysEnabled)
				{
					return false;
				}
				if (e.Keyring == mMarkerKey)
				{
					return true;
				}
				if (e.Keyring == mClearKey)
				{
					return true;
				}
				if (!mShown)
				{
					return false;
				}
				if (e.Keyring == mScrollDownKey)
				{
					return true;
				}
				if (e.Keyring == mScrollUpKey)
				{
					return true;
				}
				return false;
			case UnitStatus.UnitStateKind.Complete:
				if (!MouseEnabled || !mShown)
				{
					return false;
				}
				// A click with Bearing 0 inside the text area switches between following and
				// holding unless IsDocked is set; it is consumed either way.
				if (e.Bearing == 0 && mGame.IsPointInArea(in mScreenTextArea))
				{
					if (!e.IsDocked)
					{
						mUserScrolled = !mUserScrolled;
					}
					return true;
				}
				return false;
			case UnitStatus.UnitStateKind.Speed:
				if (!MouseEnabled || !mShown)
				{
					return false;
				}
				if (mGame.IsPointInArea(in mScreenTextArea))
				{
					// For example, speed 1 with a page of 20 gives 20 × -0.25 = -5, five rows back
					// up. Truncation means small speeds scroll nothing.
					ScrollBy((int)(e.Speed * mLinesPerPage * -0.25));
					return true;
				}
				return false;
			default:
				return false;
			}
		}

		public void HandleAnalogInput(bool? openKeyDown = default(bool?), float? wheelNotches = default(float?), float? wheel = default(float?))
		{
			// Each input is optional; the open key toggles the panel when it is reported as false.
			if (openKeyDown.HasValue && !openKeyDown.Value)
			{
				ToggleOpen();
			}
			if (wheelNotches.HasValue)
			{
				// Jumps to the top or end (ScrollBy clamps) only when the value passes ±0.5 and
				// goes further in that direction than the last value that jumped.
				if (wheelNotches.Value < -0.5f && wheelNotches.Value < mLastWheelNotches)
				{
					ScrollBy(-mLines.Count);
					mLastWheelNotches = wheelNotches.Value;
				}
				if (wheelNotches.Value > 0.5f && wheelNotches.Value > mLastWheelNotches)
				{
					ScrollBy(mLines.Count);
					mLastWheelNotches = wheelNotches.Value;
				}
			}
			if (wheel.HasValue && (wheel.Value >= 0.1f || wheel.Value <= -0.1f))
			{
				// Dead zone of ±0.1; for example, 0.35 scrolls (int)-3.5 = -3 rows.
				ScrollBy((int)(-wheel.Value * 10f));
			}
		}

		private void ScrollBy(int change)
		{
			mUserScrolled = true;
			mFirstLine += change;
			// Reaching the last row snaps the view to the last page and resumes following: with
			// 100 rows, a page of 20 and the view at 90, scrolling by 20 lands on 80 with
			// mUserScrolled cleared.
			if (mFirstLine < 0)
			{
				mFirstLine = 0;
			}
			else if (mFirstLine >= mLines.Count - 1)
			{
				if (mLines.Count <= mLinesPerPage)
				{
					mFirstLine = 0;
				}
				else
				{
					mFirstLine = mLines.Count - mLinesPerPage;
				}
				mUserScrolled = false;
			}
			UpdateScrollBar();
		}

		private void UpdateScrollBar()
		{
			if (!mShown)
			{
				return;
			}
			if (mQuads == null)
			{
				return;
			}
			float top = mScrollTrack.Y;
			float height = 0f;
			if (mLines.Count > mLinesPerPage)
			{
				// For example, 100 rows, a page of 20 and a first row of 40 give start 0.4 and end
				// 79/100 = 0.79. With 20 rows or fewer, the thumb has zero height at the top of
				// the track.
				float start = (float)mFirstLine / (float)mLines.Count;
				float end = (float)(mFirstLine + mLinesPerPage + (mLinesPerPage - 1)) / (float)mLines.Count;
				top = mScrollTrack.Y + mScrollTrack.H * start;
				height = mScrollTrack.Y + mScrollTrack.H * end - top;
			}
			Dimension thumb = new Dimension(mScrollTrack.X, top, mScrollTrack.W, height);
			mQuads.SetQuadBounds(5, in thumb);
		}

		/// <summary>
		/// These colour getters fill mLevelColours in level order 0 to 6.
		/// </summary>
		public static ColourRGB GetBeigeLine()
		{
			return Colour.Beige;
		}

		public static ColourRGB GetBlizzardLine()
		{
			return Colour.BlizzardBlue.Lighten(0.2f);
		}

		public static ColourRGB GetYellowLine()
		{
			return Colour.EnergyYellow.Lighten(0.2f);
		}

		public static ColourRGB GetGrayLine()
		{
			return Colour.Gray2.Lighten(0.1f);
		}

		public static ColourRGB GetSelectiveLine()
		{
			return Colour.SelectiveYellow.Lighten(0.3f);
		}

		public static ColourRGB GetDarkRedLine()
		{
			return Colour.Red.Darken(0.5f);
		}

		public static ColourRGB GetRedLine()
		{
			return Colour.Red;
		}

		/// <summary>
		/// One displayed row; WrapKind follows the coding in AddMessage.
		/// </summary>
		public class LogLine
		{
			public Log2.LogLevel2 Level;

			public string Text;

			public byte WrapKind;
		}
	}

}
