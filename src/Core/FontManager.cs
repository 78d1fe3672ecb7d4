/*
 * Keeps a registry of fonts for message windows: one standard slot, addressed as index -1, plus a
 * list of named slots addressed by their list position. CreateFont and its wrappers only register
 * a slot, recording a name and either custom settings or the program's main font. ValidateFonts
 * then loads a renderer for each registered slot. Styles are attached per slot with AddStyle and
 * found by name with FindStyle. Unloading a named font removes its slot, so every later slot's
 * index moves down by one.
 */
using System.Collections.Generic;
using App;
using Engine;
using Microsoft.Xna.Framework;

namespace Core {
    public class FontManager {
        private AppGame game;
        private MessageWindowManager windowManager;
        /// <summary>
        /// Set by ValidateFonts to whether every named slot loaded, and cleared by ReleaseGraphics
        /// and ReleaseAll; IsDirty returns it.
        /// </summary>
        private bool loaded;
        /// <summary>
        /// Named fonts; a slot's position here is the font index that CreateFont returns and that
        /// AddStyle, FindStyle and GetGraphicsAt accept.
        /// </summary>
        private List<FontSlot> slots;
        /// <summary>
        /// Index -1 throughout this class; it sits outside the list, so it is never removed and its
        /// index never shifts.
        /// </summary>
        private FontSlot standardSlot;

        public int SlotCount() {
            return slots.Count;
        }

        public FontManager(AppGame thisprogram, MessageWindowManager sf) {
            game = thisprogram;
            windowManager = sf;
            slots = new List<FontSlot>();
            standardSlot = new FontSlot();
        }

        /// <summary>
        /// Returns the slot index for a named font, 1 when the standard slot was set up, and -2 on
        /// any error. A null loadid targets the standard slot, while an empty one is rejected.
        /// isStandard and font must disagree: the program font takes no settings, and a custom font
        /// needs them.
        /// </summary>
        public int CreateFont(string loadid, TextRenderer.FontSettings font, bool isStandard) {
            if (loadid != null && loadid.Length == 0) {
                Log2.Error("Empty id");
                return -2;
            }

            if (isStandard && font != null) {
                Log2.ReportIncorrectParameters(null);
                return -2;
            }

            if (!isStandard && font == null) {
                Log2.ReportIncorrectParameters(null);
                return -2;
            }

            int num = -1;
            // Named path: reject a duplicate name, then reuse the first slot whose name is empty,
            // else append. Example: with slots "a" and "b" and no empty slot, num becomes 2, which
            // equals SlotCount, so a new slot is added and 2 is returned.
            if (loadid != null) {
                for (int i = 0; i < SlotCount(); i++) {
                    if (loadid.Equals(slots[i].FontName)) {
                        Log2.Error("Font already created: " + loadid);
                        return -2;
                    }
                }
                for (int i = 0; i < SlotCount(); i++) {
                    if (StringExtensions.IsNullOrEmpty(slots[i].FontName)) {
                        num = i;
                        // Pushing i to the end stops the loop, so the first empty slot wins.
                        i = SlotCount();
                    }
                }
                if (num < 0) {
                    num = SlotCount();
                }
            }

            FontSlot item;
            if (num < 0) {
                item = standardSlot;
            } else if (num < SlotCount()) {
                item = slots[num];
            } else {
                item = new FontSlot();
                slots.Add(item);
            }

            // Registering over a loaded slot is refused; it has to be unloaded first.
            if (item.IsLoaded) {
                Log2.Error("Font is already loaded");
                return -2;
            }

            if (isStandard) {
                item.UsesProgramFont = true;
            } else {
                item.UsesProgramFont = false;
                item.Source.CopyFrom(font);
            }

            if (loadid != null) {
                item.FontName = loadid;
            } else {
                // The standard slot gets a fixed name so that the empty-name checks in
                // ValidateFonts and LoadSlot let it load.
                item.FontName = "MWIN_STANDARD_FONT";
            }

            if (loadid != null) {
                return num;
            }
            // The standard path returns 1, not -1, so callers such as TryAddSource can treat any
            // negative result as failure.
            return 1;
        }

