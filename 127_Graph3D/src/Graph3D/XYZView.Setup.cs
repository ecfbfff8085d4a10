/*
 * Holds the setup and state of a 3D chart view, a WPF user control. It keeps the model size, a
 * trackball-driven camera, the point counts and the visible Y index range. MaxXCount is derived
 * from the width of that Y range by ReCalXMaxCount, and XDataCount only accepts values up to it.
 * Changing either count throws away the observe points and the moved point, then rescales. Once
 * loaded, the control rescales when its size changes. Trackball changes move the axis text, and
 * rotations also reset the reference position.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using System.Collections.Generic;
using Algorithm;
using Graph3D;
using ObdeVio;
using Display;


namespace BRARENIA
{
    public partial class XYZView : UserControl, I3DView
    {
        #region Constants
        /// <summary>
        /// 默认最多点的个数最大为256
        /// </summary>
        private const int MaxCount = 256;
        /// <summary>
        /// 模型宽度
        /// </summary>
        private readonly double MODELWIDTH;
        /// <summary>
        /// 模型高度
        /// </summary>
        private readonly double MODELHEIGHT;
        /// <summary>
        /// 模型深度
        /// </summary>
        private readonly double MODELDEPTH;
        /// <summary>
        /// 轨迹球
        /// </summary>
        private Trackball trackball;
        /// <summary>
        /// 坐标系文本样式
        /// </summary>
        private Style txtStyle;

        /// <summary>
        /// 每个显示单元的长度
        /// </summary>
        private double unitLength;

        #endregion

        #region Data Members

        #region 观察点

        /// <summary>
        /// 观察点列表
        /// </summary>
        private List<ObservePoint> observePoints;

        #endregion

        private List<List<Point3D>> dataPoint3Ds;

        /// <summary>
        /// Set to null together with observePoints in XDataCount, ReCalXMaxCount and Reset, so it
        /// never survives a change of count or range.
        /// </summary>
        private ObservePoint mvPoint;
        #region Count

        #region Receier

        /// <summary>
        /// X数量
        /// </summary>
        private int xCount;
        /// <summary>
        /// Y数量
        /// </summary>
        private int yCount;
        /// <summary>
        /// Z数量
        /// </summary>
        private int zCount;

        /// <summary>
        /// 每个显示的宽度
        /// </summary>
        private int xSide;
        /// <summary>
        /// 每个显示的长度
        /// </summary>
        private int ySide;

        /// <summary>
        /// 当前视图的Ｘ数量
        /// </summary>
        private int viewXCount;
        /// <summary>
        /// 当前视图Y开始下标
        /// </summary>
        private int viewYStartIndex;
        /// <summary>
        /// 当前视图Y结束下标
        /// </summary>
        private int viewYEndIndex;

        /// <summary>
        /// 当前数据中X数量
        /// </summary>
        private int xDataCounts;

        /// <summary>
        /// 源数据
        /// </summary>
        private Signal mSourceSignal;

        #endregion

        /// <summary>
        /// X类型改变是否在处理
        /// </summary>
        private bool bIsXTypeChange = false;
        /// <summary>
        /// 最大X数量
        /// </summary>
        private int maxXCount;

        /// <summary>
        /// 发送端单元最大容纳数量【即最大分片大小】
        /// 发送最大变化值
        /// </summary>
        public int MaxXCount
        {
            get { return maxXCount; }
            // Only ReCalXMaxCount assigns this from outside the getter; outside code can read the
            // limit but not set it.
            private set
            {
                // Assigning the same value raises no AllowMaxCountChanged event, so listeners only
                // hear about real changes.
                if (value.Equals(maxXCount))
                {
                    return;
                }

                maxXCount = value;
                OnAllowMaxCountChanged(new RoutedEventArgs());
            }
        }
        /// <summary>
        /// 发送端X数量
        /// </summary>
        private int xDataCount;

        /// <summary>
        /// 发送端X数量
        /// </summary>
        public int XDataCount
        {
            get { return xDataCount; }
            set
            {
                // A value above MaxXCount is dropped silently, keeping the old count and the
                // observe points, so a larger count needs a wider limit from ReCalXMaxCount first.
                if (MaxXCount < value)
                {
                    return;
                }

                xDataCount = value;
                // The observe state is cleared here but modelData.Points is kept, unlike in
                // ReCalXMaxCount, so the plotted data stays until the next update.
                mvPoint = null;
                observePoints.Clear();
                icObserve.ItemsSource = null;
                // The cell sizes are zeroed so no size from the previous count is left when
                // ReCalScale runs.
                xSide = ySide = 0;
                ReCalScale();
            }
        }

        /// <summary>
        /// 开始下标与结束下标
        /// </summary>
        public int ViewYStartIndex
        {
            get { return viewYStartIndex; }
            private set { viewYStartIndex = value; }
        }
        public int ViewYEndIndex
        {
            get { return viewYEndIndex; }
            private set { viewYEndIndex = value; }
        }
        #endregion

        #region Digits

        /// <summary>
        /// XScaleValue
        /// </summary>
        public int XDigits
        {
            get { return xDigits; }
            // Setting this triggers no redraw, unlike YDigits and ZDigits.
            set { xDigits = value; }
        }
        /// <summary>
        /// YScaleValue
        /// </summary>
        public int YDigits
        {
            get { return yDigits; }
            set
            {
                // Skips RerenderYScale when the digit count is unchanged.
                if (value.Equals(yDigits))
                {
                    return;
                }
                yDigits = value;
                RerenderYScale();
            }
        }
        /// <summary>
        /// ZScaleValue
        /// </summary>
        public int ZDigits
        {
            get { return zDigits; }
            // Calls ResetZScaleValue on every assignment, even when the value is the same.
            set { zDigits = value; ResetZScaleValue(); }
        }

        private int xDigits;
        private int yDigits;
        private int zDigits;
        #endregion

        /// <summary>
        /// 信息显示格式
        /// </summary>
        public string InfoFormat
        {
            get { return infoFormat; }
            set { infoFormat = value; }
        }

        /// <summary>
        /// IS SELECT FOR SHOW
        /// </summary>
        private bool isSelect = false;
        /// <summary>
        /// EDIT TYPE
        /// </summary>
        private EditType _editType;
        /// <summary>
        /// 默认XYZ
        /// </summary>
        private bool _isXYZ;
        /// <summary>
        /// 默认最小X
        /// </summary>
        private double _minX;
        /// <summary>
        /// 默认最大X
        /// </summary>
        private double _maxX;
        /// <summary>
        /// 默认最小Y
        /// </summary>
        private double _minY;
        /// <summary>
        /// 默认最大Y
        /// </summary>
        private double _maxY;
        /// <summary>
        /// 默认最小Z
        /// </summary>
        private double _minZ;
        /// <summary>
        /// 默认最大Z
        /// </summary>
        private double _maxZ;

        /// <summary>
        /// 坐标系样式
        /// </summary>
        private AxisStyle _viewType;

        #region Event

        /// <summary>
        /// 允许的最大数量改变
        /// </summary>
        private RoutedEventHandler allowMaxCountHandler;
        /// <summary>
        /// These callbacks take Windows Forms event argument types, not the WPF MouseEventArgs used
        /// by the handlers below.
        /// </summary>
        private Action<System.Windows.Forms.MouseEventArgs> mouseDownHandler;
        private Action<System.Windows.Forms.MouseEventArgs> mouseLeaveAction;
        private Action<System.Windows.Forms.MouseEventArgs> mouseMoveAction;
        private Action<System.Windows.Forms.KeyEventArgs> keyDownAction;

        #endregion

        /// <summary>
        /// 显示样式
        /// </summary>
        private Display.StyleParamter _StyleParamter;
       
        #region I3DView 成员
        /// <summary>
        /// X轴类型
        /// </summary>
        private int m_XAxisType;
       

        #endregion

        private string infoFormat;
        private bool isEditMode;
        private bool isUpdating;
        private float xScaleStep;
        private string xAxisTitle;
        private bool isOrderFFTSignal;
        private float orderUpLimit;
        private double minYValue;
        private double defaultZMax;
        private double defaultZMin;
        private bool isZScaleDirty;
        private double dBReference;
        private AXIS_Y_TYPE linear;
        private int? selectedIndex;
        private bool isAnalysis;
        private bool isAutoZAxis;
        private bool isGridVisible;
        private int observeCount;
        private int pointCount;
        private float leftMargin;
        private float manualMaxX;
        private float manualMinZ;
        private float bottomMargin;
        private int lineIndex;
        private int columnIndex;
        private int endCanvas;
        private float scaleOffsetX;
        private float scaleOffsetY;

        #endregion

        /// <summary>
        /// 根据当前视图Y范围重新计算最大X数量
        /// </summary>
        private void ReCalXMaxCount()
        {
            // The log of the Y span is truncated to an int, for example a span of 1000 gives 9 and
            // a span of 65536 gives 16.
            int count = (int)Math.Log(ViewYEndIndex - ViewYStartIndex, 2d);
            // The limit halves each time the span doubles. A span of 65536 gives 2^(19-16) = 8,
            // and a span of 1000 gives 2^10 = 1024, which is clamped to 256 below.
            count = (int)Math.Pow(2d, 19 - count);
            // The result is kept within 2..MaxCount. A span of 2^19 or more gives 1 or a fraction
            // that truncates to 0, and then becomes 2.
            if (count < 2)
            {
                count = 2;
            }
            else if (count > MaxCount)
            {
                count = MaxCount;
            }

            // The limit is set first so the AllowMaxCountChanged listeners run before the view is
            // cleared. The plotted points are also set to null here, because the old data may not
            // fit the new limit.
            MaxXCount = count;
            mvPoint = null;
            observePoints.Clear();
            icObserve.ItemsSource = null;
            modelData.Points = null;
            xSide = ySide = 0;
            ReCalScale();
        }

        /// <summary>
        /// 初始化坐标系基础元素
        /// </summary>
        private void InitializeBase()
        {
            // The as cast leaves txtStyle null if the resource is not a Style.
            txtStyle = this.Resources["LabelScaleStyle"] as Style;
            // The tags store 3D anchor points, with the X title at the bottom edge centre and the
            // Y title at the right edge centre of the model rectangle.
            tbXTitle.Tag = new Point3D(0d, -MODELHEIGHT / 2d, 0d);
            tbYTitle.Tag = new Point3D(MODELWIDTH / 2d, 0d, 0d);

            // The camera follows the trackball transform, and the reference camera is given the
            // trackball's current rotation so both start out aligned.
            camera.Transform = trackball.Transform3D;
            SetTrackballContainer(trackball, ccView3D);
            SetCameraTransform(cameraRef, GetTrackballRotation(trackball));

            // The four corners of the model rectangle lie in the z = 0 plane, in the order
            // top-left, top-right, bottom-left, bottom-right.
            Point3DCollection positions = new Point3DCollection();
            positions.Add(new Point3D(-MODELWIDTH / 2d, MODELHEIGHT / 2d, 0d));
            positions.Add(new Point3D(MODELWIDTH / 2d, MODELHEIGHT / 2d, 0d));
            positions.Add(new Point3D(-MODELWIDTH / 2d, -MODELHEIGHT / 2d, 0d));
            positions.Add(new Point3D(MODELWIDTH / 2d, -MODELHEIGHT / 2d, 0d));
            meshFrame.Positions = positions;
        }

        private void XYZView_Loaded(object sender, RoutedEventArgs e)
        {
            trackball.ViewChanged += new EventHandler(_trackball_ViewChanged);
            this.SizeChanged += new SizeChangedEventHandler(Chart3D_SizeChanged);
            // The scale is computed before ResetRefPos, so the reference position is set against
            // the current size.
            ReCalScale();
            ResetRefPos();
        }

        private void Contrain_MouseEnter(object sender, MouseEventArgs e)
        {
            // The trackball is rebound to whichever element the mouse entered, so dragging over
            // that element rotates the view. If the sender is not a FrameworkElement, null is
            // passed.
            SetTrackballContainer(trackball, sender as FrameworkElement);
        }

        private void Chart3D_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ReCalScale();
        }

        private void _trackball_ViewChanged(object sender, EventArgs e)
        {
            // Text positions are refreshed on every view change, because the labels follow the
            // projected 3D anchors.
            ReloadTextPos();
            // Only changes raised by an AxisAngleRotation3D also reset the reference position.
            if (!(sender is AxisAngleRotation3D))
            {
                return;
            }
            ResetRefPos();
        }

        /// <summary>
        /// 重置视图
        /// </summary>
        public void Reset()
        {
            // The model gets an empty collection rather than null, so it has a valid, empty point
            // set after a reset.
            modelData.Points = new Point3DCollection();
            mvPoint = null;
            observePoints.Clear();
            icObserve.ItemsSource = null;
            // The Y range is collapsed to 0..0, but ReCalXMaxCount is not called, so MaxXCount
            // keeps its previous value.
            ViewYEndIndex = ViewYStartIndex = 0;
            RerenderXScale();
            RerenderYScale();
        }
    }
}
