/*
 * Holds preview settings and an analysis configuration made of signals and groups. PreviewInfo is
 * a plain property bag with defaults and no validation. AnalysisCfg owns the signal and group
 * lists and answers lookups by scanning them in order. Every group lookup goes through FindGroup.
 * A lookup that finds nothing gives an empty string or an empty list, never null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Algorithm
{
    /// <summary>
    /// Setters store any value unchanged, with no range checks. Only DelayCount and IsUseTrigPoint
    /// start with non-zero defaults.
    /// </summary>
    public class PreviewInfo
    {
        /// <summary>
        /// 瞬时值序号
        /// </summary>
        private int mvarInstantIndex = 0;
        public int InstantIndex
        {
            get { return mvarInstantIndex; }
            set { mvarInstantIndex = value; }
        }

        /// <summary>
        /// 预览起始时间
        /// </summary>
        private double mvarStartTime = 0.0;
        public double StartTime
        {
            get { return mvarStartTime; }
            set { mvarStartTime = value; }
        }

        private double mvarEndTime = 0.0;
        public double EndTime
        {
            get { return mvarEndTime; }
            set { mvarEndTime = value; }
        }

        /// <summary>
        /// 预览页黄线位置
        /// </summary>
        private double mvarYellowLinePos = 0.0;
        public double YellowLinePos
        {
            get { return mvarYellowLinePos; }
            set { mvarYellowLinePos = value; }
        }

        /// <summary>
        /// 采样频率
        /// </summary>
        private float mvarSampleFreq = 0.0f;
        public float SampleFreq
        {
            get { return mvarSampleFreq; }
            set { mvarSampleFreq = value; }
        }

        //试验过程中延迟ns次，每次为一个周期，保证在瞬时值时标记正周期突变点
        private int mvarDelayCount = 5;
        /// <summary>
        /// Defaults to 5. Any integer is accepted, including zero or a negative value.
        /// </summary>
        public int DelayCount
        {
            get { return mvarDelayCount; }
            set { mvarDelayCount = value; }
        }

        //瞬时值起算点设置
        //true：根据突变点设置起算点
        //false：根据表格预览位置跳数设置起算点
        private bool mvarIsUseTrigPoint = true;
        public bool IsUseTrigPoint
        {
            get { return mvarIsUseTrigPoint; }
            set { mvarIsUseTrigPoint = value; }
        }
    }

    /// <summary>
    /// 输入组信息
    /// </summary>
    public class GROUP_INFO
    {
        /// <summary>
        /// The constructor creates both collections, so the lookups in AnalysisCfg can read them
        /// without null checks. m_strSerialNumber is not set here and stays null until assigned.
        /// </summary>
        public GROUP_INFO()
        {
            m_nGroupID = 0;
            m_strName = "";
            m_lstShowName = new List<string>();
            m_DicInputID = new Dictionary<int, List<int>>();
        }
        public int m_nGroupID;//分组ID
        public string m_strName;//组名称
        public string m_strSerialNumber;//序列号(在物理输入类型组的情况下使用)
        public List<string> m_lstShowName; //控件显示名称,由于逆变系统特殊需求,对录波分组设置显示名,但实际输入保护类型都相同
        /// <summary>
        /// Keys are slot positions within the group, which is the index argument of
        /// GetGroupInputSignalType.
        /// </summary>
        public Dictionary<int, List<int>> m_DicInputID; //存储分组中所具有的输入保护类型 第一个INT为组中的第几个,第二个INT为组中所有能包含的类型ID
    }


    /// <summary>
    /// Callers fill the two public lists directly and then query names and input types through the
    /// lookup methods.
    /// </summary>
    public class AnalysisCfg
    {
        public AnalysisCfg()
        {
            m_strAnalysisName = "";
            m_lstSignalInfo = new List<SIGNAL_INFO>();
            m_lstGroupInfo = new List<GROUP_INFO>();
        }

        /// <summary>
        /// The lists are emptied in place rather than replaced, so any outside reference to them
        /// also sees them empty.
        /// </summary>
        public void Clear()
        {
            m_strAnalysisName = "";
            m_lstSignalInfo.Clear();
            m_lstGroupInfo.Clear();
        }

        /// <summary>
        /// 根据分组类型取得分组名称
        /// 不存在返回空
        /// </summary>
        /// <param name="groupType">目标分组类型</param>
        /// <returns>名称</returns>
        public string GetGroupName(int groupType)
        {
            GROUP_INFO info = FindGroup(groupType);

            // A missing group gives "" instead of null.
            return (info == null) ? "" : info.m_strName;
        }

        /// <summary>
        /// 根据分组ID和组内编号获得控件显示的名称
        /// </summary>
        /// <param name="groupType">分组ID</param>
        /// <param name="index">组内编号</param>
        /// <returns>名称</returns>
        public string GetShowName(int groupType, int index)
        {
            GROUP_INFO groupInfo = FindGroup(groupType);
            if (groupInfo == null)
                return "";
            // If the index is past the end of the list, the first show name is used as a fallback.
            // For example, with 2 names and index 5 it returns m_lstShowName[0]. It returns ""
            // only when the list is empty.
            if (groupInfo.m_lstShowName.Count() > index)
                return groupInfo.m_lstShowName[index];
            else if (groupInfo.m_lstShowName.Count() != 0)
                return groupInfo.m_lstShowName[0];
            else
                return "";
        }

        /// <summary>
        /// 获取组内所对应的实际输入包含的贺保护类型
        /// </summary>
        /// <param name="groupType">目标分组ID</param>
        /// <param name="index">对应控件的组编号</param>
        /// <returns>对应的输入类型</returns>
        public List<int> GetGroupInputSignalType(int groupType, int index)
        {
            GROUP_INFO groupInfo = FindGroup(groupType);
            if (groupInfo == null)
                return new List<int>();

            // A missing slot key gives a new empty list rather than null.
            if (!groupInfo.m_DicInputID.ContainsKey(index))
                return new List<int>();
            else
            {
                // The result is a fresh copy, so callers can change it without altering the stored
                // configuration.
                List<int> lstSignalType = new List<int>();
                lstSignalType.AddRange(groupInfo.m_DicInputID[index]);
                return lstSignalType;
            }
        }
        /// <summary>
        /// 查找目标分组类型
        /// </summary>
        /// <param name="groupType">目标分组ID</param>
        /// <returns>分组实体</returns>
        protected GROUP_INFO FindGroup(int groupType)
        {
            // This is a linear scan. With duplicate group IDs the first match wins and later ones
            // are never found.
            int nIndex = 0;
            while (nIndex < m_lstGroupInfo.Count)
            {
                if (m_lstGroupInfo[nIndex].m_nGroupID == groupType)
                    return m_lstGroupInfo[nIndex];
                nIndex++;
            }
            return null;
        }

        /// <summary>
        /// 根据信号类型取得信号名称
        /// </summary>
        public string GetSignalName(int signalType)
        {
            // The loop stops at the first matching ID. If nothing matches, nIndex ends equal to
            // Count, which is the not-found test below.
            int nIndex = 0;
            while (nIndex < m_lstSignalInfo.Count)
            {
                if (m_lstSignalInfo[nIndex].m_nID == signalType)
                    break;
                nIndex++;
            }
            return (nIndex >= m_lstSignalInfo.Count) ? "" : m_lstSignalInfo[nIndex].m_strName;
        }

        /// <summary>
        /// Set to "" by the constructor and by Clear.
        /// </summary>
        public string m_strAnalysisName;
        public List<SIGNAL_INFO> m_lstSignalInfo; //信号信息
        public List<GROUP_INFO> m_lstGroupInfo;//分组信息
    }
}
