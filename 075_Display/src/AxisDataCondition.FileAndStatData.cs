/*
 * Serves an axis's waveform, statistic, block and jump data, either from the in-memory buffer
 * m_DataBuffer or from files through m_ChatSignal. Every method guards first and, when a guard
 * fails, returns a zero count along with empty or untouched output arrays. Buffer methods start
 * with IsBufferExist and then, depending on the call, check IsExistData, IsStatSerial,
 * IsBlockSerial or IsExistJumpData before forwarding. File methods need a non-empty
 * m_strSourceSignalSerialNumber and a non-null m_ChatSignal. The positioned file reads pull
 * doubles into temporary arrays and copy them into the caller's arrays, reusing those arrays when
 * they are long enough.
 */
using System.Collections.Generic;

using Algorithm;

namespace Display
{
    public partial class AxisDataCondition
    {
        #region 取得过程数据点数
        /// <summary>
        /// 取得过程数据点数
        /// </summary>
        /// <param name="nInstantIndex">瞬时识别号</param>
        /// <param name="nDataPos">起始索引</param>
        /// <param name="nDataCount">数目</param>
        /// <param name="lstpos">返回的位置</param>
        /// <param name="lstYData">返回的y值</param>
        /// <param name="lstXData">返回的x值</param>
        /// <param name="bNeedX">是否需要x值</param>
        public long GetSerialDataFromBuffer(int nInstantIndex, long nDataPos, long nDataCount, out List<DATAPOS> lstpos, ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            long lRet = 0;
            // Without a source signal serial number there is nothing to read, so this returns 0
            // with empty positions and Y values; lstXData keeps whatever the caller passed in.
            if (System.String.IsNullOrEmpty(m_strSourceSignalSerialNumber))
            {
                lstpos = new List<DATAPOS>();
                lstYData = new double[0];
                return lRet;
            }

            // When IsBufferExist is false, m_DataBuffer is never touched in this method.
            if (IsBufferExist())
            {
                // Both branches make the identical GetProcessData call, so whether the buffer is
                // time-serial does not change what is returned.
                if (m_DataBuffer.IsTimeSerial())
                {
                    lRet = m_DataBuffer.GetProcessData(nInstantIndex, nDataPos, nDataCount, out lstpos, ref lstYData,0, ref lstXData, 0, bNeedX);
                }
                else
                {
                    lRet = m_DataBuffer.GetProcessData(nInstantIndex, nDataPos, nDataCount, out lstpos, ref lstYData,0, ref lstXData, 0, bNeedX);
                }
            }
            else
            {
                // With no buffer the count stays 0 and only the positions and Y array are
                // replaced; the X array is left as passed.
                lstpos = new List<DATAPOS>();
                lstYData = new double[0];
                
            }
            return lRet;
        }
        #endregion

        #region 取得文件数据

        #region 取得不带位置的文件数据

        /// <summary>
        /// 取得指定位置的Y、X波形
        /// </summary>
        /// <param name="nInstantIndex">瞬时地址</param>
        /// <param name="iStart">起始索引</param>
        /// <param name="iCount">数目</param>
        /// <param name="lstYData">Y波形</param>
        /// <param name="lstXData">X波形</param>
        /// <param name="bNeedX">是否需要X</param>
        /// <returns>取得的波形个数</returns>
        public long GetSerialDataFromFile(int nInstantIndex, long iStart, int iCount, ref float[] lstYData, ref float[] lstXData, bool bNeedX)
        {
            long lRet = 0;
            // In this case both caller arrays are replaced with empty ones, so any array the
            // caller passed in is dropped.
            if (System.String.IsNullOrEmpty(m_strSourceSignalSerialNumber))
            {
                lstYData = new float[0];
                lstXData = new float[0];

                return lRet;
            }
            else
            {
                // Unlike the missing-serial case, a missing chat signal keeps non-null caller
                // arrays as they are and only turns null ones into empty arrays, so the caller
                // never gets null back.
                if (m_ChatSignal == null) {
                    if (lstYData == null) {

                        lstYData = new float[0];
                    }
                    if (lstXData == null) {
                        lstXData = new float[0];
                    }

                    return 0;
                }

                // The count and the array contents come entirely from the file reader, including
                // how it sizes or reuses the ref arrays.
                return m_ChatSignal.ReadSerialDataFromFile(nInstantIndex, iStart, iCount, ref lstYData, ref lstXData, bNeedX);
            }

          
        }
        /// <summary>
        /// Double overload with the same guard order and fallbacks as the float version above.
        /// </summary>
        public long GetSerialDataFromFile(int nInstantIndex, long iStart, int iCount, ref double[] lstYData, ref double[] lstXData, bool bNeedX) {
            
            long lRet = 0;
            if (System.String.IsNullOrEmpty(m_strSourceSignalSerialNumber))
            {
                lstYData = new double[0];
                lstXData = new double[0];
                return lRet;
            }
            else
            {
                if (m_ChatSignal == null) {

                    if (lstYData == null) {
                        lstYData = new double[0];
                    }
                    if (lstXData == null) {
                        lstXData = new double[0];
                    }
                    return 0;
                }
                return m_ChatSignal.ReadSerialDataFromFile(nInstantIndex, iStart, iCount, ref lstYData, ref lstXData, bNeedX);
            }
        }

