/*
 * Lets the user edit the sweep settings held by a TuneGroup and pick, for each measurement node of
 * the chosen project, which signal-source channel drives it. SetParam stores the group and
 * controller and runs Init, which subscribes to link changes, collects the available signal-source
 * channels, builds one grid row per node, fills the text boxes from the group and restores saved
 * channel choices. Each text box writes back to the group on lost focus or Enter, and edits
 * cascade: centre frequency or damping recompute start and end, those recompute the ratio, and
 * ratio and step count recompute each other. The confirm button checks every setting, then saves
 * the choices both to the tune config manager and to the group.
 */
using System;
using System.Collections.Generic;
using FenbeVel;
using Common;
using Channel;
using MilaRix;
using System.Windows.Controls;
using ObdeVio;
using ParamCommonControl;

namespace Algorithm
{
    /// <summary>
    /// TuneInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TuneInfoWindow : DHWindow, AnalysisMainForm
    {
        /// <summary>
        /// Set only by SetParam; Init and every handler that reaches hardware or online queries
        /// depend on it, so SetParam must run before the window is used.
        /// </summary>
        private IMainController m_MainController;
        /// <summary>
        /// Holds the real values; the text boxes are only views, and rejected input is reverted to
        /// whatever this group reports.
        /// </summary>
        private TuneGroup m_TuneGroup;
        /// <summary>
        /// Channels that can be chosen as a signal source. Every row in m_lstNewSignalSourceParam
        /// points at this same list instance, so clearing and refilling it also changes the choices
        /// offered by existing rows.
        /// </summary>
        private List<WPFExtraSignal> m_lstExtraSignal;
        /// <summary>
        /// One row per SpiritCfg of the chosen project; bound to dgSignalSource and read by the
        /// confirm button.
        /// </summary>
        private List<NewSignalSourceParam> m_lstNewSignalSourceParam;
        /// <summary>
        /// Stops ShowWindow from calling Show again while the window is already up; reset whenever
        /// the window becomes hidden.
        /// </summary>
        private bool m_IsShow;

        /// <summary>
        /// Only builds the XAML controls; nothing is loaded until SetParam is called.
        /// </summary>
        public TuneInfoWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both fields are assigned before Init because Init and the methods it calls read them.
        /// </summary>
        public void SetParam(TuneGroup _TuneGroup, IMainController _MainController)
        {
            m_MainController = _MainController;
            m_TuneGroup = _TuneGroup;
            Init();
        }

        public void SetInterface(Analysis _analysis, ILookupSignal _ilookupSignal, IProject _iproject)
        {

        }

        /// <summary>
        /// Order matters: the channel list is filled before the rows are built because each row
        /// takes a reference to it, and InitUI runs last because UpdateItemsControl matches saved
        /// choices against both lists.
        /// </summary>
        private void Init()
        {
            m_lstExtraSignal = new List<WPFExtraSignal>();
            m_lstNewSignalSourceParam = new List<NewSignalSourceParam>();
            this.m_IsShow = false;
            this.IsVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(TuneWindow_IsVisibleChanged);
            // Each call to Init adds another subscription, so calling SetParam twice would make
            // MacLinkChanged run twice per event.
            this.m_MainController.GetHardWareCtrl().MacLinkChanged += new EventHandler<EventArgs>(MacLinkChanged);
            InitExtraSignalSource();
            InitNewExtraSignalSource();
            InitUI();
        }

        /// <summary>
        /// Both lists are rebuilt, but UpdateItemsControl is not rerun here, so recreated rows do
        /// not get the saved channel choices reapplied.
        /// </summary>
        private void MacLinkChanged(object sender, EventArgs e)
        {
            InitExtraSignalSource();
            InitNewExtraSignalSource();
        }

        /// <summary>
        /// Clears the flag however the window was hidden, not only through HideWindow, so the next
        /// ShowWindow call shows it again.
        /// </summary>
        private void TuneWindow_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (!IsVisible)
            {
                m_IsShow = false;
            }
        }

        public System.Windows.Controls.UserControl GetUserControl()
        {
            return null;
        }

