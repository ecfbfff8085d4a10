/*
 * Turns a preview signal's samples into panel pixel coordinates and lets the user move a selected
 * time window with the mouse and arrow keys. FillContinueLines reads the sample count and no-data
 * segments and sets the start and end times. It then either loads samples through GetShowData or
 * only records the count when the data is too large or the view is static. CalLinePels fits the
 * vertical range with GetLineMaxMin, maps loaded points to pixels and rebuilds the no-data
 * rectangles through CalNoDataRectangle, which places times with GetPelsPosFromValue. Mouse
 * presses hit-test the window edges and yellow line through CheckSelectStatus, while arrow keys
 * shift the window through SetTimeAreaEx.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Algorithm;
using ViewControl;

namespace PreviewControl
{
    public partial class DataPreview : CommonControl, IDataPreview
    {
        #region 力导界面自动缩放
        /// <summary>
       /// 获取线条数组中该段数据的最大最小值
       /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public double GetLineMaxMin(out double dbMax, out double dbMin)
        {
            int i;
            double dbAveValue, dbDifference, dbTotalDifferenceValue;
            double diff = 0.1;
            double CheckData = Math.Pow(2, -7);
            // A range of -1000 to 1000 with a margin of 200 is what callers get when there are two
            // points or fewer, because the scan below is then skipped.
            dbMax = 1000;
            dbMin = -1000;
            diff = Math.Abs(dbMax - dbMin) * 0.1;
            if (m_LineData.Length<=2)
            {
                return diff;
            }
            // Seeding with the first point lets the scan find the real extremes whether the values
            // are all positive or all negative.
            dbMax = m_LineData[0].Y;
            dbMin = m_LineData[0].Y;

            for (i = 0; i < m_LineData.Length; i++)
            {
                if (m_LineData[i].Y > dbMax)
                    dbMax = m_LineData[i].Y;
                if (m_LineData[i].Y < dbMin)
                    dbMin = m_LineData[i].Y;
            }
            // The margin is 10% of the data range. For example, Y from 10 to 20 gives diff 1 and,
            // unless the signal-type rule below applies, a final range of 9 to 21.
            diff = Math.Abs(dbMax - dbMin) * 0.1;

            // A flat line would get zero margin, so the margin becomes 10% of the value itself, or
            // 0.1 when the value is near zero. A constant 5 becomes 4.5 to 5.5.
            if (Math.Abs(dbMax - dbMin) < 0.0000000001)
            {
                if (Math.Abs(dbMax) < 0.0000000001)
                {
                    diff = 0.1;
                }
                else
                {
                    diff = Math.Abs(dbMax) * 0.1;
                }
            }

            dbAveValue = (dbMax + dbMin) / 2;
            dbDifference = (dbMax - dbMin) / 2;
            // For signal type 1 the shown half-height is at least 1/128 of the signal's max
            // coordinate, centred on the mid value. With max coordinate 1280 that minimum is 10,
            // so data from 10 to 20 (half range 5) is shown as 5 to 25 without the 10% margin, and
            // the margin is still returned.
            if (GetSignalTypeOf(m_signal) == 1)
            {
                dbTotalDifferenceValue = Math.Abs(m_signal.GetMaxCoordValue() * CheckData);
                if (CheckData > 0.0000000001 && dbTotalDifferenceValue > 0.0000000001 && Math.Abs(dbDifference) < dbTotalDifferenceValue)
                {
                    dbMax = dbAveValue + dbTotalDifferenceValue;
                    dbMin = dbAveValue - dbTotalDifferenceValue;
                    return diff;
                }
            }
            // In every other case both ends are padded by the margin.
            dbMax = dbMax + diff;
            dbMin = dbMin - diff;

            return diff;
        }

        /// <summary>
        /// 根据选取的数据 数组 来重新计算整个控件线条的坐标
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void CalLinePels()
        {
            int i;
            double dbMax, dbMin;
            float PelsPerValue;
            double dbTotalValue;
            float ftPelsValue;
            // With no data, no signal or fewer than two samples there is no time span to scale
            // over, so both point arrays are emptied and nothing else is recomputed.
            if (m_LineData == null || m_signal == null || m_TotalCount <= 1)
            {
                m_LineData = new PointF[0];
                m_LinePels = new PointF[0];
                return;
            }

            PMinValue = (double)m_signal.GetMinCoordValue();
            pMaxValue = m_signal.GetMaxCoordValue();
            // The coordinate limits read just above are overwritten by the fitted data range,
            // which becomes the vertical axis.
            GetLineMaxMin(out dbMax, out dbMin);
            pMaxValue = (float)dbMax;
            PMinValue = (float)dbMin;

            Rectangle rc = DataPanel.ClientRectangle;
            // The horizontal scale is pixels per second over the whole sample count. For example,
            // width 1000 with 1001 samples at 100 Hz spans 10 s, giving 100 px/s.
            float fltScaleX = (float)(rc.Width / ((m_TotalCount - 1) / (double)m_signal.GetSampleFreq()));
            dbTotalValue = pMaxValue - PMinValue;
            // A zero vertical span would divide by zero, so a span of 10000 is used instead.
            if (Math.Abs(dbTotalValue) < 1e-10)
            {
                dbTotalValue = 10000;
            }
            PelsPerValue = (float)(DataPanel.ClientRectangle.Height / dbTotalValue);
            // The no-data rectangles are rebuilt on every recalculation so they follow the current
            // panel size.
            CalNoDataRectangle();
            m_LinePels = new PointF[m_LineData.Length];
            for (i = 0; i < m_LineData.Length; i ++)
            {
                // X is measured from m_fltXStartValue. Y is the pixel distance above PMinValue, so
                // the fitted minimum maps to 0 and the maximum to the panel height.
                m_LinePels[i].X = (float)((m_LineData[i].X - m_fltXStartValue) * fltScaleX);
                ftPelsValue = (float)((m_LineData[i].Y - PMinValue) * PelsPerValue);
                // A NaN result is stored as 0 rather than left in the point array.
                if (float.IsNaN(ftPelsValue))
                {
                    ftPelsValue = 0;
                }
                m_LinePels[i].Y = ftPelsValue;
            }
        }

        /// <summary>
        /// 根据选取的信号的开始时间，结束时间，计算得到该段信号中的无数据坐标范围
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CalNoDataRectangle()
        {
            int x_left, x_right;
            // Clearing first keeps repeated calls from piling up rectangles, and the list stays
            // empty when there is no signal.
            m_lstNoDataPels.Clear();
            if (m_signal == null)
            {
                return;
            }
            for (int i = 0; i < m_lstNoDataInfo.Count; i++)
            {
                // Segment positions are sample indexes, and dividing by the sample rate gives
                // seconds. Segments that start before m_fltXStartValue are skipped.
                double dbCtrlBeginTime = (double)m_lstNoDataInfo[i].nTotalDataPos / m_signal.GetSampleFreq();
                if (dbCtrlBeginTime < m_fltXStartValue)
                {
                    continue;
                }
                double dbCtrlEndTime = (double)(m_lstNoDataInfo[i].nTotalDataPos + m_lstNoDataInfo[i].nPerDataCount) / m_signal.GetSampleFreq();
                x_left = GetPelsPosFromValue(dbCtrlBeginTime);
                x_right = GetPelsPosFromValue(dbCtrlEndTime);
                // Each rectangle covers the full panel height between the pixel positions of the
                // segment's start and end.
                Rectangle rc = new Rectangle(x_left, 0, x_right - x_left, DataPanel.ClientRectangle.Height);
                m_lstNoDataPels.Add(rc);
            }
        }

        /// <summary>
        /// 根据整个控件的大小，以及开始时间结束时间，可以反算出某个信号某个时间点对应在控件上的坐标位置,暂时不包括x起始坐标的计算
        /// </summary>
        /// <param name="dbValue"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int GetPelsPosFromValue(double dbValue)
        {
            // A near-zero total duration returns 0 so it is never used as a divisor.
            double dbTotalPeriod = GetSignalTotalTime();
            if (dbTotalPeriod < 0.0000000001)
            {
                return 0;
            }
            int nTotalPels = DataPanel.Size.Width;
            if (nTotalPels <= 0)
            {
                nTotalPels = 1;
            }

            // The mapping is linear from the signal start time across the panel width, truncated
            // to an int. For example, start 2 s, duration 10 s, width 500 and value 4 s give 100.
            int nValuePels = (int)((dbValue - m_SignalStartTime) / dbTotalPeriod * nTotalPels);
            return nValuePels;
        }

        /// <summary>
        /// 控件大小变化时，重新计算线条点的坐标值并刷新界面
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EventOnDataPanelResize(object sender, EventArgs e)
        {
            // Pixel positions depend on the panel size, so they are recomputed before the repaint
            // is requested.
            CalLinePels();
            DataPanel.Invalidate();
        }


        /// <summary>
        /// 填充线条点数组
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FillContinueLines()
        {
            long nTotalDataAllChannel;
            // In the static state the count comes from the serial buffer instead of the total data
            // count.
            nTotalDataAllChannel = GetSignalTotalDataCount(m_signal);
            if (m_PreViewState == PreViewState.Static)
            {
                nTotalDataAllChannel = GetSignalSerialBufferCount(m_signal);
            }

            // With no samples the control is flagged empty and repainted without loading anything.
            if (nTotalDataAllChannel <= 0)
            {
                m_isNull = true;
                DataPanel.Invalidate();
                return;
            }

            long nBegin = 0;

            // Both segment lists cover the whole sample range, and m_lstNoDataInfo is later read
            // by CalNoDataRectangle.
            m_signal.GetAllDataInfo(out m_lstSaveDataInfo);
            m_signal.GetNoDataInfo(0, nTotalDataAllChannel,  out m_lstNoDataInfo);
            m_nStartNoDataCount = 0;
            m_starttime = DateTime.FromBinary(GetSignalStartSampleTime(m_signal, 0));
            // A no-data segment at index 0 is skipped: its length becomes the first loaded sample
            // index, and the start time moves forward by its duration.
            if (m_lstNoDataInfo.Count != 0 && m_lstNoDataInfo[0].nTotalDataPos == 0)
            {
                nBegin = m_lstNoDataInfo[0].nPerDataCount;
                m_nStartNoDataCount = nBegin;
                double total = m_lstNoDataInfo[0].nPerDataCount / (double)m_signal.GetSampleFreq();
                m_SignalStartTime = total;
                m_starttime = m_starttime.AddSeconds(total);
            }
            else
            {
                m_SignalStartTime = 0;
            }

            // The end time counts the leading gap while the period excludes it. With 1000 samples,
            // a 200-sample leading gap and 100 Hz, the start is 2 s, the end 9.99 s and the period
            // 8 s.
            m_SignalEndTime = (nTotalDataAllChannel - 1) / (double)m_signal.GetSampleFreq();
            double dbChannelTotalPeriod = (double)(nTotalDataAllChannel - nBegin) / m_signal.GetSampleFreq();
            m_endtime = m_starttime.AddSeconds(dbChannelTotalPeriod);
            // The count is reduced only after the times above have used the full count; in the
            // example it becomes 800.
            if (m_lstNoDataInfo.Count != 0 && m_lstNoDataInfo[0].nTotalDataPos == 0)
            {
                nTotalDataAllChannel -= m_lstNoDataInfo[0].nPerDataCount;
            }

            m_bSignalDataMax = false;
            // Serial-stat signals, counts above 3,000,000 or the static state only record the
            // count in m_TotalCount and set m_bSignalDataMax, and no samples are loaded here.
            if (IsSignalStatSerial(m_signal) || nTotalDataAllChannel > 3000000 || m_PreViewState == PreViewState.Static)
            {
                m_bSignalDataMax = true;
                m_TotalCount = nTotalDataAllChannel;
                DataPanel.Invalidate();
                return;
            }

            // Samples are loaded from nBegin, and the vertical limits are reset to the signal's
            // coordinate range.
            GetShowData(0, nBegin, (int)nTotalDataAllChannel);
            PMinValue = (double)m_signal.GetMinCoordValue();
            pMaxValue = m_signal.GetMaxCoordValue();
            DataPanel.Invalidate();
        }
        

        #endregion
        #region 重写方法        

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override bool ProcessDialogKey(Keys keyData)
        {
            double t = 0.0;
            // The arrow keys shift the current window by half its width while keeping that width.
            double deltaTime = __useendtime - __usebegintime;
            // While m_Backtimer runs, keys are reported as unhandled and the base handler is not
            // reached.
            if (m_Backtimer.Enabled)
            {
                return false;
            }

            if (ContainsFocus)
            {
                if (keyData == Keys.Left)
                {
                    m_bZoom = false;
                    // Left moves a 10–14 s window to 8–12 s, with the start clamped at 0.
                    t = __usebegintime - deltaTime / 2;
                    if (t < 0)
                    {
                        t = 0.0;
                    }
                    SetTimeAreaEx(m_nIntantIndex, t, t + deltaTime, m_userYellowLine, false);
                }
                else if (keyData == Keys.Right)
                {
                    m_bZoom = false;
                    // Right moves a 10–14 s window to 12–16 s, but with a signal end of 15 s it
                    // becomes 11–15 s.
                    double end = __useendtime + deltaTime / 2;
                    if (end > m_SignalEndTime)
                    {
                        end = m_SignalEndTime;
                    }
                    SetTimeAreaEx(m_nIntantIndex, end - deltaTime, end, m_userYellowLine, false);
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        #endregion

        #region 事件方法
        

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void DataPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // Mouse presses are ignored while m_Backtimer runs.
            if (m_Backtimer.Enabled)
            {
                return;
            }
            int x = e.X;
            MouseDownX = x;
            isSelected = true;
            DataPanel.Invalidate();
            // The window's start, end and width are saved as they were at the press, for use while
            // dragging.
            m_temend = __useendtime;
              m_MouseDownLeftMoveStartTime = __usebegintime;
            m_MouseDownUseSelectTime = __useendtime - __usebegintime;
            OnMouseDown(e);
            m_IsDesigner = true;
            // When zoomed, the hit test uses the zoom bounds, then zoom is switched off and the
            // control is redrawn.
            if (m_bZoom)
            {
                CheckSelectStatus(e.X, m_ZoomLeft, m_ZoomRight, false);
                m_bZoom = false;
                RedrawControl(this, true);
            }
            else
            {
                // Passing false makes CheckSelectStatus set a drag flag instead of changing the
                // cursor.
                CheckSelectStatus(e.X, m_left, m_right, false);
            }
            // The press time is recorded and m_timer is started at a 100 ms interval.
            m_lastmovedt = DateTime.Now;
            m_timer.Interval = 100;
            m_timer.Enabled = true;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DataPanel_MouseLeave(object sender, EventArgs e)
        {

            // Leaving the panel ends any data section change in progress.
            EndChangeDataSection();
            return;
        }

        #endregion

        #region  检查鼠标所在的位置的状态
        /// <summary>
        /// 根据鼠标位置判断是调整左右边界、黄线还是整体移动，并设置光标或移动状态
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CheckSelectStatus(int nCursorPos,int left,int right,bool bSetCursor)
        {
            // With bSetCursor true only the cursor changes. With false only one of m_rightmove,
            // m_leftmove, m_isline or m_ismove is set, and none of them is cleared here.
            if (bSetCursor == true)
            {
                this.Cursor = Cursors.Default;
            }
            // Hits are tested in priority order with a tolerance under 5 px: just outside the
            // right edge, then just outside the left edge, then the yellow line, then either side
            // of the right edge, then the left edge. With left 100, right 200 and the yellow line
            // at 150, positions 203 and 200 pick the right edge, 97 the left edge and 152 the
            // yellow line.
            int nYellowLinePos = GetPelsPosFromValue(m_userYellowLine);
            bool bFound = false;

            //在右边界外侧附近
            if (nCursorPos > right && Math.Abs(nCursorPos - right) < 5)
            {
                bFound = true;
                if (bSetCursor == true)
                {
                    this.Cursor = Cursors.SizeWE;
                }
                else
                {
                    m_rightmove = true;
                }
            }

            //在左边界外侧附近
            if (!bFound && nCursorPos < left && Math.Abs(left - nCursorPos) < 5)
            {
                bFound = true;
                if (bSetCursor == true)
                {
                    this.Cursor = Cursors.SizeWE;
                }
                else
                {
                    m_leftmove = true;
                }
            }

            //在黄线附近
            if (!bFound && Math.Abs(nCursorPos - nYellowLinePos) < 5)
            {
                bFound = true;
                if (bSetCursor == true)
                {
                    this.Cursor = Cursors.SizeWE;
                }
                else
                {
                    m_isline = true;
                }
            }

            // Once an outer-edge or yellow-line hit is found the inner edge tests are skipped, so
            // a yellow line within 4 px of an edge wins when the cursor is inside the window.
            if (bFound)
            {
                return;
            }

            //在右边界附近
            if (Math.Abs(nCursorPos - right) < 5)
            {
                if (bSetCursor == true)
                {
                    this.Cursor = Cursors.SizeWE;
                }
                else
                {
                    m_rightmove = true;
                }
                return;
            }

            //在左边界附近
            if (Math.Abs(left - nCursorPos) < 5)
            {
                if (bSetCursor == true)
                {
                    this.Cursor = Cursors.SizeWE;
                }
                else
                {
                    m_leftmove = true;
                }
                return;
            }

            // Inside the window, or at least intervalLength outside it, the whole window moves. A
            // cursor outside by 5 px or more but less than intervalLength matches nothing.
            if ((nCursorPos > left && nCursorPos < right) || nCursorPos - right >= intervalLength || left - nCursorPos >= intervalLength)
            {
                if (bSetCursor == true)
                {
                    this.Cursor = Cursors.Hand;
                }
                else
                {
                    m_ismove = true;
                }
            }
        }
        #endregion
    }
}
