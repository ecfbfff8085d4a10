/*
 * Processes newly arrived time-based sample data for one line and reports what follow-up the
 * display needs. ProcessSampleData does nothing when IsDeal is false or the Y axis is frozen. A
 * real-time time-serial signal that is still arriving just moves the start position; other data
 * goes to the jump-data path (ProcessDirection) or the per-sample path (ProcessParticular). Each
 * path fetches coordinates from the controller's CoordDataOffer, turns them into pixel points with
 * PelsDataOffer, stores them in LineCoordData and PelsPosition unless a screen change is pending,
 * and draws through DrawGraph. The returned RSD_PROCESS values are ranked and merged by keeping
 * the larger one; CROSS_SCREEN_PRC means the start position was moved to a new screen.
 */
using System.Drawing;
using Display;

namespace Display
{
    public class SampleDataProcessor_Time : SampleDataProcessor
    {
        /// <summary>
        /// Returns NONE_PROCESS without touching any state when IsDeal is false or the Y-axis data
        /// condition is frozen.
        /// </summary>
        public override RSD_PROCESS ProcessSampleData()
        {
            RSD_PROCESS process = RSD_PROCESS.NONE_PROCESS;

            if (!IsDeal())
            {
                return RSD_PROCESS.NONE_PROCESS;
            }

            process = RSD_PROCESS.NONE_PROCESS;

            //1、获取Sample的数据条件
            OriginDataCondition origin = m_SingleLineController.GetOriginDataCondition();

            if (origin.m_YAxisDataCondition.m_bFreeze)
            {
                return process;
            }

            bool bAllReceive = origin.m_YAxisDataCondition.IsAllDataReceive();
            // A signal that is not real-time is treated as fully received, so only a real-time
            // signal that is still receiving can take the shortcut below.
            if (!bAllReceive && !origin.m_YAxisDataCondition.IsRealTimeSignal())
            {
                bAllReceive = true;
            }

            AxisDataCondition aDataCondition = origin.m_YAxisDataCondition;

            // While a real-time time-serial signal is still arriving, nothing is drawn. The block
            // index and start position jump to the buffer's current index and serial end position,
            // and the caller is told to change screen.
            if (!bAllReceive && aDataCondition.IsTimeSerial())
            {
                int nBufferIndex = aDataCondition.GetBufferInstantIndex();
                long serialEndPos = aDataCondition.GetSerialEndPos();
                origin.m_Position.BlockIndex = nBufferIndex;
                origin.SetStartPos(serialEndPos);
                return RSD_PROCESS.CROSS_SCREEN_PRC;
            }

            // The pixel position's direction flag selects the jump-data path; otherwise the
            // per-sample path runs.
            if (m_SingleLineController.GetPelsPosition().m_bDirection)
            {
                //2、进行Y方向的计算
                process = ProcessDirection();
            }
            else
            {
                process = ProcessParticular();
            }

            return process;
        }

