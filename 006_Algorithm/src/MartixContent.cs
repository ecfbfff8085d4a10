/*
 * Holds the settings of a sound-matrix analysis: a coordinate system, an octave band type and a
 * list of measurement channels, each bound to at most one input signal. Changing InputCount grows
 * or trims the channel list from the end. Channel and signal changes are pushed to two
 * collaborators when they are set: algoritm, which is relinked with the current signals, and
 * dhCanvas, which draws each channel at its coordinates. Each channel's PropertyChanged is wired
 * both to this class and to the channel's algorithm, so that wiring must be undone before a
 * channel's Algorithm changes. Save and Load carry the settings and channels through XML; Load
 * reads its own elements first, then base.Load, then the channel list.
 */
extern alias ZalneBexLib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using AnalysisInterface;
using System.Drawing;
using ZalneBexLib::ZalneBex;
using ObdeVio;

namespace Algorithm
{
   public  class MartixContent:BaseParams
   {
       #region 字段属性
 
       //xml的根节点
       const string XML_INDEX="Index"; 

       const string xCoordStr = "XCoord";
       const string yCoordStr = "YCoord";

       const string testIDStr = "TestID";
       const string testDesStr = "TestDes";

       const string signalSerStr = "SignalSer";
       const string coordSystemStr = "CoordSystem";
       const string channelStr = "ChannelList";
       const string octaveTypeStr = "OctaveType";

     
       /// <summary>
       /// Algorithm fed with the channel signals. It may be null; then channel changes are not
       /// relinked and new channels carry no algorithm event wiring.
       /// </summary>
       public SoundMatrixAlgorithm algoritm;

       /// <summary>
       /// Chart that draws each channel as a point keyed by its Index text. Every use checks it for
       /// null, so the class works without a chart.
       /// </summary>
       public DHCoordCanvas dhCanvas;

        /// <summary>
        /// Shared by every instance. GetInputSignals iterates it directly, so it must be assigned
        /// before that call, or the foreach throws a NullReferenceException.
        /// </summary>
        public static List<Signal> AllSignals;

        /// <summary>
        /// Assigning through the property rather than the field runs the setter. Whenever the value
        /// differs from the field's initial value, the setter fills the 1/3 octave start and end
        /// frequency lists.
        /// </summary>
        public MartixContent()
       {
           OctaveType = OCTAVE_TYPE.OCTAVE_1_3;
           AvgType = AVERAGE_TYPE.EXP_AVERAGE;
       }

        #region Properties

        #region 坐标系统的设置

        /// <summary>
        /// 获取坐标字典
        /// </summary>
        public Dictionary<CoordSystem, string> CoordSystems
        {
            get
            {
                // Only the cylindrical and spherical systems are offered for the baseline points.
                return AlgoUtil.GetCoordSystem(new CoordSystem[] { CoordSystem.Cylindrical, CoordSystem.Spherical });
            }
        }
        #endregion

        /// <summary>
        /// 获取平均算法
        /// </summary>
        public override Dictionary<AVERAGE_TYPE, string> AvgTypes
        {
            get
            {
                // Overrides the base choices so that exponential averaging is the only one
                // offered.
                return AlgoUtil.GetAvgType(new AVERAGE_TYPE[] { AVERAGE_TYPE.EXP_AVERAGE });
            }
        }

        /// <summary>
        /// 根据MatrixChannelInfo获取与之匹配的Signal
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public List<Signal> GetInputSignals(MatrixChannelInfo info)
        {
            // Returns the signals still free for the given channel: every signal in AllSignals
            // that no channel uses, plus the channel's own signal so it stays selectable. For
            // example, with AllSignals A, B, C, channel 1 on A and channel 2 on B, asking for
            // channel 1 gives A and C.
            List<Signal> signals = new List<Signal>();
            List<Signal> usedSignals = new List<Signal>();
            foreach (MatrixChannelInfo channel in ChannelInfoList)
            {
                usedSignals.Add(channel.InputSignal);
            }

            foreach (Signal signal in AllSignals)
            {
                // The own-signal test comes first because that signal is also in usedSignals and
                // would otherwise be filtered out.
                if ((info.InputSignal != null) && (signal == info.InputSignal))
                {
                    signals.Add(signal);
                }
                else if (!usedSignals.Contains(signal))
                {
                    signals.Add(signal);
                }
            }
            return signals;
        }