        #endregion

        #region 取得带位置的文件数据

        /// <summary>
        /// 根据起始索引和数目取得对应的Y、X波形
        /// </summary>
        /// <param name="nInstantIndex">瞬时地址</param>
        /// <param name="iStart">起始索引</param>
        /// <param name="iCount">数目</param>
        /// <param name="lstpos">位置集合</param>
        /// <param name="lstYData">Y波形</param>
        /// <param name="lstXData">X波形</param>
        /// <param name="bNeedX">是否需要X波形</param>
        /// <returns>读取的波形数目</returns>
        public long GetSerialDataFromFile(int nInstantIndex, long iStart, int iCount, out List<DATAPOS> lstpos, ref float[] lstYData, ref float[] lstXData, bool bNeedX)
        {
            long lRet = 0;
            // First guard: with no serial number, every output is freshly emptied and 0 is
            // returned.
            if (System.String.IsNullOrEmpty(m_strSourceSignalSerialNumber))
            {
                lstpos = new List<DATAPOS>();
                lstYData = new float[0];
                lstXData = new float[0];
                return lRet;
            }
            else
            {
                // No chat signal: positions become an empty list, null arrays become empty ones,
                // and non-null arrays keep their old contents.
                if (m_ChatSignal == null) {
                    lstpos = new List<DATAPOS>();

                    if (lstYData == null) {
                        lstYData = new float[0];
                    }
                    if (lstXData == null) {
                        lstXData = new float[0];
                    }

                    return 0;
                }

                // The reader fills these temporaries by ref in double precision, and the loops
                // below copy them into the caller's arrays.
                double[] aYData = null;
                double[] aXData = null;

                // lRet is used both as the returned count and as the number of elements copied
                // from the temporaries.
                lRet = m_ChatSignal.ReadSerialDataFromFileEx(nInstantIndex, iStart, iCount, out lstpos, ref aYData, ref aXData, bNeedX);

                // The caller's array is reused whenever it holds at least lRet elements; otherwise
                // a new one of exactly lRet is made. For example, a 1000-element array with lRet =
                // 600 is reused, and slots 600..999 keep stale values, so callers must rely on the
                // return value rather than Length.
                if (lstYData == null || lstYData.Length < lRet)
                {
                    lstYData = new float[lRet];
                }
                for (int i = 0; i < lRet; i++)
                {
                    // The cast to float narrows each double to about seven significant digits.
                    lstYData[i] = (float)aYData[i];
                }

                // X values are copied only when requested; otherwise lstXData is left exactly as
                // passed and aXData is not read.
                if (bNeedX)
                {
                    if (lstXData == null || lstXData.Length < lRet)
                    {
                        lstXData = new float[lRet];
                    }

                    for (int i = 0; i < lRet; i++)
                    {
                        lstXData[i] = (float)aXData[i];
                    }
                }
                return lRet;
            }
                
        }
        /// <summary>
        /// Double-precision counterpart of the method above: same guards and array reuse, but the
        /// values are copied without conversion.
        /// </summary>
        public long GetSerialDataFromFile(int nInstantIndex, long iStart, int iCount, out List<DATAPOS> lstpos, ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            long lRet = 0;
            if (System.String.IsNullOrEmpty(m_strSourceSignalSerialNumber))
            {
                lstpos = new List<DATAPOS>();
                lstYData = new double[0];
                lstXData = new double[0];
                return lRet;
            }
            else
            {
                if (m_ChatSignal == null) {
                    lstpos = new List<DATAPOS>();

                    if (lstYData == null) {
                        lstYData = new double[0];
                    }
                    if (lstXData == null) {
                        lstXData = new double[0];
                    }

                    return 0;
                }

                double[] aYData = null;
                double[] aXData = null;

                lRet = m_ChatSignal.ReadSerialDataFromFileEx(nInstantIndex, iStart, iCount, out lstpos, ref aYData, ref aXData, bNeedX);

                // Same sizing rule as the float version: reuse when Length >= lRet, otherwise
                // allocate exactly lRet.
                if (lstYData == null || lstYData.Length < lRet)
                {
                    lstYData = new double[lRet];
                }
                for (int i = 0; i < lRet; i++)
                {
                    lstYData[i] = aYData[i];
                }

                if (bNeedX)
                {
                    if (lstXData == null || lstXData.Length < lRet)
                    {
                        lstXData = new double[lRet];
                    }

                    for (int i = 0; i < lRet; i++)
                    {
                        lstXData[i] = aXData[i];
                    }
                }
                            
                return lRet;
            }
        }
        #endregion

