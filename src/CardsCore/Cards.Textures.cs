/*
 * Loads and draws card textures for a Cards instance. Loaders get file names from three callbacks:
 * Anchor for paths, Padding for model file names and Hand for texture file names. Each loader puts
 * the image into a ManagedTexture, and PrepareTexture then sizes it to the card's quad. Card faces
 * come either from per-card Cells, indexed by render number, or from one atlas addressed through
 * SpriteCoords, and IsPrimed tells DrawFaceOverlay which to use. IsReady, set by SetModelMode,
 * makes many loaders skip or refuse their work. Drawing happens between BeginDraw and EndDraw,
 * with the renderer's world matrix set before each texture or model is flushed.
 */
using System;
using Engine;

namespace CardsCore
{
    public partial class Cards
    {
        public partial struct CardStyle
        {
            /// <summary>
            /// This struct holds public fields only, with no logic here. Because it is a struct, an
            /// assignment copies every field, including the nested DeckStyle and Size values.
            /// </summary>
            public float Alpha;
            public bool IsVisible;
            public Engine.ColourRGB ColourPrimary;
            public Engine.Dimension Bounds;
            public sbyte Layer;
            public sbyte Index;
            public float Rotation;
            public sbyte FaceIndex;
            public Engine.Dimension HeightDimension;
            public int Flags;
            public sbyte Priority;
            public float HeartsValue;
            public float OffsetY;
            public float DiamondsValue;
            public float ClubsValue;
            public Engine.Size Bounds2;
            public Engine.ColourRGB ColourSecondary;
            public Engine.ColourRGB ColourTertiary;
            public Engine.ColourRGB ColourHighlight;
            public Engine.ColourRGB BlueColour;
            public bool IsEnabled;
            public sbyte Count;
            public sbyte BorderIndex;
            public Engine.Dimension Inset;
            public sbyte BorderPriority;
            public float Angle;
            public Cards.DeckStyle BackStyle;
            public Engine.Size CardSize;
            public Engine.Dimension FaceBounds;
            public sbyte GlowLayer;
            public Engine.Dimension ExtentDimension;
        }

        /// <summary>
        /// The path is built once, when the type is initialised, by appending a forward-slash path
        /// to the platform's assets folder.
        /// </summary>
        public static readonly string DlcDeckPath = App.PlatformDetector.AssetsFolder + "/Cards/DLC/DecksPack1/Desktop";

        /// <summary>
        /// Restores the defaults: all scale factors become 1, the Anchor, Padding and Hand
        /// callbacks are cleared, and face files get the ".bmp" extension. Clearing IsPrimed sends
        /// face drawing back to the per-card Cells. IsLocked and TextureLoadFlags, which
        /// UseTgaTextures sets, are left as they are.
        /// </summary>
        public void ResetScales()
        {
            CardWidthScale = 1.0f;
            CardHeightScale = 1.0f;
            Bottom = 1.0f;
            Right = 1.0f;
            Anchor = null;
            Padding = null;
            Hand = null;
            Locale = ".bmp";
            IsPrimed = false;
        }

        /// <summary>
        /// When IsReady is true, LoadFaceTexture, LoadCardBack and LoadCardShadow return true
        /// without loading anything. LoadCardSpaces, SetLettersTexture and PrepareRankTexture
        /// return false, and DrawTexture logs or skips.
        /// </summary>
        public void SetModelMode(bool enabled)
        {
            this.IsReady = enabled;
        }

        /// <summary>
        /// Inverse of ToRenderNum. Each suit owns a block of 14 numbers, and the rank is the offset
        /// within that block. Tracing 29: suitIndex = 29 / 14 = 2 and rankIndex = 29 - 28 = 1, so
        /// the result is suit value 2 and rank value 1.
        /// </summary>
        public bool TryParseRenderNum(int renderNum, out Cards.Suit suit, out Cards.Rank rank)
        {
            // A number outside 0..SlotFiftySix-1 is logged and rejected, and both outputs are set
            // to Unset so callers never read stale values.
            if (renderNum < 0 || renderNum >= SlotFiftySix)
            {
                App.Log2.Error("Invalid render num " + renderNum + "]");
                suit = Cards.Suit.Unset;
                rank = Cards.Rank.Unset;
                return false;
            }
            int suitIndex = renderNum / 14;
            int rankIndex = renderNum - suitIndex * 14;
            // Offset 0 of each block (0, 14, 28, ...) is not a card slot. It fails without
            // logging, which lets loops over every render number skip these slots quietly.
            if (rankIndex < 1)
            {
                suit = Cards.Suit.Unset;
                rank = Cards.Rank.Unset;
                return false;
            }
            suit = (Cards.Suit)suitIndex;
            rank = (Cards.Rank)rankIndex;
            return true;
        }

        /// <summary>
        /// Packs a suit and rank into one index as suit * 14 + rank. Out-of-range input returns -1,
        /// which every caller in this file checks before indexing Cells or SpriteCoords.
        /// </summary>
        public static short ToRenderNum(Cards.Suit suit, Cards.Rank rank)
        {
            if (suit < Cards.Suit.Hearts || suit > Cards.Suit.Clubs || rank < Cards.Rank.AceLow || rank > Cards.Rank.AceHigh)
            {
                App.Log2.Error("Invalid suit/rank [" + suit + "/" + rank + "]");
                return -1;
            }
            // AceHigh is folded onto AceLow, so both aces share one texture slot and one face
            // image.
            if (rank == Cards.Rank.AceHigh)
            {
                rank = Cards.Rank.AceLow;
            }
            return (short)((short)((short)suit * 14) + (short)rank);
        }

        /// <summary>
        /// These three setters only store the callbacks. The loaders later call Anchor with a
        /// PathType, Padding with an XFileType, and Hand with (Clock, this, TextureFilenameType,
        /// custom flag).
        /// </summary>
        public void SetPathResolver(Cards.PathResolver resolver)
        {
            this.Anchor = resolver;
        }

        public void SetXFileResolver(Cards.PaddingInfo resolver)
        {
            this.Padding = resolver;
        }

        public void SetTextureNameResolver(Cards.TextureNameResolver resolver)
        {
            this.Hand = resolver;
        }

        /// <summary>
        /// Switches face and back files to the ".tga" extension that BuildTexturePath appends. It
        /// also sets IsLocked, which the loaders pass to LoadImage and which makes BeginDraw and
        /// EndDraw reset and disable blending. Texture alpha handling becomes Auto.
        /// </summary>
        public void UseTgaTextures()
        {
            this.Locale = ".tga";
            this.IsLocked = true;
            this.TextureLoadFlags = Core.ManagedTexture.TextureAlphaMode.Auto;
        }

        /// <summary>
        /// Only strictly positive values are applied, so a caller can pass 0 or a negative number
        /// to keep the current value of any one factor. For example, SetScales(2, 0, -1, 0) changes
        /// only CardWidthScale.
        /// </summary>
        public void SetScales(float width, float height, float bottom, float right)
        {
            if (width > 0.0f)
            {
                this.CardWidthScale = width;
            }
            if (height > 0.0f)
            {
                this.CardHeightScale = height;
            }
            if (bottom > 0.0f)
            {
                this.Bottom = bottom;
            }
            if (right > 0.0f)
            {
                this.Right = right;
            }
        }

        /// <summary>
        /// Loads every face slot in render-number order and stops at the first failure. Faces
        /// already loaded before the failure stay loaded. Numbers that TryParseRenderNum rejects
        /// are skipped and do not fail the loop.
        /// </summary>
        public bool ValidateAllFaces()
        {
            for (int renderNum = 0; renderNum < SlotFiftySix; renderNum++)
            {
                Cards.Suit suit;
                Cards.Rank rank;
                if (this.TryParseRenderNum(renderNum, out suit, out rank) && !this.LoadFaceTexture(suit, rank))
                {
                    return false;
                }
            }
            return true;
        }

