/*
 * Holds one checkable run entry and reports each IsChecked change through INotifyPropertyChanged,
 * so a list can watch it.
 */
namespace CommonReport.AllTestStat
{
    using Algorithm;
    using CommonReport;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    class WpfRun : INotifyPropertyChanged
    {
        /// <summary>
        /// Serial of the aggregate entry that stands for every run.
        /// </summary>
        public const string AllRunSerial = "-1";

        public WpfRun(string runName,string runSerial,bool isCheck)
        {
            this.RunName = runName;
            this.RunSerial = runSerial;
            // Sets the field, not the property, so construction raises no notification.
            this._IsChecked = isCheck;
        }

       public string RunName { get; set; }
       public string RunSerial { get; set; }

       bool _IsChecked = false;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                // Raises the notification on every set, even when the value is unchanged.
                _IsChecked = value;

                this.OnPropertyChanged("IsChecked");
            }
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
