/*
 * Pseudo-random generator whose entire state is one 64-bit value, so a copy of the struct replays
 * the same sequence and a given seed always yields the same draws. Next advances that state, and
 * the typed and ranged methods build on it. Most of them return early, without advancing the
 * state, when the upper limit is zero.
 */
using System;

namespace SideScrollerGame.Sim.Math {
    public struct SIntRandom {
        private ulong m_Seed;

        public readonly ulong Seed {
            get => m_Seed;
        }

        public SIntRandom(ulong seed) {
            // A zero state stays zero under the xor-shifts in Next, so every draw would be 0.
            if (seed == 0) throw new InvalidOperationException("Seed needs to be bigger than zero.");

            m_Seed = seed;
        }

        public ulong Next() {
            // The xor-shifts advance the stored state. The multiply only scrambles the returned
            // value.
            m_Seed ^= m_Seed >> 12;
            m_Seed ^= m_Seed << 25;
            m_Seed ^= m_Seed >> 27;
            return m_Seed * 2685821657736338717UL;
        }

        public ulong Next(ulong upperLimit) {
            if (upperLimit == 0) {
                return 0;
            }

            return Next() % upperLimit;
        }

        public FixPoint16 NextFixPoint16() {
            FixPoint16 result;

            result.m_Value = (int)(Next() & 65535);

            return result;
        }

        public int RandomizedRound(FixPoint16 value) {
            int result = value.ToIntFloor();

            // Adds one when the raw 16-bit draw falls below the fractional part, so larger
            // fractions round up more often.
            if (NextFixPoint16() < FixPoint16.Fract(value)) result++;

            return result;
        }

        public uint Next(uint upperLimit) {
            if (upperLimit == 0) {
                return 0;
            }

            return (uint)(Next() % upperLimit);
        }

        public uint Next(uint lowerLimit, uint upperLimit) {
            if (upperLimit == 0) {
                return 0;
            } else if (lowerLimit == upperLimit) {
                return lowerLimit;
            }

            return lowerLimit + (uint)(Next() % (upperLimit - lowerLimit));
        }

        public int Next(int upperLimit) {
            if (upperLimit == 0) {
                return 0;
            }

            return (int)(Next() % (uint)(upperLimit & int.MaxValue));
        }

        public int Next(int lowerLimit, int upperLimit) {
            if (upperLimit == 0 && lowerLimit >= 0) {
                return 0;
            } else if (lowerLimit == upperLimit) {
                return lowerLimit;
            }

            // The result lies in [lowerLimit, upperLimit): -3 and 2 give a span of 5, so results
            // run from -3 to 1.
            return lowerLimit + (int)(Next() % (uint)(upperLimit - lowerLimit));
        }

        public double NextDouble() {
            return this.Next(int.MaxValue) * 4.656612875245797e-10;
        }

        public float NextSingle() {
            return (float)this.NextDouble();
        }

        public override readonly string ToString() {
            return $"0x{m_Seed:X}";
        }
    }
}
