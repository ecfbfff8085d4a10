/*
 * Turns the latest statistical record of a polar line into Cartesian points and either appends
 * them to the current screen or starts a new screen. ProcessSampleData reads the last stat record
 * of the Y axis, works out a start index, fetches coordinates from there, and maps each (angle,
 * radius) pair to x = r·cos, y = r·sin. It then either draws the points fresh or appends both
 * coordinates and pixels step by step. NeedCrossScreen decides from the refresh settings or from
 * time whether the screen moves on, and SetStartPos writes the new start into the Position held by
 * the origin condition. That Position's BlockIndex stores the last instant index handled, so a
 * changed index forces a new screen.
 */
using System;
using Algorithm;
using System.Drawing;

namespace Display
{
    public class SampleDataProcess_Polar : SampleDataProcessor
    {
        public override RSD_PROCESS ProcessSampleData()
        {
            // NONE_PROCESS is returned early when IsDeal reports nothing to do, when the Y axis is
            // frozen, or when it is not a statistical series.
            if (!IsDeal())
                return RSD_PROCESS.NONE_PROCESS;

            RSD_PROCESS eRst = RSD_PROCESS.NONE_PROCESS;

            if (m_SingleLineController.GetOriginDataCondition().m_YAxisDataCondition.m_bFreeze)
                return eRst;

            OriginDataCondition originCondition = m_SingleLineController.GetOriginDataCondition();
            AxisDataCondition axis = originCondition.m_YAxisDataCondition;

            LineCoordData lineCoord = m_SingleLineController.GetLineCoordData();
            int nLastDealedIndex = originCondition.m_Position.BlockIndex;

            if (!axis.IsStatSerial())
                return eRst;

            // Only the last buffered stat record is used; its instantIndex and time drive both the
            // block check and the screen start.
            STATDATA data = axis.GetBufferLastStatData();

            int nInstantIndex = data.instantIndex;

            long nStartIndex = 0;

            // For signal type 40 the start index is the record time divided by the coordinate
            // step, e.g. time 2.0 and delta 0.5 give 4; a time of zero or less leaves 0.
            if (axis.m_nSignalType == 40)
            {
                float fltTime = (float)data.time;
                if (fltTime > 0)
                    nStartIndex = (long)(fltTime / lineCoord.m_dbDelta);
            }
            else
            {
                // Otherwise reading resumes at the last stored X coordinate in step units, or at 0
                // when the line is empty.
                nStartIndex = lineCoord.Length > 0 ?
                    (long)(lineCoord.m_aXLineCoordData[lineCoord.Length - 1] / lineCoord.m_dbDelta) : 0;
            }

            // Sample position at the record's time, e.g. 1.5 s at 200 Hz gives 300; it becomes the
            // screen start if the screen crosses.
            long nBufferEndIndex = (long)(data.time * axis.m_fltSampleFreq);

            bool bNeedCrossScreen = NeedCrossScreen(m_SingleLineController);

            // A new instant index means a new block: it is remembered and a screen change is
            // forced, with no drawing in this pass.
            if (nLastDealedIndex != nInstantIndex)
            {
                bNeedCrossScreen = true;
                originCondition.m_Position.BlockIndex = nInstantIndex;
            }
            else
            {
                CoordDataOffer coordOffer = m_SingleLineController.GetCoordDataOffer();
                PelsDataOffer pelsOffer = m_SingleLineController.GetPelsDataOffer();
                DrawGraph drawGraph = m_SingleLineController.GetDrawGraph();

                int nOldLength = lineCoord.Length;

                float[] aXData = null;
                float[] aYData = null;
                float[] aMaxData = null;
                float[] aMinData = null;

                coordOffer.m_CalCoordDataY.GetData(0, nStartIndex, 1, out aXData, out aYData, out aMaxData, out aMinData);

                // Pairs are converted in place, X as angle in radians and Y as radius; angle 0
                // with radius 2 gives (2, 0). The loop stops at the shorter array.
                if (aXData != null && aYData != null && aXData.Length > 0 && aYData.Length > 0)
                {
                    for (int i = 0; i < aXData.Length; i++)
                    {
                        if (i >= aYData.Length)
                            break;
                        float fltX = (float)(aYData[i] * Math.Cos(aXData[i]));
                        float fltY = (float)(aYData[i] * Math.Sin(aXData[i]));
                        aXData[i] = fltX;
                        aYData[i] = fltY;
                    }

                    Point[] points = null;

                    // On a screen change the pixels are worked out and drawn without adding the
                    // data to lineCoord.
                    if (bNeedCrossScreen)
                    {
                        pelsOffer.CalSamplePelsData(lineCoord.Length, aXData, aYData, out points);

                        m_SingleLineController.GetStatInfo_Second();

                        drawGraph.ShowSampleData(points);
                    }
                    else
                    {
                        // Coordinates are appended here, so nOldLength, taken earlier, marks where
                        // the new points begin.
                        lineCoord.AddLineData(aXData, aYData, false, aMaxData, aMinData);

                        bool bChangeMaxMin = false;

                        if (m_ChangeMaxMin.IsChangeMaxMinValue(aXData, aYData))
                        {
                            bChangeMaxMin = true;

                            eRst = RSD_PROCESS.PELS_PROCESS;
                        }

                        // The controller's result can only raise eRst, so the larger of the two
                        // results is kept.
                        int nRst = m_SingleLineController.UseSampleDataCalInfo(aYData, bChangeMaxMin);

                        if ((int)eRst < nRst)
                            eRst = (RSD_PROCESS)nRst;

                        // Incremental pixel drawing runs only while eRst stays below 3; larger
                        // results skip it and are returned as they are.
                        if ((int)eRst < 3)
                        {
                            pelsOffer.CalSamplePelsData(nOldLength, aXData, aYData, aMaxData, aMinData, out points);

                            Point[] aNewPoints = new Point[aXData.Length];

                            // The last aXData.Length points are the new ones, and only these are
                            // appended to the pixel position list.
                            Array.Copy(points, points.Length - aXData.Length, aNewPoints, 0, aXData.Length);

                            PelsPosition pelsPos = m_SingleLineController.GetPelsPosition();

                            m_SingleLineController.GetStatInfo_Second();

                            pelsPos.AddLinePelsData(aNewPoints);

                            pelsOffer.m_CalNoteMarkPels.CalNotePelsInfo();

                            if (drawGraph.m_ShowSampleData.m_DrawGraph == null)
                                drawGraph.m_ShowSampleData.m_DrawGraph = drawGraph;

                            drawGraph.ShowSampleData(points);
                        }
                    }
                }
            }

            // A screen change overrides any earlier result after moving the screen start to the
            // buffer end index.
            if (bNeedCrossScreen)
            {
                SetStartPos(nBufferEndIndex, m_SingleLineController.GetOriginDataCondition().m_XAxisDataCondition.m_fltSampleFreq);

                eRst = RSD_PROCESS.CROSS_SCREEN_PRC;
            }

            return eRst;
        }

