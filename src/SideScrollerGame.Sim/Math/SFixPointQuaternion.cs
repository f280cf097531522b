/*
 * Immutable quaternion whose x, y, z and w parts are FixPoint16 values, set once by the
 * constructor and then exposed read-only.
 */
namespace SideScrollerGame.Sim.Math
{
    public readonly struct SFixPointQuaternion
    {
        public SFixPointQuaternion(FixPoint16 x, FixPoint16 y, FixPoint16 z, FixPoint16 w)
        {
            this.m_X = x;
            this.m_Y = y;
            this.m_Z = z;
            this.m_W = w;
        }

        public FixPoint16 m_X { get; }
        public FixPoint16 m_Y { get; }
        public FixPoint16 m_Z { get; }
        public FixPoint16 m_W { get; }
    }
}
