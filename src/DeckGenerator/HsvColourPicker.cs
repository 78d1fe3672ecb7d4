/*
 * Edits a colour kept as hue, saturation and value through three child sliders, one per component,
 * each drawn over a 360×32 gradient texture. Slider input reaches OnSliderChanged, which calls
 * UpdateFromSliders to copy the three slider values into hsv and then RedrawTextures.
 * RedrawTextures repaints the gradients, writes the RGB form of hsv into any bound colour holder,
 * and then either raises an activation event or marks the control dirty. In the other direction,
 * SetColour, Sync and BindHolder convert an RGB value to HSV, store it in hsv and move the sliders
 * through SyncSliders. CreateTextures builds the textures, pixel buffers and hue table only when
 * the host is open, and Teardown releases them again.
 */
using App;
using Core;
using Engine;
using Microsoft.Xna.Framework;
using System;

namespace DeckGenerator
{
    public class HsvColourPicker : Core.Control
    {
        /// <summary>
        /// Signature of the handler stored by SetValue; RaiseOnClick invokes it with this picker as
        /// the argument.
        /// </summary>
        public delegate void ColourChangedHandler(HsvColourPicker picker);
        /// <summary>
        /// Holds the CPU-side pixels for one bar. CreateTextures sizes it to 360×32 entries in
        /// row-major order, so pixel (i, j) sits at j*360+i. The constructor leaves it empty, and
        /// RedrawTextures skips empty buffers.
        /// </summary>
        public class PixelBuffer
        {
            public Color[] Pixels = new Color[0];
        }
        private const int TextureWidth = 360;
        private const int TextureHeight = 32;

        private HsvColourPicker.ColourChangedHandler changedHandler;
        /// <summary>
        /// The only stored colour; every getter converts it to RGB on demand. H is in degrees, and
        /// S and V come from sliders ranged 0..1. Reset in the constructor overwrites this initial
        /// value.
        /// </summary>
        private Engine.ColourHSV hsv = new Engine.ColourHSV(180f, 1f, 1f);
        /// <summary>
        /// Index 0 is hue, 1 is saturation and 2 is value; sliders and textures use the same
        /// indexing.
        /// </summary>
        private HsvColourPicker.PixelBuffer[] pixelBuffers = new HsvColourPicker.PixelBuffer[3];
        private Slider[] sliders = new Slider[3];
        /// <summary>
        /// Pure hue for each whole degree (S = V = 1), filled in CreateTextures. RedrawTextures
        /// indexes it by the truncated hue and uses it to paint the hue bar.
        /// </summary>
        private Engine.ColourRGB[] hueColours = new Engine.ColourRGB[360];
        private Core.ManagedTexture[] textures = new Core.ManagedTexture[3];

        public HsvColourPicker(Core.MessageWindowManager tb, string name, Core.Page parent, string styleGame, string styleEngine, float x, float y, float w, float h) : base(tb, name, parent, Core.Control.ControlKind.ColourPicker, styleGame, styleEngine, x, y, w, h)
        {
            // Slots start null so that the sync guard in Reset skips the sliders. CreateSliders
            // then fills only the slots that are still empty, so a slider that Reset already built
            // is not built a second time.
            for (int i = 0; i < 3; i++)
            {
                sliders[i] = null;
                pixelBuffers[i] = new HsvColourPicker.PixelBuffer();
            }
            Reset();
            CreateSliders();
        }

        public override void Reset()
        {
            // The reset colour is hue 180 with half saturation and half value.
            hsv.H = 180;
            hsv.S = 0.5f;
            hsv.V = 0.5f;
            initialized = true;
            // While the host is open, sliders and textures are rebuilt; CreateTextures paints the
            // new gradients.
            if (Host.IsOpen())
            {
                CreateSliders();
                CreateTextures();
            }
            // Moves existing sliders to the reset colour, which also redraws and pushes the colour
            // to any binding.
            if (sliders[0] != null)
            {
                SyncSliders();
            }
        }

