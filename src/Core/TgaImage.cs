/*
 * Keeps a 32-bit image in memory as a flat row-major array of RGBA Pixel values (index y * Width +
 * x) and moves it between uncompressed TGA files, XNA textures and other images. An image gets its
 * array through Create, CreateFilled, LoadFile or CopyFrom or Downsample with create set, or
 * DrawTexture, and each of these refuses to run while Pixels is already set, so Release must come
 * first to reuse the object. LoadFile and WriteTga walk file rows from the last array row up to
 * row 0, so a saved image loads back in the same order. BlendTexture and BlendPixels resample a
 * source rectangle onto a destination rectangle with nearest-neighbour sampling and one of the
 * BlendMode rules, and the alpha helpers change only the alpha byte.
 */
using App;
using Engine;
using Hud;
using Microsoft.Xna.Framework.Graphics;
using System.Collections;

namespace Core
{
    public class TgaImage
    {
        /// <summary>
        /// One 32-bit pixel with its byte fields in red, green, blue, alpha order; GetTexturePixels
        /// and WriteToTexture copy whole arrays of it to and from textures, so that field order
        /// must not change.
        /// </summary>
        public struct Pixel
        {
            public byte Red;
            public byte Green;
            public byte Blue;
            public byte Alpha;
            public Pixel(byte red, byte green, byte blue, byte alpha)
            {
                Red = red;
                Green = green;
                Blue = blue;
                Alpha = alpha;
            }
            public void Set(byte red, byte green, byte blue, byte alpha)
            {
                Red = red;
                Green = green;
                Blue = blue;
                Alpha = alpha;
            }

