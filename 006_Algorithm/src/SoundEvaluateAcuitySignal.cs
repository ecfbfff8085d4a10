/*
 * Two stored, non-inside signal types for sound evaluation share one X axis of 240 points, running
 * from 0.1 to 24.0 in steps of 0.1. The base class reads stored blocks and builds that axis, and
 * the derived class changes only the signal type set in its constructor.
 */
namespace Algorithm
{
    //声学--声学评估--响度评估--响度信号
    class SoundEvaluateMeasureSignal : Signal
    {
        public SoundEvaluateMeasureSignal()
        {
            m_SignalAttri = new SignalAttri();
            m_Header = new SignalHeader();

            m_SignalAttri.m_SignalType = (int)SignalType.SoundEvaluateMeasure;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;

            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;

            m_DataBuffer = new DataBuffer(1);
        }

        /// <summary>
        /// 获取计算X值
        /// </summary>
        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            // The start and count arguments are ignored and the axis is rebuilt at 240 entries on
            // each call; for example, index 0 gives 0.1 and index 239 gives 24.0.
            lstXData = new float[240];

            for (int i = 0; i < 240; i++)
            {
                lstXData[i] = 0.1f * (i + 1);
            }

            return lstXData.Length;
        }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }

            // Reads that are not real-time go to the data operator, and the count it returns is
            // passed back, but the X array still gets 240 values.
            nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData);

            CalXData(iStart, nCount, ref lstXData);

            return nCount;
        }
    }

    class SoundEvaluateAcuitySignal : SoundEvaluateMeasureSignal
    {
        public SoundEvaluateAcuitySignal()
        {
            m_SignalAttri = new SignalAttri();
            m_Header = new SignalHeader();

            m_SignalAttri.m_SignalType = (int)SignalType.SoundEvaluateAcuity;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;

            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;

            m_DataBuffer = new DataBuffer(1);
        }
    }
}