        #endregion
        #region 算数分析数据处理

        #region 算数数据是否存在

       /// <summary>
        /// 判断当前数据对象的算数数据是否存在
        /// </summary>
        public bool IsStatSerial() {

            // True only when a buffer exists and that buffer reports statistic data; either
            // failure gives false.
            if (!IsBufferExist()) {
                return false;
            }

            if (!m_DataBuffer.IsStatSerial()) {
                return false;
            }

            return true;
        }
        #endregion

        #region 取得算数数据的第1个位置

        /// <summary>
        /// 取得算数数据的第1个位置
        /// </summary>
        /// <returns>第1个位置</returns>
        public float GetBufferMinStatPos()
        {
            // Returns 0 with no buffer, which a caller cannot tell apart from a real first
            // statistic position of 0.
            if (!IsBufferExist())
            {
                return 0;
            }

            return m_DataBuffer.GetMinStatPos();
        }
        #endregion

        #region 取得最后一条算数数据

        /// <summary>
        /// 取得最后一条算数数据
        /// </summary>
        /// <returns>最后一条</returns>
        public STATDATA GetBufferLastStatData()
        {
            // This zeroed record with a null zData is returned only when there is no buffer;
            // otherwise the buffer's own last record replaces it.
            STATDATA stat = new STATDATA();
            stat.instantIndex = 0;
            stat.statValue = 0;
            stat.time = 0;
            stat.nSaveIndex = 0;
            stat.zData = null;
            if (!IsBufferExist())
            {
                return stat;
            }

            return m_DataBuffer.GetLastStatData();
        }
        #endregion
        #region 取得最后2个数据的索引区间

        /// <summary>
        /// 取得最后2个数据的索引区间
        /// </summary>
        /// <returns>最后2个数据的索引</returns>
        public List<DATAPOS> GetBufferLastTwoDataRange()
        {
            // Returns an empty list rather than null, so callers can check Count directly.
            if (!IsBufferExist())
            {
                return new List<DATAPOS>();
            }

            return m_DataBuffer.GetLastTwoDataRange();
        }
        #endregion
        #region 取得指定范围的算数数据

