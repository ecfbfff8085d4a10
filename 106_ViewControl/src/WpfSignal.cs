/*
 * Wraps an Algorithm.Signal for WPF binding. The constructor copies the signal's name and the
 * value of GetMacChnID and creates an OnlineDealData for the signal. SignalName and ChnId notify
 * only when the value changes. SignalData and ZeroData notify on every assignment, so a repeated
 * equal reading still refreshes bindings.
 */
using Algorithm;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ViewControl
{
    public class WpfSignal : INotifyPropertyChanged
    {
        /// <summary>
        /// Public so that callers such as CollectionView can hand the raw signal to the preview.
        /// </summary>
        public Signal m_Signal;

        public event PropertyChangedEventHandler PropertyChanged;


        private int chnId;
        private string _SignalName;
        private float _SignalData;
        private float _ZeroData;
        private Views.DealData m_DealData;

        public string SignalName
        {
            get
            {
                return _SignalName;
            }

            set
            {
                if (_SignalName != value)
                {
                    _SignalName = value;
                    OnPropertyChanged("SignalName");
                }
            }
        }
        /// <summary>
        /// ChnId。
        /// </summary>
        public int ChnId
        {
            get { return chnId; }
            set
            {
                if (chnId != value)
                {
                    chnId = value;
                    OnPropertyChanged("DataIndex");
                }
            }
        }
        /// <summary>
        /// Signal采集到的值。
        /// </summary>
        public float SignalData
        {
            get
            {
                return _SignalData;
            }

            set
            {

                _SignalData = value;
                OnPropertyChanged("SignalData");

            }
        }
        /// <summary>
        /// Signal零采到的值。
        /// </summary>
        public float ZeroData
        {
            get
            {
                return _ZeroData;
            }

            set
            {

                _ZeroData = value;
                OnPropertyChanged("ZeroData");

            }
        }

        public WpfSignal(Signal signal)
        {
            m_Signal = signal;
            // No handler can be attached yet, so these assignments raise nothing.
            SignalName = signal.GetName();
            ChnId = signal.GetMacChnID();
            // Created once per wrapper; GetDealData returns this same instance every time.
            m_DealData = new Views.OnlineDealData(signal);
        }
        public  Views.DealData GetDealData()
        {
            return m_DealData;
        }

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