        public bool LoadFaceTexture(Cards.Suit suit, Cards.Rank rank)
        {
            // The render number doubles as the index into Cells, so an invalid suit or rank must
            // be caught here before any array access.
            int modTexNum = Cards.ToRenderNum(suit, rank);
            if (modTexNum < 0)
            {
                App.Log2.Error("Could not get mod tex num for [" + suit + ", " + rank + "]");
                return false;
            }
            // Clearing IsPrimed switches DrawFaceOverlay from the atlas back to the per-card
            // Cells. This happens even when IsReady is set and nothing is loaded.
            this.IsPrimed = false;
            if (!this.IsReady)
            {
                string fileName = this.GetFaceFileName(suit, rank);
                if (App.StringExtensions.IsNullOrEmpty(fileName))
                {
                    App.Log2.Error(string.Concat(new object[]
                    {
                        "Cannot get card face pic name for card [",
                        suit,
                        ", ",
                        rank,
                        "]"
                    }));
                    return false;
                }
                // The slot's previous texture is released before loading, so a failed load leaves
                // the slot empty rather than holding the old face.
                this.Cells[modTexNum].ReleaseTexture();
                if (!this.Cells[modTexNum].LoadImage(fileName, this.IsLocked, this.TextureLoadFlags))
                {
                    App.Log2.Error(string.Concat(new object[]
                    {
                        "Could not load card texture [",
                        suit,
                        ":",
                        rank,
                        "]"
                    }));
                    return false;
                }
                // The false flip argument gives faces the unmirrored corner layout. The false
                // keepNormal argument also sets the normal on desktop.
                this.PrepareTexture(this.Cells[modTexNum], false, false);
            }
            return true;
        }

        /// <summary>
        /// Loads one image holding every face in a grid of cellWidth by cellHeight pixels and
        /// records each card's texture rectangle in SpriteCoords. Zero or negative cell sizes are
        /// rejected before anything changes.
        /// </summary>
        public bool LoadAtlas(int cellWidth, int cellHeight, string fileName)
        {
            if (cellWidth <= 0 || cellHeight <= 0)
            {
                return false;
            }
            // Setting IsPrimed makes DrawFaceOverlay use AtlasTexture with SpriteCoords instead of
            // Cells. It is set before the image is loaded.
            this.IsPrimed = true;
            this.AtlasTexture.ReleaseTexture();
            if (!this.AtlasTexture.LoadImage(fileName, true, Core.ManagedTexture.TextureAlphaMode.RequireAlpha))
            {
                App.Log2.Error("Could not load file: " + fileName);
                return false;
            }
            this.PrepareTexture(this.AtlasTexture, false, false);
            // Integer division counts the whole cells that fit. An image narrower or shorter than
            // one cell gives 0 columns or 0 rows, and the method fails.
            int columns = this.AtlasTexture.GetWidth() / cellWidth;
            int rows = this.AtlasTexture.GetHeight() / cellHeight;
            if (columns <= 0 || rows <= 0)
            {
                App.Log2.Error("Invalid picture or parameters");
                return false;
            }
            for (int i = 0; i < SlotFiftySix; i++)
            {
                Cards.Suit suit;
                Cards.Rank rank;
                if (this.TryParseRenderNum(i, out suit, out rank))
                {
                    int modTexNum = Cards.ToRenderNum(suit, rank);
                    if (modTexNum < 0)
                    {
                        App.Log2.Error("Could not get mod tex num for [" + suit + ", " + rank + "]");
                        return false;
                    }
                    // The grid position is computed from the suit and rank, with King2 cells per
                    // suit row. For example, with King2 = 13, suit value 1 and rank value 3 give
                    // cellIndex 15. With 13 columns that is column 2, row 1.
                    int cellIndex = (int)suit * King2 + ((int)rank - 1);
                    int column = cellIndex % columns;
                    int row = cellIndex / columns;
                    // Texture coordinates are fractions of the atlas size. For an atlas 1040
                    // pixels wide with 80-pixel cells, cellU is 0.0769, so column 2 spans TU1 =
                    // 0.1538 to TU2 = 0.2308.
                    float cellU = (float)cellWidth / (float)this.AtlasTexture.GetWidth();
                    float cellV = (float)cellHeight / (float)this.AtlasTexture.GetHeight();
                    this.SpriteCoords[modTexNum].TU1 = (float)column * cellU;
                    this.SpriteCoords[modTexNum].TV1 = (float)row * cellV;
                    this.SpriteCoords[modTexNum].TU2 = this.SpriteCoords[modTexNum].TU1 + cellU;
                    this.SpriteCoords[modTexNum].TV2 = this.SpriteCoords[modTexNum].TV1 + cellV;
                }
            }
            return true;
        }

        /// <summary>
        /// Points AtlasTexture at one card's rectangle before it is flushed. A negative render
        /// number, such as the -1 from ToRenderNum on bad input, is ignored.
        /// </summary>
        public void ApplySpriteCoords(int modTexNum)
        {
            if (modTexNum < 0)
            {
                return;
            }
            this.AtlasTexture.SetTexCoords(this.SpriteCoords[modTexNum]);
        }

        /// <summary>
        /// Chooses the card back from three candidates asked of Hand: a custom file, a normal file
        /// and a fallback file. It tries them in that order, moving on when a file is missing or
        /// fails to load. Missing normal or fallback names fail at once. A missing custom name is
        /// allowed.
        /// </summary>
        public bool LoadCardBack()
        {
            App.Log2.Assert(this.Clock != null, "No program");
            if (!this.IsReady)
            {
                if (this.Hand == null)
                {
                    App.Log2.Error("Texture filename CB not setup");
                    return false;
                }
                string customFile = this.Hand(this.Clock, this, Cards.TextureFilenameType.CardBack, true);
                string normalFile = this.Hand(this.Clock, this, Cards.TextureFilenameType.CardBack, false);
                if (normalFile == null)
                {
                    App.Log2.Error("No texture filename (normal)");
                    return false;
                }
                // When the custom name equals the normal name, it is dropped so the same file is
                // not tried twice.
                if (customFile == normalFile)
                {
                    customFile = null;
                }
                string fallbackFile = this.Hand(this.Clock, this, Cards.TextureFilenameType.FallbackCardBack, false);
                if (fallbackFile == null)
                {
                    App.Log2.Error("No texture filename (fallback)");
                    return false;
                }
                this.BackCard.ReleaseTexture();
                string fileName = customFile;
                // The custom file is used only if it exists. A null custom name falls through to
                // the normal file without logging an error.
                if (fileName == null || !Hud.DataFile.FileExists(fileName, false))
                {
                    if (fileName != null)
                    {
                        App.Log2.Error("Custom file does not exist - using normal.");
                    }
                    fileName = normalFile;
                }
                // Existence checks come first, so a missing normal file jumps straight to the
                // fallback. That skips the load attempts below for it.
                if (!Hud.DataFile.FileExists(fileName, false))
                {
                    App.Log2.Error("Normal texture does not exist - using fallback");
                    fileName = fallbackFile;
                }
                this.BackCard.LoadImage(fileName, this.IsLocked, this.TextureLoadFlags);
                // The custom file existed but failed to load. If the normal file fails as well,
                // the next check still falls back.
                if (!this.BackCard.HasTexture() && fileName == customFile)
                {
                    App.Log2.Error("Could not load custom texture - trying normal");
                    fileName = normalFile;
                    this.BackCard.LoadImage(fileName, this.IsLocked, this.TextureLoadFlags);
                }
                // Comparing with fallbackFile stops the fallback from being loaded twice when it
                // was already chosen by the existence checks.
                if (!this.BackCard.HasTexture() && fileName != fallbackFile)
                {
                    App.Log2.Error("Could not load normal texture - trying fallback");
                    fileName = fallbackFile;
                    this.BackCard.LoadImage(fileName, this.IsLocked, this.TextureLoadFlags);
                }
                if (!this.BackCard.HasTexture())
                {
                    App.Log2.Error("Could not load texture");
                    return false;
                }
                // Backs are prepared with flip set, so on desktop their quad is mirrored relative
                // to faces. This matches DrawCard, which rotates the back side by half a turn.
                this.PrepareTexture(this.BackCard, true, false);
            }
            return true;
        }

