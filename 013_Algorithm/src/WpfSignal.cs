/*
 * Serves as a checkable tree-view item that stands for one or more signals. Changing IsChecked
 * calls m_AddSignal with the item when it becomes true and m_RemoveSignal when it becomes false,
 * then raises PropertyChanged. Setting the same value again does nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Algorithm
{
    /// <summary>
    /// 用于在TreeView上显示通道支持双通
    /// </summary>
    class WpfSignal : INotifyPropertyChanged
    {
        private string _SignalName;
        private bool _IsChecked;

        public List<Signal> m_SignalList { get; set; }

        public string SignalName
        {
            get { return _SignalName; }
            set
            {
                if (_SignalName != value)
                {
                    _SignalName = value;
                    OnPropertyChanged("SignalName");
                }
            }
        }

        public string SerialNumber
        {
            get
            {
                // The serial number comes from the first signal only; a null or empty list gives
                // an empty string.
                if (m_SignalList != null && m_SignalList.Count > 0)
                {
                    return m_SignalList[0].GetSerialNumber();
                }
                else
                {
                    return "";
                }
            }
        }

        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (_IsChecked != value)
                {
                    _IsChecked = value;

                    // The callbacks run after the field is updated but before the change
                    // notification, so a callback already sees the new IsChecked value.
                    if (value)
                    {
                        if (m_AddSignal != null)
                        {
                            m_AddSignal(this);
                        }
                    }
                    else
                    {
                        if (m_RemoveSignal != null)
                        {
                            m_RemoveSignal(this);
                        }
                    }

                    OnPropertyChanged("IsChecked");
                }
            }
        }

        public Action<WpfSignal> m_AddSignal;
        public Action<WpfSignal> m_RemoveSignal;

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
