/*
 * Holds a float rectangle as top-left X, Y plus size W, H. Edges, centre and half-sizes are
 * derived on demand and marked JsonIgnore, so they stay out of Newtonsoft output. Equality
 * compares all four fields exactly. The App extension class adds insetting, scaling about the
 * centre and point containment, each returning a new value.
 */
using App;
using Engine;
using Microsoft.Xna.Framework;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using System.Reflection;


namespace Engine
{
   [Obfuscation(ApplyToMembers = false)]

   public struct Dimension
   {
      [Obfuscation]

      public float X;
      [Obfuscation]

      public float Y;
      [Obfuscation]

      public float W;
      [Obfuscation]

      public float H;
      public Dimension(float x, float y, float w, float h)
      {
         X = x;
         Y = y;
         W = w;
         H = h;
      }
      /// <summary>
      /// Takes the position from a Vector2 and the width and height from a Size.
      /// </summary>
      public Dimension(Vector2 p, Size s)
      {
         X = p.X;
         Y = p.Y;
         W = s.W;
         H = s.H;
      }
      public Dimension(float x, float y, Size s)
      {
         X = x;
         Y = y;
         W = s.W;
         H = s.H;
      }
      public Dimension(in Dimension d)
      {
         X = d.X;
         Y = d.Y;
         W = d.W;
         H = d.H;
      }
      public void CopyFrom(in Dimension d)
      {
         X = d.X;
         Y = d.Y;
         W = d.W;
         H = d.H;
      }
      public void Set(float x, float y, float w, float h)
      {
         X = x;
         Y = y;
         W = w;
         H = h;
      }
      public void SetZero()
      {
         X = 0f;
         Y = 0f;
         W = 0f;
         H = 0f;
      }
      /// <summary>
      /// Compares the fields exactly, with no tolerance, and backs both == and !=.
      /// </summary>
      public bool Matches(Dimension other)
      {
         if (other.X == X && other.Y == Y && other.W == W && other.H == H)
            return true;
         return false;
      }
      /// <summary>
      /// Derived values are left out of serialization, so they are recomputed from X, Y, W and H
      /// when read.
      /// </summary>
      [JsonIgnore]

      public float Left { get { return X; } }                              
      [JsonIgnore]

      public float Right { get { return X + W; } }                              
       [JsonIgnore]

      public float Top { get { return Y; } }                   
      [JsonIgnore]

      public float Bottom { get { return Y + H; } }
      [JsonIgnore]

      public float CenterX { get { return X + W / 2f; } }
      [JsonIgnore]

      public float CenterY { get { return Y + H / 2f; } }
      [JsonIgnore]
      
      public Vector2 Center { get { return new Vector2(CenterX, CenterY); } }
      [JsonIgnore]

      public Size Extent { get { return new Size(W, H); } }
      [JsonIgnore]

      public float HalfWidth { get { return W / 2f; } }
      [JsonIgnore]

      public float HalfHeight { get { return H / 2f; } }

      public override string ToString()
      {
         return X.ToString() + "," + Y.ToString() + " " + W.ToString() + "x" + H.ToString();
      }
      /// <summary>
      /// Each field goes through MathUtil.Round, so an exact half drops toward zero: 2.5 shows as
      /// 2.
      /// </summary>
      public string ToRoundedString()
      {
         return MathUtil.Round(X).ToString() + "," + MathUtil.Round(Y).ToString() + " " + MathUtil.Round(W).ToString() + "x" + MathUtil.Round(H).ToString();
      }
      public static bool operator ==(Dimension a, Dimension b)
      {
         return a.Matches(b);
      }
      public static bool operator !=(Dimension a, Dimension b)
      {
         return !a.Matches(b);
      }
      /// <summary>
      /// Only a boxed Dimension can compare equal; null or any other type returns false.
      /// </summary>
      public override bool Equals(object obj)
      {
         if (obj == null || GetType() != obj.GetType())
            return false;
         return Matches((Dimension)obj);
      }
      /// <summary>
      /// Sums and truncates the fields, so values equal under Matches share a hash; (1.5, 2.5, 0,
      /// 0) gives 4.
      /// </summary>
      public override int GetHashCode()
      {
         return (int)(X + Y + W + H);
      }
   }
}

namespace App
{
    public static class DimensionExtensions
    {
        /// <summary>
        /// Moves every edge inward by amount, so width and height each shrink by twice that amount.
        /// A negative amount grows the rectangle.
        /// </summary>
        public static Dimension Inset(this Dimension d, float amount)
        {
            return new Dimension(d.X + amount, d.Y + amount, d.W - amount - amount, d.H - amount - amount);
        }
        public static Dimension Inset(this Dimension d, Vector2 amount)
        {
            return new Dimension(d.X + amount.X, d.Y + amount.Y, d.W - amount.X - amount.X, d.H - amount.Y - amount.Y);
        }
        public static Dimension Inset(this Dimension d, float w, float h)
        {
            return new Dimension(d.X + w, d.Y + h, d.W - w - w, d.H - h - h);

        }
        /// <summary>
        /// Each side gets its own inset, and width and height lose the two matching amounts.
        /// </summary>
        public static Dimension Inset(this Dimension d, float left, float top, float right, float bottom)
        {
            return new Dimension(d.X + left, d.Y + top, d.W - left - right, d.H - top - bottom);

        }
          /// <summary>
          /// Scales the size by the factors and recentres it: (0, 0, 10, 10) scaled by 2 becomes
          /// (-5, -5, 20, 20).
          /// </summary>
          public static Dimension ScaleAboutCenter(this Dimension d, float w, float h)
        {
            var newW = d.W * w;
            var newH = d.H * h;
            var newX = d.CenterX - newW / 2f;
            var newY = d.CenterY - newH / 2f;
            return new Dimension(newX, newY, newW, newH);
        }
        /// <summary>
        /// Follows the same half-open rule as MathUtil.Contains.
        /// </summary>
        public static bool Contains(this Dimension d, in Vector2 p)
      {
         if (p.X >= d.Left && p.Y >= d.Top && p.X < d.Right && p.Y < d.Bottom)
            return true;

         return false;
      }
    }
}