        /// <summary>
        ///获取八度类型选项
        /// </summary>
        public Dictionary<OCTAVE_TYPE, string> OctaveTypes
        {
            get
            {
                // A new dictionary is built on each read. It lists the two band widths that the
                // OctaveType setter has frequency tables for.
                return new Dictionary<OCTAVE_TYPE, string> {
                    {OCTAVE_TYPE.OCTAVE_1_1, AcousticsParams.GetOctaveName(OCTAVE_TYPE.OCTAVE_1_1)},//1/1倍频程
                    {OCTAVE_TYPE.OCTAVE_1_3, AcousticsParams.GetOctaveName(OCTAVE_TYPE.OCTAVE_1_3)},//1/3倍频程 
                };
            }
        }

        int inputCount;
        /// <summary>
        /// 输入通道数
        /// </summary>
        public override int InputCount
        {
            get
            {
                return inputCount;
            }
            set
            {
                // An equal value does nothing, so no channels are rebuilt and no notifications are
                // raised.
                if (value != inputCount)
                {
                    int temp = inputCount;
                    inputCount = value;
                    if (channelInfoList == null)
                    {
                        channelInfoList = new ObservableCollection<MatrixChannelInfo>();
                    }

                    // Growth appends channels from the old count up to the new one. Going from 2
                    // to 5 builds three channels; shrinking from 5 to 2 removes the last three.
                    if (temp == 0 || temp < inputCount)//增加
                    {
                        for (int i = temp; i < inputCount; ++i)
                        {
                            channelInfoList.Add(BuildChannInfo());
                        }
                    }
                    else//减少
                    {
                        // Only the trailing channels are dropped; the earlier channels keep their
                        // signals and coordinates.
                        RemoveChannelInfo(temp - inputCount);
                    }

                    // Relinks after the list changes, so the algorithm no longer sees the signals
                    // of removed channels. New channels add nothing, since they start without a
                    // signal.
                    LinkSouceSignals();

                    OnPropertyChanged(inputCountStr);
                    OnPropertyChanged("ChannelInfoList");
                }
            }
        }

        private void LinkSouceSignals()
        {
            if (algoritm != null)
            {
                // Channels without a signal are skipped, so the array can be shorter than the
                // channel list; its order follows the list.
                Signal[] datas = channelInfoList.Where(s => s.InputSignal != null).Select(s => s.InputSignal).ToArray();
                algoritm.LinkSignal(datas);
            }
        }

        /// <summary>
        /// 轨迹BaseLine的数据点的坐标系统
        /// </summary>
        CoordSystem coordSystem;
        public CoordSystem CoordSystem
        {
            get
            {
                return coordSystem;
            }
            set
            {
                if (value != coordSystem)
                {
                    coordSystem = value;
                    // The chart receives the new system together with the stored field; without a
                    // chart only the field changes.
                    if (dhCanvas != null)
                    {
                        dhCanvas.CoordInfo = coordSystem;
                    }

                    OnPropertyChanged(coordSystemStr);
                }
            }
        }

        OCTAVE_TYPE octaveType;
        public OCTAVE_TYPE OctaveType
        {
            get { return octaveType; }
            set
            {
                if (octaveType != value)
                {
                    octaveType = value;
                    // Each known band width loads its frequency table into both the start and end
                    // lists and widens the range to the whole table, from the first entry to the
                    // last. Any other value empties the lists and sets both ends to 0.
                    if (octaveType == OCTAVE_TYPE.OCTAVE_1_3)
                    {
                        StartFreqs = AcousticsConst.three;
                        EndFreqs = AcousticsConst.three;
                        StartFreq = StartFreqs[0];
                        EndFreq = EndFreqs[EndFreqs.Length - 1];
                    }
                    else if (octaveType == OCTAVE_TYPE.OCTAVE_1_1)
                    {
                        StartFreqs = AcousticsConst.two;
                        EndFreqs = AcousticsConst.two;
                        StartFreq = StartFreqs[0];
                        EndFreq = EndFreqs[EndFreqs.Length - 1];
                    }
                    else
                    {
                        StartFreqs = null;
                        EndFreqs = null;

                        StartFreq = 0;
                        EndFreq = 0;
                    }
                    // The notifications for the lists and both range ends are raised after all
                    // four values are set, and before the one for OctaveType itself.
                    OnPropertyChanged("StartFreqs");
                    OnPropertyChanged("EndFreqs");
                    OnPropertyChanged(startFreqStr);
                    OnPropertyChanged(endFreqStr);

                    OnPropertyChanged(octaveTypeStr);
                }
            }
        }

