/*
 * Serves order-resampled vibration data block by block, using PositionList to map each block to a
 * sample position and a reference speed. A block's time is its position divided by the sample
 * frequency. Its X values are time steps derived from that block's speed and the order settings in
 * OrderSignalAttri. GetParamValue answers string queries, and several of them follow the block
 * last chosen through SetParamValue("BlockIndex"). Single-order curves are rebuilt as waves from
 * complex values read out of a sibling OrderBodeSignal, while the overall curve is read from the
 * buffer or, failing that, from file.
 */
using System;
using System.Collections.Generic;

namespace Algorithm
{
    public class OrderResamplingSignal : Signal
    {
        /// <summary>
        /// Entries are in block order, each holding the block's sample position (Postion) and
        /// speed. Only GetBlockDataTime and ReadBlockDataFromFile check it for null, so the other
        /// readers need it set first.
        /// </summary>
        private List<OrderPostion> positionList;
        private int currentBlockIndex = 0; // Block索引，用来获取转速
        private int dataIndex = 0;

        public OrderResamplingSignal()
        {
            // The header's signal type is copied from the attribute object, so the attribute must
            // be created and typed before that copy.
            m_SignalAttri = new OrderSignalAttri();
            m_Header = new OrderBodeHeader();
            m_SignalAttri.m_SignalType = (int)SignalType.ResampleSignal;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
            m_DataBuffer = new DataBuffer(DataBuffer.BLOCK_DATA);
        }


        public List<OrderPostion> PositionList
        {
            get { return positionList; }
            set { positionList = value; }
        }

        public OrderSignalAttri GetOrderSignalAttri()
        {
            return m_SignalAttri as OrderSignalAttri;
        }

        public OrderBodeHeader GetOrderSignalHead()
        {
            return m_Header as OrderBodeHeader;
        }

        // 获取指定Block数据的时间
        public override float GetBlockDataTime(int blockIndex)
        {
            // A null or empty list yields time 0, and an index past the end is clamped to the last
            // entry, so trailing blocks report the final position's time.
            if (PositionList == null)
            {
                return 0;
            }
            if (PositionList.Count == 0)
            {
                return 0;
            }
            if (PositionList.Count <= blockIndex)
            {
                OrderPostion ePostion = PositionList[PositionList.Count - 1];
                return ePostion.Postion / GetSampleFreq();
            }
            OrderPostion postion = PositionList[blockIndex];
            return postion.Postion / GetSampleFreq();
        }

        //根据Block数据的时间获取Block的索引
        //在Block中的索引，相对距离
        public override int GetBlockDataIndex(int nInstantIndex, double dbPos)
        {
            // PositionList must be set here. With fewer than two entries every time maps to block
            // 0.
            if (PositionList.Count <= 1)
            {
                return 0;
            }

            // Converts the time to a sample position, truncating toward zero.
            int nDataPos = (int)(dbPos * GetSampleFreq());

            int nStart = 0;

            bool bFound = false;
            OrderPostion pos;
            int nEnd = 1;
            // In this linear scan nStart always equals nEnd - 1 at each check, so a hit returns
            // the block whose position is at or below nDataPos while the next block's is above it.
            // Example: positions 0, 1000, 2000 and nDataPos 1500 pass block 0, then stop at nEnd 2
            // and return 1.
            while (true)
            {
                //没有查到
                if (nEnd >= PositionList.Count)
                {
                    break;
                }

                pos = PositionList[nEnd - 1];
                if (pos.Postion > nDataPos)
                {
                    nStart = nEnd;
                    ++nEnd;
                    continue;
                }

                //循环查找
                OrderPostion tagPos = PositionList[nEnd];
                if (tagPos.Postion > nDataPos)
                { //存在
                    bFound = true;
                    break;
                }
                else
                {
                    nStart = nEnd;
                    ++nEnd;
                }
            }

            if (bFound)
            {
                return nStart;
            }
            // Without a hit, a position at or before the first entry maps to block 0, and anything
            // else maps to the last block.
            if (nDataPos <= PositionList[0].Postion)
            { //至少从0开始
                return 0;
            }
            else
            { //最后一个
                return PositionList.Count - 1;
            }
        }

