/*
 * Represents a density (histogram) signal whose bins span the range StatLow to StatUp, and
 * generates X values for those bins on demand. SetBins changes the bin count, which sets both the
 * screen size and the block length (bins + 2) used when X data is computed. ReadBlockDataFromFile
 * reads Y values and then calls CalXData, which wraps and clamps the request before GetXData fills
 * evenly spaced bin edges.
 */
namespace Algorithm
{
  using System;
  using System.Runtime.CompilerServices;
  public class DensitySignal : Signal
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DensitySignal()
    {
      {
        m_SignalAttri = new DensityAttri();
        m_Header = new DensityHeader();
        m_SignalAttri.m_SignalType = AlgSignalType.SIGNAL_DENSITY;
        // The header's signal type is copied from the attributes, so both report the same type.
        m_Header.m_SignalType = m_SignalAttri.m_SignalType;
        m_SignalAttri.m_IsInside = false;
        m_SignalAttri.m_IsStoreData = true;
        m_DataBuffer = new DataBuffer(1);
      }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DensityAttri GetDensityAttri()
    {
      return (DensityAttri)m_SignalAttri;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DensityHeader GetDensityHeader()
    {
      return (DensityHeader)m_Header;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetBins(int nBins)
    {
      GetDensityAttri().m_DensityAlgParam.m_nBins = nBins;
      // Called after the change because the bin count sets the block length used by CalXData and
      // the value returned by GetMaxScreenSize.
      FireBlockSizeChanged();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string GetXUnit()
    {
      return "";
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override int GetMaxScreenSize()
    {
      return GetDensityAttri().m_DensityAlgParam.m_nBins;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
    {
      if (m_SignalAttri.m_IsRealTime)
      {
        // Real-time signals return the base result directly, so they skip the density X
        // computation below.
        return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
      }
      else
      {
        nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1, 0);
      }
      CalXData(iStart, nCount, ref lstXData);
      return nCount;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override long CalXData(long iStart, long nCount, ref float[] lstXData)
    {
      DensityAttri attri = GetDensityAttri();
      int nBins = attri.m_DensityAlgParam.m_nBins;
      int nSize = nBins + 2;
      // Wraps the start into one block of nBins + 2 entries and clamps the count to that block's
      // end. For example, with nBins = 10 (block size 12), iStart = 15 becomes 3 and nCount = 20
      // is cut to 9.
      iStart %= nSize;
      if (iStart + nCount > nSize)
      {
        nCount = nSize - iStart;
      }
      float fltMin = attri.m_DensityAlgParam.m_fltStatLow;
      float fltMax = attri.m_DensityAlgParam.m_fltStatUp;
      if (nCount >= nSize)
      {
        if (lstXData == null || lstXData.Length < nCount)
        {
          lstXData = new float[nCount];
        }
        return GetXData(fltMin, fltMax, nBins, iStart, nCount, lstXData);
      }
      // A partial range asks for one extra X value, so the buffer must hold nCount + 1; in the
      // example above, 10 edges are filled.
      if (lstXData == null || lstXData.Length < nCount + 1)
      {
        lstXData = new float[nCount + 1];
      }
      return GetXData(fltMin, fltMax, nBins, iStart, nCount + 1, lstXData);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public long GetXData(float fltMin, float fltMax, int nBins, long iStart, long nCount, float[] pXData)
    {
      // Returns 0 and leaves pXData untouched when there are no bins or the range is effectively
      // empty.
      if (nBins <= 0)
      {
        return 0;
      }
      if (Math.Abs(fltMin - fltMax) < 1e-10)
      {
        return 0;
      }
      if (fltMax < fltMin)
      {
        // Exchange
        float fltTemp = fltMin;
        fltMin = fltMax;
        fltMax = fltTemp;
      }
      double tick = (fltMax - fltMin) / nBins;
      long i = 0;
      for (i = 0; i < nCount; ++i)
      {
        pXData[i] = (float)(fltMin + (i + iStart) * tick);
      }
      // The edge at index nBins is set to exactly fltMax to avoid rounding error. For example,
      // with min 0, max 10 and 4 bins, tick is 2.5 and index 4 becomes exactly 10.
      if (iStart <= nBins && (nBins - iStart) < nCount)
      {
        pXData[nBins - iStart] = fltMax;
      }
      return nCount;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool GetParamValue(string strParamName, object param, out object Value)
    {
      Value = null;
      bool bFind = false;
      switch (strParamName)
      {
        case "Bins":
          Value = GetDensityAttri().m_DensityAlgParam.m_nBins;
          bFind = true;
          break;
        case "StatLow":
          Value = GetDensityAttri().m_DensityAlgParam.m_fltStatLow;
          bFind = true;
          break;
        case "StatUp":
          Value = GetDensityAttri().m_DensityAlgParam.m_fltStatUp;
          bFind = true;
          break;
        default:
          bFind = false;
          break;
      }
      // Unknown names return false with Value null; known ones return the boxed field.
      return bFind;
    }
  }
}
