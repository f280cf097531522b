/*
 * Checks the geometric helpers of FixPointUtil and the seeded SIntRandom generator. Geometry cases
 * use small shapes whose answers are exact in 16 fractional bits, so the comparisons need no
 * tolerance. Random tests run two generators with the same seed side by side and require identical
 * draws from every method, with each draw inside its half-open range.
 */
using System;
using System.Linq;
using SideScrollerGame.Sim.Math;
using Xunit;

namespace SideScrollerGame.Sim.Tests;

public sealed class FixPointUtilAndRandomTests
{
    private static FixPointVector2 V(double x, double y) => new(FixPoint16.FromDouble(x), FixPoint16.FromDouble(y));

    [Theory]
    [InlineData(5, 3, 3)]
    [InlineData(-3, 4, 5)]
    [InlineData(13, -4, 5)]
    public void DistancePointToSegment_MeasuresToTheNearestPointOfTheSegment(int x, int y, int distance)
    {
        // The segment runs from (0,0) to (10,0): (5,3) lies over its middle, distance 3, while
        // (-3,4) and (13,-4) lie beyond its ends and measure to (0,0) and (10,0), both 5.
        Assert.Equal(FixPoint16.FromInt(distance), FixPointUtil.DistancePointToSegment(new FixPointVector2(x, y), V(0, 0), V(10, 0)));
    }

    [Fact]
    public void DistancePointToSegment_OfAPointSegmentIsThePointDistance()
    {
        // A segment whose ends coincide gives the squared distance to that point, 25, at the
        // 32-fraction-bit scale as 25 << 32.
        Assert.Equal(25L << 32, FixPointUtil.DistancePointToSegmentSquared(V(3, 4), V(0, 0), V(0, 0)));
    }

    [Fact]
    public void LineLineIntersection_FindsTheCrossingPoint()
    {
        // The diagonal y = x and the line x + y = 3 cross at (1.5, 1.5).
        Assert.True(FixPointUtil.LineLineIntersection(V(0, 0), V(4, 4), V(0, 3), V(3, 0), out var point));
        Assert.Equal(V(1.5, 1.5), point);
    }

    [Fact]
    public void LineLineIntersection_IsFalseForParallelLinesAndFarCrossings()
    {
        // Parallel lines return false and set the output point to zero.
        Assert.False(FixPointUtil.LineLineIntersection(V(0, 0), V(4, 4), V(0, 1), V(4, 5), out var point));
        Assert.Equal(FixPointVector2.s_Zero, point);
        // The line y = 0 and the line through (20000, 1) and (20001, 0) meet far out at x = 20001,
        // and the call reports false.
        Assert.False(FixPointUtil.LineLineIntersection(V(0, 0), V(1, 0), V(20000, 1), V(20001, 0), out _));
    }

    [Fact]
    public void MultiplyClamped_ClampsInsteadOfThrowing()
    {
        var max = FixPoint16.MaxValue;

        Assert.Equal(FixPoint16.FromDouble(-3.75), FixPointUtil.MultiplyClamped(FixPoint16.FromDouble(1.5), FixPoint16.FromDouble(-2.5)));
        // Raw results saturate at int.MaxValue or int.MinValue according to the sign of the
        // product.
        Assert.Equal(int.MaxValue, FixPointUtil.MultiplyClamped(max, max).m_Value);
        Assert.Equal(int.MinValue, FixPointUtil.MultiplyClamped(max, -max).m_Value);
    }

    [Fact]
    public void Random_RepeatsItsSequenceForASeedWithinTheRanges()
    {
        var first = new SIntRandom(42);
        var second = new SIntRandom(42);

        // Both generators must stay in step for 200 rounds across every overload, so any draw that
        // differs between them fails the test.
        for (var i = 0; i < 200; ++i)
        {
            // Upper bounds are exclusive: Next(1, 7) gives 1 to 6 and Next(-6, 0) gives -6 to -1.
            var roll = first.Next(1, 7);
            Assert.Equal(roll, second.Next(1, 7));
            Assert.InRange(roll, 1, 6);

            var below = first.Next(-6, 0);
            Assert.Equal(below, second.Next(-6, 0));
            Assert.InRange(below, -6, -1);

            var value = first.Next(10u, 20u);
            Assert.Equal(value, second.Next(10u, 20u));
            Assert.InRange(value, 10u, 19u);

            var fraction = first.NextDouble();
            Assert.Equal(fraction, second.NextDouble());
            Assert.InRange(fraction, 0.0, 1.0 - double.Epsilon);

            var fix = first.NextFixPoint16();
            Assert.Equal(fix, second.NextFixPoint16());
            // Raw values from 0 to 65535 put NextFixPoint16 in the range zero to just below one.
            Assert.InRange(fix.m_Value, 0, 65535);

            Assert.Equal(first.Next(5), second.Next(5));
            Assert.Equal(first.Next(5u), second.Next(5u));
            Assert.Equal(first.Next(5ul), second.Next(5ul));
            Assert.Equal(first.NextSingle(), second.NextSingle());
        }
        // A range as wide as 2^31 still stays within its bounds.
        Assert.InRange(first.Next(int.MinValue, 0), int.MinValue, -1);
        // Seeds 42 and 43 give different first draws.
        Assert.NotEqual(new SIntRandom(42).Next(), new SIntRandom(43).Next());
    }

    [Fact]
    public void Random_EmptyRangesAndTheZeroSeed()
    {
        var random = new SIntRandom(7);

        // An empty range returns its lower bound: Next(0) gives 0 and Next(4, 4) gives 4.
        Assert.Equal(0, random.Next(0));
        Assert.Equal(0u, random.Next(0u));
        Assert.Equal(0ul, random.Next(0ul));
        Assert.Equal(4, random.Next(4, 4));
        Assert.Equal(4u, random.Next(4u, 4u));
        // Seed zero is refused with InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => new SIntRandom(0));
    }

    [Fact]
    public void RandomizedRound_RoundsUpByTheFraction()
    {
        var random = new SIntRandom(99);
        // 2.25 should round up to 3 about a quarter of the time; out of 1000 draws about 250
        // threes are expected, and 180 to 320 are accepted.
        var rounds = Enumerable.Range(0, 1000).Select(_ => random.RandomizedRound(FixPoint16.FromDouble(2.25))).ToArray();

        Assert.All(rounds, r => Assert.InRange(r, 2, 3));
        Assert.InRange(rounds.Count(r => r == 3), 180, 320);
        // A whole number always rounds to itself.
        Assert.Equal(-2, random.RandomizedRound(FixPoint16.FromInt(-2)));
    }
}
