/*
 * Wraps the System.Math integer helpers for sign, absolute value, minimum, maximum and clamping,
 * so simulation code reaches them through one static class.
 */
using System;

namespace SideScrollerGame.Sim.Math {
    static class IntMath {
        public static int Sign(int value) {
            return System.Math.Sign(value);
        }

        public static int Abs(int value) {
            return System.Math.Abs(value);
        }

        public static int Min(int left, int right) {
            return System.Math.Min(left, right);
        }

        public static int Max(int left, int right) {
            return System.Math.Max(left, right);
        }

        public static int Clamp(int value, int min, int max) {
            return System.Math.Clamp(value, min, max);
        }

        /// <summary>
        /// Takes the double square root and casts it back to long, which truncates toward zero, so
        /// 10 gives 3.
        /// </summary>
        public static long Sqrt(long value) {
            return (long)System.Math.Sqrt(value);
        }
    }
}
