/*
 * Holds one node of the three-level signal tree (algorithm type, machine, signal) for WPF data
 * binding. Name, IsCheck and IsExpand raise PropertyChanged through OnPropertyChanged. Icon is
 * computed from the node type and the check state, so a change to IsCheck also announces Icon.
 * Children live in Items, and each child points back through m_Parent, which IsLastChild uses to
 * find the node's position among its siblings.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace MilaRix
{
    public class SignalTreeItemData : INotifyPropertyChanged
    {
        public ObservableCollection<SignalTreeItemData> Items { get; set; }
        public SignalTreeItemData()
        {
            this.Items = new ObservableCollection<SignalTreeItemData>();
            // Starts as Non, for which Icon returns an empty string until a caller sets the real
            // type.
            this.signalTreeItemType = SignalTreeItemType.Non;
        }

        string _Name;
        const string AlgImg = "Alg.png";
        const string channelImg = "channel.png";
        const string UnCheckSignalImg = "treeUncheck.png";
        const string CheckSignalImg = "treeCheck.png";

        /// <summary>
        /// Prefix joined to each image file name below to form the path returned by Icon.
        /// </summary>
        const string RootName = "/JalbeZa;component/Source/Images/";
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                OnPropertyChanged("Name");
            }
        }
        public SignalTreeItemType signalTreeItemType { get; set; }

        bool _IsCheck;
        public bool IsCheck
        {
            get { return _IsCheck; }
            set
            {
                // Raises events only on a real change, so assigning the same value notifies
                // nothing, such as when SetSelectSignal clears every node.
                if (_IsCheck != value)
                {
                    _IsCheck = value;
                    OnPropertyChanged("IsCheck");
                    // Icon depends on _IsCheck for Signal nodes, so bindings to Icon must refresh
                    // as well.
                    OnPropertyChanged("Icon");
                }
            }
        }
        public string Icon
        {
            get
            {
                // Stays empty for Non or any type without a case, so such nodes show no image.
                string strIcon = "";
                switch (this.signalTreeItemType)
                {
                    case SignalTreeItemType.AlgName:
                        strIcon = RootName + AlgImg;
                        break;
                    case SignalTreeItemType.MachineID:
                        strIcon = RootName + channelImg;
                        break;
                    case SignalTreeItemType.Signal:
                        if (_IsCheck)
                        {
                            strIcon = RootName + CheckSignalImg;
                        }
                        else
                        {
                            strIcon = RootName + UnCheckSignalImg;
                        }
                        break;
                }
                return strIcon;
            }
        }
        /// <summary>
        /// Set by the code that builds the tree; left null for top-level nodes.
        /// </summary>
        public SignalTreeItemData m_Parent;
        public object Tag;
        bool _IsExpand;
        public bool IsExpand
        {
            get { return _IsExpand; }
            set
            {
                if (_IsExpand != value)
                {
                    _IsExpand = value;
                    OnPropertyChanged("IsExpand");
                }
            }
        }
        public bool IsLastChild
        {
            get
            {
                // A node without a parent counts as last. Example: a parent with 3 children that
                // holds this node at index 2 gives 3 - 1 == 2, so the result is true.
                bool isLastChild = true;
                if (m_Parent != null)
                {
                    isLastChild = (m_Parent.Items.Count - 1 == m_Parent.Items.IndexOf(this));
                }
                return isLastChild;
            }
        }
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