        /// <summary>
        /// Removing a handler that is not attached does nothing, so removing first keeps each
        /// handler attached exactly once however often InitUI runs.
        /// </summary>
        private void InitUI()
        {
            RemoveEvent();
            txtShowValue.Text = m_TuneGroup.GetShowValue().ToString();
            txtCenterFreq.Text = m_TuneGroup.GetCenterFreq().ToString();
            txtDamping.Text = m_TuneGroup.GetDamping().ToString();
            txtStepCount.Text = m_TuneGroup.GetStepCount().ToString();
            txtStandTime.Text = m_TuneGroup.GetStandTime().ToString();
            txtStartFreq.Text = m_TuneGroup.GetStartFreq().ToString();
            txtEndFreq.Text = m_TuneGroup.GetEndFreq().ToString();
            txtRatio.Text = m_TuneGroup.GetRatio().ToString();
            txtCurrentFreq.Text = m_TuneGroup.GetCurrentFreq().ToString();
            txtMageValue.Text = m_TuneGroup.GetMageValue().ToString();
            // Runs after the group values are shown, so an accepted tune result replaces the
            // displayed centre frequency; only the text changes, and the group keeps its own value
            // until the box loses focus or gets Enter.
            UpdateControlByAcceptTuneInfo();
            UpdateItemsControl();
            AddEvent();
        }

        private void UpdateControlByAcceptTuneInfo()
        {
            // With no accepted tune info the box keeps the group's centre frequency.
            TuneInfo tmpTuneInfo = ModalSystemMgr.Instance.TuneModuleCfgMgr.GetAcceptTuneInfo();
            if(tmpTuneInfo == null)
            {
                return;
            }
            txtCenterFreq.Text = tmpTuneInfo.GetModalSingleShape().Frequency.ToString();
        }

        /// <summary>
        /// Keeps a channel only if it has the SIGNAL_SOURCE style, reports IsSignalSource and has a
        /// signal in the online analysis; null groups, empty channel lists and channels without a
        /// signal are skipped.
        /// </summary>
        private void InitExtraSignalSource()
        {
            // Cleared in place rather than replaced, because existing rows hold this same list.
            m_lstExtraSignal.Clear();
            List<ChannelGroup> lstChannelGroup = m_MainController.GetOnLineGroupChannelManage().GetAllChannelGroup();
            foreach (ChannelGroup tmpChannelGroup in lstChannelGroup)
            {
                if (tmpChannelGroup == null)
                {
                    continue;
                }
                List<HardChannel> tmpDevices = tmpChannelGroup.GetChannelBaseChannelStyle(Channel.CHANNEL_STYLE.SIGNAL_SOURCE);
                if (tmpDevices == null || tmpDevices.Count == 0)
                {
                    continue;
                }
                foreach (HardChannel tmpHardChannel in tmpDevices)
                {
                    if (!tmpHardChannel.IsSignalSource())
                    {
                        continue;
                    }
                    Channel_Key channelKey = new Channel_Key(tmpHardChannel);
                    Signal tmpSignal = (m_MainController.GetOnlineAnalysisTime() as IAnalysisTime).GetSignalBaseHardChannel(tmpHardChannel);
                    if (tmpSignal == null)
                    {
                        continue;
                    }
                    WPFExtraSignal tmpExtraSignal = new WPFExtraSignal()
                    {
                        Signal = tmpSignal,
                        ChannelName = tmpSignal.GetName(),
                        Channel = tmpHardChannel,
                        ChnGroup = tmpChannelGroup
                    };
                    m_lstExtraSignal.Add(tmpExtraSignal);
                }
            }
        }

