/*
 * View model for one IO indicator ellipse tied to an algorithm Signal. Assigning an IOBaseSignal
 * to IOSignal subscribes to its data-changed and deleted events and copies its name, status and
 * serial number. SignalStatus writes ON or OFF back to the signal and shows or hides the ellipse,
 * while each data change turns the latest value into Data, which colours the ellipse green for 0
 * and red otherwise. UnRegisterPropertyChanged removes the two handlers from the current signal.
 */
using Algorithm;
using ObdeVio;
using System;
using System.Windows;
using System.Windows.Media;
using Channel;

namespace ParamCommonControl
{
    public class WPFIO : NotifyPropertyChanged
    {
        public void UnRegisterPropertyChanged()
        {
            if (_IOSignal != null)
            {
                _IOSignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(IOSignal_EventDataChanged);
                _IOSignal.EventDelSignal -= new EventHandler<SignalEventArgs>(_IOSignal_EventDelSignal);
            }
        }
        #region Property
        Algorithm.Signal _IOSignal;
        public Algorithm.Signal IOSignal
        {
            get { return _IOSignal; }
            set 
            {
                // The field is set before SignalStatus is assigned below, since that setter calls
                // SetSignalStatus through IOSignal; the signal's own status is written back to it.
                _IOSignal = value;
                if (_IOSignal != null && _IOSignal is IOBaseSignal)
                {
                    this._IOSignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(IOSignal_EventDataChanged);
                    this._IOSignal.EventDelSignal += new EventHandler<SignalEventArgs>(_IOSignal_EventDelSignal);
                    IOBaseSignal item = _IOSignal as IOBaseSignal;
                    SignalName = item.GetName();
                    SignalStatus = item.IsSignalStatusON();
                    SignalSerialNum = item.GetSerialNumber();
                }
            }
        }
        public HardChannel HardChannel { get; set; }
        public string SignalName { get; set; }
        public string SignalSerialNum { get; set; }
        public int SignalIndex { get; set; }
        bool _SignalStatus;

        public bool SignalStatus
        {
            get { return _SignalStatus; }
            set 
            {
               
                _SignalStatus = value;
                if (_SignalStatus)
                {
                    // IOSignal must be non-null here; the setter always pushes the value to the
                    // signal, even if it is unchanged.
                    IOSignal.SetSignalStatus((Byte)EAnalysisItem.ON);
                    EllipseVisible = Visibility.Visible;
                }
                else
                {
                    IOSignal.SetSignalStatus((Byte)EAnalysisItem.OFF);
                    EllipseVisible = Visibility.Collapsed;
                }
            }
        }
        private int _DisplaySignalIndex = 1;
        public int DisplaySignalIndex
        {
            get { return _DisplaySignalIndex; }
            set
            {
                _DisplaySignalIndex = value;
                OnPropertyChanged("DisplaySignalIndex");
            }
        }
        Visibility _EllipseVisible;
        public Visibility EllipseVisible
        {
            get { return _EllipseVisible; }
            set
            {
                _EllipseVisible = value;
                OnPropertyChanged("EllipseVisible");
            }
        }
        /// <summary>
        /// A deleted signal hides the indicator but leaves the event subscriptions in place.
        /// </summary>
        void _IOSignal_EventDelSignal(object sender, SignalEventArgs e)
        {
            EllipseVisible = Visibility.Collapsed;
        }
        SolidColorBrush greenBrush = new SolidColorBrush(Colors.Green);
        SolidColorBrush redBrush = new SolidColorBrush(Colors.Red);
        /// <summary>
        /// The colour starts green, the same as for a value of 0, until the first data change.
        /// </summary>
        SolidColorBrush _EllipseColor = new SolidColorBrush(Colors.Green);
        public SolidColorBrush EllipseColor
        {
            get { return _EllipseColor; }
            set 
            {
                _EllipseColor = value;
                OnPropertyChanged("EllipseColor");
            }
        }
        void IOSignal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            if (e.datachangesignal == null)
                return;
            Signal signal = e.datachangesignal;
            float data = 0;
            // Statistic signals give their last statistic value; other signals are read from the
            // serial buffer only when its end position is above 0, and datax[0] is used when the
            // read returns a positive count, otherwise data stays 0.
            if (signal.IsStatSerial())
            {
                data = signal.GetLastStatBufferValue();
            }
            else
            {
                long Len = signal.GetSerialBufferEndPos();
                if (Len > 0)
                {
                    float[] datax = null;
                    float[] datay = null;
                    int startPos = 0;
                    long count = signal.ReadSerialDataFromBuffer(startPos, Len - 1, 1, ref datax, ref datay, false);
                    if (count > 0)
                        data = datax[0];
                }
            }

            // The cast truncates toward zero, so 0.6 becomes 0 and gives green, while 1.0 becomes
            // 1 and gives red.
            Data = (byte)data;
        }
        private byte _Data;
        public byte Data
        {
            get { return _Data; }
            set 
            {
                _Data = value;
                // Only exactly 0 counts as off; any nonzero byte shows red.
                if (_Data == 0)
                {
                    EllipseColor = greenBrush;
                }
                else {
                    EllipseColor = redBrush;
                }
                OnPropertyChanged("Data");
            }
        }
        #endregion
    }
}
