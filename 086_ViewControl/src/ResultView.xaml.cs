/*
 * Shows the result page: a tree of selectable signals beside the shared recorder chart, which is
 * docked into a WinForms panel. InitListBox rebuilds the tree from the model's strain parameters
 * and from the output signals of the algorithms in the YBH group, checking nodes whose group id or
 * name is in the model's saved selection lists. Clicking a checkbox updates those lists and the
 * ordered selection, keeps at most MAX_SIGNALCOUNT signals and redraws the chart lines.
 * ChangeSelectLine sorts the selected signals by the index given while building the tree and tags
 * each with a run serial number before adding it to the chart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Display;
using Algorithm;
using Common;
using System.Windows.Forms;
using ViewControl;

namespace ViewControl
{
    public partial class ResultView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Cap on selected signals; selecting beyond it drops an earlier selection instead of
        /// refusing the new one.
        /// </summary>
        private int MAX_SIGNALCOUNT = 16;
        /// <summary>
        /// Most recently checked node; a single checkbox click at the cap unchecks this one.
        /// </summary>
        private Node m_LastSelItem;
        /// <summary>
        /// Selected nodes in selection order, index 0 being the oldest; the All checkboxes evict
        /// from the front when the cap is reached.
        /// </summary>
        private List<Node> m_lstSelSignal;
        protected IMainController m_MainController;
        protected IProject m_Project;
        private CommonControl m_RecorderChart;
        /// <summary>
        /// Tree roots: a Strain root when the model has strain parameters and a YBH root when any
        /// YBH algorithm has output signals.
        /// </summary>
        private List<Node> m_lstChnItems;
        private List<DHAlgorithm> m_lstDHAlgorithm;
        private FatigueTestModel m_FatigueTestModel;
        /// <summary>
        /// The chart is a WinForms control docked to fill the hosted panel; the same instance is
        /// held by MainPanel, which closes it on dispose.
        /// </summary>
        public ResultView(CommonControl recorderchart)
        {
            InitializeComponent();
            m_lstChnItems = new List<Node>();
            m_lstDHAlgorithm = new List<DHAlgorithm>();
            m_lstSelSignal = new List<Node>();
            m_RecorderChart = recorderchart;
            m_RecorderChart.Dock = DockStyle.Fill;
            m_WinFormPanel.Controls.Add(m_RecorderChart);
            // Item containers may not exist until the page is loaded, so the tree is expanded
            // again at that point.
            this.Loaded += ResultView_Loaded;
        }

        void ResultView_Loaded(object sender, RoutedEventArgs e)
        {
            ExpandTree();
        }

        public void SetParam(FatigueTestModel model,IMainController maincontroller)
        {
            m_MainController=maincontroller;
            m_Project = m_MainController.GetIProject();
            m_FatigueTestModel = model;
            InitUI();
        }
        /// <summary>
        /// Rebuilds the tree from the current model and copies the main controller's sampling state
        /// to the chart's chat; MainPanel calls this each time the page is shown again.
        /// </summary>
        public void InitUI() 
        {
            InitListBox();
            m_RecorderChart.GetChat().m_bSampling = m_MainController.IsSampling();
        }
        public CommonControl GetChart()
        {
            return m_RecorderChart;
        }
        private void InitListBox()
        {
            SetAnalysis();
            m_lstChnItems.Clear();
            m_lstSelSignal.Clear();
            // nIndex numbers chart signals across both roots in tree order, strain first; with
            // three strain signals the first YBH signal gets index 3, and ChartSignalSORT later
            // orders the chart lines by it.
            int nIndex = 0;
            if (m_FatigueTestModel.m_WpfStrainParams.Count > 0)
            {
                // Every group root holds an All node at Nodes[0] and its signal nodes after it;
                // SetAllItemStatus and the All handlers depend on that layout.
                Node strainnode = new Node();
                strainnode.Name = ObdeVio.MultiLanguage.GetText(51961);
                strainnode.IsCheckboxVisible = Visibility.Collapsed;
                strainnode.Type = NodeType.Strain;
                Node allfftnode = new Node();
                allfftnode.Name = ObdeVio.MultiLanguage.GetText(51944);
                allfftnode.Type = NodeType.AllStrain;
                strainnode.Nodes.Add(allfftnode);
                int nSelCount = 0;
                for (int nLog = 0; nLog < m_FatigueTestModel.m_WpfStrainParams.Count; nLog++)
                {
                    WpfParam wpfparam = m_FatigueTestModel.m_WpfStrainParams[nLog];
                    // Parameters without a loaded signal get no node and use no index.
                    if (wpfparam.LoadSignal.Signal != null)
                    {
                        Node node = new Node();
                        node.Name = wpfparam.PositionExplain;
                        ChartSignal signal = new ChartSignal(wpfparam.LoadSignal.Signal, nIndex);
                        node.ChartSignal = signal;
                        node.Type = NodeType.Strain;
                        node.GroupId = wpfparam.GroupId;
                        nIndex++;
                        // Restores the saved strain selection by group id; the last matching node
                        // becomes m_LastSelItem.
                        if (m_FatigueTestModel.m_lstSelStrainParam.Contains(wpfparam.GroupId))
                        {
                            node.IsChecked = true;
                            m_lstSelSignal.Add(node);
                            m_LastSelItem = node;
                            nSelCount++;
                        }
                        else
                        {
                            node.IsChecked = false;
                        }
                        strainnode.Nodes.Add(node);
                    }
                   
                }
                // Subtracts the All node itself: with 3 signal nodes Nodes.Count is 4, so All is
                // checked only when all 3 were selected.
                allfftnode.IsChecked = nSelCount == strainnode.Nodes.Count - 1;
                m_lstChnItems.Add(strainnode);
            }
            if (m_lstDHAlgorithm.Count > 0)
            {
                Node chnNode = new Node();
                chnNode.Name = ObdeVio.MultiLanguage.GetText(51962);
                chnNode.IsCheckboxVisible = Visibility.Collapsed;
                chnNode.Type = NodeType.YBH;
                for (int nLog = 0; nLog < m_lstDHAlgorithm.Count; nLog++)
                {
                        DHAlgorithm dhAlgo = m_lstDHAlgorithm[nLog];
                        object oName = new object();
                        // The algorithm node's label comes from its TreeAlgorithmName parameter.
                        dhAlgo.GetParamValue("TreeAlgorithmName", null, out oName);
                        Node algorithmNode = new Node();
                        algorithmNode.Name = oName.ToString();
                        algorithmNode.IsCheckboxVisible = Visibility.Collapsed;
                        algorithmNode.Type = NodeType.YBH;
                        Node allNode = new Node();
                        allNode.Name = ObdeVio.MultiLanguage.GetText(51944);
                        allNode.Type = NodeType.AllYBH;
                        algorithmNode.Nodes.Add(allNode);
                        int nSelCount = 0;
                        for (int j = 0; j < dhAlgo.DesSignals.Count; j++)
                        {
                            ChartSignal signal = new ChartSignal(dhAlgo.DesSignals[j], nIndex);
                            Node node = new Node();
                            node.Name = dhAlgo.DesSignals[j].GetName();
                            node.Type = NodeType.YBH;
                            node.ChartSignal = signal;
                            nIndex++;
                            // YBH signals are restored and saved by signal name, while strain
                            // signals use the group id.
                            if (m_FatigueTestModel.m_lstSelYBH.Contains(dhAlgo.DesSignals[j].GetName()))
                            {
                                node.IsChecked = true;
                                m_lstSelSignal.Add(node);
                                m_LastSelItem = node;
                                nSelCount++;
                            }
                            else
                            {
                                node.IsChecked = false;
                            }
                            algorithmNode.Nodes.Add(node);
                        }
                        // SetAnalysis keeps only algorithms with output signals, so this holds for
                        // every algorithm listed here.
                        if (dhAlgo.DesSignals.Count > 0)
                        {
                            allNode.IsChecked = nSelCount == algorithmNode.Nodes.Count - 1;
                        }
                        chnNode.Nodes.Add(algorithmNode);

                }
                m_lstChnItems.Add(chnNode);
            }
          
            // m_lstChnItems is the same list each time, refilled in place, so Items.Refresh is
            // needed for the tree to show the new nodes; the saved selection is then sent to the
            // chart.
            this.treeView.ItemsSource = m_lstChnItems;
            this.treeView.Items.Refresh();
            ExpandTree();
            ChangeSelectLine(m_lstSelSignal);
        }
        private void ExpandTree()
        {
            if (this.treeView.Items != null && this.treeView.Items.Count > 0)
            {
                foreach (var item in this.treeView.Items)
                {
                    // ContainerFromItem gives null for items whose container is not generated yet;
                    // those are skipped here and handled by the Loaded call.
                    System.Windows.DependencyObject idobject = this.treeView.ItemContainerGenerator.ContainerFromItem(item);
                    if (idobject != null)
                    {
                        ((TreeViewItem)idobject).ExpandSubtree();
                    }
                }
            }
        }
        /// <summary>
        /// Fills m_lstDHAlgorithm with the algorithms that have at least one output signal, from
        /// groups named YBH whose serial number matches the model's, taken from the active run's
        /// analysis or from the online analysis. Returns false with an empty list in analysis mode
        /// without an active run.
        /// </summary>
        private bool SetAnalysis()
        {
            m_lstDHAlgorithm.Clear();
            bool bret = false;
            Algorithm.Analysis analysis=null;
            if (m_FatigueTestModel.m_IsAnalysis)
            {
                if (m_Project.GetActiveIRun() == null)
                {
                    return bret;
                }
                 analysis = m_Project.GetActiveIRun().GetAnalysis("ADA510AF-AF13-4B86-A8AE-F58B40DE9012");
            }
            else
            {
                analysis = m_MainController.GetOnlineAnalysisTime().m_AnalysisManage.FindAnalysis("ADA510AF-AF13-4B86-A8AE-F58B40DE9012");
            }
            if (analysis != null)
            {
                foreach (Algorithm.Group analysisgroup1 in analysis.GetAllGroup())
                {
                   if(analysisgroup1.GroupName=="YBH" && analysisgroup1.SerialNumber==m_FatigueTestModel.m_YBHGroupSerialNumber)
                   {
                     foreach (DHAlgorithm dhAlgo in analysisgroup1.Algorithms)
                      {
                          if (dhAlgo.DesSignals.Count > 0)
                          {
                              m_lstDHAlgorithm.Add(dhAlgo);
                          }

                       }
                     }
                    
                }
                bret = true;
            }
            return bret;
        }
        /// <summary>
        /// Handles the tree checkboxes: an All node applies its new state to every signal node
        /// under its parent, any other node toggles itself; both paths keep the model's saved lists
        /// and m_lstSelSignal in step, then refresh the All boxes and the chart.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.CheckBox chk = sender as System.Windows.Controls.CheckBox;
            if (chk == null)
            {
                return;
            }
            Node clickedItem = chk.DataContext as Node;
            if (clickedItem == null)
            {
                return;
            }
            // The node's IsChecked is read as the state the click has just set.
            bool isSelect = clickedItem.IsChecked;
            if (clickedItem.Type == NodeType.AllStrain)
            {
                Node node = m_lstChnItems.Find(F => F.Type == NodeType.Strain);
                // Starts at 1 to skip the All node at Nodes[0].
                for (int i = 1; i < node.Nodes.Count; i++)
                {
                    Node itemnode = node.Nodes[i];
                    // At the cap, checking evicts the oldest selection. With 15 selected and an
                    // All click over 3 unselected signals, the first is added (16), and each of
                    // the next two evicts the oldest, so 16 remain and the two oldest are dropped.
                    if (m_lstSelSignal.Count >= MAX_SIGNALCOUNT)
                    {
                        if (isSelect)
                        {
                            // The evicted node is unchecked and removed from the model list
                            // matching its type: group id for strain, name for YBH.
                            m_lstSelSignal[0].IsChecked = false;
                            if (m_lstSelSignal[0].Type == NodeType.Strain)
                            {
                                m_FatigueTestModel.m_lstSelStrainParam.Remove(m_lstSelSignal[0].GroupId);
                            }
                            else
                            {
                                m_FatigueTestModel.m_lstSelYBH.Remove(m_lstSelSignal[0].Name);
                            }
                            m_lstSelSignal.RemoveAt(0);
                        }
                    }
                    itemnode.IsChecked = isSelect;
                    if (isSelect)
                    {
                        if (!m_FatigueTestModel.m_lstSelStrainParam.Contains(itemnode.GroupId))
                        {
                            m_FatigueTestModel.m_lstSelStrainParam.Add(itemnode.GroupId);
                        }
                        // Nodes already selected are not added twice, so checking All over a
                        // partly selected group keeps their place in the order.
                        if (!m_lstSelSignal.Contains(itemnode))
                        {
                            m_lstSelSignal.Add(itemnode);
                        }
                        m_LastSelItem = itemnode;
                    }
                    else
                    {
                        if (m_FatigueTestModel.m_lstSelStrainParam.Contains(itemnode.GroupId))
                        {
                            m_FatigueTestModel.m_lstSelStrainParam.Remove(itemnode.GroupId);
                            m_lstSelSignal.Remove(itemnode);
                        }
                    }
                }
            }
            else if(clickedItem.Type == NodeType.AllYBH)
            {
                // The clicked All node belongs to one algorithm node, and only that algorithm's
                // signals change.
                List<Node> ybhnodes = m_lstChnItems.Find(F => F.Type == NodeType.YBH).Nodes;
                Node parentnode = ybhnodes.Find(F => F.Nodes.Contains(clickedItem));
                for (int i = 1; i < parentnode.Nodes.Count; i++)
                {
                    Node itemnode = parentnode.Nodes[i];
                    if (m_lstSelSignal.Count >= MAX_SIGNALCOUNT)
                    {
                        if (isSelect)
                        {
                            m_lstSelSignal[0].IsChecked = false;
                            if (m_lstSelSignal[0].Type == NodeType.Strain)
                            {
                                m_FatigueTestModel.m_lstSelStrainParam.Remove(m_lstSelSignal[0].GroupId);
                            }
                            else
                            {
                                m_FatigueTestModel.m_lstSelYBH.Remove(m_lstSelSignal[0].Name);
                            }
                            m_lstSelSignal.RemoveAt(0);
                        }
                    }
                    itemnode.IsChecked = isSelect;
                    if (isSelect)
                    {
                        if (!m_FatigueTestModel.m_lstSelYBH.Contains(itemnode.Name))
                        {
                            m_FatigueTestModel.m_lstSelYBH.Add(itemnode.Name);
                        }
                        if (!m_lstSelSignal.Contains(itemnode))
                        {
                            m_lstSelSignal.Add(itemnode);
                        }
                        m_LastSelItem = itemnode;
                    }
                    else
                    {
                        if (m_FatigueTestModel.m_lstSelYBH.Contains(itemnode.Name))
                        {
                            m_FatigueTestModel.m_lstSelYBH.Remove(itemnode.Name);
                            m_lstSelSignal.Remove(itemnode);
                        }
                    }
                }
            }
            else
            {
                // A single click at the cap replaces the most recently checked node rather than
                // the oldest, so the total stays at 16.
                if (m_lstSelSignal.Count >= MAX_SIGNALCOUNT)
                {
                    if (isSelect)
                    {
                        if (m_LastSelItem != null && m_LastSelItem!=null)
                        {
                            m_LastSelItem.IsChecked = false;
                            m_lstSelSignal.Remove(m_LastSelItem);
                            if (m_LastSelItem.Type == NodeType.Strain)
                            {
                                m_FatigueTestModel.m_lstSelStrainParam.Remove(m_LastSelItem.GroupId);
                            }
                            else
                            {
                                m_FatigueTestModel.m_lstSelYBH.Remove(m_LastSelItem.Name);
                            }
                        }
                    }
                }
                if (clickedItem.Type == NodeType.Strain)
                {
                    if (clickedItem.IsChecked)
                    {
                        m_FatigueTestModel.m_lstSelStrainParam.Add(clickedItem.GroupId);
                        m_lstSelSignal.Add(clickedItem);
                        m_LastSelItem = clickedItem;
                    }
                    else
                    {
                        if (m_FatigueTestModel.m_lstSelStrainParam.Contains(clickedItem.GroupId))
                        {
                            m_FatigueTestModel.m_lstSelStrainParam.Remove(clickedItem.GroupId);
                            m_lstSelSignal.Remove(clickedItem);
                        }
                    }
                }
                else
                {
                    if (clickedItem.IsChecked)
                    {
                        m_FatigueTestModel.m_lstSelYBH.Add(clickedItem.Name);
                        m_lstSelSignal.Add(clickedItem);
                        m_LastSelItem = clickedItem;
                    }
                    else
                    {
                        if (m_FatigueTestModel.m_lstSelYBH.Contains(clickedItem.Name))
                        {
                            m_FatigueTestModel.m_lstSelYBH.Remove(clickedItem.Name);
                            m_lstSelSignal.Remove(clickedItem);
                        }
                    }
                }
            }
            // Recomputes the All boxes first, then redraws the chart from the full selection.
            SetAllItemStatus();
            ChangeSelectLine(m_lstSelSignal);
        }
        /// <summary>
        /// Sets each All node to checked exactly when every signal node after it under the same
        /// parent is checked; runs after every click because single clicks do not touch the All
        /// nodes.
        /// </summary>
        private void SetAllItemStatus()
        {
         
            Node node = m_lstChnItems.Find(F => F.Type == NodeType.Strain);
            int count = 0;
            if (node != null)
            {
                for (int i = 1; i < node.Nodes.Count; i++)
                {
                    if (node.Nodes[i].IsChecked)
                    {
                        count++;
                    }
                }
                node.Nodes[0].IsChecked = count == node.Nodes.Count - 1;
            }
            Node ybhnode = m_lstChnItems.Find(F => F.Type == NodeType.YBH);
            if (ybhnode == null)
            {
                return;
            }
            List<Node> ybhnodes = ybhnode.Nodes;
            // Each child of the YBH root is an algorithm node with its own All node at index 0.
            foreach(Node parentnode in ybhnodes)
            {
                node = parentnode.Nodes[0];
                count=0;
                for (int i = 1; i < parentnode.Nodes.Count; i++)
                {
                    if (parentnode.Nodes[i].IsChecked)
                    {
                        count++;

                    }
                }
                node.IsChecked = count == parentnode.Nodes.Count - 1;

            }
        }
        /// <summary>
        /// Orders chart signals by ascending Index; for example indices 3, 0, 2 sort to 0, 2, 3.
        /// </summary>
        protected static int ChartSignalSORT(ChartSignal first, ChartSignal second)
        {
            if (first.Index > second.Index)
                return 1;
            if (first.Index == second.Index)
                return 0;
            else
                return -1;
        }
        /// <summary>
        /// Redraws the chart lines: sends command 170 to the chart's chat and calls
        /// GetSelectSignal, then adds one line per selected signal in index order.
        /// </summary>
        private void ChangeSelectLine(List<Node> lstsignal)
        {
            List<ChartSignal> copySignal = new List<ChartSignal>();
            lstsignal.ForEach(delegate(Node F)
            {
                copySignal.Add(F.ChartSignal);
            });
            copySignal.Sort(ChartSignalSORT);
            ExtFun.SendCmd(m_RecorderChart.GetChat(), 170, null, null);
            m_RecorderChart.GetSelectSignal();
 
            if (m_FatigueTestModel.m_IsAnalysis)
            {
                // In analysis mode lines are added only when a project with an active run exists,
                // each tagged with that run's serial number.
                if (m_MainController.GetIProject() != null && m_MainController.GetIProject().GetActiveIRun() != null)
                {
                    foreach (ChartSignal signal1 in copySignal)
                    {
                        SignalInfo info = new SignalInfo(signal1.Signal);
                        string strrunserialnumber = m_MainController.GetIProject().GetActiveRunInfo().RunSerialNumber;
                        info.RunSerialNumber = strrunserialnumber;
                        m_RecorderChart.ChangeSelectLine(info);
                    }
                }
            }
            else
            {
                foreach (ChartSignal signal1 in copySignal)
                {
                    SignalInfo info = new SignalInfo(signal1.Signal) ;
                    // Online signals are tagged with a fixed run serial number string instead of a
                    // run's.
                    info.RunSerialNumber = "OnLineRunSerialNumber";
                    m_RecorderChart.ChangeSelectLine(info);
                }
            }
        }

        public void RefreshChat() 
        {
            // Invoke runs the refresh synchronously on the page's UI thread, so this can be called
            // from other threads.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (m_RecorderChart != null)
                {
                    m_RecorderChart.RefreshChat();
                }
           
            }), null);

        }
        public void Dispose()
        {
            m_lstChnItems.Clear();
            // The chart is detached before the panel is disposed so that disposing the panel,
            // which disposes its child controls, leaves the shared chart alive; MainPanel closes
            // it afterwards.
            if (this.m_RecorderChart != null)
            {
                this.m_WinFormPanel.Controls.Remove(this.m_RecorderChart);
            }
            if (m_WinFormPanel != null && !m_WinFormPanel.IsDisposed)
            {
                m_WinFormPanel.Dispose();
                m_WinFormPanel = null;
            }
  
            if (m_WinFormHost != null)
            {
                m_WinFormHost.Dispose();
                m_WinFormHost = null;
            }
            // Removing the Loaded handler stops a disposed page from expanding its tree on a later
            // load.
            this.Loaded -= ResultView_Loaded;
        }

        public void SetStyleParam(StyleParamter param)
        {
            if (m_RecorderChart != null)
            {
                m_RecorderChart.GetChat().SetStyleParam(param);
            }
        }

    }
}
