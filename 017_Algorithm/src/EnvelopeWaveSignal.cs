/*
 * Defines a stored signal, type code 168, whose block length comes from the envelope parameters:
 * LineCount × sample rate / FreqWidth samples. That same length drives the base class's
 * conversions from position to block index and from block index to time. The sample rate comes
 * from the parent algorithm's first source signal when one exists, otherwise from this signal
 * itself. Data that is not real-time is read through the data operator and paired with computed X
 * values.
 */
namespace Algorithm
{
    public class EnvelopeWaveSignal : Signal
    {
        public EnvelopeWaveSignal()
        {
            m_Header = new SignalHeader();
            m_SignalAttri = new EnvelopeAttri();
            m_SignalAttri.m_IsStoreData = true;
            m_DataBuffer = new DataBuffer(1);

            m_SignalAttri.m_SignalType = 168;
            // The header copies the attribute's type code so that both describe the signal the
            // same way.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
        }

        public EnvelopeAttri GetEnvelopeAttri()
        {
            return (EnvelopeAttri)m_SignalAttri;
        }

        public override int GetMaxScreenSize()
        {
            // Scales the line count by 2.56 and truncates, so 400 lines gives 1024.
            return (int)(GetEnvelopeAttri().m_Param.m_LineCount * 2.56);
        }

        public override string GetXUnit()
        {
            return "s";
        }
        /// <summary>
        /// 根据X坐标--时间坐标，查找对应的块索引
        /// </summary>
        public override int GetBlockDataIndex(int nInstantIndex, double dbPos)
        {
            EnvelopeAttri pAtt = GetEnvelopeAttri();
            float fSampleFreq;

            // The source signal's rate is preferred because the block length is measured in
            // samples of the input. Without a parent or without sources, this signal's own rate is
            // used.
            if (this.m_ParentAlgo != null)
            {
                if (this.m_ParentAlgo.SourceSignals.Count == 0)
                {
                    fSampleFreq = this.GetSampleFreq();
                }
                else
                {
                    fSampleFreq = this.m_ParentAlgo.SourceSignals[0].GetSampleFreq();
                }
            }
            else
            {
                fSampleFreq = this.GetSampleFreq();
            }

            int nFFTDataCount;
            // For example, LineCount 400, a sample rate of 25600 and FreqWidth 1000 give 400 ×
            // 25600 / 1000 = 10240 samples per block, truncated to int.
            nFFTDataCount = (int)(pAtt.m_Param.m_LineCount * fSampleFreq / pAtt.m_Param.m_FreqWidth);
            return base.GetBlockDataIndex(nInstantIndex, dbPos, nFFTDataCount);
        }

        /// <summary>
        /// 根据块索引获取时间
        /// </summary>
        public override float GetBlockDataTime(int blockIndex)
        {
            EnvelopeAttri pAtt = GetEnvelopeAttri();
            float fSampleFreq;

            if (m_ParentAlgo != null) {
                if (this.m_ParentAlgo.SourceSignals.Count == 0)
                {
                    fSampleFreq = this.GetSampleFreq();
                }
                else
                {
                    fSampleFreq = this.m_ParentAlgo.SourceSignals[0].GetSampleFreq();
                }
            }
            else
            {
                fSampleFreq = this.GetSampleFreq();
            }

            int nBlockRecordLength;
            // This uses the same formula as GetBlockDataIndex, so a block index and its time stay
            // consistent.
            nBlockRecordLength = (int)(pAtt.m_Param.m_LineCount * fSampleFreq / pAtt.m_Param.m_FreqWidth);
            return base.GetBlockDataTime(blockIndex, nBlockRecordLength);
        }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            if (m_SignalAttri.m_IsRealTime == true)
            {//如果是实时生成的数据，直接调用原函数
                // Real-time data is delegated entirely to the base implementation, including how
                // the X data is filled.
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }
            else
            {
                nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1, 0);
            }

            // nCount now holds the number of values actually read, so X values are computed only
            // for those.
            CalXData(iStart, nCount, ref lstXData);
            return nCount;
        }
    }
}
