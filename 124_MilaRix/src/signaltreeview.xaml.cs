/*
 * Shows signal headers as a WPF tree grouped by algorithm type, then machine, then signal, and
 * turns clicks on signal nodes into SelectSignalChangedEvent notifications. SetParam must be
 * called before any click, because a click uses the signal manager and project it stores.
 * RefreshTree supplies the headers and the find parameter that is passed along with each event.
 * Every rebuild first records which algorithm and machine nodes were expanded, clears the tree,
 * and restores those states by matching names. SetSelectSignal and GetCurrentSelectSignal set and
 * read the checked signals by name without raising the event.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using System.Collections.ObjectModel;
using AlgorithmEnumer;
using System;
namespace MilaRix
{
    public partial class SignalTreeView : UserControl
    {
        /// <summary>
        /// A separate list filled from the one passed to RefreshTree, so clearing or changing the
        /// caller's list does not affect later rebuilds.
        /// </summary>
        List<ValrolorSignalHeader> m_Headerlst;
        /// <summary>
        /// Bound as the TreeView's ItemsSource in the constructor, so adding or clearing top-level
        /// nodes updates the view.
        /// </summary>
        ObservableCollection<SignalTreeItemData> m_Items;

        CValrolorFindParam m_FindParam;
        CValrolorSignalManage m_SignalManage;
        ValrolorProject m_ValrolorProject;

        /// <summary>
        /// Raised only from a user click. It carries the find parameter, the signal looked up by
        /// name, and whether the node is now checked (true) or unchecked (false).
        /// </summary>
        public event Action<CValrolorFindParam, Algorithm.CFileSerialSignal, bool> SelectSignalChangedEvent;
        public SignalTreeView()
        {
            InitializeComponent();
            m_Items = new ObservableCollection<SignalTreeItemData>();
            treeView.ItemsSource = m_Items;
            m_Headerlst = new List<ValrolorSignalHeader>();
        }

        public void SetParam(CValrolorSignalManage signalManage, ValrolorProject valrolorProject)
        {
            m_SignalManage = signalManage;
            m_ValrolorProject = valrolorProject;
        }

        public void SetSelectSignal(List<string> lstSelectSignal)
        {
            List<SignalTreeItemData> lstNode = FindNodes(m_Items, SignalTreeItemType.Signal);//获取所有信号节点
            List<SignalTreeItemData> lstFindSignal = new List<SignalTreeItemData>();
            if (lstSelectSignal != null && lstSelectSignal.Count > 0)
            {
                foreach (SignalTreeItemData itemData in lstNode)
                {
                    // Matching is by name, so every signal node with a listed name is checked,
                    // even when it sits under different machines.
                    if (lstSelectSignal.Contains(itemData.Name))
                    {
                        lstFindSignal.Add(itemData);
                    }
                }
            }
            //如果参数是空，则取消所有节点的选择状态
            foreach (SignalTreeItemData itemData in lstNode)
            {
                // Clearing first makes the given list the whole selection; setting IsCheck here
                // does not raise SelectSignalChangedEvent.
                itemData.IsCheck = false;
            }
            foreach (SignalTreeItemData itemData in lstFindSignal)
            {
                itemData.IsCheck = true;
                ExpandParentNodes(itemData);
            }
        }
        /// <summary>
        /// 扩展父级节点
        /// </summary>
        /// <param name="itemData"></param>
        void ExpandParentNodes(SignalTreeItemData itemData)
        {
            if (itemData != null)
            {
                // The signal node itself is marked expanded too, then each ancestor up to the
                // top-level algorithm node.
                itemData.IsExpand = true;
                if (itemData.m_Parent != null)
                {
                    ExpandParentNodes(itemData.m_Parent);
                }
            }
        }

        public void RefreshTree(List<ValrolorSignalHeader> Headerlst, CValrolorFindParam param)
        {
            m_FindParam = param;
            // Clearing and refilling keeps m_Headerlst the same instance; a null argument yields
            // an empty tree.
            m_Headerlst.Clear();
            if (Headerlst != null)
            {
                foreach (ValrolorSignalHeader header in Headerlst)
                {
                    m_Headerlst.Add(header);
                }
            }
            RefreshTreeView();
        }

        void RefreshTreeView()
        {
            // Must run before ClearTreeItems, which empties m_Items and would leave nothing to
            // record.
            List<AlgExpandStatus> lstExpandStatus = SignalTreeData.GetExpandStatus(m_Items);//记录方法和通道的展开状态

            ClearTreeItems();
            Dictionary<int, List<ValrolorSignalHeader>> dicAlgNames = SignalTreeData.GetDicAlgName(m_Headerlst);
            foreach (int signalType in dicAlgNames.Keys)
            {
                string algName = SignalTreeData.GetAlgName(signalType);
                SignalTreeItemData itemData = new SignalTreeItemData();
                itemData.Name = algName;
                itemData.signalTreeItemType = SignalTreeItemType.AlgName;
                itemData.Tag = signalType;
                // Restores the state by display name; an algorithm that was not shown before
                // starts collapsed.
                itemData.IsExpand = SignalTreeData.GetAlgExpandStatus(algName, lstExpandStatus);
                AddPropertyChangedEvent(itemData);
                m_Items.Add(itemData);
                List<ValrolorSignalHeader> lstHeader = dicAlgNames[signalType];
                Dictionary<int, List<ValrolorSignalHeader>> dicMachines = SignalTreeData.GetDicMachine(lstHeader);
                foreach (int machineId in dicMachines.Keys)
                {
                    List<ValrolorSignalHeader> lstChannel = dicMachines[machineId];
                    // Indexing [0] works because GetDicMachine creates each group with at least
                    // one header; the first header's type picks the machine name format.
                    int signal_Type = lstChannel[0].GetSignalType();
                    string machineName = SignalTreeData.GetMachineName(machineId, signal_Type);
                    SignalTreeItemData channelItemData = new SignalTreeItemData();
                    channelItemData.m_Parent = itemData;//设置父级节点
                    channelItemData.Name = machineName;
                    channelItemData.signalTreeItemType = SignalTreeItemType.MachineID;
                    channelItemData.Tag = machineId;
                    // Looked up under the parent algorithm's name, so the same machine name under
                    // another algorithm keeps its own state.
                    channelItemData.IsExpand = SignalTreeData.GetMachineExpandStatus(algName, machineName, lstExpandStatus);
                    AddPropertyChangedEvent(channelItemData);
                    itemData.Items.Add(channelItemData);

                    foreach (ValrolorSignalHeader header in lstChannel)
                    {
                        SignalTreeItemData signalItemData = new SignalTreeItemData();
                        signalItemData.m_Parent = channelItemData;
                        signalItemData.Name = header.GetSignalName();
                        signalItemData.signalTreeItemType = SignalTreeItemType.Signal;
                        // The header stored here is what RefreshChatByRefNode reads back to look
                        // up the signal.
                        signalItemData.Tag = header;
                        AddPropertyChangedEvent(signalItemData);
                        channelItemData.Items.Add(signalItemData);
                    }
                }
            }
        }

        void ClearTreeItems()
        {
            // Handlers are detached from every node before the collection is emptied, so the
            // discarded nodes' events no longer hold this control.
            for (int index = 0; index < m_Items.Count; index++)
            {
                SignalTreeItemData itemData = m_Items[index];
                ClearItem(itemData);
            }
            m_Items.Clear();
        }

        void ClearItem(SignalTreeItemData parentItem)
        {
            RemovePropertyChangedEvent(parentItem);
            // Recurses depth-first so nodes at all three levels lose their handler.
            for (int index = 0; index < parentItem.Items.Count; index++)
            {
                ClearItem(parentItem.Items[index]);
            }
        }

        void AddPropertyChangedEvent(SignalTreeItemData itemData)
        {
            if (itemData != null)
            {
                itemData.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(TreeItemDataPropertyChanged);
            }
        }

        void RemovePropertyChangedEvent(SignalTreeItemData itemData)
        {
            if (itemData != null)
            {
                // A new delegate for the same method and target compares equal to the one added,
                // so this detaches the earlier subscription.
                itemData.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(TreeItemDataPropertyChanged);
            }
        }

        void TreeItemDataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SignalTreeItemData itemData = sender as SignalTreeItemData;
        }

        public void Dispose()
        {
            ClearTreeItems();
        }

        void ImageMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Image Img = sender as Image;
            if (Img == null || (!(Img.DataContext is SignalTreeItemData)))
            {
                return;
            }
            SignalTreeItemData itemData = Img.DataContext as SignalTreeItemData;
            // Clicks on algorithm or machine nodes are ignored; only signal nodes toggle.
            if (itemData.signalTreeItemType != SignalTreeItemType.Signal)
            {
                return;
            }
            ClickSignalNode(itemData);
        }

        void TextBlockMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same handling as ImageMouseLeftButtonDown, for clicks on the node's text.
            TextBlock Img = sender as TextBlock;
            if (Img == null || (!(Img.DataContext is SignalTreeItemData)))
            {
                return;
            }
            SignalTreeItemData itemData = Img.DataContext as SignalTreeItemData;
            if (itemData.signalTreeItemType != SignalTreeItemType.Signal)
            {
                return;
            }
            ClickSignalNode(itemData);
        }

        void ClickSignalNode(SignalTreeItemData itemData)
        {
            //反选
            itemData.IsCheck = !itemData.IsCheck;
            // Runs after the toggle, so the event reports the new check state as isAdd.
            RefreshChatByRefNode(itemData);

            // Called after the event handlers have returned, since the event is raised
            // synchronously.
            m_SignalManage.ReleaseSignal();//释放对象
        }

        void RefreshChatByRefNode(SignalTreeItemData itemData)
        {
            ValrolorSignalHeader header = itemData.Tag as ValrolorSignalHeader;
            CValrolorFindParam findParam = m_FindParam;
            // Looks the signal up by the header's name under the find parameter from the last
            // RefreshTree.
            Algorithm.CFileSerialSignal signal = m_ValrolorProject.GetSignal(findParam, header.GetSignalName());
            bool isAdd = itemData.IsCheck;
            ChangeSelectSignal(findParam, signal, isAdd);
        }

        void ChangeSelectSignal(CValrolorFindParam findParam, Algorithm.CFileSerialSignal changeChartSignal, bool isAdd)
        {
            if (SelectSignalChangedEvent != null)
            {
                SelectSignalChangedEvent(findParam, changeChartSignal, isAdd);
            }
        }

        List<SignalTreeItemData> FindSelectSignalsNodes()
        {
            List<SignalTreeItemData> lstSignalNodes = new List<SignalTreeItemData>();
            // Collects every signal node in tree order and keeps only the checked ones.
            List<SignalTreeItemData> lstChannelNodes = FindNodes(m_Items, SignalTreeItemType.Signal);
            foreach (SignalTreeItemData itemData in lstChannelNodes)
            {
                if (itemData.IsCheck)
                {
                    lstSignalNodes.Add(itemData);
                }
            }
            return lstSignalNodes;
        }

        public List<string> GetCurrentSelectSignal()
        {
            List<SignalTreeItemData> lstSignalNodes = FindSelectSignalsNodes();
            // A name repeated under two machines appears twice in the result.
            List<string> lstSelectSignal = lstSignalNodes.Select(s => s.Name).ToList();
            return lstSelectSignal;
        }

        /// <summary>
        /// Depth-first pre-order search: a node is added before its children, so results follow the
        /// tree's display order. A null collection gives an empty list.
        /// </summary>
        static List<SignalTreeItemData> FindNodes(ObservableCollection<SignalTreeItemData> lstData, SignalTreeItemType itemType)
        {
            List<SignalTreeItemData> lstNode = new List<SignalTreeItemData>();
            if (lstData != null)
            {
                foreach (SignalTreeItemData itemData in lstData)
                {
                    FindNodes(itemData, itemType, lstNode);
                }
            }
            return lstNode;
        }

        static void FindNodes(SignalTreeItemData itemData, SignalTreeItemType m_Type, List<SignalTreeItemData> lstNode)
        {
            if (itemData != null)
            {
                if (itemData.signalTreeItemType == m_Type)
                {
                    lstNode.Add(itemData);
                }
                if ((itemData.Items != null) && (itemData.Items.Count > 0))
                {
                    foreach (SignalTreeItemData child in itemData.Items)
                    {
                        FindNodes(child, m_Type, lstNode);
                    }
                }
            }
        }

    }
}
