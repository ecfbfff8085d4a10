/*
 * Describes how the board's indicators are arranged. A layout is a list of rows, each row is a
 * list of column items (groups), and each column item is a list of areas that sit side by side and
 * stack equal-width rectangles vertically. LayOutProvider builds the fixed arrangement for each
 * LayOutEnum together with a display name and a group count. LayOutMgr keeps the current layout
 * and refills its own row list in place through ChangeLayOut. Rectangles are created with only a
 * width and height, so their positions stay at zero here. LayOutMgr and RowItem write the
 * structure to XML as nested RowItems, RowItem, ColumnItems and ColumnItem elements, and each
 * column item records only its area count.
 */
using System.Collections.Generic;
using System.Xml;

using System.Drawing;
using ObdeVio;

namespace ViewControl
{  
    /// <summary>
    /// 整行控件的排版
    /// </summary>
    class RowItem
    {
        /// <summary>
        /// Element name under which LayOutMgr writes and reads each row.
        /// </summary>
        public const string XML_ROWITEM = "RowItem";
        private const string XML_COLUMNITEMS = "ColumnItems";
        public List<ColumnItem> m_lstColumnItem;
        public RowItem()
        {
            m_lstColumnItem = new List<ColumnItem>();
        }
        /// <summary>
        /// Writes the row's column items under a ColumnItems child of the given element; the caller
        /// creates and appends the RowItem element itself.
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            XmlElement itemsElement = element.OwnerDocument.CreateElement(XML_COLUMNITEMS);
            XmlElement subElement;
            foreach (ColumnItem columnItem in m_lstColumnItem)
            {
                subElement = element.OwnerDocument.CreateElement(ColumnItem.XML_COLUMNITEM);
                columnItem.SaveLayOut(subElement);
                itemsElement.AppendChild(subElement);
                
            }
            element.AppendChild(itemsElement);
        }
        /// <summary>
        /// Reads the ColumnItem children of the ColumnItems node in document order; a missing
        /// container gives an empty row.
        /// </summary>
        public static RowItem LoadLayOut(XmlNode node)
        {
            RowItem rowItem = new RowItem();
            XmlNode itemsNode = node.SelectSingleNode(XML_COLUMNITEMS);
            if (null != itemsNode)
            {
                XmlNodeList rowItemsList = itemsNode.SelectNodes(ColumnItem.XML_COLUMNITEM);
                for (int i = 0; i < rowItemsList.Count; i++)
                {
                    ColumnItem columnItem = ColumnItem.LoadLayOut(rowItemsList[i]);
                    rowItem.m_lstColumnItem.Add(columnItem);
                }
            }
            return rowItem;
        }
    }
    /// <summary>
    /// 整个画面控件排版
    /// </summary>
    class LayOutMgr
    {
        public const string XML_LAYOUTMGR = "LayOutMgr";
        private const string XML_LAYOUTENUM = "LayOutEnum";
        private const string XML_LAYOUTNAME = "LayOutName";
        private const string XML_ROWITEMS = "RowItems";

        private LayOutEnum m_LayOutEnum;
        private int m_GroupCount;
        public LayOutEnum LayOutEnum
        {
            get { return m_LayOutEnum; }
        }
        public int GroupCount
        {
            get { return m_GroupCount; }
        }
        /// <summary>
        /// Name position, alarm text and alarm position are public fields that this class stores
        /// but does not compute.
        /// </summary>
        public string m_LayOutName;
        public Point m_LayOutNameLocation;
        /// <summary>
        /// The brush is set only by the constructor and is not reset by ClearLayOut.
        /// </summary>
        public Brush m_AlarmTipInfoBrush;
        public string m_AlarmTipInfo;
        public Point m_AlarmTipInfoLocation;
        public List<RowItem> m_lstRowItem;

        /// <summary>
        /// ClearLayOut runs first so the name starts empty; ChangeLayOut then takes rows, name and
        /// group count from LayOutProvider.
        /// </summary>
        public LayOutMgr(LayOutEnum layOutEnum)
        {
            m_lstRowItem = new List<RowItem>();
            m_AlarmTipInfoBrush = Brushes.Red;
            ClearLayOut();
            ChangeLayOut(layOutEnum);
        }

        /// <summary>
        /// Leaves the alarm brush untouched and returns all other layout state to an empty Non
        /// layout.
        /// </summary>
        private void ClearLayOut()
        {
            m_lstRowItem.Clear();
            m_LayOutName = "";
            m_LayOutEnum = LayOutEnum.Non;
            m_GroupCount = 0;

            m_AlarmTipInfo = "";
        }
        /// <summary>
        /// The provider clears and refills m_lstRowItem in place. For an enum value it has no case
        /// for, the rows end up empty and the group count is 0, while the layout name keeps its
        /// previous value.
        /// </summary>
        public void ChangeLayOut(LayOutEnum layOutEnum)
        {
            m_LayOutEnum = layOutEnum;
            LayOutProvider.GetLayOut(layOutEnum,ref m_lstRowItem, ref  m_LayOutName, ref m_GroupCount);
        }
        /// <summary>
        /// Counts rectangles over all column items. For RealTime each column item holds 1 + 1 + 2 =
        /// 4 controls, and there are 5 + 5 + 5 + 5 + 4 = 24 column items, which gives 96.
        /// </summary>
        public int GetScreenMaxCount()
        {
            int count = 0;
            foreach (RowItem item in m_lstRowItem)
            {
                foreach (ColumnItem subItem in item.m_lstColumnItem)
                {
                    count += subItem.GetControlTotalCount();
                }
            }
            return count;
        }
        /// <summary>
        /// Text 36042 is used as a format string, with the page index as its first argument.
        /// </summary>
        public static string GetAlarmTipInfo(int pageIndex)
        {
            return string.Format(MultiLanguage.GetText(36042), pageIndex);
        }
        
   #region  保存配置

        /// <summary>
        /// Loading takes the layout enum, name and rows only from the XML and does not call
        /// LayOutProvider, so GroupCount stays 0 after ClearLayOut.
        /// </summary>
        public void LoadLayOut(XmlNode layOutMgrNode)
        {
            ClearLayOut();
            //系统布局模式
            int iValue = -1;
            ObdeVio.ExtFun.GetValue(layOutMgrNode, XML_LAYOUTENUM, ref iValue);
            // The stored integer is cast without a range check, so any number becomes a LayOutEnum
            // value.
            m_LayOutEnum = (LayOutEnum)iValue;
            ObdeVio.ExtFun.GetValue(layOutMgrNode, XML_LAYOUTNAME, ref m_LayOutName);

            XmlNode rowItemsNode = layOutMgrNode.SelectSingleNode(XML_ROWITEMS);
            if (null != rowItemsNode)
            {
                XmlNodeList rowItemsList = rowItemsNode.SelectNodes(RowItem.XML_ROWITEM);
                if (null != rowItemsList && rowItemsList.Count > 0)
                {
                    for (int i = 0; i < rowItemsList.Count; i++)
                    {
                        RowItem RowItem = RowItem.LoadLayOut(rowItemsList[i]);
                        m_lstRowItem.Add(RowItem);
                    }
                }
            }
        }
        /// <summary>
        /// Writes the enum as its integer value so LoadLayOut can cast it back.
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, XML_LAYOUTENUM, (int)m_LayOutEnum);
            ObdeVio.ExtFun.AddChild(element, XML_LAYOUTNAME, m_LayOutName);

            XmlElement itemsElement = element.OwnerDocument.CreateElement(XML_ROWITEMS);
            XmlElement subElement;
            foreach (RowItem item in m_lstRowItem)
            {
                subElement = element.OwnerDocument.CreateElement(RowItem.XML_ROWITEM);
                item.SaveLayOut(subElement);
                itemsElement.AppendChild(subElement);

            }
            element.AppendChild(itemsElement);
        }
    #endregion
    }
  
    /// <summary>
    /// Builds the fixed layouts and their group counts. Every bar area is BarControlWidth wide, and
    /// the layouts differ in bar height and in how many groups each row holds.
    /// </summary>
    class LayOutProvider
    {
        public const int BarControlWidth = 60;//杆控件的宽度
        public const int SmallBarControlHeight = 100;//杆小控件的高度
        /// <summary>
        /// Bar height used by the UpDownChordPole layout.
        /// </summary>
        public const int MiddleBarControlHeight = 120;
        public const int BigBarControlHeight = 164;//杆大控件的高度
        public const int DigitalWidth = 120;//数值显示控件宽度
        public const int DigitalHeight = 50;//数值显示控件高度

        public const int LayOutNameLeftPixel = 5;//排版名称左孔隙
        public const int LayOutNameTopPixel = 5;//排版名称上孔隙

        public const int AlarmTipInfoRightPixel = 20;//报警提示右孔隙
        public const int AlarmTipInfoTopPixel = 5;//报警提示上孔隙
        public const int BarAreaLeftPixel = 10;//控件区域左孔隙
        public const int BarAreaRightPixel = 10;//控件区域右孔隙
        public const int BarAreaTopPixel = 10;//控件区域上孔隙
        public const int SecondOrGreatRowBarAreaIntervalPixel = 10;//第二行、第三行等等控件区域之间的间隔
        public const int BarControlIntervalPixelOfGroup = 5;//组内控件之间的间隔
        public const int MinIntervalPixelOfGroup = 10;//组之间的最小间隔
        /// <summary>
        /// Values without a case, including Non, give 0. For UpDownChordPole, TopHorizontalPole and
        /// ObliqueSupportPole the count matches the number of column items GetLayOut builds: 40, 32
        /// and 18.
        /// </summary>
        public static int GetGroupCount(LayOutEnum layOutEnum)
        {
            int count = 0;
            switch (layOutEnum)
            {
                case LayOutEnum.RealTime:
                    count = 46;
                    break;
                case LayOutEnum.UpDownChordPole:
                    count = 40;
                    break;
                case LayOutEnum.TopHorizontalPole:
                    count = 32;
                    break;
                case LayOutEnum.ObliqueSupportPole:
                    count = 18;
                    break;
            }
            return count;
        }
        /// <summary>
        /// 获取排列模式
        /// </summary>
        /// <param name="layOutEnum"></param>
        /// <param name="groupCount"></param>
        /// <param name="lstItem"></param>
        /// <param name="layOutName"></param>
        public static void GetLayOut(LayOutEnum layOutEnum,ref List<RowItem> lstItem, ref string layOutName,
            ref int groupCount)
        {
            // The list is cleared and refilled rather than replaced, so a caller holding the same
            // list sees the new rows.
            groupCount = GetGroupCount(layOutEnum);
            lstItem.Clear();
            RowItem rowItem = null;
            switch (layOutEnum)
            {
                //实时显示界面
                case LayOutEnum.RealTime:
                    //组间间隔Width1,数值Width1
                    //组间间隔Width1,数值Width1
                    //组间间隔Width2
                    layOutName = MultiLanguage.GetText(36009);
                    // Each RealTime column item has three areas. Two are 60 wide with one 100-high
                    // bar each, and one is 120 wide with two 50-high digital fields stacked, 105
                    // high in total with the 5-pixel gap.
                    List<int> lstWidth = new List<int>();
                    lstWidth.Add(BarControlWidth);
                    lstWidth.Add(BarControlWidth);
                    lstWidth.Add(DigitalWidth);

                    List<List<int>> lstHeight = new List<List<int>>();
                    List<int> lstHeight3 = new List<int>() { SmallBarControlHeight };
                    lstHeight.Add(lstHeight3);
                    List<int> lstHeight4 = new List<int>() { SmallBarControlHeight };
                    lstHeight.Add(lstHeight4);
                    List<int> lstHeight5 = new List<int>() { DigitalHeight, DigitalHeight };
                    lstHeight.Add(lstHeight5);

                    // The same width and height lists are passed to every column item; Init copies
                    // the numbers into new rectangles, so the items share no state.
                    rowItem = new RowItem();
                    for (int i = 0; i < 5; i++)
                    {
                        ColumnItem columnItem = new ColumnItem(lstWidth, lstHeight);
                        rowItem.m_lstColumnItem.Add(columnItem);
                    }
                    lstItem.Add(rowItem);

                    rowItem = new RowItem();
                    for (int i = 0; i < 5; i++)
                    {
                        ColumnItem columnItem = new ColumnItem(lstWidth, lstHeight);
                        rowItem.m_lstColumnItem.Add(columnItem);
                    }
                    lstItem.Add(rowItem);

                    rowItem = new RowItem();
                    for (int i = 0; i < 5; i++)
                    {
                        ColumnItem columnItem = new ColumnItem(lstWidth, lstHeight);
                        rowItem.m_lstColumnItem.Add(columnItem);
                    }
                    lstItem.Add(rowItem);


                    rowItem = new RowItem();
                    for (int i = 0; i < 5; i++)
                    {
                        ColumnItem columnItem = new ColumnItem(lstWidth, lstHeight);
                        rowItem.m_lstColumnItem.Add(columnItem);
                    }
                    lstItem.Add(rowItem);

                    // The last row has four groups instead of five, giving 24 groups in all.
                    rowItem = new RowItem();
                    for (int i = 0; i < 4; i++)
                    {
                        ColumnItem columnItem = new ColumnItem(lstWidth, lstHeight);
                        rowItem.m_lstColumnItem.Add(columnItem);
                    }
                    lstItem.Add(rowItem);
                    break;
                //上下弦支杆序列图
                case LayOutEnum.UpDownChordPole:
                    // Four rows of ten single bars, each 60 by 120, make 40 groups.
                    layOutName = MultiLanguage.GetText(36010);
                    rowItem = new RowItem();
                    for (int i = 0; i < 10; i++)
                    {
                        ColumnItem columnItem = new ColumnItem(BarControlWidth, MiddleBarControlHeight);
                        rowItem.m_lstColumnItem.Add(columnItem);
                    }
                    lstItem.Add(rowItem);

                    rowItem = new RowItem();
                    for (int i = 0; i < 10; i++)
                    {
                        ColumnItem columnItem = new ColumnItem(BarControlWidth, MiddleBarControlHeight);
                        rowItem.m_lstColumnItem.Add(columnItem);
                    }
                    lstItem.Add(rowItem);

                    rowItem = new RowItem();
                    for (int i = 0; i < 10; i++)
                    {
                        ColumnItem columnItem = new ColumnItem(BarControlWidth, MiddleBarControlHeight);
                        rowItem.m_lstColumnItem.Add(columnItem);
                    }
                    lstItem.Add(rowItem);

                    rowItem = new RowItem();
                    for (int i = 0; i < 10; i++)
                    {
                        ColumnItem columnItem = new ColumnItem(BarControlWidth, MiddleBarControlHeight);
                        rowItem.m_lstColumnItem.Add(columnItem);
                    }
                    lstItem.Add(rowItem);

                    break;
                //顶部横向支杆序列图
                case LayOutEnum.TopHorizontalPole:
                    layOutName = MultiLanguage.GetText(36011);
                    Get12_12_8LayOut(ref lstItem);
                    break;
                case LayOutEnum.ObliqueSupportPole:
                    layOutName = MultiLanguage.GetText(36012);
                    // Three rows of six bars, each 60 by 164, make 18 groups.
                    for (int i = 0; i < 3; i++)
                    {
                        rowItem = new RowItem();
                        for (int j = 0; j < 6; j++)
                        {
                            ColumnItem columnItem = new ColumnItem(BarControlWidth, BigBarControlHeight);
                            rowItem.m_lstColumnItem.Add(columnItem);
                        }
                        lstItem.Add(rowItem);
                    }
                    break;
            }
        }

        /// <summary>
        /// Two rows of twelve bars and one row of eight, each 60 by 164, make 32 groups.
        /// </summary>
        private static void Get12_12_8LayOut(ref List<RowItem> lstItem)
        {
            RowItem rowItem = new RowItem();
            for (int i = 0; i < 12; i++)
            {
                ColumnItem columnItem = new ColumnItem(BarControlWidth, BigBarControlHeight);
                rowItem.m_lstColumnItem.Add(columnItem);
            }
            lstItem.Add(rowItem);

            rowItem = new RowItem();
            for (int i = 0; i < 12; i++)
            {
                ColumnItem columnItem = new ColumnItem(BarControlWidth, BigBarControlHeight);
                rowItem.m_lstColumnItem.Add(columnItem);
            }
            lstItem.Add(rowItem);

            rowItem = new RowItem();
            for (int i = 0; i < 8; i++)
            {
                ColumnItem columnItem = new ColumnItem(BarControlWidth, BigBarControlHeight);
                rowItem.m_lstColumnItem.Add(columnItem);
            }
            lstItem.Add(rowItem);
        }
    }
    
    /// <summary>
    /// A value type whose rectangle list is a reference, so copies made by foreach or by list
    /// indexing share the same rectangles.
    /// </summary>
    struct ControlArea
    {
        public int m_AreaIndex;
        public List<Rectangle> m_lstRect;
        public int m_AreaWidth;
        public int m_AreaHeight;
        public const int AreaIntervalPixel = 5;//区域之间的间隔

        public int ControlCount 
        { 
            get {return m_lstRect.Count;}
        }

        public ControlArea(int areaIndex, List<Rectangle> lstRect,int areaWidth,int areaHeight)
        {
            m_AreaIndex = areaIndex;
            m_lstRect = lstRect;
            m_AreaWidth = areaWidth;
            m_AreaHeight = areaHeight;
        }

        /// <summary>
        /// Sums the heights with a 5-pixel gap between neighbours but none after the last: {50, 50}
        /// gives 105, {100} gives 100 and an empty list gives 0.
        /// </summary>
        public static int GetAreaTotalHeight(List<int> lstHeight)
        {
            int height = 0;
            for (int i = 0; i < lstHeight.Count; i++)
            {
                height += lstHeight[i];
                if (i != lstHeight.Count - 1)
                {
                    height += AreaIntervalPixel;
                }
            }
            return height;
        }


    }
    /// <summary>
    /// 组内控件区域,各个区域宽度不一定相等，但同一个区域宽度相等
    /// </summary>
    class ColumnItem
    {
        public const string XML_COLUMNITEM = "ColumnItem";
        private const string XML_ControlAreaCount = "ControlAreaCount";
        public List<ControlArea> m_lstArea;

        public int AreaCount
        {
            get { return m_lstArea.Count; }
        }
        /// <summary>
        /// lstAreaHeight needs an entry for every width index; otherwise Init throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public ColumnItem(List<int> lstAreaWidth, List<List<int>> lstAreaHeight)
        {
            Init(lstAreaWidth, lstAreaHeight);
        }
        /// <summary>
        /// Shortcut for one area holding one rectangle of the given size.
        /// </summary>
        public ColumnItem(int areaWidth, int areaHeight)
        {
            //组宽度上只有一列

            List<int> lstAreaWidth=new List<int>() { areaWidth };
            List<int> lstAreaHeight0 = new List<int>() { areaHeight };
            List<List<int>> lstAreaHeight=new List<List<int>>() { lstAreaHeight0 };
            Init(lstAreaWidth, lstAreaHeight);
        }
        /// <summary>
        /// Area i takes width lstAreaWidth[i] and one rectangle for each height in
        /// lstAreaHeight[i]; its total height comes from GetAreaTotalHeight.
        /// </summary>
        private void Init(List<int> lstAreaWidth, List<List<int>> lstAreaHeight)
        {
            m_lstArea = new List<ControlArea>();
            //长度上每一行是个独立的
            for (int i = 0; i < lstAreaWidth.Count; i++)
            {
                //宽度上可以有多个控件，他们高度相等
                List<Rectangle> lstRect = new List<Rectangle>();
                for (int j = 0; j < lstAreaHeight[i].Count; j++)
                {
                    Rectangle rect = new Rectangle();
                    rect.Width = lstAreaWidth[i];
                    rect.Height = lstAreaHeight[i][j];
                    lstRect.Add(rect);
                }
                m_lstArea.Add(new ControlArea(i, lstRect, lstAreaWidth[i],
                    ControlArea.GetAreaTotalHeight(lstAreaHeight[i])));
            }
        }
        public int GetControlTotalCount()
        {
            int count = 0;
            foreach (ControlArea area in m_lstArea)
            {
                count += area.ControlCount;
            }
            return count;
        }
        /// <summary>
        /// Returns the tallest area over all column items, or 0 for an empty list. For RealTime
        /// items the areas are 100, 100 and 105 high, so the result is 105.
        /// </summary>
        public static int GetMaxHeight( List<ColumnItem> lstItem)
        {
            int height = 0;
            foreach (ColumnItem item in lstItem)
            {
                foreach (ControlArea area in item.m_lstArea)
                {
                    if (area.m_AreaHeight > height)
                        height = area.m_AreaHeight;
                }
            }
            return height;
        }
    #region  保存配置
        /// <summary>
        /// Only the area count is written; widths and heights are not stored.
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, XML_ControlAreaCount, AreaCount);
        }
        public static ColumnItem LoadLayOut(XmlNode xmlNode)
        {
            int count = 0;
            ObdeVio.ExtFun.GetValue(xmlNode, XML_ControlAreaCount, ref count);
            return null;
        }
    #endregion
    }
}
