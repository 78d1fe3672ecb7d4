/*
 * Builds card images from eleven element images (indices 0 to 10) and writes each finished card to
 * the deck folder as a TGA file. LoadElement resolves an element's Title to an existing image file
 * through FindImageFile and copies its pixels into the element's Payload, with alpha handling that
 * depends on the file format, and records a Level value that DrawCard later reads to choose blend
 * modes. DrawCard layers elements, suit images and rank images into a fresh buffer under the
 * ActiveStyle settings, may downsample and smooth it, then saves it. Reset2 releases element
 * payloads and the suit and rank images, and SaveArchive deletes the deck folder's listed files
 * and then the folder.
 */
using System;

using Engine;

namespace CardsCore
{
    public partial class Cards
    {
        /// <summary>
        /// Probes for an image file by appending extensions to pFile in a fixed order (png, jpg,
        /// tga, bmp, gif), each tried in lowercase, capitalised and uppercase forms, and returns
        /// the first name FileExists accepts, with rExt set to its format. For example, if only
        /// "deck/ace.JPG" exists, the six png probes and the ".jpg" and ".Jpg" probes fail and
        /// "deck/ace.JPG" is returned with Jpg. The search stops at the first hit, so when "x.png"
        /// and "x.tga" both exist the png wins. A miss returns null with Unknown.
        /// </summary>
        private string FindImageFile(string pFile, bool pCheckExt, out Core.ManagedTexture.ImageFormat rExt)
        {
            // Null or empty input returns null and Unknown before any file probe is made.
            if (App.StringExtensions.IsNullOrEmpty(pFile))
            {
                rExt = Core.ManagedTexture.ImageFormat.Unknown;
                return null;
            }

            string rFile = pFile;

            // Order matters here: png is tried before every other format, so reordering these
            // blocks changes which file is chosen when several formats share a base name.
            rFile = pFile + ".png";
            if (Hud.DataFile.FileExists(rFile, false))
            {
                rExt = Core.ManagedTexture.ImageFormat.Png;
                return rFile;
            }
            rFile = pFile + ".Png";
            if (Hud.DataFile.FileExists(rFile, false))
            {
                rExt = Core.ManagedTexture.ImageFormat.Png;
                return rFile;
            }
            rFile = pFile + ".PNG";
            if (Hud.DataFile.FileExists(rFile, false))
            {
                rExt = Core.ManagedTexture.ImageFormat.Png;
                return rFile;
            }

            rFile = pFile + ".jpg";
            if (Hud.DataFile.FileExists(rFile, false))
            {
                rExt = Core.ManagedTexture.ImageFormat.Jpg;
                return rFile;
            }
            rFile = pFile + ".Jpg";
            if (Hud.DataFile.FileExists(rFile, false))
            {
                rExt = Core.ManagedTexture.ImageFormat.Jpg;
                return rFile;
            }
            rFile = pFile + ".JPG";
            if (Hud.DataFile.FileExists(rFile, false))
            {
                rExt = Core.ManagedTexture.ImageFormat.Jpg;
                return rFile;
            }

            rFile = pFile + ".tga";
            if (Hud.DataFile.FileExists(rFile, false))
            {
                rExt = Core.ManagedTexture.ImageFormat.Tga;
                return rFile;
            }
            rFile = pFile + ".Tga";
            if (Hud.DataFile.FileExists(rFile, false))
            {
                rExt = Core.ManagedTexture.ImageFormat.Tga;
                return rFile;
            }
            rFile = pFile + ".TGA";
            if (Hud.DataFile.FileExists(rFile, false))
            {
                rExt = Core.ManagedTexture.ImageFormat.Tga;
                return rFile;
            }

            rFile = pFile + ".bmp";
            if (Hud.DataFile.FileExists(rFile, false))
            {
                rExt = Core.ManagedTexture.ImageFormat.Bmp;
                return rFile;
            }
            rFile = pFile + ".Bmp";
            if (Hud.DataFile.FileExists(rFile, false))
            {
                rExt = Core.ManagedTexture.ImageFormat.Bmp;
                return rFile;
            }
            rFile = pFile + ".BMP";
            if (Hud.DataFile.FileExists(rFile, false))
            {
                rExt = Core.ManagedTexture.ImageFormat.Bmp;
                return rFile;
            }

            rFile = pFile + ".gif";
            if (Hud.DataFile.FileExists(rFile, false))
            {
                rExt = Core.ManagedTexture.ImageFormat.Gif;
                return rFile;
            }
            rFile = pFile + ".Gif";
            if (Hud.DataFile.FileExists(rFile, false))
            {
                rExt = Core.ManagedTexture.ImageFormat.Gif;
                return rFile;
            }
            rFile = pFile + ".GIF";
            if (Hud.DataFile.FileExists(rFile, false))
            {
                rExt = Core.ManagedTexture.ImageFormat.Gif;
                return rFile;
            }

            // pCheckExt only decides whether a miss is logged; both callers in this file pass
            // false and log their own messages with the element index.
            if (pCheckExt)
            {
                App.Log2.Error("No part filename found for: " + pFile);
            }

            // Reached only after all fifteen probes fail; null and Unknown are always returned
            // together, so a caller can test either one.
            rExt = Core.ManagedTexture.ImageFormat.Unknown;
            return null;
        }

        /// <summary>
        /// Loads element pIndex from the image named by its Title into its Payload. TGA files are
        /// loaded straight into the Payload; other formats are decoded into a temporary
        /// ManagedTexture and copied into a 32-bit Payload of the same size. Level ends as 1 for
        /// TGA, 2 for PNG and 0 otherwise; DrawCard switches to Additive or Blend modes when an
        /// element's Level is above 0. Returns false on a bad index, empty title, missing file or
        /// any load, create or copy failure.
        /// </summary>
        public bool LoadElement(int pIndex)
        {
            // Valid indices are 0 to 10; anything outside returns false without logging.
            if ((pIndex < 0) || (pIndex >= 11))
            {
                return false;
            }

            CardElement cardElement = Elements[pIndex];

            // An empty Title fails for every index, but index 9 fails silently while the others
            // log an error.
            if (App.StringExtensions.IsNullOrEmpty(cardElement.Title))
            {
                if (pIndex != 9)
                {
                    App.Log2.Error("Invalid filename in element " + pIndex.ToString());
                }
                return false;
            }
            Core.ManagedTexture.ImageFormat tPartType;
            string tFile = FindImageFile(cardElement.Title, false, out tPartType);
            if (tFile == null)
            {
                App.Log2.Error("Could not load element " + pIndex.ToString() + " <" + cardElement.Title + ">");
                return false;
            }
            else if (tPartType == Core.ManagedTexture.ImageFormat.Unknown)
            {
                App.Log2.Error("Unknown extension in file: " + cardElement.Title);
                return false;
            }

            // Level is reset before the format checks, so reloading an element with a different
            // file format does not keep the old value.
            cardElement.Level = 0;
            
            // TGA path: the file is loaded directly into the Payload, then for every index except
            // 0 its alpha is multiplied by ActiveStyle.Alpha when that is positive, else by 1. For
            // example, with Alpha 0.5 a pixel of alpha 200 in element 3 ends near 100, while
            // element 0 keeps 200.
            if (tPartType == Core.ManagedTexture.ImageFormat.Tga)
            {
                cardElement.Level = 1;
                if (!cardElement.Payload.LoadFile(tFile, true))
                {
                    return false;
                }
                float localAlphaScale = 1f;
                if (ActiveStyle.Alpha > 0f)
                {
                    localAlphaScale = ActiveStyle.Alpha;
                }
                if (pIndex > 0)
                {
                    cardElement.Payload.MultiplyAlpha(localAlphaScale);         
                }
                return true;
            }

            // Defaults for the non-TGA path: Inverted texture alpha and Replace copying. Element 0
            // switches to MaxChannel, PNG then overrides to RequireAlpha for any index because its
            // check comes after, and GIF copies with InvertAlpha.
            Core.ManagedTexture.TextureAlphaMode tTexManType = Core.ManagedTexture.TextureAlphaMode.Inverted;
            Core.TgaImage.BlendMode tAlphaType = Core.TgaImage.BlendMode.Replace;
            if (pIndex == 0)
            {
                tTexManType = Core.ManagedTexture.TextureAlphaMode.MaxChannel;
            }
            if (tPartType == Core.ManagedTexture.ImageFormat.Png)
            {
                cardElement.Level = 2;

                tTexManType = Core.ManagedTexture.TextureAlphaMode.RequireAlpha;
            }
            if (tPartType == Core.ManagedTexture.ImageFormat.Gif)
            {
                cardElement.Level = 0;
                tAlphaType = Core.TgaImage.BlendMode.InvertAlpha;
            }

            // Temporary texture used only to decode the file; its pixels are copied into the
            // Payload and the texture is released after the copy or when creating or filling the
            // Payload fails.
            Core.ManagedTexture tPart = new Core.ManagedTexture(Clock, null, false);

            bool tOk;
            // GIF files are loaded with false and Auto, ignoring the alpha mode chosen above;
            // other formats use true with tTexManType.
            if (tPartType == Core.ManagedTexture.ImageFormat.Gif)
            {
                tOk = tPart.LoadImage(tFile, false, Core.ManagedTexture.TextureAlphaMode.Auto);
            }
            else
            {
                tOk = tPart.LoadImage(tFile, true, tTexManType);
            }
            if (!tOk || (!tPart.HasTexture()))
            {
                App.Log2.Error("Could not load element texture <" + tFile + ">");
                return false;
            }

            // The Payload is sized from the decoded texture, so the element image keeps its source
            // dimensions at 32 bits per pixel.
            if (!cardElement.Payload.Create(tPart.GetWidth(), tPart.GetHeight(), 32))
            {
                tPart.ReleaseTexture();
                App.Log2.Error("Could not create tga data <" + tFile + ">");
                return false;
            }

            // Copies the whole texture into the Payload at the origin using tAlphaType, Replace
            // for most formats and InvertAlpha for GIF.
            if (!cardElement.Payload.BlendTexture(0, 0, tPart.GetWidth(), tPart.GetHeight(), tPart, 0, 0,
                cardElement.Payload.Width, cardElement.Payload.Height, false, false, tAlphaType, 0.0f))
            {
                tPart.ReleaseTexture();
                App.Log2.Error("Could not fill tga data <" + tFile + ">");
                return false;
            }

            // The texture is no longer needed once its pixels live in the Payload.
            tPart.ReleaseTexture();

            // Only JPG and BMP can reach this step with this result, since TGA returned earlier
            // and PNG and GIF are excluded; their alpha is inverted for every index except 0.
            if ((pIndex > 0)
                && (tPartType != Core.ManagedTexture.ImageFormat.Png)
                && (tPartType != Core.ManagedTexture.ImageFormat.Gif))
            {
                cardElement.Payload.InvertAlpha();
            }
                    
            return true;
        }

