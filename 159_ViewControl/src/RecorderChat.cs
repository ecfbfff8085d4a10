/*
 * Records cursor positions for each run on a recorder chart and applies cursor-based ranges to
 * signals. ReceiveOperateID handles chart commands. A single-cursor timebase adjust stores up to
 * three absolute cursor positions and x values per run serial number. Other commands clear or trim
 * those entries, and the scale command links each selected signal to an algorithm in a fixed group
 * and sets its range from the visible screen span and the cursor. Query exposes the stored
 * entries, and GetCursoVal turns the current cursor into an absolute position. The entries live in
 * one static helper, which saves and loads them with the layout when IsSYReport is set.
 */
using Algorithm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using System.Xml;

namespace ViewControl
{
    public class RecorderChat : Display.CommonChat
    {
        private const int KNOCKEDDOWN_GROUP = 48;

        /// <summary>
        /// Created once in the static constructor and shared by all RecorderChat instances, so
        /// entries recorded through one chart are returned by Query on any other.
        /// </summary>
        private static RecorderChatHelper m_ChartHelper;
        /// <summary>
        /// A reused query whose operate ID is 0. CI_ADJUSTSCALE passes it to ExtFun.QueryCmd and
        /// reads the selected signals back from its m_wParam.
        /// </summary>
        protected Display.QueryCommand m_QueyCmd;

