/*
 * View-model for one switch indicator: the ellipse and text brushes, the caption, an alarm flag
 * and a float value each raise PropertyChanged on every set, changed or not. The constructor
 * applies a SwitchBrush pair through Init and then writes the caption and alarm flag to their
 * fields, so those two do not notify. Index and Signal are plain properties without notification.
 */
using System.ComponentModel;
using System.Windows.Media;
using Algorithm;

namespace ViewControl
{
    internal class WpfSwitch : INotifyPropertyChanged
    {
        public int Index { get; set; }
        private Brush _EllipseBrush;
        /// <summary>
        /// 开关量椭圆的颜色
        /// </summary>
        public Brush EllipseBrush
        {
            get { return _EllipseBrush; }
            set
            {
                _EllipseBrush = value;
                OnPropertyChanged("EllipseBrush");
            }
        }

        private string _Text;
        /// <summary>
        /// 椭圆下方的文字
        /// </summary>
        public string Text
        {
            get { return _Text; }
            set
            {
                _Text = value;
                OnPropertyChanged("Text");
            }
        }

        private Brush _TextBrush;
        /// <summary>
        /// 文字的颜色
        /// </summary>
        public Brush TextBrush
        {
            get { return _TextBrush; }
            set
            {
                _TextBrush = value;
                OnPropertyChanged("TextBrush");
            }
        }
        private bool _IsAlarm;
        public bool IsAlarm
        {
            get { return _IsAlarm; }
            set
            {
                _IsAlarm = value;
                OnPropertyChanged("IsAlarm");
            }
        }

        public Signal Signal { get; set; }

        private float _value;

        /// <summary>
        /// Init runs before any handler can be attached, so its notifications reach no one at
        /// construction.
        /// </summary>
        public WpfSwitch(SwitchBrush switchBrush, string text, int index)
        {
            Init(switchBrush);
            _Text = text;
            _IsAlarm = false;
            Index = index;
        }

        public float Value
        {
            get { return _value; }
            set 
            { 
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Both overloads assign through the properties, so calling Init later on a bound switch
        /// recolours it.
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
        
        /// <summary>
        /// Being public, any caller can raise the event for any property name.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
