/*
 * Checks the two- and three-dimensional fixed-point vectors and the quaternion rotation and
 * transform built from FixPoint16 components. Inputs come from doubles through F and the V
 * overloads, and most expected results are exact; turns through angles off the axes use AssertNear
 * with a tolerance of one thousandth. The tests cover conversion to and from System.Numerics and
 * integer vectors, text parsing, component-wise arithmetic, lengths and products, interpolation,
 * rotation and the order of transform steps.
 */
using System;
using System.Numerics;
using SideScrollerGame.Sim.Math;
using Xunit;

namespace SideScrollerGame.Sim.Tests;

public sealed class FixPointVectorTests
{
    /// <summary>
    /// One thousandth rounds to 66 raw steps, since 65536 / 1000 = 65.536.
    /// </summary>
    private static readonly FixPoint16 s_Tolerance = FixPoint16.FromRational(1, 1000);

    private static FixPoint16 F(double value) => FixPoint16.FromDouble(value);

    private static FixPointVector2 V(double x, double y) => new(F(x), F(y));

    private static SFixPointVector3 V(double x, double y, double z) => new(F(x), F(y), F(z));

    private static void AssertNear(FixPointVector2 expected, FixPointVector2 actual)
    {
        Assert.True(FixPointVector2.Equal(expected, actual, s_Tolerance), $"expected {expected}, got {actual}");
    }

    private static void AssertNear(SFixPointVector3 expected, SFixPointVector3 actual)
    {
        // The 3D check compares XY as a 2D vector and Z on its own, both with the same tolerance.
        Assert.True(FixPointVector2.Equal(expected.XY, actual.XY, s_Tolerance) && FixPoint16.Equal(expected.m_Z, actual.m_Z, s_Tolerance), $"expected {expected}, got {actual}");
    }

    [Fact]
    public void Vector2_BuildsFromAndConvertsToOtherTypes()
    {
        var value = V(2.5, -1.25);

        Assert.Equal(value, new FixPointVector2(2.5f, -1.25f));
        Assert.Equal(value, new FixPointVector2(new Vector2(2.5f, -1.25f)));
        Assert.Equal(value, (FixPointVector2)new Vector2(2.5f, -1.25f));
        Assert.Equal(new FixPointVector2(3, -1), new FixPointVector2(new IntVector2(3, -1)));
        Assert.Equal(new FixPointVector2(3, -1), (FixPointVector2)new IntVector2(3, -1));
        Assert.Equal(new Vector2(2.5f, -1.25f), value.ToVector2());
        Assert.Equal(new Vector2(2.5f, -1.25f), (Vector2)value);
        // Conversion to integers rounds each component: 2.5 goes to 3 and -1.25 to -1.
        Assert.Equal(new IntVector2(3, -1), value.ToIntVector2());
        var raw = value.ToInt32Vector();
        // ToInt32Vector gives raw values: 2.5 × 65536 = 163840 and -1.25 × 65536 = -81920.
        Assert.Equal(163840, raw.m_X);
        Assert.Equal(-81920, raw.m_Y);
    }

    [Fact]
    public void Vector2_ParsesText()
    {
        // Parentheses and surrounding spaces are optional around the comma-separated pair.
        Assert.Equal(V(1.5, -2), FixPointVector2.FromString(" (1.5, -2) "));
        Assert.Equal(V(3, 0.25), FixPointVector2.FromString("3,0.25"));
        Assert.True(FixPointVector2.TryParse("(0, 1)", out var parsed));
        Assert.Equal(FixPointVector2.s_UnitY, parsed);
    }

    [Theory]
    [InlineData("(1.5)")]
    [InlineData("(1.5, )")]
    [InlineData("(, 2)")]
    [InlineData("(1, 2) x")]
    public void Vector2_RefusesBadText(string text)
    {
        // A missing component, an empty side or trailing text throws FormatException; TryParse
        // returns false with a zero output.
        Assert.Throws<FormatException>(() => FixPointVector2.FromString(text));
        Assert.False(FixPointVector2.TryParse(text, out var result));
        Assert.Equal(FixPointVector2.s_Zero, result);
    }

