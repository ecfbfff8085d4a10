/*
 * Reads and writes two memory-mapped files, main data and jump data, selected by bIsJumpData. Each
 * call maps a new view, copies bytes, flushes and unmaps, so no view outlives the call. GetPosSize
 * moves the start of each view down to a partition boundary and returns how many leading bytes to
 * skip. Writes first grow the target file through CheckAndChangeFileLength or
 * CheckAndChangeJumpFileLength and throw if that fails. Reads are clamped to the stored data size
 * and return the number of bytes copied, or 0 on any rejection.
 */
using System; 
using System.Runtime.CompilerServices;

namespace Algorithm 
{ 
     public class SlowMemory : IMapFactory 
     { 
         [MethodImpl(MethodImplOptions.NoInlining)] 
         public override int ReadData(bool bIsJumpData, long nSeekPos, Byte[] aData, int nDataOffset, int nReadByteSize) 
         { 
             IntPtr ptr = new IntPtr(); 
             uint h_nSeekHigh = 0;
             uint l_nSeekLow = 0;
             int remainder = 0; 
             int nResult = 0;
             // A negative position or one at or past the end reads nothing and returns 0.
             if (nSeekPos < 0) 
             { 
                 return 0; 
             } 
             long nMaxdataSize = (bIsJumpData == true) ? oMapParam.JumpDataSize : oMapParam.DataSize; 
             if (nSeekPos >= nMaxdataSize) 
             { 
                 return 0; 
             } 
             // Clamps the request to the end of the data: with size 1000, position 900 and 200
             // bytes asked, 100 are read.
             if (nSeekPos + nReadByteSize > nMaxdataSize) 
             { 
                 nReadByteSize = (int)(nMaxdataSize - nSeekPos); 
             } 
             if (nReadByteSize == 0) 
             { 
                 return 0; 
             } 
             remainder = 0; 
             // After this call nSeekPos is aligned, nReadByteSize includes the skipped leading
             // bytes, and remainder holds their count.
             GetPosSize(ref remainder, ref nSeekPos, ref nReadByteSize);
             // Splits the 64-bit offset into the two 32-bit halves that MapViewOfFile takes.
             FileMappingHelper.GetHighLow(nSeekPos, ref h_nSeekHigh, ref l_nSeekLow); 
             ptr = (bIsJumpData == true) ? 
                 FileMappingHelper.MapViewOfFile(oMapParam.oJumpMemory, h_nSeekHigh, l_nSeekLow, (uint)nReadByteSize) : 
                 FileMappingHelper.MapViewOfFile(oMapParam.oFileMemory, h_nSeekHigh, l_nSeekLow, (uint)nReadByteSize); 
             if (ptr == IntPtr.Zero) 
             { 
                 return 0; 
             } 
             // Subtracting the leading bytes makes the result equal to the clamped request size.
             nResult = nReadByteSize - remainder; 
             ProcessStoreData.ReadBytesFromPointer(ptr, remainder, aData, nDataOffset, nResult);
             FileMappingHelper.FlushViewOfFile(ptr, (uint)nReadByteSize); 
             FileMappingHelper.UnmapViewOfFile(ptr); 
             return nResult; 
         }
         [MethodImpl(MethodImplOptions.NoInlining)] 
         public override bool WriteData(bool bIsJumpData, long nSeekPos, Byte[] aData, int nDataOffset, int nSaveByteSize) 
         { 
             if (bIsJumpData) 
             { 
                 return SaveJumpData(nSeekPos, aData, nDataOffset, nSaveByteSize); 
             } 
             return SaveData(nSeekPos, aData, nDataOffset, nSaveByteSize); 
         } 
         [MethodImpl(MethodImplOptions.NoInlining)] 
         public override bool WriteData(bool bIsJumpData, Int64 nSeekPos, IntPtr point, int nDataOffset, int nSaveByteSize) 
         { 
             // The pointer overload writes only main data; a jump-data request returns false
             // without writing.
             if (bIsJumpData) 
                return false;
             return SaveData(nSeekPos, point, nDataOffset, nSaveByteSize);
         }
         [MethodImpl(MethodImplOptions.NoInlining)] 
         //存储数据 
         private bool SaveData(Int64 nSeekPos, IntPtr point, int nDataOffset, int nSaveByteSize) 
         { 
             // The file is grown to cover the range before mapping, and a failure to grow throws
             // instead of returning false.
             if (!CheckAndChangeFileLength(nSeekPos, nSaveByteSize, 0L)) 
             { 
                 throw new Exception(oMapParam.FilePath + " Slow重新设置文件大小失败。"); 
             }
             if (!Save(oMapParam.oFileMemory, nSeekPos, point, nDataOffset, nSaveByteSize)) 
             { 
                 return false; 
             } 
             return true; 
         } 
         [MethodImpl(MethodImplOptions.NoInlining)] 
         //存储数据 
         private bool SaveData(Int64 nSeekPos, Byte[] aData, int nDataOffset, int nSaveByteSize) 
         { 
             if (!CheckAndChangeFileLength(nSeekPos, nSaveByteSize, 0L)) 
             { 
                 throw new Exception(oMapParam.FilePath + " Slow重新设置文件大小失败。"); 
             } 
             if (!Save(oMapParam.oFileMemory, nSeekPos, aData, nDataOffset, nSaveByteSize)) 
             { 
                 return false; 
             } 
             return true; 
         } 
         [MethodImpl(MethodImplOptions.NoInlining)] 
         //存储跳转数据 
         private bool SaveJumpData(Int64 nSeekPos, Byte[] aData, int nDataOffset, int nSaveByteSize) 
         { 
             // Same growth step as SaveData, applied to the jump file with its own length check.
             if (!CheckAndChangeJumpFileLength(nSeekPos, nSaveByteSize)) 
             { 
                 throw new Exception(oMapParam.JumpFilePath + " Slow重新设置文件大小失败。"); 
             } 
             if (!Save(oMapParam.oJumpMemory, nSeekPos, aData, nDataOffset, nSaveByteSize)) 
             { 
                 return false; 
             } 
             return true; 
         } 
         [MethodImpl(MethodImplOptions.NoInlining)] 
         //存储原始的数据 
         static bool Save(IntPtr ptr, Int64 nSeekPos, Byte[] aData, int nDataOffset, int nSaveByteSize) 
         { 
             uint h_nSeekHigh = 0;
             uint l_nSeekLow = 0;
             int remainder = 0; 
             IntPtr source; 
             // Aligns the view the same way ReadData does, so the copy lands remainder bytes into
             // the view.
             GetPosSize(ref remainder, ref nSeekPos, ref nSaveByteSize); 
             FileMappingHelper.GetHighLow(nSeekPos, ref h_nSeekHigh, ref l_nSeekLow); 
             source = FileMappingHelper.MapViewOfFile(ptr, h_nSeekHigh, l_nSeekLow, (uint)nSaveByteSize); 
             if (source == IntPtr.Zero) 
             { 
                 return false; 
             } 
             // Once the view is mapped, true is returned whatever the copy did.
             ProcessStoreData.WriteBytesToPointer(aData, nDataOffset, source, remainder, nSaveByteSize - remainder); 
             FileMappingHelper.FlushViewOfFile(source, (uint)nSaveByteSize); 
             FileMappingHelper.UnmapViewOfFile(source); 
             return true; 
         } 
         [MethodImpl(MethodImplOptions.NoInlining)] 
         //存储原始的数据 
         static bool Save(IntPtr ptr, Int64 nSeekPos, IntPtr source, int nDataOffset, int nSaveByteSize) 
         { 
             uint h_nSeekHigh = 0;
             uint l_nSeekLow = 0;
             int remainder = 0; 
             IntPtr dest; 
             GetPosSize(ref remainder, ref nSeekPos, ref nSaveByteSize); 
             FileMappingHelper.GetHighLow(nSeekPos, ref h_nSeekHigh, ref l_nSeekLow); 
             dest = FileMappingHelper.MapViewOfFile(ptr, h_nSeekHigh, l_nSeekLow, (uint)nSaveByteSize);
             if (dest == IntPtr.Zero) 
             { 
                 return false; 
             } 
             // Copies from source at nDataOffset into the view after the remainder leading bytes,
             // the same layout the byte-array overload uses.
             ProcessStoreData.WritePointerToPointer(source, nDataOffset, dest, remainder, nSaveByteSize - remainder); 
             FileMappingHelper.FlushViewOfFile(dest, (uint)nSaveByteSize); 
             FileMappingHelper.UnmapViewOfFile(dest); 
             return true; 
         } 
         [MethodImpl(MethodImplOptions.NoInlining)]
         //得到实际写入的起始位置和数据大小 
         static void GetPosSize(ref int addressBytes, ref Int64 nSeekPos, ref int nByteSize) 
         { 
             // An aligned position leaves all three values as they are, so addressBytes keeps the
             // caller's 0.
             if ((nSeekPos % IMapFactory.m_Partitionsize) == 0) 
             { 
                 return; 
             } 
             // With a partition size of 4096 and position 10000, the view starts at 8192,
             // addressBytes becomes 1808, and 100 bytes grow to 1908.
             Int64 nPartition = nSeekPos / IMapFactory.m_Partitionsize;
             Int64 nPartitionAdd = nPartition * IMapFactory.m_Partitionsize;
             addressBytes = (int)(nSeekPos - nPartitionAdd);
             nByteSize += addressBytes; 
             nSeekPos = nPartitionAdd;
         }
         [MethodImpl(MethodImplOptions.NoInlining)] 
         //关闭文件 
         public override void CloseFile() 
         {
             // ModifyFileLength runs before base.CloseFile so it comes while the base class has
             // not yet closed the file.
             ModifyFileLength(); 
             base.CloseFile(); 
         }
     }
} 
