/*
 * Extends the base chart with a grid of numGrids evenly spaced vertical and horizontal lines
 * inside a fixed margin. Each render recomputes the plot area from the current control size:
 * chartWidth, chartHeigth, originPoint at the bottom-left and endpoint at the top-right.
 * Subclasses read these fields to place their own drawings, so DrawAxes must run before them in
 * DrawContent. Setting either digit count redraws at once.
 */
using System.Windows;
using System.Windows.Media;

namespace QUANOFEN
{
  public partial class BasicChat : BaseChat
  {    
    protected Brush chartGridColor = Brushes.Silver;
    protected int numGrids = 4;

    protected double chartWidth;
    protected double chartHeigth;
    protected Point originPoint;
    protected Point endpoint;

    protected int _YDigitalCount;
    protected int _XDigitalCount;

    protected override void DrawContent(DrawingContext drawingContext)
    {
      DrawAxes(drawingContext);
    }

    /// <summary>
    /// Left, top, right and bottom margins around the plot area; subclasses can override them.
    /// </summary>
    protected virtual Thickness chartMargin
    {
      get
      {
        return new Thickness(30, 20, 30, 20);
      }
    }

    public Point LeftBottom
    {
      get
      {
        return originPoint;
      }
    }

    public Point RigthTop
    {
      get
      {
        return endpoint;
      }
    }

    public virtual int YDigitalCount
    {
      get
      {
        return _YDigitalCount;
      }
      set
      {
        _YDigitalCount = value;
        Render();
      }
    }

    public virtual int XDigitalCount
    {
      get
      {
        return _XDigitalCount;
      }
      set
      {
        _XDigitalCount = value;
        Render();
      }
    }

    protected virtual void DrawAxes(DrawingContext drawingContext)
    {
      var zeroAxePen = new Pen(chartGridColor, 1);
      var axePen = new Pen(chartGridColor, 1);
      axePen.DashStyle = DashStyles.DashDotDot;

      // Example: a 400 × 300 control gives chartWidth 340, chartHeigth 260, origin (30, 280) and
      // endpoint (370, 20).
      chartWidth = this.ActualWidth - chartMargin.Left - chartMargin.Right;
      chartHeigth = this.ActualHeight - chartMargin.Top - chartMargin.Bottom;
      originPoint = new Point(chartMargin.Left, this.ActualHeight - chartMargin.Bottom);
      endpoint = new Point(this.ActualWidth - chartMargin.Right, chartMargin.Top);

      // numGrids lines span numGrids − 1 gaps; 4 lines over 340 units leave gaps of about 113.3.
      double gridWidth = chartWidth / (numGrids - 1);
      double gridHeight = chartHeigth / (numGrids - 1);
      Pen pen = null;
      for (int k = 0; k < numGrids; k++)
      {
        // The outer lines use the solid pen so the plot area is framed; the inner lines are
        // dash-dot-dot.
        if (0 == k || numGrids - 1 == k)
        {
          pen = zeroAxePen;
        }
        else
        {
          pen = axePen;
        }

        Point point1 = new Point(chartMargin.Left + gridWidth * k, chartMargin.Top);
        Point point2 = new Point(chartMargin.Left + gridWidth * k, this.ActualHeight - chartMargin.Bottom);
        drawingContext.DrawLine(pen, point1, point2);

        point1 = new Point(chartMargin.Left, chartMargin.Top + gridHeight * k);
        point2 = new Point(this.ActualWidth - chartMargin.Right, chartMargin.Top + gridHeight * k);
        drawingContext.DrawLine(pen, point1, point2);
      }
    }
  }
}
