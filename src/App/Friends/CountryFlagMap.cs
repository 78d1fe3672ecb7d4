/*
 * Maps countries to display names, two-letter codes and cells of one flag texture atlas, and draws
 * those flags next to or inside a button's rectangle. Name and code lookups scan the Countries
 * table linearly, with "United Kingdom" and "UK" falling back to the England/GB row. The texture
 * has to be requested through TryLoadTexture, or indirectly through CanShow or CanShowFor, before
 * anything is drawn. Until then every draw returns without drawing. Each placement helper sizes
 * the flag with ComputeFlagSize, builds a Dimension from the button's edges or centre, and hands
 * it to DrawFlag, which takes a 16x16 atlas cell from GetFlagTexCoords.
 */
using System;
using Engine;
using Core;
using App;

namespace App.Friends
{

	public class CountryFlagMap
    {

		#region Constants.

        /// <summary>
        /// Bounds every loop and index check over Countries and equals the number of table rows
        /// (222, indices 0 to 221), so adding a row means raising this too.
        /// </summary>
        public const int CountryCount = 222;
        /// <summary>
        /// An extra code beyond the table that GetFlagTexCoords and the draw methods accept and use
        /// directly as an atlas cell: 223 / 16 = 13 and 223 - 13 * 16 = 15, so it is row 13, column
        /// 15. GetIndexByCode returns it for "UK" when ignoreWalesScotlandNI is false.
        /// </summary>
        public const int UnknownIndex = 223;
        public const int SmallScaleLevel = 2;
        public const int LargeScaleLevel = 3;
        /// <summary>
        /// Height factor that ComputeFlagSize applies on desktop, so a 35-unit base flag becomes 28
        /// units high before any fitting.
        /// </summary>
        public const float LargeScale = 0.8f;
        public const float ReducedScale = 0.5f;
        public const float FullScale = 1f;
        /// <summary>
        /// Returned by GetTexturePath and passed to ManagedTexture.LoadImage when the atlas is
        /// requested.
        /// </summary>
        public const string FlagTexturePath = "Content/Common/Misc/CountryFlags.xnb";

        /// <summary>
        /// CanShowFor compares this against the window manager's current screen; only a match makes
        /// it request the texture.
        /// </summary>
        public static readonly ScreenId CountryTag = new ScreenId("mCTY");

        /// <summary>
        /// One table row. flagPos selects the atlas cell and may differ from the row's own index,
        /// so two rows can share a cell.
        /// </summary>
        public struct CountryInfo
        {
            public string name;
            public string code;
            public short flagPos;

            public CountryInfo(string nameIn, string codeIn, short flagPosIn)
            {
                name = nameIn;
                code = codeIn;
                flagPos = flagPosIn;
            }
        }

