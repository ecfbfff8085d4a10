/*
 * Binds one Signal at a measurement node to an OverlapBlockData that cuts its sample stream into
 * blocks standTime seconds long. SetBlockSize must run before FillData, which reads the next
 * samples from the signal buffer into the block store. GetData then returns the first ready block,
 * or null.
 */
using System.Collections.Generic;
using Algorithm;

namespace MilaRix
{
    public class PureSignalItem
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

        public PureSignalItem(Signal sourceSignal, bool _isResponse, int nodeId)
        {
            this.SourceSignal = sourceSignal;
            this.IsResponse = _isResponse;
            this.MeaNodeID = nodeId;
            m_BlockData = new OverlapBlockData();
        }

        public void SetBlockSize(float standTime)
        {
            // Block length in samples; for example 2 s at 1000 Hz gives 2000. The int cast drops
            // any fraction.
            int blockSize = (int)(standTime * this.SourceSignal.GetSampleFreq());
            m_BlockData.SetWrapInfo(blockSize, 0, 0);
            m_BlockData.ReSet();
        }

        public int FillData(DATAPOS dataPos, int nInstantIndex)
        {
            float[] refData = null;
            float[] refTimeData = null;
            this.SourceSignal.ReadSerialDataFromBuffer(nInstantIndex, dataPos.nTotalDataPos, dataPos.nPerDataCount, ref refData, ref refTimeData, false);

            int nUsedCount = m_BlockData.FillData(dataPos.nTotalDataPos, refData, dataPos.nPerDataCount, 0);
            return nUsedCount;
        }

        public float[] GetData()
        {
            // Only the first ready block is returned; any further blocks in the list are ignored.
            List<float[]> lstData = m_BlockData.GetProcessBlockData();
            if (lstData.Count == 0)
            {
                return null;
            }

            float[] myData = lstData[0];
            return myData;
        }

        public void ResetBlockData()
        {
            m_BlockData.ReSet();
        }
    }
}
