/*
 * Draws eight labelled histogram slots around a central diamond with a hollow circle, plus an X/Y
 * axis glyph near the lower-left corner. Everything goes into one DrawingVisual that the panel
 * shows as its background brush. Init builds the brushes and the fixed table of slot positions
 * once. FillHistogram turns a dictionary of values keyed by slot number into coloured bars, marks
 * every value equal to the overall maximum in red and shows that maximum in a text element. Render
 * redraws everything from the panel's current size; it runs on Loaded, on every SizeChanged and at
 * the end of each FillHistogram.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace MilaRix
{
  /// <summary>
  /// RotateView.xaml 的交互逻辑
  /// </summary>
  public partial class RotateView : UserControl
  {
    #region field

    // 输出设备中心横坐标值
    private const double CenterX = 35;
    // 输出设备中心纵坐标值
    private const double CenterY = 35;
    // Y轴竖直线长度
    private const double YAxisHeight = 50;
    // X轴平行线长度
    private const double XAxisLength = 50;
    // 圆环中矩形的高度占整个圆环半径的比值
    private const float RectCenterPointScale = 0.2556390977443609f;
    /// <summary>
    /// Radius of the hollow centre circle, as a fraction of half the panel height; a 296-pixel-high
    /// panel gives about 0.1353 × 148 ≈ 20 pixels.
    /// </summary>
    private const float EllipseRadiusScale = 0.13533834586466165f;

    private const string YAxisString = "Y";
    private const double YAxisStringToYAxis = 5;
    /// <summary>
    /// The Y arrowhead strokes run from the axis tip 5 pixels sideways and 5 pixels down, because
    /// WPF's y grows downward.
    /// </summary>
    private const double YAxisHorizonLength = 5;
    private const double YAxisVerticalLength = 5;

    private const string XAxisString = "X";
    /// <summary>
    /// Horizontal gap between the X axis tip and the left edge of the "X" label.
    /// </summary>
    private const double XAxisStringToXAxis = 3;
    private const double XAxisHorizonLength = 5;
    private const double XAxisVerticalLength = 5;
    #endregion

    #region 算法内部代码

    /// <summary>
    /// Reopened by every Render call, which replaces its previous content. m_Panel paints it
    /// through a VisualBrush, so a redraw updates the panel without adding child elements.
    /// </summary>
    private DrawingVisual m_DrawingVisual;

    Brush m_CenterRectBackgroundBrush;
    Brush m_BlueSmallRectBrush;

    Brush m_BlueHistogramBrush;
    /// <summary>
    /// Used for bars whose value equals the overall maximum; all other bars use
    /// m_BlueHistogramBrush.
    /// </summary>
    Brush m_RedHisgogramBrush;
    Brush m_HistogramBorderBrush;

    private Brush m_BackGroundBrush;
    private Brush m_AxisBrush;
    /// <summary>
    /// Eight slots built once by InitHistogramData; FillHistogram only swaps their bars and never
    /// adds or removes slots.
    /// </summary>
    List<HistogramData> m_lstHistogramData;

    #endregion

    #region life time

    /// <summary>
    /// 构造函数
    /// </summary>
    public RotateView()
    {
      // Must run before Init, which reads the named element m_Panel and looks up resources.
      InitializeComponent();

      Init();

      // Render depends on the panel's ActualWidth and ActualHeight, which only hold real values
      // after layout. Drawing therefore waits for Loaded and is repeated on each resize.
      this.SizeChanged += RotateView_SizeChanged;
      this.Loaded += RotateView_Loaded;
    }

    void RotateView_Loaded(object sender, RoutedEventArgs e)
    {
      Render();
    }

    void RotateView_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      Render();
    }

    private void Init()
    {
      m_BackGroundBrush = Brushes.White;

      m_CenterRectBackgroundBrush = (Brush)TryFindResource("CenterRectBackgroundColorKey");
      m_BlueSmallRectBrush = (Brush)TryFindResource("BlueRectBackgroundColorKey");

      var blueSolidColorBrush = m_BlueSmallRectBrush as SolidColorBrush;
      // A new brush with the same colour, so the marker brush and the blue bar brush are separate
      // objects.
      m_BlueHistogramBrush = new SolidColorBrush(blueSolidColorBrush.Color);

      m_RedHisgogramBrush = Brushes.Red;
      m_HistogramBorderBrush = Brushes.Black;
      m_AxisBrush = Brushes.Black;

      //初始化绘制逻辑
      m_DrawingVisual = new DrawingVisual();

      //初始化显示逻辑
      m_Panel.Background = new VisualBrush(m_DrawingVisual);

      InitHistogramData();
    }

    private void InitHistogramData()
    {
      // Reference panel size for which the slot centres below were laid out. Dividing each centre
      // by it stores the centre as fractions, so positions scale with the panel. For example, slot
      // 1# becomes 59/387 ≈ 0.152 of the width and 81/296 ≈ 0.274 of the height.
      double rotateViewActualWidth = 387;
      double rotateViewActualHeight = 296;

      //下面小矩形的中心点坐标
      m_lstHistogramData = new List<HistogramData>();

      // One pen of each kind is shared by all eight slots.
      Pen blueSmallRectPen = new Pen(m_BlueSmallRectBrush, 1);//蓝色小矩形边界
      Pen histogramBorderPen = new Pen(m_HistogramBorderBrush, 1);//直方图边界

      // 1# //成像空间0#，圆环1#位置依顺时针递增
      m_lstHistogramData.Add(new HistogramData(59 / rotateViewActualWidth,
        81 / rotateViewActualHeight,
        0,
        Anchor.Bottom,
        m_BlueSmallRectBrush, blueSmallRectPen,

        histogramBorderPen));

      // 2#
      m_lstHistogramData.Add(new HistogramData(215 / rotateViewActualWidth,
        42 / rotateViewActualHeight,
        1,
        Anchor.Right,
        m_BlueSmallRectBrush, blueSmallRectPen,
        histogramBorderPen));
      // 3#
      m_lstHistogramData.Add(new HistogramData(305 / rotateViewActualWidth,
        235 / rotateViewActualHeight,
        2,
        Anchor.Right,
        m_BlueSmallRectBrush, blueSmallRectPen,
        histogramBorderPen));
      // 4#
      m_lstHistogramData.Add(new HistogramData(208 / rotateViewActualWidth,
        270 / rotateViewActualHeight,
        3,
        Anchor.Right,
        m_BlueSmallRectBrush, blueSmallRectPen,
        histogramBorderPen));
      // 5#
      m_lstHistogramData.Add(new HistogramData(120 / rotateViewActualWidth,
        100 / rotateViewActualHeight,
        4,
        Anchor.Bottom,
        m_BlueSmallRectBrush, blueSmallRectPen,
        histogramBorderPen));
      // 6#
      m_lstHistogramData.Add(new HistogramData(198 / rotateViewActualWidth,
        90 / rotateViewActualHeight,
        5,
        Anchor.Right,
        m_BlueSmallRectBrush, blueSmallRectPen,
        histogramBorderPen));
      // 7#
      m_lstHistogramData.Add(new HistogramData(270 / rotateViewActualWidth,
        195 / rotateViewActualHeight,
        6,
        Anchor.Right,
        m_BlueSmallRectBrush, blueSmallRectPen,
        histogramBorderPen));
      // 8#
      m_lstHistogramData.Add(new HistogramData(194 / rotateViewActualWidth,
        221 / rotateViewActualHeight,
        7,
        Anchor.Right,
        m_BlueSmallRectBrush, blueSmallRectPen,
        histogramBorderPen));
    }

    #endregion

    #region 显示逻辑

    /// <summary>
    /// Recomputes every coordinate from the panel's current size. It then records the background,
    /// axis glyph, diamond, circle and all histograms in a single RenderOpen/Close pass.
    /// </summary>
    private void Render()
    {
      //绘制逻辑
      double actualWidth = m_Panel.ActualWidth;
      double actualHeight = m_Panel.ActualHeight;

      // Y轴竖直线起点
      Point YAxisStartPoint = new Point(CenterX, actualHeight - CenterY);
      // Y轴竖直线终点
      Point YAxisEndPoint = new Point(YAxisStartPoint.X, YAxisStartPoint.Y - YAxisHeight);

      // The Y arrowhead uses two short strokes from the top tip, one 5 pixels left and one 5
      // pixels right, each ending 5 pixels lower.
      Point YAxisLeftHorizonEndPoint = new Point(YAxisEndPoint.X - YAxisHorizonLength,
        YAxisEndPoint.Y + YAxisVerticalLength);
      Point YAxisRightHorizonEndPoint = new Point(YAxisEndPoint.X + YAxisHorizonLength,
        YAxisEndPoint.Y + YAxisVerticalLength);

      // X轴平行线起点
      Point XAxisStartPoint = new Point(CenterX, actualHeight - CenterY);
      // X轴平行线终点
      Point XAxisEndPoint = new Point(XAxisStartPoint.X + XAxisLength, XAxisStartPoint.Y);
      // The X arrowhead uses two strokes from the right tip, each ending 5 pixels back along the
      // axis, one 5 pixels above it and one 5 pixels below.
      Point XAxisUpperVerticalStartPoint = new Point(XAxisEndPoint.X - XAxisHorizonLength,
        XAxisEndPoint.Y - XAxisVerticalLength);
      Point XAxisBottomVerticalStartPoint = new Point(XAxisEndPoint.X - XAxisHorizonLength,
        XAxisEndPoint.Y + XAxisVerticalLength);

      // 绘制Y
      FormattedText textY = GetFormattedText(YAxisString);

      // Places the "Y" label left of the axis tip, with its right edge YAxisStringToYAxis before
      // the tip, and centres it vertically on the tip.
      Point YTextAnchorPoint = new Point(YAxisEndPoint.X - YAxisStringToYAxis - textY.Width,
        YAxisEndPoint.Y - textY.Height / 2);

      // 绘制X
      FormattedText textX = GetFormattedText(XAxisString);
      // Places the "X" label just right of the X axis tip, centred vertically on the axis line.
      Point XAxisTextPoint = new Point(XAxisEndPoint.X + XAxisStringToXAxis,
        XAxisEndPoint.Y - textX.Height / 2);

      // 矩形中心小矩形top左右
      double centerRectHeight = RectCenterPointScale * actualHeight / 2;
      // centerRectHeight is the diamond's half-diagonal. For a 296-pixel-high panel it is 0.2556 ×
      // 148 ≈ 37.8, so the four points lie 37.8 pixels left of, above, right of and below the
      // panel centre.
      Point centerPoint = new Point(actualWidth / 2, actualHeight / 2);
      Point leftPoint = new Point(centerPoint.X - centerRectHeight, centerPoint.Y);
      Point topPoint = new Point(centerPoint.X, centerPoint.Y - centerRectHeight);
      Point RightPoint = new Point(centerPoint.X + centerRectHeight, centerPoint.Y);

      Point bottomPoint = new Point(centerPoint.X, centerPoint.Y + centerRectHeight);
      //四个小矩形中心填充  
      
      DrawingContext drawingContext = m_DrawingVisual.RenderOpen();
      
      //画出背景色，不要白色的空白 
      drawingContext.DrawRectangle(m_BackGroundBrush, new Pen(m_BackGroundBrush, 0),
              new Rect(0, 0, actualWidth, actualHeight));

      Pen pen = new Pen(m_AxisBrush, 2);
      // Y
      drawingContext.DrawLine(pen, YAxisStartPoint, YAxisEndPoint);
      drawingContext.DrawLine(pen, YAxisEndPoint, YAxisLeftHorizonEndPoint);
      drawingContext.DrawLine(pen, YAxisEndPoint, YAxisRightHorizonEndPoint);

      // X
      drawingContext.DrawLine(pen, YAxisStartPoint, XAxisEndPoint);
      drawingContext.DrawLine(pen, XAxisEndPoint, XAxisUpperVerticalStartPoint);
      drawingContext.DrawLine(pen, XAxisEndPoint, XAxisBottomVerticalStartPoint);

      // Y
      drawingContext.DrawText(textY, YTextAnchorPoint);
      // X
      drawingContext.DrawText(textX, XAxisTextPoint);

      // The figure starts at the left point and adds segments to top, right and bottom. The fill
      // treats the figure as closed, so the whole diamond area is painted even without a segment
      // back to the left point.
      PathFigure myPathFigure = new PathFigure();
      myPathFigure.StartPoint = leftPoint;
      LineSegment leftToTopLineSegment = new LineSegment();
      leftToTopLineSegment.Point = topPoint;
      myPathFigure.Segments.Add(leftToTopLineSegment);
      LineSegment topToRightLineSegment = new LineSegment();
      topToRightLineSegment.Point = RightPoint;
      myPathFigure.Segments.Add(topToRightLineSegment);
      LineSegment rightToBottomLineSegment = new LineSegment();
      rightToBottomLineSegment.Point = bottomPoint;
      myPathFigure.Segments.Add(rightToBottomLineSegment);


      PathGeometry myPathGeometry = new PathGeometry();
      myPathGeometry.Figures.Add(myPathFigure);
      Pen p = new Pen(m_CenterRectBackgroundBrush, 1);
      drawingContext.DrawGeometry(m_CenterRectBackgroundBrush, p, myPathGeometry);
      //中心空圆
      double centerRadius = EllipseRadiusScale * actualHeight / 2;
      // Drawn after the diamond with the background brush, so it covers the diamond's middle and
      // leaves a hollow circle.
      drawingContext.DrawEllipse(m_BackGroundBrush, p, centerPoint, centerRadius, centerRadius);

      //绘制八个直方图
      DrawHistogram(drawingContext, actualWidth, actualHeight, GetMaxValue());
      // Close commits everything recorded since RenderOpen to m_DrawingVisual.
      drawingContext.Close();
    }

    /// <summary>
    /// Every slot receives the same maximum, so bar heights are comparable across slots.
    /// </summary>
    private void DrawHistogram(DrawingContext drawingContext, double actualWidth, double actualHeight, float maxRectData)
    {
      foreach (HistogramData histogramData in m_lstHistogramData)
      {
        DrawHistogram(drawingContext, histogramData, actualWidth, actualHeight, maxRectData);
      }
    }

    /// <summary>
    /// Draws one slot: the marker square at its scaled point, the "n#" label above it, and then its
    /// bars to the right, if there are any.
    /// </summary>
    private void DrawHistogram(DrawingContext drawingContext, HistogramData histogramData, double actualWidth, double actualHeight, float maxRectData)
    {
      //获取小矩形中心坐标
      double x = histogramData.m_XScale * actualWidth;
      double y = histogramData.m_YScale * actualHeight;

      // 小矩形左上角坐标
      double sx = x - HistogramData.SmallRectWidth;
      // The marker is placed with its bottom-right corner at the scaled point (x, y), so it spans
      // x−10..x and y−10..y.
      double sy = y - HistogramData.SmallRectHeight;

      //先画下面的小矩形
      drawingContext.DrawRectangle(histogramData.m_BlueSmallRectBrush, histogramData.m_BlueSmallRectPen,
        new Rect(sx, sy, HistogramData.SmallRectWidth, HistogramData.SmallRectHeight));

      string drawingStr = histogramData.GetDrawString();
      FormattedText drawingText = GetFormattedText(drawingStr);

      double drawingTextAnchorX;
      // Both branches produce sx + (SmallRectWidth − width) / 2, which centres the label over the
      // marker. For example, a 16-pixel-wide label starts 3 pixels left of the marker.
      if (drawingText.Width > HistogramData.SmallRectWidth)
      {
        drawingTextAnchorX = sx - (drawingText.Width - HistogramData.SmallRectWidth) / 2;
      }
      else
      {
        drawingTextAnchorX = sx + (HistogramData.SmallRectWidth - drawingText.Width) / 2;
      }
      // The label's bottom sits DrawingStringToRect (3 pixels) above the marker's top.
      double drawingTextAnchorY = sy - drawingText.Height - HistogramData.DrawingStringToRect;
      drawingContext.DrawText(drawingText, new Point(drawingTextAnchorX, drawingTextAnchorY));


      List<RectData> lstRectData = histogramData.GetData();

      // A slot with no bars shows only its marker and label.
      if (lstRectData.Count > 0)
      {

        // 绘制五个值信息色块和文字信息
        //// 计算色块矩形的坐标，并绘制
        double firstRectTl_X = x + HistogramData.HisgogramToRect;

        // Parallel lists: entry i of each list describes bar i. They are filled completely before
        // any bar is drawn.
        List<double> lstRectWidth = new List<double>();
        List<double> lstRectHeight = new List<double>();
        List<double> lstRectTl_X = new List<double>();
        List<double> lstRectTl_Y = new List<double>();

        List<FormattedText> lstFormatText = new List<FormattedText>();
        List<Point> lstDrawStringPoint = new List<Point>();
        // 自上而下
        for (int i = 0; i < lstRectData.Count; i++)
        {
          RectData recData = lstRectData[i];

          // Height is linear in the value against the shared maximum. A value equal to the maximum
          // gets the full 40 pixels, and half the maximum gets 20.
          lstRectHeight.Add(recData.m_Value / maxRectData * HistogramData.BlueRectMaxHeight);

          lstRectWidth.Add(HistogramData.BlueRectWidth);

          // Bars sit edge to edge: the first starts 8 pixels right of x, and each later bar starts
          // one previous width further. With 12-pixel bars they start at x+8, x+20 and x+32.
          if (i >= 1)
          {
            firstRectTl_X = firstRectTl_X + lstRectWidth[i - 1];
          }
          lstRectTl_X.Add(firstRectTl_X);

          // The bar top is measured from the marker's bottom edge, so bars sit beside the marker.
          lstRectTl_Y.Add(y - lstRectHeight[i]);

          // Each bar's caption is the string stored with its RectData.
          FormattedText formatText = GetFormattedText(recData.m_DrawString);
          lstFormatText.Add(formatText);


          // recData.m_DrawString String绘制位置,
          // x坐标 (BlueRectWidth - formatTxt.width )/2 + lstRectTl_X[i]
          double mpX = (HistogramData.BlueRectWidth - formatText.Width) / 2 + lstRectTl_X[i];
          // y坐标 lstRectTl_Y[i] + lstRectHeight[i] + m_StringToRect
          double mpY = lstRectTl_Y[i] + lstRectHeight[i] + HistogramData.RectBottomStringToRectBottomLength;

          lstDrawStringPoint.Add(new Point(mpX, mpY));
        }

        // 绘制长方形和文字
        for (int i = 0; i < lstRectData.Count; i++)
        {
          RectData recData = lstRectData[i];

          // The brush was chosen in FillHistogram: red for values equal to the maximum, blue
          // otherwise.
          Brush brush = recData.m_Brush;

          drawingContext.DrawRectangle(brush, histogramData.m_histogramBorderPen, new Rect(lstRectTl_X[i], lstRectTl_Y[i], lstRectWidth[i], lstRectHeight[i]));

          drawingContext.DrawText(lstFormatText[i], lstDrawStringPoint[i]);
        }
      }
    }
    #endregion

    #region 辅助算法
    /// <summary>
    /// 获取格式化字符
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private FormattedText GetFormattedText(string str)
    {
      // All text in the view uses the control's font family and size, in bold and in the axis
      // brush. Callers use the returned Width and Height to position labels.
      var typeface = new Typeface(this.FontFamily, System.Windows.FontStyles.Normal, System.Windows.FontWeights.Bold, FontStretches.Normal);

      var formattedText = new FormattedText(str,  System.Globalization.CultureInfo.CurrentCulture,
                                          FlowDirection.LeftToRight, typeface, this.FontSize, m_AxisBrush);
      return formattedText;
    }

    /// <summary>
    /// 获取最大矩形值
    /// </summary>
    /// <returns></returns>
    private float GetMaxValue()
    {
      // Scans slots in order and, within each slot, stops at the first bar flagged m_IsAllRectMax,
      // taking its value. FillHistogram flags only bars equal to the overall maximum, so any
      // flagged bar yields that maximum. With no bars at all, the result is 0.
      float maxValue = 0;
      foreach (HistogramData histogramData in m_lstHistogramData)
      {
        List<RectData> lstRectData = histogramData.GetData();

        foreach (RectData rectData in lstRectData)
        {
          if (rectData.m_IsAllRectMax)
          {
            maxValue = rectData.m_Value;
            break;
          }
        }
      }
      return maxValue;
    }
    #endregion

    #region 接口
    /// <summary>
    /// Keys are 1-based slot numbers (key 1 fills slot "1#", index 0), and each list gives bar
    /// values in display order. Every slot is cleared and the readout hidden first, so a null or
    /// empty dictionary, or one holding only empty lists, leaves all slots empty. The view is
    /// redrawn in every case.
    /// </summary>
    public void FillHistogram(Dictionary<int, List<float>> dicPositionNumData)
    {
      // 隐藏最大值控件
      m_tbMaxValue.Visibility = System.Windows.Visibility.Collapsed;
      //// 重置最大值
      m_RunMaxValue.Text = "";

      // 清空所有数据
      foreach (HistogramData histogramData in m_lstHistogramData)
      {
        histogramData.FillData(null);
      }

      if (dicPositionNumData != null && dicPositionNumData.Count > 0)
      {
        //// 选出最大值
        bool isFirst = false;
        float maxValue = 0;
        foreach (int key in dicPositionNumData.Keys)
        {
          List<float> lstData = dicPositionNumData[key];

          if (lstData == null || lstData.Count == 0)
          {
            continue;
          }
          for (int i = 0; i < lstData.Count; i++)
          {
            float data = lstData[i];
            // isFirst records whether any value has been seen, so the first value seeds maxValue
            // and negative data works. For example, [-3, -1] gives -1.
            if (!isFirst)
            {
              isFirst = true;
              maxValue = data;
            }
            else
            {
              if (data > maxValue)
              {
                maxValue = data;
              }
            }
          }

        }

        if (isFirst)
        {
          // The readout appears only if at least one value was found.
          m_tbMaxValue.Visibility = System.Windows.Visibility.Visible;
          m_RunMaxValue.Text = maxValue.ToString();

          foreach (int positionNum in dicPositionNumData.Keys)
          {
            // 依据Key查找所对应的HistogramData
            var histogramDatas = (from s in m_lstHistogramData
                                  where s.GetHistogramIndex() + 1 == positionNum
                                  select s);
            // Keys that match no slot index + 1 (anything outside 1 to 8) find no slot and are
            // skipped.
            HistogramData histogramData = histogramDatas.FirstOrDefault();
            if (histogramData != null)
            {
              // A null list is treated as empty, which leaves that slot with no bars.
              List<float> lstData = dicPositionNumData[positionNum] ?? new List<float>();
              List<RectData> lstRectData = new List<RectData>();

              for (int i = 0; i < lstData.Count; i++)
              {
                float data = lstData[i];
                Brush brush = null;
                bool isMax = false;

                // The bar's caption depends only on its position i in the list.
                string directionString = PositionInfo.GetDirectionString(i);

                // Uses exact equality with the overall maximum, so ties are all red. For example,
                // [5, 9, 9] colours both 9 bars red.
                if (data == maxValue)
                {
                  brush = m_RedHisgogramBrush;
                  isMax = true;
                }
                else
                {
                  brush = m_BlueHistogramBrush;
                  isMax = false;
                }

                RectData rectData = new RectData(brush, data, isMax, directionString);
                lstRectData.Add(rectData);

              }

              histogramData.FillData(lstRectData);
            }
          }
        }
      }

      // Redraws in every case, so cleared slots also disappear from the view.
      Render();
    }
    #endregion

    #region 释放
    /// <summary>
    /// Only detaches the two event handlers that were attached in the constructor.
    /// </summary>
    public void Dispose()
    {
      this.SizeChanged -= RotateView_SizeChanged;
      this.Loaded -= RotateView_Loaded;
    }
    #endregion
  }
}
