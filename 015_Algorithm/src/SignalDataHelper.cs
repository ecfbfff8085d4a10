/*
 * Copies 8-byte sample records from a SourceDataOperator into a file after a 1024-byte header,
 * checks such files for a completion marker, and counts stored records whose position falls in a
 * range. SaveAsTempCommonFile writes records after the header and sets byte 0 to 1 only after its
 * loop ends. IsUsefulFile reads that byte and deletes files without it. GetReadStatDataCount walks
 * the records after the header and tests each with IsInPosCollection.
 */
using System;
using System.IO;

namespace Algorithm
{
    public class SignalDataHelper
    {
        /// <summary>
        /// Returns true only when the first byte is 1. A missing file returns false untouched. An
        /// existing file is deleted before false is returned if its first byte differs, if it is
        /// empty (the buffer keeps its initial 0), or if opening or reading throws.
        /// </summary>
        public static bool IsUsefulFile(String filePath)
        {
            Boolean bUsefulRawHead = false;
            if (File.Exists(filePath) == false)
            {
                return false;
            }
            FileStream pFileStream = null;
            try
            {
                pFileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                pFileStream.Seek(0, SeekOrigin.Begin);
                Byte[] btUsefulRawHead = new Byte[1];
                pFileStream.Read(btUsefulRawHead, 0, 1);
                if (btUsefulRawHead[0] == 1)
                {
                    bUsefulRawHead = true;
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                if (pFileStream != null)
                {
                    pFileStream.Close();
                }
            }

            if (bUsefulRawHead == false)
            {
                File.Delete(filePath);
            }
            return bUsefulRawHead;
        }
        /// <summary>
        /// Puts "_" and the message ID before the text after the last dot, so "D:\run.dat" with ID
        /// "7" gives "D:\run_7.dat". With no dot the whole path becomes the extension, which never
        /// occurs in the path, so the path comes back unchanged.
        /// </summary>
        public static String GetPathByMessageID(String filePath, String messageID)
        {
            String[] fileNames = filePath.Split('.');
            String check_file_ext;
            String check_file_path;
            check_file_ext = "." + fileNames[fileNames.Length - 1];

            check_file_path = "_" + messageID + check_file_ext;

            filePath = filePath.Replace(check_file_ext, check_file_path);
            return filePath;
        }
        /// <summary>
        /// Tests start &lt;= position &lt;= start + count, inclusive at both ends: start 100 and
        /// count 50 accept 100 and 150 but not 151. If isContinueSample is false, the position is
        /// the signed 32-bit value at bytes 4-7. Otherwise the unsigned values at bytes 0-3 (high)
        /// and 4-7 (low) are joined into one 64-bit number.
        /// </summary>
        private static Boolean IsInPosCollection(bool isContinueSample, int nInstantIndex, long start, long count, byte[] currentData)
        {
            long temp = -1;
            if (isContinueSample == false)
            {
                temp = BitConverter.ToInt32(currentData, 4);
            }
            else
            {
                uint heigInt = BitConverter.ToUInt32(currentData, 0);
                uint lowInt = BitConverter.ToUInt32(currentData, 4);

                temp = ((long)heigInt << 32) | lowInt;
            }

            if ((temp >= start && temp <= start + count) == true)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// 保存临时文件
        /// </summary>
        public static bool SaveAsTempCommonFile(SourceDataOperator m_DataOperator,String filePath, int nOneDataBytes)
        {
            FileStream stream = null;
            int nWriteOperatorTimeStandard = 1024;
            try
            {
                stream = File.Create(filePath);
                stream.Seek(1024, SeekOrigin.Begin);
                
                Byte[] DataResult;
                int nInstantReadIndex =0;
                // The second argument advances by 1024 per call, and the loop stops once
                // ReadStaticData returns 0 or less. The index is bumped before the empty check, so
                // an empty chunk still moves the read forward.
                while (m_DataOperator.ReadStaticData(0, nInstantReadIndex * nWriteOperatorTimeStandard, nWriteOperatorTimeStandard, out DataResult) >0)
                {
                    nInstantReadIndex++;
                    if (DataResult.Length == 0)
                    {
                        continue;
                    }
                    Byte[] bytes = new Byte[nOneDataBytes];
                    // Bytes past the last whole record of a chunk are dropped, and only the first
                    // 8 bytes of each record are written, the record size GetReadStatDataCount
                    // reads.
                    for (int n = DataResult.Length / nOneDataBytes, i = 0; i < n; i++)
                    {
                        Buffer.BlockCopy(DataResult, i * nOneDataBytes, bytes, 0, nOneDataBytes);
                        stream.Write(bytes, 0, 8);
                    }
                }
                
                
                // The marker is written last, so a call that throws in the loop returns false
                // without it, and IsUsefulFile later deletes that file.
                stream.Seek(0, SeekOrigin.Begin);
                stream.WriteByte(1);
            }
            catch (System.Exception)
            {
                return false;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return true;
        }
        /// <summary>
        /// 获取总的数据条数
        /// </summary>
        public static int GetReadStatDataCount(String filePath, bool IsContinueSample, int instantIndex, long start, long count)
        {
            int sampleCount = 0;
            FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            stream.Seek(1024, SeekOrigin.Begin);
            // Counts only the bytes after the header, clamped to 0 so a file shorter than 1024
            // bytes yields no blocks.
            long length = Math.Max(0L, stream.Length - 1024);

            int nOneDataBytes = 8;
            int nBlockLength = nOneDataBytes * 1024;

            // Rounds up to whole 8192-byte blocks. For 20000 bytes that is 2 full blocks plus 3616
            // bytes, so 3 blocks, and the last read asks for only 3616.
            int blocks = (int)(length / nBlockLength);
            byte[] oneResult = new byte[nOneDataBytes];
            //判断是否为整数组
            if (length % nBlockLength != 0)
            {
                blocks++;
            }
            byte[] all = new byte[nBlockLength];

            int readsize;
            for (int i = 1; i <= blocks; i++)
            {
                readsize = nBlockLength;
                //最后一次数据块算出剩余的字节数
                if (i == blocks)
                {
                    readsize = (int)(length - (i - 1) * nBlockLength);
                }
                //读出数据解析，处理
                readsize = stream.Read(all, 0, readsize);
                // The byte count Read actually returned bounds this loop.
                for (int j = 0; j * nOneDataBytes < readsize; j++)
                {
                    #region 复制数据
                    Buffer.BlockCopy(all, j * nOneDataBytes, oneResult, 0, nOneDataBytes);
                    #endregion

                    if (IsInPosCollection(IsContinueSample, instantIndex, start, count, oneResult))
                    {
                        sampleCount++;   //采样点个数
                    }
                }
            }

            stream.Close();
            return sampleCount;
        }
    }
}
