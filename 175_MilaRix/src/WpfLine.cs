/*
 * Represents one result chart line for data binding: a name, a read-only position, a checkable
 * state with change notification, and the chart image path that SaveWordReport inserts into the
 * report. IsChecked raises PropertyChanged on every set, even when the value does not change.
 */
using System.ComponentModel;

namespace MilaRix
{
    public class WpfLine : INotifyPropertyChanged
    {
        private string m_ChartFilePath;
        private string _Position;
        private bool _IsChecked;

        public string LineName
        {
            get;
            set;
        }

        public string Position
        {
            get
            {
                return _Position;
            }
        }

        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// The chart file path is stored as given; SaveWordReport checks whether the file exists
        /// before using it.
        /// </summary>
        public WpfLine(string lineName, string chartFileName ,string position)
        {
            LineName = lineName;
            m_ChartFilePath = chartFileName;
            _Position = position;
        }

        public string GetChartFilePath()
        {
            return m_ChartFilePath;
        }

        //实现INotifyPropertyChanged接口PropertyChanged方法
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
