/*
 * Draws a needle gauge with GDI+ in one of four dial shapes, selected by an angle code. The caller
 * sets the area with ReCalculate, the fonts with SetStyle, the shape with SetMeterType, the scale
 * bounds and the readings, and then calls Draw. Draw stores the Graphics in a field that every
 * helper draws through. Each shape method writes the sweep, start-angle, pointer-offset and hub
 * fields, then calls the shared DrawMeterView. DrawMeterView draws, in layers, the rim, glass
 * highlight, alarm bands, ticks, labels and pointers. Each primitive helper resets the transform
 * before and after it draws, so callers re-apply any translation they need.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Algorithm;

namespace ViewControl
{
	internal class MeterChat
	{
		private double curValue;

		/// <summary>
		/// Running extremes that SetValue widens; both start at 0, so 0 always lies within the
		/// tracked range.
		/// </summary>
		private double maxValue;

		private double minValue;

		/// <summary>
		/// Drawing area given to ReCalculate; both DrawMeterView overloads and the 90° dial size
		/// the gauge from it.
		/// </summary>
		private Rectangle clientRect;

		/// <summary>
		/// Used to measure text and to supply a font name; the text itself is drawn with the fonts
		/// from colorStyle.
		/// </summary>
		private Font legendFont = new Font("Microsoft YaHei", 9f, FontStyle.Regular, GraphicsUnit.Pixel);

		/// <summary>
		/// Scale bounds that the labels, tick values, alarm bands and pointer angles are mapped
		/// between.
		/// </summary>
		private double minCoordValue = -20000.0;

		private double maxCoordValue = 20000.0;

		private SolidBrush bBrush = new SolidBrush(Color.Lime);

		/// <summary>
		/// Set by Draw and used by every drawing helper, so nothing can be drawn before Draw has
		/// run.
		/// </summary>
		private Graphics g;

		private const int marginWidth = 10;

		/// <summary>
		/// Dial arc in degrees, measured clockwise from the positive X axis as GDI+ measures arc
		/// angles; pieStartAngle is where the minimum sits.
		/// </summary>
		private int sweepAngle = 300;

		private int pieStartAngle = 120;

		/// <summary>
		/// Hub radius for the pointers; null means DrawLineWithArrow derives it from the dial
		/// radius.
		/// </summary>
		private int? circleCenterWidth = 0;

		/// <summary>
		/// Supplies FontXAxis, which every draw reads for at least the first label, so SetStyle
		/// must be called before Draw.
		/// </summary>
		private Display.StyleParamter colorStyle;
        public int SignalType { get; set; }
		private int meterTypeByAngle;

		/// <summary>
		/// Rotation added to every pointer, for dials whose middle is not straight up.
		/// </summary>
		private int offsetPointerAngle;

		public bool IsShowUnit { get; set; }

		public Signal Signal { get; set; }

		public IntPtr HWnd { get; set; }

		public double MaxCV { get; set; }

		public bool IsShowMaxMinValue { get; set; }

		public double MinCV { get; set; }

		public string SignalName { get; set; }

		public string SignalUnit { get; set; }

		public string SerialNumber { get; set; }

		public string RunSerialNumber { get; set; }

		public long LastPosition;

		public AlarmModel AlarmModel { get; set; }

		public void SetStyle(Display.StyleParamter styleParam)
		{
			colorStyle = styleParam;
		}

		/// <summary>
		/// MaxCV and MinCV still hold 0 here, so the scale starts as 0 to 0 until SetMaxCoordValue
		/// and SetMinCoordValue are called.
		/// </summary>
		public MeterChat()
		{
			maxCoordValue = MaxCV;
			minCoordValue = MinCV;
			AlarmModel = new AlarmModel();
		}

		public double GetValue()
		{
			return curValue;
		}

		/// <summary>
		/// Example: after readings 5 and 7, maxValue is 7 and minValue stays 0, because the
		/// extremes never start above or below zero.
		/// </summary>
		public void SetValue(double value)
		{
			curValue = value;
			if (maxValue < curValue)
			{
				maxValue = curValue;
			}
			if (minValue > curValue)
			{
				minValue = curValue;
			}
		}

		public void ReCalculate(Rectangle rect)
		{
			clientRect = rect;
		}

		/// <summary>
		/// 设置坐标最大值
		/// </summary>
		/// <param name="dValue">坐标最大值</param>
		public void SetMaxCoordValue(double dValue)
		{
			maxCoordValue = dValue;
		}

		/// <summary>
		/// 设置坐标最小值
		/// </summary>
		/// <param name="dValue">坐标最小值</param>
		public void SetMinCoordValue(double dValue)
		{
			minCoordValue = dValue;
		}

		/// <summary>
		/// Only the codes 90, 180, 270 and 360 draw anything; any other meterTypeByAngle, including
		/// the default 0, leaves the surface untouched.
		/// </summary>
		public void Draw(Graphics graph)
		{
			g = graph;
			g.SmoothingMode = SmoothingMode.HighQuality;
			g.PixelOffsetMode = PixelOffsetMode.HighQuality;
			float value = (float)curValue;         
			switch (meterTypeByAngle)
			{
			case 90:
				DrawMeterView_90(value);
				break;
			case 180:
                DrawMeterView_180(value);
				break;
			case 270:
				DrawMeterView_270(value);
				break;
			case 360:
				DrawMeterView_360(value);
				break;
			}
		}

		public void SetMeterType(int meterAngle)
		{
			meterTypeByAngle = meterAngle;
		}

		/// <summary>
		/// Draws into g in this order: rim, glass highlight, alarm bands, unit caption, ticks,
		/// labels, then the max/min markers and the needle, so later layers cover earlier ones.
		/// </summary>
		public void DrawMeterView(float fValue, PointF centerPoint, float rl, float wordspaceMaxSinValue, float wordspaceMinSinValue, bool bCollapseLast = false, bool bGlassEffect = true)
		{
			int labelCount = 11;
			SolidBrush solidBrush = new SolidBrush(Color.White);            
			g.ResetTransform();
			g.TranslateTransform(clientRect.X + marginWidth, clientRect.Y + marginWidth);
			Color color = Color.Black;
			Color color2 = Color.FromArgb(194, 194, 194);
			// Example with rl = 100: the rim is 10 wide, the outer grey arc is drawn 5 wide at
			// radius 100, the white arc at 95, and the ticks start near radius 93.3.
			float rimWidth = rl / 10f;
			float scaleRadius = rl - rimWidth / 1.5f;
            Color color3 = Color.FromArgb(128, 196, 255);
			Brush brush = new SolidBrush(color2);
			Brush brush2 = new SolidBrush(Color.White);
			Pen outlinePen = new Pen(brush, rimWidth / 2f);
			Pen outlinePen2 = new Pen(brush2, rimWidth / 2f);
			DrawArc(centerPoint, rl, outlinePen, null, pieStartAngle, sweepAngle);
			outlinePen.Dispose();
			// This DrawArc passes a fill brush, so the white rim arc also fills its wedge, which
			// gives the face its white background.
			DrawArc(centerPoint, rl - rimWidth / 2f, outlinePen2, solidBrush, pieStartAngle, sweepAngle);
			outlinePen2.Dispose();
			// The highlight is a half-height ellipse centred above the dial centre, turned by the
			// negated pointer offset.
			if (bGlassEffect)
			{
				g.ResetTransform();
				float glassRadius = rl * 0.6f;
				g.TranslateTransform(centerPoint.X, centerPoint.Y - (rl - glassRadius) * 0.7f);
				g.RotateTransform(-offsetPointerAngle);
				Brush brush3 = new SolidBrush(Color.FromArgb(80, Color.White));
				g.FillEllipse(brush3, new RectangleF(-glassRadius, -glassRadius, 2f * glassRadius, glassRadius));
				brush3.Dispose();
				g.ResetTransform();
			}
			float unitAngle = (float)sweepAngle / (labelCount - 1);
			// When any alarm is on, the whole scale first gets a normal-value band 10 wide; the
			// low and high bands are then painted over it.
			if (AlarmModel.IsUpAlarm || AlarmModel.IsLowAlarm)
			{
				Pen outlinePen3 = new Pen(AlarmModel.BrushForNomalValue, 10f);                
				DrawArc(centerPoint, scaleRadius, outlinePen3, null, pieStartAngle, sweepAngle);
				outlinePen3.Dispose();
			}
			// The level-2 bands are drawn before level 1, so where they overlap the level-1 colour
			// shows.
			DrawLowValueArc(centerPoint, scaleRadius, labelCount, unitAngle, AlarmModel.LowAlarm2, AlarmModel.BrushForLowValue2, AlarmModel.LowValue2);
			DrawLowValueArc(centerPoint, scaleRadius, labelCount, unitAngle, AlarmModel.LowAlarm1, AlarmModel.BrushForLowValue1, AlarmModel.LowValue1);            
			DrawUpValueArc(centerPoint, scaleRadius, labelCount, unitAngle, AlarmModel.UpAlarm2, AlarmModel.BrushForUpValue2, AlarmModel.UpValue2);
			DrawUpValueArc(centerPoint, scaleRadius, labelCount, unitAngle, AlarmModel.UpAlarm1, AlarmModel.BrushForUpValue1, AlarmModel.UpValue1);
			// Shows the name and, on the next line, the bracketed unit, centred horizontally about
			// scaleRadius/1.82 above the centre.
			if (IsShowUnit)
			{
				g.TranslateTransform(centerPoint.X, centerPoint.Y);
				string unitText = string.Format("{0} {1}[{2}]", SignalName, Environment.NewLine, SignalUnit);
				SizeF sizeF = g.MeasureString(unitText, legendFont);
				DrawString(unitText, legendFont.OriginalFontName, 11f, Color.Green, colorStyle.FontTitle, new PointF((0f - sizeF.Width) / 2f, scaleRadius / -1.82f));
				g.ResetTransform();
			}
			g.TranslateTransform(centerPoint.X, centerPoint.Y);
			// The tick rectangle points up, which is 270° in GDI+ terms; adding pieStartAngle + 90
			// moves it to pieStartAngle. Each of the 51 steps then turns sweepAngle/50 degrees (6°
			// at 300°), and every fifth tick is 10 long to mark a label.
			g.RotateTransform(pieStartAngle + 90);
			for (int i = 0; i < (labelCount - 1) * 5 + 1; i++)
			{
				Color.FromArgb(52, 52, 52);
				float tickLength = 5f;
				if (i % 5 == 0)
				{
					tickLength = 10f;
					Color.FromArgb(45, 88, 122);
				}
				g.FillRectangle(new SolidBrush(color), new RectangleF(new PointF(-1f, (scaleRadius - 1f) * -1f), new SizeF(1f, tickLength)));
				g.RotateTransform(sweepAngle / ((labelCount - 1) * 5f));
			}
			g.ResetTransform();
			float labelValue = (float)minCoordValue;
			// Example for a range of 0 to 100: labelStep is 10 and the labels read 0, 10, ...,
			// 100. The values are rounded to three decimals.
			float labelStep = (float)(maxCoordValue - minCoordValue) / (labelCount - 1);
			g.TranslateTransform(centerPoint.X, centerPoint.Y);
			int shownLabelCount = labelCount;
			if (bCollapseLast)
			{
				shownLabelCount--;
			}
			SizeF sizeF2 = new SizeF(0f, 0f);
			List<Tuple<string, SizeF>> list = new List<Tuple<string, SizeF>>();
			for (int j = 0; j < shownLabelCount; j++)
			{
				string labelText = Math.Round(labelValue, 3).ToString();
				SizeF sizeF3 = g.MeasureString(labelText, legendFont);
				// This is a running blend, not the maximum: widths of 20 then 30 give 10, then 20.
				if (sizeF2.Width < sizeF3.Width)
				{
					sizeF2.Width = (sizeF3.Width + sizeF2.Width) / 2f;
				}
				// list.Count is j here, so this compares against j + 1 and is never equal; every
				// label after the first is built by adding labelStep.
				if (j != list.Count - 1)
				{
					labelValue += labelStep;
				}
				else
				{
					labelValue = (float)maxCoordValue;
				}
				list.Add(new Tuple<string, SizeF>(labelText, sizeF3));
			}
			float labelAngle = (float)sweepAngle / (labelCount - 1);

			// Picks the label density from the available radius times a sine set by each dial
			// shape. Example for the 270 code with scaleRadius 100: 60·sin40° ≈ 38.6 and 60·sin80°
			// ≈ 59.1. A blended width under 38.6 shows all labels, one up to 59.1 shows every
			// other label plus the middle, and anything wider shows three.
			if ((scaleRadius - 40f) * wordspaceMinSinValue > sizeF2.Width)
			{
				for (int k = 0; k < list.Count; k++)
				{
					// The Sin/Cos with a −90° shift equals cos and sin of pieStartAngle +
					// k·labelAngle, placing the text centre on radius scaleRadius − 25 along the
					// tick direction. Example: k = 0 at a 120° start gives x ≈ −0.5R and y ≈
					// 0.87R, the lower left.
					float labelX = (0f - (scaleRadius - 25f)) * (float)Math.Sin((Math.PI / 180.0) * (pieStartAngle - 90.0 + (double)(k * labelAngle))) - list[k].Item2.Width / 2f;
					float labelY = (scaleRadius - 25f) * (float)Math.Cos((Math.PI / 180.0) * (pieStartAngle - 90.0 + (double)(k * labelAngle))) - list[k].Item2.Height / 2f;
					DrawString(list[k].Item1, legendFont.OriginalFontName, 9f, color, colorStyle.FontXAxis, new PointF(labelX, labelY));
				}
			}
			else if ((scaleRadius - 40f) * wordspaceMaxSinValue >= sizeF2.Width)
			{
				int labelInterval = 2;
				for (int l = 0; l < list.Count; l++)
				{
					if (l % labelInterval == 0 || l == list.Count / 2)
					{
						float labelX = (0f - (scaleRadius - 25f)) * (float)Math.Sin((Math.PI / 180.0) * (pieStartAngle - 90.0 + (double)(l * labelAngle))) - list[l].Item2.Width / 2f;
						float labelY = (scaleRadius - 25f) * (float)Math.Cos((Math.PI / 180.0) * (pieStartAngle - 90.0 + (double)(l * labelAngle))) - list[l].Item2.Height / 2f;
						DrawString(list[l].Item1, legendFont.OriginalFontName, 9f, color, colorStyle.FontXAxis, new PointF(labelX, labelY));
					}
				}
			}
			else
			{
				for (int m = 0; m < list.Count; m++)
				{
					// Only the first, middle and last labels are drawn; with bCollapseLast the
					// loop stops at the last one.
					if (m == 0 || m == list.Count - 1 || m == list.Count / 2)
					{
						if (bCollapseLast && m == list.Count - 1)
						{
							break;
						}
						float labelX = (0f - (scaleRadius - 25f)) * (float)Math.Sin((Math.PI / 180.0) * (pieStartAngle - 90.0 + (double)(m * labelAngle))) - list[m].Item2.Width / 2f;
						float labelY = (scaleRadius - 25f) * (float)Math.Cos((Math.PI / 180.0) * (pieStartAngle - 90.0 + (double)(m * labelAngle))) - list[m].Item2.Height / 2f;
						DrawString(list[m].Item1, legendFont.OriginalFontName, 9f, color, colorStyle.FontXAxis, new PointF(labelX, labelY));
					}
				}
			}
			g.ResetTransform();
			// Integer division: a 300° sweep gives 150 and a 90° sweep gives 45.
			float halfSweep = sweepAngle / 2;
			// This writes back into the field, so an empty range stays widened to one unit for
			// later draws; the labels above were already built from the old range.
			if (minCoordValue == maxCoordValue)
			{
				maxCoordValue = minCoordValue + 1.0;
			}
			float valueStep = (float)(maxCoordValue - minCoordValue) / (labelCount - 1);
			if (valueStep == 0f)
			{
				valueStep = 1f;
			}
			// Pointer angle relative to the dial's vertical axis: one label step (valueStep) spans
			// unitAngle degrees, and subtracting half the sweep puts minCoordValue at -sweep/2 and
			// maxCoordValue at +sweep/2. Example with the default 300° sweep, range 0..100: valueStep
			// = 10, unitAngle = 30, so a value of 50 gives 5*30 + 360 - 150 = 360, the pointer straight
			// up.
			float valueAngle = (float)(((double)fValue - minCoordValue) / (double)valueStep) * unitAngle + 360f - halfSweep;
			float maxValueAngle = (float)((maxValue - minCoordValue) / (double)valueStep) * unitAngle + 360f - halfSweep;
			float minValueAngle = (float)((minValue - minCoordValue) / (double)valueStep) * unitAngle + 360f - halfSweep;
			// Out-of-range readings pin to ±sweep/2, which matches the unclamped formula's ends
			// modulo 360.
			if ((double)fValue > maxCoordValue)
			{
				valueAngle = sweepAngle / 2;
			}
			else if ((double)fValue < minCoordValue)
			{
				valueAngle = -sweepAngle / 2;
			}
			if (maxValue > maxCoordValue)
			{
				maxValueAngle = sweepAngle / 2;
			}
			else if (maxValue < minCoordValue)
			{
				maxValueAngle = -sweepAngle / 2;
			}
			if (minValue > maxCoordValue)
			{
				minValueAngle = sweepAngle / 2;
			}
			else if (minValue < minCoordValue)
			{
				minValueAngle = -sweepAngle / 2;
			}
			if (IsShowMaxMinValue)
			{
				// The centre is passed doubled because DrawLineWithArrow halves startPoint before
				// translating.
				DrawLineWithArrow(maxValueAngle + offsetPointerAngle, 5f, scaleRadius, Color.Gold, scaleRadius - 12f, new PointF(centerPoint.X * 2f, centerPoint.Y * 2f));
				DrawLineWithArrow(minValueAngle + offsetPointerAngle, 5f, scaleRadius, Color.Gold, scaleRadius - 12f, new PointF(centerPoint.X * 2f, centerPoint.Y * 2f));
			}
			DrawLineWithArrowAndShadow(valueAngle + offsetPointerAngle, 5f, scaleRadius, Color.Red, scaleRadius - 12f, new PointF(centerPoint.X * 2f, centerPoint.Y * 2f));
			solidBrush.Dispose();
		}

		/// <summary>
		/// Fills from the scale start up to value. Example on a 0 to 100, 300° scale with value 20:
		/// 20/10·30 = 60° from pieStartAngle. Values at or below the minimum draw nothing.
		/// </summary>
		private void DrawLowValueArc(PointF centerPoint, float r, int numCount, float unitAngle, bool isAlarm, SolidBrush brush, double value)
		{
			if (value > minCoordValue)
			{
				float lowAngle = (float)((value - minCoordValue) / ((float)(maxCoordValue - minCoordValue) / (numCount - 1))) * unitAngle;
				if (isAlarm)
				{
					Pen outlinePen = new Pen(brush, 10f);
					DrawArc(centerPoint, r, outlinePen, null, pieStartAngle, lowAngle);
					outlinePen.Dispose();
				}
			}
		}

		/// <summary>
		/// Fills from value to the scale end. Example with value 80 on the same scale: it starts at
		/// 120 + 240 = 360° and sweeps 60°. Values at or above the maximum draw nothing.
		/// </summary>
		private void DrawUpValueArc(PointF centerPoint, float r, int numCount, float unitAngle, bool isAlarm, SolidBrush brush, double value)
		{
			float highStartAngle = (float)((value - minCoordValue) / ((float)(maxCoordValue - minCoordValue) / (numCount - 1))) * unitAngle;
			if (value < maxCoordValue)
			{
				float highSweep = (float)((maxCoordValue - value) / ((float)(maxCoordValue - minCoordValue) / (numCount - 1))) * unitAngle;
				if (isAlarm)
				{
					Pen outlinePen = new Pen(brush, 10f);
					DrawArc(centerPoint, r, outlinePen, null, pieStartAngle + highStartAngle, highSweep);
					outlinePen.Dispose();
				}
			}
		}

		/// <summary>
		/// Fits the dial to the shorter side. Example for a 300×200 area: the centre is at the
		/// middle and rl = 100 − 10 = 90.
		/// </summary>
		public void DrawMeterView(float fValue, float wordspaceMaxSinValue, float wordspaceMinSinValue, bool bCollapseLast = false, bool bGlassEffect = true)
		{
			PointF centerPoint = new PointF(clientRect.X + clientRect.Width / 2, clientRect.Y + clientRect.Height / 2);
			float rl;
			if (clientRect.Width >= clientRect.Height)
			{
				rl = clientRect.Height / 2 - marginWidth;
			}
			else
			{
				rl = clientRect.Width / 2 - marginWidth;
			}
			DrawMeterView(fValue, centerPoint, rl, wordspaceMaxSinValue, wordspaceMinSinValue, bCollapseLast, bGlassEffect);
		}

		/// <summary>
		/// Because a full circle puts the maximum on top of the minimum, the last label is dropped
		/// so the two do not overlap.
		/// </summary>
		private void DrawMeterView_360(float fValue)
		{
			sweepAngle = 360;
			pieStartAngle = 90;
			float wordspaceMaxSinValue = (float)Math.Sin(80 / (180.0 / Math.PI));
			float wordspaceMinSinValue = (float)Math.Sin(40 / (180.0 / Math.PI));
			offsetPointerAngle = 0;
			circleCenterWidth = null;
			DrawMeterView(fValue, wordspaceMaxSinValue, wordspaceMinSinValue, bCollapseLast: true);
		}

		private void DrawMeterView_270(float fValue)
		{
            sweepAngle = 300;
            pieStartAngle = 120;
            float wordspaceMaxSinValue = (float)Math.Sin(80 / (180.0 / Math.PI));
            float wordspaceMinSinValue = (float)Math.Sin(40 / (180.0 / Math.PI));
            offsetPointerAngle = 0;
			circleCenterWidth = null;
			DrawMeterView(fValue, wordspaceMaxSinValue, wordspaceMinSinValue, bCollapseLast: false);
		}

		private void DrawMeterView_180(float fValue)
		{
			sweepAngle = 180;
			pieStartAngle = 120;
			float wordspaceMaxSinValue = (float)Math.Sin(30 / (180.0 / Math.PI));
			float wordspaceMinSinValue = (float)Math.Sin(15 / (180.0 / Math.PI));
			// This dial's middle lies at 120 + 90 = 210° instead of 270°, so the pointers are
			// turned by −60 to line up with the scale.
			offsetPointerAngle = -60;
			circleCenterWidth = null;
			DrawMeterView(fValue, wordspaceMaxSinValue, wordspaceMinSinValue, false, false);
		}

		private void DrawMeterView_90(float fValue)
		{
			sweepAngle = 90;
			pieStartAngle = 225;
            float wordspaceMaxSinValue = (float)Math.Sin(12 / (180.0 / Math.PI));
            float wordspaceMinSinValue = (float)Math.Sin(10 / (180.0 / Math.PI));
            offsetPointerAngle = 0;
			// The chord of a 90° arc is r·√2, so this radius makes the arc span the width minus
			// the margin. Example: W = 200 and H = 160 give about 134.4, which is capped at 160 −
			// 20 − 20 = 120, making the hub radius 8.
			float dialRadius = (clientRect.Width - marginWidth) / (float)Math.Sqrt(2.0);
			if (dialRadius >= clientRect.Height - 20 - clientRect.Height / 8)
			{
				dialRadius = clientRect.Height - 20 - clientRect.Height / 8;
			}
			circleCenterWidth = (int)dialRadius / 15;
			// Puts the centre low in the area (Y + 140 in the example above) so that the upward
			// quarter arc fits.
			PointF centerPoint = new PointF(clientRect.X + clientRect.Width / 2, clientRect.Y + (clientRect.Height - (float)(clientRect.Height - dialRadius) / 2f));
			DrawMeterView(fValue, centerPoint, dialRadius, wordspaceMaxSinValue, wordspaceMinSinValue, false, false);
		}

		/// <summary>
		/// Outline and optional fill of a full circle around cp; the transform is reset on entry
		/// and exit.
		/// </summary>
		private void DrawCircle(PointF cp, float r, Pen outlinePen, Brush fillBrush)
		{
			g.ResetTransform();
			g.TranslateTransform(cp.X, cp.Y);
			g.DrawEllipse(outlinePen, 0f - r, 0f - r, 2f * r, 2f * r);
			if (fillBrush != null)
			{
				g.FillEllipse(fillBrush, 0f - r, 0f - r, 2f * r, 2f * r);
			}
			g.ResetTransform();
		}

		/// <summary>
		/// Like DrawCircle, but for a wedge between the given angles.
		/// </summary>
		private void DrawPie(PointF cp, float r, Pen outlinePen, Brush fillBrush, float startAngle, float sweepAngle)
		{
			g.ResetTransform();
			g.TranslateTransform(cp.X, cp.Y);
			g.DrawPie(outlinePen, 0f - r, 0f - r, 2f * r, 2f * r, startAngle, sweepAngle);
			if (fillBrush != null)
			{
				g.FillPie(fillBrush, 0f - r, 0f - r, 2f * r, 2f * r, startAngle, sweepAngle);
			}
			g.ResetTransform();
		}

		/// <summary>
		/// The fill uses FillPie, so a brush paints the whole wedge under the arc, not just the arc
		/// stroke.
		/// </summary>
		private void DrawArc(PointF cp, float r, Pen outlinePen, Brush fillBrush, float startAngle, float sweepAngle)
		{
			g.ResetTransform();
			g.TranslateTransform(cp.X, cp.Y);
			g.DrawArc(outlinePen, 0f - r, 0f - r, 2f * r, 2f * r, startAngle, sweepAngle);
			if (fillBrush != null)
			{
				g.FillPie(fillBrush, 0f - r, 0f - r, 2f * r, 2f * r, startAngle, sweepAngle);
			}
			g.ResetTransform();
		}

		private void DrawString(string strToDraw, string fontName, float fontSize, Color fontColor, Font font, PointF upLeftPoint)
		{
			g.TextRenderingHint = TextRenderingHint.AntiAlias;
			g.DrawString(strToDraw, font, new SolidBrush(fontColor), upLeftPoint);
		}

		/// <summary>
		/// Rotates about startPoint/2 so that an angle of 0 points straight up, then draws the
		/// needle triangle and the hub.
		/// </summary>
		private void DrawLineWithArrow(float angle, float lineWidth, float r, Color pColor, float lineLength, PointF startPoint, Brush centerBrush = null, Pen centerOutlinePen = null)
		{
			g.ResetTransform();
			g.TranslateTransform(startPoint.X / 2f, startPoint.Y / 2f);
			g.RotateTransform(angle);
			// Integer maths: r = 93.3 gives 93/10 = 9, unless circleCenterWidth overrides it.
			int hubRadius = (int)r / marginWidth;
			if (circleCenterWidth.HasValue)
			{
				hubRadius = circleCenterWidth.Value;
			}
			// A triangle with its base 1.8 hubs behind the centre and 1.2 hubs wide, and its tip
			// lineLength out along the needle.
			PointF[] points = new PointF[3]
			{
				new PointF(hubRadius * -0.6f, hubRadius * 1.8f),
				new PointF(hubRadius * 0.6f, hubRadius * 1.8f),
				new PointF(0f, 0f - lineLength)
			};
			SolidBrush solidBrush = new SolidBrush(pColor);
			g.FillPolygon(solidBrush, points);
			Rectangle rectangle = new Rectangle(-hubRadius, -hubRadius, hubRadius * 2, hubRadius * 2);
			if (centerBrush == null)
			{
				centerBrush = new LinearGradientBrush(rectangle, Color.White, Color.Red, LinearGradientMode.Vertical);
			}
			if (centerOutlinePen == null)
			{
				centerOutlinePen = new Pen(Color.Red, 3f);
			}
			// The fill is drawn after the outline and covers its inner half; the pen is disposed
			// here even when the caller passed it in.
			g.DrawEllipse(centerOutlinePen, rectangle);
			centerOutlinePen.Dispose();
			g.FillEllipse(centerBrush, rectangle);
			g.ResetTransform();
			solidBrush.Dispose();
		}

		/// <summary>
		/// The shadow is drawn first with its centre 5 px lower-right (10 before halving), so the
		/// coloured needle covers it.
		/// </summary>
		private void DrawLineWithArrowAndShadow(float angle, float lineWidth, float r, Color pColor, float lineLength, PointF startPoint)
		{
			Color color = Color.FromArgb(51, 51, 51);
			DrawLineWithArrow(angle, lineLength, r, color, lineLength, new PointF(startPoint.X + 10f, startPoint.Y + 10f), new SolidBrush(color), new Pen(color));
			DrawLineWithArrow(angle, lineWidth, r, pColor, lineLength, startPoint);
		}
	}
}