        /// <summary>
        /// An empty shadow name from Hand returns false without logging, so a deck without a shadow
        /// image fails quietly. PrepareAllTextures skips the shadow when it has no texture.
        /// </summary>
        public bool LoadCardShadow()
        {
            if (!this.IsReady)
            {
                if (this.Hand == null)
                {
                    App.Log2.Error("Texture filename CB not setup");
                    return false;
                }
                string fileName = this.Hand(this.Clock, this, Cards.TextureFilenameType.CardShadow, false);
                if (App.StringExtensions.IsNullOrEmpty(fileName))
                {
                    return false;
                }
                this.Shadow.ReleaseTexture();
                if (!this.Shadow.LoadImage(fileName, this.IsLocked, this.TextureLoadFlags))
                {
                    App.Log2.Error("Could not load card shadow texture");
                    return false;
                }
                this.PrepareTexture(this.Shadow, true, false);
            }
            return true;
        }

        /// <summary>
        /// Unlike the face and back loaders, this returns false when IsReady is set. It loads the
        /// card-space image into Highlight, which DrawCardSpace uses only on phone and tablet.
        /// </summary>
        public bool LoadCardSpaces()
        {
            if (this.IsReady)
            {
                return false;
            }
            if (this.Hand == null)
            {
                App.Log2.Error("Texture filename CB not setup");
                return false;
            }
            string fileName = this.Hand(this.Clock, this, Cards.TextureFilenameType.CardSpaces, false);
            if (fileName == null)
            {
                App.Log2.Error("No texture filename");
                return false;
            }
            this.Highlight.ReleaseTexture();
            if (!this.Highlight.LoadImage(fileName, this.IsLocked, this.TextureLoadFlags))
            {
                App.Log2.Error("Could not load texture");
                return false;
            }
            this.PrepareTexture(this.Highlight, true, false);
            return true;
        }

        public bool SetupView(int width, int height)
        {
            return true;
        }

        /// <summary>
        /// Overrides the scale factors only while the deck-side model loads, because LoadXFileModel
        /// reads them to size the model. Afterwards the previous values are restored on both the
        /// success path and the failure path. Negative arguments keep the current factor, and zero
        /// is accepted.
        /// </summary>
        public bool LoadDeckSide(float width, float height, float depth)
        {
            float oldWidth = this.CardWidthScale;
            float oldHeight = this.CardHeightScale;
            float oldDepth = this.Bottom;
            if (width >= 0.0f)
            {
                this.CardWidthScale = width;
            }
            if (height >= 0.0f)
            {
                this.CardHeightScale = height;
            }
            if (depth >= 0.0f)
            {
                this.Bottom = depth;
            }
            // On failure DeckSideModel becomes null, and FlushDeckSide then draws nothing for
            // stacks.
            this.DeckSideModel = this.LoadXFileModel(Cards.XFileType.DeckSide);
            if (this.DeckSideModel == null)
            {
                this.CardWidthScale = oldWidth;
                this.CardHeightScale = oldHeight;
                this.Bottom = oldDepth;
                App.Log2.Error("Could not load deck side");
                return false;
            }
            this.CardWidthScale = oldWidth;
            this.CardHeightScale = oldHeight;
            this.Bottom = oldDepth;
            return true;
        }

        /// <summary>
        /// Builds a blank card-space texture: Rank.Zero with blank set skips the rank lookup and
        /// the letter copy in PrepareRankTexture. The letters sheet must still be loaded, because
        /// that method checks Frame first.
        /// </summary>
        public bool SetLettersTexture(int index, Core.ManagedTexture texture)
        {
            if (this.IsReady)
            {
                App.Log2.Error("3D Model loading not supported.");
                return false;
            }
            return this.PrepareRankTexture(index, texture, Cards.Rank.Zero, true);
        }

        /// <summary>
        /// Loads the image used for highlights and glows into Icon. Any earlier texture is released
        /// first, with a warning. The file always needs an alpha channel, whatever IsLocked and
        /// TextureLoadFlags say.
        /// </summary>
        public bool LoadOutline()
        {
            if (this.Icon.HasTexture())
            {
                App.Log2.Error("Warning: Already loaded.");
                this.Icon.ReleaseTexture();
            }
            // With no Hand callback the name is null, and the check below reports it as a missing
            // outline file.
            string fileName = (this.Hand != null) ? this.Hand(this.Clock, this, Cards.TextureFilenameType.CardOutline, false) : null;
            if (!App.StringExtensions.IsNotNullOrEmpty(fileName))
            {
                App.Log2.Error("No outline file name");
                return false;
            }
            if (!this.Icon.LoadImage(fileName, true, Core.ManagedTexture.TextureAlphaMode.RequireAlpha))
            {
                App.Log2.Error("Could not load texture");
                return false;
            }
            this.PrepareTexture(this.Icon, false, false);
            return true;
        }

        /// <summary>
        /// Loads "Letters.png" from the LettersPics folder into Frame. PrepareRankTexture copies
        /// rank glyphs out of this sheet. Unlike other loaders, this does not call PrepareTexture.
        /// </summary>
        public bool LoadLetters()
        {
            if (this.Frame.HasTexture())
            {
                App.Log2.Error("Warning: Already loaded.");
                this.Frame.ReleaseTexture();
            }
            if (this.Anchor == null)
            {
                App.Log2.Error("No path filename cb setup");
                return false;
            }
            string fileName = this.Anchor(Cards.PathType.LettersPics);
            if (!App.StringExtensions.IsNotNullOrEmpty(fileName))
            {
                return false;
            }
            // A separator is added only when absent. "Pics" and "Pics/" both become
            // "Pics/Letters.png".
            if (!fileName.EndsWith("/") && !fileName.EndsWith("\\"))
            {
                fileName += "/";
            }
            fileName += "Letters.png";
            if (!Hud.DataFile.FileExists(fileName, false))
            {
                App.Log2.Error("Letters file does not exist.");
                return false;
            }
            if (!this.Frame.LoadImage(fileName, true, Core.ManagedTexture.TextureAlphaMode.RequireAlpha))
            {
                App.Log2.Error("Could not load letters texture");
                return false;
            }
            return true;
        }

        public void ClearLetters()
        {
            this.Frame.ReleaseTexture();
        }

        public bool CheckName(string name)
        {
            return true;
        }

        public void ClearPlaceholder()
        {
            this.Badge.ReleaseTexture();
        }

