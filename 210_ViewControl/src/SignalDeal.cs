/*
 * Collects samples of one source signal into an overlap block and hands them out as a fixed-length
 * block. SourceSignal has to be set before SetBlockSize, which sizes and resets the block from the
 * signal's sample rate. FillData then copies a span from the signal's buffer into the block, and
 * GetData returns the first ready block or null.
 */
using Algorithm;
using ObdeVio;
using System.Collections.Generic;

namespace ViewControl
{
    public class SignalDeal
    {
        public Signal SourceSignal;
        public bool IsZhushui1 { get; set; }
        OverlapBlockData m_BlockData;
        public OverlapBlockData BlockData
        {
            get { return m_BlockData; }
        }
        public SignalDeal()
        {
            m_BlockData = new OverlapBlockData();
        }
        public void SetBlockSize(float standTime)
        {
            // Block length is time times sample rate, truncated to an int: 0.5 at a rate of 1000
            // gives 500 samples.
            int size = (int)(standTime * SourceSignal.GetSampleFreq());
            m_BlockData.SetWrapInfo(size, 0, 0);
            m_BlockData.ReSet();
        }
        public int FillData(DATAPOS dataPos, int nInstantIndex)
        {
            float[] a = null, b = null;
            SourceSignal.ReadSerialDataFromBuffer(nInstantIndex, dataPos.nTotalDataPos, dataPos.nPerDataCount, ref a, ref b, false);
            int filldatacount = m_BlockData.FillData((int)dataPos.nTotalDataPos, a, (int)dataPos.nPerDataCount, 0);
            return filldatacount;
        }
        public float[] GetData()
        {
            List<float[]> data = m_BlockData.GetProcessBlockData();
            if (data.Count == 0)
            {
                return null;
            }
            return data[0];
        }
        public void ResetBlockData()
        {

            m_BlockData.ReSet();
        }
    }
}
