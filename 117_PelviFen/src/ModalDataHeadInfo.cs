using System.Runtime.InteropServices;

namespace PelviFen
{
    /// <summary>
    /// 模态数据文件头：记录信号XML的字节数、信号个数、实验方法和数据是否有效。
    /// 以字节形式(ObjectBytesMutualConvert)写在文件开头，其后依次是每个信号数据的字节数(int)、信号XML、各信号数据
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class ModalDataHeadInfo
    {
        private int m_nSignalXMLSize;   //信号XML的字节数
        private int m_nSignalCount;     //信号个数
        public int m_Method;            //实验方法 ModalMethod
        private int m_nValid;           //1:数据有效

        public bool IsValid
        {
            get { return m_nValid == 1; }
            set { m_nValid = value ? 1 : 0; }
        }

        public void SetSignalXMLSize(int nXmlSize, int nSignalCount)
        {
            m_nSignalXMLSize = nXmlSize;
            m_nSignalCount = nSignalCount;
        }

        public int GetSignalXMLSize()
        {
            return m_nSignalXMLSize;
        }

        public int GetSignalCount()
        {
            return m_nSignalCount;
        }

        /// <summary>
        /// 文件头本身的字节数，即信号字节数表的偏移
        /// </summary>
        public int GetHeadInfoSize()
        {
            return Marshal.SizeOf(typeof(ModalDataHeadInfo));
        }

        /// <summary>
        /// 数据区的偏移：文件头、信号字节数表(每个信号4字节)和信号XML之后
        /// </summary>
        public int GetOffset()
        {
            return GetHeadInfoSize() + m_nSignalCount * 4 + m_nSignalXMLSize;
        }
    }
}
