/*
 * Hosts the PlaneChannel preview. It owns a PlaneChannelParam and a MainPanel, which is its WPF
 * content, and Init passes both, with the list of eligible signals, to the chat object and the
 * panel. Eligible signals come from the active run in analysis mode and from the online query
 * otherwise, narrowed to signal type 1 with measure type 2. In analysis mode it follows
 * ActiveRunChanged, selecting in the new run the lines that match the old selection and resetting
 * the panel. CloseChat removes the subscriptions and disposes the panel and the parameter object.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Algorithm;
using Common;
using Display;

namespace ViewControl
{
    /// <summary>
    /// 面向过程服务预览视图
    /// </summary>
    public class PlaneChannelControl : WpfControl
    {
        public MainPanel m_MainPanel;

        /// <summary>
        /// Created here, shared by reference with the chat and the main panel in Init, and disposed
        /// in CloseChat.
        /// </summary>
        public PlaneChannelParam m_PlaneChannelParam;//参数外壳

        public PlaneChannelControl()
            : base()
        {
            m_PlaneChannelParam = new PlaneChannelParam();
            Content = m_MainPanel = new MainPanel();
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        public void Init()
        {
            // Reads GetChat, m_MainController and m_DataPreView from the base class, so it runs
            // after InitBaseControl in ChatPlugin; the ChatMaxMinChanged handler attached below is
            // removed in CloseChat.
            var chat = GetChat();
            if (chat is PlaneChannelChat)
            {
                (chat as PlaneChannelChat).m_PlaneChannelParam = m_PlaneChannelParam;
                (chat as PlaneChannelChat).SetParam(m_MainPanel, m_MainController, GetAllSignal());
            }
            m_MainPanel.SetParam(m_MainController, m_PlaneChannelParam, m_IsAnalysis, GetAllSignal(), m_DataPreView.GetTimeArea());
            var childchat = this.m_MainPanel.m_Chart.GetChat();
            childchat.ChatMaxMinChanged += SetPreViewMaxMin;
        }

        public void SetSytleParam(StyleParamter styleParamter)
        {
            m_MainPanel.SetStyleParamter(styleParamter);
        }

        //预览拖线入口
        public override void ChangeSelectLine(List<SignalInfo> lstSignalInfo, bool bAdd)
        {
            base.MultiSelectLine(lstSignalInfo, bAdd);
        }

        //主生成树双击入口
        public override void ChangeSelectLine(SignalInfo signalInfo)
        {
            base.DelOrAndLine(signalInfo);
        }

        //开始采集时候处理
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            // The base handling runs first and its result is returned; the panel is told about the
            // sample afterwards, whatever that result is.
            var result = base.PrepareSample(sampleinfo);
            m_MainPanel.PrepareSampleInfo(sampleinfo);
            return result;
        }

        //停止采集
        public override bool EndSample()
        {
            var result = base.EndSample();
            m_MainPanel.EndSample();
            return result;
        }

        /// <summary>
        /// Searches the active run in analysis mode and the online query otherwise, asking only for
        /// type 1 signals.
        /// </summary>
        private List<Algorithm.Signal> GetAllSignal()
        {
            ILookupSignal findSignal = null;
            if (m_IsAnalysis)
            {
                IRun run = m_Project.GetActiveIRun();
                findSignal = run;
            }
            else
            {
                findSignal = m_OnlineSignalQuery;
            }
            var signalTypes = new List<int>() { 1 };
            var resultSigs = new List<Signal>();
            findSignal.FindSignal(signalTypes, ref resultSigs, true, false);
            resultSigs.RemoveAll(F => F.GetMeasureType() != 2);//只获取监测项为GPM的信号
            return resultSigs;
        }

        /// <summary>
        /// A tree entry is shown only if it belongs to the current source, meaning the active run's
        /// serial number in analysis mode or "OnLineRunSerialNumber" online. The source must also
        /// exist, and the entry must be a type 1 signal with measure type 2 or one of the two
        /// STRESSCOM types; a type 1 signal with measure type 3, for example, is hidden.
        /// </summary>
        public override bool IsDisplayOnTreeControl(SignalInfo info)
        {
            ILookupSignal findSignal = null;
            if (m_IsAnalysis)
            {
                IRun run = m_Project.GetActiveIRun();
                if (run.GetRunSerialNumber() != info.RunSerialNumber)
                    return false;
                findSignal = run;
            }
            else
            {
                if (info.RunSerialNumber != "OnLineRunSerialNumber")
                    return false;
                findSignal = m_OnlineSignalQuery;
            }

            if (findSignal == null)
                return false;
            if ((info.SignalType == 1 && info.MeasureType == 2) || info.SignalType == SIGNAL_TYPE.SIGNAL_TYPE_STRESSCOM_FIRST || info.SignalType == SIGNAL_TYPE.SIGNAL_TYPE_STRESSCOM_SECOND)
                return true;
            return false;
        }

        public override void CloseChat()
        {
            // Removes what Init and InitControl attached, then disposes the panel and the
            // parameter object before the base class closes.
            var childchat = this.m_MainPanel.m_Chart.GetChat();
            childchat.ChatMaxMinChanged -= SetPreViewMaxMin;
            if (this.m_MainPanel != null)
                this.m_MainPanel.Dispose();
            m_PlaneChannelParam.Dispose();
            if (m_Project != null)
                m_Project.ActiveRunChanged -= m_Project_ActiveRunChanged;
            base.CloseChat();
        }

        /// <summary>
        /// 预览修改时间轴
        /// </summary>
        /// <param name="info"></param>
        public override void SetTimeArea(PreviewInfo info)
        {
            base.SetTimeArea(info);
            if (info == null)
                return;
            // The base class always gets the new time area; the panel follows it only in analysis
            // mode and only when info is not null.
            if (m_IsAnalysis)
            {
                //更新时间轴
                this.m_MainPanel.SetTimeArea(info);
            }
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        /// <param name="bLoadLayOut">是否存储布局</param>
        public override void InitControl(bool bLoadLayOut)
        {
            base.InitControl(bLoadLayOut);
            if (m_IsAnalysis)
            {
                m_Project.GetActiveIRun();
            }
            // Only analysis mode follows run changes; online mode returns here without
            // subscribing.
            if (m_IsAnalysis == false)
                return;
            m_Project.ActiveRunChanged += m_Project_ActiveRunChanged;//动态接收换工程运行信号
        }

        /// <summary>
        /// 换工程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_Project_ActiveRunChanged(object sender, EventArgs e)
        {
            // Does nothing after disposal. Otherwise it matches the old selection against the new
            // run's signals, removes every line from the chart, and adds back only the matches,
            // tagged with the new run's serial number.
            if (IsDisposed)
                return;
            //获取上一次的signal
            var lastSignalInfo = GetLastSignal(m_MainPanel.GetSelectSignal());
            //清除线
            ExtFun.SendCmd(base.m_Chat, OPERATOR_ID.OPERTOR_REMOVE_ALL, null, null);
            if (lastSignalInfo.Count != 0)
            {
                Dictionary<Signal, string> dicSignalInfo = GetSignalInfo(lastSignalInfo);
                //重新添加
                ExtFun.SendCmd(base.m_Chat, OPERATOR_ID.OPERTOR_MULTI_SIGNAL, dicSignalInfo, true);
            }
            // The panel is reset with the new run's signal list and time area.
            m_MainPanel.SetParam(m_MainController, m_PlaneChannelParam, m_IsAnalysis, GetAllSignal(), m_DataPreView.GetTimeArea());
        }

        /// <summary>
        /// 获取换工程上一个选择线对应的signal
        /// </summary>
        /// <param name="lstSignal"></param>
        /// <returns></returns>
        private List<Signal> GetLastSignal(List<Signal> lstSignal)
        {
            // Returns signals of the current source, not the old ones, in GetAllSignal order. A
            // signal is kept when some old signal has the same channel ID, machine ID and signal
            // type; an old signal with machine 1, channel 4, type 1 picks the new signal with
            // those same three values.
            var lastSignal = new List<Signal>();
            foreach (var signal in GetAllSignal())
            {
                var findSignal = lstSignal.Find(F => { return (F.GetChannelID() == signal.GetChannelID() && F.GetMachineID() == signal.GetMachineID() && F.GetSignalType() == signal.GetSignalType()); });
                if (findSignal != null)
                {
                    lastSignal.Add(signal);
                }
            }
            return lastSignal;
        }

        /// <summary>
        /// 获取SnglInfo
        /// </summary>
        /// <param name="lstSignal"></param>
        /// <returns></returns>
        private Dictionary<Signal, string> GetSignalInfo(List<Signal> lstSignal)
        {
            string runSerialNumber;
            string runName;
            GetUseRunInfo(out runSerialNumber, out runName);

            // Maps each signal to the current run's serial number; a duplicate in the list
            // overwrites its entry with the same value, so each signal appears once.
            Dictionary<Signal, string> m_signalDic = new Dictionary<Signal, string>();
            var allsSignal = GetAllSignal();
            for (int k = 0; k < lstSignal.Count; k++)
            {
                if (m_signalDic.ContainsKey(lstSignal[k]))
                {
                    m_signalDic[lstSignal[k]] = runSerialNumber;
                }
                else
                {
                    m_signalDic.Add(lstSignal[k], runSerialNumber);
                }
            }
            return m_signalDic;
        }

        public void GetUseRunInfo(out string strSerialNumber, out string strRunName)
        {
            // Online mode reports the fixed serial "OnLineRunSerialNumber", the value
            // IsDisplayOnTreeControl expects for online entries, with an empty name.
            if (m_IsAnalysis == false)
            {
                strRunName = "";
                strSerialNumber = "OnLineRunSerialNumber";
                return;
            }
            RunInfo pRunInfo = m_Project.GetActiveRunInfo();
            strRunName = pRunInfo.Name;
            strSerialNumber = pRunInfo.RunSerialNumber;
        }
    }
}
