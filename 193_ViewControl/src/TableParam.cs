using ObdeVio;
using Display;
using System.Drawing;
using System.Xml;

namespace ViewControl
{
    /// <summary>
    /// 布局参数
    /// </summary>
    class TableParam
    {
        /// <summary>
        /// 布局参数
        /// </summary>
        public const string XML_TABLEPARAM = "TableParam";
        /// <summary>
        /// 保留小数位数
        /// </summary>
        private const string XML_DIGITALCOUNT = "DigitalCount";
        /// <summary>
        /// 是否相对时间
        /// </summary>
        private const string XML_ISRELATIVE = "IsRelative";
        /// <summary>
        /// 是否SFM
        /// </summary>
        private const string XML_ISSFM = "IsSFM";
        /// <summary>
        /// 排序种类
        /// </summary>
        private const string XML_ORDER = "Order";
        /// <summary>
        /// 是否只显示一个通道
        /// </summary>
        private const string XML_ISSINGLEVALUE = "IsSingleValue";
        /// <summary>
        /// 初始最小列宽
        /// </summary>
        private const string XML_InitMinWidth = "InitMinWidth";
        /// <summary>
        /// 行数
        /// </summary>
        private const string XML_ROWCOUNT = "RowCount";
        /// <summary>
        /// 存储数据
        /// </summary>
        private const string XML_ISStoreDATA = "IsStoreData";
        /// <summary>
        /// 保留小数位数
        /// </summary>
        public int m_DigitalCount = 3;
        /// <summary>
        /// 是否相对时间
        /// </summary>
        public bool m_IsRelative = false;
        /// <summary>
        /// SFM
        /// </summary>
        public bool m_IsSFM = false;
        /// <summary>
        /// 排序种类
        /// </summary>
        public int m_Order = 0;
        /// <summary>
        /// 是否只显示一个通道
        /// </summary>
        public bool m_IsSingleValue = false;
        /// <summary>
        /// 初始最小列宽
        /// </summary>
        public float m_InitMinWidth = 5f;
        /// <summary>
        /// 行数
        /// </summary>
        public int m_RowCount = 1000;
        /// <summary>
        /// 存储数据
        /// </summary>
        public bool m_IsStoreData = false;
        /// <summary>
        /// ValrolorC文件信号
        /// </summary>
        public bool m_IsValrolorCfileSignal = false;
        /// <summary>
        /// 保存布局
        /// </summary>
        /// <param name="element">元素</param>
        public void SaveLayOut(XmlElement element)
        {
            // Each field is written as a child element named by its key constant, so LoadLayOut
            // reads the same names back; renaming a constant orphans values saved under the old
            // name.
            ObdeVio.ExtFun.AddChild(element, XML_DIGITALCOUNT, m_DigitalCount);
            ObdeVio.ExtFun.AddChild(element, XML_ISRELATIVE, m_IsRelative);
            ObdeVio.ExtFun.AddChild(element, XML_ISSFM, m_IsSFM);
            ObdeVio.ExtFun.AddChild(element, XML_ORDER, m_Order);
            ObdeVio.ExtFun.AddChild(element, XML_ISSINGLEVALUE, m_IsSingleValue);
            ObdeVio.ExtFun.AddChild(element, XML_InitMinWidth, m_InitMinWidth);
            ObdeVio.ExtFun.AddChild(element, XML_ROWCOUNT, m_RowCount);
            ObdeVio.ExtFun.AddChild(element, XML_ISStoreDATA, m_IsStoreData);
        }
        /// <summary>
        /// 载入布局
        /// </summary>
        /// <param name="node">节点</param>
        public void LoadLayOut(XmlNode node)
        {
            // Every field keeps its initialized default when its child element is absent, provided
            // GetValue leaves the ref argument untouched on a miss, so older saved layouts still
            // load with defaults.
            ObdeVio.ExtFun.GetValue(node, XML_DIGITALCOUNT, ref m_DigitalCount);
            ObdeVio.ExtFun.GetValue(node, XML_ISRELATIVE, ref m_IsRelative);
            ObdeVio.ExtFun.GetValue(node, XML_ISSFM, ref m_IsSFM);
            ObdeVio.ExtFun.GetValue(node, XML_ORDER, ref m_Order);
            ObdeVio.ExtFun.GetValue(node, XML_ROWCOUNT, ref m_RowCount);
            ObdeVio.ExtFun.GetValue(node, XML_ISSINGLEVALUE, ref m_IsSingleValue);
            // Read order differs from write order, which is harmless because each value is looked
            // up by element name rather than by position.
            ObdeVio.ExtFun.GetValue(node, XML_ISStoreDATA, ref m_IsStoreData);        
            ObdeVio.ExtFun.GetValue(node, XML_InitMinWidth, ref m_InitMinWidth); 
        }
    }

