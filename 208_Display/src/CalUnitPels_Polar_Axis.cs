/*
 * Computes the Y-axis label for a polar axis graph: the Y-axis name plus an optional bracketed
 * unit, measured and boxed to the left of the line area, then stored in m_PelsPosition.
 * CalXUnitPels does nothing here.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Display
{
	public partial class CalUnitPels_Polar_Axis : CalUnitPels
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void CalXUnitPels()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void CalYUnitPels()
		{
			string strYInfo = m_Information.m_strYUnit;
			// A null or empty unit gets no brackets, so the label is just the name plus a trailing
			// space.
			if (m_Information.m_strYUnit != null &&
			    m_Information.m_strYUnit != string.Empty)
				strYInfo = " [ " + m_Information.m_strYUnit + " ] ";

			strYInfo = m_OriginData.m_YAxisDataCondition.m_strName + " " +
			           strYInfo;

			// The small bitmap only supplies a Graphics to measure text with.
			Bitmap bitmap = new Bitmap(30, 40);
			Graphics graphics = Graphics.FromImage(bitmap);

			Size szText = graphics.MeasureString(strYInfo,
				m_Graph.m_lfCoordY).ToSize();
			// Swaps the measured size and doubles the height, so text measuring 100 by 12 gives a
			// box 24 wide and 100 tall.
			int nHeight = szText.Width;
			int nWidth = szText.Height * 2;

			int nMargin = 4;
			int nTop = m_LineArea.m_FltPoint.Y +
			           (m_LineArea.m_FlbPoint.Y - m_LineArea.m_FltPoint.Y) / 2 -
			           nHeight / 2;
			int nLeft;
			if (m_MiddleData.m_bLineDetach || m_MiddleData.m_bSameYCoord)
				nLeft = m_LineArea.m_FltPoint.X - nWidth -
				        m_PelsPosition.m_nYCoordValueWidth;
			else
				nLeft = m_LineArea.m_FltPoint.X -
				        (m_LineArea.GetLineIndex() + 1) *
				        m_PelsPosition.m_nYCoordValueUnitMaxWidth;
			nLeft -= nMargin;

			// CheckYValid may adjust the box through its ref arguments; if it fails, the label and
			// box are cleared.
			if (base.CheckYValid(ref nLeft, ref nTop, ref nWidth, ref nHeight))
			{
				m_PelsPosition.m_strYInfo = strYInfo;
				m_PelsPosition.m_rtYUnit = new Rectangle(nLeft, nTop, nWidth,
					nHeight);
			}
			else
			{
				m_PelsPosition.m_strYInfo = "";
				m_PelsPosition.m_rtYUnit = new Rectangle(0, 0, 0, 0);
			}

			graphics.Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CalUnitPels_Polar_Axis()
		{
			InitializeInstance(this);
		}
	}
}