        internal override bool CreateTextures()
        {
            // On failure, textures built earlier in the loop stay assigned, and only the failing
            // slot is set to null.
            if (!base.CreateTextures())
            {
                return false;
            }
            for (int i = 0; i < 3; i++)
            {
                int w = 360;
                int h = 32;
                textures[i] = new Core.ManagedTexture(Host2, null, false);
                if (!textures[i].CreateTexture(ref w, ref h, true, null))
                {
                    textures[i] = null;
                    return false;
                }
            }
            // Each hue entry uses S = V = 1. Bar 0 paints these entries directly, and bars 1 and 2
            // blend the entry for the current hue.
            for (int j = 0; j < 360; j++)
            {
                Engine.ColourHSV hsl = new Engine.ColourHSV(j, 1f, 1f);
                hueColours[j] = App.ColourHSVExtensions.ToColourRGB(hsl);
            }
            for (int i = 0; i < 3; i++)
            {
                // 11520 = 360 × 32, one Color per texel of a bar texture.
                pixelBuffers[i] = new HsvColourPicker.PixelBuffer();
                pixelBuffers[i].Pixels = new Color[11520];
            }
            // Passes false, so this first paint raises no activation event.
            RedrawTextures(false);
            return true;
        }

        internal override void Teardown()
        {
            // GPU textures are released before the buffers are dropped. After this, RedrawTextures
            // finds null buffers and textures and paints nothing.
            for (int i = 0; i < 3; i++)
            {
                if (textures[i] != null)
                {
                    textures[i].ReleaseTexture();
                    textures[i] = null;
                }
            }
            for (int i = 0; i < 3; i++)
            {
                if (pixelBuffers[i] != null)
                {
                    pixelBuffers[i].Pixels = null;
                    pixelBuffers[i] = null;
                }
            }
            base.Teardown();
        }

        public bool CreateSliders()
        {
            if (Host != null && Host.Textures != null)
            {
                // Only empty slots are filled, so calling this again keeps the existing sliders
                // and their values.
                for (int i = 0; i < 3; i++)
                {
                    if (sliders[i] == null)
                    {
                        string name = "Colour_HS_" + i;
                        // Each slider starts with the picker's full bounds; LayoutChildren at the
                        // end then stacks them vertically.
                        sliders[i] = new Slider(Host, name, Canvas, "MWIN_TEXBUT_NONE", null, Bounds.X, Bounds.Y, Bounds.W, Bounds.H);
                        if (i == 0)
                        {
                            // Hue spans 0..359 degrees; saturation and value span 0..1.
                            sliders[i].SetRange(0f, 359f, -1f, -1f);
                        }
                        else
                        {
                            sliders[i].SetRange(0f, 1f, -1f, -1f);
                        }
                        sliders[i].Parent = this;
                        // The slider index i is passed to the handler, and OnSliderChanged uses it
                        // to check that slot.
                        sliders[i].SetClickHandler(OnSliderChanged, i, 0, false);
                        sliders[i].SetUniformScale(0.6f);
                    }
                }
                LayoutChildren();
            }
            else
            {
                // Without a manager or textures, all sliders are dropped. The following
                // SyncSliders then has no bar to set and leaves hsv unchanged.
                for (int i = 0; i < 3; i++)
                {
                    sliders[i] = null;
                }
            }
            // Runs in both branches: it pushes hsv into whichever sliders exist and redraws.
            SyncSliders();
            return true;
        }

        public void SetColour(in ColourRGB col, bool gSend = false)
        {
            // If the converted colour matches hsv, nothing is overwritten and the sliders stay
            // where they are.
            ColourHSV chsl = App.ColourRGBExtensions.ToColourHSV(col);
            if (!chsl.IsSameAs(hsv))
            {
                hsv.CopyFrom(chsl);
                SyncSliders();
            }
            // Pushes the colour even when it has not changed, so a bound holder receives the RGB
            // value as converted back from hsv.
            PushColour();
            // An activation event is raised only when the caller asks for it and IsBusy(false)
            // holds; otherwise the control is just marked dirty.
            if (gSend && IsBusy(false))
            {
                Control.ControlEvent gMessage = CreateEventArgs();
                gMessage.InProgress = false;
                base.Activate(gMessage);
                return;
            }
            MarkDirty();
        }

