/*
 * Tree node for a checkbox view of signals that notifies bindings when its checked state changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Algorithm
{
    public class Node : INotifyPropertyChanged
    {
        public Node()
        {
            IsCheckboxVisible = Visibility.Visible;
            Nodes = new List<Node>();
        }
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged;
        /// the other properties raise no notification.
        /// </summary>
        public bool IsChecked { get { return _isChecked; } set { _isChecked = value; OnPropertyChanged("IsChecked"); } }
        public string SignalName { get; set; }
        public NodeType Type { get; set; }
        public Node ParentNode { get; set; }
        public List<Node> Nodes { get; set; }
        public Signal Signal { set; get; }
        public int Index { get; set; }
        public int GroupChannelID { set; get; } //分组通道ID
        public Visibility IsCheckboxVisible { get; set; }
        private bool _isChecked;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is copied to a local so a concurrent unsubscribe cannot null it between the
        /// check and the call.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        { PropertyChangedEventHandler temp = PropertyChanged; if (temp != null) { temp(this, new PropertyChangedEventArgs(propertyName)); } }
    }
}
