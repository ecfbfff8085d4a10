/*
 * Hosts MainPanel as the content of a WpfControl and owns the single WaterGasModel shared by the
 * chart and the panel. Call Init before sampling, because PrepareSample and EndSample use the view
 * it stores. When data is only being saved, PrepareSample builds the IO parameter list, resolves
 * D1–D6 and BP1–BP4 from Space41ChnParam.ini, then initialises the panel and disables the view's
 * controls. EndSample cuts each closed BP12 and BP34 interval out as its own run, and only then
 * resets the panel, which clears those intervals.
 */
using System.Collections.Generic;
using Display;
using Algorithm;
using Channel;
using ObdeVio;

namespace ViewControl
{
    public class WaterGasControl : WpfControl
    {
        /// <summary>
        /// Minimum counts: with fewer IO parameters, D1–D6 are left unresolved; with fewer pressure
        /// signals, BP1–BP4 are left unresolved.
        /// </summary>
        private const int IOSignalCount = 4;
        private const int BPSignalCount = 4;

        /// <summary>
        ///水汽分析主界面
        /// </summary>
        public MainPanel MainPanel;

        private WaterGasView m_WaterGasView;
        private WaterGasModel m_WaterGasModel;       

        /// <summary>
        /// 初始化MainPanel
        /// </summary>
        public WaterGasControl()
        {
            // The model is created once, and the same instance is handed to the chart and the
            // panel.
            m_WaterGasModel = new WaterGasModel();
            //初始化MainPanel
            this.Content = this.MainPanel = new MainPanel();
        }

        /// <summary>
        ///  用于初始化Chat
        /// </summary>
        /// <param name="view"></param>
        public void Init(WaterGasView view)            
        {
            //设置Chat数据
            Chat chat = this.GetChat();
            // Only a WaterGasChat receives the model and the online signal query and loads its
            // layout; any other chart is left unchanged.
            if (chat is WaterGasChat)
            {                
                (chat as WaterGasChat).m_WaterGasModel = m_WaterGasModel;
                (chat as WaterGasChat).m_OnlineSignalQuery = this.m_OnlineSignalQuery;
                (chat as WaterGasChat).LoadLayOut();
            }
            //设置MainPanel数据
            this.MainPanel.SetParam(m_WaterGasModel, this.m_MainController, m_MainController.GetIProject());
            // Stored after the panel is set up. PrepareSample and EndSample call SetControlStatus
            // on it.
            this.m_WaterGasView = view;
        }

        //用于设置分析参数
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            bool bRet = base.PrepareSample(sampleinfo);
            // The model is cleared on every sample start, whatever the mode.
            m_WaterGasModel.Clear();
            //如果只是存数据，则设置界面模式
            if (!m_IsAnalysis && sampleinfo.m_IsSaveData)
            {
                // Must run before the lookups below, which read IOChnParamItems both for D signals
                // and for the machine ID.
                SetIOParam();

                string sPath = System.IO.Path.Combine(Utility.CfgDir, "Space41ChnParam.ini");
                CommonIniFile m_IniFile = new CommonIniFile(sPath);

                //从ini文件中获取IO通道
                if (m_WaterGasModel.IOChnParamItems.Count >= IOSignalCount)
                {
                    m_WaterGasModel.D1 = GetIOSignal(m_IniFile, "D1");
                    m_WaterGasModel.D2 = GetIOSignal(m_IniFile, "D2");
                    m_WaterGasModel.D3 = GetIOSignal(m_IniFile, "D3");
                    m_WaterGasModel.D4 = GetIOSignal(m_IniFile, "D4");
                    m_WaterGasModel.D5 = GetIOSignal(m_IniFile, "D5");
                    m_WaterGasModel.D6 = GetIOSignal(m_IniFile, "D6");
                }

                //从ini文件中获取时域通道
                int machineId = 0;
                if ( m_WaterGasModel.IOChnParamItems.Count > 0)
                {
                    // BP signals are taken only from the machine of the first IO parameter.
                    // Machine ID 0 is used when there are no IO parameters.
                    machineId = m_WaterGasModel.IOChnParamItems[0].Signal.GetMachineID();
                }
                List<int> lstSignalType = new List<int> { Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_TIME};
                List<Signal> lstSignals = new List<Signal>();
                this.m_OnlineSignalQuery.FindSignal(lstSignalType, ref lstSignals, true);

                List<Signal> lstSig = lstSignals.FindAll(F => F.GetMeterageType() == (int)Channel.MEASURE_METERAGE.MEASURE_METERAGE_PRESSURE && F.GetMachineID() == machineId);
                // The count is taken from pressure signals on that machine, and the BP lookup
                // below searches only those filtered signals.
                if (lstSig.Count >= BPSignalCount)
                {
                    m_WaterGasModel.BP1 = GetSignal(lstSig, m_IniFile, "BP1");
                    m_WaterGasModel.BP2 = GetSignal(lstSig, m_IniFile, "BP2");
                    m_WaterGasModel.BP3 = GetSignal(lstSig, m_IniFile, "BP3");
                    m_WaterGasModel.BP4 = GetSignal(lstSig, m_IniFile, "BP4");
                }                

                //初始化MainPanel
                this.MainPanel.InitSignal(sampleinfo.m_WriteIO);
                //设置按钮状态
                m_WaterGasView.SetControlStatus(false);
                
            }            
            return bRet;
        }

