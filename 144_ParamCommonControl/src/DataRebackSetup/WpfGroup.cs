/*
 * Read-only view model for one channel group. The constructor fixes the group index, the interface
 * and instrument type codes, and a display name built from localized text plus the group number.
 * No property has a setter, so PropertyChanged is raised only when outside code calls
 * OnPropertyChanged.
 */
using System.ComponentModel;

namespace ParamCommonControl.DataRebackSetup
{
    internal class WpfGroup : INotifyPropertyChanged
    {
        private int _GroupIndex;
        public int GroupIndex
        {
            get { return _GroupIndex; }
        }

        private string _GroupName;
        public string GroupName
        {
            get { return _GroupName; }
        }

        private int _ConfigInterfaceType;
        public int ConfigInterfaceType
        {
            get { return _ConfigInterfaceType; }
        }

        private int _ConfigInstrumentType;
        public int ConfigInstrumentType { get { return _ConfigInstrumentType; } }

        public WpfGroup(int groupIndex, int configInterfaceType,int configInstrumentType)
        {
            _GroupIndex = groupIndex;
            // The stored index is zero-based but the name is one-based: index 0 produces a name
            // ending in 1.
            _GroupName = ObdeVio.MultiLanguage.GetText(24416)+(groupIndex+1).ToString(
                ); //"通道组";
            _ConfigInterfaceType = configInterfaceType;
            _ConfigInstrumentType = configInstrumentType;
        }

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
