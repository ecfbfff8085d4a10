/*
 * Wraps a Signal with a display name and a checked flag for binding, and turns changes of the flag
 * into calls to two callbacks. Turning IsChecked on passes this wrapper to AddSignal, and turning
 * it off passes it to RemoveSignal. SignalName raises PropertyChanged only when the name actually
 * changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Algorithm
{
    internal class WpfSignal : INotifyPropertyChanged
    {
        /// <summary>
        /// Either callback may stay null, and the IsChecked setter then skips it.
        /// </summary>
        public Action<WpfSignal> AddSignal, RemoveSignal;

      

        private string _SignalName;
        private bool _IsChecked;


        public event PropertyChangedEventHandler PropertyChanged;

        public Signal Signal { get; set; }

        public string SignalName
        {
            get { return _SignalName; }
            set
            {
                // Two nulls count as equal, so reassigning the same name raises no event.
                if (EqualityComparer<string>.Default.Equals(_SignalName, value))
                {
                    return;
                }
                _SignalName = value;

                OnPropertyChanged("SignalName");
            }
        }

        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                // Without this guard, setting true twice would call AddSignal twice for the same
                // wrapper.
                if (_IsChecked == value)
                {
                    return;
                }
                _IsChecked = value;

                if (value == true)
                {
                    if (AddSignal == null)
                    {
                    }
                    else
                    {
                        AddSignal(this);
                    }
                }
                else
                {
                    if (RemoveSignal == null)
                    {
                    }
                    else
                    {
                        RemoveSignal(this);
                    }
                }
            }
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
