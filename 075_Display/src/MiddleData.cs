/*
 * MiddleData holds one chart's display settings, its axis ranges and zoom, and a set of static
 * options shared by every instance. ReadCfg fills the statics from an ini file, and it also fills
 * the channel color list and the scale counts on ViewDefine. The constructor gives each instance
 * its defaults. The Scale-based methods then either replace or widen the X and Y ranges and zoom.
 * Save and Load write a subset of the instance fields to XML child elements and read them back.
 * That subset includes two RefSpec lists stored as delimited text and one ReferenceLine child
 * element per reference line.
 */
using System;
using System.Text;
using System.Globalization;
using System.Drawing;
using System.Xml;
using System.Runtime.CompilerServices;
using ObdeVio;
using System.Collections.Generic;
using Algorithm;

namespace Display
{
    public partial class MiddleData
    {
        #region XML节点名称

        /// <summary>
        /// Element names that Save and Load share. Saved XML contains these string values, so
        /// changing a value means files written before the change no longer supply that setting
        /// when loaded.
        /// </summary>
        public const string XML_MIDDLEDATA = "MiddleData";
        protected const string XML_CHARTTYPE = "ChartType";
        protected const string XML_XYPAIRTYPE = "XYPairType";
        protected const string XML_VERTICAL = "Vertical";
        protected const string XML_LINEDETACH = "LineDetach";
        protected const string XML_SAMEYCOORD = "SameYCoord";
        protected const string XML_SAMEXCOORD = "SameXCoord";
        protected const string XML_TOTALLINE = "TotalLine";
        protected const string XML_NORMVALUE = "NormValue";
        protected const string XML_DBREFMETERAGE = "DbRefMeterage";
        protected const string XML_AUTOSACLECOIEF = "AutoScaleCoief";
        protected const string XML_TRIGZEROSTATUS = "TrigZero";
        protected const string XML_LEGEND = "Legend";
        protected const string XML_RUNNAME = "RunName";
        protected const string XML_DETAIL = "ShowDetail";
        protected const string XML_UNIT = "ShowUnit";
        protected const string XML_SHOW_ZEROSCALE = "ShowZeroScale";
        /// <summary>
        /// The stored name is "XYALLDATA", not the constant's name. This is the text found in saved
        /// files.
        /// </summary>
        protected const string XML_SHOW_ALLDATA = "XYALLDATA";
        protected const string XML_XY_SELRANGE = "SelRange";
        protected const string XML_CONTINUE_DRAW = "ContinueDraw";
        protected const string XML_DRAWREFSPEC = "DrawRefSpec";
        protected const string XML_REFSPEC = "RefSpecInfo";
        protected const string XML_DRAWTHRESHOLD = "DrawThreshold";
        protected const string XML_THRESHOLD = "Threshold";
        protected const string XML_SHOWCYC = "ShowCyc";
        protected const string XML_DRAWREFLINE = "DrawRefLine";
        protected const string XML_REFLINE = "RefLine";
        protected const string XML_REFCOLOR = "RefColor";
        protected const string XML_CURSORARROW = "CursorArrow";

        #endregion

        #region 构造函数和创建相关
        
        /// <summary>
        /// 构造函数
        /// </summary>
        public MiddleData()
        {
            {
                // Per-instance defaults. Load overwrites only the fields it reads, so fields it
                // skips (for example m_bShowMeaName, the data and coordinate ranges and the zoom
                // factors) keep these values after a load.
                m_bDragChInfo = false;
                m_bLegend = false;
                m_bShowZeroScale = false;
                m_bShowRunName = false;
                m_bShowMeaName = true;
                m_bShowDetail = false;
                m_bShowUnit = true;
                m_bSameYCoord = true;
                m_bSameXCoord = true;
                m_nTotalLine = 0;
                m_DBRefMeterage = MultiLanguage.GetText(2205); //默认采用米
                m_dbAutoScaleCoief = 0.0078125; //1/128
                m_dbNormValue = 1;
                m_bHaveZoomInOutBtn = true;

                // Starting ranges are X 0..5000 and Y -5000..5000. SetScaleDataXMinMax and
                // SetScaleDataYMinMax only widen the min and max values, so a Scale with a
                // narrower range leaves these bounds in place. CopyShare or the SetDefault methods
                // are needed to shrink them.
                m_dbMaxX = 5000;
                m_dbMinX = 0.00;
                m_dbMaxY = 5000;
                m_dbMinY = -5000;
                m_dbCoordMaxX = 5000;
                m_dbCoordMinX = 0.00;//不从零开始带来问题，有些按钮或者显示不全，干脆不显示为好，需要时在滚动条上画个
                m_dbCoordMaxY = 5000;
                m_dbCoordMinY = -5000;

                // Zoom starts at 1. The widening methods keep the larger of the current and
                // incoming zoom, so only CopyShare or SetDefault* can bring it below 1.
                m_dbZoomX = 1;
                m_dbZoomY = 1;

                m_bXUnitUnderside = false;
                m_bGuideline = false;
                m_bExportStatInfo = false;

                m_lstXUnitPos = new List<int>();
                m_XYPairType = 0;
                m_bLineDetach = false;
                m_nVertical = 1;
                m_bShowCycGrid = true;
                m_bContinueDraw = true;
                m_bShowAbs = false;
                m_bShowTrigZero = false;
                m_bShowYellowLine = true;

                m_DrawThresHoldValue = false;
                m_DrawReferenceLine = false;
                m_bDrawRefSpec = false;
                m_bCursorFourShowPer = false;
                // The RefSpec and ReferenceLine lists are created here because Save reads their
                // Count and Load calls Clear on them without null checks.
                m_ReferenceLineInfo = new List<ReferenceLine>();
                // Marks that no original size or index has been stored yet: Size.Empty paired with
                // index -1.
                SetOriginSizeEntryPoint(this);
                m_RefSpec = new List<RefSpec>();
                m_ThresHoldValue = new List<RefSpec>();
            }
        }

