/*
 * Builds the hierarchical signal tree. Under one project root come an optional live-data node for
 * the active run, then one node per used run, then project-level analyses. Each run holds
 * analysis, group, machine and algorithm levels with signals as leaves. Time-analysis groups hang
 * directly on their parent, while other analyses get a method node in between. Container nodes are
 * built detached and attached only once they hold children, so empty branches disappear. Run and
 * live-data nodes are the exception and are added even when empty. Expansion state is restored
 * through the inherited Find*TreeItemStatus helpers. During live, non-scope sampling the active
 * run appears as the live-data node and is skipped in the run loop.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Algorithm;
using Channel;
using ObdeVio;

namespace GalnoDor
{
    public class ReadProjectTree : ReadProject
    {
        /// <summary>
        /// The result holds at most one root, the project node. It is empty when there is no
        /// project.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<TreeItemData> GetTreeData
                                                                                                     (int[] signaType)
        {
            System.Collections.ObjectModel.ObservableCollection<TreeItemData> resultList =
                new System.Collections.ObjectModel.ObservableCollection<TreeItemData>();

            GetProject(resultList,signaType);
            return resultList;
        }

        /// <summary>
        /// The live-data node is created only when an online query exists and the online status is
        /// set. During sampling that is not scope sampling, the node takes the active run's name,
        /// path and active styling. In that case it stands in for that run, which GetProject then
        /// leaves out.
        /// </summary>
        private void GetOnline(TreeItemData treeNode, RunInfo activeRunName, int[] signaType)
        {
            if (m_onLineQuery == null||!m_IsOnlineStatus)
            {
                return;
            }

            string onLineName = ObdeVio.MultiLanguage.GetText(158); 
                //"实时数据";

            TreeItemData onlineItem = new TreeItemData();
            bool isOnlineStatus = m_IsOnlineStatus;
            if (isOnlineStatus && m_MainControl.IsSampling() && !m_MainControl.IsScopeSample())
            {
                onLineName = activeRunName.Name; // 实时数据为当前的Run
                onlineItem.PathString = activeRunName.RunPath;
                SetActiveRunStyle(onlineItem);
            }

            onlineItem.Name = onLineName;
            onlineItem.Parent = treeNode;
            onlineItem.IsLastChild = true;
            onlineItem.NodeType = TreeItemType.OnlineInfo;
            // The live-data node defaults to expanded (true); a stored state overrides the
            // default.
            bool isOnlineInfoExpand = FindOnlineInfoTreeItemStatus(true);
            onlineItem.IsExpand = isOnlineInfoExpand; // 展开实时数据
            onlineItem.IsOnLine = true;
            onlineItem.NodeValue = null;
            onlineItem.StrRunSerialNumber = "OnLineRunSerialNumber";
            // The node is attached before its children are built and stays even if no signal
            // passes the filters.
            treeNode.Items.Add(onlineItem);

            // An empty run serial number is passed together with the live query; the live query,
            // not the project, supplies these analyses.
            AddAnalysisNode("", onlineItem, signaType, true, m_onLineQuery);

           
            // Full expansion of the subtree happens only after the children exist, and only when
            // no template data is present.
            if (isOnlineInfoExpand)
            {
                if (!IsExistTemplateData())
                {
                    ExtendMethod.ExpandSub(onlineItem, true, false);//   展开所有直到结束
                }
            }
        }

        /// <summary>
        /// The per-signal results are ignored; the parent simply receives the signals that pass.
        /// </summary>
        private void AddSignalTreeNode(int[] signaType, TreeItemData parent, List<SignalInfo> lsSignalInfo, bool isOnline, bool isAnalysisTimeSignal)
        {
            for (int i = 0; i < lsSignalInfo.Count; i++)
            {
                AddSignalTreeNode(signaType, parent, lsSignalInfo[i], isOnline, isAnalysisTimeSignal);
            }
        }

        /// <summary>
        /// Returns true only when a node was added. A signal failing the search filter is rejected
        /// first and is never recorded. CheckIsShow then decides visibility and reports whether an
        /// exceed-range check exists. When such a check exists, the signal is recorded in
        /// _SignalInfosBeforeFilter even if it is hidden by type.
        /// </summary>
        private bool AddSignalTreeNode(int[] signaType, TreeItemData parent, SignalInfo signalinfo, bool isOnline, bool isAnalysisTimeSignal)
        {
            if (!IsTheSearchSignal(signalinfo))
            {
                return false;
            }

            bool existCheckChannelDataExceedRange;
            bool isShow = CheckIsShow(signaType, signalinfo, isAnalysisTimeSignal, out existCheckChannelDataExceedRange);

            if (existCheckChannelDataExceedRange)
            {
                _SignalInfosBeforeFilter.Add(signalinfo);
            }

            if (!isShow)
            {
                return false;
            }

            TreeItemData signalData = new TreeItemData();
            signalData.IsOnLine = isOnline;
            signalData.Parent = parent;
            signalData.NodeType = TreeItemType.SignalInfo;
            signalData.NodeValue = signalinfo;

            signalData.Name = GetSignalDiplayStr(signalinfo);

            signalData.Unit = signalinfo.Unit;
            signalData.ChannelName = signalinfo.ChannelName;
            signalData.SampleFreq = ObdeVio.ExtFun.FreqFormat(signalinfo.SampleFreq);
            signalData.GuidKey = signalinfo.SerialNumber;
            signalData.StrRunSerialNumber = signalinfo.RunSerialNumber;
            // Invalid signals are still shown, but in red.
            if (!signalinfo.Valid)
            {
                signalData.FontColor = Brushes.Red;
            }

            parent.Items.Add(signalData);
            return true;
        }

        /// <summary>
        /// The root node's NodeValue is its display name string. An empty project name is replaced
        /// by localized text and marks the root as online.
        /// </summary>
        private void GetProject(System.Collections.ObjectModel.ObservableCollection<TreeItemData> RootList
                                ,int[] signaType)
        {
            if (m_iProject == null)
            {
                return;
            }

            TreeItemData TreeItem = new TreeItemData();
            ProjectInfo projectInfo = m_iProject.GetProjectInfo();
            TreeItem.NodeType = TreeItemType.Project;
            TreeItem.Name = m_iProject.GetProjectName();
            TreeItem.PathString = projectInfo.strProjectPath;
            TreeItem.IsLastChild = true;
            TreeItem.IsExpand = FindProjectTreeItemStatus(projectInfo, true);
            bool isOnLine = false;

            if (TreeItem.Name == null || TreeItem.Name == "")
            {
                TreeItem.Name = ObdeVio.MultiLanguage.GetText(159);
                isOnLine = true;
            }
            else
            {
                isOnLine = false;
            }

            TreeItem.IsOnLine = isOnLine;
            TreeItem.NodeValue = TreeItem.Name;

            RootList.Add(TreeItem);

            // The active run is read before the null check. A null run list leaves just the root
            // in the tree.
            List<RunInfo> runInfoList = m_iProject.GetRunInfo();
            RunInfo activeRunInfo = m_iProject.GetActiveRunInfo();
            if (runInfoList == null)
            {
                return;
            }

            // The live-data node is placed under the root before any run node, so it appears first
            // among the root's children.
            if (IsUse(activeRunInfo)) // 多出的项
            {
                GetOnline(TreeItem, activeRunInfo, signaType);
            }

            // The sampling flags are read once here and reused for every run in the loop.
            bool isSampling = m_MainControl.IsSampling();
            bool isScopeSample = m_MainControl.IsScopeSample();

            for (int i = 0; i < runInfoList.Count; i++)
            {
                if (IsUse(runInfoList[i]))
                {
                    // The active run is skipped because the live-data node already represents it.
                    // For example, with runs R1 and R2, R2 active and live sampling under way,
                    // only R1 gets a run node.
                    if (m_IsOnlineStatus && isSampling && !isScopeSample)
                    {
                        RunInfo runInfo = runInfoList[i];
                        if (runInfo.RunSerialNumber == activeRunInfo.RunSerialNumber) //当前RUN
                        {
                            continue;
                        }
                    }

                    TreeItemData runItem = new TreeItemData();
                    runItem.Parent = TreeItem;
                    runItem.IsOnLine = false;
                    runItem.NodeValue = runInfoList[i];
                    runItem.NodeType = TreeItemType.RunInfo;
                    runItem.Name = runInfoList[i].Name;
                    runItem.StrRunSerialNumber = runInfoList[i].RunSerialNumber;
                    // Runs default to expanded offline and collapsed when online; a stored state
                    // for the run overrides the default.
                    bool defaultIsExpand = true;
                    if (m_IsOnlineStatus)
                    {
                        defaultIsExpand = false;
                    }
                    bool isExpanded = FindRunInfoTreeItemStatus(runInfoList[i], defaultIsExpand);
                    runItem.IsExpand = isExpanded;
                    runItem.IsNeedRebackData = runInfoList[i].NeedRebackData;
                    runItem.PathString = runInfoList[i].RunPath;
                    // Runs needing reback data are drawn in red.
                    if (runItem.IsNeedRebackData)
                    {
                        runItem.FontColor =
                                                new System.Windows.Media.BrushConverter().ConvertFromString("#ff0000")
                                                as Brush;
                    }

                    // The run node is attached before its analyses are added, so it stays even
                    // when empty.
                    TreeItem.Items.Add(runItem);
                    AddAnalysisNode(runInfoList[i].RunSerialNumber, runItem, signaType, false, m_iProject);
                    // The active run is styled, and it is fully expanded only when it is expanded
                    // and no template data exists.
                    if (runInfoList[i].Active)
                    {
                        SetActiveRunStyle(runItem);
                        if (isExpanded)
                        {
                            if (!IsExistTemplateData())
                            {
                                ExtendMethod.ExpandSub(runItem, true, false);//   展开所有直到结束
                            }
                        }
                    }
                }
            }

            // Project-level analyses go directly under the root, after all run nodes.
            AddAnalysisNode("PrjRunSerialNumber", TreeItem, signaType, false, m_iProject);
        }

        /// <summary>
        /// Returns true when the list has at most one entry or all entries share one channel group
        /// ID. Otherwise it returns false if any entry shares check's channel group but has a
        /// different machine ID. For example, with entries (group 1, machine 3), (group 1, machine
        /// 4), (group 2, machine 5) and check (group 1, machine 3), the result is false because of
        /// machine 4.
        /// </summary>
        public bool IsSameChannelGroupID(SignalInfo check, List<SignalInfo> lstMachineInfo)
        {
            if (lstMachineInfo.Count <= 1)
            {
                return true;
            }

            bool result = true;
            int firstChannelGroupID = lstMachineInfo[0].ChannelGroupID;
            for (int i = 0; i < lstMachineInfo.Count; i++)
            {
                if (firstChannelGroupID != lstMachineInfo[i].ChannelGroupID)
                {
                    result = false;
                    break;
                }
            }

            if (result)
            {
                return true; // channelgroup 都相同ok
            }
            else
            {
                for (int i = 0; i < lstMachineInfo.Count; i++)
                {
                    if (lstMachineInfo[i].ChannelGroupID == check.ChannelGroupID
                        && lstMachineInfo[i].MachineID != check.MachineID)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// For each analysis, the groups are fetched first and an analysis without groups is
        /// skipped. Time-analysis groups attach directly to parent. Every other analysis gets a
        /// method node that is attached only if some group under it produced children.
        /// </summary>
        private void AddAnalysisNode(string strRunSerialNumber, TreeItemData parent, int[] signaType, bool bOnline,
                                    IOnLineQuery query)
        {
            List<AnalysisInfo> analysisInfos = query.GetAnalysisInfo(strRunSerialNumber);
            if (analysisInfos == null || analysisInfos.Count == 0)
            {
                return;
            }

            for (int i = 0; i < analysisInfos.Count; i++)
            {
                List<GroupInfo> g = query.GetGroupInfo(analysisInfos[i].RunSerialNumber,
                                                       analysisInfos[i].MethodType);
                if (g == null || g.Count == 0)
                {
                    continue;
                }

                if (analysisInfos[i].MethodType == SystemGlobalOption.TIME_ANALYSIS_GUID) // 定义数据的树形列表(时域分析持有固定的硬件通道)
                {
                    // These are localized format strings. bb receives the 1-based machine number
                    // in {0}; mm receives the 1-based card in {0} and channel group in {1}.
                    string bb = ObdeVio.MultiLanguage.GetText(666); 
                    string mm = ObdeVio.MultiLanguage.GetText(685); 

                    for (int j = 0; j < g.Count; j++)
                    {
                        //从该方法下找到子节点
                        List<SignalInfo> ss = query.GetSignalInfo(strRunSerialNumber,
                                                                  analysisInfos[i].MethodType,
                                                                  g[j].GroupType, false);
                        // A group with no signals is skipped entirely, including digital groups.
                        if (ss.Count == 0)
                        {
                            continue;
                        }
                        // Digital groups are built from algorithm entries; ss only served to check
                        // that the group is not empty.
                        if (g[j].GroupType == TimeDefine.DIGITAL_GROUP) // 常规数字量
                        {
                            List<AlgorithmInfo> a = query.GetGroupSignalInfo(strRunSerialNumber,
                                                                             analysisInfos[i].MethodType,
                                                                             g[j].GroupType, false);
                            AddGroupAlgorithmNode(a, parent, g[j], signaType, bOnline);
                        }
                        else //常规动态信号
                        {
                            // Dynamic signals are grouped by machine under one group node. There
                            // is one machine child per distinct channel group, machine ID and IP
                            // combination, taken from the group's signals.
                            List<SignalInfo> machineInfos = GetMachineInfo(ss);
                            if (machineInfos.Count > 0)
                            {
                                // The group node is built detached. It is attached below only if
                                // at least one machine node received signals.
                                TreeItemData groupItem = GetGroupItem(parent, g[j], bOnline);
                                for (int m = 0; m < machineInfos.Count; m++)
                                {
                                    TreeItemData machineItem = new TreeItemData();
                                    machineItem.Parent = groupItem;
                                    machineItem.IsOnLine = bOnline;
                                    machineItem.NodeType = TreeItemType.Machine;
                                    machineItem.StrRunSerialNumber = strRunSerialNumber;
                                    machineItem.NodeValue = machineInfos[m];
                                    // A machine node defaults to its own initial IsExpand value.
                                    // That value is replaced by the stored state for this machine
                                    // and group when the group node has a parent and carries a
                                    // GroupInfo.
                                    bool isChildExpand = machineItem.IsExpand;
                                    if (groupItem != null && groupItem.Parent != null)
                                    {
                                        if (groupItem.NodeValue is GroupInfo)
                                        {
                                            machineItem.IsExpand = FindMachineTreeItemStatus(machineInfos[m],
                                                    (GroupInfo)groupItem.NodeValue,
                                                    isChildExpand);
                                        }
                                           
                                    }
                                    string strMachine;
                                    // Three label forms are possible. Without an IP, bb is filled
                                    // with the machine ID plus one, so ID 0 gives "1". With an IP
                                    // and an instrument type that has a control entry, the card
                                    // and channel group come from HardChannel. With an IP
                                    // otherwise, the machine number is followed by the IP.
                                    if (string.IsNullOrEmpty(machineInfos[m].MachineIP))
                                    {
                                        strMachine = string.Format(bb, (machineInfos[m].MachineID + 1).ToString());
                                    }
                                    else
                                    {
                                        if (IniCfgQuery.IsExistControl(machineInfos[m].InstrumentType))
                                        {
                                            int cardID = 0, channelGroupId = 0;
                                            HardChannel.GetCollectInfo(machineInfos[m].InstrumentType, machineInfos[m].MachineID, ref cardID, ref channelGroupId);
                                            // The format is assembled as "[" + mm + "]{2}", so
                                            // mm's placeholders take the card and channel group
                                            // and the IP fills {2}. For example, cardID 0 and
                                            // channelGroupId 2 supply "1" and "3".
                                            strMachine = string.Format("[" + mm + "]{2}", 
                                                                                                (cardID + 1).ToString(),
                                                                                                (channelGroupId + 1).ToString(),
                                                                                                machineInfos[m].MachineIP);
                                        }
                                        else
                                        {
                                            // Here bb's {0} takes the 1-based machine number, and
                                            // the IP follows the brackets through {1}.
                                            strMachine = string.Format("[" + bb + "]{1}",
                                                                                                (machineInfos[m].MachineID + 1).ToString(),
                                                                                                machineInfos[m].MachineIP);
                                        }

                                    }

                                    machineItem.Name = strMachine;

                                    // Signals are matched to a machine node by IsAssicateMac and
                                    // machine ID alone. The IP and channel group are not compared
                                    // at this step.
                                    for (int k = 0; k < ss.Count; k++)
                                    {
                                        if (ss[k].IsAssicateMac && ss[k].MachineID == machineInfos[m].MachineID)
                                        {
                                            AddSignalTreeNode(signaType, machineItem, ss[k], bOnline, true);
                                        }
                                    }
                                    if (machineItem.Items.Count > 0)
                                    {
                                        groupItem.Items.Add(machineItem);
                                    }
                                }

                                if (groupItem.Items.Count > 0)
                                {
                                    parent.Items.Add(groupItem);
                                }

                                // Signals not tied to a machine go into a second group node for
                                // the same GroupInfo, attached as a sibling after the
                                // machine-grouped node.
                                List<SignalInfo> temp = new List<SignalInfo>();
                                for (int n = 0; n < ss.Count; n++)
                                {
                                    if (!ss[n].IsAssicateMac)
                                    {
                                        temp.Add(ss[n]);
                                    }
                                }

                                if (temp.Count != 0)
                                {
                                    AddGroupNode(temp, parent, g[j], signaType, bOnline);
                                }
                            }
                            else
                            {
                                AddGroupNode(ss, parent, g[j], signaType, bOnline);
                            }
                        }
                    }
                }
                else
                {
                    // The method node's expansion defaults to its initial IsExpand value and is
                    // overridden by the stored state for this analysis.
                    TreeItemData methodItem = new TreeItemData();
                    methodItem.Parent = parent;
                    methodItem.IsOnLine = bOnline;
                    methodItem.NodeType = TreeItemType.AnalysisInfo;
                    methodItem.NodeValue = analysisInfos[i];
                    methodItem.Name = analysisInfos[i].Name;
                    methodItem.IsExpand = FindAnalysisInfoTreeItemStatus(analysisInfos[i], methodItem.IsExpand);

                    methodItem.StrRunSerialNumber = strRunSerialNumber;
                    SetTreeItemIcon(methodItem,methodItem.Name);
                    for (int j = 0; j < g.Count; j++)
                    {
                        GroupInfo info = g[j];
                        List<AlgorithmInfo> t = query.GetGroupSignalInfo(strRunSerialNumber,
                                                                         analysisInfos[i].MethodType,
                                                                         info.SerialNumber, false);
                        // Grouped entries are fetched by the group's serial number, while
                        // ungrouped signals are fetched by group type. Order analyses place their
                        // signals directly under the group. Other grouped analyses add one node
                        // per algorithm.
                        if (info.IsNeedGroup)
                        {
                            if (info.AnalysisType == SystemGlobalOption.ORDER_GUID)
                            {
                                AddOrderGroupNode(t, methodItem, g[j], signaType, bOnline);
                            }
                            else
                            {
                                AddGroupAlgorithmNode(t, methodItem, g[j], signaType, bOnline);
                            }
                        }
                        else
                        {
                            List<SignalInfo> ss = query.GetSignalInfo(strRunSerialNumber,
                                                                      analysisInfos[i].MethodType,
                                                                      g[j].GroupType, false);
                            AddGroupNode(ss, methodItem, g[j], signaType, bOnline);
                        }
                    }
                    if (methodItem.Items.Count != 0)
                    {
                        parent.Items.Add(methodItem);
                    }
                }
            }
        }

        private List<Signal> GetSignal(List<SignalInfo> lstSignalInfo)
        {
            List<Signal> lstSignal = new List<Signal>();
            return lstSignal;
        }

        /// <summary>
        /// Builds a three-level branch of group, algorithm and signals. An algorithm node is kept
        /// only if it holds a signal, and the group only if it holds an algorithm. The
        /// time-analysis flag passed to CheckIsShow comes from the group's analysis type.
        /// </summary>
        private void AddGroupAlgorithmNode(List<AlgorithmInfo> lstAlgorithm, TreeItemData parent,
                                          GroupInfo groupInfo, int[] signaType, bool bOnline)
        {
            TreeItemData temp = GetGroupItem(parent, groupInfo, bOnline);
            for (int j = 0; j < lstAlgorithm.Count; j++)
            {
                TreeItemData groupItem = new TreeItemData();

                groupItem.Parent = temp;
                groupItem.IsOnLine = bOnline;
                groupItem.NodeType = TreeItemType.Algorithm;

                groupItem.NodeValue = null;
                groupItem.Name = lstAlgorithm[j].Name;

                // Algorithm nodes are always expanded and carry no NodeValue. The empty name
                // passed to SetTreeItemIcon selects the default icon.
                groupItem.IsExpand = true;
                groupItem.StrRunSerialNumber = groupInfo.RunSerialNumber;
                SetTreeItemIcon(groupItem,"");

                List<SignalInfo> lstTimeSignalInfo = lstAlgorithm[j].m_lstSignal;
                AddSignalTreeNode(signaType, groupItem, lstTimeSignalInfo, bOnline,
                                  groupInfo.AnalysisType == SystemGlobalOption.TIME_ANALYSIS_GUID);

                if (groupItem.Items.Count > 0)
                {
                    temp.Items.Add(groupItem);
                }
            }

            if (temp.Items.Count > 0)
            {
                parent.Items.Add(temp);
            }
        }

        /// <summary>
        /// Order groups leave out the algorithm level: the signals of every algorithm go straight
        /// under the group node, in algorithm order.
        /// </summary>
        private void AddOrderGroupNode(List<AlgorithmInfo> lstAlgorithm, TreeItemData parent, GroupInfo groupInfo,
                                      int[] signaType, bool bOnline)
        {
            TreeItemData temp = GetGroupItem(parent, groupInfo, bOnline);
            for (int j = 0; j < lstAlgorithm.Count; j++)
            {
                List<SignalInfo> lstTimeSignalInfo = lstAlgorithm[j].m_lstSignal;
                AddSignalTreeNode(signaType, temp, lstTimeSignalInfo, bOnline,
                                  groupInfo.AnalysisType == SystemGlobalOption.TIME_ANALYSIS_GUID);
            }

            if (temp.Items.Count > 0)
            {
                parent.Items.Add(temp);
            }
        }

        /// <summary>
        /// A null or empty list creates no group node. A group whose signals are all filtered out
        /// is not attached either.
        /// </summary>
        private void AddGroupNode(List<SignalInfo> lsSignaInfo, TreeItemData parent, GroupInfo info,
                                  int[] signaType, bool bOnline)
        {
            if (lsSignaInfo == null || lsSignaInfo.Count == 0)
            {
                return;
            }

            TreeItemData temp = GetGroupItem(parent, info, bOnline);
            AddSignalTreeNode(signaType, temp, lsSignaInfo, bOnline, info.AnalysisType == SystemGlobalOption.TIME_ANALYSIS_GUID);
            if (temp.Items.Count != 0)
            {
                parent.Items.Add(temp);
            }
        }

        /// <summary>
        /// 取得分组树节点。
        /// </summary>
        private TreeItemData GetGroupItem(TreeItemData parent, GroupInfo info, bool bOnLine)
        {
            // The node is returned detached. Every caller attaches it to parent only after
            // checking that it has children, which is how empty groups are dropped. Its expansion
            // starts from the node's default and is overridden by the stored state for the group.
            // Its icon is chosen from the group name.
            TreeItemData groupItem = new TreeItemData();
            groupItem.NodeType = TreeItemType.Group;
            groupItem.Parent = parent;
            groupItem.NodeValue = info;
            groupItem.IsOnLine = bOnLine;
            groupItem.Name = info.Name;
            groupItem.StrRunSerialNumber = info.RunSerialNumber;
            bool isExpand = groupItem.IsExpand;
            groupItem.IsExpand = FindGroupTreeItemStatus(info, isExpand);
            SetTreeItemIcon(groupItem, groupItem.Name);

            return groupItem;
        }

        /// <summary>
        /// Keeps the first SignalInfo for each distinct combination of channel group, machine ID
        /// and IP, then sorts the result with SignalInfo.SortMachineID. For example, signals
        /// (g1,m0,A), (g1,m0,A) and (g2,m0,A) yield two entries. The lookup is a linear scan, so
        /// the cost grows quadratically with the number of signals.
        /// </summary>
        private List<SignalInfo> GetMachineInfo(List<SignalInfo> lstTimeSignalInfo)
        {
            List<SignalInfo> lstInfo = new List<SignalInfo>();
            int machineID;
            string machineip;
            int channelGroup;
            bool bfind;
            for (int i = 0; i < lstTimeSignalInfo.Count; i++)
            {
                machineID = lstTimeSignalInfo[i].MachineID;
                machineip = lstTimeSignalInfo[i].MachineIP;
                channelGroup = lstTimeSignalInfo[i].ChannelGroupID;

                bfind = false;
                for (int j = 0; j < lstInfo.Count; j++)
                {
                    if (lstInfo[j].ChannelGroupID == channelGroup 
                        && lstInfo[j].MachineID == machineID 
                        && lstInfo[j].MachineIP == machineip)
                    {
                        bfind = true;
                        break;
                    }
                }

                if (!bfind)
                {
                    lstInfo.Add(lstTimeSignalInfo[i]);
                }
            }

            lstInfo.Sort(SignalInfo.SortMachineID);
            return lstInfo;
        }


        /// <summary>
        /// The icon is chosen by exact match of the node name against the constants below. Any
        /// other name, including the empty string, gets the default icon. The counter group shares
        /// the analog icon.
        /// </summary>
        private void SetTreeItemIcon(TreeItemData treeItemData, string strName)
        {
            switch (strName)
            {
                case ANALOG:
                    treeItemData.Icon = "treeAnalog.png";
                    break;
                case RATOTE:
                    treeItemData.Icon = "treeRatote.PNG";
                    break;
                case GPS:
                    treeItemData.Icon = "treeGPS.png";
                    break;
                case SIGNALSOURCE:
                    treeItemData.Icon = "treeSignalSource.png";
                    break;
                case CAN:
                    treeItemData.Icon = "treeCAN.png";
                    break;
                case PLUS:
                    treeItemData.Icon = "treeAnalog.png";
                    break;
                case IO:
                    treeItemData.Icon = "IO.png";
                    break;
                case TIMEANALYSIS:
                    treeItemData.Icon = "treeTimeAnalysis.png";
                    break;
                case MATH:
                    treeItemData.Icon = "treeMath.png";
                    break;
                default:
                    treeItemData.Icon = "treeAmpl.png";
                    break;
            }
        }

        /// <summary>
        /// These must stay compile-time constants because the switch above uses them as case
        /// labels. A name differing by even one character from a constant falls to the default
        /// icon.
        /// </summary>
        private const string ANALOG = "模拟通道";
        private const string RATOTE = "转速组";
        private const string GPS = "GPS组";
        private const string SIGNALSOURCE = "信号源组";
        private const string CAN = "CAN组";
        private const string PLUS = "计数器组";
        private const string IO = "IO组";
        private const string TIMEANALYSIS = "时域分析";
        public const string MATH = "信号处理";
    }
}
