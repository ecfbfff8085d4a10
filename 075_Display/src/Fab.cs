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

      /// <summary>
      /// Turns an integer into superscript digits with a leading superscript minus for negatives,
      /// e.g. -12 gives "⁻¹²". Zero gives an empty string because the loop never runs, and
      /// int.MinValue makes Math.Abs throw OverflowException.
      /// </summary>
      public  static string GetFab(int num)
        {
            bool flag;
            int num2;
            int num3;
            string str = "";
            if (num < 0)
            {
                flag = true;
            }
            else
            {
                flag = false;
            }
          num2 = Math.Abs(num);
          while (num2 != 0)
            {
                // Takes digits from the least significant end and prepends each one, so they end
                // up in reading order.
                num3 = num2 % 10;
                num2 /= 10;
                str = fab[num3] + str;
            }
            return (flag ? (fab[-1] + str) : str);
        }
    }
}
