using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using App;
using Engine;

namespace Core
{
    public partial class MessageWindowManager
    {
        /// <summary>
        /// Controller input sent to the windows through SendInput. The pad buttons arrive as press
        /// and release pairs (None and DragEnd are the A button, Tap and DragStart the B button,
        /// Wheel and WheelEnd the X button, Hover and HoverEnd the Y button); Scroll, Zoom, Escape
        /// and Back move left, right, up and down.
        /// </summary>
        public enum InputKind
        {
            None = 0,
            DragEnd,
            Tap,
            DragStart,
            Wheel,
            WheelEnd,
            Hover,
            HoverEnd,
            Scroll,
            Zoom,
            Escape,
            Back,
            Menu,
            Start,
            ShoulderLeft,
            ShoulderRight,
            LineUp,
            LineDown,
            PageUp,
            PageDown,
            Options
        }

        /// <summary>
        /// One controller input. Handled marks a held (repeated) press.
        /// </summary>
        public struct InputEvent
        {
            public InputKind Kind;
            public bool Pressed;
            public bool Handled;
        }

        /// <summary>
        /// How a popup was closed. None is a cancel (escape or the manager closing), Confirmed the
        /// first button, No the second and Closed the third.
        /// </summary>
        public enum PopupResult
        {
            None = 0,
            Confirmed,
            No,
            Closed
        }

        public delegate void PopupCallback(PopupResult result);

        /// <summary>
        /// Measurements the controls and windows of one layout are drawn with. The manager holds
        /// one per AppGame.Layout in Slots.
        /// </summary>
        public class WindowLayout
        {
            public float DefaultWidth = 120f;
            public float DefaultHeight = 30f;
            public float ButtonHeight = 30f;
            public float RowHeight = 30f;
            public float SideButtonWidth = 120f;
            public float BorderWidth = 4f;
            public float BorderScale = 0f;
            public int BorderX = 2;
            public int BorderY = 2;
            public float MarginX = 4f;
            public float MarginY = 4f;
            public float PaddingX = 6f;
            public float PaddingY = 6f;
            public float TextPadding = 4f;
            public Vector2 TextScale = new Vector2(1f, 1f);
            public Vector2 FontScale = new Vector2(1f, 1f);
            public TextRenderer.VerticalAlignment VerticalAlignment = TextRenderer.VerticalAlignment.Middle;
            /// <summary>How far each line of a two-line caption moves away from the centre.</summary>
            public float TwoLineOffset = 8f;
            /// <summary>Scale for the text offset of a control; a positive Y also scales TwoLineOffset.</summary>
            public Vector2 FrameOffsetScale = new Vector2(0f, 0f);

            public float TitleBarHeight = 24f;
            public Vector2 TitleButtonSize = new Vector2(20f, 20f);
            public Vector2 TitleButtonMargin = new Vector2(2f, 2f);
            public bool TitleButtonsRight = true;
            public Vector2 TitleFontScale = new Vector2(1f, 1f);
            public TextRenderer.VerticalAlignment TitleVerticalAlignment = TextRenderer.VerticalAlignment.Middle;

            public float ArrowWidth = 16f;
            public float ArrowHeight = 16f;
            public float ArrowMargin = 2f;
            public float ArrowGap = 2f;
            public float ChoiceArrowWidth = 16f;
            public float ChoiceArrowHeight = 16f;
            public float ChoiceArrowMargin = 4f;
            public float ChoiceTextPadding = 4f;
            public float SpinArrowWidth = 14f;
            public float SpinArrowHeight = 8f;
            public float CheckBoxWidth = 20f;
            public float CheckBoxHeight = 20f;
            public float CheckBoxMargin = 4f;
            public float CheckBoxGap = 6f;

            public float ScrollBarWidth = 16f;
            public float ScrollBarHeight = 16f;
            public float ScrollBarSlotWidth = 18f;
            public float ScrollThumbWidth = 12f;
            public float ScrollThumbHeight = 12f;
            public float ThumbWidth = 12f;
            public float ThumbHeight = 20f;
            public float TrackMargin = 2f;
            public float TrackPadding = 2f;
            public float EndWidth = 12f;
            public float EndHeight = 20f;
            public float EndMargin = 0f;

            public float ListPaddingX = 4f;
            public float ListScrollBarWidth = 16f;
            public float ListThumbWidth = 10f;
            public float ListTrackInset = 4f;
            public float ListMinThumbHeight = 16f;

