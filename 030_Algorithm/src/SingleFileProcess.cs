/*
 * Manages the header area of a single-signal data file through a SourceDataOperator, using a
 * TimeSignal as the source and target of the signal header. Reading parses a FileHeadInfo at the
 * start of the file, checks its flag and sizes, then reads one TimeHeader per signal and hands
 * each to the TimeSignal. Writing builds a FileHeadInfo for one signal, stores the TimeSignal
 * header right after it and finally writes the file head at offset zero. Both header routines
 * return early when the operator or signal is missing, and writing is skipped while in online
 * mode.
 */
using System.Runtime.InteropServices;
namespace Algorithm
{
    public class SingleFileProcess
    {
        protected bool m_IsOnLineStatus;

        protected TimeSignal m_TimeSignal;

        protected SourceDataOperator m_OneSignalFileOperator;

        public void CloseFile()
        {
            if (null != m_OneSignalFileOperator)
            {
                m_OneSignalFileOperator.CloseFile();
            }
        }

        public void DelFile()
        {
            if (null != m_OneSignalFileOperator)
            {
                m_OneSignalFileOperator.DelFile();
            }
        }

        /// <summary>
        /// Stores the online flag and signal that the header routines depend on; it returns false.
        /// </summary>
        public bool OpenOrCreateFile(bool bonline, TimeSignal signal, string strDir, bool bCreateFile,CDataCollect collect,
            int saveBytes, int instantBlockSize,float samleFreq)
        {
            m_IsOnLineStatus = bonline;
            m_TimeSignal = signal;
            bool bResult = false;
            return bResult;

        }

        /// <summary>
        /// Returns true on failure: a short read of the file head, inconsistent sizes, or a failed
        /// signal header read. A head whose flag is wrong yields false with nothing loaded.
        /// </summary>
        private bool ReadSingleFileHeader()
        {
            if (null == m_OneSignalFileOperator || null == m_TimeSignal)
            {
                return false;
            }

            FileHeadInfo headInfo = new FileHeadInfo();
            int headSize = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] buffer = new byte[headSize];
            int nReadLen = m_OneSignalFileOperator.ReadHeadData(buffer, 0, headSize);
            if (nReadLen != headSize)
            {
                return true;
            }
            headInfo = ObjectBytesMutualConvert.BytesToObject(buffer, 0, headSize, headInfo.GetType()) as FileHeadInfo;
            bool bError = false;
            if (null != headInfo && headInfo.IsFlagCorrect())
            {
                // Tells the operator where the header area ends before any signal header is read.
                m_OneSignalFileOperator.SetFileHeadSize(headInfo.GetOffset());
                int timeHeaderSize = Marshal.SizeOf(typeof(TimeHeader));
                long signalHeaderSize = headInfo.GetSignalHeaderSize();
                long signalCount = headInfo.GetCount();
                long headInfoSize = headInfo.GetHeadInfoSize();
                // Each signal slot must be at least as large as a TimeHeader, because only that
                // many bytes are read from each slot.
                if (signalHeaderSize < timeHeaderSize || signalCount < 0 || headInfoSize < 0)
                {
                    return true;
                }
                byte[] signalHeadBuffer = new byte[timeHeaderSize];
                for (long i = 0; i < signalCount; i++)
                {
                    // Slot i begins after the head info, e.g. head info 64 and slot size 128 give
                    // offset 64 + 128*2 = 320 for i = 2.
                    long readOffset = headInfoSize + signalHeaderSize * i;
                    // ReadHeadData takes an int offset, so offsets that would overflow once the
                    // header length is added stop the loop as an error.
                    if (readOffset > int.MaxValue - timeHeaderSize)
                    {
                        bError = true;
                        break;
                    }
                    int nSignalRead = m_OneSignalFileOperator.ReadHeadData(signalHeadBuffer, (int)readOffset, timeHeaderSize);
                    if (nSignalRead != timeHeaderSize)
                    {
                        bError = true;
                        break;
                    }
                    TimeHeader tmHeader = ObjectBytesMutualConvert.BytesToObject(signalHeadBuffer, 0, timeHeaderSize, typeof(TimeHeader)) as TimeHeader;
                    if (null != tmHeader)
                    {
                        // Each parsed header is passed to the same TimeSignal in turn; null
                        // conversions are skipped without error.
                        m_TimeSignal.SetHeader(tmHeader);
                    }
                }
            }
            return bError;
        }

        /// <summary>
        /// The argument is passed through to FileHeadInfo as its save flag.
        /// </summary>
        private void WriteSingleFileHeader(int bCorectSaveFlag)
        {
            if (m_IsOnLineStatus || null == m_OneSignalFileOperator || null == m_TimeSignal)
            {
                return;
            }
            //写文件头信息
            FileHeadInfo headInfo = new FileHeadInfo();
            int headSize = Marshal.SizeOf(typeof(TimeHeader));
            // Describes a single signal whose header is one TimeHeader in size.
            headInfo.SetSignalHeaderSize(1, headSize, bCorectSaveFlag);
            m_OneSignalFileOperator.SetFileHeadSize(headInfo.GetOffset());
            byte[] headBuffer = ObjectBytesMutualConvert.ObjectToBytes(headInfo);
            //写信号头信息
            byte[] buffer = new byte[headInfo.GetSignalHeaderSize()];
            TimeHeader sigHeader = m_TimeSignal.GetTimeHeader();
            sigHeader.m_SampleStartTime = m_TimeSignal.GetStartSampleTime(0);//第一个信号的开始时间已经保存，其余的作为通用信号头的参考信息
            ObjectBytesMutualConvert.ObjectToBytes(sigHeader, 0, buffer);
            // The signal header goes directly after the serialized file head, at offset
            // headBuffer.Length.
            m_OneSignalFileOperator.WriteHeadData(headBuffer.Length, buffer, 0, buffer.Length);
            //写文件头
            m_OneSignalFileOperator.WriteHeadData(0, headBuffer, 0, headBuffer.Length);
            // Flushing after both writes puts the complete header on disk before the method
            // returns.
            m_OneSignalFileOperator.Flush();
        }
    }
}
