/*
 * Represents an order-spectrum signal. Each stored block is a complex spectrum indexed by order,
 * with X points spaced 1/OrderCycleCount apart. PositionList pairs each block with a sample
 * position and a speed; it is used to turn block indexes into times, times back into block
 * indexes, and to report the current speed. ReadBlockDataFromFile records the last block it read,
 * and ORDER_CURRENTCANV relies on that outside real-time mode. InitMemoryBufferCount sizes the
 * buffer from OrderUpLimit and OrderCycleCount, so those attributes need values before it runs.
 */
using System;
using System.Collections.Generic;
using ZalneBex;

namespace Algorithm
{
    /// <summary>
    /// 阶比信号
    /// </summary>
    public class OrderSpectrumSignal : Signal
    {
        public List<OrderPostion> PositionList { get; set; }
        int lastBlockIndex = -1;
        /// <summary>
        /// Creates order-specific attribute and header objects so that GetOrderSignalAttri and
        /// GetOrderSignalHead can cast them. The 0 to 20000 scale range and the one-slot DataBuffer
        /// are starting values; InitMemoryBufferCount resizes the buffer.
        /// </summary>
        public OrderSpectrumSignal()
        {
            m_SignalAttri = new OrderSignalAttri();
            m_Header = new OrderBodeHeader();
            m_SignalAttri.m_SignalType = SignalType.OrderSpectrumSignal;
            m_Header.m_SignalType = SignalType.OrderSpectrumSignal;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;//阶比需要存储数据
            m_SignalAttri.m_MaxScaleValue = 20000;
            m_SignalAttri.m_MinScaleValue = 0;
            this.m_DataBuffer = new DataBuffer(1);
        }

        /// <summary>
        /// Returns null if m_SignalAttri holds a type other than OrderSignalAttri. GetMaxScreenSize
        /// and ReadBlockDataFromFile check for that null.
        /// </summary>
        public OrderSignalAttri GetOrderSignalAttri()
        {
            return m_SignalAttri as OrderSignalAttri;
        }

        public OrderBodeHeader GetOrderSignalHead()
        {
            return m_Header as OrderBodeHeader;
        }


        /// <summary>
        /// 初始化存储缓存
        /// </summary>
        public override void InitMemoryBufferCount()
        {
            // Only a query value that parses to exactly 1 selects the fixed 10-block buffer. An
            // empty, non-numeric or other value falls through to the sized path.
            string val = "";
            if (m_Query != null)
            {
                val = m_Query.GetDataValue("DHJ1402");
            }
            bool smallMemory = false;
            if (!string.IsNullOrEmpty(val))
            {
                int iVal = 0;
                if (int.TryParse(val, out iVal))
                {
                    if (iVal == 1) smallMemory = true;
                }
            }

            if (smallMemory)
            {
                m_DataBuffer.SetBlockBufferSize(10,0);
                return;
            }

            // 200 blocks is used only when there is no query; otherwise the query's block count is
            // used, and both are then subject to the size cap.
            int blockCount = 200;
            if (m_Query != null)
            {
                blockCount = m_Query.GetBlockBufferCount();
            }

            //默认以最大阶数计算内存容量，最大1.5Mb
            int maxOrderCount = GetMaxScreenSize();
            // Worked example: up limit 50 and 20 points per order give 1000 points and maxLen
            // 12000. A requested 200 blocks would need 2,400,000, which is above 1,572,864, so
            // blockCount becomes 131.
            int maxLen = maxOrderCount * 4 * 3;
            if (maxLen * blockCount > 1536 * 1024)
            {
                blockCount = 1536 * 1024 / maxLen;
            }
            // At least two blocks are kept, even when one block alone exceeds the cap or
            // GetMaxScreenSize returned 0.
            if (blockCount < 2)
                blockCount = 2;
            m_DataBuffer.SetBlockBufferSize(blockCount, 1);
        }

        /// <summary>
        /// X轴单位
        /// </summary>
        /// <returns></returns>
        public override string GetXUnit()
        {
            return "order";
        }

        /// <summary>
        /// 获取blockindex对应的时间
        /// </summary>
        /// <param name="blockIndex"></param>
        /// <returns></returns>
        public override float GetBlockDataTime(int blockIndex)
        {
            // A block's time is its recorded sample position divided by the sample frequency. An
            // index past the end clamps to the last entry, and an empty or null list gives 0.
            if (PositionList == null || PositionList.Count <= 0)
                return 0;
            if (PositionList.Count > blockIndex)
            {
                var postion = PositionList[blockIndex];
                return (postion.Postion) / GetSampleFreq();
            }
            return PositionList[PositionList.Count - 1].Postion / GetSampleFreq();
        }



        /// <summary>
        /// 获取某个位置点在哪个Block
        /// </summary>
        /// <param name="dbPos"></param>
        /// <returns></returns>
        public override int GetBlockDataIndex(int nInstantIndex, double dbPos)
        {
            // A missing or single-entry position list maps everything to block 0.
            if (PositionList == null || PositionList.Count <= 1)
            {
                return 0;
            }
            int item = 0;
            // Converts the time to a sample position and looks for the pair with Postion[i-1] <=
            // pos < Postion[i]. Example: positions 0, 1000, 2000 at 1000 Hz with dbPos 1.5 give
            // pos 1500, which matches at item 2, so block 1 is returned.
            int pos = (int)(dbPos * GetSampleFreq());
            var isFind = false;
            for (item = 1; item < PositionList.Count; item++)
            {
                var rpm = PositionList[item - 1];
                if (rpm.Postion <= pos)
                {
                    var nextRpm = PositionList[item];
                    if (nextRpm.Postion > pos)
                    {
                        isFind = true;
                        break;
                    }
                }
            }

            if (isFind)
                return item - 1;

            // With no match, a position at or before the first entry maps to block 0. Anything
            // else, such as 3000 in the example above, maps to the last block.
            if (pos <= PositionList[0].Postion)
            {
                return 0;
            }
            return PositionList.Count - 1;
        }

