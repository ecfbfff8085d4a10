/*
 * Holds the display settings of one plotted line: signal and axis types, spectrum and window
 * options, list and statistic toggles, digit counts and refresh settings, plus its own cursor,
 * scale and octave cut-off objects. Save writes each setting under a named XML child and then
 * hands the same node to the cycle machine, cursor and scale, and Load reads the same names back
 * and hands the node on in that same order. CopyData, UseLastCondition and MakeConditionSame each
 * copy a different subset of settings from another Condition. Any cursor copy goes through
 * CopyCursor, which checks the cursor type against what this line's Y signal supports. Clone gives
 * a copy that shares none of the nested objects or the statistic array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ObdeVio;
using Algorithm;

namespace Display {
    public class Condition
    {
        /// <summary>
        /// Element names shared by Save and Load, so renaming one stops Load from finding values
        /// that were saved under the old name.
        /// </summary>
        protected const String XML_ACTIVELINE = "ActiveLine";
        protected const String XML_YSIGNALTYPE = "YSignalType";
        protected const String XML_XSIGNALTYPE = "XSignalType";
        protected const String XML_XSIGNALDATATYPE = "XSignalDataType";
        protected const String XML_YSIGNALDATATYPE = "YSignalDataType";
        protected const String XML_XCALTYPE = "XCalType";
        protected const String XML_YCALTYPE = "YCalType";
        protected const String XML_AXISXEDITTYPE = "AxisXEditType";
        protected const String XML_XTYPE = "XType";
        protected const String XML_YTYPE = "YType";
        protected const String XML_OCTAVETYPE = "OctaveType";
        protected const String XML_WEIGHTTYPE = "WeightType";
        protected const String XML_STARTSAOAMP = "StartSaoAmp";
        protected const String XML_ENDSAOAMP = "EndSaoAmp";
        protected const String XML_SPECTRUMTYPE = "SpectrumType";
        protected const String XML_GRID = "Grid";
        protected const String XML_EVENTMARK = "ShowEventMark";
        protected const String XML_PEAKLIST = "PeakList";
        protected const String XML_FZLIST = "FzList";
        protected const String XML_VALLEYLIST = "ValleyList";
        protected const String XML_STAT = "Stat";
        protected const String XML_STATITEM = "StatItem";
        protected const String XML_HARMONICCOUNT = "HarmonicCount";
        protected const String XML_PEAKCOUNT = "PeakCount";
        protected const String XML_FZ = "Fz";
        protected const String XML_VALLEYCOUNT = "ValleyCount";
        protected const String XML_DIGITSX = "DigitsX";
        protected const String XML_DIGITSY = "DigitsY";
        protected const String XML_WINTYPE = "WinType";
        protected const String XML_XYDRAWTYPE = "XYDrawType";
        protected const String XML_XYSTATTYPE = "XYStatType";
        protected const String XML_XYSTATSPACE = "XYStatSpace";
        protected const String XML_SIDEFREQCOUNT = "SideFreqCursorCount";
        protected const String XML_GEZHI = "Gezhi";
        protected const String XML_REFRESHUNIT = "RefreshUnit";
        protected const String XML_REFRESHSPAN = "RefreshSpan";
        protected const String XML_SHOWXZOOMEDIT = "SHOWXZOOMEDIT";
        private const String XML_AVERAGETYPE = "AverageType";
        protected const String XML_IAZOOMFFTAVE = "IsZoomFFTAve";
        protected const String XML_FFTWEIGHT = "FFTWeight";
        protected const String XML_PULSE = "Pulse";

        /// <summary>
        /// Load forces this to true when the condition belongs to the only line, whatever the XML
        /// holds.
        /// </summary>
        public bool m_bActiveLine;
        public int m_YSignalType;         //Y信号格式(CSD,CPB,FRF...)
        public int m_XSignalType;
        public int m_XDataType;
        public int m_YDataType;
        public CAL_TYPE_X m_nXCalType;
        public SIGNAL_CAL_TYPE m_nYCalType;
        public Display.AXISX_FORMAT_TYPE m_nXEditType;
        public AXIS_X_TYPE m_nXType;
        public AXIS_Y_TYPE m_nYType;
        public XY_DRAWTYPE m_nDrawType;

        public int m_OctaveType;          //Octave方式
        public int m_WeightType;          //计权方式      
        public float m_fltStartSaoAmp;
        public float m_fltEndSaoAmp;
        public float m_fltGezhi;

        public SPECTRUM_TYPE m_SpectrumType;			    //分析谱类型 线性幅值谱、线性功率谱、自功率谱、幅值倒谱

        public int m_nWinType;                        //窗类型

        public CURSOR m_Cursor;                                 //光标信息       
        public Scale m_Scale;                         //坐标显示百分比信息        
        public CycleMachine m_CycleMachine;                   //倍频程下截频信息
        public bool m_bGrid;                          //是否有网格   

        public bool m_bShowEventMark;
        public bool m_bPeakList;
        public bool m_bFzList;
        public bool m_bValleyList;
        public bool m_bStat;                          //统计开关
        /// <summary>
        /// One flag per entry of ViewDefine.StatItemName, sized in the constructor; stored in XML
        /// as a single comma-separated string.
        /// </summary>
        public bool[] m_bStatItem;

        public int m_nHarmonicCount;
        public int m_nSideFreqCount;                  //每一边频带个数
        public int m_nPeakCount;
        public float m_nFz;
        public int m_nValleyCount;
        public int m_nDigitsX;
        /// <summary>
        /// Static, so shared by every Condition; Load overwrites each instance's m_nDigitsX and
        /// m_nDigitsY with these after reading the saved values.
        /// </summary>
        public static int m_sDigitX = 3;
        public static int m_sDigitY = 3;
        public int m_nDigitsY;
        public int m_nStatType;
        public double m_dbStatSpace;
        public String m_sRefreshUnit;                         //刷新间隔单位(秒,分)
        public int m_nRefreshSpan;                            //刷新间隔时间 
        public bool m_bShowXZoomEdit;
        public Algorithm.AVERAGE_TYPE m_AVERAGE_TYPE;						//平均方式

        public int m_IsZoomFFTAverage;
        public int m_nFFTWeight;
        public int m_nPulse;
        public int m_CalibrationType;

        /// <summary>
        /// 创建光标、坐标缩放、倍频程截频信息和统计项(每个统计项名称一项)
        /// </summary>
        public Condition()
        {
            m_Cursor = new CURSOR();
            m_Scale = new Scale();
            m_CycleMachine = new CycleMachine();
            // MakeConditionSame copies ViewDefine.StatItemName.Length flags and UseLastCondition
            // indexes the source by this array's length, so both depend on every instance's array
            // having this length.
            m_bStatItem = new bool[ViewDefine.StatItemName.Length];
        }

        /// <summary>
        /// The result depends only on the cycle machine's Bode show type: 0 gives true and any
        /// other value gives false.
        /// </summary>
        public bool IsBodeShowRenneliaValue()
        {
            if (m_CycleMachine.m_nBodeShowType == 0)//VB显示方式
                return true;
            else
                return false;            
        }
        /// <summary>
        /// Enum fields are written as their int values so that Load can read an int and cast it
        /// back; the nested objects write into this same node rather than into child elements of
        /// their own.
        /// </summary>
        public void Save(XmlElement node)
        {
            node.AddChild(XML_ACTIVELINE, this.m_bActiveLine);
            node.AddChild(XML_YSIGNALTYPE, this.m_YSignalType);
            node.AddChild(XML_XSIGNALTYPE, this.m_XSignalType);
            node.AddChild(XML_XSIGNALDATATYPE, this.m_XDataType);
            node.AddChild(XML_YSIGNALDATATYPE, this.m_YDataType);
            node.AddChild(XML_XCALTYPE, (int)m_nXCalType);
            node.AddChild(XML_YCALTYPE, (int)m_nYCalType);
            node.AddChild(XML_AXISXEDITTYPE, (int)m_nXEditType);
            node.AddChild(XML_XTYPE, (int)m_nXType);
            node.AddChild(XML_YTYPE, (int)m_nYType);
            node.AddChild(XML_WINTYPE, this.m_nWinType);
            node.AddChild(XML_STARTSAOAMP, this.m_fltStartSaoAmp);
            node.AddChild(XML_ENDSAOAMP, this.m_fltEndSaoAmp);
            node.AddChild(XML_OCTAVETYPE, this.m_OctaveType);
            node.AddChild(XML_WEIGHTTYPE, this.m_WeightType);
            node.AddChild(XML_SPECTRUMTYPE, (int)m_SpectrumType);
            node.AddChild(XML_PULSE, m_nPulse);
            node.AddChild(XML_GRID, m_bGrid);
            node.AddChild(XML_EVENTMARK, m_bShowEventMark);
            node.AddChild(XML_PEAKLIST, this.m_bPeakList);
            node.AddChild(XML_VALLEYLIST, this.m_bValleyList);
            node.AddChild(XML_FZLIST, this.m_bFzList);
            node.AddChild(XML_STAT, this.m_bStat);
            node.AddChild(XML_GEZHI, this.m_fltGezhi);

            // Joins the flags with commas and no trailing comma, for example three items true,
            // false, true give "True,False,True"; an empty array writes an empty string.
            String sValue = "";
            for (int i = 0; i < m_bStatItem.Length; i++)
            {
                sValue += m_bStatItem[i].ToString();
                if (i != m_bStatItem.Length - 1)
                {
                    sValue += ",";
                }
            }
            node.AddChild(XML_STATITEM, sValue);

            node.AddChild(XML_HARMONICCOUNT, this.m_nHarmonicCount);
            node.AddChild(XML_PEAKCOUNT, this.m_nPeakCount);
            node.AddChild(XML_VALLEYCOUNT, this.m_nValleyCount);
            node.AddChild(XML_FZ, this.m_nFz);

            node.AddChild(XML_DIGITSX, this.m_nDigitsX);
            node.AddChild(XML_DIGITSY, this.m_nDigitsY);
            node.AddChild(XML_XYDRAWTYPE, (int)m_nDrawType);
            node.AddChild(XML_XYSTATTYPE, this.m_nStatType);
            node.AddChild(XML_XYSTATSPACE, this.m_dbStatSpace);
            node.AddChild(XML_SIDEFREQCOUNT, this.m_nSideFreqCount);
            node.AddChild(XML_REFRESHUNIT, this.m_sRefreshUnit);
            node.AddChild(XML_REFRESHSPAN, this.m_nRefreshSpan);
            node.AddChild(XML_SHOWXZOOMEDIT, this.m_bShowXZoomEdit);
            node.AddChild(XML_AVERAGETYPE, (int)m_AVERAGE_TYPE);
            node.AddChild(XML_IAZOOMFFTAVE, m_IsZoomFFTAverage);
            node.AddChild(XML_FFTWEIGHT, m_nFFTWeight);

            m_CycleMachine.Save(node);
            m_Cursor.Save(node);
            m_Scale.Save(node);
        }
        /// <summary>
        /// totalLine is the number of lines in the view; with exactly one line the active flag is
        /// not read from the XML but set to true.
        /// </summary>
        public void Load(XmlNode node, int totalLine)
        {
            int nValue = 0;
            String value;
            String[] items;

            if (totalLine == 1)
            {
                m_bActiveLine = true;
            }
            else
            {
                node.GetValue(XML_ACTIVELINE, ref m_bActiveLine);
            }

            node.GetValue(XML_YSIGNALTYPE, ref m_YSignalType);
            node.GetValue(XML_XSIGNALTYPE, ref m_XSignalType);
            node.GetValue(XML_XSIGNALDATATYPE, ref m_XDataType);
            node.GetValue(XML_YSIGNALDATATYPE, ref m_YDataType);

            // Each enum is read into the shared int and cast; a C# cast does not check that the
            // int names a defined member, so unknown numbers pass through unchanged.
            node.GetValue(XML_XCALTYPE, ref nValue);
            m_nXCalType = (CAL_TYPE_X)nValue;

            node.GetValue(XML_YCALTYPE, ref nValue);
            m_nYCalType = (SIGNAL_CAL_TYPE)nValue;

            node.GetValue(XML_AXISXEDITTYPE, ref nValue);
            m_nXEditType = (AXISX_FORMAT_TYPE)nValue;

            node.GetValue(XML_XTYPE, ref nValue);
            m_nXType = (AXIS_X_TYPE)nValue;

            node.GetValue(XML_YTYPE, ref nValue);
            m_nYType = (AXIS_Y_TYPE)nValue;

            node.GetValue(XML_OCTAVETYPE, ref m_OctaveType);  //倍频程方式

            node.GetValue(XML_WEIGHTTYPE, ref m_WeightType);
            node.GetValue(XML_WINTYPE, ref m_nWinType);

            node.GetValue(XML_SPECTRUMTYPE, ref nValue);
            m_SpectrumType = (SPECTRUM_TYPE)nValue;

            node.GetValue(XML_GRID, ref m_bGrid);
            node.GetValue(XML_EVENTMARK, ref m_bShowEventMark);

            node.GetValue(XML_PEAKLIST, ref m_bPeakList);
            node.GetValue(XML_FZLIST, ref m_bFzList);
            node.GetValue(XML_VALLEYLIST, ref m_bValleyList);

            node.GetValue(XML_STAT, ref m_bStat);

            node.GetValue(XML_STARTSAOAMP, ref m_fltStartSaoAmp);
            node.GetValue(XML_ENDSAOAMP, ref m_fltEndSaoAmp);
            node.GetValue(XML_PULSE, ref m_nPulse);

            // Parsing stops at the shorter of the saved list and the array. For example,
            // "True,False" with four items sets item 0 true and item 1 false and leaves items 2
            // and 3 as they were.
            value = "";
            node.GetValue(XML_STATITEM, ref value);
            items = value.Split(',');
            for (int i = 0; i < items.Length && i < m_bStatItem.Length; i++)
            {
                // TryParse ignores letter case, and on text it cannot parse it writes false into
                // the flag.
                Boolean.TryParse(items[i], out m_bStatItem[i]);
            }

            node.GetValue(XML_HARMONICCOUNT, ref m_nHarmonicCount);
            node.GetValue(XML_PEAKCOUNT, ref m_nPeakCount);
            node.GetValue(XML_FZ, ref m_nFz);

            {
                node.GetValue(XML_VALLEYCOUNT, ref m_nValleyCount);
                node.GetValue(XML_DIGITSX, ref m_nDigitsX);
                node.GetValue(XML_DIGITSY, ref m_nDigitsY);
                // The digit values read just above are replaced by the static defaults, so the
                // saved digits never survive a load.
                m_nDigitsX = m_sDigitX;
                m_nDigitsY = m_sDigitY;

                int nDrawType = 0;
                node.GetValue(XML_XYDRAWTYPE, ref nDrawType);
                m_nDrawType = (XY_DRAWTYPE)nDrawType;

                node.GetValue(XML_XYSTATTYPE, ref m_nStatType);
                node.GetValue(XML_XYSTATSPACE, ref m_dbStatSpace);
                node.GetValue(XML_SIDEFREQCOUNT, ref m_nSideFreqCount);
                node.GetValue(XML_GEZHI, ref m_fltGezhi);
                node.GetValue(XML_REFRESHUNIT, ref m_sRefreshUnit);
                node.GetValue(XML_REFRESHSPAN, ref m_nRefreshSpan);
                node.GetValue(XML_SHOWXZOOMEDIT, ref m_bShowXZoomEdit);

                int nAverageType = 0;
                node.GetValue(XML_AVERAGETYPE, ref nAverageType);
                m_AVERAGE_TYPE = (Algorithm.AVERAGE_TYPE)nAverageType;

                node.GetValue(XML_IAZOOMFFTAVE, ref m_IsZoomFFTAverage);
                node.GetValue(XML_FFTWEIGHT, ref m_nFFTWeight);
            }

            // Same order as in Save; the nested objects read from the same node as this class.
            m_CycleMachine.Load(node);            //倍频程下截频信息  
            m_Cursor.Load(node);
            m_Scale.Load(node);
        }

        /// <summary>
        /// Copies the analysis settings (signal and data types, spectrum, window, weighting, sweep
        /// amplitudes, averaging, digits, octave data) but not the axis types, scale or list
        /// toggles. The cursor is copied last because CopyCursor checks support against the Y
        /// signal and data types that were just copied.
        /// </summary>
        public void CopyData(Condition condition)
        {
            m_YSignalType = condition.m_YSignalType;
            m_YDataType = condition.m_YDataType;
            m_nYCalType = condition.m_nYCalType;
            m_SpectrumType = condition.m_SpectrumType;
            m_nWinType = condition.m_nWinType;
            m_XSignalType = condition.m_XSignalType;
            m_WeightType = condition.m_WeightType;
            m_fltStartSaoAmp = condition.m_fltStartSaoAmp;
            m_nPulse = condition.m_nPulse;
            m_fltEndSaoAmp = condition.m_fltEndSaoAmp;
            m_XDataType = condition.m_XDataType;
            m_bGrid = condition.m_bGrid;
            m_nDigitsY = condition.m_nDigitsY;
            m_CycleMachine.CopyData(condition.m_CycleMachine);
            m_AVERAGE_TYPE = condition.m_AVERAGE_TYPE;
            m_fltGezhi = condition.m_fltGezhi;
            m_IsZoomFFTAverage = condition.m_IsZoomFFTAverage;
            m_nFFTWeight = condition.m_nFFTWeight;
            m_OctaveType = condition.m_OctaveType;
            m_nDigitsX = condition.m_nDigitsX;
            CopyCursor(condition);
        }

        /// <summary>
        /// The user-select flag is always taken from the source. The cursor type is copied only if
        /// the list for this line's Y signal and data type contains it; otherwise the last
        /// supported type is used. For example, with support {A, B, C} and a source cursor D the
        /// cursor becomes C. An empty support list would make the index -1 and throw.
        /// </summary>
        private void CopyCursor(Condition condition)
        {
            m_Cursor.m_bUserSelect = condition.m_Cursor.m_bUserSelect;
            List<CURSOR_TYPE> support = CURSOR.GetSignalSupportCursorType(m_YSignalType, m_YDataType);
            CURSOR_TYPE CursorType = condition.m_Cursor.GetCursorType();
            if (!support.Contains(CursorType))
            {
                m_Cursor.ChangeCursorType(support[support.Count - 1]);
            }
            else
            {
                m_Cursor.CopyCursor(condition.m_Cursor);
            }
        }
        /// <summary>
        /// Decided by the Y signal type. Types 1, 3 to 7, 9, 10, 58, 63 and 74 give true, while
        /// types 8, 180, 182 and 183 give false. Every other type, including 2 and 11 to 57 through
        /// the default case, gives true only when m_YDataType is 0. For example, type 20 with data
        /// type 1 gives false.
        /// </summary>
        public bool IsCanUseDelta()
        {
            bool bCan = false;
            int nType = this.m_YSignalType;
            if (nType <= 58)
            {
                switch (nType)
                {
                    case 1:
                        bCan = true;
                        break;
                    case 3:
                        bCan = true;
                        break;
                    case 4:
                        bCan = true;
                        break;
                    case 5:
                        bCan = true;
                        break;
                    case 6:
                        bCan = true;
                        break;
                    case 7:
                        bCan = true;
                        break;
                    // Type 8 stays false even when the data type is 0, unlike the default case.
                    case 8:
                        break;
                    case 9:
                        bCan = true;
                        break;
                    case 10:
                        bCan = true;
                        break;
                    case 58:
                        bCan = true;
                        break;
                    // Types up to 58 that no case lists fall back to the same data-type test as
                    // the types above 58.
                    default:
                        if (m_YDataType == 0)
                        {
                            bCan = true;
                        }
                        else
                        {
                            bCan = false;
                        }
                        break;
                }
            }
            else if (nType == 63 || nType == 74)
            {
                bCan = true;
            }
            else if (nType == 180 || nType == 182 || nType == 183)
            {
                bCan = false;
            }
            else if (m_YDataType == 0)
            {
                bCan = true;
            }
            else
            {
                bCan = false;
            }
            return bCan;
        }
        /// <summary>
        /// Nothing changes when either source or custom is null. For each group, a set custom flag
        /// keeps this line's own value and a clear flag takes the source's value.
        /// </summary>
        public void UseLastCondition(Condition source, UseLineCustom custom)
        {
            if (source == null)
                return;

            if (custom != null)
            {
                if (!custom.m_bCustomCursor)
                {
                    // CopyCursor overwrites m_bUserSelect with the source's flag, so this line's
                    // own flag is saved first and restored after the copy.
                    bool bUserSelect = m_Cursor.m_bUserSelect;
                    CopyCursor(source);
                    m_Cursor.m_bUserSelect = bUserSelect;
                }

                if (!custom.m_bCustomXScale)
                {
                    // Only the scale type is taken from the source, through ChangeXScaleType, not
                    // the whole Scale object.
                    m_Scale.ChangeXScaleType(source.m_Scale.m_nXScaleType);
                }

                if (!custom.m_bCustomYScale)
                {
                    m_Scale.ChangeYScaleType(source.m_Scale.m_nYScaleType);
                }

                if (!custom.m_bCustomStat)
                {
                    // Indexes the source by this array's length, so a shorter source array would
                    // throw.
                    for (int i = 0; i < m_bStatItem.Length; i++)
                    {
                        m_bStatItem[i] = source.m_bStatItem[i];
                    }
                }

                // The on/off switch and the count are copied together so that the list and its
                // length stay consistent.
                if (!custom.m_bCustomPeakList)
                {
                    m_bPeakList = source.m_bPeakList;
                    m_nPeakCount = source.m_nPeakCount;
                }

                if (!custom.m_bCustomFzList)
                {
                    m_bFzList = source.m_bFzList;
                    m_nFz = source.m_nFz;
                }

                if (!custom.m_bCustomValleyList)
                {
                    m_bValleyList = source.m_bValleyList;
                    m_nValleyCount = source.m_nValleyCount;
                }

                // Copies the instance digits, not the static defaults that Load applies.
                if (!custom.m_bCustomDigits)
                {
                    m_nDigitsX = source.m_nDigitsX;
                    m_nDigitsY = source.m_nDigitsY;
                }

                if (!custom.m_bCustomXType)
                {
                    m_nXType = source.m_nXType;
                }

                if (!custom.m_bCustomYType)
                {
                    m_nYType = source.m_nYType;
                }

                if (!custom.m_bCustomCalXType)
                {
                    m_nXCalType = source.m_nXCalType;
                }
            }
        }
        /// <summary>
        /// Copies the display options without any condition. The axis types are copied only when
        /// MiddleData.m_bVATest is false, and the cursor only when bCursorSame is true, through the
        /// same support check as CopyData.
        /// </summary>
        public void MakeConditionSame(Condition condition, Boolean bCursorSame)
        {
            m_nXCalType = condition.m_nXCalType;

            if (!MiddleData.m_bVATest)
            {
                m_nXType = condition.m_nXType;
                m_nYType = condition.m_nYType;
            }

            if (bCursorSame)
            {
                CopyCursor(condition);
            }

            m_bGrid = condition.m_bGrid;
            m_bPeakList = condition.m_bPeakList;
            m_nPeakCount = condition.m_nPeakCount;
            m_bValleyList = condition.m_bValleyList;
            m_nValleyCount = condition.m_nValleyCount;
            m_bFzList = condition.m_bFzList;
            m_bShowEventMark = condition.m_bShowEventMark;
            m_nDigitsX = condition.m_nDigitsX;
            m_nDigitsY = condition.m_nDigitsY;
            m_bStat = condition.m_bStat;
            m_nHarmonicCount = condition.m_nHarmonicCount;
            m_nSideFreqCount = condition.m_nSideFreqCount;

            // Copies exactly ViewDefine.StatItemName.Length flags; it throws if either array is
            // shorter than that.
            Array.Copy(condition.m_bStatItem, m_bStatItem, ViewDefine.StatItemName.Length);
        }
        /// <summary>
        /// MemberwiseClone copies the value fields and the string reference. The nested objects and
        /// the statistic array are then replaced, so the clone does not hold the original's
        /// references.
        /// </summary>
        public Condition Clone()
        {
            Condition condition = (Condition)this.MemberwiseClone();
            condition.m_Cursor = m_Cursor.Clone();

            condition.m_Scale = m_Scale.Clone();
            condition.m_CycleMachine = (CycleMachine)m_CycleMachine.Clone();

            // A new array filled element by element, so toggling a statistic on the clone leaves
            // the original's flags unchanged.
            condition.m_bStatItem = new bool[m_bStatItem.Length];
            for (int i = 0; i < m_bStatItem.Length; i++)
            {
                condition.m_bStatItem[i] = m_bStatItem[i];
            }
            return condition;
        }
    }
}
