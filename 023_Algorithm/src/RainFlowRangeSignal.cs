/*
 * Holds a rain-flow amplitude result as one stored block of m_nMagBins+1 float values, with X-axis
 * bin edges computed on demand. The properties read and write the RainFlowParam inside the
 * signal's RainFlowAttri. The MagBin and AveBin setters also keep the analysis block size equal to
 * the product of the two bin counts. For non-realtime reads, ReadBlockDataFromFile fetches the raw
 * bytes through the data operator and copies the requested range into the Y array. It then takes
 * the magnitude range from GetMinMaxMage and passes it to GetXData to build the matching X edges.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;



namespace Algorithm
{
    /// <summary>
    /// 雨流幅值信号类
    /// </summary>
    public class RainFlowRangeSignal : Signal
    {
        /// <summary>
        ///  构造函数
        /// </summary>
        public RainFlowRangeSignal()
        {
            // 个性化属性初始化
            m_Header = new RainFlowHeader();
            // Every accessor below casts m_SignalAttri to RainFlowAttri, so this attribute object
            // must stay a RainFlowAttri; assigning another type would make those casts throw
            // InvalidCastException.
            m_SignalAttri = new RainFlowAttri();
            m_SignalAttri.m_SignalType = 60;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
            m_SignalAttri.m_IsAutoGetScale = false;
            m_SignalAttri.m_MinScaleValue = 0.0f;

            // 初始化缓冲区
            m_DataBuffer = new DataBuffer(1);
        }


        /// <summary>
        /// 获取信号属性
        /// </summary>
        /// <returns></returns>
        public RainFlowAttri GetRainFlowAttri()
        {
            // An explicit cast returns null when the field is null and throws when it holds
            // another type; the property setters check for null, but the getters dereference the
            // result directly.
            return (RainFlowAttri)(m_SignalAttri);
        }


        /// <summary>
        /// 获取信号属性
        /// </summary>
        /// <returns></returns>
        public RainFlowHeader GetRainFlowHeader()
        {
            // Same cast pattern as GetRainFlowAttri, applied to the header created in the
            // constructor.
            return (RainFlowHeader)(m_Header);
        }


        /// <summary>
        /// 获取信号的最大数据点
        /// </summary>
        /// <returns>返回屏幕最大数据点个数</returns>
        public override Int32 GetMaxScreenSize()
        {
            // Screen size is the magnitude bin count, while ReadBlockDataFromFile treats a stored
            // block as m_nMagBins + 1 values.
            RainFlowParam rainStreamParam = ((RainFlowAttri)m_SignalAttri).m_RainStreamParam;
            return rainStreamParam.m_nMagBins;
        }


        /// <summary>
        /// [属性访问器] 是否是平均值模式
        /// </summary>
        public bool RainFlowAveType
        {
            get
            {
                // Getters need a non-null attribute; only the setter tolerates null.
                return GetRainFlowAttri().m_RainStreamParam.AveEnable;
            }
            set
            {
                RainFlowAttri attri = GetRainFlowAttri();
                // The write is skipped when the value is unchanged; every setter below follows the
                // same pattern.
                if (attri != null && value != attri.m_RainStreamParam.AveEnable)
                {
                    attri.m_RainStreamParam.AveEnable = value;
                }
            }
        }


        /// <summary>
        /// [属性访问器] 是否是幅度模式
        /// </summary>
        public bool RainFlowMagType
        {
            get
            {
                return GetRainFlowAttri().m_RainStreamParam.MagEnable;
            }
            set
            {
                RainFlowAttri attri = GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.MagEnable)
                {
                    attri.m_RainStreamParam.MagEnable = value;
                }
            }
        }

        /// <summary>
        /// [属性访问器] 雨流的输出类型：计数、位移、应力..
        /// </summary>
        public int RainFlowType
        {
            get
            {
                return GetRainFlowAttri().m_RainStreamParam.m_RainFlowType;
            }
            set
            {
                RainFlowAttri attri = GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.m_RainFlowType)
                {
                    attri.m_RainStreamParam.m_RainFlowType = value;
                }
            }
        }

        /// <summary>
        /// [属性访问器] 雨流计算时选择的统计方法：均值、峰值、谷值、峰谷值、全程峰谷值
        /// </summary>
        public int RainFlowCalType
        {
            get
            {
                return GetRainFlowAttri().m_RainStreamParam.m_RainFlowCalType;
            }
            set
            {
                RainFlowAttri attri = GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.m_RainFlowCalType)
                {
                    attri.m_RainStreamParam.m_RainFlowCalType = value;
                }
            }
        }
        /// <summary>
        /// [属性访问器] 幅值区间个数
        /// </summary>
        public int MagBin
        {
            get
            {
                return GetRainFlowAttri().m_RainStreamParam.m_nMagBins;
            }
            set
            {
                RainFlowAttri attri = GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.m_nMagBins)
                {
                    attri.m_RainStreamParam.m_nMagBins = value;
                    // Keeps the block size equal to magnitude bins times average bins; for
                    // example, 20 magnitude bins and 10 average bins give 200, so both setters
                    // must recompute it.
                    attri.m_AnalysisBlockSize = attri.m_RainStreamParam.m_nMagBins * attri.m_RainStreamParam.m_nAveBins;
                }
            }
        }
        /// <summary>
        /// [属性访问器] 平均值区间个数
        /// </summary>
        public int AveBin
        {
            get
            {
                return GetRainFlowAttri().m_RainStreamParam.m_nAveBins;
            }
            set
            {
                RainFlowAttri attri = GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.m_nAveBins)
                {
                    attri.m_RainStreamParam.m_nAveBins = value;
                    // Mirrors the MagBin setter so the product stays correct whichever count
                    // changes.
                    attri.m_AnalysisBlockSize = attri.m_RainStreamParam.m_nMagBins * attri.m_RainStreamParam.m_nAveBins;
                }
            }
        }

        /// <summary>
        /// [属性访问器] 幅值区间是否为自动计算
        /// </summary>
        public bool IsAutoMag
        {
            get
            {
                // This flag decides whether GetMinMaxMage uses the auto-scale helper's extremes or
                // MagMinValue/MagMaxValue.
                return GetRainFlowAttri().m_RainStreamParam.MageAutoScale;
            }
            set
            {
                RainFlowAttri attri = GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.MageAutoScale)
                {
                    attri.m_RainStreamParam.MageAutoScale = value;
                }
            }
        }

        /// <summary>
        ///  [属性访问器] 雨流图幅值最小值
        /// </summary>
        public float MagMinValue
        {
            get
            {
                return GetRainFlowAttri().m_RainStreamParam.MagMinValue;
            }
            set
            {
                RainFlowAttri attri = GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.MagMinValue)
                {
                    attri.m_RainStreamParam.MagMinValue = value;
                }
            }
        }

        /// <summary>
        ///  [属性访问器] 雨流图幅值最大值
        /// </summary>
        public float MagMaxValue
        {
            get
            {
                return GetRainFlowAttri().m_RainStreamParam.MagMaxValue;
            }
            set
            {
                RainFlowAttri attri = GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.MagMaxValue)
                {
                    attri.m_RainStreamParam.MagMaxValue = value;
                }
            }
        }

        /// <summary>
        /// [属性访问器] 平均值区间是否为自动计算
        /// </summary>
        public bool IsAutoAve
        {
            get
            {
                return GetRainFlowAttri().m_RainStreamParam.AveAutoScale;
            }
            set
            {
                RainFlowAttri attri = GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.AveAutoScale)
                {
                    attri.m_RainStreamParam.AveAutoScale = value;
                }
            }
        }

        /// <summary>
        ///  [属性访问器] 雨流图平均值最小值
        /// </summary>
        public float AveMinValue
        {
            get
            {
                return GetRainFlowAttri().m_RainStreamParam.AveMinValue;
            }
            set
            {
                RainFlowAttri attri = GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.AveMinValue)
                {
                    attri.m_RainStreamParam.AveMinValue = value;
                }
            }
        }

        /// <summary>
        ///  [属性访问器] 雨流图平均值最大值
        /// </summary>
        public float AveMaxValue
        {
            get
            {
                return GetRainFlowAttri().m_RainStreamParam.AveMaxValue;
            }
            set
            {
                RainFlowAttri attri = GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.AveMaxValue)
                {
                    attri.m_RainStreamParam.AveMaxValue = value;
                }
            }
        }



        /// <summary>
        /// 2x-12-1云图的雨流输出Unit
        /// </summary>
        /// <returns></returns>
        public override String GetXUnit()
        {
            // The X unit is the unit of the first source signal, because the X axis spans that
            // signal's magnitude range; with no sources the base unit is used.
            List<Signal> lstSrcSignals = GetSourceSignals();
            if (lstSrcSignals.Count > 0)
            {
                return lstSrcSignals[0].GetUnit();
			}
			return base.GetXUnit ();
        }



        /// <summary>
        /// 初始化内存缓冲区个数
        /// </summary>
        public override void InitMemoryBufferCount()
        {
            // 雨流只需一个缓冲区
            Int32 nBufCount = 1;
            // Only the buffer count changes to one; the existing serial type is read back and
            // kept.
            Int32 blockType = m_DataBuffer.GetSerialType();
            m_DataBuffer.SetBlockBufferSize(nBufCount, blockType);
        }

        /// <summary>
        /// 从文件中读取某一块某一段的Y数据
        /// </summary>
        /// <param name="nBlockIndex">文件块的编号，范围从0到m_iTotalBlockNumber-1</param>
        /// <param name="iStart">某一块的垂直数据的起始值（已经对MagBin-1取模后的垂直数据起始值）</param>
        /// <param name="nCount">实际请求数据的个数</param>
        /// <param name="lstYData">返回垂直信号数据的数组，可能返回其中的一部分数据iStart+nCount>m_nOnceBuffSize时则返回iStart到最后的那一段;
        /// 如果此数组为null，则将该块的垂直数据整体导出到该数组空间中；如果此数组非null，则lstYData必须预先指定正确地元素个数</param>
        /// <param name="lstXData">返回指定块，对应数据段的横坐标数据；如果此数组为null，则不提取横坐标数据；
        /// 如果此数组非null，则lstXData必须指定了正确的数组空间(个数为nCount+1)；如果数据不连贯则返回最大块(258)个数。
        /// lstYData是可以为空的，如果要获取X数据时，则必须为非Null。但如果lstYData和lstXData都为空时，表示只返回数据点的实际值。</param>
        /// <returns>实际提取的数据点个数</returns>
        public override Int32 ReadBlockDataFromFile(Int32 nBlockIndex, Int32 iStart, Int32 nCount, ref Single[] lstYData, ref Single[] lstXData)
        {
            // Any requested block index is mapped to block 0, so every read, realtime or not,
            // addresses the first block.
            nBlockIndex = 0; // 索引修改为只能访问第一块了
            // Realtime signals take the base read path, still with the forced index 0.
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }

            // With no data operator, null output arrays become empty arrays and caller-supplied
            // arrays are left untouched; 0 points are reported.
            if (m_DataOperator == null)
            {
                if (lstYData == null)
                {
                    lstYData = new Single[0];
                }
                if (lstXData == null)
                {
                    lstXData = new Single[0];
                }
                return 0;
            }

            RainFlowAttri pAttri = GetRainFlowAttri();
            RainFlowParam pParam = pAttri.m_RainStreamParam;
            // One stored block holds m_nMagBins + 1 values.
            Int32 nTotalCount = pParam.m_nMagBins + 1;
            // Worked example: with m_nMagBins = 10 there are 11 values, so iStart 13 wraps to 2; a
            // request for 20 values is then clipped to 11 - 2 = 9.
            iStart = iStart % nTotalCount;
            if (iStart + nCount > nTotalCount)
            {
                nCount = nTotalCount - iStart;
            }

            Byte[] tempBytes;
            Int32 iReadNum = m_DataOperator.ReadBlockData(nBlockIndex, out tempBytes, 0);
            // The block is accepted only if its byte length is exactly nTotalCount floats; for 10
            // bins that is 11 × 4 = 44 bytes. A block written under a different MagBin, or an
            // empty read, yields empty arrays and 0.
            if (iReadNum == 0 || tempBytes.Length != nTotalCount * sizeof(Single))
            {
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }

            // The caller's arrays are replaced with new ones sized to the clipped count, whatever
            // was passed in.
            lstYData = new float[nCount];
            // Buffer.BlockCopy works in bytes, so the start offset and the length are both
            // multiplied by sizeof(Single), which is 4.
            Buffer.BlockCopy(tempBytes, iStart * sizeof(Single), lstYData, 0, nCount * sizeof(Single)); // 这样拷贝更快

            // 计算实际的
            Single fltMin, fltMax;
            // The X edges must use the same range the histogram was binned with: auto-scaled or
            // manual, depending on MageAutoScale.
            GetMinMaxMage(out fltMin, out fltMax);

            // X has one more entry than Y because it holds bin edges; n bins are bounded by n + 1
            // edges.
            lstXData = new float[nCount + 1];
            // iStart is passed through so the edges start at the bin where the Y slice starts. If
            // GetXData returns early, this array stays all zeros.
            GetXData(fltMin, fltMax, pAttri.m_RainStreamParam.m_nMagBins, iStart, lstXData.Length, lstXData);
            return nCount;
        }

        /// <summary>
        /// 获取雨流幅值最大最小值
        /// </summary>
        /// <param name="fltMin">雨流幅值最小值</param>
        /// <param name="fltMax">雨流幅值最大值</param>
        private void GetMinMaxMage(out Single fltMin, out Single fltMax)
        {
            RainFlowAttri pAttri = GetRainFlowAttri();
            // Auto mode takes the extremes tracked by m_AutoScaleHelper; otherwise the
            // user-entered limits are used.
            if (pAttri.m_RainStreamParam.MageAutoScale)
            {
                fltMin = pAttri.m_AutoScaleHelper.m_MinMage;
                fltMax = pAttri.m_AutoScaleHelper.m_MaxMage;
            }
            else
            {
                fltMin = pAttri.m_RainStreamParam.MagMinValue;
                fltMax = pAttri.m_RainStreamParam.MagMaxValue;
            }
        }

        /// <summary>
        /// 获取X坐标系值（标度）
        /// </summary>
        /// <param name="nBins">最大坐标值</param>
        /// <param name="iStart">起始坐标值</param>
        /// <param name="nCount">数量</param>
        /// <param name="pXData">坐标数组</param>
        public void GetXData(Single fltMin, Single fltMax, Int32 nBins, Int32 iStart, Int32 nCount, float[] pXData)
        {
            // Zero or negative bin counts and an effectively zero range would give a zero or
            // invalid bin width; the array is then left unchanged rather than filled.
            if (nBins <= 0 || Math.Abs(fltMin - fltMax) < 1e-10)
            {
                return;
            }
            // Reversed limits are swapped so the step is positive and the edges ascend.
            if (fltMax < fltMin)
            {
                float tmp = fltMin;
                fltMin = fltMax;
                fltMax = tmp;
            }
            // Worked example: fltMin 0, fltMax 100 and nBins 10 give a step of 10; with iStart 2
            // and nCount 4 the edges are 20, 30, 40, 50.
            double fltDelta = (fltMax - fltMin) / nBins; // 间隔
            for (Int32 i = 0; i < nCount; i++)
            {
                // pXData must already hold at least nCount elements; the loop writes exactly
                // nCount entries with no length check.
                pXData[i] = (float)(fltMin + (i + iStart) * fltDelta);
            }
        }

        /// <summary>
        /// （重载函数）获取X坐标系值（标度）
        /// </summary>
        /// <param name="nBins">最大坐标值</param>
        /// <param name="iStart">起始坐标值</param>
        /// <param name="nCount">数量</param>
        /// <param name="pXData">坐标数组</param>
        public void GetXData(Single fltMin, Single fltMax, Int32 nBins, Int32 iStart, Int32 nCount, Double[] pXData)
        {
            // Same guard as the float overload: the output array is untouched when there are no
            // bins or the range is effectively zero.
            if (nBins <= 0 || Math.Abs(fltMin - fltMax) < 1e-10)
            {
                return;
            }
            if (fltMax < fltMin)
            {
                float tmp = fltMin;
                fltMin = fltMax;
                fltMax = tmp;
            }
            // The step is computed in double, but fltMin and fltMax arrive as float.
            double fltDelta = (fltMax - fltMin) / nBins; // 间隔
            for (Int32 i = 0; i < nCount; i++)
            {
                // Each value is cast to float before being stored, so this double overload has
                // only float precision and matches the float overload value for value.
                pXData[i] = (float)(fltMin + (i + iStart) * fltDelta);
            }
        }
    }
}
