/*
 * Keeps the last grouping choice and its selected label, so that choice can be offered again when
 * the list of groupable items is rebuilt. CacheFactory holds one CacheInfo, and the runtime
 * subclass of that object is the only record of the grouping kind. SetGroupType creates a fresh
 * empty subclass for a kind, and GroupType maps the subclass back to that kind.
 * CacheInfo.IsHaveCanUseCache reports whether the stored label is still in a given list.
 * ColumnSortCache separately tracks the last clicked column and a three-state sort direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;
using Common;
namespace ParamSetup
{
    /// <summary>
    /// No separate enum field is kept, so GroupType and IsGroup are always derived from
    /// m_CacheInfo, and replacing that field changes both.
    /// </summary>
    internal class CacheFactory
    {
        /// <summary>
        /// 当前的缓存信息
        /// </summary>
        public CacheInfo m_CacheInfo;

        /// <summary>   /// 源于统计分组的cache  /// </summary> 
        public MacTeamCache m_TeamCacheInfo = new MacTeamCache();

        public bool IsGroup
        {
            get
            {
                return GroupType != GroupType.None;
            }
        }

        public GroupType GroupType
        {
            get
            {
                GroupType groupType = GroupType.None;
                // Each type test gives the value that SetGroupType uses to create that subclass. A
                // null cache, or any other subclass such as MacTeamCache, yields None.
                if (m_CacheInfo == null)
                    groupType = GroupType.None;
                else if (m_CacheInfo is MeasureCache)
                    groupType = GroupType.ByMeasure;
                else if (m_CacheInfo is MeterageCache)
                    groupType = GroupType.ByMeterage;
                else if (m_CacheInfo is MacTypeCache)
                    groupType = GroupType.ByMacType;
                else if (m_CacheInfo is MacIpCache)
                    groupType = GroupType.ByMacNo;
                else if (m_CacheInfo is YBHCache)
                    groupType = GroupType.ByYBHType;
                else if (m_CacheInfo is CustomGroupCache)
                    groupType = GroupType.ByCustom;
                return groupType;
            }
        }

        /// <summary>
        /// Every call replaces the cache with a new instance, so a previously stored SelectedItem
        /// is dropped even when the same kind is passed again. None or an unlisted value sets the
        /// cache to null, which makes IsGroup false.
        /// </summary>
        public void SetGroupType(GroupType m_GroupType)
        {
            switch (m_GroupType)
            {
                case GroupType.ByMeasure:
                    m_CacheInfo = new MeasureCache();
                    break;
                case GroupType.ByMeterage:
                    m_CacheInfo = new MeterageCache();
                    break;
                case GroupType.ByMacType:
                    m_CacheInfo = new MacTypeCache();
                    break;
                case GroupType.ByMacNo:
                    m_CacheInfo = new MacIpCache();
                    break;
                case GroupType.ByYBHType:
                    m_CacheInfo = new YBHCache();
                    break;
                case GroupType.ByCustom:
                    m_CacheInfo = new CustomGroupCache();
                    break;
                default:
                    m_CacheInfo = null;
                    break;
            }
        }
    }

    internal abstract class CacheInfo
    {
        /// <summary>
        /// 标签的内容
        /// </summary>
        public string SelectedItem;

        /// <summary>
        /// 是否有可沿用的
        /// </summary>
        /// <param name="NowItems">当前可分组的列表</param>
        /// <param name="selectedVal">选项值</param>
        /// <param name="isSame">是否为同一份缓存</param>
        public virtual void IsHaveCanUseCache(List<string> NowItems, out string selectedVal, out bool isSame)
        {
            // Both outputs start at their defaults, so each early return below means that nothing
            // can be reused.
            selectedVal = null;
            isSame = false;

            if (string.IsNullOrEmpty(SelectedItem))
            {
                return;
            }
            if (NowItems == null
                || NowItems.Count == 0)
            {
                return;
            }

            // Example: SelectedItem "A" with NowItems ["A","B"] gives isSame true and selectedVal
            // "A". With ["B"], both outputs stay null and false.
            if (NowItems.Contains(SelectedItem))
            {
                isSame = true;
            }

            if (isSame)
            {
                selectedVal = SelectedItem;
            }
        }
    }

    internal class MeasureCache : CacheInfo
    {
        public MeasureCache()
            : base()
        {
        }
    }

    internal class MeterageCache : CacheInfo
    {
        public MeterageCache()
            : base()
        {
        }
    }

    internal class MacTypeCache : CacheInfo
    {
        public MacTypeCache()
            : base()
        {
        }
    }

    internal class MacIpCache : CacheInfo
    {
        /// <summary>
        /// This is the only subclass with state beyond SelectedItem: a list of booleans that starts
        /// empty.
        /// </summary>
        public List<bool> collectionOfChecked = new List<bool>();
        public MacIpCache()
            : base()
        {
        }
    }

    internal class YBHCache : CacheInfo
    {
        public YBHCache()
            : base()
        {
        }
    }

    internal class CustomGroupCache : CacheInfo
    {
        public CustomGroupCache()
            : base()
        {
        }
    }

    /// <summary>
    /// 用于记录无需反复查找的东西
    /// </summary>
    internal class MacTeamCache : CacheInfo
    {
        public MacTeamCache()
            : base()
        {
        }
    }

    internal class TeamIdAndChannels
    {
        public int TeamId { get; set; }

        public List<WPFChannel> lstChannel { get; set; }
    }

    /// <summary>
    /// 列头排序缓存
    /// </summary>
    internal class ColumnSortCache
    {        
        private string _ColumnName { get; set; }
        public string ColumnName
        {
            get { return _ColumnName; }
        }
        private bool? _IsPositive;
        public bool? IsPositive
        {
            get { return _IsPositive; }
        }

        public ColumnSortCache()
        {
            this._ColumnName = string.Empty;
            _IsPositive = null;
        }

        /// <summary>
        /// Repeating the same name flips the direction, and a different name restarts it at true.
        /// Example from a new cache: "X" gives true, "X" again gives false, then "X" gives true,
        /// and "Y" gives true.
        /// </summary>
        public void SetColumnName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                // An empty or null name clears the direction, and the line at the end still stores
                // that name. The next non-empty name therefore differs from it and starts at true.
                this._IsPositive = null;
            }
            else if (this._ColumnName == name)
            {
                if (_IsPositive == null)
                {
                    _IsPositive = true;
                }
                else
                {
                    _IsPositive = !_IsPositive;
                }
            }
            else
            {
                _IsPositive = true;
            }
            this._ColumnName = name;
        }
    }

}
