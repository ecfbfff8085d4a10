/*
 * Runs a chart view of recorded signals: it adds and removes curves and builds a context menu that
 * depends on feature flags. It also exports either a general data file or per-signal cursor
 * statistics as Excel tables. Chart state is read and changed by sending commands and queries
 * through the inherited m_Chat. The shared m_QueyCmd is reused, so each query overwrites m_wParam
 * and values must be read before the next query. exportSiganls ties the cursor export menu to the
 * save callbacks: CursorMenuItemClick fills it, and the callback later run by WpfUtil.SaveFile
 * reads it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using Algorithm;
using ObdeVio;
using Display;
using FenbeVel;
using ExportData;
using MSOffice;
using ExportDataPlugin;

namespace ViewControl
{
    /// <summary>
    /// Fields such as m_Chat, m_QueyCmd, m_SignalQuery, m_Project, m_Query and m_DataPreView are
    /// not declared in this class, so they come from BaseControl.
    /// </summary>
    internal class RecorderControl : BaseControl
    {
        /// <summary>
        /// Compared against the queried cursor type wherever an operation needs two cursors: area
        /// export, the double-cursor Excel export and the time window in MenuItemClick_Save. It is
        /// also the mode set after a single curve is added.
        /// </summary>
        private const Display.CURSOR_TYPE DoubleCursorType = (Display.CURSOR_TYPE)2;

        /// <summary>
        /// Holds the signals picked for a cursor-data export. CursorMenuItemClick replaces it, and
        /// SaveFourCursorData and SaveDoubleCursorData read it afterwards from the save-file
        /// callback.
        /// </summary>
        private List<Signal> exportSiganls;
        public RecorderControl()
        {
            exportSiganls = new List<Signal>();
            m_CanExportToWord = true;
        }

        /// <summary>
        /// Batch form. When adding, it keeps only signals whose SerialNumber is not already drawn
        /// and builds line info for them. With nothing new it returns. If the query fails, or the
        /// new count reaches the chart's line limit, it switches to AddMoreLine with the whole
        /// input list. When removing, it forwards the input list unchanged as a delete command.
        /// </summary>
        public override void ChangeSelectLine(List<SignalInfo> lstsignainfo, bool bAdd)
        {
            if (m_SignalQuery == null)
                return;
            if (bAdd)
            {
                //增加曲线
                if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_SIGNAL, null, null))
                {
                    // After a successful signal query, m_wParam carries the list of signals
                    // currently drawn on the chart.
                    List<SignalInfo> lstCurSig = (List<SignalInfo>)m_QueyCmd.m_wParam;
                    List<AddLineInfo> lstAddInfo = new List<AddLineInfo>();
                    for (int i = 0; i < lstsignainfo.Count; i++)
                    {
                        bool bexist = false;
                        // The check compares SerialNumber only, so the run is ignored. For
                        // example, 3 requested signals with 1 already drawn give at most 2 entries
                        // in lstAddInfo.
                        for (int j = 0; j < lstCurSig.Count; j++)
                        {
                            if (lstCurSig[j].SerialNumber == lstsignainfo[i].SerialNumber)
                            {
                                bexist = true;
                                break;
                            }
                        }
                        //曲线不存在，增加曲线
                        if (!bexist)
                        {
                            Signal signal = m_SignalQuery.FindSignal(lstsignainfo[i].RunSerialNumber, lstsignainfo[i].SignalType, lstsignainfo[i].SerialNumber);
                            AddLineInfo info;
                            // Signals that FindSignal cannot resolve, or whose line condition
                            // cannot be built, are dropped without notice.
                            if (GetAddLineInfo(signal, lstsignainfo[i].RunSerialNumber, lstsignainfo[i].RunName, out info))
                                lstAddInfo.Add(info);
                        }
                    }
                    if (lstAddInfo.Count == 0)
                        return ;
                    // Example: with m_nMaxLineCount 8 and 8 new lines, the plain add command is
                    // not sent and the batch goes through OPERATE_PROCESS_MORELINE instead.
                    if (lstAddInfo.Count >= m_Chat.m_nMaxLineCount)
                    {
                        // The full input list is passed, so AddMoreLine rebuilds info even for
                        // signals that are already drawn.
                        AddMoreLine(lstsignainfo);
                        return ;
                    }
                    ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_ADDL_MORE_LINE, lstAddInfo, null);
                }
                else
                {
                    AddMoreLine(lstsignainfo);
                    return ;
                }
            }
            else
            {
                ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_DEL_MORE_LINE, lstsignainfo, null);
            }
        }

        /// <summary>
        /// Builds line info for every entry with no duplicate check and sends the list with
        /// OPERATE_PROCESS_MORELINE and true as the second parameter. An empty list is still sent.
        /// </summary>
        private void AddMoreLine(List<SignalInfo> lstsignainfo)
        {
            List<AddLineInfo> lstLine = new List<AddLineInfo>();
            for (int i = 0; i < lstsignainfo.Count; i++)
            {
                Signal signal = m_SignalQuery.FindSignal(lstsignainfo[i].RunSerialNumber, lstsignainfo[i].SignalType, lstsignainfo[i].SerialNumber);
                AddLineInfo info;
                if (this.GetAddLineInfo(signal, lstsignainfo[i].RunSerialNumber, lstsignainfo[i].RunName, out info))
                    lstLine.Add(info);
            }
            ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_PROCESS_MORELINE, lstLine, true);
        }

        /// <summary>
        /// Single-signal toggle. If the serial number is in m_SelSignalSerial, command 113 is sent
        /// with the SignalInfo. Otherwise the line info is built, the add command is sent and the
        /// project cursor switches to DoubleCursorType. The signal is looked up before the
        /// membership test but is used only on the add path.
        /// </summary>
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            if (m_SignalQuery == null)
                return;

            Signal s = m_SignalQuery.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);
            bool bExist = System.Array.Exists<string>(m_SelSignalSerial, F => F == signainfo.SerialNumber);
            if (bExist)
            {
                object wParam = signainfo;
                ExtFun.SendCmd(m_Chat, 113, wParam, null);
            }
            else
            {
                AddLineInfo info;
                if (GetAddLineInfo(s, signainfo.RunSerialNumber, signainfo.RunName, out info))
                {
                    object wParam = info;
                    ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_ADD_LINE, wParam, null);
                    // The cursor mode changes only after a line was actually sent; a failed build
                    // returns with the chart untouched.
                    SetProjectCursor(DoubleCursorType);
                }
                else
                    return;
            }
        }

        /// <summary>
        /// Returns false with lineinfo null when the signal is null. The read count and freeze
        /// state come from m_Query only when it exists. Time-series info comes from the preview and
        /// analysis flag, the run identity from the caller, and digit settings from Condition.
        /// GetLineCondition produces the final info.
        /// </summary>
        private bool GetAddLineInfo(Signal signal, string strRunSerialNumber, string strRunName, out AddLineInfo lineinfo)
        {
            lineinfo = null;
            if (signal == null)
            {
                return false;
            }
            RecordLineAgent recordLineAgent = new RecordLineAgent();
            if (this.m_Query != null)
            {
                recordLineAgent.m_nGetSerialDataFromFileCount = this.m_Query.GetShowSerialReadRealDataMaxCount();
                recordLineAgent.m_bFreeze = this.m_Query.IsFreeze();
            }
            recordLineAgent.InitTimeSerialInfo(this.m_DataPreView, signal, this.m_IsAnalysis);
            recordLineAgent.m_strYRunSerialNumber = strRunSerialNumber;
            recordLineAgent.m_strYRunName = strRunName;
            recordLineAgent.m_YSignal = signal;
            recordLineAgent.SetXYDigit(Condition.m_sDigitX, Condition.m_sDigitY);
            // Callers use lineinfo only when this returns true, whatever GetLineCondition wrote on
            // failure.
            if (!recordLineAgent.GetLineCondition(out lineinfo))
                return false;
            return true;
        }

        /// <summary>
        /// A new strip is created on every call and stored in m_ViewPopMenu before the base and
        /// Set* helpers run. The index lookups further down read back items appended to that strip.
        /// </summary>
        protected override void InitPopMenu()
        {
            ContextMenuStrip contextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            contextMenuStrip.Opening += new CancelEventHandler(base.Menu_Opening);
            this.m_ViewPopMenu = contextMenuStrip;
            base.InitPopMenu();
            // Menu entries are given as comma-separated id strings under a parent id.
            SetMenuForCursorType(10003, "10300,10301,10302,10309,10304,10305,10306");

            // Ids are appended in a fixed order as flags allow. For example, with only m_bCalArea
            // and m_bCalSpeed set, the string ends in ",10405,10415,10422".
            string occurCmds = "10400,10401,10402,10403,10404,10410,10411,10405";
            if (MiddleData.m_bCalArea)
            {
                occurCmds += ",10415";
            }
            if (MiddleData.m_bComposeStress)
            {
                occurCmds += ",10416";
            }
            if (MiddleData.m_bCalSpeed)
            {
                occurCmds += ",10422";
            }
            if (MiddleData.m_bEvnolinUniversity)
            {
                occurCmds += ",10417,10418,10419,10420";
            }
            if (Display.MiddleData.m_bShowStatTowStatDeal)
            {
                occurCmds += ",10424";
            }
            if (this.m_Query != null)
            {
                // The data value is cast to string and compared with "1", so a null or any other
                // value means false.
                bool bDh5905 = (string)this.m_Query.GetDataValue("IsEvviviaDh5905") == "1";
                if (bDh5905 && this.m_IsAnalysis)
                {
                    occurCmds += ",10499,51161";
                }
            }
            this.SetMenuForStatInfo(10004, occurCmds);

            // Running inside Word gives a single export entry handled by ToBmpInWord. Analysis
            // mode gives the full list handled by MenuItemClick_Save. In any other case no export
            // menu is added.
            if (this.GetIsSupportExport())
            {
                if (this.m_IsRunInWord)
                {
                    base.SetMenuForExport(10005, "10505", new EventHandler(this.ToBmpInWord));
                }
                else if (m_IsAnalysis)
                {
                    string exportCmds = "10505,10502,10500";
                    if (MiddleData.m_bCalArea)
                    {
                        exportCmds += ",10509";
                    }
                    bool flag = false;
                    if (this.m_Query != null)
                    {
                        flag = ((string)this.m_Query.GetDataValue("IsSupportExportFourCursor") == "1");
                    }
                    if (flag)
                    {
                        exportCmds += ",10510,10511";
                    }
                    SetMenuForExport(10005, exportCmds, new EventHandler(this.MenuItemClick_Save));
                    // Takes the last strip item as the export parent and its last two dropdown
                    // children as the 10510 and 10511 entries, matching the order they were
                    // appended to exportCmds. The four-cursor entry is second to last and the
                    // double-cursor entry last.
                    if (flag)
                    {
                        ToolStripMenuItem exportItem = m_ViewPopMenu.Items[m_ViewPopMenu.Items.Count - 1] as ToolStripMenuItem;
                        if (exportItem != null)
                        {
                            int count = exportItem.DropDownItems.Count;
                            ToolStripMenuItem fourCursorItem = exportItem.DropDownItems[count - 2] as ToolStripMenuItem;
                            ToolStripMenuItem doubleCursorItem = exportItem.DropDownItems[count - 1] as ToolStripMenuItem;
                            AddCursorDataMenuItem(fourCursorItem, new Action<string>(this.SaveFourCursorData));
                            AddCursorDataMenuItem(doubleCursorItem, new Action<string>(this.SaveDoubleCursorData));
                        }
                    }
                    base.AddMenuOfCopyImage();
                }
            }

            // The two appended items are the last two in the strip. Both route to
            // CursorExportParam, which dispatches on the item text.
            if (this.m_IsAnalysis && RecorderHelper.IsSYReport)
            {
                int[] pID = new int[]
                {
                    52766,
                    52767
                };
                this.SetMenuForGetData(pID);
                int count = m_ViewPopMenu.Items.Count;
                ToolStripMenuItem lastItem = m_ViewPopMenu.Items[count - 1] as ToolStripMenuItem;
                ToolStripMenuItem prevItem = m_ViewPopMenu.Items[count - 2] as ToolStripMenuItem;
                if (lastItem != null)
                {
                    prevItem.Click += new EventHandler(this.CursorExportParam);
                    lastItem.Click += new EventHandler(this.CursorExportParam);
                }
            }

            // Same pattern with a single appended item picked up as the last strip entry.
            if (this.m_IsAnalysis && RecorderHelper.IsknockedDown)
            {
                int[] pID = new int[]
                {
                    10835
                };
                this.SetMenuForGetData(pID);
                ToolStripMenuItem toolStripMenuItem = m_ViewPopMenu.Items[m_ViewPopMenu.Items.Count - 1] as ToolStripMenuItem;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Click += new EventHandler(this.CursorExportParam);
                }
            }
        }

        public Signal LookUpSignal(SignalInfo info)
        {
            return this.m_SignalQuery.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
        }

        /// <summary>
        /// Appends one item per id, with text from MultiLanguage.GetText and no tag or handler.
        /// Callers find the new items by position to attach Click.
        /// </summary>
        protected void SetMenuForGetData(int[] pID)
        {
            int[] array;
            array = pID;
            for (int i = 0; i < array.Length; i++)
            {
                int uliKey = array[i];
                ToolStripMenuItem value = new ToolStripMenuItem(MultiLanguage.GetText(uliKey));
                m_ViewPopMenu.Items.Add(value);
            }
        }

        public IRun GetCurrentRun()
        {
            return this.m_Project.GetActiveIRun();
        }

        /// <summary>
        /// Compares the clicked item's text with three fixed labels and sends command 586, 587 or
        /// 590. Any other text does nothing, so matching only works when the localized menu text
        /// equals one of these literals.
        /// </summary>
        private void CursorExportParam(object sender, EventArgs e)
        {
            ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
            string text = toolStripMenuItem.Text;
            if (text != null)
            {
                if (text == "取数")
                {
                    ExtFun.SendCmd(this.m_Chat, 586, null, null);
                    return;
                }
                if (text == "取消取数")
                {
                    ExtFun.SendCmd(this.m_Chat, 587, null, null);
                    return;
                }
                if (text == "拆补信号")
                {
                    ExtFun.SendCmd(this.m_Chat, 590, null, null);
                    return;
                }
            }
        }

        /// <summary>
        /// Public entry that raises the inherited select-signal-changed notification.
        /// </summary>
        public void FrishSelectSignalChanged()
        {
            FireSelectSignalChanged();
        }

        /// <summary>
        /// Adds two children under a cursor export entry. Each tag stores its id offset from the
        /// first: 10801 gives 0 and 10802 gives 1. CursorMenuItemClick reads 0 as "export all
        /// signals" and 1 as "choose signals", then calls the stored export function.
        /// </summary>
        private void AddCursorDataMenuItem(ToolStripMenuItem cursorItem, Action<string> _ExportFun)
        {
            if (cursorItem == null || _ExportFun == null)
                return;

            string[] ulId = { "10801", "10802" };
            int start = ObdeVio.ExtFun.ToInt(ulId[0]);
            foreach (string str in ulId)
            {
                int uliKey = ObdeVio.ExtFun.ToInt(str);
                ToolStripMenuItem item = new ToolStripMenuItem(MultiLanguage.GetText(uliKey));
                MenuItemTag menuItemTag = new MenuItemTag();
                menuItemTag.Tag = uliKey - start;
                menuItemTag.ExportFun = _ExportFun;
                item.Tag = menuItemTag;
                item.Click += new EventHandler(this.CursorMenuItemClick);
                cursorItem.DropDownItems.Add(item);
            }
        }

        //保存
        private void MenuItemClick_Save(object sender, EventArgs e)
        {
            // The export kind is read from the item's Tag, which must hold a boxed int. BMP output
            // passes an almost empty selection, filled only on the area path. Every other kind
            // collects the time window, cursor range, digits, time type, drawn signals and a
            // same-frequency flag before ExportData.Export.OutPut runs.
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            ExportParam param = new ExportParam();
            ExportUserSelTmpParam exportUserSelTmpParam = new ExportUserSelTmpParam();
            param.OutputType = (int)item.Tag;
            param.IsForPopMenu = true;

            // Area export needs two cursors and a true value at index 15 of the queried stat
            // flags. If either check fails, message 2623 is shown and nothing is exported.
            if (param.OutputType == ExportParam.AREA)
            {
                bool bCanExport = true;
                ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_CURSORTYPE, null, null);
                if ((Display.CURSOR_TYPE)m_QueyCmd.m_wParam != DoubleCursorType)
                    bCanExport = false;

                ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_STATINFO, null, null);
                bool[] blSucceed = (bool[])m_QueyCmd.m_wParam;
                if (blSucceed == null || !blSucceed[15])
                    bCanExport = false;

                if (!bCanExport)
                {
                    WpfUtil.WinMsgBox(2623, DHMsgBoxIcon.Warning);
                    return;
                }

                // Area values and names are copied only when both query parameters have the
                // expected list types.
                if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_AREA, null, null)
                    && m_QueyCmd.m_wParam is List<double> && m_QueyCmd.m_lParam is List<string>)
                {
                    exportUserSelTmpParam.Area = m_QueyCmd.m_wParam as List<double>;
                    exportUserSelTmpParam.StrName = m_QueyCmd.m_lParam as List<string>;
                }
            }

            if (param.OutputType != ExportParam.EXPORT_BMP)
            {
                ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_POSITION, null, null);
                Position position = (Position)m_QueyCmd.m_wParam;
                // The preview's time window and yellow-line position are copied only when a
                // position was returned.
                if (position != null)
                {
                    Algorithm.PreviewInfo ptInfo = this.m_DataPreView.GetTimeArea();
                    exportUserSelTmpParam.m_nInstantIndex = ptInfo.InstantIndex;
                    exportUserSelTmpParam.m_dbBeginTime = ptInfo.StartTime;
                    exportUserSelTmpParam.m_dbEndTime = ptInfo.EndTime;
                    exportUserSelTmpParam.m_dbYellowLine = this.m_DataPreView.GetYellowLinePos();
                }

                ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_CURSORTYPE, null, null);
                // In two-cursor mode the window shrinks to the cursor span. Example: begin 2.0,
                // pos1 500, pos2 200, freq 100 gives iStart 200 and iEnd 300, so begin becomes 4.0
                // and end 7.0. iEnd is a sample count, not an index.
                if ((Display.CURSOR_TYPE)m_QueyCmd.m_wParam == DoubleCursorType)
                {
                    ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_GET_CURSORVALUE, null, null);
                    Display.CURSOR cursor = (Display.CURSOR)m_QueyCmd.m_wParam;
                    int pos1 = (int)cursor.GetCursorPos(0);
                    int pos2 = (int)cursor.GetCursorPos(1);
                    ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_FREQ, null, null);
                    float freq = (float)m_QueyCmd.m_wParam;
                    //计算起止点
                    int iStart = pos1 < pos2 ? pos1 : pos2;
                    int iEnd = Math.Abs(pos1 - pos2);
                    exportUserSelTmpParam.m_dbBeginTime += iStart / freq;
                    exportUserSelTmpParam.m_dbEndTime = exportUserSelTmpParam.m_dbBeginTime + iEnd / freq;
                }

                if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_Y_DIGITS, null, null))
                    param.DigitalCount = (int)m_QueyCmd.m_wParam;

                // Mapping: 1 is relative time, 3 is GPS time and 4 is computer time. Any other
                // value only clears IsRelativeTime and leaves the other flags at their ExportParam
                // defaults.
                if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_XCALTYPE, null, null))
                {
                    int nTimeType = (int)m_QueyCmd.m_wParam;
                    if (nTimeType == 1)
                    {
                        param.IsRelativeTime = true;
                        param.IsComputerTime = false;
                    }
                    else if (nTimeType == 3)
                    {
                        param.IsRelativeTime = false;
                        param.IsGPSTime = true;
                        param.IsComputerTime = false;
                    }
                    else if (nTimeType == 4)
                    {
                        param.IsRelativeTime = false;
                        param.IsGPSTime = false;
                        param.IsComputerTime = true;
                    }
                    else
                    {
                        param.IsRelativeTime = false;
                    }
                }

                if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_SIGNAL, null, null))
                {
                    List<SignalInfo> lstInfo = m_QueyCmd.m_wParam as List<SignalInfo>;
                    foreach (var v in lstInfo)
                    {
                        // Drawn signals that cannot be resolved are skipped, so m_SaveSignal may
                        // be shorter than the drawn list.
                        var sig = m_SignalQuery.FindSignal(v.RunSerialNumber, v.SignalType, v.SerialNumber);
                        if (sig != null)
                            exportUserSelTmpParam.m_SaveSignal.Add(sig);
                    }
                    lstInfo = null;
                }

                // Frequencies within 0.1 of the first signal's count as equal. For example, 100
                // and 100.05 still share one file, while 100 and 200 set IsSaveInOneFile false. An
                // empty list stays true.
                bool bSameFreq = true;
                if (exportUserSelTmpParam.m_SaveSignal.Count > 0)
                {
                    float firstFreq = exportUserSelTmpParam.m_SaveSignal[0].GetSampleFreq();
                    for (int i = 1; i < exportUserSelTmpParam.m_SaveSignal.Count; i++)
                    {
                        if (Math.Abs(exportUserSelTmpParam.m_SaveSignal[i].GetSampleFreq() - firstFreq) > 0.1)
                        {
                            bSameFreq = false;
                            break;
                        }
                    }
                }
                param.IsSaveInOneFile = bSameFreq;
            }

            ExportData.Export objExport1 = new ExportData.Export();
            objExport1.OutPut(param, exportUserSelTmpParam, this, null);
        }


        /// <summary>
        /// Collects signals of type ids 1, 2, 6, 7 and 9 from the active run. Tag 0 exports them
        /// all; otherwise a modal picker chooses a subset. If the picker is cancelled, the list
        /// cleared at the start stays empty and the method returns. Otherwise the save-file dialog
        /// hands the chosen path to the stored export function.
        /// </summary>
        private void CursorMenuItemClick(object sender, EventArgs e)
        {
            this.exportSiganls.Clear();
            ToolStripMenuItem cursorItem = sender as ToolStripMenuItem;
            MenuItemTag t = cursorItem.Tag as MenuItemTag;
            if (t == null)
                return;
            bool bAllSignal = (int)t.Tag == 0;
            Action<string> ExportFun = t.ExportFun;
            List<Signal> signalQueryList = new List<Signal>();
            List<int> iIDs = new List<int>();
            iIDs.Add(1);
            iIDs.Add(2);
            iIDs.Add(6);
            iIDs.Add(7);
            iIDs.Add(9);
            m_Project.FindActiveRunSignal(iIDs, ref signalQueryList, true, false);

            if (bAllSignal)
            {
                this.exportSiganls = signalQueryList;
            }
            else
            {
                SelectSignalWindow selectSignalWindow = new SelectSignalWindow();
                selectSignalWindow.SetSignals(signalQueryList);
                // The picker is owned by the WPF main window, so it stays in front of it while
                // ShowDialog blocks.
                selectSignalWindow.Owner = System.Windows.Application.Current.MainWindow;
                selectSignalWindow.ShowDialog();

                if (selectSignalWindow.IsOK)
                {
                    this.exportSiganls = selectSignalWindow.GetSelectedSignals();
                }
            }
            if (this.exportSiganls == null || this.exportSiganls.Count <= 0)
            {
                return;
            }
            // The export function runs later with the chosen file name and reads exportSiganls,
            // which must not be changed in between.
            WpfUtil.SaveFile(16207, ValteRio.Desktop, ExportFun, 4066, false);
        }

        /// <summary>
        /// Cursors 0 and 1 form the left pair and cursors 2 and 3 the right pair. Each signal gives
        /// a row of channel name, left average, right average and their difference. With any cursor
        /// count other than 4, message 2624 is shown and the method returns.
        /// </summary>
        private void SaveFourCursorData(string fileName)
        {
            QueryCommand query;
            long startpos;
            int blockindex;
            Position ptRet;
            Display.CURSOR cursor;
            long l1, l2, r1, r2;
            List<Signal> lstSignal;
            int lstSignalCount;
            double[] arrLeft;
            double[] arrRight;
            double[] arrDestVal;
            string[] csHeads;
            int nRows;
            int nCols;
            object[,] arrData;

            if (m_Chat == null)
                return;

            // A private QueryCommand is reused by switching m_OperateID, so GetFourCursorData's
            // use of m_QueyCmd cannot overwrite it.
            query = new QueryCommand(QUERY_ID.OPERATE_QUERY_POSITION);
            if (!m_Chat.Query(query))
            { return; }
            ptRet = (Position)query.m_wParam;
            blockindex = ptRet.BlockIndex;
            startpos = ptRet.ScreenStartPos;

            //游标位置
            query.m_OperateID = QUERY_ID.OPERATE_GET_CURSORVALUE;
            if (!m_Chat.Query(query))
            { return; }
            cursor = (CURSOR)query.m_wParam;
            if (cursor.GetCursorCount() != 4)
            {
                WpfUtil.WinMsgBox(2624, DHMsgBoxIcon.Warning);
                return;
            }
            l1 = cursor.GetCursorPos(0);
            l2 = cursor.GetCursorPos(1);
            r1 = cursor.GetCursorPos(2);
            r2 = cursor.GetCursorPos(3);

            lstSignal = this.exportSiganls;
            lstSignalCount = lstSignal.Count;
            arrLeft = new double[lstSignalCount];
            arrRight = new double[lstSignalCount];
            arrDestVal = new double[lstSignalCount];
            for (int i = 0; i < lstSignalCount; i++)
            {
                this.GetFourCursorData(lstSignal[i], startpos, blockindex, l1, l2, r1, r2,
                        out arrLeft[i], out arrRight[i], out arrDestVal[i]);
            }

            // The header comes from a localized comma-separated text. It must have at least 4
            // columns, because the data rows write columns 0 to 3.
            csHeads = ObdeVio.MultiLanguage.GetText(2626).Split(new char[] { ',' });
            nCols = csHeads.Length;
            nRows = lstSignalCount + 1;
            arrData = new object[nRows, nCols];
            //表头数据
            for (int i = 0; i < nCols; i++)
            {
                arrData[0, i] = csHeads[i];
            }
            //提取数据
            for (int iRow = 1; iRow <= lstSignalCount; iRow++)
            {
                arrData[iRow, 0] = this.GetChannelName(lstSignal[iRow - 1]);
                arrData[iRow, 1] = arrLeft[iRow - 1];
                arrData[iRow, 2] = arrRight[iRow - 1];
                arrData[iRow, 3] = arrDestVal[iRow - 1];
            }

            int nI = 0;
            // A missing or non-numeric value leaves nI at 0, which means a plain Excel export.
            string strUseTemplate = (string)m_Query.GetDataValue("IsFourCursorUseTemplate");
            if (!string.IsNullOrEmpty(strUseTemplate))
                int.TryParse(strUseTemplate, out nI);
            if (nI == 0)//不是写模板
            {
                int[] arrInt = new int[0];
                //调用Excel导出函数
                MSOffice.MSExcel.DataGridExport(fileName, nRows, nCols, arrData, arrInt);
            }
            else//模板
            {
                try
                {
                    // On a template error, the message text is shown and the open-file prompt is
                    // skipped.
                    SaveFourCursorTemplateData(fileName, nRows, nCols, arrData);
                }
                catch (Exception ex)
                {
                    WpfUtil.WinMsgBox(ex.Message, DHMsgBoxIcon.Warning);
                    return;
                }
            }

            arrData = null;
            csHeads = null;

            // Asks whether to open the file. Process.Start then opens it with the program
            // associated with its type.
            if (!DHMsgBox.Show(string.Format(ObdeVio.MultiLanguage.GetText(4064), fileName), DHMsgBoxIcon.Question, null, false, 9))
                return;
            System.Diagnostics.Process.Start(fileName);
        }


        //保存为模板
        private void SaveFourCursorTemplateData(string fileName, int row, int col, object[,] data)
        {
            // Writes into an existing workbook only; if the file is missing it returns silently.
            // Array cell data[i, j] goes to Excel cell (i+1, j+1), so data[0,0] lands in A1. Close
            // sits in finally so the workbook is released even when Save throws, and the exception
            // still reaches the caller's catch.
            if (!System.IO.File.Exists(fileName))
                return;

            try
            {
                MSExcel.Open(fileName);

                for (int i = 0; i < row; i++)
                {
                    for (int j = 0; j < col; j++)
                    {
                        MSExcel.SetCellValue(i + 1, j + 1, data[i, j]);
                    }
                }
                MSExcel.Save(fileName, true);
            }
            finally
            {
                MSExcel.Close();
            }
        }

        //保存数据为普通Excel
        private void SaveDoubleCursorData(string fileName)
        {
            // Needs the two-cursor mode, otherwise message 2625 is shown. Example: screen start
            // pos 1000, start time 10.0, pos1 300, pos2 100 and freq 50 give startIndex 100 and
            // count 200. That yields data start 1100, a window of 12.0 to 16.0 seconds, and
            // count+1 = 201 samples read, counting both cursor samples.
            QueryCommand query;
            double startpostime;
            long startpos;
            Position ptRet;
            int nInstantIndex;
            Display.CURSOR cursor;
            bool isRelativeTime;

            ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_CURSORTYPE, null, null);
            if ((Display.CURSOR_TYPE)m_QueyCmd.m_wParam != DoubleCursorType)
            {
                WpfUtil.WinMsgBox(2625, DHMsgBoxIcon.Warning);
                return;
            }

            query = new QueryCommand(QUERY_ID.OPERATE_QUERY_POSITION);
            if (!m_Chat.Query(query))
            { return; }
            ptRet = (Position)query.m_wParam;
            nInstantIndex = ptRet.BlockIndex;
            startpostime = ptRet.ScreenStartTime;
            startpos = ptRet.ScreenStartPos;

            // Relative time is the default when the query fails. Only type 1 counts as relative
            // here, so types 3 and 4 both produce absolute timestamps.
            isRelativeTime = true;
            if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_XCALTYPE, null, null))
            {
                isRelativeTime = (int)m_QueyCmd.m_wParam == 1;
            }

            // When the digit query fails, 3 decimal places are used.
            int nDigCount = 3;
            if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_Y_DIGITS, null, null))
            {
                nDigCount = (int)m_QueyCmd.m_wParam;
            }

            //游标位置
            ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_GET_CURSORVALUE, null, null);
            cursor = (Display.CURSOR)m_QueyCmd.m_wParam;
            int pos1 = (int)cursor.GetCursorPos(0);
            int pos2 = (int)cursor.GetCursorPos(1);
            ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_FREQ, null, null);
            float freq = (float)m_QueyCmd.m_wParam;

            int startIndex = pos1 < pos2 ? pos1 : pos2;
            int count = Math.Abs(pos1 - pos2);
            long dataStartPos = startpos + startIndex;
            double startTimeValue = startpostime + startIndex / freq;
            double endTimeValue = startTimeValue + count / freq;

            List<Signal> lstSignal = this.exportSiganls;

            // This header must have at least 5 columns, since each row fills name, start, end,
            // duration and average.
            string[] csHeads = ObdeVio.MultiLanguage.GetText(2627).Split(new char[] { ',' });
            int nSignalCount = lstSignal.Count;
            int nRows = nSignalCount + 1;
            int nCols = csHeads.Length;
            object[,] datas = new object[nRows, nCols];
            for (int i = 0; i < nCols; i++)
            {
                datas[0, i] = csHeads[i];
            }

            string[] channelname = new string[nSignalCount];
            string[] startTime = new string[nSignalCount];
            string[] endTime = new string[nSignalCount];
            string[] durationTime = new string[nSignalCount];
            string[] aveValue = new string[nSignalCount];
            for (int i = 0; i < nSignalCount; i++)
            {
                GetDoubleCursorData(lstSignal[i], startTimeValue, endTimeValue, isRelativeTime, nInstantIndex, dataStartPos, count + 1, nDigCount,
                    ref channelname[i], ref startTime[i], ref endTime[i], ref durationTime[i], ref aveValue[i]);
            }
            for (int i = 0; i < nSignalCount; i++)
            {
                datas[i + 1, 0] = channelname[i];
                datas[i + 1, 1] = startTime[i];
                datas[i + 1, 2] = endTime[i];
                datas[i + 1, 3] = durationTime[i];
                datas[i + 1, 4] = aveValue[i];
            }

            int[] arrInt = new int[0];
            MSOffice.MSExcel.DataGridExport(fileName, nRows, nCols, datas, arrInt);
            datas = null;

            if (!DHMsgBox.Show(string.Format(ObdeVio.MultiLanguage.GetText(4064), fileName), DHMsgBoxIcon.Question, null, false, 9))
                return;
            System.Diagnostics.Process.Start(fileName);
        }

        //获取拆补信息的信号
        private void GetFourCursorData(
            Signal signal, long startpos, int nInstantIndex,
            long l1, long l2, long r1, long r2,
            out double leftVal, out double rightVal, out double val)
        {
            // Outputs start at 0 and each cursor pair is swapped into ascending order. The range
            // read is inclusive: l1 10, l2 20 and startpos 1000 request 11 samples from 1010.
            // Equal cursors request 0 samples. The difference uses unrounded averages and is
            // rounded afterwards. The digit count is queried again for every signal.
            leftVal = 0;
            rightVal = 0;
            val = 0;
            if (l2 < l1)
            {
                long zhiban = l1;
                l1 = l2;
                l2 = zhiban;
            }
            if (r2 < r1)
            {
                long zhiban = r1;
                r1 = r2;
                r2 = zhiban;
            }

            AverageCalc leftcalc = new AverageCalc();
            AverageCalc rightcalc = new AverageCalc();
            float[] data = null;
            float[] timeData = null;

            long start = l1 + startpos;
            long end = l2 + startpos;
            if (end != start)
            {
                end++;
            }
            signal.ReadSerialDataFromFile(nInstantIndex, start, end - start, ref data, ref timeData, false);
            if (data.Length != 0)
            {
                leftcalc.CalcAverageValue(data);
                leftVal = leftcalc.GetAverageValue();
            }

            start = r1 + startpos;
            end = r2 + startpos;
            if (end != start)
            {
                end++;
            }
            // The second read reuses the same data buffer through ref, so the right-hand average
            // depends only on this call's result.
            signal.ReadSerialDataFromFile(nInstantIndex, start, end - start, ref data, ref timeData, false);
            if (data.Length != 0)
            {
                rightcalc.CalcAverageValue(data);
                rightVal = rightcalc.GetAverageValue();
            }

            val = rightVal - leftVal;

            int nDec = 3;
            if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_Y_DIGITS, null, null))
            {
                nDec = (int)m_QueyCmd.m_wParam;
            }
            rightVal = ObdeVio.ExtFun.Round(rightVal, nDec);
            leftVal = ObdeVio.ExtFun.Round(leftVal, nDec);

            val = ObdeVio.ExtFun.Round(val, nDec);
        }

        //获取双曲线信息
        private void GetDoubleCursorData(
            Signal signal, double mStartTime, double mEndTime, bool isRelativeTime, int nInstantIndex,
            long dataStartPos, int dataCount, int nDigCount,
            ref string channelName, ref string startTime, ref string endTime, ref string durationTime, ref string aveValue)
        {
            // Outputs are reset first, so a null signal still yields a row with empty cells
            // instead of values left from a previous row.
            channelName = "";
            startTime = "";
            endTime = "";
            durationTime = "";
            aveValue = "";

            if (signal == null)
            {
                return;
            }

            channelName = GetChannelName(signal);
            string dateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";
            // The signal's first sample time is stored as a binary DateTime value, and the window
            // offsets in seconds are added to it.
            DateTime signalStartTime = DateTime.FromBinary(signal.GetStartSampleTime(0));
            if (!isRelativeTime)
            {
                // The leading apostrophe makes Excel keep the timestamp as text instead of turning
                // it into a date value.
                startTime = "'" + signalStartTime.AddSeconds(mStartTime).ToString(dateTimeFormat);
                endTime = "'" + signalStartTime.AddSeconds(mEndTime).ToString(dateTimeFormat);
            }
            else
            {
                startTime = ObdeVio.ExtFun.Round(mStartTime, nDigCount).ToString();
                endTime = ObdeVio.ExtFun.Round(mEndTime, nDigCount).ToString();
            }
            // The duration is not rounded, unlike the start and end times.
            durationTime = Math.Abs(mStartTime - mEndTime).ToString();
            float[] data = null;
            float[] timeData = null;
            // Average is taken only when samples were returned; otherwise aveValue stays empty.
            signal.ReadSerialDataFromFile(nInstantIndex, dataStartPos, dataCount, ref data, ref timeData, false);
            if (data == null || data.Length <= 0)
                return;

            aveValue = ObdeVio.ExtFun.Round(System.Linq.Enumerable.Average(data), nDigCount).ToString();
        }

        private string GetChannelName(Signal signal)
        {
            // Gives "run\signal" using the active run's name. It gives just the signal name
            // without a project, and just the run name when the signal is null.
            string channelcol = "";
            if (m_Project != null)
            {
                RunInfo runInfo = m_Project.GetActiveRunInfo();
                channelcol += runInfo.Name;
            }
            if (signal != null)
            {
                if (!string.IsNullOrEmpty(channelcol))
                {
                    channelcol += "\\";
                }
                channelcol += signal.GetName();
            }
            return channelcol;
        }

        protected override void OnUpDownKeyClick(Keys keyData)
        {
            // Arrow keys are passed to the shared handler with the current focus state and true as
            // the last argument.
            this.UpDownKeyClick(keyData, base.ContainsFocus, true);
        }

        public string GetProjectPath()
        {
            // Uses the project directory if it is non-empty, otherwise ObdeVio.Utility.CfgDir, so
            // the result is never empty.
            string result = "";
            if (this.m_Project != null)
            {
                result = this.m_Project.GetProjectDir();
            }
            if (string.IsNullOrEmpty(result))
            {
                result = ObdeVio.Utility.CfgDir;
            }
            return result;
        }

        public List<string> GetRunList()
        {
            // Returns the serial number of every run, or an empty list when there is no project.
            List<string> list = new List<string>();
            if (this.m_Project != null)
            {
                List<RunInfo> runInfo = this.m_Project.GetRunInfo();
                foreach (var item in runInfo)
                {
                    list.Add(item.RunSerialNumber);
                }
            }
            return list;
        }

        public Analysis GetAnalysis(string strkey, string type)
        {
            // Pass-through that requires m_Project to be set.
            return this.m_Project.GetAnalysis(strkey, type);
        }
    }
}
