/*
 * Plots three waves on one shared vertical scale and lets the user pick the wave nearest a click,
 * then shift it sideways or up and down by dragging or with the arrow keys. Every offset change is
 * reported through OffsetChanged. A ShadowView overlay shades both ends of the plot behind two
 * movable white lines. Their pixel widths are turned into sample indexes and reported through
 * IndexChanged. DrawWaveAlign must run first, because it sets the sample rate, the common length
 * and the wave list that rendering, hit testing and the index conversions all read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace QUANOFEN
{
    public class WaveAlignChat : WaveChat
    {
        #region fields

        /// <summary>
        /// Samples per time unit; GetShandowTag and the Left/Right key step divide by it to turn
        /// sample counts into time.
        /// </summary>
        private float sampleFreq;
        /// <summary>
        /// Shortest cut length among the waves that are not ignored; every wave is built with this
        /// many samples, and the shadow conversions scale pixels against it.
        /// </summary>
        private long minLength;
        /// <summary>
        /// Wave position skipped by FindRange, DrawWaves and the click hit test.
        /// </summary>
        private int indexIgnore;
        /// <summary>
        /// Baseline level for each wave; the wave's OffsetY is added to it when the range is
        /// computed and when the dashed baseline is drawn.
        /// </summary>
        private double[] baselineValues;
        /// <summary>
        /// Raised with (wave ID, OffsetX, OffsetY) after DrawWaveAlign and after every offset
        /// change.
        /// </summary>
        public event Action<int, double, double> OffsetChanged;
        /// <summary>
        /// Public delegate field rather than an event, invoked with the left and right sample
        /// indexes whenever a shadow line moves.
        /// </summary>
        public Action<int, int> IndexChanged;

        /// <summary>
        /// Wave that drags and arrow keys move; null until a click selects one, and reset to null
        /// when a white line is pressed.
        /// </summary>
        private HopkinsonWave selected;
        /// <summary>
        /// Mouse point from the previous event, in this control's coordinates; drag steps come from
        /// the difference to it.
        /// </summary>
        private Point lastPosition;
        #endregion

        /// <summary>
        /// Overlay that holds the shaded end bands and the two white boundary lines.
        /// </summary>
        private ShadowView shadowView;

        /// <summary>
        /// Y轴数据标记小数点位数
        /// </summary>
        public override int YDigitalCount
        {
            get
            {
                return this._YDigitalCount;
            }
            // The setter re-renders, so the axis labels show the new precision at once.
            set
            {
                this._YDigitalCount = value;

                Render();
            }
        }
        /// <summary>
        /// X轴数据标记小数点位数
        /// </summary>
        public override int XDigitalCount
        {
            get
            {
                return this._XDigitalCount;
            }
            set
            {
                this._XDigitalCount = value;

                Render();
            }
        }

        /// <summary>
        /// Indexed by wave position, so at most three waves can be coloured; DrawWaves reuses these
        /// colours for the dashed baselines.
        /// </summary>
        private Brush[] CommonLineBrushes = new Brush[] {
            GetBrush("#FFF35D4E"),
            GetBrush("#FF89A1E9"),
            GetBrush("#FFB1EFA5"),
        };

        /// <summary>
        /// Same index order as CommonLineBrushes; used only for the selected wave.
        /// </summary>
        private Brush[] HeavyLineBrushes = new Brush[] {
            Brushes.Red,
            Brushes.Blue,
            Brushes.Lime,
        };

        /// <summary>
        /// These sentinels stay in place until the first DrawWaveAlign call. That call replaces
        /// them and draws the shadow once, so later calls leave the user's shadow positions alone.
        /// </summary>
        private int leftIndex = int.MinValue;
        private int rightIndex = int.MaxValue;
        /// <summary>
        /// Vertical drag step; each mouse-down replaces it with one thirtieth of the current value
        /// range.
        /// </summary>
        private double offsetUnit = 0.02;

        public WaveAlignChat()
        {
            // The overlay is added to the canvas container and given this chart, so its mouse and
            // key handlers can call back into ChangeIndex.
            this.shadowView = new ShadowView(this.chartMargin);
            this.shadowView.WhiteLineSelectedEvent += shadowView_WhiteLineSelectedEvent;

            this.canvasesContainer.Children.Add(this.shadowView);
            this.shadowView.Attach(this);
        }

        /// <summary>
        /// Pressing near a white line drops the selection and puts every wave back to its normal
        /// colour.
        /// </summary>
        void shadowView_WhiteLineSelectedEvent()
        {
            if (this.selected != null)
            {
                this.selected = null;
                for (int i = 0; i < this.waves.Count; i++)
                {
                    waves[i].DrawingPen.Brush = CommonLineBrushes[i];
                }
            }
        }

        private static Brush GetBrush(string brushKey)
        {
            BrushConverter bc = new BrushConverter();
            // Parses an ARGB hex string with the WPF BrushConverter; the as-cast gives null if the
            // result is not a Brush.
            return bc.ConvertFromString(brushKey) as Brush;
        }

        /// <summary>
        /// 多用途对齐，
        /// 
        /// 使用indexCutff 数组，记录最短的波形长度；
        /// 
        /// 支持选中高亮，
        /// 支持将offsetX和offsetY传出去
        /// </summary>
        /// <param name="ignore">忽略绘图的波形下标，-1表示不忽略，0，1，2</param>
        /// <param name="indexCutff">每一段波形的开始和结束【start， end】</param>
        /// <param name="baselines">每一段波形的基线道</param>
        /// <param name="offsetY">波纵坐标形平移</param>
        /// <param name="freq">采样频率</param>
        /// <param name="startIndex">X轴起始坐标编号</param>
        /// <param name="endIndex">X轴终止坐标编号</param>
        /// <param name="xDigitalCount">横坐标小数位数</param>
        /// <param name="yDigitalCount">纵坐标小数位数</param>
        public void DrawWaveAlign(float[] x1, float[] x2, long[,] indexCutff, float[] baselines, double[] offsetY, float freq, int ignore, int startIndex, int endIndex
            , int xDigitalCount = 3, int yDigitalCount = 3)
        {
            // The backing fields are set directly so the property setters do not render early; a
            // single Render runs once the waves are built.
            this.sampleFreq = freq;
            this.indexIgnore = ignore;
            this._XDigitalCount = xDigitalCount;
            this._YDigitalCount = yDigitalCount;

            // 取最短的曲线长度
            this.minLength = long.MaxValue;
            // Only the first three cutoff rows are read. For example, cutoffs [100,600], [200,650]
            // and [0,480] with ignore 1 compare lengths 500 and 480, so minLength is 480.
            for (int i = 0; i < 3; i++)
            {
                if (i != this.indexIgnore)
                {
                    long length = indexCutff[i, 1] - indexCutff[i, 0];
                    this.minLength = this.minLength < length ? this.minLength : length;
                }
            }

            // True only on the first call, while both sentinels are unchanged.
            if (leftIndex == int.MinValue && rightIndex == int.MaxValue)
            {
                leftIndex = startIndex;
                rightIndex = endIndex;
                DrawIndex(startIndex, endIndex);
            }

            this.baselineValues = new double[baselines.Length];
            // Earlier waves are discarded; each call rebuilds all three from the given arrays.
            this.waves.Clear();

            // Each wave takes minLength samples from its own start, so all three have the same
            // length. Convert.ToInt32 throws OverflowException if minLength is outside the int
            // range.
            HopkinsonWave wave1 = new HopkinsonWave(Convert.ToInt32(minLength), new Pen(CommonLineBrushes[0], 1), x1, baselines[0], indexCutff[0, 0], offsetY[0], sampleFreq);
            wave1.ID = 0;
            wave1.ChangeIndex(indexCutff[0, 0], true);

            HopkinsonWave wave2 = new HopkinsonWave(Convert.ToInt32(minLength), new Pen(CommonLineBrushes[1], 1), x1, baselines[1], indexCutff[1, 0], offsetY[1], sampleFreq);
            wave2.ID = 1;
            wave2.ChangeIndex(indexCutff[1, 0], true);

            // The third wave reads from x2, while the first two both read from x1.
            HopkinsonWave wave3 = new HopkinsonWave(Convert.ToInt32(minLength), new Pen(CommonLineBrushes[2], 1), x2, baselines[2], indexCutff[2, 0], offsetY[2], sampleFreq);
            wave3.ID = 2;
            wave3.ChangeIndex(indexCutff[2, 0], true);

            // Waves are added in ID order, so a wave's list index equals its ID; ChangeOffset and
            // GetCutoff index by ID.
            this.waves.Add(wave1);
            this.waves.Add(wave2);
            this.waves.Add(wave3);

            this.Render();

            // Reports the starting offsets so listeners match the new waves.
            if (OffsetChanged != null)
            {
                OffsetChanged(0, wave1.OffsetX, wave1.OffsetY);
                OffsetChanged(1, wave2.OffsetX, wave2.OffsetY);
                OffsetChanged(2, wave3.OffsetX, wave3.OffsetY);
            }
        }

        /// <summary>
        /// Builds one vertical range that covers every shown wave and its baseline, with offsets
        /// applied, then pads it on both sides by the zoom fraction.
        /// </summary>
        protected void FindRange()
        {
            this.minVlaue = double.MaxValue;
            this.maxValue = double.MinValue;
            for (int i = 0; i < this.waves.Count; i++)
            {
                if (i == this.indexIgnore)
                {
                    continue;
                }
                HopkinsonWave wave = this.waves[i] as HopkinsonWave;
                // The wave's vertical offset shifts both its data range and its dashed baseline,
                // so both are compared after the shift.
                double baselineValue = wave.OffsetY;
                // 该取值范围可能本身就大于原波的取值范围
                if (wave.MinValue + baselineValue < minVlaue)
                {
                    this.minVlaue = wave.MinValue + baselineValue;
                }
                if (wave.MaxValue + baselineValue > maxValue)
                {
                    this.maxValue = wave.MaxValue + baselineValue;
                }

                // Including the baseline keeps the dashed line inside the plot even when it lies
                // outside the wave's data.
                double baseline = baselineValues[i] + baselineValue;
                if (baseline < minVlaue)
                {
                    this.minVlaue = baseline;
                }

                if (baseline > maxValue)
                {
                    this.maxValue = baseline;
                }
            }
            // For example, values from -2 to 8 with zoom 0.1 give a padding of 1, so the final
            // range is -3 to 9.
            double interval = (maxValue - minVlaue) * zoom;
            this.maxValue += interval;
            this.minVlaue -= interval;
        }

        /// <summary>
        /// Recomputes the range on every render, so drags and key moves rescale the axis right
        /// away. After the waves and baselines, it draws the unit captions and the grid labels.
        /// </summary>
        protected override void DrawWaves(DrawingContext drawingContext, List<Wave> waves)
        {
            FindRange();

            // 绘画基线
            for (int i = 0; i < waves.Count; i++)
            {
                // An ignored wave gets neither its curve nor its baseline.
                if (i == this.indexIgnore)
                {
                    continue;
                }

                Wave wave = waves[i];
                DrawWave(drawingContext, wave, minVlaue, maxValue);

                HopkinsonWave wvwave = wave as HopkinsonWave;

                // Converts the offset baseline value to a pixel row; the dashed line then spans
                // the full plot width at that row.
                double baseline = GetDrawingValue((baselineValues[i] + wvwave.OffsetY), originPoint, endpoint, minVlaue, maxValue);
                Point startPoing = new Point(originPoint.X, baseline);
                Point endPoint = new Point(this.endpoint.X, baseline);

                Pen linePen = new Pen(this.CommonLineBrushes[i], 2);
                linePen.DashStyle = DashStyles.Dash;

                drawingContext.DrawLine(linePen, startPoing, endPoint);
            }

            CultureInfo culture = CultureInfo.InvariantCulture;
            FlowDirection flowDirection = FlowDirection.LeftToRight;
            Typeface typeface = new Typeface("Verdana");

            // 横坐标
            double xIncreament = this.chartWidth / (numGrids - 1);

            // 纵坐标
            double yIncreament = this.chartHeigth / (numGrids - 1);

            // 标识时间轴单位
            FormattedText timeAixUnit = new FormattedText(string.Format(" {0}", "ms"), culture, flowDirection, typeface, 10, Brushes.WhiteSmoke);
            timeAixUnit.TextAlignment = TextAlignment.Left;
            drawingContext.DrawText(timeAixUnit, new Point(this.originPoint.X + this.chartWidth, this.originPoint.Y));

            // 标识变形轴单位
            FormattedText stainAixUnit = new FormattedText(string.Format(" {0}", "με"), culture, flowDirection, typeface, 10, Brushes.WhiteSmoke);
            stainAixUnit.TextAlignment = TextAlignment.Center;
            drawingContext.DrawText(stainAixUnit, new Point(this.chartMargin.Left / 2, this.chartMargin.Top / 2 - stainAixUnit.Height / 2));

            for (int i = 0; i < numGrids; i++)
            {
                // 标记横坐标
                Point xPoint = new Point(this.originPoint.X + xIncreament * i, this.originPoint.Y);
                // Runs from 0 at the first label to 1 at the last.
                double proportion = i / (double)(numGrids - 1);
                String text;
                if (0 < waves.Count)
                {
                    // The X label is read from wave 0 at the matching sample. With a length of 480
                    // and proportion 1 the index would be 480, so it is clamped to 479.
                    int xIndex = Convert.ToInt32(waves[0].Length * proportion);
                    if (xIndex >= waves[0].Length)
                    {
                        xIndex = waves[0].Length - 1;
                    }

                    double xValue = 0;
                    double yValue = 0;
                    waves[0].GetData(xIndex, ref xValue, ref yValue);
                    text = xValue.ToString("f" + _XDigitalCount.ToString());
                }
                else
                {
                    // With no waves loaded, the bare fraction is shown instead.
                    text = proportion.ToString("f3");
                }

                FormattedText xValueText = new FormattedText(text, culture, flowDirection, typeface, 10, Brushes.WhiteSmoke);
                // The end labels are aligned inward so their text stays inside the plot.
                if (i == 0)
                {
                    xValueText.TextAlignment = TextAlignment.Left;
                }
                else if (numGrids - 1 == i)
                {
                    xValueText.TextAlignment = TextAlignment.Right;

                }
                else
                {
                    xValueText.TextAlignment = TextAlignment.Center;
                }

                drawingContext.DrawText(xValueText, xPoint);

                // 标记纵坐标
                if (0 < waves.Count)
                {
                    // Y labels sit 18 pixels left of the axis.
                    Point yPoint = new Point(this.originPoint.X - 12 - 6, this.originPoint.Y - i * yIncreament);

                    // Linear interpolation across the padded range; the value is shown in exponent
                    // notation.
                    double yValue = this.minVlaue + (this.maxValue - this.minVlaue) * proportion;

                    String yText = yValue.ToString("E" + _YDigitalCount.ToString());
                    FormattedText yValueText = new FormattedText(yText, culture, FlowDirection.LeftToRight, typeface, 10, Brushes.WhiteSmoke);
                    yValueText.TextAlignment = TextAlignment.Left;

                    // Only the bottom and top grid positions get a Y label; the middle positions
                    // get none.
                    if (i == 0)
                    {
                        yPoint.Y = this.originPoint.Y - yValueText.Width;
                        // 矫正因旋转导致的关于中心点的偏移
                        DrawingHelper.DrawTextVertically(drawingContext, yValueText, yPoint, yValueText.Height, yValueText.Width, System.Drawing.Color.LightSlateGray);
                    }
                    else if (numGrids - 1 == i)
                    {
                        DrawingHelper.DrawTextVertically(drawingContext, yValueText, yPoint, yValueText.Height, yValueText.Width, System.Drawing.Color.LightSlateGray);
                    }
                }
            }
        }

        /// <summary>
        /// Writes each wave's current start, end (start plus length) and vertical offset into the
        /// caller's arrays. These need at least three rows or entries, and three waves must be
        /// loaded.
        /// </summary>
        public void GetCutoff(long[,] indexCutff, double[] offset)
        {
            for (int i = 0; i < 3; i++)
            {
                var wave = this.waves[i] as HopkinsonWave;
                indexCutff[i, 0] = wave.Start;
                indexCutff[i, 1] = wave.Start + wave.Length;

                offset[i] = wave.OffsetY;
            }
        }

        /// <summary>
        /// Maps a value to a pixel row with larger values drawn higher. The scale uses the fields'
        /// current range. For example, range 0–10, origin Y 400 and end Y 100 place y=5 at 400 −
        /// 0.5×300 = 250.
        /// </summary>
        protected double GetDrawingValue(double y, Point originPoint, Point endPoint, double minY, double maxY)
        {
            double yInterval = originPoint.Y - endPoint.Y;
            double valueInterval = maxValue - minVlaue;
            return originPoint.Y - (y - minY) / valueInterval * yInterval;
        }

        protected override void stageCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.waves.Count == 0)
            {
                return;
            }
            // A click the zoom handling uses is not treated as a selection.
            if (this.processZoom_MouseDown(sender, e))
            {
                return;
            }

            this.lastPosition = e.GetPosition(this);

            // Clicks left or right of the plot area select nothing.
            if (lastPosition.X < this.originPoint.X || this.lastPosition.X > this.endpoint.X)
            {
                return;
            }
            double pos = (lastPosition.X - this.originPoint.X) / this.chartWidth;

            // The inverse of GetDrawingValue: turns the click's pixel row back into a data value.
            double yValue = (originPoint.Y - lastPosition.Y) / this.chartHeigth * (this.maxValue - this.minVlaue) + this.minVlaue;
            double[] distance = new double[this.waves.Count];
            for (int i = 0; i < this.waves.Count; i++)
            {
                if (i != this.indexIgnore)
                {
                    double yV = 0;
                    double hopkinsonWaveValue = 0;
                    // Samples each wave at the same horizontal fraction and adds its OffsetY, so
                    // the comparison uses where the wave is actually drawn.
                    this.waves[i].GetJumpData(pos, ref yV, ref hopkinsonWaveValue);

                    HopkinsonWave wvWave = this.waves[i] as HopkinsonWave;
                    if (wvWave != null)
                    {
                        hopkinsonWaveValue += wvWave.OffsetY;
                    }
                    distance[i] = Math.Abs(yValue - hopkinsonWaveValue);
                }
            }

            // An ignored wave's distance stays 0, so it is skipped explicitly. On a tie the lower
            // index wins.
            int selectedIndex = 0;
            double minDistance = double.MaxValue;
            for (int i = 0; i < distance.Length; i++)
            {
                if (i != this.indexIgnore)
                {
                    if (distance[i] < minDistance)
                    {
                        selectedIndex = i;
                        minDistance = distance[i];
                    }
                }
            }

            this.selected = this.waves[selectedIndex] as HopkinsonWave;
            // Ties the vertical drag step to the visible range; for example, a range of -3 to 9
            // gives steps of 0.4.
            this.offsetUnit = (maxValue - minVlaue) / 30.0;

            for (int i = 0; i < this.waves.Count; i++)
            {
                // Only the selected wave switches to its strong colour; the others return to their
                // normal colour.
                waves[i].DrawingPen.Brush = i == selectedIndex ? HeavyLineBrushes[i] : CommonLineBrushes[i];
            }

            Render();
        }

        /// <summary>
        /// While the left button is held, each mouse-move moves the selected wave by one fixed
        /// step, whatever the distance moved. Horizontal movement of more than 1 pixel takes
        /// priority over vertical movement.
        /// </summary>
        protected override void stageCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (this.selected != null)
                {
                    Point position = e.GetPosition(this);

                    double diffXPos = position.X - lastPosition.X;
                    double diffYPos = position.Y - lastPosition.Y;
                    // Updated before the step, so the next event measures only the new movement.
                    lastPosition = position;

                    if (Math.Abs(diffXPos) > 1)
                    {
                        // One twenty-fifth of the wave's time span; for example, 480 samples at a
                        // rate of 1000 give 0.0192 per step. Dragging left increases OffsetX.
                        double timeOffsetUnit = selected.Length / this.sampleFreq / 25.0f;
                        double offset = diffXPos < 0 ? timeOffsetUnit : -timeOffsetUnit;
                        ChangeOffset(selected.ID, selected.OffsetX + offset, selected.OffsetY);
                    }
                    else
                    {
                        // Vertical jitter under 1 pixel is ignored.
                        if (1 > Math.Abs(diffYPos)) return;

                        // Screen Y grows downward, so dragging up adds offsetUnit.
                        double offset = diffYPos < 0 ? offsetUnit : -offsetUnit;
                        selected.OffsetY += offset;

                        this.Render();

                        if (OffsetChanged != null)
                        {
                            OffsetChanged(selected.ID, selected.OffsetX, selected.OffsetY);
                        }
                    }
                }
            }
        }

        protected override void stageCanvas_KeyDown(object sender, KeyEventArgs e)
        {
            // The overlay handles keys first. It returns true when it moved a shadow line, or when
            // a non-arrow key arrives while the mouse is near a line; in those cases the wave
            // stays put.
            bool indexShouldFire = shadowView.ProcessKeyDown(sender, e);
            if (indexShouldFire)
            {
                return;
            }

            if (this.selected == null)
            {
                return;
            }

            // Up and Down move the wave by 1 vertical unit. Left and Right move it by one sample
            // period, and Left increases OffsetX, the same direction as dragging left. Other keys
            // do nothing.
            double offsetY = 1.0f;
            double offsetX = 1.0f / this.sampleFreq;

            switch (e.Key)
            {
                case Key.Up:
                    {
                        // 通知整体UI重绘
                        this.ChangeOffset(selected.ID, selected.OffsetX, selected.OffsetY + offsetY);
                    }
                    break;
                case Key.Down:
                    {
                        // 通知整体UI重绘
                        this.ChangeOffset(selected.ID, selected.OffsetX, selected.OffsetY - offsetY);
                    }
                    break;
                case Key.Left:
                    {
                        // 通知整体UI重绘
                        this.ChangeOffset(selected.ID, selected.OffsetX + offsetX, selected.OffsetY);
                    }
                    break;
                case Key.Right:
                    {
                        // 通知整体UI重绘
                        this.ChangeOffset(selected.ID, selected.OffsetX - offsetX, selected.OffsetY);
                    }
                    break;
            }
        }

        /// <summary>
        /// waveID indexes the wave list directly, so an ID outside 0–2 throws. The render and the
        /// notification follow every change.
        /// </summary>
        public void ChangeOffset(int waveID, double offsetX, double offsetY)
        {
            HopkinsonWave wave = this.waves[waveID] as HopkinsonWave;
            if (wave == null)
            {
                return;
            }
            wave.OffsetX = offsetX;
            wave.OffsetY = offsetY;

            // 通知整体UI重绘
            this.Render();

            if (OffsetChanged != null)
            {
                OffsetChanged(waveID, wave.OffsetX, wave.OffsetY);
            }
        }

        private void MoveWaveIndex(int waveID, int offset)
        {
            HopkinsonWave wave = this.waves[waveID] as HopkinsonWave;
            if (wave == null)
            {
                return;
            }

            wave.ChangeIndex(offset, true);

            this.Render();

            if (OffsetChanged != null)
            {
                OffsetChanged(waveID, wave.OffsetX, wave.OffsetY);
            }
        }

        /// <summary>
        /// Lets outside code forward key presses into the protected handler, so the overlay and the
        /// wave nudging run even when this canvas lacks focus.
        /// </summary>
        public void FireKeyDown(object sender, KeyEventArgs e)
        {
            this.stageCanvas_KeyDown(sender, e);
        }

        /// <summary>
        /// Converts sample indexes to shaded widths. For example, minLength 480, a width of 480
        /// pixels, start 48 and end 432 give 48 pixels on the left and (480−432)/480×480 = 48 on
        /// the right.
        /// </summary>
        protected void DrawIndex(int start, int end)
        {
            double leftLength = (start / (double)minLength) * chartWidth;
            double rightLength = ((minLength - end) / (double)minLength) * chartWidth;

            this.shadowView.Draw(leftLength, rightLength);
            this.shadowView.TagText = GetShandowTag(start, end);
        }

        /// <summary>
        /// Inverse of DrawIndex. Continuing the example, a left width of 48 gives index 48 and a
        /// right width of 48 gives 479−48 = 431; a right width of 0 maps to the last sample, 479.
        /// </summary>
        public void ChangeIndex(double left, double right)
        {
            int leftIndex = Convert.ToInt32(left / chartWidth * minLength);
            int rightIndex = ((int)minLength - 1) - Convert.ToInt32(right / chartWidth * minLength);
            this.shadowView.TagText = GetShandowTag(leftIndex, rightIndex);

            if (IndexChanged != null)
            {
                IndexChanged(leftIndex, rightIndex);
            }
        }

        private string GetShandowTag(int left, int right)
        {
            // The two scalings cancel, so each time is simply index divided by sampleFreq; for
            // example, index 48 at 1000 gives 0.048. The numbers use default formatting.
            double timeLength = this.minLength / this.sampleFreq;

            double leftTime = (left / (double)minLength) * timeLength;
            double rightTime = (right / (double)minLength) * timeLength;

            return string.Format("[{0}, {1}]", leftTime, rightTime);
        }
    }

    /// <summary>
    /// Transparent overlay drawn over the chart. Its left and right fields are band widths in
    /// pixels, measured inward from the plot's left and right edges. A white line at each band's
    /// inner edge can be dragged with the mouse or nudged with the arrow keys.
    /// </summary>
    public class ShadowView : Canvas
    {
        public event Action WhiteLineSelectedEvent;

        /// <summary>
        /// Drawn at the top of the left line when not empty.
        /// </summary>
        public string TagText { get; set; }
        protected VisualBrush canvasVisualBrush;
        private Thickness chartMargin;
        private double left;
        private double right;
        private SolidColorBrush shadowBrush;
        protected Pen transparentPen = new Pen(Brushes.Transparent, 1.0);
        private Pen leftPen;
        private Pen rightPen;
        /// <summary>
        /// Last mouse position; the key handler and the line highlighting also read it to decide
        /// which line the user is pointing at.
        /// </summary>
        private Point mouseLocation;

        private WaveAlignChat host;

        public ShadowView(Thickness margin)
        {
            this.canvasVisualBrush = new VisualBrush();
            this.Background = this.canvasVisualBrush;

            this.chartMargin = margin;

            shadowBrush = new SolidColorBrush();
            Color color = Colors.LightSlateGray;
            // LightSlateGray with alpha 220 of 255, so the shaded bands are nearly opaque.
            this.shadowBrush.Color = Color.FromArgb(220, color.R, color.G, color.B);

            this.leftPen = new Pen(Brushes.White, 1);
            this.rightPen = new Pen(Brushes.White, 1);
        }

        public void Attach(WaveAlignChat chart)
        {
            this.host = chart;

            // Both events share one handler that casts the arguments back to MouseEventArgs.
            this.AddHandler(MouseLeftButtonDownEvent, new RoutedEventHandler(this.ProcessMouseEvent));
            this.AddHandler(MouseMoveEvent, new RoutedEventHandler(this.ProcessMouseEvent));
        }

        /// <summary>
        /// Sets both band widths in pixels and schedules a redraw.
        /// </summary>
        public void Draw(double start, double end)
        {
            this.left = start;
            this.right = end;

            Render();
        }

        private void ProcessMouseEvent(object sender, RoutedEventArgs e)
        {
            MouseEventArgs me = e as MouseEventArgs;
            if (me == null)
            {
                return;
            }

            this.mouseLocation = me.GetPosition(this);

            if (IsNearBy(mouseLocation, true) || IsNearBy(mouseLocation, false))
            {
                // Marks the event handled so it stops routing further.
                me.Handled = true;
                if (me.LeftButton == MouseButtonState.Pressed && WhiteLineSelectedEvent != null)
                {
                    WhiteLineSelectedEvent();
                }
            }

            // Without the button held, the event only redraws, which updates the line highlight.
            if (me.LeftButton != MouseButtonState.Pressed)
            {
                Render();
                return;
            }

            // The left line wins whenever both lines count as near. Its band width becomes the
            // distance from the left plot edge, and the right band is measured the same way from
            // the right plot edge.
            if (IsNearBy(mouseLocation, true))
            {
                this.left = Math.Abs(mouseLocation.X - this.chartMargin.Left);
                this.host.ChangeIndex(this.left, this.right);
                Render();
            }
            else if (IsNearBy(mouseLocation, false))
            {
                this.right = Math.Abs(mouseLocation.X - (this.ActualWidth - this.chartMargin.Right));
                this.host.ChangeIndex(this.left, this.right);
                Render();
            }
        }

        /// <summary>
        /// 以左边为整体，配合为单位序列号增减，重绘阴影表示位置；
        /// 返回 值为对象被执行操作前状态是否为按键包处理；
        /// </summary>
        /// <param name="sender">事件触发对象</param>
        /// <param name="e">事件参数 type:RoutedEventArgs.</param>
        /// <returns></returns>
        public bool ProcessKeyDown(object sender, RoutedEventArgs e)
        {
            KeyEventArgs keyEventArg = e as KeyEventArgs;
            if (keyEventArg == null)
            {
                return false;
            }

            // Arrow keys move a line by one pixel: Left by -1, Right by +1.
            double addAmount = 0.0d;
            switch (keyEventArg.Key)
            {
                case Key.Left:
                    addAmount -= 1;
                    break;
                case Key.Right:
                    addAmount += 1;
                    break;
            }

            // A non-arrow key while the mouse is near a line counts as consumed, so Up and Down
            // then leave the wave alone.
            if (0.0d == addAmount)
            {
                if (this.IsNearBy(this.mouseLocation, true) || this.IsNearBy(this.mouseLocation, false))
                {
                    return true;
                }
            }

            // The left line moves only if it stays right of the plot's left edge. The move is
            // undone if the line would pass the right line.
            if (this.IsNearBy(this.mouseLocation, true) && this.chartMargin.Left < LeftLineX + addAmount)
            {
                this.left += addAmount;
                if (LeftLineX > RightLineX)
                {
                    this.left -= addAmount;
                }
                else
                {
                    host.ChangeIndex(this.left, this.right);

                    Render();
                }
            }
            else if (this.IsNearBy(this.mouseLocation, false) && this.ActualWidth - this.chartMargin.Right > RightLineX + addAmount)
            {
                // The right band is measured from the right edge, so moving the line right shrinks
                // the band. The move is undone if the lines would cross.
                this.right -= addAmount;
                if (LeftLineX > RightLineX)
                {
                    this.right += addAmount;
                }
                else
                {
                    host.ChangeIndex(this.left, this.right);

                    Render();
                }
            }
            else
            {
                // Returning false when the mouse is near neither line lets the chart use the arrow
                // keys to move the selected wave.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Absolute X of each white line in overlay coordinates.
        /// </summary>
        private double LeftLineX
        {
            get
            {
                return this.chartMargin.Left + this.left;
            }
        }
        private double RightLineX
        {
            get
            {
                return this.ActualWidth - this.chartMargin.Right - this.right;
            }
        }
        /// <summary>
        /// Reads the mouseLocation field. The left line counts as near anywhere from the plot's
        /// left edge up to maxDistance past the line, which covers the whole left band; the right
        /// line is tested the mirror way.
        /// </summary>
        private bool IsNearBy(Point mousePos, bool leftLine, double maxDistance = 10)
        {
            if (leftLine)
            {
                if (mouseLocation.X > this.chartMargin.Left && mouseLocation.X < LeftLineX + maxDistance)
                {
                    return true;
                }
            }
            else
            {
                if (mouseLocation.X > RightLineX - maxDistance && mouseLocation.X < this.ActualWidth - chartMargin.Right)
                {
                    return true;
                }
            }
            return false;
        }

        protected void Render()
        {
            // Invalidating schedules OnRender, which redraws the background and both bands.
            this.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            DrawFixedBackground(dc);
            DrawContent(dc);
        }

        private void DrawFixedBackground(DrawingContext drawingContext)
        {
            // A transparent fill over the whole area makes every point hit-testable, so mouse
            // events reach the overlay.
            drawingContext.DrawRectangle(Brushes.Transparent, transparentPen, new Rect(new Size(this.ActualWidth, this.ActualHeight)));
        }

        protected virtual void DrawContent(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(this.shadowBrush, this.transparentPen,
                new Rect(new Point(this.chartMargin.Left, this.chartMargin.Top), new Point(this.chartMargin.Left + this.left, this.ActualHeight - this.chartMargin.Bottom)));

            // A line is drawn 3 pixels thick while the mouse is near it.
            this.leftPen.Thickness = IsNearBy(mouseLocation, true) ? 3.0 : 1.0;
            drawingContext.DrawLine(this.leftPen, new Point(this.chartMargin.Left + this.left, this.chartMargin.Top), new Point(this.chartMargin.Left + this.left, this.ActualHeight - this.chartMargin.Bottom));

            if (!String.IsNullOrEmpty(TagText))
            {
                FormattedText text = DrawingHelper.CreateFormattedText(TagText, Brushes.White, this.host);
                drawingContext.DrawText(text, new Point(LeftLineX, this.chartMargin.Top));
            }

            drawingContext.DrawRectangle(this.shadowBrush, this.transparentPen,
                new Rect(new Point(this.ActualWidth - this.chartMargin.Right - this.right, this.chartMargin.Top), new Point(this.ActualWidth - this.chartMargin.Right, this.ActualHeight - this.chartMargin.Bottom)));

            // The right line is thickened only when it is near and the left line is not, matching
            // the left line's priority in the mouse handler.
            this.rightPen.Thickness = (IsNearBy(mouseLocation, true) || !IsNearBy(mouseLocation, false)) ? 1.0 : 3.0;
            drawingContext.DrawLine(this.rightPen, new Point(this.ActualWidth - this.chartMargin.Right - this.right, this.chartMargin.Top), new Point(this.ActualWidth - this.chartMargin.Right - this.right, this.ActualHeight - this.chartMargin.Bottom));
        }
    }
}
