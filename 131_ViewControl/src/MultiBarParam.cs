/*
 * Holds the settings of a multi-bar page: the detection mode, the data type, the alarm thresholds
 * and the page state. The mode and the data type together select a LayOutEnum. ChangePageMaxCount
 * rebuilds m_lstPages, and ChangeCurrentPageIndex marks the matching page, so the pages'
 * IsSelected follows m_CurrentPageIndex. GetBarAlarmValue turns the stored alarms into bar
 * thresholds, and SaveLayOut and LoadLayOut keep the two page counters as XML children.
 */
using ObdeVio;
using System.Xml;
using System.Collections.ObjectModel;

namespace ViewControl
{
    public enum JianCeMode
    {
        //实际检测
        ShiJiJianCe,
        //非实际检测
        FeiJianCe,
    }

    /// <summary>
    /// 非实际检测显示的数据类型
    /// </summary>
    public enum FeiJianCeDataType
    {
        UpDownChordPoleType,      //上弦杆及下弦杆类型
        TopHorizontalPoleType,    //顶部横向连接杆类型
        ObliqueSupportPoleType,   //斜向支撑杆类型
    }

    public enum LayOutEnum
    {
        Non = -1,    //没有
        RealTime = 0,

        UpDownChordPole = 2,
        TopHorizontalPole,
        ObliqueSupportPole,
    }

    public class MultiBarParam
    {
        #region 成员函数
        //页面布局的标记字符串
        public const string XML_PAGEPARAM = "PageParam";
        private const string XML_MAXPAGEINDEX = "MaxPageIndex";
        private const string XML_CURRENTPAGEINDEX = "CurrentPageIndex";

        public JianCeMode m_JianCeMode;             //检测模式

        public int m_MaxPageCount;   //页面翻页数量
        public int m_CurrentPageIndex;  //当前页面的标识

        //页面标识列表
        public System.Collections.ObjectModel.ObservableCollection<ViewControl.WpfPage> m_lstPages;

        public FeiJianCeDataType m_FeiJianCeModeDataType;

        public float m_Alarm1;
        public float m_Alarm2;
        /// <summary>
        /// GetBarAlarmValue subtracts this from both alarms.
        /// </summary>
        public float m_JingZaiValue;

        /// <summary>
        /// 构造函数 完成成员数据初始化
        /// </summary>
        public MultiBarParam()
        {
            m_JianCeMode = JianCeMode.ShiJiJianCe;
            m_lstPages = new ObservableCollection<WpfPage>();
            // Starts with one page of index 0 while m_MaxPageCount stays 0. A later
            // ChangePageMaxCount(0) therefore returns early and keeps that page.
            m_lstPages.Add(new WpfPage(0));
            m_FeiJianCeModeDataType = FeiJianCeDataType.UpDownChordPoleType;
            m_Alarm1 = 175;
            m_Alarm2 = 280;
            m_JingZaiValue = 20;
            m_CurrentPageIndex = 0;
            m_MaxPageCount = 0;
        }

        public LayOutEnum GetLayOutType()
        {
            return GetLayOutEnum(m_JianCeMode, m_FeiJianCeModeDataType);
        }

        private static LayOutEnum GetLayOutEnum(JianCeMode JianCeMode, FeiJianCeDataType feiJianCeDataType)
        {
            LayOutEnum layOutEnum = LayOutEnum.Non;
            // Real-time mode maps to RealTime whatever the data type. A data type without a case
            // leaves Non.
            if (JianCeMode == JianCeMode.ShiJiJianCe)
            {
                layOutEnum = LayOutEnum.RealTime;
            }
            else
            {
                switch (feiJianCeDataType)
                {
                    case FeiJianCeDataType.UpDownChordPoleType:
                        layOutEnum = LayOutEnum.UpDownChordPole;
                        break;
                    case FeiJianCeDataType.TopHorizontalPoleType:
                        layOutEnum = LayOutEnum.TopHorizontalPole;
                        break;
                    case FeiJianCeDataType.ObliqueSupportPoleType:
                        layOutEnum = LayOutEnum.ObliqueSupportPole;
                        break;
                }
            }
            return layOutEnum;
        }
        /// <summary>
        /// 更改翻页码
        /// </summary>
        public void ChangeCurrentPageIndex(int pageIndex)
        {
            // Any index is accepted. If no page has it, every page ends up unselected.
            if (m_CurrentPageIndex == pageIndex)
                return;
            m_CurrentPageIndex = pageIndex;
            foreach (var page in m_lstPages)
            {
                if (page.m_PageIndex == pageIndex)
                    page.IsSelected = true;
                else
                    page.IsSelected = false;
            }
        }
        /// <summary>
        /// 修改允许的最大页码
        /// 正确的设置限制长度方式是：先清除 后增加 以防两次的长度一样
        /// </summary>
        /// <param name="maxCount"></param>
        public void ChangePageMaxCount(int maxCount)
        {
            // Only a changed count rebuilds the list: it is cleared and refilled with pages 0 to
            // maxCount-1, so zero or less leaves it empty. m_CurrentPageIndex is not clamped and
            // may match none of the new pages.
            if (m_MaxPageCount == maxCount)
                return;
            m_MaxPageCount = maxCount;
            m_lstPages.Clear();
            for (int i = 0; i < maxCount; i++)
            {
                WpfPage page = new WpfPage(i);
                if (page.m_PageIndex == m_CurrentPageIndex)
                    page.IsSelected = true;
                else
                    page.IsSelected = false;
                m_lstPages.Add(page);
            }
        }

        public void GetBarAlarmValue(out float level1, out float level2)
        {
            // With the defaults 175, 280 and 20, level1 is 155 and level2 is 260.
            level1 = m_Alarm1 - m_JingZaiValue;
            level2 = m_Alarm2 - m_JingZaiValue;
        }
        public void SaveLayOut(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, XML_MAXPAGEINDEX, m_MaxPageCount);
            ObdeVio.ExtFun.AddChild(element, XML_CURRENTPAGEINDEX, m_CurrentPageIndex);
        }

        public void LoadLayOut(XmlNode node)
        {
            // Writes the fields directly, without rebuilding m_lstPages or the page selection.
            ObdeVio.ExtFun.GetValue(node, XML_MAXPAGEINDEX, ref m_MaxPageCount);
            ObdeVio.ExtFun.GetValue(node, XML_CURRENTPAGEINDEX, ref m_CurrentPageIndex);

        }
        #endregion
    }
}
