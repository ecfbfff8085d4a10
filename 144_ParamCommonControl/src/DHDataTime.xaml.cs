/*
 * Edits a DateTime through a date field plus hour, minute, second and millisecond fields, all held
 * in a DateTimeValue that is also the DataContext. Pressing Enter in a time box copies its text
 * into dtValue. Any PropertyChanged from dtValue makes dtValue_PropertyChanged rebuild a DateTime,
 * store it in CurrenValue and raise ValueChanded. Setting CurrenValue from code goes the other
 * way: it detaches the handler while it fills the fields, so nothing loops back. ThrowError and
 * ClearErrow mark or unmark the control with a red state rectangle and a tooltip.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;

namespace ParamCommonControl
{
    /// <summary>
    /// DHDataTime.xaml 的交互逻辑
    /// </summary>
    public partial class DHDataTime : UserControl
    {
        public DHDataTime()
        {
            InitializeComponent();
            // dtValue must exist before AddPropertyChangedEvent and the DataContext assignment,
            // because both use it.
            dtValue = new DateTimeValue();
            this.AddPropertyChangedEvent();
            this.AddEvent();
            DataContext = dtValue;

            // Fills the fields with the current time. The CurrenValue setter detaches the handler
            // while it writes them, so construction raises no ValueChanded.
            this.CurrenValue = System.DateTime.Now;
        }

        private void AddEvent()
        {
            this.tbHour.KeyDown += new KeyEventHandler(TimeKeyDown);
            this.tbMin.KeyDown += new KeyEventHandler(TimeKeyDown);
            this.tbSecond.KeyDown += new KeyEventHandler(TimeKeyDown);
            this.tbMsecond.KeyDown += new KeyEventHandler(TimeKeyDown);
        }

        /// <summary>
        /// Only Enter commits a box's text; other keys leave dtValue unchanged. The box is matched
        /// by reference to choose which field receives the text.
        /// </summary>
        void TimeKeyDown(object sender, KeyEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox == null)
                return;

            if (e.Key == Key.Enter)
            {
                String timeInfo = txtBox.Text;
                if (txtBox == this.tbHour)
                {
                    this.dtValue.Hour = timeInfo;
                }
                else if (txtBox == this.tbMin)
                {
                    this.dtValue.Minute = timeInfo;
                }
                else if (txtBox == this.tbSecond)
                {
                    this.dtValue.Second= timeInfo;
                }
                else if (txtBox == this.tbMsecond)
                {
                    this.dtValue.Millisecond = timeInfo;
                }
            }
        }

        private void AddPropertyChangedEvent()
        {
            if (dtValue != null)
                dtValue.PropertyChanged += new PropertyChangedEventHandler(dtValue_PropertyChanged);
        }

        private void RemovePropertyChangedEvent()
        {
            if (dtValue != null)
                dtValue.PropertyChanged -= new PropertyChangedEventHandler(dtValue_PropertyChanged);
        }

        public void ClearErrow()
        {
            this.ToolTip = null;
            this.rectState.Fill = Brushes.Transparent;
        }
        public void ThrowError(String errorInfo)
        {
            this.ToolTip = errorInfo;
            this.rectState.Fill = Brushes.Red;
        }

        void dtValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The date is written as yyyy-MM-dd and the time parts are joined by colons, so Hour
            // "9", Minute "5" and Second "7" give "<date> 9:5:7". Milliseconds are added after
            // parsing, so Millisecond "250" yields 09:05:07.250.
            String dateTime = String.Format("{0} {1}:{2}:{3}",
                dtValue.Date.ToString("yyyy-MM-dd"), dtValue.Hour, dtValue.Minute, dtValue.Second);
            // A field that is not a number or out of range, for example a Hour of "25", is ignored.
            DateTime t;
            Int32 ms;
            if (!DateTime.TryParse(dateTime, out t) || !Int32.TryParse(dtValue.Millisecond, out ms))
                return;
            t = t.AddMilliseconds(ms);
            TimeSpan spand = this.CurrenValue - t;

            // A difference of 1 ms or less counts as no change, so committing the same values
            // again raises no event.
            if (Math.Abs(spand.TotalMilliseconds) > 1)
            {
                this.CurrenValue = t;
                OnValueChanded(this, new RoutedEventArgs());
            }
        }

        public Boolean IsOnlyDate
        {
            get
            {
                return _isOnlyDate;
            }
            set 
            {
                _isOnlyDate = value;
                // Date-only mode hides the whole time panel, but the time fields keep their values
                // and are still part of the parse.
                stkpTime.Visibility = value?Visibility.Collapsed:Visibility.Visible;
            }
        }

        public DateTime CurrenValue
        {
            get
            {
                return _currenValue;
            }
            set
            {
                // The handler is detached while the five fields are written, so no single write
                // rebuilds a half-updated value. It is reattached at the end, which means setting
                // this property never raises ValueChanded.
                RemovePropertyChangedEvent();
                _currenValue = value;
                this.dtValue.Hour = _currenValue.Hour.ToString();
                this.dtValue.Minute = _currenValue.Minute.ToString();
                this.dtValue.Second = _currenValue.Second.ToString();
                this.dtValue.Millisecond = _currenValue.Millisecond.ToString();
                this.dtValue.Date = _currenValue.Date;
                AddPropertyChangedEvent();
            }
        }

        private DateTimeValue dtValue;
        private Boolean _isOnlyDate;
        private DateTime _currenValue;

        #region 实现自己的Event,使其既在内部使用也支持对外部使用

        /// <summary>
        /// Raised only when an edit made through dtValue changes the value by more than 1 ms, not
        /// when CurrenValue is set from code.
        /// </summary>
        public event RoutedEventHandler ValueChanded;
        private void OnValueChanded(object sender, RoutedEventArgs e)
        {
            if (ValueChanded != null)
            {
                ValueChanded(sender, e);
            }
        }
        #endregion
    }
}
