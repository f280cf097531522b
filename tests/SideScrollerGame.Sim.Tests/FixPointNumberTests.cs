/*
 * Pins the behaviour of the FixPoint16 fixed-point number and its wide FixPoint16Long companion
 * through xUnit facts and theories. Each test builds values from doubles through F and checks
 * conversion, parsing, arithmetic rounding and overflow, range helpers, square roots, table-based
 * trigonometry, angle wrapping and sequence aggregates. The expected raw values show 16 fractional
 * bits: one unit is 65536 raw, so -1.5 is stored as -98304. Angles are fractions of a turn rather
 * than radians, and results are compared either exactly or within a stated tolerance.
 */
using System;
using SideScrollerGame.Sim.Math;
using Xunit;

namespace SideScrollerGame.Sim.Tests;

public sealed class FixPointNumberTests
{
    /// <summary>
    /// Allowed error of 1/1024 of a unit, used where table-based trigonometry is compared with
    /// double results.
    /// </summary>
    private const double c_Tolerance = 1.0 / 1024;

    /// <summary>
    /// Shorthand used throughout: builds a FixPoint16 from a double, so expected values read as
    /// plain decimals.
    /// </summary>
    private static FixPoint16 F(double value) => FixPoint16.FromDouble(value);

    [Fact]
    public void Numbers_ConvertFromAndBackToOtherTypes()
    {
        var value = FixPoint16.FromDouble(-1.5);

        // -1.5 times 65536 gives the raw value -98304, so the fraction occupies the low 16 bits.
        Assert.Equal(-98304, value.m_Value);
        Assert.Equal(value, FixPoint16.FromFloat(-1.5f));
        Assert.Equal(value, FixPoint16.FromRational(-3, 2));
        Assert.Equal(value, FixPoint16.FromRational(-3L, 2L));
        Assert.Equal(value, FixPoint16.FromValue(-98304));
        Assert.Equal(value, (FixPoint16)(-1.5));
        Assert.Equal(new FixPoint16(-3), FixPoint16.FromInt(-3));
        // ToInt truncates toward zero (-1), ToIntFloor goes down (-2) and ToIntCeil up (-1);
        // ToIntRound sends the half in -1.5 up to -1.
        Assert.Equal(-1, value.ToInt());
        Assert.Equal(-2, value.ToIntFloor());
        Assert.Equal(-1, value.ToIntCeil());
        Assert.Equal(-1, value.ToIntRound());
        Assert.Equal((short)-1, value.ToShort());
        Assert.Equal(-1, (int)value);
        Assert.Equal(-1.5, (double)value);
        Assert.Equal(-1.5f, (float)value);
        // ToString shows the decimal value and, in brackets, the raw value as 32-bit
        // two's-complement hex: -98304 is 0xfffe8000.
        Assert.Equal("-1.5[0xfffe8000]", value.ToString());
    }

    [Fact]
    public void Numbers_OutsideTheRangeAreRefused()
    {
        // Whole numbers must fit a signed 16-bit integer part, so 32768 and -32769 are refused, as
        // is a double of 40000.
        Assert.Throws<ArithmeticException>(() => new FixPoint16(32768));
        Assert.Throws<ArithmeticException>(() => FixPoint16.FromInt(-32769));
        Assert.Throws<ArithmeticException>(() => FixPoint16.FromDouble(40000.0));
        // FromValue takes a long raw value and refuses one that does not fit in an int, here 2^31.
        Assert.Throws<ArithmeticException>(() => FixPoint16.FromValue(1L << 31));
        // A zero denominator and a quotient of 2^20, beyond the 16-bit integer part, both throw
        // ArithmeticException rather than wrap.
        Assert.Throws<ArithmeticException>(() => FixPoint16.FromRational(1, 0));
        Assert.Throws<ArithmeticException>(() => FixPoint16.FromRational(1L << 20, 1L));
    }

    [Fact]
    public void FromRational_RoundsHalfAwayFromZeroForEachSign()
    {
        // 1/131072 is exactly half a raw step (2^-17); it rounds away from zero to raw 1, and to
        // -1 whether the minus sign is on the numerator or on the denominator.
        Assert.Equal(1, FixPoint16.FromRational(1, 131072).m_Value);
        Assert.Equal(-1, FixPoint16.FromRational(-1, 131072).m_Value);
        Assert.Equal(-1, FixPoint16.FromRational(1L, -131072L).m_Value);
    }

