/*
 * A water-pressure sampling panel built on WpfControl: it owns a WaterPressModel, shows it in a
 * MainPanel, and wires both to the chat and project in Init. Init must run before sampling,
 * because the view it stores is used at both sample start and end. When a saved online sample
 * starts, it rebuilds the I/O channel parameters and picks the D and BP signals from slots
 * configured in an ini file. When sampling ends it cuts a run out of the active project for each
 * finished BP time span and re-enables the view's controls.
 */
using Algorithm;
using ObdeVio;
using Display;
using System.Collections.Generic;

namespace ViewControl
{
    public class WaterPressControl : WpfControl
    {
        /// <summary>
        /// Minimum counts of I/O parameters and of matching BP signals required before the D or BP
        /// slots are assigned.
        /// </summary>
        const int IOSignalCount = 4;

        const int BPSignalCount = 4;

        WaterPressModel m_WaterPressModel;

        WaterPressView m_WaterPressView;

        public MainPanel MainPanel;

        public WaterPressControl()
        {
            m_WaterPressModel = new WaterPressModel();
            this.Content = this.MainPanel = new MainPanel();
        }

        public void Init(WaterPressView view)
        {
            // Only a WaterPressChat receives the shared model and signal query before loading its
            // layout; other chats are left untouched.
            Chat chat = GetChat();
            if (chat is WaterPressChat)
            {
                (chat as WaterPressChat).m_WaterPressModel = m_WaterPressModel;
                (chat as WaterPressChat).m_OnlineSignalQuery = m_OnlineSignalQuery;
                (chat as WaterPressChat).LoadLayOut();
            }

            MainPanel.SetParam(m_WaterPressModel, m_MainController, m_MainController.GetIProject());
            m_WaterPressView = view;
        }

        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            bool _ret = base.PrepareSample(sampleinfo);

            // The model is cleared on every sample start, including analysis and unsaved samples;
            // the signal setup below only runs for saved online samples.
            m_WaterPressModel.Clear();

            if (!m_IsAnalysis)
            {
                if (sampleinfo.m_IsSaveData)
                {
                    SetIOParam();
                    string m_DeviceIni = System.IO.Path.Combine(Utility.CfgDir, "Space41ChnParam.ini");
                    CommonIniFile _Mem = new CommonIniFile(m_DeviceIni);
                    // With fewer than four I/O parameters, D1 to D6 are not assigned here.
                    if (m_WaterPressModel.IOChnParamItems.Count >= IOSignalCount)
                    {
                        m_WaterPressModel.D1 = GetIOSignal(_Mem, "D1");
                        m_WaterPressModel.D2 = GetIOSignal(_Mem, "D2");
                        m_WaterPressModel.D3 = GetIOSignal(_Mem, "D3");
                        m_WaterPressModel.D4 = GetIOSignal(_Mem, "D4");
                        m_WaterPressModel.D5 = GetIOSignal(_Mem, "D5");
                        m_WaterPressModel.D6 = GetIOSignal(_Mem, "D6");

                    }


                    // The BP signals are restricted to the machine of the first I/O signal, or
                    // machine 0 when there are no I/O parameters.
                    int machineId = 0;
                    if (m_WaterPressModel.IOChnParamItems.Count > 0)
                    {
                        machineId = m_WaterPressModel.IOChnParamItems[0].Signal.GetMachineID();
                    }

                    List<int> param = new List<int>() { 1 };

                    List<Signal> lstSignal = new List<Signal>();
                    m_OnlineSignalQuery.FindSignal(param, ref lstSignal, true, false);
                    // Keeps only signals of meterage type 5 on that machine; with fewer than four,
                    // BP1 and BP2 are not assigned.
                    List<Signal> lstBP = lstSignal.FindAll(F => F.GetMeterageType() == 5 && F.GetMachineID() == machineId);

                    if (lstBP.Count >= BPSignalCount)
                    {
                        m_WaterPressModel.BP1 = GetSignal(lstBP, _Mem, "BP1");
                        m_WaterPressModel.BP2 = GetSignal(lstBP, _Mem, "BP2");
                    }

                    MainPanel.InitSignal(sampleinfo.m_WriteIO);

                    // Disables the view's controls while sampling; EndSample turns them back on.
                    m_WaterPressView.SetControlStatus(false);
                }

            }

