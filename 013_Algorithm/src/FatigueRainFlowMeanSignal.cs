/*
 * Presents one fatigue histogram as a signal. Each stored block holds RangeNum + 1 floats, and a
 * read returns a slice of them with x edges spaced evenly over the average range kept in the
 * attribute's AutoScaleHelper. The properties write straight into the FatigueParam inside its
 * FatigueAttri, so edits are saved with the attributes and change the block size later reads
 * expect. Real-time signals skip all this and use the base read.
 */
using System;
using System.Collections.Generic;

namespace Algorithm
{
    public class FatigueRainFlowMeanSignal : Signal
    {
        public FatigueRainFlowMeanSignal()
        {
            // m_SignalAttri must stay a FatigueAttri, because GetFatigueAttri and every property
            // cast it to that type.
            m_SignalAttri = new FatigueAttri();
            m_SignalAttri.m_SignalType = 61;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
            m_SignalAttri.m_IsAutoGetScale = false;
            m_SignalAttri.m_MinScaleValue = 0;

            m_DataBuffer = new DataBuffer(1);
        }

        public FatigueAttri GetFatigueAttri()
        {
            return (FatigueAttri)m_SignalAttri;
        }

        /// <summary>
        /// One screen shows RangeNum values, for example 8 with the default, which is one fewer
        /// than a stored block holds.
        /// </summary>
        public override int GetMaxScreenSize()
        {
            FatigueAttri FatigueAttri = (FatigueAttri)m_SignalAttri;
            FatigueParam fatigueParam = FatigueAttri.m_FatigueParam;
            return fatigueParam.m_RangeNum;
        }

        public override string GetXUnit()
        {
            List<Signal> pSourceList = GetSourceSignals();
            if (pSourceList.Count > 0)
            {
                // 获得X轴自动刻度下的数据源信号的X轴的单位信息
                return pSourceList[0].GetUnit();
            }
            else
            {
                return base.GetXUnit();
            }
        }
        //----------------------参数设置------------------------------
        public Int32 CalculateMethodType
        {
            get
            {
                return GetFatigueAttri().m_FatigueParam.m_CalculateMethodType;
            }
            // The setter skips the write when the value is unchanged and does nothing when the
            // attributes are null; the getter has no null check. The other properties here follow
            // the same pattern.
            set
            {
                FatigueAttri attri = GetFatigueAttri();
                if (attri != null)
                {
                    if (value != attri.m_FatigueParam.m_CalculateMethodType)
                    {
                        attri.m_FatigueParam.m_CalculateMethodType = value;
                    }
                }
            }
        }

        public Int32 RangeNum
        {
            get
            {
                return GetFatigueAttri().m_FatigueParam.m_RangeNum;
            }
            // Changing RangeNum changes the block length ReadBlockDataFromFile expects (RangeNum +
            // 1 floats), so blocks stored under the old value fail its length check and read as
            // empty.
            set
            {
                FatigueAttri attri = GetFatigueAttri();
                if (attri != null)
                {
                    if (value != attri.m_FatigueParam.m_RangeNum)
                    {
                        attri.m_FatigueParam.m_RangeNum = value;
                    }
                }
            }
        }

        public bool IsRemoveLoop
        {
            get
            {
                return GetFatigueAttri().m_FatigueParam.m_IsRemoveLoop;
            }
            set
            {
                FatigueAttri attri = GetFatigueAttri();
                if (attri != null)
                {
                    if (value != attri.m_FatigueParam.m_IsRemoveLoop)
                    {
                        attri.m_FatigueParam.m_IsRemoveLoop = value;
                    }
                }
            }
        }
        public Int32 RemoveLoopPer
        {
            get
            {
                return GetFatigueAttri().m_FatigueParam.m_RemoveLoopPer;
            }
            set
            {
                FatigueAttri attri = GetFatigueAttri();
                if (attri != null)
                {
                    if (value != attri.m_FatigueParam.m_RemoveLoopPer)
                    {
                        attri.m_FatigueParam.m_RemoveLoopPer = value;
                    }
                }
            }
        }

        public bool IsRemoveTrend
        {
            get
            {
                return GetFatigueAttri().m_FatigueParam.m_IsRemoveTrend;
            }
            set
            {
                FatigueAttri attri = GetFatigueAttri();
                if (attri != null)
                {
                    if (value != attri.m_FatigueParam.m_IsRemoveTrend)
                    {
                        attri.m_FatigueParam.m_IsRemoveTrend = value;
                    }
                }
            }
        }

