/*
 * Null-tolerant helpers over LocalizedText that read only its key through GetKey and never the
 * display text, so results ignore any character replacement made by ResolveText. Each method first
 * checks the receiver, and the other LocalizedText where one is passed, for null, and returns a
 * fixed fallback instead of throwing.
 */
namespace App
{
   /// <summary>
   /// Extensions for LocalizedText.
   /// </summary>
	public static class LocalizedTextExtensions
	{
		public static string GetKeyOrNull(this LocalizedText text)
      {
         if (text == null)
         {
            return null;
         }

         return text.GetKey();
      }

      /// <summary>
      /// A null text and a null key both give 0, so they cannot be told apart from an empty key.
      /// </summary>
      public static int GetKeyLength(this LocalizedText text)
      {
         if (text == null)
         {
            return 0;
         }

         if (text.GetKey() == null)
         {
            return 0;
         }

         return text.GetKey().Length;
      }

      /// <summary>
      /// A null text counts as blank and gives true.
      /// </summary>
      public static bool IsBlank(this LocalizedText text)
      {
         if (text == null)
         {
            return true;
         }

         return StringExtensions.IsNullOrEmpty(text.GetKey());
      }

      public static bool IsNotBlank(this LocalizedText text)
      {
         if (text == null)
         {
            return false;
         }

         return StringExtensions.IsNotNullOrEmpty(text.GetKey());
      }

      /// <summary>
      /// If either object is null the result is false, even when both are null; only non-null
      /// objects reach EqualsNullSafe.
      /// </summary>
      public static bool EqualsText(this LocalizedText text, LocalizedText other)
      {
         if (text == null)
         {
            return false;
         }

         if (other == null)
         {
            return false;
         }

         return StringExtensions.EqualsNullSafe(text.GetKey(), other.GetKey());
      }

      public static bool EqualsText(this LocalizedText text, string other)
      {
         if (text == null)
         {
            return false;
         }

         return StringExtensions.EqualsNullSafe(text.GetKey(), other);
      }

      /// <summary>
      /// Compares the key ordinally and ignores case.
      /// </summary>
      public static bool MatchesText(this LocalizedText text, string other)
      {
         if (text == null)
         {
            return false;
         }

         return StringExtensions.EqualsOrdinalIgnoreCase(text.GetKey(), other);
      }

      public static bool MatchesText(this LocalizedText text, LocalizedText other)
      {
         if (text == null)
         {
            return false;
         }

         if (other == null)
         {
            return false;
         }

         return StringExtensions.EqualsOrdinalIgnoreCase(text.GetKey(), other.GetKey());
      }

      /// <summary>
      /// Returns the CountOccurrences result for the key and other, not an ordering; a null text
      /// gives 0, the same value as a count of zero.
      /// </summary>
      public static int CompareText(this LocalizedText text, string other)
      {
         if (text == null)
         {
            return 0;
         }

         return StringExtensions.CountOccurrences(text.GetKey(), other);
      }

      public static int CompareText(this LocalizedText text, LocalizedText other)
      {
         if (text == null)
         {
            return 0;
         }

         if (other == null)
         {
            return 0;
         }

         return StringExtensions.CountOccurrences(text.GetKey(), other.GetKey());
      }
   }
}
