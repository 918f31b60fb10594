/*
 * Range checks for any IComparable<T> value that compare it against both bounds with CompareTo.
 */
using System;

public static class ComparableExtensions {
 
        public static bool IsBetweenInclusive<T> (this T actual,T lower, T upper) where T : IComparable<T>  {
            return actual.CompareTo(lower) >= 0 && actual.CompareTo(upper) <= 0;
        }

        public static bool IsBetweenExclusive<T> (this T actual, T lower, T upper) where T : IComparable<T> {
            // Includes lower but not upper: with bounds 1 and 3, the value 1 passes and 3 fails.
            return actual.CompareTo(lower) >= 0 && actual.CompareTo(upper) < 0;
        }
}