        public bool IsRemoveUnusualPoint
        {
            get
            {
                return GetFatigueAttri().m_FatigueParam.m_IsRemoveUnusualPoint;
            }
            set
            {
                FatigueAttri attri = GetFatigueAttri();
                if (attri != null)
                {
                    if (value != attri.m_FatigueParam.m_IsRemoveUnusualPoint)
                    {
                        attri.m_FatigueParam.m_IsRemoveUnusualPoint = value;
                    }
                }
            }
        }
        //--------------------------------------------------------
        public override Int32 ReadBlockDataFromFile(Int32 nBlockIndex, Int32 iStart, Int32 nCount, ref float[] lstYData, ref float[] lstXData)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }

            // Without a data operator nothing is read. Null arrays are replaced by empty ones,
            // arrays the caller passed in are left as they are, and 0 is returned.
            if (m_DataOperator == null)
            {
                if (lstYData == null)
                {
                    lstYData = new float[0];
                }
                if (lstXData == null)
                {
                    lstXData = new float[0];
                }
                return 0;
            }

            FatigueAttri Attri = GetFatigueAttri();
            FatigueParam Param = Attri.m_FatigueParam;

            // iStart wraps modulo the block size and nCount is clipped to the block end. With
            // RangeNum 8 the block holds 9 floats, so iStart 11 becomes 2 and nCount 10 becomes 7.
            int nMaxBlockSize = Param.m_RangeNum + 1;
            iStart = iStart % nMaxBlockSize;
            if ((iStart + nCount) > nMaxBlockSize)
            {
                nCount = nMaxBlockSize - iStart;
            }

            byte[] byteData;
            int nRead = m_DataOperator.ReadBlockData(nBlockIndex, out byteData);
            // A block must be exactly nMaxBlockSize floats, which is 36 bytes for RangeNum 8. Any
            // other length, or a zero read, gives empty arrays and 0.
            if (nRead == 0 || byteData.Length != nMaxBlockSize * sizeof(float))
            {
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }

            lstYData = new float[nCount];
            // BlockCopy counts in bytes, hence the sizeof(float) factors on the offset and the
            // length.
            Buffer.BlockCopy(byteData, iStart * sizeof(float), lstYData, 0, lstYData.Length * sizeof(float));

            float fltMin, fltMax;
            GetMinMaxAve(out fltMin, out fltMax);

            // X holds one more value than Y, so each value has a left and a right edge, and
            // GetXData fills all nCount + 1 positions from edge iStart on. For example, averages
            // -10000 to 10000 with 8 bins give a step of 2500, and iStart 2 gives edges -5000,
            // -2500 and so on.
            lstXData = new float[nCount + 1];
            this.GetXData(fltMin, fltMax, Attri.m_FatigueParam.m_RangeNum, iStart, lstXData.Length, lstXData);

            return nCount;
        }

        private void GetMinMaxAve(out float fltMin, out float fltMax)
        {
            FatigueAttri Attri = GetFatigueAttri();
            // Only the average bounds are read here; the magnitude bounds in AutoScaleHelper play
            // no part in this signal's edges.
            fltMin = Attri.m_AutoScaleHelper.m_MinAve;
            fltMax = Attri.m_AutoScaleHelper.m_MaxAve;
        }

        public void GetXData(float fltMin, float fltMax, int nBins, int iStart, int nCount, float[] pXData)
        {
            // With no bins, or bounds closer than 1e-10, the method returns without writing, so
            // pXData keeps its earlier contents, which are zeros for a freshly allocated array.
            if (nBins <= 0 || Math.Abs(fltMin - fltMax) < 0.0000000001)
            {
                return;
            }

            // Reversed bounds are swapped, so the step is positive and the edges ascend.
            if (fltMax < fltMin)
            {
                float tmp = fltMin;
                fltMin = fltMax;
                fltMax = tmp;
            }

            // Edge i sits at min + (i + iStart) * step, so a partial read can start partway
            // through the histogram. For example, min 0, max 80, 8 bins and iStart 3 give 30, 40,
            // 50 and so on.
            double dbx = (fltMax - fltMin) / nBins;
            for (int i = 0; i < nCount; i++)
            {
                pXData[i] = (float)(fltMin + (i + iStart) * dbx);
            }

        }

        /// <summary>
        /// Like the float overload this fills nCount values.
        /// </summary>
        public void GetXData(float fltMin, float fltMax, int nBins, int iStart, int nCount, double[] pXData)
        {
            if (nBins <= 0 || Math.Abs(fltMin - fltMax) < 0.0000000001)
            {
                return;
            }

            if (fltMax < fltMin)
            {
                float tmp = fltMin;
                fltMin = fltMax;
                fltMax = tmp;
            }

            double dbx = (fltMax - fltMin) / nBins;
            for (int i = 0; i < nCount; i++)
            {
                pXData[i] = (float)(fltMin + (i + iStart) * dbx);
            }
        }

    }
}
