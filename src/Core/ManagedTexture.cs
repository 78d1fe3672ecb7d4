/*
 * Wraps one Texture2D and a one-quad QuadBatch so that image data and the quad that draws it are
 * handled together, with quad index 0 used for every batch call. Textures come from content paths,
 * plain files or 32-bit TGA images, or are created at a given size. After loading, ValidateAlpha
 * may rewrite the alpha channel according to a TextureAlphaMode, and ApplyToBatch then pushes the
 * stored tint, tex coords and the texture onto the quad. Placement methods set the quad's bounds.
 * Draw methods override colour, tex coords or vertex positions for one draw and then put the
 * stored state back. Pixel-editing methods read the whole texture into a Color array, change it
 * and write it all back.
 */
using App;
using Engine;
using Hud;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.IO;

namespace Core
{
    public class ManagedTexture
    {
        /// <summary>
        /// Source of the graphics device, content manager and viewport sizes, and passed to the
        /// QuadBatch when it is created.
        /// </summary>
        private AppGame game;
        private SpriteRenderer renderer;
        private ScreenScaler scaler;
        /// <summary>
        /// Holds the alpha flag given to the last successful load or CreateTexture call. It is set
        /// before validation runs, so it keeps that value even when validation then fails.
        /// </summary>
        private bool hasAlpha = false;
        /// <summary>
        /// Holds the mode given to the last load, whether or not validation succeeded.
        /// CreateTexture and LoadHalfSize leave it unchanged.
        /// </summary>
        private ManagedTexture.TextureAlphaMode alphaMode;
        /// <summary>
        /// Null until a load or CreateTexture succeeds. While it is null, Width, Height, GetWidth
        /// and GetHeight return 0 and HasTexture returns false.
        /// </summary>
        private Texture2D texture = null;
        /// <summary>
        /// Holds the single quad that every placement and draw call addresses as index 0. It is
        /// null until EnsureBatch runs, and most setters only log ReportDoesNotExist while it is
        /// null.
        /// </summary>
        private QuadBatch batch = null;
        /// <summary>
        /// A null tint means white: ApplyColour then sends Colour.White instead. The value is
        /// stored as XNA byte channels, so float inputs are rounded to 1/255 steps.
        /// </summary>
        private Color? tint = null;
        /// <summary>
        /// The stored coordinates that ApplyTexCoords sends to the quad, and that
        /// ResetTexCoordsPending restores after a draw that passed its own coordinates.
        /// </summary>
        private TexCoords texCoords = new TexCoords(true);
        /// <summary>
        /// Recomputed from texCoords.IsFull() on every SetTexCoords call.
        /// </summary>
        private bool fullTexCoords = true;
        /// <summary>
        /// Sent to the batch only by ApplyNormal, which EnsureBatch calls when it creates the
        /// batch. ResetNormal restores this (0, 0, -1) value.
        /// </summary>
        private Vector3 normal = new Vector3(0, 0, -1);

        public bool HasAlpha() { return this.hasAlpha; }

        public Texture2D Texture() { return this.texture; }
        /// <summary>
        /// Corresponds to Texture data width (not face width).
        /// </summary>
        public int Width() { if (this.texture == null) return 0; return this.texture.Width; }
        /// <summary>
        /// Corresponds to Texture data height (not face height).
        /// </summary>
        public int Height() { if (this.texture == null) return 0; return this.texture.Height; }

        /// <summary>
        /// Full range: 0.0f - 1.0f. Leave null for white.
        /// </summary>
        public void SetTintNullable(ColourRGBA? colour) { if (colour == null) this.tint = null; else this.tint = ColourRGBAExtensions.ToXnaColor(colour.Value); this.ApplyColour(); }

        /// <summary>
        /// ApplyColour pushes the colour to the quad at once. If the batch does not exist yet, it
        /// only logs, and the stored tint is applied later by EnsureBatch.
        /// </summary>
        public void SetTint(in ColourRGBA col)
        {
            this.tint = ColourRGBAExtensions.ToXnaColor(col);
            this.ApplyColour();
        }
        /// <summary>
        /// Full range: 0.0f - 1.0f.
        /// </summary>
        public void SetTintRgba(float red, float green, float blue, float alpha)
        {
            // The converter builds an XNA Color from four floats in the 0 to 1 range. The result
            // is stored and sent straight to the quad.
            this.tint = XnaColourConverter.FromFloatsWithAlpha(red, green, blue, alpha);
            this.ApplyColour();
        }
        /// <summary>
        /// Full range: 0.0f - 1.0f.
        /// </summary>
        public void SetAlpha(float alpha)
        {
            // With no tint set, the base is white and the alpha goes through Color's float
            // constructor. The RGB channels of an existing tint are kept below.
            if (this.tint == null) { this.tint = new Color(1f, 1f, 1f, alpha); }
            else
            {
                // Scales and clamps by hand before the byte cast, which truncates. For example,
                // 0.5 gives 127.5, which becomes 127, and 1.3 gives 331.5, which is clamped to
                // 255.
                alpha *= 255.0f; if (alpha < 0) alpha = 0; if (alpha > 255) alpha = 255;
                this.tint = new Color(this.tint.Value.R, this.tint.Value.G, this.tint.Value.B, (byte)alpha);
            }
            this.ApplyColour();
        }
        /// <summary>
        /// Full range: 0.0f - 1.0f.
        /// </summary>
        public float GetAlpha()
        {
            // A missing tint draws as opaque white, so the reported alpha is 1. Otherwise the byte
            // is mapped back to a float, for example 127 / 255 ≈ 0.498.
            if (this.tint == null) return 1.0f;
            return (this.tint.Value.A / 255.0f);
        }

        /// <summary>
        /// Vector3 orientation.
        /// </summary>
        public void SetNormal(in Vector3 normal)
        {
            // Only stores the normal; no batch call is made here.
            this.normal = normal;
        }

        public void ResetNormal() { this.normal = new Vector3(0, 0, -1); }

        /// <summary>
        /// The default path calls Construct, which creates the batch at once. With deferConstruct
        /// set, the caller must call EnsureBatch (LoadImage and LoadHalfSize do this themselves)
        /// before any placement or colour call reaches the quad. The name is not used by Construct;
        /// a non-null name is only reported as an error when construction is deferred.
        /// </summary>
        public ManagedTexture(AppGame game, string name = null, bool deferConstruct = false)
        {
            this.game = game; this.scaler = game.GetGameData(); this.renderer = game.GetSceneRenderer();
            if (deferConstruct == false) this.Construct(name);
            else
            {
                if (name != null) Log2.Error("Cannot set name if not constructing.");
            }
        }

        /// <summary>
        /// The finalizer only nulls the texture field.
        /// </summary>
        ~ManagedTexture()
        {
            this.ReleaseTexture();
        }

        /// <summary>
        /// Ignores the name and always returns true. Because it passes quiet as false, it would log
        /// ReportAlreadyExists if a batch were already present.
        /// </summary>
        bool Construct(string name) { this.EnsureBatch(false); return true; }

        /// <summary>
        /// Has no effect; the name is not stored anywhere.
        /// </summary>
        public void SetName(string name) { }

        /// <summary>
        /// Creates a one-quad batch whose vertices carry position, colour, tex coords and a normal.
        /// It then replays the stored tint, tex coords and normal, so values set before the batch
        /// existed take effect. Every path returns true; quiet only suppresses the log when the
        /// batch already exists.
        /// </summary>
        public bool EnsureBatch(bool quiet = false)
        {
            if (this.batch == null)
            {
                this.batch = new QuadBatch(this.game, QuadBatch.VertexKind.PositionColorTextureNormal, 1, null);
                this.ApplyColour();
                this.ApplyTexCoords();
                this.ApplyNormal();
            }
            else
            {
                if (quiet == false) Log2.ReportAlreadyExists(null);
            }

            return true;
        }

        /// <summary>
        /// Sends the stored texCoords to the quad. DrawInternal, DrawStretched and SetVertexData
        /// can overwrite the quad's tex coords, and this is how the stored ones come back.
        /// </summary>
        void ApplyTexCoords()
        {
            if (this.batch == null)
            {
                Log2.ReportDoesNotExist(null);
            }
            else
            {
                this.batch.SetQuadTexCoords(0, this.texCoords);
            }
        }

        /// <summary>
        /// Called after every one-off colour draw, so the quad falls back to the stored tint, or to
        /// white when no tint is set.
        /// </summary>
        void ApplyColour()
        {
            if (this.batch == null)
            {
                Log2.ReportDoesNotExist(null);
            }
            else
            {
                if (this.tint != null) this.batch.SetQuadColor(0, this.tint.Value);
                else this.batch.SetQuadColourRgba(0, ColourRGBExtensions.ToColourRGBA(Colour.White));
            }
        }

