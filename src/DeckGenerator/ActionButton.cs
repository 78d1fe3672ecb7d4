/*
 * A clickable panel control whose header can carry a close button. Binding a handler with
 * BindSimple or BindPress turns that button on. TryMoveFocus then keeps hovered in step with
 * whether the mouse is over the close area; Draw uses hovered for the button's look, and
 * HandleAction fires the handler only while hovered. Escape can fire the same handler through
 * HandleCommand when the binding asked for it.
 */
using Engine;
using App;
using Core;

namespace DeckGenerator {
    public class ActionButton : Control {
        private ScreenScaler scaler;
        private bool hasCloseButton;
        private ControlHandler pressHandler;
        private SimpleHandler simpleHandler;
        private bool closeOnEscape;
        private bool hovered;
        private LocalizedText closeLabel;

        /// <summary>
        /// The scaler supplies pointScaleY, which converts the layout's header height to screen
        /// units in Draw and TryMoveFocus.
        /// </summary>
        public ActionButton(MessageWindowManager manager, string id, Page page, string title, string fontName, float x, float y, float width, float height) : base(manager, id, page, ControlKind.ActionButton, title, fontName, x, y, width, height) {
            scaler = manager.Host.GetGameData();
            ResetState();
        }

        ~ActionButton() {
            ResetState();
        }

        /// <summary>
        /// Clears both handlers, the close button and hover state, so a fresh or reset button has
        /// no close action until one is bound again.
        /// </summary>
        public override void ResetState() {
            GetTextMetrics();
            hasCloseButton = false;
            simpleHandler = null;
            pressHandler = null;
            closeOnEscape = false;
            hovered = false;
        }

        /// <summary>
        /// Binding a handler turns on the close button. Both overloads create the "X" label
        /// that the button draws.
        /// </summary>
        public void BindSimple(SimpleHandler handler, bool escapeCloses) {
            hasCloseButton = true;
            closeLabel = new LocalizedText("X");
            simpleHandler = handler;
            closeOnEscape = escapeCloses;
            initialized = true;
        }
        
        /// <summary>
        /// This overload also creates the "X" label that the button draws.
        /// </summary>
        public void BindPress(ControlHandler handler, bool escapeCloses) {
            hasCloseButton = true;
            closeLabel = new LocalizedText("X");
            pressHandler = handler;
            closeOnEscape = escapeCloses;
            initialized = true;
        }

        internal override void CancelPress() {
            hovered = false;
        }