        /// <summary>
        /// Returns the directory part of element 5's Title through Path.GetDirectoryName, so a
        /// Title of a file inside the "decks/red" folder yields that folder; an empty Title is
        /// logged and gives null.
        /// </summary>
        public string GetElementDirectory()
        {
            CardElement tElem = Elements[5];
            if (App.StringExtensions.IsNullOrEmpty(tElem.Title))
            {
                App.Log2.Error("No filename.");
                return null;
            }

            return System.IO.Path.GetDirectoryName(tElem.Title);
        }

        /// <summary>
        /// Resolves element pIndex's Title to an existing image path. Exactly one of two modes must
        /// be requested: pForDir true with pTex null returns the resolved path without loading
        /// anything, and pForDir false with a non-null pTex also loads the file into pTex and
        /// returns the path only if loading succeeds. Any other pairing logs a parameters error and
        /// returns null.
        /// </summary>
        public string GetElementPath(int pIndex, Core.ManagedTexture pTex, bool pForDir)
        {
            // Same 0 to 10 range as LoadElement, but here an out-of-range index is logged.
            if ((pIndex < 0) || (pIndex >= 11))
            {
                App.Log2.Error("Invalid element num " + pIndex.ToString());
                return null;
            }

            CardElement cardElement = Elements[pIndex];
            if (App.StringExtensions.IsNullOrEmpty(cardElement.Title))
            {
                // For elements 5, 6 and 7 an empty Title is not an error and yields an empty
                // string, which stays distinguishable from the null error result.
                if ((pIndex == 5)
                    || (pIndex == 6)
                    || (pIndex == 7))
                {
                    // Returns "" not null.
                    return "";
                }

                App.Log2.Error("Invalid filename in element " + pIndex.ToString());
                return null;
            }

            if ((!pForDir) && (pTex == null))
            {
                App.Log2.Error("Parameters Error");
                return null;
            }
            if ((pForDir) && (pTex != null))
            {
                App.Log2.Error("Parameters Error");
                return null;
            }

            Core.ManagedTexture.ImageFormat tExt;
            string tPartFileName = FindImageFile(cardElement.Title, false, out tExt);
            if (tPartFileName == null)
            {
                App.Log2.Error("Could not load element " + pIndex.ToString() + " <" + cardElement.Title + ">");
                return null;
            }

            // Directory mode stops after the file lookup, so no texture is touched.
            if (pForDir)
            {
                return tPartFileName;
            }

            bool tOk;
            // PNG and TGA are loaded with true and RequireAlpha; JPG, BMP and GIF use false and
            // Auto.
            if ((tExt == Core.ManagedTexture.ImageFormat.Png) || (tExt == Core.ManagedTexture.ImageFormat.Tga))
            { 
                tOk = pTex.LoadImage(tPartFileName, true, Core.ManagedTexture.TextureAlphaMode.RequireAlpha);
            }
            else
            {
                tOk = pTex.LoadImage(tPartFileName, false, Core.ManagedTexture.TextureAlphaMode.Auto);
            }

            // A failed load returns null without a log entry, unlike the lookup failure above.
            if (!tOk)
            {
                return null;
            }

            return tPartFileName;
        }
        
