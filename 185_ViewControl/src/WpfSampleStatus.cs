/*
 * Bindable row for a WPF DataGrid that pairs a zero-based Id with a sample-status string, and
 * exposes a one-based ShowId for display. Rows can be copied with Clone and saved to or loaded
 * from XML.
 */
using System.ComponentModel;
using System.Xml;

namespace ViewControl
{
    /// <summary>
    /// WPF DataGrid显示的采样状态类
    /// </summary>
    public class WpfSampleStatus : INotifyPropertyChanged
    {
        private const string XML_Id = "Id";
        private const string XML_SampleStatus = "SampleStatus";

        private int _Id;
        private string _SampleStatus;

        public WpfSampleStatus() { }

        public WpfSampleStatus(int id, string sampleStatus)
        {
            // Id goes through its setter, which also raises ShowId's change, while the status is
            // written to the field directly.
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
                this._Id = value;
                OnPropertyChanged(XML_Id);
                // ShowId is derived from _Id, so its change is raised together with Id's.
                OnPropertyChanged("ShowId");
            }
        }

        public int ShowId
        {
            get
            {
                // Id 0 is shown as 1.
                return _Id + 1;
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
                this._SampleStatus = value;
                OnPropertyChanged(XML_SampleStatus);
            }
        }

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public WpfSampleStatus Clone()
        {
            // MemberwiseClone already copies both fields and the PropertyChanged delegate field,
            // so the copy notifies the same subscribers as the original.
            WpfSampleStatus Temp = this.MemberwiseClone() as WpfSampleStatus;
            Temp._Id = this._Id;
            Temp._SampleStatus = this._SampleStatus;
            return Temp;
        }

        public void SaveLayOut(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, XML_Id, _Id);
            ObdeVio.ExtFun.AddChild(element, XML_SampleStatus, _SampleStatus);
        }

        public void LoadLayOut(XmlNode node)
        {
            // Loads straight into the fields, so no Id, ShowId or SampleStatus change is raised.
            ObdeVio.ExtFun.GetValue(node, XML_Id, ref _Id);
            ObdeVio.ExtFun.GetValue(node, XML_SampleStatus, ref _SampleStatus);
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