        #endregion

        #region 读取配置与初始化
        /// <summary>
        /// 读取配置
        /// </summary>
        /// <param name="iniFile"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReadCfg(CommonIniFile iniFile)
        {
            //通道波形显示颜色设置 16组通道颜色
            int nCustomCount = 16;

            #region 读取配置项
            //读取自定义颜色
            m_bUseUserColor = iniFile.ReadInt(("SystemParameter"), ("DefaultColor"), 0) == 0;
            // The custom color string is '|'-separated integers, and each integer becomes one
            // channel color.
            string strColor = iniFile.ReadString(("SystemParameter"), ("Color"), "");
            if (!string.IsNullOrEmpty(strColor))
            {
                string[] strArrayMeasure = strColor.Split('|');
                if (strArrayMeasure != null)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        // Parsed values are used only if the string has at least 16 pieces, and
                        // then only the first 16 are read. Any shorter string contributes nothing,
                        // and all 16 colors come from the padding loop below.
                        if (strArrayMeasure.Length >= nCustomCount)
                        {
                            for (int j = 0; j < nCustomCount; j++)
                            {
                                int nColor = 0;
                                // An unparsable piece is skipped, not replaced, so later colors
                                // move down one slot. The slots missing at the end are filled by
                                // the padding loop.
                                if (int.TryParse(strArrayMeasure[j], out nColor))
                                {
                                    m_lstColor.Add(nColor);
                                }
                            }

                            break;
                        }
                    }
                }

                //默认颜色的读取
                for (int j = m_lstColor.Count; j < nCustomCount; j++)
                {
                    // Padding starts at the current list count and uses that index for the default
                    // color. Example: if 15 of the 16 pieces parse, Count is 15 and one default,
                    // GetDefaultColor(15), is added, giving 16 entries.
                    m_lstColor.Add(GetDefaultColor(j));
                }
            }
            else
            {
                // With no color string, the 16 defaults for indices 0..15 are used in order.
                for (int j = 0; j < nCustomCount; j++)
                {
                    m_lstColor.Add(GetDefaultColor(j));
                }
            }

            //是否计算面积
            m_bCalArea = iniFile.ReadInt(("SystemParameter"), ("CalArea"), 0) != 0;
            m_bComposeStress = iniFile.ReadInt(("SystemParameter"), ("CalComposeStress"), 0) != 0;
            m_bEvnolinUniversity = iniFile.ReadInt(("SystemParameter"), ("CalOffsetCoief"), 0) != 0;
            // The ini default here is 1, so a missing key makes this flag true, although the field
            // initializer is false. The field therefore reads false only until ReadCfg runs.
            m_bCursorArrowClr = iniFile.ReadInt(("SystemParameter"), ("CursorArrowClr"), 1) != 0;
            // The ini defaults 20971520, 200000 and 2097152 equal the field initializers
            // (20*1024*1024, 200000, 2*1024*1024). A missing key leaves the value the field
            // already had.
            m_nWordSaveMaxCount = iniFile.ReadInt(("SystemParameter"), ("WordSaveCount"), 20971520);

            m_nXYMaxCount = iniFile.ReadInt(("SystemParameter"), ("XYMaxCount"), 200000);
            m_nXYAllMaxCount = iniFile.ReadInt(("SystemParameter"), ("XYAllMaxCount"), 2097152);
            m_bShowStatSINAD = iniFile.ReadInt(("SystemParameter"), ("ShowSINAD"), 0) != 0;
            m_bShowStatTowStatDeal = (iniFile.ReadInt(("SystemParameter"), ("ShowTwoStatDeal"), 0)) != 0;
            // Only the first two comma-separated pieces are examined. Each one is added only if it
            // parses and lies in 0..23, so m_TowStat gains zero, one or two entries. Example:
            // "5,30" adds only 5. "7" has fewer than two pieces, so nothing is added.
            string[] strTowStat = iniFile.ReadString(("SystemParameter"), ("TowStat"), "0,1").Split(new char[] { ',' });
            if (strTowStat != null && strTowStat.Length >= 2)
            {
                for (int i = 0; i < 2; i++)
                {
                    int nTemp = 0;
                    if (!int.TryParse(strTowStat[i], out nTemp) || nTemp < 0 || nTemp > 23)
                    {
                        continue;
                    }

                    //统计类型索引记录
                    m_TowStat.Add(nTemp);
                }
            }
            m_bVATest = iniFile.ReadInt(("SystemParameter"), ("VATest"), 0) != 0;
            //新导出方式，新导出方式中二级标题统计值改为均值，原正序值、奇序值（2、4阶谐波）改为功率；
            m_bNewExportData = iniFile.ReadInt(("SystemParameter"), ("NewExportData"), 0) != 0;

            m_bCalSpeed = iniFile.ReadInt(("SystemParameter"), ("CalSpeed"), 0) != 0;
            m_CalSpeedDisplace = iniFile.ReadInt(("SystemParameter"), ("DisplaceMent"), 500);
            m_bCalSound = iniFile.ReadInt(("SystemParameter"), ("ShowSoundStat"), 0) != 0;

            m_bComputerTime = iniFile.ReadInt(("SystemParameter"), ("ComputerTime"), 0) != 0;
            m_bSupportStatInfoExport = iniFile.ReadInt(("SystemParameter"), ("IsSupportStatInfoExport"), 0) != 0;
            m_bFixedPeak = iniFile.ReadInt(("SystemParameter"), ("FixedPeak"), 0) != 0;
            
