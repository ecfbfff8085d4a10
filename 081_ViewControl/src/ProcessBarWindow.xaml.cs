/*
 * A progress window whose update methods can be called from any thread. Each one queues its UI
 * change on the progress bar's dispatcher with BeginInvoke and returns without waiting. The cancel
 * button closes the window and raises CanelExport.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ViewControl
{
    public partial class ProcessBarWindow : FenbeVel.DHWindow
    {
        public event Action CanelExport;

        public ProcessBarWindow()
        {
            this.InitializeComponent();
        }

        public void Increase(int value, string title)
        {
            this.pb.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.msg.Text = title;
                    // A value of zero or less updates only the message. Values at or above Maximum
                    // are clamped and shown as 100%. Below that the label shows the raw value with
                    // a percent sign, so it reads as a true percentage only when Maximum is 100.
                    if (value > 0)
                    {
                        this.pb.Value = value;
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

        public void Reset()
        {
            this.pb.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.pb.Value = 0;
                this.percent.Content = "";
            }));
        }

        public void Dismiss()
        {
            this.pb.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Close();
            }));
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The click runs on the UI thread and Dismiss only queues the close, so CanelExport
            // subscribers run before the window actually closes.
            this.Dismiss();
            if (CanelExport != null)
            {
                CanelExport();
            }
        }
    }
}
