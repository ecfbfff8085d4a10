/*
 * Bindable row holding an integer id and a sample-status string; each property setter stores the
 * value and raises PropertyChanged with the property's name.
 */
using System.ComponentModel;

namespace ViewControl
{
    class WpfSampleStatus : INotifyPropertyChanged
    {
        private int _Id;
        private string _SampleStatus;

        public WpfSampleStatus(int id, string sampleStatus)
        {
            this.Id = id;
            // The status goes straight to the field, so construction raises no SampleStatus
            // notification; Id goes through its setter.
            this._SampleStatus = sampleStatus;
        }

        public int Id
        {
            get { return _Id; }
            set
            {
                this._Id = value;
                this.OnPropertyChanged("Id");
            }
        }
        public string SampleStatus
        {
            get { return _SampleStatus; }
            set
            {
                this._SampleStatus = value;
                this.OnPropertyChanged("SampleStatus");
            }
        }

        #region INotifyPropertyChanged 成员

        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing is raised.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