        //获取最大判断窗宽，实验状态下用到
        public override int GetMaxScreenSize()
        {
            // Points in one block, the same count GetXData and CalcOrderSine use: OrderUpLimit 10
            // and OrderCycleCount 8 give 160.
            OrderSignalAttri attri = GetOrderSignalAttri();
            return attri.OrderUpLimit * attri.OrderCycleCount * 2;
        }

        public override string GetXUnit()
        {
            return "s";
        }

        //获取某个参考转速下的转速间隔
        private float GetDelta(float fltRefSpeed)
        {
            OrderSignalAttri attri = GetOrderSignalAttri();
            int nFreqSampleFreq = 2000;

            // A zero speed would divide by zero, so 2000 is used instead.
            if (Math.Abs(fltRefSpeed) < 0.0000000001)
            {
                fltRefSpeed = nFreqSampleFreq;
            }
            // Example: speed 3000 and OrderUpLimit 10 give 60 / 3000 / 20 = 0.001. An OrderUpLimit
            // of 0 makes this float division return infinity.
            float fDelta = 60 / fltRefSpeed / (attri.OrderUpLimit * 2);
            return fDelta;
        }

        public long GetXData(float nSpeed, long iStart, long nCount, ref float[] lstXData)
        {
            OrderSignalAttri attri = GetOrderSignalAttri();
            // Wrapping and clipping keep the request inside one block's points. With 160 points,
            // iStart 170 becomes 10 and a count of 200 is cut to 150. Because the count is used as
            // a modulus, OrderUpLimit and OrderCycleCount must be nonzero.
            int nRealCount = attri.OrderUpLimit * attri.OrderCycleCount * 2;//实际大小
            iStart = iStart % nRealCount;
            if (iStart + nCount > nRealCount)
            {//超过一个周期 置为当前阶次波的最后一组 
                nCount = nRealCount - iStart;
            }
            // The caller's array is reused when it is long enough, and elements past nCount keep
            // their old values.
            if (lstXData == null || lstXData.Length < nCount)
            {
                lstXData = new float[nCount];
            }
            float fDelta = GetDelta(nSpeed);
            for (long j = 0; j < nCount; ++j)
            {
                // X is the wrapped point index times the time step, so the axis restarts whenever
                // the index wraps.
                lstXData[j] = (iStart + j) * fDelta;
            }
            // Returns the clipped count, which can be smaller than requested.
            return nCount;
        }

        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool bRes = true;

            // Names may carry comma-separated arguments. Only ORDER_DATATINDEX reads them, and the
            // default branch passes just the first part to the base class.
            string[] strs = strParamName.Split(new char[] { ',' });//在数据视图下分割获取的数据

            switch (strs[0])
            {

                case "Delta":
                    bRes = true;
                    // Delta, rennelia and time all follow the block last set through
                    // SetParamValue("BlockIndex").
                    Value = GetDelta(GetRefSpeed(currentBlockIndex));
                    break;

                case "ORDER_RESOLUTION":
                    OrderSignalAttri attri = GetOrderSignalAttri();
                    bRes = true;
                    Value = attri.OrderCycleCount;
                    break;

                case "GetRenneliaValue":
                    bRes = true;
                    Value = GetRefSpeed(currentBlockIndex);
                    break;

                case "GetTimeValue":
                    bRes = true;
                    Value = GetTime(currentBlockIndex);
                    break;

                case "ORDER_UPLIMIT":
                    bRes = true;
                    Value = GetOrderSignalAttri().OrderUpLimit;
                    break;

                case "ORDER_DATATINDEX":
                    {
                        bRes = true;
                        // Expects "ORDER_DATATINDEX,block,order"; any other part count gives null
                        // and false. Convert.ToInt32 throws FormatException on non-numeric parts.
                        if (strs.Length == 3)
                        {
                            int nLine1 = Convert.ToInt32(strs[1]);
                            int nLine2 = Convert.ToInt32(strs[2]);

                            Value = CalOrderArray(nLine1, nLine2);
                        }
                        else
                        {
                            Value = null;
                            bRes = false;
                        }
                    }
                    break;

                default:
                    bRes = base.GetParamValue(strs[0], param, out Value);
                    break;
            }
            return bRes;
        }

