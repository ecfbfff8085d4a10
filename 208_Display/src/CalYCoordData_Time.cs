/*
 * Reads time-based curve data for a chart line, with one path for double Y arrays, one for float Y
 * arrays and one for jump data. Each method first asks the axis data condition which source
 * applies for one screen of points, and loads event info for the range. Source type 0 reads from
 * the live buffer or a word file. Any other type records the no-data segments in m_LineCoordData
 * and reads from file.
 */
using System.Collections.Generic;
using Algorithm;

namespace Display
{
    public class CalYCoordData_Time : CalYCoordData
    {
        #region IGetLineData 成员

        /// <summary>
        /// The readers hand back associate values as doubles or floats. This overload therefore
        /// converts them into the caller's float array and, on the word-file path, widens the float
        /// Y values into the double array.
        /// </summary>
        public override long GetData(int nInstantIndex, long iStart, long iCount, ref double[] ydata, ref float[] assicatedata, bool bGetAssicate)
        {
            //每次读取数目必须满足一个屏幕数据点
            long iMaxCount = m_Position.ScreenDataCount;
            int iDataType = 0;
            m_AxisDataCondition.ProcessGetSerialDataType(m_Chat.m_bSampling, iStart, iMaxCount, out iDataType);
            GetEventInfo(nInstantIndex, iStart, iCount);

            if (iDataType == 0)
            {
                // The count is cut to int before use and becomes the requested count for the
                // word-file read.
                long ioutCount = (int)iCount;
                //判断数据是从缓存读取的，还是从文件读取的
                if (!m_AxisDataCondition.m_bDataFromFile)
                {
                    long iEnd = 0;
                    double[] doubleAssi = null;
                    ioutCount = m_AxisDataCondition.GetSerialDataFromBuffer(nInstantIndex, iStart, iCount, out iEnd, ref ydata, ref doubleAssi, bGetAssicate);

                    //数据类型转换,幅值中存储的double型点
                    if (assicatedata == null || assicatedata.Length < ioutCount)
                        assicatedata = new float[ioutCount];
                    // This loop runs over the associated values that were returned, up to
                    // ioutCount. The float array is grown only when it is shorter than
                    // ioutCount.
                    for (int i = 0; doubleAssi != null && i < doubleAssi.Length && i < ioutCount; i++)
                    {
                        assicatedata[i] = (float)doubleAssi[i];
                    }

                    // The offset is the reader's out value iEnd minus iStart, so iEnd 105 with
                    // iStart 100 stores 5.
                    m_LineCoordData.m_nOffsetCount = iEnd - iStart;
                    return ioutCount;
                }
                else
                {
                    float[] fltData = null;
                    ioutCount = m_AxisDataCondition.WordReadDataFromFile(iStart, (int)ioutCount, ref fltData, ref assicatedata, out m_LineCoordData.m_nOffsetCount);

                    // ydata is replaced only when it is shorter than the float data, and then the
                    // first ioutCount values are copied.
                    if (ydata == null || ydata.Length < fltData.Length)
                        ydata = new double[fltData.Length];
                    for (int i = 0; i < ioutCount; i++)
                    {
                        ydata[i] = fltData[i];
                    }
                    return ioutCount;
                }
            }
            else
            {
                List<DATAPOS> pos;
                m_AxisDataCondition.GetNoDataInfo(iStart, iCount, out pos);
                m_LineCoordData.m_lstNoDataInfo = pos;
                m_LineCoordData.m_nOffsetCount = 0;

                double[] doubleAssi = null;
                // File associate values are converted only when the reader returned some;
                // otherwise the caller's array is left as it was.
                var lReadCount = m_AxisDataCondition.GetSerialDataFromFile(nInstantIndex, iStart, (int)iCount, ref ydata, ref doubleAssi, bGetAssicate);
                if (doubleAssi != null)
                {
                    if (assicatedata == null || assicatedata.Length < doubleAssi.Length)
                        assicatedata = new float[doubleAssi.Length];
                    for (int i = 0; i < doubleAssi.Length; i++)
                    {
                        assicatedata[i] = (float)doubleAssi[i];
                    }
                }
                return lReadCount;
            }
        }