        /// <summary>
        /// 取得指定范围的算数数据
        /// </summary>
        /// <param name="nInstantIndex">瞬时地址</param>
        /// <param name="fltStart">开始位置</param>
        /// <param name="fltEnd">结束位置</param>
        /// <param name="statDatas">算数结果集</param>
        /// <returns>算数结果的数目</returns>
        public int GetStatDataFromBuffer(int nInstantIndex, float fltStart, float fltEnd, out STATDATA[] statDatas)
        {
            // The position-range variant checks only that the buffer exists and holds statistic
            // data; it does not call IsExistData.
            if (!IsBufferExist())
            {
                statDatas = new STATDATA[0];
                return 0;
            }

            if (!m_DataBuffer.IsStatSerial()) {
                statDatas = new STATDATA[0];
                return 0;
            }

            return m_DataBuffer.GetStatData(nInstantIndex, fltStart, fltEnd, out statDatas);
        }
        /// <summary>
        /// The index/count variant adds an IsExistData check between the existence and statistic
        /// checks, giving three early exits that each yield an empty array and 0.
        /// </summary>
        public int GetStatDataFromBuffer(int nInstantIndex, int startpos, int count, out STATDATA[] statDatas)
        {
            if (!IsBufferExist())
            {
                statDatas = new STATDATA[0];
                return 0;
            }

            if (!m_DataBuffer.IsExistData()) {
                statDatas = new STATDATA[0];
                return 0;
            }

            if (!m_DataBuffer.IsStatSerial()) {
                statDatas = new STATDATA[0];
                return 0;
            }

            return m_DataBuffer.GetStatData(nInstantIndex, startpos, count, out statDatas);
        }

        #endregion
        #region 取得指定范围的算数数据

        /// <summary>
        /// 取得指定范围的算数数据
        /// </summary>
        /// <param name="nInstantIndex">瞬时地址</param>
        /// <param name="fltStart">开始位置</param>
        /// <param name="fltEnd">结束位置</param>
        /// <param name="lstYData">Y波形集</param>
        /// <param name="liststatpos">X波形集(默认是算数索引,如果绑定了信号，那么是绑定信号的X值)</param>
        /// <param name="lstzdata">Z波形集</param>
        /// <returns>算数结果数目</returns>
        public int GetStatDataFromBuffer(int nInstantIndex, float fltStart, float fltEnd, out float[] lstYData, out float[] liststatpos, out List<float[]> lstzdata)
        {
            // All three out parameters are assigned on every exit path, as C# requires, so each
            // early return builds three fresh empty collections.
            if (!IsBufferExist())
            {
                lstYData = new float[0];
                liststatpos = new float[0];
                lstzdata = new List<float[]>();
                return 0;
            }

            if (!m_DataBuffer.IsExistData()) {
                lstYData = new float[0];
                liststatpos = new float[0];
                lstzdata = new List<float[]>();
                return 0;
            }

            if (!m_DataBuffer.IsStatSerial()) {
                lstYData = new float[0];
                liststatpos = new float[0];
                lstzdata = new List<float[]>();
                return 0;
            }


            // As the parameter doc says, liststatpos holds either statistic indexes or the bound
            // signal's X values; which one depends on the buffer.
            return m_DataBuffer.GetStatData(nInstantIndex, fltStart, fltEnd, out lstYData, out liststatpos, out lstzdata);
        }

        #endregion
        #region 取得所取得的算数数据在整个sdc中的索引

        /// <summary>
        /// 取得所取得的算数数据在整个sdc中的索引
        /// </summary>
        /// <param name="nInstantIndex">瞬时地址</param>
        /// <param name="fltStart">开始位置</param>
        /// <param name="fltEnd">结束位置</param>
        /// <param name="dataIndexs">索引集</param>
        /// <returns>索引数目</returns>
        public int GetStatDataIndexDataFromBuffer(int nInstantIndex,float fltStart, float fltEnd, out int[] dataIndexs)
        {
            // Same three-step gate as the statistic reads: the buffer exists, it holds data, and
            // that data is statistic data.
            if (!IsBufferExist())
            {
                dataIndexs = new int[0];
                return 0;
            }


            if (!m_DataBuffer.IsExistData())
            {
                dataIndexs = new int[0];
                return 0;
            }

            if (!m_DataBuffer.IsStatSerial())
            {
                dataIndexs = new int[0];
                return 0;
            }

            return m_DataBuffer.GetStatDataIndex(nInstantIndex,fltStart,fltEnd,out dataIndexs);
        }

