/*
 * Chart used to pick one time-record signal and mark a range of it for deletion. Selecting a
 * signal toggles its line on the chart, and the signal's info is kept only when the line was newly
 * added. The cursor is then switched to a double cursor so a range can be framed. GetStartEndTime
 * turns the two cursor positions into absolute times from the screen start time and the per-second
 * rate the chart reports. ReGetData then shortens the preview's time span by the deleted length
 * and asks the chart to reload. SetParam must be called before ChangeSelectLine or any lookup of a
 * selected signal.
 */
using System;
using System.Windows.Forms;
using Display;
using PreviewControl;
using ViewControl;
using Algorithm;

namespace MilaRix
{
    public class DelDataChart : CommonChart
    {
        /// <summary>
        /// Resolves signals by run serial, type and serial number; null until SetParam is called.
        /// </summary>
        private Algorithm.IFindSignal m_IFindSignal ;
        /// <summary>
        /// Info of the selected line; null when nothing is selected or the last toggle removed the
        /// line. GetSignal, GetRunSerial and ReGetData all key off it.
        /// </summary>
        private Algorithm.SignalInfo m_SignalInfo;

        // 构造函数
        public DelDataChart()
        {
            InitChat();
        }

        private void InitChat()
        { 
            Display.DisplayFacade mochat = new Display.DisplayFacade();
            Display.Chat chat = mochat.CreateCommonChat(this.Handle, this.ClientRectangle);

            chat.m_Parent = this;
            chat.ChatMaxMinChanged += SetPreViewMaxMin;
            chat.AnchorPointChanged += SetPreViewAnchorPoint;
            //设置选择框多图线删除模式
            ViewControl.ExtFun.SendCmd(chat, (int)Display.PanelCmd.PANELCMD_SET_SELECT_RANGE_DEL_LINE, false, null);
            m_Chat = chat;

            ViewControlParam chartParam = new ViewControlParam();
            chartParam.SupportSignalType= new int[]{SIGNAL_TYPE.SIGNAL_TYPE_TIME}; // 只支持记录

            SetChartParam(chartParam);
        }

        public void  SetParam(IFindSignal iFindSignal)
        {
            m_IFindSignal = iFindSignal;
        }

        public Signal GetSignal()
        {
            // With no selection the finder is not consulted at all.
            if (m_SignalInfo == null)
            {
                return null;
            }
            return m_IFindSignal.FindSignal(m_SignalInfo.RunSerialNumber, m_SignalInfo.SignalType, m_SignalInfo.SerialNumber );
        }

        public SignalInfo GetSelectSignalInfo()
        {
            return m_SignalInfo;
        }

        public override void ChangeSelectLine(Algorithm.SignalInfo signainfo)
        {
            Signal signal = m_IFindSignal.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);
            // 判断是否存在
            if (IsExistLine(signal))
            {
                m_SignalInfo = null;
            }
            else
            {
                m_SignalInfo = signainfo;
            }
            AddOrDelLine(signal, new CursorInfo(), true, string.Empty);
           

            // 都要设置选择框
            ViewControl.ExtFun.SendCmd(m_Chat, Display.OPERATE_ID.OPERATE_CURSORTYPE_CHANGE, Display.CURSOR_TYPE.CURSOR_TYPE_DOUBLE, null);

            // Fired after m_SignalInfo is updated, so anything it triggers that calls GetSignal
            // sees the new selection.
            FireSelectSignalChanged();

        }


        /// <summary>
        /// After a range has been deleted, shrinks the preview's time area by the range length and
        /// reloads the chart's original data; does nothing when no line is selected.
        /// </summary>
        public void   ReGetData( double startTime,double endTime)
        {
            if (m_SignalInfo == null)
            {
                return;
            }

            if (m_DataPreView != null)
            {
                PreviewControl.DataPreview  dataPreview = m_DataPreView as DataPreview;

                PreviewInfo tempPreview = dataPreview.GetTimeArea();
                // Example: deleting 12 s to 12.5 s cuts EndTime from 60 s to 59.5 s; a yellow line
                // at 59.8 s is then clamped to 59.5 s so it stays inside the area.
                tempPreview.EndTime -= (endTime - startTime);
                if(tempPreview.YellowLinePos>tempPreview.EndTime)
                {
                    tempPreview.YellowLinePos = tempPreview.EndTime;
                }

                dataPreview.SetTimeArea(tempPreview);
                // Reapplies the current selection to the preview once its time area has changed.
                dataPreview.ChangeSelectLine(m_SignalInfo);
            }

             
            ViewControl.ExtFun.SendCmd(m_Chat, Display.OPERATE_ID.OPERATE_GET_ORIGIN_DATA, true, null);
                        
                       
        }


        
        /// <summary>
        /// Returns an empty string when nothing is selected, which DeleteData treats as nothing to
        /// delete.
        /// </summary>
        public string  GetRunSerial()
        {
            string ret = "";
            if (m_SignalInfo != null)
            {
                ret = m_SignalInfo.RunSerialNumber;
            }
            return ret;
        }

        /// <summary>
        /// Converts the two selection-cursor data positions into absolute times. Returns false
        /// only when the chart position query fails; the times are then 0.
        /// </summary>
        public bool  GetStartEndTime(out double startTime,out double endTime)
        {
            startTime = 0;
            endTime = 0;
            
            Display.QueryCommand gets = new Display.QueryCommand(Display.QUERY_ID.OPERATE_QUERY_POSITION);

            if(!m_Chat.Query(gets))
            {return false;}

            Display.Position position = (Display.Position)gets.m_wParam;
            double currenttime = position.ScreenStartTime;
            PreviewControl.CursorInfo cursor = GetCursorData();

            int begin0 = (int)cursor.nLeft1;
            int begin1 = (int)cursor.nRight1;

            // The two cursors may be in either order, so the smaller position is the start and
            // their distance is the length.
            int begin = (begin0 < begin1) ? begin0 : begin1;
            int posInterVal = Math.Abs(begin0 - begin1);
            // After this query m_QueyCmd.m_wParam is read as the number of data points per second.
            ViewControl.ExtFun.QueryCmd(m_Chat, m_QueyCmd, Display.QUERY_ID.OPERATE_QUERY_FREQ, null, null);
            float presec = (float)m_QueyCmd.m_wParam;

            // Example: screen start 10 s, cursor at point 200, 100 points per second: start 12 s; a 50 point
            // gap gives end 12.5 s.
            startTime = currenttime+ begin/presec;
            endTime = startTime + posInterVal/presec;

            return true;
        }
        /// <summary>
        /// Reads the chart's two cursor positions. The position query must succeed before the same
        /// command object is reused with the cursor-value operate ID. If either query fails, only
        /// cursortype is set, to 0.
        /// </summary>
        private PreviewControl.CursorInfo GetCursorData()
        {
            PreviewControl.CursorInfo cursorinfo = new CursorInfo();
            cursorinfo.cursortype = 0;//未知

            QueryCommand gets = new QueryCommand(QUERY_ID.OPERATE_QUERY_POSITION);
            if (!m_Chat.Query(gets))
                return cursorinfo;
            gets.m_OperateID = QUERY_ID.OPERATE_GET_CURSORVALUE;
            if (!m_Chat.Query(gets))
                return cursorinfo;

            CURSOR cursor = (CURSOR)gets.m_wParam;//光标的信息
            cursorinfo.cursortype = (int)cursor.GetCursorType();
            cursorinfo.nLeft1 = cursor.GetCursorPos(0);//光标1
            cursorinfo.nRight1 = cursor.GetCursorPos(1);//光标2

            return cursorinfo;
        }
    }
}
