/*
 * Describes a shock-response result signal. The constructor builds its SRS header and attributes
 * and allocates a one-element data buffer, and an application-wide resource decides whether data
 * is stored. Reads come from the stored data file when storing is on, or from the base signal when
 * only real-time data exists. X values are frequencies that SrsDataHelper generates from the SRS
 * parameters.
 */
using System.Windows;

namespace Algorithm
{
    /// <summary>
    /// MSR缓冲数据
    /// </summary>
    public class MSRSignal : Signal
    {
        // the signal type the SRS algorithm supports for this result
        public const int galTypeMSRSignal = SignalType.MSR;
        public MSRSignal()
        {
            // Header and attributes are created as SRS types here, which is what lets
            // GetMsrHeader, GetMsrAttri and the overrides below cast them back.
            m_Header = new SRSHeader();
            m_SignalAttri = new SRSAttri();
            m_SignalAttri.m_SignalType = 48;
            m_SignalAttri.m_IsInside = false;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;

            // Application.Current is null outside a running WPF application, so the resource
            // lookup is skipped and m_IsStoreData stays as SRSAttri set it.
            if (Application.Current != null)
            {
                object obj = Application.Current.Resources["GlobalSetSrsStoreData"];
                // Storing is switched on only when the resource exists and is true; a missing or
                // false value never clears it.
                if (obj != null && (bool)(obj))
                    m_SignalAttri.m_IsStoreData = true;
            } 

            m_DataBuffer = new DataBuffer(1);
        }

        /// <summary>
        /// 获取测量特性
        /// </summary>
        /// <returns></returns>
        public SRSAttri GetMsrAttri()
        {
            return (SRSAttri)m_SignalAttri;
        }

        /// <summary>
        /// 获取测量信号头
        /// </summary>
        /// <returns></returns>
        public SRSHeader GetMsrHeader()
        {
            return (SRSHeader)m_Header;
        }

        /// <summary>
        /// 获取X轴单位
        /// </summary>
        /// <returns></returns>
        public override string GetXUnit()
        {
            return "Hz";
        }

        /// <summary>
        /// 获取该信号最大显示点数
        /// </summary>
        /// <returns></returns>
        public override int GetMaxScreenSize()
        {
            // The maximum display size is the SRS point count from the parameters, the same count
            // CalXData passes as the total.
            return ((SRSAttri)m_SignalAttri).srsParam.nDataCount;
        }

        /// <summary>
        /// 从缓存数据文件中读取已值保存的信号数据
        /// </summary>
        /// <param name="nBlockIndex">块索引(本程序中只使用其中的缓存数据文件)（0:缓存数据文件，1:参考数据文件）</param>
        /// <param name="iStart">起始读取位置</param>
        /// <param name="nCount">需要读取的数据个数</param>
        /// <param name="lstYData">读出数据的Y坐标典</param>
        /// <param name="lstXData">读出数据的X坐标典</param>
        /// <returns>读出数据个数</returns>
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            if (m_SignalAttri.m_IsStoreData)
            {
                // The returned count replaces nCount, so X values are computed only for the points
                // actually read.
                nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1, 0);
                // When the signal is not real-time, lstXData is left unchanged and only Y values
                // are filled.
                if (m_SignalAttri.m_IsRealTime)
                {
                    CalXData(iStart, nCount, ref lstXData);
                }
                return nCount;
            }
            else
            { 
                //没有保存数据返回0
                if (m_SignalAttri.m_IsRealTime)
                {
                    return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData); 
                }
                // With data neither stored nor real-time, nothing is read and both arrays stay as
                // passed.
                return 0;
            }
        }


        /// <summary>
        /// 计算X坐标
        /// </summary>
        /// <param name="iStart">计算起始点</param>
        /// <param name="nCount">需要计算的点总数</param>
        /// <param name="lstXData">存储计算出来的坐标数组</param>
        /// <returns>返回已经计算的总个数</returns>
        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            SRSParam param = GetMsrAttri().srsParam;

            // Octave serves as the frequency step and LowBoundary as the first frequency; both go
            // to SrsDataHelper together with the total point count, starting at iStart.
            float delf = param.Octave;
            float f = param.LowBoundary;
            return SrsDataHelper.GetSrsXData(iStart, nCount, param.nDataCount, f, delf, ref lstXData);
        }
    }
}
