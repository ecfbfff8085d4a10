/*
 * Shows one IO input trigger as a selectable row and opens a modal setup dialog to edit the
 * trigger condition it holds. A host must call SetSearchInstrument and assign m_IOInputTrig and
 * ioInputTrigCondition before Setup_click or SetIOText runs, since both read them without null
 * checks. The same condition object is handed to the dialog, which writes into it when OK is
 * pressed. When the dialog is not confirmed, this control copies back the fields it saved just
 * before opening it. SetIOText then refreshes the label from the signal that the condition
 * resolves to.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using ObdeVio;
using Channel;

namespace ParamCommonControl.IOTrig
{
    /// <summary>
    /// Interaction logic for DHIOInputTrigger.xaml
    /// </summary>
    public partial class DHIOInputTrigger : UserControl
    {
        /// <summary>
        /// 通道信息
        /// </summary>
        private GroupChannelManage m_GroupChannelManage = null;
        /// <summary>
        /// 搜索对象
        /// </summary>
        private Algorithm.AnalysisTime m_analysis = null;
        /// <summary>
        /// Snapshot of ioInputTrigCondition taken each time the setup dialog opens; used only to
        /// roll back the index, channel and trigger type when the dialog is not confirmed.
        /// </summary>
        private Channel.IOInputTrigCondition BackUpTrigCondition;
       
        /// <summary>
        /// 严格仪器上IO输入属性
        /// </summary>
        public IOInputTrig m_IOInputTrig = null;
        /// <summary>
        /// 信号IO输入的触发条件
        /// </summary>
        public Channel.IOInputTrigCondition ioInputTrigCondition { set; get; }
        /// <summary>
        /// 是否为启动存储
        /// </summary>
        public bool IsStart { set; get; }

        public DHIOInputTrigger()
        {
            InitializeComponent();
            // Any left click on the control selects it; there is no toggle, so clicking a row that
            // is already selected leaves IsChecked true.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(DHIOInputTrigger_MouseLeftButtonDown);
            // Makes the control's own properties the binding source for its XAML.
            this.DataContext = this;
        }

        /// <summary>
        /// 设置显示
        /// </summary>
        public void SetDisplay()
        {
            btnSetup.Content = ObdeVio.MultiLanguage.GetText((int)enText.eD_IO_Setup);
        }

        /// <summary>
        /// 设置搜索触发的通道、触发电平值
        /// </summary>
        public void SetSearchInstrument(GroupChannelManage manage, Algorithm.AnalysisTime _analysis)
        {
            // Only stores the references; Setup_click passes them on to the setup dialog when it
            // opens it.
            m_analysis = _analysis;
            m_GroupChannelManage = manage;
        }

        void DHIOInputTrigger_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsChecked = true;
        }
 
        /// <summary>
        /// 判断点击是否改变
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void IsCheckedChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool check = (bool)e.NewValue;
            DHIOInputTrigger trig = (DHIOInputTrigger)d;

            // Mirrors the dependency property onto the inner radio button, so setting IsChecked
            // from code or a binding updates the visual.
            trig.rbImageRadio.IsChecked = check;
        }
        /// <summary>
        /// 判定是否来自
        /// </summary>
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// Defaults to false; each change of value runs IsCheckedChange.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
            "IsChecked", typeof(bool), typeof(DHIOInputTrigger), new PropertyMetadata(false, new PropertyChangedCallback(IsCheckedChange)));

        private static void OnIndexChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            int index = (int)e.NewValue;
            DHIOInputTrigger ioinput = (DHIOInputTrigger)d;
            // Shows the index as text, e.g. Index 3 displays "3". The default of 0 does not fire
            // this callback, so tbindex keeps its XAML text until a different value is set.
            ioinput.tbindex.Text = index.ToString();
        }

        public int Index
        {
            get { return (int)GetValue(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }

        public static readonly DependencyProperty IndexProperty = DependencyProperty.Register(
            "Index", typeof(int), typeof(DHIOInputTrigger), new PropertyMetadata(0, new PropertyChangedCallback(OnIndexChange)));

        private static void OnTrigTypeChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            int type = (int)e.NewValue;
        }

        public int TrigType
        {
            get { return (int)GetValue(TrigTypeProperty); }
            set { SetValue(TrigTypeProperty, value); }
        }

        public static readonly DependencyProperty TrigTypeProperty = DependencyProperty.Register(
            "TrigType", typeof(int), typeof(DHIOInputTrigger), new PropertyMetadata(0, new PropertyChangedCallback(OnTrigTypeChange)));

        private void Setup_click(object sender, RoutedEventArgs e)
        {
            // Taken before the dialog can change the shared condition, so a cancel can restore it.
            BackUpTrigCondition = ioInputTrigCondition.Clone();

            IOInputTriggerSetupWindow win = new IOInputTriggerSetupWindow();
            win.IsStart = IsStart;
            win.Owner = System.Windows.Application.Current.MainWindow;
            // Passes the same condition object, not a copy, so the dialog's SetChannelTrigger
            // writes straight into ioInputTrigCondition.
            win.SetSearchInstrument(m_GroupChannelManage, m_analysis, ioInputTrigCondition, m_IOInputTrig);
            win.InitParam();
            bool? result = win.ShowDialog();
            // ShowDialog yields true only when the dialog set DialogResult to true (its OK
            // button). False or null, e.g. closing by the title bar, takes the rollback path.
            if (result != null && (bool)result)
            {
                win.SetChannelTrigger();
                // Called after SetChannelTrigger, so m_IOInputTrig sees the condition already
                // updated.
                m_IOInputTrig.SetIOInputTriggerInfo(IsStart);
 
            }
            else
            {
                if (BackUpTrigCondition != null)
                {
                    // Restores in place, field by field, so every holder of this object, including
                    // the dialog, sees the rolled-back values.
                    ioInputTrigCondition.m_IOIndex = BackUpTrigCondition.m_IOIndex;
                    ioInputTrigCondition.m_IOChn = BackUpTrigCondition.m_IOChn;
                    ioInputTrigCondition.m_TrigType = BackUpTrigCondition.m_TrigType;
                }
            }
        }



        /// <summary>
        /// 设置信号值
        /// </summary>
        public void SetIOText()
        {
            string text = "";
            // Resolves the condition to a signal; a null result is shown as disabled.
            Algorithm.Signal sig=m_IOInputTrig.GetDefaultIOInputSignal(ioInputTrigCondition);
            if (sig != null)
            {
                // Label format is the IO define caption, two spaces, then the signal name.
                text = string.Format("{0}  {1}", ObdeVio.MultiLanguage.GetText((int)enText.eD4IODefine_1), sig.GetName());
            }
            else
            {
                text = string.Format("{0}  {1}", ObdeVio.MultiLanguage.GetText((int)enText.eD4IODefine_1), ObdeVio.MultiLanguage.GetText((int)enText.eD_Disable));
            }   
            tbName.Text = text;
            // Keeps the TrigType dependency property in step with the condition after each
            // refresh.
            TrigType = ioInputTrigCondition.m_TrigType;
        }
    }
}
