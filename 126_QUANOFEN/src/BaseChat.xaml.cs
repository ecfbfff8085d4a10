/*
 * Provides a base WPF user control that paints a chart into a DrawingVisual held by
 * stageVisualBrush. Render opens that visual and draws the outlined background rectangle sized to
 * the control. It then calls the virtual DrawContent, which subclasses override to draw their own
 * content; the base version only writes placeholder text. Render runs when the control loads and
 * again whenever SetBrushes or SetGDIColors replace the shared background brush and outline pen.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing.Text;

namespace QUANOFEN
{
  /// <summary>
  /// Interaction logic for BaseChat.xaml
  /// </summary>
  public partial class BaseChat : UserControl
  {
    /// <summary>
    /// Fill and 1-unit outline pen shared by every render; both colour setters replace them before
    /// redrawing.
    /// </summary>
    protected Brush ChartBackground = Brushes.LightSlateGray;
    protected Pen ChartOutline = new Pen(Brushes.White, 1);
    /// <summary>
    /// Copies of the last GDI colours passed to SetGDIColors; Render itself does not read them.
    /// </summary>
    protected System.Drawing.Color backgroundGDI, foregroundGDI;

    /// <summary>
    /// 默认构造函数
    /// </summary>
    public BaseChat()
    {
      InitializeComponent();
    }

    /// <summary>
    /// 设置绘图使用的画刷，边框和内容的颜色不一样
    /// </summary>
    /// <param name="background"></param>
    /// <param name="foreground"></param>
    public void SetBrushes(Brush background, Brush foreground)
    {
      ChartBackground = background;
      ChartOutline = new Pen(foreground, 1);

      Render();
    }

    /// <summary>
    /// 设置绘图使用的画刷，边框和内容一个颜色 
    /// </summary>
    public void SetGDIColors(System.Drawing.Color background, System.Drawing.Color foreground)
    {
      // Each GDI channel, alpha included, is copied into a WPF Color, and the foreground colour
      // becomes the 1-unit outline pen.
      ChartBackground = new SolidColorBrush(Color.FromArgb(background.A, background.R, background.G, background.B));
      Brush foregroundBrush = new SolidColorBrush(Color.FromArgb(foreground.A, foreground.R, foreground.G, foreground.B));
      ChartOutline = new Pen(foregroundBrush, 1);

      backgroundGDI = background;
      foregroundGDI = foreground;
      Render();
    }

    protected void Render()
    {
      // The brush's visual is created on first render; if something other than a DrawingVisual was
      // assigned, nothing is drawn.
      if (null == stageVisualBrush.Visual)
      {
        stageVisualBrush.Visual = new DrawingVisual();
      }
      DrawingVisual chartVisual = stageVisualBrush.Visual as DrawingVisual;
      if (null == chartVisual)
      {
        return;
      }

      // RenderOpen discards the visual's previous drawing, so each call repaints from scratch, and
      // Close must run after all drawing for the new content to show. The background is drawn
      // first so content paints over it.
      DrawingContext drawingContext = chartVisual.RenderOpen();
      DrawFixedBackground(drawingContext);
      DrawContent(drawingContext);
      drawingContext.Close();
    }

    private void DrawFixedBackground(DrawingContext drawingContext)
    {
      drawingContext.DrawRectangle(ChartBackground, ChartOutline, new Rect(new Size(this.ActualWidth, this.ActualHeight)));
    }

    protected virtual void DrawContent(DrawingContext drawingContext)
    {
      FormattedText formatText = new FormattedText("TODO: drawingContext.DrawXXX:",
          new System.Globalization.CultureInfo("en-us"),
          FlowDirection.LeftToRight,
          new Typeface(FontFamily, FontStyles.Normal, FontWeights.Normal, new FontStretch()),
          FontSize,
          Foreground);

      drawingContext.DrawText(formatText, new Point(0, 0));
    }

    #region ----- 响应函数 -----

    /// <summary>
    /// ActualWidth and ActualHeight are 0 before layout, so this render is the first to get the
    /// real size.
    /// </summary>
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      Render();
    }

    #endregion
  }
}
