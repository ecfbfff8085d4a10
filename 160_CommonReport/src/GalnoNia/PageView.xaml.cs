/*
 * Code-behind for a WPF page view whose signal drop-downs are filled on demand. When a drop-down
 * opens, its items are rebuilt from the page bound as the control's DataContext, for the line
 * bound to that drop-down. WpfSignal wraps one Signal for display, and one built without a signal
 * shows a localized blank-signal text.
 */
using System;
using System.Windows.Controls;
using Algorithm;
using ObdeVio;

namespace CommonReport.GalnoNia
{ 
    /// <summary>
    /// PageView.xaml 的交互逻辑
    /// </summary>
    public partial class PageView : UserControl
    {
        public PageView()
        {
            InitializeComponent();
        }
        //页面控件，下拉选择信号
        private void SignalsDropDownOpened(object sender, EventArgs e)
        {
            WpfPage page = this.DataContext as WpfPage;
            if (page == null)
                return;

            ComboBox box = sender as ComboBox;
            if (box == null || !(box.DataContext is WpfLine))
                return;

            WpfLine line = box.DataContext as WpfLine;
            // The list is rebuilt on every opening, so it reflects the page's state at that moment
            // rather than when the view was created.
            box.ItemsSource = page.GetCanSelectSignal(line);
        }
    }


    class WpfSignal : System.ComponentModel.INotifyPropertyChanged
    {
        public Signal m_Signal;//通道号(曲线号)

        //信号名称
        public string SignalName
        {
            get;
            set;
        }

        public WpfSignal(Signal signal)
        {
            if (signal != null)
            {
                m_Signal = signal;
                SignalName = signal.GetName();
            }
        }
        public override string ToString()
        {
            if (m_Signal == null)
                return MultiLanguage.GetText(30845);//空白信号

            return m_Signal.GetName();
        }

        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
