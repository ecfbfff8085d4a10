/*
 * Designs a digital Butterworth IIR filter as a cascade of low-order sections. Design checks the
 * edge frequencies, gets the order from morderb (which may rewrite the m_df edge fields by
 * reference) and splits it into sections. For each section, mbutwcf builds an analog prototype,
 * maftodf maps it to the chosen band, and maftodf then calls mbiline for the bilinear transform.
 * The collected per-section coefficients go to GetSysCoief, and m_nKsection is returned.
 * Coefficient arrays hold ascending powers: index n is the coefficient of s^n, and after mbiline
 * it is the coefficient of z^-n.
 */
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
      double[] dB = null;
      double[] dA = null;
      double[] dProtoD = null;
      double[] dProtoC = null;
      double dLowNorm = 0.0;
      double dHighNorm = 0.0;
      int nSection = 0;
      int nOrder = 0;
      int nCoefCount = 0;
      int nSectionCount = 0;
      int nMorderbResult = 0;
      double dSavedDf1 = 0.0;
      double[][] dAn = null;
      double[][] dBn = null;
      // Band 1 is rejected when m_df2 is above m_dfN / DBWAIT, and band 4 when m_df4 is. For
      // example, m_dfN = 1000 gives a limit of 390.625.
      if (m_nBand == 1 && m_df2 > m_dfN / DBWAIT)
      {
        return -1;
      }
      if (m_nBand == 4 && m_df4 > m_dfN / DBWAIT)
      {
        return -1;
      }
      dB = new double[20];
      dA = new double[20];
      dProtoD = new double[10];
      dProtoC = new double[10];
      nCoefCount = 3;
      Array.Clear(dA, 0, 10);
      Array.Clear(dB, 0, 10);
      dSavedDf1 = m_df1;
      // morderb may rewrite the edge frequencies by reference and returns the order through nOrder.
      nMorderbResult = morderb(ref m_df1, ref m_df2, ref m_df3, ref m_df4, m_dfN, m_dPassFlat, m_dStopAtten, ref nOrder, m_nBand);
      // For band-stop, the caller's lower edge is kept, as morderb also leaves it.
      if (m_nBand == 4)
      {
        m_df1 = dSavedDf1;
      }
      // An order outside 3..10 (bands 1 and 2) or 3..15 (bands 3 and 4) marks the design unstable
      // with error code 31051.
      if (m_nBand == 1 || m_nBand == 2)
      {
        if (nOrder <= 2 || nOrder > 10)
        {
          m_FilterUser.m_bStability = false;
          m_FilterUser.m_StrError = 31051;
          return -1;
        }
      }
      else if (nOrder <= 2 || nOrder >= 16)
      {
        m_FilterUser.m_bStability = false;
        m_FilterUser.m_StrError = 31051;
        return -1;
      }
      // Bands 3 and 4 double the polynomial degree, so the reported order doubles too. For
      // example, order 5 with band 3 gives 10.
      m_nKsection = nOrder;
      if (m_nBand > 2)
      {
        m_nKsection *= 2;
      }
      if (m_nBand == 1 || m_nBand == 2)
      {
        if (nOrder <= 2 || nOrder >= 200)
        {
          return -2;
        }
      }
      else if (nOrder <= 2 || nOrder >= 100)
      {
        return -2;
      }
      if (nMorderbResult != 0)
      {
        return -3;
      }
      // maftodf needs the lower value in (0, 0.5]. For bands 3 and 4 it also needs lower < upper ≤
      // 0.5, or it returns code 5.
      dLowNorm = m_df1 / m_dfN;
      dHighNorm = m_df2 / m_dfN;
      if (nOrder > 1)
      {
        // This is ceil(nOrder / 2). For example, order 5 gives 3 sections: two quadratic and one
        // first-order.
        nSectionCount = (nOrder % 2 == 0) ? (nOrder / 2) : ((nOrder + 1) / 2);
      }
      else
      {
        nSectionCount = 1;
      }
      // Under the band mapping a quadratic becomes a quartic, so bands 3 and 4 need five
      // coefficients per section.
      if (m_nBand == 3 || m_nBand == 4)
      {
        nCoefCount = 5;
      }
      dAn = new double[nSectionCount][];
      dBn = new double[nSectionCount][];
      for (int i = 0; i < nSectionCount; i++)
      {
        dAn[i] = new double[nCoefCount];
        dBn[i] = new double[nCoefCount];
      }
      for (nSection = 1; nSection <= nSectionCount; nSection++)
      {
        mbutwcf(nOrder, nSection, nCoefCount, ref dProtoD, ref dProtoC);
        maftodf(ref dProtoD, ref dProtoC, nCoefCount, m_nBand, dLowNorm, dHighNorm, ref dB, ref dA);
        // mbiline divides by the denominator's constant row but never writes a[0], so the
        // normalized leading coefficient is set here.
        dA[0] = 1.0;
        for (int j = 0; j < nCoefCount; j++)
        {
          dAn[nSection - 1][j] = dA[j];
          dBn[nSection - 1][j] = dB[j];
        }
      }
      GetSysCoief(dAn, dBn, nSectionCount, nCoefCount);
      return m_nKsection;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override double GetMorderb(double a1, double b1, double p)
    {
      // This is log base p of a1 / b1, halved, plus 0.9. For example, a1 = 100, b1 = 1, p = 10
      // gives 1.9.
      double dLogRatio = (Math.Log10(a1) - Math.Log10(b1)) / Math.Log10(p);
      return dLogRatio / 2.0 + 0.9;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected int mbutwcf(int l, int k, int ln, ref double[] d, ref double[] c)
    {
      // Builds the k-th factor of the normalized order-l Butterworth denominator in c and leaves
      // the numerator d as 1. It returns 1 when l ≤ 0 and 2 when k is out of range; the later
      // check wins.
      double dPi = 4.0 * Math.Atan(1.0);
      int nResult = 0;
      if (l <= 0)
      {
        nResult = 1;
      }
      if (k <= 0 || k > (l + 1) / 2)
      {
        nResult = 2;
      }
      if (nResult != 0)
      {
        return nResult;
      }
      // The arrays are reused across sections, so clearing up to ln keeps a stale c[2] out of a
      // first-order section.
      Array.Clear(d, 0, ln);
      Array.Clear(c, 0, ln);
      d[0] = 1.0;
      c[0] = 1.0;
      double dFromMiddle = k - (l + 1) / 2.0;
      // Only an odd l reaches zero here, at the middle k. That gives the real pole factor 1 + s.
      // For even l, (l + 1) / 2.0 ends in .5.
      if (dFromMiddle == 0.0)
      {
        c[1] = 1.0;
      }
      else
      {
        // For l = 4, k = 1 the angle is 5π/8 and c[1] ≈ 0.7654, which gives s² + 0.7654s + 1.
        c[1] = -2.0 * Math.Cos((2 * k + l - 1) * dPi / (2 * l));
        c[2] = 1.0;
      }
      return nResult;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected int maftodf(ref double[] d, ref double[] c, int ln, int iband, double fln, double fhn, ref double[] b, ref double[] a)
    {
      // Maps the prototype ratio d/c to band iband at edges fln and fhn, then hands it to mbiline.
      // It returns 4 for a bad band, 5 for bad edges, 1 for all-zero input and 3 when the expanded
      // degree does not fit. Otherwise it returns mbiline's code.
      double dPi = 4.0 * Math.Atan(1.0);
      double dW1 = 0.0;
      double dW2 = 0.0;
      double dBandwidth = 0.0;
      double dW1W2 = 0.0;
      double dTemp = 0.0;
      double dDTerm = 0.0;
      double dCTerm = 0.0;
      double dScale = 0.0;
      double[,] dExpand = new double[256, 20];
      int nTop = 0;
      int nDegree = 0;
      int nNewDegree = 0;
      int nCoef = 0;
      int nRow = 0;
      int nTerm = 0;
      int nPower = 0;
      int nResult = 0;
      if (iband < 1 || iband > 4)
      {
        nResult = 4;
      }
      if (fln <= 0.0 || fln > 0.5)
      {
        nResult = 5;
      }
      if (iband >= 3 && fln >= fhn)
      {
        nResult = 5;
      }
      if (iband >= 3 && fhn > 0.5)
      {
        nResult = 5;
      }
      if (nResult != 0)
      {
        return nResult;
      }
      nTop = ln - 1;
      // Trailing coefficients that are zero in both polynomials are dropped to find the true
      // degree.
      while (nTop >= 0 && c[nTop] == 0.0 && d[nTop] == 0.0)
      {
        nTop--;
      }
      if (nTop < 0)
      {
        return 1;
      }
      nDegree = nTop;
      // Pre-warping with tan(π·f) turns a normalized edge into the analog frequency the bilinear
      // transform will map back. For example, f = 0.25 gives 1.
      dW1 = Math.Tan(dPi * fln);
      nNewDegree = nDegree;
      if (iband > 2)
      {
        nNewDegree = 2 * nDegree;
        dW2 = Math.Tan(dPi * fhn);
        dBandwidth = dW2 - dW1;
        dW1W2 = dW1 * dW2;
      }
      if (nNewDegree > ln)
      {
        return 3;
      }
      // Swapping coefficient order substitutes s → 1/s after multiplying through by s^degree.
      if (iband == 2 || iband == 4)
      {
        for (nCoef = 0; nCoef <= nDegree / 2; nCoef++)
        {
          dTemp = d[nCoef];
          d[nCoef] = d[nDegree - nCoef];
          d[nDegree - nCoef] = dTemp;
          dTemp = c[nCoef];
          c[nCoef] = c[nDegree - nCoef];
          c[nDegree - nCoef] = dTemp;
        }
      }
      switch (iband)
      {
        case 1:
        case 2:
          for (nCoef = 0; nCoef <= nDegree; nCoef++)
          {
            // The substitution s → s/w1 divides the coefficient of s^n by w1^n.
            dScale = Math.Pow(dW1, nCoef);
            d[nCoef] /= dScale;
            c[nCoef] /= dScale;
          }
          break;
        case 3:
        case 4:
          // The array is indexed from 1, so this clears rows 1..nNewDegree+1 before accumulating.
          for (nRow = 1; nRow <= nNewDegree + 1; nRow++)
          {
            SetElement(dExpand, nRow, 1, 0.0);
            SetElement(dExpand, nRow, 2, 0.0);
          }
          // This substitutes s → (s² + w1·w2)/(B·s) and multiplies through by (B·s)^nDegree.
          // Coefficient n then contributes B^(nDegree−n)·s^(nDegree−n)·(s² + w1·w2)^n.
          for (nCoef = 0; nCoef <= nDegree; nCoef++)
          {
            dDTerm = d[nCoef] * Math.Pow(dBandwidth, nDegree - nCoef);
            dCTerm = c[nCoef] * Math.Pow(dBandwidth, nDegree - nCoef);
            for (nTerm = 0; nTerm <= nCoef; nTerm++)
            {
              // This is the s exponent of each expanded term. For example, nDegree = 2, nCoef = 1,
              // nTerm = 0 lands on s³.
              nPower = nDegree + nCoef - 2 * nTerm;
              // mspbfct(n, n) is n!, so this is the binomial coefficient C(nCoef, nTerm) from
              // expanding (s² + w1·w2)^nCoef. It is exact only while the factorials fit in an int,
              // which holds for the section degrees of 1 or 2 used here.
              dTemp = mspbfct(nCoef, nCoef) / (mspbfct(nTerm, nTerm) * mspbfct(nCoef - nTerm, nCoef - nTerm));
              dExpand[nPower + 1, 1] += dDTerm * Math.Pow(dW1W2, nTerm) * dTemp;
              dExpand[nPower + 1, 2] += dCTerm * Math.Pow(dW1W2, nTerm) * dTemp;
            }
          }
          for (nRow = 0; nRow <= nNewDegree; nRow++)
          {
            d[nRow] = GetElement(dExpand, nRow + 1, 1);
            c[nRow] = dExpand[nRow + 1, 2];
          }
          break;
      }
      nResult = mbiline(d, c, ln, ref b, a);
      return nResult;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected int mbiline(double[] d, double[] c, int ln, ref double[] b, double[] a)
    {
      // Applies the bilinear transform to d/c and writes the normalized numerator to b and the
      // denominator to a[1..]. It returns 1 when every coefficient is within abs_error and 2 when
      // the constant denominator row is zero.
      int nIndex = 0;
      int nDegree = 0;
      int nCol = 0;
      double dBinomial = 0.0;
      double dRowSum = 0.0;
      double dDivisor = 0.0;
      double[,] dTable = new double[256, 20];
      nIndex = ln - 1;
      while (nIndex >= 0 && Math.Abs(c[nIndex]) <= abs_error && Math.Abs(d[nIndex]) <= abs_error)
      {
        nIndex--;
      }
      if (nIndex < 0)
      {
        return 1;
      }
      nDegree = nIndex;
      for (nCol = 0; nCol <= nDegree; nCol++)
      {
        // This is the bilinear table, s → (1 − z⁻¹)/(1 + z⁻¹). Row 0 is all ones, and column 0
        // holds C(nDegree, nIndex).
        SetElement(dTable, 0, nCol, 1.0);
      }
      dBinomial = 1.0;
      for (nIndex = 1; nIndex <= nDegree; nIndex++)
      {
        // This is the running binomial. For nDegree = 2 it gives 2, then 1.
        dBinomial = dBinomial * (nDegree - nIndex + 1) / nIndex;
        SetElement(dTable, nIndex, 0, dBinomial);
      }
      // Entry [i, j] is the z^-i coefficient of (1 − z⁻¹)^j·(1 + z⁻¹)^(nDegree−j). For nDegree =
      // 1, row 1 becomes [1, −1].
      for (nIndex = 1; nIndex <= nDegree; nIndex++)
      {
        for (nCol = 1; nCol <= nDegree; nCol++)
        {
          SetElement(dTable, nIndex, nCol, dTable[nIndex, nCol - 1] - dTable[nIndex - 1, nCol] - GetElement(dTable, nIndex - 1, nCol - 1));
        }
      }
      // The loop counts down, so it ends on row 0 and dDivisor is left holding the constant term
      // of the denominator.
      for (nIndex = nDegree; nIndex >= 0; nIndex--)
      {
        b[nIndex] = 0.0;
        dRowSum = 0.0;
        for (nCol = 0; nCol <= nDegree; nCol++)
        {
          b[nIndex] += GetElement(dTable, nIndex, nCol) * d[nCol];
          dRowSum += dTable[nIndex, nCol] * c[nCol];
        }
        dDivisor = dRowSum;
        if (nIndex != 0)
        {
          a[nIndex] = dRowSum;
        }
      }
      if (dDivisor == 0.0)
      {
        return 2;
      }
      // For example, a first-order section with c = [1, 1] and d = [1, 0] gives rows b = [1, 1]
      // and a1 = 0 with divisor 2. The result is b = [0.5, 0.5], a1 = 0.
      b[0] /= dDivisor;
      for (nIndex = 1; nIndex <= nDegree; nIndex++)
      {
        b[nIndex] /= dDivisor;
        a[nIndex] /= dDivisor;
      }
      // Slots above the degree are zeroed, so a lower-degree section leaves no stale coefficients.
      for (nIndex = nDegree + 1; nIndex < ln; nIndex++)
      {
        b[nIndex] = 0.0;
        a[nIndex] = 0.0;
      }
      return 0;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected int mspbfct(int i1, int i2)
    {
      // This is the falling product i1·(i1−1)…(i1−i2+1). For example, (5, 2) gives 20 and (n, n)
      // gives n!. Negative input or i2 > i1 returns 0.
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
      for (int nFactor = i1; nFactor >= i1 - i2 + 1; nFactor--)
      {
        result *= nFactor;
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
