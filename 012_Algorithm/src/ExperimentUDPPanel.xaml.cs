/*
 * Settings panel that binds the target host IP, target port and save-data checkbox to the first
 * ExperimentUDPGroup of the analysis. SetInterface is the entry point: it stores the analysis and
 * signal lookup, then Init finds or creates the group, collects the input signals, loads them into
 * the group and fills the controls. Edits go straight to the group through its setters. OK writes
 * them to the ini file and restarts the UDP packages.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ObdeVio;


namespace Algorithm
{
	/// <summary>
	/// ExperimentUDPPanel.xaml 的交互逻辑
	/// </summary>
	public partial class ExperimentUDPPanel : UserControl, AnalysisMainForm
	{
		protected AnalysisExperimentUDP m_analysis;
		protected ILookupSignal m_lookupSignal;

		private List<Signal> m_lstSignal;
		private List<Signal> m_lstVirchnSignal;
		private ExperimentUDPGroup m_group;

		public ExperimentUDPPanel()
		{
			this.InitializeComponent();
			m_lstSignal = new List<Signal>();
			m_lstVirchnSignal = new List<Signal>();
		}
		public void Init()
		{
			if (m_analysis.Groups.Count > 0)
			{
				// When the analysis already has groups, the first ExperimentUDPGroup among them is
				// reused instead of a new one being created.
				m_group = m_analysis.Groups.FirstOrDefault(F => F is ExperimentUDPGroup) as ExperimentUDPGroup;
			}
			else
			{
				m_group = m_analysis.CreateGroup(0) as ExperimentUDPGroup;
			}
			GetAllSignal();
			m_group.ReadDataFromFile(m_lstSignal,m_lstVirchnSignal);
			InitLoad();
			AddEvents();
		}
		private void InitLoad()
		{
			RemoveEvents();
			txtTargetHostIP.Text = m_group.GetTargetHostIP();
			txtTargetPort.Text = m_group.GetTargetPort().ToString();
			cbSaveData.IsChecked = m_group.GetIsSaveData();
			AddEvents();
		}
		private void GetAllSignal()
		{
			// Signals from the group's input 0 fill m_lstSignal, and the fixed ID list {2} fills
			// m_lstVirchnSignal.
			List<int> sourceIds = m_group.GetInputSignalID(0);
		    List<int> virchanIDs = new List<int>{2};
			m_lookupSignal.FindSignal(sourceIds, ref m_lstSignal, true, false);
			m_lookupSignal.FindSignal(virchanIDs, ref m_lstVirchnSignal, true, false);
		}
		#region 界面处理

		#region 绑定事件
		private void AddEvents()
		{
			this.txtTargetHostIP.KeyDown += new KeyEventHandler(txtTargetHostIP_KeyDown);
			this.txtTargetHostIP.LostFocus += new RoutedEventHandler(txtTargetHostIP_LostFocus);
			this.txtTargetPort.KeyDown += new KeyEventHandler(txtTargetPort_KeyDown);
			this.txtTargetPort.LostFocus += new RoutedEventHandler(txtTargetPort_LostFocus);
			this.cbSaveData.Click += new RoutedEventHandler(cbSaveData_Click);
		}
		#endregion
		#region 解除事件
		private void RemoveEvents()
		{
			// Removing with a new delegate works because delegates compare equal by target and
			// method.
			this.txtTargetHostIP.KeyDown -= new KeyEventHandler(txtTargetHostIP_KeyDown);
			this.txtTargetHostIP.LostFocus -= new RoutedEventHandler(txtTargetHostIP_LostFocus);
			this.txtTargetPort.KeyDown -= new KeyEventHandler(txtTargetPort_KeyDown);
			this.txtTargetPort.LostFocus -= new RoutedEventHandler(txtTargetPort_LostFocus);
			this.cbSaveData.Click -= new RoutedEventHandler(cbSaveData_Click);
		}
		#endregion

		private void txtTargetHostIP_LostFocus(object sender, RoutedEventArgs e)
		{
			TextBox text = sender as TextBox;
			if (m_group.GetTargetHostIP() != text.Text)
			{
				m_group.SetTargetHostIp(text.Text);
			}
		}
		private void txtTargetHostIP_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter commits the value the same way as leaving the box; the handler never reads its
			// event-args parameter, so null is passed.
			if (e.Key == Key.Enter) txtTargetHostIP_LostFocus(sender, null);
		}
		private void txtTargetPort_LostFocus(object sender, RoutedEventArgs e)
		{
			TextBox text = sender as TextBox;
			int port;
			// Only a changed value that parses as an int is applied; text that does not parse is
			// ignored and stays in the box.
			if (m_group.GetTargetPort().ToString() != text.Text && int.TryParse(text.Text, out port))
			{
				m_group.SetTargetPort(port);
			}
		}
		private void txtTargetPort_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter) txtTargetPort_LostFocus(sender, null);
		}
		private void cbSaveData_Click(object sender, RoutedEventArgs e)
		{
			CheckBox cb = sender as CheckBox;
			m_group.SetSaveData(cb.IsChecked == true);
		}
		#endregion

		#region AnalysisMainForm 成员

		public UserControl GetUserControl()
		{
			return this;
		}

		public void SetInterface(Analysis _Analysis, ILookupSignal _ilookupSignal, IProject _iproject)
		{
			m_analysis = _Analysis as AnalysisExperimentUDP;
			m_lookupSignal = _ilookupSignal;
			this.Init();
		}

		#endregion

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			// The three values go to the System section of the shared ini file. The signals are
			// then re-collected and reloaded, the running UDP work is cancelled, the packages are
			// rebuilt and the group is updated, in that order.
			CommonDefine.m_IniFile.WriteString("System", "TargetHostIp", m_group.GetTargetHostIP());
			CommonDefine.m_IniFile.WriteString("System", "TargetPort", m_group.GetTargetPort().ToString());
		    CommonDefine.m_IniFile.WriteString("System", "IsSaveFile", m_group.GetIsSaveData()?"1":"0");
			GetAllSignal();
			m_group.ReadDataFromFile(m_lstSignal, m_lstVirchnSignal);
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
