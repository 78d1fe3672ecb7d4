/*
 * Stores an integer rectangle with the same X, Y, W, H layout as Dimension, JSON-ignored derived
 * edges and centre, and a constructor that copies an XNA Rectangle.
 */
using Microsoft.Xna.Framework;
using Newtonsoft.Json;
using System.Reflection;

namespace Engine
{
   [Obfuscation(ApplyToMembers = false)]

   public struct IDimension
   {
      [Obfuscation]

      public int X;
      [Obfuscation]

      public int Y;
      [Obfuscation]

      public int W;
      [Obfuscation]

      public int H;
      public IDimension(int x, int y, int w, int h)
      {
         X = x;
         Y = y;
         W = w;
         H = h;
      }
      public IDimension(in IDimension d)
      {
         X = d.X;
         Y = d.Y;
         W = d.W;
         H = d.H;
      }
      /// <summary>
      /// Maps Rectangle's Width and Height onto W and H.
      /// </summary>
      public IDimension(in Rectangle r)
      {
         X = r.X;
         Y = r.Y;
         W = r.Width;
         H = r.Height;
      }
      public void CopyFrom(in IDimension d)
      {
         X = d.X;
         Y = d.Y;
         W = d.W;
         H = d.H;
      }
      public void Set(int x, int y, int w, int h)
      {
         X = x;
         Y = y;
         W = w;
         H = h;
      }
      public void SetZero()
      {
         X = 0;
         Y = 0;
         W = 0;
         H = 0;
      }

      [JsonIgnore]

      public int Left { get { return X; } }

      [JsonIgnore]

      public int Right { get { return X + W; } }

      [JsonIgnore]

      public int Top { get { return Y; } }
      [JsonIgnore]

      public int Bottom { get { return Y + H; } }
      /// <summary>
      /// Integer division truncates, so W = 5 puts the centre at X + 2.
      /// </summary>
      [JsonIgnore]

      public int CenterX { get { return X + W / 2; } }
      [JsonIgnore]

      public int CenterY { get { return Y + H / 2; } }

      public override string ToString()
      {
         return X.ToString() + "," + Y.ToString() + " " + W.ToString() + "x" + H.ToString();
      }
   }
}
