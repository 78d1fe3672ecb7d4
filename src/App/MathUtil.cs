/*
 * Collects the game's shared numeric helpers as static methods on MathUtil: rounding, clamping,
 * angle wrapping and interpolation, easing curves, plane and triangle geometry on XNA vectors,
 * power-of-two sizing for ISize, and point-in-rectangle tests against Dimension. Apart from
 * constants the methods hold no state. Several build on one another: Angle feeds AngleFromPoints,
 * AngleDifference feeds InterpolateAngle, and NextPowerOfTwo and PreviousPowerOfTwo feed the
 * nearest-power and ISize helpers. Bad component indices, unsupported decimal counts and
 * out-of-range easing inputs are reported through Log2 rather than by throwing.
 */
using System;
using Engine;
using Microsoft.Xna.Framework;

namespace App
{
   public class MathUtil
   {
      /// <summary>
      /// IsZero and HasValidRange treat a range whose Min and Max are both zero as empty.
      /// </summary>
      public struct Range
      {
         public float Min;
         public float Max;
         public bool IsZero()
         {
            if (Min == 0f && Max == 0f)
               return true;
            return false;
         }
      }

      /// <summary>
      /// Range is a struct, so GetComponent hands back a copy, and changes to one axis must go
      /// through SetComponent.
      /// </summary>
      public struct Range3
      {
         public Range X;
         public Range Y;
         public Range Z;
         public bool IsZero()
         {
            if (X.IsZero() && Y.IsZero() && Z.IsZero())
               return true;
            return false;
         }
         /// <summary>
         /// Index 0, 1 or 2 selects X, Y or Z. Any other index is logged and answered with a zeroed
         /// Range, which IsZero reports as zero.
         /// </summary>
         public Range GetComponent(int i)
         {
            if (i == 0)
               return X;
            if (i == 1)
               return Y;
            if (i == 2)
               return Z;
            Log2.Error("Bad component: " + i.ToString());
            return new Range();

         }
         /// <summary>
         /// Uses the same indexing as GetComponent. A bad index is logged and leaves all three axes
         /// unchanged.
         /// </summary>
         public void SetComponent(int i, float min, float max)
         {
            if (i == 0)
            {
               X.Min = min;
               X.Max = max;
               return;
            }
            if (i == 1)
            {
               Y.Min = min;
               Y.Max = max;
               return;
            }
            if (i == 2)
            {
               Z.Min = min;
               Z.Max = max;
               return;
            }
            Log2.Error("Bad component: " + i.ToString());
         }
      }

      public struct Plane
      {
         public float NormalX;
         public float NormalY;
         public float NormalZ;
         public float Offset;
      }

      /// <summary>
      /// C# constants may refer to ones declared later, so HalfPi can use Pi here.
      /// </summary>
      public const float HalfPi = Pi / 2f;
      public const float Pi = (float)System.Math.PI;
      public const float ThreeHalfPi = 4.712389f;
      public const float TwoPi = 2.0f * Pi;
      public const float FourPi = 4.0f * Pi;
      public const float DegreesPerRadian = 57.29578f;
      public const float RadiansPerDegree = 0.017453292f;
      public const float E = 2.7182817f;
      public const double EDouble = 2.718281828459045;
      /// <summary>
      /// This absolute tolerance is used by NearlyEqual and by the parallel-ray test in
      /// RayTriangleIntersect.
      /// </summary>
      private const float Epsilon = 0.000001f;


