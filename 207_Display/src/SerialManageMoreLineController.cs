/*
 * Manages the lines of a section chart, turning commands into line additions, removals,
 * data-source swaps and per-line setting changes. DealOperate lets the base class try each command
 * first and handles it only when the base returns false. Each case then works on the shared
 * m_lstSingleLineController list, whose size is compared with m_Chat.m_nMaxLineCount. The public
 * AddLine evicts one non-active line when the list is full, then the private AddLine builds a
 * SerialSingleLineController, appends it and publishes an out signal for project charts.
 * Replace-style commands add the new lines before deleting a snapshot of the old ones, and signal
 * registration is redone for all lines after evictions and source swaps.
 */
namespace Display
{
    using System.Collections.Generic;
    using Algorithm;
    using System.Drawing;

    /// <summary>
    /// 剖面图管理类
    /// </summary>
    public class SerialManageMoreLineController : BaseManageMoreLineController
    {
        /// <summary>
        /// 剖面图管理类构造
        /// </summary>
        public SerialManageMoreLineController()
        {
        }
        #region 业务函数

        /// <summary>
        /// 业务逻辑事件处理方法。
        /// </summary>
        /// <param name="cmd">命令。</param>
        /// <returns>业务逻辑处理结果</returns>
        public override bool DealOperate(Command cmd)
        {
            // The base class gets first chance at every command; a true result means it was
            // handled there, and nothing below runs.
            bool bRet = base.DealOperate(cmd);
            if (bRet)
            {
                return true;
            }

            // These two locals are shared by several cases, so they are declared once outside the
            // switch.
            List<AddLineInfo> moreline;
            List<BaseLineController> lstOldLine;
            switch (cmd.m_OperateID)
            {
                case (int)EChartWindowSubPorcess.Add_Line:												// 增加线
                    AddLineInfo oneline = cmd.m_wParam as AddLineInfo;
                    // Passing true means that, when the list is full, the most recently added
                    // non-active line is evicted.
                    bRet = this.AddLine(oneline.origin, oneline.condition, oneline.m_Custom, true);
                    break;
                case (int)EChartWindowSubPorcess.Del_Line:											    // 删除线
                    // The index must arrive as a boxed int; any other payload makes the command
                    // fail without touching the lines.
                    if (!(cmd.m_wParam is int))
                    {
                        return false;
                    }
                    bRet = this.DelLine((int)(cmd.m_wParam));
                    break;
                case (int)EChartWindowSubPorcess.Add_MoreLine:										    // 增加多线
                    // m_lParam works as a flag: false clears every line without reading m_wParam,
                    // true replaces all lines with the list in m_wParam.
                    if (!(cmd.m_lParam is bool))
                    {
                        return false;
                    }
                    if (!(bool)cmd.m_lParam)
                    {
                        RemoveAllLine();
                        bRet = true;
                        break;
                    }

                    moreline = cmd.m_wParam as List<AddLineInfo>;
                    if (moreline == null)
                        return false;

                    // The result is true whenever a list was supplied, because AddMoreLine always
                    // returns true.
                    bRet = true;
                    this.AddMoreLine(moreline);                                                     // 增加多线
                    break;
                case (int)EChartWindowSubPorcess.Add_Line2:												// 增加线并替换原有的线
                    AddLineInfo oneline2 = cmd.m_wParam as AddLineInfo;
                    // The old lines are copied before the new line is added, so only lines present
                    // beforehand are deleted afterwards and the new line survives.
                    lstOldLine = new List<BaseLineController>();
                    for (int i = 0; i < m_lstSingleLineController.Count; i++)
                    {
                        lstOldLine.Add(m_lstSingleLineController[i]);
                    }

                    // The return value is not used; this AddLine always returns true.
                    this.AddLine(oneline2.origin, oneline2.condition, oneline2.m_Custom, true);
                    bRet = true;
                    for (int i = 0; i < lstOldLine.Count; i++)
                    {
                        DelLine(lstOldLine[i]);
                    }
                    break;
                case (int)EChartWindowSubPorcess.Change_YCalType:                                   // 改变计算类型：剖面图专用
                    // The payload is cast straight to SIGNAL_CAL_TYPE; negative values are ignored
                    // by ChangeLineYCalType.
                    ChangeLineYCalType((SIGNAL_CAL_TYPE)(cmd.m_wParam));
                    bRet = true;
                    break;
                case (int)EChartWindowSubPorcess.Del_SignalLine:										// 删除指定信号
                    SignalInfo delSig = cmd.m_wParam as SignalInfo;
                    if (delSig == null)
                        return false;

                    // Deletes every line whose X or Y axis uses this serial number, either as its
                    // own serial or as its source signal's serial.
                    bRet = DelLine(delSig.SerialNumber);
                    break;
                case (int)EChartWindowSubPorcess.Refresh_SingleSections:                            // 刷新剖面图位置
                    for (int i = 0; i < m_lstSingleLineController.Count; i++)
                    {
                        // Recomputes each line's position in place; no line is added or removed.
                        UpdatePosition(m_lstSingleLineController[i]);
                    }
                    bRet = true;
                    break;
                case (int)EChartWindowSubPorcess.Change_LineSelect:									    // 图形被选中
                    // Signals are matched to lines by list position; see ChangeSelectedLine.
                    List<Signal> changeSignal = (List<Signal>)cmd.m_wParam;
                    this.ChangeSelectedLine(changeSignal);
                    bRet = true;
                    break;
                case (int)EChartWindowSubPorcess.Del_MutliSignalLine:                               // 删除多个信号
                    List<SignalInfo> delMutliSig = cmd.m_wParam as List<SignalInfo>;
                    if (delMutliSig == null)
                        return false;

                    for (int i = 0; i < delMutliSig.Count; i++)
                    {
                        // The results of the individual deletions are not collected; the command
                        // reports true.
                        DelLine(delMutliSig[i].SerialNumber);
                    }
                    bRet = true;
                    break;
                case (int)EChartWindowSubPorcess.Active_SecondChat:						                // 删除所有线
                    // The list is copied first so the loop walks a fixed set of lines while
                    // DelLine works on m_lstSingleLineController.
                    lstOldLine = new List<BaseLineController>();
                    lstOldLine.AddRange(m_lstSingleLineController);
                    for (int i = 0; i < lstOldLine.Count; i++)
                    {
                        DelLine(lstOldLine[i]);
                    }
                    bRet = true;
                    break;
                case (int)EChartWindowSubPorcess.Change_CursorSelect:								    // 光标位置改变
                    // m_lParam carries serial numbers and m_wParam the matching cursors, paired by
                    // index.
                    List<string> lstSerial = (List<string>)cmd.m_lParam;
                    List<CURSOR> cursorinfo = (List<CURSOR>)cmd.m_wParam;
                    ChangeCursorSelect(lstSerial, cursorinfo);
                    bRet = true;
                    break;
                case (int)EChartWindowSubPorcess.AddComplexLine:									    // 增加多线
                    moreline = cmd.m_wParam as List<AddLineInfo>;
                    // Passing false evicts the oldest non-active line when the list is full. bRet
                    // ends up as the result of the last AddLine, which is true; an empty list
                    // leaves bRet false from the base call.
                    for (int i = 0; i < moreline.Count; i++)
                    {
                        bRet = AddLine(moreline[i].origin, moreline[i].condition, moreline[i].m_Custom, false);
                    }
                    break;
                case (int)EChartWindowSubPorcess.SelectedLine:                                  // 根据列表选线处理
                    moreline = cmd.m_wParam as List<AddLineInfo>;
                    // Same add-then-delete order as Add_Line2, but for a whole list with
                    // oldest-first eviction, so the chart ends with only the lines this command
                    // added that were not evicted along the way.
                    lstOldLine = new List<BaseLineController>();
                    for (int i = 0; i < m_lstSingleLineController.Count; i++)
                    {
                        lstOldLine.Add(m_lstSingleLineController[i]);
                    }

                    for (int i = 0; i < moreline.Count; i++)
                    {
                        bRet = AddLine(moreline[i].origin, moreline[i].condition, moreline[i].m_Custom, false);
                    }

                    for (int i = 0; i < lstOldLine.Count; i++)
                    {
                        DelLine(lstOldLine[i]);
                    }
                    break;
                case (int)EChartWindowSubPorcess.Change_Sample_Freq:							    // 设置阶次索引：剖面图专用
                    // The payload is unboxed as an int; negative indexes are ignored by
                    // UpdateOrderParam.
                    UpdateOrderParam((int)cmd.m_wParam);
                    bRet = true;
                    break;
                default:
                    // Unknown commands return the base result, which is false here.
                    return bRet;
            }

            return bRet;
        }

