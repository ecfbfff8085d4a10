/*
 * Works out which samples of one channel fall in the visible time range and fills the shared line
 * coordinate data with them for drawing. Screen start and end times are turned into a start index
 * and a point count by multiplying by the sample frequency. Live continuous sampling is capped at
 * the largest continuous data count, while other data rounds the end up and adds one. The start
 * and count are written back to the shared position object before the Y calculator is asked for
 * the points. Any exception resets the line data and is logged instead of propagating.
 */
using System;
using System.Collections.Generic;
using Algorithm;

namespace Display
{
    public class CoordDataOffer_Continue : CoordDataOffer
    {
        public override void GetCoordData()
        {
            AxisDataCondition yAxisDataCondition;
            double curSampleFreq;
            double screenEndTime;
            long screenEndPos;
            long xPos;
            long yPos;
            int maxCount;
            double maxScreenTime;
            int blockIndex;
            bool yPosIsNoData;
            long sampleCount;
            int nMeasureType;

            // If any collaborator is missing, the method returns and leaves the line data as it
            // was.
            if (m_LineCoordData == null || m_CalCoordDataY == null
                || m_CalDelta == null || m_OriginDataCondition == null)
            {
                return;
            }

            try
            {
                //计算节点数据步长
                m_LineCoordData.m_dbDelta = m_CalDelta.GetDelta();
                yAxisDataCondition = m_OriginDataCondition.m_YAxisDataCondition;
                curSampleFreq = yAxisDataCondition.m_fltSampleFreq;
                screenEndTime = m_OriginDataCondition.m_Position.ScreenEndTime;
                // The start index is truncated: a 2.5 s start at 1000 Hz gives index 2500.
                xPos = (long)(m_OriginDataCondition.m_Position.ScreenStartTime * curSampleFreq);
                yPos = 0;

                // The live branch needs all three: the online run serial number, continuous
                // sampling and a chart that is sampling.
                if (yAxisDataCondition.m_strRunSerialNumber == "OnLineRunSerialNumber" && yAxisDataCondition.m_bContinueSample
                    && m_CalCoordDataY.m_Chat.m_bSampling)
                {
                    if (yAxisDataCondition.IsAllDataReceive())
                    {
                        screenEndPos = (long)(screenEndTime * curSampleFreq);
                        yPos = screenEndPos - xPos;
                    }
                    else
                    {
                        maxCount = yAxisDataCondition.GetMaxContinueDataCount();
                        // A zero maximum count would throw here and end in the catch block.
                        if ((xPos % maxCount) != 0)
                        {
                            yAxisDataCondition.GetSampleRate();
                        }

                        // The frequency is a double, so this is not integer division: 10000 points
                        // at 1000 Hz give 10 s.
                        maxScreenTime = maxCount / curSampleFreq;
                        if (m_OriginDataCondition.m_Position.ScreenTime > maxScreenTime)
                        {
                            m_OriginDataCondition.m_Position.ScreenTime = maxScreenTime;
                            yPos = maxCount;
                        }
                        else
                        {
                            // Adding 0.5 before the cast rounds to the nearest count: 3.2004 s at
                            // 1000 Hz gives 3200.9, which becomes 3200.
                            yPos = (int)(m_OriginDataCondition.m_Position.ScreenTime * curSampleFreq + 0.5);
                        }

                        if (yPos > maxCount)
                        {
                            yPos = maxCount;
                        }
                    }
                }
                else
                {
                    // Rounding up and adding one keeps the sample at the screen end: with a start
                    // of 0, an end of 1.0005 s at 1000 Hz gives ceiling 1001, plus one, so 1002
                    // points.
                    screenEndPos = (long)Math.Ceiling(screenEndTime * curSampleFreq) + 1;
                    yPos = screenEndPos - xPos;
                }

                blockIndex = m_OriginDataCondition.m_Position.BlockIndex;
                // At least one point is always requested.
                if (yPos <= 0)
                {
                    yPos = 1;
                }

                m_OriginDataCondition.m_Position.ScreenStartPos = xPos;
                // This is recorded before the block clamp below, so ScreenDataCount can be larger
                // than the count actually read.
                m_OriginDataCondition.m_Position.ScreenDataCount = yPos;

                if (!yAxisDataCondition.m_bContinueSample)
                {
                    // With a block limit of 5000, a start of 4800 and a count of 500, the count
                    // becomes 200. A start past the limit goes negative and is then set to zero.
                    if (yPos + xPos > m_OriginDataCondition.m_Position.BlockMaxShowSize)
                    {
                        yPos = m_OriginDataCondition.m_Position.BlockMaxShowSize - xPos;
                    }

                    if (yPos < 0)
                    {
                        yPos = 0;
                    }
                }

                m_OriginDataCondition.m_Position.SampleTime = m_CalCoordDataY.GetSampleTime(m_OriginDataCondition.m_Position.BlockIndex);
                // A new no-data list is made on every call.
                m_LineCoordData.m_lstNoDataInfo = new List<DATAPOS>();

                // ProcessGetSerialDataType's result says whether the range may be read directly, not
                // jump-data mode, and GetData asks it for the read type itself; so, as in the stat
                // offer, the continuous line reads its points.
                m_PelsPosition.m_bDirection = false;
                m_LineCoordData.m_bDataCount = true;
                m_LineCoordData.m_dbDataOffset = 0;
                m_LineCoordData.m_nOffsetCount = 0;

                // In jump-data mode jump data replaces the point arrays. The point arrays are
                // emptied so nothing stale is drawn.
                if (m_PelsPosition.m_bDirection)
                {
                    m_LineCoordData.m_bDataCount = false;
                    m_CalCoordDataY.GetJumpData(blockIndex, xPos, yPos, out m_LineCoordData.m_aLineCoordJumpData);
                    m_LineCoordData.m_aYLineCoordData = new float[0];
                    m_LineCoordData.m_aXLineCoordData = new float[0];
                    return;
                }

                // When the delta can be used, no X array is kept, and GetData is told not to fill
                // X values.
                yPosIsNoData = m_Condition.IsCanUseDelta();
                if (yPosIsNoData)
                {
                    m_LineCoordData.m_aXLineCoordData = new float[0];
                }
                else if (m_LineCoordData.m_aXLineCoordData.Length < yPos)
                {
                    // Arrays only grow and are reused when long enough, so their length can exceed
                    // the valid data. m_nDataCount marks how much of them is valid.
                    m_LineCoordData.m_aXLineCoordData = new float[yPos];
                }

                if (m_LineCoordData.m_aYLineCoordData.Length < yPos)
                {
                    m_LineCoordData.m_aYLineCoordData = new float[yPos];
                }

                //获取数据
                sampleCount = m_CalCoordDataY.GetData(blockIndex, xPos, yPos,
                    ref m_LineCoordData.m_aYLineCoordData, ref m_LineCoordData.m_aXLineCoordData,
                    !yPosIsNoData,
                    false);

                // The offset is the offset count times the step: a count of 3 with a delta of
                // 0.001 gives 0.003.
                m_LineCoordData.m_dbDataOffset = m_LineCoordData.m_nOffsetCount * m_LineCoordData.m_dbDelta;

                // With no samples read, event markers are cleared so none are left without data.
                if (sampleCount == 0 && m_LineCoordData.m_lstEventInfo != null)
                {
                    m_LineCoordData.m_lstEventInfo.Clear();
                }

                nMeasureType = m_OriginDataCondition.m_YAxisDataCondition.m_nMeasureType;
                // Event markers are also cleared for measure types 151 to 156.
                switch (nMeasureType)
                {
                    case 151:
                    case 152:
                    case 153:
                    case 154:
                    case 155:
                    case 156:
                        if (m_LineCoordData.m_lstEventInfo != null)
                        {
                            m_LineCoordData.m_lstEventInfo.Clear();
                        }
                        break;
                }

                m_LineCoordData.m_nDataCount = (int)sampleCount;
            }
            catch (Exception exp)
            {
                // Line data is reset so a half-filled result is not drawn.
                m_LineCoordData.ResetData();
                ObdeVio.Utility.WriteLog("CoordDataOffer_Continue GetCoordData " + exp.Message + "\r\n" + exp.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }
    }
}
