/*
 * Bindable row for a WPF DataGrid that describes one MTS signal: its id, name, unit and a check
 * flag. Each setter raises PropertyChanged with the same string that SaveLayOut and LoadLayOut use
 * as the XML child name, so one constant serves both binding and the saved layout.
 */
using System.ComponentModel;
using System.Xml;

namespace ViewControl
{
    /// <summary>
    /// WPF DataGrid控件显示MTS采编数据的类
    /// </summary>
    public class WpfMTSStatus : INotifyPropertyChanged
    {
        /// <summary>
        /// Each value matches its property's name, which change notification relies on, and is also
        /// the XML child name; changing one alters both the raised name and the saved layout
        /// format.
        /// </summary>
        private const string XML_SIGID = "SIGID";
        private const string XML_Name = "Name";
        private const string XML_Unit = "Unit";
        private const string XML_IsChecked = "IsChecked";

        private string _SIGID;
        private string _Name;
        private string _Unit;
        private bool _IsChecked;

        public WpfMTSStatus() { }

        /// <summary>
        /// Writes the backing fields directly, so no change events are raised, and the row starts
        /// unchecked.
        /// </summary>
        public WpfMTSStatus(string id, string name, string unit)
        {
            this._SIGID = id;
            this._Name = name;
            this._Unit = unit;
            this._IsChecked = false;
        }

        public string SIGID
        {
            get
            {
                return _SIGID;
            }
            set
            {
                this._SIGID = value;
                OnPropertyChanged(XML_SIGID);
            }
        }

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
                OnPropertyChanged(XML_Name);
            }
        }

        public string Unit
        {
            get
            {
                return _Unit;
            }
            set
            {
                this._Unit = value;
                OnPropertyChanged(XML_Unit);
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
                this._IsChecked = value;
                OnPropertyChanged(XML_IsChecked);
            }
        }

        /// <summary>
        /// Writes the four values as child elements of element, in a fixed order.
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, XML_SIGID, SIGID);
            ObdeVio.ExtFun.AddChild(element, XML_Name, Name);
            ObdeVio.ExtFun.AddChild(element, XML_Unit, Unit);
            ObdeVio.ExtFun.AddChild(element, XML_IsChecked, IsChecked);
        }

        /// <summary>
        /// Reads into the backing fields by ref, skipping the setters, so loading raises no
        /// PropertyChanged.
        /// </summary>
        public void LoadLayOut(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_SIGID, ref _SIGID);
            ObdeVio.ExtFun.GetValue(node, XML_Name, ref _Name);
            ObdeVio.ExtFun.GetValue(node, XML_Unit, ref _Unit);
            ObdeVio.ExtFun.GetValue(node, XML_IsChecked, ref _IsChecked);
        }

        /// <summary>
        /// Called by each setter with the name of the property that changed.
        /// </summary>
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
