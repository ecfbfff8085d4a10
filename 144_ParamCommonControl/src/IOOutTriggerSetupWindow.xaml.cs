/*
 * Shows the IO output signals that the store parameters already bind to a trigger, as rows in the
 * grid, each paired with its condition and the name of its analog time signal. SetSearchInstrument
 * must be called first, because it stores the channel manager, analysis, trigger and condition
 * list that every other method reads. From there, GetUsedIOSignal picks the trigger's output
 * signals that appear in the store parameters, and InitUI passes them through
 * GetModelSpectrumSignal into ioSignalGrid.InitDataGrid. GetAllIOOutputSignal gathers the output
 * signals of all IO hardware channels for each row's choices.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Automation;
using ObdeVio;
using Channel;
using Common;
using Algorithm;
using ParamCommonControl.IOTrig;
using System.Runtime.InteropServices;

namespace ParamCommonControl
{
    [ComVisible(false)]
    /// <summary>
    /// IOOutTriggerSetupWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IOOutTriggerSetupWindow : Window
    {
        public IOOutTriggerSetupWindow()
        {
            InitializeComponent();
        }
        #region Fields
        /// <summary>
        /// Time signals of the output trigger, loaded in InitUI and handed to the grid together
        /// with the rows.
        /// </summary>
        private List<TimeSignal> m_lstSignal;
        /// <summary>
        /// Output IO signals already recorded in the store parameters, filled by GetUsedIOSignal
        /// and turned into one grid row each.
        /// </summary>
        private List<IOBaseSignal> m_lstIOSignal = new List<IOBaseSignal>();
        private IMainController m_MainController;
        private GroupChannelManage m_GroupChannelManage;
        private AnalysisTime m_analysis;
        private IOOutputTrig m_IOOutputTrig;
        private List<IOOutputBindTrigChnCondition> m_lstIOTriggerCondition;
        
        #endregion

        #region Methods
        /// <summary>
        /// The fields are assigned before GetUsedIOSignal and InitUI run, since both read them, and
        /// the used-signal list has to exist before InitUI builds rows from it.
        /// </summary>
        public void SetSearchInstrument(GroupChannelManage manage, AnalysisTime _analysis, IOOutputTrig _IOOutputTrig, List<IOOutputBindTrigChnCondition> lstTrigCondition, IMainController maincontroller)
        {
            m_analysis = _analysis;
            m_MainController = maincontroller;
            m_GroupChannelManage = manage;
            m_IOOutputTrig = _IOOutputTrig;
            //读取已使用的IO数字通道
            m_lstIOTriggerCondition = lstTrigCondition;
            m_lstIOSignal = GetUsedIOSignal();
            InitUI();
        }
        public List<IOBaseSignal> GetUsedIOSignal()
        {
            List<IOBaseSignal> lstSignal = new List<IOBaseSignal>();
            // Use is tested against the conditions held in the store parameters, not against the
            // lstTrigCondition argument; a signal counts as used when any entry matches both its
            // data index and its channel key.
            List<IOOutputBindTrigChnCondition> m_lstUsedSignal = m_GroupChannelManage.m_SoftSampleParam.m_StartStoreParam.m_IOOutputSignalTrig;
            List<IOBaseSignal> m_lstIOInStep = m_IOOutputTrig.GetAllIOOutputSignal();
            bool bn = false;
            m_lstIOInStep.ForEach(ioSignal =>
            {
                IOChnAttri attr = ioSignal.GetIOAttri();

                ///判断是否已经被使用过
                bn = m_lstUsedSignal.Where(s =>  s.m_IOIndex == ioSignal.GetDataIndex()
                && s.m_IOChn.IsSame(ioSignal.GetChannelKey())).ToList().Count > 0;
                if (bn)
                {
                    lstSignal.Add(ioSignal);
                }
            });
            return lstSignal;
        }
        public void Dispose()
        {
            ioSignalGrid.Dispose();
        }
        private void InitUI()
        {
            m_lstSignal = m_IOOutputTrig.GetAllTimeSignal();
            List<IOSpectrumSignal> lstSpectrumSignal = GetModelSpectrumSignal(m_lstIOTriggerCondition, m_lstIOSignal);
            ioSignalGrid.InitDataGrid(lstSpectrumSignal, m_lstSignal, this, m_GroupChannelManage, m_MainController);
        }
        public List<IOSpectrumSignal> GetModelSpectrumSignal(List<IOOutputBindTrigChnCondition> ioConditions, List<IOBaseSignal> ioSignals)
        {
            List<IOSpectrumSignal> lstSpectrumSignal = new List<IOSpectrumSignal>();
            ioSignals.ForEach(F =>
            {
                // A fresh condition is the fallback when nothing matches; otherwise the first
                // entry with the same data index and channel key wins, and break keeps later
                // duplicates from replacing it.
                IOOutputBindTrigChnCondition ioCondition = new IOOutputBindTrigChnCondition();
                for (int i = 0; i < ioConditions.Count; i++)
                {
                    if (ioConditions[i].m_IOIndex == F.GetDataIndex() && ioConditions[i].m_IOChn.IsSame(F.GetChannelKey()))
                    {
                        ioCondition = ioConditions[i];
                        break;
                    }
                }

                List<TimeSignal> lstTimeSignal = m_IOOutputTrig.GetAllTimeSignal();
                // With no time signals this placeholder supplies the row's name; with time signals
                // but none on the condition's analog channel, FirstOrDefault gives null and
                // MultiLanguage text 31202 is shown.
                TimeSignal timeSignal = new TimeSignal();
                if (lstTimeSignal.Count > 0 && lstTimeSignal!=null)
                    timeSignal = lstTimeSignal.Where(s => ioCondition.m_AnalogChn.IsSame(s.GetChannelKey())).FirstOrDefault();
                
                string analogChn = "";
                if (timeSignal == null)
                {
                    analogChn = MultiLanguage.GetText(31202);
                }
                else
                {
                    analogChn = timeSignal.GetName();
                }
                IOSpectrumSignal model = new IOSpectrumSignal()
                {
                    SelectedSignalText = F.GetName(),
                    SelectedIOCondition = ioCondition,
                    analogChn = analogChn,
                };
                // Each row gets the full time-signal list and all IO output signals so it can
                // offer choices beyond its own binding; the output list is rebuilt once per row.
                model.SetParam(lstTimeSignal, GetAllIOOutputSignal());
                model.InitSpectrumSignal();
                lstSpectrumSignal.Add(model);
            });
            return lstSpectrumSignal;
        }
        /// <summary>
        /// 获取所有的IO输出信号
        /// </summary>
        /// <returns></returns>
        public List<IOBaseSignal> GetAllIOOutputSignal()
        {
            List<IOBaseSignal> lstIOOutputSignal = new List<IOBaseSignal>();
            List<HardChannel> ioChannels = m_GroupChannelManage.GetIOChannel();
            for (int i = 0; i < ioChannels.Count; i++)
            {
                HardChannel hardchannel = ioChannels[i];
                List<Signal> lstSignalInHardChn = m_analysis.GetSignalsBaseHardChannel(hardchannel);
                for (int j = 0; j < lstSignalInHardChn.Count; j++)
                {
                    // Every signal on an IO hardware channel is handled as an IOBaseSignal, and
                    // only those reporting IsOutSignal are kept, in channel order and then signal
                    // order.
                    IOBaseSignal signal = lstSignalInHardChn[j] as IOBaseSignal;
                    if (signal.IsOutSignal())
                    {
                        lstIOOutputSignal.Add(signal);
                    }
                }
            }
            return lstIOOutputSignal;
        }
        #endregion

    }
}