        /// <summary>
        /// The base class gets the command first, and the switch runs only when the base declines
        /// it. Returns true for the timebase, HGT and set-cursor commands and false otherwise,
        /// including after the scale command has done its work.
        /// </summary>
        public override bool ReceiveOperateID(Display.Command cmd)
        {
            if (base.ReceiveOperateID(cmd))
            {
                return true;
            }

            bool res = false;

            RecorderControl aControl = m_Parent as RecorderControl;
            // param is the helper's own list, so the removals and additions below change the
            // shared state directly.
            List<RecorderChatParam> param = m_ChartHelper.recorderParam;

            switch (cmd.m_OperateID)
            {
                case (int)Display.CommandID.CI_ADJUSTTIMEBASE:
                    {
                        Display.BaseLineController lineController = GetActiveLine();
                        IRun run = aControl.GetCurrentRun();
                        if (lineController != null)
                        {
                            Display.CURSOR_TYPE cursorType = lineController.GetCursor().GetCursorType();
                            // Only a single cursor is recorded. Other cursor types do nothing here
                            // and still report true.
                            if (cursorType == Display.CURSOR_TYPE.CURSOR_TYPE_SINGLE)
                            {
                                if (string.IsNullOrEmpty(run.GetShowName()))
                                {
                                    return false;
                                }

                                long cusorPos;
                                double handleCursorVal;
                                GetCursoVal(out cusorPos, out handleCursorVal);

                                List<long> saveCursor = new List<long>();
                                List<double> savePointX = new List<double>();
                                int index = -1;
                                // If several entries match the run, the last one wins and only
                                // that one is removed. Its lists are reused, so the new entry
                                // keeps the earlier points.
                                for (int i = 0; i < param.Count; i++)
                                {
                                    RecorderChatParam item = param[i];
                                    if (item.runSerNUM == run.GetRunSerialNumber())
                                    {
                                        saveCursor = item.saveCursor;
                                        savePointX = item.savePointX;
                                        index = i;
                                    }
                                }
                                if (index != -1)
                                {
                                    param.RemoveAt(index);
                                }
                                // Each list keeps at most three values. With three already stored,
                                // the new value is dropped, but the entry is still moved to the
                                // end of param. For example, lists [a, b] become [a, b, c], and a
                                // fourth call leaves them unchanged.
                                if (saveCursor.Count < 3)
                                {
                                    saveCursor.Add(cusorPos);
                                }
                                if (savePointX.Count < 3)
                                {
                                    savePointX.Add(handleCursorVal);
                                }
                                param.Add(new RecorderChatParam(saveCursor, savePointX, run.GetShowName(), run.GetRunSerialNumber()));
                            }
                        }
                    }
                    res = true;
                    break;
                case (int)Display.CommandID.CI_HGT:
                    {
                        // The saved entry is cleared only if this query succeeds. Otherwise the
                        // method returns false before storing param.
                        Display.QueryCommand queryCmd = new Display.QueryCommand(1);
                        if (!Query(queryCmd))
                        {
                            return false;
                        }
                        IRun run = aControl.GetCurrentRun();
                        int index = -1;
                        for (int i = 0; i < param.Count; i++)
                        {
                            if (param[i].runSerNUM == run.GetRunSerialNumber())
                            {
                                index = i;
                            }
                        }
                        if (index != -1)
                        {
                            param.RemoveAt(index);
                        }
                    }
                    res = true;
                    break;
                case (int)Display.CommandID.CI_SETCURSOR:
                    {
                        string serialNum = (string)cmd.m_wParam;
                        // m_lParam is one-based, so a value of 1 removes the first saved cursor
                        // and x value. The same index is removed from both lists, which keeps them
                        // aligned.
                        int index = (int)cmd.m_lParam - 1;
                        foreach (var item in param)
                        {
                            if (item.runSerNUM == serialNum)
                            {
                                item.saveCursor.RemoveAt(index);
                                item.savePointX.RemoveAt(index);
                            }
                        }
                    }
                    res = true;
                    break;
                case (int)Display.CommandID.CI_BLOCK:
                    res = false;
                    break;

                case (int)Display.CommandID.CI_ADJUSTSCALE:
                    {
                        // Groups the selected signals by run serial number, so each run's analysis
                        // is looked up once.
                        Dictionary<string, List<SignalInfo>> runSignals = new Dictionary<string, List<SignalInfo>>();
                        if (ExtFun.QueryCmd(this, m_QueyCmd, 0, null, null))
                        {
                            List<SignalInfo> selectSignals = m_QueyCmd.m_wParam as List<SignalInfo>;
                            foreach (SignalInfo signalInfo in selectSignals)
                            {
                                if (!runSignals.ContainsKey(signalInfo.RunSerialNumber))
                                {
                                    runSignals.Add(signalInfo.RunSerialNumber, new List<SignalInfo>());
                                }
                                runSignals[signalInfo.RunSerialNumber].Add(signalInfo);
                            }
                        }

                        foreach (string runSerialNumber in runSignals.Keys)
                        {
                            Analysis analysis = aControl.GetAnalysis(runSerialNumber,
                                "ADA510AF-AF13-4B86-A8AE-F58B40DE9012");
                            // Uses the first group with this ID, or creates one if none exists.
                            List<Group> groups = analysis.FindGroup(KNOCKEDDOWN_GROUP);
                            Group group = null;
                            if (groups.Count > 0)
                            {
                                group = groups[0];
                            }
                            else
                            {
                                group = analysis.CreateGroup(KNOCKEDDOWN_GROUP);
                            }
                            if (group != null)
                            {
                                List<SignalInfo> signalList = runSignals[runSerialNumber];
                                if (signalList != null && signalList.Count >= 1)
                                {
                                    foreach (var item in signalList)
                                    {
                                        Signal signal = aControl.LookUpSignal(item);
                                        if (signal != null)
                                        {
                                            //添加击倒
                                            Algorithm.DHAlgorithm knockedAlg = group.FindAlgBaseSourceSignal(signal);
                                            // A signal gets a new algorithm only when the group
                                            // has none based on it, so repeating the command
                                            // recalculates the range instead of adding another
                                            // algorithm.
                                            if (knockedAlg == null)
                                            {
                                                knockedAlg = group.CreateDHAlgorithm(KNOCKEDDOWN_GROUP);
                                                knockedAlg.LinkSignal(new Algorithm.Signal[] { signal });
                                            }
                                            long val;
                                            double pos;
                                            // The range spans the visible screen start and end,
                                            // and the absolute cursor position from GetCursoVal is
                                            // passed as the last argument.
                                            Display.Position screenPos = GetCursoVal(out val, out pos);
                                            knockedAlg.CalRange(0, screenPos.ScreenStartPos, screenPos.ScreenEndPos, val);
                                        }
                                    }
                                }
                            }
                        }
                        // Called once after every run has been processed, even when no signals
                        // were selected.
                        aControl.FrishSelectSignalChanged();
                    }
                    res = false;
                    break;
                default:
                    res = false;
                    break;
            }
            // Stores the same list reference back. Early returns skip this line, but their changes
            // are already in the shared list.
            m_ChartHelper.recorderParam = param;
            return res;
        }

