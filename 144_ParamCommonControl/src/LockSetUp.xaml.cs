using System.Windows;
using System.Windows.Controls;

namespace ParamCommonControl
{
    /// <summary>
    /// LockSetUp.xaml 的交互逻辑
    /// </summary>
    public partial class LockSetUp : FenbeVel.DHWindow
    {
        /// <summary>
        /// 通道窗全局锁状态
        /// </summary>
        static bool isChannelChecked = true;
        /// <summary>
        /// 规则窗全局锁状态
        /// </summary>
        static bool isRuleChecked = true;
        /// <summary>
        /// 全局锁状态，是否启用
        /// </summary>
        static public bool isUsingLock = false;
        /// <summary>
        /// 主接口
        /// </summary>
        private Common.IMainController _MainControl;

        /// <summary>
        /// 构造方法
        /// </summary>
        public LockSetUp()
        {
            // The height is set before InitializeComponent, so a Height given in the XAML would
            // override it.
            Height = 120;
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// 初始化全局锁状态
        /// </summary>
        private void Init()
        {
            // The lock choices are static, so a new window opens with whatever the last submit left,
            // not with the defaults.
            channelRadio.IsChecked = isChannelChecked;
            ruleRadio.IsChecked = isRuleChecked;
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="m_mainControl"></param>
        public void SetParam(Common.IMainController m_mainControl)
        {
            _MainControl = m_mainControl;
            // A view is locked only when the global lock is on and its own box is checked;
            // otherwise it is unlocked explicitly.
            if (isUsingLock && isChannelChecked)
                _MainControl.SetChannelLock(true);
            else
                _MainControl.SetChannelLock(false);
            if (isUsingLock && isRuleChecked)
                _MainControl.SetRuleLock(true);
            else
                _MainControl.SetRuleLock(false);
        }

        /// <summary>
        /// 提交事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // The checkboxes have no three-state mode, so IsChecked always holds a value here.
            isChannelChecked = channelRadio.IsChecked.Value;
            isRuleChecked = ruleRadio.IsChecked.Value;
            // With the global lock off, both views are unlocked no matter what the boxes show; the
            // box states are still saved for when the lock is turned on.
            if (isUsingLock)
            {
                //通道窗
                if (_MainControl != null)
                    _MainControl.SetChannelLock(isChannelChecked);
                //规则窗
                if (_MainControl != null)
                    _MainControl.SetRuleLock(isRuleChecked);
            }
            else
            {
                if (_MainControl != null)
                    _MainControl.SetChannelLock(false);
                if (_MainControl != null)
                    _MainControl.SetRuleLock(false);
            }
            // Hide instead of Close, so the same instance and its controls can be shown again.
            this.Hide();
        }
        /// <summary>
        /// 外部设置是否锁定
        /// </summary>
        /// <param name="isLock"></param>
        public void setLock(bool isLock)
        {
            isUsingLock = isLock;
            // This applies the last submitted states and resets the boxes to them, so unsubmitted
            // edits do not take effect here.
            channelRadio.IsChecked = isChannelChecked;
            ruleRadio.IsChecked = isRuleChecked;
            if (isUsingLock)
            {
                //通道窗
                if (_MainControl != null)
                    _MainControl.SetChannelLock(isChannelChecked);
                //规则窗
                if (_MainControl != null)
                    _MainControl.SetRuleLock(isRuleChecked);
            }
            else
            {
                if (_MainControl != null)
                    _MainControl.SetChannelLock(false);
                if (_MainControl != null)
                    _MainControl.SetRuleLock(false);
            }
        }

        /// <summary>
        /// 关闭窗口事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel leaves the static states alone, but the boxes keep any unsaved edits until
            // the next submit reads them or setLock resets them.
            this.Hide();
        }
    }
}