        /// <summary>
        /// Reads the key from the Param section, defaulting to 0, and returns the first IO
        /// parameter signal with that data index. It returns null if none matches, so a missing key
        /// picks the signal at data index 0.
        /// </summary>
        private Signal GetIOSignal(CommonIniFile m_IniFile, string strChnId)
        {
            int nDataIndex = m_IniFile.ReadInt("Param", strChnId, 0);
            foreach (WPFParam param in m_WaterGasModel.IOChnParamItems)
            {
                if (param.Signal.GetDataIndex() == nDataIndex)
                {
                    return param.Signal;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the signal whose machine channel ID matches the configured value. Otherwise it
        /// falls back to the first list entry; callers only reach this with at least four signals.
        /// Example: if BP3 is set to 7 and no pressure signal has channel 7, BP3 becomes the first
        /// pressure signal.
        /// </summary>
        private Signal GetSignal(List<Signal> lstSignal, CommonIniFile m_IniFile, string strChnId)
        {
            int chnId = m_IniFile.ReadInt("Param", strChnId, 0);
            Signal sig = lstSignal.Find(F => F.GetMacChnID() == chnId);
            if (sig == null)
            {
                sig = lstSignal[0];
            }
            return sig;
        }

        /// <summary>
        /// For each IO hardware channel, every signal that has a group becomes one WPFParam. If the
        /// manager returns no channels, the method returns early and the model's list is left as it
        /// was.
        /// </summary>
        private void SetIOParam()
        {
            //从配置系统中获取IO通道
            List<HardChannel> lstChannel = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.IOChannel);
            Algorithm.AnalysisTime analysisTime = m_MainController.GetOnlineAnalysisTime() as Algorithm.AnalysisTime;
            if (lstChannel == null || lstChannel.Count == 0)
            {
                return;
            }
            List<WPFParam> lstParam = new List<WPFParam>();
            foreach(HardChannel channel in lstChannel)
            {
                if(channel.IsIOChannel())
                {
                    //创建参数列表
                    List<Signal> lstSignals = analysisTime.GetSignalsBaseHardChannel(channel);
                    if (lstSignals != null)
                    {
                        foreach(Signal sig in lstSignals)
                        {
                            Group group = analysisTime.FindGroup(sig.GetSignalType(), sig.GetSerialNumber());
                            if(group != null)
                            {
                                WPFParam param = WPFParam.CreateWPFChannel(m_MainController, channel, sig, group);
                                lstParam.Add(param);
                            }
                        }
                    }
                }
            } 
            m_WaterGasModel.SetIOParam(lstParam);
        }

        public override bool EndSample()
        {
            bool bRet = base.EndSample();
            // Runs before Reset because Reset clears the interval lists this step reads.
            CreateBPProject();
            //重置控件
            this.MainPanel.Reset();

            //启动启动按钮
            m_WaterGasView.SetControlStatus(true);
            return bRet;
        }

        /// <summary>
        /// Each closed interval becomes a subproject named from the run name and a three-digit
        /// number; for example, the second interval gets 002. The number comes from the list
        /// position, so skipped open intervals leave gaps. The path is the project directory, then
        /// the subproject folder, then the subproject name with a suffix.
        /// </summary>
        private void CreateBPProject()
        {
            IProject project = m_MainController.GetIProject();
            if (project == null || project.GetActiveIRun() == null)
            {
                return;
            }

            string sRunName = project.GetActiveIRun().GetShowName();
            string sFormatName = "{0:000}";
            string sSubProject = "";
            string sFilePath = ""; //文件保存路径
            //12缸压
            for (int i = 0; i < m_WaterGasModel.BP12Time.Count; i++)
            {
                // An EndTime of 0 marks an interval never closed before sampling ended, so it is
                // not cut.
                if (m_WaterGasModel.BP12Time[i].EndTime == 0)
                {
                    continue;
                }
                sSubProject = string.Format(MultiLanguage.GetText(50547), sRunName, string.Format(sFormatName, i+1));
                sFilePath = System.IO.Path.Combine(project.GetProjectDir(), sSubProject, sSubProject + MultiLanguage.GetText(1073));
                project.IntercepteRun(sFilePath, 0, m_WaterGasModel.BP12Time[i].StartTime, m_WaterGasModel.BP12Time[i].EndTime, true);
            }

            //34缸压
            for (int i = 0; i < m_WaterGasModel.BP34Time.Count; i++)
            {
                if (m_WaterGasModel.BP34Time[i].EndTime == 0 )
                {
                    continue;
                }
                sSubProject = string.Format(MultiLanguage.GetText(50548), sRunName, string.Format(sFormatName, i+1));
                sFilePath = System.IO.Path.Combine(project.GetProjectDir(), sSubProject, sSubProject + MultiLanguage.GetText(1073));
                project.IntercepteRun(sFilePath, 0, m_WaterGasModel.BP34Time[i].StartTime, m_WaterGasModel.BP34Time[i].EndTime, true);
            }
        }
    }
}
