/*
 * Wraps a CommonChat plot in a WinForms control that draws spectrum lines for one or more signals
 * and, depending on drawType, overlays picked-frequency cursor lines, connected help-line
 * segments, or a 45-degree hatched grid box. CalPosition turns data into pixel geometry held in
 * DataPosition, keyed by x value, and the paint, mouse, keyboard and removal paths all read that
 * dictionary, so it must be rebuilt after the lines, mode, data or size change. A frequency is
 * picked by mouse or arrow keys into a pending value, confirmed with Enter into selectFreq, and
 * reported by its key index through SelectFreq. Context menu entries, RemoveFreq and the Proxy
 * selection list undo a pick.
 */
using Algorithm;
using ObdeVio;
using Display;
using ModalAnalysis.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ViewControl;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Interop;
using ExtFun = ViewControl.ExtFun;

namespace ModalAnalysis
{
    /// <summary>
    /// 特征值 EFDD
    /// </summary>
    public class EFDDControl : BaseControl
    {
        /// <summary>
        /// Raised on Enter with the confirmed frequency's position in DataPosition's key list, not
        /// with the frequency itself.
        /// </summary>
        public event Action<int> SelectFreq;
        /// <summary>
        /// Raised with the same key-list index when a selection is removed, either singly or
        /// through RemoveAll.
        /// </summary>
        public event Action<int> RemoveFreq;
        /// <summary>
        /// Pixel geometry per x value, built by CalPosition: in DrawVerLine and Grid modes a
        /// vertical segment from lineArea top to bottom, and in HelpLine mode a segment to the next
        /// data point.
        /// </summary>
        private Dictionary<float, Point[]> DataPosition;
        /// <summary>
        /// Segments joining consecutive help-data points, built by SetHelpData and painted on top
        /// of the cursor lines in DrawVerLine mode.
        /// </summary>
        private Dictionary<float, Point[]> HelpLine;
        private Signal[] sourceSignals;
        private CommonChat chat;
        private bool mouseLeftDown;
        /// <summary>
        /// Plot rectangle in control pixels; it is refreshed only when CalPosition gets past its
        /// early returns, so cursor and grid drawing use the last computed area.
        /// </summary>
        private Rectangle lineArea;
        private DrawType drawType;
        /// <summary>
        /// Confirmed frequencies; each value matches a DataPosition key exactly, and Enter never
        /// adds a duplicate.
        /// </summary>
        private List<float> selectFreq;
        private float[] xData;
        private float[] yData;
        private SpectrumXProxy proxy;
        /// <summary>
        /// Grid hatch spacing in pixels, used both for the distance between diagonals and to count
        /// rows and columns.
        /// </summary>
        private int size = 20;

        /// <summary>
        /// Pending pick from the mouse or arrow keys. It starts at 0, becomes -1 after Enter
        /// confirms it, and a negative or NaN value stops arrow-key stepping.
        /// </summary>
        private float tempSelectFreq;
        /// <summary>
        /// Label drawn beside the pending cursor line; an empty value suppresses the pending line
        /// entirely.
        /// </summary>
        private string tempSelectFreqValue;
        private float startFreq=0f;
        private float endFreq;

        private System.ComponentModel.IContainer components;

        public EFDDControl()
        {
            // Any child control removal clears everything drawn on the plot.
            this.ControlRemoved += (s, e) =>
            {
                if (chat != null)
                {
                    ExtFun.SendCmd(chat, ConstDefine.DISP_CLEARALL);
                }
            };
            InitializeComponent();
            // Runs after InitializeComponent so the plot is created against the control's window
            // handle and client rectangle.
            InitBaseControl();
        }