        #endregion

        #region 特色函数
        /// <summary>
        /// 使Order参数有效
        /// </summary>
        /// <param name="orderIndex">阶次索引。</param>
        private void UpdateOrderParam(int orderIndex)
        {
            // Negative indexes are rejected before any line is touched.
            if (orderIndex < 0)
            {
                return;
            }

            for (int i = 0; i < m_lstSingleLineController.Count; ++i)
            {
                int nSignalType = m_lstSingleLineController[i].GetCondition().m_YSignalType;
                // Only lines whose Y signal type is 38, 39 or 40 receive the index, and it is
                // written into each line's own cycle settings.
                if (nSignalType == 40 || nSignalType == 39 || nSignalType == 38)
                {
                    m_lstSingleLineController[i].GetCondition().m_CycleMachine.m_nShowOrderIndex = orderIndex;
                }
            }
        }

        /// <summary>
        /// 删除所有的线
        /// </summary>
        private void RemoveAllLine()
        {
            // Always deletes index 0; the loop ends only when those deletions bring the list to
            // zero lines.
            while (m_lstSingleLineController.Count != 0)
            {
                this.DelLine(0);
            }
        }

        /// <summary>
        /// 增加多条线。
        /// </summary>
        /// <param name="lstline">增加多条线的集合。</param>
        /// <returns>增加多条线是否成功。</returns>
        protected bool AddMoreLine(List<AddLineInfo> lstline)
        {
            // The active line is captured before clearing and is passed to the initialisation of
            // every new line.
            BaseLineController me = GetActiveLineController();
            RemoveAllLine();
            for (int i = 0; i < lstline.Count; i++)
            {
                // Entries beyond the maximum are dropped instead of evicting earlier ones; e.g.
                // with a maximum of 4 and 6 entries, only the first 4 are added.
                if (m_lstSingleLineController.Count >= m_Chat.m_nMaxLineCount)
                {
                    break;
                }

                AddLine(lstline[i].origin, lstline[i].condition, lstline[i].m_Custom, me);
            }

            return true;
        }

