/*
 * Reads a serial signal's samples from file storage and resolves the time of a sample through an
 * optional time operator. The public read methods check m_DataBuffer.GetSerialType(): 0 selects
 * the float path and any other value the double path. When the caller's array type differs from
 * the stored type, samples go through temporary arrays and are converted one element at a time.
 * Every read ends in m_DataOperator.ReadAloneSerialData with the sample frequency, m_Offset and
 * the start position. CalXData then builds X values from the start position and the count actually
 * read.
 */
using System;
using System.Collections.Generic;
using ObdeVio;

namespace Algorithm
{
    public partial class Signal:ISignalInfoQuery
    {
    }

    /// <summary>
    /// 系列文件类型信号型
    /// </summary>
    public class CFileSerialSignal : Signal
    {
        /// <summary>
        /// Base offset passed to every ReadAloneSerialData call; it stays zero until SetDataOffset
        /// stores a value.
        /// </summary>
        protected long m_Offset;
        /// <summary>
        /// Optional time source; when it is null, both GetValueTime overloads defer to the base
        /// Signal implementation.
        /// </summary>
        public ValrolorTimeFileOperator m_Time;

        /// 设置数据偏移量
        /// <summary>
        /// 设置数据偏移量
        /// </summary>
        /// <param name="offset"></param>
        public void SetDataOffset(long offset)
        {
            // The value is only stored here and takes effect on the next read, because each read
            // passes m_Offset through.
            m_Offset = offset;
        }

        /// 获取xy对应时间的实时接口
        /// <summary>
        /// 获取xy对应时间的实时接口
        /// </summary>
        /// <param name="time">指定时间</param>
        /// <param name="value">数值</param>
        /// <param name="nAbType"></param>
        /// <param name="nAbTick">当值为NORMAL_TIME时为指定时间毫秒数,否则为数值</param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public override DateTime GetValueTime(Int64 time, double value, int nAbType, out int uSecond, Int64 pos = 0)
        {
            // The time operator is used only when it exists and the global setting enables
            // configured time; otherwise the base calculation applies unchanged.
            if (m_Time == null || !GlobalWordsData.GetInstance().IsSupportConfigTime)
            {
                return base.GetValueTime(time, value, nAbType, out uSecond, pos);
            }

            // The out parameter must be assigned before returning; the m_Time path produces only a
            // DateTime, so the microsecond part is zero.
            uSecond = 0;

            DateTime GetTime;

            // A false result from GetAbTime for this pos and value falls back to the base
            // calculation, so GetTime is returned only when the lookup succeeded.
            if (m_Time.GetAbTime(pos, value, out GetTime) == false)
            {
                return base.GetValueTime(time, value, nAbType, out uSecond, pos);
            }

            return GetTime;
        }

        public override DateTime GetValueTime(List<SUPERADD_SAMPLEPOS> lstpos,Int64 time, double value, int nAbType, out int uSecond, Int64 pos = 0)
        {
            // Unlike the overload above, this one does not check IsSupportConfigTime, so a
            // non-null m_Time is always tried first; lstpos is forwarded to the base only on
            // fallback.
            if (m_Time == null)
            {
                return base.GetValueTime(lstpos, time, value, nAbType, out uSecond, pos);
            }

            uSecond = 0;

            DateTime GetTime;

            if (m_Time.GetAbTime(pos, value, out GetTime) == false)
            {
                return base.GetValueTime(lstpos, time, value, nAbType, out uSecond, pos);
            }

            return GetTime;
        }

