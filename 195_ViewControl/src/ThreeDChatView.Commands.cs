/*
 * Routes display queries, display commands and signal events for a 3-D chart view whose ThreeDChat
 * controls are kept in the controls list. RegisterSignal and UnRegisterSignal attach and detach
 * the same five signal handlers, which then reset line limits, reset chat data or remove a chat.
 * Query copies a view setting into the command's parameters, and ReceiveOperateID applies
 * settings, exports pictures or video frames, and adds or removes chats. SetValueByPos and
 * SetAnalysisValue read block data from each chat's signal, turn interleaved complex pairs into
 * magnitudes through ProcessComplexData, and hand each block to SetValue. Rain-flow, AcstMatrix
 * and StrengMapMartix analyses go to their own loaders instead.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Display;
using Algorithm;
using ObdeVio;


namespace ViewControl
{
    partial class ThreeDChatView : Display.Chat
    {
        /// <summary>
        /// A change in the allowed maximum count and a change in a signal's analysis block size are
        /// handled the same way, by recomputing the line limit through ResetMaxLine.
        /// </summary>
        private void XYZ_AllowMaxCountChanged(object sender, RoutedEventArgs e)
        {
            ResetMaxLine();
        }

        void signal_EventAnalysisBlockSizeChanged(object sender, SignalEventArgs e)
        {
            ResetMaxLine();
        }

        /// <summary>
        /// A null signal is ignored. SignalDeleted serves both the closed and the deleted event, so
        /// either one removes the chat.
        /// </summary>
        private void RegisterSignal(Signal signal)
        {
            if (signal != null)
            {
                signal.EventDataChanged += UpdateDataSource;
                signal.EventSampleFreqChanged += SampleFreqChanged;
                signal.EventSignalClosed += SignalDeleted;
                signal.EventAnalysisBlockSizeChanged += signal_EventAnalysisBlockSizeChanged;
                signal.EventDelSignal += SignalDeleted;
            }
        }

        /// <summary>
        /// Removes exactly the handlers added in RegisterSignal. A handler left attached would keep
        /// this view referenced by the signal and keep receiving its events.
        /// </summary>
        private void UnRegisterSignal(Signal signal)
        {
            if (signal != null)
            {
                signal.EventDataChanged -= UpdateDataSource;
                signal.EventSampleFreqChanged -= SampleFreqChanged;
                signal.EventSignalClosed -= SignalDeleted;
                signal.EventAnalysisBlockSizeChanged -= signal_EventAnalysisBlockSizeChanged;
                signal.EventDelSignal -= SignalDeleted;
            }
        }

        private void SampleFreqChanged(object sender, SignalEventArgs e)
        {
            // Find returns the first chat whose SignalInfo list holds the changed signal, or null.
            // Only that chat's data is reset, but the view is refreshed either way.
            ThreeDChat tc = controls.Find((ThreeDChat ch) =>
            {
                foreach (SignalInfo sinfo in ch.sis)
                {
                    if (e.datachangesignal.IsSameSignal(sinfo.SignalType, sinfo.SerialNumber))
                    {
                        return true;
                    }
                }
                return false;
            }
            );
            if (tc != null)
            {
                tc.ResetChatData(true);
            }
            RefrehControl();
        }

        private void SignalDeleted(object sender, SignalEventArgs e)
        {
            DeleteController(e.datachangesignal);
        }

        /// <summary>
        /// Always returns true, even for an unknown command, which leaves cmd untouched.
        /// </summary>
        public override bool Query(QueryCommand cmd)
        {
            switch (cmd.m_OperateID)
            {
                case DisplayCommand.QueryChatSignals:
                    List<SignalInfo> sis = new List<SignalInfo>();
                    controls.ForEach((ThreeDChat ch) => sis.AddRange(ch.sis));
                    cmd.m_wParam = sis;
                    break;
                case DisplayCommand.QueryChatAxisStyle:
                    cmd.m_wParam = (int)axisStyle;
                    break;
                case DisplayCommand.QueryChatRainBow:
                    cmd.m_wParam = rainbow;
                    break;
                case DisplayCommand.QueryChatTime:
                    cmd.m_wParam = time;
                    break;
                case DisplayCommand.QueryChatSlicing:
                    cmd.m_wParam = slicing;
                    break;
                case DisplayCommand.QueryChatMaxCount:
                    // This query also writes to the fields: in scatter mode a line count above 256
                    // caps both lineCount and maxLineCount at 256. m_lParam is maxLineCount
                    // squared, so 256 gives 65536.
                    if (m_DisplayType == DisplayType.Scatter && lineCount > 256)
                    {
                        lineCount = 256;
                        maxLineCount = 256;
                    }
                    cmd.m_wParam = lineCount;
                    cmd.m_lParam = (int)Math.Pow(maxLineCount, 2d);
                    break;
                case DisplayCommand.QueryChatSpeedSignal:
                    cmd.m_wParam = speedSignal;
                    break;
                case DisplayCommand.XYZ_ACSTMatrix:
                    cmd.m_wParam = isAcstMatrix;
                    break;
                case DisplayCommand.QueryChatZType:
                    cmd.m_wParam = m_nZType;
                    break;//道的显示风格对话框
                case DisplayCommand.QueryChatXAxisType:
                    cmd.m_wParam = m_xAxisType;
                    break;//道的X轴对话框
                case DisplayCommand.QueryChatDotLen:
                    // Gives the three dot lengths as one comma-separated text, for example
                    // "2,2,4".
                    cmd.m_wParam = String.Format("{0},{1},{2}", xDotLen, yDotLen, zDotLen);
                    break;
            }
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool ReceiveOperateID(Command cmd)
        {
            // Always returns true, whether or not the command is handled.
            switch (cmd.m_OperateID)
            {
                case DisplayCommand.AnchorPointReDisplay:
                    AnchorPointEventArgs e = (AnchorPointEventArgs)cmd.m_wParam;
                    // The anchor position is always stored, but chat data is reloaded from it only
                    // during playback.
                    m_nPosAfter = e.m_pos;
                    ThreeDControl parent = m_Parent as ThreeDControl;
                    if (parent.IsPlayback())
                    {
                        SetValueByPos();
                    }
                    break;
                case DisplayCommand.GetXYZAnalysisDataSource://分析的时候，然后获取数据
                    // The command text selects the action: BMP saves a picture, AVI adds a frame,
                    // BKPIC sets the background picture file, BKTRP sets the chart opacity in
                    // quarter steps.
                    if (cmd.m_wParam.ToString() == "BMP")
                    {
                        FenbeVel.WpfUtil.ExportToPicture(((ThreeDControl)m_Parent).GetCurrentPanel(), true);
                    }
                    else if (cmd.m_wParam.ToString() == "AVI")
                    {
                        // A file name is asked for only when no recording is running and none has
                        // been chosen yet, and the callback stores the chosen path. Save is called
                        // in every case.
                        if (!avi.IsSaving && string.IsNullOrEmpty(avi.FileName))
                        {
                            FenbeVel.WpfUtil.SaveFile(4074, Environment.GetFolderPath(Environment.SpecialFolder.Desktop), (string path) => avi.FileName = path, 4030, false);
                        }
                        avi.Save(cmd.m_lParam as CheckBox, ((ThreeDControl)m_Parent).GetCurrentPanel());
                    }
                    else if (cmd.m_wParam.ToString() == "BKPIC")
                    {
                        ((ThreeDControl)m_Parent).SetBackPic(cmd.m_lParam.ToString());
                    }
                    else if (cmd.m_wParam.ToString() == "BKTRP")
                    {
                        ((ThreeDControl)m_Parent).SetOpacity(0.25 * (int)cmd.m_lParam);
                    }
                    break;
                case DisplayCommand.CloseScrollSignal:
                    DeleteController((Signal)cmd.m_wParam);
                    break;
                case DisplayCommand.SetChatAxisType:
                    // This command carries the axis style as text that is parsed to an int, while
                    // SetXYZDlgAxisType passes an AXIS_Y_TYPE value directly.
                    SetAxisType((AxisStyle)ObdeVio.ExtFun.ToInt((string)cmd.m_wParam));
                    break;
                case DisplayCommand.SetXYZDlgAxisType:
                    SetAxisType((AXIS_Y_TYPE)cmd.m_wParam);
                    break;
                case DisplayCommand.SetXYZDlgAxisX:
                    SetXAxisType((AXISSHOW_X_TYPE)cmd.m_wParam);
                    break;
                case DisplayCommand.SetChatRainBow:
                    SetRainbow((bool)cmd.m_wParam);
                    break;
                case DisplayCommand.SetXYZAnalysisTime:
                    // The time setting is changed first, and then sampling is prepared again with
                    // a new Sample_Info.
                    SetTime((bool)cmd.m_wParam);
                    PrepareSample(new Sample_Info());
                    break;
                case DisplayCommand.SetChatSlicing:
                    SetSlicing((bool)cmd.m_wParam);
                    break;
                case DisplayCommand.SetChatDotLen:
                    SetDotLen((int)cmd.m_wParam, (string)cmd.m_lParam);
                    break;
                case DisplayCommand.SetChatMaxCount:
                    SetLineCount((int)cmd.m_wParam);
                    break;
                case DisplayCommand.PrepareSample:
                    // The speed signal is stored before PrepareSample is called.
                    speedSignal = (Signal)cmd.m_wParam;
                    PrepareSample(new Sample_Info());
                    break;
                case DisplayCommand.AddScrollChat:
                    // Once four chats exist, further chats from this command are dropped without
                    // notice.
                    if (controls.Count >= 4)
                    {
                        break;
                    }
                    Signal s = (Signal)cmd.m_wParam;
                    // The chat takes its overlap and its coordinate range from the signal. In
                    // analysis mode it is filled with data at once.
                    ThreeDChat chat = AddController((string)cmd.m_lParam, s.GetOverlap(), s, s.GetMaxCoordValue(), s.GetMinCoordValue());
                    if (m_isAnalysisChat)
                    {
                        SetAnalysisValue(chat);
                    }
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// 根据横轴索引获取点信息
        /// </summary>
        public void SetValueByPos()
        {
            // Reloads the data of every chat. In playback each chat reads the block at
            // m_nPosAfter.
            foreach (var d in this.controls)
            {
                SetAnalysisValue(d);
            }
        }

        /// <summary>
        /// Complex data is interleaved as real and imaginary parts, and each pair becomes sqrt(re²
        /// + im²). For example, [3,4,0,1] gives [5,1]. Integer division drops a trailing odd
        /// element. Data that is not complex is returned as the same array.
        /// </summary>
        private static float[] ProcessComplexData(bool isComplexData, float[] ydata)
        {
            if (isComplexData)
            {
                int len = ydata.Length / 2;
                float[] ps = new float[len];
                for (int i = 0; i < len; i++)
                {
                    ps[i] = (float)Math.Sqrt(ydata[i * 2] * ydata[i * 2] + ydata[i * 2 + 1] * ydata[i * 2 + 1]);
                }
                return ps;
            }
            return ydata;
        }

        /// <summary>
        /// 分析的点数据
        /// </summary>
        /// <param name="chat"></param>
        private void SetAnalysisValue(ThreeDChat chat)
        {
            Signal s = chat.ChatSignal;
            // Chats are sent to a loader in order: rain-flow and AcstMatrix first, then
            // StrengMapMartix. Only block-serial signals with a ThreeDControl parent reach the
            // reading below.
            if (s.GetAnalysisType() == AnalysisType.AcstMatrix || s.GetAnalysisType() == AnalysisType.RainFlow)
            {
                SetRainFlow_AcstMatrixValue(chat);
                return;
            }
            if (s.GetAnalysisType() == AnalysisType.StrengMapMartix)
            {
                SetStrengMapMartixValue(chat);
                return;
            }
            if (!s.IsBlcokSerial())
            {
                return;
            }
            if (m_Parent as ThreeDControl == null)
            {
                return;
            }
            ThreeDControl zd1 = m_Parent as ThreeDControl;
            float[] vs = null;
            float[] xs = null;

            if (zd1.IsPlayback())
            {
                // In playback only one block is read, located from the buffer's instant index and
                // m_nPosAfter. The data counts as complex when it holds twice as many values as x
                // positions.
                int start = s.GetBlockDataIndex(s.GetBufferIntantIndex(), m_nPosAfter);
                s.ReadBlockDataFromFile(start, 0, s.GetMaxScreenSize(), ref vs, ref xs);
                vs = ProcessComplexData(vs.Length == 2 * xs.Length, vs);
                if (vs != null)
                {
                    if (vs.Length > 0)
                    {
                        SetValue(chat, start, vs, xs, s, true);
                    }
                }
                return;
            }

            // Outside playback the chat is cleared first and then refilled with the blocks that
            // cover the parent's time area. If the end index lies before the start index, the chat
            // stays empty.
            chat.ResetChatData(true);
            Algorithm.PreviewInfo area;
            zd1.GetTimeArea(out area);
            int ss = s.GetBlockDataIndex(area.InstantIndex, area.StartTime);
            int se = s.GetBlockDataIndex(area.InstantIndex, area.EndTime);
            if (se - ss < 0)
            {
                return;
            }
            // Blocks are read with stride c so that about lineCount lines are drawn. For lineCount
            // 100 and count 250, c is 2 (remainder 0.5), giving 125 reads. For count 280 the
            // remainder 0.8 raises c to 3, giving 94 reads. For count 150, c stays 1.
            int c = 1;
            int count = se - ss + 1;
            if (count > lineCount * 1.6667f)
            {
                c = count / lineCount;
                float dd = (float)(count % lineCount) / lineCount;
                if (dd > 0.6667f)
                {
                    c++;
                }
            }
            for (int j = ss; j <= se; j += c)
            {
                vs = null;
                xs = null;
                s.ReadBlockDataFromFile(j, 0, s.GetMaxScreenSize(), ref vs, ref xs);
                vs = ProcessComplexData(vs.Length == 2 * xs.Length, vs);
                if (vs != null)
                {
                    if (vs.Length > 0)
                    {
                        // The last argument is true only for blocks within 2*c of se. For example,
                        // with c = 2 and se = 20 it is true from j = 16 on.
                        SetValue(chat, j, vs, xs, s, j >= se - 2 * c);
                    }
                }
            }
        }

        /// <summary>
        /// 设定矩阵图的数据值
        /// </summary>
        /// <param name="chat"></param>
        private void SetRainFlow_AcstMatrixValue(ThreeDChat chat)
        {
            Signal s = chat.ChatSignal;

            if (s.IsBlcokSerial())
            {
                // Reading starts at the block for time 0 at the buffer's instant index. The
                // coordinate arrays come from the "RainFlowCoordData" parameter. Signals that are
                // not block-serial load nothing.
                int ss = s.GetBlockDataIndex(s.GetBufferIntantIndex(), 0d);
                object dss = null;
                s.GetParamValue("RainFlowCoordData", null, out dss);
                float[][] pp = dss as float[][];
                if (pp != null)
                {
                    if (pp.Length <= 0)
                    {
                        return;
                    }
                    float[] vs = null;
                    float[] xs = null;

                    // One value is read per grid cell, which is one fewer than the number of
                    // coordinates on each axis. Coordinate arrays of 11 and 21 entries give 10 ×
                    // 20 = 200 values.
                    s.ReadBlockDataFromFile(ss, 0, (pp[0].Length - 1) * (pp[1].Length - 1), ref vs, ref xs);
                    if (vs != null && vs.Length > 0)
                    {
                        SetRainFlow_AcstMatrixValue(chat, ss, pp, vs);
                    }
                    pp = null;
                }
            }
        }
    }
}
