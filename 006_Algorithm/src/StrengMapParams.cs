using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 多次试验中的一个可选输入信号(声强探头的一路)，界面以 DisplayName 列出；同一信号(序列号相同)只算一个
    /// </summary>
    public class MuliRunChannel
    {
        public Signal CurrentSignal { get; set; }

        public string DisplayName { get; set; }

        public override bool Equals(object obj)
        {
            MuliRunChannel other = obj as MuliRunChannel;
            if (other == null || other.CurrentSignal == null || CurrentSignal == null)
            {
                return ReferenceEquals(this, obj);
            }
            return other.CurrentSignal.GetSerialNumber() == CurrentSignal.GetSerialNumber();
        }

        public override int GetHashCode()
        {
            return CurrentSignal == null ? 0 : (CurrentSignal.GetSerialNumber() ?? string.Empty).GetHashCode();
        }
    }

    /// <summary>
    /// 声强地形图网格中的一格：测这一格的两路声压信号(声强探头的两个传声器)
    /// </summary>
    public class StrengMapChannel : NotifyPropertyChanged
    {
        private MuliRunChannel firstSignal;
        private MuliRunChannel secondSignal;
        private bool isCompleted;
        private bool isSelected;

        public int RowIndex { get; set; }

        public int ColumnIndex { get; set; }

        public string FirstSignalSerial { get; set; }

        public string SecondSignalSerial { get; set; }

        public string FirstSignalName { get; set; }

        public string SecondSignalName { get; set; }

        public MuliRunChannel FirstSignal
        {
            get { return firstSignal; }
            set
            {
                firstSignal = value;
                if (value != null && value.CurrentSignal != null)
                {
                    FirstSignalSerial = value.CurrentSignal.GetSerialNumber();
                    FirstSignalName = value.CurrentSignal.GetName();
                }
                OnPropertyChanged("FirstSignal");
            }
        }

        public MuliRunChannel SecondSignal
        {
            get { return secondSignal; }
            set
            {
                secondSignal = value;
                if (value != null && value.CurrentSignal != null)
                {
                    SecondSignalSerial = value.CurrentSignal.GetSerialNumber();
                    SecondSignalName = value.CurrentSignal.GetName();
                }
                OnPropertyChanged("SecondSignal");
            }
        }

        public bool IsCompleted
        {
            get { return isCompleted; }
            set { isCompleted = value; OnPropertyChanged("IsCompleted"); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; OnPropertyChanged("IsSelected"); }
        }

        public void Save(XmlElement node)
        {
            ExtFun.AddChild(node, "RowIndex", RowIndex);
            ExtFun.AddChild(node, "ColumnIndex", ColumnIndex);
            ExtFun.AddChild(node, "FirstSignalSerial", FirstSignalSerial ?? string.Empty);
            ExtFun.AddChild(node, "SecondSignalSerial", SecondSignalSerial ?? string.Empty);
            ExtFun.AddChild(node, "FirstSignalName", FirstSignalName ?? string.Empty);
            ExtFun.AddChild(node, "SecondSignalName", SecondSignalName ?? string.Empty);
        }

        public void Load(XmlNode node)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                switch (child.Name)
                {
                    case "RowIndex": RowIndex = ExtFun.ToInt(child.InnerText); break;
                    case "ColumnIndex": ColumnIndex = ExtFun.ToInt(child.InnerText); break;
                    case "FirstSignalSerial": FirstSignalSerial = child.InnerText; break;
                    case "SecondSignalSerial": SecondSignalSerial = child.InnerText; break;
                    case "FirstSignalName": FirstSignalName = child.InnerText; break;
                    case "SecondSignalName": SecondSignalName = child.InnerText; break;
                }
            }
            // 信号在算法链接时按序列号找回，找回两路才算完整
            firstSignal = new MuliRunChannel() { DisplayName = FirstSignalName };
            secondSignal = new MuliRunChannel() { DisplayName = SecondSignalName };
        }
    }

    /// <summary>
    /// 声强地形图的参数：分析参数(BaseParams)、网格行列数与每格的探头信号
    /// </summary>
    public class StrengMapParams : BaseParams
    {
        private const string rowCountStr = "RowCount";
        private const string columnCountStr = "ColumnCount";
        private const string octaveTypeStr = "OctaveType";
        private const string soundIntensityStr = "SoundIntensity";
        private const string isCalculateStr = "IsCalculate";
        private const string channelStr = "StrengMapChannel";

        /// <summary>
        /// 各次试验中可选的输入信号(界面共用)
        /// </summary>
        public static ObservableCollection<MuliRunChannel> InputSignals { get; set; }

        /// <summary>
        /// 已分给网格而从可选列表中移出的信号
        /// </summary>
        public static List<MuliRunChannel> removeSignals = new List<MuliRunChannel>();

        private int rowCount;
        private int columnCount;
        private ObservableCollection<StrengMapChannel> channelInfoList = new ObservableCollection<StrengMapChannel>();

        public StrengMapAlgorithm Algoritm;

        public OCTAVE_TYPE OctaveType { get; set; }

        /// <summary>
        /// 声强参考值
        /// </summary>
        public double SoundIntensity { get; set; }

        /// <summary>
        /// 是否计算负声强
        /// </summary>
        public bool IsCalculate { get; set; }

        public StrengMapParams()
        {
            OctaveType = OCTAVE_TYPE.TYPE_THIRD_OCTAVE;
            SoundIntensity = 1e-12;
        }

        public ObservableCollection<StrengMapChannel> ChannelInfoList
        {
            get { return channelInfoList; }
        }

        public int RowCount
        {
            get { return rowCount; }
            set
            {
                if (rowCount != value)
                {
                    rowCount = value;
                    BuildGrid();
                    OnPropertyChanged(rowCountStr);
                }
            }
        }

        public int ColumnCount
        {
            get { return columnCount; }
            set
            {
                if (columnCount != value)
                {
                    columnCount = value;
                    BuildGrid();
                    OnPropertyChanged(columnCountStr);
                }
            }
        }

        /// <summary>
        /// 网格改变后每格一个通道(行优先)，已有格的信号保留
        /// </summary>
        private void BuildGrid()
        {
            List<StrengMapChannel> old = channelInfoList.ToList();
            channelInfoList.Clear();
            for (int row = 0; row < rowCount; row++)
            {
                for (int column = 0; column < columnCount; column++)
                {
                    StrengMapChannel channel = old.FirstOrDefault(F => F.RowIndex == row && F.ColumnIndex == column)
                        ?? new StrengMapChannel() { RowIndex = row, ColumnIndex = column };
                    channelInfoList.Add(channel);
                }
            }
            OnPropertyChanged("ChannelInfoList");
        }

        public override void Save(XmlElement node)
        {
            base.Save(node);
            ExtFun.AddChild(node, rowCountStr, rowCount);
            ExtFun.AddChild(node, columnCountStr, columnCount);
            ExtFun.AddChild(node, octaveTypeStr, OctaveType);
            ExtFun.AddChild(node, soundIntensityStr, SoundIntensity);
            ExtFun.AddChild(node, isCalculateStr, IsCalculate);
            foreach (StrengMapChannel channel in channelInfoList)
            {
                XmlElement element = node.OwnerDocument.CreateElement(channelStr);
                channel.Save(element);
                node.AppendChild(element);
            }
        }

        public override void Load(XmlNode childNode)
        {
            if (childNode == null)
            {
                return;
            }
            base.Load(childNode);
            List<StrengMapChannel> channels = new List<StrengMapChannel>();
            foreach (XmlNode node in childNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case rowCountStr: rowCount = ExtFun.ToInt(node.InnerText); break;
                    case columnCountStr: columnCount = ExtFun.ToInt(node.InnerText); break;
                    case octaveTypeStr: OctaveType = ExtFun.ToEnum<OCTAVE_TYPE>(node.InnerText); break;
                    case soundIntensityStr: SoundIntensity = ExtFun.ToDouble(node.InnerText); break;
                    case isCalculateStr: IsCalculate = node.InnerText == true.ToString(); break;
                    case channelStr:
                        StrengMapChannel channel = new StrengMapChannel();
                        channel.Load(node);
                        channels.Add(channel);
                        break;
                }
            }
            channelInfoList.Clear();
            foreach (StrengMapChannel channel in channels)
            {
                channelInfoList.Add(channel);
            }
        }
    }

    /// <summary>
    /// 声强地形图组(工程组，类型 2)：一个 StrengMapAlgorithm
    /// </summary>
    public class StrengMapGroup : Group
    {
        public StrengMapGroup()
        {
            m_GroupType = (int)AcousticsGroupType.Strength_Map;
            m_GroupName = "StrengMapGroup";
        }

        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            return StrengMapAlgorithm;
        }

        /// <summary>
        /// 组只有一个算法，初次读取时创建
        /// </summary>
        public StrengMapAlgorithm StrengMapAlgorithm
        {
            get
            {
                if (Algorithms == null || Algorithms.Count == 0)
                {
                    StrengMapAlgorithm algo = new StrengMapAlgorithm();
                    InitialAlgorithm(algo);
                    AddAlgorithm(algo);
                }
                return Algorithms[0] as StrengMapAlgorithm;
            }
        }

        /// <summary>
        /// 算法的参数
        /// </summary>
        public StrengMapParams Param
        {
            get { return StrengMapAlgorithm.DataContent; }
            set { StrengMapAlgorithm.DataContent = value; }
        }

        public void Calature()
        {
            StrengMapAlgorithm.Calature();
        }
    }
}
