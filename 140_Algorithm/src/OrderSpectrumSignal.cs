/*
 * Presents an order spectrum whose blocks are located through a shared list of sample positions
 * paired with speeds, and whose values come from complex blocks turned into magnitudes.
 * GetBlockDataTime and GetBlockDataIndex convert between block index and time or sample position
 * through PositionList, and GetParamValue reads speeds from the same list. ReadBlockDataFromFile
 * records the block it last read successfully in lastBlockIndex. For a signal that is not
 * real-time, the "ORDER_CURRENTCANV" query only returns a speed after such a read. X values are
 * orders spaced 1/OrderCycleCount apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalneBex;
namespace Algorithm
{
    /// <summary>
    /// One entry of PositionList, holding the sample position where a block starts and the speed
    /// for that block.
    /// </summary>
    public struct OrderPostion
    {
        private int m_Postion;
        public Int32 Postion { get { return m_Postion; } set { m_Postion = value; } }
        private float m_Speed;
        public float Speed { get { return m_Speed; } set { m_Speed = value; } }
    }
    public class OrderSpectrumSignal:Signal
    {
        /// <summary>
        /// BUG0017286	Bode图，质量分布不准确
        /// </summary>
        private Int32 lastBlockIndex = -1;
        /// <summary>
        /// Block lookups treat consecutive entries as intervals, so Postion values are expected to
        /// rise with the index; otherwise the first pair that happens to match wins.
        /// </summary>
        private List<OrderPostion> m_lstPosition;
        public List<OrderPostion> PositionList { get { return m_lstPosition; } set { m_lstPosition = value; } }

        /// <summary>
        /// The attribute and header objects are set to their order-specific types so that the `as`
        /// casts in GetOrderSignalAttri and GetOrderSignalHead succeed.
        /// </summary>
        public OrderSpectrumSignal()
            : base()
        { 
            m_SignalAttri=new OrderSignalAttri();
            m_Header = new OrderBodeHeader();
            m_Header.m_SignalType = (int)SignalType.OrderSpectrumSignal;

            m_SignalAttri.m_SignalType = (int)SignalType.OrderSpectrumSignal;
            m_SignalAttri.m_MaxScaleValue = 20000;
            m_SignalAttri.m_MinScaleValue = 0;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;

            m_DataBuffer = new DataBuffer(1);
        }

        /// <summary>
        /// 获取阶次信号属性
        /// </summary>
        /// <returns></returns>
        public OrderSignalAttri GetOrderSignalAttri()
        {
            // Yields null if the attributes are not OrderSignalAttri; GetMaxScreenSize and
            // ReadBlockDataFromFile check for that, while CalXData and GetParamValue dereference
            // the result directly.
            return m_SignalAttri as OrderSignalAttri;
        }
        /// <summary>
        /// 获取阶次Head
        /// </summary>
        /// <returns></returns>
        public OrderBodeHeader GetOrderSignalHead()
        {
            return m_Header as OrderBodeHeader;
        }
        /// <summary>
        /// 获取横坐标单位
        /// </summary>
        public override string GetXUnit()
        {
            return "order";
        }
        /// <summary>
        /// 获取某一块数据的起始时间(相对于缓存数据而言)
        /// </summary>
        /// <param name="blockIndex"></param>
        /// <returns>时间(秒)</returns>
        public override float GetBlockDataTime(int blockIndex)
        {
            // Time is the block's sample position divided by the sample frequency, e.g. Postion
            // 5000 at 1000 Hz gives 5 s. An index past the end is clamped to the last entry, and
            // an empty or null list gives 0.
            if(this.PositionList!=null&&this.PositionList.Count>0)
            {
                if (this.PositionList.Count <= blockIndex)//当前计算出的Block超出列表后面时
                {
                    OrderPostion e = this.PositionList[this.PositionList.Count - 1];
                    return e.Postion / this.GetSampleFreq();
                }
                OrderPostion item = this.PositionList[blockIndex];
                return item.Postion / this.GetSampleFreq();
            }
            return 0f;
        }
        /// <summary>
        /// 获取某一坐标位置所需要的数据块索引(相对于缓存数据而言)
        /// 注意：不是实际磁盘文件的索引，而是缓存中数据的索引
        /// </summary>
        /// <param name="nInstantIndex">原始数据的瞬时样本坐标,未附加任何缩放因子</param>
        /// <param name="dbPos">相对于m_SignalAttri.m_dbStartPos的相对横坐标</param>
        /// <returns></returns>
        public override int GetBlockDataIndex(int nInstantIndex, double dbPos)
        {
            // With fewer than two entries there is no interval to search, so everything maps to
            // block 0.
            if (this.m_lstPosition == null || this.m_lstPosition.Count <= 1)
                return 0;
            int nBlockIndex = 0;
            // Converts the relative position in seconds to a sample position, e.g. 0.25 s at 1000
            // Hz gives 250.
            int nSamplePos = (int)(dbPos * base.GetSampleFreq());
            bool bFound = false;
            // Looks for the half-open interval [Postion[i-1], Postion[i]) that contains the sample
            // position. With positions 0, 1000 and 2000 and a sample position of 1500, the match
            // comes at i = 2, giving block 1.
            for (int i = 1; i < this.m_lstPosition.Count; i++)
            {
                OrderPostion item = this.m_lstPosition[i - 1];
                OrderPostion position2 = this.m_lstPosition[i];

                if (item.Postion > nSamplePos || position2.Postion <= nSamplePos)
                {
                    continue;
                }
                bFound = true;
                nBlockIndex = i - 1;
                break;
            }
            // A position outside every interval maps to 0 when it is at or before the first entry.
            // Otherwise it maps to the last index, e.g. 2500 gives 2 in the example above.
            if (!bFound)
            {
                if (nSamplePos <= this.m_lstPosition[0].Postion)
                    return 0;
                return this.m_lstPosition.Count - 1;
            }
            return nBlockIndex;
        }
        /// <summary>
        /// 获取显示区域横坐标范围所能容纳的最大信号区域(ORDER_UPLIMIT*ORDER_RESOLUTION)
        /// </summary>
        /// <returns></returns>
        public override int GetMaxScreenSize()
        {
            OrderSignalAttri orderSignalAttri = this.GetOrderSignalAttri();
            if (orderSignalAttri == null)
                return 0;
            // With OrderUpLimit 20 and OrderCycleCount 10, the screen holds 200 points.
            return orderSignalAttri.OrderUpLimit * orderSignalAttri.OrderCycleCount;
        }
        /// <summary>
        /// 初始化内存缓存大小
        /// </summary>
        public override void InitMemoryBufferCount()
        {
            this.m_DataBuffer.SetBlockBufferSize(10, 1);
        }
        /// <summary>
        /// 从文件中直接获取指定段数的频谱数据
        /// </summary>
        /// <param name="nBlockIndex">数据块索引</param>
        /// <param name="iStart">起始位置</param>
        /// <param name="nCount">点的个数</param>
        /// <param name="lstYData">Y坐标的值列表(引用输出)</param>
        /// <param name="lstXData">X坐标的值列表(引用输出)</param>
        /// <returns>返回实际读出的点个数</returns>
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            if (this.m_SignalAttri.m_IsRealTime)
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            OrderSignalAttri orderSignalAttri = this.GetOrderSignalAttri();
            // Without a data operator or order attributes, null outputs become empty arrays,
            // existing arrays are left as they are, and 0 points are reported.
            if (this.m_DataOperator == null || orderSignalAttri == null)
            {
                if (lstYData == null)
                    lstYData = new float[0];
                if (lstXData == null)
                    lstXData = new float[0];
                return 0;
            }
            // Twice the displayed point count is converted, e.g. 20 × 10 × 2 = 400. The block that
            // is read must hold at least that many values, or the loop indexes past its end.
            int nPointCount = orderSignalAttri.OrderUpLimit * orderSignalAttri.OrderCycleCount * 2;
            fcomplex[] lstData = null;
            int iReaded = this.m_DataOperator.ReadBlockData(nBlockIndex, out lstData, 0);
            if (iReaded == 0)
            {
                if (lstYData == null)
                    lstYData = new float[0];
                if (lstXData == null)
                    lstXData = new float[0];
                return 0;
            }
            float[] fValue = new float[nPointCount];//界面计算实时数据。不可以用内存缓冲区，横纵坐标都不对
            for (int i = 0; i < nPointCount; i++)
            {
                // Magnitude of each complex value, e.g. re 3 and im 4 give 5.
                fValue[i] = (float)Math.Sqrt(Math.Pow(lstData[i].im, 2.0) + Math.Pow(lstData[i].re, 2.0));
            }
            // The output array is reused when it is large enough and replaced otherwise; iStart +
            // nCount must not exceed nPointCount or Array.Copy throws.
            if (lstYData == null || lstYData.Length < nCount)
            {
                lstYData = new float[nCount];
            }
            Array.Copy(fValue, iStart, lstYData, 0, nCount);
            fValue = null;
            lstData = null;
            // X values are filled for the same range. lastBlockIndex is only updated after a
            // non-empty read, so ORDER_CURRENTCANV reports the speed of the block that was
            // actually shown.
            this.CalXData(iStart, nCount, ref lstXData);
            this.lastBlockIndex = nBlockIndex;
            // The requested count is returned as the number of points read.
            return nCount;
        }
        /// <summary>
        /// 计算横坐标的值
        /// </summary>
        /// <param name="iStart"></param>
        /// <param name="nCount"></param>
        /// <param name="lstXData"></param>
        /// <returns></returns>
        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            float delta;
            // The spacing is one order divided by the points per order, e.g. a cycle count of 10
            // gives 0.1. The lambda gives (iStart + F) * delta, so iStart 50 and F 3 yield 5.3. A
            // cycle count of 0 makes delta infinite in float arithmetic.
            delta = 1f / GetOrderSignalAttri().OrderCycleCount;

            return AlgoUtil.CalXData(this.m_SignalAttri, iStart, nCount, ref lstXData, (F) => (iStart + F) * delta);
        }
        
        /// <summary>
        /// 获取参数值
        /// </summary>
        /// <param name="strParamName"></param>
        /// <param name="param"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool rtn = false;
            switch (strParamName)
            {
                // When not real-time, this returns the speed of the block last read by
                // ReadBlockDataFromFile. When real-time, it returns the newest entry's speed. A
                // null or empty list, or no block read yet, gives false. Callers casting Value
                // should note that success boxes a float speed, while failure boxes an int 0.
                case "ORDER_CURRENTCANV":
                    if (this.PositionList != null)
                    {
                        if (this.PositionList.Count > 0)
                        {
                            if (!this.IsRealTime())
                            {
                                if (this.lastBlockIndex >= 0 && this.PositionList.Count > this.lastBlockIndex)
                                {
                                    Value = this.PositionList[this.lastBlockIndex].Speed;
                                    rtn = true;
                                    break;
                                }
                                Value = 0;
                                rtn = false;
                                break;
                            }
                            else
                            {
                                OrderPostion orderPostion = this.PositionList[this.PositionList.Count - 1];
                                Value = orderPostion.Speed;
                                rtn = true;
                                break;
                            }
                        }
                        else
                        {
                            Value = 0;
                            rtn = false;
                            break;
                        }
                    }
                    else
                    {
                        Value = 0;
                        rtn = false;
                        break;
                    }
                // The resolution is the number of points per order, the same value CalXData
                // divides 1 by.
                case "ORDER_RESOLUTION":
                    Value = this.GetOrderSignalAttri().OrderCycleCount;
                    rtn = true;
                    break;
                case "ORDER_UPLIMIT":
                    {
                        Value = this.GetOrderSignalAttri().OrderUpLimit;
                        rtn = true;
                        break;
                    }
                // The cast to int drops any fraction of the start and end speeds, e.g. 1499.8
                // becomes 1499.
                case "ORDER_STARTCANV":
                    Value = (int)this.GetOrderSignalAttri().StartCanSpeed;
                    rtn = true;
                    break;
                case "ORDER_ENDCANV":
                    Value = (int)this.GetOrderSignalAttri().EndCanSpeed;
                    rtn = true;
                    break;
                // Always answers 0 with success, whatever the signal state.
                case "Type":
                    Value = 0;
                    rtn = true;
                    break;
                // Unrecognised names give null and false, so callers can tell an unknown parameter
                // from a value of 0.
                default:
                    Value = null;
                    rtn = false;
                    break;
            }
            return rtn;
        }
    }
}
