using System;
using System.Runtime.CompilerServices;
namespace Algorithm
{
  public partial class ButwcfFilter : SutraIIRFilter
  {
    public const double DBWAIT = 2.56;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override int Design()
    {
      double[] array = null;
      double[] array2 = null;
      double[] array3 = null;
      double[] array4 = null;
      double num = 0.0;
      double num2 = 0.0;
      int num3 = 0;
      int num4 = 0;
      int num5 = 0;
      int num6 = 0;
      int num7 = 0;
      double num8 = 0.0;
      double[][] array5 = null;
      double[][] array6 = null;
      // The upper edge must stay at or below m_dfN / 2.56. With m_dfN = 1000 that limit is
      // 390.625.
      if (m_nBand == 1 && m_df2 > m_dfN / DBWAIT)
      {
        return -1;
      }
      if (m_nBand == 4 && m_df4 > m_dfN / DBWAIT)
      {
        return -1;
      }
      array = new double[20];
      array2 = new double[20];
      array3 = new double[10];
      array4 = new double[10];
      num5 = 3;
      Array.Clear(array2, 0, 10);
      Array.Clear(array, 0, 10);
      num8 = m_df1;
      // morderb may rewrite the edge frequencies by reference and returns the order through num4.
      num7 = morderb(ref m_df1, ref m_df2, ref m_df3, ref m_df4, m_dfN, m_dPassFlat, m_dStopAtten, ref num4, m_nBand);
      // For band-stop, the caller's lower edge is kept instead of the one morderb computed.
      if (m_nBand == 4)
      {
        m_df1 = num8;
      }
      if (m_nBand == 1 || m_nBand == 2)
      {
        if (num4 <= 2 || num4 > 10)
        {
          m_FilterUser.m_bStability = false;
          m_FilterUser.m_StrError = 31051;
          return -1;
        }
      }
      else if (num4 <= 2 || num4 >= 16)
      {
        m_FilterUser.m_bStability = false;
        m_FilterUser.m_StrError = 31051;
        return -1;
      }
      // Band filters double the analog order, so they report twice the section degree.
      m_nKsection = num4;
      if (m_nBand > 2)
      {
        m_nKsection *= 2;
      }
      if (m_nBand == 1 || m_nBand == 2)
      {
        if (num4 <= 2 || num4 >= 200)
        {
          return -2;
        }
      }
      else if (num4 <= 2 || num4 >= 100)
      {
        return -2;
      }
      if (num7 != 0)
      {
        return -3;
      }
      num = m_df1 / m_dfN;
      num2 = m_df2 / m_dfN;
      if (num4 > 1)
      {
        // This is the number of second-order sections, ceil(order/2). Order 5 gives 3 sections,
        // the last being first-order.
        num6 = (num4 % 2 == 0) ? (num4 / 2) : ((num4 + 1) / 2);
      }
      else
      {
        num6 = 1;
      }
      if (m_nBand == 3 || m_nBand == 4)
      {
        num5 = 5;
      }
      array5 = new double[num6][];
      array6 = new double[num6][];
      for (int i = 0; i < num6; i++)
      {
        array5[i] = new double[num5];
        array6[i] = new double[num5];
      }
      for (num3 = 1; num3 <= num6; num3++)
      {
        mbutwcf(num4, num3, num5, ref array3, ref array4);
        maftodf(ref array3, ref array4, num5, m_nBand, num, num2, ref array, ref array2);
        // mbiline writes a[1..] but never a[0], which it uses only as the divisor. Setting it to 1
        // here makes the stored denominator monic.
        array2[0] = 1.0;
        for (int j = 0; j < num5; j++)
        {
          array5[num3 - 1][j] = array2[j];
          array6[num3 - 1][j] = array[j];
        }
      }
      GetSysCoief(array5, array6, num6, num5);
      return m_nKsection;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override double GetMorderb(double a1, double b1, double p)
    {
      double num = (Math.Log10(a1) - Math.Log10(b1)) / Math.Log10(p);
      // Adding 0.9 before the caller truncates rounds the order up, except for fractions under
      // 0.1. For a1/b1 = 100 and p = 10, the result is 1 + 0.9 = 1.9.
      return num / 2.0 + 0.9;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected int mbutwcf(int l, int k, int ln, ref double[] d, ref double[] c)
    {
      double num = 4.0 * Math.Atan(1.0);
      int num2 = 0;
      if (l <= 0)
      {
        num2 = 1;
      }
      // k counts sections from 1 to ceil(l/2).
      if (k <= 0 || k > (l + 1) / 2)
      {
        num2 = 2;
      }
      if (num2 != 0)
      {
        return num2;
      }
      Array.Clear(d, 0, ln);
      Array.Clear(c, 0, ln);
      d[0] = 1.0;
      c[0] = 1.0;
      double num3 = (double)k - (double)(l + 1) / 2.0;
      // The middle section of an odd order is the real pole, first-order s + 1.
      if (num3 == 0.0)
      {
        c[1] = 1.0;
      }
      else
      {
        // This is the conjugate pole pair s² − 2cos((2k + l − 1)π/2l)s + 1. For l = 3, k = 1:
        // cos(4π/6) = −0.5, which gives s² + s + 1.
        c[1] = -2.0 * Math.Cos((double)(2 * k + l - 1) * num / (double)(2 * l));
        c[2] = 1.0;
      }
      return num2;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected int maftodf(ref double[] d, ref double[] c, int ln, int iband, double fln, double fhn, ref double[] b, ref double[] a)
    {
      double num = 4.0 * Math.Atan(1.0);
      double num2 = 0.0;
      double num3 = 0.0;
      double num4 = 0.0;
      double num5 = 0.0;
      double num6 = 0.0;
      double num7 = 0.0;
      double num8 = 0.0;
      double num9 = 0.0;
      double[,] array = new double[256, 20];
      int num10 = 0;
      int num11 = 0;
      int num12 = 0;
      int num13 = 0;
      int num14 = 0;
      int num15 = 0;
      int num16 = 0;
      int num17 = 0;
      if (iband < 1 || iband > 4)
      {
        num17 = 4;
      }
      if (fln <= 0.0 || fln > 0.5)
      {
        num17 = 5;
      }
      if (iband >= 3 && fln >= fhn)
      {
        num17 = 5;
      }
      if (iband >= 3 && fhn > 0.5)
      {
        num17 = 5;
      }
      if (num17 != 0)
      {
        return num17;
      }
      num10 = ln - 1;
      while (num10 >= 0 && c[num10] == 0.0 && d[num10] == 0.0)
      {
        num10--;
      }
      if (num10 < 0)
      {
        return 1;
      }
      num11 = num10;
      // This pre-warps the edge with tan(π·f) so the bilinear transform lands it at the requested
      // frequency. It needs f in (0, 0.5].
      num2 = Math.Tan(num * fln);
      num12 = num11;
      if (iband > 2)
      {
        // Low-pass to band-pass mapping, s → (s² + w1·w2)/(s·(w2 − w1)), doubles the degree. This
        // is why ln is 5 for bands 3 and 4.
        num12 = 2 * num11;
        num3 = Math.Tan(num * fhn);
        num4 = num3 - num2;
        num5 = num2 * num3;
      }
      if (num12 > ln)
      {
        return 3;
      }
      // For high-pass and band-stop, reversing the coefficients substitutes s → 1/s in the
      // low-pass prototype.
      if (iband == 2 || iband == 4)
      {
        for (num13 = 0; num13 <= num11 / 2; num13++)
        {
          num6 = d[num13];
          d[num13] = d[num11 - num13];
          d[num11 - num13] = num6;
          num6 = c[num13];
          c[num13] = c[num11 - num13];
          c[num11 - num13] = num6;
        }
      }
      switch (iband)
      {
        case 1:
        case 2:
          for (num13 = 0; num13 <= num11; num13++)
          {
            num9 = Math.Pow(num2, num13);
            d[num13] /= num9;
            c[num13] /= num9;
          }
          break;
        case 3:
        case 4:
          // The array is indexed from 1, so this clears rows 1..num12+1 before accumulating.
          for (num14 = 1; num14 <= num12 + 1; num14++)
          {
            SetElement(array, num14, 1, 0.0);
            SetElement(array, num14, 2, 0.0);
          }
          for (num13 = 0; num13 <= num11; num13++)
          {
            num7 = d[num13] * Math.Pow(num4, num11 - num13);
            num8 = c[num13] * Math.Pow(num4, num11 - num13);
            for (num15 = 0; num15 <= num13; num15++)
            {
              num16 = num11 + num13 - 2 * num15;
              // mspbfct(n, n) is n!, so this is the binomial coefficient C(num13, num15) from
              // expanding (s² + w1·w2)^num13. It is exact only while the factorials fit in an int,
              // which holds for the section degrees of 1 or 2 used here.
              num6 = mspbfct(num13, num13) / (mspbfct(num15, num15) * mspbfct(num13 - num15, num13 - num15));
              array[num16 + 1, 1] += num7 * Math.Pow(num5, num15) * num6;
              array[num16 + 1, 2] += num8 * Math.Pow(num5, num15) * num6;
            }
          }
          for (num14 = 0; num14 <= num12; num14++)
          {
            d[num14] = GetElement(array, num14 + 1, 1);
            c[num14] = array[num14 + 1, 2];
          }
          break;
      }
      num17 = mbiline(d, c, ln, ref b, a);
      return num17;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected int mbiline(double[] d, double[] c, int ln, ref double[] b, double[] a)
    {
      int num = 0;
      int num2 = 0;
      int num3 = 0;
      double num4 = 0.0;
      double num5 = 0.0;
      double num6 = 0.0;
      double[,] array = new double[256, 20];
      num = ln - 1;
      // Trailing coefficients within abs_error count as zero, which fixes the section degree.
      while (num >= 0 && Math.Abs(c[num]) <= abs_error && Math.Abs(d[num]) <= abs_error)
      {
        num--;
      }
      if (num < 0)
      {
        return 1;
      }
      num2 = num;
      for (num3 = 0; num3 <= num2; num3++)
      {
        // This is the bilinear table, s → (1 − z⁻¹)/(1 + z⁻¹). Row 0 is all ones, and column 0
        // holds C(num2, num).
        SetElement(array, 0, num3, 1.0);
      }
      num4 = 1.0;
      for (num = 1; num <= num2; num++)
      {
        // This is the running binomial. For num2 = 2 it gives 2, then 1.
        num4 = num4 * (num2 - num + 1) / num;
        SetElement(array, num, 0, num4);
      }
      for (num = 1; num <= num2; num++)
      {
        for (num3 = 1; num3 <= num2; num3++)
        {
          SetElement(array, num, num3, array[num, num3 - 1] - array[num - 1, num3] - GetElement(array, num - 1, num3 - 1));
        }
      }
      for (num = num2; num >= 0; num--)
      {
        b[num] = 0.0;
        num5 = 0.0;
        for (num3 = 0; num3 <= num2; num3++)
        {
          b[num] += GetElement(array, num, num3) * d[num3];
          num5 += array[num, num3] * c[num3];
        }
        num6 = num5;
        if (num != 0)
        {
          a[num] = num5;
        }
      }
      if (num6 == 0.0)
      {
        return 2;
      }
      // The divisor is the row-0 sum, so after this a[0] is taken to be 1. Returning 2 on a zero
      // sum avoids dividing by zero.
      b[0] /= num6;
      for (num = 1; num <= num2; num++)
      {
        b[num] /= num6;
        a[num] /= num6;
      }
      for (num = num2 + 1; num < ln; num++)
      {
        b[num] = 0.0;
        a[num] = 0.0;
      }
      return 0;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected int mspbfct(int i1, int i2)
    {
      int result = 0;
      if (i1 < 0 || i2 < 0 || i2 > i1)
      {
        return result;
      }
      result = 1;
      if (i2 == 0)
      {
        return result;
      }
      for (int num = i1; num >= i1 - i2 + 1; num--)
      {
        result *= num;
      }
      return result;
    }
    // 二维数组元素的读写
    private static double GetElement(double[,] array, int i, int j)
    {
      return array[i, j];
    }
    private static void SetElement(double[,] array, int i, int j, double value)
    {
      array[i, j] = value;
    }
  }
}
