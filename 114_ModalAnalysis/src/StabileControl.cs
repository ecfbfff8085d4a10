/*
 * Draws a modal stability diagram over a chart. Each model order from ModelData.ST.OrderCount up
 * to OrderUplimit gets a labelled row, and each computed pole is marked by a letter (S, D, V or F)
 * at its frequency along the x axis. SetCalResult supplies frequencies and status codes laid out
 * row by row. CalPoint turns them into screen rectangles on a later paint, and the paint handler
 * draws rows, letters, scroll arrows and optional green sum and MIF curves. Hovering or clicking a
 * letter changes its font and selection and reports its index through DoMouseIn and DoMouseDown; a
 * context menu picks a linear, logarithmic or dB y axis.
 */
using Algorithm;
using Display;
using ObdeVio;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ViewControl;
using ExtFun = ViewControl.ExtFun;

namespace ModalAnalysis
{
    /// <summary>
    /// Keeps the stability letters and row labels in its own arrays and paints them on top of the
    /// chart made in InitBaseControl; the chart itself draws the signal lines passed to AddLine.
    /// </summary>
    public class StabileControl : BaseControl
    {
        /// <summary>
        /// Called with the letter's index whenever the pointer is over a visible letter, including
        /// one that is already selected.
        /// </summary>
        public Action<int> DoMouseIn = null;
        /// <summary>
        /// Called after a click toggles a letter, with its index and true when it is now selected,
        /// false when it was just deselected.
        /// </summary>
        public Action<int, bool> DoMouseDown = null;

        #region 私有变量
        /// <summary>
        ///  最大行数
        /// </summary>
        int MaxRowCount = 25;
        /// <summary>
        /// 当前偏置
        /// </summary>
        public int rowIndex;
        /// <summary>
        /// DB
        /// </summary>
        private double DBValue = 0.0;
        //求和计算后的数据
        private dcomplex[] sumData = null;
        //MIF计算后的数据
        private dcomplex[] mifData = null;
        /// <summary>
        /// 求和数据计算是否完成
        /// </summary>
        private bool isSumComplete = false;
        /// <summary>
        /// MIF数据计算是否完成
        /// </summary>
        private bool isMifComplete = false;
        /// <summary>
        /// Set on resize and when new results arrive, so the next paint runs CalPoint and rebuilds
        /// row and letter rectangles from the current plot area before drawing.
        /// </summary>
        private bool IsReCal = false;
        /// <summary>
        /// 坐标类型
        /// </summary>
        int yCoordType = 0;
        /// <summary>
        /// 图像左边距
        /// </summary>
        private int left = 0;
        /// <summary>
        /// 图像上边距
        /// </summary>
        private int top = 0;
        /// <summary>
        /// 图像下边距
        /// </summary>
        private int bottom = 0;
        /// <summary>
        /// 图像右边距
        /// </summary>
        private int right = 0;
        /// <summary>
        /// 列数
        /// </summary>
        private int columnCount = 0;
        /// <summary>
        /// 源数据
        /// </summary>
        Signal[] sourceSignals = null;
        /// <summary>
        /// 频率
        /// </summary>
        double[] freq = null;
        /// <summary>
        /// 阶数位置
        /// </summary>
        OrderInfo[] orderPosition = null;
        /// <summary>
        /// 模态数据
        /// </summary>
        StableContent[] stableContent = null;
        /// <summary>
        /// 阶数
        /// </summary>
        int orderCount = 0;
        /// <summary>
        /// 显示图像
        /// </summary>
        CommonChat stabileChat = null;
        #endregion

        /// <summary>
        /// Container created in InitializeComponent and released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// InitBaseControl reads Handle, so the window handle is created while the control is being
        /// constructed.
        /// </summary>
        public StabileControl()
        {
            InitializeComponent();
            InitBaseControl();
        }

