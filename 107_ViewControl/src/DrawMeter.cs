/*
 * Renders a round gauge dial for one signal with GDI+. The constructor and ChangeDisplayParam fix
 * the scale range. SetValue clamps each reading into that range, widens the running max/min and
 * reports when an alarm starts. Draw stores the Graphics in g and picks a mode method from the
 * meter type. That method writes the sweep, start angle, pointer offset and hub size into shared
 * fields, then calls the common DrawMeterView, which paints the rings, alarm bands, ticks, labels
 * and pointers. The arc, circle, pie and pointer helpers all draw through g and reset its
 * transform, so they only work during Draw.
 */
using System;
using System.Collections.Generic;
using Display;
using System.Drawing;
using System.Drawing.Drawing2D;
using ObdeVio;

namespace ViewControl
{
    class DrawMeter : BaseDraw
    {
        /// <summary>
        /// Meter type codes matched in Draw; any other m_MeterType value draws only the base.
        /// </summary>
        public const int Degree90 = 90;
        public const int Degree180 = 180;
        public const int Degree270 = 270;
        public const int Degree360 = 360;
        /// <summary>
        /// Inset in pixels: subtracted from the half-size to get the dial radius, and the divisor
        /// for the pointer hub radius when no hub size is set.
        /// </summary>
        private const int MarginWidth = 10;

        /// <summary>
        /// Current reading, already clamped by SetValue into [m_dMinCoordValue, m_dMaxCoordValue].
        /// </summary>
        double m_dValue;
        SolidBrush m_Brush;
        /// <summary>
        /// Graphics of the current Draw call; every drawing helper uses it, so it is null until
        /// Draw has run.
        /// </summary>
        Graphics g;
        public bool IsShowMaxMinValue { get; set; }

        public bool IsShowUnit { get; set; }

        public string SignalName { get; set; }
        public string SignalUnit { get; set; }
        /// <summary>
        /// Used to measure the title and label text for layout; the text itself is drawn with the
        /// style fonts.
        /// </summary>
        private Font legendFont = new Font("Microsoft YaHei", 9, FontStyle.Regular, GraphicsUnit.Pixel);

        Display.StyleParamter m_ColorStyle;

        /// <summary>
        /// Arc geometry in GDI+ degrees, clockwise from the positive x axis; the initial values
        /// match the 270 mode, and each mode method overwrites them before drawing.
        /// </summary>
        int sweepAngle = 300;
        int pieStartAngle = 120;
        int m_MeterType;
        /// <summary>
        /// Added to every pointer rotation so the pointer's zero lines up with the arc start; only
        /// the 180 mode sets it to a nonzero value (-60).
        /// </summary>
        int offsetPointerAngle;
        /// <summary>
        /// Pointer hub radius in pixels; null makes DrawLineWithArrow derive it as radius / 10.
        /// </summary>
        int? circleCenterWidth = 0;

        /// <summary>
        /// Running extremes of the clamped readings. Both start at 0 and only widen, so the maximum
        /// never drops below 0 and the minimum never rises above 0.
        /// </summary>
        double m_dMaxValue;
        double m_dMinValue;

        /// <summary>
        /// Scale limits taken from the signal; they bound any user-set range.
        /// </summary>
        public double MaxCV { get; set; }

        public double MinCV { get; set; }
        double m_dMinCoordValue = -20000;
        double m_dMaxCoordValue = 20000;

        /// <summary>
        /// Order matters: MaxCV and MinCV must be set before ChangeDisplayParam, because the range
        /// setters clamp against them. The range must exist before SetValue("0") clamps the first
        /// reading.
        /// </summary>
        public DrawMeter(StyleParamter styleParameter,int meterType, Brush boderBrush, Algorithm.Signal signal, DisplayParam barParam, Rectangle rect)
        {
            SetStyle(styleParameter, boderBrush);

            MaxCV = signal.GetMaxCoordValue();
            MinCV = signal.GetMinCoordValue();
            SetDisplayHeader(signal);
            m_MeterType = meterType;
            ChangeDisplayParam(barParam);
            ChangeRect(rect);
            SetValue("0");
        }

