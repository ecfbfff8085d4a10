/*
 * Pairs a chart control with its own TreeCacheMgr and a flag that marks it as the default entry.
 * The tree controller keeps a list of these entries and looks them up either by control or by that
 * flag.
 */
using ViewControl;

namespace GalnoDor
{
    /// <summary>
    /// 图切片信息
    /// </summary>
    class ChartInfo
    {
        private bool _IsDefault;
        /// <summary>
        /// 是否为默认切片
        /// </summary>
        public bool IsDefault { get { return _IsDefault; } }
        private CommonControl _CommonControl;
        /// <summary>
        /// 用户控件
        /// </summary>
        public CommonControl CommonControl { get { return _CommonControl; } }
        private TreeCacheMgr _TreeCacheMgr;
        /// <summary>
        /// 切片树信息
        /// </summary>
        public TreeCacheMgr TreeCacheMgr { get { return _TreeCacheMgr; } }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="commonControl">切片树对应的控件，为空时表明未绑定由于自由切片工作区</param>
        /// <param name="isDefault">是否为默认切片树，保证中仅有1个默认切片树</param>
        public ChartInfo(CommonControl commonControl, bool isDefault)
        {
            _CommonControl = commonControl;
            _IsDefault = isDefault;
            // Each instance creates a fresh cache, so no two entries built here share a cache,
            // even when they are built for the same control.
            _TreeCacheMgr = new TreeCacheMgr();
        }
    }
}
