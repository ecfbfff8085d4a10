  /*
   * Static float statistics over a params array, plus a floating-point remainder. Max, Min and Avg
   * return NaN for a null or empty array, and Avg divides Sum by the element count.
   */
  using System;
  using System.Linq;

  namespace DORVAREN.Demarcate
  {
    /// <summary>
    /// 数学函数
    /// </summary>
    class FormulaMath
    {
      #region Max
      /// <summary>
      /// 求最大值
      /// </summary>
      /// <param name="values"></param>
      /// <returns></returns>
      public static float Max(params float[] values)
      {
        if (values == null || values.Length < 1)
        {
          return float.NaN;
        }
        // Math.Max and Math.Min return NaN if either operand is NaN, so one NaN element makes the
        // result NaN.
        switch (values.Length)
        {
          case 1:
            return values[0];
          case 2:
            return Math.Max(values[0], values[1]);
          default:
            {
              float maxValue = Math.Max(values[0], values[1]);
              // Starts at index 2 because the first two are already compared; for {3, 7, 5},
              // Max(3, 7) = 7, then Max(7, 5) = 7.
              for (int i = 2; i < values.Length; i++)
              {
                maxValue = Math.Max(maxValue, values[i]);
              }
              return maxValue;
            }
        }
      }
      #endregion Max

      #region Min
      /// <summary>
      /// 最小值
      /// </summary>
      /// <param name="values"></param>
      /// <returns></returns>
      public static float Min(params float[] values)
      {
        if (values == null || values.Length < 1)
        {
          return float.NaN;
        }
        switch (values.Length)
        {
          case 1:
            return values[0];
          case 2:
            return Math.Min(values[0], values[1]);
          default:
            {
              float minValue = Math.Min(values[0], values[1]);
              for (int i = 2; i < values.Length; i++)
              {
                minValue = Math.Min(minValue, values[i]);
              }
              return minValue;
            }
        }
      }
      #endregion Min

      #region Sum
      /// <summary>
      /// 和
      /// </summary>
      /// <param name="values"></param>
      /// <returns></returns>
      public static float Sum(params float[] values)
      {
        // An empty array sums to 0; Avg checks for null and empty before calling this.
        return values.Sum();
      }
      #endregion Sum

      #region Avg
      /// <summary>
      /// 平均值
      /// </summary>
      /// <param name="values"></param>
      /// <returns></returns>
      public static float Avg(params float[] values)
      {
        if (values == null || values.Length < 1)
        {
          return float.NaN;
        }
        // For example Avg(2, 4, 9) = 15 / 3 = 5.
        return Sum(values) / values.Length;
      }
      #endregion Avg

      #region Mode
      /// <summary>
      /// 求余(浮点数)
      /// </summary>
      /// <param name="x"></param>
      /// <param name="y"></param>
      /// <returns></returns>
      public static double Mode(double x, double y)
      {
        // The result takes the sign of x: Mode(7.5, 2) = 1.5 and Mode(-7.5, 2) = -1.5; y = 0 gives
        // NaN.
        return x % y;
      }
      #endregion Mode
    }
  }