        /// <summary>
        /// Takes one of the Degree constants and only changes the mode the next Draw uses.
        /// </summary>
        public void SetMeterType(int meterAngle)
        {
            m_MeterType = meterAngle;
        }
        public override void SetStyle(StyleParamter styleParam, Brush boderBrush)
        {
            base.SetStyle(styleParam, boderBrush);
            m_ColorStyle = styleParam;
        }

        public override void SetDisplayHeader(Algorithm.Signal signal)
        {
            SignalName = signal.GetName();
            SignalUnit = signal.GetUnit();
        }

        /// <summary>
        /// Uses the user-set range when m_IsShowSetCoordinate is on, otherwise the signal's own
        /// range. Either way the setters keep the result within MinCV..MaxCV. Example: a signal
        /// range of -50..150 and a user range of 0..200 give a drawn range of 0..150.
        /// </summary>
        public override void ChangeDisplayParam(DisplayParam barParam)
        {
            double dMaxCV, dMinCV;
            if (barParam.m_IsShowSetCoordinate)
            {
                dMaxCV = barParam.m_dMaxCoordValue;
                dMinCV = barParam.m_dMinCoordValue;
            }
            else
            {
                dMaxCV = MaxCV;
                dMinCV = MinCV;
            }
            SetMaxCoordValue(dMaxCV);
            SetMinCoordValue(dMinCV);
            IsShowMaxMinValue = barParam.m_IsShowMaxMinValue;
            this.AlarmModel.CopyData(barParam.AlarmModel);
        }

        //SetCoordinate
        private void SetMaxCoordValue(double dValue)
        {
            // Caps the upper limit at MaxCV; a smaller value is kept as it is.
            if (dValue > MaxCV)
            {
                m_dMaxCoordValue = MaxCV;
            }
            else
            {
                m_dMaxCoordValue = dValue;
            }
        }

        private void SetMinCoordValue(double dValue)
        {
            // Raises the lower limit to MinCV; a larger value is kept as it is.
            if (dValue < MinCV)
            {
                m_dMinCoordValue = MinCV;
            }
            else
            {
                m_dMinCoordValue = dValue;
            }
        }


        /// <summary>
        /// Parses the text, clamps it into the drawn range, updates the running extremes and picks
        /// the brush from the alarm model. For a 0..100 range, "150" is stored as 100.
        /// </summary>
        public override bool SetValue(string str)
        {
            double v1 = ObdeVio.ExtFun.ToDouble(str);

            if (v1 > m_dMaxCoordValue)
            {
                v1 = m_dMaxCoordValue;
            }

            if (v1 < m_dMinCoordValue)
            {
                v1 = m_dMinCoordValue;
            }

            m_dValue = v1;

            if (m_dValue > m_dMaxValue)
            {
                m_dMaxValue = m_dValue;
            }
            if (m_dValue < m_dMinValue)
            {
                m_dMinValue = m_dValue;
            }

            // An alarm is reported only when the reading is in alarm and its text differs from the
            // previous call's text, so repeating the same reading reports nothing. m_BackUpValue
            // is updated either way.
            bool bAlarm = AlarmModel.GetIsAlarm(m_dValue) && str != m_BackUpValue;
            m_BackUpValue = str;

            m_Brush = AlarmModel.GetBrush(m_dValue);
            return bAlarm;
        }