    [Fact]
    public void Vector2_ArithmeticAndMetrics()
    {
        var a = V(3, 4);
        var b = V(1, -2);

        Assert.Equal(V(4, 2), a + b);
        Assert.Equal(V(2, 6), a - b);
        Assert.Equal(V(-3, -4), -a);
        // * and / between vectors act per component, (3 × 1, 4 × -2) and (3 / 1, 4 / -2), and
        // adding a FixPoint16 adds it to each component.
        Assert.Equal(V(3, -8), a * b);
        Assert.Equal(V(1.5, 2), a * FixPoint16.Half);
        Assert.Equal(V(3, -2), a / b);
        Assert.Equal(V(1.5, 2), a / F(2));
        Assert.Equal(V(4, 5), a + FixPoint16.One);
        Assert.Equal(F(5), a.Length());
        Assert.Equal(25L << 32, a.LengthSquaredLong());
        // CompareLength gives 1 because a, of length 5, is longer than b, of length √5.
        Assert.Equal(1, a.CompareLength(b));
        Assert.Equal(V(0.6, 0.8), a.Normalized);
        Assert.Equal(F(-5), FixPointVector2.Dot(a, b));
        // Cross is the 2D scalar x1·y2 - y1·x2 = 3 × -2 - 4 × 1 = -10; CrossSign keeps only its
        // sign.
        Assert.Equal(F(-10), FixPointVector2.Cross(a, b));
        Assert.Equal(new FixPoint16Long(-10), FixPointVector2.CrossLong(a, b));
        Assert.Equal(-1, FixPointVector2.CrossSign(a, b));
        // The difference (2, 6) gives squared distance 40 and Manhattan distance 8.
        Assert.Equal(FixPoint16.Sqrt(F(40)), FixPointVector2.Distance(a, b));
        Assert.Equal(40L << 32, FixPointVector2.DistanceSquared(a, b));
        Assert.Equal(F(8), FixPointVector2.DistanceManhattan(a, b));
        Assert.Equal(V(3, 0), FixPointVector2.Project(a, V(2, 0)));
        Assert.Equal(V(2, 1), FixPointVector2.Lerp(a, b, FixPoint16.Half));
        // Each component is FixPoint16.SmoothStep with that component of the two vectors as edges
        // and the same third argument: edges 0 and 1 give 0.5, edges 0 and 2 give 0.15625.
        Assert.Equal(V(0.5, 0.15625), FixPointVector2.SmoothStep(V(0, 0), V(1, 2), FixPoint16.Half));
        // Barycentric computes a + u(b - a) + v(c - a): (0,0) + 0.5(4,0) + 0.25(0,4) = (2,1).
        Assert.Equal(V(2, 1), FixPointVector2.Barycentric(V(0, 0), V(4, 0), V(0, 4), FixPoint16.Half, FixPoint16.Quarter));

        FixPointVector2.ToBarycentric(V(2, 1), V(0, 0), V(4, 0), V(0, 4), out var u, out var v, out var w);
        // ToBarycentric returns weights of a, b and c that sum to one: 0.25(0,0) + 0.5(4,0) +
        // 0.25(0,4) = (2,1).
        Assert.Equal((FixPoint16.Quarter, FixPoint16.Half, FixPoint16.Quarter), (u, v, w));
    }

    [Fact]
    public void Vector2_ZeroLengthAndZeroDividersAreRefused()
    {
        var zero = FixPointVector2.s_Zero;

        Assert.Throws<InvalidOperationException>(() => zero.Normalized);
        // Assert.Throws requires the exact type, so Normalize and Divide throw plain Exception
        // while the Normalized property throws InvalidOperationException; dividing by UnitX fails
        // on its zero y.
        Assert.Throws<Exception>(() => zero.Normalize());
        Assert.Throws<Exception>(() => FixPointVector2.s_One.Divide(FixPoint16.Zero));
        Assert.Throws<Exception>(() => FixPointVector2.s_One.Divide(FixPointVector2.s_UnitX));
    }

    [Fact]
    public void Rotation_TurnsAVectorAndBack()
    {
        var quarterTurn = FixPoint16.AngleFromDegrees(90);
        // Rotation is counterclockwise: a quarter turn takes (2,0) to (0,2), and InverseRotate
        // turns it back.
        var rotated = FixPointVector2.Rotate(V(2, 0), quarterTurn);

        Assert.Equal(V(0, 2), rotated);
        Assert.Equal(V(2, 0), FixPointVector2.InverseRotate(rotated, quarterTurn));
        // FromOrientation takes an angle and a length; the one-argument form gives a unit vector,
        // so -45 degrees gives about (0.7071, -0.7071).
        AssertNear(V(-3, 0), FixPointVector2.FromOrientation(FixPoint16.Pi, F(3)));
        AssertNear(V(0.7071, -0.7071), FixPointVector2.FromOrientation(FixPoint16.MinusQuaterPi));
        Assert.Equal(FixPoint16.HalfPi, FixPointVector2.Angle(FixPointVector2.s_UnitX, rotated));
    }

