/*
 * Generates 32-bit pseudo-random numbers with the MT19937 algorithm over a 624-word state held in
 * one RandomState value. Seed expands a single uint into the state, and SeedRandom fills it from
 * the shared RNGCryptoServiceProvider. Both set Index to 624 so that the next NextUInt call
 * rebuilds (twists) all words before reading any. NextUInt then returns tempered words one at a
 * time and twists again each time the 624 words are used up. The private helpers derive ranged
 * integers, doubles and Gaussian values from that same stream.
 */
using System;

namespace Core
{
    /// <summary>
    /// Mersenne Twister pseudo-random number generator.
    /// </summary>
    internal class MersenneTwister
    {
        /// <summary>
        /// StateSize and StateLength both hold the word count and are used interchangeably below,
        /// so they must stay equal to each other and to the 624-element array.
        /// </summary>
        private const int StateSize = 624;
        private const int StateLength = 624;

        private const int ShiftSize = 397;

        private const uint MatrixA = 2567483615;
        /// <summary>
        /// UpperMask selects bit 31 of a word and LowerMask the other 31 bits; the twist joins one
        /// word's high bit to the next word's low bits.
        /// </summary>
        private const uint UpperMask = 2147483648;
        private const uint LowerMask = 2147483647;

        /// <summary>
        /// Mutable generator state passed by ref so the helpers update the field in place; HasSpare
        /// and Spare cache the second value produced by NextGaussian.
        /// </summary>
        private struct RandomState
        {
            public uint[] Words;
            public int Index;
            public bool HasSpare;
            public double Spare;
        }

        private RandomState state = new RandomState()
        {
            Words = new uint[624],
            Index = 0,
            HasSpare = false,
            Spare = 0
        };

        public void Seed(uint seed)
        {
            Seed(seed, ref state);
        }
        public void SeedRandom()
        {
            SeedRandom(ref state);
        }

        /// <returns>
        /// Returns uint pseudo-random number between 0 and 0xFFFFFFFF.
        /// </returns>
        public uint NextUInt()
        {
            return NextUInt(ref state);
        }

        private void Seed(uint seed, ref RandomState locCont)
        {

            // This ensures the seed is 32-bits
            seed = (uint)(seed & 0xFFFFFFFF);

            for (ulong i = 0; i < (ulong)StateLength; i = i + 1)
            {
                locCont.Words[i] = seed;
                // Each next word is 1812433253 times the previous word xored with its own top two
                // bits, plus i + 1, the index of the word being produced; the cast keeps only the
                // low 32 bits.
                seed = (uint)(1812433253 * (seed ^ (seed >> 30)) + i + 1);

                // This ensures the seed is 32-bits (i.e. AND with 2^32-1)
                seed = (uint)(seed & (uint)0xFFFFFFFF);
            }

            locCont.Index = StateSize;
            locCont.HasSpare = false;
        }

        private uint Hash(uint x)
        {
            x += ~(x << 15);
            x ^= (x >> 10);
            x += (x << 3);
            x ^= (x >> 6);
            x += ~(x << 11);
            x ^= (x >> 16);

            return x;
        }

        private void SeedRandom(ref RandomState locCont)
        {
            NextBytes(locCont.Words);
            // Setting bit 31 of word 0 guarantees the state has a nonzero word whatever bytes were
            // drawn.
            locCont.Words[0] = (uint)(locCont.Words[0] | UpperMask);
            locCont.Index = (int)StateLength;
            locCont.HasSpare = false;
        }

        private uint NextUInt(ref RandomState locCont)
        {
            uint y;
            // Twist: once all 624 words have been read, every word is rebuilt from its own high
            // bit, the next word's low 31 bits and the word 397 places ahead, wrapping around the
            // array.
            if (locCont.Index >= StateSize)
            {
                int kk = 0;
                while (kk < (StateSize - ShiftSize))
                {
                    y = (locCont.Words[kk] & UpperMask) | (locCont.Words[kk + 1] & LowerMask);
                    // (uint)(-(int)(y & 1)) is all ones when y is odd and zero when it is even, so
                    // MatrixA is xored in only for odd y; & binds tighter than ^ here.
                    locCont.Words[kk] = (uint)(locCont.Words[kk + ShiftSize] ^ (y >> 1) ^ (uint)(-(int)(y & 1)) & MatrixA);
                    kk++;
                }
                // For the last 227 words kk + 397 would run past the end, so kk - 227 names the
                // same wrapped partner word.
                while (kk < (StateSize - 1))
                {
                    y = (locCont.Words[kk] & UpperMask) | (locCont.Words[kk + 1] & LowerMask);
                    locCont.Words[kk] = (uint)(locCont.Words[kk + (ShiftSize - StateLength)] ^ (y >> 1) ^ (uint)(-(int)(y & 1)) & MatrixA);
                    kk++;
                }
                y = (locCont.Words[StateLength - 1] & UpperMask) | (locCont.Words[0] & LowerMask);
                locCont.Words[StateLength - 1] = (uint)(locCont.Words[ShiftSize - 1] ^ (y >> 1) ^ (uint)(-(int)(y & 1)) & MatrixA);
                locCont.Index = 0;
            }


            y = locCont.Words[locCont.Index++];

            y ^= y >> 11;
            y = (uint)(Convert.ToUInt32(y ^ ((y << 7) & (uint)0x9D2C5680)));
            y = (uint)(Convert.ToUInt32(y ^ ((y << 15) & (uint)0xEFC60000)));
            y ^= y >> 18;

            return y;
        }

