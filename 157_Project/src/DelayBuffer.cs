/*
 * Keeps, for each group ID, a window of m_nDelayCount samples copied out of SampleData blocks so
 * they can be read back later. Init sizes one byte buffer per group. SaveDelayBuffer fills every
 * buffer from its start until m_nBufferCount reaches m_nDelayCount. UpdateDelayBuffer then
 * overwrites the buffers as rings, and GetDelayBuffer returns each ring unrolled oldest-first. All
 * groups share m_nBufferCount and m_bSwitch, so they advance together; Reset rewinds to the fill
 * phase without clearing bytes.
 */
using System;
using System.Collections.Generic;
using Algorithm;
namespace Project
{
    public class DelayBuffer
    {
        /// <summary>
        /// m_nOneMaxDataBytes times the per-channel count gives the size of one save-index block in
        /// m_SampleData.
        /// </summary>
        protected int m_nDelayCount, m_nOneMaxDataBytes;
        public int m_nBufferCount;
        /// <summary>
        /// False while buffers fill linearly; true once UpdateDelayBuffer starts using them as
        /// rings, where m_nOffset marks the oldest byte.
        /// </summary>
        protected bool m_bSwitch = false;
        protected Dictionary<int, TrigInfo> m_DelayInfo;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DelayBuffer()
        {
            m_DelayInfo = new Dictionary<int, TrigInfo>();
        }