        internal override void Draw() {
            if (Host == null || Host.Textures == null) {
                return;
            }
            MessageWindowManager.WindowLayout layout = GetTextMetrics();
            // Header height in screen units; for example, 20 layout points with a pointScaleY of
            // 1.5 give 30.
            float headerHeight = layout.PanelHeaderHeight * scaler.pointScaleY;
            if (!CanBeClicked()) {
                return;
            }

            // Tint is passed to the button draws only when HasBackground is set; otherwise null is
            // passed.
            ColourRGBA? ColourRGBA;
            if (HasBackground) {
                ColourRGBA = Tint;
            }
            else {
                ColourRGBA = null;
            }
            // With a title, the header and body are drawn as two strips: with an H of 200 and a
            // header of 30, the body starts 30 below Y and is 170 tall.
            if (HasFirstText()) {
                float w = Bounds2.W;
                EndClip();
                Host.Textures.DrawButtonAt(Host.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton25), TextureButtonManager.ButtonState2.Normal, Bounds2.X, Bounds2.Y, w, headerHeight, ColourRGBA);
                Host.Textures.DrawButtonAt(Host.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton26), TextureButtonManager.ButtonState2.Normal, Bounds2.X, Bounds2.Y + headerHeight, Bounds2.W, Bounds2.H - headerHeight, ColourRGBA);
                // Bounds2.H is shrunk to the header height so that ApplyScissor and RenderDefault
                // see only the header, then restored before the rest of Draw.
                float h2 = Bounds2.H;
                Bounds2.H = headerHeight;
                ApplyScissor();
                PrepareFrame();
                RenderDefault();
                Bounds2.H = h2;
            }
            else {
                EndClip();
                this.DrawStateRect(TextureButtonManager.ButtonState2.Normal, Bounds2.X, Bounds2.Y, Bounds2.W, Bounds2.H);
                ApplyScissor();
            }
            if (hasCloseButton && Controller != null) {
                // The close button sits against the right edge: it is PanelCloseWidth wide and
                // PanelCloseMargin in from the edge.
                float buttonX = Bounds2.X + Bounds2.W - layout.PanelCloseWidth - layout.PanelCloseMargin;
                float h;
                // The inset is taken from both top and bottom; a header that is too short, such as
                // 10 with an inset of 6 giving -2, skips the close button.
                h = headerHeight - layout.PanelCloseInset - layout.PanelCloseInset;
                if (h >= 0f) {
                    TextureButtonManager.ButtonState2 ecode;
                    if (hovered) { 
                        ecode = TextureButtonManager.ButtonState2.Hover;
                    } else {
                        ecode = TextureButtonManager.ButtonState2.Normal;
                    }

                    Host.Textures.DrawButtonAt(Host.Textures.GetStandardButtonIndex(TextureButtonManager.StandardButton.StandardButton27), ecode, buttonX, Bounds2.Y + layout.PanelCloseInset, layout.PanelCloseWidth, h, ColourRGBA);
                    // PrepareFrame has already run in the title branch, so it is called here only
                    // when there is no title.
                    if (!HasFirstText()) {
                        PrepareFrame();
                    }

                    Host.DrawTextTop(FontId, TextRenderer.HorizontalAlignment.Center, 0f, buttonX, Bounds2.Y + layout.PanelCloseInset, layout.PanelCloseWidth, h, Controller.ScreenBounds, closeLabel, true, true, false);
                }
            }
            RefreshBounds();
        }

        /// <summary>
        /// Only a press of button 0 while hovering fires a handler, and pressHandler is used first
        /// if both are bound. Other buttons and releases over the close area still return true
        /// without firing.
        /// </summary>
        internal override bool HandleAction(sbyte button, bool released, byte clickCount, bool consumed) {
            if (!CanHandle(button, released, clickCount)) {
                return false;
            }
            if (hovered) {
                if (button != 0) {
                    return true;
                }
                if (released) {
                    return true;
                }
                if (pressHandler != null) {
                    ControlEvent controlEvent = CreateEventArgs();
                    pressHandler(Host, controlEvent, 0, 0);
                }
                else if (simpleHandler != null) {
                    simpleHandler();
                }
                return true;
            }
            return false;
        }

        internal override void LayoutChildren() {
        }

        /// <summary>
        /// Only recomputes hovered and always returns false. The hit area spans the full header
        /// height from the top edge, while the drawn button is inset.
        /// </summary>
        internal override bool TryMoveFocus() {
            if (!IsActive()) {
                return false;
            }
            if (!hasCloseButton || Controller == null || Host == null) {
                return false;
            }
            MessageWindowManager.WindowLayout layout = GetTextMetrics();
            float headerHeight = layout.PanelHeaderHeight * scaler.pointScaleY;
            Dimension rect = new Dimension(Bounds2.X + Bounds2.W - layout.PanelCloseWidth - layout.PanelCloseMargin, Bounds2.Y, layout.PanelCloseWidth, headerHeight);
            hovered = Host.IsMouseOver(rect, null);
            return false;
        }

        internal override bool IsDragging() {
            return false;
        }

        /// <summary>
        /// Escape fires the bound handler only when escapeCloses was set, and FilterKey then
        /// receives true; every other key goes to FilterKey with false.
        /// </summary>
        internal override bool HandleCommand(VirtualKey key) {
            if (!IsReady2()) {
                return false;
            }
            if (key == VirtualKey.Escape && closeOnEscape) {
                if (pressHandler != null) {
                    ControlEvent controlEvent = CreateEventArgs();
                    pressHandler(Host, controlEvent, 0, 0);
                }
                else if (simpleHandler != null) {
                    simpleHandler();
                }
                return FilterKey(key, true);
            }
            return FilterKey(key, false);
        }

        internal override void Press() {
            base.Press();
        }

        internal override void Release() {
            base.Release();
        }
    }
}
