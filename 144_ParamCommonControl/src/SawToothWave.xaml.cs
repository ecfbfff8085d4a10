using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParamCommonControl
{
    /// <summary>
    /// SawToothWave.xaml 的交互逻辑
    /// </summary>
    public partial class SawToothWave : UserControl, IHide
    {
        /// <summary>
        /// 标记是否是由编辑状态引起的更新通道
        /// </summary>
        private bool isEdit = false;

        /// <summary>
        /// 隐藏其他控件文本框事件
        /// </summary>
        public event Action<Object> HideAllControlTextboxBesideItesSelf;

        /// <summary>
        ///  构造
        /// </summary>
        public SawToothWave()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 参数Grid按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridParam_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Other controls are asked to close their edit boxes before this grid's box opens, so
            // only one parameter box is in edit mode at a time.
            HideAll();
            CtlHelper.ShowTextBox(sender);
            // Set after the box is shown so the next LostFocus leaves it visible while the value
            // is committed; the commit then clears the flag.
            isEdit = true;
        }

        /// <summary>
        /// 宽度按下某个键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BreadthKeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Return != e.Key) return;
            // Enter commits through the same path as losing focus; e is passed as null, so the
            // LostFocus handler must never read it.
            txtBreadth_LostFocus(sender, null);
        }

        /// <summary>
        /// 宽度文本框失去焦点触发更新通道
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtBreadth_LostFocus(object sender, RoutedEventArgs e)
        {
            // Outside an edit started by a grid click the box is hidden before the value is read;
            // during an edit it stays visible.
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            
            float value = 0.0f;
            DemoVirtual.WPFChannel chWpfInfo = DemoVirtual.WPFChannel.GetWPFChannel(sender, out value);
            // When no channel can be resolved from the box, nothing is written and isEdit keeps
            // its current value.
            if (null == chWpfInfo) return;
            chWpfInfo.Breadth = value;
            // Cleared only after a successful write, so a later LostFocus on a non-edited box
            // hides it again.
            isEdit = false;
            
        }
        
        /// <summary>
        /// 频率按下某个键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrequencyKeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Return != e.Key) return;
            FrequencyLostFocus(sender, null);
        }

        /// <summary>
        /// 频率文本框失去焦点触发更新通道
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrequencyLostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            
            float value = 0.0f;
            DemoVirtual.WPFChannel chWpfInfo = DemoVirtual.WPFChannel.GetWPFChannel(sender, out value);
            if (null == chWpfInfo || value < 0) return;
            chWpfInfo.Frequency = value;
            isEdit = false;
            
        }

        /// <summary>
        /// 对称性按下某个键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SymmetryKeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Return != e.Key) return;
            SymmetryLostFocus(sender, null);
        }

        /// <summary>
        /// 对称性文本框失去焦点触发更新通道
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SymmetryLostFocus(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                CtlHelper.HideTextBox(sender);
            }
            
            float value = 0.0f;
            DemoVirtual.WPFChannel chWpfInfo = DemoVirtual.WPFChannel.GetWPFChannel(sender, out value);
            if (null == chWpfInfo) return;
            chWpfInfo.Symmetry = value;
            isEdit = false;
            
        }
        #region IHide 成员 隐藏
        
        /// <summary>
        /// 隐藏所有文本控件
        /// </summary> 
        public void HideAll()
        {
            // Handlers receive this control so they can skip it and hide the other controls'
            // boxes.
            if (null != HideAllControlTextboxBesideItesSelf)
            {
                HideAllControlTextboxBesideItesSelf(this);
            }
            // All three boxes are hidden here, including the one that is about to be shown by the
            // caller.
            CtlHelper.HideTextBox(txtBreadth);
            CtlHelper.HideTextBox(txtFrequency);
            CtlHelper.HideTextBox(txtSymmetry);
        }
        #endregion
    }
}