        public void SetColourRgba(in ColourRGBA col, bool gSend = false)
        {
            // Alpha is dropped; the picker edits only RGB.
            ColourRGB rgb = new ColourRGB(col.R, col.G, col.B);
            SetColour(rgb, gSend);
        }

        public void SetValue<T>(T col, HsvColourPicker.ColourChangedHandler gFunction)
        {
            // The colour is applied with gSend false, and the handler is stored afterwards,
            // replacing any earlier one.
            ApplyColour(col, false);
            this.changedHandler = gFunction;
        }

        internal override void RaiseOnClick()
        {
            this.changedHandler?.Invoke(this);
        }

        private void ApplyColour<T>(T col, bool gSend)
        {
            // Dispatch is by exact runtime type. The round trip through object lets the generic T
            // be cast to the struct, and any other type is logged and ignored.
            if (col.GetType() == typeof(ColourRGB))
            {
                Engine.ColourRGB rgb = (Engine.ColourRGB)(object)col;
                SetColour(rgb, gSend);
                return;
            }
            else if (col.GetType() == typeof(ColourRGBA))
            {
                Engine.ColourRGBA rgba = (Engine.ColourRGBA)(object)col;
                SetColourRgba(rgba, gSend);
                return;
            }
            Log2.Error("Unsupported type:" + col.GetType());
            return;
        }

        public void BindHolder(ColourRGBHolder col)
        {
            // A null holder unbinds the control and leaves the current colour in place.
            if (col == null)
            {
                base.BindColour(null);
                return;
            }
            base.BindColour(col);
            // Pulls the holder's value into the picker. SetColour then pushes the value back, so
            // after binding the holder holds the converted colour.
            ColourRGB rgb = col.GetValue();
            SetColour(rgb);
        }

        public void PushColour()
        {
            // Writes only when the control is bound to a colour holder; otherwise nothing happens.
            if (Binding.Kind != Control.SourceKind.Colour)
            {
                return;
            }
            if (Binding.ColourHolder == null)
            {
                return;
            }
            Binding.ColourHolder.SetValue(App.ColourHSVExtensions.ToColourRGB(hsv));
        }

        /// <summary>
        /// Pulls the holder's value into the picker, the reverse of PushColour, and does nothing
        /// when no colour holder is bound.
        /// </summary>
        public void Sync(bool gSend = false)
        {
            if (Binding.Kind != Control.SourceKind.Colour)
            {
                return;
            }
            if (Binding.ColourHolder == null)
            {
                return;
            }
            ColourRGB cRGB = Binding.ColourHolder.GetValue();
            SetColour(cRGB, gSend);
        }

        public ColourRGB GetColour()
        {
            return App.ColourHSVExtensions.ToColourRGB(hsv);
        }

        public void CopyColour(out ColourRGB col)
        {
            col = App.ColourHSVExtensions.ToColourRGB(hsv);
            return;
        }

        /// <summary>
        /// Only R, G and B are overwritten; the caller's alpha stays as it was.
        /// </summary>
        public void CopyColourRgba(ref ColourRGBA col)
        {
            ColourRGB rgb = App.ColourHSVExtensions.ToColourRGB(hsv);
            col.R = rgb.R;
            col.G = rgb.G;
            col.B = rgb.B;
        }

        internal override void Press()
        {
            base.Press();
        }

        internal override void Release()
        {
            // Each slider is released before the picker itself, so no slider is left holding a
            // press.
            for (int i = 0; i < 3; i++)
            {
                if(sliders[i] != null)
                {
                    sliders[i].Release();
                }
            }
            base.Release();
        }

        internal override void LayoutChildren()
        {
            float spacingY = 2f;
            // Stacks the three bars with a 2-unit gap between them. For example, Bounds.H = 100
            // gives bars (100 − 4) / 3 = 32 high at Y, Y+34 and Y+68. Null sliders are skipped
            // without advancing curY, so the remaining bars move up.
            float heightPerScrollBar = (Bounds.H - spacingY * 2f) / 3f;
            float curY = Bounds.Y;
            for (int i = 0; i < 3; i++)
            {
                if (sliders[i] != null)
                {
                    Dimension scrollbarDim = new Dimension(Bounds.X, curY, Bounds.W, heightPerScrollBar);
                    sliders[i].SetBoundsFrom(scrollbarDim);
                    curY += spacingY + heightPerScrollBar;
                }
            }
        }