        //求出该阶次下一组数值
        private static float[] CalcOrderSine(fcomplex OrderfftData, int cycCount, int nOrderUp, int nOrderIndex)
        {
            float[] results;
            float fAMP = (float)Math.Sqrt(OrderfftData.re * OrderfftData.re + OrderfftData.im * OrderfftData.im);
            float fPhase = (float)Math.Atan2(OrderfftData.im, OrderfftData.re);

            //若该阶次的频率点位置为f，则结果的位置为f*FFTOrderUp*Ordr/(OrderCount*2);
            //其中f=2*pai*Ordr/(OrderCount*OrderUp*2)

            const double pai = Math.PI;

            int nDatesize = nOrderUp * cycCount * 2;
            results = new float[nDatesize];

            // orderIndex counts in steps of 1/cycCount order, so index 16 with 8 cycles is order
            // 2. The float cast keeps the fraction.
            float fltMainOrder = (float)nOrderIndex / cycCount;//主阶，要找的阶次位置
            int j = 0;
            for (j = 0; j < nDatesize; ++j)
            {
                // j/(nOrderUp*2) is the revolution count at point j, so the wave runs fltMainOrder
                // periods per revolution. Adding π/2 turns the sine into A·cos(θ + phase), so
                // point 0 equals the complex value's real part. Example: limit 10, 8 cycles and
                // index 16 give 160 points over 8 revolutions, which is 16 periods.
                results[j] = (float)(fAMP * Math.Sin(2 * pai * fltMainOrder * j / (nOrderUp * 2) + fPhase + pai / 2));
            }
            return results;
        }

        public override bool SetParamValue(string strParamName, object Value)
        {
            switch (strParamName)
            {
                case "BlockIndex":
                    // Unboxing needs a boxed int and throws InvalidCastException otherwise. There
                    // is no range check here; out-of-range blocks later make GetRefSpeed return
                    // 2000 and GetTime return 0.
                    currentBlockIndex = (int)Value;
                    return true;

                case "ORDER_DATATINDEX":
                    dataIndex = (int)Value;
                    return true;

                default:
                    return base.SetParamValue(strParamName, Value);
            }
        }


        //读取Block数据函数 
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            // Stored (non-real-time) data is read here, while real-time signals use the base
            // implementation.
            if (!m_SignalAttri.m_IsRealTime)
            {
                OrderSignalAttri attri = GetOrderSignalAttri();
                if (m_DataOperator != null && PositionList != null && attri != null)
                {//对Block读取频域数据
                    // Y is read first so that X is built for the count actually returned, spaced
                    // by this block's own speed.
                    nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1, 0);
                    float fltSpeed = GetRefSpeed(nBlockIndex);
                    GetXData(fltSpeed, iStart, nCount, ref lstXData);
                    return nCount;
                }
                // Without a data operator, positions or order attributes, callers still get
                // non-null empty arrays and a count of 0.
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

