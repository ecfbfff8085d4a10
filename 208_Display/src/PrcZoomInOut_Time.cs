/*
 * Zooms a time-based chart by rewriting ScreenStartTime and ScreenTime in the shared m_Position,
 * then passes the resulting start and end to ResetChartMinMax. Zooming in halves the window and,
 * outside sampling mode, can shift it to keep its centre. Zooming out doubles the window around
 * the same centre. On non-analysis charts that are not sampling, zooming in may instead fit the
 * window to the last plotted point.
 */
using System;
using Display;
namespace Display
{
    public class PrcZoomInOut_Time : ProcessZoomInOut
    {
        /// <summary>
        /// XCoordBlowUp reads this to find the last plotted point on non-analysis charts when the
        /// chart is not sampling.
        /// </summary>
        public LineCoordData m_LineCoordData;
        /// <summary>
        /// When set, the last X position is computed as the first value plus the offset plus delta
        /// times the last index, instead of being read from m_aXLineCoordData.
        /// </summary>
        public bool m_bUseDelta;
        override public bool XCoordBlowUp()
        {
            double dbMutli;
            double dbTempZoomTime;
            double dbMoveTime;
            double dbEndTime;
            double dbPosition1;
            float fltSampleFreq;
            long lDataCount;
            int Len;
            int Len1;
            int nMinPixel = 10;

            if (m_OriginDataCondition == null)
                return false;

            fltSampleFreq = m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
            lDataCount = m_OriginDataCondition.m_Position.ScreenDataCount;
            // Len is the fewest samples a zoomed-in screen may show: a tenth of the sample rate,
            // kept between 4 and 10. At 1000 Hz that gives 100, which is cut to 10.
            Len = (int)( fltSampleFreq / 10 );
            if (Len < 4)
                Len = 4;
            if (Len > nMinPixel)
                Len = nMinPixel;
            if (lDataCount <= Len)
                return false;

            dbTempZoomTime = m_OriginDataCondition.m_Position.ScreenTime;
            // This is the shortest allowed screen time, Len samples long. Zooming in reports no
            // change once the window already equals it.
            dbMutli = Len / fltSampleFreq;
            if (Math.Abs(dbTempZoomTime - dbMutli) < 0.00001)
                return false;

            // Halving the time and moving the start by a quarter keeps the centre. Start 0 and
            // time 8 become start 2 and time 4, still centred on 4.
            dbMoveTime = dbTempZoomTime / 4;
            dbTempZoomTime = dbTempZoomTime / 2;
            if (dbTempZoomTime < dbMutli)
            {
                dbTempZoomTime = dbMutli;
            }

            // In sampling mode the start is not moved, so only the length is halved and the left
            // edge stays fixed.
            if (!m_Chat.m_bSampling)
            {
                if (m_Chat.m_isAnalysisChat)
                {
                    m_OriginDataCondition.m_Position.ScreenStartTime = m_OriginDataCondition.m_Position.ScreenStartTime + dbMoveTime;
                }
                else
                {
                    dbPosition1 = 0;
                    if (m_PelsPosition.m_bDirection)
                    {
                        Len1 = m_LineCoordData.m_aLineCoordJumpData.Length;
                        if (Len1 > 0)
                        {
                            dbPosition1 = m_LineCoordData.m_aLineCoordJumpData[Len1 - 1].fltPos;
                        }
                    }
                    else
                    {
                        Len1 = m_LineCoordData.Length;
                        if (Len1 > 0)
                        {
                            if (!m_bUseDelta)
                            {
                                dbPosition1 = m_LineCoordData.m_aXLineCoordData[Len1 - 1];
                            }
                            else
                            {
                                dbPosition1 = m_LineCoordData.m_dbXFirstData +
                                    m_LineCoordData.m_dbDataOffset +
                                    m_LineCoordData.m_dbDelta * (Len1 - 1);
                            }
                        }
                    }

                    dbEndTime = m_OriginDataCondition.m_Position.ScreenStartTime + m_OriginDataCondition.m_Position.ScreenTime;
                    // A position of 0 means no point was found. In that case, or when the window
                    // already ends within 0.1 of the last point, the centred halving is used.
                    if (Math.Abs(dbEndTime - dbPosition1) < 0.1 || dbPosition1 == 0)
                    {
                        m_OriginDataCondition.m_Position.ScreenStartTime = m_OriginDataCondition.m_Position.ScreenStartTime + dbMoveTime;
                    }
                    else
                    {
                        // Otherwise the window is made to end at the last point, replacing the
                        // halved time. Start 0, time 10 and a last point at 6 give a time of 6.
                        dbTempZoomTime = dbPosition1 - m_OriginDataCondition.m_Position.ScreenStartTime;
                        if (dbTempZoomTime <= 0)
                        {
                            dbTempZoomTime = 0.01;
                        }
                    }
                }
            }

            m_OriginDataCondition.m_Position.ScreenTime = dbTempZoomTime;
            ResetChartMinMax(m_OriginDataCondition.m_Position.ScreenStartTime, m_OriginDataCondition.m_Position.ScreenEndTime);
            return true;
        }
        override public bool XCoordCompress()
        {
            double dbTempZoomTime;
            double dbMidTime;
            const double cdbMaxTime = 1.3824e+6;

            if (m_OriginDataCondition == null)
            {
                return false;
            }

            dbTempZoomTime = m_OriginDataCondition.m_Position.ScreenTime ;
            // Non-analysis charts cannot grow past cdbMaxTime, so at or beyond it zoom-out reports
            // no change.
            if (!m_Chat.m_isAnalysisChat && dbTempZoomTime >= cdbMaxTime)
            {
                return false;
            }

            // Moving the start back by half and doubling the length keeps the centre: start 2 and
            // time 4 become start 0 and time 8. The clamp at 0 shifts this near the origin.
            dbMidTime = dbTempZoomTime / 2;
            m_OriginDataCondition.m_Position.ScreenStartTime = m_OriginDataCondition.m_Position.ScreenStartTime - dbMidTime;
            if (m_OriginDataCondition.m_Position.ScreenStartTime < 0)
            {
                m_OriginDataCondition.m_Position.ScreenStartTime = 0;
            }

            if (m_Chat.m_isAnalysisChat)
            {
                m_OriginDataCondition.m_Position.ScreenTime = dbTempZoomTime * 2;
            }
            else
            {
                m_OriginDataCondition.m_Position.ScreenTime = dbTempZoomTime * 2 > cdbMaxTime ? cdbMaxTime : dbTempZoomTime * 2;
            }

            if (m_OriginDataCondition.m_Position.ScreenTime <= 0)
            {
                m_OriginDataCondition.m_Position.ScreenTime = 0.01;
            }

            ResetChartMinMax(m_OriginDataCondition.m_Position.ScreenStartTime, m_OriginDataCondition.m_Position.ScreenEndTime);
            return true;
        }
    }
}
