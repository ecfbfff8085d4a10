/*
 * Acts as a bindable model of one audio item. DefaultName, CanEdit and IsGreen raise
 * PropertyChanged through the base class on every assignment, even when the value is unchanged.
 * AudioPath, Duration, StartTime and FileIndex are plain auto-properties that raise no
 * notification.
 */
using ObdeVio;
using Display;
using System.Windows.Controls;
using System.Windows;
using Algorithm;

namespace ViewControl
{
    class WpfAudio : ObdeVio.NotifyPropertyChanged
    {
        public WpfAudio()
        {

        }

        private string _DefaultName;
        public string DefaultName
        {
            get
            {
                return this._DefaultName;
            }
            set
            {
                // The field is stored before the notification, so listeners that read the property
                // see the new value.
                this._DefaultName = value;
                this.OnPropertyChanged("DefaultName");
            }
        }

        public string AudioPath { get; set; }
        public double Duration { get; set; }
        public double StartTime { get; set; }

        public int FileIndex { get; set; }

        private bool _CanEdit;
        public bool CanEdit
        {
            get
            {
                return this._CanEdit;
            }
            set
            {
                this._CanEdit = value;
                this.OnPropertyChanged("CanEdit");
            }
        }
        private bool _IsGreen;
        public bool IsGreen
        {
            get
            {
                return this._IsGreen;
            }
            set
            {
                this._IsGreen = value;
                this.OnPropertyChanged("IsGreen");
            }
        }
    }
}
