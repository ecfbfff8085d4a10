using System.ComponentModel;
using System.Windows;

namespace Algorithm.YBH
{
    /// <summary>
    /// 应变花一行中的一个应变片格：已选信号，以及文字/下拉框两种显示状态
    /// </summary>
    public class WpfItem : INotifyPropertyChanged
    {
        private readonly YBHAlgorithm m_YBHAlgorithm;
        private readonly int m_nIndex;
        private WpfSignal _SelectedSignal;
        private Visibility _TextBlockVisibility = Visibility.Visible;
        private Visibility _ComboBoxVisibility = Visibility.Collapsed;

        public WpfItem(YBHAlgorithm ybhAlg, int index)
        {
            m_YBHAlgorithm = ybhAlg;
            m_nIndex = index;
            _SelectedSignal = new WpfSelectedSignal(null);
        }

        /// <summary>应变片序号</summary>
        public int Index
        {
            get { return m_nIndex; }
        }

        public WpfSignal SelectedSignal
        {
            get { return _SelectedSignal; }
            set
            {
                _SelectedSignal = value;
                OnPropertyChanged("SelectedSignal");
            }
        }

        /// <summary>当前所选(同 SelectedSignal)</summary>
        public WpfSignal Signal
        {
            get { return _SelectedSignal; }
        }

        public void SetSelectSignal(Signal signal)
        {
            SelectedSignal = new WpfSelectedSignal(signal);
        }

        public Visibility TextBlockVisibility
        {
            get { return _TextBlockVisibility; }
            set
            {
                _TextBlockVisibility = value;
                OnPropertyChanged("TextBlockVisibility");
            }
        }

        public Visibility ComboBoxVisibility
        {
            get { return _ComboBoxVisibility; }
            set
            {
                _ComboBoxVisibility = value;
                OnPropertyChanged("ComboBoxVisibility");
            }
        }

        /// <summary>
        /// 显示文字(isShow 为真)或下拉框，两者只显示其一
        /// </summary>
        public void ShowTextBlock(bool isShow)
        {
            TextBlockVisibility = isShow ? Visibility.Visible : Visibility.Collapsed;
            ComboBoxVisibility = isShow ? Visibility.Collapsed : Visibility.Visible;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
