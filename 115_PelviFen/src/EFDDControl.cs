/*
 * Draws one or more signals in a chart and adds, on top of it, one of three overlays chosen by
 * ControlDrawType: frequency picking with vertical cursor lines, a help-line outline, or a
 * diagonal grid between two frequencies. AddLine hands the signals to the chart engine, and
 * CalPosition turns the sample x values into screen coordinates held in DataPoints, keyed by x
 * value. Painting, mouse handling and key handling all work from DataPoints, so it must be rebuilt
 * after the data, the mode, the size or the scale changes. Picking works in three steps: a mouse
 * press, a drag or an arrow key sets a provisional frequency, the Enter key commits it to
 * selectFreq, and the subscribers of SelectFreq and RemoveFreq get the index of that frequency
 * among the DataPoints keys.
 */
using Display;
using Algorithm;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ViewControl;

namespace PelviFen
{
    public class EFDDControl : BaseControl
    {
        #region 事件
        /// <summary>
        /// Backing delegate for SelectFreq. It is raised with the index of the committed frequency
        /// in the DataPoints key order, or -1 if that frequency is not a key.
        /// </summary>
        private Action<int> selectFreqEvent;
        public event Action<int> SelectFreq
        {
            add
            {
                selectFreqEvent += value;
            }
            remove
            {
                selectFreqEvent -= value;
            }
        }

        /// <summary>
        /// Backing delegate for RemoveFreq. It is raised with the DataPoints key index of each
        /// frequency that is taken out of selectFreq.
        /// </summary>
        private Action<int> removeFreqEvent;
        public event Action<int> RemoveFreq
        {
            add
            {
                removeFreqEvent += value;
            }
            remove
            {
                removeFreqEvent -= value;
            }
        }
        #endregion
        #region 成员
        /// <summary>
        /// Spacing in pixels between the diagonal grid lines built by CalGridPoint.
        /// </summary>
        int size = 20;
        private DrawType drawType;
        bool mouseLeftDown;
        /// <summary>
        /// Committed frequencies. One value may appear several times, up to the number of source
        /// signals, and each repeat draws a marker on one more signal.
        /// </summary>
        List<float> selectFreq;
        float[] xData;
        float[] yData;
        /// <summary>
        /// Provisional frequency under the cursor. Enter adds it to selectFreq, and the arrow keys
        /// step it to the neighbouring DataPoints key.
        /// </summary>
        float tempSelectFreq;     // 最近的选中频率
        /// <summary>
        /// Label drawn above the plot, built by CalSelectFreq in the form frequency, then "Hz:",
        /// then " #n:value" for each signal.
        /// </summary>
        string tempSelectFreqValue;
        Dictionary<float, Point[]> DataPoints;  // 数据点对应的屏幕坐标(已在 CalPosition 赋值)
        /// <summary>
        /// Segments between consecutive helper points, rebuilt by SetHelpData and drawn in
        /// SelectFreq mode.
        /// </summary>
        Dictionary<float, Point[]> HelpLine;
        List<Signal> sourceSignals;             // 源数据
        CommonChat chat;
        /// <summary>
        /// Plot rectangle from GetAreaPosition. Cursor lines and grid lines use its Top and Bottom
        /// as their vertical extent.
        /// </summary>
        Rectangle lineArea;                     // 画线区域
        float startFreq = 0;
        float endFreq = 0;
        /// <summary>
        /// Sample indices into the first signal that DrawMacLine connects. When both are 0, or when
        /// they are equal, nothing is drawn.
        /// </summary>
        int start = 0;
        int end = 0;
        private System.ComponentModel.IContainer components;
        #endregion
        #region 构造函数,函数调用
        /// <summary>
        /// 构造函数
        /// </summary>
        public EFDDControl()
        {
            // When this control is removed from its parent, every chart line is deleted. The
            // handler uses the chat field created in InitBaseControl.
            this.ControlRemoved += (s, e) =>
                                   {
                                       if (chat != null)
                                           ExtFun.SendCmd(chat, (int)CHAT_CMD.CHAT_CMD_DELETE_ALL_LINE, null, null);
                                   };
            // The designer setup runs before InitBaseControl. Reading Handle there forces the
            // window handle to be created, and the chart is bound to that handle.
            InitializeComponent();
            InitBaseControl();
        }

