/*
 * A bindable view model for one switch indicator: it holds the ellipse and text brushes, a label,
 * an alarm flag, a float value, an index and a Signal. Setting the brushes, Text, IsAlarm or Value
 * raises PropertyChanged under that property's name. Index and Signal are plain properties that
 * raise no notification.
 */
using System;
using Algorithm;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
namespace ViewControl
{
    /// <summary>
    /// Groups the two brushes so that a switch can be restyled with a single Init call.
    /// </summary>
    internal class SwitchBrush
    {
        public Brush EllipseBrush { get; set; }
        public Brush TextBrush { get; set; }
    }

    internal class WpfSwitch : INotifyPropertyChanged
    {
        private Brush _EllipseBrush;
        private string _Text;
        private Brush _TextBrush;
        private bool _IsAlarm;
        private float _value = 0;
        public WpfSwitch(SwitchBrush switchBrush, string text, int index)
        {
            // Init goes through the property setters, which raise notifications. Text and IsAlarm
            // are set on their fields directly, with no notification.
            Init(switchBrush);
            _Text = text;
            _IsAlarm = false;
            Index = index;
        }

        public int Index
        {
            get;
            set;
        }

        /// <summary>
        /// A null switchBrush throws NullReferenceException when its brushes are read.
        /// </summary>
        public void Init(SwitchBrush switchBrush)
        {
            Init(switchBrush.EllipseBrush, switchBrush.TextBrush);
        }

        public void Init(Brush ellipseBrush, Brush textBrush)
        {
            EllipseBrush = ellipseBrush;
            TextBrush = textBrush;
        }

        public Brush EllipseBrush
        {
            get
            {
                return _EllipseBrush;
            }
            set
            {
                _EllipseBrush = value;
                OnPropertyChanged("EllipseBrush");
            }
        }

        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                _Text = value;
                OnPropertyChanged("Text");
            }
        }

        public Brush TextBrush
        {
            get
            {
                return _TextBrush;
            }
            set
            {
                _TextBrush = value;
                OnPropertyChanged("TextBrush");
            }
        }

        public bool IsAlarm
        {
            get
            {
                return _IsAlarm;
            }
            set
            {
                _IsAlarm = value;
                OnPropertyChanged("IsAlarm");
            }
        }

        public Signal Signal
        {
            get;
            set;
        }

        public float Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        #region 实现Notifychanged接口,判断属性是否更改
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The names passed here must match the property names exactly, or bound views will not
        /// refresh.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
