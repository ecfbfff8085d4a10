/*
 * Feeds an XY plot from two statistic signals a piece at a time. Reset records the start time and
 * marks a reset as pending when the line already holds pixel data. Each ProcessSampleData call
 * then runs DealReset once to rebuild the screen window from the latest statistic time. Otherwise
 * it runs DealCommon, which reads the samples both signals have gained since m_LastDataTime, turns
 * them into pixels and appends them. m_LastDataTime is the cursor the calls share.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Algorithm;

namespace Display
{
    public class SampleDataProcess_XY_VA : SampleDataProcessor
    {
        private const int MaxScreenCount = 2000000;

        /// <summary>
        /// Unboxes the CheckedStartTime parameter with a float cast, so the stored value must be a
        /// boxed float for the cast to succeed.
        /// </summary>
        public static float GetMinStartTime(Signal signal)
        {
            object lv = null;
            signal.GetParamValue("CheckedStartTime", "", out lv);
            return (float)lv;
        }
        
        public MiddleData m_MiddleData;

        /// <summary>
        /// Marks how far samples have been consumed; DealCommon reads from here and moves it to the
        /// end time of each complete pass.
        /// </summary>
        private double m_LastDataTime;
        private float m_MinStartTime;
        /// <summary>
        /// Set by Reset when pixel data already exists, then used and cleared by the next
        /// ProcessSampleData call.
        /// </summary>
        private bool m_IsRest;

        public override bool Reset(long nDataPos)
        {
            //开始复位
            OriginDataCondition originDataCondition = m_SingleLineController.GetOriginDataCondition();

            m_MinStartTime = GetMinStartTime(originDataCondition.m_YAxisDataCondition.ChatSignal);

            // Starting the cursor at the minimum start time makes the first read begin there.
            m_LastDataTime = m_MinStartTime;

            if (m_SingleLineController != null)
            {
                PelsPosition pos = m_SingleLineController.GetPelsPosition();

                if ((pos.m_aLinePelsData != null) && (pos.m_aLinePelsData.Length > 0))
                {
                    m_IsRest = true;
                }
            }
            return true;
        }

        public override RSD_PROCESS ProcessSampleData()
        {
            RSD_PROCESS res = RSD_PROCESS.NONE_PROCESS;

            if (m_IsRest)
            {
                // The reset pass takes the place of a normal read for this one call only.
                res = DealReset(m_MinStartTime, ref m_LastDataTime);
                m_IsRest = false;
                return res;
            }
            return DealCommon();
        }

        private RSD_PROCESS DealReset(float startTime,ref double time)
        {
            OriginDataCondition originDataCondition = m_SingleLineController.GetOriginDataCondition();

            AxisDataCondition realAxisDataCondition_X = originDataCondition.m_YAxisDataCondition;

            RSD_PROCESS result = RSD_PROCESS.NONE_PROCESS;

            if (realAxisDataCondition_X.IsStatSerial())
            {
                Algorithm.STATDATA stat_X = realAxisDataCondition_X.GetBufferLastStatData();

                originDataCondition.m_Position.ScreenStartTime = startTime;
                // The window runs from the start time to the whole-second part of the last
                // statistic time plus 2; for example, last time 10.7 and start 3 give (int)10.7 +
                // 2 - 3 = 9.
                originDataCondition.m_Position.ScreenTime = (int)stat_X.time + 2 - startTime;

                // A last time before the start would give a width of zero or less, so the width
                // falls back to 2.
                if (originDataCondition.m_Position.ScreenTime <= 0)
                {
                    originDataCondition.m_Position.ScreenTime = 2;
                }

                // The cursor jumps to the latest buffered time, clamped to no earlier than the
                // start, so later reads only take data that arrives after the reset.
                time = stat_X.time;
                if (time < startTime)
                {
                    time = startTime;
                }

                result = RSD_PROCESS.CROSS_SCREEN_PRC;
            }

            return result;
        }

        private RSD_PROCESS DealCommon()
        {
            RSD_PROCESS res = RSD_PROCESS.NONE_PROCESS;
            try
            {
                Condition tyCondition = m_SingleLineController.GetCondition();

                Algorithm.Signal axis_Y;
                Algorithm.Signal axis_X;
                // The X-axis condition's signal is held in axis_Y and read into xData, and the
                // Y-axis signal the other way round, so xData pairs with the X-axis condition.
                axis_Y = this.m_SingleLineController.GetOriginDataCondition().m_XAxisDataCondition.ChatSignal;
                axis_X = this.m_SingleLineController.GetOriginDataCondition().m_YAxisDataCondition.ChatSignal;

                LineCoordData new_line = m_SingleLineController.GetLineCoordData();
                OriginDataCondition originDataCondition = m_SingleLineController.GetOriginDataCondition();
                PelsPosition pelsPosition = m_SingleLineController.GetPelsPosition();

                //时间轴数据类型
                if (tyCondition.m_XDataType != 2)
                {
                    return res;
                }
                if (tyCondition.m_YDataType != 2)
                {
                    return res;
                }

                double dEndTime = 0;
                // Taking the smaller last time of the two signals limits the read to a range both
                // signals cover.
                dEndTime = Math.Min(GetEndTime(axis_X), GetEndTime(axis_Y));
                float fltFreq = m_SingleLineController.GetOriginDataCondition().m_YAxisDataCondition.m_fltSampleFreq;

                originDataCondition.m_Position.BlockIndex = originDataCondition.m_YAxisDataCondition.GetBufferInstantIndex();

                int blockIndex = originDataCondition.m_Position.BlockIndex;

                // With no data newer than the cursor there is nothing to draw.
                if (dEndTime <= m_LastDataTime)
                {
                    return res;
                }

                float[] xData = null, yData = null, timeData = null;
                List<float[]> flaglist = null;

                axis_Y.ReadStatDataFromBuffer(blockIndex, (float)m_LastDataTime, (float)dEndTime, out xData, out timeData, out flaglist);
                // This second read overwrites timeData, so the time values come from the Y-axis
                // condition's signal.
                axis_X.ReadStatDataFromBuffer(blockIndex, (float)m_LastDataTime, (float)dEndTime, out yData, out timeData, out flaglist);
                if (timeData == null || timeData.Length == 0)
                {
                    return res;
                }

                PelsDataOffer pels = m_SingleLineController.GetPelsDataOffer();
                DrawGraph drawGraph = m_SingleLineController.GetDrawGraph();

                // When the new end time falls outside the current window, the window restarts at
                // the minimum start time and widens to (int)dEndTime + 2, as in DealReset.
                if ((originDataCondition.m_Position.ScreenStartTime >= dEndTime)
                    || (originDataCondition.m_Position.ScreenTime + originDataCondition.m_Position.ScreenStartTime < dEndTime))
                {
                    originDataCondition.m_Position.ScreenStartTime = m_MinStartTime;
                    originDataCondition.m_Position.ScreenTime = (int)dEndTime + 2 - m_MinStartTime;
                }

                // If the new samples change the axis range, no points are drawn here and
                // PELS_PROCESS is returned instead.
                if (m_ChangeMaxMin.IsChangeMaxMinValue(xData, yData))
                {
                    res = RSD_PROCESS.PELS_PROCESS;
                }
                else
                {
                    Point[] pointData = null;
                    bool hasPelsData;
                    hasPelsData = pels.CalSamplePelsData(new_line.Length, xData, yData, out pointData);
                    drawGraph.ShowSampleData(pointData);
                    if (hasPelsData)
                    {
                        // The last argument records whether CalSamplePelsData reported pixel data,
                        // as 1 or 0.
                        pelsPosition.AddLinePelsData_XY(MaxScreenCount, pointData, 1);
                    }
                    else
                    {
                        pelsPosition.AddLinePelsData_XY(MaxScreenCount, pointData, 0);
                    }
                }

                // Line data is appended in both branches, so the coordinate history keeps the new
                // samples even when drawing is left for the PELS_PROCESS pass.
                new_line.AddLineData_XY(MaxScreenCount, yData.Length, xData, yData, timeData, null);

                // The cursor moves only after a full pass, so an exception leaves it unchanged and
                // the next call reads the same range again.
                m_LastDataTime = dEndTime;
            }
            catch (Exception)
            {
            }
            return res;
        }

        private double GetEndTime(Algorithm.Signal axis)
        {
            // The end time is the time of the signal's last statistic buffer entry.
            Algorithm.STATDATA lastData = axis.GetLastStatBuffer();
            return lastData.time;

        }
    }
}
