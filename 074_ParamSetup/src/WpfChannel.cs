/*
 * Bindable wrappers around a Signal for WPF views. WpfChannel caches the signal's name and raises
 * PropertyChanged on each property set, and WpfIO and WpfAnalog add alarm-type, limit and
 * averaging properties on top.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Algorithm;

namespace ParamSetup
{
    class WpfChannel : INotifyPropertyChanged
    {
        private Signal _SelectSignal;
        private string _SignalName;

        public Signal SelectSignal
        {
            get { return _SelectSignal; }
            set
            {
                // Replacing the signal recaches its name and notifies SignalName before
                // SelectSignal. Setting SignalName later does not rename the Signal.
                _SelectSignal = value;
                _SignalName = _SelectSignal.GetName();
                OnPropertyChanged("SignalName");
                OnPropertyChanged("SelectSignal");
            }
        }

        public string SignalName
        {
            get { return _SignalName; }
            set { _SignalName = value; OnPropertyChanged("SignalName"); }
        }
        public WpfChannel(Signal selectSignal)
        {
            this._SelectSignal = selectSignal;
            this._SignalName = selectSignal.GetName();
        }



        protected void OnPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    class WpfIO : WpfChannel
    {
        public const int SignalType = 55;
        private string _AlarmType;
        public string AlarmType
        {
            get { return _AlarmType; }
            set { _AlarmType = value; OnPropertyChanged("AlarmType"); }
        }

        public List<string> AlarmTypeList { get; set; }
        public WpfIO(Signal selectSignal)
            : base(selectSignal)
        {
            // Holds two localized strings fetched by text ID, and the alarm type starts as the
            // first one. The backing field is set directly, so construction raises no
            // notification.
            AlarmTypeList = new List<string>();
            AlarmTypeList.Add(ObdeVio.MultiLanguage.GetText(38605));  //触点
            AlarmTypeList.Add(ObdeVio.MultiLanguage.GetText(38606));  //高电平
            _AlarmType = AlarmTypeList[0];
        }
    }

    class WpfAnalog : WpfChannel
    {
        public const int SignalType = 1;
        public const int MaxCount = 100000;
        private float _DownLimit;
        private float _UpLimit;
        private int _AveCount;
        public float LowLimit
        {
            get { return _DownLimit; }
            set { _DownLimit = value; OnPropertyChanged("LowLimit"); }
        }
        public float UpLimit
        {
            get { return _UpLimit; }
            set { _UpLimit = value; OnPropertyChanged("UpLimit"); }
        }
        public int AveCount
        {
            get { return _AveCount; }
            // Values above MaxCount are dropped and the old count is kept; for example, 100001
            // leaves it unchanged. PropertyChanged fires either way, so a binding rereads the kept
            // value. Negative values are accepted.
            set
            {
                if (value <= MaxCount)
                {
                    _AveCount = value;
                }
                OnPropertyChanged("AveCount");
            }
        }
        /// <summary>
        /// The limits and AveCount start at their default of zero.
        /// </summary>
        public WpfAnalog(Signal selectSignal)
            : base(selectSignal)
        {

        }
    }
}
