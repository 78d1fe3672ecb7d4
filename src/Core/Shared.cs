/*
 * Holds shared helpers for XNA/MonoGame effects, a lazily loaded shader bytecode cache, and a
 * decimal price-bar type with validation and text formatting. The lighting helpers are driven by a
 * caller that owns ItemFlags dirty bits. Each Apply method recomputes only the values whose bits
 * are set, writes them to the given EffectParameters, clears those bits and returns the rest, so
 * the caller must store the returned flags. LightBinding caches one point light's values and
 * writes position and attenuation to the effect only while the light is enabled. DataPoint holds
 * open, high, low, close and volume as decimals, with a HasData flag that separates an empty time
 * slot from a filled one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using App;

namespace Core
{
    /// <summary>
    /// Static helpers that set fixed light rigs and push transform, fog and colour values into
    /// effect parameters, guided by dirty flags the caller passes in and gets back.
    /// </summary>
    internal static class LightingHelper
    {
        /// <summary>
        /// Sets a fixed three-light rig, skipping any light passed as null, and returns the
        /// matching ambient colour so the caller can apply it alongside the lights.
        /// </summary>
        internal static Vector3 SetupDirectionalLights(DirectionalLight keyLight, DirectionalLight fillLight, DirectionalLight backLight)
        {
            if (keyLight != null)
            {
                keyLight.Direction = new Vector3(-0.5265408f, -0.5735765f, -0.6275069f);
                keyLight.DiffuseColor = new Vector3(1f, 0.9607844f, 0.8078432f);
                keyLight.SpecularColor = new Vector3(1f, 0.9607844f, 0.8078432f);
                keyLight.Enabled = true;
            }

            if (fillLight != null)
            {
                fillLight.Direction = new Vector3(0.7198464f, 0.3420201f, 0.6040227f);
                fillLight.DiffuseColor = new Vector3(0.9647059f, 0.7607844f, 0.4078432f);
                // The fill light gets zero specular colour, so it adds diffuse shading but no
                // highlights; the key and back lights reuse their diffuse colour as specular.
                fillLight.SpecularColor = Vector3.Zero;
                fillLight.Enabled = true;
            }

            if (backLight != null)
            {
                backLight.Direction = new Vector3(0.4545195f, -0.7660444f, 0.4545195f);
                backLight.DiffuseColor = new Vector3(0.3231373f, 0.3607844f, 0.3937255f);
                backLight.SpecularColor = new Vector3(0.3231373f, 0.3607844f, 0.3937255f);
                backLight.Enabled = true;
            }

            return GetAmbientColor();
        }

        /// <summary>
        /// Gives two point lights fixed positions, colours and attenuation, then leaves both
        /// disabled.
        /// </summary>
        internal static void ConfigurePointLights(LightBinding firstLight, LightBinding secondLight)
        {
            if (firstLight != null)
            {
                firstLight.Position = new Vector3(0, 0, -10);
                firstLight.Color = new Vector3(1f, 0.9607844f, 0.8078432f);

                firstLight.SetAttenuation(0, 1, 0, 0);

                // Enabled is set last. On a binding that starts disabled, the position and
                // attenuation writes above stay cached and are not sent to the effect. Color is
                // the exception, since its setter always writes.
                firstLight.Enabled = false;
            }

            if (secondLight != null)
            {
                secondLight.Position = new Vector3(-10, -10, -10);
                secondLight.Color = new Vector3(0.9647059f, 0.7607844f, 0.4078432f);

                secondLight.SetAttenuation(0, 1, 0, 0);

                secondLight.Enabled = false;
            }
        }

       /// <summary>
       /// Fixed ambient colour, also returned by SetupDirectionalLights so both stay in step.
       /// </summary>
       public static Vector3 GetAmbientColor()
        {
            return new Vector3(0.05333332f, 0.09882354f, 0.1819608f);
        }
        
        /// <summary>
        /// Recomputes world-view-projection and the fog vector only when their dirty bits are set,
        /// and returns the flags with the handled bits cleared. worldView is an in/out cache. It is
        /// rewritten only when WorldViewProjection is dirty, otherwise the fog step reads the
        /// caller's previous value, so the caller must keep it between calls.
        /// </summary>
        internal static ItemFlags ApplyWorldViewProjection(
            ItemFlags dirtyFlags, 
            ref Matrix world, 
            ref Matrix view, 
            ref Matrix projection, 
            ref Matrix worldView, 
            bool fogEnabled, 
            float fogStart,
            float fogEnd,
            EffectParameter worldViewProjectionParameter, 
            EffectParameter fogVectorParameter)
        {
            if ((dirtyFlags & ItemFlags.WorldViewProjection) != 0)
            {
                // worldView is computed first and kept because the fog step below needs it.
                // Recomputing it only here means fog stays right only if the caller marks
                // WorldViewProjection dirty whenever world or view changes.
                Matrix.Multiply(ref world, ref view, out worldView);

                Matrix worldViewProjection;
                Matrix.Multiply(ref worldView, ref projection, out worldViewProjection);

                worldViewProjectionParameter.SetValue(worldViewProjection);

                dirtyFlags &= (~ItemFlags.WorldViewProjection);
            }

            // When fog is on, either a fog parameter change or the enable switch itself forces the
            // fog vector to be rebuilt.
            if (fogEnabled)
            {
                if ((dirtyFlags & (ItemFlags.Fog | ItemFlags.FogEnabled)) != 0)
                {
                    SetFogVector(ref worldView, fogStart, fogEnd, fogVectorParameter);
                    dirtyFlags &= (~(ItemFlags.Fog | ItemFlags.FogEnabled));
                }
            }
            else
            {
                // When fog is off, a zero vector is written once and only FogEnabled is cleared. A
                // pending Fog bit stays set, so the vector is rebuilt when fog is turned back on.
                if ((dirtyFlags & ItemFlags.FogEnabled) != 0)
                {
                    fogVectorParameter.SetValue(Vector4.Zero);
                    dirtyFlags &= (~ItemFlags.FogEnabled);
                }
            }

            return dirtyFlags;
        }

        /// <summary>
        /// Builds a vector that, dotted with an object-space position (w = 1), gives a linear fog
        /// amount from the position's view-space depth. Column 3 of worldView supplies that depth.
        /// </summary>
        private static void SetFogVector(ref Matrix worldView, float fogStart, float fogEnd, EffectParameter fogVectorParameter)
        {
            // When start equals end, the scale below would divide by zero. The vector (0,0,0,1)
            // instead gives a constant 1 for every position.
            if (fogStart == fogEnd)
            {
                fogVectorParameter.SetValue(new Vector4(0, 0, 0, 1));
                return;
            }

            // Example: with fogStart 10 and fogEnd 20, scale is -0.1. A view depth z of -10 gives
            // (-10 + 10) * -0.1 = 0, and z = -20 gives (-20 + 10) * -0.1 = 1.
            float scale = 1f / (fogStart - fogEnd);

            Vector4 fogVector;
            fogVector = new Vector4();

            // M13, M23, M33 and M43 are the terms that produce view-space z from x, y, z and 1, so
            // each is scaled and the start offset is folded into W.
            fogVector.X = worldView.M13 * scale;
            fogVector.Y = worldView.M23 * scale;
            fogVector.Z = worldView.M33 * scale;
            fogVector.W = (worldView.M43 + fogStart) * scale;

            fogVectorParameter.SetValue(fogVector);
        }

        /// <summary>
        /// Recomputes the world matrix, its inverse transpose and the eye position when their dirty
        /// bits are set, and returns the flags with those bits cleared.
        /// </summary>
        internal static ItemFlags ApplyInverseMatrices(
            ItemFlags dirtyFlags, 
            ref Matrix world, 
            ref Matrix view, 
            EffectParameter worldParameter, 
            EffectParameter worldInverseTransposeParameter, 
            EffectParameter eyePositionParameter)
        {
            if ((dirtyFlags & ItemFlags.World) != 0)
            {
                Matrix worldInverse;
                // Normals need the inverse transpose of world so they stay perpendicular to
                // surfaces under non-uniform scale. A world matrix that cannot be inverted gives
                // an unusable result here.
                Matrix.Invert(ref world, out worldInverse);

                Matrix worldInverseTranspose;
                Matrix.Transpose(ref worldInverse, out worldInverseTranspose);

                worldParameter.SetValue(world);
                worldInverseTransposeParameter.SetValue(worldInverseTranspose);

                dirtyFlags &= (~ItemFlags.World);
            }

            if ((dirtyFlags & ItemFlags.EyePosition) != 0)
            {
                Matrix viewInverse;
                // The camera's world position is the translation of the inverted view matrix. For
                // example, a view that translates by (0, 0, -5) gives an eye position of (0, 0,
                // 5).
                Matrix.Invert(ref view, out viewInverse);
                eyePositionParameter.SetValue(viewInverse.Translation);

                dirtyFlags &= (~ItemFlags.EyePosition);
            }

            return dirtyFlags;
        }

        /// <summary>
        /// Writes material colours premultiplied by alpha. With lighting on, ambient times diffuse
        /// is folded into emissive. With lighting off, emissive is added straight into diffuse and
        /// no emissive parameter is written.
        /// </summary>
        internal static void ApplyLightParameters(bool lightingEnabled, float alpha, ref Vector3 diffuseColor, ref Vector3 emissiveColor, ref Vector3 ambientLightColor, EffectParameter diffuseColorParameter, EffectParameter emissiveColorParameter)
        {
            if (lightingEnabled)
            {
                Vector4 diffuse;
                Vector3 emissive;
                diffuse = new Vector4();
                emissive = new Vector3();

                // Premultiplied alpha. For example, diffuse (1, 0.5, 0) at alpha 0.5 becomes (0.5,
                // 0.25, 0, 0.5).
                diffuse.X = diffuseColor.X * alpha;
                diffuse.Y = diffuseColor.Y * alpha;
                diffuse.Z = diffuseColor.Z * alpha;
                diffuse.W = alpha;

                // Ambient lighting is baked into emissive. With emissive 0, ambient 0.1 on every
                // channel, diffuse (1, 0.5, 0) and alpha 0.5, the result is (0.05, 0.025, 0).
                emissive.X = (emissiveColor.X + ambientLightColor.X * diffuseColor.X) * alpha;
                emissive.Y = (emissiveColor.Y + ambientLightColor.Y * diffuseColor.Y) * alpha;
                emissive.Z = (emissiveColor.Z + ambientLightColor.Z * diffuseColor.Z) * alpha;

                diffuseColorParameter.SetValue(diffuse);
                emissiveColorParameter.SetValue(emissive);
            }
            else
            {
                Vector4 diffuse;
                diffuse = new Vector4();

                // Unlit path: ambient is ignored, and diffuse plus emissive are merged into one
                // colour premultiplied by alpha.
                diffuse.X = (diffuseColor.X + emissiveColor.X) * alpha;
                diffuse.Y = (diffuseColor.Y + emissiveColor.Y) * alpha;
                diffuse.Z = (diffuseColor.Z + emissiveColor.Z) * alpha;
                diffuse.W = alpha;

                diffuseColorParameter.SetValue(diffuse);
            }
        }
    }

    /// <summary>
    /// Caches one point light's position, colour and attenuation and mirrors them into optional
    /// effect parameters. Any parameter may be null, and writes to it are then skipped.
    /// </summary>
    public sealed class LightBinding
    {
        internal EffectParameter PositionParameter;
        internal EffectParameter ColorParameter;
        internal EffectParameter AttenuationParameter;

        private Vector3 position;
        private Vector3 color;
        private Vector4 attenuation;

        private bool enabled;

        public LightBinding(EffectParameter colorParameter, EffectParameter positionParameter, EffectParameter attenuationParameter, LightBinding cloneSource)
        {
            this.PositionParameter = positionParameter;
            this.ColorParameter = colorParameter;
            this.AttenuationParameter = attenuationParameter;

            // With a clone source, the cached values and enabled state are copied but nothing is
            // written to the effect. The new parameters receive values only on the next setter
            // call or Enabled change.
            if (cloneSource != null)
            {
                this.position = cloneSource.position;
                this.color = cloneSource.color;
                this.attenuation = cloneSource.attenuation;
                this.enabled = cloneSource.enabled;
            }
            else
            {
                this.PositionParameter = positionParameter;
                this.ColorParameter = colorParameter;
                this.AttenuationParameter = attenuationParameter;
            }
        }

        public Vector3 Position
        {
            get { return this.position; }
            set
            {
                this.position = value;

                // Position is only cached while disabled. Enabled sends the cached value when the
                // light is switched on.
                if (this.enabled)
                {
                    if (this.PositionParameter != null)
                        this.PositionParameter.SetValue(this.position);
                }
            }
        }

        public Vector3 Color
        {
            get { return this.color; }
            set
            {
                this.color = value;

                // Colour is written whether or not the light is enabled, unlike position and
                // attenuation.
                if (this.ColorParameter != null)
                    this.ColorParameter.SetValue(this.color);
            }
        }

        public float AttenuationX
        {
            get { return this.attenuation.X; }
            set
            {
                this.attenuation.X = value;

                // Each attenuation component setter writes the whole four-component vector, so the
                // other three cached components go out with it.
                if (this.enabled)
                {
                    if (this.AttenuationParameter != null)
                        this.AttenuationParameter.SetValue(this.attenuation);
                }
            }
        }

        public float AttenuationY
        {
            get { return this.attenuation.Y; }
            set
            {
                this.attenuation.Y = value;

                if (this.enabled)
                {
                    if (this.AttenuationParameter != null)
                        this.AttenuationParameter.SetValue(this.attenuation);
                }
            }
        }

        public float AttenuationZ
        {
            get { return this.attenuation.Z; }
            set
            {
                this.attenuation.Z = value;

                if (this.enabled)
                {
                    if (this.AttenuationParameter != null)
                        this.AttenuationParameter.SetValue(this.attenuation);
                }
            }
        }

        public float AttenuationW
        {
            get { return this.attenuation.W; }
            set
            {
                this.attenuation.W = value;

                if (this.enabled)
                {
                    if (this.AttenuationParameter != null)
                        this.AttenuationParameter.SetValue(this.attenuation);
                }
            }
        }

        /// <summary>
        /// Sets all four attenuation components and writes once, rather than four times through the
        /// single-component setters.
        /// </summary>
        public void SetAttenuation(float x, float y, float z, float w)
        {
            this.attenuation.X = x;
            this.attenuation.Y = y;
            this.attenuation.Z = z;
            this.attenuation.W = w;

            if (this.enabled)
            {
                if (this.AttenuationParameter != null)
                    this.AttenuationParameter.SetValue(this.attenuation);
            }
        }

        /// <summary>
        /// Only a real change acts. Turning on writes the cached position and attenuation. Turning
        /// off writes zeros while keeping the cached values, so a later enable restores them.
        /// </summary>
        public bool Enabled
        {
            get { return this.enabled; }
            set
            {
                if (this.enabled != value)
                {
                    this.enabled = value;

                    if (this.enabled)
                    {
                        if (this.PositionParameter != null)
                            this.PositionParameter.SetValue(this.position);
                        if (this.AttenuationParameter != null)
                            this.AttenuationParameter.SetValue(this.attenuation);
                    }
                    else
                    {
                        // Disabling zeroes position and attenuation in the effect but leaves the
                        // colour parameter as it was.
                        if (this.PositionParameter != null)
                            this.PositionParameter.SetValue(Vector3.Zero);
                        if (this.AttenuationParameter != null)
                            this.AttenuationParameter.SetValue(Vector4.Zero);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Process-wide singleton that reads the point-light shader bytecode from the title container
    /// once and then serves the cached array.
    /// </summary>
    class ShaderBytecodeLoader
    {
        public static readonly ShaderBytecodeLoader Instance = new ShaderBytecodeLoader("Content/Graphics/Shaders/PointLightsEffect.ogl.mgfxo");

        private const string ShaderPath = "Content/Graphics/Shaders/PointLightsEffect.ogl.mgfxo";

        private readonly string path;
        /// <summary>
        /// volatile so a thread that sees a non-null array outside the lock also sees its full
        /// contents.
        /// </summary>
        private volatile byte[] bytecode;
        private readonly object syncRoot = new Object();

        private ShaderBytecodeLoader(string path) { this.path = path; }

        public byte[] Bytecode
        {
            get
            {
                // Double-checked locking: the check outside the lock avoids locking after the
                // first load, and the check inside stops a second load by a thread that waited on
                // the lock.
                if (this.bytecode == null)
                {
                    lock (this.syncRoot)
                    {
                        if (this.bytecode != null)
                            return this.bytecode;

                        // If opening or copying throws, bytecode stays null and the next read
                        // tries again. Every caller receives the same array instance.
                        using (var stream = TitleContainer.OpenStream(this.path))
                        {
                            using (var memoryStream = new System.IO.MemoryStream())
                            {
                                stream.CopyTo(memoryStream);
                                this.bytecode = memoryStream.ToArray();
                            }
                        }
                    }
                }

                return this.bytecode;
            }
        }
    }

    /// <summary>
    /// One time slot of price data. HasData tells a slot created from a time alone apart from one
    /// holding rates.
    /// </summary>
    public class DataPoint
    {
        public DateTime Timestamp;
        public decimal Open;
        public decimal High;
        public decimal Low;
        public decimal Close;
        public decimal Volume;
        /// <summary>
        /// Every constructor, including the copying one, gets its own empty RateStatistics from
        /// this initializer. Metadata is never copied from a source.
        /// </summary>
        public RateStatistics Metadata = new RateStatistics();
        public bool HasData;

        /// <summary>
        /// Creates an empty slot. The rates remain zero and HasData is false until a SetRates call.
        /// </summary>
        public DataPoint(DateTime timestamp)
        {
            this.Timestamp = timestamp;
            this.HasData = false;
        }

        /// <summary>
        /// Copies the timestamp, rates and HasData flag, but not Metadata.
        /// </summary>
        public DataPoint(DataPoint source)
        {
            this.Timestamp = source.Timestamp;
            this.Open = source.Open;
            this.High = source.High;
            this.Low = source.Low;
            this.Close = source.Close;
            this.Volume = source.Volume;
            this.HasData = source.HasData;
        }

        public DataPoint(long unixSeconds, decimal open, decimal high, decimal low, decimal close, decimal volume)
        {
            this.Timestamp = UnixTimeExtensions.FromUnixSeconds(unixSeconds);
            this.Open = open;
            this.High = high;
            this.Low = low;
            this.Close = close;
            this.Volume = volume;
            this.HasData = true;
        }

        /// <summary>
        /// The double-to-decimal casts throw OverflowException for NaN, infinity or values outside
        /// decimal's range. The same holds for the other double overloads below.
        /// </summary>
        public DataPoint(long unixSeconds, double open, double high, double low, double close, double volume)
        {
            this.Timestamp = UnixTimeExtensions.FromUnixSeconds(unixSeconds);
            this.Open = (decimal)open;
            this.High = (decimal)high;
            this.Low = (decimal)low;
            this.Close = (decimal)close;
            this.Volume = (decimal)volume;
            this.HasData = true;
        }

        public DataPoint(DateTime timestamp, decimal open, decimal high, decimal low, decimal close, decimal volume)
        {
            this.Timestamp = timestamp;
            this.Open = open;
            this.High = high;
            this.Low = low;
            this.Close = close;
            this.Volume = volume;
            this.HasData = true;
        }

        public DataPoint(DateTime timestamp, double open, double high, double low, double close, double volume)
        {
            this.Timestamp = timestamp;
            this.Open = (decimal)open;
            this.High = (decimal)high;
            this.Low = (decimal)low;
            this.Close = (decimal)close;
            this.Volume = (decimal)volume;
            this.HasData = true;
        }

        public void SetRates(decimal open, decimal high, decimal low, decimal close, decimal volume)
        {
            this.Open = open;
            this.High = high;
            this.Low = low;
            this.Close = close;
            this.Volume = volume;
            this.HasData = true;
        }

        public void SetRates(double open, double high, double low, double close, double volume)
        {
            this.Open = (decimal)open;
            this.High = (decimal)high;
            this.Low = (decimal)low;
            this.Close = (decimal)close;
            this.Volume = (decimal)volume;
            this.HasData = true;
        }

        /// <summary>
        /// The four-rate overloads leave Volume at its previous value and still set HasData.
        /// </summary>
        public void SetRates(decimal open, decimal high, decimal low, decimal close)
        {
            this.Open = open;
            this.High = high;
            this.Low = low;
            this.Close = close;
            this.HasData = true;
        }

        public void SetRates(double open, double high, double low, double close)
        {
            this.Open = (decimal)open;
            this.High = (decimal)high;
            this.Low = (decimal)low;
            this.Close = (decimal)close;
            this.HasData = true;
        }

        /// <summary>
        /// Copies rates and HasData but keeps this slot's timestamp unless copyTimestamp is true.
        /// Metadata is not touched.
        /// </summary>
        public void CopyFrom(DataPoint source, bool copyTimestamp = false)
        {
            this.Open = source.Open;
            this.High = source.High;
            this.Low = source.Low;
            this.Close = source.Close;
            this.Volume = source.Volume;
            this.HasData = source.HasData;

            if (copyTimestamp == true)
                this.Timestamp = source.Timestamp;
        }

        /// <summary>
        /// Checks the bar in a fixed order and returns false at the first failure. With fixRates, a
        /// bad high or low is repaired in place instead of failing. Those repairs stay even if the
        /// volume check then fails.
        /// </summary>
        public bool Validate(bool fixRates, bool report = true, bool condition = false)
        {
            // Timestamps before 1 January 1500, including default(DateTime), count as bad.
            if (this.Timestamp < new DateTime(1500, 1, 1))
            {
                if (report)
                    Log2.ReportCondition(condition, "Bad time. [" + this + "]");

                return false;
            }

            // Non-positive open or close always fails, because the high/low repair below needs a
            // valid close to copy.
            if (this.Open <= 0m || this.Close <= 0m)
            {
                if (report)
                    Log2.ReportCondition(condition, "Rates are zero. [" + this + "]");

                return false;
            }

            // Only Close is compared with High. For example, O = 1.2, H = 1.1, L = 1.0, C = 1.15
            // has C > H, so fixRates sets H to 1.15. Open above High is not caught. From here on,
            // messages are logged even when report is false.
            if (this.High <= 0m || this.Close > this.High)
            {
                if (!fixRates)
                {
                    Log2.ReportCondition(condition, "H Rate Problem. [" + this + "]");
                    return false;
                }
                else
                {
                    Log2.Warn("H Rate Problem. [" + this + "] Fixing...");
                    this.High = Close;
                }
            }

            // Mirror of the high check. A non-positive low, or a close below the low, sets Low to
            // Close when fixing.
            if (this.Low <= 0m || this.Close < this.Low)
            {
                if (!fixRates)
                {
                    Log2.ReportCondition(condition, "L Rate Problem. [" + this + "]");
                    return false;
                }
                else
                {
                    Log2.Warn("L Rate Problem. [" + this + "] Fixing...");
                    this.Low = this.Close;
                }
            }

            // A negative volume always fails, even with fixRates. Zero volume passes.
            if (this.Volume < 0m)
            {
                Log2.ReportCondition(condition, "Volume is negative. [" + this + "]");
                return false;
            }

            return true;
        }

        public string FormatRates(string format = "N8")
        {
            return "[ " + this.Open.ToString(format) + ", " + this.High.ToString(format) + ", " + this.Low.ToString(format) + ", " + this.Close.ToString(format) + " ]";
        }

        /// <summary>
        /// The slash and colon in these date patterns are culture-sensitive separators, so the
        /// output depends on the current culture.
        /// </summary>
        public string FormatWithVolume(string format = "N8")
        {
            if (!this.HasData)
                return this.Timestamp.ToString("d/MM/yyyy HH:mm") + " > [ no data ]";

            return this.Timestamp.ToString("d/MM/yyyy HH:mm") + " > " + this.FormatRates(format) + ", V: " + this.Volume.ToString("N3");
        }

        /// <summary>
        /// Same text as FormatWithVolume with the default N8 format, so any log message that embeds
        /// this object shows eight-decimal rates.
        /// </summary>
        public override string ToString()
        {
            if (!this.HasData)
                return this.Timestamp.ToString("d/MM/yyyy HH:mm") + " > [ no data ]";

            return this.Timestamp.ToString("d/MM/yyyy HH:mm") + " > " + this.FormatRates("N8") + ", V: " + this.Volume.ToString("N3");
        }

        public string FormatShort()
        {
            if (!this.HasData)
                return this.Timestamp.ToString("d/MM HH:mm") + " > [ no data ]";

            // Close uses decimal's default ToString, so it prints with its stored scale rather
            // than a fixed number of decimals.
            return this.Timestamp.ToString("d/MM HH:mm") + " > " + this.Close.ToString() + ", " + this.Volume.ToString("N2");
        }

        public string FormatShortWith(string format)
        {
            if (!this.HasData)
                return this.Timestamp.ToString("d/MM HH:mm") + " > [ no data ]";

            return this.Timestamp.ToString("d/MM HH:mm") + " > " + this.Close.ToString(format) + ", " + this.Volume.ToString("N2");
        }
    }

    /// <summary>
    /// Summary figures attached to a DataPoint through Metadata. Deviation is a double, while the
    /// other fields are decimals.
    /// </summary>
    public class RateStatistics
    {
        public decimal Average;
        public decimal Median;
        public double Deviation;
        public decimal Variance;
        public decimal Spread;
        public decimal Margin;
    }
}
