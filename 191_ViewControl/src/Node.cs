/*
 * Item of a checkbox tree: each node can carry a WpfParam and a list of child nodes. Only
 * IsChecked raises PropertyChanged, so bindings follow changes to the check state but not later
 * changes to the other properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace ViewControl
{
    public class Node : INotifyPropertyChanged
    {
        /// <summary>
        /// New nodes start with a visible checkbox and an empty child list, so Nodes can be read
        /// without a null check unless a caller assigns null.
        /// </summary>
        public Node()
        {
            IsCheckboxVisible = Visibility.Visible;
            Nodes = new List<Node>();
        }
        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
        public String PositionExplain
        {
            get;set;
        }
        public NodeType Type
        {
            get;
            set;
        }
        public List<Node> Nodes
        {
            get;
            set;
        }

        public WpfParam Param
        {
            get;set;
        }

        public int Index
        {
            get;
            set;
        }

        public Visibility IsCheckboxVisible 
        {
            get;set;
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event with this node as sender; with no subscribers nothing happens.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {

            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
