using System;

namespace garvoVo.BaseLogic.Tools
{
    /// <summary>
    /// Seeded pseudo-random generator (xorshift64*): the same seed gives the same sequence.
    /// Its whole state is the public State property, so a saved and reloaded game draws on
    /// from where it stopped.
    /// </summary>
    [Serializable]
    public class CoreClrRandom
    {
        public CoreClrRandom() : this(Environment.TickCount)
        {
        }

        public CoreClrRandom(int seed)
        {
            // splitmix64 spreads neighbouring seeds apart; the state must not be zero.
            ulong z = unchecked((ulong)seed + 0x9E3779B97F4A7C15UL);
            z = unchecked((z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL);
            z = unchecked((z ^ (z >> 27)) * 0x94D049BB133111EBUL);
            z ^= z >> 31;
            State = unchecked((long)(z == 0 ? 1UL : z));
        }

        public long State { get; set; }

        private ulong NextBits()
        {
            ulong x = unchecked((ulong)State);
            x ^= x >> 12;
            x ^= x << 25;
            x ^= x >> 27;
            State = unchecked((long)x);
            return unchecked(x * 2685821657736338717UL);
        }

        /// <summary>
        /// A number from 0 to int.MaxValue - 1.
        /// </summary>
        public int Next()
        {
            int value;
            do
            {
                value = (int)(NextBits() >> 33);
            } while (value == int.MaxValue);
            return value;
        }

        /// <summary>
        /// A number from 0 to maxValue - 1; 0 when maxValue is 0.
        /// </summary>
        public int Next(int maxValue)
        {
            return (int)(((NextBits() >> 32) * (ulong)maxValue) >> 32);
        }
    }
}
