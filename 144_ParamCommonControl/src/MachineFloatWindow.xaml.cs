/*
 * Floating window that hosts one float view and sizes itself to that view's item count. SetParam
 * chooses CommonFloatView in LinkBoxMode and MultiClientFloatView otherwise. It detaches the
 * previous view's title handler, puts the new view in the scroll viewer, wires its title, passes
 * the parameters on, and resizes. ShowEx shows or hides the window from controller state, item
 * count and m_Show. The minimize button toggles between a compact strip and the full size. The
 * setup button raises InterfaceSetup.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ParamCommonControl.MachineFloat;

namespace ParamCommonControl
{
    /// <summary>
    /// MachineFloatWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MachineFloatWindow : Window
    {
        private Common.IHardWareCtrl m_HardWareCtrl;
        private Common.IMainController m_mainControl;

        private BaseFloatView m_BaseFloatView;

        public event Action InterfaceSetup = null;
        /// <summary>
        /// When false, ShowEx hides the window even if items exist.
        /// </summary>
        public bool m_Show = true;
        public MachineFloatWindow()
        {

            InitializeComponent();
            this.Closed += MachineFloatWindow_Closed;
        }

        private void MachineFloatWindow_Closed(object sender, EventArgs e)
        {
            DisposeCurrentFloatView();
        }

        private void DisposeCurrentFloatView()
        {
            if (m_BaseFloatView != null)
            {
                // The handler is removed so a replaced view can no longer change this window's
                // title.
                m_BaseFloatView.SetTitle -= SetTitle;
                m_BaseFloatView = null;
            }
        }

        public void SetParam(Common.IMainController mainControl, 
            List<Channel.Channel_Key_Value> lstKey)
        {
            m_mainControl = mainControl;
            m_HardWareCtrl = mainControl.GetHardWareCtrl();

            DisposeCurrentFloatView();
            this.m_ScrollViewer.Content = null;

            int m_CsHardwareType = mainControl.GetCSControlMode();

            if (m_CsHardwareType == (int)Channel.Channel_CsHardwareType.LinkBoxMode)
            {
                m_BaseFloatView = new CommonFloatView();
            }
            else
            {
                m_BaseFloatView = new MultiClientFloatView();
            }

            this.m_ScrollViewer.Content = m_BaseFloatView;
            // Subscribed before SetParam, so titles the view raises during SetParam reach
            // txtTitle.
            m_BaseFloatView.SetTitle += SetTitle;
            m_BaseFloatView.SetParam(mainControl,lstKey);
            SetHeight();
        }

        private void SetTitle(string strTitle)
        {
            txtTitle.Text = strTitle;
        }

        private void SetHeight()
        {
            // With no items the current height is kept. For example, 4 items give 43 + 28.5 × 4 =
            // 157.
            int count = m_BaseFloatView.GetItemCount();
            if (count == 0)
            {
                return;
            }
            //窗体高度在原来的基础上增加了 每个通道28.5
            this.Height = 43 + 28.5 * count;
        }

        public void SetInterfaceSetUpVisible(bool isVisible)
        {
            this.btnSetUp.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }
        public void ShowEx()
        {
            try
            {
                // Without SetParam the controller is null, so the window hides before
                // m_BaseFloatView is used. In analysis status it also hides.
                if ((m_mainControl == null || m_mainControl.IsAnalysisStatus()))
                {
                    Hide();
                }
                else
                {
                    int nCurItemCnt = this.m_BaseFloatView.GetItemCount();
                    // Any exception here is swallowed, leaving the window in its previous state.
                    if (nCurItemCnt <= 0 || !this.m_Show)
                    {
                        Hide();
                    }
                    else
                    {
                        Show();
                    }
                }
            }
            catch
            {
            }
        }
        private void topLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            // A height above 37 means expanded, so it collapses to 37×130. Otherwise the height is
            // taken from the item count again, and with 0 items SetHeight leaves it at 37.
            if (this.ActualHeight > 37)
            {
                this.Height = 37;
                this.Width = 130;
                this.btnSetUp.Visibility = Visibility.Collapsed;
            }
            else
            {
                SetHeight();
                this.Width = 315;
                this.btnSetUp.Visibility = Visibility.Visible;
            }
        }

        private void Interface_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber the click does nothing.
            if (InterfaceSetup != null)
            {
                InterfaceSetup();
            }
        }
    }
}