        ObservableCollection<MatrixChannelInfo> channelInfoList;
        /// <summary>
        /// 获取矩阵通道信息列表
        /// </summary>
        public ObservableCollection<MatrixChannelInfo> ChannelInfoList
        {
            get
            {
                return channelInfoList;
            }
            set
            {
                channelInfoList = value;
                OnPropertyChanged("ChanelInfoList");
            }
        }
        #endregion

        #region Clone

        internal MartixContent Clone(SoundMatrixAlgorithm algo)
        {
            MartixContent param = new MartixContent();

            // OctaveType is set before base.Clone because its setter overwrites StartFreqs,
            // EndFreqs, StartFreq and EndFreq. Setting it afterwards could replace the range the
            // copy had just received.
            param.OctaveType = OctaveType;
            base.Clone(param);

            param.CoordSystem = CoordSystem;
            // Setting InputCount makes the copy build its own channels through BuildChannInfo. The
            // loop then fills them, by position, from this instance's channels.
            param.InputCount = InputCount;
            for (int i = 0; i < InputCount; ++i)
            {
                // The handlers are taken off before Algorithm changes because UnRegisterEvent
                // removes the handler of whichever algorithm is set at that moment. The copy's new
                // channels carry param.algoritm, which is still null here, so only
                // channel_PropertyChanged is removed; it is then re-added together with the
                // handler of algo.
                param.UnRegisterEvent(param.ChannelInfoList[i]);
                param.ChannelInfoList[i].Algorithm = algo;
                param.RegisterEvent(param.ChannelInfoList[i]);
                // Values come from this instance's channel at the same position, Index included.
                // The copy therefore keeps the original numbering rather than the one
                // BuildChannInfo assigned.
                param.ChannelInfoList[i].ChannaleSerial = channelInfoList[i].ChannaleSerial;
                param.ChannelInfoList[i].Index = channelInfoList[i].Index;
                param.ChannelInfoList[i].TestDescription = channelInfoList[i].TestDescription;
                param.ChannelInfoList[i].TestNumber = channelInfoList[i].TestNumber;
                param.ChannelInfoList[i].XCoordValue = channelInfoList[i].XCoordValue;
                param.ChannelInfoList[i].YCoordValue = channelInfoList[i].YCoordValue;
            }

            return param;
        }
        #endregion


        /// <summary>
        /// 建立一个新的通道
        /// </summary>
        /// <returns></returns>
        private MatrixChannelInfo BuildChannInfo()
        {
            MatrixChannelInfo channel = new MatrixChannelInfo();
            channel.Algorithm = algoritm;
            // TestNumber is computed before the channel joins the list, so the first channel gets
            // "1" and the fifth gets "5".
            channel.TestNumber = (channelInfoList.Count + 1).ToString();
            // Removing the handlers first keeps a channel from being subscribed twice; removing a
            // handler that was never added does nothing.
            UnRegisterEvent(channel);
            RegisterEvent(channel);
           
            // Index continues from the largest existing index rather than from the count, so
            // indexes stay unique even when loaded channels are numbered with gaps: indexes 1, 2
            // and 7 give 8.
            channel.Index = channelInfoList.Count == 0 ? 1 : channelInfoList.Max(x => x.Index) + 1;

            if (dhCanvas != null)
            {
                // The new point is drawn at its initial coordinates with the fixed colour value
                // shown, until a signal or coordinate change redraws it.
                dhCanvas.SetChannelInfo(channel.Index.ToString(), channel.XCoordValue, channel.YCoordValue, 0xFFFFFF);
            }
            return channel;
        }
        /// <summary>
        /// 解绑通道改变时需要处理的事件
        /// </summary>
        /// <param name="channel"></param>
        public void UnRegisterEvent(MatrixChannelInfo channel)
        {
            if (channel != null)
            {
                channel.PropertyChanged -= channel_PropertyChanged;
                // The algorithm handler is tied to the Algorithm set at this moment. This must run
                // before Algorithm is reassigned, or the old handler stays attached.
                if (channel.Algorithm != null)
                {
                    channel.PropertyChanged -= channel.Algorithm.AlgoPropertyChanged;
                }
            }
        }

