/*
 * Represents signed 48.16 fixed-point numbers as a raw long whose low 16 bits hold the fraction,
 * so one unit is 65536. Comparisons, equality and hashing all work on that raw value alone.
 * Addition, subtraction, negation and shifts use plain long arithmetic on the raw value. The
 * fixed-point multiply and divide widen to Int128, round to nearest, and throw ArithmeticException
 * when the result leaves the long range. Conversions from integers and floating values check the
 * whole-number range first, and conversions back offer floor, ceiling, rounding and truncation.
 */
using System;

namespace SideScrollerGame.Sim.Math
{
  // 48.16 FixPoint number implementation (int.long)
  public struct FixPoint16Long:
    IComparable,
    IComparable<FixPoint16Long>,
    IEquatable<FixPoint16Long>
  {
    private const int c_Shift = 16;
    /// <summary>
    /// Smallest whole number whose shifted raw value still fits in a long: (long.MinValue &gt;&gt;
    /// 16) + 1 is -(2^47 - 1). c_IntegerMax mirrors it as 2^47 - 1, so the accepted range is
    /// symmetric.
    /// </summary>
    private const long c_IntegerMin = (long.MinValue >> c_Shift) + 1;
    private const long c_IntegerMax = -c_IntegerMin;
    /// <summary>
    /// Raw value of 0.5 (0x8000); adding it before a right shift makes the shift round to nearest
    /// instead of flooring.
    /// </summary>
    private const long c_Half = 1L << (c_Shift - 1);
    /// <summary>
    /// 0xFFFF selects the fraction bits; the multipliers below are 65536, the raw value of one.
    /// </summary>
    private const long c_FractionMask = (1 << c_Shift) - 1;
    private const double c_Multiplier = c_FractionMask + 1;
    private const double c_Divisor = 1.0 / c_Multiplier;
    private const float c_MultiplierFloat = c_FractionMask + 1;
    private const float c_DivisorFloat = 1.0f / c_MultiplierFloat;

    /// <summary>
    /// These are set through the raw value, so Epsilon is the smallest step of 1/65536 and
    /// MinValue/MaxValue span the full raw long range, wider than the long constructor accepts.
    /// </summary>
    public static readonly FixPoint16Long Zero = new FixPoint16Long { m_Value = 0 };
    public static readonly FixPoint16Long MinValue = new FixPoint16Long { m_Value = long.MinValue };
    public static readonly FixPoint16Long MaxValue = new FixPoint16Long { m_Value = long.MaxValue };
    public static readonly FixPoint16Long Epsilon = new FixPoint16Long { m_Value = 1 };
    public static readonly FixPoint16Long MinusEpsilon = new FixPoint16Long { m_Value = -1 };
    public static readonly FixPoint16Long One = new FixPoint16Long(1);
    public static readonly FixPoint16Long MinusOne = new FixPoint16Long(-1);
    /// <summary>
    /// Static readonly fields initialize in textual order, so One must stay declared before Half,
    /// and Half before MinusHalf.
    /// </summary>
    public static readonly FixPoint16Long Half = new FixPoint16Long { m_Value = One.m_Value / 2 };

    public static readonly FixPoint16Long MinusHalf = -Half;

    /// <summary>
    /// Raw two's-complement value; the number it stands for is m_Value / 65536. Being public, it
    /// can be read or set directly with no range check.
    /// </summary>
    public long m_Value;

    public FixPoint16Long(FixPoint16Long other)
    {
      m_Value = other.m_Value;
    }

    public FixPoint16Long(int value)
    {
      // Any int still fits in a long after a 16-bit shift, so no range check is needed here.
      m_Value = (long)value << c_Shift;
    }

    public FixPoint16Long(long value)
    {
      // Rejects values whose shift would push bits into or past the sign bit.
      if (value < c_IntegerMin || value > c_IntegerMax)
      {
        throw new ArithmeticException($"Long to FixPoint argument out of range: {value}");
      }
      m_Value = value << c_Shift;
    }

    public FixPoint16Long(double value)
    {
      if (value < c_IntegerMin || value > c_IntegerMax)
      {
        throw new ArithmeticException($"Double to FixPoint argument out of range: {value}");
      }
      // Scales by 65536 and rounds half away from zero. For example, -0.5/65536 scales to -0.5,
      // and -0.5 - 0.5 truncates to raw -1.
      if (value < 0)
      {
        m_Value = (long)(value * c_Multiplier - 0.5);
      }
      else
      {
        m_Value = (long)(value * c_Multiplier + 0.5);
      }
    }

    /// <summary>
    /// Same rounding as the double constructor, but computed in float, whose 24-bit mantissa loses
    /// fraction bits once the magnitude passes 256.
    /// </summary>
    public FixPoint16Long(float value)
    {
      if (value < c_IntegerMin || value > c_IntegerMax)
      {
        throw new ArithmeticException($"Single to FixPoint argument out of range: {value}");
      }
      if (value < 0)
      {
        m_Value = (long)(value * c_MultiplierFloat - 0.5f);
      }
      else
      {
        m_Value = (long)(value * c_MultiplierFloat + 0.5f);
      }
    }

    /// <summary>
    /// The arithmetic shift floors toward negative infinity: raw -0x18000 (-1.5) gives -2.
    /// </summary>
    public long ToLongFloor()
    {
      return m_Value >> c_Shift;
    }

    public long ToLongCeil()
    {
      // Adding 0xFFFF before flooring bumps any nonzero fraction up: -1.5 gives (-0x18000 +
      // 0xFFFF) >> 16 = -1, and 1.25 gives 2.
      return (m_Value + c_FractionMask) >> c_Shift;
    }

    public long ToLongRound()
    {
      // Rounds half away from zero by rounding the magnitude and then restoring the sign: -1.5
      // gives -((0x18000 + 0x8000) >> 16) = -2.
      if (m_Value < 0)
      {
        return -((-m_Value + c_Half) >> c_Shift);
      }
      return (m_Value + c_Half) >> c_Shift;
    }

    /// <summary>
    /// Truncates toward zero by flooring the magnitude, so -1.5 gives -1. The explicit int and long
    /// casts go through this method.
    /// </summary>
    public long ToLong()
    {
      if (m_Value < 0)
      {
        return -((-m_Value) >> c_Shift);
      }
      return m_Value >> c_Shift;
    }

    public double ToDouble()
    {
      // Multiplying by 1/65536 scales exactly, but raw values beyond 2^53 lose low bits in the
      // double.
      return c_Divisor * m_Value;
    }

    public float ToFloat()
    {
      return c_DivisorFloat * m_Value;
    }

    public override string ToString()
    {
      // Prints the decimal value followed by the raw value as 16 hex digits, for example
      // 1.5[0x0000000000018000].
      return $"{ToDouble()}[0x{m_Value:x16}]";
    }

    public override int GetHashCode()
    {
      return m_Value.GetHashCode();
    }

    public int CompareTo(object obj)
    {
      // Any argument that is not a FixPoint16Long, including null, makes this return -1 rather
      // than throw.
      if (!(obj is FixPoint16Long))
      {
        return -1;
      }
      FixPoint16Long b = (FixPoint16Long)obj;
      return m_Value.CompareTo(b.m_Value);
    }

    public int CompareTo(FixPoint16Long other)
    {
      return m_Value.CompareTo(other.m_Value);
    }

    public override bool Equals(object obj)
    {
      if (!(obj is FixPoint16Long))
      {
        return false;
      }
      return ((FixPoint16Long)obj).m_Value == m_Value;
    }

    public bool Equals(FixPoint16Long other)
    {
      return other.m_Value == m_Value;
    }

    public bool IsZero()
    {
      return m_Value == 0;
    }

    public static bool operator ==(FixPoint16Long a, FixPoint16Long b)
    {
      return a.m_Value == b.m_Value;
    }

    public static bool operator !=(FixPoint16Long a, FixPoint16Long b)
    {
      return a.m_Value != b.m_Value;
    }

    public static bool operator <(FixPoint16Long a, FixPoint16Long b)
    {
      return a.m_Value < b.m_Value;
    }

    public static bool operator >(FixPoint16Long a, FixPoint16Long b)
    {
      return a.m_Value > b.m_Value;
    }

    public static bool operator <=(FixPoint16Long a, FixPoint16Long b)
    {
      return a.m_Value <= b.m_Value;
    }

    public static bool operator >=(FixPoint16Long a, FixPoint16Long b)
    {
      return a.m_Value >= b.m_Value;
    }

    /// <summary>
    /// Shifts the raw value, so &lt;&lt; 1 doubles the number and &gt;&gt; 1 halves it, flooring
    /// away the lowest raw bit.
    /// </summary>
    public static FixPoint16Long operator <<(FixPoint16Long a, int shift)
    {
      return new FixPoint16Long { m_Value = a.m_Value << shift };
    }

    public static FixPoint16Long operator >>(FixPoint16Long a, int shift)
    {
      return new FixPoint16Long { m_Value = a.m_Value >> shift };
    }

    public static FixPoint16Long operator +(FixPoint16Long a, FixPoint16Long b)
    {
      return new FixPoint16Long { m_Value = a.m_Value + b.m_Value };
    }

    public static FixPoint16Long operator -(FixPoint16Long a, FixPoint16Long b)
    {
      return new FixPoint16Long { m_Value = a.m_Value - b.m_Value };
    }

    /// <summary>
    /// Widens to Int128 so the raw product cannot overflow before rescaling. Because + binds
    /// tighter than &gt;&gt;, the half is added before the shift, rounding halves toward positive
    /// infinity: 1.5 * 2 gives (0x18000 * 0x20000 + 0x8000) &gt;&gt; 16 = 0x30000 = 3.
    /// </summary>
    public static FixPoint16Long operator *(FixPoint16Long a, FixPoint16Long b)
    {
      Int128 _a = a.m_Value;
      Int128 _b = b.m_Value;
      Int128 _product = _a * _b + c_Half >> c_Shift;
      if (_product < long.MinValue || _product > long.MaxValue)
      {
        throw new ArithmeticException($"Multiplication result out of range: {_product}");
      }
      return new FixPoint16Long { m_Value = (long)_product };
    }

    public static FixPoint16Long operator /(FixPoint16Long a, FixPoint16Long b)
    {
      if (b.m_Value == 0)
      {
        throw new ArithmeticException("Divison by zero");
      }
      // Pre-shifting the dividend by 16 in Int128 lets the quotient keep its fraction. Adding or
      // subtracting half the divisor makes the truncating division round to nearest, with halves
      // going away from zero: 1 / 3 gives (0x100000000 + 0x18000) / 0x30000 = 0x5555.
      Int128 _quotient;
      // Masking with long.MinValue isolates the sign bit, and equal bits mean the quotient is
      // non-negative.
      if ((a.m_Value & long.MinValue) == (b.m_Value & long.MinValue))
      {
        _quotient = (((Int128)a.m_Value << c_Shift) + (b.m_Value / 2)) / b.m_Value;
      }
      else
      {
        _quotient = (((Int128)a.m_Value << c_Shift) - (b.m_Value / 2)) / b.m_Value;
      }
      if (_quotient < long.MinValue || _quotient > long.MaxValue)
      {
        throw new ArithmeticException($"Division result out of range: {_quotient}");
      }
      return new FixPoint16Long { m_Value = (long)_quotient };
    }

    public static FixPoint16Long operator -(FixPoint16Long a)
    {
      return new FixPoint16Long { m_Value = -a.m_Value };
    }

    public static FixPoint16Long operator *(FixPoint16Long a, int value)
    {
      // Scaling by an unscaled integer needs no rescale or rounding, so the raw value is
      // multiplied directly.
      return new FixPoint16Long { m_Value = a.m_Value * value };
    }

    public static FixPoint16Long  operator /(FixPoint16Long a, int value)
    {
      if (value == 0)
      {
        throw new ArithmeticException("Divison by zero");
      }
      // a >> 63 is 0 or -1, so masking with int.MinValue yields 0 or -2^31. That equals value &
      // int.MinValue exactly when the signs agree, choosing the same round-to-nearest bias as the
      // fixed-point divide.
      if (((a.m_Value >> (64 - 1)) & int.MinValue) == (value & int.MinValue))
      {
        return new FixPoint16Long { m_Value = (long)(((Int128)a.m_Value + (value / 2)) / value) };
      }
      else
      {
        return new FixPoint16Long { m_Value = (long)(((Int128)a.m_Value - (value / 2)) / value) };
      }
    }

    public static implicit operator FixPoint16Long(int value)
    {
      return new FixPoint16Long(value);
    }

    public static implicit operator FixPoint16Long(long value)
    {
      return new FixPoint16Long(value);
    }

    public static implicit operator FixPoint16Long(FixPoint16 value)
    {
      // Copies the raw value without rescaling.
      return new FixPoint16Long { m_Value = value.m_Value };
    }

    public static explicit operator FixPoint16Long(double value)
    {
      return new FixPoint16Long(value);
    }

    public static explicit operator FixPoint16Long(float value)
    {
      return new FixPoint16Long(value);
    }

    public static explicit operator int(FixPoint16Long value)
    {
      // Truncates toward zero through ToLong before narrowing to int.
      return (int)value.ToLong();
    }

    public static explicit operator long(FixPoint16Long value)
    {
      return value.ToLong();
    }

    public static explicit operator double(FixPoint16Long value)
    {
      return value.ToDouble();
    }

    public static explicit operator float(FixPoint16Long value)
    {
      return value.ToFloat();
    }

    public static FixPoint16Long Floor(FixPoint16Long value)
    {
      // The integer result is rebuilt through the range-checked long conversion, so Floor(-1.5) is
      // -2.0 as a fixed-point value.
      return value.ToLongFloor();
    }

    public static FixPoint16Long Ceil(FixPoint16Long value)
    {
      return value.ToLongCeil();
    }

    public static FixPoint16Long Round(FixPoint16Long value)
    {
      return value.ToLongRound();
    }

    public static int Sign(FixPoint16Long value)
    {
      return System.Math.Sign(value.m_Value);
    }

    public static FixPoint16Long Abs(FixPoint16Long value)
    {
      // System.Math.Abs on a long throws OverflowException for long.MinValue.
      return new FixPoint16Long { m_Value = System.Math.Abs(value.m_Value) };
    }

    public static FixPoint16Long Min(FixPoint16Long value1, FixPoint16Long value2)
    {
      return new FixPoint16Long { m_Value = System.Math.Min(value1.m_Value, value2.m_Value) };
    }

    public static FixPoint16Long Max(FixPoint16Long value1, FixPoint16Long value2)
    {
      return new FixPoint16Long { m_Value = System.Math.Max(value1.m_Value, value2.m_Value) };
    }

    /// <summary>
    /// Computes sqrt(a^2 + b^2) on raw values. Since the root of the raw squares equals the true
    /// length times 65536, the result is already in raw form.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static FixPoint16Long Length(FixPoint16Long a, FixPoint16Long b)
    {
      Int128 _a = (Int128)a.m_Value * a.m_Value;
      Int128 _b = (Int128)b.m_Value * b.m_Value;

      Int128 _length = _a + _b;
      // Each square is at most 2^126, so a negative sum means the Int128 addition wrapped.
      if (_length < 0)
      {
        throw new ArithmeticException($"Length squared out of range: {_length}");
      }

      // The root goes through double, so it keeps at most 53 significant bits, and the checked
      // cast throws OverflowException if it exceeds the long range.
      return new FixPoint16Long { m_Value = checked((long)System.Math.Sqrt((double)_length)) };
    }
  }
}
