/*
 * Output signal that holds a rain-flow result, with all of its settings kept in the
 * m_RainStreamParam of its RainFlowAttri. The properties read and write that parameter set, and
 * changing the bin counts also updates the stored analysis block size. An offline read takes the
 * single stored block of m_nAveBins + 1 floats, cuts out the requested slice, and builds matching
 * X values from either the auto or the manual mean range. Real-time reads are left to the base
 * Signal.
 */
using System;
using System.Collections.Generic;
using Header = Algorithm.SignalHeader;

namespace Algorithm
{
    public class RainFlowMeanSignal : Signal
    {
        /// <summary>
        /// 构造函数，初始化
        /// </summary>
        public RainFlowMeanSignal()
        {
            // GetRainFlowAttri and GetRainFlowHeader cast back to these rain-flow types, so
            // replacing either object with another type makes those casts throw
            // InvalidCastException.
            m_Header = new RainFlowHeader();
            m_SignalAttri = new RainFlowAttri();
            m_SignalAttri.m_SignalType = 61; // RainFlow;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
            m_SignalAttri.m_IsAutoGetScale = false;
            m_SignalAttri.m_MinScaleValue = 0;
            m_DataBuffer = new DataBuffer(1);
        }

        public RainFlowAttri GetRainFlowAttri()
        {
            return (RainFlowAttri)m_SignalAttri;
        }
 
        public RainFlowHeader GetRainFlowHeader()
        {
            return (RainFlowHeader)m_Header;
        }

        /// <summary>
        /// 最大屏幕显示点数
        /// </summary>
        /// <returns></returns>
        public override int GetMaxScreenSize()
        {
            // Uses one screen point per mean bin, so the display width follows m_nAveBins rather
            // than the stored block size.
            RainFlowParam param = GetRainFlowAttri().m_RainStreamParam;
            return param.m_nAveBins;
        }
        /// <summary>
        /// 是否使用均值
        /// </summary>
        public bool RainFlowAveType
        {
            set
            {
                // Each setter below writes into m_RainStreamParam only when the attribute exists
                // and the value differs; the getters read it without a null check.
                RainFlowAttri pAvgStreamAttri = GetRainFlowAttri();
                if (pAvgStreamAttri != null && value != pAvgStreamAttri.m_RainStreamParam.AveEnable)
                {
                    pAvgStreamAttri.m_RainStreamParam.AveEnable = value;
                }
            }
            get { return GetRainFlowAttri().m_RainStreamParam.AveEnable; }
        }
        /// <summary>
        /// 是否使用幅值
        /// </summary>
        public bool RainFlowMagType
        {
            set
            {
                RainFlowAttri pAvgStreamAttri = GetRainFlowAttri();
                if (pAvgStreamAttri != null && value != pAvgStreamAttri.m_RainStreamParam.MagEnable)
                {
                    pAvgStreamAttri.m_RainStreamParam.MagEnable = value;
                }
            }
            get { return GetRainFlowAttri().m_RainStreamParam.MagEnable; }
        }
        /// <summary>
        /// 类型
        /// </summary>
        public int RainFlowType
        {
            set
            {
                RainFlowAttri pAvgStreamAttri = GetRainFlowAttri();
                if (pAvgStreamAttri != null && value != pAvgStreamAttri.m_RainStreamParam.m_RainFlowType)
                {
                    pAvgStreamAttri.m_RainStreamParam.m_RainFlowType = value;
                }
            }
            get { return GetRainFlowAttri().m_RainStreamParam.m_RainFlowType; }
        }


        /// <summary>
        /// 计算时的动态平均类型（是否需要求平均值 ，以及平均时选用的方式） （0 不求平均；> 0 为求每一块时的动态平均；< 0 为实时求动态平均）
        /// </summary>
        public int RainFlowCalType
        {
            set
            {
                RainFlowAttri pAvgStreamAttri = GetRainFlowAttri();
                if (pAvgStreamAttri != null && value != pAvgStreamAttri.m_RainStreamParam.m_RainFlowCalType)
                {
                    pAvgStreamAttri.m_RainStreamParam.m_RainFlowCalType = value;
                }
            }
            get { return GetRainFlowAttri().m_RainStreamParam.m_RainFlowCalType; }
        }

        /// <summary>
        /// 幅值轴间隔
        /// </summary>
        public int MagBin
        {
            set
            {
                RainFlowAttri pAvgStreamAttri = GetRainFlowAttri();
                if (pAvgStreamAttri != null && value != pAvgStreamAttri.m_RainStreamParam.m_nMagBins)
                {
                    pAvgStreamAttri.m_RainStreamParam.m_nMagBins = value;
                    // The analysis block size is kept equal to magnitude bins times mean bins, so
                    // 20 and 32 bins give 640. Only MagBin and AveBin refresh it, so change the
                    // bin counts through these setters.
                    pAvgStreamAttri.m_AnalysisBlockSize = pAvgStreamAttri.m_RainStreamParam.m_nMagBins * pAvgStreamAttri.m_RainStreamParam.m_nAveBins;
                }
            }
            get { return GetRainFlowAttri().m_RainStreamParam.m_nMagBins; }
        }
        /// <summary>
        /// 均值轴间隔
        /// </summary>
        public int AveBin
        {
            set
            {
                RainFlowAttri pAvgStreamAttri = GetRainFlowAttri();
                if (pAvgStreamAttri != null && value != pAvgStreamAttri.m_RainStreamParam.m_nAveBins)
                {
                    pAvgStreamAttri.m_RainStreamParam.m_nAveBins = value;
                    pAvgStreamAttri.m_AnalysisBlockSize = pAvgStreamAttri.m_RainStreamParam.m_nMagBins *pAvgStreamAttri.m_RainStreamParam.m_nAveBins;
                }
            }
            get { return GetRainFlowAttri().m_RainStreamParam.m_nAveBins; }
        }

