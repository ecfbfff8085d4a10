/*
 * Selectable trigger item that shows an index, a radio image and two summary lines for a
 * LevelTrigCondition. levelTrigCondition and m_SignalTrig are public fields that must be set
 * before Setup_click or SetUPDownText runs. SetSearchInstrument supplies the channel manager and
 * analysis time passed on to the setup window. Setup_click clones the condition, then opens a
 * modal window built by the virtual CreateTriggerSetupWindow. On OK it applies the result through
 * the window and SignalTrig.SetTriggerInfo; on cancel it copies the clone back. Subclasses replace
 * the window factory and the summary text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Channel;
using ObdeVio;
using FenbeVel;
using Algorithm;
using ParamCommonControl.StartTrig;

namespace ParamCommonControl
{
    /// <summary>
    /// DHTrigger.xaml 的交互逻辑
    /// </summary>
    public partial class DHTrigger : UserControl
    {
        GroupChannelManage m_GroupChannelManage = null;
        AnalysisTime m_analysis = null;
        public LevelTrigCondition levelTrigCondition = null;
        LevelTrigCondition BackUpTrigCondition = null;
        public SignalTrig m_SignalTrig = null;
        public DHTrigger()
        {
            InitializeComponent();
            this.MouseLeftButtonDown += DHTrigger_MouseLeftButtonDown;
            // Bindings without an explicit source resolve against this control itself.
            this.DataContext = this;
        }
        public void SetSearchInstrument(GroupChannelManage manage, AnalysisTime _analysis)
        {
            m_analysis = _analysis;
            m_GroupChannelManage = manage;
        }
        /// <summary>
        /// A left click anywhere on the item only ever sets IsChecked to true. Nothing in this
        /// class sets it back to false.
        /// </summary>
        void DHTrigger_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsChecked = true;
        }

        #region IsChecked
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked",
            typeof(bool), typeof(DHTrigger), new PropertyMetadata(false, new PropertyChangedCallback(IsCheckedChange)));

        private static void IsCheckedChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool ischecked = (bool)e.NewValue;
            DHTrigger control = (DHTrigger)d;
            control.rbImageRadio.IsChecked = ischecked;
        }

        public bool IsChecked
        {
            get
            {
                return (bool)GetValue(IsCheckedProperty);
            }
            set
            {
                SetValue(IsCheckedProperty, value);
            }
        }
        #endregion
        #region Index
        public static readonly DependencyProperty IndexProperty = DependencyProperty.Register("Index",
           typeof(int), typeof(DHTrigger), new PropertyMetadata(0, OnIndexChange));

        /// <summary>
        /// Shows the index as text. The default 0 is never written here, because the callback only
        /// runs on change.
        /// </summary>
        private static void OnIndexChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            int val = (int)e.NewValue;
            DHTrigger control = (DHTrigger)d;
            control.tbindex.Text = val.ToString();
        }

        public int Index
        {
            get
            {
                return (int)GetValue(IndexProperty);
            }
            set
            {
                SetValue(IndexProperty, value);
            }
        }
        #endregion
        private void Setup_click(object sender, RoutedEventArgs e)
        {
            // The window edits the live condition directly, so this clone is what lets a cancelled
            // dialog undo those edits.
            BackUpTrigCondition = levelTrigCondition.Clone();
            TriggerSetupWindow w = CreateTriggerSetupWindow();
            w.Owner = Application.Current.MainWindow;
            w.SetSearchInstrument(m_GroupChannelManage, m_analysis, this.levelTrigCondition, m_SignalTrig);
            bool? r = w.ShowDialog();
            // A null dialog result, such as a window closed without setting DialogResult, is
            // handled like cancel.
            if ((r.HasValue && r.Value))
            {
                w.SetChannelTrigger();
                m_SignalTrig.SetTriggerInfo();
            }
            else
            {
                if (BackUpTrigCondition != null)
                {
                    // Restores the condition's values from the clone, through a ref parameter.
                    SignalTrigHelper.CopyData(BackUpTrigCondition, ref levelTrigCondition);
                }
            }
        }
        protected virtual TriggerSetupWindow CreateTriggerSetupWindow()
        {
            TriggerSetupWindow w = new TriggerSetupWindow();
            return w;
        }

        /// <summary>
        /// Upper line shows the default signal name, or stays empty if there is none. Lower line
        /// shows the max-amplitude text when the level is within 0.00001 of 1 or above. Otherwise
        /// it shows the level value, for example the level text followed by 0.25.
        /// </summary>
        public virtual void SetUPDownText()
        {
            string trigInfo = "";
            Signal sig = m_SignalTrig.GetDefaultSignal(levelTrigCondition);
            if (sig != null)
            {
                trigInfo = string.Format("{0}{1}", ObdeVio.MultiLanguage.GetText((int)IDs.Id_TriggerSetup_DefaultSignal), sig.GetName());
            }
            tbUp.Text = trigInfo;
            trigInfo = "";
            if (1 - this.levelTrigCondition.m_fltTriggerLevel < 0.00001)
            {
                trigInfo = ObdeVio.MultiLanguage.GetText((int)IDs.Id_Triger_Max_Amp);
            }
            else
            {
                trigInfo = ObdeVio.MultiLanguage.GetText((int)IDs.Id_Triger_Level) + this.levelTrigCondition.m_fltTriggerLevel;
            }
            tbDown.Text = trigInfo;
        }
    }
}
