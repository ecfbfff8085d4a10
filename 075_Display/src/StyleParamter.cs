/*
 * Holds the colors, fonts and integer line settings for a chart display: the panel and plot area
 * backgrounds, the title, grid, axes, two cursors, an information window and note text. Each
 * setting is a private field behind a get/set property that stores and returns the value
 * unchanged, with no validation, events or derived state. GetClrContainer turns the container
 * panel color into a packed ARGB integer. Clone makes a shallow copy, so a caller can change
 * settings on the copy without altering the original's value-type fields.
 */
using System.Drawing;

namespace Display
{
    /// <summary>
    /// style Parameter class
    /// </summary>
    public class StyleParamter
    {
        /// <summary>
        /// Color fields start as default(Color), which is Color.Empty, and Font fields start as
        /// null until a caller assigns them, because nothing in this class fills in defaults.
        /// </summary>
        private Color m_ValueOriLineColor;
        private Color m_ValueRefSpecColor;
        private Color m_ClrContainerPanel;
        private Color m_ClrChartPanel;
        /// <summary>
        /// Backing field for FontTitle; the field and property names differ, so search for this
        /// name when tracing where the title font is stored.
        /// </summary>
        private Font m_FontTile;
        private Color m_ClrTitle;
        private Color m_ClrGrid;
        /// <summary>
        /// Line style and thickness values are plain ints stored exactly as given; no range is
        /// enforced, so zero or negative values pass through to whatever code reads them.
        /// </summary>
        private int m_LineStyleGrid;
        private int m_BoldGrid;
        private Font m_FontXAxis;
        private Color m_ClrXAxis;
        private Font m_FontYAxis;
        private Color m_ClrYAxis;
        private Font m_FontChannel;
        private Color m_ClrAxis;
        private int m_LineStyleAxis;
        private int m_BoldAxis;
        private Color m_ClrCoord;
        private int m_BoldCoord;
        private Color m_ClrInfoTitleBack;
        private int m_LineStyleCursor1;
        private Font m_FontInfoTitle;
        private Color m_ClrInfoTitle;
        private Color m_ClrInfoBack;
        private Font m_FontInfo;
        private Color m_ClrInfo;
        private Color m_ClrCursor1;
        private int m_BoldCursor1;
        private Color m_ClrCursor2;
        private int m_LineStyleCursor2;
        private int m_BoldCursor2;
        private Color m_ClrNoteBack;
        private Font m_FontNote;
        private Color m_ClrNote;


        /// <summary>
        /// 取得面板颜色
        /// </summary>
        /// <returns></returns>
        public int GetClrContainer()
        {
            // ToArgb packs alpha, red, green and blue into one int with alpha in the top byte, so
            // Color.FromArgb(255, 0, 128, 255) gives 0xFF0080FF, which reads as -16744193 because
            // the sign bit is set; a panel color that was never assigned (Color.Empty) gives 0.
            return ClrContainerPanel.ToArgb();
        }

        /// <summary>
        /// 标记点原始的颜色
        /// </summary>
        public Color ValueOriLineColor
        {
            get { return this.m_ValueOriLineColor; }
            set { this.m_ValueOriLineColor = value; }
        }

        /// <summary>
        /// 标记点参考颜色的颜色
        /// </summary>
        public Color ValueRefSpecColor
        {
            get { return this.m_ValueRefSpecColor; }
            set { this.m_ValueRefSpecColor = value; }
        }

        /// <summary>
        /// 面板颜色
        /// </summary>
        public Color ClrContainerPanel
        {
            get { return this.m_ClrContainerPanel; }
            set { this.m_ClrContainerPanel = value; }
        }

        /// <summary>
        /// 绘图区颜色
        /// </summary>
        public Color ClrChartPanel
        {
            get { return this.m_ClrChartPanel; }
            set { this.m_ClrChartPanel = value; }
        }

        /// <summary>
        /// 轨迹名的字体样式
        /// </summary>
        public Font FontTitle
        {
            // Returns m_FontTile, which is null if FontTitle was never set.
            get { return this.m_FontTile; }
            set { this.m_FontTile = value; }
        }

        /// <summary>
        /// 轨迹名的颜色
        /// </summary>
        public Color ClrTitle
        {
            get { return this.m_ClrTitle; }
            set { this.m_ClrTitle = value; }
        }

        /// <summary>
        /// 竖格子的颜色
        /// </summary>
        public Color ClrGrid
        {
            get { return this.m_ClrGrid; }
            set { this.m_ClrGrid = value; }
        }

        /// <summary>
        /// 格子线的样式
        /// </summary>
        public int LineStyleGrid
        {
            get { return this.m_LineStyleGrid; }
            set { this.m_LineStyleGrid = value; }
        }

        /// <summary>
        /// 网格线的粗细
        /// </summary>
        public int BoldGrid
        {
            get { return this.m_BoldGrid; }
            set { this.m_BoldGrid = value; }
        }

        /// <summary>
        /// X轴的字体样式
        /// </summary>
        public Font FontXAxis
        {
            get { return this.m_FontXAxis; }
            set { this.m_FontXAxis = value; }
        }

        /// <summary>
        /// X轴颜色
        /// </summary>
        public Color ClrXAxis
        {
            get { return this.m_ClrXAxis; }
            set { this.m_ClrXAxis = value; }
        }

        /// <summary>
        /// Y轴的字体样式
        /// </summary>
        public Font FontYAxis
        {
            get { return this.m_FontYAxis; }
            set { this.m_FontYAxis = value; }
        }

        /// <summary>
        /// Y轴颜色
        /// </summary>
        public Color ClrYAxis
        {
            get { return this.m_ClrYAxis; }
            set { this.m_ClrYAxis = value; }
        }