    [Fact]
    public void Parsing_ReadsDecimalTextWithExponent()
    {
        // Surrounding spaces, a leading sign, an exponent in either case and a trailing point with
        // no digits are accepted: -1.25e1 reads as -12.5.
        Assert.Equal(F(-12.5), FixPoint16.FromString(" -1.25e1 "));
        Assert.Equal(F(0.03125), FixPoint16.FromString("+3.125E-2"));
        Assert.Equal(F(3), FixPoint16.FromString("3."));
        Assert.True(FixPoint16.TryParse("0.5", out var half));
        Assert.Equal(FixPoint16.Half, half);

        // Parse returns the exact fraction before any rounding: every digit after the point, the
        // trailing zero included, is kept, so 12.50 becomes 1250 over 100.
        FixPoint16.Parse("12.50", out var numerator, out var denominator);
        Assert.Equal(1250, numerator);
        Assert.Equal(100, denominator);
    }

    [Theory]
    [InlineData("")]
    [InlineData("1.2.3")]
    [InlineData("1-")]
    [InlineData("1e")]
    [InlineData("1e2-")]
    [InlineData("1x")]
    [InlineData("1 2")]
    public void Parsing_RefusesBadText(string text)
    {
        // Each bad text makes FromString throw FormatException, while TryParse returns false and
        // leaves its output at zero.
        Assert.Throws<FormatException>(() => FixPoint16.FromString(text));
        Assert.False(FixPoint16.TryParse(text, out FixPoint16 result));
        Assert.Equal(FixPoint16.Zero, result);
    }

    [Fact]
    public void Arithmetic_OperatorsAndShifts()
    {
        var a = F(1.5);
        var b = F(-2.25);

        Assert.Equal(F(-0.75), a + b);
        Assert.Equal(F(3.75), a - b);
        // 1.5 times -2.25 is exactly representable as -3.375, so the product compares equal
        // without a tolerance.
        Assert.Equal(F(-3.375), a * b);
        Assert.Equal(F(-3.0), a * -2);
        Assert.Equal(F(-1.5), b / F(1.5));
        // Integer operands work directly: 1.5 / 3 gives 0.5 exactly, and 1.5 * -2 gives -3.
        Assert.Equal(F(0.5), a / 3);
        Assert.Equal(F(2.25), -b);
        // Shifts act on the raw value, so << 2 multiplies by four (6) and >> 1 halves (0.75), the
        // same results as Quadrupled and Halved.
        Assert.Equal(F(6), a << 2);
        Assert.Equal(F(0.75), a >> 1);
        Assert.Equal(F(3), a.Doubled);
        Assert.Equal(F(6), a.Quadrupled);
        Assert.Equal(F(0.75), a.Halved);
        Assert.Equal(F(0.375), a.Quartered);
    }

    [Fact]
    public void Arithmetic_RoundsToTheNearestRawValue()
    {
        var epsilon = FixPoint16.Epsilon;

        // Epsilon is one raw step; half of it lies exactly between 0 and Epsilon and rounds away
        // from zero to Epsilon, both for multiplication and for division.
        Assert.Equal(epsilon, epsilon * FixPoint16.Half);
        Assert.Equal(epsilon, epsilon / 2);
        // With a negative dividend or divisor the half step rounds to -Epsilon, so rounding is
        // symmetric about zero.
        Assert.Equal(-epsilon, -epsilon / 2);
        Assert.Equal(-epsilon, epsilon / F(-2));
    }

    [Fact]
    public void Arithmetic_ThrowsOnOverflowAndDivisionByZero()
    {
        var max = FixPoint16.MaxValue;
        var min = FixPoint16.MinValue;

        // Sums, differences and products outside the range throw ArithmeticException instead of
        // wrapping.
        Assert.Throws<ArithmeticException>(() => max + max);
        Assert.Throws<ArithmeticException>(() => min - max);
        Assert.Throws<ArithmeticException>(() => max * F(2));
        Assert.Throws<ArithmeticException>(() => max * 2);
        // Dividing by one half doubles MaxValue, which overflows just as multiplying by two does.
        Assert.Throws<ArithmeticException>(() => max / FixPoint16.Half);
        Assert.Throws<ArithmeticException>(() => max / FixPoint16.Zero);
        Assert.Throws<ArithmeticException>(() => max / 0);
        // int.MinValue has no positive counterpart in an int, so negating that raw value throws.
        Assert.Throws<ArithmeticException>(() => -FixPoint16.FromValue(int.MinValue));
    }