        /// <summary>
        /// Each group's save index is looked up in dicBufferIndex, which throws if a group key is
        /// absent there.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public void Init(int nDelayCount, int nOneMaxDataBytes, Dictionary<int, int> dicGroupOneDataBytes, Dictionary<int, int> dicBufferIndex) { m_nOneMaxDataBytes = nOneMaxDataBytes;
            m_nDelayCount = nDelayCount;
            m_nBufferCount = 0;
            m_bSwitch = false;
            m_DelayInfo.Clear();
            foreach (var it in dicGroupOneDataBytes)
            {
                TrigInfo info = new TrigInfo();
                info.m_nOneDataBytes = it.Value;
                info.m_nSaveIndex = dicBufferIndex[it.Key];
                info.m_DelayBuffer = new byte[nDelayCount * info.m_nOneDataBytes];
                m_DelayInfo[it.Key] = info;
            }
        }
        /// <summary>
        /// Returns false for an unknown group; fltDelayBuffer must hold at least m_nDelayCount
        /// samples of that group.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public bool GetDelayBuffer(int nGroupID, byte[] fltDelayBuffer) {
            if (!m_DelayInfo.ContainsKey(nGroupID))
            { return false; } var info = m_DelayInfo[nGroupID];
            if (!m_bSwitch)
            { Buffer.BlockCopy(info.m_DelayBuffer, 0, fltDelayBuffer, 0, info.m_nOneDataBytes * m_nDelayCount); }
            else
            { int n = info.m_nOneDataBytes * m_nDelayCount - info.m_nOffset; Buffer.BlockCopy(info.m_DelayBuffer, info.m_nOffset, fltDelayBuffer, 0, n); Buffer.BlockCopy(info.m_DelayBuffer, 0, fltDelayBuffer, n, info.m_nOffset); }
            return true;
        }
        /// <summary>
        /// Returns true once the buffers are full, including when they were already full;
        /// nNewOffset is the first sample this call did not consume.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public bool SaveDelayBuffer(int nDataOffset, SampleData _sampleData, out int nNewOffset){ bool bRet = false; int nCount = 0; int nOffset; if (m_nBufferCount < m_nDelayCount) {
            nCount = _sampleData.GetPerChnCount(nDataOffset);
            // Example: delay 100, 80 buffered, 50 available: only 20 are taken, the result is
            // true, and nNewOffset becomes nDataOffset + 20.
            if (m_nDelayCount - m_nBufferCount <= nCount)
            {
                bRet = true;
                nCount = m_nDelayCount - m_nBufferCount;
            }
            nOffset = m_nOneMaxDataBytes * _sampleData.GetPerChnCount(0);
            foreach (System.Collections.Generic.KeyValuePair<int, TrigInfo> pair in m_DelayInfo)
            {
                TrigInfo info;
                int dataOffset, nByte;
                info = pair.Value;
                // The source is block m_nSaveIndex of m_SampleData, advanced by nDataOffset
                // samples of this group's width.
                dataOffset = nDataOffset * info.m_nOneDataBytes + nOffset * info.m_nSaveIndex;
                nByte = nCount * info.m_nOneDataBytes;
                Buffer.BlockCopy(_sampleData.m_SampleData, dataOffset, info.m_DelayBuffer, info.m_nOffset, nByte);
                info.m_nOffset += nByte;
            }
            m_nBufferCount += nCount;
        }
        else
            bRet = true;
        nNewOffset = nDataOffset + nCount;
        return bRet;
    }
        /// <summary>
        /// Offsets and counts are rewound, but the old bytes stay until they are overwritten.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public void Reset()  {foreach (System.Collections.Generic.KeyValuePair<int, TrigInfo> pair in m_DelayInfo)
                { var info = pair.Value;
                  info.m_nOffset = 0;
                }
                m_nBufferCount = 0;
                m_bSwitch = false;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public bool UpdateDelayBuffer(int nDataOffset, int nCount, SampleData _sampleData){
        int nOffset;
        // The ring is only updated after SaveDelayBuffer has completely filled it.
        if (m_nBufferCount != m_nDelayCount)
            return false;
        if (_sampleData.GetPerChnCount(0) < (nCount + nDataOffset))
            return false;
        if (nCount <= 0)
            return false;
        m_bSwitch = true;
        nOffset = m_nOneMaxDataBytes * _sampleData.GetPerChnCount(0);
        if (nCount < m_nDelayCount)
        {
            foreach (System.Collections.Generic.KeyValuePair<int, TrigInfo> pair in m_DelayInfo)
            {
                CopyDelayDataToBuffer(nDataOffset, nCount, _sampleData, pair.Value);
            }
        }
        else
        {
            // When there are at least as many new samples as the delay length, only the last
            // m_nDelayCount are kept, copied straight into the buffer.
            nDataOffset += nCount - m_nDelayCount;
            foreach (System.Collections.Generic.KeyValuePair<int, TrigInfo> pair in m_DelayInfo)
            {
                var info = pair.Value;

                int dataOffset, nByte;
                nByte = m_nDelayCount * info.m_nOneDataBytes;
                dataOffset = nOffset * info.m_nSaveIndex + nDataOffset * info.m_nOneDataBytes;
                System.Buffer.BlockCopy(_sampleData.m_SampleData, dataOffset, info.m_DelayBuffer, 0, nByte);
                // The offset equals the buffer length, so GetDelayBuffer copies zero bytes from
                // the tail and then the whole buffer from 0.
                info.m_nOffset = nByte;
            }
        }
        return true;
    }
        /// <summary>
        /// Writes nCount samples at info.m_nOffset, splitting the copy where it would run past the
        /// end of the ring.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private void CopyDelayDataToBuffer(int nDataOffset, int nCount, SampleData _sampleData, TrigInfo info){
        int nOffset = m_nOneMaxDataBytes * _sampleData.GetPerChnCount(0), nByte = 0, nBufferBytes = info.m_nOneDataBytes * m_nDelayCount;
        int dataOffset;
        // Example: an 8-byte ring, 2-byte samples, offset 6, 3 samples: 1 sample goes at 6, the
        // offset wraps to 0, 2 samples go at 0, and the offset ends at 4.
        if (info.m_nOffset + nCount * info.m_nOneDataBytes > nBufferBytes)
        {
            nByte = nBufferBytes - info.m_nOffset;
            // nByte is 0 when the offset already sits at the end of the buffer, as after the full
            // copy in UpdateDelayBuffer; then only the wrap happens.
            if (nByte > 0)
            {
                dataOffset = nOffset * info.m_nSaveIndex + nDataOffset * info.m_nOneDataBytes;
                System.Buffer.BlockCopy(_sampleData.m_SampleData, dataOffset, info.m_DelayBuffer, info.m_nOffset, nByte);
            }
            int nCopied = nByte / info.m_nOneDataBytes;
            nDataOffset += nCopied;
            nCount -= nCopied;
            info.m_nOffset = 0;
        }

        nByte = nCount * info.m_nOneDataBytes;
        dataOffset = nOffset * info.m_nSaveIndex + nDataOffset * info.m_nOneDataBytes;
        System.Buffer.BlockCopy(_sampleData.m_SampleData, dataOffset, info.m_DelayBuffer, info.m_nOffset, nByte);
        info.m_nOffset += nByte;
    }
    }
}
