/*
 * A chart that, in peak-selection mode, lets the user drag a horizontal bar to set a level and
 * queries the peaks above that level for the cursor range. It keeps them as parallel arrays of x
 * values, y values and indices, and publishes their count and x values to ModelData.ST. It draws a
 * marker at each peak plus the stacked MIF, sum and CMIF curves, and clicking a marker removes
 * that peak. In validation and phase modes it draws XData against YData in green instead. All
 * queries share one QueryCommand, so each caller sets its operate ID before querying and reads the
 * reply from m_wParam.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Algorithm;
using Display;
using ObdeVio;

namespace ModalAnalysis
{
    public class ModeChat : CommonChat
    {
        #region -- [User definition] --
        /// <summary>
        /// XData is the common x axis for every curve drawn here; YData pairs with it only in the
        /// validation and phase modes.
        /// </summary>
        internal double[] XData { get; set; }
        internal double[] YData { get; set; }

        /// <summary>
        /// Assigning the purpose re-queries peaks at once; GetPeakInfo does nothing unless the new
        /// purpose is SelectData.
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

        /// <summary>
        /// Holds one index per peak, in the same order as PeakInfo[0] and PeakInfo[1]; a marker
        /// click removes the same position from all three.
        /// </summary>
        internal int[] PeakIndexInfo { get; set; }
        /// <summary>
        /// Either null or two arrays: [0] holds the peak x values that go to ModelData.ST.PeakInfo,
        /// and [1] holds their y values.
        /// </summary>
        internal List<double[]> PeakInfo
        {
            get { return peakInfo; }
            set { peakInfo = value; }
        }

        /// <summary>
        /// Pixel positions of the peaks, rebuilt by CalPeakPos in PeakInfo order, so an index found
        /// by CheckPeakPos also addresses PeakInfo.
        /// </summary>
        internal List<Point> PeakPos { get; set; }

        /// <summary>
        /// Each assignment of SumData, MIFData or CMIFData repaints the parent control.
        /// </summary>
        internal double[] SumData
        {
            get { return sumData; }
            set
            {
                sumData = value;
                m_Parent.Invalidate();
            }
        }
        internal double[] MIFData
        {
            get { return mifData; }
            set
            {
                mifData = value;
                m_Parent.Invalidate();
            }
        }

        internal double[] CMIFData
        {
            get { return cmifData; }
            set
            {
                cmifData = value;
                m_Parent.Invalidate();
            }
        }
        #endregion

        #region -- [Start a Chat] --
        /// <summary>
        /// Wires a creation module to the new chart's middle data, line controllers and window,
        /// then sends a resize command with rect so the chart is laid out before it is returned.
        /// </summary>
        public static ModeChat CreateCommonChat(IntPtr hWnd, Rectangle rect)
        {
            var newChat = new ModeChat();
            newChat.SetHWnd(hWnd);

            CreateCommonModule create = new CreateCommonModule();
            create.SetHWnd(hWnd);
            create.SetMiddleData(newChat.GetMiddleData());
            create.SetListController(newChat.GetAllLineController());
            create.SetChat(newChat);

            newChat.SetCreateModule(create);

            Command cmd = new Command(OPERATE_ID.OPERATE_VIEW_RESIZE);
            cmd.m_wParam = rect;
            newChat.ReceiveOperateID(cmd);

            return newChat;
        }
        #endregion

        #region -- [Launch procedure] --
        /// <summary>
        /// Lock object for GetPeakInfo, which is reached from cursor events, drags and mouse
        /// release.
        /// </summary>
        Object obj = new Object();
        public ModeChat()
        {
            InitChatEvent();
        }

        /// <summary>
        /// Together these set the grab band of CheckRect: offsetHeight / 2 = 1, so a point counts
        /// when its Y lies between bar.Y - 1 and bar.Y + 3, whatever the bar's drawn height.
        /// </summary>
        int rectHeight = 2, offsetHeight = 2;

        /// <summary>
        /// Records what the left button grabbed (the bar, the chart through the base class, or
        /// nothing), and MouseMove branches on it.
        /// </summary>
        MouseStatus DownStatus = MouseStatus.None;
        /// <summary>
        /// One command reused for peak, y-value and cursor queries; every query overwrites m_wParam
        /// with its reply.
        /// </summary>
        QueryCommand qCmd = new QueryCommand(QUERY.QUERY_PEAKINFO);
        #endregion

        #region -- [Event] --

        private void InitChatEvent()
        {
            // Stale peaks of the previous line are dropped first, so they stay gone even when
            // GetPeakInfo returns early outside SelectData mode.
            this.ChangeParamOnActiveLineChange += delegate
            {
                PeakInfo = null;
                PeakPos = null;
                GetPeakInfo();
            };
            // The peak query depends on the cursor range, so each cursor move re-queries.
            this.EventCursorPosChanged += GetPeakInfo;
        }

        /// <summary>
        /// Checked in order: a bar grab (SelectData only), then a click on a peak marker, then the
        /// base chart's own handling.
        /// </summary>
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            bool isVisable = false;
            if (ControlPur == ControlPurpose.SelectData && CheckRect(NoniusRect(), point))
            {
                isVisable = true;
                startPoint = point;
                DownStatus = MouseStatus.NoniusRect;
            }
            else
            {
                int peakIndex = CheckPeakPos(point);
                if (peakIndex >= 0)
                {
                    // Removing a peak marker; position i is removed from PeakPos, both PeakInfo
                    // arrays and PeakIndexInfo so they stay aligned.
                    PeakPos.RemoveAt(peakIndex);

                    //去除该峰值信息中的坐标信息
                    var xOrg = peakInfo[0].ToList();
                    var yOrg = peakInfo[1].ToList();
                    var pIndex = PeakIndexInfo.ToList();
                    xOrg.RemoveAt(peakIndex);
                    yOrg.RemoveAt(peakIndex);
                    pIndex.RemoveAt(peakIndex);

                    // The shortened arrays are written back, keeping PeakInfo and PeakIndexInfo
                    // the same length as PeakPos.
                    peakInfo[0] = xOrg.ToArray();
                    peakInfo[1] = yOrg.ToArray();
                    PeakIndexInfo = pIndex.ToArray();

                    // The shared model follows the remaining peaks as GetPeakInfo sets it; with
                    // none left it is cleared.
                    if (peakInfo[0].Length > 0)
                    {
                        // For example, 2 remaining peaks give OrderCount 3 (the floor) and
                        // OrderUplimit 2 * 6 + 1 = 13; from 13 peaks upward the limit is capped at
                        // 75.
                        ModelData.ST.OrderCount = Math.Max(peakInfo[0].Length, 3);
                        ModelData.ST.OrderUplimit = Math.Min(75, peakInfo[0].Length * 6 + 1);
                        ModelData.ST.PeakInfo = peakInfo[0];
                    }
                    else
                    {
                        ClearPeakInfo();
                    }

                    m_Parent.Invalidate();
                }

                else
                {
                    // DownStatus becomes ChatRect only when the base reports a visible change, so
                    // later moves go to the base class.
                    isVisable = base.LButtonDown(point, pWnd);
                    DownStatus = isVisable ? MouseStatus.ChatRect : MouseStatus.None;
                }
            }
            return isVisable;
        }

        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            bool isVisable = false;
            // parentRect is the plot area set by GetRect; points outside it always go to the base
            // class.
            bool checkRelativePoint = this.parentRect.Contains(point);
            // Hovering over the bar only shows the resize cursor; nothing is recomputed.
            if (ControlPur == ControlPurpose.SelectData && checkRelativePoint && DownStatus == MouseStatus.None)
            {
                if (CheckRect(NoniusRect(), point))
                {
                    this.m_Parent.Cursor = Cursors.SizeNS;
                }
            }
            //不直接写点为按下状态，可减轻软件初始化运行时的负担
            else if (ControlPur == ControlPurpose.SelectData && checkRelativePoint && DownStatus == MouseStatus.NoniusRect)
            {
                // The bar moves by the vertical change since the last move, and startPoint is then
                // advanced. For example, a press at Y 100 followed by a move to 106 shifts the bar
                // 6 pixels down.
                noniusRect.Y += point.Y - this.startPoint.Y;
                this.m_Parent.Cursor = Cursors.SizeNS;
                startPoint = point;

                // Peaks are re-queried at the new level on every drag step, so the markers follow
                // the bar as it moves.
                GetPeakInfo();
                isVisable = true;
                this.m_Parent.Invalidate();
            }
            else
            {
                isVisable = base.MouseMove(point, pWnd);
                this.m_Parent.Invalidate();
            }
            return isVisable;
        }

        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            // The base class always receives the release, even when the bar was being dragged.
            bool isVisable = base.LButtonUp(point, pWnd);
            // Ending a bar drag clears startPoint and queries the peaks once more at the final
            // level.
            if (DownStatus == MouseStatus.NoniusRect)
            {
                isVisable = true;
                startPoint.X = 0;
                startPoint.Y = 0;

                //停止运动后再操作
                GetPeakInfo();
            }

            // Cleared so the next hover is treated as no grab.
            DownStatus = MouseStatus.None;
            return isVisable;
        }

        public override void DrawAllLine(Graphics graph)
        {
            // Resets the detach flag on the shared middle data before every base draw.
            if (m_MiddleData.m_bLineDetach)
            {
                m_MiddleData.m_bLineDetach = false;
            }
            base.DrawAllLine(graph);

            if (ControlPur == ControlPurpose.SelectData)
            {
                DrawChatInfo(graph);
            }
            else if (ControlPur == ControlPurpose.ModeValidate || ControlPur == ControlPurpose.ShowPhase)
            {
                var line = GetActiveLine();
                if (line != null)
                {
                    // ControlHelper.DD2DC turns the XData and YData pair into the dcomplex array
                    // that this overload takes. An active line must exist, but its data is not
                    // drawn here.
                    DrawLine(graph, ControlHelper.DD2DC(XData, YData), Color.Green.ToArgb());
                }
            }
        }
        #endregion

        #region -- [Release] --

        public override void CloseChat()
        {
            base.CloseChat();

            // Releases the parent and all peak and curve data; with qCmd set to null the chart can
            // no longer query.
            if (m_Parent != null)
            {
                m_Parent = null;
            }
            if ((peakInfo != null) && (peakInfo.Count > 0))
            {
                peakInfo.Clear();
            }
            if (qCmd != null)
            {
                qCmd.m_lParam = null;
                qCmd.m_wParam = null;
            }

            PeakIndexInfo = null;
            qCmd = null;
            peakInfo = null;
            sumData = null;
            mifData = null;
            cmifData = null;
        }

        #endregion

        #region -- [Coordinate drawing] --

        void DrawChatInfo(Graphics g)
        {
            // Recomputes the bar when it is unset or the plot width has changed, before it is
            // filled.
            NoniusRect();

            Brush brush;
            if (noniusRect.Width > 0 && noniusRect.Height > 0)
            {
                brush = new SolidBrush(GetSytleParam().ClrCursor1);
                g.FillRectangle(brush, noniusRect);
            }

            var line = GetActiveLine();
            if (line == null)
            {
                return;
            }
            // The active line's colour drives every colour below: markers, and the MIF, sum and
            // CMIF curves through left shifts of 1, 2 and 3.
            int clrValue = line.GetOriginDataCondition().m_YAxisDataCondition.GetColor();

            if (PeakPos != null && PeakPos.Count > 0)
            {
                // Marker outline uses clrValue / 10 and the fill uses its bitwise complement; each
                // marker is a 4x4 circle centred on the peak.
                Pen p = new Pen(Color.FromArgb(clrValue / 10), 2);
                SolidBrush sbrush = new SolidBrush(Color.FromArgb(~clrValue));
                foreach (var pos in PeakPos)
                {
                    g.DrawEllipse(p, pos.X - 2, pos.Y - 2, 4, 4);
                    g.FillEllipse(sbrush, pos.X - 2, pos.Y - 2, 4, 4);
                }
            }
            if (XData == null || XData.Length == 0)
            {
                return;
            }

            // The curve count is the array length divided by the x length. For example, 1536 MIF
            // values over 512 x points give 3 curves. MIF alone is drawn on an auto-fitted y axis,
            // and the CMIF count comes from ModelData.ST.InputTestNodeCount.
            DrawLine(g, XData, MIFData, MIFData != null && XData != null && XData.Length > 0 ? MIFData.Length / XData.Length : 0,
                clrValue << 1, true);
            DrawLine(g, XData, SumData, SumData != null && XData != null && XData.Length > 0 ? SumData.Length / XData.Length : 0,
                clrValue << 2, false);
            DrawLine(g, XData, CMIFData, ModelData.ST.InputTestNodeCount, clrValue << 3, false);
        }

        /// <summary>
        /// yArray must hold lineCount curves of xArray.Length points each, laid end to end; on any
        /// length mismatch nothing is drawn.
        /// </summary>
        void DrawLine(Graphics g, double[] xArray, double[] yArray, int lineCount, int colorValue, bool isResize = false)
        {
            if (yArray == null || yArray.Length == 0 || xArray.Length * lineCount != yArray.Length)
            {
                return;
            }

            double[] srcData = null;
            for (int i = 0; i < lineCount; i++)
            {
                // A single curve is used in place; otherwise curve i is copied from offset i *
                // XData.Length, which equals xArray.Length because every caller passes XData.
                if (xArray.Length == yArray.Length)
                {
                    srcData = yArray;
                }
                else
                {
                    if (null == srcData)
                    {
                        srcData = new double[xArray.Length];
                    }
                    Array.Copy(yArray, i * XData.Length, srcData, 0, srcData.Length);
                }

                srcData = ControlHelper.ResizeData(this, srcData);
                Point[] lineData = isResize ? ControlHelper.GetIPosByAutoYCoord(this, ControlHelper.DD2DC(xArray, srcData)) :
                ControlHelper.GetIPosByValue(this, ControlHelper.DD2DC(xArray, srcData));

                // Subtraction binds tighter than shift, so curve i uses (colorValue - 1) >> i:
                // curve 0 gets colorValue - 1 and curve 1 gets half of that.
                Pen pen = new Pen(Color.FromArgb(colorValue - 1 >> i));
                g.DrawLines(pen, lineData);
            }
        }

        void DrawLine(Graphics g, dcomplex[] data, int colorValue)
        {
            if (data == null || data.Length == 0)
            {
                return;
            }
            // Draws one dcomplex series in a single colour, mapped by value rather than by an
            // auto-fitted axis.
            Point[] lineData = ControlHelper.GetIPosByValue(this, data);
            Pen pen = new Pen(Color.FromArgb(colorValue));
            g.DrawLines(pen, lineData);
        }

        void CalPeakPos()
        {
            // The list is reused when it exists, and stays empty unless PeakInfo holds exactly its
            // two arrays.
            if (PeakPos == null)
            {
                PeakPos = new List<Point>();
            }
            else
            {
                PeakPos.Clear();
            }

            if (PeakInfo != null && PeakInfo.Count == 2)
            {
                PeakPos.AddRange(ControlHelper.GetIPosByValue(this, ControlHelper.DD2DC(PeakInfo[0], PeakInfo[1])));
            }
        }
        #endregion

        #region -- [Event response] --

        /// <summary>
        /// startPoint is the last mouse position during a bar drag, noniusRect is the bar in
        /// pixels, parentRect is the plot area and yValue is the data level at the bar.
        /// </summary>
        System.Drawing.Point startPoint;
        Rectangle noniusRect, parentRect;
        double yValue;

        /// <summary>
        /// 选峰页面响应尺寸变换事件
        /// </summary>
        internal void Resize()
        {
            if (ControlPur == ControlPurpose.SelectData)
            {
                // GetRect centres the bar anew, then it is moved to the pixel of the stored yValue
                // so it keeps its data level across resizes; peak markers are re-projected
                // afterwards.
                noniusRect = GetRect();
                Point[] pos = ControlHelper.GetIPosByValue(this, new dcomplex[] { new dcomplex() { re = 0, im = yValue } });
                if (pos != null && pos.Length > 0)
                {
                    noniusRect.Y = pos[0].Y;
                }

                CalPeakPos();
                m_Parent.Invalidate();
            }
        }

        internal void Reset()
        {
            // Peak data is cleared through PeakInfo and curve assignments repaint; PeakPos and
            // PeakIndexInfo keep their values.
            XData = null; PeakInfo = null; SumData = null; MIFData = null; CMIFData = null;
        }
        #endregion

        #region -- [Internal call] --

        /// <summary>
        /// 获取基准线矩形
        /// 检测到坐标尺寸变化时重新计算矩形及对应y轴数值
        /// </summary>
        Rectangle NoniusRect()
        {
            // Only a never-set rectangle (0 x 0) or a change in plot width triggers a rebuild; a
            // height-only change keeps the old bar.
            if ((noniusRect.Width == 0 && noniusRect.Height == 0) || parentRect.Width != noniusRect.Width)
            {
                noniusRect = GetRect();
                GetYValue();
            }
            return noniusRect;
        }

        #region -- [Click validation] --
        /// <summary>
        /// 检测峰值坐标点
        /// </summary>
        int CheckPeakPos(Point p)
        {
            // A hit needs the click within one pixel of a marker centre on both axes (a 3x3
            // square); the first match wins and -1 means no hit.
            if (PeakPos == null || PeakPos.Count == 0)
            {
                return - 1;
            }
            int i, peakIndex = -1;
            for (i = 0; i < PeakPos.Count; i++)
            {
                if (p.X >= PeakPos[i].X - 1 && p.X <= PeakPos[i].X + 1)
                {
                    if (p.Y >= PeakPos[i].Y - 1 && p.Y <= PeakPos[i].Y + 1)
                    {
                        peakIndex = i;
                        break;
                    }
                }
            }
            return peakIndex;
        }
        bool CheckRect(Rectangle rect, Point p, bool isZoomIn = false)
        {
            // The band ignores rect.Height and uses rectHeight and offsetHeight instead.
            return p.X >= rect.X && p.X <= rect.X + rect.Width
                && p.Y >= rect.Y - offsetHeight / 2 && !(p.Y > rect.Y + rectHeight + offsetHeight / 2);
        }
        #endregion

        /// <summary>
        /// 首次选取选取频率基准点给出实际的频率点
        /// </summary>
        public void GetPeakInfo(object sender = null, CursorPosChangedArgs e = null)
        {
            // Outside SelectData nothing changes, not even stored peaks.
            if (ControlPur != ControlPurpose.SelectData)
            {
                return;
            }
            lock (obj)
            {
                // yValue is read from the bar's current pixel and is NaN when there is no active
                // line or the query fails.
                yValue = GetYValue();
                CURSOR cInfo = GetCursorInfo();
                // Continues only with zero or two cursors; any other count leaves existing peaks
                // untouched.
                if (cInfo == null || (cInfo.GetCursorCount() != 0 && cInfo.GetCursorCount() != 2))
                {
                    return;
                }
                if (cInfo != null)
                {
                    // Input is the cursor info plus the level as a float; on success m_wParam
                    // holds three float arrays: x values, y values and indices.
                    qCmd.m_OperateID = QUERY.QUERY_PEAKINFO;
                    qCmd.m_wParam = cInfo;
                    qCmd.m_lParam = (float)yValue;

                    if (Query(qCmd))
                    {
                        var temp = qCmd.m_wParam as List<float[]>;
                        // No more than 75 peaks are kept.
                        int len = Math.Min(75, temp[0].Length);
                        if (len > 0)
                        {
                            PeakInfo = new List<double[]>();

                            //峰太多将影响函数运行的性能
                            int tmp = temp[1].Count();
                            // With more than 75 peaks, all three arrays are sorted together by
                            // descending y value and the first 75 are kept, so 100 peaks keep the
                            // 75 highest, ordered by height; otherwise the reply order is kept.
                            if (temp[0].Length > len)
                            {
                                float tmpF;
                                for (var i = 0; i < tmp - 1; i++)
                                {
                                    for (var j = i + 1; j < tmp; j++)
                                    {
                                        if (temp[1][i] < temp[1][j])
                                        {
                                            tmpF = temp[0][j];
                                            temp[0][j] = temp[0][i];
                                            temp[0][i] = tmpF;
                                            tmpF = temp[1][j];
                                            temp[1][j] = temp[1][i];
                                            temp[1][i] = tmpF;

                                            tmpF = temp[2][j];
                                            temp[2][j] = temp[2][i];
                                            temp[2][i] = tmpF;
                                        }
                                    }
                                }
                                double[] ds = new double[len];
                                Array.Copy(temp[0], ds, len);
                                PeakInfo.Add(ds);
                                ds = new double[len];
                                Array.Copy(temp[1], ds, len);
                                PeakInfo.Add(ds);

                                float[] fDs = new float[len];
                                Array.Copy(temp[2], fDs, len);
                                PeakIndexInfo = ExtFun.ToInt(fDs);
                                fDs = null;
                            }
                            else
                            {
                                PeakInfo.Add(ExtFun.ToDouble(temp[0]));
                                PeakInfo.Add(ExtFun.ToDouble(temp[1]));

                                PeakIndexInfo = ExtFun.ToInt(temp[2]);
                            }
                            temp = null;

                            // For example, 10 peaks give OrderCount 10 and OrderUplimit min(75,
                            // 61) = 61.
                            ModelData.ST.OrderCount = Math.Max(len, 3);
                            ModelData.ST.OrderUplimit = Math.Min(75, len * 6 + 1);
                            ModelData.ST.PeakInfo = peakInfo[0];
                        }
                        else
                        {
                            // An empty reply or a failed query also clears the shared model
                            // values.
                            ClearPeakInfo();
                        }
                    }
                    else
                    {
                        ClearPeakInfo();
                    }
                    // Runs in every outcome, so markers are emptied when peaks are cleared.
                    CalPeakPos();
                }
            }
        }

        double GetYValue()
        {
            var line = GetActiveLine();
            if (line == null || line.GetLineArea() == null)
            {
                return double.NaN;
            }

            // GetRect writes noniusRect itself, so its return value is not needed here.
            if (noniusRect.Width == 0 || noniusRect.Height == 0)
            {
                GetRect();
            }

            // Converts the bar's pixel Y into a y-axis value for the active line; the result also
            // updates the yValue field.
            qCmd.m_OperateID = QUERY.QUERY_POSYAXISVALUE;
            qCmd.m_wParam = noniusRect.Y;
            qCmd.m_nLineIndex = line.GetLineArea().GetLineIndex();
            if (Query(qCmd))
            {
                yValue = (double)qCmd.m_wParam;
            }
            else
            {
                yValue = double.NaN;
            }
            return yValue;
        }

        CURSOR GetCursorInfo()
        {
            qCmd.m_OperateID = QUERY.QUERY_CURSORINFO;
            // Null when the query fails or the reply is not a CURSOR.
            return Query(qCmd) ? qCmd.m_wParam as CURSOR : null;
        }

        Rectangle GetRect()
        {
            // With no active line the previous rectangle is returned unchanged.
            var line = GetActiveLine();
            if (line != null)
            {
                var area = line.GetLineArea();
                int top = area.GetFGraphTop(), bottom = area.GetFGraphBottom(), left = area.GetFGraphLeft(), right = area.GetFGraphRight();
                noniusRect.X = left; noniusRect.Width = right - left;
                // The bar spans the whole plot width at (bottom - rectHeight) / 2, so bottom 402
                // gives Y 200; its height comes from the style's BoldCursor1.
                noniusRect.Y = (bottom - rectHeight) / 2; noniusRect.Height = GetSytleParam().BoldCursor1;

                parentRect = new Rectangle(left, top, noniusRect.Width, bottom - top);
            }
            return noniusRect;
        }

        void ClearPeakInfo()
        {
            // Resets both local peak data and the orders published to ModelData.ST.
            PeakInfo = null;
            PeakIndexInfo = null;

            ModelData.ST.OrderCount = 0;
            ModelData.ST.OrderUplimit = 0;
            ModelData.ST.PeakInfo = null;
        }
        #endregion
        private ControlPurpose controlPur;
        private List<double[]> peakInfo;
        private double[] sumData;
        private double[] mifData;
        private double[] cmifData;
    }
}