        internal override void Draw()
        {
            // Nothing is drawn without a host, without host textures, or while the control cannot
            // be clicked.
            if (Host == null)
            {
                return;
            }
            if (Host.Textures == null)
            {
                return;
            }
            if (!CanBeClicked())
            {
                return;
            }
            base.DrawCurrentState(ResolveState());
            for (int i = 0; i < 3; i++)
            {
                if (sliders[i] != null)
                {
                    if(textures[i] != null)
                    {
                        // Each gradient texture is fitted to its slider's current screen bounds
                        // and flushed before the slider frame, so the frame is drawn over the
                        // gradient.
                        textures[i].SetDimension(sliders[i].GetScreenBounds());
                        textures[i].Flush();
                    }
                    sliders[i].DrawFrame();
                }
            }
            RenderDefault();
            RefreshBounds();
        }

        public void OnSliderChanged(Core.MessageWindowManager tb, Core.Control.ControlEvent evt, int i, int j)
        {
            if (sliders[i] == null)
            {
                return;
            }
            // Reads all three sliders, not just slider i, and passes gSend true so the change can
            // raise an activation event.
            UpdateFromSliders(true);
        }

        internal override bool HandleAction(sbyte s, bool down, byte d, bool hover)
        {
            if (!CanHandle(s, down, d))
            {
                return false;
            }
            // On phones and tablets, focus first moves to the slider under the pointer.
            if (PlatformDetector.IsPhoneOrTablet())
            {
                TryMoveFocus();
            }
            bool res = false;
            // Input goes to every slider without stopping at the first one that takes it; the
            // result is true if any slider consumed it.
            for (int i = 0; i < 3; i++)
            {
                if (sliders[i] != null)
                {
                    if (sliders[i].HandleAction(s, down, d, hover))
                    {
                        res = true;
                    }
                }
            }
            return res;
        }

        internal override void CancelPress()
        {
            for (int i = 0; i < 3; i++)
            {
                if (sliders[i] != null)
                {
                    sliders[i].CancelPress();
                }
            }
        }

        internal override bool HandleScroll(float c)
        {
            // The scroll delta is ignored unless the control is fully active; otherwise it goes to
            // every slider.
            if (!IsFullyActive())
            {
                return false;
            }
            bool res = false;
            for (int i = 0; i < 3; i++)
            {
                if (sliders[i] != null)
                {
                    if (sliders[i].HandleScroll(c))
                    {
                        res = true;
                    }
                }
            }
            return res;
        }

        internal override bool TryMoveFocus()
        {
            if (Controller == null)
            {
                return false;
            }
            // If bounds overlap, the last slider under the mouse wins.
            int rm = -1;
            for (int i = 0; i < 3; i++)
            {
                if (sliders[i] != null && Host != null)
                {
                    if (Host.IsMouseOver(sliders[i].Bounds2, null))
                    {
                        rm = i;
                    }
                }
            }
            // DragState is recomputed on each call: it is 1 while any slider drags, and held is
            // the last dragging index.
            DragState = 0;
            int held = -1;
            for (int i = 0; i < 3; i++)
            {
                if (sliders[i] != null && sliders[i].IsDragging())
                {
                    DragState = 1;
                    held = i;
                }
            }
            if (held < 0)
            {
                // With no drag in progress, hovered sliders other than the one under the mouse are
                // released, so only one slider looks active.
                for (int i = 0; i < 3; i++)
                {
                    if (sliders[i] != null && i != rm && ((Core.Control)sliders[i]).IsHovered() && !IsDragging())
                    {
                        sliders[i].Release();
                    }
                }
            }
            // A dragging slider keeps focus ahead of the one under the mouse.
            if (held >= 0)
            {
                sliders[held].TryMoveFocus();
                return true;
            }
            if (rm >= 0)
            {
                // Presses the slider under the mouse only if it is not already hovered, then gives
                // it focus.
                if (!((Core.Control)sliders[rm]).IsHovered())
                {
                    sliders[rm].Press();
                }
                sliders[rm].TryMoveFocus();
                return true;
            }
            return false;
        }