      /// <summary>
      /// Skipping the square root makes this cheaper than Length when only comparing sizes.
      /// </summary>
      public static float LengthSquared(in Vector3 v)
      {
         return (v.X * v.X + v.Y * v.Y + v.Z * v.Z);
      }
      public static float Length(in Vector3 v)
      {
         return (float)System.Math.Sqrt(LengthSquared(v));
      }
      public static float Distance(in Vector3 v1, in Vector3 v2)
      {
         var dx = v2.X - v1.X;
         var dy = v2.Y - v1.Y;
         var dz = v2.Z - v1.Z;
         return (float)System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
      }
      public static float Distance(float x1, float y1, float x2, float y2)
      {
         return Hypot(x2 - x1, y2 - y1);
      }
      public static float Hypot(float dx, float dy)
      {
         return (float)System.Math.Sqrt((dx * dx) + (dy * dy));
      }
      public static float Distance(in Vector2 a, in Vector2 b)
      {
         return Hypot(b.X - a.X, b.Y - a.Y);
      }
      public static float Dot(in Vector3 v1, in Vector3 v2)
      {
         return (v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z);
      }
      public static float Dot(in Vector2 v1, in Vector2 v2)
      {
         return (v1.X * v2.X + v1.Y * v2.Y);
      }
      /// <summary>
      /// Writes the right-handed cross product straight into c: (1,0,0) crossed with (0,1,0) gives
      /// (0,0,1).
      /// </summary>
      public static void Cross(out Vector3 c, in Vector3 v1, in Vector3 v2)
      {
         c.X = v1.Y * v2.Z - v1.Z * v2.Y;
         c.Y = v1.Z * v2.X - v1.X * v2.Z;
         c.Z = v1.X * v2.Y - v1.Y * v2.X;
      }
      public static int Abs(int n)
      {
         if (n < 0)
            return -n;
         else
            return n;
      }
      public static float Abs(float v)
      {
         if (v < 0)
            return -v;
         else
            return v;
      }
      public static double Abs(double v)
      {
         if (v < 0)
            return -v;
         else
            return v;
      }
      /// <summary>
      /// The tolerance is fixed rather than relative, so it does not grow with the size of x and y.
      /// </summary>
      public static bool NearlyEqual(float x, float y)
      {
         return System.Math.Abs(x - y) < Epsilon;
      }

