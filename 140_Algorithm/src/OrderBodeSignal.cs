// Written from its callers (OrderAlgorithm): no file of this library holds it.
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 阶次bode信号：one value per resampled block, stored at the block's position in the source.
    /// </summary>
    public class OrderBodeSignal : Signal
    {
        public List<OrderPostion> PositionList { get; set; }

        public OrderBodeSignal()
        {
            m_SignalAttri = new OrderSignalAttri();
            m_Header = new OrderBodeHeader();
            m_SignalAttri.m_SignalType = (int)SignalType.OrderBodeSignal;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
            m_DataBuffer = new DataBuffer(DataBuffer.STAT_DATA);
        }

        /// <summary>
        /// ORDER_RESOLUTION is the lines per order (OrderCycleCount): the order table (ZalneBex.OrderHelper)
        /// reads it to take the first order's pair from a Bode point. ORDER_UPLIMIT is the orders computed
        /// (OrderUpLimit): with the resolution it gives the charts the length of a Bode point.
        /// </summary>
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            if (strParamName == "ORDER_RESOLUTION")
            {
                Value = (m_SignalAttri as OrderSignalAttri).OrderCycleCount;
                return true;
            }
            if (strParamName == "ORDER_UPLIMIT")
            {
                Value = (m_SignalAttri as OrderSignalAttri).OrderUpLimit;
                return true;
            }
            return base.GetParamValue(strParamName, param, out Value);
        }
    }
}
