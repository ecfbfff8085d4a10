/*
 * Code-behind for a WPF vertical scale that places a band and two marker lines on a Canvas and
 * labels them with formatted values on a left and a right text column. Dependency properties hold
 * the main range (MinRand to MaxRand), a band from Floor to Ceiling, an Average and a Virtual
 * value, plus a second "Left" data set with its own unit EUnit. Most change callbacks only rewrite
 * label text or toggle visibility. Positions are recomputed only in OnIsFreshChange, which maps
 * values onto a fixed height of 120 units. IsMainLeft decides whether the left column shows the
 * main values, or the Left set while the right column shows the main values.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ObdeVio;

namespace PreviewControl
{
    /// <summary>
    /// VerticalMeasure.xaml 的交互逻辑
    /// </summary>
    public partial class VerticalMeasure
    {
        public int Precision = 3;
        /// <summary>
        /// Filled in the constructor from the "lightGreen" resource.
        /// </summary>
        private SolidColorBrush lightGreen;
        private SolidColorBrush red = new SolidColorBrush((Colors.Red));
        private SolidColorBrush black = new SolidColorBrush((Colors.Black));
        /// <summary>
        /// Fixed drawing height used to turn values into Canvas.Bottom offsets. It is not read from
        /// the rendered size, so every position computed here falls between 0 and 120 no matter how
        /// tall the control is laid out.
        /// </summary>
        private double CHeight = 120;
        /// <summary>
        /// Digit count passed to every ExtFun.ToString call in this class. It is static, so one
        /// value serves every instance.
        /// </summary>
        private static int strDigits = 3;

        /// <summary>
        /// 数据单位
        /// </summary>
        public static readonly DependencyProperty DataUnitProperty;
        /// <summary>
        /// 最大值
        /// </summary>
        public static readonly DependencyProperty MaxRandProperty;
        /// <summary>
        /// 最小值
        /// </summary>
        public static readonly DependencyProperty MinRandProperty;
        /// <summary>
        /// 零值数
        /// </summary>
        public static readonly DependencyProperty FloorProperty;
        /// <summary>
        /// 上限值
        /// </summary>
        public static readonly DependencyProperty CeilingProperty;
        /// <summary>
        /// 平均值
        /// </summary>
        public static readonly DependencyProperty AverageProperty;
        /// <summary>
        /// Drives the bdRMS marker and the tbLeftAC/tbRightAC labels in OnIsFreshChange.
        /// </summary>
        public static readonly DependencyProperty VirtualProperty;
        //DependencyProperty
        public static readonly DependencyProperty IsAverageVisibleProperty;
        /// <summary>
        /// Despite the name, this flag shows or hides the Ceiling/Floor labels (tbLeftTop,
        /// tbLeftBottom, tbRightTop, tbRightBottom), not the Max/Min labels.
        /// </summary>
        public static readonly DependencyProperty IsMaxMinVisibleProperty;
        /// <summary>
        /// Shows or hides the tbLeftAC/tbRightAC labels, which carry the Virtual value or LeftRMS.
        /// </summary>
        public static readonly DependencyProperty IsVirtualVisibleProperty;
        /// <summary>
        /// Master switch for all six right-column labels, including tbRightMax and tbRightMin,
        /// which no other flag touches.
        /// </summary>
        public static readonly DependencyProperty IsRightVisibleProperty;
        public static readonly DependencyProperty IsLeftVisibleProperty;
        /// <summary>
        /// Its callback is the only place that moves the band and the markers. Setting it to a
        /// value it already holds runs no callback, so a caller must flip it to get a redraw.
        /// </summary>
        public static readonly DependencyProperty IsFreshProperty;
        //波形数据最大值
        public static readonly DependencyProperty LeftMaxRandProperty;
        //波形数据最小值
        public static readonly DependencyProperty LeftMinRandProperty;
        //波形数据上限
        public static readonly DependencyProperty LeftCeilingProperty;
        //波形数据下限
        public static readonly DependencyProperty LeftFloorProperty;
        //波形数据RMS
        public static readonly DependencyProperty LeftRMSProperty;
        //波形数据平均值
        public static readonly DependencyProperty LeftAverageProperty;
        //波形数据单位
        public static readonly DependencyProperty EUnitProperty;
        //左侧是否显示主数据
        public static readonly DependencyProperty IsMainLeftProperty;

        /// <summary>
        /// Registers every dependency property with its default and change callback. LeftCeiling,
        /// LeftFloor, LeftRMS, LeftAverage and IsMainLeft get no callback, so changing them shows
        /// up only when OnIsFreshChange or a range callback next rewrites the labels.
        /// </summary>
        static VerticalMeasure()
        {
            // MaxRand and MinRand both default to 1.1001f, so the range is zero until a caller
            // sets them apart. OnIsFreshChange then computes an infinite scale.
            MaxRandProperty = DependencyProperty.Register("MaxRand", typeof(float), typeof(VerticalMeasure),
                new PropertyMetadata(1.1001f, OnMaxRandChange));
            MinRandProperty = DependencyProperty.Register("MinRand", typeof(float), typeof(VerticalMeasure),
                new PropertyMetadata(1.1001f, OnMinRandChange));
            FloorProperty = DependencyProperty.Register("Floor", typeof(double), typeof(VerticalMeasure),
                new PropertyMetadata(0.1, OnFloorChange));
            CeilingProperty = DependencyProperty.Register("Ceiling", typeof(double), typeof(VerticalMeasure),
                new PropertyMetadata(0.1, OnCeilingChange));
            DataUnitProperty = DependencyProperty.Register("DataUnit", typeof(string), typeof(VerticalMeasure),
                new PropertyMetadata("V", OnDataUnitChange));
            AverageProperty = DependencyProperty.Register("Average", typeof(double), typeof(VerticalMeasure),
                new PropertyMetadata(0.001, OnAverageChange));
            VirtualProperty = DependencyProperty.Register("Virtual", typeof(double), typeof(VerticalMeasure),
                new PropertyMetadata(0.001, OnVirtualChange));
            IsAverageVisibleProperty = DependencyProperty.Register("IsAverageVisible", typeof(bool), typeof(VerticalMeasure),
                new PropertyMetadata(true, OnIsAverageVisibleChange));
            IsMaxMinVisibleProperty = DependencyProperty.Register("IsMaxMinVisible", typeof(bool), typeof(VerticalMeasure),
                new PropertyMetadata(true, OnIsMaxMinVisibleChange));
            IsVirtualVisibleProperty = DependencyProperty.Register("IsVirtualVisible", typeof(bool), typeof(VerticalMeasure),
                new PropertyMetadata(true, OnIsVirtualVisibleChange));
            IsRightVisibleProperty = DependencyProperty.Register("IsRightVisible", typeof(bool), typeof(VerticalMeasure),
                new PropertyMetadata(true, OnIsRightVisibleChange));
            IsLeftVisibleProperty = DependencyProperty.Register("IsLeftVisible", typeof(bool), typeof(VerticalMeasure),
                new PropertyMetadata(true, OnIsLeftVisibleChange));
            // Defaults to true. WPF runs the change callback only when the value changes, so
            // nothing is drawn at construction time.
            IsFreshProperty = DependencyProperty.Register("IsFresh", typeof(bool), typeof(VerticalMeasure),
                new PropertyMetadata(true, OnIsFreshChange));
            // The Left range defaults to -10 to 10. It only feeds the tbLeftMax/tbLeftMin text and
            // is never used for positioning.
            LeftMaxRandProperty = DependencyProperty.Register("LeftMaxRand", typeof(float), typeof(VerticalMeasure),
                new UIPropertyMetadata(10f, OnLeftMaxRandChange));
            LeftMinRandProperty = DependencyProperty.Register("LeftMinRand", typeof(float), typeof(VerticalMeasure),
                new UIPropertyMetadata(-10f, OnLeftMinRandChange));
            LeftCeilingProperty = DependencyProperty.Register("LeftCeiling", typeof(double), typeof(VerticalMeasure),
                new UIPropertyMetadata(0.1));
            LeftFloorProperty = DependencyProperty.Register("LeftFloor", typeof(double), typeof(VerticalMeasure),
                new UIPropertyMetadata(0.1));
            LeftRMSProperty = DependencyProperty.Register("LeftRMS", typeof(double), typeof(VerticalMeasure),
                new UIPropertyMetadata(0.1));
            LeftAverageProperty = DependencyProperty.Register("LeftAverage", typeof(double), typeof(VerticalMeasure),
                new UIPropertyMetadata(0.1));
            // EUnit suffixes the Left values shown in the left column when IsMainLeft is false.
            EUnitProperty = DependencyProperty.Register("EUnit", typeof(string), typeof(VerticalMeasure),
                new UIPropertyMetadata("mV", OnEUnitChange));
            IsMainLeftProperty = DependencyProperty.Register("IsMainLeft", typeof(bool), typeof(VerticalMeasure),
                new UIPropertyMetadata(true));
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public VerticalMeasure()
        {
            // Must run before anything else here. It creates the named elements (tbLeftMax,
            // bdBottom, ovlTop and so on) that every callback writes to.
            this.InitializeComponent();
            // FindResource throws if no resource with this key is reachable from the control.
            this.lightGreen = (SolidColorBrush) (this.FindResource("lightGreen"));
        }

        /// <summary>
        /// 波形数据最大值
        /// </summary>
        public float LeftMaxRand
        {
            get { return (float)this.GetValue(VerticalMeasure.LeftMaxRandProperty); }
            set { this.SetValue(VerticalMeasure.LeftMaxRandProperty, value); }
        }

        /// <summary>
        /// 波形数据最小值
        /// </summary>
        public float LeftMinRand
        {
            get { return (float)this.GetValue(VerticalMeasure.LeftMinRandProperty); }
            set { this.SetValue(VerticalMeasure.LeftMinRandProperty, value); }
        }

        /// <summary>
        /// 波形数据上限
        /// </summary>
        public double LeftCeiling
        {
            get { return (double)this.GetValue(VerticalMeasure.LeftCeilingProperty); }
            set { this.SetValue(VerticalMeasure.LeftCeilingProperty, value); }
        }

        /// <summary>
        /// 波形数据下限
        /// </summary>
        public double LeftFloor
        {
            get { return (double)this.GetValue(VerticalMeasure.LeftFloorProperty); }
            set { this.SetValue(VerticalMeasure.LeftFloorProperty, value); }
        }

        /// <summary>
        /// 波形数据RMS
        /// </summary>
        public double LeftRMS
        {
            get { return (double)this.GetValue(VerticalMeasure.LeftRMSProperty); }
            set { this.SetValue(VerticalMeasure.LeftRMSProperty, value); }
        }

        /// <summary>
        /// 波形数据AVG
        /// </summary>
        public double LeftAverage
        {
            get { return (double)this.GetValue(VerticalMeasure.LeftAverageProperty); }
            set { this.SetValue(VerticalMeasure.LeftAverageProperty, value); }
        }

        /// <summary>
        /// 波形数据单位
        /// </summary>
        public string EUnit
        {
            get { return (string)this.GetValue(VerticalMeasure.EUnitProperty); }
            set { this.SetValue(VerticalMeasure.EUnitProperty, value); }
        }

        /// <summary>
        /// 左侧是否显示主数据
        /// </summary>
        public bool IsMainLeft
        {
            get { return (bool)this.GetValue(VerticalMeasure.IsMainLeftProperty); }
            set { this.SetValue(VerticalMeasure.IsMainLeftProperty, value); }
        }

        /// <summary>
        /// 最大值
        /// </summary>
        public float MaxRand
        {
            // These attributes tell the runtime not to inline the MaxRand getter and setter.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (float)this.GetValue(VerticalMeasure.MaxRandProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetValue(VerticalMeasure.MaxRandProperty, value); }
        }

        /// <summary>
        /// 最小值
        /// </summary>
        public float MinRand
        {
            get { return (float)this.GetValue(VerticalMeasure.MinRandProperty); }
            set { this.SetValue(VerticalMeasure.MinRandProperty, value); }
        }

        /// <summary>
        /// 零值
        /// </summary>
        public double Floor
        {
            get { return (double)this.GetValue(VerticalMeasure.FloorProperty); }
            set { this.SetValue(VerticalMeasure.FloorProperty, value); }
        }

        /// <summary>
        /// 上限
        /// </summary>
        public double Ceiling
        {
            get { return (double)this.GetValue(VerticalMeasure.CeilingProperty); }
            set { this.SetValue(VerticalMeasure.CeilingProperty, value); }
        }

        /// <summary>
        /// 数据单位
        /// </summary>
        public string DataUnit
        {
            get { return (string)this.GetValue(VerticalMeasure.DataUnitProperty); }
            set { this.SetValue(VerticalMeasure.DataUnitProperty, value); }
        }

        /// <summary>
        /// 平均值
        /// </summary>
        public double Average
        {
            get { return (double)this.GetValue(VerticalMeasure.AverageProperty); }
            set { this.SetValue(VerticalMeasure.AverageProperty, value); }
        }

        /// <summary>
        /// Virtual值
        /// </summary>
        public double Virtual
        {
            get { return (double)this.GetValue(VerticalMeasure.VirtualProperty); }
            set { this.SetValue(VerticalMeasure.VirtualProperty, value); }
        }

        /// <summary>
        /// Read by OnIsFreshChange to decide whether the average marker and labels are updated, and
        /// by its own callback to decide whether they are shown.
        /// </summary>
        public bool IsAverageVisible
        {
            get { return (bool)this.GetValue(VerticalMeasure.IsAverageVisibleProperty); }
            set { this.SetValue(VerticalMeasure.IsAverageVisibleProperty, value); }
        }

        public bool IsMaxMinVisible
        {
            get { return (bool)this.GetValue(VerticalMeasure.IsMaxMinVisibleProperty); }
            set { this.SetValue(VerticalMeasure.IsMaxMinVisibleProperty, value); }
        }

        public bool IsVirtualVisible
        {
            get { return (bool)this.GetValue(VerticalMeasure.IsVirtualVisibleProperty); }
            set { this.SetValue(VerticalMeasure.IsVirtualVisibleProperty, value); }
        }

        public bool IsRightVisible
        {
            get { return (bool)this.GetValue(VerticalMeasure.IsRightVisibleProperty); }
            set { this.SetValue(VerticalMeasure.IsRightVisibleProperty, value); }
        }

        public bool IsLeftVisible
        {
            get { return (bool)this.GetValue(VerticalMeasure.IsLeftVisibleProperty); }
            set { this.SetValue(VerticalMeasure.IsLeftVisibleProperty, value); }
        }

        //是否刷新，当主界面鼠标点击放大后取消刷新,再点击坐标系回退恢复刷新
        public bool IsFresh
        {
            get { return (bool)this.GetValue(VerticalMeasure.IsFreshProperty); }
            set { this.SetValue(VerticalMeasure.IsFreshProperty, value); }
        }

        /// <summary>
        /// 刷新状态改变，重新计算刻度位置和文字
        /// </summary>
        private static void OnIsFreshChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Recomputes the whole layout from current property values whether IsFresh just became
            // true or false. Only the fact that it changed matters here.
            VerticalMeasure verticalMeasure = (VerticalMeasure) d;
            // Units per value step. Example: MinRand -10, MaxRand 10 gives scale 120 / 20 = 6.
            // When MaxRand equals MinRand the divisor is 0 and scale is infinite.
            double scale = verticalMeasure.CHeight / (verticalMeasure.MaxRand - verticalMeasure.MinRand);
            // Band height is the Floor-to-Ceiling span in scale units, passed through ExtFun.Round
            // with 3. Example: Ceiling 5, Floor -5 and scale 6 give 60. Abs keeps the height
            // positive even if Ceiling is below Floor.
            double height = ExtFun.Round(Math.Abs(verticalMeasure.Ceiling - verticalMeasure.Floor) * scale, 3);
            // Distance of the band's lower edge above the bottom of the scale. Example: Floor -5,
            // MinRand -10 and scale 6 give 30, so the band spans 30 to 90.
            double position = (verticalMeasure.Floor - verticalMeasure.MinRand) * scale;
            // Stops before any element is changed when the height comes out infinite, for example
            // when the range is zero and the band span is not.
            if (double.IsInfinity(height))
                return;

            // Clips a band that would run past the top. Example: Floor 0 and Ceiling 30 with scale
            // 6 give position 60 and height 180. The overshoot is 240 - 120 = 120, so height
            // becomes 60 and the band ends exactly at 120.
            if (position + height > verticalMeasure.CHeight)
            {
                height -= position + height - verticalMeasure.CHeight;
                // A clip that leaves no height at all, as when the band starts at or above the
                // top, still keeps a 1-unit band instead of a zero or negative one.
                if (height <= 0)
                    height = 1;
                else if (height > verticalMeasure.CHeight)
                    height = verticalMeasure.CHeight;
            }
            else if (height > verticalMeasure.CHeight)
            {
                height += position;
            }

            // Keeps the lower edge on the scale. Example: Floor -15 with MinRand -10 and scale 6
            // gives -30, which is pinned to 0. The height is not adjusted for the part cut off
            // below.
            if (position < 0)
                position = 0;
            else if (position > verticalMeasure.CHeight)
                position = verticalMeasure.CHeight;

            // A negative height would make the assignment below throw, since Border.Height rejects
            // negative values.
            if (height < 0)
                height = 0;

            // bdBottom is the band. It is sized here and offset from the Canvas bottom by
            // position.
            verticalMeasure.bdBottom.Height = height;
            verticalMeasure.bdBottom.SetValue(Canvas.BottomProperty, position);

            // ovlTop and its text appear only while Ceiling lies above MaxRand, that is, when the
            // band has been clipped at the top of the range.
            if (verticalMeasure.Ceiling > verticalMeasure.MaxRand)
            {
                verticalMeasure.ovlTopText.Visibility = Visibility.Visible;
                verticalMeasure.ovlTop.Visibility = Visibility.Visible;
            }
            else
            {
                verticalMeasure.ovlTopText.Visibility = Visibility.Collapsed;
                verticalMeasure.ovlTop.Visibility = Visibility.Collapsed;
            }

            // ovlBottom and its text do the same for a Floor below MinRand, the case where
            // position was pinned to 0.
            if (verticalMeasure.Floor < verticalMeasure.MinRand)
            {
                verticalMeasure.ovlBottomText.Visibility = Visibility.Visible;
                verticalMeasure.ovlBottom.Visibility = Visibility.Visible;
            }
            else
            {
                verticalMeasure.ovlBottomText.Visibility = Visibility.Collapsed;
                verticalMeasure.ovlBottom.Visibility = Visibility.Collapsed;
            }

            // Labels are rewritten only while their flag is on. Hidden labels keep old text until
            // a later refresh runs with the flag on.
            if (verticalMeasure.IsMaxMinVisible)
            {
                // In main-left mode only the left column is written, with the main values and
                // DataUnit, and the right-column labels keep whatever they held. Otherwise the
                // left column gets LeftCeiling/LeftFloor with EUnit and the right column gets the
                // main values.
                if (verticalMeasure.IsMainLeft)
                {
                    verticalMeasure.tbLeftTop.Text = ExtFun.ToString(verticalMeasure.Ceiling, strDigits, "f") + " " +
                                                     verticalMeasure.DataUnit;
                    verticalMeasure.tbLeftBottom.Text = ExtFun.ToString(verticalMeasure.Floor, strDigits, "f") + " " +
                                                        verticalMeasure.DataUnit;
                }
                else
                {
                    verticalMeasure.tbLeftTop.Text = ExtFun.ToString(verticalMeasure.LeftCeiling, strDigits, "f") + " " +
                                                     verticalMeasure.EUnit;
                    verticalMeasure.tbLeftBottom.Text = ExtFun.ToString(verticalMeasure.LeftFloor, strDigits, "f") + " " +
                                                        verticalMeasure.EUnit;
                    verticalMeasure.tbRightTop.Text = ExtFun.ToString(verticalMeasure.Ceiling, strDigits, "f") + " " +
                                                      verticalMeasure.DataUnit;
                    verticalMeasure.tbRightBottom.Text = ExtFun.ToString(verticalMeasure.Floor, strDigits, "f") + " " +
                                                         verticalMeasure.DataUnit;
                }
            }

            if (verticalMeasure.IsAverageVisible)
            {
                // Maps Average onto the scale the same way as Floor, then clamps it to 0..CHeight.
                // Example: Average 2, MinRand -10 and scale 6 give 72. Average 30 gives 240, which
                // is clamped to 120.
                double averagePosition = (verticalMeasure.Average - verticalMeasure.MinRand) * scale;
                if (averagePosition > verticalMeasure.CHeight)
                    averagePosition = verticalMeasure.CHeight;
                else if (averagePosition < 0)
                    averagePosition = 0;
                // bdAvg is the average marker, positioned by its Canvas.Bottom offset.
                verticalMeasure.bdAvg.SetValue(Canvas.BottomProperty, averagePosition);

                if (verticalMeasure.IsMainLeft)
                {
                    verticalMeasure.tbLeftAvg.Text = ExtFun.ToString(verticalMeasure.Average, strDigits, "f") + " " +
                                                     verticalMeasure.DataUnit;
                }
                else
                {
                    // In split mode the left average label shows LeftAverage in EUnit, next to the
                    // main Average on the right.
                    verticalMeasure.tbLeftAvg.Text = ExtFun.ToString(verticalMeasure.LeftAverage, strDigits, "f") + " " +
                                                     verticalMeasure.EUnit;
                    verticalMeasure.tbRightAvg.Text = ExtFun.ToString(verticalMeasure.Average, strDigits, "f") + " " +
                                                      verticalMeasure.DataUnit;
                }
            }

            if (verticalMeasure.IsVirtualVisible)
            {
                // Same mapping and clamping as the average marker, applied to Virtual. Example:
                // Virtual -12 with MinRand -10 gives -12, which is pinned to 0.
                double virtualPosition = (verticalMeasure.Virtual - verticalMeasure.MinRand) * scale;
                if (virtualPosition > verticalMeasure.CHeight)
                    virtualPosition = verticalMeasure.CHeight;
                else if (virtualPosition < 0)
                    virtualPosition = 0;
                // The Virtual value positions bdRMS, and its labels are the AC text blocks.
                verticalMeasure.bdRMS.SetValue(Canvas.BottomProperty, virtualPosition);

                if (verticalMeasure.IsMainLeft)
                {
                    verticalMeasure.tbLeftAC.Text = ExtFun.ToString(verticalMeasure.Virtual, strDigits, "f") + " " +
                                                    verticalMeasure.DataUnit;
                }
                else
                {
                    // In split mode the left AC label shows LeftRMS with EUnit, while the right
                    // one shows Virtual with DataUnit.
                    verticalMeasure.tbLeftAC.Text = ExtFun.ToString(verticalMeasure.LeftRMS, strDigits, "f") + " " +
                                                    verticalMeasure.EUnit;
                    verticalMeasure.tbRightAC.Text = ExtFun.ToString(verticalMeasure.Virtual, strDigits, "f") + " " +
                                                     verticalMeasure.DataUnit;
                }
            }
        }

        /// <summary>
        /// 波形数据最大值改变
        /// </summary>
        private static void OnMaxRandChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Refreshes only the Max labels for the new MaxRand. The band and markers, which
            // depend on MaxRand through scale, move only when OnIsFreshChange next runs.
            VerticalMeasure verticalMeasure = (VerticalMeasure) d;
            if (verticalMeasure.IsMainLeft)
            {
                verticalMeasure.tbLeftMax.Text =
                    ExtFun.ToString(verticalMeasure.MaxRand, strDigits, "f") + " " + verticalMeasure.DataUnit;
            }
            else
            {
                // When the left column carries the Left data set, its Max label shows LeftMaxRand,
                // and the new MaxRand goes to the right column.
                verticalMeasure.tbLeftMax.Text =
                    ExtFun.ToString(verticalMeasure.LeftMaxRand, strDigits, "f") + " " + verticalMeasure.EUnit;
                verticalMeasure.tbRightMax.Text = ExtFun.ToString(verticalMeasure.MaxRand, strDigits, "f") + " " + verticalMeasure.DataUnit;
            }
            // Passes the same sender and event args on to the Virtual, Ceiling and Floor change
            // handlers, so the args they receive describe a MaxRand change, not their own
            // property.
            VerticalMeasure.OnVirtualChange(d, e);
            VerticalMeasure.OnCeilingChange(d, e);
            VerticalMeasure.OnFloorChange(d, e);
        }

        /// <summary>
        /// 波形数据最小值改变
        /// </summary>
        private static void OnMinRandChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Mirror of OnMaxRandChange for the Min labels: the left label follows IsMainLeft and
            // the right label always shows MinRand when in split mode.
            VerticalMeasure verticalMeasure = (VerticalMeasure) d;
            if (verticalMeasure.IsMainLeft)
            {
                verticalMeasure.tbLeftMin.Text = ExtFun.ToString(verticalMeasure.MinRand, strDigits, "f") + " " +
                                               verticalMeasure.DataUnit;
            }
            else
            {
                verticalMeasure.tbLeftMin.Text = ExtFun.ToString(verticalMeasure.LeftMinRand, strDigits, "f") + " " +
                                               verticalMeasure.EUnit;
                verticalMeasure.tbRightMin.Text = ExtFun.ToString(verticalMeasure.MinRand, strDigits, "f") + " " +
                                                verticalMeasure.DataUnit;
            }
            // As in OnMaxRandChange, the MinRand args are passed on to the other three handlers.
            VerticalMeasure.OnVirtualChange(d, e);
            VerticalMeasure.OnCeilingChange(d, e);
            VerticalMeasure.OnFloorChange(d, e);
        }

        /// <summary>
        /// 波形数据最大值改变
        /// </summary>
        private static void OnLeftMaxRandChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Runs when LeftMaxRand changes. In main-left mode the left Max label keeps showing
            // MaxRand, so a new LeftMaxRand has no visible effect there. Unlike OnMaxRandChange it
            // calls no other handler and never writes the right column.
            VerticalMeasure verticalMeasure = (VerticalMeasure) d;
            if (verticalMeasure.IsMainLeft)
            {
                verticalMeasure.tbLeftMax.Text =
                    ExtFun.ToString(verticalMeasure.MaxRand, strDigits, "f") + " " + verticalMeasure.DataUnit;
            }
            else
                verticalMeasure.tbLeftMax.Text =
                    ExtFun.ToString(verticalMeasure.LeftMaxRand, strDigits, "f") + " " + verticalMeasure.EUnit;
        }

        /// <summary>
        /// 波形数据最小值改变
        /// </summary>
        private static void OnLeftMinRandChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Counterpart of OnLeftMaxRandChange for tbLeftMin and LeftMinRand.
            VerticalMeasure verticalMeasure = (VerticalMeasure) d;
            if (verticalMeasure.IsMainLeft)
            {
                verticalMeasure.tbLeftMin.Text =
                    ExtFun.ToString(verticalMeasure.MinRand, strDigits, "f") + " " + verticalMeasure.DataUnit;
            }
            else
                verticalMeasure.tbLeftMin.Text =
                    ExtFun.ToString(verticalMeasure.LeftMinRand, strDigits, "f") + " " + verticalMeasure.EUnit;
        }

        /// <summary>
        /// 零值
        /// </summary>
        private static void OnFloorChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// 上限改变
        /// </summary>
        private static void OnCeilingChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// 波形数据单位
        /// </summary>
        private static void OnDataUnitChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Rewrites labels that carry DataUnit. In main-left mode only tbLeftMax and tbLeftMin
            // are redone here, and the left Ceiling, Floor, Average and AC labels keep the old
            // unit until OnIsFreshChange runs. In split mode every right-column label is rebuilt,
            // since that column always shows main values.
            VerticalMeasure verticalMeasure = (VerticalMeasure) d;
            if (verticalMeasure.IsMainLeft)
            {
                // string.Format with "{0} {1}" gives the same "value unit" text as the
                // concatenation used elsewhere.
                verticalMeasure.tbLeftMax.Text = string.Format(@"{0} {1}",
                    ExtFun.ToString(verticalMeasure.MaxRand, strDigits, "f"), verticalMeasure.DataUnit);
                verticalMeasure.tbLeftMin.Text = string.Format(@"{0} {1}",
                    ExtFun.ToString(verticalMeasure.MinRand, strDigits, "f"),
                    verticalMeasure.DataUnit);
            }
            else
            {
                // In split mode the left column belongs to the Left data set and EUnit, so only
                // the right column depends on DataUnit.
                verticalMeasure.tbRightMin.Text = ExtFun.ToString(verticalMeasure.MinRand, strDigits, "f") + " " +
                                                verticalMeasure.DataUnit;
                verticalMeasure.tbRightMax.Text = ExtFun.ToString(verticalMeasure.MaxRand, strDigits, "f") + " " +
                                                verticalMeasure.DataUnit;
                verticalMeasure.tbRightTop.Text = ExtFun.ToString(verticalMeasure.Ceiling, strDigits, "f") + " " +
                                                verticalMeasure.DataUnit;
                verticalMeasure.tbRightBottom.Text =
                    ExtFun.ToString(verticalMeasure.Floor, strDigits, "f") + " " + verticalMeasure.DataUnit;
                verticalMeasure.tbRightAvg.Text = ExtFun.ToString(verticalMeasure.Average, strDigits, "f") + " " +
                                                verticalMeasure.DataUnit;
                verticalMeasure.tbRightAC.Text = ExtFun.ToString(verticalMeasure.Virtual, strDigits, "f") + " " +
                                               verticalMeasure.DataUnit;
            }
        }

        /// <summary>
        /// Registered as EUnit's callback. Labels that show EUnit pick up a new unit only when
        /// OnIsFreshChange or one of the range callbacks next rewrites them.
        /// </summary>
        private static void OnEUnitChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// 波形数据AVG
        /// </summary>
        private static void OnAverageChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Virtual值改变
        /// </summary>
        private static void OnVirtualChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// 平均值显示开关改变
        /// </summary>
        private static void OnIsAverageVisibleChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Turning the average on shows a side's label only if that side is enabled. Turning it
            // off hides both regardless of the side flags.
            VerticalMeasure verticalMeasure = (VerticalMeasure) d;
            if (verticalMeasure.IsAverageVisible)
            {
                if (verticalMeasure.IsRightVisible)
                    verticalMeasure.tbRightAvg.Visibility = Visibility.Visible;
                if (verticalMeasure.IsLeftVisible)
                    verticalMeasure.tbLeftAvg.Visibility = Visibility.Visible;
            }
            else
            {
                verticalMeasure.tbLeftAvg.Visibility = Visibility.Collapsed;
                verticalMeasure.tbRightAvg.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 上下限显示开关改变
        /// </summary>
        private static void OnIsMaxMinVisibleChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Same rule for the Ceiling/Floor labels: shown only on enabled sides, hidden on both
            // when off.
            VerticalMeasure verticalMeasure = (VerticalMeasure) d;
            if (verticalMeasure.IsMaxMinVisible)
            {
                if (verticalMeasure.IsRightVisible)
                {
                    verticalMeasure.tbRightTop.Visibility = Visibility.Visible;
                    verticalMeasure.tbRightBottom.Visibility = Visibility.Visible;
                }

                if (verticalMeasure.IsLeftVisible)
                {
                    verticalMeasure.tbLeftBottom.Visibility = Visibility.Visible;
                    verticalMeasure.tbLeftTop.Visibility = Visibility.Visible;
                }
            }
            else
            {
                verticalMeasure.tbLeftBottom.Visibility = Visibility.Collapsed;
                verticalMeasure.tbRightBottom.Visibility = Visibility.Collapsed;
                verticalMeasure.tbLeftTop.Visibility = Visibility.Collapsed;
                verticalMeasure.tbRightTop.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Virtual开关改变
        /// </summary>
        private static void OnIsVirtualVisibleChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Same rule for the AC labels that carry Virtual or LeftRMS.
            VerticalMeasure verticalMeasure = (VerticalMeasure) d;
            if (verticalMeasure.IsVirtualVisible)
            {
                if (verticalMeasure.IsRightVisible)
                    verticalMeasure.tbRightAC.Visibility = Visibility.Visible;
                if (verticalMeasure.IsLeftVisible)
                    verticalMeasure.tbLeftAC.Visibility = Visibility.Visible;
            }
            else //隐藏
            {
                verticalMeasure.tbLeftAC.Visibility = Visibility.Collapsed;
                verticalMeasure.tbRightAC.Visibility = Visibility.Collapsed;
            }
        }

        private static void OnIsRightVisibleChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VerticalMeasure verticalMeasure = (VerticalMeasure) d;
            // Showing the right column makes all six labels visible without checking
            // IsAverageVisible, IsMaxMinVisible or IsVirtualVisible. A label switched off by one
            // of those reappears, so the order in which these flags are set decides the final
            // state.
            if (verticalMeasure.IsRightVisible)
            {
                verticalMeasure.tbRightAC.Visibility = Visibility.Visible;
                verticalMeasure.tbRightAvg.Visibility = Visibility.Visible;
                verticalMeasure.tbRightMin.Visibility = Visibility.Visible;
                verticalMeasure.tbRightBottom.Visibility = Visibility.Visible;
                verticalMeasure.tbRightTop.Visibility = Visibility.Visible;
                verticalMeasure.tbRightMax.Visibility = Visibility.Visible;
            }
            else
            {
                verticalMeasure.tbRightAC.Visibility = Visibility.Collapsed;
                verticalMeasure.tbRightAvg.Visibility = Visibility.Collapsed;
                verticalMeasure.tbRightMin.Visibility = Visibility.Collapsed;
                verticalMeasure.tbRightTop.Visibility = Visibility.Collapsed;
                verticalMeasure.tbRightMax.Visibility = Visibility.Collapsed;
                verticalMeasure.tbRightBottom.Visibility = Visibility.Collapsed;
            }
        }

        private static void OnIsLeftVisibleChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VerticalMeasure verticalMeasure = (VerticalMeasure) d;
            // Left-column counterpart of OnIsRightVisibleChange. It shows all six left labels
            // regardless of the per-value flags and hides all six when off.
            if (verticalMeasure.IsLeftVisible)
            {
                verticalMeasure.tbLeftAC.Visibility = Visibility.Visible;
                verticalMeasure.tbLeftAvg.Visibility = Visibility.Visible;
                verticalMeasure.tbLeftMax.Visibility = Visibility.Visible;
                verticalMeasure.tbLeftMin.Visibility = Visibility.Visible;
                verticalMeasure.tbLeftTop.Visibility = Visibility.Visible;
                verticalMeasure.tbLeftBottom.Visibility = Visibility.Visible;
            }
            else
            {
                verticalMeasure.tbLeftAC.Visibility = Visibility.Collapsed;
                verticalMeasure.tbLeftAvg.Visibility = Visibility.Collapsed;
                verticalMeasure.tbLeftMax.Visibility = Visibility.Collapsed;
                verticalMeasure.tbLeftMin.Visibility = Visibility.Collapsed;
                verticalMeasure.tbLeftTop.Visibility = Visibility.Collapsed;
                verticalMeasure.tbLeftBottom.Visibility = Visibility.Collapsed;
            }
        }
    }
}
