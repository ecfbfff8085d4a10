using System.Runtime.InteropServices;

namespace ZalneBex
{
    /// <summary>
    /// 数据文件头的起始信息：其后紧跟信号头(SignalHeader)。
    /// 用ObjectBytesMutualConvert按顺序布局写入/读出文件头。
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class FileHeadInfo
    {
        /// <summary>
        /// 矫正保存标志：0-普通存储(未完成)，1-矫正存储(完成，文件头可用)
        /// </summary>
        private int m_nCorrectSaveFlag;
        /// <summary>
        /// 信号头个数
        /// </summary>
        private int m_nSignalCount;
        /// <summary>
        /// 每个信号头的字节数
        /// </summary>
        private int m_nSignalHeaderSize;

        public void SetSignalHeaderSize(int nSignalCount, int nSignalHeaderSize, int nCorrectSaveFlag)
        {
            m_nSignalCount = nSignalCount;
            m_nSignalHeaderSize = nSignalHeaderSize;
            m_nCorrectSaveFlag = nCorrectSaveFlag;
        }

        /// <summary>
        /// 文件头是否为矫正保存的(可用于恢复信号头)
        /// </summary>
        public bool IsFlagCorrect()
        {
            return m_nCorrectSaveFlag == 1;
        }

        public int GetSignalHeaderSize()
        {
            return m_nSignalHeaderSize;
        }

        /// <summary>
        /// 本信息的字节数，即信号头在文件头中的偏移
        /// </summary>
        public int GetHeadInfoSize()
        {
            return Marshal.SizeOf(typeof(FileHeadInfo));
        }
    }
}
