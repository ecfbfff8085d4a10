/*
 * Applies display commands. Each Command first goes to MiddleDataOperate, which updates the shared
 * MiddleData settings (and, for a few IDs, every line controller). Only if that step does not ask
 * for a redraw is the command passed to EveryLineReceiveOperate. That method forwards it to the
 * line controllers, filtered by target line, active line and the current detach or shared-axis
 * modes. SetMiddleData and SetAllLineController must be called before DealOperate, because both
 * paths dereference those fields; m_Chat must also be set before any command that reaches the
 * analysis-chat filter. Subclasses change routing through IsXYChat and ChangeCommandMessage.
 */
using System;
using System.Collections.Generic;

using Display;

//为了处理命令信息,需要一手数据的结构;二手数据结构;概念连线,曲线的结构。
namespace Display
{
    /// <summary>
    /// Routes one command at a time; the bool each public method returns means "something changed,
    /// redraw".
    /// </summary>
    public class DealCommand
    {
        /// <summary>
        /// Shared display settings, written by MiddleDataOperate and read by the forwarding filters
        /// in EveryLineReceiveOperate.
        /// </summary>
        protected MiddleData  m_MiddleData;
        /// <summary>
        /// Holds the caller's list reference as given, so later additions or removals by the caller
        /// are seen here.
        /// </summary>
        protected List<BaseLineController> m_lstSingleLineController;

        /// <summary>
        /// Only its m_isAnalysisChat flag is read, when filtering the hide, mode, FFT and
        /// decompress commands.
        /// </summary>
        public Chat m_Chat;
        public bool m_bXYChat = false; 

        public void SetMiddleData(MiddleData middledata)
        {
            m_MiddleData = middledata;
        }
        public void SetAllLineController(List<BaseLineController> listLineController)
        {
            m_lstSingleLineController = listLineController;
        }