            return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
        }

        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            OrderSignalAttri attri = GetOrderSignalAttri();

            // Unlike block reads, which use each block's own speed, X spacing here comes from
            // EndCanSpeed.
            return GetXData(attri.EndCanSpeed, iStart, nCount, ref lstXData);
        }

        //获取某个Block所在的转速 已知blockIndex
        private float GetRefSpeed(int nBlockIndex)
        {
            // Out-of-range blocks fall back to 2000, the same default GetDelta uses for zero
            // speed. In range, the speed is truncated to a whole number before being returned as a
            // float.
            if (nBlockIndex < 0 || PositionList.Count <= nBlockIndex)
            {
                return 2000;
            }
            OrderPostion postion = PositionList[nBlockIndex];
            return (int)postion.Speed;
        }

        private float GetTime(int nBlockIndex)
        {
            // Out-of-range blocks report time 0.
            if (nBlockIndex < 0 || PositionList.Count <= nBlockIndex)
            {
                return 0;
            }
            OrderPostion postion = PositionList[nBlockIndex];
            return postion.Postion / GetSampleFreq();
        }

        //MethodName：CalOrderArray
        //Description：按Order计算图像
        //ReturnValue：float[]
        private float[] CalOrderArray(int blockIndex, int orderIndex)
        {
            float[] res;
            OrderSignalAttri attri = GetOrderSignalAttri();
            int nOrderCycleCount = attri.OrderCycleCount;
            int endOrderSpeed = attri.OrderUpLimit;
            // An orderIndex equal to OrderCycleCount × OrderUpLimit (8 × 10 = 80) selects the
            // overall curve, read as 160 points, which is a whole block. Other indexes select a
            // single order's rebuilt wave.
            int nOverallIndex = nOrderCycleCount * endOrderSpeed;
            if (orderIndex == nOverallIndex)
            {//总值
                res = GetOverallData(blockIndex, 0, nOverallIndex * 2);
            }
            else
            {
                fcomplex temp = GetOrderData(blockIndex, orderIndex);
                res = CalcOrderSine(temp, nOrderCycleCount, endOrderSpeed, orderIndex);
            }
            return res;
        }

        //MethodName：GetOverallData
        //Description：总值
        //ReturnValue：float[]
        //Remark：Order的Overall数据
        private float[] GetOverallData(int blockIndex, int startIndex, int count)
        {
            float[] res = null;
            float[] xData = null;
            // The buffer is tried first; a zero result falls back to this class's file read, which
            // also fills X.
            if (base.ReadBlockDataFromBuffer(blockIndex, startIndex, count, ref res, ref xData) == 0)
            {
                ReadBlockDataFromFile(blockIndex, startIndex, count, ref res, ref xData);
            }
            return res;
        }

        //MethodName：GetOrderData
        //Description：获取某个Block的Order值
        //ReturnValue：fcomplex
        //Remark：Order 获取order数据
        private fcomplex GetOrderData(int blockIndex, int startIndex)//blockIndex，想要读第几行
        {
            // Stays zero when no OrderBodeSignal exists or no values are found, which makes
            // CalcOrderSine return an all-zero curve.
            fcomplex res = new fcomplex();
            // 阶次日志：bode信号每块一点(时间为块的位置)，其线为各谱线的re、im
            if (m_ParentAlgo != null && m_ParentAlgo.IsExistSignalType((int)SignalType.OrderBodeSignal))
            {
                Signal sig = m_ParentAlgo.DesSignals.Find(F => F.GetSignalType() == (int)SignalType.OrderBodeSignal);
                if (sig != null)
                {
                    float[] resAmp = null, resPhase = null;//接收参数
                    List<float[]> temp = null;//接收参数 接收Order日志

                    float time = GetTime(blockIndex);
                    // Bode values are looked up in a 1 ms window starting at the block's time. If
                    // the buffer has none, one record is read from file at the block's sample
                    // position.
                    sig.ReadStatDataFromBuffer(sig.GetBufferIntantIndex(), time, (float)(time + 0.001), out resAmp, out resPhase, out temp);
                    if (temp == null || temp.Count == 0)
                    {
                        int index = GetPosition(blockIndex);
                        sig.ReadStatDataFromFile(sig.GetBufferIntantIndex(), index, 1, out resAmp, out resPhase, out temp);
                    }

                    int startPos = 2 * startIndex;                             //要读第几行数据,一个statistic 两个阶次（Line_1,LIne_2）的所以2倍

                    //Line下面的List<Line_1，Line_2>数据，长度为1，只有一个值，为一个指针指向阶次数据索引；
                    if (temp != null && temp.Count > 0)
                    {//读出日志数据，然后得到具体索引,为阶次数据块（Line_1阶次数据 Line_2阶次数据) 
                        // Both parts of the pair must be present; a shorter array leaves the
                        // result at zero.
                        if (temp[0].Length > startPos + 1)
                        {
                            res.re = temp[0][startPos];
                            res.im = temp[0][startPos + 1];
                        }
                    }
                }
            }
            return res;
        }

        //MethodName：GetPosition
        //Description：获取某个Block的位置
        //ReturnValue：int
        //Remark：某个Block的位置point
        private int GetPosition(int blockIndex)
        {
            // Out-of-range blocks map to position 0.
            if (PositionList.Count > blockIndex && blockIndex >= 0)
            {
                OrderPostion ePostion = PositionList[blockIndex];
                return ePostion.Postion;
            }
            return 0;
        }
    }

}
