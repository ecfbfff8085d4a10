/*
 * Represents a stored RSR-type signal carrying SRS attribute and header objects. Y values are read
 * from the data operator, while X values in Hz are computed from the SRS parameters for the points
 * actually read.
 */
using System.Windows.Forms;

namespace Algorithm
{
    public class RSRSignal : Signal
    {
        // the signal type the SRS algorithm supports for this result
        public const int galTypeRSRSignal = SignalType.RSR;
        // 构造函数
        // 参数
        // 返回值：void
        public RSRSignal()
        {
            m_SignalAttri = new SRSAttri();
            m_Header = new SRSHeader();
            // The header type is copied from the attributes so both report RSR.
            m_SignalAttri.m_SignalType = SignalType.RSR;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
            m_DataBuffer = new DataBuffer(1);
        }

        // 取得RSR属性
        // 参数
        // 返回值：RSR属性
        public SRSAttri GetRsrAttri()
        {
            // The cast holds as long as m_SignalAttri is still the SRSAttri set in the
            // constructor.
            return (SRSAttri)m_SignalAttri;
        }

        // 取得RSR头属性
        // 参数
        // 返回值：RSR头属性
        public SRSHeader GetRsrHeader()
        {
            return (SRSHeader)m_Header;
        }

        // 按照信号返回X轴单位。
        // 参数
        // 返回值：
        //返回信号X轴单位字符串"Hz"
        public override string GetXUnit()
        {
            return "Hz";
        }

        // 计算所取的屏显点数。
        // 参数:
        // 返回值
        // 屏显点数:RSR参数中的数据点数
        public override int GetMaxScreenSize()
        {
            // The screen size equals the SRS data count, so the whole curve is shown as one block.
            return ((SRSAttri)m_SignalAttri).srsParam.nDataCount;
        }

        // 读数据块(X)
        // 参数
        // 返回值：读取的数据点数
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            // Real-time signals use the base read; otherwise nCount is replaced by the number of
            // points actually read before X is filled.
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }
            nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1, 0);
            CalXData(iStart, nCount, ref lstXData);
            return nCount;
        }

        // 计算X轴数据。
        // 参数
        // 返回值：X轴数据
        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            SRSParam Param = GetRsrAttri().srsParam;
            float Octave = Param.Octave;
            float LowBoundary = Param.LowBoundary;
            // X positions come from the start index, count, total data count, low boundary and
            // octave; the helper's result is returned unchanged.
            return SrsDataHelper.GetSrsXData(iStart, nCount, Param.nDataCount, LowBoundary, Octave, ref lstXData);
        }
    }
}
