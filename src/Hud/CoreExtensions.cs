/*
 * Small helpers for XNA math types and byte arrays. The Matrix helpers compare elements exactly
 * and build a rotation from three angles; the Viewport helper formats its position and size; the
 * Vector helpers take the vector by ref, so their writes change the caller's variable in place.
 * The byte helpers validate their range, log problems and exceptions through App.Log2, and return
 * null or false instead of throwing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Utility function repository.
/// </summary>
namespace Hud
{
    /// <summary>
    /// Condensed math.
    /// </summary>
    public static class MatrixExtensions
    {
        /// <summary>
        /// Exact float comparison of all 16 elements with no tolerance; a NaN element makes the
        /// result false, and 0 and -0 count as equal.
        /// </summary>
        public static bool IsEqualTo(this ref Matrix matrix, ref Matrix other)
        {
            if (matrix.M11 == other.M11 && matrix.M22 == other.M22 && matrix.M33 == other.M33 && matrix.M44 == other.M44 && matrix.M12 == other.M12 && matrix.M13 == other.M13 && matrix.M14 == other.M14 && matrix.M21 == other.M21 && matrix.M23 == other.M23 && matrix.M24 == other.M24 && matrix.M31 == other.M31 && matrix.M32 == other.M32 && matrix.M34 == other.M34 && matrix.M41 == other.M41 && matrix.M42 == other.M42 && matrix.M43 == other.M43)
            {
                return true;
            }
            return false;
        }
        public static bool IsIdentity(this ref Matrix matrix)
        {
            // Exact test: a value such as 0.9999999 on the diagonal, left over from rounding,
            // already makes the result false.
            if (matrix.M11 != 1f || matrix.M22 != 1f || matrix.M33 != 1f || matrix.M44 != 1f || matrix.M12 != 0f || matrix.M13 != 0f || matrix.M14 != 0f || matrix.M21 != 0f || matrix.M23 != 0f || matrix.M24 != 0f || matrix.M31 != 0f || matrix.M32 != 0f || matrix.M34 != 0f || matrix.M41 != 0f || matrix.M42 != 0f || matrix.M43 != 0f)
            {
                return false;
            }
            return true;
        }
        public static Matrix CreateRotation(in Vector3 rot)
        {
            // Passes the X, Y and Z components as angles in radians, since Math.Cos and Math.Sin
            // take radians.
            return CreateRotationXYZ(rot.X, rot.Y, rot.Z);
        }
        public static Matrix CreateRotationXYZ(float x, float y, float z)
        {
            float cosX = (float)Math.Cos((double)x);
            float sinX = (float)Math.Sin((double)x);
            float cosY = (float)Math.Cos((double)y);
            float sinY = (float)Math.Sin((double)y);
            float cosZ = (float)Math.Cos((double)z);
            float sinZ = (float)Math.Sin((double)z);
            float cosXsinY = cosX * sinY;
            float sinXsinY = sinX * sinY;
            // With all angles 0 every cosine is 1 and every sine 0, giving the identity. With y =
            // pi/2 only, cosY = 0 and sinY = 1, so the first row becomes 0, 0, 1 and the third row
            // -1, 0, 0. The fourth row and column stay 0, 0, 0, 1, so no translation is added.
            return new Matrix(cosY * cosZ, -cosY * sinZ, sinY, 0f, sinXsinY * cosZ + cosX * sinZ, -sinXsinY * sinZ + cosX * cosZ, -sinX * cosY, 0f, -cosXsinY * cosZ + sinX * sinZ, cosXsinY * sinZ + sinX * cosZ, cosX * cosY, 0f, 0f, 0f, 0f, 1f);
        }
    }
    /// <summary>
    /// Utility functions for Microsoft Xna.Framework.Graphics.
    /// </summary>
    public static class ViewportExtensions
    {
        public static string ToDisplayString(this ref Viewport viewport)
        {
            // A viewport at 0, 0 of 800 by 600 gives "[ 0, 0 ], [ 800 x 600 ]".
            return string.Format("[ {0}, {1} ], [ {2} x {3} ]", viewport.X, viewport.Y, viewport.Width, viewport.Height);
        }
    }
    /// <summary>
    /// Utility functions for Vector2.
    /// </summary>
    public static class Vector2Extensions
    {
        public static void Set(this ref Vector2 vector, float x, float y)
        {
            vector.X = x;
            vector.Y = y;
        }
    }
    /// <summary>
    /// Utility functions for Vector3.
    /// </summary>
    public static class Vector3Extensions
    {
        public static void Set(this ref Vector3 vector, float x, float y, float z)
        {
            vector.X = x;
            vector.Y = y;
            vector.Z = z;
        }
        public static void SetXY(this ref Vector3 vector, float x, float y)
        {
            // Z keeps its previous value.
            vector.X = x;
            vector.Y = y;
        }
        public static void SetFromVector2(this ref Vector3 vector, Vector2 source)
        {
            // Copies only X and Y from the Vector2; Z is left as it was.
            vector.X = source.X;
            vector.Y = source.Y;
        }
    }
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// Called as a plain static method, not as an extension. Source length 10, offset 4, count
        /// 6 passes because 10 is not greater than 10 and returns 6 bytes; count 7 fails the range
        /// check and gives null. Count 0 returns an empty array.
        /// </summary>
        public static byte[] Slice(byte[] source, int offset, int count)
        {
            if (source == null || offset < 0)
            {
                App.Log2.ReportIncorrectParameters(null);
                return null;
            }
            if (offset + count > source.Length)
            {
                App.Log2.Error("Range not in source: " + offset.ToString() + " + " + count.ToString() + " > " + source.Length.ToString());
                return null;
            }
            try
            {
                // A negative count makes this allocation throw, and the catch turns that into a
                // logged null.
                byte[] result = new byte[count];
                Array.Copy(source, offset, result, 0, count);
                return result;
            }
            catch (Exception ex)
            {
                App.Log2.LogException(ex, null);
                return null;
            }
        }
        /// <summary>
        /// target is passed by ref because Array.Resize replaces it with a new, longer array; other
        /// references to the old array still see the old bytes. Target length 3 with source offset
        /// 1 and count 2 grows target to 5, and source[1] and source[2] land at positions 3 and 4.
        /// </summary>
        public static bool AppendRange(ref byte[] target, byte[] source, int offset, int count)
        {
            if (target == null || source == null || offset < 0)
            {
                App.Log2.ReportIncorrectParameters(null);
                return false;
            }
            if (offset + count > source.Length)
            {
                App.Log2.Error("Range not in source: " + offset.ToString() + " + " + count.ToString() + " > " + source.Length.ToString());
                return false;
            }
            int oldLength = target.Length;
            try
            {
                // A negative count makes Resize throw before target is replaced, so target keeps
                // its old length and false is returned.
                Array.Resize<byte>(ref target, oldLength + count);
                Array.Copy(source, offset, target, oldLength, count);
            }
            catch (Exception ex)
            {
                App.Log2.LogException(ex, null);
                return false;
            }
            return true;
        }
    }
}