        /// <summary>
        /// Replaces the chart's lines with one line per signal; passing null removes all lines
        /// instead.
        /// </summary>
        internal void AddLine(params Signal[] SourceSignals)
        {
            sourceSignals = SourceSignals;
            if (SourceSignals == null)
            {
                ExtFun.SendCmd(m_Chat, Display.EnumCommand.REMOVE_LINE);
            }
            else
            {
                List<AddLineInfo> list0 = new List<AddLineInfo>();
                AddLineInfo linePara;
                foreach (Signal sig in sourceSignals)
                {
                    // Null signals, and signals whose line condition cannot be built, leave
                    // linePara null and are left out without stopping the loop.
                    GetAddLineInfo(sig, out linePara);
                    if (linePara != null)
                    {
                        list0.Add(linePara);
                    }
                }
                ExtFun.SendCmd(m_Chat, Display.EnumCommand.SET_LINEs, list0);
                // An empty array still sends an empty line list. Only when at least one signal was
                // passed are auto coordinate update and auto reset switched off; InitLine then
                // sets linear scales and reapplies the y coordinate type last picked in the menu.
                if (sourceSignals != null && sourceSignals.Length > 0)
                {
                    ExtFun.SendCmd(m_Chat, Display.EnumCommand.SET_AUTO_UPDATE_COORD, false);
                    ExtFun.SendCmd(m_Chat, Display.EnumCommand.SET_AUTO_REST, false);
                    InitLine();
                }
            }
        }

