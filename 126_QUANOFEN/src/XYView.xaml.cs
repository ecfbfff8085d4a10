/*
 * Plots a set of View series as 3D lines and dots inside a viewport, with a 2D axis frame, grid
 * lines and scale labels laid over it. Data values are mapped linearly from the data limits
 * MinX..MaxY into a scene rectangle vStartX..vEndY, which SizeChanged derives from the control
 * size, the camera distance and a fixed pixel margin. Refresh is the central path: it recomputes
 * limits from visible, loaded points, rebuilds labels and grid, then reloads every visible line. A
 * view's DataChanged reloads only that line against the existing limits.
 */
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Linq;
using ObdeVio;

namespace QUANOFEN
{
    public partial class XYView : UserControl
    {
        /// <summary>
        /// Views in list order; AddLine puts the newest first.
        /// </summary>
        List<View> views = new List<View>(10);
        /// <summary>
        /// Width of the visible scene in world units, set in the constructor to twice the camera's
        /// Z distance.
        /// </summary>
        double viewSpan;
        /// <summary>
        /// Pixel margin around the plot area: 60 left, 50 top, 60 right, 30 bottom.
        /// </summary>
        Thickness chartMargin = new Thickness(60, 50, 60, 30);
        double width;//控件的宽度
        double height;//控件的高度
        /// <summary>
        /// Pixels per world unit across the width; yRate below is the same for the height.
        /// </summary>
        double xRate;
        double yRate;
        /// <summary>
        /// Plot margins converted from pixels to world units.
        /// </summary>
        double spLeft;
        double spRight;
        double spTop;
        double spBottom;
        /// <summary>
        /// Scene rectangle, in world units, into which data points are mapped.
        /// </summary>
        double vStartX;
        double vEndX;
        double vStartY;
        double vEndY;
        /// <summary>
        /// Data limits used before any series supplies its own, and kept whenever no visible point
        /// exists.
        /// </summary>
        double minX = -10000;
        double maxX = 10000;
        double minY = -10000;
        double maxY = 10000;
        #region 属性
        Brush frameBrush = Brushes.Black;
        bool isMenuEnable = true;
        bool isShowGrid = true;
        bool isContinuum = true;
        public XYView()
        {
            InitializeComponent();
            //初始化视窗跨度
            viewSpan = 2 * camera.Position.Z;
            this.SizeChanged += ScheduleView_SizeChanged;
        }
        /// <summary>
        /// 控件大小改变事件
        /// </summary>
        void ScheduleView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            canvasScale.Children.Clear();
            width = this.ActualWidth;
            height = this.ActualHeight;
            xRate = width / viewSpan;
            yRate = height / viewSpan;



            // Example: width 800, height 400 and viewSpan 20 give xRate 40 and yRate 20; spLeft is
            // 20 * 60 / 800 = 1.5, so X runs from -8.5 to 8.5.
            spLeft = (viewSpan * chartMargin.Left) / width;
            spRight = (viewSpan * chartMargin.Right) / width;
            spTop = (viewSpan * chartMargin.Top) / height;
            spBottom = (viewSpan * chartMargin.Bottom) / height;