            /// <summary>Ring insets, as fractions of the control size.</summary>
            public float RingInset = 0.05f;
            public float RingInnerInset = 0.05f;

            public float TableDividerWidth = 1f;
            public float TableHeadingSpacing = 2f;
            public float TableHeadingHeight = 24f;
            public float TableHeadingOffset = 0f;

            public float GraphHorzPadding = 4f;
            public float GraphVertPadding = 4f;
            public float GraphBarPadding = 2f;
            public float GraphLabelPadding = 4f;
            public float GraphMarkPadding = 2f;
            public float GraphMarkerSize = 4f;

            public float PanelHeaderHeight = 24f;
            public float PanelCloseWidth = 20f;
            public float PanelCloseMargin = 4f;
            public float PanelCloseInset = 2f;

            /// <summary>
            /// A copy with every length multiplied by scale (fractions and flags stay as they are).
            /// </summary>
            public WindowLayout Scaled(float scale)
            {
                WindowLayout copy = (WindowLayout)MemberwiseClone();
                foreach (System.Reflection.FieldInfo field in typeof(WindowLayout).GetFields())
                {
                    if (field.Name == "BorderScale" || field.Name == "RingInset" || field.Name == "RingInnerInset")
                    {
                        continue;
                    }
                    if (field.FieldType == typeof(float))
                    {
                        field.SetValue(copy, (float)field.GetValue(this) * scale);
                    }
                    else if (field.FieldType == typeof(int))
                    {
                        field.SetValue(copy, (int)Math.Round((int)field.GetValue(this) * scale));
                    }
                }
                copy.TitleButtonSize = TitleButtonSize * scale;
                copy.TitleButtonMargin = TitleButtonMargin * scale;
                return copy;
            }
        }

        /// <summary>
        /// A custom texture for one button state: the file, how it is loaded, the texture
        /// coordinates and the tint.
        /// </summary>
        public class ButtonLayout
        {
            public string FileName;
            public ManagedTexture Texture;
            public bool LoadFlag;
            public ManagedTexture.TextureAlphaMode AlphaMode;
            public byte SliceMode;
            public float U0;
            public float V0;
            public float U1 = 1f;
            public float V1 = 1f;
            public bool IsFullTexture = true;
            public float Red = 1f;
            public float Green = 1f;
            public float Blue = 1f;
            public float Alpha = 1f;
        }

        /// <summary>
        /// Custom textures for the four button states, indexed by TextureButtonManager.ButtonState2
        /// (Normal to Disabled).
        /// </summary>
        public class ButtonLayoutSet
        {
            public ButtonLayout[] States;

            public ButtonLayoutSet()
            {
                States = new ButtonLayout[TextureButtonManager.StateCount];
                for (int i = 0; i < States.Length; i++)
                {
                    States[i] = new ButtonLayout();
                }
            }
        }

        public delegate LocalizedText ButtonFactory(int index, Control button);

        public delegate string AutoplayCallback(int index, Control list);

        /// <summary>
        /// What a change asks of the screen: nothing, a redraw, a redraw that keeps rendering
        /// going, or a layout refresh before the redraw.
        /// </summary>
        public enum RedrawMode
        {
            None = 0,
            Redraw,
            Refresh,
            Invalidate
        }

        /// <summary>
        /// One entry of a button menu popup: its caption, what it runs, and whether it takes the
        /// focus when the menu opens.
        /// </summary>
        public class ChoiceEntry
        {
            public string Text;
            public Control.SimpleHandler Action;
            public bool IsDefault;

            public ChoiceEntry(string text, Control.SimpleHandler action, bool isDefault)
            {
                Text = text;
                Action = action;
                IsDefault = isDefault;
            }
        }

        public delegate void ChoiceCallback(int index);

        public delegate bool TextValidator(string text);

        public delegate void SelectionChangedHandler(Control selected, Control previous, bool dispose);