        /// <summary>
        /// Sets up the standard slot with custom settings instead of the program font.
        /// </summary>
        public bool TryAddSource(TextRenderer.FontSettings font) {
            if (CreateFont(null, font, false) < 0) {
                return false;
            }
            return true;
        }

        public bool TryCreateStandard() {
            if (CreateFont(null, null, true) < 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Both wrappers require an id, so the call always takes the named path of CreateFont.
        /// </summary>
        public int CreateFontWithSource(string loadid, TextRenderer.FontSettings font) {
            if (string.IsNullOrEmpty(loadid)) {
                Log2.Error("No id specified");
                return -2;
            }
            return CreateFont(loadid, font, false);
        }

        public int CreateStandardFont(string loadid) {
            if (string.IsNullOrEmpty(loadid)) {
                Log2.Error("No id specified");
                return -2;
            }
            return CreateFont(loadid, null, true);
        }

        /// <summary>
        /// Returns the new style's position in the slot's style list, or -1 for a bad index or
        /// input. Example: a slot that already holds two styles returns 2. Width and height must be
        /// positive; colour components are stored unchecked.
        /// </summary>
        public int AddStyle(int fontIndex, string text, float width, float height, float r, float g, float b, float a) {
            FontSlot slot;
            if (fontIndex == -1) {
                slot = standardSlot;
            } else if (fontIndex >= 0 && fontIndex < SlotCount()) {
                slot = slots[fontIndex];
            }
            else {
                Log2.Error("Bad font num : " + fontIndex.ToString() + "(" + SlotCount().ToString() + ")");
                return -1;
            }

            if (StringExtensions.IsNullOrEmpty(text) || width <= 0f || height <= 0f) {
                Log2.ReportCode(Log2.ErrorCode.IncorrectParameters);
                return -1;
            }

            GlyphStyle style = default(GlyphStyle);
            style.StyleName = text;
            style.Size = new Vector2(width, height);
            style.Colour.Set(r, g, b, a);

            slot.Styles.Add(style);
            return slot.Styles.Count - 1;
        }

        public GlyphStyle? FindStyle(int fontIndex, string styleName) {
            FontSlot slot;
            if (fontIndex == -1) {
                slot = standardSlot;
            } else if (fontIndex >= 0 && fontIndex < SlotCount()) {
                slot = slots[fontIndex];
            }
            else {
                Log2.Error("Bad font num : " + fontIndex.ToString() + "(" + SlotCount().ToString() + ")");
                return null;
            }

            if (StringExtensions.IsNullOrEmpty(styleName)) {
                Log2.ReportCode(Log2.ErrorCode.IncorrectParameters);
                return null;
            }

            // Names are compared exactly and the first match is returned, so a later style added
            // under the same name is never found.
            for (int i = 0; i < slot.Styles.Count; i++) {
                if (slot.Styles[i].StyleName.Equals(styleName)) {
                    return slot.Styles[i];
                }
            }
            Log2.Error("Font style '" + styleName + "' not found in font " + fontIndex.ToString() + ".");
            return null;
        }

        /// <summary>
        /// A null id targets the standard slot. Otherwise the first slot with a matching name is
        /// cleared and removed, which shifts later indices: with slots "a", "b" and "c", unloading
        /// "a" moves "b" to 0 and "c" to 1.
        /// </summary>
        public bool UnloadFont(string id) {
            int num = -1;
            if (id != null) {
                for (int i = 0; i < SlotCount(); i++) {
                    if (StringExtensions.EqualsNullSafe(id, slots[i].FontName)) {
                        num = i;
                        i = SlotCount();
                    }
                }
                if (num < 0) {
                    Log2.Error("Font " + id + " does not exist");
                    return false;
                }
            }

            FontSlot item;
            if (num == -1) {
                item = standardSlot;
            } else if (num >= 0 && num < SlotCount()) {
                item = slots[num];
            }
            else {
                Log2.Error("Bad font num " + num.ToString() + " (" + SlotCount().ToString() + ")");
                return false;
            }

            if (string.IsNullOrEmpty(item.FontName) && item.IsLoaded) {
                Log2.Error("Font does not exist");
                return false;
            }

            if (item.Graphics != null) {
                item.Graphics.Unload();
                item.Graphics = null;
            }
            if (item.IsLoaded) {
                item.Source = new TextRenderer.FontSettings("");
                item.IsLoaded = false;
            }
            // Reset also clears the styles, so they must be added again after the font is
            // registered again.
            item.Reset();

            if (id != null && num >= 0 && num < slots.Count) {
                slots.RemoveAt(num);
            }
            return true;
        }

        public bool UnloadStandardFont() {
            return UnloadFont(null);
        }

        public bool UnloadNamedFont(string id) {
            if (string.IsNullOrEmpty(id)) {
                Log2.Error("No id specified");
                return false;
            }
            return UnloadFont(id);
        }

        public void UnloadAllNamedFonts() {
            // Walks backwards because each unload removes the slot at i; walking forwards would
            // skip the slot that moves into i.
            for (int i = SlotCount() - 1; i >= 0; i--) {
                if (!string.IsNullOrEmpty(slots[i].FontName)) {
                    UnloadNamedFont(slots[i].FontName);
                }
            }
        }

        public void ClearAllFonts() {
            UnloadStandardFont();
            UnloadAllNamedFonts();
            // Drops any slots still left, such as those with an empty name, which the loop above
            // skips.
            slots.Clear();
        }

        public bool ValidateFonts() {
            bool flag = true;
            // Starting at -1 takes in the standard slot, but only named slots can make the result
            // false; a missing or failing standard font does not.
            for (int i = -1; i < SlotCount(); i++) {
                FontSlot slot;
                if (i == -1) {
                    slot = standardSlot;
                } else {
                    slot = slots[i];
                }
                if (string.IsNullOrEmpty(slot.FontName) || !LoadSlot(slot)) {
                    if (i >= 0) {
                        flag = false;
                    }
                }
            }
            loaded = flag;
            return flag;
        }

        private bool LoadSlot(FontSlot slot) {
            if (slot == null || string.IsNullOrEmpty(slot.FontName)) {
                Log2.ReportCode(Log2.ErrorCode.IncorrectParameters);
                return false;
            }
            // Slots that are already loaded return at once, so repeated ValidateFonts calls do not
            // reload them.
            if (slot.IsLoaded) {
                return true;
            }
            if (!slot.UsesProgramFont && StringExtensions.IsNullOrEmpty(slot.Source.FontPath)) {
                Log2.Error("No font asset name.");
                return false;
            }

            // A renderer left from an earlier failed load is unloaded before a new one is made.
            if (slot.Graphics != null) {
                Log2.Warn("Font was not null.");
                slot.Graphics.Unload();
                slot.Graphics = null;
            }

            // Program-font slots share game.Canvas and leave Graphics null; only the canvas is
            // asked to load.
            if (slot.UsesProgramFont) {
                if (game.Canvas == null) {
                    Log2.Error("No program main font.");
                    return false;
                }
                if (!game.Canvas.EnsureLoaded()) {
                    Log2.Error("Could not create program main font graphics.");
                    return false;
                }
            }
            else {
                slot.Graphics = new TextRenderer(game, slot.Source);
                if (!slot.Graphics.LoadFont()) {
                    Log2.Error("Could not create font graphics.");
                    return false;
                }
            }

            // IsLoaded is set only after a successful load, so a failed slot is tried again on the
            // next ValidateFonts.
            slot.IsLoaded = true;
            return true;
        }

        public bool IsValid() {
            return ValidateFonts();
        }

        /// <summary>
        /// Unloads renderers and marks every slot unloaded but keeps names, settings and styles, so
        /// a later ValidateFonts can load them again.
        /// </summary>
        public void ReleaseGraphics() {
            for (int i = -1; i < SlotCount(); i++) {
                FontSlot slot;
                if (i == -1) {
                    slot = standardSlot;
                } else {
                    slot = slots[i];
                }
                if (slot.Graphics != null) {
                    slot.Graphics.Unload();
                    slot.Graphics = null;
                }
                slot.IsLoaded = false;
            }
            loaded = false;
        }

        private void ReleaseAll() {
            ReleaseGraphics();
            for (int i = -1; i < SlotCount(); i++) {
                FontSlot slot;
                if (i == -1) {
                    slot = standardSlot;
                } else {
                    slot = slots[i];
                }
                if (slot.Graphics != null) {
                    slot.Graphics.Unload();
                    slot.Graphics = null;
                }
            }
            loaded = false;
        }

        public bool IsDirty() {
            return loaded;
        }

        /// <summary>
        /// -1 selects the standard slot, and values below it, such as the -2 from FindSlotIndex,
        /// give null; every other value goes to GetGraphicsAt.
        /// </summary>
        internal TextRenderer GetFontGraphics(int fontIndex) {
            if (fontIndex == -1) {
                return GetStandardGraphics(true);
            }
            if (fontIndex < -1) {
                return null;
            }
            return GetGraphicsAt(fontIndex);
        }

        public TextRenderer GetStandardGraphics(bool expected = true) {
            if (standardSlot.IsLoaded) {
                if (standardSlot.UsesProgramFont) {
                    return game.Canvas;
                }
                return standardSlot.Graphics;
            }
            if (expected) {
                Log2.Error("No standard font is loaded.");
            }
            return null;
        }

        /// <summary>
        /// Only the first slot with the name counts; if it exists but is not loaded, null is
        /// returned without logging.
        /// </summary>
        public TextRenderer GetNamedGraphics(string id, bool expected) {
            if (string.IsNullOrEmpty(id)) {
                Log2.Error("No id specified");
                return null;
            }
            for (int i = 0; i < SlotCount(); i++) {
                if (id.Equals(slots[i].FontName)) {
                    if (slots[i].IsLoaded) {
                        if (slots[i].UsesProgramFont) {
                            return game.Canvas;
                        }
                        return slots[i].Graphics;
                    }
                    return null;
                }
            }
            if (expected) {
                Log2.Error("Font " + id + " does not exist");
            }
            return null;
        }

        public TextRenderer GetGraphicsAt(int fontIndex) {
            if (fontIndex < 0 || fontIndex >= SlotCount()) {
                return null;
            }

            if (slots[fontIndex].IsLoaded) {
                if (slots[fontIndex].UsesProgramFont) {
                    return game.Canvas;
                }
                return slots[fontIndex].Graphics;
            }
            return null;
        }

        /// <summary>
        /// Maps a name to the index convention that GetFontGraphics uses: -1 for the standard font,
        /// -2 for none or unknown, otherwise the list position.
        /// </summary>
        public int FindSlotIndex(string id, bool expected = true) {
            if (string.IsNullOrEmpty(id)) {
                return -2;
            }
            if (id.Equals("MWIN_FONT_DEFAULT")) {
                return -1;
            }
            if (id.Equals("MWIN_FONT_NONE")) {
                return -2;
            }

            for (int i = 0; i < SlotCount(); i++) {
                if (StringExtensions.EqualsNullSafe(id, slots[i].FontName)) {
                    return i;
                }
            }
            if (expected) {
                Log2.Error("Font " + id + " does not exist");
            }
            return -2;
        }

        ~FontManager() {
            ReleaseAll();
        }

        /// <summary>
        /// One font registration; a null or empty FontName marks the slot as unused.
        /// </summary>
        internal class FontSlot {
            public string FontName;
            public List<GlyphStyle> Styles;
            public TextRenderer.FontSettings Source;
            public TextRenderer Graphics;
            public bool UsesProgramFont;
            public bool IsLoaded;

            public FontSlot() {
                Styles = new List<GlyphStyle>();
                Source = new TextRenderer.FontSettings("");
            }

            /// <summary>
            /// Leaves UsesProgramFont unchanged; CreateFont sets it again on the next registration.
            /// </summary>
            public void Reset() {
                if (Graphics != null) {
                    Graphics.Unload();
                    Graphics = null;
                }
                FontName = null;
                Source = new TextRenderer.FontSettings("");
                IsLoaded = false;
                Styles.Clear();
            }
        }

        public struct GlyphStyle {
            public string StyleName;
            public Vector2 Size;
            public ColourRGBA Colour;
        }
    }
}
