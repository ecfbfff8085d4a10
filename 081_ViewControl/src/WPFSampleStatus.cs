/*
 * Notifying pair of an id and a sample-status text for data binding. Each setter stores its value
 * and then raises PropertyChanged with its own property name.
 */
namespace ViewControl
{
    internal class WpfSampleStatus : System.ComponentModel.INotifyPropertyChanged
    {
        int _Id;
        string _SampleStatus;

        public WpfSampleStatus(int id, string sampleStatus)
        {
            // The id goes through its property and so raises PropertyChanged, though no handler
            // can be attached yet during construction; the status text is stored through its
            // field.
            Id = id;
            _SampleStatus = sampleStatus;
        }

        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
                OnPropertyChanged("Id");
            }
        }
        public string SampleStatus
        {
            get
            {
                return _SampleStatus;
            }
            set
            {
                _SampleStatus = value;
                OnPropertyChanged("SampleStatus");
            }
        }
        #region INotifyPropertyChanged Members

        /// <summary>
        /// Handlers are invoked only when at least one is attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