        /// <summary>
        /// Returns before Clear when no project is chosen, so the previous rows and grid binding
        /// stay as they were.
        /// </summary>
        private void InitNewExtraSignalSource()
        {
            SpiritProject tmpSpiritproject = ModalSystemMgr.Instance.SpiritModuleMgr.GetChosenSpiritProject();
            if(tmpSpiritproject == null)
            {
                return;
            }
            m_lstNewSignalSourceParam.Clear();
            List<SpiritCfg> lstSpiritCfg = tmpSpiritproject.SpiritCfgItems;
            NewSignalSourceParam tmpNewSignalSourceParam;
            foreach(SpiritCfg tmpSpiritCfg in lstSpiritCfg)
            {
                tmpNewSignalSourceParam = new NewSignalSourceParam();
                tmpNewSignalSourceParam.MeaNode = tmpSpiritCfg.MeaNodeID;
                tmpNewSignalSourceParam.SpiritCfg = tmpSpiritCfg;
                // Row caption is a localized prefix followed by the node id.
                tmpNewSignalSourceParam.ShowText = ObdeVio.MultiLanguage.GetText(41222) + tmpSpiritCfg.MeaNodeID;
                // Shares the one channel list instead of copying it, so every row offers the same
                // choices.
                tmpNewSignalSourceParam.WPFExtraSignalItems = m_lstExtraSignal;
                m_lstNewSignalSourceParam.Add(tmpNewSignalSourceParam);
            }
            // Setting null first makes the grid re-read the rows; assigning the same list instance
            // again would not count as a change to the property.
            dgSignalSource.ItemsSource = null;
            dgSignalSource.ItemsSource = m_lstNewSignalSourceParam;
        }

        /// <summary>
        /// Restores saved channel choices into the rows from the config manager's ChannelItems, the
        /// list the confirm button writes. An empty list leaves every row unselected.
        /// </summary>
        private void UpdateItemsControl()
        {
            List<PurityChannelItem> lstPurityChannel = ModalSystemMgr.Instance.TuneModuleCfgMgr.ChannelItems;
            if(lstPurityChannel.Count == 0)
            {
                return;
            }
            for (int i = 0; i < m_lstNewSignalSourceParam.Count; i++)
			{
                int nMeaNode = m_lstNewSignalSourceParam[i].MeaNode;
                PurityChannelItem tmpPurityChannelItem = null;
                // There is no break, so when several saved items share a node the last one wins.
                foreach(PurityChannelItem item in lstPurityChannel)
                {
                    if(item.GetMeaNode() == nMeaNode)
                    {
                        tmpPurityChannelItem = item;
                    }
                }
                if(tmpPurityChannelItem == null)
                {
                    continue;
                }
                // A channel matches when machine, channel and cell ids all equal the saved item;
                // it then gets a SignalSourceParam exactly as a manual pick would, and again the
                // last match wins.
                foreach(WPFExtraSignal item in m_lstNewSignalSourceParam[i].WPFExtraSignalItems)
                {
                    if (item.Signal.GetMachineID() == tmpPurityChannelItem.GetMachineId() &&
                    item.Signal.GetMacChnID() == tmpPurityChannelItem.GetChannelId() &&
                    item.Signal.GetMacCellID() == tmpPurityChannelItem.GetCellId())
                    {
                        m_lstNewSignalSourceParam[i].SelectExtraSignal = item;
                        m_lstNewSignalSourceParam[i].SignalSourceParam = ChangeSignalSourceParam(item);
                    }
                }
			}
		}

        /// <summary>
        /// Builds a fresh helper on each call, set up with the hardware control, the controller and
        /// whether a new signal source exists, and lets it create the parameters for the chosen
        /// signal, channel and group.
        /// </summary>
        private SignalSourceParam ChangeSignalSourceParam(WPFExtraSignal wpfExtraSignal)
        {
            Signal tmpSignal = wpfExtraSignal.Signal;
            HardChannel tmpHardChannel = wpfExtraSignal.Channel;
            ChannelGroup tmpChannelGroup = wpfExtraSignal.ChnGroup;
            SignalSourceHelper helper = new SignalSourceHelper();
            helper.SetParam(this.m_MainController.GetHardWareCtrl(), this.m_MainController);
            helper.SetIsExistNewSignalSource(this.m_MainController.GetHardWareCtrl().IsExistNewSignalSource());
            SignalSourceParam tmpSignalSourceParam = helper.CreateSignalSourceParam(tmpSignal, tmpHardChannel, tmpChannelGroup);
            return tmpSignalSourceParam;
        }

