/*
 * Holds a date plus hour, minute, second and millisecond as strings for binding. Each time setter
 * keeps new text only if it parses as an integer in range; otherwise it keeps the old text. In
 * both cases it raises PropertyChanged, so bound views are told to read back what was stored.
 */
using System;
using ObdeVio;
using System.Windows;
using System.ComponentModel.DataAnnotations;

namespace ParamCommonControl
{
    /// <summary>
    /// 时间参数值，主要用于离线分析，传入指定的参数值(m_Date + " " + Hour + ":" + Minute + ":" + Second + ":" + Millisecond)
    /// </summary>
    public class DateTimeValue : NotifyPropertyChanged
    {
        /// <summary>
        /// 日期，主要是年月日
        /// </summary>
        private DateTime _date;

        /// <summary>
        /// 日期，主要是年月日
        /// </summary>
        public DateTime Date
        {
            get { return _date; }
            set
            {
                // Date raises the event only on a real change, unlike the time parts, which raise
                // it for rejected input too.
                if (_date != value)
                {
                    _date = value;
                    OnPropertyChanged("Date");
                }
            }
        }
        /// <summary>
        /// 小时
        /// </summary>
        string _hour = "0";
        /// <summary>
        /// 小时
        /// </summary>
        public string Hour
        {
            get { return _hour; }
            set
            {
                // Writing the same text raises nothing, while different text raises the event even
                // when it is rejected. For example, "7" is stored, but "24", "-1", "ab" or null
                // keep the old hour.
                if (_hour != value)
                {
                    int number = 0;
                    if (int.TryParse(value, out number))
                    {
                        if (number >= 0 && number < 24)
                            _hour = value;
                    }
                    // This is raised even when the value was rejected, so a binding is told to
                    // read back the previous hour.
                    OnPropertyChanged("Hour");
                }
            }
        }

        /// <summary>
        /// 分钟 
        /// </summary>
        string _minute = "0";
        /// <summary>
        /// 分钟 
        /// </summary>
        public string Minute
        {
            get { return _minute; }
            set
            {
                if (_minute != value)
                {
                    int number = 0;
                    if (int.TryParse(value, out number))
                    {
                        // Minutes use the range 0 to 59, so "59" is kept and "60" is not.
                        if (number >= 0 && number < 60)
                            _minute = value;
                    }
                    OnPropertyChanged("Minute");
                }

            }
        }
        /// <summary>
        /// 秒
        /// </summary>
        string _second = "0";
        /// <summary>
        /// 秒
        /// </summary>
        public string Second
        {
            get { return _second; }
            set
            {
                if (_second != value)
                {
                    int number = 0;
                    if (int.TryParse(value, out number))
                    {
                        if (number >= 0 && number < 60)
                            _second = value;
                    }
                    OnPropertyChanged("Second");
                }

            }
        }
        /// <summary>
        /// 毫秒
        /// </summary>
        string _millisecond = "0";
        /// <summary>
        /// 毫秒
        /// </summary>
        public string Millisecond
        {
            get { return _millisecond; }
            set
            {
                if (_millisecond != value)
                {
                    int number = 0;
                    if (int.TryParse(value, out number))
                    {
                        // Milliseconds use the range 0 to 999, so "999" is kept and "1000" is
                        // rejected.
                        if (number >= 0 && number < 1000)
                            _millisecond = value;
                    }
                    OnPropertyChanged("Millisecond");
                }
            }
        }


    }


}