            return _ret;

        }

        /// <summary>
        /// IO
        /// </summary>
        private Signal GetIOSignal(CommonIniFile m_IniFile, string strChnId)
        {
            // Reads the data index stored under the Param key, 0 when absent, and returns the
            // first I/O parameter's signal with that index, or null when none matches.
            int dataindex = m_IniFile.ReadInt("Param", strChnId, 0);

            foreach (var var in m_WaterPressModel.IOChnParamItems)
            {
                if (var.Signal.GetDataIndex() == dataindex)
                {
                    return var.Signal;
                }
            }

            return null;


        }

        private Signal GetSignal(List<Signal> lstSignal, CommonIniFile m_IniFile,string strChnId)
        {
            int chnId = m_IniFile.ReadInt("Param", strChnId, 0);

            // An unmatched channel id falls back to the first signal; callers only get here with
            // at least four signals, so the list is not empty.
            Signal m_signal = lstSignal.Find(F => F.GetMacChnID() == chnId);

            if (m_signal == null)
            {
                m_signal = lstSignal[0];
            }
            return m_signal;
        }

        /// <summary>
        /// IO
        /// </summary>
        private void SetIOParam()
        {
            List<Channel.HardChannel> lstHardChannel = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(Channel.CHANNEL_STYLE.CHANNEL_IO);
            Algorithm.AnalysisTime analysisTime = m_MainController.GetOnlineAnalysisTime() as Algorithm.AnalysisTime;
            // With no I/O hard channels the model's I/O parameters are not replaced.
            if (lstHardChannel == null || lstHardChannel.Count == 0)
            {
                return;
            }
            List<WPFParam> lstWPF = new List<WPFParam>();
            foreach (Channel.HardChannel hardChannel in lstHardChannel)
            {
                if (hardChannel.IsIOChannel())
                {
                    List<Signal> lstSignal = analysisTime.GetSignalsBaseHardChannel(hardChannel);
                    if (lstSignal != null)
                    {
                        foreach (var var in lstSignal)
                        {
                            // Signals with no matching group are skipped, so the model can receive
                            // fewer parameters than there are I/O signals.
                            Group group = analysisTime.FindGroup(var.GetSignalType(), var.GetSerialNumber());
                            if (group != null)
                            {
                                WPFParam param = WPFParam.CreateWPFChannel(m_MainController, hardChannel, var, group);
                                lstWPF.Add(param);
                            }
                        }
                    }
                }
            }
            m_WaterPressModel.SetIOParam(lstWPF);
        }

        public override bool EndSample()
        {
            bool _ret = base.EndSample();
            CreateBPProject();
            MainPanel.EndSample();

            m_WaterPressView.SetControlStatus(true);
            return _ret;
        }

        private void CreateBPProject()
        {
            IProject iproject = m_MainController.GetIProject();
            if (iproject == null || iproject.GetActiveIRun() == null)
            {
                return;
            }
            string showName = iproject.GetActiveIRun().GetShowName();
            string fomt = "{0:000}";
            string interceptRunName = "";
            string interceptRunIRN = "";

            // Spans whose EndTime is 0 are skipped but still use up their number: with spans 0 and
            // 2 finished, the runs are numbered 001 and 003, each written to a folder named after
            // itself inside the project directory.
            for (int index = 0; index < m_WaterPressModel.BP12Time.Count; index++)
            {
                if (m_WaterPressModel.BP12Time[index].EndTime != 0)
                {
                    interceptRunName = string.Format(MultiLanguage.GetText(50547), showName, string.Format(fomt, index + 1));
                    interceptRunIRN = System.IO.Path.Combine(iproject.GetProjectDir(), interceptRunName, interceptRunName + MultiLanguage.GetText(1073));

                    iproject.IntercepteRun(interceptRunIRN, 0, m_WaterPressModel.BP12Time[index].StartTime, m_WaterPressModel.BP12Time[index].EndTime, true);
                }
            }
        }
    }
}