        /// <summary>
        /// 求最大屏幕位置。
        /// </summary>
        /// <returns></returns>
        public override int  GetMaxScreenSize()
        {
   	        OrderSignalAttri orderAttri = GetOrderSignalAttri();
            if(orderAttri==null)
                return 0;
     
	        // The point count is the highest order times the points per order. Example: 50 times
	        // 20 gives 1000.
	        return  orderAttri.OrderUpLimit*orderAttri.OrderCycleCount;

        }

        /// <summary>
        /// 读取block数据
        /// </summary>
        /// <param name="nBlockIndex"></param>
        /// <param name="iStart"></param>
        /// <param name="nCount"></param>
        /// <param name="lstYData"></param>
        /// <param name="lstXData"></param>
        /// <returns></returns>
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            // Real-time reads go to the base implementation and do not update lastBlockIndex.
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }

            OrderSignalAttri signalAttri = GetOrderSignalAttri();
            // The failure paths return 0 but still replace null output arrays with empty ones, so
            // callers never receive null arrays.
            if (m_DataOperator == null || signalAttri == null)
            {
                if (lstYData == null) lstYData = new float[0];
                if (lstXData == null) lstXData = new float[0];
                return 0;
            }
            int uplimit = signalAttri.OrderUpLimit;
            int OrderCycleCount = signalAttri.OrderCycleCount;
            fcomplex[] result = null;
            int nRetCount = this.m_DataOperator.ReadBlockData(nBlockIndex, out result, 0);
            if (nRetCount == 0)
            {
                if (lstYData == null) lstYData = new float[0];
                if (lstXData == null) lstXData = new float[0];
                return 0;
            }
            // Y data is interleaved as real then imaginary, so nCount points need nCount*2 floats.
            // A caller's array is reused whenever it is already large enough.
            if (lstYData == null || lstYData.Length < nCount * 2)
            {
                lstYData = new float[nCount * 2];
            }
            // iStart + nCount must stay within the block read, since only a zero count is checked
            // here.
            for (int item = 0; item < nCount; item++)
            {
                lstYData[item * 2] = result[item + iStart].re;
                lstYData[item * 2 + 1] = result[item + iStart].im;
            }
            result = null;
            CalXData(iStart, nCount, ref lstXData);
            // Remembered so that GetParamValue can report the speed of the block last shown.
            lastBlockIndex = nBlockIndex;
            return nCount;
        }

        /// <summary>
        /// 计算X轴数据
        /// </summary>
        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            // For each offset F, the X value is (iStart+F)/OrderCycleCount. Example:
            // OrderCycleCount 4 with iStart 8 gives 2.0 for F=0 and 2.25 for F=1.
            float delta = 1.0f / GetOrderSignalAttri().OrderCycleCount;
            return AlgoUtil.CalXData(m_SignalAttri, iStart, nCount, ref lstXData, (F) =>
            {
                return (iStart + F) * delta;
            });
        }

        /// <summary>
        /// 获取指定的参数名称、参数范围的值
        /// </summary>
        /// <param name="strParamName">参数名</param>
        /// <param name="param">需要得到的参数值范围</param>
        /// <param name="Value">返回的参数值</param>
        /// <returns></returns>
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool ret = false;
            string[] arrPram = strParamName.Split(',');
            string pramName = strParamName;
            // The whole name is matched, so a name that contains commas matches no case and falls
            // to the default.
            switch (pramName)
            {
                case "ORDER_ENDCANV":
                    Value = GetOrderSignalAttri().EndCanSpeed;
                    ret = true;
                    break;
                case "ORDER_STARTCANV":
                    Value = GetOrderSignalAttri().StartCanSpeed;
                    ret = true;
                    break;
                case "ORDER_UPLIMIT":
                    Value = GetOrderSignalAttri().OrderUpLimit;
                    ret = true;
                    break;
                case "ORDER_RESOLUTION":
                    Value = GetOrderSignalAttri().OrderCycleCount;
                    ret = true;
                    break;
                case "Type":
                    Value = 0;
                    ret = true;
                    break;
                case "ORDER_CURRENTCANV":
                    if (PositionList != null && PositionList.Count > 0)
                    {
                        // In real time, the newest position's speed is reported. Otherwise the
                        // speed comes from the block ReadBlockDataFromFile last read, and 0 with
                        // false is returned if no block was read or it is out of range.
                        if (IsRealTime())
                        {
                            Value = PositionList[PositionList.Count - 1].Speed;
                            ret = true;
                        }
                        else if (lastBlockIndex >= 0 && PositionList.Count > lastBlockIndex)
                        {
                            Value = PositionList[lastBlockIndex].Speed;
                            ret = true;
                        }
                        else
                        {
                            Value = 0; ret = false;
                        }
                    }
                    else
                    {
                        Value = 0;
                        ret = false;
                    }
                    break;
                default:
                    Value = null;
                    ret = false;
                    break;
            }
            return ret;
        }
    }
}
