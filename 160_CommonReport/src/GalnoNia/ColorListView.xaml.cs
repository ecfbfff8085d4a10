/*
 * WpfLine pairs a line id with a WpfSignal and raises PropertyChanged when a different signal
 * object is assigned, so bound views can refresh. ColorListView's code only loads its XAML, and
 * its left-click handler has an empty body.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

using PreviewControl;

namespace CommonReport.GalnoNia
{
    class WpfLine: INotifyPropertyChanged
    {
        /// <summary>
        /// 线ID
        /// </summary>
        public string LineId { get; set; }
        private WpfSignal _WpfSignal;
        public WpfSignal WpfSignal
        {
            get
            {
                return _WpfSignal;
            }
            set
            {
                // The reference comparison means assigning the same object again raises no
                // notification.
                if (_WpfSignal != value)
                {
                    _WpfSignal = value;
                    OnPropertyChanged("WpfSignal");
                }
            }
        }
        public WpfLine(WpfSignal wpfSignal)
        {
            // Going through the property raises PropertyChanged here, but no handler can be
            // attached yet, so the call has no visible effect.
            WpfSignal = wpfSignal;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// ColorListView.xaml 的交互逻辑
    /// </summary>
    public partial class ColorListView : UserControl
    {
        public ColorListView()
        {
            InitializeComponent();
        }

        private void ColorMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
