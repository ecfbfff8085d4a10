/*
 * Keeps one overlapping block buffer per source signal and fills it from synchronised read
 * positions. The base class holds the signal list and a shared position tracker. The derived class
 * builds an OverlapBlockData for each distinct signal in SetSourceSignal, using the wrap settings
 * last given to SetWrapInfo, so the two calls may come in either order. ProcessData takes the next
 * synchronised segments from the tracker, moves the tracker past them, and reads each segment from
 * every signal into that signal's buffer; GetBlockData hands out the resulting blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Algorithm
{
    public abstract class MultProcessData
    {
        protected List<Signal> m_Signals = new List<Signal>();
        protected ProcessData m_Process = new ProcessData();

        public virtual void Reset()
        {
            m_Process.Reset();
        }

        public virtual void SetPos(int instantIndex, long pos)
        {
            m_Process.SetPosCount(instantIndex, pos);
        }

        public virtual void SetSourceSignal(List<Signal> signals)
        {
            m_Signals.Clear();
            m_Signals.AddRange(signals);
        }
    }

    /// <summary>
    /// 分块流程数据
    /// </summary>
    public class MultiBlockProcessData : MultProcessData
    {
        protected Dictionary<Signal, OverlapBlockData> m_BlockDatas = new Dictionary<Signal, OverlapBlockData>();
        /// <summary>
        /// Block settings are kept here so buffers created later by SetSourceSignal get the same
        /// configuration as the buffers updated by SetWrapInfo.
        /// </summary>
        protected int m_BlockSize;       
        protected int m_Overlap;
        protected int m_BlockCount = 0;
        private bool m_IsoneBlockData = false;

        public override void Reset()
        {
            base.Reset();
            foreach (var data in m_BlockDatas)
            {
                data.Value.ReSet();
            }
        }

        public override void SetPos(int instantIndex, long pos)
        {
            base.SetPos(instantIndex, pos);
            foreach (var data in m_BlockDatas)
            {
                data.Value.ReSet();
            }
        }

        public void SetWrapInfo(int blockSize, int overlap, int blockCount = 0, bool oneBlockData = false)
        {
            m_BlockSize = blockSize;
            m_Overlap = overlap;
            m_BlockCount = blockCount;
            m_IsoneBlockData = oneBlockData;

            // Existing buffers are emptied before being reconfigured, so data gathered under the
            // old block size or overlap is discarded.
            foreach (var data in m_BlockDatas)
            {
                data.Value.ReSet();
                data.Value.SetWrapInfo(blockSize, overlap, blockCount);
                data.Value.OnlyOneBlockData = oneBlockData;
            }
        }

        public override void SetSourceSignal(List<Signal> signals)
        {
            base.SetSourceSignal(signals);
            // The dictionary is keyed by Signal, so a signal listed twice gets a single buffer,
            // the later entry replacing the earlier.
            m_BlockDatas.Clear();
            for (int i = 0; i < signals.Count; ++i)
            {
                OverlapBlockData data = new OverlapBlockData();
                data.SetWrapInfo(m_BlockSize, m_Overlap, m_BlockCount);
                data.OnlyOneBlockData = m_IsoneBlockData;
                m_BlockDatas[signals[i]] = data;
            }
        }

        public int ProcessData()
        {
            int instandSignalIndex = 0;
            bool have;
            var lstPos = m_Process.GetSyncPos(m_Signals, out instandSignalIndex, out have);
            if (lstPos.Count <= 0)
                return 0;

            // The tracker is advanced to the end of the last segment before any reading. For
            // example, a last segment starting at 1000 with 256 values moves the position to 1256,
            // where the next call starts.
            m_Process.SetPosCount(instandSignalIndex, lstPos[lstPos.Count - 1].nTotalDataPos + lstPos[lstPos.Count - 1].nPerDataCount);
            int retProLens = 0;
            DATAPOS pos;
            Signal signal;
            OverlapBlockData blockData;
            for (int i = 0; i < lstPos.Count; ++i)
            {
                pos = lstPos[i];
                for (int j = 0; j < m_Signals.Count; ++j)
                {
                    signal = m_Signals[j];
                    blockData = m_BlockDatas[m_Signals[j]];
                    float[] tempYData = null;
                    float[] tempXData = null;
                    signal.ReadSerialDataFromBuffer(instandSignalIndex, pos.nTotalDataPos, pos.nPerDataCount, ref tempYData, ref tempXData, false);
                    // retProLens is overwritten on every call, so the method returns the FillData
                    // result for the last signal on the last segment, or 0 when there are no
                    // signals.
                    retProLens = blockData.FillData(pos.nTotalDataPos, tempYData, pos.nPerDataCount, 0);
                    tempYData = null;
                    tempXData = null;
                }
            }

            return retProLens;
        }

        /// <summary>
        /// 根据sourceChannel获取相应的处理块
        /// </summary>
        public int GetBlockData(Signal sourceSignal, out List<float[]> blockData)
        {
            OverlapBlockData result;
            // An unknown signal yields an empty list and start block index 0 rather than an
            // exception.
            if (m_BlockDatas.ContainsKey(sourceSignal))
                result = m_BlockDatas[sourceSignal];
            else
            {
                blockData = new List<float[]>();
                return 0;
            }

            blockData = result.GetProcessBlockData();
            return result.GetStartBlockIndex();
        }
    }
}
