/*
 * Three-component vector of FixPoint16 values for simulation code, with conversions to and from
 * the float-based System.Numerics.Vector3. The instance methods Add, Subtract, Multiply, Divide
 * and Normalize change the vector in place, while the static methods and operators return new
 * vectors and leave their arguments untouched. Length comparisons and the dot-product sign work on
 * squared raw m_Value integers in long arithmetic, which avoids a square root and any FixPoint16
 * rounding. The quaternion transform works out the rotation terms once and applies them to all
 * three axes.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace SideScrollerGame.Sim.Math {
    /// <summary>
    /// Implementing IEquatable lets generic collections call the typed Equals without boxing the
    /// struct.
    /// </summary>
    public struct SFixPointVector3 : IEquatable<SFixPointVector3> {
        public static readonly SFixPointVector3 s_Zero = new SFixPointVector3(0, 0, 0);
        public static readonly SFixPointVector3 s_One = new SFixPointVector3(1, 1, 1);
        public static readonly SFixPointVector3 s_UnitX = new SFixPointVector3(1, 0, 0);
        public static readonly SFixPointVector3 s_UnitY = new SFixPointVector3(0, 1, 0);
        public static readonly SFixPointVector3 s_UnitZ = new SFixPointVector3(0, 0, 1);
        public static readonly SFixPointVector3 s_MaxValue = new SFixPointVector3(FixPoint16.MaxValue, FixPoint16.MaxValue, FixPoint16.MaxValue);
        public static readonly SFixPointVector3 s_MinValue = new SFixPointVector3(FixPoint16.MinValue, FixPoint16.MinValue, FixPoint16.MinValue);

        /// <summary>
        /// The fields are public and mutable. Because this is a struct, writing through a copy,
        /// such as a property result or the value read from a static readonly field, leaves the
        /// original unchanged.
        /// </summary>
        public FixPoint16 m_X;
        public FixPoint16 m_Y;
        public FixPoint16 m_Z;

        /// <summary>
        /// Each int goes through FixPoint16's implicit conversion from int. The s_Zero to s_UnitZ
        /// constants above are built through this constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public SFixPointVector3(int x, int y, int z) {
            m_X = x;
            m_Y = y;
            m_Z = z;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public SFixPointVector3(FixPoint16 x, FixPoint16 y, FixPoint16 z) {
            m_X = x;
            m_Y = y;
            m_Z = z;
        }

        /// <summary>
        /// Copies one value into all three components, so new SFixPointVector3(x) equals (x, x, x).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public SFixPointVector3(FixPoint16 x) {
            m_X = x;
            m_Y = x;
            m_Z = x;
        }

        /// <summary>
        /// Each float is converted on its own by the FixPoint16 float constructor. The Vector3
        /// constructor and the explicit operator below do the same for each component.
        /// </summary>
        public SFixPointVector3(float x, float y, float z) {
            m_X = new FixPoint16(x);
            m_Y = new FixPoint16(y);
            m_Z = new FixPoint16(z);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public SFixPointVector3(Vector3 coord) {
            m_X = new FixPoint16(coord.X);
            m_Y = new FixPoint16(coord.Y);
            m_Z = new FixPoint16(coord.Z);
        }

        /// <summary>
        /// Call sites need a cast. Each component goes through FixPoint16's float constructor, just
        /// as in the Vector3 constructor above.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static explicit operator SFixPointVector3(Vector3 coord) {
            return new SFixPointVector3(new FixPoint16(coord.X),
                                   new FixPoint16(coord.Y),
                                   new FixPoint16(coord.Z));
        }

        /// <summary>
        /// Converts each component with FixPoint16.ToFloat. ToVector3 below does the same as an
        /// instance method.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static explicit operator Vector3(SFixPointVector3 coord) {
            return new Vector3(coord.m_X.ToFloat(), coord.m_Y.ToFloat(), coord.m_Z.ToFloat());
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public Vector3 ToVector3() {
            return new Vector3(m_X.ToFloat(), m_Y.ToFloat(), m_Z.ToFloat());
        }

        /// <summary>
        /// Formats the vector as (x, y, z), using each component's own FixPoint16 ToString.
        /// </summary>
        public override string ToString() {
            return $"({m_X.ToString()}, {m_Y.ToString()}, {m_Z.ToString()})";
        }

        /// <summary>
        /// Compares components exactly with FixPoint16 equality. The == and != operators both route
        /// here.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool Equals(SFixPointVector3 other) {
            return m_X == other.m_X && m_Y == other.m_Y && m_Z == other.m_Z;
        }

        /// <summary>
        /// Any boxed value that is not an SFixPointVector3, including null, returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public override bool Equals(object obj) {
            if (obj is SFixPointVector3 other) {
                return Equals(other);
            }

            return false;
        }

        /// <summary>
        /// Adds the three component hashes, so the result ignores order: (1, 2, 3) and (3, 2, 1)
        /// get the same hash.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public override int GetHashCode() {
            return m_X.GetHashCode() + m_Y.GetHashCode() + m_Z.GetHashCode();
        }

        /// <summary>
        /// Indexes 0, 1 and 2 map to X, Y and Z. Any other index throws
        /// ArgumentOutOfRangeException, on both get and set.
        /// </summary>
        public FixPoint16 this[int i] {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get {
                switch (i) {
                    case 0: return m_X;
                    case 1: return m_Y;
                    case 2: return m_Z;
                    default: throw new ArgumentOutOfRangeException(nameof(i));
                }
            }
            set {
                switch (i) {
                    case 0:
                        m_X = value;
                        break;

                    case 1:
                        m_Y = value;
                        break;

                    case 2:
                        m_Z = value;
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(i));
                }
            }
        }

        /// <summary>
        /// Returns a new copy with each component divided by Length(). A zero-length vector throws
        /// InvalidOperationException before any division happens.
        /// </summary>
        public SFixPointVector3 Normalized {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get {
                var length = Length();

                if (!length.IsZero()) {
                    return new SFixPointVector3(this.m_X / length, this.m_Y / length, this.m_Z / length);
                }
                throw new InvalidOperationException("Error: can not normalize vector, the vector length is zero.");
            }
        }

        /// <summary>
        /// Builds a new FixPointVector2 from two components: XY drops Z, and XZ below drops Y.
        /// </summary>
        public FixPointVector2 XY {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => new FixPointVector2(m_X, m_Y);
        }

        public FixPointVector2 XZ {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => new FixPointVector2(m_X, m_Z);
        }
        
        /// <summary>
        /// Delegates to FixPoint16.Length, so its precision and rounding come from that routine.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public FixPoint16 Length() {
            return FixPoint16.Length(this.m_X, this.m_Y, m_Z);
        }

        /// <summary>
        /// Compares squared raw values, so no square root is needed and the common fixed-point
        /// scale cancels. Raw components 3, 4, 0 against raw length 5 give 25 versus 25, so the
        /// result is 0. The result is -1, 0 or 1 from long.CompareTo. Squaring drops the sign of
        /// length, so -5 behaves like 5.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int CompareLength(FixPoint16 length) {
            var lValue = (long)m_X.m_Value * m_X.m_Value + (long)m_Y.m_Value * m_Y.m_Value + (long)m_Z.m_Value * m_Z.m_Value;
            var rValue = (long)length.m_Value * length.m_Value;

            return lValue.CompareTo(rValue);
        }

        /// <summary>
        /// Returns the raw sum of squares in long. It still carries the square of FixPoint16's
        /// scale, so compare it only with values built the same way.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public long LengthSquaredLong() {
            return (long)m_X.m_Value * m_X.m_Value + (long)m_Y.m_Value * m_Y.m_Value + (long)m_Z.m_Value * m_Z.m_Value;
        }

        /// <summary>
        /// Runs the same squared-raw comparison against another vector's squared length. The static
        /// CompareLength overloads further down repeat these two computations.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int CompareLength(SFixPointVector3 other) {
            var lValue = (long)m_X.m_Value * m_X.m_Value + (long)m_Y.m_Value * m_Y.m_Value + (long)m_Z.m_Value * m_Z.m_Value;
            var rValue = (long)other.m_X.m_Value * other.m_X.m_Value + (long)other.m_Y.m_Value * other.m_Y.m_Value + (long)other.m_Z.m_Value * other.m_Z.m_Value;

            return lValue.CompareTo(rValue);
        }

        /// <summary>
        /// In-place counterpart of Normalized. Unlike that property, a zero length throws a plain
        /// Exception here, so a caller catching only InvalidOperationException will not catch it.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Normalize() {
            var length = Length();

            if (!length.IsZero()) {
                m_X = m_X / length;
                m_Y = m_Y / length;
                m_Z = m_Z / length;
            } else {
                throw new Exception("Error: can not normalize vector, the vector length is zero.");
            }
        }

        /// <summary>
        /// True only when all three components report IsZero.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsZero() {
            return m_X.IsZero() && m_Y.IsZero() && m_Z.IsZero();
        }

        /// <summary>
        /// The instance Add, Subtract, Multiply and Divide overloads mutate this vector. A scalar
        /// argument is applied to every component, so Add(2) on (1, 1, 0) gives (3, 3, 2).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Add(FixPoint16 value) {
            m_X += value;
            m_Y += value;
            m_Z += value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Add(SFixPointVector3 other) {
            m_X += other.m_X;
            m_Y += other.m_Y;
            m_Z += other.m_Z;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Subtract(FixPoint16 value) {
            m_X -= value;
            m_Y -= value;
            m_Z -= value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Subtract(SFixPointVector3 other) {
            m_X -= other.m_X;
            m_Y -= other.m_Y;
            m_Z -= other.m_Z;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Multiply(FixPoint16 scalar) {
            m_X *= scalar;
            m_Y *= scalar;
            m_Z *= scalar;
        }

        /// <summary>
        /// Computes a component-wise product, not a dot or cross product: (1, 2, 3) times (2, 2, 2)
        /// gives (2, 4, 6).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Multiply(SFixPointVector3 other) {
            m_X *= other.m_X;
            m_Y *= other.m_Y;
            m_Z *= other.m_Z;
        }

        /// <summary>
        /// Checks the divider before touching any component, so after the throw the vector is left
        /// as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Divide(FixPoint16 divider) {
            if (divider.IsZero()) throw new Exception("Error: divider is zero (FixPointVector3.Divide).");

            m_X /= divider;
            m_Y /= divider;
            m_Z /= divider;
        }

        /// <summary>
        /// Checks all three divider components first. If any of them is zero, nothing is divided
        /// and a plain Exception is thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Divide(SFixPointVector3 other) {
            if (!other.m_X.IsZero() &&
                !other.m_Y.IsZero() &&
                !other.m_Z.IsZero()
                ) {
                m_X /= other.m_X;
                m_Y /= other.m_Y;
                m_Z /= other.m_Z;
            } else {
                throw new Exception("Error: divider vector contains zero (FixPointVector3.Divide).");
            }
        }
        
        /// <summary>
        /// Applies scale, then rotation, then translation. Translating before rotating would rotate
        /// the position offset as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 Transform(SFixPointVector3 v, SFixPointQuaternionTransform t) {
            return SFixPointVector3.Transform(v * t.m_Size, t.m_Orientation) + t.m_Position;
        }
        
        /// <summary>
        /// Works out the doubled quaternion products once and applies the resulting 3x3 matrix to
        /// value. The matrix is a pure rotation only for a unit quaternion. With X, Y and Z at zero
        /// and W at one, every product is zero, the diagonal stays at One, and value comes back
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 Transform(SFixPointVector3 value, SFixPointQuaternion rotation) {
            FixPoint16 x2 = rotation.m_X + rotation.m_X;
            FixPoint16 y2 = rotation.m_Y + rotation.m_Y;
            FixPoint16 z2 = rotation.m_Z + rotation.m_Z;
            FixPoint16 wx2 = rotation.m_W * x2;
            FixPoint16 wy2 = rotation.m_W * y2;
            FixPoint16 wz2 = rotation.m_W * z2;
            FixPoint16 xx2 = rotation.m_X * x2;
            FixPoint16 xy2 = rotation.m_X * y2;
            FixPoint16 xz2 = rotation.m_X * z2;
            FixPoint16 yy2 = rotation.m_Y * y2;
            FixPoint16 yz2 = rotation.m_Y * z2;
            FixPoint16 zz2 = rotation.m_Z * z2;
            return new SFixPointVector3(value.m_X * (FixPoint16.One - yy2 - zz2) + value.m_Y * (xy2 - wz2) + value.m_Z * (xz2 + wy2),
                                        value.m_X * (xy2 + wz2) + value.m_Y * (FixPoint16.One - xx2 - zz2) + value.m_Z * (yz2 - wx2),
                                        value.m_X * (xz2 - wy2) + value.m_Y * (yz2 + wx2) + value.m_Z * (FixPoint16.One - xx2 - yy2));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Length(SFixPointVector3 value) {
            return value.Length();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int CompareLength(SFixPointVector3 value, FixPoint16 fLength) {
            var lValue = (long)value.m_X.m_Value * value.m_X.m_Value + (long)value.m_Y.m_Value * value.m_Y.m_Value + (long)value.m_Z.m_Value * value.m_Z.m_Value;
            var rValue = (long)fLength.m_Value * fLength.m_Value;

            return lValue.CompareTo(rValue);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int CompareLength(SFixPointVector3 value1, SFixPointVector3 value2) {
            var lValue = (long)value1.m_X.m_Value * value1.m_X.m_Value + (long)value1.m_Y.m_Value * value1.m_Y.m_Value + (long)value1.m_Z.m_Value * value1.m_Z.m_Value;
            var rValue = (long)value2.m_X.m_Value * value2.m_X.m_Value + (long)value2.m_Y.m_Value * value2.m_Y.m_Value + (long)value2.m_Z.m_Value * value2.m_Z.m_Value;

            return lValue.CompareTo(rValue);
        }
        
        /// <summary>
        /// Each term uses FixPoint16 multiplication and subtraction. s_UnitX crossed with s_UnitY
        /// gives (0, 0, 1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 Cross(SFixPointVector3 vector1, SFixPointVector3 vector2) {
            return new SFixPointVector3(
                                   vector1.m_Y * vector2.m_Z - vector1.m_Z * vector2.m_Y,
                                   vector1.m_Z * vector2.m_X - vector1.m_X * vector2.m_Z,
                                   vector1.m_X * vector2.m_Y - vector1.m_Y * vector2.m_X);
        }

        /// <summary>
        /// Sums the absolute component differences: (1, 2, 3) and (4, 0, 3) give 3 + 2 + 0 = 5.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 DistanceManhattan(SFixPointVector3 left, SFixPointVector3 right) {
            return FixPoint16.Abs(left.m_X - right.m_X) + FixPoint16.Abs(left.m_Y - right.m_Y) + FixPoint16.Abs(left.m_Z - right.m_Z);
        }

        /// <summary>
        /// Builds the difference component by component and passes it to FixPoint16.Length, so the
        /// result matches Length() of left - right.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Distance(SFixPointVector3 left, SFixPointVector3 right) {
            FixPoint16 x = left.m_X - right.m_X;
            FixPoint16 y = left.m_Y - right.m_Y;
            FixPoint16 z = left.m_Z - right.m_Z;

            return FixPoint16.Length(x, y, z);
        }

        /// <summary>
        /// Each product and the sum use FixPoint16 arithmetic, so rounding applies to each term.
        /// DotLong and DotSign work on raw long products instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Dot(SFixPointVector3 left, SFixPointVector3 right) {
            return left.m_X * right.m_X + left.m_Y * right.m_Y + left.m_Z * right.m_Z;
        }

        /// <summary>
        /// Sums the raw m_Value products in long and stores the sum in FixPoint16Long without
        /// rescaling it, so none of the per-term FixPoint16 rounding that Dot applies enters.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16Long DotLong(SFixPointVector3 left, SFixPointVector3 right) {
            FixPoint16Long result;

            result.m_Value = (long)left.m_X.m_Value * right.m_X.m_Value + (long)left.m_Y.m_Value * right.m_Y.m_Value + (long)left.m_Z.m_Value * right.m_Z.m_Value;

            return result;
        }

        /// <summary>
        /// Keeps only the sign: -1, 0 or 1 from long.CompareTo. It is taken from exact raw
        /// products, so no FixPoint16 rounding affects it.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int DotSign(SFixPointVector3 left, SFixPointVector3 right) {
            return ((long)left.m_X.m_Value * right.m_X.m_Value + (long)left.m_Y.m_Value * right.m_Y.m_Value + (long)left.m_Z.m_Value * right.m_Z.m_Value).CompareTo(0L);
        }

        /// <summary>
        /// Same as the Normalized property, including the InvalidOperationException on a zero
        /// vector.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 Normalize(SFixPointVector3 value) {
            return value.Normalized;
        }

        /// <summary>
        /// Takes the minimum of each component separately, so the result may match neither input:
        /// (1, 5, 2) and (3, 0, 2) give (1, 0, 2). Max below mirrors this with the maximum.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 Min(SFixPointVector3 value1, SFixPointVector3 value2) {
            SFixPointVector3 result;

            result.m_X = FixPoint16.Min(value1.m_X, value2.m_X);
            result.m_Y = FixPoint16.Min(value1.m_Y, value2.m_Y);
            result.m_Z = FixPoint16.Min(value1.m_Z, value2.m_Z);

            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 Max(SFixPointVector3 value1, SFixPointVector3 value2) {
            SFixPointVector3 result;

            result.m_X = FixPoint16.Max(value1.m_X, value2.m_X);
            result.m_Y = FixPoint16.Max(value1.m_Y, value2.m_Y);
            result.m_Z = FixPoint16.Max(value1.m_Z, value2.m_Z);

            return result;
        }

        /// <summary>
        /// Negates each component. The unary minus operator routes here.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 Negate(SFixPointVector3 value) {
            SFixPointVector3 result;
            result.m_X = -value.m_X;
            result.m_Y = -value.m_Y;
            result.m_Z = -value.m_Z;
            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 Add(SFixPointVector3 value1, SFixPointVector3 value2) {
            SFixPointVector3 result;
            result.m_X = value1.m_X + value2.m_X;
            result.m_Y = value1.m_Y + value2.m_Y;
            result.m_Z = value1.m_Z + value2.m_Z;

            return result;
        }

        /// <summary>
        /// Adds the same scalar to every component. The binary + operator with a FixPoint16 right
        /// operand routes here, and the scalar Subtract below serves the - operator the same way.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 Add(SFixPointVector3 value1, FixPoint16 value2) {
            SFixPointVector3 result;
            result.m_X = value1.m_X + value2;
            result.m_Y = value1.m_Y + value2;
            result.m_Z = value1.m_Z + value2;

            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 Subtract(SFixPointVector3 value1, SFixPointVector3 value2) {
            SFixPointVector3 result;
            result.m_X = value1.m_X - value2.m_X;
            result.m_Y = value1.m_Y - value2.m_Y;
            result.m_Z = value1.m_Z - value2.m_Z;

            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 Subtract(SFixPointVector3 value1, FixPoint16 value2) {
            SFixPointVector3 result;
            result.m_X = value1.m_X - value2;
            result.m_Y = value1.m_Y - value2;
            result.m_Z = value1.m_Z - value2;

            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 Multiply(SFixPointVector3 value1, SFixPointVector3 value2) {
            SFixPointVector3 result;
            result.m_X = value1.m_X * value2.m_X;
            result.m_Y = value1.m_Y * value2.m_Y;
            result.m_Z = value1.m_Z * value2.m_Z;

            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 Multiply(SFixPointVector3 value, FixPoint16 scalar) {
            SFixPointVector3 result;
            result.m_X = value.m_X * scalar;
            result.m_Y = value.m_Y * scalar;
            result.m_Z = value.m_Z * scalar;

            return result;
        }

        /// <summary>
        /// Unlike the instance Divide methods, neither this nor the other static Divide overloads
        /// checks for zero. A zero component goes straight to FixPoint16 division.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 Divide(SFixPointVector3 value1, SFixPointVector3 value2) {
            SFixPointVector3 result;
            result.m_X = value1.m_X / value2.m_X;
            result.m_Y = value1.m_Y / value2.m_Y;
            result.m_Z = value1.m_Z / value2.m_Z;

            return result;
        }

        /// <summary>
        /// Computes target * (dot / |target|^2). Projecting (2, 3, 0) onto (1, 0, 0) gives dot 2
        /// and length 1, so the result is (2, 0, 0). A zero-length target makes the divisor zero,
        /// and the outcome then follows FixPoint16 division.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 Project(SFixPointVector3 projected, SFixPointVector3 projectionTarget) {
            var upper = Dot(projected, projectionTarget);
            var len = projectionTarget.Length();

            return projectionTarget * (upper / (len * len));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 Divide(SFixPointVector3 value, FixPoint16 divider) {
            SFixPointVector3 result;
            result.m_X = value.m_X / divider;
            result.m_Y = value.m_Y / divider;
            result.m_Z = value.m_Z / divider;

            return result;
        }

        /// <summary>
        /// Divides one scalar by each component: 6 over (1, 2, 3) gives (6, 3, 2).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 Divide(FixPoint16 value, SFixPointVector3 divider) {
            SFixPointVector3 result;
            result.m_X = value / divider.m_X;
            result.m_Y = value / divider.m_Y;
            result.m_Z = value / divider.m_Z;

            return result;
        }

        /// <summary>
        /// amount is not clamped. 0 gives value1, 1 gives value2, and values outside [0, 1]
        /// extrapolate. For example, 0.5 between (0, 0, 0) and (4, 2, 0) gives (2, 1, 0).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 Lerp(SFixPointVector3 value1, SFixPointVector3 value2, FixPoint16 amount) {
            SFixPointVector3 result;
            result.m_X = value1.m_X + amount * (value2.m_X - value1.m_X);
            result.m_Y = value1.m_Y + amount * (value2.m_Y - value1.m_Y);
            result.m_Z = value1.m_Z + amount * (value2.m_Z - value1.m_Z);

            return result;
        }

        /// <summary>
        /// Clamps amount to [0, 1], eases it with 3t^2 - 2t^3, then calls Lerp. t = 0.25 becomes
        /// 0.0625 * 2.5 = 0.15625, and t = 0.5 stays 0.5. The constants 3 and 2 rely on
        /// FixPoint16's int conversion.
        /// </summary>
        public static SFixPointVector3 SmoothStep(SFixPointVector3 value1, SFixPointVector3 value2, FixPoint16 amount) {
            FixPoint16 smoothAmount = FixPoint16.Max(FixPoint16.Zero, FixPoint16.Min(FixPoint16.One, amount));
            smoothAmount = smoothAmount * smoothAmount * ((FixPoint16)3 - (FixPoint16)2 * smoothAmount);

            return Lerp(value1, value2, smoothAmount);
        }

        /// <summary>
        /// Computes value1 + amount1 * (value2 - value1) + amount2 * (value3 - value1) for each
        /// component. amount1 = 1 with amount2 = 0 gives value2, and both zero gives value1.
        /// </summary>
        public static SFixPointVector3 Barycentric(SFixPointVector3 value1, SFixPointVector3 value2, SFixPointVector3 value3, FixPoint16 amount1, FixPoint16 amount2) {
            SFixPointVector3 result;
            result.m_X = value1.m_X + amount1 * (value2.m_X - value1.m_X) + amount2 * (value3.m_X - value1.m_X);
            result.m_Y = value1.m_Y + amount1 * (value2.m_Y - value1.m_Y) + amount2 * (value3.m_Y - value1.m_Y);
            result.m_Z = value1.m_Z + amount1 * (value2.m_Z - value1.m_Z) + amount2 * (value3.m_Z - value1.m_Z);

            return result;
        }

        /// <summary>
        /// Applies FixPoint16.Fract to each component separately.
        /// </summary>
        public static SFixPointVector3 Fract(SFixPointVector3 p) {
            return new SFixPointVector3(FixPoint16.Fract(p.m_X),
                                   FixPoint16.Fract(p.m_Y),
                                   FixPoint16.Fract(p.m_Z));
        }

        /// <summary>
        /// Both equality operators compare components exactly through Equals.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator ==(SFixPointVector3 left, SFixPointVector3 right) {
            return left.Equals(right);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator !=(SFixPointVector3 left, SFixPointVector3 right) {
            return !left.Equals(right);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 operator -(SFixPointVector3 value) {
            return Negate(value);
        }

        /// <summary>
        /// The operators that build their result inline repeat the matching static methods, so when
        /// changing either one, keep both consistent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 operator +(SFixPointVector3 left, SFixPointVector3 right) {
            SFixPointVector3 result;
            result.m_X = left.m_X + right.m_X;
            result.m_Y = left.m_Y + right.m_Y;
            result.m_Z = left.m_Z + right.m_Z;

            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 operator +(SFixPointVector3 left, FixPoint16 right) {
            return Add(left, right);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 operator -(SFixPointVector3 left, SFixPointVector3 right) {
            SFixPointVector3 result;
            result.m_X = left.m_X - right.m_X;
            result.m_Y = left.m_Y - right.m_Y;
            result.m_Z = left.m_Z - right.m_Z;

            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 operator -(SFixPointVector3 left, FixPoint16 right) {
            return Subtract(left, right);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 operator *(SFixPointVector3 left, SFixPointVector3 right) {
            return Multiply(left, right);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 operator *(SFixPointVector3 left, FixPoint16 right) {
            SFixPointVector3 result;
            result.m_X = left.m_X * right;
            result.m_Y = left.m_Y * right;
            result.m_Z = left.m_Z * right;

            return result;
        }

        /// <summary>
        /// Swaps its operands before calling Multiply, so s * v equals v * s.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 operator *(FixPoint16 left, SFixPointVector3 right) {
            return Multiply(right, left);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 operator /(SFixPointVector3 left, SFixPointVector3 right) {
            return Divide(left, right);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 operator /(SFixPointVector3 left, FixPoint16 right) {
            SFixPointVector3 result;
            result.m_X = left.m_X / right;
            result.m_Y = left.m_Y / right;
            result.m_Z = left.m_Z / right;

            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SFixPointVector3 operator /(FixPoint16 left, SFixPointVector3 right) {
            return Divide(left, right);
        }
    }
}
