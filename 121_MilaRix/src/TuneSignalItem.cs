/*
 * Cuts a Signal's stream into blocks of a quarter of standTime, like PureSignalItem does, and also
 * appends each ready block to a growing buffer. GetData returns everything collected since the
 * last clear, and GetTmpData returns only the current block.
 */
using System.Collections.Generic;
using System.Linq;
using Algorithm;

namespace MilaRix
{
    public class TuneSignalItem
    {
        public Signal SourceSignal;
        public bool IsResponse{ get; set; }
        public int MeaNodeID{ get; set; }

        private OverlapBlockData m_BlockData;
        public OverlapBlockData BlockData
        {
            get
            {
                return m_BlockData;
            }
        }

        private List<float> m_BufferData;

        public TuneSignalItem(Signal sourceSignal, bool _isResponse, int nodeId)
        {
            this.SourceSignal = sourceSignal;
            this.IsResponse = _isResponse;
            this.MeaNodeID = nodeId;
            m_BlockData = new OverlapBlockData();
            m_BufferData = new List<float>();
        }

        public void SetBlockSize(float standTime)
        {
            // Changing the block size discards collected samples so that blocks of different
            // lengths are not mixed.
            m_BufferData.Clear();
            // A quarter of the stand time; for example 2 s at 1000 Hz gives 500 samples per block.
            int blockSize = (int)(standTime * this.SourceSignal.GetSampleFreq() / 4.0f);
            m_BlockData.SetWrapInfo(blockSize, 0, 0);
            m_BlockData.ReSet();
        }

        public int FillData(DATAPOS dataPos, int nInstantIndex)
        {
            float[] refData = null;
            float[] refTimeData = null;
            this.SourceSignal.ReadSerialDataFromBuffer(nInstantIndex, dataPos.nTotalDataPos, dataPos.nPerDataCount, ref refData, ref refTimeData, false);

            int nUsedCount = m_BlockData.FillData(dataPos.nTotalDataPos, refData, dataPos.nPerDataCount, 0);
            // After each fill, the first ready block, if any, is appended to the buffer; further
            // blocks in the list are not appended.
            List<float[]> lstData = m_BlockData.GetProcessBlockData();
            if (lstData.Count > 0)
            {
                float[] signalDataRe = lstData[0];
                m_BufferData.AddRange(signalDataRe);
            }
            return nUsedCount;
        }

        public float[] GetTmpData()
        {
            List<float[]> lstData = m_BlockData.GetProcessBlockData();
            if (lstData.Count == 0)
            {
                return null;
            }

            float[] myData = lstData[0];
            return myData;
        }

        public float[] GetData()
        {
            return m_BufferData.ToArray();
        }

        /// <summary>
        /// Empties only the collected buffer; the block store keeps its state until ResetBlockData
        /// is called.
        /// </summary>
        public void ClearData()
        {
            m_BufferData.Clear();
        }

        public void ResetBlockData()
        {
            m_BlockData.ReSet();
        }
    }
}