    /// <summary>
    /// 绘制参数
    /// </summary>
    class DrawParam
    {
        /// <summary>
        /// 绘制参数
        /// </summary>
        public const string XML_DRAWPARAM = "DrawParam";
        /// <summary>
        /// 表格线颜色
        /// </summary>
        private const string XML_GRIDCOLOR = "GridColor";
        /// <summary>
        /// 面板颜色
        /// </summary>
        private const string XML_PanelColor = "PanelColor";
        /// <summary>
        /// 表头颜色
        /// </summary>
        private const string XML_HederColor = "HederColor";
        /// <summary>
        /// 内容颜色
        /// </summary>
        private const string XML_ContentColor = "ContentColor";
        /// <summary>
        /// 内容字体
        /// </summary>
        private const string XML_ContentFont = "ContentFont";
        /// <summary>
        /// 内容字体大小
        /// </summary>
        private const string XML_ContentFontSize = "ContentFontSize";
        /// <summary>
        /// 表格线宽
        /// </summary>
        public const int GridLineWidth = 1;
        /// <summary>
        /// 表格线颜色
        /// </summary>
        public Color m_GridColor;
        /// <summary>
        /// 面板颜色
        /// </summary>
        public Color m_PanelColor;
        /// <summary>
        /// 内容字体
        /// </summary>
        public Font m_ContentFont;
        /// <summary>
        /// 构造函数
        /// </summary>
        public DrawParam()
        {
            m_GridColor = Color.Black;
            m_PanelColor = Color.White;
            m_ContentFont = new Font("微软雅黑", 8);
        }
        /// <summary>
        /// 保存布局
        /// </summary>
        /// <param name="element">元素</param>
        public void SaveLayOut(XmlElement element)
        {
            // Colors are stored as ARGB integers so alpha survives the round trip; LoadLayOut
            // rebuilds them with Color.FromArgb.
            ObdeVio.ExtFun.AddChild(element, XML_GRIDCOLOR, m_GridColor.ToArgb());
            ObdeVio.ExtFun.AddChild(element, XML_PanelColor, m_PanelColor.ToArgb());
            // Only the family name and size are saved, so style and unit are lost; the reloaded
            // font always uses the default style and unit.
            ObdeVio.ExtFun.AddChild(element, XML_ContentFont, m_ContentFont.FontFamily.Name);
            ObdeVio.ExtFun.AddChild(element, XML_ContentFontSize, m_ContentFont.Size);
        }
        /// <summary>
        /// 载入布局
        /// </summary>
        /// <param name="node">节点</param>
        public void LoadLayOut(XmlNode node)
        {
            // One variable is reused for both colors, so a missing PanelColor element takes the
            // value just read for GridColor rather than the constructor's white.
            int color = 0;
            ObdeVio.ExtFun.GetValue(node, XML_GRIDCOLOR, ref color);
            m_GridColor = Color.FromArgb(color);
            ObdeVio.ExtFun.GetValue(node, XML_PanelColor, ref color);
            m_PanelColor = Color.FromArgb(color);
            
            // A layout lacking the size element keeps the current size. A missing name reads as
            // empty, which the Font constructor replaces with a default family.
            string fontName = string.Empty;
            ObdeVio.ExtFun.GetValue(node, XML_ContentFont, ref fontName);
            // Size is read as a float, matching what SaveLayOut writes.
            float size = m_ContentFont.Size;
            ObdeVio.ExtFun.GetValue(node, XML_ContentFontSize, ref size);
            // The previous font is replaced without being disposed.
            m_ContentFont = new Font(fontName, size);
        }
    }
}