        /// <summary>
        /// Composes one card into a StackSize by Height 32-bit buffer and saves it as a TGA. A
        /// positive pRankIndex draws a face card for suit 0 to 3 and rank 1 to King2; 0 draws the
        /// back from elements 8 and 9; -1 draws the band from element 10. Face cards get, in order,
        /// the background elements 0 and 1, large centre suit images, a frame image, pips, glow
        /// corner suits and rank index marks, each gated by ActiveStyle. Returns true only when the
        /// save succeeds.
        /// </summary>
        public bool DrawCard(int pSuitIndex, int pRankIndex)
        {
            Core.TgaImage rBuffer = new Core.TgaImage();
            Core.TgaImage tHighCorner = new Core.TgaImage();
            Core.TgaImage tLowCorner = new Core.TgaImage();

            int tLocalIndex;
            CardElement tCardElement = null;

            // Margins are 3% of StackSize horizontally and 1% of Height vertically; the halves
            // re-centre positions inside them. For StackSize 200 and Height 300: tEdgeH 6, tEdgeV
            // 3, tEdgeH1 3, tEdgeV1 1.5, tLocalWidth 188 and tLocalHeight 294.
            float tEdgeH = StackSize * 0.03f;
            float tEdgeV = Height * 0.01f;
            float tEdgeH1 = 0.5f * tEdgeH;
            float tEdgeV1 = 0.5f * tEdgeV;
            float tLocalWidth = StackSize - tEdgeH * 2;
            float tLocalHeight = Height - tEdgeV * 2;

            // Alpha applied to suit pips and index marks: ActiveStyle.Alpha when positive,
            // otherwise full opacity.
            float tLocalAlphaScale = 1f;
            if (ActiveStyle.Alpha > 0f)
            {
                tLocalAlphaScale = ActiveStyle.Alpha;
            }

            // Only face ranks are range-checked here; 0 and -1 pass, and any other negative rank
            // is rejected further down after the background layers have been drawn.
            if (pRankIndex > 0)
            {
                if ((pSuitIndex < 0) || (pSuitIndex >= 4) || (pRankIndex < 1) || (pRankIndex > King2))
                {
                    App.Log2.Error("Invalid suit or rank: " + pSuitIndex.ToString() + ", " + pRankIndex.ToString());
                    return false;
                }
            }

            // Court ranks size their frame from Bounds.W and Bounds.H, so non-positive values are
            // refused before any drawing.
            if (pRankIndex >= 11)
            {
                if ((ActiveStyle.Bounds.W <= 0f)
                    || (ActiveStyle.Bounds.H <= 0f))
                {
                    App.Log2.Error("Problem with mcgSettings");
                    return false;
                }
            }

            // reservedSpace becomes a pixel extent whose half pushes the frame and pips down to
            // clear the corner marks. tLowRankRequires is set for BorderIndex 2, or BorderIndex 3
            // on ranks 11 and up. Space is reserved when GlowLayer is at most 1 and either
            // BorderIndex is 0 or tLowRankRequires holds.
            int reservedSpace = 0;
            bool tLowRankRequires = false;
            if ((ActiveStyle.BorderIndex == 2)
                || ((ActiveStyle.BorderIndex == 3) && (pRankIndex >= 11)))
            {
                tLowRankRequires = true;
            }
            if ((ActiveStyle.GlowLayer <= 1)
                && ((ActiveStyle.BorderIndex == 0) || (tLowRankRequires)))
            {
                reservedSpace = 1;
            }
            
            // Removes the case with neither glow nor border drawn, so space is reserved only for
            // GlowLayer 1 with BorderIndex 0, or GlowLayer 0 or 1 with tLowRankRequires.
            if ((reservedSpace != 0) && (ActiveStyle.GlowLayer == 0) && (ActiveStyle.BorderIndex == 0))
            {
                reservedSpace = 0;
            }

            if (reservedSpace != 0)
            {
                int tMaxHighSpaceTop = 0;
                int tMaxLowSpaceH = 0;
                // Extent of the top index mark. With tLocalHeight 294 and Inset.H 1, tLocalHigherH
                // is 10584/256 = 41; if V2 plus Inset.Y is 0.1 and Height is 300, tLocalY is
                // int(30 - 20) - 20 = -10 and the extent is 41 - 10 = 31.
                if (ActiveStyle.BorderIndex > 0)
                {
                    int tLocalHigherH = (int)((36 * ActiveStyle.Inset.H * tLocalHeight) / 256);
                    int tLocalY = (int)(((BottomIndexLayout.Coords[0].V2 + ActiveStyle.Inset.Y) * Height) - (tLocalHigherH / 2)) - (tLocalHigherH / 2);
                    tMaxHighSpaceTop = tLocalHigherH + tLocalY;
                }
                // Extent of the glow corner suit: 36/256 of tLocalHeight scaled by
                // ExtentDimension.H, positioned from the first FullFrame coordinate plus
                // ExtentDimension.Y.
                if (ActiveStyle.GlowLayer > 0)
                {
                    int tLocalSmallH = (int)((36 * tLocalHeight) / 256);
                    tLocalSmallH = (int)(tLocalSmallH * ActiveStyle.ExtentDimension.H);
                    int tLocalY = (int)(((FullFrame.Coords[0].V2 + ActiveStyle.ExtentDimension.Y) * Height) - (tLocalSmallH / 2)) - (tLocalSmallH) + (tLocalSmallH);
                    tMaxLowSpaceH = tLocalY;
                }
                
                // The larger of the two extents is kept, so a single shift clears whichever mark
                // reaches lower.
                if (tMaxHighSpaceTop > tMaxLowSpaceH)
                {
                    reservedSpace = tMaxHighSpaceTop;
                }
                else
                {
                    reservedSpace = tMaxLowSpaceH;
                }
            }

            // The buffer starts white with zero alpha, so areas no layer covers stay transparent
            // in the saved file.
            bool tOk = rBuffer.CreateFilled(StackSize, Height, 32, new Engine.ColourRGBA(1f, 1f, 1f, 0f));
            // Background layers run for every rank except the band: element 0 is copied over the
            // whole card in Replace mode and element 1 is then laid over it with KeepAlpha. If the
            // first copy fails, the second is skipped and the card fails.
            if ((tOk) && (pRankIndex != -1))
            {
                tLocalIndex = 0;
                tCardElement = Elements[tLocalIndex];
                if ((tCardElement.IsLocked)
                    && (tCardElement.Payload.Pixels != null))
                {
                    tOk = rBuffer.BlendTga(0, 0, tCardElement.Ordinal, tCardElement.Rank3, tCardElement.Payload, 0, 0, StackSize, Height, false, false, Core.TgaImage.BlendMode.Replace, true, 1f, false);
                }

                tLocalIndex = 1;
                tCardElement = Elements[tLocalIndex];
                if ((tOk)
                    && (tCardElement.IsLocked)
                    && (tCardElement.Payload.Pixels != null))
                {
                    tOk = rBuffer.BlendTga(0, 0, tCardElement.Ordinal, tCardElement.Rank3, tCardElement.Payload, 0, 0, StackSize, Height, false, false, Core.TgaImage.BlendMode.KeepAlpha, false, 1f, false);
                }
            }

            if (tOk)
            {
                if (pRankIndex > 0)
                {
                    // Large centre suit images for court ranks, only when FaceIndex is 1, 2 or 4
                    // and both element 2 and the suit image have pixels.
                    if ((pRankIndex >= 11) && (pRankIndex <= King2))
                    {
                        if ((ActiveStyle.FaceIndex == 1) || (ActiveStyle.FaceIndex == 2) || (ActiveStyle.FaceIndex == 4))
                        {
                            tLocalIndex = 2;
                            tCardElement = Elements[tLocalIndex];
                            if ((tCardElement.IsLocked)
                                && (tCardElement.Payload.Pixels != null) && (SuitImages[pSuitIndex].Pixels != null))
                            {
                                // Two mirrored copies are drawn at the first two CenterFrame
                                // coordinates, or only the first when GlowLayer is 1.
                                int tLocalDoLoop = 2;
                                if (ActiveStyle.GlowLayer == 1)
                                {
                                    tLocalDoLoop = 1;
                                }

                                for (int bb = 0; bb < tLocalDoLoop; bb++)
                                {
                                    // do two images up and down
                                    CardTexCoord tLocalCardCentre = CenterFrame.Coords[bb];
                                    // Sizes are 48/256 of tLocalWidth and 42/256 of tLocalHeight,
                                    // scaled by HeightDimension; with 188 by 294 and scale 1 that
                                    // is 35 by 48 pixels.
                                    int tLocalFaceWidth = (int)((48 * tLocalWidth * ActiveStyle.HeightDimension.W) / 256);
                                    int tLocalFaceHeight = (int)((42 * tLocalHeight * ActiveStyle.HeightDimension.H) / 256);
                                    // tWantedX takes the coordinate's V2 and drives the vertical
                                    // position, while tWantedY takes U2 and drives the horizontal
                                    // one; the first copy moves by half of HeightDimension's
                                    // offsets and the second by the opposite half.
                                    float tWantedX = tLocalCardCentre.V2;
                                    if (bb == 0)
                                    {
                                        tWantedX = (tWantedX) + (ActiveStyle.HeightDimension.Y * 0.5f);
                                    }
                                    else
                                    {
                                        tWantedX = (tWantedX) - (ActiveStyle.HeightDimension.Y * 0.5f);
                                    }
                                    float tWantedY = tLocalCardCentre.U2;
                                    if (bb == 0)
                                    {
                                        tWantedY = (tWantedY) + (ActiveStyle.HeightDimension.X * 0.5f);
                                    }
                                    else
                                    {
                                        tWantedY = (tWantedY) - (ActiveStyle.HeightDimension.X * 0.5f);
                                    }
                                    // Fraction of the card minus its margin, centred on the image,
                                    // plus the half margin. With U2 0.5, StackSize 200, tEdgeH 6
                                    // and width 35: int(97 - 17 + 3) = 83.
                                    int ttx = (int)((tWantedY * (StackSize - tEdgeH)) - (tLocalFaceWidth / 2) + tEdgeH1);
                                    int tty = (int)((tWantedX * (Height - tEdgeV)) - (tLocalFaceHeight / 2) + tEdgeV1);
                                    // Right and bottom overflow is fixed first and left and top
                                    // last, so an image larger than the buffer ends at 0.
                                    if ((ttx + tLocalFaceWidth) > rBuffer.Width)
                                    {
                                        ttx = rBuffer.Width - tLocalFaceWidth;
                                    }
                                    if ((tty + tLocalFaceHeight) > rBuffer.Height)
                                    {
                                        tty = rBuffer.Height - tLocalFaceHeight;
                                    }
                                    if (ttx < 0)
                                    {
                                        ttx = 0;
                                    }
                                    if (tty < 0)
                                    {
                                        tty = 0;
                                    }
                                    // Mode from ActiveStyle.Count: 0 gives ThresholdHigh, 1
                                    // ThresholdLow, anything else KeepAlpha; a TGA or PNG element
                                    // (Level above 0) overrides it with Additive.
                                    Core.TgaImage.BlendMode tSliceMode = Core.TgaImage.BlendMode.KeepAlpha;
                                    if (ActiveStyle.Count == 0)
                                    {
                                        tSliceMode = Core.TgaImage.BlendMode.ThresholdHigh;
                                    }
                                    if (ActiveStyle.Count == 1)
                                    {
                                        tSliceMode = Core.TgaImage.BlendMode.ThresholdLow;
                                    }
                                    if (tCardElement.Level > 0)
                                    {
                                        tSliceMode = Core.TgaImage.BlendMode.Additive;
                                    }
                                    // With FaceIndex 4, coordinates flagged IsPositive are
                                    // skipped, leaving one copy. The flag also sets both flip
                                    // arguments, the source offset comes from PlayerTricks and
                                    // PlayerPoints for the suit, and the destination box is ttx,
                                    // tty at the computed size.
                                    if ((!tLocalCardCentre.IsPositive) || (ActiveStyle.FaceIndex != 4))
                                    {
                                        rBuffer.BlendTga(PlayerTricks[pSuitIndex], PlayerPoints[pSuitIndex], tCardElement.Ordinal, tCardElement.Rank3, SuitImages[pSuitIndex], ttx, tty, tLocalFaceWidth, tLocalFaceHeight, tLocalCardCentre.IsPositive, tLocalCardCentre.IsPositive, tSliceMode, false, tLocalAlphaScale, false);
                                    }
                                }
                            }
                        }
                    }

                    // Frame image for ranks 11, MinDirLength, King2 and 1, taken from elements 7,
                    // 6, 5 and 4 respectively; the comparisons are checked in that order.
                    if ((pRankIndex == 11)
                        || (pRankIndex == MinDirLength)
                        || (pRankIndex == King2)
                        || (pRankIndex == 1))
                    {
                        int tSide;
                        if (pRankIndex == 11)
                        {
                            tSide = 7;
                        }
                        else
                        if (pRankIndex == MinDirLength)
                        {
                            tSide = 6;
                        }
                        else
                        if (pRankIndex == King2)
                        {
                            tSide = 5;
                        }
                        else
                        {
                            tSide = 4;
                        }
                       

                        tCardElement = Elements[tSide];
                        if ((tCardElement.IsLocked)
                            && (tCardElement.Payload.Pixels != null))
                        {
                            int tDestWidth, tDestHeight, tFrameWidth, tFrameHeight;
                            bool tDoDraw = true;
                            // Both frame sides are derived from tLocalHeight, so Bounds.W and
                            // Bounds.H set the aspect directly; with tLocalHeight 294 and Bounds.W
                            // 0.6 the width is Round(176.4) = 176, then capped to the card size.
                            tFrameWidth = App.MathUtil.Round(tLocalHeight * ActiveStyle.Bounds.W);
                            tFrameHeight = App.MathUtil.Round(tLocalHeight * ActiveStyle.Bounds.H);
                            if (tFrameWidth > StackSize)
                            {
                                tFrameWidth = StackSize;
                            }
                            if (tFrameHeight > Height)
                            {
                                tFrameHeight = Height;
                            }
                            sbyte tLocalFrameType = ActiveStyle.Layer;

                            int tLocalExtraImageWidth = 0;
                            int tLocalExtraImageHeight = 0;
                            // Rank 1 frames depend on Flags: 0 skips the frame, 1 uses the
                            // element's full size but draws only for suit 1, and any other
                            // positive value uses half the size. Any positive Flags also forces
                            // frame type 0. Other ranks always use the full size.
                            if (pRankIndex == 1)
                            {
                                if (ActiveStyle.Flags > 0)
                                {
                                    if (ActiveStyle.Flags == 1)
                                    {
                                        tLocalExtraImageWidth = tCardElement.Ordinal;
                                        tLocalExtraImageHeight = tCardElement.Rank3;
                                        if (pSuitIndex != 1)
                                        {
                                            tDoDraw = false;
                                        }
                                    }
                                    else
                                    {
                                        tLocalExtraImageWidth = tCardElement.Ordinal / 2;
                                        tLocalExtraImageHeight = tCardElement.Rank3 / 2;
                                    }

                                    tLocalFrameType = 0;
                                }
                                else
                                {
                                    tDoDraw = false;
                                }
                            }
                            else
                            {
                                tLocalExtraImageWidth = tCardElement.Ordinal;
                                tLocalExtraImageHeight = tCardElement.Rank3;
                            }

                            // Offsets for the first two BlendTga arguments form a 2 by 2 grid over
                            // the element: suit 0 at (0, 0), suit 1 at (w, 0), suit 2 at (w, h)
                            // and suit 3 at (0, h).
                            if ((pSuitIndex == 0) || (pSuitIndex == 3))
                            {
                                tDestWidth = 0;
                            }
                            else
                            {
                                tDestWidth = tLocalExtraImageWidth;
                            }
                            if ((pSuitIndex == 0) || (pSuitIndex == 1))
                            {
                                tDestHeight = 0;
                            }
                            else
                            {
                                tDestHeight = tLocalExtraImageHeight;
                            }

                            // The drawn rank 1 case for Flags 1 resets to offset (0, 0) and fixes
                            // the frame height at 150/256 of tLocalHeight; with 294 that is
                            // 44100/256 = 172.
                            if ((pRankIndex == 1) && (ActiveStyle.Flags == 1) && (pSuitIndex == 1))
                            {
                                tDestWidth = 0;
                                tDestHeight = 0;
                                tFrameHeight = (int)((150 * tLocalHeight) / 256);
                            }

                            // Uses ActiveStyle.Index rather than Count for the threshold choice,
                            // and a TGA or PNG element switches to Blend here instead of Additive.
                            Core.TgaImage.BlendMode tSliceMode = Core.TgaImage.BlendMode.KeepAlpha;
                            if (ActiveStyle.Index == 0)
                            {
                                tSliceMode = Core.TgaImage.BlendMode.ThresholdHigh;
                            }
                            else
                            {
                                if (ActiveStyle.Index == 1)
                                {
                                    tSliceMode = Core.TgaImage.BlendMode.ThresholdLow;
                                }
                            }

                            if (tCardElement.Level > 0)
                            {
                                tSliceMode = Core.TgaImage.BlendMode.Blend;
                            }

                            if (tDoDraw)
                            {
                                // The frame is centred horizontally, shifted by half of Bounds.X
                                // times StackSize, and clamped. With StackSize 200, frame 176 and
                                // Bounds.X 0.1: offset Round(10) = 10, tDestX 12 + 10 = 22, and 22
                                // + 176 stays within 200.
                                int tLocalFrameOffsetX = App.MathUtil.Round(StackSize * ActiveStyle.Bounds.X * 0.5f);
                                int tLocalFrameOffsetY = App.MathUtil.Round(Height * ActiveStyle.Bounds.Y * 0.5f);
                                int tDestX = ((StackSize - tFrameWidth) / 2) + tLocalFrameOffsetX;
                                if (tDestX < 0)
                                {
                                    tDestX = 0;
                                }
                                if ((tDestX + tFrameWidth) > StackSize)
                                {
                                    tDestX = StackSize - tFrameWidth;
                                }
                                // A Rotation strictly between 0 and 1 fades the frame further;
                                // other values leave the style alpha unchanged.
                                float tLocalTempAlphaScale = tLocalAlphaScale;
                                if ((ActiveStyle.Rotation > 0) && (ActiveStyle.Rotation < 1))
                                {
                                    tLocalTempAlphaScale *= ActiveStyle.Rotation;
                                }

                                // Frame type 1 draws two stacked halves each tFrameHeight/2 tall;
                                // the lower one sets both flip flags and uses the element's full
                                // Ordinal and Rank3, mirroring the frame about the card centre.
                                if (tLocalFrameType == 1)
                                {
                                    if (tFrameHeight > rBuffer.Height)
                                    {
                                        tFrameHeight = rBuffer.Height;
                                    }
                                    // Vertical centre plus half the reserved space plus the
                                    // Bounds.Y offset, then clamped to the buffer, bottom first
                                    // and top last.
                                    int tDestYTop = (reservedSpace / 2) + (Height / 2) - (tFrameHeight / 2) + tLocalFrameOffsetY;
                                    if ((tDestYTop + tFrameHeight) > rBuffer.Height)
                                    {
                                        tDestYTop = rBuffer.Height - tFrameHeight;
                                    }
                                    if (tDestYTop < 0)
                                    {
                                        tDestYTop = 0;
                                    }
                                    rBuffer.BlendTga(tDestWidth, tDestHeight, tLocalExtraImageWidth, tLocalExtraImageHeight, tCardElement.Payload, tDestX, tDestYTop, tFrameWidth, tFrameHeight / 2, false, false, tSliceMode, false, tLocalTempAlphaScale, false);
                                    // The lower half starts directly below the upper one.
                                    tDestYTop += tFrameHeight / 2;
                                    rBuffer.BlendTga(tDestWidth, tDestHeight, tCardElement.Ordinal, tCardElement.Rank3, tCardElement.Payload, tDestX, tDestYTop, tFrameWidth, tFrameHeight / 2, true, true, tSliceMode, false, tLocalTempAlphaScale, false);
                                }
                                else
                                {
                                    // Other frame types centre first, clamp, then add the Bounds.Y
                                    // offset and clamp again against Height.
                                    int tDestYTop = (reservedSpace / 2) + ((Height - tFrameHeight) / 2);
                                    if ((tDestYTop + tFrameHeight) > rBuffer.Height)
                                    {
                                        tDestYTop = rBuffer.Height - tFrameHeight;
                                    }
                                    if (tDestYTop < 0)
                                    {
                                        tDestYTop = 0;
                                    }
                                    int tTempYA = (tDestYTop + tLocalFrameOffsetY);
                                    if (tTempYA < 0)
                                    {
                                        tTempYA = 0;
                                    }
                                    if ((tTempYA + tFrameHeight) > Height)
                                    {
                                        tTempYA = Height - tFrameHeight;
                                    }
                                    // Type 0 uses the full source height; any other type besides 1
                                    // passes half of it.
                                    if (tLocalFrameType == 0)
                                    {
                                        rBuffer.BlendTga(tDestWidth, tDestHeight, tLocalExtraImageWidth, tLocalExtraImageHeight, tCardElement.Payload, tDestX, tTempYA, tFrameWidth, tFrameHeight, false, false, tSliceMode, false, tLocalTempAlphaScale, false);
                                    }
                                    else
                                    {
                                        rBuffer.BlendTga(tDestWidth, tDestHeight, tLocalExtraImageWidth, tLocalExtraImageHeight / 2, tCardElement.Payload, tDestX, tTempYA, tFrameWidth, tFrameHeight, false, false, tSliceMode, false, tLocalTempAlphaScale, false);
                                    }
                                }
                            }
                        }
                    }

                    // Suit pips and glow corners both use element 2 with the suit's image, and
                    // they are skipped entirely when either has no pixels.
                    tLocalIndex = 2;
                    tCardElement = Elements[tLocalIndex];
                    if ((tCardElement.IsLocked)
                        && (tCardElement.Payload.Pixels != null) && (SuitImages[pSuitIndex].Pixels != null))
                    {
                        // A positive BackStyle picks a per-rank pip layout; PipLayoutDefault is
                        // used when none of the named styles match, and a BackStyle of 0 or below
                        // draws no pips but still allows the glow corners below.
                        if (ActiveStyle.BackStyle > 0)
                        {
                            CardTexCoordSet tFaceRefs = PipLayoutDefault[pRankIndex];

                            if (ActiveStyle.BackStyle == DeckStyle.Classic)
                            {
                                tFaceRefs = PipLayoutAlt1[pRankIndex];
                            }
                            else
                            if (ActiveStyle.BackStyle == DeckStyle.Alternate)
                            {
                                tFaceRefs = BaseLayouts[pRankIndex];
                            }
                            else
                            if (ActiveStyle.BackStyle == DeckStyle.Modern)
                            {
                                tFaceRefs = PipLayoutAlt3[pRankIndex];
                            }
                            else
                            if (ActiveStyle.BackStyle == DeckStyle.Plain)
                            {
                                tFaceRefs = PipLayoutAlt4[pRankIndex];
                            }
                            else
                            if (ActiveStyle.BackStyle == DeckStyle.Custom)
                            {
                                tFaceRefs = CourtLayouts[pRankIndex];
                            }

                            // One pip per coordinate in the chosen layout. The base size is 56/256
                            // of tLocalWidth by 44/256 of tLocalHeight, scaled by CardSize, or for
                            // rank 1 with positive Bounds2.W by Bounds2 times Bounds.H, which also
                            // disables the FaceBounds mapping.
                            for (tLocalIndex = 0; tLocalIndex < tFaceRefs.Coords.Length; tLocalIndex++)
                            {
                                int tFaceRefIndex = tLocalIndex;
                                CardTexCoord tFaceRef = tFaceRefs.Coords[tFaceRefIndex];
                                int tLocalFaceWidth = (int)((56 * tLocalWidth) / 256);
                                int tLocalFaceHeight = (int)((44 * tLocalHeight) / 256);
                                Engine.Size tTempSize;

                                bool tOkToDrawR = true;
                                float tTempExtraRy = 0f;

                                bool tTempMainFill = false;
                                if ((pRankIndex == 1) && (ActiveStyle.Bounds2.W > 0f))
                                {
                                    tTempSize = ActiveStyle.Bounds2;
                                    tTempSize.W = (tTempSize.W) * ActiveStyle.Bounds.H;
                                    tTempSize.H = (tTempSize.H) * ActiveStyle.Bounds.H;

                                    tTempMainFill = false;
                                }
                                else
                                {
                                    tTempSize = ActiveStyle.CardSize;

                                    tTempMainFill = true;
                                }

                                tLocalFaceWidth = (int)(tLocalFaceWidth * tTempSize.W);
                                tLocalFaceHeight = (int)(tLocalFaceHeight * tTempSize.H);

                                // Rank 1 enlarges its pip by 5/2 for suit 1 unless Priority is 2,
                                // else by 3/2, except for the Custom style without Bounds2. It is
                                // then capped to tLocalHeight times Bounds.H keeping the ratio: 41
                                // by 50 becomes 102 by 125, and with Bounds.H 0.4 the cap 117.6
                                // scales it to 95 by 117.
                                if (pRankIndex == 1)
                                {
                                    if ((ActiveStyle.BackStyle != DeckStyle.Custom)
                                        || (ActiveStyle.Bounds2.W > 0f))
                                    {
                                        if ((pSuitIndex == 1) && (ActiveStyle.Priority != 2))
                                        {
                                            tLocalFaceWidth = (tLocalFaceWidth * 5) / 2;
                                            tLocalFaceHeight = (tLocalFaceHeight * 5) / 2;
                                        }
                                        else
                                        {
                                            tLocalFaceWidth = (tLocalFaceWidth * 3) / 2;
                                            tLocalFaceHeight = (tLocalFaceHeight * 3) / 2;
                                        }
                                    }

                                    if (ActiveStyle.Bounds.H > 0)
                                    {
                                        if (tLocalFaceHeight > ((tLocalHeight) * (ActiveStyle.Bounds.H)))
                                        {
                                            float tScale = (tLocalHeight * (ActiveStyle.Bounds.H)) / tLocalFaceHeight;
                                            tLocalFaceWidth = (int)(tLocalFaceWidth * tScale);
                                            tLocalFaceHeight = (int)(tLocalFaceHeight * tScale);
                                        }
                                    }

                                    // With Priority 0, rank 1 draws nothing for suit 1 or when
                                    // Flags is 4.
                                    if (ActiveStyle.Priority == 0)
                                    {
                                        if (pSuitIndex == 1)
                                        {
                                            tOkToDrawR = false;
                                        }
                                        else
                                        if (ActiveStyle.Flags == 4)
                                        {
                                            tOkToDrawR = false;
                                        }
                                    }

                                    // Extra vertical shift for rank 1: the suit's value from
                                    // GetSuitValue times tLocalHeight times Bounds.H, plus half of
                                    // Bounds.Y times tLocalHeight.
                                    tTempExtraRy = ActiveStyle.GetSuitValue((Suit)pSuitIndex);
                                    if (tTempExtraRy != 0f)
                                    {
                                        tTempExtraRy = (tTempExtraRy * tLocalHeight) * (ActiveStyle.Bounds.H);
                                    }

                                    tTempExtraRy += (tLocalHeight * (ActiveStyle.Bounds.Y)) * 0.5f;
                                }

                                if (tOkToDrawR)
                                {
                                    
                                    // Same anchor formula as the centre images, with U2 horizontal
                                    // and V2 vertical.
                                    int ttx = (int)((tFaceRef.U2 * (StackSize - tEdgeH)) - (tLocalFaceWidth / 2) + tEdgeH1);
                                    int tty = (int)((tFaceRef.V2 * (Height - tEdgeV)) - (tLocalFaceHeight / 2) + tEdgeV1);

                                    // FaceBounds squeezes positions toward the centre and shifts
                                    // them. With ttx 80, W 0.8, buffer 200 and pip 41: 80 becomes
                                    // 64, then adds int(159 × 0.2 × 0.5) = 15 for 79, then adds
                                    // 159 times X.
                                    if (tTempMainFill) 
                                    {
                                        ttx = (int)((ttx) * (ActiveStyle.FaceBounds.W));
                                        ttx = ttx + (int)(((rBuffer.Width) - (tLocalFaceWidth)) * (1f - (ActiveStyle.FaceBounds.W)) * 0.5f);
                                        ttx = ttx + (int)(((rBuffer.Width) - (tLocalFaceWidth)) * (ActiveStyle.FaceBounds.X));

                                        tty = (int)((tty) * (ActiveStyle.FaceBounds.H));
                                        tty = tty + (int)(((rBuffer.Height) - (tLocalFaceHeight)) * (1f - (ActiveStyle.FaceBounds.H)) * 0.5f);
                                        tty = tty + (int)(((rBuffer.Width) - (tLocalFaceWidth)) * (ActiveStyle.FaceBounds.Y)); //uses same as X
                                    }

                                    // Half of the reserved extent pushes every pip down, the same
                                    // shift the frame receives.
                                    if (reservedSpace != 0)
                                    {
                                        tty = tty + (reservedSpace / 2);
                                    }

                                    if (tTempExtraRy != 0f)
                                    {
                                        tty = tty + (int)tTempExtraRy;
                                    }

                                    // Size is capped before positions are clamped, so the clamps
                                    // below always leave a box inside the buffer.
                                    if (tLocalFaceWidth > rBuffer.Width)
                                    {
                                        tLocalFaceWidth = rBuffer.Width;
                                    }
                                    if (tLocalFaceHeight > rBuffer.Height)
                                    {
                                        tLocalFaceHeight = rBuffer.Height;
                                    }
                                    if ((ttx + tLocalFaceWidth) > rBuffer.Width)
                                    {
                                        ttx = rBuffer.Width - tLocalFaceWidth;
                                    }
                                    if ((tty + tLocalFaceHeight) > rBuffer.Height)
                                    {
                                        tty = rBuffer.Height - tLocalFaceHeight;
                                    }
                                    if (ttx < 0)
                                    {
                                        ttx = 0;
                                    }
                                    if (tty < 0)
                                    {
                                        tty = 0;
                                    }
                                    
                                    // Same mode rule as the centre images: Count for thresholds,
                                    // Additive for TGA or PNG elements.
                                    Core.TgaImage.BlendMode tSliceMode = Core.TgaImage.BlendMode.KeepAlpha;
                                    if (ActiveStyle.Count == 0)
                                    {
                                        tSliceMode = Core.TgaImage.BlendMode.ThresholdHigh;
                                    }
                                    if (ActiveStyle.Count == 1)
                                    {
                                        tSliceMode = Core.TgaImage.BlendMode.ThresholdLow;
                                    }
                                    if (tCardElement.Level > 0)
                                    {
                                        tSliceMode = Core.TgaImage.BlendMode.Additive;
                                    }

                                    rBuffer.BlendTga(PlayerTricks[pSuitIndex], PlayerPoints[pSuitIndex], tCardElement.Ordinal, tCardElement.Rank3, SuitImages[pSuitIndex], ttx, tty, tLocalFaceWidth, tLocalFaceHeight, tFaceRef.IsPositive, tFaceRef.IsPositive, tSliceMode, false, tLocalAlphaScale, false);
                                }
                            }
                        }

                        // Glow corner suits are drawn for non-court ranks, or for court ranks only
                        // when FaceIndex is below 2; the current element is still element 2.
                        if (ActiveStyle.GlowLayer > 0)
                        {
                            if ((pRankIndex < 11)
                                || (pRankIndex > King2)
                                || (ActiveStyle.FaceIndex < 2))
                            {
                                for (tLocalIndex = 0; tLocalIndex < FullFrame.Coords.Length; tLocalIndex++)
                                {
                                    CardTexCoord tFaceRef = FullFrame.Coords[tLocalIndex];
                                    // Sized at 36/256 of the local width and height, scaled by
                                    // ExtentDimension.
                                    int tLocalFaceWidth = (int)((36 * tLocalWidth) / 256);
                                    int tLocalFaceHeight = (int)((36 * tLocalHeight) / 256);

                                    tLocalFaceWidth = (int)(tLocalFaceWidth * ActiveStyle.ExtentDimension.W);
                                    tLocalFaceHeight = (int)(tLocalFaceHeight * ActiveStyle.ExtentDimension.H);

                                    // Coordinates flagged IsPositive move by minus ExtentDimension
                                    // and then one full image size right and down; others move by
                                    // plus ExtentDimension and one size left and up. No edge
                                    // margins are used here, unlike the pips.
                                    int tIdealRotation;
                                    if (tFaceRef.IsPositive)
                                    {
                                        tIdealRotation = -1;
                                    }
                                    else
                                    {
                                        tIdealRotation = 1;
                                    }
                                    float tWantedX = tFaceRef.U2 + ((ActiveStyle.ExtentDimension.X * 1) * tIdealRotation);
                                    float tWantedY = tFaceRef.V2 + ((ActiveStyle.ExtentDimension.Y * 1) * tIdealRotation);
                                    int ttx = (int)((tWantedX * StackSize) - (tLocalFaceWidth / 2)) + (tLocalFaceWidth * (-tIdealRotation));
                                    int tty = (int)((tWantedY * Height) - (tLocalFaceHeight / 2)) + (tLocalFaceHeight * (-tIdealRotation));

                                    if ((ttx + tLocalFaceWidth) > rBuffer.Width)
                                    {
                                        ttx = rBuffer.Width - tLocalFaceWidth;
                                    }
                                    if ((tty + tLocalFaceHeight) > rBuffer.Height)
                                    {
                                        tty = rBuffer.Height - tLocalFaceHeight;
                                    }
                                    if (ttx < 0)
                                    {
                                        ttx = 0;
                                    }
                                    if (tty < 0)
                                    {
                                        tty = 0;
                                    }

                                    Core.TgaImage.BlendMode tSliceMode = Core.TgaImage.BlendMode.KeepAlpha;
                                    if (ActiveStyle.Count == 0)
                                    {
                                        tSliceMode = Core.TgaImage.BlendMode.ThresholdHigh;
                                    }
                                    else if (ActiveStyle.Count == 1)
                                    {
                                        tSliceMode = Core.TgaImage.BlendMode.ThresholdLow;
                                    }
                                    if (tCardElement.Level > 0)
                                    {
                                        tSliceMode = Core.TgaImage.BlendMode.Additive;
                                    }

                                    // GlowLayer 1 draws only unflagged coordinates. GlowLayer 3
                                    // adds a horizontally mirrored copy at width minus size minus
                                    // x; with buffer 200, size 28 and ttx 10 that is 162.
                                    if ((ActiveStyle.GlowLayer != 1) || (!tFaceRef.IsPositive))
                                    {
                                        rBuffer.BlendTga(PlayerTricks[pSuitIndex], PlayerPoints[pSuitIndex], tCardElement.Ordinal, tCardElement.Rank3, SuitImages[pSuitIndex], ttx, tty, tLocalFaceWidth, tLocalFaceHeight, tFaceRef.IsPositive, tFaceRef.IsPositive, tSliceMode, false, tLocalAlphaScale, false);
                                    }
                                    if (ActiveStyle.GlowLayer == 3)
                                    {
                                        ttx = rBuffer.Width - tLocalFaceWidth - ttx;
                                        rBuffer.BlendTga(PlayerTricks[pSuitIndex], PlayerPoints[pSuitIndex], tCardElement.Ordinal, tCardElement.Rank3, SuitImages[pSuitIndex], ttx, tty, tLocalFaceWidth, tLocalFaceHeight, tFaceRef.IsPositive, tFaceRef.IsPositive, tSliceMode, false, tLocalAlphaScale, false);
                                    }
                                }
                            }
                        }
                    }

                    // Suit & numbers
                    tLocalIndex = 3;
                    // Rank index marks use element 3 with the suit's RankImages entry and only
                    // appear when BorderIndex is above 0. The loop count comes from FullFrame
                    // while the coordinates come from BottomIndexLayout, so the two sets are
                    // indexed together.
                    tCardElement = Elements[tLocalIndex];
                    if ((tCardElement.IsLocked)
                        && (tCardElement.Payload.Pixels != null) && (RankImages[pSuitIndex].Pixels != null)
                        && (ActiveStyle.BorderIndex > 0))
                    {
                        // An Angle strictly between 0 and 1 fades the marks further.
                        float tTempAlphaScale = tLocalAlphaScale;
                        if ((ActiveStyle.Angle > 0) && (ActiveStyle.Angle < 1))
                        {
                            tTempAlphaScale = (tTempAlphaScale) * ActiveStyle.Angle;
                        }

                        for (tLocalIndex = 0; tLocalIndex < FullFrame.Coords.Length; tLocalIndex++)
                        {

                            int tFaceRefIndex = tLocalIndex;
                            CardTexCoord tFaceRef = BottomIndexLayout.Coords[tFaceRefIndex];
                            // 42/256 of tLocalWidth by 36/256 of tLocalHeight, scaled by Inset;
                            // unlike the glow corners, the flag moves each mark by half its size
                            // rather than a full size.
                            int tLocalFaceWidth = (int)((42 * ActiveStyle.Inset.W * tLocalWidth) / 256);
                            int tLocalFaceHeight = (int)((36 * ActiveStyle.Inset.H * tLocalHeight) / 256);
                            int tIdealRotation;
                            if (tFaceRef.IsPositive)
                            {
                                tIdealRotation = -1;
                            }
                            else
                            {
                                tIdealRotation = 1;
                            }
                            float tWantedX = tFaceRef.U2 + ((ActiveStyle.Inset.X * 1) * tIdealRotation);
                            float tWantedY = tFaceRef.V2 + ((ActiveStyle.Inset.Y * 1) * tIdealRotation);
                            int ttx = (int)((tWantedX * StackSize) - (tLocalFaceWidth / 2)) + ((tLocalFaceWidth / 2) * (-tIdealRotation));
                            int tty = (int)((tWantedY * Height) - (tLocalFaceHeight / 2)) + ((tLocalFaceHeight / 2) * (-tIdealRotation));

                            if ((ttx + tLocalFaceWidth) > rBuffer.Width)
                            {
                                ttx = rBuffer.Width - tLocalFaceWidth;
                            }
                            if ((tty + tLocalFaceHeight) > rBuffer.Height)
                            {
                                tty = rBuffer.Height - tLocalFaceHeight;
                            }
                            if (ttx < 0)
                            {
                                ttx = 0;
                            }
                            if (tty < 0)
                            {
                                tty = 0;
                            }

                            // Threshold choice here follows BorderPriority; TGA or PNG elements
                            // still override with Additive.
                            Core.TgaImage.BlendMode tSliceMode = Core.TgaImage.BlendMode.KeepAlpha;
                            if (ActiveStyle.BorderPriority == 0)
                            {
                                tSliceMode = Core.TgaImage.BlendMode.ThresholdHigh;
                            }
                            if (ActiveStyle.BorderPriority == 1)
                            {
                                tSliceMode = Core.TgaImage.BlendMode.ThresholdLow;
                            }
                            if (tCardElement.Level > 0)
                            {
                                tSliceMode = Core.TgaImage.BlendMode.Additive;
                            }

                            // With BorderIndex 1 every mark draws; when tLowRankRequires holds
                            // otherwise, only unflagged coordinates draw, matching the space
                            // reserved above. The source offset comes from RankCounts and
                            // RankOffsetsY for the rank.
                            if ((ActiveStyle.BorderIndex == 1) || (!tLowRankRequires) || (!tFaceRef.IsPositive))
                            {
                                rBuffer.BlendTga(RankCounts[pRankIndex], RankOffsetsY[pRankIndex], tCardElement.Ordinal, tCardElement.Rank3, RankImages[pSuitIndex], ttx, tty, tLocalFaceWidth, tLocalFaceHeight, tFaceRef.IsPositive, tFaceRef.IsPositive, tSliceMode, false, tTempAlphaScale, false);
                            }
                        }
                    }

                }
                else
                {
                    // Back: element 8 covers the card with KeepAlpha, then element 9 is blended
                    // over it if locked; element 9 is never drawn without element 8.
                    if (pRankIndex == 0)
                    {
                        // back image
                        tCardElement = Elements[8];
                        if ((tCardElement.IsLocked) && (tCardElement.Payload.Pixels != null))
                        {
                            rBuffer.BlendTga(0, 0, tCardElement.Ordinal, tCardElement.Rank3, tCardElement.Payload, 0, 0, StackSize, Height, false, false, Core.TgaImage.BlendMode.KeepAlpha, false, 1f, false);

                            tCardElement = Elements[9];
                            if (tCardElement.IsLocked)
                            {
                                rBuffer.BlendTga(0, 0, tCardElement.Ordinal, tCardElement.Rank3, tCardElement.Payload, 0, 0, StackSize, Height, false, false, Core.TgaImage.BlendMode.Blend, false, 1f, false);
                            }
                        }
                    }
                    else if (pRankIndex == -1)
                    {
                        // band image
                        tCardElement = Elements[10];
                        // Band: element 10 covers the card in Ignore mode, with no background
                        // layers since they were skipped for rank -1.
                        if ((tCardElement.IsLocked) && (tCardElement.Payload.Pixels != null))
                        {
                             rBuffer.BlendTga(0, 0, tCardElement.Ordinal, tCardElement.Rank3, tCardElement.Payload, 0, 0, StackSize, Height, false, false, Core.TgaImage.BlendMode.Ignore, false, 1f, false);
                        }
                    }
                    else
                    {
                        // Any other negative rank is logged and returns false here.
                        App.Log2.Error("Invalid rank: " + pRankIndex.ToString());
                        return false;
                    }
                }

                // BlendMode 2 runs two Downsample passes (buffer to tHighCorner to tLowCorner), 1
                // runs one pass, and any other value keeps the full buffer.
                if (BlendMode == 2)
                {
                    tHighCorner.Downsample(rBuffer, true);
                    tLowCorner.Downsample(tHighCorner, true);
                }
                else if (BlendMode == 1)
                {
                    tHighCorner.Downsample(rBuffer, true);
                }

                // Saved as DeckFolderPath, a slash, BuildFileCode for the suit and rank casts, and
                // ".tga".
                string tFolderDirPath = DeckFolderPath + "/" + BuildFileCode((Suit)pSuitIndex, (Rank)pRankIndex) + ".tga";
                // The most reduced image that has pixels is saved. Only face cards are smoothed,
                // ScaleOffset passes, and SmoothImage's result is discarded, so a refused smooth
                // still saves the unsmoothed image.
                if (tLowCorner.Pixels != null)
                {
                    if (pRankIndex > 0)
                    {
                        _ = SmoothImage(ScaleOffset, tLowCorner);
                    }
                    tOk = tLowCorner.Save(tFolderDirPath);
                }
                else
                if (tHighCorner.Pixels != null)
                {
                    if (pRankIndex > 0)
                    {
                        _ = SmoothImage(ScaleOffset, tHighCorner);
                    }
                    tOk = tHighCorner.Save(tFolderDirPath);
                }
                else
                {
                    if (pRankIndex > 0)
                    {
                        _ = SmoothImage(ScaleOffset, rBuffer);
                    }
                    tOk = rBuffer.Save(tFolderDirPath);
                }

                // All three images are released on success; a failed save falls through to the
                // shared log and release below.
                if (tOk)
                {
                    rBuffer.Release();
                    tHighCorner.Release();
                    tLowCorner.Release();

                    return true;
                }
            }

            // Failure
            App.Log2.Error("Problem creating card [" + pSuitIndex.ToString() + ", " + pRankIndex.ToString() + "]");
            rBuffer.Release();
            tHighCorner.Release();
            tLowCorner.Release();
            return false;
        }