        /// <summary>
        /// 双参数曲线，单屏处理功能。
        /// </summary>
        /// <returns>返回计算结果</returns>
        public virtual RSD_PROCESS ProcessDoubleParticular()
        {
            // Same flow as ProcessParticular but with double values: it adds no m_nOffsetCount,
            // runs no max/min check or UseSampleDataCalInfo, and ignores m_Chat.m_bReCalc.
            RSD_PROCESS process = RSD_PROCESS.NONE_PROCESS;

            OriginDataCondition origin = m_SingleLineController.GetOriginDataCondition();

            LineCoordData lineinfo = m_SingleLineController.GetLineCoordData();

            int nBufferIndex = 0;
            long timeStartPos = 0, timeLen;

            bool bNeedNext;

            // Reports whether the data runs past this screen, and gives the buffer index and start
            // position to use for the next screen.
            bNeedNext = origin.CheckNeedNextScreen(out nBufferIndex, out timeStartPos);

            origin.m_Position.BlockIndex = nBufferIndex;

            // Reading starts after the samples the line already holds, so only new samples are
            // fetched. For example, screen start 1000, line length 300 and screen end 1500 give
            // startPos 1300 and timeLen 200.
            long startPos = origin.m_Position.ScreenStartPos + lineinfo.Length;
            timeLen = origin.m_Position.ScreenEndPos - startPos;

            // When a new screen is needed and nothing remains on this one (timeLen <= 0), drawing
            // is skipped and only the screen switch below happens.
            if (!bNeedNext || timeLen > 0)
            {
                double[] adValues = null;
                float[] aFreeze = null;

                int nPelsPos;

                CoordDataOffer coordOffer = m_SingleLineController.GetCoordDataOffer();

                PelsDataOffer pelsOffer = m_SingleLineController.GetPelsDataOffer();

                //计算坐标数据和像素数据

                DrawGraph graphHelp = m_SingleLineController.GetDrawGraph();
                nPelsPos = lineinfo.Length;

                Point[] ptsData = null;

                if (coordOffer.GetYCoordData(nBufferIndex, startPos, timeLen, ref adValues, ref aFreeze, false))
                {
                    // In the cross-screen case the values are drawn from the line's current length
                    // but are not added to lineinfo or pelsposition.
                    if (bNeedNext)
                    {
                        pelsOffer.CalSamplePelsData(lineinfo.Length, null, adValues, out ptsData);

                        // Second-level statistics are refreshed unless the cursor is a time
                        // cursor.
                        if (m_SingleLineController.GetCursor().GetCursorType() != CURSOR_TYPE.CURSOR_TYPE_TIME)
                        {
                            m_SingleLineController.GetStatInfo_Second();
                        }

                        //绘制数据和统计信息
                        graphHelp.ShowSampleData(ptsData);//绘制数据
                        graphHelp.ShowStatInfo();
                    }
                    else
                    {
                        // nPelsPos was read before this append, so the pixel points are placed at
                        // the line length from before the new values were added.
                        lineinfo.AddLineData(aFreeze, adValues, true, null, null);

                        pelsOffer.CalSamplePelsData(nPelsPos, null, adValues, out ptsData);

                        PelsPosition pelsposition = m_SingleLineController.GetPelsPosition();

                        if (m_SingleLineController.GetCursor().GetCursorType() != CURSOR_TYPE.CURSOR_TYPE_TIME)
                        {
                            m_SingleLineController.GetStatInfo_Second();
                        }

                        pelsposition.AddLinePelsData(ptsData);

                        //绘制数据和统计信息
                        graphHelp.ShowSampleData(ptsData);//绘制数据
                        graphHelp.ShowStatInfo();
                    }
                }
            }

            // Moves the start position to the one CheckNeedNextScreen gave, whether or not
            // anything was drawn.
            if (bNeedNext)
            {
                origin.SetStartPos(timeStartPos);
                process = RSD_PROCESS.CROSS_SCREEN_PRC;
            }

            return process;
        }

