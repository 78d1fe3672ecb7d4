/*
 * Takes every result from one MersenneTwister through NextUInt and reduces it by modulo. Integer
 * ranges come out as remainders; floats come out as a remainder times a decimal step.
 */
namespace Core
{
  /// <summary>
  /// Wraps MersenneTwister with ranges, signs and chances. All results come from NextUInt, so one seed
  /// reproduces the whole sequence.
  /// </summary>
  public class RandomGenerator
  {
    /// <summary>
    /// Seeds from the generator's own random source; use the uint overload for a repeatable
    /// sequence.
    /// </summary>
    public RandomGenerator ()
    {
      this.Reseed ();
    }

    public RandomGenerator ( uint seed )
    {
      this.ReseedWith ( seed );
    }

    public void Reseed ()
    {
      if ( seeded )
      {
        App.Log2.Info ( "Init with random seed." );
      }

      this.core.SeedRandom ();
    }

    public void ReseedWith ( uint seed )
    {
      if ( seeded )
      {
        App.Log2.Info ( "Init with seed: " + seed.ToString () );
      }

      this.core.Seed ( seed );
    }

    public uint NextUInt ()
    {
      return this.core.NextUInt ();
    }

    public int NextPositiveInt ()
    {
      // The remainder lies in 0..2147483645, so the int cast is never negative.
      uint num = 2147483646u;
      return ( int ) ( this.NextUInt () % num );
    }

    public float NextPrecisionFloat ( float f, bool maybe_negative )
    {
      int i;
      float num = 0.0f;

      if ( f < 0.0f )
      {
        f = -f;
      }

      // Chooses a step from f's size, draws a remainder below f/step and scales it back, so the
      // result lies in [0, f) on that step's grid. For f = 0.5, i = 5000 and results run 0 to
      // 0.4999 in steps of 0.0001. For f = 250 they are whole numbers 0 to 249. Any f under
      // 0.000001 gives i = 0 and returns 0.
      if ( f < 0.01f )
      {
        // < 0.01
        i = ( int ) ( f * 1000000.0f );
        if ( i == 0 )
        {
          return 0.0f;
        }

        num = ( float ) ( ( ( float ) ( this.NextUInt () % i ) ) * 0.000001 );
      }
      else if ( f < 0.1f )
      {
        // < 0.1
        i = ( int ) ( f * 100000.0f );
        if ( i == 0 )
        {
          return 0.0f;
        }

        num = ( float ) ( ( ( float ) ( this.NextUInt () % i ) ) * 0.00001 );
      }
      else if ( f < 1.0f )
      {
        // < 1.0
        i = ( int ) ( f * 10000.0f );
        if ( i == 0 )
        {
          return 0.0f;
        }

        num = ( ( float ) ( this.NextUInt () % i ) * 0.0001f );
      }
      else if ( f < 10.0f )
      {
        // < 10.0
        i = ( int ) ( f * 1000.0f );
        if ( i == 0 )
        {
          return 0.0f;
        }

        num = ( ( float ) ( this.NextUInt () % i ) * 0.001f );
      }
      else if ( f < 100.0f )
      {
        // < 100.0f
        i = ( int ) ( f * 100.0f );
        if ( i == 0 )
        {
          return 0.0f;
        }

        num = ( ( float ) ( this.NextUInt () % i ) * 0.01f );
      }
      else
      {
        // A lot: f >= 100.0f
        i = ( int ) f;
        if ( i == 0 )
        {
          return 0.0f;
        }

        num = ( float ) ( this.NextUInt () % i );
      }

      if ( num < 0.0f || num >= f )
      {
        App.Log2.Error ( "Function not working properly" );
      }

      // The sign comes from a separate draw.
      if ( maybe_negative && ( this.NextUInt () % 2u == 0u ) )
      {
        num = -num;
      }

      return num;
    }

    public sbyte NextSign ()
    {
      // Remainder 0 gives 0 * 2 - 1, which wraps in uint and casts to -1 in the default unchecked
      // context; remainder 1 gives 1.
      return ( sbyte ) ( ( this.NextUInt () % 2u ) * 2u - 1u );
    }

    /// <summary>
    /// True with probability max/(max+1): only a remainder of 0 out of max+1 fails, so
    /// NextChance(1) is a coin flip.
    /// </summary>
    public bool NextChance ( int max )
    {
      if ( max < 1 )
      {
        return false;
      }
      else if ( ( uint ) ( this.NextUInt () % ( max + 1 ) ) > 0u )
      {
        return true;
      }

      return false;
    }

    public float NextSignedIntInRange ( int min, int max, bool maybe_negative )
    {
      if ( min >= max )
      {
        if ( maybe_negative )
        {
          return this.NextChance ( 1 ) ? min : -min;
        }

        return min;
      }
      else
      {
        // Gives an integer in [min, max). The sign flip negates the whole value, so min 2 and max
        // 5 can return -2 to -4.
        int num = ( this.NextIntBelow ( max - min ) + min );

        if ( maybe_negative && this.NextChance ( 1 ) )
        {
          num = -num;
        }

        return ( float ) num;
      }
    }

    public float NextSignedFloatInRange ( float min, float max, bool maybe_negative )
    {
      if ( min >= max )
      {
        if ( maybe_negative )
        {
          return this.NextChance ( 1 ) ? min : -min;
        }

        return min;
      }
      else
      {
        float num = this.NextPrecisionFloat ( max - min, false ) + min;

        if ( maybe_negative && this.NextChance ( 1 ) )
        {
          num = -num;
        }

        return num;
      }
    }

    public int NextIntBelow ( int num )
    {
      // num must be positive; zero throws DivideByZeroException.
      return this.NextPositiveInt () % num;
    }

    public uint NextUIntBelow ( uint num )
    {
      return this.NextUInt () % num;
    }

    private bool seeded;
    private MersenneTwister core = new MersenneTwister ();
  }
}
