using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Algorithm;
using Channel;
using Common;

namespace ParamCommonControl.IOTrig
{
    /// <summary>
    /// 开关量输出触发条件的一行：输出名称、触发条件通道与阈值，设置按钮打开 IOOutTriggerSetupWindow
    /// </summary>
    public class DHIOOutTrigger : UserControl
    {
        private GroupChannelManage m_GroupChannelManage;
        private AnalysisTime m_analysis;
        private IMainController m_MainController;

        public IOOutputTrig m_IOOutputTrig;
        public IOOutputBindTrigChnCondition ioOutputBindTrigChnCondition { get; set; }

        public TextBlock tbIOName = new TextBlock() { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(2) };
        public TextBlock tbUp = new TextBlock() { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(2) };
        public TextBlock tbDown = new TextBlock() { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(2) };
        public RadioButton rbImageRadioOut = new RadioButton() { VerticalAlignment = VerticalAlignment.Center, IsHitTestVisible = false };
        private Button btnSetup = new Button() { Margin = new Thickness(2) };

        public DHIOOutTrigger()
        {
            StackPanel texts = new StackPanel();
            texts.Children.Add(tbIOName);
            texts.Children.Add(tbUp);
            texts.Children.Add(tbDown);
            StackPanel row = new StackPanel() { Orientation = Orientation.Horizontal };
            row.Children.Add(rbImageRadioOut);
            row.Children.Add(texts);
            row.Children.Add(btnSetup);
            Content = row;
            btnSetup.Content = ObdeVio.MultiLanguage.GetText((int)enText.eD_IO_Setup);
            btnSetup.Click += btnSetup_Click;
            // 点击整行即选中
            MouseLeftButtonDown += (s, e) => IsCheck = true;
        }

        public bool IsCheck
        {
            get { return rbImageRadioOut.IsChecked == true; }
            set { rbImageRadioOut.IsChecked = value; }
        }

        /// <summary>
        /// 输出一次（true）或持续输出
        /// </summary>
        public bool TrigOutOne { get; set; }

        public void SetSearchInstrument(GroupChannelManage manage, AnalysisTime analysis, IMainController mainController)
        {
            m_GroupChannelManage = manage;
            m_analysis = analysis;
            m_MainController = mainController;
        }

        /// <summary>
        /// 按条件刷新输出名称与阈值
        /// </summary>
        public void SetIOText()
        {
            Signal signal = m_IOOutputTrig.GetDefaultIOOutputSignal(ioOutputBindTrigChnCondition);
            tbIOName.Text = signal != null ? signal.GetName() : ObdeVio.MultiLanguage.GetText((int)GlobalString.str_SelectChn);
            tbDown.Text = string.Format("{0}  {1}", ObdeVio.MultiLanguage.GetText((int)GlobalString.str_Threshold), ioOutputBindTrigChnCondition.m_fltTriggerLevel);
            TrigOutOne = ioOutputBindTrigChnCondition.m_bTrigOutOne;
        }

        /// <summary>
        /// 设置窗口直接编辑已存的输出触发条件，关闭后下发到硬件并刷新各行
        /// </summary>
        private void btnSetup_Click(object sender, RoutedEventArgs e)
        {
            IOOutTriggerSetupWindow win = new IOOutTriggerSetupWindow();
            win.Owner = Application.Current.MainWindow;
            win.SetSearchInstrument(m_GroupChannelManage, m_analysis, m_IOOutputTrig,
                m_GroupChannelManage.m_SoftSampleParam.m_StartStoreParam.m_IOOutputSignalTrig, m_MainController);
            win.ShowDialog();
            win.Dispose();
            m_IOOutputTrig.SetIOTrigToChnn();
            m_IOOutputTrig.SetIOOutputTriggerInfo();
        }
    }
}
