/*
 * Runs a short top-level script that parses a speed and a position from text, rotates a vector,
 * measures a distance, intersects two lines, rolls seeded random numbers and averages speeds,
 * printing each result.
 */
using System;
using SideScrollerGame.Sim.Math;

// A few steps of a side-scroller's simulation, each on the deterministic fixed-point math.
var speed = FixPoint16.FromString("2.75");
Console.WriteLine($"parsed speed:        {speed}");

var position = FixPointVector2.FromString("(10.5, -3)");
Console.WriteLine($"parsed position:     {position}");

var aim = FixPointVector2.Rotate(new FixPointVector2(speed, FixPoint16.Zero), FixPoint16.AngleFromDegrees(90));
Console.WriteLine($"aim rotated 90 deg:  {aim}");

// The segment runs from x 0 to 20 along y = 0, so for (10.5, -3) the nearest point is (10.5, 0),
// three units away.
var distance = FixPointUtil.DistancePointToSegment(position, new FixPointVector2(0, 0), new FixPointVector2(20, 0));
Console.WriteLine($"distance to floor:   {distance}");

// These are the square's diagonals, which meet at (2, 2); the out value is printed only when the
// call returns true.
if (FixPointUtil.LineLineIntersection(new FixPointVector2(0, 0), new FixPointVector2(4, 4), new FixPointVector2(0, 4), new FixPointVector2(4, 0), out var crossing))
    Console.WriteLine($"lines cross at:      {crossing}");

// A fixed seed gives the same rolls on every run.
var random = new SIntRandom(12345);
Console.WriteLine($"random damage rolls: {random.Next(1, 7)}, {random.Next(1, 7)}, {random.Next(1, 7)}");

// 2.75, 3 and 3.5 sum to 9.25, so the mean is about 3.083, subject to fixed-point rounding.
var average = FixPoint16Ext.Average(new[] { speed, FixPoint16.FromInt(3), FixPoint16.FromRational(7, 2) });
Console.WriteLine($"average speed:       {average}");
