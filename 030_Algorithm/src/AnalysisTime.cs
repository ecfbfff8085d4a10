/*
 * Manages the time-related acquisition groups of one analysis: it builds hardware groups from
 * integer type codes, loads and links them, and forwards sampling, editing, resampling and
 * playback calls to each group in list order. During loading and sampling it also keeps a side
 * file of computer-clock records; the "ComputerTime" query later uses these records to turn a
 * sample position into a local DateTime. CheckTotalDataCount reconciles the sample counts of the
 * time groups, output groups, digital groups and CAN groups against their files. Several loops use
 * `as` casts, so groups of the wrong type are skipped without error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Algorithm
{
    /************************************************************************/
    /* 对应时间相关文件的分析文件对象                                       */
    /* 时间相关文件包括：Base,GPS,CAN,InstantIndex,Rennelia,Time        */
    /************************************************************************/
    /// <summary>
    /// 时间文件分析对象
    /// </summary>
    [Serializable]
    public partial class AnalysisTime:Analysis,Common.IAnalysisTime,ITimeAnalysisQuery
    {
        /// <summary>
        /// Public sampling frequency field with a default of 1000; no other code in this class
        /// reads it.
        /// </summary>
        public float m_fltSampleFreq = 1000;
        /// <summary>
        /// 修复通道是否使用其他源作为采样来源
        /// </summary>
        private bool m_bRepairChnUseOtherMacChn = true;
        //存储元素的基本位置
        private Dictionary<int, int> m_BufferIndex;
        
        //计算机时间
        private List<ComputerTime> m_ComputerTimes;
        //计算机时间的保存文件
        private SourceDataOperator m_ComputerFile;

        public long m_nSaveCount;
        public AnalysisTime()
            : base()
        {
            m_BufferIndex = new Dictionary<int, int>();
            // Fixes the method-type identifier of this analysis kind to a constant GUID-format
            // string.
            m_AnalysisMethodType = "437EBEBE-DD9B-4F54-96AC-752878ED376B";
        }
        /// <summary>
        /// 获取文件名
        /// </summary>
        /// <returns></returns>
        public override string GetFileName()
        {
            // Returns a constant name, so every instance reports the same file name.
            return "AnalysisTime";
        }
        public override void Init(XmlNode analysiscfgnode)
        {
            // Reads the repair flag before calling base.Init. An empty string, non-numeric text or
            // any number other than 0 leaves the flag at its default of true.
            if (m_Query != null)
            {
                string strIsRepair = m_Query.GetDataValue("IsRepairChnUseOtherMac");
                int nValue;
                if (!string.IsNullOrEmpty(strIsRepair))
                {
                    if (int.TryParse(strIsRepair, out nValue))
                    {
                        if (nValue == 0)
                        {
                            m_bRepairChnUseOtherMacChn = false;
                        }
                    }
                }    
            }
            // The base configuration is applied only after the flag has been read.
            base.Init(analysiscfgnode);
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="strDirectory">文件夹存储目录</param>
        /// <param name="node">组配置节点</param>
        /// <param name="bNew">用于新建</param>
        /// <param name="bOnLine">用于区别是否是联机加载</param>
        /// <returns></returns>
        public override bool LoadAnalysis(string strDirectory,XmlNode node, bool bNew, bool bOnLine)
        {
            // Groups must be loaded by the base class first, because the repair associations that
            // follow walk the loaded group list.
            bool bResult = base.LoadAnalysis(strDirectory,node, bNew, bOnLine);

            InitAssicateRepairChnSignal();

            // The computer-time file is only read for offline loads, and only when the query value
            // "ComputerTime" parses to 1. Any other value leaves the previously held records
            // untouched.
            if (!bOnLine)
            {
                //如果不是联机查询，这需要加载时间
                if (m_Query != null)
                {
                    string strCompTime = m_Query.GetDataValue("ComputerTime");
                    int nSendComputTime;
                    if (int.TryParse(strCompTime, out nSendComputTime))
                    {
                        if (nSendComputTime == 1)
                        {
                            //需要打开文件
                            if (m_ComputerTimes == null)
                            {
                                m_ComputerTimes = new List<ComputerTime>();
                            }
                            if (m_ComputerFile == null)
                            {
                                m_ComputerFile = new SourceDataOperator();
                            }
                            // Closes any handle left over from an earlier load before the
                            // parameters are reset and the file is reopened.
                            m_ComputerFile.CloseFile();
                            m_ComputerFile.SetParam(m_SampleDataCollect, 8, 1024,
                                1000, 1, 0);
                            if (m_ComputerFile.OpenFile(strDirectory, "AbTime", "time", false, false, true))
                            {
                                // Records are cleared only after the file opens successfully, so a
                                // failed open keeps the records that were already there.
                                m_ComputerTimes.Clear();
                                int nTotalCount = m_ComputerFile.GetTotalStaticCount();
                                byte[] bytes;
                                // Reads every stored record from index 0 in one call. The loop
                                // uses the returned count, not nTotalCount, so a short read only
                                // yields fewer records.
                                int nCount = m_ComputerFile.ReadStaticData(0, 0, nTotalCount, out bytes);
                                // Each record takes 16 bytes: bytes 4–7 hold pos, 8–11 abTime and
                                // 12–15 millionTime, and the first 4 bytes are not read. For
                                // example, record 2 starts at byte 32, so its pos is read at
                                // offset 36.
                                int nOneSize = 4 * 4;
                                for (int i = 0; i < nCount; i++)
                                {
                                    ComputerTime tempTime = new ComputerTime();
                                    tempTime.pos = BitConverter.ToInt32(bytes, i * nOneSize + 4);
                                    tempTime.abTime = (int)ObjectBytesMutualConvert.BytesToObject(bytes, i * nOneSize + 8, 4, typeof(int));
                                    tempTime.millionTime = (int)ObjectBytesMutualConvert.BytesToObject(bytes, i * nOneSize + 12, 4, typeof(int));
                                    m_ComputerTimes.Add(tempTime);
                                }
                            }
                            // The file is closed whether or not the open succeeded, so no handle
                            // stays open after loading.
                            m_ComputerFile.CloseFile();
                        }
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// 从源分析对象拷贝对象
        /// </summary>
        /// <param name="passparam"></param>
        /// <param name="strDirectory"></param>
        /// <param name="bNew"></param>
        /// <returns></returns>
        public override Analysis Clone(PassParam passparam, string strDirectory, bool bNew)
        {
            // The base clone copies the groups; the repair associations are then rebuilt on the
            // copy so that they refer to the new instance's groups.
            AnalysisTime time = base.Clone(passparam, strDirectory, bNew) as AnalysisTime;
            time.InitAssicateRepairChnSignal();
            return time;
        }
        /// <summary>
        /// 检测通道
        /// </summary>
        /// <param name="sampleinfo">Sampleinfo</param>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);

            // Runs after the base preparation, before any computer-time file is opened.
            GetGroupIDDicBufferIndex();
            //如果不是示波采样
            if (!sampleinfo.m_IsScopeSample)
            {
                // The computer-time file is only opened for writing during non-scope sampling with
                // computer time enabled. Here the first flag to OpenFile is true, while
                // LoadAnalysis passes false.
                if (sampleinfo.m_bComputerTime)
                {
                    if (m_ComputerTimes == null)
                    {
                        m_ComputerTimes = new List<ComputerTime>();
                    }
                    if (m_ComputerFile == null)
                    {
                        m_ComputerFile = new SourceDataOperator();
                    }
                    if (m_ComputerFile != null)
                    {
                        m_ComputerFile.CloseFile();
                        m_ComputerFile.SetParam(m_SampleDataCollect, 8, 1024,
                                1000, 1, 0);
                        m_ComputerFile.OpenFile(sampleinfo.m_Dir, "AbTime", "time", true, false, true);
                    }
                }
            }
            // The in-memory records are cleared on every sample start, scope sampling included, so
            // queries made while sampling see no old positions.
            if (m_ComputerTimes != null)
            {
                m_ComputerTimes.Clear();
            }
        }
        /// <summary>
        /// 采样停止时
        /// </summary>
        public override void StopSample()
        {
            base.StopSample();
            if (m_ComputerFile != null)
            {
                // Releases the computer-time file opened in PrepareSample; the in-memory records
                // are kept.
                m_ComputerFile.CloseFile();
            }
        }
        /// <summary>
        /// 创建组
        /// </summary>
        /// <param name="grouptype"></param>
        public override Group CreateGroup(int grouptype)
        {
            Group group = null;
            // Maps each integer group-type code to a concrete group class. An unknown code returns
            // null and adds nothing. For example, code 3 builds a GPSGroup and code 22 builds an
            // NIOutDataGroup.
            switch (grouptype)
            {
                case 0:
                    group = CreateGroup<TimeGroup>(null);
                    break;
                case 1:
                    group = CreateGroup<RenneliaGroup>(null);
                    break;
                case 4:
                    group = CreateGroup<SignalSourceGroup>(null);
                    break;
                case 3:
                    group = CreateGroup<GPSGroup>(null);
                    break;
                case 2:
                    group = CreateGroup<CANGroup>(null);
                    break;
                case 6:
                    group = CreateGroup<IOGroup>(null);
                    break;
                case 5:
                    group = CreateGroup<PulseCounterGroup>(null);
                    break;
                case 7:
                    group = CreateGroup<VideoGroup>(null);
                    break;
                case 8:
                    group = CreateGroup<AudioGroup>(null);
                    break;
                case 9:
                    group = CreateGroup<OutDataGroup>(null);
                    break;
                case 12:
                    group =  CreateGroup<ValrolorOutDataGroup>(null);
                    break;
                case 22:
                    group = CreateGroup<NIOutDataGroup>(null);
                    break;
                case 10:
                    group = CreateGroup<DigitalGroup>(null);
                    break;
                case 11:
                    group = CreateGroup<WiFiGroup>(null);
                    break;
                case 13:
                    group = CreateGroup<ForceSignalSourceGroup>(null);
                    break;
                case 15:
                    group = CreateGroup<PCI1553Group>(null);
                    break;
                case 14:
                    group = CreateGroup<MICGroup>(null);
                    break;
                case 16:
                    group = CreateGroup<ValrolorIOGroup>(null);
                    break;
                case 17:
                    group = CreateGroup<OutStatGroup>(null);
                    break; 
                case 18:
                    group = CreateGroup<RS422Group>(null);
                    break;
                case 19:
                    group = CreateGroup<PWMGroup>(null);
                    break;
                case 20:
                    group = CreateGroup<TorqueGroup>(null);
                    break;
                case 21:
                    group = CreateGroup<FlexRayGroup>(null);
                    break;
                default:
                    break;
            }
            return group;
        }
        public T CreateGroup<T>(Channel.ChannelGroup channelgroup) where T:HardWareGroup
        {
            // Activator.CreateInstance<T> needs a public parameterless constructor on T. The group
            // is initialised, then optionally bound to a hardware channel group, and only then
            // added to the list.
            T group = Activator.CreateInstance<T>();
            InitGroup(group);
            // When null is passed, as every call from the switch above does, the hardware binding
            // step is skipped.
            if (channelgroup != null)
            {
                group.InitHardGroup(channelgroup);
            }
            AddGroup(group);
            return group;
        }

        protected void InitAssicateRepairChnSignal()
        {
            // Only groups with GroupType 0 that really are TimeGroup instances receive this
            // analysis so they can set up their repair-signal links.
            m_BufferIndex.Clear();
            //查找
            for (int i = 0; i < Groups.Count; i++)
            {
                if (Groups[i].GroupType == 0)
                {
                    TimeGroup timeGroup = Groups[i] as TimeGroup;
                    if (timeGroup != null)
                    {
                        //只有支持修复
                        timeGroup.InitAssicateRepairSignal(this);
                    }
                }
            }      
        }
        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="node"></param>
        /// <param name="strDirectory"></param>
        /// <param name="bNew"></param>
        /// <param name="bOnLine"></param>
        /// <returns></returns>
        public bool LoadAnalysisEx(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // The online flag and directory are set before the null check, so they change even
            // when loading fails.
            m_IsOnLine = bOnLine;
            //分析对象所属的目录
            SetDir(strDirectory);
            if (node == null)
            {
                return false;
            }
            else
            {
                XmlNode childnode = null;
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    childnode = node.ChildNodes[i];
                    if (childnode.Name == "Group")//获取每个组
                    {
                        XmlNode groupTypeNode = childnode.Attributes.GetNamedItem("GroupType");
                        XmlNode ipNode = childnode.SelectSingleNode("MacineIP");
                        XmlNode channelIDNode = childnode.SelectSingleNode("GroupChannelID");
                        XmlNode assicateInstrumentNode = childnode.SelectSingleNode( "AssicateInstrument");

                        // A Group element is only used when it has the GroupType attribute and
                        // both the MacineIP and GroupChannelID child elements. Numbers that fail
                        // to parse become 0.
                        if (groupTypeNode != null && ipNode != null && channelIDNode != null)
                        {
                            //转换
                            int nGroupType;
                            int.TryParse(groupTypeNode.InnerText, out nGroupType);
                            //解析IP
                            string strIP = ipNode.InnerText;
                            //解析通道组ID
                            int nChannelID;
                            int.TryParse(channelIDNode.InnerText, out nChannelID);

                            // Defaults to true when the element is absent. If the element is
                            // present but not "true"/"false", bool.TryParse sets it to false.
                            bool associateInstrument = true;
                            if (assicateInstrumentNode != null)
                            {
                                bool.TryParse(assicateInstrumentNode.InnerText,out associateInstrument);
                            }

                            HardWareGroup group = null;
                            // An empty IP means the group is looked up by channel-group ID and
                            // type; a non-empty IP means it is looked up by IP and type instead.
                            if (string.IsNullOrEmpty(strIP))
                            {
                                //查找
                                group = FindGroup<HardWareGroup>(nChannelID, strIP, associateInstrument, nGroupType);
                            }
                            else
                            {
                                group = FindGroupBaseChannelGroupIP<HardWareGroup>(strIP, nGroupType, associateInstrument);
                            }
                            //加载组
                            if (group != null)
                            {
                                // Only groups that already exist in this analysis are loaded; XML
                                // entries without a match are ignored.
                                group.LoadGroupEx(childnode, strDirectory, bNew, bOnLine);
                            }   
                        }
                    }
                }
                // Marked as read successfully even when no Group entry matched an existing group.
                m_IsReadSucess = true;
                return true;
            }
        }
        /// <summary>
        /// 获取所有的时间通道组
        /// </summary>
        /// <returns></returns>
        public List<Channel.Channel_Key_Value> GetAllTimeGroupFilePathAndOffset(long ntotalcount)
        {
            List<Channel.Channel_Key_Value> lstKeyValue = new List<Channel.Channel_Key_Value>();
            // Adds one path/offset entry for each group of type 0, 22, 12 or 16, in list order;
            // groups of any other type contribute nothing. For types 22, 12 and 16 the cast result
            // is used directly.
            for (int i = 0; i < m_Groups.Count; i++)
            {
                switch (m_Groups[i].GroupType)
                {
                    case 0:  //时间通道
                        {
                            //获取存储路径              
                            TimeGroup timegroup = m_Groups[i] as TimeGroup;
                            if (timegroup != null)
                            {
                                Channel.Channel_Key_Value pathandoffset = timegroup.GetFilePathAndOffset(ntotalcount);
                                lstKeyValue.Add(pathandoffset); 
                            }
                            break;    
                        }
                    case 22:
                        {
                            NIOutDataGroup groupOut = m_Groups[i] as NIOutDataGroup;
                            Channel.Channel_Key_Value pathandoffset = groupOut.GetFilePathAndOffset(ntotalcount);
                            lstKeyValue.Add(pathandoffset);
                            break;
                        }
                    case 12:
                        {
                            ValrolorOutDataGroup groupOut = m_Groups[i] as ValrolorOutDataGroup;
                            Channel.Channel_Key_Value pathandoffset = groupOut.GetFilePathAndOffset(ntotalcount);
                            lstKeyValue.Add(pathandoffset);
                            break;
                        }
                    case 16:
                        {
                            ValrolorIOGroup groupIO = m_Groups[i] as ValrolorIOGroup;
                            Channel.Channel_Key_Value pathandoffset = groupIO.GetFilePathAndOffset(ntotalcount);
                            lstKeyValue.Add(pathandoffset);
                            break;
                        }
                }
            }
            return lstKeyValue;
        }
        public void OpenOrCloseTimeFile(bool bOpen)
        {
            // Opens or closes the files of every TimeGroup in the list, whether or not it is
            // valid.
            for (int i = 0; i < m_Groups.Count; i++)
            {
                //获取时间分组
                TimeGroup  group = m_Groups[i] as TimeGroup;
                if (group != null)
                {
                    group.OpenOrCloseFile(bOpen);
                }
            }
        }
        /// <summary>
        /// 检测所有分组的数据总数
        /// </summary>
        /// <param name="groupchannelmanage"></param>
        /// <returns></returns>
        public bool CheckTotalDataCount(Channel.GroupChannelManage groupchannelmanage,out float sampleFreq, out long  nRightTotalDataCount)
        {
            // Returns true when at least one valid time group produced a count from its file.
            // sampleFreq and nRightTotalDataCount start at 1000 and 0.
            bool bExistTimeSignalFile = false;
            nRightTotalDataCount = 0;
            sampleFreq = 1000;
            List<CheckInfo> lstCheck = new List<CheckInfo>();
            CheckInfo checkInfo = null;
            List<Channel.ChannelGroup> groups = groupchannelmanage.GetAllChannelGroup();
            //先获得最大分组文件
            int nChnSet = 0;
            for (; nChnSet < groups.Count; nChnSet++)
            {
                // Channel groups that need reback data are skipped, and only their matching
                // TimeGroup (type 0) is examined.
                if (!groups[nChnSet].IsNeedRebackData())
                {
                    //查找时间分组
                    TimeGroup timegroup = FindGroup<TimeGroup>(groups[nChnSet], 0);
                    if (timegroup != null)
                    {
                        float fltGroupFreq;
                        long nGroupTotalCount;
                        //回溯构造时校验是通过读取文件获取，否则通过本组的总数
                        if (timegroup.IsValid() && timegroup.GetMaxDataCountBaseFile(out fltGroupFreq, out nGroupTotalCount))
                        {
                            bExistTimeSignalFile = true;

                            // Duration in seconds from the first to the last sample. For example,
                            // 10001 samples at 1000 Hz give 10.0 s.
                            double dbTime = (nGroupTotalCount - 1) / fltGroupFreq;
                            checkInfo = new CheckInfo();
                            checkInfo.timegroup = timegroup;
                            checkInfo.nTotalCount = nGroupTotalCount;
                            checkInfo.fltSampleFreq = fltGroupFreq;
                            checkInfo.dbTime = dbTime;
                            checkInfo.bValid = true;
                            lstCheck.Add(checkInfo);
                            // Keeps the group with the longest duration. The current best is
                            // measured as count / frequency, so 10001 at 1000 Hz counts as 10.001
                            // s. If a group set sampleFreq to 0, the next group replaces it
                            // unconditionally.
                            if (sampleFreq != 0)
                            {
                                if (dbTime > nRightTotalDataCount / sampleFreq)
                                {
                                    nRightTotalDataCount = nGroupTotalCount;
                                    sampleFreq = fltGroupFreq;
                                }
                            }
                            else
                            {
                                nRightTotalDataCount = nGroupTotalCount;
                                sampleFreq = fltGroupFreq;
                            }

                            // Each group first gets its own count. This may later be overridden by
                            // the shortest group's count when sampling is continuous.
                            timegroup.SetTotalDataCount(fltGroupFreq, nGroupTotalCount);
                        }
                    }
                }
            }
            double dbRightTime = nRightTotalDataCount / sampleFreq;
            //检查除最大以外时间差是否大于10秒
            for (int i = 0; i < lstCheck.Count; i++)
            {
                // Groups whose duration differs from the longest by 10 s or more are marked
                // invalid. For example, with a longest of 10.001 s, a group of 0.0 s is dropped
                // (diff 10.001) but one of 2.0 s stays (diff 8.001).
                if (Math.Abs(lstCheck[i].dbTime - dbRightTime) >= (10.0))
                {
                    lstCheck[i].bValid = false;
                }
            }
            //检查时间最小的
            checkInfo = null;
            bool bFind = false;
            // Among the groups still valid, selects the one with the shortest duration; on a tie
            // the earlier group in the list is kept.
            for (int i = 0; i < lstCheck.Count; i++)
            {
                if (lstCheck[i].bValid)
                {
                    if (!bFind)
                    {
                        checkInfo = lstCheck[i];
                        bFind = true;
                    }
                    else
                    {
                        if (checkInfo.dbTime > lstCheck[i].dbTime)
                        {
                            checkInfo = lstCheck[i];
                        }
                    }
                }
            }
            if (bFind)
            {
                // Only in continuous sampling are all valid groups trimmed to the shortest group's
                // count and frequency, and the outputs switched to it. Example: a 10001 @ 1000 Hz
                // group and a 4001 @ 2000 Hz group both end at 4001 @ 2000 Hz.
                if (groupchannelmanage.IsContinueSample())
                {
                    for (int i = 0; i < lstCheck.Count; i++)
                    {
                        if (lstCheck[i].bValid)
                        {
                            lstCheck[i].timegroup.SetTotalDataCount(checkInfo.fltSampleFreq, checkInfo.nTotalCount);
                        }
                    }
                    nRightTotalDataCount = checkInfo.nTotalCount;
                    sampleFreq = checkInfo.fltSampleFreq;
                }
            }
            //这里查找修正输出总数
            List<Channel.ChannelGroup> groupsOut = groupchannelmanage.GetAllOutDataSourceChnGroup();
            // Output data groups are matched by the kind of output channel present, checked in
            // this order: 9, 12, 22, then the Valrolor IO type 16. Only the first match is used.
            for (int i = 0; i < groupsOut.Count; i++)
            {
                OutDataGroup outDataGroup = null;
                if (groupsOut[i].IsExistDHCOutDataChn())
                {
                    outDataGroup = FindGroup<OutDataGroup>(groupsOut[i], 9);
                }
                else if (groupsOut[i].IsExistValrolorOutDataChn())
                {
                    outDataGroup = FindGroup<OutDataGroup>(groupsOut[i], 12);
                }
                else if (groupsOut[i].IsExistNIOutDataChn())
                {
                    outDataGroup = FindGroup<OutDataGroup>(groupsOut[i], 22);
                }
                else if (groupsOut[i].IsExistValrolorIOChn())
                {
                    // The Valrolor IO branch sets its own count here and does not go through the
                    // OutDataGroup path below.
                    ValrolorIOGroup ioGroup = FindGroup<ValrolorIOGroup>(groupsOut[i], 16);
                    if(ioGroup != null)
                    {
                        long nOutTotalDataCount;
                        if (ioGroup.GetMaxDataCountBaseFile(out nOutTotalDataCount))
                        {
                            ioGroup.SetTotalDataCount(nOutTotalDataCount);
                        }

                    }
                }
                // Output groups take their count from their own file, independent of the
                // time-group result above.
                if (outDataGroup != null)
                {
                    long nOutTotalDataCount;
                    if (outDataGroup.GetMaxDataCountBaseFile(out nOutTotalDataCount))
                    {
                        outDataGroup.SetTotalDataCount(nOutTotalDataCount);
                    }
                }
            }
            // Digital groups, and failing that CAN groups, also refresh their totals from their
            // files; each one keeps its own count.
            for (int i = 0; i < m_Groups.Count; i++)
            {
                DigitalGroup group = m_Groups[i] as DigitalGroup;
                if (group != null)
                {
                    //回溯编辑下获取
                    long temptotalcount;
                    if (group.GetMaxDataCountBaseFile(out temptotalcount))
                    {
                        group.SetTotalDataCount(temptotalcount);
                    }
                }
                else
                {
                    //这里添加CAN信号
                    CANGroup can = m_Groups[i] as CANGroup;
                    if (can != null)
                    {
                        long temptotalcount;
                        if (can.GetMaxDataCountBaseFile(out temptotalcount))
                        {
                            can.SetTotalDataCount(temptotalcount);
                        }
                    }
                }
            }
            return bExistTimeSignalFile;
        }

        /// <summary>
        /// 截取多个文件
        /// </summary>
        /// <param name="nInstantIndex"></param>
        /// <param name="dbStart"></param>
        /// <param name="dbEnd"></param>
        /// <param name="bInner"></param>
        /// <param name="eventstring"></param>
        public bool Intercept(int nInstantIndex, double dbStart, double dbEnd, bool bInner, Action<string> eventstring)
        {
            // Cutting only happens when bInner is true; otherwise nothing is done. The method
            // returns true in both cases.
            if (bInner)
            {
                //截取文件
                for (int i = 0; i < Groups.Count; i++)
                {
                    HardWareGroup group = Groups[i] as HardWareGroup;
                    if (group != null)
                    {
                        if (group.IsValid())
                        {
                            group.Intercept(nInstantIndex, dbStart, dbEnd, bInner, eventstring);
                        }
                    }
                }
            }
            return true;
        }
        //截取多个文件
        public bool IntercepteRunOwnData(float fltSampleFreq, List<DATAPOS> lstPos, Action<string> eventstring)
        {
            // Forwards the list of positions to every valid hardware group. The result is always
            // true, whatever the groups report.
            for (int i = 0; i < Groups.Count; i++)
            {
                HardWareGroup group = Groups[i] as HardWareGroup;
                if (group != null)
                {
                    if (group.IsValid())
                    {
                        group.IntercepteOwnData(fltSampleFreq, lstPos, eventstring);                        
                    }
                }
            }
            return true;
        }
        public bool DeleteData(float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            // 删除文件
            for (int i = 0; i < Groups.Count; i++)
            {
                HardWareGroup group = Groups[i] as HardWareGroup;
                if (group != null)
                {
                    if (group.IsValid())
                    {
                        group.DeleteData(fltSampleFreq, dbStart, dbEnd, eventstring);
                    }
                }
            }
            return true;
        }
        public bool DeleteOwnData(float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            //删除文件
            for (int i = 0; i < Groups.Count; i++)
            {
                HardWareGroup group = Groups[i] as HardWareGroup;
                if (group != null)
                {
                    if (group.IsValid())
                    {
                        group.DeleteOwnData(fltSampleFreq, dbStart, dbEnd, eventstring);
                    }
                }
            }
            return true;
        }
        public bool DeleteData(float fltSampleFreq, List<Start_End> lstStartEnd, Action<string> eventstring)
        {
            //删除文件
            for (int i = 0; i < Groups.Count; i++)
            {
                HardWareGroup group = Groups[i] as HardWareGroup;
                if (group != null)
                {
                    if (group.IsValid())
                    {
                        group.DeleteData(fltSampleFreq, lstStartEnd, eventstring);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 续采合并
        /// </summary>
        /// <param name="analysisTime"></param>
        /// <param name="saveStartPos"></param>
        public bool CombineData(AnalysisTime analysisTime,long saveStartPos)
        {
            // The two analyses must hold the same number of groups. Each group is then merged with
            // the first source group of the same GroupType, starting at saveStartPos.
            if(Groups.Count != analysisTime.Groups.Count)
            {
                return false;
            }
            for(int i =0; i < Groups.Count; i++)
            {
                HardWareGroup group = Groups[i] as HardWareGroup;
                foreach(Group sourcegroup in analysisTime.Groups)
                {
                    if (sourcegroup.GroupType == group.GroupType)
                    {
                        group.CombineData(sourcegroup ,saveStartPos);
                        break;
                    }
                }
            }
            return true;           
        }
        /// <summary>
        /// 转换
        /// </summary>
        /// <param name="fltSourFreq"></param>
        /// <param name="fltReSampleFreq"></param>
        /// <param name="nInstantIndex"></param>
        /// <param name="dbStart"></param>
        /// <param name="dbEnd"></param>
        /// <param name="eventstring"></param>
        public bool ResampleData(float fltSourFreq,float fltReSampleFreq, int nInstantIndex, double dbStart, double dbEnd, bool bAllInstant, bool bContinueSample, Action<string> eventstring)
        {
            // Forwards the source and target frequencies and the range to every valid hardware
            // group. The result is always true.
            for (int i = 0; i < Groups.Count; i++)
            {
                HardWareGroup group = Groups[i] as HardWareGroup;
                if (group != null)
                {
                    if (group.IsValid())
                    {
                        group.ResampleData(fltSourFreq,fltReSampleFreq, nInstantIndex, dbStart, dbEnd, bAllInstant, bContinueSample, eventstring);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 准备开始回溯数据
        /// </summary>
        /// <param name="bKeepSample"></param>
        public void PrePareRebackData(bool bKeepSample)
        {
            // Unlike the editing methods, the reback preparation and end calls reach every
            // hardware group, valid or not.
            for (int i = 0; i < Groups.Count; i++)
            {
                HardWareGroup group = Groups[i] as HardWareGroup;
                if (group != null)
                {              
                    group.PrePareRebackData(bKeepSample);
                    
                }
            }
        }
        /// <summary>
        /// 回溯结束
        /// </summary>
        public void RebackDataEnd()
        {
            for (int i = 0; i < Groups.Count; i++)
            {
                HardWareGroup group = Groups[i] as HardWareGroup;
                if (group != null)
                {                    
                    group.RebackDataEnd();
                }
            }
        }

        /// <summary>
        /// 获取有效时间分组中最小的实例数目
        /// </summary>
        /// <returns></returns>
        public int GetInstantCount()
        {
            // Returns the smallest instant count among the valid time groups, or 0 when there are
            // none. For example, counts 5, 3 and 7 give 3.
            bool bFind = false;
            int nInstantTotal = 0;
            for (int i = 0; i < Groups.Count; i++)
            {
                //只有时间分组需要处理
                TimeGroup timeGroup = Groups[i] as TimeGroup;
                if (timeGroup != null)
                {
                    if (timeGroup.IsValid())
                    {
                        int nCount = timeGroup.GetInstantCount();
                        if (bFind)
                        {
                            if (nInstantTotal > nCount)
                            {
                                nInstantTotal = nCount;
                            }
                        }
                        else
                        {
                            nInstantTotal = nCount;
                            bFind = true;
                        }
                    }   
                }
            }
            return nInstantTotal;
        }
        /// <summary>
        /// 关联对象
        /// </summary>
        /// <param name="analysis"></param>
        /// <returns></returns>
        public override bool LinkAssicate(Analysis analysis)
        {
            // Checks are made group by group in this order: same group count, hardware group, a
            // matching group in the other analysis, same parameters, then a successful link. The
            // first failure returns false.
            AnalysisTime time = analysis as AnalysisTime;
            //检测组数目是否一致
            if (m_Groups.Count != time.m_Groups.Count)
            {
                return false;
            }
            //检测每组是否可以打开
            for (int i = 0; i < m_Groups.Count; i++)
            {
                HardWareGroup group = m_Groups[i] as HardWareGroup;
                if (group == null)
                {
                    return false;
                }
                HardWareGroup newgroup = time.FindSameHardWareGroup(group);
                if (newgroup == null)
                {
                    return false;
                }
                //检查对象组是否一致(包括回检、采样参数是否一致)
                if (!group.IsSameParamGroup(newgroup))
                {
                    return false;
                }
                //组关联
                if (!group.LinkAssicate(newgroup))
                {
                    return false;
                }                
            }

            // The other analysis is stored only after every group has linked.
            m_AssociateAnalysis = analysis;

            return true;
        }
        //查找相同分组
        private HardWareGroup FindSameHardWareGroup(HardWareGroup check)
        {
            // Returns the first hardware group that IsSameGroup matches, or null when none does.
            HardWareGroup group = null;
            for (int i = 0; i < m_Groups.Count; i++)
            {
                HardWareGroup searchgroup = m_Groups[i] as HardWareGroup;
                if (searchgroup != null)
                {
                    if (searchgroup.IsSameGroup(check))
                    {
                        group = searchgroup;
                        break;
                    }
                }
            }
            return group;
        }
        /// <summary>
        /// 一个采样点完成
        /// </summary>
        public void OneInstantSampleEnd()
        {
            // Notifies every hardware group that one sampling instant has finished.
            for (int i = 0; i < m_Groups.Count; i++)
            {
                HardWareGroup timeGroup = m_Groups[i] as HardWareGroup;
                if (timeGroup != null)
                {
                    timeGroup.OneInstantSampleEnd();
                }
            }
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="paramID"></param>
        /// <param name="outParam"></param>
        /// <param name="param"></param>
        public override bool Query(string paramID, out object outParam, params object[] param)
        {
            // Unknown parameter IDs return false with outParam left null.
            outParam = null;
            bool bResult = false;
            switch (paramID)
            {
                case "ExistGPS":
                    {
                        outParam = IsExistGPSSignal();
                        bResult = true;
                        break;
                    }
                case "ComputerTime":
                    {
                        try
                        {
                            // Expects param[0] to be a boxed long position and param[1] a boxed
                            // float frequency. Wrong types throw on unboxing, and the catch then
                            // returns false.
                            if (m_ComputerTimes != null && m_ComputerTimes.Count > 0)
                            {
                                long nPos = (long)param[0];
                                float fltSamplFreq = (float)param[1];
                                //计算
                                ComputerTime leftdata = null;
                                bool bFind = false;
                                // Looks for the record pair with left.pos ≤ nPos < right.pos. For
                                // example, with records at 0 and 5000 and nPos 2500, the record at
                                // 0 is used. A position before the first record finds nothing.
                                for (int i = 0; i < m_ComputerTimes.Count - 1; i++)
                                {
                                    ComputerTime left = m_ComputerTimes[i];
                                    ComputerTime right = m_ComputerTimes[i + 1];
                                    if (nPos >= left.pos && nPos < right.pos)
                                    {
                                        leftdata = left;
                                        bFind = true;
                                        break;
                                    }
                                }
                                if (!bFind)
                                {
                                    // Positions past the last record use the last record. With a
                                    // single record the loop does not run, so only this branch can
                                    // match.
                                    if (!bFind && nPos > m_ComputerTimes[m_ComputerTimes.Count - 1].pos)
                                    {
                                        leftdata = m_ComputerTimes[m_ComputerTimes.Count - 1];
                                    }
                                }
                                if (leftdata != null)
                                {
                                    // Builds DateTime ticks from abTime seconds (10,000,000 ticks
                                    // each) and millionTime milliseconds (10,000 ticks each), plus
                                    // a fixed tick offset.
                                    long nAbTime = leftdata.abTime * 10000000L + 621355968000000000 + leftdata.millionTime * 10000;
                                    double dbtime = (nPos - leftdata.pos) / fltSamplFreq;

                                    Console.WriteLine("COMPUTER_AB_TIME " + nAbTime + " pos " + nPos + " dbTime " + dbtime);

                                    // The DateTime has unspecified Kind, so ToLocalTime converts
                                    // it as if it were UTC. The time elapsed since the record,
                                    // (nPos − pos) / frequency, is then added. For example, (2500
                                    // − 0) / 1000 adds 2.5 s.
                                    DateTime time = new DateTime(leftdata.abTime * 10000000L + 621355968000000000 + leftdata.millionTime * 10000);
                                    time = time.ToLocalTime();
                                    time = time.AddSeconds(dbtime);
                                    outParam = time;
                                    bResult = true;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            bResult = false;
                        }
                        break;
                    }
                case "GPSTime":
                    {
                        //需要传入通道组，位置
                        long nGPSChnGroupID = (long)param[0];
                        double dbTime = (double)param[1];
                        bool bfind = false;
                        GpsTime gpstime = new GpsTime();
                        // Searches GPS groups (type 3) in list order; every signal in them is cast
                        // to GPSSignal. The search stops at the first signal that returns a time
                        // for dbTime.
                        for (int i = 0; i < Groups.Count; i++)
                        {
                            int nGroupType = Groups[i].GroupType;
                            if (nGroupType == 3)
                            {
                                List<Signal> signals = Groups[i].GetAllDesSignals();
                                foreach(Signal signal in signals)
                                {
                                    GPSSignal gpssignal = (GPSSignal)signal;
                                    bfind = gpssignal.GetGPSTime(dbTime, out gpstime);
                                    if (bfind)
                                    {
                                        break;
                                    }
                                }

                                if (bfind)
                                {
                                    break;
                                }
                            }
                        }
                        if (bfind)
                        {
                            outParam = gpstime;
                        }
                        bResult = bfind;
                        break;
                    }
                case "GPSRelatively":
                    {
                        //需要传入通道组，位置
                        long nGPSChnGroupID = (long)param[0];
                        bool bfind = false;
                        double dbTime = 0;

                        // Same search as GPSTime, but the first argument is passed on to
                        // GetRelativelyTime and the relative time in seconds is returned.
                        for (int i = 0; i < Groups.Count; i++)
                        {
                            int nGroupType = Groups[i].GroupType;
                            if (nGroupType == 3)
                            {
                                List<Signal> signals = Groups[i].GetAllDesSignals();
                                foreach (Signal signal in signals)
                                {
                                    GPSSignal gpssignal = (GPSSignal)signal;
                                    bfind = gpssignal.GetRelativelyTime(nGPSChnGroupID, out dbTime);
                                    if (bfind)
                                    {
                                        break;
                                    }
                                }

                                if (bfind)
                                {
                                    break;
                                }
                            }
                        }
                        if (bfind)
                        {
                            outParam = dbTime;
                        }
                        bResult = bfind;
                        break;
                    }
            }
            return bResult;
        }
        /// <summary>
        /// 获取所有时间相关信号的存储对象，保用于回传数据
        /// </summary>
        /// <returns></returns>
        public List<Chn_StoreInfo> GetAllTimeSignalStoreInfo()
        {
            List<Chn_StoreInfo> lstAllSignal = new List<Chn_StoreInfo>();
            List<TimeGroup> lstTimeGroup = new List<TimeGroup>();       //时间分组
            for (int i = 0; i < Groups.Count; i++)
            {
                TimeGroup timeGroup = Groups[i] as TimeGroup;
                // Only valid time groups are collected; they are then sorted with
                // TimeGroup.SortGroup before indices are given out.
                if (timeGroup != null && timeGroup.IsValid())
                {
                    lstTimeGroup.Add(timeGroup);
                }
            }
            lstTimeGroup.Sort(TimeGroup.SortGroup);
            //这里仅添加
            ushort nTimeBufferIndex = 0;
            // Buffer indices run on across groups in sorted order. For example, groups of 3 and 2
            // signals start at index 0 and index 3.
            for (int i = 0; i < lstTimeGroup.Count; i++)
            {
                //获取分组的元素
                List<Chn_StoreInfo> lstAllTimeSignal = lstTimeGroup[i].GetChnStoreInfo(nTimeBufferIndex);
                lstAllSignal.AddRange(lstAllTimeSignal);
                nTimeBufferIndex += (ushort)lstAllTimeSignal.Count;
            }
            return lstAllSignal;          
        }

        public Signal FindSignalBaseChnKey(Chn_StoreInfo key)
        {
            // Only keys with signal type 1 are looked up here; any other type returns null at
            // once.
            if (key.m_SignalType != 1)
            {
                return null;
            }
            //时间信号有效有点麻烦，必须组合查找，这里仅适合回传数据
            for (int i = 0; i < Groups.Count; i++)
            {
                TimeGroup group = Groups[i] as TimeGroup;
                if (group != null && group.IsValid())
                {
                    // The first valid time group whose channel-group ID matches the key decides
                    // the result, even if that group does not find the signal.
                    if (group.GetChannelGroupID() == key.m_GroupChannelID)
                    {
                        //组查找信号
                        return group.FindTimeSignalBaseChnKey(key);
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 获取一秒中需要字节数
        /// </summary>
        /// <returns></returns>
        public long GetOneSecondNeedSize()
        {
            // Sums the bytes per second of every hardware group, including groups that are not
            // valid.
            long templong = 0;
            for (int i = 0; i < Groups.Count; i++)
            {
                HardWareGroup group = Groups[i] as HardWareGroup;
                if (group != null)
                {
                    templong += group.GetOneSecondNeedSaveBytes();
                }
            }
            return templong;
        }
        /// <summary>
        /// 读取数据
        /// </summary>
        public int ReadAllData(out List<string> lstSignalName, out List<float[]> desData, out double[] xData)
        {
            lstSignalName = new List<string>();
            desData = new List<float[]>();
            xData = null;

            int nDataCount = 0;

            // Reads only groups of type 0 and treats each as a TimeGroup. Names and data from
            // every such group are appended together.
            for (int i = 0; i < Groups.Count; i++)
            {
                int nType = Groups[i].GroupType;
                if (nType != 0)
                {
                    continue;
                }                
                TimeGroup timeGroup = Groups[i] as TimeGroup;             

                List<string> tempsignalname;
                List<float[]> templstddata;
                double[] tempxdata;
                int nTotalCount = timeGroup.ReadAllData(out tempsignalname, out templstddata, out tempxdata);

                // The returned count is the smallest non-zero group count, and xData comes from
                // that group. For example, counts 500 then 300 give 300. A leading 0 is replaced
                // by the next non-zero count.
                if (nDataCount == 0 || (nDataCount > nTotalCount && nTotalCount != 0))
                {
                    nDataCount = nTotalCount;
                    xData = tempxdata;
                }

                lstSignalName.AddRange(tempsignalname);
                desData.AddRange(templstddata);
            }

            // With no time groups, xData becomes an empty array instead of null.
            if (xData == null)
            {
                xData = new double[0];
            }
            return nDataCount;
        }
        /// <summary>
        /// 通过通道创建信号量
        /// </summary>
        /// <param name="channelgroupmanage"></param>
        public void CreateAllSignal(Channel.GroupChannelManage channelgroupmanage)
        {
            // Removes all groups first, so the update rebuilds the groups entirely from the
            // channel manager.
            DelAllGroup();
            //创建分组
            UpdateAllSignal(channelgroupmanage);
        }
        /// <summary>
        /// 删除输出通道
        /// </summary>
        public void DelOutGoup()
        {
            // Output groups are gathered first and removed afterwards, because removing from
            // m_Groups inside the foreach would break the enumeration.
            List<Group> lstGroups = new List<Group>();
            foreach (Group group in m_Groups)
            {
                if (group as OutDataGroup != null)
                {
                    group.DelGroup();
                    lstGroups.Add(group);
                }
                if (group as OutStatGroup != null)
                {
                    group.DelGroup();
                    lstGroups.Add(group);
                }
            }
            for (int i = 0; i < lstGroups.Count; i++)
            {
                m_Groups.Remove(lstGroups[i]);
            }
        }
    }
}
