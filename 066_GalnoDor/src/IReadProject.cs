/*
 * Contract for a tree-data source: setters supply the project, online query, online-load flag and
 * excluded runs; GetTreeData builds nodes for given signal types.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Algorithm;

namespace GalnoDor
{
    public interface IReadProject
    {
        void SetIProject(IProject iProject);
        void SetIOnLineQuery(IOnLineQuery onLineQuery);
        ObservableCollection<TreeItemData> GetTreeData(int[] signaType);
        void SetIsLoadOnline(bool isloadonline);
        void SetNotUseRun(List<RunInfo> lstNotUseRun);
    }
}
