/*
 * Stores a texture rectangle as two UV corners, (TU1, TV1) and (TU2, TV2), with helpers to set or
 * test the whole-texture range 0..1.
 */
using System.Runtime.CompilerServices;
using System.Reflection;

namespace Engine
{
   [Obfuscation(ApplyToMembers = false)]

   public struct TexCoords
   {
      [Obfuscation]

      public float TU1;
      [Obfuscation]

      public float TV1;
      [Obfuscation]

      public float TU2;
      [Obfuscation]

      public float TV2;
      public TexCoords(float u1, float v1, float u2, float v2)
      {
         TU1 = u1;
         TV1 = v1;
         TU2 = u2;
         TV2 = v2;
      }
      /// <summary>
      /// true gives the full 0..1 range, the same as SetFull; false leaves every coordinate at
      /// zero.
      /// </summary>
      public TexCoords(bool std)
      {
         TU1 = 0f;
         TV1 = 0f;

         if (std)
         {
            TU2 = 1f;
            TV2 = 1f;
         }
         else
         {
            TU2 = 0f;
            TV2 = 0f;
         }
      }
      public TexCoords(in TexCoords tcs)
      {
         TU1 = tcs.TU1;
         TV1 = tcs.TV1;
         TU2 = tcs.TU2;
         TV2 = tcs.TV2;
      }
      public void CopyFrom(in TexCoords tcs)
      {
         TU1 = tcs.TU1;
         TV1 = tcs.TV1;
         TU2 = tcs.TU2;
         TV2 = tcs.TV2;
      }
      public void Set(float u1, float v1, float u2, float v2)
      {
         TU1 = u1;
         TV1 = v1;
         TU2 = u2;
         TV2 = v2;
      }
      public void SetFull()
      {
         TU1 = 0f;
         TV1 = 0f;
         TU2 = 1f;
         TV2 = 1f;
      }
      /// <summary>
      /// Compares exactly, so values only close to 0 and 1 do not count as full.
      /// </summary>
      public bool IsFull()
      {
         return (TU1 == 0f && TV1 == 0f && TU2 == 1f && TV2 == 1f);
      }
   }
}
