/*
 * Represents a stored single-channel shear wave signal. Outside real-time mode, it reads block
 * data through the data operator using the attribute's data type, then builds the matching time
 * axis from the sample frequency.
 */
using ZalneBex;

namespace Algorithm
{
    public class ShearWaveDoubleSignal : Signal
    {
        public ShearWaveDoubleSignal()
        {
            m_SignalAttri = new ShearWaveDoubleAttri();
            m_Header = new SignalHeader();
            // The attribute and the header share one type code so both report the same signal
            // type.
            m_SignalAttri.m_SignalType = 193;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            //设置类型
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }
        public ShearWaveDoubleAttri GetShearWaveDoubleAttri()
        {
            return (ShearWaveDoubleAttri)m_SignalAttri;
        }
        /// <summary>
        /// 从文件读取数据
        /// </summary>
        /// <param name="nBlockIndex">数据块序号</param>
        /// <param name="iStart">开始点</param>
        /// <param name="nCount">数据个数</param>
        /// <param name="lstYData">返回数据内容</param>
        /// <param name="lstXData">返回X数据内容</param>
        /// <returns>成功返回取得数据个数，否则返回-1</returns>
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }
            // The data operator returns how many values it read, and X is computed for exactly
            // that count.
            int nDataCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1,GetShearWaveDoubleAttri().m_nDataType);
            CalXData(iStart, nDataCount, ref lstXData);
            return nDataCount;
        }
        /// <summary>
        /// 计算X数据
        /// </summary>
        /// <param name="iStart">开始序号</param>
        /// <param name="nCount">数据个数</param>
        /// <param name="lstXData">返回数据</param>
        /// <returns>成功返回读取数据个数，否则返回-1</returns>
        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            float fSample = GetSampleFreq();
            // The start index is folded into the lambda while the helper is given 0 as its start.
            // Each F the helper supplies maps to (iStart + F) / fSample. For example, with iStart
            // 100, fSample 1000 and F 2, the X value is 0.102.
            return AlgoUtil.CalXData(m_SignalAttri, 0, nCount, ref lstXData, (F) => { return (iStart + F) / fSample; });
        }
    }
}
