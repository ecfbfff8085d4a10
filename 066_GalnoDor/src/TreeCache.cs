/*
 * Holds saved state for one tree: its item collection, a flag telling whether it must be rebuilt,
 * and its vertical scroll offset, so a view can restore the tree without rebuilding it. Values are
 * stored and returned as given, with no checks.
 */
using System.Collections.ObjectModel;

namespace GalnoDor
{
    internal class TreeCache
    {
        private TreeType m_TreeType;

        private ObservableCollection<TreeItemData> TreeItemDataList { get; set; }

        /// <summary>
        /// Starts true, so a new cache reports that the tree needs refreshing until
        /// SetRefreshStatus(false) is called.
        /// </summary>
        private bool m_bRefresh = true;  //树是否重新刷新

        private double m_ScrollVerticalOffset;  //垂直滚动条偏移

        public TreeCache(TreeType treeType)
        {
            this.m_TreeType = treeType;
            this.TreeItemDataList = new ObservableCollection<TreeItemData>();
        }

        /// <summary>
        /// 设置树重新刷新的状态
        /// </summary>
        /// <param name="bRefresh"></param>
        public void SetRefreshStatus(bool bRefresh)
        {
            this.m_bRefresh = bRefresh;
        }

        /// <summary>
        /// 获取树重新刷新的状态
        /// </summary>
        /// <returns></returns>
        public bool GetRefreshStatus()
        {
            return this.m_bRefresh;
        }

        /// <summary>
        /// 设置树数据
        /// </summary>
        /// <param name="datas"></param>
        public void SetData(ObservableCollection<TreeItemData> datas)
        {
            // Stores the caller's collection reference, not a copy, so later edits to it show in
            // GetData; null is accepted.
            this.TreeItemDataList = datas;
        }

        /// <summary>
        /// 获取树数据
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<TreeItemData> GetData()
        {
            return this.TreeItemDataList;
        }

        /// <summary>
        /// 设置垂直滚动条偏移量
        /// </summary>
        /// <param name="offset"></param>
        public void SetVerticalOffset(double offset)
        {
            this.m_ScrollVerticalOffset = offset;
        }

        /// <summary>
        /// 获取垂直滚动条偏移量
        /// </summary>
        /// <returns></returns>
        public double GetVerticalOffset()
        {
            // Zero until SetVerticalOffset is called.
            return this.m_ScrollVerticalOffset;
        }
    }
}