        /// <summary>
        /// Replaces the signals shown. Set ControlDrawType first, because the final CalPosition
        /// call reads the first signal's buffer only in SelectFreq or Grid mode and reads the
        /// helper arrays otherwise.
        /// </summary>
        public void AddLine(List<Signal> SourceSignals)
        {
            sourceSignals = SourceSignals;
            // A null list removes every line from the chart and leaves DataPoints empty.
            if (SourceSignals == null)
            {
                ExtFun.SendCmd(m_Chat, (int)CHAT_CMD.CHAT_CMD_DELETE_ALL_LINE, null, null);
            }
            else
            {
                List<AddLineInfo> addLineinfos = new List<AddLineInfo>();
                foreach (Signal item in sourceSignals)
                {
                    AddLineInfo addLineinfo;
                    // A signal whose line setup fails yields a null info and is skipped, so the
                    // other signals are still drawn.
                    GetAddLineInfo(item, out addLineinfo);
                    if (addLineinfo != null)
                    {
                        addLineinfos.Add(addLineinfo);
                    }
                }
                if (addLineinfos != null)
                {
                    ExtFun.SendCmd(m_Chat, (int)CHAT_CMD.CHAT_CMD_ADD_LINE, addLineinfos, null);
                }
                if (sourceSignals != null && sourceSignals.Count > 0)
                {
                    // The chart display settings are sent only when at least one signal exists.
                    // The run-line flag is true exactly when the mode is SelectFreq.
                    ExtFun.SendCmd(m_Chat, (int)CHAT_CMD.CHAT_CMD_RUNLINE, drawType == DrawType.SelectFreq, null); // 谱线不滚动
                    ExtFun.SendCmd(m_Chat, (int)CHAT_CMD.CHAT_CMD_DRAW_CAPTION, true, null);      // 显示谱线说明
                    ExtFun.SendCmd(m_Chat, (int)CHAT_CMD.CHAT_CMD_SET_CURSORNUM, 0, null);         // 默认不添加鼠标光标线
                    ExtFun.SendCmd(m_Chat, (int)CHAT_CMD.CHAT_CMD_SET_SENDWM_MOUSEMOVE, 1, null);  // 传递鼠标移动消息
                    ExtFun.SendCmd(m_Chat, (int)CHAT_CMD.CHAT_CMD_SET_SCALE_TYPE_X, SCALE_TYPE.SCALE_TYPE_AUTO, null);
                    ExtFun.SendCmd(m_Chat, (int)CHAT_CMD.CHAT_CMD_SET_SCALE_TYPE_Y, SCALE_TYPE.SCALE_TYPE_AUTO, null);
                }
            }
            // Screen positions depend on the new lines and scales, so they are recalculated last.
            CalPosition();
        }

