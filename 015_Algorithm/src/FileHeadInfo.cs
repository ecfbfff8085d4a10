using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 数据文件头：记录其后信号头(或记录)的个数、每个的字节数，保存是否正常完成的标志和是否多频率存储。
    /// 以字节形式(ObjectBytesMutualConvert)写在文件开头
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class FileHeadInfo
    {
        private int m_nCount;               //信号头个数
        private int m_nSignalHeaderSize;    //每个信号头的字节数
        private int m_nFlag;                //1:保存正常完成
        private int m_nMultiFreqSave;       //1:多频率通道存储(信号头个数为有效通道数)

        public void SetSignalHeaderSize(int nCount, int nSignalHeaderSize, int nFlag)
        {
            m_nCount = nCount;
            m_nSignalHeaderSize = nSignalHeaderSize;
            m_nFlag = nFlag;
        }

        public void SetMultiFreqSaveStatus(bool bMultiFreqSave)
        {
            m_nMultiFreqSave = bMultiFreqSave ? 1 : 0;
        }

        public int GetCount()
        {
            return m_nCount;
        }

        public int GetSignalHeaderSize()
        {
            return m_nSignalHeaderSize;
        }

        /// <summary>
        /// 文件头本身的字节数，即其后第一个信号头的偏移
        /// </summary>
        public int GetHeadInfoSize()
        {
            return Marshal.SizeOf(typeof(FileHeadInfo));
        }

        /// <summary>
        /// 数据区的偏移：文件头本身加上其后全部信号头的字节数
        /// </summary>
        public int GetOffset()
        {
            return GetHeadInfoSize() + m_nCount * m_nSignalHeaderSize;
        }

        public bool IsFlagCorrect()
        {
            return m_nFlag == 1;
        }
    }
}