        /// <summary>
        /// 增加线。
        /// </summary>
        /// <param name="origin">原始数据信息。</param>
        /// <param name="condition">计算条件。</param>
        /// <param name="custom">设置定制线的自定义属性。</param>
        /// <param name="bDelLast">线数已满时是否从后往前删除非激活线。</param>
        /// <returns>增加线是否成功。</returns>
        protected bool AddLine(OriginDataCondition origin, Condition condition, UseLineCustom custom, bool bDelLast = true)
        {
            bool bRemoved = false;
            int nCount = m_lstSingleLineController.Count;
            // When the list is full, at most one line is removed before the new one is added.
            if (nCount >= m_Chat.m_nMaxLineCount)
            {
                // With a single line, that line is removed even if it is the active one.
                if (nCount == 1)
                {
                    UnRegisterSignal(m_lstSingleLineController[0].GetOriginDataCondition());
                    m_lstSingleLineController[0].m_OperateRespond.Dispose();
                    m_lstSingleLineController.RemoveAt(0);
                }
                else if (bDelLast)
                {
                    // 去掉最后插入的非激活线
                    for (int nIndex = nCount - 1; nIndex >= 0; nIndex--)
                    {
                        // Scans from the end and skips active lines; if every line is active,
                        // nothing is removed.
                        if (m_lstSingleLineController[nIndex].GetCondition().m_bActiveLine == false)
                        {
                            UnRegisterSignal(m_lstSingleLineController[nIndex].GetOriginDataCondition());
                            m_lstSingleLineController[nIndex].m_OperateRespond.Dispose();
                            m_lstSingleLineController.RemoveAt(nIndex);
                            break;
                        }
                    }
                }
                else
                {
                    // 去掉最先插入的非激活线
                    for (int nIndex = 0; nIndex < nCount; nIndex++)
                    {
                        // Scans from the front, so the oldest non-active line goes first.
                        if (m_lstSingleLineController[nIndex].GetCondition().m_bActiveLine == false)
                        {
                            UnRegisterSignal(m_lstSingleLineController[nIndex].GetOriginDataCondition());
                            m_lstSingleLineController[nIndex].m_OperateRespond.Dispose();
                            m_lstSingleLineController.RemoveAt(nIndex);
                            break;
                        }
                    }
                }

                // Set whenever the list was full, even if no line qualified for removal, so
                // indexes and registrations are rebuilt below.
                bRemoved = true;
            }

            // The active line is looked up after any eviction, so it is one of the remaining
            // lines.
            BaseLineController activeline = GetActiveLineController();
            AddLine(origin, condition, custom, activeline);

            if (bRemoved)
            {
                // 删除线后重新设置线的索引
                for (int i = 0; i < m_lstSingleLineController.Count; i++)
                {
                    // Renumbers from zero so indexes match list positions again; e.g. removing the
                    // line at index 1 from indexes 0, 1, 2 and appending one gives 0, 1, 2 once
                    // more.
                    m_lstSingleLineController[i].SetLineIndex(i);
                    // Every line's signal is registered again, not only the new one's.
                    RegisterSignal(m_lstSingleLineController[i].GetOriginDataCondition());
                }
            }

            // Always reports success, whether or not a line was evicted.
            return true;
        }