        /// <summary>
        /// Replaces all plotted lines with one per signal, then rebuilds DataPosition. The first
        /// signal also supplies the x positions used for cursor and grid geometry.
        /// </summary>
        internal void AddLine(params Signal[] SourceSignals)
        {
            // Clears first so repeated calls replace the lines instead of stacking them.
            ExtFun.SendCmd(m_Chat, ConstDefine.DISP_CLEARALL);
            this.sourceSignals = SourceSignals;
            AddLineInfo lineinfo;
            foreach (var item in sourceSignals)
            {
                GetAddLineInfo(item, out lineinfo);
                // GetAddLineInfo leaves lineinfo null for a null signal, so such entries are
                // skipped without adding a line.
                if (lineinfo != null)
                {
                    ExtFun.SendCmd(m_Chat, ConstDefine.DISP_ADDLINE, lineinfo);
                }
            }
            if (sourceSignals != null && sourceSignals.Length > 0)
            {
                // Turns off the plot's own cursor and the BPOINT display, since this control draws
                // its own cursor lines in the paint handler.
                ExtFun.SendCmd(m_Chat, ConstDefine.DISP_CURSORSET, false);
                ExtFun.SendCmd(m_Chat, ConstDefine.DISP_BPOINT, false);
                InitLine();
            }
            // Runs even when no signals are given; in that case it only empties DataPosition.
            CalPosition();
        }


        /// <summary>
        /// Appends an item to the context menu, creating the menu on first use. The tag is how
        /// RemoveSelect and RemoveFreqEvent later find the item again, so selection items use the
        /// key index as their tag.
        /// </summary>
        public void AddMenuItem(string displayName, System.EventHandler handler,string tag="")
        {
            if (m_ViewPopMenu == null)
            {
                m_ViewPopMenu = new System.Windows.Forms.ContextMenuStrip();
                this.ContextMenuStrip = m_ViewPopMenu;
            }
            ToolStripMenuItem toolstripItem = ControlHelper.BuildMenuItem(displayName, handler);
            toolstripItem.Tag = tag;
            m_ViewPopMenu.Items.Add(toolstripItem);
        }

        /// <summary>
        /// Stores help-line data; x and y must have equal length for HelpLine-mode painting.
        /// DataPosition in HelpLine mode is rebuilt from these arrays only when CalPosition runs.
        /// </summary>
        public void SetHelpData(float[] xData,float[] yData,bool isFresh = true)
        {
            this.xData = xData;
            this.yData = yData;
            if (isFresh)
            {
                // A fresh dictionary is made on every refresh, so passing null xData leaves an
                // empty help overlay.
                this.HelpLine = new Dictionary<float, Point[]>();
                if (xData != null)
                {
                    Point[] point = ControlHelper.GetIPosByAutoYCoord(this.GetChat(),ControlHelper.DD2DC( xData, yData ));
                    // Passing false makes SetDictionary join each point to the next one; n points
                    // give n-1 segments, and the last x gets no key.
                    this.SetDictionary(this.HelpLine, xData, point, false);
                }
                this.Invalidate();
            }
        }

        /// <summary>
        /// Besides closing the plot, drops the SelectFreq subscribers, the signals, the confirmed
        /// picks and any drag in progress.
        /// </summary>
        public override void CloseChat()
        {
            base.CloseChat();
            this.SelectFreq = null;
            this.sourceSignals = null;
            if (this.selectFreq != null)
            {
                this.selectFreq.Clear();
            }
            this.mouseLeftDown = false;
        }