        /// <summary>
        /// 获取数据接口
        /// 并处理了抽样问题，当抽样时，按照现有的算法处理
        /// </summary>
        /// <param name="nInstantIndex">图层sign</param>
        /// <param name="iStart">数据起始位置</param>
        /// <param name="iCount">数据个数</param>
        /// <param name="aYCoordData">y轴的值</param>
        /// <param name="AssociateData">附属数据</param>
        /// <param name="bGetAssicateData">是否获取附属的相关数据</param>
        /// <returns></returns>
        public override long GetData(int nInstantIndex, long iStart, long iCount, ref float[] aYCoordData, ref float[] AssociateData, bool bGetAssicateData, bool bSampleProcessGetData)
        {
            int ioutCount;//每次读取数目必须满足一个屏幕数据点

            int iDataType = 0;
            m_AxisDataCondition.ProcessGetSerialDataType(m_Chat.m_bSampling, iStart, m_Position.ScreenDataCount, out iDataType);
            GetEventInfo(nInstantIndex, iStart, iCount);

            if (iDataType == 0)
            {
                ioutCount = (int)iCount;
                //判读数据是从缓存读取还是文件读取的
                if (!m_AxisDataCondition.m_bDataFromFile)
                {
                    ioutCount = (int)m_AxisDataCondition.GetSerialDataFromBuffer(nInstantIndex, iStart, iCount, out long iOffset, ref aYCoordData, ref AssociateData, bGetAssicateData);
                    // Outside sample processing, the offset is iOffset minus iStart clamped at
                    // zero, so iStart 500 and iOffset 480 store 0. During sample processing it is
                    // written only when points came back and the difference is positive; otherwise
                    // the earlier offset stays.
                    if (!bSampleProcessGetData)
                    {
                        m_LineCoordData.m_nOffsetCount = iOffset - iStart;
                        if (m_LineCoordData.m_nOffsetCount < 0)
                            m_LineCoordData.m_nOffsetCount = 0;
                    }
                    else if (ioutCount > 0 && iOffset - iStart > 0)
                    {
                        m_LineCoordData.m_nOffsetCount = iOffset - iStart;
                    }
                    return ioutCount;
                }
                else
                {
                    // The word-file reader sets the offset itself through its out argument.
                    return m_AxisDataCondition.WordReadDataFromFile(iStart, ioutCount, ref aYCoordData, ref AssociateData, out m_LineCoordData.m_nOffsetCount);
                }
            }
            else
            {
                List<DATAPOS> lstDataPos;
                m_AxisDataCondition.GetNoDataInfo(iStart, iCount, out lstDataPos);
                m_LineCoordData.m_lstNoDataInfo = lstDataPos;
                m_LineCoordData.m_nOffsetCount = 0;
                return m_AxisDataCondition.GetSerialDataFromFile(nInstantIndex, iStart, (int)iCount, ref aYCoordData, ref AssociateData, bGetAssicateData);
            }
        }
        /// <summary>
        /// 获取跳变图区按指定数据项的数据范围接口
        /// </summary>
        /// <param name="iStart">开始位置</param>
        /// <param name="iCount">数据个数</param>
        /// <returns>获得的数据个数</returns>
        public override long GetJumpData(int nBlockIndex, long iStart, long iCount, out JUMPDATA[] aData)
        {
            long ioutCount;

            int iDataType = 0;
            m_AxisDataCondition.ProcessGetSerialDataType(m_Chat.m_bSampling, iStart, m_Position.ScreenDataCount, out iDataType);
            GetEventInfo(nBlockIndex, iStart, iCount);

            if (iDataType == 0)
            {
                // Buffered jump data is looked up by value range, not by index: iStart 1000 and
                // iCount 500 with m_dbDelta 0.001 ask for 1.0 to 1.5.
                float DataMin = (float)((iStart) * m_LineCoordData.m_dbDelta);
                float DataMax = (float)((iStart + iCount) * m_LineCoordData.m_dbDelta);
                ioutCount = m_AxisDataCondition.GetJumpDataFromBuffer(DataMin, DataMax, out aData);
            }
            else
            {
                List<DATAPOS> lstpos = null;
                m_AxisDataCondition.GetNoDataInfo(iStart, iCount, out lstpos);
                m_LineCoordData.m_lstNoDataInfo = lstpos;
                aData = null;
                // The file path reads jump data by block index and sample range. Neither jump path
                // changes the offset.
                ioutCount = m_AxisDataCondition.GetJumpOriginDataFromFile(nBlockIndex, iStart, iCount, out aData);
            }


            return ioutCount;

        }
        #endregion
    }
}
