/*
 * Immutable fixed-point transform bundling a position, a quaternion orientation and a size. The
 * constructor stores each one exactly as given, without normalizing or validating it.
 */
namespace SideScrollerGame.Sim.Math
{
    public readonly struct SFixPointQuaternionTransform
    {
        public SFixPointQuaternionTransform(SFixPointVector3 position, SFixPointQuaternion orientation, SFixPointVector3 size)
        {
            this.m_Position = position;
            this.m_Orientation = orientation;
            this.m_Size = size;
        }

        public SFixPointVector3 m_Position { get; }
        public SFixPointQuaternion m_Orientation { get; }
        public SFixPointVector3 m_Size { get; }
    }
}
