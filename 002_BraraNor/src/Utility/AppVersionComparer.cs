using System;
using System.Collections.Generic;

namespace BraraNor.Utility
{
    /// <summary>
    /// Orders dotted version numbers part by part as numbers: "1.10" is after "1.9", and a missing
    /// part counts as 0, so "2.1" equals "2.1.0".
    /// </summary>
    public class AppVersionComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            var left = (x ?? string.Empty).Split('.');
            var right = (y ?? string.Empty).Split('.');
            for (int i = 0; i < Math.Max(left.Length, right.Length); i++)
            {
                int.TryParse(i < left.Length ? left[i] : "0", out int a);
                int.TryParse(i < right.Length ? right[i] : "0", out int b);
                if (a != b)
                {
                    return a.CompareTo(b);
                }
            }
            return 0;
        }
    }
}