        /// <summary>
        /// Stores the Graphics for the helpers, then lets the meter type pick the mode; the reading
        /// is narrowed to float for the angle math.
        /// </summary>
        public override void Draw(Graphics graph)
        {
            base.Draw(graph);
            g = graph;
            float value = (float)m_dValue;
            switch (m_MeterType)
            {
                case Degree90:
                    DrawMeterView_90(value);
                    break;
                case Degree180:
                    DrawMeterView_180(value);
                    break;
                case Degree270:
                    DrawMeterView_270(value);
                    break;
                case Degree360:
                    DrawMeterView_360(value);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Paints the dial around centerPoint with outer radius rl: rings, optional glass
        /// highlight, alarm bands, title, 51 ticks, up to 11 labels and the pointers. The two sine
        /// arguments scale the usable label radius to decide how many labels fit. bCollapseLast
        /// drops the last label.
        /// </summary>
        private void DrawMeterView(float fValue, PointF centerPoint, float rl, float wordspaceMaxSinValue,
            float wordspaceMinSinValue, bool bCollapseLast = false, bool bGlassEffect = true)
        {
            int labelCount = 11;
            SolidBrush whiteBrush = new SolidBrush(Color.White);

            g.ResetTransform();
            g.TranslateTransform((float)m_Rect.X + MarginWidth,
                                (float)m_Rect.Y + MarginWidth);

            Color colbrack = Color.Black;
            Color colRing = Color.FromArgb(194, 194, 194);
            // The ring width is a tenth of the radius, and the scale radius fwd sits inside it;
            // for rl = 100, fringwidth = 10 and fwd ≈ 93.3. Ticks, bands, labels and pointer
            // length all derive from fwd.
            float fringwidth = rl / 10;
            float fwd = rl - fringwidth / 1.5f;
            Brush xBrush = new SolidBrush(colRing);
            Brush yBrush = new SolidBrush(Color.White);
            Pen bclry = new Pen(xBrush, fringwidth / 2);
            Pen ry = new Pen(yBrush, fringwidth / 2);
            // Draws a grey outer ring, then a white ring half a ring width further in, which also
            // fills the pie beneath it with white to form the dial face.
            DrawArc(centerPoint, rl, bclry, null, pieStartAngle, sweepAngle);
            bclry.Dispose();
            DrawArc(centerPoint, (float)rl - fringwidth / 2, ry, whiteBrush, pieStartAngle, sweepAngle);
            ry.Dispose();
            {
                // The highlight is a translucent white, half-height ellipse of radius 0.6·rl. It
                // is shifted up from the centre and counter-rotated by the pointer offset.
                if (bGlassEffect)
                {
                    g.ResetTransform();
                    float innerCirD = rl * 0.6f;
                    g.TranslateTransform(centerPoint.X, centerPoint.Y - (rl - innerCirD) * 0.7f);
                    g.RotateTransform(-offsetPointerAngle);
                    var gcry = new SolidBrush(Color.FromArgb(80, Color.White));
                    g.FillEllipse(gcry, new RectangleF(-innerCirD, -innerCirD, 2 * innerCirD, innerCirD));
                    gcry.Dispose();

                    g.ResetTransform();
                }
            }

            // Degrees between neighbouring labels; with 11 labels and a 300-degree sweep this is
            // 30.
            float deltaAngle = (float)sweepAngle / (labelCount - 1);

            // When any alarm is enabled, the whole band is first painted in the normal colour and
            // the alarm arcs are drawn over it.
            if (this.AlarmModel.IsUpAlarm || this.AlarmModel.IsLowAlarm)
            {
                Pen setcoodry = new Pen(AlarmModel.BrushForNomalValue, 10);
                DrawArc(centerPoint, fwd, setcoodry, null, pieStartAngle, sweepAngle);
                setcoodry.Dispose();
            }

            // Level 2 is drawn before level 1, so where both apply the level-1 colour ends up on
            // top.
            DrawLowValueArc(centerPoint, fwd, labelCount, deltaAngle, AlarmModel.LowAlarm2, AlarmModel.BrushForLowValue2, AlarmModel.LowValue2);
            DrawLowValueArc(centerPoint, fwd, labelCount, deltaAngle, AlarmModel.LowAlarm1, AlarmModel.BrushForLowValue1, AlarmModel.LowValue1);
            DrawUpValueArc(centerPoint, fwd, labelCount, deltaAngle, AlarmModel.UpAlarm2, AlarmModel.BrushForUpValue2, AlarmModel.UpValue2);
            DrawUpValueArc(centerPoint, fwd, labelCount, deltaAngle, AlarmModel.UpAlarm1, AlarmModel.BrushForUpValue1, AlarmModel.UpValue1);
            if (IsShowUnit)
            {
                g.TranslateTransform(centerPoint.X,
                    centerPoint.Y);

                // The title is the name above the unit in brackets, centred horizontally about
                // fwd/1.82 above the centre.
                string strDisplay = string.Format("{0} {1}[{2}]", SignalName, Environment.NewLine, SignalUnit);
                SizeF size = g.MeasureString(strDisplay, legendFont);
                DrawString(strDisplay,
                     legendFont.OriginalFontName,
                    11f,
                   Color.Green,
                  m_ColorStyle.FontTitle,
                   new PointF(-size.Width / 2, fwd / -1.82f));
            }

            g.ResetTransform();

            g.TranslateTransform(centerPoint.X,
                                    centerPoint.Y);

            // Rotating by start + 90 turns local "up" onto the arc start, so each tick drawn at
            // (0, -(fwd - 1)) sits on the arc. The 51 ticks split the sweep into 50 steps; every
            // fifth tick is 10 px long and the rest are 5 px.
            g.RotateTransform(pieStartAngle + Degree90);
            //大刻度
            for (int tempAngle = 0; tempAngle < 50 + 1; tempAngle++)
            {
                float kedu = 5f;
                if (tempAngle % 5 == 0)
                {
                    kedu = 10;
                }

                g.FillRectangle(new SolidBrush(colbrack), new RectangleF(
                    new PointF(-1.0f, (fwd - 1.0f) * -1.0f),
                    new SizeF(1.0f, kedu)));
                g.RotateTransform(((float)sweepAngle / 50));
            }

            g.ResetTransform();

            // Label values step evenly from the minimum; for a 0..100 range they read 0, 10, … ,
            // 100, each rounded to 3 decimals.
            float fstep = (float)m_dMinCoordValue;
            float fdeltaStep = (float)(m_dMaxCoordValue - m_dMinCoordValue) / (labelCount - 1);
            g.TranslateTransform(centerPoint.X, centerPoint.Y);
            int maxNum = labelCount;
            if (bCollapseLast)
            {
                maxNum -= 1;
            }

            SizeF maxSize = new SizeF(0, 0);
            var tupleList = new List<Tuple<string, SizeF>>();
            for (int i = 0; i < maxNum; i++)
            {
                string sam = Math.Round((double)fstep, 3).ToString();
                SizeF size = g.MeasureString(sam, legendFont);
                if (maxSize.Width < size.Width)
                {
                    maxSize.Width = (size.Width + maxSize.Width) / 2;
                }

                if (i != tupleList.Count - 1)
                {
                    fstep += fdeltaStep;
                }
                else
                {
                    fstep = (float)m_dMaxCoordValue;
                }

                tupleList.Add(new Tuple<string, SizeF>(sam, size));
            }

            float fdeltaAngle1 = (float)sweepAngle / (labelCount - 1);

            // Room test: (fwd - 40) times a sine value estimates the space per label. If the
            // smaller value leaves room, every label is drawn. If only the larger one does, every
            // second label plus the middle one is drawn; otherwise only the first, middle and
            // last.
            if (((fwd - 40) * wordspaceMinSinValue) > maxSize.Width)
            {
                for (int i = 0; i < tupleList.Count; i++)
                {
                    // Labels sit on radius fwd - 25 at θ = start - 90 + i·step, measured clockwise
                    // from straight down, and are centred on that point. In the 270 mode label 0
                    // has θ = 30, which places it lower left at the arc start.
                    float x = -(float)(fwd - 25) * (float)Math.Sin((Math.PI / 180) * (pieStartAngle - Degree90 + i * fdeltaAngle1)) - tupleList[i].Item2.Width / 2;
                    float y = (float)(fwd - 25) * (float)Math.Cos((Math.PI / 180) * (pieStartAngle - Degree90 + i * fdeltaAngle1)) - tupleList[i].Item2.Height / 2;
                    DrawString(tupleList[i].Item1,
                         legendFont.OriginalFontName,
                        9f,
                       colbrack,
                      m_ColorStyle.FontXAxis,
                       new PointF(x, y));
                }
            }
            else if (((fwd - 40) * wordspaceMaxSinValue) >= maxSize.Width)
            {
                int labelInterval = 2;
                for (int i = 0; i < tupleList.Count; i++)
                {
                    if (i % labelInterval == 0 || i == tupleList.Count / 2)
                    {
                        float x = -(float)(fwd - 25) * (float)Math.Sin((Math.PI / 180) * (pieStartAngle - Degree90 + i * fdeltaAngle1)) - tupleList[i].Item2.Width / 2;
                        float y = (float)(fwd - 25) * (float)Math.Cos((Math.PI / 180) * (pieStartAngle - Degree90 + i * fdeltaAngle1)) - tupleList[i].Item2.Height / 2;
                        DrawString(tupleList[i].Item1,
                             legendFont.OriginalFontName,
                            9f,
                           colbrack,
                          m_ColorStyle.FontXAxis,
                           new PointF(x, y));
                    }
                }
            }
            else
            {
                for (int i = 0; i < tupleList.Count; i++)
                {
                    if (i == 0 || i == tupleList.Count - 1 || i == tupleList.Count / 2)
                    {
                        // When bCollapseLast is set, this sparse layout also skips its last
                        // remaining label.
                        if (bCollapseLast && i == tupleList.Count - 1)
                        {
                            break;
                        }

                        float x = -(float)(fwd - 25) * (float)Math.Sin((Math.PI / 180) * (pieStartAngle - Degree90 + i * fdeltaAngle1)) - tupleList[i].Item2.Width / 2;
                        float y = (float)(fwd - 25) * (float)Math.Cos((Math.PI / 180) * (pieStartAngle - Degree90 + i * fdeltaAngle1)) - tupleList[i].Item2.Height / 2;
                        DrawString(tupleList[i].Item1,
                             legendFont.OriginalFontName,
                            9f,
                           colbrack,
                          m_ColorStyle.FontXAxis,
                           new PointF(x, y));
                    }
                }

            }
            g.ResetTransform();

            {
                // Pointer rotation, clockwise from straight up, is (value - min)/step·deltaAngle +
                // 360 - sweep/2. For the 270 mode with range 0..100, step = 10 and deltaAngle =
                // 30: 0 gives 210 (the arc start, lower left), 50 gives 360 (straight up) and 100
                // gives 510, i.e. 150 (the arc end).
                float pieHalf = (float)(sweepAngle) / 2;
                //画线
                float half = (float)(m_dMaxCoordValue - m_dMinCoordValue) / (labelCount - 1);
                // A zero-width range would divide by zero; a step of 1 keeps the angles finite.
                if (half == 0)
                {
                    half = 1;
                }
                var angle = (float)((fValue - m_dMinCoordValue) / half)
                    * deltaAngle + 360 - pieHalf;
                var angleMax = (float)((m_dMaxValue - m_dMinCoordValue) / half)
                    * deltaAngle + 360 - pieHalf;
                var angleMin = (float)((m_dMinValue - m_dMinCoordValue) / half)
                    * deltaAngle + 360 - pieHalf;
                // Values outside the range pin their pointer to plus or minus half the sweep.
                if (fValue > m_dMaxCoordValue)
                {
                    angle = (float)sweepAngle / 2;
                }
                else if (fValue < m_dMinCoordValue)
                {
                    angle = -(float)sweepAngle / 2;
                }

                if (m_dMaxValue > m_dMaxCoordValue)
                {
                    angleMax = (float)sweepAngle / 2;
                }
                else if (m_dMaxValue < m_dMinCoordValue)
                {
                    angleMax = -(float)sweepAngle / 2;
                }
                if (m_dMinValue > m_dMaxCoordValue)
                {
                    angleMin = (float)sweepAngle / 2;
                }
                else if (m_dMinValue < m_dMinCoordValue)
                {
                    angleMin = -(float)sweepAngle / 2;
                }

                // Gold pointers mark the running max and min; the red value pointer is drawn last
                // so it sits on top. Centres are passed doubled because DrawLineWithArrow halves
                // them.
                if (IsShowMaxMinValue)
                {
                    DrawLineWithArrow(angleMax + offsetPointerAngle, 5, fwd, Color.Gold, fwd - 12, new PointF((float)centerPoint.X * 2, (float)centerPoint.Y * 2));
                    DrawLineWithArrow(angleMin + offsetPointerAngle, 5, fwd, Color.Gold, fwd - 12, new PointF((float)centerPoint.X * 2, (float)centerPoint.Y * 2));
                }
                DrawLineWithArrowAndShadow(angle + offsetPointerAngle, 5, fwd, Color.Red, fwd - 12, new PointF((float)centerPoint.X * 2, (float)centerPoint.Y * 2));
            }

            whiteBrush.Dispose();
        }
        /// <summary>
        /// Paints an alarm band from the arc start up to value's angle, only when value lies above
        /// the range minimum and the level is enabled. Example: range 0..100, 11 labels, 30° per
        /// label and value 20 give a 60° arc starting at pieStartAngle.
        /// </summary>
        private void DrawLowValueArc(PointF centerPoint, float r, int numCount, float unitAngle, bool isAlarm,
            SolidBrush brush, double value)
        {
            if (value > m_dMinCoordValue)
            {
                var angle = (float)((value - m_dMinCoordValue) /
                                    ((float)(m_dMaxCoordValue - m_dMinCoordValue) / (numCount - 1)))
                            * unitAngle;
                if (isAlarm)
                {
                    Pen low = new Pen(brush, 10);
                    DrawArc(centerPoint, (float)r, low, null, pieStartAngle, angle);
                    low.Dispose();
                }
            }
        }

        /// <summary>
        /// Paints an alarm band from value's angle to the arc end: angleV is value's offset from
        /// the start and angle is the rest up to the maximum. With range 0..100, 30° per label and
        /// value 80, angleV = 240 and angle = 60; in the 270 mode the band runs from 360° to 420°,
        /// the arc end.
        /// </summary>
        private void DrawUpValueArc(PointF centerPoint, float r, int numCount, float unitAngle, bool isAlarm,
            SolidBrush brush, double value)
        {
            var angleV = (float)((value - m_dMinCoordValue) /
                        ((float)(m_dMaxCoordValue - m_dMinCoordValue) / (numCount - 1)))
                        * unitAngle;
            if (value < m_dMaxCoordValue)
            {
                var angle = (float)((m_dMaxCoordValue - value) /
                       ((float)(m_dMaxCoordValue - m_dMinCoordValue) / (numCount - 1)))
                       * unitAngle;
                if (isAlarm)
                {
                    Pen up = new Pen(brush, 10);
                    DrawArc(centerPoint, r, up, null, pieStartAngle + angleV, angle);
                    up.Dispose();
                }
            }
        }


        /// <summary>
        /// Centres the dial in m_Rect with radius equal to half the shorter side minus the margin.
        /// The halves use integer division, so a 205×150 rectangle gives r = 65.
        /// </summary>
        private void DrawMeterView(float fValue, float wordspaceMaxSinValue, float wordspaceMinSinValue,
            bool bCollapseLast = false, bool bGlassEffect = true)
        {
            var centerPoint = new PointF((float)m_Rect.X + m_Rect.Width / 2, (float)m_Rect.Y + m_Rect.Height / 2);
            float r;
            if (m_Rect.Width >= m_Rect.Height)
            {
                r = m_Rect.Height / 2 - MarginWidth;
            }
            else
            {
                r = m_Rect.Width / 2 - MarginWidth;
            }

            DrawMeterView(fValue, centerPoint, r, wordspaceMaxSinValue, wordspaceMinSinValue, bCollapseLast, bGlassEffect);


        }

        /// <summary>
        /// Full circle starting straight down (90°). bCollapseLast is set because the eleventh
        /// label would fall on the first; ten labels are 36° apart.
        /// </summary>
        private void DrawMeterView_360(float fValue)
        {
           
            sweepAngle = Degree360;
            pieStartAngle = Degree90;
            float wordspaceMaxSinValue = (float)Math.Sin(Math.PI * 80 / 180);
            float wordspaceMinSinValue = (float)Math.Sin(Math.PI * 40 / 180);
            offsetPointerAngle = 0;

            circleCenterWidth = null;

            DrawMeterView(fValue, wordspaceMaxSinValue, wordspaceMinSinValue, true, true);
        }

        /// <summary>
        /// Sweeps 300 degrees from 120°, leaving a 60-degree gap at the bottom, with glass effect.
        /// </summary>
        private void DrawMeterView_270(float fValue)
        {
            sweepAngle = 300;
            pieStartAngle = 120;
            float wordspaceMaxSinValue = (float)Math.Sin(Math.PI * 80 / 180);
            float wordspaceMinSinValue = (float)Math.Sin(Math.PI * 40 / 180);
            offsetPointerAngle = 0;

            circleCenterWidth = null;

            DrawMeterView(fValue, wordspaceMaxSinValue, wordspaceMinSinValue, false, true);
        }

        /// <summary>
        /// Half circle from 120° to 300°. The -60 offset turns the pointer zero onto that tilted
        /// start: the minimum gives 270 - 60 = 210, the arc start, and the maximum gives 450 - 60 =
        /// 390, i.e. 30, the arc end.
        /// </summary>
        private void DrawMeterView_180(float fValue)
        {
            sweepAngle = Degree180;
            pieStartAngle = 120;
            float wordspaceMaxSinValue = (float)Math.Sin(Math.PI * 30 / 180);
            float wordspaceMinSinValue = (float)Math.Sin(Math.PI * 15 / 180);

            offsetPointerAngle = -60;

            circleCenterWidth = null;

            DrawMeterView(fValue, wordspaceMaxSinValue, wordspaceMinSinValue, false, false);
        }


        /// <summary>
        /// Quarter arc from 225° to 315° across the top, with its centre near the bottom of m_Rect.
        /// Radius rr is (width - margin)/√2, capped at height - 20 - height/8. For 150×120 that is
        /// 99 capped to 85, the centre lies 102.5 px below the top, and the hub radius is 85/15 =
        /// 5.
        /// </summary>
        private void DrawMeterView_90(float fValue)
        {
            sweepAngle = Degree90;
            pieStartAngle = 225;

            float wordspaceMaxSinValue = (float)Math.Sin(Math.PI * 12 / 180);
            float wordspaceMinSinValue = (float)Math.Sin(Math.PI * 10 / 180);
            offsetPointerAngle = 0;

            float rr = (m_Rect.Width - MarginWidth) / (float)Math.Sqrt(2);

            if (rr >= m_Rect.Height - 20 - m_Rect.Height / 8)
            {
                rr = m_Rect.Height - 20 - m_Rect.Height / 8;
            }
            circleCenterWidth = (int)rr / 15;

            var centerPoint = new PointF(m_Rect.X + m_Rect.Width / 2, m_Rect.Y + m_Rect.Height - (m_Rect.Height - rr) / 2);
            DrawMeterView(fValue, centerPoint, rr, wordspaceMaxSinValue, wordspaceMinSinValue, false, false);
        }

        /// <summary>
        /// Outlines a circle of radius r about cp and fills it when fillBrush is not null; the
        /// transform is reset before and after.
        /// </summary>
        private void DrawCircle(PointF cp, float r, Pen outlinePen, Brush fillBrush)
        {
            g.ResetTransform();
            g.TranslateTransform(cp.X, cp.Y);
            g.DrawEllipse(outlinePen, -r, -r, 2 * r, 2 * r);
            if (fillBrush != null)
            {
                g.FillEllipse(fillBrush, -r, -r, 2 * r, 2 * r);
            }
            g.ResetTransform();
        }

        /// <summary>
        /// Same as DrawCircle, but for a pie slice from startAngle over sweepAngle.
        /// </summary>
        private void DrawPie(PointF cp, float r, Pen outlinePen, Brush fillBrush, float startAngle, float sweepAngle)
        {
            g.ResetTransform();
            g.TranslateTransform(cp.X, cp.Y);
            g.DrawPie(outlinePen, -r, -r, 2 * r, 2 * r, startAngle, sweepAngle);
            if (fillBrush != null)
            {
                g.FillPie(fillBrush, -r, -r, 2 * r, 2 * r, startAngle, sweepAngle);
            }
            g.ResetTransform();
        }

        /// <summary>
        /// Strokes an arc of radius r about cp. A non-null fillBrush also fills the matching pie,
        /// which covers the inner half of the stroke.
        /// </summary>
        private void DrawArc(PointF cp, float r, Pen outlinePen, Brush fillBrush, float startAngle, float sweepAngle)
        {
            g.ResetTransform();
            g.TranslateTransform(cp.X, cp.Y);
            g.DrawArc(outlinePen, -r, -r, 2 * r, 2 * r, startAngle, sweepAngle);
            if (fillBrush != null)
            {
                g.FillPie(fillBrush, -r, -r, 2 * r, 2 * r, startAngle, sweepAngle);
            }
            g.ResetTransform();
        }

        /* 绘制文字 */
        private void DrawString(string strToDraw,
                            string fontName,
                            float fontSize,
                            Color fontColor,
                            Font font,
                            PointF upLeftPoint)
        {
            /* 绘制文字 */

            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            // The text is drawn at the top-left point in the current transform, which callers have
            // translated to the dial centre.
            SolidBrush blackBrush = new SolidBrush(fontColor);

            g.DrawString(strToDraw,
                font,
                blackBrush,
                upLeftPoint);
        }

        /// <summary>
        /// Draws one pointer: moves the origin to half of startPoint and rotates by angle,
        /// clockwise. It then fills a triangle from 1.8 hub radii behind the centre to lineLength
        /// ahead, and finally draws the hub circle. The hub radius is circleCenterWidth if set,
        /// otherwise (int)r / 10; e.g. r = 93 gives 9.
        /// </summary>
        private void DrawLineWithArrow(float angle,
                                       float lineWidth,
                                       float r,
                                       Color pColor,
                                       float lineLength,
                                       PointF startPoint,
                                       Brush centerBrush = null,
                                       Pen centerOutlinePen = null
           )
        {
            g.ResetTransform();

            g.TranslateTransform(startPoint.X / 2,
            startPoint.Y / 2);

            g.RotateTransform(angle);

            int circleCenterR = (int)r / MarginWidth;
         
            if (circleCenterWidth != null)
            {
                circleCenterR = (int) circleCenterWidth;
            }
            
            /* 绘制红色指针 */
            PointF[] redPointArray = new PointF[]
                    {
                        new PointF(-circleCenterR * 0.6f, circleCenterR * 1.8f),
                        new PointF(circleCenterR * 0.6f, circleCenterR * 1.8f),
                        new PointF(0, -lineLength),
                    };

            var redBrush = new SolidBrush(pColor);
            g.FillPolygon(redBrush, redPointArray);

            /* 绘制中心圆 */
            RectangleF circleCenterRect = new RectangleF(-circleCenterR, -circleCenterR, circleCenterR * 2, circleCenterR * 2);
            if (centerBrush == null)
            {
                // The default hub is a white-to-red vertical gradient with a 3 px red outline.
                centerBrush = new LinearGradientBrush(circleCenterRect, Color.White, Color.Red, LinearGradientMode.Vertical);
            }
            if (centerOutlinePen == null)
            {
                centerOutlinePen = new Pen(Color.Red, 3);
            }

            g.DrawEllipse(centerOutlinePen, circleCenterRect);
            // The outline pen is disposed here, including one passed in by the caller.
            centerOutlinePen.Dispose();
            g.FillEllipse(centerBrush, circleCenterRect);
            g.ResetTransform();
            redBrush.Dispose();
        }

        /// <summary>
        /// Draws a dark grey copy shifted by 10 in startPoint, which becomes 5 px right and down
        /// after halving, then the coloured pointer over it.
        /// </summary>
        private void DrawLineWithArrowAndShadow(float angle,
                               float lineWidth,
                               float r,
                               Color pColor,
                               float lineLength,
                               PointF startPoint
            )
        {
            var shadowColor = Color.FromArgb(51, 51, 51);
            DrawLineWithArrow(angle, lineLength, r, shadowColor, lineLength,
               new PointF(startPoint.X + 10, startPoint.Y + 10), new SolidBrush(shadowColor), new Pen(shadowColor));
            DrawLineWithArrow(angle, lineWidth, r, pColor, lineLength, startPoint);
        }

        public override void Dispose()
        {

        }
    }

}
