/*
 * Dialog that hosts one coefficient editor at a time, chosen from a side menu. SetParam stores the
 * main and hardware controllers, shows only the menu items whose instrument types exist, then
 * opens the gain item. Each menu click clears every item check, marks the clicked item and parses
 * its Tag into a CoiefType. The current CoiefControl is then disposed, and a new one is built for
 * that type and given both controllers.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.Windows.Media.Imaging;
using Common;
namespace ParamCommonControl
{
    /// <summary>
    /// 修改系数对话框
    /// </summary>
    public partial class ModifyCoiefWindow : Window
    {
        /// <summary>
        /// 主控制器
        /// </summary>
        private IMainController m_IMainController;
        /// <summary>
        /// 硬件控制器
        /// </summary>
        private IHardWareCtrl m_IHardWareCtrl;
        /// <summary>
        /// 构造函数
        /// </summary>
        public ModifyCoiefWindow()
        {
            InitializeComponent();
            // If the resource lookup returns null, the window keeps the default icon.
            Icon = this.TryFindResource("IconBitmapImage") as BitmapImage;
        }
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="mainController"></param>
        /// <param name="hardWareCtrl"></param>
        public void SetParam(IMainController mainController, IHardWareCtrl hardWareCtrl)
        {
            m_IMainController = mainController;
            m_IHardWareCtrl = hardWareCtrl;
            SetVisible();
            // SetVisible reads m_IMainController, so mainController must not be null; the gain
            // item is then opened as the first view.
            ClickMenuItem(menuItemGain);
        }
        /// <summary>
        /// 设置各个菜单项的可见状态
        /// </summary>
        private void SetVisible()
        {
            // Each item starts collapsed and becomes visible when at least one of its listed
            // instrument type ids is present.
            Visibility tmp = Visibility.Collapsed;
            if (m_IMainController.IsExistDefInstrumentType(37) ||
                m_IMainController.IsExistDefInstrumentType(108) || 
                m_IMainController.IsExistDefInstrumentType(127))
            {
                tmp = Visibility.Visible;
            }
            menuItemSampleFreq.Visibility = tmp;//采样频率这一项和板卡差分通道MCC的那一项

            tmp = Visibility.Collapsed;
            if (m_IMainController.IsExistDefInstrumentType(61))
            {
                tmp = Visibility.Visible;
            }
            menuItemAmplifier.Visibility = tmp;

            //板卡
            tmp = Visibility.Collapsed;
            if (m_IMainController.IsExistDefInstrumentType(78) ||
                m_IMainController.IsExistDefInstrumentType(79) ||
                m_IMainController.IsExistDefInstrumentType(125))
            {
                tmp = Visibility.Visible;
            }
            menuItemCard.Visibility = tmp;

            tmp = Visibility.Collapsed;
            if (m_IMainController.IsExistDefInstrumentType(99))
            {
                tmp = Visibility.Visible;
            }
            menuItemZero8304.Visibility = tmp;
        }
        /// <summary>
        /// 重置菜单项的状态
        /// </summary>
        private void ResetMenuItemChecked()
        {
            // foreach casts every child to MenuItem, so the panel must contain only menu items.
            foreach (MenuItem tmpItem in menuItemPanel.Children)
            {
                tmpItem.IsChecked = false;
            }
        }
        /// <summary>
        /// 点击菜单项
        /// </summary>
        /// <param name="menuItem"></param>
        private void ClickMenuItem(MenuItem menuItem)
        {
            ResetMenuItemChecked();
            // A null item or Tag leaves every item unchecked and the current editor in place.
            if (menuItem == null)
            {
                return;
            }
            if (menuItem.Tag == null)
            {
                return;
            }
            menuItem.IsChecked = true;
            string tag = menuItem.Tag.ToString();
            if (string.IsNullOrEmpty(tag))
            {
                return;
            }
            CoiefType coiefType;
            // A Tag that does not name a CoiefType leaves the item checked but keeps the previous
            // editor shown.
            if (!Enum.TryParse<CoiefType>(tag, out coiefType))
            {
                return;
            }
            //处理当前的
            DisposeCurrentChild();
            //添加
            ShowChild(coiefType);
        }
        #region 响应函数
        /// <summary>
        /// 菜单项点击，显示相应的系数控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemClick(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the element that was actually clicked. Anything other than a
            // MenuItem arrives as null and only clears the checks.
            MenuItem menuItem = e.OriginalSource as MenuItem;
            ClickMenuItem(menuItem);
        }
        #endregion

        #region 事件绑定
        /// <summary>
        /// 释放当前的系数控件
        /// </summary>
        private void DisposeCurrentChild()
        {
            if (border.Child == null)
            {
                return;
            }
            // Only a CoiefControl child is disposed; any other child is left as it is and replaced
            // by ShowChild.
            if (!(border.Child is CoiefControl))
            {
                return;
            }
            CoiefControl tmp = border.Child as CoiefControl;
            tmp.Dispose();
        }
        /// <summary>
        /// 显示相应的系数控件
        /// </summary>
        /// <param name="coiefType"></param>
        private void ShowChild(CoiefType coiefType)
        {
            // A new control is built on every selection, so no editor state carries over between
            // items.
            CoiefControl coiefCtl = new CoiefControl(coiefType);
            coiefCtl.SetParam(m_IMainController, m_IHardWareCtrl);
            coiefCtl.Margin = new Thickness(2, 0, 2, 2);
            border.Child = coiefCtl;
        }
        #endregion
    }
}