            // This flag needs exactly 1, while most flags above accept any nonzero value. An ini
            // value of 2 therefore leaves the chart title off.
            IsDrawChartTitle = iniFile.ReadInt(("SystemParameter"), ("IsDrawChartTitle"), 0) == 1;

            m_IsShowTotalValue = iniFile.ReadInt(("SystemParameter"), ("IsShowTotalValue"), 0) != 0;
            m_bDefShowEventMark = iniFile.ReadInt(("SystemParameter"), ("DefShowEventMark"), 1) == 1;

            // These calls write static fields on ViewDefine, so ReadCfg also changes scale counts
            // for code outside this class. Code that reads them before ReadCfg sees whatever
            // ViewDefine holds at that point.
            ViewDefine.X_SCALE_COUNT = iniFile.ReadInt(("SystemParameter"), ("XScaleCount"), 4);
            ViewDefine.Y_SCALE_COUNT = iniFile.ReadInt(("SystemParameter"), ("YScaleCount"), 4);

            // The default 16777216 (16*1024*1024) matches the field initializer.
            m_MaxInstantReadCount = iniFile.ReadInt(("SystemParameter"), ("MaxInstantFromFile"), 16777216);
            #endregion
        }

        /// <summary>
        /// 创建颜色
        /// </summary>
        /// <param name="nLineIndex"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetDefaultColor(int nLineIndex)
        {
            // Placeholder only. Every branch of the switch, including default, assigns color.
            Color color = new Color();

            // Indices 0..16 map to fixed RGB colors with full alpha. Example: index 0 gives
            // FromArgb(255,0,0), and ToArgb returns 0xFFFF0000, which is -65536 as an int. ReadCfg
            // asks only for indices 0..15.
            switch (nLineIndex)
            {
                case 0:
                    color = Color.FromArgb(255, 0, 0);
                    break;
                case 1:
                    color = Color.FromArgb(0, 0, 255);
                    break;
                case 2:
                    color = Color.FromArgb(0, 255, 0);
                    break;
                case 3: //玫红
                    color = Color.FromArgb(255, 0, 255);
                    break;
                case 4:
                    color = Color.FromArgb(0, 122, 255);
                    break;
                case 5: //青绿色
                    color = Color.FromArgb(0, 128, 128);
                    break;
                case 6:
                    color = Color.FromArgb(128, 128, 0);
                    break;
                case 7: //墨绿
                    color = Color.FromArgb(0, 128, 0);
                    break;
                case 8: //灰蓝色
                    color = Color.FromArgb(128, 128, 255);
                    break;
                case 9:
                    color = Color.FromArgb(255, 128, 255);
                    break;
                case 10:
                    color = Color.FromArgb(0, 255, 128);
                    break;
                case 11:
                    color = Color.FromArgb(255, 0, 128);
                    break;
                case 12:
                    color = Color.FromArgb(128, 0, 64);
                    break;
                case 13: //靛蓝
                    color = Color.FromArgb(0, 0, 160);
                    break;
                case 14:
                    color = Color.FromArgb(199, 99, 207);
                    break;
                case 15:
                    color = Color.FromArgb(146, 205, 101);
                    break;
                case 16: //柠檬黄
                    color = Color.FromArgb(239, 231, 67);
                    break;
                default:
                    // Negative indices and indices above 16 get a color from GetRandomColor
                    // through FromArgb(int). That int sets alpha as well as RGB.
                    color = Color.FromArgb(Algorithm.SignalAttri.GetRandomColor()); //其他索引用随机色
                    break;
            }

            // The color is returned as a packed ARGB int, which is the form stored in m_lstColor.
            return color.ToArgb();
        }

        #endregion

        #region 复制共享信息
        /// <summary>
        /// 复制共享信息
        /// </summary>
        /// <param name="scale"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CopyShare(Scale scale)
        {
            // Copies all ten range and zoom values from the Scale's single-chart fields
            // unconditionally. Unlike the widening methods, this can shrink the ranges. A null
            // scale is not checked here.
            m_dbMaxX = scale.m_dbSingleMaxX;
            m_dbMinX = scale.m_dbSingleMinX;
            m_dbMaxY = scale.m_dbSingleMaxY;
            m_dbMinY = scale.m_dbSingleMinY;
            m_dbCoordMaxY = scale.m_dbSingleCoordMaxY;
            m_dbCoordMinY = scale.m_dbSingleCoordMinY;
            m_dbCoordMaxX = scale.m_dbSingleCoordMaxX;
            m_dbCoordMinX = scale.m_dbSingleCoordMinX;
            m_dbZoomY = scale.m_fltSingleZoomY;
            m_dbZoomX = scale.m_fltSingleZoomX;
        }
        #endregion

        #region 设置坐标轴数据
        /// <summary>
        /// 设置坐标轴数据[数据更新Y轴最小值，明细表使用了该轴范围，怎么显示呢？按理数据没有全部读取，最小最大值也不对了？但目前没有明确要求，
        /// 也没有明确需求量度。故暂时直接赋值]
        /// </summary>
        /// <param name="scale"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetScaleDataXMinMax(Scale scale)
        {
            {
                // A null scale leaves everything unchanged. Otherwise min and max only grow
                // outward. Example: current X 0..5000 and a scale with 10..3000 leave 0..5000,
                // while a scale with -10..6000 gives -10..6000.
                if (null != scale)
                {
                    if (m_dbMinX > scale.m_dbSingleMinX)
                    {
                        m_dbMinX = scale.m_dbSingleMinX;
                    }

                    if (m_dbMaxX < scale.m_dbSingleMaxX)
                    {
                        m_dbMaxX = scale.m_dbSingleMaxX;
                    }
                    
                    if (m_dbCoordMaxX < scale.m_dbSingleMaxX)
                    {
                        m_dbCoordMaxX = scale.m_dbSingleCoordMaxX;
                    }
                    
                    if (m_dbCoordMinX > scale.m_dbSingleMinX)
                    {
                        m_dbCoordMinX = scale.m_dbSingleCoordMinX;
                    }
                    
                    // Zoom keeps the larger value. Example: current 1 with an incoming 2.5 gives
                    // 2.5, and an incoming 0.5 leaves 1.
                    if (m_dbZoomX < scale.m_fltSingleZoomX)
                    {
                        m_dbZoomX = scale.m_fltSingleZoomX;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetScaleDataYMinMax(Scale scale)
        {
            {
                // The same outward-only rule applies to Y. Example: current Y -5000..5000 and a
                // scale with -8000..100 give -8000..5000.
                if (null != scale)
                {
                    if (m_dbMaxY < scale.m_dbSingleMaxY)
                    {
                        m_dbMaxY = scale.m_dbSingleMaxY;
                    }

                    if (m_dbMinY > scale.m_dbSingleMinY)
                    {
                        m_dbMinY = scale.m_dbSingleMinY;
                    }

                    if (m_dbCoordMaxY < scale.m_dbSingleMaxY)
                    {
                        m_dbCoordMaxY = scale.m_dbSingleMaxY;
                    }

                    if (m_dbCoordMinY > scale.m_dbSingleMinY)
                    {
                        m_dbCoordMinY = scale.m_dbSingleMinY;
                    }

                    if (m_dbZoomY < scale.m_fltSingleZoomY)
                    {
                        m_dbZoomY = scale.m_fltSingleZoomY;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDefaultScaleDataYMinMax(Scale scale)
        {
            {
                if (null != scale)
                {
                    // Replaces the Y range, coordinate range and zoom outright. This resets what
                    // SetScaleDataYMinMax widened. A null scale changes nothing.
                    m_dbMaxY = scale.m_dbSingleMaxY;
                    m_dbMinY = scale.m_dbSingleMinY;
                    m_dbCoordMaxY = scale.m_dbSingleCoordMaxY;
                    m_dbCoordMinY = scale.m_dbSingleCoordMinY;
                    m_dbZoomY = scale.m_fltSingleZoomY;
                }
            }
        }

        /// <summary>
        /// 设置坐标轴数据
        /// </summary>
        /// <param name="scale"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDefaultScaleDataXMinMax(Scale scale)
        {
            {
                if (null != scale)
                {
                    // X counterpart of SetDefaultScaleDataYMinMax. It replaces all five X values,
                    // so an earlier widening is discarded.
                    m_dbMaxX = scale.m_dbSingleMaxX;
                    m_dbMinX = scale.m_dbSingleMinX;
                    m_dbCoordMaxX = scale.m_dbSingleCoordMaxX;
                    m_dbCoordMinX = scale.m_dbSingleCoordMinX;
                    m_dbZoomX = scale.m_fltSingleZoomX;
                }
            }
        }
        #endregion

        #region XML存取相关
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="node"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Save(XmlElement node)
        {
            // Several names are passed as literal strings equal to the matching XML_ constants. A
            // change to a constant alone leaves these literals writing the old name.
            ObdeVio.ExtFun.AddChild(node, XML_XYPAIRTYPE, m_XYPairType);
            ObdeVio.ExtFun.AddChild(node, ("Vertical"), m_nVertical);
            ObdeVio.ExtFun.AddChild(node, ("LineDetach"), m_bLineDetach);
            ObdeVio.ExtFun.AddChild(node, ("SameYCoord"), m_bSameYCoord);
            ObdeVio.ExtFun.AddChild(node, ("SameXCoord"), m_bSameXCoord);
            ObdeVio.ExtFun.AddChild(node, ("TotalLine"), m_nTotalLine);
            ObdeVio.ExtFun.AddChild(node, XML_NORMVALUE, m_dbNormValue);
            ObdeVio.ExtFun.AddChild(node, XML_DBREFMETERAGE, m_DBRefMeterage);
            ObdeVio.ExtFun.AddChild(node, XML_AUTOSACLECOIEF, m_dbAutoScaleCoief);
            ObdeVio.ExtFun.AddChild(node, ("TrigZero"), m_bShowTrigZero);
            ObdeVio.ExtFun.AddChild(node, ("Legend"), m_bLegend);
            ObdeVio.ExtFun.AddChild(node, ("RunName"), m_bShowRunName);
            ObdeVio.ExtFun.AddChild(node, XML_DETAIL, m_bShowDetail);
            ObdeVio.ExtFun.AddChild(node, XML_UNIT, m_bShowUnit);
            ObdeVio.ExtFun.AddChild(node, XML_SHOW_ZEROSCALE, m_bShowZeroScale);
            ObdeVio.ExtFun.AddChild(node, XML_SHOW_ALLDATA, m_bXYLoadAllData);
            ObdeVio.ExtFun.AddChild(node, XML_XY_SELRANGE, m_bXYSelRangeData);
            ObdeVio.ExtFun.AddChild(node, XML_CONTINUE_DRAW, m_bContinueDraw);
            ObdeVio.ExtFun.AddChild(node, XML_DRAWREFSPEC, m_bDrawRefSpec);
            ObdeVio.ExtFun.AddChild(node, XML_DRAWTHRESHOLD, m_DrawThresHoldValue);
            ObdeVio.ExtFun.AddChild(node, XML_SHOWCYC, m_bShowCycGrid);
            ObdeVio.ExtFun.AddChild(node, XML_CURSORARROW, m_bCursorArrow);
            // Each RefSpec becomes "x,y,low,up", with '|' between entries. Example: two specs
            // (1,2,0.5,1.5) and (3,4,0.1,0.2) give "1,2,0.5,1.5|3,4,0.1,0.2".
            StringBuilder temp = new StringBuilder();
            //保存谐波门限定值信息
            if (m_RefSpec.Count > 0)
            {
                for (int i = 0; i < m_RefSpec.Count; i++)
                {
                    // Numbers are written with a decimal point, and Load parses them the same way,
                    // so the ',' between fields stays unambiguous under any regional settings.
                    temp.Append(m_RefSpec[i].x.ToString(CultureInfo.InvariantCulture));
                    temp.Append(",");
                    temp.Append(m_RefSpec[i].y.ToString(CultureInfo.InvariantCulture));
                    temp.Append(",");
                    temp.Append(m_RefSpec[i].fltLowLevel.ToString(CultureInfo.InvariantCulture));
                    temp.Append(",");
                    temp.Append(m_RefSpec[i].fltUpLevel.ToString(CultureInfo.InvariantCulture));
                    // The separator is added only between entries, so Load's split on '|' yields
                    // exactly one piece per entry.
                    if (i != (m_RefSpec.Count - 1))
                    {
                        temp.Append("|");
                    }
                }
            }
            // An empty list still writes this element, with an empty string.
            ObdeVio.ExtFun.AddChild(node, XML_REFSPEC, temp.ToString());
            // The builder is reused, so it must be emptied here. Without this, the threshold text
            // would start with the RefSpec text.
            temp.Clear();
            //保存一维波形定值信息
            if (m_ThresHoldValue.Count > 0)
            {
                for (int i = 0; i < m_ThresHoldValue.Count; i++)
                {
                    temp.Append(m_ThresHoldValue[i].x.ToString(CultureInfo.InvariantCulture));
                    temp.Append(",");
                    temp.Append(m_ThresHoldValue[i].y.ToString(CultureInfo.InvariantCulture));
                    temp.Append(",");
                    temp.Append(m_ThresHoldValue[i].fltLowLevel.ToString(CultureInfo.InvariantCulture));
                    temp.Append(",");
                    temp.Append(m_ThresHoldValue[i].fltUpLevel.ToString(CultureInfo.InvariantCulture));
                    if (i != (m_ThresHoldValue.Count - 1))
                    {
                        temp.Append("|");
                    }
                }
            }
            ObdeVio.ExtFun.AddChild(node, XML_THRESHOLD, temp.ToString());
            ObdeVio.ExtFun.AddChild(node, XML_DRAWREFLINE, m_DrawReferenceLine);

            //保存参考线信息
            for (int i = 0; i < m_ReferenceLineInfo.Count; ++i)
            {
                // New elements are created through the node's OwnerDocument, so the node passed to
                // Save must belong to a document. Each ReferenceLine writes its own contents into
                // its own child element.
                XmlNode xnode = node.OwnerDocument.CreateElement("ReferenceLine");
                m_ReferenceLineInfo[i].SaveToXML(xnode as XmlElement);
                node.AppendChild(xnode);
            }
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="node"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load(XmlNode node)
        {
            // Each read uses the same element name that Save wrote it under, so the order of reads
            // here differs from Save's order.
            ObdeVio.ExtFun.GetValue(node, ("Vertical"), ref m_nVertical);
            ObdeVio.ExtFun.GetValue(node, ("LineDetach"), ref m_bLineDetach);
            ObdeVio.ExtFun.GetValue(node, ("SameYCoord"), ref m_bSameYCoord);
            ObdeVio.ExtFun.GetValue(node, ("SameXCoord"), ref m_bSameXCoord);
            ObdeVio.ExtFun.GetValue(node, ("TotalLine"), ref m_nTotalLine);
            ObdeVio.ExtFun.GetValue(node, XML_XYPAIRTYPE, ref m_XYPairType);
            ObdeVio.ExtFun.GetValue(node, XML_NORMVALUE, ref m_dbNormValue);
            ObdeVio.ExtFun.GetValue(node, XML_DBREFMETERAGE, ref m_DBRefMeterage);
            // An empty or missing unit string falls back to the same localized text the
            // constructor uses.
            if (string.IsNullOrEmpty(m_DBRefMeterage))
            {
                m_DBRefMeterage = MultiLanguage.GetText(2205); //默认采用米
            }
            ObdeVio.ExtFun.GetValue(node, XML_AUTOSACLECOIEF, ref m_dbAutoScaleCoief);
            ObdeVio.ExtFun.GetValue(node, ("TrigZero"), ref m_bShowTrigZero);
            ObdeVio.ExtFun.GetValue(node, ("Legend"), ref m_bLegend);
            ObdeVio.ExtFun.GetValue(node, ("RunName"), ref m_bShowRunName);
            ObdeVio.ExtFun.GetValue(node, XML_DETAIL, ref m_bShowDetail);
            ObdeVio.ExtFun.GetValue(node, XML_UNIT, ref m_bShowUnit);
            ObdeVio.ExtFun.GetValue(node, XML_SHOW_ZEROSCALE, ref m_bShowZeroScale);
            ObdeVio.ExtFun.GetValue(node, XML_SHOW_ALLDATA, ref m_bXYLoadAllData);
            ObdeVio.ExtFun.GetValue(node, XML_XY_SELRANGE, ref m_bXYSelRangeData);
            ObdeVio.ExtFun.GetValue(node, XML_CONTINUE_DRAW, ref m_bContinueDraw);
            ObdeVio.ExtFun.GetValue(node, XML_DRAWREFSPEC, ref m_bDrawRefSpec);
            ObdeVio.ExtFun.GetValue(node, XML_DRAWTHRESHOLD, ref m_DrawThresHoldValue);
            ObdeVio.ExtFun.GetValue(node, XML_SHOWCYC, ref m_bShowCycGrid);
            ObdeVio.ExtFun.GetValue(node, XML_DRAWREFLINE, ref m_DrawReferenceLine);
            ObdeVio.ExtFun.GetValue(node, XML_CURSORARROW, ref m_bCursorArrow);
            // strTemp starts empty, so a missing element leads to the empty-string path below.
            string strTemp = "";
            //读取谐波门限定值信息
            ObdeVio.ExtFun.GetValue(node, XML_REFSPEC, ref strTemp);
            // Both lists are cleared before parsing. Entries that fail to parse are therefore
            // lost, not merged with older ones.
            m_RefSpec.Clear();
            m_ThresHoldValue.Clear();
            // Splitting an empty string yields one empty piece. That piece splits into a single
            // field, fails the length check, and leaves the list empty.
            string[] strTempList = strTemp.Split(new char[] { '|' });
            if ((strTempList != null) && (strTempList.Length > 0))
            {
                for (int i = 0; i < strTempList.Length; i++)
                {
                    string[] strArray = strTempList[i].Split(new char[] { ',' });
                    if (strArray != null)
                    {
                        // An entry is kept only if it has exactly four fields and all four parse.
                        // Example: "1,2,abc,4" or "1,2,3" is dropped silently, and the other
                        // entries are still read. x and y parse as double, the two levels as
                        // float.
                        if (strArray.Length == 4)
                        {
                            RefSpec rTemp = new RefSpec();
                            // Invariant culture matches the format Save writes, so "0.5" parses
                            // the same whatever the regional settings are.
                            if (double.TryParse(strArray[0], NumberStyles.Float, CultureInfo.InvariantCulture, out rTemp.x))
                            {
                                if (double.TryParse(strArray[1], NumberStyles.Float, CultureInfo.InvariantCulture, out rTemp.y))
                                {
                                    if (float.TryParse(strArray[2], NumberStyles.Float, CultureInfo.InvariantCulture, out rTemp.fltLowLevel))
                                    {
                                        if (float.TryParse(strArray[3], NumberStyles.Float, CultureInfo.InvariantCulture, out rTemp.fltUpLevel))
                                        {
                                            m_RefSpec.Add(rTemp);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //读取一维波形门限定值信息
            strTemp = "";
            // Same "x,y,low,up|..." format and same drop-on-failure rule, this time filling
            // m_ThresHoldValue. That list was already cleared at the start of the RefSpec parsing.
            ObdeVio.ExtFun.GetValue(node, XML_THRESHOLD, ref strTemp);
            strTempList = strTemp.Split(new char[] { '|' });
            if (null != strTempList && strTempList.Length > 0)
            {
                for (int i = 0; i < strTempList.Length; i++)
                {
                    string[] strArrayList = strTempList[i].Split(new char[] { ',' });
                    if (null != strArrayList)
                    {
                        if (strArrayList.Length == 4)
                        {
                            RefSpec rTemp = new RefSpec();
                            if (double.TryParse(strArrayList[0], NumberStyles.Float, CultureInfo.InvariantCulture, out rTemp.x))
                            {
                                if (double.TryParse(strArrayList[1], NumberStyles.Float, CultureInfo.InvariantCulture, out rTemp.y))
                                {
                                    if (float.TryParse(strArrayList[2], NumberStyles.Float, CultureInfo.InvariantCulture, out rTemp.fltLowLevel))
                                    {
                                        if (float.TryParse(strArrayList[3], NumberStyles.Float, CultureInfo.InvariantCulture, out rTemp.fltUpLevel))
                                        {
                                            m_ThresHoldValue.Add(rTemp);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //加载参考线的信息
            m_ReferenceLineInfo.Clear();
            // "ReferenceLine" is a relative XPath, so only direct children with that name are
            // read, one ReferenceLine object per element, in document order.
            XmlNodeList listNodes = node.SelectNodes("ReferenceLine");
            int j = 0;
            while (j < listNodes.Count)
            {
                ReferenceLine referenceLine = new ReferenceLine();
                referenceLine.LoadXML(listNodes[j]);
                m_ReferenceLineInfo.Add(referenceLine);
                j++;
            }

        }
        #endregion

        #region 结构体成员变量

        /// <summary>
        /// 是否是自定义颜色
        /// </summary>
        public static bool m_bUseUserColor = false;
        /// <summary>
        /// 通道颜色
        /// </summary>
        public static List<int> m_lstColor = new List<int>();
        /// <summary>
        /// 是否计算曲线面积,对波形图起作用
        /// </summary>
        public static bool m_bCalArea = false;
        /// <summary>
        /// 是否计算应力几个特征量，对明细表起作用
        /// </summary>
        public static bool m_bComposeStress = false;
        /// <summary>
        /// 用于特定项目，有许多特别要求。
        /// 游标偏置系数两位显示;明细表显示奇序PF值;时间按照GPS时间显示;极性判断显示ET20特有;等等
        /// 可以通过单独的EXE解决所有问题，只是维护不方便
        /// </summary>
        public static bool m_bEvnolinUniversity = false;
        /// <summary>
        /// 是否计算速度[IsCalSpeed]
        /// </summary>
        public static bool m_bCalSpeed = false;
        /// <summary>
        /// 幅值统计位移值，用于速度计算，mm级
        /// </summary>
        public static int m_CalSpeedDisplace = 500;

        /// <summary>
        /// 是否计算声学统计
        /// </summary>
        public static bool m_bCalSound = false;
        
        /// <summary>
        /// 数据库中文本保存最大长度，当数据超出该长度时不再读取
        /// </summary>
        public static int m_nWordSaveMaxCount = (20 * 1024 * 1024);

        /// <summary>
        /// 游标箭头颜色的指定[FrmConfig]
        /// false为黑色，true为玫红色(默认)
        /// </summary>
        public static bool m_bCursorArrowClr = false;

        /// <summary>
        /// X-Y只读取部分数据
        /// true只读取游标一范围内数据,默认为200000个点
        /// false则读取完整的数据，2M点
        /// </summary>
        public static int m_nXYMaxCount = 200000;

        /// <summary>
        /// 读取X-Y轨迹的完整数据(2M点)(只能读取完整的一期波)
        /// </summary>
        public static int m_nXYAllMaxCount = 2 * 1024 * 1024;

        /// <summary>
        /// 是否显示SINAD指标
        /// </summary>
        public static bool m_bShowStatSINAD = false;

        /// <summary>
        /// 是否显示EF统计处理，用于介损的频率区段统计
        /// </summary>
        public static bool m_bShowStatTowStatDeal = false;

        /// <summary>
        /// EF统计处理类型，可以是电流EF和频率EF，用于介损的频率区段统计
        /// </summary>
        public static List<int> m_TowStat = new List<int>();

        /// <summary>
        /// M1200C的测试算法，包含平均、峰值、滤波平均模式，数值合正负25V
        /// </summary>
        public static bool m_bVATest = false;
        /// <summary>
        /// 新导出方式，新导出方式中二级标题统计值改为均值，原正序值、奇序值（2、4阶谐波）改为功率；
        /// </summary>
        public static bool m_bNewExportData = false;

        /// <summary>
        /// 是否显示计算时间
        /// </summary>
        public static bool m_bComputerTime = false;

        /// <summary>
        /// 是否支持统计信息导出
        /// </summary>
        public static bool m_bSupportStatInfoExport = false;

        /// <summary>
        /// 是否固定游标
        /// </summary>
        public static bool m_bFixedPeak = false;

        /// <summary>
        /// 关于幅值统计显示时是否需要显示合计
        /// </summary>
        public static bool m_IsShowTotalValue = false;

        public bool m_nXYChart;
        /// <summary>
        /// 是否支持平均值求解，值为实际合值绝对值
        /// </summary>
        public static bool m_bSupportAverageValidate = false;
        /// <summary>
        /// 自动调比例系数 默认为真，置位false之后，将按全范围值作调幅，而非实时值
        /// </summary>
        public static bool IsAutoScaleConsiderFullRandValue = true;
        /// <summary>
        /// 图形最大读取点数，其它区域将用插值法生成位移曲线
        /// </summary>
        public static int m_MaxInstantReadCount = 16777216;

        /// <summary>
        /// 特征数据默认显示 名称
        /// </summary>
        public static bool m_bDefShowEventMark = true;
        /// <summary>
        /// 是否显示图表标题
        /// </summary>
        public static bool IsDrawChartTitle = false;
        
        /// <summary>
        /// 通道DS的位置,是拖动效果来改变DS位置
        /// </summary>
        public System.Drawing.Point m_ipChInfoDisValue;

        /// <summary>
        /// The constructor sets this to false. Save and Load do not store it.
        /// </summary>
        public bool m_bDragChInfo;

        public int m_nRight;

        public int m_nBottom;

        /// <summary>
        /// 是否显示图例
        /// </summary>
        public bool m_bLegend;

        /// <summary>
        /// 显示零刻度
        /// </summary>
        public bool m_bShowZeroScale;

        /// <summary>
        /// 显示运行录波信息
        /// </summary>
        public bool m_bShowRunName;

        /// <summary>
        /// 显示测量量名称
        /// </summary>
        public bool m_bShowMeaName;

        /// <summary>
        /// 显示详细信息
        /// </summary>
        public bool m_bShowDetail;

        /// <summary>
        /// 显示单位
        /// </summary>
        public bool m_bShowUnit;

        /// <summary>
        /// 是否是ET2000HRP波形配置信息,只影响电流暂态通道的显示
        /// </summary>
        public bool m_bCustomElec;

        /// <summary>
        /// Persisted under XML_XYPAIRTYPE. The constructor sets it to 0.
        /// </summary>
        public int m_XYPairType;

        /// <summary>
        /// 时间基准单位
        /// </summary>
        public string m_DBRefMeterage;

        /// <summary>
        /// Persisted under "XYALLDATA". The constructor does not set it, so it stays false until
        /// Load reads a value.
        /// </summary>
        public bool m_bXYLoadAllData;

        /// <summary>
        /// Persisted under XML_XY_SELRANGE. Like m_bXYLoadAllData, it starts false.
        /// </summary>
        public bool m_bXYSelRangeData;

        /// <summary>
        /// The constructor sets it to true. Persisted under XML_CONTINUE_DRAW.
        /// </summary>
        public bool m_bContinueDraw;

        /// <summary>
        /// 横坐标通道据值显示
        /// </summary>
        public int m_nVertical;

        /// <summary>
        /// The constructor sets it to false. Persisted as "LineDetach".
        /// </summary>
        public bool m_bLineDetach;

        /// <summary>
        /// The constructor sets it to true. Persisted as "SameYCoord".
        /// </summary>
        public bool m_bSameYCoord;

        /// <summary>
        /// The constructor sets it to true. Persisted as "SameXCoord".
        /// </summary>
        public bool m_bSameXCoord;

        /// <summary>
        /// 是否总线
        /// </summary>
        public int m_nTotalLine;

        /// <summary>
        /// 标尺系数:周波/刻度
        /// </summary>
        public double m_dbAutoScaleCoief;

        /// <summary>
        /// 归一值
        /// </summary>
        public double m_dbNormValue;

        /// <summary>
        /// 是否显示背景周期格
        /// </summary>
        public bool m_bShowCycGrid;

        /// <summary>
        /// 显示绝对时间
        /// </summary>
        public bool m_ShowAllAbTime;

        /// <summary>
        /// 标示光标处数值
        /// </summary>
        public bool m_bMarkCursor;

        /// <summary>
        /// 以箭头形式显示光标位置
        /// </summary>
        public bool m_bCursorArrow;

        /// <summary>
        /// 最大最小数据，根据它来改变坐标轴和网格
        /// </summary>
        public double m_dbMaxX;

        /// <summary>
        /// 最大最小数据，根据它来改变坐标轴和网格
        /// </summary>
        public double m_dbMinX;

        /// <summary>
        /// 最大最小数据，根据它来改变坐标轴和网格
        /// </summary>
        public double m_dbMaxY;

        /// <summary>
        /// 最大最小数据，根据它来改变坐标轴和网格
        /// </summary>
        public double m_dbMinY;

        /// <summary>
        /// 坐标最大最小数据，根据它来改变坐标轴和网格
        /// </summary>
        public double m_dbCoordMaxY;

        /// <summary>
        /// 坐标最大最小数据，根据它来改变坐标轴和网格
        /// </summary>
        public double m_dbCoordMinY;

        /// <summary>
        /// 坐标最大最小数据，根据它来改变坐标轴和网格
        /// </summary>
        public double m_dbCoordMaxX;

        /// <summary>
        /// 坐标最大最小数据，根据它来改变坐标轴和网格
        /// </summary>
        public double m_dbCoordMinX;

        /// <summary>
        /// 缩放系数,只改变绘图坐标系中的y值
        /// </summary>
        public double m_dbZoomY;
        /// <summary>
        /// X counterpart of m_dbZoomY. The constructor sets it to 1, SetScaleDataXMinMax keeps the
        /// larger value, and CopyShare and SetDefaultScaleDataXMinMax replace it.
        /// </summary>
        public double m_dbZoomX;

        /// <summary>
        /// 右下角是否有放大缩小按钮
        /// </summary>
        public bool m_bHaveZoomInOutBtn;

        /// <summary>
        /// 是否显示以触发时刻为水平参数的黄线
        /// </summary>
        public bool m_bShowYellowLine;

        /// <summary>
        /// 光标信息
        /// </summary>
        //光标位置的数值
        public double m_dbCursorXValue;
        public long m_nPeakPos; //光标处于波形的、游标行的位置(800*x的范围内)
        public double m_dbCalDelta;

        /// <summary>
        /// 横坐标周波标尺位置与谐波周波数，用于X-Y打开第二通道时确定放大模式
        /// </summary>
        public List<int> m_lstXUnitPos;

        /// <summary>
        /// 内存原始大小，配置文件用于扩放字符图形
        /// </summary>
        public Size m_szOriginSize;
        /// <summary>
        /// Paired with m_szOriginSize. The constructor sets -1 and Size.Empty together to mean that
        /// nothing has been stored yet.
        /// </summary>
        public int m_nOriginIndex;

        /// <summary>
        /// 初始为未最大化：没有保存原始大小和原始位置
        /// </summary>
        private static void SetOriginSizeEntryPoint(MiddleData data)
        {
            data.m_szOriginSize = Size.Empty;
            data.m_nOriginIndex = -1;
        }

        /// <summary>
        /// The constructor sets it to false. Save and Load do not store it.
        /// </summary>
        public bool m_bCursorFourShowPer;

        /// <summary>
        /// 是否显示TrigZero
        /// </summary>
        public bool m_bShowTrigZero;

        /// <summary>
        /// 是否是绝对时刻
        /// </summary>
        public bool m_bShowAbs;

        /// <summary>
        /// Persisted under XML_DRAWREFSPEC, separately from m_RefSpec. The list is saved and loaded
        /// whatever this flag holds.
        /// </summary>
        public bool m_bDrawRefSpec;

        /// <summary>
        /// Each entry holds x and y as double and low and up levels as float. It is stored as one
        /// "x,y,low,up|..." string under XML_REFSPEC.
        /// </summary>
        public List<RefSpec> m_RefSpec;
        /// <summary>
        /// 绘制门限定值曲线
        /// </summary>
        public bool m_DrawThresHoldValue;
        /// <summary>
        /// Same RefSpec type and text format as m_RefSpec, stored under its own XML_THRESHOLD
        /// element.
        /// </summary>
        public List<RefSpec> m_ThresHoldValue;
        /// <summary>
        /// 是否绘制参考线
        /// </summary>
        public bool m_DrawReferenceLine;
        /// <summary>
        /// 参考线数据
        /// </summary>
        public List<ReferenceLine> m_ReferenceLineInfo;

        /// <summary>
        /// 横坐标周波时刻位置不是在时间轴下方，而是像过去那样放在中间
        /// </summary>
        public bool m_bXUnitUnderside;

        /// <summary>
        /// 是否绘制黑色参考线
        /// </summary>
        public bool m_bGuideline;

        /// <summary>
        /// 是否要导出统计信息
        /// </summary>
        public bool m_bExportStatInfo;

        /// <summary>
        /// 一个屏幕的波形的平均宽度,对于矢量图可以用于多余命令的跳跃绘制,作用不大
        /// </summary>
        public int m_nPeakWidth;
        public int m_nPeakHeight;
        #endregion
    }
}
