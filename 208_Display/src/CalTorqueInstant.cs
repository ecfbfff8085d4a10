/*
 * Supplies torque curve points for the chart: the Y values are statistic values, and the associate
 * (X) values are either rotation angles or times. GetData asks the axis data condition which
 * source to use for one screen of points. It then either reads the statistic buffer (or a word
 * file) directly, or records the no-data segments and reads statistic data from file. The X mode
 * in m_Condition picks angle or time on both paths.
 */
using System.Collections.Generic;
using Algorithm;

namespace Display
{
    //计算瞬时转矩的方法
    public class CalTorqueInstant : CalYCoordData_Time
    {

        //转矩计算条件
        public Condition m_Condition;

        #region IGetLineData 成员

        public override long GetData(int nInstantIndex, long iStart, long iCount, ref float[] aYCoordData, ref float[] AssociateData, bool bGetAssicateData, bool bSampleProcessGetData)
        {
            int ioutCount;

            //每次读取数目必须满足一个屏幕数据点
            long iMaxCount = m_Position.ScreenDataCount;
            STATDATA[] stata = null;
            int i;
            double dLeft, dRight;

            int iDataType = 0;
            // iDataType 0 selects the buffer or word-file read below, and any other value switches
            // to the file read with no-data segments. The window passed for this check is one
            // screen of points, not iCount.
            m_AxisDataCondition.ProcessGetSerialDataType(m_Chat.m_bSampling, iStart, iMaxCount, out iDataType);
            GetEventInfo(nInstantIndex, iStart, iCount);

            if (iDataType == 0)
            {
                ioutCount = (int)iCount;
                if (m_AxisDataCondition.m_bDataFromFile)
                {
                    return m_AxisDataCondition.WordReadDataFromFile(iStart, ioutCount, ref aYCoordData, ref AssociateData, out m_LineCoordData.m_nOffsetCount);
                }

                if (m_Condition.m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_DEG)
                {
                    // In degree mode the range is passed as sample indices, and each record's
                    // nSaveIndex counts pulses. With m_nPulse of 720, an index of 180 becomes 360
                    // / 720 * 180 = 90 degrees.
                    ioutCount = m_AxisDataCondition.GetStatDataFromBuffer(nInstantIndex, (int)iStart, (int)iCount, out stata);

                    AssociateData = new float[ioutCount];
                    aYCoordData = new float[ioutCount];

                    for (i = 0; i < ioutCount; i++)
                    {
                        //按脉冲数换算为角度
                        AssociateData[i] = 360f / m_Condition.m_nPulse * stata[i].nSaveIndex;
                        aYCoordData[i] = stata[i].statValue;
                    }
                }
                else
                {
                    //读取统计线数据时候必须规定图区的时间范围，这样方能确保数据的精确性
                    dLeft = iStart / m_AxisDataCondition.m_fltSampleFreq;
                    // Time mode turns the sample range into a time window: iStart 2000 and iCount
                    // 1000 at a sample frequency of 1000 ask for 2 to 3.
                    dRight = (iStart + iCount) / m_AxisDataCondition.m_fltSampleFreq;
                    ioutCount = m_AxisDataCondition.GetStatDataFromBuffer(nInstantIndex, (float)dLeft, (float)dRight
                                                                          , out stata);
                    //统计数据和瞬时转矩数据的处理
                    AssociateData = new float[ioutCount];
                    aYCoordData = new float[ioutCount];
                    for (i = 0; i < ioutCount; i++)
                    {
                        AssociateData[i] = (float)stata[i].time;
                        aYCoordData[i] = stata[i].statValue;
                    }
                }
                // Statistic points carry their own X values, so the line gets no sample offset
                // here.
                m_LineCoordData.m_nOffsetCount = 0;
                return ioutCount;
            }
            else
            {
                //获取无数据段指令
                List<DATAPOS> dataPOS;
                m_AxisDataCondition.GetNoDataInfo(iStart, iCount, out dataPOS);
                m_LineCoordData.m_lstNoDataInfo = dataPOS;
                m_LineCoordData.m_nOffsetCount = 0;

                int nPickDataType = 0;
                if (m_Condition.m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_DEG)
                    nPickDataType = 1;
                // PickDataType is 1 only in degree mode during the file read and is set back to 0
                // right after it, so later reads through the same axis data condition see the
                // default.
                m_AxisDataCondition.SetParamValue("PickDataType", nPickDataType);
                long lCount = m_AxisDataCondition.GetStatDataFromFile(nInstantIndex, iStart, (int)iCount, out aYCoordData,
                                                                   out AssociateData, out List<float[]> tempAss);
                m_AxisDataCondition.SetParamValue("PickDataType", 0);
                return lCount;
            }
        }

        #endregion
    }
}
