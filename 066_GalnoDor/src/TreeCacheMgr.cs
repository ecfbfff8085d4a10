/*
 * Keeps one cache of tree item data per tree type (Tree, List, Single), each with a refresh flag
 * and a vertical scroll offset. Reset marks caches stale, GetData reports whether a cache can be
 * reused, and SetData stores freshly built data and clears the flag. The expected cycle is Reset,
 * GetData returning false, rebuild, then SetData. The manager also stores three plain values
 * shared by all types: whether cached offsets should be used, whether an offset still needs
 * applying, and an item count.
 */
using System.Collections.ObjectModel;

namespace GalnoDor
{
    /// <summary>
    /// Summary description for TreeCacheMgr
    /// </summary>
    public class TreeCacheMgr
    {
        /// <summary>
        /// One cache per TreeType, created in the constructor and never replaced, so GetTreeData
        /// returns a non-null cache for these three types.
        /// </summary>
        private TreeCache m_Tree;
        private TreeCache m_List;
        private TreeCache m_Single;
        /// <summary>
        /// Plain flags and a count with no link to any single tree type; this class only stores and
        /// returns them.
        /// </summary>
        private bool m_bUseCacheVerticalOffset = false;
        private bool m_bNeedSetVerticalOffset = false;
        private int m_bItemCount = 0;

        public TreeCacheMgr()
        {
            m_Tree = new TreeCache(TreeType.Tree);
            m_List = new TreeCache(TreeType.List);
            m_Single = new TreeCache(TreeType.Single);
        }

        public void SetUseCacheVerticalOffsetStatus(bool bStatus)
        {
            m_bUseCacheVerticalOffset = bStatus;
        }

        public bool GetUseCacheVerticalOffsetStatus()
        {
            return m_bUseCacheVerticalOffset;
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // Marks all three caches stale. Their data stays, but GetData reports false until
            // SetData is called.
            m_Tree.SetRefreshStatus(true);
            m_List.SetRefreshStatus(true);
            m_Single.SetRefreshStatus(true);
        }

        /// <summary>
        /// 重置
        /// </summary>
        /// <param name="treeType">树的类型</param>
        public void Reset(TreeType treeType)
        {
            // A type outside Tree, List and Single finds no cache, and the call does nothing.
            TreeCache treeCache = GetTreeData(treeType);
            if (treeCache == null)
            {
                return;
            }
            treeCache.SetRefreshStatus(true);
        }

        /// <summary>
        /// 获取缓冲的树节点
        /// </summary>
        /// <param name="data">树节点</param>
        /// <param name="treeType">树的类型</param>
        /// <returns>是否刷新了数据，如果是树没有刷新，则返回false</returns>
        public bool GetData(out ObservableCollection<TreeItemData> data, TreeType treeType)
        {
            // data stays null when the type has no cache.
            data = null;
            TreeCache treeCache = GetTreeData(treeType);
            if (treeCache == null)
            {
                return false;
            }
            // True only when cached data exists, is non-empty and the tree is not marked for
            // refresh; otherwise the data is still handed back but reports false.
            data = treeCache.GetData();
            if (data == null || data.Count == 0 || treeCache.GetRefreshStatus())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 设置缓存的树节点
        /// </summary>
        /// <param name="data">树节点</param>
        /// <param name="treeType">树的类型</param>
        public void SetData(ObservableCollection<TreeItemData> data, TreeType treeType)
        {
            TreeCache treeCache = GetTreeData(treeType);
            if (treeCache == null)
            {
                return;
            }
            treeCache.SetData(data);
            // Storing data clears the refresh flag, so the next GetData returns true if the data
            // is non-empty.
            treeCache.SetRefreshStatus(false);
        }

        /// <summary>
        /// 设置树的刷新偏移量
        /// </summary>
        /// <param name="offset">偏移量</param>
        /// <param name="treeType">树的类型</param>
        public void SetVerticalOffset(double offset, TreeType treeType)
        {
            TreeCache treeCache = GetTreeData(treeType);
            if (treeCache == null)
            {
                return;
            }
            treeCache.SetVerticalOffset(offset);
        }

        /// <summary>
        /// 获取树的刷新偏移量
        /// </summary>
        /// <param name="treeType">树的类型</param>
        ///  <param name="offset">树的刷新偏移量</param>
        /// <returns>返回时候获取偏移量</returns>
        public bool GetVerticalOffset(TreeType treeType, out double offset)
        {
            offset = 0;
            TreeCache treeCache = GetTreeData(treeType);
            if (treeCache == null)
            {
                return false;
            }
            // Returns true for any known type, even when no offset was ever set; the value is
            // whatever that cache holds.
            offset = treeCache.GetVerticalOffset();
            return true;
        }

        public bool GetNeedSetVerticalOffset()
        {
            return m_bNeedSetVerticalOffset;
        }

        public void SetNeedSetVerticalOffset(bool isNeed)
        {
            m_bNeedSetVerticalOffset = isNeed;
        }

        public void SetItemCount(int itemCount)
        {
            // Stored as given; nothing here checks or uses it.
            m_bItemCount = itemCount;
        }

        public int GetItemCount()
        {
            return m_bItemCount;
        }
        

        /// <summary>
        /// 根据类型获取树的缓存数据
        /// </summary>
        /// <param name="treeType">树的类型</param>
        /// <returns>树的缓存数据</returns>
        private TreeCache GetTreeData(TreeType treeType)
        {
            // Stays null for any other TreeType value, and every public method checks for that.
            TreeCache data = null;
            switch (treeType)
            {
                case TreeType.Tree:
                    data = this.m_Tree;
                    break;
                case TreeType.List:
                    data = this.m_List;
                    break;
                case TreeType.Single:
                    data = this.m_Single;
                    break;
            }
            return data;
        }
    }
}
