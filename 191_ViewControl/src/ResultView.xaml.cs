/*
 * A WPF user control lists the strain and load channels of a StressLoadModel as a two-group
 * checkbox tree and plots the checked ones on a hosted Windows Forms chart. The constructor embeds
 * the chart, and SetParam must be called before the tree can be built, because InitListBox reads
 * the model and the controller. Each checkbox click updates both the model's selected group-id
 * lists and the local list of selected nodes, evicting an earlier pick once the channel limit is
 * reached. It then resyncs each group's "all" box and redraws every chart line in channel-index
 * order. Dispose detaches the chart and releases the host panels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using Algorithm;
using Microsoft.Win32;
using Common;
using System.Windows.Media.Animation;
using Display;
using System.Windows.Markup.Primitives;
using ObdeVio;
using System.Windows.Threading;
using System.Linq;

namespace ViewControl
{
    public enum StressLoadStep
    {
        ParamSetup,
        Result
    }
    /// <summary>
    /// Marks which of the two tree groups a node belongs to; CheckBox_Click uses it to find the
    /// group root and to pick the model's strain or load selection list.
    /// </summary>
    public enum NodeType
    {
        Strain,
        Load
    }
    public partial class ResultView : UserControl
    {
        #region 变量定义
        /// <summary>
        /// Limit on m_lstSelSignal; once reached, a new check removes an earlier selection instead
        /// of growing the list.
        /// </summary>
        private const int MAX_SIGNALCOUNT = 16;//最多通道数
        //通道的父子节点
        private Node m_LastSelItem;
        /// <summary>
        /// Selected channel nodes in the order they were added, so index 0 is the oldest still
        /// selected; this list is what the chart is redrawn from.
        /// </summary>
        private List<Node> m_lstSelSignal;
        /// <summary>
        /// The two root nodes, strain then load, bound as the tree's ItemsSource; in each root,
        /// Nodes[0] is the "all" entry and Nodes[1..] are channels.
        /// </summary>
        private List<Node> m_lstChnItems;
        //
        private StressLoadModel m_StressLoadModel;
        protected IMainController m_MainController;
        private CommonControl m_RecorderChart;
        #endregion

        #region 构造函数
        ///新的构造函数
        public ResultView(CommonControl recorderchart)
        {
            InitializeComponent();
            m_lstChnItems = new List<Node>();
            m_lstSelSignal = new List<Node>();
            m_RecorderChart = recorderchart;
            // Fill docking makes the chart size with the Windows Forms panel that hosts it.
            m_RecorderChart.Dock = System.Windows.Forms.DockStyle.Fill;
            m_WinFormPanel.Controls.Add(m_RecorderChart);
            // Tree containers only exist once the tree is rendered, so expansion is repeated on
            // Loaded in case InitListBox ran too early.
            Loaded += new RoutedEventHandler(ResultView_Loaded);
        }
        void ResultView_Loaded(object sender, RoutedEventArgs e)
        {
          ExpandTree();
        }
        #endregion
        #region 窗体数据设置
        public void SetParam(StressLoadModel model, Common.IMainController maincontroller)
        {
            m_MainController = maincontroller;
            m_StressLoadModel = model;
            // Rebuilds the tree and chart lines from the newly given model.
            InitUI();
        }

        public void InitUI()
        {
            InitListBox();
            // Copies the controller's sampling state into the chart's flag each time the UI is
            // initialised.
            m_RecorderChart.GetChat().m_bSampling = m_MainController.IsSampling();
        }
        public CommonControl GetChart()
        {
            return m_RecorderChart;
        }
        #endregion
        #region 通道项设置
        private void InitListBox()
        {
            m_lstChnItems.Clear();
            m_lstSelSignal.Clear();
            // The index runs across both groups, e.g. three strain channels with signals get 1 to
            // 3 and the first load channel gets 4; ChartSignalSORT orders chart lines by it.
            int chnIndex = 1;
            int nSelItemCounts = 0;
            Node root1 = new Node();
            root1.PositionExplain = ObdeVio.MultiLanguage.GetText(51942);
            // Roots only show a header; their checkbox is hidden.
            root1.IsCheckboxVisible = Visibility.Collapsed;
            root1.Type = NodeType.Strain;
            // The "all" entry sits at Nodes[0] and has no Param, which is how CheckBox_Click tells
            // it from a channel.
            Node child = new Node();
            child.PositionExplain = ObdeVio.MultiLanguage.GetText(51944);
            child.Type = NodeType.Strain;
            root1.Nodes.Add(child);

            for( int i = 0; i < m_StressLoadModel.m_WpfStrainParams.Count; i++ )
            {
                WpfParam ch = m_StressLoadModel.m_WpfStrainParams[i];
                // Parameters without a signal get no node and use up no index.
                if(ch.LoadSignal.Signal != null)
                {
                    Node item = new Node();
                    item.PositionExplain = ch.PositionExplain;
                    item.Param = ch;
                    item.Type = NodeType.Strain;
                    item.Index = chnIndex;
                    chnIndex++;
                    // Checked state is restored from the group ids already stored in the model.
                    if( m_StressLoadModel.m_lstSelStrainParam.Contains(ch.GroupId) )
                    {
                        item.IsChecked = true;
                        m_lstSelSignal.Add(item);
                        m_LastSelItem = item;
                        nSelItemCounts++;
                    }
                    else
                    {
                        item.IsChecked = false;
                    }
                    root1.Nodes.Add(item);
                }
            }
            // The "all" box is checked when every channel is selected, e.g. 2 of 2 gives
            // Nodes.Count 3 and 2 == 2; a group with no channels gives 0 == 0, so it is checked
            // too.
            child.IsChecked = nSelItemCounts == root1.Nodes.Count - 1;
            m_lstChnItems.Add(root1);

            //载荷
            nSelItemCounts = 0;
            Node root2 = new Node();
            root2.PositionExplain = ObdeVio.MultiLanguage.GetText(51943);
            root2.IsCheckboxVisible = Visibility.Collapsed;
            root2.Type = NodeType.Load;
            Node secondchild = new Node();
            secondchild.PositionExplain = ObdeVio.MultiLanguage.GetText(51944);
            secondchild.Type = NodeType.Load;
            root2.Nodes.Add(secondchild);
            for( int i = 0; i < m_StressLoadModel.m_WpfLoadParams.Count; i++ )
            {
                WpfParam ch = m_StressLoadModel.m_WpfLoadParams[i];
                if(ch.LoadSignal.Signal != null)
                {
                    Node item = new Node();
                    item.PositionExplain = ch.PositionExplain;
                    item.Param = ch;
                    item.Type = NodeType.Load;
                    item.Index = chnIndex;
                    chnIndex++;
                    if( m_StressLoadModel.m_lstSelLoadParam.Contains(ch.GroupId) )
                    {
                        item.IsChecked = true;
                        m_lstSelSignal.Add(item);
                        m_LastSelItem = item;
                        nSelItemCounts++;
                    }
                    else
                    {
                        item.IsChecked = false;
                    }
                    root2.Nodes.Add(item);
                }
            }
            secondchild.IsChecked = nSelItemCounts == root2.Nodes.Count - 1;
            m_lstChnItems.Add(root2);

            // Rebinding and refreshing make the tree show the new node lists before expansion and
            // redraw.
            treeView.ItemsSource = m_lstChnItems;
            treeView.Items.Refresh();
            ExpandTree();
            ChangeSelectLine(m_lstSelSignal);
        }

        private void ExpandTree()
        {
            if( treeView.Items != null && treeView.Items.Count > 0 )
            {
                DependencyObject treeRoot;
                foreach( object item in treeView.Items )
                {
                    // ContainerFromItem returns null for items whose container is not generated
                    // yet; those roots are skipped.
                    treeRoot = treeView.ItemContainerGenerator.ContainerFromItem(item);
                    if( treeRoot != null )
                    {
                        ((TreeViewItem)treeRoot).ExpandSubtree();
                    }
                }
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            //此函数的逻辑：若parent复选框点击，child所有的复选框应全部选中或全部取消
            //若child复选框点击，单个选中或取消，同时更新parent复选框为全部选中或全部取消
            CheckBox cb = sender as CheckBox;
            if( cb == null )
                return;

            Node clickedItem = cb.DataContext as Node;
            if( clickedItem == null )
                return;

            // The node's IsChecked is treated as the state after the click.
            bool Ischecked = clickedItem.IsChecked;
            if( clickedItem.Param == null )    //父选中
            {
                //全选
                Node parentnode = m_lstChnItems.Find(F => F.Type == clickedItem.Type);
                // Starts at 1 to skip the "all" entry.
                for( int i = 1; i < parentnode.Nodes.Count; i++ )
                {
                    Node ch = parentnode.Nodes[i];

                    //判断是否超出最大选择限制
                    if( m_lstSelSignal.Count >= MAX_SIGNALCOUNT && !m_lstSelSignal.Contains(ch) )
                    {
                        if( Ischecked ) //选中时
                        {
                            //系统会自动取消前一个已选中项
                            m_lstSelSignal[0].IsChecked = false;
                            if( m_lstSelSignal[0].Type == NodeType.Strain )
                            {
                                m_StressLoadModel.m_lstSelStrainParam.Remove(m_lstSelSignal[0].Param.GroupId);
                            }
                            else
                            {
                                m_StressLoadModel.m_lstSelLoadParam.Remove(m_lstSelSignal[0].Param.GroupId);
                            }
                            m_lstSelSignal.RemoveAt(0);
                        }
                    }

                    // Every channel in the group takes the "all" box's state.
                    ch.IsChecked = Ischecked;
                    if( Ischecked )
                    {
                        // The Contains checks keep duplicate group ids out of the model lists.
                        if( ch.Type == NodeType.Strain && !m_StressLoadModel.m_lstSelStrainParam.Contains(ch.Param.GroupId) )
                        {
                            m_StressLoadModel.m_lstSelStrainParam.Add(ch.Param.GroupId);
                        }
                        else if( ch.Type == NodeType.Load && !m_StressLoadModel.m_lstSelLoadParam.Contains(ch.Param.GroupId) )
                        {
                            m_StressLoadModel.m_lstSelLoadParam.Add(ch.Param.GroupId);
                        }
                        if( !m_lstSelSignal.Contains(ch) )
                            m_lstSelSignal.Add(ch);

                        m_LastSelItem = ch;
                    }
                    else
                    {
                        // Unchecking removes a channel only if its id is currently listed.
                        if( ch.Type == NodeType.Strain && m_StressLoadModel.m_lstSelStrainParam.Contains(ch.Param.GroupId) )
                        {
                            m_StressLoadModel.m_lstSelStrainParam.Remove(ch.Param.GroupId);
                            m_lstSelSignal.Remove(ch);
                        }
                        else if( ch.Type == NodeType.Load && m_StressLoadModel.m_lstSelLoadParam.Contains(ch.Param.GroupId) )
                        {
                            m_StressLoadModel.m_lstSelLoadParam.Remove(ch.Param.GroupId);
                            m_lstSelSignal.Remove(ch);
                        }
                    }
                }
            }
            else //子选中
            {
                //判断是否超出最大选择限制
                if( m_lstSelSignal.Count >= MAX_SIGNALCOUNT )
                {
                    if( Ischecked && m_LastSelItem != null ) //选中时
                    {
                        m_LastSelItem.IsChecked = false;
                        m_lstSelSignal.Remove(m_LastSelItem);
                        if( m_LastSelItem.Type == NodeType.Strain )
                        {
                            m_StressLoadModel.m_lstSelStrainParam.Remove(m_LastSelItem.Param.GroupId);
                        }
                        else
                        {
                            m_StressLoadModel.m_lstSelLoadParam.Remove(m_LastSelItem.Param.GroupId);
                        }
                    }
                }

                // The id is added without a Contains check, relying on the node having been
                // unchecked before this click.
                if( clickedItem.IsChecked )
                {
                    if( clickedItem.Type == NodeType.Load )
                        m_StressLoadModel.m_lstSelLoadParam.Add(clickedItem.Param.GroupId);
                    else
                        m_StressLoadModel.m_lstSelStrainParam.Add(clickedItem.Param.GroupId);
                    m_lstSelSignal.Add(clickedItem);
                    m_LastSelItem = clickedItem;
                }
                else
                {
                    // RemoveAll clears every copy of the id, not just the first.
                    if( clickedItem.Type == NodeType.Load )
                        m_StressLoadModel.m_lstSelLoadParam.RemoveAll(F => F == clickedItem.Param.GroupId);
                    else
                        m_StressLoadModel.m_lstSelStrainParam.RemoveAll(F => F == clickedItem.Param.GroupId);
                    m_lstSelSignal.Remove(clickedItem);
                }
            }
            // The "all" boxes are recomputed after any change, then the chart is rebuilt from the
            // selection.
            SetAllItemStatus();
            ChangeSelectLine(m_lstSelSignal);
        }

        //设置所有的项状态(选择与未选择)
        private void SetAllItemStatus()
        {
            foreach( Node item in m_lstChnItems )
            {
                int used = 0;
                for( int j = 1; j < item.Nodes.Count; j++ )
                {
                    if( item.Nodes[j].IsChecked )
                    {
                        used++;
                    }
                }
                item.Nodes[0].IsChecked = used == item.Nodes.Count - 1;
            }
        }

        /// <summary>
        /// Orders nodes by ascending Index, returning 1, 0 or -1 as List.Sort expects.
        /// </summary>
        protected static int ChartSignalSORT(Node first, Node second)
        {
            //前左后右 
            if( first.Index > second.Index )
            {
                return 1;
            }
            else if( first.Index == second.Index )
            {
                return (0);
            }
            else
            {
                return (-1);
            }
        }

        private void ChangeSelectLine(List<Node> lstNode)
        {
            // Sorting a copy leaves m_lstSelSignal in selection order, which the eviction at index
            // 0 depends on.
            List<Node> copyNode = new List<Node>();
            lstNode.ForEach(F => copyNode.Add(F));
            copyNode.Sort(ChartSignalSORT);
            // All lines are cleared first and every selected channel is added again, so the chart
            // always matches the current selection.
            ExtFun.SendCmd(m_RecorderChart.GetChat(), OPERATE_ID.OPERATE_DEL_ALLLINE);
            if( m_StressLoadModel.m_IsAnalysis )
            {
                // In analysis mode lines carry the active run's serial number; with no project or
                // active run, nothing is added and the chart stays empty.
                if( m_MainController.GetIProject() != null && m_MainController.GetIProject().GetActiveIRun() != null )
                    foreach( Node ch in copyNode )
                    {
                        m_RecorderChart.ChangeSelectLine(new SignalInfo(ch.Param.LoadSignal.Signal) { RunSerialNumber = m_MainController.GetIProject().GetActiveRunInfo().RunSerialNumber });
                    }
            }
            else
            {
                foreach( Node ch in copyNode )
                {
                    // Outside analysis mode every line gets the same fixed online run tag.
                    m_RecorderChart.ChangeSelectLine(new SignalInfo(ch.Param.LoadSignal.Signal) { RunSerialNumber = "OnLineRunSerialNumber" });
                }
            }
        }
        #endregion

        #region 刷新控件
        /// <summary>
        /// 刷新曲线控件
        /// </summary>
        public void RefreshChat()
        {
            // Invoke runs the refresh synchronously on the UI thread, so this method can be called
            // from other threads.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if( m_RecorderChart != null )
                {
                    m_RecorderChart.RefreshChat();
                }
            }), null);
        }
        #endregion

        #region 释放资源
        public void Dispose()
        {
            m_lstChnItems.Clear();
            if( m_RecorderChart != null )
            {
                // The chart is removed before the panel is disposed, since disposing a Windows
                // Forms container also disposes its child controls.
                m_WinFormPanel.Controls.Remove(m_RecorderChart);
            }
            if( m_WinFormPanel != null && !m_WinFormPanel.IsDisposed )
            {
                m_WinFormPanel.Dispose();
                m_WinFormPanel = null;
            }
            if( m_WinFormHost != null )
            {
                m_WinFormHost.Dispose();
                m_WinFormHost = null;
            }

            // Delegates with the same target and method compare equal, so this new handler removes
            // the one added in the constructor.
            Loaded -= new RoutedEventHandler(ResultView_Loaded);
        }
        #endregion

        //风格发生变化之后
        public void SetStyleParam(StyleParamter param)
        {
            // Style changes are forwarded to the inner chart; nothing happens if no chart is set.
            if( m_RecorderChart != null )
            {
                m_RecorderChart.GetChat().SetStyleParam(param);
            }
        }
    }
}
