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
    }
}
