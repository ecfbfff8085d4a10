/*
 * Holds a chart view's drawing settings (colors, widths, dash styles, cursor style and fonts),
 * fills them with defaults in the constructor, and writes them to or reads them from child
 * elements of an XML node. Save stores each color as its ARGB integer and each width as an integer
 * through ObdeVio.ExtFun.AddChild, and stores fonts through SaveFont as elements with Name, Size
 * and Style attributes. Load reads the same element names back through ObdeVio.ExtFun.GetValue and
 * LoadFont. Several fields, such as the title and info-title fonts, the dash styles, the cursor
 * bold widths, m_BoldLine and m_SelectBoldLine, are neither saved nor loaded. GetDefaultColor
 * separately maps a curve index to a fixed palette color.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace Display
{
    /// <summary>
    /// 曲线属性内部类
    /// 包括：
    /// 1.绘制属性（坐标、网格、Cursor等）
    /// 2.显示属性（颜色、线型等）
    /// </summary>
    public class GraphAttribute
    {
        /// <summary>
        /// 属性结点名称
        /// </summary>
        public const string GRAPHATTRIBUTE = "GraphAttribute";

        /// <summary>
        /// 根结点名称_序列化时使用
        /// </summary>
        protected const string CLR_CHATTITLE = "ClrChatTitle";
        /// <summary>
        /// Element names for XML. Save and Load must use the same name for a field, or a saved
        /// value is not found when it is read back.
        /// </summary>
        protected const string COR_COORDX = "CoordXColor";
        protected const string COR_COORDY = "CoordYColor";
        protected const string COR_VIEWBACK = "ViewBackColor";
        protected const string COR_GRID = "GridColor";
        protected const string COR_AXIS = "AxisColor";
        protected const string COR_SCALE = "ScaleColor";
        protected const string COR_CURSOR1 = "Cursor1Color";
        protected const string COR_CURSOR2 = "Cursor2Color";
        protected const string COR_INFOBACK = "InfoBackColor";
        protected const string COR_CURSORVALUEWINDOWTITLE = "CursorValueWindowTitleColor";
        protected const string COR_CURSORVALUE = "CursorValueColor";
        protected const string COR_INFOTEXT = "InfoTextColor";
        protected const string COR_MARK = "MarkColor";
        protected const string COR_NOTE = "NoteColor";
        protected const string COR_LINE = "LineColor";
        protected const string COR_YELLOWLINE = "YellowLineColor";
        protected const string COR_REFSPEC = "RefSpecColor";
        protected const string LINEWIDTH = "LineWidth";
        protected const string GRIDWIDTH = "GridWidth";
        protected const string AXISWIDTH = "AxisWidth";
        protected const string SCALEWIDTH = "ScaleWidth";
        protected const string CURSORWIDTH = "CursorWidth";
        protected const string LINESTYLE = "LineStyle";
        protected const string GRIDSTYLE = "GridStyle";
        protected const string AXISSTYLE = "AxisStyle";
        protected const string SCALESTYLE = "ScaleType";
        protected const string CURSORSTYLE = "CursorStyle";
        /// <summary>
        /// Font element names. SaveFont writes each of these as one element that carries Name, Size
        /// and Style attributes.
        /// </summary>
        protected const string FONTCOORDX = "CoordXFont";
        protected const string FONTCOORDY = "CoordYFont";
        protected const string FONTUNITX = "UnitXFont";
        protected const string FONTUNITY = "UnitYFont";
        protected const string FONTCURSOR = "CursorFont";
        protected const string FONTSTAT = "StatFont";
        protected const string FONTMARK = "MarkFont";
        protected const string FONTNOTE = "NoteFont";
        protected const string FONTCURSORNUM = "CursorNumFont";
        protected const string FONTCURSORDIR = "CursorDirFont";
        /// <summary>
        /// 指派通道属性颜色
        /// </summary>
        public readonly Color ZoomViewBack = Color.FromArgb(255, 255, 255, 255);
        /// <summary>
        /// Both are readonly and set at field initialization, so they stay fixed for the instance
        /// and take no part in Save or Load.
        /// </summary>
        public readonly Color ZoomGrid = Color.FromArgb(255, 171, 171, 171);
        /// <summary>
        /// 中间层通道属性颜色
        /// </summary>
        protected Color m_clrLine;
        /// <summary>
        /// 绘制属性_颜色
        /// </summary>
        public Color m_clrChartTitle;    // 绘图区标题颜色
        public Color m_clrCoordX;   // 绘图区 X轴名称字体颜色
        public Color m_clrCoordY;   // 绘图区 Y轴名称字体颜色
        public Color m_clrViewBack;  //绘图区绘制颜色
        public Color m_clrGrid; //绘图区网格颜色
        public Color m_clrAxis; //绘图区坐标轴颜色
        public Color m_clrScale;  // 绘图区刻度颜色
        public Color m_clrCursor1;   //指针1颜色
        public Color m_clrCursor2;  //指针2颜色

        //信息框
        public Color m_clrInfoBack;
        /// <summary>
        /// Saved and loaded under the CursorValueWindowTitleColor element, not under a name of its
        /// own.
        /// </summary>
        public Color m_clrInfoTitleBack;
        public Color m_clrInfoTitle;
        /// <summary>
        /// The constructor creates this as an empty list, and Save and Load do not touch it.
        /// </summary>
        public List<Color> m_lstClrCursorValue;
        public Color m_clrInfoText;

        //注释颜色
        public Color m_clrNote;
        /// <summary>
        /// Defaults to a partly transparent color (alpha 64) and is not persisted.
        /// </summary>
        public Color m_clrNoteBack;

        /// <summary>
        /// Defaults to Color.Yellow and is persisted under YellowLineColor.
        /// </summary>
        public Color m_clrYellowLine;

        //比较曲线颜色
        public Color m_clrRefSpec;

        /// <summary>
        /// 绘制属性_宽度
        /// </summary>
        public int m_nLineWidth;
        /// <summary>
        /// Neither this nor m_nLineWidth is set in the constructor, so both are 0 until Load reads
        /// the CursorWidth and LineWidth elements.
        /// </summary>
        public int m_nCursorWidth;

        //指针类型 0大十字 1小十字 2文本框
        public int m_nCursorStyle = 0;
        /// <summary>
        /// 绘制属性_字体
        /// </summary>
        public Font m_lfChatTitle;   // 绘图区标题字体
        public Font m_lfCoordX;   // 绘图区 X轴名称字体
        public Font m_lfCoordY;   // 绘图区 Y轴名称字体
        public Font m_lfUnitX;   // X轴单位显示字体
        public Font m_lfUnitY;   // Y轴单位显示字体
        public Font m_lfInfoTitle;   // 信息框标题字体
        public Font m_lfCursor;   // 指针名称字体
        public Font m_lfStat;   // 统计信息字体
        public Font m_lfMark;   // 标注显示字体
        public Font m_lfNote;   // 注释显示字体
        public Font m_lfCursorNum;  //指针序号字体
        public Font m_lfCursorDir;  //指针方向字体

        /// <summary>
        /// 绘制属性_线型
        /// </summary>
        /// 
        public int m_LineStyleGrid;
        /// <summary>
        /// These hold System.Drawing.Drawing2D.DashStyle values cast to int, and are set only by
        /// the constructor.
        /// </summary>
        public int m_LineStyleAxis;
        public int m_LineStyleCursor1;
        public int m_LineStyleCursor2;
        //普通曲线线型
        public int m_LineStyle;
        //曲线加粗
        public int m_BoldGrid;
        /// <summary>
        /// Of these, grid, axis and scale are saved as GridWidth, AxisWidth and ScaleWidth. The two
        /// cursor values keep their constructor value of 1.
        /// </summary>
        public int m_BoldAxis;
        public int m_BoldScale;
        public int m_BoldCursor1;
        public int m_BoldCursor2;
        //曲线默认宽度
        public int m_BoldLine;
        //曲线高亮宽度
        public int m_SelectBoldLine;
        #region  方法
        /// <summary>
        /// 构造函数
        /// </summary>
        public GraphAttribute()
        {
            // Runs before any field is assigned, so it happens once for every new instance.
            DHDAttribute.AttributeInitialize();
            #region 绘制属性_初始化

            #region （一）字体（标题、坐标、坐标值、框、信息框等）

            // Every font is 8 pt regular in the same face, except the cursor number font (9 pt)
            // and the cursor direction font (5 pt). Title and info-title fonts are not restored by
            // Load.
            m_lfChatTitle = new Font("微软雅黑", 8, FontStyle.Regular);
            m_lfCoordX = new Font("微软雅黑", 8, FontStyle.Regular);
            m_lfCoordY = new Font("微软雅黑", 8, FontStyle.Regular);
            m_lfUnitX = new Font("微软雅黑", 8, FontStyle.Regular);
            m_lfUnitY = new Font("微软雅黑", 8, FontStyle.Regular);
            m_lfInfoTitle = new Font("微软雅黑", 8, FontStyle.Regular);
            m_lfCursor = new Font("微软雅黑", 8, FontStyle.Regular);
            m_lfStat = new Font("微软雅黑", 8, FontStyle.Regular);
            m_lfMark = new Font("微软雅黑", 8, FontStyle.Regular);
            m_lfNote = new Font("微软雅黑", 8, FontStyle.Regular);
            m_lfCursorNum = new Font("微软雅黑", 9,FontStyle.Regular);
            m_lfCursorDir = new Font("微软雅黑", 5, FontStyle.Regular);
            #endregion
            #region （二）字体颜色
            // The four-argument FromArgb takes alpha first, so 200 gives a partly transparent
            // light gray. The three-argument calls below give fully opaque colors.
            m_clrChartTitle = Color.FromArgb(200, 200, 200, 200);//绘图区标题颜色
            m_clrCoordX = Color.FromArgb(255, 255, 255);//绘图区 X轴名称字体颜色
            m_clrCoordY = Color.FromArgb(255, 255, 255);//绘图区 Y轴名称字体颜色

            m_clrInfoTitle = Color.Black;  //信息框 标题颜色
            m_lstClrCursorValue = new List<Color>();
            m_clrInfoText = Color.FromArgb(0, 0, 0);//信息框  非指针颜色

            m_clrNote = Color.FromArgb(0, 0, 0); //注释颜色

            #endregion
            #region （三）填充颜色(绘图区、指针边框、信息框、注释)

            m_clrViewBack = Color.FromArgb(112, 128, 144);  //深灰色：绘图区颜色
            m_clrGrid = Color.FromArgb(200, 200, 200, 200);    //灰色：绘图区 网格颜色
            m_clrAxis = Color.FromArgb(0, 64, 128);  //深蓝色：绘图区 坐标轴颜色
            
            m_clrCursor1 = Color.FromArgb(255, 0, 0);   // 红色 构造方法第一条指针颜色
            m_clrCursor2 = Color.FromArgb(0, 0, 255);  // 蓝色 构造方法第二条指针颜色

            // Alpha 128 makes the info box background half-transparent black, so the chart shows
            // through it.
            m_clrInfoBack = Color.FromArgb(128, 0, 0, 0);  //黑色：信息框 背景颜色
            m_clrInfoTitleBack = Color.FromArgb(128, 128, 128);//灰色 信息框标题背景颜色

          
            m_clrNoteBack = Color.FromArgb(64, 0, 64, 128); //注释背景

            m_clrScale = Color.FromArgb(255, 255, 255);  //绘图区 刻度颜色

            #endregion
            #region （四）线条颜色
            // m_clrLine is protected, and outside code reaches it only through SetLineColor and
            // GetLineColor.
            m_clrLine = Color.FromArgb(255, 255, 0); //黄色 曲线颜色
            m_clrYellowLine = Color.Yellow;//网格比较指针颜色
            m_clrRefSpec = Color.Yellow; // 比较谱颜色
            #endregion
            #region (五)线条线型
            // The style is stored as the integer value of the enum. A reader must cast it back to
            // DashStyle before applying it to a pen.
            m_LineStyleGrid = (int)System.Drawing.Drawing2D.DashStyle.DashDotDot;
            m_LineStyleAxis = (int)System.Drawing.Drawing2D.DashStyle.Solid;
            m_LineStyleCursor1 = (int)System.Drawing.Drawing2D.DashStyle.Solid;
            m_LineStyleCursor2 = (int)System.Drawing.Drawing2D.DashStyle.Solid;
            #endregion

            

            #endregion
            
            #region 绘制属性_线形加粗
            // Plain lines draw at width 1 (m_BoldLine). A highlighted curve uses m_SelectBoldLine,
            // which is 2.
            m_BoldGrid = 1;
            m_BoldAxis = 1;
            m_BoldScale = 1;
            m_BoldCursor1 = 1;
            m_BoldCursor2 = 1;

            m_LineStyle = 0;
            m_BoldLine = 1;
            m_SelectBoldLine = 2;
            #endregion
        }
        /// <summary>
        /// Indices 0 to 15 each map to a fixed named color, and any other index, including
        /// negatives and 16 or more, gives Red. For example, 8 gives Blue and 16 gives Red. The
        /// order of the cases does not affect the result.
        /// </summary>
        public static Color GetDefaultColor(int nLineIndex)
        {
            Color ret;
            switch (nLineIndex)
            {
                case 4:
                    ret = Color.IndianRed; break;
                case 0:
                    ret = Color.Green; break;
                case 1:
                    ret = Color.GreenYellow; break;
                case 2:
                    ret = Color.DeepPink; break;
                case 3:
                    ret = Color.HotPink; break;
                case 11:
                    ret = Color.BurlyWood; break;
                case 12:
                    ret = Color.CadetBlue; break;
                case 5:
                    ret = Color.Orange; break;
                case 6:
                    ret = Color.OrangeRed; break;
                case 7:
                    ret = Color.Orchid; break;
                case 8:
                    ret = Color.Blue; break;
                case 9:
                    ret = Color.BlueViolet; break;
                case 10:
                    ret = Color.Brown; break;
                case 13:
                    ret = Color.Chartreuse; break;
                case 14:
                    ret = Color.Chocolate; break;
                case 15:
                    ret = Color.Coral; break;
                default:
                    ret = Color.Red; break;
            }
            return ret;
        }

        /// <summary>
        /// 保存配置文件
        /// </summary>
        /// <param name="node"></param>
        public void Save(XmlElement node)
        {
            #region 绘制属性_字体颜色保存

            // Colors are stored as ToArgb integers, which put alpha in the high byte. The default
            // chart title (200,200,200,200) becomes 0xC8C8C8C8, which is negative as a signed int.
            // Load rebuilds the color with FromArgb(int), so alpha survives, but a named color
            // such as Color.Yellow comes back as an unnamed ARGB value.
            ObdeVio.ExtFun.AddChild(node, CLR_CHATTITLE, m_clrChartTitle.ToArgb());
            ObdeVio.ExtFun.AddChild(node, COR_COORDX, m_clrCoordX.ToArgb());
            ObdeVio.ExtFun.AddChild(node, COR_COORDY, m_clrCoordY.ToArgb());
            #endregion
            #region 绘制属性_填充颜色保存
            ObdeVio.ExtFun.AddChild(node, COR_VIEWBACK, m_clrViewBack.ToArgb());
            ObdeVio.ExtFun.AddChild(node, COR_GRID, m_clrGrid.ToArgb());
            ObdeVio.ExtFun.AddChild(node, COR_AXIS, m_clrAxis.ToArgb());

            ObdeVio.ExtFun.AddChild(node, COR_SCALE, m_clrScale.ToArgb());

            ObdeVio.ExtFun.AddChild(node, COR_CURSOR1, m_clrCursor1.ToArgb());
            ObdeVio.ExtFun.AddChild(node, COR_CURSOR2, m_clrCursor2.ToArgb());

            ObdeVio.ExtFun.AddChild(node, COR_INFOBACK, m_clrInfoBack.ToArgb());
            // m_clrInfoTitleBack goes under this element name. Load reads it back from the same
            // name.
            ObdeVio.ExtFun.AddChild(node, COR_CURSORVALUEWINDOWTITLE, m_clrInfoTitleBack.ToArgb());
            #endregion

            ObdeVio.ExtFun.AddChild(node, COR_INFOTEXT, m_clrInfoText.ToArgb());
            ObdeVio.ExtFun.AddChild(node, COR_NOTE, m_clrNote.ToArgb());
            ObdeVio.ExtFun.AddChild(node, COR_LINE, this.m_clrLine.ToArgb());
            ObdeVio.ExtFun.AddChild(node, COR_YELLOWLINE, this.m_clrYellowLine.ToArgb());

            ObdeVio.ExtFun.AddChild(node, COR_REFSPEC, this.m_clrRefSpec.ToArgb());

            #region 绘制属性_线形加粗保存
            // Widths are written as plain integers. Load reads each one straight back into its
            // field by ref.
            ObdeVio.ExtFun.AddChild(node, LINEWIDTH, m_nLineWidth);
            ObdeVio.ExtFun.AddChild(node, GRIDWIDTH, m_BoldGrid);
            ObdeVio.ExtFun.AddChild(node, AXISWIDTH, m_BoldAxis);
            ObdeVio.ExtFun.AddChild(node, SCALEWIDTH, m_BoldScale);
            ObdeVio.ExtFun.AddChild(node, CURSORWIDTH, m_nCursorWidth);

            #endregion
            #region 绘制属性_线形保存

            // Cursor style is 0, 1 or 2 according to the field's comment. No range is enforced
            // when it is saved or loaded.
            ObdeVio.ExtFun.AddChild(node, CURSORSTYLE, m_nCursorStyle); //指针类型

            #endregion
            #region 绘制属性_字体保存
            // Size is formatted with the current culture, and LoadFont parses it with
            // float.TryParse under that same default culture. Style.ToString gives names such as
            // "Regular" or "Bold, Italic", which Enum.Parse in LoadFont accepts.
            SaveFont(node, FONTCOORDX, m_lfCoordX.Name, m_lfCoordX.Size.ToString(), m_lfCoordX.Style.ToString());
            SaveFont(node, FONTCOORDY, m_lfCoordY.Name, m_lfCoordY.Size.ToString(), m_lfCoordY.Style.ToString());
            SaveFont(node, FONTUNITX, m_lfUnitX.Name, m_lfUnitX.Size.ToString(), m_lfUnitX.Style.ToString());
            SaveFont(node, FONTUNITY, m_lfUnitY.Name, m_lfUnitY.Size.ToString(), m_lfUnitY.Style.ToString());
            SaveFont(node, FONTCURSOR, m_lfCursor.Name, m_lfCursor.Size.ToString(), m_lfCursor.Style.ToString());
            SaveFont(node, FONTSTAT, m_lfStat.Name, m_lfStat.Size.ToString(), m_lfStat.Style.ToString());
            SaveFont(node, FONTMARK, m_lfMark.Name, m_lfMark.Size.ToString(), m_lfMark.Style.ToString());
            SaveFont(node, FONTNOTE, m_lfNote.Name, m_lfNote.Size.ToString(), m_lfNote.Style.ToString());
            SaveFont(node, FONTCURSORNUM, m_lfCursorNum.Name, m_lfCursorNum.Size.ToString(), m_lfCursorNum.Style.ToString());
            SaveFont(node, FONTCURSORDIR, m_lfCursorDir.Name, m_lfCursorDir.Size.ToString(), m_lfCursorDir.Style.ToString());
            #endregion
        }


        /// <summary>
        /// 字体序列化 通用方法
        /// </summary>
        /// <param name="node"></param>
        /// <param name="strNodeName"></param>
        /// <param name="Name"></param>
        /// <param name="Size"></param>
        /// <param name="Style"></param>
        protected void SaveFont(XmlElement node, string strNodeName, string Name, string Size, string Style)
        {
            // The element must come from the node's own OwnerDocument before it can be appended
            // there. Calling this twice with one name adds two elements, and LoadFont reads only
            // the first.
            XmlElement CoordXFont = node.OwnerDocument.CreateElement(strNodeName);
            CoordXFont.SetAttribute("Name", Name);
            CoordXFont.SetAttribute("Size", Size);
            CoordXFont.SetAttribute("Style", Style);
            node.AppendChild(CoordXFont);
        }


        /// <summary>
        /// 字体反序列化 通用方法
        /// </summary>
        /// <param name="node"></param>
        /// <param name="strNodeName"></param>
        /// <returns></returns>
        protected Font LoadFont(XmlNode node, string strNodeName)
        {
            // Fallbacks are 9 pt Bold, not the constructor's 8 pt Regular. So a font element that
            // is missing, or has bad attributes, loads as 9 pt bold.
            string strFontName = "微软雅黑";
            float flFontSize = 9;
            FontStyle fs = FontStyle.Bold;
            XmlNode stNodeStyle = null, Att;
           
            // With a plain name as the XPath, this selects the first child element of that name
            // directly under node, or null if there is none.
            stNodeStyle = node.SelectSingleNode(strNodeName);
            if (stNodeStyle != null)
            {
                if (null != stNodeStyle.Attributes.GetNamedItem("Name"))
                {
                    strFontName = stNodeStyle.Attributes.GetNamedItem("Name").InnerText;
                }
                if (null != stNodeStyle.Attributes.GetNamedItem("Size"))
                {
                    Att = stNodeStyle.Attributes.GetNamedItem("Size");
                    // TryParse sets the out value to 0 when it fails, so the size is reset to 9
                    // here to avoid building a zero-size font.
                    if (!float.TryParse(Att.InnerText, out flFontSize))
                    {
                        flFontSize = 9;
                    }
                }
                if (stNodeStyle.Attributes.GetNamedItem("Style") != null)
                {
                   Att = stNodeStyle.Attributes.GetNamedItem("Style");
                   try
                   {
                       // Enum.Parse accepts comma-separated flag names and numeric strings. It
                       // throws on unknown text, and the catch then falls back to Bold.
                       fs = (FontStyle)Enum.Parse(typeof(FontStyle), Att.InnerText);
                   }
                    catch (Exception)
                   {
                       fs = FontStyle.Bold;
                   }
                }
            }
            // The Font constructor throws ArgumentException if the parsed size is 0 or negative. A
            // saved Size of "0" would therefore make Load fail.
            return new Font(strFontName, flFontSize, fs);
        }
        
        /// <summary>
        /// 属性类 反序列化
        /// </summary>
        /// <param name="node"></param>
        public void Load(XmlNode node)
        {
            // One variable serves every color read and is never reset between reads. Each FromArgb
            // uses whatever value it holds after the GetValue call just before it, and its
            // starting 0 stands for fully transparent black.
            int colcolor = 0;
            // Fonts are looked up by element name, so loading them in a different order from Save
            // makes no difference.
            m_lfCoordX = LoadFont(node, FONTCOORDX);

            m_lfCoordY = LoadFont(node, FONTCOORDY);

            m_lfUnitX = LoadFont(node, FONTUNITX);

            m_lfUnitY = LoadFont(node, FONTUNITY);
           
            //Color
            ObdeVio.ExtFun.GetValue(node, CLR_CHATTITLE, ref colcolor);
            // Each color is rebuilt from its stored ARGB integer, the reverse of ToArgb in Save.
            m_clrChartTitle = Color.FromArgb(colcolor);
            ObdeVio.ExtFun.GetValue(node, COR_COORDX, ref colcolor);
            m_clrCoordX = Color.FromArgb(colcolor);
            ObdeVio.ExtFun.GetValue(node, COR_COORDY, ref colcolor);
            m_clrCoordY = Color.FromArgb(colcolor);
            ObdeVio.ExtFun.GetValue(node, COR_INFOTEXT, ref colcolor);
            m_clrInfoText = Color.FromArgb(colcolor);
            ObdeVio.ExtFun.GetValue(node, COR_NOTE, ref colcolor);
            m_clrNote = Color.FromArgb(colcolor);
            ObdeVio.ExtFun.GetValue(node, COR_LINE, ref colcolor);
            this.m_clrLine = Color.FromArgb(colcolor);
            ObdeVio.ExtFun.GetValue(node, COR_YELLOWLINE, ref colcolor);
            this.m_clrYellowLine = Color.FromArgb(colcolor);
            //viewerback
            ObdeVio.ExtFun.GetValue(node, COR_VIEWBACK, ref colcolor);
            m_clrViewBack = Color.FromArgb(colcolor);
            ObdeVio.ExtFun.GetValue(node, COR_GRID, ref colcolor);
            m_clrGrid = Color.FromArgb(colcolor);
            ObdeVio.ExtFun.GetValue(node, COR_AXIS, ref colcolor);
            m_clrAxis = Color.FromArgb(colcolor);

            ObdeVio.ExtFun.GetValue(node, COR_SCALE, ref colcolor);
            m_clrScale = Color.FromArgb(colcolor);

            //Cursor
            ObdeVio.ExtFun.GetValue(node, COR_CURSOR1, ref colcolor);
            m_clrCursor1 = Color.FromArgb(colcolor);
            ObdeVio.ExtFun.GetValue(node, COR_CURSOR2, ref colcolor);
            m_clrCursor2 = Color.FromArgb(colcolor);
            //Info
            ObdeVio.ExtFun.GetValue(node, COR_INFOBACK, ref colcolor);
            m_clrInfoBack = Color.FromArgb(colcolor);
            ObdeVio.ExtFun.GetValue(node, COR_CURSORVALUEWINDOWTITLE, ref colcolor);
            m_clrInfoTitleBack = Color.FromArgb(colcolor);
           
            //GridStyle
            ObdeVio.ExtFun.GetValue(node, GRIDWIDTH, ref m_BoldGrid);
            // These reads go straight into the fields by ref, so the width fields are updated in
            // place.
            ObdeVio.ExtFun.GetValue(node, AXISWIDTH, ref m_BoldAxis);
            ObdeVio.ExtFun.GetValue(node, SCALEWIDTH, ref m_BoldScale);
            ObdeVio.ExtFun.GetValue(node, CURSORWIDTH, ref m_nCursorWidth);
            ObdeVio.ExtFun.GetValue(node, LINEWIDTH, ref m_nLineWidth);

            // The cursor style is read the same way as the widths.
            ObdeVio.ExtFun.GetValue(node, CURSORSTYLE, ref m_nCursorStyle);

            // These fonts go through the same LoadFont fallbacks, so a missing element gives 9 pt
            // bold.
            m_lfCursorNum = LoadFont(node, FONTCURSORNUM);
                     
            m_lfCursorDir = LoadFont(node, FONTCURSORDIR);

            //Font
            m_lfCursor = LoadFont(node, FONTCURSOR);
            m_lfStat = LoadFont(node, FONTSTAT);
            m_lfMark = LoadFont(node, FONTMARK);
            m_lfNote = LoadFont(node, FONTNOTE);

            // The compare-curve color is read last but depends on no earlier read, since it uses
            // its own element name.
            ObdeVio.ExtFun.GetValue(node, COR_REFSPEC, ref colcolor);
            this.m_clrRefSpec = System.Drawing.Color.FromArgb(colcolor);
        }


        /// <summary>
        /// 曲线属性_设置线条颜色
        /// </summary>
        /// <param name="clr"></param>
        public void SetLineColor(Color clr)
        {
            // The new color is not saved on its own. It persists only when Save next writes the
            // LineColor element.
            m_clrLine = clr;
        }
        /// <summary>
        /// 曲线属性_获取线条颜色
        /// </summary>
        public Color GetLineColor()
        {
            // Returns the value set by the constructor, by SetLineColor or by the most recent
            // Load.
            return m_clrLine;
        }
        #endregion
    }
}