            vStartX = -viewSpan / 2 + spLeft;
            vEndX = viewSpan / 2 - spRight;
            // The yRate / xRate factor expresses vertical bounds in the same units as X.
            // Continuing the example, spBottom 1.5 gives (-10 + 1.5) * 0.5 = -4.25, and -4.25 * 40
            // = -170 pixels from centre, exactly the 30-pixel bottom margin on a 400-pixel height.
            vStartY = (-viewSpan / 2 + spBottom) * yRate / xRate;
            vEndY = (viewSpan / 2 - spTop) * yRate / xRate;
            Refresh();



        }
        /// <summary>
        /// 当点删除事件
        /// </summary>
        void dot_Deleted(object sender, System.Windows.RoutedEventArgs e)
        {
            Dot dot = sender as Dot;
            if (dot != null)
            {
                // The deleted point, not this control, is passed as the sender of PointDeleted.
                OnPointDeleted(dot.Source);
                Point p = dot.Source.Point;
              
                // The limits can change only if the removed point lay on one of them, so only then
                // is a full refresh run.
                if (p.X == MaxX || p.X == MinX || p.Y == MaxY || p.Y == MinY)
                {
                    Refresh();
                }
                
            }
        }
        /// <summary>
        /// When true, Refresh leaves MinY and MaxY as last set, so the Y axis keeps a fixed range.
        /// </summary>
        public bool IsFrozenY { get; set; }
        /// <summary>
        /// 刷线视图
        /// </summary>
        public void Refresh()
        {
            // Before the first SizeChanged, the rates and scene bounds are not computed yet, so
            // nothing is drawn.
            if (height <= 0 || width <= 0)
                return;
            // Limits must be recomputed first, because both the scales and LoadLine map through
            // MinX, MaxX, MinY and MaxY.
            ResetLimit();
            canvasScale.Children.Clear();
            // All dot containers leave the scene here; LoadLine adds back those it rebuilds.
            mvDots.Children.Clear();

            double viewW = this.canvasScaleLines.ActualWidth;
            double viewH = this.canvasScaleLines.ActualHeight;
            ReloadXScale(viewW, viewH);
            ReloadYScale( viewW, viewH);
            ReloadAxis( viewW, viewH);

            foreach (var view in views)
            {

                if (view.IsVisible)
                {
                    LoadLine(view, vStartX, vEndX, vStartY, vEndY);
                    // 1 / xRate world units equals one pixel on screen.
                    view.Line.Thickness = 1 / xRate;
                    // The handler is detached first, so each view holds it only once.
                    view.DataChanged -= view_DataChanged;
                    view.DataChanged += view_DataChanged;
                }
                else
                {
                    view.DataChanged -= view_DataChanged;
                    // A hidden view keeps its Line3D in the viewport but collapses it to a
                    // zero-length segment at the origin, and its dots are not re-added.
                    view.Line.Point3Ds = new Point3DCollection() { default(Point3D), default(Point3D) };
                }
            }
        }
        private void view_DataChanged(object v, RoutedEventArgs e)
        {
            View t = v as View;
            // The container is detached first because LoadLine adds it back to mvDots, and a
            // visual can have only one parent.
            mvDots.Children.Remove(t.DotContainer);
            LoadLine(t, vStartX, vEndX, vStartY, vEndY);
        }
        /// <summary>
        /// 加载线段（view，视图对象，data数据源，minX屏幕起点x，maxx屏幕终点x，miyn屏幕起点y，maxy屏幕终点y）
        /// </summary>
        void LoadLine(View view, double minX, double maxX, double minY, double maxY)
        {
            // The parameters minX..maxY are scene bounds and shadow the fields, while the
            // upper-case MinX..MaxY are data limits. Each coordinate maps as min + (max - min) *
            // (value - Min) / (Max - Min); for example, X = 5 with data 0..10 and scene -8.5..8.5
            // gives 0.
            int dotCount = view.SourceData.Count;
            Point3DCollection ppc = new Point3DCollection();
            view.DotContainer.Children.Clear();

            switch (view.ViewType)
            {
                // Emits one pair of points per consecutive data pair, 2(n - 1) points for n
                // points; this type ignores UnLoadIndexs and draws no dots.
                case ViewType.Line:
                    for (int di = 1; di < dotCount; di++)
                    {
                        double v = minX + (maxX - minX) * (view.SourceData[di - 1].Point.X - MinX) / (MaxX - MinX);
                        double x = minY + (maxY - minY) * (view.SourceData[di - 1].Point.Y - MinY) / (MaxY - MinY);
                        ppc.Add(new Point3D(v, x, 0));
                        v = minX + (maxX - minX) * (view.SourceData[di].Point.X - MinX) / (MaxX - MinX);
                        x = minY + (maxY - minY) * (view.SourceData[di].Point.Y - MinY) / (MaxY - MinY);
                        ppc.Add(new Point3D(v, x, 0));
                    }
                    break;
                case ViewType.LineSeton:
                // A dot radius of 5 pixels, expressed in world units.
                double radius=5/xRate;
                DataPoint dp = new DataPoint();
                 Point3D p = new Point3D();
                                 
                    // In continuum mode each loaded point is joined to the next loaded one,
                    // bridging any skipped indices; otherwise a skipped index leaves a gap.
                    if (IsContinuum)
                    {
                        for (int di = 0; di < dotCount; di++)
                        {
                            if (view.UnLoadIndexs.Contains(di))
                            {
                                continue;
                            }                            
                            dp = view.SourceData[di];
                            double v = minX + (maxX - minX) * (view.SourceData[di].Point.X - MinX) / (MaxX - MinX);
                            double x = minY + (maxY - minY) * (view.SourceData[di].Point.Y - MinY) / (MaxY - MinY);
                            p = new Point3D(v, x, 0);                          
                            ppc.Add(p);
                            Dot dot = new Dot(IsMenuEnable) { Parent = view, Fill = view.Color, Center = p, Radius = radius, Source = dp };                            
                            view.DotContainer.Children.Add(dot.Model);
                            dot.Deleted += dot_Deleted;
                            int nextIndex = di + 1;
                            // Steps over unloaded indices so the segment runs to the next loaded
                            // point; if none follows, only the start point is added.
                            while (view.UnLoadIndexs.Contains(nextIndex))
                            {
                                nextIndex++;
                            }
                            if (nextIndex < dotCount)
                            {
                                v = minX + (maxX - minX) * (view.SourceData[nextIndex].Point.X - MinX) / (MaxX - MinX);
                                x = minY + (maxY - minY) * (view.SourceData[nextIndex].Point.Y - MinY) / (MaxY - MinY);
                                p = new Point3D(v, x, 0);
                                ppc.Add(p);
                            }
                        }
                    }
                    else
                    {
                        // Example with indices 0..4 and index 2 unloaded: 0 adds p0,p1; 1 adds
                        // p1,p2; 2 removes p1,p2; 3 adds p3,p4; 4 adds p4 and, being last, removes
                        // it again. This leaves the segments p0-p1 and p3-p4.
                        List<Point3D> ppp = new List<Point3D>();
                            for (int di = 0; di < dotCount; di++)
                            {
                                dp = view.SourceData[di];

                                // When a point is skipped right after a loaded one, the last two
                                // points are removed, namely the segment just started toward the
                                // skipped point.
                                if (view.UnLoadIndexs.Contains(di))
                                {
                                    int points = ppc.Count;
                                    if (points > 0 && (!view.UnLoadIndexs.Contains(di - 1)))
                                    {
                                        ppc.RemoveAt(points - 1);
                                        ppc.RemoveAt(points - 2);
                                    }
                                    continue;
                                }

                                double v = minX + (maxX - minX) * (view.SourceData[di].Point.X - MinX) / (MaxX - MinX);
                                double x = minY + (maxY - minY) * (view.SourceData[di].Point.Y - MinY) / (MaxY - MinY);
                                p = new Point3D(v, x, 0);
                                ppc.Add(p);
                                ppp.Add(p);

                                Dot dot = new Dot(IsMenuEnable) { Parent = view, Fill=view.Color, Center = p, Radius = radius, Source = dp };                                
                                view.DotContainer.Children.Add(dot.Model);

                                dot.Deleted += dot_Deleted;



                                if (di < dotCount - 1)
                                {
                                    v = minX + (maxX - minX) * (view.SourceData[di + 1].Point.X - MinX) / (MaxX - MinX);
                                    x = minY + (maxY - minY) * (view.SourceData[di + 1].Point.Y - MinY) / (MaxY - MinY);
                                    p = new Point3D(v, x, 0);
                                    ppc.Add(p);
                                }
                                else
                                {
                                    // The last point has no successor, so the single point just
                                    // added is taken back to keep the list in pairs.
                                    ppc.RemoveAt(ppc.Count - 1);
                                }

                            }
                        }

                        // Only this view type puts its dots into the scene.
                        mvDots.Children.Add(view.DotContainer);

                        
                        break;
                    default:
                    break;
            }
            //线段可视化对象
            view.Line.Point3Ds = ppc;
        }
        /// <summary>
        /// 绘制坐标轴框线
        /// </summary>
        private void ReloadAxis(double viewW, double viewH)
        {
            double spaceX = 2;
            double spaceY = 2;

            // Draws an L-shaped frame: the left edge from 2 pixels above the top down to the
            // bottom, then the bottom edge to 2 pixels past the right. For example, 680 by 320
            // gives M0,-2 0,320 682,320.
            string datastr = string.Format("M0,{0} 0,{1} {2},{1}", -spaceY, viewH, viewW + spaceX);
            pathAxisFrame.Data = Geometry.Parse(datastr);
        }
        /// <summary>
        /// 重绘X轴
        /// </summary>