        /// <summary>
        /// Runs pColour passes of a 3 by 3 weighted blur in place. A non-positive count returns
        /// true untouched. Otherwise the image must have pixels and be square, larger than 32 and
        /// one of the listed sizes, so 64 to 2048. Each pass writes into a new array and copies it
        /// back, so every pixel reads only values from the previous pass.
        /// </summary>
        private bool SmoothImage(int pColour, Core.TgaImage pBI)
        {
            if (pColour <= 0)
            {
                return true;
            }
            if (!App.Log2.Require((pBI != null) && (pBI.Pixels != null) && (pBI.PixelCount > 0), "Invalid data"))
            {
                return false;
            }
            if (!App.Log2.Require((pBI.Width > 32) && (pBI.Height > 32), "Invalid data dimensions"))
            {
                return false;
            }

            if (!App.Log2.Require(pBI.Width == pBI.Height, "Invalid data dimensions (2)"))
            {
                return false;
            }

            // Because the check above already needs more than 32, the 32 case can never match
            // here.
            switch (pBI.Width)
            {
                case 32:
                case 64:
                case 128:
                case 256:
                case 512:
                case 1024:
                case 2048:
                    {
                        // success, do nothing
                        break;
                    }
                default:
                    {
                        // failure
                        App.Log2.Require(false, "Invalid data dimensions (2)");
                        return false;
                    }
            }

            for (int qq = 0; qq < pColour; qq++)
            {
                int tNewWidthXTo = pBI.Width - 1;
                int tNewHeightYTo = pBI.Height - 1;
                // A separate output array keeps neighbours that were already blurred from feeding
                // into later pixels of the same pass.
                Core.TgaImage.Pixel[] tNewData = new Core.TgaImage.Pixel[pBI.PixelCount];

                for (int y1 = 0; y1 < pBI.Height; y1++)
                {
                    for (int x1 = 0; x1 < pBI.Width; x1++)
                    {
                        Core.TgaImage.Pixel[] tColours = new Core.TgaImage.Pixel[9];
                        // Weights are 0.25 for corners, 0.5 for sides and 1 for the centre,
                        // totalling 4 inside the image. Neighbours outside the image get weight 0,
                        // so pixel (0, 0) averages over 1 + 0.5 + 0.5 + 0.25 = 2.25.
                        float[] tScales = new float[]{0.25f, 0.5f, 0.25f, 0.5f, 1f, 0.5f, 0.25f, 0.5f, 0.25f };

                        // top
                        if ((x1 > 0) && (y1 > 0))
                        {
                            tColours[0] = pBI.Pixels[(x1 - 1) + ((y1 - 1) * pBI.Width)];
                        }
                        else
                        {
                            // blank
                            tScales[0] = 0f;
                        }
                        if ((y1 > 0))
                        {
                            tColours[1] = pBI.Pixels[x1 + ((y1 - 1) * pBI.Width)];
                        }
                        else
                        {
                            tScales[1] = 0f;
                        }
                        if ((x1 < tNewWidthXTo) && (y1 > 0))
                        {
                            tColours[2] = pBI.Pixels[(x1 + 1) + ((y1 - 1) * pBI.Width)];
                        }
                        else
                        {
                            tScales[2] = 0f;
                        }

                        // middle
                        if ((x1 > 0))
                        {
                            tColours[3] = pBI.Pixels[(x1 - 1) + (y1 * pBI.Width)];
                        }
                        else
                        {
                            tScales[3] = 0f;
                        }
                        tColours[4] = pBI.Pixels[x1 + (y1 * pBI.Width)];
                        if ((x1 < tNewWidthXTo))
                        {
                            tColours[5] = pBI.Pixels[(x1 + 1) + (y1 * pBI.Width)];
                        }
                        else
                        {
                            tScales[5] = 0f;
                        }

                        // bottom
                        if ((x1 > 0) && (y1 < tNewHeightYTo))
                        {
                            tColours[6] = pBI.Pixels[(x1 - 1) + ((y1 + 1) * pBI.Width)];
                        }
                        else
                        {
                            tScales[6] = 0f;
                        }
                        if ((y1 < tNewHeightYTo))
                        {
                            tColours[7] = pBI.Pixels[x1 + ((y1 + 1) * pBI.Width)];
                        }
                        else
                        {
                            tScales[7] = 0f;
                        }
                        if ((x1 < tNewWidthXTo) && (y1 < tNewHeightYTo))
                        {
                            tColours[8] = pBI.Pixels[(x1 + 1) + ((y1 + 1) * pBI.Width)];
                        }
                        else
                        {
                            tScales[8] = 0f;
                        }

                        // The centre weight is always 1, so the total is never zero.
                        float tTotalScale = tScales[0]
                            + tScales[1]
                            + tScales[2]
                            + tScales[3]
                            + tScales[4]
                            + tScales[5]
                            + tScales[6]
                            + tScales[7]
                            + tScales[8];

                        // Each channel is its weighted sum divided by the remaining total. An
                        // interior pixel of alpha 255 with all neighbours at 0 becomes 255/4 =
                        // 63.75, stored as 63.
                        float tNewA = ((tColours[0].Alpha * tScales[0])
                            + (tColours[1].Alpha * tScales[1])
                            + (tColours[2].Alpha * tScales[2])
                            + (tColours[3].Alpha * tScales[3])
                            + (tColours[4].Alpha * tScales[4])
                            + (tColours[5].Alpha * tScales[5])
                            + (tColours[6].Alpha * tScales[6])
                            + (tColours[7].Alpha * tScales[7])
                            + (tColours[8].Alpha * tScales[8])) / tTotalScale;

                        float tNewR = ((tColours[0].Red * tScales[0])
                            + (tColours[1].Red * tScales[1])
                            + (tColours[2].Red * tScales[2])
                            + (tColours[3].Red * tScales[3])
                            + (tColours[4].Red * tScales[4])
                            + (tColours[5].Red * tScales[5])
                            + (tColours[6].Red * tScales[6])
                            + (tColours[7].Red * tScales[7])
                            + (tColours[8].Red * tScales[8])) / tTotalScale;

                        float tNewG = ((tColours[0].Green * tScales[0])
                            + (tColours[1].Green * tScales[1])
                            + (tColours[2].Green * tScales[2])
                            + (tColours[3].Green * tScales[3])
                            + (tColours[4].Green * tScales[4])
                            + (tColours[5].Green * tScales[5])
                            + (tColours[6].Green * tScales[6])
                            + (tColours[7].Green * tScales[7])
                            + (tColours[8].Green * tScales[8])) / tTotalScale;

                        float tNewB = ((tColours[0].Blue * tScales[0])
                            + (tColours[1].Blue * tScales[1])
                            + (tColours[2].Blue * tScales[2])
                            + (tColours[3].Blue * tScales[3])
                            + (tColours[4].Blue * tScales[4])
                            + (tColours[5].Blue * tScales[5])
                            + (tColours[6].Blue * tScales[6])
                            + (tColours[7].Blue * tScales[7])
                            + (tColours[8].Blue * tScales[8])) / tTotalScale;

                        // Each channel is capped at 255 before the byte cast, which drops any
                        // fraction.
                        if (tNewA > 255)
                        {
                            tNewA = 255;
                        }
                        if (tNewR > 255)
                        {
                            tNewR = 255;
                        }
                        if (tNewG > 255)
                        {
                            tNewG = 255;
                        }
                        if (tNewB > 255)
                        {
                            tNewB = 255;
                        }

                        tNewData[(y1 * pBI.Width) + x1] = new Core.TgaImage.Pixel((byte)tNewR, (byte)tNewG, (byte)tNewB, (byte)tNewA);
                    }
                }

                // done
                for (int yy = 0; yy < pBI.Height; yy++)
                {
                    // Copies the pass result back row by row over the same indices.
                    int tBaseY = yy * pBI.Width;
                    for (int x1 = 0; x1 < pBI.Width; x1++)
                    {
                        int i1 = tBaseY + x1;
                        pBI.Pixels[i1] = tNewData[i1];
                    }
                }
                tNewData = null;
            }
            return true;
        }