        internal override bool IsDragging()
        {
            for (int i = 0; i < 3; i++)
            {
                if (sliders[i] != null && sliders[i].IsDragging())
                {
                    return true;
                }
            }
            return false;
        }

        internal override bool HandleCommand(VirtualKey _act)
        {
            // Always returns false; this picker consumes no commands.
            return false;
        }

        public void UpdateFromSliders(bool gSend)
        {
            if (Host == null)
            {
                return;
            }
            // All three sliders are required, because hsv is rebuilt from the three of them
            // together.
            if (sliders[0] == null || sliders[1] == null || sliders[2] == null)
            {
                Log2.Error("No scrollbars");
                return;
            }
            float oldH = hsv.H;
            float oldS = hsv.S;
            float oldV = hsv.V;
            hsv.H = sliders[0].GetFloatValue();
            hsv.S = sliders[1].GetFloatValue();
            hsv.V = sliders[2].GetFloatValue();
            // Only hue is clamped here, for example a reading of 365 becomes 359. S and V rely on
            // the 0..1 ranges set in CreateSliders.
            if (hsv.H < 0f)
            {
                hsv.H = 0f;
            }
            if (hsv.H > 359f)
            {
                hsv.H = 359f;
            }
            // Redraws when any component changed, or whenever gSend forces a redraw and event.
            if (hsv.H != oldH || hsv.S != oldS || hsv.V != oldV || gSend)
            {
                RedrawTextures(gSend);
            }
        }