        /// <summary>
        /// Makes a card-space texture and, unless blank is set, stamps the rank glyph from the
        /// letters sheet onto it. The sheet is a grid four cells wide: Two to Five fill row 0, Six
        /// to Nine row 1, Ten to King row 2, and both aces use column 0 of row 3.
        /// </summary>
        public bool PrepareRankTexture(int index, Core.ManagedTexture texture, Cards.Rank rank, bool blank)
        {
            if (!this.Frame.HasTexture())
            {
                App.Log2.Error("Letters tex not ok.");
                return false;
            }
            int column = 0;
            int row = 0;
            if (!blank)
            {
                // For example, Seven maps to column 1, row 1, so the glyph is copied from pixel
                // offset 64, 64 of Frame.
                if (rank == Cards.Rank.AceLow)
                {
                    column = 0;
                    row = 3;
                }
                else if (rank == Cards.Rank.Two)
                {
                    column = 0;
                    row = 0;
                }
                else if (rank == Cards.Rank.Three)
                {
                    column = 1;
                    row = 0;
                }
                else if (rank == Cards.Rank.Four)
                {
                    column = 2;
                    row = 0;
                }
                else if (rank == Cards.Rank.Five)
                {
                    column = 3;
                    row = 0;
                }
                else if (rank == Cards.Rank.Six)
                {
                    column = 0;
                    row = 1;
                }
                else if (rank == Cards.Rank.Seven)
                {
                    column = 1;
                    row = 1;
                }
                else if (rank == Cards.Rank.Eight)
                {
                    column = 2;
                    row = 1;
                }
                else if (rank == Cards.Rank.Nine)
                {
                    column = 3;
                    row = 1;
                }
                else if (rank == Cards.Rank.Ten)
                {
                    column = 0;
                    row = 2;
                }
                else if (rank == Cards.Rank.Jack)
                {
                    column = 1;
                    row = 2;
                }
                else if (rank == Cards.Rank.Queen)
                {
                    column = 2;
                    row = 2;
                }
                else if (rank == Cards.Rank.King)
                {
                    column = 3;
                    row = 2;
                }
                else if (rank == Cards.Rank.AceHigh)
                {
                    column = 0;
                    row = 3;
                }
                else
                {
                    App.Log2.Error("Unknown rank " + rank);
                    return false;
                }
            }
            if (this.IsReady)
            {
                App.Log2.Error("Not implemented yet");
                return false;
            }
            if (texture == null)
            {
                App.Log2.Error("Texture not specified");
                return false;
            }
            // The target's old image is released before loading, so any failure below leaves it
            // empty.
            texture.ReleaseTexture();
            // The card-space background is always requested as ".png", whatever the deck's face
            // extension is.
            string fileName = this.BuildTexturePath("CardSpace", Cards.PathType.CardSpacePic, true);
            if (!App.StringExtensions.IsNotNullOrEmpty(fileName))
            {
                App.Log2.Error("Could not get card space name");
                return false;
            }
            if (!texture.LoadImage(fileName, this.IsLocked, this.TextureLoadFlags))
            {
                App.Log2.Error("Could not load texture");
                return false;
            }
            if (!blank)
            {
                // The source offset is 64 pixels per grid step. The copy happens before
                // PrepareTexture, so the quad is laid out for the combined image.
                texture.CopyRectFrom(this.Frame, 64 * column, 64 * row, 64f, 64f, 96f, 96f, 64f, 64f, true, default(Engine.ColourRGB?));
            }
            this.PrepareTexture(texture, false, false);
            return true;
        }
        
        /// <summary>
        /// Loads a caller-supplied image into texture. With onCardSpace set, it first loads the
        /// card-space background and copies the whole custom image over it. Otherwise the file is
        /// loaded directly. When IsReady is set, only an error is logged and the method still
        /// returns true.
        /// </summary>
        public bool LoadCustomTexture(int index, bool onCardSpace, Core.ManagedTexture texture, string fileName)
        {
            if (fileName == null || App.StringExtensions.IsNullOrEmpty(fileName))
            {
                App.Log2.Error("No filename");
                return false;
            }
            if (this.IsReady)
            {
                App.Log2.Error("Not implemented yet");
            }
            else
            {
                if (texture == null)
                {
                    App.Log2.Error("Texture not specified");
                    return false;
                }
                texture.ReleaseTexture();
                if (onCardSpace)
                {
                    string spaceFile = this.BuildTexturePath("CardSpace", Cards.PathType.CardSpacePic, true);
                    if (App.StringExtensions.IsNullOrEmpty(spaceFile))
                    {
                        App.Log2.Error("Could not get card space name");
                        return false;
                    }
                    if (!texture.LoadImage(spaceFile, this.IsLocked, this.TextureLoadFlags))
                    {
                        App.Log2.Error("Could not load texture");
                        return false;
                    }
                    // The custom image goes into a temporary texture built on this Clock. It is
                    // released once copied, because only the combined result in texture is kept.
                    Core.ManagedTexture customTexture = new Core.ManagedTexture(this.Clock, null, false);
                    if (!customTexture.LoadImage(fileName, true, Core.ManagedTexture.TextureAlphaMode.RequireAlpha))
                    {
                        App.Log2.Error("Could not load custom texture (1) <" + fileName + ">");
                        return false;
                    }
                    // Passing -1 for the sizes copies the full custom image onto the background at
                    // the origin, keeping its alpha.
                    texture.CopyRectFrom(customTexture, 0f, 0f, -1f, -1f, 0f, 0f, -1f, -1f, true, default(Engine.ColourRGB?));
                    customTexture.ReleaseTexture();
                }
                else if (!texture.LoadImage(fileName, this.IsLocked, this.TextureLoadFlags))
                {
                    App.Log2.Error("Could not load texture (2) <" + fileName + ">");
                    return false;
                }
                this.PrepareTexture(texture, false, false);
            }
            return true;
        }

        /// <summary>
        /// Maps the model type to the matching path type and asks Anchor for the folder and Padding
        /// for the file name. It then loads the model scaled per axis by Right times the width,
        /// height and depth factors. Both callbacks must be set, and any unknown type returns null.
        /// </summary>
        public Core.XModel LoadXFileModel(Cards.XFileType type)
        {
            if (this.Anchor == null || this.Padding == null)
            {
                App.Log2.Error("No path or xFile filename callback specified");
                return null;
            }
            Cards.PathType pathType;
            if (type == Cards.XFileType.CardFace)
            {
                pathType = Cards.PathType.CardFaceXfile;
            }
            else if (type == Cards.XFileType.CardBack)
            {
                pathType = Cards.PathType.CardBackXfile;
            }
            else if (type == Cards.XFileType.CardSpace)
            {
                pathType = Cards.PathType.CardSpaceXfile;
            }
            else
            {
                if (type != Cards.XFileType.DeckSide)
                {
                    App.Log2.Error("Unknown xFile type [" + type + "]");
                    return null;
                }
                pathType = Cards.PathType.DeckSideXfile;
            }
            Core.XModel.LoadOptions loadOptions = default(Core.XModel.LoadOptions);
            loadOptions.minBounds = new BVector3d
            {
                X = true,
                Y = true,
                Z = true
            };
            Core.XModel model = new Core.XModel(this.Clock);
            // For example, Right 2, CardWidthScale 1, CardHeightScale 1.5 and Bottom 0.1 give a
            // scale of (2, 3, 0.2). Texture names inside the model are resolved through
            // ResolveTextureName.
            if (!model.LoadFromFile(this.Anchor(pathType), this.Padding(type), new Microsoft.Xna.Framework.Vector3(this.Right * this.CardWidthScale, this.Right * this.CardHeightScale, this.Right * this.Bottom), loadOptions, false, Core.ManagedTexture.TextureAlphaMode.Auto, new Core.XModel.NameResolver(this.ResolveTextureName)))
            {
                return null;
            }
            return model;
        }

        /// <summary>
        /// Re-applies quad corners to every loaded texture, for example after the card size
        /// changes. The true keepNormal argument leaves normals untouched. PrepareTexture returns
        /// early for empty textures, so unloaded slots are harmless. Highlight is prepared only on
        /// phone and tablet, which matches DrawCardSpace.
        /// </summary>
        public void PrepareAllTextures()
        {
            for (int i = 0; i < SlotFiftySix; i++)
            {
                this.PrepareTexture(this.Cells[i], false, true);
            }
            this.PrepareTexture(this.AtlasTexture, false, true);
            for (int j = 0; j < SlotSeventeen; j++)
            {
                this.PrepareTexture(this.SuitTextures[j], false, true);
            }
            this.PrepareTexture(this.BackCard, true, true);
            if (this.Shadow.HasTexture())
            {
                this.PrepareTexture(this.Shadow, true, true);
            }
            if (App.PlatformDetector.IsPhoneOrTablet())
            {
                this.PrepareTexture(this.Highlight, false, true);
            }
            this.PrepareTexture(this.Frame, false, true);
            this.PrepareTexture(this.Badge, false, true);
            this.PrepareTexture(this.Icon, false, true);
        }

