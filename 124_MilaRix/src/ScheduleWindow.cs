/*
 * Borderless, transparent window that shows a waiting animation around a progress view listing
 * runs and their percentages. ShowTip makes the content visible, updates the view, and shows the
 * window only once per hide. HideTip hides both the content and the window, and Dispose detaches
 * from the view and closes the window. CancleEvent relays cancel requests from the progress view.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MilaRix
{
    class ScheduleWindow : Window
    {
        /// <summary>
        /// True from the Show in ShowTip until the next HideTip or Dispose, so Show and Activate
        /// are not repeated on every progress update.
        /// </summary>
        bool m_IsShowing;
        ContentControl m_ContentControl;
        RunPercentView m_RunPercentView;
        public event Action<List<string>> CancleEvent;
        public ScheduleWindow()
        {
            m_IsShowing = false;
            ResourceDictionary resDic = new ResourceDictionary()
            {
                Source = new Uri("/LORDELIX.Theming;component/Source/DHAnimationStyle.xaml", UriKind.Relative)
            };
            m_ContentControl = new ContentControl();
            m_ContentControl.Visibility = Visibility.Hidden;
            // The animation style comes from the theming resource dictionary loaded above. The
            // content control stays hidden, together with the progress view it holds, until the
            // first ShowTip.
            m_ContentControl.Style = resDic["WaitingAnimationStyle"] as Style;
            m_RunPercentView = new RunPercentView();
            //监听进度窗体的取消按钮事件
            m_RunPercentView.CancleEvent += new Action<List<string>>(m_RunPercentView_CancleEvent);
            m_RunPercentView.Width = 300;
            Grid m_Grid = new Grid();
            m_Grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1.0, GridUnitType.Star) });
            m_Grid.Children.Add(m_RunPercentView);


            m_ContentControl.Content = m_Grid;
            // An alpha of 51 out of 255 makes the backdrop about 20 percent opaque. This needs
            // AllowsTransparency, which WPF only accepts together with WindowStyle.None.
            this.Background = new SolidColorBrush(Color.FromArgb(51, 0, 45, 77));
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            AllowsTransparency = true;
            WindowStyle = WindowStyle.None;
            ShowInTaskbar = false;
            this.Content = m_ContentControl;
        }

        void m_RunPercentView_CancleEvent(List<string> lst)
        {
            if (CancleEvent != null)
            {
                CancleEvent(lst);
            }
        }
        public void ShowTip(List<string> lstRunName, List<string> lstRunSerial, List<float> lstPercent, List<bool> lstIsComplete)
        {
            if (m_ContentControl.Visibility != Visibility.Visible)
            {
                m_ContentControl.Visibility = Visibility.Visible;
            }
            m_RunPercentView.SetContent(lstRunName, lstRunSerial, lstPercent, lstIsComplete);
            if (!m_IsShowing)
            {
                this.m_IsShowing = true;
                this.Show();
                this.Activate();
            }
        }
        public void HideTip()
        {
            this.m_IsShowing = false;
            m_ContentControl.Visibility = Visibility.Hidden;
            this.Hide();
        }
        public void Dispose()
        {
            this.m_IsShowing = false;
            m_ContentControl.Visibility = Visibility.Hidden;
            m_RunPercentView.CancleEvent -= new Action<List<string>>(m_RunPercentView_CancleEvent);
            this.Close();
        }
    }
}