        /// <summary>
        /// 幅值轴是否自动缩放
        /// </summary>
        public bool IsAutoMag
        {
            set
            {
                RainFlowAttri pAvgStreamAttri = GetRainFlowAttri();
                if (pAvgStreamAttri != null && value != pAvgStreamAttri.m_RainStreamParam.MageAutoScale)
                {
                    pAvgStreamAttri.m_RainStreamParam.MageAutoScale = value;
                }
            }
            get { return GetRainFlowAttri().m_RainStreamParam.MageAutoScale; }
        }
        /// <summary>
        /// 幅值轴Min范围
        /// </summary>
        public float MagMinValue
        {
            set
            {
                RainFlowAttri pAvgStreamAttri = GetRainFlowAttri();
                if (pAvgStreamAttri != null && value != pAvgStreamAttri.m_RainStreamParam.MagMinValue)
                {
                    pAvgStreamAttri.m_RainStreamParam.MagMinValue = value;
                }
            }
            get { return GetRainFlowAttri().m_RainStreamParam.MagMinValue; }
        }
        /// <summary>
        /// 幅值轴Max范围
        /// </summary>
        public float MagMaxValue
        {
            set
            {
                RainFlowAttri pAvgStreamAttri = GetRainFlowAttri();
                if (pAvgStreamAttri != null && value != pAvgStreamAttri.m_RainStreamParam.MagMaxValue)
                {
                    pAvgStreamAttri.m_RainStreamParam.MagMaxValue = value;
                }
            }
            get { return GetRainFlowAttri().m_RainStreamParam.MagMaxValue; }
        }

        /// <summary>
        /// 均值轴是否自动缩放
        /// </summary>

        public bool IsAutoAve
        {
            set
            {
                RainFlowAttri pAvgStreamAttri = GetRainFlowAttri();
                if (pAvgStreamAttri != null && value != pAvgStreamAttri.m_RainStreamParam.AveAutoScale)
                {
                    pAvgStreamAttri.m_RainStreamParam.AveAutoScale = value;
                }
            }
            get { return GetRainFlowAttri().m_RainStreamParam.AveAutoScale; }
        }

        /// <summary>
        /// 均值轴Min范围
        /// </summary>
        public float AveMinValue
        {
            set
            {
                RainFlowAttri pAvgStreamAttri = GetRainFlowAttri();
                if (pAvgStreamAttri != null && value != pAvgStreamAttri.m_RainStreamParam.AveMinValue)
                {
                    pAvgStreamAttri.m_RainStreamParam.AveMinValue = value;
                }
            }
            get { return GetRainFlowAttri().m_RainStreamParam.AveMinValue; }
        }
        /// <summary>
        /// 均值轴Max范围
        /// </summary>
        public float AveMaxValue
        {
            set
            {
                RainFlowAttri pAvgStreamAttri = GetRainFlowAttri();
                if (pAvgStreamAttri != null && value != pAvgStreamAttri.m_RainStreamParam.AveMaxValue)
                {
                    pAvgStreamAttri.m_RainStreamParam.AveMaxValue = value;
                }
            }
            get { return GetRainFlowAttri().m_RainStreamParam.AveMaxValue; }
        }

        /// <summary>
        /// 获取坐标轴单位
        /// </summary>
        /// <returns>返回单位:pAvgStream，返回默认，方便绘图处理特殊状况</returns>
        public override string GetXUnit()
        {
            List<Signal> lstSources = GetSourceSignals();
            if (lstSources.Count > 0)
            {
                // The X axis carries mean values, so it takes the unit of the first source signal,
                // and the base unit is used when there is no source.
                return lstSources[0].GetUnit();
            }            
            return base.GetXUnit();
        }

