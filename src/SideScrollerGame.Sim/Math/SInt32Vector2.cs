/*
 * Immutable pair of integers, fixed at construction and exposed through read-only properties.
 */
namespace SideScrollerGame.Sim.Math
{
    public readonly struct SInt32Vector2
    {
        public SInt32Vector2(int x, int y)
        {
            this.m_X = x;
            this.m_Y = y;
        }

        public int m_X { get; }
        public int m_Y { get; }
    }
}