        /// <summary>
        /// Sizes the texture's quad to the current card and centres it on the origin. Empty or null
        /// textures are skipped.
        /// </summary>
        public void PrepareTexture(Core.ManagedTexture texture, bool flip, bool keepNormal)
        {
            if (texture == null || !texture.HasTexture())
            {
                return;
            }
            Microsoft.Xna.Framework.Vector3 pos = default(Microsoft.Xna.Framework.Vector3);
            Microsoft.Xna.Framework.Vector3 dim = default(Microsoft.Xna.Framework.Vector3);
            // For a card 2 wide and 3 high, the unflipped corners are (-1, 1.5) and (1, -1.5).
            // Flipped on desktop they become (1, -1.5) and (-1, 1.5), which mirrors the image on
            // both axes.
            float halfWidth = this.GetCardWidth() / 2f;
            float halfHeight = this.GetCardHeight() / 2f;
            if (App.PlatformDetector.IsDesktopOrUnset() && flip)
            {
                pos = new Microsoft.Xna.Framework.Vector3(halfWidth, -halfHeight, 0f);
                dim = new Microsoft.Xna.Framework.Vector3(-halfWidth, halfHeight, 0f);
            }
            else
            {
                pos = new Microsoft.Xna.Framework.Vector3(-halfWidth, halfHeight, 0f);
                dim = new Microsoft.Xna.Framework.Vector3(halfWidth, -halfHeight, 0f);
            }
            // The normal pointing along -Z is set only on desktop and only when keepNormal is
            // false.
            if (!keepNormal && App.PlatformDetector.IsDesktopOrUnset())
            {
                Microsoft.Xna.Framework.Vector3 normal = new Microsoft.Xna.Framework.Vector3(0f, 0f, -1f);
                texture.SetNormal(normal);
            }
            texture.SetCorners(Core.ManagedTexture.CornerVertex.Origin, pos, dim);
        }

        /// <summary>
        /// Returns null when no path callback is set. Otherwise the face name comes from
        /// BuildFileCode, for example "qh" for the queen of hearts, and BuildTexturePath adds the
        /// folder and the Locale extension.
        /// </summary>
        public string GetFaceFileName(Cards.Suit suit, Cards.Rank rank)
        {
            if (this.Anchor == null)
            {
                App.Log2.Error("No path filename cb setup");
                return null;
            }
            return this.BuildTexturePath(this.BuildFileCode(suit, rank), Cards.PathType.CardFacePics, false);
        }

        /// <summary>
        /// Returns the rank code followed by the suit code, so the ten of clubs is "tc". Both aces
        /// give "a", so they share one file. Rank.Zero and Rank.Unset return "ba" and "ds" whatever
        /// the suit is. An invalid suit or rank is logged and becomes "?".
        /// </summary>
        public string BuildFileCode(Cards.Suit suit, Cards.Rank rank)
        {
            if (rank == Cards.Rank.Zero)
            {
                return "ba";
            }
            if (rank == Cards.Rank.Unset)
            {
                return "ds";
            }
            string suitCode;
            switch (suit)
            {
                case Cards.Suit.Hearts:
                    suitCode = "h";
                    break;
                case Cards.Suit.Spades:
                    suitCode = "s";
                    break;
                case Cards.Suit.Diamonds:
                    suitCode = "d";
                    break;
                case Cards.Suit.Clubs:
                    suitCode = "c";
                    break;
                default:
                    App.Log2.Error("Invalid suit specified");
                    suitCode = "?";
                    break;
            }
            string rankCode;
            switch (rank)
            {
                case Cards.Rank.AceLow:
                    rankCode = "a";
                    break;

                case Cards.Rank.Two:
                    rankCode = "2";
                    break;

                case Cards.Rank.Three:
                    rankCode = "3";
                    break;

                case Cards.Rank.Four:
                    rankCode = "4";
                    break;

                case Cards.Rank.Five:
                    rankCode = "5";
                    break;

                case Cards.Rank.Six:
                    rankCode = "6";
                    break;

                case Cards.Rank.Seven:
                    rankCode = "7";
                    break;

                case Cards.Rank.Eight:
                    rankCode = "8";
                    break;

                case Cards.Rank.Nine:
                    rankCode = "9";
                    break;

                case Cards.Rank.Ten:
                    rankCode = "t";
                    break;

                case Cards.Rank.Jack:
                    rankCode = "j";
                    break;

                case Cards.Rank.Queen:
                    rankCode = "q";
                    break;

                case Cards.Rank.King:
                    rankCode = "k";
                    break;

                case Cards.Rank.AceHigh:
                    rankCode = "a";
                    break;

                default:
                    App.Log2.Error("Invalid rank specified");
                    rankCode = "?";
                    break;
            }
            return rankCode + suitCode;
        }

        /// <summary>
        /// Joins a folder, the prefix and an extension. The extension is ".png" when forcePng is
        /// set and Locale otherwise. Null, empty, or 60-character-or-longer prefixes return null.
        /// </summary>
        public string BuildTexturePath(string prefix, Cards.PathType pathType, bool forcePng = false)
        {
            if (prefix == null || App.StringExtensions.IsNullOrEmpty(prefix) || prefix.Length >= 60)
            {
                App.Log2.Error("Invalid prefix");
                return null;
            }
            string name = prefix;
            string extension;
            if (forcePng)
            {
                extension = ".png";
            }
            else
            {
                extension = this.Locale;
            }
            // Face pictures take DeckFolderPath when HasPicsFolder is set, bypassing the Anchor
            // callback.
            if (pathType == Cards.PathType.CardFacePics && this.HasPicsFolder)
            {
                return string.Concat(new string[]
                {
                    this.DeckFolderPath,
                    "/",
                    name,
                    extension
                });
            }
            if (this.Anchor == null)
            {
                App.Log2.Error("No path filename cb setup");
                return null;
            }
            // For example, if Anchor returns "Decks/Classic", the prefix is "qh" and Locale is
            // ".bmp", the result is "Decks/Classic/qh.bmp". An empty folder gives just "qh.bmp".
            string path = this.Anchor(pathType);
            if (App.StringExtensions.IsNotNullOrEmpty(path))
            {
                if (path.Length > 0 && !path.EndsWith("/") && !path.EndsWith("\\"))
                {
                    path += "/";
                }
                path += name;
                path += extension;
                return path;
            }
            name += extension;
            return name;
        }

        public Core.XModel GetDeckSide()
        {
            return this.DeckSideModel;
        }

        /// <summary>
        /// Releases the deck-side model's resources and every texture. The DeckSideModel reference
        /// itself is kept, so GetDeckSide still returns the same object afterwards.
        /// </summary>
        public void ReleaseAll()
        {
            this.DisposeDeckSide();
            this.UnloadTextures();
        }

        public void DisposeDeckSide()
        {
            if (this.DeckSideModel != null)
            {
                this.DeckSideModel.ReleaseResources();
            }
        }