        private void ReloadXScale(double viewW, double viewH)
        {
            //确定多少个刻度
            double count = viewW / 100;
            // About one tick per 100 pixels, truncated and capped at 10; for example, 680 pixels
            // gives 6 intervals and 7 labels.
            count = count > 10 ? 10 : (int)count;


            double step = (MaxX - MinX) / count;
            // Tick spacing comes from the control width minus the margins, while grid lines are
            // drawn in the coordinates of the grid canvas.
            double scaleSpan = (width - chartMargin.Left - chartMargin.Right) / count;

            string datastr = string.Empty;
            for (int i = 0; i < count + 1; i++)
            {
                TextBlock scaleText = new TextBlock();
                scaleText.Style = this.Resources["XScaleStyle"] as Style;
                scaleText.Text = (MinX + i * step).ToStringEx(3, "f");

                // Labels are shifted right by half the left margin, 30 pixels.
                Canvas.SetLeft(scaleText, i * scaleSpan + chartMargin.Left / 2);
                canvasScale.Children.Add(scaleText);


                // One vertical grid line per tick, each a separate M subpath.
                datastr += string.Format("M{0},0 {0},{1}", i * scaleSpan, viewH);
            }

            pathXScaleLines.Data = Geometry.Parse(datastr);
        }
        /// <summary>
        /// 绘制Y轴
        /// </summary>
        private void ReloadYScale(double viewW, double viewH)
        {
            //确定多少个刻度
            double count = viewH / 100;
            // Same tick rule as the X axis, based on the grid canvas height.
            count = count > 10 ? 10 : (int)count;


            double step = (MaxY - MinY) / count;
            double scaleSpan = (height - chartMargin.Top - chartMargin.Bottom) / count;

            string datastr = string.Empty;
            for (int i = 0; i < count + 1; i++)
            {
                TextBlock scaleText = new TextBlock();
                scaleText.Style = this.Resources["YScaleStyle"] as Style;
                scaleText.Text = (MinY + i * step).ToStringEx(3, "f");

                // Labels stack upward from 24 pixels above the bottom of the label canvas, while
                // the grid lines are measured from the top of the grid canvas.
                Canvas.SetBottom(scaleText, i * scaleSpan + 24);
                canvasScale.Children.Add(scaleText);
                datastr += string.Format("M0,{0} {1},{0}", i * scaleSpan, viewW);
            }

            pathYScaleLines.Data = Geometry.Parse(datastr);
        }
        /// <summary>
        /// 重新计算界限
        /// </summary>
        private void ResetLimit()
        {
            double tempMinX = double.MaxValue;
            double tempMinY = double.MaxValue;
            double tempMaxX = double.MinValue;
            double tempMaxY = double.MinValue;

            foreach (var view in views)
            {
                if (view.IsVisible)
                {
                        // Keeps only points whose index is not listed in UnLoadIndexs; a view with
                        // none left does not affect the limits.
                        List<DataPoint> dps = view.SourceData.FindAll(F => !view.UnLoadIndexs.Contains(view.SourceData.IndexOf(F)));  
                        if (dps == null|| dps.Count == 0)
                        {
                            continue;
                        }
                        
                        double viewMinX = dps.Min(info => info.Point.X);
                        double viewMinY = dps.Min(info => info.Point.Y);
                        double viewMaxX = dps.Max(info => info.Point.X);
                        double viewMaxY = dps.Max(info => info.Point.Y);


                        // Running union of the extents of every visible view.
                        tempMinX = viewMinX < tempMinX ? viewMinX : tempMinX;
                        tempMinY = viewMinY < tempMinY ? viewMinY : tempMinY;
                        tempMaxX = viewMaxX > tempMaxX ? viewMaxX : tempMaxX;
                        tempMaxY = viewMaxY > tempMaxY ? viewMaxY : tempMaxY;
                }
            }

            // A single X value would make the range zero and the mapping would divide by zero, so
            // the minimum is lowered; for example, all points at x = 50 give 47.5..50.
            if (tempMinX == tempMaxX)
            {
                tempMinX -= tempMinX == 0 ? 1 : Math.Abs(tempMinX) * 0.05;
            }
            // If no visible point was found, the temporaries are still double.MaxValue and
            // double.MinValue, which the setters reject, so the previous limits stay.
            MinX = tempMinX;
            MaxX = tempMaxX;
            if (!this.IsFrozenY)
            {
                // A flat series would make the Y range zero; the minimum is lowered by 5% of its
                // magnitude, e.g. 20 becomes 19 and -20 becomes -21, or by 1 when it is 0.
                if (tempMinY == tempMaxY)
                {
                    tempMinY -= tempMinY == 0 ? 1 : Math.Abs(tempMinY) * 0.05;
                }
                MinY = tempMinY;
                MaxY = tempMaxY;
            }
        }