        /// <summary>
        /// When an override returns true, the analysis-chat filter below no longer restricts those
        /// commands to the target line.
        /// </summary>
        virtual protected  bool IsXYChat()
        {
            return false;
        }
        //处理命令;
        public bool DealOperate(Command cmd)
        {
            // The two stages are exclusive in one direction: a command handled here with a redraw
            // never reaches the lines. A recognised ID whose payload check fails returns false and
            // so falls through to line forwarding.
            bool bNeedUpdate = false;
            if (MiddleDataOperate(cmd))
                bNeedUpdate = true;

            if (!bNeedUpdate)
            {
                if (EveryLineReceiveOperate(cmd))
                    bNeedUpdate = true;
            }

            return bNeedUpdate;
        }
        //处理特定的消息
        public bool MiddleDataOperate(Command cmd)
        {
            bool bNeedUpdate = false;
            List<ReferenceLine> list ;

            int nVer;
            bool bshowAll = false;
            ChatMaxMinEventArgs changeArgs;

            switch (cmd.m_OperateID)
            {
                 // Expects a boxed bool in m_wParam and a ChatMaxMinEventArgs in m_lParam; each
                 // line's screen window is set from the preview range.
                 case SystemParaSet.SET_PARA_WINDOW_SHOW_ALL:
                     bNeedUpdate = true;
                     bshowAll = (bool)cmd.m_wParam;
                     changeArgs = (ChatMaxMinEventArgs)cmd.m_lParam;
                     m_MiddleData.m_bXYLoadAllData = bshowAll;
                    for(int i=0;i< m_lstSingleLineController.Count;i++)
                    {
                        m_lstSingleLineController[i].GetLineCoordData().m_Position.BlockIndex = changeArgs.m_PreviewInfo.InstantIndex;
                        m_lstSingleLineController[i].GetLineCoordData().m_Position.ScreenStartTime = changeArgs.m_PreviewInfo.StartTime;
                        m_lstSingleLineController[i].GetLineCoordData().m_Position.ScreenTime = changeArgs.m_PreviewInfo.EndTime - changeArgs.m_PreviewInfo.StartTime;
                        // For example, StartTime 2, EndTime 5 and a sample frequency of 1000 give
                        // ScreenTime 3 and ScreenDataCount 3000.
                        m_lstSingleLineController[i].GetLineCoordData().m_Position.ScreenDataCount 
                            = (int)((changeArgs.m_PreviewInfo.EndTime - changeArgs.m_PreviewInfo.StartTime) * m_lstSingleLineController[i].GetOriginDataCondition().m_YAxisDataCondition.m_fltSampleFreq);
                        // The int cast truncates, so a range shorter than one sample (0.0005 s at
                        // 1000 Hz gives 0.5, which becomes 0) is raised to 1.
                        if(m_lstSingleLineController[i].GetLineCoordData().m_Position.ScreenDataCount<1)
                        {
                            m_lstSingleLineController[i].GetLineCoordData().m_Position.ScreenDataCount = 1;
                        }
                        // Reset is called only after all four position fields for this line have
                        // been written.
                        m_lstSingleLineController[i].GetLineCoordData().Reset();
                    }
                break;
                case SystemParaSet.SET_PARA_SHOW_LEGEND:
                if (cmd.m_wParam is bool)
                {
                    m_MiddleData.m_bLegend =(bool)cmd.m_wParam;
                    bNeedUpdate = true;
                }
                break;
                case SystemParaSet.SET_PARA_SHOW_YELLOW_LINE:
                if (cmd.m_wParam is bool)
                {
                    m_MiddleData.m_bShowYellowLine =(bool)cmd.m_wParam;
                    bNeedUpdate = true;
                }
                break;
                case SystemParaSet.SET_PARA_CURSOR_ARROW:
                if (cmd.m_wParam is bool)
                {
                    m_MiddleData.m_bCursorArrow = (bool)cmd.m_wParam;
                    bNeedUpdate = true;
                }
                    break ;
                case SystemParaSet.SET_PARA_MARK_CURSOR:
                // Unguarded: m_wParam must be a boxed bool, or the unboxing throws.
                m_MiddleData.m_bMarkCursor = (bool)cmd.m_wParam;
                bNeedUpdate = true;
                    break ;
                case SystemParaSet.SET_PARA_CHAT_WINDOW:
                    // No state changes here; while the mark cursor is on, this returns false and
                    // the command goes on to the lines.
                    if (!m_MiddleData.m_bMarkCursor)
                    {
                        bNeedUpdate = true;
                    }
                break;
                case SystemParaSet.SET_PARA_SHOW_TRIG_ZERO://恢复零位置;
                    if (cmd.m_wParam is bool)
                    {
                        m_MiddleData.m_bShowTrigZero = (bool)cmd.m_wParam;
                        bNeedUpdate = true;
                    }
                    break;
                case SystemParaSet.SET_PARA_UPWARD_UNDERSIDE:
                m_MiddleData.m_bXUnitUnderside =(bool)(cmd.m_wParam);
                bNeedUpdate = true;
                break;
                case SystemParaSet.SET_PARA_UNIT:
                    if (cmd.m_wParam is bool)
                    {
                        m_MiddleData.m_bShowUnit = (bool)cmd.m_wParam;   //单位在上方
                        bNeedUpdate = true;
                    }
                    break;
                case SystemParaSet.SET_PARA_UPWARD:
                    if (cmd.m_wParam is int)
                    {
                        nVer = (int)cmd.m_wParam;
                        // Clamps the value to 1..4, so 7 is stored as 4; zero or a negative value
                        // is ignored and returns false.
                        if (nVer > 4)
                        {
                            m_MiddleData.m_nVertical = 4;
                            bNeedUpdate = true;
                        }
                        else if (nVer > 0)
                        {
                            m_MiddleData.m_nVertical = nVer;
                            bNeedUpdate = true;
                        }
                    }
                    break;
                case SystemParaSet.SET_PARA_CONDITION:  //连续走行 or单点走行
                    // Unguarded bool cast, like the other cases without an "is" test.
                    m_MiddleData.m_bContinueDraw = (bool)cmd.m_wParam;
                    bNeedUpdate = true;
                    break;
                case SystemParaSet.SET_PARA_DRAW_ABSOLUTE:
                    if (cmd.m_wParam is bool)
                    {
                        m_MiddleData.m_bShowAbs = (bool)cmd.m_wParam;
                        bNeedUpdate = true;
                    }
                    break;
                case SystemParaSet.SET_PARA_METERAGE_REFERENCE:
                    bNeedUpdate = true;
                    // A string cast accepts null, so a null payload clears the stored meterage.
                    m_MiddleData.m_DBRefMeterage = (string)cmd.m_wParam;
                    break;
                case SystemParaSet.SET_PARA_IMPORT_THRESHOLD_VALUE:
                    bNeedUpdate = true;
                    // The list reference is stored directly; later edits by the sender show up in
                    // MiddleData.
                    m_MiddleData.m_ThresHoldValue = (List<RefSpec>) cmd.m_wParam;
                    break;
                case SystemParaSet.SET_PARA_REF_SPEC:
                    if (cmd.m_wParam is bool)
                    {
                        m_MiddleData.m_bDrawRefSpec = (bool)cmd.m_wParam;
                        bNeedUpdate = true;
                    }
                    break;
                case SystemParaSet.SET_PARA_IMPORT_REF_SPEC:
                    bNeedUpdate = true;
                    m_MiddleData.m_RefSpec = (List<RefSpec>)cmd.m_wParam;
                    break;
                case SystemParaSet.SET_PARA_SYNCHRO_INFO://同步数据;
                    // Handled here only when there are no lines; with lines present it returns
                    // false and is forwarded to every line.
                    if (m_lstSingleLineController.Count == 0)
                    {
                        bNeedUpdate = true;
                    }
                    break;
                case SystemParaSet.SET_PARA_YDATA_DATA_ILLEGALITY:  //Y数据非法成红色
                    // Changes no setting; a bool payload only requests a redraw.
                    if (cmd.m_wParam is bool)
                    {
                        bNeedUpdate = true;
                    }
                    break;
                case SystemParaSet.SET_PARA_ELEC_NORM://电压基准;
                    if (cmd.m_wParam is bool)
                    {
                        m_MiddleData.m_bCustomElec = (bool)cmd.m_wParam;
                        bNeedUpdate = true;
                    }
                    break;
                case SystemParaSet.SET_PARA_OPERAGE_NORM:
                    bNeedUpdate = true;
                    // Unboxing needs an exact boxed double; a boxed int or float throws.
                    m_MiddleData.m_dbNormValue = (double)cmd.m_wParam;
                    break;
                case SystemParaSet.SET_PARA_REFERENCE_LINE_INFO:
                    // The reference list is stored as passed, even when it is null.
                    list = (List<ReferenceLine>)cmd.m_wParam;
                    m_MiddleData.m_ReferenceLineInfo = list;
                    bNeedUpdate = true;
                    break;
                case SystemParaSet.SET_PARA_IMPORT_REFERENCE_LINE:
                    if (cmd.m_wParam is bool)
                    {
                        m_MiddleData.m_DrawReferenceLine = (bool)cmd.m_wParam;
                        bNeedUpdate = true;
                    }
                    break;
                case SystemParaSet.SET_PARA_THRESHOLD_VALUE:
                    if (cmd.m_wParam is bool)
                    {
                        m_MiddleData.m_DrawThresHoldValue = (bool)cmd.m_wParam;
                        bNeedUpdate = true;
                    }
                    break;
                case SystemParaSet.SET_PARA_NAME_OF_REFERENCE://知道运行基准名称;
                    if (cmd.m_wParam is bool)
                    {
                        m_MiddleData.m_bShowRunName = (bool)(cmd.m_wParam);
                        bNeedUpdate = true;
                    }
                    break;
                case SystemParaSet.SET_PARA_SHOW_ICON:
                    if (cmd.m_wParam is bool)
                    {
                        m_MiddleData.m_bShowMeaName = (bool)cmd.m_wParam;
                        bNeedUpdate = true;
                    }
                    break;
                case SystemParaSet.SET_PARA_DRAW_NEW_GRID:
                    m_MiddleData.m_bGuideline = (bool)cmd.m_wParam;
                    bNeedUpdate = true;
                    break;
                case SystemParaSet.SET_PARA_EXPORT_STAT_INFO://统计信息;
                    m_MiddleData.m_bExportStatInfo = (bool)cmd.m_wParam;
                    bNeedUpdate = true;
                    break;
                case SystemParaSet.SET_PARA_XY_SEL_RANGE_DATA:
                    if (cmd.m_wParam is bool)
                    {
                        m_MiddleData.m_bXYSelRangeData = (bool)cmd.m_wParam;
                        bNeedUpdate = true;
                    }
                    break;
                case SystemParaSet.SET_PARA_OCPIECE_MAGNITUDE://大盘波形
                    if (cmd.m_wParam is bool)
                    {
                        m_MiddleData.m_bShowCycGrid = (bool)cmd.m_wParam;
                        bNeedUpdate = true;
                    }
                    break;
                case SystemParaSet.SET_PARA_SHOW_DETAIL:
                    if (cmd.m_wParam is bool)
                    {
                        m_MiddleData.m_bShowDetail = (bool)cmd.m_wParam;
                        bNeedUpdate = true;
                    }
                    break;
                case SystemParaSet.SET_PARA_SHOW_ZERO:
                    if (cmd.m_wParam is bool)
                    {
                        m_MiddleData.m_bShowZeroScale = (bool)cmd.m_wParam;
                        bNeedUpdate = true;
                    }
                    break;
                case SystemParaSet.SET_PARAT_ANALYSIS_INTERVAL:
                    // These three IDs only request a redraw, so they are never forwarded to the
                    // lines.
                    bNeedUpdate = true;
                    break;
                case SystemParaSet.SET_PARA_LINE_PARAM:
                    bNeedUpdate = true;
                    break;
                case SystemParaSet.SET_PARAT_TRIG_VALUE:
                    bNeedUpdate = true;
                    break;
                case SystemParaSet.SET_PARAT_SHOW_CURSOR_FOUR_PER:
                    if (cmd.m_wParam is bool)
                    {
                        m_MiddleData.m_bCursorFourShowPer = (bool)cmd.m_wParam;
                        bNeedUpdate = true;
                    }
                    break;
                case SystemParaSet.SET_PARAT_WEIGHT_VALUE:
                    bNeedUpdate = true;
                    // The weight is written into each line's Condition rather than into
                    // MiddleData.
                    int nWeight = (int)cmd.m_wParam;
                    for (int i = 0; i < m_lstSingleLineController.Count; i++)
                    {
                        m_lstSingleLineController[i].GetCondition().m_nFFTWeight = nWeight;
                    }
                    break;
                case SystemParaSet.SET_PARAT_DETACH:
                    if (cmd.m_wParam is bool)
                    {
                        m_MiddleData.m_bLineDetach = (bool)cmd.m_wParam;
                        // Turning detach off also forces m_bSameXCoord on; turning it on leaves
                        // m_bSameXCoord unchanged.
                        if (!m_MiddleData.m_bLineDetach)
                        {
                            m_MiddleData.m_bSameXCoord = true;
                        }
                        bNeedUpdate = true;
                    }
                    break;
                case SystemParaSet.SET_PARAT_X_CUT_CHAT://切图
                    if (cmd.m_wParam is bool)
                    {
                        m_MiddleData.m_bSameXCoord = (bool)cmd.m_wParam;
                        bNeedUpdate = true;
                    }
                    break;
                case SystemParaSet.SET_PARA_SHOW_ALL_AB_TIME:   //切图绝对时间是否显示;
                    if (cmd.m_wParam is bool)
                    {
                    m_MiddleData.m_ShowAllAbTime = (bool)cmd.m_wParam ;
                    bNeedUpdate = true ;
                    }
                    break ;
                case SystemParaSet.SET_PARA_SHOW_XCOORD_SAME:   //共用横坐标;
                    if (cmd.m_wParam is bool)
                    {
                        // Writes m_bSameYCoord, which the forwarding filters for chart-type, hide,
                        // cut, delete and amplify commands read.
                        m_MiddleData.m_bSameYCoord = (bool)cmd.m_wParam;
                        bNeedUpdate = true;
                    }
                    break;
                default:
                    break;
            }

            return bNeedUpdate;

        }
        /// <summary>
        /// Returns true when any line's Y data type equals 1; an empty list gives false.
        /// </summary>
        public bool IsExistBlockDataLine()
        {
            int i;
            for (i = 0; i < m_lstSingleLineController.Count; i++)
            {
                if (1 == m_lstSingleLineController[i].GetCondition().m_YDataType)
                {
                    return true;
                }
            }
            return false;
        }
        //命令转发
        public bool EveryLineReceiveOperate(Command cmd)
        {
            bool bNeedUpdate = false;
            int nIndex = -1;

            bool bReceiveOperate = false;

            //特殊类处理方法;
            bNeedUpdate = ChangeCommandMessage(cmd);
            if (bNeedUpdate)
                return bNeedUpdate;

            //计算出活动线所在的块;
            nIndex = cmd.m_nLineIndex;
            // A line index of -1 means "use the active line", and the first active line found
            // wins. If no line is active, nIndex stays -1 and matches no line, so index-filtered
            // commands reach no one.
            if (nIndex == -1)
            {
                foreach (BaseLineController blc in m_lstSingleLineController)
                {
                    if (blc.GetCondition().m_bActiveLine)
                    {
                        nIndex = blc.GetLineArea().GetLineIndex();
                        break;
                    }
                }
            }
            
            //检查是否存在分块数据线;
            bool bExitBlockData = IsExistBlockDataLine();

            foreach (BaseLineController blc in m_lstSingleLineController)
            {
                Condition condition = blc.GetCondition();
                int nLineIndex = blc.GetLineArea().GetLineIndex();
                bReceiveOperate = false;

                switch (cmd.m_OperateID)
                {
                    case SystemParaSet.SET_PARAT_BLOCK_INDEXX:
                        // With a null m_lParam the command goes unchanged to every line. Any
                        // m_lParam that is not a List<int> reaches no line.
                        if (cmd.m_lParam == null)
                        {
                            bReceiveOperate = blc.ReceiveOperate(cmd);
                        }
                        else if (cmd.m_lParam is List<int>)
                        {
                            List<int> listBlockIndex = (List<int>)cmd.m_lParam;
                            if (listBlockIndex.Count > nLineIndex)
                            {
                                cmd.m_wParam = listBlockIndex[nLineIndex];
                                bReceiveOperate = blc.ReceiveOperate(cmd);
                            }
                        }
                        break;
                    case SystemParaSet.SET_PARAT_CHAT_TYPE:
                    case SystemParaSet.SET_PARAT_LINE_HIDE:
                    case SystemParaSet.SET_PARAT_CUT_LINE:
                    case SystemParaSet.SET_PARAT_DELETE_LINE:
                        //只转发到指定行;
                        if (!m_MiddleData.m_bLineDetach && !m_MiddleData.m_bSameYCoord && nLineIndex != nIndex)
                            break;
                        bReceiveOperate = blc.ReceiveOperate(cmd);
                        break;
                    case SystemParaSet.SET_PARAT_HIDE_LINE_SHOW_AREA:
                    case SystemParaSet.SET_PARAT_NOT_HIDE_LINE_SHOW_AREA:
                    case SystemParaSet.SET_PARAT_POS_MODE:
                    case SystemParaSet.SET_PARAT_POINT_MODE:
                    case SystemParaSet.SET_PARAT_SET_LINE_MODE:
                    case SystemParaSet.SET_PARA_FFT_POINT:
                    case SystemParaSet.SET_PARA_DATA_DECOMPRESS:
                        // Limited to the target line only in an analysis chat that has no
                        // block-data line and is not XY; otherwise it is broadcast.
                        if (m_Chat.m_isAnalysisChat && !bExitBlockData && !IsXYChat() && nLineIndex != nIndex)
                            break;
                        bReceiveOperate = blc.ReceiveOperate(cmd);
                        break;
                    case SystemParaSet.SET_PARAT_UP_LINE:
                    case SystemParaSet.SET_PARAT_DOWN_LINE:
                    case SystemParaSet.SET_PARA_BEFORE_BLOCK_DATA:
                    case SystemParaSet.SET_PARA_AFTER_BLOCK_DATA:
                        //只转发到活动块
                        if (!condition.m_bActiveLine)
                            break;
                        bReceiveOperate = blc.ReceiveOperate(cmd);
                        break;
                    case SystemParaSet.SET_PARA_VIEWAREA_AMPLIFY:
                        // Limited to the target line when the lines are detached or do not share a
                        // Y axis.
                        if ((m_MiddleData.m_bLineDetach || !m_MiddleData.m_bSameYCoord) && nLineIndex != nIndex)
                            break;
                        bReceiveOperate = blc.ReceiveOperate(cmd);
                        break;
                    case SystemParaSet.SET_PARA_X_OFFSET_VALUE:
                    case SystemParaSet.SET_PARA_Y_OFFSET_VALUE:
                        // Offsets always go only to the target line; with nIndex at -1 no line
                        // changes.
                        if (nLineIndex != nIndex) break;
                        bReceiveOperate = blc.ReceiveOperate(cmd);
                        break;
                    case SystemParaSet.SET_PARA_ALGORITHM_TYPE:
                        // Never calls ReceiveOperate, so this ID alone never makes the method
                        // return true.
                        AxisDataCondition xadc = blc.GetOriginDataCondition().m_XAxisDataCondition;
                        AxisDataCondition yadc = blc.GetOriginDataCondition().m_YAxisDataCondition;
                        List<List<Tuple<bool, int, int>>> listList = cmd.m_lParam as List<List<Tuple<bool, int, int>>>;
                        // When the outer list is missing or too short for this line, both
                        // smoothing settings for the line are cleared.
                        if (listList == null || listList.Count <= nLineIndex)
                        {
                            xadc.m_SmoothType = null;
                            yadc.m_SmoothType = null;
                            break;
                        }
                        List<Tuple<bool, int, int>> list = listList[nLineIndex];
                        // Each line's entry must hold exactly two tuples, X then Y; any other
                        // count leaves the current settings unchanged.
                        if (list.Count != 2)
                            break;
                        // A tuple is applied only to an axis that has a ChatSignal.
                        if (xadc.ChatSignal != null)
                        {
                            xadc.m_SmoothType = list[0];
                        }
                        if (yadc.ChatSignal != null)
                        {
                            yadc.m_SmoothType = list[1];
                        }
                        break;
                    default:
                        // Unlisted IDs are broadcast to every line.
                        bReceiveOperate = blc.ReceiveOperate(cmd);
                        break;
                }
                if (bReceiveOperate)
                    bNeedUpdate = true;
            }
            return bNeedUpdate;
        }
        //特殊类处理方法;
        virtual protected bool ChangeCommandMessage(Command cmd)
        {
            return false;
        }
    }
}
