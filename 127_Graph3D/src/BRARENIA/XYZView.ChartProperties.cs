/*
 * Holds the axis ranges, colours, titles and axis layout of a 3D chart control, plus the inline
 * editor for its axis labels. Clicking an axis label opens an edit box at the click point and
 * records in _editType which bound is being edited. The X and Z bounds drop values that would
 * break their order. The Y bounds snap to the Y of a curve's first point in dataPoint3Ds and move
 * ViewYStartIndex/ViewYEndIndex. Setting ViewType picks the trackball orientation, calls
 * ResetViewType, flips IsXYZ and then redraws through UpdateView.
 */
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace BRARENIA
{
    /// <summary>
    /// 非线性网格数据，支持XZ模式
    /// </summary>
    public partial class XYZView : UserControl, I3DView
    {
        /// <summary>
        /// Mouse handler for the axis labels; the sender must be a Label with non-null Content and
        /// DataContext. The edit box is placed at the click position taken relative to ccView3D,
        /// not relative to the label.
        /// </summary>
        private void VergeEdit(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(this.ccView3D);
            System.Windows.Controls.Label label = sender as System.Windows.Controls.Label;
            this.canvasEdit.Visibility = Visibility.Visible;
            this.txtEdit.Text = label.Content.ToString();
            if (label == ZLabel0)
            {
                // Only ZLabel0 gets this 30-unit upward shift of the edit box.
                p.Y -= 30;
            }
            this.bdEdit.SetValue(Canvas.LeftProperty, p.X);
            this.bdEdit.SetValue(Canvas.TopProperty, p.Y);
            // The label's DataContext text chooses the bound to edit; any text outside these six
            // cases leaves the earlier _editType in place.
            switch (label.DataContext.ToString())
            {
                case "MinX":
                    this._editType = EditType.MinX;
                    break;
                case "MaxX":
                    this._editType = EditType.MaxX;
                    break;
                case "MinY":
                    this._editType = EditType.MinY;
                    break;
                case "MaxY":
                    this._editType = EditType.MaxY;
                    break;
                case "MinZ":
                    this._editType = EditType.MinZ;
                    break;
                case "MaxZ":
                    this._editType = EditType.MaxZ;
                    break;
            }
        }

        /// <summary>
        /// Writes five evenly spaced Z tick labels formatted with ZDigits; for example MinZ 0 and
        /// MaxZ 100 give a step of 25 and labels 0, 25, 50, 75, 100.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetZScaleValue()
        {
            this.ZLabel0.Content = ObdeVio.ExtFun.ToString(this.MinZ, this.ZDigits, "f");
            double num = (this.MaxZ - this.MinZ) / 4.0;
            this.ZLabel1.Content = ObdeVio.ExtFun.ToString((this.MinZ + num * 1.0), this.ZDigits, "f");
            this.ZLabel2.Content = ObdeVio.ExtFun.ToString((this.MinZ + num * 2.0), this.ZDigits, "f");
            this.ZLabel3.Content = ObdeVio.ExtFun.ToString((this.MinZ + num * 3.0), this.ZDigits, "f");
            this.ZLabel4.Content = ObdeVio.ExtFun.ToString(this.MaxZ, this.ZDigits, "f");
        }

        /// <summary>
        /// Assigning the current value does nothing. A change points the Y reference label and Y
        /// arrow toward +Y when true or -Y when false, then re-lays out scales, text and the
        /// reference.
        /// </summary>
        private bool IsXYZ
        {
            get { return _isXYZ; }
            set
            {
                if (!value.Equals(_isXYZ))
                {

                    _isXYZ = value;
                    if (_isXYZ)
                    {
                        this.tbRefX.Tag = new Point3D(0.0, 8.0, 0.0);
                        this.yArrow.Terminal = new Point3D(0.0, 7.0, 0.0);
                    }
                    else
                    {
                        this.tbRefX.Tag = new Point3D(0.0, -8.0, 0.0);
                        this.yArrow.Terminal = new Point3D(0.0, -7.0, 0.0);
                    }
                    RerenderXScale();
                    RerenderYScale();
                    ReloadTextPos();
                    ResetRefPos();
                    // mvPoint and all observation points are dropped, and the ItemsControl is
                    // detached, so no observation markers survive a change of orientation.
                    mvPoint = null;

                    observePoints.Clear();
                    icObserve.ItemsSource = null;

                }
            }
        }

        /// <summary>
        /// Gradient colour list; the getter returns the fill's own list.
        /// </summary>
        public List<Color> Pigments
        {
            get
            {
                return modelData.Fill.Pigments;

            }
            set
            {
                // At least two colours are required; fewer throw with a localized message.
                if (value.Count <= 1)
                {
                    throw new Exception(ObdeVio.MultiLanguage.GetText(2462));
                }
                else
                {
                    modelData.Fill.Pigments = value;
                    // The Y arrow and soleplate take the first colour, the X arrow and axis
                    // reference take the middle one, and the Z arrow takes the last; with 5
                    // colours these are indexes 0, 2 and 4.
                    yArrow.Fill = dmSoleplate.Brush = new SolidColorBrush(value[0]);
                    xArrow.Fill = axesRefFill.Brush = new SolidColorBrush(value[value.Count / 2]);
                    rectRef.Fill = modelData.Fill.GetBrush(1.0, new Point(0.5, 1.0), new Point(0.5, 0.0));
                    zArrow.Fill = new SolidColorBrush(value[value.Count - 1]);
                    modelData.Fill.GetBrush(1.0, new Point(0.5, 0.0), new Point(0.5, 1.0));
                    // Redraws only when data exists and IsOrder() holds, handing UpdateView a new
                    // outer list that holds the same curves.
                    if (dataPoint3Ds != null && IsOrder())
                    {
                        UpdateView(new List<List<Point3D>>(dataPoint3Ds));
                    }
                }
            }
        }

        /// <summary>
        /// Accepted only in [StartCanvs, MaxX); other values are dropped without notice. Nothing is
        /// redrawn here.
        /// </summary>
        public double MinX
        {
            get { return _minX; }
            set
            {
                if (value != _minX)
                {
                    if (value >= StartCanvs && value < MaxX)
                        _minX = value;

                }
            }
        }

        /// <summary>
        /// Accepted only in (MinX, EndCanvs]; other values are dropped without notice.
        /// </summary>
        public double MaxX
        {
            get { return _maxX; }
            set
            {
                if (value != _maxX)
                {
                    if (value > MinX && value <= EndCanvs)
                        _maxX = value;
                }
            }
        }

        /// <summary>
        /// In the normal mode the value snaps to a curve; while bIsXTypeChange is set it is stored
        /// as given. Indexing needs at least one curve, and each curve needs at least one point.
        /// </summary>
        public double MinY
        {
            get { return _minY; }
            set
            {
                if (!bIsXTypeChange)
                {
                    if (!value.Equals(_minY))
                    {
                        // The scan goes from the last curve backward to find the last curve whose
                        // first Y is at or below the value; with curve Ys 0, 10, 20, 30 and value
                        // 15 it stops at index 1, so _minY becomes 10.
                        int num = dataPoint3Ds.Count() - 1;
                        bool bFind = false;
                        for (; num >= 0; num--)
                        {
                            if (dataPoint3Ds[num][0].Y <= value) { bFind = true; break; }
                        }
                        if (bFind)
                        {
                            // Keeps the start index below ViewYEndIndex, where possible, so at
                            // least one curve stays in view. For example, with ViewYEndIndex 5, a
                            // match at 7 becomes 4.
                            if (num >= ViewYEndIndex)
                            {
                                num = Math.Max(ViewYEndIndex - 1, 0);
                            }
                        }
                        else { num = 0; }
                        _minY = dataPoint3Ds[num][0].Y;
                        // ReCalXMaxCount runs only when the start index really moves.
                        if (num != ViewYStartIndex)
                        {
                            ViewYStartIndex = num;
                            ReCalXMaxCount();
                        }
                    }
                }
                else
                {
                    _minY = value;
                    ReCalXMaxCount();
                }
            }
        }

        /// <summary>
        /// Unlike MinY, there is no check for an unchanged value, so every assignment rescans the
        /// curves.
        /// </summary>
        public double MaxY
        {
            get { return _maxY; }
            set
            {
                if (!bIsXTypeChange)
                {
                    bool bFind = false;
                    int num = 0;
                    // The scan goes forward to find the first curve whose first Y is at or above
                    // the value; with curve Ys 0, 10, 20, 30 and value 15 it stops at index 2, so
                    // _maxY becomes 20.
                    for (; num < dataPoint3Ds.Count(); num++)
                    {
                        if (dataPoint3Ds[num][0].Y >= value)
                        {
                            bFind = true;
                            break;
                        }
                    }
                    if (bFind)
                    {
                        // Keeps the end index above ViewYStartIndex. For example, with
                        // ViewYStartIndex 3, a match at 2 becomes 4. The index never passes the
                        // last curve.
                        if (num <= ViewYStartIndex)
                        {
                            num = Math.Min(ViewYStartIndex + 1, dataPoint3Ds.Count() - 1);
                        }
                    }
                    else { num = dataPoint3Ds.Count() - 1; }
                    _maxY = dataPoint3Ds[num][0].Y;
                    if (num != ViewYEndIndex)
                    {
                        ViewYEndIndex = num;
                        ReCalXMaxCount();
                    }
                }
                else { _maxY = value; ReCalXMaxCount(); }
            }
        }

        public double MinZ
        {
            get { return _minZ; }
            set
            {
                // Accepted only if non-negative, below MaxZ and different; only the tick labels
                // are refreshed, not the surface.
                if (!value.Equals(_minZ) && value < MaxZ && value >= 0)
                {
                    _minZ = value;
                    ResetZScaleValue();
                }
            }
        }

        public double MaxZ
        {
            get { return _maxZ; }
            set
            {
                // Accepted only if above MinZ and different; only the tick labels are refreshed.
                if (value > MinZ && !value.Equals(_maxZ))
                {
                    _maxZ = value;
                    ResetZScaleValue();
                }
            }

        }

        public System.Windows.Media.Brush ChartBackground
        {
            get { return ccView3D.Background; }
            set { ccView3D.Background = value; }
        }

        /// <summary>
        /// One brush goes to the reference rectangle's fill and stroke, all five Z labels and the X
        /// reference text. The Pigments setter later replaces rectRef.Fill with a gradient, and the
        /// getter then returns that gradient.
        /// </summary>
        public System.Windows.Media.Brush ChartForeground
        {
            get { return rectRef.Fill; }
            set

            {
                rectRef.Fill = value;
                rectRef.Stroke = value;
                ZLabel0.Foreground = value;
                ZLabel1.Foreground = value;
                ZLabel2.Foreground = value;
                ZLabel3.Foreground = value;
                ZLabel4.Foreground = value;
                tbRefX.Foreground = value;
            }
        }

        /// <summary>
        /// The setter colours all three titles, but the getter reads only the X title.
        /// </summary>
        public System.Windows.Media.Brush ChartLineground
        {
            get { return tbXTitle.Foreground; }
            set

            {
                tbChartTitle.Foreground = value;
                tbXTitle.Foreground = value;
                tbYTitle.Foreground = value;
            }
        }

        public string ChartTitle
        {
            get { return tbChartTitle.Text; }
            set { tbChartTitle.Text = value; }
        }

        public string XAxisTitle
        {
            get { return tbXTitle.Content.ToString(); }
            set
            {
                // Dispatcher.Invoke lets this be set from a non-UI thread; the caller blocks until
                // the UI thread has applied the title.
                this.Dispatcher.Invoke(new Action(() => { tbXTitle.Content = value; }));
            }
        }
        public string YAxisTitle
        {
            get { return tbYTitle.Content.ToString(); }
            set
            {
                this.Dispatcher.Invoke(new Action(() => { tbYTitle.Content = value; }));
            }
        }
        /// <summary>
        /// Only a changed value does anything. The mapping is XY and unknown values to XYZ
        /// orientation with ResetViewType(true); XYZ to XYZ with false; YXZ to YXZ with false; XZ
        /// to YXZ with true.
        /// </summary>
        public AxisStyle ViewType
        {
            get { return _viewType; }
            set
            {
                if (value != _viewType)
                {
                    _viewType = value;
                    switch (_viewType)
                    {
                        case AxisStyle.XY:
                            this.trackball.ObverseType = ObverseType.XYZ;
                            ResetViewType(true);
                            break;
                        case AxisStyle.XYZ:
                            this.trackball.ObverseType = ObverseType.XYZ;
                            ResetViewType(false);

                            break;
                        case AxisStyle.YXZ:
                            this.trackball.ObverseType = ObverseType.YXZ;
                            ResetViewType(false);
                            break;
                        case AxisStyle.XZ:
                            this.trackball.ObverseType = ObverseType.YXZ;
                            ResetViewType(true);
                            break;
                        default:
                            this.trackball.ObverseType = ObverseType.XYZ;
                            ResetViewType(true);
                            break;
                    }
                    // IsXYZ is set after ResetViewType, so its rerendering of scales and text runs
                    // on top of the new layout; XZ and YXZ flip the Y direction.
                    if (value.Equals(AxisStyle.XZ) || value.Equals(AxisStyle.YXZ))
                    {
                        IsXYZ = false;
                    }
                    else
                    {
                        IsXYZ = true;
                    }
                    // Unlike the Pigments setter, this passes dataPoint3Ds itself rather than a
                    // copy, and it redraws without checking IsOrder.
                    UpdateView(dataPoint3Ds);
                }
            }
        }
    }
}
