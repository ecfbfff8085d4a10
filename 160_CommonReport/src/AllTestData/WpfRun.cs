/*
 * Holds one run's name, serial and path with a check state for WPF binding. Only IsChecked raises
 * PropertyChanged, so a bound view refreshes when the check changes but not when the other
 * properties are reassigned.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.Concurrent;
namespace CommonReport.AllTestData
{
    class WpfRun:INotifyPropertyChanged
    {
        public const string AllRunSerial = "-1";
        public WpfRun(string runName, string runSerial, string runPath, bool isCheck)
        {
            RunName = runName;
            RunSerial = runSerial;
            RunPath = runPath;

            // The backing field is set directly, so building the object raises no change
            // notification.
            _IsChecked = isCheck;
        }

        public string RunName
        {
            get;
            set;
        }
        public string RunSerial
        {
            get;
            set;
        }
        public string RunPath
        {
            get;
            set;
        }
        bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
