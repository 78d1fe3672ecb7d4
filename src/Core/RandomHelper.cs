/*
 * Exposes one shared RandomGenerator through static methods, so every caller draws from the same
 * sequence. ReseedWith makes the later draws repeatable as long as the calls happen in the same
 * order.
 */
namespace Core
{
  // Static access to a shared random number generator.
  public static class RandomHelper
  {
    public static void Reseed ()
    {
      generator.Reseed ();
    }

    public static void ReseedWith ( uint seed )
    {
      generator.ReseedWith ( seed );
    }

    public static uint NextUInt ()
    {
      return generator.NextUInt ();
    }

    public static int NextPositiveInt ()
    {
      return generator.NextPositiveInt ();
    }

    public static float NextPrecisionFloat ( float f, bool maybe_negative )
    {
      return generator.NextPrecisionFloat ( f, maybe_negative );
    }

    public static sbyte NextSign ()
    {
      return generator.NextSign ();
    }

    public static bool NextChance ( int max )
    {
      return generator.NextChance ( max );
    }

    public static float NextSignedIntInRange ( int min, int max, bool maybe_negative )
    {
      return generator.NextSignedIntInRange ( min, max, maybe_negative );
    }

    public static float NextSignedFloatInRange ( float min, float max, bool maybe_negative )
    {
      return generator.NextSignedFloatInRange ( min, max, maybe_negative );
    }

    public static int NextIntBelow ( int num )
    {
      return generator.NextIntBelow ( num );
    }

    public static uint NextUIntBelow ( uint num )
    {
      return generator.NextUIntBelow ( num );
    }

    public static bool NextCoinFlip ()
    {
      // True when NextIntBelow(2) returns 1, about half the time.
      return ( generator.NextIntBelow ( 2 ) == 1 );
    }

    /// <summary>
    /// Created with a random seed when the class is first used.
    /// </summary>
    private static RandomGenerator generator = new RandomGenerator ();
  }
}
