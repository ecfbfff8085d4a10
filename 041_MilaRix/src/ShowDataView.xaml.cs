/*
 * Connects the signal tree galnoDor1 to the recorder view. Clicking nodes changes which signals
 * the recorder chart shows, and ChangeSignal maps the chart's signals to analog hardware channels
 * and downloads them to the acquisition hardware. Init hands the tree to m_RecorderView, which
 * builds the chart, so Init must run after HFGlobal is populated. Single and multiple selections
 * both end in galnoDor1_ClickNode, which calls ChangeSignal with the controller's current sampling
 * state, so a running acquisition restarts with the new channels.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Algorithm;
using Channel;

namespace MilaRix
{
    /// <summary>
    /// ShowDataView.xaml 的交互逻辑
    /// </summary>
    public partial class ShowDataView : UserControl
    {
        public ShowDataView()
        {
            InitializeComponent();
        }

        public void Init()
        {
            // Handlers are removed before being added, so repeated Init calls keep one
            // subscription per event.
            RemoveEvent();
            InitUI();
            AddEvent();
        }

        void AddEvent()
        {
            galnoDor1.ClickNode += new Action<GalnoDor.TreeItemData>(galnoDor1_ClickNode);
            galnoDor1.ClickNodes += new Action<List<GalnoDor.TreeItemData>, bool>(galnoDor1_ClickNodes);
        }

        void RemoveEvent()
        {
            galnoDor1.ClickNode -= new Action<GalnoDor.TreeItemData>(galnoDor1_ClickNode);
            galnoDor1.ClickNodes -= new Action<List<GalnoDor.TreeItemData>, bool>(galnoDor1_ClickNodes);
        }

        void InitUI()
        {
            m_RecorderView.SetParam(galnoDor1);
        }

        // 多选
        private void galnoDor1_ClickNodes(List<GalnoDor.TreeItemData> arg1, bool arg2)
        {
            // An empty selection sends nothing, but the tree is still re-rendered. For example,
            // nodes A, B and C send A and B with command 169, and C then goes through
            // galnoDor1_ClickNode; a single node sends an empty list first.
            if (arg1.Count > 0)
            {
                // 改变示波器数据
                List<SignalInfo> infoList = new List<SignalInfo>();
                // Every node except the last is sent to the chart in bulk, and the last one goes
                // through galnoDor1_ClickNode so the hardware channels are resent only once. A node
                // whose value is not a SignalInfo is added as null.
                for (int i = 0; i < arg1.Count - 1; i++)
                {
                    SignalInfo signalInfo = arg1[i].NodeValue as SignalInfo;
                    infoList.Add(signalInfo);
                }
                ViewControl.ExtFun.SendCmd(m_RecorderView.GetRecordControl().GetChat(), 169, infoList, null);
                galnoDor1_ClickNode(arg1[arg1.Count - 1]);
            }
            m_RecorderView.GetTreeViewController().Render();
        }

        // 单选
        void galnoDor1_ClickNode(GalnoDor.TreeItemData obj)  
        {
            if (obj == null)
            {
                return;
            }
            // 显示示波器信号
            List<SignalInfo> infoList = galnoDor1.GetSelectSignals();
            SignalInfo signalInfo1 = obj.NodeValue as SignalInfo;
            if (signalInfo1 == null) // 有可能选中的是Signal
            {
                return;
            }

            // For a checked node, the first selected signal on the same machine but a different
            // machine channel is sent alone with command 169. For example, checking machine 2
            // channel 5 with (2,5), (2,7) and (3,1) selected sends only (2,7). If no signal
            // qualifies, nothing is sent and the tree is not re-rendered.
            if (obj.IsChecked)
            {
                List<SignalInfo> list = new List<SignalInfo>();
                foreach (var temp in infoList)
                {
                    if (temp.MachineID == signalInfo1.MachineID && temp.MacChnID != signalInfo1.MacChnID)
                    {
                        list.Add(temp);
                        break;
                    }
                }
                if (list.Count > 0)
                {
                    ViewControl.ExtFun.SendCmd(m_RecorderView.GetRecordControl().GetChat(), 169, list, null);
                    m_RecorderView.GetTreeViewController().Render();
                }
            }

            // The hardware is updated for every SignalInfo node, checked or not, and sampling
            // resumes only if it was running.
            ChangeSignal(HFGlobal.MainCtrl.IsSampling());
        }

        /// <summary>
        /// 改变信号
        /// </summary>
        /// <param name="needStart">true-自动启动采集</param>
        public void ChangeSignal(bool needStart)
        {
            m_RecorderView.GetRecordControl().GetSelectSignal();
            Display.QueryCommand qCmd = new Display.QueryCommand(Display.QUERY_ID.OPERATE_QUERY_SIGNAL);
            // After a successful query the chart's current signals come back in qCmd.m_wParam. If
            // the query fails, nothing changes.
            if (m_RecorderView.GetRecordControl().GetChat().Query(qCmd))
            {
                // 获取选中信号的硬通道号
                List<HardChannel> lstHardChannel = HFGlobal.MainCtrl.GetOnLineGroupChannelManage()
                    .GetChannelBaseChannelStyle(CHANNEL_STYLE.CS_UNKNOW);
                List<Algorithm.SignalInfo> infoList = qCmd.m_wParam as List<Algorithm.SignalInfo>;
                List<Channel_Key> keyList = new List<Channel_Key>();
                // Signals that FindSignal cannot resolve, or that have no analog hardware channel,
                // are dropped without notice.
                foreach (var info in infoList)
                {
                    Signal signal = HFGlobal.m_IFindSignal.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
                    if (signal != null)
                    {
                        Channel_Key key = GetChannelKey(lstHardChannel, signal);
                        if (key != null)
                        {
                            keyList.Add(key);
                        }
                    }
                }

                // 发送给采集硬件
                if (keyList.Count > 0)
                {
                    HFGlobal.MainCtrl.StopSample(false);
                    HFGlobal.m_IHardWareCtrl.DownSelectChnID(keyList);
                    Channel_Key.ConvertToXML(keyList);
                    if (needStart)
                        HFGlobal.MainCtrl.ScopSample();
                }
            }
        }

        // 获取信号硬通道号
        Channel_Key GetChannelKey(List<HardChannel> lstHardChannel, Signal signal)
        {
            // Scans in list order and returns the key of the first analog channel whose bound
            // signal has the same type and serial number, or null if there is none. For example,
            // channels [digital, analog bound to serial 4, analog bound to serial 9] with a signal
            // of serial 9 return the third channel's key.
            Channel_Key tempKey = null;
            foreach (var channel in lstHardChannel)
            {
                if (channel.IsAnalogChn())
                {
                    Signal tempSignal = (HFGlobal.MainCtrl.GetOnlineAnalysisTime() as AnalysisTime).GetSignalBaseHardChannel(channel);
                    if (tempSignal != null && tempSignal.IsSameSignal(signal.GetSignalType(), signal.GetSerialNumber()))
                    {
                        tempKey = new Channel_Key(channel);
                        break;
                    }
                }
            }
            return tempKey;
        }

        public void Dispose()
        {
            if (galnoDor1 != null)
            {
                galnoDor1.Dispose();
            }
            // The recorder view also detaches its events and closes its chart.
            m_RecorderView.Dispose();
        }

        public void SetChartStyle(Common.ChartStyleParamSet style)
        {
            // The style passed here is replaced by HFGlobal.MainCtrl.GetChartStyle() the next time
            // Init runs, because RecorderView.SetParam sets the style again.
            m_RecorderView.SetChartStyle(style);
        }
    }
}