        #endregion

        #region 在文件中读取算数数据
        /// <summary>
        /// 在文件中读取算数数据
        /// </summary>
        /// <param name="nInstantIndex">瞬时地址</param>
        /// <param name="iStart">起始索引</param>
        /// <param name="iCount">数目</param>
        /// <param name="lstYData">Y波形</param>
        /// <param name="lstXData">X波形</param>
        /// <param name="lstzdata">Z波形</param>
        /// <returns>读取的数量</returns>
        public long GetStatDataFromFile(int nInstantIndex, long iStart, long iCount, out float[] lstYData,out float[] lstXData, out List<float[]> lstzdata)
        {
            // Both failed guards produce fresh empty outputs and 0, because out parameters cannot
            // keep the caller's arrays.
            long lRet = 0;
            if (System.String.IsNullOrEmpty(m_strSourceSignalSerialNumber))
            {
                lstYData = new float[0];
                lstXData = new float[0];

                lstzdata = new List<float[]>();
                return lRet;
            }
            else
            {
                if (m_ChatSignal == null) {
                    lstYData = new float[0];
                    lstXData = new float[0];

                    lstzdata = new List<float[]>();
                    return lRet;
                }

                // The count is returned as the file reader reports it, and the reader alone fills
                // all three outputs.
                return m_ChatSignal.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData,out lstzdata);
            }
        }

      
        #endregion

        #endregion
        #region 分块缓冲


        #region 判断当前数据是否是分块数据
        /// <summary>
        /// 判断当前数据是否是分块数据
        /// </summary>
        public bool IsBlockSerial()
        {
            // False when no buffer exists; otherwise the buffer decides.
            if (!IsBufferExist())
            {
                return false;
            }
            else
            {
                return m_DataBuffer.IsBlockSerial();
            }
        }
        #endregion

        #region 取得分块缓冲一块的大小

        /// <summary>
        /// 取得分块缓冲一块的大小
        /// </summary>
        /// <returns>分块缓冲一块的大小</returns>
        public int GetBufferAnalysisBlockSize()
        {
            // A block size of 0 signals that there is no buffer, so callers dividing by this value
            // must check for it.
            if (!IsBufferExist())
            {
                return 0;
            }
            else
            {
                return m_DataBuffer.GetAnalysisBlockSize();
            }
        }
        #endregion
        #region 获取内存缓冲中最大的块数

        /// <summary>
        /// 获取内存缓冲中最大的块数
        /// </summary>
        /// <returns>块数</returns>
        public int GetMaxBufferBlockIndex()
        {
            // Returns 0 when no buffer exists, the same value a buffer could return for its first
            // block index.
            if (!IsBufferExist())
            {
                return 0;
            }
            else
            {
                return m_DataBuffer.GetMaxBlockIndex();
            }
        }

        #endregion
        #region 取得缓冲中指定块索引的数据

        /// <summary>
        /// 取得缓冲中指定块索引的数据
        /// </summary>
        /// <param name="iIndex">索引位置</param>
        /// <param name="iStart">起始位置</param>
        /// <param name="iCount">数目</param>
        /// <param name="lstYData">Y波形</param>
        /// <param name="lstXData">X波形</param>
        /// <returns>读取得到的波形数目</returns>
        public int GetBlockDataFromBuffer(int iIndex, int iStart, int iCount, ref float[] lstYData, ref float[] lstXData)
        {
            // With no buffer this returns 0 without touching either array, so null arrays stay
            // null here, unlike the non-block case below.
            if(!IsBufferExist())
            {
                return 0;
            }
            // A buffer that is not block-organised gives 0, with only null arrays replaced by
            // empty ones.
            if (!m_DataBuffer.IsBlockSerial())
            {
                if (lstYData == null)
                {
                    lstYData = new float[0];
                }

                if (lstXData == null)
                {
                    lstXData = new float[0];
                }
                return 0;
            }

            // Block index, start and count pass straight through; any range checks are left to the
            // buffer.
            return m_DataBuffer.GetBlockData(iIndex, iStart, iCount, ref lstYData, ref lstXData);
        }