        public bool IsSupported()
        {
            App.Log2.ReportNotImplemented(null);
            return false;
        }
        public bool IsAvailable()
        {
            App.Log2.ReportNotImplemented(null);
            return false;
        }
        public void Transform(float pLeftToRightRadianAngleAroundY, float pXMiddleOffset, float pGlobalScale, float pAlpha)
        {
            App.Log2.ReportNotImplemented(null);
        }
        public void TransformFlagged(int pSuit, int pRank, float pCentreX, float pCentreY, float pTilt, float pScale, bool pVis)
        {
            App.Log2.ReportNotImplemented(null);
        }
        public void TransformOffset(int pSuit, int pRank, float pCentreX, float pCentreY, float pTilt, float pScale)
        {
            App.Log2.ReportNotImplemented(null);
        }

        public void ClearCanvas()
        {
            Canvas.ReleaseTexture();
        }

        /// <summary>
        /// Clears the ten-plus-one elements: a locked element's Payload is released, and every
        /// element gets Ordinal, Rank3 and IsLocked reset, while Title and Level stay. DrawCard
        /// then skips every element layer until IsLocked is set again. All four suit images and all
        /// four rank images are released.
        /// </summary>
        public void Reset2()
        {
            for (int i = 0; i < 11; i++)
            {
                CardElement cardElement = Elements[i];
                if (cardElement.IsLocked)
                {
                    cardElement.Payload.Release();
                }
                cardElement.Ordinal = 0;
                cardElement.Rank3 = 0;
                cardElement.IsLocked = false;
            }

            for (int i = 0; i < 4; i++)
            {
                SuitImages[i].Release();
            }
            for (int i = 0; i < 4; i++)
            {
                RankImages[i].Release();
            }
        }

