/*
 * A progress window whose update methods can be called from any thread. Increase, Reset and
 * Dismiss each queue their UI work on the progress bar's dispatcher with BeginInvoke and return at
 * once. Cancel closes the window the same way and then raises CanelImport so the caller can stop
 * its work.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// ProcessBarWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ProcessBarWindow : FenbeVel.DHWindow
    {
        /// <summary>
        /// Raised after the close is queued, on the thread that handles the Cancel click.
        /// </summary>
        public event Action CanelImport;

        public ProcessBarWindow()
        {
            InitializeComponent();
        }

        public void Increase(int value, string title)
        {
            pb.Dispatcher.BeginInvoke(new Action(
                                          () =>
                                          {
                                              msg.Text = title;
                                              // A value of zero or less leaves the bar and
                                              // percentage unchanged but still updates the message
                                              // text.
                                              if ((value > 0))
                                              {
                                                  pb.Value = value;

                                                  // With a Maximum of 100, a value of 42 shows "42%",
                                                  // while 150 is clamped to 100 and shows "100%".
                                                  if (pb.Value < pb.Maximum)
                                                  {
                                                      percent.Content = (pb.Value.ToString() + "%");
                                                  }
                                                  else
                                                  {
                                                      pb.Value = pb.Maximum;
                                                      percent.Content = "100%";
                                                  }
                                              }
                                          }), null
                                          );

        }

        public void Reset()
        {
            pb.Dispatcher.BeginInvoke(new Action(
                                          () =>
                                          {
                                              pb.Value = 0;
                                              // Clears the percentage text rather than showing 0%.
                                              percent.Content = "";
                                          }), null
                                          );

        }
        public void Dismiss()
        {
            pb.Dispatcher.BeginInvoke(new Action(
                                          () =>
                                          {

                                              this.Close();
                                          }), null
                                          );
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Dismiss();
            if (CanelImport != null)
            {
                CanelImport();
            }
        }
    }
}
