/*
 * Progress dialog that can be driven from other threads. Increase, Reset and Dismiss each queue
 * their work on the progress bar's dispatcher with BeginInvoke and return at once. Pressing cancel
 * closes the window and raises CanelExport so the running job can stop.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ViewControl
{
    /// <summary>
    /// ProcessBarWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ProcessBarWindow : FenbeVel.DHWindow
    {
        /// <summary>
        /// 取消导出
        /// </summary>
        public event Action CanelExport;

        /// <summary>
        /// 构造
        /// </summary>
        public ProcessBarWindow()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// 更新进度条
        /// </summary>
        /// <param name="value"></param>
        /// <param name="title"></param>
        public void Increase(int value,
            string title)
        {
            // Because the update is queued, calls from a worker thread do not block, and quick
            // successive calls are applied in the order they were made.
            pb.Dispatcher.BeginInvoke(new Action(() =>
                                                     {
                                                         this.msg.Text = title;

                                                         // A value of 0 or less only changes the title; the
                                                         // bar and percentage stay as they were.
                                                         if (value > 0)
                                                         {
                                                             this.pb.Value = value;

                                                             // Example: 42 shows "42%"; any value at or above
                                                             // Maximum is set to Maximum and shown as "100%".
                                                             if (this.pb.Value < this.pb.Maximum)
                                                             {
                                                                 this.percent.Content = this.pb.Value.ToString() + "%";
                                                             }
                                                             else
                                                             {
                                                                 this.pb.Value = this.pb.Maximum;

                                                                 this.percent.Content = "100%";
                                                             }
                                                         }
                                                     }));
        }

        /// <summary>
        /// 重置进度条
        /// </summary>
        public void Reset()
        {
            pb.Dispatcher.BeginInvoke(new Action(() =>
                                                     {
                                                         this.pb.Value = 0;
                                                         this.percent.Content = "";
                                                     }));
        }

        /// <summary>
        /// 结束操作
        /// </summary>
        public void Dismiss()
        {
            // Close runs later on the UI thread, so code that follows Dismiss still sees the
            // window open.
            pb.Dispatcher.BeginInvoke(new Action(() => Close()));       
        }

        /// <summary>
        /// 取消操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Close is only queued, so CanelExport subscribers run before the window actually
            // closes.
            Dismiss();

            if (CanelExport != null)
            {
                CanelExport();
            }
        }
    }
}