        /// <summary>
        /// 获得序列的结束坐标
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        private long GetEndPos(DataBuffer buffer,double dbFreq)
        {
            long nEndPos = 0;

            // Serial buffers give their end position directly; other buffers use the last record
            // time times dbFreq.
            if (buffer.GetDataType() == DataBuffer.TIME_SERIAL_DATA)		//连续曲线方式
            {
                nEndPos = buffer.GetSerialEndPos();
            }
            else
            {
                nEndPos = (long)(buffer.GetLastStatData().time * dbFreq);
            }

            return nEndPos;
        }

        protected void SetStartPos(long startPos, double freq)
        {
            Position pstPos = m_SingleLineController.GetOriginDataCondition().m_Position;
            pstPos.ScreenStartPos = startPos;
            // Start time is the start position over freq, e.g. 300 / 200 Hz = 1.5 s.
            pstPos.ScreenStartTime = startPos / freq;
        }

        /// <summary>
        /// 清除菜单标记
        /// </summary>
        private void ClearNoteMark(BaseLineController line)
        {
            PelsPosition pos = line.GetPelsPosition();

            pos.m_lstNoteMark.Clear();
        }
        /// <summary>
        /// 根据从命令行接收到的间隔、刷新时间要求，判断是否该
        /// 刷新屏幕
        /// </summary>
        /// <returns></returns>
        private bool NeedCrossScreen(BaseLineController line)
        {
            bool bRst = false;
            LineCoordData lineData = line.GetLineCoordData();

            // When the refresh unit equals this localized text, the screen crosses by count, once
            // the line holds at least m_nRefreshSpan points.
            if (line.GetCondition().m_sRefreshUnit == ObdeVio.MultiLanguage.GetText(3303))
            {
                if (lineData.Length < line.GetCondition().m_nRefreshSpan)
                    return bRst;

                return true;
            }

            AxisDataCondition axis = line.GetOriginDataCondition().m_YAxisDataCondition;

            if (!axis.IsStatSerial())
                return bRst;

            STATDATA data = axis.GetBufferLastStatData();

            // In every other case the check is time-based and needs non-empty time data.
            float[] aTimeData = lineData.m_aTimeData;

            if (aTimeData == null)
                return bRst;

            if (aTimeData.Length <= 0)
                return bRst;

            // The screen crosses only when the record time in step units passes the last stored
            // time value and the record time is past the screen end time.
            if (data.time / lineData.m_dbDelta > aTimeData[aTimeData.Length - 1] &&
                data.time > lineData.m_Position.ScreenEndTime)
            {
                bRst = true;
            }

            return bRst;
        }
    }
}
