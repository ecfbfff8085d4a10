/*
 * Paints a fixed pipeline schematic in a double-buffered WinForms control, with valve symbols and
 * pressure readouts. Each DrawString pairs a localized label, measured once in the constructor,
 * with an optional Signal and its latest value. SetParam must run before InitSignal, which copies
 * seven signals out of the model. On each paint, SetCurrentValue reads the newest sample of every
 * bound signal and rounds it to DigitalCount places. DrawLight colours a valve by that value, and
 * DrawRectangleP prints it in a box in MPa. The layout advances an x cursor from left to right, so
 * the order of the drawing steps fixes where each part lands.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Algorithm;
using Display;

namespace ViewControl
{
	/// <summary>
	/// Pairs a label with its measured size and, for signal-bound entries, the latest rounded
	/// value. m_Size holds the label's size until ResetSize runs and the value's size after that.
	/// </summary>
	public class DrawString
	{
		public Signal m_Signal { get; set; }
		public String m_String;
		public SizeF m_Size;
		public int Status;
		public float Value;

		/// <summary>
		/// Measures the numeric Value rather than m_String, so DrawRectangleP can size the value
		/// box to the number it prints.
		/// </summary>
		public void ResetSize(Graphics g, Font font)
		{
			this.m_Size = g.MeasureString(Value.ToString(), font);
		}
	}

	public class ProcessChart : UserControl
	{
		private readonly Font m_Font;

		private DrawString GaoYaDanQi;
		private DrawString D1;
		private DrawString D2;
		private DrawString D3;
		private DrawString BP1;
		private DrawString BP2;
		private DrawString BP3;
		private DrawString BP4;
		private DrawString BeiYong;
		private DrawString P;
		private DrawString M;
		private DrawString ChuNengQi;
		private DrawString ShuiBeng;

		private WaterGasModel m_WaterGasModel;

		private Brush BlackFontBrush = Brushes.Black;
		private Pen BlackPenLine = new Pen(Brushes.Black, 1);

		// 小数点位数
		private int DigitalCount = 3;

		public ProcessChart()
		{
			// Double buffering, with all painting done in WM_PAINT, avoids flicker when the whole
			// schematic is redrawn on every paint.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			this.Paint += new PaintEventHandler(ProcessChart_Paint);

			m_Font = new Font("微软雅黑", 10);

			// The 1x1 bitmap only supplies a Graphics for measuring label text here. Both are
			// disposed once the sizes are taken.
			Bitmap bitmap = new Bitmap(1, 1);
			Graphics g = Graphics.FromImage(bitmap);

			GaoYaDanQi = CreateDrawString(ObdeVio.MultiLanguage.GetText(50521), g, m_Font);
			D1 = CreateDrawString(ObdeVio.MultiLanguage.GetText(50522), g, m_Font);
			D2 = CreateDrawString(ObdeVio.MultiLanguage.GetText(50523), g, m_Font);
			D3 = CreateDrawString(ObdeVio.MultiLanguage.GetText(50524), g, m_Font);
			BP1 = CreateDrawString(ObdeVio.MultiLanguage.GetText(50525), g, m_Font);
			BP2 = CreateDrawString(ObdeVio.MultiLanguage.GetText(50526), g, m_Font);
			BP3 = CreateDrawString(ObdeVio.MultiLanguage.GetText(50527), g, m_Font);
			BP4 = CreateDrawString(ObdeVio.MultiLanguage.GetText(50528), g, m_Font);
			BeiYong = CreateDrawString(ObdeVio.MultiLanguage.GetText(50529), g, m_Font);
			P = CreateDrawString(ObdeVio.MultiLanguage.GetText(50530), g, m_Font);
			M = CreateDrawString(ObdeVio.MultiLanguage.GetText(50531), g, m_Font);
			M = CreateDrawString(ObdeVio.MultiLanguage.GetText(50531), g, m_Font);
			ChuNengQi = CreateDrawString(ObdeVio.MultiLanguage.GetText(50532), g, m_Font);
			ShuiBeng = CreateDrawString(ObdeVio.MultiLanguage.GetText(50537), g, m_Font);

			g.Dispose();
			g = null;

			SetDigitalCount();

			bitmap.Dispose();
			bitmap = null;
		}

		/// <summary>
		/// Takes the number of decimal places from a localized text entry. If that text does not
		/// parse as an integer, the default of 3 stays.
		/// </summary>
		private void SetDigitalCount()
		{
			string support = ObdeVio.MultiLanguage.GetText(50549);
			int count;
			if (Int32.TryParse(support, out count))
			{
				DigitalCount = count;
			}
		}

		public void SetParam(WaterGasModel model)
		{
			m_WaterGasModel = model;
		}

		/// <summary>
		/// Needs SetParam first, because it reads the model directly. Only the valve and pressure
		/// entries get signals. The other entries stay label-only, and SetCurrentValue returns 0
		/// for them.
		/// </summary>
		public void InitSignal()
		{
			D1.m_Signal = this.m_WaterGasModel.D1;
			D2.m_Signal = this.m_WaterGasModel.D2;
			D3.m_Signal = this.m_WaterGasModel.D3;
			BP1.m_Signal = this.m_WaterGasModel.BP1;
			BP2.m_Signal = this.m_WaterGasModel.BP2;
			BP3.m_Signal = this.m_WaterGasModel.BP3;
			BP4.m_Signal = this.m_WaterGasModel.BP4;
		}

		/// <summary>
		/// Measures the label once with the given Graphics. Value starts at 0 until SetCurrentValue
		/// updates it.
		/// </summary>
		private static DrawString CreateDrawString(string str, Graphics g, Font font)
		{
			DrawString drawString = new DrawString
			{
				m_String = str,
				m_Size = g.MeasureString(str, font),
				Status = 0,
				Value = 0,
			};
			return drawString;
		}

		/// <summary>
		/// The main line runs along the vertical centre. For example, with a height of 400 it sits
		/// at y=200, and the D2 branch sits 80 px lower at y=280. Each step moves x past the width
		/// it used.
		/// </summary>
		private void ProcessChart_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			Rectangle area = this.ClientRectangle;
			int height = area.Height;
			int width = area.Width;
			int x = 50;
			int y = (int)(height - GaoYaDanQi.m_Size.Height) / 2;
			g.DrawString(GaoYaDanQi.m_String, m_Font, BlackFontBrush, x, y);
			x += (int)GaoYaDanQi.m_Size.Width;

			y = height / 2;
			x = DrawLight(g, height, width, x, y, D1);
			g.DrawLine(BlackPenLine, new Point { X = x, Y = y }, new Point { X = x + 30, Y = y });
			g.DrawLine(BlackPenLine, new Point { X = x + 30, Y = y }, new Point { X = x + 30, Y = y + 80 });
			x += 30;

			// The D2 branch tracks its own cursor in temp, so x stays at the junction where BP1
			// and the main line continue.
			int temp = DrawLight(g, height, width, x, y + 80, D2);
			g.DrawLine(BlackPenLine, new Point { X = temp, Y = y + 80 }, new Point { X = temp + 15, Y = y + 80 });

			Point p1 = new Point { X = temp + 15, Y = (y + 10) + 80 };
			Point p2 = new Point { X = temp + 15, Y = (y - 10) + 80 };
			Point p3 = new Point { X = temp + 15 + 17, Y = y + 80 };
			g.DrawLine(BlackPenLine, p1, p2);
			g.DrawLine(BlackPenLine, p2, p3);
			g.DrawLine(BlackPenLine, p1, p3);

			DrawRectangleP(g, height, width, x, y, BP1);
			g.DrawLine(BlackPenLine, new Point { X = x, Y = y }, new Point { X = x + 30, Y = y });
			x += 30;

			// The box is a fixed 100x30 centred on the line. Its label is offset 30 px in and is
			// not measured for centring.
			area = new Rectangle(x, y - 15, 100, 30);
			g.DrawRectangle(BlackPenLine, area);
			g.DrawString(ChuNengQi.m_String, m_Font, BlackFontBrush, x + 30, y - 10);
			x += 100;
			g.DrawLine(BlackPenLine, new Point { X = x, Y = y }, new Point { X = x + 30, Y = y });
			x += 30;

			DrawRectangleP(g, height, width, x, y, BP2);
			g.DrawLine(BlackPenLine, new Point { X = x, Y = y }, new Point { X = x, Y = y + 45 });
			g.DrawLine(BlackPenLine, new Point { X = x, Y = y + 45 }, new Point { X = x + 30, Y = y + 45 });
			g.DrawEllipse(BlackPenLine, x + 30, y + 35, 20, 20);
			g.DrawString(M.m_String, m_Font, BlackFontBrush, x + 32, y + 35);
			g.DrawString(ShuiBeng.m_String, m_Font, BlackFontBrush, x + 55, y + 40);

			x = DrawLight(g, height, width, x, y, D3);
			g.DrawLine(BlackPenLine, new Point { X = x, Y = y }, new Point { X = x + 65, Y = y });

			x += 65;
			g.DrawEllipse(BlackPenLine, x, y - 35, 70, 70);

			// BP3 rises from the top of the 70 px circle at its centre column (x+35). BP4 hangs
			// below the circle in the backup-name layout.
			DrawRectangleP(g, height, width, x + 35, y - 35, BP3);
			DrawRectangleP(g, height, width, x + 20, y + 55, BP4, true);
		}

		/// <summary>
		/// Draws a 60 px pipe with the label above it, then a valve: two mirrored 17 px triangles
		/// around a stem topped by a half-disc. The valve is red when the rounded value is 0, which
		/// includes having no signal, and green otherwise. Returns x moved by 94 (60+17+17) to the
		/// valve's right end.
		/// </summary>
		private int DrawLight(Graphics g, int height, int width, int x, int y, DrawString drawString)
		{
			g.DrawLine(BlackPenLine, new Point { X = x, Y = y }, new Point { X = x + 60, Y = y });

			g.DrawString(drawString.m_String, m_Font, BlackFontBrush, x + 20, y - 20);

			Color clr = (this.SetCurrentValue(drawString) == 0) ? Color.Red : Color.Green;

			x += 60;
			Pen curPen = new Pen(clr, 1);
			Point p1 = new Point { X = x, Y = y + 10 };
			Point p2 = new Point { X = x, Y = y - 10 };
			Point p3 = new Point { X = x + 17, Y = y };
			g.DrawLine(curPen, p1, p2);
			g.DrawLine(curPen, p2, p3);
			g.DrawLine(curPen, p1, p3);

			x += 17;
			g.DrawLine(curPen, new Point { X = x, Y = y }, new Point { X = x, Y = y - 25 });
			g.DrawLine(curPen, new Point { X = x - 17, Y = y - 25 }, new Point { X = x + 17, Y = y - 25 });
			Rectangle rec = new Rectangle(x - 17, y - 25 - 17, 34, 34);
			// A sweep of -180 from 0 degrees draws the upper half of the circle, with its diameter
			// lying on the crossbar at y-25.
			g.DrawArc(curPen, rec, 0, -180);

			p1 = new Point { X = x + 17, Y = y + 10 };
			p2 = new Point { X = x + 17, Y = y - 10 };
			p3 = new Point { X = x, Y = y };
			g.DrawLine(curPen, p1, p2);
			g.DrawLine(curPen, p2, p3);
			g.DrawLine(curPen, p1, p3);

			x += 17;
			return x;
		}

		/// <summary>
		/// Unless IsBP4 is set, draws a 50 px riser at startX ending in a boxed P. Then writes the
		/// label, filling {0} with the model's BP4 backup name when that name is set, or else with
		/// a default localized text. Finally draws a dashed leader and a dashed box holding the
		/// value in MPa. IsBP4 leaves out the riser (pHeight stays 0) and moves the box 40 px to
		/// the right instead of 25.
		/// </summary>
		private void DrawRectangleP(Graphics g, int height, int width, int startX, int centerY, DrawString drawString, bool IsBP4 = false)
		{
			int pHeight = 0;
			int pWidth = 25;
			if (!IsBP4)
			{
				// 画P状态
				pHeight = 50;
				g.DrawLine(BlackPenLine, new Point { X = startX, Y = centerY }, new Point { X = startX, Y = centerY - pHeight });
				Rectangle rec = new Rectangle(startX - 10, centerY - 20 - pHeight, 20, 20);
				g.DrawRectangle(BlackPenLine, rec);
				g.DrawString("P", m_Font, BlackFontBrush, startX - 10 + 3, centerY - 20 - pHeight);
			}
			else
			{
				// 画备用
				pWidth = 40;
			}

			// 画名称
			if (IsBP4 && this.m_WaterGasModel != null && !String.IsNullOrEmpty(this.m_WaterGasModel.BP4BackupName))
			{
				g.DrawString(String.Format(drawString.m_String, this.m_WaterGasModel.BP4BackupName), m_Font, BlackFontBrush, startX + 15, centerY - 20 - pHeight);
			}
			else
			{
				g.DrawString(String.Format(drawString.m_String, ObdeVio.MultiLanguage.GetText(50529)), m_Font, BlackFontBrush, startX + 15, centerY - 20 - pHeight);
			}
			// 画值
			SetCurrentValue(drawString);
			// Remeasures after Value is updated so the box width fits the printed number.
			drawString.ResetSize(g, m_Font);

			Pen pen = new Pen(Color.Black, 1);
			pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			Point p = new Point
			{
				X = startX + 10 + 25,
				Y = centerY - pHeight - (int)drawString.m_Size.Height + 3
			};
			g.DrawLine(pen, p, new Point { X = startX + 35 + pWidth, Y = centerY - 15 - pHeight - (int)drawString.m_Size.Height });

			pen = new Pen(Color.Black, 1);
			pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			// The box sits one text height above the leader's far end, so its bottom edge meets
			// that point. The MPa unit is drawn just outside the box.
			Rectangle valueRect = new Rectangle(startX + 35 + pWidth, centerY - 15 - pHeight - (int)drawString.m_Size.Height * 2, (int)drawString.m_Size.Width, (int)drawString.m_Size.Height);
			g.DrawString(drawString.Value.ToString(), m_Font, BlackFontBrush, valueRect.X, valueRect.Y);
			g.DrawString("MPa", m_Font, BlackFontBrush, valueRect.X + (int)drawString.m_Size.Width, valueRect.Y);
			g.DrawRectangle(pen, valueRect);
		}

		/// <summary>
		/// Returns 0 and leaves Value untouched when no signal is bound. Time series give their
		/// last buffered sample, statistics series give their last stat value, and any other kind
		/// gives 0. The result is rounded and stored on dw. For example, with 3 digits, 1.23456
		/// becomes 1.235.
		/// </summary>
		private float SetCurrentValue(DrawString dw)
		{
			if (dw.m_Signal == null) return 0;

			float value = 0;

			Signal sig = dw.m_Signal;
			if (sig.IsTimeSerial())
			{
				long end = sig.GetSerialBufferEndPos();
				// An end position of 0 means an empty buffer, so nothing is read and the value
				// stays 0.
				if (end > 0)
				{
					float[] data = null; float[] time = null;
					// Reads one sample, the newest (at end-1), of the first instant channel.
					long dataCount = sig.ReadSerialDataFromBuffer(0, end - 1, 1, ref data, ref time, false);
					if (dataCount > 0)
					{
						value = data[0];
					}
				}
			}
			else if (sig.IsStatSerial())
			{
				value = sig.GetLastStatBufferValue();
			}

			value = (float)Math.Round(value, this.DigitalCount);
			dw.Value = value;
			return value;
		}
	}
}
