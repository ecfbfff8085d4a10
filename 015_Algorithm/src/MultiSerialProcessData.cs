/*
 * Reads every signal's serial data over the sync positions that m_Process returns and joins the
 * segments into one float array per signal. ProcessData first gets the positions, then passes the
 * signal count and total span to m_Process, then reads each signal segment by segment. The arrays
 * in data follow the order of m_Signals.
 */
using System;
using System.Collections.Generic;
using ObdeVio;

namespace Algorithm
{
    public class MultiSerialProcessData : MultProcessData
    {

        public bool ProcessData(out List<DATAPOS> lstSyncPos, out List<float[]> data)
        {
            int nSignalCount = 0;
            bool tmp;
            lstSyncPos = m_Process.GetSyncPos(m_Signals, out nSignalCount, out tmp);
            data = new List<float[]>();
            // With no positions, the method returns false and data is an empty list.
            if (lstSyncPos.Count == 0)
            {
                return false;
            }
            // The span runs to the end of the last segment: a last segment at position 1000 with
            // 200 points gives 1200.
            long totalCount = lstSyncPos[lstSyncPos.Count - 1].nTotalDataPos + lstSyncPos[lstSyncPos.Count - 1].nPerDataCount;
            m_Process.SetPosCount(nSignalCount, totalCount);
            // 所有数据加在一起 
            int nDataCount = 0;
            for (int j = 0; j < lstSyncPos.Count; j++)
            {
                // The buffer length is the sum of the segment lengths: segments of 100 and 200
                // points give 300.
                nDataCount += (int)lstSyncPos[j].nPerDataCount;
            }
            for (int i = 0; i < m_Signals.Count; i++)
            {
                Signal signal = m_Signals[i];
                float[] buffer = new float[nDataCount];
                float[] just = null;
                if (lstSyncPos.Count == 1)
                {
                    // 只有一段数据
                    signal.ReadSerialDataFromBuffer(nSignalCount, lstSyncPos[0].nTotalDataPos,
                       lstSyncPos[0].nPerDataCount, ref buffer, ref just, false);
                }
                else
                {
                    // 必须把所有数据以点为单位对齐,将数据保存成点数据
                    int nDataStart = 0;
                    for (int j = 0; j < lstSyncPos.Count; j++)
                    {
                        float[] buf = null;
                        signal.ReadSerialDataFromBuffer(nSignalCount, lstSyncPos[j].nTotalDataPos,
                            lstSyncPos[j].nPerDataCount, ref buf, ref just, false);
                        // BlockCopy counts bytes, so offsets and lengths are multiplied by 4, the
                        // size of a float. Each segment lands right after the points of the
                        // earlier segments.
                        Buffer.BlockCopy(buf, 0, buffer, nDataStart * 4, buf.Length * 4);
                        nDataStart += (int)lstSyncPos[j].nPerDataCount;
                    }
                }
                data.Add(buffer);
            }
            return true;
        }

    }
}
