/*
 * Edits the trial's parameters and its virtual channels, all held by the TrialGlobal in
 * m_StaticGlobal, which the host must set before the view is used. ResetParam copies six text
 * fields and the virtual channel list into the view. Shared text handlers write edits back when a
 * box loses focus or gets Enter. Adding, removing and setting up a virtual channel change the
 * group and then call LoadUI(false, "") to rebuild the display. SetIsStoringData locks the editors
 * while data is stored or in analysis mode.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using Display;
using Channel;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// TrialView.xaml 的交互逻辑
    /// </summary>
    public partial class TrialView : UserControl, IParamControl
    {
        /// <summary>
        /// Rows bound to the grid, one WpfVirChannel per algorithm of the virtual channel group;
        /// ResetParam rebuilds them.
        /// </summary>
        private ObservableCollection<WpfVirChannel> m_VirChannels;

        /// <summary>
        /// Public and set from outside; ResetParam, VirChannelSetup_Click and IsButtonValue check
        /// it for null, while the other click and edit handlers assume it is set.
        /// </summary>
        public TrialGlobal m_StaticGlobal;

        public TrialView()
        {
            InitializeComponent();
            this.m_VirChannels = new ObservableCollection<WpfVirChannel>();
            m_VirChannelGrid.ItemsSource = m_VirChannels;
        }

        #region IUserControl
        public UserControl GetParamControl()
        {
            return this;
        }
        #endregion IUserControl

        #region IParamControl

        /// <summary>
        /// Both arguments are ignored; the view only reloads from m_StaticGlobal.
        /// </summary>
        public void SetChat(Chat chat, CommonControl control)
        {
            ResetParam();
        }

        /// <summary>
        /// 重设参数
        /// </summary>
        public void ResetParam()
        {
            // Handlers are detached while the fields are filled and attached again at the end, so
            // repeated calls leave one subscription each. With no global the fields keep their old
            // values and only the handlers are renewed.
            RemoveEvent();

            if (m_StaticGlobal != null)
            {
                TrialParam trialParam = m_StaticGlobal.GetTrialParam();
                txtExperimentName.Text = trialParam.ExperimentName;
                txtExperimentNumber.Text = trialParam.ExperimentNumber;
                txtExperimentTime.Text = trialParam.ExperimentTime;
                txtOperatePerson.Text = trialParam.OperatePerson;
                txtCheckPerson.Text = trialParam.CheckPerson;
                txtUserDeputy.Text = trialParam.UserDeputy;

                // Cleared and refilled so the grid matches the group's current algorithm list in
                // its order.
                m_VirChannels.Clear();
                List<VirChnAlgorithm> lst = m_StaticGlobal.GetVirChnGroup().GetAllAlgs();
                foreach (VirChnAlgorithm alg in lst)
                {
                    m_VirChannels.Add(new WpfVirChannel(alg));
                }
            }

            AddEvent();
        }
        #endregion IParamControl

        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
            // A handler removed with a new delegate instance still comes off, since delegates
            // compare equal by target and method; removing one that was never added does nothing.
            btnColumn.Click -= new RoutedEventHandler(btnColumn_Click);

            txtExperimentName.KeyDown -= new KeyEventHandler(txtExperiment_KeyDown);
            txtExperimentName.LostFocus -= new RoutedEventHandler(txtExperiment_LostFocus);
            txtExperimentNumber.KeyDown -= new KeyEventHandler(txtExperiment_KeyDown);
            txtExperimentNumber.LostFocus -= new RoutedEventHandler(txtExperiment_LostFocus);
            txtExperimentTime.KeyDown -= new KeyEventHandler(txtExperiment_KeyDown);
            txtExperimentTime.LostFocus -= new RoutedEventHandler(txtExperiment_LostFocus);
            txtOperatePerson.KeyDown -= new KeyEventHandler(txtExperiment_KeyDown);
            txtOperatePerson.LostFocus -= new RoutedEventHandler(txtExperiment_LostFocus);
            txtCheckPerson.KeyDown -= new KeyEventHandler(txtExperiment_KeyDown);
            txtCheckPerson.LostFocus -= new RoutedEventHandler(txtExperiment_LostFocus);
            txtUserDeputy.KeyDown -= new KeyEventHandler(txtExperiment_KeyDown);
            txtUserDeputy.LostFocus -= new RoutedEventHandler(txtExperiment_LostFocus);

            btnAdd.Click -= new RoutedEventHandler(btnAdd_Click);
            btnRemove.Click -= new RoutedEventHandler(btnRemove_Click);
        }

        private void AddEvent()
        {
            btnColumn.Click += new RoutedEventHandler(btnColumn_Click);

            txtExperimentName.KeyDown += new KeyEventHandler(txtExperiment_KeyDown);
            txtExperimentName.LostFocus += new RoutedEventHandler(txtExperiment_LostFocus);
            txtExperimentNumber.KeyDown += new KeyEventHandler(txtExperiment_KeyDown);
            txtExperimentNumber.LostFocus += new RoutedEventHandler(txtExperiment_LostFocus);
            txtExperimentTime.KeyDown += new KeyEventHandler(txtExperiment_KeyDown);
            txtExperimentTime.LostFocus += new RoutedEventHandler(txtExperiment_LostFocus);
            txtOperatePerson.KeyDown += new KeyEventHandler(txtExperiment_KeyDown);
            txtOperatePerson.LostFocus += new RoutedEventHandler(txtExperiment_LostFocus);
            txtCheckPerson.KeyDown += new KeyEventHandler(txtExperiment_KeyDown);
            txtCheckPerson.LostFocus += new RoutedEventHandler(txtExperiment_LostFocus);
            txtUserDeputy.KeyDown += new KeyEventHandler(txtExperiment_KeyDown);
            txtUserDeputy.LostFocus += new RoutedEventHandler(txtExperiment_LostFocus);

            btnAdd.Click += new RoutedEventHandler(btnAdd_Click);
            btnRemove.Click += new RoutedEventHandler(btnRemove_Click);
        }

        /// <summary>
        /// Asks for confirmation, with the signal's name filled into the message, and only a No
        /// answer cancels. Then the algorithm leaves the group, its row leaves the grid, its signal
        /// is removed from the trial parameters, and the display is rebuilt.
        /// </summary>
        void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (m_VirChannelGrid.SelectedItem == null)
            {
                return;
            }
            WpfVirChannel wpfvir = m_VirChannelGrid.SelectedItem as WpfVirChannel;
            Algorithm.Signal sig = wpfvir.Alg.GetVirSignal();
            string msg = string.Format(MultiLanguage.GetText(41779), sig.GetName());
            if (MessageBox.Show(msg, MultiLanguage.GetText(21028), MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }

            m_StaticGlobal.GetVirChnGroup().Remove(wpfvir.Alg);
            m_VirChannels.Remove(wpfvir);

            m_StaticGlobal.GetTrialParam().RemoveSignal(sig);
            m_StaticGlobal.LoadUI(false, "");
        }

        void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // The group creates the new algorithm; the grid gets a row wrapping it, then the
            // display is rebuilt.
            VirChnAlgorithm alg = m_StaticGlobal.GetVirChnGroup().AddAlgorithm();
            WpfVirChannel wpf = new WpfVirChannel(alg);
            m_VirChannels.Add(wpf);

            m_StaticGlobal.LoadUI(false, "");
        }

        private void txtExperiment_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The key event is passed on as routed arguments, keeping OriginalSource, which
                // the focus handler uses to tell the boxes apart.
                txtExperiment_LostFocus(sender, e);
            }
        }

        private void txtExperiment_LostFocus(object sender, RoutedEventArgs e)
        {
            // One handler serves all six boxes and picks the field by comparing the source with
            // each box. A field is written only when the text differs from the stored value.
            TextBox txt = e.OriginalSource as TextBox;
            if (txt == null)
            {
                return;
            }

            //保存试验参数
            TrialParam trialParam = m_StaticGlobal.GetTrialParam();
            string des = txt.Text;
            bool isChanged = false;
            // Unlike the other fields, the name is handed to ChangeBottomTableExperimentName
            // instead of being assigned on trialParam here.
            if (txt == txtExperimentName)
            {
                if (trialParam.ExperimentName != des)
                {
                    isChanged = true;
                    //现在试验名称只在试验档案中存在一个，因此修改试验名称，需要同步修改临时参数
                    m_StaticGlobal.ChangeBottomTableExperimentName(des);
                }
            }
            else if (txt == txtExperimentNumber)
            {
                if (trialParam.ExperimentNumber != des)
                {
                    isChanged = true;
                    trialParam.ExperimentNumber = des;
                }
            }
            else if (txt == txtExperimentTime)
            {
                if (trialParam.ExperimentTime != des)
                {
                    isChanged = true;
                    trialParam.ExperimentTime = des;
                }
            }
            else if (txt == txtOperatePerson)
            {
                if (trialParam.OperatePerson != des)
                {
                    isChanged = true;
                    trialParam.OperatePerson = des;
                }
            }
            else if (txt == txtCheckPerson)
            {
                if (trialParam.CheckPerson != des)
                {
                    isChanged = true;
                    trialParam.CheckPerson = des;
                }
            }
            else if (txt == txtUserDeputy)
            {
                if (trialParam.UserDeputy != des)
                {
                    isChanged = true;
                    trialParam.UserDeputy = des;
                }
            }
        }

        /// <summary>
        /// Empty: a sync request has no effect on this view.
        /// </summary>
        public void SetViewSync(bool bSync)
        {

        }

        public void AddChildControl(UserControl control)
        {

        }

        /// <summary>
        /// Returns null, so callers get no sync check box from this view.
        /// </summary>
        public CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        /// <summary>
        /// Only detaches the handlers; the bound rows and the global stay as they are.
        /// </summary>
        public void DisposeControl()
        {
            RemoveEvent();
        }

        /// <summary>
        /// Opens ColumnSetWindow with every available signal and the current bottom-table columns
        /// with their dot values. If the window is not confirmed nothing changes; otherwise the new
        /// signals and dots are passed to SetBottomTableSignal.
        /// </summary>
        void btnColumn_Click(object sender, RoutedEventArgs e)
        {
            //选择信号列
            List<Algorithm.Signal> allSignals;
            List<HardChannel> allChannels;
            m_StaticGlobal.GetChannelsAndSignals(out allSignals, out allChannels);

            List<Algorithm.Signal> allSelectSingal;
            List<int> allDot;
            m_StaticGlobal.GetTrialParam().GetBottomTableSignal(out allSelectSingal, out allDot);

            ColumnSetWindow wnd = new ColumnSetWindow();
            wnd.SetParam(allSelectSingal, allDot, allSignals);
            wnd.Owner = System.Windows.Application.Current.MainWindow;
            wnd.ShowDialog();

            if (!wnd.IsOK)
            {
                return;
            }

            //获取当前选择的信号
            List<Algorithm.Signal> signals;
            List<int> dots;
            wnd.GetCurrentSelect(out signals, out dots);
            
            //设置信号
            m_StaticGlobal.SetBottomTableSignal(signals, dots);
        }

        /// <summary>
        /// Expects the sender to be a Button whose DataContext is a row's WpfVirChannel; with no
        /// global, no button or no context it returns at once.
        /// </summary>
        private void VirChannelSetup_Click(object sender, RoutedEventArgs e)
        {
            if (m_StaticGlobal == null)
            {
                return;
            }

            Button btn = sender as Button;
            if (btn == null || btn.DataContext == null)
            {
                return;
            }

            WpfVirChannel wpfAlg = btn .DataContext as WpfVirChannel;
            VirtualWindow wnd = new VirtualWindow();
            // The window gets the algorithm and the input signals the global returns for its
            // virtual signal.
            wnd.Init(wpfAlg.Alg, m_StaticGlobal.GetVirChannelInputSingal(wpfAlg.Alg.GetVirSignal()));
            wnd.Owner = System.Windows.Application.Current.MainWindow;
            wnd.ShowDialog();
            // Once the modal window closes, the row re-reads the virtual signal's name so the grid
            // shows what the window left, and then the display is rebuilt.
            wpfAlg.RefreshName();

            m_StaticGlobal.LoadUI(false, "");
        }

        public void SetIsStoringData(bool isStoring)
        {
            bool isEnabled = IsButtonValue(isStoring);
            // One value is applied to the parameter grid, the three buttons and the channel grid
            // together.
            m_ReportParamGrid.IsEnabled = this.btnColumn.IsEnabled = btnAdd.IsEnabled = btnRemove.IsEnabled = m_VirChannelGrid.IsEnabled = isEnabled;
        }

        /// <summary>
        /// 检测是否可用
        /// </summary>
        /// <param name="isStoring">是否在存储.</param>
        /// <returns></returns>
        private bool IsButtonValue(bool isStoring)
        {
            // True only with a global present, outside analysis mode and while not storing; for
            // example, isStoring true gives false whatever the rest.
            bool isEnabled = false;
            if (m_StaticGlobal != null && !m_StaticGlobal.m_IsAnalysis && !isStoring)
            {
                isEnabled = true;
            }
            return isEnabled;
        }
    }
}
