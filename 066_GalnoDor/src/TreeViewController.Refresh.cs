using System.Collections.ObjectModel;
using System.Linq;

namespace GalnoDor
{
    public partial class TreeViewController
    {
        /// <summary>
        /// 刷新树数据：按树的类型(树/列表/单个)读出工程及在线信号，交给树控件
        /// m_isReloadTree为false时只取当前图的缓存树一次(没有缓存时照常读出)
        /// </summary>
        private void RefreshTreeData()
        {
            if (treeControlSignal == null)
            {
                return;
            }
            TreeType treeType = m_TreeParam.m_TreeType;
            TreeCacheMgr treeCacheMgr = FindTreeChcheMgr(_CurViewValue) ?? FindDefaultTreeCache();
            treeControlSignal.ResetTreeCacheMgr(treeCacheMgr);

            ObservableCollection<TreeItemData> data;
            if (!m_isReloadTree)
            {
                m_isReloadTree = true;
                if (treeCacheMgr.GetData(out data, treeType))
                {
                    treeControlSignal.SetTreeData(data);
                    return;
                }
            }

            ReadProject readProject;
            switch (treeType)
            {
                case TreeType.List:
                    readProject = new ReadProjectList();
                    break;
                case TreeType.Single:
                    readProject = new ReadProjectSingle(_CurViewValue == null ? null : _CurViewValue.GetSelectSignal());
                    break;
                default:
                    readProject = new ReadProjectTree();
                    break;
            }
            readProject.SetMainControl(m_MainController);
            readProject.SetIProject(m_Project);
            readProject.SetIOnLineQuery(m_OnLineQuery);
            readProject.SetIsLoadOnline(!m_bAnalysis);
            readProject.SetNotUseRun(lstNotUseRun);
            readProject.SetTreeParam(m_TreeParam);
            readProject.m_FilterSetting = m_FilterSetting;
            readProject.SpecialConditionDeleate = SpecialConditionDeleate;
            if (_CurViewValue != null)
            {
                readProject.ChartFeachConditionDeleate = _CurViewValue.IsDisplayOnTreeControl;
            }
            //以当前的树作为模板，保留节点的展开状态
            if (treeControlSignal.TreeItemDataList != null)
            {
                readProject.SetTemplateTreeItems(treeControlSignal.TreeItemDataList.TreeItemDatasToObjects());
            }

            //没有当前图时显示所有类型的信号
            int[] signalType = _CurViewValue == null ? null : _CurViewValue.GetSupportSignalType().ToArray();
            data = readProject.GetTreeData(signalType);
            treeCacheMgr.SetData(data, treeType);
            treeControlSignal.SetTreeData(data);
            treeControlSignal.InitFiltersItems(readProject.SignalInfosBeforeFilter);
        }
    }
}