        /// <summary>
        /// The releases match the textures PrepareAllTextures prepares. Highlight is released on
        /// every platform.
        /// </summary>
        public void UnloadTextures()
        {
            for (int i = 0; i < SlotFiftySix; i++)
            {
                this.Cells[i].ReleaseTexture();
            }
            this.AtlasTexture.ReleaseTexture();
            for (int j = 0; j < SlotSeventeen; j++)
            {
                this.SuitTextures[j].ReleaseTexture();
            }
            this.BackCard.ReleaseTexture();
            this.Shadow.ReleaseTexture();
            this.Highlight.ReleaseTexture();
            this.Frame.ReleaseTexture();
            this.Badge.ReleaseTexture();
            this.Icon.ReleaseTexture();
        }

        /// <summary>
        /// Passed to XModel as its name resolver. It maps texture file names embedded in a model to
        /// this deck's files: "DeckSide.bmp" and "Back.bmp" go through Hand, and both blank names
        /// become "Blank" in the letters folder. Any other name, or a missing Hand, returns null.
        /// </summary>
        public string ResolveTextureName(Core.XModel model, int part, string name, string fileName)
        {
            if (this.Hand == null)
            {
                App.Log2.Error("Texture filename CB not setup");
                return null;
            }
            if (App.StringExtensions.EqualsNullSafe(fileName, "DeckSide.bmp"))
            {
                return this.Hand(this.Clock, this, Cards.TextureFilenameType.DeckSide, false);
            }
            if (App.StringExtensions.EqualsNullSafe(fileName, "Back.bmp"))
            {
                return this.Hand(this.Clock, this, Cards.TextureFilenameType.CardBack, false);
            }
            if (App.StringExtensions.EqualsNullSafe(fileName, "Blank.png"))
            {
                return this.BuildTexturePath("Blank", Cards.PathType.LettersPics, false);
            }
            if (App.StringExtensions.EqualsNullSafe(fileName, "Blank.bmp"))
            {
                return this.BuildTexturePath("Blank", Cards.PathType.LettersPics, false);
            }
            return null;
        }

        /// <summary>
        /// ShadowOpacity 127 is 255 * 0.5 truncated, matching what SetShadow gives for the same
        /// alpha. Outline mode 0 makes cards follow their own face-up state. BaseTransform is a
        /// half turn about the X axis.
        /// </summary>
        public void ResetShadowDefaults()
        {
            this.Gravity = 0f;
            this.Margin = 0f;
            this.ShadowAlpha = 0.5f;
            this.ShadowOpacity = 127;
            this.Level = 0;
            this.Controller = null;
            this.BaseTransform = Microsoft.Xna.Framework.Matrix.CreateRotationX(3.14159274f);
        }

        public void Initialize()
        {
        }

        /// <summary>
        /// Opacity is derived from alpha by truncation, so an alpha of 0.5 gives 127. Alpha is
        /// expected to lie in 0..1 so the byte cast stays in range.
        /// </summary>
        public void SetShadow(float offsetX, float offsetY, float alpha)
        {
            this.Gravity = offsetX;
            this.Margin = offsetY;
            this.ShadowAlpha = alpha;
            this.ShadowOpacity = (byte)(255f * alpha);
        }

        /// <summary>
        /// Level 1 makes DrawCard show faces even on face-down cards. Level -1, set by HideFaces,
        /// shows backs on every card. Level 0 follows each card.
        /// </summary>
        public void ShowOutline()
        {
            this.Level = 1;
        }

        public void HideFaces()
        {
            this.Level = -1;
        }

        public void ResetOutlineMode()
        {
            this.Level = 0;
        }

        public sbyte GetOutlineMode()
        {
            return this.Level;
        }

        public void SetOutlineMode(sbyte mode)
        {
            this.Level = mode;
        }

        /// <summary>
        /// Must be paired with EndDraw. When textures were loaded with IsLocked and IsReady is
        /// false, the blend mode is reset before the sprite batch begins and disabled after it
        /// ends.
        /// </summary>
        public void BeginDraw()
        {
            if (!this.IsReady)
            {
                if (this.IsLocked)
                {
                    this.Clock.SceneRenderer.ResetBlendMode();
                }
            }
            this.Clock.SceneRenderer.BeginSpriteBatch(false);
        }

        public void EndDraw()
        {
            this.Clock.SceneRenderer.EndSpriteBatch();
            if (!this.IsReady)
            {
                if (this.IsLocked)
                {
                    this.Clock.SceneRenderer.DisableBlend();
                }
            }
        }

        /// <summary>
        /// Only piles of two or more cards get a side. The deck-side model is scaled by the X and Y
        /// of Rotation and by the pile's StackHeight in Z, then placed by the group's transform.
        /// </summary>
        public void DrawStack(CardGroup group)
        {
            if (group == null || group.State.NumCards < 2)
            {
                return;
            }
            Microsoft.Xna.Framework.Matrix matrix = Microsoft.Xna.Framework.Matrix.CreateScale(this.Rotation.X, this.Rotation.Y, group.State.StackHeight);
            matrix = Microsoft.Xna.Framework.Matrix.Multiply(matrix, group.Transform);
            this.Clock.SceneRenderer.SetWorld(ref matrix);
            this.FlushDeckSide(group);
        }

        /// <summary>
        /// This draws only the shadow of each card, bottom first, through DrawCardWithMatrix.
        /// Stacked, empty or unallocated groups are skipped.
        /// </summary>
        public void DrawGroup(CardGroup group)
        {
            if (group.State.Align == CardGroup.AlignType.Stacked || group.State.NumCards == 0 || !group.HasAllocatedCards())
            {
                return;
            }
            for (int i = 0; i < group.State.NumCards; i++)
            {
                this.DrawCardWithMatrix(group, i, group.CardItems[i]);
            }
        }

        /// <summary>
        /// Draws a whole group: its space when it is empty and asks for one, otherwise the cards in
        /// use from the bottom up. A stacked group draws its deck side and only the top card, which
        /// covers the others.
        /// </summary>
        public void DrawPile(CardGroup group)
        {
            if (group == null)
            {
                return;
            }
            if (group.State.NumCards == 0 || !group.HasAllocatedCards())
            {
                if (group.State.RenderSpaceIfEmpty)
                {
                    this.DrawCardSpace(group);
                }
                return;
            }
            if (group.State.Align == CardGroup.AlignType.Stacked)
            {
                this.DrawStack(group);
                // Only the top card is drawn, at index NumCards - 1.
                this.DrawCard(group, group.State.NumCards - 1, group.CardItems[group.State.NumCards - 1]);
                return;
            }
            for (int i = 0; i < group.State.NumCards; i++)
            {
                this.DrawCard(group, i, group.CardItems[i]);
            }
        }

        /// <summary>
        /// Draws one card with its group transform. Hidden or null cards are skipped. A card that
        /// renders both sides is drawn twice: the face with its own matrix and the back with the
        /// same matrix turned half a turn about Y. The hidden side is drawn first so the visible
        /// side comes last.
        /// </summary>
        public void DrawCard(CardGroup group, int index, in Card card)
        {
            if (card == null || card.Hide2)
            {
                return;
            }
            Microsoft.Xna.Framework.Matrix matrix;
            if (card.RenderBothSides2)
            {
                this.ComputeCardMatrix(group, card, out matrix);
                Microsoft.Xna.Framework.Matrix flipped = Microsoft.Xna.Framework.Matrix.CreateRotationY(3.14159274f);
                flipped = Microsoft.Xna.Framework.Matrix.Multiply(flipped, matrix);
                if (card.FaceUp2)
                {
                    this.Clock.SceneRenderer.SetWorld(ref flipped);
                    this.DrawBackOverlay(group, index, card.FixedPos2, card.RotateType2);
                    this.Clock.SceneRenderer.SetWorld(ref matrix);
                    this.DrawFaceOverlay(group, index, card.FixedPos2, (int)card.FaceTexModNum2);
                }
                else
                {
                    this.Clock.SceneRenderer.SetWorld(ref matrix);
                    this.DrawFaceOverlay(group, index, card.FixedPos2, (int)card.FaceTexModNum2);
                    this.Clock.SceneRenderer.SetWorld(ref flipped);
                    this.DrawBackOverlay(group, index, card.FixedPos2, card.RotateType2);
                }
                // For a face-down card the last world set was the flipped one, so it is reset.
                // This way the selection callback always runs with the card's unflipped matrix.
                if (card.Selected2 && this.Controller != null)
                {
                    if (!card.FaceUp2)
                    {
                        this.Clock.SceneRenderer.SetWorld(ref matrix);
                    }
                    this.Controller(card);
                }
                return;
            }
            this.ComputeCardMatrix(group, card, out matrix);
            this.Clock.SceneRenderer.SetWorld(ref matrix);
            // The choice follows Level. For example, a face-down card with Level 1 shows its face,
            // while any card with Level -1 shows its back.
            if ((card.FaceUp2 || this.Level == 1) && this.Level != -1)
            {
                this.DrawFaceOverlay(group, index, card.FixedPos2, (int)card.FaceTexModNum2);
            }
            else
            {
                this.DrawBackOverlay(group, index, card.FixedPos2, card.RotateType2);
            }

            if (card.Selected2 && this.Controller != null)
            {
                this.Controller(card);
            }
        }

