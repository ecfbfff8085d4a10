/*
 * Represents an order-analysis signal whose data blocks are tied to sample positions and speeds
 * held in PositionList. Block times are Postion divided by the sample frequency, and
 * GetBlockDataIndex maps a time back to a block. The X axis for a block is built from a reference
 * speed and repeats every OrderUpLimit*OrderCycleCount*2 points. GetParamValue exposes order
 * parameters; Delta, GetRenneliaValue and GetTimeValue read currentBlockIndex, which
 * SetParamValue("BlockIndex") must set first. Single orders are rebuilt as sine waves from complex
 * values read from the parent's PEREDGEORDER signal, and the overall index returns raw block data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Algorithm
{
    public class OrderResamplingSignal:Signal
    {
        /// <summary>
        /// Ordered block markers. The interval search in GetBlockDataIndex only gives meaningful
        /// results if Postion values ascend with the list index.
        /// </summary>
        private List<OrderPostion> positionList = null;
        public List<OrderPostion> PositionList
        {
            get { return positionList; }
            set { positionList = value; }
        }
        /// <summary>
        /// Sets PERORDER on both the attribute and the header so the two agree on the signal type.
        /// </summary>
        public OrderResamplingSignal()
        {
            m_SignalAttri = new OrderSignalAttri();
            m_Header = new OrderBodeHeader();
            m_SignalAttri.m_SignalType = SIGNALTYPE.PERORDER;
            m_Header.m_SignalType = SIGNALTYPE.PERORDER;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
            m_DataBuffer = new DataBuffer(1);
        }
        #region 函数
        /// <summary>
        /// 获取阶次文件信号属性
        /// </summary>
        /// <returns></returns>
        public OrderSignalAttri GetOrderSignalAttri()
        {
            return this.m_SignalAttri as OrderSignalAttri;
        }
        public OrderBodeHeader GetOrderSignalHead()
        {
            return m_Header as OrderBodeHeader;
        }
        /// <summary>
        /// 预开缓冲区大小
        /// </summary>
        public override void InitMemoryBufferCount()
        {
            // Any value other than a string that parses to exactly 1 falls back to the base
            // sizing, including when m_Query is null or parsing fails.
            string sVal = "";
            if(m_Query != null)
            {
                sVal = m_Query.GetDataValue("DHJ1402");
            }
            bool bValid = false;
            if(!string.IsNullOrEmpty(sVal))
            {
                int nVal = 0;
                if (int.TryParse(sVal, out nVal) && nVal == 1)
                {
                    bValid = true;
                }
            }
            if(bValid)
            {
                // Sizes both the buffer's own serial type and type 0 to 10 blocks, then returns so
                // the base sizing is skipped.
                int nType = m_DataBuffer.GetSerialType();
                m_DataBuffer.SetBlockBufferSize(10, nType);
                m_DataBuffer.SetBlockBufferSize(10, 0);
                return;
            }
            base.InitMemoryBufferCount();
        }
        /// <summary>
        /// 获取数据块时间
        /// </summary>
        /// <param name="blockIndex">数据块下标,注意不是文件块数</param>
        /// <returns></returns>
        public override float GetBlockDataTime(int blockIndex)
        {
            if (PositionList == null || PositionList.Count <= 0)
                return 0.0f;
            float time;
            // An index past the end is clamped to the last entry. For example, Postion 48000 at a
            // sample frequency of 24000 gives 2 s.
            if (PositionList.Count > blockIndex)
            {
                OrderPostion postion = PositionList[blockIndex];
                time = postion.Postion / GetSampleFreq();
            }
            else
            {
                time = PositionList[PositionList.Count - 1].Postion / GetSampleFreq();
            }
            return time;
        }
        /// <summary>
        /// 根据X轴的值获取数据对应块的下标
        /// </summary>
        /// <param name="nInstantIndex">瞬态事件编号，实时的参数传入-1</param>
        /// <param name="dbPos">数据块坐标信息，该坐标为数据的采样点下标/采样频率</param>
        /// <returns></returns>
        public override int GetBlockDataIndex(int nInstantIndex, double dbPos)
        {
            // With fewer than two markers there is no interval to search, so every time maps to
            // block 0.
            if(PositionList == null || PositionList.Count <= 1)
            {
                return 0;
            }
            // Converts seconds back to a sample index, truncating. For example, 1.5 s at 1000 Hz
            // gives 1500; with positions [0, 1000, 2000] the loop returns block 1.
            int index = (int)(dbPos * GetSampleFreq());
            // 判断logIndex是否在当前块满足标准.
            bool isAccuracy = false;
            int newIndex = 0;
            for (int i = 1; PositionList != null && i < PositionList.Count ; i++)
            {
                OrderPostion curPos = PositionList[i-1];
                if (curPos.Postion <= index)
                {
                    OrderPostion next = PositionList[i];
                    if (next.Postion > index)
                    {
                        isAccuracy = true;
                        newIndex = i - 1;
                        break;
                    }
                }
            }
            if (isAccuracy)
                return newIndex;
            // Reached when no half-open interval [Postion(i-1), Postion(i)) holds the index. A
            // time at or before the first marker gives 0; anything else, including exactly the
            // last marker, gives the last block.
            if (index <= PositionList[0].Postion)
                return 0;
            else
                return PositionList.Count - 1;
        }
        /// <summary>
        /// 多阶次默认情况下为阶次上限的2倍，带上阶次上限的4组数据
        /// </summary>
        /// <returns></returns>
        public override int GetMaxScreenSize()
        {
            var attr = GetOrderSignalAttri();
            // Equals one X-axis period of GetXData. For example, OrderUpLimit 10 and
            // OrderCycleCount 4 give 80 points.
            return attr.OrderUpLimit * attr.OrderCycleCount * 2;
        }
        public override string GetXUnit()
        {
            return "s";
        }

        #endregion
        #region X轴数据  =================================
        /// <summary>
        /// 根据光标范围设计X轴的值
        /// </summary>
        /// <param name="iStart">光标开始下标，采样点个数</param>
        /// <param name="nCount">光标面积点个数</param>
        /// <param name="lstXData">赋值的内容</param>
        /// <returns></returns>
        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            // Uses the attribute's EndCanSpeed for every range, unlike ReadBlockDataFromFile,
            // which uses the per-block speed.
            return GetXData(GetOrderSignalAttri().EndCanSpeed, iStart, nCount, ref lstXData);
        }
        #region X轴数据计算方法  =========================
        /// <summary>
        /// 获取增量
        /// </summary>
        /// <param name="fltRefSpeed"></param>
        /// <returns></returns>
        private float GetDelta(float fltRefSpeed)
        {
            var attri = GetOrderSignalAttri();
            // 速度为0时改为2000计算相关速度
            float fltSpeed = fltRefSpeed;
            // A speed near zero is replaced with 2000, which keeps the division below finite.
            if (System.Math.Abs(fltRefSpeed) < 1E-10)
                fltSpeed = 2000;
            // The spacing is one revolution's duration, 60 / speed, split into 2 * OrderUpLimit
            // steps. For example, speed 3000 and OrderUpLimit 10 give 0.02 / 20 = 0.001.
            float delta = 60.0f / fltSpeed / (attri.OrderUpLimit * 2);
            return delta;
        }
        /// <summary>
        /// 用速度和阶次上限 * 2 计算ΔX.参考坐标进来
        /// </summary>
        /// <param name="iStart"></param>
        /// <param name="nCount"></param>
        /// <param name="lstXData"></param>
        /// <returns></returns>
        public long GetXData(float nSpeed, long iStart, long nCount, ref float[] lstXData)
        {            
            // 计算X轴上的数据
            float delta = GetDelta(nSpeed);
            var attri = GetOrderSignalAttri();
            int MaxConut = attri.OrderUpLimit * attri.OrderCycleCount * 2;
            attri = null;
            // The start wraps into one period and the count is clipped at the period end. For
            // example, with period 80, start 75 and count 10 give a count of 5, and start 170
            // becomes 10.
            iStart = iStart % MaxConut;
            if (iStart + nCount > MaxConut)
                nCount = MaxConut - iStart;
            // A caller's array that is long enough is reused, and entries past nCount keep their
            // old values.
            if (lstXData == null || lstXData.Length < nCount)
                lstXData = new float[nCount];
            for (long index = 0; index < nCount; index++)
            {
                lstXData[index] = (iStart + index) * delta;
            }
            // Returns the clipped count, which may be smaller than requested.
            return nCount;
        }
        #endregion X轴数据计算方法  ======================
        #endregion X轴数据  ==============================
        #region 阶次数据计算  ============================
        /// <summary>
        /// 根据参数名称获取参数值，当处理异常时返回异常
        /// 'ORDER_RESOLUTION','ORDER_UPLIMIT','Delta', 'GetRenneliaValue'，
        /// 'ORDER_DATATINDEX'(整数值含义，0表示滤波通道，1表示计算的阶次通道)阶次数据 {'ORDER_DATATINDEX', blockindex, datatIndex}
        /// </summary>
        /// <param name="strParamName"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool bValid = false;
            // Only the first comma-separated token selects the case; further tokens are used only
            // by ORDER_DATATINDEX.
            string[] att = strParamName.Split(',');
            switch(att[0])
            {
                case "ORDER_RESOLUTION":
                    bValid = true;
                    Value = GetOrderSignalAttri().OrderCycleCount;
                    break;
                case "ORDER_UPLIMIT":
                    bValid = true;
                    Value = GetOrderSignalAttri().OrderUpLimit;
                    break;
                case "Delta":
                    bValid = true;
                    // Delta, GetRenneliaValue and GetTimeValue use the block index last set through
                    // SetParamValue("BlockIndex").
                    Value = GetDelta(GetRefSpeed(currentBlockIndex));
                    break;
                case "GetRenneliaValue":
                    bValid = true;
                    Value = GetRefSpeed(currentBlockIndex);
                    break;
                case "GetTimeValue":
                    bValid = true;
                    Value = GetTime(currentBlockIndex);
                    break;
                case "ORDER_DATATINDEX":
                    // Needs exactly three tokens. For example, "ORDER_DATATINDEX,3,5" asks for
                    // block 3, order index 5. Convert.ToInt32 throws on non-numeric tokens.
                    if (att.Length == 3)
                    {
                        int blockIndex = Convert.ToInt32(att[1]);
                        int orderIndex = Convert.ToInt32(att[2]);
                        Value = CalOrderArray(blockIndex, orderIndex);
                        bValid = true;
                    }
                    else
                    {
                        Value = null;
                        bValid = false;
                    }
                    break;
                default:
                    // Only the first token is passed on, so extra comma-separated parts are
                    // dropped for the base class.
                    bValid = base.GetParamValue(att[0], param, out Value);
                    break;
            }
            return bValid;
        }
        /// <summary>
        /// 计算阶次数据传入fft数组，返回对应阶次的正弦表
        /// </summary>
        /// <param name="OrderfftData"></param>
        /// <param name="cycCount"></param>
        /// <param name="nOrderUp"></param>
        /// <param name="nOrderIndex"></param>
        /// <returns></returns>
        private static float[] CalcOrderSine(fcomplex OrderfftData, int cycCount, int nOrderUp, int nOrderIndex)
        {
            // Gets the amplitude and phase of the complex bin.
            float sita = (float)System.Math.Atan2(OrderfftData.im, OrderfftData.re);
            float re = (float)System.Math.Sqrt(OrderfftData.re * OrderfftData.re + OrderfftData.im * OrderfftData.im);
            // Over length samples, the phase advances alpha*length/divorder = nOrderIndex full
            // cycles. With cycCount 4, index 2 is order 0.5 and spans 2 cycles.
            int length = nOrderUp * cycCount * 2;
            float[] buf = new float[length];
            float alpha = nOrderIndex / (float)cycCount;
            float divorder = nOrderUp * 2;
            for (int i = 0; i < length; i++)
            {
                // Adding π/2 turns the sine into a cosine, so sample 0 equals re*cos(sita), the
                // bin's real part.
                buf[i] = (float)(re * System.Math.Sin(2 * System.Math.PI * alpha * i / divorder + sita + (System.Math.PI / 2.0f)));
            }
            return buf;
        }
        #endregion 阶次数据计算  ========================
        public override bool SetParamValue(string strParamName, object Value)
        {
            bool bRet = false;
            switch (strParamName)
            {
                case "BlockIndex":
                    // Value must be a boxed int, because the unboxing cast throws
                    // InvalidCastException for any other type, including long.
                    currentBlockIndex = (int)Value;
                    bRet = true;
                    break;
                case "ORDER_DATATINDEX":
                    dataIndex = (int)Value;
                    bRet = true;
                    break;
                default:
                    bRet = base.SetParamValue(strParamName, Value);
                    break;
            }
            return bRet;
        }
        /// <summary>
        /// 获取缓冲区数据
        /// </summary>
        /// <param name="nBlockIndex">每个数据块的下标</param>
        /// <param name="iStart">信号缓存时，默认为0</param>
        /// <param name="nCount">起始开始的个数</param>
        /// <param name="lstYData">Y轴的说阿虎</param>
        /// <returns></returns>
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            // Real-time signals skip the position-based path entirely.
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }
            OrderSignalAttri att = GetOrderSignalAttri();
            // Without an operator, positions or attributes, returns 0. It only replaces null
            // arrays with empty ones and leaves existing caller arrays unchanged.
            if (m_DataOperator == null || PositionList == null || att == null)
            {
                if (lstYData == null)
                    lstYData = new float[0];
                if (lstXData == null)
                    lstXData = new float[0];
                return 0;
            }
            // 读数据
            nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1, 0);
            // 求x轴的值
            float speed = GetRefSpeed(nBlockIndex);
            GetXData(speed, iStart, nCount, ref lstXData);
            return nCount;
        }
        #region 参数函数调用   ===========================
        /// <summary>
        /// 参照同一缓冲的数据
        /// </summary>
        /// <param name="blockIndex">每个信号数据块的数组下标</param>
        /// <param name="orderIndex">阶次下标,N参考转速，1GN是阶次1，0.5GN是阶次0.5</param>
        /// <returns></returns>
        private float[] CalOrderArray(int blockIndex, int orderIndex)
        {
            float[] retData = null;
            int CyCount = GetOrderSignalAttri().OrderCycleCount;
            int UpLim = GetOrderSignalAttri().OrderUpLimit;
            int total = CyCount * UpLim;
            // The index equal to CyCount*UpLim is the upper-limit slot and returns overall raw
            // data of twice that length. For example, CyCount 4 and UpLim 10 make index 40
            // overall, while index 4 (order 1) is synthesized.
            if (total == orderIndex)
            {
               retData = GetOverallData(blockIndex, 0, total * 2);
            }
            else
            {
                fcomplex complex = GetOrderData(blockIndex, orderIndex);
                retData = CalcOrderSine(complex, CyCount,UpLim, orderIndex);
            }
            return retData;
        }
        private float[] GetOverallData(int blockIndex, int startIndex, int count)
        {
            float[] X = null;
            float[] Y = null;
            // The file is read only when the buffer yields zero points.
            if(ReadBlockDataFromBuffer(blockIndex, startIndex, count, ref Y, ref X) == 0)
            {
                ReadBlockDataFromFile(blockIndex, startIndex, count, ref Y, ref X);
            }
            X = null;
            return Y;
        }
        private fcomplex GetOrderData(int blockIndex, int startIndex)
        {
            fcomplex complex = new fcomplex();
            // Without a parent or a PEREDGEORDER signal, the result is a zero complex, and
            // CalcOrderSine then returns a flat buffer.
            if (m_ParentAlgo == null || !m_ParentAlgo.IsExistSignalType(SIGNALTYPE.PEREDGEORDER))
            {
                return complex;
            }
            var find = (from F in m_ParentAlgo.DesSignals
                        where F.GetSignalType() == SIGNALTYPE.PEREDGEORDER
                        select F).FirstOrDefault();
            if (find == null)
            {
                return complex;
            }
            // 只写估计数据，忽略统计数据
            float[] Y = null;
            float[] X = null;
            List<float[]> estVal = null;
            float time = GetTime(blockIndex);
            // Queries a 1 ms window starting at the block's time, so that only the estimate at
            // that block is matched.
            find.ReadStatDataFromBuffer(find.GetBufferIntantIndex(), time, time + 0.001f, out X, out Y, out estVal);
            if (estVal == null || estVal.Count == 0)
            {
                // 未找到数据
                int idx = GetPosition(blockIndex);
                // Falls back to a one-record file read at the block's sample position when the
                // buffer had nothing.
                find.ReadStatDataFromFile(find.GetBufferIntantIndex(), idx, 1, out X, out Y, out estVal);
            }
            // Estimates interleave real and imaginary parts, so order index 3 reads elements 6 and
            // 7. A shorter array leaves the result zero.
            int nDouble = 2 * startIndex;
            if (estVal != null && estVal.Count > 0 && estVal[0].Length > nDouble + 1)
            {
                complex.re = estVal[0][nDouble];
                complex.im = estVal[0][nDouble + 1];
            }
            return complex;
        }
        /// <summary>
        /// 根据块号获取时间
        /// </summary>
        /// <param name="blockIndex"></param>
        /// <returns></returns>
        private float GetTime(int blockIndex)
        {
            // Out-of-range indexes give 0 s instead of throwing; PositionList itself must already
            // be assigned.
            if (PositionList.Count <= blockIndex || blockIndex < 0) return 0.0f;
            return PositionList[blockIndex].Postion / GetSampleFreq();
        }
        /// <summary>
        /// 获取第块下标处的转速，块下标参数可能超过块长度,或小于0
        /// </summary>
        /// <param name="nBlockIndex"></param>
        /// <returns></returns>
        private float GetRefSpeed(int nBlockIndex)
        {
            // Out-of-range indexes give the same 2000 default that GetDelta uses for zero speed.
            if (PositionList.Count <= nBlockIndex || nBlockIndex < 0) return 2000;
            // The int cast truncates the speed, so 1499.7 becomes 1499 before it reaches GetDelta.
            return (int)PositionList[nBlockIndex].Speed;
        }
        /// <summary>
        /// 获取采样点个数
        /// </summary>
        /// <param name="blockIndex"></param>
        /// <returns></returns>
        private int GetPosition(int blockIndex)
        {
            // Out-of-range indexes give sample position 0, which makes the file fallback in
            // GetOrderData read the first record.
            if (PositionList.Count <= blockIndex || blockIndex < 0) return 0;
            return PositionList[blockIndex].Postion;
        }
        /// <summary>
        /// Stays 0 until SetParamValue("BlockIndex") runs, so parameter reads before that describe
        /// block 0.
        /// </summary>
        int currentBlockIndex;
        int dataIndex;
    }
    #endregion 参数函数调用
}
