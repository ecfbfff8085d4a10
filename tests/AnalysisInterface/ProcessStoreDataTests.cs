using System;
using System.Runtime.InteropServices;
using Algorithm;
using Xunit;

namespace Tests.AnalysisInterfaceTests
{
    public class ProcessStoreDataTests
    {
        [Fact]
        public void CopiesBetweenArraysAndUnmanagedMemoryAtTheOffsets()
        {
            IntPtr a = Marshal.AllocHGlobal(8), b = Marshal.AllocHGlobal(8);
            try
            {
                ProcessStoreData.WriteBytesToPointer(new byte[] { 9, 1, 2, 3 }, 1, a, 2, 3);
                ProcessStoreData.WritePointerToPointer(a, 2, b, 0, 3);
                byte[] read = new byte[4];
                ProcessStoreData.ReadBytesFromPointer(b, 0, read, 1, 3);
                Assert.Equal(new byte[] { 0, 1, 2, 3 }, read);
            }
            finally
            {
                Marshal.FreeHGlobal(a);
                Marshal.FreeHGlobal(b);
            }
        }

        //两通道交织的帧(每帧按通道依次一个值)
        static byte[] Frames(int nSaveType, params double[] values)
        {
            byte[] buffer = new byte[values.Length * ProcessStoreData.GetSaveTypeBytes(nSaveType)];
            for (int c = 0; c < 2; c++)
            {
                double[] column = new double[values.Length / 2];
                for (int i = 0; i < column.Length; i++) column[i] = values[i * 2 + c];
                ProcessStoreData.PickFloatDataToSaveType(0, nSaveType, 2, c, column.Length, buffer, 0, column);
            }
            return buffer;
        }

        [Theory]
        [InlineData(ProcessStoreData.SAVE_TYPE_FLOAT, 4)]
        [InlineData(ProcessStoreData.SAVE_TYPE_SHORT, 2)]
        public void PicksOneChannelOfInterleavedFramesBySaveType(int nSaveType, int nBytes)
        {
            byte[] buffer = Frames(nSaveType, 1, -10, 2, -20, 3, -30);
            Assert.Equal(6 * nBytes, buffer.Length);
            Assert.Equal(new double[] { -20, -30 }, ProcessStoreData.PickDataTodouble(0, nSaveType, 2, 1, 2, buffer, 2 * nBytes));
            double[] all = null;
            Assert.Equal(4, ProcessStoreData.PickSampleRateData(0, nSaveType, 2, 2, buffer, ref all));
            Assert.Equal(new double[] { 1, -10, 2, -20 }, all);
        }

        [Fact]
        public void CountersAreReadAsRawIntegers()
        {
            byte[] buffer = new byte[16];
            BitConverter.GetBytes(1700000001).CopyTo(buffer, 8);
            BitConverter.GetBytes(250).CopyTo(buffer, 12);
            int[] sec = new int[1], usec = new int[1];
            ProcessStoreData.PickDataToInt(0, 0, 2, 0, 1, buffer, 8, sec, 0);
            ProcessStoreData.PickDataToInt(0, 0, 2, 1, 1, buffer, 8, usec, 0);
            Assert.Equal(1700000001, sec[0]);
            Assert.Equal(250, usec[0]);
            float[] pulse = new float[1];
            ProcessStoreData.PickPulseValue(0, 2, 1, 1, buffer, 8, pulse, 0);
            Assert.Equal(250f, pulse[0]);
        }

        [Fact]
        public void PeriodCountsBecomeRevolutionsPerMinute()
        {
            //39.3216MHz时钟，周期计数786432为50Hz即3000r/min；计数0表示本点没有完整周期
            byte[] buffer = new byte[12];
            BitConverter.GetBytes(786432).CopyTo(buffer, 0);
            BitConverter.GetBytes(393216).CopyTo(buffer, 8);
            float[] rpm = new float[3], rpm5928W = new float[3];
            float last = 0;
            ProcessStoreData.PickRenneliaValue(0, 3932160000L, 1, 0, 3, buffer, 0, rpm, 0);
            ProcessStoreData.PickRenneliaValue5928W(0, 3932160000L, 1, 0, 3, buffer, 0, rpm5928W, 0, ref last);
            Assert.Equal(new float[] { 3000, 0, 6000 }, rpm);
            Assert.Equal(new float[] { 3000, 3000, 6000 }, rpm5928W);
        }
    }
}