    [Fact]
    public void Range_RoundsClampsAndInterpolates()
    {
        var value = F(-1.5);

        Assert.Equal(F(-2), FixPoint16.Floor(value));
        Assert.Equal(F(-1), FixPoint16.Ceil(value));
        Assert.Equal(F(3), FixPoint16.Round(F(2.5)));
        Assert.Equal(-1, FixPoint16.Sign(value));
        Assert.Equal(1, FixPoint16.SignZeroAsPositive(FixPoint16.Zero));
        Assert.Equal(F(1.5), FixPoint16.Abs(value));
        Assert.Equal(value, FixPoint16.Min(value, F(2)));
        Assert.Equal(F(2), FixPoint16.Max(value, F(2)));
        Assert.Equal(F(2), FixPoint16.Clamp(F(5), F(0), F(2)));
        // Saturate clamps to the range zero to one, so -1.5 becomes zero.
        Assert.Equal(FixPoint16.Zero, FixPoint16.Saturate(value));
        // Step(edge, x) is zero below the edge and one from the edge on, so x equal to the edge
        // already gives one.
        Assert.Equal(FixPoint16.Zero, FixPoint16.Step(F(1), F(0.5)));
        Assert.Equal(FixPoint16.One, FixPoint16.Step(F(1), F(1)));
        // SmoothStep maps 0.5 within 0 to 2 to t = 0.25, then 3t² - 2t³ = 0.1875 - 0.03125 =
        // 0.15625.
        Assert.Equal(F(0.15625), FixPoint16.SmoothStep(F(0), F(2), F(0.5)));
        Assert.Equal(F(2.5), FixPoint16.Lerp(F(2), F(4), FixPoint16.Quarter));
        // InvLerp takes the value first: (2.5 - 2) / (4 - 2) = 0.25.
        Assert.Equal(F(0.25), FixPoint16.InvLerp(F(2.5), F(2), F(4)));
        Assert.Equal(F(150), FixPoint16.Remap(F(5), F(0), F(10), F(100), F(200)));
        // Fract is x minus its floor, so it stays non-negative: -1.25 - (-2) = 0.75.
        Assert.Equal(F(0.75), FixPoint16.Fract(F(-1.25)));
    }

    [Fact]
    public void Range_EdgesOfTheInterpolations()
    {
        // SmoothStep gives one for equal edges and zero for these reversed edges; InvLerp on an
        // empty range gives one above the edge and zero at it.
        Assert.Equal(FixPoint16.One, FixPoint16.SmoothStep(F(2), F(2), F(2)));
        Assert.Equal(FixPoint16.Zero, FixPoint16.SmoothStep(F(2), F(1), F(1.5)));
        Assert.Equal(FixPoint16.One, FixPoint16.InvLerp(F(3), F(2), F(2)));
        Assert.Equal(FixPoint16.Zero, FixPoint16.InvLerp(F(2), F(2), F(2)));
        // Remap clamps: 11 is past the end of the input range and gives 200, -1 is before its
        // start and gives 100.
        Assert.Equal(F(200), FixPoint16.Remap(F(11), F(0), F(10), F(100), F(200)));
        Assert.Equal(F(100), FixPoint16.Remap(F(-1), F(0), F(10), F(100), F(200)));
    }

    [Fact]
    public void RootsAndLengths()
    {
        Assert.Equal(F(1.5), FixPoint16.Sqrt(F(2.25)));
        // SqrtLong reads its argument as a squared value with 32 fractional bits, so 9 << 32
        // yields 3; LengthSquared returns that same scale, 25 << 32 for the pair 3 and -4.
        Assert.Equal(F(3), FixPoint16.SqrtLong(9L << 32));
        Assert.Equal(F(5), FixPoint16.Length(F(3), F(-4)));
        Assert.Equal(F(7), FixPoint16.Length(F(2), F(-3), F(6)));
        Assert.Equal(25L << 32, FixPoint16.LengthSquared(F(3), F(-4)));
        // Equal compares within a tolerance: 0.0005 off passes with 0.001, 0.002 off fails.
        Assert.True(FixPoint16.Equal(F(1), F(1.0005), F(0.001)));
        Assert.False(FixPoint16.Equal(F(1), F(1.002), F(0.001)));
    }