        /// <summary>
        /// 添加线段
        /// </summary>
        public void AddLine(View line)
        {
            // Goes to the front of the view list, while its Line3D goes to the end of the
            // viewport's children.
            views.Insert(0, line);
            viewport.Children.Add(line.Line);
            Refresh();
        }
        /// <summary>
        /// 移除线段
        /// </summary>
        public void RemoveLine(int id)
        {
            // Only the first view with this ID is removed, and Refresh runs even when none
            // matches.
            View line = views.Find(F => F.ID == id);
            if (line != null)
            {
                views.Remove(line);
                line.DataChanged -= view_DataChanged;
                viewport.Children.Remove(line.Line);
            }
            Refresh();
        }
        public void ClearLines()
        {
            // Unlike RemoveLine, this does not call Refresh, so scales and limits keep their last
            // values until the next refresh.
            mvDots.Children.Clear();
            foreach (View view in views)
            {
                view.DataChanged -= view_DataChanged;
                Line3D line = view.Line;
                if (line != null)
                {
                    viewport.Children.Remove(line);
                }
            }
            this.views.Clear();
        }
        #region 标题
        public string Title
        {
            get
            {
                return this.tbTitle.Text;
            }
            set
            {
                this.tbTitle.Text = value;
                // A null or empty title collapses the text block so it takes no space; the axis
                // titles below follow the same rule.
                if (string.IsNullOrEmpty(value))
                {
                    this.tbTitle.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                    this.tbTitle.Visibility = System.Windows.Visibility.Visible;
            }
        }
        public string XAxieText
        {
            get
            {
                return this.tbXAxies.Text;
            }
            set
            {
                this.tbXAxies.Text = value;
                if (string.IsNullOrEmpty(value))
                {
                    this.tbXAxies.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                    this.tbXAxies.Visibility = System.Windows.Visibility.Visible;

            }
        }
        public string YAxieText
        {
            get
            {
                return this.tbYAxies.Text;
            }
            set
            {
                this.tbYAxies.Text = value;
                if (string.IsNullOrEmpty(value))
                {
                    this.tbYAxies.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                    this.tbYAxies.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// X最小值
        /// </summary>
        public double MinX
        {
            get
            {
                return minX;
            }
            set
            {
                // Rejects double.MinValue, double.MaxValue, infinities and NaN, leaving the old
                // limit in place; the other three limits use the same guard.
                if (value > double.MinValue && value < double.MaxValue)
                {
                    minX = value;
                }
            }
        }
        /// <summary>
        /// X最大值
        /// </summary>
        public double MaxX
        {
            get
            {
                return maxX;
            }
            set
            {
                if (value > double.MinValue && value < double.MaxValue)
                {
                    maxX = value;
                }
            }
        }
        /// <summary>
        /// Y最小值
        /// </summary>
        public double MinY
        {
            get
            {
                return minY;
            }
            set
            {
                if (value > double.MinValue && value < double.MaxValue)
                {
                    minY = value;
                }
            }
        }
        /// <summary>
        /// Y最大值
        /// </summary>
        public double MaxY
        {
            get
            {
                return maxY;
            }
            set
            {
                if (value > double.MinValue && value < double.MaxValue)
                {
                    maxY = value;
                }
            }
        }
        #endregion
        /// <summary>
        /// 轴界颜色
        /// </summary>
        public Brush FrameBrush
        {
            set
            {
                this.frameBrush = value;
                // The scale label text blocks are not updated here.
                this.pathAxisFrame.Stroke = value;
                this.pathXScaleLines.Stroke = value;
                this.pathYScaleLines.Stroke = value;
                this.tbXAxies.Foreground = value;
                this.tbYAxies.Foreground = value;
            }
            get { return this.frameBrush; }
        }
        public bool IsMenuEnable
        {
            get
            {
                return isMenuEnable;
            }
            set
            {
                // Read only when LoadLine creates dots, so a change shows after the next refresh.
                if (value != isMenuEnable)
                {
                    isMenuEnable = value;
                }
            }
        }

        public bool IsShowGrid
        {
            get
            {
                return isShowGrid;
            }
            set
            {
                if (value != isShowGrid)
                {
                    isShowGrid = value;
                    pathXScaleLines.Visibility = pathYScaleLines.Visibility = isShowGrid ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }
        public bool IsContinuum
        {
            get
            {
                return isContinuum;
            }
            set
            {
                // Changes how skipped points are joined, so the lines are rebuilt at once.
                if (value != isContinuum)
                {
                    isContinuum = value;
                    Refresh();
                }
            }
        }
        #endregion

        #region 事件
        RoutedEventHandler pointDeleted;
        /// <summary>
        /// 删除点事件
        /// </summary>
        public event RoutedEventHandler PointDeleted
        {
            add
            {
                pointDeleted += value;
            }
            remove
            {
                pointDeleted -= value;
            }
        }

        /// <summary>
        /// Invoked only from dot_Deleted.
        /// </summary>
        private void OnPointDeleted(object obj)
        {
            if (pointDeleted != null)
            {
                pointDeleted(obj, new RoutedEventArgs());
            }
        }


        #endregion







    }
}