        /// <summary>
        /// One named set of skin measurements (SkinLoader fills five of them).
        /// </summary>
        public class DimensionSet
        {
            public float ButtonSize;
            public Vector2 BackFillEdge;
            public Vector2 BackFillPicMargin;
            public float BackFillCorner;
            public float BackFillVertEdge;
            public float BackFillMarginSpacerX;
            public float Back1HeadingNameMarginY;
            public float Back1HeadingMarginY;
            public float Back1HeadHeightY;
            public float Back1HeadMarginY;
            public float Back2MarginX;
            public float Back2HeightY;
            public float TitleWidthX;
            public float TitleExcessX;
            public float Back1HeadWidthX;
            public float Back1HeadingHeightY;
            public float Back3WidthX;
            public float Back3HeightY;
            public float Back1HeadingLeftMarginX;
            public float Back1HeadingLineHeightY;
            public float Back1HeadingWidthX;
            public float Back1HeadingRightMarginX;
            public float Back1HeadingTextHeightY;
            public float Back1HeadingBodyHeightY;
            public float Back1HeadingIndentX;
            public float Back1HeadingExcessY;
            public float ImageMarginX;
            public float DetailButtonHeight;
            public float SingleButtonBackMargin;
            public float DoubleButtonBackMargin;
            public float DoubleButtonBackMarginY;
            public float ButtonBackMarginExtra;
        }

        /// <summary>
        /// A text style: the glyph scale text drawn with it gets.
        /// </summary>
        public class TextStyle
        {
            public float Width = 1f;
            public float Height = 1f;
        }

        /// <summary>
        /// Drawing options shared by every control of the manager.
        /// </summary>
        public class WindowSettings
        {
            public bool ClipText = true;
            public bool ClipControls = true;
            public bool AnimateHover = true;
            public bool IsCursorVisible = true;
            public bool ScaleWindows = true;
            public float UiScale = 1f;
            public float ButtonScale = 1f;
            public bool DrawUsingEffect;
            public float NightAlphaThreshold;
            public int LetterSpacing;
            public bool UsePositionOffset;
            /// <summary>Alpha multiplier for controls of a window without focus.</summary>
            public float InactiveAlpha = 0.6f;
            public ColourRGBA BorderColour = new ColourRGBA(0.2f, 0.2f, 0.2f, 1f);
            /// <summary>When nonzero, back is handled only after a visible group is chosen.</summary>
            public int BackGroupMode;

            /// <summary>Lists draw their frame and empty rows past the last item; the program's list draw handlers take only item indexes.</summary>
            public bool ListDrawsFrame;
            public bool ListShowsState = true;
            public bool ListHoverWhenIdle;
            public ColourRGBA ListBorderColour = new ColourRGBA(0.3f, 0.3f, 0.3f, 1f);
            public ColourRGBA ListTextColour = new ColourRGBA(1f, 1f, 1f, 1f);
            public ColourRGBA ListSelectionColour = new ColourRGBA(0.2f, 0.4f, 0.8f, 1f);
            /// <summary>0: hover only under the pointer on touch devices, 2: ignore focus.</summary>
            public int ChoiceHoverMode;

            public bool DrawRingBackground = true;
            public bool DrawRingProgress = true;
            public bool DrawRingHighlight;
            public float RingStartAngle = -1f;

            public bool TableSelectionEnabled = true;
            public bool TableAlternateRows = true;
            public bool TableAutoWidth;
            public bool TableColumnDividers = true;

            public DeckGenerator.GraphControl.ChartKind GraphKind;
            public bool GraphShowBody = true;
            public DeckGenerator.GraphControl.TickStyle GraphTickStyle;
            public bool GraphShowGrid = true;
            public ColourRGB GraphPrimaryColour = new ColourRGB(0.2f, 0.6f, 1f);
            public ColourRGB GraphSecondaryColour = new ColourRGB(1f, 0.6f, 0.2f);
            public ColourRGB GraphGridColour = new ColourRGB(0.4f, 0.4f, 0.4f);
            public ColourRGB GraphLineColour = new ColourRGB(1f, 1f, 1f);

            /// <summary>Defaults SetButtonDefaults sets for the windows and buttons the manager builds.</summary>
            public string DefaultWindowTexture = "MWIN_TEXBUT_DEFAULT";
            public string DefaultButtonTexture = "MWIN_TEXBUT_DEFAULT";
            public string DefaultButtonFont;
            public string DefaultTitleTexture = "MWIN_TEXBUT_DEFAULT";
            public string DefaultTitleFont;
            public ColourRGBA ButtonColour = new ColourRGBA(1f, 1f, 1f, 1f);
            public Vector2 ButtonTextScale = new Vector2(1f, 1f);
            public ColourRGBA HighlightColour = new ColourRGBA(1f, 1f, 1f, 1f);
            public Vector2 HighlightTextScale = new Vector2(1f, 1f);
            public TextRenderer.HorizontalAlignment ButtonAlignment = TextRenderer.HorizontalAlignment.Center;

