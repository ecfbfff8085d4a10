/*
 * Links a signal TreeControl with the chart control currently in view. It fetches signals from
 * either the online query or the project, depending on analysis mode. It turns tree clicks into
 * selection changes on that chart, then copies the chart's resulting selection back into the tree.
 * SetParam has to run first: it wires the tree's Refresh and click events to this controller and
 * hands the control the default cache. Most display setters store a value in the shared TreeParam
 * and then call Render. A list of ChartInfo entries, seeded with one default entry, holds a cache
 * per chart control.
 */
using System;
using System.Collections.Generic;
using Common;
using Algorithm;
using System.Linq;
using ViewControl;
using System.Windows;

namespace GalnoDor
{
    /// <summary>
    /// 树视图控制器
    /// </summary>
    public partial class TreeViewController
    {
        /// <summary>
        /// item单击事件
        /// </summary>
        public Action Click;
        public bool m_isReloadTree = true;

        /// <summary>
        /// Before the view is swapped, the tree control records its current vertical offset. The
        /// setter uses treeControlSignal without a null check, so it requires SetParam to have run.
        /// </summary>
        public CommonControl CurViewValue
        {
            set
            {
                treeControlSignal.FillCurrentVerticalOffset();
                _CurViewValue = value; 
            }
            get
            { return _CurViewValue; }
        }
        #region 字段
        /// <summary>
        /// Entries searched by FindChartInfo and FindDefaultChartInfo. The constructor seeds the
        /// list with the default entry, whose control is null.
        /// </summary>
        private List<ChartInfo> m_lstChartInfo;
        private CommonControl _CurViewValue = null;
        private IProject m_Project;
        private IOnLineQuery m_OnLineQuery;
        private IMainController m_MainController;
        private TreeControl treeControlSignal;
        private List<RunInfo> lstNotUseRun;
        private IHardWareCtrl m_IHardWareCtrl;
        private IProcessChatEvent m_ProcessChatEvent;
        private bool _bAnalysis = true;
        /// <summary>
        /// The instance handed to the tree control in SetParam is the same object that the later
        /// setters modify.
        /// </summary>
        private TreeParam m_TreeParam = new TreeParam();
        /// <summary>
        /// 设置树是否为分析模式
        /// </summary>
        public bool m_bAnalysis
        {
            get
            {
                return _bAnalysis;
            }
            // Forwards the mode to the tree control only once one is attached. Before SetParam the
            // value is just stored, and SetParam assigns it again at its end.
            set
            {
                _bAnalysis = value;
                if (treeControlSignal != null)
                    treeControlSignal.m_bAnalysis = _bAnalysis;
            }
        }
        private  FilterSetting m_FilterSetting;
        private Func<SignalInfo, bool> SpecialConditionDeleate;
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public TreeViewController()
        {
            m_lstChartInfo = new List<ChartInfo>();
            // Registers the default entry with a null control. FindDefaultTreeCache dereferences
            // the entry it finds, so this entry has to stay in the list.
            m_lstChartInfo.Add(new ChartInfo(null,true));
        }
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="control"></param>
        /// <param name="_IMainController"></param>
        /// <param name="_ProcessChatEvent"></param>
        /// <param name="bAnalysis"></param>
        public void SetParam(TreeControl control,IMainController _IMainController, IProcessChatEvent _ProcessChatEvent, bool bAnalysis)
        {
            this.treeControlSignal = control;
            m_MainController = _IMainController;
            // The signal lookup methods below read these fields, which stay null until SetParam
            // runs.
            m_OnLineQuery = _IMainController.GetOnlineQuery();
            m_Project = _IMainController.GetIProject();
            m_IHardWareCtrl = _IMainController.GetHardWareCtrl();
            m_ProcessChatEvent = _ProcessChatEvent;
            m_FilterSetting = new FilterSetting();
            m_TreeParam.SetParam(m_MainController.GetSystemParam());

            // The tree's Refresh event is routed to RefreshTreeData, the same method Render calls.
            treeControlSignal.Refresh += new Action(RefreshTreeData);
            treeControlSignal.ClickNode += node_click;

            treeControlSignal.ClickNodes += treeControlSignal_ClickNodes;
            // The tree receives the default entry's cache, not a cache belonging to a specific
            // chart control.
            treeControlSignal.SetParam(m_MainController, m_ProcessChatEvent, m_TreeParam,m_FilterSetting,FindDefaultTreeCache());
            // Assigned last so the property setter sees a non-null treeControlSignal and passes
            // the mode on to it.
            m_bAnalysis = bAnalysis;
        }
        /// <summary>
        /// 设置特殊条件过滤
        /// </summary>
        /// <param name="specialConditionDelegate"></param>
        public void SetSpecialFilter(Func<SignalInfo, bool> specialConditionDelegate)
        {
            // Stores the predicate and re-renders at once. Render does nothing while no tree
            // control is attached.
            this.SpecialConditionDeleate = specialConditionDelegate;
            Render();
        }