        /// <summary>
        /// Besides the base cleanup, drops both callbacks and the signal array so the control keeps
        /// no reference to them after the chart is closed.
        /// </summary>
        public override void CloseChat()
        {
            base.CloseChat();
            DoMouseIn = null;
            DoMouseDown = null;
            sourceSignals = null;
        }
        /// <summary>
        /// The plot area can move when the size changes, so the cached row and letter rectangles
        /// are marked stale for the next paint.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            IsReCal = true;
        }
        /// <summary>
        /// Draws three layers over the base chart: the stability rows and letters, then the sum
        /// curve, then the MIF curve. The diagram needs EnableOperator, at least one chart line and
        /// frequency data; each curve needs only its data and its ready flag.
        /// </summary>
        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            base.BaseControl_Paint(sender, e);
            if (((this.EnableOperator && stabileChat.GetAllLineController().Count > 0) &&
                (freq != null && stableContent != null && freq.Length > 0)))
            {
                this.DrawingStablie(e.Graphics);
            }
            if (isSumComplete && sumData != null && sumData.Length > 0)
            {
                // Sum points are resampled by ResizeData and mapped to pixels with GetIPosByValue.
                dcomplex[] pointValues = ControlHelper.ResizeData(stabileChat, sumData);
                e.Graphics.DrawLines(Pens.Green, ControlHelper.GetIPosByValue(GetChat(), pointValues));
            }
            if (isMifComplete && mifData != null && mifData.Length > 0)
            {
                dcomplex[] pointValues = ControlHelper.ResizeData(stabileChat, mifData);
                // MIF points go through GetPointsByAutoYCoord instead; a null result skips
                // drawing.
                Point[] curPts = ControlHelper.GetPointsByAutoYCoord(GetChat(), pointValues);
                if (curPts != null)
                {
                    e.Graphics.DrawLines(Pens.Green, curPts);
                }
            }
        }

        /// <summary>
        /// DealMouseDown classifies the click as a letter index, -2 for the up arrow, -3 for the
        /// down arrow, or -1 for nothing. Hits are acted on only when EnableOperator is set;
        /// otherwise the base chart handles the click.
        /// </summary>
        protected override void BaseControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_Chat == null)
            {
                return;
            }
            int index = DealMouseDown(e.Location);
            if (this.EnableOperator && (index != -1))
            {
                // Raising rowIndex moves the visible window toward higher orders. DealMouseDown
                // returns -2 only while rowIndex is below orderCount - MaxRowCount, and -3 only
                // while it is above zero, so it stays in range.
                if (index == -2)
                {
                    this.rowIndex++;
                }
                else if (index == -3)
                {
                    this.rowIndex--;
                }
                else
                {
                    // A click toggles selection. An unselected letter becomes bold and selected; a
                    // selected one goes back to regular weight and MouseMoveOut. A new Font is
                    // created on each toggle.
                    if (stableContent[index].mouseStatus != FontChangeStuts.MouseSelect)
                    {
                        stableContent[index].font = new System.Drawing.Font(m_Chat.GetSytleParam().FontNote, FontStyle.Bold);
                        stableContent[index].mouseStatus = FontChangeStuts.MouseSelect;
                    }
                    else
                    {
                        stableContent[index].font = new System.Drawing.Font(m_Chat.GetSytleParam().FontNote, FontStyle.Regular);
                        stableContent[index].mouseStatus = FontChangeStuts.MouseMoveOut;
                    }
                    if (this.DoMouseDown != null)
                    {
                        this.DoMouseDown(index, stableContent[index].mouseStatus == FontChangeStuts.MouseSelect);
                    }
                }
                // Repaints after any handled hit, including arrow scrolls, so the new rowIndex or
                // font shows at once.
                this.Invalidate();
            }
            else
            {
                base.BaseControl_MouseDown(sender, e);
            }
        }
        /// <summary>
        /// Each move first resets every unselected letter that has a status to MouseMoveOut and the
        /// default note font, then highlights the letter under the pointer, if any. Selected
        /// letters keep their bold font. The base handler gets every move that hit no letter,
        /// including moves over the arrows, because arrows return negative codes.
        /// </summary>
        protected override void BaseControl_MouseMove(object sender, MouseEventArgs e)
        {
            base.Cursor = Cursors.Default;
            int index = -1;
            if (this.EnableOperator && stableContent != null)
            {
                index = DealMouseDown(e.Location);
                for (int count = 0; count < stableContent.Length; count++)
                {
                    if (!string.IsNullOrEmpty(stableContent[count].status) && (stableContent[count].mouseStatus != FontChangeStuts.MouseSelect))
                    {
                        stableContent[count].mouseStatus = FontChangeStuts.MouseMoveOut;
                        if (stableContent[count].font.Bold)
                        {
                            stableContent[count].font = m_Chat.GetSytleParam().FontNote;
                        }
                    }
                }
                if (index > -1)
                {
                    if (stableContent[index].mouseStatus != FontChangeStuts.MouseSelect)
                    {
                        // After the reset above, an unselected letter is normally not bold, so
                        // this branch makes it bold with MouseMoveIn; the other branch returns it
                        // to regular weight.
                        if (!stableContent[index].font.Bold)
                        {
                            stableContent[index].font = new System.Drawing.Font(m_Chat.GetSytleParam().FontNote, System.Drawing.FontStyle.Bold);
                            stableContent[index].mouseStatus = FontChangeStuts.MouseMoveIn;
                        }
                        else
                        {
                            stableContent[index].font = new System.Drawing.Font(m_Chat.GetSytleParam().FontNote, System.Drawing.FontStyle.Regular);
                            stableContent[index].mouseStatus = FontChangeStuts.MouseMoveOut;
                        }
                    }
                    // Fires for selected letters as well; only the font change depends on
                    // selection.
                    if (DoMouseIn != null)
                    {
                        DoMouseIn(index);
                    }
                }
            }
            if (index <= -1)
            {
                base.BaseControl_MouseMove(sender, e);
            }
            // Repaints on every pointer move, whether or not anything changed.
            this.Invalidate();
        }
        /// <summary>
        /// Rebuilds the layout when IsReCal is set. Then it draws each visible order row as a
        /// dotted grid line with its order number to the right of the plot, followed by each letter
        /// that holds a real status code. A letter is drawn only if its top edge lies strictly
        /// between top and bottom, the same test DealMouseDown uses for hits.
        /// </summary>
        private void DrawingStablie(Graphics g)
        {
            if (IsReCal)
            {
                CalPoint(g);
            }
            if (((stableContent != null) && (stableContent.Length != 0)) && (stabileChat.GetAllLineController().Count != 0))
            {
                // Grid pen uses the chart's grid colour at alpha 0x80, dotted.
                Pen free2 = new Pen(Color.FromArgb(0x80, this.m_Chat.GetSytleParam().ClrGrid));
                free2.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                // This local hides the field and is one less than the row count, so the <= loop
                // visits every row from 0 to OrderUplimit - OrderCount. A row is drawn only when
                // it lies fully between top and bottom, which hides rows scrolled out of the
                // window.
                int orderCount = ModelData.ST.OrderUplimit - ModelData.ST.OrderCount;
                for (int i = 0; i <= orderCount; i++)
                {
                    float itemBottom = orderPosition[i].rectF.Y + orderPosition[i].rectF.Height;
                    if ((orderPosition[i].rectF.Y > top) && (itemBottom < bottom))
                    {
                        g.DrawLine(free2, left, itemBottom, right, itemBottom);
                        g.DrawString(orderPosition[i].text, this.m_Chat.GetSytleParam().FontYAxis, orderPosition[i].brush, orderPosition[i].rectF);
                    }
                }
                if ((freq != null) && (freq.Length > 0))
                {
                    // Selection lines use a pen built from the first letter's brush; SetCalResult
                    // gives every letter the same x axis colour.
                    free2 = new Pen(stableContent[0].brush);
                    foreach (StableContent status in stableContent)
                    {
                        if (!string.IsNullOrEmpty(status.status) && !status.status.Equals("--"))
                        {
                            if (status.rectF.Y > top && status.rectF.Y < bottom)
                            {
                                g.DrawString(status.status, status.font, status.brush, status.rectF);
                            }
                            // A selected bold letter also gets a vertical line through its centre
                            // across the whole plot height. This check is separate from the
                            // visibility test above, so the line is drawn even when the letter's
                            // row is out of view.
                            if (status.mouseStatus == FontChangeStuts.MouseSelect && status.font.Bold)
                            {
                                // Example: a letter rectangle at X 200 with width 8 puts the line
                                // at x = 204.
                                float x = status.rectF.X + status.rectF.Width / 2;
                                g.DrawLine(free2, x, top, x, bottom);
                            }
                        }
                    }
                    // The scroll arrows are drawn only when there are more rows than MaxRowCount
                    // can show.
                    if (orderCount + 1 > MaxRowCount)
                    {
                        DrawingArrow(g);
                    }
                }
            }
        }
        /// <summary>
        /// Clears the selection of one letter by index, or of every letter when index is
        /// int.MinValue. Any other out-of-range index changes nothing but still repaints. Cleared
        /// letters go back to the note font from the style parameters.
        /// </summary>
        internal void RemoveSelect(int index)
        {
            if ((index >= 0) && (stableContent != null) && stableContent.Length > index)
            {
                if (stableContent[index].mouseStatus == FontChangeStuts.MouseSelect)
                {
                    stableContent[index].mouseStatus = FontChangeStuts.MouseMoveOut;
                    stableContent[index].font = m_Chat.GetSytleParam().FontNote;
                }
            }
            else if (index == int.MinValue && stableContent != null)
            {
                for (int i = 0; i < stableContent.Length; i++)
                {
                    if (stableContent[i].mouseStatus == FontChangeStuts.MouseSelect)
                    {
                        stableContent[i].mouseStatus = FontChangeStuts.MouseMoveOut;
                        stableContent[i].font = m_Chat.GetSytleParam().FontNote;
                    }
                }
            }
            this.Invalidate();
        }
        /// <summary>
        /// Takes the results as a row-major grid: entry i belongs to order row i / columnCount. The
        /// data is accepted only when both arrays have the same length and freqData.Length /
        /// columnCount equals OrderUplimit - OrderCount + 1; otherwise freq and stableContent are
        /// cleared and no letters are drawn. Example: orders 10 to 40 give 31 rows, so with
        /// columnCount 5 the arrays hold 155 entries.
        /// </summary>
        internal void SetCalResult(double[] freqData, int[] stableData, int columnCount)
        {
            IsReCal = true;
            orderCount = ModelData.ST.OrderUplimit - ModelData.ST.OrderCount + 1;
            // Starts at the top of the range. With 31 rows and MaxRowCount 25, rowIndex becomes 6,
            // so rows 6 to 30 (orders 16 to 40 in the example) are visible.
            if (orderCount > MaxRowCount)
            {
                rowIndex = orderCount - MaxRowCount;
            }
            else
            {
                rowIndex = 0;
            }
            this.columnCount = columnCount;
            if (freqData == null || stableData == null || ModelData.ST.OrderUplimit - (freqData.Length / columnCount) + 1 != ModelData.ST.OrderCount ||
                freqData.Length != stableData.Length)
            {
                freq = null;
                stableContent = null;
            }
            else
            {
                freq = freqData;
                stableContent = new StableContent[freqData.Length];
                for (int i = 0; i < stableData.Length; i++)
                {
                    // Each letter starts with a clone of the note font, a brush in the x axis
                    // colour and no hover or selection. Its rectangle is left at the default until
                    // CalPoint lays it out on a later paint.
                    stableContent[i].font = m_Chat.GetSytleParam().FontNote.Clone() as System.Drawing.Font;
                    stableContent[i].brush = new System.Drawing.SolidBrush(m_Chat.GetSytleParam().ClrXAxis);
                    stableContent[i].mouseStatus = FontChangeStuts.MouseMoveOut;
                    stableContent[i].status = ConvertToStatus(stableData[i]);
                }
                this.Invalidate();
            }
        }

        /// <summary>
        /// Maps a ModelStatus code to the letter shown in the diagram. Any other value becomes
        /// "--", which layout, drawing and hit testing all treat as no mark.
        /// </summary>
        internal string ConvertToStatus(int status)
        {
            switch ((ModelStatus)status)
            {
                case ModelStatus.Stable:
                    return "S";
                case ModelStatus.Damp:
                    return "D";
                case ModelStatus.Variable:
                    return "V";
                case ModelStatus.New:
                    return "F";
            }
            return "--";
        }

        /// <summary>
        /// Controls both drawing the stability diagram and all mouse handling of letters and
        /// arrows; when false, clicks and moves go to the base chart.
        /// </summary>
        internal bool EnableOperator { get; set; }
        
        /// <summary>
        /// Computes label and letter rectangles from the plot area of the first chart line. Visible
        /// rows share the plot height evenly: lineCount is the number of rows from rowIndex upward,
        /// capped at MaxRowCount. Row i's label bottom sits (i - rowIndex) row heights above the
        /// plot bottom, so rows outside the window fall past top or bottom and are skipped when
        /// drawing. Example: a plot from 40 to 540 with 25 visible rows gives 20-pixel rows; with
        /// rowIndex 6, row 7's label bottom is at 520.
        /// </summary>
        private void CalPoint(Graphics g)
        {
            orderCount = ModelData.ST.OrderUplimit - ModelData.ST.OrderCount + 1;
            // With no valid order range or a zero column count, the diagram data is dropped and
            // nothing is drawn until new results arrive.
            if (orderCount <= 0 || columnCount == 0)
            {
                orderPosition = null;
                stableContent = null;
                freq = null;
            }
            else
            {
                List<Display.BaseLineController> list = this.stabileChat.GetAllLineController();
                orderPosition = new OrderInfo[orderCount];
                // DrawingStablie calls this only when at least one line exists. If that line has
                // no area, the method returns with orderPosition already replaced by a new array
                // of default entries.
                Display.SingleLineArea lineArea = list[0].GetLineArea();
                if (lineArea == null)
                {
                    return;
                }
                this.bottom = lineArea.GetFGraphBottom();
                this.top = lineArea.GetFGraphTop();
                this.left = lineArea.GetFGraphLeft();
                this.right = lineArea.GetFGraphRight();
                int lineCount = ((this.orderCount - this.rowIndex) > this.MaxRowCount) ? this.MaxRowCount : (this.orderCount - this.rowIndex);
                float distance = (bottom - top) / (float)lineCount;
                for (int i = 0; i < orderPosition.Length; i++)
                {
                    orderPosition[i].text = (ModelData.ST.OrderCount + i).ToString();
                    SizeF sf = g.MeasureString(orderPosition[i].text, m_Chat.GetSytleParam().FontInfoTitle);
                    orderPosition[i].rectF.X = lineArea.GetFGraphRight() + 2;
                    orderPosition[i].rectF.Y = bottom - (i - rowIndex) * distance - sf.Height;
                    orderPosition[i].rectF.Width = sf.Width;
                    orderPosition[i].rectF.Height = sf.Height;
                    orderPosition[i].brush = new System.Drawing.SolidBrush(m_Chat.GetSytleParam().ClrTitle);
                }
                if (freq != null)
                {
                    // Frequencies are converted to screen points with zero y values; only each
                    // point's x is used, to centre its letter horizontally.
                    Point[] curPts = GetPointByValue(freq, new double[freq.Length]);
                    for (int i = 0; i < curPts.Length; i++)
                    {
                        // Entry i belongs to row i / columnCount; for example, with 5 columns
                        // entry 12 is in row 2. Each letter's bottom is aligned with its row
                        // label's bottom.
                        int count = i / columnCount;
                        if ((count < orderPosition.Length) && !string.IsNullOrEmpty(stableContent[i].status) && !stableContent[i].status.Equals("--"))
                        {
                            SizeF sf = g.MeasureString(stableContent[i].status, stableContent[i].font);
                            stableContent[i].rectF = new RectangleF(curPts[i].X - sf.Width / 2, orderPosition[count].rectF.Y + orderPosition[count].rectF.Height - sf.Height, sf.Width, sf.Height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the index of the first visible letter whose rectangle contains the point. If
        /// none does, it returns -2 for the up arrow while rowIndex is below orderCount -
        /// MaxRowCount, -3 for the down arrow while rowIndex is above zero, and -1 otherwise. Both
        /// clicks and hover use this routine, with the top and bottom cached by CalPoint.
        /// </summary>
        private int DealMouseDown(Point p)
        {
            int index = -1;
            for (int i = 0; stableContent != null && i < stableContent.Length; i++)
            {
                if (!string.IsNullOrEmpty(stableContent[i].status) && !stableContent[i].status.Equals("--") && stableContent[i].rectF.Y > top && stableContent[i].rectF.Y < bottom && stableContent[i].rectF.Contains(p))
                {
                    index = i;
                    break;
                }
            }
            if (index < 0)
            {
                if (upArrow.Contains(p) && (orderCount - MaxRowCount) > rowIndex)
                {
                    index = -2;
                }
                else if (downArrow.Contains(p) && (rowIndex > 0 && rowIndex + MaxRowCount > 0))
                {
                    index = -3;
                }
            }
            return index;
        }
        /// <summary>
        /// 获取屏幕坐标
        /// </summary>
        /// <param name="xValue"></param>
        /// <param name="yValue"></param>
        /// <returns></returns>
        private Point[] GetPointByValue(double[] xValue, double[] yValue)
        {
            // Asks the chart to convert logical x and y values, narrowed to float, into screen
            // points. The converted points come back in m_wParam, and null is returned when the
            // query fails.
            QueryCommand qcmd = new QueryCommand(EnumCommand.GET_IPOS_BY_LOGIC);
            qcmd.m_wParam = xValue.ToSingle();
            qcmd.m_lParam = yValue.ToSingle();
            if (m_Chat.Query(qcmd))
            {
                return qcmd.m_wParam as Point[];
            }
            return null;
        }

        /// <summary>
        /// Forwards the style to the chart if one was created; otherwise the call does nothing.
        /// </summary>
        internal void SetStyleParamter(StyleParamter param)
        {
            if (m_Chat != null)
            {
                m_Chat.SetStyleParam(param);
            }
        }

        /// <summary>
        /// Stores the sum curve and marks it ready; null or empty data is kept but skipped when
        /// painting.
        /// </summary>
        internal void SetSumData(dcomplex[] data)
        {
            isSumComplete = false;
            //求和点
            sumData = data;
            isSumComplete = true;
            this.Invalidate();
        }

        /// <summary>
        /// Same pattern for the MIF curve: store, mark ready, repaint.
        /// </summary>
        internal void SetMIFData(dcomplex[] data)
        {
            isMifComplete = false;
            //MIF值
            mifData = data;
            isMifComplete = true;
            this.Invalidate();
        }

        /// <summary>
        /// Stores the current sum and MIF data again, which sets both ready flags and queues a
        /// repaint at the new size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            SetSumData(sumData);
            SetMIFData(mifData);
        }

        /// <summary>
        /// Creates the chart over this control's window handle and client area, and attaches it
        /// through ControlHelper.CreateChat only if creation succeeded. The context menu is built
        /// either way.
        /// </summary>
        private void InitBaseControl()
        {
            DisplayFacade df = new DisplayFacade();
            stabileChat = df.CreateCommonChat(Handle, ClientRectangle) as Display.CommonChat;
            m_IsDesigner = false;
            if (stabileChat != null)
            {
                ControlHelper.CreateChat<CommonChat>(this, stabileChat);
            }
            InitMenu();
        }


        /// <summary>
        /// 获取某阶数据的线条信息
        /// </summary>
        /// <param name="signal">信号</param>
        /// <param name="lineinfo">阶数对应的线条信息</param>
        /// <returns>true成功，false失败</returns>
        private bool GetAddLineInfo(Signal signal, out AddLineInfo lineinfo)
        {
            // Builds the display settings for one signal through a LineAgent, taking the read
            // limit and freeze flag from m_Query when it is present. It then turns the grid off
            // and forces linear scales on both axes. Returns false, with lineinfo null, for a null
            // signal or when no line condition can be built.
            lineinfo = null;
            if (signal == null)
            {
                return false;
            }
            LineAgent lineAgent = new LineAgent();
            if (m_Query != null)
            {
                lineAgent.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();
                lineAgent.m_bFreeze = m_Query.IsFreeze();
            }
            lineAgent.InitTimeSerialInfo(m_DataPreView, signal, m_IsAnalysis);
            lineAgent.m_strYRunSerialNumber = "OnLineRunSerialNumber";
            lineAgent.m_YSignal = signal;
            if (!lineAgent.GetLineCondition(out lineinfo))
            {
                return false;
            }
            lineinfo.condition.m_bGrid = false;
            lineinfo.condition.m_Scale.ChangeXScaleType(SCALE_TYPE.LINE_SCALE);
            lineinfo.condition.m_Scale.ChangeYScaleType(SCALE_TYPE.LINE_SCALE);
            return true;
        }
        /// <summary>
        /// Sets linear x and y scales, then replays the y coordinate type last picked by calling
        /// that menu item's click handler directly. yCoordType is used as the item index, so it
        /// depends on the order built in InitMenu: 0 linear, 1 log, 2 dB.
        /// </summary>
        private void InitLine()
        {
            ExtFun.SendCmd(m_Chat, Display.EnumCommand.SET_Y_SCALE_TYPE, Display.SCALE_TYPE.LINE_SCALE);
            ExtFun.SendCmd(m_Chat, Display.EnumCommand.SET_X_SCALE_TYPE, Display.SCALE_TYPE.LINE_SCALE);
            if (m_ViewPopMenu == null || m_ViewPopMenu.Items.Count == 0)
            {
                return;
            }
            (m_ViewPopMenu.Items[yCoordType] as ToolStripMenuItem).Checked = false;
            // The item is unchecked first and then passed to its handler with null EventArgs,
            // which is handed on to ControlHelper.CheckStatus. The null argument keeps
            // DBCoord_Click from showing its dialog again, so the stored DBValue is reused.
            if (yCoordType == 1)
            {
                LogCoord_Click(m_ViewPopMenu.Items[yCoordType], null);
            }
            else if (yCoordType == 2)
            {
                DBCoord_Click(m_ViewPopMenu.Items[yCoordType], null);
            }
            else
            {
                LineCoord_Click(m_ViewPopMenu.Items[yCoordType], null);
            }
            m_Chat.FireCursorPosChange();
        }

        /// <summary>
        /// Adds the three y coordinate items in the fixed order that InitLine's index lookup relies
        /// on, then installs the menu as the control's context menu.
        /// </summary>
        private void InitMenu()
        {
            m_ViewPopMenu = new ContextMenuStrip();
            //标准坐标
            m_ViewPopMenu.Items.Add(ControlHelper.BuildMenuItem(RES._LINE_COORD, new EventHandler(LineCoord_Click)));
            //对数坐标
            m_ViewPopMenu.Items.Add(ControlHelper.BuildMenuItem(RES._LG_COORD, new EventHandler(LogCoord_Click)));
            //DB坐标
            m_ViewPopMenu.Items.Add(ControlHelper.BuildMenuItem(RES._DB_COORD, new EventHandler(DBCoord_Click)));
            ContextMenuStrip = m_ViewPopMenu;
        }

        /// <summary>
        /// 标准坐标
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">参数</param>
        private void LineCoord_Click(Object sender, EventArgs e)
        {
            // Switches to linear only when CheckStatus returns true; otherwise nothing is sent to
            // the chart.
            if (ControlHelper.CheckStatus(sender as ToolStripMenuItem))
            {
                yCoordType = (int)YCoordType.LineCoord;
                ExtFun.SendCmd(m_Chat, EnumCommand.SET_YCOORD_TYPE, yCoordType);
            }
        }

        /// <summary>
        /// 对数坐标
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">参数</param>
        private void LogCoord_Click(object sender, System.EventArgs e)
        {
            // Unlike the linear item, a false result falls back to linear, and the resulting type
            // is always sent to the chart.
            if (ControlHelper.CheckStatus(sender as ToolStripMenuItem))
            {
                yCoordType = (int)YCoordType.LgCoord;
            }
            else
            {
                yCoordType = (int)YCoordType.LineCoord;
            }
            ExtFun.SendCmd(m_Chat, EnumCommand.SET_YCOORD_TYPE, yCoordType);
        }

        /// <summary>
        /// DB坐标
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">参数</param>
        private void DBCoord_Click(Object sender, EventArgs e)
        {
            // On a true result from a real menu click (non-null EventArgs), a modal dialog asks
            // for the dB reference value, starting at "0". When InitLine calls this with null
            // EventArgs, the previous DBValue is kept. A false result sets DBValue to NaN and
            // returns to linear. In every case ControlHelper.SetChatDB applies the type and the
            // reference.
            if (ControlHelper.CheckStatus(sender as ToolStripMenuItem))
            {
                if (e != null)
                {
                    FenbeVel.DoubleBox db = new FenbeVel.DoubleBox(new Point(-13, 10), "0", MultiLanguage.GetText(RES._R_INPUT_REF_VALUE));
                    db.StartPosition = FormStartPosition.CenterParent;
                    db.ShowDialog();
                    DBValue = db.Value;
                    // The dialog is disposed right after its value is read.
                    db.Dispose();
                    db = null;
                }
                yCoordType = (int)YCoordType.DBCoord;
            }
            else
            {
                DBValue = double.NaN;
                yCoordType = (int)YCoordType.LineCoord;

            }
            ControlHelper.SetChatDB(m_Chat, yCoordType, DBValue);
        }

        /// <summary>
        /// Disposes the designer container only on explicit disposal, then runs the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        /// <summary>
        /// Hit rectangles for the scroll arrows, set each time DrawingArrow runs and tested in
        /// DealMouseDown; until then they are empty and contain no point.
        /// </summary>
        private System.Drawing.Rectangle upArrow;
        private System.Drawing.Rectangle downArrow;

        /// <summary>
        /// Draws two blue scroll triangles at the control's right edge, each 10 by 7 pixels: one 9
        /// pixels below the top and one 25 pixels above the bottom. It records the same rectangles
        /// for hit testing. Their positions follow the control's size, not the plot area.
        /// </summary>
        private void DrawingArrow(Graphics g)
        {
            Pen border = new Pen(SystemColors.ControlLightLight, 1);
            Point[] upPath = GetThreePoint(new Point(this.Width - 20, 9), new Point(this.Width - 10, 16), true);
            g.FillPolygon(Brushes.Blue, upPath);
            upArrow = new Rectangle(new Point(this.Width - 20, 9), new Size(10, 7));
            downArrow = new Rectangle(new Point(this.Width - 20, this.Height - 25), new Size(10, 7));
            Point[] downPath = GetThreePoint(new Point(this.Width - 20, this.Height - 25), new Point(this.Width - 10, this.Height - 18), false);
            g.FillPolygon(Brushes.Blue, downPath);
        }

        /// <summary>
        /// Returns a triangle inside the box from startPoint to endPoint. Pointing up, the apex is
        /// at the top centre and the base runs along the bottom; pointing down, the base runs along
        /// the top and the apex is at the bottom centre. Example: up from (100,9) to (110,16) gives
        /// (105,9), (100,16), (110,16).
        /// </summary>
        private Point[] GetThreePoint(Point startPoint, Point endPoint, bool isUp)
        {
            Point[] tmp = new Point[3];
            if (isUp)
            {
                tmp[0] = new Point((endPoint.X - startPoint.X) / 2 + startPoint.X, startPoint.Y);
                tmp[1] = new Point(startPoint.X, endPoint.Y);
                tmp[2] = new Point(endPoint.X, endPoint.Y);
            }
            else
            {
                tmp[0] = new Point(startPoint.X, startPoint.Y);
                tmp[1] = new Point(endPoint.X, startPoint.Y);
                tmp[2] = new Point((endPoint.X - startPoint.X) / 2 + startPoint.X, endPoint.Y);
            }
            return tmp;
        }
    }
}