        /// <summary>
        /// Only EnsureBatch calls this, so a normal changed later with SetNormal reaches the batch
        /// only if a new batch is created.
        /// </summary>
        void ApplyNormal()
        {
            if (this.batch == null)
            {
                Log2.ReportDoesNotExist(null);
            }
            else
            {
                this.batch.SetQuadNormal(0, this.normal);
            }
        }

        /// <summary>
        /// Unloads texture data.
        /// </summary>
        public void ReleaseTexture()
        {
            // Only drops the reference. Afterwards HasTexture is false and Width and Height return
            // 0. LoadHalfSize, CreateTexture and the finalizer all go through here.
            this.texture = null;
        }

        /// <summary>
        /// Image width.
        /// </summary>
        public int GetWidth() { if (this.texture == null) return 0; return this.texture.Width; }
        /// <summary>
        /// Image height.
        /// </summary>
        public int GetHeight() { if (this.texture == null) return 0; return this.texture.Height; }

        /// <summary>
        /// SaveToFile accepts only Jpg and Png. The other values are only reported by
        /// GetImageFormat.
        /// </summary>
        public enum ImageFormat
        {
            Unknown = 0,
            Bmp = 1,
            Tga = 2,
            Jpg = 3,
            Png = 4,
            Gif = 5,
        }

        /// <summary>
        /// Detects the format from the last three or four characters after a dot. For "a.png"
        /// (length 5), the character at index 1 is '.', so "png" is compared. For "photo.jpeg"
        /// (length 10), the character at index 6 is '.', so "jpeg" is compared. A path with a
        /// longer or shorter extension gives Unknown.
        /// </summary>
        public static ManagedTexture.ImageFormat GetImageFormat(string path, ManagedTexture.ImageFormat datFormat = ManagedTexture.ImageFormat.Unknown)
        {
            // Null, empty and very short paths give Unknown before any character is indexed.
            if (StringExtensions.IsNullOrEmpty(path)) return ImageFormat.Unknown;
            int length = path.Length; if (length < 4) return ImageFormat.Unknown;

            string extension = null;
            if (path[length - 4] == '.') { extension = path.Substring(length - 3); }
            else if (path[length - 5] == '.') { extension = path.Substring(length - 4); }
            else return ImageFormat.Unknown;

            // The comparisons ignore case, so "IMAGE.PNG" also gives Png.
            if (StringExtensions.EqualsOrdinalIgnoreCase(extension, "bmp")) return ImageFormat.Bmp;
            if (StringExtensions.EqualsOrdinalIgnoreCase(extension, "tga")) return ImageFormat.Tga;
            if (StringExtensions.EqualsOrdinalIgnoreCase(extension, "jpg")) return ImageFormat.Jpg;
            if (StringExtensions.EqualsOrdinalIgnoreCase(extension, "jpeg")) return ImageFormat.Jpg;
            if (StringExtensions.EqualsOrdinalIgnoreCase(extension, "png")) return ImageFormat.Png;
            if (StringExtensions.EqualsOrdinalIgnoreCase(extension, "gif")) return ImageFormat.Gif;
            // For "dat" the caller's datFormat is returned, so the caller decides what such a file
            // holds.
            if (StringExtensions.EqualsOrdinalIgnoreCase(extension, "dat")) return datFormat;

            return ImageFormat.Unknown;
        }

        /// <summary>
        /// None and Auto make every pixel opaque in ApplyAlphaMode, and Transparent sets every
        /// alpha to 0. RequireAlpha is handled only inside ValidateAlpha. The channel-based modes
        /// from MaxChannel onward compute each pixel's alpha from its RGB values.
        /// </summary>
        public enum TextureAlphaMode
        {
            None = 0,
            Transparent = 1,
            RequireAlpha = 2,
            MaxChannel = 3,
            Threshold = 4,
            Ramp = 5,
            Inverted = 6,
            Band = 7,
            Fade = 8,
            Auto = 9,
        }

        /// <summary>
        /// Returns true if successful.
        /// </summary>
        public bool LoadImage(string path, bool alpha = false, ManagedTexture.TextureAlphaMode mode = ManagedTexture.TextureAlphaMode.Auto)
        {
            // EnsureBatch runs quietly so that the texture can be attached to the quad.
            // DataFile.IsContentPath then chooses between the title container or content manager
            // and a plain FileStream.
            if (EnsureBatch(true) == false) return false;
            if (DataFile.IsContentPath(path) == true) return this.LoadFromContent(path, alpha, mode);
            else return this.LoadFromFile(path, alpha, mode);
        }

        /// <summary>
        /// A path ending in ".tga" is decoded by TgaImage. A ".xnb" path goes through the
        /// ContentManager. Any other path is read from the title container and decoded by
        /// Texture2D.FromStream. Every failure, including exceptions, nulls the texture and returns
        /// false, and the exception log includes the path.
        /// </summary>
        bool LoadFromContent(string path, bool alpha = false, ManagedTexture.TextureAlphaMode mode = ManagedTexture.TextureAlphaMode.Auto)
        {
            try
            {
                // EndsWith(string) is case-sensitive, so ".TGA" does not take this branch and goes
                // to the stream decoder instead.
                if (path.EndsWith(".tga") == true)
                {
                    return this.LoadTgaFile(path, alpha, mode);
                }
                // This device check is only reached for non-TGA paths. The TGA route creates its
                // texture in LoadFromTga without this check.
                if (this.game.GraphicsDevice == null)
                {
                    Log2.Error("No graphics device.");
                    return false;
                }

                if (path.EndsWith(".xnb", StringComparison.OrdinalIgnoreCase) == true)
                {
                    string contentName = DataFile.ToContentName(path, true);
                    this.texture = this.game.GetContentManager().Load<Texture2D>(contentName);
                }
                else
                {
                    // Normal Xna 4.0 image files are loaded this way.
                    Stream stream = TitleContainer.OpenStream(path);
                    // The stream is disposed right after decoding. If FromStream throws, control
                    // jumps straight to the catch below.
                    this.texture = Texture2D.FromStream(this.game.GraphicsDevice, stream);
                    stream.Dispose();
                }

                // Both fields are set before validation, so a rejected image still leaves them
                // changed.
                this.hasAlpha = alpha;
                this.alphaMode = mode;
                // ValidateAlpha may also rewrite the pixel alpha in place, so it must run after
                // the texture exists and before ApplyToBatch.
                if (this.ValidateAlpha(path, alpha, mode) == false)
                {
                    this.texture = null;
                    return false;
                }

                // Attaches the texture and reapplies the stored colour and tex coords only once
                // the image has passed validation.
                this.ApplyToBatch();
                return true;
            }
            catch (Exception exception)
            {
                Log2.LogException(exception, "(" + path + ")");
                this.texture = null;
                return false;
            }
        }

