/*
 * Shows a damping ratio, as a percentage, for each signal the chart reports, and draws red upper
 * and lower envelope lines for the signal worked out last. AddSignal and DelSignal keep
 * m_CalSignal and the data-change subscriptions in step with the chart. CalData reads the samples
 * between the two chart cursors, runs TimeDampRatioCalc on them, thins the envelopes to roughly
 * 2000 points, has the chart turn them into screen points, and stores those in upIpos and
 * downIpos. Painting and printing draw those points only when the chart's display mode is 2. The
 * result panel lists one line per signal, keyed by the signal name followed by resultTitle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Display;
using Algorithm;
using ProjectChat;
using System.Drawing;
using ExportData;
using ExportDataPlugin;

namespace ViewControl
{
    class TimeDumpControl : BaseControl
    {
        /// <summary>
        /// Child panel that lists the ratio lines; it is created and added to Controls in the
        /// constructor and gets its style from the chart in SetChat.
        /// </summary>
        private ProjectChat.DisplayResultControl resultControl;
        /// <summary>
        /// Replaced with a new calculator on every CalData run that has data, so no state carries
        /// over between runs.
        /// </summary>
        private Algorithm.TimeDampRatioCalc timeDampCal;
        /// <summary>
        /// Caption appended to every signal name. It is loaded lazily from text resource 2753, so
        /// it is empty until ChangeSelectLine or AddSignal runs.
        /// </summary>
        private string resultTitle;
        /// <summary>
        /// Screen points of the upper envelope from the latest CalData call. Every signal shares
        /// this field, so the last signal calculated is the one drawn.
        /// </summary>
        private Point[] upIpos;
        private Point[] downIpos;
        private object locker = new object();
        /// <summary>
        /// Signals whose ratio is recalculated by AutoCal. AddSignal keeps out duplicates and
        /// DelSignal removes the first match.
        /// </summary>
        private List<Signal> m_CalSignal = new List<Signal>();

        public TimeDumpControl()
        {
            resultControl = new ProjectChat.DisplayResultControl();
            Controls.Add(resultControl);
        }

        /// <summary>
        /// The chart reports each line it adds or drops as an output signal; those are the signals
        /// whose damping ratio is calculated. The result panel takes the chart's style and its changes.
        /// </summary>
        public override void SetChat(Chat chat)
        {
            base.SetChat(chat);
            chat.EventAddOutSignal += new EventHandler<SignalEventArgs>(AddSignal);
            chat.EventDelOutSignal += new EventHandler<SignalEventArgs>(DelSignal);
            chat.EventSetProjectInfoWindowStyle += new Action<StyleParamter>(resultControl.SetStyle);
            // The current style is applied right away, because the subscribed event only carries
            // later changes.
            resultControl.SetStyle(chat.GetSytleParam());
        }

        public override void SetIsDrawTitle(bool isDrawTitle)
        {
            base.SetIsDrawTitle(isDrawTitle);
            resultControl.SetIsDrawTitle(isDrawTitle);
        }

        /// <summary>
        /// 设置新的信号处理
        /// </summary>
        /// <param name="signainfo">信号信息</param>
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            if (m_SignalQuery == null)
            {
                return;
            }

            // Query 0 fetches the chart's selected signal infos; if there are any, command 170 is
            // sent before the new line is handled.
            if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, 0, null, null))
            {
                List<SignalInfo> selInfo = m_QueyCmd.m_wParam as List<SignalInfo>;
                if (selInfo != null && selInfo.Count > 0)
                {
                    ExtFun.SendCmd(m_Chat, 170, null, null);
                }
            }

            if (string.IsNullOrEmpty(resultTitle))
            {
                resultTitle = ObdeVio.MultiLanguage.GetText(2753);
            }

            // Marks the chart as a project chart once and records in m_IsProjectChat that this
            // control made the change.
            if (m_Chat != null && !m_Chat.m_bProjectChat)
            {
                m_IsProjectChat = true;
                m_Chat.m_bProjectChat = true;
            }

            Signal s = m_SignalQuery.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);
            // Command 3 carries a fresh AddLineInfo built for the signal; command 113 is used
            // instead when the serial number is already in m_SelSignalSerial, and then the
            // SignalInfo itself is sent.
            int iRet = 3;
            if (Array.Exists(m_SelSignalSerial, F => F == signainfo.SerialNumber))
            {
                iRet = 113;
            }

            object obj;
            if (iRet != 3)
            {
                obj = signainfo;
            }
            else
            {
                // The agent takes its read limit and freeze state from m_Query when there is one,
                // then builds the line description for the found signal. If GetLineCondition
                // fails, nothing is sent.
                Display.LineAgent agent = new Display.LineAgent();
                if (m_Query != null)
                {
                    agent.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();
                    agent.m_bFreeze = m_Query.IsFreeze();
                }

                agent.InitTimeSerialInfo(m_DataPreView, null, m_IsAnalysis);
                agent.m_strYRunSerialNumber = signainfo.RunSerialNumber;
                agent.m_YSignal = s;
                Display.AddLineInfo Info;
                if (!agent.GetLineCondition(out Info))
                {
                    return;
                }

                obj = Info;
            }

            ExtFun.SendCmd(m_Chat, iRet, obj, null);
        }
        /// <summary>
        /// 通过键盘按键调节
        /// </summary>
        /// <param name="keyData">按键</param>
        protected override void OnUpDownKeyClick(Keys keyData)
        {
            // Passes ContainsFocus so the base class can decide whether this key press applies to
            // this control.
            base.UpDownKeyClick(keyData, this.ContainsFocus, true);
        }

        /// <summary>
        /// 绘图事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void BaseControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            base.BaseControl_Paint(sender, e);
            // The envelope is drawn after the base paint, so it sits on top of the chart. The
            // false flag selects drawing through the control bitmap.
            CalScreenPoint(e.Graphics, false);
        }

        /// <summary>
        /// 强制绘制位图
        /// </summary>
        public override void ForcePaintBitmap()
        {
            // Repaints at once with a new Graphics for the control, clipped to the chart
            // rectangle, instead of waiting for a Paint message.
            this.BaseControl_Paint(null, new System.Windows.Forms.PaintEventArgs(this.CreateGraphics(), this.GetChartRect()));
        }

        /// <summary>
        /// 打印位图
        /// </summary>
        /// <param name="g"></param>
        /// <param name="preSize"></param>
        /// <returns></returns>
        public override Bitmap PrintBitmap(Graphics g, Size preSize)
        {
            // The base bitmap is built first, then the envelope is drawn straight onto g in print
            // mode, offset by the control's location.
            var result = base.PrintBitmap(g, preSize);
            
            this.CalScreenPoint(g, true);
            
            return result;
        }

        /// <summary>
        /// 通过订阅事件 来  删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DelSignal(object sender, SignalEventArgs e)
        {
            // Only the first match is removed; AddSignal prevents duplicates, so one is expected.
            for (int i = 0; i < m_CalSignal.Count;i++ )
            {
                if (m_CalSignal[i] == e.datachangesignal)
                {
                    m_CalSignal.Remove(m_CalSignal[i]);
                    break;
                }
            }
            {
                // Unsubscribing happens even when the signal was not in the list, so a signal that
                // is not tracked is harmless here.
                e.datachangesignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(CalData);              
            }
            {
                // The panel line is removed by the name followed by resultTitle, which must still
                // equal the caption the line was added with.
                RemoveDisplayInfo(e.datachangesignal);
            }         
        }

        /// <summary>
        /// 通过订阅事件 来  添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddSignal(object sender, SignalEventArgs e)
        {
            bool hasOne = false;
            for (int i = 0; i < m_CalSignal.Count;i++)
            { 
                if (m_CalSignal[i] == e.datachangesignal)
                {
                    hasOne = true;
                    break;
                }
            }
            if (!hasOne)
            {
                m_CalSignal.Add(e.datachangesignal);
            }                                       
            {
                // Removing the handler before adding it leaves exactly one CalData subscription,
                // even if the chart reports the same signal twice.
                e.datachangesignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(CalData);
                e.datachangesignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(CalData);
            }
            {
                if (string.IsNullOrEmpty(resultTitle))
                {
                    resultTitle = ObdeVio.MultiLanguage.GetText(2753);
                }
                // A value of 0 puts a placeholder line of 0.00000% in the panel until the first
                // calculation.
                this.SetDisplayInfo(e.datachangesignal, 0);
            }
        }

        /// <summary>
        /// 对信号计算
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void CalData(object sender, DataChangedEventArgs args)
        {
            // Recalculation on a data change uses the incremental path (bFirst false), unlike
            // AutoCal.
            CalData(args.datachangesignal);
        }

        /// <summary>
        /// 自动计算
        /// </summary>
        public void AutoCal()
        {
            // Every tracked signal goes through the full calculation (bFirst true), followed by
            // one refresh to draw the result.
            for (int i = 0; i < m_CalSignal.Count; i++)
            {
                CalData(m_CalSignal[i],true);
            }
            this.Refresh();
        }

        /// <summary>
        /// 对信号计算阻尼比
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="bFirst"></param>
        private void CalData(Signal signal, bool bFirst = false)
        {
            // Query 19 returns the cursor set. With fewer than two cursors there is no span to
            // measure, so the method stops and the stored envelope points stay as they are.
            m_QueyCmd.m_OperateID = 19;
            m_Chat.Query(m_QueyCmd);
            CURSOR cursor = (CURSOR)m_QueyCmd.m_wParam;
            if (cursor.GetCursorCount() < 2)
            {
                SetDisplayInfo(signal, -1);
                return;
            }

            // Query 34 gives the current block index and screen start position, which anchor the
            // read below.
            m_QueyCmd.m_OperateID = 34;
            m_Chat.Query(m_QueyCmd);
            Position pos = (Position)m_QueyCmd.m_wParam;

            // The span between the cursors sets the read window. For example, cursors at 120 and
            // 40 give count 80 and start 40, so 80 samples are read from ScreenStartPos + 40 in
            // block BlockIndex.
            int count = (int)Math.Abs(cursor.GetCursorPos(0) - cursor.GetCursorPos(1)); //光标间隔点数
            int start = (int)Math.Min(cursor.GetCursorPos(0), cursor.GetCursorPos(1));
            float tmp = 0;
            float ratio = 0;

            float[] xOrigin = null;
            float[] zOrigin = null; 
            signal.ReadSerialDataFromBuffer(pos.BlockIndex, pos.ScreenStartPos + start, count, ref zOrigin, ref xOrigin, true);

            // Zero-filled fallbacks the size of the read; they stay in use only when xOrigin comes
            // back empty and no calculation runs.
            float[] upArray = new float[zOrigin.Length];
            float[] downArray = new float[zOrigin.Length];

            if (xOrigin.Length != 0)
            {
                timeDampCal = new TimeDampRatioCalc();
                // bFirst selects SetProjectData, the full calculation used by AutoCal, over
                // SetProjectData_Once, used for data-change events. Both return the two envelope
                // arrays and the ratio.
                if (bFirst)
                {
                    timeDampCal.SetProjectData(zOrigin, zOrigin.Length, signal.GetSampleFreq(), out upArray, out downArray, ref ratio, ref tmp);
                }
                else
                {
                    timeDampCal.SetProjectData_Once(zOrigin, zOrigin.Length, signal.GetSampleFreq(), out upArray, out downArray, ref ratio, ref tmp);
                }

                // Turns the ratio into a percentage: 0.0123 becomes 1.23, which the panel shows as
                // 1.23000%.
                ratio *= 100;

                float[] xPos = new float[upArray.Length];
                // Trims the x values to the envelope length; BlockCopy counts bytes, hence 4 per
                // float.
                Buffer.BlockCopy(xOrigin, 0, xPos, 0, upArray.Length * 4);
                xOrigin = xPos;
            }

            float[] xDraw;
            float[] upDraw;
            float[] downDraw;
            if (xOrigin != null && xOrigin.Length > 0)
            {
                CalDrawArray(xOrigin, upArray, downArray, out xDraw, out upDraw, out downDraw);
            }
            else
            {
                xDraw = xOrigin;
                upDraw = upArray;
                downDraw = downArray;
            }

            // Query 37 maps each envelope to screen points with the same x values. CalPoint gives
            // null when the chart returns nothing usable, and DrawOffset then skips that line.
            upIpos = CalPoint(xDraw, upDraw);
            downIpos = CalPoint(xDraw, downDraw);

            SetDisplayInfo(signal, ratio);
        }

        /// <summary>
        /// 获取当前波形显示模式
        /// </summary>
        /// <returns></returns>
        private int GetCourse()
        {
            // Query 18 returns the wave display mode as an int. CalScreenPoint draws the envelope
            // only for mode 2.
            m_QueyCmd.m_OperateID = 18;
            m_Chat.Query(m_QueyCmd);
            return (int)m_QueyCmd.m_wParam;
        }

        /// <summary>
        /// 设置界面展示需要的信息
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="value"></param>
        private void SetDisplayInfo(Signal signal, float value)
        {
            // Negative values, including the -1 sent when cursors are missing, leave the panel
            // unchanged.
            if (value < 0)
            {
                return;
            }
            if (signal == null)
            {
                return;
            }

            // The line key is the signal name plus resultTitle, trimmed; the value has five
            // decimals and a percent sign, and the text uses the signal's own colour.
            this.resultControl.UpdateDisplay((signal.GetName() + resultTitle).Trim(), value == -1 ? "--" : value.ToString("f5") + "%", Color.FromArgb(signal.GetColor()));
        }

        /// <summary>
        /// 移除界面展示需要的信息
        /// </summary>
        /// <param name="signal"></param>
        private void RemoveDisplayInfo(Signal signal)
        {
            if (signal == null)
            {
                return;
            }

            // Remove takes an array of keys; here it holds the single key built the same way as in
            // SetDisplayInfo.
            string[] signame = { signal.GetName() + resultTitle };

            this.resultControl.Remove(signame);
        }



        /// <summary>
        /// 计算需要绘制的屏幕点
        /// </summary>
        /// <param name="g">为空则不画</param>
         private void CalScreenPoint(Graphics g, bool isPrint)
        {
            if (m_Chat == null) return;
            if (g == null)
                return;
            int course = GetCourse();
            // Only mode 2 draws the upper and lower envelopes; any other mode draws nothing extra.
            switch (course)
            {
                case 2:
                    DrawOffset(g, upIpos, isPrint);
                    DrawOffset(g, downIpos, isPrint);
                    break;
            }
        }

        /// <summary>
        /// 根据计算出的屏幕点，对屏幕点再次进行坐标加工
        /// </summary>
        /// <param name="xArray"></param>
        /// <param name="yArray"></param>
        /// <returns></returns>
        private Point[] CalPoint(float[] xArray, float[] yArray)
        {
            Point[] points = null;
            // Query 37 takes x in m_wParam and y in m_lParam and puts the resulting Point array
            // back into m_wParam. A missing or empty result yields null.
            QueryCommand cmd = new QueryCommand(37);
            cmd.m_wParam = xArray;
            cmd.m_lParam = yArray;
            m_Chat.Query(cmd);
            if (cmd.m_wParam != null)
            {
                var temPoint = cmd.m_wParam as Point[];
                if (temPoint != null && temPoint.Length > 0)
                {
                    points = temPoint;
                }
            }

            return points;
        }

        /// <summary>
        /// 计算X轴数组和Y轴数组
        /// </summary>
        /// <param name="xArray"></param>
        /// <param name="yArray"></param>
        /// <param name="zArray"></param>
        private void CalDrawArray(float[] xArray, float[] yArray,float[] zArray ,out float[] xRealArray, out float[] yRealArray, out float[] zRealArray)
        {
            // Thins the arrays to about 2000 samples. For 5000 samples the step is 2.5, so indices
            // 0, 2, 5, 7 and so on are taken into 2000 slots.
            float step = CalStep(yArray.Length);

            float count = yArray.Length / step;
            int realCount;
            // A fractional count rounds up, so the tail of the data still gets a slot.
            if ((int)count != count)
            {
                realCount = (int)(count + 1);
            }
            else
            {
                realCount = (int)(count);
            }

            xRealArray = new float[realCount];
            yRealArray = new float[realCount];
            zRealArray = new float[realCount];
            int pos = 0;
            for (int i = 0; i < realCount; i++)
            {
                pos = (int)(i * step);
                // Slots whose rounded index falls past the input keep their zero values until the
                // final slot is overwritten below.
                if (pos >= xArray.Length) continue;
                xRealArray[i] = xArray[pos];
                yRealArray[i] = yArray[pos];
                zRealArray[i] = zArray[pos];
            }

            // The last slot always holds the last sample, so the drawn envelope reaches the right
            // cursor whatever the step was.
            xRealArray[realCount - 1] = xArray[xArray.Length - 1];
            yRealArray[realCount - 1] = yArray[yArray.Length - 1];
            zRealArray[realCount - 1] = zArray[zArray.Length - 1];
        }

        /// <summary>
        /// 绘图线段
        /// </summary>
        /// <param name="g"></param>
        /// <param name="pos"></param>
        private void DrawOffset(Graphics g, Point[] pos, bool isPrint)
        {
            if (g == null)
            {
                return;
            }

            if (pos == null)
            {
                return;
            }

            Pen pen = new Pen(Color.Red);
            if (isPrint)
            {
                // For printing, points are shifted by the control's Location, because g covers the
                // whole print surface and not just this control.
                for (int i = 0; i < pos.Length - 1; i++)
                {
                    g.DrawLine(pen, this.Location.X + pos[i].X, this.Location.Y + pos[i].Y, this.Location.X + pos[i + 1].X, this.Location.Y + pos[i + 1].Y);
                }
            }
            else
            {
                // On screen, lines go into the control bitmap, clipped to the paint region, and
                // the bitmap and frame are then drawn onto g.
                this.CreateBitmap();
                Graphics bitmapGraphics = Graphics.FromImage(this.ControlBitmap);
                using (bitmapGraphics)
                {
                    bitmapGraphics.IntersectClip(g.Clip);
                    for (int i = 0; i < pos.Length - 1; i++)
                    {
                        bitmapGraphics.DrawLine(pen, pos[i].X, pos[i].Y, pos[i + 1].X, pos[i + 1].Y);
                    }
                }
                this.DrawImage(g);
                DrawRect(g);
            }
        }

        /// <summary>
        /// 计算步长
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        private float CalStep(long count)
        {
            if (count <= 0)
            {
                return 0;
            }

            // Up to 2000 samples are kept one for one; beyond that the step grows so that about
            // 2000 remain. Zero or negative counts give a step of 0.
            if (count <= 2000)
            {
                return 1;
            }

            return (float)count / 2000;
        }


        /// <summary>
        /// 初始化菜单
        /// </summary>
        protected override void InitPopMenu()
        {
            ContextMenuStrip popMenu = new ContextMenuStrip();
            // The menu is created and its Opening handler is wired before base.InitPopMenu, which
            // fills m_ViewPopMenu.
            popMenu.Opening += new System.ComponentModel.CancelEventHandler(base.Menu_Opening);
            this.m_ViewPopMenu = popMenu;
            base.InitPopMenu();
            this.SetMenuForCursorType(10003, "10300,10301,10302,10304");
            base.SetMenuForStatInfo(10004, "10400,10401,10402,10403,10404,10410,10411");

            // Export items are added only when export is supported: one item under Word and three
            // under analysis; otherwise none.
            if (!this.GetIsSupportExport())
            {
                return;
            }

            if (m_IsRunInWord)
            {
                this.SetMenuForExport(10005, "10505", new System.EventHandler(this.ToBmpInWord));
            }
            else if (m_IsAnalysis)
            {
                this.SetMenuForExport(10005, "10505,10502,10500", new System.EventHandler(this.MenuItemClick_Save));
            }

        }

        /// <summary>
        /// 导出数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemClick_Save(object sender, EventArgs e)
        {
            ToolStripMenuItem curMenu = sender as ToolStripMenuItem;

            ExportParam param = new ExportParam();

            ExportUserSelTmpParam selParam = new ExportUserSelTmpParam();

            // The menu item's Tag holds the output type. For type 5 the time range, digital count
            // and signal list are not collected.
            param.OutputType = (int)curMenu.Tag;
            if (param.OutputType != 5)
            {
                QueryCommand cmd = new QueryCommand(34);
                m_Chat.Query(cmd);
                Position curPos = (Position)cmd.m_wParam;
                // With a valid position, the export range comes from the preview's current time
                // area and yellow-line position.
                if (curPos != null)
                {
                    PreviewInfo pvInfo = m_DataPreView.GetTimeArea();
                    selParam.m_nInstantIndex = pvInfo.InstantIndex;
                    selParam.m_dbBeginTime = pvInfo.StartTime;
                    selParam.m_dbEndTime = pvInfo.EndTime;
                    selParam.m_dbYellowLine = m_DataPreView.GetYellowLinePos();
                }

                // Query 21 supplies the digital count; if the query fails, DigitalCount keeps its
                // default.
                if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, 21, null, null))
                {
                    param.DigitalCount = (int)m_QueyCmd.m_wParam;
                }

                // Reusing cmd with operation 0 fetches the chart's selected signals. Infos whose
                // signal cannot be found are skipped and not exported.
                cmd.m_OperateID = 0;
                if (m_Chat.Query(cmd))
                {
                    List<SignalInfo> siganinfo = cmd.m_wParam as List<SignalInfo>;

                    foreach (var item in siganinfo)
                    {
                        var signal = m_SignalQuery.FindSignal(item.RunSerialNumber, item.SignalType, item.SerialNumber);
                        if (signal == null) continue;
                        selParam.m_SaveSignal.Add(signal);  
                    }
                }
            }

            ExportData.Export output = new ExportData.Export();

            output.OutPut(param, selParam, this, null);
        }
    }
}
