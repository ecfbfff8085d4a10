/*
 * Holds one analysis: an ordered list of Group objects and an optional CustomLink, stored in a
 * sub-directory with a .dhas index file. Most operations are passed to every group in list order.
 * A typical run is: construct, call Init to bind the configuration node, call LoadAnalysis or
 * Clone to set the directory and build groups, call SetCollect and PrepareSample before sampling,
 * then StopSample, SaveAnaLysis and CloseAnalysis. InitGroup hands a group this analysis's shared
 * references, so those fields must be set before it runs. A linked associate analysis receives
 * sample times and stores data while online; a separate project-level analysis serves the Prj*
 * group methods.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.IO;


namespace Algorithm
{
    /// <summary>
    /// Abstract base for analyses. Derived classes supply CreateGroup, which builds a group for a
    /// numeric type, and GetFileName, which names both the analysis sub-directory and its index
    /// file.
    /// </summary>
    [Serializable]
    public abstract class Analysis : ILookupSignal, ILinkServer
    {
        /// <summary>
        /// Names used in the analysis XML. SaveAnaLysis writes AnalysisType as an attribute and one
        /// Group element per group; LoadAnalysis reads back only the Group children.
        /// </summary>
        public const string XML_ANALYSIS = "Analysis";
        public const string XML_ANALYSIS_TYPE = "AnalysisType";
        public const string XML_GROUP = "Group";

        /// <summary>
        /// AnalysisVer is written from m_AnalysisVersion on save. CustomLink names the child
        /// element that holds the link's state: it is created on save and found with
        /// SelectSingleNode on load.
        /// </summary>
        protected const string XML_ANALYSIS_VERSION = "AnalysisVer";
        protected const string XML_CUSTOMLINK       = "CustomLink";

        /// <summary>
        /// Created in the constructor and bound to the configuration node by Init. InitGroup hands
        /// this same instance to every group and Clone hands it to every clone, so all of them read
        /// one shared configuration.
        /// </summary>
        public DHQuery m_AlgorithmQuery = null;
        public IQuery m_Query = null;

        protected string m_AnalysisMethodType = "";
        protected string m_AnalysisName = "";
        /// <summary>
        /// Ordered group list. Lookups walk it front to back, so the first matching group wins, and
        /// saved Group elements follow this order.
        /// </summary>
        protected List<Group> m_Groups = null;
        /// <summary>
        /// Online flag. LoadAnalysis and SetAnalysisOnLineStatus set it, InitGroup passes it to new
        /// groups, Clone forces it false on the copy, and GetSaveDataAnalysis reads it.
        /// </summary>
        protected bool m_IsOnLine = false;

        /// <summary>
        /// Set by SetDir to the index file path, which is m_AnalysisDir joined with GetFileName()
        /// plus ".dhas".
        /// </summary>
        protected string m_AnalysisPath = "";                               /// 文件名称全路径
        /// <summary>
        /// Set by SetDir to the parent directory joined with GetFileName(). Groups receive it in
        /// InitGroup and LoadAnalysis.
        /// </summary>
        protected string m_AnalysisDir = "";                                /// 文件路径

        /// <summary>
        /// Set by LinkAssicate once every group pairs up, or on the source by Clone when
        /// passParam.isAssciate is set. SetSampleTime forwards to it, GetSaveDataAnalysis returns
        /// it while online, and ClearAssicate resets it.
        /// </summary>
        protected Analysis m_AssociateAnalysis = null;                      /// 关联分析
        /// <summary>
        /// Project-level analysis that the Prj* methods delegate to. When it is null they return an
        /// empty list, do nothing, or return null. Clone copies the reference unchanged.
        /// </summary>
        protected Analysis m_PrjGroupAnalysis = null;

        /// <summary>
        /// Counter behind CreateGroupID. It starts at 0 and only grows, so the first initialized
        /// group gets ID 1 and the next gets 2; IDs of deleted groups are not reused.
        /// </summary>
        protected int m_GroupIndex = 0;

        /// <summary>
        /// Collectors stored by SetCollect or Clone and passed to each group that InitGroup
        /// prepares.
        /// </summary>
        protected CDataCollect m_SampleDataCollect = null;
        protected EventCollect m_EventCollect = null;

        /// <summary>
        /// Unit list shared by reference with every group through InitGroup and with every clone,
        /// so adding to it is seen by all of them.
        /// </summary>
        public  List<string> m_CanSelUnits = null;

        public ILookupSignal m_OnlineSignalQuery = null;

        public IProject m_Project = null;
        public IAnalysisManage m_AnalysisManage = null;


        /// <summary>
        /// Starts true in the constructor. LoadAnalysis sets it true again when its group loop ends
        /// without an exception and never sets it false.
        /// </summary>
        public bool m_IsReadSucess = false;

        protected int m_AnalysisVersion = 0;                                /// 文件版本信息
        /// <summary>
        /// Last value given to SetSampleTime; GetSampleTime returns it.
        /// </summary>
        private long m_tmTime = 0;
        /// <summary>
        /// Copied from Sample_Info in PrepareSample and reset to true by StopSample. While it is
        /// false, GetSaveDataAnalysis returns null.
        /// </summary>
        protected bool m_IsSaveData = true;
        protected CustomLink m_CustomLink;

        /// <summary>
        /// Clone builds instances with Activator.CreateInstance, so each derived class needs a
        /// public parameterless constructor that leaves the object usable before SetDir and group
        /// creation.
        /// </summary>
        public Analysis()
        {
            m_CanSelUnits = new List<string>();
            m_AlgorithmQuery = new DHQuery();
            m_Groups = new List<Group>();
            m_GroupIndex = 0;
            m_AnalysisVersion = 0;
            m_IsOnLine = false;
            m_IsSaveData = true;

            // CustomLink is abstract: an analysis with links (e.g. AnalysisMath with MathLink) sets
            // its own link in its constructor; every use checks for null. Clone replaces it with a
            // copy bound to the new analysis.
            m_CustomLink = null;
            m_IsReadSucess = true;
        }

        public abstract Group CreateGroup(int groupType);
        public abstract string GetFileName();

        public string AnalysisType
        {
            get { return m_AnalysisMethodType; }
        }

        public List<Group> Groups
        {
            get { return m_Groups; }
        }

        public bool IsOnLine
        {
            get { return m_IsOnLine; }
            set
            {
                m_IsOnLine = value;
            }
        }

        public string AnalysisPath
        {
            get { return m_AnalysisPath; }
        }

        public string AnalysisDir
        {
            get { return m_AnalysisDir; }
        }

        public CustomLink LinkController
        {
            get { return m_CustomLink; }
        }

  
        public void SetPrjAnalysis(Analysis analysis)
        {
            m_PrjGroupAnalysis = analysis;
        }

        /// <summary>
        /// 设置数据管理器
        /// </summary>
        /// <param name="dataCollect"></param>
        /// <param name="eventCollect"></param>
        public void SetCollect(CDataCollect dataCollect, EventCollect eventCollect)
        {
            // The collectors are kept for groups that InitGroup prepares later and are also pushed
            // into the existing groups, so this works whether it is called before or after groups
            // exist.
            m_SampleDataCollect = dataCollect;
            m_EventCollect = eventCollect;
            for (int i = 0; i < Groups.Count; i++)
            {
                Groups[i].SetCollect(dataCollect, eventCollect);
            }
        }


        /// <summary>
        /// 初始化函数
        /// </summary>
        /// <param name="AlgorithmDir"></param>
        public virtual void Init(XmlNode node)
        {
            // The node is bound together with GetFileName(), so a derived GetFileName must already
            // return its value when Init runs.
            m_AlgorithmQuery.SetCfgNode(node, GetFileName());
        }

        /// <summary>
        /// 获取最近使用的分析文件
        /// </summary>
        public string GetAnalysisPath() { return m_AnalysisPath; }

        /// <summary>
        /// 获得算法名称
        /// </summary>
        public virtual string GetName()
        {
            // The base returns an empty name; GetAlgParamDetail uses this value as its heading.
            return "";
        }

        /// <summary>
        /// 设置文件目录
        /// </summary>
        /// <param name="sPath"></param>
        public  void SetDir(string dir)
        {
            // For example, a parent "proj" and a GetFileName() of "X" give the directory "proj/X"
            // and the index file "proj/X/X.dhas".
            m_AnalysisDir = Path.Combine(dir, GetFileName());
            try
            {
                if (!Directory.Exists(m_AnalysisDir))
                {
                    Directory.CreateDirectory(m_AnalysisDir);
                }
            }
            catch (Exception e)
            {
                ObdeVio.Utility.WriteLog("Analysis CreateDir" + e.Message + "\r\n" + e.StackTrace,ObdeVio.Utility.LogLevel.Error );
            }
            m_AnalysisPath = Path.Combine(m_AnalysisDir, GetFileName() + ".dhas");
            // Runs on every SetDir, so each LoadAnalysis and each Clone first checks the index
            // file against its backup.
            CheckAndCopyFile();
        }

        /// <summary>
        /// 关闭打开的文件
        /// </summary>
        public virtual void CloseAllFile()
        {
            // Groups close their files but stay in m_Groups. Clone calls this on a partially built
            // copy when it fails.
            foreach (Group group in m_Groups)
            {
                group.CloseAllFile();
            }
        }
  
  
        /// <summary>
        /// 获的项目中的某类型的窗口
        /// </summary>
        /// <param name="groupType"></param>
        /// <returns></returns>
        public List<Group> FindPrjGroup(int type)
        {
            if (m_PrjGroupAnalysis == null)
            {
                return new List<Group>();
            }
            // Returns whatever FindGroup(int) gives on the project analysis: a new list of its
            // groups with that type.
            return m_PrjGroupAnalysis.FindGroup(type);
        }

        /// <summary>
        /// 删除组
        /// </summary>
        /// <returns></returns>
        public void DelPrjGroup(Group group)
        {
            if (m_PrjGroupAnalysis == null)
            {
                return;
            }
            m_PrjGroupAnalysis.DelGroup(group);
        }

        /// <summary>
        /// 删除组
        /// </summary>
        /// <returns></returns>
        public void DelAllPrjGroup()
        {
            if (m_PrjGroupAnalysis == null)
            {
                return;
            }
            m_PrjGroupAnalysis.DelAllGroup();
        }

        /// <summary>
        /// 创建一个顶级窗口
        /// </summary>
        /// <returns></returns>
        public Group PrjAnalysisCreateGroup(int type)
        {
            if (m_PrjGroupAnalysis == null)
            {
                return null;
            }
            // Group creation uses the project analysis's own CreateGroup override, not this
            // analysis's.
            return m_PrjGroupAnalysis.CreateGroup(type);
        }


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="IAnalysis"></param>
        /// <returns></returns>
        public virtual bool SaveAnaLysis(XmlElement node)
        {
            XmlElement groupNode;
            XmlElement customNode;

            // Attributes are written first, then one Group child per group in list order, then a
            // CustomLink child if a link exists. The method always returns true; exceptions from
            // SaveGroup or the link propagate to the caller.
            node.SetAttribute(XML_ANALYSIS_VERSION, m_AnalysisVersion.ToString());
            node.SetAttribute(XML_ANALYSIS_TYPE, m_AnalysisMethodType.ToString());

            for (int i = 0; i < Groups.Count; i++)
            {
                // The element comes from the node's owner document, so it can be appended there.
                // It is attached before SaveGroup fills it.
                groupNode = node.OwnerDocument.CreateElement(XML_GROUP);
                node.AppendChild(groupNode);
                Groups[i].SaveGroup(groupNode);
            }

            if (m_CustomLink != null)
            {
                customNode = node.OwnerDocument.CreateElement(XML_CUSTOMLINK);
                m_CustomLink.Save(customNode);
                node.AppendChild(customNode);
            }
            return true;
        }

        /// <summary>
        /// 在打开运行后替换信号 需要
        /// </summary>
        /// <returns></returns>
      
        
        public virtual bool RepalceSourceSignalAfterOpenRun(ILookupSignal iFind)
        {
            for (int i = 0; i < Groups.Count; i++)
            {
                // The lookup is passed to every group, and the result is true whatever the groups
                // do.
                Groups[i].RepalceSourceSignalAfterOpenRun(iFind);
            }
            return true;
        }

        public virtual bool RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            for (int i = 0; i < Groups.Count; i++)
            {
                // Same pass over the groups, also giving them the source and target time-analysis
                // queries; it always returns true.
                Groups[i].RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis,desTimeAnalysis);
            }
            return true;
        }
        /// <summary>
        /// Hooks for derived classes; both base versions do nothing and report success.
        /// </summary>
        protected virtual bool LoadUnitStyle()
        {
            return true;
        }
        protected virtual bool SaveUnitStyle()
        {
            return true;
        }

        /// <summary>
        /// 如果备份文件存在且索引文件小于备份文件的一半 则保留损坏的索引文件并用备份文件恢复
        /// </summary>
        private void CheckAndCopyFile()
        {
            string strIndexBak;
            // The backup sits next to the index as GetFileName() plus ".dhasbak". With no backup,
            // the index is left as it is.
            strIndexBak = Path.Combine(m_AnalysisDir, GetFileName() + ".dhasbak");
            if (!System.IO.File.Exists(strIndexBak))
                return;

            try
            {
                FileInfo oldFile = new FileInfo(m_AnalysisPath);
                float fSource, fBak;
                // If the index file is missing, reading its Length throws FileNotFoundException.
                // The catch below logs it and nothing is restored.
                fSource = oldFile.Length;
                FileInfo bakInfo = new FileInfo(strIndexBak);
                fBak = bakInfo.Length;
                // For example, a 300-byte index and a 1000-byte backup give 0.3, so the backup is
                // restored; a 600-byte index gives 0.6 and is kept. A 0-byte backup gives
                // infinity, or NaN when both are 0, and the comparison is false.
                if ((fSource / fBak) < 0.5)
                {
                    FileInfo errorFile = new FileInfo(m_AnalysisPath);
                    // The suspect index is kept beside the original under the same name plus
                    // "error", such as "X.dhaserror".
                    errorFile.MoveTo(m_AnalysisPath + "error");
                    // After the move nothing remains at the path; File.Delete does not throw for a
                    // missing file.
                    File.Delete(m_AnalysisPath);
                    // Copy without overwrite needs the target to be absent, which the move above
                    // ensures.
                    System.IO.File.Copy(strIndexBak, m_AnalysisPath);
                }
            }
            catch (Exception e)
            {
                ObdeVio.Utility.WriteLog(e.ToString(),ObdeVio.Utility.LogLevel.Error );
            }

        }
        /// <summary>
        /// 加载分析
        /// </summary>
        /// <param name="file"></param>
        /// <param name="bNew"></param>
        /// <returns></returns>
        public virtual bool LoadAnalysis(string parentDir, XmlNode node, bool isNew, bool isOnLine)
        {
            XmlNode subNode;
            int iGroupType;
            Group group;
            XmlNode groupNode;
            // The flag is stored before any groups are built, so groups prepared through InitGroup
            // during loading get this online state.
            m_IsOnLine = isOnLine;
            // SetDir runs before the null check, so the directory is created and the backup check
            // runs even when node is null and the method returns false.
            SetDir(parentDir);
            if (node == null)
            {
                return false;
            }
            try
            {

                groupNode = null;
                
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    groupNode = node.ChildNodes[i];
                    if (groupNode.Name != XML_GROUP)
                        continue;
                    // Group elements without a GroupType attribute are skipped.
                    subNode = groupNode.Attributes.GetNamedItem("GroupType");
                    if (subNode == null)
                    {
                        continue;
                    }
                    // If the value does not parse, TryParse leaves iGroupType at 0 and
                    // CreateGroup(0) is still called.
                    int.TryParse(subNode.Value, out iGroupType);

                    // The derived CreateGroup decides which type numbers it supports; null means
                    // the type is skipped. This loop does not add the returned group to m_Groups
                    // itself.
                    group = CreateGroup(iGroupType); 
                    if (group == null)
                    {
                        continue;
                    }
                    // Each group loads from its own element and receives the analysis directory
                    // that SetDir set above.
                    group.LoadGroup(groupNode, m_AnalysisDir, isNew, isOnLine);
                }
                m_IsReadSucess = true;
                if (m_CustomLink != null)
                {
                    // The link is restored only after all groups have loaded, from the first
                    // CustomLink child.
                    subNode = node.SelectSingleNode(XML_CUSTOMLINK);
                    m_CustomLink.Load(subNode);
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and the method still returns true, so true here only
                // means the node was not null.
                ObdeVio.Utility.WriteLog( e.Message+e.StackTrace, ObdeVio.Utility.LogLevel.Error );
            }
            return true;
        }

        /// <summary>
        /// 这个在派生类中创建顶级窗口
        /// </summary>
        /// <param name="groupType"></param>
        /// <param name="bHasParamDlg"></param>
        /// <returns></returns>
        public virtual Group CreatePrjGroup(int groupType)
        {
            // The base creates no project group and returns null.
            return null;
        }

        /// <summary>
        /// 工程打开算法准备 怎么打开算法
        /// </summary>
        /// <param name="sampleInfo"></param>
        public virtual void PrepareSample(Sample_Info sampleInfo)
        {
            // This flag decides later whether GetSaveDataAnalysis returns anything; StopSample
            // sets it back to true.
            m_IsSaveData = sampleInfo.m_IsSaveData;
            foreach (Group group in m_Groups)
            {
                group.PrepareSample(sampleInfo);
            }

        }

        /// <summary>
        /// 清除所有组的关联
        /// </summary>
        public void ClearAssicate()
        {

            // Only this side's reference is cleared; each group then clears its own associations.
            m_AssociateAnalysis = null;
            for (int i = 0; i < m_Groups.Count; i++)
            {
                m_Groups[i].ClearAssicate();
            }
        }

        /// <summary>
        /// 清除所有组运行时数据
        /// </summary>
        public void ClearData()
        {
            for (int i = 0; i < m_Groups.Count; i++)
            {
                m_Groups[i].ClearData();
            }
        }

        /// <summary>
        /// 添加组
        /// </summary>
        /// <param name="group"></param>
        public void AddGroup(Group group)
        {
            // A null group is ignored. The group is not passed through InitGroup here, and
            // duplicates are not checked.
            if (group == null)
            {
                return;
            }
            this.m_Groups.Add(group);
        }

        /// <summary>
        /// 删除组
        /// </summary>
        public virtual void DelGroup(Group group)
        {

            // The group is removed if it is present. PrepareDelGroup and group.DelGroup run even
            // when it was not in the list.
            if (m_Groups.Contains(group))
            {
                this.m_Groups.Remove(group);

            }
            this.PrepareDelGroup(group);
            group.DelGroup();
        }

        /// <summary>
        /// Hook that runs before each group's DelGroup or CloseGroup; the base does nothing.
        /// </summary>
        protected virtual void PrepareDelGroup(Group group)
        {
        }
        /// <summary>
        /// 删除所有组
        /// </summary>
        /// <param name="group"></param>
        public void DelAllGroup()
        {
            // The list is cleared after the loop because changing a List during foreach throws
            // InvalidOperationException. For the same reason, neither the hook nor group.DelGroup
            // may change m_Groups.
            foreach (Group group in m_Groups)
            {
                this.PrepareDelGroup(group);
                group.DelGroup();
            }
            m_Groups.Clear();
        }


        /// <summary>
        /// 关闭分析 关闭并移除所有组
        /// </summary>
        public void CloseAnalysis()
        {
            // Same pattern as DelAllGroup, but each group is closed with CloseGroup instead of
            // deleted.
            foreach (Group group in m_Groups)
            {
                PrepareDelGroup(group);
                group.CloseGroup();
            }
            m_Groups.Clear();
        }

        /// <summary>
        /// 查找信号
        /// </summary>
        /// <param name="signalType">原始信号类型</param>
        /// <param name="serialNumber">序列号</param>
        /// <returns>返回的信号、没有则返回null</returns>
        public Signal FindSignal(int signalType, string serialNumber)
        {
            // Groups that do not hold the signal type are skipped without searching. The first
            // group, in list order, that finds the serial number supplies the result; otherwise
            // the result is null.
            Signal signal = null;
            foreach (Group group in m_Groups)
            {
                if (!group.IsExistSignalType(signalType))
                {
                    continue;
                }
                signal = group.FindSignal(signalType, serialNumber);
                if (signal != null)
                {
                    break;
                }
            }

            return signal;
        }

        public Signal FindSignal(string serialNumber)
        {
            // No type filter: each group is asked by serial number alone, and the first hit wins.
            Signal signal = null;
            foreach (Group group in m_Groups)
            {
                signal = group.FindSignal(serialNumber);
                if (signal != null)
                    break;
            }
            return signal;
        }

        public void FindSignal(List<int> signalIDs, ref List<Signal> signals, bool isIncludePrjSignal = true, bool isFindInside = false)
        {
            // With a null list nothing is done. Matches are appended, so entries the caller
            // already had are kept.
            if (null == signals)
            {
                return;
            }
            // Both branches accept a target signal only if its type is in signalIDs and its status
            // is ON. The first branch also accepts inside signals; the second skips them.
            if (isFindInside)
            {
                foreach (Group subGroup in m_Groups)
                {
                    foreach (DHAlgorithm algo in subGroup.Algorithms)
                    {
                        foreach (Signal sig in algo.DesSignals)
                        {
                            if (signalIDs.Contains(sig.GetSignalType()) && sig.IsSignalStatusON())
                            {
                                signals.Add(sig);
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (Group subGroup in m_Groups)
                {
                    foreach (DHAlgorithm algo in subGroup.Algorithms)
                    {
                        foreach (Signal sig in algo.DesSignals)
                        {
                            if (sig.IsInside())
                            {
                                continue;
                            }
                            if (signalIDs.Contains(sig.GetSignalType()) && sig.IsSignalStatusON())
                            {
                                signals.Add(sig);
                            }
                        }
                    }
                }
            }
        }


        public virtual List<GroupInfo> GetGroupInfo()
        {
            // Groups are first bucketed by GroupType, keeping list order within each bucket.
            List<GroupInfo> lstGInfo = new List<GroupInfo>();
            Dictionary<int, List<Group>> maps = new Dictionary<int, List<Group>>();
           
            for (int i = 0; i < m_Groups.Count; i++)
            {
                Group tmpGroup = m_Groups[i];
                
                if(maps.ContainsKey(tmpGroup.GroupType))
                {
                    maps[tmpGroup.GroupType].Add(tmpGroup);
                }
                else
                {
                    maps.Add(tmpGroup.GroupType,new List<Group>(){tmpGroup});
                }
            }
            
            GroupInfo gi;

            List<Group> tmpGroups;
            List<Group> tmp2Groups = new List<Group>();
            foreach(var item in maps.Keys)
            {
                tmpGroups = maps[item];
                // Only the bucket's first group is asked IsNeedGroup. For example, three type-5
                // groups whose first answers false produce one GroupInfo; if it answers true, they
                // produce three.
                if (tmpGroups[0].IsNeedGroup()) 
                {
                    tmp2Groups.AddRange(tmpGroups);
                }
                else
                {
                    tmp2Groups.Add(tmpGroups[0]);
                }
            }
            
            // create GroupInfo 
             for (int i = 0; i < tmp2Groups.Count; i++)
             {
            
                 gi = new GroupInfo();

                 gi.AnalysisType = m_AnalysisMethodType;
                 gi.GroupType = tmp2Groups[i].GroupType;
                 gi.Name = tmp2Groups[i].GetGroupAlgName();
                 gi.IsSupportEdit = tmp2Groups[i].IsSupportEditMath();
                 gi.IsNeedGroup = tmp2Groups[i].IsNeedGroup();
                 gi.SerialNumber = tmp2Groups[i].SerialNumber;
                 lstGInfo.Add(gi);
             }
             // Sorting with GroupInfo.Sort makes the output order independent of the dictionary's
             // key order.
             lstGInfo.Sort(GroupInfo.Sort);
            return lstGInfo;
        }

        public List<SignalInfo> GetSignalInfo()
        {
            // Collects every non-inside target signal of every algorithm in every group, wrapped
            // in SignalInfo and sorted with SignalInfo.Sort.
            List<SignalInfo> lstInfos = new List<SignalInfo>();
            SignalInfo tmp;
            foreach (Group group in m_Groups)
            {
                foreach(DHAlgorithm dha in group.Algorithms)
                {
                    foreach(Signal sig in dha.DesSignals)
                    {
                        if(sig.IsInside())
                            continue;
                        tmp = new SignalInfo(sig);
                        lstInfos.Add(tmp);
                    }
                }
            }
            lstInfos.Sort(SignalInfo.Sort);
            return lstInfos;
        }

        public List<Signal>  FindSignalBaseDesSignal(Signal desSignal)
        {
            DHAlgorithm algorithm;

            // Each group is asked for the algorithm that produces desSignal. The first that finds
            // one returns that algorithm's SourceSignals; if none does, the result is a new empty
            // list.
            for (int i = 0; i < m_Groups.Count; i++)
            {
                if (!m_Groups[i].GetAlgorithm(desSignal, out algorithm))
                {
                    continue;
                }
                return algorithm.SourceSignals;
            }
            return new List<Signal>();
        }

        /// <summary>
        /// 查找组
        /// </summary>
        /// <param name="signalType"></param>
        /// <param name="positionType"></param>
        /// <param name="signalID"></param>
        /// <param name="ownerType"></param>
        /// <returns></returns>
        public Group FindGroup(int signalType, string signalSerialNumber)
        {
            // A group qualifies when its FindSignal returns non-null; unlike FindSignal(int,
            // string), there is no IsExistSignalType check first.
            foreach (Group group in m_Groups)
            {
                if (group.FindSignal(signalType, signalSerialNumber) == null)
                {
                    continue;
                }

                return group;

            }
            return null;
        }

        /// <summary>
        /// 查找组 通过GroupType
        /// </summary>
        /// <param name="signalType"></param>
        /// <param name="positionType"></param>
        /// <param name="signalID"></param>
        /// <param name="ownerType"></param>
        /// <returns></returns>
        public List<Group> FindGroup(int groupType)
        {
            // Always a new list, which is empty when no group has the type.
            List<Group> lstGroup = new List<Group>();

            foreach (Group group in m_Groups)
            {
                if (group.GroupType == groupType)
                {
                    lstGroup.Add(group);
                }

            }
            return lstGroup;
        }

        public List<SignalInfo> GetSignalInfo(int groupType,bool isFindInside)
        {
            // Like GetSignalInfo(), but limited to groups of one type; inside signals are included
            // when isFindInside is true.
            List<SignalInfo> lsgInfos = new List<SignalInfo>();
            SignalInfo tmp;
            foreach (Group group in m_Groups)
            {
                if (group.GroupType != groupType)
                {
                    continue;
                }
                foreach (DHAlgorithm dha in group.Algorithms)
                {
                    foreach (Signal sig in dha.DesSignals)
                    {
                        if (!isFindInside &&sig.IsInside())
                            continue;
                        tmp = new SignalInfo(sig);
                        lsgInfos.Add(tmp);
                    }
                }
            }
            lsgInfos.Sort(SignalInfo.Sort);
            return lsgInfos;
        }

        /// <summary>
        /// 获得分组下的分组和信息
        /// </summary>
        /// <param name="groupType"></param>
        /// <returns></returns>
        public List<AlgorithmInfo> GetGroupSignalInfo(int groupType, bool isFindInside)
        {
            // Builds one AlgorithmInfo per algorithm that has at least one visible target signal,
            // across all groups of the given type.
            List<AlgorithmInfo> lstAInfos = new List<AlgorithmInfo>();
            int number;
            foreach (Group group in m_Groups)
            {
                if (group.GroupType != groupType)
                {
                    continue;
                }
                // Numbering restarts for each group and advances only for unnamed algorithms that
                // have an entry. For example, algorithms named "A", unnamed and unnamed in a group
                // whose GetGroupAlgName is "G" give "A", "G1" and "G2".
                number = 0;
                foreach (DHAlgorithm dha in group.Algorithms)
                {
                    AlgorithmInfo tmp = new AlgorithmInfo();
                     foreach (Signal sig in dha.DesSignals)
                     {
                         if (!isFindInside && sig.IsInside())
                             continue;
                         SignalInfo tmpInfo = new SignalInfo(sig);
                         tmp.m_lstSignal.Add(tmpInfo);
                     }
    
                     if (tmp.m_lstSignal.Count > 0)
                     {
                         string name = "";
                         object temp = null;
                         // A TreeAlgorithmName parameter, when present and not empty, takes the
                         // place of the generated name.
                         if (dha.GetParamValue("TreeAlgorithmName", null, out temp))
                         {
                             name = (string)temp;
                         }
                         if (string.IsNullOrEmpty(name))
                         {
                             number++;
                             name = group.GetGroupAlgName() + number;
                         }
                         tmp.Name = name;
                         lstAInfos.Add(tmp);
                     }
                }
            }
            return lstAInfos;
        }

          /// <summary>
        /// 找分组ID找到信号
        /// </summary>
        /// <param name="signalType"></param>
        /// <param name="positionType"></param>
        /// <param name="signalID"></param>
        /// <param name="ownerType"></param>
        /// <returns></returns>
        public List<AlgorithmInfo> GetGroupSignalInfo(string groupSerNum, bool isFindInside)
        {
            // Same as the type-based overload, but a group is selected when its SerialNumber
            // equals the argument as an ordinal string comparison.
            List<AlgorithmInfo> lstAInfos = new List<AlgorithmInfo>();
            int number;
            foreach (Group group in m_Groups)
            {
                if (group.SerialNumber != groupSerNum)
                {
                    continue;
                }
                number = 0;
                foreach (DHAlgorithm dha in group.Algorithms)
                {
                    AlgorithmInfo tmp = new AlgorithmInfo();
                    foreach (Signal sig in dha.DesSignals)
                    {
                        if (!isFindInside && sig.IsInside())
                            continue;
                        SignalInfo tmpInfo = new SignalInfo(sig);
                        tmp.m_lstSignal.Add(tmpInfo);
                    }

                    if (tmp.m_lstSignal.Count > 0)
                    {
                        string name = "";
                        object temp = null;
                        if (dha.GetParamValue("TreeAlgorithmName", null, out temp))
                        {
                            name = (string)temp;
                        }
                        if (string.IsNullOrEmpty(name))
                        {
                            number++;
                            name = group.GetGroupAlgName() + number;
                        }
                        tmp.Name = name;
                        lstAInfos.Add(tmp);
                    }
                }
            }
            return lstAInfos;
        }

        /// <summary>
        /// 组索引加1
        /// </summary>
        /// <returns></returns>
        protected int CreateGroupID()
        {
            // Pre-increment, so the first ID is 1.
            return ++m_GroupIndex;
        }

        /// <summary>
        /// 初始化组
        /// </summary>
        /// <param name="group"></param>
        protected void InitGroup(Group group)
        {
            // InitGroup gives the group this analysis's current online state, a new ID and the
            // shared references. Fields assigned here later are not seen by groups already
            // prepared.
            group.SetOnLineStatus( m_IsOnLine);
            group.GroupID = CreateGroupID();
            group.m_ParentAnalysis = this;
            // Groups share this analysis's link. Clone replaces it on cloned groups with the
            // cloned link.
            group.m_Link = m_CustomLink;
            group.m_AlgorithmQuery = m_AlgorithmQuery;
            group.m_Query = m_Query;
            group.m_OnlineSignalQuery = m_OnlineSignalQuery;
            group.m_Project = m_Project;
            group.SetCollect(m_SampleDataCollect, m_EventCollect);
            group.m_CanSelUnits = m_CanSelUnits;
            // The directory is set before InitialGroup so the group's own initialization can use
            // it.
            group.SetDir(m_AnalysisDir);
            group.InitialGroup();
        }

        public virtual Analysis Clone(PassParam passParam,string parentDir,bool isNew)
        {
            Analysis analysis=null;
            
            // The clone has the same runtime type as this analysis, built through its public
            // parameterless constructor.
            analysis = (Analysis)Activator.CreateInstance(this.GetType());
            if (passParam.isAssciate)
            {
                // This sets the link on the source analysis, which then points at its clone;
                // SetSampleTime then also drives the clone.
                m_AssociateAnalysis = analysis;
            }
            analysis.m_AnalysisName = m_AnalysisName;
            // The query, unit list, query interfaces, project and project analysis are shared by
            // reference, while the collectors come from passParam.
            analysis.m_AlgorithmQuery = m_AlgorithmQuery;
            analysis.m_SampleDataCollect = passParam.datacollect;
            analysis.m_EventCollect = passParam.eventcollect;
            analysis.m_CanSelUnits = m_CanSelUnits;
            analysis.m_Query = m_Query;
            // SetDir runs before the groups are cloned, so analysis.AnalysisDir is set when each
            // group.Clone receives it; this also runs the backup check for the new directory.
            analysis.SetDir(parentDir);
            // A clone always starts offline, whatever this analysis's state is.
            analysis.m_IsOnLine = false;
            analysis.m_PrjGroupAnalysis = m_PrjGroupAnalysis;
            analysis.m_OnlineSignalQuery = m_OnlineSignalQuery;
            analysis.m_Project = m_Project;

            try
            {
                Group tmpGroup;

                foreach (Group group in m_Groups)
                {
                    tmpGroup = group.Clone(analysis, passParam, analysis.AnalysisDir,isNew);
                    analysis.AddGroup(tmpGroup);
                }
                // The link is cloned after the groups exist, then assigned to each cloned group so
                // none keeps this analysis's link.
                if (m_CustomLink != null)
                {
                    CustomLink customLink = m_CustomLink.Clone(analysis);
                    analysis.m_CustomLink = customLink;
                    foreach (Group group in analysis.Groups)
                    {
                        group.m_Link = customLink;
                    }
                }
            }
            catch( Exception e)
            {
                // Files opened by the partly built clone are closed, then the exception is
                // rethrown to the caller.
                analysis.CloseAllFile();
                throw e;
            }
            return analysis;
        }

        /// <summary>
        /// 算法克隆之后进行的处理 分配给Group
        /// </summary>
        public virtual void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> signals)
        {
            foreach (Group group in m_Groups)
            {
                // The serial-to-signal map is passed to every group to rebind its source signals.
                group.ReplaceSourceSignalAfterClone(signals);
            }
        }

        /// <summary>
        /// 用于跨工程的计算
        /// </summary>
        public virtual void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals, ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            foreach (Group group in m_Groups)
            {
                group.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals,look, sourceTimeAnalysis, desTimeAnalysis);
            }
        }

        /// <summary>
        /// 进行停止时的后续操作
        /// </summary>
        public virtual void StopSample()
        {
            // Resets data saving to on, undoing a PrepareSample that turned it off, then lets each
            // group finish sampling.
            m_IsSaveData = true;
            foreach (Group group in m_Groups)
            {
                group.StopSample();
            }
        }

        /// <summary>
        /// 设置分组中所有信号状态
        /// </summary>
        /// <param name="status">信号状态，取决于线上线下</param>
        public void SetAllSignalStatus(int status)
        {
            foreach (Group group in m_Groups)
            {
                group.SetAllSignalStatus(status);
            }
        }


        /// <summary>
        /// 设置分组中所有信号有效性
        /// </summary>
        /// <param name="valid">信号有效性</param>
        public void SetAllSignalValid(int valid)
        {
            foreach (Group group in m_Groups)
            {
                group.SetAllSignalValid(valid);
            }
        }
        /// <summary>
        /// Each group checks the validity of its own signals.
        /// </summary>
        public void CheckAllSignalValid()
        {
            for (int i = 0; i < m_Groups.Count; i++)
            {
                m_Groups[i].CheckAllSignalValid();
            }
        }
        /// <summary>
        /// 设置分组中所有信号状态 和算法状态 
        /// </summary>
        /// <param name="status">信号状态，取决于线上线下</param>
        public void SetAnalysisOnLineStatus(bool isOnLine)
        {
            // The flag is stored so that groups InitGroup prepares later match the existing
            // groups.
            m_IsOnLine = isOnLine;
            foreach (Group group in m_Groups)
            {
                group.SetOnLineStatus(isOnLine);
            }
        }


        /// <summary>
        /// 判断是否修改
        /// </summary>
        public bool IsModify()
        {
            // Returns true at the first modified group; with no groups the result is false.
            foreach(Group group in m_Groups)
            {
                if (group.IsModify())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 查询分析方法名称
        /// </summary>
        public string GetAnalysisName()
        {
            // The name comes from the shared query, unlike GetName, which derived classes
            // override; it is empty when there is no query.
            if (m_AlgorithmQuery != null)
            {
                return m_AlgorithmQuery.GetAnalysisTypeName();
            }
            return "";
        }
        /// <summary>
        /// 修改缓冲区的大小
        /// </summary>
        public void ChangeMemoryBufferCount()
        {
            for (int i = 0; i < m_Groups.Count; i++)
            {
                m_Groups[i].ChangeMemoryBufferCount();
            }
        }

        /// <summary>
        /// 获得跳点至少需要的缓冲区数量
        /// </summary>
        /// <returns></returns>
        public int NeedJumpBufferCount()
        {
            // Sum of each group's need; for example, groups needing 2 and 3 give 5. With no groups
            // the result is 0.
            int needBufferSize = 0;
            for (int i = 0; i < m_Groups.Count; i++)
            {
                needBufferSize += m_Groups[i].NeedJumpBufferCount();
            }
            return needBufferSize;
        }

        /// <summary>
        /// 获得统计至少需要的缓冲区数量
        /// </summary>
        /// <returns></returns>
        public int NeedStatBufferCount()
        {
            int needBufferSize = 0;
            for (int i = 0; i < m_Groups.Count; i++)
            {
                needBufferSize += m_Groups[i].NeedStatBufferCount();
            }
            return needBufferSize;
        }

        /// <summary>
        /// 获得串口至少需要的缓冲区数量
        /// </summary>
        /// <returns></returns>
        public int NeedSerialBufferCount()
        {
            int needBufferSize = 0;
            for (int i = 0; i < m_Groups.Count; i++)
            {
                needBufferSize += m_Groups[i].NeedSerialBufferCount();
            }
            return needBufferSize;
        }
        /// <summary>
        /// 获得每块数据需要的缓冲区大小
        /// </summary>
        /// <param name="needBufferSize"></param>
        /// <returns></returns>
        public int NeedOneBlockBufferSize(ref int needBufferSize)
        {
            // needBufferSize is passed through every group in turn, so each sees the value left by
            // the one before; the return value is the sum of the groups' block sizes.
            int blockSize = 0;
            for (int i = 0; i < m_Groups.Count; i++)
            {
                blockSize += m_Groups[i].NeedOneBlockBufferSize(ref needBufferSize);
            }
            return blockSize;
        }

        public int GetAllUseFileCount()
        {
            // Sum of the file-operator counts reported by each group.
            int blockSize = 0;
            for (int i = 0; i < m_Groups.Count; i++)
            {
                blockSize += m_Groups[i].GetFileOperatorCount();
            }
            return blockSize;
        }
        /// <summary>
        /// 获得系统时间
        /// </summary>
        /// <returns></returns>
        public long GetSampleTime()
        {
            return m_tmTime;
        }
        /// <summary>
        /// 设置采样时间
        /// </summary>
        /// <param name="tmSampleTime"></param>
        public void SetSampleTime(long sampleTime)
        {
            // The time goes to this analysis, every group and the associate analysis, so a clone
            // linked through Clone follows the source's time.
            m_tmTime = sampleTime;
            for (int i = 0; i < Groups.Count; i++)
            {
                Groups[i].SetSampleTime(sampleTime);
            }
            if (m_AssociateAnalysis != null)
            {
                m_AssociateAnalysis.SetSampleTime(sampleTime);
            }
        }
        /// <summary>
        /// 获得每个分组连续的最小数值
        /// </summary>
        /// <param name="blockSize"></param>
        public void GetMinContinueDataCount(ref int blockSize)
        {
            // blockSize is passed through every group in order; each group sees the value the
            // previous group left.
            for (int i = 0; i < Groups.Count; i++)
            {
                Groups[i].GetMinContinueDataCount(ref blockSize);
            }
        }

        /// <summary>
        /// 查询离线信号源是否存在
        /// </summary>
        /// <returns></returns>
        public bool IsExistSignalOffline()
        {
            for (int i = 0; i < Groups.Count; i++)
            {
                // True as soon as any group reports an offline signal source.
                if (Groups[i].HasSignalOFFLine())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 查找源和目标的信号
        /// </summary>
        /// <param name="sourceSignal"></param>
        /// <param name="desSignal"></param>
        public virtual void FindSourceDesSignal(ref List<Signal> sourceSignal, ref List<Signal> desSignal, bool isRef)
        {
            // The base replaces both caller lists with new empty lists, so the caller's earlier
            // lists are not filled.
            sourceSignal = new List<Signal>();
            desSignal = new List<Signal>();
        }

        public void CalRange(int instatntIndex, double startTime, double endTime, double pos)
        {
            for (int i = 0; i < m_Groups.Count; i++)
            {
                // Forwards the index, time window and position to every group unchanged.
                m_Groups[i].CalRange(instatntIndex, startTime, endTime, pos);
            }
        }



        public virtual List<AlgMenu_Info> GetCanCreateAlgorithm(Signal sourceSignal, bool isAnalysis)
        {
            // The base offers no algorithms and returns null, not an empty list.
            return null;
        }

        public virtual void CreateAlgorithm(Signal sourceSignal, AlgMenu_Info info,ILookupSignal lookupSignal,IProject project)
        {

        }
        public virtual void EditAlgorithm(Signal desSignal, ILookupSignal lookupSignal,IProject project)
        {

        }
        /// <summary>
        /// 获取界面函数
        /// </summary>
        /// <param name="childGuid"></param>
        /// <param name="pFindSignal"></param>
        /// <param name="iProject"></param>
        /// <param name="retDialog"></param>
        /// <returns></returns>
        public virtual bool GetChildConrol(string childGuid, ILookupSignal  _ILookupSignal, IProject _iproject, object paramObj, ref Group group, out System.Windows.Controls.UserControl userControl )
        {
            // The base supplies no control and reports failure.
            userControl = null;
            return false;
        }
        /// <summary>
        /// 是否与分析方法相同
        /// </summary>
        /// <returns></returns>
        public virtual bool IsSameParam(Analysis analysis)
        {
            // The base compares only the number of groups; equal counts give true.
            if (m_Groups.Count != analysis.m_Groups.Count)
            {
                return false;
            }
            
            
            
            return true;
        }

        /// <summary>
        /// 关联分析关系
        /// </summary>
        /// <param name="analysis"></param>
        /// <returns></returns>
        public virtual bool LinkAssicate(Analysis analysis)
        {
            
            if (m_Groups.Count != analysis.m_Groups.Count)
            {
                return false;
            }
            // Groups are paired by index. Each pair must have matching parameters and then link.
            // The method stops at the first failure, and pairs linked before it stay linked.
            for (int i = 0; i < m_Groups.Count; i++)
            {
                if (!m_Groups[i].IsSameParamGroup(analysis.m_Groups[i]))
                {
                    return false;
                }
                if (!m_Groups[i].LinkAssicate(analysis.m_Groups[i]))
                {
                    return false;
                }
            }
            // The associate is recorded only after every pair has linked.
            m_AssociateAnalysis=analysis;
            return true;
        }

        /// <summary>
        /// 保存算法的群组参数
        /// </summary>
        /// <param name="fileName"></param>
        public virtual void SaveGroupParam(string fileName)
        {
        }
        /// <summary>
        /// 加载算法的群组参数
        /// </summary>
        /// <param name="fileName"></param>
        public virtual void LoadGroupParam(string fileName)
        { 
        }
        /// <summary>
        /// 获得算法分析中组接口的参数启用情况
        /// </summary>
        /// <returns></returns>
        public string GetAlgParamDetail()
        {
            // Result is GetName(), a colon and a line break, then each group's detail joined
            // directly with no separator.
            StringBuilder sb = new StringBuilder();
            sb.Append(GetName());
            sb.Append(":\r\n");
            for (int i = 0; i < Groups.Count; i++)
            {
                sb.Append(Groups[i].GetAlgParamDetail());
            }
            return sb.ToString();
        }

        /// <summary>
        /// 自动创建组与组之间的连接
        /// </summary>
        /// <param name="sourceSerial"></param>
        /// <param name="sourceSerial"></param>
        /// <returns></returns>
        public int AutoLink(string sourceSerial,string desSerial)
        {
            // Both groups are found by serial number. If either is missing the result is 0;
            // otherwise it is 1 when the target group accepts the source group's target signals.
            Group soureGroup=FindGroup(sourceSerial);
            if(soureGroup==null)
            {
                return 0;
            }
            Group desGroup=FindGroup(desSerial);
            if(desGroup==null)
            {
                return 0;
            }
            if(desGroup.AutoLink(soureGroup,soureGroup.GetAllDesSignals()))
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 删除组链接关系 由多类组实现 组 与程序构架！！！！！！
        /// </summary>
        /// <param name="sourceSerial"></param>
        /// <param name="desSerial"></param>
        /// <returns></returns>
        public bool DelAutoLink(string sourceSerial, string desSerial)
        { 
            // Returns false if either group is missing; otherwise returns the target group's
            // answer.
            Group soureGroup=FindGroup(sourceSerial);
            if(soureGroup==null)
            {
                return false;
            }
            Group desGroup=FindGroup(desSerial);
            if(desGroup==null)
            {
                return false;
            }
            return desGroup.DelAutoLink(soureGroup);
        }
        /// <summary>
        /// 找到组
        /// </summary>
        /// <param name="serialNumber">序列号</param>
        /// <returns>返回的信号、没有则返回null</returns>
        public Group FindGroup(string serialNumber)
        {

            // The first group whose serial equals the argument wins; otherwise the result is null.
            for (int i = 0; i < Groups.Count; i++)
            {

                if (Groups[i].SerialNumber== serialNumber)
                {
                    return Groups[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 获得当前分析内的组
        /// </summary>
        /// <returns></returns>
        public List<Group> GetAllGroup()
        {
            // A new list holding the same group objects, so callers can change the list without
            // changing m_Groups.
            List<Group> lstGroup = new List<Group>();
            lstGroup.AddRange(Groups);
            return lstGroup;
        }

        /// <summary>
        ///外部查询接口
        /// </summary>
        /// <param name="paramID">参数的key</param>
        /// <param name="outParam">查询的输出参数</param>
        /// <param name="param">查询的输入参数</param>
        /// <returns>查询是否成功</returns>
        public virtual bool Query(string paramID, out object outParam, params Object[] param)
        {
            // The base answers no query: outParam is null and the result is false.
            outParam = null;
            return false;
        }

        /// <summary>
        ///外部采样函数 切换到离线分析的时候调用
        /// </summary>
        public void SwitchMenu(string menuName)
        {
            foreach(Group group in m_Groups)
            {
                // The menu name is passed to every group.
                group.SwitchMenu(menuName);
            }
        }

        public void SwitchModule(string moduelType)
        {
            foreach(Group group in m_Groups)
            {
                group.SwitchModule(moduelType);
            }
        }
        /// <summary>
        /// 获得保存数据的分析 不保存数据则返回null 离线则返回自己 在线则返回关联的主分析
        /// </summary>
        /// <returns></returns>
        public Analysis GetSaveDataAnalysis()
        {
            // There are three cases: when saving is off the result is null; when offline it is
            // this analysis; when online it is the associate analysis, which may itself be null.
            if (!m_IsSaveData)    
            {
                return null;
            }
            if (!m_IsOnLine)
            {
                return this;
            }
            return m_AssociateAnalysis;
        }

        /// <summary>
        /// 这个方法是为了标准化状态编辑区的所有信号 
        /// </summary>
        /// <returns></returns>
        public List<Signal> GetAllDesSignals()
        {
            // Target signals of all groups are concatenated in group order.
            List<Signal> lstSignals = new List<Signal>();
            for (int i = 0; i < m_Groups.Count; i++)
            {
                List<Signal> lstArrySignals = m_Groups[i].GetAllDesSignals();
                lstSignals.AddRange(lstArrySignals);
            }
            return lstSignals;
        }

    }


}