      /// <summary>
      /// An exact .5 goes toward zero because the test is strictly greater than 0.5. So 2.5 gives
      /// 2, 2.6 gives 3, -2.6 gives -3 and -2.5 gives -2.
      /// </summary>
      public static int Round(float v)
      {
         if (v > 0f)
         {
            if (v - (int)v > 0.5)
               return (int)v + 1;
            return (int)v;
         }
         else
         {
            if (-v - (int)-v > 0.5)
               return (int)v - 1;
            return (int)v;
         }
      }
      /// <summary>
      /// Uses the same rounding rule as the float overload, applied to doubles.
      /// </summary>
      public static int Round(double v)
      {
         if (v > 0)
         {
            if (v - (int)v > 0.5)
               return (int)v + 1;
            return (int)v;
         }
         else
         {
            if (-v - (int)-v > 0.5)
               return (int)v - 1;
            return (int)v;
         }
      }
      /// <summary>
      /// Its body is identical to Round(double).
      /// </summary>
      public static int RoundToInt(double v)
      {
         if (v > 0)
         {
            if (v - (int)v > 0.5)
               return (int)v + 1;
            return (int)v;
         }
         else
         {
            if (-v - (int)-v > 0.5)
               return (int)v - 1;
            return (int)v;
         }
      }
      /// <summary>
      /// Rounds with the same rule as Round, then turns anything at or below zero into 0, so -3.7
      /// gives 0 and 4.6 gives 5.
      /// </summary>
      public static uint RoundToUInt(float v)
      {
         int v1;
         if (v > 0f)
         {
            if (v - (int)v > 0.5f)
               v1 = (int)v + 1;
            else v1 = (int)v;
         }
         else
         {
            if (-v - (int)-v > 0.5)
               v1 = (int)v - 1;
            else v1 = (int)v;
         }
         if (v1 <= 0)
            return 0;
         else
            return (uint)v1;
      }
      public static int Sign(float v)
      {
         if (v < 0)
            return -1;
         if (v > 0)
            return 1;
         return 0;
      }
      /// <summary>
      /// Zero counts as sharing a sign with both positive and negative values, so SameSign(0, -5)
      /// and SameSign(0, 5) are both true.
      /// </summary>
      public static bool SameSign(float a, float b)                          // Are 2 numbers of the same sign?
      {
         if ((a <= 0 && b <= 0))
            return true;
         if (a >= 0 && b >= 0)
            return true;
         return false;
      }
      public static void Swap(ref float a, ref float b)                        // Swap the number's over!
      {
         float t = a;
         a = b;
         b = t;
      }
      /// <summary>
      /// The range is half-open: from is inside and to is outside, so InRange(5, 0, 5) is false.
      /// </summary>
      public static bool InRange(int v, int from, int to)           // Does v lie in the range of from -> to?
      {
         if (v >= from && v < to)
            return true;
         return false;
      }
      /// <summary>
      /// Only three places are handled: 1.23456 becomes 1234.56, rounds to 1235 and comes back as
      /// 1.235. For any other count the call is logged and x is returned unchanged.
      /// </summary>
      public static float RoundToDecimals(float x, int decimalPlaces)            // Drop off all but 3 decimal places, for example. Rounds the 4th decimal up or down.
      {
         if (decimalPlaces == 3)
         {
            x *= 1000;
            x = MathUtil.Round(x);
            x /= 1000;
         }
         else
            Log2.Error("Num decimal places = " + decimalPlaces.ToString() + " is not implemented yet");
         return x;
      }
      /// <summary>
      /// When minValue exceeds maxValue the second test wins: Clamp(5, 10, 3) first becomes 10 and
      /// then 3.
      /// </summary>
      public static float Clamp(float v, float minValue, float maxValue)
      {
         if (v < minValue)
            v = minValue;
         if (v > maxValue)
            v = maxValue;
         return v;
      }
      public static int Clamp(int v, int minValue, int maxValue)
      {
         if (v < minValue)
            v = minValue;
         if (v > maxValue)
            v = maxValue;
         return v;
      }
      public static float Midpoint(float a, float b)
      {
         return a + (b - a) / 2f;
      }
      /// <summary>
      /// Follows (e^x - 1)/(e - 1), which maps 0 to 0 and 1 to 1 and rises slowly before
      /// steepening; 0.5 gives about 0.378. Values outside 0..1 only raise a warning and are still
      /// computed.
      /// </summary>
      public static float ExpEase(float x)
      {
         if (x == 0)
            return x;
         if (x < 0f)
            Log2.Warn("Value is negative.");
         if (x > 1f)
            Log2.Warn("Value is > 1.0.");
         return (float)((System.Math.Exp(x) - 1.0) / (E - 1f));
      }
      /// <summary>
      /// Feeding the curve into itself keeps both ends at 0 and 1 while bending it further: 0.5
      /// gives about 0.27.
      /// </summary>
      public static float DoubleExpEase(float x)
      {
        return ExpEase(ExpEase(x));
      }
      /// <summary>
      /// The normal is (p2 - p1) x (p3 - p1), and Offset is minus its dot product with p1, so every
      /// point x on the plane satisfies normal·x + Offset = 0. Collinear points give a zero normal.
      /// The normal is not unit length; NormalizePlane scales it so that SignedDistanceToPlane
      /// yields true distances.
      /// </summary>
      public static void PlaneFromPoints(in Vector3 p1, in Vector3 p2, in Vector3 p3, out Plane p)
      {
         float a1 = p2.X - p1.X;
         float b1 = p2.Y - p1.Y;
         float c1 = p2.Z - p1.Z;
         float a2 = p3.X - p1.X;
         float b2 = p3.Y - p1.Y;
         float c2 = p3.Z - p1.Z;
         float a = b1 * c2 - b2 * c1;
         float b = -(a1 * c2 - a2 * c1);
         float c = a1 * b2 - a2 * b1;
         p.NormalX = a;
         p.NormalY = b;
         p.NormalZ = c;
         p.Offset = -(p1.X * a + p1.Y * b + p1.Z * c);

      }
      /// <summary>
      /// Divides the normal and offset by the normal's length. A zero-length normal is left
      /// untouched instead of dividing by zero.
      /// </summary>
      public static void NormalizePlane(ref Plane p)
      {
         double flMag;

         flMag = p.NormalX * p.NormalX + p.NormalY * p.NormalY + p.NormalZ * p.NormalZ;
         flMag = System.Math.Sqrt(flMag);
         if (flMag == 0)
            return;
         p.NormalX = (float)(p.NormalX / flMag);
         p.NormalY = (float)(p.NormalY / flMag);
         p.NormalZ = (float)(p.NormalZ / flMag);
         p.Offset = (float)(p.Offset / flMag);

      }
      /// <summary>
      /// Copies the plane normal out and scales it to unit length with XNA's Vector3.Normalize.
      /// </summary>
      public static void PlaneNormal(in Plane p, out Vector3 n)
      {
         n.X = p.NormalX;
         n.Y = p.NormalY;
         n.Z = p.NormalZ;
         n.Normalize();
      }
      /// <summary>
      /// The result is positive on the side the normal points toward. It is a distance in world
      /// units only once the plane has been normalized.
      /// </summary>
      public static float SignedDistanceToPlane(in Plane p, in Vector3 pt)
      {
         return (p.NormalX * pt.X + p.NormalY * pt.Y + p.NormalZ * pt.Z + p.Offset);
      }
      /// <summary>
      /// Uses the same formula as the Vector2 overload, with p = (d, e), a = (f, g) and b = (h, i).
      /// </summary>
      public static float EdgeFunction(float d, float e, float f, float g, float h, float i)
      {
         return (g - i) * d + (h - f) * e + (f * i - h * g);
      }
      /// <summary>
      /// Returns twice the signed area of triangle p, a, b. With a = (0,0) and b = (1,0), p = (0,1)
      /// gives 1, p = (0,-1) gives -1, and points on the line give 0.
      /// </summary>
      public static float EdgeFunction(in Vector2 p, in Vector2 a, in Vector2 b)
      {
         return (a.Y - b.Y) * p.X + (b.X - a.X) * p.Y + (a.X * b.Y - b.X * a.Y);
      }
      /// <summary>
      /// Dividing the edge function by the length from a to b turns it into a signed perpendicular
      /// distance. When a and b coincide the length is zero, so the raw value is scaled by 100000
      /// instead.
      /// </summary>
      public static float SignedDistanceToLine(in Vector2 p, in Vector2 a, in Vector2 b)
      {
         var d = EdgeFunction(p, a, b);
         var l = (float)System.Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
         if (l == 0f)
            return d * 100000f;
         return d / l; //A bit like a signed Z value.
      }
      /// <summary>
      /// Crosses the line direction b - a with each point's offset from a. The dot of the two
      /// results is non-negative when both offsets turn the same way, so a point lying on the line
      /// counts as being on the same side.
      /// </summary>
      public static bool SameSideOfLine(in Vector3 p1, in Vector3 p2, in Vector3 a, in Vector3 b)
      {
         var bMinA = new Vector3(b.X - a.X, b.Y - a.Y, b.Z - a.Z);
         var p1MinA = new Vector3(p1.X - a.X, p1.Y - a.Y, p1.Z - a.Z);
         var p2MinA = new Vector3(p2.X - a.X, p2.Y - a.Y, p2.Z - a.Z);
         Cross(out var cp1, bMinA, p1MinA);
         Cross(out var cp2, bMinA, p2MinA);

         if (Dot(cp1, cp2) >= 0)
            return true;
         else
            return false;
      }
      /// <summary>
      /// Tests p against each edge, using the opposite vertex as the reference side. All three
      /// tests must pass, so points on an edge or a vertex count as inside.
      /// </summary>
      public static bool IsInsideTriangle(in Vector3 p, in Vector3 a, in Vector3 b, in Vector3 c)
      {
         if (SameSideOfLine(p, a, b, c))
            if (SameSideOfLine(p, b, a, c))
               if (SameSideOfLine(p, c, a, b))
                  return true;
         return false;
      }
      /// <summary>
      /// Gives the direction angle from (x1, y1) to (x2, y2).
      /// </summary>
      public static float AngleFromPoints(float x1, float y1, float x2, float y2)            // Result is between 0 and TwoPiConst
      {
         return Angle(x2 - x1, y2 - y1);
      }
      /// <summary>
      /// Axis-aligned cases are answered directly; otherwise Atan's result is shifted into the
      /// correct quadrant, so dx = -1, dy = 1 gives -π/4 + π = 3π/4. A zero vector gives 0, and the
      /// final loops keep the result in [0, 2π).
      /// </summary>
      public static float Angle(float dx, float dy)                                // Result is between 0 and TwoPiConst
      {
         float Result = 0.0f;
         if (dx == 0)
         {
            if (dy == 0)
               Result = 0;
            else
               if (dy > 0)
               Result = MathUtil.HalfPi;
            else
               Result = MathUtil.ThreeHalfPi;
         }
         else
         {
            if (dy == 0)
            {
               if (dx > 0)
                  Result = 0;
               else
                 Result = Pi;
            }
            else
            {
               if (dx < 0)
               {
                  Result = (float)System.Math.Atan(dy / dx) + Pi;
               }
               else
               {
                  if (dy < 0)
                     Result = (float)System.Math.Atan(dy / dx) + TwoPi;
                  else
                     Result = (float)System.Math.Atan(dy / dx);
               }
            }
         }
         while (Result < 0)
            Result += TwoPi;
         while (Result >= TwoPi)
            Result -= TwoPi;
         return Result;
      }
      /// <summary>
      /// These private helpers return new vectors and serve RayTriangleIntersect.
      /// </summary>
      private static Vector3 VMinus(in Vector3 a, in Vector3 b)
      {
         return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
      }
      private static Vector3 VCross(in Vector3 a, in Vector3 b)
      {
         return new Vector3((a.Y * b.Z) - (a.Z * b.Y), (a.Z * b.X) - (a.X * b.Z), (a.X * b.Y) - (a.Y * b.X));
      }
      private static float VDot(in Vector3 a, in Vector3 b)
      {
         return (a.X * b.X + a.Y * b.Y + a.Z * b.Z);
      }
      /// <summary>
      /// Computes the barycentric coordinates u and v of the hit, measured from v1 toward v2 and
      /// v3. Returns false when the ray is parallel to the triangle's plane, or when u, v or u + v
      /// fall outside 0..1.
      /// </summary>
      public static bool RayTriangleIntersect(in Vector3 orig, in Vector3 dir,
                                   in Vector3 v1, in Vector3 v2, in Vector3 v3,
                                   float t, out float u, out float v)
      {
         t = 0f;
         u = 0f;
         v = 0f;
         Vector3 edge1 = VMinus(v2, v1);
         Vector3 edge2 = VMinus(v3, v1);
         Vector3 tvec, pvec;
         pvec = VCross(dir, edge2);
         float det;
         det = VDot(edge1, pvec);
         // A determinant near zero means dir lies in the triangle's plane, so there is no single
         // hit point.
         if (det > -Epsilon && det < Epsilon)
            return false;
         float inv_det = 1.0f / det;
         tvec = VMinus(orig, v1);
         u = VDot(tvec, pvec) * inv_det;
         if (u < 0.0f || u > 1.0f)
            return false;
         Vector3 qvec;
         qvec = VCross(tvec, edge1);
         v = VDot(dir, qvec) * inv_det;
         if (v < 0.0f || u + v > 1.0f)
            return false;
         t = VDot(edge2, qvec) * inv_det;
         return true;
      }
      /// <summary>
      /// When the two angles lie on either side of π and more than π apart, the smaller one is
      /// lifted by 2π so the midpoint falls on the short arc. For example, start = 6 and end = 0.5
      /// give end = 6.783 and a midpoint of 6.392, which wraps to about 0.108. The loop then wraps
      /// the result into [0, 2π).
      /// </summary>
      public static float MidAngle(float start, float end)
      {
         if (start >= MathUtil.Pi && end <= MathUtil.Pi && start - end > MathUtil.Pi)         // Wrapping round PiConst
            end += Pi * 2f;
         else if (end >= MathUtil.Pi && start <= MathUtil.Pi && end - start > MathUtil.Pi)
            start += Pi * 2f;
         for (float Result = (end - start) / 2.0f + start; ; )
         {
            if (Result < 0)
               Result += TwoPi;
            else
               if (Result >= TwoPi)
               Result -= TwoPi;
            else
               return Result;
         }
      }