        /// <summary>
        /// Sets the card's world matrix and draws its shadow. DrawGroup uses this for every visible
        /// card.
        /// </summary>
        public void DrawCardWithMatrix(CardGroup group, int index, Card card)
        {
            if (card == null || card.Hide2)
            {
                return;
            }
            Microsoft.Xna.Framework.Matrix matrix;
            this.ComputeCardMatrix(group, card, out matrix);
            this.Clock.SceneRenderer.SetWorld(ref matrix);
            this.DrawShadowOverlay(group, index, card.FixedPos2, card.RotateType2);
        }

        /// <summary>
        /// Draws the Icon texture over cards first..last of a group, tinted by colour when one is
        /// given. A negative index draws over the group as a whole. A single card uses that card's
        /// transform. A span stretches the quad vertically from the first card to the last.
        /// </summary>
        public bool DrawHighlight(CardGroup group, int first, int last, Engine.ColourRGBA? colour)
        {
            if (this.Icon == null)
            {
                return false;
            }
            if (group == null)
            {
                App.Log2.ReportIncorrectParameters(null);
                return false;
            }
            
            int count;
            // When last is below first and the two differ, count comes out at zero or less. For
            // example, first 5 and last 3 give -1, and the group-wide branch is taken.
            if (last < 0 || first < 0)
                count = 0;
            else if (first == last)
                count = 1;
            else
                count = last - first + 1;

            Microsoft.Xna.Framework.Matrix matrix;
            float scaleY;
            float offsetY;
            float offsetZ;
            if (count > 1)
            {
                // Spans of several cards are supported only for VertFromTop and Stacked
                // alignments. Other alignments return false before anything is drawn.
                CardGroup.AlignType align = group.GetAlign();
                if (align != CardGroup.AlignType.VertFromTop && align != CardGroup.AlignType.Stacked)
                {
                    return false;
                }
            }
            scaleY = 1f;
            offsetY = 0f;
            offsetZ = 0f;
            if (count >= 2)
            {
                Card firstCard = group.GetCardAt(first);
                Card lastCard = group.GetCardAt(last);
                if (firstCard == null || lastCard == null)
                {
                    return false;
                }
                // For example, first card Y 2.0, last card Y -1.0 and CardPadding.Y 0.5 give top
                // 2.5, bottom -1.5 and height 4. The centre offsetY is 0.5, and with CardSize.Y 1
                // the vertical scale is 4.
                float top = firstCard.FixedPos2.Y + this.CardPadding.Y;
                float bottom = lastCard.FixedPos2.Y - this.CardPadding.Y;
                float height = top - bottom;
                if (height <= 0f)
                {
                    return false;
                }
                offsetY = (top - bottom) / 2f + bottom;
                scaleY = height / this.CardSize.Y;
                offsetZ = lastCard.FixedPos2.Z;
                matrix = group.Transform;
            }
            else if (count == 1)
            {
                Card card = group.GetCardAt(first);
                if (card == null)
                {
                    return false;
                }
                matrix = Microsoft.Xna.Framework.Matrix.Multiply(card.Transform, group.Transform);
            }
            else
            {
                // With no valid index, the group's transform is refreshed before use.
                group.UpdateTransform();
                matrix = group.Transform;
            }
            if (offsetY != 0f || offsetZ != 0f)
            {
                matrix = Microsoft.Xna.Framework.Matrix.Multiply(Microsoft.Xna.Framework.Matrix.CreateTranslation(0f, offsetY, offsetZ), matrix);
            }
            // The quad is enlarged by 0.14 on each axis beyond the card or span, so the highlight
            // shows around its edges.
            matrix = Microsoft.Xna.Framework.Matrix.Multiply(Microsoft.Xna.Framework.Matrix.CreateScale(1.14f, scaleY + 0.14f, 1f), matrix);
            this.Clock.SceneRenderer.SetWorld(ref matrix);
            if (colour != null)
            {
                this.Icon.SetTint(colour.Value);
            }
            // A different region of the Icon texture is used depending on the stretch, with
            // thresholds at 1.5, 2.5 and 3.5 times the card height. The scale of 4 from the
            // example above uses the last band.
            if (scaleY >= 3.5f)
            {
                this.Icon.DrawRectNoColor(0.75f, 0f, 1f, 1f, false);
            }
            else if (scaleY >= 2.5f)
            {
                this.Icon.DrawRectNoColor(0.5f, 0f, 0.75f, 0.75f, false);
            }
            else if (scaleY >= 1.5f)
            {
                this.Icon.DrawRectNoColor(0.25f, 0f, 0.5f, 0.5f, false);
            }
            else
            {
                this.Icon.DrawRectNoColor(0f, 0f, 0.25f, 0.25f, false);
            }
            return true;
        }

        /// <summary>
        /// Copies the current sample of the pulse into the glow's alpha. It does nothing until
        /// DrawGlow has created the pulse.
        /// </summary>
        public void UpdateGlow()
        {
            if (this.PulseEffect != null)
            {
                this.GlowColour.A = this.PulseEffect.Sample();
            }
        }

        public bool DrawGlow(CardGroup group, int first, int last)
        {
            // The pulse and a darkened, desaturated gold colour are created lazily on the first
            // call and then reused. UpdateGlow then animates the alpha.
            if (this.PulseEffect == null)
            {
                this.PulseEffect = new App.DesktopHelper.SineWave(this.Clock, 4f, 0.6f, BorderWidthSmall, 0f);
                Engine.ColourRGB gold = Engine.Colour.Gold;
                gold = gold.Darken(0.2f);
                gold = gold.Desaturate(0.3f);
                this.GlowColour = new Engine.ColourRGBA(gold);
            }
            return this.DrawHighlight(group, first, last, new Engine.ColourRGBA?(this.GlowColour));
        }

        /// <summary>
        /// The card's own transform is applied before the group's, and a null group counts as
        /// identity. A null card is reported and gives an all-zero matrix.
        /// </summary>
        public void ComputeCardMatrix(CardGroup group, Card card, out Microsoft.Xna.Framework.Matrix matrix)
        {
            if (card == null)
            {
                App.Log2.ReportIncorrectParameters(null);
                matrix = default(Microsoft.Xna.Framework.Matrix);
                return;
            }
            if (group != null)
            {
                matrix = group.Transform;
            }
            else
            {
                matrix = Microsoft.Xna.Framework.Matrix.Identity;
            }
            matrix = Microsoft.Xna.Framework.Matrix.Multiply(card.Transform, matrix);
        }

