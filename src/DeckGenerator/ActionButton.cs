using Engine;
using App;
using Core;

namespace DeckGenerator {
    /// <summary>
    /// A titled panel. It draws a header strip and, once a handler is bound, a close button at the
    /// right of the header that fires on a left click or on Escape.
    /// </summary>
    public class ActionButton : Control {
        private ScreenScaler scaler;
        private bool hasCloseButton;
        private ControlHandler pressHandler;
        private SimpleHandler simpleHandler;
        private bool closeOnEscape;
        private bool hovered;
        private LocalizedText closeLabel;

        public ActionButton(MessageWindowManager manager, string id, Page page, string title, string fontName, float x, float y, float width, float height) : base(manager, id, page, ControlKind.BEG, title, fontName, x, y, width, height) {
            scaler = manager.Host.GetGameData();
            ResetState();
        }

        ~ActionButton() {
            ResetState();
        }

        public override void ResetState() {
            BG();
            hasCloseButton = false;
            simpleHandler = null;
            pressHandler = null;
            closeOnEscape = false;
            hovered = false;
        }

        /// <summary>
        /// Binding a handler turns on the close button. Only this overload creates the "X" label
        /// that the button draws.
        /// </summary>
        public void BindSimple(SimpleHandler handler, bool escapeCloses) {
            hasCloseButton = true;
            closeLabel = new LocalizedText("X");
            simpleHandler = handler;
            closeOnEscape = escapeCloses;
            vf = true;
        }
        
        /// <summary>
        /// This overload leaves closeLabel as a previous bind set it; it may be null.
        /// </summary>
        public void BindPress(ControlHandler handler, bool escapeCloses) {
            hasCloseButton = true;
            pressHandler = handler;
            closeOnEscape = escapeCloses;
            vf = true;
        }

        internal override void ClearPressed() {
            hovered = false;
        }

        internal override void Render() {
            if (vU == null || vU.Textures == null) {
                return;
            }
            MessageWindowManager.WindowLayout layout = BG();
            float headerHeight = layout.Bhu * scaler.pointScaleY;
            if (!BC()) {
                return;
            }

            ColourRGBA? ColourRGBA;
            if (vz) {
                ColourRGBA = Wa;
            }
            else {
                ColourRGBA = null;
            }
            // Draws the header strip and the body separately. vw.H is shortened to the header
            // height for the header drawing steps, then restored.
            if (au()) {
                float w = vw.W;
                Bi();
                vU.Textures.DrawButtonAt(vU.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton25), TextureButtonManager.ButtonState2.Normal, vw.X, vw.Y, w, headerHeight, ColourRGBA);
                vU.Textures.DrawButtonAt(vU.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton26), TextureButtonManager.ButtonState2.Normal, vw.X, vw.Y + headerHeight, vw.W, vw.H - headerHeight, ColourRGBA);
                float h2 = vw.H;
                vw.H = headerHeight;
                Bh();
                Bf();
                BE();
                vw.H = h2;
            }
            else {
                Bi();
                this.A(TextureButtonManager.ButtonState2.Normal, vw.X, vw.Y, vw.W, vw.H);
                Bh();
            }
            if (hasCloseButton && vu != null) {
                // The button sits at the right edge of the header, inset by Bhv, and is BhV wide.
                float buttonX = vw.X + vw.W - layout.BhV - layout.Bhv;
                float h;
                // Uses the header height less a BhW margin above and below. The button is skipped
                // when the margins take more than the header.
                h = headerHeight - layout.BhW - layout.BhW;
                if (h >= 0f) {
                    TextureButtonManager.ButtonState2 ecode;
                    if (hovered) { 
                        ecode = TextureButtonManager.ButtonState2.Hover;
                    } else {
                        ecode = TextureButtonManager.ButtonState2.Normal;
                    }

                    vU.Textures.DrawButtonAt(vU.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton27), ecode, buttonX, vw.Y + layout.BhW, layout.BhV, h, ColourRGBA);
                    if (!au()) {
                        Bf();
                    }

                    vU.a(WD, TextRenderer.HorizontalAlignment.Center, 0f, buttonX, vw.Y + layout.BhW, layout.BhV, h, vu.Zr, closeLabel, true, true, false);
                }
            }
            Bc();
        }

        internal override bool HandleInput(sbyte button, bool released, byte clickCount, bool consumed) {
            if (!A(button, released, clickCount)) {
                return false;
            }
            // Fires only on a press of button 0; releases and other buttons are still consumed, so
            // they do not reach controls underneath.
            if (hovered) {
                if (button != 0) {
                    return true;
                }
                if (released) {
                    return true;
                }
                // When both handlers are set, pressHandler wins and simpleHandler is not called.
                if (pressHandler != null) {
                    ControlEvent controlEvent = ba();
                    pressHandler(vU, controlEvent, 0, 0);
                }
                else if (simpleHandler != null) {
                    simpleHandler();
                }
                return true;
            }
            return false;
        }

        internal override void OnLayout() {
        }

        internal override bool UpdateHover() {
            if (!Bw()) {
                return false;
            }
            if (!hasCloseButton || vu == null || vU == null) {
                return false;
            }
            MessageWindowManager.WindowLayout layout = BG();
            float headerHeight = layout.Bhu * scaler.pointScaleY;
            // The hit area spans the full header height, while the drawn button is inset by BhW.
            Dimension rect = new Dimension(vw.X + vw.W - layout.BhV - layout.Bhv, vw.Y, layout.BhV, headerHeight);
            hovered = vU.A(rect, null);
            // Always returns false, so updating the hover state never claims the event.
            return false;
        }

        internal override bool CanFocus() {
            return false;
        }

        internal override bool HandleKey(VirtualKey key) {
            if (!BY()) {
                return false;
            }
            // With closeOnEscape off, Escape passes on like any other key.
            if (key == VirtualKey.Escape && closeOnEscape) {
                if (pressHandler != null) {
                    ControlEvent controlEvent = ba();
                    pressHandler(vU, controlEvent, 0, 0);
                }
                else if (simpleHandler != null) {
                    simpleHandler();
                }
                return A(key, true);
            }
            return A(key, false);
        }

        internal override void LayoutChanged() {
            base.LayoutChanged();
        }

        internal override void Refresh() {
            base.Refresh();
        }
    }
}