        public override string GetXUnit()
        {
            // Seconds clock mode reports the unit as "s"; any other mode takes a localized text by
            // its resource id.
            if (GetSampleClockMode() == SIGNAL_SAMPLECLOCKMODE.SAMPLECLOCK_SECONDS)
            {
                return "s";
            }
            else
            {
                return MultiLanguage.GetText(32907);
            }
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="nInstantIndex">数据索引序号</param>
        /// <param name="iStart">起始数据</param>
        /// <param name="iCount">数量</param>
        /// <param name="lstPOS">XY数据的实际位置</param>
        /// <param name="lstYData">Y数据列表</param>
        /// <param name="lstXData">X数据列表</param>
        /// <param name="bNeedX">是否需要X轴数据</param>
        /// <returns>读取数量</returns>
        public override Int64 ReadSerialDataFromFileEx(int nInstantIndex, Int64 iStart, Int64 iCount, out List<DATAPOS> lstPOS, ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            // Serial type 0 means the stored samples are float; both branches fill double arrays
            // and build the position list.
            if (m_DataBuffer.GetSerialType() == 0)//float型
            {
                return GetSerialDataFromFileFloat(m_Offset, nInstantIndex, iStart, iCount, out lstPOS, ref lstYData, ref lstXData, bNeedX);
            }
            return GetSerialDataFromFileDouble(m_Offset, nInstantIndex, iStart, iCount, out lstPOS, ref lstYData, ref lstXData, bNeedX);
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="nInstantIndex">数据索引序号</param>
        /// <param name="iStart">起始数据</param>
        /// <param name="iCount">数量</param>
        /// <param name="lstYData">Y数据列表</param>
        /// <param name="lstXData">X数据列表</param>
        /// <param name="bNeedX">是否需要X轴数据</param>
        /// <returns>读取数量</returns>
        public override Int64 ReadSerialDataFromFile(int nInstantIndex, Int64 iStart, Int64 iCount, ref float[] lstYData, ref float[] lstXData, bool bNeedX)
        {
            //参数格式兼容 
            if (m_DataBuffer.GetSerialType() != 0)//使用实际数据类型为Double时 参数类型也必须为Double
            {
                // The stored data is double but the caller wants float, so it is read into
                // temporary double arrays with X disabled; X is computed later on the caller's own
                // array.
                double[] lstTempX = null, lstTempY = null;
                Int64 nVCount = GetSerialDataFromFileDouble(m_Offset, nInstantIndex, iStart, iCount, ref lstTempY, ref lstTempX, false);
                // Buffers are prepared from nVCount, the count returned, not from iCount; for
                // example, a request for 1000 that returns 300 converts only 300 values.
                DataBuffer.InitialBufferInfo(nVCount, ref lstYData, 0, ref lstXData, 0, bNeedX);
                for (int i = 0; i < nVCount; i++)
                {
                    // Narrowing to float can lose precision, and values beyond float range become
                    // infinity.
                    lstYData[i] = (float)lstTempY[i];
                }

                if (bNeedX == true)
                {
                    // X is derived from iStart and nVCount, so it lines up with the converted Y
                    // samples.
                    CalXData(iStart, nVCount, ref lstXData);
                }
                return nVCount;
            }

            // The stored type matches the requested type, so the float reader fills the caller's
            // arrays directly.
            return GetSerialDataFromFileFloat(m_Offset, nInstantIndex, iStart, iCount, ref lstYData,ref lstXData, bNeedX);
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="nInstantIndex">数据索引序号</param>
        /// <param name="iStart">起始数据</param>
        /// <param name="iCount">数量</param>
        /// <param name="lstYData">Y数据列表</param>
        /// <param name="lstXData">X数据列表</param>
        /// <returns>读取数量</returns>
        public override Int64 ReadSerialDataFromFile(int nInstantIndex, Int64 iStart, Int64 iCount, ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            //参数格式兼容 
            if (m_DataBuffer.GetSerialType() == 0)//使用实际数据类型为float时 参数类型也必须为double
            {
                // The stored data is float but the caller wants double: floats are read into
                // temporaries and then widened, which is exact for every float value.
                float[] lstTempX = null, lstTempY = null;
                Int64 nVCount = GetSerialDataFromFileFloat(m_Offset, nInstantIndex, iStart, iCount, ref lstTempY, ref lstTempX, false);
                DataBuffer.InitialBufferInfo(nVCount, ref lstYData, 0, ref lstXData, 0, bNeedX);
                for (int i = 0; i < nVCount; i++)
                {
                    lstYData[i] = lstTempY[i];
                }

                if (bNeedX == true)
                {
                    CalXData(iStart, nVCount, ref lstXData);
                }
                return nVCount;
            }

            // The stored and requested types are both double, so the reader fills the caller's
            // arrays directly.
            return GetSerialDataFromFileDouble(m_Offset, nInstantIndex, iStart, iCount, ref lstYData, ref lstXData, bNeedX);
        }


        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="instantIndex">数据索引序号</param>
        /// <param name="startPos">起始数据</param>
        /// <param name="dataCount">数量</param>
        /// <param name="lstPos">实际数值的位置</param>
        /// <param name="lstYData">Y数据</param>
        /// <param name="lstXData">X数据</param>
        /// <param name="isNeedX">是否需要X轴数据</param>
        /// <returns>读取数量</returns>
        protected Int64 GetSerialDataFromFileFloat(Int64 offset, int instantIndex, Int64 startPos, Int64 dataCount, out List<DATAPOS> lstPos, ref double[] lstYData, ref double[] lstXData, bool isNeedX)
        {
            // Without a data operator nothing can be read, but the out list is still created and
            // the buffers are prepared for zero samples.
            if (m_DataOperator == null)
            {
                lstPos = new List<DATAPOS>();
                DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, isNeedX);
                return 0;
            }

            float[] lstTempData = null, lstTempX = null;

            // Floats are read into temporaries with X off, because the caller's arrays are double
            // and X is computed on them after widening.
            Int64 nDataCount = GetSerialDataFromFileFloat(offset, instantIndex, startPos, dataCount, ref lstTempData, ref lstTempX, false);

            lstPos = new List<DATAPOS>();

            // A zero-count read returns an empty position list rather than an entry with a count
            // of zero.
            if (nDataCount == 0)
            {
                DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, isNeedX);
                return 0;
            }

            // A single position entry covers the whole contiguous block. It records the count
            // actually read, which can be smaller than the requested count when the read stops short.
            DATAPOS pos = new DATAPOS();
            pos.nTotalDataPos = startPos;
            pos.nPerDataCount = nDataCount;
            lstPos.Add(pos);

            // Both arrays are sized from nDataCount, so only the samples actually read are copied.
            DataBuffer.InitialBufferInfo(nDataCount, ref lstYData, 0, ref lstXData, 0, isNeedX);

            for (int i = 0; i < nDataCount; i++)
            {
                lstYData[i] = lstTempData[i];
            }

            if (isNeedX == true)
            {
                // CalXData receives the count actually read, so X has the same number of points as
                // Y.
                CalXData(startPos, nDataCount, ref lstXData);
            }

            return nDataCount;

        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="instantIndex">数据索引序号</param>
        /// <param name="startPos">起始数据</param>
        /// <param name="dataCount">数量</param>
        /// <param name="lstYData">Y数据</param>
        /// <param name="lstXData">X数据</param>
        /// <param name="isNeedX">是否需要X轴数据</param>
        /// <returns>读取数量</returns>
        protected Int64 GetSerialDataFromFileFloat(Int64 offset, int instantIndex, Int64 startPos, Int64 dataCount, ref float[] lstYData, ref float[] lstXData, bool isNeedX)
        {
            // With no data operator, null arrays are replaced by empty ones and non-null arrays
            // are left as passed, so their lengths need not match the returned 0.
            if (m_DataOperator == null)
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
            // dataCount is cast to int for the operator call; the operator fills lstYData and
            // returns how many samples it produced, which may be fewer than requested.
            int nDataCount = m_DataOperator.ReadAloneSerialData(GetSampleFreq(), offset, startPos, (int)dataCount, ref lstYData);

            // On a zero read only X is made non-null here; lstYData is left as the operator set
            // it.
            if (nDataCount == 0)
            {
                if (lstXData == null)
                {
                    lstXData = new float[0];
                }
                return 0;
            }

            // X is built from startPos and the number read rather than from dataCount.
            if (isNeedX == true)
            {
                CalXData(startPos, nDataCount, ref lstXData);
            }
            
            return nDataCount;
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="instantIndex">数据索引序号</param>
        /// <param name="startPos">起始数据</param>
        /// <param name="dataCount">数量</param>
        /// <param name="lstPos">实际数值的位置</param>
        /// <param name="lstYData">Y数据</param>
        /// <param name="lstXData">X数据</param>
        /// <param name="isNeedX">是否需要X轴数据</param>
        /// <returns>读取数量</returns>
        protected Int64 GetSerialDataFromFileDouble(Int64 offset, int instantIndex, Int64 startPos, Int64 dataCount, out List<DATAPOS> lstPos, ref double[] lstYData, ref double[] lstXData, bool isNeedX)
        {
            if (m_DataOperator == null)
            {
                lstPos = new List<DATAPOS>();
                DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, isNeedX);
                return 0;
            }

            // The caller's double arrays go straight to the reader together with isNeedX, so Y and
            // X are filled in one step with no conversion.
            Int64 nDataCount = GetSerialDataFromFileDouble(offset, instantIndex, startPos, dataCount, ref lstYData, ref lstXData, isNeedX);

            lstPos = new List<DATAPOS>();

            if (nDataCount == 0)
            {
                // A zero read prepares the buffers again for zero samples, matching the empty
                // result of the float path.
                DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, isNeedX);
                return 0;
            }

            DATAPOS pos = new DATAPOS();
            pos.nTotalDataPos = startPos;
            pos.nPerDataCount = nDataCount;
            lstPos.Add(pos);

            return nDataCount;

        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="instantIndex">数据索引序号</param>
        /// <param name="startPos">起始数据</param>
        /// <param name="dataCount">数量</param>
        /// <param name="lstYData">Y数据</param>
        /// <param name="lstXData">X数据</param>
        /// <param name="isNeedX">是否需要X轴数据</param>
        /// <returns>读取数量</returns>
        protected Int64 GetSerialDataFromFileDouble(Int64 offset, int instantIndex, Int64 startPos, Int64 dataCount, ref double[] lstYData, ref double[] lstXData, bool isNeedX)
        {
            int nDataCount;
            if (m_DataOperator == null)
            {
                if (lstYData == null)
                {
                    lstYData = new double[0];
                }

                if (lstXData == null)
                {
                    lstXData = new double[0];
                }

                return 0;
            }

            // The same reader call as the float path; overload resolution on the double array
            // selects the double variant of ReadAloneSerialData.
            nDataCount = m_DataOperator.ReadAloneSerialData(GetSampleFreq(), offset, startPos, (int)dataCount, ref lstYData);

            // Unlike the float reader, both arrays are checked for null on a zero read, so callers
            // receive empty arrays rather than null.
            if (nDataCount == 0)
            {
                if (lstYData == null)
                {
                    lstYData = new double[0];
                }

                if (lstXData == null)
                {
                    lstXData = new double[0];
                }

                return 0;
            }

            // X is computed only on request and only for the nDataCount samples returned, starting
            // at startPos.
            if (isNeedX == true)
            {
                CalXData(startPos, nDataCount, ref lstXData);                
            }

            return nDataCount;
        }
      
    }
}