        /// <summary>
        /// 增加线。
        /// </summary>
        /// <param name="origin">原始数据信息。</param>
        /// <param name="condition">计算条件。</param>
        /// <param name="custom">设置定制线的自定义属性。</param>
        /// <param name="activeline">激活线。</param>
        private void AddLine(OriginDataCondition origin, Condition condition, UseLineCustom custom, BaseLineController activeline)
        {
            // Every line created by this class is a SerialSingleLineController.
            BaseLineController line = new SerialSingleLineController();

            int nLineIndex = m_lstSingleLineController.Count;								            // 增加加入的线的索引。
            // Only the first line added to an empty list becomes active here.
            if (nLineIndex == 0)
            {
                line.GetCondition().m_bActiveLine = true;
            }
            // The index equals the new line's list position; after the increment nLineIndex is the
            // new line count, which is stored in m_nTotalLine.
            line.SetLineIndex(nLineIndex);
            nLineIndex++;

            // 初始化线。
            line.GetLineArea().m_rtClientRect = this.m_ClientRect;
            // The client rectangle is set before the line joins the list, and the style is applied
            // after.
            m_lstSingleLineController.Add(line);
            line.SetStyle(this.m_StyleParam);								                        // 设置样式

            m_MiddleData.m_nTotalLine = nLineIndex;
            // InitLine receives a line that is already in the list, together with the active line
            // chosen by the caller.
            InitLine(line, origin, condition, custom, activeline);
            // The out signal is published only after initialisation, because it reads the line's
            // origin data, condition and colour.
            AddOutSignal(line);
        }


