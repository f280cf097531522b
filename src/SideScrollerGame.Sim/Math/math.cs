#pragma warning disable CS8981 // the lower-case name is the one FixPoint16 reads
namespace SideScrollerGame.Sim.Math
{
    /// <summary> Angle constants: angles are fractions of a turn. </summary>
    public static class math
    {
        /// <summary> Raw FixPoint16 value of one whole turn. </summary>
        public const int TwoPi16 = 1 << FixPoint16.c_Shift;
        /// <summary> Raw FixPoint16 value of half a turn. </summary>
        public const int Pi16 = TwoPi16 / 2;
        /// <summary> Radians in one whole turn. </summary>
        public const double TwoPi = 2.0 * System.Math.PI;
    }
}