        #endregion
        #region 在文件中读取分块数据

        /// <summary>
        /// 在文件中读取分块数据
        /// </summary>
        /// <param name="nBlockIndex">块索引</param>
        /// <param name="iStart">起始索引</param>
        /// <param name="nCount">数目</param>
        /// <param name="lstYData">Y波形</param>
        /// <param name="lstXData">X波形</param>
        /// <returns>读取到的数目</returns>
        public int GetBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[]lstXData)
        {
            // With no serial number both arrays are replaced with empty ones; with no chat signal
            // below, only null arrays are.
            if (System.String.IsNullOrEmpty(m_strSourceSignalSerialNumber))
            {
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }
            else
            {
                if (m_ChatSignal == null) {

                    if (lstYData == null)
                    {
                        lstYData = new float[0];
                    }

                    if (lstXData == null)
                    {
                        lstXData = new float[0];
                    }
                    return 0;
                }

                // The file reader decides how many samples it returns and how the ref arrays are
                // sized.
                return m_ChatSignal.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);

            }
        }

        #endregion
        #endregion

        #region doubleBinding

        /// <summary>
        /// 根据双值模式坐标取得数据位置（与视图位置无关）
        /// </summary>
        /// <param name="nInstantIndex">瞬时地址</param>
        /// <param name="dbPos">坐标</param>
        /// <returns>数据位置</returns>
        public int GetBlockDataIndex(int nInstantIndex,double dbPos)
        {
            
            // The chat signal takes priority; m_SignalQuery is consulted only when it is null and
            // is given the source serial number to pick the signal. The result is -1 when neither
            // exists.
            if (m_ChatSignal != null) {
               return m_ChatSignal.GetBlockDataIndex(nInstantIndex, dbPos);
            }
            else if (m_SignalQuery != null) {
               return m_SignalQuery.GetBlockDataIndex(m_strSourceSignalSerialNumber, nInstantIndex, dbPos);
            }

            return -1;

        }

        #endregion

        #region jump data

        /// <summary>
        /// 得到当前数据的最大跳变值
        /// </summary>
        /// <returns>最大跳变高度</returns>
        public float GetBufferMaxJumpValue()
        {
            // Returns 0 with no buffer, the same as a buffer whose largest jump is 0.
            if (!IsBufferExist())
            {
                return 0;
            }

            return m_DataBuffer.GetMaxJumpValue();
        }
        /// <summary>
        /// Jump records in the position range come from the buffer only when it exists and reports
        /// jump data; otherwise the result is an empty array and 0.
        /// </summary>
        public int GetJumpDataFromBuffer(float fltStart, float fltEnd, out JUMPDATA[] lstData)
        {
            if (!IsBufferExist())
            {
                lstData = new JUMPDATA[0];
                return 0;
            }

            // Checks for jump data specifically, not IsExistData, so a buffer that holds samples
            // but no jumps still gives 0.
            if (!m_DataBuffer.IsExistJumpData())
            {
                lstData = new JUMPDATA[0];
                return 0;
            }

            return m_DataBuffer.GetJumpData(fltStart, fltEnd, out lstData);
        }
        public long GetJumpOriginDataFromFile(int nInstantIndex, long iStart, long iCount, out Algorithm.JUMPDATA[] aData)
        {
            long lRet = 0;
            // Same two guards as the other file reads: a non-empty serial number and a non-null
            // chat signal, with each failure returning an empty array and 0.
            if (System.String.IsNullOrEmpty(m_strSourceSignalSerialNumber))
            {
                aData = new Algorithm.JUMPDATA[0];

                return lRet;
            }
            else
            {
                if (m_ChatSignal == null) {
                    aData = new Algorithm.JUMPDATA[0];

                    return lRet;
                }
                // The raw jump records for the requested index range are read from file, and the
                // reader's count is returned unchanged.
                return m_ChatSignal.ReadJumpDataFromFile(nInstantIndex, iStart, iCount, out aData);
            }

           
        }

        #endregion

    }
}
