/*
 * Draws a modal stability diagram on top of a CommonChat graph. Each order from OrderCount to
 * OrderUpLimit gets a labelled row along the right edge, and each analysed frequency in that row
 * is marked with a status letter at its x position. AddLine puts the source signals into the chart
 * and SetCalResult loads the flat frequency and status arrays. Painting lays out rows and letters
 * through CalPoint before DrawingStablie draws them, plus optional sum and MIF curves in green.
 * Mouse handlers hit-test the letters and the scroll arrows that appear once there are more than
 * 25 rows, then toggle selection and report it through DoMouseIn and DoMouseDown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Display;
using ObdeVio;
using Algorithm;
using FenbeVel;
using Common;
using ViewControl;
using ExtFun = ViewControl.ExtFun;

namespace PelviFen
{
    public class StabileControl : BaseControl
    {
        /// <summary>
        /// Called with the flat stableContent index of the letter under the pointer, on each mouse
        /// move over a letter.
        /// </summary>
        public Action<int> DoMouseIn;
        /// <summary>
        /// Called after a click toggles a letter, with its flat index and true if it is now
        /// selected; it is the same index that RemoveSelect accepts.
        /// </summary>
        public Action<int, bool> DoMouseDown;
        /// <summary>
        /// Most order rows shown at once; with more orders the arrows appear and rowIndex scrolls
        /// the window.
        /// </summary>
        private int MaxRowCount = 25;
        /// <summary>
        /// Reference value for the DB y mode, set from the dialog in DBCoord_Click and set to NaN
        /// when that mode is switched off.
        /// </summary>
        private double DBValue = 0;
        /// <summary>
        /// Sentinels returned by DealMouseDown for the arrows; they lie below -1, so they never
        /// clash with a letter index or with the -1 miss value.
        /// </summary>
        private const int UpArrowHit = -2;
        private const int DownArrowHit = -3;

        #region//变量对象定义
        /// <summary>
        /// Curves drawn as green polylines over the chart, each paired with a flag that is set by
        /// SetSumData or SetMIFData.
        /// </summary>
        private dcomplex[] sumData;
        private dcomplex[] mifData;
        private bool isSumComplete = false;
        private bool isMifComplete = false;

        /// <summary>
        /// Set by SetCalResult and OnResize so the next paint reruns CalPoint; it is not cleared
        /// afterwards, so every later paint lays out again, and that is how rowIndex changes from
        /// the arrows reach the screen.
        /// </summary>
        private bool isReCal = false;
        /// <summary>
        /// Values 0, 1 and 2 select the line, log and DB menu modes; the value is also the index of
        /// the matching item in m_ViewPopMenu, which InitLine relies on.
        /// </summary>
        private int yCoordType = 0;
        /// <summary>
        /// Graph-area bounds in pixels, cached by CalPoint; labels and letters are drawn or
        /// hit-tested only when they lie strictly between top and bottom.
        /// </summary>
        private int left = 0;
        private int top = 0;
        private int bottom = 0;
        private int right = 0;
        /// <summary>
        /// Number of frequency entries per order row in the flat arrays; entry i belongs to row i /
        /// columnCount.
        /// </summary>
        private int columnCount = 0;
        private Signal[] sourceSignals = null;
        /// <summary>
        /// Frequencies of all entries, row by row; each letter's x position comes from its value.
        /// </summary>
        private double[] freq = null;
        /// <summary>
        /// One label per order row, sized orderCount by CalPoint; index i holds order OrderCount +
        /// i.
        /// </summary>
        private OrderInfo[] orderPosition = null;
        /// <summary>
        /// Parallel to freq; because StableContent is a struct, its fields are changed in place
        /// through the indexed array element.
        /// </summary>
        private StableContent[] stableContent = null;
        /// <summary>
        /// Chart created in InitBaseControl on this control's window; its first line controller
        /// supplies the graph area.
        /// </summary>
        private CommonChat stabileChat;
        #endregion

        public StabileControl()
        {
            InitializeComponent();

            // Reads this.Handle, which forces the window handle to exist, and then builds the
            // context menu.
            InitBaseControl();
        }

        #region//对外接口
        /// <summary>
        /// A null array clears the chart's line map. An empty array sends an empty line list and
        /// skips the InitLine step.
        /// </summary>
        public void AddLine(params Signal[] SourceSignals)
        {
            sourceSignals = SourceSignals;
            if (SourceSignals == null)
            {
                ExtFun.SendCmd(m_Chat, (int)UI_COMMAND.CHAT_CLEAR_LINEMAP, null, null);
                return;
            }
            List<AddLineInfo> lineInfoList = new List<AddLineInfo>();
            foreach (Signal signal in sourceSignals)
            {
                AddLineInfo lineinfo;
                GetAddLineInfo(signal, out lineinfo);
                // Only signals that produced line info are sent to the chart.
                if (lineinfo != null)
                    lineInfoList.Add(lineinfo);
            }

            ExtFun.SendCmd(m_Chat, (int)UI_COMMAND.CHAT_ADD_MULTI_LINE_WITHDATA, lineInfoList, null);

            if (sourceSignals != null && sourceSignals.Length > 0)
            {
                // The cursor and the x-scale line are hidden before InitLine reapplies auto
                // scaling and the chosen y mode.
                ExtFun.SendCmd(m_Chat, (int)UI_COMMAND.CHAT_NONIUS_VISIBLE, false, null);
                ExtFun.SendCmd(m_Chat, (int)Z_COMMAND.ZCMD_XSCALLINE_VISIBLE, false, null);

                InitLine();
            }
        }

        public override void CloseChat()
        {
            base.CloseChat();

            // Runs after the base closes the chart, so later events no longer reach previous
            // subscribers.
            DoMouseIn = null;
            DoMouseDown = null;

            sourceSignals = null;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The graph area changes size, so label and letter positions must be recomputed on the
            // next paint.
            isReCal = true;
        }

        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            base.BaseControl_Paint(sender, e);
            // The stability overlay is drawn only when operation is enabled, the chart holds at
            // least one line, and SetCalResult supplied accepted data.
            if (EnableOperator && stabileChat.GetAllLineController().Count > 0 && freq != null && stableContent != null
                && freq.Length > 0)
            {
                DrawingStablie(e.Graphics);
            }

            if (isSumComplete && sumData != null && sumData.Length > 0)
            {
                // ResizeData fits the sum curve to the chart before its values become pixel
                // positions. The MIF curve below goes through automatic y scaling instead, and a
                // null point array skips its drawing.
                dcomplex[] newData = ControlHelper.ResizeData(stabileChat, sumData);
                e.Graphics.DrawLines(Pens.Green, ControlHelper.GetIPosByValue(GetChat(), newData));
            }

            if (isMifComplete && mifData != null && mifData.Length > 0)
            {
                dcomplex[] yData = ControlHelper.ResizeData(stabileChat, mifData);
                Point[] points = ControlHelper.GetPointsByAutoYCoord(GetChat(), yData);
                if (points != null)
                    e.Graphics.DrawLines(Pens.Green, points);
            }
        }

        protected override void BaseControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_Chat == null)
                return;
            // A result of -1 means no letter or arrow was hit; UpArrowHit and DownArrowHit occur
            // only when scrolling that way is possible.
            int row = DealMouseDown(e.Location);
            if (EnableOperator && row != -1)
            {
                // The up arrow raises rowIndex, so higher orders move down into view, and the down
                // arrow lowers it; CalPoint applies the new offset on the next paint.
                if (row == UpArrowHit)
                {
                    rowIndex++;
                }
                else if (row == DownArrowHit)
                {
                    rowIndex--;
                }
                else
                {
                    // A click toggles selection, either to bold and MouseSelect or back to regular
                    // and MouseMoveOut; a selected bold letter also gets a vertical marker line in
                    // DrawingStablie.
                    if (stableContent[row].mouseStatus != FontChangeStuts.MouseSelect)
                    {
                        stableContent[row].font = new Font(m_Chat.GetSytleParam().FontNote, FontStyle.Bold);
                        stableContent[row].mouseStatus = FontChangeStuts.MouseSelect;
                    }
                    else
                    {
                        stableContent[row].font = new Font(m_Chat.GetSytleParam().FontNote, FontStyle.Regular);
                        stableContent[row].mouseStatus = FontChangeStuts.MouseMoveOut;
                    }
                    if (DoMouseDown != null)
                        DoMouseDown(row, stableContent[row].mouseStatus == FontChangeStuts.MouseSelect);
                }
                Invalidate();
            }
            else
            {
                // Clicks that hit nothing, or any click while operation is disabled, go to the
                // base chart handling.
                base.BaseControl_MouseDown(sender, e);
            }
        }

        protected override void BaseControl_MouseMove(object sender, MouseEventArgs e)
        {
            int row = -1;
            this.Cursor = Cursors.Default;
            if (EnableOperator && stableContent!=null)
            {
                row = DealMouseDown(e.Location);

                // Resets hover state: every letter that is not selected returns to MouseMoveOut
                // and the plain note font, so hover highlighting remains only on the letter
                // handled below.
                for (int index = 0; index < stableContent.Length; index++)
                {
                    if (!string.IsNullOrEmpty(stableContent[index].status) && stableContent[index].mouseStatus != FontChangeStuts.MouseSelect)
                    {
                        stableContent[index].mouseStatus = FontChangeStuts.MouseMoveOut;
                        if (stableContent[index].font.Bold)
                            stableContent[index].font = m_Chat.GetSytleParam().FontNote;
                    }
                }

                // The test row > -1 excludes both the miss value and the arrow sentinels, so the
                // arrows get no hover handling here.
                if (row > -1)
                {
                    if (stableContent[row].mouseStatus != FontChangeStuts.MouseSelect)
                    {
                        // After the reset above, the hovered letter is normally non-bold and
                        // becomes bold; the Regular branch covers a note font that is itself bold.
                        if (!stableContent[row].font.Bold)
                        {
                            stableContent[row].font = new Font(m_Chat.GetSytleParam().FontNote, FontStyle.Bold);
                            stableContent[row].mouseStatus = FontChangeStuts.MouseMoveIn;
                        }
                        else
                        {
                            stableContent[row].font = new Font(m_Chat.GetSytleParam().FontNote, FontStyle.Regular);
                            stableContent[row].mouseStatus = FontChangeStuts.MouseMoveOut;
                        }
                    }
                    if (DoMouseIn != null)
                        DoMouseIn(row);
                }
            }

            // Moves over empty space or over an arrow are passed to the base, and every move
            // requests a repaint so that hover changes become visible.
            if (row <= -1)
                base.BaseControl_MouseMove(sender, e);
            Invalidate();
        }
        #endregion

        #region//内部函数处理

        private void  DrawingStablie(Graphics g)
        {
            // CalPoint can set stableContent and freq to null, hence the checks that follow it.
            if (isReCal)
            {
                CalPoint(g);
            }
            if (stableContent == null || stableContent.Length == 0 || stabileChat.GetAllLineController().Count == 0)
                return;
            Pen gridPen = new Pen(Color.FromArgb(128, m_Chat.GetSytleParam().ClrGrid));
            gridPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            // This equals orderCount - 1, so the loop visits every label that CalPoint created.
            int rowMax = ModelService.ST.ModalResourceData.OrderUpLimit - ModelService.ST.ModalResourceData.OrderCount;
            for (int i = 0; i <= rowMax; i++)
            {
                float tempY = orderPosition[i].rectF.Y + orderPosition[i].rectF.Height;
                // Only labels that lie fully between the graph top and bottom are drawn, which
                // hides scrolled-out rows; each drawn label gets a dotted, half-transparent grid
                // line along its bottom edge.
                if (orderPosition[i].rectF.Y > top && tempY < bottom)
                {
                    g.DrawLine(gridPen, left, tempY, right, tempY);
                    g.DrawString(orderPosition[i].text, m_Chat.GetSytleParam().FontYAxis, orderPosition[i].brush,
                        orderPosition[i].rectF);
                }
            }

            if (freq == null || freq.Length == 0)
                return;
            // All marker lines use the first letter's brush; SetCalResult gives every entry a
            // brush of the same ClrXAxis colour.
            gridPen = new Pen(stableContent[0].brush);
            foreach (StableContent item in stableContent)
            {
                // Entries whose status is not one of the four stable states hold "--" and are
                // never laid out, drawn or hit-tested.
                if (string.IsNullOrEmpty(item.status) || item.status.Equals("--"))
                    continue;
                if (item.rectF.Y > top && item.rectF.Y < bottom)
                    g.DrawString(item.status, item.font, item.brush, item.rectF);
                // Selected letters get a vertical line across the whole graph at their centre x,
                // even when the letter itself is scrolled out of view.
                if (item.mouseStatus == FontChangeStuts.MouseSelect && item.font.Bold)
                {
                    float xValue = item.rectF.X + item.rectF.Width / 2;
                    g.DrawLine(gridPen, xValue, top, xValue, bottom);
                }
            }

            // Arrows appear only when orderCount exceeds MaxRowCount; their hit rectangles are set
            // only while they are drawn, so before that DealMouseDown cannot report an arrow.
            if (rowMax + 1 > MaxRowCount)
            {
               DrawingArrow(g);
            }
        }

        /// <summary>
        /// 移除选择的阶次
        /// </summary>
        public void RemoveSelect(int index)
        {
            // A valid index deselects that one letter, int.MinValue deselects all letters, and any
            // other value only repaints.
            if (index >= 0 && stableContent!=null &&stableContent.Length > index)
            {
                if (stableContent[index].mouseStatus == FontChangeStuts.MouseSelect)
                {
                    stableContent[index].mouseStatus = FontChangeStuts.MouseMoveOut;
                    stableContent[index].font = m_Chat.GetSytleParam().FontNote;
                }
            }
            else if (index == int.MinValue && stableContent != null)
            {
                //需要清空选择的功效
                for (int i = 0; i < stableContent.Length; i++)
                {
                    if (stableContent[i].mouseStatus == FontChangeStuts.MouseSelect)
                    {
                        stableContent[i].mouseStatus = FontChangeStuts.MouseMoveOut;
                        stableContent[i].font = m_Chat.GetSytleParam().FontNote;
                    }
                }
            }
            Invalidate();
        }

        /// <summary>
        /// 注入稳定图数据
        /// </summary>
        public void SetCalResult(double[] freqData, int[] stableData, int columnCount)
        {
            // New data forces a new layout, and rowIndex is reset to the top window. For example,
            // with orders 2 to 40, orderCount is 39 and rowIndex is 14, so rows 14 to 38 (orders
            // 16 to 40) are visible.
            isReCal = true;
            orderCount = OrderUpLimit - OrderCount + 1;
            rowIndex = orderCount > MaxRowCount ? orderCount - MaxRowCount : 0;
            this.columnCount = columnCount;
            // The data is rejected unless both arrays have the same length and freqData.Length /
            // columnCount (integer division) equals orderCount; orders 2 to 40 with 10 columns
            // need 390 entries. On rejection the overlay is cleared.
            if (freqData == null || stableData == null || 
                (OrderUpLimit - freqData.Length / columnCount + 1) != OrderCount 
                || freqData.Length != stableData.Length)
            {
                freq = null;
                stableContent = null;
                return;
            }
            freq = freqData;
            stableContent = new StableContent[freqData.Length];
            for (int index = 0; index < stableData.Length; index++)
            {
                // Each entry starts with its own clone of the note font, a ClrXAxis brush, the
                // unselected state and its status letter.
                stableContent[index].font = m_Chat.GetSytleParam().FontNote.Clone() as Font;
                stableContent[index].brush = new SolidBrush(m_Chat.GetSytleParam().ClrXAxis);
                stableContent[index].mouseStatus = FontChangeStuts.MouseMoveOut;
                stableContent[index].status = ConvertToStatus(stableData[index]);
            }
            Invalidate();
        }

        /// <summary>
        /// Maps a ModalDefine.StableStatus value to its one-letter label; any other value yields
        /// "--".
        /// </summary>
        public string ConvertToStatus(int status)
        {
            switch (status)
            {
                case (int)ModalDefine.StableStatus.Stable:
                    return "S";
                case (int)ModalDefine.StableStatus.FreqConvergence:
                    return "D";
                case (int)ModalDefine.StableStatus.DampingConvergence:
                    return "V";
                case (int)ModalDefine.StableStatus.AllConvergence:
                    return "F";
                default:
                    break;
            }
            return "--";
        }

        /// <summary>
        /// Gates the overlay drawing and all letter and arrow mouse handling; when it is false,
        /// mouse events go straight to the base chart.
        /// </summary>
        public bool EnableOperator { get; set; }

        private void CalPoint(Graphics g)
        {
            // Without orders or columns nothing can be placed, so the overlay data is dropped and
            // SetCalResult must run again before anything is drawn.
            orderCount = OrderUpLimit - OrderCount + 1;
            if (orderCount <= 0 || columnCount==0)
            {
                orderPosition = null;
                stableContent = null;
                freq = null;
                return;
            }
            List<BaseLineController> lineControlerList = stabileChat.GetAllLineController();
            orderPosition = new OrderInfo[orderCount];
            // Paint calls this only when the chart has a line, so index 0 exists.
            SingleLineArea area = lineControlerList[0].GetLineArea();
            if (area == null)
                return;
            bottom = area.GetFGraphBottom();
            top = area.GetFGraphTop();
            left = area.GetFGraphLeft();
            right = area.GetFGraphRight();
            // At most MaxRowCount rows are visible, fewer only when the window reaches past the
            // last order, and the graph height is split evenly among them.
            int rowCount = (orderCount - rowIndex) > MaxRowCount ? MaxRowCount : (orderCount - rowIndex);
            float yGap = ((bottom - top) / (float)rowCount);
            for (int i = 0; i < orderPosition.Length; i++)
            {
                orderPosition[i].text = (OrderCount + i).ToString();
                SizeF gsf = g.MeasureString(orderPosition[i].text, m_Chat.GetSytleParam().FontInfoTitle);
                // Labels sit 2 px to the right of the graph area.
                orderPosition[i].rectF.X = area.GetFGraphRight() + 2;
                // Row rowIndex has its label bottom on the graph bottom, and each higher row sits
                // yGap further up, while rows below rowIndex fall under the bottom and stay
                // hidden. For example, a 500 px graph with 25 rows gives a yGap of 20, so row
                // rowIndex+3 ends 60 px above the bottom.
                orderPosition[i].rectF.Y = bottom - ((i-rowIndex) * yGap) - gsf.Height;
                orderPosition[i].rectF.Width = gsf.Width;
                orderPosition[i].rectF.Height = gsf.Height;
                orderPosition[i].brush = new SolidBrush(m_Chat.GetSytleParam().ClrTitle);
            }
            if (freq == null)
                return;
            // Only x is needed: the chart converts each frequency, paired with a y value of 0, to
            // a pixel point.
            Point[] range = GetPointByValue(freq, new double[freq.Length]);
            int row = 0;
            for (int i = 0; i < range.Length; i++ )
            {
                
                // Converts the flat index to an order row; with 10 columns, entry 23 is row 2,
                // which is order OrderCount + 2.
                row = i / columnCount;
                if (row < orderPosition.Length && !string.IsNullOrEmpty(stableContent[i].status)
                    && !stableContent[i].status.Equals("--"))
                {
                    
                    SizeF gsf = g.MeasureString(stableContent[i].status, stableContent[i].font);
                    // The letter is centred horizontally on its frequency's x and bottom-aligned
                    // with its row label.
                    stableContent[i].rectF = new RectangleF(range[i].X - gsf.Width / 2, orderPosition[row].rectF.Y + orderPosition[row].rectF.Height - gsf.Height, gsf.Width, gsf.Height);
                }
            }
        }

        /// <summary>
        /// 处理鼠标点击阶次文字的事件
        /// </summary>
        private int DealMouseDown(Point p)
        {
            int result = -1;
            // Letters are tested first in index order and the first visible match wins; the arrows
            // are checked only on a miss.
            for (int i = 0; stableContent != null && i < stableContent.Length; i++)
            {
                if (!string.IsNullOrEmpty(stableContent[i].status) && !stableContent[i].status.Equals("--")
                    && stableContent[i].rectF.Y > top && stableContent[i].rectF.Y < bottom
                    && stableContent[i].rectF.Contains(p))
                {
                    result = i;
                    break;
                }
            }
            if (result < 0)
            {
                
                // Up is accepted only while rowIndex is below orderCount - MaxRowCount and down
                // only while rowIndex is above 0, which keeps the window inside the order range.
                if (upArrow.Contains(p) && orderCount - MaxRowCount > rowIndex)
                {
                    result = UpArrowHit;
                }
                else if (downArrow.Contains(p) && rowIndex > 0 && rowIndex + MaxRowCount > 0)
                {
                    result = DownArrowHit;
                }
            }
            return result;
        }

        private Point[] GetPointByValue(double[] xValue, double[] yValue)
        {
            // Asks the chart to convert the value arrays, sent as float, into graph pixel points;
            // the answer comes back in m_wParam, and null is returned if the query fails.
            Display.QueryCommand cmd = new Display.QueryCommand((int)Z_QUERY.ZQUERY_GRAPHPT_BY_VALUE);
            cmd.m_wParam = xValue.ToSingle();
            cmd.m_lParam = yValue.ToSingle();
            if (m_Chat.Query(cmd))
                return (Point[])cmd.m_wParam;
            return null;
        }

        public void SetStyleParamter(StyleParamter param)
        {
            if (m_Chat != null)
            {
                m_Chat.SetStyleParam(param);
                m_Chat.ReSetStyleParam();
            }
        }

        public void SetSumData(dcomplex[] data)
        {
            // Stores the curve and requests a repaint; a null array is accepted because painting
            // checks for it.
            isSumComplete = false;
            sumData = data;
            isSumComplete = true;
            this.Invalidate();
        }

        public void SetMIFData(dcomplex[] data)
        {
            isMifComplete = false;
            mifData = data;
            isMifComplete = true;
            this.Invalidate();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Re-submits both curves so they are redrawn at the new size; with no data the flags
            // are still set, but painting skips null arrays.
            SetSumData(this.sumData);
            SetMIFData(this.mifData);
        }

        #endregion

        #region 程序自动生成，修改时注意二者关联

        private void InitBaseControl()
        {
            DisplayFacade facade = new DisplayFacade();
            // The chart draws into this control's window over its whole client rectangle; if the
            // result is not a CommonChat, the as cast leaves stabileChat null and no chart is
            // attached.
            stabileChat = facade.CreateCommonChat(this.Handle, this.ClientRectangle) as CommonChat;

            m_IsDesigner = false;
            if (stabileChat != null)
            {
                ControlHelper.CreateChat(this, stabileChat);
            }

            InitMenu();
        }

        /// <summary>
        /// 得到信号数据信息
        /// </summary>
        private bool GetAddLineInfo(Signal signal, out AddLineInfo lineinfo)
        {
            lineinfo = null;
            if (signal == null)
                return false;
            // The agent is configured from m_Query when it is set, and from the preview and
            // analysis state, before it produces the line condition.
            LineAgent lineagent = new LineAgent();
            if (m_Query != null)
            {
                lineagent.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();
                lineagent.m_bFreeze = m_Query.IsFreeze();
            }

            lineagent.InitTimeSerialInfo(m_DataPreView, signal, m_IsAnalysis);

            lineagent.m_strYRunSerialNumber = "OnLineRunSerialNumber";
            lineagent.m_YSignal = signal;

            if (!lineagent.GetLineCondition(out lineinfo))
                return false;
            // The grid is turned off and both axes of this line are set to automatic scaling.
            lineinfo.condition.m_bGrid = false;

            { // 切换成线性坐标
                lineinfo.condition.m_Scale.ChangeXScaleType(SCALE_TYPE.SCALE_TYPE_AUTO);
                lineinfo.condition.m_Scale.ChangeYScaleType(SCALE_TYPE.SCALE_TYPE_AUTO);
            }
            return true;
        }

        /// <summary>
        /// 初始化曲线-支持数据信号线初始化
        /// </summary>
        private void InitLine()
        {
            // Both chart axes are set to automatic scaling, and then the remembered y mode is
            // replayed by calling the menu handler of the item at index yCoordType.
            ExtFun.SendCmd(m_Chat, (int)UI_COMMAND.CHAT_XSCALE_CHANGE, SCALE_TYPE.SCALE_TYPE_AUTO, null);
            ExtFun.SendCmd(m_Chat, (int)UI_COMMAND.CHAT_YSCALE_CHANGE, SCALE_TYPE.SCALE_TYPE_AUTO, null);
            if (m_ViewPopMenu == null || m_ViewPopMenu.Items.Count == 0)
                return;
            (m_ViewPopMenu.Items[yCoordType] as ToolStripMenuItem).Checked = false;
            if (yCoordType == 1)
            {
                LogCoord_Click(m_ViewPopMenu.Items[yCoordType], null);
            }
            else if (yCoordType == 2)
            {
                // Replaying the DB mode passes null EventArgs, which skips the value dialog and
                // reuses the stored DBValue.
                DBCoord_Click(m_ViewPopMenu.Items[yCoordType], null);
            }
            else
            {
                LineCoord_Click(m_ViewPopMenu.Items[yCoordType], null);
            }
            m_Chat.FireCursorPosChange();
        }

        private void InitMenu()
        {
            m_ViewPopMenu = new ContextMenuStrip();

            // The insertion order defines indices 0, 1 and 2, which must match the yCoordType
            // values used by InitLine and the click handlers.
            m_ViewPopMenu.Items.Add(ControlHelper.BuildMenuItem(UIDefines.RES_LINE_COORD, new EventHandler(LineCoord_Click)));
            m_ViewPopMenu.Items.Add(ControlHelper.BuildMenuItem(UIDefines.RES_LOGCOORD, new EventHandler(LogCoord_Click)));
            m_ViewPopMenu.Items.Add(ControlHelper.BuildMenuItem(UIDefines.RES_AUTOCOORD, new EventHandler(DBCoord_Click)));

            this.ContextMenuStrip = m_ViewPopMenu;
        }

        private void LineCoord_Click(object sender, EventArgs e)
        {
            if (ControlHelper.CheckStatus(sender as ToolStripMenuItem))
            {
                yCoordType = 0;
                ExtFun.SendCmd(m_Chat, (int)UI_COMMAND.CHAT_SET_YCOORD_TYPE, yCoordType, null);
            }
        }
        /// <summary>
        /// Selects log mode when CheckStatus returns true and mode 0 otherwise, and sends the
        /// result to the chart either way.
        /// </summary>
        private void LogCoord_Click(object sender, EventArgs e)
        {
            if (ControlHelper.CheckStatus(sender as ToolStripMenuItem))
            {
                yCoordType = 1;
            }
            else
            {
                yCoordType = 0;
            }
            ExtFun.SendCmd(m_Chat, (int)UI_COMMAND.CHAT_SET_YCOORD_TYPE, yCoordType, null);
        }
        private void DBCoord_Click(object sender, EventArgs e)
        {
            // Only a real click, with non-null EventArgs, opens the dialog for the DB reference
            // value; unchecking sets NaN and mode 0.
            if (ControlHelper.CheckStatus(sender as ToolStripMenuItem))
            {
                if (e != null)
                {
                    DoubleBox db = new DoubleBox(new Point(-13, 10), "0", MultiLanguage.GetText(UIDefines.RES_SET_DB_TYPE));
                    db.StartPosition = FormStartPosition.CenterParent;
                    db.ShowDialog();
                    DBValue = db.Value;
                    db.Dispose();
                    db = null;
                }
                yCoordType = 2;
            }
            else
            {
                DBValue = double.NaN;
                yCoordType = 0;
            }
            ControlHelper.SetChatDB(m_Chat, yCoordType, DBValue);
        }
        /// <summary>
        /// Read from the shared model data on every access, so a change there is picked up by the
        /// next SetCalResult, CalPoint or paint.
        /// </summary>
        private int OrderCount
        {
            get
            {
                return ModelService.ST.ModalResourceData.OrderCount;
            }
        }
        private int OrderUpLimit
        {
            get
            {
                return ModelService.ST.ModalResourceData.OrderUpLimit;
            }
        }
        #endregion

        #region 控件代码

        private IContainer components;
        /// <summary>
        /// Hit areas of the arrows, updated each time DrawingArrow runs and empty until then.
        /// </summary>
        private Rectangle upArrow;
        private Rectangle downArrow;
        /// <summary>
        /// Number of order rows, OrderUpLimit - OrderCount + 1, recomputed in SetCalResult and
        /// CalPoint.
        /// </summary>
        private int orderCount;
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        /// <summary>
        /// Both 10 by 7 px triangles sit 20 px from the right edge, one near the top and one near
        /// the bottom, and their hit rectangles cover the same boxes.
        /// </summary>
        private void DrawingArrow(Graphics g)
        {
            Point[] sPoints = GetThreePoint(new Point(this.Width - 20, 9), new Point(this.Width - 10, 16), true);
            g.FillPolygon(Brushes.Blue, sPoints);
            upArrow = new Rectangle(new Point(this.Width - 20, 9), new Size(10, 7));
            downArrow = new Rectangle(new Point(this.Width - 20, this.Height - 25), new Size(10, 7));
            Point[] xPoints = GetThreePoint(new Point(this.Width - 20, this.Height - 25), new Point(this.Width - 10, this.Height - 18), false);
            g.FillPolygon(Brushes.Blue, xPoints);
        }
        /// <summary>
        /// Builds a triangle inside the box from startPoint to endPoint, with the apex at the top
        /// centre when pointing up and at the bottom centre otherwise. For example, (100, 9) to
        /// (110, 16) pointing up gives (105, 9), (100, 16) and (110, 16).
        /// </summary>
        private Point[] GetThreePoint(Point startPoint, Point endPoint, bool isUp)
        {
            Point[] result = new Point[3];
            if (isUp)
            {
                result[0] = new Point((endPoint.X - startPoint.X) / 2 + startPoint.X, startPoint.Y);
                result[1] = new Point(startPoint.X, endPoint.Y);
                result[2] = new Point(endPoint.X, endPoint.Y);
            }
            else
            {
                result[0] = new Point(startPoint.X, startPoint.Y);
                result[1] = new Point(endPoint.X, startPoint.Y);
                result[2] = new Point((endPoint.X - startPoint.X) / 2 + startPoint.X, endPoint.Y);
            }
            return result;
        }
        #endregion

        #endregion

        /// <summary>
        /// Index of the order row drawn at the graph bottom; the arrows move it by one, and
        /// CalPoint offsets every row by it.
        /// </summary>
        public int rowIndex;
       
    }
    public enum DrawType//绘图类型
    {
        SelectFreq = 0, //固有频率
        HelpLine = 1, //参考线
        Grid = 2, //网格
    }

    /// <summary>
    /// Layout of one order label, filled by CalPoint.
    /// </summary>
    public struct OrderInfo
    {
        public RectangleF rectF;
        public string text;
        public Brush brush;
    }

    /// <summary>
    /// State of one frequency letter: where and how it is drawn, its hover or selection state, and
    /// its letter or "--".
    /// </summary>
    public struct StableContent
    {
        public RectangleF rectF;
        public Brush brush;
        public Font font;
        public FontChangeStuts mouseStatus;
        public string status;
    }

    /// <summary>
    /// MouseSelect is 0, so a default StableContent would count as selected; SetCalResult sets
    /// MouseMoveOut explicitly. MouseSelect is set only by clicks and survives mouse moves, while
    /// MouseMoveIn marks hover.
    /// </summary>
    public enum FontChangeStuts
    {
        MouseSelect = 0, //鼠标选中
        MouseMoveOut,//鼠标移出
        MouseMoveIn,//鼠标移入
    }
}
