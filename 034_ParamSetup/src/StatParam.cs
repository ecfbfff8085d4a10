/*
 * Provides bindable check lists: each name passed in becomes an unchecked CheckItem in an
 * observable collection that a list view can show as checkboxes. StatParam also carries a shaft
 * type and the text shown for it, and only the text raises change notification. CheckItem raises
 * PropertyChanged on every set, even when the value is unchanged.
 */
using System.Collections.Generic;
using Channel;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace ParamSetup
{
    public class StatParam : INotifyPropertyChanged
    {
        public ObservableCollection<CheckItem> CheckItems { get; set; }

        /// <summary>
        /// Items keep the order of lst, and duplicate names become separate items. An empty list
        /// gives an empty collection.
        /// </summary>
        public StatParam(List<string> lst)
        {
            // ObservableCollection lets a bound view see items that are added or removed later,
            // not only property changes on each item.
            CheckItems = new ObservableCollection<CheckItem>();
            foreach (string str in lst)
            {
                CheckItem proparam = new CheckItem();
                proparam.ParamName = str;
                proparam.IsChecked = false;
                CheckItems.Add(proparam);
            }
        }

        /// <summary>
        /// Public field without notification, so bindings never see a change to it.
        /// </summary>
        public SHAFT_TYPE ShaftType;
        string _TxShaftType;
        public string TxShaftType
        {
            get
            {
                return _TxShaftType;
            }
            set
            {
                // Raises the event only when the text actually changes.
                if (_TxShaftType != value)
                {
                    _TxShaftType = value;
                    OnPropertyChanged("TxShaftType");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }


    public class CheckItem : INotifyPropertyChanged
    {
        bool _IsChecked;

        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                // Raises the event with no equality test, so setting the same value still
                // refreshes bindings.
                _IsChecked = value;

                OnPropertyChanged("IsChecked");
            }
        }

        string _ParamName;

        public string ParamName
        {
            get { return _ParamName; }
            set
            {
                _ParamName = value;

                OnPropertyChanged("ParamName");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