        /// <summary>
        /// Creates the context menu on first use and attaches it to the control. The tag lets
        /// RemoveFreqEvent find the frequency that the item belongs to.
        /// </summary>
        public void AddMenuItem(string displayName, EventHandler handler,string tag="")
        {
            if (m_ViewPopMenu == null)
            {
                m_ViewPopMenu = new ContextMenuStrip();
                this.ContextMenuStrip = m_ViewPopMenu;
            }

            ToolStripMenuItem menuItem = ControlHelper.BuildMenuItem(displayName, handler);

            menuItem.Tag = tag;

            this.m_ViewPopMenu.Items.Add(menuItem);
        }
        /// <summary>
        /// Removes an item matched by display name and handler. It does nothing if no menu was ever
        /// created.
        /// </summary>
        public void RemoveMenuItem(string displayName, EventHandler handler,string tag="")
        {
            if (this.m_ViewPopMenu == null)
                return;
            ControlHelper.RemoveMenuItem(this.m_ViewPopMenu, displayName, handler);

        }
        /// <summary>
        /// Stores the helper curve. In HelpLine mode CalPosition also reads these arrays. When
        /// isFresh is false, the arrays are only stored: HelpLine and the display stay as they
        /// were.
        /// </summary>
        public void SetHelpData(float[] xData, float[] yData, bool isFresh = true)
        {
            this.xData = xData;
            this.yData = yData;
            if (isFresh)
            {
                HelpLine = new Dictionary<float, Point[]>();
                if (xData != null)
                {
                    // The values become screen points through the chart's auto Y coordinate. Each
                    // segment joins point i to point i+1, so n points give n-1 entries.
                    Point[] pointsTemp = ControlHelper.GetIPosByAutoYCoord(this.GetChat(), ControlHelper.DD2DC(xData, yData));
                    SetDictionary(HelpLine, xData, pointsTemp, false);
                }
                Invalidate();
            }

        }
        /// <summary>
        /// Turns on one chart cursor line. AddLine sets the cursor count back to zero.
        /// </summary>
        public void AddCursor()
        {
            ExtFun.SendCmd(m_Chat, (int)CHAT_CMD.CHAT_CMD_SET_CURSORNUM, 1, null);
        }
        #endregion
        #region 创建图形
        /// <summary>
        /// 初始化绘图(创建图形类)
        /// </summary>
        private void InitBaseControl()
        {
            DisplayFacade df = new DisplayFacade();
            // The chart is created over the current client rectangle. If creation fails, the
            // method returns before ControlHelper.CreateChat is called.
            chat = df.CreateCommonChat(this.Handle, this.ClientRectangle) as CommonChat;
            m_IsDesigner = false;
            if (chat == null)
                return;
            ControlHelper.CreateChat<CommonChat>(this, chat);
        }
        /// <summary>
        /// 获得AddLineInfo对象(为数据画线做准备)
        /// </summary>
        private bool GetAddLineInfo(Signal signal, out AddLineInfo lineinfo)
        {
            lineinfo = null;
            if (signal == null)
                return false;

            LineAgent lineAgent = new LineAgent();
            if (m_Query != null)
            {
                // The read count and the freeze state come from m_Query only when it is set.
                // Otherwise the agent keeps its defaults.
                lineAgent.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();
                lineAgent.m_bFreeze = m_Query.IsFreeze();
            }
            //时程代理需要内容
            lineAgent.InitTimeSerialInfo(m_DataPreView, signal, m_IsAnalysis);
            lineAgent.m_strYRunSerialNumber = "OnLineRunSerialNumber";
            lineAgent.m_YSignal = signal;
            if (!lineAgent.GetLineCondition(out lineinfo))//没有信号，退出
            {
                return false;
            }
            //扩展功能附加
            lineinfo.condition.m_bGrid = false;
            lineinfo.condition.m_Scale.ChangeXScaleType(SCALE_TYPE.SCALE_TYPE_AUTO);
            lineinfo.condition.m_Scale.ChangeYScaleType(SCALE_TYPE.SCALE_TYPE_AUTO);
            return true;
        }
        #endregion
        #region 画图相关
        /// <summary>
        /// 计算每个数据点的坐标
        /// </summary>
        public void CalPosition()
        {
            // The dictionary is emptied before any early return, so with no signals or with bad
            // data the overlays have nothing to draw.
            if (DataPoints == null)
            {
                DataPoints = new Dictionary<float, Point[]>();
            }
            else
            {
                DataPoints.Clear();
            }
            if (sourceSignals == null || sourceSignals.Count == 0)
            {
                return;
            }
            float[] xTempData;
            float[] yTempData;
            // In SelectFreq and Grid modes the x values are the first signal's samples.
            // ReadBlockDataFromBuffer takes the y buffer before the x buffer.
            if (drawType == DrawType.SelectFreq || drawType == DrawType.Grid)
            {
                xTempData = new float[sourceSignals[0].GetBlockBufferBlockSize()];
                yTempData = new float[sourceSignals[0].GetBlockBufferBlockSize()];
                sourceSignals[0].ReadBlockDataFromBuffer(0, 0, sourceSignals[0].GetBlockBufferBlockSize(), ref yTempData, ref xTempData);
            }
            else
            {
                xTempData = xData;
                yTempData = yData;
            }
            // x and y must pair up one to one. If their lengths differ, DataPoints stays empty.
            if (xTempData == null || yTempData == null || xTempData.Length != yTempData.Length)
            {
                return;
            }
            lineArea = GetAreaPosition();   // 获取绘图区域的矩形(屏幕坐标)

            //将数值 -> 屏幕坐标
            Point[] existPosition = GetPointByValue(xTempData, yTempData);
            // SelectFreq and Grid store a vertical bar from plot top to plot bottom for each x
            // value. Other modes store segments between consecutive points.
            SetDictionary(DataPoints, xTempData, existPosition, drawType == DrawType.SelectFreq || drawType == DrawType.Grid);
        }
        #region 清空操作
        /// <summary>
        /// Walks the DataPoints keys in order. For each key found in selectFreq, it removes one
        /// occurrence and raises RemoveFreq with that key's index. A frequency entered twice
        /// therefore keeps one entry.
        /// </summary>
        public void ClearFreq()
        {
            if (DataPoints == null || DataPoints.Count == 0 || selectFreq == null || selectFreq.Count == 0)
            {
                return;
            }
            List<float> itemArray = DataPoints.Keys.ToList();
            for (int i = 0; i < itemArray.Count; i++)
            {
                if (selectFreq.Contains(itemArray[i]))
                {
                    selectFreq.Remove(itemArray[i]);
                    if (removeFreqEvent != null)
                    {
                        removeFreqEvent(i);
                    }
                }
            }
            Invalidate();
        }