        /// <summary>
        /// The filesystem counterpart of LoadFromContent. It shares the same ".tga" check and alpha
        /// validation, but does not check for a graphics device and does not put the path in the
        /// exception log.
        /// </summary>
        bool LoadFromFile(string path, bool alpha = false, ManagedTexture.TextureAlphaMode mode = ManagedTexture.TextureAlphaMode.Auto)
        {
            if (StringExtensions.IsNullOrEmpty(path) == true)
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }
            if (path.EndsWith(".tga") == true)
            {
                return this.LoadTgaFile(path, alpha, mode);
            }
            bool loaded = false;
            try
            {
                // The using block closes the file even when decoding or validation throws.
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    this.texture = Texture2D.FromStream(this.game.GraphicsDevice, stream);
                    this.hasAlpha = alpha;
                    this.alphaMode = mode;
                    // On a validation failure the texture is dropped, loaded stays false, and the
                    // batch is not updated.
                    if (this.ValidateAlpha(path, alpha, mode) == false) this.texture = null;
                    else { this.ApplyToBatch(); loaded = true; }
                }
            }
            catch (Exception exception)
            {
                Log2.LogException(exception, null);
                this.texture = null;
                loaded = false;
            }
            return loaded;
        }

        /// <summary>
        /// TgaImage decodes the file itself. Any pixel depth other than 32 bits is rejected before
        /// LoadFromTga, which checks the depth again.
        /// </summary>
        bool LoadTgaFile(string path, bool alpha, ManagedTexture.TextureAlphaMode mode)
        {
            TgaImage tga = new TgaImage();
            if (tga.LoadFile(path, true) == false) return false;
            if (tga.BitsPerPixel != 32) { Log2.Error("Only supported for 32-bit TGAs."); return false; }
            return this.LoadFromTga(tga, alpha, mode);
        }

        /// <summary>
        /// Public entry for an already decoded TGA; its defaults (alpha true, RequireAlpha) differ
        /// from LoadImage's. A new Color-format texture of the image's size receives tga.Pixels as
        /// it is. Validation is called with a null path and fileHasAlpha set to true, so
        /// RequireAlpha always passes for TGA input.
        /// </summary>
        public bool LoadFromTga(TgaImage tga, bool alpha = true, ManagedTexture.TextureAlphaMode mode = ManagedTexture.TextureAlphaMode.RequireAlpha)
        {
            if (tga == null) { Log2.ReportIncorrectParameters(null); return false; }
            if (tga.BitsPerPixel != 32) { Log2.Error("Only supported for 32-bit TGAs."); return false; }
            try
            {
                // An exception during creation or upload leaves the texture null and returns
                // before hasAlpha or alphaMode are touched.
                this.texture = new Texture2D(this.game.GraphicsDevice, tga.Width, tga.Height, false, SurfaceFormat.Color);
                this.texture.SetData<TgaImage.Pixel>(tga.Pixels);
            }
            catch (Exception exception)
            {
                Log2.LogException(exception, null);
                this.texture = null;
                return false;
            }
            this.hasAlpha = alpha;
            this.alphaMode = mode;
            if (this.ValidateAlpha(null, alpha, mode, true) == false)
            {
                this.texture = null;
                return false;
            }
            this.ApplyToBatch();

            return true;
        }

        /// <summary>
        /// Decides whether the loaded pixels are acceptable, and may rewrite their alpha. The
        /// file-has-alpha flag comes from IsImageFile when a path is given, which is true only for
        /// .png or .tga, or equal to alpha for an extensionless path. Otherwise it comes from
        /// fileHasAlpha. For example, "icon.png" loaded with alpha false and Auto counts as having
        /// alpha and is forced opaque. "photo.jpg" with alpha true and RequireAlpha fails, and the
        /// caller nulls the texture.
        /// </summary>
        bool ValidateAlpha(string path, bool alpha, ManagedTexture.TextureAlphaMode mode, bool? fileHasAlpha = null)
        {
            bool flag;
            if (StringExtensions.IsNotNullOrEmpty(path) == true) { flag = IsImageFile(path, alpha); }
            else
            {
                // A null or empty path with no fileHasAlpha is rejected, because the flag cannot
                // be worked out.
                if (fileHasAlpha == null) { Log2.Error("No file has alpha value set."); return false; }
                else { flag = fileHasAlpha.Value; }
            }
            if (alpha == true)
            {
                // Auto with alpha requested keeps whatever alpha the decoder produced.
                if (mode == TextureAlphaMode.Auto) return true;

                if (mode == TextureAlphaMode.RequireAlpha)
                {
                    if (flag == true) return true;
                    // XNB files are accepted without proof of alpha, because the extension check
                    // alone cannot tell.
                    if (IsXnbFile(path, false) == true) return true;
                    Log2.Error("File does not have an alpha channel: " + QuoteFileName(path) + " (" + GetImageFormat(path, ImageFormat.Unknown).ToString() + ")");
                    return false;
                }
                else if (this.ApplyAlphaMode(mode) == true) return true;
            }
            else
            {
                // In this branch the flag is true only for .png and .tga paths or a true
                // fileHasAlpha, so those images have their alpha overwritten with 1 unless they
                // are XNB.
                if (mode == TextureAlphaMode.Auto || mode == TextureAlphaMode.None)
                {
                    // Jpg can show up as having alpha data although it has none.
                    if (flag == true)
                    {
                        if (IsXnbFile(path, false) == true) return true;
                        // The result of SetAllAlpha is not checked; the image is accepted either
                        // way.
                        this.SetAllAlpha(1.0f);
                    }
                    return true;
                }
                else if (this.ApplyAlphaMode(mode) == true) return true;
            }

            // Reached when ApplyAlphaMode returns false. That includes RequireAlpha with alpha
            // false, because ApplyAlphaMode has no case for RequireAlpha.
            Log2.Error("Alpha type not supported: " + mode.ToString() + " (" + QuoteFileName(path) + ")");
            return false;
        }

        /// <summary>
        /// Loads the image normally and then replaces it with a half-size copy. Each output pixel
        /// averages a 2×2 block of source pixels. Odd sizes drop the last column or row: a width of
        /// 5 gives 2 output columns built from source columns 0 to 3.
        /// </summary>
        public bool LoadHalfSize(string path, bool alpha = false, ManagedTexture.TextureAlphaMode mode = ManagedTexture.TextureAlphaMode.Auto)
        {
            if (this.EnsureBatch(true) == false) return false;
            if (this.LoadImage(path, alpha, mode) == false) return false;
            try
            {
                // A format other than Color is only warned about. The Color reads below still run,
                // and any failure lands in the catch.
                if (this.Texture().Format != SurfaceFormat.Color) { Log2.Warn("Format is " + this.Texture().Format.ToString() + " (" + Path.GetFileName(path) + ")"); }
                int width = this.Width(); int height = this.Height();
                Color[] pixels = new Color[width * height];
                Rectangle rect = new Rectangle(0, 0, width, height);
                this.Texture().GetData<Color>(0, rect, pixels, 0, pixels.Length);
                // The full-size reference is dropped before the smaller texture replaces it.
                // hasAlpha and alphaMode keep the values from the load.
                this.ReleaseTexture();
                int halfWidth = width / 2; int halfHeight = height / 2; int count = halfWidth * halfHeight;
                this.texture = new Texture2D(this.game.GraphicsDevice, halfWidth, halfHeight);
                Color[] halfPixels = new Color[count];
                // The loop below writes every element of halfPixels, so the initial contents read
                // here are all replaced.
                this.Texture().GetData<Color>(halfPixels);
                for (int y = 0; y < halfHeight; y++)
                {
                    // row1 and row2 are the start offsets of the two source rows for output row y.
                    // With width 8 and y = 1, they are 16 and 24, and destRow is 4 × 1 = 4 for a
                    // halfWidth of 4.
                    int row1 = (y * 2) * width;
                    int row2 = ((y * 2) + 1) * width;
                    int destRow = y * halfWidth;
                    for (int x = 0; x < halfWidth; x++)
                    {
                        int sx = x * 2;
                        ref Color topLeft = ref pixels[row1 + sx]; ref Color topRight = ref pixels[row1 + sx + 1]; ref Color bottomLeft = ref pixels[row2 + sx]; ref Color bottomRight = ref pixels[row2 + sx + 1];
                        // Averages horizontal pairs first, then the two results. Integer division
                        // truncates at each stage: source reds 1, 0, 0, 0 give 0 and 0, then 0,
                        // rather than 0.25.
                        Color top = ManagedTexture.AverageColours(ref topLeft, ref topRight);
                        Color bottom = ManagedTexture.AverageColours(ref bottomLeft, ref bottomRight);
                        ManagedTexture.AverageInto(ref top, ref bottom, ref halfPixels[destRow + x]);
                    }
                }
                this.Texture().SetData<Color>(halfPixels);
                this.ApplyToBatch();
                return true;
            }
            catch (Exception exception)
            {
                // Any failure after the load leaves no texture at all, even though the full-size
                // image had loaded successfully.
                this.ReleaseTexture();
                Log2.LogException(exception, null);
                return false;
            }
        }

        /// <summary>
        /// Channel sums are at most 510, so each halved value stays within 0 to 255 for Color's int
        /// constructor.
        /// </summary>
        private static Color AverageColours(ref Color first, ref Color second)
        {
            return new Color((first.R + second.R) / 2, (first.G + second.G) / 2, (first.B + second.B) / 2, (first.A + second.A) / 2);
        }

        /// <summary>
        /// Writes the averaged channels straight into the referenced array element.
        /// </summary>
        private static void AverageInto(ref Color first, ref Color second, ref Color result)
        {
            int red = (first.R + second.R) / 2;
            result.R = (byte)red;
            int green = (first.G + second.G) / 2;
            result.G = (byte)green;
            int blue = (first.B + second.B) / 2;
            result.B = (byte)blue;
            int alpha = (first.A + second.A) / 2;
            result.A = (byte)alpha;
        }

        /// <summary>
        /// Used only in log messages. It shows the file name without folders, or '' for a null or
        /// empty path.
        /// </summary>
        private static string QuoteFileName(string path)
        {
            if (StringExtensions.IsNullOrEmpty(path)) return "''";
            return "'" + Path.GetFileName(path) + "'";
        }

        /// <summary>
        /// Colour and tex coords are reapplied before SetTexture, which receives this wrapper
        /// rather than the raw Texture2D.
        /// </summary>
        void ApplyToBatch()
        {
            if (this.batch != null)
            {
                this.ApplyColour();
                this.ApplyTexCoords();
                this.batch.SetTexture(this);
            }
            else
                Log2.ReportDoesNotExist(null);
        }

        /// <summary>
        /// Replaces any current texture with a new one of the requested size and writes the size
        /// the texture actually reports back through the ref parameters. When fill is given, every
        /// pixel is set to it. The batch is created quietly if needed, and the new texture is
        /// attached. On an exception the previous texture has already been released, so the wrapper
        /// is left without one. alphaMode is not changed.
        /// </summary>
        public bool CreateTexture(ref int width, ref int height, bool alpha, Color? fill = null)
        {
            this.ReleaseTexture();
            try
            {
                this.texture = new Texture2D(this.game.GraphicsDevice, width, height);
                width = this.Width();
                height = this.Height();

                if (fill != null)
                {
                    Color[] pixels = new Color[width * height];
                    // With fill given, every element gets the same colour and the whole array is
                    // uploaded in one SetData call.
                    for (int i = 0; i < pixels.Length; i++) pixels[i] = fill.Value;
                    this.texture.SetData<Color>(pixels);
                }

                this.hasAlpha = alpha;
                this.EnsureBatch(true);
                this.ApplyToBatch();

                return true;
            }
            catch (Exception exception)
            {
                Log2.LogException(exception, null);
                return false;
            }
        }

        /// <summary>
        /// Copies the sizes into locals so the caller's values are not changed by CreateTexture's
        /// write-back.
        /// </summary>
        public bool CreateTextureSized(int width, int height, bool alpha, Color? fill = null)
        {
            int w = width; int h = height;
            return this.CreateTexture(ref w, ref h, alpha, fill);
        }

        /// <summary>
        /// Writes the current texture to disk, choosing the encoder from the file extension.
        /// FileMode.Create replaces an existing file. A ".png" path logs an error but is still
        /// saved, and returns true if no exception occurs.
        /// </summary>
        public bool SaveToFile(string path)
        {
            if (this.HasTexture() == false) { Log2.ReportNotSetup(null); return false; }
            if (StringExtensions.IsNullOrEmpty(path)) { Log2.ReportIncorrectParameters(null); return false; }
            ManagedTexture.ImageFormat format = GetImageFormat(path, ImageFormat.Unknown);
            // Extensions other than jpg, jpeg or png are refused before any file is opened, so
            // nothing is created.
            if (format != ImageFormat.Jpg && format != ImageFormat.Png)
            {
                Log2.Error("Only supported for Jpg or Png files.");
                return false;
            }

            bool flag = false;
            try
            {
                using (FileStream stream = new FileStream(path, FileMode.Create))
                {
                    if (format == ManagedTexture.ImageFormat.Jpg)
                        this.texture.SaveAsJpeg(stream, this.texture.Width, this.texture.Height);
                    else if (format == ManagedTexture.ImageFormat.Png)
                    {
                        Log2.Error("Save as PNG is not reliable.");
                        this.texture.SaveAsPng(stream, this.texture.Width, this.texture.Height);
                    }
                    // Only set once the encoder has returned, so an exception in the encoder
                    // leaves the result false.
                    flag = true;
                }
            }
            catch (Exception exception)
            {
                Log2.LogException(exception, null);
            }
            return flag;
        }

        public bool HasTexture()
        {
            if (this.texture == null) return false;
            return true;
        }

        /// <summary>
        /// Places the quad through SetQuadBounds with the dimension as given, without any screen
        /// scaling.
        /// </summary>
        public void SetDimension(in Dimension d)
        {
            if (this.batch != null) this.batch.SetQuadBounds(0, d);
            else { Log2.ReportDoesNotExist(null); }
        }

        public void SetRect(float x, float y, float width, float height)
        {
            if (this.batch != null) this.batch.SetQuadBounds(0, new Dimension(x, y, width, height));
            else { Log2.ReportDoesNotExist(null); }
        }

        /// <summary>
        /// Draw face sized within the device/world dimensions.
        /// </summary>
        public void SetScreenRect(in Dimension d)
        {
            // Maps coordinates in -1 to 1 onto the viewport's scaled space: a position becomes (v
            // + 1) × 320 × scaleX horizontally and (v + 1) × 240 × scaleY vertically, and sizes
            // are multiplied by the same factors. With scaleX = 2, d.X = -0.5 becomes 320 and d.W
            // = 1 becomes 640.
            float qdm = this.game.ViewportManager.ScaleRatio().X * 320f;
            float qym = this.game.ViewportManager.ScaleRatio().Y * 240f;
            if (this.batch != null) this.batch.SetQuadBounds(0, new Dimension(d.X * qdm + qdm, d.Y * qym + qym, d.W * qdm, d.H * qym));
            else { Log2.ReportDoesNotExist(null); }
        }

        /// <summary>
        /// The same mapping as SetScreenRect, but it returns the dimension and does not touch any
        /// batch.
        /// </summary>
        internal static Dimension ToScreenDimension(AppGame game, ref Dimension d)
        {
            float qdm = game.ViewportManager.ScaleRatio().X * 320f;
            float qym = game.ViewportManager.ScaleRatio().Y * 240f;
            return new Dimension(d.X * qdm + qdm, d.Y * qym + qym, d.W * qdm, d.H * qym);
        }

        /// <summary>
        /// The same mapping as SetScreenRect, taking four floats.
        /// </summary>
        public void SetNormalizedRect(float x, float y, float width, float height)
        {
            float qdm = this.game.ViewportManager.ScaleRatio().X * 320f;
            float qym = this.game.ViewportManager.ScaleRatio().Y * 240f;
            if (this.batch != null) this.batch.SetQuadBounds(0, new Dimension(x * qdm + qdm, y * qym + qym, width * qdm, height * qym));
            else { Log2.ReportDoesNotExist(null); }
        }

        /// <summary>
        /// The static float form of the same mapping, returning the dimension without changing any
        /// quad.
        /// </summary>
        internal static Dimension ToScreenRect(AppGame game, float x, float y, float width, float height)
        {
            float qdm = game.ViewportManager.ScaleRatio().X * 320f;
            float qym = game.ViewportManager.ScaleRatio().Y * 240f;
            return new Dimension(x * qdm + qdm, y * qym + qym, width * qdm, height * qym);
        }

        public void SetDimensionFull(in Dimension d)
        {
            if (this.batch != null) this.batch.SetQuadRect(0, d);
            else { Log2.ReportDoesNotExist(null); }
        }

        /// <summary>
        /// The size is read from the viewport once, at call time. A later resize does not move the
        /// quad until this is called again.
        /// </summary>
        public void SetFullScreen()
        {
            if (this.batch != null) this.batch.SetQuadBounds(0, new Dimension(0, 0, game.ViewportManager.CurrentSize().W, game.ViewportManager.CurrentSize().H));
            else { Log2.ReportDoesNotExist(null); }
        }

        /// <summary>
        /// Returns the same full-viewport rectangle as SetFullScreen without touching any batch.
        /// </summary>
        internal static Dimension FullScreenDimension(AppGame game)
        {
            return new Dimension(0, 0, game.ViewportManager.CurrentSize().W, game.ViewportManager.CurrentSize().H);
        }

        /// <summary>
        /// Forwards the corner choice and both vectors to the batch's SetQuadCorners for the quad.
        /// </summary>
        public void SetCorners(ManagedTexture.CornerVertex corner, in Vector3 a, in Vector3 b)
        {
            if (this.batch != null) this.batch.SetQuadCorners(0, corner, a, b);
            else { Log2.ReportDoesNotExist(null); }
        }

        /// <summary>
        /// Updates the stored coordinates that every later reset restores, recomputes
        /// fullTexCoords, and applies the coordinates to the quad at once.
        /// </summary>
        public void SetTexCoords(in TexCoords tcs)
        {
            this.texCoords.CopyFrom(tcs);
            this.fullTexCoords = this.texCoords.IsFull();
            this.ApplyTexCoords();
        }

        /// <summary>
        /// Draws the quad with whatever colour, coords and bounds it currently holds. It returns
        /// false only when there is no batch; the texture is not checked.
        /// </summary>
        public bool Flush()
        {
            if (this.batch != null) { this.batch.Draw(); return true; }
            else return false;
        }

        /// <summary>
        /// Same behaviour and result as Flush.
        /// </summary>
        public bool Render()
        {
            return this.Flush();
        }

        /// <summary>
        /// The colour is set only for this draw. ApplyColour afterwards restores the stored tint or
        /// white, so later Flush calls are unaffected.
        /// </summary>
        public bool DrawTinted(in ColourRGBA col)
        {
            if (this.batch != null) { this.batch.SetQuadColourRgba(0, col); this.batch.Draw(); this.ApplyColour(); return true; }
            else return false;
        }

        /// <summary>
        /// Builds a ColourRGBA from the four floats and draws once through DrawTinted.
        /// </summary>
        public bool DrawTintedRgba(float red, float green, float blue, float alpha)
        {
            ColourRGBA col = new ColourRGBA(red, green, blue, alpha);
            return this.DrawTinted(col);
        }

        /// <summary>
        /// The RGB counterpart of DrawTinted, with the same restore of the stored tint after
        /// drawing.
        /// </summary>
        public bool DrawTintedRgb(in ColourRGB col)
        {
            if (this.batch != null) { this.batch.SetQuadColourRgb(0, col); this.batch.Draw(); this.ApplyColour(); return true; }
            else return false;
        }

        /// <summary>
        /// Builds a ColourRGB from the three floats and draws once through DrawTintedRgb.
        /// </summary>
        public bool DrawTintedRgbValues(float red, float green, float blue)
        {
            ColourRGB col = new ColourRGB(red, green, blue);
            return this.DrawTintedRgb(col);
        }

        /// <summary>
        /// Does nothing and returns false when the texture or batch is missing. A colour override
        /// is undone right after the draw. The passed tex coords stay on the quad unless
        /// resetTexCoords is set, so with false a later Flush draws the same sub-region again.
        /// </summary>
        bool DrawInternal(in TexCoords tcs, in Color? color, bool unused, bool resetTexCoords)
        {
            if (this.texture == null) return false;
            if (this.batch != null)
            {
                if (color != null) this.batch.SetQuadColor(0, color.Value);
                this.batch.SetQuadTexCoords(0, tcs); this.batch.Draw();
                if (color != null) this.ApplyColour();
                if (resetTexCoords == true) this.ResetTexCoordsPending();
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Restores the stored tex coords, but only when both a texture and a batch exist.
        /// </summary>
        public void ResetTexCoordsPending()
        {
            if (this.texture != null && this.batch != null) this.ApplyTexCoords();
        }

        /// <summary>
        /// Draws with the given coords and the current colour, ignoring whether the draw happened.
        /// </summary>
        public void Draw(in TexCoords tcs, bool resetTexCoords)
        {
            this.DrawInternal(tcs, null, false, resetTexCoords);
        }

        /// <summary>
        /// Builds TexCoords from the two corner pairs and draws with the current colour.
        /// </summary>
        public void DrawRect(float u1, float v1, float u2, float v2, bool resetTexCoords)
        {
            TexCoords tcs = new TexCoords(u1, v1, u2, v2);
            this.Draw(tcs, resetTexCoords);
        }

        /// <summary>
        /// A null colour keeps the quad's current colour instead of forcing white.
        /// </summary>
        public void DrawWithColor(in TexCoords tcs, in ColourRGBA? col, bool resetTexCoords)
        {
            if (col != null) this.DrawInternal(tcs, ColourRGBAExtensions.ToXnaColor(col.Value), true, resetTexCoords);
            else this.DrawInternal(tcs, null, true, resetTexCoords);
        }

        /// <summary>
        /// Same path as DrawWithColor except for the flag it passes, which DrawInternal does not
        /// read.
        /// </summary>
        public void DrawWithColorAlt(in TexCoords tcs, in ColourRGBA? col, bool resetTexCoords)
        {
            if (col != null) this.DrawInternal(tcs, ColourRGBAExtensions.ToXnaColor(col.Value), false, resetTexCoords);
            else this.DrawInternal(tcs, null, false, resetTexCoords);
        }

        /// <summary>
        /// Builds both the coords and a ColourRGBA from floats, then draws once with that colour.
        /// </summary>
        public void DrawQuad(float u1, float v1, float u2, float v2, float red, float green, float blue, float alpha, bool resetTexCoords)
        {
            TexCoords tcs = new TexCoords(u1, v1, u2, v2);
            ColourRGBA col = new ColourRGBA(red, green, blue, alpha);
            this.DrawWithColor(tcs, col, resetTexCoords);
        }

        /// <summary>
        /// Builds TexCoords from four floats and draws with the optional one-off colour.
        /// </summary>
        public void DrawRectWithColor(float u1, float v1, float u2, float v2, in ColourRGBA? col, bool resetTexCoords)
        {
            TexCoords tcs = new TexCoords(u1, v1, u2, v2);
            this.DrawWithColor(tcs, col, resetTexCoords);
        }

        /// <summary>
        /// Wraps the four floats into a one-off colour for this draw only.
        /// </summary>
        public void DrawWithRgba(in TexCoords tcs, float red, float green, float blue, float alpha, bool resetTexCoords)
        {
            ColourRGBA col = new ColourRGBA(red, green, blue, alpha);
            this.DrawWithColor(tcs, col, resetTexCoords);
        }

        /// <summary>
        /// Draws with the quad's current colour and the given coords.
        /// </summary>
        public void DrawNoColor(in TexCoords tcs, bool resetTexCoords)
        {
            this.DrawWithColor(tcs, null, resetTexCoords);
        }

        /// <summary>
        /// The float-coordinate form used by every piece of the nine-slice and three-slice draws.
        /// </summary>
        public void DrawRectNoColor(float u1, float v1, float u2, float v2, bool resetTexCoords)
        {
            TexCoords tcs = new TexCoords(u1, v1, u2, v2);
            this.DrawNoColor(tcs, resetTexCoords);
        }

        /// <summary>
        /// Crops the quad to the part that the given tex coords cover, so a sub-image keeps its
        /// on-screen scale. It then optionally stretches the crop, draws once, and restores the
        /// four original vertex positions. The code reads vertex 1 as lying along X from vertex 0
        /// and vertex 2 as lying along Y. Any failed vertex read returns false before anything is
        /// changed.
        /// </summary>
        public bool DrawStretched(in TexCoords tcs, bool resetTexCoords, float? stretchX = null, float? stretchY = null)
        {
            if (this.texture == null) return false;
            if (this.batch == null) return false;

            Vector3 a1 = this.batch.GetVertexPosition(0, 0, out bool okA);
            if (okA == false) return false;
            Vector3 b1 = this.batch.GetVertexPosition(0, 1, out bool okB);
            if (okB == false) return false;
            Vector3 c1 = this.batch.GetVertexPosition(0, 2, out bool okC);
            if (okC == false) return false;
            Vector3 d1 = this.batch.GetVertexPosition(0, 3, out bool okD);
            if (okD == false) return false;
            Vector3 p1 = a1, p2 = b1, p3 = c1, p4 = d1;
            float sizex = (b1.X - a1.X);
            float sizey = (c1.Y - a1.Y);
            // Horizontal crop: with the quad spanning x 0 to 100, TU1 0.25 and TU2 0.5, p1.X
            // becomes 25 and p2.X becomes 100 − 50 = 50. Vertically, TV2 moves the first vertex
            // and TV1 the third: on y 0 to 100, TV1 0.1 and TV2 0.6 give 40 and 90.
            p1.X += sizex * tcs.TU1;
            p2.X -= sizex * (1.0f - tcs.TU2);
            p1.Y += sizey * (1.0f - tcs.TV2);
            p3.Y -= sizey * tcs.TV1;
            if (stretchX != null)
            {
                float w = (p2.X - p1.X);
                // A positive factor widens from the left edge and a negative one from the right
                // edge; zero leaves the width alone. With w = 25, a factor of 2 sets p2.X to p1.X
                // + 50, and a factor of -2 sets p1.X to p2.X − 50.
                if (stretchX.Value > 0.0f) { w *= stretchX.Value; p2.X = (p1.X + w); }
                else if (stretchX.Value < 0.0f) { w *= -stretchX.Value; p1.X = (p2.X - w); }
            }
            if (stretchY != null)
            {
                float h1 = (p3.Y - p1.Y);
                if (stretchY.Value > 0.0f) { h1 *= stretchY.Value; p3.Y = (p1.Y + h1); }
                else if (stretchY.Value < 0.0f) { h1 *= -stretchY.Value; p1.Y = (p3.Y - h1); }
            }
            // Squares the other two corners against the adjusted ones, so the drawn quad stays an
            // axis-aligned rectangle.
            p3.X = p1.X;
            p4.X = p2.X;
            p2.Y = p1.Y;
            p4.Y = p3.Y;

            this.batch.SetVertexPosition(0, 0, p1);
            this.batch.SetVertexPosition(0, 1, p2);
            this.batch.SetVertexPosition(0, 2, p3);
            this.batch.SetVertexPosition(0, 3, p4);
            this.batch.SetQuadTexCoords(0, tcs); this.batch.Draw();
            // Restores the original corners so the quad's placement survives this draw. The tex
            // coords are reset only when asked.
            this.batch.SetVertexPosition(0, 0, a1); this.batch.SetVertexPosition(0, 1, b1); this.batch.SetVertexPosition(0, 2, c1); this.batch.SetVertexPosition(0, 3, d1);
            if (resetTexCoords == true) this.ResetTexCoordsPending();
            return true;
        }

        /// <summary>
        /// Draws a frame as nine pieces. borderX and borderY are edge sizes in the target
        /// rectangle, and borderU and borderV are the matching inward offsets from the stored tex
        /// coords. Each piece moves the quad with SetRect and draws without resetting coords, so
        /// the stored coords are read unchanged for each piece. The quad keeps the bottom-right
        /// piece's bounds afterwards.
        /// </summary>
        public void DrawNineSlice(in Dimension d, float borderX, float borderY, float borderU, float borderV, bool drawCentre, bool resetTexCoords)
        {
            if (this.batch == null) { Log2.ReportNotSetup(null); return; }
            // Below this size the whole stored tex range is drawn once, stretched over d.
            if (d.W < borderX || d.H < borderY) // Enough size for modification?
            {
                this.SetDimension(d);
                this.DrawRectNoColor(this.texCoords.TU1, this.texCoords.TV1, this.texCoords.TU2, this.texCoords.TV2, resetTexCoords);
                return;
            }
            float halfx = borderX;
            float halfy = borderY;

            float x3 = halfx + halfx;
            float y3 = halfy + halfy;

            // With d = (10, 20, 100, 50), borderX 8 and borderY 6, the top row is (10, 20, 8, 6),
            // (18, 20, 84, 6) and (102, 20, 8, 6), and the middle row starts at y 26 with height
            // 38. With stored coords 0 to 1 and borderU 0.1, the matching u ranges are 0–0.1,
            // 0.1–0.9 and 0.9–1.
            this.SetRect(d.X, d.Y, halfx, halfy);
            this.DrawRectNoColor(this.texCoords.TU1, this.texCoords.TV1, this.texCoords.TU1 + borderU, this.texCoords.TV1 + borderV, false);

            this.SetRect(d.X + halfx, d.Y, d.W - x3, halfy);
            this.DrawRectNoColor(this.texCoords.TU1 + borderU, this.texCoords.TV1, this.texCoords.TU2 - borderU, this.texCoords.TV1 + borderV, false);

            this.SetRect(d.X + d.W - halfx, d.Y, halfx, halfy);
            this.DrawRectNoColor(this.texCoords.TU2 - borderU, this.texCoords.TV1, this.texCoords.TU2, this.texCoords.TV1 + borderV, false);

            this.SetRect(d.X, d.Y + halfy, halfx, d.H - y3);
            this.DrawRectNoColor(this.texCoords.TU1, this.texCoords.TV1 + borderV, this.texCoords.TU1 + borderU, this.texCoords.TV2 - borderV, false);

            // Skipping the centre leaves the interior undrawn, so whatever was rendered earlier
            // shows through.
            if (drawCentre == true)
            {
                this.SetRect(d.X + halfx, d.Y + halfy, d.W - x3, d.H - y3);
                this.DrawRectNoColor(this.texCoords.TU1 + borderU, this.texCoords.TV1 + borderV, this.texCoords.TU2 - borderU, this.texCoords.TV2 - borderV, false);
            }

            this.SetRect(d.X + d.W - halfx, d.Y + halfy, halfx, d.H - y3);
            this.DrawRectNoColor(this.texCoords.TU2 - borderU, this.texCoords.TV1 + borderV, this.texCoords.TU2, this.texCoords.TV2 - borderV, false);

            this.SetRect(d.X, d.Y + d.H - halfy, halfx, halfy);
            this.DrawRectNoColor(this.texCoords.TU1, this.texCoords.TV2 - borderV, this.texCoords.TU1 + borderU, this.texCoords.TV2, false);

            this.SetRect(d.X + halfx, d.Y + d.H - halfy, d.W - x3, halfy);
            this.DrawRectNoColor(this.texCoords.TU1 + borderU, this.texCoords.TV2 - borderV, this.texCoords.TU2 - borderU, this.texCoords.TV2, false);

            this.SetRect(d.X + d.W - halfx, d.Y + d.H - halfy, halfx, halfy);
            this.DrawRectNoColor(this.texCoords.TU2 - borderU, this.texCoords.TV2 - borderV, this.texCoords.TU2, this.texCoords.TV2, false);

            if (resetTexCoords == true) this.ResetTexCoordsPending();
        }

        /// <summary>
        /// Input for SetVertexData: four positions and four tex coords, indexed 0 to 3 for the
        /// quad's vertices. Colors is optional; when it is null, FillColor tints the whole quad.
        /// </summary>
        public class VertexData
        {
            public Vector3[] Positions;
            public Vector2[] TexCoordinates;
            public Color[] Colors;
            public Color FillColor;
        }

        /// <summary>
        /// The horizontal-only form of the nine-slice draw: left cap, optional middle and right
        /// cap, each using the full height of d. With d.X = 0, d.W = 100 and borderX 10, the pieces
        /// start at 0, 10 and 90 with widths 10, 80 and 10. The quad keeps the right cap's bounds
        /// afterwards.
        /// </summary>
        public void DrawThreeSlice(in Dimension d, float borderX, float borderU, bool drawCentre, bool resetTexCoords)
        {
            if (this.batch == null) { Log2.ReportNotSetup(null); return; }
            // Narrower than one border, the whole stored tex range is drawn across d instead.
            if (d.W < borderX) // Enough size for modification?
            {
                this.SetDimension(d);
                this.DrawRectNoColor(this.texCoords.TU1, this.texCoords.TV1, this.texCoords.TU2, this.texCoords.TV2, resetTexCoords);
                return;
            }

            float halfx = borderX;
            this.SetRect(d.X, d.Y, halfx, d.H);
            this.DrawRectNoColor(this.texCoords.TU1, this.texCoords.TV1, this.texCoords.TU1 + borderU, this.texCoords.TV2, false);

            if (drawCentre == true)
            {
                this.SetRect(d.X + halfx, d.Y, d.W - halfx - halfx, d.H);
                this.DrawRectNoColor(this.texCoords.TU1 + borderU, this.texCoords.TV1, this.texCoords.TU2 - borderU, this.texCoords.TV2, false);
            }

            this.SetRect(d.X + d.W - halfx, d.Y, halfx, d.H);
            this.DrawRectNoColor(this.texCoords.TU2 - borderU, this.texCoords.TV1, this.texCoords.TU2, this.texCoords.TV2, false);

            if (resetTexCoords == true) this.ResetTexCoordsPending();
        }

        /// <summary>
        /// Writes all four vertices directly and draws. Unlike the other draw paths, nothing is
        /// restored afterwards, so the quad keeps these positions, coords and colours for later
        /// draws. A null batch, null arrays or arrays shorter than four throw, which is logged and
        /// returns false.
        /// </summary>
        public bool SetVertexData(VertexData data)
        {
            try
            {
                this.batch.SetVertexPosition(0, 0, data.Positions[0]);
                this.batch.SetVertexPosition(0, 1, data.Positions[1]);
                this.batch.SetVertexPosition(0, 2, data.Positions[2]);
                this.batch.SetVertexPosition(0, 3, data.Positions[3]);
                this.batch.SetVertexTexCoord(0, 0, data.TexCoordinates[0]);
                this.batch.SetVertexTexCoord(0, 1, data.TexCoordinates[1]);
                this.batch.SetVertexTexCoord(0, 2, data.TexCoordinates[2]);
                this.batch.SetVertexTexCoord(0, 3, data.TexCoordinates[3]);
                if (data.Colors != null)
                {
                    this.batch.SetVertexColor(0, 0, data.Colors[0]);
                    this.batch.SetVertexColor(0, 1, data.Colors[1]);
                    this.batch.SetVertexColor(0, 2, data.Colors[2]);
                    this.batch.SetVertexColor(0, 3, data.Colors[3]);
                }
                else
                {
                    this.batch.SetQuadColor(0, data.FillColor);
                }
                this.batch.Draw();
                return true;
            }
            catch (Exception report)
            {
                Log2.LogException(report, null);
                return false;
            }
        }

        /// <summary>
        /// Edits texture pixels rather than drawing. The rectangle is filled with the RGB colour
        /// and alpha forced to 255.
        /// </summary>
        public bool DrawRectRgb(float x, float y, float width, float height, in ColourRGB col)
        {
            float w = x; float e = y; float r = width; float h = height;
            ColourRGBA col1 = new ColourRGBA(col);
            return this.FillRectInternal(w, e, r, h, col1, false);
        }

        /// <summary>
        /// Fills the rectangle in the pixel data, writing the colour's own alpha as well.
        /// </summary>
        public bool DrawRectColored(float x, float y, float width, float height, in ColourRGBA col)
        {
            return this.FillRectInternal(x, y, width, height, col, true);
        }

        /// <summary>
        /// A negative width or height means the full texture size. Because of the bounds check,
        /// that only passes when x or y is 0: x 0 with width -1 covers the whole width. Float
        /// positions are truncated, so x 2.5 with width 3 covers columns 2 to 4.
        /// </summary>
        bool FillRectInternal(float x, float y, float width, float height, in ColourRGBA col, bool useAlpha)
        {
            if (this.HasTexture() == false) { Log2.ReportNotSetup(null); return false; }
            if (width < 0.0f) width = this.Width(); if (height < 0.0f) height = this.Height();
            if (width < 0.0f || height < 0.0f || x < 0.0f || y < 0.0f || x + width > this.Width() || y + height > this.Height())
            {
                Log2.Error("Bad to parameters.");
                return false;
            }
            // Colour channels are treated as 0 to 1 floats and truncated to bytes, so 0.5 becomes
            // 127.
            byte red = (byte)((float)col.R * 255.0f); byte green = (byte)((float)col.G * 255.0f);
            byte blue = (byte)((float)col.B * 255.0f); byte alpha = (byte)((float)col.A * 255.0f);
            try
            {
                // The whole texture is read and written back even for a one-pixel rectangle,
                // followed by a forced garbage collection.
                Color[] pixels = new Color[this.Width() * this.Height()];
                this.Texture().GetData<Color>(pixels);
                for (int row = (int)y; row < (int)y + height; row++)
                {
                    if (row < 0 || (float)row >= (float)this.Height()) continue;
                    for (int column = (int)x; column < (int)(x + width); column++)
                    {
                        if (column < 0 || column >= this.Width()) continue;
                        ref Color pixel = ref pixels[row * this.Width() + column];
                        pixel.R = red; pixel.G = green; pixel.B = blue; if (useAlpha == true) pixel.A = alpha; else pixel.A = 255;
                    }
                }
                this.Texture().SetData<Color>(pixels);
                pixels = null;
                GC.Collect();
                return true;
            }
            catch (Exception report)
            {
                Log2.LogException(report, null);
                return false;
            }
        }

        /// <summary>
        /// Uses the same size defaults and bounds rules as FillRectInternal but changes only alpha.
        /// The float is truncated without clamping, so 0.5 becomes 127.
        /// </summary>
        public bool SetRectAlpha(float x, float y, float width, float height, float alpha)
        {
            if (this.HasTexture() == false) { Log2.ReportNotSetup(null); return false; }
            if (width < 0.0f) width = this.Width(); if (height < 0.0f) height = this.Height();
            if (width < 0.0f || height < 0.0f || x < 0.0f || y < 0.0f || x + width > this.Width() || y + height > this.Height())
            {
                Log2.Error("Bad to parameters.");
                return false;
            }
            byte alphaByte = (byte)(alpha * 255.0f);
            try
            {
                Color[] pixels = new Color[this.Width() * this.Height()];
                this.Texture().GetData<Color>(pixels);
                for (int row = (int)y; row < (int)y + height; row++)
                {
                    if (row < 0 || (float)row >= (float)this.Height()) continue;
                    for (int column = (int)x; column < (int)(x + width); column++)
                    {
                        if (column < 0 || column >= this.Width()) continue;
                        pixels[row * this.Width() + column].A = alphaByte;
                    }
                }
                this.Texture().SetData<Color>(pixels);
                pixels = null;
                GC.Collect();
                return true;
            }
            catch (Exception report)
            {
                Log2.LogException(report, null);
                return false;
            }
        }

        /// <summary>
        /// Sets the alpha of every pixel and leaves RGB untouched. ValidateAlpha calls this with 1
        /// to make images opaque.
        /// </summary>
        public bool SetAllAlpha(float alpha)
        {
            if (this.HasTexture() == false) { Log2.ReportNotSetup(null); return false; }
            try
            {
                byte alphaByte = (byte)(alpha * 255);
                int count = this.Width() * this.Height();
                Color[] pixels = new Color[count];
                this.Texture().GetData<Color>(pixels);
                for (int i = 0; i < count; i++) { pixels[i].A = alphaByte; }
                this.Texture().SetData<Color>(pixels);
                pixels = null;
                GC.Collect();
                return true;
            }
            catch (Exception report)
            {
                Log2.LogException(report, null);
                return false;
            }
        }

        /// <summary>
        /// None, Auto and Transparent use SetAllAlpha and report true whatever SetAllAlpha returns.
        /// Every other mode recomputes alpha per pixel from the RGB values and uploads the result.
        /// </summary>
        public bool ApplyAlphaMode(ManagedTexture.TextureAlphaMode mode)
        {
            if (this.HasTexture() == false) { Log2.ReportNotSetup(null); return false; }
            else if (mode == TextureAlphaMode.None) this.SetAllAlpha(1.0f);
            else if (mode == TextureAlphaMode.Auto) this.SetAllAlpha(1.0f);
            else if (mode == TextureAlphaMode.Transparent) this.SetAllAlpha(0.0f);
            else
            {
                try
                {
                    int count = this.Width() * this.Height();
                    Color[] pixels = new Color[count];
                    this.Texture().GetData<Color>(pixels);
                    for (int i = 0; i < count; i++)
                    {
                        // Inverted: alpha is 255 minus the smallest channel. White becomes 0,
                        // black 255, and (200, 100, 50) becomes 205.
                        if (mode == ManagedTexture.TextureAlphaMode.Inverted)
                            pixels[i].A = (byte)(255 - ManagedTexture.MinChannelOf(pixels[i]));
                        else if (mode == ManagedTexture.TextureAlphaMode.Band)
                        {
                            byte value = ManagedTexture.MinChannelOf(pixels[i]);
                            // Band: a minimum channel below 192 stays opaque. From 192 to 223
                            // alpha falls by 8 per step (192 gives 248, 200 gives 184, 223 gives
                            // 0). From 224 up, alpha is 0.
                            if (value < 192)
                                pixels[i].A = 255;
                            else if (value < 224)
                                pixels[i].A = (byte)((223 - value) * 8);
                            else
                                pixels[i].A = 0;
                        }
                        else if (mode == ManagedTexture.TextureAlphaMode.Fade)
                        {
                            byte value = ManagedTexture.MinChannelOf(pixels[i]);
                            // Fade: a minimum channel below 224 stays opaque. Above that, (255 −
                            // v) × 8 gives 248 at 224, 120 at 240 and 0 at 255, so the result
                            // always fits a byte.
                            if (value < 224)
                                pixels[i].A = 255;
                            else
                                pixels[i].A = (byte)((255 - value) * 8);
                        }
                        else if (mode == ManagedTexture.TextureAlphaMode.MaxChannel)
                            pixels[i].A = ManagedTexture.MaxChannelOf(pixels[i]);
                        else if (mode == ManagedTexture.TextureAlphaMode.Threshold)
                        {
                            byte value = ManagedTexture.MaxChannelOf(pixels[i]);
                            // Threshold: a largest channel of 64 or more is opaque. From 32 to 63,
                            // alpha is (v − 32) × 8, from 0 to 248. Below 32, alpha is 0.
                            if (value >= 64)
                                pixels[i].A = 255;
                            else if (value >= 32)
                                pixels[i].A = (byte)((value - 32) * 8);
                            else
                                pixels[i].A = 0;
                        }
                        else if (mode == ManagedTexture.TextureAlphaMode.Ramp)
                        {
                            byte value = ManagedTexture.MaxChannelOf(pixels[i]);
                            // Ramp: a largest channel of 32 or more is opaque. Below that, alpha
                            // is v × 8, so 10 gives 80 and 31 gives 248.
                            if (value >= 32)
                                pixels[i].A = 255;
                            else
                                pixels[i].A = (byte)(value * 8);
                        }
                        else
                        {
                            // RequireAlpha and any unlisted mode reach this branch on the first
                            // pixel and return without uploading, so the texture is unchanged. A
                            // texture with no pixels skips the loop and returns true.
                            if (ManagedTexture.unsupportedWarnings < 5)
                            {
                                Log2.Error("Alpha type not supported: " + mode.ToString());
                                ManagedTexture.unsupportedWarnings++;
                            }
                            // The warning counter is static, so the cap of five messages is shared
                            // by all instances for the life of the process.
                            return false;
                        }
                    }
                    this.Texture().SetData<Color>(pixels);
                    pixels = null;
                    GC.Collect();
                    return true;
                }
                catch (Exception report)
                {
                    Log2.LogException(report, null);
                    return false;
                }
            }
            return true;
        }

        private static byte MaxChannelOf(in Color c)
        {
            byte r = c.R, g = c.G, b = c.B;
            // Ties with green go to green. For (200,200,10) red is not strictly larger, so c.G
            // (200) is returned, which is still the maximum.
            if (r > g && r > b) return c.R;
            // When red equals blue and green is lower, as in (200, 10, 200), none of the three
            // tests matches and the final return gives red, which is the maximum.
            if (g >= r && g >= b) return c.G;
            if (b > r && b > g) return c.B;
            return c.R;
        }

        private static byte MinChannelOf(in Color c)
        {
            byte r = c.R, g = c.G, b = c.B;
            // Ties with green go to green. For (10,10,200) the result is c.G (10), which is still the minimum.
            if (r < g && r < b) return c.R;
            // When red equals blue and green is higher, as in (10, 200, 10), the final return
            // gives red, which is the minimum.
            if (g <= r && g <= b) return c.G;
            if (b < r && b < g) return c.B;
            return c.R;
        }

        /// <summary>
        /// Copy part or all of one texture to another, optionally alpha blended.
        /// </summary>
        public bool CopyRectFrom(ManagedTexture source, float srcX, float srcY, float srcW, float srcH, float dstX, float dstY, float dstW, float dstH, bool blend, ColourRGB? colourTint = null)
        {
            // Copies a source rectangle into a destination rectangle, scaling by nearest pixel and
            // optionally blending by source alpha and tinting. Negative sizes default to each
            // texture's full size, which passes the bounds checks only at offset 0. Both pixel
            // arrays are read before any writes, so copying within the same texture reads the
            // original pixels.
            if (this.HasTexture() == false) { Log2.ReportNotSetup(null); return false; }
            if (source.HasTexture() == false) { Log2.Error("From texture is not ok."); return false; }
            if (srcW < 0) srcW = source.Width(); if (srcH < 0) srcH = source.Height();
            if (dstW < 0) dstW = this.Width(); if (dstH < 0) dstH = this.Height();
            if (srcW < 0 || srcH < 0 || srcX < 0 || srcY < 0 || srcX + srcW > source.Width() || srcY + srcH > source.Height())
            {
                Log2.Error("Bad from parameters.");
                return false;
            }
            if (dstW < 0 || dstH < 0 || dstX < 0 || dstY < 0 || dstX + dstW > this.Width() || dstY + dstH > this.Height())
            {
                Log2.Error("Bad to parameters.");
                return false;
            }
            try
            {
                Color[] pixelData = new Color[source.Width() * source.Height()];
                source.Texture().GetData<Color>(pixelData);
                Color[] newPixelData = new Color[this.Width() * this.Height()];
                this.Texture().GetData<Color>(newPixelData);
                for (int y = (int)dstY; y < (int)dstY + dstH; y++)
                {
                    // Source row = srcY + (y − dstY) × srcH / dstH, truncated. Shrinking 64 rows
                    // into 32 maps y 10 to row 20, and stretching 16 rows over 64 maps y 10 to row
                    // 2.
                    int fromY = (int)(srcY + ((y - dstY) * srcH / dstH));
                    if (fromY < (int)srcY) fromY = (int)srcY; if (fromY >= (int)(srcY + srcH)) fromY = (int)(srcY + srcH);
                    // Rows outside either texture are skipped instead of raising an index error.
                    if (y < 0 || (float)y >= (float)this.Height() || fromY < 0 || (float)fromY >= (float)source.Height()) continue;
                    for (int x = (int)dstX; x < (int)(dstX + dstW); x++)
                    {
                        int fromX = (int)(srcX + ((x - dstX) * srcW / dstW));
                        if (fromX < (int)srcX) fromX = (int)srcX; if (fromX >= (int)(srcX + srcW)) fromX = (int)(srcX + srcW);
                        // Columns outside either texture are skipped in the same way as rows.
                        if (x < 0 || x >= this.Width() || fromX < 0 || fromX >= source.Width()) continue;
                        ref Color color = ref pixelData[fromY * source.Width() + fromX];
                        ref Color newColor = ref newPixelData[y * this.Width() + x];
                        if (blend == true)
                        {
                            // A fully opaque source pixel replaces the destination, tinted if
                            // requested. A fully transparent one leaves the destination untouched.
                            if (color.A == 255)
                            {
                                if (colourTint == null)
                                {
                                    newColor.R = color.R; newColor.G = color.G; newColor.B = color.B; newColor.A = color.A;
                                }
                                else
                                {
                                    newColor.R = (byte)(color.R * colourTint.Value.R); newColor.G = (byte)(color.G * colourTint.Value.G);
                                    newColor.B = (byte)(color.B * colourTint.Value.B); newColor.A = color.A;
                                }
                            }
                            else if (color.A > 0)
                            {
                                // Each channel is dst × (255 − A) / 255 + src × A / 255, with each
                                // term truncated separately. A destination red of 200 under a
                                // source red of 100 at alpha 128 gives 99 + 50 = 149.
                                byte invertAlpha = (byte)(255 - color.A);
                                int red, green, blue;
                                if (colourTint == null)
                                {
                                    red = (int)((newColor.R * invertAlpha) / 255) + (int)((color.R * color.A) / 255);
                                    green = (int)((newColor.G * invertAlpha) / 255) + (int)((color.G * color.A) / 255);
                                    blue = (int)((newColor.B * invertAlpha) / 255) + (int)((color.B * color.A) / 255);
                                }
                                else
                                {
                                    // With a tint, the source channel is scaled by the tint first,
                                    // then weighted by its alpha.
                                    red = (int)((newColor.R * invertAlpha) / 255) + (int)(color.R * colourTint.Value.R) * color.A / 255;
                                    green = (int)((newColor.G * invertAlpha) / 255) + (int)(color.G * colourTint.Value.G) * color.A / 255;
                                    blue = (int)((newColor.B * invertAlpha) / 255) + (int)(color.B * colourTint.Value.B) * color.A / 255;
                                }
                                // Clamping keeps the sums inside a byte before the casts below.
                                if (red > 255) red = 255;
                                if (green > 255) green = 255;
                                if (blue > 255) blue = 255;
                                newColor.R = (byte)red; newColor.G = (byte)green; newColor.B = (byte)blue;
                                // The destination alpha becomes the larger of the two alphas;
                                // blending never lowers it.
                                if (newColor.A < color.A) newColor.A = color.A;
                            }
                        }
                        else
                        {
                            // Without blending, the source pixel replaces the destination
                            // outright, including its alpha.
                            if (colourTint == null)
                            {
                                newColor.R = color.R; newColor.G = color.G; newColor.B = color.B; newColor.A = color.A;
                            }
                            else
                            {
                                newColor.R = (byte)(color.R * colourTint.Value.R); newColor.G = (byte)(color.G * colourTint.Value.G);
                                newColor.B = (byte)(color.B * colourTint.Value.B); newColor.A = color.A;
                            }
                        }
                    }
                }

                // Only the destination texture is uploaded; the source texture is never written.
                this.Texture().SetData<Color>(newPixelData);
                pixelData = null;
                newPixelData = null;
                GC.Collect();
                return true;
            }
            catch (Exception report)
            {
                Log2.LogException(report, null);
                return false;
            }
        }

        /// <summary>
        /// Unconditionally reports availability.
        /// </summary>
        public static bool IsAvailable()
        {
            return true;
        }

        /// <summary>
        /// The flag is discarded.
        /// </summary>
        public static void SetVerbose(bool verbose)
        {
        }

        /// <summary>
        /// Used by ValidateAlpha as its "file has alpha" test: only .png and .tga, in any letter
        /// case, count. A path without an extension returns noExtensionResult, and an exception
        /// from Path.GetExtension is logged and gives false.
        /// </summary>
        public static bool IsImageFile(string path, bool noExtensionResult = false)
        {
            if (StringExtensions.IsNullOrEmpty(path)) return false;
            try
            {
                string extension = Path.GetExtension(path);
                if (StringExtensions.IsNullOrEmpty(extension)) return noExtensionResult;
                if (StringExtensions.EqualsNullSafe(extension.ToLower(), ".png")) return true;
                if (StringExtensions.EqualsNullSafe(extension.ToLower(), ".tga")) return true;
                return false;
            }
            catch (Exception report)
            {
                Log2.LogException(report, null);
                return false;
            }
        }

        /// <summary>
        /// Checks for a .xnb extension, in any letter case. ValidateAlpha uses it to accept
        /// content-pipeline files without checking their alpha.
        /// </summary>
        public static bool IsXnbFile(string path, bool noExtensionResult = false)
        {
            if (StringExtensions.IsNullOrEmpty(path)) return false;
            try
            {
                string extension = Path.GetExtension(path);
                if (StringExtensions.IsNullOrEmpty(extension)) return noExtensionResult;
                if (StringExtensions.EqualsNullSafe(extension.ToLower(), ".xnb")) return true;
                return false;
            }
            catch (Exception report)
            {
                Log2.LogException(report, null);
                return false;
            }
        }

        /// <summary>
        /// Passed through SetCorners to the batch's SetQuadCorners.
        /// </summary>
        public enum CornerVertex
        {
            Origin = 0,
            Horizontal = 1,
            Vertical = 2,
        }

        /// <summary>
        /// Extensions without the leading dot, in the same set that GetImageFormat recognises,
        /// apart from "dat".
        /// </summary>
        public static readonly string[] SupportedExtensions = new string[6] { "bmp", "tga", "jpg", "jpeg", "png", "gif" };
        private static Color defaultColour = new Color(1f, 1f, 1f, 1f);
        /// <summary>
        /// Counts unsupported-mode messages from ApplyAlphaMode across all instances. It stops
        /// increasing at 5, so the byte cannot overflow.
        /// </summary>
        private static byte unsupportedWarnings = 0;
    }
}
