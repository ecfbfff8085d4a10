/*
 * Wraps one Signal as a bindable row inside a GroupMessage, copying edits to colour, name and save
 * state onto that Signal and raising PropertyChanged so views refresh. The IsSave setter does the
 * most work. It can push a change out to every row in the group and tells the Signal about the new
 * save state. When the group's m_Flag is set, it also tells the group's Group. Once all rows
 * agree, it lifts the value to the group's own SignalMessage. Until GroupMessage and Signal are
 * assigned, the setters only store the value and notify.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Algorithm;
using System.Xml.Serialization;
namespace Algorithm
{
    public class SignalMessage : INotifyPropertyChanged
    {        public SignalMessage Signals
        {
            // Returns the row itself, so a lookup through Signals lands on this same object.
            get { return this; }
        }        private List<String> list = new List<String>(); 
        private GroupMessage _groupMessage = null;

        public GroupMessage GroupMessage
        {
            get { return _groupMessage; }
            set { _groupMessage = value; }
        }
        private Signal _signal;

        public Signal Signal
        {
            get { return _signal; }
            set { _signal = value; }
        }
        // the same group and signal under the names the math view (AnalysisMath) uses
        public GroupMessage ParentGroupMsg
        {
            get { return _groupMessage; }
            set { _groupMessage = value; }
        }
        public Signal DesSignal
        {
            get { return _signal; }
            set { _signal = value; }
        }
        // the row's position in its group and the brush of the signal's wave colour
        public int Signal_Top { get; set; }
        public System.Windows.Media.Brush SelectColor { get; set; }
        private Int32 _id;
        public Int32 ID
        {
            get { return _id; }
            set { _id = value; }
        }
        private bool _isValid;
        public bool IsValid
        {
            get { return _isValid; }
            set { _isValid = value; OnPropertyChanged("IsValid"); }
        }
        private bool _isSave;
        public bool IsSave
        {
            get { return _isSave; }
            set 
            {
                // Returning on an unchanged value is what ends the cascade: rows set by the loop
                // below, or by a sibling, re-enter this setter, and those already holding the
                // value stop here instead of recursing further.
                if (_isSave == value)
                    return;
                _isSave = value;
                // The row with ID 1 acts as the group's lead row: setting it pushes the same value
                // onto every row in GroupMessage.Signals, e.g. ticking row 1 in a group of rows 1,
                // 2, 3 ticks rows 2 and 3 as well.
                if (this.ID == 1 && this.GroupMessage != null && this.GroupMessage.Signals != null)
                {
                    for (int i = 0; i < this.GroupMessage.Signals.Count; i++)
                        this.GroupMessage.Signals[i].IsSave = _isSave;
                }
                if (this.Signal != null)
                {
                    this.Signal.SetStoreData(_isSave);
                    // The shared list is cleared and refilled so it carries just this signal's
                    // serial number to ChangeSaveFileStatus; the group is told only when m_Flag is
                    // true.
                    list.Clear();
                    list.Add(this.Signal.GetSerialNumber());
                    if (this.GroupMessage != null && this.GroupMessage.Group != null && this.GroupMessage.m_Flag)
                        this.GroupMessage.Group.ChangeSaveFileStatus(list, _isSave);
                }
                if (this.GroupMessage != null && this.GroupMessage.Signals != null)
                {
                    // If every row in the group now holds the new value, the group's own
                    // SignalMessage takes it as well; a single differing row leaves it unchanged.
                    // In the rows 1, 2, 3 example all end true, so the group row becomes true.
                    bool isTrue = true;
                    foreach (SignalMessage message in this.GroupMessage.Signals)
                    {
                        if (message.IsSave != value)
                        {
                            isTrue = false;
                            break;
                        }
                    }
                    if (isTrue && this.GroupMessage.SignalMessage != null)
                    {
                        this.GroupMessage.SignalMessage.IsSave = value;
                    }
                }
                OnPropertyChanged("IsSave"); 
            }
        }
        private System.Windows.Media.Color _color;
        public System.Windows.Media.Color Color
        {
            get { return _color; }
            set
            {
                // The colour is forwarded to the Signal and announced only on a real change, so
                // assigning the same value again does nothing.
                if (_color != value)
                {
                    _color = value;
                    if (this.Signal != null)
                        this.Signal.ChangeColor(value);
                    OnPropertyChanged("Color"); 
                }
            }
        }
        private String _signalName;
        public String SignalName
        {
            get { return _signalName; }
            set
            {
                // Same rule as Color: the name reaches the Signal and listeners only when it
                // differs from the stored one.
                if (_signalName != value)
                {
                    _signalName = value;
                    if (this.Signal != null)
                        this.Signal.ChangeSignalName(value);
                    OnPropertyChanged("SignalName");
                }
            }
        }
        private double _maxRand;

        public double MaxRand
        {
            get { return _maxRand; }
            // MaxRand, MinRand and Measure notify on every set, even when the value is unchanged.
            set { _maxRand = value; OnPropertyChanged("MaxRand"); }
        }
        private double _minRand;

        public double MinRand
        {
            get { return _minRand; }
            set { _minRand = value; OnPropertyChanged("MinRand"); }
        }
        private String _measure;

        public String Measure
        {
            get { return _measure; }
            set { _measure = value; OnPropertyChanged("Measure"); }
        }
        private String _mathType;

        public String MathType
        {
            get { return _mathType; }
            // MathType and Setup raise no PropertyChanged, so a bound view will not see later
            // changes to them.
            set { _mathType = value; }
        }
        private String _setup;

        public String Setup
        {
            get { return _setup; }
            set { _setup = value; }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            // With no subscribers the handler is null and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
