/*
 * Represents a stored serial signal of the frequency-data-clear type. The constructor pairs it
 * with its own attribute and header objects and tags both with the same signal type. It marks the
 * signal as not inside and as storing data, then starts with an empty data buffer before running
 * base initialization. The two read overrides pass a fixed 0 as the first argument to the base
 * file readers, and the typed getters cast the shared base fields back to the concrete classes.
 */
using System.Collections.Generic;

namespace Algorithm
{
    public class FreqDatasClearSignal:SerialSignal
    {
        #region 构造函数
        public FreqDatasClearSignal()
        {
            m_SignalAttri = new FreqDatasClearAttri();
            m_Header = new FreqDatasClearHeader();
            m_SignalAttri.m_SignalType = DataStruct.SignalType.FreqDatasClearSignal;
            // The header takes its type from the attributes, so the two agree when construction
            // ends.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;

            m_DataBuffer = new DataBuffer(0);
            Init();
        }
        #endregion
        #region 公用方法
        // fills in what the constructor left unset (jump-data picker, attributes, header)
        private void Init()
        {
            InitSignal();
        }
                      /// <summary>
        /// 获得信号属性对象
        /// </summary>
        /// <returns></returns>
        public FreqDatasClearAttri GetFreqDatasClearAttri()
        {
            // This uses as, so it yields null if m_SignalAttri has been replaced by another
            // attribute type; the header getter casts instead and would throw in that case.
            return m_SignalAttri as FreqDatasClearAttri;
        }
        /// <summary>
        /// 获得信号头部数据
        /// </summary>
        /// <returns></returns>
        public FreqDatasClearHeader GetFreqDatasClearHeader()
        {
            return (FreqDatasClearHeader)m_Header;
        }
       
        #endregion
        #region 接口实现
      
        public override long ReadSerialDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPOS, ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            return GetSerialDataFromFile(0, nInstantIndex, iStart, iCount, out lstPOS, ref lstYData, ref lstXData, bNeedX);
        }
        public override long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount, ref float[] lstYData, ref float[] lstXData, bool bNeedX)
        {
            return this.GetSerialDataFromFile(0, nInstantIndex, iStart, iCount, ref lstYData, ref lstXData, bNeedX);
        }
        #endregion
    }
}