        public override void InitMemoryBufferCount()
        {
            // Offline reads always use block 0, so one block buffer is enough; its element size
            // comes from the buffer's serial type.
            int iCount = 1;
            int nSize = m_DataBuffer.GetSerialType();
            m_DataBuffer.SetBlockBufferSize(iCount, nSize);
        }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            // Only one block is kept, so any requested block index is read as block 0.
            nBlockIndex = 0;
            // 实时由基类完成
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }
            if (m_DataOperator == null)
            {
                // With no data operator nothing can be read: null arrays become empty ones,
                // non-null arrays are left as passed, and 0 is returned.
                lstYData = lstYData == null ? new float[0] : lstYData;
                lstXData = lstXData == null ? new float[0] : lstXData;
                return 0;
            }
            // 离线读数据
            RainFlowAttri pAvgStreamAttri = GetRainFlowAttri();
            RainFlowParam param = pAvgStreamAttri.m_RainStreamParam;
            // The stored block holds m_nAveBins + 1 floats. The start wraps into that range and
            // the count is clipped to its end: 10 bins give 11 values, so iStart 13 becomes 2 and
            // a request for 20 values returns 9.
            int nSize = param.m_nAveBins +1;
            iStart = iStart % (nSize);
            if (iStart + nCount > nSize)
            {
                nCount = nSize - iStart ;
            }
            // 根据文件名读取数据块
            byte[] buff;
            int nBytes = m_DataOperator.ReadBlockData(nBlockIndex, out buff, 0);
            // A block whose byte length is not nSize floats of 4 bytes each is rejected, and empty
            // arrays are returned.
            if (nBytes == 0 || buff.Length != ((nSize) * 4))
            {
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }
            lstYData = new float[nCount];
            // The slice is copied byte by byte from offset iStart * 4, which is float index
            // iStart.
            System.Buffer.BlockCopy(buff, iStart * 4, lstYData, 0, nCount * 4);

            float fltMin;
            float fltMax;
            GetMinMaxAve(out fltMin, out fltMax);
            // X gets one more value than Y, so each Y value sits between two X values. With a
            // range of 0 to 10, 10 bins, iStart 2 and 9 values, X is 2, 3, and so on up to 11.
            lstXData = new float[nCount+1];
            GetXData(fltMin, fltMax, pAvgStreamAttri.m_RainStreamParam.m_nAveBins, iStart, lstXData.Length, lstXData);

            return nCount;
        }
        /// <summary>
        /// 获取均值X轴最大最小值
        /// </summary>
        /// <param name="fltMin">出参最小</param>
        /// <param name="fltMax">出参最大</param>
        private void GetMinMaxAve(out float fltMin, out float fltMax)
        {
            RainFlowAttri pAvgStreamAttri = GetRainFlowAttri();
            // The choice between the auto range and the manual mean range depends on the mean
            // auto-scale flag.
            if (pAvgStreamAttri.m_RainStreamParam.AveAutoScale)
            {
                fltMin = pAvgStreamAttri.m_AutoScaleHelper.m_MinAve;
                fltMax = pAvgStreamAttri.m_AutoScaleHelper.m_MaxAve;
            }
            else
            {
                fltMin = pAvgStreamAttri.m_RainStreamParam.AveMinValue;
                fltMax = pAvgStreamAttri.m_RainStreamParam.AveMaxValue;
            }
        }

        /// <summary>
        /// 获取X轴数据
        /// </summary>
        /// <param name="fltMin">最小</param>
        /// <param name="fltMax">最大</param>
        /// <param name="nBins">区间数</param>
        /// <param name="iStart">起始</param>
        /// <param name="nCount">大小</param>
        /// <param name="pXData">出参X轴数据</param>
        public void GetXData(float fltMin, float fltMax, int nBins, int iStart, int nCount, float[] pXData)
        {
            // Returns without writing when there are no bins or the range is empty, leaving pXData
            // as it was. A reversed range is swapped so the values rise.
            if (nBins <= 0 || Math.Abs(fltMin - fltMax) < 0.0000000001)
            {
                return;
            }
            if (fltMax < fltMin)
            {
                float temp = fltMin;
                fltMin = fltMax;
                fltMax = temp;
            }
            // Value i is min + (i + iStart) * step, so iStart shifts the sequence to match a
            // slice. For example, min 10, max -10 and 4 bins give step 5 after the swap, and
            // iStart 1 with 3 values yields -5, 0, 5; pXData must hold at least nCount elements.
            double step = (fltMax - fltMin) / nBins;
            for (int i = 0; i < nCount; i++)
            {
                pXData[i] = (float)(fltMin + ( i+ iStart) * step);
            }
        }
        /// <summary>
        /// 获取X轴数据
        /// </summary>
        /// <param name="fltMin">最小</param>
        /// <param name="fltMax">最大</param>
        /// <param name="nBins">区间数</param>
        /// <param name="iStart">起始</param>
        /// <param name="nCount">大小</param>
        /// <param name="pXData">出参X轴数据</param>
        public void GetXData(float fltMin, float fltMax, int nBins, int iStart, int nCount, double[] pXData)
        {
            if (nBins <= 0 || Math.Abs(fltMin - fltMax) < 0.0000000001)
            {
                return;
            }
            if (fltMax < fltMin)
            {
                float temp = fltMin;
                fltMin = fltMax;
                fltMax = temp;
            }
            double step = (fltMax - fltMin) / nBins;
            for (int i = 0; i < nCount; i++)
            {
                // Each value is cast to float before it is stored, so this overload gives the same
                // values as the float one.
                pXData[i] = (float)(fltMin + (i + iStart) * step);
            }
        }
    }


}
