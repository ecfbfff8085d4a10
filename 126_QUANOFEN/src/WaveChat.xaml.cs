/*
 * Draws waves on the grid chart with axis labels, two zoom buttons above the plot and an optional
 * red position cursor on a separate transparent canvas layer. DrawAnalysedData replaces the waves
 * with a single one built from parallel x/y arrays and redraws. Each render takes the vertical
 * range from all waves, widens it by the zoom factor and draws each wave through its own
 * GetChartPoints. RenderLocationLine redraws the cursor layer on its own, reusing the
 * drawingPoints and zoom-button positions left by the last render. Button clicks and the wheel
 * change zoom, and dragging with the left button moves the cursor.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace QUANOFEN
{
  public partial class WaveChat : BasicChat
  {
    protected double minVlaue;
    protected double maxValue;

    public bool ShowPositionLine { get; set; }

    /// <summary>
    /// Digit-count changes also redraw the cursor layer because its value text uses these counts.
    /// </summary>
    public override int YDigitalCount
    {
      get
      {
        return _YDigitalCount;
      }
      set
      {
        _YDigitalCount = value;
        Render();
        RenderLocationLine();
      }
    }

    public override int XDigitalCount
    {
      get
      {
        return _XDigitalCount;
      }
      set
      {
        _XDigitalCount = value;
        Render();
        RenderLocationLine();
      }
    }

    /// <summary>
    /// Waves drawn on each render; all of them set the vertical range, while waves[0] alone drives
    /// the X labels and the position cursor.
    /// </summary>
    protected List<Wave> waves = new List<Wave>();
    /// <summary>
    /// Index into waves[0] where the cursor sits; dragging sets it and DrawAnalysedData resets it
    /// to 0.
    /// </summary>
    protected int selectedIndex;
    /// <summary>
    /// Screen points of the wave drawn last, kept so the cursor can find where it meets the curve.
    /// </summary>
    protected Point[] drawingPoints;
    /// <summary>
    /// Fraction by which the data range is widened on each side; 0 shows the exact data extent, and
    /// the handlers never let it go below 0.
    /// </summary>
    protected double zoom;

    /// <summary>
    /// 层定位相关控件
    /// </summary>
    private Canvas layerLocationCanvas;
    /// <summary>
    /// The cursor layer is added to canvasesContainer in the constructor and drawn apart from the
    /// main visual, so moving the cursor does not redraw the waves.
    /// </summary>
    private VisualBrush layerLocationVisualBrush;

    //缩放控制条的位置
    private Point zoomInCenter;
    private Point zoomOutCenter;
    private double zoomCtrlSize = 6;
    private Pen zoomCtrlPen = new Pen(Brushes.Silver, 1);
    private Pen zoomCtrlInnerPen = new Pen(Brushes.LightSlateGray, 3);

    /// <summary>
    /// 默认构造函数
    /// </summary>
    public WaveChat()
    {
      this.MouseDown += stageCanvas_MouseDown;
      this.MouseMove += stageCanvas_MouseMove;
      this.MouseWheel += stageCanvas_MouseWheel;
      // Both layers must redraw on resize because every position derives from ActualWidth and
      // ActualHeight.
      this.SizeChanged += OnSizeChanged;

      layerLocationCanvas = new Canvas();
      layerLocationVisualBrush = new VisualBrush();
      layerLocationVisualBrush.Visual = new DrawingVisual();
      layerLocationCanvas.Background = layerLocationVisualBrush;
      canvasesContainer.Children.Add(layerLocationCanvas);     
    }

    private void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
      Render();
      RenderLocationLine();
    }

    /// <summary>
    /// 特殊绘制控件，与普通的绘制方式不同
    /// </summary>
    protected void RenderLocationLine()
    {
      // When ShowPositionLine is false the layer keeps whatever it last showed.
      if (!ShowPositionLine)
      {
        return;
      }

      var chartVisual = layerLocationVisualBrush.Visual as DrawingVisual;
      if (null != chartVisual)
      {
        var drawingContext = chartVisual.RenderOpen();
        // The transparent fill lets the main chart show through underneath.
        drawingContext.DrawRectangle(Brushes.Transparent, ChartOutline, new Rect(new Size(this.ActualWidth, this.ActualHeight)));

        if (0 < waves.Count && 0 < waves[0].Length)
        {
          DrawPositionLine(drawingContext, waves[0]);
        }

        drawingContext.Close();
      }
    }

    /// <summary>
    /// Does nothing unless both arrays are non-null and of equal length. The digit counts are
    /// written to the fields directly, which skips the setters' extra renders.
    /// </summary>
    public void DrawAnalysedData(float[] yData, float[] xData, string unitY, string unitX, int digitalCount = 3, int xDigitalCount = 3)
    {
      if (null == yData || null == xData || yData.Length != xData.Length)
      {
        return;
      }
      _YDigitalCount = digitalCount;
      _XDigitalCount = xDigitalCount;

      waves.Clear();
      selectedIndex = 0;
      //绘制原始波形
      int k, count = yData.Length;
      Wave wave = new Wave(count, new Pen(Brushes.WhiteSmoke, 1));

      for (k = 0; k < count; k++)
      {
        wave.SetData(k, xData[k], yData[k]);
      }
      waves.Add(wave);

      wave.UnitX = unitX;
      wave.UnitY = unitY;
      Render();
      RenderLocationLine();
    }

    /// <summary>
    /// Order matters: base.DrawContent computes originPoint, endpoint and the chart size that the
    /// zoom buttons and waves then use.
    /// </summary>
    protected override void DrawContent(DrawingContext drawingContext)
    {
      base.DrawContent(drawingContext);
      DrawZoomCtrl(drawingContext);
      DrawWaves(drawingContext, waves);
    }

    private void DrawZoomCtrl(DrawingContext drawingContext)
    {
      // Both buttons are centred vertically in the top margin, and zoom-out sits 4 × zoomCtrlSize
      // (24) to the right of zoom-in.
      zoomInCenter = new Point(originPoint.X + zoomCtrlSize, endpoint.Y - chartMargin.Top / 2);
      zoomOutCenter = new Point(originPoint.X + zoomCtrlSize + zoomCtrlSize * 4, endpoint.Y - chartMargin.Top / 2);

      Size tmpSize = new Size(zoomCtrlSize * 3, zoomCtrlSize * 3);

      Rect zoomCtrl;
      if (true)
      {
        Point somePoint = new Point(zoomInCenter.X - tmpSize.Width / 2, zoomInCenter.Y - tmpSize.Height / 2);
        zoomCtrl = new Rect(somePoint, tmpSize);
        drawingContext.DrawRoundedRectangle(zoomCtrlInnerPen.Brush, zoomCtrlPen, zoomCtrl, zoomCtrlSize, zoomCtrlSize);
      }
      if (true)
      {
        Point somePoint = new Point(zoomOutCenter.X - tmpSize.Width / 2, zoomOutCenter.Y - tmpSize.Height / 2);
        zoomCtrl = new Rect(somePoint, tmpSize);
        drawingContext.DrawRoundedRectangle(zoomCtrlInnerPen.Brush, zoomCtrlPen, zoomCtrl, zoomCtrlSize, zoomCtrlSize);
      }      

      // Each button is an 18 × 18 rounded square with a circle of radius 6; zoom-in gets a plus
      // from two strokes and zoom-out a minus from one.
      EllipseGeometry ellipseGeometryHost = new EllipseGeometry(zoomInCenter, zoomCtrlSize, zoomCtrlSize);
      drawingContext.DrawGeometry(chartGridColor, zoomCtrlPen, ellipseGeometryHost);
      ellipseGeometryHost = new EllipseGeometry(zoomOutCenter, zoomCtrlSize, zoomCtrlSize);
      drawingContext.DrawGeometry(chartGridColor, zoomCtrlPen, ellipseGeometryHost);

      drawingContext.DrawLine(zoomCtrlInnerPen,
        new Point(zoomInCenter.X - zoomCtrlSize, zoomInCenter.Y), new Point(zoomInCenter.X + zoomCtrlSize, zoomInCenter.Y));
      drawingContext.DrawLine(zoomCtrlInnerPen,
        new Point(zoomInCenter.X, zoomInCenter.Y - zoomCtrlSize), new Point(zoomInCenter.X, zoomInCenter.Y + zoomCtrlSize));
      drawingContext.DrawLine(zoomCtrlInnerPen,
        new Point(zoomOutCenter.X - zoomCtrlSize, zoomOutCenter.Y), new Point(zoomOutCenter.X + zoomCtrlSize, zoomOutCenter.Y));
    }

    private bool IsZoomInClick(Point pos)
    {
      // The hit test is a 12 × 12 square with strict bounds around the button centre, matching the
      // drawn circle's extent.
      bool isX = Math.Abs(pos.X - zoomInCenter.X) < zoomCtrlSize;
      bool isY = Math.Abs(pos.Y - zoomInCenter.Y) < zoomCtrlSize;

      return isX && isY;
    }

    private bool IsZoomOutClick(Point pos)
    {
      bool isX = Math.Abs(pos.X - zoomOutCenter.X) < zoomCtrlSize;
      bool isY = Math.Abs(pos.Y - zoomOutCenter.Y) < zoomCtrlSize;

      return isX && isY;
    }

    protected bool processZoom_MouseDown(object sender, MouseButtonEventArgs e)
    {
      Point mousePos = e.GetPosition(this);

      double tmpZoom;
      if (IsZoomInClick(mousePos))
      {
        // Zoom-in narrows the range with a negative step, and zoom-out widens it.
        tmpZoom = -0.2;
      }
      else if (IsZoomOutClick(mousePos))
      {
        tmpZoom = 0.2;
      }
      else
      {
        return false;
      }

      // A zoom-in at 0 does nothing but still reports the click as handled, so the click does not
      // move the cursor.
      if (0 > tmpZoom && 0 == zoom)
      {
        return true;
      }

      zoom += tmpZoom;
      // Keeps zoom non-negative, so the range never shrinks inside the data extent.
      if (0 > zoom)
      {
        zoom = 0;
      }

      Render();
      RenderLocationLine();

      if (null != this.Cursor)
      {
        this.Cursor = null;
        e.Handled = true;
      }

      return true;
    }

    protected virtual void DrawWaves(DrawingContext drawingContext, List<Wave> waves)
    {
      minVlaue = double.MaxValue;
      maxValue = double.MinValue;
      foreach (var wave in waves)
      {
        minVlaue = (wave.MinValue < minVlaue ? wave.MinValue : minVlaue);
        maxValue = (wave.MaxValue > maxValue ? wave.MaxValue : maxValue);
      }

      // Example: data 0..10 with zoom 0.4 widens by 4 on each side, giving −4..14.
      double tmpZoom = (maxValue - minVlaue) * zoom;
      maxValue = maxValue + tmpZoom;
      minVlaue = minVlaue - tmpZoom;

      string xUnits = "";
      string yUnits = "";
      // Units come from the last wave that has one set; if none do, they stay empty strings.
      foreach (var wave in waves)
      {
        DrawWave(drawingContext, wave, minVlaue, maxValue);
        if (null != wave.UnitX)
        {
          xUnits = wave.UnitX;
        }
        if (null != wave.UnitY)
        {
          yUnits = wave.UnitY;
        }
      }

      System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.GetCultureInfo("en-us");
      FlowDirection scrolFlowDirection = FlowDirection.LeftToRight;
      Typeface typeface = new Typeface("Verdana");

      //标尺
      double chartRowHeight = chartHeigth / (numGrids - 1);
      double chartColumnWidth = chartWidth / (numGrids - 1);
      FormattedText formatText;
      for (int k = 0; k < numGrids; k++)
      {
        Point topTextPoint = new Point(originPoint.X + chartColumnWidth * k, originPoint.Y);

        double scale = (double)k / (numGrids - 1);
        if (0 < waves.Count)
        {
          // Convert.ToInt32 rounds to nearest; with 4 grid lines and 1000 samples the labels read
          // samples 0, 333, 667 and 999, because 1000 is clamped.
          int index = Convert.ToInt32(waves[0].Length * scale);
          if (index >= waves[0].Length)
          {
            index = waves[0].Length - 1;
          }
          if (index < 0)
          {
            index = 0;
          }
          double xValue = 0;
          double yValue = 0;
          waves[0].GetData(index, ref xValue, ref yValue);

          // E format with the digit count; E3 prints 1234.56 as 1.235E+003.
          formatText = new FormattedText(xValue.ToString("E" + _XDigitalCount.ToString()),
          cultureInfo, scrolFlowDirection, typeface, 10, Brushes.WhiteSmoke);
        }
        else
        {
          // Without waves the X labels show the grid fraction, from 0.000 to 1.000.
          formatText = new FormattedText(scale.ToString("f3"),
          cultureInfo, scrolFlowDirection, typeface, 10, Brushes.WhiteSmoke);
        }        

        // The first label is left-aligned and the last right-aligned so both stay inside the plot;
        // the X unit is drawn left-aligned at the last tick.
        if (0 == k)
        {
          formatText.TextAlignment = TextAlignment.Left;
        }
        else if (numGrids - 1 == k)
        {
          formatText.TextAlignment = TextAlignment.Right;
          FormattedText unitText = new FormattedText(string.Format(" {0}", xUnits),
          cultureInfo, scrolFlowDirection, typeface, 10, Brushes.WhiteSmoke);
          unitText.TextAlignment = TextAlignment.Left;
          drawingContext.DrawText(unitText, topTextPoint);
        }
        else
        {
          formatText.TextAlignment = TextAlignment.Center;
        }
        drawingContext.DrawText(formatText, topTextPoint);

        //左侧Y坐标标尺
        if (0 < waves.Count)
        {
          Point leftTextPoint = new Point(chartMargin.Left / 2, originPoint.Y - k * chartRowHeight);
          // Y labels interpolate the zoomed range linearly; −4..14 with 4 lines gives −4, 2, 8 and
          // 14.
          double dataValue = minVlaue + (maxValue - minVlaue) * scale;
          string unitStr = dataValue.ToString("E" + _YDigitalCount.ToString());

          formatText = new FormattedText(unitStr,
            cultureInfo, FlowDirection.LeftToRight, typeface, 10, Brushes.WhiteSmoke);
          formatText.TextAlignment = TextAlignment.Left;

          // The bottom label's anchor moves up by the full text width and the middle ones by half
          // of it, while the top one stays put.
          if (0 == k)
          {
            leftTextPoint.Y -= formatText.Width;
          }
          else if (numGrids - 1 != k)
          {
            leftTextPoint.Y -= formatText.Width / 2;
          }

          DrawingHelper.DrawTextVertically(drawingContext, formatText, leftTextPoint, formatText.Height, formatText.Width, System.Drawing.Color.LightSlateGray);

          if (numGrids - 1 == k)
          {
            FormattedText unitText = new FormattedText(string.Format(" {0}", yUnits),
            cultureInfo, scrolFlowDirection, typeface, 10, Brushes.WhiteSmoke);
            unitText.TextAlignment = TextAlignment.Center;
            // The Y unit is centred in the top-left corner of the margin.
            drawingContext.DrawText(unitText, new Point(chartMargin.Left / 2, chartMargin.Top / 2 - unitText.Height / 2));
          }
        }        
      }
    }

    protected virtual void DrawWave(DrawingContext drawingContext, Wave wave, double minDataValue, double maxDataValue)
    {
      // GetChartPoints is virtual on each wave, so every wave type maps its own data; consecutive
      // points are then joined by straight segments.
      drawingPoints = wave.GetChartPoints(originPoint, endpoint, minDataValue, maxDataValue);

      for (int k = 1; k < drawingPoints.Length; k++)
      {
        drawingContext.DrawLine(wave.DrawingPen, drawingPoints[k - 1], drawingPoints[k]);
      }
    }

    private void DrawPositionLine(DrawingContext drawingContext, Wave wave)
    {
      // Cursor X is proportional to the index; index 250 of 1000 over a width of 340 from origin
      // 30 gives 115.
      double posX = originPoint.X + chartWidth * ((double)selectedIndex / wave.Length);
      //绘制红色定位线
      Pen positionLinePen = new Pen(Brushes.Red, 1);
      drawingContext.DrawLine(positionLinePen, new Point(posX, endpoint.Y), new Point(posX, originPoint.Y));

      //绘制上方的游标选择器
      Size sizeRect = new Size(6, 16);
      Point pointRect = new Point(posX - sizeRect.Width / 2, endpoint.Y);
      Brush brushRect = new SolidColorBrush(Colors.Red);
      brushRect.Opacity = 0.3;
      Rect rectTop = new Rect(pointRect, sizeRect);

      drawingContext.DrawRectangle(brushRect, positionLinePen, rectTop);

      //绘制下方的游标选择器
      sizeRect = new Size(6, 3);
      Point pointRectBottom = new Point(posX - sizeRect.Width / 2, endpoint.Y - sizeRect.Height);
      Rect rectBottom = new Rect(pointRectBottom, sizeRect);
      drawingContext.DrawRectangle(Brushes.Red, positionLinePen, rectBottom);

      //绘制和曲线的相交点
      int index = (int)((double)selectedIndex / wave.Length * drawingPoints.Length);
      if (index >= drawingPoints.Length)
      {
        index = drawingPoints.Length - 1;
      }
      Point jumpPoint = drawingPoints[index];

      double len = 8;
      // Draws a horizontal line with an arrowhead at each end, at the height where the curve is
      // met.
      drawingContext.DrawLine(positionLinePen, new Point(posX - len, jumpPoint.Y), new Point(posX + len, jumpPoint.Y));
      drawingContext.DrawLine(positionLinePen, new Point(posX - len, jumpPoint.Y), new Point(posX - len / 2, jumpPoint.Y - len / 2));
      drawingContext.DrawLine(positionLinePen, new Point(posX - len, jumpPoint.Y), new Point(posX - len / 2, jumpPoint.Y + len / 2));
      drawingContext.DrawLine(positionLinePen, new Point(posX + len, jumpPoint.Y), new Point(posX + len / 2, jumpPoint.Y - len / 2));
      drawingContext.DrawLine(positionLinePen, new Point(posX + len, jumpPoint.Y), new Point(posX + len / 2, jumpPoint.Y + len / 2));


      //定位线上显示"I"
      FormattedText formatText = new FormattedText("I",
         System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
          new Typeface("Verdana"), 12, Brushes.Black);

      drawingContext.DrawText(formatText, pointRect);

      //绘制相交的坐标值
      double xData = 0, yData = 0;
      // The value text uses the same fraction and is drawn right of the zoom-out button over a
      // fully transparent backing rectangle.
      wave.GetJumpData((double)selectedIndex / wave.Length, ref xData, ref yData);
      string str = string.Format("X: {0}  Y: {1}", xData.ToString("E" + _XDigitalCount.ToString()), yData.ToString("E" + _YDigitalCount.ToString()));


      FormattedText textTime = new FormattedText(str,
        System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight,
        new Typeface("Verdana"), 12, positionLinePen.Brush);


      Point textPoint = new Point(zoomOutCenter.X + zoomCtrlSize * 2, 4);
      Rect bkgRect = new Rect(textPoint, new Size(textTime.Width, textTime.Height));
      
      Color tmpColor = Colors.Black;
      tmpColor.A = 0;      
      SolidColorBrush brushBackground = new SolidColorBrush(tmpColor);
      Pen penBackground = new Pen(brushBackground, 1);
      drawingContext.DrawRectangle(brushBackground, penBackground, bkgRect);

      drawingContext.DrawText(textTime, textPoint);
    }

    #region ----- 事件响应 -----


    /// <summary>
    /// 有底层转换任务之后，不应再在这个类中再处理缩放的事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected virtual void stageCanvas_MouseWheel(object sender, MouseWheelEventArgs e)
    {
      // Wheel up widens the range by 0.2 and wheel down narrows it, the same steps the buttons
      // use.
      double tmpZoom = (e.Delta > 0 ? 0.2 : -0.2);

      if (0 > tmpZoom && 0 == zoom)
      {
        return;
      }

      zoom += tmpZoom;
      if (0 > zoom)
      {
        zoom = 0;
      }

      Render();
      RenderLocationLine();
    }

    protected virtual void stageCanvas_MouseDown(object sender, MouseButtonEventArgs e)
    {
      // Clicks on a zoom button stop here; any other press is treated as a drag start, so the
      // cursor jumps to the click.
      if (processZoom_MouseDown(sender, e))
      {
        return;
      }
      
      stageCanvas_MouseMove(sender, e);
    }

    /// <summary>
    /// 处理定位选择器的滑动
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected virtual void stageCanvas_MouseMove(object sender, MouseEventArgs e)
    {
      // Only a held left button moves the cursor; outside the plot area the cursor shape is reset
      // and nothing moves.
      if (MouseButtonState.Pressed == e.LeftButton)
      {
        Point mousePosition = e.GetPosition(this);
        if (mousePosition.X < originPoint.X || mousePosition.X > endpoint.X ||
          mousePosition.Y > originPoint.Y || mousePosition.Y < endpoint.Y)
        {
          if (null != this.Cursor)
          {
            this.Cursor = null;
            e.Handled = true;
          }

          return;
        }

        // Gives the fraction across the plot; x 200 with origin 30 and width 340 gives 0.5, which
        // is index 500 of 1000. The right edge gives 1.0, which is clamped to the last index.
        double posProps = (mousePosition.X - originPoint.X) / chartWidth;
        if (waves.Count > 0)
        {
          selectedIndex = (int)(waves[0].Length * posProps);
          if (selectedIndex >= waves[0].Length)
          {
            selectedIndex = waves[0].Length - 1;
          }
        }

        RenderLocationLine();

        // Dragging shows a horizontal-resize cursor, and the next move without the button restores
        // the default.
        if (this.Cursor != Cursors.SizeWE)
        {
          this.Cursor = Cursors.SizeWE;
        }
        e.Handled = true;
      }
      else if (null != this.Cursor)
      {
        this.Cursor = null;
        e.Handled = true;
      }
    }

    protected virtual void stageCanvas_KeyDown(object sender, KeyEventArgs e)
    {

    }
    #endregion
  }
}
