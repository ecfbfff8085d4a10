/*
 * A checkable wrapper around one input signal that reports each real change of its checked state
 * to a callback, which SPGroupEdit uses to add or remove algorithms.
 */
using System;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 可勾选的输入信号项
    /// </summary>
    public class SignalItem : NotifyPropertyChanged
    {
        private bool isChecked;

        /// <summary>
        /// 勾选状态改变时通知
        /// </summary>
        public System.Action<Signal, bool> StatusChanged;

        public SignalItem(Signal item)
        {
            Item = item;
        }

        public bool IsChecked
        {
            get
            {
                return isChecked;
            }

            set
            {
                if (value != isChecked)
                {
                    isChecked = value;
                    OnPropertyChanged("IsChecked");

                    // The callback runs after the property notification and only on an actual
                    // change, so setting the same value twice creates or deletes nothing.
                    if (null != StatusChanged)
                    {
                        StatusChanged(Item, isChecked);
                    }
                }
            }
        }

        public Signal Item
        {
            get;
            set;
        }

        /// <summary>
        /// 显示的信号名称
        /// </summary>
        public string Text
        {
            get
            {
                if (null != Item)
                {
                    return Item.GetName();
                }

                return null;
            }
        }
    }
}
