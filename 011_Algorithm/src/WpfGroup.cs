using System.ComponentModel;

namespace Algorithm
{
    /// <summary>
    /// One row of AnalysisBaseCtrl's group list: the group and the name it shows.
    /// </summary>
    public class WpfGroup : INotifyPropertyChanged
    {
        private string _GroupName;

        public string GroupName
        {
            get { return _GroupName; }
            set
            {
                _GroupName = value;
                OnPropertyChanged("GroupName");
            }
        }

        public Group Group { get; set; }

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
