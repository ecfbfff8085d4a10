using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace MilaRix
{
    /// <summary>
    /// 工程树：工程 - 运行 - Valrolor/Hand/Fast - 文件类型 - 数据文件。选中数据文件时给出其信号头和查找参数。
    /// written from TreeView (no file of the part held it).
    /// </summary>
    public partial class ValrolorProjectTree : UserControl
    {
        public event Action<List<ValrolorSignalHeader>, CValrolorFindParam> SelectFileChangedEvent;
        private ValrolorProject m_ValrolorProject;
        private CValrolorFindParam m_CurrentSelectFile;

        public ValrolorProjectTree()
        {
            InitializeComponent();
        }

        public void SetParam(ValrolorProject project)
        {
            m_ValrolorProject = project;
        }

        public CValrolorFindParam GetCurrentSelectFile()
        {
            return m_CurrentSelectFile;
        }

        public void RefreshTree()
        {
            CValrolorFindParam lastSelect = m_CurrentSelectFile;
            projectTree.Items.Clear();
            if (m_ValrolorProject == null)
            {
                return;
            }
            ValrolorTreeItem treeItem = m_ValrolorProject.GetValrolorTreeItem();
            TreeViewItem rootNode = new TreeViewItem() { Header = treeItem.m_ValrolorName, IsExpanded = true };
            projectTree.Items.Add(rootNode);
            foreach (TestItem testItem in treeItem.m_lstTestItem)
            {
                TreeViewItem testNode = new TreeViewItem() { Header = testItem.m_TestName, IsExpanded = true };
                rootNode.Items.Add(testNode);
                AddEventNodes(testNode, testItem, NodeDefine.ValrolorNodeName, testItem.m_ValrolorItem.m_lstEventItem);
                AddEventNodes(testNode, testItem, NodeDefine.HandNodeName, testItem.m_HandItem.m_lstEventItem);
                List<EventItem> lstFast = new List<EventItem>();
                if (testItem.m_FastDataItem.m_FastDataEventItem != null)
                {
                    lstFast.Add(testItem.m_FastDataItem.m_FastDataEventItem);
                }
                AddEventNodes(testNode, testItem, NodeDefine.FastNodeName, lstFast);
            }
            SetSelectFile(lastSelect);
        }

        private void AddEventNodes(TreeViewItem testNode, TestItem testItem, string nodeType, List<EventItem> lstEventItem)
        {
            if (lstEventItem.Count == 0)
            {
                return;
            }
            TreeViewItem typeNode = new TreeViewItem() { Header = nodeType };
            testNode.Items.Add(typeNode);
            foreach (EventItem eventItem in lstEventItem)
            {
                TreeViewItem eventNode = new TreeViewItem() { Header = NodeDefine.GetFolderName(eventItem.m_ValrolorFileType) };
                typeNode.Items.Add(eventNode);
                foreach (FileInfo fileInfo in eventItem.m_lstFileInfo)
                {
                    CValrolorFindParam param = new CValrolorFindParam(testItem.m_TestName, testItem.m_RunSerial,
                        eventItem.m_ValrolorFileType, fileInfo.Name, nodeType);
                    eventNode.Items.Add(new TreeViewItem() { Header = Path.GetFileNameWithoutExtension(fileInfo.Name), Tag = param });
                }
            }
        }

        /// <summary>
        /// 选中与参数相同的文件节点；null或找不到时不选
        /// </summary>
        public void SetSelectFile(CValrolorFindParam param)
        {
            if (param == null)
            {
                return;
            }
            foreach (object item in projectTree.Items)
            {
                if (SelectNode(item as TreeViewItem, param))
                {
                    return;
                }
            }
        }

        private bool SelectNode(TreeViewItem node, CValrolorFindParam param)
        {
            if (node == null)
            {
                return false;
            }
            CValrolorFindParam nodeParam = node.Tag as CValrolorFindParam;
            if (nodeParam != null && nodeParam.IsSame(param))
            {
                node.IsSelected = true;
                return true;
            }
            foreach (object item in node.Items)
            {
                if (SelectNode(item as TreeViewItem, param))
                {
                    node.IsExpanded = true;
                    return true;
                }
            }
            return false;
        }

        private void projectTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewItem node = e.NewValue as TreeViewItem;
            CValrolorFindParam nodeParam = node == null ? null : node.Tag as CValrolorFindParam;
            if (nodeParam == null || m_ValrolorProject == null)
            {
                return;
            }
            CValrolorSignalManage signalManage = m_ValrolorProject.GetValrolorSignal();
            CValrolorFindParam findParam = signalManage.GetFindParam(nodeParam.m_RunName, nodeParam.m_RunSerial,
                nodeParam.m_ValrolorFileType, nodeParam.m_FileName);
            if (findParam == null || findParam.IsSame(m_CurrentSelectFile))
            {
                return;
            }
            m_CurrentSelectFile = findParam;
            if (SelectFileChangedEvent != null)
            {
                SelectFileChangedEvent(signalManage.GetSignalHeader(findParam.m_ValrolorFileType, findParam.m_RunName), findParam);
            }
        }

        public void Dispose()
        {
            projectTree.Items.Clear();
            m_CurrentSelectFile = null;
            m_ValrolorProject = null;
        }
    }
}