        /// <summary>
        /// 通道名的字体样式
        /// </summary>
        public Font FontChannel
        {
            get { return this.m_FontChannel; }
            set { this.m_FontChannel = value; }
        }

        /// <summary>
        /// see clrCoord. 坐标轴的颜色
        /// </summary>
        public Color ClrAxis
        {
            // ClrAxis and ClrCoord are kept in separate fields, so setting one leaves the other
            // unchanged; a caller that wants both to match must set both.
            get { return this.m_ClrAxis; }
            set { this.m_ClrAxis = value; }
        }

        /// <summary>
        /// 坐标轴线的样式
        /// </summary>
        public int LineStyleAxis
        {
            get { return this.m_LineStyleAxis; }
            set { this.m_LineStyleAxis = value; }
        }

        /// <summary>
        /// 坐标轴线的粗细
        /// </summary>
        public int BoldAxis
        {
            get { return this.m_BoldAxis; }
            set { this.m_BoldAxis = value; }
        }

        /// <summary>
        /// see clrAxis. 坐标轴的颜色
        /// </summary>
        public Color ClrCoord
        {
            get { return this.m_ClrCoord; }
            set { this.m_ClrCoord = value; }
        }

        /// <summary>
        /// 坐标轴的粗细
        /// </summary>
        public int BoldCoord
        {
            // BoldCoord is independent of BoldAxis in the same way that ClrCoord is independent of
            // ClrAxis.
            get { return this.m_BoldCoord; }
            set { this.m_BoldCoord = value; }
        }

        /// <summary>
        /// 信息窗口的标题条背景色
        /// </summary>      
        public Color ClrInfoTitleBack
        {
            get { return this.m_ClrInfoTitleBack; }
            set { this.m_ClrInfoTitleBack = value; }
        }

        /// <summary>
        /// see fontInfo.信息窗口的标题字体样式
        /// </summary>
        public Font FontInfoTitle
        {
            // FontInfoTitle and FontInfo are separate fields, so the information window's title
            // and body fonts must each be assigned; either may be null on its own.
            get { return this.m_FontInfoTitle; }
            set { this.m_FontInfoTitle = value; }
        }

        /// <summary>
        /// 信息窗口的标题的字体颜色
        /// </summary>
        public Color ClrInfoTitle
        {
            get { return this.m_ClrInfoTitle; }
            set { this.m_ClrInfoTitle = value; }
        }


        /// <summary>
        /// 信息窗口背景色
        /// </summary>
        public Color ClrInfoBack
        {
            get { return this.m_ClrInfoBack; }
            set { this.m_ClrInfoBack = value; }
        }


        /// <summary>
        /// 信息窗口的字体样式
        /// </summary>
        public Font FontInfo
        {
            get { return this.m_FontInfo; }
            set { this.m_FontInfo = value; }
        }


        /// <summary>
        /// 信息窗口的字体颜色样式
        /// </summary>
        public Color ClrInfo
        {
            get { return this.m_ClrInfo; }
            set { this.m_ClrInfo = value; }
        }


        /// <summary>
        /// 第一个游标的颜色
        /// </summary>
        public Color ClrCursor1
        {
            get { return this.m_ClrCursor1; }
            set { this.m_ClrCursor1 = value; }
        }


        /// <summary>
        /// 第一个游标线的样式
        /// </summary>
        public int LineStyleCursor1
        {
            // Cursor 1 and cursor 2 each keep their own color, style and thickness, so changing
            // one cursor's settings never affects the other.
            get { return this.m_LineStyleCursor1; }
            set { this.m_LineStyleCursor1 = value; }
        }


        /// <summary>
        /// 第一个游标的粗细
        /// </summary>
        public int BoldCursor1
        {
            get { return this.m_BoldCursor1; }
            set { this.m_BoldCursor1 = value; }
        }


        /// <summary>
        /// 第二个游标的颜色
        /// </summary>
        public Color ClrCursor2
        {
            get { return this.m_ClrCursor2; }
            set { this.m_ClrCursor2 = value; }
        }


        /// <summary>
        /// 第二个游标线的样式
        /// </summary>
        public int LineStyleCursor2
        {
            get { return this.m_LineStyleCursor2; }
            set { this.m_LineStyleCursor2 = value; }
        }


        /// <summary>
        /// 第二个游标的粗细
        /// </summary>
        public int BoldCursor2
        {
            get { return this.m_BoldCursor2; }
            set { this.m_BoldCursor2 = value; }
        }


        /// <summary>
        /// 注释文本的背景色，BackColor=None,表示无
        /// </summary>
        public Color ClrNoteBack
        {
            // The color is stored as given, and no color value gets special handling here, so any
            // meaning of "none" is left to the code that draws the note background.
            get { return this.m_ClrNoteBack; }
            set { this.m_ClrNoteBack = value; }
        }

        /// <summary>
        /// 注释文本的字体样式
        /// </summary>
        public Font FontNote
        {
            get { return this.m_FontNote; }
            set { this.m_FontNote = value; }
        }


        /// <summary>
        /// 注释文本的字体颜色
        /// </summary>
        public Color ClrNote
        {
            get { return this.m_ClrNote; }
            set { this.m_ClrNote = value; }
        }

        /// <summary>
        /// 克隆一个对象
        /// </summary>
        /// <returns>克隆的对象</returns>
        public StyleParamter Clone()
        {
            // MemberwiseClone copies every field. The Color and int values are duplicated, but the
            // Font fields are references, so the clone and the original share the same Font
            // objects. Replacing a Font property on one leaves the other alone, while disposing a
            // shared Font affects both. The as cast does not yield null here, because
            // MemberwiseClone returns an object of the same runtime type as this instance.
            return this.MemberwiseClone() as StyleParamter;
        }     
     }
}
