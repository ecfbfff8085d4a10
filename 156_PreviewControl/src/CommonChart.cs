/*
 * Drives a chart view through the inherited Chat object by sending operate commands and running
 * queries, using ExtFun helpers or Chat.Query directly. Adding a line is a toggle: the chart's
 * signal list is queried first, and an already shown signal is deleted instead of added. New lines
 * get their AddLineInfo from a LineAgent, which is loaded with the signal, its run identity, the
 * cursor positions and, when present, the preview data. Cursor changes are packed into a CURSOR
 * object before they are sent. The static helpers work on any Chat and read back screen position,
 * cursor positions or shown signals.
 */
using System.Collections.Generic;
using Algorithm;
using Display;
using ViewControl;

namespace PreviewControl
{
    /// <summary>
    /// 通用视图基类
    /// </summary>
    public class CommonChart : CommonControl
    {
        /// <summary>
        /// 是否有此信号的视图
        /// </summary>
        /// <param name="_Signal">信号对象</param>
        /// <returns>是否有</returns>
        public bool IsExistLine(Signal _Signal)
        {
            // A null signal counts as not shown, so the chart is never queried for it.
            if (_Signal == null)
                return false;

            bool result = false;
            // The query writes into the shared m_QueyCmd, and its m_wParam is read right after. A
            // failed query, or a result that is not a List<SignalInfo>, also reports the line as
            // absent.
            if (!ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_SIGNAL, null, null))
                return result;
            List<SignalInfo> tempListSignal = m_QueyCmd.m_wParam as List<SignalInfo>;
            if (tempListSignal == null)
                return result;
            for (int index = 0; index < tempListSignal.Count; index++)
            {
                // Only the serial number is compared, and the first match ends the search.
                if (tempListSignal[index].SerialNumber != _Signal.GetSerialNumber())
                {
                    continue;
                }

                result = true;
                break;
            }

            return result;
        }

