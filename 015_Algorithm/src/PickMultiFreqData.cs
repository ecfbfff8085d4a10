/*
 * Thins out a stream of interleaved multi-channel records, where each record holds one m_SaveBytes
 * value per channel. Only the selected channels are copied out, each one on every Nth record
 * according to its own rate. PickupDescSampleData accepts chunks of any length, joins a record
 * split across two calls through m_TmpBuffer, and passes whole records to PickupValidData.
 * PickupValidData uses the running record count m_TotalDataCount to decide which channels to keep.
 * Reset clears the partial record and the count, so a new stream starts again at record 0.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Algorithm
{
    /// <summary>
    /// 从多频采样集合记录中提取想要的数据
    /// 由于需要抽取的通道频率采样率不相同，每次提取出来的数据量不相等。同一通道做滤波处理不能跨周期操作
    /// </summary>
    public class PickMultiFreqData
    {
        int m_SaveBytes;                //保存的一组值所占内存大小
        int m_OneDataAllChnBytes;       //每获得一组数据的字节数
        int m_ValidChnCount;            //需要有效数据的通道个数
        int[] m_ValidChnIndexs;         //需要有效数据的通道索引从0开始【升序数组   如1 5 7 9】
        /// <summary>
        /// Works as a divisor: channel i is copied only on records whose overall index is a
        /// multiple of this value, so 1 keeps every record and 4 keeps every fourth.
        /// </summary>
        int[] m_ValidChnSampleRates;    //保存的通道提取数据采样率【与m_ValidChnIndexs一一对应】
        int m_CyclePeriod;              //提取通道最大采样频率周期数（会费1%取整）
        int m_ValidCountInCyclePeriod;  //在一个最大采样率提取周期内【需要保存的数据次数】
        byte[] m_TmpBuffer;             //用于存储一组数据的字节数组
        int m_UsedBufferSize;           //存储一组数据已经填充的数据的字节数组长度
        long m_TotalDataCount;          //已经处理的数据组数
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Swap(ref int first, ref int second)
        {
            int tmp = first;
            first = second;
            second = tmp;
        }
        /// <summary>
        /// Finds the least common multiple by counting upward from the larger argument until a
        /// value divides by both. For 4 and 6 it starts at 6, which fails, then tries 7 to 12 and
        /// returns 12. Arguments should be positive, since a zero divisor makes the modulo test
        /// throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// 两个正整数的最小公倍数
        /// </summary>
        public static int GetMinDoubleData(int n1, int n2)
        {
            if (n1 == n2)
            {
                return n1;
            }
            int ret = n1 > n2 ? n1 : n2;
            if (ret % n1 == 0 && ret % n2 == 0)
            {
                return ret;
            }
            int i = ret;
            while (i >= 1)
            {
                if (i % n1 == 0 && i % n2 == 0)
                {
                    return i;
                }
                i++;
            }
            return i;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]

        public void Reset()
        {
            m_UsedBufferSize = 0;
            m_TotalDataCount = 0;
        }
        /// <summary>
        /// Picked values are packed back to back in dscData, in record order and then channel
        /// order. The return value is the number of bytes written, not the number of records
        /// consumed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// 将已知数据按顺序锋利翻出来，
        /// </summary>
        /// <param name="writeBytes">需要写入的字节数</param>
        /// <param name="srcData">源数据</param>
        /// <param name="dscData">目标数据</param>
        /// <returns>返回写入到目标数据的字节数</returns>
        public int PickupDescSampleData(int writeBytes, byte[] srcData, byte[] dscData)
        {
            int validCount = 0, sourceoffset = 0, writeByteCnt = 0;
            // A record left incomplete by the previous call is finished from the start of srcData;
            // this relies on writeBytes covering the missing leftBytes.
            if (m_UsedBufferSize > 0)
            {
                int leftBytes = m_OneDataAllChnBytes - m_UsedBufferSize;
                Buffer.BlockCopy(srcData, 0, m_TmpBuffer, m_UsedBufferSize, leftBytes);
                m_UsedBufferSize = m_OneDataAllChnBytes;
                validCount = PickupValidData(1, m_TmpBuffer, 0, dscData, 0);
                writeByteCnt += validCount * m_SaveBytes;
                writeBytes -= leftBytes;
                sourceoffset += leftBytes;
            }
            validCount += PickupValidData(writeBytes / m_OneDataAllChnBytes, srcData, sourceoffset, dscData, writeByteCnt);
            // Trailing bytes that do not make a whole record are kept for the next call. For
            // example, with 12-byte records and 30 bytes remaining, 24 bytes are processed and 6
            // are kept.
            m_UsedBufferSize = writeBytes % m_OneDataAllChnBytes;
            if (m_UsedBufferSize > 0)
            {
                Buffer.BlockCopy(srcData, sourceoffset + writeBytes - m_UsedBufferSize, m_TmpBuffer, 0, m_UsedBufferSize);
            }
            return validCount * m_SaveBytes;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <param name="perChnDataCount">srcData中每个通道存储数据的个数【 】</param>
        /// <param name="srcData">源数据</param>
        /// <param name="sourceoffset">源数据偏移位置</param>
        /// <param name="dscData">目标数据</param>
        /// <param name="desoffset">目标数据偏移位置</param>
        /// <returns>返回提取了多少个数据</returns>
        private int PickupValidData(int perChnDataCount, byte[] srcData, int sourceoffset, byte[] dscData, int desoffset)
        {
            if (perChnDataCount == 0)
            {
                return 0;
            }
            int validCount = 0;
            for (int j = 0; j < perChnDataCount; j++)
            {
                long tmpDataCount = m_TotalDataCount + j;
                int dataOffset = j * m_OneDataAllChnBytes + sourceoffset;
                for (int i = 0; i < m_ValidChnCount; i++)
                {
                    // Example with rates {1, 4}: records 0 to 3 yield the first channel four times
                    // and the second channel only at record 0, five values in all.
                    if (tmpDataCount % m_ValidChnSampleRates[i] == 0)
                    {
                        Buffer.BlockCopy(srcData, dataOffset + m_ValidChnIndexs[i] * m_SaveBytes, dscData, desoffset + validCount * m_SaveBytes, m_SaveBytes);
                        validCount++;
                    }
                }
            }
            // Advancing the count after each batch keeps the rate phase continuous across calls,
            // so a stream split into pieces picks the same records as one large call would.
            m_TotalDataCount += perChnDataCount;
            return validCount;
        }
    }
}