        private int Next(ref RandomState locCont)
        {
            return (int)(NextRaw(ref locCont) >> 1);
        }

        private uint NextRaw(ref RandomState locCont)
        {
            return NextUInt(ref locCont);
        }

        private uint NextUInt(ref RandomState locCont, uint maxvalue)
        {
            uint mask = maxvalue;
            uint rv = 0;

            if (maxvalue == 0)
                return 0;

            // Smears the highest set bit of maxvalue downward so that mask becomes the next power
            // of two minus one, e.g. 10 gives 15.
            mask |= mask >> 1;
            mask |= mask >> 2;
            mask |= mask >> 4;
            mask |= mask >> 8;
            mask |= mask >> 16;

            // Rejection sampling: draws above maxvalue are discarded and repeated, so the result
            // is uniform over 0..maxvalue inclusive; with mask 15 and maxvalue 10, draws 11 to 15
            // are redrawn.
            do
            {
                rv = ((uint)mask & NextRaw(ref locCont));
            } while (rv > maxvalue);
            return rv;
        }

        private double NextDouble(ref RandomState locCont)
        {
            uint a = NextUInt(ref locCont) >> 5, b = (uint)NextUInt(ref locCont) >> 6;                   // 67108864 = 2^26
            // a * 2^26 + b is a 53-bit integer below 2^53, so the quotient lies in [0, 1) and uses
            // the full double mantissa.
            return ((int)a * 67108864.0 + b) / 9007199254740992.0;  // 9007199254740992= 2^53
        }

        private void NextBytes(uint[] buf, ref RandomState locCont)
        {
            for (int i = 0; i < buf.Length; i++)
            {
                uint num = NextUInt(ref locCont);
                var rb = new byte[4];
                rb[0] = (byte)(num & 0xff);
                rb[1] = (byte)((num >> 8) & 0xff);
                rb[2] = (byte)((num >> 16) & 0xff);
                rb[3] = (byte)((num >> 24) & 0xff);
                buf[i] = BitConverter.ToUInt32(rb, 0);
            }
        }

        private void NextBytes(uint[] buf)
        {
            // Create a byte array.
            byte[] bytes = new byte[4 * buf.Length];

            // Fill the array with a random value.
            secureRandom.GetBytes(bytes);

            // Convert the bytes to uint
            for (int i = 0; i < buf.Length; i++)
            {
                buf[i] = BitConverter.ToUInt32(bytes, i * 4);
            }
        }

        private static System.Security.Cryptography.RNGCryptoServiceProvider secureRandom = new
                                            System.Security.Cryptography.RNGCryptoServiceProvider();

        private void NextBytesSecure(uint[] buf, ref RandomState locCont)
        {
            NextBytes(buf);
            NextBytes(buf, ref locCont);
        }

        /// <summary>
        /// Polar method: each accepted pair (U, V) yields two independent normal values; one is
        /// returned and the other is cached in Spare for the next call.
        /// </summary>
        private double NextGaussian(ref RandomState locCont)
        {
            if (locCont.HasSpare)
            {
                locCont.HasSpare = false;
                return locCont.Spare;
            }
            else
            {
                double U, V, R;
                do
                {
                    U = 2 * NextDouble(ref locCont) - 1;
                    V = 2 * NextDouble(ref locCont) - 1;
                    R = U * U + V * V;
                } while (R >= 1 || R == 0);

                double fac = Math.Sqrt(-2 * Math.Log(R) / R); // box muller
                locCont.HasSpare = true;
                locCont.Spare = fac * U;
                return fac * V;
            }
        }
    }
}