      // Returns a value between 0 and TWO_PI
      public static void WrapTo2Pi(ref float r)
      {
         // Each loop step moves by one full turn, so inputs far out of range take proportionally
         // more steps.
         while (r < 0)
            r = r + TwoPi;
         while (r >= TwoPi)
            r = r - TwoPi;
      }

      // Returns a value between -Pi and Pi
      public static void WrapToPi(ref float r)
      {
         // The lower bound is included and the upper bound excluded, so π wraps to -π.
         while (r < -Pi)
            r = r + TwoPi;
         while (r >= Pi)
            r = r - TwoPi;
      }
      // Returns a value between 0 and 360
      public static void WrapTo360(ref float r)
      {
         while (r < 0)
            r = r + 360;
         while (r >= 360)
            r = r - 360;
      }
      // Returns a value between -180 and 180
      public static void WrapTo180(ref float r)
      {
         // -180 is kept as it is, while 180 becomes -180.
         while (r < -180)
            r = r + 360;
         while (r >= 180)
            r = r - 360;
      }
      public static void Clamp01(ref float v)
      {
         if (v < 0)
            v = 0;
         if (v > 1f)
            v = 1f;
      }
      /// <summary>
      /// In this in-place variant, if min is above max the value ends up at max.
      /// </summary>
      public static void Clamp(ref float v, float min, float max)
      {
         if (v < min)
            v = min;
         if (v > max)
            v = max;
      }
      /// <summary>
      /// Differences smaller than π in size are returned as they are; larger ones are shifted by
      /// one full turn toward the short way round. For example, 6 and 0.5 differ by 5.5, which
      /// becomes 6 - 2π - 0.5 ≈ -0.783. Because only one turn is applied, the inputs must lie
      /// within one turn of each other. The comparisons use Pi, so the values are radians.
      /// </summary>
      public static float AngleDifference(float deg1, float deg2)
      {
         var deltaTheta = deg1 - deg2;
         var xx = Abs(deltaTheta);
         if (xx < Pi)
            return deltaTheta;
         if (deltaTheta >= Pi)
            return deg1 - TwoPi - deg2;
         return deg1 + TwoPi - deg2;
      }
      /// <summary>
      /// theta comes from Atan2 and so lies in -π..π, unlike Angle's 0..2π.
      /// </summary>
      public static void ToPolar(float x, float y, out double theta, out double r)
      {
         r = System.Math.Sqrt((x * x) + (y * y));
         theta = System.Math.Atan2(y, x);
      }
      /// <summary>
      /// Reverses ToPolar, turning an angle and radius back into x and y.
      /// </summary>
      public static void FromPolar(double theta, double r, out float x, out float y)
      {
         x = (float)(r * System.Math.Cos(theta));
         y = (float)(r * System.Math.Sin(theta));
      }
      /// <summary>
      /// Returns true as soon as any one axis is non-zero with Min not above Max; the remaining
      /// axes are not checked.
      /// </summary>
      public static bool HasValidRange(in Range3 rv )
      {
         if (((rv.X.Min != 0f || rv.X.Max != 0f) && rv.X.Min <= rv.X.Max) ||
             ((rv.Y.Min != 0f || rv.Y.Max != 0f) && rv.Y.Min <= rv.Y.Max) ||
             ((rv.Z.Min != 0f || rv.Z.Max != 0f) && rv.Z.Min <= rv.Z.Max))
            return true;
         return false;
      }
      /// <summary>
      /// Makes one RandomRangeFloat call per axis, with that axis's Min and Max.
      /// </summary>
      public static Vector3 SampleRanges(in Range3 rv)
      {
         return new Vector3(DesktopHelper.RandomRangeFloat(rv.X.Min, rv.X.Max, false), DesktopHelper.RandomRangeFloat(rv.Y.Min, rv.Y.Max, false), DesktopHelper.RandomRangeFloat(rv.Z.Min, rv.Z.Max, false));
      }

