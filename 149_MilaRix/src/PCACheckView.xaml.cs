/*
 * Shows a chart of time-domain modal-reference signals taken from the active run's spectrum
 * analysis, next to a checkbox list whose first row selects or clears all signals. While the
 * signals are gathered, the window, block size, overlap, averaging and exponent settings of the
 * first group that has reference signals are stored and then pushed into the chart. Checking rows
 * adds or removes chart lines for the active run. When averaging is on, a one-second timer waits
 * until the project stops computing, then makes the chart re-read its data and redraw once.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Algorithm;
using Common;
using Display;
using ObdeVio;
using System.Windows.Threading;
using System.Windows.Forms.Integration;


using System.ComponentModel;
using System.Runtime.CompilerServices;

using ZalneBex;
using ViewControl;

namespace MilaRix
{
    /// <summary>
    /// PCACheckView.xaml 的交互逻辑
    /// </summary>
    public partial class PCACheckView : UserControl
    {




        #region 界面初始化及成员变量声明

        private IProject m_Project;
        private IMainController m_MainController;
        private IBaseWindow m_Basewindow;

        /// <summary>
        /// Row Id i in the list refers to element i of this list.
        /// </summary>
        private List<Signal> m_lstSignal;
        private CommonControl m_FFTChart;
        /// <summary>
        /// Used as a one-shot timer: OnChannelItemClicked starts it and its own tick stops it.
        /// </summary>
        private DispatcherTimer m_RefreshTimer = null;

        /// <summary>
        /// These five settings keep their defaults when no group with reference signals is found.
        /// </summary>
        private WIN_TYPE m_WinType;
        private int m_nAnalysisBlockSize;
        private int m_Overlap;
        private AVERAGE_TYPE m_AvgType = AVERAGE_TYPE.AVERAGE_MODE_NONE;
        private float m_ExpValue = 0.0F;

        public PCACheckView(IMainController _MainController, IBaseWindow window)
        {
            InitializeComponent();
            m_Basewindow = window;
            m_MainController = _MainController;
            // m_Project must be set before InitUI, which reads the signals from it.
            m_Project = m_MainController.GetIProject();
            InitUI();
        }

        private void CreateTimer()
        {
            m_RefreshTimer = new DispatcherTimer();
            m_RefreshTimer.Interval = TimeSpan.FromSeconds(1);
            m_RefreshTimer.Tick += new EventHandler(m_RefreshTimer_Tick);
            // The timer starts out stopped.
            m_RefreshTimer.Stop();
        }

        /// <summary>
        /// While the project is computing, the tick returns without stopping the timer, so it tries
        /// again a second later.
        /// </summary>
        void m_RefreshTimer_Tick(object sender, EventArgs e)
        {
            if (m_MainController.GetIProject().IsComputing())
            {
                return;
            }
            m_FFTChart.SetParamValue("RegetData", true);
            m_FFTChart.RefreshChat();
            m_RefreshTimer.Stop();
        }

        private void InitUI()
        {
            // This call also fills the parameter fields that SetChartBaseParam sends, so it has to
            // run first.
            m_lstSignal = GetSpectrumRefSignal();

            CreateTimer();

            List<SignalCheckedItem> lstSignalItem = new List<SignalCheckedItem>();

            // The row with Id -1 sits at index 0 and acts as select-all; OnChannelItemClicked
            // relies on that position. With three signals the list holds four rows with Ids -1, 0,
            // 1 and 2.
            SignalCheckedItem sginalItem = new SignalCheckedItem();
            sginalItem.Id = -1;
            sginalItem.SignalName = ObdeVio.MultiLanguage.GetText(35372);
            sginalItem.IsSelect = false;
            lstSignalItem.Add(sginalItem);
            for (int i = 0; i < m_lstSignal.Count; i++)
            {
                sginalItem = new SignalCheckedItem();
                sginalItem.Id = i;
                sginalItem.Signal = m_lstSignal[i];
                sginalItem.SignalName = m_lstSignal[i].GetName();
                sginalItem.IsSelect = false;
                lstSignalItem.Add(sginalItem);
            }
            listBoxChannels.ItemsSource = lstSignalItem;
            CreateFFTChart();


            // A non-empty list means a group with reference signals was found, so the fields hold
            // loaded values.
            if (m_lstSignal.Count > 0)
            {
                SetChartBaseParam();
            }
        }

        /// <summary>
        /// Queries the "AnalysisModule" with "QueryAutoCal" and casts the returned value to bool.
        /// It returns when the module is absent or the query is not handled. When the value is
        /// false, the method calls itself again.
        /// </summary>
        private void AutoCal()
        {
            IModule analysisModule = m_Basewindow.GetModule("AnalysisModule");
            if (analysisModule == null)
            {
                return;
            }

            object getValue;
            object bRet;
            bool bdone = analysisModule.Process("QueryAutoCal", null, out getValue, out bRet);
            if (!bdone)
            {
                return;
            }
            bool bIsAutoCal = (bool)getValue;
            if (!bIsAutoCal)
            {
                AutoCal();
                return;
            }
        }

        /// <summary>
        /// Sends the loaded settings to the chart under its string keys.
        /// </summary>
        private void SetChartBaseParam()
        {
            m_FFTChart.SetParamValue("AnalysisBlockSize", m_nAnalysisBlockSize);
            m_FFTChart.SetParamValue("AvgType", m_AvgType);
            m_FFTChart.SetParamValue("Overlop", m_Overlap);
            m_FFTChart.SetParamValue("WinType", m_WinType);
            m_FFTChart.SetParamValue("ExpValue", m_ExpValue);
        }



        private void OnChannelItemClicked(object sender, RoutedEventArgs e)
        {
            CheckBox cbx = sender as CheckBox;
            if (cbx == null)
            {
                return;
            }
            SignalCheckedItem item = cbx.DataContext as SignalCheckedItem;
            if (item == null)
            {
                return;
            }
            // For select-all, the header row's state is copied to every signal row, and all lines
            // are changed together, tagged with the active run's serial number.
            if (item.Id < 0)
            {
                SignalCheckedItem firstItem = listBoxChannels.Items[0] as SignalCheckedItem;
                List<SignalInfo> lstSignal = new List<SignalInfo>();
                for (int i = 1; i < listBoxChannels.Items.Count; i++)
                {
                    SignalCheckedItem signalItem = listBoxChannels.Items[i] as SignalCheckedItem;
                    signalItem.IsSelect = firstItem.IsSelect;
                    lstSignal.Add(new SignalInfo(signalItem.Signal) { RunSerialNumber = m_Project.GetActiveRunInfo().RunSerialNumber });
                }
                m_FFTChart.ChangeSelectLine(lstSignal, firstItem.IsSelect);
            }
            else
            {
                // For a single row, that line is changed. The header is checked only when every
                // signal row is checked: with three signals, three checked gives 3 == 4 - 1
                // (true), and two checked gives false.
                SignalCheckedItem firstItem = listBoxChannels.Items[0] as SignalCheckedItem;//改变第一个通道的选中状态
                int curSelectedChannelCount = 0;
                for (int i = 1; i < listBoxChannels.Items.Count; i++)
                {
                    SignalCheckedItem signalItem = listBoxChannels.Items[i] as SignalCheckedItem;
                    if (signalItem.IsSelect)
                    {
                        curSelectedChannelCount++;
                    }
                }
                m_FFTChart.ChangeSelectLine(new SignalInfo(item.Signal) { RunSerialNumber = m_Project.GetActiveRunInfo().RunSerialNumber });
                firstItem.IsSelect = curSelectedChannelCount == listBoxChannels.Items.Count - 1;
            }
            // A refresh is scheduled only for averaged spectra, only when at least one line is
            // selected, and only when the click selected a row rather than cleared it.
            if (m_AvgType != AVERAGE_TYPE.AVERAGE_MODE_NONE && m_FFTChart.GetSelectSignal().Length > 0 && item.IsSelect == true)
            {
                AutoCal();
                m_RefreshTimer.Start();
            }
        }
        /// <summary>
        /// The ChatMaxMinChanged subscription made here is removed in Dispose. The field is
        /// assigned even when the control is not added to the container.
        /// </summary>
        private void CreateFFTChart()
        {
            CommonControl control = null;
            IParamControl projectCtrl;
            CreateViewPanel("499716D9-63DD-4FBA-854A-0AEE1FED679E", null, 300, 300, false, out control, out projectCtrl);

            if (control != null && projectCtrl != null && projectCtrl is UserControl)
            {
                Chat chat = control.GetChat();
                chat.ChatMaxMinChanged += control.SetPreViewMaxMin;
                control.Dock = System.Windows.Forms.DockStyle.Fill;
                fftContainerLayout.Controls.Add(control);
            }
            m_FFTChart = control;
        }

        /// <summary>
        /// The plugin manager is marked as being in analysis status and given the controller before
        /// GetBaseControl. The new chart then takes the controller's chart style, and the parameter
        /// control is bound to it.
        /// </summary>
        private void CreateViewPanel(string chatserialnumber, List<string> lstPrjControl, int nWidth, int nHeight, bool isProjectChat, out CommonControl baseControl, out IParamControl paramcontrol)
        {
            baseControl = null;
            paramcontrol = null;
            ChatPluginManage pluginManage = new ChatPluginManage();
            pluginManage.m_isAnalysisStatus = true;
            pluginManage.m_MainController = m_MainController;
            pluginManage.GetBaseControl(chatserialnumber, nWidth, nHeight, lstPrjControl, isProjectChat, out baseControl, out paramcontrol);
            baseControl.GetChat().SetStyleParam(m_MainController.GetChartStyle().GetStyle());
            paramcontrol.SetChat(baseControl.GetChat(), baseControl);
        }

        /// <summary>
        /// Returns an empty list when there is no project or active run. Only groups with at least
        /// one reference signal contribute, and settings are taken from the first such group alone.
        /// A signal found in several groups is added once per group.
        /// </summary>
        private List<Signal> GetSpectrumRefSignal()
        {
            List<Signal> lstSignal = new List<Signal>();
            if (m_Project == null || m_Project.GetActiveIRun() == null)
            {
                return lstSignal;
            }
            bool bLoad = false;
            Analysis spectrumAnalysis = m_Project.GetActiveIRun().GetAnalysis("85D1EA8B-AEF5-4FF3-9EAF-F9436E94C21F");
            if (spectrumAnalysis != null)
            {
                foreach (SpectrumGroup group in spectrumAnalysis.GetAllGroup())
                {
                    if (group != null)
                    {
                        TrigTimeAlgorithm trigTimeAnalysis = group.GetTrigTimeAlgorithm();
                        if (trigTimeAnalysis.GetAllRefSignal().Count > 0)
                        {
                            if (!bLoad)
                            {
                                TrigTimeSignal trigTimeSig = trigTimeAnalysis.GetAllRefSignal()[0];
                                m_WinType = trigTimeSig.GetTrigTimeAttri().m_WindowParam.m_nWinType;
                                m_nAnalysisBlockSize = group.m_nAnalysisBlockSize;
                                m_Overlap = group.Overlap;
                                m_AvgType = group.AverageType;
                                m_ExpValue = group.ExpValue;
                                bLoad = true;
                            }
                            foreach (Signal signal in group.GetSourceList())
                            {
                                if (signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TIME && signal.IsModalRef())
                                {
                                    lstSignal.Add(signal);
                                }
                            }
                        }
                    }
                }
            }
            return lstSignal;
        }


        #endregion

        /// <summary>
        /// The module's OnCloseModule calls this. It stops the timer, detaches the chart handler,
        /// closes the chart and releases the WinForms container and its host.
        /// </summary>
        public void Dispose()
        {
            m_RefreshTimer.Stop();
            m_RefreshTimer = null;

            Chat chat = m_FFTChart.GetChat();
            if (chat != null)
            {
                chat.ChatMaxMinChanged -= m_FFTChart.SetPreViewMaxMin;
                chat = null;
            }
            if (m_FFTChart != null)
            {
                m_FFTChart.CloseChat();
                fftContainerLayout.Controls.Remove(m_FFTChart);
                m_FFTChart = null;
            }
            if (fftContainerLayout != null && !fftContainerLayout.IsDisposed)
            {
                fftContainerLayout.Dispose();
                fftContainerLayout = null;
            }
            if (ffthost != null)
            {
                ffthost.Dispose();
                ffthost = null;
            }
        }
    }

    /// <summary>
    /// Row model for the checkbox list. IsSelect raises PropertyChanged, so rows changed in code,
    /// such as during select-all, notify their listeners.
    /// </summary>
    internal class SignalCheckedItem : INotifyPropertyChanged
    {
        bool m_isSelected = false;
        public bool IsSelect
        {
            get
            {
                return m_isSelected;
            }
            set
            {
                m_isSelected = value;
                OnPropertyChanged("IsSelect");
            }
        }
        public string SignalName { get; set; }
        public int Id { get; set; }

        public Signal Signal { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
