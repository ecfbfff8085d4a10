using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// 线性回归窗：对所选通道的取值按取值时间做最小二乘直线拟合，按“回归”以拟合值替换各值(可撤销)
    /// </summary>
    public class LineRegressWindow : Window
    {
        private BaseChannel m_Channel;
        private TextBlock m_Result;

        public LineRegressWindow()
        {
            Width = 320;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;

            StackPanel panel = new StackPanel { Margin = new Thickness(8) };
            m_Result = new TextBlock { Margin = new Thickness(0, 0, 0, 8) };
            panel.Children.Add(m_Result);
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            Button ok = new Button { Content = MultiLanguage.GetText(62746), Width = 75, IsDefault = true };   //回归(62746为选定的文字号)
            ok.Click += (s, e) => { Regress(); DialogResult = true; };
            Button cancel = new Button { Content = MultiLanguage.GetText(93), Width = 75, IsCancel = true, Margin = new Thickness(8, 0, 0, 0) };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            panel.Children.Add(buttons);
            Content = panel;
        }

        public void SetParam(BaseChannel channel)
        {
            m_Channel = channel;
            Title = channel.DisplayName;
            float slope, intercept;
            if (Fit(out slope, out intercept))
            {
                m_Result.Text = string.Format("y = {0} x + {1}", slope, intercept);
            }
        }

        private bool Fit(out float slope, out float intercept)
        {
            slope = 0f;
            intercept = 0f;
            if (m_Channel == null || m_Channel.SignalValues.Count < 2)
            {
                return false;
            }
            LeastSquare.Cal(m_Channel.SignalValues.Select(v => v.m_XValue).ToArray(), m_Channel.SignalValues.Select(v => v.m_BackUpValue).ToArray(), out slope, out intercept);
            return true;
        }

        private void Regress()
        {
            if (m_Channel != null && m_Channel.SignalValues.Count >= 2)
            {
                m_Channel.LineRegress(m_Channel.SignalValues.ToList());
            }
        }
    }
}