        /// <summary>
        /// 重绘控件尺寸
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Pixel positions depend on the control size, so the geometry is recomputed on every
            // resize.
            CalPosition();
        }

        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            base.BaseControl_Paint(sender, e);
            // Each mode paints from different data. DrawVerLine uses selectFreq and HelpLine,
            // HelpLine uses DataPosition segments, and Grid uses StartFreq and EndFreq.
            switch (drawType)
            {
                case DrawType.DrawVerLine:
                    {
                        //画光标线
                        DrawSelectFreq(e.Graphics);
                        if (this.HelpLine != null && this.HelpLine.Count > 0)
                        {
                            DrawHelpLine(e.Graphics, this.HelpLine);
                        }
                    }
                    break;
                case DrawType.HelpLine:
                    {
                        // Skips painting in HelpLine mode unless help data exists with matching
                        // lengths, the same condition CalPosition needs to build the segments.
                        if (xData != null && yData != null && xData.Length == yData.Length)
                        {
                            DrawHelpLine(e.Graphics, this.DataPosition);
                        }
                    }
                    break;
                case DrawType.Grid:
                    {
                        DrawGrid(e.Graphics);
                    }
                    break;
            }

        }

        /// <summary>
        /// Starts a drag only in DrawVerLine mode. Base handling is not called here, unlike
        /// MouseUp.
        /// </summary>
        protected override void BaseControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_Chat == null)
            {
                return;
            }
            // Snaps the pending pick to the nearest data x at the press point.
            if (!mouseLeftDown && drawType == DrawType.DrawVerLine)
            {
                this.tempSelectFreq = CalSelectFreq(e.Location);
                mouseLeftDown = true;
            }
        }

        protected override void BaseControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Every move repaints, so the pending cursor line and its label follow the pointer
            // while the button is held.
            this.Cursor = Cursors.Default;
            if (mouseLeftDown)
            {
                this.tempSelectFreq = CalSelectFreq(e.Location);
            }
            this.Invalidate();
        }

        protected override void BaseControl_MouseUp(object sender, MouseEventArgs e)
        {
            base.BaseControl_MouseUp(sender, e);

            if (this.mouseLeftDown)
            {
                // The release point gives the final pending pick; Enter is still needed to confirm
                // it.
                this.tempSelectFreq = CalSelectFreq(e.Location);
                this.mouseLeftDown = false;
            }
        }

        /// <summary>
        /// Despite its name, this handles Left and Right and steps the pending pick to the
        /// neighbouring DataPosition key. It does nothing while dragging, outside DrawVerLine mode,
        /// or after a confirm has set the pick to -1.
        /// </summary>
        protected override void OnUpDownKeyClick(Keys keyData)
        {
            base.OnUpDownKeyClick(keyData);
            if (!mouseLeftDown && drawType == DrawType.DrawVerLine)
            {
                if (float.IsNaN(tempSelectFreq) || tempSelectFreq < 0)
                {
                    return;
                }
                else
                {
                    List<float> freqs = this.DataPosition.Keys.ToList();
                    // A pending value that is not an exact key gives -1, and then neither branch
                    // moves it.
                    int index = freqs.IndexOf(tempSelectFreq);
                    if (keyData == Keys.Left)
                    {
                        if (index > 0 && index < freqs.Count)
                        {
                            tempSelectFreq = freqs[index - 1];
                            // Re-running the nearest-point search at the key's own x refreshes the
                            // label text for the new frequency.
                            this.CalSelectFreq(this.DataPosition[tempSelectFreq][0]);
                        }
                    }
                    else if (keyData == Keys.Right)
                    {
                        if (index >= 0 && index < freqs.Count - 1)
                        {
                            tempSelectFreq = freqs[index + 1];
                            this.CalSelectFreq(this.DataPosition[tempSelectFreq][0]);
                        }
                    }
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Calls the base handler directly, so the key-stepping logic in this class's override does
        /// not run for this path.
        /// </summary>
        public void OnLeftRightKeyClick(Keys keyData)
        {
            base.OnUpDownKeyClick(keyData);
        }

        public override void BaseControlKeyUp(object sender, KeyEventArgs e)
        {
            base.BaseControlKeyUp(sender, e);
            // Enter confirms the pending pick only if it is an exact DataPosition key.
            if (e.KeyCode == Keys.Return && !float.IsNaN(tempSelectFreq) && this.DataPosition.ContainsKey(tempSelectFreq))
            {
                if (selectFreq == null || selectFreq.Count == 0 || !this.selectFreq.Contains(tempSelectFreq))
                {
                    if (selectFreq == null)
                    {
                        selectFreq = new List<float>();
                    }
                    // The value is recorded even with no SelectFreq subscriber, but then no menu
                    // item is added and the pending pick is not reset.
                    selectFreq.Add(tempSelectFreq);
                    if (SelectFreq != null)
                    {
                        List<float> freqs = this.DataPosition.Keys.ToList();
                        int index = freqs.IndexOf(tempSelectFreq);

                        // The menu item tag is the key index, the same number passed to
                        // SelectFreq, so RemoveFreqEvent can map the click back to this selection.
                        this.AddMenuItem("Del #" + index.ToString(), this.RemoveFreqEvent,index.ToString());
                        SelectFreq(index);

                        // Resetting to -1 and clearing the label hides the pending line and blocks
                        // arrow stepping until the mouse picks again.
                        tempSelectFreq = -1;
                        tempSelectFreqValue = string.Empty;
                    }
                }
            }
        }


        /// <summary>
        /// Maps the key index back to its frequency, drops it from selectFreq and raises RemoveFreq
        /// only if it was selected. Menu items whose tag equals the index are removed in any case.
        /// </summary>
        internal void RemoveSelect(int removeIndex)
        {
            if (this.DataPosition != null)
            {
                List<float> freqs = this.DataPosition.Keys.ToList();
                if (removeIndex >= 0 && freqs.Count > removeIndex)
                {
                    float value = freqs[removeIndex];
                    if (selectFreq.Contains(value))
                    {
                        selectFreq.Remove(value);
                        if (RemoveFreq != null)
                        {
                            RemoveFreq(removeIndex);
                        }
                        this.Invalidate();
                    }
                }
            }
            // Tags are compared as strings, so the default empty tag from AddMenuItem never
            // matches an index.
            for (int i = 0; i < this.m_ViewPopMenu.Items.Count; i++)
            {
                if (m_ViewPopMenu.Items[i].Tag.ToString() == removeIndex.ToString())
                {
                    m_ViewPopMenu.Items.Remove( m_ViewPopMenu.Items[i]);
                }
            }
        }

        /// <summary>
        /// Clears every DataPosition key from selectFreq and raises RemoveFreq once for each key
        /// index, whether or not that key was selected.
        /// </summary>
        internal void RemoveAll()
        {
            if (this.DataPosition != null)
            {
                List<float> freqs = this.DataPosition.Keys.ToList();               
                for (int i = 0; i < freqs.Count; i++)
                {
                    float value = freqs[i];
                    if (selectFreq != null)
                    {
                        selectFreq.Remove(value);
                    }
                    if (RemoveFreq != null)
                    {
                        RemoveFreq(i);
                    }                    
                }
                this.Invalidate();
            }
        }

        /// <summary>
        /// Rebuilds DataPosition from scratch for the current drawType. Every path clears it first,
        /// so when signals or data are missing the overlay ends up empty instead of stale.
        /// </summary>
        internal void CalPosition()
        {
            if (this.DataPosition == null)
            {
                this.DataPosition = new Dictionary<float, Point[]>();
            }
            else
            {
                this.DataPosition.Clear();
            }

            if (this.sourceSignals == null || this.sourceSignals.Length == 0) return;

            float[] xTempData;
            float[] yTempData;

            // Cursor and grid modes take x and y from the first signal's whole block buffer;
            // HelpLine mode uses the arrays given to SetHelpData.
            if (drawType == DrawType.DrawVerLine || drawType == DrawType.Grid)
            {
                xTempData = new float[this.sourceSignals[0].GetBlockBufferBlockSize()];
                yTempData = new float[this.sourceSignals[0].GetBlockBufferBlockSize()];
                this.sourceSignals[0].ReadBlockDataFromBuffer(0, 0, this.sourceSignals[0].GetBlockBufferBlockSize(), ref yTempData, ref xTempData);
            }
            else
            {
                xTempData = this.xData;
                yTempData = this.yData;
            }

            if (xTempData == null || yTempData == null || xTempData.Length != yTempData.Length) return;
            // lineArea must be set before SetDictionary, because vertical segments take their top
            // and bottom from it.
            lineArea = GetAreaPosition();
            var positionPoint = GetPointByValue(xTempData, yTempData);
            SetDictionary(this.DataPosition, xTempData, positionPoint, drawType == DrawType.DrawVerLine || drawType == DrawType.Grid);

        }

        /// <summary>
        /// Fills position with a two-point segment per x value. In vertical mode each point spans
        /// lineArea top to bottom; otherwise point i joins point i+1. When an x value repeats, the
        /// first occurrence wins.
        /// </summary>
        private void SetDictionary(Dictionary<float, Point[]> position, float[] xTempData, Point[] existPosition, bool isTopAndButtom)
        {
            if (isTopAndButtom)
            {
                for (int i = 0; i < xTempData.Length; i++)
                {
                    if (!this.DataPosition.ContainsKey(xTempData[i]))
                    {
                        Point[] p = new Point[2];
                        p[0].X = existPosition[i].X;
                        p[0].Y = lineArea.Top;
                        p[1].X = existPosition[i].X;
                        p[1].Y = lineArea.Bottom;
                        position.Add(xTempData[i], p);
                    }
                }
            }
            else
            {
                for (int i = 0; i < existPosition.Length - 1; i++)
                {
                    if (!position.ContainsKey(xTempData[i]))
                    {
                        Point[] p = new Point[2];
                        p[0] = existPosition[i];
                        p[1] = existPosition[i + 1];
                        position.Add(xTempData[i], p);
                    }
                }
            }
        }


        /// <summary>
        /// Handles a Del menu click. It removes the clicked item, parses its tag back to the key
        /// index, and undoes that selection both here and in the Proxy selection list.
        /// </summary>
        private  void RemoveFreqEvent(object sender, EventArgs e)
        {
            ToolStripDropDownItem item = sender as ToolStripDropDownItem;
            if (item != null)
            {
                this.ContextMenuStrip.Items.Remove(item);

                List<float> freqs = this.DataPosition.Keys.ToList();
                int index = ObdeVio.ExtFun.ToInt( item.Tag.ToString() );
                this.RemoveSelect(index);
                this.RemoveProxySelection(index);
            }
        }

        public SpectrumXProxy Proxy { get { return proxy; } set { proxy = value; } }

        /// <summary>
        /// Removes every SelectedFreqNode whose Index equals the key index. Proxy must be set
        /// before a Del item is clicked.
        /// </summary>
        private void RemoveProxySelection(int index)
        {
            ObservableCollection<SelectedFreqNode> proxySelectionList = this.proxy.Selection;
            for (int i = 0; i < proxySelectionList.Count; i++)
            {
                SelectedFreqNode selectNode = proxySelectionList[i];
                if (selectNode.Index == index)
                {
                    proxySelectionList.Remove(selectNode);
                }
            }
        }

        /// <summary>
        /// 计算图模型，图显示的区域
        /// </summary>
        /// <returns></returns>
        private Rectangle GetAreaPosition()
        {
            // Uses the first line controller's graph area when there is one; otherwise it falls
            // back to a 25-pixel margin on each side, for example 400x300 giving (25,25,350,250).
            Rectangle rec;
            List<BaseLineController> blc = this.chat.GetAllLineController();
            if (blc == null || blc.Count == 0)
            {
                rec = new Rectangle(25, 25, this.Width - 50, this.Height - 50);
            }
            else
            {
                SingleLineArea singleLineArea = blc[0].GetLineArea();
                if (singleLineArea == null)
                {
                    rec = new Rectangle(25, 25, this.Width - 50, this.Height - 50);
                }
                else
                {
                    rec = new Rectangle(singleLineArea.GetBGraphLeft(), singleLineArea.GetBGraphTop(), singleLineArea.GetGraphWidth(), singleLineArea.GetGraphHeight());
                }
            }
            return rec;
        }


        private int DealMouseDown(Point p)
        {
            // Returns -1 without inspecting the point.
            int freqIndex = -1;
            return freqIndex;
        }

        /// <summary>
        /// 根据数值，计算得出对应的点集合
        /// </summary>
        /// <param name="xValue"></param>
        /// <param name="yValue"></param>
        /// <returns></returns>
        private Point[] GetPointByValue(float[] xValue,float[] yValue)
        {
            // The plot converts the data arrays to pixel points and returns them in place of
            // m_wParam; on a failed query the method returns null.
            QueryCommand commond = new QueryCommand(ConstDefine.QUERY_GETDATABYDATA);
            commond.m_wParam = xValue;
            commond.m_lParam = yValue;
            if (m_Chat.Query(commond))
            {
                return (Point[])commond.m_wParam;
            }
            return null;
        }

        internal void SetStyleParamter(StyleParamter param)
        {
            if (m_Chat != null)
            {
                m_Chat.SetStyleParam(param);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Changing the mode does not rebuild DataPosition or repaint, so CalPosition and
        /// Invalidate are needed afterwards for the new geometry.
        /// </summary>
        internal DrawType ControlDrawType
        {
            get
            {
                return drawType;
            }
            set
            {
                if (this.drawType != value)
                {
                    this.drawType = value;
                }
            }
        }

        /// <summary>
        /// Left edge of the grid box. The grid is drawn only when this and EndFreq are exact
        /// DataPosition keys with StartFreq &gt;= 0 and StartFreq &lt; EndFreq; setting it does not
        /// repaint.
        /// </summary>
        public float StartFreq
        {
            get 
            {
                return this.startFreq;
            }
            set
            {
                if (this.startFreq != value)
                {
                    this.startFreq = value;
                }
            }
        }

        /// <summary>
        /// Right edge of the grid box, under the same exact-key rule as StartFreq.
        /// </summary>
        public float EndFreq
        {
            get 
            {
                return this.endFreq;
            }
            set
            {
                if (this.endFreq != value)
                {
                    this.endFreq = value;
                }
            }
        }

        private void InitBaseControl()
        {
            DisplayFacade facade = new DisplayFacade();
            // Reading Handle here creates the window handle, so the plot is bound to it during
            // construction.
            chat = facade.CreateCommonChat(this.Handle, this.ClientRectangle) as CommonChat;            
            m_IsDesigner = false;
            if (this.chat != null) ControlHelper.CreateChat(this, chat);
        }



        /// <summary>
        /// Builds plot line settings for one signal, using the query's read limit and freeze state
        /// when a query object exists. It returns false with a null lineinfo when the signal is
        /// null or the agent gives no condition.
        /// </summary>
        private bool GetAddLineInfo(Signal signal, out AddLineInfo lineinfo)
        {
            lineinfo = null;
            if (signal == null) return false;
            LineAgent agent = new LineAgent();
            if (m_Query != null)
            {
                agent.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();
                agent.m_bFreeze = m_Query.IsFreeze();
            }
            agent.InitTimeSerialInfo(m_DataPreView, signal, m_IsAnalysis);
            agent.m_strYRunSerialNumber = "OnLineRunSerialNumber";
            agent.m_YSignal = signal;
            if (!agent.GetLineCondition(out lineinfo)) return false;

            // The grid is turned off and both axes are forced linear, matching InitLine, so the
            // pixel mapping used by CalPosition is linear in frequency.
            lineinfo.condition.m_bGrid = false;
            lineinfo.condition.m_Scale.ChangeXScaleType(SCALE_TYPE.SCALE_LINER);
            lineinfo.condition.m_Scale.ChangeYScaleType(SCALE_TYPE.SCALE_LINER);
            return true;
        }


        private void InitLine()
        {
            ExtFun.SendCmd(m_Chat, ConstDefine.DISP_LINEXSCALE, SCALE_TYPE.SCALE_LINER);
            ExtFun.SendCmd(m_Chat, ConstDefine.DISP_LINEYSCALE, SCALE_TYPE.SCALE_LINER);
        }

        /// <summary>
        /// Draws a full-height line at each confirmed frequency, then draws the pending pick with
        /// its value label unless that frequency is already confirmed.
        /// </summary>
        private void DrawSelectFreq(Graphics g)
        {
            if (this.m_Chat == null || this.m_Chat.GetSytleParam() == null) return;
            Pen p = new Pen(m_Chat.GetSytleParam().ClrCursor1, 1);
            //已选中
            if (selectFreq != null && selectFreq.Count > 0)
            {
                // Joins the picks with DataPosition so that picks with no current key, for example
                // after the data changed, are skipped.
                var item = from a in selectFreq
                           from positionItem in this.DataPosition
                           where a == positionItem.Key
                           select positionItem;
                if (item != null && item.Count() > 0)
                {
                    foreach (KeyValuePair<float, Point[]> p2 in item)
                    {
                        g.DrawLine(p, p2.Value[0].X, lineArea.Top, p2.Value[1].X, lineArea.Bottom);
                    }
                }
            }

            //鼠标按下或者方向键搜索的
            if (!float.IsNaN(tempSelectFreq) && !string.IsNullOrEmpty(tempSelectFreqValue))
            {
                if (selectFreq == null || selectFreq.Count == 0 || !this.selectFreq.Contains(tempSelectFreq))
                {
                    if (this.DataPosition != null && this.DataPosition.ContainsKey(tempSelectFreq))
                    {
                        Point[] p3 = this.DataPosition[tempSelectFreq];
                        g.DrawLine(p, p3[0].X, lineArea.Top, p3[1].X, lineArea.Bottom);

                        Font fontInfo = m_Chat.GetSytleParam().FontInfo;
                        int i = 0;
                        SizeF s;
                        // Shrinks the font until the label fits in half the width minus 25 pixels,
                        // or until the next size would not be positive. Each step subtracts the
                        // loop counter from the already-reduced size, so a 12-point font goes 12,
                        // 11, 9, 6, 2.
                        while (true)
                        {
                            fontInfo = new Font(fontInfo.FontFamily, fontInfo.Size - i, fontInfo.Style);
                            s = g.MeasureString(tempSelectFreqValue, fontInfo);
                            if ((this.Width / 2 - 25) < s.Width && fontInfo.Size - (i + 1) > 0)
                            {
                                i = i + 1;
                            }
                            else
                            {
                                break;
                            }
                        }
                        RectangleF rec;
                        // In the right half the label ends at the line; otherwise it starts there.
                        // Either way it is centred vertically in the margin above lineArea.
                        if (p3[0].X > this.Width / 2)
                        {
                            rec = new RectangleF(p3[0].X - s.Width, (lineArea.Top - s.Height) / 2, s.Width, s.Height);
                        }
                        else
                        {
                            rec = new RectangleF(p3[0].X, (lineArea.Top - s.Height) / 2, s.Width, s.Height);
                        }
                        g.DrawString(tempSelectFreqValue, fontInfo, new SolidBrush(m_Chat.GetSytleParam().ClrInfo), rec);
                    }
                }
            }            
        }

        /// <summary>
        /// Draws each stored segment as one straight line in the cursor colour; a null or empty
        /// dictionary draws nothing.
        /// </summary>
        private void DrawHelpLine(Graphics g,Dictionary<float, Point[]> dataPosition)
        {
            if (dataPosition != null && dataPosition.Count > 0)
            {
                Pen p = new Pen(m_Chat.GetSytleParam().ClrCursor1, 1);
                foreach (var item in dataPosition)
                {
                    g.DrawLine(p, item.Value[0], item.Value[1]);
                }
            }
        }

        private void DrawGrid(Graphics g)
        {
            // Both bounds must be exact keys, because their x pixels are read straight from
            // DataPosition.
            if (this.startFreq < this.endFreq && this.startFreq >= 0 && this.DataPosition != null && this.DataPosition.ContainsKey(this.startFreq) && this.DataPosition.ContainsKey(this.endFreq))
            {
                List<Point[]> listPoint = this.CalGridPoint();
                Pen p = new Pen(m_Chat.GetSytleParam().ClrCursor1, 1);
                foreach (Point[] item in listPoint)
                {
                    g.DrawLine(p, item[0], item[1]);
                }
                // These four lines outline the box from the StartFreq x to the EndFreq x, spanning
                // lineArea top to bottom.
                g.DrawLine(p, new Point(this.DataPosition[this.startFreq][0].X, lineArea.Top), new Point(this.DataPosition[this.endFreq][0].X, lineArea.Top));
                g.DrawLine(p, new Point(this.DataPosition[this.endFreq][0].X, lineArea.Top), new Point( this.DataPosition[this.endFreq][0].X, lineArea.Bottom));
                g.DrawLine(p, new Point(this.DataPosition[this.endFreq][0].X, lineArea.Bottom), new Point(this.DataPosition[this.startFreq][0].X, lineArea.Bottom));
                g.DrawLine(p, new Point(this.DataPosition[this.startFreq][0].X, lineArea.Bottom), new Point(this.DataPosition[this.startFreq][0].X, lineArea.Top));
            }
        }

        /// <summary>
        /// Finds the first data point whose x is at or right of the pointer and picks it or its
        /// left neighbour, whichever is nearer. For points at x 10, 20, 30 and a pointer at 18,
        /// index 1 wins. It then builds a label like "20Hz: #1:v #2:v" from each signal's y at that
        /// index.
        /// </summary>
        private float CalSelectFreq(Point p)
        {
            if (drawType == DrawType.DrawVerLine && this.DataPosition != null && this.DataPosition.Count > 0)
            {
                float[] keys = this.DataPosition.Keys.ToArray();
                Point[][] points = this.DataPosition.Values.ToArray();
                int i = 0;
                // When the right neighbour is nearer, the pick is set and the loop continues; the
                // next pass compares that neighbour with the one after and breaks on it. If the
                // pointer lies right of every point, nothing is assigned and i ends at the last
                // index.
                for (; i < points.Length - 1; i++)
                {
                    if (p.X <= points[i + 1][0].X)
                    {
                        int w = Math.Abs(p.X - points[i][0].X);
                        int w1 = Math.Abs(p.X - points[i + 1][0].X);
                        if (w <= w1)
                        {
                            tempSelectFreq = keys[i];
                            break;
                        }
                        else
                        {
                            tempSelectFreq = keys[i + 1];
                        }
                    }
                }
                if (i < points.Length)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int j = 0; sourceSignals != null && j < sourceSignals.Length; j++)
                    {
                        // Each signal's whole block buffer is read on every call, and the y value
                        // is taken at the chosen point's index.
                        float[] xData = new float[sourceSignals[j].GetBlockBufferBlockSize()];
                        float[] yData = new float[sourceSignals[j].GetBlockBufferBlockSize()];
                        this.sourceSignals[j].ReadBlockDataFromBuffer(0, 0, xData.Length, ref yData, ref xData);
                        if (xData != null && yData != null && xData.Length == yData.Length && yData != null )
                        {
                            if (yData.Length > i)
                            {
                                sb.Append(string.Format(" #{0}:{1}", j + 1, yData[i]));
                            }
                        }
                    }
                    tempSelectFreqValue = string.Format("{0}Hz:{1}", tempSelectFreq, sb.ToString());


                }
            }

            return tempSelectFreq;
        }

        /// <summary>
        /// Builds the 45-degree hatch lines for the grid box in both directions. With a box 100
        /// wide and 60 high and 20-pixel spacing there are 5 columns and 3 rows, so i runs from 1
        /// to 7, giving 14 lines.
        /// </summary>
        private List<Point[]> CalGridPoint()
        {
            int width = Math.Abs(this.DataPosition[this.endFreq][0].X - this.DataPosition[this.startFreq][0].X);
            int height = lineArea.Height;
            int xStartPoint = this.DataPosition[this.startFreq][0].X;
            int xEndPoint = this.DataPosition[this.endFreq][0].X;
            int columnCount = width / this.size;
            int rowCount = height / this.size;
            int totalCount = columnCount + rowCount;
            List<Point[]> listPoint = new List<Point[]>();
            for (int i = 1; i < totalCount; i++)
            {
                listPoint.Add(this.CalClockwise(i, columnCount, rowCount,xStartPoint,xEndPoint)); 
                listPoint.Add(this.CalAnticlockwise(i, columnCount, rowCount, xStartPoint, xEndPoint)); 
            }
            return listPoint;        
        }

        /// <summary>
        /// Gives a line rising to the right. Its lower end walks down the left edge and then along
        /// the bottom, and its upper end walks along the top and then down the right edge. With 5
        /// columns and 3 rows, i=4 gives (start+20, bottom) to (start+80, top), a 60-by-60
        /// diagonal.
        /// </summary>
        private Point[] CalClockwise(int i, int columnCount, int rowCount, int xStartPoint, int xEndPoint)
        {
            Point[] p = new Point[] { new Point(), new Point() };
            if (i <= rowCount)
            {
                p[0].X = xStartPoint;
                p[0].Y = lineArea.Top + i * this.size;
            }
            else
            {
                p[0].X =  xStartPoint + (i - rowCount) * this.size;
                p[0].Y =  lineArea.Bottom;
            }
            if (i < columnCount)
            {
                p[1].X = xStartPoint + i * this.size;
                p[1].Y = lineArea.Top;
            }
            else
            {
                p[1].X = xEndPoint;
                p[1].Y = lineArea.Top + (i - columnCount) * this.size;
            }
            return p;
        }

        /// <summary>
        /// Mirror of CalClockwise: the lower end walks down the right edge and then left along the
        /// bottom, and the upper end walks left along the top and then down the left edge, so the
        /// lines rise to the left.
        /// </summary>
        private Point[] CalAnticlockwise(int i, int columnCount, int rowCount, int xStartPoint, int xEndPoint)
        {
            Point[] p = new Point[] { new Point(), new Point() };
            if (i <= rowCount)
            {
                p[0].X = xEndPoint;
                p[0].Y = lineArea.Top + i * this.size;
            }
            else
            {
                p[0].X = xEndPoint - (i - rowCount) * this.size;
                p[0].Y = lineArea.Bottom;
            }
            if (i < columnCount)
            {
                p[1].X = xEndPoint - i * this.size;
                p[1].Y = lineArea.Top;
            }
            else
            {
                p[1].X = xStartPoint;
                p[1].Y = lineArea.Top + (i - columnCount) * this.size;
            }
            return p;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;


        }
    }
}
