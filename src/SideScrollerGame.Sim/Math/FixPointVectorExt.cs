/*
 * Extension methods that turn a System.Numerics.Vector2 into a FixPointVector2 and average
 * fixed-point vectors by summing raw components in 64-bit integers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace SideScrollerGame.Sim.Math
{
  public static class FixPointVectorExt
  {
    public static FixPointVector2 ToFixPointVector2(this Vector2 vector)
    {
      return new FixPointVector2(vector);
    }

    public static FixPointVector2 Average(this IEnumerable<FixPointVector2> source)
    {
      return source.Average(f => f);
    }

    /// <summary>
    /// Enumerates once and calls the selector twice per element; an empty sequence yields zero.
    /// Checked sums throw OverflowException on overflow, and the division truncates toward zero, so
    /// raw x values 1 and 2 average to 3 / 2 = 1.
    /// </summary>
    public static FixPointVector2 Average<TSource>(this IEnumerable<TSource> source, Func<TSource, FixPointVector2> selector)
    {
      using var _enumerator = source.GetEnumerator();

      if (!_enumerator.MoveNext()) return FixPointVector2.s_Zero;

      long _sumX = selector(_enumerator.Current).m_X.m_Value;
      long _sumY = selector(_enumerator.Current).m_Y.m_Value;

      int _count = 1;
      while (_enumerator.MoveNext())
      {
        _sumX = checked(_sumX + selector(_enumerator.Current).m_X.m_Value);
        _sumY = checked(_sumY + selector(_enumerator.Current).m_Y.m_Value);
        _count++;
      }

      var _averageX = new FixPoint16 { m_Value = (int)(_sumX / _count) };
      var _averageY = new FixPoint16 { m_Value = (int)(_sumY / _count) };

      return new FixPointVector2(_averageX, _averageY);
    }
  }
}
