/*
 * Wraps a rain-flow cycle-count matrix as a signal. The constructor fills the base class's
 * attribute, header and buffer slots with rain-flow types, and the properties read and write the
 * counting settings held in the attribute's m_RainStreamParam. The matrix has m_nMagBins ×
 * m_nAveBins cells, stored as one block of floats. The readers take a window of cells from that
 * block and pair the counts with axis edges. The edge ranges come from GetCurrentMageAveValue,
 * which takes each axis's limits either from the auto-scale helper or from the fixed min/max
 * settings, so changing bin counts or scale settings changes what later reads return.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// 雨流数据信号
    /// </summary>
    public class RainFlowSignal : Signal
    {
        /// <summary>
        /// Puts rain-flow objects into the base slots before any accessor casts them.
        /// GetRainFlowAttri and GetRainFlowHeader cast without checking, so these assignments must
        /// keep the RainFlowAttri and RainFlowHeader types.
        /// </summary>
        public RainFlowSignal()
        {
            m_SignalAttri = new RainFlowAttri();
            m_Header = new RainFlowHeader();
            // The buffer is sized for one block, the same count that InitMemoryBufferCount sets
            // up, because the whole matrix is stored as a single block.
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_IsStoreData = true;
            m_SignalAttri.m_SignalType = eSignalType.st_RainFlow;
            // The header copies the signal type set on the line above, so these two lines must
            // stay in this order.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsAutoGetScale = false;           
            m_SignalAttri.m_IsInside = false;
        }

        /// <summary>
        /// 获取雨流信号属性
        /// </summary>
        public RainFlowAttri GetRainFlowAttri()
        {
            // Direct cast: it throws InvalidCastException if m_SignalAttri has been replaced by an
            // attribute that is not a RainFlowAttri.
            return (RainFlowAttri)m_SignalAttri;
        }

        /// <summary>
        /// 获取雨流信号文件头
        /// </summary>
        public RainFlowHeader GetRainFlowHeader()
        {
            return (RainFlowHeader)m_Header;
        }

        /// <summary>
        /// 获取指定参数信息
        /// </summary>
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool bRet = true;
            // "RainFlowCoordData" returns a two-element jagged array: index 0 holds the magnitude
            // edges (MagBin+1 values) and index 1 the mean edges (AveBin+1 values). Any other name
            // goes to the base class.
            if (strParamName == "RainFlowCoordData")
            {
                float[][] value = new float[2][];
                // The callee creates both arrays and stores them into the two empty row slots
                // allocated above.
                GetTwoDimensionXData(out value[0], out value[1]);
                Value = value;
            }
            else
            {
                bRet = base.GetParamValue(strParamName, param, out Value);
            }
            return bRet;
        }
        /// <summary>
        /// 获取[峰值方向] 属性
        /// </summary>
        public bool RainFlowAveType
        {
            get { return GetRainFlowAttri().m_RainStreamParam.AveEnable; }
            set
            {
                // The value is written only when it differs, so setting an equal value leaves the
                // parameter untouched. The setters below follow the same pattern.
                if (null != GetRainFlowAttri())
                    if (value != GetRainFlowAttri().m_RainStreamParam.AveEnable)
                        GetRainFlowAttri().m_RainStreamParam.AveEnable = value;
            }
        }

        /// <summary>
        /// 获取[幅值方向]属性
        /// </summary>
        public bool RainFlowMagType
        {
            get { return GetRainFlowAttri().m_RainStreamParam.MagEnable; }
            set
            {
                if (null != GetRainFlowAttri())
                    if (value != GetRainFlowAttri().m_RainStreamParam.MagEnable)
                        GetRainFlowAttri().m_RainStreamParam.MagEnable = value;
            }
        }

        /// <summary>
        /// 获取[循环类型]属性
        /// </summary>
        public int RainFlowType
        {
            get { return GetRainFlowAttri().m_RainStreamParam.m_RainFlowType; }
            set
            {
                if (null != GetRainFlowAttri())
                    if (value != GetRainFlowAttri().m_RainStreamParam.m_RainFlowType)
                        GetRainFlowAttri().m_RainStreamParam.m_RainFlowType = value;
            }
        }

        /// <summary>
        /// 获取[计数方法]属性
        /// </summary>
        public int RainFlowCalType
        {
            get { return GetRainFlowAttri().m_RainStreamParam.m_RainFlowCalType; }
            set
            {
                if (null != GetRainFlowAttri())
                    if (value != GetRainFlowAttri().m_RainStreamParam.m_RainFlowCalType)
                        GetRainFlowAttri().m_RainStreamParam.m_RainFlowCalType = value;
            }
        }

        /// <summary>
        /// 获取[幅值分辨率]属性
        /// </summary>
        public int MagBin
        {
            get { return GetRainFlowAttri().m_RainStreamParam.m_nMagBins; }
            set
            {
                if (null != GetRainFlowAttri())
                {
                    if (value != GetRainFlowAttri().m_RainStreamParam.m_nMagBins)
                    {
                        // Changing either bin count recomputes m_AnalysisBlockSize as the total
                        // cell count. For example, 32 magnitude bins × 16 mean bins gives 512.
                        // AveBin does the same, so the size stays in step whichever count is set
                        // last.
                        GetRainFlowAttri().m_RainStreamParam.m_nMagBins = value;
                        GetRainFlowAttri().m_AnalysisBlockSize = GetRainFlowAttri().m_RainStreamParam.m_nMagBins *
                            GetRainFlowAttri().m_RainStreamParam.m_nAveBins;
                    }
                }
            }
        }

        /// <summary>
        /// 获取[峰值分辨率]属性
        /// </summary>
        public int AveBin
        {
            get { return GetRainFlowAttri().m_RainStreamParam.m_nAveBins; }
            set
            {
                if (null != GetRainFlowAttri())
                {
                    if (value != GetRainFlowAttri().m_RainStreamParam.m_nAveBins)
                    {
                        GetRainFlowAttri().m_RainStreamParam.m_nAveBins = value;
                        GetRainFlowAttri().m_AnalysisBlockSize = GetRainFlowAttri().m_RainStreamParam.m_nMagBins *
                            GetRainFlowAttri().m_RainStreamParam.m_nAveBins;
                    }
                }
            }
        }

        /// <summary>
        /// 获取[幅值方向自动标度] 属性
        /// </summary>
        public bool IsAutoMag
        {
            get { return GetRainFlowAttri().m_RainStreamParam.MageAutoScale; }
            set
            {
                if (null != GetRainFlowAttri())
                    if (value != GetRainFlowAttri().m_RainStreamParam.MageAutoScale)
                        GetRainFlowAttri().m_RainStreamParam.MageAutoScale = value;
            }
        }

        /// <summary>
        /// 获取[幅值方向最小值] 属性
        /// </summary>
        public float MagMinValue
        {
            get { return GetRainFlowAttri().m_RainStreamParam.MagMinValue; }
            set
            {
                if (null != GetRainFlowAttri())
                    if (value != GetRainFlowAttri().m_RainStreamParam.MagMinValue)
                        GetRainFlowAttri().m_RainStreamParam.MagMinValue = value;
            }
        }

        /// <summary>
        /// 获取[幅值方向最大值] 属性
        /// </summary>
        public float MagMaxValue
        {
            get { return GetRainFlowAttri().m_RainStreamParam.MagMaxValue; }
            set
            {
                if (null != GetRainFlowAttri())
                    if (value != GetRainFlowAttri().m_RainStreamParam.MagMaxValue)
                        GetRainFlowAttri().m_RainStreamParam.MagMaxValue = value;
            }
        }

        /// <summary>
        /// 获取[峰值方向自动标度] 属性
        /// </summary>
        public bool IsAutoAve
        {
            get { return GetRainFlowAttri().m_RainStreamParam.AveAutoScale; }
            set
            {
                if (null != GetRainFlowAttri())
                    if (value != GetRainFlowAttri().m_RainStreamParam.AveAutoScale)
                        GetRainFlowAttri().m_RainStreamParam.AveAutoScale = value;
            }
        }

        /// <summary>
        /// 获取[峰值方向最小值] 属性
        /// </summary>
        public float AveMinValue
        {
            get { return GetRainFlowAttri().m_RainStreamParam.AveMinValue; }
            set
            {
                if (null != GetRainFlowAttri())
                    if (value != GetRainFlowAttri().m_RainStreamParam.AveMinValue)
                        GetRainFlowAttri().m_RainStreamParam.AveMinValue = value;
            }
        }

        /// <summary>
        /// 获取[峰值方向最大值] 属性
        /// </summary>
        public float AveMaxValue
        {
            get { return GetRainFlowAttri().m_RainStreamParam.AveMaxValue; }
            set
            {
                if (null != GetRainFlowAttri())
                    if (value != GetRainFlowAttri().m_RainStreamParam.AveMaxValue)
                        GetRainFlowAttri().m_RainStreamParam.AveMaxValue = value;
            }
        }

        /// <summary>
        /// 获取在屏幕上显示的最大数据
        /// </summary>

        public override int GetMaxScreenSize()
        {
            RainFlowAttri oAtrri = ((RainFlowAttri)m_SignalAttri);
            RainFlowParam rainStreamParam = oAtrri.m_RainStreamParam;

            // The screen size is the whole matrix cell count, the same product the readers use as
            // the wrap limit for iStart.
            return rainStreamParam.m_nMagBins * rainStreamParam.m_nAveBins;
        }

        /// <summary>
        /// 获取X轴的单位 
        /// </summary>
        public override string GetXUnit()
        {
            return "";
        }

        /// <summary>
        /// 初始化文件存储中的内存缓存
        /// </summary>
        public override void InitMemoryBufferCount()
        {
            // One in-memory block, matching the one-block DataBuffer created in the constructor.
            int nCount = 1;

            int nSerialType = m_DataBuffer.GetSerialType();

            m_DataBuffer.SetBlockBufferSize(nCount, nSerialType);//初始化内存中数据缓存区
        }

        /// <summary>
        /// 从文件中读取一块信号数据
        /// </summary>
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            // The requested block index is overridden, so both the real-time path and the file
            // path read block 0.
            nBlockIndex = 0;
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount,
                    ref lstYData, ref lstXData);
            }
            else
            {
                RainFlowAttri oAtrri = GetRainFlowAttri();  

                byte[] Data = null;

                RainFlowParam rainStreamParam = oAtrri.m_RainStreamParam;

                int nMagBin = rainStreamParam.m_nMagBins;   //幅值分辨率
                int nAveBin = rainStreamParam.m_nAveBins;   //峰值分辨率
                //信号大小
                int nCoucount = nMagBin * nAveBin;
                // Worked example with 10×8 = 80 cells: iStart 85 with nCount 20 becomes iStart 5
                // with nCount 20. iStart 70 with nCount 20 is clipped to nCount 10, so the copy
                // stays inside the block.
                iStart = iStart % nCoucount;
                if (iStart + nCount > nCoucount)
                    nCount = nCoucount - iStart;

                //读一块数据
                int iRows = m_DataOperator.ReadBlockData(nBlockIndex, out Data, 0);

                // A block whose byte length is not exactly cells × 4, such as one written under
                // other bin counts, is rejected. Both output arrays are then set to empty.
                if (0 == iRows || Data.Length != nCoucount * sizeof(float))
                {
                    lstYData = new float[0];
                    lstXData = new float[0];
                }
                else
                {
                    lstYData = new float[nCount];
                    // iStart * 4 is the byte offset of the first cell, since 4 is sizeof(float).
                    // The bytes are copied raw, so the counts are read in the machine's float
                    // layout.
                    Buffer.BlockCopy(Data, iStart * 4, lstYData, 0, nCount * sizeof(float));

                    float fltMinAve;
                    float fltMaxAve;
                    float fltMinMage;
                    float fltMaxMage;
                    // The magnitude limits from this call set the range of the X edges. They
                    // honour the per-axis auto-scale choice.
                    GetCurrentMageAveValue(out fltMinMage, out fltMaxMage, out fltMinAve, out fltMaxAve);

                    // X holds nCount+1 values, one more than Y, because they are bin edges: each
                    // count lies between two edges. The edges run along the magnitude axis and
                    // follow the magnitude column of each cell from iStart on.
                    lstXData = new float[nCount + 1];
                    GetCellEdges(fltMinMage, fltMaxMage, nMagBin, nMagBin, iStart, nCount, false, lstXData);
                    // Returns the clipped count. The mismatch branch falls through to the final
                    // return of 0.
                    return nCount;
                }
            }

            // Reached only when no rows were read or the block size did not match the matrix.
            return 0;
        }

        /// <summary>
        /// 从文件中读取块数据3D,返回数据个数
        /// </summary>
        public int Read3DBlockDataFromFile(int nBlockIndex, int iStart, int nCount,
            out float[] lstZData, out float[] lstYData, out float[] lstXData)
        {
            //3D分析提取数据
            RainFlowAttri oAtrri = GetRainFlowAttri();

            byte[] Data = null;

            RainFlowParam rainStreamParam = oAtrri.m_RainStreamParam;

            int nMagBin = rainStreamParam.m_nMagBins;
            int nAveBin = rainStreamParam.m_nAveBins;
            //信号大小
            int nCoucount = nMagBin * nAveBin;
            // Uses the same wrap-and-clip as the 2D reader, so Z, Y and X all cover the same cell
            // window. The caller's block index is used here as given.
            iStart = iStart % nCoucount;
            if (iStart + nCount > nCoucount)
                nCount = nCoucount - iStart;

            //读一块数据
            int rows = m_DataOperator.ReadBlockData(nBlockIndex, out Data, 0);

            // An empty or mismatched block gives three empty arrays and a count of 0, so callers
            // can check the return value alone.
            if (0 == rows || Data.Length != nCoucount * sizeof(float))
            {
                lstZData = new float[0];
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }

            lstZData = new float[nCount];
            // The counts go to Z. Y and X below each get one extra slot because they hold edges
            // rather than counts.
            Buffer.BlockCopy(Data, iStart * 4, lstZData, 0, nCount * sizeof(float));

            lstYData = new float[nCount + 1];

            lstXData = new float[nCount + 1];
            float fltMinMage = oAtrri.m_RainStreamParam.MagMinValue;//幅值方向最小值
            float fltMaxMage = oAtrri.m_RainStreamParam.MagMaxValue;
            float fltMinAve = oAtrri.m_RainStreamParam.AveMinValue;//峰值方向最小值
            float fltMaxAve = oAtrri.m_RainStreamParam.AveMaxValue;
           
            // Unlike the 2D reader, this uses the fixed min/max settings even when auto-scaling is
            // on. Y follows the mean row and X the magnitude column of each cell.
            GetCellEdges(fltMinAve, fltMaxAve, nAveBin, nMagBin, iStart, nCount, true, lstYData);
            GetCellEdges(fltMinMage, fltMaxMage, nMagBin, nMagBin, iStart, nCount, false, lstXData);

            return nCount;
        }

        /// <summary>
        ///  获取X轴数据
        /// </summary>
        public void GetXData(float fltMin, float fltMax, int nBins, int iStart, int nCount, float[] pXData)
        {
            // Returns without writing when there are no bins or the range is degenerate, leaving
            // pXData exactly as the caller passed it.
            if (nBins <= 0)
            {
                return;
            }
            if (Math.Abs(fltMin - fltMax) < 1e-10)
            {
                return;
            }
            // Swapping the limits lets a reversed range still produce ascending values.
            if (fltMax < fltMin)
            {
                float fltTemp = fltMin;
                fltMin = fltMax;
                fltMax = fltTemp;
            }
            double dltRes = 0;
            // Worked example: min 0, max 100 and 10 bins give a step of 10. With iStart 3 and
            // nCount 4 the output is 30, 40, 50, 60. pXData must hold at least nCount entries.
            dltRes = (fltMax - fltMin) / nBins;
            for (int i = 0; i < nCount; i++)
            {
                pXData[i] = (float)(fltMin + (i + iStart) * dltRes);
            }
        }

        /// <summary>
        ///  峰值/幅值/峰值幅值的 最大最小值
        /// </summary>
        private void GetCurrentMageAveValue(out float minMage, out float maxMage, out float minAve, out float maxAve)
        {
            RainFlowAttri oAtrri = GetRainFlowAttri();
            RainFlowParam rainStreamParam = oAtrri.m_RainStreamParam;
            AutoScaleHelper _AutoScaleHelper = oAtrri.m_AutoScaleHelper;

            // Each axis chooses on its own. With auto-scale on, it takes the limits stored in
            // m_AutoScaleHelper; otherwise it uses the fixed Min/Max settings. So magnitude can be
            // auto-scaled while mean stays fixed, or the other way round.
            if (rainStreamParam.MageAutoScale)
            {
                minMage = _AutoScaleHelper.m_MinMage;
                maxMage = _AutoScaleHelper.m_MaxMage;
            }
            else
            {
                minMage = rainStreamParam.MagMinValue;
                maxMage = rainStreamParam.MagMaxValue;
            }

            if (rainStreamParam.AveAutoScale)
            {
                minAve = _AutoScaleHelper.m_MinAve;
                maxAve = _AutoScaleHelper.m_MaxAve;
            }
            else
            {
                minAve = rainStreamParam.AveMinValue;
                maxAve = rainStreamParam.AveMaxValue;
            }        
        }

        /// <summary>
        /// 计算网格中每一个最小分辨率的峰-幅值
        /// </summary>
        /// <param name="xData">幅值列表</param>
        /// <param name="yData">峰值列表</param>
        private void GetTwoDimensionXData(out float[] xData, out float[] yData)
        {
            float fltMinMage;
            float fltMaxMage;
            float fltMinAve;
            float fltMaxAve;
            GetCurrentMageAveValue(out fltMinMage, out fltMaxMage, out fltMinAve, out fltMaxAve);
            // Builds MagBin+1 evenly spaced edges from min to max inclusive. For example, range
            // 0–50 with 5 bins gives 0, 10, 20, 30, 40, 50.
            xData = new float[MagBin + 1];
            float fltRest = (fltMaxMage - fltMinMage) / MagBin;
            for (int t = 0; t <= MagBin; t++)
            {
                xData[t] = fltMinMage + t * fltRest;
            }
            // The mean axis is built the same way from AveBin and the mean limits, giving AveBin+1
            // edges.
            yData = new float[AveBin + 1];
            fltRest = (fltMaxAve - fltMinAve) / AveBin;
            for (int t = 0; t <= AveBin; t++)
            {
                yData[t] = fltMinAve + t * fltRest;
            }
        }

    }

}