        /// <summary>
        /// 发送Out信号。
        /// </summary>
        /// <param name="line">线的对。</param>
        public void AddOutSignal(BaseLineController line)
        {
            // Out signals are produced only for project charts; otherwise the call does nothing.
            if (!m_Chat.m_bProjectChat)
            {
                return;
            }

            AxisDataCondition y = line.GetOriginDataCondition().m_YAxisDataCondition;

            string sourceSerialNumber = string.Empty;
            string signalName = string.Empty;
            // The serial number is the Y signal's own serial when a signal exists, otherwise its
            // source serial when an algorithm chart exists; if neither exists it stays empty.
            if (y.IsSignalExist() == true)
            {
                sourceSerialNumber = y.m_strSerialNumber;
            }
            else if (y.IsAlgChatExist() == true)
            {
                sourceSerialNumber = y.m_strSourceSignalSerialNumber;
            }
            signalName = y.m_strName;

            Signal outSignal = new Signal();
            // The buffer uses the line's Y data type.
            outSignal.SetDataBuffer(new DataBuffer(line.GetCondition().m_YDataType));

            outSignal.SetSerialNumber(sourceSerialNumber);
            outSignal.SetColor(line.GetGraphAttribute().GetLineColor().ToArgb());
            outSignal.ChangeSignalName(signalName);
            // The sample frequency comes from the Y axis, with 1 as the second argument.
            outSignal.SetSampleFreq(y.m_fltSampleFreq, 1);

            // The signal is stored on the line and also announced to the chart.
            line.m_lstOutSignal.Add(outSignal);
            m_Chat.FireAddOutSignal(outSignal);
        }

        /// <summary>
        /// 删除对应信号deline
        /// </summary>
        /// <param name="strSerialNumber">输入信号</param>
        /// <returns>是否正常删除</returns>
        protected bool DelLine(string strSerialNumber)
        {
            // Matching lines are collected first and deleted after the loop, because changing a
            // List<T> while a foreach walks it throws.
            List<BaseLineController> lstLine = new List<BaseLineController>();
            BaseLineController line;
            bool bIncludeAll;
            foreach (BaseLineController item in m_lstSingleLineController)
            {
                line = item;
                bIncludeAll = false;
                AxisDataCondition y = line.GetOriginDataCondition().m_YAxisDataCondition;

                // The Y axis is checked first, and a Y match skips the X check, so a line is
                // collected at most once.
                if (y.m_strSerialNumber == strSerialNumber || y.m_strSourceSignalSerialNumber == strSerialNumber)
                {
                    lstLine.Add(line);
                    bIncludeAll = true;
                }

                if (bIncludeAll)
                {
                    continue;
                }

                AxisDataCondition x = line.GetOriginDataCondition().m_XAxisDataCondition;
                if (x.m_strSerialNumber == strSerialNumber || x.m_strSourceSignalSerialNumber == strSerialNumber)
                {
                    lstLine.Add(line);
                }
            }
            for (int i = 0; i < lstLine.Count;i++ )
            {
                DelLine(lstLine[i]);
            }
            // Returns true even when no line matched.
            return true;
        }