      /// <summary>
      /// Both ends are wrapped to [-π, π) and AngleDifference picks the short way, so the blend
      /// never sweeps the long way round. For example, from 3 to -3 at t = 0.25 the difference is
      /// about 0.283, and the result is about 3.071.
      /// </summary>
      public static float InterpolateAngle(float v0, float v1, float t)
      {
         if (v0 == v1)
         {
            return v0;
         }
         WrapToPi(ref v0);
         WrapToPi(ref v1);
         var dt = AngleDifference(v1, v0);
         dt = dt * t;
         dt = dt + v0;
         WrapToPi(ref dt);
         return dt;
      }

    /// <summary>
    /// t is not clamped, so values outside 0..1 extrapolate; 10 to 20 at t = 0.25 gives 12.5.
    /// </summary>
    public static float Lerp(float v0, float v1, float t)
      {
         if (v0 == v1)
         {
            return v0;
         }
         return v0 + (v1-v0) * t;
      }

      /// <summary>
      /// Equal endpoints return start unchanged; otherwise the result is start + (end - start)·t.
      /// </summary>
      public static Vector2 Lerp(in Vector2 start, in Vector2 end, float t)
    {
         if (start == end)
            return start;
      
         return start + ((end-start) * t);
    }

      public static Vector3 Lerp(in Vector3 start, in Vector3 end, float t)
    {
         if (start == end)
            return start;
      
         return start + ((end-start) * t);
    }

