using ProtoBuf;

namespace Engine
{
    /// <summary>
    /// Represents the x and y components of a two-dimensional vector.
    /// </summary>
    [ProtoContract]
    [System.Reflection.Obfuscation(ApplyToMembers = false)]
    public struct SerializableVector2
    {
        /// <summary>Component along the x-axis.</summary>
        [ProtoMember(1)]
        [System.Reflection.Obfuscation]
        public float X;
        /// <summary>Component along the y-axis.</summary>
        [ProtoMember(2)]
        [System.Reflection.Obfuscation]
        public float Y;

        public SerializableVector2(float xParam, float yParam)
        {
            X = xParam;
            Y = yParam;
        }

        /// <summary>
        /// Interpolating floats uses the current culture, so the decimal separator can differ
        /// between devices.
        /// </summary>
        public override string ToString() => $"[{X}, {Y}]";

        /// <summary>
        /// The ProtoMember numbers 1 and 2 identify X and Y in stored data. Both conversions copy
        /// the components, so changing the result leaves the source unchanged.
        /// </summary>
        public static implicit operator Microsoft.Xna.Framework.Vector2(SerializableVector2 x)
        { return new Microsoft.Xna.Framework.Vector2(x.X, x.Y); }

        public static implicit operator SerializableVector2(Microsoft.Xna.Framework.Vector2 x)
        { return new SerializableVector2(x.X, x.Y); }
    }

}
