using App.Friends;

namespace Hud
{
    /// <summary> Extensions. </summary>
    public static class FlagAccessors
    {
        /// <summary> Reference first value. </summary>
        public static ref int RefValue1(this HighScores.ScoreEntry entry)
        {
            // ScoreEntry must be a reference type for this to compile, so writes through the
            // returned ref change the stored entry itself rather than a copy.
            return ref entry.Value1;
        }

        /// <summary> Reference second value. </summary>
        public static ref int RefValue2(this HighScores.ScoreEntry entry)
        {
            // Callers can assign through this ref. The new value lands directly in the entry's
            // field.
            return ref entry.Value2;
        }
        /// <summary> Reference third value. </summary>
        public static ref uint RefValue3(this HighScores.ScoreEntry entry)
        {
            // Unsigned, unlike the first two values, so negative numbers cannot be stored here.
            return ref entry.Value3;
        }

        /// <summary> Reference first flag. </summary>

        public static ref sbyte RefFlag1(this HighScores.ScoreEntry entry)
        {
            // The flags are signed bytes, limited to -128..127. Writes through the ref reach the
            // entry directly.
            return ref entry.Flag1;
        }

        /// <summary> Reference second flag. </summary>

        public static ref sbyte RefFlag2(this HighScores.ScoreEntry entry)
        {
            return ref entry.Flag2;
        }

        /// <summary> Reference third flag. </summary>

        public static ref sbyte RefFlag3(this HighScores.ScoreEntry entry)
        {
            return ref entry.Flag3;
        }

        /// <summary> Reference fourth flag. </summary>

        public static ref sbyte RefFlag4(this HighScores.ScoreEntry entry)
        {
            return ref entry.Flag4;
        }
    }
}
