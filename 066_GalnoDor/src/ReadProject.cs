/*
 * Builds and filters the data behind a signal tree of project, run, analysis, group and machine
 * nodes; derived classes implement GetTreeData and rely on the helpers here. Collaborators
 * (project, online query, main controller, tree parameters, filter settings) are injected through
 * setters or public fields before tree building. SetTemplateTreeItems records the nodes of an
 * already shown tree into lstTreeItemData, and the Find*TreeItemStatus methods look up those
 * records so a rebuilt tree can restore each node's expand state. CheckIsShow and
 * IsTheSearchSignal decide per signal whether it appears, using the delegates, the main
 * controller, m_FilterSetting and the display string from GetSignalDiplayStr. The signal checks
 * read m_MainControl, m_FilterSetting and m_TreeParam without null checks, so these must be set
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AnalysisInterface;
using System.Collections.ObjectModel;
using Algorithm;
using System.Windows.Media;

namespace GalnoDor
{
    /// <summary>
    /// 读取工程辅助类
    /// </summary>
    public abstract class ReadProject : IReadProject
    {
        # region 变量

        /// <summary>
        /// This class only exposes this list through SignalInfosBeforeFilter; it does not add or
        /// clear entries itself.
        /// </summary>
        protected List<Algorithm.SignalInfo> _SignalInfosBeforeFilter = new List<Algorithm.SignalInfo>();

        /// <summary>
        /// Assigned through SetIProject; protected so derived GetTreeData implementations can reach
        /// the opened project.
        /// </summary>
        protected Algorithm.IProject m_iProject;

        /// <summary>
        /// Assigned through SetIOnLineQuery; protected so derived classes can run online queries.
        /// </summary>
        protected Algorithm.IOnLineQuery m_onLineQuery;

        //树控件需加载tempia文件，则需要将tempia中的数据版本不匹配和工频未知也加载到树控件tempia的节点上
        protected bool m_IsOnlineStatus = false;
        
        /// <summary>
        /// 提出来，避免总线上下线频繁加载
        /// </summary>
        protected Common.IMainController m_MainControl;

        /// <summary>
        /// 在线加载tempi文件时，需要将原始聚类结果加载到树上
        /// </summary>
        protected List<RunInfo> lstNotUseRun = null;
        /// <summary>
        /// 辅助获取绘图数据的委托
        /// </summary>
        public Func<SignalInfo, bool> ChartFeachConditionDeleate;
        /// <summary>
        /// 特殊条件委托调用
        /// </summary>
        public Func<SignalInfo, bool> SpecialConditionDeleate;
        /// <summary>
        /// 获取搜索和筛选后的信号--key为type
        /// </summary>
        protected Dictionary<TreeItemType, List<TreeItemData>> lstTreeItemData = new Dictionary<TreeItemType, List<TreeItemData>>();

        /// <summary>
        /// IsFeachUIFilterCondition calls IsFeach on this without a null check, so it must be
        /// assigned before CheckIsShow reaches the UI filter step.
        /// </summary>
        public FilterSetting m_FilterSetting;
        /// <summary>
        /// 树加载参数
        /// </summary>
        protected TreeParam m_TreeParam;
        # endregion

        # region 方法

        /// <summary>
        /// 获取搜索和筛选之前的信号列表
        /// </summary>
        public List<SignalInfo> SignalInfosBeforeFilter
        {
            // Returns the field's own list instance, so a caller that changes it changes the list
            // this object holds.
            get { return _SignalInfosBeforeFilter; }
        }

        /// <summary>
        /// IsTheSearchSignal and GetSignalDiplayStr read m_TreeParam without a null check, so this
        /// must be called before either of them.
        /// </summary>
        public void SetTreeParam(TreeParam treeParam)
        {
            m_TreeParam = treeParam;
        }

        /// <summary>
        /// Implemented by derived classes to build the tree; CheckIsShow treats a null or empty
        /// signal-type array as no type restriction, so an implementation can pass the array
        /// straight through.
        /// </summary>
        public abstract ObservableCollection<TreeItemData> GetTreeData(int[] signaType);

        /// <summary>
        /// 设置主控制器
        /// </summary>
        /// <param name="control">主控制器</param>
        public void SetMainControl(Common.IMainController control)
        {
            // Needed before CheckIsShow reaches the UI filter, which resolves each SignalInfo to a
            // Signal through this controller.
            m_MainControl = control;
        }

        public void SetIsLoadOnline(bool isloadonline)
        {
            // Stored for derived classes; nothing in this class reads the flag.
            m_IsOnlineStatus = isloadonline;
        }

        /// <summary>
        /// 设置打开的工程对象
        /// </summary>
        /// <param name="iProject"></param>
        public void SetIProject(Algorithm.IProject iProject)
        {
            m_iProject = iProject;
        }

        /// <summary>
        /// 设置在线查询对象
        /// </summary>
        /// <param name="onLineQuery"></param>
        public void SetIOnLineQuery(Algorithm.IOnLineQuery onLineQuery)
        {
            m_onLineQuery = onLineQuery;
        }

        /// <summary>
        /// 对节点进行统计
        /// </summary>
        /// <param name="_lstTreeItemData">树节点集合</param>
        private void StatTreeItemsNodes(ObservableCollection<TreeItemData> _lstTreeItemData)
        {
            // Depth-first walk that appends every node of a tracked type to the list under its
            // NodeType key. Nodes of other types are not recorded, but their children are still
            // visited. Entries are never cleared here, so repeated calls keep appending, and
            // because the Find methods return the first match, the earliest recorded state wins.
            if (_lstTreeItemData != null && _lstTreeItemData.Count > 0)
            {
                foreach (object item in _lstTreeItemData)
                {
                    // Entries that are not TreeItemData become null and are skipped for both
                    // recording and recursion.
                    TreeItemData data = item as TreeItemData;
                    if (data != null)
                    {
                        switch (data.NodeType)
                        {
                            //工程根节点
                            case TreeItemType.Project:
                                // Each case repeats the same step: on the first node of a type,
                                // create that key's list; after that, append to it.
                                if (lstTreeItemData.ContainsKey(TreeItemType.Project))
                                {
                                    lstTreeItemData[TreeItemType.Project].Add(data);
                                }
                                else
                                {
                                    List<TreeItemData> lstItemDatas = new List<TreeItemData>();
                                    lstItemDatas.Add(data);
                                    lstTreeItemData.Add(TreeItemType.Project, lstItemDatas);
                                }
                                break;
                            //聚类结果节点
                            case TreeItemType.RunInfo:
                                if (lstTreeItemData.ContainsKey(TreeItemType.RunInfo))
                                {
                                    lstTreeItemData[TreeItemType.RunInfo].Add(data);
                                }
                                else
                                {
                                    List<TreeItemData> lstItemDatas = new List<TreeItemData>();
                                    lstItemDatas.Add(data);
                                    lstTreeItemData.Add(TreeItemType.RunInfo, lstItemDatas);
                                }
                                break;
                            //在线监控节点
                            case TreeItemType.OnlineInfo:
                                if (lstTreeItemData.ContainsKey(TreeItemType.OnlineInfo))
                                {
                                    lstTreeItemData[TreeItemType.OnlineInfo].Add(data);
                                }
                                else
                                {
                                    List<TreeItemData> lstItemDatas = new List<TreeItemData>();
                                    lstItemDatas.Add(data);
                                    lstTreeItemData.Add(TreeItemType.OnlineInfo, lstItemDatas);
                                }
                                break;
                            //分析信息节点
                            case TreeItemType.AnalysisInfo:
                                if (lstTreeItemData.ContainsKey(TreeItemType.AnalysisInfo))
                                {
                                    lstTreeItemData[TreeItemType.AnalysisInfo].Add(data);
                                }
                                else
                                {
                                    List<TreeItemData> lstItemDatas = new List<TreeItemData>();
                                    lstItemDatas.Add(data);
                                    lstTreeItemData.Add(TreeItemType.AnalysisInfo, lstItemDatas);
                                }
                                break;
                            //分组信息节点
                            case TreeItemType.Group:
                                if (lstTreeItemData.ContainsKey(TreeItemType.Group))
                                {
                                    lstTreeItemData[TreeItemType.Group].Add(data);
                                }
                                else
                                {
                                    List<TreeItemData> lstItemDatas = new List<TreeItemData>();
                                    lstItemDatas.Add(data);
                                    lstTreeItemData.Add(TreeItemType.Group, lstItemDatas);
                                }
                                break;
                            //机组信息节点
                            case TreeItemType.Machine:
                                if (lstTreeItemData.ContainsKey(TreeItemType.Machine))
                                {
                                    lstTreeItemData[TreeItemType.Machine].Add(data);
                                }
                                else
                                {
                                    List<TreeItemData> lstItemDatas = new List<TreeItemData>();
                                    lstItemDatas.Add(data);
                                    lstTreeItemData.Add(TreeItemType.Machine, lstItemDatas);
                                }
                                break;
                        }
                    }
                    // Recursion happens after the node itself is recorded, so a parent always
                    // comes before its children in each list.
                    if (data != null)
                    {
                        if (data.Items.Count > 0)
                        {
                            StatTreeItemsNodes(data.Items);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置模板数据
        /// </summary>
        /// <param name="_lstTreeItemData"></param>
        public void SetTemplateTreeItems(ObservableCollection<object> _lstTreeItemData)
        {
            // The input holds plain objects, while StatTreeItemsNodes takes a collection of
            // TreeItemData. Each top-level TreeItemData is therefore wrapped in a one-element
            // collection, and any other object is ignored.
            if (_lstTreeItemData != null && _lstTreeItemData.Count > 0)
            {
                foreach (object item in _lstTreeItemData)
                {
                    if (item is TreeItemData)
                    {
                        ObservableCollection<TreeItemData> lst = new ObservableCollection<TreeItemData>();
                        lst.Add(item as TreeItemData);
                        StatTreeItemsNodes(lst);
                    }
                }
            }
        }

        /// <summary>
        /// 查询工程节点状态
        /// </summary>
        /// <param name="projectInfo">工程信息</param>
        /// <returns></returns>
        protected bool FindProjectTreeItemStatus(ProjectInfo projectInfo, bool _DefaultIsExpand)
        {
            // With no recorded template nodes, the caller's default is used unchanged.
            if (lstTreeItemData == null || lstTreeItemData.Count <= 0)
            {
                return _DefaultIsExpand;
            }

            // Walks all keys but acts only on the Project key; the first Project node whose value
            // is a string and whose PathString equals the project's path supplies the expand
            // state.
            foreach (TreeItemType _Keys in lstTreeItemData.Keys)
            {
                if (_Keys == TreeItemType.Project)
                {
                    foreach (TreeItemData item in lstTreeItemData[_Keys])
                    {
                        if (item.NodeValue is string)
                        {
                            //根据工程路径去查找、
                            if (item.PathString == projectInfo.strProjectPath)
                            {
                                return item.IsExpand;
                            }
                        }
                    }
                }
            }

            return _DefaultIsExpand;
        }

        /// <summary>
        /// 查询聚类结果节点状态
        /// </summary>
        /// <param name="runInfo">聚类结果信息</param>
        /// <returns></returns>
        protected bool FindRunInfoTreeItemStatus(RunInfo runInfo, bool _DefaultIsExpand)
        {
            // With no recorded template nodes, the caller's default is used unchanged.
            if (lstTreeItemData == null || lstTreeItemData.Count <= 0)
            {
                return _DefaultIsExpand;
            }

            foreach (TreeItemType _Keys in lstTreeItemData.Keys)
            {
                if (_Keys == TreeItemType.RunInfo)
                {
                    foreach (TreeItemData item in lstTreeItemData[_Keys])
                    {
                        if (item.NodeValue is RunInfo)
                        {
                            // Runs are identified only by RunSerialNumber, so a recorded run with
                            // serial 4 restores the state for any RunInfo with serial 4.
                            if (((RunInfo)item.NodeValue).RunSerialNumber == runInfo.RunSerialNumber)
                            {
                                return item.IsExpand;
                            }
                        }
                    }
                }
            }

            return _DefaultIsExpand;
        }

        /// <summary>
        /// 查询在线监控节点状态
        /// </summary>
        /// <param name="_DefaultIsExpand">默认展开状态</param>
        /// <returns></returns>
        protected bool FindOnlineInfoTreeItemStatus(bool _DefaultIsExpand)
        {
            // With no recorded template nodes, the caller's default is used unchanged.
            if (lstTreeItemData == null || lstTreeItemData.Count <= 0)
            {
                return _DefaultIsExpand;
            }

            foreach (TreeItemType _Keys in lstTreeItemData.Keys)
            {
                if (_Keys == TreeItemType.OnlineInfo)
                {
                    foreach (TreeItemData item in lstTreeItemData[_Keys])
                    {
                        // Takes the first recorded online node whatever its value, so when several
                        // online nodes are recorded only the earliest counts.
                        return item.IsExpand;
                    }
                }
            }

            return _DefaultIsExpand;
        }

        /// <summary>
        /// 查询分析信息节点状态
        /// </summary>
        /// <param name="analysisInfo">分析信息</param>
        /// <returns></returns>
        protected bool FindAnalysisInfoTreeItemStatus(AnalysisInfo analysisInfo, bool _DefaultIsExpand)
        {
            // With no recorded template nodes, the caller's default is used unchanged.
            if (lstTreeItemData == null || lstTreeItemData.Count <= 0)
            {
                return _DefaultIsExpand;
            }

            foreach (TreeItemType _Keys in lstTreeItemData.Keys)
            {
                if (_Keys == TreeItemType.AnalysisInfo)
                {
                    foreach (TreeItemData item in lstTreeItemData[_Keys])
                    {
                        if (item.NodeValue is AnalysisInfo)
                        {
                            // An analysis node matches only when both MethodType and
                            // RunSerialNumber are equal, so the same method under two runs keeps
                            // separate states.
                            if (((AnalysisInfo)item.NodeValue).MethodType == analysisInfo.MethodType && ((AnalysisInfo)item.NodeValue).RunSerialNumber == analysisInfo.RunSerialNumber)
                            {
                                return item.IsExpand;
                            }
                        }
                    }
                }
            }

            return _DefaultIsExpand;
        }


        /// <summary>
        /// 查询分组信息节点状态
        /// </summary>
        /// <param name="groupInfo">分组信息</param>
        /// <returns></returns>
        protected bool FindGroupTreeItemStatus(GroupInfo groupInfo, bool _DefaultIsExpand)
        {
            // A null group also falls back to the default, because the match below reads its
            // fields.
            if (lstTreeItemData == null || lstTreeItemData.Count <= 0 || groupInfo == null)
            {
                return _DefaultIsExpand;
            }

            foreach (TreeItemType _Keys in lstTreeItemData.Keys)
            {
                if (_Keys == TreeItemType.Group)
                {
                    foreach (TreeItemData item in lstTreeItemData[_Keys])
                    {
                        if (item.NodeValue is GroupInfo)
                        {
                            // Candidates must match AnalysisType and GroupType and have a parent.
                            // The parent, or failing that the grandparent, decides the rest: under
                            // an online node any match counts, and under a run node the group's
                            // RunSerialNumber must also match. For example, a group under an
                            // AnalysisInfo under run 5 goes to the default branch, finds a RunInfo
                            // grandparent and compares serial 5.
                            if (((GroupInfo)item.NodeValue).AnalysisType == groupInfo.AnalysisType && ((GroupInfo)item.NodeValue).GroupType == groupInfo.GroupType && item.Parent != null)
                            {
                                switch (item.Parent.NodeType)
                                {
                                    case TreeItemType.OnlineInfo:
                                        return item.IsExpand;
                                    case TreeItemType.RunInfo:
                                        if (((GroupInfo)item.NodeValue).RunSerialNumber == groupInfo.RunSerialNumber)
                                        {
                                            return item.IsExpand;
                                        }
                                        // A run mismatch leaves the switch and the search moves on
                                        // to the next recorded group.
                                        break;
                                    default:
                                        {
                                            if (item.Parent.Parent != null)
                                            {
                                                switch (item.Parent.Parent.NodeType)
                                                {
                                                    case TreeItemType.OnlineInfo:
                                                        return item.IsExpand;
                                                    case TreeItemType.RunInfo:
                                                        if (((GroupInfo)item.NodeValue).RunSerialNumber == groupInfo.RunSerialNumber)
                                                        {
                                                            return item.IsExpand;
                                                        }
                                                        break;
                                                }
                                            }
                                        }
                                        // A grandparent of any other type, or none at all, also
                                        // moves on to the next group.
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            return _DefaultIsExpand;
        }

        /// <summary>
        /// 查询机组节点状态
        /// </summary>
        /// <param name="signalInfo">机组信号信息</param>
        /// <param name="_GroupInfo">分组信息</param>
        /// <returns></returns>
        protected bool FindMachineTreeItemStatus(SignalInfo signalInfo, GroupInfo _GroupInfo, bool _DefaultIsExpand)
        {
            // With no recorded template nodes, the caller's default is used unchanged.
            if (lstTreeItemData == null || lstTreeItemData.Count <= 0)
            {
                return _DefaultIsExpand;
            }

            // Both the signal and its group are read below, so a null in either falls back to the
            // default.
            if (signalInfo == null || _GroupInfo == null)
            {
                return _DefaultIsExpand;
            }

            foreach (TreeItemType _Keys in lstTreeItemData.Keys)
            {
                if (_Keys == TreeItemType.Machine)
                {
                    foreach (TreeItemData item in lstTreeItemData[_Keys])
                    {
                        if (item.NodeValue is SignalInfo)
                        {
                            // A machine matches on MachineID and MachineIP together and must have
                            // a parent. Only machines placed directly under a group node are
                            // considered; a machine under any other parent is never matched.
                            if (((SignalInfo)item.NodeValue).MachineID == signalInfo.MachineID && ((SignalInfo)item.NodeValue).MachineIP == signalInfo.MachineIP && item.Parent != null)
                            {
                                //机组在分组之下
                                if (item.Parent.NodeValue is GroupInfo)
                                {
                                    GroupInfo _TempGroupInfo = item.Parent.NodeValue as GroupInfo;

                                    // The parent group must share the requested AnalysisType and
                                    // GroupType before the grandparent is examined.
                                    if (_TempGroupInfo.AnalysisType == _GroupInfo.AnalysisType && _TempGroupInfo.GroupType == _GroupInfo.GroupType)
                                    {
                                        if (item.Parent.Parent != null)
                                        {
                                            switch (item.Parent.Parent.NodeType)
                                            {
                                                // Under an online grandparent no run check is done.
                                                case TreeItemType.OnlineInfo:
                                                    return item.IsExpand;
                                                case TreeItemType.RunInfo:
                                                    // Under a run grandparent, the serial on the
                                                    // grandparent's RunInfo is compared with the
                                                    // requested group's RunSerialNumber; a grandparent
                                                    // without a RunInfo value is skipped.
                                                    if (item.Parent.Parent.NodeValue is RunInfo)
                                                    {
                                                        RunInfo runinfo = (RunInfo)item.Parent.Parent.NodeValue;
                                                        if (runinfo.RunSerialNumber == _GroupInfo.RunSerialNumber)
                                                        {
                                                            return item.IsExpand;
                                                        }
                                                    }
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return _DefaultIsExpand;
        }
        /// <summary>
        /// 查询是否存在模板树数据
        /// </summary>
        /// <returns></returns>
        protected bool IsExistTemplateData()
        {
            // True as soon as any node type has been recorded, whatever the type.
            bool bRet = false;
            if (lstTreeItemData != null && lstTreeItemData.Count > 0)
            {
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// 设置激活聚类结果的样式
        /// </summary>
        /// <param name="tvitem"></param>
        public void SetActiveRunStyle(TreeItemData tvitem)
        {
            // Converts the hex string to a new brush on each call and assigns it as the node's
            // font colour.
            tvitem.FontColor = new BrushConverter().ConvertFromString("#00ff00") as Brush;
        }

        /// <summary>
        /// 设置不使用的聚类结果集合
        /// </summary>
        public void SetNotUseRun(List<RunInfo> _lstNotUseRun)
        {
            // Keeps the caller's list reference, so later changes to that list affect IsUse. Null
            // means every run counts as usable.
            lstNotUseRun = _lstNotUseRun;
        }

        /// <summary>
        /// 判断该聚类结果数据是否已过期
        /// </summary>
        /// <param name="m_RunInfo"></param>
        /// <returns>false-过期   true-未过期</returns>
        public bool IsUse(RunInfo m_RunInfo)
        {
            // With no excluded runs, every run is in use.
            if (lstNotUseRun == null || lstNotUseRun.Count == 0)
                return true;
            // Compares only RunSerialNumber. For example, with excluded serials 3 and 7, run 7
            // counts 1 and returns false, while run 5 counts 0 and returns true.
            int c = lstNotUseRun.Where(F => F.RunSerialNumber == m_RunInfo.RunSerialNumber).Count();
            return c == 0;
        }

        /// <summary>
        /// 检查信号是否需要显示
        /// </summary>
        /// <param name="lstSignalType">选择的信号类型【null为选择所有信号类型】</param>
        /// <param name="info">需要检查的信号</param>
        /// <returns>true:显示</returns>
        protected bool CheckIsShow(int[] lstSignalType, SignalInfo info, bool isAnalysisTimeSignal, out bool isExistBeforeFiter)
        {
            // The out flag becomes true once the signal passes every condition except the UI
            // filter, so a caller can tell signals removed only by the filter from those never
            // eligible. The && chain stops early, so for a signal that is off neither delegate
            // runs.
            isExistBeforeFiter = false;
            if (info.IsSignalOn &&
                IsFeachChartCondition(lstSignalType, info) &&
                IsFeachSpecialCondition(info))
            {
                isExistBeforeFiter = true;

                //过滤条件
                return IsFeachUIFilterCondition(info, isAnalysisTimeSignal);
            }
            return false;
        }

        /// <summary>
        /// 是否满足获取绘图数据的条件
        /// </summary>
        /// <param name="lstSignalType"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        private bool IsFeachChartCondition(int[] lstSignalType, SignalInfo info)
        {
            // A null or empty type array means any signal type is accepted.
            bool ret_SignalTypeFeach = true;
            if (lstSignalType != null && lstSignalType.Length > 0)
            {
                ret_SignalTypeFeach = lstSignalType.Contains(info.SignalType);
            }

            bool ret_ChartFeach = true;

            if (ChartFeachConditionDeleate != null)
            {
                // The chart delegate is called even when the type check has already failed; for
                // example, types [1,3] and SignalType 2 still invoke it, then return false.
                ret_ChartFeach = ChartFeachConditionDeleate(info);
            }

            if (ret_SignalTypeFeach)
            {
                return ret_ChartFeach;
            }

            return false;
        }

        /// <summary>
        /// 是否满足过滤界面的条件
        /// </summary>
        /// <param name="info"></param>
        /// <param name="isAnalysisTimeSignal"></param>
        /// <returns></returns>
        private bool IsFeachUIFilterCondition(SignalInfo info, bool isAnalysisTimeSignal)
        {
            //将需要检查的signalinfo转化为signal
            Signal item = m_MainControl.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
            // A signal that the controller cannot resolve by run serial, type and serial number is
            // treated as filtered out.
            return item != null && m_FilterSetting.IsFeach(item, isAnalysisTimeSignal);
        }


        /// <summary>
        /// 是否满足特殊条件
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private bool IsFeachSpecialCondition(SignalInfo info)
        {
            // With no special-condition delegate set, every signal passes.
            bool ret = false;
            if (SpecialConditionDeleate != null)
            {
                ret = SpecialConditionDeleate(info);
            }
            else
            {
                ret = true;
            }
            return ret;
        }
        /// <summary>
        /// 该信号是否为搜索目标中的信号
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        protected bool IsTheSearchSignal(SignalInfo info)
        {
            // The display string is built first so the search runs against the same text the tree
            // shows.
            string srtDisplay = GetSignalDiplayStr(info);
            string strSearchInfo = m_TreeParam.m_SearchInfo;
            // An empty search text matches every signal.
            if (string.IsNullOrEmpty(strSearchInfo))
            {
                return true;
            }

            if (srtDisplay == null)
            {
                return false;
            }

            // In heat-flow mode the display must contain the search text and must not contain a
            // localized text fetched by id; when both hold, the signal matches.
            if (m_TreeParam.m_bHeatFlow)
            {
                string cName = info.Name;
                string cHideName = ObdeVio.MultiLanguage.GetText(16134);

               if (srtDisplay.Contains(strSearchInfo))
                   if (!srtDisplay.Contains(cHideName))
                       return true;
                return false;
            }

            // Matching is String.Contains, so it is ordinal and case-sensitive; for example,
            // "Temp" matches "Temp1(Inlet)" but "temp" does not.
            if (srtDisplay.Contains(strSearchInfo))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Builds a signal's tree label from its name and detail according to the visibility
        /// options in m_TreeParam. A null signal gives an empty string, without the placeholder
        /// applied below.
        /// </summary>
        protected string GetSignalDiplayStr(SignalInfo info)
        {
            if (info == null)
                return "";

            bool bChnNameVis = m_TreeParam.IsChnNameVisible();
            bool bDetailVis = m_TreeParam.IsDetailVisible();
            bool m_CurIsHeatFlow = m_TreeParam.m_bHeatFlow;

            // If both name and detail are hidden, the name is shown anyway, so a label is never
            // left blank on purpose.
            if (!bDetailVis && !bChnNameVis)
            {
                bChnNameVis = true;
                bDetailVis = false;
            }

            string cn = info.Name;
            string ds = info.Detail;

            // Null name or detail is treated as empty so the concatenation below never sees null.
            if (cn == null)
                cn = "";

            if (ds == null)
                ds = "";

            string strChnDetail = "";

            if (bChnNameVis)
            {
                strChnDetail = strChnDetail + cn;
            }

            if (bDetailVis && !string.IsNullOrEmpty(ds))
            {
                // Heat-flow mode joins with a colon, giving "P1:Outlet" for name "P1" and detail
                // "Outlet"; other modes give "P1(Outlet)". When the name is hidden or empty, only
                // the detail is used, for example "Outlet".
                if (m_CurIsHeatFlow)
                {
                    if (!string.IsNullOrEmpty(strChnDetail))
                    {
                        strChnDetail = strChnDetail + ":";
                    }
                    strChnDetail = strChnDetail + ds;
                }
                else
                {
                    if (!string.IsNullOrEmpty(strChnDetail))
                    {
                        strChnDetail = strChnDetail + "(" + ds + ")";
                    }
                    else
                    {
                        strChnDetail = strChnDetail + ds;
                    }
                }
            }

            // When both name and detail end up empty, a localized placeholder text is shown
            // instead.
            if (string.IsNullOrEmpty(strChnDetail))
                strChnDetail = ObdeVio.MultiLanguage.GetText(22022);

            return strChnDetail;
        }


        #endregion
    }
}