    [Fact]
    public void Lengths_ThrowWhenTheResultOutgrowsTheRange()
    {
        var big = FixPoint16.MaxValue;

        // The diagonal of MaxValue by MaxValue is about 46340, past the 16-bit integer range, so
        // Length throws rather than returning a wrapped value.
        Assert.Throws<ArithmeticException>(() => FixPoint16.Length(big, big));
        Assert.Throws<ArithmeticException>(() => FixPoint16.Length(big, big, big));
        Assert.Throws<ArithmeticException>(() => FixPoint16.SqrtLong(long.MaxValue));
    }

    [Fact]
    public void Trigonometry_ReadsTheTablesInEveryQuadrant()
    {
        // Angles on the axes come out exact; other angles are checked within c_Tolerance.
        Assert.Equal(FixPoint16.One, FixPoint16.Cos(FixPoint16.Zero));
        Assert.Equal(FixPoint16.MinusOne, FixPoint16.Cos(FixPoint16.Pi));
        Assert.Equal(FixPoint16.Zero, FixPoint16.Cos(FixPoint16.HalfPi));
        Assert.Equal(0.5, FixPoint16.Sin(FixPoint16.AngleFromDegrees(30)).ToDouble(), c_Tolerance);
        Assert.Equal(-0.5, FixPoint16.Cos(FixPoint16.AngleFromDegrees(-120)).ToDouble(), c_Tolerance);
        // 600 degrees wraps to 240, whose sine is about -0.866.
        Assert.Equal(-0.866, FixPoint16.Sin(FixPoint16.AngleFromDegrees(600.0)).ToDouble(), c_Tolerance);
        Assert.Equal(1.0, FixPoint16.Tan(FixPoint16.QuaterPi).ToDouble(), c_Tolerance);
        // Inverse functions return angles in the same turn-based form, converted back to degrees
        // for comparison: Asin(0.5) is 30.
        Assert.Equal(30.0, FixPoint16.Asin(FixPoint16.Half).AngleToDegrees(), 0.01);
        Assert.Equal(-90.0, FixPoint16.Asin(FixPoint16.MinusOne).AngleToDegrees(), 0.01);
        Assert.Equal(120.0, FixPoint16.Acos(FixPoint16.MinusHalf).AngleToDegrees(), 0.01);
    }

    /// <summary>
    /// The pair 0.5 and 2 gives complementary angles, 26.565 and 63.435, and each appears with both
    /// signs to check odd symmetry.
    /// </summary>
    [Theory]
    [InlineData(0.5, 26.565)]
    [InlineData(-0.5, -26.565)]
    [InlineData(2.0, 63.435)]
    [InlineData(-2.0, -63.435)]
    public void Atan_CoversBothSidesOfOne(double value, double degrees)
    {
        Assert.Equal(degrees, FixPoint16.Atan(F(value)).AngleToDegrees(), 0.01);
    }

    [Theory]
    [InlineData(0, 1, 0)]
    [InlineData(0, -1, 180)]
    [InlineData(1, 0, 90)]
    [InlineData(-1, 0, -90)]
    [InlineData(1, 2, 26.565)]
    [InlineData(2, 1, 63.435)]
    [InlineData(1, -2, 153.435)]
    [InlineData(2, -1, 116.565)]
    [InlineData(-1, 2, -26.565)]
    [InlineData(-2, 1, -63.435)]
    [InlineData(-1, -1, -135)]
    [InlineData(-2, -1, -116.565)]
    public void Atan2_ReturnsTheAngleOfEachOctant(int y, int x, double degrees)
    {
        // Atan2 takes y first and measures counterclockwise from the positive x axis: (y 1, x 0)
        // is 90, (y 0, x -1) is 180 and (y -1, x -1) is -135.
        Assert.Equal(degrees, FixPoint16.Atan2(y, x).AngleToDegrees(), 0.01);
    }

    [Fact]
    public void Asin_RefusesValuesOutsideMinusOneToOne()
    {
        // Values just outside minus one to one are refused with ArithmeticException.
        Assert.Throws<ArithmeticException>(() => FixPoint16.Asin(F(1.01)));
        Assert.Throws<ArithmeticException>(() => FixPoint16.Asin(F(-1.01)));
    }

