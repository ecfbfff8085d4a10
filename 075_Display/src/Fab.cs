/*
 * Converts an integer into a string of Unicode superscript digits, with a superscript minus in
 * front when negative, using a static digit-to-character table built once.
 */
namespace Display
{
    using System;
    using System.Collections.Generic;

 public   class Fab
    {
        private static Dictionary<int, string> fab;

        static Fab()
        {
            fab = new Dictionary<int, string>();
            fab.Add(0, "⁰");
            fab.Add(1, "¹");
            fab.Add(2, "²");
            fab.Add(3, "³");
            fab.Add(4, "⁴");
            fab.Add(5, "⁵");
            fab.Add(6, "⁶");
            fab.Add(7, "⁷");
            fab.Add(8, "⁸");
            fab.Add(9, "⁹");
            fab.Add(-1, "⁻");
        }

      public  static string GetFab(int nValue)
        {
            bool bNegative;
            int nRest;
            int nDigit;
            string str = "";
            if (nValue < 0)
            {
                bNegative = true;
            }
            else
            {
                bNegative = false;
            }
          // Digits are taken from the least significant end and prepended, so -25 yields 5 and
          // then 2, giving ²⁵ and then ⁻²⁵; 0 skips the loop and returns an empty string, and
          // int.MinValue makes Math.Abs throw OverflowException.
          nRest = Math.Abs(nValue);
          while (nRest != 0)
            {
                nDigit = nRest % 10;
                nRest /= 10;
                str = fab[nDigit] + str;
            }
            return (bNegative ? (fab[-1] + str) : str);
        }
    }
}
