/*
 * Presents a rain-flow matrix as a signal. Each stored block holds RangeNum × RangeNum floats, one
 * per grid cell with RangeNum bins on each axis, and a read returns a run of cells with edges from
 * GetCellEdges. The 2D read takes its bounds from the attribute's AutoScaleHelper.
 * Read3DBlockDataFromFile instead uses fixed bounds: 0 to RangeMax for magnitude and the
 * FatigueParam defaults for average. GetParamValue exposes the full edge arrays of both axes, and
 * the properties edit the shared FatigueParam directly.
 */
using System;
using ObdeVio;

namespace Algorithm
{
    public class FatigueRainFlowSignal : Signal
    {
        public FatigueRainFlowSignal()
        {
            // m_SignalAttri must stay a FatigueAttri, because GetFatigueAttri and GetMaxScreenSize
            // cast it to that type.
            m_SignalAttri = new FatigueAttri();
            m_SignalAttri.m_SignalType = 51;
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

        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool bIsDealed = false;

            switch (strParamName)
            {
                // Returns two edge arrays, [0] over the magnitude bounds and [1] over the average
                // bounds, each RangeNum + 1 long. param is not used for this key, and any other
                // name goes to the base class.
                case "RainFlowCoordData":
                    {
                        float[][] coordData = new float[2][];//两个维度的坐标输出
                        GetTwoDimensionXData(out coordData[0], out coordData[1]);
                        Value = coordData;
                        bIsDealed = true;
                    }
                    break;
                default:
                    {
                        bIsDealed = base.GetParamValue(strParamName, param, out Value);
                    }
                    break;
            }
            return bIsDealed;
        }

        public override Int32 GetMaxScreenSize()
        {
            FatigueAttri FatigueAttri = (FatigueAttri)m_SignalAttri;
            FatigueParam fatigueParam = FatigueAttri.m_FatigueParam;
            // The screen size is the whole grid, for example 64 cells for the default 8 bins.
            return fatigueParam.m_RangeNum * fatigueParam.m_RangeNum;
        }

        public override string GetXUnit()
        {
            return "";
        }

