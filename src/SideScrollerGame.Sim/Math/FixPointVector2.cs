/*
 * Defines a mutable two-component vector of FixPoint16 values, with conversions to and from float
 * Vector2, IntVector2 and raw-value SInt32Vector2. Instance methods such as Add, Multiply and
 * Normalize change the vector in place. The static methods and operators build and return new
 * vectors; some operators forward to the static Add, Subtract, Multiply and Divide, while others
 * repeat the arithmetic inline. Length comparisons, DotLong, DotSign and CrossSign work on raw
 * m_Value integers widened to long, so no square root or fixed-point rescale is involved. Parse,
 * TryParse and FromString scan text like "(x, y)" and hand each component's span to
 * FixPoint16.FromString.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace SideScrollerGame.Sim.Math
{
    /// <summary>
    /// Value type with public, writable X and Y fields; each copy is independent, so the in-place
    /// methods change only the variable they are called on.
    /// </summary>
    public struct FixPointVector2 : IEquatable<FixPointVector2>
    {
        /// <summary>
        /// These shared vectors are static readonly, so a mutating call such as s_Zero.Add(...)
        /// runs on a defensive copy and leaves the field unchanged; copy into a local first to
        /// mutate.
        /// </summary>
        public static readonly FixPointVector2 s_Zero    = new FixPointVector2( 0,  0 );
        /// <summary>
        /// Built from ints through FixPoint16's int conversion; Saturate uses it as the upper clamp
        /// bound.
        /// </summary>
        public static readonly FixPointVector2 s_One     = new FixPointVector2( 1,  1 );
        public static readonly FixPointVector2 s_UnitX   = new FixPointVector2( 1,  0 );
        public static readonly FixPointVector2 s_UnitY   = new FixPointVector2( 0,  1 );
        /// <summary>
        /// With s_MinValue, each component sits at FixPoint16's extreme, so a component-wise Min
        /// against s_MaxValue, or a Max against s_MinValue, returns the other operand.
        /// </summary>
        public static readonly FixPointVector2 s_MaxValue = new FixPointVector2(FixPoint16.MaxValue, FixPoint16.MaxValue);
        public static readonly FixPointVector2 s_MinValue = new FixPointVector2(FixPoint16.MinValue, FixPoint16.MinValue);
        
        /// <summary>
        /// Public and mutable; the indexer and static builders such as Min, Max and Negate write
        /// these fields directly.
        /// </summary>
        public FixPoint16 m_X;
        public FixPoint16 m_Y;

        /// <summary>
        /// Each int goes through FixPoint16's implicit conversion from int; the float and Vector2
        /// constructors call the FixPoint16(float) constructor instead.
        /// </summary>
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public FixPointVector2( int x, int y )
        {
            m_X = x;
            m_Y = y;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public FixPointVector2( FixPoint16 x, FixPoint16 y )
        {
            m_X = x;
            m_Y = y;
        }

        public FixPointVector2( float x, float y )
        {
            m_X = new FixPoint16( x );
            m_Y = new FixPoint16( y );
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public FixPointVector2( IntVector2 coord )
        {
            // The IntVector2 components are assigned through the same conversion as the int
            // constructor; ToIntVector2 goes back the other way.
            m_X = coord.X;
            m_Y = coord.Y;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public FixPointVector2( Vector2 coord )
        {
            m_X = new FixPoint16( coord.X );
            m_Y = new FixPoint16( coord.Y );
        }

        /// <summary>
        /// Explicit conversions: the IntVector2 one forwards to the constructor, and the Vector2
        /// one builds the same result as the Vector2 constructor.
        /// </summary>
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static explicit operator FixPointVector2( IntVector2 coord ) { return new FixPointVector2( coord ); }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static explicit operator FixPointVector2( Vector2 coord ) { return new FixPointVector2( new FixPoint16( coord.X ), new FixPoint16( coord.Y ) ); }

        /// <summary>
        /// Converts each component with ToFloat, the same as ToVector2.
        /// </summary>
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static explicit operator Vector2( FixPointVector2 coord ) { return new Vector2( coord.m_X.ToFloat(), coord.m_Y.ToFloat() ); }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public readonly Vector2 ToVector2() { return new Vector2( m_X.ToFloat(), m_Y.ToFloat() ); }

        /// <summary>
        /// Each component goes through FixPoint16.ToIntRound, so the fractional part does not
        /// survive the conversion, unlike the Vector2 path.
        /// </summary>
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public readonly IntVector2 ToIntVector2() { return new IntVector2( m_X.ToIntRound(), m_Y.ToIntRound() ); }

        /// <summary>
        /// Copies each raw m_Value without any scaling, so the result holds fixed-point raw
        /// integers rather than whole-number coordinates.
        /// </summary>
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public readonly SInt32Vector2 ToInt32Vector() { return new SInt32Vector2( m_X.m_Value, m_Y.m_Value ); }

        public override string ToString()
        { return $"({m_X.ToString()}, {m_Y.ToString()})"; }

        /// <summary>
        /// Exact comparison of the stored values; the static Equal takes a threshold when
        /// components come from separate calculations that can differ by rounding.
        /// </summary>
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public bool Equals(FixPointVector2 other)
        {
            return m_X == other.m_X
                   && m_Y == other.m_Y;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public override bool Equals(object obj)
        {
            if ( obj is FixPointVector2 fixPointVector )
                return Equals( fixPointVector );
            
            return false;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public override int GetHashCode()
        {
            // Adds the component hashes, which stays consistent with Equals as long as
            // FixPoint16's own hash agrees with its ==.
            return m_X.GetHashCode() + m_Y.GetHashCode();
        }
        
        /// <summary>
        /// Index 0 is X and 1 is Y; any other index throws ArgumentOutOfRangeException, and in the
        /// setter this happens before anything is written.
        /// </summary>
        public FixPoint16 this[int i]
        {
            [MethodImpl( MethodImplOptions.AggressiveInlining )]
            get
            {
                switch ( i )
                {
                    case 0:  return m_X;
                    case 1:  return m_Y;
                    default: throw new ArgumentOutOfRangeException( "i" );
                }
            }

            [MethodImpl( MethodImplOptions.AggressiveInlining )]
            set
            {
                switch ( i )
                {
                    case 0:  m_X = value; break;
                    case 1:  m_Y = value; break;
                    default: throw new ArgumentOutOfRangeException( "i" );
                }
            }
        }

        /// <summary>
        /// Returns a unit-length copy and leaves this vector unchanged; a zero vector throws
        /// InvalidOperationException, while the in-place Normalize throws a plain Exception.
        /// Example: (3, 4) has length 5 and becomes (0.6, 0.8), up to FixPoint16 rounding.
        /// </summary>
        public FixPointVector2 Normalized
        {
            [MethodImpl( MethodImplOptions.AggressiveInlining )]
            get
            {
                FixPoint16 length = Length();

                if ( !length.IsZero() )
                {
                    return new FixPointVector2( m_X / length, m_Y / length );
                }
                else
                    throw new InvalidOperationException("Error: can not normalize vector, the vector length is zero.");
            }
        }
        
        /// <summary>
        /// Apply FixPoint16's Halved and Doubled to each component and return a new vector.
        /// </summary>
        public FixPointVector2 Halved { [MethodImpl( MethodImplOptions.AggressiveInlining )] get => new FixPointVector2( m_X.Halved, m_Y.Halved ); }
        
        public FixPointVector2 Doubled { [MethodImpl( MethodImplOptions.AggressiveInlining )] get => new FixPointVector2( m_X.Doubled, m_Y.Doubled ); }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public FixPoint16 Length()
        {
            // Delegates to FixPoint16.Length(x, y); when only the order of magnitudes matters, the
            // CompareLength overloads avoid this call.
            return FixPoint16.Length( m_X, m_Y );
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public int CompareLength( FixPoint16 length )
        {
            // Compares squared raw values instead of lengths: both sides carry the same squared
            // scale, so the order matches comparing the real lengths, with no square root. Raw
            // values are widened to long before multiplying, which keeps the products at full
            // range. Example: (3, 4) against 5 is 9 + 16 = 25 against 25 in real units, giving 0.
            return ( m_X.m_Value * ( long )m_X.m_Value + m_Y.m_Value * ( long )m_Y.m_Value ).CompareTo( length.m_Value * ( long )length.m_Value );
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public long LengthSquaredLong()
        {
            // Raw squared length in m_Value units squared, not a FixPoint16 value; compare it only
            // with other raw squares such as length.m_Value * (long)length.m_Value.
            return m_X.m_Value * ( long )m_X.m_Value + m_Y.m_Value * ( long )m_Y.m_Value;
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public int CompareLength( FixPointVector2 other )
        {
            // Same squared raw comparison between two vectors; the result is negative when this
            // vector is the shorter one.
            return ( m_X.m_Value * ( long )m_X.m_Value + m_Y.m_Value * ( long )m_Y.m_Value ).CompareTo( other.m_X.m_Value * ( long )other.m_X.m_Value + other.m_Y.m_Value * ( long )other.m_Y.m_Value );
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public void Normalize()
        {
            // The length is computed once, before either component is divided, so Y is divided by
            // the original length and not by one altered by the X step.
            FixPoint16 length = Length();

            if ( !length.IsZero() )
            {
                m_X /= length;
                m_Y /= length;
            }
            else
            {
                // A zero length throws before any component is touched, leaving the vector
                // unchanged.
                throw new Exception("Error: can not normalize vector, the vector length is zero.");
            }
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public bool IsZero()
        {
            // True only when both components are exactly zero; there is no tolerance.
            return m_X.IsZero() && m_Y.IsZero();
        }
        
        /// <summary>
        /// In-place arithmetic: these overloads change this vector and return nothing. The static
        /// overloads with the same names return a new vector and leave their arguments alone. The
        /// scalar forms apply the same value to both components.
        /// </summary>
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public void Add( FixPoint16 value )
        {
            m_X += value;
            m_Y += value;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public void Add( FixPointVector2 other )
        {
            m_X += other.m_X;
            m_Y += other.m_Y;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public void Subtract( FixPoint16 value )
        {
            m_X -= value;
            m_Y -= value;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public void Subtract( FixPointVector2 other )
        {
            m_X -= other.m_X;
            m_Y -= other.m_Y;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public void Multiply( FixPoint16 scalar )
        {
            m_X *= scalar;
            m_Y *= scalar;
        }

        /// <summary>
        /// Component-wise product in place, not a dot or cross product.
        /// </summary>
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public void Multiply( FixPointVector2 other )
        {
            m_X *= other.m_X;
            m_Y *= other.m_Y;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public void Divide( FixPoint16 divider )
        {
            // The divider is checked first, so a zero divider throws before either component
            // changes.
            if ( divider.IsZero() ) throw new Exception("Error: divider is zero (FixPointVector2.Divide).");

            m_X /= divider;
            m_Y /= divider;
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public void Divide( FixPointVector2 other )
        {
            // Both components of other are checked before any division, so if either is zero the
            // exception leaves this vector untouched. The static Divide overloads and the /
            // operators have no such check, and a zero there goes straight to FixPoint16 division.
            if ( !other.m_X.IsZero() &&
                 !other.m_Y.IsZero() )
            {
                m_X /= other.m_X;
                m_Y /= other.m_Y;
            }
            else
            {
                throw new Exception("Error: divider vector contains zero (FixPointVector2.Divide).");
            }
        }
        
        public static FixPointVector2 FromString( ReadOnlySpan<char> vector )
        {
            // Throwing form of Parse: a FormatException, or any exception from
            // FixPoint16.FromString, reaches the caller.
            Parse( vector, out var result );
            return result;
        }
        public static bool TryParse( ReadOnlySpan<char> vector, out FixPointVector2 result )
        {
            // Catches every exception from Parse, including those raised by FixPoint16.FromString,
            // then reports false with result set to s_Zero.
            try
            {
                Parse( vector, out result );
            }
            catch ( Exception )
            {
                result = s_Zero;
                return false;
            }
            
            return true;
        }
        
        /// <summary>
        /// States of Parse's single forward scan: skip leading whitespace and '(', read X up to the
        /// first comma, read Y up to ')' or the end of input, then allow only whitespace.
        /// </summary>
        private enum EParseState : int
        {
            TrimStartWhitespace = 0,
            ParseX,
            ParseY,
            TrimEndWhitespace,
        }
        
        /// <summary>
        /// Scans once to record where X and Y begin and end, then slices and converts them. Trace
        /// for "(1.5, -2)": the '(' is skipped, X starts at 1, the comma at 4 ends X, and Y runs
        /// from 5 up to the ')' at 8. This gives X "1.5" and Y " -2", leading space included; what
        /// FixPoint16.FromString does with spaces decides whether that parses.
        /// </summary>
        public static void Parse( ReadOnlySpan<char> vector, out FixPointVector2 result )
        {
            int                pos                    = 0;
            EParseState        state                  = EParseState.TrimStartWhitespace;
            // -1 marks a position never reached; the check after the loop rejects the input if any
            // of these is still -1.
            int                posBeginX              = -1;
            int                posEndX                = -1;
            int                posBeginY              = -1;
            int                posEndY                = -1;

            while ( pos < vector.Length )
            {
                char ch = vector[pos];
                switch ( state )
                {
                    case EParseState.TrimStartWhitespace:
                    {
                        // Any run of whitespace and '(' characters is skipped here, not just a
                        // single '('.
                        if ( char.IsWhiteSpace( ch ) || ch == '(' )
                        {
                            ++pos;
                            continue;
                        }
                    
                        // Beginning of the X value.
                        posBeginX = pos;
                        state     = EParseState.ParseX;
                        // pos is not advanced, so ParseX examines this character again; a leading
                        // comma then ends X at once, giving an empty X that the final check
                        // rejects.
                        continue;
                    }

                    case EParseState.ParseX:
                    {
                        // Only the first comma splits the components; later commas become part of
                        // Y, so "1,2,3" hands "2,3" to FixPoint16.FromString. Whitespace before
                        // the comma stays in X.
                        if ( ch == ',' )
                        {
                            // End of the X value.
                            posEndX = pos;

                            // Beginning of the Y value.
                            ++pos;
                            posBeginY = pos;
                            // posEndY starts equal to posBeginY and grows with each Y character,
                            // so an empty Y such as "(1,)" leaves them equal and fails the final
                            // check.
                            posEndY   = pos;
                            state     = EParseState.ParseY;
                            continue;
                        }
                    
                        ++pos;
                        continue;
                    }
                
                    case EParseState.ParseY:
                    {
                        // The closing ')' is optional: without it Y runs to the end of the input,
                        // so "1,2" is split the same way as "(1,2)". Whitespace before ')' is
                        // counted into Y.
                        if ( ch == ')' )
                        {
                            ++pos;
                            state = EParseState.TrimEndWhitespace;
                            continue;
                        }
                    
                        ++posEndY;
                        ++pos;
                        continue;
                    }
                
                    case EParseState.TrimEndWhitespace:
                    {
                        if ( char.IsWhiteSpace( ch ) )
                        {
                            ++pos;
                            continue;
                        }
                
                        // Anything but whitespace after ')' is a format error, for example
                        // "(1,2)x".
                        throw new FormatException( $"Unexpected character '{ch}' after the vector." );
                    }
                }
            }
            
            // End of the Y value.
            if ( !( posBeginX < posEndX && posBeginY < posEndY && posBeginX >= 0 && posEndX >= 0 && posBeginY >= 0 && posEndY >= 0 ) ) throw new FormatException( "Vector components are missing." );
            
            // Reached only when X and Y are both non-empty; input with no comma, such as "(5)",
            // leaves posEndX at -1 and throws above.
            ReadOnlySpan<char> fpX = vector.Slice( posBeginX, posEndX - posBeginX );
            ReadOnlySpan<char> fpY = vector.Slice( posBeginY, posEndY - posBeginY );

            // Conversion errors from FixPoint16.FromString propagate from here; TryParse turns
            // them into false.
            result = new FixPointVector2( FixPoint16.FromString( fpX ), FixPoint16.FromString( fpY ) );
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPoint16 Length( FixPointVector2 value )
        {
            // Static forms of Length and CompareLength; they compute the same way as the instance
            // members.
            return value.Length();
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static int CompareLength( FixPointVector2 value, FixPoint16 fLength )
        {
            return ( value.m_X.m_Value * ( long )value.m_X.m_Value + value.m_Y.m_Value * ( long )value.m_Y.m_Value ).CompareTo( fLength.m_Value * ( long )fLength.m_Value );
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static int CompareLength( FixPointVector2 value1, FixPointVector2 value2 )
        {
            return ( value1.m_X.m_Value * ( long )value1.m_X.m_Value + value1.m_Y.m_Value * ( long )value1.m_Y.m_Value ).CompareTo( value2.m_X.m_Value * ( long )value2.m_X.m_Value + value2.m_Y.m_Value * ( long )value2.m_Y.m_Value );
        }
       
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static bool Equal( FixPointVector2 a, FixPointVector2 b, FixPoint16 threshold )
        {
            // Both components must pass FixPoint16.Equal with the same threshold, so this is a
            // per-axis box test, not a radial distance test.
            return FixPoint16.Equal( a.m_X, b.m_X, threshold ) &&
                   FixPoint16.Equal( a.m_Y, b.m_Y, threshold );
        }

        /// <summary>
        /// Signed angle from value1 to value2: the difference of the two Atan2 headings, wrapped
        /// into (-Pi, Pi]. Example in radians: headings 3.0 for value1 and -3.0 for value2 give
        /// -6.0, which is &lt;= -Pi, so 2Pi is added, for about 0.283.
        /// </summary>
        public static FixPoint16 Angle( FixPointVector2 value1, FixPointVector2 value2 )
        {
            FixPoint16 difference = FixPoint16.Atan2( value2.m_Y, value2.m_X ) - FixPoint16.Atan2( value1.m_Y, value1.m_X );
            if ( difference <= FixPoint16.MinusPi )
                return difference + FixPoint16.TwoPi;
            return difference > FixPoint16.Pi ? difference - FixPoint16.TwoPi : difference;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPoint16 DistanceManhattan( FixPointVector2 left, FixPointVector2 right )
        {
            // Sum of absolute component differences; (0, 0) to (3, -4) gives 7.
            return FixPoint16.Abs( left.m_X - right.m_X ) + FixPoint16.Abs( left.m_Y - right.m_Y );
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Distance( FixPointVector2 left, FixPointVector2 right )
        {
            // Euclidean distance through FixPoint16.Length of the difference; DistanceSquared
            // returns a long from FixPoint16.LengthSquared instead of a FixPoint16.
            FixPoint16 x = left.m_X - right.m_X;
            FixPoint16 y = left.m_Y - right.m_Y;
            return FixPoint16.Length( x, y );
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static long DistanceSquared( FixPointVector2 left, FixPointVector2 right )
        {
            FixPoint16 x = left.m_X - right.m_X;
            FixPoint16 y = left.m_Y - right.m_Y;
            return FixPoint16.LengthSquared( x, y );
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPoint16 Dot( FixPointVector2 left, FixPointVector2 right )
        {
            // Uses FixPoint16 multiplication and addition, so each product and the sum must fit
            // FixPoint16's range; DotLong keeps the raw products in a long instead.
            return left.m_X * right.m_X + left.m_Y * right.m_Y;
        }
       
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static long DotLong( FixPointVector2 left, FixPointVector2 right )
        {
            // Raw m_Value products widened to long and summed without rescaling, so the result is
            // in raw units squared, not a FixPoint16 value.
            return left.m_X.m_Value * ( long )right.m_X.m_Value + left.m_Y.m_Value * ( long )right.m_Y.m_Value;
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static int DotSign( FixPointVector2 left, FixPointVector2 right )
        {
            // Only the sign of the raw dot product: positive when the vectors are within 90
            // degrees of each other, zero when perpendicular, negative when opposed. The squared
            // scale cannot change the sign, so no rounding affects the answer.
            return ( left.m_X.m_Value * ( long )right.m_X.m_Value + left.m_Y.m_Value * ( long )right.m_Y.m_Value ).CompareTo( 0L );
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPoint16 Cross( FixPointVector2 left, FixPointVector2 right )
        {
            // Z component of the 2D cross product in FixPoint16; it is positive when right lies
            // counterclockwise of left in a y-up frame, so (1, 0) and (0, 1) give 1.
            return left.m_X * right.m_Y - left.m_Y * right.m_X;
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPoint16Long CrossLong( FixPointVector2 left, FixPointVector2 right )
        {
            // Same cross product, computed after converting each component to FixPoint16Long, so
            // the multiplications and subtraction use that type's arithmetic.
            return ( FixPoint16Long )left.m_X * ( FixPoint16Long )right.m_Y -
                   ( FixPoint16Long )left.m_Y * ( FixPoint16Long )right.m_X;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static int CrossSign( FixPointVector2 left, FixPointVector2 right )
        {
            // Sign of the raw cross product, widened to long; it tells which side of left the
            // vector right lies on, without going through fixed-point rounding.
            return ( left.m_X.m_Value * ( long )right.m_Y.m_Value - left.m_Y.m_Value * ( long )right.m_X.m_Value ).CompareTo( 0L );
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Normalize( FixPointVector2 value )
        {
            // Returns the Normalized copy, so a zero vector throws InvalidOperationException.
            return value.Normalized;
        }

        /// <summary>
        /// Per-component minimum: (1, 5) and (3, 2) give (1, 2); Max below gives (3, 5).
        /// </summary>
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Min( FixPointVector2 value1, FixPointVector2 value2 )
        {
            FixPointVector2 result;
            result.m_X = FixPoint16.Min( value1.m_X, value2.m_X );
            result.m_Y = FixPoint16.Min( value1.m_Y, value2.m_Y );
            return result;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Max( FixPointVector2 value1, FixPointVector2 value2 )
        {
            FixPointVector2 result;
            result.m_X = FixPoint16.Max( value1.m_X, value2.m_X );
            result.m_Y = FixPoint16.Max( value1.m_Y, value2.m_Y );
            return result;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Negate( FixPointVector2 value )
        {
            FixPointVector2 result;
            result.m_X = -value.m_X;
            result.m_Y = -value.m_Y;
            return result;
        }

        /// <summary>
        /// Static arithmetic returns a new vector and leaves both arguments unchanged; the
        /// overloads that take a FixPoint16 apply that value to each component.
        /// </summary>
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Add( FixPointVector2 value1, FixPointVector2 value2 )
        {
            FixPointVector2 result;
            result.m_X = value1.m_X + value2.m_X;
            result.m_Y = value1.m_Y + value2.m_Y;
            return result;
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Add( FixPointVector2 value1, FixPoint16 value2 )
        {
            FixPointVector2 result;
            result.m_X = value1.m_X + value2;
            result.m_Y = value1.m_Y + value2;
            return result;
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Subtract( FixPointVector2 value1, FixPointVector2 value2 )
        {
            FixPointVector2 result;
            result.m_X = value1.m_X - value2.m_X;
            result.m_Y = value1.m_Y - value2.m_Y;
            return result;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Subtract( FixPointVector2 value1, FixPoint16 value2 )
        {
            FixPointVector2 result;
            result.m_X = value1.m_X - value2;
            result.m_Y = value1.m_Y - value2;
            return result;
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Subtract( FixPoint16 value1, FixPointVector2 value2 )
        {
            FixPointVector2 result;
            result.m_X = value1 - value2.m_X;
            result.m_Y = value1 - value2.m_Y;
            return result;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Multiply( FixPointVector2 value1, FixPointVector2 value2 )
        {
            FixPointVector2 result;
            result.m_X = value1.m_X * value2.m_X;
            result.m_Y = value1.m_Y * value2.m_Y;
            return result;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Multiply( FixPointVector2 value, FixPoint16 scalar )
        {
            FixPointVector2 result;
            result.m_X = value.m_X * scalar;
            result.m_Y = value.m_Y * scalar;
            return result;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Divide( FixPointVector2 value1, FixPointVector2 value2 )
        {
            FixPointVector2 result;
            result.m_X = value1.m_X / value2.m_X;
            result.m_Y = value1.m_Y / value2.m_Y;
            return result;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Project( FixPointVector2 projected, FixPointVector2 projectionTarget )
        {
            FixPoint16 projDotTarget = Dot( projected, projectionTarget );
            FixPoint16 targetLength = projectionTarget.Length();
            return projectionTarget * ( projDotTarget / ( targetLength * targetLength ) );
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Divide( FixPointVector2 value, FixPoint16 divider )
        {
            FixPointVector2 result;
            result.m_X = value.m_X / divider;
            result.m_Y = value.m_Y / divider;
            return result;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Divide( FixPoint16 value, FixPointVector2 divider )
        {
            FixPointVector2 result;
            result.m_X = value / divider.m_X;
            result.m_Y = value / divider.m_Y;
            return result;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Lerp( FixPointVector2 value1, FixPointVector2 value2, FixPoint16 amount )
        {
            FixPointVector2 result;
            result.m_X = value1.m_X + amount * ( value2.m_X - value1.m_X );
            result.m_Y = value1.m_Y + amount * ( value2.m_Y - value1.m_Y );
            return result;
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Lerp( FixPointVector2 value1, FixPointVector2 value2, FixPointVector2 amount )
        {
            FixPointVector2 result;
            result.m_X = value1.m_X + amount.m_X * ( value2.m_X - value1.m_X );
            result.m_Y = value1.m_Y + amount.m_Y * ( value2.m_Y - value1.m_Y );
            return result;
        }

        /// <summary>
        /// Each axis is clamped separately between the matching components of min and max.
        /// </summary>
        public static FixPointVector2 Clamp( FixPointVector2 value, FixPointVector2 min, FixPointVector2 max )
        {
            return new FixPointVector2(FixPoint16.Clamp( value.m_X, min.m_X, max.m_X ), FixPoint16.Clamp( value.m_Y, min.m_Y, max.m_Y ));
        }

        public static FixPointVector2 Saturate( FixPointVector2 value )
        {
            // Clamps each component between s_Zero and s_One.
            return Clamp( value, s_Zero, s_One );
        }

        public static FixPointVector2 Step( FixPointVector2 value, FixPointVector2 amount )
        {
            // value is the edge: each component is 1 where amount is at least value and 0
            // otherwise, so Step((1, 1), (0.5, 2)) gives (0, 1).
            return new FixPointVector2( amount.m_X >= value.m_X ? FixPoint16.One : FixPoint16.Zero, amount.m_Y >= value.m_Y ? FixPoint16.One : FixPoint16.Zero);
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 SmoothStep( FixPointVector2 value1, FixPointVector2 value2, FixPoint16 amount )
        {
            // The same amount is used on both axes and mapped into 0..1 against each axis's range
            // from value1 to value2. It then goes through f·f·(3 − 2f): with value1 (0, 0), value2
            // (4, 2) and amount 1, the fractions 0.25 and 0.5 become 0.15625 and 0.5. The
            // unchecked vector Divide is used here, so value1 and value2 must differ on both axes.
            FixPointVector2 fraction = Saturate( ( new FixPointVector2( amount, amount ) - value1 ) / ( value2 - value1 ) );
            return fraction * fraction * ( new FixPointVector2( new FixPoint16( 3 ), new FixPoint16( 3 ) ) - fraction * ( FixPoint16 )2 );
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Barycentric( FixPointVector2 value1, FixPointVector2 value2, FixPointVector2 value3, FixPoint16 amount1, FixPoint16 amount2 )
        {
            FixPointVector2 result;
            result.m_X = value1.m_X + amount1 * ( value2.m_X - value1.m_X ) + amount2 * ( value3.m_X - value1.m_X );
            result.m_Y = value1.m_Y + amount1 * ( value2.m_Y - value1.m_Y ) + amount2 * ( value3.m_Y - value1.m_Y );
            return result;
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static void ToBarycentric( FixPointVector2 p, FixPointVector2 a, FixPointVector2 b, FixPointVector2 c, out FixPoint16 u, out FixPoint16 v, out FixPoint16 w )
        {
            FixPointVector2 v0 = b - a;
            FixPointVector2 v1 = c - a;
            FixPointVector2 v2 = p - a;

            FixPoint16 d00 = Dot(v0, v0);
            FixPoint16 d01 = Dot(v0, v1);
            FixPoint16 d11 = Dot(v1, v1);
            FixPoint16 d20 = Dot(v2, v0);
            FixPoint16 d21 = Dot(v2, v1);

            // denom is zero when a, b and c are collinear, so the triangle must not be degenerate.
            FixPoint16 denom = d00 * d11 - d01 * d01;
            v = ( d11 * d20 - d01 * d21 ) / denom;
            w = ( d00 * d21 - d01 * d20 ) / denom;
            u = FixPoint16.One - v - w;
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Fract( FixPointVector2 p )
        {
            // Applies FixPoint16.Fract to each component.
            return new FixPointVector2( FixPoint16.Fract( p.m_X ), FixPoint16.Fract( p.m_Y ) );
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 FromOrientation( FixPoint16 orientation )
        {
            // Builds (Cos, Sin) of the angle, the direction form that Rotate and InverseRotate
            // take; its length is 1 only up to the precision of Cos and Sin.
            return new FixPointVector2( FixPoint16.Cos( orientation ), FixPoint16.Sin( orientation ) );
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 FromOrientation( FixPoint16 orientation, FixPoint16 length )
        {
            return new FixPointVector2( FixPoint16.Cos( orientation ) * length, FixPoint16.Sin( orientation ) * length );
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Rotate( FixPointVector2 value, FixPoint16 angle )
        {
            // Converts the angle to a direction and rotates by it; the angle overload of
            // InverseRotate below does the same with the inverse rotation.
            return Rotate(value, FromOrientation(angle));
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 InverseRotate( FixPointVector2 value, FixPoint16 angle )
        {
            return InverseRotate(value, FromOrientation(angle));
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 Rotate( FixPointVector2 value, FixPointVector2 orientationDirection )
        {
            // Complex multiplication of value by orientationDirection: (1, 0) rotated by direction
            // (0, 1) becomes (0, 1). The direction should have length 1, otherwise the result is
            // also scaled by that length.
            return new FixPointVector2( value.m_X * orientationDirection.m_X - value.m_Y * orientationDirection.m_Y, value.m_Y * orientationDirection.m_X + value.m_X * orientationDirection.m_Y );
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 InverseRotate( FixPointVector2 value, FixPointVector2 orientationDirection )
        {
            // Multiplies by the conjugate direction, which undoes Rotate: (0, 1) with direction
            // (0, 1) comes back as (1, 0).
            return new FixPointVector2( value.m_X * orientationDirection.m_X + value.m_Y * orientationDirection.m_Y, value.m_Y * orientationDirection.m_X - value.m_X * orientationDirection.m_Y );
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static bool operator ==( FixPointVector2 left, FixPointVector2 right )
        {
            // Exact equality through Equals; no threshold is applied.
            return left.Equals( right );
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static bool operator !=( FixPointVector2 left, FixPointVector2 right )
        {
            return !left.Equals( right );
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 operator -( FixPointVector2 value )
        {
            return Negate( value );
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 operator +( FixPointVector2 left, FixPointVector2 right )
        {
            // For + and *, the scalar-first forms swap arguments because the result does not
            // depend on order. The scalar-first - and / keep their order, so 5 - v and 1 / v work
            // on each component.
            FixPointVector2 result;
            result.m_X = left.m_X + right.m_X;
            result.m_Y = left.m_Y + right.m_Y;
            return result;
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 operator +( FixPointVector2 left, FixPoint16 right )
        {
            return Add( left, right );
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 operator +( FixPoint16 left, FixPointVector2 right )
        {
            return Add( right, left );
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 operator -( FixPointVector2 left, FixPointVector2 right )
        {
            FixPointVector2 result;
            result.m_X = left.m_X - right.m_X;
            result.m_Y = left.m_Y - right.m_Y;
            return result;
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 operator -( FixPointVector2 left, FixPoint16 right )
        {
            return Subtract( left, right );
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 operator -( FixPoint16 left, FixPointVector2 right )
        {
            return Subtract( left, right );
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 operator *( FixPointVector2 left, FixPointVector2 right )
        {
            return Multiply( left, right );
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 operator *( FixPointVector2 left, FixPoint16 right )
        {
            // Same arithmetic as the static Multiply(value, scalar), written inline.
            FixPointVector2 result;
            result.m_X = left.m_X * right;
            result.m_Y = left.m_Y * right;
            return result;
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 operator *( FixPoint16 left, FixPointVector2 right )
        {
            return Multiply( right, left );
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 operator /( FixPointVector2 left, FixPointVector2 right )
        {
            // Vector division goes through the static Divide, so it has no zero check.
            return Divide( left, right );
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 operator /( FixPointVector2 left, FixPoint16 right )
        {
            // No zero check; the instance Divide(FixPoint16) is the form that throws on a zero
            // divider before changing anything.
            FixPointVector2 result;
            result.m_X = left.m_X / right;
            result.m_Y = left.m_Y / right;
            return result;
        }
        
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public static FixPointVector2 operator /( FixPoint16 left, FixPointVector2 right )
        {
            return Divide( left, right );
        }
    }
}
