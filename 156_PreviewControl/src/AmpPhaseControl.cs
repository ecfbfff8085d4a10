/*
 * Draws a filter's frequency response as an amplitude curve and a phase curve over frequency,
 * sharing one horizontal axis with two vertical scales, plus a text readout and red markers for
 * one selected sample. Each of the three setters copies the frequency, amplitude and phase arrays,
 * point count, axis bounds, stability flag and (for two of them) error text from a filter object
 * into fields, drops the cached bitmap and requests a repaint. OnPaint shows only the error text
 * while the stability flag is false. Otherwise it rebuilds the cached bitmap of axes, grid, labels
 * and curves whenever the cache is missing or the client size changed, draws it, then draws the
 * readout and markers directly each time. Pressing and dragging a mouse button moves the selected
 * sample through MoveIndex; the static helpers below each wrap a single framework call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PreviewControl
{
    public partial class AmpPhaseControl : UserControl
    {
        // 混淆器生成的初始化辅助方法（原程序集中缺失），这里不做任何事
        internal static void InitializeInstance(object d) { }
        private Color m_AmpColor;           //幅值显示颜色
        private Color m_PhaseColor;         //相位显示颜色
        /// <summary>
        /// Number of samples in the arrays; starts at 2048 and is replaced by each setter. It sizes
        /// pointamp/pointphase and is the upper bound for m_index.
        /// </summary>
        private int m_count;        //滤波数据个数		
        /// <summary>
        /// Selected sample shown in the readout and by the red markers; MoveIndex keeps it in [0,
        /// m_count - 1].
        /// </summary>
        private int m_index;        //滤波数据索引

        /// <summary>
        /// Set once in the constructor to half the client width at that moment, so later resizes do
        /// not move the readout; readout lines go at y 0, 15 and 30.
        /// </summary>
        private System.Drawing.PointF offsetpoint;  //记录滤波数据预览框左上角坐标
        public Brush m_descriptionBrush;            //描绘区域背景色

        /// <summary>
        /// Pixel margins of the plot area (60 left, 20 top, set in the constructor); every axis,
        /// grid line and transform is offset by them.
        /// </summary>
        private float m_left, m_top;    //预览控件左、上边界坐标偏移
        /// <summary>
        /// m_clientx and m_clienty are recomputed from the control size on each bitmap rebuild;
        /// m_offsety (30) is a band at the top of the plot area that the curves and the lower grid
        /// rows leave empty.
        /// </summary>
        private float m_clientx, m_clienty, m_offsety;  //预览框客户区的范围
        /// <summary>
        /// True from any mouse button press until its release; MoveIndex ignores moves while it is
        /// false.
        /// </summary>
        private bool m_IsPush;      //鼠标左键是否按下
        private Brush m_textBrush;          //文字颜色       
        private Pen m_pengrid;              //画网格所用画笔
        private Pen m_PenLine;              //画线所用画笔
        /// <summary>
        /// Curve points in data units as (frequency, -amplitude); reused between rebuilds unless
        /// the length differs from m_count.
        /// </summary>
        private PointF[] pointamp;          //幅值数组
        /// <summary>
        /// Curve points in data units as (frequency, phase), sharing X values with pointamp.
        /// </summary>
        private PointF[] pointphase;        //相位数组
        private Color m_clrViewBack;        //预览窗口背景色
        private Font font;                  //字体       
        private Color m_scaleColor;         //刻度颜色
        /// <summary>
        /// Integer phase-axis bounds worked out on each bitmap rebuild; the marker overlay reads
        /// them too, so it uses the values from the latest rebuild.
        /// </summary>
        private int m_Phasemin, m_Phasemax;
        /// <summary>
        /// Cached image of everything except the readout and markers; null means OnPaint must
        /// rebuild it. The setters dispose it before dropping it.
        /// </summary>
        private Bitmap m_Bitmap;
        /// <summary>
        /// Gates all plotting: when false OnPaint only prints m_StrError.
        /// </summary>
        private bool m_bStability;
        /// <summary>
        /// Spans (max - min) of the frequency and amplitude ranges, not maxima; both divide pixel
        /// sizes when the curve scales are built.
        /// </summary>
        private float m_maxX, m_maxY;       //滤波数据横纵坐标的范围
        private string m_StrError;
        private float m_dbMaxX;
        private float m_dbMaxY;
        private float m_dbMinY;
        private float m_dbMinX;
        /// <summary>
        /// These arrays are assigned by reference from the filter object, so they are the filter's
        /// own arrays, not copies.
        /// </summary>
        private double[] m_pPhase;
        private double[] m_pFreq;
        private double[] m_pAmple;
        /// <summary>
        /// Kept so MyRefresh can apply the same filter again.
        /// </summary>
        private Algorithm.FilterUser m_FilterUser;
        /// <summary>
        /// Axis titles for amplitude, phase and frequency, looked up by text id in the constructor.
        /// </summary>
        private string m_ZengYi;
        private string m_XiangWei;
        private string m_Freq;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Responsible to set the data of the object calling the function.
        /// </summary>
        /// <param name="_IntegralDiffFilter">
        /// Give the data of the object calling the function.
        /// </param>
        /// <returns>void</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetIntegralDiffFilter(Algorithm.IntegralDiffFilter _IntegralDiffFilter)
        {
            // Stability is cleared first so that a null argument leaves the control showing only
            // the previous error text.
            m_bStability = false;
            if (m_Bitmap != null)
            {
                // The old cache is disposed before the reference is dropped, so its GDI resources
                // are released right away rather than on collection.
                DisposeImage(m_Bitmap);
            }
            m_Bitmap = null;
            // With a null filter nothing else changes; the repaint then shows whatever m_StrError
            // held before.
            if (_IntegralDiffFilter == null)
            {
                Invalidate();
                return;
            }
            m_dbMaxY = (float)_IntegralDiffFilter.m_dbMaxY;
            m_pFreq = _IntegralDiffFilter.m_pFreq;
            m_pAmple = _IntegralDiffFilter.m_pAmple;
            m_pPhase = _IntegralDiffFilter.m_pPhase;
            m_bStability = _IntegralDiffFilter.m_bStability;
            m_count = _IntegralDiffFilter.m_nfreqPoints;
            // Span of the frequency axis; e.g. bounds 0 and 1000 give m_maxX = 1000, which later
            // fills five sixths of the plot width.
            m_maxX = (float)(_IntegralDiffFilter.m_dbMaxX - _IntegralDiffFilter.m_dbMinX);
            m_maxY = (float)(_IntegralDiffFilter.m_dbMaxY - _IntegralDiffFilter.m_dbMinY);
            m_dbMaxX = (float)_IntegralDiffFilter.m_dbMaxX;
            m_dbMinY = (float)_IntegralDiffFilter.m_dbMinY;
            m_dbMinX = (float)_IntegralDiffFilter.m_dbMinX;
            // The filter supplies an error text id; the shown message is its localized text.
            m_StrError = (string)LocalizeText(_IntegralDiffFilter.m_StrError);
            // Only the repaint request here; the new bitmap is built in OnPaint, sized to the
            // client area at that time.
            Invalidate();
        }

        /// <summary>
        /// Disposes of the resources (other than memory) used by the Form.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false to release only unmanaged resources.
        /// </param>
        /// <returns>void</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // components is only disposed on an explicit Dispose call; finalizer-driven calls
            // (disposing false) leave it to the base class.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        /// <returns>void</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AmpPhaseControl
            // 
            ApplyAutoScaleDimensions(this, new System.Drawing.SizeF(6F, 12F));
            ApplyAutoScaleMode(this, AutoScaleMode.Font);
            ApplySize(this, new System.Drawing.Size(435, 156));
            ResumeControlLayout(this, false);
        }

        /// <summary>
        /// Sets margins and the font before InitializeComponent applies the designer size (435 x
        /// 156), then builds pens, brushes and colors. The user-paint, all-in-WM_PAINT and
        /// double-buffer styles make OnPaint the only painter and avoid flicker. offsetpoint is
        /// taken from the client width after the designer size is applied. The three axis titles
        /// are fetched by text id here, so a language change made later is not seen by this
        /// instance.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AmpPhaseControl()
        {
            m_count = 2048;
            m_left = 60;
            m_top = 20;
            m_offsety = 30;
            font = new System.Drawing.Font("微软雅黑", 9.0f);
            InitializeInstance(this);

            InitializeComponent();
            m_PenLine = new System.Drawing.Pen(GetLineColor());
            // Without AllPaintingInWmPaint the background erase would run separately and flash
            // before OnPaint draws the cached bitmap.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            m_clrViewBack = MakeColor(176, 196, 222);//浅钢蓝色
            m_scaleColor = GetDefaultTextColor();
            m_textBrush = new System.Drawing.SolidBrush(GetDefaultTextColor());
            // White one-pixel pen for the grid; the next two lines make it dashed and shift where
            // the dash pattern starts.
            m_pengrid = new System.Drawing.Pen(new System.Drawing.SolidBrush(MakeColor(255, 255, 255)), 1);
            SetDashStyle(m_pengrid, DashStyle.Dash);
            SetDashOffset(m_pengrid, 300);
            m_Bitmap = null;
            m_IsPush = false;
            m_descriptionBrush = new System.Drawing.SolidBrush(MakeColor(253, 255, 230));
            // Integer division of the client width: with 435 pixels the readout starts at x = 217.
            offsetpoint = new PointF(GetClientRectangle(this).Width / 2, 0);
            m_AmpColor = System.Drawing.Color.FromArgb(255, 142, 2, 9);
            m_PhaseColor = System.Drawing.Color.FromArgb(255, 2, 48, 142);
            m_ZengYi = (string)LocalizeText(22605);
            m_XiangWei = ObdeVio.MultiLanguage.GetText(22606);
            m_Freq = (string)LocalizeText(22607);
        }

        /// <summary>
        /// Responsible to set the data of the object calling the function.
        /// </summary>
        /// <param name="_FilterUser">
        /// Give the data of the object calling the function.
        /// </param>
        /// <returns>void</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetFilterUser(Algorithm.FilterUser _FilterUser)
        {
            // Unlike the other setters this one does not clear m_bStability before the null test;
            // only the null branch resets it.
            if (m_Bitmap != null)
            {
                DisposeImage(m_Bitmap);
            }
            m_Bitmap = null;
            // A null filter clears both the error text and stability, so the next paint shows a
            // blank control.
            if (_FilterUser == null)
            {
                m_StrError = "";
                m_bStability = false;
                InvalidateControl(this);
                return;
            }
            m_FilterUser = _FilterUser;
            m_dbMaxY = (float)_FilterUser.m_dbMaxY;
            // With no active sub-filter the method returns here without a repaint request; the
            // earlier arrays, count and flags stay in place and only m_FilterUser and m_dbMaxY
            // have changed.
            if (m_FilterUser.m_pUseFilter == null)
            {
                return;
            }
            // Plot data comes from the active sub-filter, while stability, axis bounds and the
            // error text come from the outer FilterUser.
            m_pFreq = m_FilterUser.m_pUseFilter.m_pFreq;
            m_pAmple = m_FilterUser.m_pUseFilter.m_pAmple;
            m_pPhase = m_FilterUser.m_pUseFilter.m_pPhase;
            m_bStability = m_FilterUser.m_bStability;
            m_count = m_FilterUser.m_pUseFilter.m_nfreqPoints;
            m_maxX = (float)(m_FilterUser.m_dbMaxX - m_FilterUser.m_dbMinX);
            m_maxY = (float)(m_FilterUser.m_dbMaxY - m_FilterUser.m_dbMinY);
            m_dbMaxX = (float)m_FilterUser.m_dbMaxX;
            m_dbMinY = (float)m_FilterUser.m_dbMinY;
            m_dbMinX = (float)m_FilterUser.m_dbMinX;
            m_StrError = ObdeVio.MultiLanguage.GetText(m_FilterUser.m_StrError);
            // Phase unwrapping on the filter runs after the array references are taken and before
            // the repaint is requested.
            UnwrapPhase(m_FilterUser);
            InvalidateControl(this);
        }

        /// <summary>
        /// Responsible to acheive the moust up event on the amplitude - phase control.
        /// </summary>
        /// <param name="e">
        /// Used to handle mouse event related data.
        /// </param>
        /// <returns>void</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Ends the drag; later mouse moves no longer change the selection.
            m_IsPush = false;
        }

        /// <summary>
        /// Responsible to acheive the moust down event on the amplitude - phase control.
        /// </summary>
        /// <param name="e">
        /// Used to handle mouse event related data.
        /// </param>
        /// <returns>void</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The flag must be set before MoveIndex, which returns at once when it is false; a
            // plain click therefore also selects a sample.
            m_IsPush = true;
            MoveIndex(e);
        }

        /// <summary>
        /// Responsible to acheive the moust move event on the amplitude - phase control.
        /// </summary>
        /// <param name="e">
        /// Used to handle mouse event related data.
        /// </param>
        /// <returns>void</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Moves without a held button reach MoveIndex and are ignored there.
            MoveIndex(e);
        }

        /// <summary>
        /// Responsible to circle the index.
        /// </summary>
        /// <param name="e">
        /// Used to handle mouse event related data.
        /// </param>
        /// <returns>void</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MoveIndex(MouseEventArgs e)
        {
            if (!m_IsPush)
            {
                return;
            }
            // The data range spans five sixths of m_clientx, matching the x labels and the curve
            // scale in OnPaint, so pixels map to indices over that width.
            float width = m_clientx / 6 * 5;
            // Index is proportional to the pointer's distance from the left axis. Example:
            // m_clientx 355, width 295.83, pointer x 208, m_count 2048: (208 - 60) * 2048 / 295.83
            // = 1024.6, truncated to 1024.
            m_index = (int)((GetMouseX(e) - m_left) * m_count / width);
            // Clamping keeps drags left of the axis at the first sample and drags past the data
            // range at the last, so OnPaint's array reads stay in range.
            if (m_index < 0)
            {
                m_index = 0;
            }
            else if (m_index >= m_count)
            {
                m_index = m_count - 1;
            }
            // Only a repaint is requested; the cached bitmap stays valid, so only the readout and
            // markers are redrawn.
            InvalidateControl(this);
        }

        /// <summary>
        /// Responsible to plot the graph.
        /// </summary>
        /// <param name="e">
        /// Used to calculate the height and width of client area.
        /// </param>
        /// <returns>void</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnPaint(PaintEventArgs e)
        {
            // Any exception thrown during painting ends the paint silently, leaving whatever was
            // already drawn.
            try
            {
                // Unstable data: only the error text is drawn in red at (10,10) with the control's
                // Font, not the font field; the cached bitmap is neither built nor shown.
                if (!m_bStability)
                {
                    DrawText(GetPaintGraphics(e), m_StrError, Font, System.Drawing.Brushes.Red, 10, 10);
                    return;
                }

                // The bitmap is rebuilt when a setter or MyRefresh dropped it, or when the client
                // size no longer matches it; otherwise the cached image is reused.
                if (m_Bitmap == null || GetImageWidth(m_Bitmap) != GetClientRectangle(this).Width || GetImageHeight(m_Bitmap) != GetClientRectangle(this).Height)
                {
                    if (m_Bitmap != null)
                    {
                        DisposeImage(m_Bitmap);
                    }
                    // The new bitmap is created before the inner try, so even if drawing into it
                    // fails the (partly drawn) image is still shown below.
                    m_Bitmap = new System.Drawing.Bitmap(GetClientRectangle(this).Width, GetClientRectangle(this).Height);
                    // Thin pens for the two curves; they are drawn under scaling transforms, so
                    // their on-screen width follows those transforms.
                    Pen pPen = new System.Drawing.Pen(m_AmpColor, 0.2f);
                    Pen pPen_ = new System.Drawing.Pen(m_PhaseColor, 0.2f);
                    Graphics graphics = (Graphics)CreateGraphicsFromImage(m_Bitmap);
                    // Plot area size: for a 435 x 156 control, m_clientx = 435 - 60 - 20 = 355 and
                    // m_clienty = 156 - 60 = 96.
                    m_clientx = GetControlWidth(this) - m_left - 20;
                    m_clienty = GetControlHeight(this) - 3 * m_top;
                    // Arrowhead size in pixels, used for the arrows on the x axis and the left
                    // axis.
                    int rectHeight = 5;
                    int rectWidth = 10;
                    try
                    {
                        if (m_bStability)
                        {
                            // Point arrays are reallocated only when the sample count changed, so
                            // repeated rebuilds reuse them.
                            if (pointamp == null || pointamp.Length != m_count)
                            {
                                pointamp = new PointF[m_count];
                                pointphase = new PointF[m_count];
                            }
                            Pen scalePen = new System.Drawing.Pen(m_scaleColor);
                            ClearGraphics(graphics, m_clrViewBack);
                            // The x axis runs along the bottom of the plot area, the left axis is
                            // the amplitude/phase axis, and a closing vertical line marks the
                            // right edge.
                            DrawLineSegment(graphics, scalePen, m_left, m_clienty + m_top, m_clientx + m_left, m_clienty + m_top);
                            DrawLineSegment(graphics, scalePen, m_left, m_clienty + m_top, m_left, m_top);
                            DrawLineSegment(graphics, scalePen, m_left + m_clientx, m_top, m_left + m_clientx, m_top + m_clienty);//画纵轴
                            // These two strokes form the arrowhead at the right end of the x axis.
                            graphics.DrawLine(scalePen, m_clientx + m_left - rectWidth, m_clienty + m_top + rectHeight, m_clientx + m_left, m_clienty + m_top);
                            graphics.DrawLine(scalePen, m_clientx + m_left - rectWidth, m_clienty + m_top - rectHeight, m_clientx + m_left, m_clienty + m_top);
                            // These two strokes form the arrowhead at the top of the left axis.
                            DrawLineSegment(graphics, scalePen, m_left, m_top, m_left + rectHeight, m_top + rectWidth);
                            DrawLineSegment(graphics, scalePen, m_left, m_top, m_left - rectHeight, m_top + rectWidth);

                            // Half the width of the largest frequency label is used to center
                            // every x label on its grid line.
                            string freqmaxstr = m_dbMaxX.ToString();
                            System.Drawing.SizeF freqmaxsiz = e.Graphics.MeasureString(freqmaxstr, font);
                            float maximumstrwidth = freqmaxsiz.Width / 2;
                            // Pivot x for the rotated y labels; it also sets how far they sit from
                            // the left edge.
                            float labelX = 35;

                            // Five interior grid lines each way: vertical ones at sixths of the
                            // width, horizontal ones at sixths of the height below the m_offsety
                            // band.
                            for (int i = 1; i < 6; i++)
                            {
                                float nx = m_left + i * m_clientx / 6;
                                float ny = m_top + m_offsety + i * (m_clienty - m_offsety) / 6;
                                graphics.DrawLine(m_pengrid, nx, m_clienty + m_top, nx, m_top);
                                graphics.DrawLine(m_pengrid, m_left, ny, m_left + m_clientx, ny);
                                //横坐标值
                                string strCoor = (m_dbMinX + i * m_maxX / 5).ToString();
                                DrawText(graphics, strCoor, font, m_textBrush, m_left + i * m_clientx / 6 - maximumstrwidth, m_clienty + m_top + 5);
                            }
                            // Top grid line at the edge of the m_offsety band; both curve
                            // transforms map their upper reference value to this height.
                            float topGridY = m_top + m_offsety;
                            DrawLineSegment(graphics, m_pengrid, m_left, topGridY, m_left + m_clientx, topGridY);

                            // Min and max are seeded from the first phase value, so the phase
                            // array needs at least one element.
                            double dbMinPhase = m_pPhase[0];
                            double dbMaxPhase = dbMinPhase;
                            // Screen y grows downward, so amplitudes are stored negated to draw
                            // larger values higher.
                            for (int i = 0; i < m_count; i++)
                            {
                                //点连线
                                pointamp[i].Y = -(float)m_pAmple[i];
                                pointamp[i].X = (float)m_pFreq[i];

                                pointphase[i].X = pointamp[i].X;
                                pointphase[i].Y = (float)m_pPhase[i];
                                if (pointphase[i].Y > dbMaxPhase)
                                    dbMaxPhase = pointphase[i].Y;
                                //求相位最小下界
                                if (pointphase[i].Y < dbMinPhase)
                                    dbMinPhase = pointphase[i].Y;
                            }
                            // Phase bounds are rounded outward to integers: max 3.2 truncates to 3
                            // and is raised to 4; min -2.7 truncates to -2 and is lowered to -3;
                            // an exact 1.0 stays 1.
                            m_Phasemin = (int)dbMinPhase;
                            m_Phasemax = (int)dbMaxPhase;
                            if (dbMaxPhase > m_Phasemax)
                            {
                                m_Phasemax++;
                            }
                            if (m_Phasemin > dbMinPhase)
                            {
                                m_Phasemin--;
                            }

                            // Tick step is the span divided by six, rounded up: span 7 gives 1.17,
                            // so the step becomes 2.
                            float scaleOfPhase = (m_Phasemax - m_Phasemin) / 6f;
                            int intScaleOfPhase = (int)scaleOfPhase;
                            if (scaleOfPhase > intScaleOfPhase) intScaleOfPhase += 1;

                            // Seven ticks counted down from the maximum: with max 4 and step 2
                            // they are -8, -6, -4, -2, 0, 2, 4 (nphase[0] is the lowest).
                            int[] nphase = new int[7];
                            for (int i = 6; i >= 0; i--)
                            {
                                nphase[6 - i] = m_Phasemax - intScaleOfPhase * i;
                            }

                            // The lower bound moves to the lowest tick, which is at or below the
                            // data minimum because six steps cover the span; the range becomes six
                            // steps, 12 in the example.
                            m_Phasemin = nphase[0];
                            // Pixel spacing between horizontal grid lines, used to place the y
                            // labels along the rotated axis.
                            float eachlen = (m_clienty - m_offsety) / 6;

                            //纵坐标值
                            System.Drawing.Drawing2D.Matrix mat = new System.Drawing.Drawing2D.Matrix();
                            // Rotating -90 degrees about (35, bottom of plot) makes text run
                            // upward: moving +x in the rotated frame moves up the screen, so label
                            // i lands on the grid line i steps above the x axis.
                            float labelY = m_top + m_clienty;
                            RotateMatrixAt(mat, -90, new System.Drawing.PointF(labelX, labelY), MatrixOrder.Append);
                            graphics.Transform = mat;
                            for (int i = 0; i < 7; i++)
                            {
                                // Amplitude labels run from min - span/5 at the x axis to min +
                                // span at the top grid line; e.g. range -60..0 gives -72, -60,
                                // -48, -36, -24, -12, 0.
                                string strLO = (m_dbMinY + (i - 1) * m_maxY / 5).ToString();
                                float halfWidth = MeasureText(e.Graphics, strLO, font).Width / 2;
                                // The rotated y offset of -25 puts the amplitude label column 25
                                // pixels left of the phase labels; text color matches each curve.
                                DrawText(graphics, strLO, font, new System.Drawing.SolidBrush(m_AmpColor), labelX + i * eachlen - halfWidth, labelY - 25);
                                string phaseticklabel = nphase[i].ToString();
                                halfWidth = MeasureText(GetPaintGraphics(e), phaseticklabel, font).Width / 2;
                                DrawText(graphics, phaseticklabel, font, new System.Drawing.SolidBrush(m_PhaseColor), labelX + i * eachlen - halfWidth, labelY);
                            }
                            // The rotation must be cleared before the titles and curves, which use
                            // unrotated or their own transforms.
                            ResetGraphicsTransform(graphics);

                            DrawText(graphics, m_dbMinX.ToString(), font, m_textBrush, m_left, m_clienty + m_top + 5);//最小值
                            // The phase title sits above the amplitude title at the top left, each
                            // in its curve's color.
                            graphics.DrawString(m_ZengYi, font, new System.Drawing.SolidBrush(m_AmpColor), 5, 20);
                            DrawText(graphics, m_XiangWei, font, new System.Drawing.SolidBrush(m_PhaseColor), 5, 2);
                            DrawText(graphics, m_Freq, font, m_textBrush, m_left + m_clientx / 2, m_clienty + m_top + 20);

                            //坐标数值变换
                            mat = new System.Drawing.Drawing2D.Matrix();
                            // Pixels per hertz; with m_clientx 355 and a span of 1000 this is 355
                            // / 1200 = 0.296, so the span fills five sixths of the width.
                            float scaleFactorX = m_clientx / (1.2f * m_maxX);
                            // Amplitude scale over the area below the m_offsety band; a 1.2 times
                            // span range fills that height.
                            float scaleFactorY = (m_clienty - m_offsety) / (1.2f * m_maxY);
                            // With Append the scale applies first and the translation second, so
                            // the offsets stay in pixels: data x 0 maps to the left axis and
                            // amplitude 0 to the top grid line.
                            ScaleMatrix(mat, scaleFactorX, scaleFactorY, MatrixOrder.Append);
                            TranslateMatrix(mat, m_left, m_top + m_offsety, MatrixOrder.Append);
                            SetGraphicsTransform(graphics, mat);

                            //画图
                            DrawPolyline(graphics, pPen, pointamp);
                            graphics.ResetTransform();

                            mat = new System.Drawing.Drawing2D.Matrix();
                            // Negative scale so larger phase goes up; the phase range (six tick
                            // steps) fills the area below the m_offsety band.
                            float scalecy = -(m_clienty - m_offsety) / (m_Phasemax - m_Phasemin);
                            ScaleMatrix(mat, scaleFactorX, scalecy, MatrixOrder.Append);
                            // The offset places m_Phasemax on the top grid line and m_Phasemin on
                            // the x axis. Example: max 4, min -8, height 66: scale -5.5, and phase
                            // 4 maps to 20 + 30 = 50.
                            TranslateMatrix(mat, m_left, m_top + m_offsety - m_Phasemax * scalecy, MatrixOrder.Append);
                            SetGraphicsTransform(graphics, mat);
                            DrawPolyline(graphics, pPen_, pointphase);
                            graphics.ResetTransform();
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }

                // The cached image is drawn on every paint, including paints caused only by a
                // changed selection.
                DrawBitmap(e.Graphics, m_Bitmap, 0, 0);

                // Readout and markers are drawn straight onto the screen, not the bitmap, so
                // moving the selection does not force a rebuild.
                if (m_bStability)
                {
                    // Readout formats: frequency and magnitude to four decimals, phase to two.
                    String o = "Frequency(Hz):{0:f4}";
                    String p = "Magnitude(dB):{0:f4}";
                    String q = "Phase(rad):{0:f2}";
                    String strfreq = String.Format(o, m_pFreq[m_index]);
                    String strAmp = (string)FormatString(p, m_pAmple[m_index]);
                    String strPhase = (string)FormatString(q, m_pPhase[m_index]);
                    // Three readout lines stacked 15 pixels apart from offsetpoint.
                    DrawText(GetPaintGraphics(e), strfreq, font, m_textBrush, offsetpoint.X, offsetpoint.Y);
                    DrawText(e.Graphics, strAmp, font, m_textBrush, offsetpoint.X, offsetpoint.Y + 15);
                    ((Graphics)GetPaintGraphics(e)).DrawString(strPhase, font, m_textBrush, offsetpoint.X, offsetpoint.Y + 30);

                    // Same scale as the amplitude curve, rebuilt here from the stored bounds so
                    // the marker lands on the drawn curve.
                    float xrange = (float)(m_dbMaxX - m_dbMinX);
                    float yrange = (float)(m_dbMaxY - m_dbMinY);
                    System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
                    float scaleFactorX = m_clientx / (1.2f * xrange);
                    float scaleFactorY = (m_clienty - m_offsety) / (1.2f * yrange);
                    ScaleMatrix(m, scaleFactorX, scaleFactorY, MatrixOrder.Append);
                    TranslateMatrix(m, m_left, m_top + m_offsety, MatrixOrder.Append);
                    SetGraphicsTransform(GetPaintGraphics(e), m);
                    // Marker size is divided by the scale so it comes out 3 x 3 pixels; its
                    // top-left corner sits on the sample point, so it extends right and down.
                    FillRect(GetPaintGraphics(e), GetRedBrush(), (float)(m_pFreq[m_index]), -(float)(m_pAmple[m_index]), 3 / scaleFactorX, 3 / scaleFactorY);
                    ResetGraphicsTransform(GetPaintGraphics(e));

                    m = new System.Drawing.Drawing2D.Matrix();
                    // Positive scale with negated phase and a +max offset gives y = top + band +
                    // (max - phase) * scale, the same mapping as the phase curve.
                    scaleFactorY = (m_clienty - m_offsety) / (m_Phasemax - m_Phasemin);
                    ScaleMatrix(m, scaleFactorX, scaleFactorY, MatrixOrder.Append);
                    TranslateMatrix(m, m_left, m_top + m_offsety + (m_Phasemax * scaleFactorY), MatrixOrder.Append);
                    ((Graphics)GetPaintGraphics(e)).Transform = m;
                    // Phase marker, using m_Phasemin and m_Phasemax from the latest bitmap
                    // rebuild.
                    FillRect(GetPaintGraphics(e), GetRedBrush(), (float)(m_pFreq[m_index]), -(float)(m_pPhase[m_index]), 3 / scaleFactorX, 3 / scaleFactorY);
                    ResetGraphicsTransform(GetPaintGraphics(e));
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Responsible to refresh the screen.
        /// </summary>
        /// <returns>void</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void MyRefresh()
        {
            // The reference is dropped without disposing, then the stored filter is applied again;
            // if none was stored, SetFilterUser takes its null path and blanks the control.
            m_Bitmap = null;
            SetFilterUser(m_FilterUser);
        }

        /// <summary>
        /// Responsible to set the data of the object calling the function.
        /// </summary>
        /// <param name="_NotchFilter">
        /// Give the data of the object calling the function.
        /// </param>
        /// <returns>void</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetNotchFilter(Algorithm.NotchFilter _NotchFilter)
        {
            // Clears stability first like SetIntegralDiffFilter, but never updates m_StrError, so
            // an unstable notch filter shows whatever error text was set earlier.
            m_bStability = false;
            if (m_Bitmap != null)
            {
                m_Bitmap.Dispose();
            }
            m_Bitmap = null;
            if (_NotchFilter == null)
            {
                InvalidateControl(this);
                return;
            }
            // Same field copies as the other setters, with no phase unwrapping and no error text.
            m_pFreq = _NotchFilter.m_pFreq;
            m_pAmple = _NotchFilter.m_pAmple;
            m_pPhase = _NotchFilter.m_pPhase;
            m_bStability = _NotchFilter.m_bStability;
            m_dbMaxY = (float)_NotchFilter.m_dbMaxY;
            m_count = _NotchFilter.m_nfreqPoints;
            m_maxX = (float)(_NotchFilter.m_dbMaxX - _NotchFilter.m_dbMinX);
            m_maxY = (float)(_NotchFilter.m_dbMaxY - _NotchFilter.m_dbMinY);
            m_dbMaxX = (float)_NotchFilter.m_dbMaxX;
            m_dbMinY = (float)_NotchFilter.m_dbMinY;
            m_dbMinX = (float)_NotchFilter.m_dbMinX;
            InvalidateControl(this);
        }

        /// <summary>
        /// Casts to Image, so passing any other type throws InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void DisposeImage(object d)
        {
            ((System.Drawing.Image)d).Dispose();
        }

        /// <summary>
        /// Returns the localized text as object; callers cast it to string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object LocalizeText(int d)
        {
            return ObdeVio.MultiLanguage.GetText(d);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ApplyAutoScaleDimensions(object d, System.Drawing.SizeF e)
        {
            ((System.Windows.Forms.ContainerControl)d).AutoScaleDimensions = e;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ApplyAutoScaleMode(object d, System.Windows.Forms.AutoScaleMode e)
        {
            ((System.Windows.Forms.ContainerControl)d).AutoScaleMode = e;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ApplySize(object d, System.Drawing.Size e)
        {
            ((System.Windows.Forms.Control)d).Size = e;
        }

        /// <summary>
        /// Color of m_PenLine, which is created in the constructor.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Drawing.Color GetLineColor()
        {
            return System.Drawing.Color.Green;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ResumeControlLayout(object d, bool e)
        {
            ((System.Windows.Forms.Control)d).ResumeLayout(e);
        }

        /// <summary>
        /// Three-component FromArgb gives a fully opaque color.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Drawing.Color MakeColor(int d, int e, int g)
        {
            return System.Drawing.Color.FromArgb(d, e, g);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Drawing.Color GetDefaultTextColor()
        {
            return System.Drawing.Color.Black;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetDashStyle(object d, System.Drawing.Drawing2D.DashStyle e)
        {
            ((System.Drawing.Pen)d).DashStyle = e;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetDashOffset(object d, float e)
        {
            ((System.Drawing.Pen)d).DashOffset = e;
        }

        /// <summary>
        /// Client area of the control, used to size the bitmap and to check whether it is stale.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Drawing.Rectangle GetClientRectangle(object d)
        {
            return ((System.Windows.Forms.Control)d).ClientRectangle;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InvalidateControl(object d)
        {
            ((System.Windows.Forms.Control)d).Invalidate();
        }

        /// <summary>
        /// Runs the filter's own phase unwrapping; the argument must be a FilterUser or the cast
        /// throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void UnwrapPhase(object d)
        {
            ((Algorithm.FilterUser)d).getUnwrapedPhase();
        }

        /// <summary>
        /// Pointer x in client pixels, which MoveIndex compares with m_left.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetMouseX(object d)
        {
            return ((System.Windows.Forms.MouseEventArgs)d).X;
        }

        /// <summary>
        /// The graphics surface of the current paint, returned as object; callers cast it when they
        /// need Graphics members.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetPaintGraphics(object d)
        {
            return ((System.Windows.Forms.PaintEventArgs)d).Graphics;
        }

        /// <summary>
        /// Argument order is graphics, text, font, brush, x, y; the position is in the surface's
        /// current transform.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void DrawText(object d, object e, object g, object o, float s, float x)
        {
            ((System.Drawing.Graphics)d).DrawString((string)e, (System.Drawing.Font)g, (System.Drawing.Brush)o, s, x);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetImageWidth(object d)
        {
            return ((System.Drawing.Image)d).Width;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetImageHeight(object d)
        {
            return ((System.Drawing.Image)d).Height;
        }

        /// <summary>
        /// Graphics drawing into the cached bitmap rather than onto the screen.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CreateGraphicsFromImage(object d)
        {
            return System.Drawing.Graphics.FromImage((System.Drawing.Image)d);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetControlWidth(object d)
        {
            return ((System.Windows.Forms.Control)d).Width;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetControlHeight(object d)
        {
            return ((System.Windows.Forms.Control)d).Height;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ClearGraphics(object d, System.Drawing.Color e)
        {
            ((System.Drawing.Graphics)d).Clear(e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void DrawLineSegment(object d, object e, float g, float o, float s, float x)
        {
            ((System.Drawing.Graphics)d).DrawLine((System.Drawing.Pen)e, g, o, s, x);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Drawing.SizeF MeasureText(object d, object e, object g)
        {
            return ((System.Drawing.Graphics)d).MeasureString((string)e, (System.Drawing.Font)g);
        }

        /// <summary>
        /// Angle in degrees about the given point; -90 turns the frame a quarter turn
        /// counterclockwise on screen.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void RotateMatrixAt(object d, float e, System.Drawing.PointF g, System.Drawing.Drawing2D.MatrixOrder o)
        {
            ((System.Drawing.Drawing2D.Matrix)d).RotateAt(e, g, o);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ResetGraphicsTransform(object d)
        {
            ((System.Drawing.Graphics)d).ResetTransform();
        }

        /// <summary>
        /// Append applies the scale after any transform already in the matrix.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ScaleMatrix(object d, float e, float g, System.Drawing.Drawing2D.MatrixOrder o)
        {
            ((System.Drawing.Drawing2D.Matrix)d).Scale(e, g, o);
        }

        /// <summary>
        /// Append applies the translation last, so its offsets are in pixels.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void TranslateMatrix(object d, float e, float g, System.Drawing.Drawing2D.MatrixOrder o)
        {
            ((System.Drawing.Drawing2D.Matrix)d).Translate(e, g, o);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetGraphicsTransform(object d, object e)
        {
            ((System.Drawing.Graphics)d).Transform = (System.Drawing.Drawing2D.Matrix)e;
        }

        /// <summary>
        /// Connects the points in order with straight segments.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void DrawPolyline(object d, object e, object g)
        {
            ((System.Drawing.Graphics)d).DrawLines((System.Drawing.Pen)e, (System.Drawing.PointF[])g);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void DrawBitmap(object d, object e, int g, int o)
        {
            ((System.Drawing.Graphics)d).DrawImage((System.Drawing.Image)e, g, o);
        }

        /// <summary>
        /// Formats one value into the pattern and returns the string as object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object FormatString(object d, object e)
        {
            return String.Format((String)d, e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetRedBrush()
        {
            return System.Drawing.Brushes.Red;
        }

        /// <summary>
        /// Position and size are in the current transform's units, which is why OnPaint passes 3
        /// divided by the scale for the marker size.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void FillRect(object d, object e, float g, float o, float s, float x)
        {
            ((System.Drawing.Graphics)d).FillRectangle((System.Drawing.Brush)e, g, o, s, x);
        }
    }
}
