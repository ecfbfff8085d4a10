/*
 * Loads, keeps and saves the chart drawing style. The chosen CHART_STYLE is stored in a small
 * Base64 record file. The colours, fonts, line styles and bold factors for that style are read
 * from, and written to, one node of an XML style file, and they live in a single shared
 * StyleParamter. The constructor reads the record file first, then fills the parameters from the
 * built-in default XML. SetStyle either reloads the parameters from a file or copies them from
 * another parameter set and writes them into the user XML. SetStyleType persists the current enum,
 * and only FireSyleChangeEvent raises EventChangedStyle, so callers decide when listeners are told
 * of a change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using Display;
using System.IO;
using System.Threading;
using System.Xml;
using ObdeVio;

namespace Common
{
    public class ChartStyleParamSet
    {
        /// <summary>
        /// Assigned the .set record path in the constructor; GetStyleType reads this path and
        /// SetStyleType writes to it.
        /// </summary>
        private string styleType;   //存放此时的风格类型
        private StyleParamter m_ChartStyle; //此时的View层画图相关参数
        private string styleFileName;   //此时风格对应的XML或者SET文件
        private CHART_STYLE style;      //此时的风格类型

        //新风格设置 事件通知
        private Action ac;

        /// <summary>
        /// 风格改变
        /// </summary>
        public event Action EventChangedStyle
        {
            // Lock-free subscription: reads the current delegate, builds the combined one and
            // publishes it only if ac still holds what was read. If another thread changed ac in
            // between, CompareExchange returns that newer value, it no longer equals comparand,
            // and the loop retries on top of it.
            add
            {
                Action handler;
                Action comparand;
                do
                {
                    handler = this.ac;
                    comparand = handler;
                    Action value2 = (Action)Delegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange<Action>(ref this.ac, value2, comparand);
                }
                while (handler != comparand);
            }
            // Same compare-and-swap retry as add, but with Delegate.Remove; removing a handler
            // that was never subscribed leaves the invocation list as it was.
            remove
            {
                Action handler;
                Action comparand;
                do
                {
                    handler = this.ac;
                    comparand = handler;
                    Action value2 = (Action)Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange<Action>(ref this.ac, value2, comparand);
                }
                while (handler != comparand);
            }


        }

        //风格默认参数文件名
        private string ChartStyleFileName= "ChartStyles.xml";

        //用户使用的风格文件名
        private string UserChartStyleFileName= "Data/Config/Chart/ChartStyles.xml";

        //用户风格类型的记录文件
        private string UserChartStyleTypeFileName = "Data/Config/Chart/ChartStyles.set";

        /// <summary>
        /// Startup order matters: the parameter object must exist before InitStyle writes into it,
        /// and the style enum must be read from the record file before it is passed on.
        /// </summary>
        public ChartStyleParamSet()
        {
            m_ChartStyle = new StyleParamter();
            styleType = UserChartStyleTypeFileName;
            // Sets the style field that the next line hands to InitStyle; if the record cannot be
            // read, style becomes WHITE.
            GetStyleType();
            // true selects the built-in ChartStyles.xml, so parameters at startup come from the
            // default file, not from the user's saved copy under Data/Config/Chart.
            InitStyle(style, true);
        }

        //获取用户此时所用风格类型，默认为 White
        private void GetStyleType()
        {
            try
            {
                //从记录此时风格类型BIN文档中读取
                using (FileStream stream = File.Open(styleType, FileMode.Open))
                {
                    using (BinaryReader reader = new BinaryReader(stream))
                    {
                        // The record holds one length-prefixed string, exactly as
                        // BinaryWriter.Write produced it in SetStyleType.
                        string enumStr = reader.ReadString();       //先读取时间 然后读取Enum
                        enumStr = Encoding.ASCII.GetString(Convert.FromBase64String(enumStr));      //Enum字符串 转 字图串
                        // Only the last character is kept, because SetStyleType appends the enum's
                        // integer after the timestamp digits. This pairing therefore holds while
                        // that integer is a single digit.
                        enumStr = enumStr.Substring(enumStr.Length - 1, 1);                         //Enum字符串 至字符串
                        style = ObdeVio.ExtFun.ToEnum<CHART_STYLE>(enumStr);
                    }
                }


            }
            catch
            {
                //如果此时的二进制记录文件不存在，则规定为 White
                style = CHART_STYLE.WHITE;
                // Any exception lands here: a missing file, bad Base64, or a failure in the
                // conversion. styleFileName is set to the user file, although the constructor's
                // InitStyle call afterwards replaces it.
                styleFileName = GetFileName(false);
            }
        }

        //改变风格存放文件
        public void SetStyleType()
        {
            //将风格信息 写到 此时设置的类型记录文件中
            using (FileStream stream = File.Open(styleType, FileMode.OpenOrCreate))
            {
                // OpenOrCreate does not truncate, so a shorter new record can leave old bytes
                // after it. Reading still works because ReadString stops at the length prefix
                // written here.
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    // The stored text is the timestamp's long value followed by the enum integer.
                    // For example, if style's integer is 2, the decoded string ends in "2" and
                    // GetStyleType reads back "2".
                    byte[] buffers= Encoding.ASCII.GetBytes(DateTime.Now.ToBinary().ToString()+((int)style).ToString());    //拼接时间与Enum形成唯一的密码 再转换
                    writer.Write(Convert.ToBase64String(buffers));
                    buffers=null;
                }
            }
        }

        //获取此时进行画图所采用的风格类型
        public CHART_STYLE GetStyleEnum()
        {
            return style;
        }

        /// <summary>
        /// 或取此时应该读取的文件名
        /// </summary>
        /// <param name="isSourceFile">是否为源文件？False,则返回用户风格数据文件名 True,则返回内部默认的风格数据文件名</param>
        /// <returns></returns>
        private string GetFileName(bool isSourceFile)
        {
            string fileName = "";
            // true gives the built-in default file and false gives the user copy; both names are
            // relative paths, resolved against the process's current directory.
            if (isSourceFile)
                fileName = ChartStyleFileName;
            else
                fileName = UserChartStyleFileName;

            return fileName;
        }

        //获取XML文档此时应该选择的节点名
        private string GetNodeName(CHART_STYLE style)
        {
            string styleName = "";
            // Only these four values are mapped. Any other value yields "", which makes InitStyle
            // and SaveCustomStyleToXml return before they touch any file.
            switch (style)
            {
                case CHART_STYLE.DEFAULT:
                    {
                        styleName = "DefaultChartStyle";
                        break;
                    }
                case CHART_STYLE.BLACK:
                    {
                        styleName = "BlackChartStyle";
                        break;
                    }
                case CHART_STYLE.WHITE:
                    {
                        styleName = "WhiteChartStyle";
                        break;
                    }
                case CHART_STYLE.CUSTOM:
                    {
                        styleName = "CustomChartStyle";
                        break;
                    }
                default:
                    styleName = "";
                    break;
            }

            return styleName;
        }


        //初始化风格
        private void InitStyle(CHART_STYLE style, bool isSourceFile)
        {
                // Recorded before the checks below, so even a value with no node name becomes the
                // current style and is what SetStyleType would persist.
                this.style = style;     //记录此时的风格类型

                string nodeName = GetNodeName(style);
                styleFileName = GetFileName(isSourceFile);

                if (string.IsNullOrEmpty(nodeName))
                    return;
                if (string.IsNullOrEmpty(styleFileName))
                    return;

                //生成风格
                XmlDocument doc = ObdeVio.Utility.NewXmlDoc(styleFileName);
                // temp is null when the document has no child with this name. Every Set helper
                // then returns false, and m_ChartStyle keeps all its current values.
                XmlNode temp = doc.FirstChild.SelectSingleNode(nodeName);
                //临时变量
                int iValue;
                // Each property below is assigned only when its helper returns true. A missing or
                // malformed entry therefore keeps whatever m_ChartStyle already held, either from
                // its construction or from an earlier load.
                System.Drawing.Color color;        //接收颜色属性值
                System.Drawing.Font font;     //接收字体属性值

                //ValueRef特殊线颜色
                if (SetColorProperty(temp, "ValueRefSpecColor", out color))
                    m_ChartStyle.ValueRefSpecColor = color;
                //检验原始线颜色
                if (SetColorProperty(temp, "ValueOriLineColor", out color))
                    m_ChartStyle.ValueOriLineColor = color;
                //容器背景颜色
                if (SetColorProperty(temp, "ClrContainerPanel", out color))
                    m_ChartStyle.ClrContainerPanel = color;
                //画图区域背景颜色
                if (SetColorProperty(temp, "ClrChartPanel", out color))
                    m_ChartStyle.ClrChartPanel = color;
                //标题字体
                if (SetFontProperty(temp, "FontTitle", out font))
                    m_ChartStyle.FontTitle = font;
                //标题颜色
                if (SetColorProperty(temp, "ClrTitle", out color))
                    m_ChartStyle.ClrTitle = color;
                //备注字体
                if (SetFontProperty(temp, "FontNote", out font))
                    m_ChartStyle.FontNote = font;
                //备注内容颜色
                if (SetColorProperty(temp, "ClrNote", out color))
                    m_ChartStyle.ClrNote = color;
                //X轴的坐标刻度
                if (SetColorProperty(temp, "ClrXAxis", out color))
                    m_ChartStyle.ClrXAxis = color;
                // The X-axis colour and font come from two sibling nodes, ClrXAxis and FontXAxis,
                // so one can load while the other keeps its previous value.
                if (SetFontProperty(temp, "FontXAxis", out font))
                    m_ChartStyle.FontXAxis = font;
                //Y轴的坐标刻度
                if (SetColorProperty(temp, "ClrYAxis", out color))
                    m_ChartStyle.ClrYAxis = color;
                // Because iValue is an int, the int overload of SetIntProperty is chosen. A
                // fractional entry such as 1.5 fails int.TryParse and leaves that field unchanged.
                if (SetFontProperty(temp, "FontYAxis", out font))
                    m_ChartStyle.FontYAxis = font;
                //沟通通道名称字体
                if (SetFontProperty(temp, "FontChannel", out font))
                    m_ChartStyle.FontChannel = font;
                //X轴与Y轴明细信息的颜色
                if (SetColorProperty(temp, "ClrAxis", out color))
                    m_ChartStyle.ClrAxis = color;
                //Y轴明细信息类型
                if (SetIntProperty(temp, "LineStyleAxis", out iValue))
                    m_ChartStyle.LineStyleAxis = iValue;
                //X轴与Y轴明细信息的加粗系数
                if (SetIntProperty(temp, "BoldAxis", out iValue))
                    m_ChartStyle.BoldAxis = iValue;
                //网格的颜色
                if (SetColorProperty(temp, "ClrGrid", out color))
                    m_ChartStyle.ClrGrid = color;
                //网格线的型类别
                if (SetIntProperty(temp, "LineStyleGrid", out iValue))
                    m_ChartStyle.LineStyleGrid = iValue;
                //网格线的加粗系数
                if (SetIntProperty(temp, "BoldGrid", out iValue))
                    m_ChartStyle.BoldGrid = iValue;
                //Info坐标信息前景色
                if (SetColorProperty(temp, "ClrCoord", out color))
                    m_ChartStyle.ClrCoord = color;
                //Info坐标信息加粗系数
                if (SetIntProperty(temp, "BoldCoord", out iValue))
                    m_ChartStyle.BoldCoord = iValue;
                //整体加载信息字体格式
                if (SetFontProperty(temp, "FontInfoTitle", out font))
                    m_ChartStyle.FontInfoTitle = font;
                //整体加载信息前景色
                if (SetColorProperty(temp, "ClrInfoTitle", out color))
                    m_ChartStyle.ClrInfoTitle = color;
                //整体加载信息背景色
                if (SetColorProperty(temp, "ClrInfoTitleBack", out color))
                    m_ChartStyle.ClrInfoTitleBack = color;
                //详细加载信息前景色
                if (SetColorProperty(temp, "ClrInfo", out color))
                    m_ChartStyle.ClrInfo = color;
                //详细加载信息背景色
                if (SetColorProperty(temp, "ClrInfoBack", out color))
                    m_ChartStyle.ClrInfoBack = color;
                //详细加载信息字体格式
                if (SetFontProperty(temp, "FontInfo", out font))
                    m_ChartStyle.FontInfo = font;
                //坐标跟随线的前景色（十字线）
                if (SetColorProperty(temp, "ClrCursor1", out color))
                    m_ChartStyle.ClrCursor1 = color;
                //坐标跟随线的型类别
                if (SetIntProperty(temp, "LineStyleCursor1", out iValue))
                    m_ChartStyle.LineStyleCursor1 = iValue;
                //坐标跟随线的加粗系数（十字线）
                if (SetIntProperty(temp, "BoldCursor1", out iValue))
                    m_ChartStyle.BoldCursor1 = iValue;
                //鼠标跟随标注内容颜色
                if (SetColorProperty(temp, "ClrCursor2", out color))
                    m_ChartStyle.ClrCursor2 = color;
                //鼠标跟随标注线的类型
                if (SetIntProperty(temp, "LineStyleCursor2", out iValue))
                    m_ChartStyle.LineStyleCursor2 = iValue;
                //鼠标跟随标注内容加粗系数
                if (SetIntProperty(temp, "BoldCursor2", out iValue))
                    m_ChartStyle.BoldCursor2 = iValue;
                //备注栏背景颜色
                if (SetColorProperty(temp, "ClrNoteBack", out color))
                    m_ChartStyle.ClrNoteBack = color;
        }

        //获取此时进行画图所采用的风格信息
        public StyleParamter GetStyle()
        {
            // Returns the live instance, which InitStyle and SetStyle update in place and never
            // replace. Callers holding this reference therefore see later style changes without
            // asking again.
            return m_ChartStyle;
        }

        //通过文件设置风格
        public void SetStyle(CHART_STYLE styleType, bool isSourceFile)
        {
            // Reloads parameters only. It neither persists the enum nor raises EventChangedStyle,
            // so call SetStyleType and FireSyleChangeEvent afterwards when needed. InitStyle has
            // no try block, so loading exceptions reach the caller.
            InitStyle(styleType, isSourceFile);
        }

        //通过参数集设置风格
        public void SetStyle(StyleParamter paramter)
        {
            // Copying the instance onto itself would change nothing, but it would still rewrite
            // the XML file; the early return skips that save.
            if (object.ReferenceEquals(m_ChartStyle, paramter))   //参数集即为当前风格时 不做处理
                return;

            // Fields are copied one by one into the existing instance, so references returned by
            // GetStyle stay valid. A property added to StyleParamter needs a line here, one in
            // InitStyle and one in SaveCustomStyleToXml to take part in load, copy and save.
            this.m_ChartStyle.ValueRefSpecColor = paramter.ValueRefSpecColor;
            this.m_ChartStyle.ValueOriLineColor = paramter.ValueOriLineColor;
            this.m_ChartStyle.ClrContainerPanel = paramter.ClrContainerPanel;
            this.m_ChartStyle.ClrChartPanel = paramter.ClrChartPanel;

            this.m_ChartStyle.FontTitle = paramter.FontTitle;
            this.m_ChartStyle.ClrTitle = paramter.ClrTitle;
            this.m_ChartStyle.ClrGrid = paramter.ClrGrid;
            this.m_ChartStyle.LineStyleGrid = paramter.LineStyleGrid;
            this.m_ChartStyle.BoldGrid = paramter.BoldGrid;
            this.m_ChartStyle.FontXAxis = paramter.FontXAxis;
            this.m_ChartStyle.ClrXAxis = paramter.ClrXAxis;
            this.m_ChartStyle.FontYAxis = paramter.FontYAxis;
            this.m_ChartStyle.ClrYAxis = paramter.ClrYAxis;
            this.m_ChartStyle.FontChannel = paramter.FontChannel;

            this.m_ChartStyle.ClrAxis = paramter.ClrAxis;
            this.m_ChartStyle.LineStyleAxis = paramter.LineStyleAxis;
            this.m_ChartStyle.BoldAxis = paramter.BoldAxis;
            this.m_ChartStyle.ClrCoord = paramter.ClrCoord;
            this.m_ChartStyle.BoldCoord = paramter.BoldCoord;

            this.m_ChartStyle.ClrInfoTitleBack = paramter.ClrInfoTitleBack;
            this.m_ChartStyle.FontInfoTitle = paramter.FontInfoTitle;
            this.m_ChartStyle.ClrInfoTitle = paramter.ClrInfoTitle;
            this.m_ChartStyle.ClrInfoBack = paramter.ClrInfoBack;
            this.m_ChartStyle.FontInfo = paramter.FontInfo;
            this.m_ChartStyle.ClrInfo = paramter.ClrInfo;

            this.m_ChartStyle.ClrCursor1 = paramter.ClrCursor1;
            this.m_ChartStyle.LineStyleCursor1 = paramter.LineStyleCursor1;
            this.m_ChartStyle.BoldCursor1 = paramter.BoldCursor1;
            this.m_ChartStyle.ClrCursor2 = paramter.ClrCursor2;
            this.m_ChartStyle.LineStyleCursor2 = paramter.LineStyleCursor2;
            this.m_ChartStyle.BoldCursor2 = paramter.BoldCursor2;

            this.m_ChartStyle.ClrNoteBack = paramter.ClrNoteBack;
            this.m_ChartStyle.ClrNote = paramter.ClrNote;
            this.m_ChartStyle.FontNote = paramter.FontNote;

            // Writes into the node of the current style in the user file, whichever style that is,
            // not only the custom one.
            SaveCustomStyleToXml(); //保存修改方案
        }

        /// <summary>
        /// 自定义方式下保存现有风格样式
        /// </summary>
        public void SaveCustomStyleToXml()
        {
            XmlDocument doc;
            XmlNode temp;

            // Any exception in building or saving the document is swallowed by the empty catch, so
            // a failed save is silent and the method simply returns.
            try
            {
                string nodeName = GetNodeName(style);
                // Always the user file, never the built-in default, and styleFileName is
                // overwritten with it as a side effect.
                styleFileName = GetFileName(false);

                if (string.IsNullOrEmpty(nodeName))
                    return;
                if (string.IsNullOrEmpty(styleFileName))
                    return;

                doc = ObdeVio.Utility.NewXmlDoc(styleFileName);


                // If the node is missing, temp is null and every SaveXmlAttribute call returns at
                // once, yet doc.Save below still rewrites the file with its content unchanged.
                temp = doc.FirstChild.SelectSingleNode(nodeName);

                //画图区域  背景颜色
                SaveXmlAttribute(temp, "ClrChartPanel", "Value", m_ChartStyle.ClrChartPanel.ToArgb().ToString());
                //容器背景颜色
                SaveXmlAttribute(temp, "ClrContainerPanel", "Value", m_ChartStyle.ClrContainerPanel.ToArgb().ToString());
                //标题字体
                SaveXmlAttribute(temp, "FontTitle", "FontName", m_ChartStyle.FontTitle.Name);
                // A font is stored as four attributes on one node. Size uses float.ToString under
                // the current culture, which is the same culture float.TryParse uses in
                // SetFontProperty.
                SaveXmlAttribute(temp, "FontTitle", "Size", m_ChartStyle.FontTitle.Size.ToString());
                // bool.ToString writes "True" or "False", both of which bool.TryParse in
                // SetFontProperty accepts.
                SaveXmlAttribute(temp, "FontTitle", "Bold", m_ChartStyle.FontTitle.Bold.ToString());
                SaveXmlAttribute(temp, "FontTitle", "Italic", m_ChartStyle.FontTitle.Italic.ToString());
                //标题前景颜色
                SaveXmlAttribute(temp, "ClrTitle", "Value", m_ChartStyle.ClrTitle.ToArgb().ToString());
                //备注字体
                SaveXmlAttribute(temp, "FontNote", "FontName", m_ChartStyle.FontNote.Name);
                SaveXmlAttribute(temp, "FontNote", "Size", m_ChartStyle.FontNote.Size.ToString());
                SaveXmlAttribute(temp, "FontNote", "Bold", m_ChartStyle.FontNote.Bold.ToString());
                SaveXmlAttribute(temp, "FontNote", "Italic", m_ChartStyle.FontNote.Italic.ToString());
                //备注文字的前景颜色
                SaveXmlAttribute(temp, "ClrNote", "Value", m_ChartStyle.ClrNote.ToArgb().ToString());
                //备注栏背景
                SaveXmlAttribute(temp, "ClrNoteBack", "Value", m_ChartStyle.ClrNoteBack.ToArgb().ToString());
                //网格的颜色
                SaveXmlAttribute(temp, "ClrGrid", "Value", m_ChartStyle.ClrGrid.ToArgb().ToString());
                //网格线类型
                SaveXmlAttribute(temp, "LineStyleGrid", "Value", m_ChartStyle.LineStyleGrid.ToString());
                //网格线加粗系数
                SaveXmlAttribute(temp, "BoldGrid", "Value", m_ChartStyle.BoldGrid.ToString());
                //X轴与Y轴标刻度数值的颜色
                //X轴刻度文字信息 的颜色
                SaveXmlAttribute(temp, "ClrXAxis", "Value", m_ChartStyle.ClrXAxis.ToArgb().ToString());
                //X轴刻度文字信息 的字符集
                SaveXmlAttribute(temp, "FontXAxis", "FontName", m_ChartStyle.FontXAxis.Name);
                SaveXmlAttribute(temp, "FontXAxis", "Size", m_ChartStyle.FontXAxis.Size.ToString());
                SaveXmlAttribute(temp, "FontXAxis", "Bold", m_ChartStyle.FontXAxis.Bold.ToString());
                SaveXmlAttribute(temp, "FontXAxis", "Italic", m_ChartStyle.FontXAxis.Italic.ToString());

                //Y轴刻度文字信息 的颜色
                SaveXmlAttribute(temp, "ClrYAxis", "Value", m_ChartStyle.ClrYAxis.ToArgb().ToString());
                //Y轴刻度文字信息 的字符集
                SaveXmlAttribute(temp, "FontYAxis", "FontName", m_ChartStyle.FontYAxis.Name);
                SaveXmlAttribute(temp, "FontYAxis", "Size", m_ChartStyle.FontYAxis.Size.ToString());
                SaveXmlAttribute(temp, "FontYAxis", "Bold", m_ChartStyle.FontYAxis.Bold.ToString());
                SaveXmlAttribute(temp, "FontYAxis", "Italic", m_ChartStyle.FontYAxis.Italic.ToString());

                //对应十字跟踪线的文字信息 的颜色
                SaveXmlAttribute(temp, "ClrCursor1", "Value", m_ChartStyle.ClrCursor1.ToArgb().ToString());
                //十字跟踪线的线型
                SaveXmlAttribute(temp, "LineStyleCursor1", "Value", m_ChartStyle.LineStyleCursor1.ToString());
                SaveXmlAttribute(temp, "BoldCursor1", "Value", m_ChartStyle.BoldCursor1.ToString());
                //鼠标跟随标注
                SaveXmlAttribute(temp, "ClrCursor2", "Value", m_ChartStyle.ClrCursor2.ToArgb().ToString());
                SaveXmlAttribute(temp, "LineStyleCursor2", "Value", m_ChartStyle.LineStyleCursor2.ToString());
                SaveXmlAttribute(temp, "BoldCursor2", "Value", m_ChartStyle.BoldCursor2.ToString());
                //通道名称的字体格式
                SaveXmlAttribute(temp, "FontChannel", "FontName", m_ChartStyle.FontChannel.Name);
                SaveXmlAttribute(temp, "FontChannel", "Size", m_ChartStyle.FontChannel.Size.ToString());
                SaveXmlAttribute(temp, "FontChannel", "Bold", m_ChartStyle.FontChannel.Bold.ToString());
                SaveXmlAttribute(temp, "FontChannel", "Italic", m_ChartStyle.FontChannel.Italic.ToString());
                //InfoTitle标题信息的字体格式
                SaveXmlAttribute(temp, "FontInfoTitle", "FontName", m_ChartStyle.FontInfoTitle.Name);
                SaveXmlAttribute(temp, "FontInfoTitle", "Size", m_ChartStyle.FontInfoTitle.Size.ToString());
                SaveXmlAttribute(temp, "FontInfoTitle", "Bold", m_ChartStyle.FontInfoTitle.Bold.ToString());
                SaveXmlAttribute(temp, "FontInfoTitle", "Italic", m_ChartStyle.FontInfoTitle.Italic.ToString());
                //InfoTitle标题信息的前景颜色
                SaveXmlAttribute(temp, "ClrInfoTitle", "Value", m_ChartStyle.ClrInfoTitle.ToArgb().ToString());
                //InfoTitle标题信息的背景颜色
                SaveXmlAttribute(temp, "ClrInfoTitleBack", "Value", m_ChartStyle.ClrInfoTitleBack.ToArgb().ToString());
                //InfoTitle详细信息的字体格式
                SaveXmlAttribute(temp, "FontInfo", "FontName", m_ChartStyle.FontInfo.Name);
                SaveXmlAttribute(temp, "FontInfo", "Size", m_ChartStyle.FontInfo.Size.ToString());
                SaveXmlAttribute(temp, "FontInfo", "Bold", m_ChartStyle.FontInfo.Bold.ToString());
                SaveXmlAttribute(temp, "FontInfo", "Italic", m_ChartStyle.FontInfo.Italic.ToString());
                //InfoTitle详细信息的前景颜色
                SaveXmlAttribute(temp, "ClrInfo", "Value", m_ChartStyle.ClrInfo.ToArgb().ToString());
                //InfoTitle详细信息的背景颜色
                SaveXmlAttribute(temp, "ClrInfoBack", "Value", m_ChartStyle.ClrInfoBack.ToArgb().ToString());
                //Y轴坐标信息
                SaveXmlAttribute(temp, "LineStyleAxis", "Value", m_ChartStyle.LineStyleAxis.ToString());
                // Colours are saved as the signed ARGB integer. For example, opaque red gives
                // ToArgb() = -65536, written as "-65536", which SetColorProperty parses with
                // int.TryParse and turns back into the same colour with Color.FromArgb.
                SaveXmlAttribute(temp, "ClrAxis", "Value", m_ChartStyle.ClrAxis.ToArgb().ToString());
                SaveXmlAttribute(temp, "BoldAxis", "Value", m_ChartStyle.BoldAxis.ToString());
                SaveXmlAttribute(temp, "ClrCoord", "Value", m_ChartStyle.ClrCoord.ToArgb().ToString());
                SaveXmlAttribute(temp, "BoldCoord", "Value", m_ChartStyle.BoldCoord.ToString());
                SaveXmlAttribute(temp, "ValueRefSpecColor", "Value", m_ChartStyle.ValueRefSpecColor.ToArgb().ToString());
                SaveXmlAttribute(temp, "ValueOriLineColor", "Value", m_ChartStyle.ValueOriLineColor.ToArgb().ToString());

                // Reached only when every step above succeeded; any attribute written to a node
                // that already exists replaces its previous value.
                doc.Save(styleFileName);

            }
            catch { }
        }


        /// <summary>
        /// 根据指定的名称，从XML节点中获取颜色属性值
        /// </summary>
        /// <param name="root">XML根节点</param>
        /// <param name="name">选择路径</param>
        /// <param name="color">返回的颜色</param>
        /// <returns></returns>
        private bool SetColorProperty(XmlNode root, string name, out System.Drawing.Color color)
        {
            XmlNode temp;
            XmlAttribute xa;
            string strValue;
            int argbValue;

            //根据是否是具有样式的获取序列 来进行颜色的获取
            color = Color.White;

            // color is already White here so the out parameter is set on every path; callers use
            // it only when the method returns true.
            if (root == null)
                return false;

            temp = root.SelectSingleNode(name);
            if (temp == null)
                return false;

            xa = temp.Attributes["Value"];
            if (xa == null)
                return false;

            strValue = xa.Value;
            if (!int.TryParse(strValue, out argbValue))
                return false;
            // FromArgb(int) takes alpha from the top byte, so -1 (0xFFFFFFFF) becomes opaque
            // white.
            color = Color.FromArgb(argbValue);

            return true;
        }

        /// <summary>
        /// 根据指定的名称，从XML节点中获取字体属性值
        /// </summary>
        /// <param name="root">XML根节点</param>
        /// <param name="name">选择路径</param>
        /// <param name="font">返回的字体</param>
        /// <returns></returns>
        private bool SetFontProperty(XmlNode root, string name, out System.Drawing.Font font)
        {
            XmlNode temp;
            XmlAttribute xa;
            string strFontName;
            float fSize;
            bool bBold = false, bItalic = false;
            FontStyle style = 0;

            // Placeholder 8-point regular font so the out parameter is set on the early-return
            // paths; on success it is replaced at the end.
            font = new Font("微软雅黑", 8.0f, FontStyle.Regular);

            if (root == null)
                return false;

            temp = root.SelectSingleNode(name);
            if (temp == null)
                return false;

            // FontName is optional and falls back to an empty family name, but Size is required: a
            // missing or unparsable Size makes the method return false.
            xa = temp.Attributes["FontName"];
            if (xa == null)
                strFontName = "";
            else
                strFontName = xa.Value;

            xa = temp.Attributes["Size"];
            if (xa == null)
                return false;

            if (!float.TryParse(xa.Value, out fSize))
                return false;

            xa = temp.Attributes["Bold"];
            if (xa != null)
                bool.TryParse(xa.Value, out bBold);
            // The increments match FontStyle's flag values, Bold = 1 and Italic = 2. Bold="True"
            // with Italic="True" gives 3, meaning Bold | Italic. Text that bool.TryParse rejects
            // leaves the flag false.
            if (bBold == true)
                style += 1;

            xa = temp.Attributes["Italic"];
            if (xa != null)
                bool.TryParse(xa.Value, out bItalic);
            if (bItalic == true)
                style += 2;

            font = new Font(strFontName, fSize, style);

            return true;
        }

        /// <summary>
        /// 根据指定的名称，从XML节点中获取浮点属性值
        /// </summary>
        /// <param name="root">XML根节点</param>
        /// <param name="name">选择路径</param>
        /// <param name="nValue">返回的浮点值</param>
        /// <returns></returns>
        private bool SetIntProperty(XmlNode root, string name, out float nValue)
        {
            XmlNode temp;
            XmlAttribute xa;
            string strValue;

            // Float variant of the int reader below: same node and "Value" lookup, but parsed with
            // float.TryParse, so "1.5" succeeds here and yields 1.5.
            nValue = 0;
            if (root == null)
                return false;

            temp = root.SelectSingleNode(name);
            if (temp == null)
                return false;

            xa = temp.Attributes["Value"];
            if (xa == null)
                return false;

            strValue = xa.Value;
            if (!float.TryParse(strValue, out nValue))
                return false;

            return true;
        }

        /// <summary>
        /// 根据指定的名称，从XML节点中获取整型属性值
        /// </summary>
        /// <param name="root">XML根节点</param>
        /// <param name="name">选择路径</param>
        /// <param name="nValue">返回的整型值</param>
        /// <returns></returns>
        private bool SetIntProperty(XmlNode root, string name, out int nValue)
        {
            XmlNode temp;
            XmlAttribute xa;
            string strValue;

            // nValue is 0 on every failure path; callers ignore it whenever the method returns
            // false.
            nValue = 0;
            if (root == null)
                return false;

            temp = root.SelectSingleNode(name);
            if (temp == null)
                return false;

            xa = temp.Attributes["Value"];
            if (xa == null)
                return false;

            strValue = xa.Value;
            if (!int.TryParse(strValue, out nValue))
                return false;

            return true;
        }

        /// <summary>
        /// 向XML节点中写入指定的属性，如果节点存在
        /// </summary>
        /// <param name="root">节点所在的根</param>
        /// <param name="name">节点路径</param>
        /// <param name="attname">属性名称</param>
        /// <param name="value">属性值</param>
        /// <returns></returns>
        private void SaveXmlAttribute(XmlNode root, string name, string attname, string value)
        {
            XmlNode temp;
            XmlAttribute xa;

            if (root == null)
                return;

            // The child element must already exist. This method never creates elements, only
            // missing attributes on them, so the XML file has to provide every node name that is
            // saved.
            temp = root.SelectSingleNode(name);
            if (temp == null)
                return;

            xa = temp.Attributes[attname];

            if (xa == null)
            {
                // The attribute is created through the root's owner document so it belongs to the
                // same XmlDocument before it is appended to the child node.
                xa = root.OwnerDocument.CreateAttribute(attname);
                temp.Attributes.Append(xa);
            }
            xa.Value = value;
        }

        /// <summary>
        /// 激活风格切换事件
        /// </summary>
        public void FireSyleChangeEvent()
        {
            // Runs every subscribed handler synchronously on the calling thread, in subscription
            // order; it does nothing when no handler is subscribed.
            if (ac != null)
                ac();
        }
    }
}