        ///<summary>
        ///设置不采用的run列表
        ///</summary>
        ///<param name="_lstNotUseRun"></param>
        public void SetNotUseRun(List<RunInfo> _lstNotUseRun)
        {
            this.lstNotUseRun = _lstNotUseRun;
            Render();
        }

        ///<summary>
        ///设置是否显示备注，默认备注项不显示
        ///</summary>
        ///<param name="isVisible"></param>
        public void SetIsDetailVisible(bool isVisible)
        {
            m_TreeParam.SetDetailVisible(isVisible);
            Render();
        }

        ///<summary>
        ///设置是否显示中文名
        ///</summary>
        ///<param name="isVisible"></param>
        public void SetIsChnNameVisible(bool isVisible)
        {
            m_TreeParam.SetChnNameVisible(isVisible);
            Render();
        }

        /// <summary>
        /// Unlike the visibility setters around it, this only stores the flag and does not call
        /// Render.
        /// </summary>
        public void SetIsForHeatFlow(bool _isForHeatFlow)
        {
            this.m_TreeParam.m_bHeatFlow = _isForHeatFlow;
        }

        ///<summary>
        ///设置tree控件上的按钮是否可见
        ///</summary>
        ///<param name="bVisible"></param>
        public void SetTreeSetupButtonVisible(bool bVisible)
        {
            // Also stores the setting without calling Render.
            m_TreeParam.SetTreeSetupButtonVisible(bVisible);
        }

