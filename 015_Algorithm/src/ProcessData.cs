using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 流程数据：记录算法已处理到的位置(瞬态索引 + 数据位置)，
    /// 并从信号的时间序列缓冲中找出其后尚未处理、且所有信号都存在的数据段。
    /// 调用者处理完数据后用SetPosCount记下新的结束位置。
    /// </summary>
    public class ProcessData
    {
        long m_EndPos;
        int m_LastInstantIndex;

        public ProcessData()
        {
            Reset();
        }

        /// <summary>
        /// 已处理数据的结束位置，下一次从这里开始
        /// </summary>
        public long EndPos
        {
            get { return m_EndPos; }
        }

        /// <summary>
        /// 最后处理的瞬态索引，-1表示还没有处理过
        /// </summary>
        public int LastInstantIndex
        {
            get { return m_LastInstantIndex; }
        }

        public void Reset()
        {
            m_EndPos = 0;
            m_LastInstantIndex = -1;
        }

        public void SetPosCount(int instantIndex, long pos)
        {
            m_LastInstantIndex = instantIndex;
            m_EndPos = pos;
        }

        public void SetReadPosition(int instantIndex, long pos)
        {
            SetPosCount(instantIndex, pos);
        }

        public void SetSyncPos(int instantIndex, long pos)
        {
            SetPosCount(instantIndex, pos);
        }

        public long GetStartPos()
        {
            return m_EndPos;
        }

        /// <summary>
        /// 取所有信号在已处理位置之后共同存在的数据段。
        /// instantIndex为第一个信号缓冲的瞬态索引；瞬态变化时从头处理。
        /// isContinue为false表示新数据与已处理的数据不连续(瞬态变化或中间有缺失)。
        /// </summary>
        public List<DATAPOS> GetSyncPos(List<Signal> signals, out int instantIndex, out bool isContinue)
        {
            List<DATAPOS> lstPos = new List<DATAPOS>();
            instantIndex = 0;
            isContinue = true;
            if (signals == null || signals.Count == 0 || signals[0] == null)
            {
                return lstPos;
            }
            instantIndex = signals[0].GetBufferIntantIndex();
            long startPos = m_EndPos;
            if (instantIndex != m_LastInstantIndex)
            {
                startPos = 0;
                isContinue = false;
            }
            lstPos = ClipRange(signals[0].GetBufferDataRange(startPos), startPos);
            for (int i = 1; i < signals.Count && lstPos.Count > 0; i++)
            {
                if (signals[i] == null)
                    continue;
                lstPos = IntersectRange(lstPos, ClipRange(signals[i].GetBufferDataRange(startPos), startPos));
            }
            if (lstPos.Count > 0 && lstPos[0].nTotalDataPos != startPos)
            {
                isContinue = false;
            }
            return lstPos;
        }

        /// <summary>
        /// 读出信号在已处理位置之后的数据(不移动处理位置)，各段依次放在data的offset之后。
        /// </summary>
        public bool GetProcessData(Signal signal, ref float[] data, int offset, out int instantIndex,
            out List<DATAPOS> lstPos, out bool isContinue, bool isNeedX = false)
        {
            lstPos = GetSyncPos(new List<Signal> { signal }, out instantIndex, out isContinue);
            if (lstPos.Count == 0)
            {
                return false;
            }
            long total = 0;
            foreach (DATAPOS pos in lstPos)
            {
                total += pos.nPerDataCount;
            }
            if (data == null || data.Length < offset + total)
            {
                float[] newData = new float[offset + total];
                if (data != null)
                    Array.Copy(data, newData, Math.Min(offset, data.Length));
                data = newData;
            }
            int dest = offset;
            foreach (DATAPOS pos in lstPos)
            {
                float[] yData = null;
                float[] xData = null;
                long read = signal.ReadSerialDataFromBuffer(instantIndex, pos.nTotalDataPos, pos.nPerDataCount, ref yData, ref xData, isNeedX);
                Array.Copy(yData, 0, data, dest, Math.Min(read, pos.nPerDataCount));
                dest += (int)pos.nPerDataCount;
            }
            return true;
        }

        static List<DATAPOS> ClipRange(List<DATAPOS> lstPos, long startPos)
        {
            List<DATAPOS> result = new List<DATAPOS>();
            if (lstPos == null)
                return result;
            foreach (DATAPOS pos in lstPos)
            {
                long begin = Math.Max(pos.nTotalDataPos, startPos);
                long end = pos.nTotalDataPos + pos.nPerDataCount;
                if (end > begin)
                    result.Add(new DATAPOS { nTotalDataPos = begin, nPerDataCount = end - begin });
            }
            return result;
        }

        static List<DATAPOS> IntersectRange(List<DATAPOS> a, List<DATAPOS> b)
        {
            List<DATAPOS> result = new List<DATAPOS>();
            int i = 0, j = 0;
            while (i < a.Count && j < b.Count)
            {
                long aEnd = a[i].nTotalDataPos + a[i].nPerDataCount;
                long bEnd = b[j].nTotalDataPos + b[j].nPerDataCount;
                long begin = Math.Max(a[i].nTotalDataPos, b[j].nTotalDataPos);
                long end = Math.Min(aEnd, bEnd);
                if (end > begin)
                    result.Add(new DATAPOS { nTotalDataPos = begin, nPerDataCount = end - begin });
                if (aEnd < bEnd) i++; else j++;
            }
            return result;
        }

        /// <summary>
        /// 多路数据的有数据段求交：返回所有路都有数据的段(起点nTotalDataPos、点数nPerDataCount).
        /// </summary>
        public static List<DATAPOS> GetDataSyncRange(List<List<DATAPOS>> lstRanges)
        {
            List<DATAPOS> result = new List<DATAPOS>();
            if (lstRanges == null || lstRanges.Count == 0 || lstRanges[0] == null) return result;
            result.AddRange(lstRanges[0]);
            for (int n = 1; n < lstRanges.Count; n++)
            {
                List<DATAPOS> next = new List<DATAPOS>();
                if (lstRanges[n] != null)
                {
                    foreach (DATAPOS a in result)
                    {
                        foreach (DATAPOS b in lstRanges[n])
                        {
                            long start = Math.Max(a.nTotalDataPos, b.nTotalDataPos);
                            long end = Math.Min(a.nTotalDataPos + a.nPerDataCount, b.nTotalDataPos + b.nPerDataCount);
                            if (end > start)
                            {
                                DATAPOS pos = new DATAPOS();
                                pos.nTotalDataPos = start;
                                pos.nPerDataCount = end - start;
                                next.Add(pos);
                            }
                        }
                    }
                }
                result = next;
            }
            return result;
        }
    }
}
