/*
 * Connects the chart framework to the GPS map panel. Commands arriving through ReceiveOperateID
 * add or remove controllers. The destination signals of GPS type 0 or 1 are subscribed for
 * deletion events, recorded in lstSignalInfo and m_lstSignal, and handed to MainPanel for drawing.
 * SetParam must supply the panel before colour changes or sample switches, since SetColor and
 * PrepareSample call it without a null check. Colour entries in m_lstGpsColorInfo are matched to a
 * controller by machine ID when its signals are added. Query exposes the recorded signal list, and
 * CloseChat disposes the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Common;
using Display;
using Algorithm;
using System.Xml;
using ObdeVio;

namespace ViewControl
{
    internal class GpsRouteChat : Chat
    {
        #region Variable
        /// <summary>
        /// Signal info for each accepted GPS signal; Query hands out this list itself, not a copy,
        /// so callers see later additions and removals.
        /// </summary>
        private List<SignalInfo> lstSignalInfo;
        /// <summary>
        /// While this list is empty, each add command first clears lstSignalInfo and resets the
        /// panel before adding the new controller.
        /// </summary>
        private List<string> m_lstRunSerialNum;

        private MainPanel m_MainPanel;
        /// <summary>
        /// Colour entries keyed by Index; AddControler compares Index with the controller's machine
        /// ID, and SetColor replaces entries with the same Index.
        /// </summary>
        private List<GpsColorInfo> m_lstGpsColorInfo;
        /// <summary>
        /// RemoveAllController keeps removing element 0 of this list until it is empty.
        /// </summary>
        private List<Signal> m_lstSignal;//存储外层信号，方便删除
        #endregion

        #region Interface
        /// <summary>
        /// 构造函数
        /// </summary>
        public GpsRouteChat()
        {
            lstSignalInfo = new List<SignalInfo>();
            m_lstRunSerialNum = new List<string>();
            m_lstGpsColorInfo = new List<GpsColorInfo>();
            m_lstSignal = new List<Signal>();
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        public void SetParam(MainPanel MainPanel)
        {
            m_MainPanel = MainPanel;
        }

        /// <summary>
        /// 设置颜色值
        /// </summary>
        public void SetColorInfo(List<GpsColorInfo> info)
        {
            m_lstGpsColorInfo = info;
        }

        /// <summary>
        /// 设置颜色
        /// </summary>
        /// <param name="gpsColorInfo"></param>
        public void SetColor(GpsColorInfo gpsColorInfo)
        {
            // Every entry whose Index matches is replaced, not only the first. The panel is then
            // told as well so that tracks already on the map take the new colour; m_MainPanel must
            // have been set.
            for (int i = 0; i < m_lstGpsColorInfo.Count; i++)
            {
                if (m_lstGpsColorInfo[i].Index == gpsColorInfo.Index)
                {
                    m_lstGpsColorInfo[i] = gpsColorInfo;
                }
            }
            m_MainPanel.SetColor(gpsColorInfo);
        }

        /// <summary>
        /// 获取界面操作类
        /// </summary>
        public MainPanel GetMainPanel()
        {
            return m_MainPanel;
        }
        /// <summary>
        /// 查询类方法
        /// </summary>
        public override bool Query(QueryCommand querycmd)
        {
            bool bRet = false;
            // Only ID_VIEW_QUERY_SIGNALINFOLIST is answered; any other ID returns false and leaves
            // m_wParam untouched.
            switch (querycmd.m_OperateID)
            {
                case (int)Command_ID.ID_VIEW_QUERY_SIGNALINFOLIST:
                    bRet = true;
                    querycmd.m_wParam = lstSignalInfo;
                    break;
            }
            return bRet;
        }

        /// <summary>
        /// 接收命令
        /// </summary>
        public override bool ReceiveOperateID(Command cmd)
        {
            bool bRet = false;
            switch (cmd.m_OperateID)
            {
                case (int)XMsgCmd.CMD_SELECT_DEL_ONE://增加控制器//增加卫星
                    // The signal must arrive in m_wParam and the run serial number as a string in
                    // m_lParam; with other payload types the command is reported as not handled
                    // and nothing changes.
                    if(cmd.m_wParam is Signal && cmd.m_lParam is string)
                    {
                        bRet = true;
                        Signal signal_ = cmd.m_wParam as Signal;
                        string runserial = cmd.m_lParam.ToString();
                        if (m_lstRunSerialNum.Count == 0)
                        {
                            lstSignalInfo.Clear();
                            ResetUI();
                        }
                        AddControler(signal_, runserial);
                    }
                    break;
                case (int)XMsgCmd.CMD_SELECT_DEL_ONE_AND_ALL://移除控制器//移除卫星
                    if (cmd.m_wParam is Signal)
                    {
                        bRet = true;                    
                        Signal signal_ = cmd.m_wParam as Signal;
                        RemoveControler(signal_);
                    }
                    break;
                case OPERATE_ID.OPERATE_DEL_ALLLINE://移除所有控制器//移除所有卫星
                    bRet = true;
                    RemoveAllController();
                    break;
                // The anchor line moved, so the map marker is moved to the position under it.
                case (int)Command_ID.ID_VIEW_WND_ANCORLINE_CHANGED:
                    bRet = true;
                    SetPreviewInfo();
                    break;
                default:
                    break;
            }
            return bRet;
        }
        /// <summary>
        /// 设置预览信息
        /// </summary>
        private void SetPreviewInfo()
        {
            PreviewInfo previewInfo = GetPreviewInfo();
            m_MainPanel.SetCurrentMarker(previewInfo);            
        }
        /// <summary>
        /// 获取预览信息
        /// </summary>
        private PreviewInfo GetPreviewInfo()
        {
            PreviewInfo previewInfo = null;
            // Without a parent the result is null; the parent is cast with as to GpsRouteControl,
            // so it is expected to be of that type.
            if (m_Parent != null)
            {
                previewInfo = (m_Parent as GpsRouteControl).GetPreviewInfo();
            }
            return previewInfo;
        }
        #region 新控制器方法
        //重置UI
        private void ResetUI()
        {
            if (m_MainPanel != null)
            {
                m_MainPanel.Reset();
            }
        }
        //增加控制器
        private void AddControler(Signal signal, string runSerial)
        {
            if (signal == null)
            {
                return;
            }
            // Only destination signals whose attribute is a GPSChnAttri with GPS type 0 or 1 are
            // kept; all others are ignored. Each kept signal is subscribed for deletion, recorded
            // with the run serial and its own serial number, and stored in m_lstSignal.
            List<Signal> lstSignal = signal.GetDesSignals();
            List<Signal> lstSignalIsFit = new List<Signal>();
            foreach (Signal tmpSignal in lstSignal)
            {
                GPSChnAttri tmpAttri = tmpSignal.GetAttri() as GPSChnAttri;
                if (tmpAttri != null)
                {
                    if (tmpAttri.m_nGPSType == 0 || tmpAttri.m_nGPSType == 1)
                    {
                        lstSignalIsFit.Add(tmpSignal);
                        AddEvent(tmpSignal);
                        lstSignalInfo.Add(new SignalInfo(tmpSignal) { RunSerialNumber = runSerial, SerialNumber = tmpSignal.GetSerialNumber() });
                        m_lstSignal.Add(tmpSignal);                                               
                    }
                }
            }
            // The panel receives the kept signals only when both the panel and a parent exist,
            // although the bookkeeping above happens regardless.
            if (m_MainPanel != null && m_Parent != null)
            {
                GpsColorInfo colorInfo = null;
                // There is no break, so the last entry with a matching Index wins. For example,
                // entries with Index 3, 5, 3 and machine ID 3 pick the third. With no match the
                // colour stays null and the panel assigns no colour.
                foreach (GpsColorInfo tmpInfo in m_lstGpsColorInfo)
                {
                    if (signal.GetMachineID() == tmpInfo.Index)
                    {
                        colorInfo = tmpInfo;
                    }                                                            
                }
                m_MainPanel.AddGpsSignal(lstSignalIsFit, colorInfo);
            }
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent(Signal signal)
        {
            if(signal != null)
            {
                signal.EventDelSignal += new EventHandler<SignalEventArgs>(signal_EventDelSignal);
            }
        }

        /// <summary>
        /// Raised when a subscribed signal is deleted elsewhere; the signal carried in the event
        /// args is removed the same way as by a remove command.
        /// </summary>
        void signal_EventDelSignal(object sender, SignalEventArgs e)
        {
           Signal delSignal = e.datachangesignal;
           RemoveControler(delSignal);
        }

        //移除控制器
        private void RemoveControler(Signal signal)
        {
            if (signal == null)
            {
                return;
            }
            // Uses the same filter as AddControler so the same set of signals is unsubscribed and
            // passed to the panel. A signal is dropped from both lists only when lstSignalInfo
            // holds an entry with its serial number.
            List<Signal> lstSignal = signal.GetDesSignals();
            List<Signal> lstSignalIsFit = new List<Signal>();
            foreach (Signal tmpSignal in lstSignal)
            {
                GPSChnAttri tmpAttri = tmpSignal.GetAttri() as GPSChnAttri;
                if (tmpAttri != null)
                {
                    if (tmpAttri.m_nGPSType == 0 || tmpAttri.m_nGPSType == 1)
                    {
                        lstSignalIsFit.Add(tmpSignal);
                        RemoveEvent(tmpSignal);

                        // Matched by serial number, so the first info carrying that number is
                        // removed.
                        SignalInfo tmpSignalInfo = lstSignalInfo.Where<SignalInfo>(s => s.SerialNumber == tmpSignal.GetSerialNumber()).FirstOrDefault();
                        if (tmpSignalInfo != null)
                        {
                            lstSignalInfo.Remove(tmpSignalInfo);
                            m_lstSignal.Remove(tmpSignal);
                        }
                    }
                }
            }
            if (m_MainPanel != null && m_Parent != null)
            {
                m_MainPanel.RemoveGpsSignal(lstSignalIsFit);
            }
        }
        /// <summary>
        /// 移除所有控制器
        /// </summary>
        private void RemoveAllController()
        {
            // The loop relies on each call taking the signal at index 0 out of m_lstSignal; it
            // ends only when the list is empty.
            while(m_lstSignal.Count>0)
            {
                RemoveControler(m_lstSignal[0]);
            }
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent(Signal signal)
        {
            if (signal != null)
            {
                // A new delegate built from the same instance and method compares equal to the one
                // added in AddEvent, so this detaches that subscription.
                signal.EventDelSignal -= new EventHandler<SignalEventArgs>(signal_EventDelSignal);
            }
        }
        #endregion
       

        /// <summary>
        /// 画图事件
        /// </summary>
        public override void DrawAllLine(Graphics graph)
        {
            // Only fills the chart area with the style's panel colour; the route content is shown
            // by the WPF map in MainPanel.
            graph.Clear(m_CurrentStyle.ClrChartPanel);           
        }

        /// <summary>
        /// 结束
        /// </summary>
        public override void CloseChat()
        {
            // Base cleanup runs first, then the panel disposes its tracks and ends its map
            // session.
            base.CloseChat();

            if (m_MainPanel != null)
            {
                m_MainPanel.Dispose();
            }
        }
        #endregion

        #region just for overwrite
        /// <summary>
        /// The overrides below do no work. The left button down and up handlers return true, and
        /// the other input handlers return false.
        /// </summary>
        public override void SyncReceiveOperateID(Command cmd)
        { }
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        { }

        public override void LoadLayOut(XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        { }

        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            return true;
        }

        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            return false;
        }
        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            return true;
        }

        public override bool KeyDown(Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
            return false;
        }
        /// <summary>
        /// 开始样本切换预处理
        /// </summary>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            // Before a sample switch the panel's tracks are reset but kept in its list; the method
            // always reports success and needs m_MainPanel to be set.
            m_MainPanel.Reset();
            return true;
        }
        #endregion

    }
}
