/*
 * Works out where the Y-axis caption goes and stores the caption and its box in the shared
 * pixel-position object. The caption is the Y data name, followed by the unit in brackets when a
 * unit is set. The caption is measured, centred on the plot's vertical midpoint and placed left of
 * the plot. If the base check rejects the box, the stored caption and box are cleared instead.
 */
namespace Display
{
	using System.Drawing;
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;

	public class CalUnitPels_Together : CalUnitPels
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void CalYUnitPels()
		{
			string text = m_Information.m_strYUnit;
			// The brackets are added only for a non-empty unit; otherwise the caption becomes the
			// name plus a trailing space.
			if (m_Information.m_strYUnit != null && m_Information.m_strYUnit != string.Empty)
			{
				text = " [ " + m_Information.m_strYUnit + " ] ";
			}
			int maxHeight = 0;
			for (int i = 0; i < m_PelsPosition.m_vecYCoordPels.Count; i++)
			{
				if (maxHeight < m_PelsPosition.m_vecYCoordPels[i].Height)
				{
					maxHeight = m_PelsPosition.m_vecYCoordPels[i].Height;
				}
			}
			Point point1 = Point.Empty;
			point1.X = m_LineArea.m_SingleRect.Left + maxHeight + 3;
			point1.Y = m_LineArea.GetFGraphTop() + m_LineArea.GetGraphHeight() / 2;
			// The bitmap only supplies a Graphics for MeasureString; its size does not affect the
			// measured size.
			Bitmap bitmap1 = new Bitmap(30, 40);
			Graphics graphics1 = Graphics.FromImage(bitmap1);
			string name = m_OriginData.m_YAxisDataCondition.m_strName;
			text = name + " " + text;
			Size size1 = graphics1.MeasureString(text, m_Graph.m_lfCoordY).ToSize();
			int textWidth = size1.Width;
			int textHeight = size1.Height;
			int margin = 4;
			// The caption's measured width is centred on the midpoint between the two Y corners;
			// e.g. Y values 100 and 300 with width 80 give top = 200 - 40 = 160.
			int top = m_LineArea.m_FltPoint.Y + (m_LineArea.m_FlbPoint.Y - m_LineArea.m_FltPoint.Y) / 2 - textWidth / 2;
			int left;
			// With a shared Y axis, the caption sits one text height plus the value width left of
			// the plot. Otherwise each line index moves it one unit width further left; e.g. index
			// 2 with unit width 50 puts it 150 pixels left.
			if (m_MiddleData.m_bSameYCoord)
			{
				left = m_LineArea.m_FltPoint.X - textHeight - m_PelsPosition.m_nYCoordValueWidth;
			}
			else
			{
				left = m_LineArea.m_FltPoint.X - (m_LineArea.GetLineIndex() + 1) * m_PelsPosition.m_nYCoordValueUnitMaxWidth;
			}
			left -= margin;
			// The base check takes the values by ref, so it may change them before they are
			// stored.
			if (base.CheckYValid(ref left, ref top, ref textHeight, ref textWidth))
			{
				m_PelsPosition.m_strYInfo = text;
				// The width comes from the text height and the height from the text width.
				m_PelsPosition.m_rtYUnit = new Rectangle(left, top, textHeight, textWidth);
			}
			else
			{
				m_PelsPosition.m_strYInfo = "";
				m_PelsPosition.m_rtYUnit = new Rectangle(0, 0, 0, 0);
			}
			graphics1.Dispose();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CalUnitPels_Together()
		{
		}
	}
}