    [Fact]
    public void Angle_WrapsIntoMinusPiToPi()
    {
        var at135 = V(-1, 1);
        var atMinus135 = V(-1, -1);

        // Angle is the signed turn from the first vector to the second, kept within a half turn
        // either way: 135 to -135 degrees is +90 rather than -270.
        Assert.Equal(90.0, FixPointVector2.Angle(at135, atMinus135).AngleToDegrees(), 0.01);
        Assert.Equal(-90.0, FixPointVector2.Angle(atMinus135, at135).AngleToDegrees(), 0.01);
    }

    [Fact]
    public void VectorHelpers_AverageAndConvert()
    {
        var points = new[] { V(0, 0), V(2, 4), V(1, -1) };

        Assert.Equal(V(1, 1), FixPointVectorExt.Average(points));
        Assert.Equal(FixPointVector2.s_Zero, FixPointVectorExt.Average(Array.Empty<FixPointVector2>()));
        Assert.Equal(V(1.5, -2), new Vector2(1.5f, -2f).ToFixPointVector2());
    }

    [Fact]
    public void Vector3_ProductsMetricsAndInterpolation()
    {
        var a = V(1, 2, 3);
        var b = V(3, 5, 9);

        // X cross Y gives Z, the right-handed order.
        Assert.Equal(SFixPointVector3.s_UnitZ, SFixPointVector3.Cross(SFixPointVector3.s_UnitX, SFixPointVector3.s_UnitY));
        Assert.Equal(F(40), SFixPointVector3.Dot(a, b));
        // The difference (2, 3, 6) has length 7 and Manhattan distance 11.
        Assert.Equal(F(7), SFixPointVector3.Distance(a, b));
        Assert.Equal(F(11), SFixPointVector3.DistanceManhattan(a, b));
        Assert.Equal(V(0, 0.6, 0.8), SFixPointVector3.Normalize(V(0, 3, 4)));
        AssertNear(V(0, 2, 0), SFixPointVector3.Project(a, V(0, 5, 0)));
        Assert.Equal(V(2, 3.5, 6), SFixPointVector3.Lerp(a, b, FixPoint16.Half));
        // The 3D SmoothStep eases t and then interpolates: t = 0.25 becomes 3t² - 2t³ = 0.15625,
        // so x is 1 + 2 × 0.15625 = 1.3125; t = 2 is held at b.
        Assert.Equal(V(1.3125, 2.46875, 3.9375), SFixPointVector3.SmoothStep(a, b, FixPoint16.Quarter));
        Assert.Equal(b, SFixPointVector3.SmoothStep(a, b, F(2)));
        // a + 0.5(b - a) + 0.25(c - a) = (1,2,3) + (1,1.5,3) + (0,0,1) = (2, 3.5, 7).
        Assert.Equal(V(2, 3.5, 7), SFixPointVector3.Barycentric(a, b, V(1, 2, 7), FixPoint16.Half, FixPoint16.Quarter));
        Assert.Equal(V(1, 2), a.XY);
        Assert.Equal(V(1, 3), a.XZ);
        Assert.Throws<InvalidOperationException>(() => SFixPointVector3.s_Zero.Normalized);
    }

    [Fact]
    public void Transform_ScalesRotatesAndMoves()
    {
        var s = FixPoint16.InvSqrt2;
        // Components (0, 0, s, s) with s = 1/√2 describe a quarter turn about Z, which takes
        // (1,2,3) to (-2,1,3).
        var quarterTurnAboutZ = new SFixPointQuaternion(FixPoint16.Zero, FixPoint16.Zero, s, s);
        var transform = new SFixPointQuaternionTransform(V(1, 1, 1), quarterTurnAboutZ, V(2, 3, 4));

        AssertNear(V(-2, 1, 3), SFixPointVector3.Transform(V(1, 2, 3), quarterTurnAboutZ));
        // The transform scales by (2,3,4) to (2,6,12), rotates to (-6,2,12), then adds (1,1,1) to
        // give (-5,3,13), so the constructor takes the translation first and the scale last.
        AssertNear(V(-5, 3, 13), SFixPointVector3.Transform(V(1, 2, 3), transform));
    }
}