        /// <summary>
        /// 绑定通道改变时需要处理的事件
        /// </summary>
        /// <param name="channel"></param>
        public void RegisterEvent(MatrixChannelInfo channel)
        {
            if (channel != null)
            {
                channel.PropertyChanged += channel_PropertyChanged;
                // Registration pairs with UnRegisterEvent. A channel registered twice would run
                // each handler twice per change, since events accept duplicate subscriptions.
                if (channel.Algorithm != null)
                {
                    channel.PropertyChanged += channel.Algorithm.AlgoPropertyChanged;
                }
            }
        }

        /// <summary>
        /// 通道改变事件处理函数
        /// </summary>
        void channel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only signal and coordinate changes concern the chart and the algorithm; other
            // property names pass through the switch untouched.
            string property = e.PropertyName;
            MatrixChannelInfo channel = sender as MatrixChannelInfo;
            switch (property)
            {
                case "InputSignal":
                    if (dhCanvas != null)
                    {
                        // A channel whose signal is cleared is drawn in gray.
                        dhCanvas.SetChannelInfo(channel.Index.ToString(), channel.XCoordValue, channel.YCoordValue,
                            channel.InputSignal == null ? Color.Gray.ToArgb() : channel.InputSignal.GetColor());
                    }
                    // The algorithm is relinked whether or not a chart exists, so picking or
                    // clearing a signal on any channel updates the linked set.
                    LinkSouceSignals();
                    break;
                case "XCoordValue":
                case "YCoordValue":
                    // Moving a point redraws it in place with its current colour. The algorithm is
                    // not relinked, since its signals are unchanged.
                    if (dhCanvas != null)
                    {
                        dhCanvas.SetChannelInfo(channel.Index.ToString(), channel.XCoordValue, channel.YCoordValue,
                            channel.InputSignal == null ? Color.Gray.ToArgb() : channel.InputSignal.GetColor());
                    }

                    break;
            }
        }

        /// <summary>
        /// 去掉末尾的通道
        /// </summary>
        /// <param name="removeCount">去掉的个数</param>
        private void RemoveChannelInfo(int removeCount)
        {
            // Each pass takes the last channel, so removeCount 3 on five channels leaves the first
            // two.
            for (int i = 1; i <= removeCount; ++i)
            {
                // Stops early instead of failing when asked to remove more channels than exist.
                if (channelInfoList.Count <= 0)
                {
                    break;
                }

                MatrixChannelInfo channel = channelInfoList[channelInfoList.Count - 1];
                // Handlers come off before InputSignal is cleared below. Clearing it therefore
                // triggers no redraw or relink through channel_PropertyChanged or the algorithm
                // handler.
                UnRegisterEvent(channel);
                if (channel.Algorithm != null)
                {
                    // The signal is deleted from the channel's algorithm before the reference is
                    // dropped, because afterwards the channel no longer knows which algorithm held
                    // it.
                    channel.Algorithm.DeleteSignal(channel.InputSignal);
                    channel.Algorithm = null;
                }

                if (dhCanvas != null)
                {
                    dhCanvas.RemoveChannel(channel.Index.ToString());
                }

                // Clearing through the InputSignal setter also resets the channel's name, serial
                // and type before the channel leaves the list.
                channel.InputSignal = null;
                channelInfoList.Remove(channel);
            }
        }

        /// <summary>
        /// 刷新图表
        /// </summary>
        public void RefreshChat()
        {
            if (dhCanvas == null || ChannelInfoList == null)
            {
                return;
            }

            foreach (MatrixChannelInfo channel in ChannelInfoList)
            {
                // Redraws every channel: unassigned channels in gray, the others in their signal's
                // colour.
                dhCanvas.SetChannelInfo(channel.Index.ToString(), channel.XCoordValue, channel.YCoordValue, channel.InputSignal == null ? Color.Gray.ToArgb() : channel.InputSignal.GetColor());
            }
        }

