using System;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;

namespace Project
{
    /// <summary>
    /// 重算进度窗口：显示完成比例与剩余时间，停止按钮发出 StopComputeEvent
    /// </summary>
    public class DHShowSchedule : Window
    {
        public event Action StopComputeEvent;

        private TextBlock m_Tips = new TextBlock();
        private ProgressBar m_Progress = new ProgressBar();
        private TextBlock m_Time = new TextBlock();

        /// <summary>
        /// 计算问题提示，ShowTips 时显示
        /// </summary>
        public string CalcProblemTips { get; set; }

        public DHShowSchedule()
        {
            Width = 400;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.NoResize;
            m_Progress.Minimum = 0;
            m_Progress.Maximum = 100;
            m_Progress.Height = 20;
            Button btnStop = new Button();
            btnStop.Content = MultiLanguage.GetText(29);    // 停止（文本号为选定值）
            btnStop.HorizontalAlignment = HorizontalAlignment.Right;
            btnStop.Click += (s, e) => { if (StopComputeEvent != null) StopComputeEvent(); };
            StackPanel panel = new StackPanel();
            panel.Margin = new Thickness(10);
            panel.Children.Add(m_Tips);
            panel.Children.Add(m_Progress);
            panel.Children.Add(m_Time);
            panel.Children.Add(btnStop);
            Content = panel;
        }

        /// <summary>
        /// 显示提示并打开窗口，进度从 0 开始
        /// </summary>
        public void ShowTips()
        {
            m_Tips.Text = CalcProblemTips;
            ShowSchedule(0, 0);
            Show();
        }

        /// <summary>
        /// scale 为完成比例（0~1），time 为剩余秒数
        /// </summary>
        public void ShowSchedule(float scale, float time)
        {
            m_Progress.Value = Math.Min(1f, Math.Max(0f, scale)) * 100;
            m_Time.Text = TimeSpan.FromSeconds(Math.Max(0, (int)time)).ToString();
        }
    }
}