        /// <summary>
        /// The row index is the integer "pos" or "code" used by every other method here. Lookups
        /// return the first row whose name or code matches exactly, so row order decides which one
        /// wins. England, Northern Ireland, Scotland and Wales are separate rows, and England
        /// carries the code GB.
        /// </summary>
        public readonly CountryInfo[] Countries = new CountryInfo[]
            {
                new CountryInfo("Afghanistan", "AF", 0),
                new CountryInfo("Albania", "AL", 1),
                new CountryInfo("Algeria", "DZ", 2),
                new CountryInfo("American Samoa", "AS", 3),
                new CountryInfo("Andorra", "AD", 4),
                new CountryInfo("Angola", "AO", 5),
                new CountryInfo("Anguilla", "AI", 6),
                new CountryInfo("Antarctica", "AQ", 7),
                new CountryInfo("Antigua & Barbuda", "AG", 8),
                new CountryInfo("Argentina", "AR", 9),
                new CountryInfo("Armenia", "AM", 10),
                new CountryInfo("Aruba", "AW", 11),
                new CountryInfo("Australia", "AU", 12),
                new CountryInfo("Austria", "AT", 13),
                new CountryInfo("Azerbaijan", "AZ", 14),
                new CountryInfo("Bahamas", "BS", 15),
                new CountryInfo("Bahrain", "BH", 16),
                new CountryInfo("Bangladesh", "BD", 17),
                new CountryInfo("Barbados", "BB", 18),
                new CountryInfo("Belarus", "BY", 19),
                new CountryInfo("Belgium", "BE", 20),
                new CountryInfo("Belize", "BZ", 21),
                new CountryInfo("Benin", "BJ", 22),
                new CountryInfo("Bermuda", "BM", 23),
                new CountryInfo("Bhutan", "BT", 24),
                new CountryInfo("Bolivia", "BO", 25),
                new CountryInfo("Bosnia & Herzegovina", "BA", 26),
                new CountryInfo("Botswana", "BW", 27),
                new CountryInfo("Brazil", "BR", 28),
                new CountryInfo("Brunei", "BN", 29),
                new CountryInfo("Bulgaria", "BG", 30),
                new CountryInfo("Burkina Faso", "BF", 31),
                new CountryInfo("Burundi", "BI", 32),
                new CountryInfo("Cambodia", "KH", 33),
                new CountryInfo("Cameroon", "CM", 34),
                new CountryInfo("Canada", "CA", 35),
                new CountryInfo("Cape Verde", "CV", 36),
                new CountryInfo("Cayman Islands", "KY", 37),
                new CountryInfo("Central African Republic", "CF", 38),
                new CountryInfo("Chad", "TD", 39),
                new CountryInfo("Chile", "CL", 40),
                new CountryInfo("China", "CN", 41),
                new CountryInfo("Colombia", "CO", 42),
                new CountryInfo("Comoros", "KM", 43),
                new CountryInfo("Congo", "CG", 44),
                new CountryInfo("Congo, The Democratic Republic of The", "CD", 45),
                new CountryInfo("Cook Islands", "CK", 46),
                new CountryInfo("Costa Rica", "CR", 47),
                new CountryInfo("Cote d'Ivoire", "CI", 48),
                new CountryInfo("Croatia", "HR", 49),
                new CountryInfo("Cuba", "CU", 50),
                new CountryInfo("Cyprus", "CY", 51),
                new CountryInfo("Czech Republic", "CZ", 52),
                new CountryInfo("Denmark", "DK", 53),
                new CountryInfo("Djibouti", "DJ", 54),
                new CountryInfo("Dominica", "DM", 55),
                new CountryInfo("Dominican Republic", "DO", 56),
                new CountryInfo("Ecuador", "EC", 57),
                new CountryInfo("Egypt", "EG", 58),
                new CountryInfo("El Salvador", "SV", 59),
                new CountryInfo("England", "GB", 60),
                new CountryInfo("Equatorial Guinea", "GQ", 61),
                new CountryInfo("Eritrea", "ER", 62),
                new CountryInfo("Estonia", "EE", 63),
                new CountryInfo("Ethiopia", "ET", 64),
                new CountryInfo("Fiji", "FJ", 65),
                new CountryInfo("Finland", "FI", 66),
                new CountryInfo("France", "FR", 67),
                new CountryInfo("Gabon", "GA", 68),
                new CountryInfo("Gambia", "GM", 69),
                new CountryInfo("Georgia", "GE", 70),
                new CountryInfo("Germany", "DE", 71),
                new CountryInfo("Ghana", "GH", 72),
                new CountryInfo("Gibraltar", "GI", 73),
                new CountryInfo("Greece", "GR", 74),
                new CountryInfo("Greenland", "GL", 75),
                new CountryInfo("Grenada", "GD", 76),
                new CountryInfo("Guadeloupe", "GP", 77),
                new CountryInfo("Guam", "GU", 78),
                new CountryInfo("Guatemala", "GT", 79),
                new CountryInfo("Guinea", "GN", 80),
                new CountryInfo("Guinea-Bissau", "GW", 81),
                new CountryInfo("Guyana", "GY", 82),
                new CountryInfo("Haiti", "HT", 83),
                new CountryInfo("Honduras", "HN", 84),
                new CountryInfo("Hong Kong", "HK", 85),
                new CountryInfo("Hungary", "HU", 86),
                new CountryInfo("Iceland", "IS", 87),
                new CountryInfo("India", "IN", 88),
                new CountryInfo("Indonesia", "ID", 89),
                new CountryInfo("Iran", "IR", 90),
                new CountryInfo("Iraq", "IQ", 91),
                new CountryInfo("Ireland", "IE", 92),
                new CountryInfo("Isle of Man", "IM", 93),
                new CountryInfo("Israel", "IL", 94),
                new CountryInfo("Italy", "IT", 95),
                new CountryInfo("Jamaica", "JM", 96),
                new CountryInfo("Japan", "JP", 97),
                new CountryInfo("Jordan", "JO", 98),
                new CountryInfo("Kazakhstan", "KZ", 99),
                new CountryInfo("Kenya", "KE", 100),
                new CountryInfo("Kiribati", "KI", 101),
                new CountryInfo("North Korea", "KP", 102),
                new CountryInfo("South Korea", "KR", 103),
                new CountryInfo("Kuwait", "KW", 104),
                new CountryInfo("Kyrgyzstan", "KG", 105),
                new CountryInfo("Laos", "LA", 106),
                new CountryInfo("Latvia", "LV", 107),
                new CountryInfo("Lebanon", "LB", 108),
                new CountryInfo("Lesotho", "LS", 109),
                new CountryInfo("Liberia", "LR", 110),
                new CountryInfo("Libya", "LY", 111),
                new CountryInfo("Liechtenstein", "LI", 112),
                new CountryInfo("Lithuania", "LT", 113),
                new CountryInfo("Luxembourg", "LU", 114),
                new CountryInfo("Macao", "MO", 115),
                new CountryInfo("Macedonia", "MK", 116),
                new CountryInfo("Madagascar", "MG", 117),
                new CountryInfo("Malawi", "MW", 118),
                new CountryInfo("Malaysia", "MY", 119),
                new CountryInfo("Maldives", "MV", 120),
                new CountryInfo("Mali", "ML", 121),
                new CountryInfo("Malta", "MT", 122),
                new CountryInfo("Marshall Islands", "MH", 123),
                new CountryInfo("Martinique", "MQ", 124),
                new CountryInfo("Mauritania", "MR", 125),
                new CountryInfo("Mauritius", "MU", 126),
                new CountryInfo("Mexico", "MX", 127),
                new CountryInfo("Micronesia", "FM", 128),
                new CountryInfo("Moldova", "MD", 129),
                new CountryInfo("Monaco", "MC", 130),
                new CountryInfo("Mongolia", "MN", 131),
                new CountryInfo("Montenegro", "ME", 132),
                new CountryInfo("Montserrat", "MS", 133),
                new CountryInfo("Morocco", "MA", 134),
                new CountryInfo("Mozambique", "MZ", 135),
                new CountryInfo("Myanmar", "MM", 136),
                new CountryInfo("Namibia", "NA", 137),
                new CountryInfo("Nauru", "NR", 138),
                new CountryInfo("Nepal", "NP", 139),
                new CountryInfo("Netherlands", "NL", 140),
                new CountryInfo("Netherlands Antilles", "AN", 141),
                new CountryInfo("New Caledonia", "NC", 67),
                new CountryInfo("New Zealand", "NZ", 143),
                new CountryInfo("Nicaragua", "NI", 144),
                new CountryInfo("Niger", "NE", 145),
                new CountryInfo("Nigeria", "NG", 146),
                new CountryInfo("Northern Ireland", "G2", 147),
                new CountryInfo("Norway", "NO", 148),
                new CountryInfo("Oman", "OM", 149),
                new CountryInfo("Pakistan", "PK", 150),
                new CountryInfo("Palau", "PW", 151),
                new CountryInfo("Palestineian Territory, Occupied", "PS", 152),
                new CountryInfo("Panama", "PA", 153),
                new CountryInfo("Papua New Guinea", "PG", 154),
                new CountryInfo("Paraguay", "PY", 155),
                new CountryInfo("Peru", "PE", 156),
                new CountryInfo("Philippines", "PH", 157),
                new CountryInfo("Poland", "PL", 158),
                new CountryInfo("Portugal", "PT", 159),
                new CountryInfo("Puerto Rico", "PR", 160),
                new CountryInfo("Qatar", "QA", 161),
                new CountryInfo("Reunion", "RE", 162),
                new CountryInfo("Romania", "RO", 163),
                new CountryInfo("Russian Federation", "RU", 164),
                new CountryInfo("Rwanda", "RW", 165),
                new CountryInfo("St Kitts & Nevis", "KN", 166),
                new CountryInfo("St Lucia", "LC", 167),
                new CountryInfo("St Vincent & The Grenadines", "VC", 168),
                new CountryInfo("Samoa", "WS", 169),
                new CountryInfo("San Marino", "SM", 170),
                new CountryInfo("Sao Tome & Principe", "ST", 171),
                new CountryInfo("Saudi Arabia", "SA", 172),
                new CountryInfo("Scotland", "G3", 173),
                new CountryInfo("Senegal", "SN", 174),
                new CountryInfo("Serbia", "RS", 175),
                new CountryInfo("Seychelles", "SC", 176),
                new CountryInfo("Sierra Leone", "SL", 177),
                new CountryInfo("Singapore", "SG", 178),
                new CountryInfo("Slovakia", "SK", 179),
                new CountryInfo("Slovenia", "SI", 180),
                new CountryInfo("Solomon Islands", "SB", 181),
                new CountryInfo("Somalia", "SO", 182),
                new CountryInfo("South Africa", "ZA", 183),
                new CountryInfo("Spain", "ES", 184),
                new CountryInfo("Sri Lanka", "LK", 185),
                new CountryInfo("Sudan", "SD", 186),
                new CountryInfo("Suriname", "SR", 187),
                new CountryInfo("Swaziland", "SZ", 188),
                new CountryInfo("Sweden", "SE", 189),
                new CountryInfo("Switzerland", "CH", 190),
                new CountryInfo("Syria", "SY", 191),
                new CountryInfo("Taiwan", "TW", 192),
                new CountryInfo("Tajikistan", "TJ", 193),
                new CountryInfo("Tanzania", "TZ", 194),
                new CountryInfo("Thailand", "TH", 195),
                new CountryInfo("Timor-Leste", "TL", 196),
                new CountryInfo("Togo", "TG", 197),
                new CountryInfo("Tonga", "TO", 198),
                new CountryInfo("Trinidad & Tobago", "TT", 199),
                new CountryInfo("Tunisia", "TN", 200),
                new CountryInfo("Turkey", "TR", 201),
                new CountryInfo("Turkmenistan", "TM", 202),
                new CountryInfo("Turks & Caicos Islands", "TC", 203),
                new CountryInfo("Tuvalu", "TV", 204),
                new CountryInfo("Uganda", "UG", 205),
                new CountryInfo("Ukraine", "UA", 206),
                new CountryInfo("United Arab Emirates", "AE", 207),
                new CountryInfo("United States", "US", 208),
                new CountryInfo("Uruguay", "UY", 209),
                new CountryInfo("Uzbekistan", "UZ", 210),
                new CountryInfo("Vanuatu", "VU", 211),
                new CountryInfo("Vatican City", "VA", 212),
                new CountryInfo("Venezuela", "VE", 213),
                new CountryInfo("Viet Nam", "VN", 214),
                new CountryInfo("Virgin Islands, British", "VG", 215),
                new CountryInfo("Virgin Islands, U.S.", "VI", 216),
                new CountryInfo("Wales", "G4", 217),
                new CountryInfo("Western Sahara", "EH", 218),
                new CountryInfo("Yemen", "YE", 219),
                new CountryInfo("Zambia", "ZM", 220),
                new CountryInfo("Zimbabwe", "ZW", 221),
            };