            public List<TextStyle> TextStyles = new List<TextStyle>() { new TextStyle() };

            public bool UseDimensionSets;
            public int DimensionSetIndex;
            public DimensionSet[] DimensionSets;

            public WindowSettings()
            {
                DimensionSets = new DimensionSet[LayoutCount];
                for (int i = 0; i < DimensionSets.Length; i++)
                {
                    DimensionSets[i] = new DimensionSet();
                }
            }
        }

        public delegate void CloseHandler();

        public delegate void PanelCallback(Control panel);

        public enum ButtonIdKind
        {
            Ok = 0,
            Cancel
        }

        /// <summary>
        /// Draws the focus highlight and the dimming behind modal windows.
        /// </summary>
        public class HighlightPainter
        {
            private readonly MessageWindowManager owner;

            public HighlightPainter(MessageWindowManager owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Darkens the whole screen by amount (0 none, 1 black).
            /// </summary>
            public void DrawDimOverlay(float amount)
            {
                if (amount <= 0f || owner.Textures == null)
                {
                    return;
                }
                ISize size = owner.Host.ViewportManager.CurrentSize();
                int index = owner.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton31);
                owner.Textures.DrawButtonAt(index, TextureButtonManager.ButtonState2.Normal, 0f, 0f, size.W, size.H, new ColourRGBA(0f, 0f, 0f, Math.Min(amount, 1f)));
            }

            /// <summary>
            /// Outlines the control that has the keyboard or pad focus, or the highlighted option
            /// of the highlighted control.
            /// </summary>
            public void Highlight(Control control)
            {
                if (control == null || owner.Textures == null || !control.IsShown())
                {
                    return;
                }
                Dimension area = control.GetScreenBounds();
                if ((object)control == (object)owner.highlightedControl && owner.activeFrameSet)
                {
                    area = owner.ActiveFrame;
                }
                int index = owner.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton34);
                owner.Textures.DrawButtonAt(index, TextureButtonManager.ButtonState2.Hover, area.X, area.Y, area.W, area.H, owner.Settings.HighlightColour);
            }
        }

        public const int LayoutCount = 5;

        /// <summary>
        /// Ids of the overlay textures, indexed by TextureButtonManager.Overlay.
        /// </summary>
        public static readonly string[] OverlayButtonNames = new string[TextureButtonManager.OverlayCount]
        {
            "StdOverlayMenu", "StdOverlaySettings", "StdOverlayClose", "StdOverlayPrev", "StdOverlayNext"
        };

        /// <summary>
        /// Ids of the standard textures, indexed by TextureButtonManager.StandardButton. Slots
        /// 18 to 24 have no standard id.
        /// </summary>
        public static readonly string[] StandardButtonNames = new string[TextureButtonManager.StandardButtonCount]
        {
            "StdWinBack", "StdWinTitle", "StdButtonHide", "StdButtonBack", "StdButtonBack2",
            "StdLeftArrow", "StdRightArrow", "StdUpArrow", "StdDownArrow", "StdScrollButton",
            "StdScrollBack", "StdVScrollButton", "StdVScrollBack", "StdListOpenMain", "StdListOpenTop",
            "StdListOpenBot", "StdListOpenSel", "StdCheckButton", null, null,
            null, null, null, null, null,
            "StdBackHeading", "StdBackMain", "StdPushButton", "StdTextEdit", "StdChoice",
            "StdPanel", "StdBlack", "StdWhite", "StdProgress", "StdOutline"
        };

        /// <summary>
        /// The standard slot a texture id names, or null when it names none.
        /// </summary>
        public static TextureButtonManager.StandardButton? FindStandardButton(string id, bool report)
        {
            if (StringExtensions.IsNullOrEmpty(id))
            {
                return null;
            }
            for (int i = 0; i < StandardButtonNames.Length; i++)
            {
                if (StandardButtonNames[i] != null && StandardButtonNames[i] == id)
                {
                    return (TextureButtonManager.StandardButton)i;
                }
            }
            if (report)
            {
                Log2.Error("Not a standard texture: " + id);
            }
            return null;
        }
    }
}
