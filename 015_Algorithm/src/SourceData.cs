/*
 * Shared static state routes sample data between callers and the file, calculator and collector
 * objects: a source-data file, a multi-frequency calculator, a collector and two position lists.
 * The WriteToFile overloads return false when no file is set, and log any exception before
 * returning false. The remaining readers and calculators call the shared objects directly.
 * Marshalling and BitConverter helpers convert structs, pointers and numbers to and from byte
 * arrays. A small time-stamp struct can be shifted by seconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using ObdeVio;
using static ObdeVio.Utility;

namespace Algorithm
{
    /// <summary>
    /// Holds a DateTime in DateTime.ToBinary form plus its text form, a total data position and a
    /// sample frequency.
    /// </summary>
    public struct SUPERADD_SAMPLEPOS
    {
        public long nAbstractTime;
        public string strAbsTime;
        public long nTotalDataPos;

        public float fltSampleFreq;
        /// <summary>
        /// Decodes nAbstractTime, adds the seconds and writes back both the binary and the string
        /// form so the two stay in step; adding 1.5 moves the stamp 1.5 s later.
        /// </summary>
        public void AddSeconds(float second)
        {
            DateTime time;

            time = DateTime.FromBinary(nAbstractTime);
            time = time.AddSeconds(second);
            nAbstractTime = time.ToBinary();
            strAbsTime = time.ToString();
        }
    }
    public partial class SourceDataOperator
    {
        /// <summary>
        /// 静态读写方法共用的源数据文件、多频信息、采集数据和位置表；未设置时方法返回false或0
        /// </summary>
        static IFile m_sourceSaveTo;
        static MultiFreqBase m_multiFrequencyBase;
        static CDataCollect m_dataCollect;
        /// <summary>
        /// Both lists are created when the type initialises, so GetPosList and GetBlockList hand
        /// out these same live instances, and changes made by callers are seen by every other user.
        /// </summary>
        static List<DATAPOS> m_dataPostionList = new List<DATAPOS>();
        static List<BLOCK_POS> m_blockSamplePos = new List<BLOCK_POS>();

        #region "读/存储原始数据"
        /// <summary>
        /// Returns the result of the shared file's WriteData, or false when no file is set; any
        /// exception is logged with its stack trace and turned into false.
        /// </summary>
        public static bool WriteToFile( long seekPos, byte[] data, int dataOffset, int saveByteSize)
        {
            string backupSaveTo = string.Empty;
            try
            {
                if (m_sourceSaveTo != null)
                {
                    return m_sourceSaveTo.WriteData(seekPos, data, dataOffset, saveByteSize);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception abc)
            {
                Utility.WriteLog("保存源数据文件出错,路径为" + backupSaveTo + "\r\n错误信息：" + abc.Message + "\r\n" + abc.StackTrace, LogLevel.Error);
                return false;
            }
        }

        /// <summary>
        /// Same flow as the byte-array overload, but the bytes are taken from unmanaged memory at
        /// the given pointer.
        /// </summary>
        public static bool WriteToFile( long seekPos, IntPtr data, int dataOffset, int saveByteSize)
        {
            string backupSaveTo = string.Empty;
            try
            {
                if (m_sourceSaveTo != null)
                {
                    return m_sourceSaveTo.WriteData(seekPos, data, dataOffset, saveByteSize);
                }
                else
                {
                    return false;
                }

            }
            catch (Exception abc)
            {
                Utility.WriteLog("保存源数据文件出错,路径为" + backupSaveTo + "\r\n错误信息：" + abc.Message + "\r\n" + abc.StackTrace, LogLevel.Error);
                return false;
            }
        }

        /// <summary>
        /// Uses only the reader passed in, not the shared static state.
        /// </summary>
        public static int ReadDataFromIndex(MultiFreqChnRead dataread, int index, long instantoffset, long pos, int count, byte[] data, int offset)
        {
            return dataread.ReadDataFromIndex(index, instantoffset, pos, count, data, offset);
        }
        #endregion

        #region 转换显示数据
        /// <summary>
        /// Copies size bytes from the pointer into a new managed array.
        /// </summary>
        public static byte[] IntPtr2byte(IntPtr ptr,int size)
        {
            byte[] pRst = new byte[size];
            Marshal.Copy(ptr, pRst, 0, size);
            return pRst;
        }
        /// <summary>
        /// Marshals the struct into a freshly allocated unmanaged buffer of its marshalled size and
        /// copies that buffer out.
        /// </summary>
        public static byte[] Struct2Byte<T>(T strct) where T : struct
        {
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(T)));
            try
            {
                // False for fDeleteOld because the buffer is new and holds no earlier structure to
                // free.
                Marshal.StructureToPtr(strct, ptr, false);

                byte[] bytes = IntPtr2byte(ptr, Marshal.SizeOf(typeof(T)));
                return bytes;
            }
            finally
            {
                // Runs even if marshalling or copying throws, so the unmanaged buffer is released
                // on every path.
                Marshal.FreeHGlobal(ptr);
            }
        }
        #endregion

        #region 跳变
        
        public static bool OpenJumpTo(IFile jumpFile)
        {
            return jumpFile.IsJumpOpen();
        }
        
        /// <summary>
        /// Works on the file passed in; a null file gives false, and exceptions are logged and give
        /// false.
        /// </summary>
        public static bool WriteJumpToFile(IFile jumpFile, long seekPos, byte[] data, int dataOffset, int saveByteSize)
        {
            string backupJumpto = string.Empty;
            try
            {
                if (jumpFile != null)
                {
                    return jumpFile.WriteJumpData(seekPos, data, dataOffset, saveByteSize);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception abc)
            {
                Utility.WriteLog("保存跳变文件出错,路径为" + backupJumpto + "\r\n错误信息：" + abc.Message + "\r\n" + abc.StackTrace, LogLevel.Error);
                return false;
            }
        }
        
        public static bool SetLength( long fileLength)
        {
            m_sourceSaveTo.SetLength(fileLength);
            return true;
        }
        
        public static int ReadJumpData( long seekPos, byte[] data, int dataOffset, int readByteSize)
        {
            return m_sourceSaveTo.ReadJumpData(seekPos, data, dataOffset, readByteSize);
        }
        #endregion

        #region "计算"
        /// <summary>
        /// Converts a byte count to a cycle count through the shared multi-frequency object.
        /// </summary>
        public static long CalCycCount( long byteCount)
        {
            return m_multiFrequencyBase.CalCycCount(byteCount);
        }

        public static int GetChannelSampleRate(int dataIndex)
        {
            return m_multiFrequencyBase.GetChannelSampleRate(dataIndex);
        }


        #endregion
        
        /// <summary>
        /// False when no collector is set; otherwise the collector decides whether sampling
        /// continues.
        /// </summary>
        public static bool ContinueReadThread()
        {
            if (m_dataCollect == null)
                return false;
            return m_dataCollect.IsContinueSample();
        }
        
        public static List<DATAPOS> GetPosList()
        {
            return m_dataPostionList;
        }

        public static List<BLOCK_POS> GetBlockList()
        {
            return m_blockSamplePos;
        }

        /// <summary>
        /// BitConverter uses the machine's byte order, giving 4 bytes here, 4 for Int32 and 8 for
        /// Int64.
        /// </summary>
        public static byte[] GetBytesFromUInt32(UInt32 value)
        {
            return BitConverter.GetBytes(value);
        }

        public static byte[] GetBytesFromInt32(Int32 value)
        {
            return BitConverter.GetBytes(value);
        }

        public static byte[] GetBytesFromInt64(Int64 value)
        {
            return BitConverter.GetBytes(value);
        }

        /// <summary>
        /// Reads 4 bytes starting at startIndex; BitConverter throws when fewer than 4 remain.
        /// </summary>
        public static UInt32 GetUInt32FromByte(byte[] Data, int startIndex)
        {
            return BitConverter.ToUInt32(Data, startIndex);
        }

        public static Int32 GetInt32FromByte(byte[] Data, int startIndex)
        {
            return BitConverter.ToInt32(Data, startIndex);
        }

        /// <summary>
        /// Reads 8 bytes starting at startIndex.
        /// </summary>
        public static double GetDoubleFromByte(byte[] Data, int startIndex)
        {
            return BitConverter.ToDouble(Data, startIndex);
        }
    }
}