		#endregion



		#region Constructor and variables.

        /// <summary>
        /// Stays null until TryLoadTexture creates it. A failed load or ReleaseTexture sets it back
        /// to null, and every draw method checks it before use.
        /// </summary>
        private ManagedTexture m_CountryFlagsGraphic = null;

        /// <summary>
        /// Set together with Visible by SetVisible, which resets both offsets to zero when the
        /// caller omits them.
        /// </summary>
        public float OffsetX;
        public float OffsetY;

        public bool Visible = true;

        private AppGame m_Main;
        private SplashScreen2 m_SplashScreen;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="main"></param>
        /// <param name="splashScreen"></param>
        public CountryFlagMap(AppGame main, SplashScreen2 splashScreen)
        {
            m_Main = main;
            m_SplashScreen = splashScreen;
        }

        /// <summary>
        /// Set visibility and offsets
        /// </summary>
        /// <param name="visibleIn"></param>
        /// <param name="offsetXIn"></param>
        /// <param name="offsetYIn"></param>
        public void SetVisible(bool visibleIn, float offsetXIn = 0f, float offsetYIn = 0f)
        {
            Visible = visibleIn;
            OffsetX = offsetXIn;
            OffsetY = offsetYIn;
        }

        /// <summary>
        /// Get the country flag filename
        /// </summary>
        /// <returns></returns>
        public string GetTexturePath()
        {
            return FlagTexturePath;
        }

