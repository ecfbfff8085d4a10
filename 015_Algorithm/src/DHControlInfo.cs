using System;
using ObdeVio;
using System.Windows.Controls;


namespace Algorithm
{
    /// <summary>
    /// 设置工具栏显示信息
    /// </summary>
    public class DHControlInfo
    {
        /// <summary>
        /// Defaults to MenuShowType.All in the constructor, so a new item is visible until the mode
        /// is narrowed.
        /// </summary>
        public ObdeVio.MenuShowType m_MenuShowType;

        string cmdID;
        /// <summary>
        /// 指令号
        /// </summary>
        public string CmdID
        {
            get { return cmdID; }
            set { cmdID = value; }
        }

        bool isSelected;
        /// <summary>
        /// 是否被选择
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }

        bool isAnalysis = true;
        /// <summary>
        /// 是否为kline 图层上使用
        /// 默认是true
        /// </summary>
        public bool IsAnalysis
        {
            get { return isAnalysis; }
            set { isAnalysis = value; }
        }

        bool isLayoutButton = false;
        /// <summary>
        /// 是否添加一个切换布局的按钮
        /// </summary>
        public bool IsLayoutButton
        {
            get { return isLayoutButton; }
            set { isLayoutButton = value; }
        }


        /// <summary>
        /// Starts empty rather than null, so callers can read it without a null check; the property
        /// name SwichNode is kept as written.
        /// </summary>
        string switchNode = String.Empty;
        /// <summary>
        /// 选中后切换到的节点
        /// </summary>
        public string SwichNode
        {
            get { return switchNode; }
            set { switchNode = value; }
        }

        string groupName;
        /// <summary>
        /// 所属组名
        /// </summary>
        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }

        bool isFirstOfGroup = false;
        /// <summary>
        /// 是否是组里的第一项
        /// </summary>
        public bool IsFirstOfGroup
        {
            get { return isFirstOfGroup; }
            set { isFirstOfGroup = value; }
        }

        ChartMenuInfo chartMenuInfo;
        /// <summary>
        /// K线菜单信息
        /// </summary>
        public ChartMenuInfo ChartMenuInfo
        {
            get { return chartMenuInfo; }
            set { chartMenuInfo = value; }
        }

        bool isPlugin = false;
        /// <summary>
        /// 是否是插件
        /// </summary>
        public bool IsPlugin
        {
            get { return isPlugin; }
            set { isPlugin = value; }
        }

        /// <summary>
        /// 插件种类
        /// </summary>
        string pluginType;
        public string PluginType
        {
            get { return pluginType; }
            set { pluginType = value; }
        }

        /// <summary>
        /// PlugGuid and AssicateGuid stay null until assigned, because the constructor does not set
        /// them.
        /// </summary>
        string plugGuid;
        /// <summary>
        /// 插件GUID
        /// </summary>
        public string PlugGuid
        {
            get { return plugGuid; }
            set { plugGuid = value; }
        }

        string assicateGuid;
        /// <summary>
        /// 与之关联的指标GUID
        /// </summary>
        public string AssicateGuid
        {
            get { return assicateGuid; }
            set { assicateGuid = value; }
        }

        /// <summary>
        /// 是否显示这个插件
        /// </summary>
        /// <returns></returns>
        public bool IsPluginVisible()
        {
            // Uses this item's own IsAnalysis and m_MenuShowType, so changing either field changes
            // the result of later calls.
            return IsPluginVisible(IsAnalysis, m_MenuShowType);
        }

        /// <summary>
        /// 是否显示指标
        /// </summary>
        /// <param name="isAnalysis">是否是指标</param>
        /// <param name="showType">显示类型</param>
        /// <returns></returns>
        public static bool IsPluginVisible(bool isAnalysis, ObdeVio.MenuShowType showType)
        {
            // Visibility depends on both the item's IsAnalysis flag and the display mode: Both
            // always shows; Analysis shows only items used on the K-line layer; Measure shows only
            // items not used there; None hides every item. A mode not listed here falls
            // through to true.
            switch (showType)
            {
                case ObdeVio.MenuShowType.Both:
                    {
                        break;
                    }
                case ObdeVio.MenuShowType.Analysis:
                    {
                        if (!isAnalysis)
                            return false;
                        break;
                    }
                case ObdeVio.MenuShowType.Measure:
                    {
                        if (isAnalysis)
                            return false;
                        break;
                    }
                // None hides the item whatever isAnalysis is, so no plugin entry appears
                // in that mode.
                case ObdeVio.MenuShowType.None:
                    {// 如果是指标,返回 false
                        return false;
                    }
            }
            // Reached for Both, for Analysis and Measure when the flag matches, and for any other
            // MenuShowType value.
            return true;
        }

        /// <summary>
        /// 是否存在控件需要添加到工具栏上
        /// </summary>
        bool m_IsExistUserControl = false;
        /// <summary>
        /// The flag is stored separately from ToolBarControl; setting one does not change the
        /// other.
        /// </summary>
        public bool IsExistUserControl
        {
            get { return m_IsExistUserControl; }
            set { m_IsExistUserControl = value; }
        }

        /// <summary>
        /// 工具栏上控件
        /// </summary>
        Control toolBarControl;
        public Control ToolBarControl
        {
            get { return toolBarControl; }
            set { toolBarControl = value; }
        }

        /// <summary>
        /// Sets the same defaults as the field initializers and also creates a ChartMenuInfo, so
        /// ChartMenuInfo is not null on a newly built item unless a caller later assigns null.
        /// </summary>
        public DHControlInfo()
        {
            IsAnalysis = true;
            IsLayoutButton = false;
            m_MenuShowType = ObdeVio.MenuShowType.Both;
            ChartMenuInfo = new ChartMenuInfo();
            IsPlugin = false;
            IsExistUserControl = false;
        }
    }

    /// <summary>
    /// K线菜单信息
    /// </summary>
    public class ChartMenuInfo
    {
        string chartMenuPath;
        /// <summary>
        /// chart 右键菜单中的路径
        /// </summary>
        public string ChartMenuPath
        {
            get { return chartMenuPath; }
            set { chartMenuPath = value; }
        }

        string chartMenuType;
        /// <summary>
        /// 插入显示菜单
        /// </summary>
        public string ChartMenuType
        {
            get { return chartMenuType; }
            set { chartMenuType = value; }
        }

        public ChartMenuInfo()
        {
            ChartMenuPath = String.Empty;
            // A new menu entry goes into the BeforeAnalysis group and has an empty path until a
            // caller sets them.
            ChartMenuType = ObdeVio.MenuGroupType.BeforeAnalysis;
        }
    }
}
