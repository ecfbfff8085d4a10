/*
 * Builds a flatter signal list. Under one project root come an optional live-data node for the
 * active run and one node per used run, and each holds its signals directly with no analysis or
 * group levels. Project-level signals go directly under the root. Signals pass the same search and
 * CheckIsShow filtering as the tree builder, and are sorted by name when the inherited sort
 * setting is 0. Unlike the tree builder, runs and the live-data node default to collapsed and are
 * never auto-expanded. KeyInfo pairs a shift flag, false by default, with a first-node reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;


namespace GalnoDor
{
    class KeyInfo
    {
        public KeyInfo()
        {
        }

        public bool m_IsPressShift = false;
        
        public TreeItemData m_FirstNode;
    }

    public class ReadProjectList : ReadProject
    {
        public override System.Collections.ObjectModel.ObservableCollection<TreeItemData> GetTreeData
                                                                                                     (int[] signaType)
        {
            System.Collections.ObjectModel.ObservableCollection<TreeItemData> resultList =
                new System.Collections.ObjectModel.ObservableCollection<TreeItemData>();

            GetProject(resultList, signaType);
            return resultList;
        }

        /// <summary>
        /// Trace.Assert reports a null project through the trace listeners; the null check still
        /// returns without adding any node.
        /// </summary>
        private void GetProject(System.Collections.ObjectModel.ObservableCollection<TreeItemData> RootList, int[] signaType)
        {
            System.Diagnostics.Trace.Assert(m_iProject != null, "Check to determine if the m_iProject is null before calling the method");
            if (m_iProject == null)
            {
                return;
            }

            ProjectInfo projectInfo = m_iProject.GetProjectInfo();
            TreeItemData itemData = new TreeItemData();
            itemData.NodeType = TreeItemType.Project;
            itemData.IsLastChild = true;
            itemData.PathString = projectInfo.strProjectPath;

            bool isOnLine = false;

            string projectName = m_iProject.GetProjectName();
            // An empty project name is replaced by localized text and marks the root as online;
            // the same text becomes its NodeValue.
            if (projectName == null || projectName == "")
            {
                projectName = ObdeVio.MultiLanguage.GetText(159); //"在线采集项目";
                isOnLine = true;
            }
            else
            {
                isOnLine = false;
            }

            itemData.IsOnLine = isOnLine;
            itemData.NodeValue = projectName;
            itemData.Name = projectName;

            itemData.IsExpand = FindProjectTreeItemStatus(projectInfo, true);

            RootList.Add(itemData);

            List<RunInfo> runInfoList = m_iProject.GetRunInfo();
            RunInfo activeRunInfo = m_iProject.GetActiveRunInfo();
            if (runInfoList == null)
            {
                return;
            }

            // The live-data node is added first under the root, before any run node.
            if (IsUse(activeRunInfo)) // 多出的项
            {

                this.GetOnline(itemData, activeRunInfo, signaType);

            }

            for (int i = 0; i < runInfoList.Count; i++)
            {
                if (IsUse(runInfoList[i]))
                {
                    // During live, non-scope sampling the active run is skipped, because the
                    // live-data node already shows it.
                    if (m_IsOnlineStatus && m_MainControl.IsSampling() && !m_MainControl.IsScopeSample())
                    {
                        RunInfo runInfo = runInfoList[i];
                        if (runInfo.RunSerialNumber == activeRunInfo.RunSerialNumber) //当前RUN
                        {
                            continue;
                        }
                    }

                    TreeItemData runItem = new TreeItemData();
                    runItem.Parent = itemData;
                    runItem.IsOnLine = false;
                    runItem.NodeValue = runInfoList[i];
                    runItem.NodeType = TreeItemType.RunInfo;
                    runItem.Name = runInfoList[i].Name;
                    runItem.StrRunSerialNumber = runInfoList[i].RunSerialNumber;
                    runItem.IsNeedRebackData = runInfoList[i].NeedRebackData;
                    runItem.PathString = runInfoList[i].RunPath;
                    if (runItem.IsNeedRebackData)
                    {
                        runItem.FontColor =
                                                new System.Windows.Media.BrushConverter().ConvertFromString("#ff0000") as System.Windows.Media.Brush;
                    }
                    // Runs default to collapsed regardless of online status, unless a stored state
                    // says otherwise.
                    bool isExpanded = FindRunInfoTreeItemStatus(runInfoList[i], false);
                    runItem.IsExpand = isExpanded;
                    itemData.Items.Add(runItem);
                    AddAnalysisNode(m_iProject, false, runInfoList[i].RunSerialNumber, runItem, signaType);
                    if (runInfoList[i].Active)
                    {
                        SetActiveRunStyle(runItem);
                    }
                }
            }

            AddAnalysisNode(m_iProject, false, "PrjRunSerialNumber", itemData, signaType);
        }

        /// <summary>
        /// Every signal from every analysis of the run is collected into one list and then attached
        /// to parentNode. The time-analysis flag for CheckIsShow depends on each analysis's method
        /// type. A signal that has an exceed-range check is recorded in _SignalInfosBeforeFilter
        /// even when it is hidden. The parent node is kept even if no signal passes.
        /// </summary>
        private void AddAnalysisNode(IOnLineQuery iQuery, bool isOnLine, string runSerialNum, TreeItemData parentNode,
                                    int[] signaType)
        {

            List<AnalysisInfo> analysisInfo = iQuery.GetAnalysisInfo(runSerialNum);
            if (analysisInfo == null)
            {
                return;
            }

            List<TreeItemData> lstItemData = new List<TreeItemData>();
            for (int j = 0; j < analysisInfo.Count; j++)
            {
                List<SignalInfo> temp = iQuery.GetSignalInfo(runSerialNum, analysisInfo[j].MethodType);
                if (temp == null || temp.Count == 0)
                {
                    continue; // 少了一项 修改为继续
                }

                for (int i = 0; i < temp.Count; i++)
                {
                    if (!IsTheSearchSignal(temp[i]))
                    {
                        continue;
                    }
                    bool existCheckChannelDataExceedRange;
                    bool isShow = CheckIsShow(signaType, temp[i], analysisInfo[j].MethodType == SystemGlobalOption.TIME_ANALYSIS_GUID, out existCheckChannelDataExceedRange);

                    if (existCheckChannelDataExceedRange)
                    {
                        _SignalInfosBeforeFilter.Add(temp[i]);
                    }

                    if (!isShow)
                    {
                        continue;
                    }

                    TreeItemData signalData = new TreeItemData();
                    signalData.Parent = parentNode;
                    signalData.IsOnLine = isOnLine;
                    signalData.NodeType = TreeItemType.SignalInfo;
                    signalData.NodeValue = temp[i];
                    signalData.Name = GetSignalDiplayStr(temp[i]);
                    signalData.Unit = temp[i].Unit;
                    signalData.ChannelName = temp[i].ChannelName;
                    signalData.SampleFreq = ObdeVio.ExtFun.FreqFormat(temp[i].SampleFreq);
                    signalData.GuidKey = temp[i].SerialNumber;
                    signalData.StrRunSerialNumber = runSerialNum;

                    lstItemData.Add(signalData);
                }
            }
            // Sort type 0 orders the signals by name; any other value keeps the query order,
            // analysis by analysis.
            if (m_TreeParam.SortType == 0)
            {
                this.Sort(lstItemData);
            }

            for (int i = 0; i < lstItemData.Count; i++)
            {
                parentNode.Items.Add(lstItemData[i]);
            }
        }

        /// <summary>
        /// Same conditions as in the tree builder, but the live-data node defaults to collapsed
        /// (false) and its children are never auto-expanded.
        /// </summary>
        private void GetOnline(TreeItemData treeNode, RunInfo activeRunName, int[] signaType)
        {
            if (m_onLineQuery == null || !m_IsOnlineStatus)
            {
                return;
            }

            string onLineName = ObdeVio.MultiLanguage.GetText(158); //"实时数据";

            TreeItemData onlineItem = new TreeItemData();
            if (m_IsOnlineStatus && m_MainControl.IsSampling() && !m_MainControl.IsScopeSample())
            {
                onLineName = activeRunName.Name; // 实时数据为当前的Run
                SetActiveRunStyle(onlineItem);
                onlineItem.PathString = activeRunName.RunPath;
            }

            onlineItem.Name = onLineName;
            onlineItem.Parent = treeNode;
            onlineItem.IsLastChild = true;
            onlineItem.NodeType = TreeItemType.OnlineInfo;
            onlineItem.IsOnLine = true;
            onlineItem.NodeValue = null;
            onlineItem.StrRunSerialNumber = "OnLineRunSerialNumber";
            onlineItem.IsExpand = FindOnlineInfoTreeItemStatus(false);
            treeNode.Items.Add(onlineItem);

            this.AddAnalysisNode(m_onLineQuery, true, "OnLineRunSerialNumber", onlineItem, signaType);
        }

        /// <summary>
        /// Rebuilds the list in name order. Items are bucketed by Name, the names are sorted with
        /// Array.Sort's default string comparer, and each name's bucket is emitted. Items sharing a
        /// name keep their original relative order.
        /// </summary>
        private void Sort(List<TreeItemData> lstItemData)
        {
            if (lstItemData == null || lstItemData.Count == 0)
            {
                return;
            }

            Dictionary<string, List<TreeItemData>> dicItemData = new Dictionary<string, List<TreeItemData>>();
            for (int i = 0; i < lstItemData.Count; i++)
            {
                TreeItemData itemData = lstItemData[i];
                string name =itemData.Name;
                if (dicItemData.ContainsKey(name))
                {
                    dicItemData[name].Add(itemData);
                }
                else
                {
                    dicItemData.Add(name, new List<TreeItemData>(){itemData});
                }
            }

            // A name occurring n times appears n times here. For example, names B, A, B give the
            // sorted array A, B, B.
            string[] sortArr = lstItemData.Select(s => s.Name).ToArray();
            Array.Sort(sortArr);
            lstItemData.Clear();
            for (int i = 0; i < sortArr.Length; i++)
            {
                string item = sortArr[i];
                if (dicItemData.ContainsKey(item))
                {

                        List<TreeItemData> lstTemp = dicItemData[item];
                        for (int j = 0; j < lstTemp.Count; j++)
                        {
                            TreeItemData ite = lstTemp[j];
                            // On the second "B" the whole bucket is already in the list, so the
                            // Contains check keeps each item exactly once. The result for B, A, B
                            // is therefore A, B1, B2.
                            if (!lstItemData.Contains(ite))//异常重复
                                lstItemData.Add(ite);
                        }
                    
                }
            }
        }
    }
}
