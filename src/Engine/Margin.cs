/*
 * Stores four float margins, with constructors for uniform, symmetric and individual values, plus
 * copying, exact comparison and string output. Equality, == and hashing follow the same pattern as
 * Dimension.
 */
using App;
using Microsoft.Xna.Framework;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace Engine
{
   [Obfuscation(ApplyToMembers = false)]
   // left,top,right,bottm margins around a dimension.
   public struct Margin
   {
      [Obfuscation]

      public float X1;
      [Obfuscation]

      public float Y1;
      [Obfuscation]

      public float X2;
      [Obfuscation]

      public float Y2;
      public Margin(float m)
      {
         X1 = m;
         Y1 = m;
         X2 = m;
         Y2 = m;
      }
      /// <summary>
      /// x sets both horizontal margins (X1, X2) and y both vertical ones (Y1, Y2).
      /// </summary>
      public Margin(float x, float y)
      {
         X1 = x;
         Y1 = y;
         X2 = x;
         Y2 = y;
      }
      public Margin(float x1, float y1, float x2, float y2)
      {
         X1 = x1;
         Y1 = y1;
         X2 = x2;
         Y2 = y2;
      }
      public void CopyFrom(in Margin v)
      {
         X1 = v.X1;
         Y1 = v.Y1;
         X2 = v.X2;
         Y2 = v.Y2;
      }
      public void Set(float x1, float y1, float x2, float y2)
      {
         X1 = x1;
         Y1 = y1;
         X2 = x2;
         Y2 = y2;
      }
      public void SetZero()
      {
         X1 = 0f;
         Y1 = 0f;
         X2 = 0f;
         Y2 = 0f;
      }
      /// <summary>
      /// Compares all four values exactly and backs == and !=.
      /// </summary>
      public bool Matches(Margin other)
      {
         if (other.X1 == X1 && other.Y1 == Y1 && other.X2 == X2 && other.Y2 == Y2)
            return true;
         return false;
      }
      public override string ToString()
      {
         return X1.ToString() + "," + Y1.ToString() + "," + X2.ToString() + "," + Y2.ToString();
      }
      /// <summary>
      /// Rounds through MathUtil.Round, so 2.5 prints as 2.
      /// </summary>
      public string ToRoundedString()
      {
         return MathUtil.Round(X1).ToString() + "," + MathUtil.Round(Y1).ToString() + "," + MathUtil.Round(X2).ToString() + "," + MathUtil.Round(Y2).ToString();
      }
      public static bool operator ==(Margin a, Margin b)
      {
         return a.Matches(b);
      }
      public static bool operator !=(Margin a, Margin b)
      {
         return !a.Matches(b);
      }
      /// <summary>
      /// null and any non-Margin object compare false.
      /// </summary>
      public override bool Equals(object obj)
      {
         if (obj == null || GetType() != obj.GetType())
            return false;
         return Matches((Margin)obj);
      }
      /// <summary>
      /// Sums and truncates the fields, so equal margins always share a hash.
      /// </summary>
      public override int GetHashCode()
      {
         return (int)(X1 + Y1 + X2 + Y2);
      }
   }
}
