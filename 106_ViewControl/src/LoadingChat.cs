/*
 * Keeps a set of monitored signals consistent in three places: the view's DataMgr, the
 * LoadingModel's DataSignals list and a local map of SignalInfo keyed by serial number. It turns
 * each signal's latest block of samples into a mean that is shown as that signal's SignalData.
 * Commands received through ReceiveOperateID add or delete signals. Each change rebuilds the
 * collection table, refreshes the model and recomputes the means. PrepareSample must run
 * InitMultiBlock before RefreshChat can produce values, and signal delete, close and serial-change
 * events keep the map in step after a signal is added.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using ObdeVio;
using Algorithm;
using Display;
using FenbeVel;
using System.Windows.Forms;
using ViewControl.Views;

namespace ViewControl
{
    /// <summary>
    /// A chart that draws nothing of its own; it links the sampling framework's command and sample
    /// calls to the LoadingModel shown by the parent LoadingControl.
    /// </summary>
    class LoadingChat : Display.Chat
    {
        /// <summary>
        /// Mirror of the added signals, keyed by serial number; read by the IDQ_GETDATE query and
        /// re-keyed when a signal's serial number changes.
        /// </summary>
        System.Collections.Generic.Dictionary<String, SignalInfo> signalInfoList = new Dictionary<string, SignalInfo>();

        /// <summary>
        /// Source of the time-domain signals that InitMultiBlock feeds to the block processor.
        /// </summary>
        public ILookupSignal m_OnlineSignalQuery;

        public LoadingModel m_Loading;

        public Views.DataMgr m_DataMgr;

        /// <summary>
        /// Replaced by a fresh instance each time InitMultiBlock runs, so a new sample run starts
        /// from a new processor.
        /// </summary>
        public MultiBlockProcessData m_BlockProcess = new MultiBlockProcessData();

        #region 图谱响应操作

        //绘制图谱
        public override void DrawAllLine(Graphics graph)
        {
            // Only fills the panel with the style's background colour; no lines are drawn.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        public override bool Query(QueryCommand querycmd)
        {
            bool handled = false;

            switch (querycmd.m_OperateID)
            {
                case CommandID.IDQ_GETDATE:
                    {
                        handled = true;

                        // One SignalInfo per map entry, in the dictionary's enumeration order.
                        List<SignalInfo> signalInfos = new List<SignalInfo>();
                        SignalInfo s;
                        foreach (String str in signalInfoList.Keys)
                        {
                            signalInfoList.TryGetValue(str, out s);
                            signalInfos.Add(s);
                        }
                        querycmd.m_wParam = signalInfos;
                    }
                    break;
                case CommandID.IDQ_GETLOADING:
                    {
                        querycmd.m_wParam = m_Loading;
                    }
                    break;
                default:
                    break;
            }
            return handled;
        }

        //外部命令响应操作
        public override bool ReceiveOperateID(Command cmd)
        {
            bool handled = false;

            switch (cmd.m_OperateID)
            {
                case CommandID.IDC_USERCHANGEDSIGNAL:
                    {
                        // Accepted only when the parameter is an Int32; the value itself is not
                        // used.
                        if (cmd.m_wParam is Int32)
                        {
                            handled = true;
                        }
                    }
                    break;
                case CommandID.IDC_REMOVE_SAMPLE_MONITOR:
                    {
                        if (cmd.m_wParam is Signal)
                        {
                            // Adds the signal through AddController, then sets HasSignal from the
                            // new signal count.
                            handled = true;
                            AddController(cmd.m_wParam as Signal);
                            CheckHaveSignals();
                        }
                    }
                    break;
                case CommandID.IDC_LAY_SAMPLE_MONITOR:
                    {
                        if (cmd.m_wParam is Signal)
                        {
                            // Deletes the signal, then sets HasSignal from the remaining signal
                            // count.
                            handled = true;
                            DeleteController(cmd.m_wParam as Signal);
                            CheckHaveSignals();
                        }
                    }
                    break;
                case CommandID.IDC_CHANGE_SIGNALS:
                    {
                        // m_lParam must hold a Boolean and m_wParam the signal dictionary, of
                        // which only the keys are used. True replaces the whole set: every current
                        // signal is deleted, each key is added and the means are recomputed once
                        // more. False deletes just the listed keys.
                        bool isAdd = (Boolean)cmd.m_lParam;
                        Dictionary<Signal, String> targetSignal = cmd.m_wParam as Dictionary<Signal, String>;
                        if (isAdd)
                        {
                            RemoveAllSignal();
                            foreach (Signal signal in targetSignal.Keys)
                            {
                                AddController(signal);
                            }
                            RefreshChat();
                        }
                        else
                        {
                            foreach (Signal signal in targetSignal.Keys)
                            {
                                DeleteController(signal);
                            }
                        }
                    }
                    break;
                //默认为 不做任何操作
                default:
                    {
                    }
                    break;
            }
            return handled;
        }

        #region 功能函数
        /// <summary>
        /// Deletes every signal held by m_DataMgr. The Signal objects are first copied into a
        /// separate list, so the deletions do not walk the list returned by GetSignals while
        /// DeleteController removes entries through m_DataMgr.
        /// </summary>
        void RemoveAllSignal()
        {

            List<WpfSignal> wpfS;
            wpfS = m_DataMgr.GetSignals();

            if (null != wpfS && wpfS.Count > 0)
            {
                List<Signal> signals = new List<Signal>();
                foreach (WpfSignal ws in wpfS)
                {
                    signals.Add(ws.m_Signal);
                }
                for (Int32 i = 0; i < signals.Count; i++)
                {
                    DeleteController(signals[i]);
                }
            }
        }
        //增加一个控制器
        void AddController(Signal signal)
        {
            // The order matters: the signal is stored in all three places before the collection
            // table is rebuilt and the model refreshed, so both see it. Handlers are attached
            // after that, and the means are recomputed last.
            LoadingControl loadingC = m_Parent as LoadingControl;
            AddSignal(signal);

            if (loadingC.MainPanel.collectionView != null)
            {
                loadingC.MainPanel.collectionView.m_DataTable.InitUI(m_Loading, m_DataMgr);
            }

            m_Loading.RefreshVM();
            RegisterSignal(signal);
            RefreshChat();
        }

        //删除一个控制器
        void DeleteController(Signal signal)
        {
            // Handlers are detached first, so a later delete or close event from this signal does
            // not run DeleteController again. The remaining steps mirror AddController.
            UnRegisterSignal(signal);
            LoadingControl loadingC = m_Parent as LoadingControl;
            RemoveSignal(signal);

            if (loadingC != null && loadingC.MainPanel.collectionView != null)
            {
                // The collection view may not exist yet if the Collection step was never shown,
                // so it is checked before use.
                loadingC.MainPanel.collectionView.m_DataTable.InitUI(m_Loading, m_DataMgr);
            }

            m_Loading.RefreshVM();
            RefreshChat();
        }

        /// <summary>
        /// Sets the model's HasSignal flag from whether m_DataMgr holds any signal.
        /// </summary>
        void CheckHaveSignals()
        {
            if (m_DataMgr.GetSignals().Count > 0)
            {
                m_Loading.HasSignal = true;
            }
            else
            {
                m_Loading.HasSignal = false;
            }
        }

        void AddSignal(Signal signal)
        {
            // Snapshot of serial number, name and type, kept for the IDQ_GETDATE query.
            SignalInfo si = new SignalInfo(null);
            si.SerialNumber = signal.GetSerialNumber();
            si.Name = signal.GetName();
            si.SignalType = signal.GetSignalType();

           
            m_DataMgr.AddSignal(signal);
            m_Loading.DataSignals.Add(signal.GetName());
            // Dictionary.Add throws on a serial number already in the map, after m_DataMgr and
            // DataSignals have already taken the signal, so each signal must be added only once.
            signalInfoList.Add(signal.GetSerialNumber(), si);
        }

        void RemoveSignal(Signal signal)
        {
            // Undoes AddSignal in the same three places and also drops the model's stored data for
            // the signal's channel id.
            m_DataMgr.RemoveSignal(signal);
            m_Loading.DataSignals.Remove(signal.GetName());
            m_Loading.RemoveData(signal.GetMacChnID());
            signalInfoList.Remove(signal.GetSerialNumber());

        }


        #endregion
        #endregion

        #region 事件
        /// <summary>
        /// 刷新chat-> 遍历所有信号的数据， 计算算术平均
        /// </summary>
        public override void RefreshChat()
        {

            int ret = m_BlockProcess.ProcessData();

            // When ProcessData returns 0 nothing is updated, and each SignalData keeps its
            // previous value.
            if (ret == 0)
            {
                return;
            }

            List<WpfSignal> wsL = m_DataMgr.GetSignals();
            for (int i = 0; i < wsL.Count; i ++)
            {
                Signal si = wsL[i].m_Signal;

                List<float[]> buffer = new List<float[]>();
                int wrap_len = 0;
                float total = 0;
                // Only the first block returned is averaged. For a block of 1, 2, 3, total is 6
                // and wrap_len 3.
                m_BlockProcess.GetBlockData(si, out buffer);

                if (buffer.Count > 0)
                {
                    float[] data = buffer[0];
                    wrap_len = data.Length;
                    for (int j = 0; j < wrap_len; j++)
                    {
                        total += data[j];
                    }
                    
                }

                // Mean of that block, 2 in the example above, stored after ExtFun.Round with 3 as
                // its second argument.
                float DCValue = total / wrap_len;

                wsL[i].SignalData = ObdeVio.ExtFun.Round(DCValue, 3); 
                
            }
        }

        void RegisterSignal(Signal signal)
        {
            // Delete and close both lead to SignalDeleted, so either event removes the signal from
            // this chart.
            if (null != signal)
            {
                signal.EventDelSignal += new System.EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventSignalClosed += new System.EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventSignalSerialChanged += new System.EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
            }
        }

        void UnRegisterSignal(Signal signal)
        {
            //移除信号的监听
            if (null != signal)
            {
                // Removing with new delegate instances works because delegates with the same
                // target and method compare equal.
                signal.EventDelSignal -= new System.EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventSignalClosed -= new System.EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventSignalSerialChanged -= new System.EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
            }
        }

        private void SignalDeleted(Object sender, SignalEventArgs e)
        {
            // DeleteController also detaches these handlers from e.datachangesignal.
            DeleteController(e.datachangesignal);
        }

        void signal_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            // e.strData holds the old serial number. The entry under it gets the new serial number
            // and is moved to that key; when no entry has the old key, nothing changes.
            String strSerialNumber = e.strData;
            SignalInfo si;
            signalInfoList.TryGetValue(strSerialNumber, out si);
            if (null == si)
            {
                return;
            }

            si.SerialNumber = e.datachangesignal.GetSerialNumber();
            signalInfoList.Remove(strSerialNumber);
            signalInfoList.Add(e.datachangesignal.GetSerialNumber(), si);
        }
        #endregion

        #region 基本情况函数实现

        //保存图谱布局
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo
            , bool bSaveData = false, bool bWordSave = false)
        {

        }

        //加载图谱布局
        public override void LoadLayOut(XmlNode chatnode, IFindSignal findSignal = null,
            ISignalInfoQuery siQuery = null)
        {

        }

        //保存数据
        public override bool SaveWordData(string strPath)
        {
            //保存数据暂未实现
            return false;
        }

        //加载数据
        public override bool LoadWordData(string strPath)
        {
            //加载数据暂未实现
            return false;
        }


        //关闭图谱时的操作
        public override void CloseChat()
        {
            base.CloseChat();
        }

        /// <summary>
        /// The input handlers all return false, leaving keyboard and mouse events unhandled by this
        /// chart.
        /// </summary>
        public override bool KeyDown(Keys key, IntPtr pWnd)
        {
            return false;
        }
        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
            return false;
        }
        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            return false;
        }
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {

            return false;
        }
        public override bool LButtonUp(Point point, IntPtr pWnd)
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
        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }
        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            // Rebuilds the block processor for the new run; RefreshChat produces means only after
            // this.
            InitMultiBlock();
            return true;
        }
        #endregion

        //布局发生变化
        public override void SyncReceiveOperateID(Command cmd)
        {

        }

        //停止图谱采样
        public override bool EndSample()
        {
            return base.EndSample();
        }

        public override void SetStyleParam(StyleParamter param)
        {
            base.SetStyleParam(param);
        }

        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
        }

        public void InitMultiBlock()
        {
            m_BlockProcess = new MultiBlockProcessData();
            List<Signal> signals = new List<Signal>();
            List<int> channelTypes = new List<int>()
            {
                SIGNAL_TYPE.SIGNAL_TYPE_TIME							/*时域*/
            };

            // Collects the time-domain signals that become the processor's sources.
            m_OnlineSignalQuery.FindSignal(channelTypes, ref signals, true, false);
            m_BlockProcess.SetSourceSignal(signals);
            m_BlockProcess.Reset();
            // Block length is half of the first found signal's sample frequency, e.g. 1000 Hz
            // gives 500 samples. At least one time-domain signal must be found, or signals[0]
            // throws.
            int nblocksize = (int)(signals[0].GetSampleFreq() * 0.5);
            m_BlockProcess.SetWrapInfo(nblocksize, 0, 1, false);
            

        }
    }

}
