/*
 * Node model for the WPF tree. Each node raises property-change notifications through its
 * NotifyPropertyChanged base so bindings refresh. Each node holds its children in Items, a Parent
 * link, a NodeType, and a NodeValue payload such as a SignalInfo or GroupInfo. Adding to Items
 * does not set Parent, so whoever builds the tree must set it. Icon and ToolTip are computed from
 * NodeType and state on every read. The IsChecked and IsExpand setters change the icon and the
 * background, and the static IsRefreshTree flag can silence IsExpand notifications. GetGroupNode
 * finds a signal's enclosing Group for the edit and analysis queries. ConfigHelper reads the
 * SecondAmp setting once and turns on the checked-node highlight.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Algorithm;
using ObdeVio;


namespace GalnoDor
{
    public class TreeItemData : NotifyPropertyChanged
    {

        /// <summary>
        /// 是否需要更新树中节点
        /// </summary>
        public static bool IsRefreshTree = true;
        /// <summary>
        /// Tree中的图标
        /// </summary>
        public const string OpenItemImage = "treeOpen.png";
        public const string CloseImage = "treeClose.png";
        public const string CANItemImage = "treeCAN.png";
        public const string GPSItemImage = "treeGPS.png";
        public const string PLUSItemImage = "treeAnalog.png";
        public const string IOItemImage = "IO.png";
        public const string AmplImage = "treeAmpl.png";
        /// <summary>
        /// PLUSItemImage and AnalogItemImage name the same image file.
        /// </summary>
        public const string AnalogItemImage = "treeAnalog.png";
        public const string MathItemImage = "treeMath.png";
        public const string TimeItemImage = "treeTimeAnalysis.png";
        public const string SignalSourceItemImage = "treeSignalSource.png";

        public const string RatoteImage = "treeRatote.PNG";
        public const string CheckImage = "treeCheck.PNG";
        public const string UnCheckImage = "treeUncheck.PNG";
        public const string CheckMacImage = "machineCheck.gif";
        public const string UnCheckMacImage = "machineUnCheck.gif";

        /// <summary>
        /// The Brushes brushes are shared system brushes; these fields only pick which one
        /// Background uses.
        /// </summary>
        private readonly Brush DefaultBackGround = Brushes.White;
        private readonly Brush SelectBackGroud = Brushes.Yellow;

        /// <summary>
        /// Cached icon. For Project, RunInfo and OnlineInfo it keeps the open or closed image set
        /// by IsExpand; for SignalInfo and Machine it is recomputed on every read.
        /// </summary>
        private string icon;
        /// <summary>
        /// Used only when the node has no Parent; otherwise the getter recomputes it.
        /// </summary>
        private bool isLastChild = false;

        private string _Name;

        private Brush _Background;

        private bool _isChecked;

        private bool _isExpand;

        private string _toolTip;
        
        private string _SampleFreq;

        /// <summary>
        /// Starts as an empty collection, so Items is non-null unless it is assigned null.
        /// </summary>
        private ObservableCollection<TreeItemData> _items = new ObservableCollection<TreeItemData>();

        /// <summary>
        /// Opaque dark grey text colour, ARGB 255, 68, 68, 68.
        /// </summary>
        private Brush _fontColor =new SolidColorBrush(){ Color=Color.FromArgb(255,68,68,68)};

        public TreeItemData()
        {
            _Background = DefaultBackGround;
        }

        /// <summary>
        /// 子节点
        /// </summary>
        public ObservableCollection<TreeItemData> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                OnPropertyChanged("Items");
            }
        }
        /// <summary>
        /// 图标
        /// </summary>
        public string Icon
        {
            // Project, RunInfo and OnlineInfo fall back to CloseImage only when no icon has been
            // set yet. SignalInfo and Machine pick a check or uncheck image from IsChecked. Any
            // other type returns whatever was last assigned, which may be null.
            get
            {
                switch (NodeType)
                {
                    case TreeItemType.Project:
                    case TreeItemType.RunInfo:
                    case TreeItemType.OnlineInfo:
                        {
                            if (icon == null)
                            {
                                icon = CloseImage;
                            }
                            break;
                        }
                    case TreeItemType.SignalInfo:
                        {
                            if (IsChecked)
                            {
                                icon = TreeItemData.CheckImage;

                            }
                            else
                            {
                                icon = TreeItemData.UnCheckImage;
                            }
                            break;
                        }
                    case TreeItemType.Machine:
                        {
                            if (IsChecked)
                            {
                                icon = CheckMacImage;
                            }
                            else
                            {
                                icon = UnCheckMacImage;
                            }
                            break;
                        }
                }
                return icon;
            }
            // For SignalInfo and Machine nodes the assigned value is replaced at the next read,
            // because the getter recomputes it.
            set { icon = value; OnPropertyChanged("Icon"); }
        }
        /// <summary>
        /// 父节点
        /// </summary>
        public TreeItemData Parent { get; set; }

        /// <summary>
        /// Recomputed from the parent's Items on each read; for example, with three siblings and
        /// this node at index 2, 3 - 1 == 2 gives true. The setter's value only counts for a node
        /// without a Parent.
        /// </summary>
        public bool IsLastChild
        {
            get
            {
                if (Parent != null)
                {
                    isLastChild = Parent.Items.Count - 1 == Parent.Items.IndexOf(this);
                }
                return isLastChild;
            }
            set { isLastChild = value; }
        }
        /// <summary>
        /// 显示名称
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; OnPropertyChanged("Name"); }
        }
        /// <summary>
        /// 字体颜色
        /// </summary>
        public Brush FontColor
        {
            get { return _fontColor; }
            set { _fontColor = value;OnPropertyChanged("FontColor"); }
        }
        /// <summary>
        /// 背景色
        /// </summary>
        public Brush Background
        {
            get { return _Background; }
            set { _Background = value; OnPropertyChanged("Background"); }
        }

        /// <summary>
        /// 选中状态
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // An unchanged value raises nothing. When the SecondAmp setting is on, the
                // background turns yellow while checked and white otherwise. Icon is raised after
                // IsChecked so a bound image picks up the new check state.
                if (_isChecked != value)
                {
                    _isChecked = value;
                    if (ConfigHelper.IsSecondAmp)
                    {
                        if (_isChecked)
                        {
                            Background = SelectBackGroud;
                        }
                        else
                        {
                            Background = DefaultBackGround;
                        }
                    }

                  

                    OnPropertyChanged("IsChecked");
                    OnPropertyChanged("Icon");
                    
                
                }
            }
           
        }
        /// <summary>
        /// 是否展开
        /// </summary>
        public bool IsExpand
        {
            get { return _isExpand; }
            set
            {
                // An unchanged value does nothing. For Project, RunInfo and OnlineInfo the icon
                // swaps between the open and closed images, and that Icon notice is raised even
                // when IsRefreshTree is false. IsRefreshTree false stores the new value but does
                // not raise IsExpand, so bindings keep the old state.
                if (_isExpand != value)
                {
                    _isExpand = value;
                    //更新根结点及在线，离线数据
                    if (NodeType == (int)TreeItemType.Project
                        || NodeType == TreeItemType.RunInfo
                        || NodeType == TreeItemType.OnlineInfo)
                    {
                        if (_isExpand)
                        {
                            Icon = OpenItemImage;
                        }
                        else
                        {
                            Icon = CloseImage;
                        }
                    }

                    if (IsRefreshTree)
                    {
                        OnPropertyChanged("IsExpand");
                    }
                }
            }
        }


        /// <summary>
        /// 树节点扩展信息
        /// </summary>
        public object NodeValue { get; set; }

        /// <summary>
        /// 是否联机
        /// </summary>
        public bool IsOnLine { get; set; }

        /// <summary>
        /// 节点类型
        /// </summary>
        public TreeItemType NodeType { get; set; }


        /// <summary>
        /// Key that ExtendMethod.Find compares against the searched item.
        /// </summary>
        public string GuidKey { get; set; }

        public string StrRunSerialNumber { get; set; }


        public bool IsNeedRebackData { get; set; }
        /// <summary>
        /// 实时联机数据保存目录
        /// </summary>
        public string PathString { get; set; }
        
        /// <summary>
        /// 鼠标显示文本
        /// </summary>
        public string ToolTip
        {
            get
            {
                // Recomputed on each read. Project and OnlineInfo show PathString. RunInfo adds a
                // second line of localized text when IsNeedRebackData is set. SignalInfo shows the
                // signal's Detail, but when NodeValue is not a SignalInfo it returns the previous
                // cached text, which starts as null. Other types show Name.
                switch (NodeType)
                {
                    case TreeItemType.Project:
                    case TreeItemType.OnlineInfo:
                        {
                            _toolTip = PathString;
                            break;
                        };
                    case TreeItemType.RunInfo:
                        {
                            _toolTip = PathString;
                            if (IsNeedRebackData)
                            {
                                _toolTip = string.Format("{0}\n{1}", PathString, MultiLanguage.GetText(1108));
                            }
                            break;
                        }
                    case TreeItemType.SignalInfo:
                        {
                            if (NodeValue is SignalInfo)
                            {
                                SignalInfo signalInfo = NodeValue as SignalInfo;
                                _toolTip = signalInfo.Detail;
                            }
                            break;
                        }
                    default:
                        {
                            _toolTip = Name;
                            break;
                        }
                }
                return _toolTip;
            }
        }


        #region 数据获取

        /// <summary>
        /// Finds a signal node's enclosing Group. It skips one level when the parent is a Machine
        /// with a SignalInfo value or an Algorithm node, and otherwise takes the parent itself. The
        /// result is kept only if it is a Group whose NodeValue is a GroupInfo. For example,
        /// Group→Machine→Signal and Group→Signal both give the Group, while RunInfo→Signal gives
        /// null.
        /// </summary>
        private TreeItemData GetGroupNode()
        {
            TreeItemData groupNode = null;
            if (NodeType == TreeItemType.SignalInfo && NodeValue is SignalInfo)
            {
                if (Parent != null)
                {
                    if (Parent.NodeType == TreeItemType.Machine && Parent.NodeValue is SignalInfo)
                    {
                        if (Parent.Parent != null)
                        {
                            groupNode = Parent.Parent;
                        }
                    }
                    else if (Parent.NodeType == TreeItemType.Algorithm)
                    {
                        if (Parent.Parent != null)
                        {
                            groupNode = Parent.Parent;
                        }
                    }
                    else
                    {
                        groupNode = Parent;
                    }
                    if (groupNode == null || groupNode.NodeType != TreeItemType.Group || !(groupNode.NodeValue is GroupInfo))
                    {
                        groupNode = null;
                    }
                }
            }
            return groupNode;
        }

        /// <summary>
        /// 是否支持 编辑及上传
        /// </summary>
        /// <returns></returns>
        public bool IsSupportEdit()
        {
            // False when the node is not a signal or has no valid Group.
            bool support = false;
            TreeItemData groupNode = GetGroupNode();
            if (groupNode != null)
            {
                GroupInfo group = groupNode.NodeValue as GroupInfo;
                support = group.IsSupportEdit;
            }
            return support;
        }

        /// <summary>
        /// 是否是时域视图上的通道
        /// </summary>
        /// <returns></returns>
        public bool IsAnalysisTimeSignal()
        {
            bool support = false;
            TreeItemData groupNode = GetGroupNode();
            if (groupNode != null)
            {
                GroupInfo group = groupNode.NodeValue as GroupInfo;
                // Compares the group's analysis type with one fixed identifier string.
                if (group.AnalysisType == "437EBEBE-DD9B-4F54-96AC-752878ED376B")
                {
                    support = true;
                }
            }
            return support;
        }

        /// <summary>
        /// 获取当前通道所在组的分析类型
        /// </summary>
        /// <returns></returns>
        public string GetAnalysisType()
        {
            // Empty string when no valid Group is found, the same as GetRunSerialNum.
            string type = "";
            TreeItemData groupNode = GetGroupNode();
            if (groupNode != null)
            {
                GroupInfo group = groupNode.NodeValue as GroupInfo;
                type = group.AnalysisType;
            }
            return type;
        }

        /// <summary>
        /// 获取当前通道所在组的分析测量状态
        /// </summary>
        /// <returns></returns>
        public string GetRunSerialNum()
        {
            string runNum = "";
            TreeItemData groupNode = GetGroupNode();
            if (groupNode != null)
            {
                GroupInfo group = groupNode.NodeValue as GroupInfo;
                runNum = group.RunSerialNumber;
            }
            return runNum;
        }

        /// <summary>
        /// 是否是某类型的通道
        /// </summary>
        /// <param name="signalType"></param>
        /// <returns></returns>
        public bool IsSignalOfThisType(int signalType)
        {
            // False for nodes that are not signals or lack a SignalInfo payload; matching is exact
            // on SignalType.
            bool isTarget = false;
            if (NodeType == TreeItemType.SignalInfo && NodeValue is SignalInfo)
            {
                SignalInfo signalInfo = NodeValue as SignalInfo;
                if (signalInfo.SignalType == signalType)
                {
                    isTarget = true;
                }
            }
            return isTarget;
        }

        public bool IsSignalOfTheInstrumentType(int instrumentType)
        {
            // Same test as IsSignalOfThisType, but on InstrumentType.
            bool isTarget = false;
            if (NodeType == TreeItemType.SignalInfo && NodeValue is SignalInfo)
            {
                SignalInfo signalInfo = NodeValue as SignalInfo;
                if (signalInfo.InstrumentType == instrumentType)
                {
                    isTarget = true;
                }
            }
            return isTarget;
        }
            
        #endregion 数据获取

        /// <summary>
        /// 根据同一设备下所有通道的选中状态设置设备节点的选中状态
        /// </summary>
        public void SetParentNodeCheckedStatus()
        {
            // Only acts for a signal node under a Machine node whose NodeValue is a SignalInfo.
            // The machine becomes checked only when every child is checked, and a single unchecked
            // child clears it; unlike ResetTreeNodeCheckedStatus, there is no count threshold. An
            // empty Items leaves the machine unchanged.
            if (NodeType != TreeItemType.SignalInfo)
            {
                return;
            }
            if (Parent != null && Parent.NodeType == TreeItemType.Machine && Parent.NodeValue is SignalInfo)
            {
                TreeItemData machineNode = Parent;
                if (machineNode.Items != null && machineNode.Items.Count > 0)
                {
                    bool allChecked = true;
                    foreach (TreeItemData childData in machineNode.Items)
                    {
                        if (!childData.IsChecked)
                        {
                            allChecked = false;
                            break;
                        }
                    }
                    machineNode.IsChecked = allChecked;
                }
            }
        }

        #region 属性扩展

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// 通道名
        /// </summary>
        public string ChannelName { get; set; }
        /// <summary>
        /// 采样率
        /// </summary>
        public string SampleFreq
        {
            // The getter always appends the unit; for example, a stored "1000" reads back as
            // "1000Hz", and null reads as "Hz".
            get { return _SampleFreq + "Hz"; }
            set { _SampleFreq = value; }
        }

        #endregion 属性扩展
    }

    /// <summary>
    /// Reads the hardware INI once, on first use. Any nonzero SecondAmp value gives true, unlike
    /// ExportMachineNode, which needs exactly 1; a missing key reads as 0 and gives false.
    /// </summary>
    class ConfigHelper
    {
        public readonly static bool IsSecondAmp;

        static ConfigHelper()
        {
            CommonIniFile iniFile = new CommonIniFile(ValteRio.HardWareCfgPath);
            IsSecondAmp = iniFile.ReadInt("SystemParameter", "SecondAmp", 0) != 0;
        }
    }
}
