/*
 * Draws a round gauge with GDI+ for one numeric value. The gauge has a white dial, alarm bands, 51
 * tick marks, up to 11 value labels, an optional title, and a red pointer with a shadow. Draw
 * picks a layout from m_GraphType (90, 180, 270 or 360). Each layout sets the shared sweep, start
 * angle, pointer offset and hub size, then calls the common DrawMeterView. SetDrawValue stores the
 * value and widens the history max and min. The optional gold pointers show that history.
 * SetAlarmModel must be called before Draw, because the band drawing reads m_AlarmModel. The
 * coordinate range comes from SetMin/MaxCoordValue.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Collections.Generic;
using ObdeVio;
using Algorithm;

namespace ViewControl
{
    class NewDrawMeterGraph : BaseDrawGraph
    {
        #region 相关变量
        private const int marginWidth = 10;
        /// <summary>
        /// latest value
        /// </summary>
        double m_CurValue;
        private Font m_LegendFont = new Font("Microsoft YaHei", 9f, FontStyle.Regular, GraphicsUnit.Pixel);
        /// <summary>
        /// The layout methods overwrite these angle fields on every Draw, so these starting values
        /// only last until the first draw.
        /// </summary>
        int m_SweepAngle = 300;//圆弧角度
        int m_PieStartAngle = 120;//开始角度
        int m_OffsetPointerAngle = 0;//Pointer偏移角度
        /// <summary>
        /// When null, the pointer hub radius is computed from the gauge radius. The 90 layout sets
        /// a fixed value instead.
        /// </summary>
        int? m_CircleCenterWidth = 0;//中心圆半径

        /// <summary>
        /// 是否显示历史最大最小值
        /// </summary>
        private bool m_IsShowMaxMinValue;

        /// <summary>
        /// 绘图区纵坐标最小坐标
        /// </summary>
        double m_dMinCoordValue = -20000;
        /// <summary>
        /// 绘图区纵坐标最大坐标
        /// </summary>
        double m_dMaxCoordValue = 20000;

        #endregion

        #region 暴露变量
        public void SetMaxCV(double dmax)
        {
            m_MaxCV = dmax;
        }

        public void SetMinCV(double dmin)
        {
            m_MinCV = dmin;
        }

        /// <summary>
        /// 获取最大量程
        /// </summary>
        public double GetMaxCV()
        {
            return m_MaxCV;
        }

        /// <summary>
        /// 获取最小量程
        /// </summary>
        public double GetMinCV()
        {
            return m_MinCV;
        }
        /// <summary>
        /// 设置是否显示数据跳动过程中的最大值点和最小值点
        /// </summary>
        /// <param name="isShow"></param>
        public void SetIsShowMaxMinValue(bool isShow)
        {
            this.m_IsShowMaxMinValue = isShow;
        }

        #endregion

        #region 过渡桥接变量
        public double m_MaxCV;
        public double m_MinCV;

        /// <summary>
        /// Read without a null check in DrawMeterView.
        /// </summary>
        AlarmModel m_AlarmModel;
        /// <summary>
        /// History max value
        /// </summary>
        double m_MaxValue;
        /// <summary>
        /// History min value
        /// </summary>
        double m_MinValue;
        #endregion

        #region 共有函数
        public void SetAlarmModel(AlarmModel alarmModel)
        {
            this.m_AlarmModel = alarmModel;
        }

        /// <summary>
        /// set max coordinate value
        /// </summary>
        /// <param name="dValue"></param>
        public void SetMaxCoordValue(double dValue)
        {
            this.m_dMaxCoordValue = dValue;
        }

        /// <summary>
        /// set min coordinate value
        /// </summary>
        /// <param name="dValue"></param>
        public void SetMinCoordValue(double dValue)
        {
            this.m_dMinCoordValue = dValue;
        }

        public override void SetDrawValue(object value1,object value2 = null)
        {
            // value1 must be a boxed double, otherwise the unboxing cast throws.
            this.m_CurValue = (double)value1;
            if(m_MaxValue < m_CurValue)
            {
                m_MaxValue = m_CurValue;
            }
            if(m_MinValue > m_CurValue)
            {
                m_MinValue = m_CurValue;
            }
        }

        public override void Draw(Graphics graph)
        {
            m_Graphics = graph;
            m_Graphics.SmoothingMode = SmoothingMode.HighQuality;
            m_Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
            float fValue = (float)this.m_CurValue;
            // Any other graph type draws nothing.
            switch(m_GraphType)
            {
                case 90:
                    DrawMeterView_90(fValue);
                    break;
                case 180:
                    DrawMeterView_180(fValue);
                    break;
                case 270:
                    DrawMeterView_270(fValue);
                    break;
                case 360:
                    DrawMeterView_360(fValue);
                    break;
            }
        }
        #endregion

        #region 私有函数

        #region Draw meter view
        private void DrawMeterView(float fValue,PointF centerPoint,float rl,float wordspaceMaxSinValue,float wordspaceMinSinValue,bool bCollapseLast = false,bool bGlassEffect = true)
        {
            // 11 labels split the range into 10 equal steps.
            int labelCount = 11;//Graduation1 value count

            SolidBrush fillBrush = new SolidBrush(Color.White);

            m_Graphics.ResetTransform();
            m_Graphics.TranslateTransform(m_BackGround.X + marginWidth,m_BackGround.Y + marginWidth);
            Color tickMarkColor = Color.Black;
            Color circleColor = Color.FromArgb(194,194,194);

            // Example: rl = 100 gives a ring width rw of 10 and a band/tick/pointer radius rb of
            // 100 − 6.67 ≈ 93.3.
            float rw = rl / 10;
            float rb = rl - rw / 1.5f;
            Color rbColor = Color.FromArgb(128,196,255);

            Brush innerBrush = new SolidBrush(circleColor);
            Brush outBrush = new SolidBrush(Color.White);
            Pen innerPen = new Pen(innerBrush,rw / 2);
            Pen outPen = new Pen(outBrush,rw / 2);
            // A grey ring is drawn first. A white pie slightly smaller than it is then filled over
            // it, which forms the dial face inside the grey rim.
            DrawArc(centerPoint,rl,innerPen,null,m_PieStartAngle,m_SweepAngle);//Inner Arc
            innerPen.Dispose();
            DrawArc(centerPoint,rl - rw / 2,outPen,fillBrush,m_PieStartAngle,m_SweepAngle);//Out Arc
            outPen.Dispose();

            //glass effect
            if(bGlassEffect)
            {
                m_Graphics.ResetTransform();
                float effectRadius = rl * 0.6f;
                // The half-height highlight ellipse is raised above the centre. For example, rl =
                // 100 gives an effect radius of 60 and a lift of 28.
                m_Graphics.TranslateTransform(centerPoint.X,centerPoint.Y - (rl - effectRadius) * 0.7f);
                // Turned against the pointer offset. It is only drawn in the 270 and 360 layouts,
                // where that offset is 0.
                m_Graphics.RotateTransform(-m_OffsetPointerAngle);
                Brush effectBrush = new SolidBrush(Color.FromArgb(80,Color.White));
                m_Graphics.FillEllipse(effectBrush,new RectangleF(-effectRadius,-effectRadius,effectRadius * 2,effectRadius));
                effectBrush.Dispose();

                m_Graphics.ResetTransform();
            }

            float labelAngle = (float)m_SweepAngle / (labelCount - 1);//Graduation1 Angle

            Pen pengk = null;
            // The normal-value band covers the full sweep and is drawn only when an upper or lower
            // alarm is on. The low and high bands below paint over its ends.
            if(m_AlarmModel.IsUpAlarm || m_AlarmModel.IsLowAlarm)
            {
                pengk = new Pen(m_AlarmModel.BrushForNomalValue,10f);
                DrawArc(centerPoint,rb,pengk,null,m_PieStartAngle,m_SweepAngle);//Green Area  Arc
                pengk.Dispose();
            }
            // Level 2 is drawn before level 1, so where the two overlap, level 1 shows on top.
            DrawLowValueArc(centerPoint,rb,labelCount,labelAngle,m_AlarmModel.LowAlarm2,m_AlarmModel.BrushForLowValue2,m_AlarmModel.LowValue2);
            DrawLowValueArc(centerPoint,rb,labelCount,labelAngle,m_AlarmModel.LowAlarm1,m_AlarmModel.BrushForLowValue1,m_AlarmModel.LowValue1);

            DrawUpValueArc(centerPoint,rb,labelCount,labelAngle,m_AlarmModel.UpAlarm2,m_AlarmModel.BrushForUpValue2,m_AlarmModel.UpValue2);
            DrawUpValueArc(centerPoint,rb,labelCount,labelAngle,m_AlarmModel.UpAlarm1,m_AlarmModel.BrushForUpValue1,m_AlarmModel.UpValue1);

            //Title
            if(IsShowUnit)
            {
                SizeF unitSize;
                String strDraw = "";
                m_Graphics.TranslateTransform(centerPoint.X,centerPoint.Y);
                //Build label string
                if(SignalUnit == "" || String.IsNullOrEmpty(SignalUnit))
                {
                    strDraw = String.Format("{0} ",SignalName);
                    unitSize = m_Graphics.MeasureString(strDraw,m_LegendFont);
                }
                else
                {
                    // When there is a unit, the name and the bracketed unit go on two lines.
                    strDraw = String.Format("{0} {1}[{2}]",SignalName,System.Environment.NewLine,SignalUnit);
                    unitSize = m_Graphics.MeasureString(strDraw,m_LegendFont);
                }
                // Centred horizontally from the measured width, and placed above the centre at
                // about 0.55·rb.
                DrawString(strDraw,m_LegendFont.OriginalFontName,11f,Color.Green,m_ColorStyle.FontTitle,new PointF(-unitSize.Width / 2,rb / -1.82f));
                m_Graphics.ResetTransform();
            }

            //Draw tick mark
            m_Graphics.TranslateTransform(centerPoint.X,centerPoint.Y);
            // Rotating by start + 90 turns the local upward axis to the arc's start angle, so each
            // rectangle at y = −(rb−1) sits on the arc.
            m_Graphics.RotateTransform(m_PieStartAngle + 90);
            // There are 51 marks over 50 steps. Every fifth mark is a longer, coloured major mark
            // that lines up with one of the 11 labels. Example: sweep 300 gives 6° per step and a
            // major mark every 30°.
            for(int nIndex = 0;nIndex < 51;nIndex++)
            {
                Color tickmarkColor = Color.FromArgb(52,52,52);
                float markheight = 5;
                if(nIndex % 5 == 0)
                {
                    markheight = 10;
                    tickmarkColor = Color.FromArgb(45,88,122);
                }
                m_Graphics.FillRectangle(new SolidBrush(tickmarkColor),new RectangleF(new PointF(-1,(rb - 1) * -1),new SizeF(1,markheight)));
                m_Graphics.RotateTransform((float)m_SweepAngle / (50));
            }
            m_Graphics.ResetTransform();

            float labelCoordValue = (float)m_dMinCoordValue;
            float labelCoordIncrementy = (float)(m_dMaxCoordValue - m_dMinCoordValue) / (labelCount - 1);

            SizeF maxLabelSize = new SizeF(0,0);
            List<Tuple<String,SizeF>> labelTextList = new List<Tuple<String,SizeF>>();
            m_Graphics.TranslateTransform(centerPoint.X,centerPoint.Y);
            // With bCollapseLast (the 360 layout), the last label is dropped because it would fall
            // on the same spot as the first.
            for(int nIndex = 0;nIndex < (bCollapseLast ? labelCount - 1 : labelCount);nIndex++)
            {
                String strLabel = Math.Round(labelCoordValue,3).ToString();
                SizeF labelSize = m_Graphics.MeasureString(strLabel,m_LegendFont);
                // A wider label moves the stored width halfway toward it. For example, widths 20
                // then 40 store 10, then 25.
                if(maxLabelSize.Width < labelSize.Width)
                    maxLabelSize.Width = (labelSize.Width + maxLabelSize.Width) / 2f;

                if(nIndex == labelTextList.Count - 1)
                    labelCoordValue = (float)m_dMaxCoordValue;
                else
                    labelCoordValue += labelCoordIncrementy;
                labelTextList.Add(new Tuple<string,SizeF>(strLabel,labelSize));
            }

            float LlabelAngle = (float)m_SweepAngle / (labelCount - 1);//Label Angle
            // Label density depends on how the room at radius rb−40 compares with the stored label
            // width. With plenty of room every label is drawn. With less room every second label
            // plus the middle one is drawn. Otherwise only the first, middle and last are drawn.
            if((rb - 40) * wordspaceMinSinValue > maxLabelSize.Width)
            {
                for(int nIndex = 0;nIndex < labelTextList.Count;nIndex++)//Draw Label
                {
                    // −sin(θ−90°) equals cos θ and cos(θ−90°) equals sin θ, so this is the point
                    // at angle θ on radius rb−25, shifted to centre the text. Example in the 270
                    // layout: label 0 sits at 120°, in the lower left.
                    float x = -(rb - 25) * (float)Math.Sin((m_PieStartAngle - 90 + nIndex * LlabelAngle) * Math.PI / 180) - labelTextList[nIndex].Item2.Width / 2;
                    float y = (rb - 25) * (float)Math.Cos((m_PieStartAngle - 90 + nIndex * LlabelAngle) * Math.PI / 180) - labelTextList[nIndex].Item2.Height / 2;
                    DrawString(labelTextList[nIndex].Item1,m_LegendFont.OriginalFontName,9,tickMarkColor,m_ColorStyle.FontXAxis,new PointF(x,y));
                }
            }
            else if((rb - 40) * wordspaceMaxSinValue >= maxLabelSize.Width)
            {
                int skip = 2;
                for(int nIndex = 0;nIndex < labelTextList.Count;nIndex++)//Draw Label
                {
                    if(nIndex % skip == 0 || nIndex == labelTextList.Count / 2)
                    {
                        float x = -(rb - 25) * (float)Math.Sin((m_PieStartAngle - 90 + nIndex * LlabelAngle) * Math.PI / 180) - labelTextList[nIndex].Item2.Width / 2;
                        float y = (rb - 25) * (float)Math.Cos((m_PieStartAngle - 90 + nIndex * LlabelAngle) * Math.PI / 180) - labelTextList[nIndex].Item2.Height / 2;
                        DrawString(labelTextList[nIndex].Item1,m_LegendFont.OriginalFontName,9,tickMarkColor,m_ColorStyle.FontXAxis,new PointF(x,y));
                    }
                }
            }
            else
            {
                for(int nIndex = 0;nIndex < labelTextList.Count;nIndex++)//Draw Label
                {
                    if(nIndex == 0 || nIndex == labelTextList.Count - 1 || nIndex == labelTextList.Count / 2)
                    {
                        // In the 360 layout this skips the last remaining label in the sparsest
                        // tier as well.
                        if(bCollapseLast&&nIndex==labelTextList.Count-1)
                            break;
                        float x = -(rb - 25) * (float)Math.Sin((m_PieStartAngle - 90 + nIndex * LlabelAngle) * Math.PI / 180) - labelTextList[nIndex].Item2.Width / 2;
                        float y = (rb - 25) * (float)Math.Cos((m_PieStartAngle - 90 + nIndex * LlabelAngle) * Math.PI / 180) - labelTextList[nIndex].Item2.Height / 2;
                        DrawString(labelTextList[nIndex].Item1,m_LegendFont.OriginalFontName,9,tickMarkColor,m_ColorStyle.FontXAxis,new PointF(x,y));
                    }
                }
            }
            m_Graphics.ResetTransform();

            float defaultAngle = (float)m_SweepAngle / 2;
            // An empty range is widened by 1 to avoid dividing by zero. This changes the stored
            // maximum coordinate.
            if(m_dMinCoordValue == m_dMaxCoordValue)
                m_dMaxCoordValue = m_dMinCoordValue + 1;

            float labelCoordIncrement = (float)(m_dMaxCoordValue - m_dMinCoordValue) / (labelCount - 1);
            if(labelCoordIncrement == 0)
                labelCoordIncrement = 1;
            // The tip of the unrotated pointer faces up, so an angle of 360 points up. Example in
            // the 270 layout with range 0–100: the step is 10 and the step angle is 30. A value of
            // 50 gives 5·30+360−150 = 360, which is straight up. A value of 0 gives 210, which is
            // the start angle of 120°.
            float angle = (float)((fValue - m_dMinCoordValue) / labelCoordIncrement) * labelAngle + 360 - defaultAngle;

            float maxangle = (float)((m_MaxValue - m_dMinCoordValue) / labelCoordIncrement) * labelAngle + 360 - defaultAngle;
            float minangle = (float)((m_MinValue - m_dMinCoordValue) / labelCoordIncrement) * labelAngle + 360 - defaultAngle;
            // Values outside the range are clamped to the ends of the arc at ±sweep/2, so the
            // pointer never leaves the scale.
            if(fValue > m_dMaxCoordValue)
            {
                angle = m_SweepAngle / 2;
            }
            else if(fValue < m_dMinCoordValue)
            {
                angle = -m_SweepAngle / 2;
            }

            if(m_MaxValue > m_dMaxCoordValue)
            {
                maxangle = m_SweepAngle / 2;
            }
            else if(m_MaxValue < m_dMinCoordValue)
            {
                maxangle = -m_SweepAngle / 2;
            }

            if(m_MinValue > m_dMaxCoordValue)
            {
                minangle = m_SweepAngle / 2;
            }
            else if(m_MinValue < m_dMinCoordValue)
            {
                minangle = -m_SweepAngle / 2;
            }

            //Draw Max Min Pointer
            if(m_IsShowMaxMinValue)
            {
                // The centre is doubled because DrawLineWithArrow halves startPoint before
                // translating.
                DrawLineWithArrow(maxangle + m_OffsetPointerAngle,5,rb,Color.Gold,rb - 12,new PointF(centerPoint.X * 2,centerPoint.Y * 2));
                DrawLineWithArrow(minangle + m_OffsetPointerAngle,5,rb,Color.Gold,rb - 12,new PointF(centerPoint.X * 2,centerPoint.Y * 2));
            }
            //Draw value pointer
            DrawLineWithArrowAndShadow(angle + m_OffsetPointerAngle,5,rb,Color.Red,rb - 12,new PointF(centerPoint.X * 2,centerPoint.Y * 2));

            fillBrush.Dispose();
        }

        private void DrawLowValueArc(PointF centerPoint,float r,int numCount,float unitAngle,bool isAlarm,SolidBrush brush,double value)
        {
            // Draws from the arc start up to the alarm value, only when that value is above the
            // minimum. Example with range 0–100 and sweep 300: a value of 20 gives 2 steps of 30,
            // so the band spans 60°.
            if(value > m_dMinCoordValue)
            {
                float dangle = (float)((value - m_dMinCoordValue) / ((float)(m_dMaxCoordValue - m_dMinCoordValue) / (numCount - 1))) * unitAngle;
                if(isAlarm)
                {
                    Pen pengr = new Pen(brush,10f);
                    DrawArc(centerPoint,r,pengr,null,m_PieStartAngle,dangle);//Green Area  Arc
                    pengr.Dispose();
                }
            }
        }

        private void DrawUpValueArc(PointF centerPoint,float r,int numCount,float unitAngle,bool isAlarm,SolidBrush brush,double value)
        {
            // dangle is where the value sits on the arc. The band then runs from there to the end,
            // spanning mangle. Example with range 0–100 and sweep 300: a value of 80 starts at
            // 240° past the start and spans 60°.
            float dangle = (float)((value - m_dMinCoordValue) / ((float)(m_dMaxCoordValue - m_dMinCoordValue) / (numCount - 1))) * unitAngle;
            if(value < m_dMaxCoordValue)
            {
                float mangle = (float)((m_dMaxCoordValue - value) / ((float)(m_dMaxCoordValue - m_dMinCoordValue) / (numCount - 1))) * unitAngle;

                if(isAlarm)
                {
                    Pen penry = new Pen(brush,10f);//Yellow
                    DrawArc(centerPoint,r,penry,null,m_PieStartAngle + dangle,mangle);//Yellow Area   Arc
                    penry.Dispose();

                }
            }
        }

        private void DrawMeterView(float fValue,float wordspaceMaxSinValue,float wordspaceMinSinValue,bool bCollapseLast = false,bool bGlassEffect = true)
        {
            // Centres the gauge in the background and uses half the shorter side, minus the
            // margin, as its radius. Example: 300×200 gives a radius of 90.
            PointF centerPoint = new PointF(m_BackGround.X + m_BackGround.Width / 2,m_BackGround.Y + m_BackGround.Height / 2);
            float minEdge;
            if(m_BackGround.Width >= m_BackGround.Height)
                minEdge = m_BackGround.Height / 2 - marginWidth;
            else
                minEdge = m_BackGround.Width / 2 - marginWidth;

            DrawMeterView(fValue,centerPoint,minEdge,wordspaceMaxSinValue,wordspaceMinSinValue,bCollapseLast,bGlassEffect);
        }

        private void DrawMeterView_360(float fValue)
        {
            m_SweepAngle = 360;
            // A full circle starting at the bottom (90°). The last label is collapsed because it
            // meets the first.
            m_PieStartAngle = 90;
            float wordspaceMaxSinValue = (float)Math.Sin(80.0 * Math.PI / 180.0);
            float wordspaceMinSinValue = (float)Math.Sin(40.0 * Math.PI / 180.0);
            m_OffsetPointerAngle = 0;
            m_CircleCenterWidth = null;

            DrawMeterView(fValue,wordspaceMaxSinValue,wordspaceMinSinValue,true,true);
        }

        private void DrawMeterView_270(float fValue)
        {
            m_SweepAngle = 300;
            // A 300° arc from 120° to 60°, which leaves a 60° gap centred at the bottom.
            m_PieStartAngle = 120;
            float wordspaceMaxSinValue = (float)Math.Sin(80.0 * Math.PI / 180.0);
            float wordspaceMinSinValue = (float)Math.Sin(40.0 * Math.PI / 180.0);
            m_OffsetPointerAngle = 0;
            m_CircleCenterWidth = null;
            DrawMeterView(fValue,wordspaceMaxSinValue,wordspaceMinSinValue,false,true);
        }

        private void DrawMeterView_180(float fValue)
        {
            m_SweepAngle = 180;
            m_PieStartAngle = 120;
            float wordspaceMaxSinValue = (float)Math.Sin(30.0 * Math.PI / 180.0);
            float wordspaceMinSinValue = (float)Math.Sin(15.0 * Math.PI / 180.0);
            // Half-circle arc from 120° to 300°. The −60 offset and the glass rotation both follow
            // from its middle lying at 210°.
            m_OffsetPointerAngle = -60;
            m_CircleCenterWidth = null;
            DrawMeterView(fValue,wordspaceMaxSinValue,wordspaceMinSinValue,false,false);
        }

        private void DrawMeterView_90(float fValue)
        {
            m_SweepAngle = 90;
            // A quarter arc from 225° to 315° across the top, so the centre is placed low in the
            // area.
            m_PieStartAngle = 225;
            float wordspaceMaxSinValue = (float)Math.Sin(12.0 * Math.PI / 180.0);
            float wordspaceMinSinValue = (float)Math.Sin(10.0 * Math.PI / 180.0);
            m_OffsetPointerAngle = 0;

            // The radius comes from the width and is capped by the height, and the hub is set to a
            // fifteenth of it. Example: width 210 and height 160 give 141.4, capped to 160−20−20 =
            // 120, a hub of 8, and a centre 140 below the top.
            float minEdge = (m_BackGround.Width - marginWidth) / (float)Math.Sqrt(2);
            if(minEdge >= m_BackGround.Height - 20 - m_BackGround.Height / 8)
                minEdge = m_BackGround.Height - 20 - m_BackGround.Height / 8;
            m_CircleCenterWidth = (int)minEdge / 15;
            PointF centerPoint = new PointF(m_BackGround.X + m_BackGround.Width / 2,m_BackGround.Y + m_BackGround.Height - (m_BackGround.Height - minEdge) / 2f);
            DrawMeterView(fValue,centerPoint,minEdge,wordspaceMaxSinValue,wordspaceMinSinValue,false,false);
        }
        #endregion

        #region Draw unit
        private void DrawArc(PointF cp,float r,Pen outlinePen,Brush fillBrush,float startAngle,float sweepAngle)
        {
            // Resets the transform on both sides, so any transform set before the call is lost
            // when it returns.
            m_Graphics.ResetTransform();
            m_Graphics.TranslateTransform(cp.X,cp.Y);
            // The arc is drawn in a square of side 2r around the centre point. The optional pie
            // fill is drawn after the outline and covers its inner half.
            m_Graphics.DrawArc(outlinePen,-r,-r,2 * r,2 * r,startAngle,sweepAngle);
            if(fillBrush != null)
            {
                m_Graphics.FillPie(fillBrush,-r,-r,2 * r,2 * r,startAngle,sweepAngle);
            }
            m_Graphics.ResetTransform();
        }

        private void DrawString(string strToDraw,string fontName,float fontSize,System.Drawing.Color fontColor,System.Drawing.Font font,PointF upLeftPoint)
        {
            m_Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            // Text is drawn antialiased with the given Font object and a new brush of fontColor,
            // with its top-left corner at upLeftPoint.
            m_Graphics.DrawString(strToDraw,font,new SolidBrush(fontColor),upLeftPoint);

        }

        private void DrawLineWithArrow(float angle,float lineWidth,float r,Color pColor,float lineLength,PointF startPoint,Brush centerBrush = null,Pen centerOutlinePen = null)
        {
            m_Graphics.ResetTransform();
            // startPoint is halved here, so callers pass twice the centre they want.
            m_Graphics.TranslateTransform(startPoint.X / 2,startPoint.Y / 2);
            m_Graphics.RotateTransform(angle);

            // By default the hub radius is r/10 as an int, unless the layout set
            // m_CircleCenterWidth.
            int radius = (int)(r / marginWidth);
            if(m_CircleCenterWidth != null)
                radius = (int)m_CircleCenterWidth;

            PointF[] pointf = new PointF[3];
            // A thin triangle with a base 1.2 hub-radii wide just below the centre and its tip
            // lineLength above. The rotation turns it to the value angle.
            pointf[0] = new PointF(-radius * 0.6f,radius * 1.8f);
            pointf[1] = new PointF(radius * 0.6f,radius * 1.8f);
            pointf[2] = new PointF(0,-lineLength);

            var brush = new SolidBrush(pColor);

            m_Graphics.FillPolygon(brush,pointf);

            Rectangle smallRect = new Rectangle(-radius,-radius,radius * 2,radius * 2);
            if(centerBrush == null)
            {
                centerBrush = new LinearGradientBrush(smallRect,Color.White,Color.Red,LinearGradientMode.Vertical);
            }

            if(centerOutlinePen == null)
            {
                centerOutlinePen = new Pen(Color.Red,3);
            }
            m_Graphics.DrawEllipse(centerOutlinePen,smallRect);
            // Disposes the outline pen even when the caller supplied it.
            centerOutlinePen.Dispose();
            m_Graphics.FillEllipse(centerBrush,smallRect);

            m_Graphics.ResetTransform();
            brush.Dispose();
        }

        private void DrawLineWithArrowAndShadow(float angle,float lineWidth,float r,Color pColor,float lineLength,PointF startPoint)
        {
            Color shadowColor = Color.FromArgb(51,51,51);
            // The dark shadow is drawn first, 5 pixels right and down (10 before halving), and
            // then the coloured pointer on top.
            DrawLineWithArrow(angle,lineLength,r,shadowColor,lineLength,new PointF(startPoint.X + 10,startPoint.Y + 10),new SolidBrush(shadowColor),new Pen(shadowColor));
            DrawLineWithArrow(angle,lineWidth,r,pColor,lineLength,startPoint);
        }
        #endregion
        #endregion

    }
}
