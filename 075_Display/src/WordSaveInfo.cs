using System.Runtime.InteropServices;

namespace Display
{
    /// <summary>
    /// 报告(Word)数据文件中每条线一个轴的数据索引项，按顺序布局写入文件头之后
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class WordSaveInfo
    {
        public int m_nLineIndex;            //线序号
        public int m_nSignalType;           //信号类型
        public float m_fltSampleFreq;       //采样频率
        public int m_nBlockIndex;           //数据块序号
        public int m_nDataType;             //数据类型
        public int m_nSerialType;           //序列类型
        public long m_nDataStartPos;        //数据起始点
        public int m_nDataCount;            //数据点数
        public long m_nFileOffset;          //数据在文件中的偏移
        public int m_nJumpDataCount;        //跳变数据个数
    }
}