        /// <summary>
        /// 在单个时间区间内得到与谱图、报表计算有关系的数据
        /// </summary>
        /// <returns>返回计算结果</returns>
        public virtual RSD_PROCESS ProcessParticular()
        {
            // Starts at NONE_PROCESS, which is returned unchanged for data that is not
            // time-serial.
            RSD_PROCESS process = RSD_PROCESS.NONE_PROCESS;

            OriginDataCondition origin = m_SingleLineController.GetOriginDataCondition();

            LineCoordData lineinfo = m_SingleLineController.GetLineCoordData();

            AxisDataCondition aDataCondition = origin.m_YAxisDataCondition;

            int measureType = m_SingleLineController.GetOriginDataCondition().m_YAxisDataCondition.m_nMeasureType;

            if (!aDataCondition.IsTimeSerial())
            {
                return process;
            }

            // Measure types 56 and 57 are handed to ProcessDoubleParticular.
            if (measureType == 56 || measureType == 57)
            {
                return ProcessDoubleParticular();
            }

            int nBufferIndex = 0;
            long timeStartPos = 0, timeLen;

            bool bNeedNext;

            bNeedNext = origin.CheckNeedNextScreen(out nBufferIndex, out timeStartPos);

            origin.m_Position.BlockIndex = nBufferIndex;

            // The stored line length plus m_nOffsetCount sets where reading resumes. For example,
            // screen start 0, length 400, offset 10 and screen end 600 give startPos 410 and
            // timeLen 190.
            long startPos = origin.m_Position.ScreenStartPos + lineinfo.Length + lineinfo.m_nOffsetCount;
            timeLen = origin.m_Position.ScreenEndPos - startPos;

            if (!bNeedNext || timeLen > 0)
            {
                float[] fValues = null;
                float[] aFreeze = null;

                int nPelsPos;

                CoordDataOffer coordOffer = m_SingleLineController.GetCoordDataOffer();

                PelsDataOffer pelsOffer = m_SingleLineController.GetPelsDataOffer();

                //计算坐标数据和像素数据

                DrawGraph graphHelp = m_SingleLineController.GetDrawGraph();
                // The pixel offset includes the same m_nOffsetCount as the read position, so
                // points line up with the fetched samples.
                nPelsPos = lineinfo.Length + (int)lineinfo.m_nOffsetCount;

                Point[] ptsData = null;

                if (coordOffer.GetYCoordData(nBufferIndex, startPos, timeLen, ref fValues, ref aFreeze, false, true))
                {
                    if (bNeedNext)
                    {
                        pelsOffer.CalSamplePelsData(lineinfo.Length, null, fValues, out ptsData);

                        if (m_SingleLineController.GetCursor().GetCursorType() != CURSOR_TYPE.CURSOR_TYPE_TIME)
                        {
                            m_SingleLineController.GetStatInfo_Second();
                        }

                        //绘制数据和统计信息
                        graphHelp.ShowSampleData(ptsData);//绘制数据
                        graphHelp.ShowStatInfo();
                    }
                    else
                    {
                        lineinfo.AddLineData(aFreeze, fValues, true, null, null);//处理后为float

                        bool bChangeMaxMinCoord = false;
                        // A change in the max/min range from the new values asks for at least
                        // PELS_PROCESS.
                        if (m_ChangeMaxMin.IsChangeMaxMinValue(null, fValues))
                        {
                            bChangeMaxMinCoord = true;
                            process = RSD_PROCESS.PELS_PROCESS;
                        }

                        // The integer result is compared on the RSD_PROCESS scale and kept only if
                        // it ranks higher. If process is already PELS_PROCESS, a lower-ranked
                        // result leaves it as PELS_PROCESS.
                        int nCalcResult = m_SingleLineController.UseSampleDataCalInfo(fValues, bChangeMaxMinCoord);
                        if ((int)process < nCalcResult)
                        {
                            process = (RSD_PROCESS)nCalcResult;
                        }

                        // Pixel points are computed, stored and drawn only when the merged request
                        // ranks below CROSS_SCREEN_PRC; otherwise the values stay in lineinfo but
                        // nothing is drawn here.
                        if (process < RSD_PROCESS.CROSS_SCREEN_PRC)
                        {
                            pelsOffer.CalSamplePelsData(nPelsPos, null, fValues, out ptsData);

                            PelsPosition pelsposition = m_SingleLineController.GetPelsPosition();

                            if (m_SingleLineController.GetCursor().GetCursorType() != CURSOR_TYPE.CURSOR_TYPE_TIME)
                            {
                                m_SingleLineController.GetStatInfo_Second();
                            }

                            pelsposition.AddLinePelsData(ptsData);

                            //绘制数据和统计信息
                            graphHelp.ShowSampleData(ptsData);//绘制数据
                            graphHelp.ShowStatInfo();
                        }
                    }
                }
            }

            // No screen switch happens while m_Chat.m_bReCalc is set, so the merged process value
            // is returned and the start position is left unchanged.
            if (bNeedNext && !m_Chat.m_bReCalc)
            {
                origin.SetStartPos(timeStartPos);
                process = RSD_PROCESS.CROSS_SCREEN_PRC;
            }

            return process;
        }

