/*
 * Exposes a rain-flow result signal whose settings live in a RainFlowAttri held as the base
 * signal's attribute object and whose stored data is one block of magnitude-bin values. The
 * constructor installs the rain-flow header and attribute objects and a one-slot data buffer. The
 * properties read and write fields of the attribute's m_RainStreamParam. ReadBlockDataFromFile
 * slices the stored block for display and pairs it with bin-edge X values. Those X values come
 * from GetXData over the magnitude range picked by GetMinMaxMage, which uses either the fixed
 * range or the auto-scale range.
 */
using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 降雨流
    /// </summary>
    public class RainFlowRangeSignal : Algorithm.Signal
    {
        public RainFlowRangeSignal()
            : base()
        {
            // Calls a method whose body is empty, so this line has no effect on the signal's
            // state.
            UpdateSignalFlowDir();
            // The header and attribute are replaced with rain-flow types so that the casts in
            // GetRainFlowAttri and GetRainFlowHeader succeed on a freshly constructed signal.
            m_Header = new RainFlowHeader();
            m_SignalAttri = new RainFlowAttri();
            // Fixed type code for this kind of signal; the remaining flags mark it as not
            // internal, storing its data, and using a manual scale whose minimum starts at zero.
            m_SignalAttri.m_SignalType = 60;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
            m_SignalAttri.m_IsAutoGetScale = false;
            m_SignalAttri.m_MinScaleValue = 0;
            // One-slot buffer; InitMemoryBufferCount later resizes it to a single buffer.
            m_DataBuffer = new DataBuffer(1);
        }
        // 混淆器生成的初始化辅助方法（原程序集中缺失），这里不做任何事
        private void UpdateSignalFlowDir() { }
        public RainFlowAttri GetRainFlowAttri()
        {
            // Uses "as", so this returns null rather than throwing when the attribute object is
            // not a RainFlowAttri; the property setters below check for that null and do nothing.
            return m_SignalAttri as RainFlowAttri;
        }
        public RainFlowHeader GetRainFlowHeader()
        {
            // Returns null when the header is not a RainFlowHeader.
            return m_Header as RainFlowHeader;
        }
        /// <summary>
        /// 取得最大分辨率
        /// </summary>
        /// <returns></returns>
        public override int GetMaxScreenSize()
        {
            // Uses a direct cast, so this throws InvalidCastException instead of returning null
            // when the attribute is of another type.
            RainFlowParam sttRainFlowSetting = ((RainFlowAttri)m_SignalAttri).m_RainStreamParam;
            // The maximum screen size equals the number of magnitude bins, e.g. 64 bins gives 64.
            return sttRainFlowSetting.m_nMagBins;
        }
        /// <summary>
        /// 是否计算平均类型
        /// </summary>
        public bool RainFlowAveType
        {
            get
            {
                return GetRainFlowAttri().m_RainStreamParam.AveEnable;
            }
            set
            {

                // Each setter in this class follows the same pattern: it fetches the attribute,
                // returns silently if it is not a RainFlowAttri, and writes the field only when
                // the value differs.
                RainFlowAttri rainFlowAttri = this.GetRainFlowAttri();
                if (null == rainFlowAttri)
                    return;

                // The comparison only skips a redundant write; nothing else happens on a change.
                if (value != rainFlowAttri.m_RainStreamParam.AveEnable)
                    rainFlowAttri.m_RainStreamParam.AveEnable = value;
            }
        }
        /// <summary>
        /// 是否计算幅值类型
        /// </summary>
        public bool RainFlowMagType
        { 
            get
            {
                return GetRainFlowAttri().m_RainStreamParam.MagEnable;
            }
            set
            {

                RainFlowAttri rainFlowAttri = this.GetRainFlowAttri();
                if (null == rainFlowAttri)
                    return;
                if (value != rainFlowAttri.m_RainStreamParam.MagEnable)
                    rainFlowAttri.m_RainStreamParam.MagEnable = value;
            }
        }
        /// <summary>
        /// 雨流类型
        /// </summary>
        public int RainFlowType
        {
            get
            {
                // The getter reads through the attribute with no null check, unlike the setter.
                return GetRainFlowAttri().m_RainStreamParam.m_RainFlowType;
            }
            set
            {

                RainFlowAttri rainFlowAttri = this.GetRainFlowAttri();
                if (null == rainFlowAttri)
                    return;
                if (value != rainFlowAttri.m_RainStreamParam.m_RainFlowType)
                    rainFlowAttri.m_RainStreamParam.m_RainFlowType = value;
            }
        }
        /// <summary>
        /// 雨流计算类型
        /// </summary>
        public int RainFlowCalType
        {
            get
            {
                return GetRainFlowAttri().m_RainStreamParam.m_RainFlowCalType;
            }
            set
            {

                RainFlowAttri rainFlowAttri = this.GetRainFlowAttri();
                if (null == rainFlowAttri)
                    return;
                if (value != rainFlowAttri.m_RainStreamParam.m_RainFlowCalType)
                    rainFlowAttri.m_RainStreamParam.m_RainFlowCalType = value;

            }
        }
        /// <summary>
        /// 每通道最大点数
        /// </summary>
        public int MagBin
        {
            get
            {
                return GetRainFlowAttri().m_RainStreamParam.m_nMagBins;
            }
            set
            {

                RainFlowAttri rainFlowAttri = this.GetRainFlowAttri();
                if (null == rainFlowAttri)
                    return;
                // Writing only on a change keeps the block-size recomputation below to actual
                // changes.
                if (value != rainFlowAttri.m_RainStreamParam.m_nMagBins)
                {
                    rainFlowAttri.m_RainStreamParam.m_nMagBins = value;
                    // Keeps the invariant that the analysis block size is magnitude bins times
                    // mean bins, e.g. 64 × 16 = 1024; AveBin maintains the same product.
                    rainFlowAttri.m_AnalysisBlockSize = rainFlowAttri.m_RainStreamParam.m_nMagBins * rainFlowAttri.m_RainStreamParam.m_nAveBins;
                }
            }
        }
        /// <summary>
        /// 均值分段数
        /// </summary>
        public int AveBin
        {
            get
            {
                return GetRainFlowAttri().m_RainStreamParam.m_nAveBins;
            }
            set
            {
                RainFlowAttri rainFlowAttri = this.GetRainFlowAttri();
                if (null == rainFlowAttri)
                    return;
                if (value != rainFlowAttri.m_RainStreamParam.m_nAveBins)
                {
                    rainFlowAttri.m_RainStreamParam.m_nAveBins = value;
                    // Same product as in MagBin, so the block size stays correct whichever bin
                    // count is set last.
                    rainFlowAttri.m_AnalysisBlockSize = rainFlowAttri.m_RainStreamParam.m_nMagBins * rainFlowAttri.m_RainStreamParam.m_nAveBins;
                }
            }
        }
        /// <summary>
        /// 幅值是否自动更新
        /// </summary>
        public bool IsAutoMag
        {
            get
            {
                // When this is true, GetMinMaxMage takes the X range from the auto-scale helper
                // and ignores MagMinValue and MagMaxValue.
                return GetRainFlowAttri().m_RainStreamParam.MageAutoScale;
            }
            set
            {
                RainFlowAttri rainFlowAttri = this.GetRainFlowAttri();
                if (null == rainFlowAttri)
                    return;

                if (value != rainFlowAttri.m_RainStreamParam.MageAutoScale)
                    rainFlowAttri.m_RainStreamParam.MageAutoScale = value;
            }
        }
        /// <summary>
        /// 自动更新时，幅值最小值
        /// </summary>
        public float MagMinValue
        {
            get
            {
                // Used as the left edge of the X axis only while IsAutoMag is false.
                return GetRainFlowAttri().m_RainStreamParam.MagMinValue;
            }
            set
            {
                RainFlowAttri rainFlowAttri = this.GetRainFlowAttri();
                if (null == rainFlowAttri)
                    return;
                if (value != rainFlowAttri.m_RainStreamParam.MagMinValue)
                    rainFlowAttri.m_RainStreamParam.MagMinValue = value;
            }
        }
        /// <summary>
        /// ，幅值最大值
        /// </summary>
        public float MagMaxValue
        {
            get
            {
                // Used as the right edge of the X axis only while IsAutoMag is false.
                return GetRainFlowAttri().m_RainStreamParam.MagMaxValue;
            }
            set
            {
                RainFlowAttri rainFlowAttri = this.GetRainFlowAttri();
                if (null == rainFlowAttri)
                    return;
                if (value != rainFlowAttri.m_RainStreamParam.MagMaxValue)
                    rainFlowAttri.m_RainStreamParam.MagMaxValue = value;
            }
        }
        /// <summary>
        /// 均值是否自动更新
        /// </summary>
        public bool IsAutoAve
        {
            get
            {
                return GetRainFlowAttri().m_RainStreamParam.AveAutoScale;
            }
            set
            {
                RainFlowAttri rainFlowAttri = this.GetRainFlowAttri();
                if (null == rainFlowAttri)
                    return;
                if (value != rainFlowAttri.m_RainStreamParam.AveAutoScale)
                    rainFlowAttri.m_RainStreamParam.AveAutoScale = value;
            }
        }
        /// <summary>
        /// 自动更新时，均值最小值
        /// </summary>
        public float AveMinValue
        {
            get
            {
                return GetRainFlowAttri().m_RainStreamParam.AveMinValue;
            }
            set
            {
                RainFlowAttri rainFlowAttri = this.GetRainFlowAttri();
                if (null == rainFlowAttri)
                    return;
                if (value != rainFlowAttri.m_RainStreamParam.AveMinValue)
                    rainFlowAttri.m_RainStreamParam.AveMinValue = value;
            }
        }
        /// <summary>
        /// 自动更新时，均值最大值
        /// </summary>
        public float AveMaxValue
        {
            get
            {
                return GetRainFlowAttri().m_RainStreamParam.AveMaxValue;
            }
            set
            {
                RainFlowAttri rainFlowAttri = this.GetRainFlowAttri();
                if (null == rainFlowAttri)
                    return;
                if (value != rainFlowAttri.m_RainStreamParam.AveMaxValue)
                    rainFlowAttri.m_RainStreamParam.AveMaxValue = value;
            }
        }

        /// <summary>
        /// 根据绑定的时序通道的更新的绑定横坐标
        /// </summary>
        public override string GetXUnit()
        {
            // The X unit follows the first source signal's unit; with no sources it falls back to
            // the base implementation.
            List<Signal> oSourceSignals = base.GetSourceSignals();
            if (oSourceSignals.Count > 0)
                return oSourceSignals[0].GetUnit();

            return base.GetXUnit();
        }
        /// <summary>
        /// 初始化缓冲
        /// </summary>
        public override void InitMemoryBufferCount()
        {
            // Only one buffer is kept, matching the single stored block that ReadBlockDataFromFile
            // always reads.
            int nBufferCount = 1;
            int nColumnSize = m_DataBuffer.GetSerialType();
            m_DataBuffer.SetBlockBufferSize(nBufferCount, nColumnSize);
        }
        /// <summary>
        /// 从文件读取数据
        /// </summary>
        /// <returns></returns>
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {

            // The caller's block index is ignored, so every read comes from block 0.
            nBlockIndex = 0;

            // 实时波形
            if (m_SignalAttri.m_IsRealTime)
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);

            // With no data operator, the method still hands back non-null arrays (empty ones if
            // the caller passed null) so callers can use Length safely; it reports 0 points.
            if (null == m_DataOperator)
            {
                if (null == lstYData)
                    lstYData = new float[0];
                if (lstXData == null)
                    lstXData = new float[0];
                return 0;
            }

            RainFlowAttri rainFlowAttri = GetRainFlowAttri();


            RainFlowParam sttRainFlowSetting = rainFlowAttri.m_RainStreamParam;

            float fltMin, fltMax;
            GetMinMaxMage(out fltMin, out fltMax);

            // The stored block holds one value more than the number of magnitude bins, e.g. 64
            // bins means 65 floats.
            int DataPointCount = sttRainFlowSetting.m_nMagBins + 1;

            // Wraps the start into the block, e.g. with 65 points a start of 70 becomes 5.
            iStart = iStart % DataPointCount;

            // Clamps the count to the end of the block, e.g. start 5 with a request of 100 gives
            // 60 values.
            if (iStart + nCount > DataPointCount)
                nCount = DataPointCount - iStart;

            // 读取整个数据块
            byte[] bufferData = null;
            int nRead = m_DataOperator.ReadBlockData(nBlockIndex, out bufferData, 0);
            // The block must be exactly DataPointCount floats, e.g. 65 × 4 = 260 bytes; any other
            // size yields empty arrays and 0, e.g. after the bin count has changed since the data
            // was stored.
            if (nRead == 0 || bufferData.Length != DataPointCount * sizeof(float))
            {
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }

            lstYData = new float[nCount];
            // Copies raw bytes straight into the float array, so the stored block is taken as
            // packed floats in the machine's byte order.
            Buffer.BlockCopy(bufferData, iStart * sizeof(float), lstYData, 0, nCount * sizeof(float));

            // X gets one element more than Y, so its values act as bin edges around the returned Y
            // values.
            lstXData = new float[nCount + 1];
            // If GetXData returns early because the range is empty or there are no bins, lstXData
            // stays all zeros.
            GetXData(fltMin, fltMax, sttRainFlowSetting.m_nMagBins, iStart, lstXData.Length, lstXData);

            return nCount;
        }
        /// <summary>
        /// 在显示区域横坐标为均值时的得到最小值和最大值
        /// </summary>
        /// <returns></returns>
        private void GetMinMaxMage(out float fltMin, out float fltMax)
        {

            RainFlowAttri rainFlowAttri = GetRainFlowAttri();
            // In manual mode the user's fixed range is used; otherwise the range tracked by the
            // auto-scale helper is used.
            if (!(rainFlowAttri.m_RainStreamParam.MageAutoScale))
            {
                fltMin = rainFlowAttri.m_RainStreamParam.MagMinValue;
                fltMax = rainFlowAttri.m_RainStreamParam.MagMaxValue;
            }
            else
            {
                fltMin = rainFlowAttri.m_AutoScaleHelper.m_MinMage;
                fltMax = rainFlowAttri.m_AutoScaleHelper.m_MaxMage;
            }

        }
        /// <summary>
        /// 获得横坐标数
        /// </summary>
        /// <param name="fltMin"></param>
        /// <param name="fltMax"></param>
        /// <param name="nBins"></param>
        /// <param name="iStart"></param>
        /// <param name="nCount"></param>
        /// <param name="pXData"></param>
        public void GetXData(float fltMin, float fltMax, int nBins, int iStart, int nCount, float[] pXData)
        {
            // On zero or negative bins, or a min equal to max within 1E-10, the array is left
            // untouched rather than divided by zero.
            if (nBins <= 0)
                return;
            if (Math.Abs(fltMin - fltMax) < 1E-10)
                return;
            // A reversed range is swapped so the values always ascend.
            if (fltMax < fltMin)
            {
                float fltTemp = fltMin;
                fltMin = fltMax;
                fltMax = fltTemp;
            }
            // Example: min 0, max 100 and 50 bins give an interval of 2; with iStart 5 the output
            // starts 10, 12, 14 and so on.
            double interval = (fltMax - fltMin) / nBins;
            int i = 0;
            for (i = 0; i < nCount; i++)
            {
                // Index i is offset by iStart, so a sliced read gets the same X values as the same
                // bins would in a full read.
                pXData[i] = (float)(fltMin + (i + iStart) * interval);
            }
        }
        /// <summary>
        /// 获得横坐标数
        /// </summary>
        /// <param name="fltMin"></param>
        /// <param name="fltMax"></param>
        /// <param name="nBins"></param>
        /// <param name="iStart"></param>
        /// <param name="nCount"></param>
        /// <param name="pXData"></param>
        public void GetXData(float fltMin, float fltMax, int nBins, int iStart, int nCount, double[] pXData)
        {
            if (nBins <= 0)
                return;
            if (Math.Abs(fltMin - fltMax) < 1E-10)
                return;
            if (fltMax < fltMin)
            {
                float fltTemp = fltMin;
                fltMin = fltMax;
                fltMax = fltTemp;
            }
            double interval = (fltMax - fltMin) / nBins;
            int i = 0;
            for (i = 0; i < nCount; i++)
            {
                // Each value is cast to float before it is stored in the double array, so these
                // results carry only float precision and match the float overload exactly.
                pXData[i] = (float)(fltMin + (i + iStart) * interval);
            }
        }
    }
}