        /// <summary>
        /// 添加右击菜单
        /// </summary>
        /// <param name="treeItemType"></param>
        /// <param name="lstString"></param>
        /// <param name="lstHandler"></param>
        public void AddMenuItems(TreeItemType treeItemType, List<string> lstString, List<RoutedEventHandler> lstHandler)
        {
            if (this.treeControlSignal != null)
            {
                this.treeControlSignal.AddMenuItem(treeItemType, lstString, lstHandler);
            }
        }
        /// <summary>
        /// 获得指定序列号的树节点
        /// </summary>
        /// <param name="strSerialNumber">序列号</param>
        /// <returns></returns>
        public TreeItemData FindTreeItem(string strSerialNumber)
        {
            if (string.IsNullOrEmpty(strSerialNumber))
            {
                return null;
            }
            // Takes the first result ExtendMethod.Find gives for the serial number. No result, or
            // a result that is not a TreeItemData, returns null.
            TreeItemData tcNode = ExtendMethod.Find(treeControlSignal.TreeItemDataList, strSerialNumber, true, true).FirstOrDefault() as TreeItemData;
            return tcNode;
        }
        /// <summary>
        /// 清除选中节点
        /// </summary>
        public void ClearSelect()
        {
            //清除所有选中的结点
            if (treeControlSignal != null)
            {
                treeControlSignal.ClearSelect();
            }
        }
        /// <summary>
        /// 刷新树节点
        /// </summary>
        public void Render()
        {
            if (treeControlSignal == null)
            {
                return;
            }

            RefreshTreeData();
        }
        /// <summary>
        /// 选中节点
        /// </summary>
        /// <param name="baseControl"></param>
        public void SetSelect(CommonControl baseControl)
        {
            // Because the tree is cleared first, a null control, or one reporting no selected
            // signals, leaves nothing selected in the tree.
            ClearSelect();
            if (baseControl == null)
            {
                return;
            }
            string[] strID = baseControl.GetSelectSignal();
            if (strID != null)
            {
                treeControlSignal.SetSelect(strID);
            }
        }
        /// <summary>
        /// 树节点单击响应
        /// </summary>
        /// <param name="baseControl"></param>
        /// <param name="signainfos"></param>
        public void NodeClick(CommonControl baseControl, List<SignalInfo> signainfos)
        {
            // Order matters: the chart's selection changes first, then SetSelect reads that
            // selection back from the chart into the tree, and only after that is Click raised.
            if (signainfos == null)
            {
                return;
            }
            //切换选中线
            baseControl.ChangeSelectLine(signainfos, true);
            SetSelect(baseControl);
            if (this.Click!=null)
            {
                Click();
             }
        }
        /// <summary>
        /// 树节点单击响应
        /// </summary>
        /// <param name="baseControl"></param>
        /// <param name="signainfo"></param>
        public void NodeClick(CommonControl baseControl, SignalInfo signainfo)
        {
            // Same order as the list overload. A null signal changes nothing and raises no Click.
            if (signainfo == null)
            {
                return;
            }
            //切换选中线
            baseControl.ChangeSelectLine(signainfo);
            SetSelect(baseControl);
            if (this.Click != null)
            {
                Click();
            }
        }
        /// <summary>
        /// 获得树中支持的信号
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public List<Signal> GetSupportSignal(CommonControl control)
        {
            // A null control yields an empty list rather than null, so callers can iterate without
            // a check.
            if (control == null)
            {
                return new List<Signal>();

            }
            return GetSupportSignal(control.GetSupportSignalType());
        }
        /// <summary>
        /// 获得树中支持的信号
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public List<SignalInfo> GetSupportSignalInfo(CommonControl control)
        {
            if (control == null)
            {
                return new List<SignalInfo>();
            }

            return GetSupportSignalInfo(control.GetSupportSignalType());
        }
        /// <summary>
        /// 获得树中支持的信号
        /// </summary>
        /// <param name="lstsupportSignalID">ID数组</param>
        /// <returns></returns>
        public List<Signal> GetSupportSignal(List<int> lstsupportSignalID)
        {
            // Online mode asks only the online query. Analysis mode searches the active run first,
            // and skips the project-wide search whenever the active-run search added even one
            // signal.
            List<Signal> lstSignal = new List<Signal>();
            if (!m_bAnalysis)
            {
                m_OnLineQuery.FindSignal(lstsupportSignalID, ref lstSignal,true,false);
            }
            else
            {
                //在使用的Run中查找信号
                m_Project.FindActiveRunSignal(lstsupportSignalID, ref lstSignal, true,false);
                if (lstSignal.Count == 0)
                {
                    //如果未找到，则在全局搜索中查找
                    m_Project.FindSignal(lstsupportSignalID, ref lstSignal, true, false);
                }
            }
            return lstSignal;
        }
        /// <summary>
        /// 获得系列号与Run名
        /// </summary>
        /// <param name="strSerialNumber"></param>
        /// <param name="strRunName"></param>
        public void GetUseRunInfo(out string strSerialNumber, out string strRunName)
        {
            // Online mode has no run, so it reports an empty run name and a fixed serial string.
            // Analysis mode reads the project's active run, which must exist because its fields
            // are read directly.
            if (!m_bAnalysis)
            {
                strRunName = "";
                strSerialNumber = "OnLineRunSerialNumber";
                return;
            }
            RunInfo m_RunInfo = m_Project.GetActiveRunInfo();
            strRunName = m_RunInfo.Name;
            strSerialNumber = m_RunInfo.RunSerialNumber;
        }
        /// <summary>
        /// 获得支持的信号，不过滤不使用的Run的信号
        /// </summary>
        /// <param name="lstsupportSignalID"></param>
        /// <returns></returns>
        public List<SignalInfo> GetSupportSignalInfo(List<int> lstsupportSignalID)
        {
            // Uses the same lookup order as GetSupportSignal, then wraps each found Signal in a
            // new SignalInfo.
            List<SignalInfo> lstSignal = new List<SignalInfo>();
            List<Signal> lstSrcSignal = new List<Signal>();
            if (!m_bAnalysis)
            {
                m_OnLineQuery.FindSignal(lstsupportSignalID, ref lstSrcSignal, true, false);
            }
            else
            {
                //在使用的Run中查找信号
                m_Project.FindActiveRunSignal(lstsupportSignalID, ref lstSrcSignal, true, false);
                if (lstSrcSignal.Count == 0)
                {
                    //如果未找到，则在全局搜索中查找
                    m_Project.FindSignal(lstsupportSignalID, ref lstSrcSignal, true, false);
                }
            }
            // Every wrapped signal is tagged with the active run's name and serial, including
            // signals that came from the project-wide search.
            string strActiveRunSerialNumber, strActiveRunName;
            GetUseRunInfo(out strActiveRunSerialNumber, out strActiveRunName);
            for (int i = 0; i < lstSrcSignal.Count; i++)
            {
                SignalInfo signalInfo = new SignalInfo(lstSrcSignal[i]);
                signalInfo.RunName = strActiveRunName;
                signalInfo.RunSerialNumber = strActiveRunSerialNumber;
                lstSignal.Add(signalInfo);
            }
            return lstSignal;
        }
        /// <summary>
        /// ctrl+上下箭头的切换node的交互
        /// </summary>
        public List<Signal> EventSelectedLineChanged(bool DownOrUp)
        {
            // Computes, but does not apply, the block of signals to select next. It returns an
            // empty list when no chart is current or when none of its signals is checked in the
            // tree.
            List<Signal> lstSignalResult = new List<Signal>();
            if (this._CurViewValue == null)
                return lstSignalResult;

            List<Signal> lstSupportSignal = GetSupportSignal(_CurViewValue);
            List<SignalInfo> lstSelctSignalInfo = treeControlSignal.GetAllSignals();
            List<Signal> lstDelSignal = new List<Signal>();
            bool bExit;
            // Keeps only supported signals whose serial number appears among the tree's signals.
            // Every pair is compared, so the cost grows with the product of both list sizes.
            foreach (Signal signalOne in lstSupportSignal)
            {
                bExit = false;
                foreach (SignalInfo signalInfo in lstSelctSignalInfo)
                {
                    if (signalInfo.SerialNumber == signalOne.GetSerialNumber())
                    {
                        bExit = true;
                        break;
                    }
                }
                if (!bExit)
                {
                    lstDelSignal.Add(signalOne);
                }
            }
            //删除树中不存在的信号
            foreach (Signal signal in lstDelSignal)
            {
                lstSupportSignal.Remove(signal);
            }
            //保存选中行的位置
            List<int> lstIndex = new List<int>();
            // Indices are positions in the filtered lstSupportSignal, added in ascending order. So
            // lstIndex[0] is the first checked row and the last element is the final checked row.
            for (int i = 0; i < lstSupportSignal.Count; i++)
            {
                TreeItemData itemNode = ExtendMethod.Find(treeControlSignal.TreeItemDataList, lstSupportSignal[i].GetSerialNumber(), true, true).FirstOrDefault() as TreeItemData;
                if (itemNode != null && itemNode.IsChecked)
                {
                    lstIndex.Add(i);
                }
            }
            //如果没有任何选择的信号，退出
            if (lstIndex.Count ==0)
            {
                return lstSignalResult;
            }
            //认为排序的index是连续的,得到排序后要选中的index
            List<int> lstSelectIndex = new List<int>();
            lstSelectIndex.Clear();
            // True means down. With 6 signals and rows 2 and 3 checked, 3+2=5<6, so rows 4 and 5
            // are chosen. With only 5 signals the test fails, and rows 4 and 3 are taken from the
            // end.
            if (DownOrUp)
            {
                if (lstIndex[lstIndex.Count-1] + lstIndex.Count <
                    lstSupportSignal.Count)
                {
                    //在下箭头时，如果要选中的index之后有足够的项
                    for (int i = 0; i < lstIndex.Count; i++)
                    {
                        lstSelectIndex.Add(lstIndex[lstIndex.Count-1]+1 + i);
                    }
                }
                else
                {
                    //不足，最后的N个项
                    for (int i = 0; i < lstIndex.Count; i++)
                    {
                        lstSelectIndex.Add(lstSupportSignal.Count - 1 - i);
                    }
                }
            }
            else
            {
                // Up example: with rows 3 and 4 checked, 3>2, so rows 2 and 1 are chosen. With
                // rows 2 and 3 checked, 2>2 is false, so rows 0 and 1 are chosen.
                if (lstIndex[0] > lstIndex.Count)
                {
                    //在上箭头时，如果要选中的index之前有足够的项
                    for (int i = 0; i < lstIndex.Count; i++)
                    {
                        lstSelectIndex.Add(lstIndex[0]-1 - i);
                    }
                }
                else
                {
                    //不足，最前的N个项
                    for (int i = 0; i < lstIndex.Count; i++)
                    {
                        lstSelectIndex.Add(0 + i);
                    }
                }
            }
            //得到要选择在树中的信号
            lstSignalResult.Clear();
            // Each target signal is looked up in the tree again and kept only if its node is
            // found. Result order follows lstSelectIndex, which counts downward in the upward move
            // and in the end-of-list case.
            for (int i = 0; i < lstSelectIndex.Count; i++)
            {
                TreeItemData itemNode = ExtendMethod.Find(this.treeControlSignal.TreeItemDataList, lstSupportSignal[lstSelectIndex[i]].GetSerialNumber(), true, true).FirstOrDefault() as TreeItemData;
                if (itemNode != null)
                {
                    lstSignalResult.Add(lstSupportSignal[lstSelectIndex[i]]);
                }
            }
            return lstSignalResult;
        }
        /// <summary>
        /// 单击树节点响应事件
        /// </summary>
        private void node_click(TreeItemData tcNode)
        {
            if (tcNode == null || treeControlSignal == null)
                return;
            // Passes the click to the current chart. The TreeItemData overload ignores anything
            // that is not a signal node. In Single tree mode the tree is rendered again
            // afterwards.
            NodeClick(_CurViewValue, tcNode);
            if (m_TreeParam.m_TreeType == TreeType.Single)
            {
                Render();
            }
        }
        void treeControlSignal_ClickNodes(List<TreeItemData> lstItem,bool isAdd)
        {
            if (lstItem == null||lstItem.Count<=0 || treeControlSignal == null)
                return;
            // Multi-node version of the click handler. The isAdd flag is passed unchanged to the
            // chart's ChangeSelectLine.
            NodesClick(_CurViewValue, lstItem,isAdd);
            if (m_TreeParam.m_TreeType == TreeType.Single)
            {
                Render();
            }
        }
        /// <summary>
        /// 树节点单击响应
        /// </summary>
        /// <param name="baseControl"></param>
        /// <param name="tcnode"></param>
        public void NodeClick(CommonControl baseControl, TreeItemData tcnode)
        {
            // Non-signal nodes are ignored, and so is a click when there is no current chart.
            if (baseControl == null || tcnode == null || tcnode.NodeType != TreeItemType.SignalInfo)
            {
                return;
            }
            SignalInfo signalInfo = (SignalInfo)tcnode.NodeValue;
            NodeClick(baseControl, signalInfo);
        }
        /// <summary>
        /// 树节点单击响应
        /// </summary>
        /// <param name="baseControl"></param>
        /// <param name="lstNode"></param>
        private void NodesClick(CommonControl baseControl, List<TreeItemData> lstNode,bool isAdd)
        {
            // Also requires the chart's GetChat to return non-null. Each NodeValue is cast to
            // SignalInfo without checking NodeType, so every node passed in must be a signal node.
            if (baseControl == null || lstNode == null || lstNode.Count <= 0 || baseControl.GetChat() == null)
            {
                return;
            }
            //切换选中线
            List<SignalInfo> lstSignalInfo = new List<SignalInfo>();
            foreach (var node in lstNode)
            {
                lstSignalInfo.Add((SignalInfo)node.NodeValue);
            }
            baseControl.ChangeSelectLine(lstSignalInfo,isAdd);
            SetSelect(baseControl);
            if (this.Click != null)
            {
                Click();
            }
        }
        #region 切片树相关
        /// <summary>
        /// 添加切片树
        /// </summary>
        /// <param name="commonControl"></param>
        public void AddTreeOffsetCatches(CommonControl commonControl)
        {
            // Appends a non-default entry on every call. Nothing here stops a second entry for the
            // same control.
            m_lstChartInfo.Add(new ChartInfo(commonControl, false));
        }
        /// <summary>
        /// 移除切片树
        /// </summary>
        /// <param name="commonControl"></param>
        public void RemoveTreeOffsetCatches(CommonControl commonControl)
        {
            // Removes only the first matching entry. Passing null would match the default entry,
            // which FindDefaultTreeCache relies on finding.
            ChartInfo chartInfo = FindChartInfo(commonControl);
            if (chartInfo != null)
            {
                m_lstChartInfo.Remove(chartInfo);
            }
        }
        /// <summary>
        /// 获得相对应的切片树
        /// </summary>
        /// <param name="commoncontrol"></param>
        /// <returns></returns>
        private TreeCacheMgr FindTreeChcheMgr(CommonControl commoncontrol)
        {
            // Returns null for a control that has no entry.
            ChartInfo chart = FindChartInfo(commoncontrol);
            if (chart!=null)
            {
                return chart.TreeCacheMgr;
            }
            return null;
        }
        /// <summary>
        /// 获得默认切片树
        /// </summary>
        /// <returns></returns>
        private TreeCacheMgr FindDefaultTreeCache()
        {
            // Dereferences the result without a null check, so a default entry must exist.
            ChartInfo defaultChart=FindDefaultChartInfo();
            return defaultChart.TreeCacheMgr;
        }
        private ChartInfo FindChartInfo(CommonControl commoncontrol)
        {
            ChartInfo findInfo = null;
            foreach (var chartInfo in m_lstChartInfo)
            {
                // Compares with == and returns the first match in list order. For a null control,
                // that is the entry seeded in the constructor.
                if (chartInfo.CommonControl == commoncontrol)
                {
                    findInfo = chartInfo;
                    break;
                }
            }
            return findInfo;
        }
        private ChartInfo FindDefaultChartInfo()
        {
            ChartInfo findInfo = null;
            foreach (var chartInfo in m_lstChartInfo)
            {
                // Returns the first flagged entry. In this code only the constructor creates an
                // entry with the flag set.
                if (chartInfo.IsDefault)
                {
                    findInfo = chartInfo;
                    break;
                }
            }
            return findInfo;
        }
        #endregion
    }

}