        private void RemoveEvent()
        {
            this.txtCenterFreq.LostFocus -= new System.Windows.RoutedEventHandler(txtCenterFreq_LostFocus);
            this.txtCenterFreq.KeyDown -= new System.Windows.Input.KeyEventHandler(txtCenterFreq_KeyDown);
            this.txtDamping.LostFocus -= new System.Windows.RoutedEventHandler(txtDamping_LostFocus);
            this.txtDamping.KeyDown -= new System.Windows.Input.KeyEventHandler(txtDamping_KeyDown);
            this.txtStepCount.LostFocus -= new System.Windows.RoutedEventHandler(txtStepCount_LostFocus);
            this.txtStepCount.KeyDown -= new System.Windows.Input.KeyEventHandler(txtStepCount_KeyDown);
            this.txtStandTime.LostFocus -= new System.Windows.RoutedEventHandler(txtStandTime_LostFocus);
            this.txtStandTime.KeyDown -= new System.Windows.Input.KeyEventHandler(txtStandTime_KeyDown);
            this.txtStartFreq.LostFocus -= new System.Windows.RoutedEventHandler(txtStartFreq_LostFocus);
            this.txtStartFreq.KeyDown -= new System.Windows.Input.KeyEventHandler(txtStartFreq_KeyDown);
            this.txtEndFreq.LostFocus -= new System.Windows.RoutedEventHandler(txtEndFreq_LostFocus);
            this.txtEndFreq.KeyDown -= new System.Windows.Input.KeyEventHandler(txtEndFreq_KeyDown);
            this.txtRatio.LostFocus -= new System.Windows.RoutedEventHandler(txtRatio_LostFocus);
            this.txtRatio.KeyDown -= new System.Windows.Input.KeyEventHandler(txtRatio_KeyDown);
            this.txtMageValue.LostFocus -= new System.Windows.RoutedEventHandler(txtMageValue_LostFocus);
            this.txtMageValue.KeyDown -= new System.Windows.Input.KeyEventHandler(txtMageValue_KeyDown);
        }

        private void AddEvent()
        {
            this.txtCenterFreq.LostFocus += new System.Windows.RoutedEventHandler(txtCenterFreq_LostFocus);
            this.txtCenterFreq.KeyDown += new System.Windows.Input.KeyEventHandler(txtCenterFreq_KeyDown);
            this.txtDamping.LostFocus += new System.Windows.RoutedEventHandler(txtDamping_LostFocus);
            this.txtDamping.KeyDown += new System.Windows.Input.KeyEventHandler(txtDamping_KeyDown);
            this.txtStepCount.LostFocus += new System.Windows.RoutedEventHandler(txtStepCount_LostFocus);
            this.txtStepCount.KeyDown += new System.Windows.Input.KeyEventHandler(txtStepCount_KeyDown);
            this.txtStandTime.LostFocus += new System.Windows.RoutedEventHandler(txtStandTime_LostFocus);
            this.txtStandTime.KeyDown += new System.Windows.Input.KeyEventHandler(txtStandTime_KeyDown);
            this.txtStartFreq.LostFocus += new System.Windows.RoutedEventHandler(txtStartFreq_LostFocus);
            this.txtStartFreq.KeyDown += new System.Windows.Input.KeyEventHandler(txtStartFreq_KeyDown);
            this.txtEndFreq.LostFocus += new System.Windows.RoutedEventHandler(txtEndFreq_LostFocus);
            this.txtEndFreq.KeyDown += new System.Windows.Input.KeyEventHandler(txtEndFreq_KeyDown);
            this.txtRatio.LostFocus += new System.Windows.RoutedEventHandler(txtRatio_LostFocus);
            this.txtRatio.KeyDown += new System.Windows.Input.KeyEventHandler(txtRatio_KeyDown);
            this.txtMageValue.LostFocus += new System.Windows.RoutedEventHandler(txtMageValue_LostFocus);
            this.txtMageValue.KeyDown += new System.Windows.Input.KeyEventHandler(txtMageValue_KeyDown);
        }

