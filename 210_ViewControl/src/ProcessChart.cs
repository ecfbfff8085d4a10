/*
 * Paints a diagram for up to two lines, controlled by the model's Zhushui1 and Zhushui2 flags.
 * Each line is drawn left to right as a chain of symbols, and each drawing helper returns the x
 * where the next one starts. Labels are localized texts measured once in the constructor into
 * DrawString objects. The D1 to D4 and BP1 and BP2 items are tied to model signals by InitSignal,
 * and their current values are read during painting through SetCurrentValue and rounded to
 * DigitalCount places. SetParam must supply the model before InitSignal is called. Until then,
 * painting draws nothing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Algorithm;
using ObdeVio;

namespace ViewControl
{	
	/// <summary>
	/// 水锤压力流程图.
	/// </summary>
	public class ProcessChart : UserControl
	{
		/// <summary>
		/// The same font is used for measuring in the constructor and for drawing, so the stored
		/// sizes match the painted text.
		/// </summary>
		Font m_Font;
		Brush BlackFontBrush = Brushes.Black;
		const float BlackPenWidth = 1;
		Pen BlackPenLine = new Pen(Brushes.Black, 1);
		DrawString Zhushui1;
		DrawString Zhushui2;
		DrawString M;
		DrawString D1;
		DrawString D2;
		DrawString D3;
		DrawString D4;
		DrawString Shiyan;
		DrawString BP1;
		DrawString BP2;
		DrawString Paishui;
		DrawString ShuiBeng;
		WaterPressModel m_WaterPressModel;
		/// <summary>
		/// The default is 3 decimal places. SetDigitalCount replaces it when localized text 50549
		/// parses as an integer. Math.Round accepts only 0 to 15 digits, so the value must stay in
		/// that range.
		/// </summary>
		int DigitalCount = 3;

		/// <summary>
		/// 构造函数
		/// </summary>
		public ProcessChart()
		{
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			this.Paint += new PaintEventHandler(ProcessChart_Paint);

			m_Font = new System.Drawing.Font("微软雅黑", 10);
			// The 1 by 1 bitmap only supplies a Graphics for MeasureString inside the constructor,
			// and both are disposed once the labels are measured.
			Bitmap bitmap = new Bitmap(1, 1);
			Graphics g = Graphics.FromImage(bitmap);
			Zhushui1 = CreateDrawString(MultiLanguage.GetText(50605), g, m_Font);
			Zhushui2 = CreateDrawString(MultiLanguage.GetText(50606), g, m_Font);
			M = CreateDrawString(MultiLanguage.GetText(50531), g, m_Font);
			D1 = CreateDrawString(MultiLanguage.GetText(50610), g, m_Font);
			D2 = CreateDrawString(MultiLanguage.GetText(50611), g, m_Font);
			D3 = CreateDrawString(MultiLanguage.GetText(50612), g, m_Font);
			D4 = CreateDrawString(MultiLanguage.GetText(50613), g, m_Font);
			Shiyan = CreateDrawString(MultiLanguage.GetText(50607), g, m_Font);
			BP1 = CreateDrawString(MultiLanguage.GetText(50525), g, m_Font);
			BP2 = CreateDrawString(MultiLanguage.GetText(50526), g, m_Font);
			Paishui = CreateDrawString(MultiLanguage.GetText(50608), g, m_Font);
			ShuiBeng = CreateDrawString(MultiLanguage.GetText(50609), g, m_Font);
			g.Dispose();
			g = null;
			SetDigitalCount();
			bitmap.Dispose();
			bitmap = null;
		}
		private void SetDigitalCount()
		{
			string str = MultiLanguage.GetText(50549);
			int nDigital = 0;
			if (Int32.TryParse(str, out nDigital))
			{
				this.DigitalCount = nDigital;
			}
		}

		/// <summary>
		/// This dereferences m_WaterPressModel, so SetParam must come first. Only these six items
		/// get signals. The others keep a null signal, so SetCurrentValue returns 0 for them.
		/// </summary>
		public void InitSignal()
		{
			this.D1.m_Signal = m_WaterPressModel.D1;
			this.D2.m_Signal = m_WaterPressModel.D2;
			this.D3.m_Signal = m_WaterPressModel.D3;
			this.D4.m_Signal = m_WaterPressModel.D4;
			this.BP1.m_Signal = m_WaterPressModel.BP1;
			this.BP2.m_Signal = m_WaterPressModel.BP2;
		}

		/// <summary>
		/// 参数设定
		/// </summary>
		/// <param name="model"></param>
		public void SetParam(WaterPressModel model)
		{
			m_WaterPressModel = model;
			// Refresh repaints at once with the new model.
			this.Refresh();
		}		
		
		/// <summary>
		/// m_Size starts as the size of the label text. For BP1 and BP2, DrawRectangleP later
		/// overwrites it with the size of the value text.
		/// </summary>
		private static DrawString CreateDrawString(string str, Graphics g, Font font)
		{
			DrawString drawString = new DrawString();
			drawString.m_String = str;
			drawString.m_Size = g.MeasureString(str, font);
			drawString.Status = 0;
			drawString.Value = 0;
			return drawString;
		}
		
		/// <summary>
		/// 画流程图
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ProcessChart_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			// The two lines are drawn independently. With both flags false, or no model, the
			// control stays blank.
			if (m_WaterPressModel != null && m_WaterPressModel.Zhushui1)
			{
				DrawZhushui1(g);
			}
			if (m_WaterPressModel != null && m_WaterPressModel.Zhushui2)
			{
				DrawZhushui2(g);
			}
		}
		
		/// <summary>
		/// 画主水1
		/// </summary>
		/// <param name="g"></param>
		void DrawZhushui1(Graphics g)
		{
			Rectangle rectangle = this.ClientRectangle;
			int height = rectangle.Height;
			int width = rectangle.Width;
			int x = 50;
			int y = height / 5 + 50;
			g.DrawString(this.Zhushui1.m_String, this.m_Font, this.BlackFontBrush, x, y - this.Zhushui1.m_Size.Height / 2);
			// Tracing x from 50 with a 40 px label: 90, then DrawShuiBeng gives 244, DrawLight
			// gives 338, the line gives 418, the ellipse gives 498, and the short line gives 528.
			x += (int)this.Zhushui1.m_Size.Width;
			x = DrawShuiBeng(g, height, width, x, y);
			x = DrawLight(g, height, width, x, y, this.D2);
			g.DrawLine(this.BlackPenLine, x, y, x+80, y);
			x += 80;
			//园形
			rectangle = new Rectangle(x, y - 20, 80, 40);
			g.DrawEllipse(this.BlackPenLine, x, y - 20, 80, 40);
			// This centres the text in the 80 px wide ellipse; a 30 px wide text gives dis = 25.
			int dis = (int)(40- Shiyan.m_Size.Width / 2);
			g.DrawString(this.Shiyan.m_String, this.m_Font, this.BlackFontBrush, x + dis, y - this.Shiyan.m_Size.Height / 2);
			x += 80;
			
			g.DrawLine(BlackPenLine, x, y, x + 30, y);
			x += 30;
			// DrawRectangleP does not advance x, so its box rises above the same point where the
			// following DrawLight begins.
			DrawRectangleP(g, height, width, x, y, this.BP1);
			x = DrawLight(g, height, width, x, y, this.D1);
			DrawPaishui(g, height, width, x, y);
		}
		
		/// <summary>
		/// Draws the same chain as DrawZhushui1, with D4, D3 and BP2 in place of D2, D1 and BP1, at
		/// y = height / 5 * 4.
		/// </summary>
		void DrawZhushui2(Graphics g)
		{
			Rectangle rectangle = this.ClientRectangle;
			int height = rectangle.Height;
			int width = rectangle.Width;
			int x = 50;
			int y = height / 5 * 4;
			g.DrawString(this.Zhushui2.m_String, this.m_Font, this.BlackFontBrush, x, y - this.Zhushui2.m_Size.Height / 2);
			x += (int)this.Zhushui2.m_Size.Width;
			x = DrawShuiBeng(g, height, width, x, y);
			x = DrawLight(g, height, width, x, y, this.D4);
			g.DrawLine(this.BlackPenLine, x, y, x+80, y);
			x += 80;
			rectangle = new Rectangle(x, y - 20, 80, 40);
			g.DrawEllipse(this.BlackPenLine, x, y - 20, 80, 40);
			int dis = (int)(40- Shiyan.m_Size.Width / 2);
			g.DrawString(this.Shiyan.m_String, this.m_Font, this.BlackFontBrush, x + dis, y - this.Shiyan.m_Size.Height / 2);
			x += 80;
			g.DrawLine(BlackPenLine, x, y, x + 30, y);
			x += 30;
			DrawRectangleP(g, height, width, x, y, this.BP2);
			x = DrawLight(g, height, width, x, y, this.D3);
			DrawPaishui(g, height, width, x, y);
		}
		
		/// <summary>
		/// Draws a 60 px line, two opposed 17 px triangles and another 60 px line, then a branch
		/// down 45 px to a circle holding the M text and the ShuiBeng label. It returns x at the
		/// branch point, 154 px right of the start.
		/// </summary>
		int DrawShuiBeng(Graphics g, int height, int width, int x, int y)
		{
			g.DrawLine(this.BlackPenLine, x, y, x+60, y);
			x += 60;
			Point first = new Point(x, y + 10);
			Point second = new Point(x, y - 10);
			Point third = new Point(x + 17, y);
			g.DrawLine(this.BlackPenLine, first, second);
			g.DrawLine(this.BlackPenLine, second, third);
			g.DrawLine(this.BlackPenLine, first, third);
			x += 17;
			first = new Point(x + 17, y + 10);
			second = new Point(x + 17, y - 10);
			third = new Point(x, y);
			g.DrawLine(this.BlackPenLine, first, second);
			g.DrawLine(this.BlackPenLine, second, third);
			g.DrawLine(this.BlackPenLine, first, third);
			x += 17;
			g.DrawLine(this.BlackPenLine, x, y, x+60, y);
			x += 60;
			g.DrawLine(this.BlackPenLine, x, y, x, y+45);
			g.DrawLine(this.BlackPenLine, x, y+45, x+30, y+45);
			g.DrawEllipse(this.BlackPenLine, x+30, y+35, 20, 20);
			g.DrawString(this.M.m_String, this.m_Font, this.BlackFontBrush, x+32, y + 35);
			g.DrawString(this.ShuiBeng.m_String, this.m_Font, this.BlackFontBrush, x+55, y+40);
			return x;
		}
		
		/// <summary>
		/// The label sits above a 60 px line, followed by two triangles and a stem topped by a bar
		/// and a half circle. The stem returns an x 94 px further on.
		/// </summary>
		int DrawLight(Graphics g, int height, int width, int x, int y, DrawString drawString)
		{
			g.DrawLine(this.BlackPenLine, x, y, x+60, y);
			g.DrawString(drawString.m_String, this.m_Font, this.BlackFontBrush, x+20, y - 20);
			// Red means the value is exactly 0. That happens with no signal, an empty buffer, or a
			// reading that rounds to 0, such as 0.0004 at 3 digits; any other value draws green.
			Color color = (0 == this.SetCurrentValue(drawString)) ? Color.Red : Color.Green;
			x += 60;
			Pen pen = new System.Drawing.Pen(color, 1);
			Point first = new Point(x, y + 10);
			Point second = new Point(x, y - 10);
			Point third = new Point(x + 17, y);
			g.DrawLine(pen, first, second);
			g.DrawLine(pen, second, third);
			g.DrawLine(pen, first, third);
			x += 17;
			g.DrawLine(pen, x, y, x, y-25);
			g.DrawLine(pen, x - 17, y-25, x + 17, y-25);
			Rectangle rectangle = new Rectangle(x - 17, y - 25 - 17, 34, 34);
			// A sweep of -180 from 0 degrees traces the upper half of the 34 px circle centred on
			// the bar, so the cap sits on top of it.
			g.DrawArc(pen, rectangle, 0, -180);
			first = new Point(x + 17, y + 10);
			second = new Point(x + 17, y - 10);
			third = new Point(x, y);
			g.DrawLine(pen, first, second);
			g.DrawLine(pen, second, third);
			g.DrawLine(pen, first, third);
			x += 17;
			return x;
		}
		
		/// <summary>
		/// Draws a 50 px riser from the line, a box marked P with the label beside it, and then the
		/// current value followed by MPa to the upper right, linked by a dashed line.
		/// </summary>
		void DrawRectangleP(Graphics g, int height, int width, int startX, int centerY, DrawString drawString)
		{
			int up = 50;
			g.DrawLine(this.BlackPenLine, startX, centerY, startX, centerY - up);
			Rectangle rectangle = new Rectangle(startX - 10, centerY-20-up , 20, 20);
			g.DrawRectangle(this.BlackPenLine, rectangle);
			g.DrawString("P", this.m_Font, this.BlackFontBrush, startX-10+3, centerY-20-up);
			g.DrawString(drawString.m_String, this.m_Font, this.BlackFontBrush, startX+10+5, centerY-20-up);
			// The value must be read before ResetSize, because ResetSize measures
			// Value.ToString(). The dashed line and box below are placed from that measured size.
			SetCurrentValue(drawString);
			drawString.ResetSize(g, this.m_Font);
			Pen dashPen = new Pen(Color.Black, BlackPenWidth);
			dashPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			g.DrawLine(dashPen, startX+10+25, centerY+3-up-(int)drawString.m_Size.Height, 
			           startX+10+25+30, centerY-15-up-(int)drawString.m_Size.Height);
			dashPen = new Pen(Color.Black, BlackPenWidth);
			dashPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			rectangle = new Rectangle(startX + 10+25+30, centerY-15-up - (int)drawString.m_Size.Height*2, (int)drawString.m_Size.Width, (int)drawString.m_Size.Height);
			g.DrawString(drawString.Value.ToString(), this.m_Font, this.BlackFontBrush, rectangle.X, rectangle.Y);
			// MPa starts at the rectangle's right edge, so the dashed box encloses only the
			// number.
			g.DrawString("MPa", this.m_Font, this.BlackFontBrush, rectangle.X + (int)drawString.m_Size.Width, rectangle.Y);
			g.DrawRectangle(dashPen, rectangle);
		}
		
		/// <summary>
		/// Ends the chain with a 65 px line, one triangle and the vertically centred Paishui label,
		/// and returns nothing.
		/// </summary>
		void DrawPaishui(Graphics g, int height, int width, int startX, int centerY)
		{
			g.DrawLine(this.BlackPenLine, startX, centerY, startX+65, centerY);
			startX += 65;
			Point first = new Point(startX, centerY + 10);
			Point second = new Point(startX, centerY - 10);
			Point third = new Point(startX + 17, centerY);
			g.DrawLine(this.BlackPenLine, first, second);
			g.DrawLine(this.BlackPenLine, second, third);
			g.DrawLine(this.BlackPenLine, first, third);
			g.DrawString(this.Paishui.m_String, this.m_Font, this.BlackFontBrush, startX+20, centerY - this.Paishui.m_Size.Height / 2);
		}

		/// <summary>
		/// 设置当前状态
		/// </summary>
		/// <param name="dw"></param>
		float SetCurrentValue(DrawString dw)
		{
			if (null == dw.m_Signal)
			{
				// This early return leaves dw.Value unchanged, so DrawRectangleP prints the
				// previous value, which is 0 at first.
				return 0;
			}
			float value = 0;
			Signal signal = dw.m_Signal;
			// A time series whose buffer is empty, or whose read returns no sample, leaves value
			// at 0. A signal that is neither a time series nor a statistic series also gives 0.
			if (signal.IsTimeSerial())
			{
				long endPos = signal.GetSerialBufferEndPos();
				if (endPos > 0)
				{
					float[] ymin = null, ymax = null;
					// This reads one sample, the newest (at end - 1) of the first instant channel; it
					// is the displayed value.
					long n = signal.ReadSerialDataFromBuffer(0, endPos - 1, 1, ref ymin, ref ymax);
					if (n > 0)
					{
						value = ymin[0];
					}
				}
			}
			else if (signal.IsStatSerial())
			{
				value = (float)signal.GetLastStatBufferValue();
			}
            // With 3 digits, 1.23456 becomes 1.235. The rounded value is both stored and returned,
            // so the colour test in DrawLight sees the rounded number.
            value = (float)Math.Round(value, this.DigitalCount);
			dw.Value = value;
			return value;
		}
	}
}
