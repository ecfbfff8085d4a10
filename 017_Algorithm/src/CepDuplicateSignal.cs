/*
 * Defines a statistical cepstrum signal. At construction it installs cepstrum-specific attribute
 * and header objects, and its typed getters cast those objects back. Stored (non-real-time) block
 * reads go through the data operator, and X values are then computed for the number of values
 * actually returned.
 */
using TalveDor;
using AnalysisInterface;

namespace Algorithm
{
    /// <summary>
    /// 统计类倒谱信号
    /// </summary>
    public class CepDuplicateSignal : Signal
    {
        /// <summary>
        /// 统计类倒谱信号构造函数
        /// </summary>
        public CepDuplicateSignal()
        {
            // The attribute object is created before the header because the header's signal type
            // is copied from it. GetCepAttri and GetCepHeader cast these fields back, so storing
            // any other type there would make those casts throw InvalidCastException.
            m_SignalAttri = new CepAttri();

            m_Header = new CepHeader();
            m_SignalAttri.m_SignalType = 23;
            // Keeps the header and attribute signal types identical, so both report 23.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;

            m_SignalAttri.m_IsInside = false;

            m_SignalAttri.m_IsStoreData = true;

            this.m_DataBuffer = new DataBuffer(1);
        }

        /// <summary>
        /// 得到倒谱信号属性
        /// </summary>
        /// <returns></returns>
        public CepAttri GetCepAttri()
        {
            CepAttri cCepAttri = (CepAttri)m_SignalAttri;
            return cCepAttri;
        }


        /// <summary>
        /// 得到倒谱信号统计头
        /// </summary>
        /// <returns></returns>
        public CepHeader GetCepHeader()
        {
            CepHeader cCepHeader = (CepHeader)m_Header;
            return cCepHeader;
        }

        /// <summary>
        /// 取得屏幕最大数据个数
        /// 统计类信号很特殊,横轴是统计信号的个数,而不是数据的个数
        /// 所以我们要重载该函数
        /// </summary>
        /// <returns></returns>
        public override int GetMaxScreenSize()
        {
            // Returns the analysis block size from the attributes instead of a sample count; an
            // unset size of zero gives a zero-width screen.
            return m_SignalAttri.m_AnalysisBlockSize;
        }

        /// <summary>
        /// 取得统计单位时间,
        /// 因为统计信号的横轴是统计信号的个数,
        /// 为了标识数据点的时间,
        /// 我们用该函数取得统计单位时间
        /// </summary>
        /// <returns>统计单位时间</returns>
        public override string GetXUnit()
        {
            string strUnit = "s";

            return strUnit;
        }

        /// <summary>
        /// 计数类倒谱信号取文件中数据函数重载
        /// </summary>
        /// <param name="nBlockIndex"></param>
        /// <param name="iStart"></param>
        /// <param name="nCount"></param>
        /// <param name="lstYData"></param>
        /// <param name="lstXData"></param>
        /// <returns></returns>
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            // Real-time signals use the base class read path; only stored data takes the operator
            // path below.
            if (m_SignalAttri.m_IsRealTime == true)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }

            // nCount is overwritten with the number of values the operator actually returned,
            // which may be fewer than requested.
            nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, ListFlag.LIST_FLAG_CONTROL, 0);// 从磁盘上读数据
            // X values start at iStart and use that returned count, so the X and Y arrays stay the
            // same length.
            CalXData(iStart, nCount, ref lstXData);

            return nCount;
        }
    }
}