    [Fact]
    public void Angles_WrapAndConvert()
    {
        var angle350 = FixPoint16.AngleFromDegrees(350);
        var angle10 = FixPoint16.AngleFromDegrees(10.0);

        // AngleDifference is the shortest signed turn from the first angle to the second: 350 to
        // 10 is +20, not -340.
        Assert.Equal(20.0, FixPoint16.AngleDifference(angle350, angle10).AngleToDegrees(), 0.01);
        Assert.Equal(-20.0, FixPoint16.AngleDifference(angle10, angle350).AngleToDegrees(), 0.01);
        // AngleDifferencePositive goes the positive way round instead, so 10 to 350 is 340.
        Assert.Equal(340.0, FixPoint16.AngleDifferencePositive(angle10, angle350).AngleToDegrees(), 0.01);
        // AngleNormalize brings 270 degrees round to -90.
        Assert.Equal(-90.0, FixPoint16.AngleNormalize(FixPoint16.AngleFromDegrees(270)).AngleToDegrees(), 0.01);
        Assert.Equal(FixPoint16.HalfPi, FixPoint16.AngleFromRadian(System.Math.PI / 2));
        Assert.Equal(System.Math.PI, FixPoint16.Pi.AngleToRadians(), 1e-9);
        Assert.Equal((float)System.Math.PI, FixPoint16.Pi.AngleToRadiansFloat(), 1e-6f);
    }

    [Fact]
    public void Aggregates_OfASequence()
    {
        var values = new[] { F(1.5), F(-2), F(4), F(0.5) };

        // Sum 1.5 - 2 + 4 + 0.5 = 4; product 1.5 × -2 × 4 × 0.5 = -6; average 4 / 4 = 1.
        Assert.Equal(F(4), FixPoint16.Sum(values));
        Assert.Equal(F(4), FixPoint16Ext.Sum(values));
        Assert.Equal(F(-6), FixPoint16.Product(values));
        Assert.Equal(F(-2), FixPoint16.Min(values));
        Assert.Equal(F(4), FixPoint16.Max(values));
        Assert.Equal(F(1), FixPoint16Ext.Average(values));
        // The selector maps "a" to 0 and "bcd" to 2, which average to 1.
        Assert.Equal(F(1), FixPoint16Ext.Average(new[] { "a", "bcd" }, s => FixPoint16.FromInt(s.Length - 1)));
        // Empty sequences give zero for Average and Sum instead of throwing.
        Assert.Equal(FixPoint16.Zero, FixPoint16Ext.Average(Array.Empty<FixPoint16>()));
        Assert.Equal(FixPoint16.Zero, FixPoint16Ext.Sum(Array.Empty<FixPoint16>()));
    }

    [Fact]
    public void WideNumbers_HoldProductsThatOutgrowSixteenBits()
    {
        // 30000 fits FixPoint16, but its square, 900,000,000, needs FixPoint16Long; the assignment
        // converts before multiplying.
        FixPoint16Long a = FixPoint16.FromInt(30000);
        var product = a * a;

        Assert.Equal(900_000_000L, product.ToLong());
        Assert.Equal(a, product / a);
        Assert.Equal(new FixPoint16Long(-450_000_000L), -product / 2);
        Assert.Equal(new FixPoint16Long(5), FixPoint16Long.Length(3, -4));
        // The length of (60000, -80000) is 100000, beyond what FixPoint16 can hold.
        Assert.Equal(new FixPoint16Long(100_000), FixPoint16Long.Length(60_000, -80_000));
        // Round takes -2.5 away from zero to -3; Floor and Ceil of -2.25 give -3 and -2.
        Assert.Equal(-3L, FixPoint16Long.Round(new FixPoint16Long(-2.5)).ToLong());
        Assert.Equal(-3L, FixPoint16Long.Floor((FixPoint16Long)(-2.25f)).ToLong());
        Assert.Equal(-2L, FixPoint16Long.Ceil(new FixPoint16Long(-2.25)).ToLong());
        Assert.Equal(2.25, (double)FixPoint16Long.Abs(new FixPoint16Long(-2.25)));
        Assert.Throws<ArithmeticException>(() => a / FixPoint16Long.Zero);
        Assert.Throws<ArithmeticException>(() => a / 0);
        // The wide type still throws on overflow and on division by zero.
        Assert.Throws<ArithmeticException>(() => FixPoint16Long.MaxValue * a);
    }
}
