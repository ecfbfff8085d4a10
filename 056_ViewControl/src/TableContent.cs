/*
 * Row model for a data-bound table, where each value is a string except the integer Index. Every
 * setter stores its value first and then calls OnPropertyChanged with the property's own name, so
 * a bound view refreshes just that cell. The event fires on every assignment, even when the new
 * value equals the old one.
 */
using System;
using System.ComponentModel;

namespace ViewControl
{
    public class TableContent : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields. Writing these directly skips the change notification, so assign through
        /// the properties to keep bound views current.
        /// </summary>
        private string m_strChannelName;
        private int m_nIndex;
        private string m_strTotalValue;
        private string m_strVirValue;
        private string m_strPspValue;
        private string m_strMaxValue;
        private string m_strMinValue;
        private string m_strPeakValue;
        private string m_strPeakValue1;
        private string m_strPeakValue2;
        private string m_strPeakValue3;
        private string m_strPeakValue4;
        private string m_strPeakValue5;

        public string ChannelName
        {
            get
            {
                return m_strChannelName;
            }
            set
            {
                m_strChannelName = value;
                // The name passed here must match the property name exactly. With a typo,
                // listeners watching ChannelName would never hear about the change.
                OnPropertyChanged("ChannelName");
            }
        }
        /// <summary>
        /// Index stores any int it is given, with no range check, and notifies the same way as the
        /// string values.
        /// </summary>
        public int Index
        {
            get
            {
                return m_nIndex;
            }
            set
            {
                m_nIndex = value;
                OnPropertyChanged("Index");
            }
        }

        public string TotalValue
        {
            get
            {
                return m_strTotalValue;
            }
            set
            {
                // Values are stored as given and are never parsed or validated, so null or empty
                // strings pass straight through to the view.
                m_strTotalValue = value;
                OnPropertyChanged("TotalValue");
            }
        }

        public string VirValue
        {
            get
            {
                return m_strVirValue;
            }
            set
            {
                m_strVirValue = value;
                OnPropertyChanged("VirValue");
            }
        }

        public string PspValue
        {
            get
            {
                return m_strPspValue;
            }
            set
            {
                m_strPspValue = value;
                OnPropertyChanged("PspValue");
            }
        }

        public string MaxValue
        {
            get
            {
                return m_strMaxValue;
            }
            set
            {
                m_strMaxValue = value;
                OnPropertyChanged("MaxValue");
            }
        }

        public string MinValue
        {
            get
            {
                return m_strMinValue;
            }
            set
            {
                m_strMinValue = value;
                OnPropertyChanged("MinValue");
            }
        }

        /// <summary>
        /// PeakValue and PeakValue1 through PeakValue5 each have their own field. Setting one never
        /// touches the others.
        /// </summary>
        public string PeakValue
        {
            get
            {
                return m_strPeakValue;
            }
            set
            {
                m_strPeakValue = value;
                OnPropertyChanged("PeakValue");
            }
        }

        public string PeakValue1
        {
            get
            {
                return m_strPeakValue1;
            }
            set
            {
                m_strPeakValue1 = value;
                OnPropertyChanged("PeakValue1");
            }
        }

        public string PeakValue2
        {
            get
            {
                return m_strPeakValue2;
            }
            set
            {
                m_strPeakValue2 = value;
                OnPropertyChanged("PeakValue2");
            }
        }

        public string PeakValue3
        {
            get
            {
                return m_strPeakValue3;
            }
            set
            {
                m_strPeakValue3 = value;
                OnPropertyChanged("PeakValue3");
            }
        }

        public string PeakValue4
        {
            get
            {
                return m_strPeakValue4;
            }
            set
            {
                m_strPeakValue4 = value;
                OnPropertyChanged("PeakValue4");
            }
        }

        public string PeakValue5
        {
            get
            {
                return m_strPeakValue5;
            }
            set
            {
                m_strPeakValue5 = value;
                OnPropertyChanged("PeakValue5");
            }
        }
        
        /// <summary>
        /// Raised only after the field is updated, so a handler that reads the property back sees
        /// the new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public, so other code can raise a notification for any name, including one that matches
        /// no property here.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, and invoking it would throw
            // NullReferenceException. The check makes the call do nothing instead.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
