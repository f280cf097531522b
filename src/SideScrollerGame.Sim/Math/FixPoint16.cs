/*
 * Implements a signed 16.16 fixed-point number: the public int m_Value holds the value times
 * 65536, so raw 98304 is 1.5 and raw 1 is 1/65536. Constructors and factories round ints, doubles,
 * floats, rationals and parsed decimal text into that raw form. Arithmetic is done in long,
 * rounded, and checked against the int range, throwing ArithmeticException on overflow. Angles
 * count turns, so masking the low 16 bits wraps them, and cosine, arcsine and arctangent come from
 * tables that the static constructor fills once. Parse turns text into an exact numerator and
 * denominator, which the long rational constructor then rounds.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace SideScrollerGame.Sim.Math
{
    /// <summary>
    /// The only instance state is the raw int, so equality, ordering and hashing all compare that
    /// int, and copies hold no shared state.
    /// </summary>
    public struct FixPoint16: IEquatable<FixPoint16>, IComparable<FixPoint16>, IAdditionOperators<FixPoint16, FixPoint16, FixPoint16>, IMultiplyOperators<FixPoint16, FixPoint16, FixPoint16>
    {
        /// <summary>
        /// Number of fractional bits: shifting an integer left by 16 gives its raw value, and
        /// shifting a raw value right by 16 drops the fraction.
        /// </summary>
        public const int c_Shift = 16;
        /// <summary>
        /// Whole-number range accepted by the int, double and float constructors; 32767 &lt;&lt; 16
        /// is the largest whole number whose raw value still fits an int.
        /// </summary>
        public const int c_IntegerMin = -32768;
        public const int c_IntegerMax = 32767;
        /// <summary>
        /// These equal int.MinValue and int.MaxValue; results are computed in long and checked
        /// against them before being narrowed to the raw int.
        /// </summary>
        public const long c_LongMin = -2147483648;
        public const long c_LongMax = 2147483647;
        /// <summary>
        /// Raw value of 0.5; adding it before a right shift turns truncation into rounding.
        /// </summary>
        public const int c_Half = 32768;
        /// <summary>
        /// Selects the 16 fractional bits; for an angle, these bits are its position within one
        /// turn.
        /// </summary>
        private const int c_FractionMask = 0xFFFF;

        /// <summary>
        /// Raw units per whole (2^16) and its reciprocal (2^-16), in double and float for the
        /// conversions to and from floating point.
        /// </summary>
        public const double c_Multiplier = 65536.0f;
        public const double c_Divisor = 1.52587890625e-05;
        public const float c_MultiplierFloat = 65536.0f;
        public const float c_DivisorFloat = 1.5258789E-05f;

        /// <summary> Raw value. </summary>
        public int m_Value;
        
        /// <summary> 0 </summary>
        public static readonly FixPoint16 Zero = new(0);
        /// <summary> -32768 </summary>
        public static readonly FixPoint16 MinValue = new() { m_Value = c_IntegerMin << c_Shift };
        /// <summary> 32767 </summary>
        public static readonly FixPoint16 MaxValue = new() { m_Value = c_IntegerMax << c_Shift };
        /// <summary> 1 / 65536 </summary>
        public static readonly FixPoint16 Epsilon = new() { m_Value = 1 };
        /// <summary> 1 / 65536 </summary>
        public static readonly FixPoint16 EpsilonOrientation = new() { m_Value = 1 };
        /// <summary> -1 / 65536 </summary>
        public static readonly FixPoint16 MinusEpsilon = new() { m_Value = -1 };

        /// <summary> 1 </summary>
        public static readonly FixPoint16 One = new(1);
        /// <summary> -1 </summary>
        public static readonly FixPoint16 MinusOne = new(-1);
        /// <summary> 0.5 </summary>
        public static readonly FixPoint16 Half = new() { m_Value = c_Half };
        /// <summary> 0.25 </summary>
        public static readonly FixPoint16 Quarter = new() { m_Value = c_Half >> 1};
        /// <summary> -0.5 </summary>
        public static readonly FixPoint16 MinusHalf = new() { m_Value = -c_Half };

        /// <summary> 2 PI, "turn", "revolution" </summary>
        public static readonly FixPoint16 TwoPi = new() { m_Value = math.TwoPi16};
        /// <summary> PI </summary>
        public static readonly FixPoint16 Pi = new() { m_Value = math.Pi16 };
        /// <summary> PI/2 </summary>
        public static readonly FixPoint16 HalfPi = new() { m_Value = math.Pi16 / 2 };
        /// <summary> PI/4 </summary>
        public static readonly FixPoint16 QuaterPi = new() { m_Value = math.Pi16 / 4 };
        /// <summary> -2 PI, "turn", "revolution" </summary>
        public static readonly FixPoint16 MinusTwoPi = new() { m_Value = -math.TwoPi16 };
        /// <summary> -PI </summary>
        public static readonly FixPoint16 MinusPi = new() { m_Value = -math.Pi16 };
        /// <summary> -PI/2 </summary>
        public static readonly FixPoint16 MinusHalfPi = new() { m_Value = -math.Pi16 / 2 };
        /// <summary> -PI/4 </summary>
        public static readonly FixPoint16 MinusQuaterPi = new() { m_Value = -math.Pi16 / 4};

        /// <summary>
        /// Built through the double constructor, which rounds 0.70710678 × 65536 ≈ 46340.95 to raw
        /// 46341.
        /// </summary>
        public static readonly FixPoint16 InvSqrt2 = new(0.7071067811865475);

        /// <summary> 65536x cosinus table </summary>
        static int[] s_CosTable;
        /// <summary> Arcsin in an integer lookup table for 0 - 65536 </summary>
        static short[] s_AsinTable;
        /// <summary> Arctangent in an integer lookup table for 0 - 65536 </summary>
        static short[] s_AtanTable;

        /// <summary>
        /// Runs once before the type is first used, after the static field initializers, so the
        /// tables exist before any Cos, Sin, Asin, Acos, Atan or Atan2 call. The tables store
        /// angles in raw turn units, and Atan2 and Acos add HalfPi, Pi and their negatives straight
        /// onto entries, so those constants share the table's angle scale.
        /// </summary>
        static FixPoint16()
        {
            // Entry i is the raw cosine of i/65536 of a turn; Cos indexes it with the masked low
            // 16 bits of an angle.
            s_CosTable = new int[c_FractionMask + 1];
            for (var i = 0; i < s_CosTable.Length; ++i)
                s_CosTable[i] = FromDouble(System.Math.Cos(i * c_Divisor * math.TwoPi)).m_Value;

            // These two tables hold 65537 entries so index 65536, exactly 1.0, is valid:
            // Asin(One), and Atan or Atan2 with a ratio of exactly 1, read that last slot.
            s_AsinTable = new short[c_FractionMask + 2];
            s_AtanTable = new short[c_FractionMask + 2];
            for (var i = 0; i < s_AsinTable.Length; ++i)
            {
                // The radian results of System.Math pass through AngleFromRadian, so entries are
                // raw turn units: i = 65536 gives asin 1, a quarter turn, raw 16384, and atan 1,
                // an eighth turn, raw 8192; both fit a short.
                s_AsinTable[i] = (short)AngleFromRadian(System.Math.Asin(i * c_Divisor)).m_Value;
                s_AtanTable[i] = (short)AngleFromRadian(System.Math.Atan(i * c_Divisor)).m_Value;
            }
        }

        #region Constructors
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public FixPoint16(FixPoint16 other)
        {
            m_Value = other.m_Value;
        }

        /// <summary>
        /// The range check comes before the shift, because 32768 &lt;&lt; 16 would overflow into
        /// the sign bit.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public FixPoint16(int value)
        {
            if (value is < c_IntegerMin or > c_IntegerMax)
            {
                throw new ArithmeticException("Integer to FixPoint argument out of range: " + value);
            }
            m_Value = value << c_Shift;
        }

        /// <summary>
        /// Rounds the quotient to nearest, halves away from zero. The dividend is scaled by 2^16 in
        /// long, and half the divisor is added when the signs match and subtracted when they
        /// differ, so that division truncating toward zero lands on the nearer raw value.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public FixPoint16(int dividend, int divisor)
        {
            if (divisor == 0)
            {
                throw new ArithmeticException("Divison by zero");
            }

            long fixedPointQuotient;
            // Compares sign bits; 0x80000000 is a uint literal, so both sides widen to long and
            // the test is exact for negatives. For example, 1/2 gives (65536 + 1) / 2 = 32768 (raw
            // 0.5), and -1/2 gives (-65536 - 1) / 2, which truncates to -32768.
            if ((dividend & 0x80000000) == (divisor & 0x80000000))
            {
                fixedPointQuotient = (((((long)dividend) << c_Shift) + (divisor / 2)) / divisor);
            }
            else
            {
                fixedPointQuotient = (((((long)dividend) << c_Shift) - (divisor / 2)) / divisor);
            }
            // The quotient must fit the raw int: 40000/1 scales to 40000 × 65536, above
            // int.MaxValue, and throws.
            if (fixedPointQuotient is < c_LongMin or > c_LongMax)
            {
                throw new ArithmeticException("Division result out of range: " + fixedPointQuotient);
            }
            m_Value = (int)fixedPointQuotient;
        }

        /// <summary>
        /// Parse produces the long operands, and its denominators reach 10^18.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public FixPoint16(long dividend, long divisor)
        {
            if (divisor == 0)
                throw new ArithmeticException("Divison by zero");

            // Halving both operands keeps their ratio while bringing the dividend's magnitude
            // within 2^47, so the following shift by 16 cannot overflow a long. Each halving drops
            // one low bit of both operands.
            while (dividend is > 0x7FFF_FFFF_FFFF or < -140737488355328)
            {
                dividend >>= 1;
                divisor >>= 1;
            }

            long q;
            // Uses the same sign test and rounding as the int version, here on bit 63.
            if ((dividend & long.MinValue) == (divisor & long.MinValue))
                q = ((dividend << c_Shift) + (divisor / 2)) / divisor;
            else
                q = ((dividend << c_Shift) - (divisor / 2)) / divisor;
            if (q is < c_LongMin or > c_LongMax)
                throw new ArithmeticException("Division result out of range: " + q);
            m_Value = (int)q;
        }

        /// <summary>
        /// Checks the whole value against the integer range, then rounds halves away from zero: 0.5
        /// is subtracted for non-positive inputs and added otherwise before the cast truncates
        /// toward zero. For example, 0.1 becomes 6553.6 + 0.5, raw 6554, and -0.1 becomes raw
        /// -6554.
        /// </summary>
        public FixPoint16(double value)
        {
            if (value is < c_IntegerMin or > c_IntegerMax)
            {
                throw new ArithmeticException("Double to FixPoint argument out of range: " + value);
            }
            if (value <= 0)
                m_Value = (int)((value * c_Multiplier) - 0.5);
            else
                m_Value = (int)((value * c_Multiplier) + 0.5);
        }

        /// <summary>
        /// After the same range check as the double constructor, Update rounds in float arithmetic,
        /// which carries 24 significant bits, so large inputs are rounded more coarsely than
        /// through the double constructor.
        /// </summary>
        public FixPoint16(float value)
        {
            if (value is < c_IntegerMin or > c_IntegerMax)
            {
                throw new ArithmeticException("Single to FixPoint argument out of range: " + value);
            }
            
            m_Value = 0;
            Update(value);
        }
        #endregion Constructors

        #region Construction helper methods
        /// <summary>
        /// Parses a decimal string into a fixed point number.
        /// </summary>
        /// <param name="number">String containing decimal number in format [+/-]D.DDD....DDD[{e/E}[+/-]DD[D]].</param>
        /// <exception cref="FormatException">When the format of the string is invalid.</exception>
        public static FixPoint16 FromString(ReadOnlySpan<char> number)
        {
            // Parse throws FormatException on malformed text, or OverflowException from its
            // checked arithmetic; FromRational then rounds numerator/denominator to the nearest
            // raw value, throwing ArithmeticException if it is out of range.
            Parse(number, out var numerator, out var denominator);
            return FromRational(numerator, denominator);

        }

        /// <summary>
        /// Text that fails to parse yields false and Zero. Text that parses to a value outside the
        /// fixed-point range still reaches FromRational, whose range check throws.
        /// </summary>
        public static bool TryParse(ReadOnlySpan<char> number, out FixPoint16 result)
        {
            if (!TryParse(number, out var numerator, out var denominator))
            {
                result = Zero;
                return false;
            }

            result = FromRational(numerator, denominator);
            return true;
        }

        /// <summary>
        /// Every exception from Parse, including OverflowException from its checked arithmetic,
        /// becomes false, with the rational set to 0/1.
        /// </summary>
        public static bool TryParse(ReadOnlySpan<char> number, out long numerator, out long denominator)
        {
            try
            {
                Parse(number, out numerator, out denominator);
            }
            catch (Exception)
            {
                numerator = 0;
                denominator = 1;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parses a decimal string into a rational number of ints.
        /// </summary>
        /// <param name="number">String containing decimal number in format [+/-]D.DDD....DDD[{e/E}[+/-]DD[D]].</param>
        /// <param name="numerator">Exact mantissa numerator, cut toward zero past 18 decimals.</param>
        /// <param name="denominator">Exact mantissa denominator.</param>
        /// <exception cref="FormatException">When the format of the string is invalid.</exception>
        public static void Parse(ReadOnlySpan<char> number, out long numerator, out long denominator)
        {
            // Parse is a four-state scanner: leading whitespace, then mantissa, then an optional
            // exponent, then trailing whitespace. The mantissa digits build one integer, and
            // decimals counts the digits after the point.
            numerator = 0;

            // hasMantissa is set by the decimal point, and only digits after it increment
            // decimals, so "12.5" yields numerator 125 with decimals 1; ".5" and "5." are both
            // accepted.
            var hasMantissa = false;
            var hasMantissaDigits = false;
            var isMantissaNegative = false;

            var hasExponent = false;
            var hasExponentDigits = false;
            var isExponentNegative = false;

            var exponent = 0;
            var decimals = 0;
            var parseState = EParseState.TrimStartWhitespace;

            var i = 0;
            while (i < number.Length)
            {
                var currentSym = number[i];
                switch (parseState)
                {
                    case EParseState.TrimStartWhitespace:
                        if (char.IsWhiteSpace(currentSym))
                        {
                            ++i;
                            continue;
                        }
                        // i is not advanced, so the same non-whitespace character is read again as
                        // the first mantissa character.
                        parseState = EParseState.ParseMantissa;
                        break;
                    case EParseState.ParseMantissa:
                        if (char.IsWhiteSpace(currentSym))
                        {
                            // Whitespace ends the number without advancing i, so the
                            // trailing-whitespace state consumes it; "1 2" then fails there at
                            // '2'.
                            parseState = EParseState.TrimEndWhitespace;
                            break;
                        }
                        switch (currentSym)
                        {
                            case >= '0' and <= '9':
                                var digit = currentSym - '0';
                                // checked makes a mantissa too long for a long throw
                                // OverflowException instead of wrapping.
                                numerator = checked(numerator * 10 + digit);
                                if (hasMantissa)
                                    ++decimals;
                                hasMantissaDigits = true;
                                break;
                            // C# tests these cases in order, so the guarded ones must come first:
                            // a sign is rejected once a digit has been seen, and a second point is
                            // rejected. The unguarded cases below accept the first sign and the
                            // first point.
                            case '+' or '-' when hasMantissaDigits:
                            case '.' when hasMantissa:
                                throw new FormatException($"Invalid character '{currentSym}' in mantissa.");
                            case '+' or '-':
                                isMantissaNegative = currentSym == '-';
                                break;
                            case '.':
                                hasMantissa = true;
                                break;
                            // An exponent marker needs at least one mantissa digit before it;
                            // otherwise it falls to default and throws.
                            case 'e' or 'E' when hasMantissaDigits:
                                hasExponent = true;
                                parseState = EParseState.ParseExponent;
                                break;
                            default:
                                throw new FormatException($"Invalid character '{currentSym}' in mantissa.");
                        }
                        ++i;
                        continue;
                    case EParseState.ParseExponent:
                        if (char.IsWhiteSpace(currentSym))
                        {
                            parseState = EParseState.TrimEndWhitespace;
                            break;
                        }
                        switch (currentSym)
                        {
                            case >= '0' and <= '9':
                                var digit = currentSym - '0';
                                exponent = checked(exponent * 10 + digit);
                                hasExponentDigits = true;
                                break;
                            // As in the mantissa, an exponent sign is accepted only before the
                            // first exponent digit.
                            case '+' or '-' when hasExponentDigits:
                                throw new FormatException($"Invalid character '{currentSym}' in exponent.");
                            case '+' or '-':
                                isExponentNegative = currentSym == '-';
                                break;
                            default:
                                throw new FormatException($"Invalid character '{currentSym}' in exponent.");
                        }
                        ++i;
                        continue;
                    case EParseState.TrimEndWhitespace:
                        if (char.IsWhiteSpace(currentSym))
                        {
                            ++i;
                            continue;
                        }
                        // Anything other than whitespace after the number is rejected, so "1.5 x"
                        // fails here at 'x'.
                        throw new FormatException($"Unexpected character '{currentSym}' after the number.");
                }
            }

            // Catches empty or whitespace-only text, and text such as "-" or ".".
            if (!hasMantissaDigits)
                throw new FormatException("Missing mantissa digits.");

            if (hasExponent)
            {
                if (!hasExponentDigits)
                    throw new FormatException("Missing exponent digits.");

                exponent = isExponentNegative ? -exponent : exponent;
                // A positive exponent first cancels decimal places, then multiplies the numerator:
                // "1.25e3" starts as 125 with decimals 2 and ends as 1250 with decimals 0. A
                // negative exponent only adds decimal places, so "12e-3" gives 12 with decimals 3.
                if (exponent > 0)
                {
                    while (exponent-- > 0)
                    {
                        if (decimals > 0)
                            --decimals;
                        else
                            numerator = checked(numerator * 10);
                    }
                }
                else
                    decimals = checked(decimals - exponent);
            }

            numerator = isMantissaNegative ? -numerator : numerator;
            denominator = 1;
            // The denominator grows to at most 10^18, the largest power of ten below
            // long.MaxValue. Each further decimal place divides the numerator by 10 instead,
            // truncating toward zero, so 25 decimals keep 18 and drop the last 7 digits.
            for (var j = 0; j < decimals; ++j)
                if (denominator < 1_000_000_000_000_000_000L)
                    denominator *= 10;
                else
                    numerator /= 10;
        }
        #endregion Construction helper methods

        #region Factory methods
        /// <summary>
        /// Wraps a raw value directly, so FromValue(65536) is 1.0; only the int range is checked.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 FromValue(long value)
        {
            if (value is < c_LongMin or > c_LongMax)
                throw new ArithmeticException("Value out of range: " + value);

            return new FixPoint16 { m_Value = (int)value };
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 FromInt(int value)
        {
            return new FixPoint16(value);
        }

        public static FixPoint16 FromDouble(double value)
        {
            return new FixPoint16(value);
        }

        public static FixPoint16 FromFloat(float value)
        {
            return new FixPoint16(value);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 FromRational(int dividend, int divisor)
        {
            return new FixPoint16(dividend, divisor);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 FromRational(long dividend, long divisor)
        {
            return new FixPoint16(dividend, divisor);
        }
        #endregion Factory methods

        #region Conversion methods
        /// <summary>
        /// Arithmetic right shift rounds toward negative infinity: -1.5 (raw -98304) gives -2.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public readonly int ToIntFloor()
        {
            return m_Value >> c_Shift;
        }
        
        /// <summary>
        /// Adding 0xFFFF before the flooring shift bumps any nonzero fraction up: 1.25 (raw 81920)
        /// gives 147455 &gt;&gt; 16 = 2. The long keeps the sum from overflowing near int.MaxValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public readonly int ToIntCeil()
        {
            return (int)(((long)m_Value + c_FractionMask) >> c_Shift);
        }
        
        /// <summary>
        /// Adds one half and then floors, so halves round upward: 2.5 gives 3, and -1.5 gives -1.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public readonly int ToIntRound()
        {
            return (int)(((long)m_Value + c_Half) >> c_Shift);
        }

        /// <summary>
        /// Truncates toward zero by shifting the magnitude and restoring the sign: -1.5 gives -1,
        /// where ToIntFloor gives -2. The explicit int conversion uses this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public readonly int ToInt()
        {
            if (m_Value < 0)
            {
                return -((-m_Value) >> c_Shift);
            }
            return m_Value >> c_Shift;
        }

        /// <summary>
        /// The whole parts this struct allows, -32768 to 32767, are exactly the short range.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public readonly short ToShort()
        {
            return (short)ToInt();
        }
        #endregion Conversion methods

        #region Angle methods
        /// <summary>
        /// Function converts angle in radians to a fraction of a turn.
        /// </summary>
        /// <param name="angle">Angle in radians.</param>
        public static FixPoint16 AngleFromRadian(double angle)
        {
            // Scales radians by 1/(2π) to count turns, so π radians becomes 0.5, raw 32768.
            return new FixPoint16(angle * 0.15915494309189535);
        }

        /// <summary>
        /// Function converts angle in degrees to a fraction of a turn.
        /// </summary>
        /// <param name="angle">Angle in degrees.</param>
        public static FixPoint16 AngleFromDegrees(double angle)
        {
            // 90 degrees becomes 0.25 turn, raw 16384.
            return new FixPoint16(angle * (1.0 / 360.0));
        }

        /// <summary>
        /// Function converts angle in degrees to a fraction of a turn.
        /// </summary>
        /// <param name="iAngle">Angle in degrees.</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 AngleFromDegrees(int iAngle)
        { 
            // Goes through the implicit int conversion, so iAngle must lie in -32768..32767 or
            // ArithmeticException is thrown, and then through the rounding int division: 90
            // becomes raw 5898240, and (5898240 + 180) / 360 truncates to 16384.
            return (FixPoint16)iAngle / 360;
        }

        /// <summary>
        /// Converts angle to radians.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public readonly double AngleToRadians()
        {
            // The stored value counts turns, so multiplying by math.TwoPi gives radians.
            return ToDouble() * math.TwoPi;
        }

        /// <summary>
        /// Converts angle to radians.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public readonly float AngleToRadiansFloat()
        {
            return ToFloat() * (float)math.TwoPi;
        }

        /// <summary>
        /// Converts angle to degrees.
        /// </summary>
        public readonly double AngleToDegrees()
        {
            return ToDouble() * 360.0;
        }
        #endregion Angle methods

        #region Output methods
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public readonly double ToDouble()
        {
            // Exact in double, since every raw int and the power of two 2^-16 are representable;
            // the float version loses precision once the raw magnitude exceeds 2^24.
            return c_Divisor * m_Value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public readonly float ToFloat()
        {
            return c_DivisorFloat * m_Value;
        }

        public override readonly string ToString()
        {
            // Prints the decimal value followed by the raw bits in hex, so 1.5 prints as
            // 1.5[0x18000].
            return $"{ToDouble()}[0x{m_Value:x}]";
        }
        #endregion Output methods

        #region Object methods
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public override readonly int GetHashCode()
        {
            return m_Value.GetHashCode();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public readonly int CompareTo(FixPoint16 other)
        {
            return m_Value.CompareTo(other.m_Value);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public override readonly bool Equals(object obj)
        {
            // Only a boxed FixPoint16 can compare equal; a boxed int or double with the same
            // numeric value does not.
            if (obj == null || (obj.GetType() != typeof(FixPoint16)))
                return false;
            return ((FixPoint16)obj).m_Value == m_Value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public readonly bool Equals(FixPoint16 other)
        {
            return m_Value == other.m_Value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public readonly bool IsZero()
        {
            return m_Value == 0;
        }
        #endregion Object methods

        #region Operators
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator ==(FixPoint16 a, FixPoint16 b)
        {
            return a.m_Value == b.m_Value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator !=(FixPoint16 a, FixPoint16 b)
        {
            return a.m_Value != b.m_Value;
        }

        /// <summary>
        /// The raw value is the number times a positive constant, so comparing raws gives the same
        /// order as comparing the numbers.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator <(FixPoint16 a, FixPoint16 b)
        {
            return a.m_Value < b.m_Value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator >(FixPoint16 a, FixPoint16 b)
        {
            return a.m_Value > b.m_Value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator <=(FixPoint16 a, FixPoint16 b)
        {
            return a.m_Value <= b.m_Value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator >=(FixPoint16 a, FixPoint16 b)
        {
            return a.m_Value >= b.m_Value;
        }

        /// <summary>
        /// Unlike + and *, the shift operators have no range check: bits shifted past bit 31 are
        /// lost, and &gt;&gt; floors, so raw -3 &gt;&gt; 1 is -2.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 operator <<(FixPoint16 a, int shift)
        {
            return new FixPoint16 { m_Value = a.m_Value << shift };
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 operator >>(FixPoint16 a, int shift)
        {
            return new FixPoint16 { m_Value = a.m_Value >> shift };
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 operator +(FixPoint16 a, FixPoint16 b)
        {
            // A sum of two ints computed in long cannot overflow, so the check against the int
            // range is exact; subtraction works the same way.
            var result = (long)a.m_Value + (long)b.m_Value;
            if (result is < c_LongMin or > c_LongMax)
                throw new ArithmeticException("Addition result out of range: " + result);

            return new FixPoint16 { m_Value = (int)result };
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 operator -(FixPoint16 a, FixPoint16 b)
        {
            var result = (long)a.m_Value - (long)b.m_Value;
            if (result is < c_LongMin or > c_LongMax)
                throw new ArithmeticException("Substraction result out of range: " + result);

            return new FixPoint16 { m_Value = (int)result };
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 operator -(FixPoint16 a)
        {
            // In the default unchecked context, negation wraps only for int.MinValue, which stays
            // negative, so that is the one raw value rejected.
            if (a.m_Value < 0 && (-a.m_Value) < 0)
            {
                throw new ArithmeticException("Negation result out of range: " + a.m_Value);
            }
            return new FixPoint16 { m_Value = -a.m_Value };
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 operator *(FixPoint16 a, FixPoint16 b)
        {
            // The raw product carries 2^32 scale, and adding half before shifting by 16 rounds it
            // back to 2^16 scale, with ties going upward. For 1.5 × 2, 98304 × 131072 =
            // 12884901888, and adding 32768 and shifting by 16 gives 196608, raw 3.0. A product of
            // two ints always fits a long.
            var result = ((long)a.m_Value * (long)b.m_Value + c_Half) >> c_Shift;
            if (result is < c_LongMin or > c_LongMax)
                throw new ArithmeticException("Multiplication result out of range: " + result);

            return new FixPoint16 { m_Value = (int)result };
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 operator *(FixPoint16 a, int value)
        {
            // An integer factor needs no rescaling shift: 1.5 × 3 gives raw 294912, which is 4.5.
            var result = (long)a.m_Value * (long)value;
            if (result is < c_LongMin or > c_LongMax)
                throw new ArithmeticException("Multiplication result out of range: " + result);

            return new FixPoint16 { m_Value = (int)result };
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 operator /(FixPoint16 a, int value)
        {
            if (value == 0)
            {
                throw new ArithmeticException("Divison by zero");
            }

            // Uses the same sign-bit test and half-away-from-zero rounding as the constructors:
            // raw 65536 / 3 gives (65536 + 1) / 3 = 21845.
            if ((a.m_Value & 0x80000000L) == (value & 0x80000000L))
            {
                return new FixPoint16 { m_Value = (int)(((long)a.m_Value + (long)(value / 2)) / value) };
            }
            return new FixPoint16 { m_Value = (int)(((long)a.m_Value - (long)(value / 2)) / value) };
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 operator /(FixPoint16 a, FixPoint16 b)
        {
            if (b.m_Value == 0)
            {
                throw new ArithmeticException("Divison by zero");
            }

            // The dividend is moved to 2^32 scale so that dividing by a 2^16-scaled raw leaves a
            // 2^16-scaled result. For 3 / 2, (196608 << 16) + 65536 = 12884967424, and dividing by
            // 131072 truncates to 98304, raw 1.5.
            long result;
            if ((a.m_Value & 0x80000000L) == (b.m_Value & 0x80000000L))
            {
                result = (((long)a.m_Value << c_Shift) + (b.m_Value / 2)) / b.m_Value;
            }
            else
            {
                result = (((long)a.m_Value << c_Shift) - (b.m_Value / 2)) / b.m_Value;
            }
            if (result is < c_LongMin or > c_LongMax)
                throw new ArithmeticException("Division result out of range: " + result);

            return new FixPoint16 { m_Value = (int)result };
        }
        #endregion Operators

        #region Conversion operators
        /// <summary>
        /// Because this conversion is implicit, integer literals mix with fixed-point values: x * 2
        /// picks the int overload, while x + 2 first converts 2 to raw 131072. Out-of-range ints
        /// throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static implicit operator FixPoint16(int value)
        {
            return new FixPoint16(value);
        }

        public static explicit operator FixPoint16(double value)
        {
            return new FixPoint16(value);
        }

        public static explicit operator FixPoint16(float value)
        {
            return new FixPoint16(value);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static explicit operator int(FixPoint16 value)
        {
            return value.ToInt();
        }

        public static explicit operator double(FixPoint16 value)
        {
            return value.ToDouble();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static explicit operator float(FixPoint16 value)
        {
            return value.ToFloat();
        }
        #endregion Conversion operators

        #region Range manipulation/generating methods
        /// <summary>
        /// The int result converts back through the implicit operator, which range-checks it; a
        /// value above 32767 with a fraction rounds up in Ceil, and in Round if the fraction is at
        /// least one half, to 32768, which throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Floor(FixPoint16 value)
        {
            return value.ToIntFloor();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Ceil(FixPoint16 value)
        {
            return value.ToIntCeil();
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Round(FixPoint16 value)
        {
            return value.ToIntRound();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int Sign(FixPoint16 value)
        {
            return IntMath.Sign(value.m_Value);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int SignZeroAsPositive(FixPoint16 value)
        {
            // Setting the lowest raw bit turns zero into +1/65536 and leaves the sign of every
            // other value unchanged, so zero reports as positive.
            return IntMath.Sign(value.m_Value | 1);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Abs(FixPoint16 value)
        {
            // Abs, Min, Max and Clamp work on raw ints through IntMath, since scaling keeps both
            // order and magnitude.
            return new FixPoint16() { m_Value = IntMath.Abs(value.m_Value) };
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Min(FixPoint16 a, FixPoint16 b)
        {
            return new FixPoint16 { m_Value = IntMath.Min(a.m_Value, b.m_Value) };
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Max(FixPoint16 a, FixPoint16 b)
        {
            return new FixPoint16 { m_Value = IntMath.Max(a.m_Value, b.m_Value) };
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Clamp(FixPoint16 value, FixPoint16 min, FixPoint16 max)
        {
            return new FixPoint16 { m_Value = IntMath.Clamp(value.m_Value, min.m_Value, max.m_Value) };
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Saturate(FixPoint16 value)
        {
            return Clamp(value, Zero, One);
        }
        
        /// <summary>
        /// Compares the specified values.<br/>
        /// Returns: 0 if amount &lt; value; 1 if amount &gt;= value
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Step(FixPoint16 value, FixPoint16 amount)
        {
            return amount >= value ? One : Zero;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 SmoothStep(FixPoint16 value1, FixPoint16 value2, FixPoint16 amount)
        {
            // A zero-width or reversed range cannot be divided by, so it becomes a hard step at
            // value1.
            if (value2 <= value1) return Step(value1, amount);
            // x is the position of amount between value1 and value2, clamped to 0..1, and 3x² -
            // 2x³ eases it: x = 0.5 gives 0.25 × 2 = 0.5, and x = 0.25 gives 0.0625 × 2.5 =
            // 0.15625.
            var x = Saturate((amount - value1) / (value2 - value1));
            return x * x * (new FixPoint16(3) - x * 2);
        }
        #endregion Range manipulation/generating methods

        #region Metric methods
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool Equal(FixPoint16 a, FixPoint16 b, FixPoint16 threshold)
        {
            // The threshold is inclusive, and the subtraction throws if a - b is out of range.
            return Abs(a - b) <= threshold;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Sqrt(FixPoint16 value)
        {
            // Shifting the raw value left by 16 gives x × 2^32, whose square root is √x × 2^16,
            // the raw form of the root: 4.0 (raw 262144) becomes 2^34, whose root 2^17 = 131072 is
            // raw 2.0.
            var v = (long)value.m_Value << c_Shift;
            return new FixPoint16 { m_Value = (int)IntMath.Sqrt(v) };
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 SqrtLong(long value)
        {
            value = IntMath.Sqrt(value);
            if (value > c_LongMax)
            {
                throw new ArithmeticException("Length out of range: " + value);
            }
            return new FixPoint16 { m_Value = (int)value };
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static long LengthSquared(FixPoint16 a, FixPoint16 b)
        {
            // Each raw square is at most 2^62, so only the sum can overflow, and it does so only
            // when both inputs are int.MinValue; the sign test catches that wrap. The result is at
            // 2^32 scale, not a raw FixPoint16 value.
            var a2 = (long)a.m_Value * (long)a.m_Value;
            var b2 = (long)b.m_Value * (long)b.m_Value;
            var lengthSquared = a2 + b2;

            if (lengthSquared < 0)
            {
                throw new ArithmeticException("Length squared out of range: " + lengthSquared);
            }

            return lengthSquared;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Length(FixPoint16 a, FixPoint16 b)
        {
            var a2 = (long)a.m_Value * (long)a.m_Value;
            var b2 = (long)b.m_Value * (long)b.m_Value;
            var lengthSquared = a2 + b2;

            if (lengthSquared < 0)
            {
                throw new ArithmeticException("Length squared out of range: " + lengthSquared);
            }

            // For Length(3, 4), the raws 196608 and 262144 square-sum to 25 × 2^32, whose root 5 ×
            // 2^16 = 327680 is raw 5.0.
            lengthSquared = IntMath.Sqrt(lengthSquared);
            if (lengthSquared > c_LongMax)
            {
                throw new ArithmeticException("Length out of range: " + lengthSquared);
            }

            return new FixPoint16 { m_Value = (int)lengthSquared };
        }

        public static FixPoint16 Length(FixPoint16 a, FixPoint16 b, FixPoint16 c)
        {
            var a2 = (long)a.m_Value * (long)a.m_Value;
            var b2 = (long)b.m_Value * (long)b.m_Value;
            var c2 = (long)c.m_Value * (long)c.m_Value;

            var lengthSquared = a2 + b2;
            if (lengthSquared < 0)
            {
                throw new ArithmeticException("Length squared out of range: " + lengthSquared);
            }

            // The sum is checked again after adding the third square, because that addition can
            // overflow a sum that passed the first check.
            lengthSquared += c2;
            if (lengthSquared < 0)
            {
                throw new ArithmeticException("Length squared out of range: " + lengthSquared);
            }

            lengthSquared = IntMath.Sqrt(lengthSquared);
            if (lengthSquared > c_LongMax)
            {
                throw new ArithmeticException("Length out of range: " + lengthSquared);
            }

            return new FixPoint16 { m_Value = (int)lengthSquared };
        }
        #endregion Metric methods

        #region Trigonometric methods
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Cos(FixPoint16 value)
        {
            // Masking keeps only the position within one turn, so every angle, negatives included,
            // wraps: -0.25 turn (raw -16384) indexes entry 49152, three quarters of a turn, whose
            // cosine is 0.
            return new FixPoint16 { m_Value = s_CosTable[value.m_Value & c_FractionMask]};
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Sin(FixPoint16 value)
        {
            // Uses sin x = cos(x − π/2); the subtraction is range-checked, so angles within HalfPi
            // of MinValue throw.
            return Cos(value - HalfPi);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Tan(FixPoint16 value)
        {
            // Where the tabulated cosine rounds to raw 0, such as at a quarter turn, the division
            // throws ArithmeticException.
            return Sin(value) / Cos(value);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Asin(FixPoint16 value)
        {
            // Uses asin(-x) = -asin(x), so the table covers only 0..1; inputs outside [-1, 1]
            // throw, and the result is in raw turn units.
            if (value.m_Value < 0)
            {
                if (value.m_Value < MinusOne.m_Value)
                {
                    throw new ArithmeticException("Asin number out of range: " + value.m_Value);
                }
                return new FixPoint16 { m_Value = -s_AsinTable[-value.m_Value] };
            }
            
            if (value.m_Value > One.m_Value)
            {
                throw new ArithmeticException("Asin number out of range: " + value.m_Value);
            }
            return new FixPoint16 { m_Value = s_AsinTable[value.m_Value] };
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Acos(FixPoint16 value)
        {
            // Uses acos x = π/2 − asin x, so it has the same [-1, 1] limit as Asin.
            return HalfPi - Asin(value);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Atan(FixPoint16 value)
        {
            // For |x| ≤ 1, the raw value indexes the table directly, with raw 65536 as the last
            // slot. Larger magnitudes use atan x = ±π/2 − atan(1/x), and because the reciprocal is
            // below 1 in magnitude, it also indexes the table; here One / value is negative, so
            // its negation is the index.
            if (value.m_Value < 0)
            {
                if (-value.m_Value < s_AtanTable.Length)
                {
                    return new FixPoint16 { m_Value = -s_AtanTable[-value.m_Value] };
                }
                return new FixPoint16 { m_Value = MinusHalfPi.m_Value + s_AtanTable[-(One / value).m_Value] };
            }
            
            if (value.m_Value < s_AtanTable.Length)
            {
                return new FixPoint16 { m_Value = s_AtanTable[value.m_Value] };
            }
            
            return new FixPoint16 { m_Value = HalfPi.m_Value - s_AtanTable[(One / value).m_Value] };
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Atan2(FixPoint16 y, FixPoint16 x)
        {
            // Returns the angle of point (x, y) in raw turn units. Axis points are answered
            // directly, and y = 0 with x < 0 gives Pi. Every other point picks an octant so the
            // table ratio is the smaller coordinate over the larger, at most 1 in magnitude, and
            // that table angle is added to or subtracted from 0, ±HalfPi or ±Pi.
            if (y.m_Value == 0)
            {
                return x.m_Value >= 0 ? Zero : Pi;
            }

            if (y.m_Value > 0)
            {
                if (x.m_Value == 0)
                {
                    return HalfPi;
                }
                if (x.m_Value > 0)
                {
                    // In the first quadrant with y ≤ x, atan(y/x) is read directly; y = x gives
                    // index 65536, the eighth-turn entry.
                    if (y.m_Value <= x.m_Value)
                    {
                        return new FixPoint16 { m_Value = s_AtanTable[(y / x).m_Value] };
                    }
                    return new FixPoint16 { m_Value = HalfPi.m_Value - s_AtanTable[(x / y).m_Value] };
                }
                // With x negative, y/x and x/y are negative and are negated to form the index;
                // near the negative x axis the angle is Pi minus the small table angle.
                if (y.m_Value <= -x.m_Value)
                {
                    return new FixPoint16 { m_Value = Pi.m_Value - s_AtanTable[-(y / x).m_Value] };
                }
                return new FixPoint16 { m_Value = HalfPi.m_Value + s_AtanTable[-(x / y).m_Value] };
            }

            if (x.m_Value == 0)
            {
                return MinusHalfPi;
            }
            if (x.m_Value > 0)
            {
                if (-y.m_Value <= x.m_Value)
                {
                    return new FixPoint16 { m_Value = -s_AtanTable[-(y / x).m_Value] };
                }
                return new FixPoint16 { m_Value = MinusHalfPi.m_Value + s_AtanTable[-(x / y).m_Value] };
            }
            // With both coordinates negative the ratios are positive, and y ≥ x means |y| ≤ |x|,
            // so the angle is measured from -Pi.
            if (y.m_Value >= x.m_Value)
            {
                return new FixPoint16 { m_Value = MinusPi.m_Value + s_AtanTable[(y / x).m_Value] };
            }
            return new FixPoint16 { m_Value = MinusHalfPi.m_Value - s_AtanTable[(x / y).m_Value] };
        }

        /// <summary>
        /// Returns the difference between two angles in range (-PI; PI]
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 AngleDifference(FixPoint16 a, FixPoint16 b)
        {
            // C# binds - tighter than &, so this is (b - a) masked to one turn; even when the int
            // subtraction wraps, the low 16 bits are correct. For a = raw 60000 and b = raw 1000,
            // -59000 & 0xFFFF = 6536, a short step forward across the wrap.
            var difference = b.m_Value - a.m_Value & c_FractionMask;
            // Differences above Pi are moved down by a full turn, so the result is signed.
            if (difference > Pi.m_Value)
            {
                difference -= TwoPi.m_Value;
            }

            return new FixPoint16 { m_Value = difference };
        }

        /// <summary>
        /// Returns the difference between two angles in range [0; 2PI)
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 AngleDifferencePositive(FixPoint16 a, FixPoint16 b)
        {
            // Uses the same masked difference without the signed adjustment, so the result always
            // lies within one turn above zero.
            return new FixPoint16 { m_Value = b.m_Value - a.m_Value & c_FractionMask };
        }

        /// <summary>
        /// Return angle in range (-PI; PI]
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 AngleNormalize(FixPoint16 angle)
        {
            // Shifting by Pi, wrapping with Fract and shifting back brings every angle into a
            // one-turn-wide window that starts at -Pi; the addition throws if angle + Pi is out of
            // range.
            return Fract(angle + Pi) - Pi;
        }
        #endregion Trigonometric methods

        #region Math methods
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Lerp(FixPoint16 value1, FixPoint16 value2, FixPoint16 amount)
        {
            // amount is not clamped, so values outside 0..1 extrapolate; 10 to 20 at 0.25 gives 10
            // + 0.25 × 10 = 12.5.
            return value1 + amount * (value2 - value1);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 InvLerp(FixPoint16 amount, FixPoint16 min, FixPoint16 max)
        {
            // A zero-width range gives a step: One only when amount lies strictly above it.
            if (min == max) return amount > max ? One : Zero;

            return (amount - min) / (max - min);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Remap(FixPoint16 oldValue, FixPoint16 oldMin, FixPoint16 oldMax, FixPoint16 newMin, FixPoint16 newMax)
        {
            // Inputs at or beyond the old ends snap to the new ends before InvLerp runs, so 5 in
            // 0..10 mapped to 100..200 gives 0.5 and then 150, while 12 gives 200.
            if (oldValue >= oldMax) return newMax;
            if (oldValue <= oldMin) return newMin;

            return Lerp(newMin, newMax, InvLerp(oldValue, oldMin, oldMax));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static FixPoint16 Fract(FixPoint16 p)
        {
            // Keeping the low 16 bits equals x − floor(x) for negatives too: -1.25 (raw -81920)
            // becomes 49152, which is 0.75.
            return new FixPoint16 { m_Value = p.m_Value & c_FractionMask };
        }
        #endregion Math methods

        #region Aggregate methods
        /// <summary>
        /// Each addition is range-checked, so a running total that leaves the range throws even if
        /// later items would bring it back; an empty sequence gives Zero.
        /// </summary>
        public static FixPoint16 Sum(IEnumerable<FixPoint16> range)
        {
            var result = Zero;
            foreach (var item in range)
                result += item;
            return result;
        }

        /// <summary>
        /// Each multiplication rounds, so rounding error builds up item by item; an empty sequence
        /// gives One.
        /// </summary>
        public static FixPoint16 Product(IEnumerable<FixPoint16> range)
        {
            var result = One;
            foreach (var item in range)
                result *= item;
            return result;
        }
        
        public static FixPoint16 Min(IEnumerable<FixPoint16> range)
        {
            // An empty sequence returns the start value MaxValue, which is 32767 with a zero
            // fraction.
            var result = MaxValue;
            foreach (var item in range)
                result = Min(item, result);
            return result;
        }

        public static FixPoint16 Max(IEnumerable<FixPoint16> range)
        {
            // An empty sequence returns MinValue, whose raw value is int.MinValue.
            var result = MinValue;
            foreach (var item in range)
                result = Max(item, result);
            return result;
        }
        #endregion Aggregate methods

        #region Helper methods
        /// <summary>
        /// Mutates this instance in place with no range check of its own; the float constructor
        /// checks before calling it. Halves round away from zero as in the double constructor, so
        /// 0.75f gives 49152 + 0.5, which truncates to raw 49152.
        /// </summary>
        public void Update(float value)
        {
            if (value <= 0f)
                m_Value = (int)(value * c_MultiplierFloat - 0.5f);
            else
                m_Value = (int)(value * c_MultiplierFloat + 0.5f);
        }
        #endregion Helper methods

        /// <summary>
        /// Shifts the raw bits with no range check, so results past the int range lose their high
        /// bits instead of throwing; Quadrupled behaves the same way.
        /// </summary>
        public FixPoint16 Doubled
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => new FixPoint16 { m_Value = m_Value << 1 };
        }

        public FixPoint16 Quadrupled
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => new FixPoint16 { m_Value = m_Value << 2 };
        }

        /// <summary>
        /// Uses C# integer division, which truncates toward zero, unlike &gt;&gt; 1, which floors:
        /// raw -3 gives -1 here and -2 through the shift. Quartered behaves the same way.
        /// </summary>
        public FixPoint16 Halved
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => new FixPoint16 { m_Value = m_Value / 2 };
        }

        public FixPoint16 Quartered
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => new FixPoint16 { m_Value = m_Value / 4 };
        }
        
        /// <summary>
        /// Parse moves from TrimStartWhitespace to ParseMantissa, from ParseMantissa to
        /// ParseExponent or TrimEndWhitespace, and from ParseExponent to TrimEndWhitespace; it
        /// never moves back.
        /// </summary>
        private enum EParseState
        {
            TrimStartWhitespace,
            ParseMantissa,
            ParseExponent,
            TrimEndWhitespace
        }
    }
}
