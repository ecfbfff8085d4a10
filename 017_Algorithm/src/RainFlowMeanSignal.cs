/*
 * Serves the mean-value rain-flow chart by keeping its settings in a RainFlowAttri and its header
 * in a RainFlowHeader, both created by the constructor. The properties read and write fields of
 * the attribute's m_RainStreamParam, and changing MagBin or AveBin also recomputes
 * m_AnalysisBlockSize. When the signal is not real-time, ReadBlockDataFromFile reads one stored
 * block of m_nAveBins + 1 floats through m_DataOperator and cuts out the requested window as Y
 * values. It then builds matching X values from the mean-axis range picked by GetMinMaxAve and
 * spaced by GetXData. In real time it hands the read to the base class.
 */
using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 均值雨流图的信号源类，保存和雨流图计算相关的属性、计算方法等
    /// </summary>
    public class RainFlowMeanSignal : Signal
    {
        /// <summary>
        /// 构造函数，初始化各个变量，并构建一些信号的属性数据 
        /// </summary>
        public RainFlowMeanSignal()
        {
            //初始化参量信息
            this.m_SignalAttri = new RainFlowAttri();
            this.m_SignalAttri.m_SignalType = 61;
            this.m_Header = new RainFlowHeader();
            this.m_DataBuffer = new DataBuffer(1);

            //初始化判断类
            this.m_SignalAttri.m_IsAutoGetScale = false;
            this.m_SignalAttri.m_MinScaleValue = 0;
            this.m_SignalAttri.m_IsInside = false;
            this.m_SignalAttri.m_IsStoreData = true;

            return;
        }


        /// <summary>
        /// 获取雨流图的属性数据，用户存储频谱相关信息
        /// </summary>
        /// <returns>属性类的指针</returns>
        public RainFlowAttri GetRainFlowAttri()
        {
            // The cast relies on m_SignalAttri still holding the RainFlowAttri created in the
            // constructor; any other attribute type would make it throw InvalidCastException.
            return (RainFlowAttri)this.m_SignalAttri;

        }

        /// <summary>
        /// 获取雨流图的属性头数据，用户存储频谱相关信息
        /// </summary>
        /// <returns>属性头的指针</returns>
        public RainFlowHeader GetRainFlowHeader()
        {
            return (RainFlowHeader)this.m_Header;
        }


        /// <summary>
        /// 获取最大的屏幕大小
        /// </summary>
        /// <returns>返回液的最大的信号</returns>
        public override int GetMaxScreenSize()
        {
            RainFlowParam param = ((RainFlowAttri)this.m_SignalAttri).m_RainStreamParam;
            // The widest screen equals the number of mean bins, since the mean values form this
            // chart's horizontal axis.
            return param.m_nAveBins;

        }


        /// <summary>
        /// 均值雨流图的计算类型（分幅、没有分幅）
        /// </summary>
        public bool RainFlowAveType
        {
            get
            {
                return this.GetRainFlowAttri().m_RainStreamParam.AveEnable;
            }
            set
            {
                RainFlowAttri attri = this.GetRainFlowAttri();
                // Every setter below follows this pattern: it writes only when attri exists and
                // the value actually changes, so assigning the current value does nothing.
                if (attri != null && value != attri.m_RainStreamParam.AveEnable)
                {
                    attri.m_RainStreamParam.AveEnable = value;
                }
            }
        }

        /// <summary>
        /// 均值雨流图的计算类型（分幅、没有分幅）
        /// </summary>
        public bool RainFlowMagType
        {
            get
            {
                return this.GetRainFlowAttri().m_RainStreamParam.MagEnable;
            }
            set
            {
                RainFlowAttri attri = this.GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.MagEnable)
                {
                    attri.m_RainStreamParam.MagEnable = value;
                }
            }
        }



        /// <summary>
        /// 拥有雨流图的雨流图类型（3D、2D等）
        /// </summary>
        public int RainFlowType
        {
            get
            {
                return this.GetRainFlowAttri().m_RainStreamParam.m_RainFlowType;
            }
            set
            {
                RainFlowAttri attri = this.GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.m_RainFlowType)
                {
                    attri.m_RainStreamParam.m_RainFlowType = value;
                }
            }
        }

        /// <summary>
        /// 获取和设置均值雨流图的计算方式（如果直接，中间差值等）
        /// </summary>
        public int RainFlowCalType
        {
            get
            {
                return this.GetRainFlowAttri().m_RainStreamParam.m_RainFlowCalType;
            }
            set
            {
                RainFlowAttri attri = this.GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.m_RainFlowCalType)
                {
                    attri.m_RainStreamParam.m_RainFlowCalType = value;
                }
            }
        }

        /// <summary>
        /// 获取和设置均值（幅值）的个数
        /// </summary>
        public int MagBin
        {
            get
            {
                return this.GetRainFlowAttri().m_RainStreamParam.m_nMagBins;
            }
            set
            {
                RainFlowAttri attri = this.GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.m_nMagBins)
                {
                    attri.m_RainStreamParam.m_nMagBins = value;
                    // The analysis block size is kept as the product of both bin counts, e.g. 10
                    // magnitude bins and 20 mean bins give 200.
                    attri.m_AnalysisBlockSize = attri.m_RainStreamParam.m_nMagBins * attri.m_RainStreamParam.m_nAveBins;
                }
            }
        }

        /// <summary>
        /// 获取和设置均值的个数
        /// </summary>
        public int AveBin
        {
            get
            {
                return this.GetRainFlowAttri().m_RainStreamParam.m_nAveBins;
            }
            set
            {
                RainFlowAttri attri = this.GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.m_nAveBins)
                {
                    attri.m_RainStreamParam.m_nAveBins = value;
                    // Same recomputation as in MagBin, so the product stays correct whichever of
                    // the two counts is set first.
                    attri.m_AnalysisBlockSize = attri.m_RainStreamParam.m_nMagBins * attri.m_RainStreamParam.m_nAveBins;
                }
            }
        }

        /// <summary>
        /// 获取和设置均值是否是自动标度，并且自动获取标度值
        /// </summary>
        public bool IsAutoMag
        {
            get
            {
                return this.GetRainFlowAttri().m_RainStreamParam.MageAutoScale;
            }
            set
            {
                RainFlowAttri attri = this.GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.MageAutoScale)
                {
                    attri.m_RainStreamParam.MageAutoScale = value;
                }
            }
        }


        /// <summary>
        /// 不进行自动标度的情况下，获取和设置幅值雨流图的最小值
        /// </summary>
        public float MagMinValue
        {
            get
            {
                return this.GetRainFlowAttri().m_RainStreamParam.MagMinValue;
            }
            set
            {
                RainFlowAttri attri = this.GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.MagMinValue)
                {
                    attri.m_RainStreamParam.MagMinValue = value;
                }
            }
        }


        /// <summary>
        /// 不进行自动标度的情况下，获取和设置幅值雨流图的最大值
        /// </summary>
        public float MagMaxValue
        {
            get
            {
                return this.GetRainFlowAttri().m_RainStreamParam.MagMaxValue;
            }
            set
            {
                RainFlowAttri attri = this.GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.MagMaxValue)
                {
                    attri.m_RainStreamParam.MagMaxValue = value;
                }
            }
        }

        /// <summary>
        /// 获取和设置均值是否是自动标度，并且自动获取标度值
        /// </summary>
        public bool IsAutoAve
        {
            get
            {
                return this.GetRainFlowAttri().m_RainStreamParam.AveAutoScale;
            }
            set
            {
                RainFlowAttri attri = this.GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.AveAutoScale)
                {
                    attri.m_RainStreamParam.AveAutoScale = value;
                }
            }
        }


        /// <summary>
        /// 不进行自动标度的情况下，获取和设置幅值雨流图的最小值
        /// </summary>
        public float AveMinValue
        {
            get
            {
                return this.GetRainFlowAttri().m_RainStreamParam.AveMinValue;
            }
            set
            {
                RainFlowAttri attri = this.GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.AveMinValue)
                {
                    attri.m_RainStreamParam.AveMinValue = value;
                }
            }
        }

        /// <summary>
        /// 不进行自动标度的情况下，获取和设置幅值雨流图的最大值
        /// </summary>
        public float AveMaxValue
        {
            get
            {
                return this.GetRainFlowAttri().m_RainStreamParam.AveMaxValue;
            }
            set
            {
                RainFlowAttri attri = this.GetRainFlowAttri();
                if (attri != null && value != attri.m_RainStreamParam.AveMaxValue)
                {
                    attri.m_RainStreamParam.AveMaxValue = value;
                }
            }
        }


        /// <summary>
        /// 获取信号的X轴单位，如果有源信号，则获取源信号类型
        /// </summary>
        /// <returns>X轴的单位</returns>
        public override string GetXUnit()
        {
            // The horizontal axis holds mean values of the source signal, so the unit comes from
            // the first source's own unit (GetUnit, not its X unit).
            List<Signal> lstSignal = base.GetSourceSignals();
            if (lstSignal.Count > 0)
            {
                return lstSignal[0].GetUnit();
            }

            // Without any source signal, the base class decides the unit.
            return base.GetXUnit();
        }

        /// <summary>
        /// 初始化分块数据（设置分块字节区间数据）
        /// </summary>
        public override void InitMemoryBufferCount()
        {
            int lenPos, lenRec;
            lenPos = 1;
            // The record length is taken from the buffer's serial type, while the position length
            // stays fixed at 1.
            lenRec = this.m_DataBuffer.GetSerialType();

            this.m_DataBuffer.SetBlockBufferSize(lenPos, lenRec);
        }

        /// <summary>
        /// 读取数据块，对外的接口,该块数据可以是存储到存储器后面，为解决存储过程中，
        /// 出现编辑问题，需要将存储数据增加存储结尾，防止读取过程中出过问题，
        /// 同时，事件类存储的时候需要考虑冲突等。
        /// </summary>
        /// <param name="nBlockIndex"> 数据具体存储到那个区块*</param>
        /// <param name="iStart">数据的起始位置索引</param>
        /// <param name="nCount">数据的长度索引</param>
        /// <param name="lstYData">循环雨流图的幅值数据</param>
        /// <param name="lstXData">循环雨流图的均值数据</param>
        /// <returns>实际数据的读取长度</returns>
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount,ref float[] lstYData,ref float[] lstXData)
        {
            // The caller's block index is discarded; only block 0 is read, and the real-time path
            // at the end also receives 0.
            nBlockIndex = 0;

            int lenBlock;   //数据每行的长度
            byte[] byteData = null;     //大块读取的数组临时数据
          

	        //不是实时采集的情况下，直接读取数据（主要用于存储）
            if (!this.m_SignalAttri.m_IsRealTime)
            {
                // With no data operator, arrays the caller passed in are left as they were; only
                // null ones are replaced by empty arrays.
                if (this.m_DataOperator == null)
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

                RainFlowAttri attri = this.GetRainFlowAttri();
                RainFlowParam param = attri.m_RainStreamParam;

                //本次存储的总长度
                lenBlock = param.m_nAveBins + 1;
               //开始位置
                iStart %= lenBlock;
                //存储的数据是回环的数据，所以可能出现切割的情况
                if (iStart + nCount > lenBlock)
                {
                    // The window is clipped at the block's end rather than wrapping, e.g. iStart 4
                    // with nCount 30 in a 21-long block becomes nCount 17.
                    nCount = lenBlock - iStart;
                }


                //读取数据到临时存储的数组
                int lenRet = this.m_DataOperator.ReadBlockData(nBlockIndex, out byteData, 0);
                // A failed or empty read gives empty arrays and a count of 0.
                if (lenRet == 0)
                {
                    lstYData = new float[0];
                    lstXData = new float[0];
                    return 0;
                }
                // The block must be exactly lenBlock floats at 4 bytes each; any other size is
                // treated as no data.
                if (byteData.Length != lenBlock * 4)
                {
                    lstYData = new float[0];
                    lstXData = new float[0];
                    return 0;
                }

                //读取数据
                lstYData = new float[nCount ];
                // BlockCopy offsets and lengths are in bytes, hence the factor of 4 per float.
                Buffer.BlockCopy(byteData, iStart * 4, lstYData, 0, nCount * 4);

                //获取雨流图的数据信息
                GetMinMaxAve(out float fltMin, out float fltMax);
                // X gets one more entry than Y, so each Y value sits between two X edges, e.g. Y
                // for bins 4 to 6 gets X edges at bins 4 to 7.
                lstXData = new float[nCount + 1];
                // If GetXData returns early (zero range or no bins), lstXData keeps the zeros of
                // its fresh allocation.
                this.GetXData(fltMin,fltMax, param.m_nAveBins, iStart, lstXData.Length, lstXData);

                // The clipped count is returned, not the requested one.
                return nCount;
            }


            return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
        }

        /// <summary>
        /// 获取求效值雨雨流图的最大值和最小值
        /// </summary>
        /// <returns>最大值和最小值</returns>
        private void GetMinMaxAve(out float fltMin, out float fltMax)
        {
            RainFlowAttri attri = this.GetRainFlowAttri();

            //如果不是自动缩放，则从设置的参数中获取数据
            if (!attri.m_RainStreamParam.AveAutoScale)
            {
                fltMin = attri.m_RainStreamParam.AveMinValue;
                fltMax = attri.m_RainStreamParam.AveMaxValue;
            }
            else//如果是自动缩放，则从自动标度限度中读取数据
            {
                // With auto scale on, the limits come from the auto-scale helper's tracked mean
                // minimum and maximum.
                fltMin = attri.m_AutoScaleHelper.m_MinAve;
                fltMax = attri.m_AutoScaleHelper.m_MaxAve;
            }

        }

        /// <summary>
        /// 获取横坐标的间隔值
        /// </summary>
        /// <param name="fltMin">横坐标刻度的最小值</param>
        /// <param name="fltMax">横坐标刻度最大值</param>
        /// <param name="nBins">将横坐标分成的刻度数目</param>
        /// <param name="iStart">数据开始刻度点</param>
        /// <param name="nCount">数据的长度</param>
        /// <param name="pXData">横坐标数据</param>
        public void GetXData(float fltMin, float fltMax, int nBins, int iStart, int nCount, float[] pXData)
        {
            float fltTemp;
            double fltInterval;
            int i;

            // Reversed limits are swapped so the interval is always non-negative.
            if (fltMax < fltMin)
            {
                fltTemp = fltMax;
                fltMax = fltMin;
                fltMin = fltTemp;
            }

            if (nBins <= 0)
            {
                return;
            }

            // A range narrower than 1e-10 would give a useless spacing, so pXData is left
            // untouched.
            if (Math.Abs(fltMin - fltMax) < 1e-10)
            {
                return;
            }

            // E.g. 0 to 100 with 20 bins gives an interval of 5.
            fltInterval = (fltMax - fltMin) / (nBins );


            for (i = 0; i < nCount; i++)
            {
                // Each value is the bin edge at i + iStart, e.g. with interval 5 and iStart 4 the
                // entries are 20, 25, 30 and onward; pXData must hold at least nCount entries.
                pXData[i] = (float)(fltMin + (i + iStart) * fltInterval);
            }

            return;

        }


        /// <summary>
        /// 获取横坐标的间隔值
        /// </summary>
        /// <param name="fltMin">横坐标刻度的最小值</param>
        /// <param name="fltMax">横坐标刻度最大值</param>
        /// <param name="nBins">将横坐标分成的刻度数目</param>
        /// <param name="iStart">数据开始刻度点</param>
        /// <param name="nCount">数据的长度</param>
        /// <param name="pXData">横坐标数据</param>
        public void GetXData(float fltMin, float fltMax, int nBins, int iStart, int nCount, double[] pXData)
        {
            float fltTemp;
            double fltInterval;
            int i;

            // This overload tests the zero range before swapping; because the test uses the
            // absolute difference, the result is the same as in the float overload.
            if (Math.Abs(fltMin - fltMax) < 1e-10)
            {
                return;
            }

            if (fltMax < fltMin)
            {
                fltTemp = fltMax;
                fltMax = fltMin;
                fltMin = fltTemp;

            }

            if (nBins <= 0)
            {
                return;
            }

            // The spacing here is the range divided by the number of bins, as in the float
            // overload. For example, 0 to 100 with 5 bins gives 20.
            fltInterval = (fltMax - fltMin) / (nBins);

            for (i = 0; i < nCount; i++)
            {
                // The value is cast to float before it is stored in the double array, so results
                // carry only float precision, matching the float overload.
                pXData[i] = (float)(fltMin + (i + iStart) * fltInterval);
            }

            return ;

        }

    }
}