      /// <summary>
      /// Interpolates position and size componentwise, so the rectangle both moves and resizes.
      /// </summary>
      public static Dimension Lerp(in Dimension start, in Dimension end, float t)
    {
         if (start == end)
            return start;
      
       var nx = end.X -start.X;
       var ny = end.Y -start.Y;
       var nw = end.W -start.W;
       var nh = end.H -start.H;
       var nx1 = nx * t;
       var ny1 = ny * t;
       var nw1 = nw * t;
       var nh1 = nh * t;
         return new Dimension(nx1+start.X, ny1+start.Y, nw1+start.W, nh1+start.H);
    }

    /// <summary>
    /// Each of R, G, B and A moves independently from start toward end.
    /// </summary>
    public static ColourRGBA Lerp(in ColourRGBA start, in ColourRGBA end, float t)
    {
         if (start == end)
            return start;
      
       var nr = end.R -start.R;
       var ng = end.G -start.G;
       var nb = end.B -start.B;
       var na = end.A -start.A;
       var nr1 = nr * t;
       var ng1 = ng * t;
       var nb1 = nb * t;
       var na1 = na * t;
         return new ColourRGBA(nr1+start.R, ng1+start.G, nb1+start.B, na1+start.A); 
    }

      /// <summary>
      /// Doubles from 1 until reaching n, so exact powers come back unchanged, 5 gives 8, and 0 or
      /// 1 give 1.
      /// </summary>
      public static uint NextPowerOfTwo(uint n)
      {
         var p = 1u;
         while (p < n)
            p <<= 1;
         return p;
      }
      /// <summary>
      /// Floors log2(n - 1) and adds one: n = 5 gives 2 + 1 = 3, so 8; n = 8 floors 2.807 to 2,
      /// adds one, and also gives 8. Anything below 2 returns 1.
      /// </summary>
      public static int NextPowerOfTwo(int n)
      {
         if (n < 2)
            return 1;
         return (int)System.Math.Pow(2, (int)(System.Math.Log(n - 1, 2) + 1));
      }
      /// <summary>
      /// Floors log2(n), so n = 5 gives 4 and n = 8 gives 8. Anything below 1 returns 1.
      /// </summary>
      public static int PreviousPowerOfTwo(int n)
      {
         if (n < 1)
            return 1;
         return (int)System.Math.Pow(2, (int)System.Math.Log(n, 2));
      }
      /// <summary>
      /// Ties go to the lower power: 6 is 2 away from both 4 and 8 and returns 4, while 7 returns
      /// 8.
      /// </summary>
      public static int NearestPowerOfTwo(int n)
      {
         var p0 = NextPowerOfTwo(n);
         var p1 = PreviousPowerOfTwo(n);
         var diff0 = System.Math.Abs(n - p0);
         var diff1 = System.Math.Abs(n - p1);
         if (diff0 < diff1)
            return p0;
         return p1;
      }
      /// <summary>
      /// Uses the nearest power when n1 is at least n2 and otherwise rounds up, so (6, 4) gives 4
      /// and (3, 4) gives 4.
      /// </summary>
      public static int PowerOfTwoNear(int n1, int n2)
      {
         if (n1 >= n2)
            return NearestPowerOfTwo(n1);
         return NextPowerOfTwo(n1);
      }
      /// <summary>
      /// A power of two is its own nearest power, so the equality holds for those. Values below 1
      /// map to 1 and so never pass.
      /// </summary>
      public static bool IsPowerOfTwo(int n)
      {
         if (n == NearestPowerOfTwo(n))
            return true;
         return false;

      }