        /// <summary>
        /// Empties selectFreq without raising RemoveFreq for the frequencies removed.
        /// </summary>
        public void ClearAllFreq()
        {
            if (DataPoints == null || DataPoints.Count == 0 || selectFreq == null || selectFreq.Count == 0)
            {
                return;
            }
            selectFreq.Clear();
            Invalidate();
        }
        #endregion
        /// <summary>
        /// 创建坐标存储字典
        /// </summary>
        /// <param name="position">被存入的字典</param>
        /// <param name="xTempData">数据文件的x坐标 </param>
        /// <param name="existPosition">已存的坐标点</param>
        /// <param name="isTopAndButtom">表示是否从图例上边缘到下边缘的连线</param>
        private void SetDictionary(Dictionary<float, Point[]> position, float[] xTempData, Point[] existPosition, bool isTopAndButtom)
        {
            if (isTopAndButtom)
            {
                // Example: existPosition X values 40, 55 and 70 give three bars, each running from
                // lineArea.Top to lineArea.Bottom at its own X.
                for (int i = 0; i < xTempData.Length; i++)
                {
                    if (!DataPoints.ContainsKey(xTempData[i]))
                    {
                        Point[] value = new Point[2];
                        value[0].X = existPosition[i].X;
                        value[0].Y = lineArea.Top;
                        value[1].X = existPosition[i].X;
                        value[1].Y = lineArea.Bottom;
                        position.Add(xTempData[i], value);
                    }
                }
            }
            else
            {
                // Example: three points give two entries, keyed x0 and x1. The last x value never
                // becomes a key.
                for (int i = 0; i < existPosition.Length - 1; i++)
                {
                    if (!position.ContainsKey(xTempData[i]))
                    {
                        Point[] value = new Point[2];
                        value[0] = existPosition[i];
                        value[1] = existPosition[i + 1];
                        position.Add(xTempData[i], value);
                    }
                }
            }
        }
        /// <summary>
        /// 删除菜单事件
        /// </summary>
        void RemoveFreqEvent(object sender, EventArgs e)
        {
            // The item's Tag holds the frequency as text. It is turned back into a float and
            // looked up among the DataPoints keys. If the value is not found, the index is -1 and
            // RemoveSelect ignores it.
            ToolStripDropDownItem menuItem = sender as ToolStripDropDownItem;
            if (menuItem != null)
            {
                this.ContextMenuStrip.Items.Remove(menuItem);
                List<float> itemArray = DataPoints.Keys.ToList();
                int i = itemArray.IndexOf(ObdeVio.ExtFun.ToFloat(menuItem.Tag.ToString()));
                RemoveSelect(i);
            }
        }
        /// <summary>
        /// 获取画线区域位置(屏幕坐标)
        /// </summary>
        private Rectangle GetAreaPosition()
        {
            Rectangle rect;
            // Uses the graph area of the first line controller. With no controller, or no area, it
            // falls back to a 25 px inset. For example, a 400×300 control gives (25, 25, 350,
            // 250).
            List<BaseLineController> barries = chat.GetAllLineController();
            if (barries == null || barries.Count == 0)
            {
                rect = new Rectangle(25, 25, Width - 50, Height - 50);
            }
            else
            {
                SingleLineArea area = barries[0].GetLineArea();
                if (area == null)
                {
                    rect = new Rectangle(25, 25, Width - 50, Height - 50);
                }
                else
                {
                    rect = new Rectangle(area.GetBGraphLeft(), area.GetBGraphTop(), area.GetGraphWidth(), area.GetGraphHeight());
                }
            }

            return rect;
        }
        /// <summary>
        /// 数值 -> 屏幕坐标
        /// </summary>
        private Point[] GetPointByValue(float[] xValue, float[] yValue)
        {
            // Asks the chart to convert the value arrays. On success the converted points come
            // back in m_wParam. On failure the result is null.
            QueryCommand cmd = new QueryCommand((int)CHAT_CMD.CHAT_CMD_GET_POINT_BY_VALUE);
            cmd.m_wParam = xValue;
            cmd.m_lParam = yValue;

            if (m_Chat.Query(cmd))
            {
                return (Point[])cmd.m_wParam;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 设置绘图样式
        /// </summary>
        public void SetStyleParamter(StyleParamter param)
        {
            if (m_Chat != null)
            {
                // The new style is applied and then reset, so the chart redraws with it. The
                // overlay pens and fonts read the style on each paint.
                m_Chat.SetStyleParam(param);
                m_Chat.ReSetStyleParam();
            }
        }
        #endregion
        #region 属性
        /// <summary>
        /// Setting the mode does not rebuild DataPoints. Call AddLine or CalPosition afterwards so
        /// that the stored positions match the new mode.
        /// </summary>
        public DrawType ControlDrawType
        {
            get { return drawType; }
            set
            {
                if (drawType != value)
                {
                    drawType = value;
                }
            }
        }

        /// <summary>
        /// Left edge of the Grid overlay. It must be an exact DataPoints key and smaller than
        /// EndFreq, or DrawGrid draws nothing.
        /// </summary>
        public float StartFreq
        {
            get { return startFreq; }
            set
            {
                if (startFreq != value)
                {
                    startFreq = value;
                }
            }
        }

        public float EndFreq
        {
            get { return endFreq; }
            set
            {
                if (endFreq != value)
                {
                    endFreq = value;
                }
            }
        }
        #endregion
        #region 事件处理
        /// <summary>
        /// 控件关闭，进行自定义清理工作
        /// </summary>
        public override void CloseChat()
        {
            // Clears the SelectFreq subscribers, the signals, the committed frequencies and the
            // drag state after the base cleanup.
            base.CloseChat();
            selectFreqEvent = null;     // 取消绑定的事件
            sourceSignals = null;       // 清空数据
            if (selectFreq != null)
                selectFreq.Clear();
            mouseLeftDown = false;      // 释放鼠标
        }
        /// <summary>
        /// 重载窗体缩放事件
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Pixel positions depend on the control size, so they are recalculated on every
            // resize.
            CalPosition();
        }
        /// <summary>
        /// 重绘
        /// </summary>
        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            base.BaseControl_Paint(sender, e);
            // SelectFreq mode draws the committed and provisional cursors, the helper segments and
            // the time-domain link line. It then invalidates again, so the control keeps
            // repainting while it stays in this mode.
            if (drawType == DrawType.SelectFreq)
            {
                // 绘制选中的频点
                DrawSelectFreq(e.Graphics);
                // 绘制频域提示详细线
                if (HelpLine != null && HelpLine.Count > 0)
                {
                    DrawHelpLine(e.Graphics, HelpLine, drawType);
                }
                // 绘制时域关联线
                DrawMacLine(e.Graphics);
                Invalidate();
            }
            else if (drawType == DrawType.HelpLine && xData != null && yData != null && xData.Length == yData.Length)
            {
                // 绘制频谱提示详细线
                DrawHelpLine(e.Graphics, DataPoints, drawType);
            }
            else if (drawType == DrawType.Grid)
            {
                DrawGrid(e.Graphics);
            }
        }
        /// <summary>
        /// 左键按下事件重载
        /// </summary>
        protected override void BaseControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.m_Chat == null)
                return;
            // A left press goes to the chart except in HelpLine mode. When the chart reports that
            // it handled the press, the cursor and helper positions are rebuilt to follow the
            // chart.
            if (e.Button == MouseButtons.Left && drawType != DrawType.HelpLine && m_Chat != null)
            {
                if (m_Chat.LButtonDown(new Point(e.X, e.Y), this.Handle))
                {
                    CalPosition();
                    SetHelpData(xData, yData);
                }
            }
            // In SelectFreq mode any button press starts a pick: the nearest frequency becomes
            // provisional until the button is released.
            if (mouseLeftDown == false && drawType == DrawType.SelectFreq)
            {
                tempSelectFreq = CalSelectFreq(e.Location);
                mouseLeftDown = true;
            }
        }

        protected override void BaseControl_MouseMove(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Default;
            // While a pick is in progress, each move recomputes the provisional frequency and its
            // label.
            if (mouseLeftDown)
            {
                tempSelectFreq = CalSelectFreq(e.Location);
            }
            if (this.m_Chat != null && drawType != DrawType.HelpLine)
            {
                m_Chat.MouseMove(new Point(e.X, e.Y), this.Handle);
            }
            // The control is repainted on every move, even when no pick is in progress.
            Invalidate();
        }

        protected override void BaseControl_MouseUp(object sender, MouseEventArgs e)
        {
            base.BaseControl_MouseUp(sender, e);
            // Release takes the final position as the provisional frequency and ends the drag,
            // which lets the arrow keys work again.
            if (mouseLeftDown)
            {
                tempSelectFreq = CalSelectFreq(e.Location);
                mouseLeftDown = false;
            }
            if (e.Button == MouseButtons.Left)
            {
                m_Chat.LButtonUp(new Point(e.X, e.Y), this.Handle);
            }
        }
        /// <summary>
        /// Arrow keys step the provisional frequency to the previous or next DataPoints key. The
        /// label is refreshed by passing the top point of that key's bar to CalSelectFreq.
        /// </summary>
        protected override void OnUpDownKeyClick(System.Windows.Forms.Keys keyData)
        {
            base.OnUpDownKeyClick(keyData);
            if (mouseLeftDown == false && drawType == DrawType.SelectFreq)
            {
                if (tempSelectFreq >= 0)
                {
                    List<float> freqList = DataPoints.Keys.ToList<float>();
                    int location = freqList.IndexOf(tempSelectFreq);
                    if (keyData == Keys.Left)
                    {
                        // Left needs a position above 0, so nothing happens at the first key or
                        // when the current frequency is not a key (-1).
                        if (location > 0 && location < freqList.Count)
                        {
                            tempSelectFreq = freqList[location - 1];
                            CalSelectFreq(DataPoints[tempSelectFreq][0]);
                        }
                    }
                    else if (keyData == Keys.Right)
                    {
                        // Right needs a position below the last key. A missing frequency (-1)
                        // fails the first test.
                        if (location >= 0 && location < freqList.Count - 1)
                        {
                            tempSelectFreq = freqList[location + 1];
                            CalSelectFreq(DataPoints[tempSelectFreq][0]);
                        }
                    }
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Calls the base key handling directly, so the arrow-key stepping in the override above
        /// does not run.
        /// </summary>
        public void OnLeftRightKeyClick(Keys keyData)
        {
            base.OnUpDownKeyClick(keyData);
        }

        /// <summary>
        /// 回车键确认当前临时频率为选中频率
        /// </summary>
        public override void BaseControlKeyUp(object sender, KeyEventArgs e)
        {
            base.BaseControlKeyUp(sender, e);
            if (e.KeyCode == Keys.Return && float.IsNaN(tempSelectFreq) == false)
            {
                if (selectFreq == null)
                {
                    selectFreq = new List<float>();
                }
                // A frequency may be committed once per source signal. With 3 signals, a fourth
                // Enter on the same frequency is ignored.
                int repeatCount = selectFreq.FindAll(F => F == tempSelectFreq).Count;
                if (sourceSignals != null && repeatCount < sourceSignals.Count) // 判断已选择的频率是否重复
                {
                    selectFreq.Add(tempSelectFreq);
                    if (selectFreqEvent != null)
                    {
                        List<float> itemArray = DataPoints.Keys.ToList();
                        int i = itemArray.IndexOf(tempSelectFreq);
                        selectFreqEvent(i);
                    }
                }
            }
        }
        /// <summary>
        /// 移除选中的频域值
        /// </summary>
        public void RemoveSelect(int removeIndex)
        {
            if (DataPoints == null)
            {
                return;
            }

            List<float> itemArray = DataPoints.Keys.ToList();
            if (removeIndex < 0 || itemArray.Count <= removeIndex)
            {
                return;
            }

            float freq = itemArray[removeIndex];
            if (selectFreq != null && selectFreq.Contains(freq))
            {
                selectFreq.Remove(freq);
                if (removeFreqEvent != null)
                {
                    removeFreqEvent(removeIndex);
                }
                Invalidate();
            }
        }
        /// <summary>
        /// Sets the sample index range of the first signal that DrawMacLine draws. The values are
        /// not checked here, and DrawMacLine clamps end to the buffer.
        /// </summary>
        public void SetMacInfo(int _start, int _end)
        {
            start = _start;
            end = _end;
         }
        #endregion

        #region 绘图相关
        /// <summary>
        /// 绘制频率
        /// </summary>
        private void DrawSelectFreq(Graphics g)
        {
            if (m_Chat == null || m_Chat.GetSytleParam() == null)
                return;
            Pen linePen = new Pen(m_Chat.GetSytleParam().ClrCursor1, 1);
            #region 选中频率(红色)
            if (selectFreq != null && selectFreq.Count > 0)
            {
                // The join yields each DataPoints entry once for every matching entry in
                // selectFreq, so a repeated frequency is drawn that many times.
                var query = from item in selectFreq
                            from positionItem in DataPoints
                            where item == positionItem.Key
                            select positionItem;
                if (query != null && query.Count() > 0)
                {
                    foreach (var item in query)
                    {
                        DrawFreqPoint(g, item);
                        // Each committed frequency gets a full-height line at its bar's X, plus
                        // the markers from DrawFreqPoint.
                        g.DrawLine(linePen, item.Value[0].X, lineArea.Top, item.Value[1].X, lineArea.Bottom);
                    }
                }
            }
            #endregion
            #region 临时频率(蓝色)
            if (float.IsNaN(tempSelectFreq) == false && string.IsNullOrEmpty(tempSelectFreqValue) == false)
            {
                // The provisional line and label are drawn only when that frequency is not already
                // committed.
                if (selectFreq == null || selectFreq.Count == 0 || selectFreq.Contains(tempSelectFreq) == false)
                {
                    if (DataPoints != null && DataPoints.ContainsKey(tempSelectFreq))
                    {
                        var value = DataPoints[tempSelectFreq];
                        g.DrawLine(linePen, value[0].X, lineArea.Top, value[1].X, lineArea.Bottom);

                        //绘制字符串
                        Font drawFont = m_Chat.GetSytleParam().FontInfo;
                        int reduceFont = 0;
                        SizeF size;
                        // The label font shrinks until the text fits in half the width minus 25
                        // px. The cut grows each time: a 12 pt font goes 12, 11, 9, 6, 2, and the
                        // loop stops once the size minus the current cut is 1 or less.
                        while (true)
                        {
                            drawFont = new Font(drawFont.FontFamily, drawFont.Size - reduceFont, drawFont.Style);
                            size = g.MeasureString(tempSelectFreqValue, drawFont);
                            if (Width / 2 - 25 >= size.Width || drawFont.Size - reduceFont <= 1)
                            {
                                break;
                            }
                            reduceFont++;
                        }

                        RectangleF rect;
                        // The label sits centred in the strip above the plot. On the right half it
                        // ends at the line, on the left half it starts at the line, so it stays
                        // inside the control.
                        if (value[0].X > this.Width / 2)
                        {
                            rect = new RectangleF(value[0].X - size.Width, (lineArea.Top - size.Height) / 2, size.Width, size.Height);
                        }
                        else
                        {
                            rect = new RectangleF(value[0].X, (lineArea.Top - size.Height) / 2, size.Width, size.Height);
                        }
                        g.DrawString(tempSelectFreqValue, drawFont, new SolidBrush(m_Chat.GetSytleParam().ClrInfo), rect);
                    }
                }
            }
            #endregion

        }

        private void DrawMacLine(Graphics g)
        {
            //-- 当 频点未选中 或 时域信号未选择 时不进行关联
            if (sourceSignals == null || sourceSignals.Count == 0 || start == 0 && end == 0 || start == end)
            {
                return;
            }
            if (selectFreq != null && selectFreq.Count > 0)
            {
                var query = from item in selectFreq
                            from positionItem in DataPoints
                            where item == positionItem.Key
                            select positionItem;
                if (query != null && query.Count() > 0)
                {
                    Pen linePen = new Pen(m_Chat.GetSytleParam().ClrCursor1, 1);
                    float[] xTempData = new float[sourceSignals[0].GetBlockBufferBlockSize()];
                    float[] yTempData = new float[sourceSignals[0].GetBlockBufferBlockSize()];
                    sourceSignals[0].ReadBlockDataFromBuffer(0, 0, xTempData.Length, ref yTempData, ref xTempData);
                    // end is clamped to the last sample of the first signal, and the clamped value
                    // is written back into the field.
                    if (end >= xTempData.Length)
                    {
                        end = xTempData.Length - 1;
                    }
                    // Each sample from start to end inclusive is converted on its own and joined
                    // into one polyline. For example, start 10 and end 20 give 11 points.
                    Point[] value = new Point[end - start + 1];
                    int m = 0;
                    for (int i = start; i < end + 1; i++)
                    {
                        float[] temp = new[] { xTempData[i] };
                        Point[] valueTemp = GetPointByValue(temp, new[] { yTempData[i] });
                        value[m] = valueTemp[0];
                        m++;
                    }
                    g.DrawLines(linePen, value);
                }
            }
        }
        /// <summary>
        /// 绘制横线(数据点轮廓)
        /// </summary>
        private void DrawHelpLine(Graphics g, Dictionary<float, Point[]> dataPosition, DrawType type)
        {
            if (dataPosition != null && dataPosition.Count > 0)
            {
                Pen linePen = new Pen(m_Chat.GetSytleParam().ClrCursor1, 1);
                // HelpLine mode draws in blue. Other modes use the style's cursor colour.
                if (type == DrawType.HelpLine)
                {
                    linePen = new Pen(Color.Blue, 1);
                }
                foreach (var item in dataPosition)
                {
                    g.DrawLine(linePen, item.Value[0], item.Value[1]);
                }
            }
        }
        /// <summary>
        /// 绘制频点标注
        /// </summary>
        private void DrawFreqPoint(Graphics g, KeyValuePair<float, Point[]> item)
        {
            if (sourceSignals == null)
            {
                return;
            }
            // The number of times this frequency was committed decides how many signals get a
            // marker, taken from the first signal onward.
            int repeatCount = selectFreq.FindAll(F => F == item.Key).Count;
            if (repeatCount <= sourceSignals.Count && repeatCount > 0)
            {
                Pen linePen = new Pen(m_Chat.GetSytleParam().ClrCursor1, 1);
                for (int i = 0; i < repeatCount; i++)
                {
                    float[] xTempData = new float[sourceSignals[i].GetBlockBufferBlockSize()];
                    float[] yTempData = new float[sourceSignals[i].GetBlockBufferBlockSize()];
                    sourceSignals[i].ReadBlockDataFromBuffer(0, 0, xTempData.Length, ref yTempData, ref xTempData);
                    float signal = 0;
                    // Finds the signal's y value at the sample whose x equals the key exactly. If
                    // there is none, the marker is placed at y = 0.
                    for (int j = 0; j < xTempData.Length; j++)
                    {
                        if (xTempData[j] == item.Key)
                        {
                            signal = yTempData[j];
                            break;
                        }
                    }
                    float[] tempFloat = new[] { item.Key };
                    Point[] pointTemp = GetPointByValue(tempFloat, new[] { signal });
                    // Draws a 4×4 square centred on the converted point.
                    g.DrawRectangle(linePen, pointTemp[0].X - 2, pointTemp[0].Y - 2, 4, 4);
                }
            }
        }

        private void DrawGrid(Graphics g)
        {
            // Both bounds must be exact DataPoints keys, with start below end and start not
            // negative, before the grid and its border are drawn.
            if (startFreq < endFreq && startFreq >= 0 && DataPoints != null && DataPoints.ContainsKey(startFreq) && DataPoints.ContainsKey(endFreq))
            {
                Pen linePen = new Pen(m_Chat.GetSytleParam().ClrCursor1, 1);
                List<Point[]> points = CalGridPoint();
                foreach (var item in points)
                {
                    g.DrawLine(linePen, item[0], item[1]);
                }
                // Draws the rectangle border between the two frequency bars, from the plot top to
                // the plot bottom.
                g.DrawLine(linePen, new Point(DataPoints[startFreq][0].X, lineArea.Top), new Point(DataPoints[endFreq][0].X, lineArea.Top));
                g.DrawLine(linePen, new Point(DataPoints[endFreq][0].X, lineArea.Top), new Point(DataPoints[endFreq][0].X, lineArea.Bottom));
                g.DrawLine(linePen, new Point(DataPoints[endFreq][0].X, lineArea.Bottom), new Point(DataPoints[startFreq][0].X, lineArea.Bottom));
                g.DrawLine(linePen, new Point(DataPoints[startFreq][0].X, lineArea.Bottom), new Point(DataPoints[startFreq][0].X, lineArea.Top));
            }
        }
        #endregion

        #region 计算数据
        /// <summary>
        /// 设置选中的频率
        /// 返回采样频率
        /// </summary>
        private float CalSelectFreq(Point p)
        {
            if (drawType == DrawType.SelectFreq && DataPoints != null && DataPoints.Count > 0)
            {
                float[] values = DataPoints.Keys.ToArray();
                Point[][] positions = DataPoints.Values.ToArray();
                int i;
                // Scans the keys in enumeration order, taken as left to right. For example, bars
                // at X 10, 20 and 30 with p.X = 24 stop at i = 1: the distance is 4 on the left
                // and 6 on the right, so the middle key is chosen. A tie goes to the left bar.
                for (i = 0; i < positions.Length - 1; i++)
                {
                    if (p.X <= positions[i + 1][0].X)
                    {
                        float left = Math.Abs(p.X - positions[i][0].X);
                        float right = Math.Abs(p.X - positions[i + 1][0].X);
                        if (left <= right)
                        {
                            tempSelectFreq = values[i];
                            break;
                        }
                        else
                        {
                            tempSelectFreq = values[i + 1];
                        }
                    }
                }
                // The label values are read from each signal at the index where the scan stopped.
                if (i < positions.Length)
                {
                    StringBuilder yValues = new StringBuilder();
                    for (int j = 0; sourceSignals != null && j < sourceSignals.Count; j++)
                    {
                        float[] xTempData = new float[sourceSignals[j].GetBlockBufferBlockSize()];
                        float[] yTempData = new float[sourceSignals[j].GetBlockBufferBlockSize()];
                        sourceSignals[j].ReadBlockDataFromBuffer(0, 0, xTempData.Length, ref yTempData, ref xTempData);

                        if (xTempData != null && yTempData != null && xTempData.Length == yTempData.Length && yTempData != null && yTempData.Length > i)
                        {
                            yValues.Append(string.Format(" #{0}:{1}", j + 1, yTempData[i]));
                        }
                    }
                    tempSelectFreqValue = string.Format("{0}Hz:{1}", tempSelectFreq, yValues.ToString());
                }
            }
            return tempSelectFreq;
        }

        private List<Point[]> CalGridPoint()
        {
            // Grid lines are 45° diagonals with spacing size. For example, a 100 px span and a 60
            // px height give 5 columns and 3 rows, so j runs from 1 to 7 and 14 lines are drawn.
            int xboundary = Math.Abs(DataPoints[endFreq][0].X - DataPoints[startFreq][0].X);
            int yboundary = lineArea.Height;
            int xStartPoint = DataPoints[startFreq][0].X;
            int xEndPoint = DataPoints[endFreq][0].X;
            int columnCount = xboundary / size;
            int rowCount = yboundary / size;
            int max = columnCount + rowCount;
            List<Point[]> points = new List<Point[]>();
            for (int j = 1; j < max; j++)
            {
                points.Add(CalClockwise(j, columnCount, rowCount, xStartPoint, xEndPoint));
                points.Add(CalAnticlockwise(j, columnCount, rowCount, xStartPoint, xEndPoint));
            }
            return points;
        }

        /// <summary>
        /// The first end walks down the left edge and then right along the bottom. The second walks
        /// right along the top and then down the right edge. Both move size px per step, which
        /// keeps the slope at 45°.
        /// </summary>
        private Point[] CalClockwise(int i, int columnCount, int rowCount, int xStartPoint, int xEndPoint)
        {
            Point[] points = new Point[2];
            if (i <= rowCount)
            {
                points[0].X = xStartPoint;
                points[0].Y = lineArea.Top + i * size;
            }
            else
            {
                // After the left edge is used up (i > rowCount), the start point moves along the
                // bottom. For example, i = 4 with 3 rows gives xStartPoint + 20.
                points[0].X = xStartPoint + (i - rowCount) * size;
                points[0].Y = lineArea.Bottom;
            }
            if (i < columnCount)
            {
                points[1].X = xStartPoint + i * size;
                points[1].Y = lineArea.Top;
            }
            else
            {
                points[1].X = xEndPoint;
                // After the top is used up (i ≥ columnCount), the end point moves down the right
                // edge. For example, i = 6 with 5 columns gives lineArea.Top + 20.
                points[1].Y = lineArea.Top + (i - columnCount) * size;
            }
            return points;
        }

        /// <summary>
        /// Mirror image of CalClockwise: it starts from the right edge and walks left, so the two
        /// sets of lines cross into a diamond lattice.
        /// </summary>
        private Point[] CalAnticlockwise(int i, int columnCount, int rowCount, int xStartPoint, int xEndPoint)
        {
            Point[] points = new Point[2];
            if (i <= rowCount)
            {
                points[0].X = xEndPoint;
                points[0].Y = lineArea.Top + i * size;
            }
            else
            {
                points[0].X = xEndPoint - (i - rowCount) * size;
                points[0].Y = lineArea.Bottom;
            }
            if (i < columnCount)
            {
                points[1].X = xEndPoint - i * size;
                points[1].Y = lineArea.Top;
            }
            else
            {
                points[1].X = xStartPoint;
                points[1].Y = lineArea.Top + (i - columnCount) * size;
            }
            return points;
        }
        #endregion

        #region 组件
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
        #endregion
    }
}
