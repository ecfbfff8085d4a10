using System;
using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 存储数据处理：非托管内存(文件映射视图、硬件数据缓冲)与托管字节数组之间的拷贝
    /// </summary>
    public static partial class ProcessStoreData
    {
        /// <summary>
        /// 从src + srcOffset处拷贝count个字节到dst[dstOffset]
        /// </summary>
        public static void ReadBytesFromPointer(IntPtr src, long srcOffset, byte[] dst, long dstOffset, long count)
        {
            Marshal.Copy(new IntPtr(src.ToInt64() + srcOffset), dst, (int)dstOffset, (int)count);
        }

        /// <summary>
        /// 把src[srcOffset]开始的count个字节拷贝到dst + dstOffset处
        /// </summary>
        public static void WriteBytesToPointer(byte[] src, long srcOffset, IntPtr dst, long dstOffset, long count)
        {
            Marshal.Copy(src, (int)srcOffset, new IntPtr(dst.ToInt64() + dstOffset), (int)count);
        }

        /// <summary>
        /// 非托管内存之间拷贝count个字节
        /// </summary>
        public static unsafe void WritePointerToPointer(IntPtr src, long srcOffset, IntPtr dst, long dstOffset, long count)
        {
            Buffer.MemoryCopy((byte*)src + srcOffset, (byte*)dst + dstOffset, count, count);
        }

        #region 采集数据按存储类型(通道组的数据类型)挑选
        // 存储类型：每个通道组的数据按帧交织存储(帧内依次是各通道的一个值)，一个值的字节数由存储类型决定。
        // 树中没有记载类型编号，这里自定：0(缺省)为float，与HardChannel按每值sizeof(float)计算的字节数一致；1为short(16位)
        public const int SAVE_TYPE_FLOAT = 0;
        public const int SAVE_TYPE_SHORT = 1;

        /// <summary>
        /// 一个值的存储字节数
        /// </summary>
        public static int GetSaveTypeBytes(int nSaveType)
        {
            return nSaveType == SAVE_TYPE_SHORT ? sizeof(short) : sizeof(float);
        }

        //按存储类型把buffer[nPos]处的一个值转成数值
        private static double ReadValue(int nSaveType, byte[] buffer, int nPos)
        {
            switch (nSaveType)
            {
                case SAVE_TYPE_SHORT: return BitConverter.ToInt16(buffer, nPos);
                default: return BitConverter.ToSingle(buffer, nPos);
            }
        }

        //计数类通道(NTP时标、周期、脉冲)的值是存储位中的整数原码，不按float解释
        private static long ReadRawValue(int nSaveType, byte[] buffer, int nPos)
        {
            return nSaveType == SAVE_TYPE_SHORT ? BitConverter.ToUInt16(buffer, nPos) : BitConverter.ToUInt32(buffer, nPos);
        }

        /// <summary>
        /// 从nOffset开始的交织数据中取出第nChannel个通道的nCount个值(nChannelCount为一帧的值数)
        /// </summary>
        public static double[] PickDataTodouble(int nInstrumentType, int nSaveType, int nChannelCount, int nChannel, int nCount, byte[] buffer, int nOffset)
        {
            int nBytes = GetSaveTypeBytes(nSaveType);
            double[] lstData = new double[nCount];
            for (int i = 0; i < nCount; i++)
            {
                lstData[i] = ReadValue(nSaveType, buffer, nOffset + (i * nChannelCount + nChannel) * nBytes);
            }
            return lstData;
        }

        /// <summary>
        /// 取第nChannel个通道的整数原码(如NTP的秒、微秒)到lstData[nDesOffset]起
        /// </summary>
        public static void PickDataToInt(int nInstrumentType, int nSaveType, int nChannelCount, int nChannel, int nCount, byte[] buffer, int nOffset, int[] lstData, int nDesOffset)
        {
            int nBytes = GetSaveTypeBytes(nSaveType);
            for (int i = 0; i < nCount; i++)
            {
                lstData[i + nDesOffset] = (int)ReadRawValue(nSaveType, buffer, nOffset + (i * nChannelCount + nChannel) * nBytes);
            }
        }

        /// <summary>
        /// 把nCount帧(每帧nChannelCount个值)全部转成数值，按原顺序放到lstData；返回转换的值数(以buffer中实有的为限)
        /// </summary>
        public static long PickSampleRateData(int nInstrumentType, int nSaveType, long nCount, int nChannelCount, byte[] buffer, ref double[] lstData)
        {
            int nBytes = GetSaveTypeBytes(nSaveType);
            long nTotal = nCount * nChannelCount;
            if (buffer == null)
            {
                nTotal = 0;
            }
            else if (nTotal > buffer.Length / nBytes)
            {
                nTotal = buffer.Length / nBytes;
            }
            if (lstData == null || lstData.Length < nTotal)
            {
                lstData = new double[nTotal];
            }
            for (int i = 0; i < nTotal; i++)
            {
                lstData[i] = ReadValue(nSaveType, buffer, i * nBytes);
            }
            return nTotal;
        }

        /// <summary>
        /// PickDataTodouble的逆过程：把lstData的nCount个值按存储类型写到交织数据buffer的第nChannel个通道
        /// </summary>
        public static void PickFloatDataToSaveType(int nInstrumentType, int nSaveType, int nChannelCount, int nChannel, int nCount, byte[] buffer, int nOffset, double[] lstData)
        {
            int nBytes = GetSaveTypeBytes(nSaveType);
            for (int i = 0; i < nCount; i++)
            {
                byte[] value;
                switch (nSaveType)
                {
                    case SAVE_TYPE_SHORT: value = BitConverter.GetBytes((short)Math.Round(lstData[i])); break;
                    default: value = BitConverter.GetBytes((float)lstData[i]); break;
                }
                Buffer.BlockCopy(value, 0, buffer, nOffset + (i * nChannelCount + nChannel) * nBytes, nBytes);
            }
        }

        /// <summary>
        /// float存储的数据：前nCount个值按float取出
        /// </summary>
        public static void PickData(long nCount, byte[] buffer, ref float[] lstData)
        {
            if (lstData == null || lstData.Length < nCount)
            {
                lstData = new float[nCount];
            }
            Buffer.BlockCopy(buffer, 0, lstData, 0, (int)(nCount * sizeof(float)));
        }

        /// <summary>
        /// 脉冲计数通道：计数原码直接作为值
        /// </summary>
        public static void PickPulseValue(int nSaveType, int nChannelCount, int nChannel, int nCount, byte[] buffer, int nOffset, float[] lstData, int nDesOffset)
        {
            int nBytes = GetSaveTypeBytes(nSaveType);
            for (int i = 0; i < nCount; i++)
            {
                lstData[i + nDesOffset] = ReadRawValue(nSaveType, buffer, nOffset + (i * nChannelCount + nChannel) * nBytes);
            }
        }

        //周期计数转转速(r/min)：计数是一个周期内硬件测试时钟的个数，nHardwareFreq为时钟频率的100倍
        //(GetRenneliaTestFreq: 39.3216MHz记为3932160000)；计数为0(本点内没有完整周期)时返回-1
        private static float PeriodToRennelia(long nHardwareFreq, long nPeriodCount)
        {
            if (nPeriodCount <= 0)
            {
                return -1;
            }
            return (float)(60.0 * nHardwareFreq / 100.0 / nPeriodCount);
        }

        /// <summary>
        /// 周期测量通道：每个点的周期计数转成转速(r/min)，没有完整周期的点为0
        /// </summary>
        public static void PickRenneliaValue(int nSaveType, long nHardwareFreq, int nChannelCount, int nChannel, int nCount, byte[] buffer, int nOffset, float[] lstData, int nDesOffset)
        {
            int nBytes = GetSaveTypeBytes(nSaveType);
            for (int i = 0; i < nCount; i++)
            {
                float fltValue = PeriodToRennelia(nHardwareFreq, ReadRawValue(nSaveType, buffer, nOffset + (i * nChannelCount + nChannel) * nBytes));
                lstData[i + nDesOffset] = fltValue < 0 ? 0 : fltValue;
            }
        }

        /// <summary>
        /// 5928W的周期测量通道：只在周期结束的点给出计数，其余点计数为0，
        /// 这些点沿用上一个转速(fltLast：调用者跨包保存的上一个转速，采样开始时为0)
        /// </summary>
        public static void PickRenneliaValue5928W(int nSaveType, long nHardwareFreq, int nChannelCount, int nChannel, int nCount, byte[] buffer, int nOffset, float[] lstData, int nDesOffset, ref float fltLast)
        {
            int nBytes = GetSaveTypeBytes(nSaveType);
            for (int i = 0; i < nCount; i++)
            {
                float fltValue = PeriodToRennelia(nHardwareFreq, ReadRawValue(nSaveType, buffer, nOffset + (i * nChannelCount + nChannel) * nBytes));
                if (fltValue >= 0)
                {
                    fltLast = fltValue;
                }
                lstData[i + nDesOffset] = fltLast;
            }
        }
        #endregion
    }
}