        public override bool Query(Display.QueryCommand querycmd)
        {
            switch (querycmd.m_OperateID)
            {
                // Maps each run serial number to its saved cursor list. Dictionary.Add throws if
                // two entries share a serial number.
                case Display.QUERY_ID.OPERATE_QUERY_SYPOSITION:
                    {
                        Dictionary<string, List<long>> ret = new Dictionary<string, List<long>>();
                        foreach (var item in m_ChartHelper.recorderParam)
                        {
                            ret.Add(item.runSerNUM, item.saveCursor);
                        }

                        querycmd.m_wParam = ret;
                        return true;
                    }
                // Returns one tuple per entry, in param order: run name, serial number and saved x
                // values. The lists handed out are the stored ones, not copies.
                case Display.QUERY_ID.OPERATE_QUERY_TAKEPOINT:
                    {
                        List<Tuple<string, string, List<double>>> param
                            = new List<Tuple<string, string, List<double>>>();
                        foreach (var item in m_ChartHelper.recorderParam)
                        {
                            param.Add(new Tuple<string, string, List<double>>(item.runName, item.runSerNUM, item.savePointX));
                        }
                        querycmd.m_wParam = param;
                        return true;
                    }
                default:
                    // All other query IDs go to the query controller.
                    return m_QueryController.Query(querycmd);
            }
        }

        /// <summary>
        /// Reads the screen position first, then the cursor. Both out values stay zero if either
        /// query fails or the cursor count is not exactly one. The return value is null only when
        /// the position query fails.
        /// </summary>
        private Display.Position GetCursoVal(out long cursorVal, out double pointXVal)
        {
            cursorVal = 0L;
            pointXVal = 0.0;
            Display.QueryCommand queryCmd = new Display.QueryCommand(Display.QUERY_ID.OPERATE_QUERY_POSITION);
            if (!Query(queryCmd))
            {
                return null;
            }
            Display.Position pos = (Display.Position)queryCmd.m_wParam;
            long val = pos.ScreenStartPos;
            queryCmd.m_OperateID = Display.QUERY_ID.OPERATE_GET_CURSORVALUE;
            if (!Query(queryCmd))
            {
                return pos;
            }
            Display.CURSOR cursoMap = (Display.CURSOR)queryCmd.m_wParam;
            if (cursoMap.GetCursorCount() != 1)
            {
                return pos;
            }
            DPOS m_DPos = cursoMap.GetCoordValue(0);
            pointXVal = m_DPos.x;
            long dVal = cursoMap.GetCursorPos(0);
            // The cursor position is relative to the screen start. A start of 1000 with a cursor
            // at 250 gives 1250.
            cursorVal = val + dVal;
            return pos;
        }

        public override void SaveLayOut(XmlElement node, Display.ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            m_LayOut.GetLayOutXML(node, replaceInfo, bSaveData, bWordSave);
            // Cursor entries are saved only for SY reports, under the project path of the parent
            // control.
            if (RecorderHelper.IsSYReport)
            {
                RecorderControl aControl = m_Parent as RecorderControl;
                m_ChartHelper.SaveParam(aControl.GetProjectPath());
            }
        }

        public override void LoadLayOut(XmlNode node, Algorithm.IFindSignal findsignal = null, Algorithm.ISignalInfoQuery query = null)
        {
            m_LayOut.SetLayOutXML(node, findsignal, query);
            if (RecorderHelper.IsSYReport)
            {
                RecorderControl aControl = m_Parent as RecorderControl;
                // Loading also takes the parent's run list along with the project path.
                m_ChartHelper.LoadParam(aControl.GetProjectPath(), aControl.GetRunList());
            }
        }

        public RecorderChat()
        {
            m_QueyCmd = new Display.QueryCommand(0);
            CommonInit();
        }

        static RecorderChat()
        {
            m_ChartHelper = new RecorderChatHelper();
        }
    }
}