        public bool AddOrDelLine(Signal _Signal, CursorInfo cursorinfo, bool needDelAll = false, string runName = "")
        {
            // Toggle behaviour: a shown signal is removed and true is returned, so true means
            // either removed or added.
            if (IsExistLine(_Signal))
            {
                DelOneLine(_Signal);
                return true;
            }

            AddLineInfo lineinfo;
            // False here means no line info could be built: the signal was null or the agent
            // rejected the line condition.
            if (!GetAddLineInfo(_Signal, runName, cursorinfo, out lineinfo))
            {
                return false;
            }

            // needDelAll only picks OPERATE_ADD_LINE_EX over OPERATE_ADD_LINE. Both commands carry
            // the same line info.
            if (needDelAll)
            {
                ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_ADD_LINE_EX, lineinfo, null);
            }
            else
            {
                ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_ADD_LINE, lineinfo, null);
            }

            return true;
        }

        public void ChangeCursorSelectPos(CursorInfo cursorinfo)
        {
            ChangeCursorSelectPos(m_Chat, cursorinfo);
        }

        /// <summary>
        /// Copies every CursorInfo field into a new CURSOR, casting positions to int, and sends it
        /// as a cursor value change for the whole chart.
        /// </summary>
        private static void ChangeCursorSelectPos(Chat chat, CursorInfo cursorinfo)
        {
            if (chat == null)
                return;

            var curcursor = new CURSOR();
            curcursor.m_bUserSelect = cursorinfo.bUserSelect;
            curcursor.ChangeCursorType((CURSOR_TYPE)cursorinfo.cursortype);
            curcursor.SetDefaultCursorPos((int)cursorinfo.nLeft1, (int)cursorinfo.nRight1, (int)cursorinfo.nLeft2, (int)cursorinfo.nRight2);
            curcursor.SetSelectCursorPos((int)cursorinfo.nSelectLeft1, (int)cursorinfo.nSelectRight1, (int)cursorinfo.nSelectLeft2, (int)cursorinfo.nSelectRight2);

            ExtFun.SendCmd(chat, OPERATE_ID.OPERATE_CHANGE_CURSORVALUE, curcursor, null);
        }

        /// <summary>
        /// Builds the same CURSOR as the private overload but sends the single-line command, with
        /// the target line's serial number passed as the second argument.
        /// </summary>
        public static void ChangeSingleLineCursorSelectPos(Chat chat, string strSerialNumber, CursorInfo cursorinfo)
        {
            if (chat == null)
                return;

            var curcursor = new CURSOR();
            curcursor.m_bUserSelect = cursorinfo.bUserSelect;
            curcursor.ChangeCursorType((CURSOR_TYPE)cursorinfo.cursortype);
            curcursor.SetDefaultCursorPos((int)cursorinfo.nLeft1, (int)cursorinfo.nRight1, (int)cursorinfo.nLeft2, (int)cursorinfo.nRight2);
            curcursor.SetSelectCursorPos((int)cursorinfo.nSelectLeft1, (int)cursorinfo.nSelectRight1, (int)cursorinfo.nSelectLeft2, (int)cursorinfo.nSelectRight2);

            ExtFun.SendCmd(chat, OPERATE_ID.OPERATE_CHANGE_SINGLE_CURSORVALUE, curcursor, strSerialNumber);
        }

        public bool ShowMultiLine(List<Signal> lstSignal, List<CursorInfo> lstcursorinfo, List<string> lstRunName = null)
        {
            // Only lstSignal is null-checked. lstcursorinfo is read by the same index, so it must
            // have at least as many entries as lstSignal.
            if (lstSignal == null)
                return false;

            List<AddLineInfo> addLineInfoList = new List<AddLineInfo>();
            for (int i = 0; i < lstSignal.Count; i++)
            {
                AddLineInfo lineinfo;
                string runName = "";
                // Run names are optional per index. With 3 signals and 1 run name, signals 2 and 3
                // get an empty run name.
                if (lstRunName != null && lstRunName.Count > i)
                {
                    runName = lstRunName[i];
                }
                // Signals whose line info cannot be built are skipped silently, and the rest are
                // still sent.
                if (GetAddLineInfo(lstSignal[i], runName, lstcursorinfo[i], out lineinfo))
                {
                    addLineInfoList.Add(lineinfo);
                }
            }

            bool result = false;
            // All built lines go out in one batch command. The result is true only if at least one
            // line was built.
            if (addLineInfoList.Count != 0)
            {
                ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_PROCESS_MORELINE, addLineInfoList, true);
                result = true;
            }

            return result;
        }

        #region 删除线
        /// <summary>
        /// 方法说明：删除某一条视图线
        /// 
        /// 输入参数：
        /// Signal signal  信号对象
        /// 
        /// 返回值：无
        /// </summary>
        public void DelOneLine(Signal signal)
        {
            if (signal == null)
                return;

            // Deletion targets a SignalInfo built from the signal, not the Signal object itself.
            ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_DELETE_LINE_EX, new SignalInfo(signal), null);
        }

        /// <summary>
        /// 方法说明：删除所有信号视图线
        /// 
        /// 输入参数：无
        /// 
        /// 返回值：无
        /// </summary>
        public void DelAllLine()
        {
            ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_DEL_ALLLINE, null, null);
        }
        #endregion

        /// <summary>
        /// lineinfo is null whenever false is returned because of a null signal. Otherwise it holds
        /// what the agent produced.
        /// </summary>
        protected bool GetAddLineInfo(Signal _Signal, string runName, CursorInfo cursorinfo, out AddLineInfo lineinfo)
        {
            lineinfo = null;
            if (_Signal == null)
            {
                return false;
            }

            BaseAgent agent = new LineAgent();
            // Real-time signals get the fixed run serial "OnLineRunSerialNumber", while stored
            // signals get an empty one and are told apart by runName.
            agent.m_strYRunSerialNumber = _Signal.IsRealTime() ? "OnLineRunSerialNumber" : string.Empty;
            agent.m_strYRunName = runName;
            agent.m_YSignal = _Signal;
            agent.m_bUserSelectRect = cursorinfo.bUserSelect;
            agent.SetCursorType((CURSOR_TYPE)cursorinfo.cursortype);
            agent.m_nCursorLeft1 = (int)cursorinfo.nLeft1; 
            agent.m_nCursorRight1 = (int)cursorinfo.nRight1;
            agent.m_nCursorLeft2 = (int)cursorinfo.nLeft2; 
            agent.m_nCursorRight2 = (int)cursorinfo.nRight2;
            agent.m_nSelectLeft1 = (int)cursorinfo.nSelectLeft1;
            agent.m_nSelectRight1 = (int)cursorinfo.nSelectRight1;
            agent.m_nSelectLeft2 = (int)cursorinfo.nSelectLeft2;
            agent.m_nSelectRight2 = (int)cursorinfo.nSelectRight2;

            // Time-series setup only happens when preview data exists. Without it the agent builds
            // the line from the signal and cursor fields alone.
            if (m_DataPreView != null)
            {
                agent.InitTimeSerialInfo(m_DataPreView, null, true);
            }

            if (!agent.GetLineCondition(out lineinfo))
            {
                return false;
            }

            return true;
        }


        #region 选择视图线
        /// <summary>
        /// 选择视图线
        /// </summary>
        /// <param name="signainfo">信号信息</param>
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
        }
        /// <summary>
        /// 选择视图线
        /// </summary>
        /// <param name="lstsignainfo">信号信息列表</param>
        /// <param name="bAdd">是否追加</param>
        public override void ChangeSelectLine(List<SignalInfo> lstsignainfo, bool bAdd)
        {
        }
        #endregion

        /// <summary>
        /// Reads the screen position and cursor positions from the chart with two queries on one
        /// QueryCommand, in order.
        /// </summary>
        public static bool GetCursorData(Chat dpChat, out int nInstantIndex, out double tmScreenStart, out double tmNowDataTime,
                       out long nScreenStartPos, out long lpos1, out long rpos1, out long lpos2, out long rpos2, out CURSOR_TYPE cursorType)
        {
            // All outputs are zeroed first, so every early false leaves defined values.
            nInstantIndex = 0;
            tmScreenStart = 0;
            tmNowDataTime = 0;
            nScreenStartPos = 0;
            lpos1 = 0;
            rpos1 = 0;
            lpos2 = 0;
            rpos2 = 0;
            cursorType = new CURSOR_TYPE();

            if (dpChat == null)
            {
                return false;
            }

            QueryCommand qry = new QueryCommand(QUERY_ID.OPERATE_QUERY_POSITION);
            if (!dpChat.Query(qry))
            {
                return false;
            }

            // The result is cast directly rather than with as, so the query is expected to return
            // a Position.
            var Block_Pos = (Position)qry.m_wParam;
            nInstantIndex = Block_Pos.BlockIndex;


            tmScreenStart = Block_Pos.ScreenStartTime;
            tmNowDataTime = Block_Pos.ScreenTime;
            nScreenStartPos = Block_Pos.ScreenStartPos;

            // The same command object is reused for the cursor query by changing only its operate
            // id.
            qry.m_OperateID = QUERY_ID.OPERATE_GET_CURSORVALUE;

            if (!dpChat.Query(qry))
            {
                return false;
            }

            CURSOR cur_cursor;
            cur_cursor = (CURSOR)qry.m_wParam;

            cursorType = cur_cursor.GetCursorType();

            // Cursor count decides the fill. With 2 only the first pair is set, with 3 rpos2 stays
            // 0, and with 4 or more only the first four are read.
            if (cur_cursor.GetCursorCount() == 2)
            {
                lpos1 = cur_cursor.GetCursorPos(0);
                rpos1 = cur_cursor.GetCursorPos(1);
            }
            else if (cur_cursor.GetCursorCount() == 3)
            {
                lpos1 = cur_cursor.GetCursorPos(0);
                rpos1 = cur_cursor.GetCursorPos(1);
                lpos2 = cur_cursor.GetCursorPos(2);
                rpos2 = 0;
            }
            else if (cur_cursor.GetCursorCount() >= 4)
            {
                lpos1 = cur_cursor.GetCursorPos(0);
                rpos1 = cur_cursor.GetCursorPos(1);
                lpos2 = cur_cursor.GetCursorPos(2);
                rpos2 = cur_cursor.GetCursorPos(3);
            }
            else
            {
                // Fewer than two cursors returns false, but the position outputs from the first
                // query are already set.
                return false;
            }

            return true;
        }

        /// <summary>
        /// The chat is not null-checked here. A failed query yields a new empty list, otherwise the
        /// query's own list is returned.
        /// </summary>
        public static List<SignalInfo> GetChatShowInfo(Chat chat)
        {
            QueryCommand qry = new QueryCommand(QUERY_ID.OPERATE_QUERY_SIGNAL);
            if (!chat.Query(qry))
            {
                return new List<SignalInfo>();
            }

            List<SignalInfo> lstsignainfo = (List<SignalInfo>)qry.m_wParam;
            return lstsignainfo;
        }
    }
}
