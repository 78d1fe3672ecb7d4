/*
 * Keeps a registry of image files and named, multi-state buttons built from them, and draws those
 * buttons either stretched or sliced into three or nine pieces. Files are registered by id into
 * textureSources. Buttons are then created in textureButtons, and each of a button's four state
 * images points at a source by its list position. The fixed standard and overlay slots store
 * button positions, with -1 marking an empty slot. Sources must be registered before any button
 * that names them, and LoadTextures must run before drawing, because DrawButtonAt returns false
 * while a source has no loaded texture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App;
using Hud;

namespace Core
{
    public class TextureButtonManager
    {
        /// <summary>
        /// Normal through Disabled are 0..3 and are used directly as indexes into
        /// TextureButton.States. Unset and None are negative, so they are not valid indexes;
        /// DrawButtonAt rejects them before indexing.
        /// </summary>
        public enum ButtonState2
        {
            Unset = -2,
            None = -1,
            Normal = 0,
            Hover,
            Pressed,
            Disabled
        }

        /// <summary>
        /// Overlay values 0..4 index the overlays slot array, and FindOverlay maps them to
        /// MessageWindowManager.OverlayButtonNames by the same position.
        /// </summary>
        public enum Overlay
        {
            Overlay0 = 0,
            Overlay1,
            Overlay2,
            Overlay3,
            Overlay4
        }

        // all of the standard textures
        public enum StandardButton
        {
            StandardButton0 = 0,
            StandardButton1,
            StandardButton2,
            StandardButton3,
            StandardButton4,
            StandardButton5,
            StandardButton6,
            StandardButton7,
            StandardButton8,
            StandardButton9,
            StandardButton10,
            StandardButton11,
            StandardButton12,
            StandardButton13,
            StandardButton14,
            StandardButton15,
            StandardButton16,
            StandardButton17,
            StandardButton18,
            StandardButton19,
            StandardButton20,
            StandardButton21,
            StandardButton22,
            StandardButton23,
            StandardButton24,
            StandardButton25,
            StandardButton26,
            StandardButton27,
            StandardButton28,
            StandardButton29,
            StandardButton30,
            StandardButton31,
            StandardButton32,
            StandardButton33,
            StandardButton34
        };

        /// <summary>
        /// One registered image file. Buttons refer to it by its position in textureSources, not by
        /// reference.
        /// </summary>
        public class TextureSource
        {
            public string Id;
            public string FilePath;
            public bool Premultiply;
            public ManagedTexture.TextureAlphaMode LoadMode;
            /// <summary>
            /// Stays null until LoadTextures creates it. It is set back to null when loading fails
            /// or the textures are unloaded, and draw calls check for that.
            /// </summary>
            public ManagedTexture Texture;
        }

        /// <summary>
        /// The image for one button state: which source it uses, the sub-rectangle of that source,
        /// and an optional tint.
        /// </summary>
        public class ButtonStateImage
        {
            /// <summary>
            /// Position in textureSources, or -1 for no image. A state left at -1 makes the draw
            /// methods fall back to the Normal state.
            /// </summary>
            public int TextureIndex;
            public Engine.TexCoords Coords;

            /// <summary>
            /// When false, Tint is ignored at draw time, even if it holds a value from an earlier
            /// SetButtonStateColour call.
            /// </summary>
            public bool UseColour;
            public Engine.ColourRGBA Tint;

            /// <summary>
            /// Every state starts with no texture, full texture coordinates and a reset tint, so a
            /// state that is never assigned only acts as a fallback to Normal.
            /// </summary>
            public ButtonStateImage()
            {
                TextureIndex = -1;
                Coords.SetFull();
                Tint.Reset();
            }
        }

        /// <summary>
        /// A named button with four state images plus the slicing and padding settings that
        /// DrawButtonAt applies to every state.
        /// </summary>
        public class TextureButton
        {
            private string id;

            public string GetId()
            {
                return id;
            }

            private void SetId(string value)
            {
                id = value;
            }

            public StandardButton? StandardSlot;    // used to identify standard textures

            /// <summary>
            /// Always four entries, in ButtonState2 order from Normal to Disabled, and all of them
            /// are filled by the constructor.
            /// </summary>
            public ButtonStateImage[] States;

            /// <summary>
            /// The slicing code only reads these counts as "greater than 1": any value above 1
            /// turns slicing on along that axis, and 0 or 1 draws the image stretched.
            /// </summary>
            public int HorizontalTiles;
            public int VerticalTiles;

            /// <summary>
            /// Fraction of the state image's texture width used by each side cap. For example, 0.25
            /// maps the left cap to 0..0.25, the middle to 0.25..0.75 and the right cap to 0.75..1
            /// of the image's U range.
            /// </summary>
            public float HorizontalSplit;

            /// <summary>
            /// The same as HorizontalSplit, but for the top and bottom caps along V.
            /// </summary>
            public float VerticalSplit;

            public float HorizontalBorder;   // border specified in 'points', so scale for various resolutions

            public float VerticalBorder;

            /// <summary>
            /// Total extra width: DrawButtonAt widens the rectangle by this amount and shifts it
            /// left by half, so it grows evenly on both sides.
            /// </summary>
            public float PaddingX;

            /// <summary>
            /// Extra height added above the rectangle; the top edge moves up by this amount.
            /// </summary>
            public float PaddingY;

            /// <summary>
            /// Extra height added below the rectangle, with the top edge left where it is.
            /// </summary>
            public float PaddingBottom;


            /// <summary>
            /// Allocates one ButtonStateImage per state so that States[(int)state] never hits a
            /// null entry for states 0..3.
            /// </summary>
            public TextureButton()
            {
                States = new ButtonStateImage[4];

                for (int i = 0; i < 4; i++)
                {
                    States[i] = new ButtonStateImage();
                }
            }

            /// <summary>
            /// Sets the id and tags StandardSlot from the standard-button lookup. A null or empty
            /// id clears the tag, which RemoveStandardButton and RemoveOverlay rely on when they
            /// detach a button.
            /// </summary>
            public void SetButtonId(string buttonId)
            {
                SetId(buttonId);

                if (StringExtensions.IsNotNullOrEmpty(buttonId))
                {
                    StandardSlot = MessageWindowManager.FindStandardButton(buttonId, false);
                }
                else
                {
                    StandardSlot = null;
                }
            }
        }

        /// <summary>
        /// Positions in this list are stored in ButtonStateImage.TextureIndex. The list is only
        /// appended to or cleared as a whole, so stored positions stay valid.
        /// </summary>
        public List<TextureSource> textureSources = new List<TextureSource>();
        /// <summary>
        /// Positions in this list are the button handles kept in standardButtons, overlays and the
        /// callers of DrawButtonAt. It is only appended to or cleared as a whole.
        /// </summary>
        public List<TextureButton> textureButtons = new List<TextureButton>();

        private AppGame game;
        /// <summary>
        /// Provides fitX and fitY, which DrawButtonAt multiplies into the slice borders.
        /// </summary>
        private ScreenScaler screenScaler;
        private MessageWindowManager messageWindows;
        private bool texturesLoaded = false;
        /// <summary>
        /// Matches the length of TextureButton.States.
        /// </summary>
        public const int StateCount = 4;
        /// <summary>
        /// Button position for each StandardButton slot, or -1 when the slot is empty. The length
        /// 35 matches StandardButtonCount and the number of enum members.
        /// </summary>
        private int[] standardButtons = new int[35];
        public const int StandardButtonCount = 35;
        public const int OverlayCount = 5;
        /// <summary>
        /// Button position for each Overlay slot, or -1 when empty. The length matches
        /// OverlayCount.
        /// </summary>
        private int[] overlays = new int[5];

        /// <summary>
        /// Every slot starts empty (-1), so lookups on slots that were never assigned fail their
        /// range checks and return null or -1.
        /// </summary>
        internal TextureButtonManager(AppGame game, MessageWindowManager messageWindows)
        {
            this.game = game;
            this.messageWindows = messageWindows;

            screenScaler = game.GetGameData();

            for (int i = 0; i < 35; i++)
            {
                standardButtons[i] = -1;
            }

            for (int i = 0; i < 5; i++)
            {
                overlays[i] = -1;
            }
        }

        /// <summary>
        /// Adds a file to the registry only if it, or one of the fallback paths below, exists. The
        /// path that is actually found is the one stored. Ids are not checked for duplicates, and
        /// lookups by id return the first match.
        /// </summary>
        public bool AddTextureSource(string id, string path, bool premultiply, ManagedTexture.TextureAlphaMode loadMode)
        {
            if (string.IsNullOrEmpty(path))
            {
                Log2.Error("No filename passed in");
                return false;
            }

            // Fallbacks run only when the given path is missing. Both of them build the .xnb name
            // by dropping the last four characters, so btn.png becomes btn.xnb.
            if (!DataFile.FileExists(path, false))
            {
                int found = 0;

                // just in case the art is moved out of gfx
                if (path.StartsWith(PlatformDetector.AssetsFolder + "/"))
                {
                    if (!path.StartsWith(PlatformDetector.AssetsFolder + "/Graphics/"))
                    {
                        // A path of the assets folder followed by ui/btn.png is first retried as
                        // assets folder/Graphics/ui/btn.png, and then as assets
                        // folder/Graphics/ui/btn.xnb.
                        string graphicsPath = PlatformDetector.AssetsFolder + "/Graphics/" + path.Substring(PlatformDetector.AssetsFolder.Length + 1);
                        if (DataFile.FileExists(graphicsPath, false))
                        {
                            path = graphicsPath;
                            found = 1;
                        }
                        else if (!graphicsPath.EndsWith(".xnb"))
                        {
                            string xnbPath = graphicsPath.Substring(0, graphicsPath.Length - 4) + ".xnb";
                            if (DataFile.FileExists(xnbPath, false))
                            {
                                path = xnbPath;
                                found = 1;
                            }
                        }
                    }
                }

                // When the Graphics retry fails, path still holds the caller's original value, so
                // this check tries the .xnb form of the original path.
                if (found == 0)
                {
                    // image may have been converted .xnb
                    if (!path.EndsWith(".xnb"))
                    {
                        string xnbPath = path.Substring(0, path.Length - 4) + ".xnb";
                        if (DataFile.FileExists(xnbPath, false))
                        {
                            path = xnbPath;
                            found = 1;
                        }
                    }
                }

                if (found == 0)
                {
                    Log2.Error("File does not exist: " + path);
                    return false;
                }
            }

            // Texture is left null here. Nothing is read from disk until LoadTextures.
            TextureSource source = new TextureSource();
            source.Id = id;
            source.FilePath = path;
            source.Premultiply = premultiply;
            source.LoadMode = loadMode;

            textureSources.Add(source);

            return true;
        }

        /// <summary>
        /// Files that ManagedTexture identifies as images are loaded with premultiply on and Auto
        /// alpha mode. Any other file is loaded with premultiply off and no alpha mode.
        /// </summary>
        public bool AddTextureFile(string id, string path)
        {
            if (StringExtensions.IsNullOrEmpty(path))
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            // The second argument is passed as false to IsImageFile.
            if (ManagedTexture.IsImageFile(path, false))
            {
                return AddTextureSource(id, path, true, ManagedTexture.TextureAlphaMode.Auto);
            }

            return AddTextureSource(id, path, false, ManagedTexture.TextureAlphaMode.None);
        }

        /// <summary>
        /// Builds a button and appends it to the list. Any state whose texture id is null or empty
        /// keeps TextureIndex -1 and is drawn as Normal. An id that is null, empty or already in
        /// use returns null and adds nothing.
        /// </summary>
        public TextureButton CreateTextureButton(string id, string normalTexture, Engine.TexCoords normalCoords, string hoverTexture, Engine.TexCoords hoverCoords, string pressedTexture, Engine.TexCoords pressedCoords, string disabledTexture, Engine.TexCoords disabledCoords)
        {
            if (string.IsNullOrEmpty(id))
            {
                Log2.Error("Invalid ID passed in");
                return null;
            }

            // Ids must be unique among buttons, because every lookup by id returns the first
            // match.
            for (int i = 0; i < textureButtons.Count; i++)
            {
                if (id.Equals(textureButtons[i].GetId()))
                {
                    Log2.Error("Texture button alread exits: " + id);
                    return null;
                }
            }

            // SetButtonId runs before the state images are set, so StandardSlot is tagged even if
            // a texture lookup fails later.
            TextureButton button = new TextureButton();
            button.SetButtonId(id);

            if (!string.IsNullOrEmpty(normalTexture))
            {
                SetStateImage(button, ButtonState2.Normal, normalTexture, normalCoords);
            }

            if (!string.IsNullOrEmpty(hoverTexture))
            {
                SetStateImage(button, ButtonState2.Hover, hoverTexture, hoverCoords);
            }

            if (!string.IsNullOrEmpty(pressedTexture))
            {
                SetStateImage(button, ButtonState2.Pressed, pressedTexture, pressedCoords);
            }

            if (!string.IsNullOrEmpty(disabledTexture))
            {
                SetStateImage(button, ButtonState2.Disabled, disabledTexture, disabledCoords);
            }

            // The defaults keep the tile counts at 1, so the 16-point borders have no effect until
            // SetButtonSlicing raises a tile count above 1.
            button.HorizontalTiles = 1;
            button.HorizontalSplit = 0;
            button.VerticalTiles = 1;
            button.VerticalSplit = 0;
            button.HorizontalBorder = 16;
            button.VerticalBorder = 16;

            textureButtons.Add(button);

            // This is the button added just above, since the list was only appended to.
            return textureButtons[textureButtons.Count - 1];
        }

        /// <summary>
        /// Uses one texture and one set of coordinates for all four states.
        /// </summary>
        public TextureButton CreateUniformTextureButton(string id, string texture, Engine.TexCoords coords)
        {
            return CreateTextureButton(id, texture, coords, texture, coords, texture, coords, texture, coords);
        }

        /// <summary>
        /// First gives every state the normal texture with new TexCoords(true) coordinates, then
        /// replaces Hover, Pressed and Disabled with their own textures where ids are given.
        /// </summary>
        public TextureButton CreateTextureButtonWithOverlays(string id, string normalTexture, string hoverTexture, string pressedTexture, string disabledTexture)
        {
            TextureButton button = CreateUniformTextureButton(id, normalTexture, new Engine.TexCoords(true));

            if (button == null)
            {
                return null;
            }

            // If an override id names no registered source, SetStateImage has already reset that
            // state to -1, so the state falls back to Normal instead of keeping the normal texture
            // copy.
            if (!string.IsNullOrEmpty(hoverTexture))
            {
                SetStateImage(button, ButtonState2.Hover, hoverTexture, new Engine.TexCoords(true));
            }

            if (!string.IsNullOrEmpty(pressedTexture))
            {
                SetStateImage(button, ButtonState2.Pressed, pressedTexture, new Engine.TexCoords(true));
            }

            if (!string.IsNullOrEmpty(disabledTexture))
            {
                SetStateImage(button, ButtonState2.Disabled, disabledTexture, new Engine.TexCoords(true));
            }

            return button;
        }

        /// <summary>
        /// Uses the same texture, with new TexCoords(true) coordinates, for every state.
        /// </summary>
        public TextureButton CreateSimpleButton(string id, string texture)
        {
            return CreateUniformTextureButton(id, texture, new Engine.TexCoords(true));
        }

        /// <summary>
        /// Registers a source and a button under the same id, so the button's states look up the
        /// source by the button id. If the source is added but button creation fails (for example a
        /// duplicate button id), the source stays registered.
        /// </summary>
        public TextureButton AddTextureButton(string id, string path, bool premultiply, ManagedTexture.TextureAlphaMode loadMode)
        {
            if (!AddTextureSource(id, path, premultiply, loadMode))
            {
                return null;
            }

            return CreateSimpleButton(id, id);
        }

        public TextureButton CreateButtonFromFile(string id, string path)
        {
            return AddTextureButton(id, path, false, ManagedTexture.TextureAlphaMode.None);
        }

        /// <summary>
        /// Copies the Normal state image into Hover, Pressed and Disabled. Fails when the button is
        /// unknown or Normal has no texture.
        /// </summary>
        private bool CopyNormalState(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                Log2.Error("Invalid ID passed in");
                return false;
            }

            int buttonIndex = -1;

            // The loop does not stop at a match, so a duplicated id resolves to the last button
            // with it.
            for (int i = 0; i < textureButtons.Count; i++)
            {
                if (id.Equals(textureButtons[i].GetId()))
                {
                    buttonIndex = i;
                }
            }

            if (buttonIndex < 0)
            {
                Log2.Error("Could not find texture button: " + id);
                return false;
            }

            TextureButton button = textureButtons[buttonIndex];
            ButtonStateImage normal = button.States[0];

            if (normal.TextureIndex < 0)
            {
                Log2.Error("No normal state texture set on button: " + id);
                return false;
            }

            // Indexes 1..3 are Hover, Pressed and Disabled, per ButtonState2.
            for (int i = 1; i <= 3; i++)
            {
                ButtonStateImage target = button.States[i];
                Log2.WarnNotTested(null);
                ObjectCopier.CopyMembersFrom(target, normal);
            }

            return true;
        }

        /// <summary>
        /// The state's TextureIndex is cleared before any check. A failed call therefore leaves the
        /// state with no image, not with the one it had before.
        /// </summary>
        private bool SetStateImage(TextureButton button, ButtonState2 state, string textureId, Engine.TexCoords coords)
        {
            if (button != null)
            {
                button.States[(int)state].TextureIndex = -1;
            }

            if (button == null || string.IsNullOrEmpty(textureId))
            {
                Log2.Error("Invalid parameters passed in");
                return false;
            }

            int textureIndex = -1;

            // Takes the first source whose id matches. Setting i to Count ends the loop right
            // after the match.
            for (int i = 0; i < textureSources.Count; i++)
            {
                if (StringExtensions.EqualsNullSafe(textureSources[i].Id, textureId))
                {
                    textureIndex = i;
                    i = textureSources.Count;
                }
            }

            if (textureIndex < 0)
            {
                Log2.Error("Texture does not exist: " + textureId);
                return false;
            }

            ButtonStateImage image = button.States[(int)state];

            image.TextureIndex = textureIndex;
            // The coordinates are copied into the existing Coords value through CopyFrom.
            image.Coords.CopyFrom(coords);

            return true;
        }

        /// <summary>
        /// Resolves a button id to its list position and then assigns the image the same way as the
        /// overload that takes the button object.
        /// </summary>
        private bool SetStateImage(string buttonId, ButtonState2 state, string textureId, Engine.TexCoords coords)
        {
            if (string.IsNullOrEmpty(buttonId) || string.IsNullOrEmpty(textureId))
            {
                Log2.Error("Invalid parameters passed in");
                return false;
            }

            int buttonIndex = FindButtonIndex(buttonId);

            if (buttonIndex < 0)
            {
                Log2.Error("Texture Button does not exist: " + buttonId);
                return false;
            }

            return SetStateImage(textureButtons[buttonIndex], state, textureId, coords);
        }

        /// <summary>
        /// Replaces all six slicing values at once. The split values are texture fractions, the
        /// borders are in points, and slicing only happens along an axis whose tile count is above
        /// 1.
        /// </summary>
        public bool SetButtonSlicing(string buttonId, int horizontalTiles, float horizontalSplit, float horizontalBorder, int verticalTiles, float verticalSplit, float verticalBorder)
        {
            int buttonIndex = FindButtonIndex(buttonId);

            if (buttonIndex < 0)
            {
                Log2.Error("Texture Button does not exist: " + buttonId);
                return false;
            }

            TextureButton button = textureButtons[buttonIndex];

            button.HorizontalTiles = horizontalTiles;
            button.HorizontalSplit = horizontalSplit;
            button.HorizontalBorder = horizontalBorder;
            button.VerticalTiles = verticalTiles;
            button.VerticalSplit = verticalSplit;
            button.VerticalBorder = verticalBorder;

            return true;
        }

        /// <summary>
        /// Stores the padding that DrawButtonAt uses to grow the rectangle; see the field notes for
        /// each direction.
        /// </summary>
        public bool SetButtonMargins(string buttonId, float paddingX, float paddingY, float paddingBottom)
        {
            int buttonIndex = FindButtonIndex(buttonId);

            if (buttonIndex < 0)
            {
                Log2.Error("Texture Button does not exist: " + buttonId);
                return false;
            }

            TextureButton button = textureButtons[buttonIndex];

            button.PaddingX = paddingX;
            button.PaddingY = paddingY;
            button.PaddingBottom = paddingBottom;

            return true;
        }

        /// <summary>
        /// left becomes PaddingX, and half of top goes to both PaddingY and PaddingBottom; right
        /// and bottom are not read. For example, left 8 and top 10 give PaddingX 8, PaddingY 5 and
        /// PaddingBottom 5.
        /// </summary>
        public bool SetButtonMarginsUniform(string buttonId, float left, float top, float right, float bottom)
        {
            float half = top / 2.0f;

            return SetButtonMargins(buttonId, left, half, half);
        }

        /// <summary>
        /// Points a slot at an existing button by its list position, or empties the slot when
        /// buttonId is null or empty.
        /// </summary>
        private bool SetStandardButton(StandardButton slot, string buttonId)
        {
            // The bounds check is needed because any int can be cast to the enum.
            if ((int)slot < 0 || (int)slot >= 35)
            {
                Log2.Error("Invalid std tex num: " + ((int)slot).ToString());
                return false;
            }

            if (string.IsNullOrEmpty(buttonId))
            {
                standardButtons[(int)slot] = -1;
                return true;
            }

            int buttonIndex = -1;

            for (int i = 0; i < textureButtons.Count; i++)
            {
                if (textureButtons[i].GetId() != null && textureButtons[i].GetId().Equals(buttonId))
                {
                    buttonIndex = i;
                    i = textureButtons.Count;
                }
            }

            if (buttonIndex < 0)
            {
                Log2.Error("Texture Button does not exist: " + buttonId);
                return false;
            }

            // Stores the position, not the id. The slot keeps pointing at this button until it is
            // reassigned, removed or cleared.
            standardButtons[(int)slot] = buttonIndex;

            return true;
        }

        /// <summary>
        /// Works like SetStandardButton, but for the overlays array and its 0..4 range.
        /// </summary>
        private bool SetOverlay(Overlay slot, string buttonId)
        {
            if ((int)slot < 0 || (int)slot >= 5)
            {
                Log2.Error("Invalid std overlay num: " + ((int)slot).ToString());
                return false;
            }

            if (string.IsNullOrEmpty(buttonId))
            {
                overlays[(int)slot] = -1;
                return true;
            }

            int buttonIndex = -1;

            for (int i = 0; i < textureButtons.Count; i++)
            {
                if (textureButtons[i].GetId() != null && textureButtons[i].GetId().Equals(buttonId))
                {
                    buttonIndex = i;
                    i = textureButtons.Count;
                }
            }

            if (buttonIndex < 0)
            {
                Log2.Error("Texture Button does not exist: " + buttonId);
                return false;
            }

            overlays[(int)slot] = buttonIndex;

            return true;
        }

        /// <summary>
        /// A null button clears the slot through the empty-string branch.
        /// </summary>
        private bool SetStandardButton(StandardButton slot, TextureButton button)
        {
            if (button != null)
            {
                return SetStandardButton(slot, button.GetId());
            }

            return SetStandardButton(slot, "");
        }

        /// <summary>
        /// Creates the button, assigns it to the slot, then applies the slicing. If slicing fails,
        /// the button and the slot assignment stay in place.
        /// </summary>
        internal bool AddStandardButton(StandardButton slot, string buttonId, string normalTexture, Engine.TexCoords normalCoords, string hoverTexture, Engine.TexCoords hoverCoords, string pressedTexture, Engine.TexCoords pressedCoords, string disabledTexture, Engine.TexCoords disabledCoords, int horizontalTiles, float horizontalSplit, float horizontalBorder, int verticalTiles, float verticalSplit, float verticalBorder)
        {
            if (!AddStandardButtonImages(slot, buttonId, normalTexture, normalCoords, hoverTexture, hoverCoords, pressedTexture, pressedCoords, disabledTexture, disabledCoords))
            {
                return false;
            }

            if (!SetButtonSlicing(buttonId, horizontalTiles, horizontalSplit, horizontalBorder, verticalTiles, verticalSplit, verticalBorder))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The default tile counts are 0, so unless the caller passes counts above 1, the overlay
        /// is drawn stretched.
        /// </summary>
        internal bool AddOverlay(Overlay slot, string buttonId, string texture, Engine.TexCoords coords, int horizontalTiles = 0, float horizontalSplit = 0.0f, float horizontalBorder = 0.0f, int verticalTiles = 0, float verticalSplit = 0.0f, float verticalBorder = 0.0f)
        {
            if (!AddOverlayImages(slot, buttonId, texture, coords, texture, coords, texture, coords, texture, coords))
            {
                return false;
            }

            if (!SetButtonSlicing(buttonId, horizontalTiles, horizontalSplit, horizontalBorder, verticalTiles, verticalSplit, verticalBorder))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fails without touching the slot when the button cannot be created, for example when its
        /// id is already used.
        /// </summary>
        internal bool AddStandardButtonImages(StandardButton slot, string buttonId, string normalTexture, Engine.TexCoords normalCoords, string hoverTexture, Engine.TexCoords hoverCoords, string pressedTexture, Engine.TexCoords pressedCoords, string disabledTexture, Engine.TexCoords disabledCoords)
        {
            if (CreateTextureButton(buttonId, normalTexture, normalCoords, hoverTexture, hoverCoords, pressedTexture, pressedCoords, disabledTexture, disabledCoords) == null)
            {
                return false;
            }

            return SetStandardButton(slot, buttonId);
        }

        /// <summary>
        /// Same as AddStandardButtonImages, but stores the button in an overlay slot.
        /// </summary>
        internal bool AddOverlayImages(Overlay slot, string buttonId, string normalTexture, Engine.TexCoords normalCoords, string hoverTexture, Engine.TexCoords hoverCoords, string pressedTexture, Engine.TexCoords pressedCoords, string disabledTexture, Engine.TexCoords disabledCoords)
        {
            if (CreateTextureButton(buttonId, normalTexture, normalCoords, hoverTexture, hoverCoords, pressedTexture, pressedCoords, disabledTexture, disabledCoords) == null)
            {
                return false;
            }

            return SetOverlay(slot, buttonId);
        }

        /// <summary>
        /// Builds the button with full-texture states (the normal texture plus optional per-state
        /// textures) and then assigns it to the slot.
        /// </summary>
        internal bool AddStandardButtonSimple(StandardButton slot, string buttonId, string normalTexture, string hoverTexture, string pressedTexture, string disabledTexture)
        {
            if (CreateTextureButtonWithOverlays(buttonId, normalTexture, hoverTexture, pressedTexture, disabledTexture) == null)
            {
                return false;
            }

            return SetStandardButton(slot, buttonId);
        }

        internal bool AddOverlaySimple(Overlay slot, string buttonId, string normalTexture, string hoverTexture, string pressedTexture, string disabledTexture)
        {
            if (CreateTextureButtonWithOverlays(buttonId, normalTexture, hoverTexture, pressedTexture, disabledTexture) == null)
            {
                return false;
            }

            return SetOverlay(slot, buttonId);
        }

        /// <summary>
        /// The button and its source share buttonId, and the new button is then assigned to the
        /// slot.
        /// </summary>
        private bool AddStandardButtonTexture(StandardButton slot, string buttonId, string path, bool premultiply, ManagedTexture.TextureAlphaMode loadMode)
        {
            if (AddTextureButton(buttonId, path, premultiply, loadMode) == null)
            {
                return false;
            }

            return SetStandardButton(slot, buttonId);
        }

        private bool AddStandardButtonFile(StandardButton slot, string buttonId, string path)
        {
            return AddStandardButtonTexture(slot, buttonId, path, false, ManagedTexture.TextureAlphaMode.None);
        }

        /// <summary>
        /// Sets or clears the tint of one state. A null colour, or one with alpha of 0 or below,
        /// turns tinting off and leaves the old Tint value unused. For example, (1, 0, 0, 0)
        /// disables the tint, while (1, 0, 0, 1) tints red.
        /// </summary>
        internal bool SetButtonStateColour(string buttonId, ButtonState2 state, System.Nullable<Engine.ColourRGBA> colour)
        {
            if (string.IsNullOrEmpty(buttonId))
            {
                Log2.Error("Empty texbut ID");
                return false;
            }

            int buttonIndex = FindButtonIndex(buttonId);

            if (buttonIndex < 0)
            {
                Log2.Error("Unknown texbut ID: " + buttonId);
                return false;
            }

            ButtonStateImage image = textureButtons[buttonIndex].States[(int)state];

            if (colour != null && colour.Value.A > 0)
            {
                image.UseColour = true;
                image.Tint.CopyFrom(colour.Value);
            }
            else
            {
                image.UseColour = false;
            }

            return true;
        }

        /// <summary>
        /// Because alpha of 0 or below turns tinting off, passing alpha 0 here clears the state's
        /// tint.
        /// </summary>
        internal bool SetButtonStateRgba(string buttonId, ButtonState2 state, float red, float green, float blue, float alpha)
        {
            Engine.ColourRGBA val = new Engine.ColourRGBA(red, green, blue, alpha);
            return SetButtonStateColour(buttonId, state, val);
        }

        /// <summary>
        /// Always fully opaque, so this always enables tinting with equal red, green and blue.
        /// </summary>
        internal bool SetButtonStateGrey(string buttonId, ButtonState2 state, float grey)
        {
            Engine.ColourRGBA val = new Engine.ColourRGBA(grey, grey, grey, 1.0f);
            return SetButtonStateColour(buttonId, state, val);
        }

        /// <summary>
        /// An empty slot makes GetStandardButtonId log and return null. SetButtonStateColour then
        /// rejects the null id and returns false.
        /// </summary>
        internal bool SetStandardButtonStateColour(StandardButton slot, ButtonState2 state, System.Nullable<Engine.ColourRGBA> colour)
        {
            return SetButtonStateColour(GetStandardButtonId(slot), state, colour);
        }

        internal bool SetOverlayStateColour(Overlay slot, ButtonState2 state, System.Nullable<Engine.ColourRGBA> colour)
        {
            return SetButtonStateColour(GetOverlayId(slot), state, colour);
        }

        internal bool SetStandardButtonStateRgba(StandardButton slot, ButtonState2 state, float red, float green, float blue, float alpha)
        {
            Engine.ColourRGBA val = new Engine.ColourRGBA(red, green, blue, alpha);
            return SetButtonStateColour(GetStandardButtonId(slot), state, val);
        }

        internal bool SetOverlayStateRgba(Overlay slot, ButtonState2 state, float red, float green, float blue, float alpha)
        {
            Engine.ColourRGBA val = new Engine.ColourRGBA(red, green, blue, alpha);
            return SetButtonStateColour(GetOverlayId(slot), state, val);
        }

        internal bool SetStandardButtonStateGrey(StandardButton slot, ButtonState2 state, float grey)
        {
            Engine.ColourRGBA val = new Engine.ColourRGBA(grey, grey, grey, 1.0f);
            return SetButtonStateColour(GetStandardButtonId(slot), state, val);
        }

        /// <summary>
        /// Empties the slot and clears the button's id, but leaves the button in the list so that
        /// other stored positions stay valid. After this the button can no longer be found by its
        /// old id.
        /// </summary>
        public bool RemoveStandardButton(StandardButton slot)
        {
            if ((int)slot < 0 || (int)slot >= 35)
            {
                Log2.Error("Invalid standard texbut num: " + ((int)slot).ToString());
                return false;
            }

            if (!MathUtil.InRange(standardButtons[(int)slot], 0, textureButtons.Count))
            {
                return false;
            }

            // SetButtonId(null) also clears the button's StandardSlot tag.
            textureButtons[standardButtons[(int)slot]].SetButtonId(null);
            standardButtons[(int)slot] = -1;
            return true;
        }

        public bool RemoveOverlay(Overlay slot)
        {
            if ((int)slot < 0 || (int)slot >= 5)
            {
                Log2.Error("Invalid standard overlay num: " + ((int)slot).ToString());
                return false;
            }

            if (!MathUtil.InRange(overlays[(int)slot], 0, textureButtons.Count))
            {
                return false;
            }

            textureButtons[overlays[(int)slot]].SetButtonId(null);
            overlays[(int)slot] = -1;
            return true;
        }

        /// <summary>
        /// Returns the stored position, or -1 for an out-of-range slot or an empty slot.
        /// </summary>
        internal int GetStandardButtonIndex(StandardButton slot)
        {
            if ((int)slot < 0 || (int)slot >= 35)
            {
                Log2.Error("Invalid standard texbut num: " + slot.ToString());
                return -1;
            }

            if (standardButtons[(int)slot] < 0)
            {
                return -1;
            }

            return standardButtons[(int)slot];
        }

        internal int GetOverlayIndex(Overlay slot)
        {
            if ((int)slot < 0 || (int)slot >= 5)
            {
                Log2.Error("Invalid standard overlay num: " + slot.ToString());
                return -1;
            }

            if (overlays[(int)slot] < 0)
            {
                return -1;
            }

            return overlays[(int)slot];
        }

        /// <summary>
        /// Returns null, and logs, when the slot is out of range or holds no valid button position.
        /// </summary>
        internal string GetStandardButtonId(StandardButton slot)
        {
            if ((int)slot < 0 || (int)slot >= 35)
            {
                Log2.Error("Invalid standard texbut num: " + ((int)slot).ToString());
                return null;
            }

            if (!MathUtil.InRange(standardButtons[(int)slot], 0, textureButtons.Count))
            {
                Log2.Error(string.Format("Bad value: {0} ({1}).", standardButtons[(int)slot], slot));
                return null;
            }

            return textureButtons[standardButtons[(int)slot]].GetId();
        }

        internal string GetOverlayId(Overlay slot)
        {
            if ((int)slot < 0 || (int)slot >= 5)
            {
                Log2.Error("Invalid standard overlay num: " + ((int)slot).ToString());
                return null;
            }

            if (!MathUtil.InRange(overlays[(int)slot], 0, textureButtons.Count))
            {
                Log2.Error(string.Format("Bad value: {0} ({1}).", overlays[(int)slot], slot));
                return null;
            }

            return textureButtons[overlays[(int)slot]].GetId();
        }

        /// <summary>
        /// Set reportErrors to false when an empty slot is expected. A slot number outside 0..34 is
        /// logged either way.
        /// </summary>
        internal TextureButton GetStandardButton(StandardButton slot, bool reportErrors = true)
        {
            if ((int)slot < 0 || (int)slot >= 35)
            {
                Log2.Error("Invalid standard texbut num: " + ((int)slot).ToString());
                return null;
            }

            if (!MathUtil.InRange(standardButtons[(int)slot], 0, textureButtons.Count))
            {
                if (reportErrors)
                {
                    Log2.Error(string.Format("Bad value: {0} ({1}).", standardButtons[(int)slot], slot));
                }
                return null;
            }

            return textureButtons[standardButtons[(int)slot]];
        }

        internal TextureButton GetOverlay(Overlay slot, bool reportErrors = true)
        {
            if ((int)slot < 0 || (int)slot >= 5)
            {
                Log2.Error("Invalid standard overlay num: " + ((int)slot).ToString());
                return null;
            }

            if (!MathUtil.InRange(overlays[(int)slot], 0, textureButtons.Count))
            {
                if (reportErrors)
                {
                    Log2.Error(string.Format("Bad value: {0} ({1}).", overlays[(int)slot], slot));
                }
                return null;
            }

            return textureButtons[overlays[(int)slot]];
        }

        /// <summary>
        /// Logs and returns -1 when the id is empty or unknown. Callers such as SetButtonSlicing
        /// log again on -1.
        /// </summary>
        internal int FindButtonIndex(string buttonId)
        {
            if (StringExtensions.IsNullOrEmpty(buttonId))
            {
                Log2.ReportIncorrectParameters(null);
                return -1;
            }

            for (int i = 0; i < textureButtons.Count; i++)
            {
                if (StringExtensions.EqualsNullSafe(textureButtons[i].GetId(), buttonId))
                {
                    return i;
                }
            }

            Log2.Error("Could not find tex but: " + buttonId);
            return -1;
        }

        /// <summary>
        /// Returns "MWIN_TEXBUT_NONE" for an invalid position. Unless ignoreDefaults is set, it
        /// returns "MWIN_TEXBUT_DEFAULT" for a button held in a standard slot; when kind is given,
        /// only the slot whose number equals the result of Control.MapStyleToFont for that kind
        /// counts. In every other case it returns the button's own id.
        /// </summary>
        public string GetButtonId(int buttonIndex, bool ignoreDefaults, Control.ControlKind? kind)
        {
            if (buttonIndex < 0 || buttonIndex >= textureButtons.Count)
            {
                return "MWIN_TEXBUT_NONE";
            }

            if (!ignoreDefaults)
            {
                // A button can sit in several slots. With a kind given, only the matching slot
                // produces the default name, so a button held only in other slots returns its own
                // id.
                for (int i = 0; i < 35; i++)
                {
                    if (buttonIndex == standardButtons[i])
                    {
                        if (kind == null || i == (int)Control.MapStyleToFont(kind.Value))
                        {
                            return "MWIN_TEXBUT_DEFAULT";
                        }
                    }
                }
            }

            return textureButtons[buttonIndex].GetId();
        }

        /// <summary>
        /// Matches the name against MessageWindowManager.OverlayButtonNames. The position of the
        /// match is cast to Overlay, so that name list must stay in enum order.
        /// </summary>
        internal static Overlay? FindOverlay(string overlayId)
        {
            if (StringExtensions.IsNullOrEmpty(overlayId))
            {
                Log2.ReportIncorrectParameters(null);
                return null;
            }

            for (int i = 0; i < 5; i++)
            {
                if (StringExtensions.EqualsNullSafe(overlayId, MessageWindowManager.OverlayButtonNames[i]))
                {
                    return (Overlay)i;
                }
            }

            Log2.Error("Could not find overlay with id of: " + overlayId);
            return null;
        }

        /// <summary>
        /// Returns -1 when no source matches. Because the search goes front to back, a duplicated
        /// id resolves to its first source.
        /// </summary>
        public int IndexOfSource(string id)
        {
            for (int i = 0; i < textureSources.Count; i++)
            {
                if (StringExtensions.EqualsNullSafe(textureSources[i].Id, id))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns null when nothing matches, and the first source when several share the id.
        /// </summary>
        private TextureSource FindSource(string id)
        {
            for (int i = 0; i < textureSources.Count; i++)
            {
                if (StringExtensions.EqualsNullSafe(textureSources[i].Id, id))
                {
                    return textureSources[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when nothing matches. Buttons detached by RemoveStandardButton or
        /// RemoveOverlay carry a null id.
        /// </summary>
        public TextureButton FindButton(string id)
        {
            for (int i = 0; i < textureButtons.Count; i++)
            {
                if (StringExtensions.EqualsNullSafe(textureButtons[i].GetId(), id))
                {
                    return textureButtons[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Creates a texture for every source, including ones already loaded, and returns whether
        /// all of them loaded. A source that fails gets Texture set to null, but the others stay
        /// loaded even when the result is false.
        /// </summary>
        internal bool LoadTextures()
        {
            bool allLoaded = true;

            // When Require signals that textures are already loaded, they are released first, so a
            // second call reloads everything instead of leaving old textures unreleased.
            if (!Log2.Require(!texturesLoaded, "Textures already loaded"))
            {
                UnloadTextures();
            }

            for (int i = 0; i < textureSources.Count; i++)
            {
                TextureSource source = textureSources[i];
                // Each texture is named after its source's list position.
                source.Texture = new ManagedTexture(messageWindows.Host, "Textures:" + i.ToString(), false);
                if (!source.Texture.LoadImage(source.FilePath, source.Premultiply, source.LoadMode))
                {
                    source.Texture = null;
                    allLoaded = false;
                }
            }

            // After a partial failure the flag stays false even though some textures are loaded.
            // ClearAll releases those through its own loop.
            texturesLoaded = allLoaded;
            return allLoaded;
        }

        /// <summary>
        /// Releases and nulls every loaded texture, whatever the flag says, then marks all of them
        /// unloaded.
        /// </summary>
        internal void UnloadTextures()
        {
            Log2.Require(texturesLoaded, "Textures not loaded");

            for (int i = 0; i < textureSources.Count; i++)
            {
                TextureSource source = textureSources[i];
                if (source.Texture != null)
                {
                    source.Texture.ReleaseTexture();
                    source.Texture = null;
                }
            }

            texturesLoaded = false;
        }

        internal bool AreTexturesLoaded()
        {
            return texturesLoaded;
        }

        /// <summary>
        /// Draws a fractional sub-region of the state image into the screen rectangle last set with
        /// SetRect. left..right and top..bottom are fractions of the image's TU1..TU2 and TV1..TV2
        /// range, not of the whole texture.
        /// </summary>
        private static void DrawStateImage(ManagedTexture texture, ButtonStateImage image, float left, float top, float right, float bottom, System.Nullable<Engine.ColourRGBA> colour)
        {
            if (texture == null || !texture.HasTexture())
            {
                return;
            }

            float uLeft, vTop, uRight, vBottom;

            // For example, TU1 0.5, TU2 1.0, left 0.25 and right 0.75 give uRange 0.5, uLeft 0.625
            // and uRight 0.875.
            float uRange = (image.Coords.TU2 - image.Coords.TU1);
            float vRange = image.Coords.TV2 - image.Coords.TV1;

            uLeft = (image.Coords.TU1 + (uRange * left));
            uRight = (image.Coords.TU1 + (uRange * right));
            vTop = (image.Coords.TV1 + (vRange * top));
            vBottom = (image.Coords.TV1 + (vRange * bottom));

            // When both a caller colour and a state tint are present, they are multiplied per
            // channel. Otherwise whichever one exists is used, or neither.
            if (colour != null)
            {
                if (!image.UseColour)
                {
                    texture.DrawRectWithColor(uLeft, vTop, uRight, vBottom, colour, true);
                }
                else
                {
                    // For example, tint (1, 0.5, 0.5, 1) times colour (0.8, 0.8, 0.8, 0.5) gives
                    // (0.8, 0.4, 0.4, 0.5).
                    float red = image.Tint.R * colour.Value.R;
                    float green = image.Tint.G * colour.Value.G;
                    float blue = image.Tint.B * colour.Value.B;
                    float alpha = image.Tint.A * colour.Value.A;

                    texture.DrawQuad(uLeft, vTop, uRight, vBottom, red, green, blue, alpha, true);
                }
            }
            else
            {
                if (!image.UseColour)
                {
                    texture.DrawRectWithColor(uLeft, vTop, uRight, vBottom, null, true);
                }
                else
                {
                    texture.DrawRectWithColor(uLeft, vTop, uRight, vBottom, image.Tint, true);
                }
            }
        }

        /// <summary>
        /// Draws the state's whole Coords rectangle, with the same colour rules as the region
        /// overload. The screen rectangle must already be set with SetRect.
        /// </summary>
        private static void DrawStateImage(ManagedTexture texture, ButtonStateImage image, System.Nullable<Engine.ColourRGBA> colour)
        {
            if (texture == null || !texture.HasTexture())
            {
                return;
            }

            if (colour != null)
            {
                if (!image.UseColour)
                {
                    texture.DrawWithColor(image.Coords, colour, true);
                }
                else
                {
                    float red = image.Tint.R * colour.Value.R;
                    float green = image.Tint.G * colour.Value.G;
                    float blue = image.Tint.B * colour.Value.B;
                    float alpha = image.Tint.A * colour.Value.A;

                    texture.DrawWithRgba(image.Coords, red, green, blue, alpha, true);
                }
            }
            else
            {
                if (!image.UseColour)
                {
                    texture.DrawWithColor(image.Coords, null, true);
                }
                else
                {
                    texture.DrawWithColor(image.Coords, image.Tint, true);
                }
            }
        }

        /// <summary>
        /// Unpacks the area and draws at its position and size.
        /// </summary>
        internal bool DrawButton(int buttonIndex, ButtonState2 state, Engine.Dimension area, System.Nullable<Engine.ColourRGBA> colour)
        {
            return DrawButtonAt(buttonIndex, state, area.X, area.Y, area.W, area.H, colour);
        }

        /// <summary>
        /// Returns false for a zero or negative size, an invalid button, an invalid state, or a
        /// source that is not loaded. Otherwise it pads the rectangle and draws it as three
        /// horizontal slices, three vertical slices, a nine-slice grid, or a single stretched
        /// image.
        /// </summary>
        internal bool DrawButtonAt(int buttonIndex, ButtonState2 state, float x, float y, float width, float height, System.Nullable<Engine.ColourRGBA> colour = default(System.Nullable<Engine.ColourRGBA>))
        {
            if (width <= 0 || height <= 0)
            {
                return false;
            }

            if (buttonIndex < 0 || buttonIndex >= textureButtons.Count)
            {
                return false;
            }

            TextureButton button = textureButtons[buttonIndex];

            // Unset and None are negative and would index outside States.
            if (state == ButtonState2.None || state == ButtonState2.Unset)
            {
                Log2.Error("State is: " + state.ToString());
                return false;
            }

            // A state with no image uses Normal. If Normal has no image either, the range check
            // below returns false.
            if (button.States[(int)state].TextureIndex < 0)
            {
                state = ButtonState2.Normal;
            }

            ButtonStateImage image = textureButtons[buttonIndex].States[(int)state];

            if (image.TextureIndex < 0 || image.TextureIndex >= textureSources.Count)
            {
                return false;
            }

            TextureSource source = textureSources[image.TextureIndex];

            if (source.Texture == null || !source.Texture.HasTexture())
            {
                return false;
            }

            // For example, x 100, width 50 and PaddingX 10 become x 95 and width 60.
            if (button.PaddingX != 0)
            {
                float padding = button.PaddingX; // expand horz to fill
                x -= padding * 0.5f;
                width += padding;
            }

            if (button.PaddingY != 0)
            {
                y -= button.PaddingY;    // expand up to fill
                height += button.PaddingY;
            }

            if (button.PaddingBottom != 0)
            {
                height += button.PaddingBottom;    // expand down to fill
            }

            bool drawn = false;
            bool sliceHorizontal = false;

            // Borders are stored in points and scaled per axis. For example, a border of 16 with
            // fitX 1.5 gives 24 screen units for each side cap.
            float horizontalBorder = button.HorizontalBorder * screenScaler.fitX;
            // A side is only sliced when both caps fit with room left over. With 24-unit caps, the
            // width must be above 48, or the image is drawn stretched.
            if (button.HorizontalTiles > 1 && horizontalBorder > 0 && width > horizontalBorder + horizontalBorder)
            {
                sliceHorizontal = true;
            }

            bool sliceVertical = false;

            // Vertical borders use fitY, so the two axes can scale differently.
            float verticalBorder = button.VerticalBorder * screenScaler.fitY;

            if (button.VerticalTiles > 1 && verticalBorder > 0 && height > verticalBorder + verticalBorder)
            {
                sliceVertical = true;
            }

            float borderWidth = 0.0f;
            float borderHeight = 0.0f;

            // For the horizontal axis this check repeats the one that set sliceHorizontal, because
            // borderWidth equals horizontalBorder here.
            if (sliceHorizontal)
            {
                borderWidth = horizontalBorder;
                if (borderWidth <= 0 || width <= borderWidth + borderWidth)
                {
                    sliceHorizontal = false;
                }
            }

            // borderHeight is enlarged below, so the height must clear twice that larger value.
            // For example, verticalBorder 12 gives borderHeight 16, so a height of 30 passes the
            // first check (above 24) but fails this one (not above 32).
            if (sliceVertical)
            {
                borderHeight = verticalBorder * 1.333333f;
                if (borderHeight <= 0 || height <= borderHeight + borderHeight)
                {
                    sliceVertical = false;
                }
            }

            // The slice ranges are expressed in 0..1 of the state image's own coordinates.
            // DrawStateImage then maps them into Coords.
            float uStart = 0.0f;
            float vStart = 0.0f;
            float uEnd = 1.0f;
            float vEnd = 1.0f;

            ManagedTexture texture = source.Texture;

            // Three columns: left cap, stretched middle, right cap. For example, width 200 with
            // borderWidth 24 gives caps of 24 and a middle of 152. With HorizontalSplit 0.25 the
            // caps use 0..0.25 and 0.75..1 of U, and the middle uses 0.25..0.75.
            if (sliceHorizontal && !sliceVertical)
            {
                float middleWidth = width - borderWidth - borderWidth;

                if (borderWidth > 0)
                {
                    texture.SetRect(x, y, borderWidth, height);
                    DrawStateImage(texture, image, uStart, vStart, button.HorizontalSplit, vEnd, colour);
                }

                if (middleWidth > 0)
                {
                    texture.SetRect(x + borderWidth, y, middleWidth, height);
                    DrawStateImage(texture, image, button.HorizontalSplit, vStart, uEnd - button.HorizontalSplit, vEnd, colour);
                }

                if (borderWidth > 0 && middleWidth > 0)
                {
                    texture.SetRect(x + width - borderWidth, y, borderWidth, height);
                    DrawStateImage(texture, image, uEnd - button.HorizontalSplit, vStart, uEnd, vEnd, colour);
                }

                drawn = true;
            }
            else if (sliceVertical && !sliceHorizontal)
            {
                // Three rows: top cap, stretched middle and bottom cap, all at full width.
                // VerticalSplit sets the V fraction of each cap.
                float middleHeight = height - borderHeight - borderHeight;

                if (borderHeight > 0)
                {
                    texture.SetRect(x, y, width, borderHeight);
                    DrawStateImage(texture, image, uStart, vStart, uEnd, button.VerticalSplit, colour);
                }

                if (middleHeight > 0)
                {
                    texture.SetRect(x, y + borderHeight, width, middleHeight);
                    DrawStateImage(texture, image, uStart, button.VerticalSplit, uEnd, vEnd - button.VerticalSplit, colour);
                }

                if (borderHeight > 0 && middleHeight > 0)
                {
                    texture.SetRect(x, y + height - borderHeight, width, borderHeight);
                    DrawStateImage(texture, image, uStart, vEnd - button.VerticalSplit, uEnd, vEnd, colour);
                }

                drawn = true;
            }
            else if (sliceHorizontal && sliceVertical)
            {
                // A nine-slice grid: corners keep their border size, edges stretch along one axis,
                // and the centre stretches along both. The texture splits are mirrored as split
                // and 1 - split on each axis.
                float middleWidth = width - borderWidth - borderWidth;
                float middleHeight = height - borderHeight - borderHeight;

                // The size checks used to enable slicing make the border and middle sizes positive
                // here, so each of the nine pieces is drawn.
                if (borderWidth > 0 && borderHeight > 0)
                {
                    texture.SetRect(x, y, borderWidth, borderHeight);
                    DrawStateImage(texture, image, uStart, vStart, button.HorizontalSplit, button.VerticalSplit, colour);
                }

                if (middleWidth > 0 && borderHeight > 0)
                {
                    texture.SetRect(x + borderWidth, y, middleWidth, borderHeight);
                    DrawStateImage(texture, image, button.HorizontalSplit, vStart, uEnd - button.HorizontalSplit, button.VerticalSplit, colour);
                }

                if (borderWidth > 0 && borderHeight > 0 && middleWidth > 0)
                {
                    texture.SetRect(x + width - borderWidth, y, borderWidth, borderHeight);
                    DrawStateImage(texture, image, uEnd - button.HorizontalSplit, vStart, uEnd, button.VerticalSplit, colour);
                }

                if (borderWidth > 0 && middleHeight > 0)
                {
                    texture.SetRect(x, y + borderHeight, borderWidth, middleHeight);
                    DrawStateImage(texture, image, uStart, button.VerticalSplit, button.HorizontalSplit, vEnd - button.VerticalSplit, colour);
                }

                if (middleWidth > 0 && middleHeight > 0)
                {
                    texture.SetRect(x + borderWidth, y + borderHeight, middleWidth, middleHeight);
                    DrawStateImage(texture, image, button.HorizontalSplit, button.VerticalSplit, uEnd - button.HorizontalSplit, vEnd - button.VerticalSplit, colour);
                }

                if (borderWidth > 0 && middleHeight > 0 && middleWidth > 0)
                {
                    texture.SetRect(x + width - borderWidth, y + borderHeight, borderWidth, middleHeight);
                    DrawStateImage(texture, image, uEnd - button.HorizontalSplit, button.VerticalSplit, uEnd, vEnd - button.VerticalSplit, colour);
                }

                if (borderWidth > 0 && borderHeight > 0 && middleHeight > 0)
                {
                    texture.SetRect(x, y + height - borderHeight, borderWidth, borderHeight);
                    DrawStateImage(texture, image, uStart, vEnd - button.VerticalSplit, button.HorizontalSplit, vEnd, colour);
                }

                if (middleWidth > 0 && borderHeight > 0 && middleHeight > 0)
                {
                    texture.SetRect(x + borderWidth, y + height - borderHeight, middleWidth, borderHeight);
                    DrawStateImage(texture, image, button.HorizontalSplit, vEnd - button.VerticalSplit, uEnd - button.HorizontalSplit, vEnd, colour);
                }

                if (borderWidth > 0 && borderHeight > 0 && middleWidth > 0 && middleHeight > 0)
                {
                    texture.SetRect(x + width - borderWidth, y + height - borderHeight, borderWidth, borderHeight);
                    DrawStateImage(texture, image, uEnd - button.HorizontalSplit, vEnd - button.VerticalSplit, uEnd, vEnd, colour);
                }

                drawn = true;
            }

            // Used when neither axis qualifies for slicing. The whole state image is stretched
            // over the padded rectangle.
            if (!drawn)
            {
                texture.SetRect(x, y, width, height);
                DrawStateImage(texture, image, colour);
            }

            return true;
        }

        /// <summary>
        /// Draws an explicit fractional sub-region of one state image into a rectangle, with no
        /// padding or slicing, and falls back to Normal the same way DrawButtonAt does.
        /// </summary>
        private bool DrawButtonRegion(int buttonIndex, ButtonState2 state, float x, float y, float width, float height, float uLeft, float vTop, float uRight, float vBottom, Engine.ColourRGBA colour)
        {
            if (buttonIndex < 0 || buttonIndex >= textureButtons.Count)
            {
                return false;
            }

            if (textureButtons[buttonIndex].States[(int)state].TextureIndex < 0)
            {
                state = ButtonState2.Normal;
            }

            ButtonStateImage image = textureButtons[buttonIndex].States[(int)state];

            if (image.TextureIndex < 0 || image.TextureIndex >= textureSources.Count)
            {
                return false;
            }

            TextureSource source = textureSources[image.TextureIndex];

            if (source.Texture == null || !source.Texture.HasTexture())
            {
                return false;
            }

            source.Texture.SetRect(x, y, width, height);
            DrawStateImage(source.Texture, image, uLeft, vTop, uRight, vBottom, colour);

            return true;
        }

        /// <summary>
        /// The offset moves only the position; the width and height come from area unchanged. A
        /// missing area returns false without drawing.
        /// </summary>
        private bool DrawButtonOffset(int buttonIndex, ButtonState2 state, System.Nullable<Engine.Dimension> area, System.Nullable<Engine.Dimension> offset, System.Nullable<Engine.ColourRGBA> colour)
        {
            if (area == null)
            {
                return false;
            }

            if (offset != null)
            {
                return DrawButtonAt(buttonIndex, state, area.Value.X + offset.Value.X, area.Value.Y + offset.Value.Y, area.Value.W, area.Value.H, colour);
            }

            return DrawButtonAt(buttonIndex, state, area.Value.X, area.Value.Y, area.Value.W, area.Value.H, colour);
        }

        /// <summary>
        /// Reports the padding DrawButtonAt would apply. For an invalid position it returns zeros
        /// and false.
        /// </summary>
        internal bool GetButtonOffsets(int buttonIndex, out float paddingX, out float paddingY, out float paddingBottom)
        {
            if (buttonIndex < 0 || buttonIndex >= textureButtons.Count)
            {
                paddingX = 0.0f;
                paddingY = 0.0f;
                paddingBottom = 0.0f;
                return false;
            }

            TextureButton button = textureButtons[buttonIndex];

            paddingX = button.PaddingX;
            paddingY = button.PaddingY;
            paddingBottom = button.PaddingBottom;

            return true;
        }

        /// <summary>
        /// Drops all buttons and empties every slot, because stored positions would otherwise refer
        /// to buttons that no longer exist. Sources stay registered but are unloaded, so
        /// LoadTextures must run again before drawing.
        /// </summary>
        internal void ClearButtons()
        {
            if (texturesLoaded)
            {
                UnloadTextures();
            }

            // Must happen together with the slot resets below. On its own it would leave stale
            // positions in the slots.
            textureButtons.Clear();

            for (int i = 0; i < 35; i++)
            {
                standardButtons[i] = -1;
            }

            for (int i = 0; i < 5; i++)
            {
                overlays[i] = -1;
            }
        }

        /// <summary>
        /// Drops sources, buttons and slots, returning the manager to its freshly constructed
        /// state.
        /// </summary>
        internal void ClearAll()
        {
            if (texturesLoaded)
            {
                UnloadTextures();
            }

            // Releases textures left loaded after a partial LoadTextures, where the flag was false
            // and UnloadTextures was skipped.
            for (int i = 0; i < textureSources.Count; i++)
            {
                if (textureSources[i].Texture != null)
                {
                    textureSources[i].Texture.ReleaseTexture();
                }
            }

            textureSources.Clear();
            textureButtons.Clear();

            for (int i = 0; i < 35; i++)
            {
                standardButtons[i] = -1;
            }

            for (int i = 0; i < 5; i++)
            {
                overlays[i] = -1;
            }
        }

        ~TextureButtonManager()
        {
        }
    }
}
