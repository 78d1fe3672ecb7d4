using ProtoBuf;

namespace Engine
{
    /// <summary>
    /// Represents the x, y and z components of a three-dimensional vector.
    /// </summary>
    [ProtoContract]
    [System.Reflection.Obfuscation(ApplyToMembers = false)]
    public struct SerializableVector3
    {
        /// <summary>Component along the x-axis.</summary>
        [ProtoMember(1)]
        [System.Reflection.Obfuscation]
        public float X;
        /// <summary>Component along the y-axis.</summary>
        [ProtoMember(2)]
        [System.Reflection.Obfuscation]
        public float Y;
        /// <summary>Component along the z-axis.</summary>
        [ProtoMember(3)]
        [System.Reflection.Obfuscation]
        public float Z;

        public SerializableVector3(float xParam, float yParam, float zParam)
        {
            X = xParam;
            Y = yParam;
            Z = zParam;
        }

        /// <summary>
        /// Interpolating floats uses the current culture, so the decimal separator can differ
        /// between devices.
        /// </summary>
        public override string ToString() => $"[{X}, {Y}, {Z}]";

        /// <summary>
        /// The ProtoMember numbers 1, 2 and 3 identify the fields in stored data, so they must not
        /// be renumbered or reused. The implicit conversions copy all three components both ways,
        /// so this struct can stand in for the MonoGame Vector3.
        /// </summary>
        public static implicit operator Microsoft.Xna.Framework.Vector3(SerializableVector3 x)
        { return new Microsoft.Xna.Framework.Vector3(x.X, x.Y, x.Z); }

        public static implicit operator SerializableVector3(Microsoft.Xna.Framework.Vector3 x)
        { return new SerializableVector3(x.X, x.Y, x.Z); }

        /// <summary>Sets the x, y and z components of the Vector3.</summary>
        /// <param name="xParam">First component of the vector.</param>
        /// <param name="yParam">Second component of the vector.</param>
        /// <param name="zParam">Third component of the vector.</param>
        public void Assign(float xParam, float yParam, float zParam)
        {
            X = xParam;
            Y = yParam;
            Z = zParam;
        }
    }

}