        /// <summary>
        /// Can the flags be shown for the given window manager?
        /// </summary>
        /// <param name="manager"></param>
        /// <returns></returns>
        public bool CanShowFor(MessageWindowManager manager)
        {
            // With no CountryTag set, no screen check is possible, so the flags count as showable
            // and no load is requested.
            if (!CountryTag.IsSet())
            {
                return true;
            }

            // A null manager, a manager without screen state, or any screen other than CountryTag
            // also gets true without a load. Only the CountryTag screen goes on to request the
            // texture through CanShow.
            if (manager == null || !manager.GetScreens().HasState() || manager.GetScreen() != CountryTag)
            {
                return true;
            }

            return CanShow();
        }

        /// <summary>
        /// Can the flags be shown?
        /// </summary>
        /// <returns></returns>
        public bool CanShow()
        {
            // isLoading is discarded. The result is therefore true both when the texture is ready
            // and when a load has only just started, and draws stay silent until HasTexture turns
            // true.
            bool isLoading;
            if (TryLoadTexture(out isLoading) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Request flags
        /// </summary>
        /// <param name="isLoading"></param>
        /// <returns></returns>
        public bool TryLoadTexture(out bool isLoading)
        {
            // Fast path: once the texture is present, repeated calls return true with isLoading
            // false and do no further work.
            if (m_CountryFlagsGraphic != null && m_CountryFlagsGraphic.HasTexture())
            {
                isLoading = false;
                return true;
            }

            // An empty path is reported and clears the graphic, so the call fails with isLoading
            // false.
            if (StringExtensions.IsNullOrEmpty(this.GetTexturePath()))
            {
                Log2.ReportInternalError(null);
                m_CountryFlagsGraphic = null;

                isLoading = false;
                return false;
            }

            // The same ManagedTexture object is reused while its texture is pending, so a call
            // made before loading finishes calls LoadImage again on it.
            if (m_CountryFlagsGraphic == null)
            {
                m_CountryFlagsGraphic = new ManagedTexture(m_Main, "CountryFlags", false);
            }

            // A rejected load request drops the object, so the next call starts again with a new
            // ManagedTexture.
            if (!m_CountryFlagsGraphic.LoadImage(this.GetTexturePath(), true, ManagedTexture.TextureAlphaMode.RequireAlpha))
            {
                m_CountryFlagsGraphic = null;
                isLoading = false;
                return false;
            }

            // The request was accepted but no texture existed on entry, so the result is true with
            // isLoading true, meaning requested but not yet drawable.
            isLoading = true;

            return true;
        }

        /// <summary>
        /// Unload flags
        /// </summary>
        public void ReleaseTexture()
        {
            // With the reference gone, every draw method becomes a no-op and GetFlagTexture
            // returns null. The next TryLoadTexture builds a new object.
            m_CountryFlagsGraphic = null;
        }

        #endregion


        #region Get names, codes etc..
        
        /// <summary>
        /// Looks up m_Main.RegionCode with ignoreWalesScotlandNI true, so a region of "UK" resolves
        /// to the GB row (England, index 60). An unknown code logs here and in GetIndexByCode and
        /// returns -1.
        /// </summary>
        public int FindLocalCountryIndex()
        {
            int pos = GetIndexByCode(m_Main.RegionCode, true);
            if (pos < 0)
            {
                Log2.Error("Could not get local country pos");
                return -1;
            }

            return pos;
        }

        public string GetLocalCountryName()
        {
            int pos = FindLocalCountryIndex();
            // -1 from the lookup becomes the same placeholder text that GetCountryName and
            // GetNameByCode use.
            if (pos < 0) return "(Unknown Country)";

            return Countries[pos].name;
        }

        public string GetLocalCountryCode()
        {
            int pos = FindLocalCountryIndex();
            if (pos < 0) return "??";

            return Countries[pos].code;
        }

        public int GetCountryCount()
        {
            return CountryCount;
        }

        /// <summary>
        /// stringsData and textSet are never read, and the name comes straight from Countries.
        /// UnknownIndex fails the range check and gets the placeholder text.
        /// </summary>
        public string GetCountryName(int pos, Control stringsData = null, object textSet = null)
        {
            if (pos < 0 || pos >= CountryCount) return "(Unknown Country)";
            return Countries[pos].name;
        }

        public string GetCountryCode(int pos)
        {
            if (pos < 0 || pos >= CountryCount) return "??";
            return Countries[pos].code;
        }

        /// <summary>
        /// Exact match through EqualsNullSafe, first hit wins, for example "Germany" gives "DE".
        /// Null or empty input is reported and gives "??".
        /// </summary>
        public string GetCodeByName(string name)
        {
            if (name == null || StringExtensions.IsNullOrEmpty(name))
            {
                Log2.ReportIncorrectParameters(null);
                return "??";
            }

            for (int i = 0; i < CountryCount; i++)
            {
                if (StringExtensions.EqualsNullSafe(Countries[i].name, name))
                {
                    return Countries[i].code;
                }
            }

            // "United Kingdom" is not a row name, so it recurses on "England" and yields "GB". The
            // recursion ends because "England" is found in the loop.
            if (StringExtensions.EqualsNullSafe(name, "United Kingdom"))
            {
                return GetCodeByName("England");
            }

            Log2.NoteWarning("Name [" + name + " not found.");

            return "??";
        }

        public string GetNameByCode(string code)
        {
            if (code == null || StringExtensions.IsNullOrEmpty(code))
            {
                Log2.ReportIncorrectParameters(null);
                return "(Unknown Country)";
            }

            for (int i = 0; i < CountryCount; i++)
            {
                if (StringExtensions.EqualsNullSafe(Countries[i].code, code))
                {
                    return Countries[i].name;
                }
            }

            // "UK" is not a row code, so it recurses on "GB" and yields "England".
            if (StringExtensions.EqualsNullSafe(code, "UK"))
            {
                return GetNameByCode("GB");
            }

            Log2.NoteWarning("Code [" + code + "] not found.");

            return "(Unknown Country)";
        }        
        
        public int GetIndexByName(string name)
        {
            if (name == null || StringExtensions.IsNullOrEmpty(name))
            {
                Log2.ReportIncorrectParameters(null);
                return -1;
            }

            for (int i = 0; i < CountryCount; i++)
            {
                if (StringExtensions.EqualsNullSafe(name, Countries[i].name))
                {
                    return i;
                }
            }

            // Same fallback as GetCodeByName, so "United Kingdom" gives England's index 60.
            if (StringExtensions.EqualsNullSafe(name, "United Kingdom"))
            {
                return GetIndexByName("England");
            }

            Log2.NoteWarning("Name [" + name + " not found.");

            return -1;
        }

        /// <summary>
        /// ignoreWalesScotlandNI matters only for "UK". With true the result is GB's index 60. With
        /// false it is UnknownIndex (223), which lies outside the table but is still accepted by
        /// the flag drawing methods. Any other code ignores the flag.
        /// </summary>
        public int GetIndexByCode(string code, bool ignoreWalesScotlandNI = true)
        {
            if (code == null || StringExtensions.IsNullOrEmpty(code))
            {
                Log2.ReportIncorrectParameters(null);
                return -1;
            }

            for (int i = 0; i < CountryCount; i++)
            {
                if (StringExtensions.EqualsNullSafe(Countries[i].code, code))
                {
                    return i;
                }
            }

            if (StringExtensions.EqualsNullSafe(code, "UK"))
            {
                if (ignoreWalesScotlandNI)
                {
                    // Ends in one step, because "GB" is found in the loop.
                    return GetIndexByCode("GB", true);
                }
                else
                {
                    return UnknownIndex;
                }
            }

            Log2.NoteWarning("Code [" + code + " not found.");

            return -1;
        }

        /// <summary>
        /// code is a row index (0 to 221) or UnknownIndex. With no loaded texture the method
        /// returns without drawing. Values between CountryCount and UnknownIndex pass this check,
        /// but GetFlagTexCoords rejects them.
        /// </summary>
        public void DrawFlag(int code, in Dimension dim)
        {
            if (m_CountryFlagsGraphic == null || !m_CountryFlagsGraphic.HasTexture() || code < 0 || code > UnknownIndex) return;

            TexCoords texCoords;
            if (GetFlagTexCoords(code, out texCoords) == false) return;

            // The position is set on the shared texture object just before each draw, so it must
            // come before DrawNoColor.
            m_CountryFlagsGraphic.SetDimension(in dim);
            m_CountryFlagsGraphic.DrawNoColor(in texCoords, false);
        }

        /// <summary>
        /// Same checks and lookup as DrawFlag, but the position comes from a raw rectangle. It sets
        /// no tint itself.
        /// </summary>
        public void DrawFlagTinted(int code, float x, float y, float w, float h)
        {
            if (m_CountryFlagsGraphic == null || !m_CountryFlagsGraphic.HasTexture() || code < 0 || code > UnknownIndex) return;
            
            TexCoords texCoords;
            if (GetFlagTexCoords(code, out texCoords) == false) return;

            m_CountryFlagsGraphic.SetRect(x, y, w, h);

            m_CountryFlagsGraphic.DrawNoColor(in texCoords, false);
        }

        public void DrawFlagFaded(int code, in Dimension dim, float alpha)
        {
            // Needs the graphic object because the tint is set on it directly. DrawFlag then
            // repeats the texture and range checks.
            if (m_CountryFlagsGraphic == null) return;

            // The tint is left as set here, and ResetTint sets it back to opaque white.
            m_CountryFlagsGraphic.SetTintRgba(1f, 1f, 1f, alpha);
            DrawFlag(code, in dim);
        }

        public void ResetTint()
        {
            if (m_CountryFlagsGraphic == null) return;
            m_CountryFlagsGraphic.SetTintRgba(1f, 1f, 1f, 1f);
        }

        /// <summary>
        /// Centres the flag on the button's centre point. On desktop with fitX 1, a 200x40 button
        /// at (0,0) gives a 35x28 flag at (82.5, 6).
        /// </summary>
        public void DrawFlagAtRightEdge(int code, in Dimension buttonDim, bool fill)
        {
            // Negative codes, such as the -1 returned by failed lookups, draw nothing before any
            // sizing work is done.
            if (code < 0) return;

            Size size;
            float gapSize;
            ComputeFlagSize(buttonDim.Extent, fill, out size, out gapSize);

            Dimension dim = new Dimension(buttonDim.CenterX - size.HalfWidth, buttonDim.CenterY - size.HalfHeight, size);
            DrawFlag(code, in dim);
        }

        /// <summary>
        /// The flag starts gapSize inside the button's left edge and is centred vertically. With X
        /// = 0 and a gap of 5 it starts at 5.
        /// </summary>
        public void DrawFlagAfterButton(int code, in Dimension buttonDim, bool fill)
        {
            if (code < 0) return;

            Size size;
            float gapSize;
            ComputeFlagSize(buttonDim.Extent, fill, out size, out gapSize);

            Dimension dim = new Dimension(buttonDim.X + gapSize, buttonDim.CenterY - size.HalfHeight, size);
            DrawFlag(code, in dim);
        }

        /// <summary>
        /// The flag's right edge sits gapSize before the button's X. With X = 100, a width of 35
        /// and a gap of 5, it starts at 60.
        /// </summary>
        public void DrawFlagBeforeButton(int code, in Dimension buttonDim, bool fill)
        {
            if (code < 0) return;

            Size size;
            float gapSize;
            ComputeFlagSize(buttonDim.Extent, fill, out size, out gapSize);

            Dimension dim = new Dimension(buttonDim.X - gapSize - size.W, buttonDim.CenterY - size.HalfHeight, size);
            DrawFlag(code, in dim);
        }

        /// <summary>
        /// The flag's right edge sits gapSize inside the button's right edge. With Right = 200, a
        /// width of 35 and a gap of 5, it starts at 160.
        /// </summary>
        public void DrawFlagInsideRight(int code, in Dimension buttonDim, bool fill)
        {
            if (code < 0) return;

            Size size;
            float gapSize;
            ComputeFlagSize(buttonDim.Extent, fill, out size, out gapSize);

            Dimension dim = new Dimension(buttonDim.Right - size.W - gapSize, buttonDim.CenterY - size.HalfHeight, size);
            DrawFlag(code, in dim);
        }

        /// <summary>
        /// The flag starts gapSize past the button's right edge. With Right = 200 and a gap of 5,
        /// it starts at 205.
        /// </summary>
        public void DrawFlagAfterLabel(int code, in Dimension buttonDim, bool fill)
        {
            if (code < 0) return;

            Size size;
            float gapSize;
            ComputeFlagSize(buttonDim.Extent, fill, out size, out gapSize);

            Dimension dim = new Dimension(buttonDim.Right + gapSize, buttonDim.CenterY - size.HalfHeight, size);
            DrawFlag(code, in dim);
        }

        /// <summary>
        /// Picks a base size and gap by device type, applies the per-platform width and height
        /// factors, then shrinks uniformly to fit checkSize minus a gap on each side. If fill is
        /// set, it then scales to the largest uniform size that fits.
        /// </summary>
        public void ComputeFlagSize(Size checkSize, bool fill, out Size size, out float gapSize)
        {
            float fSize;

            // An exception from the platform or orientation queries is logged and falls back to a
            // base size of 20 and a gap of 2.
            try
            {
                // Base sizes: 60 on a phone and 40 on a tablet in either orientation, 35
                // elsewhere, with a gap of 5 in each case.
                if (PlatformDetector.IsPhoneOrTablet())
                {
                    if (PlatformDetector.IsPhoneActive())
                    {
                        if (m_Main.IsPortraitNow())
                        {
                            fSize = 60;
                            gapSize = 5;
                        }
                        else
                        {
                            fSize = 60;
                            gapSize = 5;
                        }
                    }
                    else
                    {
                        if (m_Main.IsPortraitNow())
                        {
                            fSize = 40;
                            gapSize = 5;
                        }
                        else
                        {
                            fSize = 40;
                            gapSize = 5;
                        }
                    }
                }
                else
                {
                    fSize = 35;
                    gapSize = 5;
                }
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);

                fSize = 20;
                gapSize = 2f;
            }

            // Width is always fSize * fitX. Height is fSize * 0.8 on desktop, * 0.5 in portrait
            // and * 1.0 in landscape, so desktop with fitX 1 gives 35x28.
            if (PlatformDetector.IsDesktopOrUnset())
            {
                size = new Size(fSize * m_Main.ViewportManager.fitX, fSize * LargeScale);
            }
            else if (m_Main.IsPortraitNow())
            {
                size = new Size(fSize * m_Main.ViewportManager.fitX, fSize * 0.5f);
            }
            else
            {
                size = new Size(fSize * m_Main.ViewportManager.fitX, fSize * 1.0f);
            }

            // Reserves the gap on both sides so fitting uses the inner width, for example a
            // 40-wide area with a gap of 5 leaves 30.
            checkSize.W -= gapSize * 2;

            // A non-positive area skips shrinking, so no zero or negative scale factor is applied.
            if (checkSize.W > 0 && checkSize.H > 0)
            {
                // Each pass scales width and height by the same factor, so the aspect ratio is
                // kept. For example 35x28 in 30x20 goes to 30x24 on width, then 25x20 on height,
                // and the second pass changes nothing.
                for (int i = 0; i < 2; i++)
                {
                    if (size.W > checkSize.W)
                    {
                        float s = checkSize.W / size.W;
                        size.W *= s;
                        size.H *= s;
                    }

                    if (size.H > checkSize.H)
                    {
                        float s = checkSize.H / size.H;
                        size.W *= s;
                        size.H *= s;
                    }
                }
            }

            // Tries the width-limited scale first, then the height-limited one, and keeps the
            // first result that fits, returning early. For example 25x20 in 30x20: sw = 1.2 gives
            // 30x24, which is too high, and sh = 1 gives 25x20, which fits. Epsilon absorbs float
            // rounding when a side lands exactly on the bound.
            if (fill)
            {
                float epsilon = 0.001f;

                float sw = checkSize.W / size.W;
                float sh = checkSize.H / size.H;

                Size tempSize1 = new Size(size.W * sw, size.H * sw);
                Size tempSize2 = new Size(size.W * sh, size.H * sh);

                if (tempSize1.W <= checkSize.W + epsilon && tempSize1.H <= checkSize.H + epsilon)
                {
                    size = tempSize1;
                    return;
                }

                if (tempSize2.W <= checkSize.W + epsilon && tempSize2.H <= checkSize.H + epsilon)
                {
                    size = tempSize2;
                    return;
                }

                // Reached only when neither scaled size fits, and size keeps its shrunk value.
                Log2.Error("Could not fill to max size.");
            }
        }

        /// <summary>
        /// Maps a row index, or UnknownIndex, to a cell in a 16x16 atlas. blockX is the grid row
        /// (V) and blockY the column (U). Germany (row 71, flagPos 71) gives blockX 4 and blockY 7,
        /// so U runs 0.4375 to 0.5 and V runs 0.25 to 0.3125.
        /// </summary>
        public bool GetFlagTexCoords(int code, out TexCoords texCoords)
        {
            // Assigned first so every false return still leaves the out value set.
            texCoords = new TexCoords();

            if (code < 0)
            {
                return false;
            }

            int pos;
            if (code < CountryCount)
            {
                pos = Countries[code].flagPos;
            }
            else if (code == UnknownIndex)
            {
                pos = UnknownIndex;
            }
            else
            {
                return false;
            }

            int blockX = pos / 16;
            int blockY = pos - blockX * 16;

            // Rejects cell positions of 256 or more, which fall outside the 16x16 grid.
            if (blockY < 0 || blockY >= 16 || blockX < 0 || blockX >= 16)
            {
                return false;
            }

            float blockWidth = 1f / 16;
            float blockHeight = 1f / 16;

            texCoords.TU1 = blockY * blockWidth;
            texCoords.TV1 = blockX * blockHeight;
            texCoords.TU2 = texCoords.TU1 + blockWidth;
            texCoords.TV2 = texCoords.TV1 + blockHeight;

            return true;
        }

        /// <summary>
        /// Returns the graphic only once its texture is ready. A missing object and a pending load
        /// are reported separately, and both return null.
        /// </summary>
        public ManagedTexture GetFlagTexture()
        {
            if (m_CountryFlagsGraphic == null)
            {
                Log2.ReportDoesNotExist(null);
                return null;
            }

            if (m_CountryFlagsGraphic.HasTexture() == false)
            {
                Log2.ReportNotSetup(null);
                return null;
            }

            return m_CountryFlagsGraphic;
        }

        #endregion
    }
}
