/*
 * Finds local maxima in an amplitude array and keeps the Num largest, where Num is
 * APeakPos.Length. GetPeakListPos scans the samples once, collecting peak positions and values
 * into parallel buffers. SortData keeps those buffers in descending order by value. The positions
 * are then written back into APeakPos, and any slot left unfilled gets Int32.MaxValue. For
 * example, with data [1,3,2,5,4] and Num=2, the peaks are at index 1 (value 3) and index 3 (value
 * 5), so APeakPos becomes [3,1].
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Algorithm
{
	public partial class FFTAlgorithm : DHAlgorithm
	{
    /// <summary>
    /// \\获取峰值点及其坐标
    /// \param[in]  nDataCount 数据长度
    /// \param[in]  aYData 被求峰值数据源 幅度
    /// \param[in,out] APeakPos 输出峰值点位置 同时IN为输出的个数
    /// \return 返回峰值数组的长度
    /// \remarks 输入的是幅度值。 aYData
    /// 若为Int.MaxValue则表示，达到Max长度 APeakPos长度 也无法找到足够的峰值
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual int GetPeakListPos(
      int nDataCount,
        float[] aYData,
        ref int[] APeakPos
        )
    {
      int Num = APeakPos.Length;
      double y0 = 0, y1 = 0;
      bool bSort = true;
      int nFound = 0;
      double[] pfltData = null;
      long[] pPos = null;
      pPos = new long[Num];
      pfltData = new double[Num];
      int i;

      for (i = 0; i < Num; i++)
      {
        // Int64.MaxValue marks a slot that holds no peak yet, so the copy-out step can tell empty
        // slots apart.
        pPos[i] = Int64.MaxValue;
      }

      y0 = aYData[0];
      for (int j = 1; j < nDataCount; j++)
      {
        double fltPrev = aYData[j - 1];
        y1 = aYData[j];
        // Sample j-1 is a peak when the signal falls right after a rise. bSort starts true, so a
        // fall at the very start counts index 0.
        if (y0 > y1 && bSort)
        {
          if (nFound != Num)
          {
            pPos[nFound] = j - 1;
            pfltData[nFound] = aYData[j - 1];
            nFound++;
            if (nFound == Num)
            {
              SortData(nFound, ref pPos, ref pfltData);
            }
          }
          else if (pfltData[nFound - 1] < fltPrev)
          {
            // Once the buffer is full it is sorted descending, so its last slot holds the smallest
            // kept peak. A larger new peak replaces it, then the buffer is re-sorted.
            pPos[nFound - 1] = j - 1;
            pfltData[nFound - 1] = fltPrev;
            SortData(nFound, ref pPos, ref pfltData);
          }
        }

        // Equal neighbours leave bSort unchanged, so on a plateau the last point before the fall
        // is the one reported.
        if (y0 > y1)
        {
          bSort = false;
        }

        if (y0 < y1)
        {
          bSort = true;
        }

        y0 = y1;
      }

      if (nFound < Num)
      {
        SortData(nFound, ref pPos, ref pfltData);
      }

      for (int lPos = 0; lPos < Num; lPos++)
      {
        if (pPos[lPos] != Int64.MaxValue)
        {
          APeakPos[lPos] = (int)pPos[lPos];
        }
        else
        {
          APeakPos[lPos] = Int32.MaxValue;
        }
      }
      // Returns the capacity Num, not the number of peaks found.
      return Num;
    }
    /// <summary>
    /// 对峰值数据排序
    /// </summary>
    /// <param name="nDataCount">数据长度</param>
    /// <param name="pDataPos">被求峰值数据源坐标</param>
    /// <param name="pfltData">被求峰值数据源数据</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SortData(int nDataCount, ref long[] pDataPos, ref double[] pfltData)
        {
            // Exchange sort, descending by value, that moves each position together with its
            // value. Equal values are swapped as well.
            for (int nI = 0; nI < nDataCount; nI++)
            {
                for (int nLV = nI + 1; nLV < nDataCount; nLV++)
                {
                    if (!(pfltData[nI] > pfltData[nLV]))
                    {
                        long lPosNLV = pDataPos[nLV];
                        double fltNLV = pfltData[nLV];
                        pDataPos[nLV] = pDataPos[nI];
                        pfltData[nLV] = pfltData[nI];
                        pDataPos[nI] = lPosNLV;
                        pfltData[nI] = fltNLV;
                    }
                }
            }
        }
    }
}
