/*
 * Settings panel for the bridge analysis. SetInterface stores the analysis and signal lookup and
 * runs Init. Init finds or creates the bridge group, collects its source signals and loads the
 * parameters into the host and port boxes. Edits are pushed to the group when a box loses focus or
 * Return is pressed. The OK button saves host and port to the ini file, reloads the setup,
 * restarts packaging and updates the group, while Cancel stops sending.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ObdeVio;
using Algorithm;
namespace Algorithm
{
    /// <summary>
    /// BridgePanel.xaml 的交互逻辑
    /// </summary>
    public partial class BridgePanel : UserControl, AnalysisMainForm
    {
        protected AnalysisBridge m_analysis;
        protected ILookupSignal m_lookupSignal;
        List<Signal> m_lstSignal = null;
        BridgeGroup m_group = null;

        public BridgePanel()
        {
            InitializeComponent();
            m_lstSignal = new List<Signal>();
        }

        public void Init()
        {
            // The first BridgeGroup is used; if none of the existing groups is one, m_group stays
            // null.
            if (m_analysis.Groups.Count > 0)
                m_group = m_analysis.Groups.FirstOrDefault(F => F is BridgeGroup) as BridgeGroup;
            else
                m_group = m_analysis.CreateGroup(BridgeDefine.BRIDGE_GROUP) as BridgeGroup;
            GetAllSignal();
            m_group.ReadDataFromFile(m_lstSignal);
            InitLoad();
            AddEvents();
        }

        private void InitLoad()
        {
            RemoveEvents();
            txtTargetHostIP.Text = m_group.GetTargetHostIP();
            txtTargetPort.Text = m_group.GetTargetPort().ToString();
           
            AddEvents();
        }
        private void GetAllSignal()
        {
            m_lstSignal.Clear();
            // Only inputs in the source-signal role are looked up, and FindSignal fills
            // m_lstSignal in place.
            List<int> signalids = m_group.GetInputSignalID((int)eInPutParameterRole.SourceSignal);
            List<Signal> tmpSignalsGourpSources = new List<Signal>();
            m_lookupSignal.FindSignal(signalids, ref m_lstSignal, true, false);
        }

        void AddEvents()
        {
            txtTargetHostIP.KeyDown += new KeyEventHandler(txtTargetHostIP_KeyDown);
            txtTargetHostIP.LostFocus += new RoutedEventHandler(txtTargetHostIP_LostFocus);

            txtTargetPort.KeyDown += new KeyEventHandler(txtTargetPort_KeyDown);
            txtTargetPort.LostFocus += new RoutedEventHandler(txtTargetPort_LostFocus);
        }
        void RemoveEvents()
        {
            txtTargetHostIP.KeyDown -= new KeyEventHandler(txtTargetHostIP_KeyDown);
            txtTargetHostIP.LostFocus -= new RoutedEventHandler(txtTargetHostIP_LostFocus);

            txtTargetPort.KeyDown -= new KeyEventHandler(txtTargetPort_KeyDown);
            txtTargetPort.LostFocus -= new RoutedEventHandler(txtTargetPort_LostFocus);
        }
        private void txtTargetHostIP_LostFocus(object sender, RoutedEventArgs e)
        {
             TextBox textIP = sender as TextBox;
             // Only a changed value is pushed, so leaving the box unchanged does not reset the
             // parameter files.
             if (m_group.GetTargetHostIP() !=  textIP.Text)
             {
                m_group.SetTargetHostIp(textIP.Text );
            }
        }
        private void txtTargetHostIP_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return reuses the focus-loss handler; its event argument is not used, so null is
                // passed.
                txtTargetHostIP_LostFocus(sender, null);
            }
        }

        private void txtTargetPort_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            int port;
            // Text that is unchanged or not an integer is ignored, and the box keeps what was
            // typed.
            if (m_group.GetTargetPort().ToString() != textBox.Text && int.TryParse(textBox.Text, out port))
            {
                m_group.SetTargetPort(port);
            }
        }

        private void txtTargetPort_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtTargetPort_LostFocus(sender, null);
            }
        }

        public System.Windows.Controls.UserControl GetUserControl()
        {
            return this;
        }
        public void SetInterface(Analysis _Analysis, ILookupSignal _ilookupSignal, IProject _iproject)
        {
            m_analysis = _Analysis as AnalysisBridge;
            m_lookupSignal = _ilookupSignal;
            Init();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Host and port are written first because ReadDataFromFile below rereads them from the
            // ini file; without this, the typed values would be replaced by the stored ones.
            BridgeCommonDefine.m_IniFile.WriteString(BridgeCommonDefine.System,"TargetHostIp", m_group.GetTargetHostIP());
            BridgeCommonDefine.m_IniFile.WriteString(BridgeCommonDefine.System,"TargetPort", m_group.GetTargetPort().ToString());
            GetAllSignal();
            m_group.ReadDataFromFile(m_lstSignal);
            // The old sender is stopped before InitPackage attaches a source to the rebuilt
            // algorithm.
            m_group.CancelUDP();
            m_group.InitPackage();
            m_group.UpdateGroup();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            m_group.CancelUDP();
        }
    }
}