        /// <summary>
        /// Deletes the deck folder's contents, then the folder. It needs CanSave and a non-empty
        /// DeckFolderPath; if the folder cannot be opened, nothing is deleted and the result is
        /// false. Otherwise each returned name is deleted by its full path. The results of the file
        /// and directory deletions are not examined, so true only means the listing ran.
        /// </summary>
        public bool SaveArchive()
        {
            if (!CanSave)
            {
                return false;
            }

            if (App.StringExtensions.IsNullOrEmpty(DeckFolderPath))
            {
                return false;
            }

            Hud.DirectoryLister tTextFile = new Hud.DirectoryLister();
            if (!tTextFile.OpenDir2(DeckFolderPath, null, true))
            {
                return false;
            }
            // If preparing the listing fails, the lister is closed before returning false.
            if (!tTextFile.PrepareToGetFilenames())
            {
                tTextFile.CloseDir();
                return false;
            }

            string tTextLine = null;
            // Listing stops at the first null or empty name, and only names before it are deleted.
            do
            {
                tTextLine = tTextFile.GetNextFilename();
                if (tTextLine != null && App.StringExtensions.IsNotNullOrEmpty(tTextLine))
                {
                    Hud.DataFile.DeleteFile(tTextFile.GetFullPath(tTextLine), true);
                }
            }
            while (tTextLine != null && App.StringExtensions.IsNotNullOrEmpty(tTextLine));

            tTextFile.EndGetFilenames();
            tTextFile.CloseDir();

            Hud.DataFile.DeleteDirectory(DeckFolderPath);

            return true;
        }
    } //Class Cards
}
