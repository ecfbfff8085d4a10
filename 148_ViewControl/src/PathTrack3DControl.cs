/*
 * Hosts a WPF 3D chart and turns the view model's section geometry into chart input: one red point
 * curve per section, optional centre and envelope lines, and axis bounds with X and Y padded by
 * ten percent of their span. Two paths drive drawing. While m_IsAnalysis is set, Render(index,
 * pos) runs from the chat's anchor-line changes, from InitControl and LoadLayOut, and from
 * view-model change events, which reuse the last stored index and position. Otherwise a
 * System.Threading.Timer rebuilds geometry every 500 ms unless the view model reports IsAnalysis.
 * Attach subscribes seven view-model events, Dettach removes them, and CloseChat stops the timer
 * before releasing and detaching the model.
 */
namespace ViewControl
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Media;
    using System.Xml;

    /// <summary>
    /// 显示控件类实现
    /// </summary>
    public class PathTrack3DControl : WpfControl
    {
        /// <summary>
        /// Current view model; set by Attach and cleared to null by Dettach, so the timer tick
        /// copies it before use.
        /// </summary>
        private PathTrack3DViewModel m_viewModel;

        public PathTrack3DControl(PathTrack3DViewModel viewModel)
        {
            this.Width = 640;
            this.Height = 480;
            
            // Content must implement IChartDraw; otherwise Chart3D yields null and every render
            // returns early.
            Content = new Viewer3DChart();
            Attach(viewModel);

            // Created without a schedule; Change(0, 500) fires the first tick at once and then
            // every 500 ms.
            m_viewer3DTimer = new System.Threading.Timer(OnViewer3DTimer_Tick);
            m_viewer3DTimer.Change(0, 500);
        }

        /// <summary>
        /// The timer is disposed first so no new tick starts; a tick already running keeps its own
        /// reference to the view model, so detaching it here does not break that tick.
        /// </summary>
        public override void CloseChat()
        {
            if (m_viewer3DTimer != null)
            {
                m_viewer3DTimer.Dispose();
                m_viewer3DTimer = null;
            }
            if (m_viewModel != null)
            {
                // Release runs before Dettach because Dettach sets m_viewModel to null.
                m_viewModel.Release();
            }
            // Dettach works on the field, not its argument: it unsubscribes the handlers and
            // clears the reference.
            Dettach(m_viewModel);
            
            base.CloseChat();
        }
        
        public override void InitControl(bool bLoadLayOut)
        {
            base.InitControl(bLoadLayOut);
            // Once the base control is set up, draws the current yellow-line instant when in
            // analysis mode.
            ForceRefresh();
        }


        private void ForceRefresh()
        {
            // Outside analysis mode the timer does the drawing, so nothing happens here.
            if (m_IsAnalysis)
            {
                int nYellowTime;
                double pdBeginTime;
                double pdEndTime;
                // The first output is used as the instant index and the yellow line position as
                // pos; the begin and end times are discarded.
                m_DataPreView.GetAllTimeArea(out nYellowTime, out pdBeginTime, out pdEndTime);
                double dbYellowLinePos = m_DataPreView.GetYellowLinePos();
                Render(nYellowTime, dbYellowLinePos);
            }
        }


        #region 属性

        /// <summary>
        /// Null when Content is not an IChartDraw.
        /// </summary>
        private IChartDraw Chart3D { get { return Content as IChartDraw; } }

        #endregion

        #region 控制

        private void Attach(PathTrack3DViewModel viewModel)
        {
            // The previous model is detached first, so handlers are never subscribed to two
            // models; a null argument leaves the control detached.
            Dettach(m_viewModel);
            if (viewModel != null)
            {
                m_viewModel = viewModel;

                m_viewModel.LayoutChanged += OnLayoutChanged;
                m_viewModel.SelectedPhaseItemChanged += OnSelectedPhaseItemChanged;
                m_viewModel.SelectedSurfaceNumberChanged += OnSelectedSurfaceItemChanged;
                m_viewModel.CenterPathVisibleChanged += OnCenterPathVisibleChanged;
                m_viewModel.BadePathVisibleChanged += OnBadePathVisibleChanged;
                m_viewModel.SignalSetChanged += OnSignalSetChanged;
                m_viewModel.RunChanged += OnRunChanged;
            }
        }

        private void Dettach(PathTrack3DViewModel viewModel)
        {
            if (m_viewModel != null)
            {
                m_viewModel.LayoutChanged -= OnLayoutChanged;
                m_viewModel.SelectedPhaseItemChanged -= OnSelectedPhaseItemChanged;
                m_viewModel.SelectedSurfaceNumberChanged -= OnSelectedSurfaceItemChanged;
                m_viewModel.CenterPathVisibleChanged -= OnCenterPathVisibleChanged;
                m_viewModel.BadePathVisibleChanged -= OnBadePathVisibleChanged;
                m_viewModel.SignalSetChanged -= OnSignalSetChanged;
                m_viewModel.RunChanged -= OnRunChanged;
                m_viewModel = null;
            }
        }


        System.Threading.Timer m_viewer3DTimer;

        int m_nIntantIndex;
        double m_pos;
        /// <summary>
        /// Stores the index and position so the change handlers can redraw the same instant;
        /// m_viewModel must be attached, as it is used without a check.
        /// </summary>
        public void Render(int nIntantIndex, double pos)
        {
            m_nIntantIndex = nIntantIndex;
            m_pos = pos;
            var geometryData = m_viewModel.BuildGeometry(m_nIntantIndex, m_pos);
            Render(geometryData, Chart3D, m_viewModel);
        }

        public override bool LoadLayOut(System.Xml.XmlNode node, int containerHeight, int containerWidth)
        {
            // Redraws once the base has applied the layout, so restored settings show at once in
            // analysis mode.
            var rtn = base.LoadLayOut(node, containerHeight, containerWidth);
            ForceRefresh();
            return rtn;
        }

        void OnViewer3DTimer_Tick(object stateInfo)
        {
            // The field is read once, and the local copy serves both the check and the build.
            var viewModel = m_viewModel;
            if (viewModel == null || viewModel.IsAnalysis)
            {
                //如果是分析模式，就直接退出
                return;
            }
            // The timer path does not use the stored m_nIntantIndex and m_pos; it passes -1 as the
            // index.
            var geometryData = viewModel.BuildGeometry(-1);
            Render(geometryData, Chart3D, viewModel);
        }

        /// <summary>
        /// Converts the section arrays into chart input and draws them; a null chart skips drawing
        /// entirely.
        /// </summary>
        void Render(ISectionData3D[] geometryData, IChartDraw chart3D, PathTrack3DViewModel viewModel)
        {
            if (chart3D == null)
            {
                return;
            }

            // Null or empty geometry draws an empty chart on a unit range instead.
            if (geometryData == null || geometryData.Length == 0)
            {
                this.RenderNoSection(chart3D);
                return;
            }

            List<SectionData> data = new List<SectionData>(geometryData.Length);
            List<SectionLine> lines = new List<SectionLine>(geometryData.Length);
            CoordRange coordRange = new CoordRange();
            // Bounds are computed over all sections before the point lists are built.
            this.__SetBoundary(geometryData, ref coordRange);

            for (int n = 0; n < geometryData.Length; n++)
            {
                SectionData da = new SectionData();
                da.ID = geometryData[n].ID;
                da.Color = Colors.Red;
                List<D3DPoint> pointlist = new List<D3DPoint>(geometryData[n].Curve.Count);
                foreach (var item in geometryData[n].Curve)
                {
                    D3DPoint dp = new D3DPoint();
                    // Elements 0, 1 and 2 become X, Y and Z, so each curve point needs at least
                    // three elements.
                    dp.X = item[0];
                    dp.Y = item[1];
                    dp.Z = item[2];
                    pointlist.Add(dp);
                }
                da.Data = pointlist;
                data.Add(da);
            }

            ///中心路径
            if (viewModel.CenterPathVisible)
            {
                SectionLine line = new SectionLine();
                line.PointColor = Colors.Red;
                line.LineColor = Colors.Purple;
                List<D3DPoint> pointlist = new List<D3DPoint>(geometryData.Length);
                for (int n = 0; n < geometryData.Length; n++)
                {
                    D3DPoint dp = new D3DPoint();
                    dp.X = geometryData[n].Center[0];
                    dp.Y = geometryData[n].Center[1];
                    dp.Z = geometryData[n].Center[2];
                    pointlist.Add(dp);
                }
                line.Data = pointlist;
                lines.Add(line);
            }

            ///包络路径
            if (viewModel.BadePathVisible)
            {
                SectionLine line = new SectionLine();
                line.PointColor = Colors.Green;
                line.LineColor = Colors.Green;
                List<D3DPoint> pointlist = new List<D3DPoint>(geometryData.Length);
                for (int n = 0; n < geometryData.Length; n++)
                {
                    D3DPoint dp = new D3DPoint();
                    dp.X = geometryData[n].Start[0];
                    dp.Y = geometryData[n].Start[1];
                    dp.Z = geometryData[n].Start[2];
                    pointlist.Add(dp);
                }
                line.Data = pointlist;
                lines.Add(line);
            }

            // lines is empty when both path flags are off; data always has one entry per section.
            chart3D.Draw(data, lines, coordRange);
        }

        /// <summary>
        /// Draws no sections or lines on a 0..1 range on every axis, with one Z part labelled "1".
        /// </summary>
        void RenderNoSection(IChartDraw chart3D)
        {
            CoordRange coordRange = new CoordRange();
            coordRange.XMax = 1;
            coordRange.XMin = 0;
            coordRange.YMax = 1;
            coordRange.YMin = 0;
            coordRange.ZMax = 1;
            coordRange.ZMin = 0;
            coordRange.ZParts = 1;
            coordRange.ZTexts = new string[] { "1" };
            chart3D.Draw(null, null, coordRange);
        }

        /// <summary>
        /// Finds the min and max of every curve point, labels Z with section IDs, pads X and Y, and
        /// keeps Z from collapsing.
        /// </summary>
        private void __SetBoundary(ISectionData3D[] geometryData, ref CoordRange range)
        {
            // Starting at the opposite extremes lets the first point set both bounds;
            // float.MinValue is the most negative float.
            range.XMin = float.MaxValue;
            range.XMax = float.MinValue;
            range.YMin = float.MaxValue;
            range.YMax = float.MinValue;
            range.ZMin = float.MaxValue;
            range.ZMax = float.MinValue;
            // One part per gap between sections, e.g. 4 sections give 3 parts; it is raised to at
            // least 1 below.
            range.ZParts = geometryData.Length - 1;
            List<string> zTexts = new List<string>(geometryData.Length);

            foreach (var item in geometryData)
            {
                // One Z label per section, in array order.
                zTexts.Add(item.ID.ToString());
                foreach(var p in item.Curve)
                {
                    float x = p[0];
                    float y = p[1];
                    float z = p[2];
                    if (x < range.XMin) range.XMin = (float)x;
                    if (x > range.XMax) range.XMax = (float)x;
                    if (y < range.YMin) range.YMin = (float)y;
                    if (y > range.YMax) range.YMax = (float)y;
                    if (z < range.ZMin) range.ZMin = (float)z;
                    if (z > range.ZMax) range.ZMax = (float)z;
                }
            }
            range.ZTexts = zTexts.ToArray();

            {
                // E.g. X from 2 to 12 has span 10, pad 1, and becomes -1? No: it becomes 1 to 13.
                float value = GetLineMaxMin(range.XMax, range.XMin);
                range.XMax += value;
                range.XMin -= value;

                value = GetLineMaxMin(range.YMax, range.YMin);
                range.YMax += value;
                range.YMin -= value;

                // Z gets no padding; equal Z bounds are widened by 1 so the range is never zero.
                if (range.ZMin == range.ZMax)
                {
                    range.ZMax = range.ZMin + 1;
                }

                // A single section gives 0 parts, raised to 1.
                if (range.ZParts < 1)
                {
                    range.ZParts = 1;
                }
            }
        }

        /// <summary>
        /// Returns a tenth of the span; when the span is below 1e-10 it returns a tenth of |max|,
        /// or 0.1 if max is also near zero. E.g. max = min = 5 gives 0.5, so the range becomes
        /// 4.5..5.5, and max = min = 0 gives -0.1..0.1.
        /// </summary>
        public float GetLineMaxMin(float dbMax, float dbMin)
        {
            double ret = Math.Abs(dbMax - dbMin) * 0.1;
            if (Math.Abs(dbMax - dbMin) < 0.0000000001)
            {
                if (Math.Abs(dbMax) < 0.0000000001)
                {
                    ret = 0.1;
                }
                else
                {
                    ret = Math.Abs(dbMax) * 0.1;
                }
            }

            return (float)ret;
        }
        #endregion


        #region 响应的变化
        /// <summary>
        /// The direction change is applied at once, whatever the mode.
        /// </summary>
        private void OnLayoutChanged(bool isHorizontal)
        {
            if (Chart3D != null)
            {
                ChartDirection direction = isHorizontal ? ChartDirection.Horizontal : ChartDirection.Vertical;
                Chart3D.ChangeDirection(direction);
            }
        }

        /// <summary>
        /// This handler and those below redraw only in analysis mode, using the stored index and
        /// position; otherwise the next timer tick rebuilds with the current settings.
        /// </summary>
        private void OnSelectedPhaseItemChanged(string phaseItem)
        {
            if (m_IsAnalysis)
            {
                Render(m_nIntantIndex, m_pos);
            }
        }

        private void OnSelectedSurfaceItemChanged(int surfaceItem)
        {
            if (m_IsAnalysis)
            {
                Render(m_nIntantIndex, m_pos);
            }
        }

        private void OnCenterPathVisibleChanged(bool visible)
        {
            if (m_IsAnalysis)
            {
                Render(m_nIntantIndex, m_pos);
            }
        }

        private void OnBadePathVisibleChanged(bool visible)
        {
            if (m_IsAnalysis)
            {
                Render(m_nIntantIndex, m_pos);
            }
        }

        private void OnSignalSetChanged()
        {
            if (m_IsAnalysis)
            {
                Render(m_nIntantIndex, m_pos);
            }
        }

        /// <summary>
        /// A run change follows the same rule as the other handlers.
        /// </summary>
        private void OnRunChanged()
        {
            if (m_IsAnalysis)
            {
                Render(m_nIntantIndex, m_pos);
            }
        }
        #endregion
    }
}