        /// <summary>
        /// 改变光标位置。
        /// </summary>
        /// <param name="lstSerial">信号序列号集合。</param>
        /// <param name="lstCursorInfo">光标信息集合。</param>
        protected void ChangeCursorSelect(List<string> lstSerial, List<CURSOR> lstCursorInfo)
        {
            // lstCursorInfo is indexed in step with lstSerial, so it needs at least as many
            // entries.
            for (int i = 0; i < lstSerial.Count; i++)
            {
                for (int j = 0; j < m_lstSingleLineController.Count; j++)
                {
                    OriginDataCondition origin = m_lstSingleLineController[j].GetOriginDataCondition();
                    AxisDataCondition y = origin.m_YAxisDataCondition;
                    if (y.m_strSerialNumber == lstSerial[i])
                    {
                        // Only the first line whose Y serial matches gets the cursor, because of
                        // the break below.
                        m_lstSingleLineController[j].GetCondition().m_Cursor.UseSelectPos(lstCursorInfo[i]);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 根据选中的信号替换线的数据源。
        /// </summary>
        /// <param name="lstSignalTmp">选中的信号集合。</param>
        protected void ChangeSelectedLine(List<Signal> lstSignalTmp)
        {
            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                // Signals map onto lines by position; lines beyond the end of the list, or with a
                // null entry, keep their source.
                if (lstSignalTmp.Count > i && lstSignalTmp[i] != null)
                {
                    // Order of the swap: unregister the old source and drop its out signal, change
                    // the source, restore the screen range, register again, publish a new out
                    // signal and take the signal's colour.
                    OriginDataCondition origin = m_lstSingleLineController[i].GetOriginDataCondition();
                    UnRegisterSignal(origin);
                    DelOutSignal(m_lstSingleLineController[i]);
                    AxisDataCondition y = origin.m_YAxisDataCondition;
                    // Lines with a direct signal get the new signal object and its type; lines
                    // with a signal query only get a new source type and serial. In both cases
                    // note marks are saved under the old serial first.
                    if (y.ChatSignal != null)
                    {
                        SaveAndRenewNoteMarkList(m_lstSingleLineController[i], y.m_strSerialNumber, lstSignalTmp[i].GetSerialNumber());
                        y.ChatSignal = lstSignalTmp[i];
                        m_lstSingleLineController[i].GetCondition().m_YSignalType = lstSignalTmp[i].GetSignalType();
                        m_lstSingleLineController[i].GetCondition().m_YDataType = lstSignalTmp[i].GetDataType();
                    }
                    else if (y.SignalQuery != null)
                    {
                        SaveAndRenewNoteMarkList(m_lstSingleLineController[i], y.m_strSourceSignalSerialNumber, lstSignalTmp[i].GetSerialNumber());
                        y.m_nSourceSignalType = lstSignalTmp[i].GetSignalType();
                        y.m_strSourceSignalSerialNumber = lstSignalTmp[i].GetSerialNumber();
                    }

                    // 保留原来的屏幕显示范围
                    double screenStartTime = origin.m_Position.ScreenStartTime;
                    // The saved start time and span are written back after UpdatePosition, so the
                    // visible window stays as it was.
                    double screenTime = origin.m_Position.ScreenTime;
                    UpdatePosition(m_lstSingleLineController[i]);
                    origin.m_Position.ScreenStartTime = screenStartTime;
                    origin.m_Position.ScreenTime = screenTime;

                    RegisterSignal(origin);
                    AddOutSignal(m_lstSingleLineController[i]);
                    // The line takes the new signal's colour.
                    m_lstSingleLineController[i].SetLineColor(Color.FromArgb(lstSignalTmp[i].GetColor()));
                }
            }
            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                // Afterwards every line is registered again, including the ones left unchanged.
                RegisterSignal(m_lstSingleLineController[i].GetOriginDataCondition());
            }
        }

        /// <summary>
        /// 保存旧信号的标记，并换上新信号的标记。
        /// </summary>
        /// <param name="line">线。</param>
        /// <param name="oldSerial">旧信号序列号。</param>
        /// <param name="newSerial">新信号序列号。</param>
        protected void SaveAndRenewNoteMarkList(BaseLineController line, string oldSerial, string newSerial)
        {
            // A copy of the notes is stored, because the line's own list is cleared next.
            List<NoteMark> lstNote = new List<NoteMark>();
            for (int i = 0; i < line.GetNoteList().Count; i++)
            {
                lstNote.Add(line.GetNoteList()[i]);
            }
            // The indexer overwrites any earlier entry for the old serial.
            m_DicNoteJoinLine[oldSerial] = lstNote;

            line.GetNoteList().Clear();
            // If the new serial has no saved notes, the line ends with an empty note list;
            // switching A to B and back to A restores A's notes.
            if (!m_DicNoteJoinLine.ContainsKey(newSerial))
            {
                return;
            }

            // Entries are copied into the line's list; the dictionary keeps its own list.
            for (int i = 0; i < m_DicNoteJoinLine[newSerial].Count; i++)
            {
                line.GetNoteList().Add(m_DicNoteJoinLine[newSerial][i]);
            }
        }

        /// <summary>
        /// 计算线的计算类型。剖面图专用。
        /// </summary>
        /// <param name="calType">计算类型。</param>
        private void ChangeLineYCalType(SIGNAL_CAL_TYPE calType)
        {
            // Negative values are ignored; otherwise every line gets the same calculation type.
            if (calType < 0)
            {
                return;
            }

            for (int i = 0; i < m_lstSingleLineController.Count; ++i)
            {
                m_lstSingleLineController[i].GetCondition().m_nYCalType = calType;
            }
        }

        #endregion
    }
}