        public void RedrawTextures(bool gSend)
        {
            if (Host == null)
            {
                return;
            }
            // The border widths come from the text metrics, and the border colour from the host
            // settings.
            Core.MessageWindowManager.WindowLayout border = GetTextMetrics();
            Core.MessageWindowManager.WindowSettings style = Host.Settings;
            int borderX = border.BorderX;
            int borderY = border.BorderY;
            // Truncates the hue to index hueColours; 200.7 uses entry 200.
            int hue = (int)hsv.H;
            Engine.ColourRGB b = new Engine.ColourRGB((float)hsv.V, (float)hsv.V, (float)hsv.V);
            Engine.ColourRGB rgb = hueColours[hue];
            // Gives the hue at the current saturation but full value: 1 − S + S·c. For example,
            // pure red (1, 0, 0) with S = 0.5 gives (1, 0.5, 0.5).
            float r = 1f - hsv.S + (float)hsv.S * hueColours[hue].R;
            float g = 1f - hsv.S + (float)hsv.S * hueColours[hue].G;
            float b2 = 1f - hsv.S + (float)hsv.S * hueColours[hue].B;
            Engine.ColourRGB rgb2 = new Engine.ColourRGB((byte)0, (byte)0, (byte)0);
            Engine.ColourRGB rgb3 = new Engine.ColourRGB(r, g, b2);
            for (int bar = 0; bar < 3; bar++)
            {
                if (pixelBuffers[bar] != null)
                {
                    if (pixelBuffers[bar].Pixels != null)
                    {
                        if (pixelBuffers[bar].Pixels.Length != 0)
                        {
                            for (int i = 0; i < 360; i++)
                            {
                                // t runs from 0 in the first column to exactly 1 in the last; inv
                                // is the left colour's weight.
                                float t = (float)i / 359f;
                                float inv = 1f - t;
                                for (int j = 0; j < 32; j++)
                                {
                                    int index = j * 360 + i;
                                    pixelBuffers[bar].Pixels[index].A = byte.MaxValue;
                                    // Pixels within borderX of the left and right edges, or within
                                    // borderY of the top and bottom, take the border colour
                                    // instead of the gradient. Alpha is always 255.
                                    if ((borderX > 0 && (i < borderX || i >= 360 - borderX)) || (borderY > 0 && (j < borderY || j >= 32 - borderY)))
                                    {
                                        pixelBuffers[bar].Pixels[index].R = (byte)(style.BorderColour.R * (float)byte.MaxValue);
                                        pixelBuffers[bar].Pixels[index].G = (byte)(style.BorderColour.G * (float)byte.MaxValue);
                                        pixelBuffers[bar].Pixels[index].B = (byte)(style.BorderColour.B * (float)byte.MaxValue);
                                        continue;
                                    }
                                    if (bar == 0)
                                    {
                                        pixelBuffers[bar].Pixels[index].R = (byte)(hueColours[i].R * (float)byte.MaxValue);
                                        pixelBuffers[bar].Pixels[index].G = (byte)(hueColours[i].G * (float)byte.MaxValue);
                                        pixelBuffers[bar].Pixels[index].B = (byte)(hueColours[i].B * (float)byte.MaxValue);
                                        continue;
                                    }
                                    // The saturation bar blends from grey at the current value on
                                    // the left to the pure hue on the right.
                                    if (bar == 1)
                                    {
                                        pixelBuffers[bar].Pixels[index].R = (byte)((b.R * inv + rgb.R * t) * (float)byte.MaxValue);
                                        pixelBuffers[bar].Pixels[index].G = (byte)((b.G * inv + rgb.G * t) * (float)byte.MaxValue);
                                        pixelBuffers[bar].Pixels[index].B = (byte)((b.B * inv + rgb.B * t) * (float)byte.MaxValue);
                                        continue;
                                    }
                                    // The value bar blends from black on the left to the hue at
                                    // the current saturation, at full value, on the right.
                                    pixelBuffers[bar].Pixels[index].R = (byte)((rgb2.R * inv + rgb3.R * t) * (float)byte.MaxValue);
                                    pixelBuffers[bar].Pixels[index].G = (byte)((rgb2.G * inv + rgb3.G * t) * (float)byte.MaxValue);
                                    pixelBuffers[bar].Pixels[index].B = (byte)((rgb2.B * inv + rgb3.B * t) * (float)byte.MaxValue);
                                }
                            }
                        }
                    }
                }
            }
            for (int i = 0; i < 3; i++)
            {
                if (pixelBuffers[i] != null)
                {
                    if (pixelBuffers[i].Pixels != null)
                    {
                        if (pixelBuffers[i].Pixels.Length != 0)
                        {
                            // An upload failure is logged per bar, and the remaining bars are
                            // still uploaded.
                            try
                            {
                                if (textures[i] != null)
                                {
                                    if (textures[i].HasTexture())
                                    {
                                        textures[i].Texture().SetData(pixelBuffers[i].Pixels);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Log2.LogException(ex, "Col " + i);
                            }
                        }
                    }
                }
            }
            PushColour();
            // InProgress is true while any slider is still dragging, so listeners can tell a live
            // drag from a final value.
            if (gSend && IsBusy(false))
            {
                Control.ControlEvent gMessage = CreateEventArgs();
                gMessage.InProgress = false;
                for (int i = 0; i < 3; i++)
                {
                    if (sliders[i].IsDragging())
                    {
                        gMessage.InProgress = true;
                    }
                }
                base.Activate(gMessage);
                return;
            }
            MarkDirty();
        }

        public void SyncSliders()
        {
            // Each existing slider is set from hsv. The redraw that follows uses gSend false, so
            // syncing raises no activation event.
            if (sliders[0] != null)
            {
                sliders[0].SetValue(hsv.H, false);
            }
            if (sliders[1] != null)
            {
                sliders[1].SetValue(hsv.S, false);
            }
            if (sliders[2] != null)
            {
                sliders[2].SetValue(hsv.V, false);
            }
            RedrawTextures(false);
        }

        public void RelayEvent(Core.MessageWindowManager tb, Core.Control.ControlEvent evt, int i, int j, object o)
        {
            if (o == null)
            {
                return;
            }
            // The event is forwarded to the picker passed in o, which need not be this instance.
            HsvColourPicker picker = (HsvColourPicker)o;
            picker.OnSliderChanged(tb, evt, i, j);
        }
    }
}
