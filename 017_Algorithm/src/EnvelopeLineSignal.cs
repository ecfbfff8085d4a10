/*
 * Provides the envelope signal type: the constructor sets up an EnvelopeAttri and a header that
 * share one signal type, with a one-block data buffer. Block index and block time are both found
 * by computing an offset from the line count, frequency width and sample frequency, then passing
 * it to the base Signal methods. Non-real-time reads come from m_DataOperator, and X values are
 * built by AlgoUtil.
 */
using System;
using TalveDor;
using ObdeVio;
using ZalneBex;
namespace Algorithm
{
    /*************************************************************
所属大类：数据分析算法
阐述：包络线
功能：
包络线信号类
*************************************************************/
    public class EnvelopeLineSignal : Signal
    {
        //信号属性
        public EnvelopeLineSignal()
            : base()
        {
            // The attributes must be an EnvelopeAttri, because GetEnvelopeAttri casts with 'as'
            // and the index and time methods read its m_Param.
            m_SignalAttri = new EnvelopeAttri();
            m_Header = new SignalHeader();
            m_SignalAttri.m_SignalType = DHSignalDefine.Envelope;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;//信号类型统一保存到SignalAttri中
            m_DataBuffer = new DataBuffer(1);       //缺省缓冲1块
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;//默认存储中间结果
        }
        public EnvelopeAttri GetEnvelopeAttri()
        {
            return (m_SignalAttri as EnvelopeAttri);
        }
        public override int GetMaxScreenSize()
        {
            // Example: an analysis block size of 1024 gives 1024 / 2.56 = 400, truncated to 400,
            // plus 1 = 401 points.
            int iNum = (int)(m_SignalAttri.m_AnalysisBlockSize / 2.56f) + 1;
            return iNum;
        }

        public override string GetXUnit()
        {
            return "Hz";
        }

        public override int GetBlockDataIndex(int nInstantIndex,Double dbPos)
        {

                // Starts from this signal's own sample frequency and uses the first source
                // signal's frequency only when a parent algorithm exists and has source signals.
                float fStepSize = GetSampleFreq();
                int nOffset;
                if (m_ParentAlgo != null)
                {
                    if (m_ParentAlgo.SourceSignals.Count != 0)
                    {
                        fStepSize = m_ParentAlgo.SourceSignals[0].GetSampleFreq();
                    }
                }
                EnvelopeAttri param = GetEnvelopeAttri();
                // Example: LineCount 400, fStepSize 2560 and FreqWidth 1000 give 400 * 2560 / 1000
                // = 1024, which is truncated to int and passed to the base method.
                nOffset = (int)(param.m_Param.m_LineCount * fStepSize / param.m_Param.m_FreqWidth);
                return base.GetBlockDataIndex(nInstantIndex, dbPos, nOffset);
        }
        public override float GetBlockDataTime(int blockIndex)
        {
            float fStepSize = GetSampleFreq();
            int nOffset;
            if (m_ParentAlgo != null)
            {
                if (m_ParentAlgo.SourceSignals.Count != 0)
                {
                    fStepSize = m_ParentAlgo.SourceSignals[0].GetSampleFreq();
                }
            }
            EnvelopeAttri param = GetEnvelopeAttri();
            // Computed the same way as in GetBlockDataIndex, so block times and block indexes use
            // the same offset.
            nOffset = (int)(param.m_Param.m_LineCount * fStepSize / param.m_Param.m_FreqWidth);
            return base.GetBlockDataTime(blockIndex, nOffset);  
        }


        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            if (!m_SignalAttri.m_IsRealTime)
                // 当控件请求实时数据时，就直接返回数据，不再进行计算数据。
            {
                // nCount is replaced by the count ReadBlockData reports, so the X values and the
                // return value match the Y data actually read.
                nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1, 0);

                CalXData(iStart, nCount, ref lstXData);
                return nCount;
            }
            else
            {
                // Real-time signals skip the local read and use the base class path.
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }
           
            
        }

        // 计算X轴数据。
        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            return AlgoUtil.CalXData(m_SignalAttri, iStart, nCount, ref lstXData, null);
        }
    }
}
