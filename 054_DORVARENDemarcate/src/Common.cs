/*
 * Wraps channels and sensors as selectable items whose selection flag raises PropertyChanged. It
 * also holds a serializable record linking a signal name and channel key to a result string, and
 * event arguments that carry a chosen DemarcateItem. The two checked-item classes share the same
 * notification pattern and differ only in their payload properties.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Forms;
using ObdeVio;

namespace DORVAREN.Demarcate
{
    internal class ChannelCheckedItem : INotifyPropertyChanged
    {
        bool m_isSelected;

        public bool IsSelect
        {
            get
            {
                return this.m_isSelected;
            }
            set
            {
                // Notification fires on every set, even when the value is unchanged, so listeners
                // may see repeated IsSelect events.
                this.m_isSelected = value;
                this.OnPropertyChanged("IsSelect");
            }
        }

        public string ChannelName { get; set; }

        public int Id { get; set; }

        public Channel.Channel_Key Channel { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a subscriber removed between the null
            // check and the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler eh = this.PropertyChanged;
            if (eh != null)
            {
                eh(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    internal class SensorCheckedItem : INotifyPropertyChanged
    {

        bool m_isSelected;

        public bool IsSelect
        {
            get
            {
                return this.m_isSelected;
            }
            set
            {
                this.m_isSelected = value;
                // As with the channel item, any assignment raises IsSelect, whether or not the
                // value changed.
                this.OnPropertyChanged("IsSelect");
            }
        }

        public string SensorName { get; set; }

        public Sensor.Model.MainSensorParam Sensor { get; set; }

        public string SensorId { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler eh = this.PropertyChanged;
            if (eh != null)
            {
                eh(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// The attribute marks all three public fields for runtime serialization.
    /// </summary>
    [Serializable]
    public class ResistanceItem
    {
        public string SignalName;
        public Channel.Channel_Key ChannelKey;
        public string Result;

    }

    public sealed class SelectedChangedDecmarcateItemChangedEventArgs : EventArgs
    {
        private DemarcateItem m_item;

        /// <summary>
        /// The item is stored as passed in, and a null argument is not rejected.
        /// </summary>
        public SelectedChangedDecmarcateItemChangedEventArgs(DemarcateItem selectedItem)
        {
            m_item = selectedItem;
        }

        public DemarcateItem SelectedItem
        {
            get { return m_item; }
        }
    }
}