        public void SetDrawCallback(Cards.CardAction callback)
        {
            this.Controller = callback;
        }

        /// <summary>
        /// After LoadAtlas, faces are drawn from the atlas with the card's sprite rectangle applied
        /// first. Otherwise the per-card texture is flushed, and render numbers outside the Cells
        /// range are ignored.
        /// </summary>
        public void DrawFaceOverlay(CardGroup group, int index, in Microsoft.Xna.Framework.Vector3 pos, int modTexNum)
        {
            if (this.IsPrimed)
            {
                this.ApplySpriteCoords(modTexNum);
                this.AtlasTexture.Flush();
                return;
            }
            if (modTexNum < 0 || modTexNum >= SlotFiftySix)
            {
                return;
            }
            this.Cells[modTexNum].Flush();
        }

        public void DrawBackOverlay(CardGroup group, int index, in Microsoft.Xna.Framework.Vector3 pos, sbyte rotateType)
        {
            this.BackCard.DrawRectNoColor(1f, 1f, 0f, 0f, false);
        }

        public void DrawShadowOverlay(CardGroup group, int index, in Microsoft.Xna.Framework.Vector3 pos, sbyte rotateType)
        {
            this.Shadow.DrawRectNoColor(1f, 1f, 0f, 0f, false);
        }

        public void FlushDeckSide(CardGroup group)
        {
            if (this.DeckSideModel != null)
            {
                this.DeckSideModel.DrawAll();
            }
        }

        /// <summary>
        /// On phone and tablet, the shared Highlight texture is drawn using the coordinates for the
        /// group's card-space type. Type None or a missing texture draws nothing. Elsewhere, the
        /// group's own space texture and model number are passed to DrawTexture.
        /// </summary>
        public void DrawCardSpace(CardGroup group)
        {
            if (group == null)
            {
                return;
            }
            if (App.PlatformDetector.IsPhoneOrTablet())
            {
                if (group.State.CardSpaceType == Cards.CardSpaceType.None)
                {
                    return;
                }
                if (!this.Highlight.HasTexture())
                {
                    return;
                }
                this.Highlight.SetTexCoords(this.CardSpaceCoords[(int)group.State.CardSpaceType]);
                this.DrawTexture(-1, this.Highlight, group.State.Pos.X, group.State.Pos.Y, group.State.Pos.Z, group.State.Angle);
                return;
            }
            this.DrawTexture((int)group.SpaceModelNum, group.SpaceModel, group.State.Pos.X, group.State.Pos.Y, group.State.Pos.Z, group.State.Angle);
        }

        /// <summary>
        /// When IsReady is set, nothing is drawn: a negative model number returns silently and
        /// others log an error.
        /// </summary>
        public void DrawTexture(int modelNum, in Core.ManagedTexture tex, float x, float y, float z, float angle)
        {
            if (this.IsReady)
            {
                if (modelNum < 0)
                {
                    return;
                }
                App.Log2.Error("Models not implemented");
                return;
            }
            else
            {
                if (tex == null || !tex.HasTexture())
                {
                    return;
                }
                // The rotation about Z is multiplied in front of the translation, so the texture
                // turns about its own centre and is then moved to (x, y, z). A zero angle skips
                // the rotation.
                Microsoft.Xna.Framework.Matrix matrix = Microsoft.Xna.Framework.Matrix.CreateTranslation(x, y, z);
                if (angle != 0f)
                {
                    matrix = Microsoft.Xna.Framework.Matrix.Multiply(Microsoft.Xna.Framework.Matrix.CreateRotationZ(angle), matrix);
                }
                this.Clock.SceneRenderer.SetWorld(ref matrix);
                tex.Flush();
                return;
            }
        }

        /// <summary>
        /// Static readonly fields initialise in textual order, so each derived value below must
        /// stay after the values it reads. Here LargeInset = 1 - 0.28 = 0.72.
        /// </summary>
        private static readonly float SmallInset = 0.28f;
        private static readonly float HalfScale = 0.5f;
        private static readonly float LargeInset = 1f - SmallInset;
        private static readonly float SmallOffset = SmallInset;
        private static readonly float MidScale = App.MathUtil.Midpoint(SmallInset, HalfScale);
        private static readonly float HalfScaleAlt = HalfScale;
        private static readonly float InverseMidScale = 1f - MidScale;
        private static readonly float InverseSmallOffset = 1f - SmallOffset;
        private static readonly float BaseInset = SmallInset;
        /// <summary>
        /// The gap from 0.28 to 0.72 is split into sixths. FirstStep is 0.28 + 0.44 / 6 = 0.3533
        /// and SecondStep is 0.4267, and the Inverse fields mirror them as 0.6467 and 0.5733.
        /// </summary>
        private static readonly float FirstStep = BaseInset + (LargeInset - SmallInset) / 6f;
        private static readonly float SecondStep = FirstStep + (LargeInset - SmallInset) / 6f;
        private static readonly float InverseSecondStep = 1f - SecondStep;
        private static readonly float InverseFirstStep = 1f - FirstStep;
        private static readonly float InverseBaseInset = 1f - BaseInset;
        private static readonly float LeftInset = SmallInset;
        /// <summary>
        /// The same gap split into sevenths gives LeftStepOne = 0.3429 and LeftStepTwo = 0.4057.
        /// Their mirrors are 0.6571 and 0.5943.
        /// </summary>
        private static readonly float LeftStepOne = LeftInset + (LargeInset - SmallInset) / 7f;
        private static readonly float LeftStepTwo = LeftStepOne + (LargeInset - SmallInset) / 7f;
        private static readonly float HalfScaleRight = HalfScale;
        private static readonly float InverseLeftStepTwo = 1f - LeftStepTwo;
        private static readonly float InverseLeftStepOne = 1f - LeftStepOne;
        private static readonly float InverseLeftInset = 1f - LeftInset;
        private static readonly float TextInset = 0.2f;
        private static readonly float TextHalf = 0.5f;
        private static readonly float TextHalfPlus = 0.51f;
        private static readonly float InverseTextInset = 1f - TextInset;
        private static readonly float TextBase = TextInset;
        private static readonly float TextMid = App.MathUtil.Midpoint(TextInset, TextHalf);
        private static readonly float TextHalfAlt = TextHalf;
        private static readonly float InverseTextMid = 1f - TextMid;
        private static readonly float InverseTextBase = 1f - TextBase;
        private static readonly float TextStart = TextInset;
        /// <summary>
        /// The span from 0.2 to 0.8 is split into sixths, so TextStepOne is 0.3 and TextStepTwo is
        /// 0.4, mirrored as 0.7 and 0.6.
        /// </summary>
        private static readonly float TextStepOne = TextStart + (InverseTextInset - TextInset) / 6f;
        private static readonly float TextStepTwo = TextStepOne + (InverseTextInset - TextInset) / 6f;
        private static readonly float InverseTextStepTwo = 1f - TextStepTwo;
        private static readonly float InverseTextStepOne = 1f - TextStepOne;
        private static readonly float InverseTextStart = 1f - TextStart;
        private static readonly float RankStart = TextInset;
        /// <summary>
        /// The same span split into sevenths gives RankStepOne = 0.2857 and RankStepTwo = 0.3714.
        /// Their mirrors are 0.7143 and 0.6286.
        /// </summary>
        private static readonly float RankStepOne = RankStart + (InverseTextInset - TextInset) / 7f;
        private static readonly float RankStepTwo = RankStepOne + (InverseTextInset - TextInset) / 7f;
        private static readonly float RankHalf = TextHalf;
        private static readonly float InverseRankStepTwo = 1f - RankStepTwo;
        private static readonly float InverseRankStepOne = 1f - RankStepOne;
        private static readonly float InverseRankStart = 1f - RankStart;
    }
}