        /// <summary>
        /// 按转前的数据进行计算
        /// </summary>
        public virtual RSD_PROCESS ProcessDirection()
        {
            // Works on jump data instead of raw samples; lVertLineRange is the buffer's max jump
            // value divided by m_dbDelta and truncated, e.g. 50.0 / 0.1 gives 500.
            RSD_PROCESS process = RSD_PROCESS.NONE_PROCESS;

            OriginDataCondition origin = m_SingleLineController.GetOriginDataCondition();

            LineCoordData lineinfo = m_SingleLineController.GetLineCoordData();

            AxisDataCondition aDataCondition = origin.m_YAxisDataCondition;

            //得到处理跳变的像素点
            long lVertLineRange = (long)(aDataCondition.GetBufferMaxJumpValue() / lineinfo.m_dbDelta);

            //得到本页的结束点
            long endPos = origin.m_Position.ScreenEndPos;

            //得到本页的跳变开始点
            long startPos = origin.m_Position.ScreenStartPos;

            long jumpStart;

            // With no stored jump points, reading starts at the screen start.
            jumpStart = startPos;

            //计算跳变的数据
            if (lineinfo.m_aLineCoordJumpData != null)
            {
                if (lineinfo.m_aLineCoordJumpData.Length > 0)
                {
                    // Reading resumes one past the last stored jump point: its fltPos divided by
                    // m_dbDelta, truncated, plus one. For example, fltPos 12.5 with delta 0.5
                    // gives 25 + 1 = 26.
                    jumpStart = (long)(lineinfo.m_aLineCoordJumpData[lineinfo.m_aLineCoordJumpData.Length - 1].fltPos / lineinfo.m_dbDelta) + 1;
                }
            }
            // A length of zero or less skips fetching and drawing; the screen checks at the end
            // still run.
            long jumpLen = endPos - jumpStart;

            bool bCrossScreen = false;
            // A screen end before lVertLineRange means the data reaches past this screen.
            if (endPos < lVertLineRange)
            {
                bCrossScreen = true;
            }

            Algorithm.JUMPDATA[] aJumpData = null;

            if (jumpLen > 0)
            {
                CoordDataOffer coordOffer = m_SingleLineController.GetCoordDataOffer();
                PelsDataOffer pelsOffer = m_SingleLineController.GetPelsDataOffer();

                DrawGraph graphHelp = m_SingleLineController.GetDrawGraph();

                if (coordOffer.GetJumpCoordData(origin.m_Position.BlockIndex, jumpStart, jumpLen, out aJumpData))
                {
                    PointF[] ptsJumpData = null;

                    // When crossing screens, the jump points are drawn from the line's current
                    // length but are not stored.
                    if (bCrossScreen)
                    {
                        pelsOffer.CalSamplePelsData(lineinfo.Length, aJumpData, out ptsJumpData);

                        if (m_SingleLineController.GetCursor().GetCursorType() != CURSOR_TYPE.CURSOR_TYPE_TIME)
                        {
                            m_SingleLineController.GetStatInfo_Second();
                        }

                        graphHelp.ShowJumpData(ptsJumpData);
                    }
                    else
                    {
                        // Unlike the sample paths, stored jump data is converted to pixels from
                        // offset 0, not from the line length.
                        lineinfo.AddLineJumpData(aJumpData);

                        bool bChangeMaxMinCoord = false;
                        if (m_ChangeMaxMin.IsChangeMaxMinValue(aJumpData))
                        {
                            bChangeMaxMinCoord = true;
                            process = RSD_PROCESS.PELS_PROCESS;
                        }

                        // A true result from UseSampleDataCalInfo raises the request to at least
                        // REFRESH_PROCESS, keeping any higher value already set.
                        if (m_SingleLineController.UseSampleDataCalInfo(aJumpData, bChangeMaxMinCoord) && process < RSD_PROCESS.REFRESH_PROCESS)
                        {
                            process = RSD_PROCESS.REFRESH_PROCESS;
                        }

                        // Jump points are stored and drawn only when no cross-screen or
                        // higher-ranked step was requested.
                        if (process < RSD_PROCESS.CROSS_SCREEN_PRC)
                        {
                            pelsOffer.CalSamplePelsData(0, aJumpData, out ptsJumpData);

                            PelsPosition pelsposition = m_SingleLineController.GetPelsPosition();

                            if (m_SingleLineController.GetCursor().GetCursorType() != CURSOR_TYPE.CURSOR_TYPE_TIME)
                            {
                                m_SingleLineController.GetStatInfo_Second();
                            }

                            graphHelp.ShowJumpData(ptsJumpData);
                            pelsposition.AddLineJumpPelsData(ptsJumpData);
                            graphHelp.ShowStatInfo();
                        }
                    }
                }
            }

            // Either check moves the start position to lVertLineRange and returns
            // CROSS_SCREEN_PRC, replacing any PELS_PROCESS or REFRESH_PROCESS chosen above.
            if (bCrossScreen)
            {
                origin.SetStartPos(lVertLineRange);
                process = RSD_PROCESS.CROSS_SCREEN_PRC;
            }

            // Also fires when lVertLineRange lies before the screen start, for example when a
            // screen has already been passed.
            if (lVertLineRange < origin.m_Position.ScreenStartPos)
            {
                origin.SetStartPos(lVertLineRange);
                process = RSD_PROCESS.CROSS_SCREEN_PRC;
            }

            return process;
        }
    }//end SampleDataProcessor_Time
}
