/*
 * Hosts two WinForms parts inside a WPF user control: a DataPreview time strip from
 * _PreviewControl in the top panel, and a CommonChart bound to a Chat display in the split
 * container. The DataPreview's _dataupdate delegate sends each PreviewInfo through SetArea to the
 * chart. The Chat's ChatMaxMinChanged delegate feeds range changes to the chart's
 * SetPreViewMaxMin. Only the constructor's setup exists at first; InitDataPreview must run before
 * any member that uses commonPreview or dpChat. Dispose detaches both delegates and then releases
 * the parts in a fixed order.
 */
using Algorithm;
using Display;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using ViewControl;

namespace PreviewControl
{
    /// <summary>
    /// Interaction logic for DHDataPreview.xaml
    /// </summary>
    public partial class DHDataPreview : System.Windows.Controls.UserControl, IDisposable
    {
        /// <summary>
        /// Builds the controller and takes its DataPreview, but creates no chart; commonPreview and
        /// dpChat stay null until InitDataPreview is called.
        /// </summary>
        public DHDataPreview()
        {
            InitializeComponent();
            previewControl = new _PreviewControl();
            dataPreview = previewControl.GetDataPreview();
            // From here on, every time-area update raised by the DataPreview reaches SetArea,
            // which calls into commonPreview.
            dataPreview._dataupdate += new DataPreview.DataUpdate(SetArea);
            // Fill docking makes the DataPreview take up the whole top panel.
            dataPreview.Dock = DockStyle.Fill;
            m_toppanel.Controls.Add(dataPreview);
        }

        /// <summary>
        /// 预览图形控件
        /// </summary>
        private CommonChart commonPreview = null;

        /// <summary>
        /// 预览控制类
        /// </summary>
        private _PreviewControl previewControl;

        /// <summary>
        /// 基本视图控件集合
        /// </summary>
        private List<IOrientation> baseControls = new List<IOrientation>();

        /// <summary>
        /// 视图参数类
        /// </summary>
        private DataPreview dataPreview;

        /// <summary>
        /// 时间窗口
        /// </summary>
        private Chat dpChat;


