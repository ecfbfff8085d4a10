/*
 * Row model for one RS422 signal in the view's grid. Besides the displayed fields, it keeps the
 * hardware controller, the owning HardChannel and the underlying SignalBaseParam, so the view can
 * copy an edit into the parameter and resend the channel. Name, Unit, SignalStatus and
 * SignalDetail raise PropertyChanged only when the new value differs, so assigning the same value
 * causes no refresh.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Common;
using Channel;

namespace ParamSetup
{
    public class WPFRS422Param : INotifyPropertyChanged
    {
        /// <summary>
        /// This refers to the parameter object inside the channel's RS422Param, so the view's
        /// handlers write edits into it directly.
        /// </summary>
        public SignalBaseParam m_RS422BaseParam;
        public IHardWareCtrl m_HardWareUser { get; set; }
        public HardChannel m_HardChannel { get; set; }
        public string ID { get; set; }
        /// <summary>
        /// These are the unit choices for the row's unit combo box, filled from
        /// IniCfgQuery.m_lstUnit when the row is created.
        /// </summary>
        public List<string> m_lstUnit { get; set; }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        public string Unit
        {
            get { return _Unit; }
            set
            {
                if (_Unit != value)
                {
                    _Unit = value;
                    OnPropertyChanged("Unit");
                }
            }
        }
        private string _Unit;

        public int SignalStatus
        {
            get { return _signalStatus; }
            set
            {
                if (_signalStatus != value)
                {
                    _signalStatus = value;
                    OnPropertyChanged("SignalStatus");
                }
            }
        }
        private int _signalStatus;

        public string SignalDetail
        {
            get { return _signalDetail; }
            set
            {
                if (_signalDetail != value)
                {
                    _signalDetail = value;
                    OnPropertyChanged("SignalDetail");
                }
            }
        }
        private string _signalDetail;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// A handler is invoked only when one is attached, so changing a property before the grid
        /// subscribes does nothing.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
