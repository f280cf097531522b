/*
 * Extension methods that reduce sequences of FixPoint16 values. Average works on the raw m_Value
 * integers and builds a FixPoint16 from their quotient, while Sum uses FixPoint16's own +
 * operator. Both enumerate the source once and return FixPoint16.Zero for an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SideScrollerGame.Sim.Math
{
    public static class FixPoint16Ext
    {
        public static FixPoint16 Average(this IEnumerable<FixPoint16> source)
        {
            // The identity selector sends this overload through the single-pass averaging below.
            return source.Average(f => f);
        }
        
        public static FixPoint16 Average<TSource>(this IEnumerable<TSource> source, Func<TSource, FixPoint16> selector)
        {
            using (IEnumerator<TSource> enumerator = source.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    // Raw values are summed in a long, so the total can go past int range before
                    // dividing. Checked makes an overflow of the long throw instead of wrapping.
                    long sum = selector(enumerator.Current).m_Value;
                    int count = 1;
                    while (enumerator.MoveNext())
                    {
                        checked
                        {
                            sum += selector(enumerator.Current).m_Value;
                        }
                        count++;
                    }
                    
                    // Integer division truncates toward zero. Raw values 3 and 4 give 7/2 = 3, and
                    // -3 and -4 give -3.
                    return new FixPoint16() { m_Value = (int)(sum / count) };
                }
                
                return FixPoint16.Zero;
            }
        }

        public static FixPoint16 Sum(this IEnumerable<FixPoint16> source)
        {
            using (IEnumerator<FixPoint16> enumerator = source.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    // Seeding with the first element means any overflow is handled by FixPoint16's
                    // + operator.
                    FixPoint16 sum = enumerator.Current;
                    while (enumerator.MoveNext())
                    {
                        sum += enumerator.Current;
                    }
                    return sum;
                }

                return FixPoint16.Zero;
            }
        }
    }
}
