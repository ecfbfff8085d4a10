/*
 * Fills the line coordinate data in continuous online mode. It turns the screen's start and end
 * times into a sample start position and count, stores them on the position, and reads that range
 * from the Y calculator into a reused double buffer. While an online continuous run is sampling,
 * the count comes from the received data or is capped at the maximum continuous count, with
 * ScreenTime shortened to match. Otherwise the count covers the full time span. Failures reset the
 * line data and are logged.
 */
using System;

namespace Display
{
    /// <summary>
    /// 文件名称：CoordDataOffer_DoubleContinue.cs
    /// 覆盖功能：在线模式下的数据提供器
    /// </summary>
    public class CoordDataOffer_DoubleContinue : CoordDataOffer
    {
        // \brief 提供PEL的数据

        /// <summary>
        /// 计算PEL数据
        /// </summary>
        public override void GetCoordData()
        {
            // The method returns without changing any state unless all four collaborators exist.
            if (m_OriginDataCondition == null) return;

            if (m_LineCoordData == null)
            {
                return;
            }

            if (m_CalDelta == null)
            {
                return;
            }

            if (m_CalCoordDataY == null)
            {
                return;
            }

            try
            {
                m_LineCoordData.m_dbDelta = m_CalDelta.GetDelta();

                AxisDataCondition yAxisCondition = m_OriginDataCondition.m_YAxisDataCondition;
                double sampleFreq = yAxisCondition.m_fltSampleFreq;
                double screenStartTime = m_OriginDataCondition.m_Position.ScreenStartTime;
                double screenEndTime = m_OriginDataCondition.m_Position.ScreenEndTime;

                /// 获得行对应的值
                long dataFromPos = (long)(screenStartTime * sampleFreq);
                long nCount = 0;

                // This branch needs the literal online run serial number, continuous sampling and
                // a chart that is currently sampling; any other combination uses the full span in
                // the else branch.
                if (yAxisCondition.m_strRunSerialNumber == "OnLineRunSerialNumber" && yAxisCondition.m_bContinueSample && m_CalCoordDataY.m_Chat.m_bSampling)
                {
                    if (yAxisCondition.IsAllDataReceive())
                    {
                        // Once all data has been received, the count is the end position minus the
                        // start position, with no extra sample.
                        long nScreenEndPos = (long)(screenEndTime * sampleFreq);
                        nCount = nScreenEndPos - dataFromPos;
                    }
                    else
                    {
                        int maxCount = yAxisCondition.GetMaxContinueDataCount();
                        if (dataFromPos % maxCount != 0)
                        {
                            yAxisCondition.GetSampleRate();
                        }

                        // maxCount samples span maxCount / sampleFreq seconds; 2048 samples at
                        // 1024 Hz is 2 s, so a 3 s screen is cut to 2 s and 2048 samples.
                        double maxTime = maxCount / sampleFreq;
                        if (m_OriginDataCondition.m_Position.ScreenTime > maxTime)
                        {
                            m_OriginDataCondition.m_Position.ScreenTime = maxTime;
                            nCount = maxCount;
                        }
                        else
                        {
                            nCount = (int)(m_OriginDataCondition.m_Position.ScreenTime * sampleFreq);
                        }
                    }
                }
                else
                {
                    // Rounding the end up and adding one includes the boundary sample; start 0.5 s
                    // and end 1.0 s at 1000 Hz give 1001 - 500 = 501 samples.
                    long nScreenEndPos = ((long)System.Math.Ceiling(screenEndTime * sampleFreq)) + 1;
                    nCount = nScreenEndPos - dataFromPos;
                }

                int nID = m_OriginDataCondition.m_Position.BlockIndex;

                // A zero or negative count, for example when the end time equals the start time,
                // is raised to one so that at least one sample is requested.
                if (nCount <= 0)
                {
                    nCount = 1;
                }

                // The position is stored before the block clamp below, so for non-continuous data
                // ScreenDataCount can be larger than the count actually read.
                m_OriginDataCondition.m_Position.ScreenStartPos = dataFromPos;
                m_OriginDataCondition.m_Position.ScreenDataCount = nCount;

                if (!yAxisCondition.m_bContinueSample)
                {
                    // Non-continuous reads are clipped to the block. Start 900 with count 200 and
                    // BlockMaxShowSize 1000 gives 100, and a start past the block end gives 0.
                    if (nCount + dataFromPos > m_OriginDataCondition.m_Position.BlockMaxShowSize)
                    {
                        nCount = m_OriginDataCondition.m_Position.BlockMaxShowSize - dataFromPos;
                    }

                    if (nCount < 0)
                    {
                        nCount = 0;
                    }
                }

                m_OriginDataCondition.m_Position.SampleTime = m_CalCoordDataY.GetSampleTime(m_OriginDataCondition.m_Position.BlockIndex);

                // ProcessGetSerialDataType's result says whether the range may be read directly, not
                // jump-data mode, and GetData asks it for the read type itself.
                m_PelsPosition.m_bDirection = false;

                m_LineCoordData.m_bDataCount = true;
                m_LineCoordData.m_dbDataOffset = 0;
                m_LineCoordData.m_nOffsetCount = 0;

                if (m_PelsPosition.m_bDirection)
                {
                    m_LineCoordData.m_bDataCount = false;
                    m_CalCoordDataY.GetJumpData(nID, dataFromPos, nCount, out m_LineCoordData.m_aLineCoordJumpData);
                    m_LineCoordData.m_aYLineCoordData = new float[0];
                    m_LineCoordData.m_aXLineCoordData = new float[0];
                }
                else
                {
                    bool bCanUseDelta = m_Condition.IsCanUseDelta();

                    m_LineCoordData.m_aXLineCoordData = new float[0];
                    m_LineCoordData.m_aYLineCoordData = new float[nCount];

                    // GetData fills this double buffer instead of the float Y array. The buffer is
                    // replaced only when it is shorter than nCount, so a larger earlier buffer is
                    // reused.
                    if (m_LineCoordData.m_aValrolorYLineCoordData.Length < nCount)
                    {
                        m_LineCoordData.m_aValrolorYLineCoordData = new double[nCount];
                    }

                    // The count that GetData returns, not nCount, becomes m_nDataCount, because
                    // the reused buffer can be longer than the data it holds.
                    long countSample = m_CalCoordDataY.GetData(nID, dataFromPos, nCount, ref m_LineCoordData.m_aValrolorYLineCoordData, ref m_LineCoordData.m_aXLineCoordData, !bCanUseDelta);
                    // The offset is the offset count multiplied by delta; for example, 3 × 0.001
                    // gives 0.003.
                    m_LineCoordData.m_dbDataOffset = m_LineCoordData.m_nOffsetCount * m_LineCoordData.m_dbDelta; //delta补偿

                    /// 为显示事件位置准备数据
                    if (countSample == 0 && m_LineCoordData.m_lstEventInfo != null)
                    {
                        m_LineCoordData.m_lstEventInfo.Clear();
                    }

                    m_LineCoordData.m_nDataCount = (int)countSample;
                }
            }
            catch (Exception ex)
            {
                m_LineCoordData.ResetData();

                ObdeVio.Utility.WriteLog("CoordDataOffer_Continue GetCoordData " + ex.Message + "\r\n" + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }
    }
}
