/*
 * Borderless, transparent, centred window with a translucent background that hosts one
 * ContentControl styled as a waiting animation. ShowEx and HideEx switch the control's visibility
 * together with the window, and SetTip puts text into the control.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace Common
{
    internal class ScheduleWindow : Window
    {
        // 内部控件
        ContentControl m_ContentControl = null; 


        public ScheduleWindow()
            : base()
        {
            ResourceDictionary dict = new ResourceDictionary();
            dict.Source = new Uri("/LORDELIX.Theming;component/Source/DHAnimationStyle.xaml", UriKind.Relative);

            this.m_ContentControl = new ContentControl();
            this.m_ContentControl.Visibility = Visibility.Collapsed;
            // The as-cast leaves Style null if the keyed resource is missing or is not a Style.
            this.m_ContentControl.Style = dict["WaitingAnimationStyle"] as Style;

            // 窗口的样式
            this.ShowInTaskbar = false;
            // Alpha 0x33 is 51 of 255, about 20% opacity, which shows only because
            // AllowsTransparency is true with WindowStyle None.
            this.Background = new SolidColorBrush(Color.FromArgb(0x33, 0, 0x2D, 0x4D));

            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.AllowsTransparency = true;
            this.WindowStyle = WindowStyle.None;

            this.Content = this.m_ContentControl;
        }

        public void ShowEx()
        {
            this.m_ContentControl.Visibility = Visibility.Visible;
            this.Show();
        }

        public void HideEx()
        {
            this.m_ContentControl.Visibility = Visibility.Collapsed;
            this.Hide();
        }

        public void SetTip(string strContent)
        {
            if(this.m_ContentControl != null)
            {
                this.m_ContentControl.Content = strContent;
            }
        }
    }
}
