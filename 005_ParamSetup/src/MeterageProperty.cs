/*
 * A measurement property that a UI can bind to. It holds a type, a name, a hardware ID, a string
 * value and a list of candidate strings. Value and Values raise PropertyChanged so bound controls
 * refresh. Value only changes while IsEdit is true, and it treats a swap between null and empty as
 * no change. The three constants are the style codes that the comments on Type refer to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ParamSetup
{
    public class MeterageProperty : INotifyPropertyChanged
    {

        public const int ComboxStyle = 0;//下拉框
        public const int EidtComboxStyle = 1;//可编辑下拉框
        public const int TextBoxStyle = 2;//文本编辑框

        /// <summary>
        /// 属性类型，请按照如下值进行定义
        /// </summary>
        public Int32 Type { get; set; }

        /// <summary>
        /// 测量属性名称
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// ID,为硬件中定义的属性ID
        /// </summary>
        public Int32 ID { get; set; }

        /// <summary>
        /// This field is public, so callers can change it without going through IsEdit; it defaults
        /// to true, so a new instance accepts values.
        /// </summary>
        public bool isedit = true;
        /// <summary>
        /// 是否可编辑
        /// </summary>
        public bool IsEdit
        {
            set
            {
                isedit = value;
            }
            get
            {
                return isedit;
            }
        }

        /// <summary>
        /// 测量属性值
        /// </summary>
        private String _value;
        public String Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Each guard below returns without raising PropertyChanged. For example, a
                // read-only property keeps its old value silently.
                if (_value != value)
                {
                    // Setting "" when the current value is null (or the reverse) counts as no
                    // change, so no event fires.
                    if (string.IsNullOrEmpty(value) && string.IsNullOrEmpty(_value))
                    {
                        return;
                    }
                    if (!IsEdit)
                    {
                        return;
                    }
                    _value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        private List<String> _values;
        /// <summary>
        /// 属性Keys
        /// </summary>
        public List<String> Values
        {
            set
            {
                _values = value;
                // Values raises the event on every assignment, even when the same list instance is
                // assigned again.
                OnPropertyChanged("Values");
            }
            get
            {
                return _values;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
