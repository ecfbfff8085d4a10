/*
 * Represents a run with a name, a serial and a checked state for binding. Only IsChecked raises
 * PropertyChanged, so changing RunName later does not notify listeners. A run whose serial equals
 * AllRunSerial counts as the all-runs entry.
 */
using System.ComponentModel;

namespace ExportDataPlugin
{
    class WpfRun : INotifyPropertyChanged
    {
        #region Constructor and Distructor
        public WpfRun(string runName, string runSerial)
        {
            _RunSerial = runSerial; 
            RunName = runName;
        }
        #endregion

        #region Definitions
        public const string AllRunSerial = "";
        #endregion

        #region Member Variables
        private bool _IsChecked;
        private string _RunName;
        private string _RunSerial;
        #endregion

        #region Properties
        /// <summary>
        /// The serial is set only in the constructor, so this result never changes for an instance.
        /// </summary>
        public bool IsAllRun { get { return _RunSerial == AllRunSerial; } }
        public bool IsChecked
        {
            get { return _IsChecked;}
            set {
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
        public string RunName
        {
            get{ return _RunName;}
            set{ _RunName = value;}
        }
        public string RunSerial
        {
            get { return _RunSerial; }
        }
        #endregion

        #region Interface Members
        //INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged when a handler is attached; with none, the call does nothing.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
