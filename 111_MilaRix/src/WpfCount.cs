/*
 * Holds one counter for a WPF view: a type and name fixed at construction and a Count that
 * notifies bindings when set. Each Count change goes through OnPropertyChanged to the handlers in
 * p, which the PropertyChanged accessors update without locks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;

namespace MilaRix
{
    class WpfCount : INotifyPropertyChanged
    {
        private CountType _CountType;
        public CountType CountType
        {
            get
            {
                return _CountType;
            }
        }

        private string _Name;
        public string Name
        {
            get
            {
                return _Name;
            }
        }

        private int _Count;
        public int Count
        {
            // Raises the Count change on every assignment, even when the new value equals the old
            // one.
            set
            {
                _Count = value;
                OnPropertyChanged("Count");
            }
            get
            {
                return _Count;
            }
        }

        public WpfCount(CountType countType, string name)
        {
            this._CountType = countType;
            this._Name = name;
        }

        /// <summary>
        /// Backing delegate for PropertyChanged; it is null while no handler is attached, and then
        /// nothing is raised.
        /// </summary>
        PropertyChangedEventHandler p;
        public void OnPropertyChanged(string propertyName)
        {
            if (p != null)
            {
                p(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler current = p;
                PropertyChangedEventHandler original;
                // Swaps in the combined delegate only if p still equals the snapshot; if another
                // thread changed p meanwhile, CompareExchange returns the newer delegate and the
                // loop retries with it.
                do
                {
                    original = current;
                    PropertyChangedEventHandler newEvent = (PropertyChangedEventHandler)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref p, newEvent, original);
                } while (current != original);
            }
            remove
            {
                PropertyChangedEventHandler current = p;
                PropertyChangedEventHandler original;
                do
                {
                    original = current;
                    // Removing the last handler yields null; removing one not attached leaves the
                    // list unchanged.
                    PropertyChangedEventHandler newEvent = (PropertyChangedEventHandler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref p, newEvent, original);
                } while (current != original);
            }
        }
    }
}
