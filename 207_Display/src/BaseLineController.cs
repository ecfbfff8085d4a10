/*
 * Manages one waveform line by routing UI commands to its state and calculators and producing the
 * data and colours used for drawing and for outgoing signals. The constructor creates the state
 * objects: area, graph attributes, conditions, coordinate data, information, pixel positions,
 * control state and the outgoing signal list. The calculators (line-area calculation, coordinate
 * and pixel data offers, information calculation, drawing, data processing) must be assigned from
 * outside before the methods that use them run. ReceiveOperate switches on a command's operation
 * id, changes that shared state and returns whether a redraw is needed. Recalculation runs in
 * stages: fetch coordinate data, then min/max and the peak, valley, Fz and statistics lists, then
 * pixel data. A separate path pushes the line's Y data to outgoing signals.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Algorithm;

namespace Display
{
    /// <summary>
    /// 一条曲线控制类，包含对这条曲线的数据采样、数据缩放、数据处理、数据显示。包含对这条曲线的鼠标事件的处理。
    /// 波形显示必须要数据，没有数据不能显示波形。
    /// </summary>
    public class BaseLineController
    {
        #region 变量
        public const string XML_LINECONTROLLER = "LineController";

        /// <summary>
        /// Raised only by operation 122, after the Y-axis condition has removed its label notes;
        /// the null check lets the operation run when nobody subscribes.
        /// </summary>
        public event Action EventDelNote; //删除同名标记后触发
        
        /// <summary>
        /// These protected state objects are created in the constructor and not replaced anywhere
        /// in this class, so each getter below returns the same instance for the controller's whole
        /// life.
        /// </summary>
        protected SingleLineArea m_SingleLineArea;     //波形位置参数
        protected GraphAttribute m_GraphAttribute;                     //绘图属性
        protected Condition m_Condition;                               //全局状态条件
        protected OriginDataCondition m_OriginDataCondition;          //原始数据状态条件
        protected LineCoordData m_LineCoordData;
        protected Information m_Information;                           //波形显示文字描述
        protected PelsPosition m_PelsPosition;
        protected ControlStat m_ControlStat;

        /// <summary>
        /// None of these public components is created by the constructor, so they stay null until
        /// assigned from outside; some methods test them for null and skip their work, while
        /// others, such as several ReceiveOperate branches and the getters that reach into
        /// m_PelsDataOffer, dereference them directly.
        /// </summary>
        public IMatchCondition m_MatchCondition;
        public CalLineArea m_CalLineArea;                             //波形视图参数计算
        public CoordDataOffer m_CoordDataOffer;                   //坐标数据获取 
        public CalInformation m_CalInformation;
        public PelsDataOffer m_PelsDataOffer;                     //显示数据计算
        public DrawGraph m_DrawGraph;                             //波形视图显示
        public OperateRespond m_OperateRespond;                     //响应操作事件
        public SingleLineDP m_SingleLineDP;
        public SampleDataProcessor m_SampleDataProcessor;             //对该路通道样本数据处理

        /// <summary>
        /// Starts empty; FireOutSignalDataChange refills each signal's buffer from this line's Y
        /// data, and RestOutSignalColor recolours the signals whose serial number matches this
        /// line.
        /// </summary>
        public List<Signal> m_lstOutSignal; //发送到外部的Singlay
        #endregion

        #region 构造函数
        /// <summary>
        /// Only the state objects and the operation responder are built here; the calculation and
        /// drawing components are left null for the caller to attach.
        /// </summary>
        public BaseLineController()
        {
            m_SingleLineArea = new SingleLineArea();
            m_GraphAttribute = new GraphAttribute();
            m_Condition = new Condition();
            m_OriginDataCondition = new OriginDataCondition();
            m_LineCoordData = new LineCoordData();
            m_Information = new Information();
            m_PelsPosition = new PelsPosition();
            m_ControlStat = new ControlStat();
            m_lstOutSignal = new List<Signal>();
            m_OperateRespond = new OperateRespond();
            // Gives the coordinate data the position object held by the origin-data condition,
            // which both referenced objects must already exist for, so this assignment has to come
            // after both are constructed.
            m_LineCoordData.m_Position = m_OriginDataCondition.m_Position;
        }

        #endregion

        #region get方法

        /// <summary>
        /// 获取一条线，相关坐标系相关信息类
        /// </summary>
        /// <returns>一条线，相关坐标系相关信息类</returns>
        public SingleLineArea GetLineArea()
        {
            return m_SingleLineArea;
        }

        /// <summary>
        /// 获取绘图属性
        /// </summary>
        /// <returns></returns>
        public GraphAttribute GetGraphAttribute()
        {
            return m_GraphAttribute;
        }

        /// <summary>
        /// 获取全局状态条件
        /// </summary>
        /// <returns></returns>
        public Condition GetCondition()
        {
            return m_Condition;
        }

        /// <summary>
        /// 获取原始数据状态条件
        /// </summary>
        /// <returns></returns>
        public OriginDataCondition GetOriginDataCondition()
        {
            return m_OriginDataCondition;
        }

        public LineCoordData GetLineCoordData()
        {
            return m_LineCoordData;
        }

        /// <summary>
        /// 获取Information类
        /// </summary>
        /// <returns></returns>
        public Information GetInformation()
        {
            return m_Information;
        }

        public PelsPosition GetPelsPosition()
        {
            return m_PelsPosition;
        }

        public ControlStat GetControlStat()
        {
            return m_ControlStat;
        }

        /// <summary>
        /// 获取光标
        /// </summary>
        /// <returns></returns>
        public CURSOR GetCursor()
        {
            return m_Condition.m_Cursor;
        }

        /// <summary>
        /// 获取CalInformation类
        /// </summary>
        /// <returns></returns>
        public CalInformation GetCalInformation()
        {
            return m_CalInformation;
        }

        /// <summary>
        /// 获取PelsDataOffer类
        /// </summary>
        /// <returns></returns>
        public PelsDataOffer GetPelsDataOffer()
        {
            return m_PelsDataOffer;
        }

        /// <summary>
        /// 获取坐标数据提供类
        /// </summary>
        /// <returns></returns>
        public CoordDataOffer GetCoordDataOffer()
        {
            return m_CoordDataOffer;
        }

        /// <summary>
        /// 获取绘图类
        /// </summary>
        /// <returns></returns>
        public DrawGraph GetDrawGraph()
        {
            return m_DrawGraph;
        }

        /// <summary>
        /// 获取X轴像素计算类
        /// </summary>
        /// <returns></returns>
        public CalXPels GetCalXPels()
        {
            // Reaches through the pixel data offer, so m_PelsDataOffer must be assigned before
            // this is called.
            return m_PelsDataOffer.m_CalXPels;
        }

        /// <summary>
        /// 获取Y轴像素计算类
        /// </summary>
        /// <returns></returns>
        public CalYPels GetCalYPels()
        {
            // Like GetCalXPels, this requires m_PelsDataOffer to be set.
            return m_PelsDataOffer.m_CalYPels;
        }

        /// <summary>
        /// 获取OperateRespond类
        /// </summary>
        /// <returns></returns>
        public OperateRespond GetOperateRespond()
        {
            return m_OperateRespond;
        }

        public List<NoteMark> GetNoteList()
        {
            // Notes belong to the Y-axis data condition; operations 120 to 123 add and remove
            // entries there, and ReCalNoteSize walks this same list.
            return m_OriginDataCondition.m_YAxisDataCondition.GetNoteList();
        }
        #endregion

        #region ReceiveOperate

        /// <summary>
        /// 接收操作消息
        /// </summary>
        /// <param name="cmd">操作消息</param>
        public virtual bool ReceiveOperate(Command cmd)
        {
            // Starts false, so an unknown operation id, or a branch that rejects its parameter
            // before setting the flag, tells the caller nothing changed. Some branches set it to
            // true before an early return, so their guard still asks for a redraw.
            bool bRedraw = false;

            switch (cmd.m_OperateID)
            {
                case 0:
                    // Operation 0 is handled entirely by the line-area calculator, and its result
                    // becomes the redraw flag.
                    bRedraw = m_CalLineArea.ReceiveOperate(cmd);
                    break;
                case 6: //冻结数据
                    {
                        bRedraw = true;
                        bool bFreeze = (bool)cmd.m_wParam;
                        // The same flag goes to both axis conditions, so X and Y data are frozen
                        // or released together.
                        m_OriginDataCondition.m_XAxisDataCondition.m_bFreeze = bFreeze;
                        m_OriginDataCondition.m_YAxisDataCondition.m_bFreeze = bFreeze;
                    }
                    break;
                case 10: //显示光标值
                    {
                        // A parameter that is not a bool leaves the flag unchanged and returns
                        // false.
                        if (!(cmd.m_wParam is bool))
                        {
                            return bRedraw;
                        }
                        bRedraw = true;
                        m_PelsPosition.m_bShowCursorValue = (bool)cmd.m_wParam;
                    }
                    break;
                case 103: //X轴类型
                    if (!(cmd.m_wParam is int))
                    {
                        return bRedraw;
                    }
                    // The parameter must arrive as a boxed int; it is then cast to the X-axis
                    // enum.
                    m_Condition.m_nXType = (AXIS_X_TYPE)cmd.m_wParam;
                    bRedraw = true;
                    break;
                case 104: //Y轴类型
                    if (!(cmd.m_wParam is int))
                    {
                        return bRedraw;
                    }
                    // When the Y signal type is 100 the axis is forced to percent, and the
                    // requested type is ignored, although a redraw is still reported.
                    if (m_Condition.m_YSignalType == 100)
                    {
                        m_Condition.m_nYType = AXIS_Y_TYPE.AXIS_YTYPE_PERCENT;
                    }
                    else
                    {
                        m_Condition.m_nYType = (AXIS_Y_TYPE)cmd.m_wParam;
                    }
                    bRedraw = true;
                    break;
                case 105: //X轴计算类型
                    // Accepts either a boxed int or a boxed CAL_TYPE_X; any other type leaves the
                    // calculation type alone and returns false.
                    if (cmd.m_wParam is int)
                    {
                        m_Condition.m_nXCalType = (CAL_TYPE_X)cmd.m_wParam;
                        bRedraw = true;
                    }
                    else if (cmd.m_wParam is CAL_TYPE_X)
                    {
                        m_Condition.m_nXCalType = (CAL_TYPE_X)cmd.m_wParam;
                        bRedraw = true;
                    }
                    break;
                case 106: //Y轴计算类型
                    if (!(cmd.m_wParam is int))
                    {
                        return bRedraw;
                    }
                    // The calculation type is only changed for Y signal types 26, 39 and 156; for
                    // any other signal type the command is accepted but nothing changes and false
                    // is returned.
                    if (m_Condition.m_YSignalType == 26 || m_Condition.m_YSignalType == 39 || m_Condition.m_YSignalType == 156)
                    {
                        m_Condition.m_nYCalType = (SIGNAL_CAL_TYPE)cmd.m_wParam;
                        bRedraw = true;
                    }
                    break;
                case 107: //X轴显示格式
                    {
                        if (!(cmd.m_wParam is int || cmd.m_wParam is AXISX_FORMAT_TYPE))
                        {
                            return bRedraw;
                        }
                        m_Condition.m_nXEditType = (AXISX_FORMAT_TYPE)cmd.m_wParam;

                        // After the format changes, the X value pixels and the cursor value are
                        // recomputed so that axis labels and cursor readouts use the new format;
                        // if those calculators are missing, only the format is stored, but a
                        // redraw is still requested.
                        if (m_PelsDataOffer.m_CalCoordValuePels != null && m_PelsDataOffer.m_CalCoordValuePels.m_CalXValuePels != null)
                        {
                            m_PelsDataOffer.m_CalCoordValuePels.m_CalXValuePels.GetXValuePels();
                            m_PelsDataOffer.CalculateCursorValue();
                        }
                        bRedraw = true;
                    }
                    break;
                case 108: //激活线
                    {
                        if (!(cmd.m_wParam is int))
                        {
                            return bRedraw;
                        }
                        bRedraw = true;
                        int nActiveIndex = (int)cmd.m_wParam;

                        if (m_SingleLineArea.GetLineIndex() == nActiveIndex)
                        {
                            m_Condition.m_bActiveLine = true;
                        }
                        else
                        {
                            m_Condition.m_bActiveLine = false;
                        }
                    }
                    break;
                case 109: //改变光标类型
                    {
                        bRedraw = true;
                        CURSOR_TYPE cursorType = (CURSOR_TYPE)cmd.m_wParam;

                        // The requested type is checked against the cursor types supported for the
                        // current Y signal and data type; if it is not in that list, the first
                        // supported type is used. The cursor positions are then reset to defaults
                        // spread over the current screen data count.
                        List<CURSOR_TYPE> lstCursorType = CURSOR.GetSignalSupportCursorType(m_Condition.m_YSignalType, m_Condition.m_YDataType);
                        bool bCanAddEx = false;
                        int nIndex = 0;
                        while (nIndex < lstCursorType.Count)
                        {
                            if (lstCursorType[nIndex] == cursorType)
                            {
                                bCanAddEx = true;
                                break;
                            }
                            nIndex++;
                        }
                        if (bCanAddEx == false)
                        {
                            cursorType = lstCursorType[0];
                        }

                        GetCursor().ChangeCursorType(cursorType);
                        GetCursor().SetDefaultCursorPos(m_OriginDataCondition.m_Position.ScreenDataCount);
                    }
                    break;
                case 110: //切换活动光标
                    bRedraw = true;
                    // The parameter is the index of the cursor to make active.
                    GetCursor().ChangeActiveCursor((int)cmd.m_wParam);
                    break;
                case 111: //Y轴刻度类型
                    {
                        int nScaleType = (int)cmd.m_wParam;
                        m_Condition.m_Scale.ChangeYScaleType((SCALE_TYPE)nScaleType);
                        bRedraw = true;
                    }
                    break;
                case 112: //X轴刻度类型
                    {
                        int nScaleType = (int)cmd.m_wParam;
                        m_Condition.m_Scale.ChangeXScaleType((SCALE_TYPE)nScaleType);
                        bRedraw = true;
                    }
                    break;
                case 114: //X轴放大
                    bRedraw = true;
                    // Zooming needs the line data processor; without one the zoom is skipped, but
                    // a redraw is still reported.
                    if (m_SingleLineDP != null)
                    {
                        m_SingleLineDP.XCoordBlowUp();
                    }
                    break;
                case 115: //X轴缩小
                    bRedraw = true;
                    if (m_SingleLineDP != null)
                    {
                        m_SingleLineDP.XCoordCompress();
                    }
                    break;
                case 116: //Y轴放大
                    bRedraw = true;
                    if (m_SingleLineDP != null)
                    {
                        m_SingleLineDP.YCoordBlowUp();
                    }
                    break;
                case 117: //Y轴缩小
                    bRedraw = true;
                    if (m_SingleLineDP != null)
                    {
                        m_SingleLineDP.YCoordCompress();
                    }
                    break;
                case 120: //添加自动标记
                    {
                        // When the direction flag is set, no note is added and false is returned.
                        if (m_PelsPosition.m_bDirection)
                        {
                            return bRedraw;
                        }
                        bRedraw = true;
                        NoteMark stNote = new NoteMark();
                        stNote.m_NoteType = NOTE_TYPE.NOTE_POS;

                        // The note's position is absolute: screen start plus the active cursor's
                        // offset on screen, e.g. start 1000 with cursor offset 25 gives 1025. With
                        // no cursors the method returns true but adds nothing.
                        long pos = m_OriginDataCondition.m_Position.ScreenStartPos;
                        if (GetCursor().GetCursorCount() == 0)
                        {
                            return bRedraw;
                        }
                        pos += GetCursor().GetActiveCursorPos();
                        // The active cursor's coordinate and pixel values are stored on the note
                        // together with its position.
                        stNote.m_dpCoordValue = GetCursor().GetActiveCoordValue();
                        stNote.m_ipPelsValue = GetCursor().GetActiveCursorPels();

                        // Position notes get fixed prompt text; label notes from operation 121 get
                        // the cursor's values instead.
                        stNote.m_NoteText = "Input note here with double mouse click!";
                        stNote.m_NotePos = pos;
                        m_OriginDataCondition.m_YAxisDataCondition.AddNote(stNote);
                    }
                    break;
                case 121: //添加指定的用户标记
                    {
                        if (m_PelsPosition.m_bDirection)
                        {
                            return bRedraw;
                        }
                        bRedraw = true;
                        NoteMark stnote = new NoteMark();
                        stnote.m_NoteType = NOTE_TYPE.NOTE_LABEL;

                        // Same position rule as operation 120: screen start plus the active cursor
                        // offset, and nothing is added when there is no cursor.
                        long pos = m_OriginDataCondition.m_Position.ScreenStartPos;
                        if (GetCursor().GetCursorCount() == 0)
                        {
                            return bRedraw;
                        }
                        pos += GetCursor().GetActiveCursorPos();
                        stnote.m_dpCoordValue = GetCursor().GetActiveCoordValue();
                        stnote.m_ipPelsValue = GetCursor().GetActiveCursorPels();
                        // The label text is "X:" and "Y:" followed by the cursor's coordinate
                        // values, formatted by the cursor-value string formatters with the
                        // configured X and Y decimal digits, and separated by a newline.
                        string xx = "";
                        string yy = "";
                        xx = m_PelsDataOffer.m_CalCursorValue.m_GetCursorValue.m_GetStringX.GetValue(stnote.m_dpCoordValue.x, m_Condition.m_nDigitsX, 0);
                        yy = m_PelsDataOffer.m_CalCursorValue.m_GetCursorValue.m_GetStringY.GetValue(stnote.m_dpCoordValue.y, m_Condition.m_nDigitsY, 0);
                        stnote.m_NoteText = "X:" + xx + "\nY:" + yy;
                        stnote.m_NotePos = pos;
                        m_OriginDataCondition.m_YAxisDataCondition.AddNote(stnote);
                    }
                    break;
                case 122: //删除相同名称的标记
                    {
                        bRedraw = true;
                        // Only label notes are removed here, and subscribers to EventDelNote are
                        // then notified; operation 123 removes position notes instead.
                        m_OriginDataCondition.m_YAxisDataCondition.DelLabelNote();
                        if (EventDelNote != null)
                        {
                            EventDelNote();
                        }
                    }
                    break;
                case 123: //删除光标相同指定位置的用户标记
                    {
                        bRedraw = true;
                        m_OriginDataCondition.m_YAxisDataCondition.DelPosNote();
                    }
                    break;
                case 127: //显示峰列表
                    // The parameter is cast directly to bool, so it must be a boxed bool.
                    m_Condition.m_bPeakList = (bool)cmd.m_wParam;
                    bRedraw = true;
                    break;
                case 128: //峰数量
                    bRedraw = true;
                    m_Condition.m_nPeakCount = (int)cmd.m_wParam;
                    break;
                case 129: //设置统计点，显示的状态
                    {
                        bRedraw = true;
                        // wParam selects the statistics item index and lParam its bool visibility;
                        // the index must lie within m_bStatItem.
                        int nItem = (int)cmd.m_wParam;
                        bool bSel = (bool)cmd.m_lParam;
                        m_Condition.m_bStatItem[nItem] = bSel;
                    }
                    break;
                case 142: //X轴小数位数
                    {
                        if (!(cmd.m_wParam is int))
                        {
                            return bRedraw;
                        }
                        m_Condition.m_nDigitsX = (int)cmd.m_wParam;

                        // The static copy is shared by every Condition, so the last controller to
                        // receive this operation sets the value seen by all lines.
                        Condition.m_sDigitX = m_Condition.m_nDigitsX;
                        bRedraw = true;
                    }
                    break;
                case 143: //Y轴小数位数
                    {
                        if (!(cmd.m_wParam is int))
                        {
                            return bRedraw;
                        }
                        m_Condition.m_nDigitsY = (int)cmd.m_wParam;

                        // Same as the X digits: the static Y value is shared across all lines.
                        Condition.m_sDigitY = m_Condition.m_nDigitsY;
                        bRedraw = true;
                    }
                    break;
                case 144: //显示事件标记
                    bRedraw = true;
                    m_Condition.m_bShowEventMark = (bool)cmd.m_wParam;
                    break;
                case 145: //显示网格
                    bRedraw = true;
                    m_Condition.m_bGrid = (bool)cmd.m_wParam;
                    break;
                case 148: //重新统计
                    bRedraw = true;
                    // Recomputes the statistics and then their pixel positions through
                    // GetStatInfo_Second.
                    GetStatInfo_Second();
                    break;
                case 156:
                case 165:
                    // Both ids are passed to the cursor pixel calculator, whose return value
                    // becomes the redraw flag.
                    bRedraw = m_PelsDataOffer.m_CalCursorPels.ReceiveOperate(cmd);
                    break;
                case 159: //改变线颜色
                    {
                        // Colour, line style and line width commands carry a line index, and only
                        // the controller with that index applies them; the others return false.
                        if (cmd.m_nLineIndex != m_SingleLineArea.GetLineIndex())
                        {
                            return bRedraw;
                        }
                        bRedraw = true;
                        // ChangeLineColor stores the colour on the Y-axis condition and applies it
                        // to the drawing attributes and matching outgoing signals.
                        Color clr = (Color)cmd.m_wParam;
                        ChangeLineColor(clr, cmd.m_nLineIndex);
                    }
                    break;
                case 162: //线型
                    {
                        if (cmd.m_nLineIndex != m_SingleLineArea.GetLineIndex())
                        {
                            return bRedraw;
                        }
                        if (!(cmd.m_wParam is int))
                        {
                            return bRedraw;
                        }
                        bRedraw = true;
                        m_GraphAttribute.m_LineStyle = (int)cmd.m_wParam;
                    }
                    break;
                case 163: //线宽
                    {
                        if (cmd.m_nLineIndex != m_SingleLineArea.GetLineIndex())
                        {
                            return bRedraw;
                        }
                        if (!(cmd.m_wParam is int))
                        {
                            return bRedraw;
                        }
                        bRedraw = true;
                        m_GraphAttribute.m_BoldLine = (int)cmd.m_wParam;
                    }
                    break;
                case 166: //谐波数量
                    {
                        if (!(cmd.m_wParam is int))
                        {
                            return bRedraw;
                        }
                        bRedraw = true;
                        m_Condition.m_nHarmonicCount = (int)cmd.m_wParam;
                        // The harmonic count is kept in the condition and also passed to the
                        // cursor pixel calculator, whose return value is ignored here because the
                        // redraw flag is already true.
                        m_PelsDataOffer.m_CalCursorPels.ReceiveOperate(cmd);
                    }
                    break;
                case 167: //显示缩放
                    {
                        bRedraw = true;
                        bool bShowZoom = (bool)cmd.m_wParam;
                        // Operation 167 switches zoom display on both axes, while 168 switches
                        // only the X zoom together with its edit box flag.
                        GetPelsPosition().m_bShowZoomX = bShowZoom;
                        GetPelsPosition().m_bShowZoomY = bShowZoom;
                    }
                    break;
                case 168: //显示X轴缩放编辑
                    {
                        bRedraw = true;
                        bool bShowXZoom = (bool)cmd.m_wParam;
                        GetPelsPosition().m_bShowZoomX = bShowXZoom;
                        GetCondition().m_bShowXZoomEdit = bShowXZoom;
                    }
                    break;
                case 171: //设置光标位置
                    {
                        // A parameter that is not a CURSOR is ignored, but a redraw is still
                        // reported.
                        if (cmd.m_wParam is CURSOR)
                        {
                            CURSOR pCur = (CURSOR)cmd.m_wParam;
                            GetCursor().UseCursorPos(pCur);
                        }
                        bRedraw = true;
                    }
                    break;
                case 176: //同步光标
                    {
                        string sName = (string)cmd.m_lParam;
                        CURSOR pCur = (CURSOR)cmd.m_wParam;

                        // Cursor synchronisation applies only to the line whose Y-axis serial
                        // number equals the name in lParam; the user-select flag is copied before
                        // the positions.
                        if (sName != GetOriginDataCondition().m_YAxisDataCondition.m_strSerialNumber)
                        {
                            return bRedraw;
                        }
                        GetCursor().m_bUserSelect = pCur.m_bUserSelect;
                        GetCursor().UseCursorPos(pCur);
                        bRedraw = true;
                    }
                    break;
                case 185: //标记光标
                    {
                        // Marking applies only when the current cursor is of the event-mark type;
                        // otherwise false is returned.
                        if (m_Condition.m_Cursor.GetCursorType() != CURSOR_TYPE.CURSOR_TYPE_EVENT_MARK)
                        {
                            return bRedraw;
                        }
                        m_Condition.m_Cursor.MarkCursor();
                        bRedraw = true;
                    }
                    break;
                case 190: //设置屏幕时间
                    {
                        // Both parameters must be boxed doubles: wParam is the screen start time
                        // and lParam the screen time span.
                        double dbTime = (double)cmd.m_wParam;
                        double dbScreenTime = (double)cmd.m_lParam;
                        m_OriginDataCondition.m_Position.ScreenStartTime = dbTime;
                        m_OriginDataCondition.m_Position.ScreenTime = dbScreenTime;
                        bRedraw = true;
                    }
                    break;
                case 191: //二维圈选
                    {
                        // Both corner points are required; either one missing ends the command
                        // with false.
                        if (cmd.m_wParam == null || cmd.m_lParam == null)
                        {
                            return bRedraw;
                        }
                        Point ptStart = (Point)cmd.m_wParam;
                        Point ptEnd = (Point)cmd.m_lParam;
                        // Normalises the drag into a rectangle whose origin is the top-left
                        // corner. For example, start (50,10) and end (20,40) match the third case,
                        // giving origin (20,10) and size 30 by 30. Equal X or Y coordinates fall
                        // through to the last case, which uses the end point as origin.
                        Size size = new Size(Math.Abs(ptStart.X - ptEnd.X), Math.Abs(ptStart.Y - ptEnd.Y));

                        Rectangle rect;
                        if (ptStart.Y < ptEnd.Y && ptStart.X < ptEnd.X)
                        {
                            rect = new Rectangle(ptStart, size);
                        }
                        else if (ptStart.Y > ptEnd.Y && ptStart.X < ptEnd.X)
                        {
                            rect = new Rectangle(new Point(ptStart.X, ptEnd.Y), size);
                        }
                        else if (ptStart.Y < ptEnd.Y && ptStart.X > ptEnd.X)
                        {
                            rect = new Rectangle(new Point(ptEnd.X, ptStart.Y), size);
                        }
                        else
                        {
                            rect = new Rectangle(ptEnd, size);
                        }

                        // Collects the indexes of on-screen pixel points inside the rectangle into
                        // contiguous runs and merges each run into the draw segments. For example,
                        // hits at 3, 4, 5, 9 and 10 give start 3 with count 2 when the gap at 9 is
                        // reached, then start 9 with count 1 after the loop. The count passed is
                        // last minus first, not the number of points.
                        long nStart = 0;
                        int nLast = 0;
                        bool bFirst = true;
                        for (int i = 0; i < m_PelsPosition.m_aLinePelsData.Length; i++)
                        {
                            if (!rect.Contains(m_PelsPosition.m_aLinePelsData[i]))
                            {
                                continue;
                            }

                            if (bFirst)
                            {
                                nStart = i;
                                nLast = i;
                                bFirst = false;
                            }

                            if (i - nLast > 1)
                            {
                                DATAPOS selPos = new DATAPOS();
                                selPos.nTotalDataPos = nStart;
                                selPos.nPerDataCount = nLast - nStart;
                                AddDataPos(selPos);
                                nStart = i;
                            }
                            nLast = i;
                        }

                        // The final run is still open when the loop ends and is merged here.
                        if (nLast != 0)
                        {
                            DATAPOS lastPos = new DATAPOS();
                            lastPos.nTotalDataPos = nStart;
                            lastPos.nPerDataCount = nLast - nStart;
                            AddDataPos(lastPos);
                        }

                        // After merging, both axis conditions receive the new segment list
                        // together with the screen start position.
                        m_OriginDataCondition.m_XAxisDataCondition.ChangeSelPoint(m_LineCoordData.m_DrawDataInfo, m_OriginDataCondition.m_Position.ScreenStartPos);
                        m_OriginDataCondition.m_YAxisDataCondition.ChangeSelPoint(m_LineCoordData.m_DrawDataInfo, m_OriginDataCondition.m_Position.ScreenStartPos);
                        bRedraw = true;
                    }
                    break;
                case 192: //取消圈选
                    {
                        bRedraw = true;
                        // While a calibration type other than -1 is set, the selection is kept,
                        // but a redraw is still reported.
                        if (m_Condition.m_CalibrationType != -1)
                        {
                            return bRedraw;
                        }
                        // Clears the draw segments and passes empty lists to both axis conditions
                        // so their selected points are cleared as well.
                        m_LineCoordData.m_DrawDataInfo.Clear();
                        m_OriginDataCondition.m_XAxisDataCondition.ChangeSelPoint(new List<DATAPOS>(), m_OriginDataCondition.m_Position.ScreenStartPos);
                        m_OriginDataCondition.m_YAxisDataCondition.ChangeSelPoint(new List<DATAPOS>(), m_OriginDataCondition.m_Position.ScreenStartPos);
                    }
                    break;
                case 151: //设置块索引
                    {
                        bRedraw = true;
                        int nBlockIndex = (int)cmd.m_wParam;
                        GetOriginDataCondition().m_Position.BlockIndex = nBlockIndex;
                    }
                    break;
                case 409: //X轴单位
                    bRedraw = true;
                    // The X unit string is stored on the Y-axis condition, not the X-axis one.
                    GetOriginDataCondition().m_YAxisDataCondition.m_strXUnit = (string)cmd.m_wParam;
                    break;
                case 566: //更新源信号编号
                    {
                        string strSourceSerial = (string)cmd.m_wParam;
                        string strSerial = (string)cmd.m_lParam;
                        // Both axis conditions get the same source-to-new serial mapping.
                        m_OriginDataCondition.m_XAxisDataCondition.UpdateSourceSignalSerial(strSourceSerial, strSerial);
                        m_OriginDataCondition.m_YAxisDataCondition.UpdateSourceSignalSerial(strSourceSerial, strSerial);
                        bRedraw = true;
                    }
                    break;
                case 577: //分孢峰
                    m_Condition.m_bFzList = (bool)cmd.m_wParam;
                    bRedraw = true;
                    break;
                case 578: // 孢峰值
                    {
                        bRedraw = true;
                        float fltValue = 0;
                        // The parameter is parsed from its string form, so any type is accepted;
                        // if parsing fails the value becomes 0, e.g. "3.5" gives 3.5 and "abc"
                        // gives 0.
                        float.TryParse(cmd.m_wParam.ToString(), out fltValue);
                        m_Condition.m_nFz = fltValue;
                    }
                    break;
                case 582:
                    // Operations 582 and 583 set the valley list flag and the valley count,
                    // mirroring 127 and 128 for peaks.
                    m_Condition.m_bValleyList = (bool)cmd.m_wParam;
                    bRedraw = true;
                    break;
                case 583:
                    bRedraw = true;
                    m_Condition.m_nValleyCount = (int)cmd.m_wParam;
                    break;

                default: break;
            }

            return bRedraw;
        }

        #endregion ReceiveOperate

         
        /// <summary>
        /// 把新的数据段合并到绘图数据段列表中
        /// </summary>
        /// <param name="dataPos"></param>
        private void AddDataPos(DATAPOS dataPos)
        {
            // Stored segments cover positions from nTotalDataPos to nTotalDataPos plus
            // nPerDataCount minus one, while the incoming segment's count is its last position
            // minus its first. The new segment is merged with every stored segment it overlaps,
            // and the result is inserted in sorted order.
            long nSP = 0;
            long nFirst = 0;
            long nLast = 0;
            long nSPAdd = dataPos.nTotalDataPos;
            long nCountAdd = dataPos.nPerDataCount;
            long nCountNew = 0;
            bool bInside = false;
            List<DATAPOS> lstDrawDataInfo = m_LineCoordData.m_DrawDataInfo;

            // With no stored segments, both loops are skipped and the new segment is appended as
            // is; start 5 with count 3 becomes start 5 with count 4, covering 5 to 8.
            if (lstDrawDataInfo.Count == 0)
            {
                nSP = nSPAdd;
                nCountNew = nCountAdd;
            }

            //查找新段起点所在的位置
            for (int i = 0; i < lstDrawDataInfo.Count; i++)
            {
                // The first loop finds where the new start falls. nFirst ends as the index of the
                // last segment that ends before the new start, or -1 if the start comes before all
                // segments. If the start lies inside a segment, that segment's start is kept and
                // bInside is set.
                long nSPDest = lstDrawDataInfo[i].nTotalDataPos;
                long nCountDest = lstDrawDataInfo[i].nPerDataCount - 1;
                if (nSPAdd < nSPDest)
                {
                    nSP = nSPAdd;
                    nFirst = i - 1;
                    break;
                }
                if (nSPAdd > nSPDest + nCountDest)
                {
                    nSP = nSPAdd;
                    nFirst = i;
                    continue;
                }
                nSP = nSPDest;
                nFirst = i;
                bInside = true;
                break;
            }

            //查找新段终点所在的位置
            for (int j = 0; j < lstDrawDataInfo.Count; j++)
            {
                // The second loop finds where the new end falls. nLast is the last segment that
                // starts at or before the new end, and nCountNew is the merged span from nSP to
                // whichever end is further right.
                long nSPDest = lstDrawDataInfo[j].nTotalDataPos;
                long nCountDest = lstDrawDataInfo[j].nPerDataCount - 1;
                if (nSPAdd + nCountAdd < nSPDest)
                {
                    nLast = j - 1;
                    nCountNew = nSPAdd + nCountAdd - nSP;
                    break;
                }
                if (nSPAdd + nCountAdd <= nSPDest + nCountDest)
                {
                    // A new segment lying inside one stored segment and starting after it changes
                    // nothing, so the method returns; e.g. adding 6 to 9 when 5 to 12 is stored.
                    if (nFirst == j && nSPAdd > nSPDest)
                    {
                        return;
                    }
                    nLast = j;
                    nCountNew = nSPDest + nCountDest - nSP;
                    break;
                }
                nCountNew = nSPAdd + nCountAdd - nSP;
                nLast = j;
            }

            // Removes the stored segments that the merge replaces: the containing segment too when
            // bInside is set, otherwise only those after nFirst up to nLast.
            if (lstDrawDataInfo.Count > 0)
            {
                if (nFirst == nLast)
                {
                    if (bInside)
                    {
                        lstDrawDataInfo.RemoveAt((int)nFirst);
                    }
                }
                else
                {
                    long nRemoveCount = bInside ? nLast - nFirst + 1 : nLast - nFirst;
                    for (int k = 0; k < nRemoveCount; k++)
                    {
                        lstDrawDataInfo.RemoveAt(bInside ? (int)nFirst : (int)nFirst + 1);
                    }
                }
            }

            // The merged segment is inserted where the removed ones were. For example, with 5 to 8
            // stored, adding start 7 count 5 removes it and inserts start 5 count 8, covering 5 to
            // 12. Adding start 20 count 2 removes nothing and inserts start 20 count 3 after it.
            DATAPOS inData = new DATAPOS();
            inData.nTotalDataPos = nSP;
            inData.nPerDataCount = nCountNew + 1;

            if (lstDrawDataInfo.Count > 0)
            {
                lstDrawDataInfo.Insert(bInside ? (int)nFirst : (int)nFirst + 1, inData);
            }
            else
            {
                lstDrawDataInfo.Add(inData);
            }
        }

        #region 私有方法

        /// <summary>
        /// 改变线颜色
        /// </summary>
        /// <param name="clr"></param>
        /// <param name="nLineIndex"></param>
        protected virtual void ChangeLineColor(Color clr, int nLineIndex)
        {
            //根据数据类型改变整条线的颜色信息
            if (m_SingleLineArea.GetLineIndex() == nLineIndex)
            {
                // The ARGB value is recorded on the Y-axis condition only when the command's index
                // is this line; ResetLineColor reads it back later.
                m_OriginDataCondition.m_YAxisDataCondition.ChangeLineColor(clr.ToArgb());
            }

            // Applies the colour only when user colours are enabled; see SetLineColor.
            SetLineColor(clr);
        }

        /// <summary>
        /// 更新显示的文字信息
        /// </summary>
        /// <param name="middledata">坐标信息</param>
        public void ChangeInformation(MiddleData middledata)
        {
            // Min/max values are copied for each axis whose same-coordinate flag is set, before
            // the zoom branches below.
            if (middledata.m_bSameXCoord)
            {
                m_Condition.m_Scale.m_dbSingleMinX = middledata.m_dbMinX;
                m_Condition.m_Scale.m_dbSingleMaxX = middledata.m_dbMaxX;
            }

            if (middledata.m_bSameYCoord)
            {
                m_Condition.m_Scale.m_dbSingleMinY = middledata.m_dbMinY;
                m_Condition.m_Scale.m_dbSingleMaxY = middledata.m_dbMaxY;
            }

            if (middledata.m_bLineDetach)
            {
                // When lines are detached, both axes take the zoom and coordinate ranges
                // regardless of the same-coordinate flags, and the method stops here.
                m_Condition.m_Scale.m_fltSingleZoomX = middledata.m_dbZoomX;
                m_Condition.m_Scale.m_fltSingleZoomY = middledata.m_dbZoomY;
                m_Condition.m_Scale.m_dbSingleCoordMinX = middledata.m_dbCoordMinX;
                m_Condition.m_Scale.m_dbSingleCoordMaxX = middledata.m_dbCoordMaxX;
                m_Condition.m_Scale.m_dbSingleCoordMinY = middledata.m_dbCoordMinY;
                m_Condition.m_Scale.m_dbSingleCoordMaxY = middledata.m_dbCoordMaxY;
        
                return;
            }

            // When lines are not detached, each axis copies its zoom and coordinate range only if
            // its own same-coordinate flag is set.
            if (middledata.m_bSameYCoord)
            {
                m_Condition.m_Scale.m_fltSingleZoomY = middledata.m_dbZoomY;
                m_Condition.m_Scale.m_dbSingleCoordMinY = middledata.m_dbCoordMinY;
                m_Condition.m_Scale.m_dbSingleCoordMaxY = middledata.m_dbCoordMaxY;
            }


            if (middledata.m_bSameXCoord)
            {
                m_Condition.m_Scale.m_fltSingleZoomX = middledata.m_dbZoomX;
                m_Condition.m_Scale.m_dbSingleCoordMinX = middledata.m_dbCoordMinX;
                m_Condition.m_Scale.m_dbSingleCoordMaxX = middledata.m_dbCoordMaxX;
            }
        }

        /// <summary>
        /// 重置线区域上下边界可见
        /// </summary>
        public void ResetLineAreaTopBottomVisiable()
        {
            m_SingleLineArea.m_showTop = true;
            m_SingleLineArea.m_showBottom = true;
         
        }

        /// <summary>
        /// 刷新条件变化
        /// </summary>
        public void RefreshCondition(Command cmd)
        {
            // Without a matcher the command is ignored.
            if (null != m_MatchCondition)
                m_MatchCondition.MatchCondition(cmd);
        }

        /// <summary>
        /// 绘制图形
        /// </summary>
        /// <param name="graph"></param>
        public void DrawGraphRect(Graphics graph)
        {
            // All the draw methods forward to m_DrawGraph and do nothing while it is unassigned.
            if (m_DrawGraph != null)
                m_DrawGraph.Draw(graph);
        }

        /// <summary>
        /// 绘制线
        /// </summary>
        /// <param name="graph"></param>
        public void DrawLine(Graphics graph)
        {
            if (m_DrawGraph != null)
                m_DrawGraph.DrawLine(graph);
        }

        /// <summary>
        /// 绘制黄线
        /// </summary>
        /// <param name="g"></param>
        public void DrawYellowLine(Graphics g)
        {
            if (m_DrawGraph != null)
                m_DrawGraph.DrawYellowLine(g);
        }

        public void DrawCursor(Graphics graph)
        {
            if (m_DrawGraph != null)
                m_DrawGraph.DrawCursor(graph);
        }

        public void DrawEventMark(Graphics g)
        {
            if (m_DrawGraph != null)
                m_DrawGraph.DrawEventMark(g);
        }

        public void DrawTracker(Graphics graph)
        {
            if (m_DrawGraph != null)
                m_DrawGraph.DrawTracker(graph);
        }

        public void DrawNoteMark(Graphics g)
        {
            if (m_DrawGraph != null)
                m_DrawGraph.DrawNoteMark(g);
        }

        #region 获取数据并计算
        /// <summary>
        /// 获取第一步
        /// </summary>
        public void GetCoordDataBegin_First()//获取第一步
        {
            // Full recalculation: fetch coordinate data, then run the second stage. Calling
            // GetCoordMaxMin_Second alone recalculates without fetching new data.
            m_CoordDataOffer.GetCoordData();
            GetCoordMaxMin_Second();
        }
        public void GetCoordMaxMin_Second() //获取第二步
        {
            // Without an information calculator the whole second stage, including the pixel
            // recalculation, is skipped.
            if (m_CalInformation != null)
            {
                m_CalInformation.CalCoordMaxMin();
            }
            else
            {
                return;
            }
          
            // Peaks and valleys each trigger CalPelsData_Third, so pixel data is recomputed twice
            // in this sequence. The information text is computed last, after all the lists and
            // statistics are up to date.
            GetPeakList_Second();
            GetValleyList_Second();
            GetFzList_Second();
            GetStatInfo_Second();
            m_CalInformation.CalInformationData();
        }

        /// <summary>
        /// 设置峰的最大值
        /// </summary>
        public void SetPeakListCount_Second()
        {
            if (m_CalInformation == null || m_CalInformation.m_CalPeakList == null || m_Condition==null)
            {
                return;
            }

            // Passes the peak count stored in the condition, which operation 128 sets, to the peak
            // list calculator.
            m_CalInformation.m_CalPeakList.SetPeakListCount(m_Condition.m_nPeakCount);
        }

        /// <summary>
        /// 获取峰列表
        /// </summary>
        /// <returns>是否成功</returns>
        public bool GetPeakList_Second()
        {
            if (null == m_CalInformation)
                return false;

            if (m_CalInformation.m_CalPeakList != null)
            {
                // After the peak list is recalculated, the pixel data is recomputed; false means
                // no calculator was available and nothing was done.
                m_CalInformation.m_CalPeakList.CalList();
            }
            else
            {
                return false;
            }

            CalPelsData_Third();

        
            return true;
        }

        /// <summary>
        /// 设置谷最大值
        /// </summary>
        public void SetValleyListCount_Second()
        {
            if (m_CalInformation == null || m_CalInformation.m_CalValleyList == null || m_Condition==null)
            {
                return;
            }
            

            // Passes the valley count from the condition, set by operation 583, to the valley
            // calculator.
            m_CalInformation.m_CalValleyList.SetValleyListCount(m_Condition.m_nValleyCount);
            
        }

        /// <summary>
        /// 获得小象波列表
        /// </summary>
        /// <returns></returns>
        public bool GetValleyList_Second()
        {
            if (m_CalInformation == null)
            {
                return false;
            }
            if (m_CalInformation.m_CalValleyList != null)
            {
                // Same pattern as the peak list: recalculate the list, then the pixel data.
                m_CalInformation.m_CalValleyList.CalList();
            }
            else
            {
                return false;
            }
            CalPelsData_Third();
            return true;
        }

        /// <summary>
        /// 设置百分比孢峰值
        /// </summary>
        public void SetFz_Second()
        {
            if (m_CalInformation == null || m_Condition == null)
            {
                return;
            }
            if (m_CalInformation.m_CalFzList != null)
            {
                // Passes the Fz value that operation 578 stores in the condition to the Fz
                // calculator.
                m_CalInformation.m_CalFzList.SetFz(m_Condition.m_nFz);
            }
            else
            {
                return;
            }

        }

        /// <summary>
        /// 获得百分比孢列表
        /// </summary>
        /// <returns></returns>
        public void GetFzList_Second()
        {
            if(m_CalInformation == null)
            {
                return ;
            }
            if (m_CalInformation.m_CalFzList != null)
            {
                // Unlike peaks and valleys, the Fz list is recalculated without recomputing pixel
                // data.
                m_CalInformation.m_CalFzList.CalList();
            }
            else
            {
                return ;
            }
        }

        /// <summary>
        /// 得到统计数据
        /// </summary>
        /// <returns></returns>
        public bool GetStatInfo_Second()
        {
            if (m_CalInformation == null)
            {
                return false;
            }
        
            if (m_CalInformation.m_CalStatInfo != null)
            {
                // Statistics are computed first and their pixel positions afterwards; false means
                // there was no calculator.
                m_CalInformation.m_CalStatInfo.GetStatInfo();
            }
            else
            {
                return false;
            }

            GetStatPelsData_Second();
            return true;
        }

        /// <summary>
        /// 得到统计数据的像素
        /// </summary>
        /// <returns></returns>
        public bool GetStatPelsData_Second()
        {
            // Requires m_PelsDataOffer to be set, and returns true whether or not a statistics
            // pixel calculator exists.
            if (m_PelsDataOffer.m_CalStatPels != null)
            {
                m_PelsDataOffer.m_CalStatPels.CalStatPelsData();
            }
            return true;
        }

        /// <summary>
        /// 获得绘图坐标左上角点
        /// </summary>
        public void CalPrePeslData_Third()
        {
            if (m_CalLineArea == null)
                return;

            if (m_PelsDataOffer == null)
                return;

            // The order matters: the pixel offer's advance information is prepared, then the area
            // is calculated, then the baseline and ratio are computed from that area.
            m_PelsDataOffer.NeedAheadtCalInfo();

            m_CalLineArea.CalArea();

            m_PelsDataOffer.CalBaseLineAndRadio();
        }

        /// <summary>
        /// 计算像素数据
        /// </summary>
        public void CalPelsData_Third()
        {
            if (m_PelsDataOffer != null)
            {
                // Peak width and height are zeroed before the pixel recalculation, so values from
                // the previous pass are not carried over.
                m_PelsPosition.m_nPeakWidth = 0;

                m_PelsPosition.m_nPeakHeigth = 0;
                m_PelsDataOffer.CalPelsData();
            }
        }

        /// <summary>
        /// 计算事件标记
        /// </summary>

        public void CalEventMark()
        {
            // Event information is fetched for the current block and screen range, converted to
            // pixels, and then DrawEventMark is called with a null Graphics.
            m_CoordDataOffer.m_CalCoordDataY.GetEventInfo(m_OriginDataCondition.m_Position.BlockIndex, m_OriginDataCondition.m_Position.ScreenStartPos, m_OriginDataCondition.m_Position.ScreenDataCount);
            m_PelsDataOffer.m_CalEventMarkPels.CalEventPelsData();

            DrawEventMark(null);
        }

        /// <summary>
        /// 批量采样数据同步或者异步(float数组)
        /// </summary>
        /// <param name="aCoordData">采样的数据</param>
        /// <param name="bChangeMaxMinCoord">是否改变最大最小坐标</param>
        /// <returns></returns>
        public virtual int UseSampleDataCalInfo(float[] aCoordData, bool bChangeMaxMinCoord)
        {

            // The base version does nothing and returns 0; derived controllers supply the sampling
            // behaviour.
            return 0;

        }

        /// <summary>
        /// 批量采样数据同步或者异步(JumpData数组)
        /// </summary>
        /// <param name="aCoordData">采样的数据</param>
        /// <param name="bChangeMaxMinCoord">是否改变最大最小坐标</param>
        /// <returns></returns>
        public virtual bool UseSampleDataCalInfo(JUMPDATA[] aCoordData, bool bChangeMaxMinCoord)
        {
            // Base version returns false without using the data.
            return false;

        }

        #endregion

        /// <summary>
        /// 设置风格
        /// </summary>
        /// <param name="styleParam"></param>
        public void SetStyle(StyleParamter styleParam)
        {
            // A null style leaves every attribute unchanged, and note sizes are not recalculated.
            if (styleParam == null)
            {
                return;
            }

            m_GraphAttribute.m_clrViewBack = styleParam.ClrChartPanel;
            m_GraphAttribute.m_lfChatTitle = styleParam.FontTitle;
            m_GraphAttribute.m_clrChartTitle = styleParam.ClrTitle;
            m_GraphAttribute.m_clrGrid = styleParam.ClrGrid;
            m_GraphAttribute.m_BoldGrid = styleParam.BoldGrid;
            m_GraphAttribute.m_lfCoordX = styleParam.FontXAxis;
            m_GraphAttribute.m_clrCoordX = styleParam.ClrXAxis;
            m_GraphAttribute.m_lfCoordY = styleParam.FontYAxis;
            m_GraphAttribute.m_clrCoordY = styleParam.ClrYAxis;
            m_GraphAttribute.m_lfUnitY = styleParam.FontChannel;
            m_GraphAttribute.m_clrAxis = styleParam.ClrAxis;
            m_GraphAttribute.m_BoldAxis = styleParam.BoldAxis;
            m_GraphAttribute.m_clrScale = styleParam.ClrCoord;
            m_GraphAttribute.m_BoldScale = styleParam.BoldCoord;
            m_GraphAttribute.m_clrInfoTitle = styleParam.ClrInfoTitle;
            m_GraphAttribute.m_clrInfoTitleBack = styleParam.ClrInfoTitleBack;
            // The info background keeps the style's RGB but uses alpha 128, so it is drawn
            // half-transparent over the chart.
            m_GraphAttribute.m_clrInfoBack = Color.FromArgb(128,
                styleParam.ClrInfoBack.R, styleParam.ClrInfoBack.G, styleParam.ClrInfoBack.B);
            m_GraphAttribute.m_lfInfoTitle = styleParam.FontInfoTitle;
            m_GraphAttribute.m_lfCursor = styleParam.FontInfo;
            m_GraphAttribute.m_clrInfoText = styleParam.ClrInfo;
            m_GraphAttribute.m_clrCursor1 = styleParam.ClrCursor1;
            m_GraphAttribute.m_BoldCursor1 = styleParam.BoldCursor1;
            m_GraphAttribute.m_LineStyleCursor1 = styleParam.LineStyleCursor1;
            m_GraphAttribute.m_LineStyleCursor2 = styleParam.LineStyleCursor2;
            m_GraphAttribute.m_lfStat = styleParam.FontInfo;
            m_GraphAttribute.m_LineStyleGrid = styleParam.LineStyleGrid;
            m_GraphAttribute.m_LineStyleAxis = styleParam.LineStyleAxis;
            m_GraphAttribute.m_BoldCursor2 = styleParam.BoldCursor2;
            m_GraphAttribute.m_clrCursor2 = styleParam.ClrCursor2;
            m_GraphAttribute.m_lfMark = styleParam.FontInfo;//标志的字体
            m_GraphAttribute.m_clrNote = styleParam.ClrNote;
            m_GraphAttribute.m_lfNote = styleParam.FontNote;
            m_GraphAttribute.m_clrNoteBack = styleParam.ClrNoteBack;
            m_GraphAttribute.m_clrYellowLine = styleParam.ValueOriLineColor;
            m_GraphAttribute.m_clrRefSpec = styleParam.ValueRefSpecColor;
            // Note fonts may have changed, so every note's box is resized to match.
            ReCalNoteSize();
        }

        /// <summary>
        /// 重新计算用户注释的尺寸
        /// </summary>
        protected void ReCalNoteSize()
        {
            if (m_PelsDataOffer != null)
            {
                List<NoteMark> lstNoteMarks = GetNoteList();
                foreach (NoteMark note in lstNoteMarks)
                {
                    m_PelsDataOffer.m_CalNoteMarkPels.CalMaxWidthHeight(note);
                    // Only the width and height come from the measured size; each note keeps its X
                    // and Y position.
                    note.m_NoteArea = new RectangleF(note.m_NoteArea.X, note.m_NoteArea.Y, note.m_bSize.Width,
                                                     note.m_bSize.Height);
                }
            }
        }

        /// <summary>
        /// 重设参数
        /// </summary>
        public void Reset()
        {
            m_LineCoordData.Reset();
            // Disposes the operation responder, but the field keeps referring to the same
            // instance.
            m_OperateRespond.Dispose();
        }

        public void SetLineIndex(int nLineIndex)
        {
            // The index is always stored. Palette colouring is skipped when user colours are on,
            // because then the colour comes from SetLineColor or ResetLineColor instead.
            m_SingleLineArea.SetLineIndex(nLineIndex);

            if (MiddleData.m_bUseUserColor)
            {
                return;
            }

            //修改为统一颜色
            if (MiddleData.m_lstColor.Count <= nLineIndex)
            {
                // An index beyond the palette falls back to red; e.g. with 4 palette colours,
                // index 4 or higher gets red.
                m_GraphAttribute.SetLineColor(Color.Red);

                RestOutSignalColor(Color.Red);
            }
            else
            {
                m_GraphAttribute.SetLineColor(Color.FromArgb(MiddleData.m_lstColor[nLineIndex]));

                RestOutSignalColor(Color.FromArgb(MiddleData.m_lstColor[nLineIndex]));
            }
        }

        public void SetLineColor(Color clr)
        {
            // Outside user-colour mode this does nothing, leaving the palette colour set by
            // SetLineIndex.
            if (MiddleData.m_bUseUserColor)
            {
                m_GraphAttribute.SetLineColor(clr);

                RestOutSignalColor(clr);
            }
        }

        public void ResetLineColor()//控制自身函数
        {
            if (MiddleData.m_bUseUserColor)
            {
                // In user-colour mode the colour is restored from the ARGB value recorded on the
                // Y-axis condition, and the palette is not consulted.
                Color clrTemp = Color.FromArgb(m_OriginDataCondition.m_YAxisDataCondition.GetColor());

                m_GraphAttribute.SetLineColor(clrTemp);//给相应的单线工作室的父窗口用

                RestOutSignalColor(clrTemp);
                return;
            }

            // Otherwise the same palette rule as SetLineIndex applies: the palette entry for this
            // line's index, or red when the index is beyond the palette.
            int nLineIndex = GetLineArea().GetLineIndex();

            if (MiddleData.m_lstColor.Count > nLineIndex)
            {
                m_GraphAttribute.SetLineColor(Color.FromArgb(MiddleData.m_lstColor[nLineIndex]));

                RestOutSignalColor(Color.FromArgb(MiddleData.m_lstColor[nLineIndex]));
            }
            else
            {
                m_GraphAttribute.SetLineColor(Color.Red);

                RestOutSignalColor(Color.Red);
            }
        }

        public void MakePositionSame(Position pos)
        {
            // Y data type 1 is passed to the origin-data condition as the double flag.
            bool bDouble = (m_Condition.m_YDataType == 1);
            GetOriginDataCondition().MakePositionSame(pos, bDouble);
        }

        #region 向外传递的信号
        /// <summary>
        /// Does nothing without outgoing signals or an origin condition; otherwise recolours each
        /// signal whose serial matches either this line's source serial or its own serial.
        /// </summary>
        private void RestOutSignalColor(Color clr)
        {
            if (m_lstOutSignal == null)
            {
                return;
            }

            if (m_lstOutSignal.Count < 1)
            {
                return;
            }

            if (m_OriginDataCondition == null)
            {
                return;
            }

            foreach (Signal outSignal in m_lstOutSignal)
            {
                if (m_OriginDataCondition.m_YAxisDataCondition.m_strSourceSignalSerialNumber == outSignal.GetSerialNumber())
                {
                    outSignal.SetColor(clr.ToArgb());
                }
                else if (m_OriginDataCondition.m_YAxisDataCondition.m_strSerialNumber == outSignal.GetSerialNumber())
                {
                    outSignal.SetColor(clr.ToArgb());
                }
                
            }
        }
        public virtual void CalCursorPelsData()
        {
            if (m_PelsDataOffer != null)
            {
                m_PelsDataOffer.CalCursorPels();
                // Once cursor pixels are recomputed, the Y data is pushed to the outgoing signals,
                // so listeners see it whenever the cursor recalculation runs.
                FireOutSignalDataChange();
            }
        }
        
        //仅限于Y轴数据向外抛
        /// <summary>
        /// Y轴数据向外传递
        /// </summary>
        public virtual bool FireOutSignalDataChange()
        {
            // Returns false without sending when there is no signal list or no coordinate data
            // offer.
            if (m_lstOutSignal == null)
            {
                return false;
            }
            
            if (m_CoordDataOffer == null)
            {
                return false;
            }

             foreach (Signal outSignal in m_lstOutSignal)
             {
                 if (outSignal == null)
                 {
                     // A null entry stops the loop with false, so signals before it have already
                     // been sent and those after it are not.
                     return false;
                 }

                 //得到点位置
                 long lBegin = m_OriginDataCondition.m_Position.ScreenStartPos;
                 // The screen start, count, block index and block size are read on each pass.
                 long lCount = m_OriginDataCondition.m_Position.ScreenDataCount;

                 int nBlockStart = m_OriginDataCondition.m_Position.BlockIndex;
                 int nSize = m_OriginDataCondition.m_Position.BlockSize;

                 float[] fltAbs = null;
                 float[] flts = null;

                 if (m_Condition.m_YDataType == 1)
                 {
                     // For Y data type 1 the whole block is fetched from offset 0 over the block
                     // size. Absolute values are calculated for every Y signal type except 26.
                     bool bCalAbs = m_Condition.m_YSignalType != 26;
                     m_CoordDataOffer.m_CalCoordDataY.GetBlockData(nBlockStart, 0, nSize, 
					    out flts, out fltAbs, bCalAbs);

                     outSignal.ResetBuffer();
                     // The buffer is cleared before the block is saved, so the signal holds only
                     // this block.
                     outSignal.SaveBlockDataToBuffer(nBlockStart, nSize, flts, fltAbs, true, false);
                 }
                 else
                 {
                     // For other data types, only the visible screen range is fetched, and the
                     // returned array length decides the buffer size.
                     m_CoordDataOffer.m_CalCoordDataY.GetData(nBlockStart, lBegin, lCount,
                         ref flts, ref fltAbs, true, false);

                     if (outSignal.IsTimeSerial())
                     {
                         outSignal.SetSerialBufferSize(flts.Length);
                         outSignal.ResetBuffer();
                         // Time-series signals get the values as one contiguous run starting at
                         // the screen start position.
                         outSignal.SaveSerialDataToBuffer(nBlockStart, lBegin, flts.Length, flts, 0, true);
                     }
                     else if (outSignal.IsStatSerial())
                     {
                         outSignal.SetStatBufferSize(flts.Length);
                         outSignal.ResetBuffer();

                         for (int i = 0; i < flts.Length; i++)
                         {
                             // Statistic signals get one entry per value, paired with the matching
                             // absolute value at the same index.
                             outSignal.SaveStatDataToBuffer(nBlockStart, 0, flts[i], fltAbs[i], null, true);
                         }
                     }
                 }

                 // Each signal announces its change after its buffer is filled; a signal that is
                 // neither a time series nor a statistic still fires without new data.
                 outSignal.FireDataChangedEvent(false);
             }

            // True once every signal in the list has been processed.
            return true;
        }
        #endregion

        #endregion
    }
}
