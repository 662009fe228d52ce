/*
 * Small generic helpers: a range test using the default comparer, and a uniform random pick among
 * two or three values.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class MathUtil {
    /// <summary>
    /// Inclusive by default; for example, 5.InRange(1, 5) is true, but false when inclusive is
    /// false.
    /// </summary>
    public static bool InRange<T>(this T num, T start, T end, bool inclusive = true)
    {
        if (inclusive)
            return Comparer<T>.Default.Compare(start, num) <= 0 && Comparer<T>.Default.Compare(num, end) <= 0;
        else
            return Comparer<T>.Default.Compare(start, num) < 0 && Comparer<T>.Default.Compare(num, end) < 0;
    }
    public static T RandomGet<T>(T a, T b)
    {
        float f = UnityEngine.Random.Range(0f, 2f);
        if(f < 1)
        {
            return a;
        }
        return b;
    }
    public static T RandomGet<T>(T a, T b, T c)
    {
        // Each unit of the 0 to 3 range selects one value; an upper-bound draw of exactly 3 falls
        // to c.
        float f = UnityEngine.Random.Range(0f, 3f);
        if(f < 1)
        {
            return a;
        }
        else if(f < 2){
            return b;
        }
        return c;
    }
}