        /// <summary>
        /// 去掉图表的显示
        /// </summary>
        public void ClearChat()
        {
            if (dhCanvas == null || ChannelInfoList == null)
            {
                return;
            }

            foreach (MatrixChannelInfo channel in ChannelInfoList)
            {
                // Points are removed by the same Index text they were drawn with; the channel list
                // itself is left intact.
                dhCanvas.RemoveChannel(channel.Index.ToString());
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="node"></param>
        public override void Save(XmlElement node)
        {
            base.Save(node);
            // The coordinate system and octave type are written as children of node after whatever
            // base.Save writes, followed by one ChannelList element per channel.
            ExtFun.AddChild(node, coordSystemStr, coordSystem);
            ExtFun.AddChild(node, octaveTypeStr, octaveType);
            BuilderSourceInfo(node);
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="childNode"></param>
        public override void Load(XmlNode childNode)
        {
            // Reads its own elements first and ignores any others; base.Load then receives the
            // same node.
            foreach (XmlNode node in childNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case coordSystemStr:
                        // The coordinate system goes straight into the field, so neither the chart
                        // nor any listener hears of it.
                        coordSystem = ExtFun.ToEnum<CoordSystem>(node.InnerText);
                        break;
                    case inputCountStr:
                        // InputCount is also written to the field only, so no channels are built
                        // here; the saved channels come from LoadChannelInfo instead.
                        inputCount = ExtFun.ToInt(node.InnerText);
                        break;
                    case octaveTypeStr:
                        // OctaveType goes through its setter, which resets the frequency lists and
                        // range. This happens before base.Load, which then reads the node with
                        // these values already in place.
                        OctaveType = ExtFun.ToEnum<OCTAVE_TYPE>(node.InnerText);
                        break;
                    default:
                        break;
                }
            }
            base.Load(childNode);
            // Channels are read last, after base.Load, from the ChannelList children of the same
            // node.
            LoadChannelInfo(childNode);
        }

        /// <summary>
        /// 保存通道 信息
        /// </summary>
        /// <param name="node"></param>
        private void BuilderSourceInfo(XmlElement node)
        {
            // Nothing is written for a null or empty list, and Load then finds no ChannelList
            // elements.
            if (channelInfoList != null && channelInfoList.Count > 0)
            {
                foreach (MatrixChannelInfo channel in channelInfoList)
                {
                    // Each channel becomes its own element, created from node's owning document.
                    // Its signal is recorded only by serial, not as an object.
                    XmlElement cNode = node.OwnerDocument.CreateElement(channelStr);
                    ExtFun.AddChild(cNode, signalSerStr, channel.ChannaleSerial);
                    ExtFun.AddChild(cNode, testIDStr, channel.TestNumber);
                    ExtFun.AddChild(cNode, testDesStr, channel.TestDescription);
                    ExtFun.AddChild(cNode, xCoordStr, channel.XCoordValue);
                    ExtFun.AddChild(cNode, yCoordStr, channel.YCoordValue);
                    // Index is saved so that chart keys and numbering survive a reload.
                    ExtFun.AddChild(cNode, XML_INDEX, channel.Index);
                    node.AppendChild(cNode);
                }
            }
        }

        /// <summary>
        /// 加载通道信息
        /// </summary>
        /// <param name="node"></param>
        private void LoadChannelInfo(XmlNode node)
        {
            XmlNodeList nodes = node.SelectNodes(channelStr);
            if (nodes != null && nodes.Count > 0)
            {
                // Loaded channels are appended to any channels already in the list; nothing is
                // cleared first.
                if (channelInfoList == null)
                {
                    channelInfoList = new ObservableCollection<MatrixChannelInfo>();
                }
                foreach (XmlNode sNode in nodes)
                {
                    MatrixChannelInfo channel = new MatrixChannelInfo();
                    // Loaded channels take the current algoritm but are neither registered for
                    // events nor drawn here; RegisterEvent and RefreshChat can do that.
                    channel.Algorithm = algoritm;
                    // Unknown child elements are ignored. A missing element leaves that property
                    // at the value a new channel starts with, such as the default test
                    // description.
                    foreach (XmlNode cNode in sNode.ChildNodes)
                    {
                        switch (cNode.Name)
                        {
                            case signalSerStr:
                                channel.ChannaleSerial = cNode.InnerText;
                                break;
                            case testIDStr:
                                channel.TestNumber = cNode.InnerText;
                                break;
                            case testDesStr:
                                channel.TestDescription = cNode.InnerText;
                                break;
                            case xCoordStr:
                                channel.XCoordValue = cNode.InnerText.ToDouble();
                                break;
                            case yCoordStr:
                                channel.YCoordValue = cNode.InnerText.ToDouble();
                                break;
                            case XML_INDEX:
                                channel.Index = cNode.InnerText.ToInt();
                                break;
                        }
                    }
                    channelInfoList.Add(channel);
                }
            }
        }
        #endregion
    }
}
