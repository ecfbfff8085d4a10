/*
 * Node is one item of a check-box tree, with a group id, name, type, child list and an optional
 * ChartSignal. Only IsChecked raises PropertyChanged, so after creation only changes to the check
 * state reach bound views. ChartSignal pairs a Signal with an index and compares itself to a
 * WpfSignal by the Signal each one holds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 树节点
    /// </summary>
    public class Node : INotifyPropertyChanged
    {
        #region 公共属性

        /// <summary>
        /// Backing field for IsChecked; nodes start unchecked.
        /// </summary>
        bool _isChecked = false;

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked 
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;
                // Notifying here lets a bound check box follow changes made in code; the other
                // properties are set without notification.
                OnPropertyChanged("IsChecked");
            }
        }
        /// <summary>
        /// 组号
        /// </summary>
        public int GroupId { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 节点类型
        /// </summary>
        public NodeType Type { get; set; }
        /// <summary>
        /// 子节点
        /// </summary>
        public List<Node> Nodes { get; set; }
        /// <summary>
        /// 绘图信号
        /// </summary>
        public ChartSignal ChartSignal { get; set; }
        /// <summary>
        /// 是否选择框可见
        /// </summary>
        public Visibility IsCheckboxVisible { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public Node()
        {
            // Each node starts with a visible check box and an empty, non-null child list, so
            // children can be added without a null check.
            IsCheckboxVisible = Visibility.Visible;
            Nodes = new List<Node>();
        }

        #endregion

        #region INotifyProperty
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers nothing is raised.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

    /// <summary>
    /// 绘图信号
    /// </summary>
    public class ChartSignal
    {
        /// <summary>
        /// 位置
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 信号
        /// </summary>
        public Signal Signal { get; set; }

        public ChartSignal(Signal signal, int index)
        {
            Signal = signal;
            Index = index;
        }

        /// <summary>
        /// 是否与新信号相等
        /// </summary>
        /// <param name="newSignal"></param>
        /// <returns></returns>
        public bool Equal(WpfSignal newSignal)
        {
            bool result = false;
            // Uses == on the two Signal references, so two wrappers with no signal also count as
            // equal.
            if (newSignal.Signal == Signal)
                result = true;
            return result;
        }
    }
}
