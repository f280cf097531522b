/*
 * Fixed-point geometry helpers built on FixPointVector2 and FixPoint16: point-to-segment distance
 * (squared or plain), intersection of two infinite lines, and a saturating multiply. Line
 * intersection widens components to FixPoint16Long so its cross products are computed in 64 bits.
 * It narrows the point back only when it lies within a fixed raw range.
 */
using System;
using System.Numerics;

namespace SideScrollerGame.Sim.Math
{
  public static class FixPointUtil
  {
    /// <summary>
    /// Projects the point onto the segment using t = dot(point - start, direction), left
    /// unnormalized. The nearest point is clamped to the start when t &lt;= 0 and to the end when t
    /// &gt;= |direction|^2; otherwise it is start + direction * t/|direction|^2, with the ratio
    /// built by FixPoint16.FromRational.
    /// </summary>
    public static long DistancePointToSegmentSquared(FixPointVector2 point, FixPointVector2 segmentStart, FixPointVector2 segmentEnd)
    {
      var _direction = segmentEnd - segmentStart;
      var _point = point - segmentStart;

      long _lengthSquared = FixPointVector2.DotLong(_direction, _direction);
      // A zero-length segment is just its start point, and returning here also avoids dividing by
      // zero below.
      if (_lengthSquared == 0)
      {
        return FixPointVector2.DotLong(_point, _point);
      }

      long _t = FixPointVector2.DotLong(_point, _direction);
      if (_t <= 0)
      {
        return FixPointVector2.DotLong(_point, _point);
      }

      FixPointVector2 _distance;
      if (_t >= _lengthSquared)
      {
        _distance = point - segmentEnd;
      }
      else
      {
        // Here 0 < t < lengthSquared, so the ratio lies strictly between 0 and 1.
        _distance = _point - _direction * FixPoint16.FromRational(_t, _lengthSquared);
      }

      return FixPointVector2.DotLong(_distance, _distance);
    }

    public static FixPoint16 DistancePointToSegment(FixPointVector2 point, FixPointVector2 segmentStart, FixPointVector2 segmentEnd)
    {
      return FixPoint16.SqrtLong(DistancePointToSegmentSquared(point, segmentStart, segmentEnd));
    }

    private static readonly FixPoint16 s_IntersectionEpsilon = FixPoint16.Epsilon * 30;
    /// <summary>
    /// Raw bounds that the intersection coordinates must fall within; points outside them are
    /// reported as no intersection even when the lines cross.
    /// </summary>
    private static readonly long s_LineIntersectionMax = 0x20000000 - 1;
    private static readonly long s_LineIntersectionMin = -0x20000000;

    public static bool LineLineIntersection(FixPointVector2 line1Start, FixPointVector2 line1End, FixPointVector2 line2Start, FixPointVector2 line2End, out FixPointVector2 intersectionPoint)
    {
      intersectionPoint = new FixPointVector2();

      var _direction1 = line1End - line1Start;
      var _direction2 = line2End - line2Start;

      // Cross product of the two directions; it is zero for parallel lines.
      var _denominator = (FixPoint16Long)(-_direction2.m_X) * (FixPoint16Long)_direction1.m_Y + (FixPoint16Long)_direction1.m_X * (FixPoint16Long)_direction2.m_Y;
      // A denominator smaller in magnitude than 30 raw units is treated as parallel.
      if (FixPoint16Long.Abs(_denominator) < (FixPoint16Long)s_IntersectionEpsilon)
      {
        return false;
      }

      var _t = ((FixPoint16Long)_direction2.m_X * (FixPoint16Long)(line1Start.m_Y - line2Start.m_Y) - (FixPoint16Long)_direction2.m_Y * (FixPoint16Long)(line1Start.m_X - line2Start.m_X)) / _denominator;

      var _x = (FixPoint16Long)line1Start.m_X + _t * (FixPoint16Long)_direction1.m_X;
      var _y = (FixPoint16Long)line1Start.m_Y + _t * (FixPoint16Long)_direction1.m_Y;

      if (_x.m_Value > s_LineIntersectionMax || _x.m_Value < s_LineIntersectionMin || _y.m_Value > s_LineIntersectionMax || _y.m_Value < s_LineIntersectionMin)
      {
        return false;
      }

      intersectionPoint = new FixPointVector2(FixPoint16.FromValue(_x.m_Value), FixPoint16.FromValue(_y.m_Value));
      return true;
    }

    public static FixPoint16 MultiplyClamped(FixPoint16 a, FixPoint16 b)
    {
      // Same round-half-up rescale as a fixed-point multiply, but saturating instead of wrapping:
      // results past the int range come back as raw int.MinValue or int.MaxValue.
      var _product = ((long)a.m_Value * (long)b.m_Value + FixPoint16.c_Half) >> FixPoint16.c_Shift;
      if (_product < int.MinValue) _product = int.MinValue;
      else if (_product > int.MaxValue) _product = int.MaxValue;
      return new FixPoint16 { m_Value = (int)_product };
    }
  }
}
