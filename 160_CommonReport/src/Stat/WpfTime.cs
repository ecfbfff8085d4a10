/*
 * A bindable time range with an id, a start and an end. Each setter stores the value and raises
 * PropertyChanged with the property's name so bound controls refresh. The setters only clamp
 * single values and do not keep the start before the end, so callers check IsRightTime before
 * using a range.
 */
using System.ComponentModel;

namespace CommonReport.Stat
{
    /// <summary>
    /// WPF的时间段
    /// </summary>
    class WpfTime : INotifyPropertyChanged
    {
        private int _Id;

        /// <summary>
        /// 编号
        /// </summary>
        public int Id
        {
            get { return _Id; }
            set
            {
                _Id = value;
                OnPropertyChanged("Id");
            }
        }

        private float _StartTime;

        /// <summary>
        /// 开始时间
        /// </summary>
        public float StartTime
        {
            get { return _StartTime; }
            set
            {
                // A negative start is clamped to 0.
                if (value < 0)
                {
                    value = 0;
                }
                _StartTime = value;
                OnPropertyChanged("StartTime");
            }
        }

        /// <summary>
        /// The end starts at 1 so that a new instance with the default start of 0 already passes
        /// IsRightTime.
        /// </summary>
        private float _EndTime = 1;

        /// <summary>
        /// 结束时间
        /// </summary>
        public float EndTime
        {
            get { return _EndTime; }
            set
            {
                // An end of 0 or less is replaced by the current start plus 1. For example, start
                // 5 with end -2 gives 6. This applies only at assignment, so a later start change
                // can still pass the end.
                if (value <= 0)
                {
                    value = StartTime + 1;
                }
                _EndTime = value;
                OnPropertyChanged("EndTime");
            }
        }

        /// <summary>
        /// 开始时间是否小于结束时间
        /// </summary>
        /// <returns></returns>
        public bool IsRightTime()
        {
            bool isRight = false;
            if (StartTime >= 0 && EndTime > 0 && EndTime > StartTime)
            {
                isRight = true;
            }
            return isRight;
        }

        public void OnPropertyChanged(string name)
        {
            // The null check skips raising the event when nothing is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
