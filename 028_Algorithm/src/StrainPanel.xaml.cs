/*
 * WPF panel for editing a strain group's settings. SetInterface stores the analysis and signal
 * lookup, then runs Init, which picks or creates the group, fills the channel combo box from the
 * group's input signals, copies the current values into the controls and only then attaches
 * handlers. Each field commits on focus loss or on Enter: a value that parses goes to the matching
 * group setter, and one that does not is replaced by the group's stored value. The OK button saves
 * the channel, host and minimum value to the INI file, stops the send threads, relinks signals and
 * updates the group.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;

namespace Algorithm
{
    public partial class StrainPanel : UserControl, AnalysisMainForm
    {
        /// <summary>
        /// Set in SetInterface; null if the analysis passed in is not an AnalysisStrain.
        /// </summary>
        protected AnalysisStrain m_analysis;
        protected ILookupSignal m_lookupSignal;
        private List<SignalChannel> _channels;
        private StrainGroup m_group;
        public StrainPanel()
        {
            InitializeComponent();
        }

        public void Init()
        {
            // With existing groups, the first StrainGroup is taken; FirstOrDefault gives null if
            // none qualifies. Otherwise a type 0 group is created. LoadChannels must run before
            // InitLoad, which looks values up in _channels. AddEvents runs last so that filling
            // the controls in InitLoad does not trigger handlers that write back to the group.
            if (m_analysis.Groups.Count > 0)
            {
                m_group = m_analysis.Groups.FirstOrDefault(F => F is StrainGroup) as StrainGroup;
                LoadChannels();
            }
            else
            {
                m_group = m_analysis.CreateGroup(0) as StrainGroup;
                LoadChannels();
            }
            InitLoad();
            AddEvents();
        }

        private void InitLoad()
        {
            // The stored channel is selected only when a matching entry exists; otherwise the
            // combo box is left with no selection.
            SignalChannel target = GetSignalChannel(m_group.GetChnId());
            if (target != null)
            {
                cmbChn.SelectedItem = target;
            }
            txtMinPPV.Text = m_group.GetMinPPV().ToString();
            txtRealTimePackage.Text = m_group.GetRealTimePackage().ToString();
            txtCyclePackage.Text = m_group.GetCyclePackage().ToString();
            txtRealTimePackage.Text = m_group.GetRealTimePackage().ToString();
            txtTargetHostIP.Text = m_group.GetTargetHostIP();
            txtRealTimeTargetPort.Text = m_group.GetRealTimeTargetPort().ToString();
            txtCycleTargetPort.Text = m_group.GetCycleTargetPort().ToString();
        }

        private void LoadChannels()
        {
            // Signal IDs come from the group's input slot 0, and FindSignal fills the signals list
            // passed by ref.
            List<int> ids = m_group.GetInputSignalID(0);
            List<Signal> signals = new List<Signal>();
            m_lookupSignal.FindSignal(ids, ref signals, true, false);
         
            _channels = new List<SignalChannel>();
            foreach (Signal signal in signals)
            {
                int machineId = signal.GetMachineID();
                int macChnID = signal.GetMacChnID();
                // Channel numbers are 1-based, with a block of 64 per machine id. For example,
                // machine 2 channel 5 gives 2*64+5+1 = 134, and machine 0 channel 0 gives 1.
                int chnNum = machineId * 64 + macChnID + 1;
                SignalChannel channel = new SignalChannel
                {
                    DisplayName = chnNum,
                    TargetSignal = signal
                };
                _channels.Add(channel);
            }
            // ItemsSource is replaced with a new list on each call, so any previous selection
            // refers to an object no longer in the list.
            cmbChn.ItemsSource = _channels;
        }

        /// <summary>
        /// Linear scan with no early exit, so if two entries share a display number the last one
        /// wins. Returns null when nothing matches.
        /// </summary>
        private SignalChannel GetSignalChannel(int chnNum)
        {
            SignalChannel target = null;
            foreach (var channel in _channels)
            {
                if (channel.DisplayName == chnNum)
                {
                    target = channel;
                }
            }
            return target;
        }

        /// <summary>
        /// Every field gets the same pair of handlers: focus loss commits the value, and Enter
        /// calls the same commit logic directly.
        /// </summary>
        private void AddEvents()
        {
            cmbChn.SelectionChanged += new SelectionChangedEventHandler(cmbChn_SelectionChanged);
            cmbChn.KeyDown += new System.Windows.Input.KeyEventHandler(cmbChn_KeyDown);
            cmbChn.LostFocus += new RoutedEventHandler(cmbChn_LostFocus);

            txtMinPPV.LostFocus += new RoutedEventHandler(txtMinPPV_LostFocus);
            txtMinPPV.KeyDown += new System.Windows.Input.KeyEventHandler(txtMinPPV_KeyDown);

            txtRealTimePackage.LostFocus += new RoutedEventHandler(txtRealTimePackage_LostFocus);
            txtRealTimePackage.KeyDown += new System.Windows.Input.KeyEventHandler(txtRealTimePackage_KeyDown);

            txtCyclePackage.LostFocus += new RoutedEventHandler(txtCyclePackage_LostFocus);
            txtCyclePackage.KeyDown += new System.Windows.Input.KeyEventHandler(txtCyclePackage_KeyDown);

            txtTargetHostIP.LostFocus += new RoutedEventHandler(txtTargetHostIP_LostFocus);
            txtTargetHostIP.KeyDown += new System.Windows.Input.KeyEventHandler(txtTargetHostIP_KeyDown);

            txtRealTimeTargetPort.LostFocus += new RoutedEventHandler(txtRealTimeTargetPort_LostFocus);
            txtRealTimeTargetPort.KeyDown += new System.Windows.Input.KeyEventHandler(txtRealTimeTargetPort_KeyDown);

            txtCycleTargetPort.LostFocus += new RoutedEventHandler(txtCycleTargetPort_LostFocus);
            txtCycleTargetPort.KeyDown += new System.Windows.Input.KeyEventHandler(txtCycleTargetPort_KeyDown);
        }

        private void RemoveEvents()
        {
            // Delegate removal matches on target and method, so these new delegate instances
            // remove the handlers that AddEvents attached.
            cmbChn.SelectionChanged -= new SelectionChangedEventHandler(cmbChn_SelectionChanged);
            cmbChn.KeyDown -= new System.Windows.Input.KeyEventHandler(cmbChn_KeyDown);
            cmbChn.LostFocus -= new RoutedEventHandler(cmbChn_LostFocus);

            txtMinPPV.LostFocus -= new RoutedEventHandler(txtMinPPV_LostFocus);
            txtMinPPV.KeyDown -= new System.Windows.Input.KeyEventHandler(txtMinPPV_KeyDown);

            txtRealTimePackage.LostFocus -= new RoutedEventHandler(txtRealTimePackage_LostFocus);
            txtRealTimePackage.KeyDown -= new System.Windows.Input.KeyEventHandler(txtRealTimePackage_KeyDown);

            txtCyclePackage.LostFocus -= new RoutedEventHandler(txtCyclePackage_LostFocus);
            txtCyclePackage.KeyDown -= new System.Windows.Input.KeyEventHandler(txtCyclePackage_KeyDown);

            txtTargetHostIP.LostFocus -= new RoutedEventHandler(txtTargetHostIP_LostFocus);
            txtTargetHostIP.KeyDown -= new System.Windows.Input.KeyEventHandler(txtTargetHostIP_KeyDown);

            txtRealTimeTargetPort.LostFocus -= new RoutedEventHandler(txtRealTimeTargetPort_LostFocus);
            txtRealTimeTargetPort.KeyDown -= new System.Windows.Input.KeyEventHandler(txtRealTimeTargetPort_KeyDown);

            txtCycleTargetPort.LostFocus -= new RoutedEventHandler(txtCycleTargetPort_LostFocus);
            txtCycleTargetPort.KeyDown -= new System.Windows.Input.KeyEventHandler(txtCycleTargetPort_KeyDown);

        }

        #region cmbChn
        /// <summary>
        /// Also fires for programmatic selection changes made after AddEvents, such as those in
        /// cmbChn_LostFocus, which call SetChnId again.
        /// </summary>
        private void cmbChn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var channel = cmbChn.SelectedItem as SignalChannel;
            if (channel != null)
            {
                m_group.SetChnId(channel.DisplayName);
            }
        }

        /// <summary>
        /// Runs only while an item is selected. The combo box text is converted with int.Parse, so
        /// text that is not an integer raises a FormatException instead of reverting. A number with
        /// no matching channel restores the entry for the stored channel id, which is null, and so
        /// clears the selection, if that id is not listed either.
        /// </summary>
        private void cmbChn_LostFocus(object sender, RoutedEventArgs e)
        {
            var item = sender as ComboBox;
            if (item != null && item.SelectedIndex != -1)
            {
                string text = cmbChn.Text;
                SignalChannel target = GetSignalChannel(int.Parse(text));
                if (target != null)
                {
                    cmbChn.SelectedItem = target;
                    m_group.SetChnId(target.DisplayName);
                }
                else
                {
                    target = GetSignalChannel(m_group.GetChnId());
                    cmbChn.SelectedItem = target;
                }
            }
        }

        private void cmbChn_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter runs the focus-loss logic so a value can be committed without leaving the
            // control. The other KeyDown handlers below follow the same pattern.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                cmbChn_LostFocus(sender, e);
            }
        }
        #endregion

        #region txtMinPPV
        private void txtMinPPV_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                txtMinPPV_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// For example, "2.5" is stored and forwarded to every algorithm, while "abc" puts the
        /// stored value back into the box. Parsing uses the current culture.
        /// </summary>
        private void txtMinPPV_LostFocus(object sender, RoutedEventArgs e)
        {
            float value = 0;
            if (float.TryParse(txtMinPPV.Text, out value))
            {
                m_group.SetMinPPV(value);
            }
            else
            {
                txtMinPPV.Text = m_group.GetMinPPV().ToString();
            }
        }
        #endregion

        #region txtRealTimePackage
        private void txtRealTimePackage_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                txtRealTimePackage_LostFocus(sender, e);
            }
        }

        private void txtRealTimePackage_LostFocus(object sender, RoutedEventArgs e)
        {
            int value = 0;
            if (int.TryParse(txtRealTimePackage.Text, out value))
            {
                m_group.SetRealTimePackage(value);
            }
            else
            {
                txtRealTimePackage.Text = m_group.GetRealTimePackage().ToString();
            }
        }
        #endregion

        #region txtCyclePackage
        private void txtCyclePackage_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                txtCyclePackage_LostFocus(sender, e);
            }
        }

        private void txtCyclePackage_LostFocus(object sender, RoutedEventArgs e)
        {
            int value = 0;
            if (int.TryParse(txtCyclePackage.Text, out value))
            {
                m_group.SetCyclePackage(value);
            }
            else
            {
                txtCyclePackage.Text = m_group.GetCyclePackage().ToString();
            }
        }

        #endregion

        #region txtTargetHostIP
        private void txtTargetHostIP_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                txtTargetHostIP_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// The text is validated with IPAddress.TryParse, which also accepts IPv6 forms, but the
        /// raw text is stored rather than the parsed address.
        /// </summary>
        private void txtTargetHostIP_LostFocus(object sender, RoutedEventArgs e)
        {
            System.Net.IPAddress address = null;
            if (System.Net.IPAddress.TryParse(txtTargetHostIP.Text, out address))
            {
                m_group.SetTargetHostIp(txtTargetHostIP.Text);
            }
            else
            {
                txtTargetHostIP.Text = m_group.GetTargetHostIP().ToString();
            }
        }
        #endregion

        #region txtRealTimeTargetPort
        private void txtRealTimeTargetPort_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                txtRealTimeTargetPort_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Any text that parses as an int is accepted as the port.
        /// </summary>
        private void txtRealTimeTargetPort_LostFocus(object sender, RoutedEventArgs e)
        {
            int value = 0;
            if (int.TryParse(txtRealTimeTargetPort.Text, out value))
            {
                m_group.SetRealTimeTargetPort(value);
            }
            else
            {
                txtRealTimeTargetPort.Text = m_group.GetRealTimeTargetPort().ToString();
            }
        }
        #endregion

        #region txtCycleTargetPort
        private void txtCycleTargetPort_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                txtCycleTargetPort_LostFocus(sender, e);
            }
        }

        private void txtCycleTargetPort_LostFocus(object sender, RoutedEventArgs e)
        {
            int value = 0;
            if (int.TryParse(txtCycleTargetPort.Text, out value))
            {
                m_group.SetCycleTargetPort(value);
            }
            else
            {
                txtCycleTargetPort.Text = m_group.GetCycleTargetPort().ToString();
            }
        }
        #endregion

        #region AnalysisMainForm接口

        /// <summary>
        /// The panel itself is the control the host embeds.
        /// </summary>
        public UserControl GetUserControl()
        {
            return this;
        }

        /// <summary>
        /// Must be called before the panel is used, since Init runs here and reads both m_analysis
        /// and m_lookupSignal.
        /// </summary>
        public void SetInterface(Analysis _Analysis, ILookupSignal _ilookupSignal, IProject _iproject)
        {
            m_analysis = _Analysis as AnalysisStrain;
            m_lookupSignal = _ilookupSignal;
            Init();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (cmbChn.SelectedItem == null)
            {
                // Nothing is saved or relinked until a channel is selected; the message text comes
                // from MultiLanguage by numeric id.
                MessageBox.Show(MultiLanguage.GetText(50215));
                return;
            }
            // Only channel, host and minimum value are written to the INI file, and these are the
            // keys the StrainAlgParam constructor reads. Package counts and ports are kept only in
            // the group's own saved data.
            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);
            ini.WriteString("SystemParameter", "StrainChnId", m_group.GetChnId().ToString());
            ini.WriteString("SystemParameter", "StrainIp", m_group.GetTargetHostIP());
            ini.WriteString("SystemParameter", "MinPPV", m_group.GetMinPPV().ToString());

            // Send threads are stopped first. Then every listed channel, not only the selected
            // one, is linked through the first algorithm, and the group is updated.
            m_group.StopSendThread();
            m_group.LinkSourceSignal(_channels);
            m_group.UpdateGroup();
        }

        /// <summary>
        /// Edits have already been committed to the group on focus loss, so cancelling does not
        /// undo them.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}
