/*
 * Holds a boolean as one signed byte in a packed sequential struct, matching a one-byte native
 * bool layout. Implicit conversions let it be assigned from bool or byte, where any non-zero byte
 * counts as true, and read back as bool, where any non-zero Value is true.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

using App;

namespace Engine
{
    /// <summary>
    /// A boolean byte that can inter operate with its representation in c++.
    /// </summary>
    [Obfuscation(ApplyToMembers = false)]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BoolOneByte
    {
        /// <summary>
        /// The value.
        /// </summary>
        [Obfuscation]
        public SByte Value;
        public BoolOneByte(Boolean value)
        {
            Value = BoolExtensions.ToSByte(value);
        }
        public static implicit operator BoolOneByte(Boolean value)
        {
            var result = new BoolOneByte(value);
            return result;
        }
        public static implicit operator BoolOneByte(Byte value)
        {
            var result = new BoolOneByte(value != 0);
            return result;
        }
        public static implicit operator Boolean(BoolOneByte value)
        {
            var result = !ReferenceEquals(value, null) &&
                value.Value != 0;
            return result;
        }
        public override string ToString()
        {
            var result = Value > 0 ? "Yes" : "No";
            return result;
        }
    }
}