            public void SetRgb(byte red, byte green, byte blue)
            {
                Red = red;
                Green = green;
                Blue = blue;
            }
            /// <summary>
            /// Reads four bytes starting at offset in the blue, green, red, alpha order that TGA
            /// pixel data uses; the caller must keep offset + 3 inside data.
            /// </summary>
            public void ReadBgra(byte[] data, int offset)
            {
                Blue = data[offset];
                Green = data[offset + 1];
                Red = data[offset + 2];
                Alpha = data[offset + 3];
            }
            /// <summary>
            /// Returns a new four-byte array in the same blue, green, red, alpha order, which
            /// WriteTga writes once per pixel.
            /// </summary>
            public byte[] ToBgra()
            {
                return new byte[4] { Blue, Green, Red, Alpha };
            }
        }
        /// <summary>
        /// Null until a create path runs and again after Release; otherwise holds Width * Height
        /// entries, with row y starting at index y * Width.
        /// </summary>
        public Pixel[] Pixels;
        public int Width;
        public int Height;
        /// <summary>
        /// CreateInternal accepts only 32, so every allocated image uses four bytes per pixel.
        /// </summary>
        public int BitsPerPixel;
        /// <summary>
        /// Set to Width * Height by CreateInternal and checked by LoadFile against the sizes in the
        /// file header.
        /// </summary>
        public int PixelCount;
        /// <summary>
        /// Counts the live array, so it reports 0 after Release even though Release leaves
        /// PixelCount at its last value.
        /// </summary>
        public int GetPixelCount()
        {
            if(Pixels != null)
            {
                return Pixels.Length;
            }
            return 0;
        }
        public bool HasPixels()
        {
            if(Pixels != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Preserve shares the value 1 with KeepAlpha and Overwrite shares 2 with Replace (the
        /// value Replace gets by following KeepAlpha), so the switch statements treat each pair
        /// alike. BlendTexture handles Ignore, KeepAlpha, Replace and InvertAlpha directly, gives
        /// Brighten and Darken their own weights and sends every other mode through one weighted
        /// mix; BlendPixels gives most modes a rule of their own.
        /// </summary>
        public enum BlendMode
        {
            Ignore,
            KeepAlpha = 1,
            Replace,
            InvertAlpha,
            Blend,
            ThresholdLow,
            ThresholdHigh,
            BlendFlat,
            BlendInverted,
            Additive,
            Brighten,
            Darken,
            MinBlend,
            Preserve = 1,
            Overwrite = 2
        }
        /// <summary>
        /// Leaves the image empty; Pixels stays null until a create path runs.
        /// </summary>
        public TgaImage()
        {
            Pixels = null;
            Width = 0;
            Height = 0;
            BitsPerPixel = 0;
            PixelCount = 0;
        }
        /// <summary>
        /// Loads path with create set; the bool returned by LoadFile is discarded here.
        /// </summary>
        public TgaImage(string path)
        {
            Pixels = null;
            Width = 0;
            Height = 0;
            BitsPerPixel = 0;
            PixelCount = 0;
            LoadFile(path, true);
        }
        /// <summary>
        /// The result of Create is discarded; a width or height of 0 or less, or any bitsPerPixel
        /// other than 32, leaves Pixels null.
        /// </summary>
        public TgaImage(int width, int height, int bitsPerPixel)
        {
            Pixels = null;
            Width = 0;
            Height = 0;
            BitsPerPixel = 0;
            PixelCount = 0;
            Create(width, height, bitsPerPixel);
        }
        /// <summary>
        /// Same as the sized constructor, but every pixel starts as colour; the result of
        /// CreateFilled is discarded.
        /// </summary>
        public TgaImage(int width, int height, int bitsPerPixel, ColourRGBA colour)
        {
            Pixels = null;
            Width = 0;
            Height = 0;
            BitsPerPixel = 0;
            PixelCount = 0;
            CreateFilled(width, height, bitsPerPixel, colour);
        }
        /// <summary>
        /// Runs Release when the object is collected, which drops the array and forces a full
        /// garbage collection.
        /// </summary>
        ~TgaImage()
        {
            Release();
        }
        /// <summary>
        /// Reads an uncompressed 32-bit TGA into Pixels. With create set the object must be empty
        /// and the array is allocated from the header sizes; without it the object must already
        /// hold an array whose width, height and depth match the file. Any mismatch, short read or
        /// exception is logged and returns false.
        /// </summary>
        public bool LoadFile(string path, bool create)
        {
            try
            {
                DataFile file = new DataFile();
                // The first twelve header bytes must match exactly: no image ID, no colour map,
                // image type 2 (uncompressed true colour) and zero x and y origins, so compressed
                // or colour-mapped files are rejected here.
                byte[] expectedHeader = new byte[12]
                {
                    0,
                    0,
                    2,
                    0,
                    0,
                    0,
                    0,
                    0,
                    0,
                    0,
                    0,
                    0
                };
                if(!file.OpenForTextRead(path, true))
                {
                    Log2.Error("Could not open file: " + path);
                    return false;
                }
                byte[] header = file.ReadBytes(12);
                if(header == null)
                {
                    file.Close();
                    Log2.Error("No header found in file: " + path);
                    return false;
                }
                // StructuralEqualityComparer compares the two arrays element by element; a plain
                // Equals on byte arrays would only compare references.
                if(!StructuralComparisons.StructuralEqualityComparer.Equals(header, expectedHeader))
                {
                    file.Close();
                    Log2.Error("Invalid TGA header in file: " + path);
                    return false;
                }
                // The next six bytes are width and height as little-endian 16-bit values, then
                // bits per pixel and a descriptor byte that is read but not used. Width bytes
                // 0x20, 0x03 give 3 * 256 + 32 = 800.
                header = file.ReadBytes(6);
                if(header == null)
                {
                    file.Close();
                    Log2.Error("Rest of header not found in file: " + path);
                    return false;
                }
                int width = header[1] * 256 + header[0];
                int height = header[3] * 256 + header[2];
                int bitsPerPixel = header[4];
                // fileBitsPerPixel keeps the depth stored in the file and decides below how rows
                // are decoded, while bitsPerPixel is the in-memory depth; a 24-bit file is mapped
                // to 32 so that it passes the checks that follow.
                int fileBitsPerPixel = bitsPerPixel;
                if(bitsPerPixel == 24)
                {
                    bitsPerPixel = 32;
                }
                // A 16-bit file passes this check but fails further down, either at Create, which
                // accepts only 32, or at the depth comparison against an existing array.
                if(width <= 0 || height <= 0 || (bitsPerPixel != 16 && bitsPerPixel != 24 && bitsPerPixel != 32))
                {
                    file.Close();
                    Log2.Error("Bad Format in file: <" + path + ">");
                    return false;
                }
                // create demands an empty object and no create demands an existing array, so an
                // image is never reallocated over its current pixels.
                if((create &&    Pixels != null) || (!create && Pixels == null))
                {
                    file.Close();
                    Log2.Error("Invalid Data [1]");
                    return false;
                }
                if(create && !Create(width, height, bitsPerPixel))
                {
                    file.Close();
                    Log2.Error("Could not create Data");
                    return false;
                }
                // Confirms the array agrees with the header: same width, height and depth, and
                // PixelCount equal to Width * Height * BitsPerPixel / 32, which at 32 bits is
                // Width * Height (a 4 x 2 image needs 8). On a mismatch an array allocated by this
                // call is released again, while an array the caller supplied is kept.
                if((BitsPerPixel != 24 && BitsPerPixel != 32) || Width != width || Height != height || BitsPerPixel != bitsPerPixel || PixelCount != (long)(uint)(Width * Height * BitsPerPixel / 32))
                {
                    if(create)
                    {
                        Release();
                    }
                    Log2.Error("Invalid Data [2]");
                    return false;
                }
                // Only 32-bit file data is decoded; a 24-bit file reaches the else branch and
                // returns false after the header has been accepted.
                if(fileBitsPerPixel == 32)
                {
                    // PixelCount * 4 / Height is Width * 4, one row of four-byte pixels; a
                    // 100-pixel-wide image gives 400.
                    int rowBytes = PixelCount * 4 / Height;
                    // The first row in the file goes to the last array row and the last file row
                    // to row 0, the order WriteTga also writes in.
                    for(int row = Height - 1; row >= 0; row--)
                    {
                        byte[] rowData = file.ReadBytes(rowBytes);
                        if(rowData == null)
                        {
                            if(create)
                            {
                                Release();
                            }
                            file.Close();
                            Log2.Error("Problems reading data [2] in file <" + path + ">");
                            return false;
                        }
                        // rowBytes / 4 * row is Width * row, the array index of the row's first
                        // pixel; offset / 4 then moves one pixel per four bytes.
                        int rowStart = rowBytes / 4 * row;
                        int offset = 0;
                        while(offset < rowData.Length)
                        {
                            Pixels[rowStart + offset / 4].ReadBgra(rowData, offset);
                            offset += 4;
                        }
                    }
                }
                else
                {
                    Log2.ReportNotImplemented(null);
                    return false;
                }
                file.Close();
                return true;
            }
            catch(System.Exception ex)
            {
                Log2.LogException(ex, null);
                return false;
            }
        }
        /// <summary>
        /// Writes the texture's pixels rather than this image's; WriteTga requires Pixels to be
        /// null for this call.
        /// </summary>
        public bool SaveTexture(string path, ManagedTexture texture)
        {
            return WriteTga(path, texture);
        }
        /// <summary>
        /// Writes this image's own array; it fails when Pixels is null.
        /// </summary>
        public bool Save(string path)
        {
            return WriteTga(path, null);
        }
        /// <summary>
        /// Writes an 18-byte uncompressed 32-bit TGA header followed by pixel data taken from
        /// either texture or Pixels. Exactly one of the two sources must exist, so SaveTexture
        /// fails on an image that already holds pixels and Save fails on an empty one.
        /// </summary>
        public bool WriteTga(string path, ManagedTexture texture)
        {
            int width = 0;
            int height = 0;
            if(path == null || StringExtensions.IsNullOrEmpty(path))
            {
                Log2.Error("No filename");
                return false;
            }
            if((texture == null &&   Pixels == null) || (texture != null &&   Pixels != null))
            {
                Log2.Error("Invalid parameters");
                return false;
            }
            if(texture != null)
            {
                if(!texture.HasTexture() || texture.Width() <= 0 || texture.Height() <= 0)
                {
                    Log2.Error("Invalid texture passed in: " + path);
                    return false;
                }
                width = texture.Width();
                height = texture.Height();
            }
            // An in-memory image must be at 32 bits because every pixel is written as four bytes.
            if(Pixels != null)
            {
                if(Width <= 0 || Height <= 0 || BitsPerPixel != 32)
                {
                    Log2.Error("Invalid Data.");
                    return false;
                }
                width = Width;
                height = Height;
            }
            int bitsPerPixel = 32;
            // Every byte not set stays 0: no ID, no colour map, zero origins and a zero
            // descriptor. Width and height go in low byte first; a width of 300 becomes 44 and 1,
            // since 1 * 256 + 44 = 300.
            byte[] header = new byte[18];
            header[2] = 2;
            header[12] = (byte)(width & 0xFFu);
            header[13] = (byte)((width & 0xFF00) / 256);
            header[14] = (byte)(height & 0xFFu);
            header[15] = (byte)((height & 0xFF00) / 256);
            header[16] = (byte)bitsPerPixel;
            // dataSize is the pixel payload in bytes, width * height * 4; only the texture path
            // uses it, to get back the row width.
            int dataSize = width * height * bitsPerPixel / 8;
            if(texture != null)
            {
                // The texture path only logs this notice and then carries on writing.
                Log2.ReportNeedsUpdating(null);
            }
            DataFile file = new DataFile();
            if(!file.Create(path, false))
            {
                Log2.Error("Could not create file <" + path + ">");
                return false;
            }
            if(!file.WriteBuffer(in header, 0, null))
            {
                file.Close();
                Log2.Error("Problems [0] creating file <" + path + ">");
                return false;
            }
            if(texture != null || Pixels != null)
            {
                // GetTexturePixels returns texels indexed y * width + x like Pixels, so both
                // sources are walked the same way below.
                Pixel[] source = texture != null ? GetTexturePixels(texture) : Pixels;
                if(source == null)
                {
                    file.Close();
                    Log2.Error("Problems reading texture data for file <" + path + ">");
                    return false;
                }
                int rowLength;
                if(texture != null)
                {
                    rowLength = dataSize / 4 / height;
                }
                else
                {
                    // PixelCount / height is the row width in pixels. The texture path uses
                    // dataSize / 4 / height, also a width in pixels, and both are used to index
                    // the source pixels.
                    rowLength = PixelCount / height;
                }
                // Rows are written from the last array row to row 0, each left to right, so
                // LoadFile's reading order puts them back in place.
                for(int row = height - 1; row >= 0; row--)
                {
                    int rowStart = rowLength * row;
                    for(int i = 0; i < rowLength; i++)
                    {
                        DataFile writer = file;
                        // Each pixel is written as its own four-byte BGRA buffer, so the file
                        // holds width * height * 4 bytes after the header.
                        byte[] data = source[rowStart + i].ToBgra();
                        if(!writer.WriteBuffer(in data, 0, 4))
                        {
                            file.Close();
                            Log2.Error("Problems creating data [DP] in file <" + path + ">");
                            return false;
                        }
                    }
                }
            }
            file.Close();
            return true;
        }
        /// <summary>
        /// Allocates a zeroed array, so every pixel starts as transparent black.
        /// </summary>
        public bool Create(int width, int height, int bitsPerPixel)
        {
            return CreateInternal(width, height, bitsPerPixel, null);
        }
        public bool CreateFilled(int width, int height, int bitsPerPixel, ColourRGBA colour)
        {
            return CreateInternal(width, height, bitsPerPixel, colour);
        }
        /// <summary>
        /// Promotes the RGB colour to RGBA with alpha 1, which CreateInternal stores as 255.
        /// </summary>
        public bool CreateFilledRgb(int width, int height, int bitsPerPixel, ColourRGB colour)
        {
            return CreateInternal(width, height, bitsPerPixel, new ColourRGBA(in colour, 1f));
        }
        /// <summary>
        /// Shared allocator for the Create variants: rejects non-positive sizes, any depth but 32
        /// and an object that already has an array, then sets the size fields and allocates Width *
        /// Height pixels, filled with colour when one is given.
        /// </summary>
        private bool CreateInternal(int width, int height, int bitsPerPixel, ColourRGBA? colour)
        {
            if(width <= 0 || height <= 0 || bitsPerPixel != 32)
            {
                Log2.Error("Invalid parameters");
                return false;
            }
            if(Pixels != null)
            {
                Log2.Error("Data already created");
                return false;
            }
            if(bitsPerPixel != 32)
            {
                Log2.Error("Not implemented for BPP: " + bitsPerPixel);
                return false;
            }
            // The size fields are assigned before the allocation, so if the allocation throws they
            // keep the new values while Pixels stays null and the method returns false.
            PixelCount = width * height;
            Width = width;
            Height = height;
            BitsPerPixel = bitsPerPixel;
            try
            {
                Pixels = new Pixel[PixelCount];
            }
            catch(System.Exception ex)
            {
                Log2.LogException(ex, null);
                return false;
            }
            if(colour.HasValue)
            {
                // Colour channels run from 0 to 1 and are scaled by 255 and truncated, so 0.5
                // becomes 127 (from 127.5) and 1 becomes 255.
                byte alpha = (byte)(colour.Value.A * 255f);
                byte red = (byte)(colour.Value.R * 255f);
                byte green = (byte)(colour.Value.G * 255f);
                byte blue = (byte)(colour.Value.B * 255f);
                Pixel value = new Pixel(red, green, blue, alpha);
                for(int y = 0; y < Height; y++)
                {
                    for(int x = 0; x < Width; x++)
                    {
                        Pixels[y * Width + x] = value;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Copies every pixel of source. With create set the object must be empty and source at
        /// least 2 x 2, and the array is then allocated at the source's size; without it both
        /// images must already be 32-bit and exactly the same size.
        /// </summary>
        public bool CopyFrom(TgaImage source, bool create)
        {
            if(create)
            {
                if(source == null || source.Pixels == null || source.BitsPerPixel != 32 || source.Width < 2 || source.Height < 2 || Pixels != null)
                {
                    Log2.Error("Invalid parameters [1]");
                    return false;
                }
                if(!Create(source.Width, source.Height, source.BitsPerPixel))
                {
                    return false;
                }
            }
            else if(source == null || source.Pixels == null || Pixels == null || source.BitsPerPixel != 32 || BitsPerPixel != 32 || source.Width != Width || source.Height != Height)
            {
                Log2.Error("Invalid parameters [2]");
                return false;
            }
            // Pixel is a struct, so each assignment copies the value and the two arrays stay
            // independent afterwards.
            for(int y = 0; y < Height; y++)
            {
                for(int x = 0; x < Width; x++)
                {
                    Pixels[y * Width + x] = source.Pixels[y * Width + x];
                }
            }
            return true;
        }
        /// <summary>
        /// Allocates this image at the texture's size and copies the texture in with
        /// BlendMode.Replace over the full rectangle at strength 1; with equal source and
        /// destination sizes the sampling maps each column and row onto itself, giving an exact
        /// copy. The object must be empty, since Create refuses an existing array.
        /// </summary>
        public bool DrawTexture(ManagedTexture texture)
        {
            if(!ManagedTexture.IsAvailable())
            {
                Log2.ReportNotSupported(null);
                return false;
            }
            if(texture == null || !texture.HasTexture())
            {
                Log2.Error("Texture not ok");
                return false;
            }
            if(!Create(texture.GetWidth(), texture.GetHeight(), 32))
            {
                return false;
            }
            if(!BlendTexture(0, 0, texture.GetWidth(), texture.GetHeight(), texture, 0, 0, texture.GetWidth(), texture.GetHeight(), false, false, BlendMode.Replace, 1f))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Draws a rectangle of a texture into this image, scaled to the destination rectangle with
        /// nearest-neighbour sampling. A source width or height of -1 takes the texture's size, and
        /// a negative destination size takes this image's size. Exceptions in the pixel loop, such
        /// as an index outside Pixels, are logged and return false, leaving the pixels already
        /// written in place.
        /// </summary>
        public bool BlendTexture(int sourceX, int sourceY, int sourceWidth, int sourceHeight, ManagedTexture texture, int destX, int destY, int destWidth, int destHeight, bool flipX, bool flipY, BlendMode mode, float strength = 1f)
        {
            if(!ManagedTexture.IsAvailable())
            {
                Log2.ReportNotSupported(null);
                return false;
            }
            if(texture == null || !texture.HasTexture())
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }
            if(Pixels == null || PixelCount < 1)
            {
                Log2.ReportNotSetup(null);
                return false;
            }
            if(texture != null && sourceWidth == -1)
            {
                sourceWidth = texture.Width();
            }
            if(texture != null && sourceHeight == -1)
            {
                sourceHeight = texture.Height();
            }
            if(destWidth < 0)
            {
                destWidth = Width;
            }
            if(destHeight < 0)
            {
                destHeight = Height;
            }
            if(!texture.HasTexture() || texture.Width() <= 0 || texture.Height() <= 0 || texture.Texture() == null)
            {
                Log2.Error("Invalid texure");
                return false;
            }
            try
            {
                // The whole texture is read into a Pixel array once per call; the loop then
                // indexes it as texture.Width() * row + column.
                Pixel[] source = GetTexturePixels(texture);
                for(int y = destY; y < destY + destHeight; y++)
                {
                    for(int x = destX; x < destX + destWidth; x++)
                    {
                        long index = Width * y + x;
                        ref Pixel dest = ref Pixels[index];
                        // The offset within the destination is scaled by sourceWidth / destWidth
                        // and truncated, so drawing a 2-pixel-wide source into 4 destination
                        // columns reads offsets 0, 0, 1, 1.
                        int sampleX = (int)((float)(x - destX)  *(float)sourceWidth / destWidth);
                        int sampleY = (int)((float)(y - destY) * (float)sourceHeight / destHeight);
                        sampleX += sourceX;
                        sampleY += sourceY;
                        // Samples past the right or bottom texture edge are clamped to the last
                        // column or row.
                        if(sampleX >= texture.Width())
                        {
                            sampleX = texture.Width() - 1;
                        }
                        if(sampleY >= texture.Height())
                        {
                            sampleY = texture.Height() - 1;
                        }
                        long sourceIndex;
                        // A flip mirrors the clamped sample across the whole texture, not across
                        // the source rectangle: in a 10-wide texture, sample column 2 reads column
                        // 7.
                        if(flipX && flipY)
                        {
                            sourceIndex = texture.Width() * (texture.Height() - 1 - sampleY) + (texture.Width() - 1 - sampleX);
                        }
                        else if(flipY)
                        {
                            sourceIndex = texture.Width() * (texture.Height() - 1 - sampleY) + sampleX;
                        }
                        else if(flipX)
                        {
                            sourceIndex = texture.Width() * sampleY + (texture.Width() - 1 - sampleX);
                        }
                        else
                        {
                            sourceIndex = texture.Width() * sampleY + sampleX;
                        }
                        byte alpha = source[sourceIndex].Alpha;
                        // Ignore and KeepAlpha copy the source colour and keep the destination
                        // alpha, Replace copies the whole pixel, and InvertAlpha copies the colour
                        // with 255 minus the source alpha; continue skips the weighted mix for
                        // these four.
                        switch(mode)
                        {
                            case BlendMode.Ignore:
                            case BlendMode.KeepAlpha:
                                Pixels[index].Set(source[sourceIndex].Red, source[sourceIndex].Green, source[sourceIndex].Blue, dest.Alpha);
                                continue;
                            case BlendMode.Replace:
                                Pixels[index] = source[sourceIndex];
                                continue;
                            case BlendMode.InvertAlpha:
                                Pixels[index].Set(source[sourceIndex].Red, source[sourceIndex].Green, source[sourceIndex].Blue, (byte)(255 - alpha));
                                continue;
                        }
                        // Every other mode uses the source alpha as the mix weight. Brighten
                        // scales it by strength and the brightest source channel, Darken by
                        // strength and 255 minus the darkest channel: alpha 200, strength 1 and
                        // brightest channel 51 give 200 * 51 / 255 = 40. Other modes use strength
                        // only when it lies strictly between 0 and 1 (alpha 200 at 0.5 gives 100)
                        // or is exactly -1, which inverts the alpha; any other strength leaves the
                        // weight at the source alpha.
                        byte weight = alpha;
                        if(mode == BlendMode.Brighten)
                        {
                            int brightest = source[sourceIndex].Red;
                            if(source[sourceIndex].Green > source[sourceIndex].Red)
                            {
                                brightest = source[sourceIndex].Green;
                            }
                            if(source[sourceIndex].Blue > brightest)
                            {
                                brightest = source[sourceIndex].Blue;
                            }
                            weight = (byte)(alpha * strength * brightest / 255f);
                        }
                        else if(mode == BlendMode.Darken)
                        {
                            int darkest = source[sourceIndex].Red;
                            if(source[sourceIndex].Green < source[sourceIndex].Red)
                            {
                                darkest = source[sourceIndex].Green;
                            }
                            if(source[sourceIndex].Blue < darkest)
                            {
                                darkest = source[sourceIndex].Blue;
                            }
                            weight = (byte)(alpha * strength * (255f - darkest) / 255f);
                        }
                        else if(strength > 0f && strength < 1f)
                        {
                            weight = (byte)MathUtil.Round(alpha * strength);
                        }
                        else if(strength == -1f)
                        {
                            weight = (byte)(255 - alpha);
                        }
                        // The new alpha is destAlpha * (1 + sourceAlpha), capped at 1, so a fully
                        // transparent destination stays at alpha 0. Weight 128 over a destination
                        // alpha of 128 gives 0.502 + 0.252 = 0.754, stored as 192.
                        float sourceAlpha = (float)(int)weight / 255f;
                        float destAlpha = (float)(int)dest.Alpha / 255f;
                        float newAlpha = sourceAlpha * destAlpha;
                        newAlpha += destAlpha;
                        if(newAlpha > 1f)
                        {
                            newAlpha = 1f;
                        }
                        byte resultAlpha = (byte)(newAlpha * 255f);
                        // Each channel is a linear mix, dest * (255 - weight) / 255 + source *
                        // weight / 255 in integer arithmetic; destination red 200 under source red
                        // 100 at weight 128 gives 99 + 50 = 149.
                        int red = dest.Red * (255 - weight) / 255 + source[sourceIndex].Red * weight / 255;
                        if(red > 255)
                        {
                            red = 255;
                        }
                        int green = dest.Green * (255 - weight) / 255 + source[sourceIndex].Green * weight / 255;
                        if(green > 255)
                        {
                            green = 255;
                        }
                        int blue = dest.Blue * (255 - weight) / 255 + source[sourceIndex].Blue * weight / 255;
                        if(blue > 255)
                        {
                            blue = 255;
                        }
                        Pixels[index].Set((byte)red, (byte)green, (byte)blue, resultAlpha);
                    }
                }
                // Drops the copied texture array and forces a full garbage collection after each
                // blend that reaches this point.
                source = null;
                System.GC.Collect();
            }
            catch(System.Exception ex)
            {
                Log2.LogException(ex, null);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Checks that the other image has an array and passes its sizes, depth and pixels to
        /// BlendPixels, which does every range check.
        /// </summary>
        public bool BlendTga(int sourceX, int sourceY, int sourceWidth, int sourceHeight, TgaImage source, int destX, int destY, int destWidth, int destHeight, bool flipX, bool flipY, BlendMode mode, bool alphaOnly, float strength = 1f, bool invertStrength = false)
        {
            if(source == null)
            {
                Log2.Error("No other tga");
                return false;
            }
            if(source.PixelCount <= 0 || source.Pixels == null)
            {
                Log2.Error("Invalid other tga");
                return false;
            }
            return BlendPixels(source.Width, source.Height, source.BitsPerPixel, sourceX, sourceY, sourceWidth, sourceHeight, source.Pixels, destX, destY, destWidth, destHeight, flipX, flipY, mode, alphaOnly, strength, invertStrength);
        }
        /// <summary>
        /// Blends a rectangle of a raw 32-bit pixel array onto a rectangle of this image with
        /// nearest-neighbour resampling. Negative source or destination sizes mean the whole source
        /// image or the whole of this image. Both rectangles are checked against their images
        /// before any pixel is touched, so a failed check writes nothing.
        /// </summary>
        public bool BlendPixels(int sourceImageWidth, int sourceImageHeight, int sourceBitsPerPixel, int sourceX, int sourceY, int sourceWidth, int sourceHeight, Pixel[] source, int destX, int destY, int destWidth, int destHeight, bool flipX, bool flipY, BlendMode mode, bool alphaOnly, float strength = 1f, bool invertStrength = false)
        {
            if(source == null)
            {
                Log2.Error("No data");
                return false;
            }
            if(sourceWidth < 0)
            {
                sourceWidth = sourceImageWidth;
            }
            if(sourceHeight < 0)
            {
                sourceHeight = sourceImageHeight;
            }
            if(sourceBitsPerPixel != 32 || sourceImageWidth <= 0 || sourceImageHeight <= 0)
            {
                Log2.Error("Invalid from data");
                return false;
            }
            if(BitsPerPixel != 32 || Width <= 0 || Height <= 0 || PixelCount <= 0 || Pixels == null)
            {
                Log2.Error("Invalid dest");
                return false;
            }
            if(sourceX < 0 || sourceY < 0 || sourceX + sourceWidth > sourceImageWidth || sourceY + sourceHeight > sourceImageHeight)
            {
                Log2.Error("Invalid from sizes");
                return false;
            }
            if(destWidth < 0)
            {
                destWidth = Width;
            }
            if(destHeight < 0)
            {
                destHeight = Height;
            }
            if(destWidth < 1 || destHeight < 1 || sourceWidth < 1 || sourceHeight < 1)
            {
                Log2.Error("Invalid parameters");
                return false;
            }
            if(destX < 0 || destY < 0 || destX + destWidth > Width || destY + destHeight > Height)
            {
                Log2.Error("Invalid to sizes: [ " + destX + ", " + destY + ", " + destWidth + ", " + destHeight + " ], [ " + Width + " x " + Height + " ]");
                return false;
            }
            // With a flip the rectangle's start is mirrored here and the sample is mirrored again
            // in the index below, which together read the original rectangle backwards. With a
            // 10-wide source, sourceX 2 and width 3, sourceX becomes 5, and offsets 0, 1, 2 read
            // columns 9 - 5 = 4, then 3 and 2.
            if(flipX)
            {
                sourceX = sourceImageWidth - sourceWidth - sourceX;
            }
            if(flipY)
            {
                sourceY = sourceImageHeight - sourceHeight - sourceY;
            }
            // Any strength below 1, including 0 and negative values, scales the source alpha and,
            // in the level-based modes, the mix level; a strength of 1 or more leaves both
            // unchanged.
            bool scaleAlpha = false;
            if(strength < 1f)
            {
                scaleAlpha = true;
            }
            for(int y = destY; y < destY + destHeight; y++)
            {
                for(int x = destX; x < destX + destWidth; x++)
                {
                    long index = Width * y + x;
                    int sampleX = (int)((float)(x - destX) * (float)sourceWidth / destWidth);
                    int sampleY = (int)((float)(y - destY) * (float)sourceHeight / destHeight);
                    sampleX += sourceX;
                    sampleY += sourceY;
                    long sourceIndex;
                    if(flipX & flipY)
                    {
                        sourceIndex = sourceImageWidth * (sourceImageHeight - 1 - sampleY) + (sourceImageWidth - 1 - sampleX);
                    }
                    else if(flipX)
                    {
                        sourceIndex = sourceImageWidth * sampleY + (sourceImageWidth - 1 - sampleX);
                    }
                    else if(flipY)
                    {
                        sourceIndex = sourceImageWidth * (sourceImageHeight - 1 - sampleY) + sampleX;
                    }
                    else
                    {
                        sourceIndex = sourceImageWidth * sampleY + sampleX;
                    }
                    Pixel pixel = source[sourceIndex];
                    byte alpha = pixel.Alpha;
                    // invertStrength scales the distance from full opacity instead of the alpha
                    // itself: alpha 100 at strength 0.5 becomes 255 - 77 = 178 (155 * 0.5
                    // truncated), where the plain path gives 50.
                    if(scaleAlpha)
                    {
                        if(invertStrength)
                        {
                            alpha = (byte)(255 - alpha);
                            alpha = (byte)((float)(int)alpha * strength);
                            alpha = (byte)(255 - alpha);
                        }
                        else
                        {
                            alpha = (byte)((float)(int)alpha * strength);
                        }
                    }
                    // alphaOnly writes just the possibly scaled source alpha and leaves the
                    // destination colour, whatever the mode.
                    if(alphaOnly)
                    {
                        Pixels[index].Alpha = alpha;
                        continue;
                    }
                    switch(mode)
                    {
                        // Replace takes the source colour with the scaled alpha; KeepAlpha takes
                        // the source colour and keeps the destination alpha.
                        case BlendMode.Replace:
                            Pixels[index].Set(pixel.Red, pixel.Green, pixel.Blue, alpha);
                            continue;
                        case BlendMode.KeepAlpha:
                            Pixels[index].Set(pixel.Red, pixel.Green, pixel.Blue, Pixels[index].Alpha);
                            continue;
                        case BlendMode.Blend:
                        case BlendMode.ThresholdLow:
                        case BlendMode.ThresholdHigh:
                        case BlendMode.BlendFlat:
                        case BlendMode.BlendInverted:
                        case BlendMode.MinBlend:
                            {
                            int red, green, blue;
                            byte newRed, newGreen, newBlue;
                            ref Pixel dest = ref Pixels[index];
                            // Blend mixes the colour by the scaled source alpha with the same
                            // integer formula as BlendTexture but keeps the destination alpha
                            // unchanged.
                            if(mode == BlendMode.Blend)
                            {
                                red = dest.Red * (255 - alpha) / 255 + pixel.Red * alpha / 255;
                                if(red > 255)
                                {
                                    red = 255;
                                }
                                newRed = (byte)red;
                                green = dest.Green * (255 - alpha) / 255 + pixel.Green * alpha / 255;
                                if(green > 255)
                                {
                                    green = 255;
                                }
                                newGreen = (byte)green;
                                blue = dest.Blue * (255 - alpha) / 255 + pixel.Blue * alpha / 255;
                                if(blue > 255)
                                {
                                    blue = 255;
                                }
                                newBlue = (byte)blue;
                                Pixels[index].Set(newRed, newGreen, newBlue, dest.Alpha);
                                continue;
                            }
                            // MinBlend multiplies the destination colour by the darkest source
                            // channel over 255 and sets the alpha to the scaled source alpha; a
                            // darkest channel of 255 leaves the colour as it is. Destination red
                            // 200 under a darkest channel of 128 becomes 200 * 128 / 255 = 100.
                            if(mode == BlendMode.MinBlend)
                            {
                                byte darkest = pixel.Red;
                                if(pixel.Green < darkest)
                                {
                                    darkest = pixel.Green;
                                }
                                if(pixel.Blue < darkest)
                                {
                                    darkest = pixel.Blue;
                                }
                                if(darkest != byte.MaxValue)
                                {
                                    red = dest.Red * darkest / 255;
                                    if(red > 255)
                                    {
                                        red = 255;
                                    }
                                    newRed = (byte)red;
                                    green = dest.Green * darkest / 255;
                                    if(green > 255)
                                    {
                                        green = 255;
                                    }
                                    newGreen = (byte)green;
                                    blue = dest.Blue * darkest / 255;
                                    if(blue > 255)
                                    {
                                        blue = 255;
                                    }
                                    newBlue = (byte)blue;
                                    Pixels[index].Set(newRed, newGreen, newBlue, alpha);
                                }
                                else
                                {
                                    Pixels[index].Set(dest.Red, dest.Green, dest.Blue, alpha);
                                }
                                continue;
                            }
                            // The remaining modes weight the mix by the darkest source channel
                            // instead of the alpha. BlendInverted and ThresholdHigh first invert
                            // it, ThresholdHigh then turns any level above 64 into 255, and
                            // ThresholdLow turns any level below 191 into 0. A darkest channel of
                            // 50 gives level 205 and then 255 under ThresholdHigh, a full copy of
                            // the source colour.
                            byte level = pixel.Red;
                            if(pixel.Green < level)
                            {
                                level = pixel.Green;
                            }
                            if(pixel.Blue < level)
                            {
                                level = pixel.Blue;
                            }
                            if(mode == BlendMode.BlendInverted || mode == BlendMode.ThresholdHigh)
                            {
                                level = (byte)(255 - level);
                            }
                            if(mode == BlendMode.ThresholdHigh && level > 64)
                            {
                                level = byte.MaxValue;
                            }
                            if(mode == BlendMode.ThresholdLow && level < 191)
                            {
                                level = 0;
                            }
                            // strength scales the level by the same rule used for the alpha above,
                            // including the inverted form.
                            if(scaleAlpha)
                            {
                                if(invertStrength)
                                {
                                    level = (byte)(255 - level);
                                    level = (byte)((float)(int)level * strength);
                                    level = (byte)(255 - level);
                                }
                                else
                                {
                                    level = (byte)((float)(int)level * strength);
                                }
                            }
                            // Each channel becomes (level * source + (255 - level) * dest) / 255
                            // and the destination alpha is kept; level 255 copies the source
                            // colour and level 0 keeps the destination colour.
                            byte inverse = (byte)(255 - level);
                            red = ((int)level * pixel.Red + inverse * dest.Red) / 255;
                            if(red > 255)
                            {
                                red = 255;
                            }
                            newRed = (byte)red;
                            green = ((int)level * pixel.Green + inverse * dest.Green) / 255;
                            if(green > 255)
                            {
                                green = 255;
                            }
                            newGreen = (byte)green;
                            blue = ((int)level * pixel.Blue + inverse * dest.Blue) / 255;
                            if(blue > 255)
                            {
                                blue = 255;
                            }
                            newBlue = (byte)blue;
                            Pixels[index].Set(newRed, newGreen, newBlue, dest.Alpha);
                            continue;
                        }
                        // Additive skips fully transparent source pixels, copies fully opaque ones
                        // including their alpha, and otherwise mixes the colour by alpha while
                        // keeping the destination alpha; the channels are mixed, not summed.
                        case BlendMode.Additive:
                            if(alpha == 0)
                            {
                                continue;
                            }
                            ref Pixel target = ref Pixels[index];
                            if(alpha != byte.MaxValue)
                            {
                                int mixedRed = target.Red * (255 - alpha) / 255 + pixel.Red * alpha / 255;
                                if(mixedRed > 255)
                                {
                                    mixedRed = 255;
                                }
                                int mixedGreen = target.Green * (255 - alpha) / 255 + pixel.Green * alpha / 255;
                                if(mixedGreen > 255)
                                {
                                    mixedGreen = 255;
                                }
                                int mixedBlue = target.Blue * (255 - alpha) / 255 + pixel.Blue * alpha / 255;
                                if(mixedBlue > 255)
                                {
                                    mixedBlue = 255;
                                }
                                Pixels[index].Set((byte)mixedRed, (byte)mixedGreen, (byte)mixedBlue, target.Alpha);
                            }
                            else
                            {
                                Pixels[index].Set(pixel.Red, pixel.Green, pixel.Blue, alpha);
                            }
                            continue;
                        // InvertAlpha, Brighten and Darken have no rule of their own here and copy
                        // the source colour with the scaled alpha; Ignore breaks out of the switch
                        // and reaches the same copy after it.
                        default:
                            Pixels[index].Set(pixel.Red, pixel.Green, pixel.Blue, alpha);
                            continue;
                        case BlendMode.Ignore:
                            break;
                    }
                    Pixels[index].Set(pixel.Red, pixel.Green, pixel.Blue, alpha);
                }
            }
            return true;
        }
        /// <summary>
        /// Reads a whole texture into a new Pixel array in texel order, or returns null when
        /// textures are unavailable or reading throws.
        /// </summary>
        private Pixel[] GetTexturePixels(ManagedTexture texture)
        {
            if(!ManagedTexture.IsAvailable())
            {
                Log2.ReportNotSupported(null);
                return null;
            }
            try
            {
                // Color texels are read straight into Pixel, whose fields follow that format's
                // red, green, blue, alpha byte order.
                if(texture.Texture().Format == SurfaceFormat.Color) //4 bytes
                {
                    Pixel[] pixels = new Pixel[texture.Width() * texture.Height()];
                    texture.Texture().GetData(pixels);
                    return pixels;
                }
                // BGRA texels are read into RawPixel, whose fields follow the texture's byte
                // order, then copied channel by channel so the result is in Pixel's order.
                if(texture.Texture().Format == SurfaceFormat.Bgra32SRgb || texture.Texture().Format == SurfaceFormat.Bgra32)
                {
                    RawPixel[] rawPixels = new RawPixel[texture.Width() * texture.Height()];
                    texture.Texture().GetData(rawPixels);
                    Pixel[] converted = new Pixel[rawPixels.Length];
                    for(int i = 0; i < converted.Length; i++)
                    {
                        converted[i] = new Pixel(rawPixels[i].Red, rawPixels[i].Green, rawPixels[i].Blue, rawPixels[i].Alpha);
                    }
                    return converted;
                }
                // Any other format is logged and then read into Pixel as though it were Color.
                Log2.Error("Unsupported format: " + texture.Texture().Format);
                Pixel[] fallback = new Pixel[texture.Width() * texture.Height()];
                texture.Texture().GetData(fallback);
                return fallback;
            }
            catch(System.Exception ex)
            {
                Log2.LogException(ex, null);
            }
            return null;
        }
        /// <summary>
        /// Uploads Pixels into an existing texture of exactly the same size. The array is written
        /// as is, so the texture receives red, green, blue, alpha bytes; formats other than Color
        /// get a warning and the same bytes.
        /// </summary>
        public bool WriteToTexture(ManagedTexture texture)
        {
            if(texture == null || !texture.HasTexture())
            {
                Log2.Error("Texture is not ok.");
                return false;
            }
            if(Pixels == null || PixelCount < 1)
            {
                Log2.ReportNotSetup(null);
                return false;
            }
            if(!texture.HasTexture() || texture.Width() <= 0 || texture.Height() <= 0 || texture.Texture() == null)
            {
                Log2.Error("Invalid texure");
                return false;
            }
            if(texture.Width() != Width || texture.Height() != Height)
            {
                Log2.Error("Incompatible texure and data");
                return false;
            }
            if(BitsPerPixel != 32)
            {
                Log2.Error("Not supported for BPP: " + BitsPerPixel);
                return false;
            }
            try
            {
                if(texture.Texture().Format == SurfaceFormat.Color)
                {
                    texture.Texture().SetData(Pixels);
                    return true;
                }
                Log2.Warn("Surface format is: " + texture.Texture().Format + ". Trying anyway...");
                texture.Texture().SetData(Pixels);
                return true;
            }
            catch(System.Exception ex)
            {
                Log2.LogException(ex, null);
                return false;
            }
        }
        /// <summary>
        /// Makes a new texture of this image's size and uploads the pixels, returning null when the
        /// upload fails, for instance when Pixels is null.
        /// </summary>
        public ManagedTexture CreateTexture(AppGame game)
        {
            ManagedTexture texture = new ManagedTexture(game, null, false);
            texture.CreateTextureSized(Width, Height, true, null);
            if(!WriteToTexture(texture))
            {
                return null;
            }
            return texture;
        }
        /// <summary>
        /// Sets every pixel of a rectangle to one colour given as 0-to-1 floats, truncated to bytes
        /// as in CreateInternal. A negative width or height means the full image size, which only
        /// passes the checks when x or y is 0: x 2 with width -1 on a 10-wide image becomes 2 + 10
        /// &gt; 10 and fails. A width or height of 0 passes and writes nothing.
        /// </summary>
        public bool FillRect(int x, int y, int width, int height, float red, float green, float blue, float alpha)
        {
            if(width < 0 && Pixels != null)
            {
                width = Width;
            }
            if(height < 0 && Pixels != null)
            {
                height = Height;
            }
            if(Pixels == null || x < 0 || x >= Width || y < 0 || y >= Height || width < 0 || x + width > Width || height < 0 || y + height > Height)
            {
                Log2.Error("Invalid parameters");
                return false;
            }
            int right = x + width;
            int bottom = y + height;
            byte alphaByte = (byte)(alpha * 255f);
            byte redByte = (byte)(red * 255f);
            byte greenByte = (byte)(green * 255f);
            byte blueByte = (byte)(blue * 255f);
            Pixel value = new Pixel(redByte, greenByte, blueByte, alphaByte);
            for(int row = y; row < bottom; row++)
            {
                for(int column = x; column < right; column++)
                {
                    Pixels[row * Width + column] = value;
                }
            }
            return true;
        }
        /// <summary>
        /// Sets the alpha of every pixel; on an empty image the checks in SetRectAlpha fail because
        /// Pixels is null.
        /// </summary>
        public bool SetAlpha(float alpha)
        {
            return SetRectAlpha(0, 0, Width, Height, alpha);
        }
        /// <summary>
        /// Changes only the alpha byte over a rectangle, with the same size defaults and bounds
        /// rules as FillRect; colour is left untouched.
        /// </summary>
        public bool SetRectAlpha(int x, int y, int width, int height, float alpha)
        {
            if(width < 0 && Pixels != null)
            {
                width = Width;
            }
            if(height < 0 && Pixels != null)
            {
                height = Height;
            }
            if(Pixels == null || x < 0 || x >= Width || y < 0 || y >= Height || width < 0 || x + width > Width || height < 0 || y + height > Height)
            {
                Log2.Error("Invalid parameters");
                return false;
            }
            int right = x + width;
            int bottom = y + height;
            byte alphaByte = (byte)(alpha * 255f);
            for(int row = y; row < bottom; row++)
            {
                for(int column = x; column < right; column++)
                {
                    Pixels[row * Width + column].Alpha = alphaByte;
                }
            }
            return true;
        }
        /// <summary>
        /// Replaces each alpha a with 255 - a, so running it twice restores the original values.
        /// </summary>
        public void InvertAlpha()
        {
            if(Pixels == null || BitsPerPixel != 32)
            {
                Log2.Error("Invalid parameter");
                return;
            }
            for(int y = 0; y < Height; y++)
            {
                for(int x = 0; x < Width; x++)
                {
                    int index = y * Width + x;
                    Pixels[index].Alpha = (byte)(255 - Pixels[index].Alpha);
                }
            }
        }
        /// <summary>
        /// Always inverts the alpha, and a factor in [0, 1) also scales the inverted value,
        /// truncated. Alpha 55 at factor 0.5 becomes (255 - 55) * 0.5 = 100, while a factor of 1 or
        /// more, or a negative one, gives 200.
        /// </summary>
        public void ModulateAlpha(float factor)
        {
            if(Pixels == null || BitsPerPixel != 32)
            {
                Log2.ReportNotSetup(null);
                return;
            }
            bool scale = false;
            if(factor >= 0f && factor < 1f)
            {
                scale = true;
            }
            for(int y = 0; y < Height; y++)
            {
                for(int x = 0; x < Width; x++)
                {
                    int index = y * Width + x;
                    if(scale)
                    {
                        Pixels[index].Alpha = (byte)((float)(255 - Pixels[index].Alpha) * factor);
                    }
                    else
                    {
                        Pixels[index].Alpha = (byte)(255 - Pixels[index].Alpha);
                    }
                }
            }
        }
        /// <summary>
        /// Scales each alpha by factor, truncated, so alpha 255 at 0.5 becomes 127; a factor
        /// outside 0 to 1 returns with no change and no log message.
        /// </summary>
        public void MultiplyAlpha(float factor)
        {
            if(Pixels == null || BitsPerPixel != 32)
            {
                Log2.ReportNotSetup(null);
                return;
            }
            if(factor < 0f || factor > 1f)
            {
                return;
            }
            for(int y = 0; y < Height; y++)
            {
                for(int x = 0; x < Width; x++)
                {
                    int index = y * Width + x;
                    Pixels[index].Alpha = (byte)((float)(int)Pixels[index].Alpha * factor);
                }
            }
        }
        /// <summary>
        /// Halves source into this image with a 2 x 2 box filter. With create set the array is
        /// allocated at half the source size rounded down, so a 5 x 3 source gives 2 x 1 and its
        /// last column and row are unused; without it the source must be exactly twice this image's
        /// size.
        /// </summary>
        public bool Downsample(TgaImage source, bool create)
        {
            if(create)
            {
                if(source == null || source.Pixels == null || source.BitsPerPixel != 32 || source.Width < 2 || source.Height < 2)
                {
                    Log2.Error("Invalid parameters [1]");
                    return false;
                }
                if(!Create(source.Width / 2, source.Height / 2, source.BitsPerPixel))
                {
                    return false;
                }
            }
            else if(source == null || source.Pixels == null || Pixels == null || source.BitsPerPixel != 32 || BitsPerPixel != 32 || source.Width != Width * 2 || source.Height != Height * 2)
            {
                Log2.Error("Invalid parameters [2]");
                return false;
            }
            for(int y = 0; y < Height; y++)
            {
                int sourceRow = 2 * y;
                for(int x = 0; x < Width; x++)
                {
                    int topLeft = sourceRow * source.Width + x * 2;
                    int topRight = topLeft + 1;
                    int bottomLeft = (sourceRow + 1) * source.Width + x * 2;
                    int bottomRight = bottomLeft + 1;
                    // The two top pixels and the two bottom pixels are averaged first and those
                    // results averaged again; integer division truncates at both steps, so channel
                    // values 0, 1, 1, 1 give 0 rather than the exact mean 0.75.
                    Pixel top = Average(source.Pixels[topLeft], source.Pixels[topRight]);
                    Pixel bottom = Average(source.Pixels[bottomLeft], source.Pixels[bottomRight]);
                    Pixels[y * Width + x] = Average(top, bottom);
                }
            }
            return true;
        }
        /// <summary>
        /// Channel-wise mean of two pixels with integer division, so channel values 3 and 4 give 3.
        /// </summary>
        private static Pixel Average(in Pixel c1, in Pixel c2)
        {
            return new Pixel((byte)((c1.Red + c2.Red) / 2), (byte)((c1.Green + c2.Green) / 2), (byte)((c1.Blue + c2.Blue) / 2), (byte)((c1.Alpha + c2.Alpha) / 2));
        }
        /// <summary>
        /// Copies only alpha from src, which may have any size: each pixel here takes the alpha of
        /// the nearest src pixel. With a src width of 3 and a width here of 6, columns 0 to 5 read
        /// src columns 0, 0, 1, 1, 2, 2.
        /// </summary>
        public bool CopyAlpha(in TgaImage src)
        {
            if(src == null)
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }
            if(src.BitsPerPixel != 32 || src.Width <= 0 || src.Height <= 0 || src.PixelCount <= 0 || src.Pixels == null)
            {
                Log2.ReportNotSetup(null);
                return false;
            }
            if(BitsPerPixel != 32 || Width <= 0 || Height <= 0 || PixelCount <= 0 || Pixels == null)
            {
                Log2.ReportNotSetup(null);
                return false;
            }
            for(int y = 0; y < Height; y++)
            {
                for(int x = 0; x < Width; x++)
                {
                    int sourceX = (int)((float)x * (float)src.Width / Width);
                    int sourceY = (int)((float)y * (float)src.Height / Height);
                    if(sourceX >= src.Width)
                    {
                        sourceX = src.Width - 1;
                    }
                    if(sourceY >= src.Height)
                    {
                        sourceY = src.Height - 1;
                    }
                    ref Pixel target = ref Pixels[Width * y + x];
                    ref Pixel sample = ref src.Pixels[src.Width * sourceY + sourceX];
                    target.Alpha = sample.Alpha;
                }
            }
            return true;
        }
        /// <summary>
        /// Drops the array so the object can be created again and forces a full garbage collection;
        /// Width, Height, BitsPerPixel and PixelCount keep their old values.
        /// </summary>
        public void Release()
        {
            if(Pixels != null)
            {
                Pixels = null;
                System.GC.Collect();
            }
        }
        /// <summary>
        /// Follows the blue, green, red, alpha byte order of the BGRA texture formats so GetData
        /// can fill it directly.
        /// </summary>
        private struct RawPixel
        {
            public byte Blue;
            public byte Green;
            public byte Red;
            public byte Alpha;
        }
    }
}
