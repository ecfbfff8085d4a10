/*
 * Bundles a source signal with its scalar results, its per-cycle lists and a block buffer that
 * only BlockData exposes. ResetBlockData resets that buffer through ReSet and leaves the lists as
 * they are.
 */
using System.Collections.Generic;
using ObdeVio;
using Algorithm;
using Display;

namespace ViewControl
{
    public class SignalDeal
    {
        public Signal SourceSignal;
        public float m_fltACVoltage;//交流有效值电压
        public float m_fltStableACVoltage;//稳态交流电压
        public float m_fltDC;//直流分量

        public float m_fltStableFreq;//稳态平均周波
        public long m_nTotalCount;

        public int m_Index;
        private OverlapBlockData m_BlockData;

        public List<float[]> m_lstCycleData;//截取的周期
        public List<float> m_HalfCycleData;//半波突变的数据
        public List<int> m_lstBaseZeroPos;

        public OverlapBlockData BlockData
        {
            get { return m_BlockData; }
        }
        public SignalDeal()
        {
            // All lists start empty rather than null, so callers can add to them at once.
            m_BlockData = new OverlapBlockData();

            m_lstCycleData = new List<float[]>();
            m_HalfCycleData = new List<float>();
            m_lstBaseZeroPos = new List<int>();
        }
        public void ResetBlockData()
        {
            m_BlockData.ReSet();
        }
    }
}