        //----------------------参数设置------------------------------
        public Int32 CalculateMethodType
        {
            get
            {
                return GetFatigueAttri().m_FatigueParam.m_CalculateMethodType;
            }
            // The setter writes only when the value changes and does nothing when the attributes
            // are null; the getter has no null check. The properties below follow the same
            // pattern.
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
            // Changing RangeNum changes the block length both reads expect (RangeNum squared
            // floats), so blocks written under the old value fail the length check and read as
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

        /// <summary>
        /// Maps to m_MaxMag, the upper magnitude bound used by Read3DBlockDataFromFile. The 2D read
        /// takes its magnitude bound from AutoScaleHelper instead.
        /// </summary>
        public Int32 RangeMax
        {
            get
            {
                return GetFatigueAttri().m_FatigueParam.m_MaxMag;
            }
            set
            {
                FatigueAttri attri = GetFatigueAttri();
                if (attri != null)
                {
                    if (value != attri.m_FatigueParam.m_MaxMag)
                    {
                        attri.m_FatigueParam.m_MaxMag = value;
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

            FatigueAttri Attri = GetFatigueAttri();
            FatigueParam Param = Attri.m_FatigueParam;

            int nMaxBlockSizeX = Param.m_RangeNum;
            int nMaxBlockSizeY = Param.m_RangeNum;
            // With RangeNum 8 a block holds 64 floats (256 bytes). iStart wraps modulo 64 and
            // nCount is clipped to the block end, so iStart 124 becomes 60 and nCount 10 is cut to
            // 4.
            int nMaxBlockSize = nMaxBlockSizeX * nMaxBlockSizeY;

            iStart = iStart % nMaxBlockSize;
            if ((iStart + nCount) > nMaxBlockSize)
            {
                nCount = nMaxBlockSize - iStart;
            }

            byte[] byteData;
            int nRead = m_DataOperator.ReadBlockData(nBlockIndex, out byteData);
            // A zero read, or a block of any other length, yields empty arrays and 0.
            if (nRead == 0 || byteData.Length != nMaxBlockSize * sizeof(float))
            {
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }

            lstYData = new float[nCount];
            Buffer.BlockCopy(byteData, iStart * sizeof(float), lstYData, 0, nCount * sizeof(float));

            float fCurrentMageMin, fCurrentMageMax, fCurrentAveMin, fCurrentAveMax;
            // The bounds come from AutoScaleHelper's current magnitude and average values.
            GetCurrentMageAveValue(out fCurrentMageMin, out fCurrentMageMax, out fCurrentAveMin, out fCurrentAveMax);

            // The x edges span only the amplitude range and follow the amplitude column of each
            // cell from iStart on.
            lstXData = new float[nCount + 1];
            GetCellEdges(fCurrentMageMin, fCurrentMageMax, Attri.m_FatigueParam.m_RangeNum, Attri.m_FatigueParam.m_RangeNum, iStart, nCount, false, lstXData);
            
            return nCount;
        }

        /// <summary>
        /// Reads the same cells as ReadBlockDataFromFile but returns them as Z together with X and
        /// Y edge arrays. It does not consult the real-time flag.
        /// </summary>
        public Int32 Read3DBlockDataFromFile(Int32 nBlockIndex, Int32 iStart, Int32 nCount, out float[] lstZData, out float[] lstYData, out float[] lstXData)
        {

            FatigueAttri Attri = GetFatigueAttri();
            FatigueParam Param = Attri.m_FatigueParam;

            int nMaxBlockSizeX = Param.m_RangeNum;
            int nMaxBlockSizeY = Param.m_RangeNum;
            int nMaxBlockSize = nMaxBlockSizeX * nMaxBlockSizeY;

            iStart = iStart % nMaxBlockSize;
            if ((iStart + nCount) > nMaxBlockSize)
            {
                nCount = nMaxBlockSize - iStart;
            }

            byte[] byteData;
            int nRead = m_DataOperator.ReadBlockData(nBlockIndex, out byteData);
            if (nRead == 0 || byteData.Length != nMaxBlockSize * sizeof(float))
            {
                lstZData = new float[0];
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }

            lstZData = new float[nCount];
            Buffer.BlockCopy(byteData, iStart * sizeof(float), lstZData, 0, nCount * sizeof(float));

            // The bounds here are fixed rather than read from AutoScaleHelper: magnitude runs from
            // 0 to RangeMax and average from -10000 to 10000.
            float fCurrentMageMin = FatigueParam.DefaultMinMag;
            float fCurrentMageMax = this.RangeMax;
            float fCurrentAveMin = FatigueParam.DefaultMinAve;
            float fCurrentAveMax = FatigueParam.DefaultMaxAve;

            lstXData = new float[nCount + 1];
            lstYData = new float[nCount + 1];
            // Both axes get edges for the same run of cells; the last argument is false for the
            // magnitude array and true for the average array.
            GetCellEdges(fCurrentMageMin, fCurrentMageMax, Attri.m_FatigueParam.m_RangeNum, Attri.m_FatigueParam.m_RangeNum, iStart, nCount, false, lstXData);
            GetCellEdges(fCurrentAveMin, fCurrentAveMax, Attri.m_FatigueParam.m_RangeNum, Attri.m_FatigueParam.m_RangeNum, iStart, nCount, true, lstYData);

            return nCount;
        }

        private void GetCurrentMageAveValue(out float minMage,out float maxMage,out float minAve,out float maxAve)
        {
            FatigueAttri Attri = GetFatigueAttri();
            // Copies the four current bounds out of AutoScaleHelper; the 2D read and the
            // coordinate output both rely on them.
            AutoScaleHelper pAutoScaleHelper = Attri.m_AutoScaleHelper;
            minMage = pAutoScaleHelper.m_MinMage;
            maxMage = pAutoScaleHelper.m_MaxMage;
            minAve = pAutoScaleHelper.m_MinAve;
            maxAve = pAutoScaleHelper.m_MaxAve;
        }

        /// <summary>
        /// Uses the same edge formula as the mean signal: step (max - min) / nBins and edge i at
        /// min + (i + iStart) * step. It returns without writing when there are no bins or the
        /// bounds are equal, and swaps reversed bounds.
        /// </summary>
        public void GetXData(float fltMin, float fltMax, int nBins, int iStart, int nCount, float[] pXData)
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

        private void GetTwoDimensionXData(out float[] xData, out float[] yData)
        {
            FatigueAttri Attri = GetFatigueAttri();
            int nBins = Attri.m_FatigueParam.m_RangeNum;
            float fltMageMin, fltMageMax, fltAveMin, fltAveMax;
            GetCurrentMageAveValue(out fltMageMin, out fltMageMax, out fltAveMin, out fltAveMax);
            xData = new float[nBins + 1];
            // There is no guard or swap here. Edges run from min to max inclusive, for example
            // magnitude 0 to 100 with 8 bins gives 0, 12.5, …, 100, and reversed bounds give
            // descending edges.
            float span = (fltMageMax - fltMageMin) / nBins;
            for (int i = 0; i <= nBins; i++)
            {
                xData[i] = fltMageMin + i * span;
            }
            yData = new float[nBins + 1];
            span = (fltAveMax - fltAveMin) / nBins;
            for (int i = 0; i <= nBins; i++)
            {
                yData[i] = fltAveMin + i * span;
            }
        }

    }
}