      /// <summary>
      /// Rounds width and height independently.
      /// </summary>
      public static ISize NextPowerOfTwo(in ISize s)
      {
         return new ISize(NextPowerOfTwo(s.W), NextPowerOfTwo(s.H));
      }
      public static ISize PreviousPowerOfTwo(in ISize s)
      {
         return new ISize(PreviousPowerOfTwo(s.W), PreviousPowerOfTwo(s.H));
      }
      public static ISize NearestPowerOfTwo(in ISize s)
      {
         return new ISize(NearestPowerOfTwo(s.W), NearestPowerOfTwo(s.H));
      }
      /// <summary>
      /// Applies PowerOfTwoNear to both width and height against the same min.
      /// </summary>
      public static ISize RoundToDecimals(in ISize s, int min)
      {
         return new ISize(PowerOfTwoNear(s.W, min), PowerOfTwoNear(s.H, min));
      }
      public static bool IsPowerOfTwo(in ISize s)
      {
         if (s.W == NearestPowerOfTwo(s.W) && s.H == NearestPowerOfTwo(s.H))
            return true;
         return false;
      }

      /// <summary>
      /// The test is half-open: left and top edges are inside, right and bottom edges are outside.
      /// </summary>
      public static bool Contains(in Vector2 p, in Dimension area)
      {
         if (p.X >= area.X && p.X < area.X + area.W && p.Y >= area.Y && p.Y < area.Y + area.H)
            return true;
         return false;
      }
      public static bool Contains(float x, float y, in Dimension area)
      {
         if (x >= area.X && x < area.X + area.W && y >= area.Y && y < area.Y + area.H)
            return true;
         return false;
      }
   }
}
