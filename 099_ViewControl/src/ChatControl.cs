/*
 * Hosts one of three chart kinds (recorder, 2D or XY, picked by ChatEnum) for hydraulic valve
 * experiments, and turns signal selections into chart commands. Selections enter through
 * ChangeSelectLine: Validate filters them by signal type, XY charts go through ChangeXYSelectLine
 * and SingleXLineChange (or BindSignalForXY for the two drift experiments), and other charts get
 * one line per signal. SetTimeArea stores the preview span and calls CalData, which queries the
 * chart, computes experiment values and raises CalSourceEvent. For NoloadFlow it also stores
 * curves under locker that the paint handler overlays. ChangeParam must run before
 * InitBaseControl, because chart setup and most calculations read Param.Type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Algorithm;
using Display;
using ViewControl;
using System.Drawing;
using ObdeVio;
using FenbeVel;


namespace ViewControl
{
    /// <summary>
    /// Chat控件
    /// </summary>
    public class ChatControl : BaseControl
    {
        internal delegate void CalSourceDataHandler(List<float> result);
        internal delegate void KeyUpHandler(KeyEventArgs e);
        internal delegate void RefreshTreeHandler();
        /// <summary>
        /// Raised by CalData with the computed values. PressureCharacters yields two values,
        /// NoloadFlow four (run-off plus, minimum plus, partial, type) and InternalLeakage one (the
        /// Y maximum). While it is unset, CalData only clears the stored curves.
        /// </summary>
        internal CalSourceDataHandler CalSourceEvent;
        /// <summary>
        /// When set, this takes over the Delete key completely and the base key handling is
        /// skipped.
        /// </summary>
        internal KeyUpHandler DelKeyUp;
        /// <summary>
        /// Called after each single-signal selection change through RefreshMainTree.
        /// </summary>
        internal RefreshTreeHandler RefreshTree;
        private ChatTypeDefine typeDefine;
        /// <summary>
        /// Chooses what CreateChat builds and which signal types Validate accepts. Assigning it
        /// does not rebuild the chart; InitBaseControl rebuilds only when the value differs from
        /// the current one.
        /// </summary>
        internal ChatTypeDefine ChatEnum { get { return typeDefine; } set { typeDefine = value; } }
        /// <summary>
        /// Null until ChangeParam stores it. InitChat, CalData, GetCursorInfo and ResetData read
        /// Param.Type directly, so it must be set first.
        /// </summary>
        private ExpermentParam Param;
        //装载流量曲线结果参数
        private float[] flowXNameLine = null;
        /// <summary>
        /// The nominal curve (Name) and the run-off plus curve (Plus) for NoloadFlow. CalData
        /// writes them under locker and the paint handler reads them under locker. The overlay is
        /// drawn only when all four are non-null.
        /// </summary>
        private float[] flowYNameLine = null;
        private float[] flowXPlusLine = null;
        private float[] flowYPlusLine = null;
        //页面刷新标识符
        internal bool IsUnInit = true;
        //波形时间区域
        private SignalTimeArea TimeArea = new SignalTimeArea();
        //线程锁
        private object locker = new object();
        //选中的信号信息集合
        protected List<SignalInfo> m_lstSignalInfo;
        //新增的虚拟信号
        private List<Signal> desSignalList = null;

        /// <summary>
        /// Only stores the signal lookup that every FindSignal call in this class uses. The chart
        /// itself is not created until InitBaseControl.
        /// </summary>
        public ChatControl(IFindSignal findSignal)
        {
            m_IsDesigner = false;
            m_SignalQuery = findSignal;
        }

        /// <summary>
        /// Draws the chart into the off-screen bitmap, adds the NoloadFlow curves on top, then
        /// copies the bitmap to the screen in one step.
        /// </summary>
        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            CreateBitmap();
            Graphics g1 = Graphics.FromImage(ControlBitmap);
            Graphics g2 = e.Graphics;
            // Limits drawing on the bitmap to the region Windows is repainting.
            g1.IntersectClip(g2.Clip);
            if (m_Chat != null)
            {
                m_Chat.DrawAllLine(g1);
                // The overlay applies only to NoloadFlow, and only after CalData has produced all
                // four curve arrays.
                if (Param != null && Param.Type == ExperimentType.NoloadFlow &&
                    flowXNameLine != null && flowYNameLine != null &&
                    flowXPlusLine != null && flowYPlusLine != null)
                {
                    Point[] pos1 = null;
                    Point[] pos2 = null;
                    //防止页面运行到这里出现线程变更造成数据错误
                    lock (locker)
                    {
                        // Converts data values to screen points through a chart query. Both
                        // conversions run inside the lock so they see one consistent set of arrays
                        // while CalData may be replacing them; drawing happens outside the lock so
                        // it is held only briefly.
                        pos1 = CalPoint(flowXPlusLine, flowYPlusLine);
                        pos2 = CalPoint(flowXNameLine, flowYNameLine);
                    }
                    // A point array is null when the chart returned no points, and DrawOffset then
                    // draws nothing for that curve.
                    DrawOffset(g1, pos1, Color.AliceBlue, false);
                    // ANDing the ARGB values FFF0F8FF and FF808080 gives FF808080, so the nominal
                    // curve comes out the same as Gray and darker than the run-off curve.
                    DrawOffset(g1, pos2, Color.FromArgb(Color.AliceBlue.ToArgb() & Color.Gray.ToArgb()), false);
                    pos2 = null;
                    pos1 = null;
                }
            }
            // Copies the bitmap, overlay included, onto the real paint surface.
            DrawImage(g2);
        }

        public override void BaseControlKeyUp(object sender, KeyEventArgs e)
        {
            // A Delete key with a subscriber is handled only by DelKeyUp; every other key goes to
            // the base handler.
            if (e.KeyCode == Keys.Delete && DelKeyUp != null)
            {
                DelKeyUp(e);
                return;
            }
            base.BaseControlKeyUp(sender, e);
        }

        /// <summary>
        /// 选择信号变更事件
        /// </summary>
        public override void ChangeSelectLine(List<SignalInfo> lstsignainfo, bool bAdd)
        {
            // Removals (bAdd false) are ignored entirely; each added item goes through the
            // single-signal overload in list order.
            if (m_SignalQuery == null || !bAdd || lstsignainfo == null)
                return;
            IsUnInit = false;
            foreach (var item in lstsignainfo)
            {
                ChangeSelectLine(item);
            }
        }
        /// <summary>
        /// 选择信号变更事件
        /// </summary>
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            // Validate returns true for a signal type the chart kind does not accept, so true
            // means the signal is dropped. For example, a transfer signal sent to a RecorderChat
            // is ignored.
            if (m_SignalQuery == null || Validate(signainfo))
                return;
            // Takes the time span from the data preview only while its start and end times are
            // equal, so a span already set through SetTimeArea is kept.
            if (HydrovalveDefine.DataPreView != null && TimeArea.Starttime == TimeArea.EndTime)
            {
                PreviewInfo info = HydrovalveDefine.DataPreView.GetTimeArea();
                TimeArea.IntantIndex = info.InstantIndex;
                TimeArea.Starttime = info.StartTime;
                TimeArea.EndTime = info.EndTime;
            }

            // XY charts keep their own selection list and never reach the per-signal line command
            // below.
            if (ChatEnum == ChatTypeDefine.XYChat)
            {
                ChangeXYSelectLine(signainfo);
                RefreshMainTree();
                return;
            }

            // May be null when the signal is not found; GetAddLineInfo then returns false and
            // nothing is sent.
            Signal rightSignal = m_SignalQuery.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);
            int type = 3; // SET_DISPLAY_SIGNAL_LINE
            // GetSelectSignal also refreshes m_SelSignalSerial, so the Exists check sees the
            // current selection. A signal already among the selected serials is sent to the chart
            // as its SignalInfo with command 113 instead of as a new line.
            bool isCursor = GetSelectSignal() == null ? false : Array.Exists<String>(m_SelSignalSerial, (F) => { return F == signainfo.SerialNumber; });
            if (isCursor)
            {
                type = 113;
            }
            if (type == 3)
            {
                AddLineInfo lineInfo;
                // Returns early without sending or refreshing the tree when no line description
                // can be built.
                if (!GetAddLineInfo(rightSignal, signainfo.RunSerialNumber, out lineInfo))
                {
                    return;
                }
                ExtFun.SendCmd(m_Chat, type, lineInfo);
            }
            else
            {
                ExtFun.SendCmd(m_Chat, type, signainfo);
            }
            if (type == 3)
            {
                //光标类型 - 十字线
                SetProjectCursor(CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
            }
            RefreshMainTree();
        }
        /// <summary>
        /// 刷新右侧光标信息
        /// </summary>
        /// <param name="info"></param>
        public override void SetTimeArea(PreviewInfo info)
        {
            // Also keeps the yellow line position, then recomputes the experiment values for the
            // new span.
            base.SetTimeArea(info);
            TimeArea.IntantIndex = info.InstantIndex;
            TimeArea.Starttime = info.StartTime;
            TimeArea.EndTime = info.EndTime;
            TimeArea.DBPos = info.YellowLinePos;
            CalData();
        }
        /// <summary>
        /// 锚点同步右侧时间区域
        /// </summary>
        /// <param name="nIntantIndex"></param>
        /// <param name="dbPoint"></param>
        public override void SetAnchorPoint(int nIntantIndex, double dbPoint)
        {
            // Only 2D charts follow the anchor point; recorder and XY charts ignore it.
            if (ChatEnum == ChatTypeDefine.TwoDChat)
            {
                base.SetAnchorPoint(nIntantIndex, dbPoint);
            }
        }
        /// <summary>
        /// 获取已勾选的信号名称
        /// </summary>
        /// <returns></returns>
        public override string[] GetSelectSignal()
        {
            // For XY charts the serial numbers come from the local list in its order, with null
            // for an empty list. Other charts ask the base class. Either way the result is cached
            // in m_SelSignalSerial, which SingleXLineChange reads later.
            if (m_Chat is XYChat)
            {
                if (m_lstSignalInfo != null && m_lstSignalInfo.Count > 0)
                {
                    m_SelSignalSerial = m_lstSignalInfo.Select(item => item.SerialNumber).ToArray();
                }
                else
                {
                    m_SelSignalSerial = null;
                }
            }
            else
            {
                m_SelSignalSerial = base.GetSelectSignal();
            }
            return m_SelSignalSerial;
        }

        /// <summary>
        /// 获取光标信息
        /// </summary>
        internal CURSOR GetCursorInfo()
        {
            // Returns null unless the experiment is one of the two drift types, the chart is a
            // recorder chart and the chart answers the query. The as-cast also yields null when
            // the answer is not a CURSOR.
            CURSOR cr = null;
            if (Param.Type == ExperimentType.SupplyVoltDrift
                || Param.Type == ExperimentType.BackVoltDrift)
            {
                if (ChatEnum == ChatTypeDefine.RecorderChat)
                {
                    QueryCommand query = new QueryCommand((int)OUTTER_CMD_TYPE.GET_DISPLAY_CURSOR_INFO);
                    if (m_Chat.Query(query))
                    {
                        cr = query.m_wParam as Display.CURSOR;
                    }
                }
            }
            return cr;
        }

        /// <summary>
        /// 获取实时数据
        /// </summary>
        internal void CalCurData(CURSOR cursor)
        {
            // Works only with exactly two selected signals and a double cursor, whose two
            // positions bound the sample range used below.
            if (m_lstSignalInfo == null || m_lstSignalInfo.Count != 2 || cursor == null 
                || cursor.GetCursorType() != CURSOR_TYPE.CURSOR_TYPE_DOUBLE) return;
            // The input box opens 35 pixels below the mouse pointer.
            DoubleBox input = new DoubleBox(
                new Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y + 35), "0", MultiLanguage.GetText(4633));
            // The box closes without a DialogResult either way; Value is only written by its OK
            // path, so NaN left in it means the box was closed without a value.
            input.Value = double.NaN;
            input.ShowDialog();
            if (double.IsNaN(input.Value)) { input.Dispose(); return; }
            float inputValue = (float)input.Value;
            input.Dispose();
            input = null;
            // These are the real signals used for the calculation; the two virtual signals found
            // below receive the results and are matched by serial number.
            Signal leftSignal = GetSignal(m_lstSignalInfo[0]), rightSignal = GetSignal(m_lstSignalInfo[1]);
            if (leftSignal == null || rightSignal == null) return;
            Signal desSignal1 = desSignalList.Find(F => F.GetSerialNumber() == m_lstSignalInfo[0].SerialNumber), 
                   desSignal2 = desSignalList.Find(F => F.GetSerialNumber() == m_lstSignalInfo[1].SerialNumber);
            // The new point goes at the current end of the first virtual buffer. The two cursor
            // positions give the sample range passed to CalData.
            int nInantIndex = leftSignal.GetBufferIntantIndex();
            long enterPos = desSignal1.GetSerialBufferEndPos(), 
                 startPos = cursor.GetCursorPos(0), endPos = cursor.GetCursorPos(1);
            float[] valueArr = { inputValue };
            // Each call appends one XY point: the typed value as X and the computed value as Y.
            // For example, typing 12.5 when the calculation returns 3.2 adds (12.5, 3.2) at
            // enterPos.
            desSignal1.SaveSerialDataToBuffer(0, enterPos, 1, valueArr, 0, true);
            desSignal2.SaveSerialDataToBuffer(0, enterPos, 1, new float[] { CalData(leftSignal, rightSignal, nInantIndex, startPos, endPos) }, 0, true);
            // The chart redraws only while m_bRefresChat is true, so it is set around RefreshChat
            // and cleared again afterwards.
            m_Chat.m_bRefresChat = true;
            m_Chat.RefreshChat();
            m_Chat.m_bRefresChat = false;
        }

        /// <summary>
        /// 恢复所有数据
        /// </summary>
        internal void ResetData()
        {
            // Runs only for the drift experiments on an XY chart with both virtual signals
            // present.
            if (Param.Type == ExperimentType.SupplyVoltDrift
                || Param.Type == ExperimentType.BackVoltDrift)
            {
                if (desSignalList != null && desSignalList.Count == 2 && m_Chat is XYChat)
                {
                    desSignalList.ForEach(F => 
                    {
                        int bufferSize = (int)F.GetSerialBufferCount();
                        //为防止引用失效致使重置失败(缓冲区死循环), 提前预存缓存区大小
                        F.ClearBufferData();
                        // Clear, resize and Reset run in this order so that each virtual signal
                        // keeps its old capacity but starts empty.
                        F.SetSerialBufferSize(bufferSize);
                        F.Reset();
                    });
                    m_Chat.m_bRefresChat = true;
                    m_Chat.RefreshChat();
                    m_Chat.m_bRefresChat = false;
                }
            }
        }

        /// <summary>
        /// (48/53号实验)绑定信号(重置信号为2时删除旧的叠加新的信号)
        /// </summary>
        private void BindSignalForXY(SignalInfo signainfo)
        {
            // Clicking a paired signal again removes it. For example, with [A, B] clicking A
            // removes A. Clicking a new signal C drops B (index 1), keeps A's virtual signal and
            // creates C's, giving the pair A–C. With only [A] and no virtual signals, A's virtual
            // signal is created first, then C's.
            Signal source = GetSignal(signainfo);
            if (source != null)
            {
                int index = m_lstSignalInfo.FindIndex(F => F.SignalType == signainfo.SignalType && F.RunSerialNumber == signainfo.RunSerialNumber
                    && F.SerialNumber == signainfo.SerialNumber);
                if (index >= 0)
                {
                    //删除虚拟信号
                    DelSignal(source, index);
                    return;
                }
                if (m_lstSignalInfo.Count >= 2)
                {
                    DelSignal(source, 1);
                }
                // The first selected signal needs a virtual copy only when none exist yet, so the
                // X side of the pair is created once.
                if (desSignalList == null || desSignalList.Count == 0)
                {
                    //创建虚拟信号1
                    CreateSignal(GetSignal(m_lstSignalInfo[0]), m_lstSignalInfo[0]);
                }
                //创建虚拟信号2
                CreateSignal(source, signainfo);
            }
        }

        /// <summary>
        /// 计算实时值
        /// </summary>
        /// <param name="signal1">左偏左的信号</param>
        /// <param name="signal2">右偏左的信号</param>
        /// <param name="nInantIndex"></param>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        private float CalData(Signal signal1, Signal signal2, int nInantIndex, long startIndex, long endIndex)
        {
            // Reads endIndex − startIndex samples from each signal, starting at startIndex. With
            // cursors at 100 and 300, that is 200 samples each. Only the ref output of
            // GetStressUpAndZeroPartial is returned.
            float result = 0f;
            float[] xArr = null, yArr = null, timeArr = null;
            signal1.ReadSerialDataFromFile(nInantIndex, startIndex, endIndex - startIndex, ref xArr, ref timeArr, false);
            signal2.ReadSerialDataFromFile(nInantIndex, startIndex, endIndex - startIndex, ref yArr, ref timeArr, false);
            Hydrovalve.GetStressUpAndZeroPartial(xArr, yArr, (float)Param.RailValue, ref result);
            return result;
        }
        /// <summary>
        /// 2号实验变更信号
        /// </summary>
        /// <param name="signainfo"></param>
        private void ChangeXYSelectLine(SignalInfo signainfo)
        {
            // Order matters: the selection list is updated first, then delete events are hooked
            // for the resulting signals, the cursor is placed, and finally the values are
            // recomputed.
            if (m_SignalQuery == null || Param == null)
                return;
            SingleXLineChange(signainfo);

            // Returns the lookup result for the last list entry, or null for an empty list or an
            // unknown last signal.
            Signal defSignal = RegisterEventDelSignal();
            if (defSignal != null)
            {
                // Puts a single cursor at the middle of the time span, in samples. For a span of 2
                // s to 6 s at 1000 Hz: (2 + 2) × 1000 = 4000.
                int start = (int)((TimeArea.Starttime + (TimeArea.EndTime - TimeArea.Starttime) / 2) * defSignal.GetSampleFreq());
                SetCursor(CURSOR_TYPE.CURSOR_TYPE_SINGLE, start, 0);
            }
            if (Param.Type == ExperimentType.InternalLeakage
                || Param.Type == ExperimentType.PressureCharacters
                || Param.Type == ExperimentType.NoloadFlow)
            {
                CalData();
            }
        }
        /// <summary>
        /// 创建虚拟信号
        /// </summary>
        private void CreateSignal(Signal sourceSignal, SignalInfo signflInfo)
        {
            // Builds an empty virtual signal that copies the source's settings but takes the
            // selected info's serial number and name. Later serial-number lookups therefore find
            // it. Its 2048-sample buffer matches the ScreenDataCount used for virtual lines.
            Signal desSignal = new Signal();
            desSignal.SetDataBuffer(new DataBuffer(0));
            desSignal.InitSignal(sourceSignal);
            desSignal.GetAttri().m_SerialNumber = signflInfo.SerialNumber;
            desSignal.ChangeSignalName(signflInfo.Name);
            desSignal.SetSerialBufferSize(2048);
            desSignal.ResetBuffer();
            if (desSignalList == null) desSignalList = new List<Signal>();
            desSignalList.Add(desSignal);
            if (!m_lstSignalInfo.Exists(F => F.SerialNumber == signflInfo.SerialNumber))
            {
                m_lstSignalInfo.Add(signflInfo);
            }
            AddLineInfo lineInfo = null;
            // Once two virtual signals exist, one line is sent with the first as X and the newly
            // created one as Y.
            if (desSignalList.Count == 2)
            {
                if (GetLineConditions(desSignalList[0], desSignal, out lineInfo))
                {
                    ExtFun.SendCmd(m_Chat, (int)INNER_CMD_TYPE.SET_DISPLAY_SIGNAL_LINE, lineInfo);
                }
            }
        }
        /// <summary>
        /// 获取波形显示列表
        /// </summary>
        internal int GetShowDataLength()
        {
            if (Param == null) return 0;
            // Asks the chart for its upsampling frequency and returns it times the span length.
            // For example, 4 s at 500 Hz gives 2000.
            ExtFun.QueryCmd(m_Chat, m_QueyCmd, (int)INNER_CMD_TYPE.GET_UP_SAMPLE_FREQ, null, null);
            float result = (float)m_QueyCmd.m_wParam;
            return (int)((TimeArea.EndTime - TimeArea.Starttime) * result);
        }
        /// <summary>
        /// 计算实时参数
        /// </summary>
        private void CalData()
        {
            // Any other experiment type leaves everything unchanged.
            if (Param.Type == ExperimentType.PressureCharacters
                || Param.Type == ExperimentType.NoloadFlow
                || Param.Type == ExperimentType.InternalLeakage)
            {
                // The chart returns the X values in m_wParam and the Y values in m_lParam for the
                // given instance and time span.
                QueryCommand query = new QueryCommand((int)OUTTER_CMD_TYPE.GET_CHAT_POSITION, TimeArea.IntantIndex, TimeArea.Starttime, TimeArea.EndTime);
                m_Chat.Query(query);
                if (query.m_wParam != null && query.m_lParam != null)
                {
                    List<float[]> xList = query.m_wParam as List<float[]>;
                    List<float[]> yList = query.m_lParam as List<float[]>;
                    //防止页面运行到这里出现线程变更造成数据错误
                    lock (locker)
                    {
                        // Curves are cleared before validation so that a failed or skipped
                        // calculation removes stale curves, and the paint handler then draws no
                        // overlay.
                        flowXNameLine = flowYPlusLine = flowXPlusLine = flowYNameLine = null;
                    }
                    // Requires exactly one X and one Y array of equal, non-zero length, plus a
                    // subscriber to receive the result.
                    if (xList != null && yList != null && xList.Count == 1 && yList.Count == 1 && xList[0].Length == yList[0].Length && xList[0].Length > 0 && CalSourceEvent != null)
                    {
                        List<float> result = new List<float>();
                        if (Param.Type == ExperimentType.PressureCharacters)
                        {
                            float low = 0f;
                            // The first value is the function's return value; the second is what
                            // it writes into low.
                            result.Add(Hydrovalve.GetStressUpAndZeroPartial(xList[0], yList[0], (float)Param.RailValue, ref low));
                            result.Add(low);
                        }
                        else if (Param.Type == ExperimentType.NoloadFlow)
                        {
                            float partial = 0f, runoffPlus = 0f, minPlus = 0f, type = 0f;
                            lock (locker)
                            {
                                flowXNameLine = flowYNameLine = flowXPlusLine = flowYPlusLine = null;
                            }
                            // Only the ref output (type) of this call is kept.
                            Hydrovalve.GetStressUpAndZeroPartial(xList[0], yList[0], (float)Param.RailValue, ref type);
                            float[] arrY;
                            // Produces the nominal curve as arrX/arrY and writes the partial
                            // value.
                            float[] arrX = Hydrovalve.GetNamialCurve(xList[0], yList[0], (float)Param.RailValue, ref partial, out arrY);
                            float[] lineXLowPlus, lineXHeightPlus, lineYLowPlus, lineYHeightPlus;
                            // Splits the run-off plus curve into a low and a high segment for X
                            // and Y, and writes the run-off plus and minimum plus values.
                            Hydrovalve.GetRunoffPlus(arrX, arrY, (float)Param.RailValue, out lineXLowPlus, out lineYLowPlus, out lineXHeightPlus, out lineYHeightPlus, ref runoffPlus, ref minPlus);
                            lock (locker)
                            {
                                flowXPlusLine = new float[lineXLowPlus.Length + lineXHeightPlus.Length];
                                flowYPlusLine = new float[lineYLowPlus.Length + lineYHeightPlus.Length];
                                flowXNameLine = new float[arrX.Length];
                                flowYNameLine = new float[arrY.Length];
                                // The nominal arrays are stored as returned, without the NaN and
                                // Infinity replacement that LinkArray gives the plus lines.
                                flowXNameLine = arrX;
                                flowYNameLine = arrY;
                                // The low segment comes first, then the high one. For example, 3
                                // low points and 5 high points give 8 points, with the low points
                                // at indexes 0 to 2.
                                flowXPlusLine = LinkArray(lineXLowPlus, lineXHeightPlus);
                                flowYPlusLine = LinkArray(lineYLowPlus, lineYHeightPlus);
                            }
                            arrX = null;
                            arrY = null;
                            lineXLowPlus = null;
                            lineYLowPlus = null;
                            lineXHeightPlus = null;
                            lineYHeightPlus = null;
                            // Result order is run-off plus, minimum plus, partial, type, each with
                            // NaN or Infinity turned into 0.
                            result.Add(ValidateData(runoffPlus));
                            result.Add(ValidateData(minPlus));
                            result.Add(ValidateData(partial));
                            result.Add(ValidateData(type));
                        }
                        else if (Param.Type == ExperimentType.InternalLeakage)
                        {
                            result.Clear();
                            // InternalLeakage reports the largest Y value in the span.
                            result.Add(yList[0].Max());
                        }
                        // Subscribers run synchronously before the repaint is requested.
                        CalSourceEvent(result);
                        if (Param.Type == ExperimentType.NoloadFlow)
                        {
                            // Only NoloadFlow draws an overlay, so only it needs a repaint here.
                            Invalidate();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 校验数据
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private float ValidateData(float value)
        {
            // Turns NaN and both infinities into 0. For example, a 0/0 result is reported as 0.
            if (float.IsNaN(value) || float.IsInfinity(value))
            {
                value = 0;
            }
            return value;
        }
        /// <summary>
        /// 删除虚拟信号及信号集合中的信号
        /// </summary>
        /// <param name="index">信号索引</param>
        private void DelSignal(Signal sourceSignal1, int index)
        {
            // Removes the entry and, while the list is not empty, tells the chart about the change
            // with the source first. For example, from [A, B] with index 1 the list becomes [A]
            // and (A, B) is sent. With index 0 the removed entry goes first and the new source
            // second.
            SignalInfo info = m_lstSignalInfo[index];
            m_lstSignalInfo.RemoveAt(index);

            if (m_lstSignalInfo.Count > 0)
            {
                if (index == 0)
                {
                    ExtFun.SendCmd(m_Chat, (int)INNER_CMD_TYPE.CHANGE_DISPLAY_XY_IOADING, info, m_lstSignalInfo[0]);
                }
                else
                {
                    ExtFun.SendCmd(m_Chat, (int)INNER_CMD_TYPE.CHANGE_DISPLAY_XY_IOADING, m_lstSignalInfo[0], info);
                }
            }
            if (desSignalList != null && desSignalList.Count > 0)
            {
                // The virtual signal with the removed serial number is dropped too; other entries
                // are kept.
                desSignalList.RemoveAll(item => item.GetSerialNumber() == info.SerialNumber);
            }
        }
        /// <summary>
        /// 获取绘图条件
        /// </summary>
        private bool GetLineConditions(SignalInfo signalinfo1, SignalInfo signalinfo2, out AddLineInfo lineinfo)
        {
            // Builds an X/Y line from two real signals, with time-series information taken from
            // the preview and not tied to one signal. It always returns true, and the screen data
            // count is forced to 64 after the agent has filled the line.
            LineAgent agent = new LineAgent();
            if (m_Query != null)
            {
                agent.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();
                agent.m_bFreeze = m_Query.IsFreeze();
            }
            agent.InitTimeSerialInfo(m_DataPreView, null, m_IsAnalysis);
            agent.m_strXRunSerialNumber = signalinfo1.RunSerialNumber;
            agent.m_XSignal = m_SignalQuery.FindSignal(signalinfo1.RunSerialNumber, signalinfo1.SignalType, signalinfo1.SerialNumber);
            agent.m_strYRunSerialNumber = signalinfo2.RunSerialNumber;
            agent.m_YSignal = m_SignalQuery.FindSignal(signalinfo2.RunSerialNumber, signalinfo2.SignalType, signalinfo2.SerialNumber);
            agent.GetLineCondition(out lineinfo);
            lineinfo.origin.m_Position.ScreenDataCount = 64;
            return true;
        }
        /// <summary>
        /// 获取虚拟信号绘图条件
        /// </summary>
        private bool GetLineConditions(Signal signal1, Signal signal2, out AddLineInfo lineInfo)
        {
            // Builds a line between two virtual signals with a fixed position layout of 2048
            // points. The 2048 matches the buffer size set in CreateSignal.
            LineAgent agent = new LineAgent();
            if (m_Query != null)
            {
                agent.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();
                agent.m_bFreeze = m_Query.IsFreeze();
            }
            agent.setPositionInfo(false, 0, 0, 2048, 0);
            agent.m_strXRunSerialNumber = "OnLineRunSerialNumber";
            agent.m_XSignal = signal1;
            agent.m_strYRunSerialNumber = "OnLineRunSerialNumber";
            agent.m_YSignal = signal2;
            agent.GetLineCondition(out lineInfo);
            lineInfo.origin.m_Position.ScreenDataCount = 2048;
            return true;
        }
        /// <summary>
        /// 改变右侧单信号
        /// </summary>
        /// <param name="signainfo"></param>
        private void SingleXLineChange(SignalInfo signainfo)
        {
            // The first selected signal becomes the X source at index 0 and draws no line yet.
            if (m_lstSignalInfo.Count == 0)
            {
                m_lstSignalInfo.Add(signainfo);
                return;
            }
            if (Param.Type == ExperimentType.SupplyVoltDrift
                || Param.Type == ExperimentType.BackVoltDrift)
            {
                BindSignalForXY(signainfo);
                return;
            }
            // Uses the serials cached by the last GetSelectSignal call; they are not refreshed
            // here.
            string[] selectSerialArr = m_SelSignalSerial;
            //position -> 1.缺省位置 2. 单信号选中 3. 多信号选中
            int position = -1;
            #region 寻找当前点击的点是否再已选择的点里
            if (selectSerialArr != null)
            {
                for (int i = 0; i < selectSerialArr.Length; i++)
                {
                    if (signainfo.SerialNumber == selectSerialArr[i])
                    {
                        position = i;
                        break;
                    }
                }
            }
            #endregion
            // Clicking the X source removes it and the next entry becomes the new source. For
            // example, [A, B, C] with A clicked becomes [B, C]; the list is resent and line
            // attributes are rebuilt pairing B with C.
            if (position == 0 /*点击应是 source0*/ )
            {
                // If the source was the only entry, the list is emptied and no command is sent.
                if(m_lstSignalInfo.Count == 1)
                {
                    //只有一条数据, 且点击信号和显示信号相同
                    m_lstSignalInfo.Clear();
                    return;
                }
                m_lstSignalInfo.RemoveAt(position);
                List<SignalInfo> lstsignainfo = new List<SignalInfo>();
                for (int i = 0; i < m_lstSignalInfo.Count; i++)
                {
                    lstsignainfo.Add(m_lstSignalInfo[i]);
                }
                ExtFun.SendCmd(m_Chat, (int)INNER_CMD_TYPE.SET_DISPLAY_XY_LINE, lstsignainfo);

                if (m_lstSignalInfo.Count > 1)
                {
                    List<AddLineInfo> lstlineinfo = new List<AddLineInfo>();
                    SignalInfo sourceSignalInfo = m_lstSignalInfo[0];
                    for (int i = 1; i < m_lstSignalInfo.Count; i++)
                    {
                        AddLineInfo lineinfo;
                        if (!GetLineConditions(sourceSignalInfo, m_lstSignalInfo[i], out lineinfo))
                        {
                            return;
                        }
                        lstlineinfo.Add(lineinfo);
                    }
                    ExtFun.SendCmd(m_Chat, (int)INNER_CMD_TYPE.UPDATE_DISPLAY_XY_LINE_ATTRI, lstlineinfo);
                }
            }
            else
            {
                //根据实验名字设置右侧单信号个数
                if (position == -1)
                {
                    // The check runs before adding, so the list holds the source plus at most
                    // limitCount Y signals. With limit 1, [A, B] plus C drops B and gives [A, C],
                    // while [A] plus C simply gives [A, C].
                    int limitCount = Param.Type == ExperimentType.LoadFlow || Param.Type == ExperimentType.ValveDropFlow ? 16 : 1;
                    if (m_lstSignalInfo.Count > limitCount)
                    {
                        SignalInfo delinfo = m_lstSignalInfo[m_lstSignalInfo.Count - 1];
                        m_lstSignalInfo.RemoveAt(m_lstSignalInfo.Count - 1);
                        ExtFun.SendCmd(m_Chat, (int)INNER_CMD_TYPE.CHANGE_DISPLAY_XY_IOADING, m_lstSignalInfo[0], delinfo);
                    }
                    m_lstSignalInfo.Add(signainfo);
                    AddLineInfo lineinfo;
                    // The new line pairs the current X source with the clicked signal.
                    if (!GetLineConditions(m_lstSignalInfo[0], signainfo, out lineinfo))
                    {
                        return;
                    }
                    ExtFun.SendCmd(m_Chat, (int)INNER_CMD_TYPE.SET_DISPLAY_SIGNAL_LINE, lineinfo);
                }
                else
                {
                    #region 清空右侧已绘制载荷流量信号
                    // Clicking an already drawn Y signal removes it, and the chart is told with
                    // the source first.
                    SignalInfo delinfo = m_lstSignalInfo[position];
                    m_lstSignalInfo.RemoveAt(position);
                    ExtFun.SendCmd(m_Chat, (int)INNER_CMD_TYPE.CHANGE_DISPLAY_XY_IOADING, m_lstSignalInfo[0], delinfo);
                    #endregion
                }
            }
        }
        /// <summary>
        /// 2号实验注册信号删除
        /// </summary>
        private Signal RegisterEventDelSignal()
        {
            // Removing before adding keeps exactly one subscription per signal when this runs
            // repeatedly.
            Signal defSignal = null;
            foreach (SignalInfo info in m_lstSignalInfo)
            {
                defSignal = m_SignalQuery.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
                if (defSignal != null)
                {
                    defSignal.EventDelSignal -= EventDelSignalInfo;
                    defSignal.EventDelSignal += EventDelSignalInfo;
                }
            }
            return defSignal;
        }
        /// <summary>
        /// 反注册事件
        /// </summary>
        private void UnRegisterEventDelSignal()
        {
            // Detaches the delete handler from every currently listed signal that can still be
            // found.
            if (m_lstSignalInfo == null)
                return;
            Signal rightSignal;
            foreach (SignalInfo info in m_lstSignalInfo)
            {
                rightSignal = m_SignalQuery.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
                if (rightSignal != null)
                {
                    rightSignal.EventDelSignal -= EventDelSignalInfo;
                }
            }
        }
        /// <summary>
        /// 删除信号处理函数
        /// </summary>
        private void EventDelSignalInfo(object sender, SignalEventArgs e)
        {
            // Removes only the first entry whose serial number matches the deleted signal; no
            // chart command is sent.
            if (m_lstSignalInfo == null || m_lstSignalInfo.Count == 0)
                return;
            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                if (e.datachangesignal.GetSerialNumber() == m_lstSignalInfo[i].SerialNumber)
                {
                    m_lstSignalInfo.RemoveAt(i);
                    return;
                }
            }
        }
        /// <summary>
        /// 设置光标位置
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        private void SetCursor(CURSOR_TYPE cursorType, int start, int end)
        {
            // Builds a program-set cursor (m_bUserSelect false) with start and end positions and
            // zero for the other two values.
            CURSOR cursor = new CURSOR();
            cursor.m_bUserSelect = false;
            cursor.ChangeCursorType(cursorType);
            cursor.SetDefaultCursorPos(start, end, 0, 0);
            // The chart takes the cursor type with this command and the positions with 171.
            ExtFun.SendCmd(m_Chat, (int)INNER_CMD_TYPE.ADD_DISPLAY_CURSOR_TMP, cursorType);
            ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_CHANGE_CURSORVALUE, cursor);
        }
        private Point[] CalPoint(float[] xArray, float[] yArray)
        {
            // Returns null when the chart gives no points or an empty array, so callers draw
            // nothing.
            Point[] ret = null;
            ExtFun.QueryCmd(m_Chat, m_QueyCmd, (int)INNER_CMD_TYPE.GET_RECALCULATE_LFLOW_LINE, xArray, yArray);
            if (m_QueyCmd.m_wParam != null)
            {
                Point[] temp = m_QueyCmd.m_wParam as Point[];
                if (temp != null && temp.Length > 0)
                {
                    ret = temp;
                }
            }
            return ret;
        }
        private void DrawOffset(Graphics g, Point[] pos, Color color, bool isPrint)
        {
            // With isPrint it draws yellow lines straight onto g, offset by the control's
            // Location. Otherwise it draws in the given color into the bitmap and copies the
            // bitmap to g. Consecutive points are joined, so a single point draws nothing.
            if (g == null || pos == null) return;
            if (isPrint)
            {
                Pen pen = new Pen(Color.Yellow);
                for (int i = 0; i < (pos.Length - 1); i++)
                {
                    g.DrawLine(pen, Location.X + pos[i].X, Location.Y + pos[i].Y, Location.X + pos[i + 1].X, Location.Y + pos[i + 1].Y);
                }
            }
            else
            {
                CreateBitmap();
                Graphics g1 = Graphics.FromImage(ControlBitmap);
                g1.IntersectClip(g.Clip);
                Pen pen = new Pen(color);
                for (int i = 0; i < (pos.Length - 1); i++)
                {
                    g1.DrawLine(pen, pos[i].X, pos[i].Y, pos[i + 1].X, pos[i + 1].Y);
                }
                DrawImage(g);
            }
        }
        private float[] LinkArray(float[] sourceArray, float[] sourceArray2 = null)
        {
            // The result length is the sum of both lengths, or just the first when there is no
            // second array. Every copied value passes through ValidateData.
            float[] desArray = new float[sourceArray2 == null ? sourceArray.Length : (sourceArray2.Length + sourceArray.Length)];
            for (int i = 0; i < sourceArray.Length; i++)
            {
                desArray[i] = ValidateData(sourceArray[i]);
            }
            if (sourceArray2 != null)
                for (int i = 0; i < sourceArray2.Length; i++)
                {
                    desArray[sourceArray.Length + i] = ValidateData(sourceArray2[i]);
                }
            return desArray;
        }
        /// <summary>
        /// 控件初始化
        /// </summary>
        internal bool InitBaseControl(ChatTypeDefine enumEntity)
        {
            // The chart is recreated only when there is none yet or the kind has changed. The
            // settings below are applied again on every call, and InitChat reads Param, so
            // ChangeParam must come first.
            if (m_Chat == null || ChatEnum != enumEntity)
            {
                ChatEnum = enumEntity; 
                CreateChat();
            }
            //坐标轴原点坐标比例
            m_Chat.SetAutoScaleCoief(HydrovalveDefine.DBAutoScaleCoief);
            //绑定Chat
            this.SetChat(m_Chat);
            //初始化自定义属性 , ChartType 值为 0 代表 数据预览控件 , ChartType 值为非0 代表 普通Chat
            InitChat(m_Chat);
            ViewControlParam param = new ViewControlParam();
            //设置zorbit控件种类
            if (ChatEnum == ChatTypeDefine.RecorderChat)
            {
                param.ChartGuid = "68A2CEEA-53C9-41AF-A4D7-B661A92C8424";
            }
            else if (ChatEnum == ChatTypeDefine.TwoDChat)
            {
                param.ChartGuid = "85C950BE-936A-436B-A267-351613C422ED";
            }
            else if (ChatEnum == ChatTypeDefine.XYChat)
            {
                param.ChartGuid = "8BFCC171-30F3-43FF-B466-AE2F7EE24F4E";
            }
            SetDataPreview(HydrovalveDefine.DataPreView);
            SetChartParam(param);
            SetIsAnalysis(true);
            SetProjectChat(false, null);
            return true;
        }
        /// <summary>
        /// 获取右侧已绘制信号信息
        /// </summary>
        internal List<SignalInfo> GetSignalInfo()
        {
            // For XY charts this returns the control's own list object, so changes made by the
            // caller affect this control's selection. Otherwise the chart is queried, and the
            // result is null when its answer is not a SignalInfo list.
            if (m_Chat is XYChat)
            {
                return m_lstSignalInfo;
            }
            else
            {
                ExtFun.QueryCmd(m_Chat, m_QueyCmd, (int)INNER_CMD_TYPE.GET_SIGNALLIST, null, null);
                return m_QueyCmd.m_wParam as List<SignalInfo>;
            }
        }
        /// <summary>
        /// 状态变更
        /// </summary>
        internal void ChangeParam(ExpermentParam param)
        {
            // Stores the experiment parameters that chart setup and the calculations branch on.
            Param = param;
            if (Param.Type == ExperimentType.Resolution)
            {
                CalData();
            }
        }
        /// <summary>
        /// 设置图形显示属性
        /// </summary>
        internal void SetDisplayParam<T>(int operID, T value)
        {
            if (m_Chat == null)
                return;
            // The title is written to the chart field directly. The (String)(object) cast is
            // needed because a generic T cannot be cast straight to String.
            if (operID == (int)INNER_CMD_TYPE.SET_DISPLAY_TITLE && value is String)
            {
                m_Chat.m_strTitle = (String)(object)value;
                return;
            }
            ExtFun.SendCmd(m_Chat, operID, value);
        }
        /// <summary>
        /// 获取所需信号信息
        /// </summary>
        /// <param name="count">信号数量(已去除signalInfo)</param>
        /// <param name="runSerial">运行号</param>
        /// <param name="signalInfo">特殊信号</param>
        internal List<SignalInfo> GetNeedCurrentInfo(int count, string runSerial, SignalInfo signalInfo = null)
        {
            // 2D charts use transfer signals and other charts use time signals. A special signal
            // goes first and counts toward count. For example, count 3 with a special signal gives
            // [special, s1, s2]. Fewer entries come back when not enough active signals exist.
            List<SignalInfo> infoList = new List<SignalInfo>();
            List<Signal> signals = GetSignals(ChatEnum == ChatTypeDefine.TwoDChat ? SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER :
                SIGNAL_TYPE.SIGNAL_TYPE_TIME, signalInfo != null ? count - 1 : count, signalInfo);
            int i = 0;
            if (signalInfo != null)
            {
                i++;
                infoList.Add(signalInfo);
            }
            for (int j = 0; i < count && j < signals.Count; i++, j++)
            {
                infoList.Add(GetSignalInfo(signals[j], runSerial));
            }
            return infoList;
        }
        /// <summary>
        /// 获取信号列表
        /// </summary>
        /// <param name="count">信号数量(不算已选信号)</param>
        /// <param name="signalInfo">已选信号</param>
        private List<Signal> GetSignals(int signalType, int count, SignalInfo signalInfo = null)
        {
            // Collects active run signals of one type and keeps up to count of them in found
            // order, skipping any with the special signal's serial number.
            List<int> typeList = new List<int>();
            typeList.Add(signalType);
            List<Signal> signals = new List<Signal>();
            HydrovalveDefine.Project.FindActiveRunSignal(typeList, ref signals, true, false);
            if (typeList != null)
            {
                List<Signal> resultList = new List<Signal>();
                for (int j = 0, i = 0; i < count && j < signals.Count; j++)
                {
                    if (signalInfo == null || signals[j].GetSerialNumber() != signalInfo.SerialNumber)
                    {
                        i++;
                        resultList.Add(signals[j]);
                    }
                }
                return resultList;
            }
            return null;
        }

        /// <summary>
        /// 创建 图形显示窗口
        /// </summary>
        private void CreateChat()
        {
            DisplayFacade df = new DisplayFacade();
            if (ChatEnum == ChatTypeDefine.XYChat)
            {
                // For XY charts the local selection list is the chart's own list, so both always
                // see the same entries.
                Chat chat = df.CreateXYChat(Handle, ClientRectangle);
                XYChat xyChat = (XYChat)chat;
                m_Chat = chat;
                m_lstSignalInfo = xyChat.GetListSignalInfo();
            }
            else
            {
                m_Chat = df.CreateCommonChat(Handle, ClientRectangle);
            }
            //初始化Chat对象标题
            m_Chat.m_strTitle = MultiLanguage.GetText((int)ChatEnum);
        }
        /// <summary>
        /// 初始化chat 对象
        /// </summary>
        private bool InitChat(Chat chat)
        {
            if (chat == null)
            {
                return false;
            }
            chat.m_Parent = this;
            chat.m_isAnalysisChat = false;
            chat.m_bSampling = true;
            // LoadFlow and ValveDropFlow allow 32 lines; every other experiment allows one.
            if (Param.Type == ExperimentType.LoadFlow || Param.Type == ExperimentType.ValveDropFlow)
            {
                m_Chat.m_nMaxLineCount = 32;
            }
            else
            {
                chat.m_nMaxLineCount = 1;
            }

            if (HydrovalveDefine.StyleParam != null)
            {
                chat.SetStyleParam(HydrovalveDefine.StyleParam);
            }
            //事件赋值
            chat.ChatMaxMinChanged += base.SetPreViewMaxMin;
            chat.AnchorPointChanged += base.SetPreViewAnchorPoint;
            return true;
        }
        /// <summary>
        /// 查找当前信号
        /// </summary>
        private Signal GetSignal(SignalInfo signalInfo)
        {
            // Returns null when the lookup finds no matching signal.
            return m_SignalQuery.FindSignal(signalInfo.RunSerialNumber, signalInfo.SignalType, signalInfo.SerialNumber);
        }
        /// <summary>
        /// 获取伪信号信息
        /// </summary>
        private SignalInfo GetSignalInfo(Signal signal, string runSerial)
        {
            // Builds a SignalInfo under the given run serial, or null for a null signal.
            if (signal == null)
                return null;
            else return new SignalInfo() { RunSerialNumber = runSerial, SerialNumber = signal.GetSerialNumber(), SignalType = signal.GetSignalType() };
        }
        /// <summary>
        /// 获取添加信号绘图信息
        /// </summary> 
        private bool GetAddLineInfo(Signal signal, string strRunSerialNumber, out AddLineInfo lineinfo)
        {
            // Fails, returning false, for a null signal or when the agent cannot build the line;
            // only the Y side of the line is set.
            lineinfo = null;
            if (signal == null)
            {
                return false;
            }
            LineAgent agent = new LineAgent();
            if (m_Query != null)
            {
                agent.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();
                agent.m_bFreeze = m_Query.IsFreeze();
            }
            agent.InitTimeSerialInfo(m_DataPreView, signal, m_IsAnalysis);
            agent.m_strYRunSerialNumber = strRunSerialNumber;
            agent.m_YSignal = signal;
            if (!agent.GetLineCondition(out lineinfo))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 控件使用范围
        /// </summary>
        private bool Validate(SignalInfo signalInfo)
        {
            // True means reject: recorder and XY charts take only time signals, and 2D charts take
            // only transfer signals.
            if ((ChatEnum == ChatTypeDefine.RecorderChat && signalInfo.SignalType != SIGNAL_TYPE.SIGNAL_TYPE_TIME)
                || (ChatEnum == ChatTypeDefine.XYChat && signalInfo.SignalType != SIGNAL_TYPE.SIGNAL_TYPE_TIME)
                || (ChatEnum == ChatTypeDefine.TwoDChat && signalInfo.SignalType != SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// RefreshTree2刷新
        /// </summary>
        private void RefreshMainTree()
        {
            if (RefreshTree != null)
                RefreshTree();
        }
        public override void CloseChat()
        {
            // Handlers are detached first, while the selection list and signal lookup are still in
            // place.
            UnRegisterEventDelSignal();
            base.CloseChat();
        }
    }
}
