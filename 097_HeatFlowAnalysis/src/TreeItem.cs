/*
 * Provides a bindable node for a tree view, whose properties announce changes through the base
 * class's OnPropertyChanged. The node's type, held in NodeType, decides how its icon behaves.
 * Project, RunInfo and SignalInfo nodes show a check or uncheck image that follows IsChecked.
 * Expanding or collapsing a Project or RunInfo node stores an open or close image. A static flag
 * shared by all nodes decides whether expand changes are announced.
 */
using ObdeVio;
using Algorithm;
using System;
using System.Windows.Media;

namespace HeatFlowAnalysis
{
    public class TreeItem : NotifyPropertyChanged
    {
        public const string OpenItemImage = "treeOpen.png";
        public const string CloseImage = "treeClose.png";
        public const string AnalogItemImage = "treeAnalog.png";
        public const string TimeItemImage = "treeTimeAnalysis.png";
        public const string SignalSourceItemImage = "treeSignalSource.png";
        public const string RatoteImage = "treeRatote.PNG";
        public const string CheckImage = "treeCheck.PNG";
        public const string UnCheckImage = "treeUncheck.PNG";

        /// <summary>
        /// Holds the last icon name assigned; the Icon getter overwrites it for checkable node
        /// types.
        /// </summary>
        private string icon;
        private readonly Brush DefaultBackGround = Brushes.White;
        private readonly Brush SelectBackGroud = Brushes.Yellow;
        private string _Name;

        private Brush _Background;

        private bool _isChecked;

        private bool _isExpand;

        /// <summary>
        /// Opaque dark grey text colour, with each channel set to 68.
        /// </summary>
        private Brush _fontColor = new SolidColorBrush() { Color = System.Windows.Media.Color.FromArgb(255, 68, 68, 68) };

        public TreeItem()
        {
            // Every node starts with the white default background.
            _Background = DefaultBackGround;
        }

        public string Icon
        {
            get
            {
                // For Project, RunInfo and SignalInfo the returned name depends only on IsChecked,
                // so a name assigned through the setter or by IsExpand is replaced on the next
                // read.
                switch (NodeType)
                {
                    case HFTreeItemType.Project:
                    case HFTreeItemType.RunInfo:
                    case HFTreeItemType.SignalInfo:

                        if (IsChecked)
                        {
                            icon = CheckImage;
                        }
                        else
                        {
                            icon = UnCheckImage;
                        }
                        break;
                    default:
                        break;
                }

                // Other node types return the last assigned name, or null if none was set.
                return icon;
            }
            set
            {
                icon = value;
                OnPropertyChanged("Icon");
            }
        }

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        public Brush FontColor
        {
            get
            {
                return _fontColor;
            }
            set
            {
                _fontColor = value;
                OnPropertyChanged("FontColor");
            }
        }

        public Brush Background
        {
            get
            {
                return _Background;
            }
            set
            {
                _Background = value;
                OnPropertyChanged("Background");
            }
        }

        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                // Notifies only on a real change, and also raises Icon because the Icon getter
                // reads IsChecked.
                if (_isChecked != value)
                {
                    _isChecked = value;

                    OnPropertyChanged("IsChecked");
                    OnPropertyChanged("Icon");
                }
            }
        }

        public bool IsExpand
        {
            get
            {
                return _isExpand;
            }
            set
            {
                if (_isExpand != value)
                {
                    _isExpand = value;
                    // Going through the Icon setter stores the image name and raises the Icon
                    // notification.
                    if (NodeType == HFTreeItemType.Project
                        || NodeType == HFTreeItemType.RunInfo)
                    {
                        if (_isExpand)
                        {
                            Icon = TreeItem.OpenItemImage;
                        }
                        else
                        {
                            Icon = TreeItem.CloseImage;
                        }
                    }

                    // Only the IsExpand notification is gated by the static flag; the Icon
                    // notification raised just above is sent regardless.
                    if (TreeItem.IsRefreshTree)
                    {
                        OnPropertyChanged("IsExpand");
                    }
                }

            }
        }

        public object NodeValue { get; set; }

        public bool IsOnLine { get; set; }

        public HFTreeItemType NodeType { get; set; }

        public string GuidKey { get; set; }

        public String StrRunSerialNumber { get; set; }

        /// <summary>
        /// Returns true only for a SignalInfo node whose NodeValue is a SignalInfo with a matching
        /// SignalType; a null or differently typed NodeValue fails the type test and gives false.
        /// </summary>
        public bool IsSignalOfThisType(int signalType)
        {
            bool isOk = false;
            if (NodeType == HFTreeItemType.SignalInfo
                && NodeValue is SignalInfo)
            {
                SignalInfo s = (NodeValue as SignalInfo);
                if (s.SignalType == signalType)
                {
                    isOk = true;
                }
            }
            return isOk;
        }

        public string ChannelName { get; set; }

        /// <summary>
        /// Static, so setting it to false silences IsExpand notifications on every TreeItem at once
        /// until it is set back.
        /// </summary>
        public static bool IsRefreshTree = true;
    }
}