        /// <summary>
        /// The row's parameters are cleared first so that clearing the combo box leaves the row
        /// without parameters, which the confirm button rejects.
        /// </summary>
        private void cmbExtraSignal_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            NewSignalSourceParam tmpNewSignalSourceParam = (sender as ComboBox).DataContext as NewSignalSourceParam;
            if(tmpNewSignalSourceParam != null)
            {
                tmpNewSignalSourceParam.SignalSourceParam = null;
            }
            WPFExtraSignal extraSignal = (sender as ComboBox).SelectedItem as WPFExtraSignal;
            if (extraSignal == null)
            {
                return;
            }
            tmpNewSignalSourceParam.SelectExtraSignal = extraSignal;
            tmpNewSignalSourceParam.SignalSourceParam = ChangeSignalSourceParam(extraSignal);
        }

        /// <summary>
        /// Same pattern as the other boxes: text that does not parse, or a value of zero or less,
        /// is replaced by the group's current value and nothing is stored.
        /// </summary>
        private void txtCenterFreq_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            string strText = this.txtCenterFreq.Text;
            float fVal = 0.0f;
            bool bRes = System.Single.TryParse(strText, out fVal);
            if (bRes == false || fVal <= 0.0f)
            {
                this.txtCenterFreq.Text = m_TuneGroup.GetCenterFreq().ToString();
                return;
            }
            // After storing, start and end are recomputed from the new centre, which in turn
            // recomputes the ratio.
            m_TuneGroup.SetCenterFreq(fVal);
            CalStartEndFreq();
        }

        /// <summary>
        /// Enter applies the value just as losing focus does; the sender is not null, so the full
        /// cascade runs.
        /// </summary>
        private void txtCenterFreq_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                txtCenterFreq_LostFocus(sender, e);
            }
        }

        private void txtDamping_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            string strText = this.txtDamping.Text;
            float fVal = 0.0f;
            bool bRes = System.Single.TryParse(strText, out fVal);
            // Damping must lie in (0, 1]. At exactly 1 the computed start frequency is 0, which
            // the start box rejects, so the old start frequency stays.
            if (bRes == false || fVal <= 0.0f || fVal > 1.0f)
            {
                this.txtDamping.Text = m_TuneGroup.GetDamping().ToString();
                return;
            }
            m_TuneGroup.SetDamping(fVal);
            CalStartEndFreq();
        }

        private void txtDamping_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                txtDamping_LostFocus(sender, e);
            }
        }

        private void txtStepCount_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            string strText = this.txtStepCount.Text;
            int nVal = 0;
            bool bRes = System.Int32.TryParse(strText, out nVal);
            if (bRes == false || nVal <= 0)
            {
                this.txtStepCount.Text = m_TuneGroup.GetStepCount().ToString();
                return;
            }
            m_TuneGroup.SetStepCount(nVal);
            // A null sender means the call came from CalStepCount; skipping CalRatio then stops
            // step count and ratio from recomputing each other without end.
            if (sender != null)
            {
                CalRatio();
            }
        }

        private void txtStepCount_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                txtStepCount_LostFocus(sender, e);
            }
        }

        private void txtStandTime_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            string strText = this.txtStandTime.Text;
            float fVal = 0.0f;
            bool bRes = System.Single.TryParse(strText, out fVal);
            if (bRes == false || fVal <= 0)
            {
                this.txtStandTime.Text = m_TuneGroup.GetStandTime().ToString();
                return;
            }
            // Stand time only needs to be positive and triggers no recalculation.
            m_TuneGroup.SetStandTime(fVal);
        }

        private void txtStandTime_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if(e.Key == System.Windows.Input.Key.Enter)
            {
                txtStandTime_LostFocus(sender, e);
            }
        }

        private void txtStartFreq_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            string strText = this.txtStartFreq.Text;
            float fVal = 0.0f;
            bool bRes = System.Single.TryParse(strText, out fVal);
            if (bRes == false || fVal <= 0.0f)
            {
                this.txtStartFreq.Text = m_TuneGroup.GetStartFreq().ToString();
                return;
            }
            // CalRatio reads both stored frequencies, so when CalStartEndFreq runs this first call
            // still sees the old end frequency; the call that follows from the end box gives the
            // final ratio.
            m_TuneGroup.SetStartFreq(fVal);
            CalRatio();
        }

        private void txtStartFreq_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if(e.Key == System.Windows.Input.Key.Enter)
            {
                txtStartFreq_LostFocus(sender, e);
            }
        }

        private void txtEndFreq_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            string strText = this.txtEndFreq.Text;
            float fVal = 0.0f;
            bool bRes = System.Single.TryParse(strText, out fVal);
            if (bRes == false || fVal <= 0.0f)
            {
                this.txtEndFreq.Text = m_TuneGroup.GetEndFreq().ToString();
                return;
            }
            m_TuneGroup.SetEndFreq(fVal);
            CalRatio();
        }

        private void txtEndFreq_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if(e.Key == System.Windows.Input.Key.Enter)
            {
                txtEndFreq_LostFocus(sender, e);
            }
        }

        private void txtRatio_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            string strText = this.txtRatio.Text;
            float fVal = 0.0f;
            bool bRes = System.Single.TryParse(strText, out fVal);
            if (bRes == false || fVal <= 0.0f)
            {
                this.txtRatio.Text = m_TuneGroup.GetRatio().ToString();
                return;
            }
            m_TuneGroup.SetRatio(fVal);
            // A null sender means the call came from CalRatio, so the step count is left alone to
            // break the loop between the two.
            if (sender != null)
            {
                CalStepCount();
            }
        }

        private void txtRatio_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if(e.Key == System.Windows.Input.Key.Enter)
            {
                txtRatio_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// The value only needs to be positive and is stored without recalculation.
        /// </summary>
        private void txtMageValue_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            string strText = this.txtMageValue.Text;
            float fVal = 0.0f;
            bool bRes = System.Single.TryParse(strText, out fVal);
            if (bRes == false || fVal <= 0.0f)
            {
                this.txtMageValue.Text = m_TuneGroup.GetMageValue().ToString();
                return;
            }
            m_TuneGroup.SetMageValue(fVal);
        }

        private void txtMageValue_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if(e.Key == System.Windows.Input.Key.Enter)
            {
                txtMageValue_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Example: centre 100 and damping 0.1 give start 100 × 0.9 = 90 and end 100 × 1.1 = 110.
        /// The results are written to the boxes and pushed through their lost-focus handlers, so
        /// the usual checks apply and a rejected value restores the old one.
        /// </summary>
        private void CalStartEndFreq()
        {
            float fStartFreq = m_TuneGroup.GetCenterFreq() * (1 - m_TuneGroup.GetDamping());
            float fEndFreq = m_TuneGroup.GetCenterFreq() * (1 + m_TuneGroup.GetDamping());
            this.txtStartFreq.Text = fStartFreq.ToString();
            this.txtEndFreq.Text = fEndFreq.ToString();
            // Null senders mark these as internal calls; the start and end handlers still call
            // CalRatio for any sender.
            txtStartFreq_LostFocus(null, null);
            txtEndFreq_LostFocus(null, null);
        }

        private void CalRatio()
        {
            // Example: start 90, end 110, 20 steps give a ratio of (110 − 90) / 20 = 1. If end is
            // below start the ratio is negative, and the ratio box rejects it and restores the old
            // text.
            float fValue = (m_TuneGroup.GetEndFreq() - m_TuneGroup.GetStartFreq()) / (m_TuneGroup.GetStepCount());
            this.txtRatio.Text = fValue.ToString();
            txtRatio_LostFocus(null, null);
        }

        private void CalStepCount()
        {
            // The cast truncates: start 90, end 110 and ratio 3 give 20 / 3 = 6.67, so 6 steps. A
            // ratio wider than the range gives 0, which the step-count box rejects.
            float fValue = (int)((m_TuneGroup.GetEndFreq() - m_TuneGroup.GetStartFreq()) / m_TuneGroup.GetRatio());
            this.txtStepCount.Text = fValue.ToString();
            txtStepCount_LostFocus(null, null);
        }

        /// <summary>
        /// Display only; the value is not stored in the group.
        /// </summary>
        public void ShowValue(float val)
        {
            txtShowValue.Text = val.ToString();
        }

        /// <summary>
        /// Display only, like ShowValue.
        /// </summary>
        public void ShowFreq(float val)
        {
            txtCurrentFreq.Text = val.ToString();
        }

        /// <summary>
        /// Clears the flag before hiding so a later ShowWindow call shows the window again.
        /// </summary>
        private void HideWindow()
        {
            m_IsShow = false;
            this.Hide();
        }

        /// <summary>
        /// Show is called only while the flag is false, so repeated calls while the window is up do
        /// nothing.
        /// </summary>
        public void ShowWindow()
        {
            if (!m_IsShow)
            {
                m_IsShow = true;
                Show();
            }
        }

        /// <summary>
        /// Locks the setting boxes and the confirm button while sampling, and unlocks them when
        /// called with false.
        /// </summary>
        public void SetControlStatus(bool IsSampling)
        {
            txtDamping.IsEnabled = !IsSampling;
            txtStepCount.IsEnabled = !IsSampling;
            txtStandTime.IsEnabled = !IsSampling;
            txtStartFreq.IsEnabled = !IsSampling;
            txtEndFreq.IsEnabled = !IsSampling;
            txtRatio.IsEnabled = !IsSampling;
            txtMageValue.IsEnabled = !IsSampling;
            this.btnSure.IsEnabled = !IsSampling;
        }

        /// <summary>
        /// Runs the checks in order; the first one that fails shows a warning and stops, except the
        /// duplicate-source check, which only warns.
        /// </summary>
        private void btnSure_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            float fStartFreq = this.m_TuneGroup.GetStartFreq();
            float fEndFreq = this.m_TuneGroup.GetEndFreq();
            string strText = this.txtRatio.Text;
            float fVal = 0.0f;
            bool bRes = System.Single.TryParse(strText, out fVal);
            // Only checks that the ratio text parses; the ratio used later is the one the group
            // already holds.
            if (bRes == false)
            {
                DHMsgBox.Show(41274, DHMsgBoxIcon.Warning, null, false, 9);
                return;
            }

            if (fStartFreq >= fEndFreq)
            {
                DHMsgBox.Show(41273, DHMsgBoxIcon.Warning, null, false, 9);
                return;
            }

            // Confirming during sampling is allowed only when it is a scope sample.
            if (m_MainController.IsSampling() && !m_MainController.IsScopeSample())
            {
                DHMsgBox.Show(41275, DHMsgBoxIcon.Warning, null, false, 9);
                return;
            }

            // Every row must have a channel picked; a row cleared in
            // cmbExtraSignal_SelectionChanged fails here.
            foreach (var item in m_lstNewSignalSourceParam)
            {
                if (item.SignalSourceParam == null)
                {
                    DHMsgBox.Show(41277, DHMsgBoxIcon.Warning, null, false, 9);
                    return;
                }
            }

            // This warning does not return, so confirmation goes on with the duplicate sources.
            if (IsRepeatSignalSource())
            {
                DHMsgBox.Show(41278, DHMsgBoxIcon.Warning, null, false, 9);
            }

            if (!IsSignalSet())
            {
                DHMsgBox.Show(41285, DHMsgBoxIcon.Warning, null, false, 9);
                return;
            }
            // Each saved item records the machine, channel and cell ids plus the node, the same
            // fields UpdateItemsControl matches when the window is set up again.
            List<PurityChannelItem> tmpLstPurityChannelItem = new List<PurityChannelItem>();
            foreach (var item in m_lstNewSignalSourceParam)
            {
                PurityChannelItem tmpPurityChannelItem = new PurityChannelItem();
                tmpPurityChannelItem.SetMachineId(item.SignalSourceParam.Signal.GetMachineID());
                tmpPurityChannelItem.SetChannnelId(item.SignalSourceParam.Signal.GetMacChnID());
                tmpPurityChannelItem.SetCellId(item.SignalSourceParam.Signal.GetMacCellID());
                tmpPurityChannelItem.SetMeaNode(item.MeaNode);
                tmpLstPurityChannelItem.Add(tmpPurityChannelItem);
            }
            // The choices go to the config manager for later restoring, and the rows themselves go
            // to the group, which then rebuilds its signal items from them.
            ModalSystemMgr.Instance.TuneModuleCfgMgr.SetSignalSourceParam(tmpLstPurityChannelItem);
            this.m_TuneGroup.SetSignalSourceParam(m_lstNewSignalSourceParam);
            this.m_TuneGroup.InitSignalItem();
        }

        /// <summary>
        /// Returns false if any of three checks fails: the online query finds no signals, no scope
        /// signal exists for the chosen SpiritCfg's node, or some node of the module has no signal.
        /// Every check runs, because the flag is only cleared, never returned early.
        /// </summary>
        private bool IsSignalSet()
        {
            bool bRes = true;
            List<int> lstMeaNode = ModalSystemMgr.Instance.SpiritModuleMgr.GetAllMeaNode();
            List<Signal> lsthalInfoModal = new List<Signal>();
            List<int> lstValue = new List<int>();
            lstValue.Add(1);
            // The filter list holds the single value 1; matches are collected into
            // lsthalInfoModal, which the later lookups search.
            m_MainController.GetOnlineQuery().FindSignal(lstValue, ref lsthalInfoModal, true, false);
            if(lsthalInfoModal.Count == 0)
            {
                bRes = false;
            }
            Signal scopeBusbar = null;
            int nScopeMeaNode = ModalSystemMgr.Instance.SpiritModuleMgr.GetChosenSpiritCfg().MeaNodeID;
            // The final true argument asks for the scope signal of that node; the per-node lookups
            // below pass false.
            ModalSystemMgr.Instance.PurityChannelMgr.GetSignal(lsthalInfoModal, nScopeMeaNode, true, out scopeBusbar);
            if(scopeBusbar == null)
            {
                bRes = false;
            }
            Signal tmpSignal = null;
            foreach(int nMeanode in lstMeaNode)
            {
                // The loop stops at the first node without a signal, because one missing node
                // already makes the result false.
                ModalSystemMgr.Instance.PurityChannelMgr.GetSignal(lsthalInfoModal, nMeanode, false, out tmpSignal);
                if (tmpSignal == null)
                {
                    bRes = false;
                    break;
                }
            }
            return bRes;
        }

        /// <summary>
        /// Compares each row with the rows before it. Example: node 1 and node 2 both using serial
        /// number 5 gives true, while two rows of the same node sharing a serial number do not
        /// count. The break leaves only the inner loop, but the result stays true once set.
        /// </summary>
        private bool IsRepeatSignalSource()
        {
            bool bRes = false;
            List<NewSignalSourceParam> tmpNewSignalSourceParam = new List<NewSignalSourceParam>();
            foreach (NewSignalSourceParam item1 in m_lstNewSignalSourceParam)
            {
                foreach(NewSignalSourceParam item2 in tmpNewSignalSourceParam)
                {
                    if (item2.MeaNode != item1.MeaNode &&
                        item2.SignalSourceParam.Signal.GetSerialNumber() == item1.SignalSourceParam.Signal.GetSerialNumber())
                    {
                        bRes = true;
                        break;
                    }
                }
                tmpNewSignalSourceParam.Add(item1);
            }
            return bRes;
        }

        /// <summary>
        /// Shows one information message for success and another for failure; no state changes.
        /// </summary>
        public void ShowResult(bool res)
        {
            if (res)
            {
                DHMsgBox.Show(41288, DHMsgBoxIcon.Information, null, false, 9);
            }
            else
            {
                DHMsgBox.Show(41290, DHMsgBoxIcon.Information, null, false, 9);
            }
        }
    }
}
