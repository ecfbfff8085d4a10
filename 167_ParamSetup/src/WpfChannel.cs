#region using
using Algorithm;
using Common;
using ObdeVio;
using System.ComponentModel;
using System.Windows.Controls;
using System.Collections.Generic;
#endregion

namespace ParamSetup
{
    /// <summary>
    /// 作为Datagrid的ItemSource对象,分别有IO，通道字段
    /// </summary>
    class WpfChannel : INotifyPropertyChanged 
    {
        /// <summary>
        /// Setting this also refreshes SignalName, so a null value throws.
        /// </summary>
        private Signal _SelectSignal;
        public Signal SelectSignal
        {
            get
            {
                return _SelectSignal;
            }
            set
            {
                _SelectSignal = value;
                _SignalName = _SelectSignal.GetName();
                OnPropertyChanged("SignalName");
                OnPropertyChanged("SelectSignal");
            }
        }

        private string _SignalName;
        public string SignalName
        {
            get
            {
                return _SignalName;
            }
            set
            {
                _SignalName = value;
                OnPropertyChanged("SignalName");
            }
        }

        /// <summary>
        /// selectSignal must not be null, since its name is read here.
        /// </summary>
        public WpfChannel(Signal selectSignal)
        {
            _SelectSignal = selectSignal;
            _SignalName = selectSignal.GetName();

        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }

    class WpfIO : WpfChannel 
    {
        public const int SignalType = SIGNAL_TYPE.SIGNAL_BINARY;

        private string _AlarmType;
        public string AlarmType
        {
            get
            {
                return _AlarmType;
            }
            set
            {
                _AlarmType = value;
                OnPropertyChanged("AlarmType");
            }
        }
        public List<string> AlarmTypeList
        {
            get;
            set;
        }
        public WpfIO(Signal selectSignal)
            : base(selectSignal)
        {
            AlarmTypeList = new List<string>();
            AlarmTypeList.Add(MultiLanguage.GetText(38605));// LowValue
            AlarmTypeList.Add(MultiLanguage.GetText(38606));// HighValue
            // New IO rows default to the first alarm type.
            _AlarmType = AlarmTypeList[0];
        }
    }
    class WpfAnalog : WpfChannel 
    {
        public float LowLimit
        {
            get { return _DownLimit; }
            set
            {
                _DownLimit = value;
                OnPropertyChanged("LowLimit");
            }
        }

        public float UpLimit
        {
            get { return _UpLimit; }
            set
            {
                _UpLimit = value;
                OnPropertyChanged("UpLimit");
            }
        }
        public int AveCount
        {
            get { return _AveCount; }
            set
            {
                // Values above MaxCount are ignored, but the change event is still raised so the
                // cell shows the kept value again.
                if (value <= MaxCount)
                {
                    _AveCount = value;
                }

                OnPropertyChanged("AveCount");
            }
        }
        public const int SignalType = SIGNAL_TYPE.SIGNAL_ANALOG;
        public const int MaxCount = 100000;

        private float _DownLimit;
        private float _UpLimit;
        private int _AveCount;
        public WpfAnalog(Signal selectSignal)
            : base(selectSignal)
        {

        }
    }

}
