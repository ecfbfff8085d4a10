/*
 * Draws the modal preprocessing chart on top of CommonChat and, in SelectData mode, lets the user
 * pick peaks with a horizontal bar. Dragging the bar changes a data-space level (yValue).
 * GetPeakInfo sends that level and the data cursor to a range query, CalPeakInfo keeps at most
 * MaxOrder of the returned peaks, and SetPeakOrder or ClearPeakInfo writes the result into
 * ModelService.ST.ModalResourceData. Clicking a peak marker removes that peak and updates the
 * model the same way. Every query shares one QueryCommand, so each step sets its operation ID and
 * reads m_wParam right away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Display;
using Algorithm;
using ObdeVio;
using System.Windows.Forms;

namespace PelviFen
{
    /// <summary>
    /// 模态预处理图线
    /// </summary>
    public class ModeChat : CommonChat
    {
        #region 变量
        /// <summary>
        /// Guards GetPeakInfo, which runs from mouse moves, cursor events, refreshes and mode
        /// changes, so two calls cannot interleave their use of qCmd and the peak fields.
        /// </summary>
        private object lockObj = new object();

        /// <summary>
        /// Hit band height used by CheckRect and GetRect; with both values at 2, a bar at Y=199 is
        /// hit for pointer Y from 198 to 202.
        /// </summary>
        private int rectHeight = 2;
        private int offsetHeight = 2;

        //移动光标的起始位置
        private System.Drawing.Point startPoint;
        ////光标在屏幕上绘制的矩形区域
        private System.Drawing.Rectangle noniusRect;
        /// <summary>
        /// Plot area set only by GetRect; until then it is empty, so MouseMove treats every point
        /// as outside it.
        /// </summary>
        System.Drawing.Rectangle parentRect;

        /// <summary>
        /// Records what the last left press grabbed; LButtonUp recomputes peaks only if it stayed
        /// None, then resets it.
        /// </summary>
        MouseStatus DownStatus = MouseStatus.None;

        /// <summary>
        /// Reused for every query in this class; GetYValue, GetCursorInfo and GetPeakInfo each
        /// overwrite m_OperateID and m_wParam, while m_nLineIndex keeps the value GetYValue last
        /// set.
        /// </summary>
        QueryCommand qCmd = new QueryCommand((int)OperateID.ID_GET_RANGE_DATA_MIN_INFO);

        /// <summary>
        /// The bar's data-space value, kept so Resize can put the bar back at the same level after
        /// the axes change.
        /// </summary>
        double yValue;

        private ControlPurpose controlPur;
        /// <summary>
        /// Two parallel arrays: [0] holds the peak x values (later ChooseFreq) and [1] their y
        /// values. PeakIndexInfo holds matching entries in the same order, and LButtonDown removes
        /// the same index from these and from PeakPos.
        /// </summary>
        private List<double[]> peakInfo = null;
        private double[] sumData = null;
        private double[] mifData = null;
        private double[] cmifData = null;
        /// <summary>
        /// Upper bound on the number of kept peaks and on OrderUpLimit.
        /// </summary>
        private int maxOrder = 75;
        #endregion

        #region 属性
        internal double[] XData { get; set; }

        internal double[] YData { get; set; }

        /// <summary>
        /// Setting the purpose recomputes the peaks, which does nothing unless the new purpose is
        /// SelectData.
        /// </summary>
        internal ControlPurpose ControlPur
        {
            get { return controlPur; }
            set
            {
                controlPur = value;
                GetPeakInfo();
            }
        }

        internal int[] PeakIndexInfo { get; set; }

        internal List<double[]> PeakInfo
        {
            get { return peakInfo; }
            set { peakInfo = value; }
        }

        internal List<Point> PeakPos { get; set; }

        /// <summary>
        /// These curve setters repaint the parent only while one is attached; CloseChat sets
        /// m_Parent to null.
        /// </summary>
        internal double[] SumData
        {
            get { return sumData; }
            set
            {
                sumData = value;
                if (m_Parent != null)
                    m_Parent.Invalidate();
            }
        }

        internal double[] MIFData
        {
            get { return mifData; }
            set
            {
                mifData = value;
                if (m_Parent != null)
                    m_Parent.Invalidate();
            }
        }

        internal double[] CMIFData
        {
            get { return cmifData; }
            set
            {
                cmifData = value;
                if (m_Parent != null)
                    m_Parent.Invalidate();
            }
        }

        /// <summary>
        /// Number of CMIF curves; DrawLine draws CMIFData only when its length is exactly
        /// XData.Length times this count.
        /// </summary>
        internal int InputTestCount { get; set; }

        internal int MaxOrder
        {
            get { return maxOrder; }
            set { maxOrder = value; }
        }

        /// <summary>
        /// Called by InvokeOrder before the model's OrderCount is written, and only when the count
        /// changes.
        /// </summary>
        public Action OrderCountChanged { get; set; }
        #endregion

        #region 方法
        #region 构造 析构
        /// <summary>
        /// 创建图线对象
        /// </summary>
        /// <param name="hWnd">图形窗口句柄</param>
        /// <param name="rect">图线区域</param>
        /// <returns>坐标系对应图线</returns>
        public static ModeChat CreateCommonChat(IntPtr hWnd, Rectangle rect)
        {
            // Wiring order: the chat gets the window handle, the create module shares the chat's
            // middle data and line controllers, and then the module is attached to the chat.
            ModeChat chat = new ModeChat();
            chat.SetHWnd(hWnd);//为图线对象设置窗口句柄
            CreateCommonModule create = new CreateCommonModule();
            create.SetHWnd(hWnd);//设置创建模块的窗口句柄
            create.SetMiddleData(chat.GetMiddleData());//设置创建模块的中间层
            create.SetListController(chat.GetAllLineController());//设置创建模块的图线控制集合
            create.SetChat(chat);//设置创建模块的图线对象
            chat.SetCreateModule(create);//为图线对象设置创建模块
            // The resize command is sent last, with the module in place, to give the chat its
            // drawing rect.
            Command cmd = new Command(OPERATE_ID.OPERATE_VIEW_RESIZE);
            cmd.m_wParam = rect;
            chat.ReceiveOperateID(cmd);
            return chat;
        }

        public ModeChat()
        {
            // Peaks belong to the previous active line, so they are dropped before GetPeakInfo
            // computes them for the new one.
            ChangeParamOnActiveLineChange += (o, a) =>
                {
                    PeakInfo = null;
                    PeakPos = null;
                    GetPeakInfo();
                };
            // Moving a data cursor changes the query range, so the peaks are recomputed.
            EventCursorPosChanged += GetPeakInfo;
        }
        #endregion

        /// <summary>
        /// Precedence: in SelectData mode a press on the bar starts a drag; otherwise a press
        /// within one pixel of a peak marker removes that peak; otherwise the base chart handles
        /// it.
        /// </summary>
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            bool bret = false;

            if (ControlPur ==ControlPurpose.SelectData
                && CheckRect(NoniusRect(), point,false))
            {
                bret = true;
                startPoint = point;
                DownStatus = MouseStatus.NoniusRect;
            }
            else
            {
                // Removing index i from PeakPos, the x and y arrays and PeakIndexInfo keeps all
                // four aligned; for example, with 4 peaks a click on the second leaves 3, and
                // SetPeakOrder(3) sets OrderCount 3 and OrderUpLimit min(75, 19) = 19.
                int index = CheckPeakPos(point);
                if (index >= 0)
                {
                    PeakPos.RemoveAt(index);

                    List<double> peakX = peakInfo[0].ToList();
                    List<double> peakY = peakInfo[1].ToList();
                    List<int> peakI = PeakIndexInfo.ToList();

                    peakX.RemoveAt(index);
                    peakY.RemoveAt(index);
                    peakI.RemoveAt(index);

                    peakInfo[0] = peakX.ToArray();
                    peakInfo[1] = peakY.ToArray();
                    PeakIndexInfo = peakI.ToArray();

                    // The shared model follows the remaining peaks as CalPeakInfo sets it; with
                    // none left it is cleared.
                    if (peakInfo[0].Length > 0)
                    {
                        SetPeakOrder(peakInfo[0].Length);
                    }
                    else
                    {
                        ClearPeakInfo();
                    }

                    // Marks the press as handled so LButtonUp keeps the edited peaks; bret stays
                    // false in this branch.
                    DownStatus = MouseStatus.ChatRect;
                    m_Parent.Invalidate();
                }
                else
                {
                    bret = base.LButtonDown(point, pWnd);
                    if (bret)
                        DownStatus = MouseStatus.ChatRect;
                    else
                        DownStatus = MouseStatus.None;
                }
            }

            return bret;
        }

        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            bool bret = false;

            // Only points inside the plot area can hover over or drag the bar.
            bool bContain = parentRect.Contains(point);

            if (ControlPur ==ControlPurpose.SelectData
                && bContain
                && DownStatus ==MouseStatus.None)
            {
                // Hovering over the bar only changes the pointer; this branch does not repaint.
                if (CheckRect(NoniusRect(), point,false))
                    m_Parent.Cursor = Cursors.SizeNS;
            }
            else
            {
                if (ControlPur ==ControlPurpose.SelectData
                    && bContain
                    && MouseStatus.NoniusRect==DownStatus)
                {
                    // The bar moves by the pointer's vertical change since the last event; a move
                    // from Y=100 to 107 shifts it 7 pixels down, and peaks are recomputed at every
                    // step of the drag.
                    noniusRect.Y += (point.Y - startPoint.Y);
                    m_Parent.Cursor = Cursors.SizeNS;
                    startPoint = point;
                    GetPeakInfo();
                    bret = true;
                }
                else
                {
                    bret = base.MouseMove(point, pWnd);
                }

                m_Parent.Invalidate();
            }

            return bret;
        }

        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            bool bret = base.LButtonUp(point, pWnd);
            // If the press went to neither the bar nor the chart (a peak removal sets
            // DownStatus so its result is kept), the peaks are found again on release.
            if (MouseStatus.None == DownStatus)
            {
                bret = true;
                startPoint.X = 0; startPoint.Y = 0;
                GetPeakInfo();
            }

            // Reset after every release, so the next move starts in the hover state.
            DownStatus = MouseStatus.None;
            return bret;
        }

        public override void DrawAllLine(Graphics graph)
        {
            if (m_MiddleData.m_bLineDetach)
            {
                m_MiddleData.m_bLineDetach = false;
            }
            base.DrawAllLine(graph);
            // SelectData adds the bar, the peak markers and the MIF, sum and CMIF curves;
            // ModeValidate and ShowPhase add the XData/YData curve in green, but only while a line
            // is active.
            if (ControlPurpose.SelectData == ControlPur)
            {
                DrawChatInfo(graph);
            }
            else if (ControlPurpose.ModeValidate == ControlPur ||
                ControlPurpose.ShowPhase == ControlPur)
            {
                if (GetActiveLine() != null)
                    DrawLine(graph, ControlHelper.DD2DC(XData, YData), Color.Green.ToArgb());
            }
        }

        /// <summary>
        /// 关闭图线，释放资源
        /// </summary>
        public override void CloseChat()
        {
            base.CloseChat();
            // Drops the parent and all peak and curve data; with m_Parent null, the curve setters
            // stop repainting.
            if (m_Parent != null)
                m_Parent = null;
            if (peakInfo != null && peakInfo.Count > 0)
                peakInfo.Clear();
            if (qCmd != null)
            {
                qCmd.m_lParam = null; qCmd.m_wParam = null;
            }
            PeakIndexInfo = null;
            qCmd = null;
            peakInfo = null;
            sumData = null;
            mifData = null;
            cmifData = null;
        }



        #region 内部方法
        private void DrawChatInfo(Graphics g)
        {
            // Called for its side effect: it rebuilds the bar when the bar is empty or its width
            // no longer matches the plot area.
            NoniusRect();

            if (noniusRect.Width > 0 && noniusRect.Height > 0)
            {
                System.Drawing.Brush brush = new SolidBrush(GetSytleParam().ClrCursor1);
                g.FillRectangle(brush, noniusRect);
            }
            BaseLineController pBaseLineCtrl = GetActiveLine();
            if (null == pBaseLineCtrl)
                return;
            int color = pBaseLineCtrl.GetOriginDataCondition().m_YAxisDataCondition.GetColor();
            // Markers are 4-pixel circles centred on each peak; the pen colour is the line colour
            // divided by 10, and the fill is its bitwise complement.
            if (PeakPos != null && PeakPos.Count > 0)
            {
                Pen pen = new Pen(Color.FromArgb(color / 10), 2);
                SolidBrush brush = new SolidBrush(Color.FromArgb(~color));
                foreach (Point p in PeakPos)
                {
                    g.DrawEllipse(pen, p.X - 2, p.Y - 2, 4, 4);
                    g.FillEllipse(brush, p.X - 2, p.Y - 2, 4, 4);
                }
            }
            if (XData == null || XData.Length == 0)
                return;
            // Curve colour is the panel colour with each RGB channel inverted; a white panel gives
            // black.
            int grayColor = System.Drawing.Color.FromArgb(255 - GetSytleParam().ClrChartPanel.R, 255 - GetSytleParam().ClrChartPanel.G, 255 - GetSytleParam().ClrChartPanel.B).ToArgb();
            // MIF and sum take their curve count from their length divided by XData.Length, while
            // CMIF uses InputTestCount; only MIF is positioned through the auto Y coordinate, and
            // the left shifts give each group a different colour.
            DrawLine(g, XData, MIFData, (MIFData != null && XData != null && XData.Length > 0) ? MIFData.Length / XData.Length : 0, grayColor, true);
            DrawLine(g, XData, SumData, (SumData != null && XData != null && XData.Length > 0) ? SumData.Length / XData.Length : 0, grayColor << 2);
            DrawLine(g, XData, CMIFData, InputTestCount, grayColor << 3);
        }

        private void DrawLine(Graphics g, double[] xArray, double[] yArray, int lineCount,int colorValue,bool isResize=false)
        {
            // yArray holds lineCount curves laid end to end, each XData.Length long; for example,
            // XData of 500 and MIF of 1000 give two curves from y[0..499] and y[500..999]. Any
            // other length draws nothing.
            if (yArray == null || yArray.Length == 0
                || xArray.Length * lineCount != yArray.Length)
                return;
            double[] tD = null;
            for (int i = 0; i < lineCount; i++)
            {
                // A single curve is drawn from yArray itself, without a copy.
                if (xArray.Length == yArray.Length)
                    tD = yArray;
                else
                {
                    if (tD == null)
                        tD = new double[xArray.Length];
                    Array.Copy(yArray, i * XData.Length, tD, 0, tD.Length);
                }
                tD = ControlHelper.ResizeData(this, tD);
                Point[] p;
                if (isResize)
                    p = ControlHelper.GetIPosByAutoYCoord(this, ControlHelper.DD2DC(xArray, tD));
                else
                    p = ControlHelper.GetIPosByValue(this, ControlHelper.DD2DC(xArray, tD));
                // Each later curve in a group shifts the colour right by its index, so curves
                // within one group differ in colour.
                Pen pen = new Pen(Color.FromArgb(colorValue >> i ));
                g.DrawLines(pen, p);
            }
        }

        private void DrawLine(Graphics g, dcomplex[] data, int colorValue)
        {
            if (data == null || data.Length == 0)
                return;
            Point[] p = ControlHelper.GetIPosByValue(this, data);
            Pen pen = new Pen(Color.FromArgb(colorValue));
            g.DrawLines(pen, p);
        }

        private void CalPeakPos()
        {
            // Marker pixels depend on the current scale, so Resize and GetPeakInfo call this
            // again; the list ends up empty unless PeakInfo holds exactly two arrays.
            if (PeakPos == null)
                PeakPos = new List<Point>();
            else
                PeakPos.Clear();
            if (PeakInfo != null&&PeakInfo.Count==2)
                PeakPos.AddRange(ControlHelper.GetIPosByValue(this,  ControlHelper.DD2DC(PeakInfo[0],PeakInfo[1])));
        }

        protected override void ChatRefresh()
        {
            base.ChatRefresh();
            // A refresh can change scales and cursors, so the peaks are recomputed after it.
            GetPeakInfo();
        }

        internal void Resize()
        {
            // Rebuilds the bar, moves it to the pixel row of the stored yValue so it keeps its
            // data level, then moves the markers to the new scale.
            if (ControlPurpose.SelectData == ControlPur)
            {
                noniusRect = GetRect();
                Point[] p = ControlHelper.GetIPosByValue(this, new dcomplex[] { new dcomplex() { re = 0, im = yValue } });
                if (p != null && p.Length > 0)
                    noniusRect.Y = p[0].Y;
                CalPeakPos();
                m_Parent.Invalidate();
            }
        }

        internal void Reset()
        {
            // Goes through the setters, so each curve setter repaints; PeakIndexInfo and PeakPos
            // are left as they are.
            XData = null;
            PeakInfo = null;
            SumData = null;
            MIFData = null;
            CMIFData = null;
        }
        private Rectangle NoniusRect()
        {
            // Rebuilds when the bar was never sized or its width differs from parentRect;
            // GetYValue then refreshes yValue for the new position.
            if ((noniusRect.Width==0 && noniusRect.Height==0 )||parentRect.Width != noniusRect.Width)
            {
                noniusRect = GetRect();
                GetYValue();
            }
            return noniusRect;
        }

        /// <summary>
        /// 检查鼠标按下位置
        /// </summary>
        /// <param name="p">当前鼠标位置</param>
        /// <returns>光标位置</returns>
        private int CheckPeakPos(Point p)
        {
            // A hit is a 3 by 3 pixel box around a marker; marker (120, 80) accepts (121, 79). The
            // first match in list order wins, and -1 means no hit.
            if (PeakPos == null || PeakPos.Count == 0)
                return -1;
            int pos;
            int index = -1;
            for (pos = 0; pos < PeakPos.Count; pos++)
            {
                if (p.X >= PeakPos[pos].X - 1 &&
                    p.X <= PeakPos[pos].X + 1 &&
                    p.Y >= PeakPos[pos].Y - 1 &&
                    p.Y <= PeakPos[pos].Y + 1)
                {
                    index = pos;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// 判断点是否落在附近
        /// </summary>
        /// <param name="rect">被判断的矩形</param>
        /// <param name="p">点的位置</param>
        /// <param name="isZoomIn">缩放模式</param>
        /// <returns>判断结果</returns>
        private bool CheckRect(Rectangle rect, Point p,bool isZoomIn=false)
        {
            // The band spans the bar's full width, from offsetHeight/2 above its top to rectHeight
            // plus offsetHeight/2 below it.
            return (p.X >= rect.X
                && p.X <= (rect.X + rect.Width)
                && p.Y >= (rect.Y - offsetHeight / 2)
                && p.Y <= (rect.Y + rectHeight + offsetHeight / 2));
        }

        /// <summary>
        /// 获取峰值数据列表
        /// </summary>
        /// <param name="sender">触发事件对象</param>
        /// <param name="e">事件参数</param>
        internal  void GetPeakInfo(object sender = null, CursorPosChangedArgs e = null)
        {
            // Runs only in SelectData mode; the optional parameters let it serve as the
            // cursor-changed handler.
            if (ControlPur !=ControlPurpose.SelectData)
                return;
            lock (lockObj)
            {
                CURSOR cursor;
                yValue = GetYValue();
                cursor = GetCursorInfo();
                // Only zero or two data cursors define a range; any other count returns and leaves
                // the current peaks and model unchanged.
                if (cursor == null || (cursor.GetCursorCount() != 0 && cursor.GetCursorCount() != 2))
                    return;
                if (cursor != null)
                {
                    qCmd.m_OperateID = (int)OperateID.ID_GET_RANGE_DATA_MIN_INFO;
                    qCmd.m_wParam = cursor;
                    qCmd.m_lParam = (float)yValue;
                    // On success the query replaces m_wParam with the peak arrays; a failed query
                    // clears the peaks and the model, and the markers are rebuilt either way.
                    if (Query(qCmd))
                    {
                        CalPeakInfo(qCmd.m_wParam as List<float[]>);
                    }
                    else
                        ClearPeakInfo();
                    CalPeakPos();
                }
            }
        }

        private void CalPeakInfo(List<float[]> tData)
        {
            int i, j;
            // tData[0] holds x values, [1] y values and [2] indices as floats; order caps the
            // count at MaxOrder.
            int order = Math.Min(MaxOrder, tData[0].Length);
            if (order > 0)
            {
                PeakInfo = new List<double[]>();
                int n = tData[1].Count();
                float temp;
                double[] arr;
                // With more peaks than order, all three arrays are sorted in place by y, largest
                // first, and the first order entries are kept; 100 peaks with MaxOrder 75 keep the
                // 75 highest. Otherwise all peaks are kept in query order.
                if (tData[0].Length > order)
                {
                    for (i = 0; i < n - 1; i++)
                    {
                        for (j = i + 1; j < n; j++)
                        {
                            if (tData[1][i] < tData[1][j])
                            {
                                temp = tData[0][j];
                                tData[0][j] = tData[0][i];
                                tData[0][i] = temp;
                                temp = tData[1][j];
                                tData[1][j] = tData[1][i];
                                tData[1][i] = temp;
                                temp = tData[2][j];
                                tData[2][j] = tData[2][i];
                                tData[2][i] = temp;
                            }
                        }
                    }
                    arr = new double[order];
                    Array.Copy(tData[0], arr, order);
                    PeakInfo.Add(arr);
                    arr = new double[order];
                    Array.Copy(tData[1], arr, order);
                    PeakInfo.Add(arr);
                    float[] t_arr = new float[order];
                    Array.Copy(tData[2], t_arr, order);
                    PeakIndexInfo = ExtFun.ToInt(t_arr);
                    t_arr = null;
                }
                else
                {
                    PeakInfo.Add(ExtFun.ToDouble(tData[0]));
                    PeakInfo.Add(ExtFun.ToDouble(tData[1]));
                    PeakIndexInfo = ExtFun.ToInt(tData[2]);
                }
                tData = null;
                SetPeakOrder(order);
            }
            else
            {
                // With no peaks, both the peaks and the model are cleared.
                ClearPeakInfo();
            }

        }

        /// <summary>
        /// 获取Y值
        /// </summary>
        /// <returns>光标对应的Y值</returns>
        private double GetYValue()
        {
            // Returns NaN without an active line and its area; otherwise it converts the bar's
            // pixel Y into a Y-scale value for that line.
            BaseLineController pBaseLineCtrl = GetActiveLine();
            if (pBaseLineCtrl == null || pBaseLineCtrl.GetLineArea() == null)
                return double.NaN;
            // The return value is unused; GetRect fills noniusRect and parentRect in place.
            if (noniusRect.Width == 0 || noniusRect.Height == 0)
                GetRect();
            qCmd.m_OperateID = (int)OperateID.ID_GET_YSCALE_VALUE;
            qCmd.m_wParam = noniusRect.Y;
            qCmd.m_nLineIndex = pBaseLineCtrl.GetLineArea().GetLineIndex();
            if (Query(qCmd))
                yValue = (double)qCmd.m_wParam;
            else
                yValue = double.NaN;
            return yValue;
        }

        private CURSOR GetCursorInfo()
        {
            // Returns null when the query fails or its result is not a CURSOR.
            qCmd.m_OperateID = (int)OperateID.ID_GET_U_DATA_CURSOR_INFO;
            if (this.Query(qCmd))
                return qCmd.m_wParam as CURSOR;
            return null;
        }

        /// <summary>
        /// 获取光标位置
        /// </summary>
        /// <returns>光标矩形位置</returns>
        private Rectangle GetRect()
        {
            // Without an active line nothing changes, and the current bar is returned.
            BaseLineController pBaseLineCtrl = GetActiveLine();
            if (pBaseLineCtrl != null)
            {
                SingleLineArea lArea = pBaseLineCtrl.GetLineArea();
                int top, bottom, left, right;
                top = lArea.GetFGraphTop();
                bottom = lArea.GetFGraphBottom();
                left = lArea.GetFGraphLeft();
                right = lArea.GetFGraphRight();

                noniusRect.X = left;
                noniusRect.Width = right - left;
                // The starting row is (bottom - rectHeight) / 2, so bottom 400 gives 199; the bar
                // spans the plot width, and parentRect covers the plot from top to bottom.
                noniusRect.Y = (bottom - rectHeight) / 2;
                noniusRect.Height = GetSytleParam() == null ? 2 : GetSytleParam().BoldCursor1;// 初始高度设定为边框宽度
                parentRect = new Rectangle(left, top, noniusRect.Width, bottom - top);
            }
            return noniusRect;
        }

        /// <summary>
        /// Hands the order for the given peak count, and the current peak frequencies, to the
        /// shared model.
        /// </summary>
        private void SetPeakOrder(int order)
        {
            // Two peaks give OrderCount 3 and OrderUpLimit min(75, 13) = 13; twenty peaks give 20
            // and min(75, 121) = 75. InvokeOrder runs before the model is written, so it compares
            // against the old count.
            int orderCount = Math.Max(order, 3);/////最少三阶
            InvokeOrder(orderCount);
            ModelService.ST.ModalResourceData.OrderCount = orderCount;
            ModelService.ST.ModalResourceData.OrderUpLimit = Math.Min(MaxOrder, order * 6 + 1);
            ModelService.ST.ModalResourceData.ChooseFreq = peakInfo[0];
        }

        private void ClearPeakInfo()
        {
            // PeakPos is not touched here; in GetPeakInfo, the CalPeakPos call that follows
            // empties it.
            PeakInfo = null;
            PeakIndexInfo = null;
            InvokeOrder(0);
            ModelService.ST.ModalResourceData.OrderCount = 0;
            ModelService.ST.ModalResourceData.OrderUpLimit = 0;
            ModelService.ST.ModalResourceData.ChooseFreq = null;
        }

        private void InvokeOrder(int orderCount)
        {
            // Fires only on a real change, so clearing when the model is already at 0 raises
            // nothing.
            if (orderCount != ModelService.ST.ModalResourceData.OrderCount && OrderCountChanged != null)
                OrderCountChanged();
        }
        #endregion
        #endregion
    }
}