        /// <summary>
        /// 预览时间轴状态
        /// </summary>
        public bool TimeAreaEnable
        {
            get
            {
                // Only Visible counts as enabled, so a host set to Hidden elsewhere reads as
                // false.
                return topwfhost.Visibility == System.Windows.Visibility.Visible;
            }
            set
            {
                // Collapsed rather than Hidden, so a disabled time strip also gives up its layout
                // space.
                topwfhost.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 获取预览控制类
        /// </summary>
        /// <returns></returns>
        public DataPreview GetDataPreview()
        {
            // Returns the instance built in the constructor, or null once Dispose has run.
            return dataPreview;
        }

        #region IDisposable 成员

        /// <summary>
        /// 类销毁方法
        /// </summary>
        public void Dispose()
        {
            // Each block below nulls its field after releasing it, so a second Dispose call skips
            // what the first one already handled.
            if (dataPreview != null)
            {
                DataPreview temp = dataPreview;
                // Delegates compare equal by target and method, so a fresh SetArea delegate
                // matches and removes the one added in the constructor. The result is written back
                // into the field.
                temp._dataupdate = (DataPreview.DataUpdate)DataPreview.DataUpdate.Remove(temp._dataupdate,
                    new DataPreview.DataUpdate(SetArea));
                // The control is taken out of the panel first, so the panel does not keep a
                // disposed child.
                m_toppanel.Controls.Remove(dataPreview);
                if (!dataPreview.IsDisposed)
                {
                    dataPreview.Dispose();
                }
                dataPreview = null;
            }
            // This block must run before the commonPreview block, because it builds the delegate
            // to remove from commonPreview.SetPreViewMaxMin and that block sets commonPreview to
            // null.
            if (dpChat != null)
            {
                Chat temp = dpChat;
                // Removes the handler that InitDataPreview combined into ChatMaxMinChanged,
                // matched by target and method.
                temp.ChatMaxMinChanged = (Func<object, ChatMaxMinEventArgs, bool>)Func<object, ChatMaxMinEventArgs, bool>.Remove(temp.ChatMaxMinChanged,
                    new Func<object, ChatMaxMinEventArgs, bool>(commonPreview.SetPreViewMaxMin));
                dpChat = null;
            }

            if (commonPreview != null)
            {
                // The chat is closed and the click handler detached before the chart leaves the
                // container and is disposed.
                commonPreview.CloseChat();
                commonPreview.Click -= new EventHandler(commonPreview_Click);
                splitContainerLayout.Controls.Remove(commonPreview);
                if (!commonPreview.IsDisposed)
                {
                    commonPreview.Dispose();
                }
                commonPreview = null;
            }
            // The controller is disposed only after its DataPreview has been taken out of the
            // panel and disposed above.
            if (previewControl != null)
            {
                previewControl.Dispose();
                previewControl = null;
            }
            if (m_toppanel != null)
            {
                // The field is set to null only inside this check, so an already disposed panel
                // keeps its reference.
                if (!m_toppanel.IsDisposed)
                {
                    m_toppanel.Dispose();
                    m_toppanel = null;
                }
            }
            if (splitContainerLayout != null)
            {
                if (!splitContainerLayout.IsDisposed)
                {
                    splitContainerLayout.Dispose();
                    splitContainerLayout = null;
                }
            }
            // The WPF hosts are disposed last, after the WinForms controls they contained.
            if (topwfhost != null)
            {
                topwfhost.Dispose();
                topwfhost = null;
            }
            if (wfhost != null)
            {
                wfhost.Dispose();
                wfhost = null;
            }
        }
        #endregion

        /// <summary>
        /// 初始化预览控件
        /// </summary>
        public void InitDataPreview(CommonChart previewchart = null)
        {
            // If no chart is passed in, a new CommonChart is created, so every caller ends up with
            // a chart bound to this control.
            if (previewchart == null)
            {
                previewchart = new CommonChart();
            }
            commonPreview = previewchart;
            DisplayFacade displayFacade = new DisplayFacade();

            // Reading Handle makes WinForms create the window handle if it does not exist yet. The
            // chat is drawn on that handle and sized to the chart's current client area.
            Chat chat = displayFacade.CreateCommonChat(commonPreview.Handle, commonPreview.ClientRectangle);
            commonPreview.SetChat(chat);
            baseControls.Add(commonPreview);
            // Sharing the DataPreview lets the chart and the time strip work on the same signal
            // and time window.
            commonPreview.SetDataPreview(dataPreview);
            // dpChat is read back from the chart instead of taken from the local variable, so it
            // holds whatever chat the chart stores.
            dpChat = commonPreview.GetChat();
            // Combine appends the chart's handler to any handlers already present. Each call of
            // this method adds one more, and Dispose removes one.
            dpChat.ChatMaxMinChanged = (Func<object, ChatMaxMinEventArgs, bool>)Func<object, ChatMaxMinEventArgs, bool>.Combine(dpChat.ChatMaxMinChanged, new Func<object, ChatMaxMinEventArgs, bool>(commonPreview.SetPreViewMaxMin));

            commonPreview.Dock = DockStyle.Fill;
            commonPreview.Click += new EventHandler(commonPreview_Click);
            // Added after docking, so the chart fills the container as soon as it appears.
            splitContainerLayout.Controls.Add(commonPreview);
            // Sends operation id 178 with a false argument to the chat once the chart is set up.
            ExtFun.SendCmd(dpChat, 178, false, null);
        }

        void commonPreview_Click(object sender, EventArgs e)
        {
            // A click on the chart clears the DataPreview's selection. The null check keeps clicks
            // that arrive after Dispose harmless.
            if (dataPreview != null)
                dataPreview.SetIsSelected(false);
        }

        /// <summary>
        /// 获取预览图控件
        /// </summary>
        /// <returns></returns>
        public Chat GetChat()
        {
            // Null before InitDataPreview and after Dispose.
            return dpChat;
        }

        /// <summary>
        /// 初始化预览菜单项
        /// </summary>
        /// <param name="pop"></param>
        public void SetContextMenu(ContextMenuStrip pop)
        {
            commonPreview.SetContextMenu(pop);
        }

        /// <summary>
        /// 设置预览控制范围
        /// </summary>
        /// <param name="info"></param>
        private void SetArea(PreviewInfo info)
        {
            // Called through _dataupdate, so the chart follows every time window the DataPreview
            // reports.
            commonPreview.SetTimeArea(info);
        }

        /// <summary>
        /// 设置时间轴高度
        /// </summary>
        /// <param name="height"></param>
        public void SetTopViewHeight(System.Windows.GridLength height)
        {
            // Only GridLength.Value is used; its unit is ignored. For example, a star length of 2
            // sets a height of 2 device-independent units, not a proportional share.
            topwfhost.Height = height.Value;
        }

        /// <summary>
        /// 获取预览图信号采样频率
        /// </summary>
        /// <returns></returns>
        public float GetSampleFreq()
        {
            return dataPreview.m_SampleFreq;
        }

        /// <summary>
        /// 获取预览图信号显示总时间
        /// </summary>
        /// <returns></returns>
        public double GetSignalTotalTime()
        {
            return dataPreview.GetSignalTotalTime();
        }

        /// <summary>
        /// 获取预览图信号起始时间
        /// </summary>
        /// <returns></returns>
        public double GetSignalStartTime()
        {
            return dataPreview.GetSignalStartTime();
        }

        /// <summary>
        /// 获取预览图信号结束时间
        /// </summary>
        /// <returns></returns>
        public double GetSignalEndTime()
        {
            return dataPreview.GetSignalEndTime();
        }
        /// <summary>
        /// 获得预览图一些信息
        /// </summary>
        /// <param name="nInstantIndex">瞬时ID</param>
        /// <param name="userstart">用户选中区域显示起始时间</param>
        /// <param name="userend">用户选中区域显示结束时间</param>
        /// <param name="dbyellowpos">用户当前查看位置</param>
        public void GetUseSelectPreviewInfo(out int nInstantIndex, out double userstart, out double userend, out double dbyellowpos)
        {
            // Gathers the DataPreview's instant index, user-selected start and end times, and
            // yellow line position in one call.
            nInstantIndex = dataPreview.GetIntantIndex();
            userstart = dataPreview.UserStartTime;
            userend = dataPreview.UserEndTime;
            dbyellowpos = dataPreview.GetYellowLinePos();
        }
        /// <summary>
        /// 获取上下游的游标数据，数据点+时间  双游标的时候
        /// </summary>
        /// <param name="nInstantIndex">是上游的瞬时索引</param>
        /// <param name="tmScreenStart">区间的开始时间</param>
        /// <param name="tmNowDataTime">当前光标所在位置的时间（创瞬时）</param>
        /// <param name="nScreenStartPos"></param>
        /// <param name="lpos1">区间的结束点</param>
        /// <param name="rpos1">区间的开始点</param>
        /// <param name="lpos2">光标所在位置（创暂态）</param>
        /// <param name="rpos2">无效的</param>
        /// <returns></returns>
        public bool GetFourCursorData(out int nInstantIndex, out double tmScreenStart, out double tmNowDataTime,out long nScreenStartPos, out long lpos1, out long rpos1, out long lpos2, out long rpos2)
        {
            CURSOR_TYPE cursorType;
            // Reads the full cursor state through the general overload, including the cursor type.
            bool rt = GetCursorData(out nInstantIndex, out tmScreenStart, out tmNowDataTime,out nScreenStartPos, out lpos1, out rpos1, out lpos2, out rpos2, out cursorType);
            // Any cursor type other than CURSOR_TYPE_FOUR discards the result: every output is
            // zeroed and false is returned, even if the query succeeded. With a four-cursor
            // display, the queried values and the query's own result pass through unchanged.
            if (cursorType != CURSOR_TYPE.CURSOR_TYPE_FOUR)
            {
                tmScreenStart = 0;
                tmNowDataTime = 0;
                nScreenStartPos = 0;
                nInstantIndex = 0;
                lpos1 = 0;
                lpos2 = 0;
                rpos1 = 0;
                rpos2 = 0;
                rt = false;
            }
            return rt;
        }
        /// <summary>
        /// 获取游标数据
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool GetCursorData(out CursorInfo info)
        {
            info = new CursorInfo();
            // cursortype starts at 0, so a failed query returns false with the type still 0.
            info.cursortype = 0;
            // One QueryCommand is reused for both queries. Operation 34 runs first and then
            // operation 19, and if either query fails the method returns false.
            QueryCommand m_query = new QueryCommand(34);
            if (!dpChat.Query(m_query))
                return false;

            m_query.m_OperateID = 19;
            if (!dpChat.Query(m_query))
                return false;
            // After the second query, m_wParam holds the CURSOR whose positions are read below.
            CURSOR cursor = (CURSOR)m_query.m_wParam;
            info.cursortype = (int)cursor.GetCursorType();
            // How many positions are copied depends on the cursor type. Type 2 copies indexes 0
            // and 1, CURSOR_TYPE_FOUR copies 0 to 3, and type 9 copies 0 to 2. Any type not listed
            // leaves all positions at their defaults but still returns true.
            switch (cursor.GetCursorType())
            {
                case (CURSOR_TYPE)2:
                    {
                        info.nLeft1 = cursor.GetCursorPos(0);
                        info.nRight1 = cursor.GetCursorPos(1);
                        info.nSelectLeft1 = cursor.GetSelectPos(0);
                        info.nSelectRight1 = cursor.GetSelectPos(1);
                    }
                    break;
                case CURSOR_TYPE.CURSOR_TYPE_FOUR:
                    {
                        // Indexes are assigned in left, left, right, right order. For example,
                        // cursor position 2 goes to nRight1, not nLeft2.
                        info.nLeft1 = cursor.GetCursorPos(0);
                        info.nLeft2 = cursor.GetCursorPos(1);
                        info.nRight1 = cursor.GetCursorPos(2);
                        info.nRight2 = cursor.GetCursorPos(3);
                        info.nSelectLeft1 = cursor.GetSelectPos(0);
                        info.nSelectLeft2 = cursor.GetSelectPos(1);
                        info.nSelectRight1 = cursor.GetSelectPos(2);
                        info.nSelectRight2 = cursor.GetSelectPos(3);
                    }
                    break;
                case (CURSOR_TYPE)9:
                    {
                        info.nLeft1 = cursor.GetCursorPos(0);
                        info.nLeft2 = cursor.GetCursorPos(1);
                        info.nRight1 = cursor.GetCursorPos(2);
                        info.nSelectLeft1 = cursor.GetSelectPos(0);
                        info.nSelectLeft2 = cursor.GetSelectPos(1);
                        info.nSelectRight1 = cursor.GetSelectPos(2);
                    }
                    break;
                case (CURSOR_TYPE)1:
                case (CURSOR_TYPE)3:
                case (CURSOR_TYPE)5:
                case (CURSOR_TYPE)6:
                case (CURSOR_TYPE)7:
                case (CURSOR_TYPE)8:
                    {
                        // For these types, the cursor position at index 0, not a select position,
                        // is stored in nSelectLeft1.
                        info.nSelectLeft1 = cursor.GetCursorPos(0);
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// 获取游标数据
        /// </summary>
        /// <param name="nInstantIndex"></param>
        /// <param name="tmScreenStart"></param>
        /// <param name="tmNowDataTime"></param>
        /// <param name="nScreenStartPos"></param>
        /// <param name="lpos1"></param>
        /// <param name="rpos1"></param>
        /// <param name="lpos2"></param>
        /// <param name="rpos2"></param>
        /// <param name="cursorType"></param>
        /// <returns></returns>
        public bool GetCursorData(out int nInstantIndex, out double tmScreenStart, out double tmNowDataTime, out long nScreenStartPos, out long lpos1, out long rpos1, out long lpos2, out long rpos2, out CURSOR_TYPE cursorType)
        {
            // Passes dpChat to the static CommonChart helper, so the result comes from the preview
            // chat alone.
            return CommonChart.GetCursorData(dpChat, out nInstantIndex, out tmScreenStart, out tmNowDataTime, out nScreenStartPos, out lpos1, out rpos1, out lpos2, out rpos2, out cursorType);
        }

        /// <summary>
        /// 改变游标选区范围位置
        /// </summary>
        /// <param name="cursorinfo"></param>
        public void ChangeCursorSelectPos(CursorInfo cursorinfo)
        {
            commonPreview.ChangeCursorSelectPos(cursorinfo);
        }
        /// <summary>
        /// 设置预览图信号
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="nInstantIndex"></param>
        /// <param name="dbStart"></param>
        /// <param name="dbEnd"></param>
        /// <param name="pos"></param>
        public void SetPreviewSignal(Signal signal, int nInstantIndex, double dbStart, double dbEnd, double pos)
        {
            // The signal is always set. An end time of 0 then stops before the time window is
            // touched; for example, start 1.5 and end 0 change only the signal.
            dataPreview.SetSignal(signal, false);
            if (dbEnd == 0)
                return;
            PreviewInfo info = new PreviewInfo();
            info.InstantIndex = nInstantIndex;
            info.StartTime = dbStart;
            info.EndTime = dbEnd;
            info.YellowLinePos = pos;
            // The window is applied to the DataPreview, and the chart picks it up through
            // _dataupdate and SetArea.
            dataPreview.SetTimeArea(info);
        }

        /// <summary>
        /// 获取导航图显示的图形
        /// </summary>
        /// <returns></returns>
        public Signal GetNaviSignal()
        {
            return dataPreview.GetSignal();
        }

        /// <summary>
        /// 删除所有图形
        /// </summary>
        public void DelAllLine()
        {
            commonPreview.DelAllLine();
        }
        /// <summary>
        /// 显示或删除图形
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="bAdd"></param>
        /// true：图形曲线加入导航图，false：在导航图中删除该图形
        /// <param name="cursorinfo"></param>
        public void ShowSignal(Signal signal, CursorInfo cursorinfo, bool bAdd = false, bool bSetpreviewSignal = true, Signal previewSignal = null)
        {
            int nInstantIndex;
            double dbStart;
            double dbEnd;
            double dbyellowpos;
            // When requested, the preview strip shows previewSignal if one is given, and otherwise
            // the signal itself.
            if (bSetpreviewSignal)
            {
                if (previewSignal != null)
                    dataPreview.SetSignal(previewSignal, false);
                else
                    dataPreview.SetSignal(signal, false);
            }
            // With bAdd true, AddOrDelLine is called with false. With bAdd false, a signal the
            // chart already has ends the method early, skipping the time-area update; otherwise
            // AddOrDelLine is called with true.
            if (bAdd)
            {
                commonPreview.AddOrDelLine(signal, cursorinfo, false, "");
            }
            else
            {
                if (commonPreview.IsExistLine(signal))
                    return;
                commonPreview.AddOrDelLine(signal, cursorinfo, true, "");
            }

            // The DataPreview's current selection is read back and applied to the chart, so the
            // chart's window matches the time strip after the line change.
            GetUseSelectPreviewInfo(out nInstantIndex, out dbStart, out dbEnd, out dbyellowpos);
            PreviewInfo info = new PreviewInfo();
            info.InstantIndex = nInstantIndex;
            info.StartTime = dbStart;
            info.EndTime = dbEnd;
            info.YellowLinePos = dbyellowpos;
            commonPreview.SetTimeArea(info);
        }

        /// <summary>
        /// 显示多个图形
        /// </summary>
        /// <param name="lstsignal"></param>
        /// <param name="lstCursorinfo"></param>
        /// <returns></returns>
        public bool ShowMultiSignal(List<Signal> lstsignal, List<CursorInfo> lstCursorinfo, bool bSetpreviewSignal = true, Signal previewSignal = null)
        {
            // Each signal needs its own CursorInfo at the same index; if the counts differ,
            // nothing is changed and false is returned.
            if (lstsignal.Count != lstCursorinfo.Count)
                return false;
            if (bSetpreviewSignal)
            {
                // The preview strip shows previewSignal first, then the first listed signal, and
                // otherwise is cleared with null.
                if (previewSignal != null)
                    dataPreview.SetSignal(previewSignal, false);
                else if (lstsignal != null && lstsignal.Count > 0)
                    dataPreview.SetSignal(lstsignal[0], false);
                else
                    dataPreview.SetSignal(null, false);
            }
            // The result comes straight from ShowMultiLine. Unlike ShowSignal, this does not copy
            // the time area from the DataPreview.
            return commonPreview.ShowMultiLine(lstsignal, lstCursorinfo, null);
        }
        /// <summary>
        /// 设置视图指令
        /// </summary>
        /// <param name="oid"></param>
        /// <param name="wParam"></param>
        public void SetCommond(int oid, object wParam = null)
        {
            // Wraps the operation id and optional parameter into a Command for the chart's chat.
            Command command = new Command(oid);
            command.m_wParam = wParam;
            Chat display = commonPreview.GetChat();
            // If the chart has no chat, the command is dropped without any error.
            if (display != null)
                display.ReceiveOperateID(command);
        }

        /// <summary>
        /// 刷新预览窗口
        /// </summary>
        public void UpdatePreview()
        {
            // Refreshes through the controller with a false flag, which affects the DataPreview
            // built from it.
            previewControl.RefreshData(false);
        }
    }
}
